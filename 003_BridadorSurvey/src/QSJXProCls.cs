/*
 * Tracks a single Form_QSJXLT in a static field shared by every QSJXProCls instance, bound to the
 * current map control and its active polygon layer. Flag reports whether that form is showing,
 * Start opens it, ResetLayer rebinds it to the current active polygon layer, and Close disposes
 * it.
 */
using System.Windows.Forms;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
	public class QSJXProCls
    {
        private static Form_QSJXLT m_qsjxFrm = null;
       
        public int Flag
		{
            get
            {
                // Returns 1 only when the form exists and is visible. A hidden form that was not
                // disposed counts as 0, so Start will create a new one.
                if (m_qsjxFrm == null || m_qsjxFrm.Visible != true)
                    return 0;
                else
                    return 1;
            }
		}
        /// <summary>
        /// 启动
        /// </summary>
        public void Start()
        {
            if (m_qsjxFrm != null && m_qsjxFrm.Visible == true)
                return;
            MapGIS.GISControl.MapControl mapCtl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
            if (mapCtl == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请先打开地图文档!");
                return;
            }
            MapGIS.GeoMap.MapLayer maplayer = BaseGlobalOper.bridadorMapGetCurActiveLayer(MapGIS.GeoObjects.GeomType.eGTPolygon);
            if (maplayer == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请先设置一个区图层为当前编辑状态!");
                return;
            }
            if (m_qsjxFrm != null && m_qsjxFrm.Visible == true)
            {
                return;
            }
            m_qsjxFrm = new Form_QSJXLT(mapCtl, maplayer);
            m_qsjxFrm.Show();
        }
        /// <summary>
        /// 重置图层
        /// </summary>
        public void ResetLayer()
		{
            if (Flag == 0)
                return;
            // If no polygon layer is active any more, the form is closed rather than left bound to
            // the old layer.
            MapGIS.GeoMap.MapLayer maplayer = BaseGlobalOper.bridadorMapGetCurActiveLayer(MapGIS.GeoObjects.GeomType.eGTPolygon);
            if (maplayer == null)
            {
                Close();
                return;
            }
            if (m_qsjxFrm != null)
            {
                m_qsjxFrm.resetLayer(maplayer);
            }
		}
        /// <summary>
        /// 关闭窗体
        /// </summary>
        public void Close()
        {
            if (m_qsjxFrm != null)
            {
                m_qsjxFrm.Close();
                // Nulling the field after disposal lets Flag report 0 and lets Start build a new
                // form.
                m_qsjxFrm.Dispose();
                m_qsjxFrm = null;
            }
        }
	}
}
