/*
 * Balances land-survey area statistics so that rounded figures add up at every level. A control
 * area splits into a land share (rows whose 描述说明 is '00') and an island share ('01'). Each share
 * is fitted to the sums of 12-character 座落单位代码 units, and each unit's change is spread over its
 * rows. Each row's lowest class columns are then fitted to its total, and the upper columns are
 * rebuilt from them. Parallel methods serve SQLite, SQL Server and Oracle connections.
 * GetBalanceParm fills the shared fields these steps read, so it must run before the steps that
 * use them.
 */
using System;
using System.IO;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Xml;
using System.Collections.Generic;

using System.Data.SQLite;             //sqlite数据库
using System.Data.OracleClient;        //oracle数据库
using System.Data.SqlClient;          //sql server数据库
using Bridador.BaseOper;
using Bridador.ServerDebugOper;

namespace Bridador.BaseStat
{
    /// <summary>
    /// 度量页面和度量图斑的调平
    /// </summary>
    public class CBalanceClassSurvey : CBalanceClass1
    {
        /// <summary>
        /// Column that holds each row's total area, set from the tXzqzmj attribute by
        /// GetBalanceParm. Several steps read this column: the grouped unit sums, the per-unit row
        /// sums, the row writers and the per-row gap in BalanceEveryRowToDlbm. An entry method
        /// therefore has to call GetBalanceParm before any of them, or they build SQL around
        /// whatever name an earlier call left here.
        /// </summary>
        string m_strXzqzmj = "";           //行政区面积的字段名称
        /// <summary>
        /// Extra SQL condition taken from tBaseFilter. When it is non-empty, it is pasted after
        /// 'and' into the source-table count and sum queries exactly as written. When it is empty,
        /// those queries have no extra clause at all. GetBalanceParm empties it at the start of
        /// every call, before it reads the config.
        /// </summary>
        public string m_strBaseFilter = ""; //数据过滤条件

        /// <summary>
        /// Appended with "_P", "_M" or "_G" by the entry methods each time they run, so repeated calls on
        /// one instance keep lengthening this name.
        /// </summary>
        string m_strBalanceMidEx = "";    //调平中间结果表的名称

        /// <summary>
        /// Position of each lowest class column in Balance.xml order, counting from 1. SortDlbm
        /// reads it only to order two classes whose areas differ by no more than its limit; the
        /// higher number moves forward. GetBalanceParm adds to it but never clears it, so a column
        /// keeps the number from the first call that saw it.
        /// </summary>
        Dictionary<string, int> m_dicIndex = new Dictionary<string, int>();          //下级地类与排序索引的对应关系
        /// <summary>
        /// Parent upper column of each lowest class column, taken from the UpperFld node that
        /// encloses its LowestFld node. The roll-up at the end of every row balance looks up
        /// m_dic[code] for each positive lowest value and adds the value into that parent. A code
        /// without an entry throws KeyNotFoundException, which the row method turns into false.
        /// </summary>
        Dictionary<string, string> m_dic = new Dictionary<string, string>();          //下级地类与上级地类的对应关系

        /// <summary>
        /// 获取地类代码表中的代码，添加到Dictionary中
        /// </summary>
        /// <param name="dt">地类代码表</param>
        /// <param name="nCodeType">目前需要的是2</param>
        public override bool GetAllCode(DataTable dt, int nCodeType = 0)
        {
            // A null table gives false at once. Otherwise the method returns true whatever the
            // table holds, and it reads only the first column of each row.
            if (dt == null) return false;
            nCodeType = 0;
            int nCount = 0;            //从调配置文件中需要调平的地类的个数
            int nLen = 0;
            string strCode = "";        //地类编码
            nCount = dt.Rows.Count;
            for (int index = 0; index < nCount; index++)   //需要调平的地类编码加 
            {
                // Blank and whitespace codes are ignored. ToString on a DBNull cell gives an empty
                // string, so NULL codes are dropped here as well.
                strCode = dt.Rows[index][0].ToString();
                if (string.IsNullOrWhiteSpace(strCode)) continue;
                nLen = strCode.Length;
                if (strCode.StartsWith("20")) continue;            //二调不需要调平的
                // A three-character code ending in '0' is kept out of m_listAllCode. That test
                // sits inside the not-yet-listed check, so it blocks only this add, and the code
                // still reaches the length tests below. A code already present is never added
                // twice to any of the lists.
                if (!m_listAllCode.Contains(strCode))
                {
                    if (nLen == 3 && strCode.EndsWith("0")) continue;  //个位是0的
                    m_listAllCode.Add(strCode);
                }
                // Code length decides the hierarchy lists. For example, '01' goes to both the
                // first and second lists, '011' and '0101' go to the second list only, and '010'
                // goes to neither. A code of any other length, such as five characters, lands only
                // in m_listAllCode.
                if (nLen == 2)
                {
                    if (!m_listFirstCode.Contains(strCode)) m_listFirstCode.Add(strCode);
                    if (!m_listSecondCode.Contains(strCode)) m_listSecondCode.Add(strCode);
                }
                if (nLen == 3 && !strCode.EndsWith("0") && !m_listSecondCode.Contains(strCode)) m_listSecondCode.Add(strCode);
                if (nLen == 4 && !m_listSecondCode.Contains(strCode)) m_listSecondCode.Add(strCode); //需要跟上级互换的

            }
            return true;
        }

