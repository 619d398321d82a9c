// Stand-in for MapGIS: buffer, line clipping and topology (checks, polygons from lines) on feature classes through NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Operation.Linemerge;
using NetTopologySuite.Operation.Polygonize;
using NetTopologySuite.Operation.Union;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace MapGIS.Analysis.SpatialAnalysis
{
    public enum BufJointType
    {
        Round = 0,
        Miter = 1,
        Bevel = 2,
    }

    [Flags]
    public enum ClipRefMode
    {
        RegionAndDel = 1,
        ModifyArc = 2,
        Perservish = 4,
        eClip_LeftOnly = 8,
        eClip_HereLeft = 16,
    }

    /// <summary>缓冲区选项</summary>
    public class BufferOption : IDisposable
    {
        public BufJointType AngleType { get; set; }
        /// <summary>缓冲半径（IsByAtt为false时用）</summary>
        public double Radius { get; set; }
        public double DynPrjRad { get; set; }
        /// <summary>为true时半径取自字段FldName</summary>
        public bool IsByAtt { get; set; }
        public string FldName { get; set; }
        public bool IsDissolve { get; set; }
        public bool IsDynPrj { get; set; }
        public bool IsShowProgress { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>连线选项</summary>
    public class SPLinkLineOption : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public partial class SpatialAnalysis
    {
        public ClipRefMode ClipType { get; private set; }
        /// <summary>最短线长度</summary>
        public double MinLength { get; set; }

        public bool SetClipType(ClipRefMode mode)
        {
            ClipType = mode;
            return true;
        }

        /// <summary>缓冲区：每个要素按半径缓冲，结果写入clsDes（IsDissolve时合并为一）</summary>
        public bool BufferEx(IVectorCls clsSrc, IVectorCls clsDes, ObjectIDs ids, BufferOption option)
        {
            List<Feature> lstSrc = ReadFeatures(clsSrc as ClsStore, ids == null || ids.Count == 0 ? null : new HashSet<long>(ids.m_lstID));
            SFeatureCls sfDes = clsDes as SFeatureCls;
            if (lstSrc == null || sfDes == null || option == null)
            {
                return false;
            }
            Dictionary<string, string> dicA, dicB;
            if (!PrepareDes(sfDes, JoinFields(clsSrc.Fields, null, out dicA, out dicB), clsSrc as ClsStore))
            {
                return false;
            }
            BufferParameters param = new BufferParameters { JoinStyle = option.AngleType == BufJointType.Miter ? JoinStyle.Mitre : option.AngleType == BufJointType.Bevel ? JoinStyle.Bevel : JoinStyle.Round };
            List<NtsGeometry> lstBuf = new List<NtsGeometry>();
            foreach (Feature f in lstSrc)
            {
                double dRadius = option.Radius;
                if (option.IsByAtt && !double.TryParse(f.Att.GetFldToStr(option.FldName), out dRadius))
                {
                    continue;
                }
                NtsGeometry g = BufferOp.Buffer(f.Geom, dRadius, param);
                if (option.IsDissolve)
                {
                    lstBuf.Add(g);
                }
                else if (!g.IsEmpty)
                {
                    Write(sfDes, g, f, dicA, null, null);
                }
            }
            if (option.IsDissolve && lstBuf.Count > 0)
            {
                NtsGeometry gAll = UnaryUnionOp.Union(lstBuf);
                for (int i = 0; i < gAll.NumGeometries; i++)
                {
                    Write(sfDes, gAll.GetGeometryN(i), null, null, null, null);
                }
            }
            return true;
        }

        /// <summary>线类中的线在相互交点处打断（原线删除，分段继承其属性）；重合的分段只留一条（属先读到的线）</summary>
        public bool ClipArc(IVectorCls clsLin, ObjectIDs ids, out ObjectIDs newIDs, out ObjectIDs delIDs)
        {
            newIDs = new ObjectIDs();
            delIDs = new ObjectIDs();
            SFeatureCls sfcls = clsLin as SFeatureCls;
            List<Feature> lstLin = ReadFeatures(sfcls, null);
            if (lstLin == null)
            {
                return false;
            }
            NtsGeometry gNoded = UnaryUnionOp.Union(lstLin.Select(f => f.Geom).ToList());
            List<NtsGeometry> lstPiece = new List<NtsGeometry>();
            for (int i = 0; gNoded != null && i < gNoded.NumGeometries; i++)
            {
                lstPiece.Add(gNoded.GetGeometryN(i));
            }
            double dTol = Math.Max(Tolerance, 1e-9);
            HashSet<NtsGeometry> setTaken = new HashSet<NtsGeometry>();
            foreach (Feature f in lstLin)
            {
                NtsGeometry gBuf = f.Geom.Buffer(dTol);
                List<NtsGeometry> lstMine = lstPiece.Where(p => p.Dimension == Dimension.Curve && gBuf.Covers(p)).ToList();
                List<NtsGeometry> lstFree = lstMine.Where(p => setTaken.Add(p)).ToList();
                if (lstMine.Count <= 1 && lstFree.Count == lstMine.Count)
                {
                    continue;
                }
                Record rcd = f.Att;
                foreach (NtsGeometry p in lstFree)
                {
                    newIDs.Append(sfcls.Append(GeomUtil.FromNts(p), rcd, f.Info));
                }
                sfcls.Delete(f.Oid);
                delIDs.Append(f.Oid);
            }
            return true;
        }

        /// <summary>首尾相接且属性相同的线连成一条</summary>
        public bool SP_LinkLine(IVectorCls clsLin, IVectorCls clsDes, SPLinkLineOption option, ObjectIDs ids)
        {
            SFeatureCls sfSrc = clsLin as SFeatureCls;
            SFeatureCls sfDes = (clsDes as SFeatureCls) ?? sfSrc;
            List<Feature> lstLin = ReadFeatures(sfSrc, ids == null || ids.Count == 0 ? null : new HashSet<long>(ids.m_lstID));
            if (lstLin == null || sfDes == null)
            {
                return false;
            }
            Dictionary<string, string> dicA = null, dicB;
            if (sfDes != sfSrc && !PrepareDes(sfDes, JoinFields(sfSrc.Fields, null, out dicA, out dicB), sfSrc))
            {
                return false;
            }
            foreach (IGrouping<string, Feature> group in lstLin.GroupBy(f => AttKey(f.Att)))
            {
                LineMerger merger = new LineMerger();
                group.ToList().ForEach(f => merger.Add(f.Geom));
                ICollection<NtsGeometry> lstMerged = merger.GetMergedLineStrings();
                if (sfDes == sfSrc && lstMerged.Count == group.Count())
                {
                    continue;
                }
                Feature first = group.First();
                if (sfDes == sfSrc)
                {
                    group.ToList().ForEach(f => sfSrc.Delete(f.Oid));
                    foreach (NtsGeometry g in lstMerged)
                    {
                        sfSrc.Append(GeomUtil.FromNts(g), first.Att, first.Info);
                    }
                    continue;
                }
                foreach (NtsGeometry g in lstMerged)
                {
                    Write(sfDes, g, first, dicA, null, null);
                }
            }
            return true;
        }

        private static string AttKey(Record rcd)
        {
            List<string> lst = new List<string>();
            for (int i = 0; rcd != null && i < rcd.Fields.Count; i++)
            {
                if (!ClsStore.SysFields.Contains(rcd.Fields.GetItem(i).FieldName))
                {
                    lst.Add(rcd.GetFldToStr(i));
                }
            }
            return string.Join("\u0001", lst);
        }

        internal static List<Feature> Features(IVectorCls cls)
        {
            return ReadFeatures(cls as ClsStore, null);
        }
    }

    /// <summary>拓扑检查选项</summary>
    public class TopoCheckOption : IDisposable
    {
        /// <summary>检查悬挂弧段</summary>
        public bool DangleArc { get; set; }
        public OverlayType OverlayType { get; set; }
        public OverlayAttOptType AttOptType { get; set; }
        public OverlayInfoOptType InfoOptType { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>拓扑错误：弧段与错误位置</summary>
    public class TopoErrorInfo
    {
        public long Arc1 { get; set; }
        public long Arc2 { get; set; }
        public Dot ErrPos { get; set; }
    }

    /// <summary>拓扑操作：区转线、线构区、区合并、线拓扑检查</summary>
    public class TopoOperation : IDisposable
    {
        public TopoOperation()
        {
            Tolerance = 0.0001;
        }

        public double Tolerance { get; set; }
        public double MinLength { get; set; }

        public void SetTolerace(double dTol)
        {
            Tolerance = dTol;
        }

        /// <summary>每个区一个内部点，带区的属性，写入点类</summary>
        public bool CreateLabelCls(SFeatureCls sfclsReg, ObjectIDs oids, SFeatureCls sfclsPnt)
        {
            List<SpatialAnalysis.Feature> lstReg = SpatialAnalysis.Features(sfclsReg);
            Dictionary<string, string> dicA, dicB;
            if (lstReg == null || sfclsPnt == null || !SpatialAnalysis.PrepareDes(sfclsPnt, SpatialAnalysis.JoinFields(sfclsReg.Fields, null, out dicA, out dicB), null))
            {
                return false;
            }
            foreach (SpatialAnalysis.Feature f in lstReg)
            {
                if (oids == null || oids.Count == 0 || oids.m_lstID.Contains(f.Oid))
                {
                    SpatialAnalysis.Write(sfclsPnt, f.Geom.InteriorPoint, f, dicA, null, null);
                }
            }
            return true;
        }

        /// <summary>区的边界转为线，写入线类</summary>
        public bool SRegToSLin(SFeatureCls sfclsReg, SFeatureCls sfclsLin)
        {
            List<SpatialAnalysis.Feature> lstReg = SpatialAnalysis.Features(sfclsReg);
            if (lstReg == null || sfclsLin == null)
            {
                return false;
            }
            Dictionary<string, string> dicA, dicB;
            if (!SpatialAnalysis.PrepareDes(sfclsLin, SpatialAnalysis.JoinFields(sfclsReg.Fields, null, out dicA, out dicB), null))
            {
                return false;
            }
            foreach (SpatialAnalysis.Feature f in lstReg)
            {
                NtsGeometry gBound = f.Geom.Boundary;
                for (int i = 0; i < gBound.NumGeometries; i++)
                {
                    SpatialAnalysis.Write(sfclsLin, gBound.GetGeometryN(i), f, dicA, null, null);
                }
            }
            return true;
        }

        /// <summary>由线（oids为空时全部）构成区，写入区类</summary>
        public bool TopoRegion(SFeatureCls sfclsLin, ObjectIDs oids, SFeatureCls sfclsReg, out ObjectIDs oidsReg)
        {
            oidsReg = new ObjectIDs();
            List<SpatialAnalysis.Feature> lstLin = SpatialAnalysis.Features(sfclsLin);
            if (lstLin == null || sfclsReg == null || !sfclsReg.HasOpened)
            {
                return false;
            }
            HashSet<long> setId = oids == null || oids.Count == 0 ? null : new HashSet<long>(oids.m_lstID);
            Polygonizer polygonizer = new Polygonizer();
            polygonizer.Add(UnaryUnionOp.Union(lstLin.Where(f => setId == null || setId.Contains(f.Oid)).Select(f => f.Geom).ToList()));
            foreach (NtsGeometry g in polygonizer.GetPolygons())
            {
                oidsReg.Append(sfclsReg.Append(GeomUtil.FromNts(g), null, null));
            }
            return true;
        }

        /// <summary>合并区类中的这些区，结果为新区（原区删除）</summary>
        public bool UnionRegion(SFeatureCls sfclsReg, ObjectIDs inOids, out ObjectIDs outOids)
        {
            outOids = new ObjectIDs();
            if (sfclsReg == null || inOids == null || inOids.Count == 0)
            {
                return false;
            }
            // 按给出的次序：属性取第一个
            List<SpatialAnalysis.Feature> lstReg = SpatialAnalysis.Features(sfclsReg).Where(f => inOids.m_lstID.Contains(f.Oid)).OrderBy(f => inOids.m_lstID.IndexOf(f.Oid)).ToList();
            if (lstReg.Count == 0)
            {
                return false;
            }
            NtsGeometry g = UnaryUnionOp.Union(lstReg.Select(f => f.Geom).ToList());
            lstReg.ForEach(f => sfclsReg.Delete(f.Oid));
            for (int i = 0; i < g.NumGeometries; i++)
            {
                outOids.Append(sfclsReg.Append(GeomUtil.FromNts(g.GetGeometryN(i)), lstReg[0].Att, lstReg[0].Info));
            }
            return true;
        }

        /// <summary>线拓扑检查：悬挂弧段（端点不与其他线相接）</summary>
        public bool TopoCheck(SFeatureCls sfcls, ObjectIDs oids, int iType, TopoCheckOption option, out List<TopoErrorInfo> lstError)
        {
            lstError = null;
            List<SpatialAnalysis.Feature> lstLin = SpatialAnalysis.Features(sfcls);
            if (lstLin == null)
            {
                return false;
            }
            lstError = new List<TopoErrorInfo>();
            if (option != null && !option.DangleArc)
            {
                return true;
            }
            foreach (SpatialAnalysis.Feature f in lstLin)
            {
                LineString line = f.Geom as LineString;
                if (line == null || line.IsClosed)
                {
                    continue;
                }
                foreach (Point pnt in new[] { line.StartPoint, line.EndPoint })
                {
                    bool bLinked = lstLin.Any(o => o != f && o.Geom.IsWithinDistance(pnt, Tolerance));
                    if (!bLinked)
                    {
                        lstError.Add(new TopoErrorInfo { Arc1 = f.Oid, Arc2 = -1, ErrPos = new Dot(pnt.X, pnt.Y) });
                    }
                }
            }
            return true;
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>拓扑检查参数</summary>
    public class SPTopologyCheckParameter : IDisposable
    {
        public SPTopologyCheckParameter()
        {
            Tolerance = 0.0001;
            MaxErrorCount = int.MaxValue;
        }

        public double Tolerance { get; set; }
        public int MaxErrorCount { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>拓扑错误</summary>
    public class SPTopologyErrorInfo
    {
        public SPTopologyRuleType RuleType { get; set; }
        /// <summary>错误的几何（重叠部分、缝隙、重合点）</summary>
        public IGeometry ErrorDestFeature { get; set; }
        public SFeatureCls SrcSfcls { get; set; }
        public long SrcSfclsOid { get; set; }
        public long ReferSfclsOid { get; set; }
        public string Message { get; set; }
    }

    /// <summary>拓扑错误集合</summary>
    public class SPTopologyErrorManager : IDisposable
    {
        internal readonly List<SPTopologyErrorInfo> m_lstError = new List<SPTopologyErrorInfo>();

        public int GetCurrentErrorNum()
        {
            return m_lstError.Count;
        }

        public SPTopologyErrorInfo GetTopoError(int index)
        {
            return index >= 0 && index < m_lstError.Count ? m_lstError[index] : null;
        }

        public bool RemoveTopologyError(int index)
        {
            if (index < 0 || index >= m_lstError.Count)
            {
                return false;
            }
            m_lstError.RemoveAt(index);
            return true;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>拓扑检查：按所加规则检查一个类（或它与参照类）</summary>
    public class SPTopologyChecker : IDisposable
    {
        /// <summary>本层面不重叠、本层面裁剪规则的编号</summary>
        private const int SelfMerge = 8, SelfClip = 42;
        /// <summary>与参照层面不重叠的规则编号</summary>
        private const int CrossMerge = 23, CrossClip = 56;

        private readonly List<SPTopologyRuleType> m_lstRule = new List<SPTopologyRuleType>();
        private IVectorCls m_cls;
        private IVectorCls m_clsRefer;

        public bool SetCheckSfcls(IVectorCls cls, IVectorCls clsRefer)
        {
            m_cls = cls;
            m_clsRefer = clsRefer;
            return cls != null;
        }

        public void AddTopologyRule(SPTopologyRuleType rule)
        {
            m_lstRule.Add(rule);
        }

        public bool CheckTopology(SPTopologyCheckParameter param, SPTopologyErrorManager errMgr)
        {
            List<SpatialAnalysis.Feature> lstSrc = SpatialAnalysis.Features(m_cls);
            if (lstSrc == null || errMgr == null)
            {
                return false;
            }
            double dTol = param == null ? 0.0001 : param.Tolerance;
            int nMax = param == null ? int.MaxValue : param.MaxErrorCount;
            List<SpatialAnalysis.Feature> lstRefer = m_clsRefer == null ? lstSrc : SpatialAnalysis.Features(m_clsRefer) ?? lstSrc;
            foreach (SPTopologyRuleType rule in m_lstRule)
            {
                int iRule = (int)rule;
                if (rule == SPTopologyRuleType.emPolygonIsland)
                {
                    CheckGaps(rule, lstSrc, dTol, errMgr, m_cls as SFeatureCls);
                    continue;
                }
                bool bSelf = iRule == SelfMerge || iRule == SelfClip || rule == SPTopologyRuleType.RingSelfOverlapping
                    || rule == SPTopologyRuleType.enumSPRULE_POINT_MUST_COINCIDENT_WITH_POINT;
                List<SpatialAnalysis.Feature> lstOther = bSelf ? lstSrc : lstRefer;
                var tree = SpatialAnalysis.Index(lstOther);
                foreach (SpatialAnalysis.Feature a in lstSrc)
                {
                    Envelope env = a.Geom.EnvelopeInternal.Copy();
                    env.ExpandBy(dTol);
                    foreach (SpatialAnalysis.Feature b in tree.Query(env))
                    {
                        if (errMgr.m_lstError.Count >= nMax)
                        {
                            return true;
                        }
                        if (bSelf && b.Oid <= a.Oid)
                        {
                            continue;
                        }
                        NtsGeometry gErr = Violation(rule, a.Geom, b.Geom, dTol);
                        if (gErr != null)
                        {
                            errMgr.m_lstError.Add(new SPTopologyErrorInfo { RuleType = rule, ErrorDestFeature = GeomUtil.FromNts(gErr), SrcSfcls = m_cls as SFeatureCls, SrcSfclsOid = a.Oid, ReferSfclsOid = b.Oid });
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>a与b违反规则时返回错误几何</summary>
        private static NtsGeometry Violation(SPTopologyRuleType rule, NtsGeometry a, NtsGeometry b, double dTol)
        {
            if (rule == SPTopologyRuleType.enumSPRULE_POINT_MUST_COINCIDENT_WITH_POINT)
            {
                return a.IsWithinDistance(b, dTol) ? a : null;
            }
            if (rule == SPTopologyRuleType.PolygonInside)
            {
                return b.Covers(a) ? a : null;
            }
            if (!a.Intersects(b))
            {
                return null;
            }
            NtsGeometry g = SpatialAnalysis.Part(a.Intersection(b), Dimension.Surface);
            return g != null && g.Area > dTol * dTol ? g : null;
        }

        /// <summary>面之间的缝隙（合并后的内环）</summary>
        private static void CheckGaps(SPTopologyRuleType rule, List<SpatialAnalysis.Feature> lstSrc, double dTol, SPTopologyErrorManager errMgr, SFeatureCls sfcls)
        {
            NtsGeometry gAll = UnaryUnionOp.Union(lstSrc.Select(f => f.Geom).ToList());
            for (int i = 0; gAll != null && i < gAll.NumGeometries; i++)
            {
                Polygon poly = gAll.GetGeometryN(i) as Polygon;
                for (int j = 0; poly != null && j < poly.NumInteriorRings; j++)
                {
                    Polygon hole = poly.Factory.CreatePolygon((LinearRing)poly.GetInteriorRingN(j));
                    if (hole.Area <= dTol * dTol)
                    {
                        continue;
                    }
                    SpatialAnalysis.Feature near = lstSrc.FirstOrDefault(f => f.Geom.Intersects(hole));
                    errMgr.m_lstError.Add(new SPTopologyErrorInfo { RuleType = rule, ErrorDestFeature = GeomUtil.FromNts(hole), SrcSfcls = sfcls, SrcSfclsOid = near == null ? -1 : near.Oid, ReferSfclsOid = -1 });
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
