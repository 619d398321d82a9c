/*
 * Handles the pick prompt window closing. It always drops the window reference; unless Clear()
 * itself closed the window (formCloseType 2), it also detaches both tool-changed handlers, clears
 * the pick and resets the map tool.
 */
using System.Windows.Forms;
using MapGIS.GISControl;

namespace Bridador.Survey
{
    public partial class PickRoadReal
    {
        /// <summary>
        /// 提示窗口关闭：用户关窗(formCloseType 为 1)即结束拾取；由 Clear() 关窗时只放掉窗口
        /// </summary>
        private void widthForm_Closed(object sender, FormClosedEventArgs e)
        {
            form_Pick = null;
            if (formCloseType == 2)
            {
                return;
            }
            if (m_MapCtl != null)
            {
                // Both handlers are detached before SetBasTool(null) below, so that reset runs
                // with neither handler attached.
                m_MapCtl.BasToolChanged -= this.MapcontrolToolChanged2;
                m_MapCtl.BasToolChanged -= this.MapcontrolToolChanged;
            }
            Clear();
            if (m_MapCtl != null)
            {
                m_MapCtl.SetBasTool((GISBasTool)null);
            }
        }
    }
}
