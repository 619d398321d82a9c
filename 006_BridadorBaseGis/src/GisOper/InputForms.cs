/*
 * Small modal input dialogs built on FormInputBase. Each subclass adds label-and-control rows in
 * its constructor through AddRow and overrides CheckInput. The OK button runs CheckInput. A
 * non-null message is shown and the dialog stays open; otherwise DialogResult becomes OK and the
 * modal form closes. Results are copied into public properties only inside CheckInput, so they
 * hold entered values only after the dialog returns OK. Cancel closes without any validation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseClrCls.Edit;

namespace Bridador.GisOper
{
    /// <summary>
    /// 输入对话框的公共部分：上下排列的标签与输入框，确定、取消按钮；确定时先经CheckInput检查
    /// </summary>
    public class FormInputBase : XtraForm
    {
        /// <summary>
        /// The two columns are a fixed 120-pixel label column and a stretching input column;
        /// AutoScroll lets many rows scroll.
        /// </summary>
        private readonly TableLayoutPanel m_table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };

        public FormInputBase(string strTitle)
        {
            Text = strTitle;
            Width = 420;
            Height = 300;
            StartPosition = FormStartPosition.CenterParent;
            m_table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
            m_table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            SimpleButton btnCancel = new SimpleButton { Text = "取消", DialogResult = DialogResult.Cancel };
            // OK has no DialogResult of its own, so a click closes the form only when the handler
            // below sets one after validation passes.
            SimpleButton btnOK = new SimpleButton { Text = "确定" };
            btnOK.Click += (s, e) =>
            {
                string strErr = CheckInput();
                if (!string.IsNullOrEmpty(strErr))
                {
                    XtraMessageBox.Show(strErr);
                    return;
                }
                DialogResult = DialogResult.OK;
            };
            // With right-to-left flow, Cancel, which is added first, sits at the far right and OK
            // sits to its left.
            panel.Controls.Add(btnCancel);
            panel.Controls.Add(btnOK);
            // Adding the Fill table before the bottom-docked panel lets the panel take the bottom
            // strip and the table fill the space above it.
            Controls.Add(m_table);
            Controls.Add(panel);
            // Pressing Esc triggers Cancel.
            CancelButton = btnCancel;
        }

        /// <summary>加一行：标签和控件</summary>
        protected T AddRow<T>(string strLabel, T ctrl, int iHeight = 0) where T : Control
        {
            // The table fills cells in order, so each call puts the label and the control into one
            // two-column row. A height of 0 or less gives an auto-sized row; a positive height
            // gives a fixed one.
            ctrl.Dock = DockStyle.Fill;
            m_table.Controls.Add(new Label { Text = strLabel, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft });
            m_table.Controls.Add(ctrl);
            m_table.RowStyles.Add(iHeight > 0 ? new RowStyle(SizeType.Absolute, iHeight) : new RowStyle(SizeType.AutoSize));
            return ctrl;
        }

        /// <summary>检查输入，返回错误信息，正确为null</summary>
        protected virtual string CheckInput()
        {
            return null;
        }

        protected static bool TryNum(TextBox txt, out double dVal)
        {
            // The invariant culture is tried first, so "1.5" always parses; the current culture is
            // the fallback, so "1,5" also parses where comma is the decimal mark. Exponent forms
            // such as 1e3 are accepted.
            return double.TryParse(txt.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dVal)
                || double.TryParse(txt.Text.Trim(), out dVal);
        }
    }

    /// <summary>
    /// 输入图层的条件表达式：双击字段插入，确定时检查表达式
    /// </summary>
    public class FormInPutExp : FormInputBase
    {
        private readonly TextBox m_txtExp;
        private readonly Fields m_flds;

        /// <summary>输入的表达式</summary>
        public string m_strExp = "";

        public FormInPutExp(MapLayer layer)
            : base("输入表达式")
        {
            // A null layer, or data that is not an IVectorCls, leaves m_flds null and the field
            // list empty.
            IVectorCls cls = layer == null ? null : layer.GetData() as IVectorCls;
            m_flds = cls == null ? null : cls.Fields;
            ListBox lstFld = AddRow("字段(双击插入)", new ListBox(), 140);
            for (int i = 0; m_flds != null && i < m_flds.Count; i++)
            {
                lstFld.Items.Add(m_flds.GetItem(i).FieldName);
            }
            m_txtExp = AddRow("表达式", new TextBox { Multiline = true }, 60);
            lstFld.DoubleClick += (s, e) =>
            {
                if (lstFld.SelectedItem != null)
                {
                    // SelectedText replaces the current selection, or inserts at the caret when
                    // nothing is selected.
                    m_txtExp.SelectedText = lstFld.SelectedItem.ToString();
                }
            };
        }

        protected override string CheckInput()
        {
            m_strExp = m_txtExp.Text.Trim();
            // An empty expression is accepted as ""; a non-empty one is valid only when Check
            // returns 1.
            if (m_strExp.Length > 0 && new SQLClauseParser(m_strExp, m_flds).Check() != 1)
            {
                return "表达式有误，请检查。";
            }
            return null;
        }
    }

    /// <summary>
    /// 输入移动的偏移量
    /// </summary>
    public class MoveItem : FormInputBase
    {
        private readonly TextBox m_txtX;
        private readonly TextBox m_txtY;

        public MoveItem(IWin32Window owner)
            : base("移动")
        {
            m_txtX = AddRow("X偏移", new TextBox { Text = "0" });
            m_txtY = AddRow("Y偏移", new TextBox { Text = "0" });
        }

        public double OffsetX { get; private set; }
        public double OffsetY { get; private set; }

        protected override string CheckInput()
        {
            double dX, dY;
            // Both offsets must parse; neither property is set unless both succeed.
            if (!TryNum(m_txtX, out dX) || !TryNum(m_txtY, out dY))
            {
                return "请输入数值。";
            }
            OffsetX = dX;
            OffsetY = dY;
            return null;
        }
    }

    /// <summary>
    /// 输入固定值：Vals[0]为值
    /// </summary>
    public class FrmAppendFixedValue : FormInputBase
    {
        private readonly TextBox m_txtVal;

        public FrmAppendFixedValue()
            : base("添加固定值")
        {
            m_txtVal = AddRow("固定值", new TextBox());
        }

        /// <summary>列序号到值</summary>
        public Dictionary<int, string> Vals { get; private set; } = new Dictionary<int, string>();

        protected override string CheckInput()
        {
            // The value is not trimmed, so whitespace alone counts as a value and is kept as
            // typed.
            if (m_txtVal.Text.Length == 0)
            {
                return "请输入固定值。";
            }
            // The dictionary is replaced by one holding only key 0.
            Vals = new Dictionary<int, string> { { 0, m_txtVal.Text } };
            return null;
        }
    }

    /// <summary>
    /// 写保护图斑编号的参数：编号分析单元图层、网格高度、前缀、后缀
    /// </summary>
    public class FormWriteBHTBBH : FormInputBase
    {
        private readonly TextBox m_txtLyr;
        private readonly TextBox m_txtDY;
        private readonly TextBox m_txtPrefix;
        private readonly TextBox m_txtPostfix;

        public FormWriteBHTBBH()
            : base("写保护图斑编号")
        {
            m_txtLyr = AddRow("编号分析单元图层", new TextBox());
            m_txtDY = AddRow("网格高度", new TextBox { Text = "1000" });
            m_txtPrefix = AddRow("前缀", new TextBox());
            m_txtPostfix = AddRow("后缀", new TextBox());
        }

        public string StrBHPKLayerName { get; private set; }
        public double D_Y { get; private set; }
        public string StrPrefix { get; private set; }
        public string StrPostfix { get; private set; }

        protected override string CheckInput()
        {
            double dY;
            if (string.IsNullOrWhiteSpace(m_txtLyr.Text))
            {
                return "请输入图层名。";
            }
            // Grid height must parse and be strictly positive. The layer name is trimmed, while
            // prefix and postfix are kept as typed and may be empty.
            if (!TryNum(m_txtDY, out dY) || dY <= 0)
            {
                return "网格高度应为正数。";
            }
            StrBHPKLayerName = m_txtLyr.Text.Trim();
            D_Y = dY;
            StrPrefix = m_txtPrefix.Text;
            StrPostfix = m_txtPostfix.Text;
            return null;
        }
    }

    /// <summary>
    /// 在若干区(行政区或地籍子区)中选一个：列出代码和名称
    /// </summary>
    public class FormChooseRegion : FormInputBase
    {
        private readonly ListBox m_lstRegion;
        private readonly List<string> m_lstCode = new List<string>();

        public FormChooseRegion(List<long> lstOid, SFeatureCls sfcls)
            : base("选择所属区域")
        {
            m_lstRegion = AddRow("区域", new ListBox(), 180);
            // A null list gives an empty dialog rather than an exception.
            foreach (long lOid in lstOid ?? new List<long>())
            {
                Record rcd = sfcls == null ? null : sfcls.GetAtt(lOid);
                if (rcd == null)
                {
                    continue;
                }
                string strCode = "", strName = "";
                // The first field whose name ends in 代码 supplies the code, and the first ending in
                // 名称 supplies the name. Either one stays "" when no such field exists.
                for (int i = 0; i < rcd.Fields.Count; i++)
                {
                    string strFld = rcd.Fields.GetItem(i).FieldName;
                    if (strCode.Length == 0 && strFld.EndsWith("代码"))
                    {
                        strCode = rcd.GetFldToStr(i);
                    }
                    else if (strName.Length == 0 && strFld.EndsWith("名称"))
                    {
                        strName = rcd.GetFldToStr(i);
                    }
                }
                // m_lstCode is filled in step with the list items, and records without attributes
                // are skipped in both, so SelectedIndex indexes the matching code.
                m_lstCode.Add(strCode);
                m_lstRegion.Items.Add(string.Format("{0} {1}", strCode, strName));
            }
        }

        /// <summary>选中区域的代码</summary>
        public string SelectedRegionCode { get; private set; } = "";

        protected override string CheckInput()
        {
            if (m_lstRegion.SelectedIndex < 0)
            {
                return "请选择区域。";
            }
            SelectedRegionCode = m_lstCode[m_lstRegion.SelectedIndex];
            return null;
        }
    }
}

namespace Bridador.GisOper
{
    /// <summary>
    /// 修改名称
    /// </summary>
    public class FormEditName : FormInputBase
    {
        private readonly System.Windows.Forms.TextBox m_txtName;

        public FormEditName(string strOldName)
            : base("修改名称")
        {
            m_txtName = AddRow("名称", new System.Windows.Forms.TextBox { Text = strOldName ?? "" });
        }

        /// <summary>新名称</summary>
        public string StrNewName { get; private set; }

        protected override string CheckInput()
        {
            // A blank or whitespace-only name is rejected; an accepted name is stored trimmed.
            if (string.IsNullOrWhiteSpace(m_txtName.Text))
            {
                return "名称不能为空。";
            }
            StrNewName = m_txtName.Text.Trim();
            return null;
        }
    }
}
