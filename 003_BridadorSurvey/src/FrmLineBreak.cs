/*
 * Empty form whose constructor only builds the blank designer layout.
 */
using System.Windows.Forms;

using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    public partial class FrmLineBreak : DevExpress.XtraEditors.XtraForm
    {
        public FrmLineBreak()
        {
            InitializeComponent();
        }
    }
}
