/*
 * Inserts new points into the "界址点" layer at the positions held in GApp.g_iaTool._sfclsPnt, and
 * splits the "界址线" line each one lies on. For each position, Oper looks for exactly one line
 * inside a small square around it. GetVDot then projects the position onto every segment of that
 * line, and the segment nearest to it is used. The line is replaced by two new lines that meet at
 * the projected point, and a point is added there. At the end, the IDs of the new points and lines
 * are passed to the default-value helpers.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 新增界址点
    /// </summary>
    public class AO_MG_AddJzd : MG_AlterOper
    {
        public AO_MG_AddJzd()
        {
            m_bShowProgress = true;
        }

        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null) return false;
            string strLyrName = null;
            string strPrecision = null;
            //判断编辑点查找界址线的阈值，默认为0.0000001
            double dTol = 0.0000001;
            GetPara(OPER_PARNAME.strLyrName, out strLyrName, false);
            GetPara(OPER_PARNAME.strPrecision, out strPrecision, false);
            // A precision that is blank or does not parse as a double leaves dTol at its default.
            // Any parsed value replaces it, including zero or a negative value.
            if (!string.IsNullOrWhiteSpace(strPrecision))
            {
                double dPre = 0;
                if (double.TryParse(strPrecision, out dPre))
                {
                    dTol = dPre;
                }
            }
            // The layer name must be configured, even though the two layers used below are looked
            // up by their fixed names.
            if (string.IsNullOrWhiteSpace(strLyrName))
            {
                strErrorContent = "变更步骤未配置图层名称！";
                return false;
            }
            MG_LayerInfo tmpLyrInfo = mg_contextObj.GetTmpLayerInfo("界址点");
            MG_LayerInfo tmpLyrInfoJzx = mg_contextObj.GetTmpLayerInfo("界址线");
            if (tmpLyrInfo == null)
            {
                strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", strStepName, "界址点");
                return false;
            }
            else if (tmpLyrInfoJzx == null)
            {
                strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", strStepName, "界址线");
                return false;
            }

            // An empty or missing class of positions ends the operation before anything is
            // changed.
            if (GApp.g_iaTool._sfclsPnt == null || GApp.g_iaTool._sfclsPnt.Count == 0)
            {
                strErrorContent = "未找到新增点位置！";
                return false;
            }
            // A "界址线" layer with no features means no line can be split, so the operation stops
            // here.
            if (tmpLyrInfoJzx.TmpSFCls == null || tmpLyrInfoJzx.TmpSFCls.Count == 0)
            {
                strErrorContent = "当前新增界址点不在界址线上，请开启捕捉后再次尝试！";
                return false;
            }
            // This is the point count before any insertion. It is compared with the count at the
            // end to tell whether at least one point was appended.
            int iMaxID = tmpLyrInfo.TmpSFCls.Count;
            var selJzdID = new List<long>();
            var selJzxID = new List<long>();


            // A query with CURSOR_SEL_NONE and no filter is used to walk every record of the
            // position class.
            QueryDef queryDef0 = new QueryDef();
            queryDef0.CursorType = CursorTypeConst.CURSOR_SEL_NONE;
            RecordSet recordSet0 = GApp.g_iaTool._sfclsPnt.Select(queryDef0);
            if (recordSet0 != null && recordSet0.Count > 0)
            {
                recordSet0.MoveFirst();
                while (!recordSet0.IsEOF)
                {
                    Dot3D tmpDot = null;
                    if (recordSet0.Geometry is GeoPoint)
                    {
                        tmpDot = (recordSet0.Geometry as GeoPoint).Get();
                    }
                    else if (recordSet0.Geometry is GeoPoints)
                    {
                        // For a multi-point geometry, only its first dot is used as the insert
                        // position.
                        tmpDot = (recordSet0.Geometry as GeoPoints).GetDots().GetItem(0);
                    }
                    if (tmpDot != null)
                    {
                        //查找界址线
                        QueryDef spaQueryDef = new QueryDef();
                        spaQueryDef.CursorType = CursorTypeConst.CURSOR_SEL_ALL;
                        // The search square has a half-width of dTol. With the default 0.0000001,
                        // it is 0.0000002 wide and centred on the position.
                        spaQueryDef.SetRect(new Rect(tmpDot.X - dTol, tmpDot.Y - dTol, tmpDot.X + dTol, tmpDot.Y + dTol), SpaQueryMode.SPA_AREANEAR);
                        RecordSet recordSetJzx = tmpLyrInfoJzx.TmpSFCls.Select(spaQueryDef);
                        // Exactly one line must be found. With zero or several candidates, the
                        // position is logged and skipped, and no point is added for it.
                        if (recordSetJzx != null && recordSetJzx.Count == 1)
                        {
                            recordSetJzx.MoveFirst();
                            GeoVarLine geoVarLine = recordSetJzx.Geometry as GeoVarLine;
                            if (geoVarLine != null)
                            {
                                Dot tmpDotMin = new Dot(0, 0);
                                var dots3D = geoVarLine.Get3Dots();
                                int iLen = dots3D.Count;


                                int iBeginIndex = 0;
                                int iEndIndex = 0;
                                // A segment only qualifies if its distance is below ten times the
                                // tolerance. With the default dTol, this limit is 0.000001.
                                double dDisMin = dTol * 10;
                                for (int i = 0; i < iLen - 1; i++)
                                {
                                    double dAngle = 0;
                                    Dot tmpDot1 = new Dot(0, 0);
                                    Dot3D tmpDotStart = dots3D.GetItem(i);
                                    Dot3D tmpDotEnd = dots3D.GetItem(i + 1);
                                    // dAngle receives the distance that GetVDot writes into dVlen,
                                    // and tmpDot1 receives the foot of the perpendicular on this
                                    // segment.
                                    if (GetVDot(new Dot(tmpDotStart.X,tmpDotStart.Y), new Dot(tmpDotEnd.X, tmpDotEnd.Y), new Dot(tmpDot.X, tmpDot.Y), ref tmpDot1, ref dAngle))
                                    {
                                        if (dAngle < dDisMin)
                                        {
                                            dDisMin = dAngle;
                                            tmpDotMin.X = tmpDot1.X;
                                            tmpDotMin.Y = tmpDot1.Y;
                                            iBeginIndex = i;
                                            iEndIndex = i + 1;
                                        }
                                    }
                                }
                                // A match always sets iEndIndex to at least 1, so both indexes
                                // staying 0 means no segment qualified. For example, a match on
                                // segment 0 gives begin 0 and end 1, and still passes.
                                if (iBeginIndex > 0 || iEndIndex > 0)
                                {
                                    Record att = recordSetJzx.Att;
                                    //分割所选择的界址线
                                    {
                                        // The line is split at the foot point. For vertices v0..v3
                                        // with the best segment at index 1, the first part is v0,
                                        // v1, foot and the second part is foot, v2, v3.
                                        Dots tempdots = new Dots();
                                        for (int i = 0; i <= iBeginIndex; i++)
                                        {
                                            Dot3D tempdot = dots3D.GetItem(i);
                                            tempdots.Append(new Dot(tempdot.X, tempdot.Y));
                                        }
                                        tempdots.Append(new Dot(tmpDotMin.X, tmpDotMin.Y));
                                        // Both parts reuse the original line's attribute record
                                        // and Info. Their vertices are built from 2D dots, so Z
                                        // values are dropped.
                                        long lNewJzxid = tmpLyrInfoJzx.TmpSFCls.Append(new GeoVarLine(tempdots), att, recordSetJzx.Info);
                                        if (lNewJzxid > 0)
                                        {
                                            selJzxID.Add(lNewJzxid);
                                        }
                                        tempdots = new Dots();
                                        tempdots.Append(new Dot(tmpDotMin.X, tmpDotMin.Y));
                                        for (int i = iEndIndex; i < iLen; i++)
                                        {
                                            Dot3D tempdot = dots3D.GetItem(i);
                                            tempdots.Append(new Dot(tempdot.X, tempdot.Y));
                                        }
                                        lNewJzxid = tmpLyrInfoJzx.TmpSFCls.Append(new GeoVarLine(tempdots), att, recordSetJzx.Info);
                                        if (lNewJzxid > 0)
                                        {
                                            selJzxID.Add(lNewJzxid);
                                        }
                                        // The original line is deleted only after both parts have
                                        // been appended, while recordSetJzx still points at it.
                                        tmpLyrInfoJzx.TmpSFCls.Delete(recordSetJzx.CurrentID);
                                    }

                                }

                                //增加界址点
                                if (iBeginIndex > 0 || iEndIndex > 0)
                                {
                                    // The point is added only when a segment was near enough.
                                    GeoPoints dot3ds = new GeoPoints();
                                    // The new point gets Z 0 and no attributes. Its attributes are
                                    // filled later by SetJzdDefaultValueBySelOid.
                                    dot3ds.Append(new Dot3D(tmpDotMin.X, tmpDotMin.Y, 0));
                                    long lNewJzdid = tmpLyrInfo.TmpSFCls.Append(dot3ds, null, null);
                                    if (lNewJzdid > 0)
                                    {
                                        selJzdID.Add(lNewJzdid);
                                    }
                                }
                            }
                        }
                        else
                        {
                            DebugTool.yDebugStr("新增点未搜索到界址线或搜索到多条，范围：" + dTol);
                        }
                    }
                    recordSet0.MoveNext();
                }
            }

            // If no point was appended for any position, the operation fails, even if some
            // positions were skipped only because of ambiguous lines.
            if (iMaxID == tmpLyrInfo.TmpSFCls.Count)
            {
                strErrorContent = "添加界址点失败, 请查看配置搜索范围内是否存在界址线！";
                return false;
            }

            // Only the IDs collected in this run are given default field values.
            AlterCommonOper.SetJzdDefaultValueBySelOid(tmpLyrInfo.TmpSFCls, selJzdID);
            AlterCommonOper.SetJzxDefaultValueBySelOid(tmpLyrInfoJzx.TmpSFCls, selJzxID);

            return true;
        }


        /// <summary>
        /// Projects dot onto the segment dotL–dotR using CalculVerticalDotofMinDis. It writes the
        /// foot into vDot and the distance into dVlen. The caller passes vDot as (0,0), and the
        /// result counts as found only when both coordinates of vDot are non-zero afterwards.
        /// </summary>
        private bool GetVDot(Dot dotL, Dot dotR, Dot dot, ref Dot vDot, ref double dVlen)
        {
            Dots dots = new MapGIS.GeoObjects.Geometry.Dots();
            dots.Append(dotL);
            dots.Append(dotR);
            if (dots != null)
            {
                double dVerti = 0;
                Dot dotBestPnt = new MapGIS.GeoObjects.Geometry.Dot(0, 0);
                BaseGeometryOper.CalculVerticalDotofMinDis(dots, dot, ref vDot, ref dVlen, ref dotBestPnt, ref dVerti, 1); //阈值1为绝对值1，非投影值1米
                if (vDot.X != 0 && vDot.Y != 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
