/*
 * Splits one polygon feature of a land-class layer along cut lines placed in its narrow parts, and
 * provides routines that merge narrow pieces back into neighbouring features. XcRegSplit drives
 * the split. GetXcReg copies the chosen feature and the features intersecting it into temporary
 * classes. CreateSplitLin turns vertices shared by exactly two neighbours into cut segments.
 * LinToReg closes the outline and cut lines into regions, and the regions not covered by a
 * neighbour replace the original feature inside one edit-history block. The geometry helpers
 * compare vertices by exact X/Y equality and measure distances with a 0.0001 tolerance.
 * CreateUnionReg and CreateUnionRegBySameDotNum overlay slit regions onto the land layer and merge
 * each slit piece into a neighbour, chosen either by boundary angle or by shared point count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.MapEditor.Plugin;
using MapGIS.GeoMap;
using MapGIS.GISControl;
using MapGIS.PluginEngine;
using Bridador.BaseGisOper;
using Bridador.BaseArcFileGDB;
using Bridador.BaseMapOut;
using Bridador.BaseOneMap;
using Bridador.BaseOper;
using Bridador.DcMainUI;
using Bridador.DataCheck;
using Bridador.FsReport;
using Bridador.GisOper;
using Bridador.JxEdit;
using System.IO;
using Bridador.MGBaseSurvey;
using MapGIS.Analysis.SpatialAnalysis;

namespace Bridador.Survey
{
    /// <summary>
    /// 狭缝区操作功能类
    /// 主要针对狭缝区特殊操作提供功能支撑
    /// </summary>
    public class XcRegSplitUnitOper
    {
        /// <summary>
        /// Shared split state, one of four static fields. It holds the URL of the layer being
        /// split. XcRegSplit sets it once CreateSplitLin succeeds and resets it to "" after the
        /// edit-history block ends.
        /// </summary>
        public static string StrSrcUrl = "";//原始地类层URL
        /// <summary>
        /// OID of the feature being split. XcRegSplit sets it with the URL fields and restores 0,
        /// the value that stands for no split in progress.
        /// </summary>
        public static long LSplitOid = 0;//当前分割Oid
        /// <summary>
        /// URL of the "&lt;class&gt;_Lin" line class that receives the slit outline and the cut
        /// segments during a split.
        /// </summary>
        public static string StrSplitLinUrl = "";//记录工具组分割线层URL

        /// <summary>
        /// True from the moment cut lines exist until the new regions have been written back to the
        /// source layer. Only XcRegSplit sets and clears it.
        /// </summary>
        public static bool BIsSplite = false;//当前是否处于狭缝区分割状态
        #region  狭缝区拆分
        /// <summary>
        /// 增加线目标
        /// </summary>
        /// <param name="linCls">线层</param>
        /// <param name="gPgn">图形</param>
        /// <param name="rcd">属性</param>
        /// <param name="lInfo">设置属性</param>
        public static void AppendLins(SFeatureCls linCls, GeoPolygon gPgn, Record rcd, LinInfo lInfo)
        {
            // Writes each ring of the polygon as its own line feature with the given record and
            // info. A ring that yields one line is appended as that single line, which is then
            // disposed. A ring that yields several lines is appended as a line collection. A null
            // polygon writes nothing. CreateSplitLin passes null record and info, so the slit
            // outline enters the line layer as bare geometry that LinToReg later closes into
            // regions.
            if (gPgn != null) // 生成线要素
            {
                for (int i = 0; i < gPgn.CircleNum; i++)
                {
                    long lID = 0;
                    // Get(i) returns the lines of ring i; the using block disposes them once that
                    // ring has been appended.
                    using (GeoLines gLins = gPgn.Get(i))
                    {
                        if (gLins.Count == 1)
                        {
                            IGeoLine iGLin = gLins[0];
                            lID = linCls.Append(iGLin, rcd, lInfo);
                            if (iGLin is IDisposable)
                                (iGLin as IDisposable).Dispose();
                        }
                        else
                        {
                            lID = linCls.Append(gLins, rcd, lInfo);
                        }

                        // Append returns a positive ID on success, and only then is the feature's
                        // geometry-derived data recalculated. A failed append is skipped without
                        // any report.
                        if (lID > 0)
                        {
                            linCls.CalcGeomFeature(lID);
                        }
                    }
                }
            }
            return;
        }
        /// <summary> 按指定长度计算扩展后的线
        /// 
        /// </summary>
        /// <param name="dot1"></param>
        /// <param name="dot2"></param>
        /// <param name="dLen"></param>
        /// <returns></returns>
        public static Dot CalDotsExtLine(Dot dot1, Dot dot2, double dLen)
        {
            // Returns the point reached by continuing past dot2 for dLen along the direction
            // dot1→dot2. Example: dot1 (0,0), dot2 (3,4), dLen 10 gives a length of 5, a unit
            // vector of (0.6, 0.8) and a result of (9, 12). CreateSplitLin uses this to push a cut
            // direction from a shared vertex out across the slit.
            double dX = 0.0, dY = 0.0;


            // Equal X is handled on its own so a vertical direction moves along Y only. This
            // branch also catches identical points: the Y test then sends the result to dot2.Y +
            // dLen, and the division by a zero length below never happens.
            if (dot1.X == dot2.X)//两点的X相同 特殊处理
            {
                dX = dot1.X;
                dY = (dot1.Y > dot2.Y) ? (dot2.Y - dLen) : (dot2.Y + dLen);
            }
            else
            {
                // dR is the length of dot1→dot2. It is nonzero in this branch because the X values
                // differ, so the division that follows is safe.
                double dR = Math.Pow(Math.Pow(dot2.X - dot1.X, 2) + Math.Pow(dot2.Y - dot1.Y, 2), 0.5);
                double dX1 = (dot2.X - dot1.X) / dR;
                double dY2 = (dot2.Y - dot1.Y) / dR;
                dX = dot2.X + dX1 * dLen;
                dY = dot2.Y + dY2 * dLen;

            }
            return new Dot(dX, dY);

        }
        /// <summary>
        /// 查找与线段相交的多边形上的第一个相交点 要求该相交点不和输入的点重合
        /// param dR 注意 小圆弧判定相离的时候 注意判定该点是否居中
        /// </summary>
        /// <param name="dot1"></param>
        /// <param name="dot2"></param>
        /// <param name="polygon"></param>
        /// <param name="dotInt"></param>
        /// <returns></returns>
        public static bool FindFirstIntDot_Line_Reg(Dot dot1, Dot dot2, GeoPolygon polygon, double dR, ref Dot dotInt)
        {
            // Walks every edge of every ring and intersects it with segment dot1–dot2 at tolerance
            // 0.0001, keeping the intersection nearest to dot1. Intersections within 0.0001 of
            // dot1 are ignored, because dot1 lies on the boundary itself. Returns whether any
            // intersection was taken. When none is, dotInt keeps the value it came in with. A
            // second pass may then move the result onto a nearby polygon vertex.
            if (dot1 == null || dot2 == null || polygon == null)
                return false;
            Dot dotBig = null;//另一侧点
            bool bGet = false;
            // Starting minimum for the nearest-distance search; an intersection farther than
            // 1000000 from dot1 is never taken.
            double dMin = 1000000;
            Dots3D[] dotsPolygon = polygon.Dots;
            int iDotsCount = dotsPolygon.Length;
            int iDotCount = -1;
            for (int i = 0; i < iDotsCount; i++)//多边形片
            {
                Dots3D dots = dotsPolygon[i];
                iDotCount = dots.Count;
                for (int j = 0; j < iDotCount - 1; j++)//多边形片中的点
                {
                    Dot3D dot3D = dots.GetItem(j);
                    Dot3D dot3D1 = dots.GetItem(j + 1);

                    Dot dotOut1 = null;
                    Dot dotOut2 = null;
                    BaseGeometryOper.Convert3DTo2D(dot3D, ref dotOut1);
                    BaseGeometryOper.Convert3DTo2D(dot3D1, ref dotOut2);

                    Dot dotOutOfIntDot = null;
                    // GetIntDotOf2Segment results -1 and 1 both count as an intersection here; any
                    // other result leaves the edge out.
                    short bType = BaseGeometryOper.GetIntDotOf2Segment(dot1, dot2, dotOut1, dotOut2, 0.0001, ref dotOutOfIntDot);

                    if (bType == -1 || bType == 1)//相交
                    {
                        double dM = BaseGeometryOper.DistanceOf2Pnt(dot1, dotOutOfIntDot);
                        if (dM < 0.0001)//该点和拓展点重合
                            continue;
                        // Strict <, so among equally near intersections the first edge scanned
                        // keeps its point.
                        if (dM < dMin && dM >= 0)//取Dot1和相交点最近的
                        {
                            dotInt = dotOutOfIntDot;
                            dMin = dM;
                            bGet = true;
                            // Each nearer intersection discards the previous snap candidate, so
                            // dotBig always belongs to the intersection finally kept.
                            dotBig = null;
                            {

                                // With dR > 0 the intersection is paired with the nearer end of
                                // its edge, and that end becomes the snap candidate if it lies
                                // within dR. Example: intersection (10,5) on edge (10,0)–(10,5.3)
                                // with dR 0.5 gives distances 5 and 0.3, so (10,5.3) is chosen.
                                // With dR ≤ 0 no snapping happens.
                                if (dR > 0)//
                                {
                                    double dTemp1 = BaseGeometryOper.DistanceOf2Pnt(dotOut1, dotOutOfIntDot);//相交点与线段左端点的距离
                                    double dTemp2 = BaseGeometryOper.DistanceOf2Pnt(dotOut2, dotOutOfIntDot);//相交点与线段右端点
                                    if (dTemp1 < dTemp2)//两个端点中与相交点靠近的距离 与参数R 比较
                                    {
                                        if (dTemp1 <= dR)
                                        {
                                            dotBig = dotOut1;
                                        }
                                    }
                                    else
                                    {
                                        if (dTemp2 <= dR)
                                        {
                                            dotBig = dotOut2;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Snap check: the candidate vertex replaces dotInt only if segment dot1–dotBig crosses
            // no edge at a point away from both of its ends. Otherwise the plain intersection
            // stays. bGet is not changed by this pass.
            if (dotBig != null)
            {
                bool bHaveInt = false;
                for (int i = 0; i < iDotsCount; i++)
                {
                    Dots3D dots3D = dotsPolygon[i];
                    iDotCount = dots3D.Count;
                    for (int j = 0; j < iDotCount - 1; j++)
                    {
                        Dot3D dot3D = dots3D.GetItem(j);
                        Dot3D dot3D1 = dots3D.GetItem(j + 1);
                        Dot dotOut1 = null;
                        Dot dotOut2 = null;
                        BaseGeometryOper.Convert3DTo2D(dot3D, ref dotOut1);
                        BaseGeometryOper.Convert3DTo2D(dot3D1, ref dotOut2);

                        Dot dotOutOfIntDot = null;
                        short bType = BaseGeometryOper.GetIntDotOf2Segment(dot1, dotBig, dotOut1, dotOut2, 0.0001, ref dotOutOfIntDot);

                        if (bType == -1 || bType == 1)//相交
                        {
                            // Crossing points with X or Y below 0.0001 are passed over in this
                            // check.
                            if (dotOutOfIntDot != null && (dotOutOfIntDot.X < 0.0001 || dotOutOfIntDot.Y < 0.0001))
                                continue;
                            double dM1 = BaseGeometryOper.DistanceOf2Pnt(dot1, dotOutOfIntDot);
                            double dM2 = BaseGeometryOper.DistanceOf2Pnt(dotBig, dotOutOfIntDot);
                            // Touching at dot1 or at the candidate vertex is expected, since both
                            // lie on the boundary, so such points do not count as crossings.
                            if (dM1 < 0.0001 || dM2 < 0.0001)//相交点和拓展点 多边形上相交点重合  也不应排除
                                continue;

                            bHaveInt = true;
                            break;
                        }
                    }
                    if (bHaveInt)
                        break;
                }
                // No blocking crossing was found, so the cut ends exactly on the vertex instead of
                // a point just beside it.
                if (!bHaveInt)
                    dotInt = dotBig;
            }
            return bGet;

        }
        /// <summary>
        /// 查找多边形上的弧段上与该点距离最近的点，所求交点需要为垂足 长度小于给定值
        /// param dRadius 点到垂直相交点的距离
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="dRadius"></param>
        /// <param name="dR"></param>
        /// <param name="dot"></param>
        /// <param name="dotVert"></param>
        /// <returns></returns>
        public static bool FindRegArcVertPnt(GeoPolygon polygon, double dRadius, double dR, Dot dot, ref Dot dotVert)
        {
            // Finds the perpendicular foot from dot onto a polygon edge that is nearest to dot, at
            // least 0.0001 away and at most dRadius away. It then applies the same vertex snapping
            // as FindFirstIntDot_Line_Reg, using dR as the snap distance. CreateSplitLin uses it
            // as the fallback end of a cut when the extension gives no usable crossing.
            if (polygon == null || dot == null)
                return false;
            Dots3D[] dotsPolygon = polygon.Dots;
            if (dotsPolygon == null)
                return false;
            Dot dotBig = null;
            // dMin starts at dRadius, so the first foot within range is always accepted and later
            // ones must be at least as near.
            double dMin = dRadius;
            long lDotCount = dotsPolygon.Length;
            long lDotCountTemp = -1;
            Dot dotInt = null;
            Dot dotOtherLoc = null;

            for (int i = 0; i < lDotCount; i++)//多边形片
            {
                Dots3D dots = dotsPolygon[i];
                if (dots == null)
                    continue;

                lDotCountTemp = dots.Count;

                for (int j = 0; j < lDotCountTemp - 1; j++)
                {
                    BaseGeometryOper.Convert3DTo2D(dots.GetItem(j), ref dotInt);
                    BaseGeometryOper.Convert3DTo2D(dots.GetItem(j + 1), ref dotOtherLoc);
                    Dot dotVerOfInt = new Dot();
                    // GetAVectDot returning a value ≤ 0 means no foot was produced for this edge,
                    // so the edge is skipped.
                    if (BaseGeometryOper.GetAVectDot(dotInt, dotOtherLoc, dot, ref dotVerOfInt) <= 0)//点到线的垂足是否存在
                        continue;
                    // The foot must also pass IsDotAtLin0 against the edge's ends. bType only
                    // receives that call's output and is not read afterwards.
                    short bType = 0;
                    //点线垂足不在线段的开始点或结束点上
                    if (!BaseGeometryOper.IsDotAtLin0(dotVerOfInt, dotInt, dotOtherLoc, ref bType))
                        continue;

                    double dM = BaseGeometryOper.DistanceOf2Pnt(dot, dotVerOfInt);
                    // A foot within 0.0001 of dot means dot lies on that edge, which is the
                    // boundary it starts from, so the edge is skipped.
                    if (dM < 0.0001)//该点
                        continue;

                    if (dM > dRadius)//点线垂足不在给定距离内
                        continue;
                    // The comparison is <=, so among equally near feet the last edge scanned wins.
                    // This is the reverse of FindFirstIntDot_Line_Reg's strict <.
                    if (dM <= dMin && dM >= 0)//取线和点距离最近的
                    {
                        dMin = dM;
                        dotVert = dotVerOfInt;
                        dotBig = null;
                        double dTemp1 = BaseGeometryOper.DistanceOf2Pnt(dotInt, dotVerOfInt);
                        double dTemp2 = BaseGeometryOper.DistanceOf2Pnt(dotOtherLoc, dotVerOfInt);
                        if (dTemp1 < dTemp2)
                        {
                            if (dTemp1 <= dR)
                            {
                                dotBig = dotInt;
                            }
                        }
                        else
                        {
                            if (dTemp2 <= dR)
                            {
                                dotBig = dotOtherLoc;
                            }
                        }
                    }
                }
            }
            // Same crossing test as in FindFirstIntDot_Line_Reg: the vertex replaces the foot only
            // when segment dot–vertex meets no edge away from its two ends.
            if (dotBig != null)
            {
                bool bHave = false;
                for (int i = 0; i < lDotCount; i++)
                {
                    Dots3D dots3D = dotsPolygon[i];
                    lDotCountTemp = dots3D.Count;
                    for (int j = 0; j < lDotCountTemp - 1; j++)
                    {
                        Dot3D dot3D = dots3D.GetItem(j);
                        Dot3D dot3D1 = dots3D.GetItem(j + 1);
                        Dot dotOut1 = null;
                        Dot dotOut2 = null;
                        BaseGeometryOper.Convert3DTo2D(dot3D, ref dotOut1);
                        BaseGeometryOper.Convert3DTo2D(dot3D1, ref dotOut2);

                        Dot dotOutInt = null;
                        short bType = BaseGeometryOper.GetIntDotOf2Segment(dot, dotBig, dotOut1, dotOut2, 0.0001, ref dotOutInt);
                        if (bType == -1 || bType == 1)
                        {
                            if (dotOutInt != null && (dotOutInt.X < 0.0001 || dotOutInt.Y < 0.0001))
                                continue;
                            double dM1 = BaseGeometryOper.DistanceOf2Pnt(dot, dotOutInt);
                            double dM2 = BaseGeometryOper.DistanceOf2Pnt(dotBig, dotOutInt);
                            if (dM1 < 0.0001 || dM2 < 0.0001)
                                continue;
                            bHave = true;
                            break;
                        }
                    }
                    if (bHave)
                        break;
                }
                if (!bHave)
                {
                    dotVert = dotBig;
                }
            }
            // The result reflects dotVert, not whether this call found a foot. Callers must
            // therefore pass dotVert as null for true to mean success; CreateSplitLin does so.
            if (dotVert == null)
                return false;
            return true;
        }
        /// <summary>
        /// 求x轴顺时针旋转角（从大到小）
        /// </summary>
        /// <param name="dt">角度计算的起始位置【角顶点】</param>
        /// <param name="dt1">角度计算的另外一点【旋转前点点】</param>
        /// <returns>旋转角度值</returns>
        public static double CalcAngle(Dot dt, Dot dt1)
        {

            // Returns the direction of dt→dt1 in degrees within [0, 360), measured from the
            // positive X axis with Y increasing upward. acos of the X share gives 0–180, and a
            // negative Y difference reflects it to 360 minus that value. Example: dt (0,0), dt1
            // (0,−1) gives acos(0) = 90, reflected to 270. Horizontal pairs return 0 or 180 here.
            // Identical points also return 0, so the length below is never zero.
            if (dt.Y == dt1.Y && dt.X <= dt1.X)
            {//两顶点平行x轴，dt1点在右边
                return 0;
            }
            else if (dt.Y == dt1.Y && dt.X > dt1.X)
            {//两顶点平行x轴，dt1点在左边
                return 180;
            }
            double AngleOfHeading = 0;
            //求两点间直线长度
            double TwoPointslenth = Math.Sqrt(((dt1.X - dt.X) * (dt1.X - dt.X))
                + ((dt1.Y - dt.Y) * (dt1.Y - dt.Y)));
            //求两点间x,y的距离长度
            double Fx = (float)(dt1.X - dt.X);
            // The differences pass through float before the division, so the angle is computed
            // from single-precision components.
            double Fy = (float)(dt1.Y - dt.Y);

            //以顶点为圆心，替代角度计算方法
            double Cos = Math.Acos(Fx / TwoPointslenth);
            Cos = 180.0 * Cos / Math.PI;
            // Points below dt map into the range 180–360, which makes the result a full-circle
            // direction rather than an unsigned angle.
            if (Fy < 0) Cos = 360 - Cos;

            AngleOfHeading = Cos;
            return AngleOfHeading;
        }


        public static bool GetXcReg(SFeatureCls sfclsDltb, string strFldName, ref SFeatureCls sfclsTb, ref SFeatureCls sfclsXcReg)
        {
            // Splits the land layer by whether strFldName holds a value. Features whose field is
            // non-null and non-empty go to sfclsTb, and those with null or empty go to sfclsXcReg,
            // through the expression overload. Returns false for a null layer, a blank name or a
            // field that does not exist.
            if (sfclsDltb == null || string.IsNullOrWhiteSpace(strFldName) || sfclsTb == null || sfclsXcReg == null)
                return false;
            int iFld = BaseFldOper.bridadorGetFieldNo(sfclsDltb, strFldName, false);
            if (iFld < 0)
                return false;
            // The two conditions are exact complements under SQL null handling, so every source
            // feature is copied into exactly one of the two layers.
            string strSql = string.Format("{0} is not null  and {0} !='' ", strFldName);
            string strSql1 = string.Format("{0} is null  or {0} ='' ", strFldName);

            return GetXcReg(sfclsDltb, strSql, strSql1, ref sfclsTb, ref sfclsXcReg);
        }

        /// <summary>
        /// 获取狭缝区
        /// </summary>
        /// <param name="sfclsDltb">地类图斑层</param>
        /// <param name="strExpRemain">地类条目的过滤条件</param>
        /// <param name="strExpXc">狭缝区条目的过滤条件</param>
        /// <param name="sfclsTb">地类层</param>
        /// <param name="sfclsXcReg">狭缝区</param>
        /// <returns></returns>
        public static bool GetXcReg(SFeatureCls sfclsDltb, string strExpRemain, string strExpXc, ref SFeatureCls sfclsTb, ref SFeatureCls sfclsXcReg)
        {
            // Copies the features matching strExpRemain into sfclsTb and those matching strExpXc
            // into sfclsXcReg with bridadorClsCopy, then sets FillClr to 4 on every feature in
            // sfclsTb. Returns true even when the final select fails, in which case the copies
            // exist without the FillClr update.
            if (sfclsDltb == null || string.IsNullOrWhiteSpace(strExpRemain) || string.IsNullOrWhiteSpace(strExpXc) || sfclsTb == null || sfclsXcReg == null)
                return false;
            BaseClsOper.bridadorClsCopy(sfclsTb, sfclsDltb, strExpRemain, true, true);
            BaseClsOper.bridadorClsCopy(sfclsXcReg, sfclsDltb, strExpXc, true, true);
            QueryDef querydef = new QueryDef();
            querydef.CursorType = SetCursorType.SetCursorForwardBrowse | SetCursorType.SetCursorForwardGroupEdit;
            RecordSet recordset = sfclsTb.Select(querydef);
            if (recordset == null)
                return true;
            // All IDs are gathered and the cursor disposed before the batch update opens, so no
            // update runs while the browse cursor is still open.
            List<long> lstOid = new List<long>();
            // The loop runs while MoveFirst/MoveNext succeeds and the cursor is at neither BOF nor
            // EOF; the same idiom is used for every record
            // walk in this class.
            for (bool mv = recordset.MoveFirst(); mv && !recordset.IsBOF && !recordset.IsEOF; mv = recordset.MoveNext())
            {
                lstOid.Add(recordset.CurrentID);
            }
            recordset.Dispose();
            sfclsTb.BeginBatch(BatchType.BatchUpdate);
            int iLen = lstOid.Count;
            // One RegInfo object with FillClr set is reused for every update in the batch.
            RegInfo regInfo = new RegInfo();
            regInfo.FillClr = 4;
            for (int i = 0; i < iLen; i++)
            {

                sfclsTb.UpdateInfo(lstOid[i], regInfo);
            }
            sfclsTb.EndBatch();
            querydef.Dispose();
            return true;
        }


        public static bool GetXcReg(SFeatureCls sfclsDltb, long lOid, ref SFeatureCls sfclsTb, ref SFeatureCls sfclsXcReg)
        {
            // Copies the geometry of feature lOid into sfclsXcReg. Every other feature whose
            // geometry intersects it is copied into sfclsTb as bare geometry, without attributes
            // or info. XcRegSplit uses this to get the feature to split and the neighbours that
            // define its cut points.
            if (sfclsDltb == null || lOid <= 0 || sfclsTb == null || sfclsXcReg == null)
                return false;

            IGeometry igeo = null;
            igeo = sfclsDltb.GetGeometry(lOid);
            // The seed geometry is appended before the query, so it is already in sfclsXcReg even
            // if the select fails and false is returned.
            sfclsXcReg.Append(igeo);

            QueryDef querydef = new QueryDef();
            querydef.CursorType = SetCursorType.SetCursorForwardBrowse | SetCursorType.SetCursorQueryAll;
            querydef.SetSpatial(igeo, SpaQueryMode.SpaQueryIntersect);
            RecordSet recordset = sfclsDltb.Select(querydef);
            if (recordset == null)
                return false;
            IGeometry igTemp = null;
            sfclsTb.BeginBatch(BatchType.BatchAppend);
            for (bool mv = recordset.MoveFirst(); mv && !recordset.IsBOF && !recordset.IsEOF; mv = recordset.MoveNext())
            {
                // The seed feature intersects its own geometry and would otherwise be copied among
                // its neighbours.
                if (lOid == recordset.CurrentID)
                    continue;
                igTemp = recordset.Geometry;
                sfclsTb.Append(igTemp);
            }
            querydef.Dispose();
            recordset.Dispose();
            sfclsTb.EndBatch();
            return true;
        }

        /// <summary>
        /// 获取狭缝区
        /// </summary>
        /// <param name="sfclsDltb">地类图斑层</param>
        /// <param name="lOid">狭缝区拆分参考条目</param>
        /// <param name="sfclsTb">地类层</param>
        /// <param name="lstDltbOid">拆分地类层对应的地类图斑Id</param>
        /// <returns>狭缝区</returns>
        public static bool GetXcReg(SFeatureCls sfclsDltb, long lOid, ref SFeatureCls sfclsTb, out List<long> lstDltbOid)
        {
            // Works like the overload above but copies attributes and info too. It records each
            // neighbour's source ID in lstDltbOid in append order, so entry i belongs to the i-th
            // appended feature. The seed is only the query shape and is not copied. The list is
            // created before any check, so it is never null, even when false is returned.
            lstDltbOid = new List<long>();
            if (sfclsDltb == null || lOid <= 0 || sfclsTb == null)
                return false;

            IGeometry igeo = null;
            igeo = sfclsDltb.GetGeometry(lOid);

            QueryDef querydef = new QueryDef();
            querydef.CursorType = SetCursorType.SetCursorForwardBrowse | SetCursorType.SetCursorQueryAll;
            querydef.SetSpatial(igeo, SpaQueryMode.SpaQueryIntersect);
            RecordSet recordset = sfclsDltb.Select(querydef);
            if (recordset == null)
                return false;
            IGeometry igTemp = null;
            Record rcd = null;
            GeomInfo gInfo = null;

            sfclsTb.BeginBatch(BatchType.BatchAppend);
            for (bool mv = recordset.MoveFirst(); mv && !recordset.IsBOF && !recordset.IsEOF; mv = recordset.MoveNext())
            {
                if (lOid == recordset.CurrentID)
                    continue;
                igTemp = recordset.Geometry;
                rcd = recordset.Att;
                gInfo = recordset.Info;
                sfclsTb.Append(igTemp, rcd, gInfo);
                lstDltbOid.Add(recordset.CurrentID);
            }
            querydef.Dispose();
            recordset.Dispose();
            sfclsTb.EndBatch();
            return true;
        }
        /// <summary>
        /// 根据地类代码获取可以合并的地类过滤条件
        /// </summary>
        /// <param name="strDlbmFldName">地类编码字段名</param>
        /// <returns></returns>
        public static string GetCanUnionbyDlbmFilter(string strDlbmFldName)
        {
            // Builds a SQL condition that is true only when the field differs from each of the 14
            // listed codes. Both union methods prefix it with "GIS_FID_Class1 >0 and" to restrict
            // which neighbours may absorb a slit piece. A blank field name returns "", which those
            // callers treat as no code restriction.
            if (string.IsNullOrWhiteSpace(strDlbmFldName))
            {
                return "";
            }

            //1001  1002  1003  1004  1006   101  102   104   0101  0102  0103   011   012   013
            //地类编码不是以上列出的编码
            string strFilter = string.Format(" ({0} !='1001' and {0} !='1002' and {0} !='1003' and {0} !='1004' and {0} !='1006' and {0} !='101' " +
                " and {0} !='102' and {0} !='104' and {0} !='0101' and {0} !='0102' and {0} !='0103' and {0} !='011' and {0} !='012' and {0} !='013' )",
                    strDlbmFldName);
            return strFilter;
        }



        /// <summary>
        /// 获取给定的几何内的多边形边集（2D坐标）
        /// </summary>
        public static Dictionary<long, List<Dots>> GetPolygonDots(IGeometry geo, SFeatureCls sfclsSrc, string strFilter)
        {
            // Selects the sfclsSrc features that intersect geo and pass strFilter, and maps each
            // feature ID to its rings converted to 2D point sequences. A multi-polygon's rings
            // from all parts are flattened into one list, so later ring searches do not know which
            // part a ring came from. Features of other geometry types are left out. Null inputs or
            // a failed select give null; a query with no hits gives an empty dictionary.
            if (sfclsSrc == null || geo == null)
            {
                return null;
            }
            //       取源层中与给定几何相交的 多边形集
            Dictionary<long, List<Dots>> dicPolygonDot = new Dictionary<long, List<Dots>>();
            QueryDef querydef = new QueryDef();
            // An empty filter, as CreateSplitLin passes, selects on geometry alone.
            querydef.Filter = strFilter;
            querydef.CursorType = SetCursorType.SetCursorForwardBrowse | SetCursorType.SetCursorQueryAll;
            querydef.SetSpatial(geo, SpaQueryMode.SpaQueryIntersect);
            RecordSet recordset = sfclsSrc.Select(querydef);
            if (recordset == null)
                return null;
            long lID = 0;
            GeoPolygons geoPolygons = null;
            GeoPolygon geoPolygon = null;
            // Same cursor idiom as elsewhere in the class; the recordset is disposed after the
            // walk.
            for (bool iRet = recordset.MoveFirst(); iRet && !recordset.IsBOF && !recordset.IsEOF; iRet = recordset.MoveNext())
            {
                geoPolygons = null;
                geoPolygon = null;
                lID = recordset.CurrentID;
                IGeometry igTemp = recordset.Geometry;
                if (igTemp is GeoPolygon)
                {
                    geoPolygon = igTemp as GeoPolygon;
                    Dots3D[] dots3DArr = geoPolygon.Dots;
                    List<Dots> lDots = new List<Dots>();
                    for (int i = 0; i < dots3DArr.Length; i++)
                    {
                        Dots dotTenp = null;
                        // Each ring is converted separately, so ring boundaries are preserved
                        // inside the list; CreateSplitLin and the GetSameDot overloads compare
                        // ring against ring.
                        BaseGeometryOper.Convert3DTo2D(dots3DArr[i], ref dotTenp);
                        lDots.Add(dotTenp);
                    }

                    dicPolygonDot.Add(lID, lDots);
                }
                else if (igTemp is GeoPolygons)
                {
                    geoPolygons = igTemp as GeoPolygons;
                    List<Dots> lDots = new List<Dots>();
                    for (int i = 0; i < geoPolygons.Count; i++)
                    {
                        geoPolygon = geoPolygons[i];
                        Dots3D[] dots3DArr = geoPolygon.Dots;
                        for (int j = 0; j < dots3DArr.Length; j++)
                        {
                            Dots dotTenp = null;
                            BaseGeometryOper.Convert3DTo2D(dots3DArr[j], ref dotTenp);
                            lDots.Add(dotTenp);
                        }
                    }
                    dicPolygonDot.Add(lID, lDots);
                }
                else
                {
                    continue;
                }
            }
            recordset.Dispose();
            return dicPolygonDot;
        }
        /// <summary>
        /// 查找两外两个多边形相交点 不含两端点
        /// </summary>
        /// <param name="dot"></param>
        /// <param name="dicDot"></param>
        /// <returns></returns>
        public static List<long> GetThreeFork(Dot dot, Dictionary<long, List<Dots>> dicDot)
        {
            // Returns, in dictionary order and each once, the IDs of polygons in dicDot that have
            // a vertex exactly equal to dot. CreateSplitLin treats a count of exactly 2 as a cut
            // point, meaning a slit vertex where two neighbouring features meet. Comparison is
            // exact, so vertices a tiny distance apart do not match. Returns null only for a null
            // map.
            if (dicDot == null)
                return null;
            List<long> lstDotMarkMark = new List<long>();
            int count = 0;
            foreach (KeyValuePair<long, List<Dots>> kv in dicDot)
            {
                List<Dots> lstDotsTemp = kv.Value;
                if (lstDotsTemp == null)
                    continue;
                for (int i = 0; i < lstDotsTemp.Count; i++)
                {
                    Dots dots = lstDotsTemp[i];
                    if (dots == null)
                        continue;
                    count = dots.Count;

                    for (int j = 0; j < count; j++)
                    {
                        // Once a polygon's ID is recorded, a further match ends the scan of the
                        // current ring. Its other rings are still scanned but cannot add the ID
                        // again.
                        if (dot.X == dots.GetItem(j).X && dot.Y == dots.GetItem(j).Y)
                        {
                            if (!lstDotMarkMark.Contains(kv.Key))
                            {
                                lstDotMarkMark.Add(kv.Key);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return lstDotMarkMark;
        }
        /// <summary>
        /// 判断切割点数据中是否已经存在
        /// </summary>
        /// <param name="cutPoint"></param>
        /// <param name="lstCutPnt"></param>
        /// <returns></returns>
        public static bool IsExistCutPnt(CutPoint cutPoint, List<CutPoint> lstCutPnt)
        {
            // Linear search for an entry with exactly the same coordinates and the same lLeft and
            // lRight in the same order; swapped IDs count as a different cut point. Null arguments
            // give false, so a caller would go on to add the point.
            if (cutPoint == null || lstCutPnt == null)
            {
                return false;
            }
            Dots dotTemp = new Dots();
            int dCount = lstCutPnt.Count;
            bool bFind = false;
            for (int i = 0; i < dCount; i++)
            {
                CutPoint dt = lstCutPnt[i];
                if (dt == null) continue;
                else
                {
                    if (cutPoint.dx == dt.dx && cutPoint.dy == dt.dy && cutPoint.lLeft == dt.lLeft && cutPoint.lRight == dt.lRight)
                    {
                        bFind = true;
                        break;
                    }
                }
            }
            return bFind;
        }
        /// <summary> 查找两个目标中公共点序列
        /// 
        /// </summary>
        /// <param name="dicDot"></param>
        /// <param name="lLeft"></param>
        /// <param name="lRight"></param>
        /// <returns></returns>
        public static List<Dots> GetSameDot(Dictionary<long, List<Dots>> dicDot, long lLeft, long lRight)
        {

            // For polygons lLeft and lRight in dicDot, finds the runs of consecutive lLeft
            // vertices that also occur by exact X/Y somewhere in lRight, comparing ring by ring.
            // Each run is returned as a Dots of lLeft's points, so the boundary two neighbours
            // share comes back as one or more polylines. Returns null for a null map, a
            // nonpositive ID or an ID not in the map; otherwise the list may be empty.
            List<Dots> lstDotsOut = new List<Dots>();
            if (dicDot == null)
                return null;
            if (lLeft <= 0 || lRight <= 0)
                return null;
            if (!dicDot.ContainsKey(lLeft) || !dicDot.ContainsKey(lRight))
                return null;
            List<Dots> lstDotsLeft = dicDot[lLeft];
            List<Dots> lstDotsRight = dicDot[lRight];
            Dots dotsLeft = null, dotsRight = null;
            //逐多边形相交 并基于记录的相等段 生成目标点集



            for (int i = 0; i < lstDotsLeft.Count; i++)
            {
                dotsLeft = lstDotsLeft[i];
                int iLeftCount = dotsLeft.Count;
                for (int j = 0; j < lstDotsRight.Count; j++)
                {
                    dotsRight = lstDotsRight[j];
                    int iRightCount = dotsRight.Count;
                    // mvLeftMark ends up holding every index 0..iLeftCount−1 of the left ring.
                    // mvSegMarkMark collects the finished runs, and mvTempMark is the run being
                    // built.
                    List<int> mvLeftMark = new List<int>();//当前多边形标记连续存储
                    List<List<int>> mvSegMarkMark = new List<List<int>>();//标记组标记组存储
                    List<int> mvTempMark = new List<int>();//标记中间态标记存储
                    bool bOnlyOne = false;
                    bool bHaveStart = false;
                    // Scan of one left ring. A run opens at a matching vertex and closes at the
                    // next non-matching vertex or at the ring's last vertex. Example: match flags
                    // N Y Y N Y Y over six points give runs [1,2] and [4,5]. Matching uses any
                    // point of the right ring, not neighbouring points, so coordinates shared in a
                    // different order still match.
                    for (int m = 0; m < iLeftCount; m++)//逐标记
                    {
                        mvLeftMark.Add(m);
                        bOnlyOne = false;
                        for (int n = 0; n < iRightCount; n++)
                        {
                            if (dotsLeft.GetItem(m).X == dotsRight.GetItem(n).X && dotsLeft.GetItem(m).Y == dotsRight.GetItem(n).Y)
                            {
                                bOnlyOne = true;
                                break;
                            }
                        }
                        if (bOnlyOne && !bHaveStart)//里面
                        {
                            bHaveStart = true;
                            mvTempMark.Add(m);
                        }
                        else if (bOnlyOne && bHaveStart)//重合中
                        {
                            mvTempMark.Add(m);
                            // A run still open at the last vertex is closed here, because the
                            // non-match branch would never run for it.
                            if (m == iLeftCount - 1)
                            {
                                bHaveStart = false;
                                List<int> mvTemp = new List<int>();
                                for (int i_t = 0; i_t < mvTempMark.Count; i_t++)
                                {
                                    mvTemp.Add(mvTempMark[i_t]);
                                }
                                mvSegMarkMark.Add(mvTemp);
                                mvTempMark.Clear();
                            }
                        }
                        else if (!bOnlyOne && bHaveStart)//外面
                        {
                            bHaveStart = false;
                            List<int> mvTemp = new List<int>();
                            for (int i_t = 0; i_t < mvTempMark.Count; i_t++)
                            {
                                mvTemp.Add(mvTempMark[i_t]);
                            }
                            mvSegMarkMark.Add(mvTemp);
                            mvTempMark.Clear();
                        }

                    }
                    // No shared vertices between this ring pair, so move on to the next right
                    // ring.
                    if (mvSegMarkMark.Count <= 0) continue;
                    //当前多边形，基于每段相等标记组生成一个 重合线段
                    for (int k = 0; k < mvSegMarkMark.Count; k++)
                    {
                        int mvCount = mvSegMarkMark[k].Count;
                        if (mvCount <= 0)
                        {
                            continue;
                        }
                        else
                        {
                            //判断当前序列所属的多边形
                            //再取左边多布局中的站点集合  多边形首尾相连
                            //将左侧标记加入 先遍历左侧标记
                            List<int> mvTemp = new List<int>();
                            // mvTemp is 0..iLeftCount−1 followed by 0..mvCount−1, so a window of
                            // mvCount entries starting near the end of the ring carries on from
                            // index 0.
                            for (int left = 0; left < mvLeftMark.Count; left++)
                            {
                                mvTemp.Add(mvLeftMark[left]);
                            }
                            for (int ms = 0; ms < mvCount; ms++)
                            {
                                mvTemp.Add(ms);
                            }
                            Dots dotsOut = new Dots();
                            bool bFind = true;
                            // Slides a window of length mvCount over starts 0..iLeftCount−1 and
                            // takes the first start whose indices all belong to run k. The points
                            // at those indices form one output sequence. For run [1,2] in six
                            // points, start 0 fails on index 0 and start 1 gives points 1 and 2 in
                            // ring order.
                            for (int m = 0; m < mvCount + iLeftCount; m++)
                            {
                                bFind = true;
                                if (m == iLeftCount) break;
                                for (int n = 0; n < mvCount; n++)
                                {
                                    int mark = mvTemp[m + n];
                                    if (!mvSegMarkMark[k].Contains(mark))
                                    {
                                        bFind = false;
                                        break;
                                    }
                                }

                                if (bFind)
                                {
                                    for (int n = 0; n < mvCount; n++)
                                    {
                                        int mark = mvTemp[m + n];
                                        dotsOut.Append(dotsLeft.GetItem(mark));
                                    }
                                    if (dotsOut.Count > 0)
                                    {
                                        lstDotsOut.Add(dotsOut);//查到一次退出 入一个序列集
                                    }
                                    // Only the first matching window is taken, so each run yields
                                    // one sequence.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return lstDotsOut;
        }
        /// <summary> 查找两个目标中公共点序列 </summary>
        public static List<Dots> GetSameDot(List<Dots> lstDotL, Dots3D[] arrDots)
        {
            if (lstDotL == null || arrDots == null)
                return null;

            List<Dots> lstDotsOut = new List<Dots>();

            Dots dotsLeft = null;
            Dots3D dotsRight = null;
            //逐多边形相交 并基于记录的相等段 生成目标点集

            for (int i = 0; i < lstDotL.Count; i++)
            {
                dotsLeft = lstDotL[i];
                int iLeftCount = dotsLeft.Count;
                for (int j = 0; j < arrDots.Length; j++)
                {
                    dotsRight = arrDots[j];
                    int iRightCount = dotsRight.Count;
                    List<int> mvLeftMark = new List<int>();//当前多边形标记连续存储
                    List<List<int>> mvSegMarkMark = new List<List<int>>();//标记组标记组存储
                    List<int> mvTempMark = new List<int>();//标记中间态标记存储
                    bool bOnlyOne = false;
                    bool bHaveStart = false;
                    for (int m = 0; m < iLeftCount; m++)//逐标记
                    {
                        mvLeftMark.Add(m);
                        bOnlyOne = false;
                        for (int n = 0; n < iRightCount; n++)
                        {
                            if (dotsLeft.GetItem(m).X == dotsRight.GetItem(n).X && dotsLeft.GetItem(m).Y == dotsRight.GetItem(n).Y)
                            {
                                bOnlyOne = true;
                                break;
                            }
                        }
                        if (bOnlyOne && !bHaveStart)//里面
                        {
                            bHaveStart = true;
                            mvTempMark.Add(m);
                        }
                        else if (bOnlyOne && bHaveStart)//重合中
                        {
                            mvTempMark.Add(m);
                            if (m == iLeftCount - 1)
                            {
                                bHaveStart = false;
                                List<int> mvTemp = new List<int>();
                                for (int i_t = 0; i_t < mvTempMark.Count; i_t++)
                                {
                                    mvTemp.Add(mvTempMark[i_t]);
                                }
                                mvSegMarkMark.Add(mvTemp);
                                mvTempMark.Clear();
                            }
                        }
                        else if (!bOnlyOne && bHaveStart)//外面
                        {
                            bHaveStart = false;
                            List<int> mvTemp = new List<int>();
                            for (int i_t = 0; i_t < mvTempMark.Count; i_t++)
                            {
                                mvTemp.Add(mvTempMark[i_t]);
                            }
                            mvSegMarkMark.Add(mvTemp);
                            mvTempMark.Clear();
                        }

                    }
                    if (mvSegMarkMark.Count <= 0) continue;
                    //当前多边形，基于每段相等标记组生成一个 重合线段
                    for (int k = 0; k < mvSegMarkMark.Count; k++)
                    {
                        int mvCount = mvSegMarkMark[k].Count;
                        if (mvCount <= 0)
                        {
                            continue;
                        }
                        else
                        {
                            //判断当前序列所属的多边形
                            //再取左边多布局中的站点集合  多边形首尾相连
                            //将左侧标记加入 先遍历左侧标记
                            List<int> mvTemp = new List<int>();
                            for (int left = 0; left < mvLeftMark.Count; left++)
                            {
                                mvTemp.Add(mvLeftMark[left]);
                            }
                            for (int ms = 0; ms < mvCount; ms++)
                            {
                                mvTemp.Add(ms);
                            }
                            Dots dotsOut = new Dots();
                            bool bFind = true;
                            for (int m = 0; m < mvCount + iLeftCount; m++)
                            {
                                bFind = true;
                                if (m == iLeftCount) break;
                                for (int n = 0; n < mvCount; n++)
                                {
                                    int mark = mvTemp[m + n];
                                    if (!mvSegMarkMark[k].Contains(mark))
                                    {
                                        bFind = false;
                                        break;
                                    }
                                }

                                if (bFind)
                                {
                                    for (int n = 0; n < mvCount; n++)
                                    {
                                        int mark = mvTemp[m + n];
                                        dotsOut.Append(dotsLeft.GetItem(mark));
                                    }
                                    if (dotsOut.Count > 0)
                                    {
                                        lstDotsOut.Add(dotsOut);//查到一次退出 入一个序列集
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return lstDotsOut;
        }
        /// <summary>
        /// 将给定点数据去重
        /// </summary>
        /// <param name="dots"></param>
        /// <returns></returns>
        public static Dots DeleSamePnt(Dots dots)
        {
            // Keeps the first occurrence of each exact X/Y pair in original order; for example, A,
            // B, C, A becomes A, B, C. The cost grows with the square of the point count. Null
            // input gives null. Callers skip results with fewer than two points and then read the
            // first, second, second-to-last and last points as directions.
            if (dots == null)
            {
                return null;
            }
            Dots dotsOut = new Dots();
            int count = dots.Count;
            bool bFind = false;
            for (int i = 0; i < count; i++)
            {
                bFind = false;
                Dot dotTemp = dots.GetItem(i);
                int count_s = dotsOut.Count;
                for (int j = 0; j < count_s; j++)
                {
                    Dot dotSame = dotsOut.GetItem(j);
                    if (dotTemp.X == dotSame.X && dotTemp.Y == dotSame.Y)
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                    dotsOut.Append(dotTemp);
            }
            return dotsOut;
        }
        /// <summary> 判断拓展线段是否在狭缝区中
        /// 若为真则允许生成分割拓展线段
        /// 若为假则正常拓展线段，分割重温 防止生成拓展线段后还有悬挂线段
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="dotStart"></param>
        /// <param name="dotEnd"></param>
        /// <param name="nNum"></param>
        /// <returns></returns>
        public static bool IsLinInPolygon(GeoPolygon polygon, Dot dotStart, Dot dotEnd, int nNum)
        {
            // Tests whether segment dotStart–dotEnd stays inside the polygon by probing nNum
            // evenly spaced interior points, with the endpoints themselves excluded. Each probe is
            // tested twice, shifted by −0.001 and by +0.001 in both X and Y, and both copies must
            // be contained. Example: nNum 10 puts probes at 1/11 … 10/11 of the segment. Null
            // arguments or nNum 0 return true.
            if (polygon == null || dotStart == null || dotEnd == null)
            {
                return true;
            }
            // The diagonal shift keeps probes off the boundary when the segment runs along an
            // edge; such a segment fails if either shifted copy falls outside.
            double dTol = 0.001;

            List<Dot> lstDots = new List<Dot>();
            double dX = (dotEnd.X - dotStart.X) / (nNum + 1);
            double dY = (dotEnd.Y - dotStart.Y) / (nNum + 1);
            GeoPoint geoPnt = null;
            GeoPoint geoPnt1 = null;
            Dot3D dotTemp = new Dot3D();
            Dot3D dotTemp1 = new Dot3D();
            // Returns false at the first probe outside, so the cost depends on where the segment
            // leaves the polygon.
            for (int i = 1; i <= nNum; i++)
            {
                dotTemp.X = dotStart.X + dX * i - dTol;
                dotTemp.Y = dotStart.Y + dY * i - dTol;
                dotTemp1.X = dotStart.X + dX * i + dTol;
                dotTemp1.Y = dotStart.Y + dY * i + dTol;
                geoPnt = new GeoPoint(dotTemp);
                geoPnt1 = new GeoPoint(dotTemp1);
                bool bIn = polygon.Contains(geoPnt);
                bool bIn1 = polygon.Contains(geoPnt1);
                if (!bIn || !bIn1)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 生成分割线
        /// </summary>
        /// <param name="sfclsSrc"></param>
        /// <param name="sfclsXcReg"></param>
        /// <returns></returns>
        public static bool CreateSplitLin(SFeatureCls sfclsSrc, SFeatureCls sfclsXcReg, SplitPara splitPara, ref SFeatureCls sfclsSplitLin)
        {
            // For every polygon in sfclsXcReg, writes its outline to sfclsSplitLin and adds cut
            // segments at vertices where exactly two sfclsSrc features meet. At each such vertex
            // the boundary the two features share is extended into the slit. The cut ends at the
            // first boundary crossing or, failing that, at the nearest perpendicular foot. A cut
            // is kept only if it stays inside the polygon and, when m_bLenBs is set, is shorter
            // than m_dLenBs times a width estimate. Returns false only for null arguments.
            if (sfclsSrc == null || sfclsXcReg == null || sfclsSplitLin == null || splitPara == null)
                return false;
            QueryDef querydef = new QueryDef();
            querydef.CursorType = SetCursorType.SetCursorForwardBrowse | SetCursorType.SetCursorQueryAll;
            RecordSet recordsetXc = sfclsXcReg.Select(querydef);
            if (recordsetXc == null)
            {
            }
            else
            {
                long lID = 0;
                double dLen = 0;
                GeoPolygon geoPolygon = null;
                Dot dotRight = new Dot();
                List<CutPoint> lstCutPnt = new List<CutPoint>();
                Bridador.BaseOper.DebugTool.yDebugStr(string.Format("狭缝区个数:{0}", sfclsXcReg.Count));
                int k = 0;
                // Every append in the loop below belongs to one batch, which closes after the last
                // slit polygon.
                sfclsSplitLin.BeginBatch(BatchType.BatchAppend);
                for (bool mv = recordsetXc.MoveFirst(); mv && !recordsetXc.IsBOF && !recordsetXc.IsEOF; mv = recordsetXc.MoveNext())
                {
                    k++;
                    Bridador.BaseOper.DebugTool.yDebugStr(string.Format("正在分割第{0}个狭缝区", k));
                    // Cut points are gathered per slit polygon, so the list is emptied at the
                    // start of each one.
                    lstCutPnt.Clear();
                    geoPolygon = null;
                    lID = recordsetXc.CurrentID;
                    IGeometry geo = recordsetXc.Geometry;
                    Rect rt = geo.CalRect();
                    // dR is the diagonal of the bounding rectangle, long enough for an extension
                    // from a boundary vertex to reach across the polygon's whole extent. Example:
                    // a 100 × 2 rectangle gives dR ≈ 100.02.
                    double dR = Math.Sqrt(Math.Pow(rt.XMax - rt.XMin, 2) + Math.Pow(rt.YMax - rt.YMin, 2));
                    // Rings of every source feature that intersects this slit, meaning its
                    // neighbours. Their shared vertices decide where cuts start.
                    Dictionary<long, List<Dots>> dicDot = GetPolygonDots(geo, sfclsSrc, "");//
                    if (geo is GeoPolygon)//多边形
                    {
                        geoPolygon = geo as GeoPolygon;
                        // Width estimate 2·area/perimeter. Example: 100 × 2 gives 400/204 ≈ 1.96,
                        // close to the strip's width. With m_dLenBs 2.5, as XcRegSplit sets it, a
                        // cut must be shorter than about 4.9. dLen keeps its previous value when
                        // m_bLenBs is false, but it is only read when the flag is true.
                        if (splitPara.m_bLenBs)
                        {
                            double dArea = geoPolygon.CalArea();
                            double dLens = geoPolygon.CalPerimeter();
                            dLen = 2 * dArea / dLens;
                        }

                        {
                            // The outline is written for every polygon slit, even one that gets no
                            // cut, so LinToReg always has the closed boundary to build regions
                            // from.
                            AppendLins(sfclsSplitLin, geoPolygon, null, null);
                        }

                        Dots3D[] dot1 = geoPolygon.Dots;
                        for (int i = 0; i < dot1.Length; i++)//多边形 点序列
                        {
                            Dots3D dot2 = dot1[i];
                            // j stops before the last point, which in a closed ring repeats the
                            // first, so that vertex is tested once.
                            for (int j = 0; j < dot2.Count - 1; j++)//拼点个数
                            {
                                Dot3D dot3 = dot2.GetItem(j);
                                dotRight.X = dot3.X;
                                dotRight.Y = dot3.Y;
                                List<long> lstFindID = GetThreeFork(dotRight, dicDot);
                                // Only vertices touched by exactly two neighbours become cut
                                // points. Their IDs, ordered as dicDot enumerates them, become
                                // lLeft and lRight.
                                if (lstFindID != null && lstFindID.Count == 2)
                                {
                                    CutPoint cp = new CutPoint();
                                    cp.dx = dotRight.X;
                                    cp.dy = dotRight.Y;
                                    cp.lLeft = lstFindID[0];
                                    cp.lRight = lstFindID[1];
                                    if (!IsExistCutPnt(cp, lstCutPnt))
                                    {
                                        lstCutPnt.Add(cp);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        continue;
                    }

                    if (lstCutPnt.Count > 0)
                    {
                        for (int i = 0; i < lstCutPnt.Count; i++)
                        {
                            long lLeft = lstCutPnt[i].lLeft;
                            long lRight = lstCutPnt[i].lRight;
                            // Boundary runs shared by the two neighbours. A run that starts or
                            // ends at the cut point gives the direction to extend.
                            List<Dots> lstDots = GetSameDot(dicDot, lLeft, lRight);
                            if (lstDots == null)
                                continue;
                            for (int j = 0; j < lstDots.Count; j++)
                            {

                                Dots dts = DeleSamePnt(lstDots[j]);
                                int nCount = dts.Count;
                                // A run with a single distinct point has no direction to extend
                                // along.
                                if (nCount <= 1) continue;

                                else
                                {
                                    // The cut point is the run's first point, so the extension
                                    // runs from the second point through the cut point, away from
                                    // the shared boundary and into the slit.
                                    if (lstCutPnt[i].dx == dts.GetItem(0).X && lstCutPnt[i].dy == dts.GetItem(0).Y)
                                    {
                                        Dot dotExt = new Dot(lstCutPnt[i].dx, lstCutPnt[i].dy);
                                        ///根据左侧或者右侧(一点相同的区域判断) 前一点到当前点，参数延伸线
                                        Dot dotEndPnt = CalDotsExtLine(dts.GetItem(1), dotExt, dR);
                                        #region 优先判断是否将生成的拓展线完全重合分割

                                        Dot dotInInt = null;
                                        // First attempt: the cut ends at the nearest boundary
                                        // crossing along the extension. It is snapped to a vertex
                                        // within m_dR when the straight line to that vertex is
                                        // clear.
                                        if (FindFirstIntDot_Line_Reg(dotExt, dotEndPnt, geo as GeoPolygon, splitPara.m_dR, ref dotInInt))//找到首先相交点)
                                        {

                                            // Ten probe pairs along the candidate cut must all lie
                                            // inside the slit polygon; a cut leaving it is
                                            // dropped.
                                            if (IsLinInPolygon(geoPolygon, dotExt, dotInInt, 10))
                                            {
                                                Dots dotsR = new Dots();
                                                dotsR.Append(dotExt);
                                                dotsR.Append(dotInInt);
                                                if (splitPara.m_bLenBs)
                                                {
                                                    double dTemp = Math.Sqrt(Math.Pow(dotExt.X - dotInInt.X, 2) + Math.Pow(dotExt.Y - dotInInt.Y, 2));
                                                    // A cut at or above the length limit is not written,
                                                    // and control falls through to the perpendicular
                                                    // attempt.
                                                    if (dTemp < splitPara.m_dLenBs * dLen)
                                                    {
                                                        GeoVarLine geoLinTemp = new GeoVarLine(dotsR);
                                                        sfclsSplitLin.Append(geoLinTemp);
                                                        // break leaves the loop over this cut point's runs,
                                                        // so each cut point yields at most one segment and
                                                        // the fallback below is skipped.
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    GeoVarLine geoLinTemp = new GeoVarLine(dotsR);
                                                    sfclsSplitLin.Append(geoLinTemp);
                                                    break;
                                                }
                                            }

                                        }
                                        #endregion 优先判断是否将生成的拓展线完全重合分割

                                        #region 重合无效，垂足距离满足要求分割判断
                                        Dot dotArcInt = null;
                                        // A radius of 99999 leaves the foot limited mainly by the
                                        // 0.0001 lower bound and by the inside and length checks.
                                        double dRadius = 99999;
                                        // Fallback: the cut runs from the cut point to the nearest
                                        // perpendicular foot on any edge, again with optional
                                        // snapping to a vertex within m_dR.
                                        if (FindRegArcVertPnt(geo as GeoPolygon, dRadius, splitPara.m_dR, dotExt, ref dotArcInt))//取分割线弧段距离最近的点
                                        {

                                            if (IsLinInPolygon(geoPolygon, dotExt, dotArcInt, 10))
                                            {
                                                Dots dotsTemp = new Dots();
                                                dotsTemp.Append(dotExt);
                                                dotsTemp.Append(dotArcInt);
                                                if (splitPara.m_bLenBs)
                                                {
                                                    var dTemp = Math.Sqrt(Math.Pow(dotExt.X - dotArcInt.X, 2) + Math.Pow(dotExt.Y - dotArcInt.Y, 2));
                                                    if (dTemp < splitPara.m_dLenBs * dLen)
                                                    {

                                                        GeoVarLine geoLinTemp = new GeoVarLine(dotsTemp);
                                                        sfclsSplitLin.Append(geoLinTemp);
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    GeoVarLine geoLinTemp = new GeoVarLine(dotsTemp);
                                                    sfclsSplitLin.Append(geoLinTemp);
                                                    break;
                                                }

                                            }

                                        }

                                        #endregion 重合无效，垂足距离满足要求分割判断
                                    }
                                    else if (lstCutPnt[i].dx == dts.GetItem(nCount - 1).X && lstCutPnt[i].dy == dts.GetItem(nCount - 1).Y)
                                    {
                                        // Mirror case: the cut point is the run's last point, so
                                        // the extension runs from the second-to-last point through
                                        // it.
                                        Dot dotExt = new Dot(lstCutPnt[i].dx, lstCutPnt[i].dy);
                                        ///根据左侧或者右侧(一点相同的区域判断) 前一点到当前点，参数延伸线
                                        Dot dotEndPnt = CalDotsExtLine(dts.GetItem(nCount - 2), dotExt, dR);
                                        #region 优先判断是否将生成的拓展线完全重合分割

                                        Dot dotInInt = null;
                                        if (FindFirstIntDot_Line_Reg(dotExt, dotEndPnt, geo as GeoPolygon, splitPara.m_dR, ref dotInInt))//找到首先相交点)
                                        {

                                            if (IsLinInPolygon(geoPolygon, dotExt, dotInInt, 10))
                                            {
                                                Dots dotsR = new Dots();
                                                dotsR.Append(dotExt);
                                                dotsR.Append(dotInInt);
                                                if (splitPara.m_bLenBs)
                                                {
                                                    var dTemp = Math.Sqrt(Math.Pow(dotExt.X - dotInInt.X, 2) + Math.Pow(dotExt.Y - dotInInt.Y, 2));
                                                    if (dTemp < splitPara.m_dLenBs * dLen)
                                                    {
                                                        GeoVarLine geoLinTemp = new GeoVarLine(dotsR);
                                                        sfclsSplitLin.Append(geoLinTemp);
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    GeoVarLine geoLinTemp = new GeoVarLine(dotsR);
                                                    sfclsSplitLin.Append(geoLinTemp);
                                                    break;
                                                }
                                            }

                                        }
                                        #endregion 优先判断是否将生成的拓展线完全重合分割

                                        #region 重合无效，垂足距离满足要求分割判断
                                        Dot dotArcInt = null;
                                        double dRadius = 99999;
                                        if (FindRegArcVertPnt(geo as GeoPolygon, dRadius, splitPara.m_dR, dotExt, ref dotArcInt))//取分割线弧段距离最近的点
                                        {

                                            if (IsLinInPolygon(geoPolygon, dotExt, dotArcInt, 10))
                                            {
                                                Dots dotsTemp = new Dots();
                                                dotsTemp.Append(dotExt);
                                                dotsTemp.Append(dotArcInt);
                                                if (splitPara.m_bLenBs)
                                                {
                                                    var dTemp = Math.Sqrt(Math.Pow(dotExt.X - dotArcInt.X, 2) + Math.Pow(dotExt.Y - dotArcInt.Y, 2));
                                                    if (dTemp < splitPara.m_dLenBs * dLen)
                                                    {

                                                        GeoVarLine geoLinTemp = new GeoVarLine(dotsTemp);
                                                        sfclsSplitLin.Append(geoLinTemp);
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    GeoVarLine geoLinTemp = new GeoVarLine(dotsTemp);
                                                    sfclsSplitLin.Append(geoLinTemp);
                                                    break;
                                                }
                                            }

                                        }

                                        #endregion 重合无效，垂足距离满足要求分割判断
                                    }
                                    else
                                    {
                                        // A run that has the cut point at neither end gives no
                                        // direction and is skipped.
                                        continue;
                                    }
                                }
                            }
                        }
                    }

                }
                // The batch is closed only after every slit polygon has been processed.
                sfclsSplitLin.EndBatch();
                recordsetXc.Dispose();
            }
            querydef.Dispose();
            return true;
        }
        /// <summary> 在地类图斑中 去掉拆分出来的图斑 记录已拆分ID
        /// 生成狭缝区 将该狭缝区继续拆分 恢复
        /// 
        /// </summary>
        /// <param name="sfclsSrc"></param>
        /// <param name="sfclsXcReg"></param>
        /// <param name="sfclsOut"></param>
        /// <returns></returns>
        public static bool DeleteReg(SFeatureCls sfclsSrc, SFeatureCls sfclsXcReg, ref SFeatureCls sfclsOut)
        {

            // Overlays sfclsSrc with sfclsXcReg by complex intersection into sfclsOut. It then
            // deletes from sfclsXcReg every slit ID read from GIS_FID_Class2 on an overlay result
            // whose two class fields both parse to ≥ 0. sfclsOut keeps the full overlay result.
            // Returns false only for null arguments.
            if (sfclsXcReg == null || sfclsSrc == null || sfclsOut == null)
                return false;
            SPOverlayOption option = new SPOverlayOption();
            option.OverlayType = OverlayType.OverlayComplexIntersection;
            // OverlayAttOptMost and OverlayInfoOptMost are the attribute and info options passed
            // to the overlay, and 0.0001 is its tolerance, the same as in the union methods.
            option.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.OverlayAttOptMost;
            option.InfoOptType = OverlayInfoOptType.OverlayInfoOptMost;
            SpatialAnalysis spatailAnlaysis = new SpatialAnalysis();
            spatailAnlaysis.ShowBar = false;
            spatailAnlaysis.Tolerance = 0.0001;
            spatailAnlaysis.SP_OverLay(sfclsSrc, sfclsXcReg, sfclsOut, option);
            QueryDef querydef = new QueryDef();
            querydef.CursorType = SetCursorType.SetCursorForwardBrowse | SetCursorType.SetCursorForwardGroupEdit;
            RecordSet recordsetXB = sfclsOut.Select(querydef);
            if (recordsetXB == null)
            {
            }
            else
            {
                // The two ID fields are read from the overlay output. If either is missing,
                // nothing is deleted and true is still returned.
                int fieldClsID1 = BaseFldOper.bridadorGetFieldNo(sfclsOut.Fields,
                    "GIS_FID_Class1", false);
                int fieldClsID2 = BaseFldOper.bridadorGetFieldNo(sfclsOut.Fields,
                    "GIS_FID_Class2", false);
                if (fieldClsID1 >= 0 && fieldClsID2 >= 0)
                {
                    long lID = 0;
                    Record rcd = null;
                    long lClsIDByTemp = 0;
                    long lClsIDByXc = 0;
                    List<long> lstTemp = new List<long>();
                    for (bool mv = recordsetXB.MoveFirst(); mv && !recordsetXB.IsBOF && !recordsetXB.IsEOF; mv = recordsetXB.MoveNext())
                    {

                        lID = recordsetXB.CurrentID;
                        rcd = recordsetXB.Att;
                        string strIDByTemp = rcd.GetFldToStr(fieldClsID1);
                        string strIDByXc = rcd.GetFldToStr(fieldClsID2);
                        // The TryParse results are not checked, so the ≥ 0 test sees whatever
                        // value each call leaves.
                        long.TryParse(strIDByTemp, out lClsIDByTemp);
                        long.TryParse(strIDByXc, out lClsIDByXc);
                        if (lClsIDByTemp >= 0 && lClsIDByXc >= 0)//叠加后相交 地类图斑编号大于等于0 且相交的狭缝区的固定OID >= 0
                        {
                            // Each slit ID is collected once, however many overlay pieces refer to
                            // it.
                            if (!lstTemp.Contains(lClsIDByXc))
                            {
                                lstTemp.Add(lClsIDByXc);
                            }
                        }
                    }
                    // Deletes run only after the cursor walk has ended, each ID once.
                    for (int i = 0; i < lstTemp.Count; i++)
                    {
                        sfclsXcReg.Delete(lstTemp[i]);
                    }
                }

            }

            option.Dispose();
            spatailAnlaysis.Dispose();
            querydef.Dispose();
            return true;
        }
        #endregion
        #region 狭缝区合并
        /// <summary> 生成合并区 线->分割线->面
        /// 
        /// </summary>
        /// <param name="sfclsLin"></param>
        /// <param name="sfclsReg"></param>
        /// <returns></returns>
        public static bool LinToReg(SFeatureCls sfclsLin, ref SFeatureCls sfclsReg)
        {
            // Cleans the line layer with AutoClipArc at tolerance 0.000001 and builds regions from
            // the arcs into sfclsReg through a topology class at tolerance 0.0001. It then sets
            // FillClr to 6 on every region. Returns false for null arguments or when AutoClipArc
            // fails, and true otherwise.
            if (sfclsLin == null || sfclsReg == null)
                return false;
            if (SurveyTopoOper.AutoClipArc(sfclsLin, 0.000001))//单线化
            {
                // The topology extent is sfclsReg's range when it has one, otherwise the line
                // layer's range.
                Rect sRect = null;
                if (sfclsReg.Range != null)
                    sRect = sfclsReg.Range;
                else
                    sRect = sfclsLin.Range;
                TopoSFCls regToptoCls = new TopoSFCls(sfclsReg, sRect);
                regToptoCls.SetTolerace(0.0001);
                bool bLinToReg = regToptoCls.LinArc2Reg(sfclsLin);
                // The topology class is closed and disposed before sfclsReg is selected, so the
                // query sees the finished regions.
                regToptoCls.Close();
                regToptoCls.Dispose();
                QueryDef querySrc = new QueryDef();
                querySrc.CursorType = SetCursorType.SetCursorForwardBrowse | SetCursorType.SetCursorForwardGroupEdit;

                RecordSet recordset = sfclsReg.Select(querySrc);
                // A failed select still returns true: the regions exist but keep their original
                // FillClr.
                if (recordset == null)
                    return true;
                // IDs are gathered before the batch update, using the same pattern as the
                // expression overload of GetXcReg.
                List<long> lstOid = new List<long>();
                for (bool mv = recordset.MoveFirst(); mv && !recordset.IsBOF && !recordset.IsEOF; mv = recordset.MoveNext())
                {
                    lstOid.Add(recordset.CurrentID);
                }
                recordset.Dispose();
                sfclsReg.BeginBatch(BatchType.BatchUpdate);
                int iLen = lstOid.Count;
                RegInfo regInfo = new RegInfo();
                regInfo.FillClr = 6;
                for (int i = 0; i < iLen; i++)
                {

                    sfclsReg.UpdateInfo(lstOid[i], regInfo);
                }
                sfclsReg.EndBatch();
                querySrc.Dispose();
            }

            else
                return false;
            return true;
        }

        /// <summary>
        /// 获取给定点序列A的同一多边形中的指定点左右点
        /// </summary>
        /// <param name="arrDots3D">点序列</param>
        /// <param name="dotsSame">拆分点序列</param>
        /// <param name="dot">拆分点(补点)</param>
        /// <param name="dotOut">返回与拆分点非重合点</param>
        /// <returns></returns>

        public static bool GetLeftRightDot(Dots3D[] arrDots3D, Dots dotsSame, Dot dot, ref Dot dotOut)
        {
            // Looks for the first ring with at least four points in which dot has a differing
            // point on each side. dot2 is the first point after dot's first occurrence that
            // differs from dot, and dot1 is the first point before dot's last occurrence that
            // differs from it. Neighbours lying on dotsSame are dropped, and the one left goes to
            // dotOut; if both are left, dot2 wins. Returns true whenever both neighbours were
            // found, even if both lay on dotsSame and dotOut was left unchanged.
            if (arrDots3D == null || dotsSame == null || dot == null)
            {
                return false;
            }
            int fCount = arrDots3D.Length;
            if (fCount <= 0)
                return false;
            Dot3D dot1 = null, dot2 = null;
            for (int i = 0; i < fCount; i++)
            {
                Dots3D dot3D = arrDots3D[i];
                if (dot3D == null)
                {
                    continue;
                }
                dot1 = null;
                dot2 = null;
                int count = dot3D.Count;
                // A closed ring needs at least four points, a triangle plus its repeated start, so
                // shorter sequences are skipped.
                if (count < 4)
                    continue;
                for (int j = 0; j < count; j++)
                {
                    Dot3D dot3Dt = dot3D.GetItem(j);
                    if (dot3Dt.X == dot.X && dot3Dt.Y == dot.Y)
                    {
                        for (int k = j + 1; k < count; k++)
                        {
                            Dot3D dot3Dd = dot3D.GetItem(k);

                            // Repeated copies of dot are stepped over, so a duplicated vertex
                            // never becomes its own neighbour.
                            if (dot3Dd.X == dot.X && dot3Dd.Y == dot.Y)
                                continue;
                            else
                            {
                                dot2 = dot3Dd;
                                break;
                            }

                        }
                    }
                    if (dot2 != null)
                    {
                        break;
                    }
                }
                // Backward scan. Example: ring A,B,C,D,A with dot A: the forward scan finds A at
                // index 0 and gives dot2 = B; this scan finds A at index 4 and gives dot1 = D.
                // Together they are the two neighbours around the closed ring.
                for (int j = count - 1; j >= 0; j--)
                {
                    Dot3D dot3Dt = dot3D.GetItem(j);
                    if (dot3Dt.X == dot.X && dot3Dt.Y == dot.Y)
                    {
                        for (int k = j - 1; k >= 0; k--)
                        {
                            Dot3D dot3Dd = dot3D.GetItem(k);

                            if (dot3Dd.X == dot.X && dot3Dd.Y == dot.Y)
                                continue;
                            else
                            {
                                dot1 = dot3Dd;
                                break;
                            }

                        }
                    }
                    if (dot1 != null)
                    {
                        break;
                    }
                }

                // A ring lacking either neighbour is skipped and the next ring tried; both are
                // reset at the top of each ring.
                if (dot1 == null || dot2 == null)
                {
                    continue;
                }
                else
                {
                    break;
                }
            }

            if (dot1 == null || dot2 == null)
            {
                return false;
            }
            else
            {
                // The neighbour lying on the shared run follows the shared boundary; dropping it
                // leaves the neighbour that leads away, whose direction CreateUnionReg measures.
                int nCount = dotsSame.Count;
                for (int i = 0; i < nCount; i++)
                {

                    Dot dotTemp = dotsSame.GetItem(i);
                    if (dot1 != null)
                    {
                        if (dot1.X == dotTemp.X && dot1.Y == dotTemp.Y)
                        {
                            dot1 = null;
                        }
                    }
                    if (dot2 != null)
                    {
                        if (dot2.X == dotTemp.X && dot2.Y == dotTemp.Y)
                        {
                            dot2 = null;
                        }
                    }

                }
                if (dot1 != null)
                    dotOut = new Dot(dot1.X, dot1.Y);
                if (dot2 != null)
                    dotOut = new Dot(dot2.X, dot2.Y);
                return true;
            }

        }
        /// <summary>
        /// 获取给定点序列的同一多边形中的指定点左右点
        /// </summary>
        /// <param name="arrDots">点序列</param>
        /// <param name="dotsSame">拆分点序列</param>
        /// <param name="dot">拆分点(补点)</param>
        /// <param name="dotOut">返回与拆分点非重合点</param>
        /// <returns></returns>
        public static bool GetLeftRightDot(List<Dots> arrDots, Dots dotsSame, Dot dot, ref Dot dotOut)
        {
            // Same search as the Dots3D[] overload, over 2D rings. CreateUnionReg uses this one
            // for neighbour rings and the Dots3D[] one for the slit piece.
            if (arrDots == null || dotsSame == null || dot == null)
            {
                return false;
            }
            int fCount = arrDots.Count;
            if (fCount <= 0)
                return false;
            Dot dot1 = null, dot2 = null;
            for (int i = 0; i < fCount; i++)
            {
                Dots dot3D = arrDots[i];
                if (dot3D == null)
                {
                    continue;
                }
                dot1 = null;
                dot2 = null;
                int count = dot3D.Count;
                if (count < 4)
                    continue;
                for (int j = 0; j < count; j++)
                {
                    Dot dot3Dt = dot3D.GetItem(j);
                    if (dot3Dt.X == dot.X && dot3Dt.Y == dot.Y)
                    {
                        for (int k = j + 1; k < count; k++)
                        {
                            Dot dot3Dd = dot3D.GetItem(k);

                            if (dot3Dd.X == dot.X && dot3Dd.Y == dot.Y)
                                continue;
                            else
                            {
                                dot2 = dot3Dd;
                                break;
                            }

                        }
                    }
                    if (dot2 != null)
                    {
                        break;
                    }
                }
                for (int j = count - 1; j >= 0; j--)
                {
                    Dot dot3Dt = dot3D.GetItem(j);
                    if (dot3Dt.X == dot.X && dot3Dt.Y == dot.Y)
                    {
                        for (int k = j - 1; k >= 0; k--)
                        {
                            Dot dot3Dd = dot3D.GetItem(k);

                            if (dot3Dd.X == dot.X && dot3Dd.Y == dot.Y)
                                continue;
                            else
                            {
                                dot1 = dot3Dd;
                                break;
                            }
                        }
                    }
                    if (dot1 != null)
                    {
                        break;
                    }
                }

                if (dot1 == null || dot2 == null)
                {
                    continue;
                }
                else
                {
                    break;
                }
            }

            if (dot1 == null || dot2 == null)
            {
                return false;
            }
            else
            {
                int nCount = dotsSame.Count;
                //与拆分点序列重合的点置为空
                for (int i = 0; i < nCount; i++)
                {

                    Dot dotTemp = dotsSame.GetItem(i);
                    if (dot1 != null)
                    {
                        if (dot1.X == dotTemp.X && dot1.Y == dotTemp.Y)
                        {
                            dot1 = null;
                        }
                    }
                    if (dot2 != null)
                    {
                        if (dot2.X == dotTemp.X && dot2.Y == dotTemp.Y)
                        {
                            dot2 = null;
                        }
                    }
                }
                if (dot1 != null)
                    dotOut = new Dot(dot1.X, dot1.Y);
                if (dot2 != null)
                    dotOut = new Dot(dot2.X, dot2.Y);
                return true;
            }

        }
        #region 狭缝区合并方法1 两点最长距离合并
        /// <summary>
        /// 叠加狭缝区至地类层 并按夹角合并至相邻图斑
        /// </summary>
        /// <param name="sfclsSrc"></param>
        /// <param name="sfclsXcReg"></param>
        /// <param name="sfclsResult"></param>
        /// <param name="bUnion"></param>
        /// <returns></returns>
        public static bool CreateUnionReg(SFeatureCls sfclsSrc, SFeatureCls sfclsXcReg, UnionPara unionPara, ref SFeatureCls sfclsResult, bool bUnion = true)
        {
            // Union-overlays sfclsSrc and sfclsXcReg into sfclsResult; with bUnion false it stops
            // there. Otherwise every piece with GIS_FID_Class2 > 0 goes to the neighbour whose
            // smallest boundary angle with it is largest and above m_LimitAngle. Neighbours must
            // have GIS_FID_Class1 > 0 and pass the code filter. Each chosen neighbour is merged
            // with its pieces, and the merged results get FillClr 10. unionPara must be non-null
            // when bUnion is true.
            if (sfclsSrc == null || sfclsXcReg == null || sfclsResult == null)
            {
                return false;
            }
            SPOverlayOption option = new SPOverlayOption();
            option.OverlayType = OverlayType.OverlayUnion;
            option.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.OverlayAttOptMost;
            option.InfoOptType = OverlayInfoOptType.OverlayInfoOptMost;
            SpatialAnalysis spatailAnlaysis = new SpatialAnalysis();
            spatailAnlaysis.ShowBar = false;
            spatailAnlaysis.Tolerance = 0.0001;

            spatailAnlaysis.SP_OverLay(sfclsSrc, sfclsXcReg, sfclsResult, option);
            // Overlay-only mode returns before any query or merge.
            if (!bUnion)//仅叠加 不合并
            {
                return true;
            }
            QueryDef querydef = new QueryDef();
            querydef.CursorType = SetCursorType.SetCursorForwardBrowse | SetCursorType.SetCursorQueryAll;
            // Pieces carrying a positive ID from the second input are treated as slit pieces to be
            // absorbed.
            querydef.Filter = " GIS_FID_Class2 >0 ";
            RecordSet recordsetXB = sfclsResult.Select(querydef);
            if (recordsetXB == null)
            {
            }
            else
            {

                long lID = 0;
                GeoPolygon geoPolygon = null;
                // dicAngleHave maps neighbour ID to its smallest angle for the current slit piece
                // and is cleared per piece. lstUnionHave maps neighbour ID to the pieces merging
                // into it and lasts for the whole walk.
                Dictionary<long, double> dicAngleHave = new Dictionary<long, double>();
                Dictionary<long, List<long>> lstUnionHave = new Dictionary<long, List<long>>();
                string strFilter = GetCanUnionbyDlbmFilter(unionPara.m_strFldName);
                if (!string.IsNullOrWhiteSpace(strFilter))
                {
                    strFilter = " GIS_FID_Class1 >0  and" + strFilter;
                }
                else
                {
                    strFilter = " GIS_FID_Class1 >0  ";
                }
                for (bool mv = recordsetXB.MoveFirst(); mv && !recordsetXB.IsBOF && !recordsetXB.IsEOF; mv = recordsetXB.MoveNext())
                {
                    dicAngleHave.Clear();
                    lID = recordsetXB.CurrentID;
                    IGeometry geo = recordsetXB.Geometry;
                    if (geo is GeoPolygon)
                    {
                        // Neighbours are searched in sfclsResult itself, so the slit piece and its
                        // candidates come from the same overlay output and share exact vertex
                        // coordinates.
                        Dictionary<long, List<Dots>> dicDot = GetPolygonDots(geo, sfclsResult, strFilter);
                        geoPolygon = geo as GeoPolygon;
                        Dots3D[] dot3D = geoPolygon.Dots;
                        foreach (var kvTemp in dicDot)
                        {
                            List<Dots> lstDotsTemp = null;
                            lstDotsTemp = GetSameDot(kvTemp.Value, dot3D);
                            if (lstDotsTemp == null) continue;
                            for (int j = 0; j < lstDotsTemp.Count; j++)
                            {
                                Dots dts = DeleSamePnt(lstDotsTemp[j]);
                                int nCount = dts.Count;
                                if (nCount <= 1) continue;
                                Dot dotLeft = null, dotRight = null;

                                // At the run's first point, dotLeft is the neighbour's point
                                // leading away from the run and dotRight is the slit piece's.
                                // Their direction difference, wrapped into 0–360 and folded into
                                // 0–180, measures how far the two boundaries diverge there.
                                // Example: directions 90 and 350 give 260, folded to 100.
                                GetLeftRightDot(kvTemp.Value, dts, dts.GetItem(0), ref dotLeft);
                                GetLeftRightDot(dot3D, dts, dts.GetItem(0), ref dotRight);
                                // If either side has no point leading away from the run, the run
                                // gives no angle and is skipped.
                                if (dotLeft == null || dotRight == null) continue;

                                var dotAngle1 = CalcAngle(dts.GetItem(0), dotLeft);
                                var dotAngle2 = CalcAngle(dts.GetItem(0), dotRight);
                                var dR1 = dotAngle2 - dotAngle1;
                                if (dR1 < 0)
                                {
                                    dR1 = 360 + dR1;
                                }
                                var dRa = dR1 > 180 ? 360 - dR1 : dR1;
                                dotLeft = null; dotRight = null;
                                // Same measure at the run's last point, so each shared run is
                                // judged at both ends.
                                GetLeftRightDot(kvTemp.Value, dts, dts.GetItem(nCount - 1), ref dotLeft);
                                GetLeftRightDot(dot3D, dts, dts.GetItem(nCount - 1), ref dotRight);
                                if (dotLeft == null || dotRight == null) continue;

                                dotAngle1 = CalcAngle(dts.GetItem(nCount - 1), dotLeft);
                                dotAngle2 = CalcAngle(dts.GetItem(nCount - 1), dotRight);
                                var dR2 = dotAngle2 - dotAngle1;
                                if (dR2 < 0)
                                {
                                    dR2 = 360 + dR2;
                                }
                                var dRb = dR2 > 180 ? 360 - dR2 : dR2;
                                // The smaller end angle represents this run, and for each
                                // neighbour the smallest over all runs is kept.
                                var dLastMinAngle = dRa > dRb ? dRb : dRa;
                                if (dicAngleHave.ContainsKey(kvTemp.Key))
                                {
                                    if (dicAngleHave[kvTemp.Key] > dLastMinAngle)
                                    {
                                        dicAngleHave[kvTemp.Key] = dLastMinAngle;
                                    }

                                }
                                else
                                {
                                    dicAngleHave.Add(kvTemp.Key, dLastMinAngle);
                                }

                            }
                        }
                    }
                    else
                    {
                        continue;
                    }
                    long lIdMax = 0;
                    double dDotAngle = 0;
                    // Picks the neighbour with the largest kept angle strictly above m_LimitAngle;
                    // on ties the first one wins. If none qualifies, lIdMax stays 0 and the piece
                    // is not merged.
                    foreach (var ple in dicAngleHave)
                    {
                        if (ple.Value > unionPara.m_LimitAngle)
                        {
                            if (ple.Value > dDotAngle)
                            {
                                lIdMax = ple.Key;
                                dDotAngle = ple.Value;
                            }
                        }
                    }
                    // Each slit piece is assigned in one iteration only, so it appears in at most
                    // one neighbour's list.
                    if (lIdMax > 0)
                    {
                        if (lstUnionHave.ContainsKey(lIdMax))
                        {
                            var lstIDSrc = lstUnionHave[lIdMax];
                            if (lstIDSrc != null)
                            {
                                if (!lstIDSrc.Contains(lID))
                                {
                                    lstIDSrc.Add(lID);
                                    lstUnionHave[lIdMax] = lstIDSrc;
                                }
                            }
                        }
                        else
                        {
                            List<long> lTemp = new List<long>();
                            lTemp.Add(lID);
                            lstUnionHave.Add(lIdMax, lTemp);
                        }
                    }
                }
                recordsetXB.Dispose();
                if (lstUnionHave.Count > 0)//对可以拼的目标进行拼接
                {
                    List<long> lstOids = new List<long>();
                    // Each neighbour is merged with all its assigned pieces in one Merge call.
                    // Returned IDs are collected once each for recolouring.
                    SPTopologyEditor spTopologyEditor = new SPTopologyEditor(sfclsResult);
                    spTopologyEditor.Tolerance = 0.0001;
                    ObjectID objID = new ObjectID();
                    ObjectIDs objIDs = new ObjectIDs();
                    ObjectIDs returnIDs = null;
                    foreach (var ple in lstUnionHave)
                    {
                        // The ID list is cleared per group and lists the neighbour first, then its
                        // pieces.
                        objIDs.RemoveAll();
                        objID.Int64Val = ple.Key;
                        objIDs.Append(objID);
                        List<long> lstTemp = ple.Value;
                        if (lstTemp != null)
                        {
                            for (int i = 0; i < lstTemp.Count; i++)
                            {
                                objID.Int64Val = lstTemp[i];
                                objIDs.Append(objID);
                            }
                        }
                        spTopologyEditor.Merge(objIDs, ref returnIDs);
                        if (returnIDs != null)
                        {
                            for (int i = returnIDs.Count, j = 0; j < i; j++)
                            {
                                if (!lstOids.Contains(returnIDs.GetItem(j).Int64Val))
                                {
                                    lstOids.Add(returnIDs.GetItem(j).Int64Val);
                                }
                            }
                        }
                    }
                    spTopologyEditor.Close();
                    spTopologyEditor.Dispose();
                    // Only features returned by Merge receive FillClr 10; neighbours and pieces
                    // that were not merged keep their colour.
                    int count = lstOids.Count;
                    if (count > 0)
                    {
                        sfclsResult.BeginBatch(BatchType.BatchUpdate);
                        RegInfo regInfo = new RegInfo();
                        regInfo.FillClr = 10;
                        for (int i = 0; i < count; i++)
                        {
                            sfclsResult.UpdateInfo(lstOids[i], regInfo);
                        }
                        sfclsResult.EndBatch();
                    }

                }




            }
            option.Dispose();
            spatailAnlaysis.Dispose();
            querydef.Dispose();
            return true;
        }

        #endregion 方法1

        #region 方法2  两多边形公共包含线

        /// <summary>
        /// 叠加狭缝区至地类层 并合并至公共点最多的相邻图斑
        /// </summary>
        /// <param name="sfclsSrc"></param>
        /// <param name="sfclsXcReg"></param>
        /// <param name="sfclsResult"></param>
        /// <param name="bUnion"></param>
        /// <returns></returns>
        public static bool CreateUnionRegBySameDotNum(SFeatureCls sfclsSrc, SFeatureCls sfclsXcReg, UnionPara unionPara, ref SFeatureCls sfclsResult, bool bUnion = true)
        {
            // Same overlay and merge flow as CreateUnionReg, but each slit piece goes to the
            // neighbour with the most shared points, counted as the total size of all runs from
            // GetSameDot. No angle limit applies. On ties the first neighbour wins, and a piece
            // sharing no points is not merged.
            if (sfclsSrc == null || sfclsXcReg == null || sfclsResult == null)
            {
                return false;
            }
            SPOverlayOption option = new SPOverlayOption();
            option.OverlayType = OverlayType.OverlayUnion;
            option.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.OverlayAttOptMost;
            option.InfoOptType = OverlayInfoOptType.OverlayInfoOptMost;
            SpatialAnalysis spatailAnlaysis = new SpatialAnalysis();
            spatailAnlaysis.ShowBar = false;
            spatailAnlaysis.Tolerance = 0.0001;
            spatailAnlaysis.SP_OverLay(sfclsSrc, sfclsXcReg, sfclsResult, option);
            if (!bUnion)//仅叠加 不合并
            {
                return true;
            }
            QueryDef querydef = new QueryDef();
            querydef.CursorType = SetCursorType.SetCursorForwardBrowse | SetCursorType.SetCursorQueryAll;
            querydef.Filter = " GIS_FID_Class2 >0 ";
            RecordSet recordsetXB = sfclsResult.Select(querydef);
            if (recordsetXB == null)
            {
            }
            else
            {

                long lID = 0;
                GeoPolygon geoPolygon = null;
                Dictionary<long, double> dicAngleHave = new Dictionary<long, double>();
                Dictionary<long, List<long>> lstUnionHave = new Dictionary<long, List<long>>();
                string strFilter = GetCanUnionbyDlbmFilter(unionPara.m_strFldName);
                if (!string.IsNullOrWhiteSpace(strFilter))
                {
                    strFilter = " GIS_FID_Class1 >0  and" + strFilter;
                }
                else
                {
                    strFilter = " GIS_FID_Class1 >0  ";
                }
                for (bool mv = recordsetXB.MoveFirst(); mv && !recordsetXB.IsBOF && !recordsetXB.IsEOF; mv = recordsetXB.MoveNext())
                {
                    dicAngleHave.Clear();
                    lID = recordsetXB.CurrentID;
                    IGeometry geo = recordsetXB.Geometry;
                    // Counters are declared inside the loop, so each slit piece starts from zero.
                    int no = 0;
                    int iNoMax = 0;
                    long lIdMax = 0;
                    if (geo is GeoPolygon)
                    {
                        Dictionary<long, List<Dots>> dicDot = GetPolygonDots(geo, sfclsResult, strFilter);
                        geoPolygon = geo as GeoPolygon;
                        Dots3D[] dot3D = geoPolygon.Dots;
                        foreach (var kvTemp in dicDot)
                        {
                            List<Dots> lstDotsTemp = null;
                            lstDotsTemp = GetSameDot(kvTemp.Value, dot3D);
                            if (lstDotsTemp == null) continue;
                            no = 0;
                            foreach (var ple1 in lstDotsTemp)
                            {
                                // Run sizes are summed as returned, without DeleSamePnt, unlike
                                // the angle method.
                                no += ple1.Count;
                            }
                            // Strict >, so a later neighbour with an equal count does not replace
                            // the first.
                            if (no > iNoMax)
                            {
                                lIdMax = kvTemp.Key;
                                iNoMax = no;
                            }
                        }

                    }

                    else
                    {
                        continue;
                    }

                    // Grouping and merging below follow CreateUnionReg step for step.
                    if (lIdMax > 0)
                    {
                        if (lstUnionHave.ContainsKey(lIdMax))
                        {
                            var lstIDSrc = lstUnionHave[lIdMax];
                            if (lstIDSrc != null)
                            {
                                if (!lstIDSrc.Contains(lID))
                                {
                                    lstIDSrc.Add(lID);
                                    lstUnionHave[lIdMax] = lstIDSrc;
                                }
                            }
                        }
                        else
                        {
                            List<long> lTemp = new List<long>();
                            lTemp.Add(lID);
                            lstUnionHave.Add(lIdMax, lTemp);
                        }
                    }
                }
                recordsetXB.Dispose();
                if (lstUnionHave.Count > 0)//对可以拼的目标进行拼接
                {
                    List<long> lstOids = new List<long>();
                    SPTopologyEditor spTopologyEditor = new SPTopologyEditor(sfclsResult);
                    spTopologyEditor.Tolerance = 0.0001;
                    ObjectID objID = new ObjectID();
                    ObjectIDs objIDs = new ObjectIDs();
                    ObjectIDs returnIDs = null;
                    foreach (var ple in lstUnionHave)
                    {
                        objIDs.RemoveAll();
                        objID.Int64Val = ple.Key;
                        objIDs.Append(objID);
                        List<long> lstTemp = ple.Value;
                        if (lstTemp != null)
                        {
                            for (int i = 0; i < lstTemp.Count; i++)
                            {
                                objID.Int64Val = lstTemp[i];
                                objIDs.Append(objID);
                            }
                        }
                        spTopologyEditor.Merge(objIDs, ref returnIDs);
                        if (returnIDs != null)
                        {
                            for (int i = returnIDs.Count, j = 0; j < i; j++)
                            {
                                if (!lstOids.Contains(returnIDs.GetItem(j).Int64Val))
                                {
                                    lstOids.Add(returnIDs.GetItem(j).Int64Val);
                                }
                            }
                        }
                    }
                    spTopologyEditor.Close();
                    spTopologyEditor.Dispose();
                    int count = lstOids.Count;
                    if (count > 0)
                    {
                        sfclsResult.BeginBatch(BatchType.BatchUpdate);
                        RegInfo regInfo = new RegInfo();
                        regInfo.FillClr = 10;
                        for (int i = 0; i < count; i++)
                        {
                            sfclsResult.UpdateInfo(lstOids[i], regInfo);
                        }
                        sfclsResult.EndBatch();
                    }

                }




            }
            option.Dispose();
            spatailAnlaysis.Dispose();
            querydef.Dispose();
            return true;
        }
        #endregion

        #endregion
        #region 公共调用方法
        /// <summary>
        /// 狭缝区分割总调度
        /// </summary>
        /// <param name="sfclsSrc"></param>
        /// <param name="lOid"></param>
        public static void XcRegSplit(SFeatureCls sfclsSrc, long lOid, MapLayer maplyrReg)
        {
            // Runs the whole split for feature lOid. It makes temporary copies of the feature and
            // its neighbours, writes cut lines to the source database's "<class>_Lin" layer and
            // builds regions from those lines. The original feature is then replaced in sfclsSrc
            // by the regions not covered by a neighbour, with each delete and insert logged
            // against maplyrReg in one edit-history block. A null layer or nonpositive OID does
            // nothing.
            if (sfclsSrc == null || lOid <= 0)
                return;
            DataBase dbSrc = sfclsSrc.GDataBase;
            // A temporary database holds the working classes and is freed at the end.
            DataBase dbTemp0 = DataBase.OpenTempDB();
            SFeatureCls regCls = null;
            SFeatureCls dltbSFeatrueCls = new SFeatureCls(dbTemp0);
            SFeatureCls sfclsXcRegTb = new SFeatureCls(dbTemp0);
            SFeatureCls sfclsTypGroup = new SFeatureCls(dbSrc);
            SFeatureCls sfclsSplitLin = new SFeatureCls(dbTemp0);
            // The GUID suffix gives each call's temporary classes unique names.
            string strUUID = System.Guid.NewGuid().ToString();
            // The Tb and Xf classes share sfclsSrc's field structure so GetXcReg can copy features
            // into them.
            int iR = dltbSFeatrueCls.Create("Tb_" + strUUID, GeomType.GeomRegion, 0, 0, sfclsSrc.Fields);
            int iRe = sfclsXcRegTb.Create("Xf_" + strUUID, GeomType.GeomRegion, 0, 0, sfclsSrc.Fields);

            if (iR < 0 || iRe < 0)
            {
            }
            else
            {

                // The line layer sits in the source database under the source class name plus
                // "_Lin". An existing one is reopened and cleared, so each run starts with only
                // its own lines.
                string strLin = sfclsSrc.ClsName + "_Lin";
                int iIdLin = dbSrc.XClsIsExist(XClsType.Lin, strLin);
                if (iIdLin > 0)
                {
                    sfclsTypGroup.Open(iIdLin, -1);
                    sfclsTypGroup.Clear();
                }
                else
                {
                    iIdLin = sfclsTypGroup.Create(strLin, GeomType.GeomLine, sfclsSrc.DsID, sfclsSrc.SrID, null);
                }


                // Split settings: a cut must be shorter than 2.5 times the slit's width estimate,
                // and cut ends snap to vertices within 0.5. CreateSplitLin reads m_bLenBs,
                // m_dLenBs and m_dR.
                SplitPara cp = new SplitPara();
                cp.m_bLenBs = true;
                cp.m_dLenBs = 2.5;
                cp.m_bR = true;
                cp.m_dR = 0.5;
                Bridador.BaseOper.DebugTool.yDebugStrTime("第一步：筛选狭缝区");
                #region 获取狭缝区域
                // Step one: the selected feature goes to sfclsXcRegTb and its intersecting
                // neighbours, as bare geometry, to dltbSFeatrueCls.
                if (!GetXcReg(sfclsSrc, lOid, ref dltbSFeatrueCls, ref sfclsXcRegTb))
                {
                }
                else
                {

                    Bridador.BaseOper.DebugTool.yDebugStrTime("第二步：生成分割线");

                    // Step two: the slit outline and cut segments go to the _Lin layer.
                    if (CreateSplitLin(dltbSFeatrueCls, sfclsXcRegTb, cp, ref sfclsTypGroup))
                    {
                        #region 分割线第一步：生成分割线完成 记录原地类层及分割线层
                        // The shared split state is set only after the cut lines exist.
                        BIsSplite = true;
                        StrSrcUrl = sfclsSrc.URL;
                        StrSplitLinUrl = sfclsTypGroup.URL;
                        LSplitOid = lOid;
                        #endregion 分割线第一步：生成分割线完成 记录原地类层及分割线层

                        #region 获取分割线生成的分割面
                        UnionPara up = new UnionPara();
                        up.m_LimitAngle = 30;
                        // The region class is created without fields; the built regions carry only
                        // geometry and info.
                        regCls = new SFeatureCls(dbTemp0);
                        regCls.Create("Reg_" + strUUID, GeomType.GeomRegion, 0, 0, null);
                        #endregion 获取分割线生成的分割面

                        // Step three: regions from the outline and cut lines. Everything below
                        // runs only if this succeeds.
                        if (LinToReg(sfclsTypGroup, ref regCls))
                        {
                            MapGIS.GISControl.MapControl mapControl =
                                        Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl(null);
                            MapGIS.GeoMap.Map map2D = mapControl.ActiveMap;
                            // Opens an edit-history block and records the active map's handle in
                            // it. The matching End comes after every insert has been logged.
                            mapControl.EditHistory.Start("AppendReg");
                            mapControl.EditHistory.AppendDevEnv(map2D.Handle);

                            #region 事务栈记录 原分割地类图斑要素删除操作
                            // The delete of the original feature is logged before it runs.
                            VectorAtomOperData atom = new VectorAtomOperData();
                            atom.OperType = OperationType.OperDelete;
                            atom.OperDataType = OperationDataType.OperVector;
                            atom.SetOperData(maplyrReg, lOid, true);
                            mapControl.EditHistory.Append(atom);
                            #endregion 事务栈记录 原分割地类图斑要素删除操作

                            #region 删除原分割地类图斑要素
                            // The attributes are read before the delete, because every new piece
                            // is appended with this record and so inherits the original
                            // attributes.
                            Record rcdSrc = sfclsSrc.GetAtt(lOid);
                            sfclsSrc.Delete(lOid);
                            #endregion 删除原分割地类图斑要素

                            #region 狭缝区维护的地类RegInfo索引
                            // Spatial index over the neighbour copies, used to tell apart regions
                            // that belong to neighbours.
                            RegIndex tb_RegInfo = new RegIndex(dltbSFeatrueCls);
                            #endregion
                            QueryDef queryDef = new QueryDef();
                            queryDef.CursorType = SetCursorType.SetCursorForwardBrowse | SetCursorType.SetCursorQueryAll | SetCursorType.SetCursorForwardGroupEdit;
                            RecordSet recordSet = regCls.Select(queryDef);
                            GeoPolygon geoPolygon = null;
                            // Manual cursor walk: MoveNext must be called on every path, including
                            // the skip path, or the loop would never advance.
                            recordSet.MoveFirst();
                            while (!recordSet.IsEOF)
                            {
                                geoPolygon = recordSet.Geometry as GeoPolygon;
                                if (geoPolygon != null)
                                {
                                    // A region whose label point falls inside a neighbour copy
                                    // (SeekReg > 0) is neighbour area enclosed by the lines and is
                                    // not added.
                                    Dot dotCenter = geoPolygon.CaculateLabel();
                                    long lInCls = tb_RegInfo.SeekReg(dotCenter);
                                    if (lInCls > 0)
                                    {
                                        recordSet.MoveNext();
                                        continue;
                                    }

                                }

                                // Each new piece gets the original record and the built region's
                                // info, and its insert is logged for the same layer.
                                long lIDTemp = sfclsSrc.Append(recordSet.Geometry, rcdSrc, recordSet.Info);
                                VectorAtomOperData atomTemp = new VectorAtomOperData();
                                atomTemp.OperType = OperationType.OperInsert;
                                atomTemp.OperDataType = OperationDataType.OperVector;
                                atomTemp.SetOperData(maplyrReg, lIDTemp, true);
                                mapControl.EditHistory.Append(atomTemp);
                                recordSet.MoveNext();
                            }
                            // Closes the block opened with Start, after the delete and all inserts
                            // have been recorded.
                            mapControl.EditHistory.End();

                            // The shared split state is reset here, on the path where LinToReg
                            // succeeded.
                            BIsSplite = false;
                            StrSrcUrl = "";
                            StrSplitLinUrl = "";
                            LSplitOid = 0;
                        }
                    }

                }
                #endregion
                // The temporary classes and the line layer are closed, then the temporary database
                // is freed.
                dltbSFeatrueCls.Close();
                sfclsXcRegTb.Close();
                sfclsTypGroup.Close();
                if (regCls != null)
                    regCls.Close();
                DataBase.FreeTempDB(dbTemp0);
            }


            return;

        }
        #endregion
    }
}
