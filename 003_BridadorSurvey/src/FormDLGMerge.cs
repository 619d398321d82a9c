/*
 * Dialog where the user picks the DLTB and XZQ layers and edits the merge layer list, which is
 * saved to the config file on OK. On load it fills both pickers from the current document and
 * binds the grid to a two-column DataTable built from DLGMergeCfg. OK rebuilds a DLGMergeCfg from
 * the edited table with Dt2Cfg and saves it. The chosen URLs are left in strDLTBUrl and strXZQUrl.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraGrid;
using Bridador.BaseGisOper;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using System;
using System.Data;


namespace Bridador.Survey
{
    /// <summary>
    /// 数字线划图融合
    /// </summary>
    public partial class FormDLGMerge : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Set only by btnOK_Click, so they stay null after Cancel.
        /// </summary>
        public string strDLTBUrl = null;
        public string strXZQUrl = null;


        public FormDLGMerge()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            //获取结果图层路径
            strDLTBUrl = layerSelectComboBoxDLTB.SelectedItemUrl;
            // Without a picked document item, the combo text is taken as a layer name in the
            // current map, and that layer's URL replaces SelectedItemUrl.
            if (layerSelectComboBoxDLTB.SelectedDocumentItem == null)
            {
                SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(layerSelectComboBoxDLTB.Text);
                strDLTBUrl = sfcls.URL;
            }

            strXZQUrl = layerSelectComboBoxXZQ.SelectedItemUrl;
            if (layerSelectComboBoxXZQ.SelectedDocumentItem == null)
            {
                SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(layerSelectComboBoxXZQ.Text);
                strXZQUrl = sfcls.URL;
            }

            // Grid edits live in m_dt, so the config is rebuilt from it and saved before the
            // dialog closes, and a later LoadConfig sees the new list.
            m_cfg = Dt2Cfg(m_dt);

            m_cfg.SaveCfg();

            DialogResult = System.Windows.Forms.DialogResult.OK;

        }
        public const string COL_IPT = "导入";
        public const string COL_LYENAME = "图层名称";
        DataTable m_dt = null;
        DLGMergeCfg m_cfg;
        private void FormDLGMerge_Load(object sender, EventArgs e)
        {
            Document doc = BaseGlobalOper.bridadorGetCurDocumet(null);
            layerSelectComboBoxDLTB.Document = doc;
            // Default layer names shown until the user picks others; btnOK_Click resolves typed
            // names through the current map.
            layerSelectComboBoxDLTB.Text = "地类图斑";
            layerSelectComboBoxXZQ.Document = doc;
            layerSelectComboBoxXZQ.Text = "行政区";
            m_cfg = DLGMergeCfg.LoadConfig();

            m_dt = Cfg2Dt(m_cfg);

            gridControl1.DataSource = m_dt;
            // Column 0 is the import check column because Cfg2Dt adds COL_IPT first.
            gridView1.Columns[0].Width = 50;
            gridView1.Columns[0].MaxWidth = 50;


        }



        /// <summary>
        /// Rows map one to one, in grid order, onto arrItem, so row order becomes merge order.
        /// </summary>
        DLGMergeCfg Dt2Cfg(DataTable dt)
        {
            DLGMergeCfg cfg = new DLGMergeCfg();
            cfg.arrItem = new DLGMergeCfgItem[dt.Rows.Count];
            object objTemp = null;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                cfg.arrItem[i] = new DLGMergeCfgItem();
                cfg.arrItem[i].bImport = (bool)dt.Rows[i][COL_IPT];
                objTemp = dt.Rows[i][COL_LYENAME];
                // An empty name cell yields an empty layer name, which Merge later skips because
                // no layer has that name.
                cfg.arrItem[i].lyrName = objTemp == null ? "" : objTemp.ToString();


            }

            return cfg;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }


        DataTable Cfg2Dt(DLGMergeCfg cfg)
        {
            DataTable dt = new DataTable();

            // COL_IPT must stay the first column, since FormDLGMerge_Load sizes Columns[0] as the
            // narrow check column.
            dt.Columns.Add(COL_IPT, typeof(bool));
            dt.Columns.Add(COL_LYENAME);

            foreach (DLGMergeCfgItem item in cfg.arrItem)
            {
                DataRow dr = dt.NewRow();
                dr[COL_IPT] = item.bImport;
                dr[COL_LYENAME] = item.lyrName;
                dt.Rows.Add(dr);
            }

            return dt;


        }
    }
}
