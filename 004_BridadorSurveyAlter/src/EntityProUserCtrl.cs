/*
 * Shows and edits the attributes of map entities across one or more vector layers, and writes
 * those edits back to the layer classes. The left tree holds one root node per layer, tagged with
 * its LyrParm, and one child node per entity, tagged with its long OID. Focusing a node rebuilds
 * the right grid from entityObj: a root node gives a table for the whole layer (STATIC or WRITEALL
 * mode), and a child gives a single-entity table (WRITESINGLE mode). When focus leaves a child,
 * its grid table is copied into the layer's DataTable, and subscribers can veto that copy.
 * ModifyAtt later pushes the changed rows of every layer DataTable into the vector classes. Call
 * InitData after construction so the tree and the first grid exist.
 */
using Bridador.BaseDC;
using Bridador.BaseOneMap;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;

namespace Bridador.SurveyAlter
{
    public class EntityProUserCtrl : UserControl
    {
        /// <summary>
        /// Query mode flag from the constructor; when set, IniToolBars returns straight away.
        /// </summary>
        private bool _bQueryMod = false;
        /// <summary>
        /// Field names whose rows switch off editing of the whole grid view when focused; null
        /// means no field is locked this way.
        /// </summary>
        private List<string> _listNotEditFld = new List<string>();
        // 宗地代码
        private bool m_bCheckZddm = false;
        // 范围编号 
        private bool m_bCheckFwbh = false;
        /// <summary>
        /// Per-field null rules supplied through SetFldNullTypeTemp. When present they take
        /// priority over the field's own rule, both in cell painting and in the choice of cell
        /// editor.
        /// </summary>
        private Dictionary<string, EnumProNullType> m_dicNullTypeTmp = null;
        /// <summary>
        /// Entity OIDs that get no tree node, and whose missing required fields CheckNotNull
        /// reports only as a general message without their OID.
        /// </summary>
        private List<long> _listNoDisplayOid = null;
        /// <summary>
        /// Set just before focus is forced back to the old node after a rejected save. The
        /// re-entrant FocusedNodeChanged call sees it, clears it and skips saving again.
        /// </summary>
        private bool bIllegalNodeChange = false;
        /// <summary>
        /// Set once DeleteCurEdit removes an entity, so that upDateAtt still reports success when
        /// no layer table has pending changes.
        /// </summary>
        private bool bDeleted = false;
        /// <summary>
        /// Re-entrancy guard for repositoryCmb_SelectedIndexChanged: it is false while the handler
        /// rewrites the combo text, so the event raised by that write is ignored.
        /// </summary>
        private bool _bChange = true;
        /// <summary>
        /// Set by SetIsModifyPro. When true, a layer with no pending row changes makes upDateAtt
        /// return false, unless an entity was deleted.
        /// </summary>
        private bool m_bModifyPro = false;

        /// <summary>
        /// Raised by upDateAtt with all layer parameters before anything is written; returning
        /// false cancels the whole write.
        /// </summary>
        public delegate bool BeforeUpDateSfclsHandle(List<LyrParm> lstLyrPara);
        public event BeforeUpDateSfclsHandle BeforeUpDateSfcls;

        /// <summary>
        /// Raised when focus leaves an entity node, with the grid's first column mapped to its
        /// second; returning false keeps focus on that entity.
        /// </summary>
        public delegate bool BeforeUpdateParentHandle(Dictionary<string, object> dicAtt);
        public event BeforeUpdateParentHandle BeforeUpdateParent;

        /// <summary>
        /// Raised by GridInitialize with the layer DataTable row whose OID matches the newly loaded
        /// node, when that layer table has an OID column.
        /// </summary>
        public delegate void FocusedOIDChangedHandle(DataRow dataRow);
        public event FocusedOIDChangedHandle FocusedOIDChanged;

        /// <summary>
        /// The layer names from the DcbConfig model are collected and handed to EntityObj together
        /// with the layer list. bEditable false turns the tree and grid read-only and hides bar2.
        /// bMod, listMod and listOid fill _bQueryMod, _listNotEditFld and _listNoDisplayOid before
        /// InitData needs them.
        /// </summary>
        public EntityProUserCtrl(List<LyrParm> parList, bool bJumptoRcd = true, bool bEditable = true, List<long> listOid = null, bool bMod = false, List<string> listMod = null)
        {
            List<string> bufList = new List<string>();
            // A missing or empty configuration leaves bufList empty rather than failing.
            DcbConfig dcbConfig = ReadConfiguration.GetObjectFromXmlModel(ReadModel.DcbConfig) as DcbConfig;
            if (dcbConfig != null && dcbConfig.Info.Count > 0)
            {
                string strLayer = "";
                for (int i = 0; i < dcbConfig.Info.Count; i++)
                {
                    strLayer = dcbConfig.Info[i].Layer;
                    bufList.Add(strLayer);
                }
            }
            _bQueryMod = bMod;
            _listNotEditFld = listMod;
            _listNoDisplayOid = listOid;
            entityObj = new EntityObj(parList, bufList, m_bJumptoRcd);
            entityObj.strType = entityObj.m_LyrPam.m_LayerName;
            entityObj.strType = entityObj.m_LyrPam.m_LayerName;
            m_bJumptoRcd = bJumptoRcd;
            // InitializeComponent must run before Intitialize and the editable switch, because
            // both touch the designer-created controls.
            InitializeComponent();
            Intitialize();
            if (!bEditable)
            {
                entityTree.OptionsBehavior.Editable = false;
                entityProGridView.OptionsBehavior.ReadOnly = true;
                bar2.Visible = false;
            }
        }

        /// <summary>
        /// 获取当前焦点节点的OID
        /// </summary>
        public long GetCurNodeOid()
        {
            // The grid shows a whole layer in STATIC mode, so no single entity is current and 0 is
            // returned.
            if (entityObj.CurGridMode == GridMode.STATIC)
                return 0;
            TreeListNode node = entityTree.FocusedNode;
            long lOid = 0;
            // Root nodes carry a LyrParm and children a long. A tag whose text does not parse as a
            // number leaves lOid at 0.
            if (node.Tag != null)
            {
                long.TryParse(node.Tag.ToString(), out lOid);
            }
            return lOid;
        }

        /// <summary>
        /// 设置图例提示文字，均为空时隐藏提示栏
        /// </summary>
        protected void HideLabelControl(string strTip1 = "", string strTip2 = "", string strTip3 = "")
        {
            // When all three texts are blank, bar2 is hidden and the labels are left untouched.
            if (string.IsNullOrWhiteSpace(strTip1) && string.IsNullOrWhiteSpace(strTip2) && string.IsNullOrWhiteSpace(strTip3))
            {
                bar2.Visible = false;
                return;
            }
            if (string.IsNullOrWhiteSpace(strTip1))
                labelControl1.Visible = false;
            else
                labelControl1.Text = strTip1;
            if (string.IsNullOrWhiteSpace(strTip2))
                labelControl2.Visible = false;
            else
                labelControl2.Text = strTip2;
            if (string.IsNullOrWhiteSpace(strTip3))
                labelControl3.Visible = false;
            else
                labelControl3.Text = strTip3;
        }

        // 返回阻碍数据修改的错误信息
        public string CheckNotNull()
        {
            // Returns an empty string when nothing blocks saving. Otherwise it returns a message
            // listing the OIDs of rows with empty required fields, with an extra line if any of
            // those rows belong to the hidden OIDs.
            List<string> listFldName = null;
            if (entityObj == null || entityObj.m_LyrPam == null || entityObj.m_LyrPam.m_dt == null || entityObj.m_LyrPam.m_dt.Rows.Count == 0)
                return "";
            DataTable dt = entityObj.m_LyrPam.m_dt;
            if (entityObj.m_LyrPam.m_FldsInfo != null && entityObj.m_LyrPam.m_FldsInfo.m_dicFldName2Info != null)
            {
                try
                {
                    // Required fields are those whose field info says MUST_FILL. Any failure while
                    // reading the field info is treated as no required fields, so the check
                    // passes.
                    listFldName = entityObj.m_LyrPam.m_FldsInfo.m_dicFldName2Info.Where(x => x.Value != null && x.Value.m_NullType == EnumProNullType.MUST_FILL).Select(x => x.Key).ToList();
                }
                catch
                {
                    listFldName = null;
                }
            }
            if (listFldName == null || listFldName.Count == 0)
                return "";
            List<string> removelist = new List<string>();
            foreach (var item in listFldName)
            {
                // Required fields with no column in the layer table cannot be checked and are
                // dropped first. Removal runs in a second loop because the list cannot change
                // while it is being enumerated.
                if (dt.Columns[item] == null)
                {
                    removelist.Add(item);
                    continue;
                }
            }
            foreach (var item in removelist)
            {
                listFldName.Remove(item);
            }
            bool bNoDisp = false;
            removelist .Clear();
            string strNo = "";
            string strOid = "";
            foreach (DataRow row in dt.Rows)
            {
                long lTmpOid = -1;
                object objTmp = row["oid"];
                // An OID that is missing, not numeric or below 1 is shown as an empty entry in the
                // message.
                if (objTmp == null || !long.TryParse(objTmp.ToString(), out lTmpOid) || lTmpOid < 1)
                    objTmp = "";
                foreach (string fldName in listFldName)
                {
                    // DBNull converts to an empty string, so null cells and whitespace-only cells
                    // both count as unfilled. Only the first empty required field matters per row;
                    // the break moves on to the next row.
                    if (row[fldName] == null || string.IsNullOrWhiteSpace(row[fldName].ToString()))
                    {
                        if (_listNoDisplayOid != null && _listNoDisplayOid.Contains(lTmpOid))
                        {
                            bNoDisp = true;
                        }
                        else
                            strNo = string.Format("{0},{1}", strNo, objTmp);
                        break;
                    }
                }
            }
            // Every entry is appended with a leading comma. For OIDs 3 and 7 strNo becomes ",3,7",
            // and trimming gives "3,7".
            strNo = strNo.Trim(',');
            if (string.IsNullOrWhiteSpace(strNo))
            {
                strOid = "";
                if(bNoDisp)
                {
                    strOid = "当前变更原图斑必填字段未完全填写";
                }
            }
            else
            {
                strOid = string.Format("实体号为[{0}]的图元必填属性(标红色的字段)未完全填写!", strNo);
                if (bNoDisp)
                {
                    strOid += "\r\n当前变更原图斑必填字段未完全填写";
                }
            }
            return strOid;
        }

