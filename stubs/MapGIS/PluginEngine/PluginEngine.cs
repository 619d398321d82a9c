// Stand-in for MapGIS: the plug-in host (application, plug-in container, dock windows).
using System.Collections.Generic;
using MapGIS.GeoMap;
using MapGIS.GISControl;

namespace MapGIS.PluginEngine
{
    public enum DockingStyle
    {
        dsDockLeft = 0,
        dsDockRight = 1,
        dsDockTop = 2,
        dsDockBottom = 3,
        dsFloat = 4,
    }

    /// <summary>插件</summary>
    public interface IPlugin
    {
    }

    /// <summary>停靠窗口插件</summary>
    public interface IDockWindow
    {
        System.Drawing.Bitmap Bitmap { get; }
        string Caption { get; }
        System.Windows.Forms.Control ChildHWND { get; }
        DockingStyle DefaultDock { get; set; }
        bool InitCreate { get; set; }
        string Name { get; set; }
        void OnActive(bool isActive);
        void OnCreate(IApplication app);
        void OnDestroy();
    }

    /// <summary>产品树（工作空间树），持有当前选中节点</summary>
    public class ProductTree
    {
        public object SelectedNode { get; set; }
    }

    /// <summary>插件容器：停靠窗口按键名登记，记录其可见与激活</summary>
    public class PluginContainer
    {
        private readonly IApplication m_app;
        private readonly HashSet<IDockWindow> m_setVisible = new HashSet<IDockWindow>();

        public PluginContainer(IApplication app)
        {
            m_app = app;
            DockWindows = new Dictionary<string, IDockWindow>();
        }

        public Dictionary<string, IDockWindow> DockWindows { get; private set; }

        public IDockWindow ActiveWindow { get; private set; }

        /// <summary>登记停靠窗口并创建它</summary>
        public bool AddDockWindow(string strKey, IDockWindow wnd)
        {
            if (string.IsNullOrEmpty(strKey) || wnd == null || DockWindows.ContainsKey(strKey))
            {
                return false;
            }
            DockWindows.Add(strKey, wnd);
            wnd.OnCreate(m_app);
            if (wnd.InitCreate)
            {
                m_setVisible.Add(wnd);
            }
            return true;
        }

        public bool PluginIsVisible(IDockWindow wnd)
        {
            return wnd != null && m_setVisible.Contains(wnd);
        }

        public void PluginVisible(IDockWindow wnd, bool bVisible)
        {
            if (wnd == null)
            {
                return;
            }
            if (bVisible)
            {
                m_setVisible.Add(wnd);
            }
            else
            {
                m_setVisible.Remove(wnd);
            }
        }

        public void ActiveDockWindow(IDockWindow wnd)
        {
            if (wnd == null)
            {
                return;
            }
            if (ActiveWindow != null && ActiveWindow != wnd)
            {
                ActiveWindow.OnActive(false);
            }
            m_setVisible.Add(wnd);
            ActiveWindow = wnd;
            wnd.OnActive(true);
        }
    }

    /// <summary>宿主应用</summary>
    public interface IApplication
    {
        PluginContainer PluginContainer { get; }
        ProductTree CurrentProductTree { get; }
        MapControl ActiveMapControl { get; }
        Document Document { get; }
    }
}

namespace MapGIS.PluginEngine
{
    /// <summary>应用程序关闭事件的参数：可取消关闭</summary>
    public class ApplicationClosingEventArgs : System.ComponentModel.CancelEventArgs
    {
    }
}