        #region C#调用SQLite的正常调平
        /// <summary>
        /// 获取地类代码表中的代码，添加到Dictionary中
        /// </summary>
        /// <param name="nCodeType">目前需要的是2</param>
        public override bool GetAllCodeSqlite(int nCodeType = 0)
        {
            nCodeType = 0;//目前需要的是2
            // All four code lists are replaced with new empty lists before the read, so a second
            // call does not mix codes from an earlier database. Any exception in the block is
            // swallowed and reported as false.
            try
            {
                //先清空字典类中的缓存
                m_listAllCode = new List<string>();
                m_listSecondCode = new List<string>();
                m_listFirstCode = new List<string>();
                m_listThirdCode = new List<string>();

                // Reads the 代码 column of the BaseCode table, named with the configured table
                // prefix, keeping only rows whose 代码类型 is '地类代码'.
                string strSql = string.Format(@"select 代码 from {0}{1} where 代码类型=  '地类代码'", m_statPara.StrblPrefix, "BaseCode");//地类代码

                DataTable dt = new DataTable();
                // The adapter is built on the destination connection cast to SQLiteConnection, so
                // this override belongs to the SQLite path.
                SQLiteDataAdapter sda = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                sda.Fill(dt);
                // The bool from GetAllCode is not passed on. An empty result table leaves the four
                // lists empty and still returns true.
                GetAllCode(dt, 0); //所有数据都在列表中
            }
            catch (Exception er)
            {
                er.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads Balance.xml under the main path. It picks the &lt;table&gt; nodes whose tTblExName
        /// occurs in the table name, with the prefix removed. It fills the upper and lowest field
        /// lists, m_dic, m_dicIndex, the filter and the middle-table name. It returns false only
        /// when the file or the nodes are missing. A config with no match still returns true, with
        /// empty lists and no filter.
        /// </summary>
        bool GetBalanceParm(string strExTblName, ref string strXzqzmj, ref List<string> listAllUpperFldName, ref List<string> listAllLowestFldName)
        {
            // Only the filter and m_dic are reset here. m_strBalanceMidEx, m_dicIndex and the
            // caller's lists keep their earlier contents unless a matching node overwrites or
            // extends them.
            m_strBaseFilter = "";
            m_dic.Clear();
            if (string.IsNullOrEmpty(strExTblName)) return false;
            StatPara statPara = this.StatPara;
            if (statPara == null) return false;
            // Cuts the table name down to the text after the first occurrence of the configured
            // prefix. For example, prefix 'T_' and name 'T_JBTB_GQ2' leave 'JBTB_GQ2'. Each
            // tTblExName is then searched for inside that remainder.
            strExTblName = strExTblName.Substring(strExTblName.IndexOf(statPara.StrblPrefix) + statPara.StrblPrefix.Length);
            // The config file sits at a fixed place under StrMainPath, in the _secondfun_ folder,
            // joined with a backslash.
            string strBalanceCfg = statPara.StrMainPath + "\\_secondfun_\\Balance.xml";
            if (!System.IO.File.Exists(strBalanceCfg))
            {
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(string.Format("缺失调平配置文件：{0}", strBalanceCfg));
                return false;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(strBalanceCfg);
            XmlNodeList nodes = xmlDoc.SelectNodes(@"Root/table");  //得到各个节点集合  
            if (nodes == null)
            {
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(string.Format("调平配置文件中缺失{0}", @"Root/table"));
                return false;
            }
            XmlAttribute attribute = null;
            string strTtt = "";

            // The first pass answers one question only. Does any node whose tTblExName occurs in
            // the name also list the current StrSubject in its '|'-separated tSubEns? It stops at
            // the first such node and reads nothing else.
            bool findSubEns = false;   //是否存在各市中对应地市的配置
            foreach (XmlNode node in nodes)  //遍历所有的子节点  
            {
                attribute = node.Attributes["tTblExName"]; //得到属性节点
                if (attribute != null)  //如果数据库节点的名称属性不为空，则判断为需要的数据，取出该节点下的其他数据  
                {
                    strTtt = attribute.Value;
                    // The match is containment, not equality. A tTblExName of 'JBTB' matches both
                    // 'JBTB_GQ2' and 'JBTB_MU2', and an empty tTblExName matches every table name.
                    if (strExTblName.Contains(strTtt))
                    {
                        attribute = node.Attributes["tSubEns"]; //得到属性节点
                        if (attribute != null)
                        {
                            string strSubEns = attribute.Value;
                            if (!string.IsNullOrEmpty(strSubEns))
                            {
                                string[] arrSubEns = strSubEns.Split('|');
                                if (arrSubEns.Contains(statPara.StrSubject))
                                {
                                    findSubEns = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            XmlNodeList nodeLowests = null;
            XmlAttribute lowAttribute = null;
            string strLowestFld = "";
            string strUpperFld = "";
            // index numbers the LowestFld columns in file order across all chosen nodes. It
            // restarts at 1 on every call, but m_dicIndex keeps any number a column was given in
            // an earlier call.
            int index = 1;
            foreach (XmlNode node in nodes)  //遍历所有的子节点  
            {
                attribute = node.Attributes["tTblExName"]; //得到属性节点
                if (attribute != null)  //如果数据库节点的名称属性不为空，则判断为需要的数据，取出该节点下的其他数据  
                {
                    strTtt = attribute.Value;
                    if (strExTblName.Contains(strTtt))
                    {
                        // The second pass picks its nodes according to the first pass's answer. If
                        // a subject-specific node exists, only nodes listing StrSubject are read.
                        // If not, only nodes with no tSubEns, or an empty one, are read. A subject
                        // entry therefore replaces the general entry for that table rather than
                        // adding to it.
                        if (findSubEns)
                        {
                            attribute = node.Attributes["tSubEns"]; //得到属性节点
                            if (attribute == null) continue;
                            string strSubEns = attribute.Value;
                            if (string.IsNullOrEmpty(strSubEns)) continue;
                            string[] arrSubEns = strSubEns.Split('|');
                            if (!arrSubEns.Contains(statPara.StrSubject)) continue;
                        }
                        else
                        {
                            attribute = node.Attributes["tSubEns"]; //得到属性节点
                            if (attribute != null && !string.IsNullOrEmpty(attribute.Value)) continue;
                        }
                        attribute = node.Attributes["tXzqzmj"]; //得到属性节点
                        if (attribute != null)
                        {
                            // strXzqzmj is assigned before the emptiness test. A chosen node with
                            // an empty tXzqzmj therefore clears a value taken from an earlier
                            // node, and it contributes nothing else.
                            strXzqzmj = attribute.Value;
                            if (!string.IsNullOrEmpty(strXzqzmj))
                            {
                                // When several chosen nodes match, each later node overwrites
                                // tBalanceEx and tBaseFilter, so the last one wins. A node that
                                // lacks one of these attributes leaves the previous value in
                                // place.
                                attribute = node.Attributes["tBalanceEx"]; //得到属性节点
                                if (attribute != null)
                                {
                                    m_strBalanceMidEx = attribute.Value;
                                }

                                attribute = node.Attributes["tBaseFilter"]; //得到属性节点
                                if (attribute != null)
                                {
                                    m_strBaseFilter = attribute.Value;
                                }

                                // Each UpperFld name goes into the third parameter's list, and
                                // each LowestFld name beneath it goes into the fourth. Every
                                // caller passes its locals crossed. Its listAllLowestFldName
                                // therefore ends up with the UpperFld names, which get zeroed, and
                                // its listAllUpperFldName gets the LowestFld names, which get
                                // balanced.
                                nodeLowests = node.SelectNodes(@"UpperFld");
                                if (nodeLowests != null)
                                {
                                    foreach (XmlNode nodeLowest in nodeLowests)  //遍历所有的子节点  
                                    {
                                        attribute = nodeLowest.Attributes["tFldName"]; //得到属性节点
                                        if (attribute != null)
                                        {
                                            strUpperFld = attribute.Value;
                                            if (!listAllUpperFldName.Contains(strUpperFld) && !string.IsNullOrEmpty(strUpperFld)) listAllUpperFldName.Add(strUpperFld);

                                            XmlNodeList nodeChileds = nodeLowest.SelectNodes(@"LowestFld");
                                            if (nodeChileds != null)
                                            {
                                                foreach (XmlNode nodeChild in nodeChileds)  //遍历所有的子节点  
                                                {
                                                    lowAttribute = nodeChild.Attributes["tFldName"]; //得到属性节点
                                                    if (lowAttribute != null)
                                                    {
                                                        strLowestFld = lowAttribute.Value;
                                                        if (!string.IsNullOrEmpty(strLowestFld))
                                                        {
                                                            // A LowestFld listed under two UpperFld nodes keeps
                                                            // its first parent in m_dic and its first number in
                                                            // m_dicIndex. Empty and duplicate names are kept out
                                                            // of the caller's lists.
                                                            if (!m_dic.ContainsKey(strLowestFld)) m_dic.Add(strLowestFld, strUpperFld);
                                                            if (!m_dicIndex.ContainsKey(strLowestFld))
                                                            {
                                                                m_dicIndex.Add(strLowestFld, index);
                                                                index++;
                                                            }
                                                        }
                                                        if (!listAllLowestFldName.Contains(strLowestFld) && !string.IsNullOrEmpty(strLowestFld)) listAllLowestFldName.Add(strLowestFld);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
            // A file with no matching node still counts as success. The lists stay as passed in,
            // m_strBaseFilter stays empty and m_strXzqzmj keeps whatever it held.
            return true;
        }

        /// <summary>
        /// 对海岛部分进行调平
        /// </summary>
        bool BalanceBaseStatTblExSqliteToHd(string strSourTbl, double dHdArea, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {
            // Handles the island rows, those whose 描述说明 is '01'. The method first checks that the
            // source holds such rows. It then fits the destination's per-unit island sums to
            // dHdArea and spreads each unit's change over its rows. It returns false when there
            // are no island rows, and the destination is then untouched, or when either stage
            // fails.
            string strSqlSour = "";

            List<string> listZldwdm = new List<string>();  //把面积等于0的村跳过
            List<double> listAarea = new List<double>();

            DataTable dtResult = new DataTable();
            try
            {
                // The count uses the same prefix, flag and optional base filter as the sum that
                // produced dHdArea. A count of 0, or text that does not parse, ends the method
                // with false before the destination is read.
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%' and 描述说明='01' ", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%' and 描述说明='01'  and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                DbDataAdapter sqlAdapter = CreateAdapter(strSqlSour);
                sqlAdapter.Fill(dtResult);
                sqlAdapter.Dispose();
                if (dtResult.Rows.Count <= 0) return false;
                int nTotle = 0;
                int.TryParse(dtResult.Rows[0]["tt"].ToString(), out nTotle);
                if (nTotle <= 0) return false;

            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }

            dtResult.Clear();
            dtResult.Dispose();
            dtResult = null;


            try
            {
                // The two columns are declared before Fill, so the aliased 座落单位代码 and 土地总面积 values
                // land in a string column and a double column. BalanceByZLCode reads those columns
                // by position 0 and 1.
                DataTable dt = new DataTable();
                dt.Columns.Add("座落单位代码", typeof(string));
                dt.Columns.Add("土地总面积", typeof(double));

                // Groups the destination's island rows by the first 12 characters of 座落单位代码 and
                // sums m_strXzqzmj for each unit, largest first. The descending order matters,
                // because BalanceByZLCode gives its extra steps to the leading positions and
                // expects the units above dLimit to come first.
                strSqlSour = string.Format(@"select substr(座落单位代码,1,12) as 座落单位代码 ,sum({0}) AS 土地总面积  from {1} where 座落单位代码 like '{2}%' and 描述说明='01' group by substr(座落单位代码,1,12) order by 土地总面积 desc", m_strXzqzmj, strDesTbl, strXzqdm);

                DbDataAdapter sda = null;
                if (m_statPara.DbConnectionDes is SQLiteConnection)
                {
                    sda = new SQLiteDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SQLiteConnection);
                }
                else if (m_statPara.DbConnectionDes is OracleConnection)
                {
                    sda = new OracleDataAdapter(strSqlSour, m_statPara.DbConnectionDes as OracleConnection);
                }
                else if (m_statPara.DbConnectionDes is SqlConnection)
                {
                    // SQL Server spells the function substring, so only that branch rewrites the
                    // text. SQLite and Oracle run substr as written.
                    strSqlSour = strSqlSour.Replace("substr(", "substring(");
                    sda = new SqlDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SqlConnection);
                }
                // For a connection of any other type sda is still null here, so Fill throws and
                // the catch below reports false.
                sda.Fill(dt);
                sda.Dispose();
                BaseServerDebug.yDebugStrTime("用总面积平各个座落");
                // BalanceByZLCode fits the unit sums to dHdArea and returns the new per-unit
                // targets in listZldwdm and listAarea, matched by position. BalanceEveryZLHd then
                // writes each target into that unit's rows. That second call works through a
                // SQLiteConnection whatever the connection type, while the land pass chooses its
                // writer by type.
                if (BalanceByZLCode(dHdArea, dt, ipoint, ref listZldwdm, ref listAarea) == 0) return false;
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积");
                if (BalanceEveryZLHd(strDesTbl, aeUnit, ipoint, ref listZldwdm, ref listAarea) == 0) return false;
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积完成");


                dt.Clear();
                dt.Dispose();
                dt = null;

            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }

                return false;
            }
            return true;
        }

        // datatable数据库连接
        private DbDataAdapter CreateAdapter(string strSql)
        {
            // Builds a data adapter for the provider that matches DbConnectionDes and hands over
            // strSql unchanged, so the text must already suit that database. Any other connection
            // type returns null. Callers call Fill on the result without a check, so that case
            // ends as an exception in their catch blocks.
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
            return adapter;
        }


        /// <summary>
        /// Land counterpart of BalanceBaseStatTblExSqliteToHd, for rows whose 描述说明 is '00'. The two
        /// stages are the same, but the per-row writer is chosen by connection type, with one for
        /// each of SQLite, Oracle and SQL Server. It returns false when the source has no land rows
        /// under the prefix or when either stage fails.
        /// </summary>
        bool BalanceBaseStatTblExSqliteToLd(string strSourTbl, double dLdArea, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {
            string strSqlSour = "";
            List<string> listZldwdm = new List<string>();  //把面积等于0的村跳过
            List<double> listAarea = new List<double>();
            DataTable dtResult = new DataTable();
            try
            {
                // Counts land rows in the source after the optional base filter. Zero means there
                // is nothing to balance, and the method stops before touching the destination.
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%' and  描述说明='00' ", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%' and 描述说明='00'  and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                DbDataAdapter sqlAdapter = CreateAdapter(strSqlSour);
                sqlAdapter.Fill(dtResult);
                sqlAdapter.Dispose();
                if (dtResult.Rows.Count <= 0) return false;
                int nTotle = 0;
                int.TryParse(dtResult.Rows[0]["tt"].ToString(), out nTotle);
                if (nTotle <= 0) return false;

            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }

            dtResult.Clear();
            dtResult.Dispose();
            dtResult = null;

            try
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("座落单位代码", typeof(string));
                dt.Columns.Add("土地总面积", typeof(double));
                // Per-unit land sums from the destination, using 12-character prefixes and sorted
                // largest first, which is the order BalanceByZLCode expects.
                strSqlSour = string.Format(@"select substr(座落单位代码,1,12) as 座落单位代码 ,sum({0}) AS 土地总面积  from {1} where 座落单位代码 like '{2}%'  and 描述说明='00' group by substr(座落单位代码,1,12) order by 土地总面积 desc", m_strXzqzmj, strDesTbl, strXzqdm);
                // The substring rewrite has to happen before CreateAdapter, which passes the text
                // through untouched.
                if (m_statPara.DbConnectionDes is SqlConnection) strSqlSour = strSqlSour.Replace("substr(", "substring(");
                DbDataAdapter sda = CreateAdapter(strSqlSour);
                sda.Fill(dt);
                sda.Dispose();
                BaseServerDebug.yDebugStrTime("用总面积平各个座落");
                if (BalanceByZLCode(dLdArea, dt, ipoint, ref listZldwdm, ref listAarea) == 0) return false;
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积");
                // nRes stays 0 for an unrecognised connection, which reports failure just like a
                // failed writer does.
                int nRes = 0;
                if (m_statPara.DbConnectionDes is SQLiteConnection)
                {
                    nRes = BalanceEveryZLLd(strDesTbl, aeUnit, ipoint, ref listZldwdm, ref listAarea);
                }
                else if (m_statPara.DbConnectionDes is OracleConnection)
                {
                    nRes = BalanceEveryZLLdOracle(strDesTbl, aeUnit, ipoint, ref listZldwdm, ref listAarea);
                }
                else if (m_statPara.DbConnectionDes is SqlConnection)
                {
                    nRes = BalanceEveryZLLdSql(strDesTbl, aeUnit, ipoint, ref listZldwdm, ref listAarea);
                }
                if (nRes == 0) return false;
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积完成");
                dt.Clear();
                dt.Dispose();
                dt = null;

            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 计算陆地和海岛面积，并把总面积的差值调到陆地面积上
        /// </summary>
        /// <param name="strSourTbl">基础地类图斑表</param>
        /// <param name="strXzqdm">行政区代码</param>
        public virtual bool BalanceHdAndLd(string strSourTbl, AreaUnit aeUnit, int ipoint, string strXzqdm, out double dLdArea, out double dHdArea)
        {
            // Both shares start at 0, so they have a defined value even when a query throws and
            // false is returned.
            dLdArea = 0.0; dHdArea = 0.0;
            try
            {
                string strSqlSour = "";
                double dDelta = 0.0;
                double dSum = 0.0;
                double dAreaSum = 0.0;
                DataTable dtTotle = new DataTable();
                // The total covers every row under the prefix regardless of 描述说明. Rows flagged
                // neither '00' nor '01' therefore add to the total without adding to either share,
                // and the correction below then sees a gap.
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' ", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'  and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                // This method always goes through a SQLite adapter. BalanceHdAndLdSql and
                // BalanceHdAndLdOracle are the copies for the other two databases.
                SQLiteDataAdapter sdaTotle = new SQLiteDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SQLiteConnection);
                sdaTotle.Fill(dtTotle);
                sdaTotle.Dispose();
                if (dtTotle.Rows.Count > 0)
                {

                    // A SUM over no rows returns DBNull, which passes the null test. Its text is
                    // empty, so TryParse fails and sets dDelta to 0, and an empty region yields 0.
                    // The next two queries reuse dDelta in the same way.
                    if (dtTotle.Rows[0][0] != null) double.TryParse(dtTotle.Rows[0][0].ToString(), out dDelta);
                    // The sums are in square metres. Mu multiplies by 3 and divides by 2000,
                    // hectares divide by 10000, and any other unit keeps square metres. For
                    // example, 2000 m² gives 3 mu, or 0.2 with AREA_UNITG.
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dAreaSum = dDelta * 3.0 / 2000.0;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITG)
                    {
                        dAreaSum = dDelta / 10000.0;
                    }
                    else
                    {
                        dAreaSum = dDelta;
                    }
                    // Each converted figure is passed through CommApi.xcKeepPoint with ipoint
                    // before use, and both shares below are treated the same way.
                    CommApi.xcKeepPoint(ref dAreaSum, (short)ipoint);
                }

                DataTable dtL = new DataTable();

                // Land share: rows with 描述说明 '00' under the same prefix and base filter as the
                // total.
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' and 描述说明='00'", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'  and 描述说明='00' and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                SQLiteDataAdapter sdaL = new SQLiteDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SQLiteConnection);
                sdaL.Fill(dtL);
                sdaL.Dispose();
                if (dtL.Rows.Count > 0)
                {

                    if (dtL.Rows[0][0] != null) double.TryParse(dtL.Rows[0][0].ToString(), out dDelta);
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dLdArea = dDelta * 3.0 / 2000.0;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITG)
                    {
                        dLdArea = dDelta / 10000.0;
                    }
                    else
                    {
                        dLdArea = dDelta;
                    }
                    CommApi.xcKeepPoint(ref dLdArea, (short)ipoint);
                }
                DataTable dtSS = new DataTable();
                // Island share: rows with 描述说明 '01', under the same conditions.
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' and 描述说明='01'", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'  and 描述说明='01' and {2}", strSourTbl, strXzqdm, m_strBaseFilter);

                SQLiteDataAdapter sdaS = new SQLiteDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SQLiteConnection);
                sdaS.Fill(dtSS);
                sdaS.Dispose();

                if (dtSS.Rows.Count > 0)
                {
                    if (dtSS.Rows[0][0] != null) double.TryParse(dtSS.Rows[0][0].ToString(), out dDelta);
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dHdArea = dDelta * 3.0 / 2000.0;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITG)
                    {
                        dHdArea = dDelta / 10000.0;
                    }
                    else
                    {
                        dHdArea = dDelta;
                    }
                    CommApi.xcKeepPoint(ref dHdArea, (short)ipoint);
                }

                double ddif = 0.0;
                // dPoint is one unit of the last kept decimal, and dLimit is a tenth of it, so
                // ipoint 2 gives 0.01 and 0.001. A difference smaller than dLimit counts as zero.
                double dPoint = System.Math.Round(Math.Pow(0.1, ipoint), ipoint);
                double dLimit = System.Math.Round(Math.Pow(0.1, ipoint + 1), ipoint + 1);

                double dRes = 0.0;

                // When either share is 0, the correction is skipped and both shares are returned
                // exactly as summed.
                if (dHdArea == 0 || dLdArea == 0)
                {
                    return true;
                }

                // Worked case with ipoint 2: a total of 100.00, land 80.00 and island 19.99 leave
                // ddif at 0.01. Land then becomes 80.01, so land plus island equals the total.
                ddif = dAreaSum - dHdArea - dLdArea;
                CommApi.xcKeepPoint(ref ddif, (short)ipoint);
                if (System.Math.Abs(ddif) < dLimit)
                {
                    return true;
                }

                // Land moves by one step in the direction of ddif, however large ddif is, so a gap
                // of 0.03 still moves land by only 0.01. The island share is never adjusted.
                if (ddif >= 0)
                {
                    dRes = dPoint;
                }
                else
                {
                    dRes = -1.0 * dPoint;
                }
                dLdArea = dLdArea + dRes;
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                return false;
            }

            return true;

        }

        /// <summary>
        /// Returns the land and island shares exactly as summed from the source, with no overall
        /// total and no correction between them. dAreaSum here holds the '00' sum and is copied
        /// into dLdArea at the end. Errors go only to the debug output, and the method returns
        /// false.
        /// </summary>
        public virtual bool CalHdAndLd(string strSourTbl, AreaUnit aeUnit, int ipoint, string strXzqdm, out double dLdArea, out double dHdArea)
        {
            dLdArea = 0.0; dHdArea = 0.0;
            try
            {
                string strSqlSour = "";
                double dDelta = 0.0;
                double dSum = 0.0;
                double dAreaSum = 0.0;
                DataTable dtTotle = new DataTable();
                // The base filter is placed before the 描述说明 test here. The order of the two
                // conditions does not change which rows are summed.
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' and 描述说明='00'", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'  and {2} and 描述说明='00'", strSourTbl, strXzqdm, m_strBaseFilter);

                // The first query goes through CreateAdapter, and the second uses the same type
                // switch written out. With an unknown connection, both leave a null adapter and
                // the catch returns false.
                DbDataAdapter sdaTotle = CreateAdapter(strSqlSour);
                sdaTotle.Fill(dtTotle);
                sdaTotle.Dispose();

                if (dtTotle.Rows.Count > 0)
                {

                    if (dtTotle.Rows[0][0] != null) double.TryParse(dtTotle.Rows[0][0].ToString(), out dDelta);
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dAreaSum = dDelta * 3.0 / 2000.0;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITG)
                    {
                        dAreaSum = dDelta / 10000.0;
                    }
                    else
                    {
                        dAreaSum = dDelta;
                    }
                    CommApi.xcKeepPoint(ref dAreaSum, (short)ipoint);
                }

                DataTable dtS = new DataTable();
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' and 描述说明='01'", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'  and {2} and 描述说明='01'", strSourTbl, strXzqdm, m_strBaseFilter);

                DbDataAdapter sdaS = null;
                if (m_statPara.DbConnectionDes is SQLiteConnection)
                {
                    sdaS = new SQLiteDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SQLiteConnection);
                }
                else if (m_statPara.DbConnectionDes is OracleConnection)
                {
                    sdaS = new OracleDataAdapter(strSqlSour, m_statPara.DbConnectionDes as OracleConnection);
                }
                else if (m_statPara.DbConnectionDes is SqlConnection)
                {
                    sdaS = new SqlDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SqlConnection);
                }
                sdaS.Fill(dtS);
                sdaS.Dispose();
                if (dtS.Rows.Count > 0)
                {
                    if (dtS.Rows[0][0] != null) double.TryParse(dtS.Rows[0][0].ToString(), out dDelta);
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dHdArea = dDelta * 3.0 / 2000.0;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITG)
                    {
                        dHdArea = dDelta / 10000.0;
                    }
                    else
                    {
                        dHdArea = dDelta;
                    }
                    CommApi.xcKeepPoint(ref dHdArea, (short)ipoint);
                }
                // dLdArea is the land sum after xcKeepPoint. Nothing is added to it, unlike in
                // BalanceHdAndLd.
                dLdArea = dAreaSum;
                return true;
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStr("CalHdAndLd:" + er.ToString());
                return false;
            }
        }
        /// <summary>
        /// 对图斑进行调平（SQLIT数据库）
        /// </summary>
        /// <param name="aeUnit">面积单位</param>
        public override bool BalanceBaseStatTblExSqlite(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipointPM, int ipoint, string strXzqdm)
        {
            // Missing table names or a missing region code end the run before the config is read
            // or any table changes.
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl) || string.IsNullOrEmpty(strXzqdm)) return false;
            // These two locals are passed to GetBalanceParm crossed. listAllLowestFldName receives
            // the UpperFld columns, which the clear step below zeros. listAllUpperFldName receives
            // the LowestFld columns, which BalanceEveryRowToDlbm adjusts and rolls up.
            List<string> listAllUpperFldName = new List<string>();     //所有的上级地类列表
            List<string> listAllLowestFldName = new List<string>();    //所有的下级地类列表


            //地市XX市的行政区名称信息已经存在了静态变量中（获取地类代码表中的编码），这儿获取调平用的参数部分
            if (!GetBalanceParm(strDesTbl, ref m_strXzqzmj, ref listAllLowestFldName, ref listAllUpperFldName))
                return false;

            // Appends the unit suffix for the middle table: square metres add _P, mu add _M,
            // hectares add _G, and other units add nothing. For example, tBalanceEx 'MID' read in
            // this call with hectares gives 'MID_G'.
            if (aeUnit == AreaUnit.AREA_UNITM2)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_P";
            }
            else if (aeUnit == AreaUnit.AREA_UNITMU)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_M";
            }
            else if (aeUnit == AreaUnit.AREA_UNITG)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_G";
            }

            string strSql = "";
            double dLdArea = 0.0; //调平时用到的陆地面积
            double dHdArea = 0.0; //调平时用到的海岛面积

            // Land and island shares come straight from the source sums. The return value is not
            // checked, so a failed read leaves both at 0 for the passes below.
            CalHdAndLd(strSourTbl, aeUnit, ipoint, strXzqdm, out dLdArea, out dHdArea);
            BaseServerDebug.yDebugStr("陆地面积:" + dLdArea);
            BaseServerDebug.yDebugStr("海岛面积:" + dHdArea);


            // Land runs first, then island. Each pass rewrites m_strXzqzmj in destination rows so
            // that unit sums match the shares, and neither touches the class columns. Their
            // results are ignored, so the class balance below runs either way.
            BalanceBaseStatTblExSqliteToLd(strSourTbl, dLdArea, strDesTbl, aeUnit, ipoint, strXzqdm);   //先对陆地的进行调平
            BalanceBaseStatTblExSqliteToHd(strSourTbl, dHdArea, strDesTbl, aeUnit, ipoint, strXzqdm); //再对海岛的进行调平

            #region [显示清空变化图斑面积]
            string strClear = "";
            string strTmp2 = "";
            long lUBNub = 0;

            // Builds ' Set A=0.00,B=0.00' over the UpperFld columns, then cuts the last character
            // to drop the trailing comma. With no columns, the cut removes the trailing space
            // instead and leaves ' Set'.
            lUBNub = listAllLowestFldName.Count;
            strClear = string.Format(@" Set ");
            for (int index = 0; index < lUBNub; index++)
            {
                strTmp2 = listAllLowestFldName[index];
                strTmp2 += "=0.00,";
                strClear += strTmp2;
            }
            strClear = strClear.Substring(0, strClear.Length - 1);
            #endregion

            //批判化调平的时候部分地类为空值 

            try
            {

                strSql = "";
                // Zeroing has to come first, because BalanceEveryRowToDlbm later adds every
                // positive lowest value into its upper column. Without it, a stale upper value
                // would be counted again.
                strSql = string.Format(@"update {0}{1}", strDesTbl, strClear);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);

                DataTable dt = new DataTable();
                // The destination row count sizes the paging. If it cannot be read or parsed, it
                // stays 0 and no page is processed.
                strSql = string.Format(@"select count(*) as tt from {0}", strDesTbl);
                DbDataAdapter sda = CreateAdapter(strSql);

                sda.Fill(dt);
                int nTotle = 0;
                if (dt != null && dt.Rows.Count > 0)
                {
                    int.TryParse(dt.Rows[0]["tt"].ToString(), out nTotle);

                }
                sda.Dispose();

                dt.Clear();
                dt.Dispose();
                dt = null;

                // The middle-table script is looked up under _secondfun_ by main path, subject,
                // middle-table name and database type. Its ROUNDPOINT placeholder is replaced with
                // the digit count before the script runs.
                strSql = CommApi.ReadStatSql(m_statPara.StrMainPath, m_statPara.StrSubject, m_strBalanceMidEx, m_statPara.StatDbType, "_secondfun_");
                strSql = strSql.Replace("ROUNDPOINT", ipoint.ToString());
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);

                // Pages split ZJ 1..nTotle into blocks of 30000. For example, 65000 rows give 2
                // full pages plus 1 for the remainder of 5000: ZJ 1–30000, 30001–60000 and
                // 60001–65000. Rows with a ZJ outside 1..nTotle are never read, so they never
                // reach the middle table.
                int NumPerPage = 30000;
                int nCurPageMin = 0;
                int nCurPageMax = 0;

                int nPageCount = nTotle / NumPerPage;
                int nRemain = nTotle % NumPerPage;
                if (nRemain > 0) nPageCount++;

                for (int index = 0; index < nPageCount; index++)
                {
                    // Only the last page can be short, and only when nRemain is above 0. With
                    // exactly 60000 rows, both pages end on a multiple of 30000.
                    if (index == nPageCount - 1 && nRemain > 0)
                    {
                        nCurPageMin = NumPerPage * index + 1;
                        nCurPageMax = NumPerPage * index + nRemain;
                    }
                    else
                    {
                        nCurPageMin = NumPerPage * index + 1;
                        nCurPageMax = NumPerPage * (index + 1);
                    }
                    BaseServerDebug.yDebugStrTime(string.Format("横向调平：{0}~{1}行", nCurPageMin, nCurPageMax));


                    strSql = "";
                    // The same ZJ range is read twice and ordered by ZJ both times, because
                    // BalanceEveryRowToDlbm pairs the two tables row by row, by position only.
                    strSql = string.Format(@"select * from {0} where ZJ>={1} and ZJ<={2} order by ZJ", strDesTbl, nCurPageMin, nCurPageMax);

                    //扩大到平米展示
                    strSql = strSql.Replace(string.Format("_GQ{0}", ipoint), string.Format("_PM{0}", ipoint));
                    // Together with the previous line, this changes only the table name. With
                    // ipoint 2, a destination called X_GQ2 or X_MU2 is read as X_PM2. dtUpper
                    // therefore carries square-metre values that rank the classes, while dtLow
                    // carries the target-unit values that get adjusted.
                    strSql = strSql.Replace(string.Format("_MU{0}", ipoint), string.Format("_PM{0}", ipoint));


                    DataTable dtUpper = new DataTable();
                    DbDataAdapter sadUpper = CreateAdapter(strSql);
                    sadUpper.Fill(dtUpper);
                    sadUpper.Dispose();

                    strSql = "";
                    strSql = string.Format(@"select * from {0} where ZJ>={1} and ZJ<={2} order by ZJ", strDesTbl, nCurPageMin, nCurPageMax);
                    DataTable dtLow = new DataTable();
                    DbDataAdapter sadLow = CreateAdapter(strSql);
                    sadLow.Fill(dtLow);
                    sadLow.Dispose();

                    // Square-metre tables skip the class balance. Their page goes to the middle
                    // table as read, with the upper columns still at the zeros written above.
                    if (aeUnit != AreaUnit.AREA_UNITM2)
                    {
                        BalanceEveryRowToDlbm(strDesTbl, dtUpper, dtLow, listAllUpperFldName, ipoint);
                    }

                    // Each page is appended to the middle table named by m_strBalanceMidEx once
                    // its rows are done.
                    CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dtLow, m_strBalanceMidEx);
                    dtUpper.Clear();
                    dtUpper.Dispose();
                    dtUpper = null;

                    dtLow.Clear();
                    dtLow.Dispose();
                    dtLow = null;
                }

                // The destination is then emptied and refilled from the middle table in
                // grouping-column order, using one command that holds two statements.
                strSql = string.Format(@"delete  from {0};insert into {0} select * from {1} order by 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识", strDesTbl, m_strBalanceMidEx);
                // If that command reports failure, it is sent again without ORDER BY, so the rows
                // go back in whatever order the middle table returns.
                if (!CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql))
                {
                    strSql = string.Format(@"delete  from {0};insert into {0} select * from {1}", strDesTbl, m_strBalanceMidEx);
                    CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);
                }
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }

            return true;
        }

        //按给定的陆地和海岛面积进行调平
        public override bool BalanceBaseStatTblExSqlite(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm, double dSumAreaGivenLD, double dSumAreaGivenHD)
        {
            // Same guard as the other overload: an empty table name or region code returns false
            // before anything is read.
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl) || string.IsNullOrEmpty(strXzqdm)) return false;

            // The locals are crossed here as well. listAllLowestFldName gets the UpperFld columns
            // to zero, and listAllUpperFldName gets the LowestFld columns to balance.
            List<string> listAllUpperFldName = new List<string>();     //所有的上级地类列表
            List<string> listAllLowestFldName = new List<string>();    //所有的下级地类列表

            //行政区名称信息已经存在了静态变量中（获取地类代码表中的编码），这儿获取调平用的参数部分
            if (!GetBalanceParm(strDesTbl, ref m_strXzqzmj, ref listAllLowestFldName, ref listAllUpperFldName)) return false;

