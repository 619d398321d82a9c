/*
 * Shows a single pane of features for a change number, with a splitter docked to its left. The
 * pane is created empty and gets its data later through SetPara. Its redraw relay is attached only
 * when the pane raises SetMapCtrlEndDraw. Layer filters and finished selections are forwarded to
 * the panes in lstAlterItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GISControl;
using MapGIS.GeoObjects.Geometry;
using DevExpress.XtraEditors;
using MapGIS.GeoMap;
using MapGIS.UI.Controls;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.ToolOper;

namespace Bridador.SurveyAlter
{
    public partial class UCPrjProgress : UserControl
    {

        long m_lAlterNum;
        string m_strAlterName;
        Dictionary<string, IVectorCls> m_dicVectCls;

        List<UCAlterItem> lstAlterItems = null;

        int spliterWidth = 0;

        UCAlterItem ucItemAfter = null;

        /// <summary>
        /// Builds the pane before InitializeComponent; alterParam must not be null because its
        /// members are read directly.
        /// </summary>
        public UCPrjProgress(AlterItemParam alterParam)
        {

            m_lAlterNum = alterParam.lAlterNum;
            m_dicVectCls = alterParam.dicVectCls;
            m_strAlterName = alterParam.strAlterName;

            IniControls();


            InitializeComponent();
        }
        /// <summary>
        /// Builds no pane itself; InitializeComponent wires the Load handler, which runs
        /// IniControls.
        /// </summary>
        public UCPrjProgress()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Requires IniControls to have run so that ucItemAfter exists. Writes a filter such as
        /// TO_STATEID &gt;= 5 for change number 5 into the caller's alterParam, replacing its
        /// strFilterExpress. The parameter then goes to the pane, which covers every feature whose
        /// TO_STATEID is that number or higher.
        /// </summary>
        public void SetPara(AlterItemParam alterParam)
        {
            m_lAlterNum = alterParam.lAlterNum;
            m_dicVectCls = alterParam.dicVectCls;
            m_strAlterName = alterParam.strAlterName;
            string strFilterStaBefore = string.Format("{0} >= {1}", "TO_STATEID", m_lAlterNum);

            alterParam.strFilterExpress = strFilterStaBefore;
            ucItemAfter.SetPara(alterParam, null);
        }
        /// <summary>
        /// 初始控件
        /// </summary>
        void IniControls()
        {
            try
            {
                // Each run replaces the list with a new one that holds only the newly created
                // pane.
                lstAlterItems = new List<UCAlterItem>();

                string strFilterStaBefore = string.Format("{0} = {1}", "TO_STATEID", m_lAlterNum);

                AlterItemParam aleParamAfter = new AlterItemParam(m_lAlterNum, m_dicVectCls, m_strAlterName, strFilterStaBefore);

                {
                    // The pane is created without parameters; its data arrives later through
                    // SetPara.
                    ucItemAfter = new UCAlterItem();
                    ucItemAfter._strDes = "右边";
                    SplitterControl split1 = new SplitterControl();
                    spliterWidth = split1.Width;

                    ucItemAfter.Dock = DockStyle.Fill;
                    split1.Dock = DockStyle.Left;

                    this.Controls.Add(ucItemAfter);
                    this.Controls.Add(split1);

                    lstAlterItems.Add(ucItemAfter);
                    // The pane requests the redraw relay through SetMapCtrlEndDraw instead of
                    // being subscribed here.
                    ucItemAfter.SetMapCtrlEndDraw += new UCAlterItem.SetMapCtrlEndDrawHandler(ucItem_SetMapCtrlEndDraw);

                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.ToString());

            }
        }
        /// <summary>
        /// With a single pane in lstAlterItems, the sender's own pane is skipped, so no pane is
        /// redrawn from here.
        /// </summary>
        void ucItem_MapCtrlEndDraw(object sender, UCAlterItem.MapCtrlEndDrawArg e)
        {
            MapControl mpCtrl = sender as MapControl;
            foreach (UCAlterItem ucItem1 in lstAlterItems)//传递重绘消息
            {
                if (!ucItem1.Contains(mpCtrl))
                {
                    ucItem1.m_mpCtrl_ReDraw(e.rctDisplayRect);
                }
            }
        }

        /// <summary>
        /// Subscribes ucItem_MapCtrlEndDraw on the pane owning the sender and unsubscribes it
        /// elsewhere, using HasSetEndDrawEvent to prevent double subscription.
        /// </summary>
        void ucItem_SetMapCtrlEndDraw(object sender)
        {
            MapControl mpCtrl = sender as MapControl;
            foreach (UCAlterItem ucItem1 in lstAlterItems)//传递重绘消息
            {
                if (ucItem1.Contains(mpCtrl))
                {
                    if (!ucItem1.HasSetEndDrawEvent)
                    {
                        ucItem1.MapCtrlEndDraw += new UCAlterItem.MapCtrlEndDrawHandler(ucItem_MapCtrlEndDraw);
                        ucItem1.HasSetEndDrawEvent = true;
                    }
                }
                else
                {
                    if (ucItem1.HasSetEndDrawEvent)
                    {
                        ucItem1.MapCtrlEndDraw -= new UCAlterItem.MapCtrlEndDrawHandler(ucItem_MapCtrlEndDraw);
                        ucItem1.HasSetEndDrawEvent = false;
                    }
                }
            }
        }

        /// <summary>
        /// Only the filling pane is in the list, so no width is set; before IniControls has run the
        /// list is null and the method returns early.
        /// </summary>
        private void AlterProcess_SizeChanged(object sender, EventArgs e)
        {
            int nWidth = this.Width - spliterWidth;
            int nHalfWidth = nWidth / 2;

            if (lstAlterItems == null)
                return;

            foreach (var item in lstAlterItems)
            {
                if (item.Dock != DockStyle.Fill)//填充控件不用设置长宽
                    item.Width = nHalfWidth;
            }
        }
        public void SetMapControl(string strFilterLayerName)
        {
            foreach (UCAlterItem item in lstAlterItems)
            {
                item.SetMapControl(strFilterLayerName);
            }
        }
        /// <summary>
        /// Uses the last selection item that has an ID for lUID and the layer, or -1 and null when
        /// nothing is selected, and sends them to every pane.
        /// </summary>
        public void selTool_SelectFinished(MapGIS.GeoMap.SelectSet selSet)
        {
            long lUID = -1;
            MapGIS.GeoMap.MapLayer mapLayer = null;
            string strFeatrueClsName = null;
            List<SelectSetItem> slSetItems = selSet.Get();
            foreach (SelectSetItem item in slSetItems)
            {
                foreach (long tempUID in item.IDList)
                {
                    lUID = tempUID;
                    mapLayer = item.Layer;
                    break;
                }
            }
            foreach (UCAlterItem item in lstAlterItems)
            {
                item.UpdateAttBrowe(lUID, strFeatrueClsName, mapLayer);
            }
        }

        /// <summary>
        /// Builds the pane when the control loads.
        /// </summary>
        private void UCPrjProgress_Load(object sender, EventArgs e)
        {
            IniControls();
        }
    }
}
