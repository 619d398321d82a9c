/*
 * Dialog that picks a main layer from the extended-attribute condition configuration, takes a
 * filter, and opens FormExtendAttView on every matching feature that has a positive 标识码. The
 * constructor fills the layer list from the configured condition items. The query button calls
 * ShowExtendAtt, which resolves the layer in the current map and finds the attribute-type item
 * bound to that layer. It then builds an OID-to-标识码 map and passes it to the view, together with
 * the edit or search menu items and the read-only fields. m_bEdit chooses both the title and which
 * menu list is used.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 按条件查看(编辑)扩展属性：选主图层并输入条件，满足条件的图元在扩展属性窗口中列出
    /// </summary>
    public class FormExtendAttByCondition : XtraForm
    {
        /// <summary>
        /// Configuration read on every query; the condition, attribute-type, menu and read-only
        /// settings all come from it.
        /// </summary>
        private ExtendAttRoot m_exRoot = null;
        private bool m_bEdit = false;
        private ComboBox m_cmbLyr = null;
        private TextEdit m_txtFilter = null;

        /// <param name="exRoot">扩展属性配置</param>
        /// <param name="strVtCls">默认主图层名，可为空</param>
        /// <param name="bEdit">是否可编辑</param>
        public FormExtendAttByCondition(ExtendAttRoot exRoot, string strVtCls, bool bEdit)
        {
            m_exRoot = exRoot;
            m_bEdit = bEdit;
            Text = bEdit ? "按条件编辑扩展属性" : "按条件查询扩展属性";
            Size = new Size(380, 150);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            m_cmbLyr = new ComboBox() { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            foreach (CondItem item in exRoot.ShowControlClsInfo.ConditionInfo.CondItemLst)
            {
                // Several condition items can name the same layer; each layer is listed once.
                if (!m_cmbLyr.Items.Contains(item.StrFromLyr))
                {
                    m_cmbLyr.Items.Add(item.StrFromLyr);
                }
            }
            if (m_cmbLyr.Items.Count > 0)
            {
                // The preferred layer is selected only when it is in the list, otherwise the first
                // layer. With no condition items nothing is selected and the layer text stays
                // empty.
                m_cmbLyr.SelectedIndex = strVtCls != null && m_cmbLyr.Items.Contains(strVtCls) ? m_cmbLyr.Items.IndexOf(strVtCls) : 0;
            }
            m_txtFilter = new TextEdit() { Dock = DockStyle.Fill };
            TableLayoutPanel panel = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 2 };
            panel.Controls.Add(new Label() { Text = "主图层", AutoSize = true }, 0, 0);
            panel.Controls.Add(m_cmbLyr, 1, 0);
            panel.Controls.Add(new Label() { Text = "条件", AutoSize = true }, 0, 1);
            panel.Controls.Add(m_txtFilter, 1, 1);
            SimpleButton btnOk = new SimpleButton() { Text = "查询", Dock = DockStyle.Bottom };
            btnOk.Click += (s, e) => ShowExtendAtt();
            Controls.Add(panel);
            Controls.Add(btnOk);
        }

        /// <summary>
        /// 取主图层中满足条件且标识码有效的图元，打开扩展属性窗口
        /// </summary>
        private void ShowExtendAtt()
        {
            string strLyrName = m_cmbLyr.Text;
            MapLayer lyr = BaseGlobalOper.bridadorMapCurGetLayer(strLyrName);
            SFeatureCls sfcls = lyr == null ? null : lyr.GetData() as SFeatureCls;
            if (sfcls == null)
            {
                XtraMessageBox.Show(string.Format("当前地图中没有'{0}'图层！", strLyrName));
                return;
            }
            // Only the first condition item for the layer is used, and its StrType picks the
            // attribute-type item. A missing link at either step stops with the configuration
            // message.
            CondItem condItem = m_exRoot.ShowControlClsInfo.ConditionInfo.CondItemLst.FirstOrDefault(d => d.StrFromLyr == strLyrName);
            AttTypeItem attTypeItem = condItem == null ? null : m_exRoot.AttTypeClsInfo.AttTypeItemLst.FirstOrDefault(d => d.StrType == condItem.StrType);
            if (attTypeItem == null)
            {
                XtraMessageBox.Show("扩展属性表配置缺失");
                return;
            }

            Dictionary<long, long> dicOidBsm = new Dictionary<long, long>();
            QueryDef def = new QueryDef();
            // A blank filter becomes null, so Select returns every feature.
            def.Filter = string.IsNullOrWhiteSpace(m_txtFilter.Text) ? null : m_txtFilter.Text.Trim();
            RecordSet rs = sfcls.Select(def);
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                long lBsm = 0;
                // Features whose 标识码 is empty, not a whole number, or not above zero are left out,
                // e.g. "0" or "12a".
                if (long.TryParse(rs.Att.GetFldToStr("标识码"), out lBsm) && lBsm > 0)
                {
                    dicOidBsm[rs.CurrentID] = lBsm;
                }
            }
            rs.Close();
            if (dicOidBsm.Count == 0)
            {
                XtraMessageBox.Show("没有满足条件的图元");
                return;
            }

            List<MenuItem> lstMenuItem = m_bEdit ? m_exRoot.ShowControlClsInfo.EditPageInfo.MenuItemLst : m_exRoot.ShowControlClsInfo.SearchPageInfo.MenuItemLst;
            string strFlds = m_exRoot.ShowControlClsInfo.ReadOnlyInfo.StrFlds;
            // Read-only fields are '|'-separated, so "A|B" gives ["A", "B"]; a blank setting gives
            // an empty list.
            List<string> lstReadOnly = string.IsNullOrWhiteSpace(strFlds) ? new List<string>() : strFlds.Split('|').ToList();
            FormExtendAttView frm = new FormExtendAttView(lyr, dicOidBsm, attTypeItem, lstMenuItem, m_bEdit, lstReadOnly);
            frm.ShowDialog();
        }
    }
}
