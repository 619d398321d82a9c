// Stand-in for MapGIS: common storage of feature classes, tables and annotation classes in the geodatabase's SQLite file.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Text;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;

namespace MapGIS.GeoDataBase
{
    /// <summary>类的基本接口</summary>
    public partial interface IBasCls : IDisposable
    {
        string Name { get; }
        string ClsName { get; }
        string AliasName { get; set; }
        int ClsID { get; }
        XClsType ClsType { get; }
        string URL { get; }
        IntPtr Handle { get; }
        Fields Fields { get; set; }
        DataBase GDataBase { get; }
        DataBase DataBase { get; }
        int Count { get; }
        bool Open(string strName, int iMode = 0);
        bool Open(int iClsId, int iMode = 0);
        bool HasOpen();
        bool Close();
    }

    /// <summary>矢量类接口（要素类、注记类、对象类）</summary>
    public partial interface IVectorCls : IBasCls
    {
        int SrID { get; set; }
        string ModelName { get; set; }
        int RecordCount { get; }
        Rect Range { get; }
        RecordSet Select(QueryDef def = null);
        long Append(IGeometry geom, Record rcd, GeomInfo info);
        Record GetAtt(long lOid);
        IGeometry GetGeometry(long lOid);
        GeomInfo GetInfo(long lOid);
        Rect GetRect(long lOid);
        bool Get(long lOid, out IGeometry geom, out Record rcd, out GeomInfo info);
        bool UpdateAtt(long lOid, Record rcd);
        bool Delete(long lOid);
        bool BeginBatch(BatchType type = BatchType.None);
        bool EndBatch();
        UpdateBuffer BatUpdateAtt(short[] arrFld);
        UpdateBuffer BatUpdateAtt(int[] arrFld);
        UpdateBuffer BatUpdateAtt(List<short> lstFld);
        UpdateBuffer BatUpdateAtt(List<int> lstFld);
        bool CalRange();
        bool Clear();
        bool AddSet(RecordSet rs);
        int UpdateFields(Fields flds);
    }

    /// <summary>
    /// A class stored as one table: OID, geometry as WKT (mpGeom), its range (mpXMin..mpYMax) and the attribute fields.
    /// </summary>
    public abstract partial class ClsStore : IDisposable
    {
        internal const string SysCols = "OID INTEGER PRIMARY KEY AUTOINCREMENT, mpGeom TEXT, mpInfo TEXT, mpXMin REAL, mpYMin REAL, mpXMax REAL, mpYMax REAL";

        protected DataBase m_db;
        protected Fields m_flds;

        protected ClsStore()
        {
        }

        protected ClsStore(DataBase db)
        {
            m_db = db;
        }

        /// <summary>The kind of class this is.</summary>
        internal abstract XClsType Kind { get; }

        public DataBase GDataBase
        {
            get { return m_db; }
        }

        public string Name { get; protected set; }
        public string AliasName { get; set; }
        public int ClsID { get; protected set; }
        public GeomType GeomType { get; protected set; }
        public int DsID { get; protected set; }
        public int SrID { get; set; }

        public bool HasOpened
        {
            get { return m_db != null && m_db.HasOpened && ClsID > 0; }
        }

        /// <summary>字段结构（如宿主，取得的是副本：改它不改本类，直到赋回）；赋值时改表结构（按字段名保留已有值）</summary>
        public Fields Fields
        {
            get { return m_flds == null ? null : m_flds.Clone(); }
            set { UpdateFields(value); }
        }

        internal static string Quote(string strName)
        {
            return "\"" + strName.Replace("\"", "\"\"") + "\"";
        }

        #region 打开、创建

