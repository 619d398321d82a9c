/*
 * Static helpers that find and move features on a MapGIS map control. GetOidsByExp returns object
 * IDs through an expression query. Three JumpTo overloads centre the view on a feature or a point
 * and flash it. MoveTo shifts one feature so that its reference point lands on a given dot. The
 * JumpTo and MoveTo routines convert logical coordinates to device coordinates through the
 * control's Transformation before moving the view, then finish by flashing or redrawing the
 * result.
 */
using System;
using System.Collections.Generic;
using Bridador.BaseOper;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
	class QSJXOperCls
	{
		//获取字段值等于指定值的对象编号
		public static List<long> GetOidsByExp(MapGIS.GeoDataBase.IVectorCls sfcls, string strExp)
		{
			// A null or empty class returns null rather than an empty list. A blank expression is
			// normalised to an empty string before delegating to bridadorGetOidsByExp.
			if (sfcls == null || sfcls.Count == 0) return null;
            if (string.IsNullOrWhiteSpace(strExp))
            {
                strExp = "";
            }
			return BaseClsOper.bridadorGetOidsByExp(sfcls, strExp);
		}
        //地图跳转到指定的图斑
        public static void JumpTo(MapGIS.GISControl.MapControl mapCtl, MapGIS.GeoMap.MapLayer maplayer, long lOid)
        {
            if (mapCtl == null || maplayer == null || lOid < 1 || mapCtl.Transformation == null) return;
            //找到图斑
            MapGIS.GeoDataBase.IVectorCls sfc = maplayer.GetData() as MapGIS.GeoDataBase.IVectorCls;
            if (sfc == null)
                return;
            MapGIS.GeoObjects.Geometry.IGeometry geo = sfc.GetGeometry(lOid);
            if (geo == null)
                return;
            MapGIS.GeoObjects.Geometry.Rect rect = geo.CalRect();
            if (rect == null)
                return;
            double dXmin = 0, dYmin = 0, dXmax = 0, dYmax = 0;
            //定位到地图上
            mapCtl.Transformation.LpToDp(rect.XMin, rect.YMin, ref dXmin, ref dYmin);
            mapCtl.Transformation.LpToDp(rect.XMax, rect.YMax, ref dXmax, ref dYmax);
            // Each side is pushed out by 1.25 times the feature's extent, so the view spans 3.5
            // times the feature. For example, device X from 100 to 200 becomes -25 to 325.
            rect = new MapGIS.GeoObjects.Geometry.Rect(dXmin - 2.5 * (dXmax - dXmin) / 2, dYmin - 2.5 * (dYmax - dYmin) / 2, dXmax + 2.5 * (dXmax - dXmin) / 2, dYmax + 2.5 * (dYmax - dYmin) / 2);
            mapCtl.JumpTo(rect);
            //闪烁
            mapCtl.ClearFocusData();
            // Focus is cleared and any running flash is stopped before this feature is pushed, so
            // only this feature flashes.
            mapCtl.EndFlash();
            mapCtl.PushFocusData(maplayer, lOid, MapGIS.GISControl.FocusDataType.Geometry);
            mapCtl.StartFlash();
        }
		//地图跳转到指定点位
		public static void JumpTo(MapGIS.GISControl.MapControl mapCtl, double x, double y)
		{
			// Non-positive coordinates are treated as no location and ignored.
			if (mapCtl == null || x <= 0 || y <= 0) return;
			MapGIS.GeoObjects.Geometry.Dot dot = new MapGIS.GeoObjects.Geometry.Dot(x,y);
			JumpTo(mapCtl, dot);
		}

		//地图跳转到指定点位
		public static void JumpTo(MapGIS.GISControl.MapControl mapCtl, MapGIS.GeoObjects.Geometry.Dot dot)
		{
			if (mapCtl == null || dot == null) return;
			double ddx = 0;
			double ddy = 0;
			// The dot is converted to device coordinates before the jump, and the flash marker is
			// a one-point geometry at that converted position.
			mapCtl.Transformation.LpToDp(dot.X, dot.Y, ref ddx, ref ddy);
			dot = new MapGIS.GeoObjects.Geometry.Dot(ddx,ddy);
			mapCtl.JumpTo(dot);
			MapGIS.GeoObjects.Geometry.GeoPoints geoPoints = new MapGIS.GeoObjects.Geometry.GeoPoints();
			geoPoints.Append(new MapGIS.GeoObjects.Geometry.Dot3D(dot.X, dot.Y, 0));
			mapCtl.EndFlash();
			mapCtl.PushFocusData(geoPoints, null, new Guid(), MapGIS.GISControl.FocusDataType.Geometry);
			mapCtl.StartFlash();
		}

		//移动到指定点位
		public static bool MoveTo(MapGIS.GISControl.MapControl mpCtl, MapGIS.GeoMap.MapLayer layer, long lOid, MapGIS.GeoObjects.Geometry.Dot dot)
		{
			if (layer == null || lOid <= 0 || dot == null || mpCtl == null)
				return false;
		
			MapGIS.GeoMap.Map pMap = mpCtl.ActiveMap;
			if (pMap == null)
				return false;
			MapGIS.GeoDataBase.IVectorCls pVectorCls = layer.GetData() as MapGIS.GeoDataBase.IVectorCls;
			if (pVectorCls == null)
				return false;
			// Edit drawing uses the map's projection transform when one is on, and otherwise the
			// map's own spatial reference.
			MapGIS.GeoObjects.SpatialRef.SRefData sRefData = pMap.IsProjTrans ? pMap.GetProjTrans() : pMap.SRSInfo;
			MapGIS.GeoMap.SelectSet sSelect = null;
			MapGIS.GeoObjects.Geometry.IGeometry lineGeo = pVectorCls.GetGeometry(lOid);  //L图斑
			if (lineGeo == null)
				return false;
			// The reference point is the polygon's label point. Other geometries, or a polygon
			// that returns no label point, use the bounding-box centre instead.
			MapGIS.GeoObjects.Geometry.Dot office = null; // 计算MO跟图斑的参考点位,L图斑的中心点
			if (lineGeo is MapGIS.GeoObjects.Geometry.GeoPolygon)
			{
				var tempLT = lineGeo as MapGIS.GeoObjects.Geometry.GeoPolygon;
				if (tempLT != null)
					office = tempLT.CaculateLabel();
			}
			if (office == null)
			{
				MapGIS.GeoObjects.Geometry.Rect ltrt = lineGeo.CalRect();//用外包矩形的中心点替代
				if (ltrt == null)
					return false;
				office = new MapGIS.GeoObjects.Geometry.Dot((ltrt.XMin + ltrt.XMax) / 2, (ltrt.YMin + ltrt.YMax) / 2);
			}
			// The move offset below is the target minus the reference point. A reference point at
			// (10, 20) and a dot at (15, 25) move the feature by (5, 5).
			if (office == null)
				return false;
			//执行移动操作
			List<long> lSelObjs = new List<long>();
			lSelObjs.Add(lOid);
			sSelect = new MapGIS.GeoMap.SelectSet();
			sSelect.Append(layer, lSelObjs);
            // Start, AppendDevEnv and End bracket the move in the control's edit history,
            // recording it under the move tool's type name.
            mpCtl.EditHistory.Start(typeof(MapGIS.MapEditor.MoveItemTool).ToString());
            mpCtl.EditHistory.AppendDevEnv(mpCtl.ActiveMap.Handle);
			MapGIS.GeoMap.EditUtility.DataEditOper editOp = new MapGIS.GeoMap.EditUtility.DataEditOper(sSelect, mpCtl.EditHistory);
			var draw = MapGIS.Desktop.UI.Controls.OperTransformation.SetSourceSRef(mpCtl.Transformation, sRefData);
			// The selection is XOR-drawn at its old place before the move. SetSourceSRef and
			// ResumeSourceSRef bracket that drawing so it uses the chosen spatial reference.
			MapGIS.GeoMap.EditUtility.EditXORDraw.DrawSelectSet(mpCtl.Display, sSelect, MapGIS.GeoMap.EditUtility.EditDrawMode.Move,true);//擦除
			MapGIS.Desktop.UI.Controls.OperTransformation.ResumeSourceSRef(draw);
			//执行移动操作
			editOp.Move(new MapGIS.GeoObjects.Geometry.Dot(dot.X - office.X, dot.Y - office.Y), true, mpCtl.Transformation);
			mpCtl.EditHistory.End();
            
			//刷新
			if (mpCtl.TryRefresh() <= 0)//如果操作不能导致地图刷新，则显式刷新显示
			{
				// When TryRefresh reports that nothing was refreshed, the selection is XOR-drawn
				// at the offset position, then drawn again with EditDrawMode.Null at its original
				// place.
				var draw1 = MapGIS.Desktop.UI.Controls.OperTransformation.SetSourceSRef(mpCtl.Transformation, sRefData);
				var xorDraw = new MapGIS.GeoMap.EditUtility.EditXORDraw(mpCtl.Display);
				xorDraw.Begin(IntPtr.Zero);
				xorDraw.DrawSelectSet(dot.X - office.X, dot.Y - office.Y, sSelect, mpCtl.ActiveMap.IsProjTrans, sRefData, true);//绘制到指定位置
				xorDraw.EndNoBlt();
				MapGIS.GeoMap.EditUtility.EditXORDraw.DrawSelectSet(mpCtl.Display, sSelect, MapGIS.GeoMap.EditUtility.EditDrawMode.Null,true);//绘制回原位置
				MapGIS.Desktop.UI.Controls.OperTransformation.ResumeSourceSRef(draw1);
			}
			MapGIS.MapEditor.ViewItemAttr.RefreshDots();
			return true;
		}



		public QSJXOperCls()
		{ }
	}
}
