/*
 * Builds boundary line layers from polygon layers in the current MapGIS map and fills in their
 * attributes, driven by a checklist grid. The constructor looks up polygon and line layers by name
 * and adds one grid row for each pair it finds. The OK button hands that table and a worker thread
 * running ThreadFunc to a FormProgress dialog. ThreadFunc walks the checked rows: for land-use and
 * administrative boundaries it can clear the line layer, turn polygon rings into lines, split them
 * where they cross (ArcToLin, AutoClipArc), and then set line types from the polygons found on
 * each side. The worker and the dialog share the layer fields and the ThreadStatus process
 * environment variable, which carries the final message back to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.Analysis.SpatialAnalysis;

using Bridador.ToolOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.BaseGisOper;
using Bridador.BaseStat;
using Bridador.GisOper;

using Bridador.MGBaseSurvey;
using Bridador.Subject;

namespace Bridador.Survey
{
    public partial class FrmPickLinAndSetAtt : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Builds the checklist table and binds it to the grid before touching the map, so the grid
        /// always has a source, even an empty one. It then resolves the layers once and keeps them
        /// in fields, and the worker thread uses those fields later.
        /// </summary>
        public FrmPickLinAndSetAtt()
        {
            InitializeComponent();

            // Column order matters: the select-all and invert buttons address column 0 by index,
            // so "是否执行" must stay first.
            m_dtItems = new System.Data.DataTable();
            m_dtItems.Columns.Add("是否执行", typeof(bool));
            m_dtItems.Columns.Add("线图层名称", typeof(string));
            m_dtItems.Columns.Add("是否清空线图层", typeof(bool));
            m_dtItems.Columns.Add("是否提取线图形", typeof(bool));
            m_dtItems.Columns.Add("是否属性赋值", typeof(bool));

            this.gridControl_LyrList.DataSource = m_dtItems;

            // 是否已经打开了地图文档
            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap(null);
            // With no map open, the method returns after the message box. The table stays bound
            // but empty, every layer field stays null, and the OK button then runs the worker over
            // zero rows.
            if (curMap == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前地图文档为空!");
                return;
            }

            // Each polygon layer is paired with the line layer looked up below. A pair is offered
            // in the grid only when both are found.
            sfDltb = BaseMapOper.bridadorMapGetsfcls(curMap, "地类图斑", true);
            sfXzq = BaseMapOper.bridadorMapGetsfcls(curMap, "行政区", true);
            sfDjq = BaseMapOper.bridadorMapGetsfcls(curMap, "地籍区", true);
            sfDjzq = BaseMapOper.bridadorMapGetsfcls(curMap, "地籍子区", true);

            // The parcel layer comes from BridadorQsztSubject rather than from a lookup by name.
            // Only the administrative-boundary step receives it.
            sfZd = BridadorQsztSubject.GetCurZdSfcls();

            sfDljx = BaseMapOper.bridadorMapGetsfcls(curMap, "地类界线", true);
            sfXzqjx = BaseMapOper.bridadorMapGetsfcls(curMap, "行政区界线", true);
            sfDjqjx = BaseMapOper.bridadorMapGetsfcls(curMap, "地籍区界线", true);
            sfDjzqjx = BaseMapOper.bridadorMapGetsfcls(curMap, "地籍子区界线", true);

            // Default row: run it, do not clear the line layer first, extract geometry, and assign
            // attributes. When either layer of the pair is missing, no row is added and the gap is
            // only written to the debug log, so the user sees fewer rows and no message.
            if (sfDltb != null && sfDljx != null)
            {
                DataRow objRow = m_dtItems.NewRow();
                objRow["是否执行"] = true;
                objRow["线图层名称"] = "地类界线";
                objRow["是否清空线图层"] = false;
                objRow["是否提取线图形"] = true;
                objRow["是否属性赋值"] = true;
                m_dtItems.Rows.Add(objRow);
            }
            else
            {
                DebugTool.yDebugStr(string.Format("无法完成提取地类界线，可能缺少:{0}、{1}", "地类图斑", "地类界线"));
            }
            if (sfXzq != null && sfXzqjx != null)
            {
                DataRow objRow = m_dtItems.NewRow();
                objRow["是否执行"] = true;
                objRow["线图层名称"] = "行政区界线";
                objRow["是否清空线图层"] = false;
                objRow["是否提取线图形"] = true;
                objRow["是否属性赋值"] = true;
                m_dtItems.Rows.Add(objRow);
            }
            else
            {
                DebugTool.yDebugStr(string.Format("无法完成提取行政区界线，可能缺少:{0}、{1}", "行政区", "行政区界线"));
            }
            if (sfDjq != null && sfDjqjx != null)
            {
                DataRow objRow = m_dtItems.NewRow();
                objRow["是否执行"] = true;
                objRow["线图层名称"] = "地籍区界线";
                objRow["是否清空线图层"] = false;
                objRow["是否提取线图形"] = true;
                objRow["是否属性赋值"] = true;
                m_dtItems.Rows.Add(objRow);
            }
            else
            {
                DebugTool.yDebugStr(string.Format("无法完成提取地籍区界线，可能缺少:{0}、{1}", "地籍区", "地籍区界线"));
            }
            if (sfDjzq != null && sfDjzqjx != null)
            {
                DataRow objRow = m_dtItems.NewRow();
                objRow["是否执行"] = true;
                objRow["线图层名称"] = "地籍子区界线";
                objRow["是否清空线图层"] = false;
                objRow["是否提取线图形"] = true;
                objRow["是否属性赋值"] = true;
                m_dtItems.Rows.Add(objRow);
            }
            else
            {
                DebugTool.yDebugStr(string.Format("无法完成提取地籍子区界线，可能缺少:{0}、{1}", "地籍子区", "地籍子区界线"));
            }
        }

        /// <summary>
        /// Data source of the grid and argument handed to FormProgress. Each row holds a run flag,
        /// a line-layer name that ThreadFunc matches by exact string, and three option flags.
        /// </summary>
        private System.Data.DataTable m_dtItems = null;

        /// <summary>
        /// Polygon source layers, looked up in the constructor. Each may be null when the map lacks
        /// that layer.
        /// </summary>
        private SFeatureCls sfDltb = null;
        private SFeatureCls sfXzq = null;
        private SFeatureCls sfDjq = null;
        private SFeatureCls sfDjzq = null;
        private SFeatureCls sfZd = null;

        /// <summary>
        /// Target line layers. Clear, append and attribute updates write into these.
        /// </summary>
        private SFeatureCls sfDljx = null;     // 地类界线
        private SFeatureCls sfXzqjx = null;    // 行政区界线
        private SFeatureCls sfDjqjx = null;    // 地籍区界线
        private SFeatureCls sfDjzqjx = null;    // 地籍子区界线

        #region GUI 
        #region GUI Event
        /// <summary>
        /// Ticks the run flag of every row. The other option columns are left as they are.
        /// </summary>
        private void Btn_SelAll_Click(object sender, EventArgs e)
        {
            if (m_dtItems == null) return;

            foreach (System.Data.DataRow row in m_dtItems.Rows)
            {
                row[0] = true;
            }
        }

        /// <summary>
        /// Flips the run flag of each row. Convert.ToBoolean reads the boxed bool stored in the
        /// typed column.
        /// </summary>
        private void Btn_FanXuan_Click(object sender, EventArgs e)
        {
            if (m_dtItems == null) return;

            foreach (System.Data.DataRow row in m_dtItems.Rows)
            {
                row[0] = !Convert.ToBoolean(row[0]);
            }
        }

        private void Btn_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Runs the extraction modally, then closes the form with OK whatever the outcome. The
        /// message box shows the ThreadStatus text: "正在进行提取..." is set before the dialog opens, and
        /// ThreadFunc replaces it with "提取完毕！" only when it reaches its end. If the worker stops
        /// early, the pre-set text is what gets shown.
        /// </summary>
        private void Btn_OK_Click(object sender, EventArgs e)
        {
            // The thread is created here but not started here. It is passed to FormProgress
            // together with m_dtItems, and ThreadFunc expects its argument to be a DataTable.
            System.Threading.Thread thdProgress = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ThreadFunc));
            FormProgress frmProgress = new FormProgress("提取界线", thdProgress, m_dtItems);

            // A process-level environment variable serves as the status channel between the worker
            // thread and this UI thread after the dialog closes.
            System.Environment.SetEnvironmentVariable("ThreadStatus", "正在进行提取...");
            frmProgress.ShowDialog();

            string strStatus = "";
            strStatus = System.Environment.GetEnvironmentVariable("ThreadStatus");
            DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("{0}", strStatus), "提示",
                MessageBoxButtons.OK, MessageBoxIcon.Information);

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
        #endregion

        /// <summary>
        /// Worker body. It returns at once if the argument is not a DataTable. Rows are handled in
        /// table order, so with all four rows present the land-use lines are finished before the
        /// administrative ones.
        /// </summary>
        internal void ThreadFunc(object obj)
        {
            System.Data.DataTable dtItems = obj as System.Data.DataTable;
            if (dtItems == null) return;

            foreach (System.Data.DataRow row in dtItems.Rows)
            {
                // The direct (bool) casts rely on the typed bool columns, which the constructor
                // always fills for every row it adds.
                if (!(bool)row["是否执行"]) continue;
                // The layer name is compared exactly. A row whose name matches none of the four
                // strings is passed over without any effect.
                if (string.Compare(row["线图层名称"].ToString(), "地类界线") == 0)
                {
                    if ((bool)row["是否清空线图层"])
                    {
                        // Clearing happens before extraction, so a checked clear flag followed by
                        // extraction rebuilds the line layer from scratch. Without it, ArcToLin
                        // appends to whatever lines are already there.
                        if (sfDljx.Clear()) BaseOper.DebugTool.yDebugStr("地类界线清空成功");
                        else BaseOper.DebugTool.yDebugStr("地类界线清空失败");
                    }
                    DebugTool.yDebugStrTime("PickUpDljx 开始。");
                    // The Boolean result of PickUpDljx is not checked. A failed extraction step
                    // still lets the loop go on to the next row.
                    PickUpDljx(sfDltb, sfDljx, (bool)row["是否提取线图形"], (bool)row["是否属性赋值"]);
                    DebugTool.yDebugStrTime("PickUpDljx 结束。");
                }
                if (string.Compare(row["线图层名称"].ToString(), "行政区界线") == 0)
                {
                    if ((bool)row["是否清空线图层"])
                    {
                        if (sfXzqjx.Clear()) BaseOper.DebugTool.yDebugStr("行政区界线清空成功");
                        else BaseOper.DebugTool.yDebugStr("行政区界线清空失败");
                    }
                    // Administrative boundaries also take the parcel layer sfZd;
                    // BridadorXzjxAttEva accepts it but fills the nature field from a constant.
                    PickUpXzjx(sfXzq, sfZd, sfXzqjx, (bool)row["是否提取线图形"], (bool)row["是否属性赋值"]);
                }
                // For the cadastral-district rows, only the clear option is acted on here. The
                // extract and assign flags of these rows are not read.
                if (string.Compare(row["线图层名称"].ToString(), "地籍区界线") == 0)
                {
                    if ((bool)row["是否清空线图层"])
                    {
                        if (sfDjqjx.Clear()) BaseOper.DebugTool.yDebugStr("地籍区界线清空成功");
                        else BaseOper.DebugTool.yDebugStr("地籍区界线清空失败");
                    }
                }
                if (string.Compare(row["线图层名称"].ToString(), "地籍子区界线") == 0)
                {
                    if ((bool)row["是否清空线图层"])
                    {
                        if (sfDjzqjx.Clear()) BaseOper.DebugTool.yDebugStr("地籍子区界线清空成功");
                        else BaseOper.DebugTool.yDebugStr("地籍子区界线清空失败");
                    }
                }
            }

            // Reached only when the loop finishes. The UI thread reads this text after the
            // progress dialog closes.
            System.Environment.SetEnvironmentVariable("ThreadStatus", "提取完毕！");
        }
        #endregion GUI

        #region LGT 工具界面
        /************************************************
         地类界线提取与属性赋值先地类图斑提取地类界线，然后是地类界线属性赋值
         ************************************************/
        private bool PickUpDljx(SFeatureCls sfclsDltb, SFeatureCls sfclsDljx, bool bPickUp, bool bDljxAtt)
        {

            DebugTool.yDebugStrTime("提取地类界线开始... ");

            // Extraction first writes one line per polygon ring, then splits lines where they
            // meet. Attribute assignment depends on that split, because it gives each line one
            // left and one right polygon.
            if (bPickUp)
            {
                // Either step failing stops the whole method before attribute assignment, and the
                // method returns false.
                if (!ArcToLin(sfclsDltb, sfclsDljx)) return false;
                if (!AutoClipArc(sfclsDljx)) return false;
            }

            if (bDljxAtt)
            {
                // Attribute assignment is skipped when the water land-use code list is missing or
                // empty; BridadorDljxAttEva reads the same list again itself.
                string strDlbm = GetSyDlbm();
                if (!string.IsNullOrEmpty(strDlbm))
                {
                    BridadorDljxAttEva(sfclsDltb, sfclsDljx);
                }
            }

            DebugTool.yDebugStrTime("提取地类界线结束... ");

            return true;
        }

        //区转线
        private bool ArcToLin(SFeatureCls sfclsReg, SFeatureCls sfclsLin)
        {
            // Copies every ring of every polygon in the region layer into the line layer as a new
            // line feature. Nothing is written unless the source is a region layer, the target is
            // a line layer and the source has at least one record.
            DebugTool.yDebugStrTime("区转线开始... ");

            if (sfclsReg == null || sfclsLin == null) return false;

            MapGIS.GeoObjects.Att.Fields fld = sfclsLin.Fields;
            // The state-id field positions are looked up on the target line layer. The same Record
            // is reused for every appended feature, so both values are set again before each
            // Append.
            int iFromStateid = BaseFldOper.bridadorGetFieldNo(fld, "from_stateid", false);
            int iToStateid = BaseFldOper.bridadorGetFieldNo(fld, "to_stateid", false);
            MapGIS.GeoObjects.Att.Record att = new Record();
            att.Fields = fld;

            MapGIS.GeoObjects.GeomType Type1 = MapGIS.GeoObjects.GeomType.Unknown;
            MapGIS.GeoObjects.GeomType Type2 = MapGIS.GeoObjects.GeomType.Unknown;

            Type1 = sfclsReg.GeomType;
            Type2 = sfclsLin.GeomType;
            if (Type1 != MapGIS.GeoObjects.GeomType.Reg ||
                Type2 != MapGIS.GeoObjects.GeomType.Lin) return false;

            long lOid = 0;
            IGeometry sGeo = null;
            MapGIS.GeoDataBase.QueryDef query = new MapGIS.GeoDataBase.QueryDef();
            // A read-only, client-side cursor, because the polygons are only read here.
            query.CursorType = MapGIS.GeoDataBase.SetCursorType.Dynamic |
                    MapGIS.GeoDataBase.SetCursorType.ClientSide |
                    MapGIS.GeoDataBase.SetCursorType.ReadOnly;
            var recordSet = sfclsReg.Select(query);
            if (recordSet == null || recordSet.Count <= 0)
            {
                query.Dispose();
                return false;
            }
            // Appends are grouped in one batch that is closed after the loop. Every Append below
            // must happen between BeginBatch and EndBatch.
            sfclsLin.BeginBatch(BatchType.Append);
            // Iteration stops when MoveNext returns false or the cursor reports BOF or EOF.
            // Records with a non-positive ID are skipped.
            for (bool notEnd = recordSet.MoveFirst(); notEnd && !recordSet.IsBOF && !recordSet.IsEOF; notEnd = recordSet.MoveNext())
            {
                lOid = recordSet.CurrentID;
                if (lOid <= 0) continue;
                sGeo = recordSet.Geometry;
                if (sGeo is MapGIS.GeoObjects.Geometry.GeoPolygon)
                {
                    MapGIS.GeoObjects.Geometry.GeoPolygon pPolygon = sGeo as MapGIS.GeoObjects.Geometry.GeoPolygon;
                    // CircleNum is the number of rings. A polygon with an outer ring and one hole
                    // gives two line features.
                    int cirNum = pPolygon.CircleNum;
                    for (int i = 0; i < cirNum; i++)
                    {
                        using (MapGIS.GeoObjects.Geometry.GeoLines pLines = pPolygon.Get(i))
                        {
                            // A ring made of one line is appended as that single IGeoLine. A ring
                            // made of several lines is appended as the whole GeoLines collection,
                            // which gives one multi-part feature.
                            if (pLines.Count == 1)
                            {
                                MapGIS.GeoObjects.Geometry.IGeoLine pLine = pLines[0];
                                att.SetFldFromStr(iFromStateid, "0");
                                att.SetFldFromStr(iToStateid, "100000000");
                                sfclsLin.Append((IGeometry)pLine, att, (GeomInfo)null);
                                if (pLine is IDisposable) (pLine as IDisposable).Dispose();
                            }
                            else
                            {
                                att.SetFldFromStr(iFromStateid, "0");
                                att.SetFldFromStr(iToStateid, "100000000");
                                sfclsLin.Append(pLines, att, (GeomInfo)null);
                            }
                        }
                    }
                }
                else if (sGeo is MapGIS.GeoObjects.Geometry.GeoPolygons)
                {
                    MapGIS.GeoObjects.Geometry.GeoPolygons pPolygons = sGeo as MapGIS.GeoObjects.Geometry.GeoPolygons;
                    int iCount = pPolygons.Count;
                    for (int i = 0; i < iCount; i++)
                    {
                        MapGIS.GeoObjects.Geometry.GeoPolygon pPolygon = pPolygons[i];
                        int cirNum = pPolygon.CircleNum;
                        for (int j = 0; j < cirNum; j++)
                        {
                            using (MapGIS.GeoObjects.Geometry.GeoLines pLines = pPolygon.Get(j))
                            {
                                if (pLines.Count == 1)
                                {
                                    MapGIS.GeoObjects.Geometry.IGeoLine pLine = pLines[0];
                                    att.SetFldFromStr(iFromStateid, "0");
                                    att.SetFldFromStr(iToStateid, "100000000");
                                    sfclsLin.Append((IGeometry)pLine, att, (GeomInfo)null);
                                    if (pLine is IDisposable) (pLine as IDisposable).Dispose();
                                }
                                else
                                {
                                    att.SetFldFromStr(iFromStateid, "0");
                                    att.SetFldFromStr(iToStateid, "100000000");
                                    sfclsLin.Append(pLines, att, (GeomInfo)null);
                                }
                            }
                        }
                    }
                }
            }
            // Closes the append batch before the cursor and query are released.
            sfclsLin.EndBatch();
            query.Dispose();
            recordSet.Detach();
            recordSet.Dispose();
            DebugTool.yDebugStrTime("区转线结束... ");

            return true;
        }

        //自动剪断线
        private bool AutoClipArc(SFeatureCls sfclsLin, double dEdp = 0.0001)
        {
            DebugTool.yDebugStrTime("自动剪断线开始... ");

            if (sfclsLin == null) return false;

            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis objTool = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            objTool.Tolerance = dEdp;
            objTool.ShowBar = false;

            MapGIS.GeoObjects.Geometry.ObjectIDs PolyIDs0 = null;
            MapGIS.GeoObjects.Geometry.ObjectIDs LinkIDs0 = null;
            // ClipArc is called with no second layer, so it works on this layer alone. The
            // returned ID lists are not used here.
            bool bResult = objTool.ClipArc(sfclsLin, null, out PolyIDs0, out LinkIDs0);
            objTool.Dispose();

            if (bResult)
            {
                // The layer's defaults are recalculated by URL only after a successful split.
                BaseToolOper.bridadorClsRecalcDefaultByURL(sfclsLin.URL, false);
                DebugTool.yDebugStrTime("自动剪断线结束... ");
            }
            else DebugTool.yDebugStrTime("自动剪断线失败... ");

            return bResult;
        }

        /********************************************************
         获取线物的左右区属性，遍历地类图斑，执行完存储在Dictionary里
         ********************************************************/
        private bool BridadorGetLinLR(SFeatureCls sfclsDltb, Dictionary<long, List<XwLR>> dicLR,
            out Dictionary<long, XwLRRegAtt> dicXwLRegAtt, out Dictionary<long, XwLRRegAtt> dicXwRRegAtt)
        {
            dicXwLRegAtt = new Dictionary<long, XwLRRegAtt>();
            dicXwRRegAtt = new Dictionary<long, XwLRRegAtt>();

            if (dicLR == null || sfclsDltb == null) return false;

            XwLRRegAtt regAttL = new XwLRRegAtt();
            XwLRRegAtt regAttR = new XwLRRegAtt();

            int iZLDWDM = BaseFldOper.bridadorGetFieldNo(sfclsDltb.Fields, "座落单位代码", false);
            int iQSDWDM = BaseFldOper.bridadorGetFieldNo(sfclsDltb.Fields, "权属单位代码", false);
            int iDLBM = BaseFldOper.bridadorGetFieldNo(sfclsDltb.Fields, "地类编码", false);

            // All three land-use patch fields must exist. Without them, nothing is collected and
            // the method returns false.
            if (iZLDWDM < 0 || iQSDWDM < 0 || iDLBM < 0) return false;

            DebugTool.yDebugStrTime("获取线物左右区开始  Select... ");
            MapGIS.GeoDataBase.QueryDef query = new MapGIS.GeoDataBase.QueryDef();
            query.CursorType = MapGIS.GeoDataBase.SetCursorType.Dynamic |
                MapGIS.GeoDataBase.SetCursorType.ClientSide | MapGIS.GeoDataBase.SetCursorType.ReadOnly;
            MapGIS.GeoDataBase.RecordSet recordSet = sfclsDltb.Select(query);
            if (recordSet == null || recordSet.Count <= 0)
            {
                query.Dispose();
                return false;
            }

            long lOk = 0;
            long lOid = 0;
            string strZldw = "";
            string strQsdw = "";
            string strDlbm = "";
            IGeometry pGeo = null;
            GeoPolygon pPolygon = null;
            Record sAtt = null;
            // One reusable Dot3D with Z fixed at 0 holds each sample point before it is wrapped in
            // a GeoPoint for the containment test.
            Dot3D pDot = new Dot3D();
            pDot.Z = 0.0f;

            DebugTool.yDebugStrTime("获取线物左右区开始  MoveFirst... ");
            // 遍历图斑
            for (bool notEnd = recordSet.MoveFirst(); notEnd && !recordSet.IsBOF && !recordSet.IsEOF; notEnd = recordSet.MoveNext())
            {
                lOid = recordSet.CurrentID;
                if (lOid <= 0) continue;

                pGeo = recordSet.Geometry;
                if (pGeo == null) continue;

                // For a multi-polygon only the first member polygon is kept, so a sample point
                // lying in any other member is not matched to this patch.
                if (pGeo is GeoPolygon)
                {
                    pPolygon = pGeo as GeoPolygon;
                }
                else if (pGeo is GeoPolygons)
                {
                    GeoPolygons pPolygons = pGeo as GeoPolygons;
                    if (pPolygons == null || pPolygons.Count == 0) continue;
                    pPolygon = pPolygons[0];
                }

                if (pPolygon == null) continue;

                sAtt = recordSet.Att;
                strZldw = sAtt.GetFldToStr(iZLDWDM);
                strQsdw = sAtt.GetFldToStr(iQSDWDM);
                strDlbm = sAtt.GetFldToStr(iDLBM);

                // Patches with no candidate lines are skipped after their attributes have been
                // read.
                if (!dicLR.ContainsKey(lOid)) continue;

                List<XwLR> lstLR = dicLR[lOid];
                if (lstLR == null) continue;

                int iCount = lstLR.Count;
                for (int i = 0; i < iCount; i++)
                {
                    XwLR sLR = lstLR[i];

                    Dot pDotL = sLR.dotL;
                    Dot pDotR = sLR.dotR;

                    // 保存左右区
                    long lLOid = sLR.lOid;
                    // The first patch that contains a line's left point claims that side. Later
                    // patches are not tested for a line ID already in the dictionary. lOk counts
                    // containment tests, not matches; for example, a line tested against three
                    // patches before a hit adds three.
                    if (!dicXwLRegAtt.ContainsKey(lLOid))
                    {
                        lOk++;
                        pDot.X = pDotL.X;
                        pDot.Y = pDotL.Y;
                        GeoPoint pPoint = new GeoPoint(pDot);

                        // A line side whose point lies in no patch gets no entry. GetJxlxAndTlmc
                        // then treats that side as missing.
                        if (pPolygon.Contains(pPoint))
                        {
                            regAttL.strRegZl = strZldw;
                            regAttL.strRegQs = strQsdw;
                            regAttL.strDlbm = strDlbm;
                            dicXwLRegAtt.Add(lLOid, regAttL);
                        }

                        pPoint.Dispose();
                    }

                    // The right side is handled the same way as the left and independently of it.
                    // A line can end up with a left entry, a right entry, both, or neither.
                    if (!dicXwRRegAtt.ContainsKey(lLOid))
                    {
                        lOk++;
                        pDot.X = pDotR.X;
                        pDot.Y = pDotR.Y;
                        GeoPoint pPoint = new GeoPoint(pDot);

                        if (pPolygon.Contains(pPoint))
                        {
                            regAttR.strRegZl = strZldw;
                            regAttR.strRegQs = strQsdw;
                            regAttR.strDlbm = strDlbm;
                            dicXwRRegAtt.Add(lLOid, regAttR);
                        }

                        pPoint.Dispose();
                    }
                }
            }
            DebugTool.yDebugStrTime("获取线物左右区开始  MoveEnd... ");

            // Only the query and record set are disposed. The GeoPoint objects were disposed one
            // by one inside the loop.
            query.Dispose();
            recordSet.Dispose();
            DebugTool.yDebugStrTime(string.Format("获取线物左右区结束，遍历次数共：{0} ... ", lOk));
            DebugTool.yDebugStrTime(string.Format("获取线物左区结束，共：{0} ... ", dicXwLRegAtt.Count));
            DebugTool.yDebugStrTime(string.Format("获取线物右区结束，共：{0} ... ", dicXwRRegAtt.Count));

            return true;
        }

        /************************************************
        地类界线属性赋值先地类图斑提取地类界线，然后是地类界线属性赋值
        ************************************************/
        private bool BridadorDljxAttEva(SFeatureCls sfclsDltb, SFeatureCls sfclsDljx,
            bool bIsXiaoZu = true, bool bQuanshu = true, string strQueFilter = "")
        {
            if (sfclsDltb == null || sfclsDljx == null) return false;

            // The water land-use codes come as one '|'-joined string; for example "A|B" becomes
            // the array {"A","B"}. A null or empty list stops assignment altogether.
            string strDLBM = GetSyDlbm();
            if (string.IsNullOrEmpty(strDLBM)) return false;

            string[] pArrDLBM = strDLBM.Split('|');
            if (pArrDLBM == null) return false;

            MapGIS.GeoObjects.Att.Fields dljxFields = sfclsDljx.Fields;
            if (dljxFields == null) return false;
            int iJXMCIndex = dljxFields.IndexOf("图例名称");
            int iDLJXLX = dljxFields.IndexOf("地类界线类型");

            // If the legend-name field is missing, it is added as a 40-character text field and
            // written back to the layer. Its position is then read again from the updated field
            // list.
            if (iJXMCIndex < 0)
            {
                Field objField = new Field();
                objField.PtFlag = false;
                objField.FieldType = MapGIS.GeoObjects.Att.FieldType.chartype;
                objField.Editable = 1;
                objField.MskLength = 40;
                objField.FieldName = "图例名称";
                dljxFields.AppendField(objField);
                sfclsDljx.Fields = dljxFields;
                iJXMCIndex = BaseFldOper.bridadorGetFieldNo(dljxFields, "图例名称", false);
            }
            // The boundary-type field is never created here. Without it the method logs and
            // returns false, even after the legend field has been added.
            if (iDLJXLX < 0 || iJXMCIndex < 0)
            {
                DebugTool.yDebugStrTime("地类界线缺少字段图例名称或者地类界线类型，属性赋值失败！ ");
                return false;
            }
            MapGIS.GeoObjects.Att.Fields dltbFields = sfclsDltb.Fields;
            if (dltbFields == null) return false;
            int iZLDWDM = dltbFields.IndexOf("座落单位代码");
            int iQSDWDM = dltbFields.IndexOf("权属单位代码");
            int iDLBM = dltbFields.IndexOf("地类编码");
            if (iZLDWDM < 0 || iQSDWDM < 0 || iDLBM < 0)
            {
                DebugTool.yDebugStrTime("地类图斑缺少相应字段，属性赋值失败！ ");
                return false;
            }

            // Candidate left and right points per patch come from BaseSurveyOper. They are then
            // resolved against actual patch polygons by BridadorGetLinLR.
            Dictionary<long, List<XwLR>> dicLR = BaseSurveyOper.BridadorGetLinMaybeLR(sfclsDltb, sfclsDljx, strQueFilter);
            Dictionary<long, XwLRRegAtt> dicXwLRegAtt = null;
            Dictionary<long, XwLRRegAtt> dicXwRRegAtt = null;
            if (dicLR == null) return false;
            if (!BridadorGetLinLR(sfclsDltb, dicLR, out dicXwLRegAtt, out dicXwRRegAtt)) return false;

            DebugTool.yDebugStrTime("地类界线属性赋值开始... ");
            MapGIS.GeoDataBase.QueryDef query = new MapGIS.GeoDataBase.QueryDef();
            // This cursor is opened with update rights. The attribute writes themselves go through
            // the UpdateBuffer below.
            query.CursorType = MapGIS.GeoDataBase.SetCursorType.Dynamic |
                MapGIS.GeoDataBase.SetCursorType.ClientSide |
                MapGIS.GeoDataBase.SetCursorType.WithUpdate;

            query.Filter = strQueFilter;
            MapGIS.GeoDataBase.RecordSet recordSet = sfclsDljx.Select(query);
            if (recordSet == null || recordSet.Count <= 0)
            {
                query.Dispose();
                return false;
            }

            long lOid = 0;

            // The order of field indices sets the order of values in each AddRow call: objArray[0]
            // is the boundary type and objArray[1] the legend name.
            short[] sTypeArr = { (short)iDLJXLX, (short)iJXMCIndex };
            MapGIS.GeoDataBase.UpdateBuffer buff = sfclsDljx.BatUpdateAtt(sTypeArr);
            if (buff == null) return false;

            object objJxlx = null;
            object objTlmc = null;
            object[] objArray = new object[2];

            // 遍历线
            for (bool notEnd = recordSet.MoveFirst(); notEnd && !recordSet.IsBOF && !recordSet.IsEOF; notEnd = recordSet.MoveNext())
            {
                lOid = recordSet.CurrentID;
                if (lOid <= 0) continue;

                // Lines for which no type can be worked out keep their current attributes, because
                // no row is added to the buffer for them.
                if (!GetJxlxAndTlmc(lOid, dicXwLRegAtt, dicXwRRegAtt, pArrDLBM, ref objJxlx, ref objTlmc, bIsXiaoZu, bQuanshu))
                    continue;

                objArray[0] = objJxlx;
                objArray[1] = objTlmc;

                buff.AddRow((long)lOid, objArray);
            }

            // FlushBuff writes the collected rows to the layer. Its result is not used, so the
            // method returns true once the loop has run.
            buff.FlushBuff();
            buff.Dispose();

            CommonOprClass.ReleaseRecordSet(recordSet);

            DebugTool.yDebugStrTime("地类界线属性赋值结束... ");

            return true;
        }

        /************************************************
         地类界线类型赋值
        ************************************************/
        private bool GetJxlxAndTlmc(long lOid, Dictionary<long, XwLRRegAtt> dicXwLRegAtt, Dictionary<long, XwLRRegAtt> dicXwRRegAtt,
            string[] arrDlbm, ref object objJxlx, ref object objTlmc, bool bIsXiaoZu = true, bool bQuanshu = true)
        {
            if (lOid <= 0 || dicXwLRegAtt == null || dicXwRRegAtt == null ||
                arrDlbm == null) return false;

            long lL = 0;
            long lR = 0;

            XwLRRegAtt regAttL = new XwLRRegAtt();
            XwLRRegAtt regAttR = new XwLRRegAtt();

            if (dicXwLRegAtt.ContainsKey(lOid))
            {
                lL = 1;
                regAttL = dicXwLRegAtt[lOid];
            }

            if (dicXwRRegAtt.ContainsKey(lOid))
            {
                lR = 1;
                regAttR = dicXwRRegAtt[lOid];
            }

            // When one side is known and the other is not, the line is treated as an outer
            // boundary: type "2", legend "县、区、县级市界".
            if (lL <= 0 && lR <= 0) return false;
            else if (lL <= 0 || lR <= 0)
            {
                objJxlx = "2";
                objTlmc = "县、区、县级市界";
                return true;
            }

            // 左右区块，计算图例类型，通过权属单位与座落单位之间的关系
            string strRegZlL = regAttL.strRegZl;
            string strRegQsL = regAttL.strRegQs;
            string strRegZlR = regAttR.strRegZl;
            string strRegQsR = regAttR.strRegQs;

            bool bIsNotSame = false;
            // When the owner codes differ, the location-code variables are overwritten with the
            // owner codes, so the length comparisons below run on owner codes. When the owner
            // codes match, a difference in location code alone still marks the sides as different.
            if (bQuanshu)// 根据权属单位代码进行判断
            {
                if (strRegQsL != strRegQsR)
                {
                    bIsNotSame = true;
                    strRegZlL = strRegQsL;
                    strRegZlR = strRegQsR;
                }
                else
                {
                    if (strRegZlL != strRegZlR)
                    {
                        bIsNotSame = true;
                    }
                }
            }
            else    // 根据座落单位进行判断
            {
                if (strRegZlL != strRegZlR)
                {
                    bIsNotSame = true;
                }
            }

            if (bIsNotSame)
            {
                // Example: the two codes give different length-12 values from GetStrByLen but
                // equal length-9 values, so the result is "2"/"村界". If the length-9 values also
                // differ, the result is "2"/"乡、镇、街道界".
                string strCZL = BaseSurveyOper.GetStrByLen(strRegZlL, 12);
                string strCZR = BaseSurveyOper.GetStrByLen(strRegZlR, 12);
                if (strCZL != strCZR)
                {
                    objJxlx = "2";
                    string strZZL = BaseSurveyOper.GetStrByLen(strRegZlL, 9);
                    string strZZR = BaseSurveyOper.GetStrByLen(strRegZlR, 9);
                    if (strZZL != strZZR)
                    {
                        objTlmc = "乡、镇、街道界";
                    }
                    else
                    {
                        objTlmc = "村界";
                    }
                    return true;
                }
                // The codes differ but agree at length 12. With bIsXiaoZu this becomes
                // "2"/"村民小组界". Without it, the line falls through to the water and land-use
                // checks.
                if (bIsXiaoZu)   // 当需要进行小组的划分时
                {
                    objJxlx = "2";
                    objTlmc = "村民小组界";
                    return true;
                }
            }

            // 左右区有一个为水域地类的，赋值为水域边界
            string strDlbm = "";
            // Linear search of the water code list. If the loop ends with index equal to count,
            // the left code is not in the list. Either side matching makes the line "4"/"水域边界",
            // and the left side is checked first.
            if (lL > 0)
            {
                strDlbm = regAttL.strDlbm;
                int count = arrDlbm.Length;
                int index = 0;
                for (index = 0; index < count; index++)
                {
                    if (arrDlbm[index] == strDlbm) break;
                }
                if (index != count)
                {
                    objJxlx = "4";
                    objTlmc = "水域边界";
                    return true;
                }
            }
            if (lR > 0)
            {
                strDlbm = regAttR.strDlbm;
                int count = arrDlbm.Length;
                int index = 0;
                for (index = 0; index < count; index++)
                {
                    if (arrDlbm[index] == strDlbm) break;
                }
                if (index != count)
                {
                    objJxlx = "4";
                    objTlmc = "水域边界";
                    return true;
                }
            }

            // Both sides are known, in the same unit or not split, and neither is water.
            objJxlx = "9";
            objTlmc = "地类界";
            return true;
        }

        /************************************************
         获取水域边界的地类编码
        ************************************************/
        private string GetSyDlbm()
        {
            string strRetDlbm = "";
            string strCfgFile = BaseCfgOper.BridadorGetSubMainDirPath() + "\\地类界线赋值水域边界线.xml";
            if (!File.Exists(strCfgFile))
            {
                DebugTool.yDebugStrTime(string.Format("配置文件不存在：{0}", strCfgFile));
                return null;
            }

            XmlDocument xmlDoc = new XmlDocument();
            // With a null resolver, loading does not fetch external DTDs or entities that the file
            // refers to.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(strCfgFile);
            }
            catch
            {
                return null;
            }
            XmlNode parentnode = xmlDoc.SelectSingleNode(string.Format("GisMap/Type[@tName='{0}']", "水域边界"));
            if (parentnode == null)
            {   // 没有对应的类型
                return null;
            }
            else
            {
                XmlNodeList nodeList = parentnode.SelectNodes("item");
                if (nodeList == null) return null;
                string strTmp = "";
                foreach (XmlNode node in nodeList)
                {
                    // node as XmlElement assumes that every "item" match is an element, which
                    // SelectNodes with a plain element name returns. Items whose DLBM attribute is
                    // missing or empty are skipped.
                    XmlElement xe = node as XmlElement;
                    strTmp = xe.GetAttribute("DLBM");
                    if (!string.IsNullOrEmpty(strTmp))
                    {
                        strRetDlbm += strTmp + "|";
                    }
                }
                if (!string.IsNullOrEmpty(strRetDlbm))
                {
                    // Removes the trailing '|' added after the last code; "A|B|" becomes "A|B".
                    strRetDlbm = strRetDlbm.Substring(0, strRetDlbm.Length - 1);
                }
                return strRetDlbm;
            }
        }
        #endregion LGT  地类界线

        #region 主体工具栏中的界线模块
        #region  行政区界线
        // 行政区界线
        private bool PickUpXzjx(SFeatureCls sfclsXzq, SFeatureCls sfclsZd, SFeatureCls sfclsXzjx, bool bPickUp, bool bDljxAtt)
        {
            DebugTool.yDebugStrTime("提取行政区界线开始... ");

            if (bPickUp)
            {
                if (!ArcToLin(sfclsXzq, sfclsXzjx)) return false;
                if (!AutoClipArc(sfclsXzjx)) return false;
            }
            if (bDljxAtt) BridadorXzjxAttEva(sfclsXzq, sfclsZd, sfclsXzjx);

            DebugTool.yDebugStrTime("提取行政区界线结束... ");

            return true;
        }

        //行政区界线赋值属性
        private bool BridadorXzjxAttEva(SFeatureCls sfclsXzq, SFeatureCls sfclsZd, SFeatureCls sfclsXzjx)
        {
            // Fills "界线类型" and "界线性质" on every administrative boundary line. The type comes from
            // the regions found on each side through a spatial index. The nature is always the
            // constant "600001". sfclsZd is accepted but not read in this method.
            DebugTool.yDebugStrTime("行政界线属性赋值开始... ");

            if (sfclsXzq == null || sfclsXzjx == null) return false;
            MapGIS.GeoObjects.Att.Fields pFields = sfclsXzjx.Fields;
            if (pFields == null || pFields.Count <= 0) return false;
            int iJXXZ_IDnLX = pFields.IndexOf("界线性质");
            int iJXLX_IDnLX = pFields.IndexOf("界线类型");
            // Both target fields must already exist on the line layer. Unlike the land-use case,
            // no field is added here.
            if (iJXLX_IDnLX < 0) return false;   // 初始化就已经定义了，不应该为小于0

            if (iJXXZ_IDnLX < 0)
                return false;    // 初始化就已经定义了，不应该为小于0

            MapGIS.GeoDataBase.QueryDef querydef = new MapGIS.GeoDataBase.QueryDef();
            querydef.CursorType = MapGIS.GeoDataBase.SetCursorType.Dynamic |
                    MapGIS.GeoDataBase.SetCursorType.ClientSide |
                    MapGIS.GeoDataBase.SetCursorType.ReadOnly;
            MapGIS.GeoDataBase.RecordSet recordSet = sfclsXzjx.Select(querydef);
            if (recordSet == null || recordSet.Count <= 0)
            {
                querydef.Dispose();
                return false;
            }
            // 临时存储每一行政区的行政区代码
            Dictionary<long, string> xzqZlQsDic = new Dictionary<long, string>();
            MapGIS.GeoDataBase.QueryDef xzqquerydef = new MapGIS.GeoDataBase.QueryDef();
            xzqquerydef.CursorType = MapGIS.GeoDataBase.SetCursorType.Dynamic | MapGIS.GeoDataBase.SetCursorType.ClientSide
                | MapGIS.GeoDataBase.SetCursorType.WithUpdate;
            MapGIS.GeoDataBase.RecordSet recordSet2 = sfclsXzq.Select(xzqquerydef);
            if (recordSet2 == null || recordSet2.Count <= 0)
            {
                querydef.Dispose();
                recordSet.Dispose();
                xzqquerydef.Dispose();
                return false;
            }
            long lOid = 0;
            MapGIS.GeoObjects.Att.Record sAtt = null;
            string strXzqdm = "";
            object objDwdm = null;
            for (bool notEnd = recordSet2.MoveFirst(); notEnd && !recordSet2.IsBOF && !recordSet2.IsEOF; notEnd = recordSet2.MoveNext())
            {
                strXzqdm = "";
                lOid = recordSet2.CurrentID;
                if (lOid <= 0) continue;
                sAtt = recordSet2.Att;
                objDwdm = sAtt.get_FldVal("行政区代码");
                if (objDwdm != null) strXzqdm = objDwdm.ToString();
                xzqZlQsDic.Add(lOid, strXzqdm);
            }
            xzqquerydef.Dispose();
            recordSet2.Dispose();

            DebugTool.yDebugStrTime("建立行政区索引开始...");
            // The region index is built once and reused for every line's left and right lookup.
            Bridador.BaseGisOper.RegIndex regIndex = new Bridador.BaseGisOper.RegIndex(sfclsXzq);
            DebugTool.yDebugStrTime("建立行政区索引结束...");

            DebugTool.yDebugStrTime("宗地图层缺少所有权类型字段，行政区界线性质将全部默认赋值为600001");
            long lOk = 0;
            long oidXzq = 0;
            IGeometry pGeometry = null;

            List<short> arrType = new List<short>();
            arrType.Add((short)iJXLX_IDnLX);
            arrType.Add((short)iJXXZ_IDnLX);
            int iNumType = arrType.Count;

            // Field order sets value order: objEvaValue[0] is the type and objEvaValue[1] the
            // nature.
            MapGIS.GeoDataBase.UpdateBuffer objBuff = sfclsXzjx.BatUpdateAtt(arrType.ToArray());
            if (objBuff == null) return false;
            object[] objEvaValue = new object[iNumType];

            // 遍历每一条行政区界线进行属性赋值
            for (bool notEnd = recordSet.MoveFirst(); notEnd && !recordSet.IsBOF && !recordSet.IsEOF; notEnd = recordSet.MoveNext())
            {
                lOk = recordSet.CurrentID;
                if (lOk <= 0) continue;

                pGeometry = recordSet.Geometry;
                // Only GeoVarLine geometries are processed. Their 2D vertex list is what the side
                // lookup needs.
                if (pGeometry == null || !(pGeometry is GeoVarLine))
                    continue;
                GeoVarLine pLine = pGeometry as GeoVarLine;
                if (pLine == null) continue;
                Dots dots = pLine.Get2Dots();
                object oJxlx = null;
                // A false result leaves the line untouched. A true result with a null type still
                // adds the row, so a null type is written together with "600001".
                if (!GetJxlx(dots, regIndex, xzqZlQsDic, ref oJxlx)) continue;
                objEvaValue[0] = oJxlx;
                objEvaValue[1] = "600001";
                objBuff.AddRow((long)lOk, objEvaValue);
            }
            // Unlike the land-use method, the flush result is returned to the caller.
            bool bRet = objBuff.FlushBuff();
            objBuff.Dispose();
            CommonOprClass.ReleaseRecordSet(recordSet);

            DebugTool.yDebugStrTime("行政界线属性赋值结束... ");

            return bRet;
        }

        //获取行政界线的界线类型。
        private bool GetJxlx(Dots dots, RegIndex regXzqIndex, Dictionary<long, string> dicXzqZl, ref object objJxlx)
        {
            if (dots == null || regXzqIndex == null ||
                dicXzqZl == null) return false;

            long lLOID = 0;
            long lROID = 0;
            regXzqIndex.GetLinLRReg(dots, ref lLOID, ref lROID, 0, 0.0001);

            if (lLOID <= 0 && lROID <= 0) return false;

            if (lLOID <= 0 || lROID <= 0)
            {
                objJxlx = "650200";
            }
            else
            {
                string strZlL = "", strZlR = "";
                if (dicXzqZl.ContainsKey(lLOID))
                {
                    strZlL = dicXzqZl[lLOID];
                }
                if (dicXzqZl.ContainsKey(lROID))
                {
                    strZlR = dicXzqZl[lROID];
                }
                if (string.IsNullOrEmpty(strZlL) || string.IsNullOrEmpty(strZlR))
                {
                    objJxlx = null;
                }
                else
                {
                    // Because both codes must be exactly 9 characters, the Substring(0, 9)
                    // comparison below is a full equality test. For example, two 9-character codes
                    // that differ only in the last digit give "660200".
                    if (strZlL.Length != 9 || strZlR.Length != 9)
                    {
                        objJxlx = null;
                    }
                    else
                    {
                        if (strZlL.Substring(0, 9) == strZlR.Substring(0, 9))
                        {
                            objJxlx = null;
                        }
                        else objJxlx = "660200";
                    }
                }
            }
            return true;
        }
        #endregion 行政区界线

        #endregion

        /// <summary>
        /// Replaces the description text set by the designer when the form loads, so the text set
        /// there is never shown.
        /// </summary>
        private void FrmPickLinAndSetAtt_Load(object sender, EventArgs e)
        {
            this.labelControl2.Text = "根据相关图层，可以提取行政区界线。";
        }
    }
}