        /// <summary>Opens by name or by URL (gdbp://server/gdb/.../name).</summary>
        public bool Open(string strName, int iMode = 0)
        {
            if (string.IsNullOrEmpty(strName))
            {
                return false;
            }
            if (strName.IndexOf("://", StringComparison.Ordinal) > 0)
            {
                DataBase db = DataBase.OpenByURL(strName);
                if (db == null)
                {
                    return false;
                }
                m_db = db;
                strName = strName.Substring(strName.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            }
            if (m_db == null || !m_db.HasOpened)
            {
                return false;
            }
            return Load(m_db.XClsIsExist(Kind, strName));
        }

        public bool Open(int iClsId, int iMode = 0)
        {
            return m_db != null && m_db.HasOpened && Load(iClsId);
        }

        private bool Load(int iClsId)
        {
            if (iClsId <= 0)
            {
                return false;
            }
            using (SQLiteCommand cmd = m_db.Cmd("SELECT name, geomtype, alias, dsid, srid, fields FROM gdb_xcls WHERE id=@p0 AND xtype=@p1", iClsId, (int)Kind))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                if (!reader.Read())
                {
                    return false;
                }
                if (ClsID <= 0)
                {
                    m_db.m_iOpenCls++;
                    m_db.m_bHadCls = true;
                }
                ClsID = iClsId;
                Name = reader.GetString(0);
                GeomType = (GeomType)reader.GetInt32(1);
                AliasName = reader.IsDBNull(2) ? Name : reader.GetString(2);
                DsID = reader.GetInt32(3);
                SrID = reader.GetInt32(4);
                m_flds = ParseFields(reader.IsDBNull(5) ? "" : reader.GetString(5));
            }
            return true;
        }

