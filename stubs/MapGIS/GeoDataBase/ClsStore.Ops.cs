// Stand-in for MapGIS: further operations of feature classes, tables and annotation classes (batch, schema, copy, projection).
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.SpatialRef;

namespace MapGIS.GeoDataBase
{
    public abstract partial class ClsStore
    {
        public IntPtr Handle
        {
            get { return HandleTable.Of(this); }
        }

        /// <summary>类名；赋值时改名（表和类目录一起改；库中已有同名类时不改）</summary>
        public string ClsName
        {
            get { return Name; }
            set
            {
                if (string.IsNullOrEmpty(value) || value == Name)
                {
                    return;
                }
                if (HasOpened)
                {
                    if (m_db.XClsIsExist(Kind, value) > 0)
                    {
                        return;
                    }
                    m_db.Exec("ALTER TABLE " + Quote(Name) + " RENAME TO " + Quote(value));
                    m_db.Exec("UPDATE gdb_xcls SET name=@p0 WHERE id=@p1", value, ClsID);
                }
                Name = value;
            }
        }

        public DataBase DataBase
        {
            get { return m_db; }
        }

        /// <summary>类型（要素类、注记类、对象类）</summary>
        public XClsType ClsType
        {
            get { return Kind; }
        }

        public XClsType Type
        {
            get { return Kind; }
        }

        private string m_strModelName;

        /// <summary>类所用系统库的标识；未设时为缺省系统库</summary>
        public string ModelName
        {
            get { return m_strModelName ?? MapGIS.GeoMap.SystemLibrarys.GetSystemLibrarys().GetDefaultSystemLibrary().Guid.ToString(); }
            set { m_strModelName = value; }
        }
        public string SlaveName
        {
            get { return Name; }
        }

        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;

        public int RecordCount
        {
            get { return Count; }
        }

        public string URL
        {
            get
            {
                string strKind = Kind == XClsType.ACls ? "acls" : Kind == XClsType.OCls ? "ocls" : "sfcls";
                return m_db == null ? null : m_db.URL + "/" + strKind + "/" + Name;
            }
        }

        public bool HasOpen()
        {
            return HasOpened;
        }

        public bool Get(long lOid, out IGeometry geom, out Record rcd, out GeomInfo info)
        {
            geom = GetGeometry(lOid);
            rcd = GetAtt(lOid);
            info = GetInfo(lOid);
            return rcd != null;
        }

        public RecordSet Select()
        {
            return Select(null);
        }

        public bool UpdateAtt(long lOid, Record rcd)
        {
            return UpdateObj(lOid, null, rcd, null);
        }

        public bool UpdateInfo(long lOid, GeomInfo info)
        {
            return UpdateObj(lOid, null, null, info);
        }

        public bool UpdateGeometry(long lOid, IGeometry geom)
        {
            return UpdateObj(lOid, geom, null, null);
        }

        public GeometryType GetGeometryType(long lOid)
        {
            IGeometry geom = GetGeometry(lOid);
            return geom == null ? GeometryType.Unknown : geom.Type;
        }

        public Rect GetRect(long lOid)
        {
            IGeometry geom = GetGeometry(lOid);
            return geom == null ? null : geom.CalRect();
        }

        /// <summary>Recomputes the area, perimeter and length fields of one object.</summary>
        public bool CalcGeomFeature(long lOid)
        {
            return UpdateObj(lOid, null, null, null);
        }

        public bool CalRange()
        {
            return HasOpened;
        }

        /// <summary>把几何面积写入第iFld个字段</summary>
        public bool AreaToField(bool bAll, int iFld)
        {
            return MeasureToField(iFld, geom => geom.CalArea());
        }

        public bool LengthToField(bool bAll, int iFld)
        {
            return MeasureToField(iFld, geom => geom.CalLength());
        }

