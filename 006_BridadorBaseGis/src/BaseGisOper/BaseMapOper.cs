/*
 * Finds layers in a map's layer tree, lists them by kind or geometry, appends feature-class layers
 * under a named group, and zooms a map control to a feature. Every search starts from the
 * top-level layers given by GetTopLayers. When nesting matters, Collect flattens the tree
 * depth-first in map order, keeping either only group layers or only non-group layers. Name
 * lookups compare exactly and return the first match in that order. The list-filling methods
 * append to the caller's list rather than clearing it.
 */
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 地图的图层、组图层及图层数据
    /// </summary>
    public static class BaseMapOper
    {
        #region 遍历
        /// <summary>
        /// 地图第一层的图层(含组图层)
        /// </summary>
        private static List<MapLayer> GetTopLayers(Map map)
        {
            // A null map or group gives an empty list, so every search below returns nothing
            // instead of failing.
            List<MapLayer> lstLyr = new List<MapLayer>();
            if (map == null)
            {
                return lstLyr;
            }
            for (int i = 0; i < map.LayerCount; i++)
            {
                lstLyr.Add(map.get_Layer(i));
            }
            return lstLyr;
        }

        private static List<MapLayer> GetTopLayers(GroupLayer grpLyr)
        {
            List<MapLayer> lstLyr = new List<MapLayer>();
            if (grpLyr == null)
            {
                return lstLyr;
            }
            for (int i = 0; i < grpLyr.Count; i++)
            {
                lstLyr.Add(grpLyr.Item(i));
            }
            return lstLyr;
        }

        /// <summary>
        /// 展开组图层，按地图顺序收集
        /// </summary>
        private static void Collect(List<MapLayer> lstTop, bool bGroup, List<MapLayer> lstOut)
        {
            // Walks depth-first in pre-order, so a group comes before its members and its members
            // before the next sibling. bGroup true emits only groups; false emits only leaf
            // layers, including nested ones. Example: map [A, G1[B, G2[C]], D] gives A,B,C,D or
            // G1,G2. Null entries are skipped.
            foreach (MapLayer lyr in lstTop)
            {
                if (lyr == null)
                {
                    continue;
                }
                GroupLayer grp = lyr as GroupLayer;
                if (grp != null)
                {
                    if (bGroup)
                    {
                        lstOut.Add(grp);
                    }
                    Collect(GetTopLayers(grp), bGroup, lstOut);
                }
                else if (!bGroup)
                {
                    lstOut.Add(lyr);
                }
            }
        }

        private static MapLayer FindLayer(List<MapLayer> lstTop, string strLyrName, bool bSubGroup)
        {
            if (string.IsNullOrEmpty(strLyrName))
            {
                return null;
            }
            // Without bSubGroup only the top level is scanned. Group layers never match even when
            // the name fits, so groups need bridadorMapGetGroupLayer.
            List<MapLayer> lstLyr = lstTop;
            if (bSubGroup)
            {
                lstLyr = new List<MapLayer>();
                Collect(lstTop, false, lstLyr);
            }
            foreach (MapLayer lyr in lstLyr)
            {
                // The name comparison is ordinal and case-sensitive; with duplicate names the
                // first layer in map order wins.
                if (lyr != null && !(lyr is GroupLayer) && lyr.Name == strLyrName)
                {
                    return lyr;
                }
            }
            return null;
        }
        #endregion

        #region 图层
        /// <summary>
        /// 按名称取图层
        /// </summary>
        /// <param name="bSubGroup">是否查找组图层内的图层</param>
        public static MapLayer bridadorMapGetLayer(this Map map, string strLyrName, bool bSubGroup = true)
        {
            return FindLayer(GetTopLayers(map), strLyrName, bSubGroup);
        }

        public static MapLayer bridadorMapGetLayer(GroupLayer grpLyr, string strLyrName)
        {
            return FindLayer(GetTopLayers(grpLyr), strLyrName, true);
        }

        /// <summary>
        /// 按名称取组图层(含嵌套)
        /// </summary>
        public static GroupLayer bridadorMapGetGroupLayer(this Map map, string strGrpName)
        {
            // Nested groups are searched too. With duplicate names the outer or earlier group
            // wins, since Collect emits a group before its children.
            List<MapLayer> lstGrp = new List<MapLayer>();
            Collect(GetTopLayers(map), true, lstGrp);
            foreach (MapLayer lyr in lstGrp)
            {
                if (lyr.Name == strGrpName)
                {
                    return lyr as GroupLayer;
                }
            }
            return null;
        }

        /// <summary>
        /// 所有组图层(含嵌套)
        /// </summary>
        public static void bridadorMapGetAllGroupLayer(Map map, ref List<GroupLayer> lstGrp)
        {
            AddGroups(GetTopLayers(map), ref lstGrp);
        }

        public static void bridadorMapGetAllGroupLayer(GroupLayer grpLyr, ref List<GroupLayer> lstGrp)
        {
            AddGroups(GetTopLayers(grpLyr), ref lstGrp);
        }

        private static void AddGroups(List<MapLayer> lstTop, ref List<GroupLayer> lstGrp)
        {
            // A null list is created here. An existing list is appended to, so repeated calls can
            // add the same group twice.
            if (lstGrp == null)
            {
                lstGrp = new List<GroupLayer>();
            }
            List<MapLayer> lstOut = new List<MapLayer>();
            Collect(lstTop, true, lstOut);
            foreach (MapLayer lyr in lstOut)
            {
                // The cast cannot fail, because Collect with bGroup true emits only GroupLayer
                // instances.
                lstGrp.Add((GroupLayer)lyr);
            }
        }

        /// <summary>
        /// 所有图层(展开组图层)
        /// </summary>
        public static void bridadorMapGetAllLayer(Map map, ref List<MapLayer> lstLyr)
        {
            if (lstLyr == null)
            {
                lstLyr = new List<MapLayer>();
            }
            Collect(GetTopLayers(map), false, lstLyr);
        }

        /// <summary>
        /// 某类图层(展开组图层)
        /// </summary>
        public static void bridadorMapGetAllLayer(Map map, LayerType type, ref List<MapLayer> lstLyr)
        {
            // Collects all leaf layers first, then appends those whose layer Type matches to the
            // caller's list.
            List<MapLayer> lstAll = new List<MapLayer>();
            bridadorMapGetAllLayer(map, ref lstAll);
            if (lstLyr == null)
            {
                lstLyr = new List<MapLayer>();
            }
            foreach (MapLayer lyr in lstAll)
            {
                if (lyr.Type == type)
                {
                    lstLyr.Add(lyr);
                }
            }
        }

        /// <summary>
        /// 第一个图层
        /// </summary>
        /// <param name="bVector">是否只要简单要素类图层</param>
        public static MapLayer bridadorMapGetFirstLayer(Map map, bool bVector)
        {
            List<MapLayer> lstAll = new List<MapLayer>();
            bridadorMapGetAllLayer(map, ref lstAll);
            foreach (MapLayer lyr in lstAll)
            {
                // With bVector, only a layer whose data is an SFeatureCls counts. Otherwise the
                // first leaf layer in map order is returned.
                if (!bVector || lyr.GetData() is SFeatureCls)
                {
                    return lyr;
                }
            }
            return null;
        }

        private static GeomType LayerGeomType(MapLayer lyr)
        {
            SFeatureCls sfcls = lyr.GetData() as SFeatureCls;
            // Layers whose data is not a simple feature class report Unknown, so the geometry
            // filters below never include annotation or object layers.
            return sfcls == null ? GeomType.Unknown : sfcls.GeomType;
        }

        private static List<MapLayer> GetLayersOfType(Map map, params GeomType[] types)
        {
            List<MapLayer> lstAll = new List<MapLayer>();
            bridadorMapGetAllLayer(map, ref lstAll);
            List<GeomType> lstType = new List<GeomType>(types);
            // Keeps map order and includes a layer when its class geometry type is any of those
            // passed.
            return lstAll.FindAll(lyr => lstType.Contains(LayerGeomType(lyr)));
        }

        /// <summary>
        /// 点、线、区图层
        /// </summary>
        public static List<MapLayer> bridadorMapGetPntLinRegMapLayer(Map map)
        {
            return GetLayersOfType(map, GeomType.Pnt, GeomType.Lin, GeomType.Reg);
        }

        /// <summary>
        /// 区图层
        /// </summary>
        public static List<MapLayer> bridadorMapGetRegMapLayer(Map map)
        {
            return GetLayersOfType(map, GeomType.Reg);
        }

        /// <summary>
        /// 活动(当前编辑)图层：先找活动状态，再找可编辑状态；type 为 Unknown 时不限几何类型
        /// </summary>
        public static MapLayer bridadorMapGetActiveLayer(Map map, GeomType type)
        {
            List<MapLayer> lstAll = new List<MapLayer>();
            bridadorMapGetAllLayer(map, ref lstAll);
            // Makes two full passes, checking every layer for Active before any for Editable. An
            // Active layer deep in a group therefore beats an Editable one earlier in the map.
            // Example: layers [L1 Editable, L2 Active] return L2.
            foreach (LayerState state in new LayerState[] { LayerState.Active, LayerState.Editable })
            {
                foreach (MapLayer lyr in lstAll)
                {
                    if (lyr.State == state && (type == GeomType.Unknown || LayerGeomType(lyr) == type))
                    {
                        return lyr;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 在组图层(不存在则新建)中添加简单要素类图层
        /// </summary>
        public static MapLayer bridadorAppendSFclsLyr(Map map, string strGrpName, string strUrl, string strLyrName)
        {
            if (map == null || string.IsNullOrEmpty(strUrl))
            {
                return null;
            }
            VectorLayer lyr = new VectorLayer(VectorLayerType.SFclsLayer);
            lyr.Name = strLyrName;
            lyr.URL = strUrl;
            // The layer is attached to the map only after its data connects; on failure nothing is
            // added and null is returned.
            if (!lyr.ConnectData())
            {
                return null;
            }
            // An empty group name places the layer at the top level of the map.
            if (string.IsNullOrEmpty(strGrpName))
            {
                map.Append(lyr);
                return lyr;
            }
            // An existing group of that name is reused even if it is nested; otherwise a new group
            // is created at the top level.
            GroupLayer grpLyr = bridadorMapGetGroupLayer(map, strGrpName);
            if (grpLyr == null)
            {
                grpLyr = new GroupLayer();
                grpLyr.Name = strGrpName;
                map.Append(grpLyr);
            }
            grpLyr.Append(lyr);
            return lyr;
        }
        #endregion

        #region 图层数据
        /// <summary>
        /// 图层所挂数据(简单要素类、注记类或对象类)
        /// </summary>
        public static IBasCls bridadorMapGetLayerData(Map map, string strLyrName, bool bSubGroup = true)
        {
            MapLayer lyr = bridadorMapGetLayer(map, strLyrName, bSubGroup);
            return lyr == null ? null : lyr.GetData();
        }

        public static SFeatureCls bridadorMapGetsfcls(Map map, string strLyrName, bool bSubGroup = true)
        {
            return bridadorMapGetLayerData(map, strLyrName, bSubGroup) as SFeatureCls;
        }

        public static SFeatureCls bridadorMapGetsfcls(GroupLayer grpLyr, string strLyrName)
        {
            MapLayer lyr = bridadorMapGetLayer(grpLyr, strLyrName);
            return lyr == null ? null : lyr.GetData() as SFeatureCls;
        }

        public static AnnotationCls bridadorMapGetAnnocls(Map map, string strLyrName)
        {
            return bridadorMapGetLayerData(map, strLyrName, true) as AnnotationCls;
        }
        #endregion

        #region 定位
        /// <summary>
        /// 地图控件跳转到图元范围，bSelect 时选中并闪烁
        /// </summary>
        public static bool bridadorJumpTo(MapControl mapCtrl, VectorLayer lyr, long lOid, bool bSelect)
        {
            SFeatureCls sfcls = lyr == null ? null : lyr.GetData() as SFeatureCls;
            // Only layers holding a simple feature class, and only positive OIDs, are accepted.
            if (mapCtrl == null || sfcls == null || lOid <= 0)
            {
                return false;
            }
            IGeometry geom = sfcls.GetGeometry(lOid);
            if (geom == null)
            {
                return false;
            }
            Rect rc = geom.CalRect();
            // The display is set to the feature's bounding rectangle as widened by
            // BaseGeometryOper.ExtentRect.
            mapCtrl.DispRect = BaseGeometryOper.ExtentRect(rc, 1);
            if (bSelect && mapCtrl.ActiveMap != null)
            {
                // The feature is appended to the current selection, which is not cleared first.
                // The focus highlight is reset to just this geometry.
                mapCtrl.ActiveMap.GetSelectSet().Append(lyr, lOid);
                mapCtrl.ClearFocusData();
                mapCtrl.PushFocusData(geom, null, System.Guid.Empty);
            }
            // Refresh runs whether or not selection was requested.
            mapCtrl.Refresh();
            return true;
        }
        #endregion
    }
}
