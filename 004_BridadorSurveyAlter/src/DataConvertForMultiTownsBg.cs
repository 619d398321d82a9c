using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MapGIS.GeoDataBase;
using Bridador.BaseGisOper;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.ToolOper;
using Bridador.BaseOper;
using Bridador.BaseArcFileGDB;
using MapGIS.GeoDataBase.Convert;

namespace Bridador.SurveyAlter
{
    using EnumVCTVersion = Bridador.BaseArcFileGDB.EnumVCTVersion;
    /// <summary>
    /// 说明：多镇矢量底板批量生成工程  的数据格式转换
    /// </summary>
    public class DataConvertForMultiTownsBg
    {
        /// <summary>
        /// Converts the file gdb to HDF.
        /// </summary>
        /// <param name="strFileGdbPath">The STR file GDB path.</param>
        /// <param name="strHdfDir">The STR HDF dir.</param>
        /// <param name="strGdbName">Name of the STR GDB.</param>
        /// <param name="strDbUrlNew">The new database URL.</param>
        /// <returns>System.Int16.</returns>
        public static Int16 ConvertFileGdbToHdf(string strFileGdbPath, string strHdfDir, string strGdbName,ref string strDbUrlNew)
        {
            // Cleared first so callers see an empty URL on every early return; it is set to the
            // target URL only when the run reaches its end.
            strDbUrlNew = "";
            // Stays 1 unless a feature class fails, in which case it becomes -3 while the
            // remaining classes are still processed.
            Int16 coveterSta = 1;
            ///数据合法性判断
            if (string.IsNullOrEmpty(strHdfDir) || !Directory.Exists(strHdfDir)
                || string.IsNullOrEmpty(strGdbName))
                return 0;

            // For example, strHdfDir D:\out and strGdbName Town1 give D:\out\Town1.hdf.
            string strGdbPath = Path.Combine(strHdfDir, strGdbName + ".hdf");

            // This path attaches or creates through BaseDbOper.AttatchOrCreatGdb rather than
            // AttatchOrCreateGdb2 below; a return of 0 means the target is not available and -1 is
            // returned.
            if (BaseDbOper.AttatchOrCreatGdb(strGdbPath, strGdbName) == 0)
            {
                DebugTool.yDebugStrTime("添加数据库失败!");
                return -1;
            }

            // The target is addressed by name on the local server, so this URL only resolves while
            // the file stays attached under strGdbName.
            string strTempGdbUrl = string.Format(@"gdbp://MapGisLocal/{0}", strGdbName);

            //开始解析filegdb
            string[] lstFileGDBClsName = FileGDBTool.GetFileGDBAllClasses(strFileGdbPath, "Feature Class");

            // The class list from the file geodatabase also drives the copy loop, so a source with
            // no feature classes ends here with -2 before any conversion.
            if (lstFileGDBClsName == null || lstFileGDBClsName.Length == 0)
                return -2;

            // The whole file geodatabase is converted into a temporary database first; classes are
            // then read from there by URL, not from the source directly.
            DataBase tmpDB = DataBase.OpenTempDB();
            DataConvert tmpDataConvert = new DataConvert();
            tmpDataConvert.OpenSource(strFileGdbPath);
            tmpDataConvert.OpenDestination(tmpDB.URL);
            // Convert() returning a count above zero is taken as success; otherwise -4 is
            // returned.
            bool bConvertSucceted = tmpDataConvert.Convert() > 0;
            if (bConvertSucceted)
            {
                foreach (string strTmpClsName in lstFileGDBClsName)
                {
                    // Each class URL is the temporary database URL plus /sfcls/ and the name from
                    // the file geodatabase listing, so those names must match the ones the
                    // converter wrote.
                    if (!DealWithEverySfcls(tmpDB.URL + @"/sfcls/" + strTmpClsName, strTempGdbUrl))
                    {
                        coveterSta = -3;
                        DebugTool.yDebugStrTime(string.Format("转化要素类{0}失败!", strTmpClsName));
                        continue;
                    }
                }
            }
            else
            {
                return -4;
            }

            // The temporary database and converter are released here, after all classes have been
            // copied out.
            DataBase.FreeTempDB(tmpDB);
            tmpDataConvert.Close();
            tmpDataConvert.Dispose();
            strDbUrlNew = strTempGdbUrl;
            return coveterSta;
        }

