/*
 * A DevExpress user control that shows one map feature's attributes as rows of a grid built by
 * EntityObj. It then picks an editor for the focused row and writes the edited values back to the
 * feature. InitData (or the constructor plus a later InitData) creates entityObj, and
 * GridInitialize loads its table and takes a snapshot of it in dtOld. Focus changes rebuild the
 * value column's editor from the row's FldInfo and the optional per-field null-type overrides.
 * ModifyAtt compares the grid with the snapshot and saves only the changed fields that are allowed
 * to be edited. Because the snapshot is taken in GridInitialize, ModifyAtt returns false until
 * InitData has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Bridador.BaseDC;
using Bridador.BaseOneMap;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GISControl;

namespace Bridador.Survey
{
    public class EditProCtl : XtraUserControl
    {
        private SimpleButton btn_Save;

        public GridControl entityProGridCtrl;

        public GridView entityProGridView;

        /// <summary>
        /// Names of the fields the user may edit, matched against the first column of each grid
        /// row. A null or empty list makes every row read-only and makes GetChanges return nothing.
        /// </summary>
        public List<string> _listEditFld = new List<string>();

        /// <summary>
        /// Holds the layer parameters, the grid's backing table m_dt and the per-row field
        /// metadata. Every handler below goes through it.
        /// </summary>
        protected EntityObj entityObj = null;

        /// <summary>
        /// Grid row that had focus before the current one. It starts at -1 so the first focus
        /// change has no earlier row to finish.
        /// </summary>
        private int rowLast = -1;

        private Dictionary<long, string> m_dicCode = new Dictionary<long, string>();

        /// <summary>
        /// Optional per-field null-type overrides keyed by field name. They take priority over each
        /// field's own m_NullType when choosing editors and colours.
        /// </summary>
        protected Dictionary<string, EnumProNullType> m_dicNullTypeTmp = null;

        /// <summary>
        /// Copy of the grid table as it was loaded, used by GetChanges to find which values the
        /// user changed.
        /// </summary>
        private DataTable dtOld = null;

        private IContainer components = null;

        public SimpleButton SaveBtn => btn_Save;

        public GridView Grid => entityProGridView;

        public EntityObj IEntityObj
        {
            get
            {
                return entityObj;
            }
            set
            {
                entityObj = value;
            }
        }

        /// <summary>
        /// Builds entityObj from parList but does not load the grid. strType is set to the layer
        /// name so CustomDrawCell can pick which label column to colour.
        /// </summary>
        public EditProCtl(List<LyrParm> parList, List<string> listMod = null)
        {
            InitializeComponent();
            if (parList != null)
            {
                entityObj = new EntityObj(parList, false);
                entityObj.strType = entityObj.m_LyrPam.m_LayerName;
            }
            _listEditFld = listMod;
            Intitialize();
        }

        /// <summary>
        /// Points the control at one feature and reloads the grid. An oid of 0 or less gives an
        /// empty entity list. m_LyrPam is set to the single LyrParm just created, because the
        /// editor and colouring code reads the layer from it.
        /// </summary>
        public void InitData(string strLyr, SFeatureCls sfcls, long oid)
        {
            entityProGridCtrl.DataSource = null;
            List<long> list = new List<long>();
            if (oid > 0L)
            {
                list.Add(oid);
            }
            LyrParm item = new LyrParm(strLyr, sfcls, list, "");
            List<LyrParm> list2;
            List<LyrParm> list3 = new List<LyrParm>();
            list3.Add(item);
            list2 = list3;
            entityObj = new EntityObj(list2, false);
            entityObj.m_LyrPam = entityObj.m_parList[0];
            GridInitialize(oid);
        }

        public DataTable GetData()
        {
            return entityProGridCtrl.DataSource as DataTable;
        }

        public Dictionary<string, EnumProNullType> GetFldNullTypeTemp()
        {
            return m_dicNullTypeTmp;
        }

        /// <summary>
        /// Sorting and column moving are turned off because row handles are used directly as
        /// indexes into entityObj.m_dt. A sorted view would send edits to the wrong rows.
        /// </summary>
        private void Intitialize()
        {
            entityProGridView.OptionsView.ShowGroupPanel = false;
            entityProGridView.OptionsCustomization.AllowColumnMoving = false;
            entityProGridView.OptionsCustomization.AllowSort = false;
            entityProGridView.OptionsMenu.EnableColumnMenu = false;
        }

        /// <summary>
        /// Columns are cleared only when a table was already bound, so the grid rebuilds them for
        /// the new table. The snapshot copies column types and rows; if the table is empty it stays
        /// without columns. The first column holds field names and is never editable.
        /// </summary>
        private void GridInitialize(long oid)
        {
            if (entityProGridCtrl.DataSource != null)
            {
                entityProGridView.Columns.Clear();
            }
            entityObj.CreateM_DT(oid);
            entityProGridCtrl.DataSource = null;
            entityProGridCtrl.DataSource = entityObj.m_dt;
            DataTable dataTable = entityProGridCtrl.DataSource as DataTable;
            dtOld = new DataTable();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataColumn column in dataTable.Columns)
                {
                    dtOld.Columns.Add(column.ColumnName, column.DataType);
                }
                foreach (DataRow row in dataTable.Rows)
                {
                    dtOld.ImportRow(row);
                }
            }
            entityProGridView.Columns[0].OptionsColumn.AllowEdit = false;
            entityProGridView.BestFitColumns();
        }

        /// <summary>
        /// Builds a drop-down from the field's strCmbList. A blank first item is added unless the
        /// field is MUST_FILL, so optional fields can be cleared. bAllowInput chooses between free
        /// typing and pick-only.
        /// </summary>
        private RepositoryItemComboBox GetCmbItems(string strLayer, string strFldName, FldInfo fldInfo, bool bAllowInput = false)
        {
            if (fldInfo == null)
            {
                return null;
            }
            RepositoryItemComboBox repositoryItemComboBox = new RepositoryItemComboBox();
            if (bAllowInput)
            {
                repositoryItemComboBox.TextEditStyle = TextEditStyles.Standard;
            }
            else
            {
                repositoryItemComboBox.TextEditStyle = TextEditStyles.DisableTextEditor;
            }
            if (fldInfo.m_NullType != EnumProNullType.MUST_FILL)
            {
                repositoryItemComboBox.Items.Add("");
            }
            for (int i = 0; i < fldInfo.strCmbList.Count; i++)
            {
                repositoryItemComboBox.Items.Add(fldInfo.strCmbList[i]);
            }
            repositoryItemComboBox.SelectedIndexChanged += repositoryCmb_SelectedIndexChanged;
            return repositoryItemComboBox;
        }

        /// <summary>
        /// Runs only in a non-zero grid mode and for rows after the first. ModifyCmbText turns the
        /// picked item into code or name form according to m_CmbType, and the result is written
        /// back to the editor and passed to GridValueChanged.
        /// </summary>
        private void repositoryCmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxEdit comboBoxEdit = sender as ComboBoxEdit;
            int focusedRowHandle = entityProGridView.FocusedRowHandle;
            if (entityObj.CurGridMode != 0 && entityObj.m_LyrPam != null && focusedRowHandle > 0)
            {
                FldInfo rowFldInfo = entityObj.GetRowFldInfo(focusedRowHandle);
                if (rowFldInfo != null)
                {
                    comboBoxEdit.Text = entityObj.ModifyCmbText(focusedRowHandle, rowFldInfo.m_CmbType, comboBoxEdit.SelectedItem.ToString());
                    entityObj.GridValueChanged(entityProGridView.FocusedRowHandle, comboBoxEdit.Text);
                }
            }
        }

        private RepositoryItemDateEdit GetDateItems(string strLayer, string strFldName, FldInfo fldInfo)
        {
            RepositoryItemDateEdit repositoryItemDateEdit = new RepositoryItemDateEdit();
            repositoryItemDateEdit.TextEditStyle = TextEditStyles.DisableTextEditor;
            return repositoryItemDateEdit;
        }

        /// <summary>
        /// When the field stores region names, the current value is changed to a code first,
        /// because the tree is focused by code. The popup holds a new PopupRegionTree built from
        /// the field's level, code/name mode and code length.
        /// </summary>
        private RepositoryItemPopupContainerEdit GetPopupContainItems(string strLayer, string strFldName, FldInfo fldInfo, string strFldVal = null)
        {
            string text = strFldVal;
            if (fldInfo.m_CmbType == EnumCodeOrName.NAME)
            {
                text = BaseDC.BridadorFrame.RegionTool.GetCodeByName(strFldVal);
            }
            RepositoryItemPopupContainerEdit repositoryItemPopupContainerEdit = new RepositoryItemPopupContainerEdit();
            repositoryItemPopupContainerEdit.TextEditStyle = TextEditStyles.DisableTextEditor;
            PopupRegionTree popupRegionTree = new PopupRegionTree(fldInfo.iRegionLevel, fldInfo.m_CmbType, fldInfo.iRegionLen);
            BasePublicUIOper.SetFocusedRegionNode(popupRegionTree.GetTree(), text);
            repositoryItemPopupContainerEdit.PopupControl = popupRegionTree;
            popupRegionTree.AfterOnOK += popupTree_AfterOnOK;
            return repositoryItemPopupContainerEdit;
        }

        /// <summary>
        /// An empty strCode (nothing chosen) leaves the row alone. Otherwise the code is handed to
        /// EntityObj, which fills in the region's code and name for the focused row.
        /// </summary>
        private void popupTree_AfterOnOK(object sender, EventArgs e)
        {
            PopupRegionTree popupRegionTree = sender as PopupRegionTree;
            if (popupRegionTree != null && !(popupRegionTree.strCode == ""))
            {
                entityObj.ModifyXzxqCodeAndName(entityProGridView.FocusedRowHandle, popupRegionTree.strCode);
            }
        }

        /// <summary>
        /// The editor and read-only state are reset first so nothing carries over from the previous
        /// row. The checks run in a fixed order: a MUST_NULL override, then NULL_TYPE, combo,
        /// region tree, date/time, plain edit and editable combo. For example, a date field marked
        /// CMB_TYPE gets a combo box. flag becomes false for locked or unknown types and only
        /// matters in WRITEALL mode, where it controls the 选择 column.
        /// </summary>
        private void SetGridColEditTypeByFldInfo(FldInfo fldInfo, string strFldVal = null)
        {
            if (entityProGridView.Columns["属性值"] == null)
            {
                return;
            }
            bool flag = true;
            entityProGridView.Columns["属性值"].ColumnEdit = null;
            entityProGridView.Columns["属性值"].OptionsColumn.ReadOnly = false;
            if (fldInfo == null)
            {
                flag = true;
            }
            else
            {
                // The starting value is only a default for TryGetValue; only a found MUST_NULL
                // locks the cell.
                EnumProNullType value = EnumProNullType.CONDITON_FILL;
                if (m_dicNullTypeTmp != null && m_dicNullTypeTmp.TryGetValue(fldInfo.strFldName, out value) && value == EnumProNullType.MUST_NULL)
                {
                    entityProGridView.Columns["属性值"].OptionsColumn.ReadOnly = true;
                    flag = false;
                }
                else if (fldInfo.m_EditType == EnumEditType.NULL_TYPE)
                {
                    entityProGridView.Columns["属性值"].OptionsColumn.ReadOnly = true;
                    flag = false;
                }
                else if (fldInfo.m_EditType == EnumEditType.CMB_TYPE)
                {
                    entityProGridView.Columns["属性值"].ColumnEdit = GetCmbItems(entityObj.m_LyrPam.m_LayerName, fldInfo.strFldName, fldInfo);
                }
                else if (fldInfo.m_EditType == EnumEditType.REGION_TREE)
                {
                    entityProGridView.Columns["属性值"].ColumnEdit = GetPopupContainItems(entityObj.m_LyrPam.m_LayerName, fldInfo.strFldName, fldInfo, strFldVal);
                }
                else if (fldInfo.m_MGType == FieldType.Date || fldInfo.m_MGType == FieldType.Time)
                {
                    entityProGridView.Columns["属性值"].ColumnEdit = GetDateItems(entityObj.m_LyrPam.m_LayerName, fldInfo.strFldName, fldInfo);
                }
                else if (fldInfo.m_EditType == EnumEditType.EDIT_TYPE)
                {
                    flag = true;
                }
                else if (fldInfo.m_EditType == EnumEditType.CMB_EDIT_TYPE)
                {
                    entityProGridView.Columns["属性值"].ColumnEdit = GetCmbItems(entityObj.m_LyrPam.m_LayerName, fldInfo.strFldName, fldInfo, bAllowInput: true);
                }
                else
                {
                    flag = false;
                }
            }
            if (entityObj.CurGridMode == GridMode.WRITEALL)
            {
                entityProGridView.Columns["选择"].OptionsColumn.AllowEdit = flag;
            }
            else if (entityObj.CurGridMode == GridMode.WRITESINGLE && rowLast == 0)
            {
                entityProGridView.Columns["属性值"].OptionsColumn.ReadOnly = true;
            }
        }

        /// <summary>
        /// The previous row is finished through ModifyLastRowValNodeChild before rowLast moves on.
        /// The first row, a negative handle or STATIC mode gets no field-specific editor.
        /// </summary>
        private void entityProGridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            entityObj.ModifyLastRowValNodeChild(rowLast);
            rowLast = entityProGridView.FocusedRowHandle;
            if (rowLast <= 0 || entityObj.CurGridMode == GridMode.STATIC)
            {
                SetGridColEditTypeByFldInfo(null);
                return;
            }
            string strFldVal = string.Format("{0}", entityObj.m_dt.Rows[rowLast]["属性值"]);
            SetGridColEditTypeByFldInfo(entityObj.GetRowFldInfo(rowLast), strFldVal);
            // Whether the grid can be edited depends on the row's field name in column 0. With a
            // non-empty _listEditFld, only listed names are editable. With no list, nothing is. A
            // blank name leaves the previous setting as it was.
            string text = string.Format("{0}", entityObj.m_dt.Rows[rowLast][0]);
            if (!string.IsNullOrWhiteSpace(text))
            {
                if (_listEditFld != null && _listEditFld.Count > 0)
                {
                    if (!_listEditFld.Contains(text))
                    {
                        entityProGridView.OptionsBehavior.Editable = false;
                    }
                    else
                    {
                        entityProGridView.OptionsBehavior.Editable = true;
                    }
                }
                else
                {
                    entityProGridView.OptionsBehavior.Editable = false;
                }
            }
        }

        /// <summary>
        /// Passes the focused row and the changed column's field name to EntityObj after an edit is
        /// committed.
        /// </summary>
        private void entityProGridView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            entityObj.GridValueChanged(entityProGridView.FocusedRowHandle, e.Column.FieldName);
        }

        /// <summary>
        /// Same as the changed handler, but called while the value is still being edited.
        /// </summary>
        private void entityProGridView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            entityObj.GridValueChanging(entityProGridView.FocusedRowHandle, e.Column.FieldName);
        }

        /// <summary>
        /// Colours rows by their field rules, but only in a non-zero grid mode. The label column is
        /// 属性字段中文名 for layers listed in _listStrLayer and 属性字段名 otherwise.
        /// </summary>
        private void entityProGridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            string text = "属性字段名";
            if (entityObj._listStrLayer.Contains(entityObj.strType))
            {
                text = "属性字段中文名";
            }
            if (entityObj.CurGridMode != 0 && entityObj.m_LyrPam != null)
            {
                FldInfo rowFldInfo = entityObj.GetRowFldInfo(e.RowHandle);
                if (rowFldInfo != null)
                {
                    if (m_dicNullTypeTmp != null)
                    {
                        EnumProNullType value = EnumProNullType.CONDITON_FILL;
                        if (m_dicNullTypeTmp.TryGetValue(rowFldInfo.strFldName, out value))
                        {
                            // A MUST_FILL override draws the label in red. Setting Handled stops
                            // the default text from being drawn over it. MUST_NULL shades the cell
                            // dark grey but still lets the text be drawn.
                            if (value == EnumProNullType.MUST_FILL && e.Column.FieldName == text)
                            {
                                e.Graphics.DrawString(e.DisplayText, entityProGridCtrl.Font, Brushes.Red, e.Bounds);
                                e.Handled = true;
                            }
                            else if (value == EnumProNullType.MUST_NULL)
                            {
                                e.Graphics.FillRectangle(new SolidBrush(Color.DarkGray), e.Bounds);
                            }
                        }
                    }
                    // The first row and NULL_TYPE fields are shaded light grey. Otherwise the
                    // field's own MUST_FILL rule also draws its label in red.
                    if (e.RowHandle == 0 || (rowFldInfo != null && rowFldInfo.m_EditType == EnumEditType.NULL_TYPE))
                    {
                        e.Graphics.FillRectangle(new SolidBrush(Color.LightGray), e.Bounds);
                    }
                    else if (rowFldInfo != null && rowFldInfo.m_NullType == EnumProNullType.MUST_FILL && e.Column.FieldName == text)
                    {
                        e.Graphics.DrawString(e.DisplayText, entityProGridCtrl.Font, Brushes.Red, e.Bounds);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Public entry point for saving. It returns true only when there were changes and
        /// UpdateAtt accepted them.
        /// </summary>
        public bool ModifyAtt()
        {
            bool result = false;
            DebugTool.yDebugStr("upDateAtt");
            result = upDateAtt();
            DebugTool.yDebugStr("upDateAtt");
            return result;
        }

        /// <summary>
        /// Only the first LyrParm's vector class is written to. An empty parameter list or no
        /// detected changes returns false without touching the data.
        /// </summary>
        private bool upDateAtt()
        {
            if (entityObj.m_parList == null)
            {
                return false;
            }
            int count = entityObj.m_parList.Count;
            if (count <= 0)
            {
                return false;
            }
            bool result = true;
            DataTable dtOld = this.dtOld;
            DataTable dataTable = entityProGridCtrl.DataSource as DataTable;
            DataTable changes = GetChanges(dtOld, dataTable);
            result = ((changes == null || changes.Rows.Count == 0) ? false : UpSFClsEntityAtt(changes, entityObj.m_parList[0].m_VectCls));
            return result;
        }

        /// <summary>
        /// Rows are matched by position, so the two tables must have the same number of rows. Each
        /// kept row copies only the first two cells. UpSFClsEntityAtt later reads them as 属性字段名 and
        /// 属性值, so these must be the first two columns of m_dt. Rows whose name is not in
        /// _listEditFld are skipped.
        /// </summary>
        private DataTable GetChanges(DataTable dtOld, DataTable dtNew)
        {
            if (_listEditFld == null || _listEditFld.Count == 0 || dtOld == null || dtNew == null || dtOld.Rows.Count != dtNew.Rows.Count)
            {
                return null;
            }
            DataTable dataTable = new DataTable();
            foreach (DataColumn column in dtNew.Columns)
            {
                dataTable.Columns.Add(column.ColumnName, column.DataType);
            }
            for (int i = 0; i < dtNew.Rows.Count; i++)
            {
                if (!((IEnumerable<object>)_listEditFld).Contains(dtNew.Rows[i][0]))
                {
                    continue;
                }
                if (dtNew.Rows[i][1] != dtOld.Rows[i][1])
                {
                    dataTable.Rows.Add(dtNew.Rows[i][0], dtNew.Rows[i][1]);
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Writes the changes to the first entity listed in the first LyrParm. It loads that
        /// entity's Record, sets each changed field, and then saves the Record with a single
        /// UpdateAtt call.
        /// </summary>
        private bool UpSFClsEntityAtt(DataTable dt, IVectorCls vectCls)
        {
            if (dt == null || vectCls == null)
            {
                return false;
            }
            int count = dt.Rows.Count;
            if (count <= 0)
            {
                return false;
            }
            bool result = false;
            long lOid = entityObj.m_parList[0].m_EntityNum[0];
            Record att = vectCls.GetAtt(lOid);
            if (att == null)
            {
                return false;
            }
            for (int i = 0; i < count; i++)
            {
                DataRow dataRow = dt.Rows[i];
                if (dataRow == null || dataRow["属性字段名"] == null || dataRow["属性值"] == null)
                {
                    continue;
                }
                string strFldName = dataRow["属性字段名"].ToString();
                string strValue = dataRow["属性值"].ToString();
                // Only the text before the first '|' is kept. For example, "A|B" is stored as "A".
                if (strValue.Contains('|'))
                {
                    strValue = strValue.Substring(0, strValue.IndexOf('|'));
                }
                // Fields missing from the class are skipped, as are types whose enum value is
                // above 10.
                if (vectCls.Fields.GetItem(strFldName) == null)
                {
                    continue;
                }
                FieldType fieldType = vectCls.Fields.GetItem(strFldName).FieldType;
                if (fieldType.GetHashCode() > 10)
                {
                    continue;
                }
                // An empty date is stored as today. A date that cannot be parsed leaves the old
                // value unchanged.
                if (fieldType == FieldType.Date)
                {
                    string strDate = strValue;
                    if (strDate == "")
                    {
                        att.set_FldVal(strFldName, DateTime.Today);
                        continue;
                    }
                    if (DateTime.TryParse(strDate, out var dtDate))
                    {
                        att.set_FldVal(strFldName, dtDate);
                    }
                    continue;
                }
                object objOldValue = att.get_FldVal(strFldName);
                if (strValue != null && strValue != "")
                {
                    att.SetFldFromStr(strFldName, strValue);
                }
                else
                {
                    if (objOldValue == null)
                    {
                        continue;
                    }
                    string strOldValue = objOldValue.ToString();
                    if (!(strOldValue == ""))
                    {
                        if (fieldType == FieldType.Int || fieldType == FieldType.FloatSingle)
                        {
                            att.set_FldVal(strFldName, (strValue != null && strValue != "") ? strValue : null);
                        }
                        else
                        {
                            att.SetFldFromStr(strFldName, strValue ?? "");
                        }
                    }
                }
            }
            return vectCls.UpdateAtt(lOid, att);
        }

        /// <summary>
        /// Writes the value straight into the backing table at the row found by field name. It
        /// returns false when there is no table or no such field.
        /// </summary>
        public bool SetCurAtt(string strFldName, object objValue)
        {
            if (entityObj == null || entityObj.m_dt == null)
            {
                return false;
            }
            int rowHandleByName = entityObj.GetRowHandleByName(strFldName);
            if (rowHandleByName < 0)
            {
                return false;
            }
            entityObj.m_dt.Rows[rowHandleByName]["属性值"] = objValue;
            return true;
        }

        /// <summary>
        /// When the table or field is missing, this returns the boxed value false, not null. A
        /// caller cannot tell that apart from a real false attribute.
        /// </summary>
        public object GetCurAtt(string strFldName)
        {
            if (entityObj == null || entityObj.m_dt == null)
            {
                return false;
            }
            int rowHandleByName = entityObj.GetRowHandleByName(strFldName);
            if (rowHandleByName < 0)
            {
                return false;
            }
            return entityObj.m_dt.Rows[rowHandleByName]["属性值"];
        }

        /// <summary>
        /// Invalidate repaints the grid so CustomDrawCell shows the new rules at once. Editors
        /// follow the new rules only when focus next moves to a row.
        /// </summary>
        public void SetFldNullTypeTemp(Dictionary<string, EnumProNullType> dic)
        {
            m_dicNullTypeTmp = dic;
            entityProGridView.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the save button above the grid and attaches only FocusedRowChanged and
        /// CustomDrawCell. SaveBtn exposes the button so callers can hook up saving.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_Save = new DevExpress.XtraEditors.SimpleButton();
            this.entityProGridCtrl = new DevExpress.XtraGrid.GridControl();
            this.entityProGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)(this.entityProGridCtrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.entityProGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // btn_Save
            // 
            this.btn_Save.Location = new System.Drawing.Point(7, 13);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new System.Drawing.Size(75, 23);
            this.btn_Save.TabIndex = 8;
            this.btn_Save.Text = "保存";
            // 
            // entityProGridCtrl
            // 
            this.entityProGridCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.entityProGridCtrl.Location = new System.Drawing.Point(3, 44);
            this.entityProGridCtrl.MainView = this.entityProGridView;
            this.entityProGridCtrl.Name = "entityProGridCtrl";
            this.entityProGridCtrl.Size = new System.Drawing.Size(369, 535);
            this.entityProGridCtrl.TabIndex = 6;
            this.entityProGridCtrl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.entityProGridView});
            // 
            // entityProGridView
            // 
            this.entityProGridView.GridControl = this.entityProGridCtrl;
            this.entityProGridView.Name = "entityProGridView";
            this.entityProGridView.OptionsView.ShowGroupPanel = false;
            this.entityProGridView.OptionsView.ShowIndicator = false;
            this.entityProGridView.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Always;
            this.entityProGridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.entityProGridView_FocusedRowChanged);
            this.entityProGridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.entityProGridView_CustomDrawCell);
            // 
            // EditProCtl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btn_Save);
            this.Controls.Add(this.entityProGridCtrl);
            this.Name = "EditProCtl";
            this.Size = new System.Drawing.Size(375, 582);
            ((System.ComponentModel.ISupportInitialize)(this.entityProGridCtrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.entityProGridView)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
