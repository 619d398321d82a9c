/*
 * Handles the image-type window closing. It always forgets the window; unless Clear() closed it
 * (formCloseType 2), it also detaches the tool-changed handler, clears the extraction and resets
 * the map tool.
 */
using System.Windows.Forms;
using MapGIS.GISControl;

namespace Bridador.Survey
{
    public partial class WaterPickReal
    {
        /// <summary>
        /// 影像类型窗口关闭：用户关窗(formCloseType 为 1)即结束本次提取；由 Clear() 关窗时不再处理
        /// </summary>
        private void MsForm_Closed(object sender, FormClosedEventArgs e)
        {
            form_MsType = null;
            if (formCloseType == 2)
            {
                return;
            }
            if (m_MapCtl != null)
            {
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
