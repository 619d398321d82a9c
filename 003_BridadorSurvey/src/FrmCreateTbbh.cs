/*
 * Dialog that collects the layer, number field, grouping field and starting number for feature
 * numbering. It packs them into a SortParamerEx and hands it to
 * SortNumberOper.StartSortThreadingEx. The form then closes with OK straight after the call. The
 * remaining fields of the parameter are fixed values set in CreateTbbh.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    /// <summary>
    /// 生成图斑编号：按分组字段(默认座落单位代码)分组，组内从上到下、从左到右顺序编号
    /// </summary>
    public class FrmCreateTbbh : XtraForm
    {
        private TextEdit m_txtLyrName = null;
        private TextEdit m_txtFldName = null;
        private TextEdit m_txtBaseFldName = null;
        private SpinEdit m_spinStart = null;

        public FrmCreateTbbh()
        {
            Text = "生成图斑编号";
            Size = new Size(320, 200);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            m_txtLyrName = new TextEdit() { Dock = DockStyle.Fill, EditValue = "地类图斑" };
            m_txtFldName = new TextEdit() { Dock = DockStyle.Fill, EditValue = "图斑编号" };
            m_txtBaseFldName = new TextEdit() { Dock = DockStyle.Fill, EditValue = "座落单位代码" };
            m_spinStart = new SpinEdit() { Dock = DockStyle.Fill, EditValue = 1m };
            TableLayoutPanel panel = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 2 };
            string[] aryCaption = { "图层", "编号字段", "分组字段", "起始编号" };
            Control[] aryCtrl = { m_txtLyrName, m_txtFldName, m_txtBaseFldName, m_spinStart };
            for (int i = 0; i < aryCtrl.Length; i++)
            {
                panel.Controls.Add(new Label() { Text = aryCaption[i], AutoSize = true }, 0, i);
                panel.Controls.Add(aryCtrl[i], 1, i);
            }
            SimpleButton btnOk = new SimpleButton() { Text = "生成", Dock = DockStyle.Bottom };
            btnOk.Click += (s, e) => CreateTbbh();
            Controls.Add(panel);
            Controls.Add(btnOk);
        }

        /// <summary>
        /// 按界面参数重新编号
        /// </summary>
        private void CreateTbbh()
        {
            int nStart = 1;
            // If the spin text does not parse as an integer, TryParse sets nStart to 0, not to the
            // initial 1.
            int.TryParse(m_spinStart.Text, out nStart);
            SortParamerEx sp = new SortParamerEx();
            sp.strLyrName = m_txtLyrName.Text.Trim();
            sp.strFldName = m_txtFldName.Text.Trim();
            sp.strBaseFldName = m_txtBaseFldName.Text.Trim();
            // iStartPos, iLength, Ins and iStep are passed as fixed values; the form offers no
            // control for them.
            sp.iStartPos = 0;
            sp.iLength = 12;
            sp.Index = nStart;
            sp.Ins = 1;
            sp.iStep = 100;
            SortNumberOper.StartSortThreadingEx(sp);
            // The dialog closes with OK as soon as numbering is started, whatever its outcome.
            DialogResult = DialogResult.OK;
        }
    }
}
