/*
 * Parameter dialog for building regions from double lines: a width text box seeded from
 * DrawLin2RegTool.m_dWidth and a check for splitting by administrative region. The caller reads
 * textEditWidth and BXzqSplit; nothing here writes the width back.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    /// <summary>
    /// 双线构面的参数：双线宽度与是否按行政区分割
    /// </summary>
    public class FormSetLinWidth : XtraForm
    {
        /// <summary>双线宽度</summary>
        public TextEdit textEditWidth = null;

        private CheckEdit m_chkXzqSplit = null;

        public FormSetLinWidth()
        {
            Text = "双线宽度";
            Size = new Size(260, 130);
            StartPosition = FormStartPosition.CenterParent;
            TopMost = true;
            TableLayoutPanel panel = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 2 };
            textEditWidth = new TextEdit() { Dock = DockStyle.Fill, EditValue = DrawLin2RegTool.m_dWidth };
            // Splitting by administrative region is on by default.
            m_chkXzqSplit = new CheckEdit() { Text = "按行政区分割", Checked = true };
            panel.Controls.Add(new Label() { Text = "宽度", AutoSize = true }, 0, 0);
            panel.Controls.Add(textEditWidth, 1, 0);
            panel.Controls.Add(m_chkXzqSplit, 1, 1);
            Controls.Add(panel);
        }

        /// <summary>新区是否按行政区分割</summary>
        public bool BXzqSplit
        {
            get { return m_chkXzqSplit.Checked; }
            set { m_chkXzqSplit.Checked = value; }
        }
    }
}
