/*
 * Shows attribute rows from a DataTable in a grid, under a text box that names the selected layer.
 */
using System.Data;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using DevExpress.XtraGrid.Columns;

namespace Bridador.SurveyAlter
{
    public partial class UcAttBrowse : UserControl
    {

        public UcAttBrowse()
        {
            InitializeComponent();

        }
        public void SetDataSource(DataTable dt)
        {
            gridControl1.DataSource = dt;
            
        }
        /// <summary>
        /// Detaches the table and refreshes the grid so it shows no rows.
        /// </summary>
        public void ClearDataSource()
        {
            gridControl1.DataSource = null;
            gridControl1.Refresh();
        }
        public void SetLayerName(string name)
        {
            txtLyrName.Text = name;
        }
    }
}
