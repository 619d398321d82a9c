/*
 * Snaps a surveyed polyline onto a reference polyline, writing the result into varLineOut. Both
 * snapping methods build a corridor around the reference: two copies offset by the tolerance,
 * closed by end caps. SplitVarLine and CalCrossDot then insert flagged points into the target's
 * vertex list wherever it crosses that boundary. A single walk over that list copies vertices
 * outside the corridor as they are. Each stretch that runs inside the corridor is replaced by the
 * part of the reference that ClipArcByVert cuts between the projections of the stretch's two ends.
 * ParallelAja first shifts the reference by half the summed widths toward the target's side, then
 * snaps the target to that shifted line.
 */
using System;
using System.Collections.Generic;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoMap.EditUtility;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    //边线邻近Oper  两个功能  1.边线平行符合(例如,两期影像河流数据，栅格图上表现为两条相隔比较近的平行线，但是经过矢量化之后，平行线调绘成同一线符，所以得到的是一条线，我们要做的就是让矢量平行线处理成重合的线)   2.边线吸附(主要解决但边线和转折线吸附，例如街区吸附到道路中心线，湖泊吸附到河流中心线等)
    public class LinAjacencyOper
    {
        /// <summary>
        /// 平行线符合
        /// </summary>
        /// <param name="varLine">目标线</param>
        /// <param name="varLineRef">参考线</param>
        /// <param name="dWidth">目标线的线宽</param>
        /// <param name="dWidthRef">参考线的线宽</param>
        /// <param name="dTolo">吸附距离容差</param>
        /// <returns>操作是否成功</returns>
        public static bool ParallelAja(GeoVarLine varLine, GeoVarLine varLineRef, ref GeoVarLine varLineOut, double dWidth, double dWidthRef, double dTolo)
        {
            // The offset is half the sum of both widths; for example, widths 2 and 4 give 3, so
            // the snapped target ends up 3 units to one side of the reference's centre line.
            double dDis = (dWidth + dWidthRef)/2;
            Dots dots = varLineRef.Get2Dots();
            Dots dots1 = null;
            Dots dots2 = null;

            GisMath.ParallelLine(dots, out dots1, -dDis, true);
            GisMath.ParallelLine(dots, out dots2, dDis, true);

            // If either shifted copy cannot be built, varLineOut is left untouched and false is
            // returned.
            if (dots1 == null || dots2 == null)
                return false;

            GeoVarLine varLineTemp1 = new GeoVarLine(dots1);
            GeoVarLine varLineTemp2 = new GeoVarLine(dots2);

            GeoVarLine varLineSorb = null;
            Lin2LinInfo varLin2LinInfo1 = new Lin2LinInfo();
            Lin2LinInfo varLin2LinInfo2 = new Lin2LinInfo();

            // The average distance from the target to each shifted copy tells which side of the
            // reference the target lies on.
            FHDMOper.CalLineDis(varLine, varLineTemp1, ref varLin2LinInfo1);
            FHDMOper.CalLineDis(varLine, varLineTemp2, ref varLin2LinInfo2);

            // The comparison is strict, so equal averages pick the copy shifted by +dDis.
            if (varLin2LinInfo1.dAvgDis < varLin2LinInfo2.dAvgDis)
            {
                varLineSorb = varLineTemp1;
            }
            else
            {
                varLineSorb = varLineTemp2;
            }

            // The chosen shifted copy becomes the reference, and 7 is passed as the jitter
            // tolerance, the same value as SorbLin2Lin2's default.
            return SorbLin2Lin2(varLine, varLineSorb, ref varLineOut, dTolo, 7);
        }
        /// <summary>
        /// 边线吸附到参考边线上
        /// </summary>
        /// <param name="varLine">待吸附线</param>
        /// <param name="varLineRef">参考线</param>
        /// <param name="dTolo">吸附距离容差</param>
        /// <returns>操作是否成功</returns>
        public static bool SorbLin2Lin(GeoVarLine varLine, GeoVarLine varLineRef, ref GeoVarLine varLineOut, double dTolo)
        {
            // The unshifted reference vertices serve twice: they are offset to build the corridor,
            // and points are projected onto them and clipped from them.
            Dots dots = varLineRef.Get2Dots();
            Dots dots1 = null;
            Dots dots2 = null;

            // The offsets at ±dTolo form the corridor's long sides, and a target vertex counts as
            // inside when its distance to the reference is at most dTolo.
            GisMath.ParallelLine(dots, out dots1, -dTolo, true);
            GisMath.ParallelLine(dots, out dots2, dTolo, true);

            if (dots == null || dots1 == null || dots2 == null)
                return false;

            GeoVarLine varLineTemp1 = new GeoVarLine(dots1);
            GeoVarLine varLineTemp2 = new GeoVarLine(dots2);

            int i, j;
            List<CrossSS> crossAllList = null;

            // The first call seeds crossAllList with the target's vertices, all unflagged. Every
            // call then inserts flagged points where the target crosses that boundary piece, so
            // the list ends as the target's vertices in order with the crossings between them.
            SplitVarLine(varLine, varLineTemp1, ref crossAllList);
            SplitVarLine(varLine, varLineTemp2, ref crossAllList);

            // These caps join the offsets' last points and their first points, closing the
            // corridor at both reference ends so that entering or leaving there also yields a
            // crossing.
            Dots dotsTemp1 = new Dots();
            Dots dotsTemp2 = new Dots();
            dotsTemp1.Append(dots1.GetItem(dots1.Count - 1));
            dotsTemp1.Append(dots2.GetItem(dots2.Count - 1));
            dotsTemp2.Append(dots1.GetItem(0));
            dotsTemp2.Append(dots2.GetItem(0));

            GeoVarLine varLineTemp3 = new GeoVarLine(dotsTemp1);
            GeoVarLine varLineTemp4 = new GeoVarLine(dotsTemp2);
            SplitVarLine(varLine, varLineTemp3, ref crossAllList);
            SplitVarLine(varLine, varLineTemp4, ref crossAllList);

            // DotHead holds the projection where the current snapped stretch starts and DotTail
            // where it ends. bIFSorb keeps the verdict of the most recent unflagged vertex, and
            // flagged points never change it.
            Dot DotHead = null, DotTail = null;
            bool bIFSorb = false;
            // A supplied varLineOut keeps its existing points, and new points are appended after
            // them.
            if (varLineOut == null)
            {
                varLineOut = new GeoVarLine();
            }
            for (i = 0; i < crossAllList.Count; i++)
            {
                Dot dotTemp1 = new Dot();
                CrossSS csTemp = crossAllList[i];
                Dot dot1 = new Dot(csTemp.X, csTemp.Y);
                if (!csTemp.m_Flag)
                {
                    //未标识点
                    Dot dot2 = new Dot();
                    Dot dot3 = new Dot();
                    // The call returns the distance to the reference and, through dotTemp1, a
                    // point on the reference that later serves as a clip end; the other two
                    // outputs are not read.
                    double dDis = FHDMOper.DistancePnt2Lin(dot1, dots, ref dotTemp1, ref dot2, ref dot3);
                    bIFSorb = (dDis <= dTolo);
                    // An inside vertex is never copied; it only opens a stretch when none is open,
                    // so a run of inside vertices collapses onto the reference path.
                    if (bIFSorb)
                    {
                        if (DotHead == null)
                            DotHead = dotTemp1;
                    }
                    else
                    {
                        //不是吸附点直接加入
                        if ((varLineOut.DotNum == 0) || (!BaseGeometryOper.IsDotEquel(varLineOut.Get2D(varLineOut.DotNum - 1), dot1, 0.0001)))
                            varLineOut.Append(dot1);
                    }
                }
                else
                {
                    //标识点
                    Dot dotqst = new Dot();
                    Dot dotzdz = new Dot();
                    double dDistance = FHDMOper.DistancePnt2Lin(dot1, dots, ref dotTemp1, ref dotqst, ref dotzdz);   
                    // A crossing met with no stretch open only opens one at its projection.
                    if (DotHead == null)
                        DotHead = dotTemp1;
                    else
                    {
                        DotTail = dotTemp1;
                        //出现了要吸附的线段
                        if (bIFSorb)
                        {
                            Dots dotsTemp = null;
                            //得到吸附的线
                            ClipArcByVert(DotHead, DotTail, dots, out dotsTemp);
                            for (j = 0; j < dotsTemp.Count; j++)
                            {
                                Dot dotTemp2 = dotsTemp.GetItem(j);
                                // The 0.0001 check also drops the repeated point that
                                // ClipArcByVert emits when a clip end coincides with a reference
                                // vertex.
                                if ((varLineOut.DotNum == 0) || (!BaseGeometryOper.IsDotEquel(varLineOut.Get2D(varLineOut.DotNum - 1), dotTemp2, 0.0001)))
                                    varLineOut.Append(dotTemp2);
                            }

                        }
                        // The closing crossing opens the next stretch, so successive crossings
                        // pair up as exit and entry in turn.
                        DotHead = DotTail;
                        DotTail = null;
                    }
                }
            }
            // A target ending inside the corridor still has its last vertex uncopied, so this
            // closes the open stretch at that vertex's projection. An outside last vertex was
            // already copied in the loop, and bIFSorb comes out false here.
            if ((!crossAllList[crossAllList.Count - 1].m_Flag))
            {
                CrossSS csTemp = crossAllList[crossAllList.Count - 1];
                Dot dot1 = new Dot(csTemp.X, csTemp.Y);
                Dot dot2 = new Dot();
                Dot dot3 = new Dot();
                Dot dot4 = new Dot();
                double dDis = FHDMOper.DistancePnt2Lin(dot1, dots, ref dot2, ref dot3, ref dot4);
                bIFSorb = (dDis <= dTolo);
                //未标识点 执行添加或者记录起始节点操作
                if (DotHead == null)
                    DotHead = dot2;
                else
                {
                    DotTail = dot2;
                    if (bIFSorb)
                    {
                        Dots dotsTemp = null;
                        //得到吸附的线
                        ClipArcByVert(DotHead, DotTail, dots, out dotsTemp);
                        for (int k1 = 0; k1 < dotsTemp.Count; k1++)
                        {
                            Dot dotTemp1 = dotsTemp.GetItem(k1);
                            if ((varLineOut.DotNum == 0) || (!BaseGeometryOper.IsDotEquel(varLineOut.Get2D(varLineOut.DotNum - 1), dotTemp1, 0.0001)))
                                varLineOut.Append(dotTemp1);
                        }
                    }
                    DotHead = DotTail;
                    DotTail = null;
                }
            }
            return true;
        }
        /// <summary>
        /// 边线吸附到目标线
        /// </summary>
        /// <param name="varLine">待吸附线</param>
        /// <param name="varLineRef">参考线</param>
        /// <param name="dTolo">吸附距离容差</param>
        /// <param name="dTolo2">抖动线的吸附距离容差</param>
        /// <returns>操作是否成功</returns>
        public static bool SorbLin2Lin2(GeoVarLine varLine, GeoVarLine varLineRef, ref GeoVarLine varLineOut, double dTolo, double dTolo2 = 7)
        {
            // Same corridor, splitting and walk as SorbLin2Lin; only unflagged vertices whose
            // distance falls between dTolo and dTolo2 are handled differently.
            Dots dots = varLineRef.Get2Dots();
            Dots dots1 = null;
            Dots dots2 = null;

            GisMath.ParallelLine(dots, out dots1, -dTolo, true);
            GisMath.ParallelLine(dots, out dots2, dTolo, true);

            if (dots == null || dots1 == null || dots2 == null)
                return false;

            GeoVarLine varLineTemp1 = new GeoVarLine(dots1);
            GeoVarLine varLineTemp2 = new GeoVarLine(dots2);

            int i, j;
            List<CrossSS> crossAllList = null;

            SplitVarLine(varLine, varLineTemp1, ref crossAllList);
            SplitVarLine(varLine, varLineTemp2, ref crossAllList);

            Dots dotsTemp1 = new Dots();
            Dots dotsTemp2 = new Dots();
            dotsTemp1.Append(dots1.GetItem(dots1.Count - 1));
            dotsTemp1.Append(dots2.GetItem(dots2.Count - 1));
            dotsTemp2.Append(dots1.GetItem(0));
            dotsTemp2.Append(dots2.GetItem(0));

            GeoVarLine varLineTemp3 = new GeoVarLine(dotsTemp1);
            GeoVarLine varLineTemp4 = new GeoVarLine(dotsTemp2);
            SplitVarLine(varLine, varLineTemp3, ref crossAllList);
            SplitVarLine(varLine, varLineTemp4, ref crossAllList);

            Dot DotHead = null, DotTail = null;
            bool bIFSorb = false;
            bool bIFSorb2 = false ;
            if (varLineOut == null)
                varLineOut = new GeoVarLine();
            for (i = 0; i < crossAllList.Count; i++)
            {
                Dot dotTemp1 = new Dot();
                CrossSS csTemp = crossAllList[i];
                Dot dot1 = new Dot(csTemp.X, csTemp.Y);
                if (!csTemp.m_Flag)
                {
                    //未标识点
                    Dot dot2 = new Dot();
                    Dot dot3 = new Dot();
                    double dDis = FHDMOper.DistancePnt2Lin(dot1, dots, ref dotTemp1, ref dot2, ref dot3);
                    bIFSorb = (dDis <= dTolo);
                    // A vertex beyond dTolo but within dTolo2 counts as jitter when its index
                    // exceeds 1, it is not last, and both neighbours are flagged. It is then
                    // skipped and bIFSorb is set true, so the next crossing appends the reference
                    // from the previous crossing's projection. For example, with dTolo 2, a vertex
                    // 5 away sitting between an exit and a re-entry is replaced by the reference
                    // between them.
                    bIFSorb2 = (dDis <= dTolo2);
                    if (bIFSorb)
                    {
                        if (DotHead == null)
                            DotHead = dotTemp1;
                    }
                    else if (bIFSorb2 && i > 1 && i < crossAllList.Count - 1 && crossAllList[i - 1].m_Flag && crossAllList[i + 1].m_Flag)
                    {
                        //如果是很近的抖动线 那么也按吸附处理
                        bIFSorb = true;
                    }
                    else
                    {
                        //不是吸附点直接加入
                        if ((varLineOut.DotNum == 0) || (!BaseGeometryOper.IsDotEquel(varLineOut.Get2D(varLineOut.DotNum - 1), dot1, 0.0001)))
                            varLineOut.Append(dot1);
                    }
                }
                else
                {
                    //标识点
                    Dot dotqst = new Dot();
                    Dot dotzdz = new Dot();
                    // The distance is unused; only the projection written to dotTemp1 matters for
                    // a crossing.
                    double dDistance = FHDMOper.DistancePnt2Lin(dot1, dots, ref dotTemp1, ref dotqst, ref dotzdz);
                    if (DotHead == null)
                        DotHead = dotTemp1;
                    else
                    {
                        DotTail = dotTemp1;
                        //出现了要吸附的线段
                        if (bIFSorb)
                        {
                            Dots dotsTemp = null;
                            //得到吸附的线
                            ClipArcByVert(DotHead, DotTail, dots, out dotsTemp);
                            for (j = 0; j < dotsTemp.Count; j++)
                            {
                                Dot dotTemp2 = dotsTemp.GetItem(j);
                                if ((varLineOut.DotNum == 0) || (!BaseGeometryOper.IsDotEquel(varLineOut.Get2D(varLineOut.DotNum - 1), dotTemp2, 0.0001)))
                                    varLineOut.Append(dotTemp2);
                            }

                        }
                        DotHead = DotTail;
                        DotTail = null;
                    }
                }
            }
            // The end-of-line closing applies only dTolo, so a final vertex never gets the dTolo2
            // treatment.
            if ((!crossAllList[crossAllList.Count - 1].m_Flag))
            {
                CrossSS csTemp = crossAllList[crossAllList.Count - 1];
                Dot dot1 = new Dot(csTemp.X, csTemp.Y);
                Dot dot2 = new Dot();
                Dot dot3 = new Dot();
                Dot dot4 = new Dot();
                double dDis = FHDMOper.DistancePnt2Lin(dot1, dots, ref dot2, ref dot3, ref dot4);
                bIFSorb = (dDis <= dTolo);
                //未标识点 执行添加或者记录起始节点操作
                if (DotHead == null)
                    DotHead = dot2;
                else
                {
                    DotTail = dot2;
                    if (bIFSorb)
                    {
                        Dots dotsTemp = null;
                        //得到吸附的线
                        ClipArcByVert(DotHead, DotTail, dots, out dotsTemp);
                        for (int k1 = 0; k1 < dotsTemp.Count; k1++)
                        {
                            Dot dotTemp1 = dotsTemp.GetItem(k1);
                            if ((varLineOut.DotNum == 0) || (!BaseGeometryOper.IsDotEquel(varLineOut.Get2D(varLineOut.DotNum - 1), dotTemp1, 0.0001)))
                                varLineOut.Append(dotTemp1);
                        }
                    }
                    DotHead = DotTail;
                    DotTail = null;
                }
            }
            return true;
        }
        /// <summary>
        /// 从矢量线上截取一段矢量线   这个是复合求交时增加点的特殊做法
        /// </summary>
        /// <param name="dot0">起点</param>
        /// <param name="dot1">终点</param>
        /// <param name="dots">线</param>
        /// <param name="dotsClip">截取的矢量线</param>
        /// <returns>操作是否成功</returns>
        public static bool ClipArcByVert(Dot dot0, Dot dot1, Dots dots, out Dots dotsClip)
        {
            // sL receives an output of IsDotAtLin0 that is never read.
            short sL = 0;
            dotsClip = new Dots();
            int index0 = -1;
            int index1 = -1;
            // Every segment is tested, and a later match overwrites an earlier index, so the last
            // matching segment wins. An index names the segment's start vertex, or its end vertex
            // when the point lies within 0.0001 of it.
            for (int i = 0; i < dots.Count - 1; i++)
            {
                Dot dotStart = dots.GetItem(i);
                Dot dotEnd = dots.GetItem(i + 1);
                bool bIf0 = BaseGeometryOper.IsDotAtLin0(dot0, dotStart, dotEnd, ref sL, 0.000001);
                bool bIf1 = BaseGeometryOper.IsDotAtLin0(dot1, dotStart, dotEnd, ref sL, 0.000001);
                if (bIf0)
                {
                    if (BaseGeometryOper.IsDotEquel(dot0, dotEnd, 0.0001))
                        index0 = i + 1;
                    else index0 = i;
                }
                if (bIf1)
                {
                    if (BaseGeometryOper.IsDotEquel(dot1, dotEnd, 0.0001))
                        index1 = i + 1;
                    else index1 = i;
                }
            }
            // If either end lies on no segment, dotsClip stays empty and false is returned.
            if (index0 < 0 || index1 < 0)
                return false;
            // In the forward case, dot0 on segment 1 and dot1 on segment 3 of vertices v0..v4 give
            // dot0, v2, v3, dot1; when dot1 sits on v3, v3 appears twice.
            if (index0 < index1)
            {
                dotsClip.Append(dot0);
                for (int i = index0 + 1; i <= index1; i++)
                {
                    Dot dotTemp = dots.GetItem(i);
                    dotsClip.Append(dotTemp);
                }
                dotsClip.Append(dot1);
            }
            else if (index0 > index1)
            {
                // In the backward case, vertices run from index0 down to index1+1; for example,
                // index0 3 and index1 1 give dot0, v3, v2, dot1.
                dotsClip.Append(dot0);
                for (int i = index0; i > index1; i--)
                {
                    Dot dotTemp = dots.GetItem(i);
                    dotsClip.Append(dotTemp);
                }
                dotsClip.Append(dot1);
            }
            else if (index0 == index1)
            {
                // When both ends lie on one segment, no reference vertex lies between them, so
                // only the two points are emitted.
                dotsClip.Append(dot0);
                dotsClip.Append(dot1);
            }
            return true;
        }
        /// <summary>
        /// 拆分矢量线
        /// </summary>
        /// <param name="varLine">矢量线一</param>
        /// <param name="varLineRef">矢量线二（该参数无返回值）</param>
        /// <param name="dotsOut">拆分后的线</param>
        /// <returns>操作是否成功</returns>
        public static bool SplitVarLine(GeoVarLine varLine, GeoVarLine varLineRef, ref List<CrossSS> dotsOut)
        {
            List<CrossSS> tempList = new List<CrossSS>();

            // Only a call with a null list seeds it from varLine. Later calls ignore varLine and
            // keep inserting into the shared list, so callers must keep passing the same list.
            if (dotsOut == null)
            {
                dotsOut = new List<CrossSS>();
                for (int i = 0; i < varLine.DotNum; i++)
                {
                    CrossSS csTemp = new CrossSS(varLine.Get2D(i));
                    dotsOut.Add(csTemp);
                }
            }
            // The reference vertices go into a fresh list on each call, so any flags CalCrossDot
            // might set on it are discarded.
            for (int i = 0; i < varLineRef.DotNum; i++)
            {
                CrossSS csTemp = new CrossSS(varLineRef.Get2D(i));
                tempList.Add(csTemp);
            }
            // The initial true is always overwritten by CalCrossDot's out value.
            bool bIFSplitOnce = true;
            // The reference is passed as motherLine and dotsOut as childLine with mother cutting
            // off, so only dotsOut gains points. The result reports whether any crossing was
            // found.
            CalCrossDot(tempList, dotsOut, out bIFSplitOnce);
            return bIFSplitOnce;
        }
        /// <summary>
        /// 求相交节点
        /// </summary>
        /// <param name="motherLine">线一</param>
        /// <param name="childLine">线二</param>
        /// <param name="hasCross">是否具有交点</param>
        /// <param name="CutMotherLine">是否切割线一</param>
        public static void CalCrossDot(List<CrossSS> motherLine, List<CrossSS> childLine, out bool hasCross, bool CutMotherLine = false)
        {
            double Xtemp = 0;
            double Ytemp = 0;
            hasCross = false;
            double x1, y1, x2, y2, x3, y3, x4, y4;
            x1 = y1 = x2 = y2 = x3 = y3 = x4 = y4 = 0.0;
            // Every segment pair of the two lists is tested, so the work grows with the product of
            // their segment counts.
            for (int i = 0; i < motherLine.Count - 1; ++i)
            {
                for (int j = 0; j < childLine.Count - 1; ++j)
                {
                    x1 = motherLine[i].X; y1 = motherLine[i].Y; x2 = motherLine[i + 1].X; y2 = motherLine[i + 1].Y;
                    x3 = childLine[j].X; y3 = childLine[j].Y; x4 = childLine[j + 1].X; y4 = childLine[j + 1].Y;
                    // Pairs whose bounding boxes do not overlap cannot cross and skip the exact
                    // test.
                    if ((Math.Min(x1, x2) > Math.Max(x3, x4)) || (Math.Max(x1, x2) < Math.Min(x3, x4))
                        || (Math.Min(y1, y2) > Math.Max(y3, y4)) || (Math.Max(y1, y2) < Math.Min(y3, y4)))
                    {
                        continue;
                    }
                    else
                    {
                        // LineCrossCom reports whether the segments cross and writes the crossing
                        // point into Xtemp and Ytemp.
                        bool ifCross = GisMath.LineCrossCom(x1, y1, x2, y2, x3, y3, x4, y4, ref Xtemp, ref Ytemp);
                        if (ifCross)
                        {
                            if (CutMotherLine)
                            {
                                // A crossing within 1e-6 of either endpoint flags that endpoint
                                // instead of inserting, so a vertex lying on the other line is not
                                // duplicated.
                                if (Math.Abs(motherLine[i].X - Xtemp) < 0.000001 && Math.Abs(motherLine[i].Y - Ytemp) < 0.000001)
                                {
                                    motherLine[i].m_Flag = true;
                                }
                                else if (Math.Abs(motherLine[i + 1].X - Xtemp) < 0.000001 && Math.Abs(motherLine[i + 1].Y - Ytemp) < 0.000001)
                                {
                                    motherLine[i + 1].m_Flag = true;
                                }
                                else
                                {
                                    CrossSS temp1 = new CrossSS(Xtemp, Ytemp, true);
                                    motherLine.Insert(i + 1, temp1);
                                }
                            }

                            // The same endpoint-or-insert rule is always applied to childLine,
                            // whatever CutMotherLine is.
                            if (Math.Abs(childLine[j].X - Xtemp) < 0.000001 && Math.Abs(childLine[j].Y - Ytemp) < 0.000001)
                            {
                                childLine[j].m_Flag = true;
                            }
                            else if (Math.Abs(childLine[j + 1].X - Xtemp) < 0.000001 && Math.Abs(childLine[j + 1].Y - Ytemp) < 0.000001)
                            {
                                childLine[j + 1].m_Flag = true;
                            }
                            else
                            {
                                CrossSS temp2 = new CrossSS(Xtemp, Ytemp, true);
                                // Inserting at j+1 lengthens childLine. Because Count and
                                // coordinates are reread each pass, the next j tests the piece
                                // from the new point to the old next vertex.
                                childLine.Insert(j + 1, temp2);
                            }
                            hasCross = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A point of the split list: its coordinates plus m_Flag, which is true once CalCrossDot
        /// finds a crossing there, whether the point was inserted or already existed.
        /// </summary>
        public class CrossSS
        {
            public double X;
            public double Y;
            public bool m_Flag = false;
            public CrossSS(double x, double y, bool flag)
            {
                X = x;
                Y = y;
                m_Flag = flag;
            }
            /// <summary>
            /// Vertices copied from a line start unflagged, so only CalCrossDot marks crossings.
            /// </summary>
            public CrossSS(Dot dot)
            {
                X = dot.X;
                Y = dot.Y;
                m_Flag = false;
            }
        }
    }
}
