// Stand-in for MapGIS: tool events and the coordinate transformation of a map view.
using System;
using MapGIS.GeoObjects.Geometry;

namespace MapGIS.GeoMap
{
    /// <summary>GIS事件参数</summary>
    public class GISEventArgs : EventArgs
    {
    }

    /// <summary>工具事件参数</summary>
    public class ToolEventArgs : GISEventArgs
    {
        public ToolEventArgs()
        {
        }

        public ToolEventArgs(MapGIS.GeoObjects.Geometry.IGeometry geom)
        {
            Geom = geom;
        }

        /// <summary>带工具所在窗口句柄</summary>
        public ToolEventArgs(IntPtr hWnd)
        {
            HWnd = hWnd;
        }

        public IntPtr HWnd { get; private set; }

        /// <summary>工具得到的几何（如输入的线）</summary>
        public MapGIS.GeoObjects.Geometry.IGeometry Geom { get; private set; }
    }

    public delegate void ToolEventHandler(object sender, ToolEventArgs e);

    /// <summary>视图变换：逻辑（地图）坐标与设备（屏幕）坐标互换</summary>
    public class Transformation
    {
        public Transformation()
        {
            Scale = 1.0;
        }

        /// <summary>源空间参考（图层数据的空间参考）</summary>
        public MapGIS.GeoObjects.SpatialRef.SRefData SourceSRef { get; set; }

        public MapGIS.Desktop.UI.Controls.TransParam SetSourceSRef(MapLayer layer)
        {
            return MapGIS.Desktop.UI.Controls.OperTransformation.SetSourceSRef(this, layer);
        }

        public MapGIS.Desktop.UI.Controls.TransParam SetSourceSRef(MapGIS.GeoObjects.SpatialRef.SRefData sref)
        {
            return MapGIS.Desktop.UI.Controls.OperTransformation.SetSourceSRef(this, sref);
        }

        public void ResumeSourceSRef(MapGIS.Desktop.UI.Controls.TransParam param)
        {
            MapGIS.Desktop.UI.Controls.OperTransformation.ResumeSourceSRef(param);
        }

        /// <summary>每像素的地图单位</summary>
        public double Scale { get; set; }
        /// <summary>视图左上角的地图坐标</summary>
        public double OriginX { get; set; }
        public double OriginY { get; set; }

        public void LpToDp(double x, double y, ref double dx, ref double dy)
        {
            dx = (x - OriginX) / Scale;
            dy = (OriginY - y) / Scale;
        }

        public void DpToLp(double dx, double dy, ref double x, ref double y)
        {
            x = OriginX + dx * Scale;
            y = OriginY - dy * Scale;
        }

        public void LpToMp(double x, double y, ref double mx, ref double my)
        {
            mx = x;
            my = y;
        }

        public void MpToLp(double mx, double my, ref double x, ref double y)
        {
            x = mx;
            y = my;
        }

        public Dot DpToLp(double dx, double dy)
        {
            double x = 0, y = 0;
            DpToLp(dx, dy, ref x, ref y);
            return new Dot(x, y);
        }
    }
}
