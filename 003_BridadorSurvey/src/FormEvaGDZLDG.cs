/*
 * Dialog that lets the user pick a MapGIS simple feature class file and one of its integer fields
 * to be used as the reference for grade assignment. After the user clicks the select button, the
 * class is opened just long enough to list its Int32, FT_LONG and SmallInt field names. On OK the
 * choices are stored in URL and FldName, and the dialog closes with DialogResult.OK.
 */
using System;

using System.Windows.Forms;

using DevExpress.XtraEditors;
using MapGIS.UI.Controls;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;


namespace Bridador.Survey
{
    public partial class FormEvaGDZLDG : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Set in btnOK_Click; read them only after DialogResult.OK, because a rejected click may
        /// already have filled URL.
        /// </summary>
        public string URL = null;
        public string FldName = null;
        public FormEvaGDZLDG()
        {
            InitializeComponent();
        }

        private void buttonEditURL_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            GDBOpenFileDialog fileDlg = new GDBOpenFileDialog();
            fileDlg.Filter = "MapGIS简单要素类(sfcls)|sfcls";
            fileDlg.Title = "请选择要与用于赋值的耕地质量等别图层";
            fileDlg.Multiselect = false;
            if (fileDlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            buttonEditURL.Text = fileDlg.FileName;

            SFeatureCls sfcls = new SFeatureCls();

            // If the class cannot be opened, the new path stays in the box but the field list is
            // not refreshed.
            if (!sfcls.Open(buttonEditURL.Text))
            {
                return;
            }

            this.comboBoxEditFld.Properties.Items.Clear();

            int iCount = sfcls.Fields.Count;
            for (int i = 0; i < iCount; i++)
            {
                MapGIS.GeoObjects.Att.Field fld = sfcls.Fields.GetItem(i);

                // Only integer field types are offered.
                if (fld.FieldType == FieldType.Int32 ||
                    fld.FieldType == FieldType.FT_LONG ||
                    fld.FieldType == FieldType.SmallInt)
                {
                    comboBoxEditFld.Properties.Items.Add(fld.FieldName);
                }
            }

            // The class is closed again; only the field names are kept in the combo box.
            sfcls.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            URL = buttonEditURL.Text;
            if (URL == null || URL.Trim() == "")
            {
                XtraMessageBox.Show("请选择赋值参考图层");
                return;
            }
            FldName = comboBoxEditFld.Text;
            if (FldName == null || FldName.Trim() == "")
            {
                XtraMessageBox.Show("请选择赋值参考字段");
                return;
            }

            // Setting DialogResult closes the form when it is shown modally.
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
