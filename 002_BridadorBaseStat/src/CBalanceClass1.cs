using System;
using System.Collections.Generic;
using System.Linq;
using Bridador;
using Bridador.ServerDebugOper;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.SQLite;
using System.Data.SqlClient;

namespace Bridador.BaseStat
{
    /// <summary>
    /// Derives from CBaseStat and relies on its m_statPara (connection, database type, table
    /// prefix, connection string and precision settings), its SqlGenerator and its
    /// ConvertAreaUnitEx. The list fields are public and stay null until a GetXzCode* or
    /// GetAllCode* call creates them.
    /// </summary>
    public class CBalanceClass1:CBaseStat
    {
        /// <summary>
        /// Distinct first-six-character prefixes of the field passed to a GetXzCode* method. A call
        /// replaces the list only when its query returns rows, so an empty result leaves the
        /// earlier list, or null, in place.
        /// </summary>
        public  List<string> m_listXzCode;//行政区代码

        /// <summary>
        /// Every distinct code read from the BaseCode table by the last GetAllCode* call, stored
        /// without the BM prefix. IsExistLowFld, GetLowestCode and GetLowestCodeComm search this
        /// list, so it must be filled before any of them runs.
        /// </summary>
        public List<string> m_listAllCode;//当前数据表中的地类代码表
        /// <summary>
        /// Filled by code length: 2- and 3-character codes for code type 0, and 1- and 2-character
        /// codes for code type 1.
        /// </summary>
        public List<string> m_listSecondCode;//当前数据表中的二级地类代码表
        /// <summary>
        /// Holds 2-character codes for code type 0 and 1-character codes for code type 1.
        /// </summary>
        public List<string> m_listFirstCode;//当前数据表中的一级地类代码表
        /// <summary>
        /// Only GetAllCode(DataTable,int) with type 1 and GetAllCodeSqlite create and fill this
        /// list. They put 2- and 3-character codes in it, and the other GetAllCode* methods leave
        /// it as it was.
        /// </summary>
        public List<string> m_listThirdCode;//当前数据表中的三级地类代码表

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string strValue)
        {
            // Used for values placed between single quotes in the SQL built here; for example a'b
            // becomes a''b. Table and column names are not passed through it and go into the SQL
            // text as given.
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        /// <summary>
        /// 取行政区代码
        /// FldName 的值和 Tblname的值必须是有效的;否则函数将失败
        /// </summary>
        /// <param name="strTblName"></param>
        /// <param name="strFldName"></param>
        public bool GetXzCode(string strTblName, string strFldName)
        {
            // Returns false for an empty table or field name before any SQL runs. The query groups
            // by the first six characters of strFldName using the configured database's substring
            // function, so a value ABCDEFGH gives the key ABCDEF. If StatDbType is none of the
            // four handled types, strSql is still empty when it reaches GetDataTable.
            if (string.IsNullOrEmpty(strTblName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(strFldName))
            {
                return false;
            }

            long lrows = 0;
            string strSql = "";

            if (m_statPara.StatDbType == StatDbType.DB_TYPE_ORACLE)
            {
                // Oracle's substr takes a 1-based start and a length, so substr(x,1,6) keeps
                // characters one to six. The field name appears twice because the same expression
                // must be in both the select list and the group by.
                strSql = string.Format("select substr({0},1,6) as tt  from {1} group by substr({2},1,6)",
                                         strFldName, strTblName, strFldName);
            }
            else if (m_statPara.StatDbType == StatDbType.DB_TYPE_SQL)
            {
                // SQL Server uses substring with the same 1-based start and length arguments.
                strSql = string.Format("select substring({0},1,6) as tt  from {1} group by substring({2},1,6)",
                                         strFldName, strTblName, strFldName);
            }
            else if (m_statPara.StatDbType == StatDbType.DB_TYPE_ACCESS)
            {

                // Access uses Left(x,6) for the same six-character prefix.
                strSql = string.Format("select Left({0},6) as tt  from {1} group by Left({2},6)",
                                        strFldName, strTblName, strFldName);
            }
            else if (m_statPara.StatDbType == StatDbType.DB_TYPE_SQLITE)
            {
                // SQLite's substr takes its arguments in the same order as Oracle's.
                strSql = string.Format("select substr({0},1,6) as tt  from {1} group by substr({2},1,6)",
                                        strFldName, strTblName, strFldName);
            }

            try
            {
                DataTable dt = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                // A null table skips the copy and the method still returns true, leaving
                // m_listXzCode unchanged.
                if (dt != null)
                {
                    lrows = dt.Rows.Count;
                    // With zero rows the list is not recreated, so a caller may see the result of
                    // an earlier call.
                    if (lrows > 0)
                    {
                        m_listXzCode = new List<string>();
                        for (int i = 0; i < lrows; i++)
                        {
                            // Column 0 is the tt alias. A NULL group key becomes an empty string
                            // and is kept here, whereas GetXzCodeSqlite drops empty keys.
                            m_listXzCode.Add(dt.Rows[i][0].ToString());
                        }
                    }
                }


            }
            catch (Exception err)
            {
                // An exception while querying or copying is logged with its message and reported
                // as false; rows copied before it stay in the new list.
                BaseServerDebug.yDebugStrTime("取行政区代码失败:" + err.Message);
                return false;
            }
            return true;
        }

        public virtual bool GetXzCodeSqlite(string strTblName, string strFldName)
        {
            // Always builds the SQLite form of the query and rewrites it to substring only for SQL
            // Server; every other database type runs the substr form unchanged. Empty names return
            // false first.
            if (string.IsNullOrEmpty(strTblName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(strFldName))
            {
                return false;
            }

            long lrows = 0;
            string strSql = "";

          
                strSql = string.Format("select substr({0},1,6) as tt  from {1} group by substr({2},1,6)",
                                         strFldName, strTblName, strFldName);



            try
            {
                DataTable dt = new DataTable();
                if (m_statPara.StatDbType == StatDbType.DB_TYPE_SQL)
                {
                    // Replace changes every occurrence in the statement, so the select list and
                    // the group by both switch to substring.
                    strSql = strSql.Replace("substr", "substring");

                }
                dt = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                // A null result from GetDataTable throws at dt.Rows and is caught below as a
                // failure.
                lrows = dt.Rows.Count;
                if (lrows > 0)
                {
                    m_listXzCode = new List<string>();
                    for (int i = 0; i < lrows; i++)
                    {
                        // Empty keys, from rows whose field is NULL or empty, are left out of the
                        // list.
                        if(!string.IsNullOrEmpty(dt.Rows[i][0].ToString()))
                        m_listXzCode.Add(dt.Rows[i][0].ToString());
                    }
                }

            }
            catch (Exception err)
            {
                err.ToString();
                // Only a fixed message is logged here; the exception text is not written.
                BaseServerDebug.yDebugStrTime("取行政区代码失败!");
               return false;
            }
            return true;
        }

        public virtual bool GetXzCodeOracle(string strTblName, string strFldName)
        {
            // Fills through an OracleDataAdapter on DbConnectionDes cast with as, so the
            // configured connection must be an OracleConnection. With any other type the cast
            // gives null, Fill throws and the catch returns false. Empty names return false before
            // that.
            if (string.IsNullOrEmpty(strTblName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(strFldName))
            {
                return false;
            }

            long lrows = 0;
            string strSql = "";


            strSql = string.Format("select substr({0},1,6) as tt  from {1} group by substr({2},1,6)",
                                     strFldName, strTblName, strFldName);



            try
            {
                DataTable dt = new DataTable();
                OracleDataAdapter DAdapter = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);
               

                // DbDataAdapter.Fill opens a closed connection for the call and closes it again,
                // and leaves an open connection open.
                DAdapter.Fill(dt);
               
                lrows = dt.Rows.Count;
                if (lrows > 0)
                {
                    m_listXzCode = new List<string>();
                    for (int i = 0; i < lrows; i++)
                    {
                        // Values are copied as text, with empty keys included.
                        m_listXzCode.Add(dt.Rows[i][0].ToString());
                    }
                }

            }
            catch (Exception err)
            {
                err.ToString();
                BaseServerDebug.yDebugStrTime("取行政区代码失败!");
                return false;
            }
            return true;
        }



        /// <summary>
        /// 取行政区代码
        /// FldName 的值和 Tblname的值必须是有效的;否则函数将失败
        /// </summary>
        /// <param name="strTblName"></param>
        /// <param name="strFldName"></param>
        public bool GetXzCodeSql(string strTblName, string strFldName)
        {
            // Follows the same flow as GetXzCodeOracle, but with SQL Server's substring function
            // and a SqlDataAdapter. A connection that is not a SqlConnection makes the fill fail
            // and the method return false.
            if (string.IsNullOrEmpty(strTblName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(strFldName))
            {
                return false;
            }

            long lrows = 0;
            string strSql = "";

            strSql = string.Format("select substring({0},1,6) as tt  from {1} group by substring({2},1,6)",
                                     strFldName, strTblName, strFldName);



            try
            {
                DataTable dt = new DataTable();
                SqlDataAdapter DAdapter = new SqlDataAdapter(strSql, m_statPara.DbConnectionDes as SqlConnection);


                // Fill adds the columns of the result set, so dt ends up with the single tt column
                // read by index 0 below.
                DAdapter.Fill(dt);

                lrows = dt.Rows.Count;
                if (lrows > 0)
                {
                    m_listXzCode = new List<string>();
                    for (int i = 0; i < lrows; i++)
                    {
                        m_listXzCode.Add(dt.Rows[i][0].ToString());
                    }
                }

            }
            catch (Exception err)
            {
                err.ToString();
                BaseServerDebug.yDebugStrTime("取行政区代码失败!");
                return false;
            }
            return true;
        }


        public bool GetXzCodeAccess(string strTblName, string strFldName)
        {
            // Follows the same flow for Access, using Left and an OleDbDataAdapter, so
            // DbConnectionDes must be an OleDbConnection.
            if (string.IsNullOrEmpty(strTblName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(strFldName))
            {
                return false;
            }

            long lrows = 0;
            string strSql = "";

            strSql = string.Format("select Left({0},6) as tt  from {1} group by Left({2},6)",
                                    strFldName, strTblName, strFldName);



            try
            {
                DataTable dt = new DataTable();
                OleDbDataAdapter da = new OleDbDataAdapter(strSql, m_statPara.DbConnectionDes as OleDbConnection);
                da.Fill(dt);

                // As in the other variants, zero rows leave m_listXzCode as it was and the method
                // returns true.
                lrows = dt.Rows.Count;
                if (lrows > 0)
                {
                    m_listXzCode = new List<string>();
                    for (int i = 0; i < lrows; i++)
                    {
                        m_listXzCode.Add(dt.Rows[i][0].ToString());
                    }
                }

            }
            catch (Exception err)
            {
                err.ToString();
                BaseServerDebug.yDebugStrTime("取行政区代码失败!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取地类代码
        /// </summary>
        /// <param name="dt">字段名为代码 </param>
        /// <param name="nCodeType">0:地类编码 1：规划地类编码</param>
        public virtual  bool GetAllCode(DataTable dt,int nCodeType)
        {

           
                // Sorts the codes in column 0 of dt into the shared lists by character count.
                // m_listAllCode, m_listFirstCode and m_listSecondCode must already exist, which
                // the GetAllCode(int) family ensures. There is no catch here, so a null list
                // throws to the caller. A null dt returns false, and every other call returns
                // true.
                if (dt == null)
                {
                    return false;

                }

                int iRowCount = dt.Rows.Count;
                // iLen is set only for non-blank codes and is not reset between rows, so a blank
                // code is classified by the length of the code before it. Before the first
                // non-blank code it is 0, and a blank code then only reaches m_listAllCode.
                int iLen = 0;
                string strDLDM = "";


                // For type 0, a 2-character code goes into both the first and second lists, a
                // 3-character code into the second list only, and longer codes only into
                // m_listAllCode. For 01, 011 and 0111, the first list gets 01 and the second gets
                // 01 and 011.
                if (nCodeType == 0)
                {
                    iRowCount = dt.Rows.Count;
                    for (int i = 0; i < iRowCount; i++)
                    {
                            strDLDM = dt.Rows[i][0].ToString();
                            if (!(string.IsNullOrWhiteSpace(strDLDM)))
                            {
                                iLen = strDLDM.Length;
                            }
                            // Each list is kept free of duplicates by a Contains check before Add,
                            // which scans the whole list each time.
                            if (!(m_listAllCode.Contains(strDLDM)))
                            {
                                m_listAllCode.Add(strDLDM);
                            }
                            if (iLen == 2)
                            {
                                if (!(m_listFirstCode.Contains(strDLDM)))
                                {
                                    m_listFirstCode.Add(strDLDM);
                                }
                                if (!(m_listSecondCode.Contains(strDLDM)))
                                {
                                    m_listSecondCode.Add(strDLDM);
                                }
                            }
                            if (iLen == 3)
                            {
                                if (!(m_listSecondCode.Contains(strDLDM)))
                                {
                                    m_listSecondCode.Add(strDLDM);
                                }
                            }
                        
                    }
                } 
                else if (nCodeType == 1)
                {
                    // Type 1 recreates the third list on every call but adds to the existing all,
                    // first and second lists. A code 1 goes to first and second, 11 to second and
                    // third, and 111 to third only; longer codes stay only in m_listAllCode.
                    m_listThirdCode = new List<string>();
                    iRowCount = dt.Rows.Count;
                    for (int i = 0; i < iRowCount; i++)
                    {
                            strDLDM = dt.Rows[i][0].ToString();
                            if (!(string.IsNullOrWhiteSpace(strDLDM)))
                            {
                                iLen = strDLDM.Length;
                            }
                            if (!(m_listAllCode.Contains(strDLDM)))
                            {
                                m_listAllCode.Add(strDLDM);
                            }
                            if (iLen == 1)
                            {
                                if (!(m_listFirstCode.Contains(strDLDM)))
                                {
                                    m_listFirstCode.Add(strDLDM);
                                }
                                if (!(m_listSecondCode.Contains(strDLDM)))
                                {
                                    m_listSecondCode.Add(strDLDM);
                                }
                            }
                            else if (iLen == 2)
                            {


                                if (!(m_listSecondCode.Contains(strDLDM)))
                                {
                                    m_listSecondCode.Add(strDLDM);
                                }
                                if (!(m_listThirdCode.Contains(strDLDM)))
                                {
                                    m_listThirdCode.Add(strDLDM);
                                }
                            }
                            else if (iLen == 3)
                            {

                                if (!(m_listThirdCode.Contains(strDLDM)))
                                {
                                    m_listThirdCode.Add(strDLDM);
                                }

                            }
                        
                    }
                }
           
          
          
          
            // nCodeType values other than 0 and 1 classify nothing and still return true.
            return true;
        }


        /// <summary>
        /// 取地类代码
        /// </summary>
        /// <param name="nCodeType">0:地类编码 1：规划地类编码</param>
        public  bool GetAllCode(int nCodeType = 0)
        {
            // Resets the all, first and second lists, while the third list keeps its contents. It
            // then reads one code type from BaseCode through CommApi.GetDataTable and classifies
            // the codes with GetAllCode(DataTable,int).
            string strSql = "";


            try
            {
                m_listAllCode = new List<string>();
                m_listSecondCode = new List<string>();
                m_listFirstCode = new List<string>();

                if (nCodeType == 0)
                {
                    // The table name is StrblPrefix followed by BaseCode, and only rows whose 代码类型
                    // equals the literal are read. For an nCodeType other than 0 or 1, strSql
                    // stays empty.
                    strSql = string.Format("select 代码 from {0}{1} where 代码类型=  '地类代码'", m_statPara.StrblPrefix, "BaseCode");
                }
                else if (nCodeType == 1)
                {
                    strSql = string.Format("select 代码 from {0}{1} where 代码类型=  '规划地类编码'", m_statPara.StrblPrefix, "BaseCode");
                }

                DataTable dt = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                if (dt != null)
                {
                   
                    // A null table skips classification, so the lists stay empty and the method
                    // still returns true.
                    GetAllCode(dt,nCodeType);
                }
            }
            catch (Exception err)
            {
                err.ToString();                
                // Any exception gives false, and the lists keep whatever was added before it.
                return false;
            }
            return true;
        }


        /// <summary>
        /// 取地类代码
        /// </summary>
        /// <param name="nCodeType">0:地类编码 1：规划地类编码</param>
        public virtual bool GetAllCodeSqlite(int nCodeType = 0)
        {
            // SQLite form of GetAllCode(int), which recreates all four lists. Type 0 is classified
            // inline with the type-0 length rules, and type 1 is handed to
            // GetAllCode(DataTable,int), which recreates m_listThirdCode once more. Any other type
            // reads nothing and returns true with empty lists.
            long lrows = 0;
            string strSql = "";

            int iLen = 0;

            try
            {
                m_listAllCode = new List<string>();
                m_listSecondCode = new List<string>();
                m_listFirstCode = new List<string>();
                m_listThirdCode = new List<string>();

                if (nCodeType == 0)
                {
                    strSql = string.Format("select 代码 from {0}{1} where 代码类型=  '地类代码'", m_statPara.StrblPrefix, "BaseCode");

                    DataTable dt = new DataTable();
                    // DbConnectionDes is cast to SQLiteConnection, so this method needs a SQLite
                    // connection.
                    SQLiteDataAdapter mydata = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                    mydata.Fill(dt);

                    lrows = dt.Rows.Count;

                    string strDLDM = "";

                    for (int i = 0; i < lrows; i++)
                    {
                        strDLDM = dt.Rows[i][0].ToString();
                        if (!(string.IsNullOrWhiteSpace(strDLDM)))
                        {
                            // As in GetAllCode(DataTable,int), iLen keeps the length of the last
                            // non-blank code across rows.
                            iLen = strDLDM.Length;

                        }
                        if (!(m_listAllCode.Contains(strDLDM)))
                        {
                            m_listAllCode.Add(strDLDM);
                        }
                        if (iLen == 2)
                        {
                            if (!(m_listFirstCode.Contains(strDLDM)))
                            {
                                m_listFirstCode.Add(strDLDM);
                            }
                            if (!(m_listSecondCode.Contains(strDLDM)))
                            {
                                m_listSecondCode.Add(strDLDM);
                            }
                        }
                        if (iLen == 3)
                        {
                            if (!(m_listSecondCode.Contains(strDLDM)))
                            {
                                m_listSecondCode.Add(strDLDM);
                            }
                        }
                    }
                }
                else if (nCodeType == 1)
                {
                    strSql = string.Format("select 代码 from {0}{1} where 代码类型=  '规划地类编码'", m_statPara.StrblPrefix, "BaseCode");
                    DataTable dt = new DataTable();
                    SQLiteDataAdapter mydata = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                    mydata.Fill(dt);

                    // The constant 1 matches nCodeType in this branch, so the type-1 length rules
                    // apply.
                    GetAllCode(dt, 1);
                }
            }
            catch (Exception err)
            {
                err.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取地类代码
        /// </summary>
        /// <param name="nCodeType">0:地类编码 1：规划地类编码</param>
        public bool GetAllCodeSqlServer(int nCodeType = 0)
        {
            // SQL Server variant. Whichever code type is read, the rows are classified with the
            // type-0 rules (lengths 2 and 3), and m_listThirdCode is not touched. The connection
            // must be a SqlConnection.
            string strSql = "";
            long lrows = 0;
            string strDLDM = "";
            int iLen = 0;

            try
            {
                m_listAllCode = new List<string>();
                m_listSecondCode = new List<string>();
                m_listFirstCode = new List<string>();

                if (nCodeType == 0)
                {
                    strSql = string.Format("select 代码 from {0}{1} where 代码类型=  '地类代码'", m_statPara.StrblPrefix, "BaseCode");
                }
                else if (nCodeType == 1)
                {
                    strSql = string.Format("select 代码 from {0}{1} where 代码类型=  '规划地类编码'", m_statPara.StrblPrefix, "BaseCode");
                }

               

                DataTable dt = new DataTable();
                SqlDataAdapter mydata =new SqlDataAdapter(strSql,m_statPara.DbConnectionDes as  SqlConnection);
                mydata.Fill(dt);

                lrows = dt.Rows.Count;

                for (int i = 0; i < lrows; i++)
                {
                    strDLDM = dt.Rows[i][0].ToString();
                    if (!(string.IsNullOrWhiteSpace(strDLDM)))
                    {
                        iLen = strDLDM.Length;

                    }
                    if (!(m_listAllCode.Contains(strDLDM)))
                    {
                            m_listAllCode.Add(strDLDM);
                    }
                    // A length of 2 puts the code in the first and second lists; a length of 3
                    // puts it in the second list only.
                    if(iLen==2)
                    {
                        if (!(m_listFirstCode.Contains(strDLDM)))
                        {
                            m_listFirstCode.Add(strDLDM);
                        }
                        if (!(m_listSecondCode.Contains(strDLDM)))
                        {
                            m_listSecondCode.Add(strDLDM);
                        }
                    }
                    if (iLen == 3)
                    {
                        if (!(m_listSecondCode.Contains(strDLDM)))
                        {
                            m_listSecondCode.Add(strDLDM);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                err.ToString();
                return false;
            }
            return true;
        }


        public bool GetAllCodeOrcale(int nCodeType = 0)
        {
            // Oracle variant with the same steps as GetAllCodeSqlServer: three lists are reset,
            // the type-0 length rules apply to both code types, and an OracleConnection is
            // required.
            string strSql = "";
            long lrows = 0;
            string strDLDM = "";
            int iLen = 0;

            try
            {
                m_listAllCode = new List<string>();
                m_listSecondCode = new List<string>();
                m_listFirstCode = new List<string>();

                if (nCodeType == 0)
                {
                    strSql = string.Format("select 代码 from {0}{1} where 代码类型=  '地类代码'", m_statPara.StrblPrefix, "BaseCode");
                }
                else if (nCodeType == 1)
                {
                    strSql = string.Format("select 代码 from {0}{1} where 代码类型=  '规划地类编码'", m_statPara.StrblPrefix, "BaseCode");
                }

                DataTable dt = new DataTable();
                OracleDataAdapter mydata = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);
                mydata.Fill(dt);

                lrows = dt.Rows.Count;

                for (int i = 0; i < lrows; i++)
                {
                    strDLDM = dt.Rows[i][0].ToString();
                    if (!(string.IsNullOrWhiteSpace(strDLDM)))
                    {
                        iLen = strDLDM.Length;

                    }
                    if (!(m_listAllCode.Contains(strDLDM)))
                    {
                        m_listAllCode.Add(strDLDM);
                    }
                    if (iLen == 2)
                    {
                        if (!(m_listFirstCode.Contains(strDLDM)))
                        {
                            m_listFirstCode.Add(strDLDM);
                        }
                        if (!(m_listSecondCode.Contains(strDLDM)))
                        {
                            m_listSecondCode.Add(strDLDM);
                        }
                    }
                    if (iLen == 3)
                    {
                        if (!(m_listSecondCode.Contains(strDLDM)))
                        {
                            m_listSecondCode.Add(strDLDM);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                err.ToString();
                return false;
            }
            return true;
        }





        public bool GetAllCodeAccess(int nCodeType = 0)
        {
            // Access variant with the same steps, run through an OleDbDataAdapter, so an
            // OleDbConnection is required.
            string strSql = "";
            long lrows = 0;
            string strDLDM = "";
            int iLen = 0;

            try
            {
                m_listAllCode = new List<string>();
                m_listSecondCode = new List<string>();
                m_listFirstCode = new List<string>();

                if (nCodeType == 0)
                {
                    strSql = string.Format("select 代码 from {0}{1} where 代码类型=  '地类代码'", m_statPara.StrblPrefix, "BaseCode");
                }
                else if (nCodeType == 1)
                {
                    strSql = string.Format("select 代码 from {0}{1} where 代码类型=  '规划地类编码'", m_statPara.StrblPrefix, "BaseCode");
                }

                DataTable dt = new DataTable();
                OleDbDataAdapter mydata = new OleDbDataAdapter(strSql, m_statPara.DbConnectionDes as OleDbConnection);
                mydata.Fill(dt);

                lrows = dt.Rows.Count;

                for (int i = 0; i < lrows; i++)
                {
                    strDLDM = dt.Rows[i][0].ToString();
                    if (!(string.IsNullOrWhiteSpace(strDLDM)))
                    {
                        iLen = strDLDM.Length;

                    }
                    if (!(m_listAllCode.Contains(strDLDM)))
                    {
                        m_listAllCode.Add(strDLDM);
                    }
                    if (iLen == 2)
                    {
                        if (!(m_listFirstCode.Contains(strDLDM)))
                        {
                            m_listFirstCode.Add(strDLDM);
                        }
                        if (!(m_listSecondCode.Contains(strDLDM)))
                        {
                            m_listSecondCode.Add(strDLDM);
                        }
                    }
                    if (iLen == 3)
                    {
                        if (!(m_listSecondCode.Contains(strDLDM)))
                        {
                            m_listSecondCode.Add(strDLDM);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                err.ToString();
                return false;
            }
            return true;
        }


        /// <summary>
        /// 地类代码是否存在更低级下级字段
        /// </summary>
        /// <param name="strCode">地类代码:BM中的两位代码</param>
        /// <returns></returns>
        public bool IsExistLowFld(string strCode)
        {
            // Answers from m_listAllCode alone and returns true when some other code there begins
            // with strCode. With 01 and 011 in the list, 01 gives true and 011 gives false. Empty
            // input gives false, and a null m_listAllCode throws.
            if (string.IsNullOrEmpty(strCode))
            {
                return false;
            }
            string strDLDM = "";
            long lrows;
            lrows = m_listAllCode.Count;           
            
            for (int i = 0; i <lrows; i++)
            {
                strDLDM=m_listAllCode[i];
                // The inequality keeps a code from counting as its own descendant.
                if(strDLDM.StartsWith(strCode)&&(strDLDM!=strCode))
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// 对最下级别的地类代码 进行地类排序
        /// 排序次序：BM1X--->BM20--->BM05~BM09--->BM01~BM04
        /// </summary>
        /// <param name="listCode"></param>
        /// <returns></returns>
        public bool SortLowestCode(List<string> listCode)
        {
            // Reorders listCode in place by the first four characters of each entry and returns
            // true. An empty list returns false and is left untouched. Entries must have at least
            // four characters, because Substring(0,4) throws otherwise and there is no catch.
            // Entries whose prefix falls in none of the four groups are dropped from the list.
            List<string> listBM20 = new List<string>();
            List<string> listBM10 = new List<string>();
            List<string> listBM01 = new List<string>();
            List<string> listBM05 = new List<string>();            
            long lrows;
            lrows = listCode.Count;
            string strCode = "";
            if (lrows <= 0)
            {
                return false;
            }
           for(int i=0;i<lrows;i++)
           {
                strCode=listCode[i];
                // Entries arrive as BM plus a code, so a 1-character code such as BM1 is too short
                // for this call.
                strCode = strCode.Substring(0,4);
               if(strCode=="BM20")
               {
                   listBM20.Add(listCode[i]);
               }
               else if (strCode.Contains("BM10") || strCode.Contains("BM11")|| strCode.Contains("BM12"))
               {
                   listBM10.Add(listCode[i]);
               }
               else if(strCode.Contains("BM01")||strCode.Contains("BM02")||strCode.Contains("BM03")||strCode.Contains("BM04"))
               {
                   listBM01.Add(listCode[i]);
               }
               else if(strCode.Contains("BM05")||strCode.Contains("BM06")||strCode.Contains("BM07")||strCode.Contains("BM08")||strCode.Contains("BM09"))
               {
                   listBM05.Add(listCode[i]);
               }

           }

           // Each group is copied into an array by CommApi.DealstrArray, sorted with Array.Sort's
           // default string ordering, and put back by CommApi.DealArrayToList.
           string[] strBM20 = new string[listBM20.Count];
           CommApi.DealstrArray(listBM20, ref strBM20);
           Array.Sort(strBM20);
           listBM20.Clear();
           CommApi.DealArrayToList(strBM20,ref listBM20);


           string[] strBM10 = new string[listBM10.Count];
           CommApi.DealstrArray(listBM10, ref strBM10);
           Array.Sort(strBM10);
           listBM10.Clear();
           CommApi.DealArrayToList(strBM10, ref listBM10);

           string[] strBM01 = new string[listBM01.Count];
           CommApi.DealstrArray(listBM01, ref strBM01);
           Array.Sort(strBM01);
           listBM01.Clear();
           CommApi.DealArrayToList(strBM01, ref listBM01);


           string[] strBM05 = new string[listBM05.Count];
           CommApi.DealstrArray(listBM05, ref strBM05);
           Array.Sort(strBM05);
           listBM05.Clear();
           CommApi.DealArrayToList(strBM05, ref listBM05);



           // The list is rebuilt by appending the groups through CommApi.ListToList, so BM10, BM11
           // and BM12 entries come first and BM01 to BM04 come last.
           listCode.Clear();
           CommApi.ListToList(listBM10, ref listCode);
           CommApi.ListToList(listBM20, ref listCode);
           CommApi.ListToList(listBM05, ref listCode);
           CommApi.ListToList(listBM01, ref listCode);
           return true;
        }
        
        /// <summary>
        /// 取最下级别的地类代码，及其上级地类的代码
        /// </summary>
        /// <param name="listLowestDLFld"></param>
        /// <param name="listUpperDLFld"></param>
        /// <returns></returns>
        public bool GetLowestCode(ref List<string> listLowestDLFld, ref List<string> listUpperDLFld)
        {

            // Appends to the caller's lists without clearing them. Each code of m_listAllCode gets
            // a BM prefix and goes to listLowestDLFld when no longer code starts with it, and to
            // listUpperDLFld otherwise. For codes 01, 011 and 012, the leaf list gets BM011 and
            // BM012 and the upper list gets BM01.
            long lrows;
            lrows = m_listAllCode.Count;

            string strDLDM= "";

            // An empty code list returns false with both lists unchanged.
            if (lrows <= 0)
            {
                return false;
            }

            for (int i = 0; i < lrows; i++)
            {
                strDLDM=m_listAllCode[i];
                if (!IsExistLowFld(strDLDM))
                {
                    listLowestDLFld.Add("BM"+strDLDM);
                }
                else
                {
                    listUpperDLFld.Add("BM"+strDLDM);

                }

            }

            // SortLowestCode reorders the leaf list and drops entries outside its four groups, so
            // the leaf list can end up shorter than the number of leaf codes.
            return SortLowestCode(listLowestDLFld);

        }
        
        /// <summary>
        /// 取在表中存在的最下级别的地类代码，及其上级地类的代码
        /// </summary>
        /// <param name="listLowestDLFld"></param>
        /// <param name="listUpperDLFld"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public bool GetLowestCodeComm(ref List<string> listLowestDLFld, ref List<string> listUpperDLFld,DataTable dt)
        {
            // Works like GetLowestCode, but classifies only codes whose BM column exists in dt and
            // does no sorting. A code with descendants in m_listAllCode still counts as a leaf
            // when no other column name contains its BM name. Example: dt has BM01 and BM011 and
            // the codes are 01, 011 and 012; BM01 becomes upper, BM011 a leaf, and 012 is skipped.
            // A null dt gives no columns, so both lists stay unchanged.
            List<string> listTbFld = new List<string>();
            int icount = 0;
            if (dt != null)
            {
                string strDLDM = "";
                icount = dt.Columns.Count;

                for (int i = 0; i < icount; i++)
                {
                    strDLDM = dt.Columns[i].ColumnName;
                    listTbFld.Add(strDLDM);
                }
            }
            icount = listTbFld.Count;


            int iExist = 0;
            long lrows;
            lrows = m_listAllCode.Count;
            string strDLDM1 = "";
            // Only an empty m_listAllCode returns false; the method returns true even when no code
            // matched a column.
            if (lrows <= 0)
            {
                return false;
            }

            for (int i = 0; i < lrows; i++)
            {
                iExist = 0;
                strDLDM1 = m_listAllCode[i];
                if (listTbFld.Contains("BM" + strDLDM1))
                {
                    if (!IsExistLowFld(strDLDM1))
                    {
                        listLowestDLFld.Add("BM" + strDLDM1);
                    }
                    else
                    {
                        
                        foreach (string strFld in listTbFld)
                        {
                            // Contains is used, so any other column whose name holds BM plus the
                            // code anywhere, not only at the start, marks the code as upper.
                            if (strFld.Contains("BM" + strDLDM1) && strFld != ("BM" + strDLDM1))
                            {
                                iExist = 1;
                                break;
                            }
                        }
                        if (iExist == 0)
                        {
                            listLowestDLFld.Add("BM" + strDLDM1);
                        }
                        else
                        {
                            listUpperDLFld.Add("BM" + strDLDM1);
                        }                        
                    }
                }

            }

            return true;

        }

        /// <summary>
        /// Square metres to aeUnit: mu = m² × 3 / 2000, hectares = m² / 10000, square metres as they are.
        /// </summary>
        protected static double M2ToUnit(double dArea, AreaUnit aeUnit)
        {
            // Example: 2000 m² gives 3 mu, and 25000 m² gives 2.5 for AREA_UNITG.
            if (aeUnit == AreaUnit.AREA_UNITMU) return dArea * 3.0 / 2000.0;
            if (aeUnit == AreaUnit.AREA_UNITG) return dArea / 10000.0;
            return dArea;
        }

        /// <summary>
        /// 平差到各行政区上 返回成功返回非0，失败返回0
        /// </summary>
        /// <param name="DtSour"></param>
        /// <param name="DtDes"></param>
        /// <param name="aeUnit"></param>
        /// <param name="shPointLen"></param>
        /// <param name="listZldwdm"></param>
        /// <param name="listAarea"></param>
        /// <param name="dSumAreaGiven"></param>
        /// <returns>成功返回非0，失败则返回0</returns>
        public short BalanceByZLCode(DataTable DtSour, DataTable DtDes, AreaUnit aeUnit, int shPointLen, ref List<string> listZldwdm, ref List<double> listAarea,double dSumAreaGiven=-1.00)
        {
           
            // Distributes a controlling total over the rows of DtDes in memory. The total comes
            // from DtSour row 0 column 0, or from a positive dSumAreaGiven in square metres, and
            // is converted to aeUnit. Each DtDes row adds its code (column 0) and area (column 1)
            // to listZldwdm and listAarea, which are not cleared first. The areas in listAarea are
            // then stepped until they sum to the total; DtDes itself is never changed.
            double dZoneSumArea = 0.00;  //预调整面积；
            double dSgArea = 0.00;      //调整之前密级图斑的面积；
            double dSumArea = 0.00;     //某个行政区域的面积；
            double dTheSumArea = 0.00;  //行政区域的总面积；
            double dDvalue = 0.00;      //差值

            // Step and tolerance: for shPointLen 2, dpotineLen is 0.01 and dpotineLen1 is 0.001,
            // one tenth of a step.
            double dpotineLen = Math.Round(Math.Pow(0.1, shPointLen), shPointLen);

            double dpotineLen1= Math.Round(Math.Pow(0.1, shPointLen+1), shPointLen + 1);

            double dBfb = 0.0;//乱加或者乱减的变量

            double dRowCount = 0;

            try
            {
                // With an empty DtSour and no given total, dTheSumArea stays 0 and the areas are
                // stepped toward 0.
                if (DtSour.Rows.Count > 0)
                {
                    dSumArea = Convert.ToDouble(DtSour.Rows[0][0]);

                    // Units other than AREA_UNITMU and AREA_UNITGQ keep the value as read. For mu,
                    // 2000 m² becomes 3.
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dTheSumArea = dSumArea * 3 / 2000;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITGQ)
                    {
                        dTheSumArea = dSumArea / 10000;
                    }
                    else
                    {
                        dTheSumArea = dSumArea;
                    }
                    // The converted total is passed by ref to CommApi.xcKeepPoint, with shPointLen
                    // as the digit count.
                    CommApi.xcKeepPoint(ref dTheSumArea, (Int16)shPointLen);
                   
                }
                // A positive given total overrides the one read from DtSour. It is held in square
                // metres and converted to aeUnit like the table value. With the default of -1 the
                // table value is kept.
                if (dSumAreaGiven > 0)
                {
                    dTheSumArea = M2ToUnit(dSumAreaGiven, aeUnit);
                    CommApi.xcKeepPoint(ref dTheSumArea, (Int16)shPointLen);
                    

                }

                dSumArea = dTheSumArea;


                dZoneSumArea = 0;
                DataRow dr=null;
                // The loop bound is a double holding the row count.
                dRowCount=DtDes.Rows.Count;
                for (int i = 0; i < dRowCount; i++)
                {
                    dr = DtDes.Rows[i];
                    listZldwdm.Add(dr[0].ToString());
                    listAarea.Add(Convert.ToDouble(dr[1]));

                    dZoneSumArea += Convert.ToDouble(dr[1]);

                }    

                // A positive gap means the listed areas must grow; a negative gap means they must
                // shrink.
                dDvalue = dSumArea - dZoneSumArea;      //调整后地物总面积-调整后后某个行政区域的上地物总面积=该地物上的面积差

               // The step sign is fixed once from the initial gap and is not re-evaluated inside
               // the loop.
               if (dDvalue >= 0.00)
                {
                    dBfb = dpotineLen;
                }
                else
                {
                    dBfb = 0 - dpotineLen;

                }


               // Example with step 0.01: a total of 10.00 and areas 6.00 and 3.97 give a gap of
               // 0.03. The first pass raises 6.00 to 6.01 and 3.97 to 3.98, leaving 0.01; the
               // second pass raises 6.01 to 6.02 and stops at a gap of 0. Areas at or below the
               // tolerance are never stepped, so zero areas stay zero.
               while (Math.Abs(dDvalue) > dpotineLen1)//如果数据大于精度的一半
               {
                   double dTemp = dDvalue;
            
                   for (int i = 0; i < listAarea.Count; i++)
                   {
                       dSgArea = listAarea[i];
                       if (dSgArea > dpotineLen1)
                       {
                           dSgArea += dBfb;
                           // Removing and reinserting at index i replaces the value in place, so
                           // the list order is kept.
                           listAarea.RemoveAt(i);
                           listAarea.Insert(i, dSgArea);
                           dDvalue -= dBfb;
                           
                            if(Math.Abs(dDvalue)<dpotineLen1)
                            {
                                break;
                            }


                       }
                   }
                   // A pass that changed nothing means no area is above the tolerance, so the loop
                   // ends with the gap still open.
                   if (Math.Abs(dTemp - dDvalue) < 0.000001)//如果当前误差与上一次一样大 则退出
                   {
                       break;
                   }
                    else if (Math.Abs(dDvalue) > Math.Abs(dTemp))//如果误差变大则退出
                   {
                       break;
                   }
                   else if (Math.Abs(dDvalue) < dpotineLen1)
                   {
                       break;

                   }

               }

            }
            catch
            {            
                
            }

            // The value is 1 in every case, including after a caught exception; callers test for
            // 0.
            return 1;
        }

        /// <summary>
        /// 修改一条记录的 字段
        /// </summary>
        /// <param name="strTblName">表名</param>
        /// <param name="dr">DATATABLE 结构</param>
        /// <param name="strKey">修改的字段名</param>
        /// <param name="strValue">修改的字段值</param>
        /// <returns></returns>
        public virtual bool UpdaeDataRow(string strTblName,DataRow dr,string strKey,string strValue)
        {
           // Writes one field back to the table, matching the row on 座落单位代码, 权属单位代码, 权属性质, 耕地类型,
           // 耕地坡度级 and 土地总面积 taken from dr. The select used in the database form of BalanceEveryZL
           // supplies all six columns. strKey and strValue go into the SET clause as given, so
           // strValue must be valid SQL text such as a number. Every table row equal to dr on all
           // six fields is updated.
           try
           {
               if (string.IsNullOrEmpty(strTblName))
               {
                   return false;

               }

               string strZLDWDM = "";
               string strQSDWDM = "";
               string strZLQSXZ = "";
               string strGDLX = "";
               string strTDZMJ = "";
               string strGDPDJ = "";

               string strWhere = "";
               string strSql = "";



               // A missing column in dr throws here and is caught below as false.
               strZLDWDM = dr["座落单位代码"].ToString();
               strQSDWDM = dr["权属单位代码"].ToString();
               strZLQSXZ = dr["权属性质"].ToString();
               strGDLX = dr["耕地类型"].ToString();
               // 土地总面积 goes into the WHERE clause unquoted, as the row's current text. The row
               // must therefore still hold the old area when this runs, and BalanceEveryZL calls
               // this before storing the new value in its DataTable.
               strTDZMJ = dr["土地总面积"].ToString();
               strGDPDJ = dr["耕地坡度级"].ToString();

               // A blank 耕地类型 matches both NULL and an empty string in the table; 耕地坡度级 and 权属性质
               // below are handled the same way.
               if (string.IsNullOrWhiteSpace(strGDLX))
               {
                   strGDLX = "(耕地类型 is null or 耕地类型='')";
               }
               else
               {
                   strGDLX = string.Format("耕地类型='{0}'", SqlText(strGDLX));
               }

               if (string.IsNullOrWhiteSpace(strGDPDJ))
               {
                   strGDPDJ = "(耕地坡度级 is null or 耕地坡度级='')";
               }
               else
               {
                   strGDPDJ = string.Format("耕地坡度级='{0}'", SqlText(strGDPDJ));
               }

               if (string.IsNullOrWhiteSpace(strZLQSXZ))
               {
                   strZLQSXZ = "(权属性质 is null or 权属性质='')";
               }
               else
               {
                   strZLQSXZ = string.Format("权属性质='{0}'", SqlText(strZLQSXZ));
               }

               strWhere = string.Format("座落单位代码 = '{0}' and 权属单位代码 = '{1}' and {2} and  {3} and  {4} and 土地总面积={5}", SqlText(strZLDWDM), SqlText(strQSDWDM), strZLQSXZ, strGDLX, strGDPDJ, strTDZMJ);

               strSql = string.Format("Update {0} Set {1} = {2} where {3}", strTblName, strKey, strValue, strWhere);

               // The command runs on DbConnectionDes, which must already be open, because
               // ExecuteNonQuery does not open it.
               DbCommand dbCmd = m_statPara.DbConnectionDes.CreateCommand();
               dbCmd.CommandText = strSql;
               // When no row matches, only a log line is written and the method still returns
               // true.
               if (dbCmd.ExecuteNonQuery() <= 0)
               {
                   BaseServerDebug.yDebugStrTime("数据更新失败："+ strSql);

               }
               return true;

           }
           catch(Exception err)
           {
               // Any exception is logged with its message and reported as false.
               BaseServerDebug.yDebugStrTime(err.Message);
               return false;
           }

        }


        /// <summary>
        /// 修改一条记录的 字段
        /// </summary>
        /// <param name="strTblName">表名</param>
        /// <param name="dr">DATATABLE 结构</param>
        /// <param name="strKey">修改的字段名</param>
        /// <param name="strValue">修改的字段值</param>
        /// <returns></returns>
        public bool UpdaeDataRow1(string strTblName, DataRow dr, string strKey, string strValue)
        {

            // Positional variant: columns 0 to 3 of dr supply 座落单位代码, 权属单位代码, 权属性质 and 土地总面积. All
            // four go into the WHERE clause without quotes, so their text must already be valid
            // SQL literals. There is no try block, so exceptions reach the caller; otherwise true
            // is returned.
            string strZLDWDM = "";
            string strQSDWDM = "";
            string strZLQSXZ = "";
            double dDlmj = 0.00;
            string strWhere = "";
            string strSql = "";



            strZLDWDM = dr[0].ToString();
            strQSDWDM = dr[1].ToString();
            strZLQSXZ = dr[2].ToString();
            dDlmj = Convert.ToDouble(dr[3]);

            strWhere = string.Format("座落单位代码 = {0} and 权属单位代码 = {1} and 权属性质 = {2} and 土地总面积= {3}", strZLDWDM, strQSDWDM, strZLQSXZ, dDlmj);

            strSql = string.Format("Update {0} Set {1} = {2} where {3}", strTblName, strKey, strValue, strWhere);
            // The extra condition is appended after the WHERE clause, so it is ANDed to it. It is
            // added only when the row's table has a 保护片块编号 column.
            if (dr.Table.Columns.Contains("保护片块编号"))
            {
                strSql += string.Format(" and 保护片块编号='{0}'",dr["保护片块编号"]);
            }
            DbCommand dbCmd = m_statPara.DbConnectionDes.CreateCommand();
            dbCmd.CommandText = strSql;
            // The number of affected rows is not checked.
            dbCmd.ExecuteNonQuery();
            return true;

        }


        public virtual bool  BalanceEveryRowPM(string strDesTbl,DataTable DtSour, ref DataTable DtDes, List<string> listCode,int shPoint)
        {
            // Fits the leaf columns listCode of each DtDes row to that row's 土地总面积 in memory, then
            // adds every positive leaf into its ancestor columns. Ancestor columns must start at
            // zero for the roll-up to produce sums, and the callers zero them with an UPDATE
            // before reading DtDes. DtSour is only checked for having rows. Every column in
            // listCode, and each of its ancestors down to four characters, must exist.
            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;
            }

            long lDesRows = 0;
            if (DtSour.Rows.Count <= 0)
            {
                return false;
            }

            

            lDesRows = DtDes.Rows.Count;
            if (lDesRows <= 0)
            {
                return false;
            }


            string strCode = "";
            double dTemp = 0.00;
            double dCodeArea = 0.00;     //二级地类代码的面积
            double dTargetArea = 0.00;        //土地总面积点值
            double dAreaSurplus = 0.00;       //分类后多余的面积
            // The step dpotineLen is 10^-shPoint and the tolerance dpotineLen1 is a tenth of it;
            // for shPoint 4 they are 0.0001 and 0.00001.
            double dpotineLen = Math.Round(Math.Pow(0.1, shPoint), shPoint);

            double dBfb = 0.0;//乱加或者乱减的变量

            double dpotineLen1 = Math.Round(Math.Pow(0.1, shPoint + 1), shPoint + 1);

            List<string> listCodeSurLus = new List<string>();
            
                try
                {
                    
                    long lCodeLen = listCode.Count;
                    for (int l = 0; l < lDesRows; l++)
                    {
                        // The leaf sum and the list of preferred columns are reset for each row.
                        dCodeArea = 0;
                        dAreaSurplus = 0;
                        listCodeSurLus.Clear();
                       
                        for (int j = 0; j < lCodeLen; j++)
                        {
                            strCode = listCode[j];
                            dTemp = Convert.ToDouble(DtDes.Rows[l][strCode]);
                            dCodeArea += dTemp;

                            // Leaf columns above 1 are collected as the preferred columns for the
                            // main adjustment below.
                            if (dTemp > 1)
                            {
                                listCodeSurLus.Add(strCode);
                            }
                            if (strCode.Substring(0, 4) == "BM12")
                            {
                                dAreaSurplus += dTemp;
                            }
                        }


                        // This is the gap between the row total and its leaf sum. Example: a 土地总面积
                        // of 10.00 with leaves 4.00 and 5.97 gives +0.03, which must be added.
                        dTargetArea = Convert.ToDouble(DtDes.Rows[l]["土地总面积"]) - dCodeArea;

                        if (dTargetArea >= 0.0)
                        {
                            dBfb = dpotineLen;
                        }
                        else
                        {
                            dBfb = 0 - dpotineLen;
                        }

                      
                        // When the gap exceeds the leaf sum, a negative gap leaves the row as it
                        // is, with no adjustment and no roll-up. A positive gap first gets up to
                        // ten passes that each add one step to every positive leaf.
                        if (Math.Abs(dTargetArea) > dCodeArea)
                        {
                            if (dTargetArea < 0)//当分类面积>面积时
                            {
                                strCode = DtDes.Rows[l]["座落单位代码"].ToString();
                                continue;
                            }
                            else if (dTargetArea > 0)
                            {
                                int icount = 0;
                                // Each pass adds at most one step per positive leaf, so ten passes
                                // move at most ten steps per leaf, and the loops below handle the
                                // rest. In this variant the values are stored without the
                                // xcKeepPoint call the other variants use.
                                for (; dTargetArea > dpotineLen1; )//当面积<分类面积时  从二级地类中依次进行衰减
                                {
                                    icount++;
                                    if (icount > 10)
                                    {
                                        break;
                                    }
                                    // Leaves at exactly 0 are not raised, so a row whose leaves
                                    // are all zero gains nothing here.
                                    for (int j = 0; j < lCodeLen; j++)
                                    {
                                        strCode = listCode[j];
                                        dTemp = Convert.ToDouble(DtDes.Rows[l][strCode]);
                                        if (dTemp > 0)
                                        {
                                            dTemp += dBfb;
                                            DtDes.Rows[l][strCode] = dTemp;
                                            dTargetArea -= dBfb;
                                        }
                                        if (Math.Abs(dTargetArea) < dpotineLen1)
                                        {
                                            break;
                                        }
                                    }
                                    if (Math.Abs(dTargetArea) <= dpotineLen1)
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        // If any leaf was above 1, only those leaves are stepped, in listCode
                        // order. Each pass moves each of them that is at or above the tolerance.
                        if (listCodeSurLus.Count > 0)
                        {
                            while (Math.Abs(dTargetArea) > dpotineLen1)
                            {
                                for (int j = 0; j < listCodeSurLus.Count; j++)
                                {
                                    strCode = listCodeSurLus[j];
                                    dTemp = Convert.ToDouble(DtDes.Rows[l][strCode]);
                                    if (dTemp >= dpotineLen1) //不能为0且无法被修改 而导致死循环
                                    {
                                        dTemp += dBfb;
                                        // A value that would go below zero is set to 0, while the
                                        // gap is still reduced by a full step.
                                        if (dTemp <= 0)
                                        {
                                            dTemp = 0;
                                        }
                                        CommApi.xcKeepPoint(ref dTemp,(Int16)shPoint);
                                        DtDes.Rows[l][strCode] = dTemp;
                                        dTargetArea -= dBfb;
                                        if (Math.Abs(dTargetArea) < dpotineLen1)
                                        {
                                            break;
                                        }
                                    }
                                }

                                if (Math.Abs(dTargetArea) < dpotineLen1)
                                {
                                    break;
                                }

                            }
                        }
                        else
                        {
                            // With no leaf above 1, all leaves at or above the tolerance are
                            // stepped. bChanged ends the loop when no leaf qualifies.
                            while (Math.Abs(dTargetArea) > dpotineLen1)
                            {
                                bool bChanged = false;
                                for (int j = 0; j < lCodeLen; j++)
                                {
                                    strCode = listCode[j];
                                    dTemp = Convert.ToDouble(DtDes.Rows[l][strCode]);
                                    if (dTemp >= dpotineLen1) //不能为0且无法被修改 而导致死循环
                                    {
                                        dTemp += dBfb;
                                        if (dTemp <= 0)
                                        {
                                            dTemp = 0;
                                        }
                                        CommApi.xcKeepPoint(ref dTemp, (Int16)shPoint);
                                        DtDes.Rows[l][strCode] = dTemp;
                                        dTargetArea -= dBfb;
                                        bChanged = true;
                                        if (Math.Abs(dTargetArea) < dpotineLen1)
                                        {
                                            break;
                                        }
                                    }
                                }

                                if (!bChanged || Math.Abs(dTargetArea) < dpotineLen1)
                                {
                                    break;
                                }
                            }
                        }

                        //修改值

                        for (int j = 0; j < lCodeLen; j++)
                        {
                            // Runs after the row is fitted. A four-character leaf such as BM01 has
                            // a three-character parent, so the while loop below does not run and
                            // the leaf adds to nothing.
                            strCode = listCode[j];
                            dTemp = Convert.ToDouble(DtDes.Rows[l][strCode]);
                            double dCodeTemp = 0.0;
                            // Each positive leaf value is added into every ancestor column,
                            // found by dropping one character at a time down to 4 characters. For
                            // BM0111 = 5, both BM011 and BM01 gain 5.
                            if (dTemp > 0)
                            {
                                strCode = strCode.Substring(0, (strCode.Length - 1));
                                while (strCode.Length >= 4)
                                {
                                    dCodeTemp = Convert.ToDouble(DtDes.Rows[l][strCode]);
                                    DtDes.Rows[l][strCode] = dCodeTemp + dTemp;
                                    strCode = strCode.Substring(0, (strCode.Length - 1));
                                }
                            }

                        }

                }
                }
                catch(Exception err)
            {
                    // Any exception, such as a missing column or a DBNull value, returns false.
                    // Rows already processed keep their changes in DtDes.
                    err.ToString();
                    return false;
                }

                return true;
        }

        public virtual bool BalanceEveryRowToDt(string strDesTbl, DataTable DtSour, DataTable DtDes, List<string> listCode, int shPoint)
        {
            // Performs the same fitting as BalanceEveryRowPM, but passes every new value through
            // CommApi.xcKeepPoint. It also has a fallback: when no leaf is at or above the
            // tolerance, the remaining gap is written into the BM02 column. DtSour is not
            // examined, and an empty DtDes returns true. Example: all leaves 0 and a 土地总面积 of 5.00
            // give a gap of 5.00; the first loop finds no positive leaf, and BM02 is set to 5.00.
            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;
            }
            string strCode = "";
            double dTemp = 0.0;
            double dTemp1 = 0.0;
            double dCodeArea = 0.0;
            double dTargetArea = 0.0;
            double dAreaSurplus = 0.0;
            double dpotineLen = Math.Round(Math.Pow(0.1, shPoint), shPoint);

            double dBfb = 0.0;//乱加或者乱减的变量

            double dpotineLen1 = Math.Round(Math.Pow(0.1, shPoint + 1), shPoint + 1);

            long lDesRows = 0;

            long lCodeLen = 0;

            List<string> listCodeSurLus = new List<string>();

            try
            {
                lCodeLen = listCode.Count;

                lDesRows = DtDes.Rows.Count;

                for (int i = 0; i < lDesRows; i++)
                {
                    dCodeArea = 0;
                    dAreaSurplus = 0;
                    listCodeSurLus.Clear();
                    for (int j = 0; j < lCodeLen; j++)
                    {
                        strCode = listCode[j];
                        dTemp = Convert.ToDouble(DtDes.Rows[i][strCode]);
                        dCodeArea += dTemp;
                        if (dTemp > 1)
                        {
                            listCodeSurLus.Add(strCode);
                        }
                        if (strCode.Substring(0, 4) == "BM12")
                        {
                            dAreaSurplus += dTemp;
                        }
                    }

                    // A positive gap raises leaves and a negative gap lowers them; the sign is
                    // chosen below.
                    dTargetArea = Convert.ToDouble(DtDes.Rows[i]["土地总面积"]) - dCodeArea;

                    if (dTargetArea >= 0.0)
                    {
                        dBfb = dpotineLen;
                    }
                    else
                    {
                        dBfb = 0 - dpotineLen;
                    }

                    // A negative gap larger than the leaf sum leaves the row untouched, roll-up
                    // included.
                    if (Math.Abs(dTargetArea) > dCodeArea)
                    {
                        if (dTargetArea < 0)//当分类面积>面积时
                        {
                            strCode = DtDes.Rows[i]["座落单位代码"].ToString();
                            continue;
                        }
                        else if (dTargetArea > 0)
                        {
                            int icount = 0;
                            // The loop makes at most ten passes, each adding one step to each
                            // positive leaf.
                            for (; dTargetArea > dpotineLen1; )//当面积<分类面积时  从二级地类中依次进行衰减
                            {

                                icount ++;
                                if (icount > 10)
                                {
                                    break;
                                }
                                for (int j = 0; j < lCodeLen; j++)
                                {
                                    strCode = listCode[j];
                                    dTemp = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                    if (dTemp > 0)
                                    {
                                        dTemp = Convert.ToDouble(DtDes.Rows[i][strCode]);

                                        
                                        dTemp += dBfb;
                                        CommApi.xcKeepPoint(ref dTemp, (Int16)shPoint);
                                        DtDes.Rows[i][strCode] = dTemp;
                                        dTargetArea -= dBfb;
                                    }
                                    if (Math.Abs(dTargetArea) < dpotineLen1)
                                    {
                                        break;
                                    }
                                }
                                if (Math.Abs(dTargetArea) < dpotineLen1)
                                {
                                    break;
                                }
                            }
                        }
                    }


                    // When at least one leaf was above 1 before any adjustment, only those leaves
                    // are stepped.
                    if (listCodeSurLus.Count > 0)
                    {
                        while (Math.Abs(dTargetArea) > dpotineLen1)
                        {
                            for (int j = 0; j < listCodeSurLus.Count; j++)
                            {
                                strCode = listCodeSurLus[j];
                                dTemp = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                // A leaf that has dropped below the tolerance is passed over in
                                // later passes.
                                if (dTemp >= dpotineLen1) //不能为0且无法被修改 而导致死循环
                                {
                                    dTemp += dBfb;
                                    if (dTemp <= 0)
                                    {
                                        dTemp = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dTemp, (Int16)shPoint);
                                    DtDes.Rows[i][strCode] = dTemp;
                                    dTargetArea -= dBfb;
                                    if (Math.Abs(dTargetArea) < dpotineLen1)
                                    {
                                        break;
                                    }
                                }
                            }

                            if (Math.Abs(dTargetArea) < dpotineLen1)
                            {
                                break;
                            }

                        }
                    }
                    else
                    {
                        // iCount counts the leaves that are below the tolerance in this pass.
                        while ((Math.Abs(dTargetArea) > dpotineLen1))
                        {
                            int iCount = 0;
                            for (int j = 0; j < lCodeLen; j++)
                            {
                                strCode = listCode[j];
                                dTemp = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                if (dTemp >= dpotineLen1) //不能为0且无法被修改 而导致死循环
                                {
                                    dTemp += dBfb;
                                    if (dTemp <= 0)
                                    {
                                        dTemp = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dTemp, (Int16)shPoint);
                                    DtDes.Rows[i][strCode] = dTemp;
                                    dTargetArea -= dBfb;
                                    if (Math.Abs(dTargetArea) < dpotineLen1)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    iCount++;
                                }
                            }

                            // When every leaf was below the tolerance, BM02 is overwritten with
                            // the remaining gap rather than increased, and the row moves on to the
                            // roll-up. The table must have a BM02 column.
                            if (iCount == lCodeLen)
                            {
                                DtDes.Rows[i]["BM02"] = dTargetArea; 
                                break;
                            }

                            if (Math.Abs(dTargetArea) < dpotineLen1)
                            {
                                break;
                            }
                           
                        }
                    }


                    // This is the roll-up used in BalanceEveryRowPM: each positive leaf is added
                    // into all of its prefixes of four or more characters.
                    for (int j = 0; j < lCodeLen; j++)
                    {
                        strCode = listCode[j];
                        dTemp = Convert.ToDouble(DtDes.Rows[i][strCode]);
                        if (dTemp > 0)
                        {
                            strCode = strCode.Substring(0, (strCode.Length - 1));
                            while (strCode.Length >= 4)
                            {
                                dTemp1 = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                dTemp1 += dTemp;
                                DtDes.Rows[i][strCode] = dTemp1;
                                strCode = strCode.Substring(0, (strCode.Length - 1));
                            }
                        }

                    }

                }

            }
            catch (Exception err)
            {
                // Exceptions return false, and DtDes keeps the changes made to earlier rows.
                err.ToString();
                return false;
            }

            return true;
        }

        public bool BalanceEveryRow(string strDesTbl, DataTable DtSour, ref DataTable DtDes, List<string> listCode, int shPoint)
        {
            // Uses the same algorithm as BalanceEveryRowToDt, with a cached DataRow per row and
            // DtDes taken by ref; the Oracle, SQL Server and Access pipelines call it. The BM02
            // fallback writes the remaining gap into that column when no leaf can take a step.
            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;
            }
                string strCode="";
                double dTemp = 0.0;
                double dTemp1 = 0.0;
                double dCodeArea = 0.0;
                double dTargetArea = 0.0;
                double dAreaSurplus = 0.0;
                double dpotineLen =Math.Round( Math.Pow(0.1, shPoint), shPoint);

                double dBfb = 0.0;//乱加或者乱减的变量

                double dpotineLen1 = Math.Round(Math.Pow(0.1, shPoint + 1), shPoint + 1);

                long lDesRows = 0;

                long lCodeLen = 0;

                List<string> listCodeSurLus = new List<string>();

                try
                {
                   lCodeLen=listCode.Count;
                    
                    lDesRows = DtDes.Rows.Count;

                for (int i = 0; i < lDesRows; i++)
                {
                    // dr refers to the row inside DtDes, so writes through it change the table
                    // directly.
                    DataRow dr = DtDes.Rows[i];

                    dCodeArea = 0;
                    dAreaSurplus = 0;
                    listCodeSurLus.Clear();
                    for (int j = 0; j < lCodeLen; j++)
                    {
                        strCode = listCode[j];
                        dTemp = Convert.ToDouble(dr[strCode]);
                        dCodeArea += dTemp;

                        if (dTemp > 1)
                        {
                            listCodeSurLus.Add(strCode);
                        }
                        if (strCode.Substring(0, 4) == "BM12")
                        {
                            dAreaSurplus += dTemp;
                        }
                    }
                    
                    dTargetArea = Convert.ToDouble(dr["土地总面积"]) - dCodeArea;

                    if (dTargetArea >= 0.0)
                    {
                        dBfb = dpotineLen;
                    }
                    else
                    {
                        dBfb = 0 - dpotineLen;
                    }

                    // Rows whose negative gap exceeds their leaf sum are skipped without a
                    // roll-up.
                    if (Math.Abs(dTargetArea) > dCodeArea)
                    {
                        if (dTargetArea < 0)//当分类面积>面积时
                        {
                            strCode = dr["座落单位代码"].ToString();
                            continue;
                        }
                        else if (dTargetArea > 0)
                        {
                            int iCount = 0;
                            for(;dTargetArea > dpotineLen1;)//当面积<分类面积时  从二级地类中依次进行衰减
                            {
                                
                                iCount ++;
                                if (iCount > 10)
                                {
                                    break;
                                }
                                // At most ten passes run here, each raising every positive leaf by
                                // one step.
                                for (int j = 0; j < lCodeLen; j++)
                                {
                                    
                                    strCode = listCode[j];
                                    dTemp = Convert.ToDouble(dr[strCode]);
                                    if (dTemp > 0)
                                    {
                                        dTemp = Convert.ToDouble(dr[strCode]);
                                        dTemp += dBfb;
                                        CommApi.xcKeepPoint(ref dTemp, (Int16)shPoint); 
                                        dr[strCode] = dTemp;
                                        dTargetArea -= dBfb;
                                    }
                                    if (Math.Abs(dTargetArea) < dpotineLen1)
                                    {
                                        break;
                                    }
                                }
                                if (Math.Abs(dTargetArea) < dpotineLen1)
                                {
                                    break;
                                }
                            }
                        }
                    }


                    if (listCodeSurLus.Count > 0)
                    {
                        while (Math.Abs(dTargetArea) > dpotineLen1)
                        {
                            for (int j = 0; j < listCodeSurLus.Count; j++)
                            {
                                strCode = listCodeSurLus[j];
                                dTemp = Convert.ToDouble(dr[strCode]);
                                // Preferred leaves below the tolerance are not stepped again.
                                if (dTemp >=dpotineLen1) //不能为0且无法被修改 而导致死循环
                                {
                                    dTemp += dBfb;
                                    if (dTemp <= 0)
                                    {
                                       dTemp = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dTemp, (Int16)shPoint);
                                    dr[strCode] = dTemp;
                                    dTargetArea -= dBfb;
                                    if (Math.Abs(dTargetArea) < dpotineLen1)
                                    {
                                        break;
                                    }
                                }
                            }

                            if (Math.Abs(dTargetArea) < dpotineLen1)
                            {
                                break;
                            }
                             
                         }                     
                    }
                    else
                    {
                            while((Math.Abs(dTargetArea) > dpotineLen1))
                            {
                                int iCount1 = 0;
                                for (int j = 0; j < lCodeLen; j++)
                                {
                                    strCode = listCode[j];
                                    dTemp = Convert.ToDouble(dr[strCode]);
                                    if (dTemp >= dpotineLen1) //不能为0且无法被修改 而导致死循环
                                    {
                                        dTemp += dBfb;
                                         if (dTemp <= 0)
                                         {
                                             dTemp = 0;
                                         }
                                         CommApi.xcKeepPoint(ref dTemp, (Int16)shPoint);
                                         dr[strCode] = dTemp;
                                         dTargetArea -= dBfb;
                                         if (Math.Abs(dTargetArea) < dpotineLen1)
                                         {
                                             break;
                                         }
                                     }
                                    else
                                    {
                                        iCount1++;
                                    }
                                }

                                // When all leaves are below the tolerance, BM02 takes the
                                // remaining gap, replacing its value.
                                if (iCount1 == lCodeLen)
                                {
                                    dr["BM02"]= dTargetArea;
                                    break;
                                }
                                
                                if (Math.Abs(dTargetArea) < dpotineLen1)
                                {
                                    break;
                                }
                                

                            }
                    }


                    // Roll-up into every prefix of four or more characters, as in the other
                    // variants.
                    for (int j = 0; j < lCodeLen; j++)
                    {
                        strCode = listCode[j];
                        dTemp = Convert.ToDouble(dr[strCode]);
                        if (dTemp > 0)
                        {
                            strCode = strCode.Substring(0, (strCode.Length - 1));
                            while (strCode.Length >= 4)
                            {
                                dTemp1 = Convert.ToDouble(dr[strCode]);
                                dTemp1 += dTemp;
                                dr[strCode] = dTemp1;
                                strCode = strCode.Substring(0, (strCode.Length - 1));
                            }
                        }

                    }

                }

                }
                catch (Exception err)
                {
                    // An exception returns false, and the rows before it are already changed.
                    err.ToString();
                    return false;
        }

        return true;
    }



        public bool BalanceEveryRowComm(string strDesTbl, DataTable DtSour, DataTable DtDes, List<string> listCode, int shPoint)
        {
            // Variant used by the common pipelines. listCode is first narrowed to the columns
            // DtDes actually has, so missing leaf columns are ignored rather than failing. There
            // is no BM02 fallback: the loops simply end when no leaf can move. The roll-up also
            // differs, as described below, and the start and end are logged.
            BaseServerDebug.yDebugStrTime("平差每行数据开始");
            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;
            }
            string strCode = "";
            double dTemp = 0.0;
            double dTemp1 = 0.0;
            double dCodeArea = 0.0;
            double dTargetArea = 0.0;
            double dpotineLen = Math.Round(Math.Pow(0.1, shPoint), shPoint);

            double dBfb = 0.0;//乱加或者乱减的变量

            double dpotineLen1 = Math.Round(Math.Pow(0.1, shPoint + 1), shPoint + 1);

            long lDesRows = 0;

            long lCodeLen = 0;

            List<string> listCodeSurLus = new List<string>();
            List<string> listTempCode = new List<string>();  
            foreach(string code in listCode)
            {
                if (DtDes.Columns.Contains(code))
                {
                    listTempCode.Add(code);
                }
            }

            // Only the parameter is reassigned, so the caller's list object is not modified.
            listCode = listTempCode;

            try
            {
                lCodeLen = listCode.Count;

                lDesRows = DtDes.Rows.Count;

                for (int i = 0; i < lDesRows; i++)
                {
                    dCodeArea = 0;
                    listCodeSurLus.Clear();
                    for (int j = 0; j < lCodeLen; j++)
                    {
                        strCode = listCode[j];
                        dTemp = Convert.ToDouble(DtDes.Rows[i][strCode]);
                        dCodeArea += dTemp;
                        if (dTemp > 1)
                        {
                            listCodeSurLus.Add(strCode);
                        }
                    }

                    dTargetArea = Convert.ToDouble(DtDes.Rows[i]["土地总面积"]) - dCodeArea;

                    if (dTargetArea >= 0.0)
                    {
                        dBfb = dpotineLen;
                    }
                    else
                    {
                        dBfb = 0 - dpotineLen;
                    }

                    // A negative gap larger than the leaf sum leaves the row unchanged.
                    if (Math.Abs(dTargetArea) > dCodeArea)
                    {
                        if (dTargetArea < 0)//当分类面积>面积时
                        {
                            strCode = DtDes.Rows[i]["座落单位代码"].ToString();
                            continue;
                        }
                        else if (dTargetArea > 0)
                        {
                            int icount = 0;
                            for (; dTargetArea > dpotineLen1; )//当面积<分类面积时  从二级地类中依次进行衰减
                            {

                                icount ++;
                                if (icount > 10)
                                {
                                    break;
                                }
                                // At most ten passes run, each adding one step to each positive
                                // leaf.
                                for (int j = 0; j < lCodeLen; j++)
                                {
                                    strCode = listCode[j];
                                    dTemp = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                    if (dTemp > 0)
                                    {
                                        dTemp = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                        dTemp += dBfb;
                                        CommApi.xcKeepPoint(ref dTemp, (Int16)shPoint);
                                        DtDes.Rows[i][strCode] = dTemp;
                                        dTargetArea -= dBfb;
                                    }
                                    if (Math.Abs(dTargetArea) < dpotineLen1)
                                    {
                                        break;
                                    }
                                }
                                if (Math.Abs(dTargetArea) < dpotineLen1)
                                {
                                    break;
                                }
                            }
                        }
                    }


                    if (listCodeSurLus.Count > 0)
                    {
                        while (Math.Abs(dTargetArea) > dpotineLen1)
                        {
                            for (int j = 0; j < listCodeSurLus.Count; j++)
                            {
                                strCode = listCodeSurLus[j];
                                dTemp = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                if (dTemp >= dpotineLen1) //不能为0且无法被修改 而导致死循环
                                {
                                    dTemp += dBfb;
                                    if (dTemp <= 0)
                                    {
                                        dTemp = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dTemp, (Int16)shPoint);
                                    DtDes.Rows[i][strCode] = dTemp;
                                    dTargetArea -= dBfb;
                                    if (Math.Abs(dTargetArea) < dpotineLen1)
                                    {
                                        break;
                                    }
                                }
                            }

                            if (Math.Abs(dTargetArea) < dpotineLen1)
                            {
                                break;
                            }

                        }
                    }
                    else
                    {
                        while ((Math.Abs(dTargetArea) > dpotineLen1))
                        {
                            int iCount = 0;
                            for (int j = 0; j < lCodeLen; j++)
                            {
                                strCode = listCode[j];
                                dTemp = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                if (dTemp >= dpotineLen1) //不能为0且无法被修改 而导致死循环
                                {
                                    dTemp += dBfb;
                                    if (dTemp <= 0)
                                    {
                                        dTemp = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dTemp, (Int16)shPoint);
                                    DtDes.Rows[i][strCode] = dTemp;
                                    dTargetArea -= dBfb;
                                    if (Math.Abs(dTargetArea) < dpotineLen1)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    iCount++;
                                }
                            }

                            // The loop also ends when every leaf was below the tolerance in this
                            // pass, leaving the gap as it is.
                            if (iCount == lCodeLen  || Math.Abs(dTargetArea) < dpotineLen1)
                            {
                                break;
                            }

                        }
                    }


                    // The roll-up adds only into parents of exactly four and three characters. A
                    // four-character leaf such as BM01 adds into BM0; a five-character leaf such
                    // as BM011 adds into BM01 and then BM0; a six-character leaf adds nothing,
                    // because its first parent has five characters. A BM0 column must therefore
                    // exist, and a missing parent column throws, so the method returns false.
                    for (int j = 0; j < lCodeLen; j++)
                    {
                        strCode = listCode[j];
                        dTemp = Convert.ToDouble(DtDes.Rows[i][strCode]);
                        if (dTemp > 0)
                        {
                            strCode = strCode.Substring(0, (strCode.Length - 1));
                            while (strCode.Length == 4)
                            {
                                dTemp1 = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                dTemp1 += dTemp;
                                DtDes.Rows[i][strCode] = dTemp1;
                                strCode = strCode.Substring(0, (strCode.Length - 1));
                            }
                            while (strCode.Length == 3)
                            {
                                dTemp1 = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                dTemp1 += dTemp;
                                DtDes.Rows[i][strCode] = dTemp1;
                                strCode = strCode.Substring(0, (strCode.Length - 1));
                            }
                        }

                    }
                }

            }
            catch (Exception err)
            {
                // Any exception returns false, and rows processed before it keep their changes.
                err.ToString();
                return false;

            }
            BaseServerDebug.yDebugStrTime("平差每行数据结束");
            return true;
        }

        public bool BalanceEveryRow1(string strDesTbl, DataTable DtSour, ref DataTable DtDes, List<string> listCode, int shPoint)
        {
            // Performs the same fitting as BalanceEveryRow, iterating by row index, with a
            // bChanged stop instead of the BM02 fallback. BalanceStatDataJbnt uses it for units
            // other than m². The roll-up goes into every prefix of four or more characters.
            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;
            }
            string strCode = "";
            double dTemp = 0.0;
            double dTemp1 = 0.0;
            double dCodeArea = 0.0;
            double dTargetArea = 0.0;
            double dAreaSurplus = 0.0;
            double dpotineLen = Math.Round(Math.Pow(0.1, shPoint), shPoint);

            double dBfb = 0.0;//乱加或者乱减的变量

            double dpotineLen1 = Math.Round(Math.Pow(0.1, shPoint + 1), shPoint + 1);

            long lDesRows = 0;

            long lCodeLen = 0;

            List<string> listCodeSurLus = new List<string>();
            int iCount = 0;
            try
            {
                lCodeLen = listCode.Count;

                lDesRows = DtDes.Rows.Count;

                for (iCount = 0; iCount < lDesRows; iCount++)
                {
                    dCodeArea = 0;
                    dAreaSurplus = 0;
                    listCodeSurLus.Clear();
                    for (int j = 0; j < lCodeLen; j++)
                    {
                        strCode = listCode[j];
                        dTemp = Convert.ToDouble(DtDes.Rows[iCount][strCode]);
                        dCodeArea += dTemp;

                        if (dTemp > 1)
                        {
                            listCodeSurLus.Add(strCode);
                        }
                        if (strCode.Substring(0, 4) == "BM12")
                        {
                            dAreaSurplus += dTemp;
                        }
                    }

                    dTargetArea = Convert.ToDouble(DtDes.Rows[iCount]["土地总面积"]) - dCodeArea;

                    if (dTargetArea >= 0.0)
                    {
                        dBfb = dpotineLen;
                    }
                    else
                    {
                        dBfb = 0 - dpotineLen;
                    }

                    // Rows with a negative gap larger than their leaf sum are skipped.
                    if (Math.Abs(dTargetArea) > dCodeArea)
                    {
                        if (dTargetArea < 0)//当分类面积>面积时
                        {
                            strCode = DtDes.Rows[iCount]["座落单位代码"].ToString();
                            continue;
                        }
                        else if (dTargetArea > 0)
                        {
                            int icount = 0;
                            for (; dTargetArea > dpotineLen1; )//当面积<分类面积时  从二级地类中依次进行衰减
                            {

                                icount++;
                                if (icount > 10)
                                {
                                    break;
                                }
                                // At most ten passes run, each adding one step per positive leaf.
                                for (int j = 0; j < lCodeLen; j++)
                                {
                                    strCode = listCode[j];
                                    dTemp = Convert.ToDouble(DtDes.Rows[iCount][strCode]);
                                    if (dTemp > 0)
                                    {
                                        dTemp = Convert.ToDouble(DtDes.Rows[iCount][strCode]);
                                        dTemp += dBfb;
                                        CommApi.xcKeepPoint(ref dTemp, (Int16)shPoint);
                                        DtDes.Rows[iCount][strCode] = dTemp;
                                        dTargetArea -= dBfb;
                                    }
                                    if (Math.Abs(dTargetArea) < dpotineLen1)
                                    {
                                        break;
                                    }
                                }
                                if (Math.Abs(dTargetArea) < dpotineLen1)
                                {
                                    break;
                                }
                            }
                        }
                    }


                    if (listCodeSurLus.Count > 0)
                    {
                        while (Math.Abs(dTargetArea) > dpotineLen1)
                        {
                            for (int j = 0; j < listCodeSurLus.Count; j++)
                            {
                                strCode = listCodeSurLus[j];
                                dTemp = Convert.ToDouble(DtDes.Rows[iCount][strCode]);
                                if (dTemp >= dpotineLen1) //不能为0且无法被修改 而导致死循环
                                {
                                    dTemp += dBfb;
                                    if (dTemp <= 0)
                                    {
                                        dTemp = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dTemp, (Int16)shPoint);
                                    DtDes.Rows[iCount][strCode] = dTemp;
                                    dTargetArea -= dBfb;
                                    if (Math.Abs(dTargetArea) < dpotineLen1)
                                    {
                                        break;
                                    }
                                }
                            }

                            if (Math.Abs(dTargetArea) < dpotineLen1)
                            {
                                break;
                            }

                        }
                    }
                    else
                    {
                        // bChanged ends the loop when no column could take a step.
                        while ((Math.Abs(dTargetArea) > dpotineLen1))
                        {
                            bool bChanged = false;
                            for (int j = 0; j < lCodeLen; j++)
                            {
                                strCode = listCode[j];
                                dTemp = Convert.ToDouble(DtDes.Rows[iCount][strCode]);
                                if (dTemp >= dpotineLen1) //不能为0且无法被修改 而导致死循环
                                {
                                    dTemp += dBfb;
                                    if (dTemp <= 0)
                                    {
                                        dTemp = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dTemp, (Int16)shPoint);
                                    DtDes.Rows[iCount][strCode] = dTemp;
                                    dTargetArea -= dBfb;
                                    bChanged = true;
                                    if (Math.Abs(dTargetArea) < dpotineLen1)
                                    {
                                        break;
                                    }
                                }
                            }

                            if (!bChanged || Math.Abs(dTargetArea) < dpotineLen1)
                            {
                                break;
                            }

                        }
                    }


                    // Positive leaves are added into every ancestor column, so those columns must
                    // start at zero.
                    for (int j = 0; j < lCodeLen; j++)
                    {
                        strCode = listCode[j];
                        dTemp = Convert.ToDouble(DtDes.Rows[iCount][strCode]);
                        if (dTemp > 0)
                        {
                            strCode = strCode.Substring(0, (strCode.Length - 1));
                            while (strCode.Length >= 4)
                            {
                                dTemp1 = Convert.ToDouble(DtDes.Rows[iCount][strCode]);
                                dTemp1 += dTemp;
                                DtDes.Rows[iCount][strCode] = dTemp1;
                                strCode = strCode.Substring(0, (strCode.Length - 1));
                            }
                        }

                    }

                }

            }
            catch (Exception err)
            {
                err.ToString();
                return false;
            }

            return true;
        }


        /// <summary>
        /// 基本调平统计 
        /// </summary>
        /// <param name="strSourTbl"></param>
        /// <param name="strDesTbl"></param>
        /// <param name="aeUnit"></param>
        /// <param name="ipoint"></param>
        /// <param name="strXzqdm"></param>
        /// <returns></returns>
        public bool BalanceBaseStatTblExSqliteComm(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {

            // SQLite-only pipeline over the rows whose 座落单位代码 starts with strXzqdm. It checks the
            // source, distributes the source total over the destination's 12-character prefixes
            // with BalanceByZLCode, and writes each prefix's gap into destination rows with the
            // database form of BalanceEveryZL. It then zeroes the upper code columns, fits every
            // row's leaves, and saves the changed rows through a command builder. Exceptions after
            // the zeroing are swallowed and the method returns true.
            if (string.IsNullOrEmpty(strSourTbl))
            {
                return false;

            }

            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;

            }

            List<string> listLowestDLFld = new List<string>();
            List<string> listUpperDLFld = new List<string>();

            string strSql = "";
            List<string> listZldwdmTemp = new List<string>();
            List<double> listArea = new List<double>();
            DataTable dtZldwdm = new DataTable();
            try
            {
                // count(*) always returns one row, so this check fails only when the query yields
                // no row at all, not when the count is zero. strXzqdm is escaped, but % and _
                // inside it still act as LIKE wildcards.
                strSql = string.Format("select count(*) as tt from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm));

                // The connection must be a SQLiteConnection.
                SQLiteDataAdapter adapter = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);

                adapter.Fill(dtZldwdm);

                if (dtZldwdm.Rows.Count <= 0)
                {
                    return false;
                }

            }

            catch (Exception err)
            {
                err.ToString();
                return false;
            }

            try
            {
           
                DataTable dtTemp = new DataTable();
                // The source total for the region is read as a single row and column, which is the
                // shape BalanceByZLCode expects.
                SQLiteDataAdapter data = new SQLiteDataAdapter(string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm)), m_statPara.DbConnectionDes as SQLiteConnection);
               
                data.Fill(dtTemp);

                DataTable dt = new DataTable();
                // Typed columns are added before the fill, so the result columns map onto them by
                // name with these types.
                dt.Columns.Add("座落单位代码", typeof(string));
                dt.Columns.Add("土地总面积", typeof(double));

                // Ordering by area descending makes BalanceByZLCode step the largest units first.
                strSql = string.Format("select substr(座落单位代码,1,12) as 座落单位代码 ,sum(土地总面积) AS 土地总面积  from {0} where 座落单位代码 like '{1}%' group by substr(座落单位代码,1,12) order by 土地总面积 desc", strDesTbl, SqlText(strXzqdm));

                SQLiteDataAdapter data1 = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                data1.Fill(dt);


                //按行政区面积 调整各行政区上的地类图斑面积（此操作会产生微小误差）
                //将下级行政区地类面积[DtDes] 平到上级行政区地类面积[DtSour]
                
                if (BalanceByZLCode(dtTemp, dt, aeUnit, ipoint, ref listZldwdmTemp, ref listArea) == 0)
                {
                    // BalanceByZLCode fills listZldwdmTemp and listArea with each prefix and its
                    // adjusted target, and BalanceEveryZL then consumes them.
                    return false;
                }

                //调平各行政区上的地类图斑面积
                if (BalanceEveryZL(strDesTbl, aeUnit, ipoint, ref listZldwdmTemp, ref listArea) == 0)
                {
                    // BalanceEveryZL issues one UPDATE per step on the destination table, so these
                    // changes are already in the database before the full tables are read below.
                    return false;
                }
            }
            catch (Exception err)
            {
                err.ToString();
                return false;
            }

            try
            {
                strSql = string.Format("select * from {0}", strSourTbl);
                DataTable dtSour = new DataTable();
                SQLiteDataAdapter data1 = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                // The full source table is only passed along; the row-fitting methods check no
                // more than that it has rows.
                data1.Fill(dtSour);

                strSql = string.Format("select * from {0}", strDesTbl);
                DataTable dtDes = new DataTable();
                SQLiteCommand select = new SQLiteCommand(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
           
                // The adapter is built from the select command, so the same command can be reused
                // for the refill and by the command builder.
                SQLiteDataAdapter data = new SQLiteDataAdapter(select);
              
                // This first read supplies the column names for GetLowestCodeComm.
                data.Fill(dtDes);


                // This returns false only when m_listAllCode is empty.
                if (!GetLowestCodeComm(ref listLowestDLFld, ref listUpperDLFld, dtDes))
                {
                    return false;
                }


                string strSet = "";
                string strBM = "";
                long lCount = 0;

                lCount = listUpperDLFld.Count;

                // Builds the SET list for the upper columns; for example, after the trailing comma
                // is removed it reads ' Set BM01=0.00,BM02=0.00'.
                strSet = string.Format(" Set ");
                for (int i = 0; i < lCount; i++)
                {
                    strBM = listUpperDLFld[i];

                    strBM += "="+"0.00"+",";

                    strSet += strBM;
                }

                
                strSet = strSet.Substring(0, strSet.Length - 1);
                strSql = "";
                strSql = string.Format("update {0}{1}", strDesTbl,strSet );
                // Without a WHERE clause, the upper columns are zeroed on every row of the table,
                // not only the region's rows, so the roll-up can rebuild them from the leaves. The
                // result of ExecuteSQL is not checked.
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);



                DataTable dtDes1 = new DataTable();
                // The table is read again so that dtDes1 sees the zeroed upper columns.
                data.Fill(dtDes1);

                // Square-metre output uses BalanceEveryRowPM; other units use BalanceEveryRowComm.
                if (aeUnit == AreaUnit.AREA_UNITM2)
                {
                    if (!BalanceEveryRowPM(strDesTbl, dtSour, ref dtDes1, listLowestDLFld, ipoint   ))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }
                else
                {
                    if (!BalanceEveryRowComm(strDesTbl, dtSour, dtDes1, listLowestDLFld, ipoint))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }

                // Changes are written back through a command builder on the original select. This
                // requires a primary key on the target table. A failure rolls back and returns
                // false.
                if (dtDes1.GetChanges() != null)
                {
                    SQLiteTransaction mytran = (m_statPara.DbConnectionDes as SQLiteConnection).BeginTransaction();
                    try
                    {
                        SQLiteDataAdapter sqliteAdapter = new SQLiteDataAdapter();
                        sqliteAdapter.SelectCommand = select;
                        SQLiteCommandBuilder commandBuilder = new SQLiteCommandBuilder(sqliteAdapter);

                        // Update sends one generated statement per modified row of dtDes1, so the
                        // target table needs a primary key.
                        sqliteAdapter.Update(dtDes1);

                        mytran.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The error is logged, the transaction is rolled back, and false is
                        // returned.
                        BaseServerDebug.yDebugStrTime(ex.Message);
                        mytran.Rollback();
                        return false;
                    }

                }

            }
            catch (Exception err)
            {
                // Exceptions in this stage are discarded, and the method still returns true.
                err.ToString();
            }

            return true;
        }

        public virtual bool BalanceStatTblExComm(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {


            // Database-independent pipeline that reads through CommApi.GetDataTable and builds the
            // 12-character prefix with SqlGenerator. Unlike the SQLite pipelines, it zeroes the
            // upper columns first, then runs the in-memory BalanceEveryZL and BalanceEveryRowComm
            // on the same dtDes. It writes back either through a SQLite command builder or by
            // deleting and reinserting all rows. Only empty names or an early false return false;
            // exceptions are swallowed and true is returned.
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl))
            {
                return false;
            }

            List<string> listLowestDLFld = new List<string>();
            List<string> listUpperDLFld = new List<string>();

            string strSql = "";
            List<string> listZldwdmTemp = new List<string>();
            List<double> listArea = new List<double>();
            try
            {
                strSql = string.Format("select count(*) as tt from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm));
                // A null result throws at .Rows, and the catch at the end of the method turns that
                // into a return of true.
                if (CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql).Rows.Count <= 0)
                {
                    return false;
                }

                strSql = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm));
                DataTable dtTemp = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);

                // The inner query groups by the prefix expression and the outer query renames the
                // aliases, so the ORDER BY refers to a plain column name.
                string strSubSql = this.SqlGenerator.GetFuncExpressionOfSubString("座落单位代码",12);              
                strSql = string.Format("select a as 座落单位代码 , b as 土地总面积 from (select {0} as a ,sum(土地总面积) AS b  from {1} where 座落单位代码 like '{2}%' group by {0}) order by b desc",strSubSql, strDesTbl, SqlText(strXzqdm));
                DataTable dt = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);


                //按行政区面积调整各行政区上的地类图斑面积（此操作会产生微小误差）
                //将下级行政区地类面积[DtDes] 平到上级行政区地类面积[DtSour]
                
                if (BalanceByZLCode(dtTemp, dt, aeUnit, ipoint, ref listZldwdmTemp, ref listArea) == 0)
                {
                    return false;
                }

                strSql = string.Format("select * from {0}", strSourTbl);
                DataTable dtSour = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql); 
                strSql = string.Format("select * from {0}", strDesTbl);
                DataTable dtDes = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);


                // When GetLowestCodeComm returns false, GetLowestCode is tried; it works from the
                // code list alone and sorts the leaf list.
                if (!GetLowestCodeComm(ref listLowestDLFld, ref listUpperDLFld, dtDes))
                {
                    if(!GetLowestCode(ref listLowestDLFld, ref listUpperDLFld))
                    {
                        return false;
                    }

                }


                string strSet = "";
                string strBM = "";
                long lCount = 0;

                lCount = listUpperDLFld.Count;

                strSet = string.Format(" Set ");
                for (int i = 0; i < lCount; i++)
                {
                    strBM = listUpperDLFld[i];

                    strBM += "=" + "0.00" + ",";

                    strSet += strBM;
                }


                strSet = strSet.Substring(0, strSet.Length - 1);
                strSql = string.Format("update {0}{1}", strDesTbl, strSet);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);

                 strSql = string.Format("select * from {0}", strDesTbl);
                 // The table is read after the zeroing, so the in-memory fitting starts from zero
                 // upper columns.
                 dtDes = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);

                // The in-memory BalanceEveryZL adjusts 土地总面积 in dtDes for each unit prefix before
                // each row's leaves are fitted to it. Nothing is written to the database until the
                // end.
                if (BalanceEveryZL(strDesTbl, aeUnit, ipoint, listZldwdmTemp, listArea, ref dtDes) == 0)
                {
                    return false;
                }
                    if (!BalanceEveryRowComm(strDesTbl, dtSour, dtDes, listLowestDLFld, ipoint))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }

                if (dtDes.GetChanges() != null)
                {
                    // On SQLite, only the changed rows are saved, through a command builder inside
                    // a transaction, and a failure rolls back without returning false. Other
                    // databases have every row deleted and dtDes inserted again through
                    // CommApi.InsertIntoDb.
                    if (m_statPara.StatDbType == StatDbType.DB_TYPE_SQLITE)
                    {
                        SQLiteTransaction mytran = (m_statPara.DbConnectionDes as SQLiteConnection).BeginTransaction();
                        try
                        {
                            SQLiteDataAdapter sqliteAdapter = new SQLiteDataAdapter();
                            strSql = string.Format("select * from {0}", strDesTbl);
                            SQLiteCommand select = new SQLiteCommand(strSql, m_statPara.DbConnectionDes as SQLiteConnection);

                            sqliteAdapter.SelectCommand = select;
                            SQLiteCommandBuilder commandBuilder = new SQLiteCommandBuilder(sqliteAdapter);

                            // The builder derives its UPDATE from the select over the whole table,
                            // so it needs a primary key there.
                            sqliteAdapter.Update(dtDes);

                            mytran.Commit();
                        }
                        catch (Exception)
                        {
                            mytran.Rollback();

                        }
                    }
                    else
                    {
                        // This delete runs outside any transaction.
                        strSql = string.Format("delete from {0}", strDesTbl);
                        CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
                        CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dtDes, strDesTbl);
                    }

                }


            }
            catch (Exception err)
            {
                // Exceptions end here, and the method still returns true.
                err.ToString();
            }

            return true;
        }


        /// <summary>
        /// 基本调平统计 
        /// </summary>
        /// <param name="strSourTbl"></param>
        /// <param name="strDesTbl"></param>
        /// <param name="aeUnit"></param>
        /// <param name="ipointPM"></param>
        /// <param name="ipoint"></param>
        /// <param name="strXzqdm"></param>
        /// <returns></returns>
        public virtual bool BalanceBaseStatTblExSqlite(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipointPM,int ipoint, string strXzqdm)
        {
          
            // Pipeline whose adapters are chosen by the runtime type of DbConnectionDes: SQLite,
            // Oracle or SQL Server. For any other type the adapter stays null, the fill throws,
            // and the catch returns false. It uses the database form of BalanceEveryZL,
            // GetLowestCode for the column split, BalanceEveryRowPM or BalanceEveryRowToDt for the
            // rows, and a provider command builder inside a transaction for the save.
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl)||string.IsNullOrEmpty(strXzqdm))
            {
                return false;
            }

            List<string> listLowestDLFld = new List<string>();
            List<string> listUpperDLFld = new List<string>();

            string strSql = "";
            string strSql1 = "";
            List<string> listZldwdmTemp = new List<string>();
            List<double> listArea = new List<double>();
            DataTable dtZldwdm = new DataTable();
            try
            {
                strSql = string.Format("select count(*) as tt from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm));

                DbDataAdapter adapter = null;
                if (m_statPara.DbConnectionDes is SQLiteConnection)
                {
                    adapter = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                }
                else if (m_statPara.DbConnectionDes is OracleConnection)
                {
                    adapter = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);
                }
                else if (m_statPara.DbConnectionDes is SqlConnection)
                {
                    adapter = new SqlDataAdapter(strSql, m_statPara.DbConnectionDes as SqlConnection);
                }

                // A null adapter throws here and is caught below as false.
                adapter.Fill(dtZldwdm);

                if (dtZldwdm.Rows.Count <= 0)
                {
                    return false;
                }

            }

            catch (Exception err)
            {
                err.ToString();
                return false;
            }

            try
            {
                DataTable dtTemp = new DataTable();
                strSql1 = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm));
                DbDataAdapter data = null;
                if (m_statPara.DbConnectionDes is SQLiteConnection)
                {
                    data = new SQLiteDataAdapter(strSql1, m_statPara.DbConnectionDes as SQLiteConnection);
                }
                else if (m_statPara.DbConnectionDes is OracleConnection)
                {
                    data = new OracleDataAdapter(strSql1, m_statPara.DbConnectionDes as OracleConnection);
                }
                else if (m_statPara.DbConnectionDes is SqlConnection)
                {
                    data = new SqlDataAdapter(strSql1, m_statPara.DbConnectionDes as SqlConnection);
                }

                // The same provider selection is repeated for each query in this method.
                data.Fill(dtTemp);

                DataTable dt = new DataTable();
                dt.Columns.Add("座落单位代码", typeof(string));
                dt.Columns.Add("土地总面积", typeof(double));

                strSql = string.Format("select substr(座落单位代码,1,12) as 座落单位代码 ,sum(土地总面积) AS 土地总面积  from {0} where 座落单位代码 like '{1}%' group by substr(座落单位代码,1,12) order by 土地总面积 desc", strDesTbl, SqlText(strXzqdm));

                DbDataAdapter data1 = null;
                if (m_statPara.DbConnectionDes is SQLiteConnection)
                {
                    data1 = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                }
                else if (m_statPara.DbConnectionDes is OracleConnection)
                {
                    data1 = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);
                }
                else if (m_statPara.DbConnectionDes is SqlConnection)
                {
                    data1 = new SqlDataAdapter(strSql, m_statPara.DbConnectionDes as SqlConnection);
                }
                data1.Fill(dt);


                //按行政区面积 调整各行政区上的地类图斑面积（此操作会产生微小误差）
                //将下级行政区地类面积[DtDes] 平到上级行政区地类面积[DtSour]

                if (BalanceByZLCode(dtTemp, dt, aeUnit, ipoint, ref listZldwdmTemp, ref listArea) == 0)
                {
                    return false;
                }

                //调平各行政区上的地类图斑面积
                if (BalanceEveryZL(strDesTbl, aeUnit, ipoint, ref listZldwdmTemp, ref listArea) == 0)
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                err.ToString();
                return false;
            }

           

