// Stand-in for ADOX (Microsoft ADO Extensions for DDL): there is no Jet or ACE engine here, so
// Create makes the database named by "Data Source" as an empty SQLite file.
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;

namespace ADOX
{
    /// <summary>
    /// 数据库目录
    /// </summary>
    public interface Catalog
    {
        /// <summary>
        /// 按连接串新建数据库，文件已存在时抛出异常
        /// </summary>
        void Create(object ConnectString);
    }

    public class CatalogClass : Catalog
    {
        public void Create(object ConnectString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = ConnectString.ToString();
            object objSource;
            if (!builder.TryGetValue("Data Source", out objSource) || string.IsNullOrWhiteSpace(objSource as string))
            {
                throw new ArgumentException("no Data Source in the connection string");
            }
            string strPath = objSource.ToString();
            if (Path.DirectorySeparatorChar == '/')
            {
                strPath = strPath.Replace('\\', '/');
            }
            if (File.Exists(strPath))
            {
                throw new IOException(string.Format("database {0} already exists", strPath));
            }
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + strPath))
            {
                // 打开即建出空数据库文件
                conn.Open();
            }
        }
    }
}