        /// <summary>
        /// Converts the VCT to HDF.
        /// </summary>
        /// <param name="strVCTPath">The STR VCT path.</param>
        /// <param name="strHdfDir">The STR HDF dir.</param>
        /// <param name="strDbUrlNew">The new database URL.</param>
        /// <param name="strGdbName">Name of the STR GDB.</param>
        /// <param name="strPrefix">The string prefix.</param>
        /// <param name="bDelDh">if set to <c>true</c> [b delete dh].</param>
        /// <returns>System.Int16.</returns>
        public static Int16 ConvertVctToHdf(string strVCTPath, string strHdfDir, ref string strDbUrlNew, string strGdbName,
            string strPrefix = "", bool bDelDh = false)
        {
            ///数据合法性判断
            if (string.IsNullOrEmpty(strVCTPath) || !File.Exists(strVCTPath)
                || string.IsNullOrEmpty(strHdfDir) || !Directory.Exists(strHdfDir) || string.IsNullOrEmpty(strGdbName))
                return 0;

            string strGdbPath = Path.Combine(strHdfDir, strGdbName + ".hdf");

            // Unlike the file geodatabase path, this uses AttatchOrCreateGdb2, which by default
            // deletes and recreates an .hdf that cannot be attached.
            if (AttatchOrCreateGdb2(strGdbPath, strGdbName) == 0)
            {
                DebugTool.yDebugStrTime("添加数据库失败!");
                return -1;
            }

            string strTempGdbUrl = string.Format(@"gdbp://MapGisLocal/{0}", strGdbName);


            ///检查数据格式
            EnumVCTVersion tmpVCTVersion = GetVctVersion(strVCTPath);
            // A file whose first ten lines carry no recognised version is rejected with -2 before
            // anything is written to the target.
            if (tmpVCTVersion == EnumVCTVersion.NotFind)
                return -2;

            // The import writes straight into the attached target by URL; its outcome is not
            // checked, so 1 is returned once StartCvt2 comes back.
            VctToMapGis2 tmpVct2mapgis = new VctToMapGis2(true);
            tmpVct2mapgis.StrDesUrl = strTempGdbUrl;
            tmpVct2mapgis.StrVCTPath = strVCTPath;
            tmpVct2mapgis.StrPreFix = "";
            tmpVct2mapgis.bDelDH = bDelDh;
            tmpVct2mapgis.vctVersion = tmpVCTVersion;
            tmpVct2mapgis.StartCvt2();

            strDbUrlNew = strTempGdbUrl;
            return 1;
        }

