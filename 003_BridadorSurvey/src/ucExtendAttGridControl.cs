/*
 * Shows one attribute record as a vertical property grid with one editor row per field, and reads
 * the edited values back into a record. Setting CurrentFields or CurrentRecord rebuilds every row
 * through RefreshVGridControl. That method picks an editor for each field, turns stored booleans,
 * subtype codes and list values into display text, and tags each row with its Field. The
 * CurrentRecord getter walks the rows and reverses those mappings into the record. SubTypeFldName,
 * SubTypes and StrReadOnlyFlds are read only during a rebuild, so they must be set before the
 * fields or the record. EditValueChanging handlers cancel input that exceeds the field's length or
 * numeric range.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;
using MapGIS.GeoDataBase.Config;
using MapGIS.GeoObjects.Att;
using MapGIS.UI.Controls;

namespace Bridador.Survey
{
    public class ucExtendAttGridControl : XtraUserControl
    {
        /// <summary>
        /// Field structure that the rows are built from; the CurrentRecord setter replaces it with
        /// the record's own Fields.
        /// </summary>
        private Fields curFields = null;
        /// <summary>
        /// Record whose values fill the rows; the getter reuses and mutates this same instance on
        /// every read.
        /// </summary>
        private Record curRecord = null;
        private string subTypeFldName = "";
        /// <summary>
        /// Maps a subtype name to its code. Display converts code to name, and reading back
        /// converts name to code.
        /// </summary>
        private Dictionary<string, int> dicSubTypes = null;
        /// <summary>
        /// Field names whose rows become read-only and purple; matched exactly with the list's
        /// Contains, unlike the case-insensitive subtype-field comparison.
        /// </summary>
        public List<string> StrReadOnlyFlds { get; set; }

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEdit_Decimal;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraVerticalGrid.VGridControl vGridControl1;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEdit_SByte;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEdit_Int16;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEdit_Int32;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEdit_Int64;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit_IPAddress;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit_PostMark;
        private DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit repositoryItemTimeEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit repositoryItemDateEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraEditors.PanelControl panelControl2;

        public ucExtendAttGridControl(bool isReadonly = false)
        {
            InitializeComponent();
            // With isReadonly true the whole grid refuses in-place editing, whatever
            // StrReadOnlyFlds holds.
            this.vGridControl1.OptionsBehavior.Editable = !isReadonly;
        }

        /// <summary>
        /// Compared case-insensitively with each FieldName to find the row edited through subtype
        /// names; an empty value turns the subtype handling off.
        /// </summary>
        public string SubTypeFldName
        {
            get { return subTypeFldName; }
            set { subTypeFldName = value; }
        }

        /// <summary>
        /// Write-only and not followed by a rebuild. It takes effect on the next CurrentFields or
        /// CurrentRecord assignment.
        /// </summary>
        public SubTypes SubTypes
        {
            set
            {
                if (value == null)
                    dicSubTypes = null;
                else
                {
                    dicSubTypes = new Dictionary<string, int>();
                    for (int i = 0; i < value.Count; i++)
                    {
                        SubType subtype = value.GetItem(i);
                        // Null entries are skipped, and on duplicate names the first code wins.
                        if (subtype != null && !dicSubTypes.ContainsKey(subtype.name))
                            dicSubTypes.Add(subtype.name, subtype.Code);
                    }
                }
            }
        }

        /// <summary>
        /// 设置当前的属性结构信息
        /// </summary>
        public Fields CurrentFields
        {
            set
            {
                curFields = value;
                // Dropping the record makes the rebuild produce empty rows, and a later
                // CurrentRecord read creates a fresh record for these fields.
                curRecord = null;
                RefreshVGridControl();
            }
        }

        /// <summary>
        /// 获取当前记录信息
        /// </summary>
        public Record CurrentRecord
        {
            get
            {
                // When no record was assigned, a new one is built on curFields so the row values
                // have somewhere to go.
                if (curRecord == null)
                {
                    curRecord = new Record();
                    curRecord.Fields = curFields;
                }

                foreach (EditorRow row in vGridControl1.Rows)
                {
                    // Rows tagged with a Field write to that field's real name; otherwise the
                    // caption, which may be an alias, is used as the name.
                    string strFldName = row.Tag is Field ? (row.Tag as Field).FieldName : row.Properties.Caption;
                    object val = row.Properties.Value;
                    Field fld = row.Tag as Field;

                    // An emptied cell marks the field as NULL instead of writing a value.
                    if (val == null)
                       curRecord.set_IsFldNULL(strFldName, true);
                    else
                    {
                        // The rows show yes/no, the subtype name and the list item name; the
                        // record takes back the stored value, as RefreshVGridControl mapped it.
                        if (fld != null && val is string)
                        {
                            ExtField efld = fld.GetExtField();
                            // Any string other than the exact text shown for true becomes false.
                            if (fld.FieldType == FieldType.Boolean)
                                val = (string)val == "是";
                            else if (!string.IsNullOrEmpty(subTypeFldName) && dicSubTypes != null && string.Compare(subTypeFldName, fld.FieldName, true) == 0)
                            {
                                // A name not found in dicSubTypes is written back as the raw
                                // string.
                                if (dicSubTypes.ContainsKey((string)val))
                                    val = dicSubTypes[(string)val];
                            }
                            else if (efld != null && efld.Shape == FieldShape.List && object.Equals(FieldFunctions.GetComboNameByFieldValue(efld, curRecord.get_FldVal(strFldName)), val))
                                val = curRecord.get_FldVal(strFldName);
                        }
                        // Values from the non-string branches, such as spin editor numbers, are
                        // written unchanged.
                        curRecord.set_FldVal(strFldName, val);
                    }
                }

                return curRecord;
            }
            set
            {
                // Assigning null keeps the previous curFields, so the grid is rebuilt as empty
                // rows of the old structure.
                curRecord = value;
                if (curRecord != null)
                    curFields = curRecord.Fields;
                RefreshVGridControl();
            }
        }


        /// <summary>
        /// Raised from vGridControl1_CellValueChanged with a copy of the grid's arguments.
        /// </summary>
        public event FieldVlalueChangedEventHandler FieldVlalueChanged;

        //将字段和字段扩展属性结合
        public static string GetFieldDisplayName(Field fld, bool dspAlias)
       {
           string strFldName = "";
           // A null field yields an empty string. An alias replaces the name only when dspAlias is
           // set and the alias is non-empty.
           if (fld != null)
           {
               strFldName = fld.FieldName;
               if (dspAlias)
               {
                   ExtField extFld = fld.GetExtField();
                   if (extFld != null)
                   {
                       if (!string.IsNullOrEmpty(extFld.Alias))
                           strFldName = extFld.Alias;
                   }
               }
           }
           return strFldName;
       }

       //将扩展属性的别名转换为字段名称
       public static string GetFieldNameByDisplay(Fields flds, bool dspAlias, string dspName)
       {
           string fldname = dspName;
           // Reverses GetFieldDisplayName by taking the first field whose alias equals dspName.
           // When dspAlias is false or nothing matches, dspName comes back unchanged.
           if (flds != null && dspAlias)
           {
               for (int i = 0; i < flds.Count; i++)
               {
                   Field fld = flds.GetItem(i);
                   ExtField extFld = fld.GetExtField();
                   if ((extFld != null) && extFld.Alias == dspName)
                   {
                       fldname = fld.FieldName;
                       break;
                   }
               } 
           }
           return fldname;
       }

        /// <summary>
        /// 提交编辑
        /// </summary>
        public void CloseEditor()
        {
            // Posts a value still open in a cell editor to its row, so call it before reading
            // CurrentRecord or a pending edit is missed.
            this.vGridControl1.CloseEditor();
        }

        /// <summary>
        /// 根据字段名设置字段值
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="val"></param>
        public void SetRowValue(string caption, object val)
        {
            // Looks the row up by the grid FieldName that RefreshVGridControl copied from the
            // caption; an unknown caption does nothing.
            EditorRow row = this.vGridControl1.GetRowByFieldName(caption) as EditorRow;
            if (row != null)
                row.Properties.Value = val;
        }

        #region 事件
        private void vGridControl1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Only rows built from a Field are forwarded, and only while a field structure is
            // loaded.
            if (e.Row != null && e.Row.Tag is Field && curFields != null)
            {
                Field fld = e.Row.Tag as Field;
                string strFldName = fld.FieldName;
                object val = e.Value;
                if (FieldVlalueChanged != null)
                    FieldVlalueChanged.Invoke(sender, new CellValueChangedEventArgs(e.Row, e.RecordIndex, e.CellIndex, val));
            }
        }

        private void repositoryItemSpinEdit_EditValueChanging(object sender, ChangingEventArgs e)
        {
            // Shared by the SByte, Int16, Int32 and Int64 editors. The sender is the live in-place
            // SpinEdit, so its own MinValue and MaxValue apply.
            SpinEdit spin = sender as SpinEdit;
            if (spin != null)
            {
                //先判断是否在最大值和最小值之间
                if (e.NewValue != null && e.NewValue.ToString() != "")
                {
                    decimal val = Convert.ToDecimal(e.NewValue);
                    // For example, typing 40000 into an Int16 row exceeds 32767, so the change is
                    // cancelled and the old value stays.
                    if (val > spin.Properties.MaxValue || val < spin.Properties.MinValue)
                    {
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        //定义的掩码长度
                        EditorRow focused = vGridControl1.FocusedRow as EditorRow;
                        if (focused != null && focused.Tag is Field)
                        {
                            // Counts digits without the sign. With MskLength 4, 1234 and -1234
                            // pass, but 12345 is cancelled.
                            if (Math.Abs(val).ToString().Length > (focused.Tag as Field).MskLength)
                            {
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                }                
            }
        }

        private void repositoryItemSpinEdit_Decimal_EditValueChanging(object sender, ChangingEventArgs e)
        {
            if (e.NewValue != null && e.NewValue.ToString() != "")
            {
                EditorRow focused = vGridControl1.FocusedRow as EditorRow;
                if (focused != null && focused.Tag is Field)
                {
                    Field fld = focused.Tag as Field;                    
                    // The integer part may use MskLength minus PointLength minus one characters.
                    // For MskLength 10 and PointLength 3 that is 6 characters, so 1234567.5
                    // formats as "1234567.50", its integer part has 7 characters, and the edit is
                    // cancelled.
                    double val = Convert.ToDouble(e.NewValue);
                    string strVal = Math.Abs(val).ToString("F");
                    string[] val_Splits = strVal.Split(new char[] { '.' });
                    if (val_Splits.Length > 0)
                    {
                        if (val_Splits[0].Length > fld.MskLength - fld.PointLength - 1)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }
        }

        private void repositoryItemTextEdit1_EditValueChanging(object sender, ChangingEventArgs e)
        {
            if (e.NewValue != null && e.NewValue.ToString() != "")
            {
                EditorRow focused = vGridControl1.FocusedRow as EditorRow;
                if (focused != null && focused.Tag is Field)
                {
                    int bytelen = 0;
                    string val = e.NewValue.ToString();
                    // The limit is in bytes under Encoding.Default, not characters, so non-ASCII
                    // text can reach MskLength with fewer characters.
                    byte[] bts = Encoding.Default.GetBytes(val);
                    if (bts != null)
                        bytelen = bts.Length;
                    // For example, with MskLength 5, "abcde" passes and "abcdef" is cancelled.
                    if (bytelen > (focused.Tag as Field).MskLength)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }
        #endregion

     
        /// <summary>
        /// 根据字段类型决定RepositoryItem
        /// </summary>
        /// <param name="fld"></param>
        /// <returns></returns>
        private RepositoryItem GetRowEditFromFiledType(Field fld)
        {
            RepositoryItem item = null;
            // Precedence is fixed: the subtype field first, then any list-shaped field, then the
            // numeric type. Every other type, including Boolean, gets the plain text editor, and a
            // null field gets no editor.
            if (fld != null)
            {
                //需要是控制的子类型字段
                if (!string.IsNullOrEmpty(subTypeFldName) && string.Compare(subTypeFldName, fld.FieldName, true) == 0)
                    item = repositoryItemComboBox1;
                else
                {
                    //如果是下拉选择，则改为列表
                    ExtField extFld = fld.GetExtField();
                    if (extFld != null && extFld.Shape == FieldShape.List)
                        item = repositoryItemComboBox1;
                    else
                    {
                        switch (fld.FieldType)
                        {
                            case FieldType.INT16:
                                item = repositoryItemSpinEdit_Int16;
                                break;
                            case FieldType.Int32:
                                item = repositoryItemSpinEdit_Int32;
                                break;
                            case FieldType.Int64:
                                item = repositoryItemSpinEdit_Int64;
                                break;
                            case FieldType.Real:
                            case FieldType.SmallInt:
                            case FieldType.Float:
                                item = repositoryItemSpinEdit_Decimal;
                                break;
                            default:
                                item = repositoryItemTextEdit1;
                                break;
                        }
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// 刷新属性信息
        /// </summary>
        private void RefreshVGridControl()
        {
            // BeginUpdate and EndUpdate batch the row rebuild. Clearing first means rows from the
            // previous structure never linger.
            vGridControl1.BeginUpdate();
            vGridControl1.Rows.Clear();

            if (curFields != null)
            {
                ConfigOption op = EnvConfig.GetConfigInfo(SysConfigType.CaseType);
                // Captions switch to aliases only when the configured CaseType option value equals
                // 2.
                bool isLow = op != null && Convert.ToInt32(op.Value) == 2;
                for (int i = 0; i < curFields.Count; i++)
                {
                    Field fld = curFields.GetItem(i);
                    EditorRow row = new EditorRow();
                    //字段类型
                    row.Properties.RowEdit = GetRowEditFromFiledType(fld);
                    //是否只读
                    row.Properties.ReadOnly = (StrReadOnlyFlds != null && StrReadOnlyFlds.Contains(fld.FieldName));//指定的只读字段，通过属性设置,其他的都是可编辑的
                    row.Properties.Caption = GetFieldDisplayName(fld, isLow);
                    // The row's FieldName is set to its caption, so SetRowValue looks rows up
                    // by the displayed text. That text is the alias when aliases are shown.
                    row.Properties.FieldName = row.Properties.Caption;
                    //行的值
                    if (curRecord != null)
                    {
                        object val = null;
                        // Values are read by index i, so the record's field order must match
                        // curFields.
                        switch (fld.FieldType)
                        {
                            case FieldType.Int64:
                            case FieldType.Real:
                            case FieldType.SmallInt:
                            case FieldType.Float:
                                // These types are loaded as the record's text form. An empty
                                // string becomes null so the cell shows empty instead of an empty
                                // number.
                                val = curRecord.GetFldToStr(i);
                                if (val != null && val.ToString() == "")
                                    val = null;
                                break;
                            default:
                                val = curRecord.get_FldVal(i);
                                break;
                        }
                        if (val != null)
                        {
                            if (fld.FieldType == FieldType.Boolean)
                                val = Convert.ToBoolean(val) ? "是" : "否";
                            else if (!string.IsNullOrEmpty(subTypeFldName) && dicSubTypes != null && string.Compare(subTypeFldName, fld.FieldName, true) == 0)
                            {
                                int code = Convert.ToInt32(val);
                                // Scans for the first name mapped to the code. An unknown code is
                                // left as the raw value.
                                if (dicSubTypes.ContainsValue(code))
                                {
                                    foreach (string key in this.dicSubTypes.Keys)
                                    {
                                        if (dicSubTypes[key] == code)
                                        {
                                            val = key;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //下拉列表
                                ExtField efld = fld.GetExtField();
                                if (efld != null && efld.Shape == FieldShape.List)
                                    val = FieldFunctions.GetComboNameByFieldValue(efld, val);
                            }
                            row.Properties.Value = val;
                        }
                    }
                    //浮点数和整数用斜体
                    switch (fld.FieldType)
                    {
                        case FieldType.INT16:
                        case FieldType.Int32:
                        case FieldType.Int64:
                        case FieldType.Real:
                        case FieldType.SmallInt:
                        case FieldType.Float:
                            row.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Italic);
                            row.Appearance.Options.UseFont = true;
                            break;
                    }
                    // The Field tag is what the getter, the EditValueChanging handlers and
                    // CellValueChanged rely on to identify the row's field.
                    row.Tag = fld;

                   //只读字段设置为紫颜色
                   if (StrReadOnlyFlds != null && StrReadOnlyFlds.Contains(fld.FieldName))
                        row.Appearance.ForeColor = Color.Purple;
                   else if (fld.FieldName == "坐标")
                        row.Appearance.ForeColor = Color.Purple;
                    // Rows are added in field order, so grid row order matches curFields.
                    vGridControl1.Rows.Add(row);
                }
            }
            vGridControl1.EndUpdate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Disposing the container releases components registered with it, such as
                // contextMenuStrip1.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the editors and wires their handlers. The SByte, Int16, Int32 and Int64 spin
        /// editors get value ranges matching those signed types and share
        /// repositoryItemSpinEdit_EditValueChanging. The decimal and text editors get their own
        /// length checks. The combo box disables typing, so only listed items can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucExtendAttGridControl));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject5 = new DevExpress.Utils.SerializableAppearanceObject();
            this.repositoryItemSpinEdit_Decimal = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.vGridControl1 = new DevExpress.XtraVerticalGrid.VGridControl();
            this.repositoryItemSpinEdit_SByte = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.repositoryItemSpinEdit_Int16 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.repositoryItemSpinEdit_Int32 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.repositoryItemSpinEdit_Int64 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.repositoryItemTextEdit_IPAddress = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemTextEdit_PostMark = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemTimeEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit();
            this.repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemDateEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit_Decimal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vGridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit_SByte)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit_Int16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit_Int32)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit_Int64)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_IPAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_PostMark)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1.VistaTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.SuspendLayout();
            // 
            // repositoryItemSpinEdit_Decimal
            // 
            this.repositoryItemSpinEdit_Decimal.Appearance.Options.UseTextOptions = true;
            this.repositoryItemSpinEdit_Decimal.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            resources.ApplyResources(this.repositoryItemSpinEdit_Decimal, "repositoryItemSpinEdit_Decimal");
            this.repositoryItemSpinEdit_Decimal.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemSpinEdit_Decimal.Buttons"))), resources.GetString("repositoryItemSpinEdit_Decimal.Buttons1"), ((int)(resources.GetObject("repositoryItemSpinEdit_Decimal.Buttons2"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Decimal.Buttons3"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Decimal.Buttons4"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Decimal.Buttons5"))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject("repositoryItemSpinEdit_Decimal.Buttons6"))), ((System.Drawing.Image)(resources.GetObject("repositoryItemSpinEdit_Decimal.Buttons7"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, resources.GetString("repositoryItemSpinEdit_Decimal.Buttons8"), resources.GetObject("repositoryItemSpinEdit_Decimal.Buttons9"), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("repositoryItemSpinEdit_Decimal.Buttons10"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Decimal.Buttons11"))))});
            this.repositoryItemSpinEdit_Decimal.Name = "repositoryItemSpinEdit_Decimal";
            this.repositoryItemSpinEdit_Decimal.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.repositoryItemSpinEdit_Decimal_EditValueChanging);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // panelControl3
            // 
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl3.Name = "panelControl3";
            // 
            // vGridControl1
            // 
            this.vGridControl1.Appearance.RecordValue.Options.UseTextOptions = true;
            this.vGridControl1.Appearance.RecordValue.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            resources.ApplyResources(this.vGridControl1, "vGridControl1");
            this.vGridControl1.Name = "vGridControl1";
            this.vGridControl1.OptionsBehavior.ResizeRowHeaders = false;
            this.vGridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSpinEdit_SByte,
            this.repositoryItemSpinEdit_Int16,
            this.repositoryItemSpinEdit_Int32,
            this.repositoryItemSpinEdit_Int64,
            this.repositoryItemSpinEdit_Decimal,
            this.repositoryItemTextEdit_IPAddress,
            this.repositoryItemTextEdit_PostMark});
            this.vGridControl1.CellValueChanged += new DevExpress.XtraVerticalGrid.Events.CellValueChangedEventHandler(this.vGridControl1_CellValueChanged);
            // 
            // repositoryItemSpinEdit_SByte
            // 
            this.repositoryItemSpinEdit_SByte.Appearance.Options.UseTextOptions = true;
            this.repositoryItemSpinEdit_SByte.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            resources.ApplyResources(this.repositoryItemSpinEdit_SByte, "repositoryItemSpinEdit_SByte");
            this.repositoryItemSpinEdit_SByte.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemSpinEdit_SByte.Buttons"))), resources.GetString("repositoryItemSpinEdit_SByte.Buttons1"), ((int)(resources.GetObject("repositoryItemSpinEdit_SByte.Buttons2"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_SByte.Buttons3"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_SByte.Buttons4"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_SByte.Buttons5"))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject("repositoryItemSpinEdit_SByte.Buttons6"))), ((System.Drawing.Image)(resources.GetObject("repositoryItemSpinEdit_SByte.Buttons7"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject2, resources.GetString("repositoryItemSpinEdit_SByte.Buttons8"), resources.GetObject("repositoryItemSpinEdit_SByte.Buttons9"), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("repositoryItemSpinEdit_SByte.Buttons10"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_SByte.Buttons11"))))});
            this.repositoryItemSpinEdit_SByte.IsFloatValue = false;
            this.repositoryItemSpinEdit_SByte.Mask.EditMask = resources.GetString("repositoryItemSpinEdit_SByte.Mask.EditMask");
            this.repositoryItemSpinEdit_SByte.MaxValue = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this.repositoryItemSpinEdit_SByte.MinValue = new decimal(new int[] {
            128,
            0,
            0,
            -2147483648});
            this.repositoryItemSpinEdit_SByte.Name = "repositoryItemSpinEdit_SByte";
            this.repositoryItemSpinEdit_SByte.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.repositoryItemSpinEdit_EditValueChanging);
            // 
            // repositoryItemSpinEdit_Int16
            // 
            this.repositoryItemSpinEdit_Int16.Appearance.Options.UseTextOptions = true;
            this.repositoryItemSpinEdit_Int16.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            resources.ApplyResources(this.repositoryItemSpinEdit_Int16, "repositoryItemSpinEdit_Int16");
            this.repositoryItemSpinEdit_Int16.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemSpinEdit_Int16.Buttons"))), resources.GetString("repositoryItemSpinEdit_Int16.Buttons1"), ((int)(resources.GetObject("repositoryItemSpinEdit_Int16.Buttons2"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Int16.Buttons3"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Int16.Buttons4"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Int16.Buttons5"))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject("repositoryItemSpinEdit_Int16.Buttons6"))), ((System.Drawing.Image)(resources.GetObject("repositoryItemSpinEdit_Int16.Buttons7"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject3, resources.GetString("repositoryItemSpinEdit_Int16.Buttons8"), resources.GetObject("repositoryItemSpinEdit_Int16.Buttons9"), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("repositoryItemSpinEdit_Int16.Buttons10"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Int16.Buttons11"))))});
            this.repositoryItemSpinEdit_Int16.IsFloatValue = false;
            this.repositoryItemSpinEdit_Int16.Mask.EditMask = resources.GetString("repositoryItemSpinEdit_Int16.Mask.EditMask");
            this.repositoryItemSpinEdit_Int16.MaxValue = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.repositoryItemSpinEdit_Int16.MinValue = new decimal(new int[] {
            32768,
            0,
            0,
            -2147483648});
            this.repositoryItemSpinEdit_Int16.Name = "repositoryItemSpinEdit_Int16";
            this.repositoryItemSpinEdit_Int16.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.repositoryItemSpinEdit_EditValueChanging);
            // 
            // repositoryItemSpinEdit_Int32
            // 
            this.repositoryItemSpinEdit_Int32.Appearance.Options.UseTextOptions = true;
            this.repositoryItemSpinEdit_Int32.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            resources.ApplyResources(this.repositoryItemSpinEdit_Int32, "repositoryItemSpinEdit_Int32");
            this.repositoryItemSpinEdit_Int32.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemSpinEdit_Int32.Buttons"))), resources.GetString("repositoryItemSpinEdit_Int32.Buttons1"), ((int)(resources.GetObject("repositoryItemSpinEdit_Int32.Buttons2"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Int32.Buttons3"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Int32.Buttons4"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Int32.Buttons5"))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject("repositoryItemSpinEdit_Int32.Buttons6"))), ((System.Drawing.Image)(resources.GetObject("repositoryItemSpinEdit_Int32.Buttons7"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject4, resources.GetString("repositoryItemSpinEdit_Int32.Buttons8"), resources.GetObject("repositoryItemSpinEdit_Int32.Buttons9"), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("repositoryItemSpinEdit_Int32.Buttons10"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Int32.Buttons11"))))});
            this.repositoryItemSpinEdit_Int32.IsFloatValue = false;
            this.repositoryItemSpinEdit_Int32.Mask.EditMask = resources.GetString("repositoryItemSpinEdit_Int32.Mask.EditMask");
            this.repositoryItemSpinEdit_Int32.MaxValue = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.repositoryItemSpinEdit_Int32.MinValue = new decimal(new int[] {
            -2147483648,
            0,
            0,
            -2147483648});
            this.repositoryItemSpinEdit_Int32.Name = "repositoryItemSpinEdit_Int32";
            this.repositoryItemSpinEdit_Int32.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.repositoryItemSpinEdit_EditValueChanging);
            // 
            // repositoryItemSpinEdit_Int64
            // 
            this.repositoryItemSpinEdit_Int64.Appearance.Options.UseTextOptions = true;
            this.repositoryItemSpinEdit_Int64.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            resources.ApplyResources(this.repositoryItemSpinEdit_Int64, "repositoryItemSpinEdit_Int64");
            this.repositoryItemSpinEdit_Int64.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemSpinEdit_Int64.Buttons"))), resources.GetString("repositoryItemSpinEdit_Int64.Buttons1"), ((int)(resources.GetObject("repositoryItemSpinEdit_Int64.Buttons2"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Int64.Buttons3"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Int64.Buttons4"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Int64.Buttons5"))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject("repositoryItemSpinEdit_Int64.Buttons6"))), ((System.Drawing.Image)(resources.GetObject("repositoryItemSpinEdit_Int64.Buttons7"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject5, resources.GetString("repositoryItemSpinEdit_Int64.Buttons8"), resources.GetObject("repositoryItemSpinEdit_Int64.Buttons9"), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("repositoryItemSpinEdit_Int64.Buttons10"))), ((bool)(resources.GetObject("repositoryItemSpinEdit_Int64.Buttons11"))))});
            this.repositoryItemSpinEdit_Int64.IsFloatValue = false;
            this.repositoryItemSpinEdit_Int64.Mask.EditMask = resources.GetString("repositoryItemSpinEdit_Int64.Mask.EditMask");
            this.repositoryItemSpinEdit_Int64.MaxValue = new decimal(new int[] {
            -1,
            2147483647,
            0,
            0});
            this.repositoryItemSpinEdit_Int64.MinValue = new decimal(new int[] {
            0,
            -2147483648,
            0,
            -2147483648});
            this.repositoryItemSpinEdit_Int64.Name = "repositoryItemSpinEdit_Int64";
            this.repositoryItemSpinEdit_Int64.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.repositoryItemSpinEdit_EditValueChanging);
            // 
            // repositoryItemTextEdit_IPAddress
            // 
            resources.ApplyResources(this.repositoryItemTextEdit_IPAddress, "repositoryItemTextEdit_IPAddress");
            this.repositoryItemTextEdit_IPAddress.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("repositoryItemTextEdit_IPAddress.Mask.AutoComplete")));
            this.repositoryItemTextEdit_IPAddress.Mask.EditMask = resources.GetString("repositoryItemTextEdit_IPAddress.Mask.EditMask");
            this.repositoryItemTextEdit_IPAddress.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("repositoryItemTextEdit_IPAddress.Mask.MaskType")));
            this.repositoryItemTextEdit_IPAddress.Name = "repositoryItemTextEdit_IPAddress";
            // 
            // repositoryItemTextEdit_PostMark
            // 
            resources.ApplyResources(this.repositoryItemTextEdit_PostMark, "repositoryItemTextEdit_PostMark");
            this.repositoryItemTextEdit_PostMark.Mask.EditMask = resources.GetString("repositoryItemTextEdit_PostMark.Mask.EditMask");
            this.repositoryItemTextEdit_PostMark.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("repositoryItemTextEdit_PostMark.Mask.MaskType")));
            this.repositoryItemTextEdit_PostMark.Name = "repositoryItemTextEdit_PostMark";
            // 
            // repositoryItemTimeEdit1
            // 
            resources.ApplyResources(this.repositoryItemTimeEdit1, "repositoryItemTimeEdit1");
            this.repositoryItemTimeEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemTimeEdit1.Name = "repositoryItemTimeEdit1";
            // 
            // repositoryItemPictureEdit1
            // 
            this.repositoryItemPictureEdit1.Name = "repositoryItemPictureEdit1";
            // 
            // repositoryItemTextEdit1
            // 
            resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            this.repositoryItemTextEdit1.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.repositoryItemTextEdit1_EditValueChanging);
            // 
            // repositoryItemDateEdit1
            // 
            resources.ApplyResources(this.repositoryItemDateEdit1, "repositoryItemDateEdit1");
            this.repositoryItemDateEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemDateEdit1.Buttons"))))});
            this.repositoryItemDateEdit1.Name = "repositoryItemDateEdit1";
            this.repositoryItemDateEdit1.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            // 
            // repositoryItemComboBox1
            // 
            resources.ApplyResources(this.repositoryItemComboBox1, "repositoryItemComboBox1");
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox1.Buttons"))))});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            this.repositoryItemComboBox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // panelControl2
            // 
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Name = "panelControl2";
            // 
            // ucExtendAttGridControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.vGridControl1);
            this.Controls.Add(this.panelControl2);
            this.Name = "ucExtendAttGridControl";
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit_Decimal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vGridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit_SByte)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit_Int16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit_Int32)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit_Int64)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_IPAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit_PostMark)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
