/*
 * A dialog that collects the path of an existing region simple feature class, a save path for the
 * resulting line class, and two options, and exposes all of them through public fields. The caller
 * reads strURLReg, strURLLine, bAdd2Map and bClipArc after the dialog returns OK. The OK handler
 * copies the four values from the controls and closes only when both paths are non-empty.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.UI.Controls;
using DevExpress.XtraEditors.Controls;
namespace Bridador.Survey
{
    public partial class FormReg2Line : DevExpress.XtraEditors.XtraForm
    {
        #region 变量

        /// <summary>
        /// 区边界
        /// </summary>
        public string strURLReg = null;
        /// <summary>
        /// 生成的线图层URL
        /// </summary>
        public string strURLLine = null;

        /// <summary>
        /// 添加结果到地图
        /// </summary>
        public bool bAdd2Map = true;

        /// <summary>
        /// 相交线自动剪断
        /// </summary>
        public bool bClipArc = true;

        #endregion

        public FormReg2Line()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The fields are copied before validation, so after a rejected click they already hold
            // the entered values while DialogResult is still unset.
            bAdd2Map = this.checkEditAdd2Map.Checked;
            bClipArc = this.checkEditClip.Checked;
            strURLLine = this.buttonEditURLine.Text;
            strURLReg = this.buttonEditURLReg.Text;
            // The output line path is checked first; if either path is empty, a message is shown
            // and the dialog stays open.
            if (string.IsNullOrEmpty(strURLLine))
            {
                XtraMessageBox.Show("请选择线简单要素类");
                return;
            }
            if (string.IsNullOrEmpty(strURLReg))
            {
                XtraMessageBox.Show("请选择区简单要素类");
                return;
            }
            
           
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonEditURLReg_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            GDBOpenFileDialog openFileDialog = new GDBOpenFileDialog();
            openFileDialog.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            openFileDialog.Title = "请选择要转线的区简单要素类";
            openFileDialog.Multiselect = false;
            // Cancelling the picker leaves the current path text unchanged.
            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            this.buttonEditURLReg.Text = openFileDialog.FileName;
            
        }

        private void FormReg2Line_Load(object sender, EventArgs e)
        {

        }

        private void buttonEditURLine_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // A save dialog is used because the line class is the output and need not exist yet.
            GDBSaveFileDialog openFileDialog = new GDBSaveFileDialog();
            openFileDialog.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            openFileDialog.Title = "请选择结果线图层的保存路径";
            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            this.buttonEditURLine.Text = openFileDialog.FileName;
        }
    }
}
