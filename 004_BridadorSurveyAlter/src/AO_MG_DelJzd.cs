/*
 * Deletes every point in the temporary "界址点" layer, first deciding how the "界址线" lines touching
 * each point must be handled. For each point, a square of ±0.000001 around its coordinate is
 * queried on the temporary line layer. With no line, the point is treated as a free point and
 * deleted. With one line, it is deleted and the line is left alone. With two lines, the lines are
 * joined through BaseGeometryOper.JoinTwoLine and the resulting line gets default attributes
 * before the point is deleted. With more than two lines, the step stops and returns false with an
 * error message.
 */
namespace Bridador.SurveyAlter
{
    using Bridador.BaseAlter;
    using Bridador.BaseGisOper;
    using Bridador.BaseOper;
    using MapGIS.GeoDataBase;
    using MapGIS.GeoObjects.Geometry;
    using System.Collections.Generic;

    public class AO_MG_DelJzd : MG_AlterOper
    {
        public AO_MG_DelJzd()
        {
            base.m_bShowProgress = true;
        }

        public override bool Oper(int iOperCode)
        {
            if (base.mg_contextObj == null)
            {
                return false;
            }
            MG_LayerInfo tmpLayerInfo = base.mg_contextObj.GetTmpLayerInfo("界址点");
            MG_LayerInfo info2 = base.mg_contextObj.GetTmpLayerInfo("界址线");
            if (tmpLayerInfo == null)
            {
                base.strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", base.strStepName, "界址点");
                return false;
            }
            if (info2 == null)
            {
                base.strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", base.strStepName, "界址线");
                return false;
            }
            // The half-width of the search square, so the square is 0.000002 wide in the layer's
            // coordinate units; the same value is passed to the line join.
            double precison = 0.000001;
            QueryDef queryDef = new QueryDef {
                CursorType = SetCursorType.UpdateCursor
            };
            // Every record of the temporary point layer is visited, with no filter.
            RecordSet set = tmpLayerInfo.TmpSFCls.Select(queryDef);
            if ((set != null) && (set.Count > 0))
            {
                set.MoveFirst();
                while (!set.IsEOF)
                {
                    Dot3D point = null;
                    // For a multi-point geometry, only its first dot is used as the point's
                    // location.
                    if (set.Geometry is GeoPoint)
                    {
                        point = (set.Geometry as GeoPoint).Get();
                    }
                    else
                    {
                        if (set.Geometry is GeoPoints)
                        {
                            point = (set.Geometry as GeoPoints).GetDots().GetItem(0);
                        }
                    }
                    QueryDef def2 = new QueryDef();
                    def2.CursorType = SetCursorType.ForwardOnly;
                    // Example: a point at (100, 200) searches the rectangle (99.999999,
                    // 199.999999)–(100.000001, 200.000001) for lines that intersect it.
                    def2.SetRect(new Rect(point.X - precison, point.Y - precison, point.X + precison, point.Y + precison), SpaQueryMode.AreaIntersect);
                    RecordSet set2 = info2.TmpSFCls.Select(def2);
                    if ((set2 != null) && (set2.Count > 0))
                    {
                        // A single line at the point is kept unchanged, and only the point is
                        // removed.
                        if (set2.Count == 1)
                        {
                            DebugTool.yDebugStr(string.Format("删除点OID：{0} 位置查找到一条线，可能为闭合线，进行删除..", set.CurrentID));
                            tmpLayerInfo.TmpSFCls.Delete(set.CurrentID);
                        }
                        else
                        {
                            // Reaching this branch means at least two lines were found, so more
                            // than two aborts the whole step here.
                            if (set2.Count > 2)
                            {
                                base.strErrorContent = string.Format("删除点OID：{0} 位置查找到两条以上的线，不能删除..", set.CurrentID);
                                return false;
                            }
                            List<long> ids = new List<long>();
                            set2.MoveFirst();
                            while (!set2.IsEOF)
                            {
                                ids.Add(set2.CurrentID);
                                set2.MoveNext();
                            }
                            if (ids.Count > 1)
                            {
                                // Merges the two lines found at the point into one, using the same
                                // tolerance as the search.
                                bool flag = BaseGeometryOper.JoinTwoLine(info2.TmpSFCls, ids[0], ids[1], precison);
                                if (!flag)
                                {
                                    base.strErrorContent = "自动连接界址线线失败！";
                                    return false;
                                }
                            }
                            // The search is run again because the join changed the line records;
                            // the first line now found at the point gets its default values reset.
                            set2 = info2.TmpSFCls.Select(def2);
                            if ((set2 != null) && (set2.Count > 0))
                            {
                                set2.MoveFirst();
                                SFeatureCls jLayer = info2.TmpSFCls;
                                List<long> ids2 = new List<long>();
                                ids2.Add(set2.CurrentID);
                                AlterCommonOper.SetJzxDefaultValueBySelOid(jLayer, ids2);
                            }
                            // The point is deleted only after its two lines have been joined and
                            // updated.
                            tmpLayerInfo.TmpSFCls.Delete(set.CurrentID);
                        }
                    }
                    else
                    {
                        DebugTool.yDebugStr(string.Format("删除点OID：{0} 位置未查找到线，判定为游离点，直接删除..", set.CurrentID));
                        tmpLayerInfo.TmpSFCls.Delete(set.CurrentID);
                    }
                    set.MoveNext();
                }
            }
            // Also returns true when the point layer is empty or the query gives no records.
            return true;
        }
    }
}
