/*
 * Removes vertices where a line runs back over its own path, either for one line or for every line
 * in a feature class. The feature-class method walks all records with a read-write cursor, passes
 * each variable line to the geometry method and writes changed geometry back with the record's
 * existing attributes and info, counting the updates. The geometry method looks for one index
 * range to delete using three searches in turn: expanding outward from a pivot vertex, then
 * walking forward from a repeated vertex, then walking backward from it. It deletes that range and
 * runs again on the shortened line until a pass finds nothing to delete.
 */
using System;
using System.Linq;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

using Bridador.BaseOper;
using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 修复操作类
    /// </summary>
    public class RepairOper
    {        
        /// <summary>
        /// 对线工作空间重叠线进行检查处理
        /// </summary>
        public static int DealSelfOverlayLine(SFeatureCls sfclsLine)
        {
            // Counts the lines whose geometry was changed and written back.
            int iAffectCnt=0;
            // Always true here, so every updated line is logged with its code.
            bool bOutMsg = true;
            QueryDef qDef = new QueryDef();
            qDef.CursorType = SetCursorType.CursorReadWrite;
            RecordSet rcdset = sfclsLine.Select(qDef);
            rcdset.MoveFirst();

           
            // Only GeoVarLine geometries are repaired; other geometries are passed over.
            while (!rcdset.IsEOF)
            {
                IGeometry geometry = rcdset.Geometry;
                if (geometry != null && geometry is GeoVarLine)
                {
                    GeoVarLine varLine = geometry as GeoVarLine;
                    if (DealSelfOverlayLine(ref varLine))
                    {
                        if (bOutMsg)
                        {
                            Record attRcd = rcdset.Att;
                            string strBSM = attRcd.GetFldToStr("标识码");
                            DebugTool.yDebugStr(string.Format("正在更新线物:标示码={0}", strBSM));
                        }

                        //更新OID对应几何对象
                        sfclsLine.Update(rcdset.CurrentID, varLine, rcdset.Att, rcdset.Info);
                        iAffectCnt++;
                    }
                }
                rcdset.MoveNext();
            }
            return iAffectCnt;
        }

        /// <summary>
        /// 处理线对象自重叠节点【记录在一个线路径中循环，若有顶点重复，那么保留该节点1个】
        /// </summary>
        /// <param name="varLine"></param>
        /// <returns></returns>
        public static bool DealSelfOverlayLine(ref GeoVarLine varLine)
        {
            //获取线的二维点列
            Dots dots = varLine.Get2Dots();

            //待删除的顶点范围
            int iFirstReapeatPtIndex = -1;

            // With iFirstReapeatPtIndex this forms the inclusive range of indices to delete. The
            // range is usable only when both values are non-negative and first <= second, and each
            // later phase runs only when the range is not usable.
            int iSecntReapeatPtIndex = -1;

            // Phase one treats each vertex i as a turning point and compares vertices the same
            // distance behind it (i-j) and ahead of it (i+k).
            for (int i = 0; i < dots.Count; i++)
            {
                int iStartIndex = -1;
                int iEndIndex = -1;
                int iDealTheMiddleIndex = -1;
                

                // j counts steps back and k steps forward. Both advance on an exact match; only
                // one advances when one side merely runs along the other side's segment.
                int j = 1;
                int k = 1;
                while (j < dots.Count)
                {
                    int iCurIndex = i - j;
                    int iNextIndex = i + k;

                    // Stop when either side runs past an end of the line.
                    if (iCurIndex < 0 || iNextIndex > dots.Count - 1)
                    {
                        break;
                    }

                    Dot curFirstDot = dots.GetItem(iCurIndex);
                    Dot curSecntDot = dots.GetItem(iCurIndex + 1);
                    Dot nextLastDot = dots.GetItem(iNextIndex - 1);
                    Dot nextFirstDot = dots.GetItem(iNextIndex);

                    //1:判断当前节点是否和相邻节点重复
                    //重复点
                    short sPassFlag = 0;

                    //线[I-1,I]是否共线
                    if (Bridador.BaseGisOper.BaseGeometryOper.IsDotEquel(curFirstDot, nextFirstDot, 0.0001))
                    {
                        // Vertices i-j and i+k coincide, so the path has retraced itself this far.
                        iStartIndex = iCurIndex;
                        iEndIndex = iNextIndex;
                        j++;
                        k++;
                    }
                    //2:判断当前节点是否在其它两个节点确定的直线上
                    //点(curFirstDot)是否在 直线nextLastDot->netFirstDot上
                    else if (k > 1 && Bridador.BaseGisOper.BaseGeometryOper.IsDotAtLin0(curFirstDot,nextLastDot,nextFirstDot,ref sPassFlag, 0.0001))
                    {
                        // The back vertex lies on the forward segment from i+k-1 to i+k. Unless it
                        // equals that segment's start, only the back side advances, and the range
                        // ends just before i+k.
                        if (Bridador.BaseGisOper.BaseGeometryOper.IsDotEquel(curFirstDot, nextLastDot, 0.0001))
                        {
                            break;
                        }
                        iStartIndex = iCurIndex;
                        iEndIndex = iNextIndex-1;
                          j++;
                    }
                   //点(nextFirstDot)是否在直线curSecntDot->curFirstDot
                    else if (j > 1 && Bridador.BaseGisOper.BaseGeometryOper.IsDotAtLin0(nextFirstDot, curSecntDot, curFirstDot, ref sPassFlag, 0.0001))
                    {
                        // The mirror case: the forward vertex lies on the back segment, so only
                        // the forward side advances, and the range starts just after i-j.
                        if (Bridador.BaseGisOper.BaseGeometryOper.IsDotEquel(nextFirstDot, curSecntDot, 0.0001))
                        {
                            break;
                        }
                        iStartIndex = iCurIndex+1;
                        iEndIndex = iNextIndex;
                        k++;
                    }
                    else
                    {
                        break;
                    }
                }
               
                // A retrace was found around pivot i.
                if (iStartIndex>0 || iEndIndex>0)
                {
                    iDealTheMiddleIndex =i;

                    // For A,B,C,B,A at (0,0),(1,0),(2,0),(1,0),(0,0), pivot 2 matches indices 1
                    // and 3, then 0 and 4, so start is 0. Indices 0..1 are deleted, leaving C,B,A
                    // as a single pass along the path.
                    if (iStartIndex == 0)
                    {
                        //起始点
                        iFirstReapeatPtIndex = iStartIndex;
                        iSecntReapeatPtIndex = iDealTheMiddleIndex - 1;
                    }
                    else if (iStartIndex > 0)
                    {
                        //中间点
                        iFirstReapeatPtIndex = iDealTheMiddleIndex + 1;
                        //中点结束点不变
                        if (iEndIndex == dots.Count - 1)
                        {
                            // In the middle case the pivot and everything before it stay, and
                            // deletion starts right after the pivot. It runs to the matched end
                            // vertex when that vertex is the last one; otherwise it stops one
                            // short so the matched vertex still joins the rest of the line.
                            iSecntReapeatPtIndex = iEndIndex;
                        }
                        else {
                            iSecntReapeatPtIndex = iEndIndex - 1;
                        }
                    }
                    // The first pivot that gives a non-empty range ends the search. A single spur
                    // vertex gives first i+1 and second i, which is empty, so the scan goes on.
                    if (iSecntReapeatPtIndex >= iFirstReapeatPtIndex)
                    {
                        break;
                    }
                }
            }


            //处理:重复点之后同向延伸
            if (iFirstReapeatPtIndex < 0 || iSecntReapeatPtIndex < 0 || iFirstReapeatPtIndex > iSecntReapeatPtIndex)
            {
                // Phase two: find a vertex i that repeats an earlier vertex j (searched from index
                // 1 up), then walk forward from both occurrences.
                for (int i = 0; i < dots.Count; i++)
                {
                    int iSecntReapeatPtIndexXL = -1;
                    int iFirstReapeatPtIndexXL = -1;
                    Dot dotXL = dots.GetItem(i);

                    for (int j = 1; j < i; j++)
                    {
                        Dot dotXLSecnt = dots.GetItem(j);
                        if (BaseGeometryOper.IsDotEquel(dotXL, dotXLSecnt, 0.0001))
                        {
                            iSecntReapeatPtIndexXL = j;
                            iFirstReapeatPtIndexXL = i;
                            break;
                        }
                    }
                    if (iSecntReapeatPtIndexXL < 0 || iFirstReapeatPtIndexXL < 0)
                    {
                        continue;
                    }
                    // Step m compares j+m with i+m. A match, or i+m lying on the line through
                    // j+m-1 and j+m, sets the range to [i, i+m].
                    for (int j = 1; j < dots.Count; j++)
                    {
                        int iCurIndex = iSecntReapeatPtIndexXL + j;
                        int iCurIndexLast = iSecntReapeatPtIndexXL + j - 1;
                        int iNextIndex = iFirstReapeatPtIndexXL + j;
                        if (iCurIndex > dots.Count - 1 || iNextIndex > dots.Count - 1)
                        {
                            break;
                        }
                        Dot curFirstDot = dots.GetItem(iCurIndex);
                        Dot nextFirstDot = dots.GetItem(iNextIndex);
                        Dot curFirstDotLast = dots.GetItem(iCurIndexLast);

                        short sPassFlag = 0;
                        //线[I-1,I]是否和线[I,I+1]共线
                        if (BaseGeometryOper.IsDotEquel(curFirstDot, nextFirstDot, 0.0001))
                        {
                            iFirstReapeatPtIndex = iFirstReapeatPtIndexXL;
                            iSecntReapeatPtIndex = iNextIndex;
                        }
                        //点curLastDot是否在直线curFristDot->nextFirstDot上
                        else if (BaseGeometryOper.IsDotAtLin0(nextFirstDot, curFirstDotLast, curFirstDot, ref sPassFlag, 0.0001))
                        {
                            iFirstReapeatPtIndex = iFirstReapeatPtIndexXL;
                            iSecntReapeatPtIndex = iNextIndex;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // For A(0,0),B(1,0),C(1,1),B(1,0),C(1,1),E(2,2), phase one yields only empty
                    // ranges. Here B at index 3 repeats index 1 and index 4 matches index 2, while
                    // index 5 does not, so indices 3..4 are deleted, giving A,B,C,E.
                    if (iFirstReapeatPtIndex < 0 || iSecntReapeatPtIndex < 0 || iFirstReapeatPtIndex > iSecntReapeatPtIndex)
                    {
                        continue;
                    }
                    //左右扩张相等 -- 需要添加上额外的节点
                    short spPassFlagXL = 0;
                    int iIndexLeftNext = iSecntReapeatPtIndexXL - 1;
                    int iIndexRightNext = iFirstReapeatPtIndexXL - 1;

                    Dot dotLeftNext = dots.GetItem(iIndexLeftNext);
                    Dot dotRightNext = dots.GetItem(iIndexRightNext);
                    Dot dotXLFirstPt = dots.GetItem(iSecntReapeatPtIndexXL);
                    // If the vertex before i comes after j and lies on the line from j-1 to j, the
                    // range grows by one to include it.
                    if (iIndexRightNext > iSecntReapeatPtIndexXL)
                    {
                        if (BaseGeometryOper.IsDotAtLin0(dotRightNext, dotLeftNext, dotXLFirstPt, ref spPassFlagXL, 0.0001))
                        {
                            iFirstReapeatPtIndex = iIndexRightNext;
                        }
                    }
                    // The first repeat that yields a usable range ends the search.
                    break;
                }
            }

            //处理:重复点之前反向延伸
            if (iFirstReapeatPtIndex < 0 || iSecntReapeatPtIndex < 0 || iFirstReapeatPtIndex > iSecntReapeatPtIndex)
            {
                // Phase three runs the same repeat search, but walks the earlier occurrence
                // backward (j-m) while the later one walks forward (i+m), which catches a path
                // that returns in reverse.
                for (int i = 0; i < dots.Count; i++)
                {
                    int iSecntReapeatPtIndexXL = -1;
                    int iFirstReapeatPtIndexXL = -1;
                    Dot dotXL = dots.GetItem(i);

                    for (int j = 1; j < i; j++)
                    {
                        Dot dotXLSecnt = dots.GetItem(j);
                        if (BaseGeometryOper.IsDotEquel(dotXL, dotXLSecnt, 0.0001))
                        {
                            iSecntReapeatPtIndexXL = j;
                            iFirstReapeatPtIndexXL = i;
                            break;
                        }
                    }
                    if (iSecntReapeatPtIndexXL < 0 || iFirstReapeatPtIndexXL < 0)
                    {
                        continue;
                    }
                    for (int j = 1; j < dots.Count; j++)
                    {
                        int iCurIndex = iSecntReapeatPtIndexXL - j;
                        // This is the vertex one step nearer j, so the tested line runs from j-m+1
                        // to j-m.
                        int iCurIndexLast = iSecntReapeatPtIndexXL - j + 1;
                        int iNextIndex = iFirstReapeatPtIndexXL + j;
                        if (iCurIndex < 0 || iNextIndex > dots.Count - 1)
                        {
                            break;
                        }
                        Dot curFirstDot = dots.GetItem(iCurIndex);
                        Dot nextFirstDot = dots.GetItem(iNextIndex);
                        Dot curFirstDotLast = dots.GetItem(iCurIndexLast);

                        short sPassFlag = 0;
                        //反向点与后续点是否重合
                        if (BaseGeometryOper.IsDotEquel(curFirstDot, nextFirstDot, 0.0001))
                        {
                            iFirstReapeatPtIndex = iFirstReapeatPtIndexXL;
                            iSecntReapeatPtIndex = iNextIndex;
                        }
                        //点nextFirstDot是否在直线curFirstDotLast->curFirstDot上
                        else if (BaseGeometryOper.IsDotAtLin0(nextFirstDot, curFirstDotLast, curFirstDot, ref sPassFlag, 0.0001))
                        {
                            iFirstReapeatPtIndex = iFirstReapeatPtIndexXL;
                            iSecntReapeatPtIndex = iNextIndex;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (iFirstReapeatPtIndex < 0 || iSecntReapeatPtIndex < 0 || iFirstReapeatPtIndex > iSecntReapeatPtIndex)
                    {
                        continue;
                    }
                    //左右扩张相等 -- 需要添加上额外的节点
                    short spPassFlagXL = 0;
                    int iIndexLeftNext = iSecntReapeatPtIndexXL + 1;
                    int iIndexRightNext = iFirstReapeatPtIndexXL - 1;

                    Dot dotLeftNext = dots.GetItem(iIndexLeftNext);
                    Dot dotRightNext = dots.GetItem(iIndexRightNext);
                    Dot dotXLFirstPt = dots.GetItem(iSecntReapeatPtIndexXL);
                    // Widening here uses the vertex after j and the vertex before i.
                    if (iIndexRightNext > iSecntReapeatPtIndexXL)
                    {
                        if (BaseGeometryOper.IsDotAtLin0(dotRightNext, dotLeftNext, dotXLFirstPt, ref spPassFlagXL, 0.0001))
                        {
                            iFirstReapeatPtIndex = iIndexRightNext;
                        }
                    }
                    break;
                }
            }

            if (iFirstReapeatPtIndex >= 0 && iSecntReapeatPtIndex >= 0)
            {
                //对交叉坐标进行处理,从最后一个删除到第一个
                bool bDelChange = false;
                // Deleting from the highest index down keeps the lower indices pointing at the
                // same vertices; for range 3..4, index 4 goes first and then 3.
                for (int i = iSecntReapeatPtIndex; i >= iFirstReapeatPtIndex; i--)
                {
                    bool bRs = varLine.Delete(i);
                    if (bRs)
                    {
                        bDelChange = true;
                    }
                }

                //递归去删除
                if (bDelChange)
                {
                    // After a successful deletion the shortened line gets another full pass to
                    // remove further overlaps. Its result is ignored because this call already
                    // reports a change.
                    DealSelfOverlayLine(ref varLine);
                }
                if (bDelChange)
                {
                    return true;
                }
            }
            // Returned when no range was found or no deletion succeeded, in which case the line is
            // unchanged.
            return false;
        }        
    }
}
