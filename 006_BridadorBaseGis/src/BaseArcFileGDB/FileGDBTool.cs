/*
 * Reads and writes a folder geodatabase that keeps its tables in gdb.sqlite. GetFileGDBAllClasses
 * opens that SQLite file directly and sorts its user tables into feature classes or plain tables
 * by whether they have a SHAPE column. CvtMpSFCls2ArcFileGDB copies records of a MapGIS simple
 * feature class into a new table of an opened Geodatabase, turning geometry into WKT through
 * GeomUtil.ToNts and AsText. Missing input is reported through DebugTool or a null or -1 return.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Bridador.BaseOper;
using Esri.FileGDB;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.BaseArcFileGDB
{
    /// <summary>
    /// 文件地理数据库(.gdb)工具。此处的文件地理数据库是含gdb.sqlite的文件夹，表为SQLite表，
    /// 要素类是带几何列SHAPE的表
    /// </summary>
    public static class FileGDBTool
    {
        private const string strDbFile = "gdb.sqlite";
        private const string strShapeCol = "SHAPE";

        /// <summary>
        /// 某类数据集的名称：strType为"Feature Class"时取要素类，"Table"时取属性表；不是地理数据库时为null
        /// </summary>
        public static string[] GetFileGDBAllClasses(string strGdbPath, string strType)
        {
            // Backslashes become the platform separator so Windows-style paths also resolve;
            // gdb.sqlite is then expected directly inside that folder.
            string strFile = Path.Combine(strGdbPath.Replace('\\', Path.DirectorySeparatorChar), strDbFile);
            if (!File.Exists(strFile))
            {
                DebugTool.yDebugStr(string.Format("{0}不是文件地理数据库", strGdbPath));
                return null;
            }
            // Only "Table", in any letter case, selects plain tables; any other value, null
            // included, selects feature classes.
            bool bFeature = !string.Equals(strType, "Table", StringComparison.OrdinalIgnoreCase);
            List<string> lstName = new List<string>();
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + strFile))
            {
                conn.Open();
                List<string> lstTable = new List<string>();
                // Tables named sqlite_% are SQLite's internal tables and are left out; ordering by
                // name gives a sorted result.
                using (SQLiteCommand cmd = new SQLiteCommand("select name from sqlite_master where type='table' and name not like 'sqlite_%' order by name", conn))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        lstTable.Add(reader.GetString(0));
                    }
                }
                // The names were gathered first, and the reader closed, before these per-table
                // queries run on the same connection.
                foreach (string strTable in lstTable)
                {
                    bool bHasShape = false;
                    using (SQLiteCommand cmd = new SQLiteCommand("select count(*) from pragma_table_info(@name) where upper(name)=@shape", conn))
                    {
                        cmd.Parameters.AddWithValue("@name", strTable);
                        cmd.Parameters.AddWithValue("@shape", strShapeCol);
                        bHasShape = Convert.ToInt64(cmd.ExecuteScalar()) > 0;
                    }
                    // A table is kept when having SHAPE matches the requested kind: with SHAPE for
                    // feature classes, without it for tables.
                    if (bHasShape == bFeature)
                    {
                        lstName.Add(strTable);
                    }
                }
            }
            return lstName.ToArray();
        }

        /// <summary>
        /// 把MapGIS简单要素类(def为null时全部要素；flds为null时全部字段)写为文件地理数据库中的新要素类strName：
        /// 几何以WKT写入SHAPE列。返回写入的要素数，失败时为-1
        /// </summary>
        public static long CvtMpSFCls2ArcFileGDB(SFeatureCls sfcls, Geodatabase gdb, string strName, QueryDef def, Fields flds)
        {
            if (sfcls == null || gdb == null || string.IsNullOrEmpty(strName))
            {
                return -1;
            }
            Fields fldsSrc = sfcls.Fields;
            List<string> lstFld = new List<string>();
            // Requested fields the source class lacks are dropped. For example, flds of NAME and X
            // where only NAME exists gives the columns SHAPE and NAME.
            Fields fldsOut = flds ?? fldsSrc;
            for (int i = 0; fldsOut != null && i < fldsOut.Count; i++)
            {
                if (fldsSrc.FindField(fldsOut[i].FieldName) >= 0)
                {
                    lstFld.Add(fldsOut[i].FieldName);
                }
            }
            List<string> lstCol = new List<string>(lstFld);
            // SHAPE is always the first column, ahead of the attribute fields in the order they
            // were requested.
            lstCol.Insert(0, strShapeCol);
            long lCount = 0;
            try
            {
                Table table = gdb.CreateTable(strName, lstCol);
                RecordSet rs = sfcls.Select(def);
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    Row row = new Row();
                    IGeometry geom = rs.Geometry;
                    // A feature without geometry gets a null SHAPE instead of being skipped, so
                    // every selected record becomes a row.
                    row[strShapeCol] = geom == null ? null : GeomUtil.ToNts(geom).AsText();
                    Record rcd = rs.Att;
                    foreach (string strFld in lstFld)
                    {
                        row[strFld] = rcd == null ? null : rcd.GetFldValByName(strFld);
                    }
                    table.Insert(row);
                    // The count rises only after Insert returns, so it equals the rows inserted;
                    // any exception discards it and -1 is returned.
                    lCount++;
                }
                rs.Close();
                table.Close();
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(string.Format("写入文件地理数据库要素类{0}失败:{1}", strName, ex.Message));
                return -1;
            }
            return lCount;
        }
    }
}