            // The split comes from the full code list; a failure returns false before the zeroing
            // UPDATE runs.
            if (!GetLowestCode(ref listLowestDLFld, ref listUpperDLFld))
            {
                return false;
            }
            string strSet = "";
            string strBM = "";
            long lCount = 0;

            lCount = listUpperDLFld.Count;

            strSet = string.Format(" Set ");
            for (int i = 0; i < lCount; i++)
            {
                strBM = listUpperDLFld[i];

                strBM += "=" + "0.00" + ",";

                strSet += strBM;
            }


            strSet = strSet.Substring(0, strSet.Length - 1);


            try
            {
                strSql = "";
                strSql = string.Format("update {0}{1}", strDesTbl, strSet);
                // The upper columns are zeroed on every row; failures from here on are caught by
                // the final catch.
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);

                strSql1 = "";
                strSql1 = string.Format("select * from {0}", strSourTbl);
                DataTable dtSour = new DataTable();
                DbDataAdapter data1 = null;
                if (m_statPara.DbConnectionDes is SQLiteConnection)
                {
                    data1 = new SQLiteDataAdapter(strSql1, m_statPara.DbConnectionDes as SQLiteConnection);
                }
                else if (m_statPara.DbConnectionDes is OracleConnection)
                {
                    data1 = new OracleDataAdapter(strSql1, m_statPara.DbConnectionDes as OracleConnection);
                }
                else if (m_statPara.DbConnectionDes is SqlConnection)
                {
                    data1 = new SqlDataAdapter(strSql1, m_statPara.DbConnectionDes as SqlConnection);
                }
                data1.Fill(dtSour);

