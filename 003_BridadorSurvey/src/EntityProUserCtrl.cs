/*
 * A DevExpress WinForms control that lets the user review and edit attributes of map entities. The
 * left pane is a tree with one root node per LyrParm layer, whose Tag holds the LyrParm, and one
 * child node per entity OID, whose Tag holds the OID as a long. The right pane is a grid bound to
 * a property table that entityObj builds for the focused node. Moving focus away from a child
 * writes its grid table back into the layer's own table, and any handler of BeforeUpdateParent can
 * veto that move. ModifyAtt later pushes each layer table's pending changes into its IVectorCls.
 * InitData must be called after construction so that the tree, the current layer and the first
 * grid all exist.
 */
namespace Bridador.Survey {
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Bridador.BaseClrCls;
    using Bridador.BaseOper;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.DXErrorProvider;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Columns;
    using DevExpress.XtraTreeList.Nodes;
    using System.Linq;
    using Bridador.BaseDC;
    using Bridador.BaseGisOper;
    using MapGIS.GeoDataBase;
    using DevExpress.XtraVerticalGrid;
    using MapGIS.GeoObjects.Info;
    using Bridador.BaseOneMap;
    using DevExpress.LookAndFeel;
    using DevExpress.XtraBars;
    using Bridador.BaseStat;
    using Bridador.GISControlCSharp;
    using Bridador.ToolOper;
    using DevExpress.XtraWizard;
    using MapGIS.GISControl;

    public class EntityProUserCtrl : XtraUserControl
    {
        public EntityProUserCtrl(List<LyrParm> parList, bool bJumptoRcd = true, bool bEditable = true, List<long> listOid = null, bool bMod = false, List<string> listMod = null)
        {
            // Gathers the Layer of each configuration entry and passes the list to EntityObj; the
            // list stays empty when the configuration is missing or has no entries.
            List<string> strlistLayername = new List<string>();
            DcbConfig DcbConfig = ReadConfiguration.GetObjectFromXmlModel(ReadModel.DcbConfig) as DcbConfig;//业务类型信息
            if (DcbConfig != null && DcbConfig.Info.Count > 0)
            {
                string tempLayer = "";
                for (int i = 0; i < DcbConfig.Info.Count; i++)
                {
                    tempLayer = DcbConfig.Info[i].Layer;
                    strlistLayername.Add(tempLayer);
                }
            }

            // listMod holds field names whose grid rows make the whole view non-editable (see
            // FocusedRowChanged), and listOid holds OIDs that AddNode leaves out of the tree.
            _bQueryMod = bMod;
            _listNotEditFld = listMod;
            _listNoDisplayOid = listOid;
            entityObj = new EntityObj(parList, strlistLayername, m_bJumptoRcd);
            // strType is the current layer name; SetGridStyle and CustomDrawCell compare it with
            // the configured layer list to choose which name column to use.
            entityObj.strType = entityObj.m_LyrPam.m_LayerName;
            m_bJumptoRcd = bJumptoRcd;
            // The designer controls must exist before Intitialize and the read-only settings below
            // touch them.
            InitializeComponent();
            Intitialize();
            // Read-only mode hides the tree checkboxes and locks both the tree and the grid.
            if (!bEditable)
            {
                entityTree.OptionsView.ShowCheckBoxes = false;
                entityTree.OptionsBehavior.Editable = false;

                entityProGridView.OptionsBehavior.ReadOnly = true;
            }
        }

        /// <summary>
        /// Builds the tree, makes the first layer current and, when the first root has children,
        /// focuses its first entity and binds that entity's property grid.
        /// </summary>
        public void InitData()
        {
            TreeInitialize();
            entityObj.m_LyrPam = entityObj.m_parList[0];
            IniToolBars(entityObj.m_LyrPam);

            TreeListNode fNode = entityTree.Nodes.FirstNode;
            if (fNode != null && fNode.HasChildren)
            {
                TreeListNode cNode1 = fNode.Nodes.FirstNode;
                entityTree.FocusedNode = cNode1;
                entityTree.RefreshNode(cNode1);
                GridInitialize(entityTree.FocusedNode);

                //设置属性值-面积单位
                int row = entityObj.GetRowHandleByName("面积单位");
                // Requiring row > 0 skips both a missing field (-1) and row 0, which the grid
                // treats as the layer row. For example, if "面积单位" sits at row 3 and is blank, it
                // becomes "1|平方米", a code|name pair of the same form that UpSFClsEntityAtt splits
                // on '|'.
                if (row > 0)
                {
                    object vlaue = entityProGridView.GetRowCellValue(row, "属性值");
                    string ts = vlaue == null ? "" : vlaue.ToString();
                    if (string.IsNullOrEmpty(ts))
                    {
                        entityProGridView.SetRowCellValue(row, "属性值", "1|平方米");
                    }
                }

                // Seeds rowLast, so that the first FocusedRowChanged knows which row was left.
                rowLast = entityProGridView.FocusedRowHandle;
                colLast = entityProGridView.FocusedColumn.VisibleIndex;
            }
        }

        /// <summary>
        /// Returns the temporary null-type overrides set by SetFldNullTypeTemp, which may be null.
        /// </summary>
        public Dictionary<string, EnumProNullType> GetFldNullTypeTemp()
        {
            return m_dicNullTypeTmp;
        }