        /// <summary>
        /// 单张图数据初始化 该函数将会对树节点首个图元默认刷新
        /// </summary>
        // 初始化
        public void InitData()
        {
            // Builds the tree, makes the first layer current and focuses the first entity of the
            // first layer, then loads its grid. A first layer with no entities leaves the grid
            // unloaded.
            TreeInitialize();
            entityObj.m_LyrPam = entityObj.m_parList[0];
            IniToolBars(entityObj.m_LyrPam);
            TreeListNode nodeTmp = entityTree.Nodes.FirstNode;
            // 2016年4月12日14:59:33:针对初始化，若是图层树的第一个节点不具有叶子节点后，将会导致系统崩溃
            if (nodeTmp != null && nodeTmp.HasChildren)
            {
                TreeListNode nodeNext = nodeTmp.Nodes.FirstNode;
                // Setting FocusedNode raises FocusedNodeChanged, which already loads the grid.
                // GridInitialize below then rebuilds it for the same node.
                entityTree.FocusedNode = nodeNext;//默认加载首个节点的属性表
                entityTree.RefreshNode(nodeNext);

                GridInitialize(entityTree.FocusedNode);//初始化列表

                // The check n > 0 matches the rest of the control, which treats grid row 0 as a
                // non-editable header row. An empty area-unit value is seeded with the code|name
                // pair "1|平方米".
                int n = entityObj.GetRowHandleByName("面积单位");
                if (n > 0)
                {
                    object objTmp = entityProGridView.GetRowCellValue(n, "属性值");
                    string strValue = objTmp != null ? objTmp.ToString() : "";
                    // 初始化为 1 | 平方米
                    if (string.IsNullOrEmpty(strValue))
                    {
                        entityProGridView.SetRowCellValue(n, "属性值", "1|平方米");
                    }
                }

                // Seeds the previous-row tracking that FocusedRowChanged and
                // SetGridColEditTypeByFldInfo rely on.
                rowLast = this.entityProGridView.FocusedRowHandle;
                colLast = this.entityProGridView.FocusedColumn.VisibleIndex;
            }
        }
        private void Intitialize()
        {
            // Locks the grid layout: rows must keep their order, because row handles are used as
            // indexes into entityObj.m_dt throughout this class.
            entityProGridView.OptionsView.ShowGroupPanel = false;
            entityProGridView.OptionsCustomization.AllowColumnMoving = false;
            entityProGridView.OptionsCustomization.AllowSort = false;
            entityProGridView.OptionsMenu.EnableColumnMenu = false;

            entityTree.OptionsView.ShowIndicator = false;
            entityTree.OptionsMenu.EnableColumnMenu = false;
        }

        /// <summary>
        /// 属性树添加图元节点项
        /// </summary>
        private void AddNode(LyrParm lyrParm)
        {
            // The root caption shows the layer name and the field used to label entities, for
            // example "layer(实体号)" when no field is set.
            string strFldName = lyrParm.m_FldName;
            if (string.IsNullOrEmpty(strFldName))
                strFldName = "实体号";

            // 添加节点
            TreeListNode node = entityTree.AppendNode(new object[] { lyrParm.m_LayerName + "(" + strFldName + ")" }, -1);
            // Root tags are LyrParm objects and child tags are boxed long OIDs. The casts
            // elsewhere (UpdateParentDataTbl, GetCurEditOID, AddRecord) depend on this split.
            node.Tag = lyrParm;

            // 添加列表图元内项 
            for (int i = 0; i < lyrParm.m_EntityNum.Count; i++)
            {
                long lOid = lyrParm.m_EntityNum[i];
                if (_listNoDisplayOid != null && _listNoDisplayOid.Contains(lOid))
                {
                    continue;
                }
                // Entities whose attribute record cannot be read get no node.
                MapGIS.GeoObjects.Att.Record rcd = lyrParm.m_VectCls.GetAtt(lOid);
                if (rcd == null)
                    continue;

                TreeListNode nodetmp = null;
                Field field = rcd.Fields.GetItem(lyrParm.m_FldName);
                // When the label field is missing from the record, the OID itself becomes the node
                // text.
                if (field == null)
                {
                    nodetmp = entityTree.AppendNode(new object[] { lOid.ToString() }, node);
                }
                else
                {
                    nodetmp = entityTree.AppendNode(new object[] { rcd.get_FldVal(lyrParm.m_FldName) }, node);
                }
                nodetmp.Tag = lOid;
            }
        }

        private void TreeInitialize()
        {
            if (entityObj.m_parList == null)
                return;
            for (int i = 0; i < entityObj.m_parList.Count; i++)
                AddNode(entityObj.m_parList[i]);
        }

        private void ImageLstInitialize()
        {

        }

        /// <summary>
        /// Writes "E|林地使用权" into the "宗地特征码" column of every grid row. Any exception, such as that
        /// column not existing, is swallowed.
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
            catch
            {
            }
        }

        private void IniToolBars(LyrParm lyrParm)
        {
            if (_bQueryMod == true)
            {
                return;
            }
            if (lyrParm == null)
                return;
        }

        // 改变属性网格的样式
        private void SetGridStyle(TreeListNode node)
        {
            // Only the name column and the value column are resized; the first third minus 8
            // pixels goes to the name. For a grid 449 pixels wide that is 449/3-8 = 141 for the
            // name and 2*449/3-40 = 259 for the value.
            if ((node == null) || (node.Tag == null))
                return;
            if ((entityProGridView.Columns["属性字段名"] == null) || (entityProGridView.Columns["属性值"] == null))
                return;

            if (entityObj.CurGridMode != GridMode.STATIC)
            {
                // For layer types in EntityObj's layer list the grid names its fields in the
                // "属性字段中文名" column instead of "属性字段名". CustomDrawCell makes the same choice.
                if (entityObj._listStrLayer.Contains(entityObj.strType))
                {
                    this.entityProGridView.Columns["属性字段中文名"].OptionsColumn.ReadOnly = true;
                    this.entityProGridView.Columns["属性字段中文名"].Width = entityProGridCtrl.Width / 3 - 8;
                }
                else
                {
                    this.entityProGridView.Columns["属性字段名"].OptionsColumn.ReadOnly = true;
                    this.entityProGridView.Columns["属性字段名"].Width = entityProGridCtrl.Width / 3 - 8;
                }
                this.entityProGridView.Columns["属性值"].Width = 2 * entityProGridCtrl.Width / 3 - 40;
                if (entityObj.CurGridMode == GridMode.WRITEALL)
                    entityProGridView.Columns["选择"].Width = 30;
            }
        }

        // 网格初始化
        private void GridInitialize(TreeListNode node)
        {
            if ((node == null) || (node.Tag == null))
                return;

            // Root nodes load with OID 0, which CreateM_DT receives for the whole-layer table.
            // Children pass their own OID.
            long oid = node.ParentNode == null ? 0 : (long)node.Tag;
            // Clears old columns before rebinding, so columns from a previous table shape do not
            // linger.
            if (entityProGridCtrl.DataSource != null)
                entityProGridView.Columns.Clear();

            entityObj.CreateM_DT(oid);
            entityProGridCtrl.DataSource = entityObj.m_dt;

            if (entityObj.m_dt.Columns.Contains("二进制大对象"))
            {
                entityProGridView.Columns["二进制大对象"].Visible = false;
            }

            if (FocusedOIDChanged != null)
            {
                if (entityObj.m_LyrPam.m_dt.Columns.Contains("OID"))
                {
                    // The filter text is built from a long, so it is always a plain numeric
                    // comparison.
                    DataRow[] rows = entityObj.m_LyrPam.m_dt.Select(string.Format("OID = {0}", oid));
                    if (rows != null && rows.Length != 0)
                    {
                        FocusedOIDChanged.Invoke(rows[0]);
                    }
                }
            }

            if (entityObj.CurGridMode != GridMode.STATIC)
            {
                SetGridStyle(node);
                // Marks the freshly built grid table as unchanged, so only the user's later edits
                // show up as changes.
                entityObj.m_dt.AcceptChanges();
            }
        }

