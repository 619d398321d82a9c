using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;

namespace Bridador.Survey
{
    /// <summary>
    /// 功能描述    ：采煤塌陷地提取输入窗口
    /// </summary>
    public partial class FrmExtractCoal : Form
    {
        public List<MapGIS.GeoMap.MapLayer> GetMaplayer { set { m_listLyr = value; } }
        private List<MapGIS.GeoMap.MapLayer> m_listLyr = new List<MapLayer>();//当前工作空间所有图层
        public string m_strMode = "";//提取方式
        public string m_strRange = "";//提图范围
        public string m_strLayer = "";//提取图层
        public string m_strUrl = "";

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmExtractCoal()
        {
            InitializeComponent();
        }
        #endregion

        #region 窗体加载

        private void FrmExtractCoal_Load(object sender, EventArgs e)
        {
            cmboxMode.Properties.Items.Add("包含");
            cmboxMode.Properties.Items.Add("相交");
            cmboxMode.Properties.Items.Add("裁剪");
            // Index 2 selects "裁剪". m_strMode stores the item text, so callers match on these
            // strings.
            cmboxMode.SelectedIndex = 2;

            var doc = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurDocumet(null);
            layerSelectComboBoxRange.Document = doc;
            layerSelectComboBoxLayer.Document = doc;
            layerSelectComboBoxLayer.Text = "地类图斑";
            layerSelectComboBoxSave.Document = doc;
            // The confirm handler compares against this exact text to choose the default-path
            // branch.
            layerSelectComboBoxSave.Text = "采煤塌陷地";
        }

        #endregion
        #region 点击事件

        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void smbtnConfrim_Click(object sender, EventArgs e)
        {
            m_strMode = cmboxMode.Text;
            if (m_strMode == "")
            {
                MessageBox.Show("请选择提取方式");
                return;
            }
            m_strLayer = layerSelectComboBoxLayer.Text;
            if (m_strLayer == "")
            {
                MessageBox.Show("请选择提图层");
                return;
            }
            m_strRange = layerSelectComboBoxRange.Text;
            if (m_strRange == "")
            {
                MessageBox.Show("请选择提范围");
                return;
            }
            string text = layerSelectComboBoxSave.Text;
            // The default target is placed in the database of the "地类图斑" layer, whatever source
            // layer was picked. If that layer is missing or its URL is blank, the user is told and
            // the dialog stays open.
            if (layerSelectComboBoxSave.Text == "采煤塌陷地")
            {
                m_strUrl = "";
                var layer = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
                if (layer != null)//地类图斑
                {
                    string strUrl = layer.GDataBase.URL;
                    if (!string.IsNullOrEmpty(strUrl) && !string.IsNullOrWhiteSpace(strUrl))
                        m_strUrl = strUrl + @"/sfcls/采煤塌陷地";
                }
                if (m_strUrl == "")
                {
                    MessageBox.Show("未找到地类图斑图层或其数据库路径为空，请选择保存图层");
                    return;
                }
            }
            else
                m_strUrl = layerSelectComboBoxSave.SelectedItemUrl;
            // Reached only after all checks pass. Setting DialogResult closes the modal
            // dialog.
            this.DialogResult = DialogResult.OK;

        }
        /// <summary>
        /// 保存按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void smpBtnCancel_Click(object sender, EventArgs e)
        {
            // Closing a modal form this way returns DialogResult.Cancel.
            this.Close();
        }
        #endregion
    }
}