        /// <summary>
        /// Needs a ParentForm. The splitter goes to a third of the form width, and every column
        /// gets an equal integer share of the grid width minus 20; for example, a 669-pixel grid
        /// with 3 columns gives (669-20)/3 = 216 pixels each.
        /// </summary>
        public void SetCtrls(bool bShowCheckBoxes = true)
        {
            int Width = this.ParentForm.Width;
            this.splitContainerControl1.SplitterPosition = Width / 3;
            entityTree.OptionsView.ShowCheckBoxes = bShowCheckBoxes;

            int gridWidth = entityProGridCtrl.Width - 20;
            System.Data.DataTable dt = entityProGridCtrl.DataSource as System.Data.DataTable;
            if (dt != null)
            {
                int colCount = dt.Columns.Count;
                if (colCount > 0 && gridWidth > 0)
                {
                    for (int i = 0; i < colCount; i++)
                    {
                        this.entityProGridView.Columns[i].Width = gridWidth / colCount;
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 in STATIC mode or when the focused node's Tag does not parse as a long, as
        /// with a root node's LyrParm; otherwise it returns the entity OID.
        /// </summary>
        public long GetCurNodeOid()
        {
            if (entityObj.CurGridMode == GridMode.STATIC)
            {
                return 0;
            }
            TreeListNode node = entityTree.FocusedNode;
            long Oid = 0;
            if (node.Tag != null)
            {
                long.TryParse(node.Tag.ToString(), out Oid);
            }
            return Oid;
        }

        #region 自定义区域

        private bool _bQueryMod = false;
        private List<string> _listNotEditFld = new List<string>();
        protected EntityObj entityObj = null;
        /// <summary>
        /// Node focused before the current one; it is repainted on the next focus change so that
        /// the highlight moves.
        /// </summary>
        public TreeListNode nodeLast = null;
        /// <summary>
        /// Grid row focused before the current one; FocusedRowChanged flushes its value, and in
        /// WRITESINGLE mode a value of 0 makes the value column read-only.
        /// </summary>
        private int rowLast = -1;
        private int colLast = -1;
        // ReSharper disable once InconsistentNaming
        private ParNodeMode parNodeMode = ParNodeMode.WRITEALL;
        private bool m_bJumptoRcd = true;
        private Dictionary<long, string> m_dicCode = new Dictionary<long, string>();

        protected Dictionary<string, EnumProNullType> m_dicNullTypeTmp = null;

        public delegate bool BeforeUpDateSfclsHandle(List<LyrParm> lstLyrPara);
        /// <summary>
        /// Raised by upDateAtt with all layer parameters before any write; a false result cancels
        /// the whole update.
        /// </summary>
        public event BeforeUpDateSfclsHandle BeforeUpDateSfcls;

        public delegate bool BeforeUpdateParentHandle(Dictionary<string, object> dicAtt);
        /// <summary>
        /// Raised when focus leaves an entity node, with the grid's column 0 names mapped to column
        /// 1 values; a false result puts focus back on that entity.
        /// </summary>
        public event BeforeUpdateParentHandle BeforeUpdateParent;
        private List<long> _listNoDisplayOid = null;

        /// <summary>
        /// Set just before focus is forced back to the old node, so that the nested
        /// FocusedNodeChanged this causes clears the flag instead of validating again.
        /// </summary>
        private bool bIllegalNodeChange = false;

        /// <summary>
        /// Set after a successful delete, so that upDateAtt treats layers with no pending changes
        /// as success.
        /// </summary>
        private bool bDeleted = false;
        //是否修改用水情况,生产情况默认值
        private bool m_bModifyPro = false;

        #region 属性改变时

        public delegate void FocusedOIDChangedHandle(System.Data.DataRow dataRow);
        /// <summary>
        /// Raised from GridInitialize with the layer table row whose OID matches the focused node.
        /// </summary>
        public event FocusedOIDChangedHandle FocusedOIDChanged;

        #endregion

        /// <summary>
        /// Turning off sorting and column moving keeps grid row handles equal to m_dt row indexes,
        /// which FocusedRowChanged, SetCurAtt and GetCurAtt depend on.
        /// </summary>
        private void Intitialize()
        {
            entityProGridView.OptionsView.ShowGroupPanel = false;
            entityProGridView.OptionsCustomization.AllowColumnMoving = false;
            entityProGridView.OptionsCustomization.AllowSort = false;
            entityProGridView.OptionsMenu.EnableColumnMenu = false;
            entityTree.OptionsView.ShowIndicator = false;
            entityTree.OptionsMenu.EnableColumnMenu = false;
        }

        /// <summary>
        /// The root caption is "layer(field)", with "实体号" shown when no title field is set. A child
        /// is added only for an OID that is not hidden and has an attribute record, and its caption
        /// is the title field value or, when that field is absent, the OID.
        /// </summary>
        private void AddNode(LyrParm lyrParm)
        {
            string strFldName = lyrParm.m_FldName;
            if (string.IsNullOrEmpty(strFldName))
            {
                strFldName = "实体号";
            }
            TreeListNode parentNode = entityTree.AppendNode(new object[] { lyrParm.m_LayerName + "(" + strFldName + ")" }, -1);
            parentNode.Tag = lyrParm;

            for (int j = 0; j < lyrParm.m_EntityNum.Count; j++)
            {
                long lngOid = lyrParm.m_EntityNum[j];
                if (_listNoDisplayOid != null && _listNoDisplayOid.Contains(lngOid))
                {
                    continue;
                }
                var eRecord = lyrParm.m_VectCls.GetAtt(lngOid);
                if (eRecord == null)
                {
                    continue;
                }
                TreeListNode childNode = null;
                //如果标题字段不存在
                var fld = eRecord.Fields.GetItem(lyrParm.m_FldName);
                if (fld == null)
                    childNode = entityTree.AppendNode(new object[] { lngOid.ToString() }, parentNode); //无标题
                else
                    childNode = entityTree.AppendNode(new object[] { eRecord.get_FldVal(lyrParm.m_FldName) }, parentNode);
                childNode.Tag = lngOid;
            }
        }

        /// <summary>
        /// Adds one root node per layer parameter, in list order; nothing is added when the list is
        /// null.
        /// </summary>
        private void TreeInitialize()
        {
            if (entityObj.m_parList == null)
                return;
            for (int i = 0; i < entityObj.m_parList.Count; i++) AddNode(entityObj.m_parList[i]);
        }

        /// <summary>
        /// Writes the fixed "E|林地使用权" value into the "宗地特征码" column of every grid row; any
        /// exception is swallowed.
        /// </summary>
        public void SetLdZdTzmDefault()
        {
            try
            {
                for (int i = 0; i < entityProGridView.RowCount; i++)
                {
                    entityProGridView.SetRowCellValue(i, "宗地特征码", "E|林地使用权");
                }
            }
            catch { }
        }

        private void IniToolBars(LyrParm lyrParm)
        {
            if (lyrParm == null)
            {
                return;
            }
        }

        /// <summary>
        /// Does nothing for a root node or for a grid without both name and value columns. In
        /// editable modes the name column is made read-only and sized to a third of the grid width;
        /// for a 669-pixel grid, the name column gets 669/3-8 = 215 and the value column 2*669/3-40
        /// = 406.
        /// </summary>
        private void SetGridStyle(TreeListNode node)
        {
            if (node == null || node.Tag == null) return; //根节点
            if (entityProGridView.Columns["属性字段名"] == null ||
                entityProGridView.Columns["属性值"] == null) return; // 单个属性编辑,省却无效操作
            if (GridMode.STATIC != entityObj.CurGridMode)
            {
                // Layers listed in the configuration show the "属性字段中文名" column; all other layers
                // show "属性字段名".
                if (entityObj._listStrLayer.Contains(entityObj.strType))
                {
                    entityProGridView.Columns["属性字段中文名"].OptionsColumn.ReadOnly = true;
                    entityProGridView.Columns["属性字段中文名"].Width = entityProGridCtrl.Width / 3 - 8;

                }
                else
                {
                    entityProGridView.Columns["属性字段名"].OptionsColumn.ReadOnly = true;
                    entityProGridView.Columns["属性字段名"].Width = entityProGridCtrl.Width / 3 - 8;

                }

                entityProGridView.Columns["属性值"].Width = 2 * entityProGridCtrl.Width / 3 - 40;
                // The "选择" column is sized only in WRITEALL mode, so the layout assumes it exists
                // then.
                if (GridMode.WRITEALL == entityObj.CurGridMode)
                    entityProGridView.Columns["选择"].Width = 30;
            }
        }

        /// <summary>
        /// Rebuilds the property grid for a node: pOid is 0 for a root node and the entity OID for
        /// a child.
        /// </summary>
        private void GridInitialize(TreeListNode node)
        {
            //若子节点为根目录则不显示表格
            if (node == null || node.Tag == null)
            {
                return;
            }
            long pOid;
            pOid = node.ParentNode == null ? 0 : (long)node.Tag;
            if (entityProGridCtrl.DataSource != null)
            {
                // Clearing the old columns and binding null before the new table lets the grid
                // create columns that match the new table.
                entityProGridView.Columns.Clear();
            }
            entityObj.CreateM_DT(pOid);
            entityProGridCtrl.DataSource = null;
            entityProGridCtrl.DataSource = entityObj.m_dt;
            entityProGridView.BestFitColumns();
            //属性字段改变时事件
            if (this.FocusedOIDChanged != null)
            {
                // Looks up the focused OID in the layer table. With pOid 0, a row is found only if
                // some record really has OID 0.
                if (entityObj.m_LyrPam.m_dt.Columns.Contains("OID"))
                {
                    var dataRows = entityObj.m_LyrPam.m_dt.Select(string.Format("OID = {0}", pOid));
                    if (dataRows != null && dataRows.Length > 0)
                    {
                        this.FocusedOIDChanged(dataRows[0]);
                    }
                }
            }
            if (GridMode.STATIC != entityObj.CurGridMode)
            {
                SetGridStyle(node);
                // Marks the freshly built grid table as unchanged, so that only edits made after
                // binding count as changes.
                entityObj.m_dt.AcceptChanges();
            }
        }

        #endregion

        #region 事件

        /// <summary>
        /// Column widths come from the grid width, so they are computed again when the control is
        /// resized.
        /// </summary>
        private void EntityProUserCtrl_SizeChanged(object sender, EventArgs e)
        {
            TreeListNode node = entityTree.FocusedNode;
            entityTree.RefreshNode(node);
            SetGridStyle(node);
        }

        private void entityTree_MouseClick(object sender, MouseEventArgs e)
        {
            entityTree.RefreshNode(entityTree.FocusedNode);

            long oid = 0;
            try
            {
                // The cast fails for a root node, whose Tag is a LyrParm, or when there is no
                // focused node; oid then stays 0.
                oid = (long)entityTree.FocusedNode.Tag;
            }
            catch
            {
            }

            //闪烁当前选择的图元
            ClickFlash(entityObj.m_LyrPam.m_VectCls, oid, entityObj.GetLyrSref());

        }

        ///<summary>
        ///闪烁指定图元
        ///</summary>
        ///<param name="vectCls">图元类</param>
        ///<param name="oid">图元oid</param>
        ///<param name="srefData">空间参考</param>
        private void ClickFlash(IVectorCls vectCls, long oid, MapGIS.GeoObjects.SpatialRef.SRefData srefData = null)
        {
            // Without a given spatial reference, the one the layer's database stores under the
            // class's SrID is used.
            if (srefData == null)
            {
                srefData = vectCls.GDataBase.SpatialRefMng.Get(vectCls.SrID);
            }
            MapGIS.GeoObjects.Geometry.IGeometry pGeometry = null;
            GeomInfo pGeomInfo = null;
            MapGIS.GeoObjects.Att.Record pRecord = null;
            //获取该图元信息
            vectCls.Get(oid, out pGeometry, out pRecord, out pGeomInfo);
            //闪烁该图元
            MapControl mapControl = BaseGlobalOper.bridadorGetCurMapCtrl(BaseGlobalOper.bridadorGetCurApplication());
            // Stops any current flash and replaces the focus data with this entity's geometry
            // before it starts flashing.
            if (mapControl != null)
            {
                mapControl.EndFlash();
                mapControl.ClearFocusData();
                mapControl.PushFocusData(pGeometry, pGeomInfo);
                mapControl.StartFlash(500, 5, 6);
            }
        }

        /// <summary>
        /// Writes the grid table back into the row for node's OID in the layer table held by the
        /// node's root. It returns false only for a null node, and callers pass only child nodes,
        /// whose Tag is a long.
        /// </summary>
        private bool UpdateParentDataTbl(TreeListNode node)
        {
            if (node == null) return false;
            TreeListNode pNode = node.RootNode;
            LyrParm lyrParm = (LyrParm)pNode.Tag;
            lyrParm.UpdateRowByDtSingle((long)node.Tag, (DataTable)entityProGridCtrl.DataSource);

            return true;
        }

        /// <summary>
        /// Sets the current layer and grid mode from the new node, commits the old entity's edits
        /// (unless a veto restores focus), then rebuilds the grid and repaints.
        /// </summary>
        private void entityTree_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            TreeListNode node = entityTree.FocusedNode;
            if (node.ParentNode == null)
            {
                entityObj.m_LyrPam = (LyrParm)node.Tag;
                // A root node edits the whole layer (WRITEALL) unless parNodeMode is STATIC; a
                // child node edits one record (WRITESINGLE).
                entityObj.CurGridMode = (parNodeMode == ParNodeMode.STATIC) ? GridMode.STATIC : GridMode.WRITEALL;
            }
            else
            {
                entityObj.m_LyrPam = (LyrParm)node.RootNode.Tag;
                entityObj.CurGridMode = GridMode.WRITESINGLE;
            }

            // Only an entity node has edits to commit; leaving a root node commits nothing.
            if (e.OldNode != null && (e.OldNode.ParentNode != null))
            {
                //底层单个编辑 ：ParNode父节点进行提示确认 ,在非底层改变非编辑选项时，若判定为非法则还原TreeList的焦点对象
                if (bIllegalNodeChange)
                {
                    bIllegalNodeChange = false;
                }
                else
                {
                    if (BeforeUpdateParent != null)
                    {
                        DataTable dt = (DataTable)entityProGridCtrl.DataSource;
                        int rowCount = dt.Rows.Count;
                        Dictionary<string, object> dicAtt = new Dictionary<string, object>();
                        for (int i = 0; i < rowCount; i++)
                        {
                            // Keys come from column 0 and values from column 1; a repeated key
                            // makes Add throw.
                            dicAtt.Add(dt.Rows[i][0].ToString(), dt.Rows[i][1]);
                        }

                        if (!BeforeUpdateParent.Invoke(dicAtt))
                        {
                            //非法节点转换非法产生，若为下层属性编辑则还原节点显示
                            bIllegalNodeChange = true;
                            // Restoring focus raises this handler again, and bIllegalNodeChange
                            // tells that nested call to skip validation.
                            entityTree.FocusedNode = e.OldNode;
                            return;
                        }
                    }

                    if (!UpdateParentDataTbl(e.OldNode))
                    {
                        //非法节点转换非法产生，若为下层属性编辑则还原节点显示
                        bIllegalNodeChange = true;
                        entityTree.FocusedNode = e.OldNode;
                        return;
                    }
                }
            }

            GridInitialize(node);
            // CustomDrawNodeCell colours the focused node, so both the old and the new node are
            // repainted.
            entityTree.RefreshNode(nodeLast);
            entityTree.RefreshNode(node);
            nodeLast = node;
        }

        /// <summary>
        /// Pushes the new check state down to every descendant, then brings every ancestor into
        /// line with it.
        /// </summary>
        private void entityTree_AfterCheckNode(object sender, NodeEventArgs e)
        {
            //影响下级
            SetCheckedChildNodes(e.Node, e.Node.CheckState);
            //影响上级
            SetCheckedParentNodes(e.Node, e.Node.CheckState);
        }

        public static void SetCheckedChildNodes(TreeListNode node, CheckState check)
        {

            int nodeCount = node.Nodes.Count;
            if (nodeCount <= 0)
            {
                return;
            }
            for (int i = 0; i < nodeCount; i++)
            {
                node.Nodes[i].CheckState = check;
                SetCheckedChildNodes(node.Nodes[i], check);
            }

        }

        /// <summary>
        /// A parent takes the child's state when every sibling matches it, and otherwise becomes
        /// Indeterminate; for example, two checked children and one unchecked give an Indeterminate
        /// parent. It recurses upward, comparing with the original state.
        /// </summary>
        public static void SetCheckedParentNodes(TreeListNode node, CheckState check)
        {
            if (node.ParentNode != null)
            {
                bool b = false;
                CheckState state;
                int nodeCount = node.ParentNode.Nodes.Count;
                for (int i = 0; i < nodeCount; i++)
                {
                    state = node.ParentNode.Nodes[i].CheckState;
                    if (!check.Equals(state))
                    {
                        b = !b;
                        break;
                    }
                }
                node.ParentNode.CheckState = b ? CheckState.Indeterminate : check;
                SetCheckedParentNodes(node.ParentNode, check);
            }
        }

        /// <summary>
        /// 下拉列表编辑项
        /// </summary>
        /// <param name="strLayer"></param>
        /// <param name="strFldName"></param>
        /// <param name="fldInfo"></param>
        /// <param name="bAllowInput">下拉列表是否可以输入文本</param>
        /// <returns></returns>
        private RepositoryItemComboBox GetCmbItems(string strLayer, string strFldName, FldInfo fldInfo, bool bAllowInput = false)
        {
            // A null result leaves the value column with its default editor.
            if (fldInfo == null)
                return null;

            RepositoryItemComboBox cmbCtrl = new RepositoryItemComboBox();
            //是否可以输入
            if (bAllowInput)
            {
                cmbCtrl.TextEditStyle = TextEditStyles.Standard;
            }
            else
            {
                cmbCtrl.TextEditStyle = TextEditStyles.DisableTextEditor;
            }

            // Optional fields get a leading empty item, so that a value can be cleared; MUST_FILL
            // fields do not get one.
            if (fldInfo.m_NullType != EnumProNullType.MUST_FILL)
            {
                cmbCtrl.Items.Add("");
            }

            for (int i = 0; i < fldInfo.strCmbList.Count; i++)
                cmbCtrl.Items.Add(fldInfo.strCmbList[i]);
            // A new repository item, with its own handler, is built each time the focused row
            // changes.
            cmbCtrl.SelectedIndexChanged += repositoryCmb_SelectedIndexChanged;
            return cmbCtrl;
        }

        private void repositoryCmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxEdit repositoryItemComboBox = sender as ComboBoxEdit;
            int rowHandle = entityProGridView.FocusedRowHandle;
            if (entityObj.CurGridMode != GridMode.STATIC && entityObj.m_LyrPam != null)
            {
                // Row 0 and invalid handles are skipped. The chosen item is converted according to
                // the field's code/name type before it is stored through GridValueChanged.
                if (rowHandle > 0)
                {
                    FldInfo dc = entityObj.GetRowFldInfo(rowHandle);
                    if (null != dc)
                    {

                        repositoryItemComboBox.Text = entityObj.ModifyCmbText(rowHandle, dc.m_CmbType, repositoryItemComboBox.SelectedItem.ToString());
                        entityObj.GridValueChanged(entityProGridView.FocusedRowHandle, repositoryItemComboBox.Text);

                    }
                }
            }
        }

        private RepositoryItemDateEdit GetDateItems(string strLayer, string strFldName, FldInfo fldInfo)
        {
            RepositoryItemDateEdit dateRep = new RepositoryItemDateEdit();
            // Typing is disabled, so dates can be entered only through the picker.
            dateRep.TextEditStyle = TextEditStyles.DisableTextEditor;
            return dateRep;
        }

        private RepositoryItemPopupContainerEdit GetPopupContainItems(string strLayer, string strFldName, FldInfo fldInfo, string strFldVal = null)
        {
            var code = strFldVal;
            // For fields that store names, the name is turned into a region code, so that the
            // popup tree can preselect the matching node.
            if (fldInfo.m_CmbType == EnumCodeOrName.NAME)
            {
                code = BridadorFrame.RegionTool.GetCodeByName(strFldVal, null);
            }
            RepositoryItemPopupContainerEdit xzqCtrl = new RepositoryItemPopupContainerEdit();
            xzqCtrl.TextEditStyle = TextEditStyles.DisableTextEditor;
            PopupRegionTree xzqTree = new PopupRegionTree(fldInfo.iRegionLevel, fldInfo.m_CmbType, fldInfo.iRegionLen);
            xzqTree.GetTree().SetFocusedRegionNode(code);
            xzqCtrl.PopupControl = xzqTree;
            xzqTree.AfterOnOK += popupTree_AfterOnOK;
            return xzqCtrl;
        }

        private void popupTree_AfterOnOK(object sender, EventArgs e)
        {
            PopupRegionTree popupTree = sender as PopupRegionTree;
            // An empty code from the popup is ignored; otherwise code and name are written into
            // the focused row.
            if (popupTree == null || popupTree.strCode == "")
            {
                return;
            }
            entityObj.ModifyXzxqCodeAndName(entityProGridView.FocusedRowHandle, popupTree.strCode);
        }

        /// <summary>
        /// Resets the value column, then chooses its editor by precedence: a temporary MUST_NULL
        /// and NULL_TYPE both make it read-only, then combo, region tree, date/time, plain edit,
        /// and typeable combo follow. Because the date check comes after CMB_TYPE and REGION_TREE,
        /// a date field with either of those types gets that editor.
        /// </summary>
        private void SetGridColEditTypeByFldInfo(FldInfo fldInfo, string strFldVal = null)
        {
            if (entityProGridView.Columns["属性值"] == null)
            {
                return;
            }
            bool bCanMod = true;
            entityProGridView.Columns["属性值"].ColumnEdit = null;
            entityProGridView.Columns["属性值"].OptionsColumn.ReadOnly = false;
            if (null == fldInfo)
                bCanMod = true;
            else
            {
                EnumProNullType nullType = EnumProNullType.CONDITON_FILL;
                if (m_dicNullTypeTmp != null && m_dicNullTypeTmp.TryGetValue(fldInfo.strFldName, out nullType) && nullType == EnumProNullType.MUST_NULL)
                {
                    entityProGridView.Columns["属性值"].OptionsColumn.ReadOnly = true;
                    bCanMod = false;
                }
                else if (fldInfo.m_EditType == EnumEditType.NULL_TYPE)
                {
                    entityProGridView.Columns["属性值"].OptionsColumn.ReadOnly = true;
                    bCanMod = false;
                }
                else if (fldInfo.m_EditType == EnumEditType.CMB_TYPE)
                    entityProGridView.Columns["属性值"].ColumnEdit
                        = GetCmbItems(entityObj.m_LyrPam.m_LayerName, fldInfo.strFldName, fldInfo);

                else if (fldInfo.m_EditType == EnumEditType.REGION_TREE)
                    entityProGridView.Columns["属性值"].ColumnEdit
                        = GetPopupContainItems(entityObj.m_LyrPam.m_LayerName, fldInfo.strFldName, fldInfo, strFldVal);

                else if (fldInfo.m_MGType == MapGIS.GeoObjects.Att.FieldType.Date || fldInfo.m_MGType == MapGIS.GeoObjects.Att.FieldType.Time)
                    entityProGridView.Columns["属性值"].ColumnEdit
                        = GetDateItems(entityObj.m_LyrPam.m_LayerName, fldInfo.strFldName, fldInfo);
                else if (fldInfo.m_EditType == EnumEditType.EDIT_TYPE)
                    bCanMod = true;
                else if (fldInfo.m_EditType == EnumEditType.CMB_EDIT_TYPE)
                {
                    entityProGridView.Columns["属性值"].ColumnEdit
                        = GetCmbItems(entityObj.m_LyrPam.m_LayerName, fldInfo.strFldName, fldInfo, true);
                }
                else bCanMod = false;
            }

            // In WRITEALL mode, the "选择" checkbox can be edited only for fields that can be
            // modified. In WRITESINGLE mode, row 0 is kept read-only.
            if (GridMode.WRITEALL == entityObj.CurGridMode)
                entityProGridView.Columns["选择"].OptionsColumn.AllowEdit = bCanMod;
            else if (GridMode.WRITESINGLE == entityObj.CurGridMode && 0 == rowLast)//Layer Field
            {
                entityProGridView.Columns["属性值"].OptionsColumn.ReadOnly = true;
            }
        }

        private void entityProGridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // The row being left must be flushed before rowLast is overwritten with the new
            // handle.
            entityObj.ModifyLastRowValNodeChild(rowLast);
            rowLast = entityProGridView.FocusedRowHandle;
            //===============更改属性值的光标样式, 及修改对应记录值==========================

            if (rowLast <= 0 || entityObj.CurGridMode == GridMode.STATIC)
            {
                SetGridColEditTypeByFldInfo(null);
            }
            else
            {
                // The row handle is used directly as an m_dt row index, which holds because
                // sorting is disabled.
                var strFldVal = string.Format("{0}", entityObj.m_dt.Rows[rowLast]["属性值"]);
                SetGridColEditTypeByFldInfo(entityObj.GetRowFldInfo(rowLast), strFldVal);
                var fldName = string.Format("{0}", entityObj.m_dt.Rows[rowLast][0]);
                if (!string.IsNullOrWhiteSpace(fldName))
                {
                    // Editable is switched for the whole view from the row's field name; when no
                    // list was given, the setting is left as it is.
                    if (null != _listNotEditFld)
                    {
                        if (_listNotEditFld.Contains(fldName))
                        {
                            entityProGridView.OptionsBehavior.Editable = false;
                        }
                        else
                        {
                            entityProGridView.OptionsBehavior.Editable = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both handlers pass the focused row and the edited column's field name on to entityObj.
        /// </summary>
        private void entityProGridView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            entityObj.GridValueChanged(entityProGridView.FocusedRowHandle, e.Column.FieldName);
        }

        private void entityProGridView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            entityObj.GridValueChanging(entityProGridView.FocusedRowHandle, e.Column.FieldName);
        }
        /// <summary>
        /// 网格绘制必须为空列
        /// </summary>
        private void entityProGridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            string _FieldName = "属性字段名";
            if (entityObj._listStrLayer.Contains(entityObj.strType))
            {
                _FieldName = "属性字段中文名";
            }
            if (GridMode.STATIC == entityObj.CurGridMode || entityObj.m_LyrPam == null) return;
            FldInfo fldInfo = entityObj.GetRowFldInfo(e.RowHandle);
            if (fldInfo == null)
            {
                return;
            }
            if ((m_dicNullTypeTmp != null))
            {
                EnumProNullType nullType = EnumProNullType.CONDITON_FILL;
                if (m_dicNullTypeTmp.TryGetValue(fldInfo.strFldName, out nullType))
                {
                    if (nullType == EnumProNullType.MUST_FILL && e.Column.FieldName == _FieldName)
                    {
                        e.Graphics.DrawString(e.DisplayText, entityProGridCtrl.Font, Brushes.Red, e.Bounds);
                        e.Handled = true;
                    }
                    else if (nullType == EnumProNullType.MUST_NULL)
                    {
                        e.Graphics.FillRectangle(new SolidBrush(System.Drawing.Color.DarkGray),
                            e.Bounds);
                    }
                }
            }
            if (e.RowHandle == 0 ||
                (fldInfo != null && fldInfo.m_EditType == EnumEditType.NULL_TYPE))
            {
                e.Graphics.FillRectangle(new SolidBrush(System.Drawing.Color.LightGray), e.Bounds);
            }
            else if (fldInfo != null && fldInfo.m_NullType == EnumProNullType.MUST_FILL && e.Column.FieldName == _FieldName)
            {
                e.Graphics.DrawString(e.DisplayText, entityProGridCtrl.Font, Brushes.Red, e.Bounds);
                e.Handled = true;
            }
        }
        #endregion

        #region 功能
        /// <summary>
        /// When set, upDateAtt reports failure for a layer that has no pending changes, unless a
        /// record was deleted.
        /// </summary>
        public void SetIsModifyPro(bool bModifyPro)
        {
            m_bModifyPro = bModifyPro; //是否修改用水情况,生产情况默认值
        }
        /// <summary>
        /// In WRITEALL mode, the grid values are first applied to the checked entities. The value
        /// returned is always the result of upDateAtt; the earlier b = true is overwritten.
        /// </summary>
        public bool ModifyAtt()
        {
            bool b = false;
            DebugTool.yDebugStr("判断类型");
            if (entityObj.CurGridMode == GridMode.WRITEALL)
            {
                DebugTool.yDebugStr("WRITEALL");
                b = true;
                DebugTool.yDebugStr("SetTfInfo");
                SetTfInfo();
                DebugTool.yDebugStr("SetTfInfo");
            }
            else
            {
                DebugTool.yDebugStr("else");
            }

            DebugTool.yDebugStr("upDateAtt");
            b = upDateAtt();
            DebugTool.yDebugStr("upDateAtt");

            return b;
        }
        ///<summary>更新属性信息</summary>
        ///<param name="dt">存储属性数据的数据表</param>
        ///<param name="vectCls">图元类</param>
        private bool UpSFClsEntityAtt(DataTable dt, IVectorCls vectCls)
        {
            if (dt == null || vectCls == null)
                return false;
            int dtRowCount = dt.Rows.Count;
            if (dtRowCount <= 0)
                return false;
            bool bResult = false;
            for (var i = 0; i < dtRowCount; i++)
            {
                var row = dt.Rows[i];
                bResult = UpSFClsEntityAtt(row, vectCls);
            }
            return bResult;
        }

        ///<summary>更新属性信息</summary>
        ///<param name="dr">存储属性数据的数据行</param>
        ///<param name="vectCls">图元类</param>
        private bool UpSFClsEntityAtt(DataRow dr, IVectorCls vectCls)
        {
            if (dr == null || vectCls == null)
                return false;

            //从传过来的row中取得该记录的OID
            long OID = (long)dr["OID"];
            //通过OID确定需要更新的记录
            var record = vectCls.GetAtt(OID);
            if (record == null)
                return false;
            //得到记录的字段数
            int fieldCount = record.Fields.Count;
            //将每一行与该记录的字段对应起来
            bool bResult;
            for (int j = 0; j < fieldCount; j++)
            {
                //记录的字段名称
                string fieldName = record.Fields.GetItem(j).FieldName;
                MapGIS.GeoObjects.Att.FieldType fieldTp = record.Fields.GetItem(j).FieldType;
                // Field types at or above USData are skipped.
                if (fieldTp >= MapGIS.GeoObjects.Att.FieldType.USData)
                {
                }
                else if (fieldTp == MapGIS.GeoObjects.Att.FieldType.Date)
                {
                    string t = dr[fieldName].ToString();
                    // A blank date is stored as today's date; text that cannot be parsed leaves
                    // the field unchanged.
                    if (t == "")
                    {
                        record.set_FldVal(fieldName, DateTime.Today);
                    }
                    else
                    {
                        DateTime dt;
                        if (DateTime.TryParse(t, out dt))
                        {
                            record.set_FldVal(fieldName, dt);
                        }
                    }
                }
                else
                {
                    // Fields that have no matching column in the row are left unchanged.
                    if (dr.Table != null && dr.Table.Columns.IndexOf(fieldName) < 0)
                    {
                        continue;
                    }
                    // A blank cell clears the field only when the record currently holds a value:
                    // Bool and Int16 fields are set to null, and all others to an empty string.
                    if (dr[fieldName] == null || dr[fieldName].ToString() == "")
                    {
                        var obj = record.get_FldVal(fieldName);
                        if (obj != null && obj.ToString() != "")
                        {
                            //用于清除属性字段的数据
                            if (fieldTp == MapGIS.GeoObjects.Att.FieldType.Bool || fieldTp == MapGIS.GeoObjects.Att.FieldType.Int16)
                            {
                                record.set_FldVal(fieldName, dr[fieldName] == null || dr[fieldName].ToString() == "" ? null : dr[fieldName]);
                            }
                            else
                            {
                                record.SetFldFromStr(fieldName, dr[fieldName] == null ? "" : dr[fieldName].ToString());
                            }
                        }
                    }
                    else
                    {
                        #region
                        // In WRITEALL mode, a "code|name" value is split according to the field's
                        // strSetValueTye: "0" stores the code and "1" stores the name. For
                        // example, "1|平方米" stores "1" or "平方米". A value that does not split into
                        // exactly two parts leaves both as "".
                        if (entityObj.CurGridMode == GridMode.WRITEALL)
                        {
                            var value = dr[fieldName];
                            string valueAll = "";
                            string valueCode = "";
                            string valueName = "";
                            if (value != null)
                            {
                                if (!string.IsNullOrEmpty(entityObj
                                    .m_LyrPam.m_FldsInfo
                                    .m_dicFldName2Info[fieldName]
                                    .strSetValueTye))
                                {
                                    valueAll = value.ToString();
                                    string[] valueAllList = valueAll.Split('|');
                                    if (valueAllList.Length == 2)
                                    {
                                        valueCode = valueAllList[0];
                                        valueName = valueAllList[1];
                                    }
                                }

                            }

                            if (entityObj.m_LyrPam.m_FldsInfo.m_dicFldName2Info[fieldName].strSetValueTye.Contains("0"))
                            {
                                record.SetFldFromStr(fieldName, valueCode);
                            }
                            else if (entityObj.m_LyrPam.m_FldsInfo.m_dicFldName2Info[fieldName].strSetValueTye.Contains("1"))

                            {
                                record.SetFldFromStr(fieldName, valueName);
                            }

                            else
                            {
                                record.SetFldFromStr(fieldName, dr[fieldName].ToString());
                            }
                                
                        }
                        else
                        {
                            record.SetFldFromStr(fieldName, dr[fieldName].ToString());

                        }
                        #endregion
                    }
                }
            }
            bResult = vectCls.UpdateAtt(OID, record);
            return bResult;
        }

        /// <summary>
        /// Commits the last focused entity's grid into its layer table, asks BeforeUpDateSfcls,
        /// then writes each layer's added, deleted and modified rows to its class.
        /// </summary>
        private bool upDateAtt()
        {

            if (entityObj.m_parList == null)
            {
                return false;
            }
            //更新非法的节点下父节点
            TreeListNode fnode = nodeLast;
            if (fnode != null && fnode.ParentNode != null)
            {
                //底层单个编辑 ：ParNode父节点进行提示确认 ,在非底层改变非编辑选项时，若判定为非法则还原TreeList的焦点对象
                if (!UpdateParentDataTbl(fnode))
                {
                    return false;
                }
            }

            int lpCount = entityObj.m_parList.Count;
            if (lpCount <= 0)
                return false;

            //属性修改前进行逻辑判断，若判断结果为假则不进行修改
            if (BeforeUpDateSfcls != null)
            {
                if (!BeforeUpDateSfcls.Invoke(entityObj.m_parList))
                {
                    return false;
                }
            }

            bool bResult = true;
            // bResult holds the last value assigned. For example, if the first layer's write fails
            // and the second has no changes while both flags are off, the result stays false.
            for (int i = 0; i < lpCount; i++)
            {
                DataTable dt = entityObj.m_parList[i].m_dt.GetChanges(DataRowState.Added
                   | DataRowState.Deleted | DataRowState.Modified);
                if (dt != null)
                {
                    bResult = UpSFClsEntityAtt(dt, entityObj.m_parList[i].m_VectCls);
                }
                else if (bDeleted)
                {
                    bResult = true;
                }
                else
                {
                    if (m_bModifyPro)
                    {
                        bResult = false;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Collects the checked children of the focused node, so it is meaningful when a root node
        /// is focused; it returns null when nothing is focused.
        /// </summary>
        protected List<long> GetCheckedOidLst()
        {
            TreeListNodes nodes = entityTree.FocusedNode == null ? null : entityTree.FocusedNode.Nodes;
            if (nodes == null) return null;
            List<long> lstOid = new List<long>();
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].CheckState == CheckState.Checked) lstOid.Add((long)nodes[i].Tag);
            }
            return lstOid;
        }

        /// <summary>
        /// If a single entity is being edited, this only moves focus to its root, which commits
        /// that entity's edits and switches the mode, so it must be called again. In WRITEALL mode,
        /// the grid's values are applied to every checked OID.
        /// </summary>
        public virtual void SetTfInfo()
        {
            if (entityObj.m_LyrPam == null) return;
            List<long> lstOid;
            Dictionary<string, object> dicXzqFldValue;
            if (GridMode.WRITEALL != entityObj.CurGridMode)
            {
                TreeListNode node = entityTree.FocusedNode;
                if (node.ParentNode != null)
                {
                    entityTree.FocusedNode = node.ParentNode;//更换焦点到父节点
                    return;
                }
            }
            //修改非当前节点下孩子节点记录选择框
            lstOid = GetCheckedOidLst();
            //修改当前节点下的记录属性
            dicXzqFldValue = new Dictionary<string, object>();
            entityObj.m_LyrPam.GetTfInfo((DataTable)entityProGridCtrl.DataSource, out dicXzqFldValue);
            entityObj.m_LyrPam.TfInfo(lstOid, dicXzqFldValue);
        }

        private void entityProGridView_CalcRowHeight(object sender, RowHeightEventArgs e)
        {
            // Shrinks the last grid row to 3 pixels.
            if (e.RowHandle == entityProGridView.RowCount - 1)
            {
                e.RowHeight = 3;
            }
        }

        private void entityTree_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            // Highlights the focused node; focus changes repaint the old and new nodes so that
            // this takes effect.
            if (e.Node == entityTree.FocusedNode)
            {
                e.Appearance.BackColor = System.Drawing.Color.LightBlue;
            }
        }

        #endregion
        private void entityTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var node = entityTree.FocusedNode;
            long oid = 0;
            try
            {
                // A root node or a missing node leaves oid at 0.
                oid = (long)node.Tag;
            }
            catch
            {
            }

            EntityObj.JumpToRecord(entityObj.m_LyrPam.m_VectCls, oid, entityObj.GetLyrSref(), this.m_bJumptoRcd, true);
        }
        /// <summary>
        /// Writes "属性值" straight into m_dt for the named field; it returns false when there is no
        /// table or the field is not found.
        /// </summary>
        public bool SetCurAtt(string strFldName, object objValue)
        {
            if (entityObj == null || entityObj.m_dt == null)
            {
                return false;
            }
            int rowCount = entityObj.GetRowHandleByName(strFldName);
            if (rowCount < 0)
            {
                return false;
            }
            entityObj.m_dt.Rows[rowCount]["属性值"] = objValue;
            return true;
        }


        /// <summary>
        /// On failure this returns a boxed false, so a caller must tell it apart from a real stored
        /// value.
        /// </summary>
        public object GetCurAtt(string strFldName)
        {
            if (entityObj == null || entityObj.m_dt == null)
            {
                return false;
            }
            int rowCount = entityObj.GetRowHandleByName(strFldName);
            if (rowCount < 0)
            {
                return false;
            }
            return entityObj.m_dt.Rows[rowCount]["属性值"];
        }

        /// <summary>
        /// Succeeds only for an entity node (level 1), filling in its layer class and OID.
        /// </summary>
        public bool GetCurEditOID(ref IVectorCls vcls, ref long oid)
        {
            TreeListNode cNode = this.entityTree.FocusedNode;
            if (cNode == null || cNode.Level != 1)
            {
                return false;
            }
            TreeListNode pNode = cNode.ParentNode;
            LyrParm lyrpar = pNode.Tag as LyrParm;
            oid = (long)cNode.Tag;
            vcls = lyrpar.m_VectCls;
            return true;
        }
        /// <summary>
        /// 临时修改值不必为空：用于扩出的记录属性编辑
        /// </summary>
        public void SetFldNullTypeTemp(Dictionary<string, EnumProNullType> dic)
        {
            m_dicNullTypeTmp = dic;
            entityProGridView.Invalidate();
        }
        /// <summary>
        /// 扩出的记录属性编辑-删除当前记录
        /// </summary>
        /// <returns></returns>
        public bool DeleteCurEdit()
        {
            TreeListNode cNode = this.entityTree.FocusedNode;
            //不允许删除父节点
            if (cNode == null || cNode.Level != 1)
            {
                return false;
            }
            TreeListNode pNode = cNode.ParentNode;
            LyrParm lyrpar = pNode.Tag as LyrParm;
            long oid = (long)cNode.Tag;
            IVectorCls vcls = lyrpar.m_VectCls;
            bool flag = vcls.Delete(oid);
            if (flag)
            {
                entityTree.DeleteNode(cNode);
                for (int i = 0; i < lyrpar.m_dt.Rows.Count; i++)
                {
                    if (oid == System.Convert.ToInt64(lyrpar.m_dt.Rows[i]["OID"].ToString()))
                    {
                        // RemoveAt drops the row outright rather than marking it Deleted, so
                        // GetChanges will not report it; bDeleted covers that case in upDateAtt.
                        lyrpar.m_dt.Rows.RemoveAt(i);
                        break;
                    }
                }
                bDeleted = true;
            }
            return flag;
        }
        /// <summary>
        /// 扩出的记录属性编辑-增加当前记录
        /// </summary>
        /// <returns>添加的记录oid</returns>
        public long AddRecord()
        {
            TreeListNode cNode = this.entityTree.FocusedNode;
            //无节点时无法添加
            if (cNode == null)
            {
                return -1;
            }
            TreeListNode pNode = null;
            if (cNode.Level == 1)
            {
                pNode = cNode.ParentNode;
            }
            else if (cNode.Level == 0)
            {
                pNode = cNode;
            }
            else
            {
                return -1;
            }
            LyrParm lyrpar = pNode.Tag as LyrParm;
            IVectorCls vcls = lyrpar.m_VectCls;
            if (!(vcls is ObjectCls))
            {
                return -1;
            }
            ObjectCls ocls = vcls as ObjectCls;
            // The empty record takes the class's field set and is appended with no geometry; the
            // new node is captioned with its OID and then focused.
            MapGIS.GeoObjects.Att.Record record = new MapGIS.GeoObjects.Att.Record();
            record.Fields = ocls.Fields;
            long oid = ocls.Append(null, record);
            TreeListNode cNodeNew = entityTree.AppendNode(new object[] { oid.ToString() }, pNode);
            cNodeNew.Tag = oid;
            pNode.Expanded = true;
            entityTree.FocusedNode = cNodeNew;
            return oid;
        }

        #region 界面

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        public DevExpress.XtraTreeList.TreeList entityTree;
        public DevExpress.XtraGrid.GridControl entityProGridCtrl;
        public DevExpress.XtraGrid.Views.Grid.GridView entityProGridView;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl2;
        private DevExpress.XtraEditors.MemoEdit memoEditFldTip;
        private DevExpress.XtraEditors.Repository.RepositoryItemSearchLookUpEdit repositoryItemSearchLookUpEdit1;
        private DevExpress.XtraGrid.Views.Grid.GridView repositoryItemSearchLookUpEdit1View;
        private DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit repositoryItemGridLookUpEdit1;
        private DevExpress.XtraGrid.Views.Grid.GridView repositoryItemGridLookUpEdit1View;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl4;

        /// <summary>
        /// Disposes the designer's component container before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the tree sits on the left and the grid on the right above a memo panel
        /// whose splitter starts at 0. It wires the tree, grid and size-change handlers; only
        /// labelControl4's colour legend is visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.entityTree = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.splitContainerControl2 = new DevExpress.XtraEditors.SplitContainerControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.entityProGridCtrl = new DevExpress.XtraGrid.GridControl();
            this.entityProGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemSearchLookUpEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemSearchLookUpEdit();
            this.repositoryItemSearchLookUpEdit1View = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemGridLookUpEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit();
            this.repositoryItemGridLookUpEdit1View = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.memoEditFldTip = new DevExpress.XtraEditors.MemoEdit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.entityTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2)).BeginInit();
            this.splitContainerControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.entityProGridCtrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.entityProGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchLookUpEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchLookUpEdit1View)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemGridLookUpEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemGridLookUpEdit1View)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditFldTip.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.entityTree);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.splitContainerControl2);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(923, 582);
            this.splitContainerControl1.SplitterPosition = 249;
            this.splitContainerControl1.TabIndex = 0;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // entityTree
            // 
            this.entityTree.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1});
            this.entityTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.entityTree.Location = new System.Drawing.Point(0, 0);
            this.entityTree.Name = "entityTree";
            this.entityTree.OptionsBehavior.Editable = false;
            this.entityTree.OptionsView.ShowCheckBoxes = true;
            this.entityTree.OptionsView.ShowIndicator = false;
            this.entityTree.Size = new System.Drawing.Size(249, 582);
            this.entityTree.TabIndex = 0;
            this.entityTree.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.entityTree_AfterCheckNode);
            this.entityTree.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.entityTree_FocusedNodeChanged);
            this.entityTree.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.entityTree_CustomDrawNodeCell);
            this.entityTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.entityTree_MouseClick);
            this.entityTree.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.entityTree_MouseDoubleClick);
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "图元列表";
            this.treeListColumn1.FieldName = "treeListColumn1";
            this.treeListColumn1.MinWidth = 32;
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.ReadOnly = true;
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            // 
            // splitContainerControl2
            // 
            this.splitContainerControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl2.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            this.splitContainerControl2.Horizontal = false;
            this.splitContainerControl2.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl2.Name = "splitContainerControl2";
            this.splitContainerControl2.Panel1.Controls.Add(this.labelControl4);
            this.splitContainerControl2.Panel1.Controls.Add(this.labelControl3);
            this.splitContainerControl2.Panel1.Controls.Add(this.entityProGridCtrl);
            this.splitContainerControl2.Panel1.Controls.Add(this.labelControl1);
            this.splitContainerControl2.Panel1.Controls.Add(this.labelControl2);
            this.splitContainerControl2.Panel1.Text = "Panel1";
            this.splitContainerControl2.Panel2.Controls.Add(this.memoEditFldTip);
            this.splitContainerControl2.Panel2.Text = "Panel2";
            this.splitContainerControl2.Size = new System.Drawing.Size(669, 582);
            this.splitContainerControl2.SplitterPosition = 0;
            this.splitContainerControl2.TabIndex = 1;
            this.splitContainerControl2.Text = "splitContainerControl2";
            // 
            // labelControl4
            // 
            this.labelControl4.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelControl4.Location = new System.Drawing.Point(3, 3);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(260, 14);
            this.labelControl4.TabIndex = 4;
            this.labelControl4.Text = "红色为必填,浅灰色为不可编辑,深灰色为必须填空";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.BackColor = System.Drawing.Color.DarkGray;
            this.labelControl3.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelControl3.Location = new System.Drawing.Point(111, 3);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(48, 14);
            this.labelControl3.TabIndex = 3;
            this.labelControl3.Text = "必须为空";
            this.labelControl3.Visible = false;
            // 
            // entityProGridCtrl
            // 
            this.entityProGridCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.entityProGridCtrl.Location = new System.Drawing.Point(0, 23);
            this.entityProGridCtrl.MainView = this.entityProGridView;
            this.entityProGridCtrl.Name = "entityProGridCtrl";
            this.entityProGridCtrl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSearchLookUpEdit1,
            this.repositoryItemGridLookUpEdit1});
            this.entityProGridCtrl.Size = new System.Drawing.Size(669, 554);
            this.entityProGridCtrl.TabIndex = 0;
            this.entityProGridCtrl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.entityProGridView});
            // 
            // entityProGridView
            // 
            this.entityProGridView.GridControl = this.entityProGridCtrl;
            this.entityProGridView.Name = "entityProGridView";
            this.entityProGridView.OptionsView.ColumnAutoWidth = false;
            this.entityProGridView.OptionsView.ShowGroupPanel = false;
            this.entityProGridView.OptionsView.ShowIndicator = false;
            this.entityProGridView.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Always;
            this.entityProGridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.entityProGridView_CustomDrawCell);
            this.entityProGridView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.entityProGridView_CalcRowHeight);
            this.entityProGridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.entityProGridView_FocusedRowChanged);
            this.entityProGridView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.entityProGridView_CellValueChanged);
            this.entityProGridView.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.entityProGridView_CellValueChanging);
            // 
            // repositoryItemSearchLookUpEdit1
            // 
            this.repositoryItemSearchLookUpEdit1.AutoHeight = false;
            this.repositoryItemSearchLookUpEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemSearchLookUpEdit1.Name = "repositoryItemSearchLookUpEdit1";
            this.repositoryItemSearchLookUpEdit1.View = this.repositoryItemSearchLookUpEdit1View;
            // 
            // repositoryItemSearchLookUpEdit1View
            // 
            this.repositoryItemSearchLookUpEdit1View.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.repositoryItemSearchLookUpEdit1View.Name = "repositoryItemSearchLookUpEdit1View";
            this.repositoryItemSearchLookUpEdit1View.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.repositoryItemSearchLookUpEdit1View.OptionsView.ShowGroupPanel = false;
            // 
            // repositoryItemGridLookUpEdit1
            // 
            this.repositoryItemGridLookUpEdit1.AutoHeight = false;
            this.repositoryItemGridLookUpEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemGridLookUpEdit1.Name = "repositoryItemGridLookUpEdit1";
            this.repositoryItemGridLookUpEdit1.View = this.repositoryItemGridLookUpEdit1View;
            // 
            // repositoryItemGridLookUpEdit1View
            // 
            this.repositoryItemGridLookUpEdit1View.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.repositoryItemGridLookUpEdit1View.Name = "repositoryItemGridLookUpEdit1View";
            this.repositoryItemGridLookUpEdit1View.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.repositoryItemGridLookUpEdit1View.OptionsView.ShowGroupPanel = false;
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelControl1.Location = new System.Drawing.Point(3, 3);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(48, 14);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "必须填写";
            this.labelControl1.Visible = false;
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.BackColor = System.Drawing.Color.LightGray;
            this.labelControl2.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelControl2.Location = new System.Drawing.Point(57, 3);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(48, 14);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "不可编辑";
            this.labelControl2.Visible = false;
            // 
            // memoEditFldTip
            // 
            this.memoEditFldTip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.memoEditFldTip.Location = new System.Drawing.Point(0, 0);
            this.memoEditFldTip.Name = "memoEditFldTip";
            this.memoEditFldTip.Size = new System.Drawing.Size(0, 0);
            this.memoEditFldTip.TabIndex = 0;
            // 
            // EntityProUserCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerControl1);
            this.Name = "EntityProUserCtrl";
            this.Size = new System.Drawing.Size(923, 582);
            this.SizeChanged += new System.EventHandler(this.EntityProUserCtrl_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.entityTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2)).EndInit();
            this.splitContainerControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.entityProGridCtrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.entityProGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchLookUpEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchLookUpEdit1View)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemGridLookUpEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemGridLookUpEdit1View)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditFldTip.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
