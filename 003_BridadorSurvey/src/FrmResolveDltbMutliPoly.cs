/*
 * Finds the multi-part polygon features in the map layer named 地类图斑 and splits each one into
 * single-polygon features, dividing the recorded parcel area among the parts. On load, InitWork
 * runs on a worker thread. It stores each multi-part feature's geometry, attribute record, region
 * info and 座落单位代码 in four dictionaries keyed by object ID, and adds one tree node per ID.
 * Selecting a node shows that feature's current attributes in the grid, and double-clicking passes
 * its ID to bridadorJumpTo. The resolve button runs go_ResolveDltbMutliPoly on another worker
 * thread, which deletes the stored originals and appends one feature per part, then clears the
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using MapGIS.PluginEngine;
using MapGIS.GeoMap;

namespace Bridador.Survey
{
    public partial class FrmResolveDltbMutliPoly : DevExpress.XtraEditors.XtraForm
    {
        #region 构造及初始化
        public FrmResolveDltbMutliPoly()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeBox must run first, because InitializeData binds m_dt and sets the caption of
        /// treeList1.Columns[0], and both the DataTable columns and that tree column are created in
        /// InitializeBox.
        /// </summary>
        private void FrmResolveDltbMutliPoly_Load(object sender, EventArgs e)
        {
            InitializeBox();
            InitializeData();
        }

        private void InitializeBox()
        {
            //属性列表网格
            gridView1.OptionsView.ShowGroupPanel = false;
            //config tree
            TreeListColumn colName = new TreeListColumn();
            colName.Name = "Name";
            colName.FieldName = "Name";
            colName.Caption = "图元";
            colName.Visible = true;
            colName.VisibleIndex = 1;
            colName.OptionsColumn.AllowMove = false;
            colName.OptionsColumn.AllowEdit = false;
            colName.OptionsColumn.AllowSize = true;
            colName.OptionsColumn.AllowSort = false;
            // The tree has this single "Name" column. The root node shows the layer name in it,
            // and each child node shows an object ID.
            treeList1.Columns.AddRange(new[] { colName });
            treeList1.OptionsMenu.EnableColumnMenu = false;
            // m_dt holds one row per attribute field: the field name and the value as text.
            // treeList1_FocusedNodeChanged refills it.
            m_dt.Columns.Add("字段名称", typeof(string));
            m_dt.Columns.Add("字段值", typeof(string));

            gridView1.OptionsCustomization.AllowSort = false;
            gridView1.OptionsMenu.EnableColumnMenu = false;
        }

        private void InitializeData()
        {
            m_map = BaseGlobalOper.bridadorGetCurMap();
            if (m_map == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("获取地图失败！");
                return;
            }
            m_mapControl = BaseGlobalOper.bridadorGetCurMapCtrl();
            // If the layer is missing, the method returns before the root node exists, so
            // m_rootNode stays null and m_lstlOid is never created.
            m_mpLyr = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(m_map, "地类图斑", true);
            if (m_mpLyr == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("缺少{0}图层！", "地类图斑"));
                return;
            }
            string strLayerName = m_mpLyr.Name;
            // The root node gets no Tag. treeList1_FocusedNodeChanged relies on this to clear the
            // grid when the root is focused.
            m_rootNode = treeList1.AppendNode(new object[] { strLayerName }, null);
            m_sfclsReg = m_mpLyr.GetData() as SFeatureCls;
            if (m_sfclsReg == null)
            {
                return;
            }
            m_Fields = m_sfclsReg.Fields;
            m_nFldCount = m_Fields.Count;
            // InitWork runs on this thread. The code after ShowDialog reads m_lstlOid, which
            // InitWork fills.
            System.Threading.Thread thGo = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(InitWork));
            Bridador.BaseOper.FormProgress formProgress = new Bridador.BaseOper.FormProgress("获取多区信息", thGo, null);
            System.Environment.SetEnvironmentVariable("ThreadStatus", "正在获取多区信息...");
            formProgress.ShowDialog();
            // The grid columns exist only once m_dt is bound, so the column settings are applied
            // only when at least one multi-part feature was found.
            if (m_lstlOid != null && m_lstlOid.Count > 0) //只有存在多区数据，下面代码才执行
            {
                gridControl1.DataSource = m_dt;
                gridView1.Columns[0].OptionsColumn.AllowMove = false;
                gridView1.Columns[0].OptionsColumn.AllowEdit = false;
                gridView1.Columns[0].OptionsColumn.ReadOnly = true;
                gridView1.Columns[0].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
                gridView1.Columns[0].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
                gridView1.Columns[1].OptionsColumn.AllowMove = false;
                // The value column allows its editor to open but stays ReadOnly, so values can be
                // selected in the cell without being changed.
                gridView1.Columns[1].OptionsColumn.AllowEdit = true;
                gridView1.Columns[1].OptionsColumn.ReadOnly = true;
                gridView1.Columns[1].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
                gridView1.Columns[1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            }
            m_rootNode.Expanded = true;
            // Shows the number of multi-part features found. For example, 3 gives "图元(3个)", and a
            // failed or skipped scan gives 0.
            treeList1.Columns[0].Caption = string.Format("图元({0}个)", m_lstlOid == null ? 0 : m_lstlOid.Count);
        }

        /// <summary>
        /// Runs on a worker thread. It scans every feature of the layer and keeps only those whose
        /// geometry is GeoPolygons, meaning more than one polygon part. Each kept feature goes into
        /// all four dictionaries, m_lstlOid and the tree, and m_lPolysNum counts them.
        /// </summary>
        private void InitWork(object obj)
        {
            if (m_mpLyr == null || m_sfclsReg == null)
                return;

            Bridador.BaseOper.DebugTool.yDebugStrTime("获取多区  Select...");

            QueryDef qf = new QueryDef();
            // A geometry cursor is requested because each feature's rs.Geometry is tested for its
            // type.
            qf.CursorType = SetCursorType.GEOMETRY;
            RecordSet rs = m_sfclsReg.Select(qf);
            if (rs == null || rs.Count <= 0)
            {
                qf.Dispose();
                return;
            }

            long lOid = 0;
            m_lstlOid = new List<long>();
            MapGIS.GeoObjects.Geometry.IGeometry geoM = null;

            Bridador.BaseOper.DebugTool.yDebugStrTime("获取多区  MoveFirst...");

            bool bBof = rs.MoveFirst();
            // MoveFirst returns the cursor state. A failed move, IsBOF or IsEOF ends the
            // loop when the cursor runs off either end, including on an empty set.
            while (bBof && !rs.IsBOF && !rs.IsEOF)
            {
                lOid = rs.CurrentID;
                // Records with a non-positive ID are skipped, so the later lookups and deletes by
                // ID only see positive IDs.
                if (lOid <= 0)
                {
                    bBof = rs.MoveNext();
                    continue;
                }
                geoM = rs.Geometry;
                if (geoM == null)
                {
                    bBof = rs.MoveNext();
                    continue;
                }
                // Only GeoPolygons geometries are stored. Any other geometry type is left alone
                // and never resolved.
                if (geoM is MapGIS.GeoObjects.Geometry.GeoPolygons)
                {
                    MapGIS.GeoObjects.Geometry.GeoPolygons geoG = geoM as MapGIS.GeoObjects.Geometry.GeoPolygons;
                    MapGIS.GeoObjects.Att.Record geoR = new MapGIS.GeoObjects.Att.Record();
                    geoR = rs.Att.Clone();
                    string XzqDm = geoR.GetFldToStr("座落单位代码");
                    MapGIS.GeoObjects.Info.RegInfo tmpInfo = rs.Info as MapGIS.GeoObjects.Info.RegInfo;

                    //临时变量，修改图元后，其中的行政区代码会丢失
                    m_dicXzq.Add(lOid, XzqDm);

                    // Dictionary.Add throws if an ID repeats, and the four dictionaries are always
                    // filled together for the same ID.
                    m_dicGeo.Add(lOid, geoG);
                    m_dicInfo.Add(lOid, tmpInfo);
                    m_dicRcd.Add(lOid, geoR);
                    //ds里面添加图元OBJID
                    long lNodeOid = lOid;
                    // This code runs on the worker thread, so adding the tree node must go through
                    // Invoke on the control's UI thread. The delegate reads the per-iteration copy
                    // lNodeOid rather than the shared lOid.
                    treeList1.Invoke(new MethodInvoker(delegate
                    {
                        TreeListNode tln = treeList1.AppendNode(new object[] { lNodeOid }, m_rootNode);
                        tln.Tag = lNodeOid;
                    }));
                    m_lstlOid.Add(lOid);
                    m_lPolysNum++;
                }
                bBof = rs.MoveNext();
            }
            Bridador.BaseOper.DebugTool.yDebugStrTime("获取多区  End...");
            qf.Dispose();
            rs.Dispose();
        }
        #endregion

        #region 字段申明
        /// <summary>
        /// The four dictionaries below are keyed by object ID and filled together by InitWork.
        /// go_ResolveDltbMutliPoly reads them, and btnResolve_Click empties them.
        /// </summary>
        private DataTable m_dt = new DataTable();
        private MapGIS.GeoMap.Map m_map = null;
        private MapGIS.GISControl.MapControl m_mapControl = null;
        private MapLayer m_mpLyr = null;
        private SFeatureCls m_sfclsReg = null;
        private Fields m_Fields = null;
        private int m_nFldCount = 0;
        /// <summary>
        /// Stays null until InitWork reaches its loop. The empty-grid message and the tree caption
        /// both treat null as zero features.
        /// </summary>
        private List<long> m_lstlOid = null;
        private TreeListNode m_rootNode = null;
        private Dictionary<long, MapGIS.GeoObjects.Geometry.GeoPolygons> m_dicGeo = new Dictionary<long, MapGIS.GeoObjects.Geometry.GeoPolygons>();
        private Dictionary<long, MapGIS.GeoObjects.Att.Record> m_dicRcd = new Dictionary<long, MapGIS.GeoObjects.Att.Record>();
        private Dictionary<long, MapGIS.GeoObjects.Info.RegInfo> m_dicInfo = new Dictionary<long, MapGIS.GeoObjects.Info.RegInfo>();
        private Dictionary<long, string> m_dicXzq = new Dictionary<long, string>();
        /// <summary>
        /// Counts the stored multi-part features. go_ResolveDltbMutliPoly does nothing when the
        /// count is zero. The count is not reset after resolving.
        /// </summary>
        private long m_lPolysNum = 0;
        #endregion

        
        #region 窗体事件部分
        /// <summary>
        /// Runs the split on a worker thread inside a progress dialog, then clears the
        /// dictionaries. A second click therefore deletes and appends nothing, because m_dicGeo is
        /// empty.
        /// </summary>
        private void btnResolve_Click(object sender, EventArgs e)
        {
            if (m_sfclsReg == null)
                return;
            System.Threading.Thread thGo = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(go_ResolveDltbMutliPoly));
            Bridador.BaseOper.FormProgress formProgress = new Bridador.BaseOper.FormProgress("分解多区", thGo, null);
            System.Environment.SetEnvironmentVariable("ThreadStatus", "正在分解多区...");
            formProgress.ShowDialog();

            m_dicGeo.Clear();
            m_dicInfo.Clear();
            m_dicRcd.Clear();
            m_dicXzq.Clear();

            DevExpress.XtraEditors.XtraMessageBox.Show("分解完成！");
            // When this form was opened with ShowDialog, setting DialogResult closes it and
            // returns OK to the caller.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Splits every stored multi-part feature. It deletes each original by ID, then, inside one
        /// UPDATE batch, appends one feature per polygon part. Each new feature gets a new 标识码 and
        /// 图斑编号, its own area and perimeter, and a share of the recorded 图斑面积 that BalanceTbmj
        /// corrects so the shares add up to the original.
        /// </summary>
        private void go_ResolveDltbMutliPoly(object obj)
        {
            if (m_sfclsReg == null)
                return;
            if (m_lPolysNum <= 0)
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime("分解多区  无多区...");
                return;
            }
            MapGIS.GeoObjects.Att.Fields geoFs = m_sfclsReg.Fields;
            // A negative index means the field was not found. mpPerimeter is optional and is
            // written only when it exists.
            int nTbmj = BaseFldOper.bridadorGetFieldNo(geoFs, "mpArea", false);
            int nPerimeter = BaseFldOper.bridadorGetFieldNo(geoFs, "mpPerimeter", false);

            int nBSM = BaseFldOper.bridadorGetFieldNo(geoFs, "标识码", false);
            int nTbbh = BaseFldOper.bridadorGetFieldNo(geoFs, "图斑编号", false);
            int nTbbmj = BaseFldOper.bridadorGetFieldNo(geoFs, "图斑面积", false);
            int nKcdlmj = BaseFldOper.bridadorGetFieldNo(geoFs, "扣除地类面积", false);
            int nKcxs = BaseFldOper.bridadorGetFieldNo(geoFs, "扣除地类系数", false);
            int nDlmj = BaseFldOper.bridadorGetFieldNo(geoFs, "图斑地类面积", false);
            // The required-field check comes before the deletes, so a missing field leaves the
            // layer untouched.
            if (nTbmj < 0 || nBSM < 0 || nTbbh < 0 || 
                nTbbmj < 0 || nKcdlmj < 0 || nDlmj < 0)
            {
                return;
            }
            
            string strKcdlmj = "";                  //图元面积在属性表中的文本描述
            string strTbbmj = "";                   //图斑面积在属性表中的文本描述
            string strKcxs = "";                    //扣除系数在属性表中的文本描述  
            double dKcdlmj = 0;                     //图元面积
            double dTbbmj = 0;                      //图斑面积
            double dKcxs = 0;                       //扣除系数  
            double dKcdlmj_tmp = 0;                 //扣除地类图斑面积(临时变量)
            double dDlmj = 0;                       //地类面积
            double dTotal = 0;                      //面积合

            Dictionary<int, double> dicArea = new Dictionary<int, double>();
            Dictionary<int, double> dicOldArea = new Dictionary<int, double>();
            MapGIS.GeoObjects.Att.Record geoRcdT = null;
            SurveyAlter.BaseDistributeNum dNum = new SurveyAlter.BaseDistributeNum();
            //删除要分解的图元
            foreach (long lOidT in m_dicGeo.Keys)
            {
                // The originals are deleted before the batch starts. Their geometry and attributes
                // survive only in the dictionaries from here on.
                m_sfclsReg.Delete(lOidT);
            }
            Bridador.BaseOper.DebugTool.yDebugStrTime("分解多区  DeleteEnd...");
            m_sfclsReg.BeginBatch(BatchType.UPDATE);

            foreach (KeyValuePair<long, MapGIS.GeoObjects.Geometry.GeoPolygons> kvp in m_dicGeo)
            {
                dicArea.Clear();
                MapGIS.GeoObjects.Geometry.GeoPolygons geoPolysG = kvp.Value;
                if (geoPolysG == null)
                    continue;
                // geoRcd is the stored attribute record. Any field not set below keeps its value
                // from the original feature.
                MapGIS.GeoObjects.Att.Record geoRcd = m_dicRcd[kvp.Key];
                MapGIS.GeoObjects.Info.RegInfo geoInfo = m_dicInfo[kvp.Key];
                //获取图元的"座落单位代码"
                string XzqDm = m_dicXzq[kvp.Key];
                //读出图元面积
                strKcdlmj = geoRcd.GetFldToStr(nTbmj);
                //读出图斑面积
                strTbbmj = geoRcd.GetFldToStr(nTbbmj);
                //读出扣除系数
                strKcxs = geoRcd.GetFldToStr(nKcxs);
                //转换格式
                double.TryParse(strKcdlmj, out dKcdlmj);
                // TryParse sets the value to 0 when the text is empty or not a number, so a
                // missing mpArea falls through to the summed-area fallback below.
                double.TryParse(strTbbmj, out dTbbmj);
                // A coefficient of 1 or more is treated as a percentage. For example, 15 becomes
                // 0.15, while 0.15 stays unchanged.
                double.TryParse(strKcxs, out dKcxs);
                //0值格式统一化
                if (dKcxs >= 1)
                    dKcxs = dKcxs / 100.0;

                dicOldArea.Clear();
                // The recorded area is rounded to two decimals, because BalanceTbmj works in steps
                // of 0.01 toward this total.
                dTbbmj = Math.Round(dTbbmj, 2);
                int nSize = geoPolysG.Count;
                // dKcdlmj is the denominator of each part's share, so an empty or zero mpArea is
                // replaced by the sum of the parts' computed areas.
                if (dKcdlmj <= 0)
                {
                    for (int i = 0; i < nSize; i++)
                        dKcdlmj += geoPolysG[i].CalArea();
                }
                //先求出图元面积
                for (int i = 0; i < nSize;i++ )
                {
                    MapGIS.GeoObjects.Geometry.GeoPolygon geoPoly = geoPolysG[i];
                    double dGeoArea = geoPoly.CalArea();
                    dicOldArea.Add(i, dGeoArea);
                    // Each part gets its share of the recorded parcel area in proportion to its
                    // computed geometric area. Example: recorded 100.00, mpArea 200, part area 50
                    // gives 25.00. If mpArea is empty or zero, the summed part areas are used instead.
                    dicArea.Add(i, dKcdlmj > 0 ? Math.Round(dGeoArea * dTbbmj / dKcdlmj, 2) : 0);
                }
                // Rounding each share can leave the total a few hundredths off from dTbbmj, for
                // example three shares of 33.33 against 100.00. BalanceTbmj spreads that
                // difference across the parts.
                BalanceTbmj(dTbbmj, ref dicArea);
                
                //向图层添加图元
                for (int i = 0; i < nSize;i++ )
                {
                    // Both codes are drawn afresh for every part, so no part reuses the original's
                    // 标识码 or 图斑编号. The 图斑编号 is requested with the stored 座落单位代码.
                    string newBm = dNum.DistributeBSM("地类图斑");
                    
                    
                    string newTbbh = dNum.DistributeTbbh(XzqDm, "座落单位代码");
                  
                    MapGIS.GeoObjects.Geometry.GeoPolygon geoPoly = geoPolysG[i];
                    dKcdlmj = dicArea[i];
                    // The deduction is the share times the coefficient, rounded to two decimals,
                    // and the land area is the remainder. Example: share 25.00 and coefficient
                    // 0.15 give 3.75 and 21.25.
                    dKcdlmj_tmp = Math.Round(dKcdlmj * dKcxs, 2);
                    dDlmj = dKcdlmj - dKcdlmj_tmp;
                    // mpArea receives the part's computed geometric area, while 图斑面积 receives its
                    // balanced share of the recorded area.
                    geoRcd.SetValue(nTbmj, dicOldArea[i]);
                    if (nPerimeter >= 0)
                    {
                        double dPoly = geoPoly.CalPerimeter();
                        geoRcd.SetValue("mpPerimeter", dPoly);
                    }
                    geoRcd.SetValue(nTbbh, newTbbh);
                    geoRcd.SetValue(nBSM, newBm);
                    geoRcd.SetValue(nTbbmj, dKcdlmj);
                    geoRcd.SetValue(nKcdlmj, dKcdlmj_tmp);
                    geoRcd.SetValue(nDlmj, dDlmj);
                    // The same record object is changed and appended once per part, so only the
                    // fields set above differ between the parts of one feature.
                    m_sfclsReg.Append(geoPoly, geoRcd, geoInfo);
                }
            }
            m_sfclsReg.EndBatch();
            dNum.FreeObj();
            Bridador.BaseOper.DebugTool.yDebugStrTime("分解多区  AppendEnd...");
        }

        /// <summary>
        /// Reorders the dictionary by value, largest first. Array.Sort orders the values ascending
        /// and moves the keys with them, then both arrays are reversed. Example: {0:5, 1:20, 2:10}
        /// is rebuilt as 1, 2, 0. Equal values may come out in any order.
        /// </summary>
        public static void SortValue(ref Dictionary<int, double> dic)
        {
            if (dic == null)
                return;
            int nCount = dic.Count;
            if (nCount <= 0)
                return;
            int[] tIndex = new int[nCount];
            double[] tMj = new double[nCount];
            dic.Keys.CopyTo(tIndex, 0);
            dic.Values.CopyTo(tMj, 0);
            Array.Sort(tMj, tIndex);
            Array.Reverse(tMj);
            Array.Reverse(tIndex);
            // The dictionary is emptied and refilled in sorted order. BalanceTbmj reads the keys
            // back in this insertion order to adjust the largest shares first.
            dic.Clear();
            for (int i = 0; i < nCount;i++ )
            {
                //排序字典的修改
                dic.Add(tIndex[i], tMj[i]);
            }
        }

        /// <summary>
        /// 图斑面积合校验并平衡
        /// </summary>
        private void BalanceTbmj(double dTbmj, ref Dictionary<int, double> dic)
        {
            if (dic == null)
                return;
            int nCount = dic.Count;
            if (nCount <= 0)
                return;
            double tmp = 0;
            double dCur = 0;
            // dSublit, 0.01, is the size of one adjustment step. dCheckSublit, 0.001, is the
            // tolerance under which the sum counts as balanced.
            double dSublit = Math.Pow(0.1, 2);      //保证两位的最小值
            double dCheckSublit = Math.Pow(0.1, 3); //检验是否调平用
            double dValue = 0;                      //汇总时用
            foreach (KeyValuePair<int, double> kvp in dic)
            {
                dCur += kvp.Value;
            }
            // dValue is the target minus the current sum. Its sign decides whether each step adds
            // or subtracts 0.01.
            dValue = dTbmj - dCur;
            double dAdd = 0;
            if (dValue >= 0)
            {
                dAdd = dSublit;
            }
            else
            {
                dAdd = -dSublit;
            }
            // A sum already within 0.001 of the target is left as it is, unsorted.
            if (Math.Abs(dValue) < dCheckSublit)
                return;
            //求出要修改的次数
            SortValue(ref dic);
            List<int> lstIndex = new List<int>(dic.Keys);
            // The difference is counted in 0.01 steps and spread evenly. The first lLet entries,
            // the largest shares, get one extra step. Example: a difference of 0.05 over 3 parts
            // gives lPer 1 and lLet 2, so the shares change by 0.02, 0.02 and 0.01.
            long lMod = (long)Math.Round(Math.Abs(dValue) / dSublit);
            long lPer = lMod / nCount;
            long lLet = lMod % nCount;
            for (int i = 0; i < nCount;i++ )
            {
                tmp = dic[lstIndex[i]];
                // Shares of 0.001 or less are never adjusted, so a tiny part is not pushed to zero
                // or below. Any steps assigned to it are not passed on to other parts.
                if (tmp <= dCheckSublit)
                    continue;
                if (i < lLet)
                {
                    tmp += (lPer + 1) * dAdd;
                    dic[lstIndex[i]] = tmp;
                    dValue -= (lPer + 1) * dAdd;
                    if (Math.Abs(dValue) < dCheckSublit)
                        return;
                }
                else
                {
                    tmp += lPer * dAdd;
                    dic[lstIndex[i]] = tmp;
                    dValue -= lPer * dAdd;
                    if (Math.Abs(dValue) < dCheckSublit)
                        return;
                }
            }
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Draws a red notice over the empty grid when the scan found no multi-part features.
        /// </summary>
        private void gridView1_CustomDrawEmptyForeground(object sender, DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs e)
        {
            //进行空图元提示
            GridView gridView = sender as GridView;
            if (m_lstlOid == null || m_lstlOid.Count <= 0)
            {
                string strMsg = "当前激活图层无多区图元！";
                e.Graphics.DrawString(strMsg, new Font("宋体", 10, FontStyle.Bold), Brushes.Red, new Rectangle(e.Bounds.Top + 5, e.Bounds.Left + 30, e.Bounds.Right - 5, e.Bounds.Height - 5));
            }
        }

        /// <summary>
        /// Shows the focused feature's attributes, one row per field. Focusing the untagged root
        /// node unbinds the grid.
        /// </summary>
        private void treeList1_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            TreeListNode node = e.Node;
            if (node == null)
                return;
            object tag = node.Tag;
            if (tag == null)
            {
                gridControl1.DataSource = null;
                return;
            }
            string strOid = tag.ToString();
            long lBSM = 0;
            long.TryParse(strOid, out lBSM);
            if (lBSM <= 0)
                return;
            if (m_Fields != null)
            {
                m_dt.Rows.Clear();
                // The attributes are read from the layer itself, not from the cached record, so
                // after resolving, a deleted ID returns no record and the grid keeps its cleared
                // table.
                Record rcdFeat = m_sfclsReg.GetAtt(lBSM);
                if (rcdFeat == null)
                    return;

                string strValue = "";
                for (int i = 0; i < m_nFldCount; i++)
                {
                    DataRow row = m_dt.NewRow();
                    row["字段名称"] = m_Fields[i].FieldName;
                    strValue = rcdFeat.GetFldToStr(i);
                    row["字段值"] = strValue;
                    m_dt.Rows.Add(row);
                }
            }
            gridControl1.DataSource = m_dt;
        }

        /// <summary>
        /// Only a left double-click on a node that has a Tag (an object ID) does anything. The root
        /// node and empty space are ignored.
        /// </summary>
        private void treeList1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (m_mapControl == null || m_mpLyr == null)
                return;
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            //根据点击的树节点在地图中定位图元
            TreeListHitInfo hitInfo = treeList1.CalcHitInfo(e.Location);
            if (hitInfo == null)
                return;
            TreeListNode node = hitInfo.Node;
            if (node != null && node.Tag != null)
            {
                string strOid = node.Tag.ToString();
                long lBSM = 0;
                long.TryParse(strOid, out lBSM);
                if (lBSM <= 0)
                    return;
                // Passes the ID to bridadorJumpTo on the current map control. The layer is cast to
                // VectorLayer for the call.
                BaseMapOper.bridadorJumpTo(m_mapControl, m_mpLyr as VectorLayer, lBSM, true);
            }
        }
        #endregion
    }
}
