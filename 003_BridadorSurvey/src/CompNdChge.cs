/*
 * Builds the annual land-use change flow table by comparing a second-survey land parcel layer,
 * plus optional linear and point feature layers, against a third-survey parcel layer, then exports
 * the result to Excel through a FastReport template. BridadorOutPutCompTbl runs the whole pipeline
 * in order. It checks the paths and loads the code relation into the shared m_dicDlbm and
 * m_lstMsDlbm. It writes start-of-year and end-of-year table data into a SQLite db. It then
 * creates timestamped history and update layers, overlays and balances them with native
 * BaseToolDll routines, computes a flow object class, and fills the export table. The
 * DataCls-based methods split the same preparation into separate steps: GetDlbmRelation parses the
 * relation XML, AddNcNmData loads the db, and CheckDataAndFld verifies that the layers open and
 * carry the required fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Runtime.InteropServices;
using System.Xml;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.Analysis.SpatialAnalysis;

using DevExpress.XtraGrid.Columns;

using Bridador.BaseOper;
using Bridador.BaseStat;
using Bridador.BaseGisOper;
using Bridador.BaseDC;
using Bridador.ToolOper;
using Bridador.StatEngine;
using Bridador.MGBaseSurvey;
using System.IO;
using FastReport;
using FastReport.Export.OoXML;

using System.Data.SQLite;

namespace Bridador.Survey
{
    /// <summary>
    /// 该文件用来进行年度变更调查业务操作
    /// </summary>
    public partial class CompNdChge
    {
        #region DLL导入
        //计算流量变化
        [DllImport("BaseToolDll")]
        private static extern long BridadorAnalysisFlowChange(IntPtr pSfcls_DLTB_SecondSurvey, IntPtr pSfcls_DLTB_ThirdSurvey, IntPtr pSfcls_Des, int AnalysisMode, string strRelationPath);

        //获取过程层地类图斑中线状和块状地物图斑
        [DllImport("BaseToolDll")]
        private static extern Int16 BaseOperAskXzdwAndLxdwByTbAttEx(IntPtr pHisSfclsDltb, IntPtr pSfclsXzdw, IntPtr pSfclsLxdw, IntPtr pSfclsXzdwHis, IntPtr pSfclsLxdwHis);

        //调平地类图斑椭球面积
        [DllImport("BaseToolDll")]
        private static extern long BridadorBalanceDltb(IntPtr pSfclsDltbHis, IntPtr pSfclsDltbGxgc, IntPtr pSfclsDltbGx);

        //调平线状地物椭球面积
        [DllImport("BaseToolDll")]
        private static extern long BridadorBalanceXzdw(IntPtr pSfclsXzdwHis, IntPtr pSfclsXzdwGxgc);

        //重算地类图斑面积
        [DllImport("BaseToolDll")]
        private static extern long BridadorBalanceDltbGxgc(IntPtr pSfclsDltbGxgc, IntPtr pSfclsXzdwGxgc, IntPtr pSfclsLxdwGxgc);

        //计算流量值
        [DllImport("BaseToolDll")]
        private static extern long BridadorComputeFlowChange(IntPtr pSfclsDltbGxgc, IntPtr pSfclsXzdwGxgc, IntPtr pSfclsLxdwGxgc, string strDBPath, string strRelationPath);

        /// <summary>
        /// Windows INI-file API: writes val under key in the given section of filePath, creating
        /// the section or key if needed.
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// Windows INI-file API: copies the value of key into retVal, truncated to size characters,
        /// and falls back to def when the key is absent; it returns the number of characters
        /// copied.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        #endregion

        /// <summary>
        /// 集成方式自动出表
        /// </summary>
        /// <param name="strEjflPath">二调二级分类表格路径</param>
        /// <param name="strXzflPath">三调现状分类表格路径，集成时一般为空</param>
        /// <param name="secondDLTBUrl">二调地类图斑url</param>
        /// <param name="secondXZDWUrl">二调线状地物url</param>
        /// <param name="secondLXDWUrl">二调零星地物url</param>
        /// <param name="thirdDLTBUrl">三调地类图班url</param>
        /// <param name="dbPath">db文件路径，wst格式</param>
        /// <param name="strSourceExcelPath">表格模板路径</param>
        /// <param name="strExcelPath">输出的表格路径</param>
        /// <param name="relationXmlPath">地类编码对照表路径</param>
        /// <returns></returns>
        public static bool BridadorOutPutCompTbl(string strEjflPath, string strXzflPath,
            string secondDLTBUrl, string secondXZDWUrl, string secondLXDWUrl, string thirdDLTBUrl, string dbPath,
            string strSourceExcelPath, string strExcelPath, string relationXmlPath)
        {
            #region 快速完成表格输出
            // Both parcel URLs, the db, the template, the output path and the relation XML are
            // required, and strEjflPath must exist on disk. The second-survey linear and point
            // URLs are not checked here because those layers are optional and are skipped below
            // when they fail to open.
            if (String.IsNullOrWhiteSpace(secondDLTBUrl) || String.IsNullOrWhiteSpace(thirdDLTBUrl) || String.IsNullOrWhiteSpace(dbPath) ||
                String.IsNullOrEmpty(strSourceExcelPath) || String.IsNullOrEmpty(strExcelPath) || String.IsNullOrWhiteSpace(relationXmlPath) || !File.Exists(strEjflPath))
            {
                DebugTool.yDebugStrTime("参数错误，停止出表！");
                return false;
            }
            // strXzflPath must name an existing file too, so a blank or missing path stops the run
            // here.
            if (!File.Exists(strXzflPath))//集成时灭失图斑生成比较困难，所以本次年变更调查集成，灭失地类类型出表时做灭失-》三调现状分类
            {
                DebugTool.yDebugStrTime("参数错误，停止出表！");
                return false;
            }
            // Blank paths have already failed above; here the db and the relation XML must also
            // exist on disk, and a failure is logged as a configuration error.
            if (!File.Exists(dbPath) || !File.Exists(relationXmlPath))
            {
                DebugTool.yDebugStrTime("配置文件错误，停止出表！");
                return false;
            }
            // Loads the code relation into the shared m_dicDlbm and m_lstMsDlbm, which AddNcData,
            // the flow computation and the table statistics below all receive, so this call must
            // come before them.
            GetDlbmRelation(relationXmlPath, ref m_dicDlbm, ref m_lstMsDlbm);
            //更改配置表，改为db文件的方式
            string strConnection = "data source=" + dbPath;
            // The connection is opened before the try block, so the two early exits below close it
            // themselves; once inside the try, the finally block closes it.
            SQLiteConnection dbConnection = new SQLiteConnection(strConnection);
            dbConnection.Open();
            //添加二级分类表格数据
            if (!AddNcData(strEjflPath, dbConnection, m_dicDlbm))
            {
                dbConnection.Close();
                return false;
            }
            //添加三调现状分类表格数据
            if (!AddNMData(strXzflPath, dbConnection))
            {
                dbConnection.Close();
                return false;
            }

            // ret stays true unless a step fails; each failure inside the try returns at once, and
            // the finally block still closes every layer and the db.
            bool ret = true;
            SFeatureCls pSFeaCls_DLTB_SecondSurvey = new SFeatureCls();          //二调地类图斑
            SFeatureCls pSFeaCls_DLTB_SecondSurveyGC = new SFeatureCls();        //二调地类图斑过程层
            SFeatureCls pSFeaCls_DLTB_HistoryGC = null;        //地类图斑历史过程层
            SFeatureCls pSFeaCls_DLTB_HistoryUpdateGC = null;    //地类图斑历史更新过程层
            SFeatureCls pSFeaCls_DLTB_UpdateGC = null;    //地类图斑更新过程层
            SFeatureCls pSFeaCls_XZDW_SecondSurvey = new SFeatureCls();          //二调线状地物
            SFeatureCls pSFeaCls_XZDW_HistoryGC = null;       //线状地物历史过程层
            SFeatureCls pSFeaCls_XZDW_UpdateGC = null;        //线状地物更新过程层
            SFeatureCls pSFeaCls_LXDW_SecondSurvey = new SFeatureCls();          //二调零星地物
            SFeatureCls pSFeaCls_LXDW_HistoryGC = null;        //零星地物历史过程层
            SFeatureCls pSFeaCls_LXDW_UpdateGC = null;        //零星地物更新过程层
            ObjectCls pOCls_NdChange = null;          //年度变更流量表
            // Native handles for the optional linear and point layers stay IntPtr.Zero when that
            // layer is absent; the if-checks below use Zero to skip those stages.
            IntPtr pHandle_XZDW_SecondSurvey = IntPtr.Zero;
            IntPtr pHandle_LXDW_SecondSurvey = IntPtr.Zero;
            IntPtr pHandle_XZDW_HistoryGC = IntPtr.Zero;
            IntPtr pHandle_LXDW_HistoryGC = IntPtr.Zero;
            IntPtr pHandle_XZDW_UpdateGC = IntPtr.Zero;
            IntPtr pHandle_LXDW_UpdateGC = IntPtr.Zero;
            // One analysis object and one overlay option are reused for all three overlays, so
            // Tolerance 0.0001 applies to each of them; FormProgress carries the progress display
            // instead of the built-in bar.
            SpatialAnalysis splAnaly = new SpatialAnalysis();
            splAnaly.Tolerance = 0.0001;
            splAnaly.ShowBar = false;

            SPOverlayOption overlayOption = new SPOverlayOption();
            // Starts as a target overlay that keeps all info. OverlayType is overwritten later for
            // the linear and point overlays, so the parcel overlay has to run first.
            overlayOption.AttOptType = OverlayAttOptType.SPBZOVERMIDDLE;
            overlayOption.OverlayType = OverlayType.SPBZOVERTARGET;
            overlayOption.InfoOptType = OverlayInfoOptType.SPKEEPALL;
            DataBase secondDataBase = null;
            try
            {
                // thirdDLTBUrl is opened into the object named SecondSurveyGC; its database is the
                // one that receives every layer created below.
                if (!pSFeaCls_DLTB_SecondSurvey.Open(secondDLTBUrl) || !pSFeaCls_DLTB_SecondSurveyGC.Open(thirdDLTBUrl))
                {
                    ret = false;
                    return ret;
                }
                if (!CheckFldDltb2(pSFeaCls_DLTB_SecondSurvey))
                {
                    DebugTool.yDebugStrTime("停止出表！");
                    ret = false;
                    return ret;
                }
                if (!CheckFldDltb3(pSFeaCls_DLTB_SecondSurveyGC))
                {
                    DebugTool.yDebugStrTime("停止出表！");
                    ret = false;
                    return ret;
                }
                secondDataBase = pSFeaCls_DLTB_SecondSurveyGC.GDataBase;
                string strFds = "流量对比";
                // Reuses the '流量对比' feature dataset if it exists and otherwise creates it; a
                // non-positive handle after that is set to 0 before it is passed to every Create
                // call.
                int hFD = secondDataBase.XClsIsExist(XClsType.XTYPE_FDS, strFds);
                if (hFD <= 0)
                {
                    hFD = secondDataBase.CreateFds(strFds, -1);
                }
                if (hFD <= 0)
                {
                    hFD = 0;
                }
                // A 14-digit timestamp plus underscore prefixes every created class name (DltbHis,
                // DltbGx, XzdwHis and so on), so repeated runs create new classes instead of
                // clashing with earlier ones; all of them use the second-survey parcel SrID.
                string strName = DateTime.Now.ToString("yyyyMMddHHmmss_");
                int srid = pSFeaCls_DLTB_SecondSurvey.SrID;
                pSFeaCls_DLTB_HistoryGC = new SFeatureCls(secondDataBase);
                // The history layer copies the second-survey parcel fields, while DltbGx below
                // copies the third-survey fields.
                if (pSFeaCls_DLTB_HistoryGC.Create(strName + "DltbHis", GeomType.enumGeomPolygon, hFD, srid, pSFeaCls_DLTB_SecondSurvey.Fields) <= 0)
                {
                    DebugTool.yDebugStrTime("创建地类图斑历史层失败，停止出表！");
                    ret = false;
                    return ret;
                }
                if (pSFeaCls_DLTB_HistoryUpdateGC == null)
                    pSFeaCls_DLTB_HistoryUpdateGC = new SFeatureCls(secondDataBase);
                if (pSFeaCls_DLTB_HistoryUpdateGC.Create(strName + "DltbGx", GeomType.enumGeomPolygon, hFD, srid, pSFeaCls_DLTB_SecondSurveyGC.Fields) <= 0)
                {
                    DebugTool.yDebugStrTime("创建地类图斑更新层失败，停止出表！");
                    ret = false;
                    return ret;
                }
                //获取地类图斑历史过程层和更新过程层
                FormProgress.SetTipInfo("进程(1/9)：获取地类图斑历史、更新层");
                DebugTool.yDebugStrTime("获取地类图斑历史层");
                // Both calls read the same two source layers and differ only in mode: 0 fills the
                // history layer and 1 fills the update layer. A result <= 0 from either call
                // aborts the run, but only after both calls have run.
                long result4 = BridadorAnalysisFlowChange(pSFeaCls_DLTB_SecondSurvey.Handle, pSFeaCls_DLTB_SecondSurveyGC.Handle, pSFeaCls_DLTB_HistoryGC.Handle, 0, relationXmlPath);
                DebugTool.yDebugStrTime("获取地类图斑更新层");
                long result5 = BridadorAnalysisFlowChange(pSFeaCls_DLTB_SecondSurvey.Handle, pSFeaCls_DLTB_SecondSurveyGC.Handle, pSFeaCls_DLTB_HistoryUpdateGC.Handle, 1, relationXmlPath);
                DebugTool.yDebugStrTime("获取地类图斑历史更新层结束");
                FormProgress.SetCurPerc(11);

                if (result4 <= 0 || result5 <= 0)
                {
                    ret = false;
                    return ret;
                }

                //获取线地物历史过程层
                if (pSFeaCls_XZDW_SecondSurvey.Open(secondXZDWUrl))
                {
                    if (!CheckFldXzdw2(pSFeaCls_XZDW_SecondSurvey))
                    {
                        DebugTool.yDebugStrTime("停止出表！");
                        ret = false;
                        return ret;
                    }
                    pHandle_XZDW_SecondSurvey = pSFeaCls_XZDW_SecondSurvey.Handle;
                    if (pSFeaCls_XZDW_HistoryGC == null)
                        pSFeaCls_XZDW_HistoryGC = new SFeatureCls(secondDataBase);
                    if (pSFeaCls_XZDW_HistoryGC.Create(strName + "XzdwHis", GeomType.enumGeomLine, hFD, srid, pSFeaCls_XZDW_SecondSurvey.Fields) <= 0)
                    {
                        DebugTool.yDebugStrTime("创建线状地物历史层失败，停止出表！");
                        ret = false;
                        return ret;
                    }
                    pHandle_XZDW_HistoryGC = pSFeaCls_XZDW_HistoryGC.Handle;
                }

                //获取零地物历史过程层
                if (pSFeaCls_LXDW_SecondSurvey.Open(secondLXDWUrl))
                {
                    if (!CheckFldLxdw2(pSFeaCls_LXDW_SecondSurvey))
                    {
                        DebugTool.yDebugStrTime("停止出表！");
                        ret = false;
                        return ret;
                    }
                    pHandle_LXDW_SecondSurvey = pSFeaCls_LXDW_SecondSurvey.Handle;
                    if (pSFeaCls_LXDW_HistoryGC == null)
                        pSFeaCls_LXDW_HistoryGC = new SFeatureCls(secondDataBase);
                    // Point features get a point-geometry history layer with the second-survey
                    // point fields; its non-Zero handle is what turns on the point overlay stage
                    // later.
                    if (pSFeaCls_LXDW_HistoryGC.Create(strName + "LxdwHis", GeomType.enumGeomPoint, hFD, srid, pSFeaCls_LXDW_SecondSurvey.Fields) <= 0)
                    {
                        DebugTool.yDebugStrTime("创建零星地物历史层失败，停止出表！");
                        ret = false;
                        return ret;
                    }
                    pHandle_LXDW_HistoryGC = pSFeaCls_LXDW_HistoryGC.Handle;
                }
                // Runs when at least one optional layer opened, passing IntPtr.Zero for whichever
                // one is absent. The 22% progress step is reached only inside this branch.
                if (pHandle_XZDW_SecondSurvey != IntPtr.Zero || pHandle_LXDW_SecondSurvey != IntPtr.Zero)
                {
                    FormProgress.SetTipInfo("进程(2/9)：获取线物和零物历史层");
                    DebugTool.yDebugStrTime("获取线物和零物历史层");
                    Int16 result1 = BaseOperAskXzdwAndLxdwByTbAttEx(pSFeaCls_DLTB_HistoryGC.Handle, pHandle_XZDW_SecondSurvey, pHandle_LXDW_SecondSurvey, pHandle_XZDW_HistoryGC, pHandle_LXDW_HistoryGC);
                    FormProgress.SetCurPerc(22);
                }

                pSFeaCls_DLTB_UpdateGC = new SFeatureCls(secondDataBase);
                // The update process layer takes the history layer's fields, so the overlay output
                // keeps the history attribute layout.
                if (pSFeaCls_DLTB_UpdateGC.Create(strName + "DltbGxgc", GeomType.enumGeomPolygon, hFD, srid, pSFeaCls_DLTB_HistoryGC.Fields) <= 0)
                {
                    DebugTool.yDebugStrTime("创建地类图斑更新过程层失败，停止出表！");
                    ret = false;
                    return ret;
                }

                //生成地类图斑更新过程层
                FormProgress.SetTipInfo("进程(3/9)：生成地类图斑更新过程层");
                DebugTool.yDebugStrTime("生成地类图斑更新过程层");
                // Overlays the history parcels with the update parcels into DltbGxgc using the
                // initial overlay settings. The result is filtered by DelePolygon and must not be
                // empty, because every later balancing and flow step works on it.
                bool bSplit1 = splAnaly.SP_OverLay(pSFeaCls_DLTB_HistoryGC, pSFeaCls_DLTB_HistoryUpdateGC, pSFeaCls_DLTB_UpdateGC, overlayOption);
                DebugTool.yDebugStrTime("删掉面积小于0.005的图元");
                DelePolygon(pSFeaCls_DLTB_UpdateGC);

                FormProgress.SetCurPerc(33);
                if (pSFeaCls_DLTB_UpdateGC.Count <= 0)
                {
                    DebugTool.yDebugStrTime("地类图斑更新过程层为空，停止出表。");
                    ret = false;
                    return ret;
                }

                FormProgress.SetTipInfo("进程(4/9)：调平地类图斑椭球面积");
                DebugTool.yDebugStrTime("调平地类图斑更新过程层椭球面积");
                // Takes the history, update-process and update layers in that order, and must
                // follow the overlay and the empty check because it works on the freshly overlaid
                // DltbGxgc.
                long result2 = BridadorBalanceDltb(pSFeaCls_DLTB_HistoryGC.Handle, pSFeaCls_DLTB_UpdateGC.Handle, pSFeaCls_DLTB_HistoryUpdateGC.Handle);
                FormProgress.SetCurPerc(44);

                //更新过程层和线文件叠加
                if (pHandle_XZDW_HistoryGC != IntPtr.Zero)
                {
                    if (pSFeaCls_XZDW_UpdateGC == null)
                        pSFeaCls_XZDW_UpdateGC = new SFeatureCls(secondDataBase);
                    if (pSFeaCls_XZDW_UpdateGC.Create(strName + "XzdwGxgc", GeomType.enumGeomLine, hFD, srid, pSFeaCls_XZDW_HistoryGC.Fields) <= 0)
                    {
                        DebugTool.yDebugStrTime("创建线状地物更新过程层失败，停止出表！");
                        ret = false;
                        return ret;
                    }
                    FormProgress.SetTipInfo("进程(5/9)：生成线状地物更新过程层");
                    // Changing OverlayType on the shared option sets how the linear history layer
                    // is split by the update parcels; the option keeps this value until the point
                    // overlay sets its own.
                    overlayOption.OverlayType = OverlayType.SPBZLINKPOLY;
                    bool bSplit2 = splAnaly.SP_OverLay(pSFeaCls_XZDW_HistoryGC, pSFeaCls_DLTB_UpdateGC, pSFeaCls_XZDW_UpdateGC, overlayOption);
                    pHandle_XZDW_UpdateGC = pSFeaCls_XZDW_UpdateGC.Handle;
                    FormProgress.SetCurPerc(55);
                }
                if (pHandle_LXDW_HistoryGC != IntPtr.Zero)
                {
                    if (pSFeaCls_LXDW_UpdateGC == null)
                        pSFeaCls_LXDW_UpdateGC = new SFeatureCls(secondDataBase);
                    if (pSFeaCls_LXDW_UpdateGC.Create(strName + "LxdwGxgc", GeomType.enumGeomPoint, hFD, srid, pSFeaCls_LXDW_HistoryGC.Fields) <= 0)
                    {
                        DebugTool.yDebugStrTime("创建零星地物更新过程层失败，停止出表！");
                        ret = false;
                        return ret;
                    }
                    // Point features are overlaid with the update parcels using SPBZPOLYLINK; this
                    // stage, unlike the others, sets no tip and does not advance the progress bar.
                    overlayOption.OverlayType = OverlayType.SPBZPOLYLINK;
                    bool bSplit3 = splAnaly.SP_OverLay(pSFeaCls_LXDW_HistoryGC, pSFeaCls_DLTB_UpdateGC, pSFeaCls_LXDW_UpdateGC, overlayOption);
                    pHandle_LXDW_UpdateGC = pSFeaCls_LXDW_UpdateGC.Handle;
                }

                FormProgress.SetTipInfo("进程(6/9)：调平线状地物");
                DebugTool.yDebugStrTime("调平线状地物");
                // The linear stage is balanced first, then parcels get left and right zones from
                // the linear update layer, then parcel areas are recalculated from the linear and
                // point layers. All of this happens before any flow is computed.
                BridadorBalanceXzdw(pSFeaCls_XZDW_HistoryGC, pSFeaCls_XZDW_UpdateGC);
                FormProgress.SetCurPerc(66);

                FormProgress.SetTipInfo("进程(7/9)：重算土地利用面积");
                //更新更新过程层线将历史地类分左右区
                DebugTool.yDebugStrTime("获取线的左右区");
                UpdateXzdwGxgcEx(pSFeaCls_DLTB_UpdateGC, pSFeaCls_XZDW_UpdateGC);

                DebugTool.yDebugStrTime("重算地类图斑更新过程层地类面积");
                BridadorRecalDltbGxgc(pSFeaCls_DLTB_UpdateGC, pSFeaCls_XZDW_UpdateGC, pSFeaCls_LXDW_UpdateGC);
                FormProgress.SetCurPerc(77);

                FormProgress.SetTipInfo("进程(8/9)：计算流量");
                DebugTool.yDebugStrTime("计算流量");
                pOCls_NdChange = new ObjectCls(secondDataBase);
                // The flow class is a non-spatial object class built from AddNdchangeFld's fields
                // in the same feature dataset; BridadorComputeFlowChange receives it together with
                // the update layers and m_dicDlbm.
                Fields NdchangeFds = AddNdchangeFld();
                if (pOCls_NdChange.Create(strName + "ndchange", hFD, srid, NdchangeFds) <= 0)
                {
                    DebugTool.yDebugStrTime("创建流量表失败，停止出表！");
                    ret = false;
                    return ret;
                }
                BridadorComputeFlowChange(pSFeaCls_DLTB_UpdateGC, pOCls_NdChange, pSFeaCls_XZDW_UpdateGC, pSFeaCls_LXDW_UpdateGC, m_dicDlbm);
                FormProgress.SetCurPerc(88);

                FormProgress.SetTipInfo("进程(9/9)：输出表格");
                DebugTool.yDebugStrTime("输出表格");
                // Chooses the statistics routine by whether strXzflPath is blank; only the second
                // routine receives m_lstMsDlbm, and both receive the db connection that the export
                // query reads next.
                if (String.IsNullOrWhiteSpace(strXzflPath))
                {
                    StatNdChangeTblEx(pSFeaCls_DLTB_SecondSurveyGC, pOCls_NdChange, dbConnection, strEjflPath, m_dicDlbm);
                }
                else
                {
                    StatNdChangeTblEx2(pOCls_NdChange, dbConnection, m_dicDlbm, m_lstMsDlbm);
                }
                // Only BGNCLY_BALANCE_GQ_TBL is exported. When the query returns null or no rows,
                // no Excel file is written and ret stays true.
                DataTable exportTable = Bridador.BaseStat.CommApi.GetDataTable(dbConnection, String.Format("select * from BGNCLY_BALANCE_GQ_TBL"));
                if (exportTable != null && exportTable.Rows.Count > 0)
                {
                    // These settings turn off FastReport's progress window and print dialog, so
                    // the export runs without showing any UI.
                    FastReport.Report BgTableReprot = new FastReport.Report();
                    FastReport.EnvironmentSettings es = new FastReport.EnvironmentSettings();
                    es.ReportSettings.ShowProgress = false;
                    BgTableReprot.PrintSettings.ShowDialog = false;
                    try
                    {
                        BgTableReprot.Load(strSourceExcelPath);
                        // Region code and name are left blank, the write date is today's date in
                        // yyyy-MM-dd form, and areas are labelled in hectares (公顷).
                        BgTableReprot.SetParameterValue("Xzqdm", "");
                        BgTableReprot.SetParameterValue("Xzqmc", "");
                        BgTableReprot.SetParameterValue("WriteTime", System.DateTime.Now.ToString("yyyy-MM-dd"));
                        BgTableReprot.SetParameterValue("AreaUnit", "公顷");
                        // The table is renamed "table" and wrapped in a DataSet, so the report
                        // registers it under that name. Prepare then builds the pages and the
                        // Excel 2007 exporter writes them to strExcelPath.
                        exportTable.TableName = "table";
                        System.Data.DataSet DataSetSource = new DataSet();
                        DataSetSource.Tables.Add(exportTable);
                        BgTableReprot.RegisterData(DataSetSource);
                        BgTableReprot.Prepare();
                        FastReport.Export.ExportBase exFX = new Excel2007Export();
                        BgTableReprot.Export(exFX, strExcelPath);
                    }
                    catch (System.SystemException ex)
                    {
                        // A load, prepare or export error is logged and sets ret to false, but the
                        // method still reaches 99% progress and the outer finally block.
                        DebugTool.yDebugStrTime(ex.Message);
                        ret = false;
                    }
                    finally
                    {
                        BgTableReprot.Dispose();
                    }
                }
                FormProgress.SetCurPerc(99);
            #endregion
            }
            finally
            {
                // Releases everything no matter which step failed. The two parcel sources are
                // closed only if HasOpen, the other layers whenever they are non-null, and the
                // SQLite connection only while it is still open.
                overlayOption.Dispose();
                splAnaly.Dispose();
                if (pSFeaCls_DLTB_SecondSurvey.HasOpen())
                    pSFeaCls_DLTB_SecondSurvey.Close();
                if (pSFeaCls_DLTB_SecondSurveyGC.HasOpen())
                    pSFeaCls_DLTB_SecondSurveyGC.Close();
                if (pSFeaCls_DLTB_HistoryGC != null)
                    pSFeaCls_DLTB_HistoryGC.Close();
                if (pSFeaCls_DLTB_HistoryUpdateGC != null)
                    pSFeaCls_DLTB_HistoryUpdateGC.Close();
                if (pSFeaCls_DLTB_UpdateGC != null)
                    pSFeaCls_DLTB_UpdateGC.Close();
                if (pSFeaCls_XZDW_SecondSurvey != null)
                    pSFeaCls_XZDW_SecondSurvey.Close();
                if (pSFeaCls_XZDW_HistoryGC != null)
                    pSFeaCls_XZDW_HistoryGC.Close();
                if (pSFeaCls_XZDW_UpdateGC != null)
                    pSFeaCls_XZDW_UpdateGC.Close();
                if (pSFeaCls_LXDW_SecondSurvey != null)
                    pSFeaCls_LXDW_SecondSurvey.Close();
                if (pSFeaCls_LXDW_HistoryGC != null)
                    pSFeaCls_LXDW_HistoryGC.Close();
                if (pSFeaCls_LXDW_UpdateGC != null)
                    pSFeaCls_LXDW_UpdateGC.Close();
                if (pOCls_NdChange != null)
                    pOCls_NdChange.Close();
                if (!(dbConnection == null))
                {
                    if (dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                    }
                    dbConnection = null;
                }
            }
            return ret;
        }

        /// <summary>
        /// 获取灭失地类对应关系
        /// </summary>
        /// <param name="dataCls"></param>
        /// <returns></returns>
        public static bool GetDlbmRelation(ref DataCls dataCls)
        {
            // A null dataCls fails at once. Null collections are created first, so callers can
            // still read dicDlbm and lstMsDlbm after a failed path check.
            if (dataCls == null)
            {
                return false;
            }
            if (dataCls.dicDlbm == null)
            {
                dataCls.dicDlbm = new Dictionary<string, string>();
            }
            if (dataCls.lstMsDlbm == null)
            {
                dataCls.lstMsDlbm = new List<string>();
            }
            if (string.IsNullOrWhiteSpace(dataCls.strRelationXmlPath))
            {
                DebugTool.yDebugStrTime("地类编码对应关系文件路径为空！");
                return false;
            }
            if (!File.Exists(dataCls.strRelationXmlPath))
            {
                DebugTool.yDebugStrTime(string.Format("地类编码对应关系文件路径不存在！", dataCls.strRelationXmlPath));
                return false;
            }
            XmlDocument xml = new XmlDocument();
            xml.Load(dataCls.strRelationXmlPath);
            // Each Root/items/item element is one mapping, read from its secDLBM, thdDLBM and
            // thdName attributes; a missing attribute leaves that value empty.
            XmlNodeList xmlRoot = xml.SelectNodes(@"Root/items/item");
            if (xmlRoot == null)
                return false;
            string secDlbm = "";
            string thdDlbm = "";
            string thdName = "";
            foreach (XmlNode node in xmlRoot)
            {
                // Reset for each node, so a missing attribute never keeps the previous item's
                // value.
                secDlbm = "";
                thdDlbm = "";
                thdName = "";
                XmlAttribute attr = node.Attributes["secDLBM"];
                if (attr != null)
                {
                    secDlbm = attr.Value;
                }
                attr = node.Attributes["thdDLBM"];
                if (attr != null)
                {
                    thdDlbm = attr.Value;
                }
                attr = node.Attributes["thdName"];
                if (attr != null)
                {
                    thdName = attr.Value;
                }
                // Duplicates keep the first mapping: items A→B and then A→C leave A→B in the
                // dictionary.
                if (!dataCls.dicDlbm.ContainsKey(secDlbm))  //地类编码对应关系
                {
                    dataCls.dicDlbm.Add(secDlbm, thdDlbm);
                }
                // An item counts as lost land only when thdDLBM is "0000" and thdName is
                // "__灭失地类__". Such a code goes into both the dictionary and lstMsDlbm, and the
                // list holds each code once.
                if (thdDlbm == "0000" && thdName == "__灭失地类__")
                {
                    if (!dataCls.lstMsDlbm.Contains(secDlbm))
                    {
                        dataCls.lstMsDlbm.Add(secDlbm);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 添加年初数据和年末数据
        /// </summary>
        /// <param name="dataCls"></param>
        /// <returns></returns>
        public static bool AddNcNmData(DataCls dataCls)
        {
            // A null dataCls fails at once. All three paths must be set and must exist. The
            // dicDlbm passed to AddNcData comes from dataCls, so GetDlbmRelation should run on the
            // same object first to fill it.
            if (dataCls == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(dataCls.dbPath) || !File.Exists(dataCls.dbPath))
            {
                DebugTool.yDebugStrTime(string.Format("db表文件路径错误！", dataCls.dbPath));
                return false;
            }
            if (string.IsNullOrEmpty(dataCls.strEjflPath) || !File.Exists(dataCls.strEjflPath))
            {
                DebugTool.yDebugStrTime(string.Format("二调二级分类表格路径错误！", dataCls.dbPath));
                return false;
            }
            if (string.IsNullOrEmpty(dataCls.strXzflPath) || !File.Exists(dataCls.strXzflPath))
            {
                DebugTool.yDebugStrTime(string.Format("三调现状分类表格路径错误！", dataCls.dbPath));
                return false;
            }
            string strConnection = "data source=" + dataCls.dbPath;
            SQLiteConnection dbConnection = new SQLiteConnection(strConnection);
            try
            {
                // Open is guarded here, so a db that cannot be opened is logged and reported as
                // false instead of throwing.
                dbConnection.Open();
            }
            catch (SystemException ex)
            {
                DebugTool.yDebugStrTime(ex.Message);
                return false;
            }

            //添加二级分类表格数据
            if (!AddNcData(dataCls.strEjflPath, dbConnection, dataCls.dicDlbm))
            {
                DebugTool.yDebugStrTime("添加年初数据失败");
                dbConnection.Close();
                return false;
            }
            //添加三调现状分类表格数据
            if (!AddNMData(dataCls.strXzflPath, dbConnection))
            {
                DebugTool.yDebugStrTime("添加年末数据失败");
                dbConnection.Close();
                return false;
            }
            dbConnection.Close();
            return true;
        }

        /// <summary>
        /// 检验二调和三调数据包括字典配置文件
        /// </summary>
        /// <param name="dataCls"></param>
        /// <returns></returns>
        public static bool CheckDataAndFld(DataCls dataCls)
        {
            #region 检查重写
            // Only the two parcel URLs are required; the linear and point URLs are optional and
            // are checked only when non-blank.
            if (dataCls == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(dataCls.strSecondDltbUrl))
            {
                DebugTool.yDebugStrTime("缺少二调地类图斑！");
                return false;
            }
            if (string.IsNullOrWhiteSpace(dataCls.strThirdDltbUrl))
            {
                DebugTool.yDebugStrTime("缺少三调地类图斑！");
                return false;
            }
            bool bIsOk = false;
            SFeatureCls pSFeaCls_DLTB_SecondSurvey = new SFeatureCls();//二调地类图斑
            SFeatureCls pSFeaCls_XZDW_SecondSurvey = new SFeatureCls();//二调线状地物
            SFeatureCls pSFeaCls_LXDW_SecondSurvey = new SFeatureCls();//二调零星地物
            SFeatureCls pSFeaCls_DLTB_SecondSurveyGC = new SFeatureCls();        //二调地类图斑过程层
            try
            {
                // A failed open of either parcel layer is logged and falls through with bIsOk
                // still false; field-check failures below return false without an extra log line
                // here.
                if (!pSFeaCls_DLTB_SecondSurvey.Open(dataCls.strSecondDltbUrl))
                {
                    DebugTool.yDebugStrTime("二调地类图斑打开失败！");
                }
                else if (!pSFeaCls_DLTB_SecondSurveyGC.Open(dataCls.strThirdDltbUrl))
                {
                    DebugTool.yDebugStrTime("三调地类图斑打开失败！");
                }
                else
                {
                    if (!CheckFldDltb2(pSFeaCls_DLTB_SecondSurvey))
                    {
                        return bIsOk;
                    }
                    if (!CheckFldDltb3(pSFeaCls_DLTB_SecondSurveyGC))
                    {
                        return bIsOk;
                    }
                    // A non-blank optional URL must both open and pass its field check; a blank
                    // one is accepted without opening anything.
                    if (!String.IsNullOrWhiteSpace(dataCls.strSecondXzdwUrl))
                    {
                        if (pSFeaCls_XZDW_SecondSurvey.Open(dataCls.strSecondXzdwUrl))
                        {
                            if (!CheckFldXzdw2(pSFeaCls_XZDW_SecondSurvey))
                            {
                                return bIsOk;
                            }
                        }
                        else
                        {
                            return bIsOk;
                        }
                    }
                    if (!String.IsNullOrWhiteSpace(dataCls.strSecondLxdwUrl))
                    {
                        if (pSFeaCls_LXDW_SecondSurvey.Open(dataCls.strSecondLxdwUrl))
                        {
                            if (!CheckFldLxdw2(pSFeaCls_LXDW_SecondSurvey))
                            {
                                return bIsOk;
                            }
                        }
                        else
                        {
                            return bIsOk;
                        }
                    }
                    // Reached only when both parcel layers opened and every supplied optional
                    // layer passed its check.
                    bIsOk = true;
                }
            }
            finally
            {
                // Runs on every exit, including the early returns inside the try, and closes and
                // disposes all four layers whether or not they were opened.
                pSFeaCls_DLTB_SecondSurvey.Close();
                pSFeaCls_DLTB_SecondSurvey.Dispose();
                pSFeaCls_XZDW_SecondSurvey.Close();
                pSFeaCls_XZDW_SecondSurvey.Dispose();
                pSFeaCls_LXDW_SecondSurvey.Close();
                pSFeaCls_LXDW_SecondSurvey.Dispose();
                pSFeaCls_DLTB_SecondSurveyGC.Close();
                pSFeaCls_DLTB_SecondSurveyGC.Dispose();
            }
            return bIsOk;
        }

        #endregion
    }
}
