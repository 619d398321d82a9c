/*
 * Static geometry helpers for the road pick. They convert map coordinates to window coordinates
 * through the map control's Transformation and the active map's spatial reference, measure
 * distances and midpoints, and move points into and out of SketchNode objects by index range. On
 * null arguments the helpers return null, false, 0 or -1 rather than throwing. The index readers
 * use only the first point list that GetDots returns, and CalWidth derives a width from a
 * perimeter and an area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GISControl;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;

namespace Bridador.Survey
{
    /// <summary>
    ///  道路拾取 后台算法
    /// </summary>
    class PickTool
    {
        public PickTool()
        {

        }
        /// <summary>
        /// 点 测绘坐标转屏幕坐标
        /// </summary>
        /// <param name="tranDot"></param>
        /// <returns></returns>
        public static Dot3D MpToWp(Dot3D tranDot, MapControl m_MapCtrl)
        {
            // Z is dropped on the way in and set to 0 on the way out; the conversion itself is
            // done by the Dot overload.
            if (tranDot == null || m_MapCtrl == null)
            {
                return null;
            }
            var dot = new Dot(tranDot.X, tranDot.Y);
            dot = MpToWp(dot, m_MapCtrl);
            if (dot == null)
            {
                return null;
            }
            return new Dot3D(dot.X, dot.Y, 0);
        }
        /// <summary>
        /// 点 测绘坐标转屏幕坐标
        /// </summary>
        /// <param name="tranDot"></param>
        /// <returns></returns>
        public static Dot MpToWp(Dot tranDot, MapControl m_MapCtl)
        {
            Dot retDot = null;
            if (tranDot == null || m_MapCtl == null)
            {
                return null;
            }
            
            // Without a Transformation no conversion is possible, so null is returned.
            Transformation trans = m_MapCtl.Transformation;
            if (trans == null)
            {
                return null;
            }
            SRefData from = null;
            // When there is no active map, a null spatial reference is passed to
            // CoordinateTran.MpToWp.
            from = (m_MapCtl.ActiveMap == null ? null : m_MapCtl.ActiveMap.SRSInfo);
            retDot = MapGIS.Desktop.UI.Controls.CoordinateTran.MpToWp(trans, from, tranDot);
            return retDot;
        }
        /// <summary>
        /// 计算距离
        /// </summary>
        /// <param name="dot1"></param>
        /// <param name="dot2"></param>
        /// <returns></returns>
        public static double GetDistance2Pnt(Dot3D dot1, Dot3D dot2)
        {
            // Null input yields 0, the same value as two identical points. This copy rounds to two
            // decimals, so (0,0) to (1,1) gives 1.41.
            if (dot1 == null || dot2 == null)
            {
                return 0;
            }
            double dis = (dot1.X - dot2.X) * (dot1.X - dot2.X) + (dot1.Y - dot2.Y) * (dot1.Y - dot2.Y);
            return Math.Round(Math.Sqrt(dis), 2);
        }
        /// <summary>
        /// 返回两点的中心点
        /// </summary>
        /// <param name="dot1"></param>
        /// <param name="dot2"></param>
        /// <returns></returns>
        public static Dot3D GetCenterPnt(Dot3D dot1, Dot3D dot2)
        {
            if (dot1 == null || dot2 == null)
            {
                return null;
            }
            // All three coordinates are averaged, including Z; (0,0,0) and (4,2,6) give (2,1,3).
            double x = (dot1.X + dot2.X) / 2;
            double y = (dot1.Y + dot2.Y) / 2;
            double z = (dot1.Z + dot2.Z) / 2;
            return new Dot3D(x, y, z);
        }

        #region  对线操作


        /// <summary>
        /// 从点集中添加噶乳点到sketchNode中
        /// </summary>
        /// <param name="skNode"></param>
        /// <param name="geoPnts"></param>
        /// <returns></returns>
        public static bool AppendDot3D2Sketch(SketchNode skNode, GeoPoints geoPnts)
        {
            if (skNode == null || geoPnts == null)
            {
                return false;
            }
            // Points are appended in list order; true is returned even when geoPnts is empty.
            for (int i = 0; i < geoPnts.Count; i++)
            {
                skNode.AppendDot(geoPnts.GetItem(i));
            }
            return true;
        }
        public static bool AppendDot3D2Sketch(SketchNode skNode, Dots dots, int startPos = 0)
        {
            // A startPos at or past the end returns false with nothing appended, and a negative
            // startPos is treated as 0. Each 2D dot is appended as a Dot3D with Z 0; five dots
            // with startPos 3 append items 3 and 4.
            if (skNode == null || dots == null || startPos >= dots.Count)
            {
                return false;
            }
            if (startPos < 0)
            {//特殊处理
                startPos = 0;
            }
            for (int i = startPos; i < dots.Count; i++)
            {
                skNode.AppendDot(new Dot3D(dots.GetItem(i).X, dots.GetItem(i).Y, 0));
            }
            return true;
        }
        public static bool AppendDot3D2Sketch(SketchNode skNode, Dots3D dots, int startPos = 0)
        {
            // Same range rules as the Dots overload, but the stored 3D points are appended as they
            // are, keeping Z.
            if (skNode == null || dots == null || startPos >= dots.Count)
            {
                return false;
            }
            if (startPos < 0)
            {//特殊处理
                startPos = 0;
            }
            for (int i = startPos; i < dots.Count; i++)
            {
                skNode.AppendDot(dots.GetItem(i));
            }
            return true;
        }
        /// <summary>
        /// 添加节点
        /// </summary>
        /// <param name="skNode"></param>
        /// <param name="dot3d"></param>
        /// <returns></returns>
        public static bool AppendDot3D2Sketch(SketchNode skNode, Dot3D dot3d)
        {
            if (skNode == null || dot3d == null)
            {
                return false;
            }
            // Returns AppendDot's own result rather than a fixed true.
            return skNode.AppendDot(dot3d);
        }


        /// <summary>
        /// 获取最大宽度阈值
        /// </summary>
        /// <param name="mapControl"></param>
        /// <returns></returns>
        public static double GetMaxLength(MapControl mapControl)
        {
            // Gives 800 whatever control is passed in; the value does not depend on mapControl.
            return 800;
        }
        #endregion
        #region 对范围操作
        /// <summary>
        /// 超出控件范围的点
        /// </summary>
        /// <param name="mapControl"></param>
        /// <param name="dot3d"></param>
        /// <returns></returns>
        public static Dot JudgeBeyondMapcontrol(MapControl mapControl, Dot3D dot3d)
        {
            // Returns null for a point strictly inside the control's DispRect, and otherwise the
            // point converted to window coordinates. A point lying exactly on an edge counts as
            // outside, and null input also returns null.
            if (mapControl == null || dot3d == null)
            {
                return null;
            }
            //因为拾取完宽度后，可能再次拾取道路位置以便调整 
            if (dot3d.X > mapControl.DispRect.XMin && dot3d.X < mapControl.DispRect.XMax &&
              dot3d.Y > mapControl.DispRect.YMin && dot3d.Y < mapControl.DispRect.YMax)
            {//不超过边界
                return null;
            }
            return MpToDp(dot3d, mapControl);

        }
        /// <summary>
        ///  不用测绘坐标值从屏幕坐标值
        /// </summary>
        /// <param name="dot3d"></param>
        /// <returns></returns>
        public static Dot MpToDp(Dot3D dot3d, MapControl m_MapCtl)
        {
            if (dot3d == null || m_MapCtl == null)
            {
                return null;
            }
            Dot ret = null;
            Transformation from = m_MapCtl.Transformation;
            // With no active map this returns null, where MpToWp(Dot) would pass a null spatial
            // reference. Otherwise it performs the same CoordinateTran.MpToWp conversion.
            if (from == null || dot3d == null || m_MapCtl.ActiveMap == null)
            {
                return null;
            }
            //転成的值会吧测绘坐标转成矢量坐标值  正射图不需要 所以可以忽略 只有矢量图转的时候才需要处理
            SRefData currentSrefData = null;
            currentSrefData = m_MapCtl.ActiveMap.SRSInfo;
            ret = MapGIS.Desktop.UI.Controls.CoordinateTran.MpToWp(from, currentSrefData, new Dot(dot3d.X, dot3d.Y));

            return ret;
        }
        /// <summary>
        /// 删除指定线的一段
        /// </summary>
        /// <param name="skNode"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static bool deleteSketchDot(SketchNode skNode, int start, int end)
        {
            if (skNode == null)
            {
                return false;
            }
            // A negative start becomes 0 and a negative end becomes start, so (-3,-1) asks
            // DeleteDot for the range 0 to 0. A start above end returns false without calling
            // DeleteDot.
            if (start < 0)
            {
                start = 0;
            }
            if (end < 0)
            {
                end = start;
            }
            if (start > end)
            {
                return false;
            }            
            return skNode.DeleteDot(start, end);
        }
        /// <summary>
        /// 获取结尾点索引
        /// </summary>
        /// <param name="skNode"></param>
        /// <returns></returns>
        public static int GetSknodeEndIndex(SketchNode skNode, NodeType type = NodeType.enumNodeTemp)
        {
            if (skNode == null)
            {
                return -1;
            }
            // GetDots replaces both the new list and the passed type as out values, so the type
            // argument has no effect. The result is the last index of the first point list, e.g. 4
            // for five points, or -1 when the node, the list or its points are missing.
            var dotsNs = new List<Dots>();
            skNode.GetDots(out dotsNs, out type);
            if (dotsNs == null || dotsNs.Count == 0)
            {
                return -1;
            }
            var dots = dotsNs[0];
            if (dots == null || dots.Count == 0)
            {
                return -1;
            }
            return dots.Count - 1;
        }
        /// <summary>
        /// 从skNode中获取Dots3D
        /// </summary>
        /// <param name="skNode"></param>
        /// <param name="start "></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static Dots3D GetDots3dFromSketch(SketchNode skNode, int start = 0, int end = 0, NodeType type = NodeType.enumNodeTemp)
        {
            if (skNode == null)
            {
                return null;
            }
            // Clamping follows deleteSketchDot: a negative start becomes 0, a negative end becomes
            // start, and start above end gives null. Both ends are inclusive, so start 1 and end 3
            // return three points; the defaults return only the first point.
            if (start < 0)
            {
                start = 0;
            }
            if (end < 0)
            {
                end = start;
            }
            if (start > end)
            {
                return null;
            }
            var dotsNs = new List<Dots3D>();
            skNode.GetDots(out dotsNs, out type);
            if (dotsNs == null || dotsNs.Count == 0)
            {
                return null;
            }
            var dots = dotsNs[0];
            // An end at or past the point count gives null instead of a shorter result.
            if (dots == null || dots.Count <= end)
            {
                return null;
            }
            Dots3D retdots = new Dots3D();
            for (int i = start; i <= end; i++)
            {
                retdots.Append(dots.GetItem(i));
            }
            return retdots;
        }
        /// <summary>
        /// 指定位置获取点位
        /// </summary>
        /// <param name="skNode"></param>
        /// <param name="index"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Dot3D GetDot3dByIndex(SketchNode skNode, int index = 0, NodeType type = NodeType.enumNodeTemp)
        {
            // Reads one point from the first list that GetDots returns; a negative index, or one
            // at or past the count, gives null.
            if (skNode == null || index < 0)
            {
                return null;
            }
            var dotsNs = new List<Dots3D>();
            skNode.GetDots(out dotsNs, out type);
            if (dotsNs == null || dotsNs.Count == 0)
            {
                return null;
            }
            var dots = dotsNs[0];
            if (dots == null || dots.Count <= index || index < 0)
            {
                return null;
            }
            return dots.GetItem(index);
        }
        #endregion

        #region 道路参数 暂时没有用到
        public static double CalWidth(double primeter, double area)
        {
            // Treats the shape as a rectangle with perimeter P and area A, whose sides are the
            // roots of x² − (P/2)x + A = 0. R1 and R2 are (P/2 ± sqrt(P²/4 − 4A))/2, and the
            // smaller positive root is returned; P 20 and A 16 give roots 8 and 2, so the width is
            // 2.
            double R1 = 0;
            double R2 = 0;
            double min = 0;
            if (primeter * primeter / 4 - 4 * area >= 0)
            {
                R1 = (primeter / 2 + Math.Sqrt(primeter * primeter / 4 - 4 * area)) / 2;
                R2 = (primeter / 2 - Math.Sqrt(primeter * primeter / 4 - 4 * area)) / 2;
                // If the smaller root is not positive, min stays 0.
                if (R1 < R2)
                {
                    if (R1 > 0)
                    {
                        min = R1;
                    }
                }
                else
                {
                    if (R2 > 0)
                    {
                        min = R2;
                    }
                }
            }
            else
            {
                // With a negative discriminant no such rectangle exists, and area over perimeter
                // is returned instead; P 10 and A 16 give 1.6.
                min = area / primeter;
            }
            return min;
        }
        #endregion
    }

}
