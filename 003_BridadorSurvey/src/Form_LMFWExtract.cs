/*
 * This dialog collects the settings for extracting a target layer from a source layer: the source
 * layer name, a filter, the target URL and the target layer name. The constructor sets the target
 * name and title. Load preselects the target when the current map already has a layer with that
 * name. The OK handler checks the source layer, resolves the target URL, and only then stores the
 * values that callers read through the properties after DialogResult.OK.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;

namespace Bridador.Survey
{
    /// <summary>
    /// 从地类图斑提取路面范围窗口类
    /// </summary>
    public partial class Form_LMFWExtract : XtraForm
    {
        /// <summary>
        /// These four values stay empty until btnOk_Click passes validation.
        /// </summary>
        public string StrSrcLyrName
        {
            get { return m_strSrcLayerName; }
        }
        public string StrFilter
        {
            get { return m_strFilter; }            
        }
        public string StrDesUrl
        {
            get { return m_strDesUrl;}
        }
        public string StrDesLyrName
        {
            get { return m_strDesLyrName; }
        }
        /// <summary>
        /// The shown code only ever assigns true here, when a target is resolved from a document
        /// item or a map feature class.
        /// </summary>
        public bool bDesinLyr = false;
        private string m_strSrcLayerName = "";
        private string m_strFilter = "";
        private string m_strDesUrl = "";
        private string m_strDesLyrName = "";
        /// <summary>
        /// Passing "新增路面范围" hides the target row and shrinks the form by that row's height.
        /// </summary>
        public Form_LMFWExtract(string strLyrName= "路面范围")
        {
            InitializeComponent();

            m_strDesLyrName = strLyrName;
            this.Text = string.Format("从地类图斑提取{0}", strLyrName);
            // The combobox needs the current document to list its layers.
            layerSelectComboBoxReg.Document = BaseGlobalOper.bridadorGetCurDocumet(null);
            if (strLyrName == "新增路面范围")
            {
                labelControl3.Visible = false;
                layerSelectComboBoxReg.Visible = false;
                this.Height -= layerSelectComboBoxReg.Height;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The source layer must exist in the current map, otherwise the dialog stays open.
            MapLayer  curMapLayer = BaseGlobalOper.bridadorMapCurGetLayer(textEditSrcLyr.Text);
            if (curMapLayer == null)
            {
                XtraMessageBox.Show(string.Format("当前地图文档中不存在{0}图层!", textEditSrcLyr.Text));
                return;
            }

            // If no document item is selected, the combobox text (which Load may have set) is
            // looked up as a map feature class, and that class's URL replaces the selected one.
            string strDesUrl = layerSelectComboBoxReg.SelectedItemUrl;
            if (layerSelectComboBoxReg.SelectedDocumentItem == null)
            {
                SFeatureCls sfclsDes = BaseGlobalOper.bridadorMapCurGetSfcls(layerSelectComboBoxReg.Text);
                if (sfclsDes != null)
                {
                    strDesUrl = sfclsDes.URL;
                    bDesinLyr = true;
                }
                
            }
            else
            {
                bDesinLyr = true;
            }
            // Null, empty or whitespace URL means no target was resolved either way, so the dialog
            // stays open, unless the target row is hidden for the new-road-range variant.
            if (m_strDesLyrName != "新增路面范围" && string.IsNullOrWhiteSpace(strDesUrl))
            {
                XtraMessageBox.Show("请选择目标图层!");
                return;
            }
            // Setting DialogResult closes the modal dialog with OK.
            m_strSrcLayerName = textEditSrcLyr.Text;
            m_strFilter = memoEditFilter.Text;
            m_strDesUrl = strDesUrl;
            DialogResult = DialogResult.OK;
        }

        private void Form_LMFWExtract_Load(object sender, EventArgs e)
        {
            // If the map already has the target layer, its name is preset and file browsing is
            // hidden. Otherwise the user may open a file.
            MapLayer  curMapLayer = BaseGlobalOper.bridadorMapCurGetLayer(m_strDesLyrName);
            if (curMapLayer != null)
            {
                layerSelectComboBoxReg.Text = m_strDesLyrName;
                layerSelectComboBoxReg.ShowOpenFileButton = false;
            }
            else
            {
                layerSelectComboBoxReg.ShowOpenFileButton = true;                
            }
            
        }
    }
}
