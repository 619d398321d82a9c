using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Bridador.BaseOper;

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
            string strFile = Path.Combine(strGdbPath.Replace('\\', Path.DirectorySeparatorChar), strDbFile);
            if (!File.Exists(strFile))
            {
                DebugTool.yDebugStr(string.Format("{0}不是文件地理数据库", strGdbPath));
                return null;
            }
            bool bFeature = !string.Equals(strType, "Table", StringComparison.OrdinalIgnoreCase);
            List<string> lstName = new List<string>();
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + strFile))
            {
                conn.Open();
                List<string> lstTable = new List<string>();
                using (SQLiteCommand cmd = new SQLiteCommand("select name from sqlite_master where type='table' and name not like 'sqlite_%' order by name", conn))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        lstTable.Add(reader.GetString(0));
                    }
                }
                foreach (string strTable in lstTable)
                {
                    bool bHasShape = false;
                    using (SQLiteCommand cmd = new SQLiteCommand("select count(*) from pragma_table_info(@name) where upper(name)=@shape", conn))
                    {
                        cmd.Parameters.AddWithValue("@name", strTable);
                        cmd.Parameters.AddWithValue("@shape", strShapeCol);
                        bHasShape = Convert.ToInt64(cmd.ExecuteScalar()) > 0;
                    }
                    if (bHasShape == bFeature)
                    {
                        lstName.Add(strTable);
                    }
                }
            }
            return lstName.ToArray();
        }
    }
}
