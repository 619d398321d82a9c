/*
 * Creates an empty SQLite database file at a path, creating its folder when needed; any failure is
 * logged and reported as false instead of being thrown.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Bridador.BaseOper;

namespace Bridador.BaseOneMap
{
    /// <summary>
    /// 建库：Access库在此以SQLite文件代替(Mono下没有Jet/ACE)
    /// </summary>
    public static class CreatDataBase
    {
        /// <summary>
        /// 新建空库文件；文件已存在时bKeepExist为真则沿用，否则删除后重建
        /// </summary>
        public static bool CreateMDBDataBase(string strPath, bool bKeepExist)
        {
            try
            {
                if (File.Exists(strPath))
                {
                    if (bKeepExist)
                    {
                        return true;
                    }
                    File.Delete(strPath);
                }
                // Path.GetFullPath makes a bare file name resolve to the current directory, so
                // GetDirectoryName returns a folder that can be checked.
                string strDir = Path.GetDirectoryName(Path.GetFullPath(strPath));
                if (!Directory.Exists(strDir))
                {
                    Directory.CreateDirectory(strDir);
                }
                // The created file is zero-length and holds no tables.
                SQLiteConnection.CreateFile(strPath);
                return true;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(string.Format("创建数据库{0}失败：{1}", strPath, ex.Message));
                return false;
            }
        }
    }
}
