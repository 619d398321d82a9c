// Stand-in for MapGIS: spatial analysis (overlay, clip, dissolve) on feature classes; the geometry is done by NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using NetTopologySuite.Geometries;
using NetTopologySuite.Index.Strtree;
using NetTopologySuite.Operation.Polygonize;
using NetTopologySuite.Operation.Union;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace MapGIS.Analysis.SpatialAnalysis
{
    /// <summary>叠加选项</summary>
    public class OverlayOption : IDisposable
    {
        public OverlayOption()
        {
            OverlayType = OverlayType.Intersect;
        }

        public OverlayType OverlayType { get; set; }
        public OverlayAttOptType AttOptType { get; set; }
        public OverlayInfoOptType InfoOptType { get; set; }
        public bool MultiFeatureOpr { get; set; }
        public bool ValidReg { get; set; }
        public bool LabelPnt { get; set; }
        public bool CleanNode { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>空间分析叠加选项</summary>
    public class SPOverlayOption : OverlayOption
    {
    }

    /// <summary>合并（融合）选项</summary>
    public class SPDissolveOption : IDisposable
    {
        /// <summary>按这些字段值相同合并；为空时全部合并</summary>
        public string[] FldNames { get; set; }
        /// <summary>是否允许结果为多部分要素</summary>
        public bool MultiFeatureOpr { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>空间分析</summary>
    public partial class SpatialAnalysis : IDisposable
    {
        /// <summary>结果中第一、二个类的源对象ID字段；不在该类中的部分为-1</summary>
        public const string FidClass1 = "GIS_FID_Class1";
        public const string FidClass2 = "GIS_FID_Class2";
        /// <summary>只留区的叠加结果中各块的面积字段</summary>
        public const string PolygonArea = "PolygonArea";

        public SpatialAnalysis()
        {
            Tolerance = 0.0001;
        }

        public bool ShowBar { get; set; }
        public double Tolerance { get; set; }

        public void Dispose()
        {
        }

        #region 叠加

        /// <summary>叠加分析：结果写入clsDes</summary>
        public bool SP_OverLay(IVectorCls cls1, IVectorCls cls2, IVectorCls clsDes, OverlayOption option)
        {
            OverlayType type = option == null ? OverlayType.Intersect : option.OverlayType;
            // 裁剪而属性取自两类（enumAttOptFromAny，如按行政区提取）时如相交：各块带两类的属性
            if (type == OverlayType.Erase || type == OverlayType.Clip && option.AttOptType != OverlayAttOptType.enumAttOptFromAny)
            {
                return Clip(cls1, cls2, clsDes, type == OverlayType.Erase, type == OverlayType.Clip);
            }
            List<Feature> lstA = ReadFeatures(cls1 as ClsStore, null);
            List<Feature> lstB = ReadFeatures(cls2 as ClsStore, null);
            SFeatureCls sfDes = clsDes as SFeatureCls;
            if (lstA == null || lstB == null || sfDes == null)
            {
                return false;
            }
            Dictionary<string, string> dicA, dicB;
            // 同名字段：结果中原名取第一类的值，第二类的改名加序号（“标识码0”）；DefaultL1 时反之
            Fields flds = option != null && option.AttOptType == OverlayAttOptType.DefaultL1
                ? JoinFields(cls2.Fields, cls1.Fields, out dicB, out dicA)
                : JoinFields(cls1.Fields, cls2.Fields, out dicA, out dicB);
            bool bInnerReg = type == OverlayType.OnlyReservedInnerRegion;
            if (bInnerReg)
            {
                flds.AppendField(new Field { FieldName = PolygonArea, FieldType = FieldType.Double });
            }
            if (!PrepareDes(sfDes, flds, cls1 as ClsStore))
            {
                return false;
            }
            Dimension dim = DimOf(sfDes.GeomType);

            STRtree<Feature> treeB = Index(lstB);
            HashSet<Feature> setBHit = new HashSet<Feature>();
            foreach (Feature a in lstA)
            {
                List<NtsGeometry> lstHit = new List<NtsGeometry>();
                foreach (Feature b in treeB.Query(a.Geom.EnvelopeInternal))
                {
                    if (!a.Geom.Intersects(b.Geom))
                    {
                        continue;
                    }
                    if (bInnerReg && b.Geom.Dimension == Dimension.Curve)
                    {
                        // 区对线：区被线打断后，线段所触及（线在其边上或内部）的各块；只在一点相碰的不算
                        NtsGeometry gLin = Part(b.Geom.Intersection(a.Geom), Dimension.Curve);
                        if (gLin == null)
                        {
                            continue;
                        }
                        Polygonizer poly = new Polygonizer();
                        poly.Add(a.Geom.Boundary.Union(gLin));
                        foreach (NtsGeometry gPiece in poly.GetPolygons())
                        {
                            if (a.Geom.Contains(gPiece.InteriorPoint) && gPiece.Intersects(gLin))
                            {
                                Write(sfDes, gPiece, a, dicA, b, dicB);
                            }
                        }
                        continue;
                    }
                    NtsGeometry gInter = Part(a.Geom.Intersection(b.Geom), dim);
                    if (gInter == null)
                    {
                        continue;
                    }
                    lstHit.Add(b.Geom);
                    setBHit.Add(b);
                    Write(sfDes, gInter, a, dicA, b, dicB);
                }
                if (type == OverlayType.Union || type == OverlayType.Identity)
                {
                    NtsGeometry gRest = lstHit.Count == 0 ? a.Geom : Part(a.Geom.Difference(UnaryUnionOp.Union(lstHit)), dim);
                    if (gRest != null)
                    {
                        Write(sfDes, gRest, a, dicA, null, dicB);
                    }
                }
            }
            if (type == OverlayType.Union)
            {
                STRtree<Feature> treeA = Index(lstA);
                foreach (Feature b in lstB)
                {
                    List<NtsGeometry> lstHit = treeA.Query(b.Geom.EnvelopeInternal).Where(a => a.Geom.Intersects(b.Geom)).Select(a => a.Geom).ToList();
                    NtsGeometry gRest = lstHit.Count == 0 ? b.Geom : Part(b.Geom.Difference(UnaryUnionOp.Union(lstHit)), dim);
                    if (gRest != null)
                    {
                        Write(sfDes, gRest, null, dicA, b, dicB);
                    }
                }
            }
            return true;
        }

        /// <summary>裁剪：cls1被cls2裁剪，保留内部（OverlayType为Erase类时保留外部）</summary>
        public bool SP_Clip(IVectorCls cls1, IVectorCls cls2, IVectorCls clsDes, OverlayOption option)
        {
            // 内裁而属性取两类（All，如跨区分割）时如相交：各块按所在的裁剪区分开
            if (option != null && option.OverlayType == OverlayType.ClipInner && option.AttOptType == OverlayAttOptType.All)
            {
                return SP_OverLay(cls1, cls2, clsDes, new OverlayOption { OverlayType = OverlayType.Intersect });
            }
            // 裁剪时 Erase 与 Union 均为外裁(保留裁剪范围以外的部分)，其余为内裁
            return Clip(cls1, cls2, clsDes, option != null && (option.OverlayType == OverlayType.Erase || option.OverlayType == OverlayType.Union));
        }

        public bool Clip(IVectorCls cls1, IVectorCls cls2, IVectorCls clsDes, OverlayOption option)
        {
            return SP_Clip(cls1, cls2, clsDes, option);
        }

        public bool OverLay(IVectorCls cls1, IVectorCls cls2, IVectorCls clsDes, OverlayOption option)
        {
            return SP_OverLay(cls1, cls2, clsDes, option);
        }

        /// <summary>裁剪；bFid（叠加分析中的裁剪）时结果另带源对象ID字段（第二类取所在的第一个裁剪图元）</summary>
        private bool Clip(IVectorCls cls1, IVectorCls cls2, IVectorCls clsDes, bool bOuter, bool bFid = false)
        {
            List<Feature> lstA = ReadFeatures(cls1 as ClsStore, null);
            List<Feature> lstB = ReadFeatures(cls2 as ClsStore, null);
            SFeatureCls sfDes = clsDes as SFeatureCls;
            if (lstA == null || lstB == null || sfDes == null)
            {
                return false;
            }
            Dictionary<string, string> dicA, dicB;
            Fields flds = JoinFields(cls1.Fields, bFid ? new Fields() : null, out dicA, out dicB);
            // 裁剪结果取被裁类的属性结构
            if (!PrepareDes(sfDes, flds, cls1 as ClsStore, true))
            {
                return false;
            }
            Dimension dim = DimOf(sfDes.GeomType);
            STRtree<Feature> treeB = Index(lstB);
            foreach (Feature a in lstA)
            {
                List<Feature> lstHit = treeB.Query(a.Geom.EnvelopeInternal).Where(b => a.Geom.Intersects(b.Geom)).ToList();
                NtsGeometry g;
                if (lstHit.Count == 0)
                {
                    g = bOuter ? a.Geom : null;
                }
                else
                {
                    NtsGeometry gB = UnaryUnionOp.Union(lstHit.Select(b => b.Geom).ToList());
                    g = Part(bOuter ? a.Geom.Difference(gB) : a.Geom.Intersection(gB), dim);
                }
                if (g != null)
                {
                    Write(sfDes, g, a, dicA, bFid && lstHit.Count > 0 ? lstHit[0] : null, dicB);
                }
            }
            return true;
        }

        #endregion

        #region 合并

        public bool SP_Dissolve(IVectorCls clsSrc, IVectorCls clsDes, SPDissolveOption option)
        {
            return SP_Dissolve(clsSrc, clsDes, option, null);
        }

        /// <summary>按字段值合并相同值的要素；ids不为空时只合并这些对象</summary>
        public bool SP_Dissolve(IVectorCls clsSrc, IVectorCls clsDes, SPDissolveOption option, ObjectIDs ids)
        {
            HashSet<long> setId = null;
            if (ids != null && ids.Count > 0)
            {
                setId = new HashSet<long>(ids.m_lstID);
            }
            List<Feature> lstSrc = ReadFeatures(clsSrc as ClsStore, setId);
            SFeatureCls sfDes = clsDes as SFeatureCls;
            if (lstSrc == null || sfDes == null)
            {
                return false;
            }
            Dictionary<string, string> dicA, dicB;
            Fields flds = JoinFields(clsSrc.Fields, null, out dicA, out dicB);
            if (!PrepareDes(sfDes, flds, clsSrc as ClsStore))
            {
                return false;
            }
            string[] fldNames = option == null || option.FldNames == null ? new string[0] : option.FldNames;
            bool bMulti = option != null && option.MultiFeatureOpr;
            Dimension dim = DimOf(sfDes.GeomType);
            foreach (IGrouping<string, Feature> group in lstSrc.GroupBy(f => string.Join("\u0001", fldNames.Select(n => f.Att.GetFldToStr(n)))))
            {
                NtsGeometry g = Part(UnaryUnionOp.Union(group.Select(f => f.Geom).ToList()), dim);
                if (g == null)
                {
                    continue;
                }
                Feature first = group.First();
                if (bMulti)
                {
                    Write(sfDes, g, first, dicA, null, null);
                    continue;
                }
                for (int i = 0; i < g.NumGeometries; i++)
                {
                    Write(sfDes, g.GetGeometryN(i), first, dicA, null, null);
                }
            }
            return true;
        }

        #endregion

        #region 内部

        internal class Feature
        {
            public long Oid;
            public NtsGeometry Geom;
            public Record Att;
            public GeomInfo Info;
        }

        internal static List<Feature> ReadFeatures(ClsStore cls, HashSet<long> setId)
        {
            if (cls == null || !cls.HasOpened)
            {
                return null;
            }
            List<Feature> lstFeature = new List<Feature>();
            RecordSet rs = cls.Select(new QueryDef());
            if (rs == null)
            {
                return null;
            }
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                if (setId != null && !setId.Contains(rs.CurrentID))
                {
                    continue;
                }
                NtsGeometry g = rs.Geometry == null ? null : GeomUtil.ToNts(rs.Geometry);
                if (g == null || g.IsEmpty)
                {
                    continue;
                }
                lstFeature.Add(new Feature { Oid = rs.CurrentID, Geom = g.IsValid ? g : g.Buffer(0), Att = rs.Att, Info = rs.GeomInfo });
            }
            rs.Close();
            return lstFeature;
        }

        internal static STRtree<Feature> Index(List<Feature> lstFeature)
        {
            STRtree<Feature> tree = new STRtree<Feature>();
            foreach (Feature f in lstFeature)
            {
                tree.Insert(f.Geom.EnvelopeInternal, f);
            }
            return tree;
        }

        internal static Dimension DimOf(GeomType type)
        {
            switch (type)
            {
                case GeomType.Pnt:
                    return Dimension.Point;
                case GeomType.Lin:
                    return Dimension.Curve;
                case GeomType.Reg:
                    return Dimension.Surface;
                default:
                    return Dimension.Unknown;
            }
        }

        /// <summary>取结果中与目标类维数相同的部分；空时返回null</summary>
        internal static NtsGeometry Part(NtsGeometry g, Dimension dim)
        {
            if (g == null || g.IsEmpty)
            {
                return null;
            }
            if (dim != Dimension.Unknown)
            {
                List<NtsGeometry> lstPart = new List<NtsGeometry>();
                for (int i = 0; i < g.NumGeometries; i++)
                {
                    NtsGeometry p = g.GetGeometryN(i);
                    if (!p.IsEmpty && p.Dimension == dim)
                    {
                        lstPart.Add(p);
                    }
                }
                if (lstPart.Count == 0)
                {
                    return null;
                }
                g = lstPart.Count == 1 ? lstPart[0] : g.Factory.BuildGeometry(lstPart);
            }
            return g;
        }

        /// <summary>结果字段：第一类字段、第二类字段（重名加序号），两个源ID字段</summary>
        internal static Fields JoinFields(Fields flds1, Fields flds2, out Dictionary<string, string> dic1, out Dictionary<string, string> dic2)
        {
            Fields flds = new Fields();
            dic1 = AddFields(flds, flds1);
            dic2 = null;
            if (flds2 != null)
            {
                dic2 = AddFields(flds, flds2);
                foreach (string strName in new[] { FidClass1, FidClass2 })
                {
                    if (flds.FindField(strName) < 0)
                    {
                        // 源对象号为64位整型
                        flds.AppendField(new Field { FieldName = strName, FieldType = FieldType.Int64 });
                    }
                }
            }
            return flds;
        }

        private static Dictionary<string, string> AddFields(Fields flds, Fields src)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            for (int i = 0; src != null && i < src.Count; i++)
            {
                Field fld = src.GetItem(i).Clone();
                string strSrc = fld.FieldName;
                if (ClsStore.SysFields.Contains(strSrc))
                {
                    continue;
                }
                string strName = strSrc;
                for (int n = 0; flds.FindField(strName) >= 0; n++)
                {
                    strName = strSrc + n;
                }
                fld.FieldName = strName;
                flds.AppendField(fld);
                dic[strSrc] = strName;
            }
            return dic;
        }

        /// <summary>空的目标类(bSrcFlds为真时：无图元的目标类)按结果字段重建；已有字段时按名写入</summary>
        internal static bool PrepareDes(SFeatureCls sfDes, Fields flds, ClsStore src, bool bSrcFlds = false)
        {
            if (!sfDes.HasOpened)
            {
                return false;
            }
            bool bUserFld = false;
            for (int i = 0; i < sfDes.Fields.Count; i++)
            {
                bUserFld |= !ClsStore.SysFields.Contains(sfDes.Fields.GetItem(i).FieldName);
            }
            if (bUserFld && !bSrcFlds || sfDes.Count > 0)
            {
                // 已有属性结构的空结果类补上两类叠加的属性(含另一类加0的同名字段)与源对象ID字段
                if (sfDes.Count == 0 && flds.FindField(FidClass2) >= 0 && sfDes.Fields.FindField(FidClass2) < 0)
                {
                    Fields fldsDes = sfDes.Fields;
                    for (int i = 0; i < flds.Count; i++)
                    {
                        if (fldsDes.FindField(flds.GetItem(i).FieldName) < 0)
                        {
                            fldsDes.AppendField(flds.GetItem(i).Clone());
                        }
                    }
                    sfDes.Fields = fldsDes;
                }
                return true;
            }
            DataBase db = sfDes.GDataBase;
            string strName = sfDes.Name;
            GeomType type = sfDes.GeomType == GeomType.Unknown && src != null ? src.GeomType : sfDes.GeomType;
            int iDsId = sfDes.DsID, iSrId = sfDes.SrID, iClsId = sfDes.ClsID;
            if (iSrId <= 0 && src != null && src.SrID > 0 && src.GDataBase != null)
            {
                // 未设参照系的结果类取源类的参照系（按名称登记到结果类所在的库）
                iSrId = db.SpatialRefMng.AppendEx(src.GDataBase.SpatialRefMng.Get(src.SrID));
            }
            // 重建期间库不随本类的关闭而关闭
            db.m_iOpenCls++;
            sfDes.Close();
            db.DeleteXCls(XClsType.SFCls, iClsId);
            bool bCreated = sfDes.Create(strName, type, iDsId, iSrId, flds) > 0;
            db.m_iOpenCls--;
            return bCreated;
        }

        internal static void Write(SFeatureCls sfDes, NtsGeometry g, Feature a, Dictionary<string, string> dicA, Feature b, Dictionary<string, string> dicB)
        {
            Record rcd = new Record();
            rcd.Fields = sfDes.Fields;
            CopyAtt(rcd, a, dicA);
            CopyAtt(rcd, b, dicB);
            if (dicB != null)
            {
                rcd.set_FldVal(FidClass1, a == null ? -1 : a.Oid);
                rcd.set_FldVal(FidClass2, b == null ? -1 : b.Oid);
            }
            if (rcd.Fields.FindField(PolygonArea) >= 0)
            {
                rcd.set_FldVal(PolygonArea, g.Area);
            }
            GeomInfo info = a != null ? a.Info : b != null ? b.Info : null;
            sfDes.Append(GeomUtil.FromNts(g), rcd, info);
        }

        private static void CopyAtt(Record rcd, Feature f, Dictionary<string, string> dic)
        {
            if (f == null || f.Att == null || dic == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> kv in dic)
            {
                if (rcd.Fields.FindField(kv.Value) >= 0)
                {
                    rcd.set_FldVal(kv.Value, f.Att.get_FldVal(kv.Key));
                }
            }
        }

        #endregion
    }
}