            // Same suffix rule as the other overload. The suffix goes onto whatever GetBalanceParm
            // left in m_strBalanceMidEx.
            if (aeUnit == AreaUnit.AREA_UNITM2)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_P";
            }
            else if (aeUnit == AreaUnit.AREA_UNITMU)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_M";
            }
            else if (aeUnit == AreaUnit.AREA_UNITG)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_G";
            }

            string strSql = "";
            double dLdArea = 0.0;//统一万米这样子   
            double dHdArea = 0.0;
            // If either given area is below 0, both shares come from the source via
            // BalanceHdAndLd. That method sums total, land and island, and can move one step of
            // their difference onto land.
            if (dSumAreaGivenLD < 0 || dSumAreaGivenHD < 0)
            {
                BalanceHdAndLd(strSourTbl, aeUnit, ipoint, strXzqdm, out dLdArea, out dHdArea);
            }
            else
            {
                // The given areas are in square metres and are converted to aeUnit like the
                // table sums, then rounded half away from zero. Example with ipoint=2 in
                // hectares: 123456 m² gives 12.35; in mu it gives 185.18.
                dLdArea = System.Math.Round(M2ToUnit(dSumAreaGivenLD, aeUnit), ipoint, MidpointRounding.AwayFromZero);
                dHdArea = System.Math.Round(M2ToUnit(dSumAreaGivenHD, aeUnit), ipoint, MidpointRounding.AwayFromZero);//面积参数单位都是平方米，按aeUnit换算
            }

            // Same two passes, run with the given or summed shares. Their results are ignored here
            // too.
            BalanceBaseStatTblExSqliteToLd(strSourTbl, dLdArea, strDesTbl, aeUnit, ipoint, strXzqdm);//大陆面积文件，按aeUnit换算
            BalanceBaseStatTblExSqliteToHd(strSourTbl, dHdArea, strDesTbl, aeUnit, ipoint, strXzqdm);//海岛面积文件，按aeUnit换算

            #region [显示清空变化图斑面积]
            string strClear = "";
            string strTmp = "";
            long lUBNub = 0;

            // Same clear clause as the other overload, built from the UpperFld list.
            lUBNub = listAllLowestFldName.Count;
            strClear = string.Format(@" Set ");
            for (int index = 0; index < lUBNub; index++)
            {
                strTmp = listAllLowestFldName[index];
                strTmp += "=0.00,";
                strClear += strTmp;
            }
            strClear = strClear.Substring(0, strClear.Length - 1);
            #endregion

            //批判化调平的时候  部分地类为空值 

            try
            {
                strSql = "";
                //首先清零
                strSql = string.Format(@"update {0}{1}", strDesTbl, strClear);

                // The upper columns are zeroed before the row count and paging, for the same
                // roll-up reason as in the other overload.
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);

                DataTable dt = new DataTable();
                strSql = string.Format(@"select count(*) as tt from {0}", strDesTbl);
                // This overload builds SQLite adapters directly instead of calling CreateAdapter,
                // so it expects a SQLiteConnection throughout.
                SQLiteDataAdapter sda = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                sda.Fill(dt);
                int nTotle = 0;
                if (dt != null && dt.Rows.Count > 0)
                {
                    int.TryParse(dt.Rows[0]["tt"].ToString(), out nTotle);
                }
                sda.Dispose();

                dt.Clear();
                dt.Dispose();
                dt = null;

                // Pages go to the middle table through InsertDataTableSQLite on the same SQLite
                // connection, instead of through CommApi.InsertIntoDb.
                InsertDataTableSQLite indt = new InsertDataTableSQLite(new InsertSqlite(m_statPara.DbConnectionDes as SQLiteConnection));

                strSql = CommApi.ReadStatSql(m_statPara.StrMainPath, m_statPara.StrSubject, m_strBalanceMidEx, m_statPara.StatDbType, "_secondfun_");
                strSql = strSql.Replace("ROUNDPOINT", ipoint.ToString());
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);

                int NumPerPage = 30000;
                int nCurPageMin = 0;
                int nCurPageMax = 0;

                // Paging works as in the other overload, with full blocks of 30000 ZJ values and
                // one short block for the remainder.
                int nPageCount = nTotle / NumPerPage;
                int nRemain = nTotle % NumPerPage;
                if (nRemain > 0) nPageCount++;

                for (int index = 0; index < nPageCount; index++) //横向调平以30000分页进行
                {
                    if (index == nPageCount - 1 && nRemain > 0)
                    {
                        nCurPageMin = NumPerPage * index + 1;
                        nCurPageMax = NumPerPage * index + nRemain;
                    }
                    else
                    {
                        nCurPageMin = NumPerPage * index + 1;
                        nCurPageMax = NumPerPage * (index + 1);
                    }

                    BaseServerDebug.yDebugStrTime(string.Format("横向调平：{0}~{1}行", nCurPageMin, nCurPageMax));
                    strSql = "";
                    // These page reads have no ORDER BY. The rows are still paired by position, so
                    // both reads must come back in the same order.
                    strSql = string.Format(@"select * from {0} where ZJ>={1} and ZJ<={2} ", strDesTbl, nCurPageMin, nCurPageMax);

                    //扩大到平米展示
                    strSql = strSql.Replace(string.Format("_GQ{0}", ipoint), string.Format("_PM{0}", ipoint));
                    // With the line above, this makes dtUpper read the _PM twin of a _GQ or _MU
                    // table, so its values are in square metres.
                    strSql = strSql.Replace(string.Format("_MU{0}", ipoint), string.Format("_PM{0}", ipoint));

                    DataTable dtUpper = new DataTable();
                    SQLiteDataAdapter adapterUpper = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                    adapterUpper.Fill(dtUpper);
                    adapterUpper.Dispose();

                    strSql = "";
                    strSql = string.Format(@"select * from {0} where ZJ>={1} and ZJ<={2} ", strDesTbl, nCurPageMin, nCurPageMax);
                    DataTable dtLow = new DataTable();
                    SQLiteDataAdapter adapterLow = new SQLiteDataAdapter(new SQLiteCommand(strSql, m_statPara.DbConnectionDes as SQLiteConnection));
                    adapterLow.Fill(dtLow);
                    adapterLow.Dispose();

                    if (aeUnit != AreaUnit.AREA_UNITM2)
                    {
                        BalanceEveryRowToDlbm(strDesTbl, dtUpper, dtLow, listAllUpperFldName, ipoint);
                    }

                    // Each page is appended whether or not BalanceEveryRowToDlbm succeeded,
                    // because its return value is not checked.
                    indt.InsertTableData(dtLow, m_strBalanceMidEx);

                    dtUpper.Clear();
                    dtUpper.Dispose();
                    dtUpper = null;

                    dtLow.Clear();
                    dtLow.Dispose();
                    dtLow = null;
                }

                // This final copy has no fallback without ORDER BY, and its result is not checked.
                strSql = string.Format(@"delete  from {0};insert into {0} select * from {1} order by 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识", strDesTbl, m_strBalanceMidEx);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }

            return true;
        }



        /// <summary>
        /// 按农林牧渔这种类别，对下级的地类进行排序得到地类顺序
        /// </summary>
        /// <param name="dAreaLimit">面积差的绝对值的阈值，小于这个阈值面积相等</param>
        private bool SortDlbm(ref List<string> lstFldName, ref List<double> lstAear, double dAreaLimit)
        {
            // Null lists, or lists of different length, return false untouched. A list with 0 or 1
            // entries returns true unchanged.
            if (lstFldName == null || lstAear == null) return false;
            int nKeyNub = lstFldName.Count;
            int nAearNub = lstAear.Count;
            if (nKeyNub != nAearNub) return false;
            double dAear = 0.0;
            double dAearT = 0.0;
            string strFld = "";
            string strFldT = "";
            // For each position, every later entry is compared with the current occupant and
            // swapped in when it is larger, so the largest remaining area moves forward. Areas
            // within dAreaLimit count as equal, and then the one with the higher m_dicIndex moves
            // forward. Example with limit 0.001: A 5, B 7 (index 2) and C 7 (index 3) end as C, B,
            // A.
            for (int index = 0; index < nAearNub - 1; index++)
            {
                dAear = lstAear[index];
                strFld = lstFldName[index];
                for (int index1 = index + 1; index1 < nAearNub; index1++)
                {
                    dAearT = lstAear[index1];
                    strFldT = lstFldName[index1];
                    if (dAearT > dAear) //后来的地类面积大于原来的地类的时候，直接把新的入队，原来的出队
                    {
                        lstAear[index] = dAearT;          //面积
                        lstAear[index1] = dAear;

                        lstFldName[index] = strFldT;       //键值
                        lstFldName[index1] = strFld;

                        // After a swap, dAear and strFld track the new occupant, so later entries
                        // are compared against the value now at this position.
                        dAear = dAearT;
                        strFld = strFldT;
                    }
                    else if (System.Math.Abs(dAearT - dAear) <= dAreaLimit)
                    {
                        // If either code is missing from m_dicIndex, near-equal areas keep their
                        // current order.
                        if (m_dicIndex.ContainsKey(strFld) && m_dicIndex.ContainsKey(strFldT))//面积近似相等的时候按照索引顺序排列
                        {
                            if (m_dicIndex[strFldT] > m_dicIndex[strFld])//后来的索引如果大于线状地类的索引，则把新的入队，原来的出队
                            {
                                lstAear[index] = dAearT;          //面积
                                lstAear[index1] = dAear;

                                lstFldName[index] = strFldT;       //键值
                                lstFldName[index1] = strFld;

                                dAear = dAearT;
                                strFld = strFldT;
                            }
                        }
                    }//否则不交换。                    
                }
            }
            // The order is descending only within dAreaLimit, because a tie-break can place an
            // area up to dAreaLimit smaller ahead of a larger one.
            return true;
        }

        private bool HasMovableClass(DataRow dr, List<string> listCode, double dMin, bool bInclusive)
        {
            foreach (string strCode in listCode)
            {
                double dValue = System.Convert.ToDouble(dr[strCode]);
                if (dValue > dMin || (bInclusive && dValue == dMin)) return true;
            }
            return false;
        }

        //批判化调平
        /// <summary>
        /// 对每一行记录进行调平
        /// </summary>
        public bool BalanceEveryRowToDlbm(string strDesTbl, DataTable DtSour, DataTable DtDes, List<string> listDlbm, int shPoint)
        {
            // DtSour is the square-metre twin of DtDes, read by the callers with the same rows in
            // the same order. DtSour values only choose and rank the candidate classes, while
            // DtDes values are summed, adjusted and rolled up. listDlbm holds the lowest class
            // columns, and m_strXzqzmj names the row total.
            if (string.IsNullOrEmpty(strDesTbl)) return false;
            string strCode = "";             //地类编码
            double dTb = 0.0;                //图斑面积年
            double ddif = 0.0;               //总面积之间的差
            double dSum = 0.0;               //
            double dRes = 0.0;               //需要扣除的地类面积
            // With shPoint 2, each step is 0.01, and a gap below 0.001 counts as closed. Gaps are
            // closed in whole steps only.
            double dPoint = System.Math.Round(Math.Pow(0.1, shPoint), shPoint);        //是给面积加上去控制小数点精度的临界值
            double dlm0201Res = 0.0;
            double dLimit = System.Math.Round(Math.Pow(0.1, shPoint + 1), shPoint + 1);//是用来判断调平是否全部做完的临界面
            double dvalue = 0.0;
            long nNumDlbm = 0;
            long nNumDtSour = 0;
            long nNumDtDes = 0;
            List<string> lstKeyName = new List<string>();
            List<double> lstKeyAear = new List<double>();

            List<string> lstKeyNameP = new List<string>();
            List<double> lstKeyAearP = new List<double>();

            try
            {

                nNumDlbm = listDlbm.Count;
                nNumDtDes = DtDes.Rows.Count;
                nNumDtSour = DtSour.Rows.Count;

                // Rows are matched by position, so different row counts stop the whole page before
                // any row changes.
                if (nNumDtDes != nNumDtSour)
                {
                    BaseServerDebug.yDebugStrTime("记录个数不一致，停止调平");
                    if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog("记录个数不一致，停止调平");
                    return false;
                }

                ddif = 0.0;
                for (int index = 0; index < nNumDtDes; index++) //开始对每个村的记录按照编码表来做
                {
                    dSum = 0.0; //一个村图斑面积之和
                    lstKeyName.Clear(); //每个顶级有哪些下级分类
                    lstKeyAear.Clear();
                    lstKeyNameP.Clear(); //每个顶级有哪些下级分类
                    lstKeyAearP.Clear();

                    for (int index2 = 0; index2 < nNumDlbm; index2++)
                    {
                        strCode = listDlbm[index2]; //取出所有顶级代码对应的键值
                        // ddif briefly holds the class's square-metre value, which decides only
                        // whether the class joins the two candidate lists. dTb is the target-unit
                        // value, and it is the one that gets summed.
                        ddif = System.Convert.ToDouble(DtSour.Rows[index][strCode]);
                        dTb = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                        dSum = dSum + dTb;
                        // A class with any square-metre area is a fallback candidate, and one of
                        // at least 10000 m² (one hectare) is a preferred candidate. For example,
                        // 12000 m² joins both lists, 500 m² joins only the fallback list, and 0
                        // joins neither.
                        if (ddif > 0)//有些下级地类统计数据表中有数据，但是二调却没有的，要以统计为主
                        {
                            lstKeyNameP.Add(strCode);
                            lstKeyAearP.Add(ddif);
                        }

                        if (ddif >= 10000.0) //保留小于一公顷的部分
                        {
                            lstKeyName.Add(strCode);
                            lstKeyAear.Add(ddif);
                        }
                    }

                    // The row's gap is its total column minus the sum of its lowest classes, both
                    // in the target unit, passed through xcKeepPoint with shPoint.
                    ddif = System.Convert.ToDouble(DtDes.Rows[index][m_strXzqzmj]) - dSum; //得到图斑面积，以此为标准计算
                    CommApi.xcKeepPoint(ref ddif, (short)shPoint);

                    // dRes is one step carrying the sign of the gap: positive when classes must
                    // grow, negative when they must shrink.
                    if (ddif >= 0)
                    {
                        dRes = dPoint;
                    }
                    else
                    {
                        dRes = -1.0 * dPoint;
                    }
                    // A gap of at most dLimit needs no change, and the row goes straight to the
                    // roll-up.
                    if (System.Math.Abs(ddif) > dLimit) //进行地类分组
                    {
                        if (lstKeyName.Count > 0)  //这种地类大于1公顷的，二调库里面必须有数据的，如果没有数据的话， 就存在图斑化地类后面比上级地类
                        {
                            // Ranking by square-metre area sends the extra steps to the classes
                            // that are largest in the fine table.
                            SortDlbm(ref lstKeyName, ref lstKeyAear, dLimit); //排序得到一个村的下级地类，就按照从大到小排列

                            long nAreaOne = lstKeyName.Count;                               //调整的次数
                            // The gap is cut into whole steps and shared out, so each class gets
                            // nMulti steps and the first nRemain classes get one more. Example
                            // with shPoint 2: a gap of 0.07 over three classes is 7 steps, nMulti
                            // 2 and nRemain 1, so the classes move by 0.03, 0.02 and 0.02.
                            long nUpLimit = (long)Math.Round(System.Math.Abs(ddif) / dPoint); //根据差值确定一共需要调整地类的次数
                            long nMulti = nUpLimit / nAreaOne;
                            long nRemain = nUpLimit % nAreaOne;

                            for (int index3 = 0; index3 < nAreaOne; index3++)
                            {
                                strCode = lstKeyName[index3];
                                dlm0201Res = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                                if (index3 < nRemain) //每个有值的次数
                                {
                                    dlm0201Res = dlm0201Res + (nMulti + 1) * dRes;

                                    // A class that would go below 0 ends the page with false. Rows
                                    // before this one keep their new values, and so do the classes
                                    // of this row that were already changed.
                                    if (dlm0201Res < 0)
                                    {

                                        BaseServerDebug.yDebugStrTime(string.Format(@"第{0}行出现负面积", index));
                                        return false;
                                    }

                                    CommApi.xcKeepPoint(ref dlm0201Res, (short)shPoint);
                                    DtDes.Rows[index][strCode] = dlm0201Res;
                                    ddif = ddif - ((nMulti + 1) * dRes);
                                    // The loop stops once the remaining gap is under dLimit. With
                                    // nMulti at 0, only the first nRemain classes move and the
                                    // rest are left alone.
                                    if (System.Math.Abs(ddif) < dLimit) break;
                                }
                                else
                                {
                                    dlm0201Res = dlm0201Res + nMulti * dRes;


                                    if (dlm0201Res < 0)
                                    {

                                        BaseServerDebug.yDebugStrTime(string.Format(@"第{0}行出现负面积", index));
                                        return false;
                                    }
                                    CommApi.xcKeepPoint(ref dlm0201Res, (short)shPoint);
                                    DtDes.Rows[index][strCode] = dlm0201Res;
                                    ddif = ddif - (nMulti * dRes);
                                    if (System.Math.Abs(ddif) < dLimit) break;
                                }
                            }
                            // If the gap is still above dLimit after every preferred class took
                            // its share, the page fails.
                            if (System.Math.Abs(ddif) > dLimit)//横向调平注意精度
                            {
                                BaseServerDebug.yDebugStrTime(string.Format(@"第{0}行的横向调平存在问题(大于10000)", index + 1));
                                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(string.Format(@"第{0}行的横向调平存在问题(大于10000)", index + 1));
                                return false;
                            }
                        }
                        else if (lstKeyNameP.Count > 0)  //按照Sqlite的思路，批判
                        {
                            // Fallback used when no class reaches one hectare: the same even
                            // split, ranked the same way, over every class with a positive
                            // square-metre area.
                            SortDlbm(ref lstKeyNameP, ref lstKeyAearP, dLimit); //排序得到一个村的下级地类，就按照从大到小排列

                            long nAreaOne = lstKeyNameP.Count;                               //调整的次数
                            long nUpLimit = (long)Math.Round(System.Math.Abs(ddif) / dPoint); //根据差值确定一共需要调整地类的次数
                            long nMulti = nUpLimit / nAreaOne;
                            long nRemain = nUpLimit % nAreaOne;

                            for (int index3 = 0; index3 < nAreaOne; index3++)
                            {
                                strCode = lstKeyNameP[index3];

                                dlm0201Res = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                                if (index3 < nRemain) //每个有值的次数
                                {
                                    dlm0201Res = dlm0201Res + (nMulti + 1) * dRes;
                                    if (dlm0201Res < 0)
                                    {

                                        BaseServerDebug.yDebugStrTime(string.Format(@"第{0}行出现负面积", index));
                                        return false;
                                    }
                                    CommApi.xcKeepPoint(ref dlm0201Res, (short)shPoint);
                                    DtDes.Rows[index][strCode] = dlm0201Res;
                                    ddif = ddif - ((nMulti + 1) * dRes);
                                    if (System.Math.Abs(ddif) < dLimit) break;
                                }
                                else
                                {

                                    dlm0201Res = dlm0201Res + nMulti * dRes;
                                    if (dlm0201Res < 0)
                                    {

                                        BaseServerDebug.yDebugStrTime(string.Format(@"第{0}行出现负面积", index));
                                        return false;
                                    }
                                    CommApi.xcKeepPoint(ref dlm0201Res, (short)shPoint);
                                    DtDes.Rows[index][strCode] = dlm0201Res;
                                    ddif = ddif - (nMulti * dRes);
                                    if (System.Math.Abs(ddif) < dLimit) break;
                                }
                            }
                            if (System.Math.Abs(ddif) > dLimit)//横向调平注意精度
                            {
                                BaseServerDebug.yDebugStrTime(string.Format(@"第{0}行的横向调平存在问题(大于0)", index + 1));
                                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(string.Format(@"第{0}行的横向调平存在问题(大于0)", index + 1));
                                return false;
                            }
                        }
                        // This also covers a row where neither list has a class, so a gap above
                        // dLimit with nothing to move fails the page.
                        if (System.Math.Abs(ddif) > dLimit) //横向调平注意精度
                        {
                            BaseServerDebug.yDebugStrTime(string.Format(@"第{0}行的横向调平存在问题", index + 1));
                            if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(string.Format(@"第{0}行的横向调平存在问题", index + 1));
                            return false;
                        }
                    }

                    //处理完后同时执行一级汇总工作，注意精度
                    for (int index3 = 0; index3 < nNumDlbm; index3++)
                    {
                        // Rebuilds the upper columns from this row's lowest values. This depends
                        // on the caller having zeroed them first, otherwise each run would add to
                        // the old sums. A parent column that DtDes lacks is skipped.
                        strCode = listDlbm[index3];
                        dvalue = System.Convert.ToDouble(DtDes.Rows[index][strCode]);

                        if (dvalue > 0)
                        {
                            // m_dic[strCode] throws for a lowest column with no parent, which ends
                            // the page in the catch.
                            strCode = m_dic[strCode];
                            if (DtDes.Columns.Contains(strCode))
                            {
                                dTb = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                                dTb = dTb + dvalue;
                                DtDes.Rows[index][strCode] = dTb;
                            }
                        }
                    }

                }

            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 对每一行执行调平操作
        /// </summary>
        public override bool BalanceEveryRowToDt(string strDesTbl, DataTable DtSour, DataTable DtDes, List<string> listCode, int shPoint)
        {
            // Balances the listCode columns against 土地总面积 in DtDes, row by row and in place,
            // without ranking classes by area. Three passes can run in turn: a top-up for positive
            // gaps larger than all classes together, a main pass over classes above 1, and a
            // last-resort pass that can put the gap into BM0201.
            if (string.IsNullOrEmpty(strDesTbl)) return false;
            string strCode = "";
            double dTb = 0.0;//图斑面积
            double ddif = 0.0;//总面积之间的差
            double dSum = 0.0;//一个村图斑面积之和
            double dRes = 0.0;//需要扣除的地类面积
            double dPoint = System.Math.Round(Math.Pow(0.1, shPoint), shPoint);        //是给面积加上去控制小数点精度的临界值
            double dLimit = System.Math.Round(Math.Pow(0.1, shPoint + 1), shPoint + 1);//是用来判断调平是否全部做完的临界面
            long nNumDlbm = 0;
            long nNumDtSour = 0;
            List<string> lstKeyName = new List<string>();

            try
            {
                nNumDlbm = listCode.Count;//
                nNumDtSour = DtDes.Rows.Count;
                for (int index = 0; index < nNumDtSour; index++) //开始对每个村的记录按照编码表来做
                {
                    dSum = 0.0; //一个村图斑面积之和
                    lstKeyName.Clear(); //每个顶级有哪些下级分类
                    for (int index2 = 0; index2 < nNumDlbm; index2++)
                    {
                        strCode = listCode[index2]; //取出所有顶级代码对应的键值
                        dTb = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                        dSum = dSum + dTb;
                        // Only classes above 1 join the main pass below. Smaller ones can still
                        // move in the last-resort pass.
                        if (dTb > 1)
                        {
                            lstKeyName.Add(strCode);
                        }
                    }

                    // The gap is the row's 土地总面积 minus the sum of its classes. Unlike in
                    // BalanceEveryRowToDlbm, it is not passed through xcKeepPoint.
                    ddif = System.Convert.ToDouble(DtDes.Rows[index]["土地总面积"]) - dSum; //得到图斑面积，以此为标准计算

                    if (ddif >= 0)
                    {
                        dRes = dPoint;
                    }
                    else
                    {
                        dRes = -1.0 * dPoint;
                    }

                    // A gap larger than the classes' whole sum is handled first. A negative one
                    // skips the row entirely, roll-up included. A positive one adds a step to each
                    // positive class in turn, for at most ten rounds.
                    if (System.Math.Abs(ddif) > dSum)
                    {
                        if (ddif < 0)
                        {
                            strCode = DtDes.Rows[index]["座落单位代码"].ToString();
                            continue;
                        }

                        else
                        {
                            //这种处理是因为：批判调平时：只要下级汇总数出现了比一级类型大了，就会出现不平衡的问题
                            if (ddif > 0)
                            {
                                int nnnReset = 0;
                                // Example with shPoint 2: a total of 10.00 with every class at 0
                                // has nothing positive to raise, so the ten rounds change nothing.
                                // The last-resort pass then finds no class at or above dLimit and
                                // writes 10.00 into BM0201.
                                while (ddif > dLimit)
                                {
                                    nnnReset++;
                                    if (nnnReset > 10) break;
                                    for (int index2 = 0; index2 < nNumDlbm; index2++)
                                    {
                                        strCode = listCode[index2];
                                        dTb = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                                        if (dTb > 0)
                                        {
                                            dTb = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                                            dTb = dTb + dRes;
                                            CommApi.xcKeepPoint(ref dTb, (short)shPoint);
                                            DtDes.Rows[index][strCode] = dTb;
                                            ddif = ddif - dRes;
                                        }
                                        if (System.Math.Abs(ddif) < dLimit) break;//小于1平米就行了
                                    }
                                    if (System.Math.Abs(ddif) < dLimit) break;//小于精度范围的时候结束 
                                }
                            }
                        }

                    }


                    //根据地类面积来做优先级，单调一个地类的时候是先调面积最大的，然后依次向小的。        
                    if (lstKeyName.Count > 0)
                    {
                        // One step per class per round, largest-listed first, until the gap is
                        // within dLimit or no listed class can move. Flooring at 0 still subtracts a full step from ddif, so a
                        // class that hits 0 can leave the total short. Any gap left goes to the pass below.
                        while (System.Math.Abs(ddif) > dLimit)
                        {
                            if (!HasMovableClass(DtDes.Rows[index], lstKeyName, dLimit, true)) break;
                            for (int index3 = 0; index3 < lstKeyName.Count; index3++)
                            {
                                strCode = lstKeyName[index3];
                                dTb = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                                if (dTb >= dLimit)
                                {
                                    dTb = dTb + dRes;
                                    if (dTb <= 0) dTb = 0;
                                    CommApi.xcKeepPoint(ref dTb, (short)shPoint);
                                    DtDes.Rows[index][strCode] = dTb;
                                    ddif = ddif - dRes;
                                    if (System.Math.Abs(ddif) < dLimit) break;//小于1平米就行了
                                }
                            }
                            if (System.Math.Abs(ddif) < dLimit) break;//小于精度范围的时候结束 

                        }
                    }
                    // Last resort over every class: each round moves each class that is at or
                    // above dLimit by one step, with a floor of 0. A round that finds no such
                    // class ends the pass.
                    if (System.Math.Abs(ddif) > dLimit)
                    {
                        while (System.Math.Abs(ddif) > dLimit)
                        {
                            int ic01 = 0;
                            for (int index2 = 0; index2 < nNumDlbm; index2++)
                            {
                                strCode = listCode[index2];

                                dTb = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                                if (dTb >= dLimit)
                                {

                                    dTb = dTb + dRes;
                                    if (dTb <= 0) dTb = 0;
                                    CommApi.xcKeepPoint(ref dTb, (short)shPoint);
                                    DtDes.Rows[index][strCode] = dTb;
                                    ddif = ddif - dRes;
                                    if (System.Math.Abs(ddif) < dLimit) break;
                                }
                                else//几种情况，所有的0201加起来账不平的话，就自己在加0201，说明这个数据有问题
                                {
                                    ic01++;
                                }
                            }
                            // ic01 counts the classes that were below dLimit in this round. When
                            // it equals nNumDlbm, nothing could move.
                            if (ic01 == nNumDlbm)//几种情况，所有的0201加起来账不平的话
                            {
                                // BM0201 receives the remaining gap as its new value, replacing
                                // what it held, and the row stops there.
                                DtDes.Rows[index]["BM0201"] = ddif;
                                break;
                            }
                            if (System.Math.Abs(ddif) < dLimit) //小于精度范围的时候结束 
                            {
                                break;
                            }
                        }
                    }

                    //处理完后同时执行一级汇总工作，注意精度
                    for (int index3 = 0; index3 < nNumDlbm; index3++)
                    {
                        strCode = listCode[index3];
                        dTb = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                        // Same roll-up as in BalanceEveryRowToDlbm, except that the upper sums are
                        // not passed through xcKeepPoint.
                        if (dTb > 0)
                        {
                            strCode = m_dic[strCode];
                            if (DtDes.Columns.Contains(strCode))
                            {
                                dSum = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                                dSum = dSum + dTb;

                                DtDes.Rows[index][strCode] = dSum;
                            }
                        }
                    }

                }

            }
            catch (Exception er)
            {
                // Any exception, such as a missing m_dic entry or a DBNull cell, ends the call
                // with false and nothing is logged.
                er.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 对陆地或者海图的每一行进行调平，批判化的调平，保留一位小数，然后再横向调平到一级类型或者基础地类，必须保证那个小数第一位的精度之和等于原始，如果出现顶到0，则0的个数算出来做调平分配
        /// </summary>
        /// <param name="DtSour">调平之前的原始表MyJBTB_PM4</param>
        /// <param name="DtDes"> 调平之后的结果表MyJBTB_PM4</param>
        /// <param name="shPoint">保留的小数位，由于是对平米调平到0.1平米，所以写死了，shPoint=1;shPointLen=5</param>
        /// <returns>成功 或者 失败</returns>
        public override bool BalanceEveryRowPM(string strDesTbl, DataTable DtSour, ref DataTable DtDes, List<string> listCode, int shPoint)
        {
            // Both tables must have rows. DtSour is used only for that check, and every read and
            // write goes to DtDes.
            if (string.IsNullOrEmpty(strDesTbl)) return false;

            long nNumDtSour = 0;
            nNumDtSour = DtSour.Rows.Count;


            if (nNumDtSour <= 0) return false;

            long nNumDtDes = 0;
            nNumDtDes = DtDes.Rows.Count;
            if (nNumDtDes <= 0) return false;

            string strCode = "";


            double dTb = 0.0;//图斑面积
            double ddif = 0.0;//总面积之间的差
            double dSum = 0.0;//一个村图斑面积之和
            double dRes = 0.0;//需要扣除的地类面积
            // shPoint 1 gives a step of 0.1 m² and a closed-gap limit of 0.01 m².
            double dPoint = System.Math.Round(Math.Pow(0.1, shPoint), shPoint);        //是给面积加上去控制小数点精度的临界值
            double dLimit = System.Math.Round(Math.Pow(0.1, shPoint + 1), shPoint + 1);//是用来判断调平是否全部做完的临界面

            long nNumDlbm = 0;
            List<string> lstKeyNameP = new List<string>();

            try
            {
                nNumDlbm = listCode.Count;
                for (int index = 0; index < nNumDtDes; index++) //开始对每个村的记录按照编码表来做
                {
                    dSum = 0.0; //一个村图斑面积之和
                    lstKeyNameP.Clear();
                    for (int index2 = 0; index2 < nNumDlbm; index2++)
                    {
                        strCode = listCode[index2]; //取出所有顶级代码对应的键值
                        dTb = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                        dSum = dSum + dTb;
                        // Classes above 1 m² are the preferred candidates. When there are none,
                        // the else branch further down uses every class instead.
                        if (dTb > 1)
                        {
                            lstKeyNameP.Add(strCode);
                        }
                    }

                    ddif = System.Convert.ToDouble(DtDes.Rows[index]["土地总面积"]) - dSum; //得到图斑面积，以此为标准计算

                    if (ddif >= 0)
                    {
                        dRes = dPoint;
                    }
                    else
                    {
                        dRes = -1.0 * dPoint;
                    }

                    // Gaps larger than the whole class sum are handled first. A negative one skips
                    // the row, and a positive one tops up each positive class one step at a time.
                    if (System.Math.Abs(ddif) > dSum)
                    {
                        if (ddif < 0)
                        {
                            strCode = DtDes.Rows[index]["座落单位代码"].ToString();
                            continue;
                        }
                        else
                        {
                            //这种处理是因为：批判调平时：只要下级汇总数出现了比一级类型大了，就会出现不平衡的问题
                            if (ddif > 0)
                            {
                                // No round limit here. The loop stops when no class is positive,
                                // which happens when dSum is 0.
                                while (ddif > dLimit)
                                {
                                    if (!HasMovableClass(DtDes.Rows[index], listCode, 0, false)) break;
                                    for (int index2 = 0; index2 < nNumDlbm; index2++)
                                    {
                                        strCode = listCode[index2];
                                        dTb = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                                        if (dTb > 0)
                                        {
                                            // This branch adds steps without a floor and without
                                            // xcKeepPoint, so the values hold raw double sums.
                                            dTb = dTb + dRes;
                                            DtDes.Rows[index][strCode] = dTb;
                                            ddif = ddif - dRes;
                                        }
                                        if (System.Math.Abs(ddif) < dLimit) break;//小于1平米就行了
                                    }
                                    if (System.Math.Abs(ddif) <= dLimit) break;//小于精度范围的时候结束 
                                }
                            }
                        }

                    }

                    //根据地类面积来做优先级，单调一个地类的时候是先调面积最大的，然后依次向小的。
                    if (lstKeyNameP.Count > 0)
                    {
                        // This preferred pass has no movable-class check, so it keeps going until
                        // the gap is within dLimit.
                        while (System.Math.Abs(ddif) > dLimit)
                        {
                            for (int index3 = 0; index3 < lstKeyNameP.Count; index3++)
                            {
                                strCode = lstKeyNameP[index3];
                                dTb = System.Convert.ToDouble(DtDes.Rows[index][strCode]);

                                if (dTb >= dLimit)
                                {
                                    dTb = dTb + dRes;
                                    if (dTb <= 0) dTb = 0;
                                    CommApi.xcKeepPoint(ref dTb, (short)shPoint);
                                    DtDes.Rows[index][strCode] = dTb;
                                    ddif = ddif - dRes;
                                    if (System.Math.Abs(ddif) < dLimit) break;//小于1平米就行了
                                }
                            }
                            if (System.Math.Abs(ddif) < dLimit) break;//小于精度范围的时候结束 

                        }
                    }
                    else//否则，反向调平提高一下级地类的面积从而保证一级和下级的汇总一致
                    {
                        // This branch runs only when lstKeyNameP is empty, so it steps through
                        // every class in listCode. The while repeats while the gap stays above
                        // dLimit and some class can still move.
                        while (System.Math.Abs(ddif) > dLimit)
                        {
                            if (!HasMovableClass(DtDes.Rows[index], listCode, dLimit, true)) break;
                            for (int index3 = 0; index3 < nNumDlbm; index3++)
                            {
                                strCode = listCode[index3];
                                dTb = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                                if (dTb >= dLimit)
                                {
                                    dTb = dTb + dRes;
                                    if (dTb <= 0) dTb = 0;
                                    CommApi.xcKeepPoint(ref dTb, (short)shPoint);
                                    DtDes.Rows[index][strCode] = dTb;
                                    ddif = ddif - dRes;
                                    if (System.Math.Abs(ddif) < dLimit) break;//小于1平米就行了
                                }
                            }
                            if (System.Math.Abs(ddif) < dLimit) break;//小于精度范围的时候结束 

                        }
                    }

                    //处理完后同时执行一级汇总工作，注意精度
                    for (int index3 = 0; index3 < nNumDlbm; index3++)
                    {
                        strCode = listCode[index3];
                        dTb = System.Convert.ToDouble(DtDes.Rows[index][strCode]);
                        if (dTb > 0)
                        {
                            // m_dic[strCode] throws for an unmapped class, and the catch then
                            // returns false.
                            strCode = m_dic[strCode];
                            if (DtDes.Columns.Contains(strCode))
                            {
                                dSum = System.Convert.ToDouble(DtDes.Rows[index][strCode]);

                                // Each positive lowest value is added to its upper column.
                                DtDes.Rows[index][strCode] = dSum + dTb;
                            }
                        }

                    }

                }
            }
            catch (Exception er)
            {
                er.ToString();
                return false;
            }
            return true;


        }

        /// <summary>
        /// 以控制面积的村为准对图斑进行调平
        /// </summary>
        /// <param name="dAreaSour">控制面积</param>
        public short BalanceByZLCode(double dAreaSour, DataTable DtDes, int shPointLen, ref List<string> listZldwdm, ref List<double> listAarea)
        {
            // Fits the per-unit sums in DtDes to the control area dAreaSour. The adjusted sums
            // come back in listAarea, position for position with the unit codes in listZldwdm. The
            // return is 1 when the sums fit within dLimit, and 0 when a gap remains or an error
            // occurs.
            double dAear = 0.0;
            double dSum = 0.0;
            double dDif = 0.0;
            double dRes = 0.0;
            double dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            double dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);
            double ddif = 0.0;
            try
            {
                dSum = 0.0;
                long nNum = DtDes.Rows.Count;
                long nNumBig = 0;
                double dAreaVillage = 0.0;
                for (int index = 0; index < nNum; index++)
                {
                    // Both lists are appended to, so callers pass empty ones. Entry i matches row
                    // i of DtDes, where column 0 is the unit code and column 1 is its sum.
                    listZldwdm.Add(DtDes.Rows[index][0].ToString()); //需要剪裁的村面积和座落单位代码
                    listAarea.Add(System.Convert.ToDouble(DtDes.Rows[index][1]));

                    dAreaVillage = System.Convert.ToDouble(DtDes.Rows[index][1]);
                    // Units above dLimit count as big, and only they take steps, so units at zero
                    // area stay at 0.
                    if (dAreaVillage > dLimit) nNumBig++;
                    dSum = dSum + dAreaVillage;
                }
                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                // The sum and the gap both go through xcKeepPoint with shPointLen before the gap
                // is judged.
                ddif = dAreaSour - dSum;
                CommApi.xcKeepPoint(ref ddif, (short)shPointLen);

                if (ddif >= 0)
                {
                    dRes = dPoint;
                }
                else
                {
                    dRes = -1.0 * dPoint;
                }

                // Already balanced: the method returns 1, and listAarea holds the sums as read.
                if (System.Math.Abs(ddif) < dLimit) return 1;


                //批判调平的时候，落到村的时候小的地方面积调平不出来的情况，可以从大的地方调配，一般xzqzmj就是500米左右，假设那个地方根本没有调平的大地方，那么就存在问题，这个地方当作没有调平成功
                if (nNumBig > 0)
                {
                    // Example with shPointLen 2: a control of 100.05 and units of 60.00, 40.00 and
                    // 0.00 give a gap of 0.05, which is 5 steps over 2 big units, so nMulti is 2
                    // and nRemain is 1. The units become 60.03 and 40.02, and the third stays 0.
                    long nUpLimit = (long)Math.Round(System.Math.Abs(ddif) / dPoint); //根据差值确定一共需要调整地类的次数
                    long nMulti = nUpLimit / nNumBig;
                    long nRemain = nUpLimit % nNumBig;
                    for (int index = 0; index < nNum; index++)
                    {
                        dAear = listAarea[index];
                        if (dAear > dLimit)
                        {
                            // index counts all units, not just the big ones. Because the grouped
                            // query sorts units by area descending, the big units fill the first
                            // positions, and the first nRemain of them take the extra step.
                            if (index < nRemain)
                            {
                                dAear = dAear + (nMulti + 1) * dRes;
                                // RemoveAt followed by Insert at the same index replaces the entry
                                // in place.
                                listAarea.RemoveAt(index);
                                listAarea.Insert(index, dAear);
                                ddif = ddif - (nMulti + 1) * dRes;
                                CommApi.xcKeepPoint(ref ddif, (short)shPointLen);
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }
                            else
                            {
                                dAear = dAear + nMulti * dRes;
                                listAarea.RemoveAt(index);
                                listAarea.Insert(index, dAear);
                                ddif = ddif - nMulti * dRes;
                                CommApi.xcKeepPoint(ref ddif, (short)shPointLen);
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }
                        }
                    }
                }



                // A gap that is left over, for example when no unit is big, logs a message and
                // returns 0.
                if (System.Math.Abs(ddif) > dLimit)
                {
                    BaseServerDebug.yDebugStrTime("控制面积调平到村存在问题");
                    if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog("控制面积调平到村存在问题");
                    return 0;
                }
            }
            catch (SystemException ser)
            {
                // Only SystemException is caught. Invalid casts and index errors derive from it
                // and also give 0.
                BaseServerDebug.yDebugStrTime(ser.Message);
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(ser.Message);
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 以控制面积的村为准对图斑进行调平
        /// </summary>
        /// <param name="DtSour">控制面积</param>
        public short BalanceByZLCode(DataTable DtSour, DataTable DtDes, AreaUnit aeUnit, int shPointLen, ref List<string> listZldwdm, ref List<double> listAarea)
        {
            // Same fit as the other overload, but the control area comes from the first cell of
            // DtSour in square metres and is converted to aeUnit here. The running gap is not
            // passed through xcKeepPoint after each step.
            double dAear = 0.0;
            double dSum = 0.0;
            double dDif = 0.0;
            double dAreaSour = 0.0;
            double dAreaSum = 0.0;
            double dRes = 0.0;
            double dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            double dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);
            double ddif = 0.0;
            try
            {

                if (DtSour.Rows.Count > 0)
                {
                    dSum = System.Convert.ToDouble(DtSour.Rows[0][0]);
                    // Same conversion as for the shares: 2000 m² becomes 3 with AREA_UNITMU or 0.2
                    // with AREA_UNITG.
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dAreaSour = dSum * 3.0 / 2000.0;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITG)
                    {
                        dAreaSour = dSum / 10000.0;
                    }
                    else
                    {
                        dAreaSour = dSum;
                    }
                    CommApi.xcKeepPoint(ref dAreaSour, (short)shPointLen);
                }

                // dSum is cleared before it starts collecting the unit sums.
                dSum = dAreaSour;
                dSum = 0.0;
                long nNum = DtDes.Rows.Count;
                long nNumBig = 0;
                double dAreaVillage = 0.0;

                for (int index = 0; index < nNum; index++)
                {
                    listZldwdm.Add(DtDes.Rows[index][0].ToString()); //需要剪裁的村面积和座落单位代码
                    listAarea.Add(System.Convert.ToDouble(DtDes.Rows[index][1]));
                    dAreaVillage = System.Convert.ToDouble(DtDes.Rows[index][1]);
                    if (dAreaVillage > dLimit) nNumBig++;
                    dSum = dSum + dAreaVillage;
                }
                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                ddif = dAreaSour - dSum;
                CommApi.xcKeepPoint(ref ddif, (short)shPointLen);

                if (ddif >= 0)
                {
                    dRes = dPoint;
                }
                else
                {
                    dRes = -1.0 * dPoint;
                }

                if (System.Math.Abs(ddif) < dLimit) return 1;
                //批判调平的时候，落到村的时候小的地方面积调平不出来的情况，可以从大的地方调配，一般xzqzmj就是500米左右，假设那个地方根本没有调平的大地方，那么就存在问题，这个地方当作没有调平成功
                if (nNumBig > 0)
                {
                    // Steps are spread as in the other overload. With the units sorted by area
                    // descending, the first nRemain positions are big units.
                    long nUpLimit = (long)Math.Round(System.Math.Abs(ddif) / dPoint); //根据差值确定一共需要调整地类的次数
                    long nMulti = nUpLimit / nNumBig;
                    long nRemain = nUpLimit % nNumBig;
                    for (int index = 0; index < nNum; index++)
                    {
                        dAear = listAarea[index];
                        if (dAear > dLimit)
                        {
                            if (index < nRemain)
                            {
                                dAear = dAear + (nMulti + 1) * dRes;
                                listAarea.RemoveAt(index);
                                listAarea.Insert(index, dAear);
                                ddif = ddif - (nMulti + 1) * dRes;
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }
                            else
                            {
                                dAear = dAear + nMulti * dRes;
                                listAarea.RemoveAt(index);
                                listAarea.Insert(index, dAear);
                                ddif = ddif - nMulti * dRes;
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }
                        }
                    }
                }

                if (System.Math.Abs(ddif) > dLimit)
                {
                    BaseServerDebug.yDebugStrTime("控制面积调平到村存在问题");
                    if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog("控制面积调平到村存在问题");
                    return 0;
                }
            }
            catch (SystemException ser)
            {
                BaseServerDebug.yDebugStrTime(ser.Message);
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(ser.Message);
                return 0;
            }
            return 1;
        }

        private bool GetDataTable(SQLiteConnection dbConn, string strSql, ref DataTable dt, out SQLiteDataAdapter adapter)
        {

            // The adapter is created before the checks, so the out parameter is always set. On
            // success its SelectCommand holds this query, which a command builder can later use to
            // write changes back. A null or closed connection, or blank SQL, returns false and
            // leaves dt as passed in, null included.
            adapter = new SQLiteDataAdapter();
            if (dbConn == null || dbConn.State == ConnectionState.Closed || string.IsNullOrWhiteSpace(strSql)) return false;
            if (dt == null) dt = new DataTable();
            try
            {
                SQLiteCommand cm = dbConn.CreateCommand();
                cm.CommandText = strSql;
                cm.CommandType = CommandType.Text;
                adapter.SelectCommand = cm;
                adapter.Fill(dt);
            }
            catch (Exception)
            {
                // Any fill error returns false. dt may then hold a new table that is empty or only
                // partly filled.
                return false;
            }
            return true;
        }

        /// <summary>
        /// SQL Server twin of the SQLite overload, with the same checks and an adapter that is
        /// always set.
        /// </summary>
        private bool GetDataTable(SqlConnection dbConn, string strSql, ref DataTable dt, out SqlDataAdapter adapter)
        {

            adapter = new SqlDataAdapter();
            if (dbConn == null || dbConn.State == ConnectionState.Closed || string.IsNullOrWhiteSpace(strSql)) return false;
            if (dt == null) dt = new DataTable();
            try
            {
                SqlCommand cm = dbConn.CreateCommand();
                cm.CommandText = strSql;
                cm.CommandType = CommandType.Text;
                adapter.SelectCommand = cm;
                adapter.Fill(dt);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Oracle twin, with the same checks and the same always-set adapter.
        /// </summary>
        private bool GetDataTable(OracleConnection dbConn, string strSql, ref DataTable dt, out OracleDataAdapter adapter)
        {

            adapter = new OracleDataAdapter();
            if (dbConn == null || dbConn.State == ConnectionState.Closed || string.IsNullOrWhiteSpace(strSql)) return false;
            if (dt == null) dt = new DataTable();
            try
            {
                OracleCommand cm = dbConn.CreateCommand();
                cm.CommandText = strSql;
                cm.CommandType = CommandType.Text;
                adapter.SelectCommand = cm;
                adapter.Fill(dt);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        #region 正常调平
        public override short BalanceEveryZL(string strTableName, AreaUnit aeUnit, int shPointLen, ref List<string> listZlCode, ref List<double> ListArea)
        {
            // For each unit from BalanceByZLCode, compares the unit's target in ListArea with the
            // current sum of its rows and spreads the difference over those rows in whole steps.
            // Each unit's rows are written back through an adapter in their own transaction.
            // Returns 1 when every unit fits, and 0 at the first unit that cannot.
            if (string.IsNullOrEmpty(strTableName)) return 0;
            long nNum = 0;
            string strSql = "";
            double dAear = 0.0;
            double dSum = 0.0;
            double dDif = 0.0;
            double dcntVillage = 0.0;
            double dRes = 0.0;
            double dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            double dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);
            double ddif = 0.0;
            string strTmp = "";
            long lNum = 0;

            dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);

            try
            {
                nNum = listZlCode.Count;
                long lCnt = 0;
                for (int index = 0; index < nNum; index++)
                {
                    lCnt = 0;
                    DataTable dtVillage = new DataTable(); //先处理到村
                    strTmp = listZlCode[index];
                    dcntVillage = ListArea[index];
                    {
                        // Rows belong to a unit when their 座落单位代码 starts with its 12-character
                        // code. Their m_strXzqzmj values are summed under the alias 土地总面积.
                        strSql = string.Format(@"select 座落单位代码,{0} as 土地总面积  from {1} where 座落单位代码 like '{2}%' order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);

                        dtVillage = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                    }

                    dSum = 0.0;
                    lNum = dtVillage.Rows.Count;
                    for (int index2 = 0; index2 < lNum; index2++)
                    {
                        dAear = System.Convert.ToDouble(dtVillage.Rows[index2][1]);
                        dSum = dSum + dAear;
                    }
                    // ddif is the unit's target minus its current row sum, passed through
                    // xcKeepPoint before its sign sets the step.
                    ddif = dcntVillage - dSum;

                    CommApi.xcKeepPoint(ref ddif, (short)shPointLen);
                    if (ddif >= 0)
                    {
                        dRes = dPoint;
                    }
                    else
                    {
                        dRes = -1.0 * dPoint;
                    }

                    // Units already within dLimit are skipped, and no query is made for their
                    // rows.
                    if (System.Math.Abs(ddif) < dLimit) continue;

                    DataTable dtUpdate = null;
                    SQLiteDataAdapter da = null;

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        // Rows with a positive total are preferred, so the steps land on rows that
                        // have area. Only when there are none is every row of the unit used. Both
                        // selections include ZJ and the grouping columns and order rows largest
                        // first.
                        strSql = string.Format(@"select ZJ,座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and {0} >0 order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as SQLiteConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        // Fallback when the unit has no positive row: the same selection without
                        // the positive-total condition.
                        strSql = string.Format(@"select ZJ,座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as SQLiteConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate != null) lCnt = dtUpdate.Rows.Count;

                    if (lCnt > 0)
                    {
                        // Example with shPointLen 2: a unit short by 0.05 with 3 rows is 5 steps,
                        // nMulti 1 and nRemain 2, so the rows grow by 0.02, 0.02 and 0.01, largest
                        // row first.
                        long nUpLimit = (long)Math.Round(System.Math.Abs(ddif) / dPoint); //根据差值确定一共需要调整地类的次数
                        long nMulti = nUpLimit / lCnt;
                        long nRemain = nUpLimit % lCnt;
                        for (int index2 = 0; index2 < lCnt; index2++)
                        {
                            dSum = System.Convert.ToDouble(dtUpdate.Rows[index2]["土地总面积"]);
                            if (index2 < nRemain)
                            {
                                dSum = dSum + (nMulti + 1) * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - (nMulti + 1) * dRes;
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }
                            else
                            {
                                dSum = dSum + nMulti * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - nMulti * dRes;
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }

                        }
                    }//一个村的调平结果

                    //更新到数据库中  
                    if (System.Math.Abs(ddif) > dLimit)
                    {

                        // Reaching this point means a gap is left after the rows, or the unit had
                        // no rows, so the method returns 0. Units handled earlier have already
                        // been committed.
                        BaseServerDebug.yDebugStrTime("村内分组存在问题");
                        if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog("村内分组存在问题");
                        return 0;
                    }


                    // Only a changed table is written. A command builder on the adapter from
                    // GetDataTable generates the update, which runs inside a transaction on the
                    // same connection.
                    if (dtUpdate.GetChanges() != null)
                    {
                        SQLiteTransaction sdt = (m_statPara.DbConnectionDes as SQLiteConnection).BeginTransaction();
                        try
                        {
                            SQLiteCommandBuilder command = new SQLiteCommandBuilder(da);
                            da.Update(dtUpdate);
                            sdt.Commit();
                        }
                        catch (Exception er)
                        {
                            BaseServerDebug.yDebugStrTime(er.Message);
                            if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                            // A failed update is rolled back, so this unit's rows stay as they
                            // were, and the method returns 0.
                            sdt.Rollback();
                            return 0;
                        }
                    }
                }
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                return 0;
            }
            return 1;
        }
        #endregion

        #region 陆地和海岛面积调平
        /// <summary>
        /// Land-row version of BalanceEveryZL for SQLite. Every query adds 描述说明 '00', so only land
        /// rows are summed and adjusted, and the running gap is passed through xcKeepPoint after
        /// each step. Returns 1 or 0 in the same way.
        /// </summary>
        private short BalanceEveryZLLd(string strTableName, AreaUnit aeUnit, int shPointLen, ref List<string> listZlCode, ref List<double> ListArea)
        {
            if (string.IsNullOrEmpty(strTableName)) return 0;
            long nNum = 0;
            string strSql = "";
            double dAear = 0.0;
            double dSum = 0.0;
            double dDif = 0.0;
            double dcntVillage = 0.0;
            double dRes = 0.0;
            double dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            double dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);
            double ddif = 0.0;
            string strTmp = "";
            long lNum = 0;

            dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);

            try
            {
                nNum = listZlCode.Count;
                long lCnt = 0;
                for (int index = 0; index < nNum; index++)
                {
                    lCnt = 0;
                    DataTable dtVillage = new DataTable(); //先处理到村
                    strTmp = listZlCode[index];
                    dcntVillage = ListArea[index];
                    {
                        // Takes only the unit's land rows. Island rows under the same prefix are
                        // left for BalanceEveryZLHd.
                        strSql = string.Format(@"select 座落单位代码,{0} as 土地总面积  from {1} where 座落单位代码 like '{2}%' and 描述说明='00' order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);

                        dtVillage = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                    }

                    dSum = 0.0;
                    lNum = dtVillage.Rows.Count;
                    for (int index2 = 0; index2 < lNum; index2++)
                    {
                        dAear = System.Convert.ToDouble(dtVillage.Rows[index2][1]);
                        dSum = dSum + dAear;
                    }
                    ddif = dcntVillage - dSum;

                    CommApi.xcKeepPoint(ref ddif, (short)shPointLen);
                    if (ddif >= 0)
                    {
                        dRes = dPoint;
                    }
                    else
                    {
                        dRes = -1.0 * dPoint;
                    }

                    // A land unit whose gap is already under dLimit keeps its rows unchanged.
                    if (System.Math.Abs(ddif) < dLimit) continue;

                    DataTable dtUpdate = null;
                    SQLiteDataAdapter da = null;

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        // Land rows with a positive total come first, and all land rows of the
                        // unit are the fallback.
                        strSql = string.Format(@"select ZJ,座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and 描述说明='00' and {0} >0 order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as SQLiteConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        strSql = string.Format(@"select ZJ,座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and 描述说明='00'  order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as SQLiteConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate != null) lCnt = dtUpdate.Rows.Count;

                    if (lCnt > 0)
                    {
                        long nUpLimit = (long)Math.Round(System.Math.Abs(ddif) / dPoint); //根据差值确定一共需要调整地类的次数
                        long nMulti = nUpLimit / lCnt;
                        long nRemain = nUpLimit % lCnt;
                        for (int index2 = 0; index2 < lCnt; index2++)
                        {
                            dSum = System.Convert.ToDouble(dtUpdate.Rows[index2]["土地总面积"]);
                            if (index2 < nRemain)
                            {
                                dSum = dSum + (nMulti + 1) * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - (nMulti + 1) * dRes;
                                // Here the running gap is passed through xcKeepPoint after every
                                // step, as in the first overload of BalanceByZLCode.
                                CommApi.xcKeepPoint(ref ddif, (short)shPointLen);
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }
                            else
                            {
                                dSum = dSum + nMulti * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - nMulti * dRes;
                                CommApi.xcKeepPoint(ref ddif, (short)shPointLen);
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }

                        }
                    }//一个村的调平结果

                    //更新到数据库中  
                    if (System.Math.Abs(ddif) > dLimit)
                    {
                        // Stops at the first land unit that cannot be fitted. Earlier units stay
                        // committed.
                        BaseServerDebug.yDebugStrTime("村内分组存在问题");
                        if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog("村内分组存在问题");
                        return 0;
                    }
                    // Writes the unit's changed land rows in one transaction, through a command
                    // builder on the adapter that filled dtUpdate.
                    if (dtUpdate.GetChanges() != null)
                    {
                        SQLiteTransaction sdt = (m_statPara.DbConnectionDes as SQLiteConnection).BeginTransaction();
                        try
                        {
                            SQLiteCommandBuilder command = new SQLiteCommandBuilder(da);
                            da.Update(dtUpdate);
                            sdt.Commit();
                        }
                        catch (Exception er)
                        {
                            BaseServerDebug.yDebugStrTime(er.Message);
                            if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                            sdt.Rollback();
                            return 0;
                        }
                    }
                }
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Island-row version for SQLite. It is identical to BalanceEveryZLLd except that every
        /// query selects 描述说明 '01'.
        /// </summary>
        private short BalanceEveryZLHd(string strTableName, AreaUnit aeUnit, int shPointLen, ref List<string> listZlCode, ref List<double> ListArea)
        {
            if (string.IsNullOrEmpty(strTableName)) return 0;
            long nNum = 0;
            string strSql = "";
            double dAear = 0.0;
            double dSum = 0.0;
            double dDif = 0.0;
            double dcntVillage = 0.0;
            double dRes = 0.0;
            double dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            double dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);
            double ddif = 0.0;
            string strTmp = "";
            long lNum = 0;

            dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);

            try
            {
                nNum = listZlCode.Count;
                long lCnt = 0;
                for (int index = 0; index < nNum; index++)
                {
                    lCnt = 0;
                    DataTable dtVillage = new DataTable(); //先处理到村
                    strTmp = listZlCode[index];
                    dcntVillage = ListArea[index];
                    {
                        // Takes only the unit's island rows, matching how the island share and the
                        // island unit sums were formed.
                        strSql = string.Format(@"select 座落单位代码,{0} as 土地总面积  from {1} where 座落单位代码 like '{2}%' and 描述说明='01' order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);

                        dtVillage = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                    }

                    dSum = 0.0;
                    lNum = dtVillage.Rows.Count;
                    for (int index2 = 0; index2 < lNum; index2++)
                    {
                        dAear = System.Convert.ToDouble(dtVillage.Rows[index2][1]);
                        dSum = dSum + dAear;
                    }
                    ddif = dcntVillage - dSum;

                    CommApi.xcKeepPoint(ref ddif, (short)shPointLen);
                    if (ddif >= 0)
                    {
                        dRes = dPoint;
                    }
                    else
                    {
                        dRes = -1.0 * dPoint;
                    }

                    if (System.Math.Abs(ddif) < dLimit) continue;

                    DataTable dtUpdate = null;
                    SQLiteDataAdapter da = null;

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        // Island rows with a positive total come first, and all island rows of the
                        // unit are the fallback.
                        strSql = string.Format(@"select ZJ,座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and 描述说明='01' and {0} >0 order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as SQLiteConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        strSql = string.Format(@"select ZJ,座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and 描述说明='01' order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as SQLiteConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate != null) lCnt = dtUpdate.Rows.Count;

                    if (lCnt > 0)
                    {
                        long nUpLimit = (long)Math.Round(System.Math.Abs(ddif) / dPoint); //根据差值确定一共需要调整地类的次数
                        long nMulti = nUpLimit / lCnt;
                        long nRemain = nUpLimit % lCnt;
                        for (int index2 = 0; index2 < lCnt; index2++)
                        {
                            dSum = System.Convert.ToDouble(dtUpdate.Rows[index2]["土地总面积"]);
                            if (index2 < nRemain)
                            {
                                dSum = dSum + (nMulti + 1) * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - (nMulti + 1) * dRes;
                                // The running gap is passed through xcKeepPoint after each step,
                                // as in the land version.
                                CommApi.xcKeepPoint(ref ddif, (short)shPointLen);
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }
                            else
                            {
                                dSum = dSum + nMulti * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - nMulti * dRes;
                                CommApi.xcKeepPoint(ref ddif, (short)shPointLen);
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }

                        }
                    }//一个村的调平结果

                    //更新到数据库中  
                    if (System.Math.Abs(ddif) > dLimit)
                    {
                        // Stops at the first island unit left with a gap. Units handled before it
                        // stay committed.
                        BaseServerDebug.yDebugStrTime("村内分组存在问题");
                        if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog("村内分组存在问题");
                        return 0;
                    }
                    if (dtUpdate.GetChanges() != null)
                    {
                        // Island changes for one unit are committed together, or rolled back
                        // together on error.
                        SQLiteTransaction sdt = (m_statPara.DbConnectionDes as SQLiteConnection).BeginTransaction();
                        try
                        {
                            SQLiteCommandBuilder command = new SQLiteCommandBuilder(da);
                            da.Update(dtUpdate);
                            sdt.Commit();
                        }
                        catch (Exception er)
                        {
                            BaseServerDebug.yDebugStrTime(er.Message);
                            if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                            sdt.Rollback();
                            return 0;
                        }
                    }
                }
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                return 0;
            }
            return 1;
        }
        #endregion

        /// <summary>
        /// Updates strKey to strValue in strTblName for every row matching dr on the grouping
        /// columns and on dr's current strKey value (its 土地总面积 where dr holds the area only
        /// under that alias). Blank key columns match either NULL or ''.
        /// 耕地等别 is not part of the match, so rows differing only there are all updated. No match is
        /// only logged, and true is still returned.
        /// </summary>
        public override bool UpdaeDataRow(string strTblName, DataRow dr, string strKey, string strValue)
        {
            // The update is built as plain text from the row's values. Each grouping column
            // becomes an equality test, or a test for NULL or empty text when it is blank.
            try
            {
                if (string.IsNullOrEmpty(strTblName)) return false;
                string strXzqdm = "";//座落代码
                string strQsdm = "";//权属代码
                string strQszr = "";//权属性质
                string strGdlx = "";//耕地类型
                string strKeyValue = "";
                string strPdjb = "";//坡度级别
                string strTbxh = "";//图斑细化代码
                string strZzsx = "";//种植属性
                string strCzcx = "";//城镇村属性 
                string strSmsm = "";//说明属性 00还是01
                string strFrdbs = "";//飞入地标识
                string strSql = "";
                strXzqdm = dr["座落单位代码"].ToString();
                strQsdm = dr["权属单位代码"].ToString();
                strQszr = dr["权属性质"].ToString();
                strGdlx = dr["耕地类型"].ToString();
                // Callers that read the area under the alias 土地总面积 pass m_strXzqzmj as strKey. The
                // row then lacks that column, so the old value comes from 土地总面积. Because the old
                // value is part of the match, callers must call this before changing the row in
                // memory.
                strKeyValue = dr.Table.Columns.Contains(strKey) ? dr[strKey].ToString() : dr["土地总面积"].ToString();
                strPdjb = dr["耕地坡度级别"].ToString();
                strTbxh = dr["图斑细化代码"].ToString();
                strZzsx = dr["种植属性代码"].ToString();
                strCzcx = dr["城镇村属性码"].ToString();
                strSmsm = dr["描述说明"].ToString();
                strFrdbs = dr["飞入地标识"].ToString();

                // For example, a blank 耕地类型 becomes (耕地类型 is null or 耕地类型=''), while '1' becomes
                // 耕地类型='1'.
                if (string.IsNullOrWhiteSpace(strGdlx)) strGdlx = "(耕地类型 is null or 耕地类型='')";
                else strGdlx = string.Format("耕地类型='{0}'", strGdlx);
                if (string.IsNullOrWhiteSpace(strPdjb)) strPdjb = "(耕地坡度级别 is null or 耕地坡度级别='')";
                else strPdjb = string.Format("耕地坡度级别='{0}'", strPdjb);

                if (string.IsNullOrWhiteSpace(strQszr)) strQszr = "(权属性质 is null or 权属性质='')";
                else strQszr = string.Format("权属性质='{0}'", strQszr);

                if (string.IsNullOrWhiteSpace(strTbxh)) strTbxh = "(图斑细化代码 is null or 图斑细化代码='')";
                else strTbxh = string.Format("图斑细化代码='{0}'", strTbxh);
                if (string.IsNullOrWhiteSpace(strZzsx)) strZzsx = "(种植属性代码 is null or 种植属性代码='')";
                else strZzsx = string.Format("种植属性代码='{0}'", strZzsx);
                if (string.IsNullOrWhiteSpace(strCzcx)) strCzcx = "(城镇村属性码 is null or 城镇村属性码='')";
                else strCzcx = string.Format("城镇村属性码='{0}'", strCzcx);

                if (string.IsNullOrWhiteSpace(strSmsm)) strSmsm = "(描述说明 is null or 描述说明='')";
                else strSmsm = string.Format("描述说明='{0}'", strSmsm);
                if (string.IsNullOrWhiteSpace(strFrdbs)) strFrdbs = "(飞入地标识 is null or 飞入地标识='')";
                else strFrdbs = string.Format("飞入地标识='{0}'", strFrdbs);

                // For example, key 土地总面积 with old value 12.34 and new value 12.35 gives 'Update T
                // Set 土地总面积 = 12.35 where 座落单位代码 = ... and 土地总面积=12.34 ...'. Both numbers go in as
                // their ToString text, so a row matches only if its stored value equals the number
                // written.
                strSql = string.Format("Update {0} Set {1} = {2} where 座落单位代码 = '{3}' and 权属单位代码 = '{4}' and {5} and  {6} and  {7} and {14}={8} and {9} and {10} and {11} and {12} and {13}",
                strTblName, strKey, strValue, strXzqdm, strQsdm, strQszr, strGdlx, strPdjb, strKeyValue, strTbxh, strZzsx, strCzcx, strSmsm, strFrdbs, strKey);

                // The command runs on the destination connection as given, with no transaction of
                // its own.
                DbCommand cm = m_statPara.DbConnectionDes.CreateCommand();
                cm.CommandText = strSql;

                // Zero affected rows is logged together with the SQL text, but the method still
                // returns true. Only an exception returns false.
                if (cm.ExecuteNonQuery() <= 0) BaseServerDebug.yDebugStrTime("数据更新失败：" + strSql);
                return true;
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                return false;
            }
        }

        /// <summary>
        /// 把中间调平表得到的数据导入到实际统计时用的结果表中
        /// </summary>
        /// <param name="strSourTbl">基础地类图斑表</param>
        /// <param name="strDesTbl">最后的结果表</param>
        /// <param name="strXzqdm">行政区代码</param>
        public override bool BalanceStatTblExComm(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {
            // Only the two table names are checked. An empty strXzqdm makes every LIKE prefix test
            // match all rows.
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl)) return false;

            List<string> listAllUpperFldName = new List<string>();     //所有的上级地类列表
            List<string> listAllLowestFldName = new List<string>();    //所有的下级地类列表

            string strSql = "";
            List<string> listZldwdm = new List<string>();  //把面积等于0的村跳过
            List<double> listAarea = new List<double>();

            try
            {
                // Counts the source rows under the prefix before any work starts.
                strSql = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%'", strSourTbl, strXzqdm);
                if (CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql).Rows.Count <= 0) return false;
                //处理目的是为了得到每个汇总到的基层单元的土地库审核面积，以此为控制条件来做调平工作
                strSql = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'", strSourTbl, strXzqdm);
                // Control total for the whole region: every source row under the prefix, in square
                // metres, with neither the 描述说明 split nor the base filter.
                DataTable dt = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);

                // SqlGenerator supplies the dialect's substring expression for the 12-character
                // unit prefix, so this query text suits whichever database is connected.
                string strTmp = this.SqlGenerator.GetFuncExpressionOfSubString("座落单位代码", 12);

                // Per-unit sums of 土地总面积 in the destination, largest first, which is the order
                // BalanceByZLCode expects.
                strSql = string.Format(@"select a as 座落单位代码 , b as 土地总面积 from (select {0} as a ,sum(土地总面积) AS b  from {1} where 座落单位代码 like '{2}%' group by {0}) order by b desc",
                   strTmp, strDesTbl, strXzqdm);
                DataTable dtVillage = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);

                // This fit runs before GetBalanceParm and reads 土地总面积 directly. Its 0 or 1 result
                // is not checked.
                BalanceByZLCode(dt, dtVillage, aeUnit, ipoint, ref listZldwdm, ref listAarea);
                strSql = string.Format(@"select * from {0}", strSourTbl);
                DataTable dtSour = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                strSql = string.Format(@"select * from {0}", strDesTbl);
                DataTable dtDes = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                // A local copy. GetBalanceParm may overwrite it from tXzqzmj, but m_strXzqzmj is
                // not changed by this method.
                string strXzqzmj = "土地总面积"; //这个需要在GetBalanceParm的时候赋值的
                if (!GetBalanceParm(strDesTbl, ref strXzqzmj, ref listAllLowestFldName, ref listAllUpperFldName))
                    return false;

                string strClear = "";
                string strTmp2 = "";
                long lUBNub = 0;

                // The crossed list again: the columns zeroed here are the UpperFld names.
                lUBNub = listAllLowestFldName.Count;
                strClear = string.Format(@" Set ");
                for (int index = 0; index < lUBNub; index++)
                {
                    strTmp2 = listAllLowestFldName[index];
                    strTmp2 += "=0.00,";
                    strClear += strTmp2;
                }
                strClear = strClear.Substring(0, strClear.Length - 1);

                //首先清零
                strSql = string.Format(@"update {0}{1}", strDesTbl, strClear);
                // Zeroes the upper columns in the database before the destination is read again.
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);
                strSql = string.Format(@"select * from {0}", strDesTbl);
                // dtDes is read again after zeroing, so the in-memory rows match the cleared
                // table, and the earlier read is discarded.
                dtDes = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                BalanceEveryZL(strDesTbl, aeUnit, ipoint, listZldwdm, listAarea, ref dtDes);
                BalanceEveryRowComm(strDesTbl, dtSour, dtDes, listAllUpperFldName, ipoint);
                // Only a changed table is written back. SQLite goes through a command builder over
                // 'select *' inside a transaction. Other databases empty the table and bulk insert
                // dtDes.
                if (dtDes.GetChanges() != null)
                {
                    if (m_statPara.StatDbType == StatDbType.DB_TYPE_SQLITE)
                    {
                        SQLiteTransaction sdt = (m_statPara.DbConnectionDes as SQLiteConnection).BeginTransaction();
                        try
                        {
                            SQLiteDataAdapter da = new SQLiteDataAdapter();
                            strSql = string.Format(@"select * from {0}", strDesTbl);
                            SQLiteCommand selectCommand = new SQLiteCommand(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                            da.SelectCommand = selectCommand;
                            SQLiteCommandBuilder command = new SQLiteCommandBuilder(da);
                            da.Update(dtDes);
                            sdt.Commit();
                        }
                        catch (Exception)
                        {
                            sdt.Rollback();
                            // The rethrow reaches the outer catch, which logs the message and
                            // returns false.
                            throw;
                        }
                    }
                    else
                    {
                        // Outside SQLite, every destination row is deleted and dtDes is inserted
                        // in full.
                        strSql = string.Format(@"delete from {0}", strDesTbl);
                        CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);
                        CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dtDes, strDesTbl);
                    }

                }

            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                return false;
            }
            return true;
        }
        #endregion

        #region Sql Server调用的调平程序

        /// <summary>
        /// 对图斑进行调平（SQL数据库）
        /// </summary>
        /// <param name="aeUnit">面积单位</param>
        public override bool BalanceBaseStatTblExSql(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {
            // SQL Server entry. It balances the destination in memory in one pass and writes it
            // back by delete plus insert, with no paging and no middle table. m_strBalanceMidEx
            // still gets its suffix.
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl) || string.IsNullOrEmpty(strXzqdm)) return false;
            // Crossed locals, as in the SQLite entries: the list named lowest receives the
            // UpperFld columns that get zeroed.
            List<string> listAllUpperFldName = new List<string>();     //所有的上级地类列表
            List<string> listAllLowestFldName = new List<string>();    //所有的下级地类列表


            //地市XX市的行政区名称信息已经存在了静态变量中（获取地类代码表中的编码），这儿获取调平用的参数部分
            if (!GetBalanceParm(strDesTbl, ref m_strXzqzmj, ref listAllLowestFldName, ref listAllUpperFldName))
                return false;

            if (aeUnit == AreaUnit.AREA_UNITM2)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_P";
            }
            else if (aeUnit == AreaUnit.AREA_UNITMU)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_M";
            }
            else if (aeUnit == AreaUnit.AREA_UNITG)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_G";
            }

            string strSql = "";
            double dLdArea = 0.0; //调平时用到的陆地面积
            double dHdArea = 0.0; //调平时用到的海岛面积

            // BalanceHdAndLdSql sums the total, land and island shares and moves at most one step
            // of the difference onto land. Its result is not checked.
            BalanceHdAndLdSql(strSourTbl, aeUnit, ipoint, strXzqdm, out dLdArea, out dHdArea);//设置为原始的做法

            // Both passes update destination totals row by row through UpdaeDataRow before any
            // class column is read.
            BalanceBaseStatTblExSqlToLd(strSourTbl, dLdArea, strDesTbl, aeUnit, ipoint, strXzqdm);   //先对陆地的进行调平
            BalanceBaseStatTblExSqlToHd(strSourTbl, dHdArea, strDesTbl, aeUnit, ipoint, strXzqdm); //再对海岛的进行调平

            #region [显示清空变化图斑面积]
            string strClear = "";
            string strTmp = "";
            long lUBNub = 0;

            lUBNub = listAllLowestFldName.Count;
            strClear = string.Format(@" Set ");
            for (int index = 0; index < lUBNub; index++)
            {
                strTmp = listAllLowestFldName[index];
                strTmp += "=0.00,";
                strClear += strTmp;
            }
            strClear = strClear.Substring(0, strClear.Length - 1);
            #endregion
            //批判化调平的时候  部分地类为空值 
            try
            {

                strSql = "";
                // The upper columns are zeroed before the whole-table reads, so the roll-up starts
                // from 0.
                strSql = string.Format(@"update {0}{1}", strDesTbl, strClear);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);

                strSql = "";
                // dtUpper and dtLow use one ORDER BY over the grouping columns, because
                // BalanceEveryRowToDlbm pairs their rows by position.
                strSql = string.Format(@"select * from {0} order by 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识", strDesTbl);

                //扩大到平米展示
                strSql = strSql.Replace(string.Format("_GQ{0}", ipoint), string.Format("_PM{0}", ipoint));
                // With the previous replace, this points the first read at the _PM twin of the
                // table, so dtUpper holds square metres.
                strSql = strSql.Replace(string.Format("_MU{0}", ipoint), string.Format("_PM{0}", ipoint));
                DataTable dtUpper = new DataTable();
                SqlDataAdapter adapterUpper = new SqlDataAdapter(strSql, m_statPara.DbConnectionDes as SqlConnection);
                adapterUpper.Fill(dtUpper);
                adapterUpper.Dispose();
                strSql = "";
                strSql = string.Format(@"select * from {0} order by 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识", strDesTbl);
                DataTable dtLow = new DataTable();
                SqlDataAdapter adapterLow = new SqlDataAdapter(strSql, m_statPara.DbConnectionDes as SqlConnection);
                adapterLow.Fill(dtLow);
                adapterLow.Dispose();

                // Square-metre tables are written back with the upper columns still zeroed,
                // because the class balance is skipped for them.
                if (aeUnit != AreaUnit.AREA_UNITM2)
                {
                    BalanceEveryRowToDlbm(strDesTbl, dtUpper, dtLow, listAllUpperFldName, ipoint);
                }

                // The destination is emptied and refilled from dtLow, so nothing is updated in
                // place.
                strSql = string.Format(@"delete from {0}", strDesTbl);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dtLow, strDesTbl);
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// SQL Server entry for given land and island areas in square metres. A negative value on
        /// either side falls back to BalanceHdAndLdSql. Everything after the shares matches the
        /// other SQL Server overload.
        /// </summary>
        public override bool BalanceBaseStatTblExSql(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm, double dSumAreaGivenLD, double dSumAreaGivenHD)
        {
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl) || string.IsNullOrEmpty(strXzqdm)) return false;

            List<string> listAllUpperFldName = new List<string>();     //所有的上级地类列表
            List<string> listAllLowestFldName = new List<string>();    //所有的下级地类列表

            //行政区名称信息已经存在了静态变量中（获取地类代码表中的编码），这儿获取调平用的参数部分
            if (!GetBalanceParm(strDesTbl, ref m_strXzqzmj, ref listAllLowestFldName, ref listAllUpperFldName)) return false;

            if (aeUnit == AreaUnit.AREA_UNITM2)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_P";
            }
            else if (aeUnit == AreaUnit.AREA_UNITMU)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_M";
            }
            else if (aeUnit == AreaUnit.AREA_UNITG)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_G";
            }

            string strSql = "";
            double dLdArea = 0.0;//统一万米这样子   
            double dHdArea = 0.0;
            // If either given area is below 0, both shares come from the source sums.
            if (dSumAreaGivenLD < 0 || dSumAreaGivenHD < 0)
            {
                BalanceHdAndLdSql(strSourTbl, aeUnit, ipoint, strXzqdm, out dLdArea, out dHdArea);
            }
            else
            {
                // Converted and rounded the same way as in the SQLite overload that takes given
                // areas.
                dLdArea = System.Math.Round(M2ToUnit(dSumAreaGivenLD, aeUnit), ipoint, MidpointRounding.AwayFromZero);
                dHdArea = System.Math.Round(M2ToUnit(dSumAreaGivenHD, aeUnit), ipoint, MidpointRounding.AwayFromZero);//面积参数单位都是平方米，按aeUnit换算
            }

            // The land pass runs before the island pass. Both write totals row by row, and their
            // results are ignored.
            BalanceBaseStatTblExSqlToLd(strSourTbl, dLdArea, strDesTbl, aeUnit, ipoint, strXzqdm);//大陆面积文件，按aeUnit换算
            BalanceBaseStatTblExSqlToHd(strSourTbl, dHdArea, strDesTbl, aeUnit, ipoint, strXzqdm);//海岛面积文件，按aeUnit换算
            #region [显示清空变化图斑面积]
            string strClear = "";
            string strTmp = "";
            long lUBNub = 0;

            lUBNub = listAllLowestFldName.Count;
            strClear = string.Format(@" Set ");
            for (int index = 0; index < lUBNub; index++)
            {
                strTmp = listAllLowestFldName[index];
                strTmp += "=0.00,";
                strClear += strTmp;
            }
            strClear = strClear.Substring(0, strClear.Length - 1);

            #endregion

            //批判化调平的时候  部分地类为空值 

            try
            {
                strSql = "";
                //首先清零
                strSql = string.Format(@"update {0}{1}", strDesTbl, strClear);
                // The upper columns are zeroed before the class balance reads the table.
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);

                strSql = "";
                strSql = string.Format(@"select * from {0} order by 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识", strDesTbl);

                //扩大到平米展示
                strSql = strSql.Replace(string.Format("_GQ{0}", ipoint), string.Format("_PM{0}", ipoint));
                strSql = strSql.Replace(string.Format("_MU{0}", ipoint), string.Format("_PM{0}", ipoint));
                DataTable dtUpper = new DataTable();
                SqlDataAdapter adapterUpper = new SqlDataAdapter(strSql, m_statPara.DbConnectionDes as SqlConnection);
                adapterUpper.Fill(dtUpper);
                adapterUpper.Dispose();
                strSql = "";
                strSql = string.Format(@"select * from {0} order by 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识", strDesTbl);
                DataTable dtLow = new DataTable();
                SqlDataAdapter adapterLow = new SqlDataAdapter(strSql, m_statPara.DbConnectionDes as SqlConnection);
                adapterLow.Fill(dtLow);
                adapterLow.Dispose();

                // Class balance is skipped for square metres, as in the other overload.
                if (aeUnit != AreaUnit.AREA_UNITM2)
                {
                    BalanceEveryRowToDlbm(strDesTbl, dtUpper, dtLow, listAllUpperFldName, ipoint);
                }

                // Write-back as in the other SQL Server overload: delete every row, then insert
                // the balanced table.
                strSql = string.Format(@"delete from {0}", strDesTbl);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dtLow, strDesTbl);
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 海图面积提单位转换面积
        /// </summary>
        public virtual bool BalanceHdAndLdSql(string strSourTbl, AreaUnit aeUnit, int ipoint, string strXzqdm, out double dLdArea, out double dHdArea)
        {
            // SQL Server copy of BalanceHdAndLd, read through SqlDataAdapter. It has the same
            // three sums, unit conversion, zero-share shortcut and one-step land correction.
            dLdArea = 0.0; dHdArea = 0.0;
            try
            {
                string strSqlSour = "";
                double dDelta = 0.0;
                double dSum = 0.0;
                double dAreaSum = 0.0;
                DataTable dtTotle = new DataTable();
                // The total has no 描述说明 condition, so rows outside '00' and '01' widen the gap
                // between the total and the two shares.
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' ", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'  and {2}", strSourTbl, strXzqdm, m_strBaseFilter);

                SqlDataAdapter sdaTotleSql = new SqlDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SqlConnection);
                sdaTotleSql.Fill(dtTotle);
                sdaTotleSql.Dispose();
                if (dtTotle.Rows.Count > 0)
                {

                    // A NULL sum parses to 0, exactly as in the SQLite version.
                    if (dtTotle.Rows[0][0] != null) double.TryParse(dtTotle.Rows[0][0].ToString(), out dDelta);
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dAreaSum = dDelta * 3.0 / 2000.0;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITG)
                    {
                        dAreaSum = dDelta / 10000.0;
                    }
                    else
                    {
                        dAreaSum = dDelta;
                    }
                    CommApi.xcKeepPoint(ref dAreaSum, (short)ipoint);
                }

                DataTable dtL = new DataTable();

                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' and 描述说明='00'", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'  and 描述说明='00' and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                SqlDataAdapter sdaL = new SqlDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SqlConnection);
                sdaL.Fill(dtL);
                sdaL.Dispose();
                if (dtL.Rows.Count > 0)
                {

                    if (dtL.Rows[0][0] != null) double.TryParse(dtL.Rows[0][0].ToString(), out dDelta);
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dLdArea = dDelta * 3.0 / 2000.0;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITG)
                    {
                        dLdArea = dDelta / 10000.0;
                    }
                    else
                    {
                        dLdArea = dDelta;
                    }
                    CommApi.xcKeepPoint(ref dLdArea, (short)ipoint);
                }
                DataTable dtSS = new DataTable();
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' and 描述说明='01'", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'  and 描述说明='01' and {2}", strSourTbl, strXzqdm, m_strBaseFilter);

                SqlDataAdapter sdaS = new SqlDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SqlConnection);
                sdaS.Fill(dtSS);
                sdaS.Dispose();

                if (dtSS.Rows.Count > 0)
                {
                    if (dtSS.Rows[0][0] != null) double.TryParse(dtSS.Rows[0][0].ToString(), out dDelta);
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dHdArea = dDelta * 3.0 / 2000.0;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITG)
                    {
                        dHdArea = dDelta / 10000.0;
                    }
                    else
                    {
                        dHdArea = dDelta;
                    }
                    CommApi.xcKeepPoint(ref dHdArea, (short)ipoint);
                }

                double ddif = 0.0;
                double dPoint = System.Math.Round(Math.Pow(0.1, ipoint), ipoint);
                double dLimit = System.Math.Round(Math.Pow(0.1, ipoint + 1), ipoint + 1);

                double dRes = 0.0;

                // When either share is 0, the correction is skipped.
                if (dHdArea == 0 || dLdArea == 0)
                {
                    return true;
                }

                ddif = dAreaSum - dHdArea - dLdArea;
                CommApi.xcKeepPoint(ref ddif, (short)ipoint);
                if (System.Math.Abs(ddif) < dLimit)
                {
                    return true;
                }

                // Example with ipoint 1: a total of 50.0, land 30.0 and island 20.1 give ddif
                // -0.1, so land becomes 29.9.
                if (ddif >= 0)
                {
                    dRes = dPoint;
                }
                else
                {
                    dRes = -1.0 * dPoint;
                }
                dLdArea = dLdArea + dRes;
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                return false;
            }

            return true;

        }
        /// <summary>
        /// SQL Server land pass. It checks for land rows in the source, fits the destination's unit
        /// sums to dLdArea with BalanceByZLCode, then writes row totals with BalanceEveryZLLdSql.
        /// Returns false when there are no land rows or either stage fails.
        /// </summary>
        private bool BalanceBaseStatTblExSqlToLd(string strSourTbl, double dLdArea, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {
            string strSqlSour = "";
            List<string> listZldwdm = new List<string>();  //把面积等于0的村跳过
            List<double> listAarea = new List<double>();
            DataTable dtResult = new DataTable();
            try
            {
                // Counts the land rows in the source, with the optional filter. Zero stops the
                // pass before the destination is read.
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%' and 描述说明='00' ", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%' and 描述说明='00'  and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                SqlDataAdapter sqlAdapter = new SqlDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SqlConnection);
                sqlAdapter.Fill(dtResult);
                sqlAdapter.Dispose();
                if (dtResult.Rows.Count <= 0) return false;
                int nTotle = 0;
                int.TryParse(dtResult.Rows[0]["tt"].ToString(), out nTotle);
                if (nTotle <= 0) return false;
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                return false;
            }
            dtResult.Clear();
            dtResult.Dispose();
            dtResult = null;
            try
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("座落单位代码", typeof(string));
                dt.Columns.Add("土地总面积", typeof(double));
                // substring is written directly, because this method runs only on the SQL Server
                // path.
                strSqlSour = string.Format(@"select substring(座落单位代码,1,12) as 座落单位代码 ,sum({0}) AS 土地总面积  from {1} where 座落单位代码 like '{2}%' and 描述说明='00' group by substring(座落单位代码,1,12) order by 土地总面积 desc", m_strXzqzmj, strDesTbl, strXzqdm);

                SqlDataAdapter sda = new SqlDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SqlConnection);
                sda.Fill(dt);
                sda.Dispose();

                BaseServerDebug.yDebugStrTime("用总面积平各个座落");
                // If the unit sums cannot be fitted to dLdArea, no row is written.
                if (BalanceByZLCode(dLdArea, dt, ipoint, ref listZldwdm, ref listAarea) == 0) return false;

                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积");
                // The row writer updates the database one row at a time as it goes, so a failure
                // part way leaves earlier rows changed.
                if (BalanceEveryZLLdSql(strDesTbl, aeUnit, ipoint, ref listZldwdm, ref listAarea) == 0) return false;
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积完成");
                dt.Clear();
                dt.Dispose();
                dt = null;

            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// SQL Server land version of BalanceEveryZL. Rows are selected without ZJ, and each
        /// changed row is written at once by UpdaeDataRow, matched on its grouping columns and old
        /// total. There is no adapter update and no transaction.
        /// </summary>
        private short BalanceEveryZLLdSql(string strTableName, AreaUnit aeUnit, int shPointLen, ref List<string> listZlCode, ref List<double> ListArea)
        {
            if (string.IsNullOrEmpty(strTableName)) return 0;
            long nNum = 0;
            string strSql = "";
            double dAear = 0.0;
            double dSum = 0.0;
            double dDif = 0.0;
            double dcntVillage = 0.0;
            double dRes = 0.0;
            double dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            double dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);
            double ddif = 0.0;
            string strTmp = "";
            long lNum = 0;

            dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);

            try
            {
                nNum = listZlCode.Count;
                long lCnt = 0;
                for (int index = 0; index < nNum; index++)
                {
                    lCnt = 0;
                    DataTable dtVillage = new DataTable(); //先处理到村
                    strTmp = listZlCode[index];
                    dcntVillage = ListArea[index];
                    {
                        // Current land sum of the unit, used to measure how far it is from its
                        // target in ListArea.
                        strSql = string.Format(@"select 座落单位代码,{0} as 土地总面积  from {1} where 座落单位代码 like '{2}%' and 描述说明='00' order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);

                        dtVillage = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                    }

                    dSum = 0.0;
                    lNum = dtVillage.Rows.Count;
                    for (int index2 = 0; index2 < lNum; index2++)
                    {
                        dAear = System.Convert.ToDouble(dtVillage.Rows[index2][1]);
                        dSum = dSum + dAear;
                    }
                    ddif = dcntVillage - dSum;

                    CommApi.xcKeepPoint(ref ddif, (short)shPointLen);
                    if (ddif >= 0)
                    {
                        dRes = dPoint;
                    }
                    else
                    {
                        dRes = -1.0 * dPoint;
                    }

                    // Units already within dLimit are left alone, and UpdaeDataRow is not called
                    // for their rows.
                    if (System.Math.Abs(ddif) < dLimit) continue;

                    DataTable dtUpdate = null;
                    SqlDataAdapter da = null;

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        // Same preference as the SQLite version: land rows with a positive total
                        // first, and all land rows as the fallback.
                        strSql = string.Format(@"select 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and 描述说明='00'  and {0} >0 order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as SqlConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        strSql = string.Format(@"select 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and 描述说明='00'  order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as SqlConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate != null) lCnt = dtUpdate.Rows.Count;

                    if (lCnt > 0)
                    {
                        // Steps are spread over the rows largest first, as in BalanceEveryZL. For
                        // example, 0.05 over 2 rows gives 0.03 and 0.02 with shPointLen 2.
                        long nUpLimit = (long)Math.Round(System.Math.Abs(ddif) / dPoint); //根据差值确定一共需要调整地类的次数
                        long nMulti = nUpLimit / lCnt;
                        long nRemain = nUpLimit % lCnt;
                        for (int index2 = 0; index2 < lCnt; index2++)
                        {
                            dSum = System.Convert.ToDouble(dtUpdate.Rows[index2]["土地总面积"]);
                            if (index2 < nRemain)
                            {
                                dSum = dSum + (nMulti + 1) * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                // UpdaeDataRow runs before the in-memory 土地总面积 changes, because it
                                // finds the database row by the value the row still holds.
                                UpdaeDataRow(strTableName, dtUpdate.Rows[index2], m_strXzqzmj, dSum.ToString());
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - (nMulti + 1) * dRes;
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }
                            else
                            {
                                dSum = dSum + nMulti * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                UpdaeDataRow(strTableName, dtUpdate.Rows[index2], m_strXzqzmj, dSum.ToString());
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - nMulti * dRes;
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }
                        }
                    }//一个村的调平结果

                    //更新到数据库中  
                    if (System.Math.Abs(ddif) > dLimit)
                    {
                        // A gap left after all rows returns 0, and rows written before that stay
                        // written.
                        BaseServerDebug.yDebugStrTime("村内分组存在问题");
                        if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog("村内分组存在问题");
                        return 0;

                    }
                }
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// SQL Server island pass, the '01' twin of BalanceBaseStatTblExSqlToLd, with the same
        /// stages and the same false results.
        /// </summary>
        private bool BalanceBaseStatTblExSqlToHd(string strSourTbl, double dHdArea, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {
            string strSqlSour = "";

            List<string> listZldwdm = new List<string>();  //把面积等于0的村跳过
            List<double> listAarea = new List<double>();

            DataTable dtResult = new DataTable();
            try
            {
                // Counts the island rows in the source. Zero island rows end the pass with false
                // and leave the destination untouched.
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%' and 描述说明='01' ", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%' and 描述说明='01'  and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                SqlDataAdapter sqlAdapter = new SqlDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SqlConnection);
                sqlAdapter.Fill(dtResult);
                sqlAdapter.Dispose();
                if (dtResult.Rows.Count <= 0) return false;
                int nTotle = 0;
                int.TryParse(dtResult.Rows[0]["tt"].ToString(), out nTotle);
                if (nTotle <= 0) return false;

            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }

            dtResult.Clear();
            dtResult.Dispose();
            dtResult = null;


            try
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("座落单位代码", typeof(string));
                dt.Columns.Add("土地总面积", typeof(double));

                // Island unit sums, grouped with SQL Server's substring and sorted largest first.
                strSqlSour = string.Format(@"select substring(座落单位代码,1,12) as 座落单位代码 ,sum({0}) AS 土地总面积  from {1} where 座落单位代码 like '{2}%' and 描述说明='01' group by substring(座落单位代码,1,12) order by 土地总面积 desc", m_strXzqzmj, strDesTbl, strXzqdm);

                SqlDataAdapter sda = new SqlDataAdapter(strSqlSour, m_statPara.DbConnectionDes as SqlConnection);
                sda.Fill(dt);
                sda.Dispose();
                BaseServerDebug.yDebugStrTime("用总面积平各个座落");
                // Fits the island unit sums to dHdArea. A gap that cannot be placed ends the pass
                // before any row is written.
                if (BalanceByZLCode(dHdArea, dt, ipoint, ref listZldwdm, ref listAarea) == 0) return false;
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积");
                // Writes the fitted island totals into their rows one by one.
                if (BalanceEveryZLHdSql(strDesTbl, aeUnit, ipoint, ref listZldwdm, ref listAarea) == 0) return false;
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积完成");


                dt.Clear();
                dt.Dispose();
                dt = null;

            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// SQL Server island version of BalanceEveryZLLdSql, restricted to 描述说明 '01' and otherwise
        /// the same.
        /// </summary>
        private short BalanceEveryZLHdSql(string strTableName, AreaUnit aeUnit, int shPointLen, ref List<string> listZlCode, ref List<double> ListArea)
        {
            if (string.IsNullOrEmpty(strTableName)) return 0;
            long nNum = 0;
            string strSql = "";
            double dAear = 0.0;
            double dSum = 0.0;
            double dDif = 0.0;
            double dcntVillage = 0.0;
            double dRes = 0.0;
            double dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            double dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);
            double ddif = 0.0;
            string strTmp = "";
            long lNum = 0;

            dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);

            try
            {
                nNum = listZlCode.Count;
                long lCnt = 0;
                for (int index = 0; index < nNum; index++)
                {
                    lCnt = 0;
                    DataTable dtVillage = new DataTable(); //先处理到村
                    strTmp = listZlCode[index];
                    dcntVillage = ListArea[index];
                    {
                        // Current island sum of the unit, to be compared with its fitted target.
                        strSql = string.Format(@"select 座落单位代码,{0} as 土地总面积  from {1} where 座落单位代码 like '{2}%' and 描述说明='01' order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);

                        dtVillage = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                    }

                    dSum = 0.0;
                    lNum = dtVillage.Rows.Count;
                    for (int index2 = 0; index2 < lNum; index2++)
                    {
                        dAear = System.Convert.ToDouble(dtVillage.Rows[index2][1]);
                        dSum = dSum + dAear;
                    }
                    ddif = dcntVillage - dSum;

                    CommApi.xcKeepPoint(ref ddif, (short)shPointLen);
                    if (ddif >= 0)
                    {
                        dRes = dPoint;
                    }
                    else
                    {
                        dRes = -1.0 * dPoint;
                    }

                    if (System.Math.Abs(ddif) < dLimit) continue;

                    DataTable dtUpdate = null;
                    SqlDataAdapter da = null;

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        // Island rows with a positive total are preferred, with all island rows of
                        // the unit as the fallback.
                        strSql = string.Format(@"select 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and 描述说明='01' and {0} >0 order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as SqlConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        strSql = string.Format(@"select 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and 描述说明='01' order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as SqlConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate != null) lCnt = dtUpdate.Rows.Count;


                    if (lCnt > 0)
                    {
                        // The gap is turned into whole steps and shared over the rows, the first
                        // nRemain rows taking one extra step.
                        long nUpLimit = (long)Math.Round(System.Math.Abs(ddif) / dPoint); //根据差值确定一共需要调整地类的次数

                        long nMulti = nUpLimit / lCnt;
                        long nRemain = nUpLimit % lCnt;
                        for (int index2 = 0; index2 < lCnt; index2++)
                        {
                            dSum = System.Convert.ToDouble(dtUpdate.Rows[index2]["土地总面积"]);
                            if (index2 < nRemain)
                            {
                                dSum = dSum + (nMulti + 1) * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                // The row is matched by its old total, so this call has to come
                                // before the in-memory value changes.
                                UpdaeDataRow(strTableName, dtUpdate.Rows[index2], m_strXzqzmj, dSum.ToString());
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - (nMulti + 1) * dRes;
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }
                            else
                            {
                                dSum = dSum + nMulti * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                UpdaeDataRow(strTableName, dtUpdate.Rows[index2], m_strXzqzmj, dSum.ToString());
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - nMulti * dRes;
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }

                        }
                    }//一个村的调平结果

                    //更新到数据库中 
                    if (System.Math.Abs(ddif) > dLimit)
                    {
                        // An island unit left with a gap returns 0, and rows already updated keep
                        // their new totals.
                        BaseServerDebug.yDebugStrTime("村内分组存在问题");
                        if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog("村内分组存在问题");
                        return 0;

                    }
                }
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);

                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                return 0;
            }
            return 1;
        }

        #endregion


        #region Oracle调用的调平程序
        /// <summary>
        /// Oracle entry. It follows the same flow as the first SQL Server overload, through Oracle
        /// adapters, with BalanceHdAndLdOracle for the shares and the Oracle land and island
        /// passes.
        /// </summary>
        public override bool BalanceBaseStatTblExOracle(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl) || string.IsNullOrEmpty(strXzqdm)) return false;
            List<string> listAllUpperFldName = new List<string>();     //所有的上级地类列表
            List<string> listAllLowestFldName = new List<string>();    //所有的下级地类列表


            //地市XX市的行政区名称信息已经存在了静态变量中（获取地类代码表中的编码），这儿获取调平用的参数部分
            if (!GetBalanceParm(strDesTbl, ref m_strXzqzmj, ref listAllLowestFldName, ref listAllUpperFldName))
                return false;

            if (aeUnit == AreaUnit.AREA_UNITM2)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_P";
            }
            else if (aeUnit == AreaUnit.AREA_UNITMU)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_M";
            }
            else if (aeUnit == AreaUnit.AREA_UNITG)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_G";
            }

            string strSql = "";
            double dLdArea = 0.0; //调平时用到的陆地面积
            double dHdArea = 0.0; //调平时用到的海岛面积

            // Shares come from the source sums, with at most one step moved onto land, and the
            // result is not checked.
            BalanceHdAndLdOracle(strSourTbl, aeUnit, ipoint, strXzqdm, out dLdArea, out dHdArea);


            // Land first, then island, both writing totals row by row through UpdaeDataRow.
            BalanceBaseStatTblExOracleToLd(strSourTbl, dLdArea, strDesTbl, aeUnit, ipoint, strXzqdm);   //先对陆地的进行调平
            BalanceBaseStatTblExOracleToHd(strSourTbl, dHdArea, strDesTbl, aeUnit, ipoint, strXzqdm); //再对海岛的进行调平
            #region [显示清空变化图斑面积]
            string strClear = "";
            string strTmp = "";
            long lUBNub = 0;

            lUBNub = listAllLowestFldName.Count;
            strClear = string.Format(@" Set ");
            for (int index = 0; index < lUBNub; index++)
            {
                strTmp = listAllLowestFldName[index];
                strTmp += "=0.00,";
                strClear += strTmp;
            }
            strClear = strClear.Substring(0, strClear.Length - 1);
            #endregion
            //批判化调平的时候  部分地类为空值 
            try
            {

                strSql = "";
                // The upper columns are zeroed before the class balance, so the roll-up rebuilds
                // them from 0.
                strSql = string.Format(@"update {0}{1}", strDesTbl, strClear);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);

                strSql = "";
                // Both reads share one ORDER BY over the grouping columns, so their rows pair up
                // by position.
                strSql = string.Format(@"select * from {0} order by 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识 ", strDesTbl);

                //扩大到平米展示
                strSql = strSql.Replace(string.Format("_GQ{0}", ipoint), string.Format("_PM{0}", ipoint));
                // With the previous replace, this sends the first read to the _PM twin of a _GQ or
                // _MU table.
                strSql = strSql.Replace(string.Format("_MU{0}", ipoint), string.Format("_PM{0}", ipoint));
                DataTable dtUpper = new DataTable();
                OracleDataAdapter adapterUpper = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);
                adapterUpper.Fill(dtUpper);
                adapterUpper.Dispose();
                strSql = "";
                strSql = string.Format(@"select * from {0} order by 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识", strDesTbl);
                DataTable dtLow = new DataTable();
                OracleDataAdapter adapterLow = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);
                adapterLow.Fill(dtLow);
                adapterLow.Dispose();

                // Hectare and mu tables get the class balance, and square-metre tables are written
                // back as read.
                if (aeUnit != AreaUnit.AREA_UNITM2)
                {
                    BalanceEveryRowToDlbm(strDesTbl, dtUpper, dtLow, listAllUpperFldName, ipoint);
                }

                // The destination is emptied and refilled from dtLow.
                strSql = string.Format(@"delete from {0}", strDesTbl);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dtLow, strDesTbl);
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }

            return true;
        }
        /// <summary>
        /// Oracle entry for given land and island areas in square metres. Negative values fall back
        /// to BalanceHdAndLdOracle.
        /// </summary>
        public override bool BalanceBaseStatTblExOracle(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm, double dSumAreaGivenLD, double dSumAreaGivenHD)
        {
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl) || string.IsNullOrEmpty(strXzqdm)) return false;

            List<string> listAllUpperFldName = new List<string>();     //所有的上级地类列表
            List<string> listAllLowestFldName = new List<string>();    //所有的下级地类列表

            //行政区名称信息已经存在了静态变量中（获取地类代码表中的编码），这儿获取调平用的参数部分
            if (!GetBalanceParm(strDesTbl, ref m_strXzqzmj, ref listAllLowestFldName, ref listAllUpperFldName)) return false;

            if (aeUnit == AreaUnit.AREA_UNITM2)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_P";
            }
            else if (aeUnit == AreaUnit.AREA_UNITMU)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_M";
            }
            else if (aeUnit == AreaUnit.AREA_UNITG)
            {
                m_strBalanceMidEx = m_strBalanceMidEx + "_G";
            }

            string strSql = "";
            double dLdArea = 0.0;//统一万米这样子   
            double dHdArea = 0.0;
            // If either given area is below 0, both shares come from the source sums.
            if (dSumAreaGivenLD < 0 || dSumAreaGivenHD < 0)
            {
                BalanceHdAndLdOracle(strSourTbl, aeUnit, ipoint, strXzqdm, out dLdArea, out dHdArea);
            }
            else
            {
                // Converted to aeUnit and rounded half away from zero, as in the other overloads
                // that take given areas.
                dLdArea = System.Math.Round(M2ToUnit(dSumAreaGivenLD, aeUnit), ipoint, MidpointRounding.AwayFromZero);
                dHdArea = System.Math.Round(M2ToUnit(dSumAreaGivenHD, aeUnit), ipoint, MidpointRounding.AwayFromZero);//面积参数单位都是平方米，按aeUnit换算
            }

            // Runs the two Oracle passes with the chosen shares and ignores their results.
            BalanceBaseStatTblExOracleToLd(strSourTbl, dLdArea, strDesTbl, aeUnit, ipoint, strXzqdm);//大陆面积文件，按aeUnit换算
            BalanceBaseStatTblExOracleToHd(strSourTbl, dHdArea, strDesTbl, aeUnit, ipoint, strXzqdm);//海岛面积文件，按aeUnit换算

            #region [显示清空变化图斑面积]
            string strClear = "";
            string strTmp = "";
            long lUBNub = 0;

            lUBNub = listAllLowestFldName.Count;
            strClear = string.Format(@" Set ");
            for (int index = 0; index < lUBNub; index++)
            {
                strTmp = listAllLowestFldName[index];
                strTmp += "=0.00,";
                strClear += strTmp;
            }
            strClear = strClear.Substring(0, strClear.Length - 1);
            #endregion

            //批判化调平的时候  部分地类为空值 

            try
            {
                strSql = "";
                //首先清零
                strSql = string.Format(@"update {0}{1}", strDesTbl, strClear);
                // The upper columns are zeroed first, so the later roll-up does not double count.
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);

                strSql = "";
                strSql = string.Format(@"select * from {0} order by 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识 ", strDesTbl);

                //扩大到平米展示
                strSql = strSql.Replace(string.Format("_GQ{0}", ipoint), string.Format("_PM{0}", ipoint));
                strSql = strSql.Replace(string.Format("_MU{0}", ipoint), string.Format("_PM{0}", ipoint));
                DataTable dtUpper = new DataTable();
                OracleDataAdapter adapterUpper = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);
                adapterUpper.Fill(dtUpper);
                adapterUpper.Dispose();
                strSql = "";
                strSql = string.Format(@"select * from {0} order by 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识", strDesTbl);
                DataTable dtLow = new DataTable();
                OracleDataAdapter adapterLow = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);
                adapterLow.Fill(dtLow);
                adapterLow.Dispose();

                if (aeUnit != AreaUnit.AREA_UNITM2)
                {
                    BalanceEveryRowToDlbm(strDesTbl, dtUpper, dtLow, listAllUpperFldName, ipoint);
                }

                // Write-back by deleting every row and inserting the balanced table.
                strSql = string.Format(@"delete from {0}", strDesTbl);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql);
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dtLow, strDesTbl);
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 海图面积提单位转换面积
        /// </summary>
        public virtual bool BalanceHdAndLdOracle(string strSourTbl, AreaUnit aeUnit, int ipoint, string strXzqdm, out double dLdArea, out double dHdArea)
        {
            // Oracle copy of BalanceHdAndLd, read through OracleDataAdapter.
            dLdArea = 0.0; dHdArea = 0.0;
            try
            {
                string strSqlSour = "";
                double dDelta = 0.0;
                double dSum = 0.0;
                double dAreaSum = 0.0;
                DataTable dtTotle = new DataTable();
                // The total spans all rows under the prefix, whatever their 描述说明.
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' ", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'  and {2}", strSourTbl, strXzqdm, m_strBaseFilter);

                // Each of the three sums has its own adapter, disposed right after Fill.
                OracleDataAdapter sdaTotle = new OracleDataAdapter(strSqlSour, m_statPara.DbConnectionDes as OracleConnection);
                sdaTotle.Fill(dtTotle);
                sdaTotle.Dispose();
                if (dtTotle.Rows.Count > 0)
                {

                    if (dtTotle.Rows[0][0] != null) double.TryParse(dtTotle.Rows[0][0].ToString(), out dDelta);
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dAreaSum = dDelta * 3.0 / 2000.0;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITG)
                    {
                        dAreaSum = dDelta / 10000.0;
                    }
                    else
                    {
                        dAreaSum = dDelta;
                    }
                    CommApi.xcKeepPoint(ref dAreaSum, (short)ipoint);
                }

                DataTable dtL = new DataTable();

                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' and 描述说明='00'", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'  and 描述说明='00' and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                OracleDataAdapter sdaL = new OracleDataAdapter(strSqlSour, m_statPara.DbConnectionDes as OracleConnection);
                sdaL.Fill(dtL);
                sdaL.Dispose();
                if (dtL.Rows.Count > 0)
                {

                    if (dtL.Rows[0][0] != null) double.TryParse(dtL.Rows[0][0].ToString(), out dDelta);
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dLdArea = dDelta * 3.0 / 2000.0;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITG)
                    {
                        dLdArea = dDelta / 10000.0;
                    }
                    else
                    {
                        dLdArea = dDelta;
                    }
                    CommApi.xcKeepPoint(ref dLdArea, (short)ipoint);
                }
                DataTable dtSS = new DataTable();
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' and 描述说明='01'", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'  and 描述说明='01' and {2}", strSourTbl, strXzqdm, m_strBaseFilter);

                OracleDataAdapter sdaS = new OracleDataAdapter(strSqlSour, m_statPara.DbConnectionDes as OracleConnection);
                sdaS.Fill(dtSS);
                sdaS.Dispose();

                if (dtSS.Rows.Count > 0)
                {
                    if (dtSS.Rows[0][0] != null) double.TryParse(dtSS.Rows[0][0].ToString(), out dDelta);
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dHdArea = dDelta * 3.0 / 2000.0;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITG)
                    {
                        dHdArea = dDelta / 10000.0;
                    }
                    else
                    {
                        dHdArea = dDelta;
                    }
                    CommApi.xcKeepPoint(ref dHdArea, (short)ipoint);
                }

                double ddif = 0.0;
                double dPoint = System.Math.Round(Math.Pow(0.1, ipoint), ipoint);
                double dLimit = System.Math.Round(Math.Pow(0.1, ipoint + 1), ipoint + 1);

                double dRes = 0.0;

                // When either share is 0, the correction is skipped.
                if (dHdArea == 0 || dLdArea == 0)
                {
                    return true;
                }

                ddif = dAreaSum - dHdArea - dLdArea;
                CommApi.xcKeepPoint(ref ddif, (short)ipoint);
                if (System.Math.Abs(ddif) < dLimit)
                {
                    return true;
                }

                if (ddif >= 0)
                {
                    dRes = dPoint;
                }
                else
                {
                    dRes = -1.0 * dPoint;
                }
                // Land absorbs a single step in the direction of the gap, and island is left as
                // summed.
                dLdArea = dLdArea + dRes;
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                return false;
            }

            return true;

        }
        /// <summary>
        /// Oracle land pass, with the same stages as the SQL Server one and grouping done with
        /// substr.
        /// </summary>
        private bool BalanceBaseStatTblExOracleToLd(string strSourTbl, double dLdArea, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {
            string strSqlSour = "";
            List<string> listZldwdm = new List<string>();  //把面积等于0的村跳过
            List<double> listAarea = new List<double>();
            DataTable dtResult = new DataTable();
            try
            {
                // Counts the source land rows after the optional filter, and stops when there are
                // none.
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%' and 描述说明='00' ", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%' and 描述说明='00'  and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                OracleDataAdapter sqlAdapter = new OracleDataAdapter(strSqlSour, m_statPara.DbConnectionDes as OracleConnection);
                sqlAdapter.Fill(dtResult);
                sqlAdapter.Dispose();
                if (dtResult.Rows.Count <= 0) return false;
                int nTotle = 0;
                int.TryParse(dtResult.Rows[0]["tt"].ToString(), out nTotle);
                if (nTotle <= 0) return false;

            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }

            dtResult.Clear();
            dtResult.Dispose();
            dtResult = null;
            try
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("座落单位代码", typeof(string));
                dt.Columns.Add("土地总面积", typeof(double));
                // Oracle land unit sums, using substr and sorted largest first.
                strSqlSour = string.Format(@"select substr(座落单位代码,1,12) as 座落单位代码 ,sum({0}) AS 土地总面积  from {1} where 座落单位代码 like '{2}%' and 描述说明='00' group by substr(座落单位代码,1,12) order by 土地总面积 desc", m_strXzqzmj, strDesTbl, strXzqdm);

                OracleDataAdapter sda = new OracleDataAdapter(strSqlSour, m_statPara.DbConnectionDes as OracleConnection);
                sda.Fill(dt);
                sda.Dispose();
                BaseServerDebug.yDebugStrTime("用总面积平各个座落");
                // Fits the land unit sums to dLdArea before any row is touched.
                if (BalanceByZLCode(dLdArea, dt, ipoint, ref listZldwdm, ref listAarea) == 0) return false;
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积");
                // Writes the fitted land totals into rows through UpdaeDataRow.
                if (BalanceEveryZLLdOracle(strDesTbl, aeUnit, ipoint, ref listZldwdm, ref listAarea) == 0) return false;
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积完成");
                dt.Clear();
                dt.Dispose();
                dt = null;

            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Oracle land version of BalanceEveryZL. Like the SQL Server version, it writes row by row
        /// through UpdaeDataRow without ZJ or a transaction.
        /// </summary>
        private short BalanceEveryZLLdOracle(string strTableName, AreaUnit aeUnit, int shPointLen, ref List<string> listZlCode, ref List<double> ListArea)
        {
            if (string.IsNullOrEmpty(strTableName)) return 0;
            long nNum = 0;
            string strSql = "";
            double dAear = 0.0;
            double dSum = 0.0;
            double dDif = 0.0;
            double dcntVillage = 0.0;
            double dRes = 0.0;
            double dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            double dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);
            double ddif = 0.0;
            string strTmp = "";
            long lNum = 0;

            dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);

            try
            {
                nNum = listZlCode.Count;
                long lCnt = 0;
                for (int index = 0; index < nNum; index++)
                {
                    lCnt = 0;
                    DataTable dtVillage = new DataTable(); //先处理到村
                    strTmp = listZlCode[index];
                    dcntVillage = ListArea[index];
                    {
                        // Current land sum of the unit.
                        strSql = string.Format(@"select 座落单位代码,{0} as 土地总面积  from {1} where 座落单位代码 like '{2}%' and 描述说明='00' order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);

                        dtVillage = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                    }

                    dSum = 0.0;
                    lNum = dtVillage.Rows.Count;
                    for (int index2 = 0; index2 < lNum; index2++)
                    {
                        dAear = System.Convert.ToDouble(dtVillage.Rows[index2][1]);
                        dSum = dSum + dAear;
                    }
                    ddif = dcntVillage - dSum;

                    CommApi.xcKeepPoint(ref ddif, (short)shPointLen);
                    if (ddif >= 0)
                    {
                        dRes = dPoint;
                    }
                    else
                    {
                        dRes = -1.0 * dPoint;
                    }

                    // A unit already within dLimit needs no row update.
                    if (System.Math.Abs(ddif) < dLimit) continue;

                    DataTable dtUpdate = null;
                    OracleDataAdapter da = null;

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        // Land rows with a positive total first, all land rows as the fallback.
                        strSql = string.Format(@"select 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and 描述说明='00'  and {0} >0 order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as OracleConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        strSql = string.Format(@"select 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and 描述说明='00'  order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as OracleConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate != null) lCnt = dtUpdate.Rows.Count;

                    if (lCnt > 0)
                    {
                        // The gap is cut into whole steps and shared over the rows largest first.
                        long nUpLimit = (long)Math.Round(System.Math.Abs(ddif) / dPoint); //根据差值确定一共需要调整地类的次数
                        long nMulti = nUpLimit / lCnt;
                        long nRemain = nUpLimit % lCnt;
                        for (int index2 = 0; index2 < lCnt; index2++)
                        {
                            dSum = System.Convert.ToDouble(dtUpdate.Rows[index2]["土地总面积"]);
                            if (index2 < nRemain)
                            {
                                dSum = dSum + (nMulti + 1) * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                // Updated while the row in memory still holds its old total, which
                                // the match relies on.
                                UpdaeDataRow(strTableName, dtUpdate.Rows[index2], m_strXzqzmj, dSum.ToString());
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - (nMulti + 1) * dRes;
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }
                            else
                            {
                                dSum = dSum + nMulti * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                UpdaeDataRow(strTableName, dtUpdate.Rows[index2], m_strXzqzmj, dSum.ToString());
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - nMulti * dRes;
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }

                        }
                    }//一个村的调平结果

                    //更新到数据库中 
                    if (System.Math.Abs(ddif) > dLimit)
                    {
                        // A remaining gap returns 0, and earlier rows stay updated.
                        BaseServerDebug.yDebugStrTime("村内分组存在问题");
                        if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog("村内分组存在问题");
                        return 0;

                    }
                }
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Oracle island pass, the '01' twin of BalanceBaseStatTblExOracleToLd.
        /// </summary>
        private bool BalanceBaseStatTblExOracleToHd(string strSourTbl, double dHdArea, string strDesTbl, AreaUnit aeUnit, int ipoint, string strXzqdm)
        {
            string strSqlSour = "";

            List<string> listZldwdm = new List<string>();  //把面积等于0的村跳过
            List<double> listAarea = new List<double>();

            DataTable dtResult = new DataTable();
            try
            {
                // Counts the source island rows, and stops when there are none.
                if (string.IsNullOrEmpty(m_strBaseFilter)) strSqlSour = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%' and 描述说明='01' ", strSourTbl, strXzqdm);
                else strSqlSour = string.Format(@"select count(*) as tt from {0} where 座落单位代码 like '{1}%' and 描述说明='01'  and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                OracleDataAdapter sqlAdapter = new OracleDataAdapter(strSqlSour, m_statPara.DbConnectionDes as OracleConnection);
                sqlAdapter.Fill(dtResult);
                sqlAdapter.Dispose();
                if (dtResult.Rows.Count <= 0) return false;
                int nTotle = 0;
                int.TryParse(dtResult.Rows[0]["tt"].ToString(), out nTotle);
                if (nTotle <= 0) return false;

            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }

            dtResult.Clear();
            dtResult.Dispose();
            dtResult = null;


            try
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("座落单位代码", typeof(string));
                dt.Columns.Add("土地总面积", typeof(double));

                // Oracle island unit sums, using substr and sorted largest first.
                strSqlSour = string.Format(@"select substr(座落单位代码,1,12) as 座落单位代码 ,sum({0}) AS 土地总面积  from {1} where 座落单位代码 like '{2}%' and 描述说明='01' group by substr(座落单位代码,1,12) order by 土地总面积 desc", m_strXzqzmj, strDesTbl, strXzqdm);

                OracleDataAdapter sda = new OracleDataAdapter(strSqlSour, m_statPara.DbConnectionDes as OracleConnection);
                sda.Fill(dt);
                sda.Dispose();
                BaseServerDebug.yDebugStrTime("用总面积平各个座落");
                // Fits the island unit sums to dHdArea.
                if (BalanceByZLCode(dHdArea, dt, ipoint, ref listZldwdm, ref listAarea) == 0) return false;
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积");
                // Writes the fitted island totals into rows.
                if (BalanceEveryZLHdOracle(strDesTbl, aeUnit, ipoint, ref listZldwdm, ref listAarea) == 0) return false;
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积完成");


                dt.Clear();
                dt.Dispose();
                dt = null;

            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(er.Message);
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Oracle island row writer, the '01' twin of BalanceEveryZLLdOracle.
        /// </summary>
        private short BalanceEveryZLHdOracle(string strTableName, AreaUnit aeUnit, int shPointLen, ref List<string> listZlCode, ref List<double> ListArea)
        {
            if (string.IsNullOrEmpty(strTableName)) return 0;
            long nNum = 0;
            string strSql = "";
            double dAear = 0.0;
            double dSum = 0.0;
            double dDif = 0.0;
            double dcntVillage = 0.0;
            double dRes = 0.0;
            double dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            double dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);
            double ddif = 0.0;
            string strTmp = "";
            long lNum = 0;

            dPoint = System.Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            dLimit = System.Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);

            try
            {
                nNum = listZlCode.Count;
                long lCnt = 0;
                for (int index = 0; index < nNum; index++)
                {
                    lCnt = 0;
                    DataTable dtVillage = new DataTable(); //先处理到村
                    strTmp = listZlCode[index];
                    dcntVillage = ListArea[index];
                    {
                        // Current island sum of the unit.
                        strSql = string.Format(@"select 座落单位代码,{0} as 土地总面积  from {1} where 座落单位代码 like '{2}%' and 描述说明='01' order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);

                        dtVillage = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                    }

                    dSum = 0.0;
                    lNum = dtVillage.Rows.Count;
                    for (int index2 = 0; index2 < lNum; index2++)
                    {
                        dAear = System.Convert.ToDouble(dtVillage.Rows[index2][1]);
                        dSum = dSum + dAear;
                    }
                    ddif = dcntVillage - dSum;

                    CommApi.xcKeepPoint(ref ddif, (short)shPointLen);
                    if (ddif >= 0)
                    {
                        dRes = dPoint;
                    }
                    else
                    {
                        dRes = -1.0 * dPoint;
                    }

                    if (System.Math.Abs(ddif) < dLimit) continue;

                    DataTable dtUpdate = null;
                    OracleDataAdapter da = null;

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        // Island rows with a positive total first, all island rows as the
                        // fallback.
                        strSql = string.Format(@"select 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and 描述说明='01' and {0} >0 order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as OracleConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate == null || dtUpdate.Rows.Count < 1)
                    {
                        strSql = string.Format(@"select 座落单位代码,权属单位代码,权属性质,耕地类型,耕地坡度级别,图斑细化代码,种植属性代码,城镇村属性码,描述说明,耕地等别,飞入地标识,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and 描述说明='01' order by 土地总面积 desc", m_strXzqzmj, strTableName, strTmp);
                        dtUpdate = null;
                        GetDataTable(m_statPara.DbConnectionDes as OracleConnection, strSql, ref dtUpdate, out da);
                    }

                    if (dtUpdate != null) lCnt = dtUpdate.Rows.Count;

                    if (lCnt > 0)
                    {
                        // Whole steps shared over the rows, with the first nRemain rows taking one
                        // extra step.
                        long nUpLimit = (long)Math.Round(System.Math.Abs(ddif) / dPoint); //根据差值确定一共需要调整地类的次数
                        long nMulti = nUpLimit / lCnt;
                        long nRemain = nUpLimit % lCnt;
                        for (int index2 = 0; index2 < lCnt; index2++)
                        {
                            dSum = System.Convert.ToDouble(dtUpdate.Rows[index2]["土地总面积"]);
                            if (index2 < nRemain)
                            {
                                dSum = dSum + (nMulti + 1) * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                // Called before the in-memory total changes, because the old total
                                // identifies the row.
                                UpdaeDataRow(strTableName, dtUpdate.Rows[index2], m_strXzqzmj, dSum.ToString());
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - (nMulti + 1) * dRes;
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }
                            else
                            {
                                dSum = dSum + nMulti * dRes;
                                CommApi.xcKeepPoint(ref dSum, (short)shPointLen);
                                UpdaeDataRow(strTableName, dtUpdate.Rows[index2], m_strXzqzmj, dSum.ToString());
                                dtUpdate.Rows[index2]["土地总面积"] = dSum;//更新到表里
                                ddif = ddif - nMulti * dRes;
                                if (System.Math.Abs(ddif) < dLimit) break;
                            }

                        }
                    }//一个村的调平结果

                    //更新到数据库中 
                    if (System.Math.Abs(ddif) > dLimit)
                    {
                        // A remaining gap returns 0, and earlier rows stay updated.
                        BaseServerDebug.yDebugStrTime("村内分组存在问题");
                        if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog("村内分组存在问题");
                        return 0;

                    }
                }
            }
            catch (Exception er)
            {
                BaseServerDebug.yDebugStrTime(er.Message);
                if (m_statPara.StatLog != null) m_statPara.StatLog.WriteLog(er.Message);
                return 0;
            }
            return 1;
        }
        #endregion
    }
}
