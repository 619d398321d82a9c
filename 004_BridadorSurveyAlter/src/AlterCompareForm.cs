/*
 * Wraps an AlterProcess control in a centred 1000x640 DevExpress form titled with the change name,
 * so the before/after comparison opens as its own window.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 变更前后对比窗口：承载AlterProcess(左为变更前，右为变更后)
    /// </summary>
    public class AlterCompareForm : XtraForm
    {
        public AlterCompareForm(AlterItemParam alterParam)
        {
            this.Text = alterParam.strAlterName;
            this.Size = new Size(1000, 640);
            this.StartPosition = FormStartPosition.CenterScreen;
            AlterProcess ctrlProcess = new AlterProcess(alterParam);
            ctrlProcess.Dock = DockStyle.Fill;
            this.Controls.Add(ctrlProcess);
        }
    }
}