        private bool MeasureToField(int iFld, Func<IGeometry, double> fun)
        {
            if (!HasOpened || m_flds.GetItem(iFld) == null)
            {
                return false;
            }
            BeginBatch();
            RecordSet rs = Select(null);
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                IGeometry geom = rs.Geometry;
                Record rcd = rs.Att;
                if (geom != null && rcd != null)
                {
                    rcd.set_FldVal(iFld, fun(geom));
                    UpdateAtt(rs.CurrentID, rcd);
                }
            }
            return EndBatch();
        }

        #region 批量

        public bool BeginBatch(BatchType type = BatchType.None)
        {
            return m_db != null && m_db.BeginTrans();
        }

        public bool EndBatch()
        {
            return m_db != null && m_db.CommitTrans();
        }

        public UpdateBuffer BatUpdateAtt(short[] arrFld)
        {
            return new UpdateBuffer(this, Array.ConvertAll(arrFld, i => (int)i));
        }

        public UpdateBuffer BatUpdateAtt(int[] arrFld)
        {
            return new UpdateBuffer(this, arrFld);
        }

        public UpdateBuffer BatUpdateAtt(List<short> lstFld)
        {
            return BatUpdateAtt(lstFld.ToArray());
        }

        public UpdateBuffer BatUpdateAtt(List<int> lstFld)
        {
            return BatUpdateAtt(lstFld.ToArray());
        }

        #endregion

        /// <summary>删除全部对象</summary>
        public bool Clear()
        {
            if (!HasOpened)
            {
                return false;
            }
            m_db.Exec("DELETE FROM " + Quote(Name));
            return true;
        }