        /// <summary>Creates the class; returns its id (0 on failure).</summary>
        protected int CreateCls(string strName, GeomType type, int iDsId, int iSrId, Fields flds)
        {
            if (strName != null && strName.IndexOf("://", StringComparison.Ordinal) > 0)
            {
                DataBase db = DataBase.OpenByURL(strName);
                if (db == null)
                {
                    return 0;
                }
                m_db = db;
                strName = strName.Substring(strName.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            }
            type = GeomKind.Canon(type);
            if (m_db == null || !m_db.HasOpened || string.IsNullOrEmpty(strName) || m_db.XClsIsExist(Kind, strName) > 0)
            {
                return 0;
            }
            Fields fldsNew = new Fields();
            if (Kind == XClsType.SFCls)
            {
                AddSysField(fldsNew, "mpLayer", FieldType.Long);
                if (type == GeomType.Reg)
                {
                    AddSysField(fldsNew, "mpArea", FieldType.Double);
                    AddSysField(fldsNew, "mpPerimeter", FieldType.Double);
                }
                else if (type == GeomType.Lin)
                {
                    AddSysField(fldsNew, "mpLength", FieldType.Double);
                }
            }
            if (flds != null)
            {
                foreach (Field fld in flds.m_lstFld)
                {
                    if (fldsNew.FindField(fld.FieldName) < 0 && !IsSysCol(fld.FieldName))
                    {
                        fldsNew.AppendField(fld.Clone());
                    }
                }
            }
            StringBuilder sb = new StringBuilder("CREATE TABLE " + Quote(strName) + " (" + SysCols);
            foreach (Field fld in fldsNew.m_lstFld)
            {
                sb.Append(", ").Append(Quote(fld.FieldName)).Append(' ').Append(SqlType(fld.FieldType));
            }
            m_db.Exec(sb.Append(')').ToString());
            m_db.Exec("INSERT INTO gdb_xcls (name, xtype, geomtype, alias, dsid, srid, fields) VALUES (@p0, @p1, @p2, @p0, @p3, @p4, @p5)",
                strName, (int)Kind, (int)type, iDsId, iSrId, FormatFields(fldsNew));
            int iClsId = System.Convert.ToInt32(m_db.Scalar("SELECT last_insert_rowid()"));
            return Load(iClsId) ? iClsId : 0;
        }

        private static void AddSysField(Fields flds, string strName, FieldType type)
        {
            flds.AppendField(new Field { FieldName = strName, FieldType = type, MskLength = 15, PointLength = type == FieldType.Double ? 6 : 0 });
        }

        private static bool IsSysCol(string strName)
        {
            foreach (string s in new[] { "OID", "mpGeom", "mpInfo", "mpXMin", "mpYMin", "mpXMax", "mpYMax" })
            {
                if (string.Equals(s, strName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        internal static string SqlType(FieldType type)
        {
            switch (FieldKind.Canon(type))
            {
                case FieldType.Short:
                case FieldType.Long:
                case FieldType.Int64:
                case FieldType.Byte:
                case FieldType.Bool:
                    return "INTEGER";
                case FieldType.Float:
                case FieldType.Double:
                    return "REAL";
                case FieldType.Date:
                case FieldType.Time:
                case FieldType.DateTime:
                    return "DATETIME";
                case FieldType.Blob:
                    return "BLOB";
                default:
                    return "TEXT";
            }
        }

        private static string FormatFields(Fields flds)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Field fld in flds.m_lstFld)
            {
                // 名称、类型、长度、小数位、别名、缺省值（如宿主，缺省值随类的结构存下）
                ExtField ext = fld.HasExtField ? fld.GetExtField() : null;
                sb.Append(fld.FieldName).Append('\t').Append((int)fld.FieldType).Append('\t').Append(fld.MskLength).Append('\t')
                    .Append(fld.PointLength).Append('\t').Append(fld.Alias ?? "").Append('\t')
                    .Append(ext != null && ext.HasDefVal ? System.Convert.ToString(ext.DefVal, CultureInfo.InvariantCulture) : "").Append('\n');
            }
            return sb.ToString();
        }

        private static Fields ParseFields(string strText)
        {
            Fields flds = new Fields();
            foreach (string strLine in strText.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = strLine.Split('\t');
                Field fld = new Field
                {
                    FieldName = parts[0],
                    FieldType = (FieldType)int.Parse(parts[1]),
                    MskLength = int.Parse(parts[2]),
                    PointLength = int.Parse(parts[3]),
                    Alias = parts[4].Length == 0 ? null : parts[4],
                    // 字段在类的表中的位置
                    PtcPosition = flds.Count
                };
                if (parts.Length > 5 && parts[5].Length > 0)
                {
                    ExtField ext = fld.HasExtField ? fld.GetExtField() : new ExtField();
                    ext.DefVal = Record.ToType(fld.FieldType, parts[5]);
                    fld.SetExtField(ext);
                }
                flds.AppendField(fld);
            }
            return flds;
        }

        /// <summary>Writes the schema back after a field change.</summary>
        protected void SaveFields()
        {
            m_db.Exec("UPDATE gdb_xcls SET fields=@p0, alias=@p1 WHERE id=@p2", FormatFields(m_flds), AliasName, ClsID);
        }

        public bool Close()
        {
            // 库已释放而等本类关闭的临时库，在其最后一个打开的类关闭时删除
            bool bLast = ClsID > 0 && m_db != null && --m_db.m_iOpenCls == 0;
            ClsID = 0;
            if (bLast && m_db.m_bClosePending && !m_db.m_bFreePending)
            {
                m_db.m_bClosePending = false;
                m_db.Close();
            }
            return !(bLast && m_db.m_bFreePending) || DataBase.FreeTempDB(m_db);
        }

        public void Dispose()
        {
            Close();
        }

        #endregion

        #region 读写

        public int Count
        {
            get { return HasOpened ? System.Convert.ToInt32(m_db.Scalar("SELECT COUNT(*) FROM " + Quote(Name))) : 0; }
        }

        /// <summary>Adds one object; returns its OID (0 on failure).</summary>
        protected long AppendObj(IGeometry geom, Record rcd, GeomInfo info)
        {
            if (!HasOpened)
            {
                return 0;
            }
            List<object> lstVal;
            string strCols = Cols(geom, rcd, info, out lstVal);
            StringBuilder sbVal = new StringBuilder();
            for (int i = 0; i < lstVal.Count; i++)
            {
                sbVal.Append(i > 0 ? ", " : "").Append("@p").Append(i);
            }
            m_db.Exec("INSERT INTO " + Quote(Name) + " (" + strCols + ") VALUES (" + sbVal + ")", lstVal.ToArray());
            return System.Convert.ToInt64(m_db.Scalar("SELECT last_insert_rowid()"));
        }

        /// <summary>Changes one object: a null geometry or record leaves that part as it is.</summary>
        protected bool UpdateObj(long lOid, IGeometry geom, Record rcd, GeomInfo info)
        {
            if (!HasOpened || !Exists(lOid))
            {
                return false;
            }
            if (geom == null)
            {
                geom = GetGeometry(lOid);
            }
            if (rcd == null)
            {
                rcd = GetAtt(lOid);
            }
            if (info == null)
            {
                info = GetInfo(lOid);
            }
            GeoPoint pnt = geom as GeoPoint;
            if (Kind == XClsType.ACls && pnt != null)
            {
                // 注记只换了位置：保留原注记的文本与大小
                GeoAnno annoOld = GetGeometry(lOid) as GeoAnno;
                if (annoOld != null)
                {
                    GeoAnno anno = (GeoAnno)annoOld.Clone();
                    anno.AnchorDot = new Dot(pnt.Get().X, pnt.Get().Y);
                    geom = anno;
                }
            }
            List<object> lstVal;
            string[] cols = Cols(geom, rcd, info, out lstVal).Split(new[] { ", " }, StringSplitOptions.None);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < cols.Length; i++)
            {
                sb.Append(i > 0 ? ", " : "").Append(cols[i]).Append("=@p").Append(i);
            }
            lstVal.Add(lOid);
            return m_db.Exec("UPDATE " + Quote(Name) + " SET " + sb + " WHERE OID=@p" + cols.Length, lstVal.ToArray()) > 0;
        }

        private bool Exists(long lOid)
        {
            return m_db.Scalar("SELECT OID FROM " + Quote(Name) + " WHERE OID=@p0", lOid) != null;
        }

        /// <summary>Column list and values of an object; area, perimeter and length fields take the geometry's.</summary>
        private string Cols(IGeometry geom, Record rcd, GeomInfo info, out List<object> lstVal)
        {
            lstVal = new List<object>();
            StringBuilder sb = new StringBuilder("mpGeom, mpInfo, mpXMin, mpYMin, mpXMax, mpYMax");
            string strWkt = geom == null ? null : geom.ToWkt();
            Rect rc = geom == null ? null : geom.CalRect();
            lstVal.Add(strWkt);
            GeoAnno anno = geom as GeoAnno;
            lstVal.Add(InfoText.Write(anno, info ?? (anno == null ? null : anno.GetAnnInfo())));
            lstVal.Add(rc == null ? (object)null : rc.XMin);
            lstVal.Add(rc == null ? (object)null : rc.YMin);
            lstVal.Add(rc == null ? (object)null : rc.XMax);
            lstVal.Add(rc == null ? (object)null : rc.YMax);
            for (int i = 0; i < m_flds.Count; i++)
            {
                Field fld = m_flds.GetItem(i);
                object val = rcd == null ? null : rcd.get_FldVal(fld.FieldName);
                switch (fld.FieldName)
                {
                    case "mpArea":
                        val = geom == null ? val : geom.CalArea();
                        break;
                    case "mpPerimeter":
                    case "mpLength":
                        val = geom == null ? val : geom.CalLength();
                        break;
                }
                sb.Append(", ").Append(Quote(fld.FieldName));
                lstVal.Add(Record.ToType(fld.FieldType, val));
            }
            return sb.ToString();
        }

        public bool Delete(long lOid)
        {
            return HasOpened && m_db.Exec("DELETE FROM " + Quote(Name) + " WHERE OID=@p0", lOid) > 0;
        }

        public IGeometry GetGeometry(long lOid)
        {
            if (!HasOpened)
            {
                return null;
            }
            using (SQLiteCommand cmd = m_db.Cmd("SELECT mpGeom, mpInfo FROM " + Quote(Name) + " WHERE OID=@p0", lOid))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                if (!reader.Read() || reader.IsDBNull(0))
                {
                    return null;
                }
                IGeometry geom = GeomUtil.FromWkt(reader.GetString(0));
                return Kind == XClsType.ACls ? InfoText.ReadAnno(geom, reader.IsDBNull(1) ? null : reader.GetString(1)) : geom;
            }
        }

        public GeomInfo GetInfo(long lOid)
        {
            if (!HasOpened)
            {
                return null;
            }
            // 写入时未给图形参数的区、线、点图元取该类几何的缺省参数
            GeomInfo info = InfoText.ReadInfo((string)m_db.Scalar("SELECT mpInfo FROM " + Quote(Name) + " WHERE OID=@p0", lOid));
            return info ?? (GeomType == GeomType.Reg ? new RegInfo() : GeomType == GeomType.Lin ? new LinInfo() : GeomType == GeomType.Pnt ? (GeomInfo)new PntInfo() : null);
        }

        public Record GetAtt(long lOid)
        {
            if (!HasOpened)
            {
                return null;
            }
            using (SQLiteCommand cmd = m_db.Cmd("SELECT * FROM " + Quote(Name) + " WHERE OID=@p0", lOid))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                if (!reader.Read())
                {
                    return null;
                }
                Record rcd = new Record();
                rcd.Fields = m_flds.Clone();
                for (int i = 0; i < m_flds.Count; i++)
                {
                    object val = reader[m_flds.GetItem(i).FieldName];
                    rcd.set_FldVal(i, val is DBNull ? null : val);
                }
                return rcd;
            }
        }

