/*
 * Balances land-area statistics tables so that rounded values add up. Each balancing helper takes
 * a source total, converts it to the requested unit, and nudges the largest rows or class columns
 * by one last-digit step at a time until their sum matches. Public entry points store the StatPara
 * in m_statpara, fill the shared code lists they need (six-character area prefixes from
 * GetXzCode*, land-class codes from GetAllCode*), then loop over each prefix and each enabled
 * unit. Totals are handled top-down: BalanceByZLCode fixes per-group targets in memory,
 * BalanceEveryZL writes them into rows, and the BalanceEveryRow* methods spread each row's total
 * over its leaf class columns before rolling them up into parent columns. The private BalanceKTZ
 * and ProcessPEWY instead run the SQL returned by ConvertAreaUnitEx and append summary rows at
 * nine- and six-character code levels.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;

using Bridador.ServerDebugOper;
using System.Data.OracleClient;
using System.Data.SqlClient;

namespace Bridador.BaseStat
{
    /// <summary>
    /// Holds the code lists and the StatPara shared by every balancing pass. The helpers assume
    /// m_statpara has already been assigned by one of the public entry points, because each query
    /// reads its connection, table prefix and database type from it.
    /// </summary>
    public class CBalanceClass : CBaseStat
    {
        /// <summary>
        /// Distinct first six characters of the field passed to GetXzCode* (座落单位代码 in every call
        /// shown). The entry points iterate this list. A query that returns no rows leaves the
        /// previous list in place.
        /// </summary>
        public List<string> m_listXzCode; //乡镇级代码
        /// <summary>
        /// Every 代码 of type 地类代码 read from the BaseCode table, each kept once and in query order.
        /// IsExistLowFld and GetLowestCode use it to tell leaf classes from parent classes.
        /// </summary>
        public List<string> m_listAllCode; //所有行政区代码
        /// <summary>
        /// Codes of length two or three from BaseCode. BalancePEWY uses this list for tables whose
        /// name contains EJFL.
        /// </summary>
        public List<string> m_listSecondCode; //二级地类代码
        /// <summary>
        /// Codes of length two only. BalancePEWY uses this list for tables whose name contains
        /// YJFL.
        /// </summary>
        public List<string> m_listFirstCode; //一级地类代码
        /// <summary>
        /// Set by each public entry point before any query runs. It supplies the destination
        /// connection, the table prefix, the database type and the decimal places per unit
        /// (LPointLenPM, LPointLenGQ, LPointLenMU).
        /// </summary>
        public StatPara m_statpara;
        /// <summary>
        /// 汇总调平土地利用表，当确认出图时，调用该函数
        /// </summary>
        /// <param name="strSourTbl">原始表名</param>
        /// <param name="strDesTbl">调平完之后的统计表表名</param>
        /// <param name="statpara">统计参数类</param>
        /// <returns></returns>
        public bool BalanceLandUseEx(string strSourTbl, string strDesTbl, StatPara statpara)
        {
            if (string.IsNullOrEmpty(strSourTbl)) {
                BaseServerDebug.yDebugStrTime(strSourTbl);
                return false;
            }
            if (string.IsNullOrEmpty(strDesTbl)) {
                BaseServerDebug.yDebugStrTime("取需要调平土地利用表失败!");
                return false;
            }
            m_statpara = statpara;
            long lRowCount = 0;
            string strTblName = "";
            string strDesTblName = "";
            try
            {
                // Area prefixes are taken from the source table. GetAllCode reads BaseCode through
                // a SQLite adapter, as does every query inside BalanceBaseStatTblEx.
                GetXzCode(m_statpara.StrblPrefix + strSourTbl, "座落单位代码"); 
                GetAllCode();
                lRowCount = m_listXzCode.Count;
                // Each six-character prefix is balanced on its own. Within one prefix, the
                // square-metre table is handled first, then the GQ table, then the MU table.
                for (int i = 0; i < lRowCount; i++ )//逐个行政区调平
                {  
                    // A unit runs only when its decimal places are 1, 2 or 3; a value of 0, or
                    // anything above 3, disables it. Example: prefix T_, strDesTbl TDLY and
                    // LPointLenPM 2 give the destination T_TDLY_PM2.
                    if (m_statpara.LPointLenPM > 0 && m_statpara.LPointLenPM < 4) {
                        strTblName = m_statpara.StrblPrefix + strSourTbl;
                        strDesTblName = m_statpara.StrblPrefix + strDesTbl + "_PM" + m_statpara.LPointLenPM;
                        // The destination table must already hold values in this unit.
                        // BalanceBaseStatTblEx only reads the source table and updates rows of the
                        // destination.
                        BalanceBaseStatTblEx(strTblName, strDesTblName, AreaUnit.AREA_UNITM2, (int)m_statpara.LPointLenPM, m_listXzCode[i]);//调平土地利用表
                    }
                    if (m_statpara.LPointLenGQ > 0 && m_statpara.LPointLenGQ < 4) {
                        strTblName = m_statpara.StrblPrefix + strSourTbl;
                        strDesTblName = m_statpara.StrblPrefix + strDesTbl + "_GQ" +  m_statpara.LPointLenGQ;
                        BalanceBaseStatTblEx(strTblName, strDesTblName, AreaUnit.AREA_UNITGQ, (int)m_statpara.LPointLenGQ, m_listXzCode[i]);//调平土地利用表
                    }
                    if (m_statpara.LPointLenMU > 0 && m_statpara.LPointLenMU < 4) {
                        strTblName = m_statpara.StrblPrefix + strSourTbl;
                        strDesTblName = m_statpara.StrblPrefix + strDesTbl + "_MU" +  m_statpara.LPointLenMU;
                        BalanceBaseStatTblEx(strTblName, strDesTblName, AreaUnit.AREA_UNITMU, (int)m_statpara.LPointLenMU, m_listXzCode[i]);//调平土地利用表
                    }
                }
            } 
            catch (Exception ex)
            {
                // Any exception from the prefix loop ends the whole run with false. Prefixes
                // balanced before the failure keep the updates already written.
                ex.ToString();
                return false;
            }
            return true;
        }
        /// <summary>
        /// 汇总调平基本农田表，当确认出图时，调用该函数
        /// </summary>
        /// <param name="strSourTbl">调平前的土地利用表</param>
        /// <param name="strDesTbl">要生成的调平后的土地利用表表名</param>
        /// <param name="statpara">统计参数类</param>
        /// <returns></returns>
        public bool BalanceLandUseJbntEx(string strSourTbl, string strDesTbl, StatPara statpara)
        {
            if (string.IsNullOrEmpty(strSourTbl)) {
                BaseServerDebug.yDebugStrTime( "取基本农田调平原始表失败!");
                return false;
            }
            if (string.IsNullOrEmpty(strDesTbl)) {
                BaseServerDebug.yDebugStrTime("取需要调平基本农田表失败!");
                return false;
            }
            long lRowCount = 0;
            string strTblName = "";
            string strDesTblName = "";

            m_statpara = statpara;
            try
            {
                GetXzCode(m_statpara.StrblPrefix + strSourTbl, "座落单位代码"); //获取行政代码
                GetAllCode();
                lRowCount = m_listXzCode.Count;
                // Uses the same prefix and unit loop as BalanceLandUseEx, but each call goes to
                // BalanceStatDataJbnt.
                for (int i = 0; i < lRowCount; i++ )//逐个行政区调平
                {
                    if (m_statpara.LPointLenPM > 0 && m_statpara.LPointLenPM < 4) {
                        strTblName = m_statpara.StrblPrefix + strSourTbl;
                        strDesTblName = m_statpara.StrblPrefix + strDesTbl + "_PM" +  m_statpara.LPointLenPM;
                        // Argument order here is destination first and source second, the reverse
                        // of BalanceBaseStatTblEx.
                        BalanceStatDataJbnt(strDesTblName, strTblName, AreaUnit.AREA_UNITM2, (int)m_statpara.LPointLenPM, m_listXzCode[i]);//调平土地利用表
                    }
                    if (m_statpara.LPointLenGQ > 0 && m_statpara.LPointLenGQ < 4) {
                        strTblName = m_statpara.StrblPrefix + strSourTbl;
                        strDesTblName = m_statpara.StrblPrefix + strDesTbl + "_GQ" + m_statpara.LPointLenGQ;
                        BalanceStatDataJbnt(strDesTblName, strTblName, AreaUnit.AREA_UNITGQ, (int)m_statpara.LPointLenGQ, m_listXzCode[i]);//调平土地利用表
                    }
                    if (m_statpara.LPointLenMU > 0 && m_statpara.LPointLenMU < 4) {
                        strTblName = m_statpara.StrblPrefix + strSourTbl;
                        strDesTblName = m_statpara.StrblPrefix + strDesTbl + "_MU" +  m_statpara.LPointLenMU;
                        BalanceStatDataJbnt(strDesTblName, strTblName, AreaUnit.AREA_UNITMU, (int)m_statpara.LPointLenMU, m_listXzCode[i]);//调平土地利用表
                    }
                }
            } 
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 调平土坡中详表，当确认出图时，调用该函数
        /// </summary>
        /// <param name="strDesTbl">要调平的土坡中详表表名</param>
        /// <param name="statpara">统计参数类</param>
        /// <returns></returns>
        public bool BalanceKTZ(string strDesTbl, StatPara statpara)
        {
            if (string.IsNullOrEmpty(strDesTbl)) {//平方米调平表
                return false;
            }
            // The list is cleared first because GetXzCode* replace it only when their query
            // returns rows. With an empty result, this run then iterates no prefixes rather than
            // ones left over from an earlier call.
            if (m_listXzCode != null && m_listXzCode.Count > 0) { //清空以获取的行政代码
                m_listXzCode.Clear();
            }
     
            string strPmTblName = "", strGqTbl = "", strMuTbl = "";

            m_statpara = statpara;
            StatDbType StatDbType = statpara.StatDbType;
            try
            {
                // Prefixes always come from the STATDATANEW table (with the table prefix), not
                // from strDesTbl. A StatDbType outside these three cases leaves the list unfilled.
                switch (StatDbType)
                {
                    case StatDbType.DB_TYPE_SQLITE:
                        GetXzCode(m_statpara.StrblPrefix + "STATDATANEW", "座落单位代码");//获取行政代码
                        break;
                    case StatDbType.DB_TYPE_SQL:
                        GetXzCodeSqlServer(m_statpara.StrblPrefix + "STATDATANEW", "座落单位代码");//获取行政代码
                        break;
                    case StatDbType.DB_TYPE_ORACLE:
                        GetXzCodeOracle(m_statpara.StrblPrefix + "STATDATANEW", "座落单位代码");//获取行政代码
                        break;
                } 
                // Units run in the order GQ, MU, then square metres. Each pass calls the private
                // overload with step 0.01 and two decimal places; the LPointLen values only select
                // the table names. Example: prefix T_, KTZ, LPointLenPM 2 and LPointLenGQ 3 give
                // T_KTZ_ZP2 and T_KTZ_ZG3.
                if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4) {
                    foreach (string sXZCode in m_listXzCode)//支过
                    {
                        // The square-metre table name is built from LPointLenPM even inside the GQ
                        // and MU loops. It is the common source that both converted tables are
                        // summed against.
                        strPmTblName = m_statpara.StrblPrefix + strDesTbl + "_ZP" + m_statpara.LPointLenPM;
                        strGqTbl = m_statpara.StrblPrefix + strDesTbl + "_ZG" + m_statpara.LPointLenGQ;
                        BalanceKTZ(strPmTblName, strGqTbl, 0.01, 2, sXZCode, AreaUnit.AREA_UNITGQ);
                    }
                }
                if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4) {
                    foreach (string sXZCode in m_listXzCode)//支亩
                    {
                        strPmTblName = m_statpara.StrblPrefix + strDesTbl + "_ZP" + m_statpara.LPointLenPM;
                        strMuTbl = m_statpara.StrblPrefix + strDesTbl + "_ZM" + m_statpara.LPointLenMU;
                        BalanceKTZ(strPmTblName, strMuTbl, 0.01, 2, sXZCode, AreaUnit.AREA_UNITMU);
                    }
                }
                if (statpara.LPointLenPM > 0 && statpara.LPointLenPM < 4) {
                    foreach (string sXZCode in m_listXzCode)//支平方米
                    {
                        strPmTblName = m_statpara.StrblPrefix + strDesTbl + "_ZP" + m_statpara.LPointLenPM;
                        strPmTblName = m_statpara.StrblPrefix + strDesTbl + "_ZP" + m_statpara.LPointLenPM;
                        // With AREA_UNITM2, the private overload skips unit conversion and both
                        // balancing passes. It only appends the nine- and six-character summary
                        // rows to the square-metre table.
                        BalanceKTZ(strPmTblName, strPmTblName, 0.01, 2, sXZCode, AreaUnit.AREA_UNITM2);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 调平一级地类，当确认出图时，调用该函数
        /// </summary>
        /// <param name="strDesTbl">一级地类表名或二级地类表名</param>
        /// <param name="statpara">统计参数类</param>
        /// <returns></returns>
        public bool BalancePEWY(string strDesTbl, StatPara statpara)
        {
            if (string.IsNullOrEmpty(strDesTbl)) {
                return false;
            }
            string strPmTblName = "", strGqTbl = "", strMuTbl = "";
            List<string> listCode = new List<string>();
            m_statpara = statpara;
            StatDbType StatDbType = statpara.StatDbType;
            try {
                // Fills m_listAllCode, m_listFirstCode and m_listSecondCode with the reader for
                // the configured database. Any other type leaves them as they were.
                switch (StatDbType)
                {
                    case StatDbType.DB_TYPE_SQLITE:
                        GetAllCode();
                        break;
                    case StatDbType.DB_TYPE_SQL:
                        GetAllCodeSqlServer();
                        break;
                    case StatDbType.DB_TYPE_ORACLE:
                        GetAllCodeOrcale();
                        break;
                }

                // The class list is chosen by table name: YJFL uses first-level codes, and EJFL
                // uses the two- and three-character codes. A name containing neither keeps the
                // empty list, so ProcessPEWY then works with XZQZMJ alone.
                if (strDesTbl.Contains("YJFL")) {
                    listCode = m_listFirstCode;
                }
                else if (strDesTbl.Contains("EJFL")) {
                    listCode = m_listSecondCode;
                }

                // Units run in the order GQ, MU, square metres. Each runs only when its decimal
                // places are between 1 and 3.
                if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4) {
                    strGqTbl = m_statpara.StrblPrefix + strDesTbl + "_ZG" + m_statpara.LPointLenGQ;
                    ProcessPEWY(strGqTbl, listCode, AreaUnit.AREA_UNITGQ);
                }
                if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4) {
                    strMuTbl = m_statpara.StrblPrefix + strDesTbl + "_ZM" + m_statpara.LPointLenMU;
                    ProcessPEWY(strMuTbl, listCode, AreaUnit.AREA_UNITMU);
                }
                if (statpara.LPointLenPM > 0 && statpara.LPointLenPM < 4) {
                    strPmTblName = m_statpara.StrblPrefix + strDesTbl + "_ZP" + m_statpara.LPointLenPM;
                    ProcessPEWY(strPmTblName, listCode, AreaUnit.AREA_UNITM2);
                }
            }
            catch (Exception ex)
            {
                // A caught exception is not reported, and the method returns true on every path.
                ex.ToString();
            }
            return true;
        }

        /// <summary>
        /// 获取各行政级别的行政代码，并给m_listXzCode赋值
        /// </summary>
        /// <param name="strTblName">行政表名称</param>
        /// <param name="strFldName">字段名称</param>
        /// <returns></returns>
        public bool GetXzCode(string strTblName, string strFldName)
        {
            if (string.IsNullOrEmpty(strTblName)) {
                return false;
            }
            if (string.IsNullOrEmpty(strFldName)) {
                return false;
            }

            long lRow = 0;
            string strSQL = "";
            // SQL Server needs substring, while SQLite and Oracle accept substr; both take a
            // one-based start of 1 and a length of 6. Example: 座落单位代码 123456789012 groups under
            // 123456.
            if (m_statpara.StatDbType == StatDbType.DB_TYPE_SQL) {
                strSQL = string.Format("select substring({0},1,6) as tt  from {1} group by substring({2},1,6)", strFldName, strTblName, strFldName);
            }
            else {
                strSQL = string.Format("select substr({0},1,6) as tt  from {1} group by substr({2},1,6)", strFldName, strTblName, strFldName);
            }

            try
            {
                DataTable dtCode = new DataTable();
                // The adapter is picked by StatDbType. The destination connection is cast with as,
                // so it must be the matching connection class. Unknown types return false before
                // any query runs.
                if (m_statpara.StatDbType == StatDbType.DB_TYPE_SQLITE) 
                {
                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(strSQL, m_statpara.DbConnectionDes as SQLiteConnection);
                    adapter.Fill(dtCode);
                }
                else if (m_statpara.StatDbType == StatDbType.DB_TYPE_SQL)
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(strSQL, m_statpara.DbConnectionDes as SqlConnection);
                    adapter.Fill(dtCode);
                }
                else if (m_statpara.StatDbType == StatDbType.DB_TYPE_ORACLE)
                {
                    OracleDataAdapter adapter = new OracleDataAdapter(strSQL, m_statpara.DbConnectionDes as OracleConnection);
                    adapter.Fill(dtCode);
                }
                else
                {
                    return false;
                }
                lRow = dtCode.Rows.Count;
                // The list is replaced only when rows come back. An empty result keeps whatever
                // m_listXzCode held before and still returns true.
                if (lRow > 0) {
                    m_listXzCode = new List<string>();
                    for (int i = 0; i < lRow; i++ )//遍历每个权属单位代码
                    {
                        m_listXzCode.Add(dtCode.Rows[i][0].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // A query failure logs a fixed message and returns false, leaving the list
                // untouched.
                ex.ToString();
                BaseServerDebug.yDebugStrTime("取行政区代码失败!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取各行政级别的行政代码，并给m_listXzCode赋值
        /// </summary>
        /// <param name="strTblName">行政表名称</param>
        /// <param name="strFldName">字段名称</param>
        /// <returns></returns>
        public bool GetXzCodeOracle(string strTblName, string strFldName)
        {
            if (string.IsNullOrEmpty(strTblName)) {
                return false;
            }
            if (string.IsNullOrEmpty(strFldName)) {
                return false;
            }

            long lRow = 0;
            string strSQL = "";

            // Oracle-only form of GetXzCode. It uses the same six-character grouping with substr,
            // always goes through an OracleDataAdapter, and follows the same empty-result rule.
            strSQL = string.Format("select substr({0},1,6) as tt  from {1} group by substr({2},1,6)", strFldName, strTblName, strFldName);

            try {
                DataTable dtCode = new DataTable();
                OracleDataAdapter adapter = new OracleDataAdapter(strSQL, m_statpara.DbConnectionDes as OracleConnection);
                adapter.Fill(dtCode);

                lRow = dtCode.Rows.Count;
                if (lRow > 0) {
                    m_listXzCode = new List<string>();
                    for (int i = 0; i < lRow; i++ )//遍历每个权属单位代码
                    {
                        m_listXzCode.Add(dtCode.Rows[i][0].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                BaseServerDebug.yDebugStrTime("取行政区代码失败!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取各行政级别的行政代码，并给m_listXzCode赋值
        /// </summary>
        /// <param name="strTblName">行政表名称</param>
        /// <param name="strFldName">字段名称</param>
        /// <returns></returns>
        public bool GetXzCodeSqlServer(string strTblName, string strFldName)
        {
            if (string.IsNullOrEmpty(strTblName)) {
                return false;
            }
            if (string.IsNullOrEmpty(strFldName)) {
                return false;
            }

            long lRow = 0;
            string strSQL = "";

            // SQL Server form of GetXzCode. It uses substring and a SqlDataAdapter and is
            // otherwise the same, including leaving m_listXzCode unchanged on an empty result.
            strSQL = string.Format("select substring({0},1,6) as tt  from {1} group by substring({2},1,6)", strFldName, strTblName, strFldName);

            try {
                DataTable dtCode = new DataTable();
                SqlDataAdapter adapter = new SqlDataAdapter(strSQL, m_statpara.DbConnectionDes as SqlConnection);
                adapter.Fill(dtCode);

                lRow = dtCode.Rows.Count;
                if (lRow > 0) {
                    m_listXzCode = new List<string>();
                    for (int i = 0; i < lRow; i++ )//遍历每个权属单位代码
                    {
                        m_listXzCode.Add(dtCode.Rows[i][0].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                BaseServerDebug.yDebugStrTime("取行政区代码失败!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取所有的地类编码
        /// </summary>
        /// <returns></returns>
        public bool GetAllCode()
        {
            long lRowCount = 0;
            string strCode = "";
            int iLen = 0;
            try
            {
                // All three lists are rebuilt on each call, so their earlier contents are dropped
                // even if the query that follows fails.
                m_listAllCode = new List<string>();
                m_listSecondCode = new List<string>();
                m_listFirstCode = new List<string>();
                // Reads every 代码 in prefix+BaseCode whose 代码类型 is 地类代码, through the SQLite adapter
                // whatever StatDbType says.
                string strSQLB = string.Format("select 代码 from {0}{1} where 代码类型=  '地类代码'", m_statpara.StrblPrefix, "BaseCode");
                DataTable dBCode = new DataTable();
                SQLiteDataAdapter adapter = new SQLiteDataAdapter(strSQLB, m_statpara.DbConnectionDes as SQLiteConnection);
                adapter.Fill(dBCode);

                lRowCount = dBCode.Rows.Count;
                for (int i = 0; i < lRowCount; i++)
                {
                    strCode = dBCode.Rows[i][0].ToString();
                    if (!string.IsNullOrWhiteSpace(strCode)) {
                        iLen = strCode.Length;
                    }

                    // The Contains check keeps each code once, in the order the query returned it.
                    if (!m_listAllCode.Contains(strCode)) { //添加所有地类
                        m_listAllCode.Add(strCode);
                    }

                    // Length sets the level. Two characters is first-level and is also copied into
                    // the second-level list; three characters is second-level only; longer codes
                    // appear only in m_listAllCode. Example: 01, 011 and 0111 give first [01],
                    // second [01, 011], and all three in m_listAllCode.
                    if (iLen == 2) {
                        if (!m_listFirstCode.Contains(strCode)) { //一级地类
                            m_listFirstCode.Add(strCode);
                        }
                        if (!m_listSecondCode.Contains(strCode)) { //二级地类
                            m_listSecondCode.Add(strCode);
                        }
                    }
                    if ((iLen == 3) && (!m_listSecondCode.Contains(strCode))) { //二级地类
                        m_listSecondCode.Add(strCode);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
            return true;
        }


        /// <summary>
        /// 获取所有的地类编码
        /// </summary>
        /// <returns></returns>
        public bool GetAllCodeSqlServer()
        {
            long lRowCount = 0;
            string strCode = "";
            int iLen = 0;
            try {
                m_listAllCode = new List<string>();
                m_listSecondCode = new List<string>();
                m_listFirstCode = new List<string>();
                // Same query and same classification as GetAllCode, read through a SqlDataAdapter.
                string strSQLB = string.Format("select 代码 from {0}{1} where 代码类型=  '地类代码'", m_statpara.StrblPrefix, "BaseCode");
                DataTable dBCode = new DataTable();
                SqlDataAdapter adapter = new SqlDataAdapter(strSQLB, m_statpara.DbConnectionDes as SqlConnection);
                adapter.Fill(dBCode);

                lRowCount = dBCode.Rows.Count;
                for (int i = 0; i < lRowCount; i++) {
                    strCode = dBCode.Rows[i][0].ToString();
                    if (!string.IsNullOrWhiteSpace(strCode)) {
                        iLen = strCode.Length;
                    }

                    if (!m_listAllCode.Contains(strCode)) { //添加所有地类
                        m_listAllCode.Add(strCode);
                    }

                    if (iLen == 2) {
                        if (!m_listFirstCode.Contains(strCode)) { //一级地类
                            m_listFirstCode.Add(strCode);
                        }
                        if (!m_listSecondCode.Contains(strCode)) { //二级地类
                            m_listSecondCode.Add(strCode);
                        }
                    }
                    if ((iLen == 3) && (!m_listSecondCode.Contains(strCode))) { //二级地类
                        m_listSecondCode.Add(strCode);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取所有的地类编码
        /// </summary>
        /// <returns></returns>
        public bool GetAllCodeOrcale()
        {
            long lRowCount = 0;
            string strCode = "";
            int iLen = 0;
            try {
                m_listAllCode = new List<string>();
                m_listSecondCode = new List<string>();
                m_listFirstCode = new List<string>();
                // Same query and same classification as GetAllCode, read through an
                // OracleDataAdapter.
                string strSQLB = string.Format("select 代码 from {0}{1} where 代码类型=  '地类代码'", m_statpara.StrblPrefix, "BaseCode");
                DataTable dBCode = new DataTable();
                OracleDataAdapter adapter = new OracleDataAdapter(strSQLB, m_statpara.DbConnectionDes as OracleConnection);
                adapter.Fill(dBCode);

                lRowCount = dBCode.Rows.Count;
                for (int i = 0; i < lRowCount; i++) {
                    strCode = dBCode.Rows[i][0].ToString();
                    if (!string.IsNullOrWhiteSpace(strCode)) {
                        iLen = strCode.Length;
                    }

                    if (!m_listAllCode.Contains(strCode)) { //添加所有地类
                        m_listAllCode.Add(strCode);
                    }

                    if (iLen == 2) {
                        if (!m_listFirstCode.Contains(strCode)) { //一级地类
                            m_listFirstCode.Add(strCode);
                        }
                        if (!m_listSecondCode.Contains(strCode)) { //二级地类
                            m_listSecondCode.Add(strCode);
                        }
                    }
                    if ((iLen == 3) && (!m_listSecondCode.Contains(strCode))) { //二级地类
                        m_listSecondCode.Add(strCode);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
            return true;
        }
        /// <summary>
        /// 用于判断地类的字符串下是否还有细分的地类
        /// </summary>
        /// <param name="strCode">待判断的地类代码字符串</param>
        /// <returns></returns>
        public bool IsExistLowFld(string strCode)
        {
            if (string.IsNullOrEmpty(strCode)) {
                return false;
            }

            string strTempCode = "";
            long lRowCount = 0;
            // m_listAllCode must be filled first. A code counts as having sub-classes when any
            // different code contains it as a substring. Example: with 01 and 011 present, 01
            // gives true and 011 gives false.
            lRowCount = m_listAllCode.Count;
            for (int j = 0; j < lRowCount; j++)
            {
                strTempCode = m_listAllCode[j];
                if (strTempCode.Contains(strCode) && (strTempCode != strCode)) {
                    return true; //如果所有地类中包含该代码，并且不等于待判断的地类，则证明还有细分
                }
            }
            return false;
        }

        /// <summary>
        /// 将代码区分为：支二级，支一级中后缀为01,02,03,04,以及其他三类
        /// </summary>
        /// <param name="listCode"></param>
        /// <returns></returns>
        public bool SortLowestCode(List<string> listCode)
        {
            List<string> listA = new List<string>();
            List<string> listB = new List<string>();
            List<string> listC = new List<string>();
            List<string> listD = new List<string>();
            long lRowCount = 0;
            lRowCount = listCode.Count;
            string strCode = "";
            // An empty list returns false, and GetLowestCode passes that result on to its callers.
            if (lRowCount <= 0) {
                return false;
            }

            for (int i = 0; i < lRowCount; i++)
            {
                strCode = listCode[i];
                // Only the first four characters decide the group, so each code must be at least
                // four characters long; codes built as BM plus a two- or three-character class
                // meet this. A code that matches none of the four groups is dropped from the list.
                strCode = strCode.Substring(0, 4);
                if (strCode == "BM20") {
                    listA.Add(listCode[i]);//支二级
                }
                else if (strCode.Contains("BM10") || strCode.Contains("BM11") || strCode.Contains("BM12")) {
                    listB.Add(listCode[i]); //支一级
                }
                else if (strCode.Contains("BM01") || strCode.Contains("BM02") || strCode.Contains("BM03") || strCode.Contains("BM04")) {
                    listC.Add(listCode[i]);//其他代码
                }
                else if (strCode.Contains("BM05") || strCode.Contains("BM06") || strCode.Contains("BM07") || strCode.Contains("BM08")|| strCode.Contains("BM09")) {
                    listD.Add(listCode[i]);//其他代码
                }
            }

            // Each group is copied into an array by CommApi.DealstrArray, sorted with Array.Sort,
            // and copied back by CommApi.DealArrayToList.
            string[] aryA = new string[listA.Count];
            CommApi.DealstrArray(listA, ref aryA);
            Array.Sort(aryA);
            listA.Clear();
            CommApi.DealArrayToList(aryA, ref listA);

            string[] aryB = new string[listB.Count];
            CommApi.DealstrArray(listB, ref aryB);
            Array.Sort(aryB);
            listB.Clear();
            CommApi.DealArrayToList(aryB, ref listB);

            string[] aryC = new string[listC.Count];
            CommApi.DealstrArray(listC, ref aryC);
            Array.Sort(aryC);
            listC.Clear();
            CommApi.DealArrayToList(aryC, ref listC);

            string[] aryD = new string[listD.Count];
            CommApi.DealstrArray(listD, ref aryD);
            Array.Sort(aryD);
            listD.Clear();
            CommApi.DealArrayToList(aryD, ref listD);

            // The final order is the BM10 to BM12 group, then BM20, then BM05 to BM09, then BM01
            // to BM04. The row balancers step columns in this order, so it decides which classes
            // absorb rounding first. Example: BM011, BM101, BM201, BM051 become BM101, BM201,
            // BM051, BM011.
            listCode.Clear();
            CommApi.ListToList(listB, ref listCode);
            CommApi.ListToList(listA, ref listCode);
            CommApi.ListToList(listD, ref listCode);
            CommApi.ListToList(listC, ref listCode);

            return true;
        }

        /// <summary>
        /// 获取最细分的地类
        /// </summary>
        /// <param name="listLowestDLFld">最细分的地类字段</param>
        /// <param name="listUpperDLFld">不是最细分的地类字段</param>
        /// <returns></returns>
        public bool GetLowestCode(ref List<string> listLowestDLFld, ref List<string> listUpperDLFld)
        {
            long lRow = 0;
            lRow = m_listAllCode.Count;
            string strCode = "";
            // Returns false when no land-class codes have been loaded.
            if (lRow <= 0) {
                return false;
            }

            // Both ref lists are appended to, not cleared, and every caller shown passes fresh
            // lists. Each code gets the BM prefix so it matches a column name. Leaf codes go to
            // listLowestDLFld and codes with sub-classes go to listUpperDLFld.
            for (int j = 0; j < lRow; j++)
            {
                strCode = m_listAllCode[j];
                if (false == IsExistLowFld(strCode)) {  //最细分的地类
                    listLowestDLFld.Add("BM" + strCode);
                }
                else { //不是最细分的地类
                    listUpperDLFld.Add("BM" + strCode);
                }
            }
            // The result is the leaf list reordered by SortLowestCode. Its false for an empty leaf
            // list becomes this method's result.
            return SortLowestCode(listLowestDLFld);
        }

        /// <summary>
        /// 调平统计数据表，当确认出图时，调用该函数
        /// </summary>
        /// <param name="strSourTbl">源表名</param>
        /// <param name="strDesTbl">待生成的统计表表名</param>
        /// <param name="aeUnit">调平单位</param>
        /// <param name="ipoint"></param>
        /// <param name="strXzqdm">行政区代码</param>
        /// <returns></returns>
        public bool BalanceBaseStatTblEx(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {
            if (string.IsNullOrEmpty(strSourTbl)) {
                return false;
            }
            if (string.IsNullOrEmpty(strDesTbl)) {
                return false;
            }

            List<string> listLowestDLFld = new List<string>(); //支二级，支一级中后缀为01,02,03,04
            List<string> listUpperDLFld = new List<string>();//其他地类

            string strSql = "";
            List<string> listFld = new List<string>();
            List<double> listFldAera = new List<double>();
            DataTable dtTemp = new DataTable();
            try
            {
                // The LIKE pattern is the prefix followed by %%, which matches any suffix.
                strSql = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%%'", strSourTbl, strXzqdm);
                SQLiteDataAdapter adapter = new SQLiteDataAdapter(strSql, m_statpara.DbConnectionDes as SQLiteConnection);
                adapter.Fill(dtTemp);
                if (dtTemp.Rows.Count <= 0) { //如果原始表中没有数据
                    return false;
                }
            } 
            catch(Exception ex) 
            {
                ex.ToString();
                return false;
            }
          
            try
            {
                DataTable dtSour = new DataTable(); //土地利用表
                // The target total is the sum of 土地总面积 over source rows whose 座落单位代码 starts with
                // the prefix, still in the source unit. BalanceByZLCode converts it.
                string strSql1 = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%%'", strSourTbl, strXzqdm);
                SQLiteDataAdapter adapter = new SQLiteDataAdapter(strSql1, m_statpara.DbConnectionDes as SQLiteConnection);
                adapter.Fill(dtSour);
    
                DataTable dtDes = new DataTable(); //统计表
                dtDes.Columns.Add("座落单位代码", typeof(string));
                dtDes.Columns.Add("土地总面积", typeof(double));
                // Current destination totals are grouped by the first 12 characters of 座落单位代码,
                // largest first, so the largest groups receive adjustment steps first.
                strSql = string.Format(@"select substr(座落单位代码,1,12) as 座落单位代码 ,sum(土地总面积) AS 土地总面积  from {0} where 座落单位代码 like '{1}%%' group by substr(座落单位代码,1,12) order by 土地总面积 desc", strDesTbl, strXzqdm);
                SQLiteDataAdapter adapter1 = new SQLiteDataAdapter(strSql, m_statpara.DbConnectionDes as SQLiteConnection);
                adapter1.Fill(dtDes);
                // First stage: adjust the per-group totals in memory so they add up to the
                // converted source total. The balanced values come back in listFld and
                // listFldAera.
                if (BalanceByZLCode(dtSour, dtDes, aeUnit, ipoint, ref listFld, ref listFldAera) == 0)//先调平到镇
                {
                    return false;
                }
                // Second stage: for each group, step its destination rows until they sum to the
                // group's balanced total, writing every change to the database.
                if (BalanceEveryZL(strDesTbl, aeUnit, ipoint, ref listFld, ref listFldAera) == 0)//调平到行政区以下
                {
                    return false;
                }
            }
            catch(Exception ex) 
            {
                ex.ToString();
                return false;
            }
          
            // Leaf classes, already ordered by SortLowestCode, and parent classes, both as
            // BM-prefixed column names.
            if (false == GetLowestCode(ref listLowestDLFld, ref listUpperDLFld)) {
                return false;
            }
            string sSetText = "";
            string strtt = "";
            long l = 0;
            l = listUpperDLFld.Count;
            // Builds text such as " Set BM01=0.00,BM02=0.00" and then removes the trailing comma.
            // The row balancers later refill these parent columns by rolling leaf values up.
            sSetText = string.Format(" Set ");
            for (int i = 0; i < l; i++)
            {
                strtt = listUpperDLFld[i];
                strtt += "=0.00,";
                sSetText += strtt;
            }
            sSetText = sSetText.Substring(0, sSetText.Length - 1);
            try
            {
                strSql = "";
                // There is no WHERE clause, so parent columns are zeroed across the whole
                // destination table, not only for this prefix.
                strSql = string.Format(@"update {0}{1}", strDesTbl, sSetText);
                CommApi.ExecuteSQL(m_statpara.DbConnectionDes, strSql, null);

                strSql = ""; //取原始土地利用数据
                // Both tables are read in full. The row balancers work on the destination rows,
                // comparing each row's leaf columns with its own 土地总面积; the source table is only
                // checked for being non-empty, by BalanceEveryRowPM.
                strSql = string.Format(@"select * from {0}", strSourTbl);
                DataTable dtSour = new DataTable();
                SQLiteDataAdapter adapterSour = new SQLiteDataAdapter(strSql, m_statpara.DbConnectionDes as SQLiteConnection);
                adapterSour.Fill(dtSour);
                
                strSql = ""; //取需要调平的土地利用表数据
                strSql = string.Format(@"select * from {0}", strDesTbl);
                DataTable dtDes = new DataTable();
                SQLiteDataAdapter adapterDes = new SQLiteDataAdapter(strSql, m_statpara.DbConnectionDes as SQLiteConnection);
                adapterDes.Fill(dtDes);

                // Square-metre rows go through BalanceEveryRowPM, the other units through
                // BalanceEveryRow.
                if (aeUnit == AreaUnit.AREA_UNITM2) {
                    BalanceEveryRowPM(strDesTbl, dtSour, dtDes, listLowestDLFld, ipoint);//逐行调平  
                }
                else {
                    BalanceEveryRow(strDesTbl, dtSour, dtDes, listLowestDLFld, ipoint);//逐行调平  
                }
            }
            catch(Exception ex)
            {
                // Errors in this stage are swallowed, and the method still returns true.
                ex.ToString();
            }
            return true;
        }

        /// <summary>
        /// 调平基本农田表，当确认出图时，调用该函数
        /// </summary>
        /// <param name="strDesTblName">待生成的基本农田表表名</param>
        /// <param name="strSouTblName">源表名</param>
        /// <param name="aeUnit">调平单位</param>
        /// <param name="ipoint"></param>
        /// <param name="strXzqdm">行政区代码</param>
        /// <returns></returns>
        public bool BalanceStatDataJbnt(string strDesTblName, string strSouTblName, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {
            if (string.IsNullOrEmpty(strDesTblName)) {
                return false;
            }

            if (string.IsNullOrEmpty(strSouTblName)) {
                return false;
            }

            string strSQL = "";
            string str = "";
            string strUpdate = "";
          
            double dblArea = 0;
            double dblSouArea = 0;
            double dblDesArea = 0;
            double dblDiffArea = 0;
            double dblMinAreaAdd = 0;

            // Step and threshold come from the decimal places: ipoint 2 gives a step of 0.01 and a
            // threshold of 0.001. Differences at or below the threshold count as balanced.
            double dblFldArea = Math.Pow(0.1, ipoint);
            double dblSinArea;
            double dblMinArea = Math.Pow(0.1, ipoint + 1);

            long lRow = 0;
            List<string> listLowestDLFld = new List<string>();
            List<string> listUpperDLFld = new List<string>();

            str = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%%'", strSouTblName, strXzqdm);
            // Destination rows for this prefix, largest 土地总面积 first. Column order matters: the
            // loop reads the area at index 3, and UpdaeDataRow1 reads its keys from indexes 0 to
            // 3.
            strSQL = string.Format(@"select 座落单位代码,权属单位代码,权属性质,土地总面积 as 土地总面积 from {0} where 座落单位代码 like '{1}%%' order by 土地总面积 desc", strDesTblName, strXzqdm);
            try
            {
                DataTable dtSou = new DataTable(); //土地利用表
                SQLiteDataAdapter adapter = new SQLiteDataAdapter(str, m_statpara.DbConnectionDes as SQLiteConnection);
                adapter.Fill(dtSou);

                DataTable dtDes = new DataTable();//基本农田表
                SQLiteDataAdapter adapter1 = new SQLiteDataAdapter(strSQL, m_statpara.DbConnectionDes as SQLiteConnection);
                adapter1.Fill(dtDes);
               
                if (dtSou == null) {
                    BaseServerDebug.yDebugStrTime( "取基本农田基础表面积失败!");
                    return false;
                }
                lRow = dtSou.Rows.Count;
                // Reading row 0 assumes the sum query produced a value. SUM over no matching rows
                // yields DBNull, the conversion throws, and the catch below swallows it.
                dblSouArea = Convert.ToDouble(dtSou.Rows[0][0]);
                
                // Converts from square metres: MU multiplies by 3/2000 and GQ divides by 10000.
                // Example: 20000 gives 30 in MU and 2 in GQ. The result is then passed through
                // xcKeepPoint with ipoint.
                if (aeUnit == AreaUnit.AREA_UNITM2) { //转换为所要调平的面积单位
                    dblDesArea = dblSouArea;
                }
                if (aeUnit == AreaUnit.AREA_UNITMU) {
                    dblDesArea = dblSouArea * 3 / 2000;
                }
                if (aeUnit == AreaUnit.AREA_UNITGQ) {
                    dblDesArea = dblSouArea / 10000;
                }
                CommApi.xcKeepPoint(ref dblDesArea, (short)ipoint);
                if (dtDes == null) {
                    BaseServerDebug.yDebugStrTime("取基本农田调平表面积失败!");
                    return false;
                }
                lRow = dtDes.Rows.Count;
                dblArea = 0;

                for (int i = 0; i < lRow; i++)//逐行相加获取总数
                {
                    dblArea += Convert.ToDouble(dtDes.Rows[i][3]);
                }

                // A positive difference means the rows must grow, so each step adds the step size;
                // a negative one makes each step subtract it.
                dblDiffArea = dblDesArea - dblArea;
                if (dblDiffArea >= 0) {
                    dblMinAreaAdd = dblFldArea;
                }
                else {
                    dblMinAreaAdd = -dblFldArea;
                }

                // With ipoint 2 the threshold is 0.001, so a difference above 1.0 (1000
                // thresholds) aborts with a message about the class configuration instead of
                // stepping.
                if ((Math.Abs(dblDiffArea) / dblMinArea) > 1000) {
                    BaseServerDebug.yDebugStrTime("数据字典中的地类配置可能不正确，导致无法调平!");
                    return false;
                }
                // Rows at or below one threshold are never changed. The loop stops once a pass
                // moves no row, for example when every row is that small.
                while (Math.Abs(dblDiffArea) > dblMinArea)
                {
                    bool bChanged = false;
                    for (int i = 0; i < lRow; i++)
                    {
                        dblSinArea = Convert.ToDouble(dtDes.Rows[i][3]);
                        if (dblSinArea > dblMinArea)
                        {
                            bChanged = true;
                            dblSinArea = dblSinArea + dblMinAreaAdd;
                            // UpdaeDataRow1 finds the database row by its current 土地总面积. It must
                            // therefore run before the value at index 3 changes; in the opposite
                            // order the WHERE clause would look for the new value and match
                            // nothing.
                            UpdaeDataRow1(strDesTblName, dtDes.Rows[i], "土地总面积", dblSinArea.ToString());
                            dtDes.Rows[i][3] = dblSinArea;
                            dblDiffArea -= dblMinAreaAdd;
                            if (Math.Abs(dblDiffArea) < dblMinArea)
                            {
                                break;
                            }
                        }
                    }
                    if (!bChanged) {
                        break;
                    }
                }
            }
            catch(Exception ex)
            {
                // Failures in the total-balancing stage are swallowed, and the class-column stage
                // below still runs.
                ex.ToString();
            }

            // Fresh lists are used here because GetLowestCode appends to whatever it is given.
            GetLowestCode(ref listLowestDLFld, ref listUpperDLFld);//用于获取最细分的二级地类和一级地类
            string sSetText = "";
            string str1 = "";
            lRow = listUpperDLFld.Count;
            sSetText = string.Format(" Set ");
            for (int j = 0; j < lRow; j++)//拼接SQL，用于将不是最细分的地类化为0
            {
                str1 = listUpperDLFld[j];
                str1 += "=0.00,";
                sSetText += str1;
            }
            sSetText = sSetText.Substring(0, sSetText.Length - 1);
            try
            {
                strUpdate = "";
                // Zeroes the parent class columns across the whole destination table before the
                // per-row balancers rebuild them.
                strUpdate = string.Format(@"update {0}{1}", strDesTblName, sSetText);
                CommApi.ExecuteSQL(m_statpara.DbConnectionDes, strUpdate, null);

                strSQL = string.Format(@"select * from {0}", strSouTblName);
                strUpdate = string.Format(@"select * from {0}", strDesTblName);
                DataTable dtSour = new DataTable();
                SQLiteDataAdapter adapterSour = new SQLiteDataAdapter(strSQL, m_statpara.DbConnectionDes as SQLiteConnection);
                adapterSour.Fill(dtSour);
                DataTable dtDes = new DataTable();
                SQLiteDataAdapter adapterDes = new SQLiteDataAdapter(strUpdate, m_statpara.DbConnectionDes as SQLiteConnection);
                adapterDes.Fill(dtDes);

                // Square-metre tables go to BalanceEveryRowPM and other units to BalanceEveryRow1,
                // which writes through UpdaeDataRow2 and its different key positions.
                if (aeUnit == AreaUnit.AREA_UNITM2) {
                    BalanceEveryRowPM(strDesTblName, dtSour, dtDes, listLowestDLFld, ipoint);//逐行调平  
                }
                else {
                    BalanceEveryRow1(strDesTblName, dtSour, dtDes, listLowestDLFld, ipoint);//逐行调平  
                }
            }
            catch(Exception ex)
            {
                ex.ToString();
            }
            return true;
        }

        /// <summary>
        /// 将统计数据汇总到镇
        /// </summary>
        /// <param name="DtSour">源表</param>
        /// <param name="DtDes">待生成表</param>
        /// <param name="aeUnit">调平单位</param>
        /// <param name="shPointLen">保留小数位数</param>
        /// <param name="listZldwdm">表中现有座落单位代码</param>
        /// <param name="listAarea">与表中现有座落单位代码对应的面积</param>
        /// <returns></returns>
        public short BalanceByZLCode(DataTable DtSour, DataTable DtDes, AreaUnit aeUnit, int shPointLen, ref List<string> listZldwdm, ref List<double> listAarea)
        {
            double dblArea = 0;
            double dblFldArea = 0;
            double dblDesArea = 0;
            double dblDiffArea = 0;
            double dblMinAreaAdd = 0;
            // shPointLen 2 gives a step of 0.01 and a threshold of 0.001.
            double dblFldArea1 = Math.Pow(0.1, shPointLen);
            double dblMinArea = Math.Pow(0.1, shPointLen + 1);
            double areaM2 = 0;
            try
            {
                // With no source row the target stays 0, so every group is stepped downward.
                if (DtSour.Rows.Count > 0) {
                    dblDesArea = Convert.ToDouble(DtSour.Rows[0][0]);
                    if (aeUnit == AreaUnit.AREA_UNITMU) //转换为所要调平的面积单位
                    {
                        dblFldArea = dblDesArea * 3 / 2000;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITGQ) {
                        dblFldArea = dblDesArea / 10000;
                    }
                    else {
                        dblFldArea = dblDesArea;
                    }
                    CommApi.xcKeepPoint(ref dblFldArea, (short)shPointLen);
                }
                // The converted source total becomes the target for the sum of all group totals.
                dblDesArea = dblFldArea;
                dblArea = 0;
                long l = DtDes.Rows.Count;
                // Copies group codes and totals into the ref lists, which the caller passes empty.
                // The lists keep the query's descending order by area.
                for (int i = 0; i < l; i++) {
                    listZldwdm.Add(DtDes.Rows[i][0].ToString());
                    listAarea.Add(Convert.ToDouble(DtDes.Rows[i][1]));
                    dblArea += Convert.ToDouble(DtDes.Rows[i][1]);
                }
                dblDiffArea = dblDesArea - dblArea;
                if (dblDiffArea >= 0) {
                    dblMinAreaAdd = dblFldArea1;
                }
                else {
                    dblMinAreaAdd = -dblFldArea1;
                }

                // Each pass gives one step to every group above the threshold, largest first, and
                // stops as soon as the difference falls below the threshold. Example: a difference
                // of 0.03 with step 0.01 and four groups adds 0.01 to the first three groups only.
                while (Math.Abs(dblDiffArea) > dblMinArea)
                {
                    // areaM2 holds the difference before the pass. If a pass moves it by less than
                    // 0.000001 (no group was eligible) or makes it larger, the loop ends instead
                    // of repeating.
                    areaM2 = dblDiffArea;
                    for (int i = 0; i < listAarea.Count; i++)
                    {
                        dblArea = listAarea[i];
                        if (dblArea > dblMinArea) {
                            dblArea = dblArea + dblMinAreaAdd;
                            // Only listAarea changes here; nothing is written to the database.
                            // BalanceEveryZL uses these adjusted totals.
                            listAarea.RemoveAt(i);
                            listAarea.Insert(i, dblArea);
                            dblDiffArea -= dblMinAreaAdd;
                            if (Math.Abs(dblDiffArea) < dblMinArea) {
                                break;
                            }
                        }
                    }

                    //balance to the min unit
                    if ((Math.Abs(areaM2 - dblDiffArea) < 0.000001) || (Math.Abs(dblDiffArea) > Math.Abs(areaM2))) {
                        break;
                    }

                    if (Math.Abs(dblDiffArea) < dblMinArea) {
                        break;
                    }
                }
            }
            catch {
            }
            // Exceptions are ignored and the result is always 1, so the zero check in
            // BalanceBaseStatTblEx never triggers because of this method.
            return (short)1;
        }

        /// <summary>
        /// 将统计数据汇总到每个行政区县级以下
        /// </summary>
        /// <param name="strTableName">待生成的表名</param>
        /// <param name="aeUnit">调平单位</param>
        /// <param name="shPointLen">保留小数点</param>
        /// <param name="listZlCode">县级代码</param>
        /// <param name="ListArea">面积</param>
        /// <returns></returns>
        public short BalanceEveryZL(string strTableName, AreaUnit aeUnit, int shPointLen, ref List<string> listZlCode, ref List<double> ListArea)
        {//strTableName-balance table
            // Returns 0 only for an empty table name; otherwise it returns 1, even after a caught
            // exception.
            if (string.IsNullOrEmpty(strTableName)) {
                return (short)0;
            }
            long lRowCount = 0;
            double dblArea = 0;
            double dblAreaTemp = 0;
            double dblDiffArea = 0;
            double dblFldArea = 0;
            double dblFldArea1 = 0;
            // shPointLen 2 gives a step of 0.01 and a threshold of 0.001.
            double dblMinAreaAdd = Math.Pow(0.1, shPointLen);
            double dblMinArea = Math.Pow(0.1, shPointLen + 1);
            string strZLCode = "";
            string strSQL;
            long l;
            try
            {
                lRowCount = listZlCode.Count;
                // listZlCode and ListArea are parallel lists from BalanceByZLCode: code i has the
                // balanced target ListArea[i].
                for (int i = 0; i < lRowCount; i++)//balance table by code.1.find sum areas of all codes
                {
                    DataTable dtTemp = new DataTable();
                    strZLCode = listZlCode[i];
                    dblAreaTemp = ListArea[i];
                    // The group's current sum is read from the table, using the 12-character code
                    // as the LIKE prefix.
                    strSQL = string.Format(@"select 座落单位代码,土地总面积 from {0} where 座落单位代码 like '{1}%%' order by 土地总面积 desc", strTableName, strZLCode);

                    SQLiteDataAdapter adapterTemp = new SQLiteDataAdapter(strSQL, m_statpara.DbConnectionDes as SQLiteConnection);
                    adapterTemp.Fill(dtTemp);

                    dblArea = 0;
                    l = dtTemp.Rows.Count;
                    for (int j = 0; j < l; j++)
                    {
                        dblFldArea = Convert.ToDouble(dtTemp.Rows[j][1]);
                        dblArea += dblFldArea;//find sum value
                    }

                    // Target minus current sum, passed through xcKeepPoint; its sign decides
                    // whether each step adds or subtracts. Example: a target of 12.34 with rows
                    // summing to 12.31 gives +0.03, which means three steps of +0.01.
                    dblDiffArea = dblAreaTemp - dblArea; //find different value
                    CommApi.xcKeepPoint(ref dblDiffArea, (short)shPointLen);
                    if (dblDiffArea >= 0) {
                        dblFldArea1 = dblMinAreaAdd;
                    }
                    else {
                        dblFldArea1 = -dblMinAreaAdd;
                    }

                    // Only rows larger than 1 area unit receive steps, keeping small rows
                    // unchanged. The five key columns come first, as UpdaeDataRow reads them.
                    string strSQLTemp = string.Format(@"select 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级,土地总面积 from {0} where 座落单位代码 like '{1}%%' and 土地总面积 >1 order by 土地总面积 desc", strTableName, strZLCode);
                    DataTable dt = new DataTable();
                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(strSQLTemp, m_statpara.DbConnectionDes as SQLiteConnection);
                    adapter.Fill(dt);
                    l = dt.Rows.Count;

                    // The loop stops once a pass moves no row, for example when no row exceeds 1.
                    while (Math.Abs(dblDiffArea) > dblMinArea)
                    {
                        bool bChanged = false;
                        for (int j = 0; j < l; j++)
                        {
                            dblFldArea = Convert.ToDouble(dt.Rows[j][5]);
                            if (dblFldArea > dblMinArea)
                            {
                                bChanged = true;
                                dblFldArea = dblFldArea + dblFldArea1;

                                // Each stepped value goes through xcKeepPoint, is written by
                                // UpdaeDataRow using the five key columns, and is then copied into
                                // dt so later passes start from the new value.
                                CommApi.xcKeepPoint(ref dblFldArea, (short)shPointLen);
                                UpdaeDataRow(strTableName, dt.Rows[j], "土地总面积", dblFldArea.ToString());
                                dt.Rows[j][5] = dblFldArea;

                                dblDiffArea -= dblFldArea1;
                                if (Math.Abs(dblDiffArea) < dblMinArea) {
                                    break;
                                }
                            }
                        }
                        if (!bChanged) {
                            break;
                        }
                    }
                }
            } 
            catch(Exception ex) 
            {
                ex.ToString();
            }
          
            return 1;
        }

        /// <summary>
        /// 逐行调平基本农田表
        /// </summary>
        /// <param name="strDesTbl">生成的表名</param>
        /// <param name="DtSour">源表</param>
        /// <param name="DtDes">待生成的表</param>
        /// <param name="listCode">支二级，支一级中后缀为01,02,03,04</param>
        /// <param name="shPoint">保留的小数点的位数</param>
        /// <returns></returns>
        public bool BalanceEveryRowPM(string strDesTbl, DataTable DtSour, DataTable DtDes, List<string> listCode, int shPoint)
        {
            if (string.IsNullOrEmpty(strDesTbl)) {
                return false;
            }
            long lRowCount = 0;
            // Returns false for an empty source or destination table; DtSour is not used
            // otherwise.
            if (DtSour.Rows.Count <= 0) {
                return false;
            }
            lRowCount = DtDes.Rows.Count;
            if (lRowCount <= 0) {
                return false;
            }

            string strCode = "";
            double dblArea = 0;
            double dblSinArea = 0;
            double dblArea1 = 0;
            double dblAreaTemp = 0;
            double dblUpperArea = 0;

            // shPoint 2 gives dblFldArea, the step, of 0.01, and dblFldArea1, the threshold, of
            // 0.001. dblMinAreaAdd is the signed step, not a threshold.
            double dblFldArea = Math.Pow(0.1, shPoint);
            double dblMinAreaAdd = 0;
            double dblFldArea1 = Math.Pow(0.1, shPoint + 1);

            long lCount = 0;
            List<string> listCode1 = new List<string>();
            try
            {
                lCount = listCode.Count;
                // Each destination row is balanced on its own: the sum of its leaf class columns
                // is brought to its 土地总面积.
                for (int i = 0; i < lRowCount; i++)//遍历 walk cursor
                {
                    dblSinArea = 0;
                    dblArea1 = 0;
                    listCode1.Clear();
                    // Collects the leaf sum and, in listCode1, the leaf columns larger than one
                    // unit, which are adjusted first. The listCode order from SortLowestCode sets
                    // the visiting order.
                    for (int j = 0; j < lCount; j++)//遍历 地类  walk row  32 fld
                    {
                        strCode = listCode[j];
                        dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                        dblSinArea += dblArea;
                        if (dblArea > 1)
                        {
                            listCode1.Add(strCode);
                        }
                        if (strCode.Substring(0, 4) == "BM12") //find BM12
                        {
                            dblArea1 += dblArea;
                        }
                    }

                    //calclate balance value,balance 12 first,2 second
                    dblAreaTemp = Convert.ToDouble(DtDes.Rows[i]["土地总面积"]) - dblSinArea;
                    if (dblAreaTemp >= 0) {
                        dblMinAreaAdd = dblFldArea;
                    }
                    else {
                        dblMinAreaAdd = -dblFldArea;
                    }

                    //判断大于二级总和面积，最大差值，在零界线之上
                    if (Math.Abs(dblAreaTemp) > dblSinArea)//写入的图斑超过了差值绝对值
                    {
                        // This branch is reached only when the leaf sum minus the total exceeds
                        // the leaf sum itself, that is, when 土地总面积 is negative. Such a row is
                        // skipped entirely, including the roll-up into parent columns.
                        if (dblAreaTemp < 0)//1.差值面积小于0，写入图斑大于差值绝对值
                        {
                            strCode = DtDes.Rows[i]["座落单位代码"].ToString();//量算后报表,for sqlite
                            continue;
                        }
                        else if (dblAreaTemp > 0)//2.差值面积大于0
                        {
                            // Unlike the other row balancers this loop has no iteration cap; it
                            // stops once a pass steps no class.
                            while (dblAreaTemp > dblFldArea1) //写入的面积小于差值绝对值 并且 差值大于零界线
                            {
                                // Here the total is more than twice the leaf sum. Each pass steps
                                // every column holding a positive value, until the difference
                                // falls to the threshold or no column is positive.
                                bool bChanged = false;
                                for (int j = 0; j < lCount; j++)
                                {
                                    strCode = listCode[j];
                                    dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                    if (dblArea > 0) {//循环到第一个存在图斑值则
                                        bChanged = true;
                                        dblArea += dblMinAreaAdd;//获取该图斑值
                                        DataRow dr = DtDes.Rows[i];
                                        // The database is written first and the DataRow second, so
                                        // the next read of this column sees the stepped value.
                                        UpdaeDataRow(strDesTbl, dr, strCode, dblArea.ToString());
                                        dr[strCode] = dblArea;
                                        dblAreaTemp -= dblMinAreaAdd;
                                    }
                                    if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                        break;
                                    }
                                }
                                if (Math.Abs(dblAreaTemp) <= dblFldArea1) {//差值绝对值小于零界线
                                    break;
                                }
                                if (!bChanged) {
                                    break;
                                }
                            }
                        }
                    }

                    //优先变化支一级，然后再支二级
                    if (listCode1.Count > 0)//若大于1地类存在
                    {
                        // Only columns above one unit are stepped here, so small classes keep
                        // their values. Example: leaves 6.00 and 3.97 with a difference of +0.03
                        // become 6.01, then 3.98, then 6.02 on the second pass.
                        while (Math.Abs(dblAreaTemp) > dblFldArea1)//差值绝对值大于零界线时
                        {
                            for (int j = 0; j < listCode1.Count; j++)//开始循环
                            {
                                strCode = listCode1[j];//地类代码
                                dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);//该图斑值
                                // A negative step that would cross zero is clamped to 0, while the
                                // difference is still reduced by a full step.
                                if (dblArea >= dblFldArea1)
                                {
                                    dblArea = dblArea + dblMinAreaAdd;//该图斑值
                                    if (dblArea <= 0) {
                                        dblArea = 0;
                                    }
                                    //修改该图斑值
                                    CommApi.xcKeepPoint(ref dblArea, (short)shPoint);
                                    UpdaeDataRow(strDesTbl, DtDes.Rows[i], strCode, dblArea.ToString());
                                    DtDes.Rows[i][strCode] = dblArea;
                                    dblAreaTemp -= dblMinAreaAdd;//差值改变
                                    //直到差值绝对值小于零界线，此时跳出图斑值修改
                                    if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                        break;
                                    }
                                }
                            }
                            if (Math.Abs(dblAreaTemp) < dblFldArea1) {//差值小于零界线时，再次跳出差值循环
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Stops once a pass steps no class, for example when every class of the
                        // row rounded to zero while its total did not.
                        while (Math.Abs(dblAreaTemp) > dblFldArea1)
                        {
                            bool bChanged = false;
                            for (int j = 0; j < lCount; j++)
                            {
                                strCode = listCode[j];
                                dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                if (dblArea >= dblFldArea1)
                                {
                                    bChanged = true;
                                    dblArea = dblArea + dblMinAreaAdd;
                                    if (dblArea <= 0) {
                                        dblArea = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dblArea, (short)shPoint);
                                    UpdaeDataRow(strDesTbl, DtDes.Rows[i], strCode, dblArea.ToString());
                                    DtDes.Rows[i][strCode] = dblArea;
                                    dblAreaTemp -= dblMinAreaAdd;
                                    if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                        break;
                                    }
                                }
                            }
                            if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                break;
                            }
                            if (!bChanged) {
                                break;
                            }
                        }
                    }
                    // Roll-up: each positive leaf value is added to every shorter column name down
                    // to four characters, rebuilding the parent columns zeroed earlier. Example:
                    // BM011 holding 3.98 adds 3.98 to BM01, while a four-character leaf such as
                    // BM12 adds nothing.
                    for (int j = 0; j < lCount; j++)//将土地细分的类化为0
                    {
                        strCode = listCode[j];
                        dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                        if (dblArea > 0)
                        {
                            strCode = strCode.Substring(0, strCode.Length - 1);//地类代码变成10
                            while (strCode.Length >= 4)
                            {
                                // Each prefix column must exist in the DataRow; otherwise the
                                // lookup throws, and the catch returns false for the whole call.
                                dblUpperArea = Convert.ToDouble(DtDes.Rows[i][strCode]);//获取地类为 10 时的图斑值
                                dblUpperArea += dblArea;//加上变化了的地类的值
                                UpdaeDataRow(strDesTbl, DtDes.Rows[i], strCode, dblUpperArea.ToString());//将 10 处图斑值更新
                                DtDes.Rows[i][strCode] = dblUpperArea;

                                strCode = strCode.Substring(0, strCode.Length - 1);
                            }
                        }
                    }
                }//end 遍历 walk cursor
            }
            catch(Exception ex)
            {
                // An exception stops every remaining row and returns false. Rows already written
                // stay changed.
                ex.ToString();
                return false;
            }
          
            return true;
        }

        /// <summary>
        /// 逐行调平土地利用表
        /// </summary>
        /// <param name="strDesTbl">生成的表名</param>
        /// <param name="DtSour">源表</param>
        /// <param name="DtDes">待生成的表</param>
        /// <param name="listCode">支二级，支一级中后缀为01,02,03,04</param>
        /// <param name="shPoint">保留的小数点的位数</param>
        /// <returns></returns>
        public bool BalanceEveryRow(string strDesTbl, DataTable DtSour, DataTable DtDes, List<string> listCode, int shPoint)
        {
            // Same algorithm as BalanceEveryRowPM, used by BalanceBaseStatTblEx for units other
            // than square metres. It differs in three ways: there are no empty-table checks; the
            // branch for an oversized total is capped at 10 passes and rounds each step with
            // xcKeepPoint; and exceptions are swallowed with true returned.
            if (string.IsNullOrEmpty(strDesTbl)) {
                return false;
            }

            string strCode = "";
            double dblArea = 0;
            double dblSinArea = 0;
            double dblArea1 = 0;
            double dblAreaTemp = 0;
            double dblUpperArea = 0;

            double dblFldArea = Math.Pow(0.1, shPoint);
            double dblMinAreaAdd = 0;
            double dblFldArea1 = Math.Pow(0.1, shPoint + 1);

            long lRowCount = 0;
            long lCount = 0;
            List<string> listCode1 = new List<string>();
            try
            {
                lCount = listCode.Count;
                long l = DtSour.Rows.Count;
                lRowCount = DtDes.Rows.Count;
                for (int i = 0; i < lRowCount; i++)//遍历 walk cursor
                {
                    dblSinArea = 0;
                    dblArea1 = 0;
                    listCode1.Clear();
                    for (int j = 0; j < lCount; j++)//遍历 地类  walk row  32 fld
                    {
                        strCode = listCode[j];
                        dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                        dblSinArea += dblArea;
                        if (dblArea > 1)
                        {
                            listCode1.Add(strCode);
                        }
                        if (strCode.Substring(0, 4) == "BM12") //find BM12
                        {
                            dblArea1 += dblArea;
                        }
                    }

                    //calclate balance value,balance 12 first,2 second
                    dblAreaTemp = Convert.ToDouble(DtDes.Rows[i]["土地总面积"]) - dblSinArea;
                    if (dblAreaTemp >= 0) {
                        dblMinAreaAdd = dblFldArea;
                    }
                    else {
                        dblMinAreaAdd = -dblFldArea;
                    }

                    // Same two cases as in BalanceEveryRowPM: a negative total skips the row, and
                    // a total more than twice the leaf sum steps every positive column.
                    if (Math.Abs(dblAreaTemp) > dblSinArea)
                    {
                        if (dblAreaTemp < 0)
                        {

                            strCode = DtDes.Rows[i]["座落单位代码"].ToString();//量算后报表
                            continue;
                        }
                        else if (dblAreaTemp > 0)
                        {
                            // x caps this branch at 10 passes. Any difference left after that is
                            // handled by the listCode1 loops below.
                            int x = 0;
                            while (dblAreaTemp > dblFldArea1)
                            {
                                x++;
                                if (x > 10) {
                                    break;
                                }
                                for (int j = 0; j < lCount; j++)
                                {
                                    strCode = listCode[j];
                                    dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                    if (dblArea > 0) {
                                        dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                        dblArea += dblMinAreaAdd;
                                        CommApi.xcKeepPoint(ref dblArea, (short)shPoint);
                                        DataRow dr = DtDes.Rows[i];
                                        UpdaeDataRow(strDesTbl, dr, strCode, dblArea.ToString());
                                        dr[strCode] = dblArea;

                                        dblAreaTemp -= dblMinAreaAdd;
                                    }
                                    if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                        break;
                                    }
                                }
                                if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                    break;
                                }
                            }
                        }
                    }
                    //直到差值为0，优先变化支一级，然后再支二级
                    if (listCode1.Count > 0)
                    {
                        // Columns above one unit absorb the remainder first. This loop has no
                        // no-progress check, so it depends on at least one such column staying at
                        // or above the threshold.
                        while (Math.Abs(dblAreaTemp) > dblFldArea1)
                        {
                            for (int j = 0; j < listCode1.Count; j++)
                            {
                                strCode = listCode1[j];
                                dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                if (dblArea >= dblFldArea1)
                                {
                                    dblArea = dblArea + dblMinAreaAdd;
                                    if (dblArea <= 0) {
                                        dblArea = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dblArea, (short)shPoint);
                                    UpdaeDataRow(strDesTbl, DtDes.Rows[i], strCode, dblArea.ToString());
                                    DtDes.Rows[i][strCode] = dblArea;
                                    dblAreaTemp -= dblMinAreaAdd;
                                    if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                        break;
                                    }
                                }
                            }
                            if ((Math.Abs(dblAreaTemp) < dblFldArea1)) {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Stops once a pass steps no class, for example when every class of the
                        // row rounded to zero while its total did not.
                        while (Math.Abs(dblAreaTemp) > dblFldArea1)
                        {
                            bool bChanged = false;
                            for (int j = 0; j < lCount; j++)
                            {
                                strCode = listCode[j];
                                dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                if (dblArea >= dblFldArea1)
                                {
                                    bChanged = true;
                                    dblArea = dblArea + dblMinAreaAdd;
                                    if (dblArea <= 0) {
                                        dblArea = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dblArea, (short)shPoint);
                                    UpdaeDataRow(strDesTbl, DtDes.Rows[i], strCode, dblArea.ToString());
                                    DtDes.Rows[i][strCode] = dblArea;
                                    dblAreaTemp -= dblMinAreaAdd;
                                    if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                        break;
                                    }
                                }
                            }
                            if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                break;
                            }
                            if (!bChanged) {
                                break;
                            }
                        }
                    }
                    // Rolls positive leaves up into their prefix columns, as in BalanceEveryRowPM.
                    for (int j = 0; j < lCount; j++)
                    {
                        strCode = listCode[j];
                        dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                        if (dblArea > 0) {

                            strCode = strCode.Substring(0, strCode.Length - 1);
                            while (strCode.Length >= 4) {
                                dblUpperArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                dblUpperArea += dblArea;
                                UpdaeDataRow(strDesTbl, DtDes.Rows[i], strCode, dblUpperArea.ToString());
                                DtDes.Rows[i][strCode] = dblUpperArea;

                                strCode = strCode.Substring(0, strCode.Length - 1);
                            }
                        }
                    }
                }//walk cursor
            }
            catch(Exception ex)
            {
                ex.ToString();
            }
            return true;
        }

        /// <summary>
        /// 逐行调平土地利用表
        /// </summary>
        /// <param name="strDesTbl">生成的表名</param>
        /// <param name="DtSour">源表</param>
        /// <param name="DtDes">待生成的表</param>
        /// <param name="listCode">支二级，支一级中后缀为01,02,03,04</param>
        /// <param name="shPoint">保留的小数点的位数</param>
        /// <returns></returns>
        public bool BalanceEveryRow1(string strDesTbl, DataTable DtSour, DataTable DtDes, List<string> listCode, int shPoint)
        {
            // Used by BalanceStatDataJbnt for units other than square metres. Its steps match
            // BalanceEveryRow, but it writes through UpdaeDataRow2, which takes its keys from
            // positions 1 to 3 and 6 of each DataRow.
            if (string.IsNullOrEmpty(strDesTbl)) {
                return false;
            }

            string strCode = "";
            double dblArea = 0;
            double dblSinArea = 0;
            double dblArea1 = 0;
            double dblAreaTemp = 0;
            double dblUpperArea = 0;

            double dblFldArea = Math.Pow(0.1, shPoint);
            double dblMinAreaAdd = 0;
            double dblFldArea1 = Math.Pow(0.1, shPoint + 1);

            long lRowCount = 0;
            long lCount = 0;
            List<string> listCode1 = new List<string>();
            try
            {
                lCount = listCode.Count;
                long l = DtSour.Rows.Count;
                lRowCount = DtDes.Rows.Count;
                for (int i = 0; i < lRowCount; i++)//遍历 walk cursor
                {
                    dblSinArea = 0;
                    dblArea1 = 0;
                    listCode1.Clear();
                    for (int j = 0; j < lCount; j++)//遍历 地类  walk row  32 fld
                    {
                        strCode = listCode[j];
                        dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                        dblSinArea += dblArea;
                        if (dblArea > 1)
                        {
                            listCode1.Add(strCode);
                        }
                        if (strCode.Substring(0, 4) == "BM12") //find BM12
                        {
                            dblArea1 += dblArea;
                        }
                    }

                    //calclate balance value,balance 12 first,2 second
                    dblAreaTemp = Convert.ToDouble(DtDes.Rows[i]["土地总面积"]) - dblSinArea;
                    if (dblAreaTemp >= 0) {
                        dblMinAreaAdd = dblFldArea;
                    }
                    else {
                        dblMinAreaAdd = -dblFldArea;

                    }

                    if (Math.Abs(dblAreaTemp) > dblSinArea)
                    {
                        if (dblAreaTemp < 0)
                        {

                            strCode = DtDes.Rows[i]["座落单位代码"].ToString();//量算后报表
                            continue;
                        }
                        else if (dblAreaTemp > 0)
                        {
                            int x = 0;
                            while (dblAreaTemp > dblFldArea1)
                            {
                                x++;
                                if (x > 10) {
                                    break;
                                }
                                for (int j = 0; j < lCount; j++)
                                {
                                    strCode = listCode[j];
                                    dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                    if (dblArea > 0) {
                                        dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                        dblArea += dblMinAreaAdd;
                                        CommApi.xcKeepPoint(ref dblArea, (short)shPoint);
                                        DataRow dr = DtDes.Rows[i];
                                        // UpdaeDataRow2 includes 土地总面积 in its WHERE clause. Only
                                        // leaf columns change here, so that match stays valid
                                        // across steps.
                                        UpdaeDataRow2(strDesTbl, dr, strCode, dblArea.ToString());
                                        dr[strCode] = dblArea;
                                        dblAreaTemp -= dblMinAreaAdd;
                                    }
                                    if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                        break;
                                    }
                                }
                                if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                    break;
                                }
                            }
                        }
                    }
                    //直到差值为0，优先变化支一级，然后再支二级
                    if (listCode1.Count > 0)
                    {
                        while (Math.Abs(dblAreaTemp) > dblFldArea1)
                        {
                            for (int j = 0; j < listCode1.Count; j++)
                            {
                                strCode = listCode1[j];
                                dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                if (dblArea >= dblFldArea1)
                                {
                                    dblArea = dblArea + dblMinAreaAdd;
                                    if (dblArea <= 0) {
                                        dblArea = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dblArea, (short)shPoint);
                                    UpdaeDataRow2(strDesTbl, DtDes.Rows[i], strCode, dblArea.ToString());
                                    DtDes.Rows[i][strCode] = dblArea;
                                    dblAreaTemp -= dblMinAreaAdd;
                                    if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                        break;
                                    }
                                }
                            }
                            if ((Math.Abs(dblAreaTemp) < dblFldArea1)) {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Stops once a pass steps no class, for example when every class of the
                        // row rounded to zero while its total did not.
                        while (Math.Abs(dblAreaTemp) > dblFldArea1)
                        {
                            bool bChanged = false;
                            for (int j = 0; j < lCount; j++)
                            {
                                strCode = listCode[j];
                                dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                if (dblArea >= dblFldArea1)
                                {
                                    bChanged = true;
                                    dblArea = dblArea + dblMinAreaAdd;
                                    if (dblArea <= 0) {
                                        dblArea = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dblArea, (short)shPoint);
                                    UpdaeDataRow2(strDesTbl, DtDes.Rows[i], strCode, dblArea.ToString());
                                    DtDes.Rows[i][strCode] = dblArea;
                                    dblAreaTemp -= dblMinAreaAdd;
                                    if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                        break;
                                    }
                                }
                            }
                            if (Math.Abs(dblAreaTemp) < dblFldArea1) {
                                break;
                            }
                            if (!bChanged) {
                                break;
                            }
                        }
                    }
                    // Rolls positive leaves up into their prefix columns, as in BalanceEveryRowPM.
                    for (int j = 0; j < lCount; j++)
                    {
                        strCode = listCode[j];
                        dblArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                        if (dblArea > 0) {

                            strCode = strCode.Substring(0, strCode.Length - 1);
                            while (strCode.Length >= 4) {
                                dblUpperArea = Convert.ToDouble(DtDes.Rows[i][strCode]);
                                dblUpperArea += dblArea;
                                UpdaeDataRow2(strDesTbl, DtDes.Rows[i], strCode, dblUpperArea.ToString());
                                DtDes.Rows[i][strCode] = dblUpperArea;

                                strCode = strCode.Substring(0, strCode.Length - 1);
                            }
                        }
                    }
                }//walk cursor
            }
            catch(Exception ex)
            {
                ex.ToString();
            }
            return true;
        }

        /// <summary>
        /// 调平土坡中详表
        /// </summary>
        /// <param name="strPMTbl">要调平的表名</param>
        /// <param name="strTblGQorMU">支过或支亩</param>
        /// <param name="dMinArea">最小面积，0.01</param>
        /// <param name="shPoint">保留小数点位数，2</param>
        /// <param name="strXZCode">行政区代码</param>
        /// <param name="nAreaUnit">亩/支</param>
        /// <returns></returns>
        private bool BalanceKTZ(string strPMTbl, string strTblGQorMU, double dMinArea, short shPoint, string strXZCode, AreaUnit nAreaUnit)
        {
            if (string.IsNullOrEmpty(strPMTbl)) {
                return false;
            }

            string strValue = "";
            string strSql = "";
            string str = "";
            string sXZCode = "";
            string strKey = "";
            double dArea = 0;
            double dFldArea = 0;
            double dDiffArea = 0;
            double dArea1 = 0;
            double dblFldArea = 0;
            
            long lRowCount = 0;
            long lCount = 0;
            long x = 0;
            long lFldCount = 0;
            List<string> listFld1 = new List<string>();

            string strFld = "";
            List<string> listFld2 = new List<string>();
            // The fixed column set of this table: seven BM class columns, three KB columns, their
            // total BMHJKB, and the area XZQZMJ. The same list drives the summary inserts at the
            // end.
            listFld2.Add("BM021");
            listFld2.Add("BM022");
            listFld2.Add("BM023");
            listFld2.Add("BM031");
            listFld2.Add("BM033");
            listFld2.Add("BM042");
            listFld2.Add("BM114");
            listFld2.Add("BM021KB");
            listFld2.Add("BM022KB");
            listFld2.Add("BM023KB");
            listFld2.Add("BMHJKB");
            listFld2.Add("XZQZMJ");
            // Skip threshold for per-row differences: shPoint 2 gives 0.1^3 × 5 = 0.005.
            double dblMin = Math.Pow(0.1, (shPoint + 1)) * 5;

            // For GQ and MU, ConvertAreaUnitEx returns statements for strTblGQorMU. Only entries
            // containing "=" are executed, each on a connection opened from StrConnectionDes. For
            // square metres listFld1 stays empty, so nothing runs.
            if (nAreaUnit == AreaUnit.AREA_UNITGQ)// 支过
            {
                listFld1 = ConvertAreaUnitEx(strTblGQorMU, listFld2, AreaUnit.AREA_UNITGQ, shPoint, m_statpara.StatDbType);
            }
            if (nAreaUnit == AreaUnit.AREA_UNITMU)//支亩
            {
                listFld1 = ConvertAreaUnitEx(strTblGQorMU, listFld2, AreaUnit.AREA_UNITMU, shPoint, m_statpara.StatDbType);
            }

            lCount = listFld1.Count;
            for (int i2 = 0; i2 < lCount; i2++)
            {
                string strExecSql = listFld1[i2];
                if (strExecSql.Contains("=")) {
                    CommApi.ExecuteSQL(CommApi.Open(m_statpara.StrConnectionDes), strExecSql, null);
                }
            }

            try
            {
                // Both sums cover rows whose XZQDM is the prefix followed by exactly six more
                // characters, so summary rows with shorter codes are left out.
                strSql = string.Format(@"select sum(XZQZMJ) as XZQZMJ1 from {0} where XZQDM like '{1}______'", strPMTbl, strXZCode);
                DataTable dtPmSum = CommApi.GetDataTable(m_statpara.DbConnectionDes, strSql);
                str = string.Format(@"select sum(XZQZMJ) as XZQZMJ1 from {0} where XZQDM like '{1}______'", strTblGQorMU, strXZCode);
                DataTable dtGqMuSum = CommApi.GetDataTable(m_statpara.DbConnectionDes, str);
                // The square-metre sum is converted to the target unit (divided by 10000 for GQ,
                // multiplied by 3/2000 for MU). For AREA_UNITM2, dArea stays 0.
                if (nAreaUnit == AreaUnit.AREA_UNITGQ)// 支过
                {
                    dArea = double.Parse(dtPmSum.Rows[0][0].ToString()) / 10000;
                }
                else if (nAreaUnit == AreaUnit.AREA_UNITMU)//支亩
                {
                    dArea = double.Parse(dtPmSum.Rows[0][0].ToString()) * 3 / 2000;
                }
                dFldArea = double.Parse(dtGqMuSum.Rows[0][0].ToString());
            }
            catch (Exception ex)
            {
                // A failed or empty sum is logged and leaves any value not yet read at 0.
                BaseServerDebug.yDebugStrTime(ex.Message);
            }

            CommApi.xcKeepPoint(ref dArea, shPoint);
            CommApi.xcKeepPoint(ref dFldArea, shPoint);
            // The difference is the converted square-metre total minus the current GQ or MU total.
            // The step is negative whenever this difference is below 0.001.
            dDiffArea = dArea - dFldArea;
            if (dDiffArea < 0.001) //不很准确
            {
                dArea1 = -dMinArea;
            }
            else
            {
                dArea1 = dMinArea;
            }

            if (nAreaUnit == AreaUnit.AREA_UNITGQ || nAreaUnit == AreaUnit.AREA_UNITMU)
            {
                // Region-level pass, run only when the difference is at least 0.01. Rows are
                // visited once each, largest XZQZMJ first, and each gets one step of dMinArea.
                // Example: a difference of 0.03 steps the three largest rows by 0.01.
                if (Math.Abs(dDiffArea) >= 0.01)
                {
                    try
                    {
                        strSql = string.Format(@"select XZQDM,XZQZMJ from {0} where XZQDM like '{1}%' order by XZQZMJ desc", strTblGQorMU, strXZCode);
                        DataTable dttemp = CommApi.GetDataTable(m_statpara.DbConnectionDes, strSql);
                        lRowCount = dttemp.Rows.Count;
                        for (int i3 = 0; i3 < lRowCount; i3++)
                        {
                            dFldArea = Convert.ToDouble(dttemp.Rows[i3]["XZQZMJ"]);
                            sXZCode = dttemp.Rows[i3]["XZQDM"].ToString();

                            dFldArea += dArea1;
                            dDiffArea -= dArea1;
                            // Stops at the first row the step would bring below 0.04. Later rows
                            // are smaller because of the descending order.
                            if (dFldArea < 0.04) {
                                break;
                            }

                            CommApi.xcKeepPoint(ref dFldArea, shPoint);
                            dttemp.Rows[i3]["XZQZMJ"] = dFldArea;
                            
                            // Writes the modified DataRow back through UpdaeDataRowEx, with XZQDM
                            // as the key column.
                            CommApi.UpdaeDataRowEx(m_statpara.DbConnectionDes, strTblGQorMU, dttemp.Rows[i3], "XZQDM", sXZCode);
                            if (Math.Abs(dDiffArea) < 0.001) {
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                    }
                }

                try
                {
                    // Per-row pass: the ten class and KB columns are stepped until their sum
                    // matches the row's XZQZMJ. BMHJKB is left out because it is recomputed
                    // afterwards.
                    List<string> listFld = new List<string>();
                    listFld.Add("BM021");
                    listFld.Add("BM022");
                    listFld.Add("BM023");
                    listFld.Add("BM031");
                    listFld.Add("BM033");
                    listFld.Add("BM042");
                    listFld.Add("BM114");
                    listFld.Add("BM021KB");
                    listFld.Add("BM022KB");
                    listFld.Add("BM023KB");
                    strSql = string.Format(@"select *  from {0} where XZQDM like '{1}%'", strTblGQorMU, strXZCode);
                    DataTable dtGqMu = CommApi.GetDataTable(m_statpara.DbConnectionDes, strSql);

                    lRowCount = dtGqMu.Rows.Count;
                    for (int i4 = 0; i4 < lRowCount; i4++)
                    {
                        dblFldArea = Convert.ToDouble(dtGqMu.Rows[i4]["XZQZMJ"]);
                        strKey = dtGqMu.Rows[i4]["XZQDM"].ToString();

                        dArea = 0;
                        lFldCount = listFld.Count;
                        for (int j = 0; j < lFldCount; j++)
                        {
                            strFld = listFld[j];
                            dArea = dArea + Convert.ToDouble(dtGqMu.Rows[i4][strFld]);
                        }
                        dDiffArea = dblFldArea - dArea;

                        // Rows already within dblMin of their total are left as they are.
                        if (Math.Abs(dDiffArea) < dblMin) {
                            continue;
                        }

                        if (dDiffArea < 0.001) //不准确
                        {
                            dArea1 = -dMinArea;
                        }
                        else
                        {
                            dArea1 = dMinArea;
                        }
                        // Columns are visited from BM023KB back to BM021. Values under 0.001, or
                        // ones a step would push below 0.01, are skipped and counted in x. At
                        // index 0, i6 is set to the count, which the loop decrement turns into the
                        // last index, unless x equals 7.
                        for (int i6 = (int)lFldCount - 1; i6 >= 0; i6--)
                        {
                            strFld = listFld[i6];
                            dFldArea = Convert.ToDouble(dtGqMu.Rows[i4][strFld]);
                            if (dFldArea < 0.001) {
                                x++;//zero number countor
                            }
                            else
                            {
                                dFldArea = dFldArea + dArea1;
                                if (dFldArea < 0.01) {
                                    x++;
                                }
                                else
                                {
                                    CommApi.xcKeepPoint(ref dFldArea, shPoint);
                                    dtGqMu.Rows[i4][strFld] = dFldArea;
                                    dDiffArea -= dArea1;
                                    // The row stops once its columns are within 0.01 of XZQZMJ.
                                    if (Math.Abs(dDiffArea) < 0.01) {
                                        break;
                                    }

                                    if (i6 == 0)
                                    {
                                        if (x == 7) {
                                            break;
                                        }
                                        i6 = (int)lFldCount;
                                    }
                                }
                            }
                        }
                        // The row is written back whether or not any column changed.
                        CommApi.UpdaeDataRowEx(m_statpara.DbConnectionDes, strTblGQorMU, dtGqMu.Rows[i4], "XZQDM", strKey);
                    }
                }
                catch (Exception ex)
                {
                    BaseServerDebug.yDebugStrTime(ex.Message);
                }

                // BMHJKB is recomputed for every row as the sum of the three KB columns. This runs
                // after the KB columns have been stepped, so the total reflects the new values.
                strSql = string.Format(@"update {0} set BMHJKB = BM021KB + BM022KB + BM023KB ", strTblGQorMU);
                try
                {
                    CommApi.ExecuteSQL(m_statpara.DbConnectionDes, strSql, null);
                }
                catch (Exception ex)
                {
                    BaseServerDebug.yDebugStrTime(ex.Message);
                }
            }

            lFldCount = listFld2.Count;
            // Column list for the insert: XZQDM and XZQMC, followed by the twelve listFld2 columns
            // in order.
            strKey = "(XZQDM,XZQMC";
            for (int i = 0; i < lFldCount; i++)
            {
                strKey += ",";
                strKey += listFld2[i];
            }
            strKey += ")";
            // First summary: rows with a 12-character XZQDM are grouped by their first nine
            // characters, named from BaseCode by matching 代码, and inserted as new rows with summed
            // columns. SqlGenerator supplies the substring expression for the database in use.
            str = this.SqlGenerator.GetFuncExpressionOfSubString("A.XZQDM", 9);
            strValue = "";
            strValue = string.Format(@"insert into {0}{1}  select {2}  as	XZQDM,b.代码名称  as XZQMC,", strTblGQorMU, strKey, str);
            for (int i7 = 0; i7 < lFldCount; i7++)
            {
                strSql = string.Format(@"sum({0})  as {1} ", listFld2[i7], listFld2[i7]);
                if (i7 < (lFldCount - 1)) {
                    strSql += ",\r\n";
                }
                strValue += strSql;
            }
            str = this.SqlGenerator.GetFuncExpressionOfSubString("a.XZQDM", 9);
            strSql = string.Format(@" from {0} a ,{1}{2} b where  {3}=b.代码 and a.XZQDM like '____________'  GROUP BY {3},b.代码名称", strTblGQorMU, m_statpara.StrblPrefix, "BaseCode", str);
            strValue += strSql;
            try
            {
                CommApi.ExecuteSQL(m_statpara.DbConnectionDes, strValue, null);
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.Message);
            }

            strValue = "";
            // Second summary: the same grouping at six characters. Both inserts read only
            // 12-character rows, so the nine-character rows just added are not counted again.
            str = this.SqlGenerator.GetFuncExpressionOfSubString("a.XZQDM", 6);
            strValue = string.Format(@"insert into {0}{1} select {2}  as	XZQDM,b.代码名称  as XZQMC,", strTblGQorMU, strKey, str);
            for (int i8 = 0; i8 < lFldCount; i8++)
            {
                strSql = string.Format(@"sum({0}) as  {1} ", listFld2[i8], listFld2[i8]);
                if (i8 < (lFldCount - 1)) {
                    strSql += ",\r\n";
                }
                strValue += strSql;
            }
            strSql = string.Format(@" from {0} a ,{1}{2} b where  {3}=b.代码 and a.XZQDM like '____________'  GROUP BY {3},b.代码名称", strTblGQorMU, m_statpara.StrblPrefix, "BaseCode", str);
            strValue += strSql;
            // Unlike the nine-character insert, a failure here is not caught. It reaches the
            // public BalanceKTZ, whose catch returns false.
            CommApi.ExecuteSQL(m_statpara.DbConnectionDes, strValue, null);

            return true;
        }

        /// <summary>
        /// 调平统计二级明细表
        /// </summary>
        /// <param name="strOutTable">输出的表名</param>
        /// <param name="listDLDM">最细分地类</param>
        /// <param name="nAreaUnit"></param>
        /// <returns></returns>
        public bool ProcessPEWY(string strOutTable, List<string> listDLDM, AreaUnit nAreaUnit)
        {
            if (string.IsNullOrEmpty(strOutTable)) {
                return false;
            }

            List<string> listFld = new List<string>();
            string strCode = "";
            List<string> listLowFld = new List<string>();
            List<string> listSumFld = new List<string>();
            List<string> listFld1 = new List<string>();
            string strclear = "";
            string strSum = "";
            string strOutTbl = "";
            string strKey = "";
            string strValue = "";
            string str = "";
            long lRowCount = 0;
            long lCount = 0;
            long lFldCount = 0;

            // Summary rows take their XZQMC from prefix+BaseCode.
            strOutTbl = m_statpara.StrblPrefix + "BaseCode";//获取统计代码对应表
            // strKey and listFld both hold XZQZMJ followed by BM plus each class code, in listDLDM
            // order. The insert column list and the selected sums must line up position by
            // position.
            strKey = "(XZQDM,XZQMC,XZQZMJ";
            listFld.Add("XZQZMJ");
            lRowCount = listDLDM.Count;
            for (int i = 0; i < lRowCount; i++)
            {
                strCode = listDLDM[i];
                listFld.Add("BM" + strCode);
                strKey += ",BM";
                strKey += strCode;
            }
            strKey += ")";

            lCount = listDLDM.Count;//地类个数
            lFldCount = listFld.Count;//调平的二级地类个数
            strSum = strOutTable;

            // For GQ and MU, the statements from ConvertAreaUnitEx run with that unit's decimal
            // places. For square metres listSumFld is empty, so no conversion runs.
            if (nAreaUnit == AreaUnit.AREA_UNITGQ) {
                listSumFld = ConvertAreaUnitEx(strSum, listFld, AreaUnit.AREA_UNITGQ, (int)m_statpara.LPointLenGQ, m_statpara.StatDbType);
            }
            if (nAreaUnit == AreaUnit.AREA_UNITMU) {
                listSumFld = ConvertAreaUnitEx(strSum, listFld, AreaUnit.AREA_UNITMU, (int)m_statpara.LPointLenMU, m_statpara.StatDbType);
            }
            lRowCount = listSumFld.Count;
            for (int j = 0; j < lRowCount; j++)
            {
                string strSql = listSumFld[j];
                if (strSql.Contains("=")) {
                    CommApi.ExecuteSQL(CommApi.Open(m_statpara.StrConnectionDes), strSql, null);
                }
            }

            listFld1.Add("XZQZMJ");
            // Splits the classes: codes with sub-classes join XZQZMJ in listFld1, and leaf codes
            // go to listLowFld. This needs m_listAllCode filled, as BalancePEWY does before
            // calling.
            for (int i = 0; i < lCount; i++)
            {
                strCode = listDLDM[i];
                if (IsExistLowFld(strCode)) {
                    listFld1.Add("BM" + strCode);
                }
                else {
                    listLowFld.Add("BM" + strCode);
                }
            }

            // When there are at least as many leaves as XZQZMJ plus parents, the listFld1 columns
            // are cleared with CommApi.ClearFld and SumTable is called with the leaves; otherwise
            // SumTable gets listFld1. Example: codes 01, 011, 012 give two entries on each side,
            // so the first branch runs.
            if (listLowFld.Count >= listFld1.Count)
            {
                strclear = CommApi.ClearFld(strSum, listFld1);
                CommApi.ExecuteSQL(m_statpara.DbConnectionDes, strclear, null);
                CommApi.SumTable(m_statpara.DbConnectionDes, strSum, listLowFld, "XZQZMJ", "XZQDM");
            }
            else
            {
                CommApi.SumTable(m_statpara.DbConnectionDes, strSum, listFld1, "XZQZMJ", "XZQDM");
            }
            // Appends nine-character and then six-character summary rows built from the
            // 12-character rows, as the private BalanceKTZ does.
            str = this.SqlGenerator.GetFuncExpressionOfSubString("a.XZQDM", 9);
            strclear = string.Format(@"insert into {0}{1} select {2}  as	XZQDM,b.代码名称 as XZQMC,", strSum, strKey, str);
            for (int i = 0; i < lFldCount; i++)
            {
                strValue = string.Format(@"sum({0}) as {1} ", listFld[i], listFld[i]);
                if (i < (lFldCount - 1)) {
                    strValue += ",\r\n";
                }
                strclear += strValue;
            }
            strValue = string.Format(@" from {0} a ,{1} b where  {2}=b.代码 and a.XZQDM like '____________'  GROUP BY {2},b.代码名称", strSum, strOutTbl, str);
            strclear += strValue;
            CommApi.ExecuteSQL(m_statpara.DbConnectionDes, strclear, null);

            str = this.SqlGenerator.GetFuncExpressionOfSubString("a.XZQDM", 6);//映射方式
            strclear = string.Format(@"insert into {0}{1} select {2} as	XZQDM,b.代码名称  as XZQMC,", strSum, strKey, str);
            for (int i = 0; i < lFldCount; i++)
            {
                strValue = string.Format(@"sum({0}) as {1} ", listFld[i], listFld[i]);
                if (i < (lFldCount - 1)) {
                    strValue += ",\r\n";
                }
                strclear += strValue;
            }
            strValue = string.Format(@" from {0} a ,{1} b where  {2}=b.代码 and a.XZQDM like '____________'  GROUP BY {2},b.代码名称", strSum, strOutTbl, str);
            strclear += strValue;
            CommApi.ExecuteSQL(m_statpara.DbConnectionDes, strclear, null);

            return true;
        }

        /// <summary>
        /// 更新数据行
        /// </summary>
        /// <param name="strTblName">表名</param>
        /// <param name="dr">数据行</param>
        /// <param name="strKey">键</param>
        /// <param name="strValue">键对应的值</param>
        /// <returns></returns>
        public bool UpdaeDataRow(string strTblName, DataRow dr, string strKey, string strValue)
        {
            if (string.IsNullOrEmpty(strTblName)) {
                return false;
            }

            // Keys come from positions 0 to 4 of the DataRow. The row must therefore have been
            // selected with 座落单位代码, 权属单位代码, 权属性质, 耕地类型 and 耕地坡度级 first, as BalanceEveryZL does.
            string strZldwdm = dr[0].ToString();
            string strQsdwdm = dr[1].ToString();
            string strQsxz = dr[2].ToString();
            string strGdlx = dr[3].ToString();
            if (string.IsNullOrEmpty(strGdlx)) {
                strGdlx = "";
            }
            string strGdpdj = dr[4].ToString();
            if (string.IsNullOrEmpty(strGdpdj)) {
                strGdpdj = "";
            }
            // Table, column and value are formatted into the text, while the five keys are passed
            // as parameters. Every database row sharing those key values receives the new value.
            string strSqlQuery = string.Format(@"Update {0} Set {1} = {2} where 座落单位代码 = @zldwdm and 权属单位代码 = @qsdwdm and 权属性质 = @qsxz and 耕地类型= @gdlx and 耕地坡度级 =@gdpdj", strTblName, strKey, strValue);
            System.Data.Common.DbCommand dbCommand = m_statpara.DbConnectionDes.CreateCommand();
            dbCommand.CommandText = strSqlQuery;
            AddParameter(dbCommand, "@zldwdm", strZldwdm);
            AddParameter(dbCommand, "@qsdwdm", strQsdwdm);
            AddParameter(dbCommand, "@qsxz", strQsxz);
            AddParameter(dbCommand, "@gdlx", strGdlx);
            AddParameter(dbCommand, "@gdpdj", strGdpdj);
            // The affected-row count is not checked, so true is returned even when no row matched.
            dbCommand.ExecuteNonQuery();
            return true;
        }

        /// <summary>
        /// Keyed on positions 0 to 2 plus the current 土地总面积 at position 3. BalanceStatDataJbnt
        /// calls it before changing that value in the DataRow, so the WHERE clause still finds the
        /// stored row.
        /// </summary>
        public bool UpdaeDataRow1(string strTblName, DataRow dr, string strKey, string strValue)
        {
            string strZldwdm = dr[0].ToString();
            string strQsdwdm = dr[1].ToString();
            string strQsxz = dr[2].ToString();
            double dblTdzmj = Convert.ToDouble(dr[3]);
            string strSqlQuery = string.Format(@"Update {0} Set {1} = {2} where 座落单位代码 = @zldwdm and 权属单位代码 = @qsdwdm and 权属性质 = @qsxz and 土地总面积= @tdzmj", strTblName, strKey, strValue);
            System.Data.Common.DbCommand dbCommand = m_statpara.DbConnectionDes.CreateCommand();
            dbCommand.CommandText = strSqlQuery;
            AddParameter(dbCommand, "@zldwdm", strZldwdm);
            AddParameter(dbCommand, "@qsdwdm", strQsdwdm);
            AddParameter(dbCommand, "@qsxz", strQsxz);
            AddParameter(dbCommand, "@tdzmj", dblTdzmj);
            dbCommand.ExecuteNonQuery();
            return true;
        }

        /// <summary>
        /// Reads keys from positions 1 to 3 and 土地总面积 from position 6. The DataRow's columns must
        /// be laid out so those positions hold 座落单位代码, 权属单位代码, 权属性质 and 土地总面积.
        /// </summary>
        public bool UpdaeDataRow2(string strTblName, DataRow dr, string strKey, string strValue)
        {
            string strZldwdm = dr[1].ToString();
            string strQsdwdm = dr[2].ToString();
            string strQsxz = dr[3].ToString();
            double dblTdzmj = Convert.ToDouble(dr[6]);
            string strSqlQuery = string.Format(@"Update {0} Set {1} = {2} where 座落单位代码 = @zldwdm and 权属单位代码 = @qsdwdm and 权属性质 = @qsxz  and 土地总面积= @tdzmj", strTblName, strKey, strValue);
            System.Data.Common.DbCommand dbCommand = m_statpara.DbConnectionDes.CreateCommand();
            dbCommand.CommandText = strSqlQuery;
            AddParameter(dbCommand, "@zldwdm", strZldwdm);
            AddParameter(dbCommand, "@qsdwdm", strQsdwdm);
            AddParameter(dbCommand, "@qsxz", strQsxz);
            AddParameter(dbCommand, "@tdzmj", dblTdzmj);
            dbCommand.ExecuteNonQuery();
            return true;
        }

        /// <summary>
        /// Creates the parameter through the command's own CreateParameter, so it matches whichever
        /// provider created the command.
        /// </summary>
        private static void AddParameter(System.Data.Common.DbCommand dbCommand, string strName, object value)
        {
            System.Data.Common.DbParameter param = dbCommand.CreateParameter();
            param.ParameterName = strName;
            param.Value = value;
            dbCommand.Parameters.Add(param);
        }
    }
}
