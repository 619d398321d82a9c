/*
 * Reads and writes ArcGIS personal geodatabase .mdb files through the Jet OLE DB provider and
 * converts classes between them and MapGIS. ArcGISMdb detects the version from the registry tables
 * GDB_GeomColumns and GDB_Items and reads a class's shape type from GDB_GeomColumns. It also
 * supplies the Open and Query helpers the converters use. ArcMdbToMapGIS lists the registered
 * classes and copies one table into a new MapGIS feature class, mapping column types and parsing
 * the SHAPE column as WKT. MapGisToArcMdb does the reverse: it makes sure the database and
 * registry tables exist, recreates the target table, registers it, and inserts each record with
 * its geometry as WKT.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

namespace ArcGisClrCls
{
    /// <summary>
    /// ArcGIS个人地理数据库(.mdb)的版本
    /// </summary>
    public enum SDEVerSionType
    {
        Unknown = 0,
        /// <summary>
        /// This alias has the same value 0 as Unknown, so both names compare equal; the same holds
        /// for the two version aliases below.
        /// </summary>
        UnKnown = Unknown,
        SDEVER_93 = 1,
        ArcGisVer93 = SDEVER_93,
        SDEVER_100 = 2,
        ArcGisVer10 = SDEVER_100
    }

    /// <summary>
    /// ArcGIS图层类型
    /// </summary>
    public enum ArcGISLayerTypeEx
    {
        /// <summary>不是点、线、区要素类(或无法判断)</summary>
        SDE_LYR_NONE = 0,
        /// <summary>
        /// The values 1, 2 and 3 are enum positions, not the ShapeType codes 1, 3 and 4 that
        /// JedgeSDEGeoType maps onto them.
        /// </summary>
        SDE_LYR_FEATURE_POINT,
        SDE_LYR_FEATURE_LINE,
        SDE_LYR_FEATURE_REGION
    }

    /// <summary>
    /// 要取的数据集类型
    /// </summary>
    public enum SFilter
    {
        sfFeature = 1
    }

    /// <summary>
    /// 判断ArcGIS个人地理数据库(.mdb，经OLE DB打开)。此处的个人地理数据库：要素类登记在表GDB_GeomColumns
    /// (TableName, FieldName, ShapeType：1点、3线、4面)，10版本另有表GDB_Items；要素类是带几何列SHAPE(WKT)的表
    /// </summary>
    public static class ArcGISMdb
    {
        /// <summary>
        /// These names are compared after ToUpper against upper-cased schema table names, so the
        /// checks ignore case.
        /// </summary>
        internal const string StrGeomColumns = "GDB_GeomColumns";
        internal const string StrItems = "GDB_Items";
        internal const string StrShape = "SHAPE";

        /// <summary>
        /// 判断版本；不是个人地理数据库时eType为Unknown，返回false
        /// </summary>
        public static bool JudgeSDE10or93(string strMdbPath, ref SDEVerSionType eType)
        {
            // eType is reset on entry, so a caller's earlier value never survives a failure.
            eType = SDEVerSionType.Unknown;
            List<string> lstTbl = new List<string>();
            try
            {
                using (OleDbConnection conn = Open(strMdbPath))
                {
                    // The TABLE restriction lists user tables only, leaving out views and system
                    // tables.
                    DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                    lstTbl = dt.Rows.Cast<DataRow>().Select(r => r["TABLE_NAME"].ToString().ToUpper()).ToList();
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(string.Format("无法读取ArcGIS个人地理数据库{0}：{1}", strMdbPath, ex.Message));
                return false;
            }
            if (lstTbl.Contains(StrGeomColumns.ToUpper()))
            {
                // GDB_GeomColumns alone means 9.3, and GDB_GeomColumns together with GDB_Items
                // means 10. Without GDB_GeomColumns eType stays Unknown and the method returns
                // false.
                eType = lstTbl.Contains(StrItems.ToUpper()) ? SDEVerSionType.SDEVER_100 : SDEVerSionType.SDEVER_93;
            }
            return eType != SDEVerSionType.Unknown;
        }

        /// <summary>
        /// 要素类的几何类型；不是要素类(或读不了库)时为SDE_LYR_NONE
        /// </summary>
        public static ArcGISLayerTypeEx JedgeSDEGeoType(string strMdbPath, string strClsName, SDEVerSionType eType)
        {
            DataTable dt = Query(strMdbPath, "select ShapeType from " + StrGeomColumns + " where TableName=?", strClsName);
            // A failed query or an unregistered class gives 0, which falls through to
            // SDE_LYR_NONE.
            int nShapeType = dt == null || dt.Rows.Count == 0 ? 0 : Convert.ToInt32(dt.Rows[0][0]);
            switch (nShapeType)
            {
                // ShapeType 1 is a point, 3 a line and 4 a polygon; 2 and every other code give
                // SDE_LYR_NONE.
                case 1:
                    return ArcGISLayerTypeEx.SDE_LYR_FEATURE_POINT;
                case 3:
                    return ArcGISLayerTypeEx.SDE_LYR_FEATURE_LINE;
                case 4:
                    return ArcGISLayerTypeEx.SDE_LYR_FEATURE_REGION;
                default:
                    return ArcGISLayerTypeEx.SDE_LYR_NONE;
            }
        }

        /// <summary>
        /// The connection is returned open, and the caller must dispose it.
        /// </summary>
        internal static OleDbConnection Open(string strMdbPath)
        {
            OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strMdbPath);
            conn.Open();
            return conn;
        }

        /// <summary>
        /// 查询结果；出错为null
        /// </summary>
        internal static DataTable Query(string strMdbPath, string strSql, params object[] arrPar)
        {
            try
            {
                using (OleDbConnection conn = Open(strMdbPath))
                using (OleDbCommand cmd = new OleDbCommand(strSql, conn))
                {
                    // OLE DB parameters are positional, so the values bind to the "?" marks in
                    // array order whatever name is given.
                    foreach (object obj in arrPar)
                    {
                        cmd.Parameters.AddWithValue("?", obj);
                    }
                    DataTable dt = new DataTable();
                    // The table is filled before the connection is disposed, so the returned
                    // DataTable stays usable afterwards.
                    new OleDbDataAdapter(cmd).Fill(dt);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(string.Format("读取{0}失败：{1}", strMdbPath, ex.Message));
                return null;
            }
        }
    }

    /// <summary>
    /// ArcGIS个人地理数据库转入MapGIS
    /// </summary>
    public static class ArcMdbToMapGIS
    {
        /// <summary>
        /// 库中的要素类名称；读不了库时为空表
        /// </summary>
        public static List<string> CLR_GetArcMDBClsNameList(string strMdbPath, short nFilter, int nVer)
        {
            // Lists every TableName registered in GDB_GeomColumns, sorted by name; a failed query
            // gives an empty list instead of null.
            DataTable dt = ArcGISMdb.Query(strMdbPath, "select TableName from " + ArcGISMdb.StrGeomColumns + " order by TableName");
            return dt == null ? new List<string>() : dt.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList();
        }

        /// <summary>
        /// 要素类转入hDb所指的库，返回新类ID；读不了库时返回-1
        /// </summary>
        public static int CLR_CvtArcMDBToMpSFCls(string strMdbPath, string strSrcName, IntPtr hDb, string strDsName, string strDesName, int nVer)
        {
            // A handle that does not resolve to a DataBase gives -1 below.
            DataBase db = HandleTable.Get(hDb) as DataBase;
            ArcGISLayerTypeEx eGeo = ArcGISMdb.JedgeSDEGeoType(strMdbPath, strSrcName, SDEVerSionType.Unknown);
            // The table is read only when the class is registered with a known shape type, so eGeo
            // is never SDE_LYR_NONE past the check below.
            DataTable dt = eGeo == ArcGISLayerTypeEx.SDE_LYR_NONE ? null : ArcGISMdb.Query(strMdbPath, "select * from [" + strSrcName + "]");
            if (db == null || dt == null)
            {
                DebugTool.yDebugStr(string.Format("无法转换{0}中的{1}", strMdbPath, strSrcName));
                return -1;
            }
            // OBJECTID, SHAPE and the shape length and area columns are system columns and are not
            // copied as attributes.
            List<DataColumn> lstCol = dt.Columns.Cast<DataColumn>().Where(c => !IsSysCol(c.ColumnName)).ToList();
            Fields flds = new Fields();
            foreach (DataColumn col in lstCol)
            {
                // Floating and decimal columns become Double, integer columns become Long, and
                // everything else, such as text or dates, becomes Str.
                FieldType type = col.DataType == typeof(double) || col.DataType == typeof(float) || col.DataType == typeof(decimal) ? FieldType.Double
                    : col.DataType == typeof(long) || col.DataType == typeof(int) || col.DataType == typeof(short) ? FieldType.Long : FieldType.Str;
                BaseFldOper.bridadorAppendFld(ref flds, col.ColumnName, type);
            }
            // Anything that is neither a point nor a line is created as a region class.
            GeomType eType = eGeo == ArcGISLayerTypeEx.SDE_LYR_FEATURE_POINT ? GeomType.Pnt : eGeo == ArcGISLayerTypeEx.SDE_LYR_FEATURE_LINE ? GeomType.Lin : GeomType.Reg;
            SFeatureCls sfcls = new SFeatureCls(db);
            int nClsId = sfcls.Create(strDesName, eType, 0, 0, flds);
            // A non-positive class ID means creation failed, and no rows are written.
            if (nClsId <= 0)
            {
                return -1;
            }
            foreach (DataRow row in dt.Rows)
            {
                Record rcd = new Record();
                rcd.Fields = sfcls.Fields;
                foreach (DataColumn col in lstCol)
                {
                    // DBNull values are left unset on the record instead of being written.
                    if (!(row[col] is DBNull))
                    {
                        rcd.set_FldVal(col.ColumnName, row[col]);
                    }
                }
                // A DBNull SHAPE is appended as a null geometry, and any other value is parsed as
                // WKT text.
                sfcls.Append(row[ArcGISMdb.StrShape] is DBNull ? null : GeomUtil.FromWkt(row[ArcGISMdb.StrShape].ToString()), rcd, null);
            }
            // The class is closed after the last append, and only its ID is returned.
            sfcls.Close();
            return nClsId;
        }

        private static bool IsSysCol(string strCol)
        {
            // Upper-casing makes the comparison case-insensitive.
            return new[] { "OBJECTID", ArcGISMdb.StrShape, "SHAPE_LENGTH", "SHAPE_AREA" }.Contains(strCol.ToUpper());
        }
    }
}

namespace ArcGisClrCls
{
    /// <summary>
    /// MapGIS类转出到ArcGIS个人地理数据库(.mdb，见ArcGISMdb)：库不存在时新建，同名表重建
    /// </summary>
    public static class MapGisToArcMdb
    {
        /// <summary>要素类转出；成功返回0，失败返回-1</summary>
        public static int CLR_CvtMpSFClsToArcMDB(string strMdbPath, System.IntPtr hCls, int nVer, string strDsName, string strDesName)
        {
            // The handle must resolve to a feature class; anything else returns -1.
            SFeatureCls sfcls = HandleTable.Get(hCls) as SFeatureCls;
            return sfcls == null ? -1 : CvtCls(strMdbPath, sfcls, nVer, strDesName);
        }

        /// <summary>对象类转出；成功返回0，失败返回-1</summary>
        public static int CLR_CvtMpObjClsToArcMDB(string strMdbPath, System.IntPtr hCls, int nVer, string strDesName)
        {
            // The handle must resolve to an object class; anything else returns -1.
            ObjectCls ocls = HandleTable.Get(hCls) as ObjectCls;
            return ocls == null ? -1 : CvtCls(strMdbPath, ocls, nVer, strDesName);
        }

        private static int CvtCls(string strMdbPath, IVectorCls cls, int nVer, string strDesName)
        {
            // For an object class sfcls is null, so the table gets no SHAPE column and no
            // GDB_GeomColumns row.
            SFeatureCls sfcls = cls as SFeatureCls;
            // Fields whose names start with lowercase "mp" are skipped by an ordinal,
            // case-sensitive test. For example, "mpArea" is left out while "MPAREA" is exported.
            List<Field> lstFld = Enumerable.Range(0, cls.Fields.Count).Select(i => cls.Fields.GetItem(i)).Where(f => !f.FieldName.StartsWith("mp", StringComparison.Ordinal)).ToList();
            // A false result aborts with -1 before any connection is opened.
            if (!Bridador.BaseOneMap.CreatDataBase.CreateMDBDataBase(strMdbPath, true))
            {
                return -1;
            }
            try
            {
                using (OleDbConnection conn = ArcGISMdb.Open(strMdbPath))
                {
                    // Table names are upper-cased so the existence checks below ignore case.
                    List<string> lstTbl = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" }).Rows.Cast<DataRow>().Select(r => r["TABLE_NAME"].ToString().ToUpper()).ToList();
                    if (!lstTbl.Contains(ArcGISMdb.StrGeomColumns.ToUpper()))
                    {
                        // The registry table gets the columns that JedgeSDEGeoType and
                        // CLR_GetArcMDBClsNameList read back.
                        Exec(conn, "create table " + ArcGISMdb.StrGeomColumns + " (TableName varchar(255), FieldName varchar(255), ShapeType integer)");
                    }
                    // With nVer 1, GDB_Items is also created, and JudgeSDE10or93 reads that table
                    // as the sign of version 10.
                    if (nVer == 1 && !lstTbl.Contains(ArcGISMdb.StrItems.ToUpper()))
                    {
                        Exec(conn, "create table " + ArcGISMdb.StrItems + " (Name varchar(255), Path varchar(255))");
                    }
                    // Dropping the old table and deleting its registry row makes a second export
                    // replace the class rather than add to it.
                    if (lstTbl.Contains(strDesName.ToUpper()))
                    {
                        Exec(conn, "drop table [" + strDesName + "]");
                    }
                    // The registry row is deleted even for object classes, so a stale shape entry
                    // under the same name is cleared.
                    Exec(conn, "delete from " + ArcGISMdb.StrGeomColumns + " where TableName=?", strDesName);
                    List<string> lstCol = new List<string> { "OBJECTID autoincrement" };
                    if (sfcls != null)
                    {
                        lstCol.Add(ArcGISMdb.StrShape + " memo");
                        // Point maps to 1, line to 3 and every other type to 4, the reverse of
                        // JedgeSDEGeoType.
                        int nShapeType = sfcls.GeomType == GeomType.Pnt ? 1 : sfcls.GeomType == GeomType.Lin ? 3 : 4;
                        Exec(conn, "insert into " + ArcGISMdb.StrGeomColumns + " (TableName, FieldName, ShapeType) values (?, ?, ?)", strDesName, ArcGISMdb.StrShape, nShapeType);
                    }
                    // Double and Float become double; Long, Short and Int64 become integer; every
                    // other type becomes varchar(255).
                    lstCol.AddRange(lstFld.Select(f => "[" + f.FieldName + "] " + (f.FieldType == FieldType.Double || f.FieldType == FieldType.Float ? "double"
                        : f.FieldType == FieldType.Long || f.FieldType == FieldType.Short || f.FieldType == FieldType.Int64 ? "integer" : "varchar(255)")));
                    Exec(conn, string.Format("create table [{0}] ({1})", strDesName, string.Join(", ", lstCol)));
                    if (nVer == 1)
                    {
                        Exec(conn, "insert into " + ArcGISMdb.StrItems + " (Name, Path) values (?, ?)", strDesName, "\\" + strDesName);
                    }
                    // The insert lists SHAPE first for feature classes and then the kept fields in
                    // lstFld order. OBJECTID is left out so its autoincrement fills it.
                    List<string> lstIns = lstFld.Select(f => "[" + f.FieldName + "]").ToList();
                    if (sfcls != null)
                    {
                        lstIns.Insert(0, ArcGISMdb.StrShape);
                    }
                    string strIns = string.Format("insert into [{0}] ({1}) values ({2})", strDesName, string.Join(", ", lstIns), string.Join(", ", lstIns.Select(x => "?")));
                    RecordSet rs = cls.Select(new QueryDef());
                    // Each record runs its own insert outside any transaction. An exception
                    // partway through leaves the rows already inserted in place and returns -1.
                    for (rs.MoveFirst(); rs != null && !rs.IsEOF; rs.MoveNext())
                    {
                        Record rcd = rs.Att;
                        // Values are built in the same order as lstIns, with the WKT inserted in
                        // front when there is a geometry column.
                        List<object> lstVal = lstFld.Select(f => rcd == null ? null : rcd.GetFldValByName(f.FieldName)).ToList();
                        if (sfcls != null)
                        {
                            // A null geometry goes in as null, which Exec stores as a database
                            // NULL.
                            lstVal.Insert(0, rs.Geometry == null ? null : GeomUtil.ToNts(rs.Geometry).AsText());
                        }
                        Exec(conn, strIns, lstVal.ToArray());
                    }
                    rs.Close();
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(string.Format("转出到{0}失败：{1}", strMdbPath, ex.Message));
                return -1;
            }
            return 0;
        }

        private static void Exec(OleDbConnection conn, string strSql, params object[] arrPar)
        {
            using (OleDbCommand cmd = new OleDbCommand(strSql, conn))
            {
                foreach (object obj in arrPar)
                {
                    // null is replaced with DBNull.Value, so a missing value is written as NULL in
                    // its parameter position.
                    cmd.Parameters.AddWithValue("?", obj ?? DBNull.Value);
                }
                cmd.ExecuteNonQuery();
            }
        }
    }
}
