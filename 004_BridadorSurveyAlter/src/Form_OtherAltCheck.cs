/*
 * Shows the change-check results for one layer, with a map in the upper split panel and a result
 * grid in the lower one; Init supplies the layer name, the result table and the oid lists to draw.
 * Each grid row pairs an oid in the checked layer (newOid) with an oid in 地类图斑 (oldOid), both read
 * through GetMainOid. Clicking a row zooms to and flashes those features. The grid's menu items
 * either run a change action through GApp.g_driverobj or open a before/after comparison. Change
 * actions share state through the static OtherFeaAlterInfo fields, which are set before go and
 * restored after it. Success is judged by reading the FROM_STATEID/TO_STATEID history fields of
 * the checked layer, not by anything go returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using DevExpress.XtraEditors;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GISControl;
using MapGIS.GeoObjects.Info;
using Bridador.BaseGisOper;
using Bridador.BaseDC;
using Bridador.BaseOper;
using Bridador.BaseAlter;
using Bridador.BaseArcFileGDB;
using Bridador.GeoSqlite3;

namespace Bridador.SurveyAlter
{
    public partial class Form_OtherAltCheck : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Created in the constructor, so m_MpCtl can be taken from it before Init runs.
        /// </summary>
        private UCMapContrl m_UCMapControl = null;
        /// <summary>
        /// 地图控件
        /// </summary>
        private MapControl m_MpCtl = null;
        /// <summary>
        /// Created only in Init; until then it is null, and checkEdit1_CheckedChanged tests for
        /// that.
        /// </summary>
        private UCCheckResultView m_CheckResView = null;
        /// <summary>
        /// Stays empty until Init receives a non-null name, and both delete actions return early
        /// while it is blank. It also forms the change codes ("{name}删除", "{name}擦除变更范围") and the
        /// project name "{name}变更".
        /// </summary>
        private string m_strCheklyrName = "";
        /// <summary>
        /// 被检查地类的矢量类
        /// </summary>
        SFeatureCls sfclsOtr = null;
        /// <summary>
        /// 地类图斑矢量类
        /// </summary>
        SFeatureCls sfclsDltb = null;
        /// <summary>
        /// 地类带历史的矢量类
        /// </summary>
        SFeatureCls sfclsDltbWithHis = null;
        /// <summary>
        /// Full, unfiltered result table, kept so checkEdit1 can switch the grid between all rows
        /// and a filtered copy.
        /// </summary>
        private DataTable m_dataRes = null;
        /// <summary>
        /// 内存地图的矢量类Lyr的名字对应键值对信息
        /// </summary>
        Dictionary<string, IVectorCls> dic = null;
        /// <summary>
        /// 临时地图
        /// </summary>
        MapGIS.GeoMap.Map m_map = null;

        public Form_OtherAltCheck()
        {
            InitializeComponent();
            // The map goes into the upper panel now; the result view is added to the lower panel
            // later, in Init.
            m_UCMapControl = new UCMapContrl();
            m_UCMapControl.Dock = DockStyle.Fill;
            this.splitContainerControl1.Panel1.Controls.Add(m_UCMapControl);
            dic = new Dictionary<string, IVectorCls>();
            m_MpCtl = this.m_UCMapControl.MapCtl;
        }

        /// <summary>
        /// Must run once after construction and before the form is used, since the row and menu
        /// handlers depend on what it sets up. Calling it again, or with strLyrName equal to 地类图斑,
        /// makes Dictionary.Add throw on the duplicate key.
        /// </summary>
        public void Init(string strLyrName, DataTable dataTbl, Dictionary<string, List<long>> dicOids)
        {
            if (strLyrName != null)
            {
                m_strCheklyrName = strLyrName;
                this.textEdit1.Text = m_strCheklyrName;
            }

            m_map = new Map();
            m_map.Name = "新地图";

            m_dataRes = dataTbl;
            m_CheckResView = new UCCheckResultView(dataTbl);
            // The row click and the three context-menu items are the form's only entry points into
            // the check results.
            m_CheckResView.MainDataCheckResView.RowClick += new DevExpress.XtraGrid.Views.Grid.RowClickEventHandler(MainDataCheckResView_RowClick);
            m_CheckResView.CompareItem.Click += CompareItem_Click;
            m_CheckResView.DeleteItem.Click+=DeleteItem_Click;
            m_CheckResView.DeleteLsydItem.Click+=DeleteLsydItem_Click;
            m_CheckResView.Dock = DockStyle.Fill;
            this.splitContainerControl1.Panel2.Controls.Add(m_CheckResView);

            sfclsDltb = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            if (sfclsDltb != null)
            {
                // A second SFeatureCls is opened on the same URL as the map's 地类图斑 class, and
                // CompareItem_Click queries history records through it. It exists only when 地类图斑
                // is found, and CompareItem_Click refuses to run without it.
                sfclsDltbWithHis = new SFeatureCls();
                sfclsDltbWithHis.Open(sfclsDltb.URL);
                dic.Add("地类图斑", sfclsDltb);
            }

            sfclsOtr = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);
            if(sfclsOtr!=null)
            {
                dic.Add(strLyrName, sfclsOtr);
            }
            // The filter From_stateid=0 limits the drawn records to those whose FROM_STATEID is 0.
            m_UCMapControl.Init(dic, dicOids, "From_stateid=0");
        }

        /// <summary>
        /// Runs the "{layer}删除" change action on the checked-layer feature of the current row, then
        /// confirms the deletion through JudgeIsDeleted rather than through the driver's result.
        /// </summary>
        void DeleteLsydItem_Click(object sender, EventArgs e)
        {
            if (GApp.g_driverobj == null || string.IsNullOrWhiteSpace(m_strCheklyrName))
                return;

            long oldOid = -1;
            // GetMainOid returns the checked-layer oid and fills oldOid with the 地类图斑 oid; only
            // newOid is needed for this action.
            long newOid = m_CheckResView.GetMainOid(ref oldOid);
            if (newOid < 1)
                return;


            string strCurBGDM = string.Format("{0}删除", m_strCheklyrName);
            // When the driver rejects the environment for this change code, the handler returns
            // without showing a message of its own.
            if (!GApp.g_driverobj.CheckEnv(strCurBGDM))
                return;

            if (!OtherFeaAlterMng.OpenOrCreatePrj(string.Format("{0}变更", m_strCheklyrName)))
            {
                XtraMessageBox.Show("创建或打开变更项目失败,变更项目名称:" + m_strCheklyrName);
                return;
            }

            // These static fields are read by the change action during go: result display is
            // suppressed, and lCurOid names the feature to act on.
            OtherFeaAlterInfo.bShowBGResult = false;
            OtherFeaAlterInfo.lCurOid = newOid;

            GApp.g_driverobj.go(strCurBGDM, true);
            if (JudgeIsDeleted(newOid))
            {
                // Removes the row, then stops the flash and clears focus data so the map no longer
                // highlights the removed feature.
                m_CheckResView.removeCurDataRow();
                //更新检查结果视图
                m_UCMapControl.MapCtl.Refresh();
                m_UCMapControl.MapCtl.EndFlash();
                m_UCMapControl.MapCtl.ClearFocusData();
                XtraMessageBox.Show(string.Format("删除图斑成功!"));
            }
            else
            {
                string strErr = "删除失败";
                // Any text left in AO_Driver.m_strErrorContent is appended to the message, e.g.
                // "删除失败:<text>".
                if (!string.IsNullOrWhiteSpace(AO_Driver.m_strErrorContent))
                {
                    strErr = string.Format("{0}:{1}", strErr, AO_Driver.m_strErrorContent);
                }
                XtraMessageBox.Show(strErr);
            }

            // Both display flags are set back to true on success and failure alike, so later
            // change actions show their results again.
            OtherFeaAlterInfo.bShowBGResult = true;
            Bridador.BaseAlter.AO_Driver._bShowBGResult = true;
        }

        /// <summary>
        /// Returns true only when the record can still be read and its FROM_STATEID parses to a
        /// value of 1 or more. For example, "12" gives true, while "0", an empty value or
        /// non-numeric text gives false. Callers pass the checked-layer oid.
        /// </summary>
        private bool JudgeIsDeleted(long oldOid)
        {
            if (sfclsOtr == null || sfclsOtr.Count == 0 || oldOid < 1)
                return false;

            Record att = sfclsOtr.GetAtt(oldOid);
            if (att == null)
                return false;

            long fromid = -1;
            object fromidvalue = att.get_FldVal("FROM_STATEID");
            if (fromidvalue == null || !long.TryParse(fromidvalue.ToString(), out fromid) || fromid < 1)
                return false;

            return true;
        }

        /// <summary>
        /// Runs the "{layer}擦除变更范围" action, using the 地类图斑 feature of the current row as the erase
        /// region, after the user confirms. Both oids must be valid.
        /// </summary>
        void DeleteItem_Click(object sender, EventArgs e)
        {
            if (GApp.g_driverobj == null || string.IsNullOrWhiteSpace(m_strCheklyrName))
                return;

            long oldOid = -1;
            long newOid = m_CheckResView.GetMainOid(ref oldOid);
            if (oldOid < 1 || newOid < 1)
                return;


            if (XtraMessageBox.Show("确定要删除当前变更范围么","提示",MessageBoxButtons.YesNo)==DialogResult.No)
            {
                return;
            }

            string strCurBGDM = string.Format("{0}擦除变更范围", m_strCheklyrName);
            if (!GApp.g_driverobj.CheckEnv(strCurBGDM))
                return;

            if (!OtherFeaAlterMng.OpenOrCreatePrj(string.Format("{0}变更", m_strCheklyrName)))
            {
                XtraMessageBox.Show("创建或打开变更项目失败,变更项目名称:" + m_strCheklyrName);
                return;
            }

            // Clears the region and target before copying, so a failed copy cannot leave a region
            // or oid from an earlier run in the shared state.
            OtherFeaAlterInfo.sfclsInputReg = null;
            OtherFeaAlterInfo.lCurOid = -1;

            //拷贝一个地类图斑图元作为区域
            SFeatureCls sfclsTemp = sfclsDltb;
            // Builds a temporary class holding only feature oldOid of 地类图斑; the action reads it as
            // its input region.
            IVectorCls reg = BaseClsOper.bridadorGetTempClsFromCls(sfclsTemp, new List<long>() { oldOid });
            if (reg != null)
            {
                OtherFeaAlterInfo.sfclsInputReg = reg as SFeatureCls;
            }
            // An empty copy also counts as a failure. This return comes before bShowBGResult is
            // changed, so there is nothing to restore.
            if (OtherFeaAlterInfo.sfclsInputReg == null || OtherFeaAlterInfo.sfclsInputReg.Count == 0)
            {
                XtraMessageBox.Show("拷贝当前行地类图斑图元失败!");
                return;
            }

            OtherFeaAlterInfo.bShowBGResult = false;
            OtherFeaAlterInfo.lCurOid = newOid;

            GApp.g_driverobj.go(strCurBGDM, true);

            // After the action, GetNewOid follows the history fields from newOid to the record
            // that replaced it; a positive result means the erase took effect.
            long newUrlOid = GetNewOid(newOid);
            if (newUrlOid > 0)
            {
                // The view maps rows from newOid to the replacement oid before the current row is
                // removed.
                m_CheckResView.UpdateOldOidToNewOid(newOid, newUrlOid);
                m_CheckResView.removeCurDataRow();
                //更新检查结果视图
                m_UCMapControl.MapCtl.Refresh();
                m_UCMapControl.MapCtl.EndFlash();
                m_UCMapControl.MapCtl.ClearFocusData();
                XtraMessageBox.Show("删除变更范围成功");
            }
            else
            {
                string strErr = "删除变更范围失败";
                if (!string.IsNullOrWhiteSpace(AO_Driver.m_strErrorContent))
                {
                    strErr = string.Format("{0}:{1}", strErr, AO_Driver.m_strErrorContent);
                }
                XtraMessageBox.Show(strErr);
            }

            OtherFeaAlterInfo.bShowBGResult = true;
            Bridador.BaseAlter.AO_Driver._bShowBGResult = true;

            // The temporary region is closed and disposed only after go has finished with it.
            if (reg != null)
            {
                reg.Close();
                (reg as SFeatureCls).Dispose();
            }
        }

        /// <summary>
        /// Finds the record that took over from oldOid. It reads oldOid's FROM_STATEID and then
        /// selects the record whose TO_STATEID holds the same value. For example, FROM_STATEID 12
        /// gives the filter TO_STATEID=12, and the first match's oid is returned. The result is -1
        /// when the history value is missing or below 1, or when nothing matches. When several
        /// records match, only the first is used.
        /// </summary>
        private long GetNewOid(long oldOid)
        {
            if (sfclsOtr == null || sfclsOtr.Count == 0 || oldOid < 1)
                return -1;
            //查询属性
            Record att = sfclsOtr.GetAtt(oldOid);
            if (att == null)
                return -1;
            //获取历史字段值
            long fromid = -1;
            object fromidvalue = att.get_FldVal("FROM_STATEID");
            if (fromidvalue == null || !long.TryParse(fromidvalue.ToString(), out fromid) || fromid < 1)
                return -1;

            long newOid = -1;
            QueryDef qd = new QueryDef();
            qd.CursorType = SetCursorType.UpdateCursor;
            qd.Filter = string.Format("{0}={1}", "TO_STATEID", fromid);

            RecordSet rs = sfclsOtr.Select(qd);
            if (rs != null)
            {
                if (rs.MoveFirst())
                {
                    newOid = rs.CurrentID;
                }
                // The record set is detached and disposed, and the query is disposed too, on every
                // path that reaches them.
                rs.Detach();
                rs.Dispose();
            }
            qd.Dispose();

            return newOid;
        }

        /// <summary>
        /// Gathers the historical 地类图斑 parcels replaced by the current row's parcel and opens
        /// AlterCompareForm on them. Every exit after the query disposes the query, the record set
        /// and the temporary class.
        /// </summary>
        void CompareItem_Click(object sender, EventArgs e)
        {
            if (sfclsDltbWithHis == null)
            {
                XtraMessageBox.Show("无法查询地类图斑历史");
                return;
            }

            long oldOid = -1;
            long newOid = m_CheckResView.GetMainOid(ref oldOid);
            
            if (oldOid < 1)
                return;

            IGeometry geo = null;
            GeomInfo info = null;
            Record att = null;

            // Geometry and attributes come from the live 地类图斑 class; the history search below uses
            // them.
            bool bret= sfclsDltb.Get(oldOid, out geo, out att, out info);

            if (!bret || geo == null || att == null)
            {
                XtraMessageBox.Show("获取当前行地类图斑图元序号失败");
                return;
            }

            // The current parcel's TO_STATEID identifies the change action that produced it. It
            // must parse to 1 or more, or no history can be looked up.
            object tostateidvalue = att.get_FldVal("TO_STATEID");
            long tostate = -1;
            if(tostateidvalue==null || !long.TryParse(tostateidvalue.ToString(),out tostate) || tostate<1)
            {
                XtraMessageBox.Show("无法获取历史图元,因获取变更动作ID失败");
                return;
            }

            IVectorCls beforTempcls = null;

            QueryDef query = new QueryDef();
            query.CursorType = SetCursorType.FilterCursor;
            // Take parcels intersecting the current geometry whose FROM_STATEID equals this
            // parcel's TO_STATEID, meaning those that this change action replaced.
            query.SetSpatial(geo, SpaQueryMode.Intersect);
            query.Filter = string.Format("{0}={1}", "FROM_STATEID", tostate);

            // The query runs on the separate history handle, not on the class shown on the map.
            RecordSet recBefore = sfclsDltbWithHis.Select(query);
            if(recBefore==null || recBefore.Count ==0)
            {
                XtraMessageBox.Show("查询变更前图斑失败!");
            }
            else
            {
                List<long> lstdltbOid = new List<long>();
                recBefore.MoveFirst();
                while (!recBefore.IsEOF && !recBefore.IsEOF)
                {
                    IGeometry geoDltb = recBefore.Geometry;
                    // Only polygons whose intersection with the current parcel is itself a
                    // GeoPolygon are kept; any other intersection result is dropped.
                    if (geoDltb is GeoPolygon)
                    {
                        IGeometry geoTemp=(geoDltb as GeoPolygon).Intersection(geo);
                        if (geoTemp is GeoPolygon)
                            lstdltbOid.Add(recBefore.CurrentID);
                    }
                    recBefore.MoveNext();
                }

                if (lstdltbOid == null || lstdltbOid.Count == 0)
                {
                    XtraMessageBox.Show("查询变更前图斑失败!");
                }
                else
                {
                    // The kept history records are copied into a temporary class. That class is
                    // passed to the comparison form and disposed at the end of this method.
                    beforTempcls = BaseClsOper.bridadorGetTempClsFromCls(sfclsDltbWithHis, lstdltbOid);

                    if (beforTempcls == null || beforTempcls.Count == 0)
                    {
                        XtraMessageBox.Show("获取变更前信息失败!");
                    }
                    else
                    {
                        // The copy involving beforTempcls, sfclsDltb and oldOid must succeed
                        // before the comparison can open; a false return ends with an error
                        // message.
                        bool bCopy = BaseClsOper.bridadorClsCopy(beforTempcls, sfclsDltb, new List<long>() { oldOid }, false, false);
                        if (!bCopy)
                        {
                            XtraMessageBox.Show("获取变更前后信息失败");
                        }
                        else
                        {
                            // When the map's 地类图斑 layer has a legend file, graphic parameters of
                            // the temporary class are recomputed by 地类编码. Failure is only logged
                            // and does not stop the comparison.
                            MapLayer maplyr = BaseGlobalOper.bridadorMapCurGetLayer("地类图斑");
                            if (maplyr != null)
                            {
                                ClsInfoModifyTask infotask = new ClsInfoModifyTask(maplyr);
                                infotask.UniqueField = "地类编码";
                                if (!string.IsNullOrEmpty(infotask.LegendLayerFile) && !string.IsNullOrEmpty(infotask.UniqueField))
                                {
                                    /*更新图例参数*/
                                    DebugTool.yDebugStr("正在图例参数统改");
                                    BridadorLegendLayer jabglyr = new BridadorLegendLayer(infotask.LegendLayerFile);
                                    //参数赋值
                                    long numbgValue = jabglyr.CopyGeomInfoToVectorCls(beforTempcls, infotask.UniqueField, RegInfoOperType.EditingByReCalculate, true);
                                    if (numbgValue > 0)
                                    {
                                        DebugTool.yDebugStr("图例参数统改完成");
                                    }
                                    else
                                    {
                                        DebugTool.yDebugStr("图例参数统改失败");
                                    }
                                }
                            }

                            // The comparison gets one class keyed 地类图斑, labelled by 地类编码, with the
                            // change number taken from TO_STATEID.
                            AlterItemParam para = new AlterItemParam();
                            para.dicVectCls.Add("地类图斑", beforTempcls);
                            para.dicLyrLabFld.Add("地类图斑", "地类编码");
                            para.lAlterNum = tostate;
                            para.strAlterName = "地类图斑变更";

                            AlterCompareForm frm = new AlterCompareForm(para);
                            frm.Visible = false;
                            // ShowDialog is modal, so the temporary class is disposed below only
                            // after the comparison window closes.
                            frm.ShowDialog();
                        }
                    }
                }
            }

            if(recBefore!=null)
            {
                recBefore.Detach();
                recBefore.Dispose();
            }
            if(beforTempcls!=null)
            {
                beforTempcls.Close();
                (beforTempcls as SFeatureCls).Dispose();
            }
            query.Dispose();
        }

        /// <summary>
        /// Zooms to the row's checked-layer feature and flashes it together with the row's 地类图斑
        /// feature. Only left clicks are handled; a null e also passes.
        /// </summary>
        private void MainDataCheckResView_RowClick(object sender, DevExpress.XtraGrid.Views.Grid.RowClickEventArgs e)
        {
            if (m_MpCtl == null || sfclsDltb == null || sfclsOtr == null)
                return;
            if (e != null && e.Button != MouseButtons.Left)
                return;
            // Any earlier flash and focus data are cleared first, so only the new row's features
            // are highlighted.
            m_MpCtl.EndFlash();
            m_MpCtl.ClearFocusData();

            long oldOid = -1;
            long newOid=m_CheckResView.GetMainOid(ref oldOid);
            if (newOid < 1)
                return;

            IGeometry ouGeo = sfclsOtr.GetGeometry(newOid);
            IGeometry dltbGeo = sfclsDltb.GetGeometry(oldOid);

            if (ouGeo != null)
            {
                Rect rect = ouGeo.CalRect();
                if (rect != null)
                {
                    // The bounding box is converted to device coordinates and doubled around its
                    // centre, so the feature sits inside some margin before JumpTo.
                    rect = Lp2Dp(m_MpCtl.Transformation, rect);
                    if (rect != null)
                    {
                        rect = ZoomRect(rect, 2);
                        if (rect != null)
                        {
                            m_MpCtl.JumpTo(rect);
                        }
                    }
                }
            }

            // Every ring of the polygon is appended into one GeoLines. The outline is then
            // highlighted as lines with pen width 1.5 rather than as a filled area.
            if (ouGeo is GeoPolygon)
            {
                GeoLines lin = new GeoLines();
                GeoPolygon polgeo = ouGeo as GeoPolygon;
                if (polgeo != null)
                {
                    int cn = polgeo.CircleNum;
                    for (int i = 0; i < cn; i++)
                    {
                        GeoLines gls = polgeo.Get(i);
                        if (gls != null)
                        {
                            int pn = gls.Length;
                            for (int j = 0; j < pn; j++)
                            {
                                lin.Append(gls[j]);
                            }
                        }
                    }
                }
               

                LinInfo info = new LinInfo();
                info.OutPenW = new float[] { 1.5f, 1.5f, 1.5f };

                m_MpCtl.PushFocusData(lin, info, Guid.Empty, FocusDataType.LinFocus);
            }
            else if (ouGeo != null)
            {
                m_MpCtl.PushFocusData(ouGeo, null, new Guid(), FocusDataType.DefaultFocus);
            }

            // The 地类图斑 geometry is pushed as a second focus item, so both features flash together.
            if (dltbGeo != null)
            {
                m_MpCtl.PushFocusData(dltbGeo, null, new Guid(), FocusDataType.DefaultFocus);
            }
            m_MpCtl.StartFlash(500, 5, 7, 5);
        }

        private void InitAlterQH()
        {

        }

        /// <summary>
        /// 地理参考系矩形转设备参考系矩形
        /// </summary>
        /// <param name="tran">视图转换参数</param>
        /// <param name="lpRect">地理参考系矩形</param>
        /// <returns></returns>
        private Rect Lp2Dp(Transformation tran, Rect lpRect)
        {
            // Converts the min corner and the max corner separately with LpToDp and builds the
            // rectangle from the two results; it returns null when either argument is null.
            Rect dpRect = null;
            if (tran != null && lpRect != null)
            {
                double in_dLpX1 = 0;
                double in_dLpY1 = 0;
                double in_dLpX2 = 0;
                double in_dLpY2 = 0;

                tran.LpToDp(lpRect.XMin, lpRect.YMin, ref in_dLpX1, ref in_dLpY1);
                tran.LpToDp(lpRect.XMax, lpRect.YMax, ref in_dLpX2, ref in_dLpY2);

                dpRect = new Rect(in_dLpX1, in_dLpY1, in_dLpX2, in_dLpY2);
            }
            return dpRect;
        }

        /// <summary>
        /// 以中心点将矩形放大 rate 倍，如设置rate=2，则返回原来两倍宽高的矩形
        /// </summary>
        /// <param name="rect">矩形</param>
        /// <param name="rate">缩放参数</param>
        /// <returns></returns>
        private Rect ZoomRect(Rect rect, double rate)
        {
            // Worked example: (0,0)-(10,4) with rate 2 has centre (5,2), width 10 and height 4,
            // which gives (-5,-2)-(15,6).
            if (rect == null)
            {
                return null;
            }

            Dot pointCenter = new Dot(0.5 * (rect.XMax + rect.XMin), 0.5 * (rect.YMax + rect.YMin));
            double rFac = rect.XMax - rect.XMin;
            double tFac = rect.YMax - rect.YMin;

            Rect rect1 = new Rect();
            rect1.XMin = pointCenter.X - 0.5 * rate * rFac;
            rect1.XMax = pointCenter.X + 0.5 * rate * rFac;
            rect1.YMin = pointCenter.Y - 0.5 * rate * tFac;
            rect1.YMax = pointCenter.Y + 0.5 * rate * tFac;

            return rect1;
        }

        private void Form_OtherAltCheck_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_UCMapControl != null)
            {
                // The map user control is released when the form closes.
                m_UCMapControl.Destory();
            }
        }

        private void btnClearState_Click(object sender, EventArgs e)
        {
            // Stops the flash and clears focus data, as a row click does before it highlights new
            // features.
            m_MpCtl.EndFlash();
            m_MpCtl.ClearFocusData();
        }

        /// <summary>
        /// When checked, the grid shows only rows whose 图斑归属 is empty or null; when unchecked, it
        /// shows the full m_dataRes table again.
        /// </summary>
        private void checkEdit1_CheckedChanged(object sender, EventArgs e)
        {
            if (m_dataRes == null || m_CheckResView == null)
                return;

            DataTable dt = null;
            if (this.checkEdit1.Checked)
            {
                try
                {
                    // CopyToDataTable throws when no rows match, so the catch gives an empty clone
                    // with the same columns and the grid keeps its layout.
                    dt = m_dataRes.Select(string.Format("图斑归属='' or 图斑归属 is null")).CopyToDataTable();
                }
                catch
                {
                    dt = m_dataRes.Clone();
                }
            }
            else
            {
                dt = m_dataRes;
            }
            m_CheckResView.MainGridControl.DataSource = dt;
        }

        private void Form_OtherAltCheck_Resize(object sender, EventArgs e)
        {
            // Keeps the map panel at 60% of the form height; for example, a height of 800 places
            // the splitter at 480.
            this.splitContainerControl1.SplitterPosition =(int)( this.Controls.Owner.Height * 0.6);
        }
    }
}
