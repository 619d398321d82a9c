/*
 * Fills the 新增建设用地面积 and 占用耕地面积 fields of the 批准未建设土地 layer from an intersection with the 地类图斑
 * layer, after the user confirms. assigment shows a modal progress dialog that runs
 * AssigmentWorkingThread, then reads the RtnValle environment variable the worker leaves behind to
 * set the flow status. The worker intersects the two layers into a temporary polygon class and
 * computes ellipsoidal piece areas. It copies that class into a new SQLite file, classifies each
 * piece's area with SQL updates and sums the pieces per source feature. It writes the sums back
 * and finally drops the two helper fields it works with.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Bridador.BaseOper;
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.Analysis.SpatialAnalysis;
using System.Data.SQLite;
using System.IO;
using BridadorGeoSqlite3;
namespace Bridador.Survey
{
    /// <summary>
    /// “批准未建设土地”字段赋值
    /// </summary>
    public class Assigment_Pzwjstd_Progress
    {
        /// <summary>
        /// “批准未建设土地”字段赋值
        /// </summary>
        public static void assigment()
        {
            System.Windows.Forms.DialogResult isSure = XtraMessageBox.Show("是否提取批准未建设土地图层相关面积？", "提示", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk);
            if (isSure == System.Windows.Forms.DialogResult.OK)
            {
                Thread work = new Thread(new ThreadStart(AssigmentWorkingThread));            
                FormProgress prog = new FormProgress(string.Format("{0}图层字段赋值..", "批准未建设土地"), work);
                prog.ShowDialog();
                // RtnValle is the only channel from the worker thread back to this method; the
                // worker sets it to "0" on entry and to "1" only after every step succeeds, so
                // anything other than "1" is recorded as a failure.
                string retsValueTmp = System.Environment.GetEnvironmentVariable("RtnValle");
                if (retsValueTmp == "1")
                {
                    XtraMessageBox.Show("图层字段已更新完毕！");
                    FlowOper.SetCurFlowStatus(FlowOper.Success);
                }
                else
                {
                    FlowOper.SetCurFlowStatus(FlowOper.Fail);
                }
            }
        }

        /// <summary>
        /// 进度运行线程
        /// </summary>
        private static void AssigmentWorkingThread()
        {
            // Reset first so that each early return below, including those inside the try block,
            // leaves a failure result for assigment.
            Environment.SetEnvironmentVariable("RtnValle", "0");
            Map pGeoMap = BaseGlobalOper.bridadorGetCurMap(null);
            if (pGeoMap == null)
            {
                // Returning here and at the two layer checks below skips the finally block,
                // because the try has not been entered yet.
                return;
            }
            SFeatureCls pSfcls = BaseMapOper.bridadorMapGetsfcls(pGeoMap, "批准未建设土地", true);
            SFeatureCls pTBSfcls = BaseMapOper.bridadorMapGetsfcls(pGeoMap, "地类图斑", true);
            if (pSfcls == null || pSfcls.Count == 0)
            {
                XtraMessageBox.Show(string.Format("未找到{0}图层数据", "批准未建设土地"));
                return;
            }
            if (pTBSfcls == null || pTBSfcls.Count == 0)
            {
                XtraMessageBox.Show(string.Format("未找到{0}图层数据", "地类图斑"));
                return;
            }
            // DLTBJSYDMJ and DLTBGDMJ are helper fields on 批准未建设土地, added here so the overlay
            // carries them into every piece; the finally block removes them again.
            string dltbjsydmjFld = "DLTBJSYDMJ";
            string dltbgdmjFld = "DLTBGDMJ";
            SpatialAnalysis pSpatialAnalysis = null;
            SFeatureCls pSfclsTmp = null;
            SQLiteConnection sQLiteConnection = null;
            DataBase pTempDB = DataBase.OpenTempDB();
            // A fresh GUID as the layer name keeps the temporary overlay class from clashing with
            // any class already in the temp database.
            string strLayerTmp = System.Guid.NewGuid().ToString();
            
            try
            {
                FormProgress.SetCurPerc(5);
                Environment.SetEnvironmentVariable("ThreadStatus", "进行图层叠加分析..");
                DebugTool.yDebugStrTime("开始叠加分析..");
                //图层
                Fields psFds = pSfcls.Fields;

                DebugTool.yDebugStrTime("添加DLTBJSYDMJ..");
                if (psFds.GetItem(dltbjsydmjFld) == null)
                {
                    psFds.AppendField(new Field
                    {
                        FieldName = dltbjsydmjFld,
                        FieldType = MapGIS.GeoObjects.Att.FieldType.Double,
                        FieldLength = 15,
                        PointLength = 6,
                        MskLength = 15,
                    });
                }
                DebugTool.yDebugStrTime("添加DLTBGDMJ..");
                if (psFds.GetItem(dltbgdmjFld) == null)
                {
                    psFds.AppendField(new Field
                    {
                        FieldName = dltbgdmjFld,
                        FieldType = MapGIS.GeoObjects.Att.FieldType.Double,
                        FieldLength = 15,
                        PointLength = 6,
                        MskLength = 15,
                    });
                }
                DebugTool.yDebugStrTime("辅助字段已添加..");
                // Assigning the modified field collection back applies the two appended fields to
                // the layer's schema.
                pSfcls.Fields = psFds;

                pSfclsTmp = new SFeatureCls(pTempDB);
                DebugTool.yDebugStrTime("创建目标图层..");
                // Create returns a positive value on success; any other value is handled as a
                // failed spatial analysis.
                int nInitFcls = pSfclsTmp.Create(strLayerTmp, GeomType.enumGeomTypePolygon, 0, 0, null);
                if (nInitFcls > 0)
                {
                    //空间分析
                    try
                    {
                        DebugTool.yDebugStrTime("调用SP_OverLay函数..");
                        DebugTool.yDebugStrTime(string.Format("sfcls0:{0} Count:{1}", pTBSfcls.ClsName, pTBSfcls.Count));
                        DebugTool.yDebugStrTime(string.Format("sfcls1:{0} Count:{1}", pSfcls.ClsName, pSfcls.Count));
                        DebugTool.yDebugStrTime(string.Format("sfclsdest:{0} Count:{1}", pSfclsTmp.ClsName, pSfclsTmp.Count));

                        SPOverlayOption pOverlayOption = new SPOverlayOption();
                        // Intersect with attributes appended, so each output piece holds fields of
                        // both inputs: the 地类图斑 land-use fields and the 批准未建设土地 fields, including
                        // the helper fields.
                        pOverlayOption.AttOptType = OverlayAttOptType.eAPPENDSAVE;
                        pOverlayOption.OverlayType = OverlayType.eINTERSECT;
                        pOverlayOption.MultiFeatureOpr = false;

                        pSpatialAnalysis = new SpatialAnalysis();
                        pSpatialAnalysis.ShowBar = false;
                        // 地类图斑 is passed first and 批准未建设土地 second; the SQL later groups by
                        // GIS_FID_Class2 and matches that value to 批准未建设土地 record IDs.
                        bool bDone = pSpatialAnalysis.SP_OverLay(pTBSfcls, pSfcls, pSfclsTmp, pOverlayOption);
                        if (!bDone)
                        {
                            XtraMessageBox.Show("空间分析失败！");
                            return;
                        }
                        DebugTool.yDebugStrTime("调用SP_OverLay函数完成..");
                    }
                    catch (Exception ex)
                    {
                        XtraMessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    XtraMessageBox.Show("空间分析失败！");
                    return;
                }

                FormProgress.SetCurPerc(55);
                Environment.SetEnvironmentVariable("ThreadStatus", "进行椭球面积计算..");
                QueryDef pQueryDef = new QueryDef();
                // The same update cursor definition is reused later for the write-back to pSfcls.
                pQueryDef.CursorType = SetCursorType.Update | SetCursorType.NoRecycling | SetCursorType.Dynamic;
                RecordSet pRecordSet = pSfclsTmp.Select(pQueryDef);
                if (pRecordSet != null && pRecordSet.Count > 0)
                {
                    pSfclsTmp.BeginBatch(BatchType.enumBatchUpdate);
                    pRecordSet.MoveFirst();
                    for (; !pRecordSet.IsEOF; pRecordSet.MoveNext())
                    {
                        Record pRecord = pRecordSet.Att;
                        // Seeds 图斑面积 on each intersected piece with the value of mpArea, inside a
                        // batch update of the temporary class.
                        pRecord.set_FldVal("图斑面积", pRecord.GetFldToStr("mpArea"));
                        pSfclsTmp.UpdateAtt(pRecordSet.CurrentID, pRecord);
                    }
                    pSfclsTmp.EndBatch();
                }
                // Recomputes 图斑面积 as an ellipsoidal area for every piece, since the filter "1=1"
                // selects all records.
                CPlusOper.BridadorCalcEllipseArea(pSfclsTmp.Handle, "1=1", "图斑面积", 2);
                /////////////////////////////////////////////////////////////////////////////////////////////////图形完毕，开始赋值
                Environment.SetEnvironmentVariable("ThreadStatus", "进行面积提取、分类");
                string strDbPath = string.Format("{0}\\SQLiteHelpful", BaseOperate.GetMainConfigPath());
                if (!Directory.Exists(strDbPath))
                {
                    Directory.CreateDirectory(strDbPath);
                }
                // The cache database is named after the current time to the second, under the
                // SQLiteHelpful folder of the main configuration path.
                string strDbFile = string.Format("{0}\\{1}.db", strDbPath, DateTime.Now.ToString("yyyyMMddHHmmss"));
                SQLiteConnection.CreateFile(strDbFile);
                if (!File.Exists(strDbFile))
                {
                    XtraMessageBox.Show("创建缓存文件失败！");
                    return;
                }
                string strPath = string.Format("Data Source={0};Version=3;", strDbFile);
                sQLiteConnection = new SQLiteConnection(strPath);
                sQLiteConnection.Open();
                GeoSqlite3Ex geoSqlite3 = new GeoSqlite3Ex(sQLiteConnection);
                // Copies the temporary overlay class into the SQLite file as a table named
                // 批准未建设土地, which every SQL statement below targets.
                if (!geoSqlite3.ToGeoSqlite4(pSfclsTmp, "批准未建设土地", null, null, false, true))
                {
                    XtraMessageBox.Show("生成缓存文件失败！");
                    return;
                }
                FormProgress.SetCurPerc(75);
                Environment.SetEnvironmentVariable("ThreadStatus", "正在计算图斑面积..");

                List<string> execCommand = new List<string>();
                // Both helper columns start at zero so that pieces matching neither code rule add
                // nothing to the sums.
                execCommand.Add(string.Format("update {0} set {1}=0", "批准未建设土地", dltbjsydmjFld));
                execCommand.Add(string.Format("update {0} set {1}=0", "批准未建设土地", dltbgdmjFld));
                // Net land-use area per piece; for example 图斑面积 100 and 扣除地类系数 0.1 give 图斑地类面积 100
                // × (1 − 0.1) = 90.
                execCommand.Add(string.Format("update {0} set {1}={2}*(1-{3})", "批准未建设土地", "图斑地类面积", "图斑面积", "扣除地类系数"));
                // Pieces whose 地类编码 is in this list count their net area as construction land.
                execCommand.Add(string.Format("update {0} set {1}={2} where {3} in ('08H2A','05','06H1','0602','0603','0701','0702','08H1','08H2','0809','0810','09','1001','1002','1003','1004','1005','1007','1008','1009','1109','1201')",
                    "批准未建设土地", dltbjsydmjFld, "图斑地类面积", "地类编码"));

                // Pieces whose 地类编码 starts with '01' count their net area in DLTBGDMJ, the source
                // of 占用耕地面积.
                execCommand.Add(string.Format("update {0} set {1}={2} where {3} like '01%'", "批准未建设土地", dltbgdmjFld, "图斑地类面积", "地类编码"));
                foreach (string execCommandTmp in execCommand)
                {
                    DebugTool.yDebugStr(execCommandTmp);
                    SQLiteCommand sqlCmd = new SQLiteCommand(sQLiteConnection);
                    sqlCmd.CommandText = execCommandTmp;
                    sqlCmd.ExecuteNonQuery();
                }

                SQLiteCommand sqlCmdSelect = new SQLiteCommand(sQLiteConnection);
                // One row per 批准未建设土地 feature: 新增建设用地面积 is the column 图斑面积0 minus the summed
                // construction area of its pieces, and 占用耕地面积 is the summed DLTBGDMJ. For example
                // 图斑面积0 300 with construction pieces of 90 and 60 gives 300 − 150 = 150.
                sqlCmdSelect.CommandText = string.Format("select ({0}0-sum({1})) as {2}, sum({3}) as {4}, GIS_FID_Class2 as GISOID from {5}" +
                    " group by GIS_FID_Class2", "图斑面积", dltbjsydmjFld, "新增建设用地面积", dltbgdmjFld,
                    "占用耕地面积", "批准未建设土地");

                DebugTool.yDebugStr(sqlCmdSelect.CommandText);
                SQLiteDataAdapter sqlAdpter = new SQLiteDataAdapter(sqlCmdSelect);
                DataTable dataTable = new DataTable();
                sqlAdpter.Fill(dataTable);

                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // Maps each feature ID to its row index; GROUP BY yields at most one row per
                    // ID, so Add does not meet a duplicate key.
                    Dictionary<long, int> pDic = new Dictionary<long, int>();
                    int nRows = dataTable.Rows.Count;
                    for (int i = 0; i < nRows; i++)
                    {
                        // GISOID is read through its string form so that the stored numeric type
                        // does not matter.
                        long lkeyTmp = long.Parse(string.Format("{0}", dataTable.Rows[i]["GISOID"]));
                        pDic.Add(lkeyTmp, i);
                    }
                    pRecordSet = pSfcls.Select(pQueryDef);
                    if (pRecordSet != null && pRecordSet.Count > 0)
                    {
                        pSfcls.BeginBatch(BatchType.enumBatchUpdate);
                        pRecordSet.MoveFirst();
                        while (!pRecordSet.IsEOF)
                        {
                            Record pRecord = pRecordSet.Att;
                            int nDicIndex = 0;
                            // Features without a row, having no overlay pieces, keep their current
                            // values and are skipped.
                            if (!pDic.ContainsKey(pRecordSet.CurrentID))
                            {
                                pRecordSet.MoveNext();
                                continue;
                            }
                            nDicIndex = pDic[pRecordSet.CurrentID];
                            // Only these two fields are written back; all other attributes of the
                            // record stay as read from the cursor.
                            pRecord.set_FldVal("新增建设用地面积", dataTable.Rows[nDicIndex]["新增建设用地面积"]);
                            pRecord.set_FldVal("占用耕地面积", dataTable.Rows[nDicIndex]["占用耕地面积"]);
                            pSfcls.UpdateAtt(pRecordSet.CurrentID, pRecord);
                            pRecordSet.MoveNext();
                        }
                        pSfcls.EndBatch();
                    }
                }
                FormProgress.SetCurPerc(100);
                // Success is reported only here, after the write-back batch has ended.
                Environment.SetEnvironmentVariable("RtnValle", "1");
            }
            catch (System.Exception ex)
            {
                // Any exception leaves RtnValle at "0", so assigment records a failure.
                XtraMessageBox.Show(ex.Message);
                return;
            }
            finally
            {
                // Removes DLTBJSYDMJ and DLTBGDMJ from 批准未建设土地 whenever they are present, whether
                // they were added by this run or existed before it.
                Fields psFds = pSfcls.Fields;
                if (psFds.GetItem(dltbjsydmjFld) != null)
                {
                    psFds.DeleteField(dltbjsydmjFld);
                }
                if (psFds.GetItem(dltbgdmjFld) != null)
                {
                    psFds.DeleteField(dltbgdmjFld);
                }
                pSfcls.Fields = psFds;
                if (pSpatialAnalysis != null)
                {
                    pSpatialAnalysis.Dispose();
                }
                if (sQLiteConnection != null)
                {
                    // The SQLite cache file is closed but stays on disk.
                    sQLiteConnection.Close();
                }
                //关闭表
                if (pSfclsTmp != null && pSfclsTmp.HasOpen())
                {
                    // The overlay class has to be closed before FreeTempDB releases the temporary
                    // database that holds it.
                    pSfclsTmp.Close();
                }
                //清除临时图层
                DataBase.FreeTempDB(pTempDB);
            }
        }
    }
}
