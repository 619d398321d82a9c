/*
 * Exports layers of the current MapGIS map as survey delivery vector data in several formats:
 * shapefile, personal MDB, VCT, MapGIS 6x and Esri FileGDB. It can also copy or print statistical
 * report workbooks and write metadata. A public entry method starts a worker thread through a
 * FormProgress dialog. The worker reads the VCT conversion XML, keeps the Layer elements whose
 * category and tname match a VectorInfo, and hands each one to a per-layer exporter. That exporter
 * copies the source class into a temporary class, renames and prunes fields per the Field
 * mappings, optionally shifts X by a zone prefix, sets a spatial reference and writes the target.
 * Shared state lives in fields: the current VectorInfo, the map from SetMap, the path table from
 * SetDicSavePath, the MDB delete counter and a cache of open geodatabases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using System.Data;
using DevExpress.XtraEditors;
using Bridador.DcMainUI;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using Bridador.FsReport;
using Bridador.StatEngine;
using Bridador.BaseStat;
using BridadorBaseClrCls;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using Map = MapGIS.GeoMap.Map;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects;
using MapGIS.PluginEngine;
using ArcGisClrCls;
using Esri.FileGDB;
using Table = Esri.FileGDB.Table;


namespace Bridador.Survey
{
    /// <summary>
    /// 输出矢量，包括输出shape，mdb，VCT文件,6x文件，FileGDB五种格式
    /// </summary>
    public partial class OutPutVector
    {
        /// <summary>
        /// First Layer element of the config's "annstru" category; each main loop refreshes it from
        /// the freshly loaded XML before exporting any layer, and the last annstru element found
        /// wins if there are several.
        /// </summary>
        private XElement _eleZJ;

        /// <summary>
        /// 新增元数据导出
        /// </summary>
        public bool IsExportMetadata { get; set; }

        /// <summary>
        /// 新增权属单位代码表导出
        /// </summary>
        public bool IsExportQsdwdmb { get; set; }

        /// <summary>
        /// 新增表格统计报表导出
        /// </summary>
        public bool IsExportBztjbb { get; set; }

        /// <summary>
        /// 新增行政区
        /// </summary>
        public string StrXzqdm { get; set; }

        /// <summary>
        /// 新增年度
        /// </summary>
        public string StrYear { get; set; }

        /// <summary>
        /// 新增比例尺代码
        /// </summary>
        public string StrScale { get; set; }

        /// <summary>
        /// Temporary database opened as soon as an instance is built and released only through
        /// Free; the per-layer exporters open their own temporary databases rather than using this
        /// one.
        /// </summary>
        private MapGIS.GeoDataBase.DataBase _dbTemp = MapGIS.GeoDataBase.DataBase.OpenTempDB();

        /// <summary>
        /// Geodatabases opened or created by OutPutFileGDB, keyed by the output path, so every
        /// later layer bound for the same path reuses one handle instead of opening the folder
        /// again.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Geodatabase> m_DicGeodatabase =
            new System.Collections.Generic.Dictionary
                <string, Geodatabase>();

        /// <summary>
        /// VectorInfo whose options the per-layer methods read; the single-info constructor sets
        /// it, and MainOutPut overwrites it with each list item just before dispatching that item.
        /// </summary>
        private VectorInfo _vecInfo = null;

        /// <summary>
        /// List handed to the list constructor; OutPut2 and OutPut3 pass it to their worker thread
        /// as the first element of an object array.
        /// </summary>
        private List<VectorInfo> m_LstVectorInfo = null;

        /// <summary>
        /// Column of the report configuration table that PrintOneTable compares with the current
        /// system subject to keep only that subject's report rows.
        /// </summary>
        private readonly string m_SubjectNameColumnName = "专题名称";
        /// <summary>
        /// Scale code used when listing report workbooks and when printing; MainOutPut and
        /// MainOutPut2 replace it with the part of StrScale before the first comma, or with "I"
        /// when that part is empty.
        /// </summary>
        private string m_StrScaleCode = "I";//转换后的比例尺代码

        /// <summary>
        /// Extra file name passed to every OutPutDirManager path lookup; OutPut2 and OutPut3 store
        /// their argument here, and otherwise it stays empty.
        /// </summary>
        private string m_HjmlFileNameWithExtension = "";

        /// <summary>
        /// Comes from VectorInfo.strCfgPath when set, otherwise from VctConfig\VCTCONV_DEFAULT.xml
        /// under the main config folder; every main loop reloads the file from this path.
        /// </summary>
        string _strCfgPath = ""; //转VCT的配置文件
        /// <summary>
        /// Main loops reset it to 0 before their layer loop; the first MDB layer increments it, so
        /// only that first layer may delete an existing MDB file and later layers add tables to the
        /// same file.
        /// </summary>
        int _nDelete = 0;//用于判断是否初始删除了文件。
        /// <summary>
        /// Read by GetPrjPathBySrefName to map a MapGIS spatial reference name to an Esri .prj
        /// file.
        /// </summary>
        string _strSrefCfgPath = ""; //坐标系统的配置文件

        /// <summary>
        /// Text of the message shown when the conversion config file is missing.
        /// </summary>
        string _strMsg = "";
        /// <summary>
        /// Zone number taken once, in the constructor, from the 行政区 layer's spatial reference; it
        /// is 0 when that layer is absent, and the per-layer exporters shift coordinates only when
        /// it is positive.
        /// </summary>
        int _nDh = 0;

        /// <summary>
        /// Map whose layers the per-layer exporters and HandleRect look up by layer name.
        /// </summary>
        private Map m_map = null;

        /// <summary>
        /// 存储转换后的数据地址
        /// </summary>
        private Dictionary<string, string> m_dicSavePath = null;

        /// <summary>
        /// Folder name passed to OutPutDirManager.GetFolderPath when looking for the 权属单位代码表
        /// workbook.
        /// </summary>
        private readonly string m_StrQtsjDirName = "其它数据";

        /// <summary>
        /// Folder name whose workbook files are listed and copied when report export is requested.
        /// </summary>
        private readonly string m_StrHzbgDirName = "汇总表格";

        #region 输出各种格式汇交矢量数据

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="vecInfo">输出汇交矢量的信息</param>
        public OutPutVector(VectorInfo vecInfo)
        {
            // A null argument leaves _vecInfo null, so OutPut later returns 0 at once; _strCfgPath
            // and _nDh keep their defaults.
            if (vecInfo == null)
            {
                return;
            }
            // The info is stored first so the config choice below and later exports read the same
            // object.
            SetOutPutVectorInfo(vecInfo);

            // A config path given in the VectorInfo wins; a null path falls back to the default
            // VCT conversion file.
            if (vecInfo.strCfgPath != null)
                _strCfgPath = vecInfo.strCfgPath;
            else
            {
                _strCfgPath = BaseOperate.GetMainConfigPath();
                _strCfgPath += "\\VctConfig\\VCTCONV_DEFAULT.xml";
            }
            // The spatial-reference mapping file always comes from the main config folder,
            // whatever the VectorInfo holds.
            _strSrefCfgPath = BaseOperate.GetMainConfigPath() + "\\Map2Arc\\SrefConfig.xml";

            // A missing config file only shows a message; construction still finishes, and
            // XElement.Load in a main loop will then throw when it reads this path.
            if (!File.Exists(_strCfgPath))
            {
                _strMsg = string.Format("路径为{0}的配置文件不存在。", _strCfgPath);
                DevExpress.XtraEditors.XtraMessageBox.Show(_strMsg);
            }

            // The zone number is read from the current map's 行政区 layer at construction, so changes
            // made to that layer afterwards are not seen.
            _nDh = GetDH();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="lstVectorInfo">输出汇交矢量的信息</param>
        public OutPutVector(List<VectorInfo> lstVectorInfo)
        {
            // A null or empty list leaves m_LstVectorInfo null; OutPut2 and OutPut3 then go on
            // only when a metadata, code-table or report flag is set.
            if (lstVectorInfo == null || lstVectorInfo.Count == 0)
            {
                return;
            }
            // Stored first so OutPut2 and OutPut3 can hand the same list to their worker.
            SetOutPutVectorInfos(lstVectorInfo);

            // Only the first item's strCfgPath decides which conversion config every item in the
            // list uses.
            VectorInfo temInfo = lstVectorInfo[0];
            if (temInfo.strCfgPath != null)
                _strCfgPath = temInfo.strCfgPath;
            else
            {
                _strCfgPath = BaseOperate.GetMainConfigPath();
                _strCfgPath += "\\VctConfig\\VCTCONV_DEFAULT.xml";
            }

            _strSrefCfgPath = BaseOperate.GetMainConfigPath() + "\\Map2Arc\\SrefConfig.xml";


            if (!File.Exists(_strCfgPath))
            {
                _strMsg = string.Format("路径为{0}的配置文件不存在。", _strCfgPath);
                DevExpress.XtraEditors.XtraMessageBox.Show(_strMsg);
            }

            // Same zone lookup as the single-info constructor; one value serves every item in the
            // list.
            _nDh = GetDH();
        }


        /// <summary>
        /// Releases the temporary database opened at construction; call it once exporting is
        /// finished, because nothing else shown releases it.
        /// </summary>
        public void Free()
        {
            MapGIS.GeoDataBase.DataBase.FreeTempDB(_dbTemp);
        }

        /// <summary>
        /// OutPutVCT and OutPutVCT2 fall back to the current global map when no map was set here;
        /// the other exporters look layers up directly in this map.
        /// </summary>
        public void SetMap(Map map)
        {
            m_map = map;
        }

        /// <summary>
        /// Table from a layer's tname to its full output file path; the shapefile and 6x exporters
        /// consult it before any derived path.
        /// </summary>
        public void SetDicSavePath(Dictionary<string, string> dicSavePath)
        {
            m_dicSavePath = dicSavePath;
        }

        /// <summary>
        /// 为单个矢量对象赋初值
        /// </summary>
        /// <param name="vecInfo">矢量信息</param>
        private void SetOutPutVectorInfo(VectorInfo vecInfo)
        {
            // Later per-layer calls read every option from this one field.
            _vecInfo = vecInfo;
        }

        private void SetOutPutVectorInfos(List<VectorInfo> lstVectorInfo)
        {
            m_LstVectorInfo = lstVectorInfo;
        }

        /// <summary>
        /// 获取中央经线
        /// </summary>
        /// <param name="sfcls"></param>
        /// <returns></returns>
        private int GetSFClsMeridian(SFeatureCls sfcls)
        {
            // A null class yields 0, which callers treat as "no zone", so no shift is applied.
            if (null == sfcls)
            {
                return (0);
            }

            int nDh = 0;
            // The class's own database resolves its SrID, and the Lon value is divided by 3 and
            // then by 10000; for example, a Lon of 1170000 gives 1170000 / 3 / 10000 = 39.
            int nSrID = sfcls.SrID;
            SRefData sRefData = sfcls.GDataBase.SpatialRefMng.Get(nSrID);
            nDh = System.Convert.ToInt32(sRefData.Lon / 3 / 10000);

            return nDh;
        }


        private int GetDH()
        {
            // Uses the current global map, not m_map, so the zone can differ from the map set
            // through SetMap.
            SFeatureCls xzqsfcls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            return GetSFClsMeridian(xzqsfcls);
        }

        /// <summary>
        /// 主程序，用于转换sfcls类型的图层到shape或mdb，转行政区时，临时表加带号处理
        /// </summary>
        /// <param name="parm">输出矢量数据类型：shape 或mdb </param>
        private void MainOutPutShapeOrMdb(object parm)
        {
            // Nothing is exported without a boxed OutPutVecType or a current VectorInfo.
            if (parm == null)
            {

                return;
            }
            if (_vecInfo == null)
            {

                return;
            }
            // parm is the OutPutVecType boxed by OutPut or passed by MainOutPut.
            OutPutVecType objVecType = (OutPutVecType)parm;


            string strOutPutPath = _vecInfo.strOutputPath;
            // A blank path is replaced by the folder OutPutDirManager derives from the category's
            // data mark, the year, the scale character and the delivery file name; a given path
            // stays as-is for SHAPE and is cut to its parent for MDB.
            if (string.IsNullOrWhiteSpace(strOutPutPath))
            {
                string strVctdatamark = OutPutCommonOper.GetVctdatamark(_strCfgPath, _vecInfo.Category);
                strOutPutPath = OutPutDirManager.GetFilePathbyFileName(strVctdatamark, _vecInfo.Year, _vecInfo.strScaleChar, m_HjmlFileNameWithExtension);
            }
            else
            {
                if (objVecType == OutPutVecType.MDB)
                {
                    // For MDB, the given output path names a file, so its parent folder is the
                    // directory to create (a file chosen in Mono's save dialog is joined with '/').
                    strOutPutPath = strOutPutPath.Substring(0, strOutPutPath.LastIndexOfAny(new[] { '\\', '/' }));
                }
            }
            // The target folder is created up front so the shapefile writer and MDB converter find
            // it.
            if (!Directory.Exists(strOutPutPath))
            {
                Directory.CreateDirectory(strOutPutPath);
            }

            // The config is reloaded on every call; XElement.Load throws if the file is missing.
            XElement xDoc = XElement.Load(_strCfgPath);
            IEnumerable<XElement> vct = xDoc.Elements("VctConv");

            // Resetting the counter lets the first MDB layer of this run replace an existing MDB
            // file.
            _nDelete = 0;
            // The first pass only records the annotation layer template; it does not export
            // anything.
            foreach (XElement eleConv in vct)
            {

                string strCategory = GetAttributeVal(eleConv, "category");
                if (string.Compare(strCategory, "annstru", true) == 0)
                {
                    _eleZJ = eleConv.Elements("Layer").ElementAt(0);
                }
            }

            // ind stays 1 unless a layer returns -2, which stops both loops; results 0 and -1 just
            // let the next layer go on.
            int ind = 1;
            foreach (XElement eleConv in vct)
            {
                string strCategory = GetAttributeVal(eleConv, "category");
                // Categories are matched ignoring case; only VctConv elements of the requested
                // category are exported.
                if (string.Compare(strCategory, _vecInfo.Category, true) != 0)
                    continue;

                IEnumerable<XElement> layers = eleConv.Elements("Layer");
                if (layers == null)
                {
                    continue;
                }
                foreach (var VARIABLE in layers)
                {
                    // Layers without a tname attribute are skipped.
                    XAttribute xattri = VARIABLE.Attribute("tname");
                    string strTname = "";
                    if (xattri == null)
                    {
                        continue;
                    }
                    object obj = xattri.Value;
                    if (obj != null)
                    {
                        strTname = obj.ToString();
                    }

                    // Export order follows the config's Layer order, not the order of lstLyrName;
                    // a listed name with no Layer element is silently ignored.
                    if (_vecInfo.lstLyrName.Contains(strTname))
                    {
                        ind = OutPutShapeOrMdb(VARIABLE, objVecType);
                        if (ind == -2)
                        {
                            // A -2 result means later layers cannot succeed, such as a too-short
                            // region code or an MDB that cannot be replaced.
                            break;
                        }
                    }
                }
                if (ind == -2)
                {
                    break;
                }
            }
        }

        //把输出6x格式单独出来方便管理
        /// <summary>
        /// 主程序，用于转换sfcls类型的图层到MapGIS 6x格式
        /// </summary>
        /// <param name="parm">输出矢量数据类型</param>
        private void MainOutPutMapGIS6x(object parm)
        {
            // Same null guards as MainOutPutShapeOrMdb.
            if (parm == null)
            {

                return;
            }
            if (_vecInfo == null)
            {

                return;
            }
            OutPutVecType objVecType = (OutPutVecType)parm;


            // Unlike the shape/MDB loop, a given output path is always used as the folder itself.
            string strOutPutPath = _vecInfo.strOutputPath;
            if (string.IsNullOrWhiteSpace(strOutPutPath))
            {
                string strVctdatamark = OutPutCommonOper.GetVctdatamark(_strCfgPath, _vecInfo.Category);
                // This OutPutDirManager overload receives an extra null argument before the
                // delivery file name, in contrast with the shape/MDB call.
                strOutPutPath = OutPutDirManager.GetFilePathbyFileName(strVctdatamark, _vecInfo.Year, _vecInfo.strScaleChar, null, m_HjmlFileNameWithExtension);
            }

            if (!Directory.Exists(strOutPutPath))
            {
                Directory.CreateDirectory(strOutPutPath);
            }

            XElement xDoc = XElement.Load(_strCfgPath);
            IEnumerable<XElement> vct = xDoc.Elements("VctConv");

            // Reset here too, although the 6x exporter does not read the counter.
            _nDelete = 0;
            foreach (XElement eleConv in vct)
            {

                string strCategory = GetAttributeVal(eleConv, "category");
                if (string.Compare(strCategory, "annstru", true) == 0)
                {
                    _eleZJ = eleConv.Elements("Layer").ElementAt(0);
                }
            }

            // Same category and tname filtering as the shape/MDB loop.
            foreach (XElement eleConv in vct)
            {
                string strCategory = GetAttributeVal(eleConv, "category");
                if (string.Compare(strCategory, _vecInfo.Category, true) != 0)
                    continue;

                IEnumerable<XElement> layers = eleConv.Elements("Layer");
                if (layers == null)
                {
                    continue;
                }
                foreach (var VARIABLE in layers)
                {
                    XAttribute xattri = VARIABLE.Attribute("tname");
                    string strTname = "";
                    if (xattri == null)
                    {
                        continue;
                    }
                    object obj = xattri.Value;
                    if (obj != null)
                    {
                        strTname = obj.ToString();
                    }

                    if (_vecInfo.lstLyrName.Contains(strTname))
                    {
                        // The 6x exporter's result is ignored, so a failed layer never stops the
                        // remaining ones.
                        OutPutMapGIS6x(VARIABLE, objVecType);
                    }
                }
            }
        }

        /// <summary>
        /// 从节点中获取某个属性值
        /// </summary>
        /// <param name="ele">节点名</param>
        /// <param name="strAtt">属性名</param>
        /// <returns>属性值</returns>
        private string GetAttributeVal(XElement ele, string strAtt)
        {
            // Returns "" for a null element, an empty attribute name or a missing attribute, so
            // callers can compare the result without null checks.
            if (ele == null || string.IsNullOrEmpty(strAtt))
            {
                return "";
            }

            XAttribute xattri = ele.Attribute(strAtt);
            if (xattri == null)
            {
                return "";
            }
            object obj = xattri.Value;
            if (obj != null)
            {
                return obj.ToString();
            }

            return "";
        }


        /// <summary>
        /// 从节点中获取字段信息集
        /// </summary>
        /// <param name="eleLyr">节点名</param>
        /// <returns>字段集</returns>
        private List<CnvFldInfo> GetFldLst(XElement eleLyr)
        {
            // A null element yields null, and ProcessFld then returns without touching the fields.
            if (eleLyr == null)
            {
                return null;
            }
            List<CnvFldInfo> lstInfo = new List<CnvFldInfo>();

            // One CnvFldInfo per Field child: stdfield becomes the English target name and
            // srcfield the source name; a missing attribute becomes "".
            IEnumerable<XElement> flds = eleLyr.Elements("Field");
            if (flds == null)
            {
                return lstInfo;
            }
            foreach (XElement ele in flds)
            {
                CnvFldInfo info = new CnvFldInfo();
                info.strEnName = GetAttributeVal(ele, "stdfield");
                info.strChName = GetAttributeVal(ele, "srcfield");
                lstInfo.Add(info);
            }

            return lstInfo;
        }

        /// <summary>
        /// 处理要素的字段
        /// </summary>
        /// <param name="arrFldInfo">字段信息集</param>
        /// <param name="vcls">矢量要素</param>
        private void ProcessFld(List<CnvFldInfo> arrFldInfo, IVectorCls vcls)
        {
            // With no mapping, no class or an empty mapping, the class keeps every field
            // unchanged.
            if (arrFldInfo == null || vcls == null)
            {
                return;
            }

            int ii = 0;
            int nLngth = arrFldInfo.Count;
            if (nLngth <= 0)
            {
                return;
            }

            // Collects mapped source names that the class does not contain.
            List<string> arrDeleteFld = new List<string>();

            Fields flds = vcls.Fields;
            if (null == flds)
            {

                DebugTool.yDebugStr("flds ==null");

                return;
            }
            string strEn = "";
            string strCh = "";
            // For each mapping, a source name absent from the class is queued for deletion, and
            // when the target name is not yet present the source field is renamed to it. For
            // example, srcfield A with stdfield B turns field A into B unless B already exists.
            for (ii = 0; ii < nLngth; ii++) //有的字段在配置中不存在，就把字段名称改过来，肯定会出现的情况    
            {
                CnvFldInfo info = arrFldInfo[ii];
                if (info == null)
                {
                    continue;
                }

                strEn = info.strEnName;
                strCh = info.strChName;
                int nNo = BaseFldOper.bridadorGetFieldNo(vcls, strCh);
                if (nNo < 0)
                {
                    arrDeleteFld.Add(strCh);
                }

                int nNoEN = BaseFldOper.bridadorGetFieldNo(vcls, strEn);
                if (nNoEN < 0)
                {
                    BaseFldOper.bridadorReNameFld(ref flds, strCh, strEn);
                }
            }

            // Logs each field after renaming, for tracing the mapping.
            for (int i = 0; i < flds.Count; i++)
            {
                Field fld = flds.GetItem(i);
                if (fld == null)
                {
                    continue;
                }

                string name = fld.FieldName;
                DebugTool.yDebugStr(string.Format("fld:{0},name:{1}", i, name));
            }

            DebugTool.yDebugStr(string.Format("第一次更改字段成功,字段个数:{0}", flds.Count));
            foreach (string fldName in arrDeleteFld)
            {
                if (string.IsNullOrEmpty(fldName))
                {
                    continue;
                }

                // Queued names are deleted unless bAllFlds is set; a null _vecInfo counts as "not
                // all fields".
                if (_vecInfo == null || (_vecInfo != null && !_vecInfo.bAllFlds))
                {
                    flds.DeleteField(fldName); //把配置文件中不存在的字段删除掉，
                }
            }
            DebugTool.yDebugStr(string.Format("第二次更改字段成功,字段个数:{0}", flds.Count));

            // After the first deletions, a field count different from the mapping count triggers a
            // second pass. That pass deletes every field whose name matches no stdfield, again
            // unless bAllFlds. For example, 3 mappings against 5 fields drops the 2 unmapped ones.
            // When the counts already match, this pass and the write-back are skipped.
            int nNum = flds.Count;
            if (nNum != nLngth) //要删除的字段,不是完全一样
            {
                arrDeleteFld.Clear();
                for (int i = 0; i < nNum; i++)
                {
                    // Compared by exact, case-sensitive string equality with each stdfield.
                    string strName = flds[i].FieldName;
                    bool bExist = false;
                    for (ii = 0; ii < nLngth; ii++)
                    {
                        CnvFldInfo info = arrFldInfo[ii];
                        if (strName == info.strEnName)
                        {
                            bExist = true;
                            break;
                        }
                    }
                    if (!bExist)
                    {
                        arrDeleteFld.Add(strName);
                    }
                }
                foreach (string fldName in arrDeleteFld)
                {
                    if (string.IsNullOrEmpty(fldName))
                    {
                        continue;
                    }

                    if (_vecInfo == null || (_vecInfo != null && !_vecInfo.bAllFlds))
                    {
                        flds.DeleteField(fldName);
                    }
                }
                // The edited field set is written back to the class only inside this branch.
                vcls.Fields = flds;
                DebugTool.yDebugStr(string.Format("第三次更改字段成功,字段个数:{0}", flds.Count));
            }
        }

        /// <summary>
        /// 处理要素的字段
        /// </summary>
        /// <param name="arrFldInfo">字段信息集</param>
        /// <param name="vcls">矢量要素</param>
        private void ProcessFld(List<CnvFldInfo> arrFldInfo, IVectorCls vcls, VectorInfo vectorInfo)
        {
            // Same steps as the other overload, but the bAllFlds option comes from the given
            // VectorInfo, so each list item in OutPutShapeAndMdb2 applies its own setting; a null
            // info returns at once.
            if (arrFldInfo == null || vcls == null || vectorInfo == null)
            {
                return;
            }

            int ii = 0;
            int nLngth = arrFldInfo.Count;
            if (nLngth <= 0)
            {
                return;
            }

            List<string> arrDeleteFld = new List<string>();

            Fields flds = vcls.Fields;
            if (null == flds)
            {

                DebugTool.yDebugStr("flds ==null");

                return;
            }
            string strEn = "";
            string strCh = "";
            // Rename pass: a missing target name causes the source field to be renamed; a missing
            // source name is queued for deletion.
            for (ii = 0; ii < nLngth; ii++) //有的字段在配置中不存在，就把字段名称改过来，肯定会出现的情况    
            {
                CnvFldInfo info = arrFldInfo[ii];
                if (info == null)
                {
                    continue;
                }

                strEn = info.strEnName;
                strCh = info.strChName;
                int nNo = BaseFldOper.bridadorGetFieldNo(vcls, strCh);
                if (nNo < 0)
                {
                    arrDeleteFld.Add(strCh);
                }

                int nNoEN = BaseFldOper.bridadorGetFieldNo(vcls, strEn);
                if (nNoEN < 0)
                {
                    BaseFldOper.bridadorReNameFld(ref flds, strCh, strEn);
                }
            }

            for (int i = 0; i < flds.Count; i++)
            {
                Field fld = flds.GetItem(i);
                if (fld == null)
                {
                    continue;
                }

                string name = fld.FieldName;
                DebugTool.yDebugStr(string.Format("fld:{0},name:{1}", i, name));
            }

            DebugTool.yDebugStr(string.Format("第一次更改字段成功,字段个数:{0}", flds.Count));
            foreach (string fldName in arrDeleteFld)
            {
                if (string.IsNullOrEmpty(fldName))
                {
                    continue;
                }

                // Queued names are kept when this VectorInfo asks for all fields.
                if (!vectorInfo.bAllFlds)
                {
                    flds.DeleteField(fldName); //把配置文件中不存在的字段删除掉，
                }
            }
            DebugTool.yDebugStr(string.Format("第二次更改字段成功,字段个数:{0}", flds.Count));

            int nNum = flds.Count;
            // Second pass keeps only fields whose names equal some stdfield; it runs only when the
            // counts differ.
            if (nNum != nLngth) //要删除的字段,不是完全一样
            {
                arrDeleteFld.Clear();
                for (int i = 0; i < nNum; i++)
                {
                    string strName = flds[i].FieldName;
                    bool bExist = false;
                    for (ii = 0; ii < nLngth; ii++)
                    {
                        CnvFldInfo info = arrFldInfo[ii];
                        if (strName == info.strEnName)
                        {
                            bExist = true;
                            break;
                        }
                    }
                    if (!bExist)
                    {
                        arrDeleteFld.Add(strName);
                    }
                }
                foreach (string fldName in arrDeleteFld)
                {
                    if (string.IsNullOrEmpty(fldName))
                    {
                        continue;
                    }

                    if (!vectorInfo.bAllFlds)
                    {
                        flds.DeleteField(fldName);
                    }
                }
                // Write-back of the pruned field set to the class.
                vcls.Fields = flds;
                DebugTool.yDebugStr(string.Format("第三次更改字段成功,字段个数:{0}", flds.Count));
            }
        }

        /// <summary>
        /// 把注记类文件中的点注记，转成sfcls
        /// </summary>
        /// <param name="acls">注记类</param>
        /// <param name="sfcls">待赋值的空点图层</param>
        /// <returns>1 成功，0失败</returns>
        private short CnvAnnClsToSfCls(AnnotationCls acls, SFeatureCls sfcls)
        {
            // Returns 0 only for null arguments; otherwise it returns 1 even when no annotation
            // was converted.
            if (acls == null || sfcls == null)
            {
                return 0;
            }

            RecordSet pRs;
            IGeometry pGeom;
            TextAnnInfo pInfo = new TextAnnInfo();
            GeomInfo geomInfo = new PntInfo();
            // Scales and the annotation field set are copied first, so the records appended below
            // match the point class's fields.
            sfcls.ScaleX = acls.ScaleX;
            sfcls.ScaleY = acls.ScaleY;
            Record pRdOne;

            Fields flds = acls.Fields;
            sfcls.Fields = flds;

            // Selects every annotation; the loop below runs only when the class reports at least
            // one.
            pRs = acls.Select(new QueryDef());
            long lngCnt = acls.Count;
            if (lngCnt > 0) //转注记对象为点对象
            {
                pRs.MoveFirst();
                do
                {
                    // A CurrentID of 0 or less ends the walk.
                    if (pRs.CurrentID <= 0)
                    {
                        break;
                    }

                    pRs.Get(out pGeom, out pRdOne, pInfo);
                    // Only text annotations become points, placed at their anchor with Z 0 and the
                    // annotation's own attribute record; other annotation kinds are skipped. One
                    // PntInfo instance serves every appended point.
                    if (pGeom is TextAnno)
                    {
                        TextAnno annoTemp = pGeom as TextAnno;

                        Dot3D dot3D = new Dot3D(annoTemp.AnchorDot.X, annoTemp.AnchorDot.Y, 0);
                        GeoPoints geoPoints = new GeoPoints();
                        geoPoints.Append(dot3D);
                        sfcls.Append(geoPoints, pRdOne, geomInfo);
                    }
                } while (pRs.MoveNext());
            }
            return 1;
        }

        /// <summary>
        /// Returns 0 for null input and 1 otherwise. Inserts "2" after each "北" in the reference's
        /// name and sets its X to zone × 1000000; for example, zone 39 sets X to 39000000.
        /// </summary>
        private long AddSrsZone(SRefData sRefData, long lZone)
        {
            if (sRefData == null)
            {
                return 0;
            }
            sRefData.SRSName = sRefData.SRSName.Replace("北", "北2");
            sRefData.X = lZone * 1000000;
            return 1;
        }

        private long AddVClsZone(SFeatureCls sfcls, long lZone)
        {
            // Returns 0 for a null class, a zone of 0 or less, or a class without a range.
            if (sfcls == null || lZone <= 0)
            {
                return 0;
            }

            if (sfcls.Range == null)
            {
                return 0;
            }

            // An XMin above 1000000 is taken as "already carries a zone prefix", so the class is
            // left as it is and 1 is returned; CheckXZQHasDH uses the same threshold.
            if (sfcls.Range.XMin > 1000000)
            {
                return 1;
            }

            //空间参考单位为米

            TransParams pTransP = new TransParams
            {
                Dx = lZone * 1000000
            };
            // Moves every feature by Dx = zone × 1000000 and then recomputes the range; for
            // example, zone 39 turns an XMin of 450000 into 39450000.
            pTransP.SetTransTypes(new TransType[] { TransType.tsTranslation });
            sfcls.Transfrom(pTransP, new Dot(0, 0), false);
            sfcls.CalRange();

            return 1;
        }


        private string GetPrjPathBySrefName(string strSrefName)
        {
            // An empty name returns "" without reading the mapping file.
            if (string.IsNullOrEmpty(strSrefName))
            {
                return "";
            }

            string strSrefPrjName = "";
            // Reads SrefConfig.xml on every call; the first Sref element whose mapName equals the
            // given name (ignoring case) decides the result.
            XElement xDoc = XElement.Load(_strSrefCfgPath);
            IEnumerable<XElement> xSrefLst = xDoc.Elements("Sref");
            foreach (XElement eleConv in xSrefLst)
            {
                string strMapName = GetAttributeVal(eleConv, "mapName");
                if (string.Compare(strSrefName, strMapName, true) == 0)
                {
                    // Builds <main config>\Map2Arc\Prj\<arcName>.prj and returns it only if that
                    // file exists; otherwise it returns "". No matching element also yields "".
                    strSrefPrjName = string.Format("{0}\\Map2Arc\\Prj\\{1}.prj", BaseOperate.GetMainConfigPath(), GetAttributeVal(eleConv, "arcName"));
                    if (File.Exists(strSrefPrjName))
                    {
                        return strSrefPrjName;
                    }
                    else { return ""; }


                }
            }
            return strSrefPrjName;

        }

        /// <summary>
        /// 转换单个VCT层
        /// </summary>
        /// <param name="eleLyr">xml层属性</param>
        /// <param name="vecType">输出矢量数据类型</param>
        /// <returns>1成功，0失败，-1致命错误 -2致命错误，直接返回</returns>
        private int OutPutShapeOrMdb(XElement eleLyr, OutPutVecType vecType)
        {
            // Returns 0 for a missing element or a layer that could not be read, -1 when an output
            // path or .prj file cannot be resolved, -2 when the remaining layers should not be
            // attempted, and 1 otherwise.
            if (eleLyr == null)
            {
                return 0;
            }

            string strLyrChNm = GetAttributeVal(eleLyr, "tname");
            string strLyrEnNm = GetAttributeVal(eleLyr, "tablename");
            // For a single PDT export with a file name, that name replaces the config's tablename
            // and becomes the MDB table name.
            if (_vecInfo.IsSinglePDT)
            {
                if (!string.IsNullOrWhiteSpace(_vecInfo.strFileNameWithoutExt))
                {
                    strLyrEnNm = _vecInfo.strFileNameWithoutExt;
                }
            }
            string strLyrGeometry = GetAttributeVal(eleLyr, "geometry");
            string strInfo = string.Format("正在生成{0}层", strLyrChNm);
            // Progress text reaches the progress dialog through the process environment variable
            // ThreadStatus.
            Environment.SetEnvironmentVariable("ThreadStatus", strInfo);
            IVectorCls vcls = null;
            IVectorCls vclsTemp = null;
            // A temporary database just for this layer; it hosts the point class built from
            // annotations and is freed after the temporary class is closed.
            DataBase db = DataBase.OpenTempDB();

            // The Point comparison ignores case, while Line and Polygon must match exactly; any
            // other geometry except Annotation leaves vclsTemp null, and the method returns 0.
            if (string.Compare(strLyrGeometry, "Point", true) == 0 ||
                string.Compare(strLyrGeometry, "Line") == 0 ||
                string.Compare(strLyrGeometry, "Polygon") == 0)
            {
                // Simple feature layers are found by their tname in m_map.
                vcls = BaseMapOper.bridadorMapGetsfcls(m_map, strLyrChNm);

                if (vcls != null)
                {
                    string filter = "FROM_STATEID=0";
                    // A temporary copy filtered by FROM_STATEID=0 is what gets renamed, shifted
                    // and exported; the map layer itself is not altered.
                    vclsTemp = BaseClsOper.bridadorGetTempClsFromCls(vcls as SFeatureCls, filter);

                    //获取字段信息
                    List<CnvFldInfo> arrFldInfo = GetFldLst(eleLyr);
                    // Renames and prunes fields of the copy according to the Layer's Field
                    // mappings.
                    ProcessFld(arrFldInfo, vclsTemp);
                }
            }
            else if (string.Compare(strLyrGeometry, "Annotation", true) == 0) //注记类只有点类型
            {
                // Annotation layers are found in the current global map, not in m_map.
                Map map = BaseGlobalOper.bridadorGetCurMap();
                vcls = BaseMapOper.bridadorMapGetAnnocls(map, strLyrChNm);
                if (vcls != null)
                {
                    string filter = "FROM_STATEID=0";
                    AnnotationCls acls = GetAnnoFromAnnoCls(vcls as AnnotationCls, filter);
                    if (acls != null)
                    {
                        vclsTemp = new SFeatureCls(db);
                        // Creates a point class named "temp_" plus a new GUID, with the
                        // annotation's fields; a result below 1 leaves vclsTemp null, so the layer
                        // yields 0.
                        int nCreateRet = (vclsTemp as SFeatureCls).Create("temp_" + System.Guid.NewGuid(), GeomType.enumGeomPoint, 0, 0, acls.Fields);
                        if (nCreateRet < 1)
                        {
                            vclsTemp = null;
                        }
                        else
                        {
                            // Fills the new point class with one point per text annotation before
                            // the field mapping is applied.
                            CnvAnnClsToSfCls(acls, vclsTemp as SFeatureCls);
                            //获取字段信息
                            List<CnvFldInfo> arrFldInfo = GetFldLst(eleLyr);
                            ProcessFld(arrFldInfo, vclsTemp);
                        }
                    }
                }
            }

            // A layer missing from the map, or a failed copy, is logged and reported as 0, so the
            // caller goes on to the next layer.
            if (vclsTemp == null)
            {
                DebugTool.yDebugStr(string.Format("当前图层输出失败:{0},请检查图层是否存在!", strLyrChNm));

                return 0;
            }


            // Coordinates are shifted only when the VectorInfo asks for zone numbers and a
            // positive zone was found; the shift result is not checked.
            if (_vecInfo.IsAddDh)
            {
                if (_nDh > 0)
                {
                    AddVClsZone(vclsTemp as SFeatureCls, _nDh);
                }

            }
            //添加加带号需求
            string strSrefName = "";
            // The source class's SRS name decides the output reference. When zone numbers are
            // added, a name ending in "_北" gets a "2" appended, so "X_北" becomes "X_北2".
            strSrefName = vcls.GDataBase.SpatialRefMng.Get(vcls.SrID).SRSName;
            if (_vecInfo.IsAddDh)
            {

                if (strSrefName.EndsWith("_北"))
                {
                    strSrefName = strSrefName + "2";
                }
            }
            // The name is looked up in the temporary class's database; when it is not found, the
            // copy keeps its SrID.
            int nSrefRet = vclsTemp.GDataBase.SpatialRefMng.GetID(strSrefName);
            if (nSrefRet >= 0)
            {
                vclsTemp.SrID = nSrefRet;
            }

            string strXzqDm = null;
            // The region code must have at least six characters; a shorter one shows a message and
            // returns -2, which stops every remaining layer.
            if (_vecInfo.XzqCode.Length >= 6)
            {
                strXzqDm = _vecInfo.XzqCode.Substring(0, 6);
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("行政区代码长度太短!");
                return -2;
            }            

            if (vecType == OutPutVecType.SHAPE)
            {
                string strPathFileName = "";
                // A single PDT with a file name writes <strOutputPath>\<name>.shp directly.
                if (_vecInfo.IsSinglePDT)
                {
                    if (!string.IsNullOrWhiteSpace(_vecInfo.strFileNameWithoutExt))
                    {
                        string strExt = "shp";
                        string strPath = _vecInfo.strOutputPath;
                        strPathFileName = string.Format("{0}\\{1}.{2}", strPath, _vecInfo.strFileNameWithoutExt, strExt);
                    }
                }
                else
                {
                    // Otherwise the SetDicSavePath table is consulted by tname, and only a miss
                    // falls back to a derived <tname>.shp path with scale "I".
                    if (m_dicSavePath != null && m_dicSavePath.TryGetValue(strLyrChNm, out strPathFileName))
                    {
                    }
                    else
                    {
                        strPathFileName = OutPutDirManager.GetFilePathbyFileName(string.Format("{0}.shp", strLyrChNm), null,"I",null, m_HjmlFileNameWithExtension);
                    }
                }

                if (strPathFileName == null)
                {
                    DebugTool.yDebugStr(string.Format("取读{0}的输出路径失败", string.Format("{0}.shp", strLyrChNm)));

                    return -1;
                }
                // Swaps the last three characters for "prj", so "D:\out\A.shp" gives
                // "D:\out\A.prj"; this relies on a three-letter extension.
                string strTmp = strPathFileName.Substring(0, strPathFileName.Length - 3) + "prj";
                DebugTool.yDebugStr(string.Format("输出{0}", strLyrChNm));

                // The old .shp is removed before export; its companion files are left for the
                // exporter to overwrite.
                if (File.Exists(strPathFileName))
                {
                    File.Delete(strPathFileName);
                }
                bool bHandleRect = false;
                // HandleRect gives an empty layer an extent before export; after export the range
                // is recalculated from the class's real content.
                bHandleRect = HandleRect(vclsTemp, true);
                BaseClsOper.bridadorClsExportToShape(vclsTemp, "", strPathFileName);
                if (bHandleRect)
                {
                    vclsTemp.CalRange();
                }

                // The .prj comes from the config's Prj folder and overwrites any existing one;
                // when none maps to the SRS name, the method returns -1 after the .shp has already
                // been written.
                string strPrjPath = GetPrjPathBySrefName(strSrefName);
                if (string.IsNullOrWhiteSpace(strPrjPath))
                {
                    DebugTool.yDebugStr(string.Format("未找到{0}对应的prj文件", strSrefName));
                    return -1;
                }

                File.Copy(strPrjPath, strTmp, true);

            }
            if (vecType == OutPutVecType.MDB)
            {
                string strMdbPath = "";
                // Without an output path, the MDB path is derived per layer as <tname>.mdb, and
                // then from the category's data mark with "VCT" replaced by "mdb"; a given path is
                // used as the MDB file itself.
                if (_vecInfo.strOutputPath == null)
                {
                    strMdbPath = OutPutDirManager.GetFilePathbyFileName(string.Format("{0}.mdb", strLyrChNm), null,"I",null, m_HjmlFileNameWithExtension);
                    if (strMdbPath == null || strMdbPath == "")
                    {
                        string strVctdatamark = OutPutCommonOper.GetVctdatamark(_strCfgPath, _vecInfo.Category);
                        if (string.IsNullOrEmpty(strVctdatamark))
                        {
                            DebugTool.yDebugStr(string.Format("取读{0}的mdb输出路径失败", strLyrEnNm));
                            return -1;
                        }
                        strVctdatamark = strVctdatamark.Replace("VCT", "mdb");
                        strMdbPath = OutPutDirManager.GetFilePathbyFileName(strVctdatamark, null, "I", null, m_HjmlFileNameWithExtension);
                    }
                }
                else
                {
                    strMdbPath = _vecInfo.strOutputPath;
                }
                // Both derivations may fail, and the layer then returns -1.
                if (string.IsNullOrEmpty(strMdbPath))
                {
                    DebugTool.yDebugStr(string.Format("取读{0}的mdb输出路径失败", strLyrEnNm));
                    return -1;
                }
                // Everything before the last separator is the folder that receives the MDB.
                string strDir = strMdbPath.Substring(0, strMdbPath.LastIndexOfAny(new[] { '\\', '/' }));
                if (!Directory.Exists(strDir))
                {
                    Directory.CreateDirectory(strDir);
                }
                // A missing file counts as already replaced, so later layers in this run add to
                // the MDB the first layer creates.
                if (!File.Exists(strMdbPath))
                {
                    _nDelete++;
                }
                // Only while the counter is still 0 is an existing MDB deleted. For example, with
                // three layers, the first deletes the old file and sets the counter to 1, and the
                // next two write into the new file.
                if (File.Exists(strMdbPath) && _nDelete == 0)
                {
                    try
                    {
                        File.Delete(strMdbPath); //删除掉已存的文件
                        _nDelete++;
                    }
                    catch (Exception ex)
                    {
                        //如果替换文件时失败 则弹框提示
                        DebugTool.yDebugStrTime(string.Format("删除【{0}】失败，未导出图层【{1}】到MDB中。原因：【{2}】", strMdbPath, strLyrChNm, ex.Message));
                        DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("文件【{0}】已存在，但是替换时失败，可能被占用", strMdbPath));

                        // A locked MDB shows a message and returns -2, so no further layer is
                        // attempted.
                        return -2;
                    }
                }

                DebugTool.yDebugStr(string.Format("输出{0}", strLyrChNm));

                bool bHandleRect = false;
                bHandleRect = HandleRect(vclsTemp, true);

                // The converter's return value is kept in a local and not checked here.
                int bMdbCvted = OutPutMDB(vclsTemp, strMdbPath, strLyrEnNm);

                if (bHandleRect)
                {
                    vclsTemp.CalRange();
                }

            }

            if (vclsTemp != null)
            {
                // Closing the temporary class releases its file lock before the temporary database
                // is freed.
                vclsTemp.Close(); //释放文件锁
            }

            if (db != null)
            {
                MapGIS.GeoDataBase.DataBase.FreeTempDB(db);
            }

            return 1;
        }

        /// <summary>
        /// 转单个图层为6X格式
        /// </summary>
        /// <param name="eleLyr">节点名</param>
        /// <param name="vecType">输出矢量数据类型</param>
        /// <returns>1 成功，0失败，-1致命错误，直接返回</returns>
        private short OutPutMapGIS6x(XElement eleLyr, OutPutVecType vecType)
        {
            // Same steps as OutPutShapeOrMdb but writes a MapGIS 6x file; the return value is
            // ignored by MainOutPutMapGIS6x.
            if (eleLyr == null)
            {
                return 0;
            }

            string strLyrChNm = GetAttributeVal(eleLyr, "tname");
            string strLyrEnNm = GetAttributeVal(eleLyr, "tablename");
            string strLyrGeometry = GetAttributeVal(eleLyr, "geometry");
            string strInfo = string.Format("正在生成{0}层", strLyrChNm);
            Environment.SetEnvironmentVariable("ThreadStatus", strInfo);
            IVectorCls vcls = null;
            IVectorCls vclsTemp = null;
            // Same geometry check as OutPutShapeOrMdb: Point ignores case, while Line and Polygon
            // are case-sensitive.
            if (string.Compare(strLyrGeometry, "Point", true) == 0 ||
                string.Compare(strLyrGeometry, "Line") == 0 ||
                string.Compare(strLyrGeometry, "Polygon") == 0)
            {
                vcls = BaseMapOper.bridadorMapGetsfcls(m_map, strLyrChNm);
                if (vcls != null)
                {
                    string filter = "FROM_STATEID=0";
                    vclsTemp = BaseClsOper.bridadorGetTempClsFromCls(vcls as SFeatureCls, filter);

                    //获取字段信息
                    List<CnvFldInfo> arrFldInfo = GetFldLst(eleLyr);
                    ProcessFld(arrFldInfo, vclsTemp);
                }
            }
            else if (string.Compare(strLyrGeometry, "Annotation", true) == 0) //注记类只有点类型
            {
                vcls = BaseMapOper.bridadorMapGetAnnocls(m_map, strLyrChNm);
                if (vcls != null)
                {
                    // Annotation layers are copied whole with an empty filter and stay
                    // annotations; no point conversion or field mapping happens here.
                    vclsTemp = BaseClsOper.bridadorGetTempClsFromCls(vcls, "");
                }
            }

            if (vclsTemp == null)
            {
                return 0;
            }

            // Zone shift, as in OutPutShapeOrMdb, applied only for a positive zone.
            if (_vecInfo.IsAddDh)
            {
                if (_nDh > 0)
                {
                    AddVClsZone(vclsTemp as SFeatureCls, _nDh);
                }

            }
            //添加加带号需求
            string strSrefName = "";
            // Same "_北" to "_北2" renaming and lookup as the shape/MDB exporter.
            strSrefName = vcls.GDataBase.SpatialRefMng.Get(vcls.SrID).SRSName;
            if (_vecInfo.IsAddDh)
            {

                if (strSrefName.EndsWith("_北"))
                {
                    strSrefName = strSrefName + "2";
                }
            }
            int nSrefRet = vclsTemp.GDataBase.SpatialRefMng.GetID(strSrefName);
            if (nSrefRet >= 0)
            {
                vclsTemp.SrID = nSrefRet;
            }

            string strXzqDm = null;
            // A short region code shows a message and returns -1.
            if (_vecInfo.XzqCode.Length >= 6)
            {
                strXzqDm = _vecInfo.XzqCode.Substring(0, 6);
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("行政区代码长度太短!");
                return -1;
            }

            if (vecType == OutPutVecType.MapGIS6x)
            {
                string strPathFileName = "";
                // A single PDT with a file name writes <strOutputPath>\<name>.wp.
                if (_vecInfo.IsSinglePDT)
                {
                    if (!string.IsNullOrWhiteSpace(_vecInfo.strFileNameWithoutExt))
                    {
                        string strExt = "wp";
                        string strPath = _vecInfo.strOutputPath;
                        strPathFileName = string.Format("{0}\\{1}.{2}", strPath, _vecInfo.strFileNameWithoutExt, strExt);
                    }
                }
                else
                {
                    // Without a single PDT, the path must come from the SetDicSavePath table;
                    // there is no derived fallback, so a miss leaves the path null and the layer
                    // returns 0.
                    if (m_dicSavePath != null && m_dicSavePath.TryGetValue(strLyrChNm, out strPathFileName))
                    {
                    }
                    else
                    {
                        strPathFileName = null;
                    }
                }

                if (strPathFileName == null)
                {
                    DebugTool.yDebugStr(string.Format("取读{0}的输出路径失败", string.Format("{0}", strPathFileName)));

                    return 0;
                }
                bool bHandleRect = false;
                // Extent handling around the export, as for shapefiles.
                bHandleRect = HandleRect(vclsTemp, true);
                BaseClsOper.bridadorClsExportTo6x(vclsTemp, "", strPathFileName);
                if (bHandleRect)
                {
                    vclsTemp.CalRange();
                }

            }

            if (vclsTemp != null)
            {
                vclsTemp.Close(); //释放文件锁
            }

            // Reaching the end returns 1 whether or not the export call succeeded.
            return 1;
        }

        /// <summary>
        /// 处理边框图层 bDel是否删除此图层
        /// </summary>
        /// <param name="vcls"></param>
        /// <param name="bDel"></param>
        /// <returns></returns>
        private bool HandleRect(IVectorCls vcls, bool bDel = true)
        {
            // Returns false, adding nothing, when there is no class or map, no 地类图斑 or 行政区
            // reference layer, no reference range, or when the class already holds features.
            bool bRet = false;
            if (vcls == null || m_map == null)
            {

                return bRet;
            }

            SFeatureCls sfcls;
            // The extent comes from 地类图斑 in m_map, or from 行政区 when that layer is absent.
            sfcls = BaseMapOper.bridadorMapGetsfcls(m_map, "地类图斑");
            if (sfcls == null)
            {
                sfcls = BaseMapOper.bridadorMapGetsfcls(m_map, "行政区");
            }

            if (sfcls == null)
            {

                return bRet;
            }
            Rect rect = sfcls.Range;
            if (rect == null)
            {
                return bRet;
            }

            if (vcls.Count > 0)
            {
                return bRet;
            }
            switch (vcls.ClsType)
            {
                case XClsType.enumSFCls:
                    SFeatureCls sfcls1 = vcls as SFeatureCls;
                    if (sfcls1 == null)
                    {
                        break;
                    }

                    GeomType geomType = sfcls1.GeomType;
                    // Point classes get one point at the centre of the reference range; for
                    // example, X from 100 to 300 gives X = 200.
                    if (geomType == GeomType.enumGeomPoint)
                    {
                        GeoPoints pGeoPnts = new GeoPoints();
                        Dot3D dot = new Dot3D();
                        dot.X = Convert.ToDouble((rect.XMax - rect.XMin) / 2 + rect.XMin);
                        dot.Y = Convert.ToDouble((rect.YMax - rect.YMin) / 2 + rect.YMin);
                        dot.Z = 0;
                        pGeoPnts.Append(dot);
                        long lngID = sfcls1.Append(pGeoPnts, null, null);
                        sfcls1.CalRange();
                        // With bDel the placeholder is removed right after CalRange, so the
                        // computed range stays while the class is empty again; without it, the
                        // placeholder stays for the caller to remove.
                        if (bDel)
                        {
                            sfcls1.Delete(lngID);
                        }
                        bRet = true;
                    }
                    else if (geomType == GeomType.enumGeomLine)
                    {
                        // Line classes get the diagonal from the range's lower-left to its
                        // upper-right corner, whose bounding box equals the range.
                        Dots pDots = new Dots();
                        Dot vDot = new Dot();
                        vDot.X = Convert.ToDouble(rect.XMin);
                        vDot.Y = Convert.ToDouble(rect.YMin);
                        pDots.Append(vDot);
                        vDot = new Dot();
                        vDot.X = Convert.ToDouble(rect.XMax);
                        vDot.Y = Convert.ToDouble(rect.YMax);
                        pDots.Append(vDot);
                        GeoVarLine pVarLine = new GeoVarLine(pDots);
                        long lngID = sfcls1.Append(pVarLine, null, null);
                        sfcls1.CalRange();
                        if (bDel)
                        {
                            sfcls1.Delete(lngID);
                        }
                        bRet = true;
                    }
                    else if (geomType == GeomType.enumGeomArea)
                    {
                        // Area classes get a closed triangle through (XMin,YMin), (XMax,YMin) and
                        // (XMax,YMax), whose bounding box equals the reference range.
                        GeoPolygon pGeoPoly = new GeoPolygon();
                        Dots pDots = new Dots();
                        Dot vDot = new Dot();
                        vDot.X = Convert.ToDouble(rect.XMin);
                        vDot.Y = Convert.ToDouble(rect.YMin);
                        pDots.Append(vDot);
                        Dot vStartDot = vDot;
                        vDot = new Dot();
                        vDot.X = Convert.ToDouble(rect.XMax);
                        vDot.Y = Convert.ToDouble(rect.YMin);
                        pDots.Append(vDot);
                        vDot = new Dot();
                        vDot.X = Convert.ToDouble(rect.XMax);
                        vDot.Y = Convert.ToDouble(rect.YMax);
                        pDots.Append(vDot);
                        pDots.Append(vStartDot);
                        GeoLines pGeoLines = new GeoLines();
                        GeoVarLine pVarLine = new GeoVarLine(pDots);
                        pGeoLines.Append(pVarLine);
                        pGeoPoly.Append(pGeoLines);

                        long lngID = sfcls1.Append(pGeoPoly, null, null);
                        sfcls1.CalRange();
                        if (bDel)
                        {
                            sfcls1.Delete(lngID);
                        }
                        bRet = true;
                    }
                    break;
                // Object classes follow the point recipe, but the placeholder is always deleted,
                // whatever bDel says.
                case XClsType.enumObjectCls://objectcls必须先加点再删了才行
                    ObjectCls objectCls = vcls as ObjectCls;
                    if (objectCls == null)
                    {
                        break;
                    }

                    GeoPoints pGeoPnts1 = new GeoPoints();
                    Dot3D dot1 = new Dot3D();
                    dot1.X = Convert.ToDouble((rect.XMax - rect.XMin) / 2 + rect.XMin);
                    dot1.Y = Convert.ToDouble((rect.YMax - rect.YMin) / 2 + rect.YMin);
                    dot1.Z = 0;
                    pGeoPnts1.Append(dot1);
                    long lngID1 = objectCls.Append(pGeoPnts1, null, null);
                    objectCls.CalRange();
                    objectCls.Delete(lngID1);
                    bRet = true;

                    break;
                default:
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// 输出MDB文件
        /// </summary>
        /// <param name="VctCls"></param>
        /// <param name="strDesPath"></param>
        /// <param name="strDesName"></param>
        /// <returns>0表示成功 其它表示失败</returns>
        private int OutPutMDB(IVectorCls VctCls, string strDesPath, string strDesName)
        {
            // Stays 0 for class types other than simple feature and object classes, and for a
            // failed cast.
            int nRet = 0;
            switch (VctCls.ClsType)
            {
                case XClsType.enumSFCls:
                    SFeatureCls sfCls = VctCls as SFeatureCls;
                    if (sfCls == null)
                    {
                        break;
                    }

                    // Hands the class's native handle to the MDB converter, which writes it as a
                    // table named strDesName inside the MDB at strDesPath.
                    nRet = MapGisToArcMdb.CLR_CvtMpSFClsToArcMDB(strDesPath, sfCls.Handle, 1, "", strDesName);
                    break;
                case XClsType.enumObjectCls:
                    ObjectCls objcls = VctCls as ObjectCls;
                    if (objcls == null)
                    {
                        break;
                    }

                    nRet = MapGisToArcMdb.CLR_CvtMpObjClsToArcMDB(strDesPath, objcls.Handle, 1, strDesName);
                    break;

                default:
                    break;
            }


            return nRet;
        }

        //输出VCT格式文件
        /// <summary>
        /// 转换工程文件成VCT
        /// </summary>
        /// <param name="parm">输出路径信息</param>
        private void OutPutVCT(object parm)
        {
            // Without an output path the VCT file path is derived from the category's data mark; a
            // given path names the VCT file itself.
            string strOutPutPath = null;
            if (_vecInfo.strOutputPath == null)
            {
                string strVctdatamark = OutPutCommonOper.GetVctdatamark(_strCfgPath, _vecInfo.Category);
                strOutPutPath = OutPutDirManager.GetFilePathbyFileName(strVctdatamark, _vecInfo.Year, _vecInfo.strScaleChar, m_HjmlFileNameWithExtension);
            }
            else
            {
                strOutPutPath = _vecInfo.strOutputPath;
            }

            DebugTool.yDebugStr(string.Format("输出路径为{0}", strOutPutPath));

            // An empty path shows a message and exports nothing.
            if (string.IsNullOrEmpty(strOutPutPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("从配置文件读取vct输出路径失败,导出失败");
                return;
            }
            // 路径可来自 Mono 的保存对话框（FormOutPutVector 选的，以“/”连接）
            string strDir = strOutPutPath.Substring(0, strOutPutPath.LastIndexOfAny(new[] { '\\', '/' }));
            if (!Directory.Exists(strDir))
            {
                Directory.CreateDirectory(strDir);
            }

            // Uses the map from SetMap when present, otherwise the current global map.
            Map map = null;
            if (m_map == null)
            {
                map = BaseGlobalOper.bridadorGetCurMap();
            }
            else
            {
                map = m_map;
            }

            StruMapGis2VCT pConvPara = new StruMapGis2VCT();
            // Options for the native VCT converter: the config path and category select the layer
            // and field mapping, and the scale comes from the VectorInfo.
            pConvPara.nFldConvMode = 1;
            pConvPara.nVctType = 1;


            pConvPara.nEmptyLayer = 1;
            pConvPara.szVctConv = _strCfgPath;
            pConvPara.szCategory = _vecInfo.Category;
            pConvPara.nWriteLog = 0;
            pConvPara.lScaleM = _vecInfo.nScaleM;
            // bAllFlds maps to nRemainFlds: 1 keeps fields outside the mapping.
            if (_vecInfo.bAllFlds)
            {
                pConvPara.nRemainFlds = 1;
            }
            else
            {
                pConvPara.nRemainFlds = 0;
            }

            if (_vecInfo.bNoTopoReg2Arc)
            {
                pConvPara.nNoTopoReg2Arc = 1;

            }
            else
            {
                pConvPara.nNoTopoReg2Arc = 0;

            }

            // Boolean options become 0 or 1 bytes for the native structure.
            pConvPara.nUseInnerBSM = (sbyte)(_vecInfo.bUseInnerBSM ? 1 : 0);
            pConvPara.nTopoDLTBandZD = (sbyte)(_vecInfo.bTopoDLTBandZD ? 1 : 0);
            // A zone is passed only when zone numbers are requested and the 行政区 layer's X values
            // are not already above 1000000; otherwise it is 0.
            if (!CheckXZQHasDH() && _vecInfo.IsAddDh)
            {
                pConvPara.nZone = GetDH();//转出时加上带号
            }
            else
            {
                pConvPara.nZone = 0;
            }

            pConvPara.nWriteRepresentation = (sbyte)(_vecInfo.bWriteRepresentation ? 1 : 0);

            // VCT2 and VCT3 use different native entry points; any other type writes nothing.
            if (_vecInfo.OutType == OutPutVecType.VCT2)
            {
                BaseFun.CLR_ConvGisToVct(strOutPutPath, map.Handle, ref pConvPara);
            }

            if (_vecInfo.OutType == OutPutVecType.VCT3)
            {
                BaseFun.CLR_ConvGisToVct3_0(strOutPutPath, map.Handle, ref pConvPara);
            }

        }

        //输出VCT格式文件
        /// <summary>
        /// 转换工程文件成VCT
        /// </summary>
        /// <param name="parm">输出路径信息</param>
        private void OutPutVCT2(object parm)
        {
            // Differs from OutPutVCT: it checks for a null VectorInfo, passes the PDT option,
            // turns off index writing, and removes side products of a VCT3 export.
            string strOutPutPath = null;

            if (_vecInfo == null)
            {
                return;
            }

            if (_vecInfo.strOutputPath == null)
            {
                string strVctdatamark = OutPutCommonOper.GetVctdatamark(_strCfgPath, _vecInfo.Category);
                strOutPutPath = OutPutDirManager.GetFilePathbyFileName(strVctdatamark, _vecInfo.Year, _vecInfo.strScaleChar, m_HjmlFileNameWithExtension);
            }
            else
            {
                strOutPutPath = _vecInfo.strOutputPath;
            }

            DebugTool.yDebugStr(string.Format("输出路径为{0}", strOutPutPath));

            if (string.IsNullOrEmpty(strOutPutPath))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("从配置文件读取vct输出路径失败,导出失败");
                return;
            }


            // The folder is found from the last backslash only, so the output path must use
            // backslashes here.
            string strDir = strOutPutPath.Substring(0, strOutPutPath.LastIndexOf('\\'));
            if (!Directory.Exists(strDir))
            {
                Directory.CreateDirectory(strDir);
            }

            Map map = null;
            if (m_map == null)
            {
                map = BaseGlobalOper.bridadorGetCurMap();
            }
            else
            {
                map = m_map;
            }

            StruMapGis2VCT pConvPara = new StruMapGis2VCT();
            pConvPara.nFldConvMode = 1;
            pConvPara.nVctType = 1;


            pConvPara.nEmptyLayer = 1;
            pConvPara.szVctConv = _strCfgPath;
            pConvPara.szCategory = _vecInfo.Category;
            pConvPara.nWriteLog = 0;
            pConvPara.lScaleM = _vecInfo.nScaleM;
            // OutPutPDTData maps to nOutPutPDTData as 0 or 1.
            if (_vecInfo.OutPutPDTData)
            {
                pConvPara.nOutPutPDTData = 1;
            }
            else
            {
                pConvPara.nOutPutPDTData = 0;
            }
            if (_vecInfo.bAllFlds)
            {
                pConvPara.nRemainFlds = 1;
            }
            else
            {
                pConvPara.nRemainFlds = 0;
            }

            if (_vecInfo.bNoTopoReg2Arc)
            {
                pConvPara.nNoTopoReg2Arc = 1;

            }
            else
            {
                pConvPara.nNoTopoReg2Arc = 0;

            }

            pConvPara.nUseInnerBSM = (sbyte)(_vecInfo.bUseInnerBSM ? 1 : 0);
            pConvPara.nTopoDLTBandZD = (sbyte)(_vecInfo.bTopoDLTBandZD ? 1 : 0);

            // Same zone rule as OutPutVCT: a zone is passed only when requested and the region
            // layer is not already prefixed.
            if (!CheckXZQHasDH() && _vecInfo.IsAddDh)
            {
                pConvPara.nZone = GetDH();//转出时加上带号
            }
            else
            {
                pConvPara.nZone = 0;
            }

            pConvPara.nWriteRepresentation = (sbyte)(_vecInfo.bWriteRepresentation ? 1 : 0);

            // Index writing is switched off for this path.
            pConvPara.nWriteIdx = 0;

            if (_vecInfo.OutType == OutPutVecType.VCT2)
            {
                BaseFun.CLR_ConvGisToVct(strOutPutPath, map.Handle, ref pConvPara);
            }

            if (_vecInfo.OutType == OutPutVecType.VCT3)
            {
                //目标idx 接边表文件夹名称
                string desPath = Path.GetDirectoryName(strOutPutPath);
                string fileNameWithoutExt = Path.GetFileNameWithoutExtension(strOutPutPath);
                string strIdx = Path.Combine(desPath, fileNameWithoutExt + "_idx");
                string fjbFolder = Path.Combine(desPath, "文本与影像数据");
                string fjbFile = Path.Combine(desPath, fileNameWithoutExt + ".txt");
                // Existence is recorded before conversion, so only folders created by this export
                // are deleted afterwards, and folders that were already there survive.
                bool isneedDelIdxFol = !Directory.Exists(strIdx);
                bool isneedDelFjbFol = !Directory.Exists(fjbFolder);               
                BaseFun.CLR_ConvGisToVct3_0(strOutPutPath, map.Handle, ref pConvPara);
                if (isneedDelIdxFol && Directory.Exists(strIdx))
                {
                    Directory.Delete(strIdx,true);
                }
                if (isneedDelFjbFol && Directory.Exists(fjbFolder))
                {
                    Directory.Delete(fjbFolder,true);
                }
                // The text file is deleted whenever it exists after conversion, even if it was
                // there before.
                if (File.Exists(fjbFile))
                {
                    File.Delete(fjbFile);
                }
            }
        }

        public short OutPut()
        {
            // Without a VectorInfo nothing runs, and 0 is returned without any message.
            if (_vecInfo == null)
            {
                return 0;
            }

            short nRslt = 0;
            if (_vecInfo.OutType == OutPutVecType.SHAPE ||
                _vecInfo.OutType == OutPutVecType.MDB) //shape和mdb格式走一个流程      
            {

                // The third FormProgress argument matches what the worker reads: the OutType for
                // MainOutPutShapeOrMdb, and null for OutPutVCT and MainOutPutFileGDB, which ignore
                // their parameter.
                Thread th = new Thread(MainOutPutShapeOrMdb);
                FormProgress fp = new FormProgress("生成汇交矢量数据", th, _vecInfo.OutType);
                Environment.SetEnvironmentVariable("ThreadStatus", "正在生成汇交矢量数据...");
                fp.ShowDialog();
                // The result is set to 1 once the dialog returns, so the success message appears
                // for any handled type whatever the worker did.
                nRslt = 1;
            }
            else if (_vecInfo.OutType == OutPutVecType.VCT2 ||
                 _vecInfo.OutType == OutPutVecType.VCT3) //vct流程
            {

                Thread th = new Thread(OutPutVCT);
                FormProgress fp = new FormProgress("生成汇交矢量数据", th, null);
                Environment.SetEnvironmentVariable("ThreadStatus", "正在生成汇交矢量数据...");
                fp.ShowDialog();

                nRslt = 1;
            }
            else if (_vecInfo.OutType == OutPutVecType.FileGDB)//gdb格式
            {
                Thread th = new Thread(MainOutPutFileGDB);
                FormProgress fp = new FormProgress("生成汇交矢量数据", th, null);
                Environment.SetEnvironmentVariable("ThreadStatus", "正在生成汇交矢量数据...");
                fp.ShowDialog();

                nRslt = 1;
            }
            else
            {
                // MapGIS6x and other types are not handled here and return 0 without a message.
                return 0;
            }

            if (nRslt > 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("输出汇交矢量成果成功");
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("输出汇交矢量成果失败");
            }

            return nRslt;
        }

        public short OutPut2(string strHjmlFileNameWithExtension = "")
        {
            // Nothing runs when there is no vector item and no metadata, report or code-table
            // flag.
            if ((this.m_LstVectorInfo == null || this.m_LstVectorInfo.Count == 0) && !IsExportMetadata && !IsExportBztjbb && !IsExportQsdwdmb)
            {
                return 0;
            }
            // Stored before the worker starts, because every OutPutDirManager lookup reads this
            // field.
            this.m_HjmlFileNameWithExtension = strHjmlFileNameWithExtension;
            short nRslt = 0;
            Thread th = new Thread(MainOutPut);
            // The worker expects exactly these two elements: the list and the delivery file name.
            FormProgress fp = new FormProgress("生成汇交矢量数据", th, new object[] { this.m_LstVectorInfo, this.m_HjmlFileNameWithExtension});
            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成汇交矢量数据...");
            fp.ShowDialog();
            nRslt = 1;

            if (nRslt > 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("输出汇交矢量成果成功");
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("输出汇交矢量成果失败");
            }

            return nRslt;
        }

        //辅助x3功能
        public short OutPut3(string strHjmlFileNameWithExtension = "")
        {
            // Same as OutPut2, but the worker is MainOutPut2, which sends every vector item
            // through the shape/MDB list path and writes no metadata.
            if ((this.m_LstVectorInfo == null || this.m_LstVectorInfo.Count == 0) && !IsExportMetadata && !IsExportBztjbb && !IsExportQsdwdmb)
            {
                return 0;
            }
            this.m_HjmlFileNameWithExtension = strHjmlFileNameWithExtension;
            short nRslt = 0;
            Thread th = new Thread(MainOutPut2);
            FormProgress fp = new FormProgress("生成汇交矢量数据", th, new object[] { this.m_LstVectorInfo, this.m_HjmlFileNameWithExtension });
            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成汇交矢量数据...");
            fp.ShowDialog();
            nRslt = 1;

            if (nRslt > 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("输出汇交矢量成果成功");
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("输出汇交矢量成果失败");
            }

            return nRslt;
        }

        /// <summary>
        /// 打开汇交矢量界面根据输出汇交矢量
        /// </summary>
        /// <param name="parm"></param>
        private void MainOutPut(object parm)
        {
            object[] objs = parm as object[];
            // Anything other than a two-element array is ignored.
            if (objs == null || objs.Length != 2)
            {
                return;
            }
            List<VectorInfo> lstVectorInfo = objs[0] as List<VectorInfo>;
            if ((lstVectorInfo == null || lstVectorInfo.Count == 0) && !IsExportMetadata && !IsExportQsdwdmb && !IsExportBztjbb)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前未选择任何导出数据!");
                return;
            }

            //先拷贝统计出来的权属单位代码表以和统计报表
            string strScaleCode = GetScaleCode(StrScale);
            if (string.IsNullOrEmpty(strScaleCode))
            {
                strScaleCode = "I";
            }

            this.m_StrScaleCode = strScaleCode;//为了方便c++调用直接生成的文件带入带出

            //现在进行目录创建。
            OutPutDirManager.CreateDataResultFolder(StrYear, this.StrScale, this.StrXzqdm, objs[1].ToString());
            //权属单位代码表
            if (IsExportQsdwdmb)
            {
                string desBasePath = string.Format("{0}\\统计出表\\{1}", BaseGlobalOper.bridadorGetCurDocumetPath() + "\\History", this.StrXzqdm);
                string desFileName = string.Format("({0})权属单位代码表.xlsx", this.StrXzqdm);
                string strSourceDir = OutPutDirManager.GetFolderPath(m_StrQtsjDirName, StrYear, strScaleCode, null,objs[1].ToString());
                string strSourceFileName = string.Format("({0})权属单位代码表.xlsx", this.StrXzqdm);
                // When no 其它数据 folder is found, the folder holding a derived 权属单位代码表.xlsx path is
                // used instead.
                if (string.IsNullOrEmpty(strSourceDir))
                {
                    string strPath = OutPutDirManager.GetFilePathbyFileName("权属单位代码表.xlsx", StrYear, strScaleCode, null, objs[1].ToString());
                    if (!string.IsNullOrEmpty(strPath))
                    {
                        strSourceDir = Path.GetDirectoryName(strPath);
                    }
                    DebugTool.yDebugStrTime("权属单位代码表导出失败!");

                }
                if (!string.IsNullOrEmpty(strSourceDir))
                {
                    if (!Directory.Exists(desBasePath))
                    {
                        Directory.CreateDirectory(desBasePath);
                    }
                    // The first two arguments are the History folder and file name, and the next
                    // two the result folder and file name, in CopyOrPrintTable's parameter order.
                    if (CopyOrPrintTable(desBasePath, desFileName, strSourceDir, strSourceFileName, "权属单位代码表"))
                    {
                        DebugTool.yDebugStrTime("权属单位代码表导出成功!");
                    }
                    else
                    {
                        DebugTool.yDebugStrTime("权属单位代码表导出失败!");
                    }
                }

            }

            //导出统计报表
            if (this.IsExportBztjbb)
            {
                string desBasePath = string.Format("{0}\\统计出表\\{1}", BaseGlobalOper.bridadorGetCurDocumetPath() + "\\History", this.StrXzqdm);
                // Lists workbook names in the 汇总表格 folder using m_StrScaleCode, then skips the
                // ownership code table handled above.
                List<string> lstFileName = OutPutDirManager.GetFileNameInFolder(m_StrHzbgDirName, StrYear, m_StrScaleCode, null, objs[1].ToString());
                if (lstFileName != null && lstFileName.Count > 0)
                {
                    foreach (var temName in lstFileName)
                    {
                        if (temName == "权属单位代码表")
                        {
                            continue;
                        }
                        // Both names take the form "(<StrXzqdm>)<name>.xlsx"; for region X and
                        // table T this gives "(X)T.xlsx".
                        string desFileName = string.Format("({1}){0}.xlsx", temName, this.StrXzqdm);
                        string strSourceDir = OutPutDirManager.GetFolderPath(m_StrHzbgDirName, StrYear, strScaleCode, null, objs[1].ToString());
                        if (string.IsNullOrEmpty(strSourceDir))
                        {
                            continue;
                        }
                        string strSourceFileName = string.Format("({0}){1}.xlsx", this.StrXzqdm, temName);
                        CopyOrPrintTable(desBasePath, desFileName, strSourceDir, strSourceFileName, temName);
                    }
                }
            }
            if (lstVectorInfo != null && lstVectorInfo.Count > 0)
            {
                string strOutType = "";
                foreach (VectorInfo temInfo in lstVectorInfo)
                {
                    strOutType += temInfo.OutType.ToString() + ";";
                }

                FormProgress.SetTipInfo("正在导出数据:" + strOutType);
                OutPutVecType vecType;
                // Each item replaces _vecInfo before dispatch, so the per-layer methods read that
                // item's options.
                foreach (VectorInfo vectorInfo in lstVectorInfo)
                {
                    vecType = vectorInfo.OutType;
                    _vecInfo = vectorInfo;
                    switch (vecType)
                    {
                        case OutPutVecType.SHAPE:
                        case OutPutVecType.MDB:
                            MainOutPutShapeOrMdb(vecType);
                            break;
                        case OutPutVecType.FileGDB:
                            MainOutPutFileGDB(vecType);
                            break;
                        // VCT3 goes through OutPutVCT2; VCT2 items fall to default and are not
                        // exported on this path.
                        case OutPutVecType.VCT3:
                            OutPutVCT2(vecType);
                            break;
                        case OutPutVecType.MapGIS6x:
                            MainOutPutMapGIS6x(vecType);
                            break;
                        default:
                            break;
                    }
                }
            }


            //输出元数据
            if (IsExportMetadata)
            {
                // Metadata is written last, after every vector item.
                FormProgress.SetTipInfo("正在导出元数据");

                FormOutPutMedaData frm = new FormOutPutMedaData();
                frm.GenerateMetaDataXML2(this.StrXzqdm,this.StrYear,this.StrScale,m_HjmlFileNameWithExtension);
            }
        }

        private bool CheckXZQHasDH()
        {
            // True only when the current map's 行政区 layer exists, has a range and its XMin exceeds
            // 1000000, the same "already prefixed" threshold AddVClsZone uses.
            SFeatureCls sfCls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            if (sfCls == null)
            {

                return false;
            }
            //空间参考单位为米
            if (sfCls.Range == null)
            {
                return false;
            }

            if (sfCls.Range.XMin > 1000000)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///  使用Esri.FileGDBAPI中的Geodatabase类
        /// </summary>
        /// <param name="param">未使用</param>
        private void MainOutPutFileGDB(object param)
        {
            // Same config walk as MainOutPutShapeOrMdb, but each matching layer goes to
            // OutPutFileGDB, and a -2 result is logged before both loops stop.
            if (_vecInfo == null)
            {
                return;
            }

            // Reloaded on every call; a missing config throws here.
            XElement xDoc = XElement.Load(_strCfgPath);
            IEnumerable<XElement> vct = xDoc.Elements("VctConv");
            _nDelete = 0;
            foreach (XElement eleConv in vct)
            {
                string strCategory = GetAttributeVal(eleConv, "category");
                if (string.Compare(strCategory, "annstru", true) == 0)
                {
                    _eleZJ = eleConv.Elements("Layer").ElementAt(0);
                }
            }

            // -1 and 0 results let the next layer go on; only -2 stops the loops.
            int ind = 1;
            foreach (XElement eleConv in vct)
            {
                string strCategory = GetAttributeVal(eleConv, "category");
                if (string.Compare(strCategory, _vecInfo.Category, true) != 0)
                    continue;

                IEnumerable<XElement> layers = eleConv.Elements("Layer");
                if (layers != null)
                {
                    foreach (var VARIABLE in layers)
                    {
                        XAttribute xattri = VARIABLE.Attribute("tname");
                        string strTname = "";
                        if (xattri == null)
                        {
                            continue;
                        }
                        object obj = xattri.Value;
                        if (obj != null)
                        {
                            strTname = obj.ToString();
                        }

                        if (_vecInfo.lstLyrName.Contains(strTname))
                        {
                            ind = OutPutFileGDB(VARIABLE);
                            if (ind == -2)
                            {
                                DebugTool.yDebugStr(string.Format("图层【{0}】转gdb失败...", strTname));

                                break;
                            }
                        }
                    }

                    if (ind == -2)

                    {

                        break;

                    }
                }

            }
        }

        /// <summary>
        /// 输出ArcFileGDB
        /// </summary>
        /// <param name="eleLyr"></param>
        /// <returns>1成功，0失败，-1致命错误，-2，致命错误，直接返回</returns>
        private int OutPutFileGDB(XElement eleLyr)
        {
            // Returns 0 for a missing element or an unsupported geometry, -1 when the layer or
            // output path is missing, -2 for a short region code or a table that cannot be
            // deleted, and 1 otherwise.
            if (eleLyr == null)
            {
                return 0;
            }
            string strLyrChNm = GetAttributeVal(eleLyr, "tname");
            string strLyrEnNm = GetAttributeVal(eleLyr, "tablename");
            string strLyrGeometry = GetAttributeVal(eleLyr, "geometry");
            string strInfo = string.Format("正在生成{0}层", strLyrChNm);
            Environment.SetEnvironmentVariable("ThreadStatus", strInfo);
            IVectorCls vcls = null;
            IVectorCls vclsTemp = null;
            // Annotation layers are not supported in FileGDB output and return 0 with a log line.
            if (string.Compare(strLyrGeometry, "Point", true) == 0 ||
                string.Compare(strLyrGeometry, "Line") == 0 ||
                string.Compare(strLyrGeometry, "Polygon") == 0)
            {
                vcls = BaseMapOper.bridadorMapGetsfcls(m_map, strLyrChNm);

                if (vcls != null)
                {
                    string filter = "FROM_STATEID=0";
                    vclsTemp = BaseClsOper.bridadorGetTempClsFromCls(vcls as SFeatureCls, filter);

                    //获取字段信息
                    List<CnvFldInfo> arrFldInfo = GetFldLst(eleLyr);
                    ProcessFld(arrFldInfo, vclsTemp);
                }
            }
            else
            {
                DebugTool.yDebugStr("不支持此类型：" + strLyrGeometry);

                return 0;
            }

            if (vcls == null || vclsTemp == null)
            {
                return -1;
            }

            // Zone shift only when requested and a positive zone was found.
            if (_vecInfo.IsAddDh)
            {
                if (_nDh > 0)
                {
                    AddVClsZone(vclsTemp as SFeatureCls, _nDh);
                }

            }

            //添加加带号需求
            string strSrefName = "";
            // Same "_北" to "_北2" SRS choice as the other exporters, guarded against a missing
            // database or reference manager.
            DataBase db = vcls.GDataBase;
            if (db != null)
            {
                SpatialRefMng sRefMng = db.SpatialRefMng;
                if (sRefMng != null)
                {
                    strSrefName = sRefMng.Get(vcls.SrID).SRSName;
                    if (_vecInfo.IsAddDh)
                    {
                        if (strSrefName.EndsWith("_北"))
                        {
                            strSrefName = strSrefName + "2";
                        }

                    }
                    DataBase dbTemp = vclsTemp.GDataBase;
                    SpatialRefMng sRefMngTemp = dbTemp.SpatialRefMng;
                    int nSrefRet = sRefMngTemp.GetID(strSrefName);
                    if (nSrefRet >= 0)
                    {
                        vclsTemp.SrID = nSrefRet;
                    }
                }
            }

            string strXzqDm = null;
            // A short region code shows a message and returns -2, which stops the remaining
            // layers.
            if (_vecInfo.XzqCode.Length >= 6)
            {
                strXzqDm = _vecInfo.XzqCode.Substring(0, 6);
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("行政区代码长度太短!");
                return -2;
            }

            // FileGDB output needs an explicit path; there is no derived fallback.
            string strOutputPath = _vecInfo.strOutputPath;
            if (strOutputPath == null)
            {
                DebugTool.yDebugStr(string.Format("取读{0}的FileGDB输出路径失败", strLyrEnNm));
                return -1;
            }

            // A single PDT export writes to a table named "PDT" whatever its file name.
            if (_vecInfo.IsSinglePDT)
            {
                if (!string.IsNullOrWhiteSpace(_vecInfo.strFileNameWithoutExt))
                {
                    strLyrEnNm = "PDT";
                }
            }

            DebugTool.yDebugStr(string.Format("输出{0}", strLyrChNm));
            long lngID = 0;

            Geodatabase gdb = null;

            // The cache keeps one Geodatabase per path: a missing folder is created as a new
            // geodatabase, and an existing one is opened.
            if (m_DicGeodatabase.ContainsKey(strOutputPath))
            {
                gdb = m_DicGeodatabase[strOutputPath];
            }
            else
            {
                if (!Directory.Exists(strOutputPath))
                {
                    gdb = Geodatabase.Create(strOutputPath);
                }
                else
                {
                    gdb = Geodatabase.Open(strOutputPath);
                }
                m_DicGeodatabase.Add(strOutputPath, gdb);
            }

            if (vclsTemp.ClsType == XClsType.enumSFCls)
            {
                // FileGDB table paths start with a backslash, so table T is opened as "\T".
                string strPath = "\\" + strLyrEnNm;
                Table pTable = null;
                try
                {
                    // An open failure is taken to mean the table does not exist yet; it is only
                    // logged.
                    pTable = gdb.OpenTable(strPath);
                }
                catch (Exception)
                {
                    DebugTool.yDebugStrTime("打开表格失败");
                }

                try
                {
                    // An existing table is closed and then deleted, so every export writes the
                    // layer from scratch; a delete failure shows a message and returns -2.
                    if (pTable != null)
                    {
                        pTable.Close();
                        gdb.Delete(strPath, "Table");
                    }
                }
                catch (Exception e)
                {
                    string strErrInfo = string.Format("使用Esri.FileDBAPI.dll尝试删除表失败，原因:{0}", e.Message);
                    DebugTool.yDebugStrTime(strErrInfo);
                    DevExpress.XtraEditors.XtraMessageBox.Show(strErrInfo);

                    return -2;
                }

                bool bHandleRect = false;
                // The placeholder is kept (bDel false) so the converter sees a feature and writes
                // the extent.
                bHandleRect = HandleRect(vclsTemp, false);
                lngID = BaseArcFileGDB.FileGDBTool.CvtMpSFCls2ArcFileGDB(vclsTemp as SFeatureCls, gdb, strLyrEnNm, null, null);               
                // After export, the first row returned by "select * from <table>" is deleted,
                // which removes the placeholder from the geodatabase table; the temporary class is
                // then cleared and its range recalculated.
                if (bHandleRect)
                {
                    Table pTable2 = gdb.OpenTable(strPath);
                    if (pTable2 != null)
                    {
                        RowCollection pRows = gdb.ExecuteSQL(string.Format("select * from {0}", strLyrEnNm));
                        if (pRows != null)
                        {
                            System.Collections.Generic.IEnumerator<Esri.FileGDB.Row> pEnumRow = pRows.GetEnumerator();
                            if (pEnumRow != null)
                            {
                                pEnumRow.MoveNext();
                                if (pEnumRow.Current != null)
                                {
                                    pTable2.Delete(pEnumRow.Current);
                                }
                            }
                        }
                        pTable2.Close();
                    }
                    vclsTemp.Clear();
                    vclsTemp.CalRange();
                }
            }

            if (vclsTemp != null)
            {
                // Closing the temporary class releases its file lock; the cached geodatabase stays
                // open for later layers.
                vclsTemp.Close(); //释放文件锁
            }

            return 1;
        }

        private string GetScaleCode(string strScale)
        {
            string strReturn = "";
            // Empty input or input without a comma gives "", so callers supply their own default.
            if(string.IsNullOrEmpty(strScale)||!strScale.Contains(','))
            {
                return strReturn;
            }
            string[] arrStr = strScale.Split(',');
            return arrStr[0];
        }

        /// <summary>
        /// 给报表文件赋值或出表
        /// </summary>
        /// <param name="strSourceDir"></param>
        /// <param name="strSourceFileName"></param>
        /// <param name="strDesDir"></param>
        /// <param name="strDesFileName"></param>
        /// <param name="strBbName"></param>
        /// <returns></returns>
        private bool CopyOrPrintTable(string strSourceDir, string strSourceFileName, string strDesDir, string strDesFileName,string strBbName)
        {
            // Any empty argument returns false before any file is touched.
            if (string.IsNullOrEmpty(strSourceDir) || string.IsNullOrEmpty(strSourceFileName) || string.IsNullOrEmpty(strDesDir) || string.IsNullOrEmpty(strDesFileName) || string.IsNullOrEmpty(strBbName))
            {
                return false;
            }
            // The file named by the first two arguments is copied onto the path named by the third
            // and fourth.
            string strSourcePath = Path.Combine(strSourceDir, strSourceFileName);//待拷贝的文件

            string strDesPath = Path.Combine(strDesDir, strDesFileName);//拷贝目标文件
            // For names containing both "第三次" and "调查有关情况统计表", an existing target file is kept and
            // true is returned without printing.
            if (strSourceFileName.Contains("第三次") && strSourceFileName.Contains("调查有关情况统计表") && File.Exists(strDesPath))//第三次的土地调查统计表已存在时 直接让其跳过拷贝。
            {
                return true;
            }

            FormProgress.SetTipInfo(string.Format("正在出{0}", Path.GetFileNameWithoutExtension(strSourcePath)));

            // The report is printed by name first; its result matters only for the special table
            // names, while any other name goes straight on to the copy step.
            bool bFlag = this.PrintOneTable(strBbName);
            if (!bFlag && (strSourceFileName.Contains("第三次") && strSourceFileName.Contains("调查有关情况统计表")))//如果以上对于匹配的三个表格。容易报错则。。。
            {
                // When printing fails for a special table, the source switches to the default
                // template folder, using the file name from "第三次" onwards; for example
                // "(X)第三次…统计表" becomes "第三次…统计表.xlsx".
                strSourceDir = BaseOperate.GetMainConfigPath() + "\\CommSurvey\\Template";//将三个表指向默认模板
                int nIndex = strSourceFileName.IndexOf("第三次");
                if (nIndex < 0)
                    nIndex = 0;
                strSourceFileName = string.Format("{0}.xlsx", Path.GetFileNameWithoutExtension(strSourceFileName).Substring(nIndex));
                strSourcePath = Path.Combine(strSourceDir, strSourceFileName);

                strDesFileName = Path.GetFileNameWithoutExtension(strDesFileName) + ".xlsx";
                strDesPath = Path.Combine(strDesDir, strDesFileName);
            }
            // A source that does not exist returns false; a copy failure is logged and returns
            // false; an existing target is overwritten.
            if (File.Exists(strSourcePath))
            {
                try
                {
                    File.Copy(strSourcePath, strDesPath, true);
                }
                catch (Exception ex)
                {
                    DebugTool.yDebugStrTime(string.Format("导出{0}失败，原因:{1}", strBbName, ex.Message));
                    return false;
                }
                DebugTool.yDebugStrTime(string.Format("导出{0}成功!", strBbName));

                return true;
            }
            return false;
        }

        /// <summary>
        /// 打印出单个表
        /// </summary>
        /// <param name="strBbName"></param>
        /// <returns></returns>
        private bool PrintOneTable(string strBbName)
        {
            // Builds the print settings: hectare area unit, today's date for the check and fill
            // dates, no sheet splitting and no direct print.
            PrintFastreport pPrintSet = new PrintFastreport();
            pPrintSet.StrAreaUnit = "公顷"; //面积单位
            pPrintSet.StrCheckMan = "Alex"; //审核人
            pPrintSet.StrCheckTime = System.DateTime.Now.ToShortDateString(); //审核日期
            pPrintSet.StrWriteMan = "Alex"; //填表人
            pPrintSet.Bsubfield = false; //是否分幅
            pPrintSet.Bview = false; //是否直接打印

            pPrintSet.StrWriteTime = System.DateTime.Now.ToShortDateString(); //填表日期
            string strHistoryFolder = BaseGlobalOper.bridadorGetCurDocumetPath() + "\\" + "History";
            string strTableFolder = strHistoryFolder + "\\汇总数据";
            string strConnection = "data source=" + strTableFolder + "\\" + this.StrYear + ".db";

            PrintType ePrintT = default(PrintType);
            string strPath = BaseOperate.GetMainConfigPath();
            CPrintOper PrintOper = new CPrintOper(strPath);
            // Loads every report definition from the main config folder, then keeps only rows
            // whose 专题名称 equals the current system subject.
            DataTable tblAll = PrintOper.GetAllSubTable(true);
            string strCurSubject = BaseGlobalOper.bridadorGetCurSystemSubject();
            DataTable dt = tblAll.Copy();
            List<DataRow> lstNeedRow = new List<DataRow>();
            foreach (DataRow rowTem in dt.Rows)
            {
                object temSubject = rowTem[m_SubjectNameColumnName];
                if (temSubject.ToString() != strCurSubject)
                {
                    continue;
                }
                lstNeedRow.Add(rowTem);
            }
            // No report rows for this subject returns false, and CopyOrPrintTable then may fall
            // back to a template.
            if (lstNeedRow.Count <= 0)
            {
                DebugTool.yDebugStr(string.Format("出表配置中没有本专题【{0}】的表", strCurSubject));
                return false;
            }

            List<TblInfor> TblInfors = new List<TblInfor>();
            foreach (DataRow row in lstNeedRow)
            {
                
                
                    // Among this subject's rows, only those whose 报表名称 equals the requested name
                    // become table descriptions, carrying their StatTbl, SubName, Where and Order
                    // cells.
                    string strTableName = this.GetCellValueOfRow(row, "报表名称");
                    if (strTableName != strBbName)
                    {
                        continue;
                    }
                    TblInfor tbl = new TblInfor();
                    tbl.strStatTbl = this.GetCellValueOfRow(row, "StatTbl");
                    tbl.strSubName = this.GetCellValueOfRow(row, "SubName");
                    tbl.strTableName = strTableName;
                    tbl.strWhere = GetCellValueOfRow(row, "Where");
                    tbl.strOrder = GetCellValueOfRow(row, "Order");
                    TblInfors.Add(tbl);
                
            }
            // No matching report name returns false.
            if (TblInfors.Count == 0)
            {
                return false;
            }
                   
            ePrintT = PrintType.ptCounty;
            PrintInputPara para = new PrintInputPara();


                // County-level print at village grade with two decimals, using the scale code set
                // by MainOutPut or MainOutPut2.
                para.StrScale = m_StrScaleCode;
                para.StrGrade = "村(街坊)级"; //统计级
                para.StrPoint = "2"; //小数位数
                para.StrUnit = "G"; //统计单位

            //折算单位原来为公顷改为：G
            para.StrZl = "Z";
                para.StrYear = this.StrYear;

                List<RegionInfo> RegionInfos = new List<RegionInfo>();
                // A single region, StrXzqdm at village grade, is passed to the county print query.
                RegionInfo regionInfo = new RegionInfo();
                regionInfo.strRegionCode = this.StrXzqdm;
                regionInfo.RegionGrade = StatDataGrade.VillageGrade;
                RegionInfos.Add(regionInfo);
                List<PrintDataTable> tablePrintData = PrintOper.GetCountyPrintDt(RegionInfos, TblInfors, para, strConnection);

                List<PrintDataTbl> dataTable = new List<PrintDataTbl>();

                // An empty result from the query shows a message and returns false.
                if (dataTable == null || tablePrintData.Count <= 0)
                {
                    XtraMessageBox.Show("未找到打印的表");
                    return false;
                }
                // Name lookups: town and county names come from the region index, while city and
                // province names (and, for six-digit codes, the county name) come from the data
                // unit table.
                CBaseRegionIndex baseDB = new CBaseRegionIndex(BaseGlobalOper.bridadorGetCurConnectionStr());
                CBaseDataUnit baseUnitDB = new CBaseDataUnit(BaseGlobalOper.bridadorGetCurConnectionStr());
                int nLength = tablePrintData.Count;
                string strXzdm = "";
                for (int i = 0; i < nLength; i++)
                {
                    PrintDataTbl printOneData = new PrintDataTbl();
                    PrintDataTable tblTemp = tablePrintData[i];
                    printOneData.strRegionName = tblTemp.strRegionName;
                    printOneData.strRegionCode = tblTemp.strRegionCode;
                    printOneData.strTableNameCh = tblTemp.strTableName;
                    // A 9-digit code is a town, with its county as the first 6 digits, its city as
                    // the first 4 digits plus "00" and its province as the first 2 digits plus
                    // "0000"; for example "123456789" gives "123456", "123400" and "120000".
                    if (tblTemp.strRegionCode.Length == 9)
                    {
                        printOneData.strXZCode = tblTemp.strRegionCode;
                        printOneData.strXZName = tblTemp.strRegionName;

                        printOneData.strXianCode = tblTemp.strRegionCode.Substring(0, 6);
                        printOneData.strXianName = baseDB.GetNameByCode(tblTemp.strRegionCode.Substring(0, 6));

                        printOneData.strCityCode = tblTemp.strRegionCode.Substring(0, 4) + "00";
                        printOneData.strCityName = baseUnitDB.GetNameByCode(printOneData.strCityCode);

                        printOneData.strProvCode = tblTemp.strRegionCode.Substring(0, 2) + "0000";
                        printOneData.strProvName = baseUnitDB.GetNameByCode(printOneData.strProvCode);

                    }
                    else if (tblTemp.strRegionCode.Length == 12)
                    {
                        printOneData.strCunCode = tblTemp.strRegionCode;
                        printOneData.strCunName = tblTemp.strRegionName;

                        printOneData.strXZCode = tblTemp.strRegionCode.Substring(0, 9);
                        printOneData.strXZName = baseDB.GetNameByCode(tblTemp.strRegionCode.Substring(0, 9));

                        printOneData.strXianCode = tblTemp.strRegionCode.Substring(0, 6);
                        printOneData.strXianName = baseDB.GetNameByCode(tblTemp.strRegionCode.Substring(0, 6));

                        printOneData.strCityCode = tblTemp.strRegionCode.Substring(0, 4) + "00";
                        printOneData.strCityName = baseUnitDB.GetNameByCode(printOneData.strCityCode);

                        printOneData.strProvCode = tblTemp.strRegionCode.Substring(0, 2) + "0000";
                        printOneData.strProvName = baseUnitDB.GetNameByCode(printOneData.strProvCode);
                    }
                    else if (tblTemp.strRegionCode.Length == 6)
                    {
                        printOneData.strXianName = baseUnitDB.GetNameByCode(printOneData.strRegionCode);
                        printOneData.strXianCode = tblTemp.strRegionCode;

                        printOneData.strCityCode = tblTemp.strRegionCode.Substring(0, 4) + "00";
                        printOneData.strCityName = baseUnitDB.GetNameByCode(printOneData.strCityCode);

                        printOneData.strProvCode = tblTemp.strRegionCode.Substring(0, 2) + "0000";
                        printOneData.strProvName = baseUnitDB.GetNameByCode(printOneData.strProvCode);
                    }
                    else
                    {
                    }
                    printOneData.strSql = tblTemp.strSql;
                    printOneData.DataTbl = tblTemp.dt;
                    dataTable.Add(printOneData);
                    // The first region code seen names the output folder under History\统计出表.
                    if (string.IsNullOrEmpty(strXzdm))
                    {
                        strXzdm = tblTemp.strRegionCode;
                    }
                    BridadorLog.AppendLog("报表输出", "", string.Format("行政区:{0},表:{1}", tblTemp.strRegionName, tblTemp.strTableName));
                }

                string strDesDir = string.Format("{0}\\统计出表\\{1}", BaseGlobalOper.bridadorGetCurDocumetPath() + "\\History", strXzdm);

                if (!System.IO.Directory.Exists(strDesDir))
                {
                    System.IO.Directory.CreateDirectory(strDesDir);
                }

                FastReportOper fastOper = new FastReportOper(BaseOperate.GetMainConfigPath(), strDesDir);
                // FastReport writes the reports into that folder, after which both lookup
                // connections are closed.
                fastOper.PrintByDataTable(dataTable, ePrintT, pPrintSet, strConnection); //新报表

                baseUnitDB.Close();
                baseDB.Close();
                return true;



          
        }

        /// <summary>
        /// 优化获取datatable中行中某个属性值
        /// </summary>
        /// <param name="row"></param>
        /// <param name="strColumnName"></param>
        /// <returns></returns>
        private string GetCellValueOfRow(DataRow row, string strColumnName)
        {
            // A null row, or any exception while reading the cell such as a missing column, gives
            // "".
            if (row == null)
            {
                return "";
            }
            string strReturn = "";
            try
            {
                strReturn = row[strColumnName].ToString();
            }
            catch
            {

            }
            return strReturn;
        }

        /// <summary>
        /// 打开汇交矢量界面根据输出汇交矢量
        /// </summary>
        /// <param name="parm"></param>
        private void MainOutPutShapeAndMdb(object parm)
        {
          

            // Anything other than a non-empty VectorInfo list is ignored.
            List<VectorInfo> lstVectorInfo = parm as List<VectorInfo>;
            if (lstVectorInfo == null || lstVectorInfo.Count == 0)
            {
                return;
            }

            IEnumerable<XElement> layers = null;

            foreach (VectorInfo temVecInfo in lstVectorInfo)
            {
                OutPutVecType outType = temVecInfo.OutType;

                string strOutPutPath = temVecInfo.strOutputPath;
                // A blank path is derived from the config, and an item whose derived folder is
                // missing or does not exist is skipped.
                if (string.IsNullOrWhiteSpace(strOutPutPath))
                {
                    string strVctdatamark = OutPutCommonOper.GetVctdatamark(_strCfgPath, temVecInfo.Category);
                    strOutPutPath = OutPutDirManager.GetFilePathbyFileName(strVctdatamark, temVecInfo.Year, temVecInfo.strScaleChar, m_HjmlFileNameWithExtension);
                    if (string.IsNullOrEmpty(strOutPutPath) || !Directory.Exists(strOutPutPath))
                    {
                        continue;
                    }
                }
                else
                {
                    // For SHAPE and MDB a given path is cut back to its parent folder at the last
                    // backslash, and an item without a backslash is skipped; the item's own
                    // strOutputPath is not changed by this.
                    if (outType == OutPutVecType.MDB || outType == OutPutVecType.SHAPE)
                    {
                        if ((!string.IsNullOrEmpty(strOutPutPath)) && strOutPutPath.Length >= 2 && strOutPutPath.Contains("\\"))
                        {
                            strOutPutPath = strOutPutPath.Substring(0, strOutPutPath.LastIndexOf('\\'));

                        }
                        else
                        {
                            continue;
                        }
                    }
                }

                if (!Directory.Exists(strOutPutPath))
                {
                    Directory.CreateDirectory(strOutPutPath);
                }

                XElement xDoc = null;
                // A config that fails to load is logged and ends the whole list, not just this
                // item.
                try
                {
                    xDoc = XElement.Load(_strCfgPath);
                }
                catch (Exception e)
                {
                    DebugTool.yDebugStrTime(string.Format("加载Xml文件【{0}】出现错误，错误信息:{1}", _strCfgPath, e.Message));

                    return;
                }

                IEnumerable<XElement> vct = xDoc.Elements("VctConv");
                if (vct == null)
                {
                    DebugTool.yDebugStrTime("未找到节点VctConv!");
                    continue;
                }

                // Reset per item, so each item's first MDB layer may replace an existing file.
                _nDelete = 0;
                foreach (XElement eleConv in vct)
                {

                    string strCategory = GetAttributeVal(eleConv, "category");
                    if (string.Compare(strCategory, "annstru", true) == 0)
                    {
                        layers = eleConv.Elements("Layer");
                        if (layers == null)
                        {
                            continue;
                        }
                        _eleZJ = layers.ElementAt(0);
                    }
                }


                foreach (XElement eleConv in vct)
                {
                    string strCategory = GetAttributeVal(eleConv, "category");
                    if (string.Compare(strCategory, temVecInfo.Category, true) != 0)
                        continue;

                    layers = eleConv.Elements("Layer");
                    if (layers == null)
                    {
                        continue;
                    }
                    foreach (var VARIABLE in layers)
                    {
                        XAttribute xattri = VARIABLE.Attribute("tname");
                        string strTname = "";
                        if (xattri == null)
                        {
                            continue;
                        }
                        object obj = xattri.Value;
                        if (obj != null)
                        {
                            strTname = obj.ToString();
                        }

                        // Items without a layer list export nothing; export order follows the
                        // config's Layer order.
                        List<string> lstLyrName = temVecInfo.lstLyrName;
                        if (lstLyrName != null && lstLyrName.Contains(strTname))
                        {
                            // For MDB the item's output path is cleared before each layer, so
                            // OutPutShapeAndMdb2 derives the MDB path through OutPutDirManager;
                            // this changes the caller's VectorInfo.
                            if (outType == OutPutVecType.MDB)
                            {
                                temVecInfo.strOutputPath = "";
                            }

                            // The result is not checked, so a failed layer never stops the others;
                            // only SHAPE and MDB types write files.
                            OutPutShapeAndMdb2(VARIABLE, outType, temVecInfo);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 转换单个VCT层
        /// vectorInfo，该参数是为后面根据指定的输出
        /// </summary>
        /// <param name="eleLyr">xml层属性</param>
        /// <param name="vecType">输出矢量数据类型</param>
        /// <returns>1成功，0失败，-1致命错误</returns>
        private short OutPutShapeAndMdb2(XElement eleLyr, OutPutVecType vecType, VectorInfo vectorInfo)
        {
            // Variant of OutPutShapeOrMdb that reads options from the given VectorInfo instead of
            // _vecInfo and validates names and paths before use. It returns 0 for any failure
            // except a short region code, which returns -1.
            if (eleLyr == null || vectorInfo == null)
            {
                return 0;
            }

            string strLyrChNm = GetAttributeVal(eleLyr, "tname");
            string strLyrEnNm = GetAttributeVal(eleLyr, "tablename");
            if (vectorInfo.IsSinglePDT)
            {
                if (!string.IsNullOrWhiteSpace(vectorInfo.strFileNameWithoutExt))
                {
                    strLyrEnNm = vectorInfo.strFileNameWithoutExt;
                }
            }
            string strLyrGeometry = GetAttributeVal(eleLyr, "geometry");
            // A Layer missing tname, tablename or geometry is logged and skipped.
            if (string.IsNullOrEmpty(strLyrChNm) || string.IsNullOrEmpty(strLyrEnNm) || string.IsNullOrEmpty(strLyrGeometry))
            {
                DebugTool.yDebugStrTime(string.Format("VCT配置Xml文件中节点{0}中【tname】【tablename】【geometry】属性为空!", strLyrChNm));
                return 0;
            }
            string strInfo = string.Format("正在生成{1}类型的{0}层", strLyrChNm, vecType.ToString());
            Environment.SetEnvironmentVariable("ThreadStatus", strInfo);
            IVectorCls vcls = null;
            IVectorCls vclsTemp = null;
            // Only Point, Line and Polygon are exported; an annotation layer leaves vclsTemp null
            // and returns 0.
            if (string.Compare(strLyrGeometry, "Point", true) == 0 ||
                string.Compare(strLyrGeometry, "Line") == 0 ||
                string.Compare(strLyrGeometry, "Polygon") == 0)
            {
                vcls = BaseMapOper.bridadorMapGetsfcls(m_map, strLyrChNm);

                if (vcls != null)
                {
                    string filter = "FROM_STATEID=0";
                    vclsTemp = BaseClsOper.bridadorGetTempClsFromCls(vcls as SFeatureCls, filter);

                    //获取字段信息
                    List<CnvFldInfo> arrFldInfo = GetFldLst(eleLyr);
                    // The three-argument overload applies this item's bAllFlds option.
                    ProcessFld(arrFldInfo, vclsTemp, vectorInfo);
                }
                else
                {
                    DebugTool.yDebugStrTime(string.Format("当前地图文档中不存在图层【{0}】,该图层导出失败!", strLyrChNm));
                    return 0;
                }
            }

            if (vclsTemp == null)
            {
                return 0;
            }


            // Zone shift only when this item asks for it and a positive zone was found.
            if (vectorInfo.IsAddDh)
            {
                if (_nDh > 0)
                {
                    AddVClsZone(vclsTemp as SFeatureCls, _nDh);
                }

            }

            //添加加带号需求
            string strSrefName = "";
            // Same "_北" to "_北2" SRS choice as the other exporters.
            strSrefName = vcls.GDataBase.SpatialRefMng.Get(vcls.SrID).SRSName;
            if (vectorInfo.IsAddDh)
            {

                if (strSrefName.EndsWith("_北"))
                {
                    strSrefName = strSrefName + "2";
                }
            }
            int nSrefRet = vclsTemp.GDataBase.SpatialRefMng.GetID(strSrefName);
            if (nSrefRet >= 0)
            {
                vclsTemp.SrID = nSrefRet;
            }

            string strXzqDm = vectorInfo.XzqCode;
            // A null or short region code shows a message and returns -1.
            if (!string.IsNullOrEmpty(strXzqDm) && strXzqDm.Length >= 6)
            {
                strXzqDm = vectorInfo.XzqCode.Substring(0, 6);
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("行政区代码长度太短!");
                return -1;
            }

            if (vecType == OutPutVecType.SHAPE)
            {
                string strPathFileName = "";
                // For a single PDT the file goes to <strOutputPath>\<name>.shp, using the item's
                // unmodified path.
                if (vectorInfo.IsSinglePDT)
                {
                    if (!string.IsNullOrWhiteSpace(vectorInfo.strFileNameWithoutExt))
                    {
                        string strExt = "shp";
                        string strPath = vectorInfo.strOutputPath;
                        strPathFileName = string.Format("{0}\\{1}.{2}", strPath, vectorInfo.strFileNameWithoutExt, strExt);
                    }
                }
                else
                {
                    // A table entry counts only when it is not empty; otherwise a derived
                    // <tname>.shp path is used.
                    if (m_dicSavePath != null && m_dicSavePath.TryGetValue(strLyrChNm, out strPathFileName) && !string.IsNullOrEmpty(strPathFileName))
                    {

                    }
                    else
                    {
                        strPathFileName = OutPutDirManager.GetFilePathbyFileName(string.Format("{0}.shp", strLyrChNm), null, "I", null, m_HjmlFileNameWithExtension);
                    }
                }

                // The path needs at least five characters and a dot before the extension swap
                // below.
                if (string.IsNullOrEmpty(strPathFileName) || strPathFileName.Length < 5 || !strPathFileName.Contains("."))
                {
                    DebugTool.yDebugStr(string.Format("取读{0}的输出路径失败", string.Format("{0}.shp", strLyrChNm)));

                    return 0;
                }
                // As in OutPutShapeOrMdb, "D:\out\A.shp" becomes "D:\out\A.prj".
                string strTmp = strPathFileName.Substring(0, strPathFileName.Length - 3) + "prj";
                DebugTool.yDebugStr(string.Format("准备输出{0}", strLyrChNm));

                if (File.Exists(strPathFileName))
                {
                    File.Delete(strPathFileName);
                }
                bool bHandleRect = false;
                bHandleRect = HandleRect(vclsTemp, true);
                BaseClsOper.bridadorClsExportToShape(vclsTemp, "", strPathFileName);
                if (bHandleRect)
                {
                    vclsTemp.CalRange();
                }

                // A missing .prj or a failed copy is logged and returns 0 after the .shp has been
                // written.
                string strPrjPath = GetPrjPathBySrefName(strSrefName);
                if (string.IsNullOrWhiteSpace(strPrjPath) || !File.Exists(strPrjPath))
                {
                    DebugTool.yDebugStr(string.Format("未找到{0}对应的prj文件，输出【{1}】失败", strSrefName, strLyrChNm));
                    return 0;
                }

                try
                {
                    File.Copy(strPrjPath, strTmp, true);
                }
                catch
                {
                    DebugTool.yDebugStrTime(string.Format("拷贝文件失败!输出【{0}】的文件不完整", strLyrChNm));
                    return 0;
                }
                DebugTool.yDebugStr(string.Format("输出【{0}】成功", strLyrChNm));

            }
            if (vecType == OutPutVecType.MDB)
            {
                string strMdbPath = "";
                // An empty path, which the list loop always sets for MDB, leads to the derived
                // <tname>.mdb path and then to the data-mark path.
                if (string.IsNullOrEmpty(vectorInfo.strOutputPath))
                {
                    strMdbPath = OutPutDirManager.GetFilePathbyFileName(string.Format("{0}.mdb", strLyrChNm), null, "I", null, m_HjmlFileNameWithExtension);
                    if (strMdbPath == null || strMdbPath == "")
                    {
                        string strVctdatamark = OutPutCommonOper.GetVctdatamark(_strCfgPath, vectorInfo.Category);
                        if (string.IsNullOrEmpty(strVctdatamark))
                        {
                            DebugTool.yDebugStr(string.Format("取读{0}的mdb输出路径失败", strLyrEnNm));
                            return 0;
                        }
                        strVctdatamark = strVctdatamark.Replace("VCT", "mdb");
                        strMdbPath = OutPutDirManager.GetFilePathbyFileName(strVctdatamark, null, "I", null, m_HjmlFileNameWithExtension);
                    }
                }
                else
                {
                    strMdbPath = vectorInfo.strOutputPath;
                }
                // The path must contain a backslash so its folder can be split off.
                if (strMdbPath == null || !strMdbPath.Contains("\\"))
                {
                    DebugTool.yDebugStr(string.Format("取读{0}的mdb输出路径失败", strLyrEnNm));
                    return 0;
                }
                string strDir = strMdbPath.Substring(0, strMdbPath.LastIndexOf('\\'));
                if (string.IsNullOrEmpty(strDir))
                {
                    DebugTool.yDebugStrTime("文件目录为空!");
                    return 0;
                }
                if (!Directory.Exists(strDir))
                {
                    Directory.CreateDirectory(strDir);
                }
                // Same first-layer-replaces rule as OutPutShapeOrMdb, but a delete failure here
                // throws instead of returning.
                if (!File.Exists(strMdbPath))
                {
                    _nDelete++;
                }
                if (File.Exists(strMdbPath) && _nDelete == 0)
                {
                    File.Delete(strMdbPath); //删除掉已存的文件
                    _nDelete++;
                }

                DebugTool.yDebugStr(string.Format("输出{0}", strLyrChNm));

                bool bHandleRect = false;
                bHandleRect = HandleRect(vclsTemp, true);

                // Writes the layer as a table named strLyrEnNm; the converter's result is not
                // checked.
                int bMdbCvted = OutPutMDB(vclsTemp, strMdbPath, strLyrEnNm);

                if (bHandleRect)
                {
                    vclsTemp.CalRange();
                }

            }

            if (vclsTemp != null)
            {
                // Releases the temporary class's file lock.
                vclsTemp.Close(); //释放文件锁
            }
            return 1;
        }

        /// <summary>
        /// 打开汇交矢量界面根据输出汇交矢量 辅助x3
        /// </summary>
        /// <param name="parm"></param>
        private void MainOutPut2(object parm)
        {
            // Same preparation as MainOutPut: scale code, result folders, code table and reports.
            object[] objs = parm as object[];
            if (objs == null || objs.Length != 2)
            {
                return;
            }
            List<VectorInfo> lstVectorInfo = objs[0] as List<VectorInfo>;
            if ((lstVectorInfo == null || lstVectorInfo.Count == 0) && !IsExportMetadata && !IsExportQsdwdmb && !IsExportBztjbb)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前未选择任何导出数据!");
                return;
            }

            //先拷贝统计出来的权属单位代码表以和统计报表
            string strScaleCode = GetScaleCode(StrScale);
            if (string.IsNullOrEmpty(strScaleCode))
            {
                strScaleCode = "I";
            }

            this.m_StrScaleCode = strScaleCode;//为了方便c++调用直接生成的文件带入带出

            //现在进行目录创建。
            OutPutDirManager.CreateDataResultFolder(StrYear, this.StrScale, this.StrXzqdm, objs[1].ToString());
            //权属单位代码表
            if (IsExportQsdwdmb)
            {
                string desBasePath = string.Format("{0}\\统计出表\\{1}", BaseGlobalOper.bridadorGetCurDocumetPath() + "\\History", this.StrXzqdm);
                string desFileName = string.Format("({0})权属单位代码表.xlsx", this.StrXzqdm);
                string strSourceDir = OutPutDirManager.GetFolderPath(m_StrQtsjDirName, StrYear, strScaleCode, null, objs[1].ToString());
                string strSourceFileName = string.Format("({0})权属单位代码表.xlsx", this.StrXzqdm);
                // Unlike MainOutPut, a source folder that does not exist on disk also triggers the
                // fallback lookup.
                if (string.IsNullOrEmpty(strSourceDir) || !Directory.Exists(strSourceDir))
                {
                    string strPath = OutPutDirManager.GetFilePathbyFileName("权属单位代码表.xlsx", StrYear, strScaleCode, null, objs[1].ToString());
                    if (!string.IsNullOrEmpty(strPath))
                    {
                        strSourceDir = Path.GetDirectoryName(strPath);
                    }
                    else
                        DebugTool.yDebugStrTime("权属单位代码表导出失败!");

                }
                // The copy is attempted only when the chosen source folder exists; otherwise a
                // failure is logged.
                if (!string.IsNullOrEmpty(strSourceDir) && Directory.Exists(strSourceDir))
                {
                    if (!Directory.Exists(desBasePath))
                    {
                        Directory.CreateDirectory(desBasePath);
                    }
                    if (CopyOrPrintTable(desBasePath, desFileName, strSourceDir, strSourceFileName, "权属单位代码表"))
                    {
                        DebugTool.yDebugStrTime("权属单位代码表导出成功!");
                    }
                    else
                    {
                        DebugTool.yDebugStrTime("权属单位代码表导出失败!");
                    }
                }
                else
                    DebugTool.yDebugStrTime("权属单位代码表导出失败!");
            }

            //导出统计报表
            if (this.IsExportBztjbb)
            {
                string desBasePath = string.Format("{0}\\统计出表\\{1}", BaseGlobalOper.bridadorGetCurDocumetPath() + "\\History", this.StrXzqdm);
                // Same report listing and naming as MainOutPut.
                List<string> lstFileName = OutPutDirManager.GetFileNameInFolder(m_StrHzbgDirName, StrYear, m_StrScaleCode, null, objs[1].ToString());
                if (lstFileName != null && lstFileName.Count > 0)
                {
                    foreach (var temName in lstFileName)
                    {
                        if (temName == "权属单位代码表")
                        {
                            continue;
                        }
                        string desFileName = string.Format("({1}){0}.xlsx", temName, this.StrXzqdm);
                        string strSourceDir = OutPutDirManager.GetFolderPath(m_StrHzbgDirName, StrYear, strScaleCode, null, objs[1].ToString());
                        if (string.IsNullOrEmpty(strSourceDir))
                        {
                            continue;
                        }
                        string strSourceFileName = string.Format("({0}){1}.xlsx", this.StrXzqdm, temName);
                        CopyOrPrintTable(desBasePath, desFileName, strSourceDir, strSourceFileName, temName);
                    }
                }
            }
            // Without vector items the work ends after the tables, and no metadata is written on
            // this path.
            if (lstVectorInfo == null || lstVectorInfo.Count == 0)
            {
                return;
            }
            string strOutType = "";
            foreach (VectorInfo temInfo in lstVectorInfo)
            {
                strOutType += temInfo.OutType.ToString() + ";";
            }

            FormProgress.SetTipInfo("正在导出数据:" + strOutType);
            // Every item, whatever its type, goes through the shape/MDB list exporter.
            MainOutPutShapeAndMdb(lstVectorInfo);          
        }
        #endregion
    }
}
