/*
 * Imports an offline change project back into the open project. The constructor only stores paths
 * and the import type. LendInOperProgress runs LendInOper on a worker thread behind a progress
 * dialog. That worker calls InitMember, IsSameProject, IsExistsHisRange and GetLyrAndOIDs, then
 * AddAtt per layer, in that order, because each step fills fields the next one reads (the
 * connection string, _lPrjID, the layer dictionaries). Status text and the final result pass
 * between threads through the process environment variables ThreadStatus and RtnValle, and Release
 * closes the offline and temporary classes whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using Att = MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using Bridador.AutoCadOutProcess;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// All run state lives in fields and the dictionaries are only added to, never cleared, so one
    /// instance serves one import; a second run would hit duplicate keys in GetLyrAndOIDs.
    /// </summary>
    public class LendingInPrjOperCls
    {
        #region Public
        /// <summary>
        /// strDBUrl is used only as the target of the CAD conversion, and a non-empty strCalInfo
        /// changes how target layers are resolved in GetLyrAndOIDs.
        /// </summary>
        public LendingInPrjOperCls(string strVectFilePath, string strMdbPath, string strDBUrl, string strCalInfo, enumImportPrjType eImportPrjType)
        {
            _strVectFilePath = strVectFilePath;
            _strMdbPath = strMdbPath;
            _strDBUrl = strDBUrl;
            _strCalInfo = strCalInfo;
            _eImportPrjType = eImportPrjType;
        }

        /// <summary>
        /// Per layer name, the OIDs in the open project's layer whose PRJ_LOCK equals the imported
        /// project ID, collected before anything is appended; this stays empty until a run reaches
        /// GetLyrAndOIDs.
        /// </summary>
        public Dictionary<string, List<long>> DicToLyrAndOLDOID
        {
            get
            {
                return _dicToLyrAndOLDOID;
            }
        }

        /// <summary>
        /// Per layer name, the OIDs that AddAtt created in the target class; layers where nothing
        /// was appended get no entry.
        /// </summary>
        public Dictionary<string, List<long>> DicToLyrAndOID
        {
            get
            {
                return _dicToLyrAndOID;
            }
        }
        #endregion


        #region  Private

        private string _strVectFilePath = "";
        private string _strMdbPath = "";
        private string _strCalInfo = "";
        private string _strDBUrl = "";
        private enumImportPrjType _eImportPrjType = enumImportPrjType.EN_IMPTPRJ_NULL;

        private string _strConnNew = "";
        private long _lPrjID = 0;
        /// <summary>
        /// Read once at construction from the global alter manager, so IsSameProject compares
        /// against the project that was open when this object was created.
        /// </summary>
        private long _lOpenPrjID = GApp.g_alterManageObj.m_openPrjObj.lPrjID;
        

        private Map _curMap = null;

        private SFeatureCls _sfClsHisRange = null;
        private SFeatureCls _sfClsHisRangeTmp = null;
        /// <summary>
        /// Created up front because Release calls HasOpen on it even when InitMember failed before
        /// opening it.
        /// </summary>
        private SFeatureCls _sfClsJxLinRange = new SFeatureCls();

        private SFeatureCls _sfClsJxRegTmp = null;

        private Dictionary<string, string> _dicLyrNameAndUrlStr = new Dictionary<string, string>();//图层名和URL

        private Dictionary<string, List<long>> _dicToLyrAndOLDOID = new Dictionary<string, List<long>>();//要锁的图层和已锁的图元OID
        private Dictionary<string, List<long>> _dicToLyrAndOID = new Dictionary<string, List<long>>();//引入的空间图元OID

        /// <summary>
        /// Both dictionaries are keyed by the same layer names and filled together in
        /// GetLyrAndOIDs, and LendInOper pairs them by key.
        /// </summary>
        private Dictionary<string, SFeatureCls> _dicToLyrAndToCls = new Dictionary<string, SFeatureCls>();//主项目图层和图元表
        private Dictionary<string, SFeatureCls> _dicToLyrAndFrmCls = new Dictionary<string, SFeatureCls>();//离线图层和图元表

        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <returns></returns>
        private bool InitMember()
        {
            // Both paths are required; nothing else is touched if either is empty.
            if (string.IsNullOrEmpty(_strVectFilePath) || string.IsNullOrEmpty(_strMdbPath))
            {
                return false;
            }
            string strLyrName = "";
            DataBase db;

            // In CAD mode the CAD file is first converted into MapGIS classes at _strDBUrl, and
            // later AddAtt also matches features to borrow their display info.
            if (_eImportPrjType == enumImportPrjType.EN_IMPTPRJ_CAD)
            {
                //加载cad插件
                //然后转换成MAPGIS格式
                System.Environment.SetEnvironmentVariable("ThreadStatus", "导入数据格式是CAD");
                System.Environment.SetEnvironmentVariable("ThreadStatus", "加载cad插件");
                ConvTool cadTool = new ConvTool();
                System.Environment.SetEnvironmentVariable("ThreadStatus", "转换成MAPGIS格式");
                cadTool.AutoCadToCls(_strDBUrl, _strVectFilePath, " ");
                cadTool.CloseAutoCad();
            }
            //用于x64系统下程序报错，mdb连接没有ACE
            if (System.Environment.Is64BitProcess)
            {
                // The Jet 4.0 OLE DB provider exists only for 32-bit processes, so a 64-bit
                // process has to use the ACE provider; both read the same .mdb file.
                _strConnNew = string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Persist Security Info=False", _strMdbPath);

            }
            else
            {
                _strConnNew = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=False", _strMdbPath);
            }

            _curMap = BaseGlobalOper.bridadorGetCurMap(null);
            if (_curMap == null)
            {
                return false;
            }
            // History export ranges; the temp copy opened next receives the ranges filtered by
            // project in IsExistsHisRange.
            _sfClsHisRange = MG_AO_OffLineDriver.GetHisRange();
            if (_sfClsHisRange == null)
            {
                return false;
            }
            _sfClsHisRangeTmp = AlterCommonOper.OpenTmpCls(_sfClsHisRange);
            if (_sfClsHisRangeTmp == null)
            {
                return false;
            }

            //获取图层名和URL
            _dicLyrNameAndUrlStr = GetLyrNameAndUrlByMDB();
            // A null result means the table is missing or has no rows, and an empty one means
            // every row lacked a name or URL.
            if (_dicLyrNameAndUrlStr == null || !(_dicLyrNameAndUrlStr.Count > 0))
            {
                return false;
            }

            //解析范围
            strLyrName = "";
            // The 解析范围 row is not a data layer. Its URL value is opened as the line class of the
            // range, and then it is removed so GetLyrAndOIDs does not import it as a layer.
            if (!_dicLyrNameAndUrlStr.TryGetValue("解析范围", out strLyrName))
            {
                return false;
            }
            if (!_sfClsJxLinRange.Open(strLyrName))
            {
                return false;
            }
            _dicLyrNameAndUrlStr.Remove("解析范围");


            //解析范围的区
            db = MG_AO_Driver._tmpDataBase;
            if (db == null)
            {
                db = MapGIS.GeoDataBase.DataBase.OpenTempDB();
            }
            _sfClsJxRegTmp = AlterCommonOper.OpenTmpCls(db, GeomType.EN_GEOM_REGION, 0, null);
            if (_sfClsJxRegTmp == null)
            {
                return false;
            }

            // Builds regions from the range lines by topology; if the lines close no region, the
            // count stays 0 and initialization fails.
            BaseGeometryOper.bridadorLinTopo2RegCls(_sfClsJxLinRange, _sfClsJxRegTmp);
            if (!(_sfClsJxRegTmp.Count > 0))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 主调用函数
        /// </summary>
        public bool LendInOperProgress()
        {
            // LendInOper takes an object parameter, which matches ParameterizedThreadStart.
            var paramThr = new Thread(LendInOper);
            var fProg = new FormProgress("离线变更项目导入", paramThr);

            // ShowDialog blocks this thread until the dialog closes, and RtnValle is read only
            // after that.
            fProg.ShowDialog();

            string strValue = "";

            strValue = Environment.GetEnvironmentVariable("RtnValle");
            // Convert.ToString(bool) yields "True" or "False", hence the case-insensitive compare:
            // "True" returns true, while "False" or a missing variable (null) returns false.
            if (string.Compare(strValue, "true", true) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 导入离线数据子函数
        /// </summary>
        /// <param name="param"></param>
        private void LendInOper(object param)
        {
            bool bRtn = false;

            Environment.SetEnvironmentVariable("ThreadStatus", "正在初始化变量");
            // Every failure below shows a message and then falls through to Release and RtnValle
            // "False".
            if (!InitMember())
            {
                XtraMessageBox.Show("LendingInPrjOperCls初始化参数失败");
            }
            else
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "检查导入的项目是否正确");
                string strImpPrj = "";
                // This must run before IsExistsHisRange and GetLyrAndOIDs, because it sets
                // _lPrjID, which both of them use in their filters.
                if (!IsSameProject(ref strImpPrj))
                {
                    XtraMessageBox.Show(string.Format("请确认选择了当前项目节点对应的项目路径，选择的路径对应的项目名称为:{0}", strImpPrj));
                }
                else if (!IsExistsHisRange())
                {
                    XtraMessageBox.Show("当前导入项目的范围与历史导出范围不一致，请确认是否选择错误");
                }
                else
                {
                    Environment.SetEnvironmentVariable("ThreadStatus", "查找历史图元");
                    if (!GetLyrAndOIDs())
                    {
                        XtraMessageBox.Show("获取本项目已锁图元失败");
                    }
                    else
                    {
                        string strLyrName = "";
                        List<long> lstNewOID = null;
                        SFeatureCls sfClsFrm = null;
                        SFeatureCls sfClsTo = null;
                        bool bAllMatched = true;
                        Environment.SetEnvironmentVariable("ThreadStatus", "开始追加到当前图层中");
                        DebugTool.yDebugStrTime("开始追加到当前图层中...");
                        // Walks the target classes and looks up the offline class of the same
                        // name. A missing partner stops the loop and reports failure, and layers
                        // already appended stay appended.
                        foreach (var item in _dicToLyrAndToCls)
                        {
                            strLyrName = item.Key;
                            sfClsTo = item.Value;
                            if (!_dicToLyrAndFrmCls.TryGetValue(strLyrName, out sfClsFrm))
                            {
                                bAllMatched = false;
                                break;
                            }
                            // AddAtt's bool result is not checked; only its OID list is used.
                            AddAtt(sfClsTo, sfClsFrm, out lstNewOID);
                            if (lstNewOID != null && lstNewOID.Count > 0)
                            {
                                // The key check keeps Add from throwing on a duplicate layer name.
                                if (!_dicToLyrAndOID.ContainsKey(strLyrName))
                                {
                                    _dicToLyrAndOID.Add(strLyrName, lstNewOID);
                                }
                            }
                        }
                        if (bAllMatched)
                        {
                            DebugTool.yDebugStrTime("结束追加到当前图层中...");
                            bRtn = true;
                        }
                    }
                }
            }
            Release();
            // A process-wide variable, so the value written last is what LendInOperProgress reads.
            Environment.SetEnvironmentVariable("RtnValle", Convert.ToString(bRtn));
        }

        /// <summary>
        /// 追加构面修改后的离线图元属性
        /// </summary>
        /// <param name="sfclsTo"></param>
        /// <param name="sfclsFrm"></param>
        /// <returns></returns>
        private bool AddAtt(SFeatureCls sfclsTo, SFeatureCls sfclsFrm, out List<long>lstNewOID)
        {
            // The list is allocated before the null check, so the out list is never null.
            lstNewOID = new List<long>();
            if (sfclsTo == null || sfclsFrm == null)
            {
                return false;
            }
            GeomType eGeomType = sfclsTo.GeomType;

            PntIndex pntIndex = null;
            LinIndex linIndex = null;
            RegIndex regIndex = null;
            // Only the index for the target's geometry type is built; for any other type all three
            // stay null and no matching happens.
            if (eGeomType == GeomType.EN_GEOM_POINT)
            {
                pntIndex = new PntIndex(sfclsTo);
            }
            else if (eGeomType == GeomType.EN_GEOM_LINE)
            {
                linIndex = new LinIndex(sfclsTo);
            }
            else if (eGeomType == GeomType.EN_GEOM_REGION)
            {
                regIndex = new RegIndex(sfclsTo);
            }
            long lAddOID = 0;

            QueryDef qFilter = new QueryDef();
            qFilter.CursorType = SetCursorType.EN_CURSOR_NORMAL | SetCursorType.EN_CURSOR_UPDATE;
            RecordSet rs = sfclsFrm.Select(qFilter);
            Att.Record rd = null;
            IGeometry geo = null;
            GeomInfo geoInfo = null;
            long lOID = 0;
            Dot dot = null;
            double xTemp = 0;
            double yTemp = 0;

            // Walks every offline record until the cursor leaves either end.
            bool bRtn = rs.MoveFirst();
            while (!rs.IsBOF && !rs.IsEOF)
            {
                rd = rs.Att;
                if (rd != null)
                {
                    geo = rs.Geometry;
                    geoInfo = rs.Info;

                    //找同类只顶点、线、区,的对序列
                    //本图元中的一个顶点很有可能对应序列图中的几个点
                    //根据面域内找点提高找图元的效率，使用区号和权线
                    lOID = 0;
                    // Only CAD imports look for an existing target feature. When one is found, its
                    // GeomInfo replaces the offline record's info, so the appended feature takes
                    // the target's display settings; otherwise the offline record's own info is
                    // appended.
                    if (_eImportPrjType == enumImportPrjType.EN_IMPTPRJ_CAD)
                    {
                        if (eGeomType == GeomType.EN_GEOM_POINT && pntIndex != null)
                        {
                            GeoPoint gp = null;
                            GeoPoints gps = null;
                            Dot3D dot3d = null;
                            if (geo is GeoPoint)
                            {
                                gp = geo as GeoPoint;
                                if (gp != null)
                                {
                                    dot3d = gp.Get();
                                }
                            }
                            else if (geo is GeoPoints)
                            {
                                gps = geo as GeoPoints;
                                if (gps != null)
                                {
                                    dot3d = gps.GetItem(0);
                                }
                            }
                            if (dot3d != null)
                            {
                                // For example, a CAD point at (100, 200) takes the OID the point
                                // index returns for that position with the arguments 10 and null;
                                // 0 means no match, and the offline info is kept.
                                lOID = pntIndex.GetNearestDot(dot3d.X, dot3d.Y, ref xTemp, ref yTemp, 10, null);
                            }
                        }
                        else if (eGeomType == GeomType.EN_GEOM_LINE && linIndex != null)
                        {
                            // Compares the current offline line, identified by its cursor ID,
                            // against the target index using 0.0001.
                            lOID = linIndex.LinAskSameLin(sfclsFrm, rs.CurrentID, 0.0001);

                        }
                        else if (eGeomType == GeomType.EN_GEOM_REGION && regIndex != null)
                        {
                            GeoPolygon gpL = null;
                            GeoPolygons gpLs = null;

                            if (geo is GeoPolygon)
                            {
                                gpL = geo as GeoPolygon;
                            }
                            else if (geo is GeoPolygons)
                            {
                                gpLs = geo as GeoPolygons;
                                if (gpLs != null)
                                {
                                    // For a multi-polygon, only the first polygon's label point is
                                    // used for the lookup.
                                    gpL = gpLs[0];
                                }
                            }
                            if (gpL != null)
                            {
                                dot = gpL.CaculateLabel();

                                lOID = regIndex.SeekReg(dot);
                            }
                        }
                        // A returned OID of 0 means no match, so the info is replaced only for
                        // positive OIDs.
                        if (lOID > 0)
                        {
                            geoInfo = sfclsTo.GetInfo(lOID);
                        }
                    }

                    // Every record with attributes is appended, matched or not. Returned OIDs
                    // above 0 go into the list, and any others are dropped without notice.
                    lAddOID = sfclsTo.Append(geo, rd, geoInfo);
                    if (lAddOID > 0)
                    {
                        lstNewOID.Add(lAddOID);
                    }
                }
                bRtn = rs.MoveNext();
            }
            // Returns true even if some appends produced no OID, so callers judge by the list.
            return true;
        }

        /// <summary>
        /// 获取本项目已锁的图元
        /// </summary>
        /// <returns></returns>
        private bool GetLyrAndOIDs()
        {
            if (_dicLyrNameAndUrlStr == null || !(_dicLyrNameAndUrlStr.Count > 0))
            {
                return false;
            }
            MapLayer mapLyr = null;
            SFeatureCls sf = null;
            SFeatureCls sfTo = null;
            string strLyrName = "";
            string strUrl = "";

            // For example, project 42 gives the filter "PRJ_LOCK=42", used below on each target
            // class.
            string strLock = string.Format("{0}={1}", "PRJ_LOCK", _lPrjID);

            QueryDef qFilter = new QueryDef();
            qFilter.CursorType = SetCursorType.EN_CURSOR_NORMAL;
            qFilter.Filter = strLock;
            // A blank name, an unopenable URL or an unresolved target layer aborts the whole
            // method with false. Classes already stored in _dicToLyrAndFrmCls are closed later by
            // Release.
            foreach (var item in _dicLyrNameAndUrlStr)
            {
                strLyrName = item.Key;
                if (string.IsNullOrWhiteSpace(strLyrName))
                {
                    return false;
                }
                strUrl = item.Value;
                sf = new SFeatureCls();
                if (!sf.Open(strUrl))
                {
                    return false;
                }
                // Deletes from the offline class every feature with FROM_STATEID above 0 before it
                // is read, so AddAtt appends only the remaining records; this changes the offline
                // data itself.
                List<long> lstDelOIDs = BaseClsOper.bridadorGetOidsByExp(sf, string.Format("{0}>{1}", "FROM_STATEID", 0));
                if (lstDelOIDs != null && lstDelOIDs.Count > 0)
                {
                    int iDelCount = lstDelOIDs.Count;
                    for (int i = 0; i < iDelCount; i++)
                    {
                        sf.Delete(lstDelOIDs[i]);
                    }
                }

                // Without cal info, the layer is looked up by name in the current map; otherwise
                // it is resolved through AlterCommonOper.GetLayerByCalInfo.
                if (string.IsNullOrEmpty(_strCalInfo))
                {
                    mapLyr = BaseMapOper.bridadorMapGetLayer(_curMap, strLyrName, true);
                }
                else
                {
                    mapLyr = AlterCommonOper.GetLayerByCalInfo(_strCalInfo, strLyrName);
                }
                if (mapLyr == null)
                {
                    sf.Close();
                    return false;
                }
                sfTo = mapLyr.GetData() as SFeatureCls;
                if (sfTo == null)
                {
                    sf.Close();
                    return false;
                }

                // Dictionary.Add would throw on a repeated name, but the keys come from another
                // dictionary, so each name occurs once per run.
                _dicToLyrAndFrmCls.Add(strLyrName, sf);
                _dicToLyrAndToCls.Add(strLyrName, sfTo);

                // A layer with no locked features stays in both class dictionaries and is still
                // appended to; it only gets no entry in the locked-OID map.
                List<long> lstNewOID = BaseClsOper.bridadorGetOidsByExp(sfTo, strLock);
                if (lstNewOID == null || lstNewOID.Count <= 0)
                {
                    continue;
                }
                if (!_dicToLyrAndOLDOID.ContainsKey(strLyrName))
                {
                    _dicToLyrAndOLDOID.Add(strLyrName, lstNewOID);
                }
            }
            // Fails if no layer has any feature locked by the imported project, even though all
            // classes were opened.
            if (_dicToLyrAndOLDOID == null || !(_dicToLyrAndOLDOID.Count > 0))
            {
                DebugTool.yDebugStr("待导入的图元列表_dicToLyrAndOLDOID为空");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取图层名和Ulr
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetLyrNameAndUrlByMDB()
        {
            if (string.IsNullOrEmpty(_strConnNew))
            {
                return null;
            }
            Dictionary<string, string> dicNameAndUrl = new Dictionary<string, string>();
            // Reads table OFFLIN_LYRNAME from the offline project's data.mdb, and treats m_bOpen
            // false as a missing table.
            var ole = new CBaseOleDb("OFFLIN_LYRNAME", _strConnNew);
            if (!ole.m_bOpen)
            {
                DebugTool.yDebugStr(string.Format("导入项目中data.mdb不存在表{0}", "OFFLIN_LYRNAME"));
                return null;
            }
            // The filter "1=1" selects all rows.
            DataSet ds = ole.GetDataSet("1=1");
            if (ds == null || !(ds.Tables.Count > 0) || !(ds.Tables[0].Rows.Count > 0))
            {
                DebugTool.yDebugStr(string.Format("导入项目中data.mdb的表{0}中没有记录", "OFFLIN_LYRNAME"));
                try
                {
                    ole.Close();
                }
                catch { }
                return null;
            }
            string strLyrName = "";
            string strLyrUrl = "";
            DataRowCollection drc = ds.Tables[0].Rows;
            foreach (DataRow dr in drc)
            {
                // Rows missing either value are skipped, and a repeated layer name makes
                // Dictionary.Add throw an ArgumentException.
                strLyrName = dr["图层名"].ToString();
                strLyrUrl = dr["图层URL"].ToString();
                if (!string.IsNullOrEmpty(strLyrName) && !string.IsNullOrEmpty(strLyrUrl))
                {
                    dicNameAndUrl.Add(strLyrName, strLyrUrl);
                }
            }
            // Errors from Close are swallowed so that the rows already read are still returned.
            try
            {
                ole.Close();
            }
            catch { }
            return dicNameAndUrl;
        }

        /// <summary>
        /// 判断是否为同一个项目
        /// </summary>
        /// <returns></returns>
        private bool IsSameProject(ref string strImpPrj)
        {
            if (string.IsNullOrEmpty(_strConnNew))
            {
                return false;
            }
            CBaseOleDb ole = new CBaseOleDb("OFFLIN_CURDATASOURCE", _strConnNew);
            if (!ole.m_bOpen)
            {
                DebugTool.yDebugStr(string.Format("导入项目中data.mdb不存在表{0}", "OFFLIN_CURDATASOURCE"));
                return false;
            }
            // Only the first row of OFFLIN_CURDATASOURCE is used below.
            DataSet ds = ole.GetDataSet("1=1");
            if (ds == null || !(ds.Tables.Count > 0) || !(ds.Tables[0].Rows.Count > 0))
            {
                DebugTool.yDebugStr(string.Format("导入项目中data.mdb的表{0}中没有记录", "OFFLIN_CURDATASOURCE"));
                try
                {
                    ole.Close();
                }
                catch { }
                return false;
            }
            // Stores the imported project's ID in _lPrjID for the later range and lock filters,
            // even when the IDs differ. strImpPrj is filled so the caller can show which project
            // was chosen.
            _lPrjID = Convert.ToInt64(ds.Tables[0].Rows[0]["项目ID"]);
            strImpPrj = ds.Tables[0].Rows[0]["项目名称"].ToString();
            try
            {
                ole.Close();
            }
            catch { }
            // For example, imported ID 42 with open project 42 passes, while 43 fails.
            if (_lPrjID == _lOpenPrjID)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 判断导入的项目是否与历史导出的范围一致
        /// </summary>
        /// <returns></returns>
        private bool IsExistsHisRange()
        {
            if (_sfClsHisRange == null || _sfClsJxRegTmp == null)
            {
                return false;
            }

            QueryDef qFilter = new QueryDef();
            qFilter.CursorType = SetCursorType.EN_CURSOR_NORMAL;
            // Selects the history export ranges recorded for _lPrjID and copies them into the temp
            // class, with EN_SAVE_CLIP_GEOM set to 1 in the options.
            qFilter.Filter = string.Format("{0}={1}", "项目ID", _lPrjID);

            SelectToClsOption optionTo = new SelectToClsOption();
            optionTo.SetOption(SelToClsType.EN_SAVE_CLIP_GEOM, 1);
            _sfClsHisRange.SelectToCls(qFilter, _sfClsHisRangeTmp, optionTo);
            
            // The result depends only on whether at least one range row for the project was
            // copied.
            if (!(_sfClsHisRangeTmp.Count > 0))
            {
                return false;
            }
            return true;
        }

        private void Release()
        {
            // Each resource is checked before closing, so Release also runs after a failure at any
            // step of InitMember or GetLyrAndOIDs.
            if (_sfClsJxLinRange.HasOpen())
            {
                _sfClsJxLinRange.Close();
            }
            if (_sfClsHisRangeTmp != null)
            {
                AlterCommonOper.CloseTmpCls(_sfClsHisRangeTmp, true);
            }
            if (_sfClsJxRegTmp != null)
            {
                AlterCommonOper.CloseTmpCls(_sfClsJxRegTmp, true);
            }

            // Only the offline classes are closed here; the target classes come from map layers
            // and stay open.
            foreach (var item in _dicToLyrAndFrmCls)
            {
                SFeatureCls sfCls = item.Value;
                if (sfCls.HasOpen())
                {
                    sfCls.Close();
                }
            }

        }
        #endregion
    }
}
