/*
 * Lets the user edit a copy of a geometry-info object in a property grid. Only when OK is clicked
 * are the copy's readable, writable and non-indexed properties assigned back to the original, so
 * closing the window any other way leaves the original untouched. The system-library GUID is only
 * stored for callers.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoObjects.Info;

namespace Bridador.DcMainUI
{
    /// <summary>
    /// 图形参数编辑窗：在副本上改，确定后写回所给的图形信息
    /// </summary>
    public class EditGraphParam : XtraForm
    {
        private GeomInfo m_info;
        private GeomInfo m_infoEdit;

        /// <param name="sysLibGuid">符号所在系统库</param>
        public EditGraphParam(Guid sysLibGuid, GeomInfo info)
        {
            SysLibGuid = sysLibGuid;
            m_info = info;
            // A null info leaves both references null, so the grid shows nothing and OK changes
            // nothing.
            m_infoEdit = info == null ? null : info.Clone();
            Text = "图形参数";
            Size = new Size(360, 420);
            StartPosition = FormStartPosition.CenterParent;
            PropertyGrid grid = new PropertyGrid() { Dock = DockStyle.Fill, SelectedObject = m_infoEdit };
            Button btnOk = new Button() { Text = "确定", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            btnOk.Click += (s, e) => CopyBack();
            // The grid is added first and the button second, so the button takes the bottom edge
            // and the grid fills the rest.
            Controls.Add(grid);
            Controls.Add(btnOk);
        }

        public Guid SysLibGuid { get; private set; }

        private void CopyBack()
        {
            if (m_info == null || m_infoEdit == null)
            {
                return;
            }
            // Properties are read from the original's runtime type, so a subclass's settable
            // properties are copied too.
            foreach (PropertyInfo pi in m_info.GetType().GetProperties())
            {
                // Indexers are excluded because GetValue and SetValue would need index arguments.
                if (pi.CanRead && pi.CanWrite && pi.GetIndexParameters().Length == 0)
                {
                    pi.SetValue(m_info, pi.GetValue(m_infoEdit, null), null);
                }
            }
        }
    }
}
