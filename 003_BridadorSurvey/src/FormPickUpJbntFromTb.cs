/*
 * Dialog that lets the user name the protection-block layer and then runs
 * PickUpJbntOper.PickUpJbntFromTb with that name. The candidate list holds the registered layers
 * of the current map except the source and result layers. The dialog closes with OK only when the
 * extraction reports a positive count.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoMap;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 从地类图斑提取永久基本农田图斑：选择保护片块(红线)图层后提取
    /// </summary>
    public class FormPickUpJbntFromTb : XtraForm
    {
        private ComboBox m_cmbBhpkLyr = null;

        public FormPickUpJbntFromTb()
        {
            Text = "提取永久基本农田图斑";
            Size = new Size(340, 120);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // The default DropDown style lets the user type a name that is not in the list.
            m_cmbBhpkLyr = new ComboBox() { Dock = DockStyle.Fill };
            Map map = BaseGlobalOper.bridadorGetCurMap(null);
            List<MapLayer> lstLyr = map == null ? new List<MapLayer>() : BaseMapOper.bridadorMapGetRegMapLayer(map);
            foreach (MapLayer lyr in lstLyr)
            {
                // The source and target layers are excluded so neither can be picked as the
                // protection layer.
                if (lyr.Name != "地类图斑" && lyr.Name != "永久基本农田图斑")
                {
                    m_cmbBhpkLyr.Items.Add(lyr.Name);
                }
            }
            // 默认取名称含"保护"的图层，没有时可输入名称(图层不存在时提取中可选文件)
            m_cmbBhpkLyr.Text = "基本农田保护片块";
            foreach (object item in m_cmbBhpkLyr.Items)
            {
                if (item.ToString().Contains("保护"))
                {
                    m_cmbBhpkLyr.SelectedItem = item;
                    break;
                }
            }
            TableLayoutPanel panel = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 2 };
            panel.Controls.Add(new Label() { Text = "保护片块图层", AutoSize = true }, 0, 0);
            panel.Controls.Add(m_cmbBhpkLyr, 1, 0);
            SimpleButton btnOk = new SimpleButton() { Text = "提取", Dock = DockStyle.Bottom };
            btnOk.Click += (s, e) =>
            {
                // A zero or negative result keeps the dialog open, so the name can be changed and
                // the extraction run again.
                if (new PickUpJbntOper().PickUpJbntFromTb(m_cmbBhpkLyr.Text.Trim()) > 0)
                {
                    DialogResult = DialogResult.OK;
                }
            };
            Controls.Add(panel);
            Controls.Add(btnOk);
        }
    }
}
