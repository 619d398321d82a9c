// Stand-in for MapGIS: fixing a topology error (overlap or gap) on the features of its class.
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Geometry;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace MapGIS.Analysis.SpatialAnalysis
{
    /// <summary>修正前回报将改动的对象(nop 为操作类型，负数表示回撤)</summary>
    public delegate int SPTopologyErrorFixCallBack(SFeatureCls sfcls, long oid, short nop);

    /// <summary>修正参数：合并到或裁去的对象</summary>
    public class SPTopologyErrorFixParameter
    {
        public SPTopologyErrorFixType RuleType { get; set; }
        public double Tolerance { get; set; }
        public SPLayerOIdPair MergeParam { get; set; }
        public SPLayerOIdPair ClipParam { get; set; }
    }

    /// <summary>
    /// 拓扑错误修正：合并把错误区并入指定对象、从其余相关对象去掉；裁剪把错误区从指定对象去掉；
    /// 新建把错误区存为新对象、从相关对象去掉
    /// </summary>
    public class SPTopologyErrorFix
    {
        public event SPTopologyErrorFixCallBack CallBackEvent;

        public bool TopologyErrorFix(SPTopologyErrorInfo err, SPTopologyErrorFixParameter param)
        {
            SFeatureCls sfcls = err == null ? null : err.SrcSfcls;
            NtsGeometry gErr = err == null || err.ErrorDestFeature == null ? null : GeomUtil.ToNts(err.ErrorDestFeature);
            if (sfcls == null || param == null || gErr == null || gErr.IsEmpty)
            {
                return false;
            }
            List<long> lstOid = new List<long>();
            foreach (long lOid in new long[] { err.SrcSfclsOid, err.ReferSfclsOid })
            {
                if (lOid > 0 && !lstOid.Contains(lOid))
                {
                    lstOid.Add(lOid);
                }
            }
            switch (param.RuleType)
            {
                case SPTopologyErrorFixType.SPTET_Merge:
                    long lTarget = param.MergeParam != null ? param.MergeParam.GeomID : err.SrcSfclsOid;
                    if (!Change(sfcls, lTarget, gErr, true))
                    {
                        return false;
                    }
                    lstOid.Remove(lTarget);
                    break;
                case SPTopologyErrorFixType.SPTET_Clip:
                    lstOid = new List<long>() { param.ClipParam != null ? param.ClipParam.GeomID : err.SrcSfclsOid };
                    break;
                case SPTopologyErrorFixType.SPTET_Create:
                    long lNew = sfcls.Append(GeomUtil.FromNts(gErr), lstOid.Count > 0 ? sfcls.GetAtt(lstOid[0]) : null, null);
                    if (lNew <= 0)
                    {
                        return false;
                    }
                    Report(sfcls, lNew, OperationType.OperInsert);
                    break;
                default:
                    return false;
            }
            bool bOk = true;
            foreach (long lOid in lstOid)
            {
                bOk &= Change(sfcls, lOid, gErr, false);
            }
            return bOk;
        }

        /// <summary>对象并上(bUnion)或去掉错误区</summary>
        private bool Change(SFeatureCls sfcls, long lOid, NtsGeometry gErr, bool bUnion)
        {
            IGeometry geom = sfcls.GetGeometry(lOid);
            NtsGeometry g = geom == null ? null : GeomUtil.ToNts(geom);
            if (g == null)
            {
                return false;
            }
            NtsGeometry gNew = bUnion ? g.Union(gErr) : g.Difference(gErr);
            gNew = SpatialAnalysis.Part(gNew, NetTopologySuite.Geometries.Dimension.Surface);
            if (gNew == null)
            {
                return false;
            }
            Report(sfcls, lOid, OperationType.OperUpdate);
            return sfcls.UpdateGeometry(lOid, GeomUtil.FromNts(gNew));
        }

        private void Report(SFeatureCls sfcls, long lOid, OperationType type)
        {
            if (CallBackEvent != null)
            {
                CallBackEvent(sfcls, lOid, (short)type);
            }
        }
    }
}
