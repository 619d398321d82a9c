/*
 * Shows the region tree as a dialog for choosing which townships may be changed, pre-checking
 * every node whose region code appears in the stored alteration code list. The constructor wires
 * two handlers. When jumping is enabled, focusing a node looks up the matching administrative area
 * polygons and flashes their bounds on the current map control. Closing the form stops any flash
 * and clears the focus data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseOneMap;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using Bridador.BaseDC;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseGisOper;

namespace Bridador.SurveyAlter
{
    public class FormVillTownSetting : BaseRegionTreeForm
    {
        /// <summary>
        /// When false, focusing a node does nothing on the map.
        /// </summary>
        private bool bJump = false;
        /// <summary>
        /// The column whose cell value holds each node's BaseRegionObject; every region lookup here
        /// reads through it.
        /// </summary>
        private TreeListColumn col = null;
        /// <summary>
        /// Map control captured once at construction; if it is null, both handlers return early.
        /// </summary>
        private MapGIS.GISControl.MapControl mapCtl = null;
        public FormVillTownSetting(string rootRegionCode, int levelDepth = 3, bool bMulSel = true, bool bJumpMap = false, bool bolTemp = true)
            : base(rootRegionCode, levelDepth, bMulSel, "", new Bridador.BaseDC.DcPublicInvoker(), bolTemp)
        {
            this.Text = "选择可变更乡镇";
            this.MaximizeBox = false;
            bJump = bJumpMap;
            col = this.CurRegionTree.Columns["名称"];

            this.CurRegionTree.ExpandAll();
            if (null == mapCtl)
                mapCtl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
            SetIsSelectedCode();
            this.FormClosing += new FormClosingEventHandler(FormVillTownSetting_FormClosing);
            this.CurRegionTree.FocusedNodeChanged += new FocusedNodeChangedEventHandler(CurRegionTree_FocusedNodeChanged);
        }

        /// <summary>
        /// Marks top-level nodes whose region code is in the saved list, then recurses through
        /// SetCheckState. Nodes are only ever checked, never unchecked, and a null or empty list
        /// leaves the tree as built.
        /// </summary>
        private void SetIsSelectedCode()
        {
            List<string> strCodelst = AlterModeCfg.GetAlterCodelst();
            if (null == strCodelst || strCodelst.Count == 0) return;
            foreach (TreeListNode node in this.CurRegionTree.Nodes)
            {
                BaseRegionObject curRegion = node.GetValue(col) as BaseRegionObject;

                if (null != curRegion && strCodelst.Contains(curRegion.RegionCode))
                    node.Checked = true;
                SetCheckState(node, strCodelst);
            }
        }

        /// <summary>
        /// Depth-first walk that checks each descendant whose code is listed.
        /// </summary>
        private void SetCheckState(TreeListNode node, List<string> strCodelst)
        {
            if(null == node || null == strCodelst || strCodelst.Count == 0) return;
            foreach (TreeListNode nodeSon in node.Nodes)
            {
                BaseRegionObject curRegion = nodeSon.GetValue(col) as BaseRegionObject;
                if (null != curRegion && strCodelst.Contains(curRegion.RegionCode))
                    nodeSon.Checked = true;
                SetCheckState(nodeSon, strCodelst);
            }
        }
        void FormVillTownSetting_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (null == mapCtl) return;
            mapCtl.EndFlash();
            mapCtl.ClearFocusData();
        }

        void CurRegionTree_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            // Nothing happens unless jumping was requested and a map control exists; any previous
            // flash is cleared before the new one starts.
            if (null == e || null == e.Node || null == mapCtl || !bJump) return;
            mapCtl.EndFlash();
            mapCtl.ClearFocusData();
            BaseRegionObject baseRegionObject = e.Node.GetValue(col) as BaseRegionObject;

            if (null == baseRegionObject)
            {
                return;
            }

            string curVillCode = baseRegionObject.RegionCode;

            if (!string.IsNullOrWhiteSpace(curVillCode))
            {
                GeoPolygons gPolys = new GeoPolygons();
                MapGIS.GeoDataBase.SFeatureCls sfclsAoi = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
                if (null != sfclsAoi && sfclsAoi.Count > 0)
                {
                    MapGIS.GeoDataBase.QueryDef def = new MapGIS.GeoDataBase.QueryDef();
                    // Matches the area by its code and a fixed TO_STATEID value. Quotes in the
                    // code are doubled so they stay inside the SQL string literal.
                    def.Filter = string.Format("{0}='{1}' and {2}=100000000", "行政区代码", curVillCode.Replace("'", "''"), "TO_STATEID");
                    MapGIS.GeoDataBase.RecordSet rd = sfclsAoi.Select(def);
                    if (null != rd)
                    {
                        rd.MoveFirst();
                        // Only GeoPolygon geometries are collected, and the record set is detached
                        // and disposed after the walk.
                        while (!rd.IsBOF && !rd.IsEOF)
                        {
                            IGeometry geo = rd.Geometry;
                            if (geo is GeoPolygon)
                            {
                                gPolys.Append(geo as GeoPolygon);
                            }
                            rd.MoveNext();
                        }
                        rd.Detach();
                        rd.Dispose();
                    }
                    def.Dispose();
                }
                // Nothing is flashed if no polygon matched.
                if (null != gPolys && gPolys.Count > 0)
                {
                    MultiAlterOperNew.FlashWithGeometryBnd(mapCtl, gPolys);
                    gPolys.Dispose();
                }
            }
        }
    }
}
