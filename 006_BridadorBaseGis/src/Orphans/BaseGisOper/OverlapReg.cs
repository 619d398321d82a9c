using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 新画区与已有区重叠的一块：新旧地类、线状地物宽度、面积，是否用新区覆盖
    /// </summary>
    public class OverlapRegInfo
    {
        public GeoPolygon poly;
        public double dArea;
        /// <summary>原区OID，0为不来自已有区的空白块</summary>
        public long lOidOrg;
        public string strDLBMNew;
        public string strDLMCNew;
        public double dXXTBKDNew;
        public string strDLBMOrg;
        public string strDLMCOrg;
        public double dXXTBKDOrg;
        /// <summary>沿画线方向的次序，-1为未排</summary>
        public int index = -1;
        /// <summary>是否覆盖(写入新区)</summary>
        public bool bCover;
    }

    /// <summary>
    /// 待写入的区：图形、属性与图形信息
    /// </summary>
    public class RegEntityObj
    {
        public GeoPolygon poly;
        public Record rcd;
        public GeomInfo info;
    }

    /// <summary>
    /// 选择重叠块：勾选的块用新区覆盖
    /// </summary>
    public class FormSelOverlapReg : XtraForm
    {
        private readonly CheckedListBox m_lstReg = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private List<OverlapRegInfo> m_lstInfo = new List<OverlapRegInfo>();

        public FormSelOverlapReg()
        {
            Text = "选择覆盖的重叠区";
            Width = 480;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            SimpleButton btnCancel = new SimpleButton { Text = "取消", DialogResult = DialogResult.Cancel };
            SimpleButton btnOK = new SimpleButton { Text = "确定", DialogResult = DialogResult.OK };
            panel.Controls.Add(btnCancel);
            panel.Controls.Add(btnOK);
            Controls.Add(m_lstReg);
            Controls.Add(panel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            FormClosing += (s, e) =>
            {
                for (int i = 0; DialogResult == DialogResult.OK && i < m_lstInfo.Count; i++)
                {
                    m_lstInfo[i].bCover = m_lstReg.GetItemChecked(i);
                }
            };
        }

        /// <summary>
        /// 列出各块，按其bCover勾选
        /// </summary>
        public void SetRegInfoLst(List<OverlapRegInfo> lstInfo)
        {
            m_lstInfo = lstInfo ?? new List<OverlapRegInfo>();
            m_lstReg.Items.Clear();
            foreach (OverlapRegInfo info in m_lstInfo)
            {
                string strOrg = info.lOidOrg == 0 ? "空白" : string.Format("{0}({1})", info.strDLMCOrg, info.strDLBMOrg);
                m_lstReg.Items.Add(string.Format("{0}({1})  原:{2}  面积:{3}", info.strDLMCNew, info.strDLBMNew, strOrg, info.dArea), info.bCover);
            }
        }

        /// <summary>
        /// 各块，确定后bCover为所勾选
        /// </summary>
        public List<OverlapRegInfo> GetRegInfoLst()
        {
            return m_lstInfo.ToList();
        }
    }
}