        /// <summary>把记录集中的对象追加到本类</summary>
        public bool AddSet(RecordSet rs)
        {
            if (!HasOpened || rs == null)
            {
                return false;
            }
            BeginBatch();
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                AppendObj(rs.Geometry, rs.Att, rs.Info);
            }
            EndBatch();
            return true;
        }

        /// <summary>把查询结果追加到另一个类</summary>
        public bool SelectToCls(QueryDef def, IVectorCls clsDes, object option = null)
        {
            RecordSet rs = Select(def);
            return rs != null && clsDes != null && clsDes.AddSet(rs);
        }

        /// <summary>把全部对象投影到另一参照系，并记下其参照系ID</summary>
        public bool ProjTrans(SRefData srefDes)
        {
            SRefData srefSrc = HasOpened ? m_db.SpatialRefMng.Get(SrID) : null;
            if (srefSrc == null || srefDes == null)
            {
                return false;
            }
            BeginBatch();
            RecordSet rs = Select(null);
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                IGeometry geom = rs.Geometry;
                if (geom != null)
                {
                    UpdateObj(rs.CurrentID, GeomUtil.Trans(geom, srefSrc, srefDes), null, null);
                }
            }
            EndBatch();
            SrID = m_db.SpatialRefMng.AppendEx(srefDes);
            m_db.Exec("UPDATE gdb_xcls SET srid=@p0 WHERE id=@p1", SrID, ClsID);
            return true;
        }

        /// <summary>要素类自带的系统字段（不作为属性复制；改字段结构时留下）</summary>
        internal static readonly HashSet<string> SysFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "mpLayer", "mpArea", "mpPerimeter", "mpLength" };

        /// <summary>改字段结构：新表按字段名接过旧值，新加的字段有缺省值时旧对象取缺省值；返回大于0为成功</summary>
        public int UpdateFields(Fields flds)
        {
            if (!HasOpened || flds == null)
            {
                return 0;
            }
            Fields fldsOld = m_flds;
            Fields fldsNew = new Fields();
            foreach (Field fld in fldsOld.m_lstFld)
            {
                if (SysFields.Contains(fld.FieldName) && flds.FindField(fld.FieldName) < 0)
                {
                    fldsNew.AppendField(fld);
                }
            }
            foreach (Field fld in flds.m_lstFld)
            {
                if (fldsNew.FindField(fld.FieldName) < 0)
                {
                    fldsNew.AppendField(fld.Clone());
                }
            }
            string strTmp = Name + "_upd";
            StringBuilder sbCreate = new StringBuilder("CREATE TABLE " + Quote(strTmp) + " (" + SysCols);
            StringBuilder sbCols = new StringBuilder("OID, mpGeom, mpInfo, mpXMin, mpYMin, mpXMax, mpYMax");
            StringBuilder sbSel = new StringBuilder(sbCols.ToString());
            // 原表的列（调用方可能已就地改了本类的字段集）
            HashSet<string> setOld = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            List<object> lstDefVal = new List<object>();
            using (SQLiteCommand cmd = m_db.Cmd("SELECT * FROM " + Quote(Name) + " LIMIT 0"))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    setOld.Add(reader.GetName(i));
                }
            }
            foreach (Field fld in fldsNew.m_lstFld)
            {
                sbCreate.Append(", ").Append(Quote(fld.FieldName)).Append(' ').Append(SqlType(fld.FieldType));
                // 同名字段，或替换了原字段的字段，接过原值
                string strOld = setOld.Contains(fld.FieldName) ? fld.FieldName : fld.FromName != null && setOld.Contains(fld.FromName) ? fld.FromName : null;
                fld.FromName = null;
                if (strOld != null)
                {
                    sbCols.Append(", ").Append(Quote(fld.FieldName));
                    sbSel.Append(", ").Append(Quote(strOld));
                }
                else if (fld.HasExtField && fld.GetExtField().HasDefVal)
                {
                    sbCols.Append(", ").Append(Quote(fld.FieldName));
                    sbSel.Append(", @p").Append(lstDefVal.Count);
                    lstDefVal.Add(fld.GetExtField().DefVal);
                }
            }
            m_db.Exec(sbCreate.Append(')').ToString());
            m_db.Exec("INSERT INTO " + Quote(strTmp) + " (" + sbCols + ") SELECT " + sbSel + " FROM " + Quote(Name), lstDefVal.ToArray());
            m_db.Exec("DROP TABLE " + Quote(Name));
            m_db.Exec("ALTER TABLE " + Quote(strTmp) + " RENAME TO " + Quote(Name));
            m_flds = fldsNew;
            for (int i = 0; i < m_flds.Count; i++)
            {
                m_flds.GetItem(i).PtcPosition = i;
            }
            SaveFields();
            return 1;
        }

        /// <summary>追加另一个类的全部对象</summary>
        public bool Append(IVectorCls clsSrc)
        {
            return clsSrc != null && AddSet(clsSrc.Select(null));
        }

        /// <summary>删除库中某类</summary>
        protected static bool RemoveCls(DataBase db, XClsType type, int iClsId)
        {
            return db != null && db.HasOpened && db.DeleteXCls(type, iClsId);
        }
    }

    public partial class SFeatureCls
    {
        public static bool Remove(DataBase db, int iClsId)
        {
            return RemoveCls(db, XClsType.SFCls, iClsId);
        }

        public static bool Remove(DataBase db, string strName)
        {
            return db != null && RemoveCls(db, XClsType.SFCls, db.XClsIsExist(XClsType.SFCls, strName));
        }
    }

    public partial class AnnotationCls
    {
        public static bool Remove(DataBase db, int iClsId)
        {
            return RemoveCls(db, XClsType.ACls, iClsId);
        }

        public static bool Remove(DataBase db, string strName)
        {
            return db != null && RemoveCls(db, XClsType.ACls, db.XClsIsExist(XClsType.ACls, strName));
        }
    }

    public partial class ObjectCls
    {
        public static bool Remove(DataBase db, int iClsId)
        {
            return RemoveCls(db, XClsType.OCls, iClsId);
        }

        public static bool Remove(DataBase db, string strName)
        {
            return db != null && RemoveCls(db, XClsType.OCls, db.XClsIsExist(XClsType.OCls, strName));
        }
    }
}
