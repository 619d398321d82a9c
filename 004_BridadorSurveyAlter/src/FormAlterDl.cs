/*
 * A fixed-size dialog in which each of three buttons stores a choice in the static m_AlterType and
 * closes the modal form with OK, so the caller reads that field after ShowDialog returns. The
 * field is static and is never reset when a new dialog is built. If the dialog is closed without a
 * button click, it still holds the previous choice, or Unknown if no choice has been made yet.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using Bridador.BaseSurveyAlter;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.SurveyOper;
using MapGIS.GISControl;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using Bridador.SurveyAlter;
using MapGIS.GeoObjects.SpatialRef;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 在变更时，新增图斑时，选择类型
    /// </summary>
    public partial class FormAlterDl : XtraForm
    {
        public static EnumAddDLTBType m_AlterType = EnumAddDLTBType.Unknown;
        public FormAlterDl()
        {
            InitializeComponent();
        }

        private void FormAlterDl_Load(object sender, EventArgs e)
        {
            // Pins both size limits to the loaded size, so the dialog cannot be resized.
            MaximumSize = MinimumSize = Size;
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            m_AlterType = EnumAddDLTBType.GD;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void simpleButton2_Click(object sender, EventArgs e)
        {
            m_AlterType = EnumAddDLTBType.JSYD;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void simpleButton3_Click(object sender, EventArgs e)
        {
            m_AlterType = EnumAddDLTBType.QT;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }

}
