/*
 * Rolls per-city and per-county statistics tables up into shared "ALL" tables in the destination
 * database, then adds summary rows for a city or province code. CityStatData handles one city
 * code. For each enabled suffix (ZP/QP, ZG/QG or ZM/QM plus a length of 1 to 4) it deletes the
 * city's old rows, copies fresh rows from the city or county source tables, then adds sum rows.
 * ProviceStatData only adds sum rows. Every helper walks m_ListTbl and m_ListKey in step, so both
 * lists must be set before either call. CityStatData loads the prefix fields from StatPara, and
 * ProviceStatData reuses them when they are already set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data;
using Bridador.ServerDebugOper;

namespace Bridador.BaseStat
{
    public class CProAndCityStat : CBaseStat
    {
        /// <summary>
        /// The table prefix with the data prefix removed. An empty value means not yet loaded,
        /// which is what ProviceStatData tests.
        /// </summary>
        private string m_strCityPrefix = "";
        private string m_strDataPrefix = "";
        private string m_strTblPrefix = "";
        /// <summary>
        /// Parallel to m_ListKey: index i pairs a table-name part with the key column used in its
        /// LIKE filters. Both lists must be non-null and of equal length.
        /// </summary>
        public List<string> m_ListTbl = null;
        public List<string> m_ListKey = null;
        /// <summary>
        /// Set only by CityStatData and read only by InsertData, to choose how a missing ALL table
        /// is created.
        /// </summary>
        private StatDbType m_statDbType;
        /// <summary>
        /// Returns false for an empty code or name, otherwise true whatever the helpers did; their
        /// failures are logged or ignored. The helpers cut strCode, so it should be a full code
        /// such as 320100.
        /// </summary>
        public bool CityStatData(string strCode, string strName)
        {
            if (string.IsNullOrEmpty(strCode) || string.IsNullOrEmpty(strName))
            {
                return false;
            }
            m_strDataPrefix = this.StatPara.StrDataPrefix;
            m_strTblPrefix = this.StatPara.StrblPrefix;
            m_statDbType = this.StatPara.StatDbType;
            // Every occurrence of the data prefix is removed: table prefix "P1X" with data prefix
            // "X" gives city prefix "P1".
            m_strCityPrefix =m_strTblPrefix.Replace(m_strDataPrefix, "");
            string strTbl = "";
            long lPointLengthPM = this.StatPara.LPointLenPM;
            long lPointLengthGQ = this.StatPara.LPointLenGQ;
            long lPointLengthMU = this.StatPara.LPointLenMU;
            string strSubject = this.StatPara.StrSubject;

            // Only lengths 1 to 4 enable a group. With LPointLenPM 2 the suffixes are ZP2 and then
            // QP2, and each goes through delete, copy and sum in that order.
            if (lPointLengthPM > 0 && lPointLengthPM < 5)
            {
                strTbl = string.Format("ZP{0}", lPointLengthPM);
                DeleteData(strCode, strTbl);
                CopyCountyDataEx(strCode, strTbl, strSubject);
                AddAllTblSumRow(strCode, strName, strTbl);

                strTbl = string.Format("QP{0}", lPointLengthPM);
                DeleteData(strCode, strTbl);
                CopyCountyDataEx(strCode, strTbl, strSubject);
                AddAllTblSumRow(strCode, strName, strTbl);
            }

            if (lPointLengthGQ > 0 && lPointLengthGQ < 5)
            {
                strTbl = string.Format("ZG{0}", lPointLengthGQ);

                DeleteData(strCode, strTbl);
                CopyCountyDataEx(strCode, strTbl, strSubject);
                AddAllTblSumRow(strCode, strName, strTbl);

                strTbl = string.Format("QG{0}", lPointLengthGQ);
                DeleteData(strCode, strTbl);
                CopyCountyDataEx(strCode, strTbl, strSubject);
                AddAllTblSumRow(strCode, strName, strTbl);

            }

            if (lPointLengthMU > 0 && lPointLengthMU < 5)
            {
                strTbl = string.Format("ZM{0}", lPointLengthMU);
                DeleteData(strCode, strTbl);
                CopyCountyDataEx(strCode, strTbl, strSubject);
                AddAllTblSumRow(strCode, strName, strTbl);

                strTbl = string.Format("QM{0}", lPointLengthMU);
                DeleteData(strCode, strTbl);
                CopyCountyDataEx(strCode, strTbl, strSubject);
                AddAllTblSumRow(strCode, strName, strTbl);
            }

            if (lPointLengthGQ == 0 && lPointLengthMU == 0 && lPointLengthPM == 0)
            {
                strTbl = "";
                DeleteData(strCode, strTbl);
                CopyCountyDataEx(strCode, strTbl, strSubject);
                AddAllTblSumRow(strCode, strName, strTbl);
            }
            return true;
        }
        /// <summary>
        /// Adds only sum rows for a province code over the same suffixes; it neither deletes nor
        /// copies rows. Returns false only for an empty code or name.
        /// </summary>
        public bool ProviceStatData(string strCode, string strName)
        {
            if (string.IsNullOrEmpty(strCode)
               || string.IsNullOrEmpty(strName))
            {
                return false;
            }
            string strTbl = "";
            long lPointLengthPM = this.StatPara.LPointLenPM;
            long lPointLengthGQ = this.StatPara.LPointLenGQ;
            long lPointLengthMU = this.StatPara.LPointLenMU;

            // Reuses prefixes left by an earlier CityStatData. m_statDbType is not loaded here,
            // and this path never reaches InsertData, its only reader.
            if (m_strCityPrefix == "")
            {
                m_strDataPrefix = this.StatPara.StrDataPrefix;
                m_strTblPrefix = this.StatPara.StrblPrefix;
                m_strCityPrefix = m_strTblPrefix.Replace(m_strDataPrefix, "");
            }

            if (lPointLengthPM > 0 && lPointLengthPM < 5)
            {
                strTbl = string.Format("ZP{0}", lPointLengthPM);

                AddAllTblSumRow(strCode, strName, strTbl);

                strTbl = string.Format("QP{0}", lPointLengthPM);

                AddAllTblSumRow(strCode, strName, strTbl);
            }

            if (lPointLengthGQ > 0 && lPointLengthGQ < 5)
            {
                strTbl = string.Format("ZG{0}", lPointLengthGQ);

                AddAllTblSumRow(strCode, strName, strTbl);

                strTbl = string.Format("QG{0}", lPointLengthGQ);

                AddAllTblSumRow(strCode, strName, strTbl);

            }

            if (lPointLengthMU > 0 && lPointLengthMU < 5)
            {
                strTbl = string.Format("ZM{0}", lPointLengthMU);
                AddAllTblSumRow(strCode, strName, strTbl);

                strTbl = string.Format("QM{0}", lPointLengthMU);
                AddAllTblSumRow(strCode, strName, strTbl);
            }

            return true;
        }

        /// <summary>
        /// For each table in m_ListTbl whose name lacks "FRDTDLY" and whose ALL table exists,
        /// deletes the rows keyed by the first four characters of the code. Returns false only for
        /// null or blank arguments; SQL errors are logged and true is returned.
        /// </summary>
        private bool DeleteData(string strCityCode, string strPostfix)
        {
            if (strCityCode == null || strPostfix == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(strCityCode)
                || string.IsNullOrWhiteSpace(strPostfix))
            {
                return false;
            }
            string strAllTblPrefix = m_strCityPrefix;
          
            // A one-character scale string drops the last character of the city prefix: "P1"
            // becomes "P", so table TBL with suffix ZP2 maps to "PALLTBL_ZP2". CopyCountyDataEx
            // and AddAllTblSumRow repeat this rule, and all three must agree.
            if (this.StatPara.StrScale.Length==1)
            {
                strAllTblPrefix = m_strCityPrefix.Substring(0, m_strCityPrefix.Length - 1);
            }

            string strTbl = "";
            string strKey = "";
            string strAllTbl = "";
            string strSql = "";
            // The pattern has no wildcard, so code 320100 removes only keys equal to "3201", not
            // "320102".
            strCityCode =strCityCode.Substring(0, 4);
            long lTblNum = m_ListTbl.Count;
            try
            {
                for (int i = 0; i < lTblNum; ++i)
                {
                    strTbl = m_ListTbl[i];
                    strKey = m_ListKey[i];
                    if (!strTbl.Contains("FRDTDLY"))
                    {
                        strAllTbl = string.Format("{0}ALL{1}_{2}", strAllTblPrefix, strTbl, strPostfix);
                        if (!IsTblExist(strAllTbl))
                        {
                            continue;
                        }
                        if (strTbl == "JBNTBHKQKTJ")
                        {
                            strSql = string.Format("delete from {0} where {1} LIKE '{2}' ", strAllTbl, strKey, strCityCode);
                        }
                        else
                        {
                            strSql = string.Format("delete from {0} where {1} LIKE '{2}' ", strAllTbl, strKey, strCityCode);
                        }
                    }
                    CommApi.ExecuteSQL(this.StatPara.DbConnectionDes, strSql);
                }
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.Message + "\r\n" + ex.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// Fills each ALL table for one city. For each table it first looks for a city-level source
        /// table; if one exists, the city's rows are replaced from it. Otherwise each county that
        /// has a source table is replaced in turn. Returns false only for null or blank arguments,
        /// a blank subject included; errors per table are logged and skipped.
        /// </summary>
        private bool CopyCountyDataEx(string strCityCode, string strPostfix, string strSubject)
        {
            if (strCityCode == null || strPostfix == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(strCityCode)
                || string.IsNullOrWhiteSpace(strPostfix)
                || string.IsNullOrWhiteSpace(strSubject))
            {
                return false;
            }
            string strAllTblPrefix = m_strCityPrefix;
            if (this.StatPara.StrScale.Length == 1)
            {
                strAllTblPrefix = m_strCityPrefix.Substring(0, m_strCityPrefix.Length - 1);
            }
            string strTbl = "";
            string strKey = "";
            string strCurAllTbl = "";
            string strAllTbl = "";
            string strSql = "";
            long lCountyNum = 0;
            long lTblNum = 0;
            string strCityNumCode = "";
            string strCityCodeTmp = "";
            List<string> lstCountyCode = new List<string>();
            // The table prefix minus the subject (or the fake subject when one is set) and minus
            // the data prefix, trimmed, gives the value passed to GetAllConutyCode.
            string strTDTM = m_strTblPrefix.Replace(this.StatPara.StrSubject, "");

            if (!string.IsNullOrWhiteSpace(this.StatPara.StrFakeSubject))
            {
                strTDTM = m_strTblPrefix.Replace(this.StatPara.StrFakeSubject, "");
            }
            strTDTM = strTDTM.Replace(m_strDataPrefix, "");
            strTDTM = strTDTM.Trim();
            // The value is kept only at 4 to 8 characters and then cut to its first four. A
            // remainder of "20201" gives "2020"; "123" or "123456789" give an empty string.
            if (!string.IsNullOrWhiteSpace(strTDTM))
            {
                if (strTDTM.Length < 4 || strTDTM.Length >= 9)
                {
                    strTDTM = "";
                }
                else
                {
                    strTDTM = strTDTM.Substring(0, 4);
                }
            }
            else
            {
                strTDTM = "";
            }
            lTblNum = m_ListTbl.Count;
            GetAllConutyCode(strCityCode, strTDTM, ref lstCountyCode);
            // Drops the last two digits: 320100 gives "3201", the prefix used by the city-level
            // delete and select.
            strCityNumCode = strCityCode.Substring(0, strCityCode.Length - 2);
            lCountyNum = lstCountyCode.Count;
            string strCountyCode = "";
            for (int i = 0; i < lTblNum; ++i)
            {
                strTbl = m_ListTbl[i];
                strKey = m_ListKey[i];
                strCityCodeTmp = strCityCode;
                // Puts the city code where the data prefix stood: "P1X" with data prefix "X" and
                // code 320100 gives "P1320100".
                strCountyCode = m_strTblPrefix.Replace(m_strDataPrefix, strCityCode);
                strCurAllTbl = string.Format("{0}{1}_{2}", strCountyCode, strTbl, strPostfix);
                // When the city has its own source table, the continue below skips the county loop
                // for this table.
                if (IsTblExist(strCurAllTbl))
                {
                    //删除旧数据
                    strAllTbl = string.Format("{0}ALL{1}_{2}", strAllTblPrefix, strTbl, strPostfix);

                    bool isAllTblExist = false;
                    try
                    {
                        isAllTblExist = IsTblExist(strAllTbl);
                        if (isAllTblExist)
                        {
                            // Removes every row of the city from the ALL table, county rows
                            // included, before the city table's rows go in.
                            strSql = string.Format("delete from {0} where {1} LIKE '{2}%'", strAllTbl, strKey, strCityNumCode);
                            ExecuteSQL(strSql);
                        }
                    }
                    catch (Exception ex)
                    {
                        BaseServerDebug.yDebugStrTime(ex.Message);
                    }
                    try
                    {
                        //插入新数据

                        bool isQlss = strSubject.IndexOf("LU") == 0;


                        // Unless the subject starts with "LU", tables whose names contain FRD or
                        // TDLYTZ, and the five tables listed below, get no insert. Their old rows
                        // have already been deleted above.
                        if ((!isQlss) && (strTbl.Contains("FRD") || strTbl.Contains("TDLYTZ")))
                        {
                        }
                        else
                        {
                            if ((!isQlss) && (strTbl == "TDLYJGTZ" || strTbl == "ZDJSXM" || strTbl == "TDZZZDXM" || strTbl == "XZJSYD" || strTbl == "BALANCE"))
                            {
                            }
                            else
                            {
                                strSql = string.Format("select * from {0} where {1} LIKE '{2}%'", strCurAllTbl, strKey, strCityNumCode);
                                if (!InsertData(strSql, strAllTbl, isAllTblExist))
                                {
                                    BaseServerDebug.yDebugStrTime("插入市级数据失败:" + strCurAllTbl);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        BaseServerDebug.yDebugStrTime(ex.Message);
                    }
                    continue;
                }
                else
                {
                    // Reached only when there is no city-level table. Each county code from
                    // GetAllConutyCode is tried, and counties without a source table are skipped.
                    for (int j = 0; j < lCountyNum; ++j)
                    {
                        strCountyCode = lstCountyCode[j];
                        strCityCodeTmp = lstCountyCode[j];
                        strCountyCode = m_strTblPrefix.Replace(m_strDataPrefix, strCountyCode);
                        strCurAllTbl = string.Format("{0}{1}_{2}", strCountyCode, strTbl, strPostfix);
                        if (IsTblExist(strCurAllTbl))
                        {
                            strAllTbl = string.Format("{0}ALL{1}_{2}", strAllTblPrefix, strTbl, strPostfix);

                            bool isAllTblExist = false;
                            try
                            {
                                // Checked again for each county: the first county may create the
                                // ALL table through InsertData, and later counties then insert
                                // into it.
                                isAllTblExist = IsTblExist(strAllTbl);
                                if (isAllTblExist)
                                {
                                    //去除县市级代码相同的记录
                                    if (strTbl == "JBNTBHKQKTJ")
                                    {
                                        // For JBNTBHKQKTJ, every key that starts with the county
                                        // code is removed, whatever its length.
                                        strSql = string.Format("delete from {0} where {1} LIKE '{2}%' ", strAllTbl, strKey, strCityCodeTmp);
                                    }
                                    else
                                    {
                                        // Each _ matches exactly one character, so county 320102
                                        // matches "320102001" and "320102" itself, but not
                                        // "32010201".
                                        strSql = string.Format("delete from {0} where {1} LIKE '{2}___' or  {3} LIKE '{4}'", strAllTbl, strKey, strCityCodeTmp, strKey, strCityCodeTmp);
                                    }
                                    ExecuteSQL(strSql);
                                }
                            }
                            catch (Exception ex)
                            {
                                BaseServerDebug.yDebugStrTime(ex.Message);
                            }
                            //插入新数据
                            try
                            {
                                // "LU" is tested with IndexOf == 0, the same as the city-level
                                // branch.
                                bool isQlss = strSubject.IndexOf("LU") == 0;
                                if ((!isQlss) && (strTbl.Contains("FRD") || strTbl.Contains("TDLYTZ")))
                                {
                                }
                                else
                                {
                                    if ((!isQlss) && (strTbl == "TDLYJGTZ" || strTbl == "ZDJSXM" || strTbl == "TDZZZDXM" || strTbl == "XZJSYD" || strTbl == "BALANCE"))
                                    { }
                                    else
                                    {
                                        if (strTbl == "JBNTBHKQKTJ")
                                        {
                                            // For JBNTBHKQKTJ the select takes every row of the
                                            // whole city by its four-digit prefix, not just this
                                            // county's rows.
                                            strSql = string.Format("select * from {0} where {1} LIKE '{2}%'", strCurAllTbl, strKey, strCityNumCode);
                                        }
                                        else
                                        {
                                            strSql = string.Format("select * from {0} where {1} LIKE '{2}___' or {3} LIKE '{4}'", strCurAllTbl, strKey, strCityCodeTmp, strKey, strCityCodeTmp);
                                        }
                                        if (!InsertData(strSql, strAllTbl, isAllTblExist))
                                        {
                                            BaseServerDebug.yDebugStrTime("插入县级数据失败:" + strCurAllTbl);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                BaseServerDebug.yDebugStrTime(ex.Message);
                            }
                        }
                    }

                }

            }
            return true;
        }
        /// <summary>
        /// For each table whose ALL table exists, adds the sum row when the key column is XZQDM,
        /// and passes the five named tables to AddSolidSumRows. A blank postfix or argument returns
        /// false before any work.
        /// </summary>
        private bool AddAllTblSumRow(string strCode, string strName, string strPostfix)
        {
            if (strCode == null || strName == null || strPostfix == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(strCode) || string.IsNullOrWhiteSpace(strName) || string.IsNullOrWhiteSpace(strPostfix))
            {
                return false;
            }
            string strAllTblPrefix = m_strCityPrefix;
            if (this.StatPara.StrScale.Length == 1)
            {
                strAllTblPrefix = m_strCityPrefix.Substring(0, m_strCityPrefix.Length - 1);
            }
            string strAllTbl = "";
            string strTbl = "";
            string strKey = "";
            long lTblNum = m_ListTbl.Count;

            for (int i = 0; i < lTblNum; ++i)
            {
                strTbl = m_ListTbl[i];
                strKey = m_ListKey[i];
                strAllTbl = string.Format("{0}ALL{1}_{2}", strAllTblPrefix, strTbl, strPostfix);
                if (IsTblExist(strAllTbl))
                {
                    if (strKey == "XZQDM")
                    {
                        AddSumRow(strCode, strName, strAllTbl, strKey);
                    }

                    // These are the same five tables that CopyCountyDataEx leaves without an
                    // insert unless the subject starts with "LU".
                    if ((strTbl == "BALANCE" || strTbl == "TDLYJGTZ" || strTbl == "ZDJSXM" || strTbl == "XZJSYD" || strTbl == "TDZZZDXM"))
                    {
                        AddSolidSumRows(strCode, strName, strAllTbl);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Replaces the summary row of a province or city code in one ALL table. It deletes the old
        /// summary row, fills the template read by CommApi.ReadStatSql with level, name, code and
        /// parent name, runs it, then deletes the row keyed by the full code.
        /// </summary>
        private bool AddSumRow(string strCode, string strName, string strTblName, string strKey)
        {
            if (string.IsNullOrEmpty(strCode)
                || string.IsNullOrEmpty(strName)
                || string.IsNullOrEmpty(strTblName)
                || string.IsNullOrEmpty(strKey))
            {
                return false;
            }
            string strSql = "";
            string strIndex = "";
            string strGBDM6 = "";
            int nLen = strCode.Length;
            // Four characters or fewer are rejected, because the level comes from the trailing
            // zeros of a longer code.
            if (nLen <= 4)
            {
                BaseServerDebug.yDebugStrTime("省市级代码长度小于4");
                return false;
            }
            // Province code 320000 gives level "2", code "32__" and a delete of key "32". City
            // code 320100 gives level "4", code "3201__" and a delete of key "3201".
            if (strCode.Substring(nLen - 4) == "0000")
            {
                strIndex = "2";
                string strTemp = strCode.Substring(0, 2);
                strGBDM6 = strTemp + "__";
                strSql = string.Format("delete from {0} where {1} LIKE '{2}'", strTblName, strKey, strTemp);
            }
            else if (strCode.Substring(nLen - 2) == "00")
            {
                strIndex = "4";
                string strTemp = strCode.Substring(0, 4);
                strGBDM6 = strTemp + "__";
                strSql = string.Format("delete from {0} where {1} LIKE '{2}'", strTblName, strKey, strTemp);
            }
            ExecuteSQL(strSql);
            string strAllTab;
            // Takes the template name from "ALL" up to the last underscore: "PALLTBL_ZP2" gives
            // "ALLTBL".
            strAllTab = strTblName.Substring(strTblName.IndexOf("ALL"), strTblName.LastIndexOf("_") - strTblName.IndexOf("ALL"));

            // A null result means there is no template for this table, and the old summary row has
            // already been deleted by then.
            strSql = CommApi.ReadStatSql(this.StatPara.StrMainPath, this.StatPara.StrSubject, strAllTab, this.StatPara.StatDbType, "_secondfun_");
            if (strSql == null)
            {
                BaseServerDebug.yDebugStrTime(string.Format("没有找到表{0}的省市级汇总语句",strAllTab));
                return false;
            }
            if (strIndex == "2")
            {
                // A province row has no parent, so the placeholder becomes a blank.
                strSql = strSql.Replace("ParentXZQMC", " ");
            }
            else if (strIndex == "4")
            {
                // The year is the four characters after the subject in the table name. When "ALL"
                // starts at index 13 or later, the lookup ignores the year and uses distinct. The
                // parent code is the first two digits plus "0000", e.g. "320000".
                string strYear = strTblName.Substring(this.StatPara.StrSubject.Length, 4);
                int nindex = strTblName.IndexOf(strAllTab);
                string strSql2 = "";
                if ((nindex - 4) >= 9)
                {
                    strSql2 = string.Format("select distinct 代码名称 from bridador_regioncode where 代码={0}", strGBDM6.Substring(0, 2) + "0000");
                }
                else
                {
                    strSql2 = string.Format("select 代码名称 from bridador_regioncode where 年度={0} and 代码={1}", strYear, strGBDM6.Substring(0, 2) + "0000");
                }
                DataTable dt2 = CommApi.GetDataTable(this.StatPara.DbConnectionBsCd, strSql2);

                // When the lookup finds nothing, ParentXZQMC stays in the SQL unchanged.
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    string strPName = dt2.Rows[0][0].ToString();
                    strSql = strSql.Replace("ParentXZQMC", strPName);
                }

            }
            // Plain, case-sensitive substring replacements: every "Index", "Name" or "Code" in the
            // template is rewritten, and the template table name becomes the real one, "ALLTBL" to
            // "PALLTBL_ZP2".
            strSql = strSql.Replace("Index", strIndex);
            strSql = strSql.Replace(strAllTab, strTblName);
            strSql = strSql.Replace("Name", strName);
            strSql = strSql.Replace("Code", strGBDM6);

            ExecuteSQL(strSql);
            // Finally removes any row whose key is exactly the full code, e.g. 320100.
            strSql = string.Format("delete from {0} where {1} LIKE '{2}'", strTblName, strKey, strCode);
            ExecuteSQL(strSql);
            return true;
        }

        /// <summary>
        /// Only checks that its three arguments are non-empty and returns that result; it runs no
        /// SQL.
        /// </summary>
        private bool AddSolidSumRows(string strCode, string strName, string strTblName)
        {
            if (string.IsNullOrEmpty(strCode))
            {
                return false;
            }
            if (string.IsNullOrEmpty(strName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(strTblName))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Appends the rows of strSrcSql to strAllTbl, or creates strAllTbl from them when bIsExist
        /// is false. Returns false only for empty arguments.
        /// </summary>
        private bool InsertData(string strSrcSql, string strAllTbl, bool bIsExist)
        {
            if (string.IsNullOrEmpty(strSrcSql) || string.IsNullOrEmpty(strAllTbl))
            {
                return false;
            }
            string strSql = "";
            if (bIsExist)
            {
                // The source select uses *, so the ALL table's columns must line up with the
                // source table's in order and type.
                strSql = string.Format("insert into   {0}  {1} ", strAllTbl, strSrcSql);
            }
            else
            {
                // Creation follows m_statDbType: SELECT INTO for Access and SQL Server, CREATE
                // TABLE AS for Oracle.
                switch (m_statDbType)
                {
                    case StatDbType.DB_TYPE_ACCESS:
                    case StatDbType.DB_TYPE_SQL:
                         strSql = string.Format("select *  into   {0} from ( {1} ) as tt", strAllTbl, strSrcSql);
                        break;
                    case StatDbType.DB_TYPE_ORACLE:
                         strSql = string.Format("create  table   {0} as   {1} ", strAllTbl, strSrcSql);
                        break;  
                    default:
                        break;
                }
                

            }
            // Errors are only logged here, so a true result does not show that any rows were
            // written, and the callers' failure logs fire only on empty input.
            try
            {
                ExecuteSQL(strSql);
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.Message);
            }
            return true;
        }
    }
}
