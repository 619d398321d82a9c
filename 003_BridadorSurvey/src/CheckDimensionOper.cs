/*
 * Finds line and polygon features whose geometry is three-dimensional and replaces them with
 * two-dimensional copies. CheckAll3Dimension and CheckActive3Dimension first make sure the current
 * map has suitable layers, then show FrmCheckDimension and pass the DimensionPara list it returns
 * to Repair3Dimension. That method runs Repair3DimensionThread on a worker thread behind a modal
 * FormProgress. The thread and the caller share no objects: they talk through the process
 * environment variables "ThreadStatus" (step text) and "Repair3Dimension" (names of layers where
 * nothing was repaired). For each feature class, the repair appends a 2D copy of each chosen
 * feature in one insert batch, then deletes the originals whose copy was appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseOper;
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public class CheckDimensionOper
    {
        /// <summary>
        /// One layer's repair job: the layer, the OIDs of its features to rewrite, and the
        /// dimension they were checked for. The repair thread reads only MpLyr and LstOids.
        /// </summary>
        public class DimensionPara
        {
            public MapLayer MpLyr { get; set; }
            public List<long> LstOids { get; set; }
            public GeometryDimension Dimension { get; set; }
        }

        /// <summary>
        /// Returns the arc and polygon layers of the current map, in the order
        /// bridadorMapGetAllLayer gives them. It fills LstMpLyrName in step, so index i in both
        /// lists refers to the same layer. A missing map or layer list yields two empty lists, not
        /// null.
        /// </summary>
        public static List<MapLayer> bridadorMapGetLinRegMapLayer(out List<string> LstMpLyrName,bool IsActive=false)
        {
            LstMpLyrName = new List<string>();
            List<MapLayer> lstMapLyr = new List<MapLayer>();
            MapGIS.GeoMap.Map pCurMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap();
            if (pCurMap == null)
            {
                return lstMapLyr;
            }
            List<MapLayer> lstLayerInfo = new List<MapLayer>();
            Bridador.BaseGisOper.BaseMapOper.bridadorMapGetAllLayer(pCurMap, ref lstLayerInfo);
            if (lstLayerInfo == null)
            {
                return lstMapLyr;
            }
            foreach (MapLayer Lyr in lstLayerInfo)
            {
                if (Lyr.GeometryType == GeomType.arc ||
                    Lyr.GeometryType == GeomType.polygon)
                {
                    // With IsActive false, layers in any state pass; with true, only layers whose
                    // State is Active are kept.
                    if (IsActive&&(Lyr.State != LayerState.Active))
                    {
                        continue;
                    }
                    string strLyrName = Lyr.Name;
                    // Blank names become empty strings, so the name list still has one entry per
                    // layer and stays aligned with lstMapLyr.
                    if (string.IsNullOrWhiteSpace(strLyrName))
                    {
                        strLyrName = "";
                    }
                    LstMpLyrName.Add(strLyrName);
                    lstMapLyr.Add(Lyr);
                }
            }
            return lstMapLyr;
        }


        /// <summary>
        /// Stops with a message if there is no map or no line or polygon layer. Otherwise it opens
        /// FrmCheckDimension for dimension3 and, on OK, repairs whatever the form put in
        /// lstDimensionPara.
        /// </summary>
        public static void CheckAll3Dimension(string strCaption, string strCategory, string strClassName)
        {
            MapGIS.GeoMap.Map pCurMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap();
            if (pCurMap == null)
            {
                if (pCurMap == null)
                {
                    XtraMessageBox.Show("获取地图失败！");
                    return;
                }
            }

            List<string> lstMapLyrName = new List<string>();
            // The returned layers only decide whether to go on; the form is built from its own
            // constructor arguments.
            List<MapLayer> lstMapLyr = bridadorMapGetLinRegMapLayer(out lstMapLyrName,false);

            if (lstMapLyr == null || lstMapLyr.Count <= 0)
            {
                XtraMessageBox.Show("当前地图中不存在线图层和区图层！");
                return;
            }
            FrmCheckDimension frmUI = new FrmCheckDimension(false, GeometryDimension.dimension3);
            frmUI.InitFunctionInfo(strCaption, strCategory, strClassName);
            if (frmUI.ShowDialog() == DialogResult.OK)
            {
                Repair3Dimension(frmUI.lstDimensionPara);
            }
        }

        /// <summary>
        /// Same flow as CheckAll3Dimension, but the layer test keeps only active layers and the
        /// form is created with true as its first argument.
        /// </summary>
        public static void CheckActive3Dimension(string strCaption, string strCategory, string strClassName)
        {
            MapGIS.GeoMap.Map pCurMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap();
            if (pCurMap == null)
            {
                if (pCurMap == null)
                {
                    XtraMessageBox.Show("获取地图失败！");
                    return;
                }
            }

            List<string> lstMapLyrName = new List<string>();
            List<MapLayer> lstMapLyr = bridadorMapGetLinRegMapLayer(out lstMapLyrName, true);

            if (lstMapLyr == null || lstMapLyr.Count <= 0)
            {
                XtraMessageBox.Show("当前地图中无激活的线图层和区图层！");
                return;
            }
            FrmCheckDimension frmUI = new FrmCheckDimension(true, GeometryDimension.dimension3);
            frmUI.InitFunctionInfo(strCaption, strCategory, strClassName);
            if (frmUI.ShowDialog() == DialogResult.OK)
            {
                Repair3Dimension(frmUI.lstDimensionPara);
            }
        }

        /// <summary>
        /// Runs CheckDimensionSingle on each layer and maps the layer's index in lstMapLyr to the
        /// OIDs whose geometry has dimension diem. Layers with no match get no key, so keys can
        /// have gaps. For example, with three layers where only the second has matches, the result
        /// holds only key 1. With IsThread true, the layer being checked is published in
        /// ThreadStatus for another thread to read.
        /// </summary>
        public static Dictionary<int, List<long>> CheckDimension(List<MapLayer> lstMapLyr, GeometryDimension diem = GeometryDimension.dimension3, bool IsThread = true)
        {
            Dictionary<int, List<long>> dctInfo = new Dictionary<int, List<long>>();
            if (lstMapLyr == null || lstMapLyr.Count <= 0)
            {
                return dctInfo;
            }
            List<long> lstOids = null;
            int iLyrCnt = lstMapLyr.Count;
            MapLayer mpLyr = null;
            for (int i = 0; i < iLyrCnt; i++)
            {
                mpLyr = lstMapLyr[i];
                if (IsThread && mpLyr != null && !string.IsNullOrWhiteSpace(mpLyr.Name))
                {
                    Environment.SetEnvironmentVariable("ThreadStatus", "正在进行检查" + mpLyr.Name + "...");
                }
                lstOids = CheckDimensionSingle(mpLyr, diem);
                if (lstOids == null || lstOids.Count <= 0)
                {
                    continue;
                }
                // Each loop index is used once, so Add cannot hit a duplicate key.
                dctInfo.Add(i, lstOids);
            }
            return dctInfo;
        }

        /// <summary>
        /// Reads every record of a point, line or polygon layer through a read-only cursor and
        /// returns the OIDs whose geometry Dimension equals diem. Any of these returns an empty
        /// list: a null layer, another geometry type, data that is not a non-empty SFeatureCls, or
        /// a failed select.
        /// </summary>
        public static List<long> CheckDimensionSingle(MapLayer mpLyr, GeometryDimension diem = GeometryDimension.dimension3)
        {
            List<long> lstOids = new List<long>();
            if (mpLyr == null ||
                (mpLyr.GeometryType != GeomType.point &&
                mpLyr.GeometryType != GeomType.arc &&
                mpLyr.GeometryType != GeomType.polygon))
            {
                return lstOids;
            }
            SFeatureCls sfcls = mpLyr.GetData() as SFeatureCls;
            if (sfcls == null || sfcls.Count <= 0)
            {
                DebugTool.yDebugStrTime(string.Format("[{0}]中数据为空！", mpLyr.Name));
                return lstOids;
            }
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.PerfectReadOnly;
            RecordSet recordSet = sfcls.Select(queryDef);
            if (recordSet == null)
            {
                queryDef.Dispose();
                DebugTool.yDebugStrTime(string.Format("获取[{0}]中数据失败！", mpLyr.Name));
                return lstOids;
            }
            IGeometry pGeo = null;
            for (recordSet.MoveFirst(); recordSet.IsBOF == false && recordSet.IsEOF == false; recordSet.MoveNext())
            {
                pGeo = recordSet.Geometry;
                // Records without geometry are never reported.
                if (pGeo != null && pGeo.Dimension == diem)
                {
                    lstOids.Add(recordSet.CurrentID);
                }
            }
            queryDef.Dispose();
            recordSet.Detach();
            recordSet.Dispose();
            return lstOids;
        }

        /// <summary>
        /// Success or failure is read back from the Repair3Dimension variable, not from a return
        /// value. An empty value means no processed layer reported zero repairs; otherwise the
        /// value holds the names of the layers that did.
        /// </summary>
        public static void Repair3Dimension(List<DimensionPara> lstPara)
        {
            if (lstPara == null || lstPara.Count <= 0)
            {
                return;
            }
            System.Threading.Thread pThread = new System.Threading.Thread(Repair3DimensionThread);
           
            FormProgress BridadorProgressForm = new FormProgress(string.Format("正在修复三维数据"), pThread, lstPara);
            // Cleared before the dialog is shown so that names left by an earlier run in this
            // process are not reported again; the thread only appends to it.
            Environment.SetEnvironmentVariable("Repair3Dimension", "");
            BridadorProgressForm.ShowDialog();
            string strRes = Environment.GetEnvironmentVariable("Repair3Dimension");
            if (string.IsNullOrWhiteSpace(strRes))
            {
                XtraMessageBox.Show("修复成功！");
            }
            else
            {
                XtraMessageBox.Show("修复失败：" + strRes + "！");
            }
        }

        /// <summary>
        /// Thread body. Entries without a layer, a feature class or OIDs are skipped. The repair
        /// count of each layer is logged, and a layer where nothing was repaired is added to the
        /// "Repair3Dimension" variable, which the caller shows as the failure.
        /// </summary>
        static void Repair3DimensionThread(object para)
        {
            List<DimensionPara> lstPara = para as List<DimensionPara>;
            if (lstPara == null || lstPara.Count <= 0)
            {
                return;
            }
            SFeatureCls sfcls = null;
            foreach (DimensionPara pLyr in lstPara)
            {
                if (pLyr == null || pLyr.MpLyr == null || pLyr.LstOids == null || pLyr.LstOids.Count <= 0)
                {
                    continue;
                }
                // A layer whose data is not an SFeatureCls is skipped without a message, so it
                // never appears in the failure text.
                sfcls = pLyr.MpLyr.GetData() as SFeatureCls;
                if (sfcls == null)
                {
                    continue;
                }
                string strMpLyrName = pLyr.MpLyr.Name;
                if (string.IsNullOrWhiteSpace(strMpLyrName))
                {
                    // Falls back to the class name so that the log and the failure text can still
                    // name the layer.
                    strMpLyrName = sfcls.ClsName;
                }
                string strTxt = string.Format("正在修复" + strMpLyrName + "，请稍候...");
                Environment.SetEnvironmentVariable("ThreadStatus", strTxt);
                Bridador.BaseOper.DebugTool.yDebugStrTime(strTxt);
                long iRepairCnt = Repair3Dimension(sfcls, pLyr.LstOids);
                // Zero covers several cases: an empty class, a failed select, a failed batch begin
                // or end, and a class where no listed OID held a line or polygon geometry.
                if (iRepairCnt <= 0)
                {
                    string strErr = Environment.GetEnvironmentVariable("Repair3Dimension");
                    // Names are joined with a full-width comma. If layers A and B both fail, the
                    // value becomes "A" and then "A，B".
                    Environment.SetEnvironmentVariable("Repair3Dimension", (string.IsNullOrEmpty(strErr) ? "" : strErr + "，") + strMpLyrName);
                }
                strTxt = string.Format("成功修复{0}个！", iRepairCnt);
                Bridador.BaseOper.DebugTool.yDebugStrTime(strTxt);
            }
        }

        /// <summary>
        /// 修复检查出来的线数据和区数据中的三维坐标的问题
        /// </summary>
        public static long Repair3Dimension(SFeatureCls sfcls, List<long> lstOids = null)
        {
            // Each chosen feature is rebuilt with X and Y only. The copy is appended with the same
            // Att and Info inside one insert batch. The original is deleted only after the batch
            // has ended successfully, so each repaired feature ends up with the new OID that
            // Append returned. A null lstOids means every record is processed. The result counts
            // handled records of a supported type, including those whose Append failed.
            long lRes = 0;
            if (sfcls == null || sfcls.Count <= 0)
            {
                return 0;
            }
            DebugTool.yDebugStrTime("Repair3Dimension...");
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.PerfectReadOnly;
            RecordSet recordSet = sfcls.Select(queryDef);
            if (recordSet == null || recordSet.Count <= 0)
            {
                queryDef.Dispose();
                DebugTool.yDebugStrTime("获取数据失败！");
                return 0;
            }
            IGeometry pGeo = null;
            // OIDs of originals whose copy was appended. Deleting them waits until after EndBatch,
            // so no original is removed when the batch fails.
            List<long> lstOidsDel = new List<long>();
            long lAddOID = 0;
            if (!sfcls.BeginBatch(BatchType.Insert))
            {
                queryDef.Dispose();
                DebugTool.yDebugStrTime("开启批量更新失败！");
                return 0;
            }
            // The loop also stops as soon as a move returns false, not only on BOF or EOF.
            for (bool bMove = recordSet.MoveFirst(); bMove && !recordSet.IsBOF && !recordSet.IsEOF; bMove = recordSet.MoveNext())
            {
                // With a list given, only listed OIDs are touched; each lookup scans the list.
                if (lstOids != null)
                {
                    if (!lstOids.Contains(recordSet.CurrentID))
                    {
                        continue;
                    }
                }
                lAddOID = 0;
                pGeo = recordSet.Geometry;
                //看IGeometry的派生类型,如果是区、如果是多区、如果是线
                if (pGeo is GeoPolygon)
                {
                    // Each ring is read as Dots3D and copied point by point into a new Dots that
                    // keeps only X and Y, so the Z values are dropped. Each ring becomes one
                    // GeoVarLine inside its own GeoLines and is appended to the new polygon in its
                    // stored order.
                    GeoPolygon pPolygon = pGeo as GeoPolygon;
                    if (pPolygon == null)
                    {
                        continue;
                    }
                    GeoPolygon pPolygonTemp = new GeoPolygon();
                    foreach (Dots3D pDots3D in pPolygon.Dots)
                    {
                        Dots pDotsNew = new Dots();
                        for (int i = 0; i < pDots3D.Count; i++)
                        {
                            Dot pDot = new Dot();
                            pDot.X = Convert.ToDouble(pDots3D.GetItem(i).X);
                            pDot.Y = Convert.ToDouble(pDots3D.GetItem(i).Y);
                            pDotsNew.Append(pDot);
                            pDot.Dispose();
                        }
                        GeoLines pLines = new GeoLines();
                        GeoVarLine pLine = new GeoVarLine(pDotsNew);
                        pLines.Append(pLine);
                        pPolygonTemp.Append(pLines);
                        pLines.Dispose();
                        pLine.Dispose();
                        pDotsNew.Dispose();
                    }
                    // The copy carries the original's attributes and Info. Only a positive new OID
                    // queues the original for deletion, so when the append fails the 3D feature
                    // stays as it was.
                    lAddOID = sfcls.Append(pPolygonTemp, recordSet.Att, recordSet.Info);
                    if (lAddOID > 0)
                    {
                        lstOidsDel.Add(recordSet.CurrentID);
                    }
                    else
                    {
                        DebugTool.yDebugStrTime(string.Format("为OID为[{0}]的记录更新数据失败！", recordSet.CurrentID));
                    }
                    pPolygonTemp.Dispose();
                }
                else if (pGeo is GeoPolygons)
                {
                    // A multi-polygon gets the same ring-by-ring copy for each member polygon, and
                    // the members are appended to a new GeoPolygons in their stored order.
                    GeoPolygons pPolygons = pGeo as GeoPolygons;
                    if (pPolygons == null)
                    {
                        continue;
                    }
                    GeoPolygons pPolygonsTemp = new GeoPolygons();
                    for (int iPolygon = 0; iPolygon < pPolygons.Count; iPolygon++)
                    {
                        GeoPolygon pPolygon = pPolygons[iPolygon];
                        GeoPolygon pPolygonTemp = new GeoPolygon();
                        foreach (Dots3D pDots3D in pPolygon.Dots)
                        {
                            Dots pDotsNew = new Dots();
                            for (int i = 0; i < pDots3D.Count; i++)
                            {
                                Dot pDot = new Dot();
                                pDot.X = Convert.ToDouble(pDots3D.GetItem(i).X);
                                pDot.Y = Convert.ToDouble(pDots3D.GetItem(i).Y);
                                pDotsNew.Append(pDot);
                                pDot.Dispose();
                            }
                            GeoLines pLines = new GeoLines();
                            GeoVarLine pLine = new GeoVarLine(pDotsNew);
                            pLines.Append(pLine);
                            pPolygonTemp.Append(pLines);
                            pLines.Dispose();
                            pLine.Dispose();
                            pDotsNew.Dispose();
                        }
                        pPolygonsTemp.Append(pPolygonTemp);
                        pPolygonTemp.Dispose();
                    }
                    lAddOID = sfcls.Append(pPolygonsTemp, recordSet.Att, recordSet.Info);
                    if (lAddOID > 0)
                    {
                        lstOidsDel.Add(recordSet.CurrentID);
                    }
                    else
                    {
                        DebugTool.yDebugStrTime(string.Format("为OID为[{0}]的记录更新数据失败！", recordSet.CurrentID));
                    }
                    pPolygonsTemp.Dispose();
                }
                else if (pGeo is GeoLines)
                {
                    // Multi-line: each member is cast to GeoVarLine and replaced by a line built
                    // from its Get2Dots result.
                    GeoLines pLines = pGeo as GeoLines;
                    if (pLines == null)
                    {
                        continue;
                    }
                    GeoLines pLinesTemp = new GeoLines();
                    int iCount = pLines.Count;
                    for (int i = 0; i < iCount; i++)
                    {
                        GeoVarLine pLine = pLines[i] as GeoVarLine;
                        GeoVarLine pLineTemp = new GeoVarLine(pLine.Get2Dots());
                        pLinesTemp.Append(pLineTemp);
                        pLineTemp.Dispose();
                    }
                    lAddOID = sfcls.Append(pLinesTemp, recordSet.Att, recordSet.Info);
                    if (lAddOID > 0)
                    {
                        lstOidsDel.Add(recordSet.CurrentID);
                    }
                    else
                    {
                        DebugTool.yDebugStrTime(string.Format("为OID为[{0}]的记录更新数据失败！", recordSet.CurrentID));
                    }
                    pLinesTemp.Dispose();
                }
                else if (pGeo is GeoVarLine)
                {
                    GeoVarLine pLine = pGeo as GeoVarLine;
                    if (pLine == null)
                    {
                        continue;
                    }
                    // Single line: the copy is built from Get2Dots, the same way as the members of
                    // a multi-line.
                    GeoVarLine pLineTemp = new GeoVarLine(pLine.Get2Dots());
                    lAddOID = sfcls.Append(pLineTemp, recordSet.Att, recordSet.Info);
                    if (lAddOID > 0)
                    {
                        lstOidsDel.Add(recordSet.CurrentID);
                    }
                    else
                    {
                        DebugTool.yDebugStrTime(string.Format("为OID为[{0}]的记录更新数据失败！", recordSet.CurrentID));
                    }
                    pLineTemp.Dispose();
                }
                else
                {
                    // Any other geometry type is skipped and not counted in lRes.
                    continue;
                }
                // Counted once a branch has run, whether or not its Append succeeded.
                lRes++;
            }
            // The batch is closed before the cursor is released and before any delete. It must
            // succeed, or the method returns 0 and no original is deleted.
            bool bFlag = sfcls.EndBatch();
            queryDef.Dispose();
            recordSet.Detach();
            recordSet.Dispose();
            if (!bFlag)
            {
                DebugTool.yDebugStrTime("批量更新数据失败！");
                return 0;
            }

            // Deletes run outside the batch, one per OID. A failed delete is only logged and does
            // not change the returned count.
            foreach (long iOid in lstOidsDel)
            {
                if (!sfcls.Delete(iOid))
                {
                    DebugTool.yDebugStrTime(string.Format("删除OID为[{0}]的记录失败！", iOid));
                }
            }
            return lRes;
        }
    }
}