                strSql = "";
                strSql = string.Format("select * from {0}", strDesTbl);
                DataTable dtDes = new DataTable();
                // The select command is kept so the command builder below can derive its
                // statements from it.
                DbCommand select = null;
                DbDataAdapter data = null;
                if (m_statPara.DbConnectionDes is SQLiteConnection)
                {
                    select = new SQLiteCommand(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                    data = new SQLiteDataAdapter(select as SQLiteCommand);
                }
                else if (m_statPara.DbConnectionDes is OracleConnection)
                {
                    select = new OracleCommand(strSql, m_statPara.DbConnectionDes as OracleConnection);
                    data = new OracleDataAdapter(select as OracleCommand);
                }
                else if (m_statPara.DbConnectionDes is SqlConnection)
                {
                    select = new SqlCommand(strSql, m_statPara.DbConnectionDes as SqlConnection);
                    data = new SqlDataAdapter(select as SqlCommand);
                }

                // This read sees the zeroed upper columns and the balanced 土地总面积 values.
                data.Fill(dtDes);

                if (aeUnit == AreaUnit.AREA_UNITM2)
                {
                    if (!BalanceEveryRowPM(strDesTbl, dtSour, ref dtDes, listLowestDLFld, ipoint))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }
                else
                {
                    // Non-m² units use BalanceEveryRowToDt, which falls back to writing the
                    // remaining gap into BM02.
                    if (!BalanceEveryRowToDt(strDesTbl, dtSour, dtDes, listLowestDLFld, ipoint))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }

                if (dtDes.GetChanges() != null)
                {
                    // Each provider gets its own transaction and command builder. On failure the
                    // error is logged and the transaction rolled back, and the method still
                    // returns true.
                    if (m_statPara.DbConnectionDes is SQLiteConnection)
                    {
                        SQLiteTransaction mytran = (m_statPara.DbConnectionDes as SQLiteConnection).BeginTransaction();
                        try
                        {
                            SQLiteDataAdapter sqliteAdapter = new SQLiteDataAdapter();
                            sqliteAdapter.SelectCommand = select as SQLiteCommand;
                            SQLiteCommandBuilder commandBuilder = new SQLiteCommandBuilder(sqliteAdapter);

                            sqliteAdapter.Update(dtDes);

                            mytran.Commit();
                        }
                        catch (Exception ex)
                        {
                            BaseServerDebug.yDebugStrTime(ex.Message);
                            mytran.Rollback();

                        }
                    }
                    else if (m_statPara.DbConnectionDes is OracleConnection)
                    {
                        OracleTransaction mytran = (m_statPara.DbConnectionDes as OracleConnection).BeginTransaction();
                        try
                        {
                            OracleDataAdapter oracleAdapter = new OracleDataAdapter();
                            oracleAdapter.SelectCommand = select as OracleCommand;
                            OracleCommandBuilder commandBuilder = new OracleCommandBuilder(oracleAdapter);

                            oracleAdapter.Update(dtDes);

                            mytran.Commit();
                        }
                        catch (Exception ex)
                        {
                            BaseServerDebug.yDebugStrTime(ex.Message);
                            mytran.Rollback();
                        }
                    }
                    else if (m_statPara.DbConnectionDes is SqlConnection)
                    {
                        SqlTransaction mytran = (m_statPara.DbConnectionDes as SqlConnection).BeginTransaction();
                        try
                        {
                            SqlDataAdapter sqlAdapter = new SqlDataAdapter();
                            sqlAdapter.SelectCommand = select as SqlCommand;
                            SqlCommandBuilder commandBuilder = new SqlCommandBuilder(sqlAdapter);

                            sqlAdapter.Update(dtDes);

                            mytran.Commit();
                        }
                        catch (Exception ex)
                        {
                            BaseServerDebug.yDebugStrTime(ex.Message);
                            mytran.Rollback();
                        }
                    }

                }


            }
            catch (Exception err)
            {
                // Exceptions in this stage are discarded, and true is returned.
                err.ToString();
            }