        private void EntityProUserCtrl_SizeChanged(object sender, EventArgs e)
        {
            // Repaints the focused node and recomputes the column widths for the new control
            // width.
            TreeListNode node = entityTree.FocusedNode;
            entityTree.RefreshNode(node);
            SetGridStyle(node);
        }

        private void entityTree_MouseClick(object sender, MouseEventArgs e)
        {
            entityTree.RefreshNode(entityTree.FocusedNode);
            long lOid = 0;
            try
            {
                // A root node's tag is not a long, so the cast fails and the flash is asked for
                // OID 0.
                lOid = (long)entityTree.FocusedNode.Tag;
            }
            catch
            {

            }
            AlterCommonOper.ClickFlash(entityObj.m_LyrPam.m_VectCls, lOid, entityObj.GetLyrSref());
        }

        /// <summary>
        /// Copies the current grid table into the entity's row of its root layer's table. It
        /// returns false only for a null node; a child whose root tag is not a LyrParm throws.
        /// </summary>
        private bool UpdateParentDataTbl(TreeListNode node)
        {
            if (node == null)
                return false;
            TreeListNode lastParentNode = node.RootNode;
            LyrParm lastLyrParm = lastParentNode.Tag as LyrParm;
            lastLyrParm.UpdateRowByDtSingle((long)node.Tag, (DataTable)entityProGridCtrl.DataSource);
            return true;
        }

        private void entityTree_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            TreeListNode node = entityTree.FocusedNode;
            // Root nodes show the whole layer, writable unless parNodeMode is STATIC, with the
            // first main-menu item hidden. Entity nodes show one entity in WRITESINGLE mode with
            // that item visible.
            if (node.ParentNode == null)
            {
                entityObj.m_LyrPam = node.Tag as LyrParm;
                entityObj.CurGridMode = parNodeMode == ParNodeMode.STATIC ? GridMode.STATIC : GridMode.WRITEALL;
                if (barManagerTools.MainMenu.ItemLinks.Count > 0)
                {
                    barManagerTools.MainMenu.ItemLinks[0].Visible = false;
                }
            }
            else
            {
                entityObj.m_LyrPam = node.RootNode.Tag as LyrParm;
                entityObj.CurGridMode = GridMode.WRITESINGLE;
                if (barManagerTools.MainMenu.ItemLinks.Count > 0)
                {
                    barManagerTools.MainMenu.ItemLinks[0].Visible = true;
                }
            }

            // 如果需要处理上一个节点并且上一个节点不为空
            if (e.OldNode != null && e.OldNode.ParentNode != null)
            {
                // This branch runs when the handler re-enters after focus was forced back.
                // Clearing the flag here skips both the veto call and the save, so the rejected
                // edits stay in the grid.
                if (bIllegalNodeChange)
                {
                    bIllegalNodeChange = false;
                }
                else
                {
                    if (BeforeUpdateParent != null)
                    {
                        // Column 0 of the grid table holds field names and column 1 holds values.
                        // Dictionary.Add throws if two rows share a name.
                        DataTable dt = (DataTable)entityProGridCtrl.DataSource;
                        int iRowCnt = dt.Rows.Count;
                        Dictionary<string, object> dicTmp = new Dictionary<string, object>();
                        for (int i = 0; i < iRowCnt; i++)
                        {
                            dicTmp.Add(dt.Rows[i][0].ToString(), dt.Rows[i][1]);
                        }
                        if (!BeforeUpdateParent.Invoke(dicTmp))
                        {
                            // 非法
                            bIllegalNodeChange = true;
                            // Moving focus back raises this handler again, and bIllegalNodeChange
                            // makes that call reload the old node's grid without saving.
                            entityTree.FocusedNode = e.OldNode;
                            return;
                        }
                    }

                    if (!UpdateParentDataTbl(e.OldNode))
                    {
                        // 非法
                        bIllegalNodeChange = true;
                        entityTree.FocusedNode = e.OldNode;
                        return;
                    }
                }
            }
            // The grid is rebuilt only after the old node's data is saved, because GridInitialize
            // replaces the DataSource that was just read.
            GridInitialize(node);