        /// <summary>The range of all objects of the class.</summary>
        public Rect Range
        {
            get
            {
                if (!HasOpened)
                {
                    return new Rect();
                }
                using (SQLiteCommand cmd = m_db.Cmd("SELECT MIN(mpXMin), MIN(mpYMin), MAX(mpXMax), MAX(mpYMax) FROM " + Quote(Name)))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read() || reader.IsDBNull(0))
                    {
                        return new Rect();
                    }
                    return new Rect(reader.GetDouble(0), reader.GetDouble(1), reader.GetDouble(2), reader.GetDouble(3));
                }
            }
        }

        #endregion

        #region 查询

        /// <summary>Runs a query: the filter as SQL where clause, then the spatial filter by NetTopologySuite.</summary>
        public RecordSet Select(QueryDef def = null)
        {
            if (!HasOpened)
            {
                return null;
            }
            List<object> lstArg = new List<object>();
            StringBuilder sb = new StringBuilder("SELECT OID, mpGeom FROM " + Quote(Name) + " WHERE 1=1");
            if (def != null && !string.IsNullOrWhiteSpace(def.Filter))
            {
                sb.Append(" AND (").Append(def.Filter).Append(')');
            }
            NetTopologySuite.Geometries.Geometry gSpa = def == null ? null : def.SpatialGeometry();
            if (gSpa != null && def.SpaMode != SpaQueryMode.Disjoint)
            {
                NetTopologySuite.Geometries.Envelope env = gSpa.EnvelopeInternal.Copy();
                env.ExpandBy(Math.Max(def.NearDis, 0));
                sb.Append(" AND mpXMax>=@p0 AND mpXMin<=@p1 AND mpYMax>=@p2 AND mpYMin<=@p3");
                lstArg.AddRange(new object[] { env.MinX, env.MaxX, env.MinY, env.MaxY });
            }
            if (def != null && !string.IsNullOrWhiteSpace(def.OrderField))
            {
                string strOrder = def.OrderField.Trim();
                sb.Append(" ORDER BY ").Append(strOrder.IndexOfAny(new[] { ' ', ',', '(', '"' }) < 0 ? Quote(strOrder) : strOrder).Append(def.IsAsc ? "" : " DESC");
            }
            else
            {
                sb.Append(" ORDER BY OID");
            }
            List<long> lstOid = new List<long>();
            try
            {
                using (SQLiteCommand cmd = m_db.Cmd(sb.ToString(), lstArg.ToArray()))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (gSpa != null && !def.SpatialMatch(gSpa, reader.IsDBNull(1) ? null : reader.GetString(1)))
                        {
                            continue;
                        }
                        lstOid.Add(reader.GetInt64(0));
                    }
                }
            }
            catch (SQLiteException)
            {
                // As MapGIS: a query that the database rejects (a filter naming a field the class lacks) gives no record set
                return null;
            }
            return new RecordSet(this, lstOid);
        }

        #endregion
    }
}
