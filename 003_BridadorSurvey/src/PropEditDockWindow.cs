/*
 * A plugin dock window that hosts a property-edit control and forwards calls to it. The host
 * passes the application in OnCreate. Each read of ChildHWND builds a new UcPropertyEdit and hands
 * it that application, so OnCreate must come first. SetGridCtrl, ClearData, Save and
 * CheckIsNeedUpdate act only on the most recently built control. Before one exists they do
 * nothing, or return false.
 */
using MapGIS.GeoDataBase;
using MapGIS.PluginEngine;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public class PropEditDockWindow : MapGIS.PluginEngine.IDockWindow, MapGIS.PluginEngine.IPlugin
    {
        #region 编辑属性窗口
        //编辑属性窗口
        private UcPropertyEdit m_UcPropertyEdit = null;
        #endregion 编辑属性窗口

        #region IDockWindow 成员

        public System.Drawing.Bitmap Bitmap
        {
            get
            {
                return null;
            }
        }

        public string Caption
        {
            get
            {
                return "属性编辑框";
            }
        }

        public System.Windows.Forms.Control ChildHWND
        {
            get
            {
                // Each read replaces the stored control, and the earlier instance is no longer
                // reached by the forwarding methods.
                m_UcPropertyEdit = new UcPropertyEdit();
                m_UcPropertyEdit.m_Application = m_Hook;
                return m_UcPropertyEdit;
            }
        }

        /// <summary>
        /// The dock defaults to the bottom edge and to creation at start-up. The host can change
        /// both through the setters.
        /// </summary>
        private MapGIS.PluginEngine.DockingStyle m_DefaultDock = DockingStyle.dsDockBottom;
        private bool m_InitCreate = true;
        private string m_Name = "属性编辑框";

        public MapGIS.PluginEngine.DockingStyle DefaultDock
        {
            get
            {
                return m_DefaultDock;
            }
            set
            {
                // These setters store the value in the backing field.
                m_DefaultDock = value;
            }
        }

        public bool InitCreate
        {
            get
            {
                return m_InitCreate;
            }
            set
            {
                m_InitCreate = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public void OnActive(bool isActive)
        {

        }
        /// <summary>
        /// Null until OnCreate runs. ChildHWND passes whatever is stored at the time it is read.
        /// </summary>
        private IApplication m_Hook;
        public void OnCreate(MapGIS.PluginEngine.IApplication app)
        {
            m_Hook = app;
        }

        public void OnDestroy()
        {

        }

        #endregion

        //方法：设置属性窗口上的控件
        public void SetGridCtrl(DataRow dr, long lOID, SFeatureCls sfcls)
        {
            if (m_UcPropertyEdit != null)
            {
                m_UcPropertyEdit.SetGridCtrl(dr, lOID, sfcls);
            }
        }
        //清空数据
        public void ClearData()
        {
            if (m_UcPropertyEdit != null)
            {
                m_UcPropertyEdit.ClearData();
            }
        }
        //保存数据
        public void Save()
        {
            if (m_UcPropertyEdit != null)
            {
                // Calls the control's Save with false.
                m_UcPropertyEdit.Save(false);
            }
        }
        //检查当前面域是否需要更新
        public bool CheckIsNeedUpdate()
        {
            if (m_UcPropertyEdit != null)
            {
                return m_UcPropertyEdit.CheckIsNeedUpdate();
            }
            // Without a control nothing is reported as needing an update.
            return false;
        }
    }
}
