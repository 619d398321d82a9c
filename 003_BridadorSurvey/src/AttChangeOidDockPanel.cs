/*
 * Dock window plugin that hosts the OidUserControl list. The control is created on the first
 * ChildHWND read, and ReloadTree forwards to it only after that. The lifecycle callbacks do
 * nothing.
 */
using MapGIS.PluginEngine;

namespace Bridador.Survey
{
    /// <summary>
    /// 判绘查询停靠窗口：承载 OidUserControl（图斑 OID 列表），按键名 "Bridador.Survey.AttChangeOidDockPanel" 登记
    /// </summary>
    public class AttChangeOidDockPanel : MapGIS.PluginEngine.IDockWindow, MapGIS.PluginEngine.IPlugin
    {
        /// <summary>
        /// Null until the host first reads ChildHWND.
        /// </summary>
        private OidUserControl m_OidLstCtl = null;
        private DockingStyle m_DefaultDock = DockingStyle.dsDockLeft;
        private bool m_bInitCreate = true;
        private string m_strName = "判绘查询";

        /// <summary>
        /// 图斑 OID 列表控件；窗口未建时为空
        /// </summary>
        public OidUserControl OidLstCtl
        {
            get { return m_OidLstCtl; }
        }

        #region IDockWindow 成员

        public System.Drawing.Bitmap Bitmap
        {
            get { return null; }
        }

        public string Caption
        {
            // The caption stays fixed even when Name is changed.
            get { return "判绘查询"; }
        }

        public System.Windows.Forms.Control ChildHWND
        {
            get
            {
                // Created once and then reused, so every read returns the same control.
                if (m_OidLstCtl == null)
                {
                    m_OidLstCtl = new OidUserControl();
                }
                return m_OidLstCtl;
            }
        }

        public DockingStyle DefaultDock
        {
            get { return m_DefaultDock; }
            // The host may change the dock side, and left is only the initial value.
            set { m_DefaultDock = value; }
        }

        public bool InitCreate
        {
            get { return m_bInitCreate; }
            set { m_bInitCreate = value; }
        }

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public void OnActive(bool isActive)
        {
        }

        public void OnCreate(IApplication app)
        {
        }

        public void OnDestroy()
        {
        }

        #endregion

        /// <summary>
        /// 围绕给定 OID 重建列表；bChangeSelectNode 为真时选中该 OID 的节点
        /// </summary>
        public void ReloadTree(long lOID, bool bChangeSelectNode)
        {
            // Calls made before the window exists are ignored rather than creating the control.
            if (m_OidLstCtl != null)
            {
                m_OidLstCtl.ReloadTree(lOID, bChangeSelectNode);
            }
        }
    }
}
