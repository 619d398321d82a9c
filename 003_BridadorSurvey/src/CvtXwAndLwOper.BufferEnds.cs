/*
 * Declares shared field-name constants and a land-class ordering list for this partial class, and
 * adds routines that patch the opening where two buffer outlines end at a common crossing point.
 * SorbEndBetweenBuffReg_EquelWidth finds the crossing point on a ring of each outline and at an
 * end of each source line, and takes the neighbouring vertices on both. It classifies the ring
 * neighbours by whether they sit at a right angle to the line direction. When the classification
 * and the inside and angle checks allow it, it inserts vertices into both polygons, which are
 * passed by ref and edited in place. CalRadOf2Vec supplies the angle measurements, and
 * IsDotEndOfLine is a tolerance test for line endpoints.
 */
using System;
using System.Collections.Generic;

using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoDataBase;

using Bridador.ToolOper;

namespace Bridador.Survey
{
    public partial class CvtXwAndLwOper
    {
        public static string FLDNAME_LXDW_RADIUS = "radius";//行政单位轮廓缓冲区需要的数值类型的字段，存储其缓冲区半径
        public static string FLD_BUFF_XZDWOID = "XZDWOID";//缓冲区记录的行政单位编号字段（与图层地物的保持一致）
        /// <summary>
        /// Like the other field-name constants here, this is a public static that is not readonly,
        /// so any code that reassigns it changes the name for every user.
        /// </summary>
        public static string FLD_OID_BEFORE_REBUILD = "OID_BEFORE_REBUILD";
        /// <summary>
        /// Only the position of a code in this list carries meaning; codes are compared as strings,
        /// so entries such as "1107" and "1107A" are distinct.
        /// </summary>
        public static System.Collections.Generic.List<string> LST_DLBM_ORDER = new System.Collections.Generic.List<string>() {"1001","101","1002","1003",//农用地
      "102",//园地
      "1109","118",//其它草地、设施农用地
      "1006",//林地
      "104",//牧草地
      "1107","1107A","1107K",//水域及水利设施用地
      "106",//工矿用地
      "0301","1204","1203",//商服用地、风景名胜设施用地、公共设施用地
      "123"//交通运输用地
      };//面状数据时，图斑划分归属时的顺序，主要是解决实地面之间的间隙
        private CvtXw2TbPara m_para = null;                        //参数 
        /// <summary>
        /// 日志文件全路径
        /// </summary>
        private string m_logPath = null;
        public CvtXwAndLwOper()
        { }