        /// <summary>
        /// Converts the bat VCTS to HDF.
        /// </summary>
        /// <param name="lstVCTPaths">The LST VCT paths.</param>
        /// <param name="strHdfDir">The STR HDF dir.</param>
        /// <param name="strDbUrlNew">The new database URL.</param>
        /// <param name="strGdbName">Name of the STR GDB.</param>
        /// <param name="strPrefix">The string prefix.</param>
        /// <param name="bDelDh">if set to <c>true</c> [b delete dh].</param>
        /// <returns>System.Int16.</returns>
        public static Int16 ConvertBatVctsToHdf(List<string> lstVCTPaths, string strHdfDir, ref string strDbUrlNew, string strGdbName, string strPrefix = "", bool bDelDh = false)
        {
            ///数据合法性判断
            if (lstVCTPaths == null || lstVCTPaths.Count == 0
                || string.IsNullOrEmpty(strHdfDir) || !Directory.Exists(strHdfDir)
                || string.IsNullOrEmpty(strGdbName))
                return 0;

            int nCount = lstVCTPaths.Count;
            string strGdbPath = Path.Combine(strHdfDir, strGdbName + ".hdf");
            string strTempGdbUrl = string.Format(@"gdbp://MapGisLocal/{0}", strGdbName);


            //连接数据库
            Server tmpSer = new Server();
            // A separate connection is opened here to look up which name, if any, the .hdf file is
            // already registered under.
            if (!tmpSer.Connect("MapGisLocal", null, null))
                return 0;

            string strDbName = "";
            bool bGdbExsit = false;
            // If the .hdf file is already attached under the requested name, every VCT is imported
            // into it, starting from index 0. If it is attached under another name, it is
            // detached and attached again under the requested name.
            if (IsDbExistByFilePath(tmpSer, strGdbPath, ref strDbName))
            {
                if (strDbName.CompareTo(strGdbName) == 0)
                {
                    ///先增加GDB
                    bGdbExsit = true;
                }
                else
                {
                    // The stale registration is opened only to detach it, then released before the
                    // file is attached again under strGdbName.
                    DataBase tmpDB = tmpSer.OpenGDB(strDbName);
                    if (!BaseDbOper.DetachLocalDB(tmpDB))
                        return 0;
                    CommonOprClass.ReleaseDataBase(tmpDB);
                    if (AttatchOrCreateGdb2(strGdbPath, strGdbName) == 0)
                        return 0;
                    bGdbExsit = true;
                }
            }
            else
            {
                // When the file is not yet attached, the first VCT goes through ConvertVctToHdf,
                // which attaches or creates the .hdf and imports it; the loop below then starts at
                // the second path.
                string strVctPath = lstVCTPaths[0];
                // strTempGdbUrl is passed by ref and comes back as the same gdbp URL on success.
                if (!(ConvertVctToHdf(strVctPath, strHdfDir, ref strTempGdbUrl, strGdbName) == 1))
                    return 0;

                strDbUrlNew = strTempGdbUrl;
            }

            //打开数据库
            DataBase tmpMapGisDB = DataBase.OpenByURL(strTempGdbUrl);
            if (tmpMapGisDB == null)
                return 0;

            // For example, three paths and a new target: path 0 was imported above, so the loop
            // handles indices 1 and 2. With an already attached target, all three are handled
            // here.
            int nIndex = bGdbExsit ? 0 : 1;
            while (nIndex < nCount)
            {
                ImportData importData = new ImportData(true);
                // Layer info is read only to learn the class names the VCT will produce; a file
                // yielding none is skipped without import.
                List<VctLayerBasicInfo> structVCTInfoLst = importData.GetVctBasicInfo(lstVCTPaths[nIndex]);
                if (structVCTInfoLst == null || structVCTInfoLst.Count == 0)
                {
                    ++nIndex;
                    continue;
                }

                // The handle is released at the end of every pass, so later passes reopen it here.
                if (tmpMapGisDB == null)
                    tmpMapGisDB = DataBase.OpenByURL(strTempGdbUrl);
                if (tmpMapGisDB == null)
                    return 0;
                // Any existing feature class with a name the VCT will write is removed first, so
                // each import replaces earlier data of that name; a failed removal stops the batch
                // with 0.
                List<string> lstToDel = new List<string>();
                foreach (VctLayerBasicInfo tmpVctBasic in structVCTInfoLst)
                {
                    string strClsName = tmpVctBasic.SFeatureClsName;
                    if (tmpMapGisDB.XClsIsExist(XClsType.SFeatureClsType, strClsName) > 0)
                        lstToDel.Add(strClsName);
                }

                foreach (string tmpClsName in lstToDel)
                {
                    if (!SFeatureCls.Remove(tmpMapGisDB, tmpClsName))
                    {
                        CommonOprClass.ReleaseDataBase(tmpMapGisDB);
                        return 0;
                    }
                }

                // The database handle is released before the import, which reaches the target
                // through its URL instead.
                CommonOprClass.ReleaseDataBase(tmpMapGisDB);
                tmpMapGisDB = null;

                ///开始挂接
                VctToMapGis2 tmpVct2mapgis = new VctToMapGis2(true);
                tmpVct2mapgis.StrDesUrl = strTempGdbUrl;
                tmpVct2mapgis.StrVCTPath = lstVCTPaths[nIndex];
                tmpVct2mapgis.StrPreFix = "";
                tmpVct2mapgis.bDelDH = bDelDh;
                // The version is read for each file in turn, so files in one batch need not share
                // a version.
                tmpVct2mapgis.vctVersion = GetVctVersion(lstVCTPaths[nIndex]);
                tmpVct2mapgis.StartCvt2();
                // Set after each imported file, so for an already attached target the URL is
                // reported only once at least one VCT was imported.
                strDbUrlNew = strTempGdbUrl;
                ++nIndex;
            }
            // Returns 1 even when every remaining file was skipped for having no layers.
            return 1;
        }

