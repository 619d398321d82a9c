/*
 * Wraps a library SelectTool so that selection runs on a chosen mouse button. Events from that
 * button are passed on rewritten as left-button events, and events from other buttons are ignored.
 * Each completed selection is stored and then raised through SelectFinished, and GetFirstSelOid
 * reads that stored set. The filter setters forward straight to the wrapped tool.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.GISControl.IATool;

namespace Bridador.JxEdit
{
    /// <summary>
    /// 选择工具：用指定鼠标键在地图上选择，完成后给出选择集
    /// </summary>
    public class SelectDataEx : GISBasTool
    {
        public delegate void SelectFinishedEventHandler(SelectSet selSet);

        private readonly SelectTool m_selTool;
        private readonly MouseButtons m_btn;
        /// <summary>
        /// The most recent selection. It stays null until the first selection completes.
        /// </summary>
        private SelectSet m_selSet;

        /// <summary>是否显示全部选中的图元</summary>
        public bool _bShowAll = false;

        public SelectDataEx(MapControl control, Transformation trans, SelectOption option, SelectType type, SpaQueryMode mode, MouseButtons btn, bool bStart)
            : base(control)
        {
            m_btn = btn;
            // Uses the given transformation, or the control's own when none is given.
            m_selTool = new SelectTool(control, type, option, mode, trans ?? (control == null ? null : control.Transformation));
            // The set is stored before the event is raised, so handlers can already call
            // GetFirstSelOid.
            m_selTool.Selected += (sender, e) => OnSelected(e.SelSet);
            if (bStart)
            {
                m_selTool.Start();
            }
        }

        public event SelectFinishedEventHandler SelectFinished;

        public void SetFilterLayers(string[] names)
        {
            m_selTool.SetFilterLayers(names);
        }

        public void SetFilterLayersEx(List<string> lstName)
        {
            m_selTool.SetFilterLayersEx(lstName);
        }

        public void SetRecordFirstLyrs(List<string> lstName)
        {
            m_selTool.SetRecordFirstLyrs(lstName);
        }

        /// <summary>
        /// 最近一次选择中该图层的第一个对象ID，没有时为-1
        /// </summary>
        public long GetFirstSelOid(string strLyrName)
        {
            if (m_selSet == null)
            {
                return -1;
            }
            // The layer is matched by exact item name. The first matching item with a non-empty ID
            // list gives the result.
            foreach (SelectSetItem item in m_selSet.Get())
            {
                if (item.Name == strLyrName && item.IDList != null && item.IDList.Count > 0)
                {
                    return item.IDList[0];
                }
            }
            return -1;
        }

        private void OnSelected(SelectSet selSet)
        {
            m_selSet = selSet;
            if (SelectFinished != null)
            {
                SelectFinished(selSet);
            }
        }

        private MouseEventArgs AsLeft(MouseEventArgs e)
        {
            // Keeps the click count, position and wheel delta, and changes only the button.
            return new MouseEventArgs(MouseButtons.Left, e.Clicks, e.X, e.Y, e.Delta);
        }

        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != m_btn)
            {
                return 0;
            }
            // Starts the wrapped tool on first use when the constructor was given bStart = false.
            if (!m_selTool.IsStarted)
            {
                m_selTool.Start();
            }
            return m_selTool.OnMouseDown(sender, AsLeft(e));
        }

        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            // Mouse-up is filtered and rewritten the same way, so the wrapped tool gets matching
            // down and up events.
            return e.Button == m_btn ? m_selTool.OnMouseUp(sender, AsLeft(e)) : 0;
        }
    }
}