        /// <summary>
        /// 弥合两个缓冲区面的相邻宽度相等的端点处的开口
        /// </summary>
        /// <param name="polyBufReg0"></param>
        /// <param name="polyBufReg1"></param>
        /// <param name="varLine0"></param>
        /// <param name="varLine1"></param>
        /// <param name="dWidth">两路线间的宽度</param>
        /// <param name="dotCross">相交的点</param>
        /// <param name="dAngle">相交的角度（当前方向）</param>
        /// <param name="bDelShortLine">是否需要删除短线段</param>
        /// <param name="dShortLineEsp">短线段判断阈值</param>
        /// <returns></returns>
        public static int SorbEndBetweenBuffReg_EquelWidth(ref GeoPolygon polyBufReg0, ref GeoPolygon polyBufReg1,
            GeoVarLine varLine0, GeoVarLine varLine1, double dWidth, Dot dotCross, double dAngle, bool bDelShortLine, double dShortLineEsp = 0.5)
        {
            // Stays -1 unless the second classification pair matches and vertices are inserted.
            // Early exits return -1 when dotCross is not an end of a line, and 0 when a check
            // decides that no patch is made.
            int result = -1;
            //步骤：
            //1、判断两个边界缓冲区的端点是否为dotCross处的端点
            //2、修改法线段的两个端点
            long nXlIndex = 0;
            // Reused below: once polyBufReg0 is handled, these two variables hold the neighbour
            // indices found on polyBufReg1's ring.
            long nAddDotBefore = 0;
            long nAddDotAfter = 0;
            long nAddDotBefore2 = 0, nAddDotAfter2 = 0;//公共边界时的相邻点

            Dot dotTest = null;
            //1、寻找环链中相应的环
            if (BridadorUseExportAPI.IsRegContainCoord(polyBufReg0, dotCross, ref nXlIndex, ref nAddDotBefore))
            {
                Dots3D dtBefore = polyBufReg0.Dots[nXlIndex];
                // Neighbours wrap around the ring and index Count-1 is never chosen. For example,
                // with Count 6 a returned index 0 gives neighbours 4 and 1, and index 4 gives 3
                // and 0.
                nAddDotBefore2 = ((nAddDotBefore <= 0) ? (dtBefore.Count - 2) : (nAddDotBefore - 1));
                nAddDotAfter2 = ((nAddDotBefore >= dtBefore.Count - 2) ? 0 : (nAddDotBefore + 1));
            }
            else
            {
                // When dotCross is not found as a ring coordinate, a vertex within 0.0001 of it is
                // searched on ring nXlIndex. The found index itself becomes the first neighbour,
                // and the next index, wrapping from Count-2 to 0, becomes the second.
                BridadorUseExportAPI.FindRegArcVertPnt(polyBufReg0, dotCross, 0.0001, nXlIndex, ref nAddDotBefore, ref dotTest);
                Dots3D dtBefore = polyBufReg0.Dots[nXlIndex];
                nAddDotBefore2 = nAddDotBefore;
                nAddDotAfter2 = ((nAddDotBefore >= dtBefore.Count - 2) ? 0 : (nAddDotBefore + 1));
            }

            Dots3D dtXlBefore = polyBufReg0.Dots[nXlIndex];
            //a)获取第一个环最近的端点
            Dot3D dot3d;
            Dot dotReg0_1 = null, dotReg0_2 = null;
            //1、获取polyBufReg0中固定的两个附近的点：第nAddDotBefore个，第nAddDotAfter个
            dot3d = dtXlBefore.GetItem((int)nAddDotBefore2);
            // The 3D vertices are reduced to 2D because every later distance, angle and inside
            // test works on Dot values.
            BaseGisOper.BaseGeometryOper.Convert3DTo2D(dot3d, ref dotReg0_1);
            // 第nAddDotAfter个
            dot3d = dtXlBefore.GetItem((int)nAddDotAfter2);
            BaseGisOper.BaseGeometryOper.Convert3DTo2D(dot3d, ref dotReg0_2);
            //2、获取varLine0中与dotCross相同的点，寻找其附近的两个点
            Dot dotTest1 = varLine0.Get2D(0);
            Dot dotTest2 = varLine0.Get2D(varLine0.DotNum - 1);

            Dot dotLink0_1 = null, dotLink0_2 = null; //varLine0中与dotCross相同的点的相邻的两个点
            // The crossing must match the first or last vertex of varLine0 within 0.0001. The next
            // one or two vertices inward along the line give the direction leading away from the
            // crossing. A two-vertex line leaves dotLink0_2 null.
            if (BaseGisOper.BaseGeometryOper.DistanceOf2Pnt(dotCross, dotTest1) < 0.0001)//varLine中第0个点即为相应的端点
            {
                dotLink0_1 = varLine0.Get2D(1);
                if (varLine0.DotNum > 2)
                {
                    dotLink0_2 = varLine0.Get2D(2);
                }
            }
            else if (BaseGisOper.BaseGeometryOper.DistanceOf2Pnt(dotCross, dotTest2) < 0.0001)
            {
                dotLink0_1 = varLine0.Get2D(varLine0.DotNum - 2);
                if (varLine0.DotNum > 2)
                {
                    dotLink0_2 = varLine0.Get2D(varLine0.DotNum - 3);
                }
            }
            else
            {
                // dotCross is not an end of varLine0, so nothing is changed.
                return -1;
            }

            //2、寻找公共边界中的相邻点坐标
            dot3d = null;
            long nXlIndex1 = 0;
            long nAddDotBefore1 = 0, nAddDotAfter1 = 0;
            Dot dotReg1_1 = null, dotReg1_2 = null;
            //a)在polyBufReg1中寻找
            Dots3D dotsPoly1 = null;
            // Same neighbour search as for polyBufReg0, now run on polyBufReg1 and writing into
            // nAddDotBefore/nAddDotAfter.
            if (BridadorUseExportAPI.IsRegContainCoord(polyBufReg1, dotCross, ref nXlIndex1, ref nAddDotBefore1))
            {
                dotsPoly1 = polyBufReg1.Dots[nXlIndex1];
                nAddDotBefore = ((nAddDotBefore1 <= 0) ? (dotsPoly1.Count - 2) : (nAddDotBefore1 - 1));
                nAddDotAfter = ((nAddDotBefore1 >= dotsPoly1.Count - 2) ? 0 : (nAddDotBefore1 + 1));
            }
            else
            {
                BridadorUseExportAPI.FindRegArcVertPnt(polyBufReg1, dotCross, 0.0001, nXlIndex1, ref nAddDotBefore1, ref dotTest);
                dotsPoly1 = polyBufReg1.Dots[nXlIndex1];
                nAddDotBefore = nAddDotBefore1;
                nAddDotAfter = ((nAddDotBefore1 >= dotsPoly1.Count - 2) ? 0 : (nAddDotBefore1 + 1));
            }

            //a)获取第二个环最近的端点
            //1、获取polyBufReg1中固定的两个附近的点：第nAddDotBefore个，第nAddDotAfter个
            dot3d = dotsPoly1.GetItem((int)nAddDotBefore);
            BaseGisOper.BaseGeometryOper.Convert3DTo2D(dot3d, ref dotReg1_1);
            // 第nAddDotAfter个
            dot3d = dotsPoly1.GetItem((int)nAddDotAfter);
            BaseGisOper.BaseGeometryOper.Convert3DTo2D(dot3d, ref dotReg1_2);
            //2、获取varLine1中与dotCross相同的点，寻找其附近的两个点
            dotTest1 = varLine1.Get2D(0);
            dotTest2 = varLine1.Get2D(varLine1.DotNum - 1);

            Dot dotLink1_1 = null, dotLink1_2 = null; //varLine1中与dotCross相同的点的相邻的两个点
            // varLine1 must also end at dotCross within 0.0001, or the method returns -1 below.
            if (BaseGisOper.BaseGeometryOper.DistanceOf2Pnt(dotCross, dotTest1) < 0.0001)//varLine中第0个点即为相应的端点
            {
                dotLink1_1 = varLine1.Get2D(1);
                if (varLine1.DotNum > 2)
                {
                    dotLink1_2 = varLine1.Get2D(2);
                }
            }
            else if (BaseGisOper.BaseGeometryOper.DistanceOf2Pnt(dotCross, dotTest2) < 0.0001)
            {
                dotLink1_1 = varLine1.Get2D(varLine1.DotNum - 2);
                if (varLine1.DotNum > 2)
                {
                    dotLink1_2 = varLine1.Get2D(varLine1.DotNum - 3);
                }
            }
            else
            {
                return -1;
            }

            //临时变量
            dot3d = null;

            //0、判断线上与交点相邻的点，若该点与交点的距离小于设定值，则延长
            if (BaseGisOper.BaseGeometryOper.DistanceOf2Pnt(dotLink0_1, dotCross) < dShortLineEsp)
            {
                //延长线段
                if (dotLink0_2 != null)//dotLink0_2存在时
                {
                    // When the first inward vertex lies closer than dShortLineEsp (default 0.5),
                    // CalRepairDot receives the crossing and both inward vertices. A non-null
                    // result replaces that vertex in the direction tests below; with no second
                    // inward vertex, the short segment is kept.
                    Dot dotNew = CalRepairDot(dotCross, dotLink0_1, dotLink0_2);
                    if (dotNew != null)
                    {
                        dotLink0_1 = dotNew;
                    }
                }
            }
            if (BaseGisOper.BaseGeometryOper.DistanceOf2Pnt(dotLink1_1, dotCross) < dShortLineEsp)
            {
                //延长线段
                if (dotLink1_2 != null)//dotLink1_2存在时
                {
                    Dot dotNew = CalRepairDot(dotCross, dotLink1_1, dotLink1_2);
                    if (dotNew != null)
                    {
                        dotLink1_1 = dotNew;
                    }
                }
            }

            //1、临时变量
            Dot dotBefore = null;   //方向与dotReg0的方向一致的弧段交点
            Dot dotAfter = null;    //方向与dotReg1的方向一致的弧段交点
            // Set true only when dotReg0_1 is classified as the before point; it selects which
            // branch runs in both inside/angle checks further down.
            bool isChangeTarget = false;
            {
                double dAngleTest;
                Dot dotTestBefore, dotTestAfter;
                dotTestBefore = new Dot(dotReg0_1.X - dotCross.X, dotReg0_1.Y - dotCross.Y);
                dotTestAfter = new Dot(dotLink0_1.X - dotCross.X, dotLink0_1.Y - dotCross.Y);
                dAngleTest = BaseGisOper.BaseGeometryOper.CalAngleOf2Vec(dotTestBefore, dotTestAfter);
                // A ring neighbour is classified only when its angle to the line direction at
                // dotCross is within 0.0001 rad of +π/2 (before) or -π/2 (after). For example,
                // 1.57075 counts as before, and 1.5 leaves both points null.
                if (dAngleTest < System.Math.PI / 2 + 0.0001 && dAngleTest > System.Math.PI / 2 - 0.0001)
                {
                    dotBefore = dotReg0_1;
                    isChangeTarget = true;
                }
                else if (dAngleTest < -System.Math.PI / 2 + 0.0001 && dAngleTest > -System.Math.PI / 2 - 0.0001)
                {
                    dotAfter = dotReg0_1;
                    isChangeTarget = false;
                }
            }

            // The second neighbour is tested only if the first gave no match. It never sets
            // isChangeTarget, even when it turns out to be the before point.
            if (isChangeTarget== false&&dotAfter == null)
            {
                double dAngleTest;
                Dot dotTestBefore, dotTestAfter;
                dotTestBefore = new Dot(dotReg0_2.X - dotCross.X, dotReg0_2.Y - dotCross.Y);
                dotTestAfter = new Dot(dotLink0_1.X - dotCross.X, dotLink0_1.Y - dotCross.Y);
                dAngleTest = BaseGisOper.BaseGeometryOper.CalAngleOf2Vec(dotTestBefore, dotTestAfter);
                if (dAngleTest < System.Math.PI / 2 + 0.0001 && dAngleTest > System.Math.PI / 2 - 0.0001)
                {
                    dotBefore = dotReg0_2;
                }
                else if (dAngleTest < -System.Math.PI / 2 + 0.0001 && dAngleTest > -System.Math.PI / 2 - 0.0001)
                {
                    dotAfter = dotReg0_2;
                }
            }

            //临时变量
            dot3d = null;
            Dot dot1Before = null;   //方向与dotReg1的方向一致的弧段交点
            Dot dot1After = null;    //方向与dotReg1的方向一致的弧段交点

            {
                double dAngle1Test;
                Dot dot1TestBefore, dot1TestAfter;
                dot1TestBefore = new Dot(dotReg1_1.X - dotCross.X, dotReg1_1.Y - dotCross.Y);
                dot1TestAfter = new Dot(dotLink1_1.X - dotCross.X, dotLink1_1.Y - dotCross.Y);
                dAngle1Test = BaseGisOper.BaseGeometryOper.CalAngleOf2Vec(dot1TestBefore, dot1TestAfter);
                if (dAngle1Test < System.Math.PI / 2 + 0.0001 && dAngle1Test > System.Math.PI / 2 - 0.0001)
                {
                    dot1Before = dotReg1_1;
                }
                else if (dAngle1Test < -System.Math.PI / 2 + 0.0001 && dAngle1Test > -System.Math.PI / 2 - 0.0001)
                {
                    dot1After = dotReg1_1;
                }
            }

            // When dotReg1_1 was not the after point, the second ring neighbour of polyBufReg1 is
            // tested against the same line direction.
            if (dot1After == null)
            {
                double dAngle1Test;
                Dot dot1TestBefore, dot1TestAfter;
                dot1TestBefore = new Dot(dotReg1_2.X - dotCross.X, dotReg1_2.Y - dotCross.Y);
                dot1TestAfter = new Dot(dotLink1_1.X - dotCross.X, dotLink1_1.Y - dotCross.Y);
                dAngle1Test = BaseGisOper.BaseGeometryOper.CalAngleOf2Vec(dot1TestBefore, dot1TestAfter);
                if (dAngle1Test < System.Math.PI / 2 + 0.0001 && dAngle1Test > System.Math.PI / 2 - 0.0001)
                {
                    dot1Before = dotReg1_2;
                }
                else if (dAngle1Test < -System.Math.PI / 2 + 0.0001 && dAngle1Test > -System.Math.PI / 2 - 0.0001)
                {
                    dot1After = dotReg1_2;
                }
            }
            else if (dotBefore == null && dotLink1_2 != null)
            {
                // Reached when dotReg1_1 was the after point but polyBufReg0 produced no before
                // point. dotReg1_2 is then tested against the line's second inward vertex, which
                // can set dot1Before or overwrite dot1After.
                double dAngle1Test;
                Dot dot1TestBefore, dot1TestAfter;
                dot1TestBefore = new Dot(dotReg1_2.X - dotCross.X, dotReg1_2.Y - dotCross.Y);
                dot1TestAfter = new Dot(dotLink1_2.X - dotCross.X, dotLink1_2.Y - dotCross.Y);
                dAngle1Test = BaseGisOper.BaseGeometryOper.CalAngleOf2Vec(dot1TestBefore, dot1TestAfter);
                if (dAngle1Test < System.Math.PI / 2 + 0.0001 && dAngle1Test > System.Math.PI / 2 - 0.0001)
                {
                    dot1Before = dotReg1_2;
                }
                else if (dAngle1Test < -System.Math.PI / 2 + 0.0001 && dAngle1Test > -System.Math.PI / 2 - 0.0001)
                {
                    dot1After = dotReg1_2;
                }
            }

            //4、获取polyBufReg1中对应的环
            Dots3D[] geoCollection1 = polyBufReg1.Dots;

            Dots3D dt1 = geoCollection1[nXlIndex1];

            double dAngleBef;
            long lIndexTmp;
            // The dotBefore/dot1After pair can only return 0 or fall through and never edits
            // geometry. It returns 0 when the tested point lies inside polyBufReg0 or makes less
            // than a right angle with the line direction at dotCross.
            if (dotBefore != null && dot1After != null)
            {
                Dots3D[] dts0 = polyBufReg0.Dots;
                Dots[] dts11 = null;
                BaseGisOper.BaseGeometryOper.Convert3DTo2D(dts0, ref dts11);
                if (isChangeTarget)
                {
                    if (BaseGisOper.BaseGeometryOper.IsDotInReg(dot1After, dts11, 0) > 0)
                    {
                        return 0;
                    }
                    // CalRadOf2Vec returns 0 for a null argument, so a two-vertex varLine0
                    // (dotLink0_2 null) always ends here with 0.
                    dAngleBef = CalRadOf2Vec(dotCross, dotLink0_2, dot1After);
                    if (Math.Abs(dAngleBef) < Math.PI / 2)
                    {
                        return 0;
                    }
                }
                else
                {
                    if (BaseGisOper.BaseGeometryOper.IsDotInReg(dotBefore, dts11, 0) > 0)
                    {
                        return 0;
                    }
                    dAngleBef = CalRadOf2Vec(dotCross, dotLink0_1, dotBefore);
                    if (Math.Abs(dAngleBef) < Math.PI / 2)
                    {
                        return 0;
                    }
                }
            }

            // Only the dot1Before/dotAfter pair leads to inserted vertices. Both branches first
            // reject the patch when dot1Before falls inside polyBufReg0's rings or forms an acute
            // angle at dotCross.
            if (dot1Before != null && dotAfter != null)
            {
                Dots3D[] dts1 = polyBufReg0.Dots;
                Dots[] dts11 = null;
                BaseGisOper.BaseGeometryOper.Convert3DTo2D(dts1, ref dts11);
                if (isChangeTarget == false)
                {
                    if (BaseGisOper.BaseGeometryOper.IsDotInReg(dot1Before, dts11, 0) > 0)
                    {
                        return 0;
                    }
                    dAngleBef = CalRadOf2Vec(dotCross, dotLink1_2, dot1Before);
                    if (Math.Abs(dAngleBef) < Math.PI / 2)
                    {
                        return 0;
                    }
                }
                else
                {
                    if (BaseGisOper.BaseGeometryOper.IsDotInReg(dot1Before, dts11, 0) > 0)
                    {
                        return 0;
                    }
                    dAngleBef = CalRadOf2Vec(dotCross, dotLink1_1, dot1Before);
                    if (Math.Abs(dAngleBef) < Math.PI / 2)
                    {
                        return 0;
                    }
                }

                // An empty ring on polyBufReg1 ends the call with 0, before polyBufReg0 is
                // touched.
                if (dt1.Count == 0)
                {
                    return 0;
                }
                // The insertion position in polyBufReg0's ring depends on which ring neighbour is
                // nearer to the line's inward vertex. If dotReg0_1 is nearer, for example 0.3
                // against 0.8, dotCross goes at Count-2; otherwise it goes at 0.
                if (BridadorUseExportAPI.DistanceOf2Dot(dotReg0_1, dotLink0_1) <
                    BridadorUseExportAPI.DistanceOf2Dot(dotReg0_2, dotLink0_1))
                {
                    lIndexTmp = dtXlBefore.Count - 2;
                }
                else
                {
                    lIndexTmp = 0;
                }
                // polyBufReg0 is edited before polyBufReg1. Both are ref parameters, so the
                // caller's objects reflect the inserted vertices when 0 is returned from here.
                BridadorUseExportAPI.AddCoordinate(ref polyBufReg0, nXlIndex, lIndexTmp, dotCross);//动态增加点
                // When both outlines use the same ring index, dotCross is also inserted in
                // polyBufReg1 at the neighbour position found for it, and dot1Before is inserted
                // into polyBufReg1; otherwise only dot1Before is inserted.
                if (nXlIndex == nXlIndex1)
                {
                    BridadorUseExportAPI.AddCoordinate(ref polyBufReg1, nXlIndex1, nAddDotAfter, dotCross);
                    BridadorUseExportAPI.AddCoordinate(ref polyBufReg1, nXlIndex1, nAddDotAfter1, dot1Before);
                }
                else
                {
                    BridadorUseExportAPI.AddCoordinate(ref polyBufReg1, nXlIndex1, nAddDotAfter1, dot1Before);
                }
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// 计算三个点构成的两个向量之间的夹角
        /// </summary>
        /// <param name="dotCross"></param>
        /// <param name="dot1"></param>
        /// <param name="dot2"></param>
        /// <returns></returns>
        public static double CalRadOf2Vec(Dot dotCross, Dot dot1, Dot dot2)
        {
            // A null point yields 0 rather than an error. Callers compare the absolute value with
            // π/2, so a missing point counts as an acute angle.
            if ((dotCross == null) || (dot1 == null) || (dot2 == null)) return 0;
            double dRet = 0;
            // Both points are shifted to be relative to dotCross, so the angle is measured at the
            // crossing; its sign and range come from CalAngleOf2Vec.
            Dot dotTest1 = new Dot(dot1.X - dotCross.X, dot1.Y - dotCross.Y);
            Dot dotTest2 = new Dot(dot2.X - dotCross.X, dot2.Y - dotCross.Y);

            dRet = BaseGisOper.BaseGeometryOper.CalAngleOf2Vec(dotTest1, dotTest2);
            return dRet;
        }

        /// <summary>
        /// 判定点是否在线的某个端点dEsp范围之内
        /// </summary>
        /// <param name="dot"></param>
        /// <param name="varLine"></param>
        /// <param name="dEsp"></param>
        /// <returns></returns>
        private static bool IsDotEndOfLine(Dot dot, GeoVarLine varLine, double dEsp)
        {
            if ((dot == null) || (varLine == null))
            {
                return false;
            }
            // An empty line is rejected before Get2D reads its first and last vertices.
            if (varLine.DotNum == 0)
            {
                return false;
            }
            Dot dotTest1 = varLine.Get2D(0);
            Dot dotEnd1 = varLine.Get2D(varLine.DotNum - 1);

            // Only the two endpoints are compared and interior vertices are ignored. The test is
            // strict, so a point exactly dEsp away does not count as an end.
            if (BaseGisOper.BaseGeometryOper.DistanceOf2Pnt(dot, dotTest1) < dEsp)
            {
                return true;
            }
            if (BaseGisOper.BaseGeometryOper.DistanceOf2Pnt(dot, dotEnd1) < dEsp)
            {
                return true;
            }

            return false;
        }
    }
}