        /// <summary>
        /// 获取版本
        /// </summary>
        /// <param name="vctFilePath"></param>
        /// <returns></returns>
        private static EnumVCTVersion GetVctVersion(string vctFilePath)
        {
            // A missing file and a file without a recognised version both give NotFind, which
            // callers treat as rejection.
            if (!File.Exists(vctFilePath))
                return EnumVCTVersion.NotFind;

            EnumVCTVersion version = EnumVCTVersion.NotFind;
            // Read with Encoding.Default; only ASCII text is matched, so the code page does not
            // change the result.
            StreamReader tmpSR = new StreamReader(vctFilePath, Encoding.Default);
            string strTmpLine;
            ///表示在前10行中找版本信息   时间戳VERSION
            for (int nIndex = 0; nIndex < 10 && ((strTmpLine = tmpSR.ReadLine()) != null); nIndex++)
            {
                // Upper-casing lets Version or version match too; for example, "Version 3.0" gives
                // V300.
                string strUpLine = strTmpLine.ToUpper();
                if (strUpLine.Contains("VERSION"))
                {
                    // 3.0 is tested before 2.0, so a line holding both is taken as V300. A VERSION
                    // line with neither lets the scan continue.
                    if (strUpLine.Contains("3.0"))
                    {
                        version = EnumVCTVersion.V300;
                        break;
                    }
                    else if (strUpLine.Contains("2.0"))
                    {
                        version = EnumVCTVersion.V200;
                        break;
                    }
                }
                else
                    continue;
            }

            if (tmpSR != null)
                tmpSR.Close();

            return version;
        }

