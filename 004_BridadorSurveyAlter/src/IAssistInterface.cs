/*
 * Interactive map tools for survey alteration: drawing a point, line, polygon or rectangle, and
 * dragging a whole element or a single node. Each SetIATool installs a MapGIS input tool on the
 * map control and subscribes to its finish event. The handler copies the captured coordinates into
 * inherited fields (_dots, _dotStart, _dotEnd, _rc) and then calls base.IAFinished. The draw tools
 * first call InitData to build a temporary feature class and layer for the tool to write into.
 * GetTmpSfclsByToolRes then builds or copies a reference feature class and hands it to
 * CommGetTmpSfclsByToolRes, which fills sfclsTmp and copyIDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.MapEditor;
using System.IO;
using Bridador.BaseOper;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.GisOper;
using Bridador.JxEdit;
using DevExpress.XtraEditors;

using System.Windows.Forms;


namespace Bridador.SurveyAlter
{
    public partial class MG_IA_DRAW : MG_AlterIATool
    {
        /// <summary>
        /// 几何元素类型
        /// </summary>
        protected GeomType _geoType = GeomType.GeomTypeUnkown;
        /// <summary>
        /// 本增加图元对象的坐标系ID几何对象坐标
        /// </summary>
        protected int _srID = 1;


        /// <summary>
        /// Most recent class built by InitData, either an AnnotationCls or an SFeatureCls; it is
        /// also stored in the type-specific field.
        /// </summary>
        IVectorCls vectCls = null;
        /// <summary>
        /// Layer that InitData attaches vectCls to; the input tool is given the matching
        /// type-specific layer.
        /// </summary>
        MapLayer   layer   = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="iaInfo"></param>
        /// <param name="mapCtrl"></param>
        public MG_IA_DRAW(AO_Info_IATool iaInfo, MapControl mapCtrl = null) : base(iaInfo, mapCtrl)
        {
            // Without a map control the constructor stops here, so _srID keeps the default of 1
            // and no temporary database is opened.
            _srID = 1;
            if (_ctrl == null)
            {
                return;
            }

            // The temporary database is shared through the inherited field; it is opened only when
            // no earlier call has set it.
            if (_tmpDataBase == null)
            {
                _tmpDataBase = DataBase.OpenTempDB();
            }

            if (_tmpDataBase != null)
            {
                // Looks up the named spatial reference so that InitData creates classes in that
                // coordinate system instead of ID 1.
                _srID = _tmpDataBase.SpatialRefMng.GetID("地理坐标系(西安)_度");
            }
        }

        public void SetGeomType(GeomType geotype)
        {
            _geoType = geotype;
        }

        public bool InitData()
        {
            if (_tmpDataBase == null)
            {
                return false;
            }

            bool bFlag = false; //NOTE 是否挂载新建的数据类到图层
            int result = 0;
            Fields defaultFields = null;
            // Annotation needs an AnnotationCls; every other geometry type is stored in a simple
            // feature class.
            if (_geoType == GeomType.GeomTypeAnnotation)
            {
                vectCls = new AnnotationCls(_tmpDataBase);
            }
            else
            {
                vectCls = new SFeatureCls(_tmpDataBase);
            }

            // Regions get area and perimeter fields, and lines get a length field; points and
            // annotations are created with defaultFields left null.
            if (_geoType == GeomType.GeomTypeRegion)
            {
                defaultFields = new Fields();
                defaultFields.AppendField(JxEditTool.DefaultFieldArea);
                defaultFields.AppendField(JxEditTool.DefaultFieldPerimeter);
            }
            else if (_geoType == GeomType.GeomTypeLine)
            {
                defaultFields = new Fields();
                defaultFields.AppendField(JxEditTool.DefaultFieldLength);
            }

            // A fresh GUID is used as the class name, so repeated InitData calls never collide on
            // a name in the temporary database.
            if (_geoType == GeomType.GeomTypeAnnotation)
            {
                result = (vectCls as AnnotationCls).Create(Guid.NewGuid().ToString(), AnnType.Basic, 0, _srID, defaultFields);
            }
            else
            {
                result = (vectCls as SFeatureCls).Create(Guid.NewGuid().ToString(), _geoType, 0, _srID, defaultFields);
            }


            // A layer is built and attached only when _geoType compares greater than zero;
            // otherwise bFlag stays false and layer keeps its previous value.
            if (_geoType > 0)
            {
                if (_geoType == GeomType.GeomTypeAnnotation)
                {
                    layer = new VectorLayer(VectorLayerType.Annotation);
                }
                else
                {
                    layer = new VectorLayer(VectorLayerType.Simple);
                }

                bFlag = layer.AttachData(vectCls as IBasCls);
            }


            //设置要素类
            if (_geoType == GeomType.GeomTypeRegion)
            {
                _sfclsReg = vectCls as SFeatureCls;
                _lyrReg   = layer;
            }
            else if (_geoType == GeomType.GeomTypeLine)
            {
                _sfclsLin = vectCls as SFeatureCls;
                _lyrLin   = layer;
            }
            else if (_geoType == GeomType.GeomTypePoint)
            {
                _sfclsPnt = vectCls as SFeatureCls;
                _lyrPnt   = layer;
            }
            else if (_geoType == GeomType.GeomTypeAnnotation)
            {
                _aclsAnn = vectCls as AnnotationCls;
                _lyrAnn  = layer;
            }
            else
            {
                // Any other geometry type leaves the type-specific fields untouched and reports
                // failure, even though a class was already created above.
                return false;
            }

            // True only when AttachData succeeded; callers in this file ignore the value.
            return bFlag;
        }

        public override bool CreateIATool()
        {
            return true;
        }

        public override bool SetIATool()
        {
            return true;
        }

        /// <summary>
        /// Uses the drawn class for the current geometry type, as returned by GetVCls, as the
        /// reference class for building the temporary result.
        /// </summary>
        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            SFeatureCls sfclsDraw = GetVCls(_geoType) as SFeatureCls;
            return CommGetTmpSfclsByToolRes(sfclsCur, sfclsTmp, ref copyIDs,
                   spaType, strAtt1, strAtt2, dRadius, sfclsDraw);
        }



        /// <summary>
        /// Closes each of the line, region and point classes that InitData or a finish handler has
        /// set; base cleanup runs first.
        /// </summary>
        public override void Release()
        {
            base.Release();
            if (_sfclsLin != null) _sfclsLin.Close();
            if (_sfclsReg != null) _sfclsReg.Close();
            if (_sfclsPnt != null) _sfclsPnt.Close();
        }
    }//end class

    
    /// <summary>
    /// 绘制点
    /// </summary>
    public class MG_IA_DRAW_PNT : MG_IA_DRAW
    {
        public MG_IA_DRAW_PNT(AO_Info_IATool iaInfo, MapControl mapCtrl = null) : base(iaInfo, mapCtrl)
        {
            SetGeomType(GeomType.GeomTypePoint);
        }

        public override bool CreateIATool()
        {
            return true;
        }

        /// <summary>
        /// Installs a single-point input tool that writes into the point layer InitData has just
        /// created.
        /// </summary>
        public override bool SetIATool()
        {
            InitData();

            InputPntEx tool = new InputPntEx(_ctrl, _lyrPnt, null, CrtPntType.Single);
            _ctrl.SetBasTool(tool);
            tool.InputFinishedEvent += new InputFinishedHandler(tool_InputFinishedEvent);
            return true;
        }


        /// <summary>
        /// Runs after the user places the point. IAFinished is called before the class is touched,
        /// so listeners can still read the new point.
        /// </summary>
        void tool_InputFinishedEvent(MapLayer saveLayer, List<long> oids)
        {
            base.IAFinished();
            _sfclsPnt.Close();
            // Rebinds _sfclsPnt to the class behind the layer the tool saved into and empties it,
            // so the next point starts from an empty class.
            _sfclsPnt = saveLayer.GetData() as SFeatureCls;
            if (_sfclsPnt != null)
            {
                _sfclsPnt.Clear();
            }
        }

        public override object GetIAObj()
        {
            return null;
        }

        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            return base.GetTmpSfclsByToolRes(strLyrName, sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius);
        }

        public override void Release()
        {
            base.Release();
        }
    }//end class




    /// <summary>
    /// 绘制线
    /// </summary>
    public class MG_IA_DRAW_LINE : MG_IA_DRAW
    {
        public MG_IA_DRAW_LINE(AO_Info_IATool iaInfo, MapControl mapCtrl = null) : base(iaInfo, mapCtrl)
        {
            SetGeomType(GeomType.GeomTypeLine);
        }

        public override bool CreateIATool()
        {
            return true;
        }

        public override bool SetIATool()
        {
            InitData();

            // Clears any active tool before installing the free-curve line input; the -1 argument
            // is passed through unchanged.
            _ctrl.SetBasTool(null);
            InputLineEx tool = new InputLineEx(_ctrl, _lyrLin, null, LinType.FreeCurve, -1);
            _ctrl.SetBasTool(tool);

            tool.InputFinishedEvent += new InputFinishedHandler(tool_InputFinishedEvent);
            return true;
        }


        /// <summary>
        /// Reads the line just drawn from the temporary line class. If no line was saved, or it is
        /// not a GeoVarLine, the handler returns without calling IAFinished.
        /// </summary>
        void tool_InputFinishedEvent(MapLayer saveLayer, List<long> oids)
        {
            IGeoLine geometry = AlterCommonOper.GetFirstLineFromSfcls(_sfclsLin);
            if (geometry == null)
            {
                return;
            }

            GeoVarLine gline = geometry as GeoVarLine;
            if (gline == null)
            {
                return;
            }

            // The 2D dots are cloned, so _dots stays valid after the temporary class is later
            // closed or cleared.
            _dots = gline.Get2Dots().Clone();
            base.IAFinished();
        }

        public override object GetIAObj()
        {
            return null;
        }

        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            return base.GetTmpSfclsByToolRes(strLyrName, sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius);
        }


        public override void Release()
        {
            base.Release();
        }
    }//end class





    /// <summary>
    /// 辅助绘制矩形对象的交互工具
    /// </summary>
    public class MG_IA_DRAW_RECT : MG_AlterIATool
    {
        public MG_IA_DRAW_RECT(AO_Info_IATool iaInfo, MapControl mapCtrl = null) : base(iaInfo, mapCtrl)
        {
        }

        public override bool CreateIATool()
        {
            return true;
        }

        public override bool SetIATool()
        {
            // Unlike the draw subclasses, the rectangle tool needs no temporary class; it only
            // records the press and release points.
            _ctrl.SetBasTool(null);
            
            DrawRectIATool tool = new DrawRectIATool(_ctrl);
            _ctrl.SetBasTool(tool);
            _tool = tool;


            tool.MoveFinished += new DrawRectIATool.MoveFinishedEventHandler(tool_MoveFinished);
            return true;
        }


        /// <summary>
        /// Turns the press and release points into a rectangle whose corners are the minimum and
        /// maximum X and Y, so the drag direction does not matter.
        /// </summary>
        void tool_MoveFinished()
        {
            _dotStart = (_tool as DrawRectIATool).DotDown;
            _dotEnd = (_tool as DrawRectIATool).DotUp;

            // Example: press at (10,20) and release at (4,30) give Rect(4,20,10,30).
            _rc = new Rect(Math.Min(_dotStart.X, _dotEnd.X), 
                           Math.Min(_dotStart.Y, _dotEnd.Y), 
                           Math.Max(_dotStart.X, _dotEnd.X), 
                           Math.Max(_dotStart.Y, _dotEnd.Y));
            

            base.IAFinished();
        }

        public override object GetIAObj()
        {
            return null;
        }

        /// <summary>
        /// The rectangle tool supplies no temporary feature class and always reports success.
        /// </summary>
        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            return true;
        }


        public override void Release()
        {
            base.Release();
        }
    }//end class
    
    
    /// <summary>
    /// 绘制多边形
    /// </summary>
    public class MG_IA_DRAW_POLY : MG_IA_DRAW
    {
        public MG_IA_DRAW_POLY(AO_Info_IATool iaInfo, MapControl mapCtrl = null) : base(iaInfo, mapCtrl)
        {
            SetGeomType(GeomType.GeomTypeRegion);
        }

        public override bool CreateIATool()
        {
            return true;
        }

        /// <summary>
        /// Builds a new temporary region class, then installs a free-curve polygon input tool on
        /// it.
        /// </summary>
        public override bool SetIATool()
        {
            InitData();

            _ctrl.SetBasTool(null);

            InputRegEx tool = new InputRegEx(_ctrl, _lyrReg, null, LinType.FreeCurve);
            _ctrl.SetBasTool(tool);

            tool.InputFinishedEvent += new InputFinishedHandler(tool_InputFinishedEvent);
            return true;
        }

        /// <summary>
        /// 从要素类中获取第一个多边形面要素
        /// </summary>
        /// <param name="sfcls">要素类对象</param>
        /// <returns>多边形几何对象</returns>
        public static GeoPolygon GetFirstRegFromSfcls(SFeatureCls sfcls)
        {
            // A null or empty class yields null, so callers need only a single null check.
            if (sfcls == null || !(sfcls.Count > 0))
            {
                return null;
            }

            QueryDef def = new QueryDef();
            // The cursor must contain geometry, or rdset.Geometry would carry no shape to test.
            def.CursorType = SetCursorType.CursorUpdateDynamicForward | SetCursorType.CursorContainGeometry;
            RecordSet rdset = sfcls.Select(def);
            if (rdset == null)
            {
                return null;
            }

            rdset.MoveFirst();
            long oid = rdset.CurrentID;
            // Only the first record is examined. A polyline, or any type other than GeoPolygon,
            // gives null rather than a search for a later polygon.
            switch (rdset.Geometry.Type)
            {
                case GeometryType.GeoPolyline:
                    return null;
                case GeometryType.GeoPolygon:
                    return rdset.Geometry as GeoPolygon;
            }

            return null;
        }


        /// <summary>
        /// After the user closes the polygon, takes the first region from the temporary class.
        /// Without a polygon, IAFinished is not called.
        /// </summary>
        void tool_InputFinishedEvent(MapLayer saveLayer, List<long> oids)
        {
            GeoPolygon polygon = GetFirstRegFromSfcls(_sfclsReg);
            if (polygon == null)
            {
                return;
            }

            // Only the first element of the polygon's Dots is converted to 2D into _dots; any
            // other elements are not used.
            BaseGeometryOper.Convert3DTo2D(polygon.Dots[0], ref _dots);
            base.IAFinished();
        }

        public override object GetIAObj()
        {
            return null;
        }

        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            return base.GetTmpSfclsByToolRes(strLyrName, sfclsCur, sfclsTmp, ref copyIDs, spaType, strAtt1, strAtt2, dRadius);
        }


        public override void Release()
        {
            base.Release();
        }
    }//end class


    /// <summary>
    /// 移动图元
    /// </summary>
    public class MG_IA_MOVE_ITEM : MG_AlterIATool
    {
        public MG_IA_MOVE_ITEM(AO_Info_IATool iaInfo, MapControl mapCtrl = null) : base(iaInfo, mapCtrl)
        {
        }

        public override bool CreateIATool()
        {
            return true;
        }

        /// <summary>
        /// Watches the first configured layer, after its name is passed through ModifyLyrName. The
        /// finish handler is attached before the tool becomes active.
        /// </summary>
        public override bool SetIATool()
        {
            string lyrName = AlterCommonOper.ModifyLyrName(_iaInfo.strArrIALayer[0]);
            MoveItemIATool tool = new MoveItemIATool(_ctrl, lyrName);
            tool.MoveFinished += new MoveItemIATool.MoveFinishedEventHandler(tool_MoveFinished);

            _ctrl.SetBasTool(null);
            _ctrl.SetBasTool(tool);
            _tool = tool;
            return true;
        }


        /// <summary>
        /// Takes the drag's press and release points. IAFinished fires only if both exist and
        /// UpdateDot accepts them; otherwise the drag is silently ignored.
        /// </summary>
        void tool_MoveFinished()
        {
            _dotStart = (_tool as MoveItemIATool).DotDown;
            _dotEnd = (_tool as MoveItemIATool).DotUp;

            if (_dotStart == null || _dotEnd == null)
            {
                return;
            }

            if (AlterCommonOper.UpdateDot(ref _dotStart, ref _dotEnd))
            {
                base.IAFinished();
            }
        }

        public override object GetIAObj()
        {
            return null;
        }

        /// <summary>
        /// Fills sfclsTmp with the elements to move. With no spatial type and no attribute filters,
        /// the map selection is copied directly; otherwise the layer's selection is used as the
        /// reference for CommGetTmpSfclsByToolRes.
        /// </summary>
        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            bool bRet = false;
            // A negative spaType together with two empty attribute strings means no filter, so the
            // current selection on strLyrName is used as is.
            if (spaType < 0 && string.IsNullOrEmpty(strAtt1) && string.IsNullOrEmpty(strAtt2))
            {
                bRet = AlterCommonOper.CopyGeoFromSelSet(sfclsTmp, strLyrName, ref copyIDs);
                if (GApp.g_alterManageObj.bUsePrjLock)
                {
                    if (copyIDs != null)
                    {
                        long lPrjID = GApp.g_alterManageObj.m_openPrjObj.lPrjID;
                        foreach (long id in copyIDs)
                        {
                            // Each copied element must be locked for the open project. A result of
                            // 0 is only logged, and a negative result tells the user another user
                            // holds it. Either one aborts with false at the first failing ID.
                            short nCheckRet = AlterCommonOper.CheckAndLockCurPrj(sfclsCur, id, lPrjID);
                            if (nCheckRet <= 0)
                            {
                                if (nCheckRet == 0)
                                {
                                    DebugTool.yDebugStr(string.Format("图层'{0}中OID为'{1}'的上锁失败'", sfclsCur.ClsName, id));
                                }
                                else
                                {
                                    XtraMessageBox.Show("有变更涉及到的图元被其他用户占用,请等待其他用户变更完成后再对这些图元进行操作");
                                }
                                return false;
                            }
                        }
                    }
                }
            }
            else
            {
                // copyIDTmp only receives the IDs of the reference copy and is not passed on.
                List<long> copyIDTmp = new List<long>();
                string strTmpLyrName = AlterCommonOper.ModifyLyrName(_iaInfo.strArrIALayer[0]);
                MapLayer lyrTmp = BaseGlobalOper.bridadorMapCurGetLayer(strTmpLyrName);
                SFeatureCls sfclsNew = lyrTmp.GetData() as SFeatureCls;
                // The selection is copied into a temporary copy of the IA layer's class, not into
                // the layer itself. That copy is closed once CommGetTmpSfclsByToolRes has used it.
                SFeatureCls sfclsTmpTmp = AlterCommonOper.OpenTmpCls(sfclsNew);
                AlterCommonOper.CopyGeoFromSelSet(sfclsTmpTmp, strTmpLyrName, ref copyIDTmp);
                bRet = CommGetTmpSfclsByToolRes(sfclsCur, sfclsTmp, ref copyIDs,
                        spaType, strAtt1, strAtt2, dRadius, sfclsTmpTmp);
                AlterCommonOper.CloseTmpCls(sfclsTmpTmp);
            }

            return bRet;
        }


        public override void Release()
        {
            base.Release();
        }
    }//end class



    /// <summary>
    /// 移动节点
    /// </summary>
    public class MG_IA_MOVE_NODE : MG_AlterIATool
    {
        public MG_IA_MOVE_NODE(AO_Info_IATool iaInfo, MapControl mapCtrl = null) : base(iaInfo, mapCtrl)
        {
        }

        public override bool CreateIATool()
        {
            return true;
        }

        /// <summary>
        /// The node tool gets a fixed second layer name, after ModifyLyrName, together with the
        /// current IA layer name.
        /// </summary>
        public override bool SetIATool()
        {
            string curLyrName = AlterCommonOper.ModifyLyrName(_iaInfo.strArrIALayer[0]);
            string strSpecLyrName = AlterCommonOper.ModifyLyrName("界址线");
            MoveNodIATool tool = new MoveNodIATool(_ctrl, null, strSpecLyrName, curLyrName);
            tool.Finish += Finished; 

            _ctrl.SetBasTool(null);
            _ctrl.SetBasTool(tool);
            _tool = tool;
            return true;
        }


        /// <summary>
        /// Uses DotMove, not an up point, as the end of the drag. If UpdateDot rejects the points,
        /// the map is only redrawn, which discards the drag's visual feedback.
        /// </summary>
        void Finished(object sender, EventArgs e)
        {
            MoveNodIATool tool = _tool as MoveNodIATool;
            _dotStart = tool.DotDown;
            _dotEnd = tool.DotMove;

            if (_dotStart == null || _dotEnd == null)
            {
                return;
            }

            if (AlterCommonOper.UpdateDot(ref _dotStart, ref _dotEnd))
            {
                base.IAFinished();
            }
            else
            {
                // Redraws the map after a rejected drag.
                _ctrl.Refresh();
            }
        }

        public override object GetIAObj()
        {
            return null;
        }

        /// <summary>
        /// 根据移动的方向, 改变线两个点的位置
        /// </summary>
        /// <param name="dotStart"></param>
        /// <param name="dotEnd"></param>
        /// <param name="dRadius"></param>
        private void SetLinRect(ref Dot dotStart, ref Dot dotEnd, double dRadius)
        {
            // Widens the segment by dRadius at both ends, outward along each axis in which the
            // points differ. Example: start (0,0), end (10,5), radius 1 give start (-1,-1) and end
            // (11,6). Equal points match no branch and are left unchanged.
            if (dotStart == null || dotEnd == null)
            {
                return;
            }

            // The eight branches cover every non-equal combination of X and Y order. When one
            // coordinate is equal, only the other axis is extended.
            if (dotEnd.X > dotStart.X && dotEnd.Y > dotStart.Y)
            {
                dotStart.X = dotStart.X - dRadius;
                dotStart.Y = dotStart.Y - dRadius;

                dotEnd.X = dotEnd.X + dRadius;
                dotEnd.Y = dotEnd.Y + dRadius;
            }
            else if (dotEnd.X < dotStart.X && dotEnd.Y < dotStart.Y)
            {
                dotStart.X = dotStart.X + dRadius;
                dotStart.Y = dotStart.Y + dRadius;

                dotEnd.X = dotEnd.X - dRadius;
                dotEnd.Y = dotEnd.Y - dRadius;
            }
            else if (dotEnd.X > dotStart.X && dotEnd.Y < dotStart.Y)
            {
                dotStart.X = dotStart.X - dRadius;
                dotStart.Y = dotStart.Y + dRadius;

                dotEnd.X = dotEnd.X + dRadius;
                dotEnd.Y = dotEnd.Y - dRadius;
            }
            else if (dotEnd.X < dotStart.X && dotEnd.Y > dotStart.Y)
            {
                dotStart.X = dotStart.X + dRadius;
                dotStart.Y = dotStart.Y - dRadius;

                dotEnd.X = dotEnd.X - dRadius;
                dotEnd.Y = dotEnd.Y + dRadius;
            }
            else if (dotEnd.X == dotStart.X && dotEnd.Y > dotStart.Y)
            {
                dotStart.Y = dotStart.Y - dRadius;

                dotEnd.Y = dotEnd.Y + dRadius;
            }
            else if (dotEnd.X > dotStart.X && dotEnd.Y == dotStart.Y)
            {
                dotStart.X = dotStart.X - dRadius;

                dotEnd.X = dotEnd.X + dRadius;
            }
            else if (dotEnd.X == dotStart.X && dotEnd.Y < dotStart.Y)
            {
                dotStart.Y = dotStart.Y + dRadius;

                dotEnd.Y = dotEnd.Y - dRadius;
            }
            else if (dotEnd.X < dotStart.X && dotEnd.Y == dotStart.Y)
            {
                dotStart.X = dotStart.X + dRadius;

                dotEnd.X = dotEnd.X - dRadius;
            }
        }

        /// <summary>
        /// With no filter, copies and locks the selection just as the element-move tool does. With
        /// a filter, it works only for the LYR_SPE.strZd and LYR_SPE.strZh layers: it builds a
        /// one-segment temporary line from the dragged node to its drop position and uses it as the
        /// reference class.
        /// </summary>
        public override bool GetTmpSfclsByToolRes(string strLyrName, SFeatureCls sfclsCur, SFeatureCls sfclsTmp, ref List<long> copyIDs, enumSelType spaType, string strAtt1, string strAtt2, double dRadius)
        {
            bool bRet = false;
            MoveNodIATool tool = _tool as MoveNodIATool;
            long lDelOid = tool.LSelOid;    //如果拖动端点, 那lSelOid就是端点图元id
            //未选定集合数据, 全部地图编辑框中选定的目标
            if (spaType < 0 && string.IsNullOrEmpty(strAtt1) && string.IsNullOrEmpty(strAtt2))
            {
                bRet = AlterCommonOper.CopyGeoFromSelSet(sfclsTmp, strLyrName, ref copyIDs);

                //检查图元是否可以操作
                if (GApp.g_alterManageObj.bUsePrjLock)
                {
                    if (copyIDs != null)
                    {
                        long lPrjID = GApp.g_alterManageObj.m_openPrjObj.lPrjID;
                        foreach (long id in copyIDs)
                        {
                            short nCheckRet = AlterCommonOper.CheckAndLockCurPrj(sfclsCur, id, lPrjID);
                            if (nCheckRet <= 0)
                            {
                                if (nCheckRet == 0)
                                {
                                    DebugTool.yDebugStr(string.Format("图层'{0}中OID为'{1}'的上锁失败'", sfclsCur.ClsName, id));
                                }
                                else
                                {
                                    XtraMessageBox.Show("有变更涉及到的图元被其他用户占用,请等待其他用户变更完成后再对这些图元进行操作");
                                }
                                return false;
                            }
                        }
                    }
                }
            }
            else
            {
                // Filtered queries for any other layer are rejected with false.
                if (strLyrName != LYR_SPE.strZd && strLyrName != LYR_SPE.strZh)
                {
                    return false;
                }

                //NOTE 据查询的属性和移到的位置,构造一个界址线,再取得临时要素类
                List<long> copyIDTmp = new List<long>();

                GeoPoint geoPntTmp = null;
                GeoPoints geoPntsTmp = null;
                //起始坐标
                Dot dotStartTmp = new Dot();

                Dot dotEnd = new Dot();

                //取得界址点要素类
                MapLayer lyrDKTmp = BaseGlobalOper.bridadorMapCurGetLayer(LYR_SPE.strJzd);
                if (lyrDKTmp == null)
                {
                    return false;
                }

                // The selected node's geometry is read from the LYR_SPE.strJzd layer; lDelOid must
                // be an ID in that class.
                SFeatureCls sfclsName = lyrDKTmp.GetData() as SFeatureCls;
                if (sfclsName == null)
                {
                    return false;
                }

                IGeometry geoTmp = sfclsName.GetGeometry(lDelOid);
                if (geoTmp == null)
                {
                    return false;
                }

                //获得图元几何类型
                if (geoTmp is GeoPoint)
                {
                    // A GeoPoint gives its own coordinate, and GeoPoints gives its first item. Any
                    // other geometry leaves dotStartTmp as constructed.
                    geoPntTmp = geoTmp as GeoPoint;
                    dotStartTmp.X = geoPntTmp.Get().X;
                    dotStartTmp.Y = geoPntTmp.Get().Y;
                }
                else if (geoTmp is GeoPoints)
                {
                    geoPntsTmp = geoTmp as GeoPoints;
                    dotStartTmp.X = geoPntsTmp.GetItem(0).X;
                    dotStartTmp.Y = geoPntsTmp.GetItem(0).Y;
                }

                //查询移动终点附近的界址点
                QueryDef defHSD = new QueryDef();
                // Searches a square of half-width dRadius around the drop point. Example: _dotEnd
                // (100,200) and radius 0.5 give Rect(99.5,199.5,100.5,200.5).
                defHSD.SetRect(new Rect(_dotEnd.X - dRadius,
                                        _dotEnd.Y - dRadius,
                                        _dotEnd.X + dRadius,
                                        _dotEnd.Y + dRadius),
                               SpaQueryMode.SpaIntersect);
                bool bHsdResult = false;
                RecordSet rdsetHsd = sfclsName.Select(defHSD);
                if (rdsetHsd != null)
                {
                    if (rdsetHsd.Count > 0)
                    {
                        bHsdResult = true;
                    }
                }

                //取得最终要绘制的终止坐标位置
                if (bHsdResult)
                {
                    // Every hit is visited and dotEnd is overwritten each time, so the last record
                    // in the set sets the end point.
                    rdsetHsd.MoveFirst();
                    // The loop ends when MoveNext has moved past the last record and Att becomes
                    // null.
                    while (rdsetHsd.Att != null)
                    {
                        long lkeyValue = rdsetHsd.CurrentID;
                        geoTmp = sfclsName.GetGeometry(lkeyValue);
                        //获得图元几何类型
                        if (geoTmp is GeoPoint)
                        {
                            geoPntTmp = geoTmp as GeoPoint;
                            dotEnd.X = geoPntTmp.Get().X;
                            dotEnd.Y = geoPntTmp.Get().Y;
                        }
                        else if (geoTmp is GeoPoints)
                        {
                            geoPntsTmp = geoTmp as GeoPoints;
                            dotEnd.X = geoPntsTmp.GetItem(0).X;
                            dotEnd.Y = geoPntsTmp.GetItem(0).Y;
                        }
                        rdsetHsd.MoveNext();
                    }
                }
                else
                {
                    // With no node nearby, the raw drop point is used as the end point.
                    dotEnd.X = _dotEnd.X;
                    dotEnd.Y = _dotEnd.Y;
                }

                //构造临时界址线
                MapLayer lyrJZX = BaseGlobalOper.bridadorMapCurGetLayer(LYR_SPE.strJzx);
                if (lyrJZX == null)
                {
                    return false;
                }

                SFeatureCls sfclsJZX = lyrJZX.GetData() as SFeatureCls;
                if (sfclsJZX == null)
                {
                    return false;
                }

                // The constructed line goes into a temporary copy of the LYR_SPE.strJzx class, so
                // the real layer is not changed.
                SFeatureCls sfclsJZXTmp = AlterCommonOper.OpenTmpCls(sfclsJZX);

                Dots dotsJZX = new Dots();
                // Both ends are widened by dRadius in the direction of the drag before they are
                // appended.
                SetLinRect(ref dotStartTmp, ref dotEnd, dRadius);
                dotsJZX.Append(dotStartTmp);
                // The widened dotEnd is used only when it snapped to an existing node. Otherwise
                // the unwidened _dotEnd is appended, and only the start is widened.
                if (bHsdResult)
                {
                    dotsJZX.Append(dotEnd);
                }
                else
                {
                    dotsJZX.Append(_dotEnd);
                }
                GeoVarLine varlineJZX = new GeoVarLine(dotsJZX);
                sfclsJZXTmp.Append(varlineJZX, null, null);

                // The temporary line becomes the reference class for selection. The temporary copy
                // is closed right after use.
                bRet = CommGetTmpSfclsByToolRes(sfclsCur, sfclsTmp, ref copyIDs,
                        spaType, strAtt1, strAtt2, dRadius, sfclsJZXTmp);
                AlterCommonOper.CloseTmpCls(sfclsJZXTmp);
            }
            return bRet;
        }


        public override void Release()
        {
            base.Release();
        }
    }//end class
}//end namespace
