/*
 * Deletes every record of the configured temporary layer, then removes boundary points and lines
 * that no longer belong to any remaining current feature. In the first pass, each deleted record's
 * OLDOID is parsed as a long and collected. In the second pass, each temporary "界址点" point
 * searches the current feature class of the same layer, within ±0.0000001 and under
 * FROM_STATEID=0. A point is removed only when every current feature found there has an OID in the
 * collected OLDOID list, or when none is found. When a point is removed, the temporary "界址线" lines
 * in the same square are deleted first.
 */
namespace Bridador.SurveyAlter
{
    using Bridador.BaseAlter;
    using MapGIS.GeoDataBase;
    using MapGIS.GeoObjects.Geometry;
    using System;
    using System.Collections.Generic;

    public class AO_MG_DelZd : MG_AlterOper
    {
        public AO_MG_DelZd()
        {
            base.m_bShowProgress = true;
        }

        public override bool Oper(int iOperCode)
        {
            if (base.mg_contextObj == null)
            {
                return false;
            }
            string strLayerName = null;
            // The layer name must come from the step parameters; there is no default, and a blank
            // value ends the step.
            GetPara(OPER_PARNAME.strLyrName, out strLayerName, false);
            if (string.IsNullOrWhiteSpace(strLayerName))
            {
                base.strErrorContent = "变更步骤未配置图层名称！";
                return false;
            }
            MG_LayerInfo tmpLayerInfo = base.mg_contextObj.GetTmpLayerInfo(strLayerName);
            MG_LayerInfo info2 = base.mg_contextObj.GetTmpLayerInfo("界址点");
            MG_LayerInfo info3 = base.mg_contextObj.GetTmpLayerInfo("界址线");
            if (tmpLayerInfo == null)
            {
                base.strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", base.strStepName, strLayerName);
                return false;
            }
            if (info2 == null)
            {
                base.strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", base.strStepName, "界址点");
                return false;
            }
            if (info3 == null)
            {
                base.strErrorContent = string.Format("变更操作【{0}】获取图层【{1}】失败!", base.strStepName, "界址线");
                return false;
            }
            double precision = 0.0000001;
            List<long> list = new List<long>();
            QueryDef queryDef = new QueryDef {
                CursorType = SetCursorType.UpdateCursor
            };
            RecordSet set = tmpLayerInfo.TmpSFCls.Select(queryDef);
            if ((set != null) && (set.Count > 0))
            {
                set.MoveFirst();
                while (!set.IsEOF)
                {
                    // The OLDOID values are later compared with OIDs of the layer's current
                    // feature class to tell which current features are being removed.
                    string fldToStr = set.Att.GetFldToStr("OLDOID");
                    list.Add(long.Parse(fldToStr));
                    tmpLayerInfo.TmpSFCls.Delete(set.CurrentID);
                    set.MoveNext();
                }
            }
            QueryDef def2 = new QueryDef {
                CursorType = SetCursorType.UpdateCursor
            };
            RecordSet set2 = info2.TmpSFCls.Select(def2);
            if ((set2 != null) && (set2.Count > 0))
            {
                set2.MoveFirst();
                while (!set2.IsEOF)
                {
                    Dot3D point = null;
                    // The flag starts true, so a point with no current feature in its square
                    // counts as removable.
                    bool flag = true;
                    if (set2.Geometry is GeoPoint)
                    {
                        point = (set2.Geometry as GeoPoint).Get();
                    }
                    else
                    {
                        if (set2.Geometry is GeoPoints)
                        {
                            point = (set2.Geometry as GeoPoints).GetDots().GetItem(0);
                        }
                    }
                    // A point whose geometry is neither a single point nor a multi-point is kept,
                    // because no location is taken from it.
                    if (point != null)
                    {
                        // The query reads the current state only (FROM_STATEID=0) inside the
                        // tolerance square around the point.
                        QueryDef de3 = new QueryDef {
                            CursorType = SetCursorType.UpdateCursor,
                            Filter = "FROM_STATEID=0"
                        };
                        de3.SetRect(new Rect(point.X - precision, point.Y - precision, point.X + precision, point.Y + precision), SpaQueryMode.AreaIntersect);
                        RecordSet set3 = tmpLayerInfo.CurSFCls.Select(de3);
                        if ((set3 != null) && (set3.Count > 0))
                        {
                            set3.MoveFirst();
                            while (!set3.IsEOF)
                            {
                                // Example: with collected OLDOIDs {5, 7}, current features 5 and 9
                                // at a point keep it, because 9 is not in the list; features 5 and
                                // 7 let it be deleted.
                                if (!list.Contains(set3.CurrentID))
                                {
                                    flag = false;
                                    break;
                                }
                                set3.MoveNext();
                            }
                        }
                        if (flag)
                        {
                            // The same query, with its filter and rectangle, is reused on the
                            // temporary line layer, so only lines in that square that pass
                            // FROM_STATEID=0 are deleted.
                            RecordSet set4 = info3.TmpSFCls.Select(de3);
                            if ((set4 != null) && (set4.Count > 0))
                            {
                                set4.MoveFirst();
                                while (!set4.IsEOF)
                                {
                                    info3.TmpSFCls.Delete(set4.CurrentID);
                                    set4.MoveNext();
                                }
                            }
                            // The point itself is deleted after the lines around it.
                            info2.TmpSFCls.Delete(set2.CurrentID);
                        }
                    }
                    set2.MoveNext();
                }
            }
            return true;
        }
    }
}
