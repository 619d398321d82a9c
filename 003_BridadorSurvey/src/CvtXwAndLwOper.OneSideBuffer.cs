/*
 * Reshapes a polygon, passed by reference, along a short edge whose endpoints dotStart0 and
 * dotStart1 are both its vertices, against neighbouring parcels found through a region index. The
 * far half of the edge selects the candidate parcels. Both endpoints are located in the polygon's
 * ring, and the vertex beside dotStart0 on the side away from dotStart1 becomes the probe. Each
 * candidate holding dotStart1 is tested against that probe. Depending on the result, intersection
 * and arc points are inserted around dotStart0's index, or a run of vertices is replaced by one
 * break point. The flag bHasInpan lets dotStart0 be re-inserted at most once across all
 * candidates, and nReturnIndex follows the insertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap.EditUtility;
using Bridador.BaseGisOper;
using Bridador.ToolOper;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.Survey
{
    /// <summary>
    /// 线状地物核实后处理功能类。
    /// </summary>
    public partial class CvtXwAndLwOper
    {
        #region 消化不在面状地物内的部分   消化线状与线状之间的短线

        /// <summary>
        /// 消化不在面状地物内的部分   消化线状与线状之间的短线
        /// </summary>
        /// <param name="dotStart0"></param>
        /// <param name="dotStart1"></param>
        /// <param name="regIndexDLTB"></param>
        /// <param name="polygon"></param>
        /// <param name="sfclsDLTB"></param>
        /// <param name="dTolorence">缓冲区距离</param>
        private static void OneSideBuffSorbSorbOneSide(Dot dotStart0, Dot dotStart1, RegIndex regIndexDLTB, ref GeoPolygon polygon,
        SFeatureCls sfclsDLTB, double dTolorence)
        {
            //如果两个点其中一个在面要素内，另外一个不在面状要素内，则表示该部分在面状要素内，应该要捕捉到面状要素上。如果两个点都不在面状要素上，则表示该部分应该去掉。
            GeoVarLine geo = new GeoVarLine();
            // geo is the two-point segment from dotStart0 to dotStart1; it is used later only by
            // LineBreakRegArc in the outer-boundary branch.
            geo.Append(dotStart0);
            geo.Append(dotStart1);

            //一定要判断 线的中点 ，是不是在面状图层上，因为有一种情况 开始点 和末尾点 都在面内，但是线的中点却不在面上，所以要判断中点
            Dots dots=new Dots();
            // The query line runs from dotStart1 to the midpoint, so it covers only the half of
            // the segment away from dotStart0.
            dots.Append(dotStart1);
            dots.Append(getCenterPoint(dotStart0, dotStart1));

            // LinAskReg returns ids of parcels in regIndexDLTB met by that half-segment, with
            // tolerance 0.0001; a null or empty result leaves polygon untouched.
            List<long> vtResult = regIndexDLTB.LinAskReg(dots, 0, 0.0001); // 面索引查询
            if (vtResult != null && vtResult.Count > 0)	//如果两个点的直线段和其他的图斑存在相交的地方。
            {

                long partIndexStart = -1; long pntIndexStart = -1;
                int nReturnIndex = -1;
                //首先寻找线承包依次的点在面状要素那条弧段的什么地方。
                if (BridadorUseExportAPI.IsRegContainCoord(polygon, dotStart0, ref partIndexStart, ref pntIndexStart, 0.0001))
                {
                }
                else
                {
                    // dotStart0 must be a vertex of polygon within 0.0001, giving its ring
                    // (partIndexStart) and vertex index; otherwise the method ends without edits.
                    return;
                }
                Dots3D[] dots3D = polygon.Dots;
                // Only the ring holding dotStart0 is edited; dotStart1 is looked up next, but only
                // its vertex index is compared later, not its ring.
                Dots3D dot3D = dots3D[partIndexStart];
                long nLenPartIndexStart = -1;
                long nLenPntIndexStart = -1;
                if (BridadorUseExportAPI.IsRegContainCoord(polygon, dotStart1, ref nLenPartIndexStart, ref nLenPntIndexStart, 0.0001))
                {
                }
                else
                {
                    return;
                }

                // nReturnIndex starts at dotStart0's vertex index and is advanced for inserted
                // vertices, so it keeps pointing past the edits made so far.
                nReturnIndex = Convert.ToInt32(pntIndexStart);

                long nTemp = -1; //这个nTemp 是 要移动的点 在 面状要素那个弧段的位置的前一个点或者后一个点
                bool bIsHight = true;
                // Chooses the probe nTemp next to dotStart0 on the side away from dotStart1, and
                // bIsHight records the walking direction (true means increasing index). Example
                // with Count 6, vertices 0..4 plus the closing repeat: start 2 and end 3 give
                // nTemp 1 with bIsHight false; start 3 and end 2 give nTemp 4; start 4 and end 3
                // wrap to nTemp 0.
                if (pntIndexStart == nLenPntIndexStart - 1)	//当描绘的一个点和另外一个点的前后首先，将毛刺的长度清空
                {
                    // Stepping down from index 0 wraps to Count-2; the code treats Count-1 as the
                    // closing repeat of vertex 0.
                    nTemp = (pntIndexStart == 0 ? dot3D.Count - 2 : pntIndexStart - 1);
                    bIsHight = false;
                }
                else if (pntIndexStart == nLenPntIndexStart + 1)
                {
                    nTemp = pntIndexStart == dot3D.Count - 2 ? 0 : pntIndexStart + 1;
                    bIsHight = true;
                }
                else
                {
                    // When the indices are not consecutive, only cases involving vertex 0 are
                    // handled. Start 0 always gives nTemp 1, and end 0 gives the vertex below the
                    // start. Any other pairing leaves nTemp at -1.
                    if (pntIndexStart == 0)
                    {
                        nTemp = 1;
                        bIsHight = true;
                    }
                    else if (nLenPntIndexStart == 0)
                    {
                        nTemp = pntIndexStart - 1;
                        bIsHight = false;
                    }
                }


                // Stops when any index is still unset, including the non-adjacent case that left
                // nTemp at -1.
                if (partIndexStart < 0 || pntIndexStart < 0 || nTemp < 0)
                {
                    return;
                }
                // Gathers the neighbours that hold dotStart1. Each queried id is read from
                // sfclsDLTB, and non-polygon geometries are skipped. A polygon is kept only when
                // IsDotInReg0 with tolerance 0.1 does not return 0 for dotStart1.
                List<GeoPolygon> lstBaoGuoPolygon = new List<GeoPolygon>();
                foreach (long lIndex in vtResult)
                {
                    IGeometry pRegGeo = sfclsDLTB.GetGeometry(lIndex); // 查询图块几何对象
                    if (pRegGeo is GeoPolygon)
                    {
                        GeoPolygon geoPolygon = (GeoPolygon)pRegGeo;

                        Dots3D[] dot3Ds = geoPolygon.Dots;
                        Dots[] dots2DS = null;
                        BaseGeometryOper.Convert3DTo2D(dot3Ds, out dots2DS);
                        if (BaseGeometryOper.IsDotInReg0(dotStart1, dots2DS, 0.1, 1) == 0)
                        {
                            continue;
                        }
                        lstBaoGuoPolygon.Add(geoPolygon);
                    }
                }

                // bHasInpan is shared across all neighbours, so dotStart0 is put back at most
                // once, by whichever branch succeeds first.
                bool bHasInpan = false;
                foreach (GeoPolygon geoPolygon in lstBaoGuoPolygon)
                {
                    // polygon may have been edited in an earlier iteration, so its ring is re-read
                    // before vertex nTemp is taken; nTemp itself is not recomputed.
                    dots3D = polygon.Dots;
                    dot3D = dots3D[partIndexStart];
                    Dot3D dotTemp = dot3D.GetItem(Convert.ToInt32(nTemp));

                    Dot dotTemp2D = null;
                    BaseGeometryOper.Convert3DTo2D(dotTemp, out dotTemp2D);

                    Dots3D[] polyDots3D = geoPolygon.Dots;
                    Dots[] polyDots2D = null;
                    BaseGeometryOper.Convert3DTo2D(polyDots3D, out polyDots2D);

                    // IsDotInReg classifies the probe against the neighbour. Result 2 takes the
                    // inner-boundary path and 0 the outer-boundary path; any other value leaves
                    // this neighbour unused.
                    short nIsInReg = BaseGeometryOper.IsDotInReg(dotTemp2D, polyDots2D, 1);
                    if (nIsInReg == 2) //在内边界上，需要平行切割图面图斑
                    {
                        int nPart = -1;
                        if (bIsHight)
                        {
                            // nPart is one step beyond nTemp in the same direction, with the same
                            // wraps at Count-2 and 0; dot2 to the probe gives the direction of the
                            // ring edge ending at the probe.
                            nPart = nTemp == dot3D.Count - 2 ? 0 : Convert.ToInt32(nTemp) + 1;
                        }
                        else
                        {
                            nPart = nTemp == 0 ? dot3D.Count - 2 : Convert.ToInt32(nTemp) - 1;
                        }


                        Dot3D dot3D2 = dot3D.GetItem(nPart);
                        Dot dot2 = null;
                        BaseGeometryOper.Convert3DTo2D(dot3D2, out dot2);

                        // If dot2 and the probe coincide within 0.0001, the edge has no direction
                        // and this neighbour is skipped.
                        if (!BaseGeometryOper.IsDotEquel(dot2, dotTemp2D, 0.0001))
                        {
                            //正切方向
                            Dot dotTemp3 = CalDotsExtLine(dot2, dotTemp2D, dTolorence);

                            // dotTemp3 comes from CalDotsExtLine on dot2 and the probe with
                            // distance dTolorence; the segment from the probe to dotTemp3 is then
                            // intersected with the neighbour.
                            Dots dotsLine = new Dots();
                            dotsLine.Append(dotTemp2D);
                            dotsLine.Append(dotTemp3);

                            #region  计算 冲毁块 了 线状地物 的顶点是不是 消化位置 -- 因为此处仅仅将毛刺位置用了另外一端，
                            //如果有冲毁块了线状地物的顶点，则矫正获取到的点

                            long nRegArcIndex = -1;
                            long nRegArcSegIndex = -1;
                            Dot dotRegArc = null;
                            // FindFirstIntDot_Line_Reg supplies the first crossing dotRegArc with
                            // the neighbour's boundary and its segment index nRegArcSegIndex; with
                            // no crossing, nothing is edited.
                            if (BridadorUseExportAPI.FindFirstIntDot_Line_Reg(dotTemp2D, dotTemp3, geoPolygon, ref nRegArcIndex, ref nRegArcSegIndex, ref dotRegArc))
                            {

                                if (dotRegArc != null)
                                {
                                    long nLwPartIndexStart = -1;
                                    long nLwPntIndexStart = -1;
                                    Dot dotVert = null;
                                    // dotVert is dotStart0 itself when it is a vertex of the
                                    // neighbour. Otherwise FindIntDot_Line_Reg supplies the
                                    // crossing of dotStart0–dotStart1 with the neighbour, along
                                    // with its indices.
                                    if (BridadorUseExportAPI.IsRegContainCoord(geoPolygon, dotStart0, ref nLwPartIndexStart, ref nLwPntIndexStart, 0.0001))
                                    {
                                        dotVert = dotStart0;
                                    }
                                    else
                                    {
                                        BridadorUseExportAPI.FindIntDot_Line_Reg(dotStart0, dotStart1, geoPolygon,
                                            ref nLwPartIndexStart, ref nLwPntIndexStart, ref dotVert);
                                    }


                                    // getArcDots returns boundary points of the neighbour between
                                    // dotVert and dotRegArc. IsArcDotsLegal then checks them
                                    // against dotStart0 and the probe with an 80-degree limit
                                    // before anything is inserted.
                                    List<Dot> listDot = getArcDots(geoPolygon, nLwPartIndexStart, nRegArcSegIndex,
                                        dotRegArc, nLwPntIndexStart, dotVert);

                                    //检查用我们所求的点 组成的 弧段是不是合法的 ，主要是通过角度
                                    bool bIsArcDosLegal = IsArcDotsLegal(dotStart0, dotTemp2D, listDot, dTolorence, 80d);
                                    if (bIsArcDosLegal)
                                    {
                                        bool bHasInsert = bHasInpan;
                                        long oldPntIndex = pntIndexStart;
                                        //正常情况下，最好使用交点当开始点+靠近交点的一半的点+线状上次的起始点+靠近交点的一半的点+交点

                                        BridadorUseExportAPI.AddCoordinate(ref polygon, partIndexStart, oldPntIndex, dotRegArc); nReturnIndex++; oldPntIndex++;

                                        //添加前后的拐点
                                        foreach (Dot dot in listDot)
                                        {
                                            // dotRegArc went in at pntIndexStart, and each arc
                                            // point follows at the next index, with oldPntIndex
                                            // and nReturnIndex advanced together. Example:
                                            // pntIndexStart 3 with two arc points uses indices 3,
                                            // 4 and 5, leaving nReturnIndex at 6.
                                            BridadorUseExportAPI.AddCoordinate(ref polygon, partIndexStart, oldPntIndex,
                                                dot);
                                            oldPntIndex++;
                                            nReturnIndex++;
                                        }

                                        if (!bHasInpan)
                                        {
                                            bHasInpan = true;
                                            // dotStart0 is inserted at nReturnIndex, just past the
                                            // run added above, and only on the first successful
                                            // edit.
                                            BridadorUseExportAPI.AddCoordinate(ref polygon, partIndexStart, nReturnIndex,
                                                dotStart0);
                                            nReturnIndex++;
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                    else
                        if (nIsInReg == 0) //和外侧边界相交
                        {

                            //下面这段 正常情况下应该 是和毛刺处根 毛刺末尾 求切线！端点 是否需要 手动输入，然后传入会更简单！！

                            int nPart = -1;
                            // Same step beyond nTemp as in the inner-boundary branch.
                            if (bIsHight)
                            {
                                nPart = nTemp == dot3D.Count - 2 ? 0 : Convert.ToInt32(nTemp) + 1;

                            }
                            else
                            {
                                nPart = nTemp == 0 ? dot3D.Count - 2 : Convert.ToInt32(nTemp) - 1;
                            }


                            Dot3D dot3D2 = dot3D.GetItem(nPart);
                            Dot dot2 = null;
                            BaseGeometryOper.Convert3DTo2D(dot3D2, out dot2);

                            if (!BaseGeometryOper.IsDotEquel(dot2, dotTemp2D, 0.0001))
                            {
                                //正切方向
                                GeoVarLine geoLine = new GeoVarLine();

                                // Here the extension uses -dTolorence. geoLine starts at the
                                // probe, and dotTest, the segment from dotStart0 to the probe, is
                                // what later candidate points are measured against.
                                Dot dotTemp3 = CalDotsExtLine(dot2, dotTemp2D, -dTolorence);
                                geoLine.Append(dotTemp2D);	//要通过我们原先的方向求得切线再cat一刀
                                Dots dotTest = new Dots();
                                dotTest.Append(dotStart0);
                                dotTest.Append(dotTemp2D);
                                long nDotPartIndex = pntIndexStart;

                                // If dotTemp3 lies farther from the probe than dot2, the extension
                                // is taken as pointing the wrong way. In that case the ring itself
                                // is followed from dot2 in the bIsHight direction.
                                if (BaseGeometryOper.DistanceOf2Pnt(dotTemp2D, dotTemp3) > BaseGeometryOper.DistanceOf2Pnt(dotTemp2D, dot2)) // 反方向了	
                                {
                                    dotTemp3 = dot2;
                                    geoLine.Append(dot2);
                                    bool bnot = true;
                                    // Each pass appends the next ring vertex to geoLine. The loop
                                    // goes on while that vertex stays within dTolorence of dotTest
                                    // and stops once geoLine holds 5 dots. nDotPartIndex keeps the
                                    // index of the vertex before the one just added.
                                    while (bnot)
                                    {
                                        nDotPartIndex = nPart;
                                        if (bIsHight)
                                        {
                                            nPart = nPart == dot3D.Count - 2 ? 0 : Convert.ToInt32(nPart) + 1;
                                        }
                                        else
                                        {
                                            nPart = nPart == 0 ? dot3D.Count - 2 : Convert.ToInt32(nPart) - 1;
                                        }

                                        dot3D2 = dot3D.GetItem(nPart);
                                        dot2 = null;
                                        BaseGeometryOper.Convert3DTo2D(dot3D2, out dot2);


                                        geoLine.Append(dot2);

                                        if (geoLine.DotNum >= 5)
                                        {
                                            break;
                                        }

                                        bnot = BaseGeometryOper.DistancePnt2Lin(dot2, dotTest) < dTolorence;

                                    }

                                }
                                else
                                {
                                    // Otherwise geoLine is just the probe followed by dotTemp3.
                                    geoLine.Append(dotTemp3);
                                }


                                Dots dots2 = new Dots();
                                dots2.Append(dotTemp2D);
                                dots2.Append(dotTemp3);
                                Dot dot5 = null;
                                long nPalyIndex = -1;
                                long nPartIndex = -1; //检查是否和面层相交，如果相交，那么把这条直线进行代替。

                                #region   计算 冲毁块了 线状地物 的顶点是不是 消化位置

                                // LineBreakRegArcForFirstDot gives dot5, the first point where
                                // geoLine meets the neighbour's arc, and its segment index
                                // nPartIndex. dot5 is used only if it lies within dTolorence of
                                // dotTest.
                                if (BridadorUseExportAPI.LineBreakRegArcForFirstDot(geoLine, geoPolygon, ref nPalyIndex,
                                    ref nPartIndex, ref dot5))
                                {
                                    if (dot5 != null)
                                    {
                                        bool bLegalDot =
                                            BaseGeometryOper.DistancePnt2Lin(dot5, dotTest) < dTolorence;
                                        if (bLegalDot)
                                        //合法的切点，在毛刺线与另外一端的柱线之间 距离小于缓冲区距离
                                        {

                                            long nLwPartIndexStart = -1;
                                            long nLwPntIndexStart = -1;
                                            Dot dotVert = null;
                                            if (BridadorUseExportAPI.IsRegContainCoord(geoPolygon, dotStart0,
                                                ref nLwPartIndexStart, ref nLwPntIndexStart, 0.0001))
                                            {
                                                dotVert = dotStart0;
                                            }
                                            else
                                            {
                                                BridadorUseExportAPI.FindIntDot_Line_Reg(dotStart0, dotStart1, geoPolygon,
                                                    ref nLwPartIndexStart, ref nLwPntIndexStart, ref dotVert);
                                            }


                                            // As in the inner-boundary branch, dotVert is
                                            // dotStart0 or the crossing of dotStart0–dotStart1,
                                            // and the arc between it and dot5 is built.
                                            List<Dot> listDot = getArcDots(geoPolygon, nLwPartIndexStart, nPartIndex,
                                                dot5, nLwPntIndexStart, dotVert);

                                            //段
                                            BridadorUseExportAPI.LineBreakRegArc(geo, polygon, ref partIndexStart,
                                                ref pntIndexStart);
                                            // LineBreakRegArc has just updated partIndexStart and
                                            // pntIndexStart by reference. bIsPalIn records whether
                                            // this branch re-inserted dotStart0, so the self-cross
                                            // rollback can remove it again.
                                            bool bIsPalIn = false;
                                            Dots dotsBreak = new Dots();
                                            dotsBreak.Append(dot5);

                                            Dot dotVert2 = null;
                                            // FindRegArcVertPnt locates dot5 on polygon's ring
                                            // with tolerance 0.0001 and overwrites nDotPartIndex.
                                            // The next line moves one vertex on, wrapping Count-2
                                            // to 0 by the count read at the start of this
                                            // iteration.
                                            BridadorUseExportAPI.FindRegArcVertPnt(polygon, dot5, 0.0001, partIndexStart, ref nDotPartIndex, ref dotVert2);
                                            nDotPartIndex = nDotPartIndex == dot3D.Count - 2 ? 0 : nDotPartIndex + 1;

                                            // ReplaceCoordinates receives the index pair
                                            // nDotPartIndex and pntIndexStart together with the
                                            // one-point list holding dot5. The insertion point
                                            // then resets to nDotPartIndex.
                                            BridadorUseExportAPI.ReplaceCoordinates(ref polygon, partIndexStart, nDotPartIndex, pntIndexStart, dotsBreak);

                                            pntIndexStart = nDotPartIndex;
                                            nReturnIndex = Convert.ToInt32(pntIndexStart);

                                            long IndexT = pntIndexStart;
                                            // On the first edit only, dotStart0 goes in at the new
                                            // pntIndexStart and nReturnIndex moves one past it.
                                            if (!bHasInpan)
                                            {
                                                bHasInpan = true;
                                                BridadorUseExportAPI.AddCoordinate(ref polygon, partIndexStart,
                                                    pntIndexStart,
                                                    dotStart0);
                                                nReturnIndex++;
                                                bIsPalIn = true;
                                            }

                                            // Arc points pass IsArcDotsLegal with a looser
                                            // 180-degree limit and are inserted from IndexT
                                            // upward. nReturnIndex is shifted only while it is at
                                            // or beyond IndexT. Example: pntIndexStart 5 with
                                            // dotStart0 inserted gives nReturnIndex 6; two arc
                                            // points make IndexT 6 then 7 and nReturnIndex 7 then
                                            // 8. Without dotStart0, nReturnIndex stays 5.
                                            if (IsArcDotsLegal(dotStart0, dotTemp2D, listDot, dTolorence, 180d))
                                            {
                                                //多段追加点
                                                foreach (Dot dot in listDot)
                                                {
                                                    BridadorUseExportAPI.AddCoordinate(ref polygon, partIndexStart,
                                                        IndexT, dot);
                                                    IndexT++;
                                                    if (nReturnIndex >= IndexT)
                                                    {
                                                        nReturnIndex++;
                                                    }
                                                }
                                            }

                                            Dots3D[] dot3DBaoguo = polygon.Dots;
                                            Dots[] dot2DBaoguo = null;
                                            BaseGeometryOper.Convert3DTo2D(dot3DBaoguo, out dot2DBaoguo);

                                            CrossStruct[] easy = null;
                                            // The ring at index 0 of the edited polygon is tested
                                            // for self-intersection. On any crossing, vertex
                                            // pntIndexStart is set back to the probe dotTemp2D.
                                            if (GisMath.ArcSelfCross(dot2DBaoguo[0], ref easy) > 0)
                                            {
                                                BridadorUseExportAPI.ReplaceCoordinate(ref polygon, partIndexStart,
                                                       pntIndexStart, dotTemp2D);
                                                if (bIsPalIn)
                                                {

                                                    // A dotStart0 inserted by this branch is removed at
                                                    // nReturnIndex, and the decrement keeps nReturnIndex
                                                    // in step for later neighbours.
                                                    BridadorUseExportAPI.DelCoordinate(ref polygon, partIndexStart,
                                                            nReturnIndex);
                                                    nReturnIndex--;
                                                }

                                            }

                                        }
                                    }
                                }
                                #endregion


                            }
                        }
                }
            }
        }
        #endregion
    }
}