        /// <summary>
        /// Deals the with every sfcls.
        /// </summary>
        /// <param name="strUrl">The string URL.</param>
        /// <param name="strGdbUrl">The string GDB URL.</param>
        /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
        private static bool DealWithEverySfcls(string strUrl, string strGdbUrl)
        {
            //退出条件
            bool bRet = false;
            // Returns false for empty input; true means the class was either empty or was copied,
            // repaired and recalculated.
            if (String.IsNullOrEmpty(strUrl) || string.IsNullOrEmpty(strGdbUrl))
                return bRet;



            ///修改FromStateID，ToStateID和面积属性值,拓扑检查，修复后更新面积周长
            string strClsName = Path.GetFileNameWithoutExtension(strUrl);
            SFeatureCls tmpSfcls = new SFeatureCls();
            if (tmpSfcls.Open(strUrl))
            {
                // Field edits are made on this Fields object and written back to the class by the
                // assignment below.
                Fields tmpFields = tmpSfcls.Fields;
                //先去掉已有的两个字段
                tmpFields.DeleteField("SHAPE_Area");
                tmpFields.DeleteField("SHAPE_Length");

                //再添加两个字段
                tmpFields.AppendField(BaseFldOper.FromStateID);
                tmpFields.AppendField(BaseFldOper.ToStateID);

                //重新计算周长的恒定偏移值
                tmpFields.CalLengthOffset();
                tmpSfcls.Fields = tmpFields;

                //去掉拓扑标记
                BaseToolOper.bridadorClsRecalcDefaultByURL(tmpSfcls.URL, false);

                //过滤掉记录数为0的要素类
                if (tmpSfcls.Count == 0)
                {
                    // An empty class is still counted as success but is not created in the target.
                    bRet = true;
                }
                else
                {
                    //创建新要素类并拷贝数据
                    string strSFClsNewUrl = string.Format(@"{0}/sfcls/{1}", strGdbUrl, strClsName);
                    SFeatureCls tmpSfcls_New = null;

                    // On success tmpSfcls_New holds the created class, which is used for the
                    // repair and update steps and then released.
                    if (!CommonOprClass.CreateNewClsAndCopy(strSFClsNewUrl, tmpSfcls, ref tmpSfcls_New, true))
                    {
                        bRet = false;
                    }
                    else
                    {
                        FormProgress.SetTipInfo("正在修复内外圈顺序");

                        DebugTool.yDebugStrTime("开始修复内外圈顺序");
                        // Only ring self-overlap errors are checked, with no second class and the
                        // default tolerance; the returned OIDs are the polygons whose rings are
                        // reordered.
                        List<long> errOidLst = GetErrorOIDLst(tmpSfcls_New, null, MapGIS.Analysis.SpatialAnalysis.SPTopologyRuleType.RingSelfOverlapping);
                        DebugTool.yDebugStrTime("问题图斑OID：" + string.Join(";", errOidLst));
                        Repair(tmpSfcls_New, errOidLst);
                        //最后批量更新面积周长
                        BatUpdateAreaAndPeremeter(tmpSfcls_New);
                        CommonOprClass.ReleaseSfcls(tmpSfcls_New);
                        bRet = true;
                    }
                }
            }
            else
            {
                bRet = false;
            }

            //清空内存
            CommonOprClass.ReleaseSfcls(tmpSfcls);
            return bRet;
        }

        /// <summary>
        /// Gets the error oid LST.
        /// </summary>
        /// <param name="sfcls1">The sfcls.</param>
        /// <param name="sfcls2">The sfcls2.</param>
        /// <param name="topoRuleType">Type of the topo rule.</param>
        /// <param name="dTolerance">The d tolerance.</param>
        /// <returns>List&lt;System.Int64&gt;.</returns>
        private static List<long> GetErrorOIDLst(SFeatureCls sfcls1, SFeatureCls sfcls2, MapGIS.Analysis.SpatialAnalysis.SPTopologyRuleType topoRuleType, double dTolerance = 0.0001)
        {
            ///自动检查错误
            List<long> lstErrOids = new List<long>();
            // A null class or an undefined rule gives an empty list, which Repair treats as
            // nothing to fix.
            if (sfcls1 == null || topoRuleType == MapGIS.Analysis.SpatialAnalysis.SPTopologyRuleType.Undefined)
                return lstErrOids;

            MapGIS.Analysis.SpatialAnalysis.SPTopologyChecker spTopoChecker = new MapGIS.Analysis.SpatialAnalysis.SPTopologyChecker();
            MapGIS.Analysis.SpatialAnalysis.SPTopologyCheckParameter checkPara = new MapGIS.Analysis.SpatialAnalysis.SPTopologyCheckParameter();
            // A negative tolerance falls back to 0.0001; zero is kept as is.
            checkPara.Tolerance = dTolerance < 0 ? 0.0001 : dTolerance;
            MapGIS.Analysis.SpatialAnalysis.SPTopologyErrorManager spErrorMgObj = null;
            spErrorMgObj = MapGisTopoChecker.GetTopoError(spTopoChecker, checkPara, topoRuleType, sfcls1, sfcls2);

            // A failed check is only logged and yields an empty list, so the caller continues
            // without repairs.
            if (spErrorMgObj == null)
            {
                DebugTool.yDebugStrTime("检查错误!");
            }
            else
            {
                int errorNum = spErrorMgObj.GetCurrentErrorNum();
                for (int i = 0; i < errorNum; i++)
                {
                    MapGIS.Analysis.SpatialAnalysis.SPTopologyErrorInfo errorInfo = spErrorMgObj.GetTopoError(i);
                    if (errorInfo == null)
                        continue;

                    ///因为修改属性的是第一个要素类，因此值获取全局ID大于0的原因
                    long tmpId = errorInfo.SrcSfclsOid;
                    // Nothing removes repeats, so an OID reported by several errors appears once
                    // per error.
                    if (tmpId > 0)
                        lstErrOids.Add(tmpId);
                }
            }

            //最后释放资源
            CommonOprClass.ReleaseIDisposableObjs(spErrorMgObj, checkPara, spTopoChecker);
            return lstErrOids;
        }

