/*
 * Builds summary statistics tables in a destination database by reading stored SQL statements,
 * rewriting their table names and then running them, with an area unit, a decimal count and a
 * zoning or ownership mode shaping each result. Init must be called first: it stores the StatPara
 * that holds the connections, the table prefix and the decimal settings, and it picks the
 * SqlGenerator for the database type. The CountryDistillPopedom variants rebuild the prefix +
 * "BaseCode" code table from dictionary and region sources, and the Stat methods rewrite the token
 * "BaseCode" in their SQL to point at it. Data is read through the Other connection, or through
 * the BsCd connection when one is set, and every write goes through DbConnectionDes.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;

using System.Data.Common;
using Bridador.BaseStat;
using Bridador.BaseOper;
using Bridador.ServerDebugOper;

namespace Bridador.BaseStat
{
    /// <summary>
    /// Every helper here reads m_statPara without a null check, so each public method except the
    /// constructor expects Init to have returned true first.
    /// </summary>
    public class CBaseStat
    {
        /// <summary>
        /// Holds the connections, prefixes, decimal counts and log that Init receives; it is also
        /// reachable through the StatPara property.
        /// </summary>
        public StatPara m_statPara;

        public StatPara StatPara
        {
            get
            {
                return m_statPara;
            }
        }

        /// <summary>
        /// Stays "" until Init sets it to prefix + "BaseCode". The Stat methods rewrite the SQL
        /// token "BaseCode" only when this is non-empty, so before Init that rewrite is skipped.
        /// </summary>
        protected string m_strBaseCode;
        /// <summary>
        /// Starts as a NoneSqlGenerator so that the property never returns null; Init replaces it
        /// with the generator for StatPara.StatDbType.
        /// </summary>
        private SqlGenerator m_SqlGenerator = new NoneSqlGenerator();
        /// <summary>
        /// Supplies the database-specific pieces: the double and long-integer type names, the
        /// rounding rewrite for double expressions, and the column format template used by
        /// ConvertAreaUnitEx.
        /// </summary>
        protected SqlGenerator SqlGenerator
        {
            get
            {
                return m_SqlGenerator;
            }
        }

        public CBaseStat()
        {
            m_strBaseCode = "";
        }

        ~CBaseStat()
        {

        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// a'b becomes a''b. A null input is returned unchanged.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        //初始化连接
        public bool Init(StatPara statPara)
        {
            // Only DbConnectionDes and DbConnectionOther are required here. DbConnectionBsCd may
            // be null, and the query methods then fall back to the Other connection.
            if (statPara.DbConnectionDes == null || statPara.DbConnectionOther == null)
            {
                BaseServerDebug.yDebugStrTime("参数初始化失败");
                return false;
            }
            m_statPara = new StatPara();
            if (m_statPara == null)
            {
                BaseServerDebug.yDebugStrTime("汇总参数构造失败!");
                return false;
            }
            // The StatPara created just above is discarded; from here on the instance uses the
            // caller's parameters.
            m_statPara = statPara;
            // The code table's name is derived once here, and the Stat methods use it to rewrite
            // "BaseCode" in their SQL.
            m_strBaseCode = String.Format("{0}BaseCode", m_statPara.StrblPrefix);

            // Must follow the assignment above, because the factory receives the database type
            // from the new parameters.
            m_SqlGenerator = SqlGeneratorFactory.CreateGenerator(m_statPara.StatDbType);
            return true;
        }

        //关闭数据库连接
        public bool Close()
        {
            // The connections are closed in the order Des, Other, BsCd, and only if open. An
            // exception stops the rest of the sequence and is logged, and the method returns true
            // in every case.
            try
            {
                if (m_statPara.DbConnectionDes.State == ConnectionState.Open)
                {
                    m_statPara.DbConnectionDes.Close();
                }
                if (m_statPara.DbConnectionOther.State == ConnectionState.Open)
                {
                    m_statPara.DbConnectionOther.Close();
                }
                if (m_statPara.DbConnectionBsCd.State == ConnectionState.Open)
                {
                    m_statPara.DbConnectionBsCd.Close();
                }
                BaseServerDebug.yDebugStrTime("释放");
            }
            catch (Exception ex)
            {
                string s;
                s = ex.ToString();
                BaseServerDebug.yDebugStrTime("释放失败");
            }
            return true;
        }
        //建汇总表格
        //类型长度
        public bool CreateTbl(string strTblName, //表明
            List<string> listFldName,//字段名
            List<string> listFldType,//字段属性类型
            List<string> listnFldLen,//属性长度
            List<string> listPoint//小数位数
            )
        {
            // The caller's table name is always prefixed with StrblPrefix. The four lists run in
            // parallel by index, and each must hold at least listFldName.Count entries.
            string strSql = "";
            string strFldName = "";
            string strField = "";
            long nFldCnt = listFldName.Count;
            try
            {
                // An existing table of the same name is dropped first. A failed drop is only
                // logged, and the create still runs, so it can then fail on the name.
                if (IsTblExist(m_statPara.StrblPrefix + strTblName))//存在则删除 清空数据后需要重新建表
                {
                    BaseServerDebug.yDebugStrTime(string.Format("删除表格{0}", strTblName));
                    strSql = string.Format("drop table {0}{1}", m_statPara.StrblPrefix, strTblName);
                    if (!ExecuteSQL(strSql))
                    {
                        BaseServerDebug.yDebugStrTime(string.Format("删除表格{0}失败!", strTblName));
                    }
                }
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime("删除失败!");
                BaseServerDebug.yDebugStrTime(ex.ToString());
            }
            // The three recognised type labels are string, double and long integer, and they are
            // compared as literal text. Example: names MC,MJ, types 字符串,双精度, lengths 50,18, points
            // "",2 give "Create table P_T(MC varchar(50) default '' ,MJ <double type>(18,2)
            // default 0,来源 varchar(50))". The double type name comes from the SqlGenerator.
            strSql = string.Format("Create table {0}{1}(", m_statPara.StrblPrefix, strTblName);
            for (int i = 0; i < nFldCnt; i++)
            {
                if (listFldType[i] == "字符串")
                {
                    strField = string.Format("{0} varchar({1}) default '' ", listFldName[i], listnFldLen[i]);
                }
                else if (listFldType[i] == "双精度")
                {
                    strField = string.Format("{0} {3}({1},{2}) default 0", listFldName[i], listnFldLen[i], listPoint[i], this.SqlGenerator.FieldNameOfDouble);
                }
                else if (listFldType[i] == "长整型")
                {
                    strField = string.Format("{0} {1} default 0", listFldName[i], this.SqlGenerator.FieldNameOfLongInt);
                }
                strSql += strField;
                // Fields are separated by commas. After the last field, the extra 来源 varchar(50)
                // column and the closing parenthesis are appended.
                if (i < (nFldCnt - 1))
                    strSql += ",";
                else
                {
                    strSql += ",来源 varchar(50))";
                }
            }
            // The failing statement is logged so that the generated DDL can be inspected.
            if (!ExecuteSQL(strSql))
            {
                BaseServerDebug.yDebugStrTime(strSql);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every helper below works on DbConnectionDes. Callers pass the full, already-prefixed
        /// name.
        /// </summary>
        public bool IsTblExist(string strTblName)
        {
            return CommApi.IsTblExist(m_statPara.DbConnectionDes, strTblName);
        }
        public bool DeleteTbl(string strTblName)
        {
            return CommApi.DeleteTbl(m_statPara.DbConnectionDes, strTblName);
        }
        public bool DeleteView(string strViewName)
        {
            return CommApi.DeleteView(m_statPara.DbConnectionDes, strViewName);
        }
        /// <summary>
        /// StatLog is optional. The Stat methods pass m_statPara.StatLog so that failures in their
        /// generated SQL are recorded.
        /// </summary>
        public bool ExecuteSQL(string strSql, LogHelper StatLog = null)
        {
            return CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, StatLog);
        }
        /// <summary>
        /// The statement is looked up by name under the main path and subject, for the current
        /// database type and second-function folder. An empty or whitespace result is treated as a
        /// missing statement by the callers.
        /// </summary>
        public string ReadStatSql(string strSqlName)
        {
            return CommApi.ReadStatSql(m_statPara.StrMainPath,
                                        m_statPara.StrSubject,
                                        strSqlName,
                                        m_statPara.StatDbType,
                                        m_statPara.StatSecondFunName);
        }

        //获取不同单位下的表后缀与单位范围
        private void GetRealInfoOfTblEx(AreaUnit areaUnit, out string strTblExPost, out long lTemp1)
        {
            // Maps the unit to a table-suffix tag and a decimal count. GQ gives "GQ" with
            // LPointLenGQ, MU gives "MU" with LPointLenMU, and any other unit, square metres
            // included, gives "PM" with LPointLenPM.
            strTblExPost = "PM";
            if (areaUnit == AreaUnit.AREA_UNITGQ)//公请
            {
                strTblExPost = "GQ";
                lTemp1 = m_statPara.LPointLenGQ;//小数点位数
                return;
            }
            if (areaUnit == AreaUnit.AREA_UNITMU) //亩
            {
                strTblExPost = "MU";
                lTemp1 = m_statPara.LPointLenMU;//小数点位数
                return;
            }
            strTblExPost = "PM";//平米
            lTemp1 = m_statPara.LPointLenPM;//小数点位数 
            return;
        }
        //汇总扩展字符串
        public bool StatBaseEx(string strBaseEx, BaseExRelation ListBase, AreaUnit Arut)//转换表名 转换列表 单位 
        {
            // A null or empty extension name returns false before any file or database access.
            if (String.IsNullOrEmpty(strBaseEx))
            {
                return false;
            }
            List<string> listMU = new List<string>();
            // Lists the extension tables whose mu figures come from their hectare results. A null
            // list becomes empty, so the lookup below simply fails to match.
            listMU = CommApi.GetMuFromGQExTblList(m_statPara.StrMainPath + "\\_secondfun_\\MuStatFromGq.xml",m_statPara.StrSubject);
            if (listMU == null)
            {
                listMU = new List<string>();
            }

            string strTableName = "";
            string strTemp = "";
            string strTemp1 = "";
            string strSql = "";
            long lTemp = 0;
            long lTemp1 = 0;
            string strTblExPost = "PM";
            // For a listed table in mu mode, the work switches to hectares. The table suffix
            // becomes GQ, but the decimal count is taken from LPointLenMU.
            if (listMU.Contains(strBaseEx) && Arut == AreaUnit.AREA_UNITMU)//listMU代表从公顷转亩的扩展表
            {
                Arut = AreaUnit.AREA_UNITGQ;
                this.GetRealInfoOfTblEx(Arut, out strTblExPost, out lTemp1);
                lTemp1 = m_statPara.LPointLenMU;
                // Whenever hectares carry decimals, the mu version is not built at all: the method
                // returns true without reading or running any SQL.
                if (m_statPara.LPointLenGQ > 0)//表格的值大于零的话可以通过转换得到亩，不需要读取语句
                {//② 农田规划管理中，基本情况表-基本情况统计表-汇总导出的亩.表格的小数位数保留不一致

                    return true;
                }
            }
            else
            {
                this.GetRealInfoOfTblEx(Arut, out strTblExPost, out lTemp1);
            }

            // The format places the suffix before the decimal count. Example: prefix P_, extension
            // DLTB, unit GQ, LPointLenGQ 4 gives P_DLTB_GQ4.
            strTableName = String.Format("{0}{1}_{3}{2}",
                                                           m_statPara.StrblPrefix,
                                                           strBaseEx, lTemp1,
                                                           strTblExPost);//扩展表名字

            // Statements are stored under the extension name plus the suffix's first letter, for
            // example DLTB_G for hectares or DLTB_P for square metres.
            strTemp = String.Format("{0}_{1}",//查询语句名称
                                                       strBaseEx,
                                                       strTblExPost.Substring(0, 1));
            BaseServerDebug.yDebugStrTime(string.Format("即将读取扩展表【{0}】的汇总语句", strTemp));
            strSql = ReadStatSql(strTemp);
            if (string.IsNullOrWhiteSpace(strSql))//语句缺失
            {
                BaseServerDebug.yDebugStrTime(strTemp + "：语句缺失！");
                if (m_statPara.StatLog != null)
                    m_statPara.StatLog.WriteLog(strTemp + "：语句缺失！");
                return false;
            }
            BaseServerDebug.yDebugStrTime(string.Format("读取扩展表的汇总语句完成"));
            // Every occurrence of the statement name is first parked as MapGisEx, so the
            // base-table prefixing below cannot alter it. The placeholder becomes the real target
            // name further down.
            strSql = strSql.Replace(strTemp, "MapGisEx");//表名替换
            lTemp = ListBase.BaseExBase.Count;//替换表数量
            // Each related base table name is prefixed with StrblPrefix by plain text replacement.
            // This also changes any other text in the SQL that contains that name.
            for (int i = 0; i < lTemp; i++)
            {
                strTemp1 = String.Format("{0}{1}",
                                                m_statPara.StrblPrefix,
                                                ListBase.BaseExBase[i]);
                strSql = strSql.Replace(ListBase.BaseExBase[i], strTemp1);
            }

            // The placeholder is swapped for the full target name, for example P_DLTB_GQ4.
            strSql = strSql.Replace("MapGisEx", strTableName);
            // After Init, m_strBaseCode is always non-empty, so the code-table reference always
            // gets the prefix.
            if (!string.IsNullOrEmpty(m_strBaseCode))
            {
                strSql = strSql.Replace("BaseCode", m_statPara.StrblPrefix + "BaseCode");
            }
            // Passes the decimal count so that the generator can adjust how double results are
            // rounded in the SQL.
            strSql = this.SqlGenerator.ReplaceExpresssionOfDoubleField(strSql, lTemp1);//处理保留小数位数少于三位
            // The target is dropped before the statement runs, so the statement is expected to
            // create the table itself.
            if (IsTblExist(strTableName))
            {
                BaseServerDebug.yDebugStrTime(string.Format("删除表格{0}", strTableName));
                DeleteTbl(strTableName);
            }
            // In StatType 1 mode, DKID is added by text replacement to every select and group by
            // written in lower or upper case, subqueries included. Mixed-case keywords are not
            // changed.
            if (this.StatPara.StatType == 1)
            {
                strSql = strSql.Replace("select", "select DKID,");
                strSql = strSql.Replace("SELECT", "SELECT DKID,");
                strSql = strSql.Replace("group by", "group by DKID,");
                strSql = strSql.Replace("GROUP BY", "GROUP BY DKID,");
            }
            if (!ExecuteSQL(strSql, m_statPara.StatLog))
                return false;
            return true;
        }
        //汇总专题表
        public bool StatProfessionTbl(string strTbl,
            BaseExRelatioOut ListProTbl,
            AreaUnit Arut,
            StatZorQ statzorq)
        {
            // A null or empty table name returns false. On success, the result lands in prefix +
            // table name + a mode/unit/decimals suffix.
            if (String.IsNullOrEmpty(strTbl))
            {
                return false;
            }
            List<string> listMU = new List<string>();
            // Unlike StatBaseEx, this reads the list of topic tables from the same XML file.
            // Listed tables in mu mode use a dedicated statement instead of being skipped.
            listMU = CommApi.GetMuFromGQTblList(m_statPara.StrMainPath + "\\_secondfun_\\MuStatFromGq.xml", m_statPara.StrSubject);
            if (listMU == null)
            {
                listMU = new List<string>();
            }

            string strSql = "";
            string strTemp = "";
            string strTemp1 = "";
            string strTemp2 = "";
            long lTemp = 0;
            long lTemp1 = 0;
            string strTblExPost;
            string strTblExPost2;
            // The mu statement is read from MU\<table> under the _secondfun_ folder. Hectare
            // suffixes and the GQ tag are used for the extension tables, while the mu decimal
            // count and an M tag are used for the result name.
            if (listMU.Contains(strTbl) && Arut == AreaUnit.AREA_UNITMU)
            {
                strSql = CommApi.ReadStatSql(m_statPara.StrMainPath,
                                        m_statPara.StrSubject,
                                        "MU\\" + strTbl,
                                        m_statPara.StatDbType,
                                        "_secondfun_");
                Arut = AreaUnit.AREA_UNITGQ;
                this.GetRealInfoOfTblEx(Arut, out strTblExPost, out lTemp1);
                lTemp1 = m_statPara.LPointLenMU;
                strTblExPost2 = "MU";
            }
            else
            {
                strSql = ReadStatSql(strTbl);
                this.GetRealInfoOfTblEx(Arut, out strTblExPost, out lTemp1);
                strTblExPost2 = strTblExPost;
            }

            if (string.IsNullOrWhiteSpace(strSql))//语句缺失
            {
                BaseServerDebug.yDebugStrTime(strTbl + "语句缺失!");
                if (m_statPara.StatLog != null)
                    m_statPara.StatLog.WriteLog(strTbl + "：语句缺失!");
                return false;
            }

            // The result suffix is _Z or _Q, then the unit's first letter, then the decimal count.
            // For example, zoning in hectares with 2 decimals gives _ZG2. Any mode other than
            // these two returns false.
            if (statzorq == StatZorQ.STAT_TYPE_ZL)
            {
                strTemp1 = string.Format("_Z{1}{0}",
                                                        lTemp1,
                                                        strTblExPost2.Substring(0, 1));
            }
            else if (statzorq == StatZorQ.STAT_TYPE_QS)
            {
                strTemp1 = string.Format("_Q{1}{0}",
                                                       lTemp1,
                                                       strTblExPost2.Substring(0, 1));
            }
            else
                return false;
            // Extension tables get _<unit tag><decimals>, for example _GQ2. This matches the names
            // StatBaseEx gives its output.
            strTemp2 = string.Format("_{1}{0}",
                                                    lTemp1,
                                                    strTblExPost);
            lTemp = ListProTbl.BaseExTableList.Count;//替换扩展表数目
            // Extension tables are prefixed and suffixed first, then base tables are prefixed. A
            // base name that is contained in an extension name would change both.
            for (int i = 0; i < lTemp; i++)
            {
                strTemp = String.Format("{0}{1}{2}",
                                                m_statPara.StrblPrefix,
                                                ListProTbl.BaseExTableList[i],
                                                strTemp2);
                strSql = strSql.Replace(ListProTbl.BaseExTableList[i], strTemp);
            }
            lTemp = ListProTbl.BaseTableList.Count;
            for (int i = 0; i < lTemp; i++)
            {
                strTemp = String.Format("{0}{1}",
                                              m_statPara.StrblPrefix,
                                              ListProTbl.BaseTableList[i]);
                strSql = strSql.Replace(ListProTbl.BaseTableList[i], strTemp);
            }
            //替换原来的变量 BaseCode 权属使用"权属性质_代码"
            if (!string.IsNullOrEmpty(m_strBaseCode))
            {
                strSql = strSql.Replace("BaseCode", m_strBaseCode);
            }
            // In ownership mode, the location-unit code column is renamed to the ownership-unit
            // code column throughout the SQL. Tables whose name contains FRDTDLY keep the original
            // column.
            if (statzorq == StatZorQ.STAT_TYPE_QS && !strTbl.Contains("FRDTDLY"))
            {
                strSql = strSql.Replace("座落单位代码", "权属单位代码");
            }
            strTemp = String.Format("{0}{1}{2}",
                                                  m_statPara.StrblPrefix,
                                                  strTbl,
                                                  strTemp1);
            // Every occurrence of the bare table name in the SQL becomes the full result name, for
            // example P_DLTB_ZG2.
            strSql = strSql.Replace(strTbl, strTemp);
            strSql = this.SqlGenerator.ReplaceExpresssionOfDoubleField(strSql, lTemp1);
            // When dropping the existing target fails, it is removed as a view instead, because
            // the statement may have produced either a table or a view.
            if (IsTblExist(strTemp))
            {
                if (!DeleteTbl(strTemp))
                {
                    DeleteView(strTemp);
                }
            }
            if (this.StatPara.StatType == 1)
            {
                strSql = strSql.Replace("select", "select DKID,");
                strSql = strSql.Replace("SELECT", "SELECT DKID,");
                strSql = strSql.Replace("group by", "group by DKID,");
                strSql = strSql.Replace("GROUP BY", "GROUP BY DKID,");
            }
            if (!ExecuteSQL(strSql, m_statPara.StatLog))
                return false;
            return true;
        }

        /// <summary>
        /// Same pipeline as StatProfessionTbl, except that each mode has its own stored statement.
        /// The statement is the plain name for zoning, name_QS for ownership and name_ALL for any
        /// other mode, and the other modes get an _A result suffix instead of returning false. The
        /// location-to-ownership column rename is not done here.
        /// </summary>
        public bool StatProfessionTbl_NK(string strTbl,
        BaseExRelatioOut ListProTbl,
        AreaUnit Arut,
        StatZorQ statzorq)
        {
            if (String.IsNullOrEmpty(strTbl))
            {
                return false;
            }
            List<string> listMU = new List<string>();
            listMU = CommApi.GetMuFromGQTblList(m_statPara.StrMainPath + "\\_secondfun_\\MuStatFromGq.xml", m_statPara.StrSubject);
            if (listMU == null)
            {
                listMU = new List<string>();
            }

            string strSql = "";
            string strTemp = "";
            string strTemp1 = "";
            string strTemp2 = "";
            long lTemp = 0;
            long lTemp1 = 0;
            string strTblExPost;
            string strTblExPost2;

            // The mu branch reads the same three variants under MU\ in _secondfun_, and switches
            // to the hectare suffix with the mu decimal count as StatProfessionTbl does.
            if (listMU.Contains(strTbl) && Arut == AreaUnit.AREA_UNITMU)
            {
                if (statzorq == StatZorQ.STAT_TYPE_ZL)
                {
                    strSql = CommApi.ReadStatSql(m_statPara.StrMainPath,
                        m_statPara.StrSubject,
                        "MU\\" + strTbl,
                        m_statPara.StatDbType,
                        "_secondfun_");
                }
                else if (statzorq == StatZorQ.STAT_TYPE_QS)
                {
                    strSql = CommApi.ReadStatSql(m_statPara.StrMainPath,
                    m_statPara.StrSubject,
                    "MU\\" + strTbl + "_QS",
                    m_statPara.StatDbType,
                    "_secondfun_");
                }
                else
                {
                    strSql = CommApi.ReadStatSql(m_statPara.StrMainPath,
                   m_statPara.StrSubject,
                   "MU\\" + strTbl + "_ALL",
                   m_statPara.StatDbType,
                   "_secondfun_");
                }
                Arut = AreaUnit.AREA_UNITGQ;
                this.GetRealInfoOfTblEx(Arut, out strTblExPost, out lTemp1);
                lTemp1 = m_statPara.LPointLenMU;
                strTblExPost2 = "MU";
            }
            else
            {
                if (statzorq == StatZorQ.STAT_TYPE_ZL)
                {
                    strSql = ReadStatSql(strTbl);
                }
                else if (statzorq == StatZorQ.STAT_TYPE_QS)
                {
                    strSql = ReadStatSql(strTbl + "_QS");
                }
                else
                {
                    strSql = ReadStatSql(strTbl + "_ALL");
                }
                this.GetRealInfoOfTblEx(Arut, out strTblExPost, out lTemp1);
                strTblExPost2 = strTblExPost;
            }

            if (string.IsNullOrWhiteSpace(strSql))//语句缺失
            {
                BaseServerDebug.yDebugStrTime(strTbl + "语句缺失!");
                if (m_statPara.StatLog != null)
                    m_statPara.StatLog.WriteLog(strTbl + "：语句缺失!");
                return false;
            }

            if (statzorq == StatZorQ.STAT_TYPE_ZL)
            {
                strTemp1 = string.Format("_Z{1}{0}",
                                                        lTemp1,
                                                        strTblExPost2.Substring(0, 1));
            }
            else if (statzorq == StatZorQ.STAT_TYPE_QS)
            {
                strTemp1 = string.Format("_Q{1}{0}",
                                                       lTemp1,
                                                       strTblExPost2.Substring(0, 1));
            }
            else
            {
                // Any mode other than zoning or ownership is named with _A, for example _AG2 for
                // hectares with 2 decimals.
                strTemp1 = string.Format("_A{1}{0}",
                                                       lTemp1,
                                                       strTblExPost2.Substring(0, 1));
            }
            strTemp2 = string.Format("_{1}{0}",
                                                    lTemp1,
                                                    strTblExPost);
            lTemp = ListProTbl.BaseExTableList.Count;//替换扩展表数目
            for (int i = 0; i < lTemp; i++)
            {
                strTemp = String.Format("{0}{1}{2}",
                                                m_statPara.StrblPrefix,
                                                ListProTbl.BaseExTableList[i],
                                                strTemp2);
                strSql = strSql.Replace(ListProTbl.BaseExTableList[i], strTemp);
            }
            lTemp = ListProTbl.BaseTableList.Count;
            for (int i = 0; i < lTemp; i++)
            {
                strTemp = String.Format("{0}{1}",
                                              m_statPara.StrblPrefix,
                                              ListProTbl.BaseTableList[i]);
                strSql = strSql.Replace(ListProTbl.BaseTableList[i], strTemp);
            }
            //替换原来的变量 BaseCode 权属使用"权属性质_代码"
            if (!string.IsNullOrEmpty(m_strBaseCode))
            {
                strSql = strSql.Replace("BaseCode", m_strBaseCode);
            }
            strTemp = String.Format("{0}{1}{2}",
                                                  m_statPara.StrblPrefix,
                                                  strTbl,
                                                  strTemp1);
            strSql = strSql.Replace(strTbl, strTemp);
            strSql = this.SqlGenerator.ReplaceExpresssionOfDoubleField(strSql, lTemp1);
            if (IsTblExist(strTemp))
            {
                if (!DeleteTbl(strTemp))
                {
                    DeleteView(strTemp);
                }
            }
            if (this.StatPara.StatType == 1)
            {
                strSql = strSql.Replace("select", "select DKID,");
                strSql = strSql.Replace("SELECT", "SELECT DKID,");
                strSql = strSql.Replace("group by", "group by DKID,");
                strSql = strSql.Replace("GROUP BY", "GROUP BY DKID,");
            }
            if (!ExecuteSQL(strSql, m_statPara.StatLog))
                return false;
            return true;
        }

        //地区代码表
        public bool CountryDistillPopedom()
        {
            // Rebuilds prefix + BaseCode from scratch with three text columns. It copies
            // dictionary rows whose type contains 代码, then data-unit rows, then every region from
            // the region index tagged as administrative codes.
            string strBaseCode = "";
            string sql = "";
            strBaseCode = String.Format("{0}BaseCode", m_statPara.StrblPrefix);
            if (this.IsTblExist(strBaseCode))
            {
                this.DeleteTbl(strBaseCode);
            }
            // If the create fails, the method returns before anything is read. A failure in any
            // later step returns false and leaves the rows inserted so far.
            sql = string.Format("create table {0}(代码 varchar(100),代码名称 varchar(255),代码类型 varchar(255))", strBaseCode);
            if (!ExecuteSQL(sql))
            {
                return false;
            }
            try
            {
                // Reads come from DbConnectionOther and inserts go to DbConnectionDes. Each
                // DataTable is cleared after its rows are copied.
                sql = string.Format("select 代码,代码名称,代码类型 from {0}  where 代码类型 like '%代码%'group by 代码,代码名称,代码类型", "数据字典表");
                DataTable dt = CommApi.GetDataTable(m_statPara.DbConnectionOther, sql);
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                dt.Clear();

                sql = string.Format("select 代码,代码名称,代码类型 from {0}", "数据单元表");
                dt = CommApi.GetDataTable(m_statPara.DbConnectionOther, sql);
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                dt.Clear();

                sql = string.Format("select 行政区代码 as 代码,行政区名称 as 代码名称,'{0}' as 代码类型 from {1}", "行政区划代码", "辖区索引表");
                dt = CommApi.GetDataTable(m_statPara.DbConnectionOther, sql);
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                dt.Clear();

            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.ToString());
                return false;
            }

            return true;

        }


        //地区代码表
        public bool CountryDistillPopedom1()
        {
            // Rebuilds prefix + BaseCode from three sources. First come the dictionary rows for
            // the current subject, then region codes up to level 3 (for one year if the table
            // prefix encodes one), then the region index, optionally limited to that year.
            string strBaseCode = "";
            string sql = "";
            string strwhere = "";
            string strYear = "";
            string strAreaCodeChang = "";
            long lnum = 0;
            string strAreaCode = "";
            bool b66 = false;
            List<string> lstrArea = new List<string>();
            strBaseCode = String.Format("{0}BaseCode", m_statPara.StrblPrefix);
            if (this.IsTblExist(strBaseCode))
            {
                this.DeleteTbl(strBaseCode);
            }
            sql = string.Format("create table {0}(代码 varchar(100),代码名称 varchar(255),代码类型 varchar(255))", strBaseCode);
            if (!ExecuteSQL(sql))
            {
                return false;
            }
            try
            {
                DataTable dt;
                // Year and area rules are derived only when a table prefix is set. Otherwise every
                // region row is copied unfiltered.
                if (!string.IsNullOrEmpty(m_statPara.StrblPrefix))//统计区域单独 有可能不在村级的统计
                {
                    if (!string.IsNullOrEmpty(m_statPara.StrDataPrefix.Trim()))
                    {
                        //处理字符串变成数组
                        CommApi.DealStr(m_statPara.StrDataPrefix, ref  lstrArea);
                        if (lstrArea == null)
                        {
                            BaseServerDebug.yDebugStrTime("行政区为空");
                        }
                        //过滤数据源 某个地区排除
                        lnum = lstrArea.Count;
                        strwhere = "(";
                        // Each area code becomes a LIKE prefix. Example: 420100 ends in 00 at
                        // positions 4-5 and gives 4201%, while 420102 gives 420102%. Codes
                        // starting 66 follow their own rule: 660000 gives 66%, and any other 66
                        // code is used whole. Non-66 codes need at least six characters.
                        for (int i = 0; i < lnum; i++)
                        {
                            string strCity = lstrArea[i].Substring(0, 2);
                            string strCounty = lstrArea[i].Substring(0, 4);
                            if (strCity != "66")//代表不是新疆
                            {
                                if (lstrArea[i].Substring(4, 2) == "00")//没有到村级
                                {
                                    strAreaCode = string.Format("行政区代码 LIKE '{0}%'", strCounty);
                                }
                                else//村级
                                {
                                    strAreaCode = string.Format("行政区代码 LIKE '{0}%'", lstrArea[i]);
                                }
                            }
                            else//代表是新疆
                            {
                                b66 = true;
                                if (lstrArea[i].Length == 6 && lstrArea[i].Substring(2, 4) == "0000")
                                {
                                    strAreaCode = string.Format("(行政区代码 LIKE '{0}%')", lstrArea[i].Substring(0, 2));
                                }
                                else
                                {
                                    strAreaCode = string.Format("(行政区代码 LIKE '{0}%')", lstrArea[i]);
                                }
                            }

                            // The conditions are joined with " or " and the last one closes the
                            // parenthesis, for example (行政区代码 LIKE '4201%' or 行政区代码 LIKE '4202%').
                            if (i < (lnum - 1))
                            {
                                strwhere = strwhere + strAreaCode + " or ";
                            }
                            else
                            {
                                strwhere = strwhere + strAreaCode + ")";
                            }
                        }
                        //判断是前缀是否年度数据 strsubjec 分类前缀 strdataprefix 数据前缀
                        if (m_statPara.StrSubject != m_statPara.StrblPrefix)
                        {
                            // The year is what remains of the table prefix once the subject and
                            // the data prefix are removed. For example, subject DEM and prefix
                            // DEM2020 leave 2020. A 5-character remainder keeps its first 4, and
                            // any other length sets no year.
                            strAreaCodeChang = m_statPara.StrblPrefix.Replace(m_statPara.StrSubject, "");
                            strAreaCodeChang = strAreaCodeChang.Replace(m_statPara.StrDataPrefix, "");
                            if (!string.IsNullOrWhiteSpace(strAreaCodeChang) && (strAreaCodeChang.Length == 4 || strAreaCodeChang.Length == 5))
                            {
                                strAreaCodeChang = strAreaCodeChang.Substring(0, 4);
                                strYear = string.Format("年度 = '{0}' and {1}", strAreaCodeChang, strwhere);
                            }
                        }
                        else
                        {
                            strYear = string.Format("{0}", strwhere);
                        }
                    }
                    else
                    {
                        // Without area codes, only the subject is removed from the prefix, and the
                        // same 4-or-5-character rule decides whether a year condition is set.
                        if (m_statPara.StrSubject != m_statPara.StrblPrefix)
                        {
                            strAreaCodeChang = m_statPara.StrblPrefix.Replace(m_statPara.StrSubject, "");
                            if (!string.IsNullOrWhiteSpace(strAreaCodeChang))
                            {
                                if (strAreaCodeChang.Length == 4 || strAreaCodeChang.Length == 5)
                                {
                                    strAreaCodeChang = strAreaCodeChang.Substring(0, 4);
                                    strYear = string.Format("年度 = '{0}'", strAreaCodeChang);
                                }
                            }
                        }
                    }
                }
                //这里涉足到dem专题 需要工程里面的lnd_datadictionary 及lnd_regioncode加上专题拆分字段  取值专题简称
                sql = string.Format("select distinct 代码,代码名称,代码类型 from {0} where 专题简称='{1}'", "bridador_datadictionary", EscapeSqlValue(m_statPara.StrSubject));
                // DbConnectionBsCd, when set, replaces DbConnectionOther as the source for all
                // three reads.
                if (m_statPara.DbConnectionBsCd == null)
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionOther, sql);
                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                    dt.Clear();
                }
                else
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionBsCd, sql);
                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                    dt.Clear();
                }
                //这里只允许地市级插入进去表格里面先，在写入这张表格里面
                if (string.IsNullOrEmpty(strAreaCodeChang) || string.IsNullOrWhiteSpace(strAreaCodeChang) || strAreaCodeChang.Length >= 9)
                {
                    sql = string.Format("select distinct(代码) as 代码,代码名称,代码类型 from {0} where 级别<=3 ", "bridador_regioncode");
                }
                else
                {
                    sql = string.Format("select distinct(代码) as 代码,代码名称,代码类型 from {0} where 级别<=3 and 年度='{1}'", "bridador_regioncode", strAreaCodeChang);
                }
                if (m_statPara.DbConnectionBsCd == null)
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionOther, sql);
                }
                else
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionBsCd, sql);
                }
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                dt.Clear();

                //地市以下的 下个表格的
                sql = string.Format("select distinct(行政区代码) as 代码,行政区名称 as 代码名称,'{0}' as 代码类型 from {1}", "行政区划代码", "bridador_regionindex");
                // When a year condition was derived, the where clause is rebuilt from the year
                // alone before it is added to the region-index query.
                if (!string.IsNullOrEmpty(strYear) && strYear.Contains("年度"))
                {
                    strYear = string.Format("年度 = '{0}'", strAreaCodeChang);
                    sql = sql + string.Format(" where {0}", strYear);
                }
                if (m_statPara.DbConnectionBsCd == null)
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionOther, sql);
                    // With no area codes given, any region code starting with 66 in the result
                    // sets the flag as well.
                    if (lstrArea.Count < 1 && dt != null)
                    {
                        DataRow[] drs = dt.Select("代码 like '66%'");
                        if (drs != null && drs.Length != 0)
                        {
                            b66 = true;
                        }
                    }

                    // Only on the Other-connection path does a set flag make the rows go through
                    // ModifyXzqDtForXJ on the 代码 column before they are inserted.
                    if (b66)
                    {
                        CommApi.ModifyXzqDtForXJ(dt, "代码");
                    }

                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                    dt.Clear();
                }
                else
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionBsCd, sql);
                    if (lstrArea.Count < 1 && dt != null)
                    {
                        DataRow[] drs = dt.Select("代码 like '66%'");
                        if (drs != null && drs.Length != 0)
                        {
                            b66 = true;
                        }
                    }

                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                    dt.Clear();
                }
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.ToString());
                return false;
            }
            //如果Sqlite 需要建的地区编码字典排序用
            if (m_statPara.StatDbType == StatDbType.DB_TYPE_SQLITE)
            {
                try
                {
                    sql = string.Format("create index 代码_index on {0}(代码)", strBaseCode);
                    ExecuteSQL(sql);
                }
                catch (Exception)
                {
                    // do nothing...
                }
            }
            return true;

        }

        //地区代码表
        public bool CountryDistillPopedom_NK()
        {
            // Same as CountryDistillPopedom1, except that when DbConnectionBsCd is set, codes from
            // BRIDADOR_SURVEY_NKCODE for the derived year are added with 代码类型 农垦代码.
            string strBaseCode = "";
            // The prefix, year and area handling match CountryDistillPopedom1 step by step. The
            // difference is only in the final BsCd branch.
            string sql = "";
            string strwhere = "";
            string strYear = "";
            string strAreaCodeChang = "";
            long lnum = 0;
            string strAreaCode = "";
            bool b66 = false;
            List<string> lstrArea = new List<string>();
            strBaseCode = String.Format("{0}BaseCode", m_statPara.StrblPrefix);
            if (this.IsTblExist(strBaseCode))
            {
                this.DeleteTbl(strBaseCode);
            }
            sql = string.Format("create table {0}(代码 varchar(100),代码名称 varchar(255),代码类型 varchar(255))", strBaseCode);
            if (!ExecuteSQL(sql))
            {
                return false;
            }
            try
            {
                DataTable dt;
                if (!string.IsNullOrEmpty(m_statPara.StrblPrefix))//统计区域单独 有可能不在村级的统计
                {
                    if (!string.IsNullOrEmpty(m_statPara.StrDataPrefix.Trim()))
                    {
                        //处理字符串变成数组
                        CommApi.DealStr(m_statPara.StrDataPrefix, ref  lstrArea);
                        if (lstrArea == null)
                        {
                            BaseServerDebug.yDebugStrTime("行政区为空");
                        }
                        //过滤数据源 某个地区排除
                        lnum = lstrArea.Count;
                        strwhere = "(";
                        for (int i = 0; i < lnum; i++)
                        {
                            string strCity = lstrArea[i].Substring(0, 2);
                            string strCounty = lstrArea[i].Substring(0, 4);
                            if (strCity != "66")//代表不是新疆
                            {
                                if (lstrArea[i].Substring(4, 2) == "00")//没有到村级
                                {
                                    strAreaCode = string.Format("行政区代码 LIKE '{0}%'", strCounty);
                                }
                                else//村级
                                {
                                    strAreaCode = string.Format("行政区代码 LIKE '{0}%'", lstrArea[i]);
                                }
                            }
                            else//代表是新疆
                            {
                                b66 = true;
                                if (lstrArea[i].Length == 6 && lstrArea[i].Substring(2, 4) == "0000")
                                {
                                    strAreaCode = string.Format("(行政区代码 LIKE '{0}%')", lstrArea[i].Substring(0, 2));
                                }
                                else
                                {
                                    strAreaCode = string.Format("(行政区代码 LIKE '{0}%')", lstrArea[i]);
                                }
                            }

                            if (i < (lnum - 1))
                            {
                                strwhere = strwhere + strAreaCode + " or ";
                            }
                            else
                            {
                                strwhere = strwhere + strAreaCode + ")";
                            }
                        }
                        //判断是前缀是否年度数据 strsubjec 分类前缀 strdataprefix 数据前缀
                        if (m_statPara.StrSubject != m_statPara.StrblPrefix)
                        {
                            strAreaCodeChang = m_statPara.StrblPrefix.Replace(m_statPara.StrSubject, "");
                            strAreaCodeChang = strAreaCodeChang.Replace(m_statPara.StrDataPrefix, "");
                            if (!string.IsNullOrWhiteSpace(strAreaCodeChang) && (strAreaCodeChang.Length == 4 || strAreaCodeChang.Length == 5))
                            {
                                strAreaCodeChang = strAreaCodeChang.Substring(0, 4);
                                strYear = string.Format("年度 = '{0}' and {1}", strAreaCodeChang, strwhere);
                            }
                        }
                        else
                        {
                            strYear = string.Format("{0}", strwhere);
                        }
                    }
                    else
                    {
                        if (m_statPara.StrSubject != m_statPara.StrblPrefix)
                        {
                            strAreaCodeChang = m_statPara.StrblPrefix.Replace(m_statPara.StrSubject, "");
                            if (!string.IsNullOrWhiteSpace(strAreaCodeChang))
                            {
                                if (strAreaCodeChang.Length == 4 || strAreaCodeChang.Length == 5)
                                {
                                    strAreaCodeChang = strAreaCodeChang.Substring(0, 4);
                                    strYear = string.Format("年度 = '{0}'", strAreaCodeChang);
                                }
                            }
                        }
                    }
                }
                //这里涉足到dem专题 需要工程里面的lnd_datadictionary 及lnd_regioncode加上专题拆分字段  取值专题简称
                sql = string.Format("select distinct 代码,代码名称,代码类型 from {0} where 专题简称='{1}'", "bridador_datadictionary", EscapeSqlValue(m_statPara.StrSubject));
                if (m_statPara.DbConnectionBsCd == null)
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionOther, sql);
                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                    dt.Clear();
                }
                else
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionBsCd, sql);
                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                    dt.Clear();
                }
                //这里只允许地市级插入进去表格里面先，在写入这张表格里面
                if (string.IsNullOrEmpty(strAreaCodeChang) || string.IsNullOrWhiteSpace(strAreaCodeChang) || strAreaCodeChang.Length >= 9)
                {
                    sql = string.Format("select distinct(代码) as 代码,代码名称,代码类型 from {0} where 级别<=3 ", "bridador_regioncode");
                }
                else
                {
                    sql = string.Format("select distinct(代码) as 代码,代码名称,代码类型 from {0} where 级别<=3 and 年度='{1}'", "bridador_regioncode", strAreaCodeChang);
                }
                if (m_statPara.DbConnectionBsCd == null)
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionOther, sql);
                }
                else
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionBsCd, sql);
                }
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                dt.Clear();

                //地市以下的 下个表格的
                sql = string.Format("select distinct(行政区代码) as 代码,行政区名称 as 代码名称,'{0}' as 代码类型 from {1}", "行政区划代码", "bridador_regionindex");
                if (!string.IsNullOrEmpty(strYear) && strYear.Contains("年度"))
                {
                    strYear = string.Format("年度 = '{0}'", strAreaCodeChang);
                    sql = sql + string.Format(" where {0}", strYear);
                }
                if (m_statPara.DbConnectionBsCd == null)
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionOther, sql);
                    if (lstrArea.Count < 1 && dt != null)
                    {
                        DataRow[] drs = dt.Select("代码 like '66%'");
                        if (drs != null && drs.Length != 0)
                        {
                            b66 = true;
                        }
                    }

                    if (b66)
                    {
                        CommApi.ModifyXzqDtForXJ(dt, "代码");
                    }

                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                    dt.Clear();
                }
                else
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionBsCd, sql);
                    if (lstrArea.Count < 1 && dt != null)
                    {
                        DataRow[] drs = dt.Select("代码 like '66%'");
                        if (drs != null && drs.Length != 0)
                        {
                            b66 = true;
                        }
                    }

                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                    dt.Clear();

                    // The NK codes are filtered by strAreaCodeChang, which is empty when no year
                    // was derived from the prefix.
                    sql = string.Format("select distinct(代码) as 代码,名称 as 代码名称,'农垦代码' as 代码类型 from {0} where 年度='{1}'", "BRIDADOR_SURVEY_NKCODE", strAreaCodeChang);
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionBsCd, sql);
                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                }
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.ToString());
                return false;
            }
            //如果Sqlite 需要建的地区编码字典排序用
            if (m_statPara.StatDbType == StatDbType.DB_TYPE_SQLITE)
            {
                try
                {
                    sql = string.Format("create index 代码_index on {0}(代码)", strBaseCode);
                    ExecuteSQL(sql);
                }
                catch (Exception)
                {
                    // do nothing...
                }
            }
            return true;

        }

        //地区代码表
        public bool CountryDistillPopedom2()
        {
            // Rebuilds prefix + BaseCode from the dictionary table and the region index table.
            // Unlike the variant 1, the full year-and-area condition is applied to the region
            // query and no level-3 region codes are added.
            string strBaseCode = "";
            string sql = "";
            string strwhere = "";
            string strYear = "";
            string strAreaCodeChang = "";
            long lnum = 0;
            string strAreaCode = "";
            List<string> lstrArea = new List<string>();
            strBaseCode = String.Format("{0}BaseCode", m_statPara.StrblPrefix);
            if (this.IsTblExist(strBaseCode))
            {
                this.DeleteTbl(strBaseCode);
            }
            sql = string.Format("create table {0}(代码 varchar(100),代码名称 varchar(255),代码类型 varchar(255))", strBaseCode);
            if (!ExecuteSQL(sql))
            {
                return false;
            }
            BaseServerDebug.yDebugStrTime(m_statPara.StrblPrefix);
            BaseServerDebug.yDebugStrTime(m_statPara.StrDataPrefix);
            try
            {
                if (!string.IsNullOrEmpty(m_statPara.StrblPrefix))//统计区域单独 有可能不在村级的统计
                {
                    if (!string.IsNullOrEmpty(m_statPara.StrDataPrefix))
                    {
                        //处理字符串变成数组
                        CommApi.DealStr(m_statPara.StrDataPrefix, ref  lstrArea);
                        //过滤数据源 某个地区排除
                        lnum = lstrArea.Count;
                        strwhere = "(";
                        for (int i = 0; i < lnum; i++)
                        {
                            // Each area code is used whole as a LIKE prefix, with no special case
                            // for 00 endings or 66 codes.
                            strAreaCode = string.Format("行政区代码 LIKE '{0}%'", lstrArea[i]);
                            if (i < (lnum - 1))
                            {
                                strwhere = strwhere + strAreaCode + " or ";
                            }
                            else
                            {
                                strwhere = strwhere + strAreaCode + ")";
                            }
                        }
                        //判断是前缀是否年度数据 strsubjec 分类前缀 strdataprefix 数据前缀
                        if (m_statPara.StrSubject != m_statPara.StrblPrefix)
                        {
                            strAreaCodeChang = m_statPara.StrblPrefix.Replace(m_statPara.StrSubject, "");
                            strAreaCodeChang = strAreaCodeChang.Replace(m_statPara.StrDataPrefix, "");
                            // Takes the first four characters of the remainder without checking
                            // its length. A remainder shorter than four characters throws, and the
                            // catch below returns false.
                            strAreaCodeChang = strAreaCodeChang.Substring(0, 4);//确定为4位，如2012
                            strYear = string.Format("年度 LIKE {0} and {1}", strAreaCodeChang, strwhere);
                        }
                        else
                        {
                            strYear = string.Format("{0}", strwhere);
                        }
                    }
                    else
                    {
                        if (m_statPara.StrSubject != m_statPara.StrblPrefix)
                        {
                            strAreaCodeChang = m_statPara.StrblPrefix.Replace(m_statPara.StrSubject, "");
                            if (!string.IsNullOrEmpty(m_statPara.StrDataPrefix))
                                strAreaCodeChang = strAreaCodeChang.Replace(m_statPara.StrDataPrefix, "");
                            strAreaCodeChang = strAreaCodeChang.Substring(0, 4);//确定为4位，如2012
                            strYear = string.Format("年度 LIKE {0}", strAreaCodeChang);
                        }
                    }
                }
                // Copies dictionary rows whose type contains either 代码 or 规划地类编码.
                sql = string.Format("select 代码,代码名称,代码类型 from {0}  where 代码类型 like '%代码%' or 代码类型 like '%规划地类编码%' group by 代码,代码名称,代码类型", "数据字典表");
                BaseServerDebug.yDebugStr(sql);
                DataTable dt;
                if (m_statPara.DbConnectionBsCd == null)
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionOther, sql);
                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                    dt.Clear();
                }
                else
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionBsCd, sql);
                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                    dt.Clear();

                }

                //搬迁前的
                sql = string.Format("select 行政区代码 as 代码,行政区名称 as 代码名称,'{0}' as 代码类型 from {1}", "行政区划代码", "辖区索引表");
                // Here the whole condition, year plus area list, is appended to the region-index
                // query.
                if (!string.IsNullOrEmpty(strYear))
                {
                    sql = sql + string.Format(" where {0}", strYear);
                }
                BaseServerDebug.yDebugStr(sql);
                if (m_statPara.DbConnectionBsCd == null)
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionOther, sql);
                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                    dt.Clear();
                }
                else
                {
                    dt = CommApi.GetDataTable(m_statPara.DbConnectionBsCd, sql);
                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, strBaseCode);
                    dt.Clear();
                }
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.ToString());
                return false;
            }
            return true;

        }
        public bool UpLoadExData()
        {
            // The statement stored under this name holds pairs of a creation statement and a data
            // query that CommApi.GetSql separates into two lists. A missing statement returns
            // false.
            string dataProjectInfoName = "UpLoadExData";
            //上传导出数据
            string strSql = "";
            string strSqlOk = "";//执行语句
            string strTbName = "Bridador_JBNTGHZB";
            long lTemp = 0;

            strSql = ReadStatSql(dataProjectInfoName);
            List<string> ltbname = new List<string>();
            List<string> lsqlname = new List<string>();
            if (string.IsNullOrWhiteSpace(strSql))
            {
                return false;
            }
            // The token Replace becomes the table prefix, so the creation statements target the
            // prefixed table.
            if (strSql.Contains("Replace"))
            {
                strSql = strSql.Replace("Replace", m_statPara.StrblPrefix);//年度表名
            }
            CommApi.GetSql(strSql, ref ltbname, ref lsqlname);
            lTemp = ltbname.Count;
            for (int i = 0; i < lTemp; i++)
            {
                strSql = ltbname[i];
                if (!string.IsNullOrWhiteSpace(strSql))
                {
                    // Every pair inserts into the same table, prefix + Bridador_JBNTGHZB, and that
                    // table is dropped before each creation statement. Rows inserted for an
                    // earlier pair go with it. A failed creation statement returns false and skips
                    // the remaining pairs.
                    if (IsTblExist(m_statPara.StrblPrefix + strTbName))
                    {
                        DeleteTbl(m_statPara.StrblPrefix + strTbName);
                    }
                    if (!ExecuteSQL(strSql))
                    {
                        return false;
                    }
                    // In the matching query, the token key becomes the data prefix before the
                    // query runs on the BsCd connection, or on Other when BsCd is null.
                    strSqlOk = lsqlname[i];
                    if (strSqlOk.Contains("key"))
                    {
                        strSqlOk = strSqlOk.Replace("key", m_statPara.StrDataPrefix);
                    }
                    DataTable dt;
                    if (m_statPara.DbConnectionBsCd == null)
                    {
                        dt = CommApi.GetDataTable(m_statPara.DbConnectionOther, strSqlOk);
                        CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, m_statPara.StrblPrefix + strTbName);
                        dt.Clear();
                    }
                    else
                    {
                        dt = CommApi.GetDataTable(m_statPara.DbConnectionBsCd, strSqlOk);
                        CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dt, m_statPara.StrblPrefix + strTbName);
                        dt.Clear();
                    }
                }
            }
            return true;
        }
        //通过行政区得到四级代码
        public bool GetAllConutyCode(string strCityCode, string strYear, ref List<string> listCode)
        {
            // Results are appended to listCode, which is not cleared, and the method returns true
            // even when the query fails. A city code shorter than four characters throws here,
            // because the truncation happens before the try.
            if (string.IsNullOrEmpty(strCityCode))
            {
                return false;
            }
            string strSql = "";
            long lguolen;
            // Only the first four characters are kept. For example, 420100 becomes the LIKE prefix
            // 4201% and matches level-4 codes such as 420102.
            strCityCode = strCityCode.Substring(0, 4);
            if (string.IsNullOrEmpty(strYear))
            {
                //级别为4
                strSql = string.Format("select distinct 代码 from {0} where 级别 = 4 and 代码 LIKE \'{1}%\'", "BRIDADOR_REGIONCODE", EscapeSqlValue(strCityCode));
            }
            else
            {
                // With a year, DISTINCT is dropped and the year is compared with LIKE but no
                // wildcard, so a plain year such as 2020 matches exactly.
                strSql = string.Format("select 代码 from {0} where 级别 = 4 and 代码 LIKE \'{1}%\' and 年度 LIKE \'{2}\'", "BRIDADOR_REGIONCODE", EscapeSqlValue(strCityCode), EscapeSqlValue(strYear));
            }
            try
            {
                DataTable temp = null;
                if (StatPara.DbConnectionBsCd != null)
                {
                    temp = CommApi.GetDataTable(StatPara.DbConnectionBsCd, strSql);
                }
                else
                {
                    temp = CommApi.GetDataTable(StatPara.DbConnectionOther, strSql);
                }
                lguolen = temp.Rows.Count;
                for (int i = 0; i < lguolen; i++)
                {
                    listCode.Add(temp.Rows[i][0].ToString());
                }
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.Message);
            }

            return true;
        }
        //面积转换
        public short ConvertAreaUnit(DataTable dt, int lBegin, int lend, AreaUnit areaUt, short shPointLen)
        {
            // Converts square-metre values in place, in columns lBegin through lend inclusive. GQ
            // divides by 10000 and MU multiplies by 3/2000, so 20000 becomes 2 hectares or 30 mu.
            // Every value, whatever the unit, is then rounded by xcKeepPoint. A null table returns
            // 0, and otherwise the result is 1.
            if (dt == null)
            {
                return 0;
            }
            long iGuoLen;
            double dtemp;
            iGuoLen = dt.Rows.Count;
            for (int j = 0; j < iGuoLen; j++)
            {
                for (int i = lBegin; i <= lend; i++)
                {
                    dtemp = Convert.ToDouble(dt.Rows[j][i]);
                    if (areaUt == AreaUnit.AREA_UNITGQ)
                    {
                        dtemp = dtemp / 10000;
                    }
                    if (areaUt == AreaUnit.AREA_UNITMU)
                    {
                        dtemp = dtemp * 3 / 2000;
                    }
                    CommApi.xcKeepPoint(ref dtemp, shPointLen);
                    dt.Rows[j][i] = dtemp;
                }
            }
            return 1;

        }
        //这里重新查询出数据，转换后将之前的记录删除掉，重新插入
        public short ConvertAreaUnit(StatPara StatPara, string strTblName, short shPointLen)
        {
            // Only the decimal precision of the destination table is changed, not the unit. All
            // rows are read, the numbers are rounded, the rows are deleted and then reinserted.
            string strSql = "";
            strSql = string.Format("select * from {0}", strTblName);
            DataTable dt = CommApi.GetDataTable(StatPara.DbConnectionDes, strSql);
            int lBegin = 0;
            int lend = 0;
            lend = dt.Columns.Count;
            // The first non-string column marks where the numeric columns start. Every column from
            // there to the end is rounded, and a table with no non-string column keeps lBegin at
            // 0.
            for (int i = 0; i < lend; i++)
            {
                if (dt.Columns[i].DataType.Name != "String")
                {
                    lBegin = i;
                    break;
                }
            }
            long iGuoLen;
            double dtemp;
            iGuoLen = dt.Rows.Count;
            for (int j = 0; j < iGuoLen; j++)
            {
                for (int i = lBegin; i < lend; i++)
                {
                    dtemp = Convert.ToDouble(dt.Rows[j][i]);
                    CommApi.xcKeepPoint(ref dtemp, shPointLen);
                    dt.Rows[j][i] = dtemp;
                }
            }
            // The delete runs before the reinsert, so if the insert fails the rows exist only in
            // the DataTable.
            strSql = string.Format("delete  from {0}", strTblName);
            DbCommand cmd = StatPara.DbConnectionDes.CreateCommand();
            cmd.CommandText = strSql;
            cmd.ExecuteNonQuery();
            // The insert goes through the SQLite helper. The as-cast yields null for any other
            // connection type.
            CommApi.InsertIntoSqltieDb(StatPara.DbConnectionDes as SQLiteConnection, dt, strTblName);
            return 1;
        }
        //公式面积转换
        public short ConvertAreaUnit(string strTblName, List<string> listFld, AreaUnit areaUt, int shPointLen)
        {
            return 1;
        }

        /// <summary>
        /// Builds UPDATE statements that convert square-metre columns to hectares or mu through the
        /// generator's column template. Only columns starting with BM, plus 土地总面积 and XZQZMJ, are
        /// converted, and at most 50 columns go into one statement. Square metres returns an empty
        /// list.
        /// </summary>
        public List<string> ConvertAreaUnitEx(string strTblName,
            List<string> listFld,
            AreaUnit areaUt,
            int nPointLen,
            StatDbType statType)
        {
            List<string> listSql = new List<string>();
            if (string.IsNullOrWhiteSpace(strTblName))
            {
                return listSql;
            }
            string strSql = "";
            string strFld = "";
            string strStart = "";
            int ncntTmp = 0;

            // The format mask gains one 9 per decimal place. For example, 2 decimals give
            // FM9999999999.99, which fills the {3} slot of the template.
            string panduanStr = "FM9999999999.";
            string strformula = "";

            int lVarLen = listFld.Count;
            for (int i = 0; i < nPointLen; i++)
            {
                panduanStr += "9";
            }
            strSql = string.Format("UPDATE {0} set ", strTblName);
            strformula = this.SqlGenerator.GetFieldFormatString(nPointLen.ToString());

            if (areaUt == AreaUnit.AREA_UNITM2)
            {
                return listSql;
            }

            // The mu factor 3/2000 applies 1 mu = 2000/3 square metres, so 30000 square metres
            // give 45 mu. Any unit other than mu or square metres divides by 10000.
            string strTemp = areaUt == AreaUnit.AREA_UNITMU ? "* 3/2000" : " /10000";

            for (int i = 0; i < lVarLen; i++)
            {
                string colName = listFld[i];
                // Column names must have at least two characters, or Substring throws.
                strStart = colName.Substring(0, 2);
                if (strStart == "BM" || colName == "土地总面积" || colName == "XZQZMJ")
                {
                    // The template's {0} and {1} both take the column name, {2} takes the
                    // conversion factor and {3} takes the mask.
                    strFld = strformula.Replace("{0}", colName);
                    strFld = strFld.Replace("{1}", colName);
                    strFld = strFld.Replace("{2}", strTemp);
                    strFld = strFld.Replace("{3}", panduanStr);
                    strSql += strFld;
                    ncntTmp++;
                }
                // After 50 converted columns, the last character of the current text is dropped,
                // the statement is stored and a fresh UPDATE prefix is started. For example, 120
                // matching columns give statements of 50, 50 and 20.
                if (ncntTmp == 50)
                {
                    strSql = strSql.Substring(0, strSql.Length - 1);
                    listSql.Add(strSql);
                    strSql = string.Format("UPDATE {0} set ", strTblName);
                    ncntTmp = 0;
                }
            }
            // A partial batch is stored only if it contains "=". The bare UPDATE prefix does not
            // contain one unless the table name does.
            if (strSql.Contains("="))
            {
                strSql = strSql.Substring(0, strSql.Length - 1);
                listSql.Add(strSql);
            }
            return listSql;
        }
    }
}
