/*
 * Shows, layer by layer, the features that CheckDimensionOper.CheckDimension reports for the
 * geometry dimension given to the constructor, and collects the ones the user ticks. The
 * constructor reads the current map and its layers, runs the check in InitWork behind a progress
 * dialog, and adds one tree node per layer with results, tagged with that layer's index. Focusing
 * a node builds a check/OID/标识码 table once, caches it in m_dicMpLyrNo2Dt and binds it. m_dt is the
 * table in view. Grid and tree checkboxes are kept in step by SelState and SelTreeListState. 修复
 * gathers the checked OIDs into lstDimensionPara and sets DialogResult to OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.MGBaseSurvey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GISControl;
using MapGIS.PluginEngine;

namespace Bridador.Survey
{
    /// <summary>
    /// 简要说明：查看三维要素。
    /// 
    /// 原理说明：无。
    /// 
    /// 函数逻辑：无。
    /// </summary>
    public partial class FrmCheckDimension : HelpBaseForm
    {
        /// <summary>
        /// 属性表列：OID
        /// </summary>
        private const string Str_Col_OID = "OID";

        /// <summary>
        /// 属性表列：标识码
        /// </summary>
        private const string Str_Col_BSM = "标识码";

        /// <summary>
        /// 属性表列：选择
        /// </summary>
        private const string Str_Col_Check = "选择";


        #region 变量定义

        /// <summary>
        /// 属性：当前地图
        /// </summary>
        Map m_map = null;
        /// <summary>
        /// 属性：MapControl
        /// </summary>
        MapControl m_mapControl = null;

        /// <summary>
        /// 所有矢量图层名称列表
        /// </summary>
        List<string> m_LstMpLyrName = null;
        /// <summary>
        /// 所有缺陷图层列表
        /// </summary>
        List<MapLayer> m_lstMapLyr = null;
        /// <summary>
        /// 所有地图文档中的非伴生非注记图层要素编号关系
        /// </summary>
        Dictionary<int, List<long>> m_dicMpLyrNo2Oids = null;

        /// <summary>
        /// 所有图层的DataTable
        /// </summary>
        Dictionary<int, DataTable> m_dicMpLyrNo2Dt = new Dictionary<int, DataTable>();

        /// <summary>
        /// 当前图层的DataTable
        /// </summary>
        private DataTable m_dt = new DataTable();

        /// <summary>
        /// TreeList根节点对象
        /// </summary>
        TreeListNode m_rootNode = null;

        /// <summary>
        /// 三维的维数
        /// </summary>
        GeometryDimension m_diem = GeometryDimension.DimensionNULL;

        /// <summary>
        /// 是否仅检查可见图层
        /// </summary>
        private bool m_isActiver = false;

        /// <summary>
        /// 待修复的“三维数据检查”参数列表
        /// </summary>
        public List<CheckDimensionOper.DimensionPara> lstDimensionPara = null;
        #endregion

        #region 初始化

        /// <summary>
        /// 功能： 构造函数。
        /// 逻辑：无。
        /// </summary>
        public FrmCheckDimension(bool bActiver = false, GeometryDimension diem = GeometryDimension.Dimension3D)
        {
            // InitializeComponent must come first because InitializeBox and InitializeData use
            // gridView1 and treeList1. Both flags are stored before InitializeData, which passes
            // m_isActiver to the layer query and, through InitWork, m_diem to the check.
            InitializeComponent();
            m_isActiver = bActiver;
            m_diem = diem;

            InitializeBox();

            InitializeData();
        }

        /// <summary>
        /// 功能：初始化界面控件。
        /// 逻辑：无。
        /// </summary>
        private void InitializeBox()
        {
            //属性表
            gridView1.OptionsView.ShowGroupPanel = false;

            #region 图层树控件

            //创建列
            TreeListColumn txtCol1 = new TreeListColumn();
            // This is the tree's only column and it cannot be edited. InitTreeList appends nodes
            // with one-value arrays, so the caption built there lands in this column.
            txtCol1.Name = "Name";
            txtCol1.FieldName = "Name";
            txtCol1.Caption = "图层";
            txtCol1.Visible = true;
            txtCol1.VisibleIndex = 1;
            txtCol1.OptionsColumn.AllowMove = false;
            txtCol1.OptionsColumn.AllowEdit = false;
            txtCol1.OptionsColumn.AllowSize = true;
            txtCol1.OptionsColumn.AllowSort = false;
            this.treeList1.Columns.AddRange(new TreeListColumn[] { txtCol1 });

            treeList1.OptionsMenu.EnableColumnMenu = false;

            // With no indeterminate state, node.Checked is a plain true/false that
            // SelTreeListState writes and treeList1_AfterCheckNode reads.
            treeList1.OptionsView.ShowCheckBoxes = true;
            treeList1.OptionsBehavior.AllowIndeterminateCheckState = false;

            treeList1.Appearance.FocusedCell.BackColor = Color.AliceBlue;

            #endregion

            #region 属性表
            
            //选择
            m_dt.Columns.Add(Str_Col_Check, typeof(bool));
            //OID
            m_dt.Columns.Add(Str_Col_OID, typeof(string));
            //标识码
            m_dt.Columns.Add(Str_Col_BSM, typeof(string));

            // Sorting stays off because the double-click and checkbox handlers use the grid's row
            // handle as an index into m_dt.Rows. That index lines up only while the view keeps the
            // table's own row order.
            gridView1.OptionsCustomization.AllowSort = false;
            gridView1.OptionsMenu.EnableColumnMenu = false;
            #endregion
        }

        /// <summary>
        /// 功能：初始化界面控件―属性表。
        /// 逻辑：无。
        /// </summary>
        private void InitializeGrid()
        {
            // Each call makes a new empty table with the same three columns, in the same order, as
            // the one built in InitializeBox. The column settings below address the columns by
            // index: 0 is the check column, 1 is OID and 2 is 标识码.
            DataTable dt = new DataTable();
            //选择
            dt.Columns.Add(Str_Col_Check, typeof(bool));
            //OID
            dt.Columns.Add(Str_Col_OID, typeof(string));
            //标识码
            dt.Columns.Add(Str_Col_BSM, typeof(string));
            // The table is bound before gridView1.Columns is touched, because the view builds its
            // columns from the bound table.
            gridControl1.DataSource = dt;

            //选择
            gridView1.Columns[0].OptionsColumn.AllowMove = false;
            // Only the check column can be edited. MaxWidth keeps it narrow.
            gridView1.Columns[0].OptionsColumn.AllowEdit = true;
            gridView1.Columns[0].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Default;
            gridView1.Columns[0].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Default;
            gridView1.Columns[0].MaxWidth = 40;
            //OID
            gridView1.Columns[1].OptionsColumn.AllowMove = false;
            gridView1.Columns[1].OptionsColumn.AllowEdit = false;
            gridView1.Columns[1].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Default;
            gridView1.Columns[1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Default;
            //标识码
            gridView1.Columns[2].OptionsColumn.AllowMove = false;
            gridView1.Columns[2].OptionsColumn.AllowEdit = true;
            // AllowEdit with ReadOnly lets a 标识码 cell open an editor while its value cannot
            // change.
            gridView1.Columns[2].OptionsColumn.ReadOnly = true;
            gridView1.Columns[2].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Default;
            gridView1.Columns[2].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Default;

            // m_dt now points at the new empty table. InitGridControl fills it, and the focus
            // handler caches it for the current layer.
            m_dt = dt;
        }

        /// <summary>
        /// 功能：初始化数据。
        /// 逻辑：无。
        /// </summary>
        private void InitializeData()
        {
            //获取地图文档
            m_map = BaseGlobalOper.bridadorGetCurMap();
            // Without a map the form stays open with empty controls, and the layer query and check
            // are both skipped.
            if (m_map == null)
            {
                XtraMessageBox.Show("获取地图失败！");
                return;
            }

            // The map control may be null. gridView1_MouseDown checks this before jumping.
            m_mapControl = BaseGlobalOper.bridadorGetCurMapCtrl();

            //地图文档中的所有三维缺陷图层
            m_lstMapLyr = CheckDimensionOper.bridadorMapGetLinRegMapLayer(out m_LstMpLyrName, m_isActiver);

            // The call also fills m_LstMpLyrName through its out parameter. The two lists run in
            // parallel: one index is used everywhere as the layer number, as a key in
            // m_dicMpLyrNo2Oids and m_dicMpLyrNo2Dt, and as a node tag.
            if (m_lstMapLyr == null || m_lstMapLyr.Count <= 0)
            {
                XtraMessageBox.Show("当前地图文档不存在矢量图层！");
                return;
            }

            // The check runs in InitWork on this thread. The thread goes to FormProgress with the
            // layer list, which InitWork expects as its argument. m_dicMpLyrNo2Oids is read only
            // after the modal ShowDialog returns.
            Thread workThread = new Thread(InitWork);//检测线程
            FormProgress f = new FormProgress("正在进行三维数据检查", workThread, m_lstMapLyr);
            f.ShowDialog();

            #region 重置属性表数据表格

            // These are the same guards as in InitTreeList: a non-empty result with no more
            // entries than layer names. If they fail, the grid stays unbound and the tree empty,
            // and the empty-grid message is drawn.
            if (m_dicMpLyrNo2Oids != null && m_LstMpLyrName != null &&
                 m_dicMpLyrNo2Oids.Count <= m_LstMpLyrName.Count && m_dicMpLyrNo2Oids.Count > 0)
            {
                // Binding the constructor's empty m_dt creates the three grid columns so they can
                // be formatted. The first focused layer swaps in its own table.
                gridControl1.DataSource = m_dt;

                //选择
                gridView1.Columns[0].OptionsColumn.AllowMove = false;
                gridView1.Columns[0].OptionsColumn.AllowEdit = true;
                gridView1.Columns[0].AppearanceHeader.TextOptions.HAlignment =
                    DevExpress.Utils.HorzAlignment.Default;
                gridView1.Columns[0].AppearanceCell.TextOptions.HAlignment =
                    DevExpress.Utils.HorzAlignment.Default;
                gridView1.Columns[0].MaxWidth = 40;
                //OID
                gridView1.Columns[1].OptionsColumn.AllowMove = false;
                gridView1.Columns[1].OptionsColumn.AllowEdit = false;
                gridView1.Columns[1].AppearanceHeader.TextOptions.HAlignment =
                    DevExpress.Utils.HorzAlignment.Default;
                gridView1.Columns[1].AppearanceCell.TextOptions.HAlignment =
                    DevExpress.Utils.HorzAlignment.Default;
                //标识码
                gridView1.Columns[2].OptionsColumn.AllowMove = false;
                gridView1.Columns[2].OptionsColumn.AllowEdit = true;
                gridView1.Columns[2].OptionsColumn.ReadOnly = true;
                gridView1.Columns[2].AppearanceHeader.TextOptions.HAlignment =
                    DevExpress.Utils.HorzAlignment.Default;
                gridView1.Columns[2].AppearanceCell.TextOptions.HAlignment =
                    DevExpress.Utils.HorzAlignment.Default;

                //初始化属性节点
                InitTreeList();
            }
            #endregion
        }

        /// <summary>
        /// 功能：初始化树。
        /// </summary>
        private void InitTreeList()
        {
            if (m_dicMpLyrNo2Oids == null || m_LstMpLyrName == null)
            {
                return;
            }
            if (m_dicMpLyrNo2Oids.Count > m_LstMpLyrName.Count)
            {
                return;
            }
            if (m_dicMpLyrNo2Oids.Count <= 0)
            {
                return;
            }

            // The loop runs over the name indexes and skips layers with no result. For example,
            // names A, B, C with results {0: [5, 9], 2: [7]} give the nodes "A(2个)" tagged 0 and
            // "C(1个)" tagged 2.
            int iCount = m_LstMpLyrName.Count;
            string strLyrName = "";
            TreeListNode node = null;
            List<long> lstOids = null;
            for (int i = 0; i < iCount; i++)
            {
                if (!m_dicMpLyrNo2Oids.ContainsKey(i))
                {
                    continue;
                }

                lstOids = m_dicMpLyrNo2Oids[i];
            
                strLyrName = m_LstMpLyrName[i];
                if (string.IsNullOrWhiteSpace(strLyrName))
                {
                    strLyrName = "";
                }

                strLyrName = string.Format("{0}({1}个)",strLyrName,lstOids.Count);
                // With m_rootNode left at null, each layer node is added at the top level.
                node = treeList1.AppendNode(new object[] { strLyrName }, m_rootNode);
                // The tag holds the layer index as an int. GetMpLyrNo parses it back.
                node.Tag = i;
            }
        }

        /// <summary>
        /// 功能：检查数据。
        /// </summary>
        private void InitWork(object obj)
        {
            List<MapLayer> lstMapLyr = obj as List<MapLayer>;
            // On empty input m_dicMpLyrNo2Oids stays null, and InitializeData and the empty-grid
            // drawing treat that as "no results".
            if (lstMapLyr == null || lstMapLyr.Count <= 0)
            {
                return;
            }

            //图层数据检查
            m_dicMpLyrNo2Oids = CheckDimensionOper.CheckDimension(lstMapLyr, m_diem, true);
        }
        #endregion

        #region GridControl事件

        /// <summary>
        /// 功能：属性表格自定义背景事件。
        /// 逻辑：无。
        /// </summary>
        private void gridView1_CustomDrawEmptyForeground(object sender, DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs e)
        {
            DevExpress.XtraGrid.Views.Base.ColumnView gView = sender as DevExpress.XtraGrid.Views.Base.ColumnView;
            // The message is drawn only when the check found nothing at all. A layer whose table
            // cannot be built just shows a blank grid.
            if (m_dicMpLyrNo2Oids == null || m_dicMpLyrNo2Oids.Count <= 0)
            {
                string message = "不存在三维数据！";
                Font font = new Font("宋体", 10, FontStyle.Bold);
                Rectangle r = new Rectangle(e.Bounds.Top + 5, e.Bounds.Left + 30, e.Bounds.Right - 5, e.Bounds.Height - 5);
                e.Graphics.DrawString(message, font, Brushes.Red, r);
            }
        }
        #endregion

        #region TreeList树事件

        /// <summary>
        /// 功能：当当前聚焦节点发生变化时。
        /// </summary>
        private void treeList1_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            TreeListNode node = e.Node;
            int iMpLyrNo = -1;
            // iMpLyrNo stays -1 for a null node or a null tag, and -1 never matches a result key.
            GetMpLyrNo(node, out iMpLyrNo);

            // A node without results clears the grid.
            if (!m_dicMpLyrNo2Oids.ContainsKey(iMpLyrNo))
            {
                gridControl1.DataSource = null;
            }
            else if (!m_dicMpLyrNo2Dt.ContainsKey(iMpLyrNo))
            {
                // First visit to a layer: build a fresh table, fill it, then cache it under the
                // layer number.
                InitializeGrid();

                if (!InitGridControl(iMpLyrNo))
                {
                    gridControl1.DataSource = null;
                    // A null entry marks the layer as already tried. Later visits go to the branch
                    // below, set m_dt and the data source to null, and InitRepair skips the entry.
                    m_dicMpLyrNo2Dt[iMpLyrNo] = null;
                }
                else
                {
                    m_dicMpLyrNo2Dt[iMpLyrNo] = m_dt;
                }
            }
            else
            {
                // Later visits reuse the cached table, so checkbox states survive switching
                // between layers.
                m_dt = m_dicMpLyrNo2Dt[iMpLyrNo];
                gridControl1.DataSource = m_dt;
            }
        }

        /// <summary>
        /// 功能：初始化GridControl控件。
        /// </summary>
        private bool InitGridControl(int lMpLyrNo)
        {
            // Rows are appended to m_dt, so InitializeGrid must have replaced it with an empty
            // table just before this call.
            if (m_dt == null)
            {
                return false;
            }

            // The layer number must be a result key and must not exceed the layer list length
            // before it indexes m_lstMapLyr.
            if (!m_dicMpLyrNo2Oids.ContainsKey(lMpLyrNo) || lMpLyrNo > m_lstMapLyr.Count)
            {
                return false;
            }

            List<long> lLOids = m_dicMpLyrNo2Oids[lMpLyrNo];
            if (lLOids == null || lLOids.Count <= 0)
            {
                return false;
            }
           
            #region 初始化节点信息
            //提取非伴生非注记图层要素记录
            SFeatureCls vTmpFcls = m_lstMapLyr[lMpLyrNo].GetData() as SFeatureCls;
            // The layer's data must be a feature class with fields and at least one record, or no
            // rows are built.
            if (vTmpFcls == null || vTmpFcls.Fields == null || vTmpFcls.Count <= 0)
            {
                return false;
            }

            // Each OID is looked up in the returned map to fill the 标识码 column. A null result
            // becomes an empty map, so every row is still added, with no 标识码.
            Dictionary<long, string> dicOid2BSM = SurveyAttOper.GetOidToKeyVal(vTmpFcls, Str_Col_BSM, null);
            if (dicOid2BSM == null)
            {
                dicOid2BSM = new Dictionary<long, string>();
            }

            string strBsm = null;
            // Each OID in the check result becomes one unchecked row, in the result's order. The
            // long OID goes into a string column, so 42 is stored as "42", and InitRepair converts
            // it back with Convert.ToInt64.
            foreach (long lOid in lLOids)
            {
                strBsm = null;
                if (dicOid2BSM.ContainsKey(lOid))
                {
                    strBsm = dicOid2BSM[lOid];
                }

                DataRow row = m_dt.NewRow();
                row[Str_Col_Check] = false;
                row[Str_Col_OID] = lOid;
                row[Str_Col_BSM] = strBsm;

                m_dt.Rows.Add(row);
            }

            dicOid2BSM.Clear();
            #endregion

            return true;
        }

        /// <summary>
        /// 功能： 获取指定节点的树列表序
        /// </summary>
        private void GetMpLyrNo(TreeListNode node,out int MpLyrNo)
        {
            // -1 is the answer for a null node or a null tag.
            MpLyrNo = -1;
            if (node == null)
            {
                return;
            }

            object objTag = node.Tag;
            if (objTag == null)
            {
                return;
            }
            string strTag = objTag.ToString();

            // int.TryParse writes 0 when the text is not a number. Tags set in InitTreeList are
            // ints, so they parse back to their layer index.
            int.TryParse(strTag, out MpLyrNo);
        }

        #endregion

        #region GridView事件

        /// <summary>
        /// 功能：界面鼠标双击事件
        /// </summary>
        private void gridView1_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_mapControl == null)
            {
                return;
            }

            // A second left press counted by MouseDown acts as a double-click.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (e.Clicks == 2)//双击
            {
                GridHitInfo gridHit = gridView1.CalcHitInfo(new Point(e.X, e.Y));
                // A negative row handle means the press was not on a data row, such as the header
                // or the empty area.
                if (gridHit == null || gridHit.RowHandle < 0)
                {
                    return;
                }

                string strOid = m_dt.Rows[gridHit.RowHandle][Str_Col_OID] == null ? "" :
                     m_dt.Rows[gridHit.RowHandle][Str_Col_OID].ToString();
                long lOid = 0;
                // An OID that does not parse stays 0 and is rejected by the lOid <= 0 check below.
                long.TryParse(strOid, out lOid);

                // The focused tree node names the layer whose table is bound, so it decides which
                // layer the OID belongs to.
                TreeListNode node = treeList1.FocusedNode;
                int iMpLyrNo = -1;
                GetMpLyrNo(node, out iMpLyrNo);

                if (!m_dicMpLyrNo2Oids.ContainsKey(iMpLyrNo) || iMpLyrNo > m_lstMapLyr.Count || lOid <= 0)
                {
                    return;
                }

                // Moves the map view to the feature with this OID in the chosen layer, cast to
                // VectorLayer.
                BaseMapOper.bridadorJumpTo(m_mapControl, m_lstMapLyr[iMpLyrNo] as VectorLayer, lOid, true);
            }
        }

        #region 属性表点击按钮

        /// <summary>
        /// The three buttons act only on m_dt, the table of the focused layer, with codes 2 for
        /// select all, 1 for invert and 0 for clear.
        /// </summary>
        private void btnSelAll_Click(object sender, EventArgs e)
        {
            SelState(m_dt, 2);
        }

        private void btnSelOther_Click(object sender, EventArgs e)
        {
            SelState(m_dt, 1);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            SelState(m_dt, 0);
        }

        /// <summary>
        /// 选择状态
        /// nType 清空:0 反选:1 全选2
        /// </summary>
        private void SelState(DataTable dt, int nType, string strCol = Str_Col_Check)
        {
            // Nothing is done for an empty or missing table, a code outside 0 to 2, or a column
            // that is missing or not bool. Type.GetType("System.Boolean") is the same type as
            // typeof(bool).
            if ((dt == null || dt.Rows.Count <= 0) || nType < 0 || nType > 2
                 || dt.Columns[strCol] == null
                 || dt.Columns[strCol].DataType != Type.GetType("System.Boolean"))
            {
                return;
            }

            int count = dt.Rows.Count;
            bool carryFlag = false;
            for (int i = 0; i < count; i++)
            {
                // The current value matters only for invert. The cast relies on every row holding
                // a bool, which InitGridControl's rows start out with as false.
                carryFlag = (bool)dt.Rows[i][strCol];
                switch (nType)
                {
                    case 0:
                        carryFlag = false;
                        break;

                    case 1:
                        carryFlag = !carryFlag;
                        break;

                    case 2:
                        carryFlag = true;
                        break;
                }
                dt.Rows[i][strCol] = carryFlag;
            }

            // After the rows change, the focused node's checkbox is updated to match.
            SelTreeListState();
        }

        /// <summary>
        /// 选择树列表状态
        /// </summary>
        private void SelTreeListState()
        {
            if (m_dt == null || m_dt.Rows.Count <= 0)
            {
                return;
            }
            TreeListNode node = treeList1.FocusedNode;
            if (node == null)
            {
                return;
            }

            int iLen = m_dt.Rows.Count;
            bool carryFlag = false;
            for (int i = 0; i < iLen; i++)
            {
                // The node ends up checked when any row is ticked. For example, [false, true,
                // false] checks it, and all false unchecks it.
                carryFlag = (bool)m_dt.Rows[i][Str_Col_Check];
                
                if (carryFlag)
                {
                    carryFlag = true;
                    break;
                }
            }

            node.Checked = carryFlag;
        }

        #endregion

        #endregion

        #region 按钮事件

        /// <summary>
        /// 功能：退出
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 功能：选中第一个图层
        /// </summary>
        private void FrmCheckDimension_Load(object sender, EventArgs e)
        {
            // Clearing focus first makes the next assignment a real change, so
            // treeList1_FocusedNodeChanged runs for the first node and its table is built when the
            // form loads.
            treeList1.FocusedNode = null;//选中第一行
            if (treeList1.Nodes.Count > 0)
            {
                treeList1.FocusedNode = treeList1.Nodes[0];
            }
        }

        #endregion

        #region 表格多选编辑功能
        //属性表编辑哪一个checkbox列
        const string CHECK_FIELD_NAME = Str_Col_Check;

        /// <summary>
        /// 功能：属性表事件。
        /// </summary>
        private void gridView1_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            // Only edits to the check column on data rows are handled. e.Value is the new value
            // before the grid commits it, so it is written to m_dt at once for SelTreeListState to
            // see.
            if (e.Column.FieldName == CHECK_FIELD_NAME && e.RowHandle >= 0)
            {
                bool carryFlag = (bool)e.Value;
                m_dt.Rows[e.RowHandle][CHECK_FIELD_NAME] = carryFlag;
                SelTreeListState();

                // Closing the editor and updating the row commits the edit in the grid as well.
                gridView1.CloseEditor();
                gridView1.UpdateCurrentRow();
            }
        }
        #endregion

        private void treeList1_AfterCheckNode(object sender, NodeEventArgs e)
        {
            if (e.Node == null)
            {
                //没有选中对象
                return;
            }
            TreeListNode node = e.Node;
            int iMpLyrNo = -1;
            GetMpLyrNo(node, out iMpLyrNo);

            // Moving focus runs treeList1_FocusedNodeChanged, which builds and caches the layer's
            // table on its first visit, before the lookup below. The check state then spreads to
            // every row of that layer.
            treeList1.FocusedNode = node;

            if (!m_dicMpLyrNo2Dt.ContainsKey(iMpLyrNo))
            {
                return;
            }

            DataTable dt = m_dicMpLyrNo2Dt[iMpLyrNo];
            if (node.Checked)
            {
                SelState(dt, 2);
            }
            else
            {
                SelState(dt, 0);
            }
        }

        #region 处理按钮功能─修复

        /// <summary>
        /// 功能：修复
        /// </summary>
        private void btnDeal_Click(object sender, EventArgs e)
        {
            // If nothing can be collected the form stays open. Otherwise the public
            // lstDimensionPara holds the result, and DialogResult is set to OK.
            if (!InitRepair())
            {
                return;
            }

            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// 功能：初始化待修复数据
        /// </summary>
        private bool InitRepair()
        {
            // Only layers with a cached table are considered, and a table is built only when the
            // layer's node is focused.
            if (m_dicMpLyrNo2Dt == null || m_dicMpLyrNo2Dt.Count <= 0)
            {
                return false;
            }

            // A new list on each call keeps repeated clicks from piling up entries.
            lstDimensionPara = new List<CheckDimensionOper.DimensionPara>();

            CheckDimensionOper.DimensionPara para = null;
            DataTable dt = null;
            int iCount = 0;
            int iMpLyrNo = -1;
            List<long> lstOids = null;
            foreach(KeyValuePair<int, DataTable> item in m_dicMpLyrNo2Dt)
            {
                dt = item.Value;
                if (dt == null)
                {
                    continue;
                }
                iCount = dt.Rows.Count;

                lstOids = new List<long>();
                for (int i = 0; i < iCount; i++)
                {
                    // Checked rows give their OID, parsed back from the string column into a long.
                    bool carryFlag = (bool)dt.Rows[i][CHECK_FIELD_NAME];
                    if (carryFlag)
                    {
                        lstOids.Add(Convert.ToInt64(dt.Rows[i][Str_Col_OID]));
                    }
                }

                if (lstOids.Count <= 0)
                {
                    continue;
                }

                // The dictionary key is the layer index, so it picks the matching layer from
                // m_lstMapLyr. Each entry carries that layer, its checked OIDs and the form's
                // dimension.
                iMpLyrNo = item.Key;

                para = new CheckDimensionOper.DimensionPara();
                para.Dimension = m_diem;
                para.LstOids = lstOids;
                para.MpLyr = m_lstMapLyr[iMpLyrNo];

                lstDimensionPara.Add(para);
            }

            // No ticked rows in any layer shows a hint and returns false.
            if (lstDimensionPara.Count <=0)
            {
                XtraMessageBox.Show("请先选择需要处理的数据！","提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            return true;
        }

        #endregion
    }
}