        /// <summary>
        /// 获取外圈的下标
        /// </summary>
        /// <param name="geoPolygon"></param>
        /// <returns></returns>
        private static int GetOuterCircleIndex(GeoPolygon geoPolygon)
        {
            // Picks the ring whose bounding rectangle has the smallest XMin; for example, rings
            // with XMin 5, 2 and 8 give index 1. Null rings are skipped, and -1 is returned for a
            // null polygon or one with no readable ring.
            if (geoPolygon == null)
                return -1;

            int nIndex = -1;
            int nCount = geoPolygon.CircleNum;
            double dMinVul = double.MaxValue;
            for (int nCir = 0; nCir < nCount; nCir++)
            {
                GeoLines tmpGeoLines = geoPolygon.Get(nCir);
                if (tmpGeoLines == null)
                    continue;

                Rect tmpRect = tmpGeoLines.CalRect();
                double dtmepVul = tmpRect.XMin;
                // Strict less-than keeps the first ring when XMin values tie.
                if (dtmepVul < dMinVul)
                {
                    dMinVul = dtmepVul;
                    nIndex = nCir;
                }

            }
            return nIndex;
        }

        /// <summary>
        /// 修复要素类的内外圈问题
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="lst"></param>
        /// <returns></returns>
        private static bool Repair(SFeatureCls sfcls, List<long> lst)
        {
            // Returns false only for null input or a non-polygon class; polygons that cannot be
            // read or have no outer ring are skipped, and the result is still true.
            if (sfcls == null || lst == null)
                return false;

            //策略是，把最小x所在多段线作为初始圈，其他多段线append即可
            GeomType geomType = sfcls.GeomType;
            if (geomType != MapGIS.GeoObjects.GeomType.GeomPolygon)
                return false;

            IGeometry tmpIGm = null;
            foreach (long tmpOid in lst)
            {
                tmpIGm = sfcls.GetGeometry(tmpOid);

                GeoPolygon tmpGpg = tmpIGm as GeoPolygon;
                if (tmpGpg == null)
                    continue;

                // The chosen outer ring goes first and the others follow in their original order;
                // with the XMin example 5, 2, 8, the new order is 1, 0, 2.
                int nOuterCirIndex = GetOuterCircleIndex(tmpGpg);
                if (nOuterCirIndex < 0)
                    continue;

                int nOrgCount = tmpGpg.CircleNum;
                GeoPolygon tmpGpg_New = new GeoPolygon();

                //第一个圈为外圈
                GeoLines tmpGlOut = tmpGpg.Get(nOuterCirIndex);
                if (tmpGlOut == null)
                    continue;
                tmpGpg_New.Append(tmpGlOut);
                // bFlag records whether any other ring exists; a single-ring polygon is left
                // untouched, since reordering would not change it.
                bool bFlag = false;
                //依次插入剩余的圈
                for (int i = 0; i < nOrgCount; i++)
                {
                    if (i == nOuterCirIndex)
                        continue;

                    if (!bFlag)
                        bFlag = true;

                    tmpGpg_New.Append(tmpGpg.Get(i));
                }

                // The update keeps the feature's existing attributes and graphic info and replaces
                // only the geometry.
                if (bFlag)
                    sfcls.Update(tmpOid, tmpGpg_New, sfcls.GetAtt(tmpOid), sfcls.GetInfo(tmpOid));
            }
            return true;
        }

