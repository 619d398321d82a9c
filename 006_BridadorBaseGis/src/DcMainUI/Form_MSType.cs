/*
 * Small tool window whose drop-down offers four image types, with the first one selected at start.
 * The caller reads the choice from Cmb_Type.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Bridador.DcMainUI
{
    /// <summary>
    /// 影像类型选择窗：TM、HJ、LandSat8、SPOT(下标依次 0..3)
    /// </summary>
    public class Form_MSType : XtraForm
    {
        public Form_MSType()
        {
            Text = "影像类型";
            Size = new Size(240, 80);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            // With Manual start position the caller must set Location before showing the form.
            StartPosition = FormStartPosition.Manual;
            Cmb_Type = new ComboBox() { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            Cmb_Type.Items.AddRange(new object[] { "TM", "HJ", "LandSat8", "SPOT" });
            // DropDownList plus index 0 means a listed type is always selected and no free text
            // can be typed.
            Cmb_Type.SelectedIndex = 0;
            Controls.Add(Cmb_Type);
        }

        public ComboBox Cmb_Type { get; private set; }
    }
}
