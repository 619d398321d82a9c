// Stand-in for MapGIS: simple feature class, annotation class and object (attribute) class.
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;

namespace MapGIS.GeoDataBase
{
    /// <summary>简单要素类</summary>
    public partial class SFeatureCls : ClsStore, IVectorCls
    {
        public SFeatureCls()
        {
        }

        public SFeatureCls(DataBase db) : base(db)
        {
        }

        internal override XClsType Kind
        {
            get { return XClsType.SFCls; }
        }

        public int Create(string strName, GeomType type, int iDsId = 0, int iSrId = 0, Fields flds = null)
        {
            return CreateCls(strName, type, iDsId, iSrId, flds);
        }

        public long Append(IGeometry geom, Record rcd = null, GeomInfo info = null)
        {
            return AppendObj(geom, rcd, info);
        }

        /// <summary>更新对象；rcd、info为null时保留原值</summary>
        public bool Update(long lOid, IGeometry geom, Record rcd = null, GeomInfo info = null)
        {
            return UpdateObj(lOid, geom, rcd, info);
        }

    }

    /// <summary>注记类</summary>
    public partial class AnnotationCls : ClsStore, IVectorCls
    {
        public AnnotationCls()
        {
        }

        public AnnotationCls(DataBase db) : base(db)
        {
        }

        internal override XClsType Kind
        {
            get { return XClsType.ACls; }
        }

        public int Create(string strName, int iDsId = 0, int iSrId = 0, Fields flds = null)
        {
            return CreateCls(strName, GeomType.Ann, iDsId, iSrId, flds);
        }

        public int Create(string strName, AnnType type, int iDsId, int iSrId, Fields flds)
        {
            return CreateCls(strName, GeomType.Ann, iDsId, iSrId, flds);
        }

        public long Append(IGeometry geom, Record rcd = null, GeomInfo info = null)
        {
            return AppendObj(geom, rcd, info);
        }

        public bool Update(long lOid, IGeometry geom, Record rcd, GeomInfo info)
        {
            return UpdateObj(lOid, geom, rcd, info);
        }
    }

    /// <summary>对象类（属性表）</summary>
    public partial class ObjectCls : ClsStore, IVectorCls
    {
        public ObjectCls()
        {
        }

        public ObjectCls(DataBase db) : base(db)
        {
        }

        internal override XClsType Kind
        {
            get { return XClsType.OCls; }
        }

        /// <summary>子类型字段名（未设子类型时为空）</summary>
        public string SubTypeFieldName { get; set; }

        public SubTypes SubTypes { get; set; }

        public int Create(string strName, int iDsId, Fields flds)
        {
            return CreateCls(strName, GeomType.Unknown, iDsId, 0, flds);
        }

        public int Create(string strName, int iDsId, int iSrId, Fields flds)
        {
            return CreateCls(strName, GeomType.Unknown, iDsId, iSrId, flds);
        }

        public long Append(Record rcd)
        {
            return AppendObj(null, rcd, null);
        }

        public long Append(IGeometry geom, Record rcd, GeomInfo info = null)
        {
            return AppendObj(null, rcd, null);
        }

        public bool Update(long lOid, Record rcd)
        {
            return UpdateObj(lOid, null, rcd, null);
        }
    }
}