        /// <summary>
        ///批量更新面积周长
        /// </summary>
        /// <param name="sfcls"></param>
        private static void BatUpdateAreaAndPeremeter(SFeatureCls sfcls)
        {
            // Only polygon classes are updated; other types return without change.
            if (sfcls == null || sfcls.GeomType != MapGIS.GeoObjects.GeomType.GeomPolygon)
                return;

            // Looks up mpArea and mpPerimeter; the value order in each AddRow must match this
            // field array.
            int nFildArea = BaseFldOper.bridadorGetFieldNo(sfcls, "mpArea", false);
            int nFildLengh = BaseFldOper.bridadorGetFieldNo(sfcls, "mpPerimeter", false);
            short[] shtWillEditFields = new short[] { (short)nFildArea, (short)nFildLengh };
            UpdateBuffer upBuffer = sfcls.BatUpdateAtt( shtWillEditFields);
            // Uses an empty filter and a null spatial range with an update cursor, iterated from
            // the first record.
            RecordSet tmpRecordSet = CommonOprClass.GetRecoreSetByFilterAndSpa(sfcls, "", null,
                SpaQueryMode.SpaIntersect, SetCursorType.CursorUpdate);
            if (tmpRecordSet != null && tmpRecordSet.MoveFirst())
            {
                while(!tmpRecordSet.IsEOF)
                {
                    GeoPolygon tmpGeopolygon = tmpRecordSet.Geometry as GeoPolygon;
                    // Records without polygon geometry get no row, so their stored values stay as
                    // they were.
                    if (tmpGeopolygon!= null)
                    {
                        double dArea = tmpGeopolygon.CalArea();
                        double dLenght = tmpGeopolygon.CalPerimeter();
                        upBuffer.AddRow(tmpRecordSet.CurrentID, new object[] {dArea, dLenght });
                    }

                   tmpRecordSet.MoveNext();
                }

                // Rows are written in one flush after the loop; an empty or unopened record set
                // writes nothing.
                upBuffer.FlushBuff();
            }

            CommonOprClass.ReleaseRecordSet(tmpRecordSet);
            CommonOprClass.ReleaseIDisposableObjs(upBuffer);
        }

