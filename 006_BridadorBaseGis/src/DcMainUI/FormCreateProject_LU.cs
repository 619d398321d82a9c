/*
 * Collects the settings for a new county project: a project file path, an editable name-to-address
 * layer table prefilled from the currently selected project, a time-code table, and an optional
 * spatial reference taken from the current map. Results are left in the public fields when OK
 * succeeds, and the caller reads them after the dialog returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoMap;
using Bridador.BaseDC;
using Bridador.BaseGisOper;

namespace Bridador.DcMainUI
{
    /// <summary>
    /// 新建县级工程：工程文件、成果图层(默认当前成果的图层)、时间编码表与统设空间参考系
    /// </summary>
    public class FormCreateProject_LU : XtraForm
    {
        /// <summary>
        /// 工程文件
        /// </summary>
        public string m_strPrjPath = "";
        /// <summary>
        /// 成果图层：名称→地址
        /// </summary>
        public Dictionary<string, string> dicNameAndURL = new Dictionary<string, string>();
        /// <summary>
        /// 时间编码表(编码、名称)
        /// </summary>
        public DataTable m_DataTable = new DataTable("时间编码");
        /// <summary>
        /// 统设空间参考系：Tag 为所取的参考系
        /// </summary>
        public ButtonEdit buttonEditSrsInfo = new ButtonEdit() { Dock = DockStyle.Top };
        /// <summary>
        /// 是否统设空间参考系
        /// </summary>
        public bool n_bSetSref = false;

        private TextBox m_txtPath = new TextBox() { Dock = DockStyle.Top };
        private DataTable m_dtLayer = new DataTable("成果图层");
        private CheckBox m_chkSref = new CheckBox() { Dock = DockStyle.Top, Text = "统设空间参考系(取当前地图的)" };

        public FormCreateProject_LU()
        {
            Text = "新建工程";
            Size = new Size(600, 460);
            StartPosition = FormStartPosition.CenterParent;
            m_dtLayer.Columns.Add("名称");
            m_dtLayer.Columns.Add("地址");
            PrjInfo prjInfo = BridadorDocOperator.CurSelectPrjInfo;
            // With no selected project the layer table starts empty; otherwise each layer's
            // description and URL become a row.
            foreach (LayerNodeInfo lyr in prjInfo == null ? new List<LayerNodeInfo>() : prjInfo.LyrInfos())
            {
                m_dtLayer.Rows.Add(lyr.StrLayerDescribe, lyr.StrUrl);
            }
            // Rows typed into the lower grid go straight into this table, which the caller reads
            // afterwards.
            m_DataTable.Columns.Add("编码");
            m_DataTable.Columns.Add("名称");
            // Checking the box captures the current map's spatial reference into Tag and shows its
            // name; unchecking it, or having no current map, clears both.
            m_chkSref.CheckedChanged += (s, e) =>
            {
                Map map = BaseGlobalOper.bridadorGetCurMap();
                buttonEditSrsInfo.Tag = m_chkSref.Checked && map != null ? map.SRSInfo : null;
                buttonEditSrsInfo.Text = buttonEditSrsInfo.Tag == null ? "" : map.SRSInfo.SRSName;
            };
            Button btnOk = new Button() { Text = "确定", Dock = DockStyle.Bottom };
            btnOk.Click += (s, e) =>
            {
                // An empty or blank path keeps the dialog open with a message and changes no
                // public field.
                if (string.IsNullOrWhiteSpace(m_txtPath.Text))
                {
                    XtraMessageBox.Show("请输入工程文件");
                    return;
                }
                m_strPrjPath = m_txtPath.Text.Trim();
                // Deleted rows and rows without a name are dropped. Duplicate names keep the first
                // row's address, so two rows named A with addresses u1 and u2 give A→u1.
                dicNameAndURL = m_dtLayer.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && !string.IsNullOrEmpty(Convert.ToString(r[0])))
                    .GroupBy(r => Convert.ToString(r[0])).ToDictionary(g => g.Key, g => Convert.ToString(g.First()[1]));
                // True only when the box is checked and a reference was actually captured.
                n_bSetSref = m_chkSref.Checked && buttonEditSrsInfo.Tag != null;
                // Setting DialogResult closes the modal dialog with OK.
                DialogResult = DialogResult.OK;
            };
            SplitContainer split = new SplitContainer() { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(new DataGridView() { Dock = DockStyle.Fill, DataSource = m_dtLayer });
            split.Panel2.Controls.Add(new DataGridView() { Dock = DockStyle.Fill, DataSource = m_DataTable });
            // Docked controls added later sit nearer the edge. From the top, the order is label,
            // path box, check box and reference box, with the button at the bottom and the split
            // filling the rest.
            Controls.Add(split);
            Controls.Add(buttonEditSrsInfo);
            Controls.Add(m_chkSref);
            Controls.Add(m_txtPath);
            Controls.Add(new Label() { Dock = DockStyle.Top, Text = "工程文件" });
            Controls.Add(btnOk);
        }
    }
}
