/*
 * Shows one change side by side in two UCAlterItem panes separated by a splitter. The left pane is
 * filtered to features whose FROM_STATEID equals the change number, and the right pane to those
 * whose TO_STATEID does. Both panes open on one shared extent taken from the feature classes.
 * Afterwards the control relays events between the panes: a finished redraw in one pane redraws
 * every other pane with the same display rectangle. A mouse-down point or a finished selection is
 * passed to the attribute view of every pane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GISControl;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using DevExpress.XtraEditors;
using MapGIS.GeoMap;
using MapGIS.UI.Controls;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.ToolOper;

namespace Bridador.SurveyAlter
{
    public partial class AlterProcess : UserControl
    {

        long m_lAlterNum;
        string m_strAlterName;
        Dictionary<string, IVectorCls> m_dicVectCls;
        AlterItemParam m_alterItemParam;

        /// <summary>
        /// Panes that receive the relayed redraw, click and selection events; the after pane is
        /// added first, then the before pane.
        /// </summary>
        List<UCAlterItem> lstAlterItems = null;

        /// <summary>
        /// Width of the splitter, subtracted before halving the control width in
        /// AlterProcess_SizeChanged.
        /// </summary>
        int spliterWidth = 0;

        UCAlterItem ucItemBefore = null;
        UCAlterItem ucItemAfter = null;
        Dictionary<string, string> dicLyrLab = null;
        public AlterProcess()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Copies the parameter's fields and builds the panes before InitializeComponent;
        /// alterParam must not be null because its members are read directly.
        /// </summary>
        public AlterProcess(AlterItemParam alterParam)
        {
            m_alterItemParam = alterParam;

            m_lAlterNum = alterParam.lAlterNum;
            m_dicVectCls = alterParam.dicVectCls;
            m_strAlterName = alterParam.strAlterName;
            dicLyrLab = alterParam.dicLyrLabFld;

            IniControls();

            
            InitializeComponent();
        }
        /// <summary>
        /// 初始对比控件
        /// </summary>
        void IniControls()
        {
            try
            {
                lstAlterItems = new List<UCAlterItem>();

                // With change number 5 these become FROM_STATEID = 5 and TO_STATEID = 5; the left
                // pane gets the first and the right pane the second.
                string strFilterStaBefore = string.Format("{0} = {1}", "FROM_STATEID", m_lAlterNum);
                string strFilterStaAfter = string.Format("{0} = {1}", "TO_STATEID", m_lAlterNum);

                AlterItemParam aleParamBefore = new AlterItemParam(m_lAlterNum, m_dicVectCls, m_strAlterName, strFilterStaBefore);
                AlterItemParam aleParamAfter = new AlterItemParam(m_lAlterNum, m_dicVectCls, m_strAlterName, strFilterStaAfter);

                Rect rctArea = null;
                if (m_alterItemParam != null)
                {
                    // Each class with matching features overwrites rctArea, so the extent comes
                    // from the last such class in dictionary order. The before filter is tried
                    // first and the after filter only when the first finds nothing. A class
                    // matching neither is skipped, and rctArea stays null if every class is
                    // skipped.
                    foreach (string strKey in m_dicVectCls.Keys)
                    {
                        IVectorCls tempVectorCls = m_dicVectCls[strKey];

                        Rect tempRctArea = GetRect(tempVectorCls as SFeatureCls, strFilterStaBefore);

                        if (tempRctArea == null)
                        {
                            tempRctArea = GetRect(tempVectorCls as SFeatureCls, strFilterStaAfter);
                            if (tempRctArea == null)
                            {
                                continue;
                            }
                        }
                        rctArea = tempRctArea;
                    }
                }
                // Both panes receive the same starting extent and label-field map; only the
                // parameter object and the boolean differ.
                ucItemBefore = new UCAlterItem(aleParamBefore, this, false, rctArea, dicLyrLab);
                ucItemAfter = new UCAlterItem(aleParamAfter, this, true, rctArea, dicLyrLab);

                ucItemBefore._strDes = "左边";
                ucItemAfter._strDes = "右边";

                {

                    SplitterControl split1 = new SplitterControl();
                    spliterWidth = split1.Width;

                    // WinForms docks controls in reverse order of addition, so ucItemBefore, added
                    // last, takes the left edge, the splitter sits to its right, and ucItemAfter
                    // fills the rest.
                    ucItemAfter.Dock = DockStyle.Fill;
                    split1.Dock = DockStyle.Left;
                    ucItemBefore.Dock = DockStyle.Left;

                    this.Controls.Add(ucItemAfter);
                    this.Controls.Add(split1);
                    this.Controls.Add(ucItemBefore);
                    
                    lstAlterItems.Add(ucItemAfter);
                    lstAlterItems.Add(ucItemBefore);
                   
                    // Both panes report redraws and mouse-downs to the same handlers, which pass
                    // each event on to the panes in lstAlterItems.
                    ucItemBefore.MapCtrlEndDraw +=  new UCAlterItem.MapCtrlEndDrawHandler(ucItem_MapCtrlEndDraw);
                    ucItemAfter.MapCtrlEndDraw += new UCAlterItem.MapCtrlEndDrawHandler(ucItem_MapCtrlEndDraw);
                    ucItemBefore.MapControlMouseDown += new UCAlterItem.MapControlMouseDownHandler(ucItemAfter_MapControlMouseDown);
                    ucItemAfter.MapControlMouseDown += new UCAlterItem.MapControlMouseDownHandler(ucItemAfter_MapControlMouseDown);

                }
            }
            catch (Exception ex)
            {
                // A failure is only written to debug output; the control keeps whatever panes were
                // added before the exception.
                DebugTool.yDebugStr(ex.ToString());

            }
        }
        /// <summary>
        /// Returns the union of the bounding rectangles of the features in sfcls that match
        /// strFilter. It returns null when the class is null or nothing matches, and the whole
        /// class range when the filter is empty. For example, rectangles (0,0)-(2,2) and
        /// (1,-1)-(3,1) give (0,-1)-(3,2).
        /// </summary>
        Rect GetRect(SFeatureCls sfcls, string strFilter)
        {
            Rect rctArea = null;
            if (sfcls == null)
                return rctArea;

            if (string.IsNullOrEmpty(strFilter))
                return sfcls.Range;

            RecordSet record = CommonOprClass.GetRecoreSetByFilterAndSpa
                (sfcls, strFilter, null, SpaQueryMode.SpaQueryModeIntersect, SetCursorType.CursorTypeFIDOnly);

            if (record == null || !record.MoveFirst() || record.IsEmpty)
                return rctArea;

            while (!record.IsEOF)
            {
                IGeometry geom = record.Geometry;
                // Records with no geometry or no rectangle are skipped and add nothing to the
                // union.
                if (geom == null)
                {
                    record.MoveNext();
                    continue;
                }
                Rect tempRect = geom.CalRect();
                if (tempRect == null)
                {
                    record.MoveNext();
                    continue;
                }
                if (rctArea == null)
                {
                    rctArea = new Rect(tempRect.XMin, tempRect.YMin, tempRect.XMax, tempRect.YMax);//避免将源数据范围改变
                }
                else
                {
                    // Each edge only moves outward, so the result encloses every rectangle seen so
                    // far.
                    rctArea.XMin = tempRect.XMin < rctArea.XMin ? tempRect.XMin : rctArea.XMin;
                    rctArea.YMin = tempRect.YMin < rctArea.YMin ? tempRect.YMin : rctArea.YMin;
                    rctArea.XMax = tempRect.XMax > rctArea.XMax ? tempRect.XMax : rctArea.XMax;
                    rctArea.YMax = tempRect.YMax > rctArea.YMax ? tempRect.YMax : rctArea.YMax;
                }

                
                record.MoveNext();
            }

            CommonOprClass.ReleaseRecordSet(record);
            return rctArea;
        }

        /// <summary>
        /// 面积最小图斑范围获取
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="strFilter"></param>
        Rect GetAreaMinRecordRect(Dictionary<string, IVectorCls> dic, string strFilter)
        {
            Rect rctArea = null;
            if (dic == null)
            {                
                return rctArea;
            }
            // Starting at double.MaxValue lets the first area read win; the strict less-than keeps
            // the earlier feature when two areas tie.
            double dbArea = double.MaxValue;
            foreach (var item in dic.Keys)
            {                
                SFeatureCls sfcls = dic[item] as SFeatureCls;
                // Only region classes are searched; classes of any other type are skipped.
                if (sfcls == null || sfcls.GeomType != GeomType.GeomReg)
                {
                    continue;
                }
                RecordSet record = CommonOprClass.GetRecoreSetByFilterAndSpa(sfcls, strFilter, null, SpaQueryMode.SpaQueryModeIntersect, SetCursorType.CursorTypeFIDOnly);

                if (record != null && record.MoveFirst())
                {
                    while (!record.IsEOF)
                    {
                        // The area is read from the record's attributes through
                        // CommonOprClass.GetMpArea, not computed from the geometry.
                        double dbArea2 = CommonOprClass.GetMpArea(record.Att, 6);
                        if (dbArea2 < dbArea)
                        {
                            GeoPolygon geoPolygon = record.Geometry as GeoPolygon;
                            // A smaller area is kept only when the geometry is a GeoPolygon;
                            // otherwise dbArea stays unchanged and the search goes on.
                            if (geoPolygon != null)
                            {
                                dbArea = dbArea2;
                                rctArea = geoPolygon.CalRect();

                                // The polygon is released after its rectangle is taken, so rctArea
                                // holds only the computed rectangle.
                                CommonOprClass.ReleaseIDisposableObjs(geoPolygon);
                            }
                        }
                        record.MoveNext();
                    }
                }
                CommonOprClass.ReleaseRecordSet(record);
            }
            return rctArea;
        }
        /// <summary>
        /// Passes the clicked point to every pane, including the one clicked, so all attribute
        /// views update from the same point.
        /// </summary>
        void ucItemAfter_MapControlMouseDown(Dot dot)
        {
            foreach (UCAlterItem item in lstAlterItems)
            {
                item.UpdateAttBrowe(dot);
            }
        }
        /// <summary>
        /// Redraws every pane that does not hold the sender map control, using the sender's display
        /// rectangle, so panning or zooming one pane moves the others. The sender's own pane is
        /// skipped because it has just drawn.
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
        /// Leaves the redraw relay subscribed only on the pane that owns the sender map control and
        /// removes it from the others. HasSetEndDrawEvent stops a pane from being subscribed twice
        /// or unsubscribed when it was never subscribed.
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
        /// Sets every pane that is not docked Fill to half the width left after the splitter. For
        /// example, a 400-pixel control with a 6-pixel splitter sets ucItemBefore to 197, and
        /// ucItemAfter fills the rest. The method returns early while no panes exist.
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
        /// <summary>
        /// Forwards the layer name to each pane; lstAlterItems must already exist.
        /// </summary>
        public void SetMapControl(string strFilterLayerName)
        {
            foreach (UCAlterItem item in lstAlterItems)
            {
                item.SetMapControl(strFilterLayerName);
            }
        }
        /// <summary>
        /// Takes the first ID of each selection item; because break leaves only the inner loop, the
        /// ID and layer of the last item that has any ID win. With nothing selected, lUID stays -1
        /// and mapLayer null, and strFeatrueClsName is always null. Every pane receives the same
        /// values.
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
    }

}
