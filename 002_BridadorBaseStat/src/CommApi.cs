/*
 * Static helpers for a statistics component: rounding numbers, reading and writing XML-serialized
 * objects, creating empty Access or SQLite files, opening and closing connections by provider,
 * running SQL scripts, reading .sql files from a per-database folder tree, inserting DataTables,
 * and rolling up hierarchical field sums. The class has no fields, so calls share nothing but the
 * connections and collections the caller passes in and owns. A typical data path is: Open picks a
 * provider from the connection string, GetDataTable reads rows, InsertIntoDb dispatches on the
 * connection's runtime type, and SumTable reads a whole table, accumulates in memory and writes
 * each row back through UpdaeDataRowEx. Most database methods first reject a null or closed
 * connection and report failure as false or null rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Xml;
using System.Reflection;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Data.OracleClient;
using System.Text;
using Bridador.ServerDebugOper;
using Bridador.BaseOper;


namespace Bridador.BaseStat
{
    /// <summary>
    /// 公用方法接口。
    /// </summary>
	public class CommApi
	{
        #region 通用方法
        /// <summary>
        /// Rounds dValue in place to shLen decimals, with halves rounding up. For example, 3.14159
        /// with shLen 2 is scaled by 100 to 314.159, raised to 314.659 by the 0.5, floored to 314
        /// and divided back to 3.14.
        /// </summary>
        public static void xcKeepPoint(ref double dValue, Int16 shLen)   // 保留小数点位置
		{
            double dPointNum;   // 保留多少小数点数
            // A negative shLen gives a fraction here, so rounding lands on tens, hundreds and so
            // on. With shLen -1 and a value of 123, the scaled value is 12.3, becomes 12.8 after
            // the half is added, floors to 12 and comes back as 120.
            dPointNum = Math.Pow(10, shLen);   // 保留小数点位数

		    dValue *= dPointNum;

		    // Adding 0.5 before Floor moves exact halves toward positive infinity for both signs.
		    // So 2.5 becomes 3, but -2.5 becomes -2, not -3.
		    dValue += 0.5;   // 四舍五入

		    dValue = Math.Floor(dValue);

		    dValue /= dPointNum;
		}

        /// <summary>
        /// Halves dIn at shPoint decimals. When the last kept digit is odd, the exact half needs
        /// one more digit, so the result is moved by half a unit of that place: down when shAddFlag
        /// is 0, up otherwise. For example, 1.23 at shPoint 2 gives 0.61 with flag 0 and 0.62 with
        /// flag 1, and the two parts sum back to 1.23. An even value such as 1.24 halves exactly to
        /// 0.62.
        /// </summary>
        public static double xcDotOut( double dIn, Int16 shPoint, Int16 shAddFlag )
        {     
            double dOut = 0;
            long lTmpDiv;
            double dOne;
            // The power of ten is printed and parsed as a long. shPoint therefore has to be zero
            // or more, because a negative one prints a fraction such as 0.1, and long.Parse
            // rejects it with a FormatException. dOne is half of one unit in the last kept place,
            // for example 0.005 when shPoint is 2.
            lTmpDiv = long.Parse( Math.Pow(10,shPoint).ToString() );   
            dOne = Math.Pow( 0.1,shPoint ) / 2;

            dIn = Math.Round(dIn, shPoint);
            // dTp is the rounded input scaled by 10^shPoint and rounded to a whole number, so a
            // product such as 123.00000000000001 still counts as 123. An odd scaled value gets
            // half a unit subtracted or added, depending on shAddFlag.
            double dTp = Math.Round(dIn * lTmpDiv);

            // The remainder of a negative odd long is -1, not 1, so negative odd values take the
            // else branch and are halved without the adjustment.
            if((long)dTp%2 == 1)
            {
                if(0 == shAddFlag) dOut = dIn/2 - dOne;
                else               dOut = dIn/2 + dOne;
            }
            else 
                dOut = dIn/2;

            return           dOut; 
        }

        // 反序列化
        public static object DeSerialize(Type type,string strPath)
        {
            object obj = null;
            if (File.Exists(strPath))
            {
                // A missing file returns null instead of throwing. If Deserialize throws, the
                // stream is still closed.
                using (FileStream fs = new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // The serializer is built for the caller's type, so the file must hold a root
                    // element that this type's XML mapping accepts, and the caller casts the
                    // returned object.
                    XmlSerializer serializer = new XmlSerializer(type);
                    obj = serializer.Deserialize(fs);
                }
            }
            return obj;
        }

        // 序列化
        public static bool Serialize(object obj, string strPath)
        {
            // A null object or blank path gives false. Otherwise the file is written and true is
            // returned, and I/O or serialization errors are passed to the caller.
            if (obj == null) return false;
            if (string.IsNullOrWhiteSpace(strPath)) return false;
            FileStream fs = new FileStream(strPath, FileMode.Create);
            // The serializer uses the runtime type of obj rather than a declared type, so
            // DeSerialize has to be given that same runtime type to read the file back.
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            serializer.Serialize(fs, obj);
            fs.Close();
            return true;
        }

        // 创建一个Access数据库
        public static bool CreateAccessDb(string strPath, bool bOverWrite = true)
        {
            // The new database is a byte copy of an Access file embedded in this assembly's
            // resources, not one built by a provider. A blank path fails at once.
            if (string.IsNullOrWhiteSpace(strPath))
            {
                return false;
            }
            // With bOverWrite set, an existing file is deleted first, and a file that cannot be
            // deleted (for example one held open) gives false.
            if (File.Exists(strPath)&&bOverWrite)
            {
                try
                {
                    File.Delete(strPath);
                }
                catch
                {
                    return false;
                }
            }
            // Without bOverWrite, an existing file is left untouched and reported as false, unlike
            // CreateSqliteDb, which keeps the file and returns true.
            if (File.Exists(strPath) && (!bOverWrite) )
            {
                return false;
            }
            FileStream fs = File.Create(strPath,1000);
            if (fs == null) return false;
            // The embedded template is streamed into the new file from its start. The resulting
            // file is the template's bytes and contains whatever tables the template holds.
            using (Stream input1 = Assembly.GetExecutingAssembly().GetManifestResourceStream("Bridador.BaseStat.Resources.Access.mdb"))
            {
                input1.CopyTo(fs);
            }
            fs.Dispose();
            return true;
        }

        // 创建一个Sqlite数据库
        public static bool CreateSqliteDb(string strPath, bool bOverWrite= true )
        {
            // Creates an empty SQLite database file through SQLiteConnection.CreateFile. Any
            // exception is written to the debug log and reported as false.
            if (String.IsNullOrEmpty(strPath))
            {
                return false;
            }
            try
            {
                // An existing file with bOverWrite false is kept as it is, and the method still
                // returns true, so the caller cannot tell whether a new file was created.
                if (File.Exists(strPath))
                {
                    if (bOverWrite)
                    {
                        File.Delete(strPath);
                        SQLiteConnection.CreateFile(strPath);
                    }
                }
                else
                {
                    SQLiteConnection.CreateFile(strPath);
                }
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.ToString());
                return false;
            }

            return true;
        }        
        #endregion

        #region 数据库操作
        // 判断表是否存在
        public static bool IsTblExist(DbConnection dbConn, string strTblName)
        {
            // Existence is tested by running a count query against the table. The provider throws
            // when the table is missing, and the catch turns that into false. Only the Closed
            // state is rejected up front, so a connection in any other state reaches the query.
            if (dbConn == null || dbConn.State == ConnectionState.Closed || string.IsNullOrWhiteSpace(strTblName))
            {
                return false;
            }
            DbCommand dbCommond = null;
            try
            {
                // The table name is formatted into the SQL as given, with no quoting, so a name
                // that needs delimiters has to arrive with them.
                string strSql = String.Format("select count(*) from {0}", strTblName);
                dbCommond = dbConn.CreateCommand();
                dbCommond.CommandText = strSql;
                dbCommond.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                if (dbCommond != null)
                {
                    dbCommond.Dispose();
                }
                ex.ToString();
                return false;
            }
            // The command is disposed on the success path too, and a failure while disposing also
            // turns the result into false.
            try
            {
                if (dbCommond != null)
                {
                    dbCommond.Dispose();
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
            
            return true;
        }

        // 删除表
        public static bool DeleteTbl(DbConnection dbConn, string strTblName)
        {
            // Drops the named table with an unquoted name. Any provider error, including a table
            // that does not exist, is swallowed and returned as false.
            if (dbConn == null || dbConn.State == ConnectionState.Closed || string.IsNullOrWhiteSpace(strTblName))
            {
                return false;
            }
            try
            {
                string strSql = String.Format("drop table {0}", strTblName);
                DbCommand dbCommond = dbConn.CreateCommand();
                dbCommond.CommandText = strSql;
                dbCommond.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
            return true;
        }

        // 删除视图
        public static bool DeleteView(DbConnection dbConn, string strViewName)
        {
            // Same pattern as DeleteTbl but for a view: the name is inserted bare into the drop
            // statement, and any error gives false.
            if (dbConn == null || dbConn.State == ConnectionState.Closed || string.IsNullOrWhiteSpace(strViewName))
            {
                return false;
            }
            try
            {
                string strSql = String.Format("drop view {0}", strViewName);
                DbCommand dbCommond = dbConn.CreateCommand();
                dbCommond.CommandText = strSql;
                dbCommond.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs one statement that ExecuteSQL has classified as a drop. Any SystemException it
        /// raises is caught and the method still yields true, so a script carries on past it.
        /// </summary>
        private static bool ExecuteDrop(DbConnection dbConn, string strSql)
        {
            if (dbConn == null || dbConn.State == ConnectionState.Closed || string.IsNullOrWhiteSpace(strSql))
            {
                return false;
            }
            try
            {
                DbCommand dbCommand = dbConn.CreateCommand();
                dbCommand.CommandText = strSql;
                // A CommandTimeout of 0 lifts the provider's time limit, so a long-running
                // statement waits instead of failing with a timeout.
                dbCommand.CommandTimeout = 0;
                dbCommand.ExecuteNonQuery();
                dbCommand.Dispose();
            }
            catch(SystemException ex)
            {
                ex.ToString();
                return true;
            }
            return true;
        }

        // 执行其他Sql 语句
        public static bool ExecuteSQL(DbConnection dbConn, string strSql, LogHelper statLog = null)
        {
            // Runs a script as separate statements by splitting on every semicolon. For example,
            // "DROP TABLE t; CREATE TABLE t(a int);" runs the drop through ExecuteDrop, then "
            // CREATE TABLE t(a int)", and skips the empty text after the last semicolon.
            if (dbConn == null || dbConn.State == ConnectionState.Closed || string.IsNullOrWhiteSpace(strSql))
            {
                return false;
            }
            string strTmp="";
            try
            {
                // In the multi-statement branch, each failing statement is logged by the inner
                // catch and the loop moves on, so the method returns true even when some
                // statements failed. Only the single-statement branch reaches the outer catch,
                // writes to statLog and returns false.
                if (strSql.Contains(";"))
                {
                    string[] strinfors = strSql.Split(';');
                    for (int i = 0; i < strinfors.Length; i++)
                    {
                        try
                        {
                            strTmp = strinfors[i];
                            if (!string.IsNullOrEmpty(strTmp) && !string.IsNullOrWhiteSpace(strTmp))
                            {
                                // The check is a case-insensitive substring test, so any statement
                                // that contains the letters DROP anywhere, even inside a name or a
                                // literal, is sent to ExecuteDrop.
                                if (strTmp.ToUpper().Contains("DROP"))
                                {
                                    ExecuteDrop(dbConn, strTmp);
                                }
                                else
                                {
                                    DbCommand dbCommand = dbConn.CreateCommand();
                                    dbCommand.CommandText = strTmp;
                                    dbCommand.CommandTimeout = 0;
                                    dbCommand.ExecuteNonQuery();
                                    dbCommand.Dispose();
                                }
                                
                            }
                        }
                        catch(Exception ex)
                        {
                            // strTmp holds the statement that failed, so the debug log shows the
                            // error and then that exact text.
                            BaseServerDebug.yDebugStrTime(ex.Message);
                            BaseServerDebug.yDebugStrTime("错误语句为:" + strTmp);
                        }
                    }

                }
                else
                {
                    strTmp = strSql;
                    if (strTmp.ToUpper().Contains("DROP"))
                    {
                        ExecuteDrop(dbConn, strSql);
                    }
                    else
                    {
                        DbCommand dbCommand = dbConn.CreateCommand();
                        dbCommand.CommandText = strSql;
                        dbCommand.CommandTimeout = 0;
                        dbCommand.ExecuteNonQuery();
                        dbCommand.Dispose();
                    }                    
                }
            }
            catch (Exception ex)
            {
                // statLog is optional. When it is given, only the failing statement text is
                // written to it, while the debug log also gets the exception message.
                BaseServerDebug.yDebugStrTime(ex.Message);
                BaseServerDebug.yDebugStrTime("错误语句为:" + strTmp);
                if (statLog != null)
                {
                    statLog.WriteLog("错误语句为:" + strTmp);
                }
                return false;
            }
            return true;
        }

        // 动态执行方法
        public static object ExcuteFun(string assemblyFileName, string typeName, string methodName, object[] parameters)
        {
            // Loads a plugin assembly and calls one public method by name on a fresh instance of a
            // named type. It returns that method's result, or null for blank arguments, no
            // matching type, or any exception, which is logged.
            if (string.IsNullOrWhiteSpace(assemblyFileName)||
                string.IsNullOrWhiteSpace(typeName)||
                string.IsNullOrWhiteSpace(methodName)
                )
            {
                return null;
            }
            try
            {
                // The file name is combined with the folder of the executing assembly.
                // Path.Combine returns the second part unchanged when it is rooted, so an absolute
                // path is loaded from where it points.
                Assembly ass = Assembly.UnsafeLoadFrom(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), assemblyFileName));
                if (ass != null)
                {
                    // The match uses the type's short Name, ignoring namespaces, and the first
                    // matching type in GetTypes order wins.
                    foreach (Type type in ass.GetTypes())
                    {
                        if (type.Name == typeName)
                        {
                            // The type needs a public parameterless constructor, and the method
                            // name must resolve to exactly one public method. A missing method
                            // leaves GetMethod returning null, and overloads make it throw. Either
                            // case ends in the catch and returns null.
                            return type.GetMethod(methodName).Invoke(System.Activator.CreateInstance(type), parameters);
                        }
                    }

                }
            }
            catch(Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.ToString());
            }
            return null;
        }

        #endregion
        #region  操作文件
        /// <summary>
        /// Reads one SQL file and returns its text as a single line. The path is built from the
        /// config root, a second-level folder (by default _secondfun_), the subject, the folder for
        /// the database type, and the SQL name plus .sql. It returns null for missing arguments, a
        /// missing root folder, an unmapped database type or a missing file.
        /// </summary>
        public static string ReadStatSql(
            string strMainConfigPath,
            string strSubject,
            string strSqlName,
            StatDbType statDbType,
            string strSecondfunName = "_secondfun_"
            )
        {
            // strMainConfigPath 为统计配置文件路径
            if (string.IsNullOrEmpty(strMainConfigPath) || string.IsNullOrEmpty(strSubject) || string.IsNullOrEmpty(strSqlName))
            {
                return null;
            }
            if (!System.IO.Directory.Exists(strMainConfigPath))
            {
                BaseServerDebug.yDebugStrTime("文件夹路径不存在：" + strMainConfigPath);
                return null;
            }

            string strPath = "";
            string strTmp = "";
            string strResult = "";
            // An unmapped type yields an empty folder name from GetSqlDirectoryName, and that is
            // treated as failure below.
            string strLv_sQLName = GetSqlDirectoryName(statDbType);
            if (!string.IsNullOrEmpty(strLv_sQLName))
            {
                // Placeholders are used out of order. With root C:\cfg, subject S1, name q and
                // SQLite, the path is C:\cfg\_secondfun_\S1\Sqlite\q.sql.
                strPath = string.Format("{0}\\{4}\\{1}\\{3}\\{2}.sql", strMainConfigPath, strSubject,strSqlName, strLv_sQLName, strSecondfunName);
            }
            else
            {
                return null;
            }
            BaseServerDebug.yDebugStrTime(strPath);
            if(!File.Exists(strPath))
            {
                return null;
            }
            // Encoding.Default decodes with the system's default code page, so files have to be
            // saved in that encoding for non-ASCII text to come through intact.
            StreamReader streamReader = new StreamReader(strPath, Encoding.Default);
            while (streamReader.Peek() > -1)
            {
                strTmp = streamReader.ReadLine();
                // Each line break becomes a single space and the result ends with one trailing
                // space. An empty file returns an empty string, not null.
                strResult = strResult + strTmp + " ";
            }
            streamReader.Close();

            return strResult;
        }

        /// <summary>
        /// Reads a SQL file straight under the config root and its database-type folder, with no
        /// subject level, and joins its lines with spaces like ReadStatSql. It returns null on the
        /// same failures, except that a missing root folder is not logged.
        /// </summary>
        public static string ReadStatSql1(
            string strMainConfigPath,
            string strSqlName,
             StatDbType statDbType
            )
        {
            // strMainConfigPath 为统计配置文件路径
            if (string.IsNullOrEmpty(strMainConfigPath) || string.IsNullOrEmpty(strSqlName))
            {
                return null;
            }
            if (!System.IO.Directory.Exists(strMainConfigPath))
            {
                return null;
            }

            string strPath = "";
            string strTmp = "";
            string strResult = "";
            string strLv_sQLName = GetSqlDirectoryName(statDbType);
            if (!string.IsNullOrEmpty(strLv_sQLName))
            {
                // No separator is added after the root, so strMainConfigPath must end with a
                // backslash. For example, C:\cfg\ with name q and Oracle gives
                // C:\cfg\Oracle\q.sql.
                strPath = string.Format("{0}{2}\\{1}.sql", strMainConfigPath, strSqlName, strLv_sQLName);
            }
            else
            {
                return null;
            }
            if (!File.Exists(strPath))
            {
                return null;
            }
            StreamReader streamReader = new StreamReader(strPath, Encoding.Default);
            while (streamReader.Peek() > -1)
            {
                strTmp = streamReader.ReadLine();
                strResult = strResult + strTmp + " ";
            }
            streamReader.Close();
            return strResult;
        }
        #endregion

        #region  字符串相关
        /// <summary>
        /// Copies the list into the front of an existing array that is at least as long. Slots past
        /// the list's count keep their old values, and a shorter array gives false without copying
        /// anything.
        /// </summary>
        [Obsolete("该代码已过时，请使用字符串相关函数替代,如String,list")]
        public static bool DealstrArray(List<string> liststr, ref string[] str)
        {
            if (liststr == null)
            {
                return false;
            }
            if (str == null)
            {
                return false;
            }
            long count = liststr.Count;
            if (str.Length < count)
            {
                return false;
            }
            string strTmp = "";
            for (int i = 0; i < count; i++)
            {
                strTmp = liststr[i];
                str[i] = strTmp;

            }
            return true;

        }

        /// <summary>
        /// Appends the array to the list in reverse order. For example, {"a","b","c"} adds c, then
        /// b, then a after whatever the list already holds.
        /// </summary>
        [Obsolete("该代码已过时，请使用字符串相关函数替代,如String,list")]
        public static bool DealArrayToList(string[] arrStr, ref List<string> liststr)
        {
            if (arrStr == null)
            {
                return false;
            }
            if (liststr == null)
            {
                return false;
            }
            int length = arrStr.Length;
            for (int i = 0; i < length; i++)
            {
                liststr.Add(arrStr[length - i - 1]);
            }
            return true;
        }

        /// <summary>
        /// Appends every item of the source list to the target in order. Passing one list as both
        /// arguments doubles it once, because the count is read before the loop starts.
        /// </summary>
        [Obsolete("该代码已过时，请使用字符串相关函数替代,如String,list")]
        public static bool ListToList(List<string> ListstrFrom, ref List<string> ListstrTo)
        {
            if (ListstrFrom == null || ListstrTo == null)
            {
                return false;
            }
            long count = 0;
            string strTmp = "";
            count = ListstrFrom.Count;
            for (int i = 0; i < count; i++)
            {
                strTmp = ListstrFrom[i];
                ListstrTo.Add(strTmp);
            }
            return true;
        }
        #endregion

        #region 操作文件路径相关

        /// <summary>
        /// 取当前程序或dll所在的目录
        /// </summary>
        /// <returns></returns>
        public static string GetCurDllPath()
        {
            // Returns the folder of the assembly file by cutting its path at the last backslash.
            // An empty location, as for an assembly loaded from bytes, or a path with no backslash
            // gives null.
            string strAssemblyCall=Assembly.GetExecutingAssembly().Location.ToString();
            if(string.IsNullOrWhiteSpace(strAssemblyCall))
            {
                return null;
            }
            if (strAssemblyCall.LastIndexOf("\\") < 0)
            {
                return null;
            }
            return strAssemblyCall.Substring(0, strAssemblyCall.LastIndexOf("\\"));
        }
        #endregion

        #region 操作数据库

        /// <summary>
        /// Runs a query and returns the filled table, using the data adapter that matches the
        /// connection's runtime type. For an unsupported connection type, or when the query throws,
        /// the result is null, not an empty table. The failing SQL and exception text go to the
        /// debug log.
        /// </summary>
        public static DataTable GetDataTable(DbConnection dbConn, string strSql)
        {
            if (dbConn == null || dbConn.State == ConnectionState.Closed || string.IsNullOrWhiteSpace(strSql))
            {
                return null;
            }
            DataTable dt = new DataTable();
            try
            {
                DbCommand dbCommond = dbConn.CreateCommand();

                dbCommond.CommandText = strSql;
                DbDataAdapter dapter = null;
                // Each branch casts the command created by the connection to the provider's
                // command type so that it can be the adapter's SelectCommand. The adapter and the
                // command therefore always belong to the same provider.
                if (dbConn is OleDbConnection)
                {
                    dapter = new OleDbDataAdapter();
                    dbCommond.CommandType = CommandType.Text;
                    (dapter as OleDbDataAdapter).SelectCommand = dbCommond as OleDbCommand;
                }
                else if (dbConn is SQLiteConnection)
                {
                    dapter = new SQLiteDataAdapter();
                    dbCommond.CommandType = CommandType.Text;
                    (dapter as SQLiteDataAdapter).SelectCommand = dbCommond as SQLiteCommand;
                }
                else if (dbConn is OracleConnection)
                {
                    dapter = new OracleDataAdapter();
                    dbCommond.CommandType = CommandType.Text;
                    (dapter as OracleDataAdapter).SelectCommand = dbCommond as OracleCommand;
                }
                else if (dbConn is SqlConnection)
                {
                    dapter = new SqlDataAdapter();
                    dbCommond.CommandType = CommandType.Text;
                    (dapter as SqlDataAdapter).SelectCommand = dbCommond as SqlCommand;
                }
                else
                {
                    return null;
                }
                // Fill gets an already open connection, which the method leaves open for the
                // caller to close.
                dapter.Fill(dt);
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime("取得DataTable:" + strSql);
                BaseServerDebug.yDebugStrTime(ex.ToString());
                return null;
            }
            return dt;

            
        }

        /// <summary>
        /// 根据连接字符串读取数据库连接
        /// </summary>
        /// <param name="strConnection"></param>
        /// <returns></returns>
        public static DbConnection Open(string strConnection)
        {
            // Picks the provider from marker text in the connection string and delegates to the
            // typed overload. The checks run in order, and the last one matches any string with a
            // data source key, so SQLite is chosen only when none of the OLE DB provider markers
            // appear. A string that matches nothing returns null.
            if (strConnection.Contains("Provider=SQLOLEDB.1"))
            {
                return Open(strConnection, StatDbType.DB_TYPE_SQL);
            }
            if (strConnection.Contains("Provider=OraOLEDB.Oracle.1"))
            {
                return Open(strConnection, StatDbType.DB_TYPE_ORACLE);
            }
            if (strConnection.Contains("Provider=Microsoft.Jet.OLEDB.4.0") || strConnection.Contains("Provider=Microsoft.ACE.OLEDB.12.0"))
            {
                return Open(strConnection, StatDbType.DB_TYPE_ACCESS);
            }
            // Any leftover string with a data source key, such as the output of GetSqliteConnStr,
            // is opened as SQLite, even if it was meant for another server.
            if (strConnection.ToLower().Contains("data source="))
            {
                return Open(strConnection, StatDbType.DB_TYPE_SQLITE);
            }
            return null;
        }

        /// <summary>
        /// 根据类型和连接打开一个连接
        /// </summary>
        /// <param name="strConnection"></param>
        /// <param name="statDbType"></param>
        /// <returns></returns>
        public static DbConnection Open(string strConnection, StatDbType statDbType)
        {
            // Opens and returns a connection of the requested kind, or null for a blank string, an
            // unhandled type or any exception, which is logged. The caller owns the returned
            // connection and releases it through Close.
            if (string.IsNullOrWhiteSpace(strConnection))
            {
                return null;
            }
            try
            {
                if (statDbType == StatDbType.DB_TYPE_SQLITE)
                {
                    DbConnection dbConn = new SQLiteConnection(strConnection) as DbConnection;
                    dbConn.Open();
                    return dbConn;
                }
                else if (statDbType == StatDbType.DB_TYPE_ORACLE)
                {
                    OracleConnection dbConn = new OracleConnection();
                    // For Oracle and SQL Server, everything up to and including the first
                    // semicolon is dropped, which removes a leading provider segment. For example,
                    // "Provider=SQLOLEDB.1;Data Source=srv;Initial Catalog=db" becomes "Data
                    // Source=srv;Initial Catalog=db". The provider segment therefore has to come
                    // first.
                    dbConn.ConnectionString = strConnection.Substring(strConnection.IndexOf(";") + 1);
                    dbConn.Open();
                    return dbConn as DbConnection;
                }
                else if (statDbType == StatDbType.DB_TYPE_SQL)
                {
                    SqlConnection dbConn = new SqlConnection();
                    dbConn.ConnectionString = strConnection.Substring(strConnection.IndexOf(";") + 1);
                    dbConn.Open();
                    return dbConn as DbConnection;
                }
                else if (statDbType == StatDbType.DB_TYPE_ACCESS)
                {
                    OleDbConnection dbConn = new OleDbConnection();
                    // The OLE DB provider needs the provider key itself, so the Access string is
                    // used whole.
                    dbConn.ConnectionString = strConnection;
                    dbConn.Open();
                    return dbConn as DbConnection;
                }

            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Closes a connection of one of the four known provider types if it is open. Other types
        /// and connections that are already closed are left alone, and errors are only logged. The
        /// object is closed, not disposed, so it can be opened again.
        /// </summary>
        public static void Close(DbConnection dbConn)
        {
            if (dbConn == null || dbConn.State == ConnectionState.Closed)
            {
                return;
            }

            try
            {
                // Each branch repeats the open-state check on the typed connection, so states such
                // as Broken or Connecting are not closed here.
                if (dbConn is OleDbConnection)
                {
                    OleDbConnection dbcon = dbConn as OleDbConnection;
                    if (dbcon.State == ConnectionState.Open)
                    {
                        dbcon.Close();
                    }
                }
                else if (dbConn is SQLiteConnection)
                {
                    SQLiteConnection dbcon = dbConn as SQLiteConnection;
                    if (dbcon.State == ConnectionState.Open)
                    {
                        dbcon.Close();
                    }
                }
                else if (dbConn is OracleConnection)
                {
                    OracleConnection dbcon = dbConn as OracleConnection;
                    if (dbcon.State == ConnectionState.Open)
                    {
                        dbcon.Close();
                    }
                }
                else if (dbConn is SqlConnection)
                {
                    SqlConnection dbcon = dbConn as SqlConnection;
                    if (dbcon.State == ConnectionState.Open)
                    {
                        dbcon.Close();
                    }
                }
            }
            catch(Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.Message);
            }

        }

        /// <summary>
        /// Builds a SQLite connection string with the builder, which escapes the path where needed.
        /// The result contains a data source key, so Open(string) recognises it as SQLite.
        /// </summary>
        public static string GetSqliteConnStr(string strPath)
        {
            if (string.IsNullOrWhiteSpace(strPath))
            {
                return null;
            }

            SQLiteConnectionStringBuilder strBuilder = new SQLiteConnectionStringBuilder();
            strBuilder.DataSource = strPath;
            return strBuilder.ToString();

        }


        // Insert into
        /// <summary>
        /// Rolls back and disposes the open transaction of a failed insert. A failed rollback is
        /// ignored.
        /// </summary>
        private static void RollbackQuietly(DbTransaction dtTran)
        {
            if (dtTran != null)
            {
                try { dtTran.Rollback(); } catch (Exception exRb) { exRb.ToString(); }
                dtTran.Dispose();
            }
        }

        /// <summary>
        /// 插入DataTable 结果到Sqlite 数据库
        /// </summary>
        /// <param name="sqliteConn">需要插入的sqlite连接</param>
        /// <param name="dt">需要插入的DataTable</param>
        /// <param name="strDesTableName">目标数据表名称</param>
        /// <returns></returns>
        public static bool InsertIntoSqltieDb(SQLiteConnection sqliteConn, DataTable dt, string strDesTableName)
        {
            // Inserts every row of dt into a SQLite table that has columns of the same names, one
            // generated INSERT per row. Each value is sent as quoted text with single quotes
            // doubled, and a DBNull becomes an empty string. For columns A and B and the row (x,
            // O'k), the statement is INSERT INTO T ('A','B') VALUES ('x','O''k').
            if (sqliteConn == null || sqliteConn.State == ConnectionState.Closed || dt == null || string.IsNullOrWhiteSpace(strDesTableName))
            {
                return false;
            }
            SQLiteTransaction dtTran = null;
            try
            {
                StringBuilder sb = new StringBuilder();
                if (dt != null)
                {
                    // The column list comes from the DataTable and is used for both the names and
                    // the values, so their order always matches in each statement.
                    string[] strList = new string[dt.Columns.Count];
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        strList[i] = dt.Columns[i].ColumnName;
                    }
                    List<string> lstList = new List<string>();
                    SQLiteCommand dbCom = new SQLiteCommand();
                    dbCom.Connection = sqliteConn;
                    // Rows are inserted inside a transaction that is committed every 5001 rows.
                    // This keeps each commit bounded while avoiding one commit per row. If the
                    // method throws, the open transaction is rolled back, but earlier batches
                    // stay committed.
                    dtTran = sqliteConn.BeginTransaction();
                    dbCom.Transaction = dtTran;
                    int running = 0;
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Column names are written as quoted strings, which SQLite accepts as
                        // identifiers in a column list, so names with spaces still work.
                        sb.AppendFormat("INSERT INTO {0} ('", strDesTableName);
                        sb.Append(String.Join("','", strList));
                        sb.Append("') VALUES (");

                        foreach (string strFld in strList)
                        {
                            sb.AppendFormat("'{0}',", dr[strFld].ToString().Replace("'", "''"));
                        }

                        // This removes the comma left after the last value before the closing
                        // parenthesis.
                        sb.Remove(sb.Length - 1, 1);
                        sb.Append(") ");
                        if (sb.ToString().Trim().Length > 1)
                        {
                            dbCom.CommandText = sb.ToString();
                            dbCom.ExecuteNonQuery();
                            running++;
                        }

                        if (running > 5000)
                        {
                            dtTran.Commit();
                            dtTran = sqliteConn.BeginTransaction();
                            dbCom.Transaction = dtTran;
                            running = 0;
                        }
                        sb.Clear();
                    }
                    // The last partial batch is committed here. An empty DataTable commits an
                    // empty transaction and returns true.
                    dtTran.Commit();
                    dtTran.Dispose();
                    dbCom.Dispose();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.ToString());
                RollbackQuietly(dtTran);
                return false;
            }
        }

        /// <summary>
        /// Inserts only the first three columns of each row, by position, into a table that takes
        /// exactly three values. There is no transaction, so each row is committed on its own, and
        /// rows written before a failure stay. A DataTable with fewer than three columns throws and
        /// gives false.
        /// </summary>
        public static bool InsertIntoSqltieDb1(SQLiteConnection sqliteConn, DataTable dt, string strDesTableName)
        {
            if (sqliteConn == null || sqliteConn.State == ConnectionState.Closed || dt == null || string.IsNullOrWhiteSpace(strDesTableName))
            {
                return false;
            }        
            long count = 0;
            string strTmp = "";
            try
            {
                count = dt.Rows.Count;
                for (int i = 0; i < count; i++)
                {
                    // Values are matched by position, not by name: row (a, b, c) becomes insert
                    // into T values ('a','b','c').
                    strTmp = string.Format("insert into {0} values ('{1}','{2}','{3}')", strDesTableName,
                        dt.Rows[i][0].ToString().Replace("'", "''"),
                        dt.Rows[i][1].ToString().Replace("'", "''"),
                        dt.Rows[i][2].ToString().Replace("'", "''")); 
                    // A new command is created for each row and is not disposed within this loop.
                    DbCommand dbCmd = sqliteConn.CreateCommand() as DbCommand;
                    dbCmd.CommandText = strTmp;
                    dbCmd.ExecuteNonQuery();
                }
               
            }
            catch(Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// 将DataTable 插入到Access 数据库中
        /// </summary>
        /// <param name="dbConnection">目标数据库连接</param>
        /// <param name="dt">需要插入的Datatable</param>
        /// <param name="strDesTableName">目标数据表名称</param>
        /// <returns></returns>
        public static bool InsertIntoOleDb(OleDbConnection dbConnection, DataTable dt, string strDesTableName)
        {
            // Inserts every row of dt into an OLE DB table, committing every 5001 rows, as in the
            // SQLite version. Each value is quoted text with single quotes doubled. Earlier
            // batches stay committed if a later row fails.
            if (dbConnection == null || dbConnection.State == ConnectionState.Closed || dt == null || string.IsNullOrWhiteSpace(strDesTableName))
            {
                return false;
            }
            StringBuilder sb = new StringBuilder();
            OleDbTransaction dtTran = null;
            try
            {
                if (dt != null )
                {
                    string[] strList = new string[dt.Columns.Count];
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        strList[i] = dt.Columns[i].ColumnName;
                    }
                    List<string> lstList = new List<string>();
                    OleDbCommand dbCom = new OleDbCommand();
                    dbCom.Connection = dbConnection;
                    dtTran = dbConnection.BeginTransaction();
                    dbCom.Transaction = dtTran;
                    int running = 0;
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Here the column names are written bare, so each DataTable column name
                        // must be a valid unquoted identifier for the target database.
                        sb.AppendFormat("INSERT INTO {0} (", strDesTableName);
                        sb.Append(String.Join(",", strList));
                        sb.Append(") VALUES (");

                        foreach (string strFld in strList)
                        {
                            sb.AppendFormat("'{0}',", dr[strFld].ToString().Replace("'", "''"));                            
                        }
                        
                        sb.Remove(sb.Length - 1, 1);
                        sb.Append(") ");
                        if (sb.ToString().Trim().Length > 1)
                        {
                            dbCom.CommandText = sb.ToString();
                            dbCom.ExecuteNonQuery();
                            running++;
                        }

                        if (running > 5000)
                        {
                            dtTran.Commit();
                            dtTran = dbConnection.BeginTransaction();
                            dbCom.Transaction = dtTran;
                            running = 0;
                        }
                        sb.Clear();
                        
                    }
                    dtTran.Commit();
                    dtTran.Dispose();
                    dbCom.Dispose();
                    return true;

                }
                else
                {
                    return false;
                }
                
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.ToString());
                // sb still holds the statement being built or run when the failure happened, so
                // the log shows the offending INSERT text.
                BaseServerDebug.yDebugStrTime("InsertIntoOleDb 错误语句：" + sb.ToString());
                RollbackQuietly(dtTran);
                return false;
            }
        }

        /// <summary>
        /// 将DataTable 插入到Oracle 数据库中
        /// </summary>
        /// <param name="dbConnection">目标数据库连接</param>
        /// <param name="dt">数据表</param>
        /// <param name="strDesTableName">目标数据表名称</param>
        /// <returns></returns>
        public static bool InsertIntoOracle(OracleConnection dbConnection, DataTable dt, string strDesTableName)
        {
            // Inserts every row of dt into an Oracle table with the same batching and quoting as
            // InsertIntoOleDb, committing every 5001 rows.
            if (dbConnection == null || dbConnection.State == ConnectionState.Closed || dt == null || string.IsNullOrWhiteSpace(strDesTableName))
            {
                return false;
            }
            StringBuilder sb = new StringBuilder();
            OracleTransaction dtTran = null;
            try
            {
                if (dt != null)
                {
                    string[] strList = new string[dt.Columns.Count];
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        strList[i] = dt.Columns[i].ColumnName;
                    }
                    List<string> lstList = new List<string>();
                    OracleCommand dbCom = new OracleCommand();
                    dbCom.Connection = dbConnection;
                    dtTran = dbConnection.BeginTransaction();
                    dbCom.Transaction = dtTran;
                    int running = 0;
                    foreach (DataRow dr in dt.Rows)
                    {
                        sb.AppendFormat("INSERT INTO {0} (", strDesTableName);
                        sb.Append(String.Join(",", strList));
                        sb.Append(") VALUES (");

                        foreach (string strFld in strList)
                        {
                            // Numbers and dates are sent as quoted strings too, so every target
                            // column has to accept its value as text.
                            sb.AppendFormat("'{0}',", dr[strFld].ToString().Replace("'", "''"));
                        }

                        sb.Remove(sb.Length - 1, 1);
                        sb.Append(") ");
                        if (sb.ToString().Trim().Length > 1)
                        {
                            dbCom.CommandText = sb.ToString();
                            dbCom.ExecuteNonQuery();
                            running++;
                        }

                        if (running > 5000)
                        {
                            dtTran.Commit();
                            dtTran = dbConnection.BeginTransaction();
                            dbCom.Transaction = dtTran;
                            running = 0;
                        }
                        sb.Clear();

                    }
                    dtTran.Commit();
                    dtTran.Dispose();
                    dbCom.Dispose();
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime("InsertIntoOracle 出错：" + ex.Message);
                BaseServerDebug.yDebugStrTime(sb.ToString());
                RollbackQuietly(dtTran);
                return false;
            }
        }


        /// <summary>
        /// 将DataTable 插入到SqlServer 数据库中
        /// </summary>
        /// <param name="dbConnection">目标数据库连接</param>
        /// <param name="dt">数据表</param>
        /// <param name="strDesTableName">目标数据表名称</param>
        /// <returns></returns>
        public static bool InsertIntoSql(SqlConnection dbConnection, DataTable dt, string strDesTableName)
        {
            // Copies the whole DataTable into a SQL Server table with SqlBulkCopy. With no column
            // mappings set, columns are matched by position, so dt's column order must follow the
            // target table's.
            if (dbConnection == null || dbConnection.State == ConnectionState.Closed || dt == null || string.IsNullOrWhiteSpace(strDesTableName))
            {
                return false;
            }
            try
            {
                // The bulk copy runs on the caller's open connection without an external
                // transaction. Any error is logged and reported as false.
                SqlBulkCopy sqlCopy = new SqlBulkCopy(dbConnection);
                sqlCopy.DestinationTableName = strDesTableName;
                sqlCopy.WriteToServer(dt);//写入数据
                sqlCopy.Close();
                return true;
            }
            catch(Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.ToString());
                return false;
            }
            
        }

        /// <summary>
        /// Shortens codes in one column: a value of at least 9 characters that starts with 66 and
        /// has 000 in positions 4 to 6 loses those three characters. For example, 6601000123
        /// becomes 6601123. Other values, including empty ones from DBNull, are left unchanged.
        /// </summary>
        public static bool ModifyXzqDtForXJ(DataTable dt,string strFld)
        {
            if (dt == null || dt.Rows == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(strFld))
            {
                return false;
            }
            object objTmp = null;
            string strTmp = "";
            string strResult = "";
            int strLength = 0;
            int i = 0;
            int count = 0;
            try
            {
                count = dt.Rows.Count;
                for (i = 0; i < count; i++)
                {
                    objTmp = dt.Rows[i][strFld];
                    if (objTmp != null)
                    {
                        strTmp = objTmp.ToString();
                        strLength = strTmp.Length;
                        if (strLength >= 9 && strTmp.Substring(0, 2) == "66" && strTmp.Substring(4, 3) == "000")
                        {
                            // The first four characters are kept and everything from position 7
                            // onward is appended, which drops exactly the three zeros at positions
                            // 4, 5 and 6.
                            strResult = string.Format("{0}{1}", strTmp.Substring(0, 4), strTmp.Substring(7, strTmp.Length - 7));
                            dt.Rows[i][strFld] = strResult;

                        }

                    }
                }

            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            // true is returned even when an exception stopped the loop, so rows before the failing
            // one stay changed while the rest do not.
            return true;
        }
        /// <summary>
        /// Sends the insert to the provider-specific method that matches the connection's runtime
        /// type. An unknown connection type gives false.
        /// </summary>
        public static bool InsertIntoDb(DbConnection dbConn, DataTable dt , string strDesTableName)
        {
            if (dbConn == null || dbConn.State == ConnectionState.Closed || dt == null || string.IsNullOrWhiteSpace(strDesTableName))
            {
                return false;
            }
            if (dbConn is SQLiteConnection)
            {
                return InsertIntoSqltieDb(dbConn as SQLiteConnection, dt, strDesTableName);

            }
            if (dbConn is OracleConnection)
            {
                return InsertIntoOracle(dbConn as OracleConnection, dt, strDesTableName);
            }
            if (dbConn is SqlConnection)
            {
                return InsertIntoSql(dbConn as SqlConnection, dt, strDesTableName);
            }
            if (dbConn is OleDbConnection)
            {
                return InsertIntoOleDb(dbConn as OleDbConnection, dt, strDesTableName);
            }
            return false;
        }

        public static bool InsertIntoDb1(DbConnection dbConn, DataTable dt, string strDesTableName)
        {
            if (dbConn == null || dbConn.State == ConnectionState.Closed || dt == null || string.IsNullOrWhiteSpace(strDesTableName))
            {
                return false;
            }
            // A SQLite connection goes to the three-column positional insert, not the name-based
            // one used by InsertIntoDb.
            if (dbConn is SQLiteConnection)
            {
                return InsertIntoSqltieDb1(dbConn as SQLiteConnection, dt, strDesTableName);
            }

            if (dbConn is OracleConnection)
            {
                return InsertIntoSqltieDb(dbConn as SQLiteConnection, dt, strDesTableName);
            }
            if (dbConn is SqlConnection)
            {
                return InsertIntoSqltieDb(dbConn as SQLiteConnection, dt, strDesTableName);
            }
            if (dbConn is OleDbConnection)
            {
                return InsertIntoSqltieDb(dbConn as SQLiteConnection, dt, strDesTableName);
            }
            return true;
        }
        /// <summary>
        /// 处理一条行政区信息到List
        /// </summary>
        /// <param name="strTemp"></param>
        /// <param name="liststr"></param>
        /// <returns></returns>
        public static bool DealStr(string strTemp, ref List<string> liststr)
        {
            if (liststr == null)
            {
                return false;
            }
            if (strTemp.Contains(","))
            {
                string[] strArry = strTemp.Split(',');
                for (int i = 0; i < strArry.Length; i++)
                {
                    liststr.Add(strArry[i]);
                }
            }
            else
            {
                liststr.Add(strTemp);
            }        
            return true;
        }

        /// <summary>
        /// 取得数据库类型
        /// </summary>
        /// <param name="strConnection">数据库连接</param>
        /// <returns></returns>
        public static StatDbType GetDbType(string strConnection)
        {
            // Maps a connection string to a database type by its OLE DB provider marker. Unlike
            // Open(string), it does not recognise SQLite strings, which come back as unknown, and
            // it matches any Jet version rather than only 4.0.
            if (string.IsNullOrWhiteSpace(strConnection))
            {
                return StatDbType.DB_TYPE_UNKNOW;
            }
            if (strConnection.Contains("Provider=OraOLEDB.Oracle.1"))
            {
                return StatDbType.DB_TYPE_ORACLE;
            }
            if (strConnection.Contains("Provider=SQLOLEDB.1"))
            {
                return StatDbType.DB_TYPE_SQL;
            }
            if (strConnection.Contains("Provider=Microsoft.Jet.OLEDB") || strConnection.Contains("Provider=Microsoft.ACE.OLEDB.12.0"))
            {
                return StatDbType.DB_TYPE_ACCESS;
            }
            return StatDbType.DB_TYPE_UNKNOW;
        }

        /// <summary>
        /// 创建日志文件
        /// </summary>
        /// <param name="strLogPath">日志路径</param>
        /// <returns></returns>
        public static bool CreateLog( string strLogPath)
        {
            // Recreates the log file as empty, deleting any existing one. I/O errors, such as a
            // locked file, reach the caller.
            if (string.IsNullOrWhiteSpace(strLogPath))
            {
                return false;
            }
            if (File.Exists(strLogPath))
            {
                File.Delete(strLogPath);  
            }

            FileStream fs= File.Create(strLogPath);
            fs.Close();
            return true;
        }

        /// <summary>
        /// 写日志文件
        /// </summary>
        /// <param name="strLogInfo">日志信息</param>
        /// <param name="strLogPath">日志路径</param>
        /// <returns></returns>
        public static bool WriteLog(string strLogInfo,  string strLogPath)
        {
            if (string.IsNullOrWhiteSpace(strLogPath)|| string.IsNullOrWhiteSpace(strLogInfo))
            {
                return false;
            }

            // Each entry is the current date and time in the current culture's format, two spaces,
            // the text, and CRLF. File.AppendAllText creates the file if it does not exist.
            string strDate = DateTime.Now.ToString();
            File.AppendAllText(strLogPath, strDate + "  "+ strLogInfo + "\r\n");
            return true;
        }

        /// <summary>
        /// Maps a database type to the name of its SQL folder used by the ReadStatSql methods. Any
        /// other type returns an empty string, which those methods treat as failure.
        /// </summary>
        private static string GetSqlDirectoryName(StatDbType dbType)
        {
            if (dbType == StatDbType.DB_TYPE_ACCESS)
            {
                return "Access";
            }
            if (dbType == StatDbType.DB_TYPE_ORACLE)
            {
                return "Oracle";
            }
            if (dbType == StatDbType.DB_TYPE_SQL)
            {
                return "SQL";
            }
            if (dbType == StatDbType.DB_TYPE_SQLITE)
            {
                return "Sqlite";
            }
            if (dbType == StatDbType.DB_TYPE_POSTGRESQL)
            {
                return "POSTGRESQL";
            }
            return "";
        }

        #endregion

        #region 统计执行sql 语句安排函数

        // 取得图斑层字段对应关系函数名称
        public static Hashtable GetHt(string strLayName, StatInfor statinfor)
        {
             // Returns the field mapping table paired with the first configured layer name found
             // inside strLayName. The order of listLays matters: if A comes before AB, a layer
             // named AB1 matches A. listhts must line up with listLays by index.
             if (statinfor.listLays == null)
             {
                 return null;
             }
             long count = statinfor.listLays.Count;
             for (long i = 0; i < count; i++)
             {
                 if (strLayName.Contains(statinfor.listLays[(int)i]))
                 {
                     return statinfor.listhts[(int)i];
                 }
             }
             return null;

        }
        /// <summary>
        /// 取得尾缀sql和中间语句。
        /// </summary>
        /// <param name="strSql">需要处理的语句</param>
        /// <param name="listExcutesql1">中间语句</param>
        /// <param name="listExcutesql2">尾缀语句，“Excute:”之后语句</param>
        /// <returns></returns>
        public static bool GetSql(string strSql, ref List<string> listExcutesql1, ref List<string> listExcutesql2)
        {
            // Splits strSql on semicolons into two lists without duplicates. A part that contains
            // Excute: contributes the text after its last colon to listExcutesql2, and every other
            // part goes as it is into listExcutesql1. For example, a;Excute:b; gives
            // listExcutesql1 {a, ""} and listExcutesql2 {b}.
            if (string.IsNullOrWhiteSpace(strSql))
            {
                return false;
            }
            if (listExcutesql1 == null || listExcutesql2 == null)
            {
                return false;
            }
            string strTmp = "";
            string strTmp1 = "";

            try
            {
                // Text without any semicolon adds nothing to either list, and the method still
                // returns true.
                if (strSql.Contains(";"))
                {
                    string[] strinfors = strSql.Split(';');
                    foreach (string str in strinfors)
                    {
                        strTmp = str;
                        if (strTmp.Contains("Excute:"))
                        {
                            // The text is taken after the last colon in the part, so a statement
                            // that itself contains a colon keeps only what follows its last one.
                            strTmp1 = strTmp.Substring(strTmp.LastIndexOf(':') + 1, strTmp.Length - strTmp.LastIndexOf(':') - 1);
                            if (!listExcutesql2.Contains(strTmp1))
                            {
                                listExcutesql2.Add(strTmp1);
                            }
                        }
                        else if (!listExcutesql1.Contains(strTmp))
                        {
                            listExcutesql1.Add(strTmp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }

            return true;
        }
        /// <summary>
        /// 取得所有图层字段。
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="listFld"></param>
        /// <returns></returns>
        public static bool GetListFld(Hashtable ht, List<string> listFld)
        {
            // Appends every value of the table to listFld, duplicates included. Each value has to
            // be a string, or the foreach cast throws.
            if (ht == null)
            {
                return false;
            }
            if (listFld == null)
            {
                return false;
            } 
            foreach (string str in ht.Values)
            {
                listFld.Add(str);
            }
            return true;
        }

        /// <summary>
        /// 取得图层的名称
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public static bool GetStr(ref string strName)
        {
            // Cuts a layer name at its first digit, so Layer12 becomes Layer. A name that starts
            // with a digit becomes empty, and one without digits is unchanged. char.IsNumber also
            // counts non-ASCII digits.
            if (string.IsNullOrEmpty(strName))
            {
                return false;
            }
            int iCount = -1;
            long count = strName.Length;
            for (int i = 0; i < count; i++)
            {
                if (char.IsNumber(strName[i]))
                {
                    iCount = i;
                    break;
                }

            }
            if (iCount >= 0)
            {
                strName = strName.Substring(0, iCount);
            }
            return true;
        }

        /// <summary>
        /// 取得各图层类型的最大的数目
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ltbCount"></param>
        /// <param name="lxwCount"></param>
        /// <param name="llwCount"></param>
        /// <returns></returns>
        public static bool GetMaxCount(Hashtable ht, ref long ltbCount, ref long lxwCount, ref long llwCount)
        {
            // Raises each of the three counts to the highest numeric suffix found among keys whose
            // base name equals one of three fixed layer names. Counts are never lowered, so the
            // values passed in act as a floor.
            if (ht == null)
            {
                return false;
            }
            string strName = "";
            long lTmp = 0;
            foreach (string str in ht.Keys)//所有未经修改的名称
            {
                strName = str;
                Bridador.BaseStat.CommApi.GetStr(ref strName);//取得图层的名称
                // Only the last character is parsed as the number, so a key ending in 12 counts as
                // 2. A key that does not end in a digit throws a FormatException from
                // Convert.ToInt32.
                lTmp = Convert.ToInt32(str.Substring(str.Length - 1));
                if (strName == "基期地类图斑"&&lTmp>ltbCount)
                {
                    ltbCount = lTmp;
                }
                if (strName == "基期线状地物"&&lTmp>lxwCount)
                {
                    lxwCount = lTmp;
                }
                if (strName == "基期零星地物"&&lTmp>llwCount)
                {
                    llwCount = lTmp;
                }             

            }
            return true;
        }

        /// <summary>
        /// 取得建设用地数目和行政区
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="lXzqCount"></param>
        /// <param name="lJsydCount"></param>
        /// <returns></returns>
        public static bool GetMaxCount1(Hashtable ht, ref long lXzqCount, ref long lJsydCount)
        {
            // Same suffix scan as GetMaxCount with three counts, but for two other fixed layer
            // names. The counts are only ever raised.
            if (ht == null)
            {
                return false;
            }
            string strName = "";
            long lTmp = 0;
            foreach (string str in ht.Keys)//所有未经修改的名称
            {
                strName = str;
                Bridador.BaseStat.CommApi.GetStr(ref strName);//取得图层的名称
                lTmp = Convert.ToInt32(str.Substring(str.Length - 1));
                if (strName == "行政区" && lTmp > lXzqCount)
                {
                    lXzqCount = lTmp;
                }
                if (strName == "建设用地管制区" && lTmp > lJsydCount)
                {
                    lJsydCount = lTmp;
                }

            }
            return true;
        }

        /// <summary>
        /// Same suffix scan for the administrative-area layer name and a land-use-zone layer name.
        /// The counts are only ever raised, and only a key's last character is parsed.
        /// </summary>
        public static bool GetMaxCount2(Hashtable ht, ref long lXzqCount, ref long lTdytqCount)
        {
            if (ht == null)
            {
                return false;
            }
            string strName = "";
            long lTmp = 0;
            foreach (string str in ht.Keys)//所有未经修改的名称
            {
                strName = str;
                Bridador.BaseStat.CommApi.GetStr(ref strName);//取得图层的名称
                lTmp = Convert.ToInt32(str.Substring(str.Length - 1));
                if (strName == "行政区" && lTmp > lXzqCount)
                {
                    lXzqCount = lTmp;
                }
                if (strName == "土地用途区" && lTmp > lTdytqCount)
                {
                    lTdytqCount = lTmp;
                }

            }
            return true;
        }

        /// <summary>
        /// 取得相应图层的最大数目
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="strLaysName"></param>
        /// <param name="lMaxCount"></param>
        /// <returns></returns>
        public static bool GetMaxCount(Hashtable ht, string strLaysName, ref long lMaxCount)
        {
            // General form of the suffix scan: raises lMaxCount to the largest last-digit suffix
            // among keys whose base name equals strLaysName.
            if (ht == null)
            {
                return false;
            }
            string strName = "";
            long lTmp = 0;
            foreach (string str in ht.Keys)//所有未经修改的名称
            {
                strName = str;
                Bridador.BaseStat.CommApi.GetStr(ref strName);//取得图层的名称
                lTmp = Convert.ToInt32(str.Substring(str.Length - 1));
                if (strName == strLaysName && lTmp > lMaxCount)
                {
                    lMaxCount = lTmp;
                }
            }
            return true;
        }

        /// <summary>
        /// 取得相应图层的最大数目
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="lstLays"></param>
        /// <param name="lMaxCount"></param>
        /// <returns></returns>
        public static bool GetMaxCount(Hashtable ht, List<string> lstLays, ref long lMaxCount)
        {
            // Raises lMaxCount to the largest suffix found across all listed layer names.
            if (ht == null)
            {
                return false;
            }
            long countTmp = 0;
            foreach (string str in lstLays)
            {
                // countTmp is shared across iterations and never reset, so after each call it
                // holds the running maximum over the names seen so far. For example, names with
                // highest suffixes 3 and then 1 leave it at 3.
                GetMaxCount(ht, str, ref countTmp);
                if (countTmp >= lMaxCount)
                {
                    lMaxCount = countTmp;
                }
            }
            return true;
        }
        // 取得归并图层
        public static string GetGhLays(Hashtable ht, string strLayName)
        {
            // Returns the value mapped to strLayName as a string, or an empty string when the
            // table is null or the key is absent.
            if (ht == null)
            {
                return "";
            }
            string strTmp = "";
            if (ht.ContainsKey(strLayName))
            {
                return ht[strLayName].ToString();
            }
            return strTmp;
        }

        #endregion

        #region 计算汇总相关
        /// <summary>
        /// 读取Sqlite编码
        /// </summary>
        /// <param name="dbConn">数据库连接</param>
        /// <param name="strTblName">数据表名称</param>
        /// <param name="strCodeType">编码类型</param>
        /// <param name="dicCode">字典，保存编码</param>
        /// <returns></returns>
        public static  bool GetCode(DbConnection dbConn, string strTblName, string strCodeType, Dictionary<string, string> dicCode)
        {
            // Loads name-to-code pairs from a code table into dicCode for rows whose type matches
            // strCodeType with LIKE, so wildcards in strCodeType are honoured. Quotes in the type
            // are doubled, while the table name is inserted as given.
            if (dbConn == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(strTblName) || string.IsNullOrWhiteSpace(strCodeType))
            {
                return false;
            }
            if (dicCode == null)
            {
                return false;
            }
            string strSql = "";
            strSql = string.Format("select 代码名称,代码 from {0} where 代码类型 LIKE '{1}'", strTblName, strCodeType.Replace("'", "''"));
            long lCount = 0;
            string strName = "";
            string strCode = "";
            try
            {
                DataTable dt = GetDataTable(dbConn, strSql);
                lCount = dt.Rows.Count;
                for (int i = 0; i < lCount; i++)
                {
                    strName = dt.Rows[i][0].ToString();
                    strCode = dt.Rows[i][1].ToString();
                    // Add throws on a name that is already present, and the catch then stops the
                    // load. Pairs added before that stay in the dictionary.
                    dicCode.Add(strName, strCode);
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }

            // true is returned even when the query failed or the load stopped early, so dicCode
            // may be empty or only partly filled.
            return true;
        }

        /// <summary>
        /// 基础数据库汇总
        /// </summary>
        /// <param name="dbConn">数据库连接</param>
        /// <param name="strTblName">数据表名称</param>
        /// <param name="dr">数据行，内部的值被修改</param>
        /// <param name="strKey">关键字段</param>
        /// <param name="strValue">关键值字段</param>
        /// <returns></returns>
        public static bool UpdaeDataRowEx(DbConnection dbConn, string strTblName, DataRow dr, string  strKey, string strValue)
        {
            // Writes one DataRow back to its table by building an UPDATE that sets every column of
            // the row's table, key included, and matches the row on strKey = strValue. For a
            // string key A and a double Sum of 3.5, it builds: Update T Set Key='A',Sum=3.5 where
            // Key='A'.
            if (dbConn == null)
            {
                return false;
            }

            int iCount = 0;
            DataTable dt ;
            string strKeyTmp = "";
            string strValueTmp = "";           
            string strUpdate = "";
            string strSql = "";
            if (string.IsNullOrWhiteSpace(strTblName) || string.IsNullOrWhiteSpace(strKey) || string.IsNullOrWhiteSpace(strValue)||dr == null)
            {
                return false;
            }
            try
            {
                dt = dr.Table;
                iCount = dt.Columns.Count;
                if (iCount <= 0)
                {
                    return false;
                }
                // Column names come from the row's own DataTable, so the database table must have
                // columns with those same names.
                for (int i = 0; i < iCount; i++)
                {
                    strKeyTmp = dt.Columns[i].ToString();
                    strValueTmp = dr[strKeyTmp].ToString();
                    if (dt.Columns[i].DataType == typeof(String))
                    {
                        strUpdate += string.Format("{0}='{1}',", strKeyTmp, strValueTmp.Replace("'", "''"));
                    }
                    else
                    {
                        // Non-string values are written unquoted. A DBNull becomes an empty string
                        // here and is written as NULL in the statement.
                        strUpdate += string.Format("{0}={1},", strKeyTmp, string.IsNullOrEmpty(strValueTmp) ? "NULL" : strValueTmp);
                    }
                }
                // This removes the trailing comma left by the loop. The earlier column count check
                // keeps strUpdate from being empty here.
                strUpdate = strUpdate.Substring(0, strUpdate.Length - 1);
                // The key column's type in the DataTable decides whether strValue is quoted.
                // strKey must name a column of the row's table, or this lookup fails and the
                // method returns false.
                if (dt.Columns[strKey].DataType == typeof(String))
                {
                    strSql = string.Format("Update {0} Set {1} where {2}='{3}'", strTblName, strUpdate, strKey, strValue.Replace("'", "''"));
                }
                else
                {
                    strSql = string.Format("Update {0} Set {1} where {2}={3}", strTblName, strUpdate, strKey, strValue);
                }
                DbCommand cmd = dbConn.CreateCommand();
                cmd.CommandText = strSql;
                cmd.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.Message);
                return false;
            }

            // This returns true only when the update ran without throwing.
            return true;
        }

        // 清空某层某些字段
        /// <summary>
        /// 清空某些字段数据
        /// </summary>
        /// <param name="strTbl">需要清空的数据表</param>
        /// <param name="listFld">字段名称链表</param>
        /// <returns></returns>
        public static string ClearFld(string strTbl, List<string> listFld)
        {
            // Builds, but does not run, an UPDATE that sets each listed field to 0, with the
            // assignments separated by a comma and a line break. For T and fields a, b, it gives
            // Update T Set a=0, then a line break, then b=0. An empty list gives an empty Set
            // clause, and a blank table name gives an empty string.
            string strSql = "";
            if (string.IsNullOrEmpty(strTbl))
            {
                return strSql;
            }
            if (listFld == null)
            {
                return strSql;
            }
            long count = 0;
            count = listFld.Count;
            string strTmp = "";
            for (int i = 0; i < count; i++)
            {
                strTmp = string.Format("{0}=0", listFld[i]);
                strSql += strTmp;
                if (i < (count - 1))
                {
                    strSql += ",\r\n";
                }
            }
            strSql = string.Format("Update {0} Set {1}", strTbl, strSql);

            return strSql;
        }


        #endregion

        // 参与汇总的字段求和(引用中间变量法)
        /// <summary>
        /// 数据各个接点进行汇总
        /// </summary>
        /// <param name="dbConn">数据库连接</param>
        /// <param name="strTblName">数据表名称</param>
        /// <param name="ListAllLowestFld">需要汇总的最底层字段名称列表</param>
        /// <param name="strZHJFld">总合计字段名称</param>
        /// <param name="strKey">关键字段</param>
        /// <returns></returns>
        public static bool SumTable(DbConnection dbConn, string strTblName, List<string> ListAllLowestFld, string strZHJFld, string strKey)
        {
            // Rolls up numeric columns row by row. Each lowest-level field's value is added to
            // every existing column whose name is a prefix of it, down to four characters, and to
            // the total column. Each row is then written back by key through UpdaeDataRowEx.
            if (dbConn == null || string.IsNullOrWhiteSpace(strTblName)||string.IsNullOrWhiteSpace(strZHJFld)||string.IsNullOrWhiteSpace(strKey))
            {
                return false;
            }
            if (ListAllLowestFld == null )
            {
                return false;
            }
            string strSql = "";
            string strTmp = "";
            string strFld = "";
            double dValuefld = 0;
            double dValueTmp = 0;
            long count = 0;
            long countLst = 0;
            countLst = ListAllLowestFld.Count;
            try
            {
                // The whole table is loaded into memory. If the query fails, GetDataTable returns
                // null, the column check throws, and the catch returns false.
                strSql = string.Format("select * from {0}", strTblName);
                DataTable dt = GetDataTable(dbConn, strSql);
                if (dt.Columns.IndexOf(strZHJFld) < 0)
                {
                    return false;
                }
                if (dt.Columns.IndexOf(strKey) < 0)
                {
                    return false;
                }
                count = dt.Rows.Count; 
                for (int i = 0; i < count; i++)
                {
                    // Only the total column is reset per row. Prefix columns are added onto
                    // whatever they already hold, so for a fresh sum they need to be zeroed first,
                    // for example with a statement built by ClearFld.
                    dt.Rows[i][strZHJFld] = 0;
                    object objTmp = dt.Rows[i][strKey];
                    if (objTmp != null)
                    {
                        strTmp = objTmp.ToString();
                        for (int j = 0; j < countLst; j++)
                        {
                            strFld = ListAllLowestFld[j];
                            dValuefld = Convert.ToDouble(dt.Rows[i][strFld]);

                            // Parent names come from cutting characters off the end. Field ABCDEF
                            // with value 5 adds 5 to ABCDE and ABCD if those columns exist. The
                            // loop stops before ABC because names shorter than four characters are
                            // never parents.
                            strFld = strFld.Substring(0, strFld.Length - 1); // 删除顺序末端数字
                            while (strFld.Length >= 4)
                            {
                                if (dt.Columns.Contains(strFld))
                                {
                                    dValueTmp = Convert.ToDouble(dt.Rows[i][strFld]);
                                    dValueTmp = dValueTmp + dValuefld;
                                    dt.Rows[i][strFld] = dValueTmp;
                                }
                                strFld = strFld.Substring(0, strFld.Length - 1);
                            }
                            objTmp = dt.Rows[i][strZHJFld];
                            if (objTmp != null)
                            {
                                dValueTmp = double.Parse(objTmp.ToString());
                            }
                            else
                            {
                                dValueTmp = 0;
                            }
                            dValueTmp = dValueTmp + dValuefld;
                            dt.Rows[i][strZHJFld] = dValueTmp;
                        }
                        // The result of the write-back is not checked, so a row that fails to
                        // update is logged inside UpdaeDataRowEx and the loop continues with the
                        // next row.
                        UpdaeDataRowEx(dbConn,strTblName, dt.Rows[i], strKey, strTmp);
                    }
                }
                                
            }
            catch (Exception ex)
            {
                // Any exception stops the rollup partway, and rows already written stay updated.
                // The method returns false.
                BaseServerDebug.yDebugStrTime(ex.Message);
                return false;
                               
            } 
            return true;
        }

        /// <summary>
        /// Collects distinct Name attributes of BaseEx elements, in document order. With a subject
        /// name, only BaseExs under that subject are read. If that finds nothing, the root-level
        /// list is read instead, and a missing file gives an empty list.
        /// </summary>
        public static List<string> GetMuFromGQExTblList(string strPath, string strSN)
        {
            List<string> lstTblName = new List<string>();
            if (!File.Exists(strPath))
            {
                return lstTblName;
            }
            XmlDocument xmlDoc = new XmlDocument();
            // With XmlResolver set to null, the document's DTDs and external entities are not
            // fetched while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(strPath);  //加载XML文档
            string strXpath = @"Root/BaseExs/BaseEx";
            if (!string.IsNullOrEmpty(strSN))
            {
                // The subject name is placed inside single quotes in the XPath, so a name
                // containing an apostrophe breaks the expression.
                strXpath = string.Format("Root/Subject[@name='{0}']/BaseExs/BaseEx", strSN);
            }
            XmlNodeList xmlNode = xmlDoc.SelectNodes(strXpath);
            if (xmlNode != null && xmlNode.Count > 0)
            {
                foreach (XmlNode Item in xmlNode)
                {
                    XmlAttribute xmlEL = Item.Attributes["Name"];
                    string strName = xmlEL.Value;
                    if (!lstTblName.Contains(strName))
                    {
                        lstTblName.Add(strName);
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(strSN))
                {
                    // The retry passes null as the subject, which reads the root-level path, so
                    // the recursion happens at most once.
                    return GetMuFromGQExTblList(strPath, null);
                }
            }
            return lstTblName;
        }


        /// <summary>
        /// Same lookup and fallback as GetMuFromGQExTblList, but it collects distinct StatTbl
        /// attributes of table elements, either at the root or under the named subject.
        /// </summary>
        public static List<string> GetMuFromGQTblList(string strPath, string strSN)
        {
            List<string> lstTblName = new List<string>();
            if (!File.Exists(strPath))
            {
                return lstTblName;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(strPath);  //加载XML文档
            string strXpath = @"Root/table";
            if (!string.IsNullOrEmpty(strSN))
            {
                strXpath = string.Format("Root/Subject[@name='{0}']/table", strSN);
            }
            XmlNodeList xmlNode = xmlDoc.SelectNodes(strXpath);
            if (xmlNode != null && xmlNode.Count > 0)
            {
                foreach (XmlNode Item in xmlNode)
                {
                    // An element without a StatTbl attribute makes this lookup null, and reading
                    // its value then throws, which the caller receives.
                    XmlAttribute xmlEL = Item.Attributes["StatTbl"];
                    string strName = xmlEL.Value;
                    if (!lstTblName.Contains(strName))
                    {
                        lstTblName.Add(strName);
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(strSN))
                {
                    return GetMuFromGQTblList(strPath, null);
                }
            }
            return lstTblName;
        }

    }
}
