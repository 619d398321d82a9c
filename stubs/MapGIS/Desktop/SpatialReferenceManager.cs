// Stand-in for MapGIS: the spatial reference dialog; lists the references of a geodatabase (or the map's own) and returns the chosen one.
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.SpatialRef;

namespace MapGIS.Desktop.UI.Controls
{
    public class SpatialReferenceManager : Form
    {
        private readonly ListBox m_lst = new ListBox { Dock = DockStyle.Fill };

        public SpatialReferenceManager(DataBase db, int iSrsId)
        {
            List<SRefData> lst = new List<SRefData>();
            for (int i = 1; db != null && db.SpatialRefMng.Get(i) != null; i++)
            {
                lst.Add(db.SpatialRefMng.Get(i));
            }
            Init(lst, lst.FindIndex(s => s.SRSID == iSrsId));
        }

        public SpatialReferenceManager(Map map)
        {
            List<SRefData> lst = new List<SRefData>();
            if (map != null && map.SRSInfo != null)
            {
                lst.Add(map.SRSInfo);
            }
            Init(lst, 0);
        }

        /// <summary>选中的参照系</summary>
        public SRefData SpatialReference
        {
            get { return m_lst.SelectedItem as SRefData; }
        }

        private void Init(List<SRefData> lst, int iSel)
        {
            Text = "空间参照系";
            m_lst.DisplayMember = "SRSName";
            m_lst.Items.AddRange(lst.ToArray());
            m_lst.SelectedIndex = iSel < lst.Count ? iSel : -1;
            Button btnOk = new Button { Text = "确定", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(m_lst);
            Controls.Add(btnOk);
            AcceptButton = btnOk;
        }
    }
}
