using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 双线画区的设置：双线宽度、是否按行政区分割
    /// </summary>
    public class FormSetLinWidth : XtraForm
    {
        /// <summary>双线宽度</summary>
        public TextEdit textEditWidth = new TextEdit { Dock = DockStyle.Top };
        private readonly CheckEdit m_chkXzqSplit = new CheckEdit { Text = "按行政区分割", Dock = DockStyle.Top };

        public FormSetLinWidth()
        {
            Text = "双线宽度";
            Width = 260;
            Height = 110;
            Controls.Add(m_chkXzqSplit);
            Controls.Add(textEditWidth);
            Controls.Add(new LabelControl { Text = "宽度", Dock = DockStyle.Top });
        }

        /// <summary>是否按行政区分割</summary>
        public bool BXzqSplit
        {
            get { return m_chkXzqSplit.Checked; }
            set { m_chkXzqSplit.Checked = value; }
        }
    }
}
