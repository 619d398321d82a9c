/*
 * Dialog that lets the user pick one of the supplied fields, optionally with a start position and
 * length, and hands the choice back through Vals after OK. The constructor fills the field list,
 * and the OK handler validates the input and writes Vals only when the input passes.
 */
using DevExpress.XtraEditors;
using MapGIS.GeoObjects.Att;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Bridador.Survey
{
    public partial class FrmAppendNode : DevExpress.XtraEditors.XtraForm
    {
        private Dictionary<int, string> _dicValue = new Dictionary<int, string>();
        private Record _rcd = null;
        /// <summary>
        /// Key 0 holds the braced field name, key 1 the start text and key 2 the length text of the
        /// last accepted entry; after Cancel it still holds any earlier accepted entry, or stays
        /// empty.
        /// </summary>
        public Dictionary<int, string> Vals
        {
            get
            {
                return _dicValue;
            }
        }
        /// <summary>
        /// A null field collection returns right after InitializeComponent, leaving the list empty
        /// and the sample record unset.
        /// </summary>
        public FrmAppendNode(Fields flds, Record sampleRcd)
        {
            InitializeComponent();
            if (flds == null)
            {
                return;
            }
            int nFldCount = flds.Count;
            for (int i = 0; i < nFldCount; i++)
            {
                Field fld = flds.GetItem(i);
                this.comboBoxEdit_flds.Properties.Items.Add(fld.FieldName);
            }
            _rcd = sampleRcd;
        }

        private void comboBoxEdit_flds_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        private void simpleButton1_Click(object sender, System.EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(comboBoxEdit_flds.Text))
            {
                XtraMessageBox.Show("信息不完整！");
            }
            else
            {
                // Start and length are optional but must be given together, and both must be
                // integers of at least 1; e.g. start 3 with length 2 passes, while start 0 is
                // refused.
                if (!string.IsNullOrWhiteSpace(textEdit_start.Text) || !string.IsNullOrWhiteSpace(textEdit_len.Text))
                {
                    if (string.IsNullOrWhiteSpace(textEdit_start.Text) || string.IsNullOrWhiteSpace(textEdit_len.Text))
                    {
                        XtraMessageBox.Show("起始位置和长度信息不完整！");
                        return;
                    }
                    else
                    {
                        int nStart= 0;
                        int nLen = 0;
                        if (int.TryParse(textEdit_start.Text, out nStart) && int.TryParse(textEdit_len.Text, out nLen))
                        {
                            if (nStart < 1)
                            {
                                XtraMessageBox.Show("起始位置需要从1开始！");
                                return;
                            }
                            if (nLen < 1)
                            {
                                XtraMessageBox.Show("长度必须大于1！");
                                return;
                            }
                        }
                        else
                        {
                            XtraMessageBox.Show("信息格式错误！");
                            return;
                        }
                    }
                }
                _dicValue.Clear();
                // The field name is wrapped in braces, e.g. Name becomes {Name}; start and length
                // are stored exactly as typed, so both are empty strings when they were left out.
                _dicValue.Add(0,  string.Format("{{{0}}}",comboBoxEdit_flds.Text));
                _dicValue.Add(1, textEdit_start.Text);
                _dicValue.Add(2, textEdit_len.Text);
                // Setting DialogResult closes the modal dialog with OK.
                this.DialogResult = DialogResult.OK;
            }
        }

        private void simpleButton2_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
    
       
    }
}
