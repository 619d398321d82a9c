/*
 * Small tool window holding a road-width text box that the caller fills and reads through
 * textEdit_Width. With a manual start position, the caller has to set Location.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    /// <summary>
    /// 道路拾取的提示窗口：显示并可修改道路宽度(米)
    /// </summary>
    public class Form_PickTip : XtraForm
    {
        public TextEdit textEdit_Width;

        public Form_PickTip()
        {
            Text = "道路宽度";
            Size = new Size(240, 80);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            textEdit_Width = new TextEdit() { Dock = DockStyle.Fill };
            Controls.Add(textEdit_Width);
        }
    }
}
