/*
 * A modal dialog that gathers the inputs for clipping a line-buffer result by the
 * administrative-district layer. The two button editors hide their text box, so their paths can
 * only come from the MapGIS geodatabase file dialogs. The OK handler copies the paths and the
 * add-to-map flag into the public fields only when both paths are set, then closes with
 * DialogResult.OK. Callers should read strBuffUrl, strSaveUrl and bAdd2Map only after ShowDialog
 * returns OK; otherwise they keep their initial values.
 */
using System;
using System.Windows.Forms;
using Bridador.GisOper;
using DevExpress.XtraEditors;


using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.Survey
{
    public partial class FormBuffOverlayXZQ : XtraForm
    {
        /// <summary>
        /// 线状地物缓冲结果（线转地物）
        /// </summary>
        public string strBuffUrl = null;

        /// <summary>
        /// 叠加结果保存路径
        /// </summary>
        public string strSaveUrl = null;

        /// <summary>
        /// 叠加结果是否添加到地图 true添加 false不添加
        /// </summary>
        public bool bAdd2Map = true;
        public FormBuffOverlayXZQ()
        {
            InitializeComponent();
        }

        private void buttonEditBuffURL_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            MapGIS.UI.Controls.GDBOpenFileDialog op = new MapGIS.UI.Controls.GDBOpenFileDialog();
            op.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            op.Title = "请选择要与叠加处理的线状地物缓冲结果";
            op.Multiselect = false;
            // The text changes only on OK, so cancelling the picker keeps any path chosen earlier.
            if (op.ShowDialog() == DialogResult.OK)
            {
                this.buttonEditBuffURL.Text = op.FileName;
            }
        }

        private void buttonEditResultUrl_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            MapGIS.UI.Controls.GDBSaveFileDialog op = new MapGIS.UI.Controls.GDBSaveFileDialog();
            op.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            op.Title = "请选择要与叠加处理的线状地物缓冲结果";
            // Unlike the open dialog, Multiselect is not set here; a single save target is taken
            // from FileName.
            if (op.ShowDialog() == DialogResult.OK)
            {
                this.buttonEditResultUrl.Text = op.FileName;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The checks run in order, so with both paths empty only the buffer-result message
            // appears; the dialog stays open until both are filled.
            if (this.buttonEditBuffURL.Text == "")
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择线转地物缓冲结果");
            }
            else if (this.buttonEditResultUrl.Text == "")
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择叠加结果保存路径");
            }
            else
            {
                strBuffUrl = this.buttonEditBuffURL.Text;
                strSaveUrl = this.buttonEditResultUrl.Text;
                bAdd2Map = checkEditAddToMap.Checked;

                // Setting DialogResult before Close is what lets the caller tell a confirmed run
                // from a cancel.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
    }
}