            return true;
        }


        /// <summary>
        /// 基本调平统计 按照面积统一调整量调平
        /// </summary>
        /// <param name="strSourTbl"></param>
        /// <param name="strDesTbl"></param>
        /// <param name="aeUnit"></param>
        /// <param name="ipoint"></param>
        /// <param name="strXzqdm"></param>
        /// <param name="dSumAreaGivenLD"></param>
        /// <param name="dSumAreaGivenHD"></param>
        /// <returns></returns>
        public virtual bool BalanceBaseStatTblExSqlite(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm, double dSumAreaGivenLD, double dSumAreaGivenHD)
        {

            // SQLite pipeline that passes dSumAreaGivenLD to BalanceByZLCode as the controlling
            // total, in square metres, when it is positive; otherwise the source sum is used. The
            // remaining steps match the other SQLite overload: database BalanceEveryZL,
            // GetLowestCode, zeroing, BalanceEveryRowPM or BalanceEveryRowToDt, and a
            // command-builder save.
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl) || string.IsNullOrEmpty(strXzqdm))
            {
                return false;
            }

            List<string> listLowestDLFld = new List<string>();
            List<string> listUpperDLFld = new List<string>();

            string strSql = "";
            List<string> listZldwdmTemp = new List<string>();
            List<double> listArea = new List<double>();
            DataTable dtZldwdm = new DataTable();
            try
            {
                strSql = string.Format("select count(*) as tt from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm));

                SQLiteDataAdapter adapter = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);

                adapter.Fill(dtZldwdm);

                if (dtZldwdm.Rows.Count <= 0)
                {
                    return false;
                }

            }

            catch (Exception err)
            {
                err.ToString();
                return false;
            }

            try
            {
                DataTable dtTemp = new DataTable();
                SQLiteDataAdapter data = new SQLiteDataAdapter(string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm)), m_statPara.DbConnectionDes as SQLiteConnection);

                data.Fill(dtTemp);

                DataTable dt = new DataTable();
                dt.Columns.Add("座落单位代码", typeof(string));
                dt.Columns.Add("土地总面积", typeof(double));


                strSql = string.Format("select substr(座落单位代码,1,12) as 座落单位代码 ,sum(土地总面积) AS 土地总面积  from {0} where 座落单位代码 like '{1}%' group by substr(座落单位代码,1,12) order by 土地总面积 desc", strDesTbl, SqlText(strXzqdm));

                SQLiteDataAdapter data1 = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                // Units are grouped by their first 12 characters, largest first, for
                // BalanceByZLCode.
                data1.Fill(dt);


                //按行政区面积 调整各行政区上的地类图斑面积（此操作会产生微小误差）
                //将下级行政区地类面积[DtDes] 平到上级行政区地类面积[DtSour]

                if (BalanceByZLCode(dtTemp, dt, aeUnit, ipoint, ref listZldwdmTemp, ref listArea, dSumAreaGivenLD) == 0)
                {
                    return false;
                }

                //调平各行政区上的地类图斑面积
                if (BalanceEveryZL(strDesTbl, aeUnit, ipoint, ref listZldwdmTemp, ref listArea) == 0)
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                err.ToString();
                return false;
            }

            if (!GetLowestCode(ref listLowestDLFld, ref listUpperDLFld))
            {
                return false;
            }
            string strSet = "";
            string strBM = "";
            long lCount = 0;

            lCount = listUpperDLFld.Count;

            strSet = string.Format(" Set ");
            for (int i = 0; i < lCount; i++)
            {
                strBM = listUpperDLFld[i];

                strBM += "=" + "0.00" + ",";

                strSet += strBM;
            }


            strSet = strSet.Substring(0, strSet.Length - 1);

            try
            {
                strSql = "";
                strSql = string.Format("update {0}{1}", strDesTbl, strSet);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);

                
                string strSourSql = string.Format("select * from {0}", strSourTbl);
                DataTable dtSour = new DataTable();
                SQLiteDataAdapter data1 = new SQLiteDataAdapter(strSourSql, m_statPara.DbConnectionDes as SQLiteConnection);
                // The source table is read whole and only handed to the row fitters.
                data1.Fill(dtSour);

                strSql = "";
                strSql = string.Format("select * from {0}", strDesTbl);
                DataTable dtDes = new DataTable();
                SQLiteCommand select = new SQLiteCommand(strSql, m_statPara.DbConnectionDes as SQLiteConnection);

                SQLiteDataAdapter data = new SQLiteDataAdapter(select);

                data.Fill(dtDes);

                // Square metres use BalanceEveryRowPM; other units use BalanceEveryRowToDt with
                // its BM02 fallback.
                if (aeUnit == AreaUnit.AREA_UNITM2)
                {
                    if (!BalanceEveryRowPM(strDesTbl, dtSour, ref dtDes, listLowestDLFld, ipoint))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }
                else
                {
                    if (!BalanceEveryRowToDt(strDesTbl, dtSour, dtDes, listLowestDLFld, ipoint))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }

                if (dtDes.GetChanges() != null)
                {
                    // A failure inside the transaction is logged and rolled back, and the method
                    // still returns true.
                    SQLiteTransaction mytran = (m_statPara.DbConnectionDes as SQLiteConnection).BeginTransaction();
                    try
                    {
                        SQLiteDataAdapter sqliteAdapter = new SQLiteDataAdapter();
                        sqliteAdapter.SelectCommand = select;
                        SQLiteCommandBuilder commandBuilder = new SQLiteCommandBuilder(sqliteAdapter);

                        sqliteAdapter.Update(dtDes);

                        mytran.Commit();
                    }
                    catch (Exception ex)
                    {
                        BaseServerDebug.yDebugStrTime(ex.Message);
                        mytran.Rollback();

                    }

                }


            }
            catch (Exception err)
            {
                err.ToString();
            }

            return true;
        }


        public virtual bool BalanceBaseStatTblExSql(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm, double dSumAreaGivenLD, double dSumAreaGivenHD)
        {
           

            // Returns true without reading or changing anything; being virtual, it can be
            // overridden.
            return true;
        }

        public virtual bool BalanceBaseStatTblExOracle(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm, double dSumAreaGivenLD, double dSumAreaGivenHD)
        {

            // Returns true without reading or changing anything; being virtual, it can be
            // overridden.
            return true;
        }

        public short BalanceEveryZL(string strTableName, AreaUnit  aeUnit,  int shPointLen, List<string> listZlCode, List<double> ListArea, ref DataTable dtt)
        {
            // In-memory form. For each unit prefix in listZlCode, paired with its target in
            // ListArea at the same index, it sums 土地总面积 over the dtt rows whose 座落单位代码 starts with
            // the prefix, then steps those rows toward the target. dtt is changed in place through
            // the DataRow references Select returns. It returns 0 only for an empty table name and
            // 1 otherwise, exceptions included, which are logged.
            if (string.IsNullOrEmpty(strTableName))
            {
                return 0;
            }
            long lSourRows = 0;
            double dTemp = 0.00;
            double dZoneSumArea = 0.00;
            double dSgArea = 0.00;      //单条密级图斑的面积
            double dSumArea = 0.00;     //某个行政区域的面积

            // The step is 10^-shPointLen and the stopping tolerance is a tenth of it.
            double dpotineLen = Math.Round(Math.Pow(0.1, shPointLen), shPointLen);

            double dpotineLen1 = Math.Round(Math.Pow(0.1, shPointLen+1), shPointLen + 1);

            string strZldwCode = "";
            long lrows = 0;
            try
            {            
                lSourRows = listZlCode.Count;

                for (int i = 0; i < lSourRows; i++)
                {
                    strZldwCode = listZlCode[i];
                    dSumArea = ListArea[i];

                    // The prefix goes into a DataTable.Select filter without escaping, so a quote
                    // in it makes the expression invalid and ends up in the catch.
                    DataRow[] drSour = dtt.Select(string.Format("座落单位代码 like '{0}%'", strZldwCode), "土地总面积 desc");


                    dZoneSumArea = 0.00;

                    lrows = drSour.Length;

                    for(int j=0;j<lrows;j++)
                    {
                        dSgArea=Convert.ToDouble(drSour[j]["土地总面积"]);

                        dZoneSumArea += dSgArea;
                    }


                    dTemp = dSumArea - dZoneSumArea;
                    // The gap is passed through CommApi.xcKeepPoint with shPointLen before the
                    // sign is chosen. Example: a target of 120.50 and rows summing to 120.47 give
                    // +0.03, which is three steps of 0.01.
                    CommApi.xcKeepPoint(ref dTemp, (Int16)shPointLen);

                    double dBfb = 0.0;
                    if (dTemp >= 0)            //调整后地物总面积大于调整后某个地物总面家
                    {
                        dBfb = dpotineLen;
                        
                    }
                    else
                    {
                        dBfb = 0 - dpotineLen;
                        
                    }

                    // Rows above 1 are preferred; only when none exists are all rows of the prefix
                    // used.
                    drSour = dtt.Select(string.Format("座落单位代码 like '{0}%' and 土地总面积 >1", strZldwCode), "土地总面积 desc");

                    if (drSour == null || drSour.Length < 1)
                    {
                        drSour = dtt.Select(string.Format("座落单位代码 like '{0}%' ", strZldwCode), "土地总面积 desc");
                    }
                    //先修改大于0 的

                    lrows = drSour.Length;
                    // Spreads the gap over the unit's rows in DataTable dtt, largest first. Rows
                    // above 1 are preferred, and all matching rows are used only if none is above
                    // 1. The loop stops once a pass finds no selected row above
                    // dpotineLen1.
                    while (Math.Abs(dTemp) > dpotineLen1)
                    {
                        bool bChanged = false;
                        for (int j = 0; j < lrows; j++)
                        {
                            dSgArea = Convert.ToDouble(drSour[j]["土地总面积"]);
                            if (dSgArea > dpotineLen1)
                            {
                                dSgArea += dBfb;
                                CommApi.xcKeepPoint(ref dSgArea,(Int16)shPointLen);
                                drSour[j]["土地总面积"] = dSgArea;
                                dTemp -=dBfb;
                                bChanged = true;
                                if (Math.Abs(dTemp) < dpotineLen1)
                                {
                                    break;
                                }
                            }
                        }
                        // No row above the tolerance was found, so the prefix keeps its remaining
                        // gap.
                        if (!bChanged)
                        {
                            break;
                        }
                    }
                }


            }
            catch (Exception err)
            {
                BaseServerDebug.yDebugStrTime(err.ToString());
            }
            return 1;
        }


        /// <summary>
        /// 基本调平统计 
        /// </summary>
        /// <param name="strSourTbl"></param>
        /// <param name="strDesTbl"></param>
        /// <param name="aeUnit"></param>
        /// <param name="ipoint"></param>
        /// <param name="strXzqdm"></param>
        /// <returns></returns>
        public virtual bool BalanceBaseStatTblExOracle(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {

            // Oracle pipeline with the same stages as the SQLite one, using OracleDataAdapter, the
            // database BalanceEveryZL, GetLowestCode, and BalanceEveryRowPM or BalanceEveryRow. It
            // ends by deleting and reinserting the whole destination table.
            if (string.IsNullOrEmpty(strSourTbl))
            {
                return false;

            }

            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;

            }
            List<string> listLowestDLFld = new List<string>();
            List<string> listUpperDLFld = new List<string>();

            string strSql = "";
            List<string> listZldwdmTemp = new List<string>();
            List<double> listArea = new List<double>();
            DataTable dtZldwdm = new DataTable();
            try
            {
                strSql = string.Format("select count(*) as tt from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm));

                // DbConnectionDes must be an OracleConnection for this cast.
                OracleDataAdapter adapter = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);

                adapter.Fill(dtZldwdm);

                if (dtZldwdm.Rows.Count <= 0)
                {
                    return false;
                }

            }

            catch (Exception err)
            {
                err.ToString();
                return false;
            }

            try
            {

                DataTable dtTemp = new DataTable();

                OracleDataAdapter data = new OracleDataAdapter(string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm)), m_statPara.DbConnectionDes as OracleConnection);

                data.Fill(dtTemp);

                DataTable dt = new DataTable();
                dt.Columns.Add("座落单位代码", typeof(string));
                dt.Columns.Add("土地总面积", typeof(double));

                strSql = string.Format("select substr(座落单位代码,1,12) as 座落单位代码 ,sum(土地总面积) AS 土地总面积  from {0} where 座落单位代码 like '{1}%' group by substr(座落单位代码,1,12) order by 土地总面积 desc", strDesTbl, SqlText(strXzqdm));

                OracleDataAdapter data1 = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);

                // The result maps onto the typed 座落单位代码 and 土地总面积 columns; -1 below means no given
                // total.
                data1.Fill(dt);


                //按行政区面积调整各行政区上的地类图斑面积（此操作会产生微小误差）
                //将下级行政区地类面积[DtDes] 平到上级行政区地类面积[DtSour]

                if (BalanceByZLCode(dtTemp, dt, aeUnit, ipoint, ref listZldwdmTemp, ref listArea,-1) == 0)
                {
                    return false;
                }

                //调平各行政区上的地类图斑面积
                if (BalanceEveryZL(strDesTbl, aeUnit, ipoint, ref listZldwdmTemp, ref listArea) == 0)
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                err.ToString();
                return false;
            }

            if (!GetLowestCode(ref listLowestDLFld, ref listUpperDLFld))
            {
                return false;
            }
            string strSet = "";
            string strBM = "";
            long lCount = 0;

            lCount = listUpperDLFld.Count;

            strSet = string.Format(" Set ");
            for (int i = 0; i < lCount; i++)
            {
                strBM = listUpperDLFld[i];

                strBM += "=" + "0.00" + ",";

                strSet += strBM;
            }


            strSet = strSet.Substring(0, strSet.Length - 1);

            try
            {
                strSql = "";
                strSql = string.Format("update {0}{1}", strDesTbl, strSet);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);

                string strSourSql = string.Format("select * from {0}", strSourTbl);
                DataTable dtSour = new DataTable();
                OracleDataAdapter data1 = new OracleDataAdapter(strSourSql, m_statPara.DbConnectionDes as OracleConnection);


                data1.Fill(dtSour);

                strSql = "";
                strSql = string.Format("select * from {0}", strDesTbl);
                DataTable dtDes = new DataTable();

                OracleDataAdapter data = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);

                data.Fill(dtDes);


                // Square metres use BalanceEveryRowPM; other units use BalanceEveryRow with its
                // BM02 fallback.
                if (aeUnit == AreaUnit.AREA_UNITM2)
                {
                    if (!BalanceEveryRowPM(strDesTbl, dtSour, ref dtDes, listLowestDLFld, ipoint))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }
                else
                {
                    if (!BalanceEveryRow(strDesTbl, dtSour, ref dtDes, listLowestDLFld, ipoint))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }

                // Every destination row is deleted and dtDes inserted again, outside any
                // transaction. An exception is swallowed by the catch below, and true is still
                // returned.
                strSql = string.Format("delete from {0}",  strDesTbl);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dtDes, strDesTbl);


            }
            catch (Exception err)
            {
                err.ToString();
            }

            return true;
        }


         /// <summary>
        /// 平差至地类图斑层面
        /// </summary>
        /// <param name="strTableName"></param>
        /// <param name="aeUnit"></param>
        /// <param name="shPointLen"></param>
        /// <param name="listZlCode"></param>
        /// <param name="ListArea"></param>
        /// <returns></returns>
        public virtual short BalanceEveryZL(string strTableName, AreaUnit aeUnit, int shPointLen, ref List<string> listZlCode, ref List<double> ListArea)
        {

            // Database form used by the pipelines. For each unit prefix it reads the prefix's rows
            // ordered by area, computes the gap to the target in ListArea, and moves one step at a
            // time on single rows, writing each step at once with UpdaeDataRow. A gap of 0.50 at
            // step 0.01 therefore issues 50 UPDATE statements. It returns 0 only for an empty
            // table name, otherwise 1, and an exception stops the remaining prefixes.
            if (string.IsNullOrEmpty(strTableName))
            {
                return 0;
            }

            long lSourRows = 0;

            string strSql = "";
            double dTemp = 0.00;
            double dZoneSumArea = 0.00;
            double dSgArea = 0.00;      //单条密级图斑的面积
            double dSumArea = 0.00;     //某个行政区域的面积

            double dpotineLen = Math.Round(Math.Pow(0.1, shPointLen), shPointLen);

            double dpotineLen1 = Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);
            string strZldwCode = "";
            long lrowCount = 0;
            try
            {

                lSourRows = listZlCode.Count;

                for (int i = 0; i < lSourRows; i++)
                {
                    DataTable dt = new DataTable();
                    strZldwCode = listZlCode[i];
                    dSumArea = ListArea[i];

                    strSql = string.Format("select 座落单位代码,土地总面积 from {0} where 座落单位代码 like '{1}%' order by 土地总面积 desc", strTableName, SqlText(strZldwCode));

                    // A null result throws at dt.Rows and ends processing through the catch.
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);


                    dZoneSumArea = 0.00;

                    lrowCount = dt.Rows.Count;
                    for (int j = 0; j < lrowCount; j++)
                    {
                        // Column 1 is 土地总面积, per the select list.
                        dSgArea = Convert.ToDouble(dt.Rows[j][1]);

                        dZoneSumArea += dSgArea;
                    }




                    dTemp = dSumArea - dZoneSumArea;


                    CommApi.xcKeepPoint(ref dTemp, (Int16)shPointLen);
                    double dBfb = 0.0;
                    if (dTemp >= 0)            //调整后地物总面积大于调整后某个地物总面家
                    {
                        dBfb = dpotineLen;

                    }
                    else
                    {
                        dBfb = 0 - dpotineLen;

                    }

                    // Step rows are chosen in order of preference: rows above 1, else rows above
                    // 0, else all rows of the prefix, largest first. This query also returns the
                    // six columns UpdaeDataRow matches on.
                    strSql = string.Format("select 座落单位代码,土地总面积,权属单位代码,权属性质,耕地类型,耕地坡度级 from {0} where 座落单位代码 like '{1}%' and 土地总面积 >1 order by 土地总面积 desc", strTableName, SqlText(strZldwCode));
                    DataTable dt1 = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                    if (dt1 != null && dt1.Rows.Count < 1)
                    {
                        strSql = string.Format("select 座落单位代码,土地总面积,权属单位代码,权属性质,耕地类型,耕地坡度级 from {0} where 座落单位代码 like '{1}%'  and 土地总面积 >0 order by 土地总面积 desc", strTableName, SqlText(strZldwCode));
                        dt1 = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                    }

                    if (dt1 != null && dt1.Rows.Count < 1)
                    {
                        strSql = string.Format("select 座落单位代码,土地总面积,权属单位代码,权属性质,耕地类型,耕地坡度级 from {0} where 座落单位代码 like '{1}%'  order by 土地总面积 desc", strTableName, SqlText(strZldwCode));
                        dt1 = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                    }

                    lrowCount = dt1.Rows.Count;
                    //先修改大于0 的
                    // The loop stops once a pass finds no row above dpotineLen1.
                    while (Math.Abs(dTemp) > dpotineLen1)
                    {
                        bool bChanged = false;
                        for (int j = 0; j < lrowCount; j++)
                        {
                            dSgArea = Convert.ToDouble(dt1.Rows[j][1]);
                            if (dSgArea > dpotineLen1)
                            {
                                dSgArea += dBfb;
                                CommApi.xcKeepPoint(ref dSgArea, (Int16)shPointLen);
                                // UpdaeDataRow matches the table row by the old area still held in
                                // dt1, so this call must come before the cell is overwritten on
                                // the next line.
                                UpdaeDataRow(strTableName, dt1.Rows[j], "土地总面积", dSgArea.ToString());
                                dt1.Rows[j][1] = dSgArea;
                                dTemp -= dBfb;
                                bChanged = true;
                                if (Math.Abs(dTemp) < dpotineLen1)
                                {
                                    break;
                                }
                            }
                        }

                        if (!bChanged || Math.Abs(dTemp) < dpotineLen1)
                        {
                            break;
                        }

                    }



                }

            }
            catch (Exception err)
            {
                err.ToString();
            }
            // The result is 1 even after a caught exception.
            return 1;
        }

        /// <summary>
        /// 基本调平统计 
        /// </summary>
        /// <param name="strSourTbl"></param>
        /// <param name="strDesTbl"></param>
        /// <param name="aeUnit"></param>
        /// <param name="ipoint"></param>
        /// <param name="strXzqdm"></param>
        /// <returns></returns>
        public virtual bool BalanceBaseStatTblExSql(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {

            // SQL Server pipeline with the same stages as BalanceBaseStatTblExOracle. It uses
            // substring and SqlDataAdapter, then BalanceEveryRowPM or BalanceEveryRow, and finally
            // deletes and reinserts the destination table.
            if (string.IsNullOrEmpty(strSourTbl))
            {
                return false;

            }

            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;

            }
            List<string> listLowestDLFld = new List<string>();
            List<string> listUpperDLFld = new List<string>();

            string strSql = "";
            List<string> listZldwdmTemp = new List<string>();
            List<double> listArea = new List<double>();
            DataTable dtZldwdm = new DataTable();
            try
            {
                strSql = string.Format("select count(*) as tt from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm));

                // DbConnectionDes must be a SqlConnection here.
                SqlDataAdapter adapter = new SqlDataAdapter(strSql, m_statPara.DbConnectionDes as SqlConnection);

                adapter.Fill(dtZldwdm);

                if (dtZldwdm.Rows.Count <= 0)
                {
                    return false;
                }

            }

            catch (Exception err)
            {
                err.ToString();
                return false;
            }

            try
            {

                DataTable dtTemp = new DataTable();

                SqlDataAdapter data = new SqlDataAdapter(string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm)), m_statPara.DbConnectionDes as SqlConnection);

                data.Fill(dtTemp);

                DataTable dt = new DataTable();
                dt.Columns.Add("座落单位代码", typeof(string));
                dt.Columns.Add("土地总面积", typeof(double));

                // string.Format leaves % alone, so the pattern ends in %%, which LIKE treats the
                // same as a single %.
                strSql = string.Format("select substring(座落单位代码,1,12) as 座落单位代码 ,sum(土地总面积) AS 土地总面积  from {0} where 座落单位代码 like '{1}%%' group by substring(座落单位代码,1,12) order by 土地总面积 desc", strDesTbl, SqlText(strXzqdm));

                SqlDataAdapter data1 = new SqlDataAdapter(strSql, m_statPara.DbConnectionDes as SqlConnection);

                data1.Fill(dt);


                //按行政区面积调整各行政区上的地类图斑面积（此操作会产生微小误差）
                //将下级行政区地类面积[DtDes] 平到上级行政区地类面积[DtSour]

                if (BalanceByZLCode(dtTemp, dt, aeUnit, ipoint, ref listZldwdmTemp, ref listArea, -1) == 0)
                {
                    return false;
                }

                //调平各行政区上的地类图斑面积
                if (BalanceEveryZL(strDesTbl, aeUnit, ipoint, ref listZldwdmTemp, ref listArea) == 0)
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                err.ToString();
                return false;
            }

            if (!GetLowestCode(ref listLowestDLFld, ref listUpperDLFld))
            {
                return false;
            }
            string strSet = "";
            string strBM = "";
            long lCount = 0;

            lCount = listUpperDLFld.Count;

            strSet = string.Format(" Set ");
            for (int i = 0; i < lCount; i++)
            {
                strBM = listUpperDLFld[i];

                strBM += "=" + "0.00" + ",";

                strSet += strBM;
            }


            strSet = strSet.Substring(0, strSet.Length - 1);

            try
            {
                strSql = "";
                strSql = string.Format("update {0}{1}", strDesTbl, strSet);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);

                string strSourSql = string.Format("select * from {0}", strSourTbl);
                DataTable dtSour = new DataTable();
                SqlDataAdapter data1 = new SqlDataAdapter(strSourSql, m_statPara.DbConnectionDes as SqlConnection);

                data1.Fill(dtSour);

                strSql = "";
                strSql = string.Format("select * from {0}", strDesTbl);
                DataTable dtDes = new DataTable();

                SqlDataAdapter data = new SqlDataAdapter(strSql, m_statPara.DbConnectionDes as SqlConnection);

                data.Fill(dtDes);


                // Square metres use BalanceEveryRowPM; other units use BalanceEveryRow.
                if (aeUnit == AreaUnit.AREA_UNITM2)
                {
                    if (!BalanceEveryRowPM(strDesTbl, dtSour, ref dtDes, listLowestDLFld, ipoint))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }
                else
                {
                    if (!BalanceEveryRow(strDesTbl, dtSour, ref dtDes, listLowestDLFld, ipoint))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }

                strSql = string.Format("delete from {0}", strDesTbl);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dtDes, strDesTbl);

            }
            catch (Exception err)
            {
                err.ToString();
            }

            return true;
        }

        /// <summary>
        /// 基本调平统计 
        /// </summary>
        /// <param name="strSourTbl"></param>
        /// <param name="strDesTbl"></param>
        /// <param name="aeUnit"></param>
        /// <param name="ipoint"></param>
        /// <param name="strXzqdm"></param>
        /// <returns></returns>
        public bool BalanceBaseStatTblExAccess(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {

            // Access pipeline with the same stages, using mid for the 12-character prefix and
            // OleDbDataAdapter, so an OleDbConnection is required.
            if (string.IsNullOrEmpty(strSourTbl))
            {
                return false;

            }

            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;

            }

            List<string> listLowestDLFld = new List<string>();
            List<string> listUpperDLFld = new List<string>();

            string strSql = "";
            List<string> listZldwdmTemp = new List<string>();
            List<double> listArea = new List<double>();
            DataTable dtZldwdm = new DataTable();
            try
            {
                strSql = string.Format("select count(*) as tt from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm));

                OleDbDataAdapter adapter = new OleDbDataAdapter(strSql, m_statPara.DbConnectionDes as OleDbConnection);

                adapter.Fill(dtZldwdm);

                if (dtZldwdm.Rows.Count <= 0)
                {
                    return false;
                }

            }

            catch (Exception err)
            {
                err.ToString();
                return false;
            }

            try
            {

                DataTable dtTemp = new DataTable();

                OleDbDataAdapter data = new OleDbDataAdapter(string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'", strSourTbl, SqlText(strXzqdm)), m_statPara.DbConnectionDes as OleDbConnection);

                data.Fill(dtTemp);

                DataTable dt = new DataTable();

                // dt is filled without predefined columns, so its two columns come from the
                // aliases in this query.
                strSql = string.Format("select a as 座落单位代码, b as 土地总面积 from (select mid(座落单位代码,1,12) as a ,sum(土地总面积) as b  from {0} where 座落单位代码 like '{1}%%' group by mid(座落单位代码,1,12)) order by b desc", strDesTbl, SqlText(strXzqdm));

                OleDbDataAdapter data1 = new OleDbDataAdapter(strSql, m_statPara.DbConnectionDes as OleDbConnection);

                data1.Fill(dt);


                //按行政区面积调整各行政区上的地类图斑面积（此操作会产生微小误差）
                //将下级行政区地类面积[DtDes] 平到上级行政区地类面积[DtSour]
                
                if (BalanceByZLCode(dtTemp, dt, aeUnit, ipoint, ref listZldwdmTemp, ref listArea, -1) == 0)
                {
                    return false;
                }

                //调平各行政区上的地类图斑面积
                if (BalanceEveryZL(strDesTbl, aeUnit, ipoint, ref listZldwdmTemp, ref listArea) == 0)
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                BaseServerDebug.yDebugStrTime(err.ToString());
                return false;
            }

            if (!GetLowestCode(ref listLowestDLFld, ref listUpperDLFld))
            {
                return false;
            }
            string strSet = "";
            string strBM = "";
            long lCount = 0;

            lCount = listUpperDLFld.Count;

            strSet = string.Format(" Set ");
            for (int i = 0; i < lCount; i++)
            {
                strBM = listUpperDLFld[i];

                strBM += "=" + "0.00" + ",";

                strSet += strBM;
            }


            strSet = strSet.Substring(0, strSet.Length - 1);

            try
            {
                strSql = "";
                strSql = string.Format("update {0}{1}", strDesTbl, strSet);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);


                string strSourSql = string.Format("select * from {0}", strSourTbl);
                DataTable dtSour = new DataTable();
                OleDbDataAdapter data1 = new OleDbDataAdapter(strSourSql, m_statPara.DbConnectionDes as OleDbConnection);


                data1.Fill(dtSour);

                strSql = "";
                strSql = string.Format("select * from {0}", strDesTbl);
                DataTable dtDes = new DataTable();

                OleDbDataAdapter data = new OleDbDataAdapter(strSql, m_statPara.DbConnectionDes as OleDbConnection);

                data.Fill(dtDes);


                // Square metres use BalanceEveryRowPM; other units use BalanceEveryRow.
                if (aeUnit == AreaUnit.AREA_UNITM2)
                {
                    if (!BalanceEveryRowPM(strDesTbl, dtSour, ref dtDes, listLowestDLFld, ipoint))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }
                else
                {
                    if (!BalanceEveryRow(strDesTbl, dtSour, ref dtDes, listLowestDLFld, ipoint))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }

                // This log line reads the first three column names, so dtDes must have at least
                // three columns; otherwise the exception is caught and the write-back is skipped.
                BaseServerDebug.yDebugStrTime("2  " + strDesTbl + dtDes.Columns[0].ColumnName + dtDes.Columns[1].ColumnName + dtDes.Columns[2].ColumnName);

                strSql = string.Format("delete from {0}", strDesTbl);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dtDes, strDesTbl);

            }
            catch (Exception err)
            {
                err.ToString();
            }

            return true;
        }

        /// <summary>
        /// 基本农田调平
        /// </summary>
        /// <param name="strDesTblName"></param>
        /// <param name="strSouTblName"></param>
        /// <param name="aeUnit"></param>
        /// <param name="ipoint"></param>
        /// <param name="strXzqdm"></param>
        /// <returns></returns>
        public bool  BalanceStatDataJbnt(string strDesTblName,string strSouTblName,AreaUnit aeUnit,int ipoint, string strXzqdm )
        {
            // Farmland variant. It zeroes the upper columns of the destination, then computes the
            // gap between the converted source total and the destination's 土地总面积 sum for the
            // region. It steps the region's destination rows in memory, fits each row's leaves,
            // and replaces the whole destination table with the region's rows. Invalid arguments
            // or a negative ipoint return false.
            if (string.IsNullOrEmpty(strDesTblName) || string.IsNullOrEmpty(strSouTblName) || string.IsNullOrEmpty(strXzqdm) || ipoint < 0)
            {
                return false;
            }

            string strSql = "";
            string strSql1 = "";
            string strSet = "";
            string strBM = "";
            

            double dSumAreaGuest = 0.00;
            double dSumAreaGiven = 0.00;
            double dSumAreaNow = 0.00;
            double dSumAreaDiff = 0.00;
            double dSumDispatchArea = 0.00;   //在耕地区域上分配的值

            double dpotineLen = Math.Round(Math.Pow(0.1, ipoint), ipoint);

            double dBfb = 0.0;//乱加或者乱减的变量

            double dpotineLen1 = Math.Round(Math.Pow(0.1, ipoint + 1), ipoint + 1);
          
            long lCount = 0;

            List<string> listLowestDLFld = new List<string>();
            List<string> listUpperDLFld = new List<string>();
            // A failure here is only logged, and the method continues with whatever the lists
            // hold.
            if (!GetLowestCode(ref listLowestDLFld, ref listUpperDLFld))
            {
                BaseServerDebug.yDebugStrTime("基本农田调平：取最低级别的地类代码失败!");
            }

            lCount = listUpperDLFld.Count;
            strSet = string.Format(" Set ");
            for (int i = 0; i < lCount; i++)
            {
                strBM = listUpperDLFld[i];

                strBM += "=" + "0.00" + ",";

                strSet += strBM;
            }


            strSet = strSet.Substring(0, strSet.Length - 1);



            try
            {
                strSql = "";
                // The zeroing covers every row of the table, while the rows read below are limited
                // to the region.
                strSql = string.Format("update {0}{1}", strDesTblName, strSet);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null); 
                strSql = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'", strSouTblName, SqlText(strXzqdm));
                strSql1 = string.Format("select * from {0} where 座落单位代码 like '{1}%' order by 土地总面积 desc", strDesTblName, SqlText(strXzqdm));

                DataTable dtTemp = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                DataTable dt = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql1);
                if (dtTemp == null)
                {
                    BaseServerDebug.yDebugStrTime("取基本农田基础表面积失败!");
                    return false;
                }

                lCount = dtTemp.Rows.Count;
                dSumAreaGuest = Convert.ToDouble(dtTemp.Rows[0][0]);

                // Units other than these three leave dSumAreaNow at 0.
                if (aeUnit == AreaUnit.AREA_UNITM2)
                {
                    dSumAreaNow = dSumAreaGuest;
                }
                if (aeUnit == AreaUnit.AREA_UNITMU)
                {
                    dSumAreaNow = dSumAreaGuest * 3 / 2000;

                }
                if (aeUnit == AreaUnit.AREA_UNITGQ)
                {
                    dSumAreaNow = dSumAreaGuest / 10000;

                }
                CommApi.xcKeepPoint(ref dSumAreaNow, (Int16)ipoint);


                if (dt == null)
                {
                    BaseServerDebug.yDebugStrTime("取基本农田调平表面积失败!");
                    return false;
                }

                lCount = dt.Rows.Count;
                dSumAreaGiven = 0;
                for (int i = 0; i < lCount; i++)
                {
                    dSumAreaGiven += Convert.ToDouble(dt.Rows[i]["土地总面积"]);
                }


                // Destination values are summed as stored, with no unit conversion.
                dSumAreaDiff = dSumAreaNow - dSumAreaGiven;

                if (dSumAreaDiff >= 0)            //调整后地物总面积大于调整后某个地物总面家
                {
                    dBfb = dpotineLen;

                }
                else
                {
                    dBfb = 0 - dpotineLen;

                }

                // The gap may be at most 1000 tolerances. For ipoint 2 the tolerance is 0.001, so
                // a gap above 1.0 is rejected.
                if (Math.Abs(dSumAreaDiff)/dpotineLen1 >1000)
                {
                    BaseServerDebug.yDebugStrTime("基本农田保护图斑：数据可能不正确，导致无法调平!");
                    return false;
                }

                // The farmland total is moved one step at a time on rows above dpotineLen1,
                // largest rows first, because of the query's ordering. The loop stops once a pass
                // finds no such row.
                while (Math.Abs(dSumAreaDiff) > dpotineLen1)
                {
                    bool bChanged = false;
                    for (int i = 0; i < lCount; i++)
                    {
                        dSumDispatchArea = Convert.ToDouble(dt.Rows[i]["土地总面积"]);
                        if (dSumDispatchArea > dpotineLen1)
                        {
                            dSumDispatchArea += dBfb;
                            // Changes stay in dt only until the table is refilled below.
                            dt.Rows[i]["土地总面积"] = dSumDispatchArea;
                            dSumAreaDiff -= dBfb;
                            bChanged = true;

                            if (Math.Abs(dSumAreaDiff)< dpotineLen1)
                            {
                                break;
                            }


                        }
                    }

                    if (!bChanged || Math.Abs(dSumAreaDiff) < dpotineLen1)
                    {
                        break;
                    }
                }

                // dtTemp now holds the whole source table. It is passed to the row fitters, which
                // only check that it has rows or ignore it.
                strSql = string.Format("select * from {0}", strSouTblName);
                dtTemp = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);


                if (aeUnit == AreaUnit.AREA_UNITM2)
                {
                    if (!BalanceEveryRowPM(strDesTblName, dtTemp, ref dt, listLowestDLFld,ipoint   ))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }
                else
                {
                    if (!BalanceEveryRow1(strDesTblName, dtTemp, ref dt, listLowestDLFld, ipoint ))            //部调平局部修改 调整调平到乡镇级数据表的各地类上
                    {
                        return false;
                    }
                }

                // The table is emptied completely and refilled from dt, which holds only the
                // region's rows, so rows of other regions are removed.
                strSql = string.Format("delete from {0}", strDesTblName);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strDesTblName);

            }
            catch (Exception err)
            {
                // Any exception is logged with its full text and reported as false.
                BaseServerDebug.yDebugStrTime("基本农田调平出错：" + err.ToString());
                return false;
            }

            return true;
        }

 /// <summary>
        /// 坡田调整统计
        /// </summary>
        /// <param name="strPMTbl">坡耕地图层</param>
        /// <param name="strTblGQorMU"></param>
        /// <param name="dMinArea">最小图斑面积</param>
        /// <param name="shPoint"></param>
        /// <param name="strXZCode">行政编码</param>
        /// <param name="nAreaUnit">面积单位</param>
        /// <returns></returns>
        public bool BalanceKTZ(string strPMTbl, string strTblGQorMU, double dMinArea, Int16 shPoint, string strXZCode, AreaUnit nAreaUnit)
        {
            // Works on two tables: strPMTbl supplies the controlling XZQZMJ total in square
            // metres, and strTblGQorMU holds rows in hectares or mu. It converts the listed
            // columns of strTblGQorMU, steps the region's XZQZMJ by dMinArea toward the converted
            // total, fits ten KB-related columns of each row to its XZQZMJ, and recomputes BMHJKB.
            // It then inserts aggregated rows for 9- and 6-character XZQDM prefixes. For units
            // other than hectares and mu, no conversion or adjustment happens, but the aggregate
            // rows are still inserted unless the early return fires.
            if (string.IsNullOrEmpty(strPMTbl))
            {
                return false;
            }
            string strSql = string.Empty;
            string strSql1 = string.Empty;
            string strSql2 = string.Empty;
            string strCodeTemp = string.Empty;
            double dArea = 0.00;
            double dCodeArea = 0.00;
            double dBfb = 0.0;//乱加或者乱减的变量

            double dSumArea = 0.00;
            double dSumArea1 = 0.00;
            double dFldArea = 0.00;
            // Only element 4 of lCount is used, as a column count.
            long[] lCount = new long[10];

            List<string> listSql = new List<string>();
            string strKey = string.Empty;

            double dTBArea = 0.00;

            long rowCount = 0;
            long lk4ColCount = 0;
            long lCodeCol = 0;
            #region 初始化

            List<string> listColKBLD = new List<string>();
           
                listColKBLD.Add("BM021");
                listColKBLD.Add("BM022");
                listColKBLD.Add("BM023");
                listColKBLD.Add("BM031");
                listColKBLD.Add("BM033");
                listColKBLD.Add("BM042");
                listColKBLD.Add("BM114");
                listColKBLD.Add("BM021KB");
                listColKBLD.Add("BM022KB");
                listColKBLD.Add("BM023KB");
                listColKBLD.Add("BMHJKB");
                listColKBLD.Add("XZQZMJ");
                

            // This is half a step: for shPoint 2 it is 0.005, and rows whose columns miss XZQZMJ
            // by less are left alone.
            double dpotine = Math.Pow(0.1, shPoint + 1) * 5;
            if (nAreaUnit == AreaUnit.AREA_UNITGQ)
            {
                // ConvertAreaUnitEx from CBaseStat builds the conversion statements; entries
                // without = are skipped below.
                listSql = ConvertAreaUnitEx(strTblGQorMU,listColKBLD, nAreaUnit, shPoint, m_statPara.StatDbType);
            }
            if (nAreaUnit == AreaUnit.AREA_UNITMU)
            {
                listSql = ConvertAreaUnitEx(strTblGQorMU, listColKBLD, nAreaUnit, shPoint, m_statPara.StatDbType);
            }

            int iCount = 0;

             iCount = listSql.Count;
             for (int i = 0; i < iCount; i++)
             {
                 string strSQL = listSql[i];
                 if (strSQL.Contains("="))
                 {
                     // Each statement runs on a connection from CommApi.Open(StrConnectionDes)
                     // rather than on DbConnectionDes.
                     CommApi.ExecuteSQL(CommApi.Open(m_statPara.StrConnectionDes), strSQL, null);
                 }
              }


            #endregion

            #region 统计各行政区图斑总面积和行政区域总面积
            try
            {
                strSql = string.Format("select sum(XZQZMJ) as XZQZMJ1 from {0} where XZQDM like '{1}%'", strPMTbl, SqlText(strXZCode));
                DataTable dt1 = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                // A region with no XZQZMJ total returns true, but the unit conversion above has
                // already been applied.
                if (dt1 == null || dt1.Rows.Count < 1 || dt1.Rows[0][0] == null || string.IsNullOrEmpty(dt1.Rows[0][0].ToString()))
                {
                    
                    /*空白行政区域，好比是部调平地类图斑和面积统计表中新增的数据面积不为0 非行政底数得整改图斑的空白行政区域*/
                    return true;
                }

                strSql1 = string.Format("select sum(XZQZMJ) as XZQZMJ1 from {0} where XZQDM like '{1}%'", strTblGQorMU, SqlText(strXZCode));
                DataTable dt2 = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql1);

                if (nAreaUnit == AreaUnit.AREA_UNITGQ)
                {
                    // The source total is converted from m², while the target total is taken as
                    // already in the output unit.
                    dSumArea = double.Parse(dt1.Rows[0][0].ToString()) / 10000;
                }
                else if (nAreaUnit == AreaUnit.AREA_UNITMU)
                {
                    dSumArea = double.Parse(dt1.Rows[0][0].ToString()) * 3 / 2000;
                }
                dSumArea1 = double.Parse(dt2.Rows[0][0].ToString());
            }
            catch (Exception err)
            {
                BaseServerDebug.yDebugStrTime(err.Message);
                return false;
            }

            CommApi.xcKeepPoint(ref dSumArea, shPoint);
            CommApi.xcKeepPoint(ref dSumArea1, shPoint);

            // A positive gap means the target rows must grow.
            dTBArea = dSumArea - dSumArea1;

            // Gaps below 0.001, tiny positive ones included, are stepped downward. The step is
            // dMinArea, not 10^-shPoint.
            if (dTBArea < 0.001)
            {
                dBfb = 0 - dMinArea;

            }
            else
            {
                dBfb = dMinArea;
            }

            #endregion

            #region 图斑上调整
            if (nAreaUnit == AreaUnit.AREA_UNITGQ || nAreaUnit == AreaUnit.AREA_UNITMU)
            {
                if (Math.Abs(dTBArea) >= 0.001)
                {
                    try
                    {
                        strSql2 = string.Format("select XZQDM,XZQZMJ from {0} where XZQDM like '{1}%' order by XZQZMJ desc", strTblGQorMU, SqlText(strXZCode));

                        DataTable dt2 = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql2);
                        rowCount = dt2.Rows.Count;

                        for (int i = 0; i < rowCount; i++)
                        {
                            dArea = Convert.ToDouble(dt2.Rows[i]["XZQZMJ"]);
                            strKey = dt2.Rows[i]["XZQDM"].ToString();
                            // Each row gets at most one step in this single pass, largest first.
                            // The gap is reduced before the 0.04 check, so a row that would fall
                            // below 0.04 ends the pass with that step counted but not written.
                            // Example: with dMinArea 0.01 and a gap of 0.03, rows 5.00, 3.00 and
                            // 2.00 become 5.01, 3.01 and 2.01.
                            dArea += dBfb;
                            dTBArea -= dBfb;
                            if (dArea < 0.0400)
                            {
                                break;
                            }
                            CommApi.xcKeepPoint(ref dArea, shPoint);
                            dt2.Rows[i]["XZQZMJ"] = dArea;
                            // CommApi.UpdaeDataRowEx writes the changed row back, keyed by the
                            // XZQDM value in strKey.
                            CommApi.UpdaeDataRowEx(m_statPara.DbConnectionDes, strTblGQorMU, dt2.Rows[i], "XZQDM", strKey);
                            if (Math.Abs(dTBArea) < 0.001)
                            {
                                break;
                            }

                        }
                    }
                    catch (Exception err)
                    {
                        err.ToString();
                    }
                }

                try
                {
                    // These are the same columns as listColKBLD, without BMHJKB and XZQZMJ.
                    List<string> ListColKBLD = new List<string>();
                    ListColKBLD.Add("BM021");
                    ListColKBLD.Add("BM022");
                    ListColKBLD.Add("BM023");
                    ListColKBLD.Add("BM031");
                    ListColKBLD.Add("BM033");
                    ListColKBLD.Add("BM042");
                    ListColKBLD.Add("BM114");
                    ListColKBLD.Add("BM021KB");
                    ListColKBLD.Add("BM022KB");
                    ListColKBLD.Add("BM023KB");

                    strSql = String.Format("select *  from {0} where XZQDM like '{1}%'", strTblGQorMU, SqlText(strXZCode));

                    DataTable dt3 = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                    rowCount = dt3.Rows.Count;
                    for (int i = 0; i < rowCount; i++)
                    {

                        dFldArea = Convert.ToDouble(dt3.Rows[i]["XZQZMJ"]);
                        strKey = dt3.Rows[i]["XZQDM"].ToString();

                        dCodeArea = 0;
                        lCodeCol = ListColKBLD.Count;
                        for (int j = 0; j < lCodeCol; j++)
                        {
                            strCodeTemp = ListColKBLD[j];
                            dCodeArea += Convert.ToDouble(dt3.Rows[i][strCodeTemp]);
                        }

                        dTBArea = dFldArea - dCodeArea;

                        // Only rows that are off by at least half a step are adjusted.
                        if (Math.Abs(dTBArea) >= dpotine)
                        {
                            if (dTBArea < 0.001)
                            {
                                dBfb = 0 - dMinArea;

                            }
                            else
                            {
                                dBfb = dMinArea;
                            }

                            // Columns are walked from BM023KB back to BM021. At index 0, j is
                            // reset to the count and then decremented to the last index, so the
                            // walk wraps around until the gap is under 0.01. The wrap stops when
                            // lk4ColCount, the number of skipped columns counted across all rows
                            // and passes, is exactly 7 at that point.
                            for (int j = ListColKBLD.Count - 1; j >= 0; j--)
                            {
                                strCodeTemp = ListColKBLD[j];
                                dArea = Convert.ToDouble(dt3.Rows[i][strCodeTemp]);
                                // Columns under 0.001, or columns that would fall below 0.01 after
                                // the step, are skipped and counted.
                                if (dArea < 0.001)
                                {
                                    lk4ColCount++;
                                    continue;

                                }
                                dArea += dBfb;
                                if (dArea < 0.01)
                                {
                                    lk4ColCount++;
                                    continue;
                                }

                                CommApi.xcKeepPoint(ref dArea, shPoint);
                                dt3.Rows[i][strCodeTemp] = dArea;
                                dTBArea -= dBfb;
                                // The stopping threshold is a fixed 0.01, not tied to shPoint.
                                if (Math.Abs(dTBArea) < 0.01)
                                {
                                    break;
                                }

                                if (j == 0)
                                {
                                    if (lk4ColCount == 7)
                                    {
                                        break;
                                    }

                                    j = ListColKBLD.Count;
                                }

                            }


                            // The row is written back whether or not its gap was fully closed.
                            CommApi.UpdaeDataRowEx(m_statPara.DbConnectionDes, strTblGQorMU, dt3.Rows[i], "XZQDM", strKey);
                        }
                    }
                }
                catch (Exception err)
                {
                    BaseServerDebug.yDebugStrTime(err.Message);
                }

                // BMHJKB is recomputed for every row of the table as the sum of the three KB
                // columns.
                strSql = string.Format("update {0} set BMHJKB = BM021KB + BM022KB + BM023KB ", strTblGQorMU);

                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
            }

            #endregion

            #region 调整

            lCount[4] = listColKBLD.Count;
            // The column list for the inserts is XZQDM, XZQMC and the twelve columns of
            // listColKBLD, in the same order as the sums below.
            string strCol = "(XZQDM,XZQMC";
            for (int i = 0; i < lCount[4]; i++)
            {
                strCol += ",";
                strCol += listColKBLD[i];
            }
            strCol += ")";

            // Dialect-specific expression for the first nine characters of A.XZQDM.
            string SQLCDW = this.SqlGenerator.GetFuncExpressionOfSubString("A.XZQDM",9);

            strSql = "";
            // INSERT … SELECT sums each column over the rows whose XZQDM has exactly twelve
            // characters, grouped by their 9-character prefix. It joins BaseCode to take 代码名称 as
            // XZQMC, so prefixes without a BaseCode entry produce no row. Existing 9-character
            // rows are not removed first.
            strSql = string.Format(
                "insert into {0}{1}  select {2}  as\tXZQDM,b.代码名称  as XZQMC,", strTblGQorMU, strCol, SQLCDW);

            for (int i = 0; i < lCount[4]; i++)
            {
                strSql1 = string.Format("sum({0})  as {1} ", listColKBLD[i], listColKBLD[i]);
                if (i < lCount[4] - 1)
                {
                    strSql1 += ",\r\n";

                }
                strSql += strSql1;
            }

            // Twelve underscores in the LIKE pattern match exactly twelve characters of any kind.
            strSql1 = string.Format(" from {0} a ,{1}{2} b where  {3}=b.代码 and a.XZQDM like '____________'  GROUP BY {3},b.代码名称", strTblGQorMU,m_statPara.StrblPrefix,"BaseCode",SQLCDW);
            

            strSql += strSql1;

            CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);

            // The 6-character level sums the 9-character rows, including those just inserted, so
            // the 9-character insert must run first.
            SQLCDW = this.SqlGenerator.GetFuncExpressionOfSubString("A.XZQDM", 6);
            strSql = "";
            strSql = string.Format( 
               "insert into {0}{1} select {2}  as\tXZQDM,b.代码名称  as XZQMC,",strTblGQorMU, strCol,SQLCDW);

            for (int i = 0; i < lCount[4]; i++)
            {
                strSql1 = string.Format("sum({0}) as  {1} ", listColKBLD[i], listColKBLD[i]);
                if (i < lCount[4] - 1)
                {
                    strSql1 += ",\r\n";

                }
                strSql += strSql1;
            }
            
            strSql1 = string.Format(" from {0} a ,{1}{2} b where  {3}=b.代码 and a.XZQDM like '_________' GROUP BY {3},b.代码名称", strTblGQorMU, m_statPara.StrblPrefix, "BaseCode", SQLCDW);
            
            strSql += strSql1;
            CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
            #endregion

            // Returns true once the inserts have run; their results are not checked.
            return true;

          }

        /// <summary>
        /// 综合调平
        /// </summary>
        /// <param name="strOutTable"></param>
        /// <param name="listDLDM"></param>
        /// <param name="nAreaUnit"></param>
        /// <returns></returns>
        public bool ProcessPEWY(string strOutTable, List<string> listDLDM, AreaUnit nAreaUnit)
        {
            // Converts XZQZMJ and the BM columns of listDLDM in strOutTable to hectares or mu,
            // recomputes sums through CommApi.ClearFld and CommApi.SumTable, then inserts
            // aggregated rows for 9- and 6-character XZQDM prefixes as BalanceKTZ does.
            // IsExistLowFld is used, so m_listAllCode must be filled.
            if (string.IsNullOrEmpty(strOutTable))
            {
                return false;
            }
            List<string> ListZlxzq = new List<string>();
            string strTemp = string.Empty;
            List<string> listzlxzqSum = new List<string>();
            List<string> listSum = new List<string>();
            List<string> listSql = new List<string>();
            string strSql = string.Empty;
            string strSql1 = string.Empty;
            string strDLDM = string.Empty;
            string strCol = string.Empty;
            string strTableBaseCode=string.Empty;


            long klx = 0;
            long zlxzqCount = 0;
            long zlxzqSumCount = 0;

            // The BaseCode table name is built from the prefix here and used in the join below.
            strTableBaseCode=m_statPara.StrblPrefix + "BaseCode";

            strCol = "(XZQDM,XZQMC,XZQZMJ";
            // ListZlxzq starts with XZQZMJ and continues with BM plus each code, in the same order
            // as strCol, so the inserted columns line up with the sums.
            ListZlxzq.Add("XZQZMJ");

            zlxzqCount = listDLDM.Count;
            for (int j = 0; j < zlxzqCount; j++)
            {
                strDLDM = listDLDM[j];

                ListZlxzq.Add("BM" + strDLDM);
                strCol += ",BM";
                strCol += strDLDM;

            }

            strCol += ")";
            zlxzqCount = listDLDM.Count;
            zlxzqSumCount = ListZlxzq.Count;

            strTemp = strOutTable;

            if (nAreaUnit == AreaUnit.AREA_UNITGQ)
            {
                // The precision comes from m_statPara for the chosen unit. Other units get no
                // conversion statements.
                listSql = ConvertAreaUnitEx(strTemp, ListZlxzq, nAreaUnit, (int)m_statPara.LPointLenGQ, m_statPara.StatDbType);
            }
            if (nAreaUnit == AreaUnit.AREA_UNITMU)
            {
                listSql = ConvertAreaUnitEx(strTemp, ListZlxzq, nAreaUnit, (int)m_statPara.LPointLenMU, m_statPara.StatDbType);
            }

            int iCount = 0;

            iCount = listSql.Count;
            for (int i = 0; i < iCount; i++)
            {
                string strSQL = listSql[i];
                if (strSQL.Contains("="))
                {
                    CommApi.ExecuteSQL(CommApi.Open(m_statPara.StrConnectionDes), strSQL, null);
                }
            }

            // listzlxzqSum collects XZQZMJ and the codes that have descendants; listSum collects
            // the leaf codes.
            listzlxzqSum.Add("XZQZMJ");

            for (klx = 0; klx < zlxzqCount; klx++)
            {
                strDLDM = listDLDM[(int)klx];
                if (IsExistLowFld(strDLDM))
                {
                    listzlxzqSum.Add("BM" + strDLDM);
                }
                else
                {
                    listSum.Add("BM" + strDLDM);

                }
            }

            // listzlxzqSum includes XZQZMJ. When leaf codes are at least as many, the upper fields
            // are cleared with the statement from CommApi.ClearFld and SumTable receives the leaf
            // list; otherwise SumTable receives the upper list.
            if (listSum.Count >= listzlxzqSum.Count)
            {
                strSql = CommApi.ClearFld(strTemp, listzlxzqSum);

                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
                CommApi.SumTable(m_statPara.DbConnectionDes, strTemp, listSum, "XZQZMJ", "XZQDM");
            }
            else
            {
                CommApi.SumTable(m_statPara.DbConnectionDes, strTemp, listzlxzqSum, "XZQZMJ", "XZQDM");

            }

            string SQLCDW = this.SqlGenerator.GetFuncExpressionOfSubString("A.XZQDM",9);

            strSql = string.Format(
              "insert into {0}{1} select {2}  as\tXZQDM,b.代码名称 as XZQMC,", strTemp, strCol,SQLCDW);

            for (int i = 0; i < zlxzqSumCount; i++)
            {
                strSql1 = string.Format("sum({0}) as {1} ", ListZlxzq[i], ListZlxzq[i]);
                if (i < zlxzqSumCount - 1)
                {
                    strSql1 += ",\r\n";
                }
                strSql += strSql1;
            }

            // Rows with a 12-character XZQDM are summed into 9-character prefixes.
            strSql1 = string.Format(" from {0} a ,{1} b where  {2}=b.代码 and a.XZQDM like '____________'  GROUP BY {2},b.代码名称", strTemp, strTableBaseCode, SQLCDW);


            strSql += strSql1;
            CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);

            SQLCDW = this.SqlGenerator.GetFuncExpressionOfSubString("A.XZQDM",6);

            strSql = string.Format(
                "insert into {0}{1} select {2} as\tXZQDM,b.代码名称  as XZQMC,", strTemp, strCol,SQLCDW);
            for (int i = 0; i < zlxzqSumCount; i++)
            {
                strSql1 = string.Format("sum({0}) as {1} ", ListZlxzq[i], ListZlxzq[i]);
                if (i < zlxzqSumCount - 1)
                {
                    strSql1 += ",\r\n";

                }
                strSql += strSql1;
            }
            // This sums the 9-character rows, including those just inserted, into 6-character
            // prefixes, so the order of the two inserts matters.
            strSql1 = string.Format(" from {0} a ,{1} b where  {2}=b.代码 and a.XZQDM like '_________'  GROUP BY {2},b.代码名称", strTemp, strTableBaseCode, SQLCDW);

            strSql += strSql1;
            CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);


            return true;

        }

        /// <summary>
        /// 耕地后备资源类 分区土地信息统计表 各三级地类比例调平至100，并重算二级地类
        /// </summary>
        /// <param name="strTblName"></param>
        /// <param name="statpara"></param>
        /// <returns></returns>
        public bool BalanceTdlyxzb(string strTblName, StatPara statpara)
        {
            // SQLite only. Reads the 地类代码 codes from BaseCode into 2- and 3-character lists. For
            // each row of strTblName whose XZQDM has six characters, it brings the BL columns of
            // the 3-character codes to a sum of 100, then recomputes the BL column of each
            // 2-character code from its children. Every change is written at once with an UPDATE
            // keyed by XZQDM.
            if (string.IsNullOrWhiteSpace(strTblName) || statpara == null)
            {
                return false;
            }
            string strSql = "";
            string strDLDM = "";
            List<string> listCode2 = new List<string>();
            List<string> listCode3 = new List<string>();
            List<double> listdata = new List<double>();
            double dArea = 0.0;
            int iLen = 0;

            strSql = string.Format("select 代码 from {0}{1} where 代码类型=  '地类代码'", statpara.StrblPrefix, "BaseCode");
            SQLiteCommand myCommandDestination = new SQLiteCommand(statpara.DbConnectionDes as SQLiteConnection);
            DataTable dtCode = new DataTable();
            myCommandDestination.CommandText = strSql;
            SQLiteDataAdapter data = new SQLiteDataAdapter(myCommandDestination);

            data.Fill(dtCode);
            if (dtCode == null)
            {
                return false;
            }
            long lcount = dtCode.Rows.Count;

            for (int i = 0; i < lcount; i++)
            {
                strDLDM = dtCode.Rows[i][0].ToString();
                // As in GetAllCode, iLen carries over from the previous code when a code is blank.
                if (!(string.IsNullOrWhiteSpace(strDLDM)))
                {
                    iLen = strDLDM.Length;
                }
                if (iLen == 2 && !(listCode2.Contains(strDLDM)))
                {
                    listCode2.Add(strDLDM);
                }
                if (iLen == 3 && !(listCode3.Contains(strDLDM)))
                {
                    listCode3.Add(strDLDM);
                }
            }
            // SQLite's length() counts characters, so only rows with a 6-character XZQDM are read.
            strSql = string.Format("select * from {0} where length({1})=6", strTblName, "XZQDM");
                SQLiteCommand myCommandDestination1 = new SQLiteCommand(statpara.DbConnectionDes as SQLiteConnection);
                DataTable dtZc = new DataTable();
                myCommandDestination1.CommandText = strSql;
                SQLiteDataAdapter data1 = new SQLiteDataAdapter(myCommandDestination1);

                data1.Fill(dtZc);
                if (dtZc == null)
                {
                    return false;
                }

            long lZongCount = dtZc.Rows.Count;
            long lbaseCount = listCode3.Count;
            long lxzqCount = listCode2.Count;
            string strCol = "";
            double dSumArea = 0.0;
            double dArea1 = 0.0;
            double dTarget = 0.0;
               for (int j = 0; j < lZongCount; j++)
               {
                   listdata.Clear();
                   dSumArea = 0;
                   for (int i = 0; i < lbaseCount; i++)
                   {
                       strCol = "BL" + listCode3[i];
                       // BL columns missing from the table are ignored both in the sum and in the
                       // adjustment.
                       if (dtZc.Columns.Contains(strCol))
                       {
                           dArea1 = Double.Parse(dtZc.Rows[j][strCol].ToString());
                           dSumArea += dArea1;
                           listdata.Add(dArea1);
                       }
                   }
                   dTarget = 100 - dSumArea;
                   // The level-3 percentage columns (prefix BL) of each 6-character region are
                   // brought to a sum of 100, within 0.001. Only columns at 1 or above move, by
                   // 0.01 each. For a sum of 99.98, two columns gain 0.01 each. The loop stops if
                   // no column is at least 1.
                   if (Math.Abs(dTarget) >= 0.001)
                   {
                       if (dTarget > 0)
                       {
                           dArea = 0.01;

                       }
                       else
                       {
                           dArea = -0.01;
                       }
                       while (Math.Abs(dTarget) > 0.001)
                       {
                           bool bChanged = false;
                           for (int i = 0; i < lbaseCount; i++)
                           {
                               strCol = "BL" + listCode3[i];
                               if (dtZc.Columns.Contains(strCol))
                               {
                                   dArea1 = Double.Parse(dtZc.Rows[j][strCol].ToString());
                                   if (dArea1 >= 1)
                                   {
                                       // The new value goes to the table immediately and also to
                                       // the in-memory row, so the next pass reads it. Every table
                                       // row with this XZQDM is updated.
                                       strSql = string.Format("update {0} set {1}={2} where {3}='{4}'", strTblName, strCol, dArea1 + dArea, "XZQDM", SqlText(dtZc.Rows[j]["XZQDM"].ToString()));
                                       dtZc.Rows[j][strCol] = dArea1 + dArea;
                                       CommApi.ExecuteSQL(statpara.DbConnectionDes, strSql, null);

                                       dTarget -= dArea;
                                       bChanged = true;
                                       if (Math.Abs(dTarget) < 0.001)
                                       {
                                           break;
                                       }
                                   }
                               }
                           }
                           // A pass with no column at or above 1 ends the loop with the gap left
                           // as is.
                           if (!bChanged)
                           {
                               break;
                           }
                       }
                       // Runs only for rows that needed adjustment. A 3-character code is a child
                       // of the 2-character code left after dropping its last character, so 011
                       // belongs to 01. The parent's BL value is overwritten with the sum of the
                       // children present.
                       for (int i = 0; i < lxzqCount; i++)
                       {
                           dArea1 = 0;
                           for (int k = 0; k < lbaseCount; k++)
                           {
                               if (listCode2[i] == listCode3[k].Substring(0, listCode3[k].Length - 1))
                               {
                                   if (dtZc.Columns.Contains("BL" + listCode3[k]))
                                   {
                                       dArea1 += Double.Parse(dtZc.Rows[j]["BL" + listCode3[k]].ToString());
                                   }
                               }
                           }
                           strSql = string.Format("update {0} set {1}={2} where {3}='{4}'", strTblName, "BL" + listCode2[i], dArea1, "XZQDM", SqlText(dtZc.Rows[j]["XZQDM"].ToString()));
                           CommApi.ExecuteSQL(statpara.DbConnectionDes, strSql, null);
                       }
                }
                       }
            return true;
        } 

        /// <summary>
        /// 单位间右键数据调平 数据覆盖 不支持直辖市和省右键调平
        /// 土地利用现状由于数据结构与一般统计表有所区别，需重新整理 唯独含有质检数据 dlyzk中间就是专题名称  简单粗暴的方法
        /// </summary>
        /// <param name="strTblName"></param>
        /// <param name="statpara"></param>
        /// <returns></returns>
        public bool UnitDlqktjb(string strTblName, StatPara statpara)
        {
            // SQLite only. Finds every table whose name contains strTblName, gathers rows from
            // them into a temporary table aaa, then overwrites each of those tables with the same
            // rows, ordered by 专题名称 and 年度. The first matching table in name order contributes all
            // its rows; each later one contributes only rows whose 专题名称 matches one of three
            // literals. All matching tables must share a column layout, because select * is
            // inserted by position.
            if (string.IsNullOrWhiteSpace(strTblName) || statpara == null)
            {
                return false;
            }
            string strTableName = "";
            int ilCount = 0;

            // Table names come from sqlite_master before aaa is created.
            string strSql = "select name from sqlite_master where type='table' order by name";
            SQLiteCommand myCommandDestination = new SQLiteCommand(statpara.DbConnectionDes as SQLiteConnection);
            DataTable dtCode = new DataTable();
            myCommandDestination.CommandText = strSql;
            SQLiteDataAdapter data = new SQLiteDataAdapter(myCommandDestination);

            data.Fill(dtCode);
            if (dtCode == null)
            {
                return false;
            }
            long lcount = dtCode.Rows.Count;
            try
            {

                for (int i = 0; i < lcount; i++)
                {
                    strTableName = dtCode.Rows[i]["name"].ToString();
                    if (strTableName.Contains(strTblName) && ilCount == 0)
                    {
                        // CREATE TABLE … AS SELECT fails if aaa already exists, and the exception
                        // returns false.
                        strSql = string.Format("create table aaa as select * from {0}", strTableName);
                        myCommandDestination.CommandText = strSql;
                        myCommandDestination.ExecuteNonQuery();
                        ilCount += 1;
                    }
                    else if (strTableName.Contains(strTblName) && ilCount != 0)
                    {
                        // LIKE patterns without wildcards match only the whole value.
                        strSql = string.Format("insert into  aaa select * from {0} where {1} like '{2}' or {3} like '{4}' or {5} like '{6}'", strTableName,"专题名称","dc","专题名称","土地利用现状","专题名称","土地现状");
                        myCommandDestination.CommandText = strSql;
                        myCommandDestination.ExecuteNonQuery();
                    }
                }

                for (int i = 0; i < lcount; i++)
                {
                    strTableName = dtCode.Rows[i]["name"].ToString();
                    if (strTableName.Contains(strTblName))
                    {
                        // Tables are emptied one at a time outside a transaction. An error after
                        // the first delete returns false, with earlier tables already rewritten
                        // and aaa left in place.
                        strSql = string.Format("delete from {0} ", strTableName);
                        myCommandDestination.CommandText = strSql;
                        myCommandDestination.ExecuteNonQuery();
                        // Each matching table receives every row of aaa, so all of them end up
                        // with identical contents.
                        strSql = string.Format("insert into {0} select * from aaa order by {1},{2}", strTableName, "专题名称","年度");
                        myCommandDestination.CommandText = strSql;
                        myCommandDestination.ExecuteNonQuery();
                    }
                }
  
                strSql = "drop table aaa";

                myCommandDestination.CommandText = strSql;
                myCommandDestination.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 耕地后备资源类 按照 调平量的个数面积调整方案整体
        /// </summary>
        /// <param name="strSourTbl"></param>
        /// <param name="strDesTbl"></param>
        /// <param name="aeUnit"></param>
        /// <param name="ipoint"></param>
        /// <param name="strXzqdm"></param>
        /// <returns></returns>
        public bool BalanceBaseStatTblExGDHB(string strSourTbl,string strDesTbl, AreaUnit aeUnit,int ipoint,string strXzqdm)
        {
            // Balances a destination table by grouped combinations. It counts the 调平字段 columns of
            // the source, builds per-level group differences, and checks that the total gap can be
            // absorbed at no more than half a step per record. It then moves one step of
            // 10^-ipoint at a time onto a single record chosen by UpdateOneRcdByNagetive or
            // UpdateOneRcdByPostive, until the total gap is under half a step.
            BaseServerDebug.yDebugStrTime(string.Format("开始调平-耕地后备资源建库"));
            if (string.IsNullOrEmpty(strSourTbl))
            {
                return false;
            }
            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;
            }
            string sql = "";
            // dpotineLen is 10^-ipoint, for example 0.01 for ipoint 2.
            double dpotineLen = Math.Round(Math.Pow(0.1, ipoint), ipoint);

            BaseServerDebug.yDebugStrTime(string.Format("从扩展表取调平字段个数"));
            int iCountFldBalance = 0;
            // Probes 调平字段1, 调平字段2 and so on until a select fails or throws; the count is the last
            // field that worked. If all 99 probes succeed, the loop ends without a break and the
            // count stays 0.
            for (int k = 1; k < 100; k++)
            {
                try
                {
                    sql = string.Format("select 调平字段{0} from {1}", k, strSourTbl);
                    if (!CommApi.ExecuteSQL(m_statPara.DbConnectionDes, sql, null))
                    {
                        iCountFldBalance = k - 1;
                        break;
                    }
                }
                catch (Exception)
                {
                    iCountFldBalance = k - 1;
                    break;
                }
            }
            BaseServerDebug.yDebugStrTime(string.Format("从扩展表取调平字段个数为{0}", iCountFldBalance));

            // Index 0 groups by 座落单位代码 and index k by 调平字段k. Each value is the destination sum
            // minus the converted source sum for that group.
            Dictionary<string, double>[] AreaDiff = GetAreaDiffGrpBybalanceFld(strSourTbl, strDesTbl, iCountFldBalance, aeUnit);

            // Other units keep the source sum as read, in square metres.
            double dSumGQArea = GetTotalFromTbl(strSourTbl);
            if (aeUnit == AreaUnit.AREA_UNITGQ)
            {
                dSumGQArea /= 10000;
            }
            else if (aeUnit == AreaUnit.AREA_UNITMU)
            {
                dSumGQArea = dSumGQArea * 3 / 2000;
            }

          

            // GetRcdCount reads the whole table just to count its rows.
            int rcdCount = GetRcdCount(strDesTbl);
            if (rcdCount == 0)
            {
                BaseServerDebug.yDebugStrTime(string.Format("表{0}中无记录,调平失败", strDesTbl));
                return false;
            }

            // A positive value means the destination holds more than the source; the destination
            // total is used as stored.
            double dAreaDiff = GetTotalFromTbl(strDesTbl) - dSumGQArea;

            // Each record may move by at most half a step. Example: ipoint 2 and 300 records allow
            // a gap of 1.5, so a gap of 2.0 returns false.
            if (Math.Abs(dAreaDiff) > dpotineLen * rcdCount / 2)
            {
                BaseServerDebug.yDebugStrTime(string.Format("面积差过大,为{0},调平失败", dAreaDiff));
                return false;
            }

            // A negative gap means records must be increased.
            bool bNagetive = dAreaDiff < 0;//true:代表面积负调整  false:代表面积正调整
             
            double dAreaDispatchLeast = dpotineLen;

            List<string>  lstUpdatedRec = new List<string>();
            BaseServerDebug.yDebugStrTime(string.Format("按最小单位{0}逐步调平到差值最大的分组上", dAreaDispatchLeast));
            // Each iteration changes one record by one step. Example: a gap of -0.03 at step 0.01
            // takes three calls to UpdateOneRcdByNagetive. lstUpdatedRec persists across
            // iterations, so a record is changed at most once in the whole run.
            while (Math.Abs(dAreaDiff) > dAreaDispatchLeast / 2)
            {
                if (bNagetive) //面积差负值加，正值减
                {
                    // A false return means no further combination could be found; records already
                    // updated stay changed.
                    if (!UpdateOneRcdByNagetive(strDesTbl, ref AreaDiff, dAreaDispatchLeast,ref lstUpdatedRec))
                    {
                        return false;
                    }
                    dAreaDiff += dAreaDispatchLeast;
                }
                else
                {
                    // Mirror case: one record is lowered by one step and the gap shrinks by the
                    // same amount.
                    if (!UpdateOneRcdByPostive(strDesTbl, ref AreaDiff, dAreaDispatchLeast, ref lstUpdatedRec))
                    {
                        return false;
                    }
                    dAreaDiff -= dAreaDispatchLeast;
                }


            }

            return true;
        }


        /// <summary>
        /// 取表中的记录数
        /// </summary>
        /// <param name="strTbl"></param>
        /// <returns></returns>
        private int GetRcdCount(string strTbl)
        {
            // A null name, or a failed or null query, gives 0.
            if (strTbl == null)
            {
                return 0;
            }
            try
            {
                DataTable dt = new DataTable();
                string strSql = string.Format("select * from {0}", strTbl);
                dt = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);

                if (dt == null)
                {
                    return 0;
                }
                else
                {

                    return dt.Rows.Count;
                }
            }
            catch
            {
                return 0;

            }
        }
        /// <summary>
        /// 取得分组上的面积差
        /// </summary>
        /// <param name="strSrcTbl"></param>
        /// <param name="strDesTbl"></param>
        /// <param name="iCountFldBalance"></param>
        /// <param name="areaUnit"></param>
        /// <returns></returns>
        private Dictionary<string, double>[] GetAreaDiffGrpBybalanceFld(string strSrcTbl, string strDesTbl, int iCountFldBalance, AreaUnit areaUnit)
        {
            // Builds three arrays of iCountFldBalance + 1 dictionaries. Group keys are the
            // ToString of the group value, so a NULL key becomes an empty string.
            DataTable dtSrc = new DataTable();
            DataTable dtDes = new DataTable();
            Dictionary<string, double>[] AreaDiff = new Dictionary<string, double>[iCountFldBalance + 1];
            Dictionary<string, double>[] AreaSrc = new Dictionary<string, double>[iCountFldBalance + 1];
            Dictionary<string, double>[] AreaDes = new Dictionary<string, double>[iCountFldBalance + 1];
            string strSql = null;
            try
            {
                for (int i = 0; i < iCountFldBalance + 1; i++)
                {
                    AreaSrc[i] = new Dictionary<string, double>();
                    AreaDes[i] = new Dictionary<string, double>();
                    AreaDiff[i] = new Dictionary<string, double>();
                    // Level i reads 调平字段i; level 0 is replaced by 座落单位代码 below.
                    string fldName = "调平字段" + i.ToString();
                    if (i == 0)
                    {
                        fldName = "座落单位代码";
                    }
                    dtSrc.Rows.Clear();
                    strSql = string.Format("select sum(土地总面积) as 土地总面积,{0} from {1} group by {0}", fldName, strSrcTbl);
                    dtSrc = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);

                    // A level without source rows keeps an empty dictionary and is skipped.
                    if (dtSrc == null || dtSrc.Rows.Count == 0)
                    {
                        continue;
                    }
                    else
                    {
                        for (int j = 0; j < dtSrc.Rows.Count; j++)
                        {
                            // Controlling sums are converted from m² to the output unit, while
                            // target sums are taken as already in that unit. Square metres
                            // are kept as they are.
                            AreaSrc[i].Add(dtSrc.Rows[j][fldName].ToString(), M2ToUnit(Convert.ToDouble(dtSrc.Rows[j]["土地总面积"]), areaUnit));
                        }

                        dtDes.Rows.Clear();
                        strSql = string.Format("select sum(土地总面积) as 土地总面积,{0} from {1} group by {0}", fldName, strDesTbl);
                        dtDes = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);

                        if (dtDes == null || dtDes.Rows.Count == 0)
                        {
                            continue;
                        }
                        else
                        {
                            for (int j = 0; j < dtDes.Rows.Count; j++)
                            {
                                // Destination sums are taken as stored, without conversion.
                                AreaDes[i].Add(dtDes.Rows[j][fldName].ToString(), Convert.ToDouble(dtDes.Rows[j]["土地总面积"]));
                            }

                            foreach (KeyValuePair<string, double> kvpDes in AreaDes[i])
                            {
                                double dAreaDes = kvpDes.Value;
                                double dAreaSrc = 0;

                                // A group missing from the source leaves dAreaSrc at 0, so its
                                // difference is the full destination sum. Groups present only in
                                // the source get no entry.
                                AreaSrc[i].TryGetValue(kvpDes.Key, out dAreaSrc);

                                // Example: a destination sum of 12.34 and a source sum of 12.30
                                // give +0.04.
                                AreaDiff[i].Add(kvpDes.Key, dAreaDes - dAreaSrc);

                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, and dictionaries for levels not yet reached stay
                // null in the returned array.
                BaseServerDebug.yDebugStrTime(ex.ToString());
            }

            return AreaDiff;
        }

        /// <summary>
        /// 取表中的总面积
        /// </summary>
        /// <param name="strTblName"></param>
        /// <returns></returns>
        private double GetTotalFromTbl(string strTblName)
        {
            DataTable dtTotal = new DataTable();
            double dResult = 0;
            string strSql = string.Format("select sum(土地总面积) as 土地总面积   from {0}", strTblName);
            dtTotal = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);

            if (dtTotal == null || dtTotal.Rows.Count == 0)
            {
                return 0;
            }
            else
            {
                try
                {

                    dResult = Convert.ToDouble(dtTotal.Rows[0]["土地总面积"]);
                }
                catch
                {
                    return 0;
                }
            }

            return dResult;
        }
        /// <summary>
        /// 按一定的面积递增 对目标表分组记录进行负调整
        /// </summary>
        /// <param name="strDesTbl"></param>
        /// <param name="dicAreaDiff"></param>
        /// <param name="dAreaDispatchLeast"></param>
        /// <param name="lstUpdatedRec"></param>
        /// <returns></returns>
        private bool UpdateOneRcdByNagetive(string strDesTbl, ref Dictionary<string, double>[] dicAreaDiff, double dAreaDispatchLeast, ref List<string> lstUpdatedRec)
        {
            // Searches combinations of groups, one per level, for a destination record to raise by
            // one step. iUpdateOrder acts as a mixed-radix counter whose digit i is a rank within
            // level i, where the rank counts the groups with a smaller difference, so rank 0 is
            // the most negative. A combination containing a group whose difference is already
            // positive is skipped by carrying into the next digit. The first suitable record not
            // yet in lstUpdatedRec is raised, each chosen group's difference grows by the step,
            // and true is returned.
            int index = 0;
            int iUpperBoundary = 1;
            bool bIsBreak=false;
            for (int i = 0; i < dicAreaDiff.Length; i++)
            {
                // iUpperBoundary is the product of the group counts. index is never advanced in
                // this method, so the loop ends only through the break after an update or through
                // a return.
                iUpperBoundary *= dicAreaDiff[i].Count;
            }
            int[] iUpdateOrder = new int[dicAreaDiff.Length];
            int iIncreaseFldIndex = 0;
            while (index <= iUpperBoundary)
            {

                // Carry after a rejected combination: the next digit up is incremented and all
                // lower digits are reset to 0; running past the last digit returns false.
                if (bIsBreak)
                {
                    BaseServerDebug.yDebugStrTime(string.Format("面积差转正进位,iIncreaseFldIndex:{0}",iIncreaseFldIndex.ToString()));
                    if (iIncreaseFldIndex + 1 >= iUpdateOrder.Length)
                    {
                        return false;
                    }
                    iUpdateOrder[iIncreaseFldIndex + 1] += 1;

                    for (int i = 0; i < iIncreaseFldIndex + 1; i++)
                    {
                        iUpdateOrder[i] = 0;
                    }

                }
                bIsBreak = false;
                // Overflow carry: a digit past its level's group count rolls into the next digit.
                // The last digit has nowhere to carry, so the search fails.
                for (int i = 0; i < dicAreaDiff.Length; i++)
                {
                    if (iUpdateOrder[i] > dicAreaDiff[i].Count - 1)
                    {
                        BaseServerDebug.yDebugStrTime(string.Format("溢出进位,位数:{0}", i.ToString()));
                        if (i + 1 >= iUpdateOrder.Length)
                        {
                            return false;
                        }
                        iUpdateOrder[i + 1] += 1;
                        for (int j = 0; j < i + 1; j++)
                        {
                            iUpdateOrder[j] = 0;
                        }
                    }
                }
                // Digit 0 is incremented before the groups are picked, so the first combination
                // tried uses rank 1 at level 0.
                iUpdateOrder[0]++;
                string[] GrpRecord = new string[dicAreaDiff.Length];
                for (int i = 0; i < dicAreaDiff.Length; i++)
                {
                    foreach (KeyValuePair<string, double> kvp in dicAreaDiff[i])
                    {
                        // Equal differences share a rank, so a rank can match no group and leave
                        // GrpRecord[i] null.
                        int iMaxOrder = 0;
                        foreach (KeyValuePair<string, double> kvpSmall in dicAreaDiff[i])
                        {
                            if (kvp.Value > kvpSmall.Value)
                            {
                                iMaxOrder++;
                            }
                        }
                        if (iMaxOrder == iUpdateOrder[i])
                        {
                            GrpRecord[i] = kvp.Key;
                            // A group already above its source total would move further away, so
                            // the combination is rejected and the carry goes above this level.
                            if (kvp.Value > 0)
                            {
                                bIsBreak = true;
                                iIncreaseFldIndex = i;
                            }
                            break;
                        }
                    }
                }
                if (!bIsBreak)
                {
                    // strFilt1 ignores the unit (1=1) and only tests whether the balance-field
                    // combination exists anywhere; strFilt adds the unit code.
                    string strDesTblDetail = string.Format("select 土地总面积 from {0} where ", strDesTbl);
                    string strDesTblDetailCpy = strDesTblDetail;
                    string strFilt = "";
                    string strFilt1 = "";
                    for (int k = 0; k < dicAreaDiff.Length; k++)
                    {
                        if (k == 0)
                        {

                            strFilt += " 座落单位代码 = '" + SqlText(GrpRecord[k]) + "'";
                            strFilt1 += "1=1";

                        }
                        else
                        {
                            // On Oracle and SQL Server a blank key is matched with IS NULL; other
                            // databases compare it with an empty string.
                            if (m_statPara.StatDbType == StatDbType.DB_TYPE_ORACLE || m_statPara.StatDbType == StatDbType.DB_TYPE_SQL)
                            {
                                if (string.IsNullOrWhiteSpace(GrpRecord[k]))
                                {
                                    strFilt1 = strFilt1 + " 调平字段" + k + " is null ";
                                    strFilt = strFilt + " 调平字段" + k + " is null ";
                                }
                                else
                                {
                                    strFilt1 = strFilt1 + " 调平字段" + k + "= '" + SqlText(GrpRecord[k]) + "'";
                                    strFilt = strFilt + " 调平字段" + k + "= '" + SqlText(GrpRecord[k]) + "'";
                                }

                            }
                            else
                            {
                                strFilt1 = strFilt1 + " 调平字段" + k + "= '" + SqlText(GrpRecord[k]) + "'";
                                strFilt = strFilt + " 调平字段" + k + "= '" + SqlText(GrpRecord[k]) + "'";
                            }

                        }

                        if (k != dicAreaDiff.Length - 1)
                        {
                            strFilt += " and ";
                            strFilt1 += " and ";
                        }
                    }
                    // The unit-free filter is checked first, so a combination that exists for no
                    // unit is rejected before the unit-specific query.
                    strDesTblDetailCpy = strDesTblDetailCpy + strFilt1;

                    DataTable dtDesDetail = new DataTable();

                    dtDesDetail = CommApi.GetDataTable(m_statPara.DbConnectionDes, strDesTblDetailCpy);

                    // The combination exists for no unit, so digit 0 is carried.
                    if (dtDesDetail == null || dtDesDetail.Rows.Count == 0)  //所有记录的某个组合都没有在目标表中
                    {
                        bIsBreak = true;
                        iIncreaseFldIndex = 0;
                        continue;

                    }
                    strDesTblDetail = strDesTblDetail + strFilt;
                    DataTable dtDesDetailCpy = new DataTable();
                    dtDesDetailCpy = CommApi.GetDataTable(m_statPara.DbConnectionDes, strDesTblDetail);
                    if (dtDesDetailCpy != null && dtDesDetailCpy.Rows.Count != 0)
                    {
                        // A combination already changed earlier in the run is not changed again,
                        // and the search continues.
                        if (lstUpdatedRec.Contains(strFilt))
                        {
                            continue;
                        }
                        // The combination is recorded before the size check, so a record skipped
                        // as too small is not tried again later in the run.
                        lstUpdatedRec.Add(strFilt);

                        double dRecord = Convert.ToDouble(dtDesDetailCpy.Rows[0]["土地总面积"]);
                        // Only records larger than one step are increased; smaller ones are
                        // skipped.
                        if (dRecord <= dAreaDispatchLeast)
                        {
                            continue;
                        }
                        dRecord = dRecord + dAreaDispatchLeast;
                        // All rows matching strFilt receive the value computed from the first one.
                        strDesTblDetail = string.Format("update {0} set 土地总面积 = {1} where {2}", strDesTbl, dRecord, strFilt);
                        DbCommand dbCmd = m_statPara.DbConnectionDes.CreateCommand();
                        dbCmd.CommandText = strDesTblDetail;
                        dbCmd.ExecuteNonQuery();
                        // Each chosen group's difference grows by one step, moving it toward zero.
                        for (int i = 0; i < dicAreaDiff.Length; i++)
                        {
                            double dTmp = 0;
                            dicAreaDiff[i].TryGetValue(GrpRecord[i], out dTmp);
                            dTmp = dTmp + dAreaDispatchLeast;
                            // Remove followed by Add replaces the value under the same key.
                            dicAreaDiff[i].Remove(GrpRecord[i]);
                            dicAreaDiff[i].Add(GrpRecord[i], dTmp);
                        }
                        // Exactly one record is changed per call.
                        break;

                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 按一定的面积递减 对目标表分组记录进行正调整
        /// </summary>
        /// <param name="strDesTbl"></param>
        /// <param name="dicAreaDiff"></param>
        /// <param name="dAreaDispatchLeast"></param>
        /// <param name="lstUpdatedRec"></param>
        /// <returns></returns>
        private bool UpdateOneRcdByPostive(string strDesTbl, ref Dictionary<string, double>[] dicAreaDiff, double dAreaDispatchLeast, ref List<string> lstUpdatedRec)
        {
            // Mirror of UpdateOneRcdByNagetive for a positive gap. Ranks count the groups with a
            // larger difference, so rank 0 is the largest, and a combination containing a group
            // already below its source is rejected by carrying. The chosen record is lowered by
            // one step with no size check. Missing or already changed records advance index, which
            // bounds those skips at iUpperBoundary + 1.
            int index = 0;
            int iUpperBoundary = 1;
            for (int i = 0; i < dicAreaDiff.Length; i++)
            {
                iUpperBoundary *= dicAreaDiff[i].Count;
            }
            int[] iUpdateOrder = new int[dicAreaDiff.Length];
            int iIncreaseFldIndex = 0;
            bool bIsBreak = false;
            while (index <= iUpperBoundary)
            {

                if (bIsBreak)
                {
                    BaseServerDebug.yDebugStrTime(string.Format("面积差转负进位,iIncreaseFldIndex:{0}", iIncreaseFldIndex.ToString()));
                    // Carry after a rejected combination; running past the last digit returns
                    // false.
                    if (iIncreaseFldIndex + 1 >= iUpdateOrder.Length)
                    {
                        return false;
                    }
                    iUpdateOrder[iIncreaseFldIndex + 1] += 1;
                    for (int i = 0; i < iIncreaseFldIndex + 1; i++)
                    {
                        iUpdateOrder[i] = 0;
                    }

                }
                bIsBreak = false;
                for (int i = 0; i < dicAreaDiff.Length; i++)
                {
                    if (iUpdateOrder[i] > dicAreaDiff[i].Count - 1)
                    {
                        BaseServerDebug.yDebugStrTime(string.Format("溢出进位,位数:{0}", i.ToString()));
                        if (i + 1 >= iUpdateOrder.Length)
                        {
                            return false;
                        }
                        iUpdateOrder[i + 1] += 1;
                        for (int j = 0; j < i + 1; j++)
                        {
                            iUpdateOrder[j] = 0;
                        }
                    }
                }
                // As in the increasing search, digit 0 is incremented before selection, so rank 0
                // at level 0 is not picked first.
                iUpdateOrder[0]++;
                string[] GrpRecord = new string[dicAreaDiff.Length];
                for (int i = 0; i < dicAreaDiff.Length; i++)
                {
                    foreach (KeyValuePair<string, double> kvp in dicAreaDiff[i])
                    {
                        int iMaxOrder = 0;
                        foreach (KeyValuePair<string, double> kvpSmall in dicAreaDiff[i])
                        {
                            if (kvp.Value < kvpSmall.Value)
                            {
                                iMaxOrder++;
                            }
                        }
                        if (iMaxOrder == iUpdateOrder[i])
                        {
                            GrpRecord[i] = kvp.Key;
                            // A group already below its source would move further away, so the
                            // combination is rejected.
                            if (kvp.Value < 0)
                            {
                                bIsBreak = true;
                                iIncreaseFldIndex = i;
                            }
                            break;
                        }
                    }
                }
                if (!bIsBreak)
                {
                    string strDesTblDetail = string.Format("select 土地总面积 from {0} where ", strDesTbl);
                    string strDesTblDetailCpy = strDesTblDetail;
                    string strFilt = "";
                    string strFilt1 = "";
                    for (int k = 0; k < dicAreaDiff.Length; k++)
                    {
                        if (k == 0)
                        {

                            strFilt += " 座落单位代码 = '" + SqlText(GrpRecord[k]) + "'";
                            strFilt1 += "1=1";

                        }
                        else
                        {
                            if (m_statPara.StatDbType == StatDbType.DB_TYPE_ORACLE || m_statPara.StatDbType == StatDbType.DB_TYPE_SQL)
                            {
                                if (string.IsNullOrWhiteSpace(GrpRecord[k]))
                                {
                                    strFilt1 = strFilt1 + " 调平字段" + k + " is null ";
                                    strFilt = strFilt + " 调平字段" + k + " is null ";
                                }
                                else
                                {
                                    strFilt1 = strFilt1 + " 调平字段" + k + "= '" + SqlText(GrpRecord[k]) + "'";
                                    strFilt = strFilt + " 调平字段" + k + "= '" + SqlText(GrpRecord[k]) + "'";
                                }

                            }
                            else
                            {
                                strFilt1 = strFilt1 + " 调平字段" + k + "= '" + SqlText(GrpRecord[k]) + "'";
                                strFilt = strFilt + " 调平字段" + k + "= '" + SqlText(GrpRecord[k]) + "'";
                            }

                        }
                        if (k != dicAreaDiff.Length - 1)
                        {
                            strFilt += " and ";
                            strFilt1 += " and ";
                        }
                    }
                    strDesTblDetailCpy = strDesTblDetailCpy + strFilt1;

                    DataTable dtDesDetail = new DataTable();

                    dtDesDetail = CommApi.GetDataTable(m_statPara.DbConnectionDes, strDesTblDetailCpy);

                    if (dtDesDetail == null || dtDesDetail.Rows.Count == 0)  //所有记录的某个组合都没有在目标表中
                    {
                        // The combination exists for no unit, so digit 0 is carried.
                        bIsBreak = true;
                        iIncreaseFldIndex = 0;
                        continue;
                    }
                    strDesTblDetail = strDesTblDetail + strFilt;
                    // The record query is written to the debug log through yDebugStr.
                    BaseServerDebug.yDebugStr(strDesTblDetail);
                    DataTable dtDesDetailCpy = new DataTable();
                    dtDesDetailCpy = CommApi.GetDataTable(m_statPara.DbConnectionDes, strDesTblDetail);
                    // A combination that does not exist for this unit counts toward index and the
                    // search moves on.
                    if (dtDesDetailCpy == null || dtDesDetailCpy.Rows.Count == 0)
                    {
                        index++;
                        continue;
                    }
                    if(lstUpdatedRec.Contains(strFilt))
                    {
                        index++;
                        continue;
                    }
                    lstUpdatedRec.Add(strFilt);

                    double dRecord = Convert.ToDouble(dtDesDetailCpy.Rows[0]["土地总面积"]);

                    // Unlike the increasing search, no size check is made before lowering.
                    dRecord = dRecord - dAreaDispatchLeast;
                    strDesTblDetail = string.Format("update {0} set 土地总面积 = {1} where {2}", strDesTbl, dRecord, strFilt);
                    DbCommand dbCmd = m_statPara.DbConnectionDes.CreateCommand();
                    dbCmd.CommandText = strDesTblDetail;
                    dbCmd.ExecuteNonQuery();
                    for (int i = 0; i < dicAreaDiff.Length; i++)
                    {
                        double dTmp = 0;
                        dicAreaDiff[i].TryGetValue(GrpRecord[i], out dTmp);
                        // Each chosen group's difference drops by one step, moving it toward zero.
                        dTmp = dTmp - dAreaDispatchLeast;
                        dicAreaDiff[i].Remove(GrpRecord[i]);
                        dicAreaDiff[i].Add(GrpRecord[i], dTmp);
                    }
                    // Exactly one record is changed per call.
                    break;

                }

            }
            return true;
        }

        public virtual bool DealKZMJSSXExtensionTable(string extensionTbName)
        {
            // Returns true and does nothing; being virtual, it can be overridden.
            return true;
        }

    }
}