            // nodeLast is repainted so its focus highlight from CustomDrawNodeCell goes away.
            entityTree.RefreshNode(nodeLast);
            entityTree.RefreshNode(node);
            nodeLast = node;
        }

        // 自动选择了根节点的子节点的选择框
        private void entityTree_AfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            // Checking a node sets every descendant to the same state, then updates the ancestors.
            AlterCommonOper.SetCheckedChildNodes(e.Node, e.Node.CheckState);
            AlterCommonOper.SetCheckedParentNodes(e.Node, e.Node.CheckState);
        }

        /// <summary>
        /// The node focused before the current one. upDateAtt saves it first if it is an entity
        /// node.
        /// </summary>
        public TreeListNode nodeLast = null;

        /// <summary>
        /// Handle of the grid row focused before the current change. FocusedRowChanged passes it to
        /// ModifyLastRowValNodeChild before replacing it.
        /// </summary>
        int rowLast = -1;
        int colLast = -1;

        /// <summary>
        /// Per-field lists of allowed combo values, keyed by field name, that GetCmbItems filters
        /// with. When null or lacking a field's key, every configured item is offered.
        /// </summary>
        protected Dictionary<string, List<string>> dicCmbSel = null;

        /// <summary>
        /// 属性编辑界面树节点的产生模式
        /// </summary>
        private ParNodeMode parNodeMode = ParNodeMode.WRITEALL;

        /// <summary>
        /// Passed to JumpToRecord on double-click.
        /// </summary>
        private bool m_bJumptoRcd = true;

        /// <summary>
        /// 支持选择的列表可编辑的基础上建立的一个缓存(字符，值)
        /// </summary>
        private Dictionary<long, string> m_dicCode = new Dictionary<long, string>();

        /// <summary>
        /// 属性树不同类型图层，属性列表名称
        /// </summary>
        protected EntityObj entityObj = null;


        /// <summary>
        /// Builds the dropdown for a combo-edited field, with typing allowed only when bAllowInput
        /// is true. Items come from the field's configured list filtered by dicCmbSel, or from
        /// dicCmbSel alone when no list is configured.
        /// </summary>
        private RepositoryItemComboBox GetCmbItems(string strLayer, string strFldName, FldInfo fldInfo, bool bAllowInput = false)
        {
            if (fldInfo == null)
                return null;

            RepositoryItemComboBox cmbItem = new RepositoryItemComboBox();
            if (bAllowInput)
            {
                cmbItem.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard; //允许按键编辑
            }
            else
            {
                cmbItem.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;//不允许按键编辑
            }

            //可以为空值的话，则增加空值
            if (fldInfo.m_NullType != EnumProNullType.MUST_FILL)
            {
                List<string> listSel = null;
                if (dicCmbSel != null)
                {
                    if (dicCmbSel.ContainsKey(fldInfo.strFldName))
                    {
                        listSel = dicCmbSel[fldInfo.strFldName];
                    }
                }
                if (listSel == null || listSel.Contains(""))
                {
                    cmbItem.Items.Add("");
                }
            }

            // With no configured list, the filter entries themselves become the items, and "" is
            // skipped because the blank is handled above.
            if (fldInfo.strCmbList == null || fldInfo.strCmbList.Count == 0)
            {
                List<string> listSel = null;
                if (dicCmbSel != null)
                {
                    if (dicCmbSel.ContainsKey(fldInfo.strFldName))
                    {
                        listSel = dicCmbSel[fldInfo.strFldName];
                    }
                }
                if (listSel != null && listSel.Count > 0)
                {
                    foreach (string item in listSel)
                    {
                        if (item != "")
                        {
                            cmbItem.Items.Add(item);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < fldInfo.strCmbList.Count; i++)
                {
                    List<string> listSel = null;
                    if (dicCmbSel != null)
                    {
                        if (dicCmbSel.ContainsKey(fldInfo.strFldName))
                        {
                            listSel = dicCmbSel[fldInfo.strFldName];
                        }
                    }
                    bool bAdd = false;
                    // Configured entries are "code|name" strings. A filter value x keeps an entry
                    // when it matches by prefix "x|", by suffix "|x", or exactly, depending on
                    // m_CmbType and strSetValueTye. For example, entry "01|A" with filter ["01"]
                    // passes a CODE match because "01|A" starts with "01|".
                    if (listSel == null)
                    {
                        bAdd = true;
                    }
                    else
                    {
                        List<string> listTmp = null;
                        if (fldInfo.m_CmbType == EnumCodeOrName.ALL)
                        {
                            if (fldInfo.strSetValueTye == "0")
                            {
                                listTmp = listSel.Where(x => fldInfo.strCmbList[i].StartsWith(x + "|")).ToList();
                            }
                            else if (fldInfo.strSetValueTye == "1")
                            {
                                listTmp = listSel.Where(x => fldInfo.strCmbList[i].EndsWith("|" + x)).ToList();
                            }
                            else
                            {
                                listTmp = listSel.Where(x => fldInfo.strCmbList[i] == x).ToList();
                            }
                        }
                        else if (fldInfo.m_CmbType == EnumCodeOrName.CODE)
                        {
                            listTmp = listSel.Where(x => fldInfo.strCmbList[i].StartsWith(x + "|")).ToList();
                        }
                        else if (fldInfo.m_CmbType == EnumCodeOrName.NAME)
                        {
                            listTmp = listSel.Where(x => fldInfo.strCmbList[i].EndsWith("|" + x)).ToList();
                        }
                        if (listTmp != null && listTmp.Count > 0)
                        {
                            bAdd = true;
                        }
                    }
                    if (bAdd)
                    {
                        cmbItem.Items.Add(fldInfo.strCmbList[i]);
                    }
                }
            }
            // Every combo built here shares one handler, which syncs the chosen value into
            // entityObj.
            cmbItem.SelectedIndexChanged += repositoryCmb_SelectedIndexChanged;
            return cmbItem;
        }

        /// <summary>
        /// The editor for a large-object field is a popup hosting a BlobFieldControl. The control
        /// fetches the focused row's bytes through OnRead when it opens, and stores new bytes
        /// through OnWrited.
        /// </summary>
        private RepositoryItemPopupContainerEdit GetTextImageItems(string strLayer, string strFldName, FldInfo fldInfo)
        {
            if (fldInfo == null)
                return null;
            BlobFieldControl ctrl = new BlobFieldControl();
            DevExpress.XtraEditors.PopupContainerControl popup = new DevExpress.XtraEditors.PopupContainerControl();
            popup.Size = new Size(BlobFieldControl.Form_X, BlobFieldControl.Form_Y);
            popup.Controls.Add(ctrl);
            ctrl.Dock = DockStyle.Fill;
            RepositoryItemPopupContainerEdit pop = new RepositoryItemPopupContainerEdit();
            pop.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;//不允许按键编辑
            pop.PopupControl = popup;
            pop.Popup += ctrl.SetData;
            ctrl.OnWrited += ctrl_OnWrited;
            ctrl.OnRead += ctrl_OnRead;
            return pop;
        }

        private object ctrl_OnRead()
        {
            try
            {
                // The large-object column is indexed by the focused row handle, so the grid's row
                // order must match entityObj.m_dt. Any failure is logged and null returned.
                return entityObj.m_dt.Rows[this.entityProGridView.FocusedRowHandle]["二进制大对象"];
            }
            catch (Exception ex)
            {
                //写日志
                DebugTool.yDebugStr(ex.Message);
            }
            return null;
        }

        private void ctrl_OnWrited(object data)
        {
            // The bytes go into the hidden large-object column. The visible value becomes
            // "[二进制大对象]", or "" when the data is cleared, so required-field checks see whether
            // something is stored.
            this.entityObj.m_dt.Rows[this.entityProGridView.FocusedRowHandle]["二进制大对象"] = data;
            if (data == null)
            {
                this.entityObj.m_dt.Rows[this.entityProGridView.FocusedRowHandle]["属性值"] = "";
            }
            else
            {
                this.entityObj.m_dt.Rows[this.entityProGridView.FocusedRowHandle]["属性值"] = string.Format("[{0}]", "二进制大对象");
            }
            this.entityProGridView.RefreshRow(this.entityProGridView.FocusedRowHandle);
        }

        /// <summary>
        /// comBo框索引变化事件
        /// </summary>
        private void repositoryCmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The row index check (<= 0) excludes row 0, which is never edited.
            if (_bChange == false)
                return;
            DevExpress.XtraEditors.ComboBoxEdit cmb = sender as DevExpress.XtraEditors.ComboBoxEdit;
            int iRowHandle = this.entityProGridView.FocusedRowHandle;
            if ((entityObj.CurGridMode == GridMode.STATIC) || (entityObj.m_LyrPam == null) || (iRowHandle <= 0))
                return;

            FldInfo fldInfo = entityObj.GetRowFldInfo(iRowHandle);
            if (fldInfo != null)
            {
                _bChange = false;
                // ModifyCmbText may rewrite the chosen item, for example into only its code or
                // name part, according to the field's combo type. Setting cmb.Text raises this
                // event again, which the _bChange guard ignores.
                cmb.Text = entityObj.ModifyCmbText(iRowHandle, fldInfo.m_CmbType, cmb.SelectedItem.ToString());
                entityObj.GridValueChanged(this.entityProGridView.FocusedRowHandle, cmb.Text);
                _bChange = true;
            }
            // 城镇村等用地类型变化时，同步生成城镇村代码
            if (fldInfo != null && fldInfo.strFldName == "城镇村等用地类型")
            {
                int iRowCnt = entityProGridView.RowCount;
                for (int i = 0; i < iRowCnt; i++)
                {
                    string strName = string.Format("{0}", entityProGridView.GetRowCellValue(i, "属性字段名"));
                    if (strName == "城镇村代码")
                    {
                        string strCode = ChangeValueFunc();
                        if (!string.IsNullOrWhiteSpace(strCode))
                        {
                            entityProGridView.SetRowCellValue(i, "属性值", strCode);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 根据当前图元所在行政区生成城镇村代码
        /// </summary>
        private string ChangeValueFunc()
        {
            // Builds a 19-character code from the administrative-region layer "行政区", based on the
            // first three characters of the focused row's value. It returns null when any input is
            // missing or the code cannot be decided, and shows a message in the second case.
            Map map = BaseGlobalOper.bridadorGetCurMap(null);
            MapGIS.GeoDataBase.SFeatureCls xzqCls = BaseMapOper.bridadorMapGetsfcls(map, "行政区", true);
            if (xzqCls == null)
                return null;
            if (entityTree.FocusedNode == null)
                return null;
            DataRow row = entityProGridView.GetFocusedDataRow();
            if (row == null)
                return null;
            string strFldName = row["属性字段名"].ToString();
            if (!strFldName.Equals("城镇村等用地类型"))
                return null;
            object objVal = row["属性值"];
            if (objVal == null)
                return null;
            string strType = objVal.ToString();
            if (string.IsNullOrEmpty(strType) || strType.Length < 3)
                return null;
            // Only the three-character type prefix drives the switch below.
            strType = strType.Substring(0, 3);

            long lOid = (long)entityTree.FocusedNode.Tag;
            if (lOid < 0)
                return null;
            MapGIS.GeoObjects.Geometry.GeoPolygon polygon = entityObj.m_LyrPam.m_VectCls.GetGeometry(lOid) as MapGIS.GeoObjects.Geometry.GeoPolygon;
            if (polygon == null)
                return null;

            // 查找图元所在的行政区代码
            List<string> listXzqdm = new List<string>();
            MapGIS.GeoDataBase.QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
            queryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.ForwardOnly;
            // The spatial query compares bounding rectangles only. A single hit is accepted as is,
            // while several hits are narrowed by real polygon intersection or containment.
            queryDef.SetSpatial(polygon, MapGIS.GeoDataBase.SpaQueryMode.MBRIntersect);
            MapGIS.GeoDataBase.RecordSet rs = xzqCls.Select(queryDef);
            if (rs != null && rs.Count > 0)
            {
                if (rs.Count == 1)
                {
                    rs.MoveFirst();
                    string strXzqdm = rs.Att.GetFldToStr("行政区代码");
                    if (!string.IsNullOrWhiteSpace(strXzqdm))
                        listXzqdm.Add(strXzqdm);
                }
                else
                {
                    for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                    {
                        MapGIS.GeoObjects.Geometry.GeoPolygon xzqPolygon = rs.Geometry as MapGIS.GeoObjects.Geometry.GeoPolygon;
                        if (xzqPolygon != null && (xzqPolygon.Intersects(polygon) || xzqPolygon.Contains(polygon)))
                        {
                            string strXzqdm = rs.Att.GetFldToStr("行政区代码");
                            if (!string.IsNullOrWhiteSpace(strXzqdm))
                                listXzqdm.Add(strXzqdm);
                        }
                    }
                }
            }
            if (listXzqdm.Count == 0)
                return null;

            string strCode = "";
            string strMsg = "";
            List<string> listPrefix = null;
            switch (strType)
            {
                // Each type keeps a fixed prefix length of the region code and pads it with zeros
                // to 19 characters. For "201" a code "110105001002" gives 6 digits "110105" plus
                // 13 zeros. For "202" it is 9 digits plus 10 zeros, and for "203" to "205" it is
                // 12 digits plus 7 zeros. Other types yield no code.
                case "201":
                    // 城市：按县级代码生成
                    listPrefix = listXzqdm.Where(x => x.Length >= 6).Select(x => x.Substring(0, 6)).Distinct().ToList();
                    // Distinct prefixes decide the result: exactly one gives a code, several mean
                    // the entity spans regions, and none mean no region code is long enough.
                    if (listPrefix.Count == 1)
                        strCode = listPrefix[0] + "0000000000000";
                    else if (listPrefix.Count > 1)
                        strMsg = "当前城镇村横跨多个县，无法生成城镇村代码！";
                    else
                        strMsg = "当前城镇村未找到所属行政区代码！";
                    break;
                case "202":
                    // 建制镇：按乡镇级代码生成
                    listPrefix = listXzqdm.Where(x => x.Length >= 9).Select(x => x.Substring(0, 9)).Distinct().ToList();
                    if (listPrefix.Count == 1)
                        strCode = listPrefix[0] + "0000000000";
                    else if (listPrefix.Count > 1)
                        strMsg = "当前城镇村横跨多个镇，无法生成城镇村代码！";
                    else
                        strMsg = "当前城镇村未找到所属行政区代码！";
                    break;
                case "203":
                case "204":
                case "205":
                    // 村庄等：按村级代码生成
                    listPrefix = listXzqdm.Where(x => x.Length >= 12).Select(x => x.Substring(0, 12)).Distinct().ToList();
                    if (listPrefix.Count == 1)
                        strCode = listPrefix[0] + "0000000";
                    else if (listPrefix.Count > 1)
                        strMsg = "当前城镇村横跨多个村，无法生成城镇村代码！";
                    else
                        strMsg = "当前城镇村未找到所属行政区代码！";
                    break;
            }
            if (string.IsNullOrWhiteSpace(strCode))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(strMsg);
                return null;
            }
            return strCode;
        }

        private RepositoryItemDateEdit GetDateItems(string strLayer, string strFldName, FldInfo fldInfo)
        {
            RepositoryItemDateEdit dateItem = new RepositoryItemDateEdit();
            dateItem.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;//不允许按键编辑
            return dateItem;
        }

        private RepositoryItemPopupContainerEdit GetPopupContainItems(string strLayer, string strFldName, FldInfo fldInfo, string strFldVal = null)
        {
            string strCode = strFldVal;
            // A region field that stores names is converted to a code first, because the popup
            // tree is focused by code.
            if (fldInfo.m_CmbType == EnumCodeOrName.NAME)
            {
                strCode = BridadorFrame.RegionTool.GetCodeByName(strFldVal, null);
            }
            RepositoryItemPopupContainerEdit pop = new RepositoryItemPopupContainerEdit();
            pop.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;//不允许按键编辑
            PopupRegionTree popupTree = new PopupRegionTree(fldInfo.iRegionLevel, fldInfo.m_CmbType, fldInfo.iRegionLen);
            BasePublicUIOper.SetFocusedRegionNode(popupTree.GetTree(), strCode);
            pop.PopupControl = popupTree;
            popupTree.AfterOnOK += popupTree_AfterOnOK;
            return pop;
        }

        private void popupTree_AfterOnOK(object sender, EventArgs e)
        {
            PopupRegionTree popupTree = sender as PopupRegionTree;
            // An empty code from the popup is ignored. Otherwise entityObj writes the code, and
            // its name, into the focused row.
            if (popupTree == null || popupTree.strCode == "")
                return;
            entityObj.ModifyXzxqCodeAndName(this.entityProGridView.FocusedRowHandle, popupTree.strCode, null);
        }

        // 根据字段信息设置属性值列的编辑方式
        private void SetGridColEditTypeByFldInfo(FldInfo fldInfo, string strFldVal = null)
        {
            // The value column is shared by every row, so its editor and read-only flag are reset
            // and then chosen again for each focused row.
            GridColumn colValue = entityProGridView.Columns["属性值"];
            if (colValue == null)
                return;
            bool bEditable = true;
            colValue.ColumnEdit = null;
            colValue.OptionsColumn.ReadOnly = false;
            if (fldInfo == null)
            {
                bEditable = true;
            }
            else
            {
                EnumProNullType nullType = EnumProNullType.CONDITON_FILL;
                // The checks run in order and the first match wins. A temporary MUST_NULL rule
                // locks the cell even for fields that have a combo or date editor.
                if (m_dicNullTypeTmp != null && m_dicNullTypeTmp.TryGetValue(fldInfo.strFldName, out nullType) && nullType == EnumProNullType.MUST_NULL)
                {
                    colValue.OptionsColumn.ReadOnly = true;
                    bEditable = false;
                }
                else if (fldInfo.m_EditType == EnumEditType.NULL_TYPE)
                {
                    colValue.OptionsColumn.ReadOnly = true;
                    bEditable = false;
                }
                else if (fldInfo.m_EditType == EnumEditType.CMB_TEXT_IMAGE)
                {
                    colValue.ColumnEdit = GetTextImageItems(entityObj.m_LyrPam.m_LayerName, fldInfo.strFldName, fldInfo);
                }
                else if (fldInfo.m_EditType == EnumEditType.CMB_TYPE)
                {
                    colValue.ColumnEdit = GetCmbItems(entityObj.m_LyrPam.m_LayerName, fldInfo.strFldName, fldInfo, false);
                }
                else if (fldInfo.m_EditType == EnumEditType.REGION_TREE)
                {
                    colValue.ColumnEdit = GetPopupContainItems(entityObj.m_LyrPam.m_LayerName, fldInfo.strFldName, fldInfo, strFldVal);
                }
                else if (fldInfo.m_MGType == FieldType.FTDate || fldInfo.m_MGType == FieldType.FTTime)
                {
                    colValue.ColumnEdit = GetDateItems(entityObj.m_LyrPam.m_LayerName, fldInfo.strFldName, fldInfo);
                }
                else if (fldInfo.m_EditType == EnumEditType.EDIT_TYPE)
                {
                    bEditable = true;
                }
                else if (fldInfo.m_EditType == EnumEditType.CMB_EDIT_TYPE)
                {
                    colValue.ColumnEdit = GetCmbItems(entityObj.m_LyrPam.m_LayerName, fldInfo.strFldName, fldInfo, true);
                }
                else
                {
                    bEditable = false;
                }
            }
            // In WRITEALL mode the "选择" checkbox column follows whether the value column is
            // editable. In WRITESINGLE mode row 0 stays read-only.
            if (entityObj.CurGridMode == GridMode.WRITEALL)
            {
                entityProGridView.Columns["选择"].OptionsColumn.AllowEdit = bEditable;
            }
            else if (entityObj.CurGridMode == GridMode.WRITESINGLE && rowLast == 0)
            {
                colValue.OptionsColumn.ReadOnly = true;
            }
        }

        private void entityProGridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            // The row being left is handed to entityObj before rowLast moves to the new row.
            entityObj.ModifyLastRowValNodeChild(rowLast);
            rowLast = entityProGridView.FocusedRowHandle;
            string strFldName = "";
            if (entityObj != null)
            {
                if (entityObj.m_dt.Columns["属性字段名"] != null)
                {
                    strFldName = entityObj.m_dt.Rows[rowLast]["属性字段名"].ToString();
                }
                else if (entityObj.m_dt.Columns["属性字段中文名"] != null)
                {
                    strFldName = entityObj.m_dt.Rows[rowLast]["属性字段中文名"].ToString();
                }
            }
            // The OID row stays read-only, whatever its field info says.
            if (strFldName.ToUpper() == "OID")
            {
                entityProGridView.Columns["属性值"].OptionsColumn.ReadOnly = true;
            }
            else if (rowLast <= 0 || entityObj.CurGridMode == GridMode.STATIC)
            {
                SetGridColEditTypeByFldInfo(null, null);
            }
            else
            {
                string strValue = string.Format("{0}", entityObj.m_dt.Rows[rowLast]["属性值"]);
                SetGridColEditTypeByFldInfo(entityObj.GetRowFldInfo(rowLast), strValue);
                if (!string.IsNullOrWhiteSpace(strFldName) && _listNotEditFld != null)
                {
                    // Locked field names switch editing off for the whole view while their row is
                    // focused, and any other row switches it back on.
                    entityProGridView.OptionsBehavior.Editable = !_listNotEditFld.Contains(strFldName);
                }
            }
        }

        private void entityProGridView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            // Every committed edit is passed to entityObj with the focused row handle, so the row
            // and field info stay in step.
            entityObj.GridValueChanged(entityProGridView.FocusedRowHandle, e.Value.ToString());
        }

        private void entityProGridView_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            entityObj.GridValueChanging(entityProGridView.FocusedRowHandle, e.Column.FieldName);
        }

        /// <summary>
        /// 必填字段标红，不可编辑及必须为空的字段置灰
        /// </summary>
        private void entityProGridView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            // Required names are drawn in red, temporary MUST_NULL cells are filled dark gray, and
            // row 0 and NULL_TYPE fields are filled light gray. These match the legend labels
            // built in InitializeComponent. Only the red text sets Handled; the gray fills still
            // let the default text draw on top.
            string strNameCol = "属性字段名";
            if (entityObj._listStrLayer.Contains(entityObj.strType))
            {
                strNameCol = "属性字段中文名";
            }
            if (entityObj.CurGridMode == GridMode.STATIC || entityObj.m_LyrPam == null)
                return;
            FldInfo fldInfo = entityObj.GetRowFldInfo(e.RowHandle);
            if (fldInfo == null)
                return;

            if (m_dicNullTypeTmp != null)
            {
                EnumProNullType nullType = EnumProNullType.CONDITON_FILL;
                if (m_dicNullTypeTmp.TryGetValue(fldInfo.strFldName, out nullType))
                {
                    if (nullType == EnumProNullType.MUST_FILL && e.Column.FieldName == strNameCol)
                    {
                        e.Graphics.DrawString(e.DisplayText, entityProGridCtrl.Font, Brushes.Red, e.Bounds);
                        e.Handled = true;
                    }
                    else if (nullType == EnumProNullType.MUST_NULL)
                    {
                        e.Graphics.FillRectangle(Brushes.DarkGray, e.Bounds);
                    }
                }
            }
            if (e.RowHandle == 0 || fldInfo.m_EditType == EnumEditType.NULL_TYPE)
            {
                e.Graphics.FillRectangle(Brushes.LightGray, e.Bounds);
            }
            else if (fldInfo.m_NullType == EnumProNullType.MUST_FILL && e.Column.FieldName == strNameCol)
            {
                e.Graphics.DrawString(e.DisplayText, entityProGridCtrl.Font, Brushes.Red, e.Bounds);
                e.Handled = true;
            }
        }

        ///<summary>// 用户可调用进行设置图元信息
        /// </summary>
        public void SetIsModifyPro(bool bModifyPro)
        {
            // Affects only how upDateAtt treats layers with no pending changes.
            m_bModifyPro = bModifyPro;
        }

        /// <summary>
        /// 进入该项目，代表是编辑分幅的方式更新
        /// </summary>
        public bool ModifyAtt()
        {
            // In WRITEALL mode the grid values are first spread to the checked entities by
            // SetTfInfo. The result returned is always that of upDateAtt.
            bool bResult = false;
            DebugTool.yDebugStr("判断类型");
            if (entityObj.CurGridMode == GridMode.WRITEALL)
            {
                DebugTool.yDebugStr("WRITEALL");
                bResult = true;

                DebugTool.yDebugStr("SetTfInfo");
                SetTfInfo();
                DebugTool.yDebugStr("SetTfInfo");
            }
            else
            {
                DebugTool.yDebugStr("else");
            }
            DebugTool.yDebugStr("upDateAtt");
            bResult = upDateAtt();
            DebugTool.yDebugStr("upDateAtt");
            return bResult;
        }

        /// <summary>
        /// Each row is written in turn, and the returned value comes from the final row. An empty
        /// table or a missing class returns false.
        /// </summary>
        private bool UpSFClsEntityAtt(DataTable dt, MapGIS.GeoDataBase.IVectorCls vectCls)
        {
            if (dt == null || vectCls == null)
            {
                return false;
            }
            int cnt = dt.Rows.Count;
            if (cnt <= 0)
            {
                return false;
            }
            bool bResult = false;
            for (int i = 0; i < cnt; i++)
            {
                DataRow row = dt.Rows[i];
                bResult = UpSFClsEntityAtt(row, vectCls);
            }
            return bResult;
        }

        /// <summary>
        /// Copies one DataRow into the matching record of the vector class field by field, then
        /// saves the record with UpdateAtt.
        /// </summary>
        private bool UpSFClsEntityAtt(DataRow dr, MapGIS.GeoDataBase.IVectorCls vectCls)
        {
            if (dr == null || vectCls == null)
                return false;
            // 获取属性表
            long oid = (long)dr["OID"];
            MapGIS.GeoObjects.Att.Record atts = vectCls.GetAtt(oid);
            if (atts == null)
                return false;
            int fCount = atts.Fields.Count;
            for (int i = 0; i < fCount; i++)
            {
                string strFldName = atts.Fields.GetItem(i).FieldName;
                FieldType fldType = atts.Fields.GetItem(i).FieldType;
                // Field types whose hash code is 11, 12, 13, 16, 17 or 18 are never written from
                // the row.
                switch (fldType.GetHashCode())
                {
                    case 11:
                    case 12:
                    case 13:
                    case 16:
                    case 17:
                    case 18:
                        continue;
                    // An empty date puts today's date into the DataRow only. A value that parses
                    // is written to the record, and one that does not parse is left out.
                    case 9: //时间类型
                        string strVal = dr[strFldName].ToString();
                        if (strVal == "")
                        {
                            dr[strFldName] = DateTime.Today;
                        }
                        else
                        {
                            DateTime dtTmp;
                            if (DateTime.TryParse(strVal, out dtTmp))
                            {
                                atts.set_FldVal(strFldName, dtTmp);
                            }
                        }
                        continue;
                    // DBNull clears the field; any other value must be a byte array, or the cast
                    // throws.
                    case 14: //大对象查询时,保存在dt中
                        object buf = dr[strFldName];
                        if (buf == (object)DBNull.Value)
                        {
                            atts.set_FldVal(strFldName, null);
                        }
                        else
                        {
                            atts.set_FldVal(strFldName, (byte[])buf);
                        }
                        continue;
                }
                // Row tables built from a query may lack some of the record's fields, which are
                // then left unchanged.
                if (dr.Table == null || dr.Table.Columns.IndexOf(strFldName) < 0) //查询时部分字段不一定存在
                    continue;
                // An empty cell changes the record only if the record currently holds a value.
                // Number and varchar fields become null when the field allows nulls, or 0 when it
                // does not.
                if (dr[strFldName] == null || dr[strFldName].ToString() == "")
                {
                    object objTmp = atts.get_FldVal(strFldName);
                    if (objTmp != null && objTmp.ToString() != "")// 1.被删除的记录  也属于原子操作
                    {
                        if (fldType == FieldType.FTByte || fldType == FieldType.FTInteger || fldType == FieldType.FTSmallint || fldType == FieldType.FTLong
                            || fldType == FieldType.FTVarchar) // 应该为查询设计界面不好用的地方
                        {
                            bool bCanNull = CanNullField(atts.Fields.GetItem(i));
                            //是整形，但是界面在编辑时，原先为空值，置为空值
                            if (bCanNull)
                            {
                                atts.set_FldVal(strFldName, null);
                            }
                            else
                            {
                                //是整形，但是界面在编辑时，原先为空值，置为0
                                atts.set_FldVal(strFldName, 0);
                            }
                        }
                        else // 此类情况为设置图斑模式
                            atts.SetFldFromStr(strFldName, dr[strFldName] != null ? dr[strFldName].ToString() : "");
                    }
                }
                else
                {
                    // 重点判断从下拉表中选择而来的数据   从配置文件中中读取出 当前控件的选项  该类型的特殊之处在于,既有编码又有名称,需要从字符串从切割提取出编码/名称
                    // 后来发现前面根本不需要分配取值
                    if (entityObj.CurGridMode == GridMode.WRITEALL)
                    {
                        object objVal = dr[strFldName];
                        string strTmp = "";                 // 选择的原值
                        string strCode = "";                // 编码
                        string strName = "";                // 名称

                        if (objVal != null)
                        {
                            // Fields with a set-value type store "code|name" text. "01|A" splits
                            // into code "01" and name "A". A value with no '|', or more than one,
                            // leaves both parts empty.
                            if (!string.IsNullOrEmpty(entityObj.m_LyrPam.m_FldsInfo.m_dicFldName2Info[strFldName].strSetValueTye))
                            {
                                strTmp = objVal.ToString();
                                string[] splitVal = strTmp.Split('|');
                                if (splitVal.Length == 2)
                                {
                                    strCode = splitVal[0];
                                    strName = splitVal[1];
                                }
                            }
                        }

                        // The field's set-value type decides whether the code, the name or the
                        // full text is stored.
                        if (entityObj.m_LyrPam.m_FldsInfo.m_dicFldName2Info[strFldName].strSetValueTye.Contains(EnumSetValueTye.VALUE_TYE_CODE))
                        {
                            atts.SetFldFromStr(strFldName, strCode);
                        }
                        else if (entityObj.m_LyrPam.m_FldsInfo.m_dicFldName2Info[strFldName].strSetValueTye.Contains(EnumSetValueTye.VALUE_TYE_NAME))
                        {
                            atts.SetFldFromStr(strFldName, strName);
                        }
                        else
                        {
                            atts.SetFldFromStr(strFldName, dr[strFldName].ToString());
                        }
                    }
                    else
                    {
                        atts.SetFldFromStr(strFldName, dr[strFldName].ToString());
                    }
                }
            }
            // A failed update is logged with its OID and returned as false.
            bool bResult = vectCls.UpdateAtt(oid, atts);
            if (!bResult)
            {
                DebugTool.yDebugStr(string.Format("当前属性OID:{0},属性更新失败!", oid));
            }
            return bResult;
        }

        /// <summary>
        /// 判断当前属性是否为可以为空的？目前只对整型/短整型/长整型起作用
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private bool CanNullField(Field field)
        {
            // A null field counts as not nullable. A field with no extended info counts as
            // nullable. The extended info object is disposed once read.
            if (field == null)
            {
                return false;
            }
            bool bResult = true;
            if (field != null)               // 可空性判断
            {
                ExtField extField = field.GetExtField();
                if (extField != null)
                {
                    bResult = extField.IsNull;
                    extField.Dispose();
                }
            }
            return bResult;
        }

        /// <summary>
        /// Saves the entity node that was focused last into its layer table, lets BeforeUpDateSfcls
        /// veto the write, then writes each layer's changed rows. The returned flag is the one left
        /// by the final layer.
        /// </summary>
        private bool upDateAtt()
        {
            if (entityObj.m_parList == null)
            {
                return false;
            }
            TreeListNode lastParentNode = nodeLast;
            // An entity node's pending grid edits are still only in the grid table until they are
            // copied into the layer table here.
            if ((lastParentNode != null) && (lastParentNode.ParentNode != null))
            {
                if (!UpdateParentDataTbl(lastParentNode))
                {
                    return false;
                }
            }
            int iLyrCnt = entityObj.m_parList.Count;
            if (iLyrCnt <= 0)
                return false;
            if (BeforeUpDateSfcls != null)
            {
                if (!BeforeUpDateSfcls(entityObj.m_parList))
                {
                    return false;
                }
            }
            bool bRet = true;
            for (int i = 0; i < iLyrCnt; i++)
            {
                // Only rows marked Added, Deleted or Modified are sent to the vector class.
                DataTable dtTmp = entityObj.m_parList[i].m_dt.GetChanges(DataRowState.Added | DataRowState.Deleted | DataRowState.Modified);
                if (dtTmp != null)
                {
                    bRet = UpSFClsEntityAtt(dtTmp, entityObj.m_parList[i].m_VectCls);
                }
                else
                {
                    // A layer with no changes keeps the previous flag unless an entity was deleted
                    // (success) or SetIsModifyPro(true) was called (failure).
                    if (bDeleted)
                    {
                        bRet = true;
                    }
                    else
                    {
                        if (m_bModifyPro == true)
                        {
                            bRet = false;
                        }
                    }
                }
            }
            return bRet;
        }

        protected List<long> GetCheckedOidLst()
        {
            // Only the direct children of the focused node are collected, and their tags must be
            // long OIDs.
            TreeListNodes nodes = entityTree.FocusedNode == null ? null : entityTree.FocusedNode.Nodes;
            if (nodes == null)
                return null;
            List<long> lstIds = new List<long>();
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].CheckState == CheckState.Checked)
                    lstIds.Add((long)nodes[i].Tag);
            }
            return lstIds;
        }

        /// <summary>
        /// Outside WRITEALL mode, focus moves from an entity to its layer node and nothing else
        /// happens. The focus change saves the entity and reloads the grid.
        /// </summary>
        public virtual void SetTfInfo()
        {
            if (entityObj.m_LyrPam == null)
                return;
            if ((entityObj.CurGridMode != GridMode.WRITEALL))
            {
                TreeListNode treeNode = entityTree.FocusedNode;
                if (treeNode.ParentNode != null)
                {
                    entityTree.FocusedNode = treeNode.ParentNode;
                    return;
                }
            }
            List<long> lstOIds = GetCheckedOidLst();
            Dictionary<string, object> dicFldValue = new Dictionary<string, object>();
            // GetTfInfo reads the field values from the current grid table, and TfInfo applies
            // them to every checked entity of the focused layer.
            entityObj.m_LyrPam.GetTfInfo((DataTable)entityProGridCtrl.DataSource, out dicFldValue);//先获取第一个选中记录的属性值，并转为DataTabel传入到方法中
            entityObj.m_LyrPam.TfInfo(lstOIds, dicFldValue);
        }

        /// <summary>
        /// 节点高度
        /// </summary>
        private void entityProGridView_CalcRowHeight(object sender, DevExpress.XtraGrid.Views.Grid.RowHeightEventArgs e)
        {
            // The last grid row is drawn only 3 pixels high.
            if (e.RowHandle == entityProGridView.RowCount - 1)
            {
                e.RowHeight = 3;
            }
        }

        /// <summary>
        /// 选中同一个节点时高亮
        /// </summary>
        private void entityTree_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {

            // Highlights the focused node; FocusedNodeChanged repaints the previous node so its
            // highlight is cleared.
            if (e.Node == entityTree.FocusedNode)
            {
                e.Appearance.BackColor = Color.LightBlue;
            }
        }

        private void entityTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            TreeListNode node = entityTree.FocusedNode;
            long lOid = 0;
            try
            {
                lOid = (long)node.Tag;
            }
            catch
            {

            }
            // A root node's tag fails the cast, so the jump is asked for OID 0.
            AlterCommonOper.JumpToRecord(entityObj.m_LyrPam.m_VectCls, lOid, entityObj.GetLyrSref(), m_bJumptoRcd, true);
        }

        /// <summary>
        /// 设置当前属性值
        /// </summary>
        /// <param name="strFldName">属性字段名</param>
        /// <param name="objValue">属性值</param>
        /// <returns>返回值表示是否设置成功</returns>
        public bool SetCurAtt(string strFldName, object objValue)
        {
            if (entityObj == null || entityObj.m_dt == null)
            {
                return false;
            }
            // Writes straight into entityObj's grid table, without the GridValueChanged call that
            // user edits go through.
            int rowIndex = entityObj.GetRowHandleByName(strFldName);
            if (rowIndex < 0)
            {
                return false;
            }
            entityObj.m_dt.Rows[rowIndex]["属性值"] = objValue;
            return true;
        }

        /// <summary>
        /// 获取当前属性值
        /// </summary>
        /// <param name="strFldName">属性字段名</param>
        /// <returns>返回属性值</returns>
        public object GetCurAtt(string strFldName)
        {
            if (entityObj == null || entityObj.m_dt == null)
            {
                return null;
            }
            // A field name that is not in the grid returns null, the same as a missing table.
            int rowIndex = entityObj.GetRowHandleByName(strFldName);
            if (rowIndex < 0)
            {
                return null;
            }
            return entityObj.m_dt.Rows[rowIndex]["属性值"];
        }

        /// <summary>
        /// 获取当前表格对应编辑的矢量层对象及OID值
        /// </summary>
        /// <param name="vcls">当前编辑的IVectorCls类对象 为空时(false) 不是编辑矢量图层的状态</param>
        /// <param name="oid">当前原图斑的OID</param>
        /// <returns></returns>
        public bool GetCurEditOID(ref MapGIS.GeoDataBase.IVectorCls vcls, ref long oid)
        {
            TreeListNode node = entityTree.FocusedNode;
            // Only entity nodes (level 1) have an OID; for root nodes, or no focus, vcls and oid
            // are left unchanged.
            if (node == null || node.Level != 1)
            {
                return false;
            }
            TreeListNode parentNode = node.ParentNode;
            LyrParm lyrParm = parentNode.Tag as LyrParm;
            oid = (long)node.Tag;
            vcls = lyrParm.m_VectCls;
            return true;
        }

        /// <summary>
        /// 设置字段的临时可空属性
        /// </summary>
        /// <param name="dic"></param>
        public void SetFldNullTypeTemp(Dictionary<string, EnumProNullType> dic)
        {
            // Repaints at once with the new colors. The editor choice changes on the next row
            // focus change.
            m_dicNullTypeTmp = dic;
            this.entityProGridView.Invalidate();
        }

        /// <summary>
        /// 获取临时的字段可空属性
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, EnumProNullType> GetFldNullTypeTemp()
        {
            return m_dicNullTypeTmp;
        }

        /// <summary>
        /// 删除当前图元属性表数据
        /// </summary>
        /// <returns></returns>
        public bool DeleteCurEdit()
        {
            TreeListNode node = entityTree.FocusedNode;
            // Only a focused entity node can be deleted.
            if (node == null || node.Level != 1)
            {
                return false;
            }
            TreeListNode parentNode = node.ParentNode;
            LyrParm lyrParm = parentNode.Tag as LyrParm;
            long oid = (long)node.Tag;
            MapGIS.GeoDataBase.IVectorCls vcls = lyrParm.m_VectCls;
            // The entity is removed from the vector class first. The tree node and layer row go
            // only if that succeeds.
            bool bRet = vcls.Delete(oid);
            if (bRet)
            {
                entityTree.DeleteNode(node);
                for (int i = 0; i < lyrParm.m_dt.Rows.Count; i++)
                {
                    if (oid == Convert.ToInt64(lyrParm.m_dt.Rows[i]["OID"].ToString()))
                    {
                        // RemoveAt drops the row entirely rather than marking it Deleted, so
                        // GetChanges in upDateAtt never sees it. bDeleted below stands in for
                        // that.
                        lyrParm.m_dt.Rows.RemoveAt(i);
                        break;
                    }
                }
                // 只是在属性栏中删除,并没有将改属性编辑界面关闭   再次点击确定的时候,将会再次删除。暂时添加该属性解决问题
                bDeleted = true;
            }
            return bRet;
        }

        /// <summary>
        /// 增加一条图元
        /// </summary>
        /// <returns>如果添加成功则返回oid号</returns>
        public long AddRecord()
        {
            TreeListNode node = entityTree.FocusedNode;
            if (node == null)
            {
                return -1;
            }
            TreeListNode parentNode = null;
            // A layer node or an entity node both lead to the layer. Deeper nodes, or none, return
            // -1.
            if (node.Level == 1)
            {
                parentNode = node.ParentNode;
            }
            else if (node.Level == 0)
            {
                parentNode = node;
            }
            else
            {
                return -1;
            }
            LyrParm lyrParm = parentNode.Tag as LyrParm;
            MapGIS.GeoDataBase.IVectorCls vcls = lyrParm.m_VectCls;
            // Only object classes can take a record appended with no geometry. Other vector
            // classes return -1.
            if (!(vcls is MapGIS.GeoDataBase.ObjectCls))
            {
                return -1;
            }
            MapGIS.GeoDataBase.ObjectCls objectCls = vcls as MapGIS.GeoDataBase.ObjectCls;
            MapGIS.GeoObjects.Att.Record att = new MapGIS.GeoObjects.Att.Record();
            att.Fields = objectCls.Fields;

            // An empty record using the class's fields is appended. Focusing the new node then
            // loads it into the grid and saves the entity that was shown before.
            long oid = objectCls.Append(null, att, null);
            TreeListNode newNode = entityTree.AppendNode(new object[] { oid.ToString() }, parentNode);
            newNode.Tag = oid;
            parentNode.Expanded = true;
            entityTree.FocusedNode = newNode;
            return oid;
        }

        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        /// <summary>
        /// The tree and grid are public, so host code can reach them directly.
        /// </summary>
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
        private DevExpress.XtraBars.BarManager barManagerTools;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer's component container, which owns the bar manager, before the base
        /// control is disposed.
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
        /// Builds the layout: the tree on the left, and on the right the property grid above a tip
        /// memo 3 pixels high. It also builds the three legend labels whose colors match
        /// CustomDrawCell, and wires every tree, grid and resize handler used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.entityTree = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.splitContainerControl2 = new DevExpress.XtraEditors.SplitContainerControl();
            this.entityProGridCtrl = new DevExpress.XtraGrid.GridControl();
            this.entityProGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemSearchLookUpEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemSearchLookUpEdit();
            this.repositoryItemSearchLookUpEdit1View = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemGridLookUpEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit();
            this.repositoryItemGridLookUpEdit1View = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.memoEditFldTip = new DevExpress.XtraEditors.MemoEdit();
            this.barManagerTools = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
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
            ((System.ComponentModel.ISupportInitialize)(this.barManagerTools)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 26);
            this.splitContainerControl1.Margin = new System.Windows.Forms.Padding(4);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.entityTree);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.splitContainerControl2);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(635, 504);
            this.splitContainerControl1.SplitterPosition = 180;
            this.splitContainerControl1.TabIndex = 0;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // entityTree
            // 
            this.entityTree.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1});
            this.entityTree.DataSource = null;
            this.entityTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.entityTree.Location = new System.Drawing.Point(0, 0);
            this.entityTree.Margin = new System.Windows.Forms.Padding(4);
            this.entityTree.Name = "entityTree";
            this.entityTree.OptionsBehavior.Editable = false;
            this.entityTree.OptionsView.ShowCheckBoxes = true;
            this.entityTree.OptionsView.ShowIndicator = false;
            this.entityTree.Size = new System.Drawing.Size(180, 504);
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
            this.splitContainerControl2.Margin = new System.Windows.Forms.Padding(4);
            this.splitContainerControl2.Name = "splitContainerControl2";
            this.splitContainerControl2.Panel1.Controls.Add(this.entityProGridCtrl);
            this.splitContainerControl2.Panel1.Text = "Panel1";
            this.splitContainerControl2.Panel2.Controls.Add(this.memoEditFldTip);
            this.splitContainerControl2.Panel2.Text = "Panel2";
            this.splitContainerControl2.Size = new System.Drawing.Size(449, 504);
            this.splitContainerControl2.SplitterPosition = 3;
            this.splitContainerControl2.TabIndex = 1;
            this.splitContainerControl2.Text = "splitContainerControl2";
            // 
            // entityProGridCtrl
            // 
            this.entityProGridCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.entityProGridCtrl.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(4);
            this.entityProGridCtrl.Location = new System.Drawing.Point(0, 0);
            this.entityProGridCtrl.MainView = this.entityProGridView;
            this.entityProGridCtrl.Margin = new System.Windows.Forms.Padding(4);
            this.entityProGridCtrl.Name = "entityProGridCtrl";
            this.entityProGridCtrl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSearchLookUpEdit1,
            this.repositoryItemGridLookUpEdit1});
            this.entityProGridCtrl.Size = new System.Drawing.Size(449, 495);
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
            this.repositoryItemSearchLookUpEdit1.PopupView = this.repositoryItemSearchLookUpEdit1View;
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
            this.repositoryItemGridLookUpEdit1.PopupView = this.repositoryItemGridLookUpEdit1View;
            // 
            // repositoryItemGridLookUpEdit1View
            // 
            this.repositoryItemGridLookUpEdit1View.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.repositoryItemGridLookUpEdit1View.Name = "repositoryItemGridLookUpEdit1View";
            this.repositoryItemGridLookUpEdit1View.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.repositoryItemGridLookUpEdit1View.OptionsView.ShowGroupPanel = false;
            // 
            // memoEditFldTip
            // 
            this.memoEditFldTip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.memoEditFldTip.Location = new System.Drawing.Point(0, 0);
            this.memoEditFldTip.Margin = new System.Windows.Forms.Padding(4);
            this.memoEditFldTip.Name = "memoEditFldTip";
            this.memoEditFldTip.Size = new System.Drawing.Size(449, 3);
            this.memoEditFldTip.TabIndex = 0;
            // 
            // barManagerTools
            // 
            this.barManagerTools.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.barManagerTools.DockControls.Add(this.barDockControlTop);
            this.barManagerTools.DockControls.Add(this.barDockControlBottom);
            this.barManagerTools.DockControls.Add(this.barDockControlLeft);
            this.barManagerTools.DockControls.Add(this.barDockControlRight);
            this.barManagerTools.Form = this;
            this.barManagerTools.MainMenu = this.bar2;
            this.barManagerTools.MaxItemId = 1;
            this.barManagerTools.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.OptionsBar.MultiLine = true;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Main menu";
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManagerTools;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(4);
            this.barDockControlTop.Size = new System.Drawing.Size(635, 51);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 509);
            this.barDockControlBottom.Manager = this.barManagerTools;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(4);
            this.barDockControlBottom.Size = new System.Drawing.Size(635, 25);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 51);
            this.barDockControlLeft.Manager = this.barManagerTools;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(4);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 458);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(635, 51);
            this.barDockControlRight.Manager = this.barManagerTools;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(4);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 458);
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            this.labelControl1.Location = new System.Drawing.Point(24, 4);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(4);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 18);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "必须填写";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.BackColor = System.Drawing.Color.LightGray;
            this.labelControl2.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelControl2.Appearance.Options.UseBackColor = true;
            this.labelControl2.Appearance.Options.UseForeColor = true;
            this.labelControl2.Location = new System.Drawing.Point(100, 4);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(4);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(60, 18);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "不可编辑";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.BackColor = System.Drawing.Color.DarkGray;
            this.labelControl3.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelControl3.Appearance.Options.UseBackColor = true;
            this.labelControl3.Appearance.Options.UseForeColor = true;
            this.labelControl3.Location = new System.Drawing.Point(172, 4);
            this.labelControl3.Margin = new System.Windows.Forms.Padding(4);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(60, 18);
            this.labelControl3.TabIndex = 3;
            this.labelControl3.Text = "必须为空";
            // 
            // EntityProUserCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.splitContainerControl1);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "EntityProUserCtrl";
            this.Size = new System.Drawing.Size(635, 534);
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
            ((System.ComponentModel.ISupportInitialize)(this.barManagerTools)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
