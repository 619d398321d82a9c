/*
 * Supplies one shared instance that, on first access, reads the configured year length from the
 * BRIDADOR_NAMINGRULES table, and offers a helper that opens a named table and returns its rows
 * filtered by a where clause. The year length is computed once in the private constructor, so
 * later changes to that table are not seen while the instance lives.
 */
using System;
using System.Data;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    public class DataSourceInfoClass
    {
        private DataSourceInfoClass()
        {
            // Replaces the field initializer value of 4, since a readonly field may still be
            // assigned in the constructor.
            YearLength = GetYearLength();
        }

        public static DataSourceInfoClass DataSourceInfo
        {
            get
            {
                if (m_DataSourceInfo == null)
                {
                    m_DataSourceInfo = new DataSourceInfoClass();
                }
                return m_DataSourceInfo;
            }
        }
        //年份长度
        public readonly int YearLength = 4;
        /// <summary>
        /// Looks up the single row whose field name is the year field and parses its field length.
        /// Zero rows, several rows, a failed open or a non-numeric value all leave 0. Any result
        /// below 4 falls back to 4, so a length of 2 gives 4 and a length of 6 gives 6.
        /// </summary>
        private int GetYearLength()
        {
            int yearLength = 0;
            CBaseOleDb baseOledb = new CBaseOleDb();
            bool bOpenSuccess = baseOledb.OpenTbl("BRIDADOR_NAMINGRULES");
            if (bOpenSuccess)
            {
                string strWhereClause = "字段名='年度'";
                DataTable tb = baseOledb.GetDataTable(strWhereClause);
                if (tb != null && tb.Rows.Count == 1)
                {
                    try
                    {
                        DataRow row = tb.Rows[0];
                        yearLength = int.Parse(row["字段长度"].ToString());
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if(yearLength>=4)
            {
                return yearLength;
            }
            return 4;
        }

        static private DataSourceInfoClass m_DataSourceInfo = null;

        /// <summary>
        /// 返回 whereClause语法的DataTable
        /// </summary>
        /// <param name="tbName">表名</param>
        /// <param name="whereClause">查询条件 pStr_sql</param>
        /// <returns>返回 pStr_sql 语法的DataTable</returns>
        public DataTable GetDtByWhereClause(string tbName, string whereClause="")
        {
            // Returns null for a null, empty or all-blank table name, and also when the table
            // cannot be opened.
            if(string.IsNullOrEmpty(tbName)||string.IsNullOrEmpty(tbName.Trim()))
            {
                return null;
            }
            CBaseOleDb baseOledb = new CBaseOleDb();
            
            if (baseOledb.m_strTblName != tbName)
            {
                bool bOpenSuccess = baseOledb.OpenTbl(tbName);
                if (!bOpenSuccess)
                {
                    //表名有问题
                    return null;
                }
            }
            return baseOledb.GetDataTable(whereClause);
        }

        
    }
}
