/*
 * Builds a dialog that lists the layer's field names beside a multi-line condition box filled with
 * the incoming expression. Double-clicking a field puts its name at the caret. On confirmation
 * CheckInput validates the text with SQLClauseParser against those fields and stores it in
 * SQLexpress only if it passes.
 */
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using Bridador.BaseClrCls.Edit;
using Bridador.GisOper;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 属性查询条件：列出图层的字段(双击插入)，编辑条件；确定时检查条件
    /// </summary>
    public class AttQueryForm : FormInputBase
    {
        private readonly TextBox m_txtExp;
        private readonly Fields m_flds;

        public AttQueryForm(string strSQL, MapLayer layer)
            : base("属性查询")
        {
            SQLexpress = strSQL ?? "";
            // A null layer or non-vector data leaves m_flds null, giving an empty field list, and
            // the parser is then given null fields.
            IVectorCls cls = layer == null ? null : layer.GetData() as IVectorCls;
            m_flds = cls == null ? null : cls.Fields;
            ListBox lstFld = AddRow("字段(双击插入)", new ListBox(), 140);
            for (int i = 0; m_flds != null && i < m_flds.Count; i++)
            {
                lstFld.Items.Add(m_flds.GetItem(i).FieldName);
            }
            m_txtExp = AddRow("条件", new TextBox { Multiline = true, Text = SQLexpress }, 60);
            lstFld.DoubleClick += (s, e) =>
            {
                if (lstFld.SelectedItem != null)
                {
                    // The field name replaces any selected text or is inserted at the caret.
                    m_txtExp.SelectedText = lstFld.SelectedItem.ToString();
                }
            };
        }

        /// <summary>
        /// 查询条件：确定后为所编辑的条件，否则为传入的条件
        /// </summary>
        public string SQLexpress { get; private set; }

        protected override string CheckInput()
        {
            string strExp = m_txtExp.Text.Trim();
            // An empty condition is accepted unparsed and stored as ""; any parser result other
            // than 1 counts as invalid.
            if (strExp.Length > 0 && new SQLClauseParser(strExp, m_flds).Check() != 1)
            {
                // A non-null return is the error text, and SQLexpress keeps its earlier value.
                return "条件有误，请检查。";
            }
            SQLexpress = strExp;
            return null;
        }
    }
}