        /// <summary>
        /// Attachs the or create GDB2.
        /// </summary>
        /// <param name="strPath">The string path.</param>
        /// <param name="strGdbName">Name of the string GDB.</param>
        /// <param name="initSize">Size of the initialize 20MB.</param>
        /// <param name="extendSize">Size of the extend 2MB.</param>
        /// <param name="bDeleteInvalid">if set to <c>true</c> [b delete invalid].</param>
        /// <returns>System.Int32.</returns>
        public static Int32 AttatchOrCreateGdb2(string strPath, string strGdbName, uint initSize = 20,
            uint extendSize = 2, bool bDeleteInvalid = true)
        {
            // Returns 1 when the file ends up attached, 0 on failure, or else the result of
            // bridadorCreateGdb.
            if (String.IsNullOrEmpty(strPath))
                return 0;

            // With no name, the file name without its extension is used; for example,
            // D:\data\town.hdf gives town.
            if (String.IsNullOrEmpty(strGdbName))
                strGdbName = strPath.Substring(strPath.LastIndexOf('\\') + 1,
                strPath.LastIndexOf('.') - strPath.LastIndexOf('\\') - 1);

            DataBase tmpDB = null;
            Server tmpSer = new Server();
            // The registration lookups, detaches and attach below all go through this connection.
            if (!tmpSer.Connect("MapGisLocal", null, null))
                return 0;

            ///如果存在同名的数据库，而且内存也被打开着
            ///如果该数据库的文件路径和strPath是一致的
            ///就先分离，然后挂接，数据库不一致会造成操作恢复时间
            string strDetachDbName = "";
            // If a database with this name is already registered and this file is already
            // attached under it, it is only opened and closed to check it, and 1 is returned. Otherwise the
            // stale registrations are detached so the file can be attached under the requested name.
            if (tmpSer.GetDBID(strGdbName) > 0)
            {
                // The existing registration is reused only when both the name and the file match.
                if (IsDbExistByFilePath(tmpSer, strPath, ref strDetachDbName) && strDetachDbName.CompareTo(strGdbName) == 0)
                {
                    ///该数据库存在，先打开，然后关闭
                    tmpDB = tmpSer.OpenGDB(strGdbName);
                    if (tmpDB != null)
                    {
                        tmpDB.Close();
                        tmpDB.Dispose();
                        tmpSer.DisConnect();
                        tmpSer.Dispose();
                        return 1;
                    }
                    else
                    {
                        // A registration that cannot be opened is detached, and the file is
                        // attached again below.
                        if (!tmpSer.DetachGDB(strGdbName))
                            return 0;
                    }
                }
                else
                {
                    ///该数据库不存在，先分离
                    if (!tmpSer.DetachGDB(strGdbName))
                        return 0;
                    // Besides the requested name, the other name the file is registered under is
                    // also detached, so the file is not left registered twice.
                    if (!string.IsNullOrEmpty(strDetachDbName) && !tmpSer.DetachGDB(strDetachDbName))
                        return 0;
                }
            }
            else
            {
                // The name is free, but the file may be registered under another name; that
                // registration is detached so the attach below can use strGdbName.
                if (IsDbExistByFilePath(tmpSer, strPath, ref strDetachDbName))
                {
                    ///该数据库不存在，先分离
                    if (!tmpSer.DetachGDB(strDetachDbName))
                        return 0;
                }
            }
            ///如果文件存在了
            if (File.Exists(strPath))
            {
                // An existing file is attached under strGdbName first; only if that fails is it
                // deleted and recreated, and only when bDeleteInvalid allows.
                if (tmpSer.AttachGDB(strGdbName, strPath) > 0)
                    return 1;

                ///如果删除了要创建
                if (!bDeleteInvalid)
                    return 0;
                File.Delete(strPath);
            }

            // Reached when the file was missing or deleted above; a new database is created at
            // strPath under strGdbName.
            return BaseDbOper.bridadorCreateGdb(strPath, strGdbName, initSize, extendSize);
        }

        /// <summary>
        /// Determines whether [is database exist by file path] [the specified server].
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="strFilePath">The STR file path.</param>
        /// <param name="strDbName">Name of the STR database.</param>
        /// <returns><c>true</c> if [is database exist by file path] [the specified server]; otherwise, <c>false</c>.</returns>
        public static bool IsDbExistByFilePath(Server server, string strFilePath, ref string strDbName)
        {
            // Needs a connected server and an existing file; a registered path whose file is
            // missing is reported as not found.
            if (server == null || !server.HasConnect || string.IsNullOrEmpty(strFilePath)
                || !File.Exists(strFilePath))
                return false;

            List<int> tmpIds = server.GDBIDs;
            if (tmpIds == null || tmpIds.Count == 0)
                return false;
            bool bFind = false;
            foreach (int tmpId in tmpIds)
            {
                GDBSysInfo tmpGdbInfo = server.GetGDBSysInfo(tmpId);
                // Paths are compared as text, so the same file spelled differently is not matched.
                if (tmpGdbInfo == null || tmpGdbInfo.DataFilePath.CompareTo(strFilePath) != 0)
                    continue;
                // The loop does not stop at a match, so if several registrations share the path,
                // the last one's name is returned.
                strDbName = tmpGdbInfo.Name;
                bFind = true;
            }
            return bFind;
        }
    }
}
