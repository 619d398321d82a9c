/*
 * Builds boundary lines and boundary points for a survey polygon, then trims both feature classes
 * to it. geo_ctor_jzdjzx first gathers the IDs of existing lines that intersect the polygon. It
 * then writes new lines from the polygon's first ring, split either at sharp corners or at every
 * vertex, and adds a point at a split wherever none lies within a small tolerance. All gathered
 * and new line IDs go through one ClipArc call. After that, lines flagged against the ring and
 * two-dot chords joining non-adjacent ring vertices are deleted, and points flagged against the
 * ring are removed. geo_get_ysdm reads a layer's code from an XML configuration file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Data;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using Bridador.DcMainUI;

using Bridador.GisOper;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.Code;
using MapGIS.GeoObjects.Geometry;
using MapGIS.Analysis.SpatialAnalysis;


namespace Bridador.SurveyAlter
{
    /// <summary>
    /// Static helpers that hold no state, so each call works only on the feature classes and
    /// polygon passed in.
    /// </summary>
    public class AO_MG_GEOOPER
    {
        /// <summary>
        /// Needs both classes and the polygon and returns silently if any is null. dAngle is a
        /// threshold in degrees: above zero, the ring is split only at vertices sharper than it;
        /// otherwise it is split into one line per edge. The build, clip and prune phases must run
        /// in this order because the pruning queries read the clipped result.
        /// </summary>
        public static void geo_ctor_jzdjzx(SFeatureCls sfcls_jzx, SFeatureCls sfcls_jzd, GeoPolygon poly, int dAngle)
        {
            if (poly == null || sfcls_jzx == null || sfcls_jzd == null) return;

            // Half-width of the square search box used to match points. A vertex at (10, 20) is
            // matched by anything intersecting the rectangle from (9.999999, 19.999999) to
            // (10.000001, 20.000001).
            Double dEsp = 0.000001;
            //查询所有与调查区域相交的界址线
            QueryDef qrDef = new QueryDef();
            qrDef.SetSpatial(poly, SpaQueryMode.SpaQueryModeIntersect);
            qrDef.CursorType = SetCursorType.CursorTypeUpdate | SetCursorType.CursorTypeDynamic;

            //用于存储相交部分裁切后成果
            ObjectIDs oIds_temp = new ObjectIDs();

            // Existing lines touching the polygon are collected so that the later clip also cuts
            // them, not only the lines created here.
            RecordSet rd = sfcls_jzx.Select(qrDef);
            if (rd != null && rd.Count > 0)
            {
                rd.MoveFirst();
                while (!rd.IsEOF)
                {
                    ObjectID oid = new ObjectID();
                    oid.Int64Val = rd.CurrentID;
                    oIds_temp.Append(oid);
                    rd.MoveNext();
                }
            }

            // Reg holds the polygon's first ring as 2D dots and is the region every later
            // IsDotInReg test uses. dicFillAngle maps each ring vertex index to its position so
            // that chords between vertices can be recognised later.
            Dots[] Reg = new Dots[1];
            Dictionary<int, Dot> dicFillAngle = new Dictionary<int, Dot>();
            // Only the first line of the first ring is used; other rings or lines are ignored.
            if (poly.CircleNum > 0)
            {
                GeoLines lines = poly.Get(0);
                if (lines.Count > 0)
                {
                    GeoVarLine line = lines[0] as GeoVarLine;
                    if (line != null)
                    {
                        Dots3D dots = line.Get3Dots();
                        Reg[0] = line.Get2Dots();
                        if (dots != null)
                        {
                            QueryDef defTmp = new QueryDef();
                            //补角
                            if (dAngle > 0)
                            {
                                //判断是否有小于指定角度的角
                                List<int> lAngle = new List<int>();
                                // The last dot is treated as the closing repeat of the first, so a
                                // ring of six dots has five distinct vertices, indices 0 to 4, and
                                // index arithmetic wraps modulo that count.
                                int iNodeCnt = dots.Count - 1;
                                for (int i = 0; i < iNodeCnt; i++)
                                {
                                    // For i = 0 the previous vertex is the last distinct one,
                                    // iNodeCnt - 1; otherwise it is i - 1. The next vertex wraps
                                    // the same way through the modulo.
                                    int indexPre = (i == 0 ? iNodeCnt - 1 - i : i - 1);
                                    int indexAft = (i + 1) % iNodeCnt;
                                    Dot3D dotPre = dots.GetItem(indexPre);
                                    Dot3D dotCur = dots.GetItem(i);
                                    Dot3D dotAft = dots.GetItem(indexAft);
                                    // Directions to both neighbours are taken as atan2 bearings
                                    // normalised to 0 to 360 degrees, so their absolute difference
                                    // is the angle at the vertex measured one way round.
                                    double dAnglePre = Math.Atan2(dotPre.Y - dotCur.Y, dotPre.X - dotCur.X) * 180 / Math.PI;
                                    dAnglePre = dAnglePre < 0 ? 360 + dAnglePre : dAnglePre;
                                    double dAngleAft = Math.Atan2(dotAft.Y - dotCur.Y, dotAft.X - dotCur.X) * 180 / Math.PI;
                                    dAngleAft = dAngleAft < 0 ? 360 + dAngleAft : dAngleAft;
                                    double dIncludeAngle = Math.Abs(dAnglePre - dAngleAft);
                                    // A difference near 0 and a difference near 360 both mean a
                                    // sharp corner. With dAngle = 10, bearings 0 and 355 give 355,
                                    // which exceeds 350, so the vertex is marked.
                                    if (dIncludeAngle < dAngle || dIncludeAngle > 360 - dAngle)
                                    {
                                        lAngle.Add(i);
                                    }
                                    // Every vertex is recorded, sharp or not, so the chord test
                                    // later sees all of them.
                                    dicFillAngle.Add(i, new Dot(dotCur.X, dotCur.Y));
                                }

                                int lAngleCnt = lAngle.Count;
                                if (lAngleCnt > 0)
                                {
                                    // Repeating the first sharp index makes lAngle[i + 1] valid on
                                    // the last pass and closes the ring back where it started.
                                    lAngle.Add(lAngle[0]);
                                    //循环处理有小角度的线元素
                                    for (int i = 0; i < lAngleCnt; i++)
                                    {
                                        GeoVarLine vlTmp = new GeoVarLine();
                                        int iIndexBegin = lAngle[i];
                                        int iIndexEnd = lAngle[i + 1];
                                        // Number of steps from one sharp vertex to the next,
                                        // wrapping past the end. With five vertices and sharp
                                        // indices 1 and 3, the pass from 1 to 3 takes 2 steps
                                        // (dots 1, 2, 3). The pass from 3 to 1 takes 1 - 3 + 5 = 3
                                        // steps (dots 3, 4, 0, 1). With a single sharp vertex,
                                        // begin equals end and the line runs the whole ring.
                                        int iLenCnt = iIndexBegin < iIndexEnd ? iIndexEnd - iIndexBegin : iIndexEnd - iIndexBegin + iNodeCnt;
                                        for (int j = 0; j <= iLenCnt; j++)
                                        {
                                            Dot3D dot = dots.GetItem(iIndexBegin);
                                            // Z is dropped, so every created geometry is written
                                            // flat at 0.
                                            vlTmp.Append(new Dot3D(dot.X, dot.Y, 0));
                                            iIndexBegin = (iIndexBegin + 1) % iNodeCnt;
                                        }

                                        // A positive ID from Append counts as success, and only
                                        // then is the new line queued for clipping.
                                        long iRv = sfcls_jzx.Append(vlTmp, null, null);
                                        if (iRv > 0)
                                        {
                                            ObjectID oid = new ObjectID();
                                            oid.Int64Val = iRv;
                                            oIds_temp.Append(oid);
                                        }

                                        //界址点
                                        Dot3D dotJzd = dots.GetItem(lAngle[i]);
                                        // A boundary point is added at the sharp vertex that
                                        // starts this line unless one already lies within the
                                        // tolerance box.
                                        defTmp.SetRect(
                                                 new Rect(dotJzd.X - dEsp,
                                                     dotJzd.Y - dEsp,
                                                     dotJzd.X + dEsp,
                                                     dotJzd.Y + dEsp),
                                                  SpaQueryMode.SpaQueryModeIntersect);

                                        RecordSet rJzd = sfcls_jzd.Select(defTmp);
                                        RecordSet rJzx = sfcls_jzx.Select(defTmp);
                                        if (rJzd == null || rJzd.Count == 0)
                                        {
                                            GeoPoints ptsTmp = new GeoPoints();
                                            ptsTmp.Append(new Dot3D(dotJzd.X, dotJzd.Y, 0));
                                            sfcls_jzd.Append(ptsTmp, null, null);


                                        }
                                    }
                                }
                                else//使用自动补角流程
                                {
                                    // No vertex is sharper than the threshold, so the whole ring,
                                    // closing dot included, becomes one line and no point is added
                                    // here.
                                    int iNodeCounts = dots.Count;

                                    GeoVarLine vlTmp = new GeoVarLine();
                                    for (int i = 0; i < iNodeCounts; i++)
                                    {
                                        Dot3D dotTmp = dots.GetItem(i);
                                        vlTmp.Append(new Dot3D(dotTmp.X, dotTmp.Y, 0));
                                    }
                                    long iRv = sfcls_jzx.Append(vlTmp, null, null);
                                    if (iRv > 0)
                                    {
                                        ObjectID oid = new ObjectID();
                                        oid.Int64Val = iRv;
                                        oIds_temp.Append(oid);
                                    }
                                }
                            }
                            else
                            {
                                //直接生成线元素
                                int iPtsCnt = dots.Count;
                                // Each edge from dot i to dot i + 1 becomes a two-dot line. The
                                // closing dot serves only as an end, so n dots give n - 1 lines
                                // and keys 0 to n - 2 in dicFillAngle.
                                for (int i = 0; i < iPtsCnt - 1; i++)
                                {
                                    Dot3D dotBegin = dots.GetItem(i);
                                    Dot3D dotEnd = dots.GetItem(i + 1);
                                    GeoVarLine vlTmp = new GeoVarLine();
                                    vlTmp.Append(new Dot3D(dotBegin.X, dotBegin.Y, 0));
                                    vlTmp.Append(new Dot3D(dotEnd.X, dotEnd.Y, 0));

                                    long iRv = sfcls_jzx.Append(vlTmp, null, null);
                                    if (iRv > 0)
                                    {
                                        ObjectID oid = new ObjectID();
                                        oid.Int64Val = iRv;
                                        oIds_temp.Append(oid);
                                    }

                                    //界址点
                                    defTmp.SetRect(
                                              new Rect(dotBegin.X - dEsp,
                                                  dotBegin.Y - dEsp,
                                                  dotBegin.X + dEsp,
                                                  dotBegin.Y + dEsp),
                                               SpaQueryMode.SpaQueryModeIntersect);

                                    // A point is placed at the start of each edge when none is
                                    // found nearby; since the closing dot repeats the first, the
                                    // whole ring is covered.
                                    RecordSet rdResult = sfcls_jzd.Select(defTmp);
                                    if (rdResult == null || rdResult.Count == 0)
                                    {
                                        GeoPoints ptTmp = new GeoPoints();
                                        ptTmp.Append(new Dot3D(dotBegin.X, dotBegin.Y, 0));
                                        sfcls_jzd.Append(ptTmp, null, null);
                                    }

                                    dicFillAngle.Add(i, new Dot(dotBegin.X, dotBegin.Y));
                                }
                            }
                        }
                    }
                }
            }

            //界址线裁切处理
            SpatialAnalysis spTmp = new SpatialAnalysis();
            ObjectIDs oIdsSuccess = null;
            ObjectIDs oIdsFailed = null;
            spTmp.ShowBar = false;
            bool bSet = spTmp.SetClipType(ClipRefMode.RegionAndDel | ClipRefMode.ModifyArc | ClipRefMode.Perservish);
            // Clips every collected line ID, existing and new, in one pass using the flags just
            // set. The ID list and the analysis object are released right after.
            bool bolClip = spTmp.ClipArc(sfcls_jzx, oIds_temp, out oIdsSuccess, out oIdsFailed);
            oIds_temp.Dispose();
            spTmp.Dispose();

            //同一区域处理
            int iCount = dicFillAngle.Count;
            // Gathers, in pairs, the start and end dots of each line chosen for deletion.
            List<Dot> ptLines = new List<Dot>();
            QueryDef qrDef_temp = new QueryDef();
            qrDef_temp.SetSpatial(poly, SpaQueryMode.SpaQueryModeIntersect);
            qrDef_temp.CursorType = SetCursorType.CursorTypeUpdate | SetCursorType.CursorTypeDynamic;

            // The polygon is queried again so that the clipped geometry, not the pre-clip lines,
            // is examined.
            RecordSet rd_temp = sfcls_jzx.Select(qrDef_temp);
            if (rd_temp != null && rd_temp.Count > 0)
            {
                List<long> OIDS = new List<long>();
                rd_temp.MoveFirst();
                while (!rd_temp.IsEOF)
                {
                    GeoVarLine gLine = rd_temp.Geometry as GeoVarLine;
                    if (gLine != null)
                    {
                        bool bCross = gLine.Crosses(poly);
                        Dots3D dots = gLine.Get3Dots();
                        if (dots != null && dots.Count >= 2)
                        {
                            Dot3D dot0 = dots.GetItem(0);
                            Dot3D dot1 = dots.GetItem(1);
                            Dot3D dotLast = dots.GetItem(dots.Count - 1);

                            GeoPoint gPt1 = new GeoPoint(new Dot3D(dot0.X, dot0.Y, 0));
                            GeoPoint gPt2 = new GeoPoint(new Dot3D(dot1.X, dot1.Y, 0));

                            short iValue0 = BaseGeometryOper.IsDotInReg(new Dot(dot0.X, dot0.Y), Reg, 0);
                            short iValue1 = BaseGeometryOper.IsDotInReg(new Dot(dot1.X, dot1.Y), Reg, 0);

                            // A line is deleted when its first or its second dot gets 2 from
                            // IsDotInReg against Reg.
                            if (iValue0 == 2 || iValue1 == 2)
                            {
                                ptLines.Add(new Dot(dot0.X, dot0.Y));
                                ptLines.Add(new Dot(dotLast.X, dotLast.Y));
                                OIDS.Add(rd_temp.CurrentID);//真相交的加入删除列表

                            }
                            else if (dots.Count == 2)
                            {
                                // For a two-dot line, finds which ring vertices coincide with its
                                // ends within dEsp.
                                var pt_cross = dicFillAngle.Where(g =>
                                            (Math.Abs(g.Value.X - dot0.X) < dEsp && Math.Abs(g.Value.Y - dot0.Y) < dEsp)
                                            || (Math.Abs(g.Value.X - dot1.X) < dEsp && Math.Abs(g.Value.Y - dot1.Y) < dEsp)
                                          ).Select(g => g.Key).ToList();
                                // Exactly two matches are required; a line with only one end on a
                                // vertex is left alone.
                                if (pt_cross.Count == 2)
                                {
                                    int iDis = Math.Abs(pt_cross[0] - pt_cross[1]);
                                    // Indices that differ by 1, or by iCount - 1 across the wrap,
                                    // are neighbouring vertices and form a real edge, which is
                                    // kept. With five vertices, keys 0 and 4 differ by 4, so that
                                    // line is kept. Keys 1 and 3 differ by 2, so that line is a
                                    // chord across the region and is deleted.
                                    if (iDis != 1 && iDis != iCount - 1)
                                    {
                                        ptLines.Add(new Dot(dot0.X, dot0.Y));
                                        ptLines.Add(new Dot(dotLast.X, dotLast.Y));
                                        OIDS.Add(rd_temp.CurrentID);//拓扑相交的加入删除列表
                                    }
                                }
                            }
                        }
                    }
                    rd_temp.MoveNext();
                }

                // Deletions wait until the cursor walk has finished, so the record set being read
                // is not changed under it.
                foreach (long OID in OIDS)
                {
                    // With a positive dAngle, each stored end dot gets a boundary point if none is
                    // nearby, so places where deleted lines met others stay marked.
                    if (dAngle > 0)
                    {
                        QueryDef def = new QueryDef();
                        //对所有断开点加界址点
                        foreach (Dot ptTmp in ptLines)
                        {
                            def.SetRect(new Rect(ptTmp.X - dEsp,
                                ptTmp.Y - dEsp,
                                ptTmp.X + dEsp,
                                ptTmp.Y + dEsp),
                                SpaQueryMode.SpaQueryModeIntersect);

                            RecordSet rd1 = sfcls_jzd.Select(def);
                            if (rd1 == null || rd1.Count == 0)
                            {
                                GeoPoints ptT = new GeoPoints();
                                ptT.Append(new Dot3D(ptTmp.X, ptTmp.Y, 0));
                                sfcls_jzd.Append(ptT, null, null);
                            }
                        }
                    }
                    sfcls_jzx.Delete(OID);
                }
            }

            //界址点处理，外部点删除
            QueryDef qrDef2 = new QueryDef();
            // Points fully inside the polygon are fetched, and those that IsDotInReg scores 2
            // against Reg are deleted.
            qrDef2.SetSpatial(poly, SpaQueryMode.SpaQueryModeFullInclude);
            qrDef2.CursorType = SetCursorType.CursorTypeUpdate | SetCursorType.CursorTypeDynamic;
            RecordSet rd_temp2 = sfcls_jzd.Select(qrDef2);
            if (rd_temp2 != null && rd_temp2.Count > 0)
            {
                List<long> OIDS = new List<long>();
                rd_temp2.MoveFirst();
                while (!rd_temp2.IsEOF)
                {
                    // Both single points and multi-point geometries are accepted; for a
                    // multi-point, only its first dot is tested.
                    Dot3D dot = null;
                    if (rd_temp2.Geometry is GeoPoint)
                    {
                        dot = (rd_temp2.Geometry as GeoPoint).Get();
                    }
                    else if (rd_temp2.Geometry is GeoPoints)
                    {
                        dot = (rd_temp2.Geometry as GeoPoints).GetItem(0);
                    }

                    if (dot != null)
                    {
                        short iValue = BaseGeometryOper.IsDotInReg(new Dot(dot.X, dot.Y), Reg, 0);
                        if (iValue == 2) OIDS.Add(rd_temp2.CurrentID);
                    }
                    else
                    {
                        DebugTool.yDebugStr("界址点读取Dot为空！");
                    }
                    rd_temp2.MoveNext();
                }

                foreach (long OID in OIDS)
                {
                    sfcls_jzd.Delete(OID);
                }
            }
        }

        /// <summary>
        /// 获取要素代码
        /// </summary>
        public static string geo_get_ysdm(string strLyrName)
        {
            // The configuration file sits at a fixed path under the main configuration folder; if
            // it is absent, the method returns null without logging.
            string ysdmXmlPath = string.Format(@"{0}\landtool\ToolBox\要素代码赋值.xml", BaseOperate.GetMainConfigPath());

            if (File.Exists(ysdmXmlPath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, external entities and DTDs referenced by the file are not
                    // fetched while loading.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(ysdmXmlPath);
                    // The layer name is placed inside a single-quoted XPath literal to pick the
                    // Item whose LyrName matches; the first match wins.
                    XmlNode xn = xmlDoc.SelectSingleNode(string.Format("Configuration/Config/Item[@LyrName='{0}']", strLyrName));
                    if (xn == null)
                    {
                        DebugTool.yDebugStr(string.Format("读取{0}要素代码失败!", strLyrName));
                        return null;
                    }
                    // Returns the tCode attribute. If that attribute is missing, the resulting
                    // exception is caught below, logged, and null is returned.
                    return (xn.Attributes["tCode"].Value);
                }
                catch (Exception e)
                {
                    DebugTool.yDebugStr(e.Message);
                }
            }
            return null;
        }
    }
}
