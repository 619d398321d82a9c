/*
 * Brings area statistics tables into agreement so that row totals, prefix totals and per-class
 * columns add up, moving values in whole steps of one unit at the last kept decimal. Each
 * BalanceBaseStatTblEx entry (SQLite, SQL Server, Oracle) first calls GetBalanceParm, which reads
 * an XML file into shared fields: the total column, a reference filter, group fields, a staging
 * name and leaf-to-upper column maps. It then balances totals per 12-character 座落单位代码 prefix with
 * BalanceByZLCode, spreads each prefix total over its rows with a BalanceEveryZL variant, zeroes
 * the class columns, rebalances each row with BalanceEveryRowToDlbm and writes the table back.
 * Every later step depends on the fields GetBalanceParm set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Data.SQLite;
using System.Data.Common;
using System.Xml;
using System.IO;
using System.Data;
using Bridador.BaseOper;
using Bridador.ServerDebugOper;

namespace Bridador.BaseStat
{
    /// <summary>
    /// 调平公共类
    /// </summary>
    public class CBalanceClassComm : CBalanceClass1
    {
        /// <summary>
        /// 清耕地,园地,林地,城镇村及工矿用地,交通运输用地,其他土地 米/亩
        /// </summary>
        private string m_strXzqzmj = "";
        /// <summary>
        /// 生成平差基础表的筛选过滤条件
        /// </summary>
        private string m_strBaseFilter = "";
        /// <summary>
        /// 分组字段
        /// </summary>
        private string m_strGroupFld = "";

        /// <summary>
        /// 需要执行补充的SQL语句
        /// <para> 需要将ROUNDPOINT替换为保留小数位数</para>
        /// </summary>
        private string m_strBalanceMidEx = "";

        /// <summary>
        /// 公式替换的全部字段名字典，按照分类编码权限分类
        /// </summary>
        private Dictionary<string, string> m_dic = new Dictionary<string, string>();

        /// <summary>
        /// 公式替换的全部字段名字典，有的分类编码权限分类的时候该字典中有，有的时候该字典中没有，按照分类编码权限分类以及中间分类
        /// </summary>
        Dictionary<string, string> m_dicMid = new Dictionary<string, string>();

        /// <summary>
        /// 公式替换的全部字段名字典，只有那些有中间层和上级分类字段的分类编码才有，按照分类编码权限分类以及上级分类
        /// </summary>
        Dictionary<string, string> m_dicUpper_Lowest = new Dictionary<string, string>();

        /// <summary>
        /// 配置文件名称
        /// </summary>
        string m_strBalanceXml = "";
        

        /// <summary>
        /// Config order of each leaf field, counted from 1, taken only from tables without a middle
        /// layer; SortDlbm uses it to order leaf columns whose reference areas are almost equal.
        /// GetBalanceParm never clears it, so a name keeps the index it got on its first appearance
        /// in any call on this instance.
        /// </summary>
        Dictionary<string, int> m_dicIndex = new Dictionary<string, int>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strBalanceXml">配置文件名称</param>
        public CBalanceClassComm(string strBalanceXml = "\\_secondfun_\\Balance.xml")
        {
            // Stored as given and later appended to StatPara.StrMainPath by GetBalanceParm, so a
            // relative name must begin with its own path separator, as the default does.
            m_strBalanceXml = strBalanceXml;           
        }

        /// <summary>
        /// 根据统计表确定需要进行调平
        /// </summary>
        /// <param name="strExTblName"></param>
        /// <param name="strXzqzmj"></param>
        /// <param name="strAreaUnit"></param>
        /// <param name="listAllUpperFldName"></param>
        /// <param name="listAllMidFldName"></param>
        /// <param name="listAllLowestFldName"></param>
        /// <param name="listAllUpper_LowestFldName"></param>
        /// <returns></returns>
        private bool GetBalanceParm(string strExTblName,ref string strXzqzmj,ref string strAreaUnit,ref List<string> listAllUpperFldName,ref List<string> listAllMidFldName,ref List<string> listAllLowestFldName,ref List<string> listAllUpper_LowestFldName)
        {
            // Resets the per-table state before anything can fail, so an early false return leaves
            // no filter, group fields or column maps from a previous table. m_strBalanceMidEx and
            // m_dicIndex are not reset here.
            m_strGroupFld = "";
            m_strBaseFilter = "";
            m_dic.Clear();
            m_dicMid.Clear();
            m_dicUpper_Lowest.Clear();
            if (string.IsNullOrEmpty(strExTblName))
            {
                return false;
            }
            // Without statistics parameters there is no main path, prefix or subject to work with,
            // so the call ends with false.
            StatPara statPara = StatPara;
            if (statPara == null)
            {
                return false;
            }

            // Drops everything up to and including the first StatPara.StrblPrefix, so what remains
            // is matched against the tTblExName values; for prefix P and a name xPrest the result
            // is rest.
            strExTblName = strExTblName.Substring(strExTblName.IndexOf(statPara.StrblPrefix) + statPara.StrblPrefix.Length);

            string strFile = statPara.StrMainPath + m_strBalanceXml;
            // A missing file is logged and ends the call with false, which makes every entry
            // method return false before touching the database.
            if (!File.Exists(strFile))
            {
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(string.Format("缺失调平配置文件：{0}", strFile));
                }
                return false;
            }
            XmlDocument xDoc = new XmlDocument();
            // Load throws on an unreadable or malformed file; neither this method nor the entry
            // methods catch around their GetBalanceParm call, so the exception reaches the entry
            // method's caller.
            xDoc.Load(strFile);
            XmlNodeList xTables = xDoc.SelectNodes("Root/table");
            if (xTables == null)
            {
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(string.Format("调平配置文件中缺失Root/table"));
                }
                return false;
            }
            XmlAttribute xAttr = null;
            string strTblExName = "";
            //2016年8月23日 根据是否有学科确定表对应的调平公式信息
            //如果配置了学科信息，这按照当前配置的学科信息来读取配置文件否则就按照没有配置学科信息来读取
            bool bFindSubjectTbl = false;
            // First pass only decides whether subject-specific rules exist: it stops at the first
            // node whose tTblExName is contained in the table name and whose tSubEns lists
            // StatPara.StrSubject. The second pass then uses either only those subject nodes or
            // only the subject-free ones, never both.
            foreach(XmlNode xNode in xTables)
            {
                // Matching is by substring, so a short tTblExName can match several table names
                // and several nodes can match one table.
                xAttr = xNode.Attributes["tTblExName"];
                if(xAttr != null)
                {
                    strTblExName = xAttr.Value;
                    if(strExTblName.Contains(strTblExName))
                    {
                        xAttr = xNode.Attributes["tSubEns"];
                        if(xAttr != null)
                        {
                            string strSubEns = xAttr.Value;
                            if(!string.IsNullOrEmpty(strSubEns))
                            {
                                // tSubEns is a '|'-separated list matched as whole items, so for
                                // tSubEns A|BC the subject BC matches but B does not.
                                if(strSubEns.Split('|').Contains(statPara.StrSubject))
                                {
                                    bFindSubjectTbl = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            XmlNodeList xNodeList = null;
            XmlNode xSubNode = null;
            xAttr = null;
            strTblExName = "";
            string strFldName = "";
            int iFldIndex = 1;
            // Second pass: the loop does not stop at a match, so when several nodes pass the
            // filters, scalar settings come from the last one while field lists, dictionaries and
            // group fields accumulate.
            foreach(XmlNode xNode in xTables)
            {
                xAttr = xNode.Attributes["tTblExName"];
                if(xAttr != null)
                {
                    strTblExName = xAttr.Value;
                    if (strExTblName.Contains(strTblExName))
                    {
                        //如果配置了学科调平，当前表的配置信息就必须也有学科项
                        if (bFindSubjectTbl)
                        {
                            // With subject rules present, nodes lacking tSubEns, with an empty
                            // value, or not listing the current subject are skipped.
                            xAttr = xNode.Attributes["tSubEns"];
                            if (xAttr == null)
                            {
                                continue;
                            }
                            string strSubEns = xAttr.Value;
                            if (string.IsNullOrEmpty(strSubEns))
                            {
                                continue;
                            }
                            if (!strSubEns.Split('|').Contains(statPara.StrSubject))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            //如果没有配置学科调平，当前表的配置信息就必须也有没有学科项或者学科项为空
                            xAttr = xNode.Attributes["tSubEns"];
                            // Without subject rules only nodes that have no tSubEns or an empty
                            // one are used.
                            if (xAttr != null)
                            {
                                if (!string.IsNullOrEmpty(xAttr.Value))
                                {
                                    continue;
                                }
                            }
                        }

                        // A node only supplies settings when tXzqzmj names a non-empty column; the
                        // value is copied out before the emptiness test.
                        xAttr = xNode.Attributes["tXzqzmj"];
                        if (xAttr != null)
                        {
                            strXzqzmj = xAttr.Value;
                            if (!string.IsNullOrEmpty(strXzqzmj))
                            {
                                // Unit text compared later with AreaUnit names in
                                // BalanceBaseStatTblExSqlite; the SQL Server and Oracle entries do
                                // not look at it.
                                xAttr = xNode.Attributes["tUnit"];
                                if (xAttr != null)
                                {
                                    strAreaUnit = xAttr.Value;
                                }

                                // Base name for the supplementary SQL file and the staging table;
                                // the entry methods append a unit suffix to it.
                                xAttr = xNode.Attributes["tBalanceEx"];
                                if (xAttr != null)
                                {
                                    m_strBalanceMidEx = xAttr.Value;
                                }
                                // Extra WHERE condition ANDed into both reference-table queries;
                                // it is inserted as raw SQL text.
                                xAttr = xNode.Attributes["tBaseFilter"];
                                if (xAttr != null)
                                {
                                    m_strBaseFilter = xAttr.Value;
                                }

                                // tFlag 1 selects the three-level layout
                                // UpperFld/MidFld/LowestFld; any other value or a missing flag
                                // selects UpperFld/LowestFld.
                                xAttr = xNode.Attributes["tFlag"];
                                string strFlag = "";
                                if (xAttr != null)
                                {
                                    strFlag = xAttr.Value;
                                }
                                // Each UpperFld names one upper column; its leaves, directly or
                                // through MidFld nodes, map to that name in m_dic.
                                xNodeList = xNode.SelectNodes("UpperFld");
                                if (xNodeList != null)
                                {
                                    foreach (XmlNode xUpper in xNodeList)
                                    {
                                        xAttr = xUpper.Attributes["tFldName"];
                                        if (xAttr != null)
                                        {
                                            strFldName = xAttr.Value;
                                            // Upper names are de-duplicated and empty names
                                            // dropped; the entry methods zero these columns and
                                            // the row methods later add leaf values into them.
                                            if (!listAllUpperFldName.Contains(strFldName))
                                            {
                                                if (!string.IsNullOrEmpty(strFldName))
                                                {
                                                    listAllUpperFldName.Add(strFldName);
                                                }
                                            }

                                            if (strFlag == "1")//存在中间层次
                                            {
                                                string strUpper = "";
                                                if (xAttr != null)
                                                {
                                                    // tUpper 1 on an UpperFld marks its leaves as
                                                    // belonging to listAllUpper_LowestFldName instead of
                                                    // the ordinary leaf list, so they are zeroed but not
                                                    // balanced row by row.
                                                    xAttr = xUpper.Attributes["tUpper"];
                                                    if (xAttr != null)
                                                    {
                                                        strUpper = xAttr.Value;
                                                    }
                                                }
                                                // Each MidFld contributes its name to the middle
                                                // list and maps each of its leaves both to the upper
                                                // field in m_dic and to itself in m_dicMid.
                                                foreach (XmlNode xMidm in xUpper.SelectNodes("MidFld"))
                                                {
                                                    xAttr = xMidm.Attributes["tFldName"];
                                                    if (xAttr != null)
                                                    {
                                                        string strMidFld = xAttr.Value;
                                                        if (!listAllMidFldName.Contains(strMidFld))
                                                        {
                                                            if (!string.IsNullOrEmpty(strMidFld))
                                                            {
                                                                listAllMidFldName.Add(strMidFld);
                                                            }
                                                        }

                                                        // Leaves are read only under MidFld in this layout;
                                                        // LowestFld nodes placed directly under the UpperFld
                                                        // are not read here.
                                                        XmlNodeList xLowestList = xMidm.SelectNodes("LowestFld");
                                                        if (xLowestList != null)
                                                        {
                                                            foreach (XmlNode xFldLowest in xLowestList)
                                                            {
                                                                xAttr = xFldLowest.Attributes["tFldName"];
                                                                if (xAttr != null)
                                                                {
                                                                    string strFldLowest = xAttr.Value;
                                                                    if (!string.IsNullOrEmpty(strFldLowest))
                                                                    {
                                                                        // First mapping wins: a leaf listed under two upper
                                                                        // or middle fields keeps the one met first.
                                                                        if (!m_dic.ContainsKey(strFldLowest))
                                                                        {
                                                                            m_dic.Add(strFldLowest, strFldName);
                                                                        }
                                                                        if (!m_dicMid.ContainsKey(strFldLowest))
                                                                        {
                                                                            if (!string.IsNullOrEmpty(strMidFld))
                                                                            {
                                                                                m_dicMid.Add(strFldLowest, strMidFld);
                                                                            }
                                                                        }
                                                                    }
                                                                    if (!listAllLowestFldName.Contains(strFldLowest))
                                                                    {
                                                                        if (!string.IsNullOrEmpty(strFldLowest))
                                                                        {
                                                                            // Each leaf under a tUpper 1 field goes to the
                                                                            // upper-level list, every other leaf to the ordinary
                                                                            // list; duplicates and empty names are left out of
                                                                            // the ordinary list.
                                                                            if (strUpper != "1")
                                                                            {
                                                                                listAllLowestFldName.Add(strFldLowest);
                                                                            }
                                                                        }

                                                                    }
                                                                    if (!listAllUpper_LowestFldName.Contains(strFldLowest))
                                                                    {
                                                                        if (strUpper == "1")
                                                                        {
                                                                            listAllUpper_LowestFldName.Add(strFldLowest);
                                                                        }

                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // After each UpperFld, every upper-level leaf is
                                                // paired with any ordinary leaf whose name matches
                                                // after dropping a fixed prefix: four characters
                                                // from the upper-level name and five from the
                                                // ordinary one. m_dicUpper_Lowest maps the ordinary
                                                // leaf to the upper-level leaf, first pair wins.
                                                string strUpFldName = "";
                                                string strLowFldName = "";
                                                foreach(string s in listAllUpper_LowestFldName)
                                                {
                                                    // Names must be at least 4 (upper-level) and 5
                                                    // (ordinary) characters long for Substring; for
                                                    // example ABCDxyz and ABCDExyz both reduce to xyz
                                                    // and are paired.
                                                    strUpFldName = s.Substring(4);
                                                    foreach(string s1 in listAllLowestFldName)
                                                    {
                                                        strLowFldName = s1.Substring(5);
                                                        if(strUpFldName == strLowFldName)
                                                        {
                                                            if(!m_dicUpper_Lowest.ContainsKey(s1))
                                                            {
                                                                m_dicUpper_Lowest.Add(s1, s);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else//没有中间层次
                                            {
                                                // Two-level layout: leaves hang directly under the
                                                // UpperFld, map to it in m_dic and all go to the
                                                // ordinary leaf list that is balanced row by row.
                                                XmlNodeList xLowestList = xUpper.SelectNodes("LowestFld");
                                                if (xLowestList != null)
                                                {
                                                    foreach (XmlNode xFldLowest in xLowestList)
                                                    {
                                                        xAttr = xFldLowest.Attributes["tFldName"];
                                                        // Empty leaf names are skipped for the dictionaries
                                                        // and the list alike.
                                                        if (xAttr != null)
                                                        {
                                                            string strFldLowest = xAttr.Value;
                                                            if (!string.IsNullOrEmpty(strFldLowest))
                                                            {
                                                                if (!m_dic.ContainsKey(strFldLowest))
                                                                {
                                                                    m_dic.Add(strFldLowest, strFldName);
                                                                }
                                                                // The index grows by one for each leaf seen for the
                                                                // first time, so config order is kept; the counter
                                                                // restarts at 1 per call but keys already stored
                                                                // keep their index.
                                                                if (!m_dicIndex.ContainsKey(strFldLowest))
                                                                {
                                                                    m_dicIndex.Add(strFldLowest, iFldIndex);
                                                                    iFldIndex++;
                                                                }
                                                            }
                                                            if (!listAllLowestFldName.Contains(strFldLowest))
                                                            {
                                                                if (!string.IsNullOrEmpty(strFldLowest))
                                                                {
                                                                    listAllLowestFldName.Add(strFldLowest);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                                //分组字段定义
                                xNodeList = null;
                                // GroupFld names are joined with commas and the trailing comma is
                                // cut, so A and B give A,B. The list is used as an ORDER BY
                                // clause, as selected columns and for matching rows in
                                // UpdaeDataRow; when it is empty, callers fall back to
                                // 座落单位代码,权属单位代码.
                                xSubNode = xNode.SelectSingleNode("GroupFlds");
                                if (xSubNode != null)
                                {
                                    xNodeList = xSubNode.SelectNodes("GroupFld");

                                    if (xNodeList != null)
                                    {
                                        foreach (XmlNode xGroupNode in xNodeList)
                                        {
                                            xAttr = xGroupNode.Attributes["tFldName"];
                                            if (xAttr != null)
                                            {
                                                string strGroupFldName = xAttr.Value;
                                                if (!string.IsNullOrEmpty(strGroupFldName))
                                                {
                                                    m_strGroupFld += strGroupFldName + ",";
                                                }
                                            }
                                        }
                                        if (m_strGroupFld.Length > 0)
                                        {
                                            // Cutting only when non-empty keeps an empty group
                                            // list as an empty string, which the callers test with
                                            // IsNullOrWhiteSpace.
                                            m_strGroupFld = m_strGroupFld.Substring(0, m_strGroupFld.Length - 1);
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Returns true even when no node matched; the lists then stay empty and m_strXzqzmj
            // keeps whatever value it had.
            return true;
        }

        /// <summary>
        /// 基础统计表调平
        /// </summary>
        /// <param name="strSourTbl">参考表</param>
        /// <param name="strDesTbl">需要被调的表</param>
        /// <param name="aeUnit">面积单位</param>
        /// <param name="ipointPM">保留小数位数</param>
        /// <param name="ipoint">保留小数位数</param>
        /// <param name="strXzqdm">当前的行政区代码</param>
        /// <returns>权值</returns>
        public override bool BalanceBaseStatTblExSqlite(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipointPM, int ipoint, 
            string strXzqdm)
        {
            // All three names are required; an empty one ends the call before the config is read.
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl)
                || string.IsNullOrEmpty(strXzqdm))
            {
                return false;
            }
            // strXzqdm is placed inside quoted LIKE patterns, so single quotes are doubled; the
            // table names and the base filter are inserted as they are.
            strXzqdm = strXzqdm.Replace("'", "''");
            string strRefUnit = "";
            //清耕地面积
            List<string> listLowestFld = new List<string>();
            //坡耕地面积 旱地 水浇地 坡耕地 10
            List<string> listUpperFld = new List<string>();

            List<string> listUpper = new List<string>();
            List<string> listUpper_Lowest = new List<string>();
            // GetBalanceParm writes the total column into m_strXzqzmj and fills the lists in this
            // order: upper fields, middle fields (into listUpper), leaves balanced per row, and
            // upper-level leaves that are only zeroed.
            if (!GetBalanceParm(strDesTbl, ref m_strXzqzmj, ref strRefUnit, ref listUpperFld, ref listUpper, ref listLowestFld, ref listUpper_Lowest))
            {
                return false;
            }
            //判定需要调平到的面积单位是否是想要调平的单位,如果单位一样才进行面积的调平
            if (!string.IsNullOrWhiteSpace(strRefUnit))
            {
                // When the config gives a unit, the requested AreaUnit name must appear in that
                // text, otherwise the table is left untouched and false is returned; no unit text
                // means any unit is accepted.
                if (!strRefUnit.Contains(aeUnit.ToString()))
                {
                    return false;
                }
            }
            // Appends _P, _M or _G to the staging name from the config, e.g. X becomes X_M for
            // AREA_UNITMU; other units leave it unchanged. The suffixed name selects both the
            // supplementary SQL file and the staging table below.
            if(aeUnit == AreaUnit.AREA_UNITM2)
            {
                m_strBalanceMidEx += "_P";
            }
            else if(aeUnit == AreaUnit.AREA_UNITMU)
            {
                m_strBalanceMidEx += "_M";
            }
            else if(aeUnit == AreaUnit.AREA_UNIT_G)
            {
                m_strBalanceMidEx += "_G";
            }
            //需要使用的sql语句
            string strTemp = "";
            string strSql = "";
            //临时变量
            List<string> listZlcode = new List<string>();
            List<double> listArea = new List<double>();
            // Scratch table for the existence check, released as soon as the check is done.
            DataTable dtTemp = new DataTable();
            //判定参考表当前数据还有几条记录
            try
            {
                // Checks that the reference query runs for this area code and filter; any SQL
                // error here is logged and returns false before anything is changed.
                if(string.IsNullOrEmpty(m_strBaseFilter))
                {
                    strSql = string.Format("select count(*) as tt from {0} where 座落单位代码 like '{1}%'", strSourTbl, strXzqdm);
                }
                else
                {
                    strSql = string.Format("select count(*) as tt from {0} where 座落单位代码 like '{1}%' and {2}", strSourTbl, strXzqdm,m_strBaseFilter);
                }
                // All queries use DbConnectionDes, so the reference table must live in the same
                // SQLite database as the target table.
                SQLiteDataAdapter adp = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                adp.Fill(dtTemp);
                adp.Dispose();
                if(dtTemp.Rows.Count <= 0)
                {
                    if (m_statPara.StatLog != null)
                    {
                        m_statPara.StatLog.WriteLog(
                            string.Format("表格{0}中缺失座落单位代码为{1}的记录", strSourTbl, strXzqdm));
                    }
                    return false;
                }
                dtTemp.Clear();
                dtTemp.Dispose();
                dtTemp = null;
            }
            catch(Exception exa)
            {
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(exa.Message);
                }
                return false;
            }
            try
            {
                // Reference total: the sum of 土地总面积 over reference rows whose 座落单位代码 starts with
                // strXzqdm, narrowed by the base filter when one is set.
                DataTable DtSour = new DataTable();               
                if(string.IsNullOrEmpty(m_strBaseFilter))
                {
                    strTemp = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'", strSourTbl, strXzqdm);
                }
                else
                {
                    strTemp = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' and {2}", strSourTbl, strXzqdm,m_strBaseFilter);
                }
                //参考表当前查询区域的土地总面积
                SQLiteDataAdapter adp_Ref = new SQLiteDataAdapter(strTemp, m_statPara.DbConnectionDes as SQLiteConnection);
                adp_Ref.Fill(DtSour);
                adp_Ref.Dispose();

                //表格的内容包括：座落单位代码和土地总面积               
                DataTable DtDes = new DataTable();
                // Columns are declared before Fill so the code is text and the total is double;
                // BalanceByZLCode reads them by position 0 and 1.
                DtDes.Columns.Add("座落单位代码", typeof(String));
                DtDes.Columns.Add("土地总面积", typeof(Double));
                // Target totals per 12-character prefix of 座落单位代码, summing the configured total
                // column, largest first; BalanceByZLCode relies on this descending order when it
                // gives remainder steps to the first rows.
                strTemp = string.Format("select substr(座落单位代码,1,12) as 座落单位代码 ,sum({0}) AS 土地总面积 "
                    + " from {1} where 座落单位代码 like '{2}%' group by substr(座落单位代码,1,12) order by 土地总面积 desc",
                    m_strXzqzmj, strDesTbl, strXzqdm);
                 //需要被调平的列表
                 SQLiteDataAdapter adp_Res = new SQLiteDataAdapter(strTemp, m_statPara.DbConnectionDes as SQLiteConnection);
                 adp_Res.Fill(DtDes);
                 adp_Res.Dispose();
                // Step one makes the prefix totals add up to the reference total and returns them
                // in listZlcode and listArea, index-aligned; step two needs these adjusted values,
                // so the two steps cannot be swapped.
                BaseServerDebug.yDebugStrTime("用总面积平各个座落");
                //首先用总面积平各个座落
                if (BalanceByZLCode(DtSour, DtDes, aeUnit, ipoint,ref listZlcode,ref listArea) == 0)
                {
                    return false;
                }
                // Step two spreads each prefix's gap over the rows under that prefix and writes
                // the changed totals back to strDesTbl.
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积开始");
                //再用各个座落的总面积平差每一个座落各行的土地总面积
                if (BalanceEveryZL(strDesTbl, aeUnit, ipoint, ref listZlcode, ref listArea) == 0)
                {
                    return false;
                }
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积结束");
                DtSour.Clear();
                DtSour.Dispose();
                DtSour = null;
                DtDes.Clear();
                DtDes.Dispose();
                DtDes = null;
            }
            catch(Exception exa)
            {
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(exa.Message);
                }
                return false;
            }
            
            string strSet = "";
            string strUpdate = "";
            long lTmp = 0;
            // Builds one UPDATE that sets every leaf, upper and upper-level leaf column to 0, e.g.
            // " Set A=0.00,B=0.00" once the last comma is cut; the class columns are then rebuilt
            // from the total column row by row.
            lTmp = listLowestFld.Count;
            strSet = string.Format(" Set ");
            for ( int i = 0; i < lTmp;i++ )
            {
                strUpdate = listLowestFld[i];
                strUpdate += "=0.00,";
                strSet += strUpdate;
            }
            if (listUpperFld != null)
            {
                if (listUpperFld.Count > 0)
                {
                    for (int j = 0; j < listUpperFld.Count; j++)
                    {
                        strUpdate = listUpperFld[j];
                        strUpdate += "=0.00,";
                        strSet += strUpdate;
                    }
                }
            }
            if (listUpper_Lowest != null)
            {
                if (listUpper_Lowest.Count > 0)
                {
                    for (int j = 0; j < listUpper_Lowest.Count; j++)
                    {
                        strUpdate = listUpper_Lowest[j];
                        strUpdate += "=0.00,";
                        strSet += strUpdate;
                    }
                }
            }
            // Cuts the trailing comma of the last assignment.
            strSet = strSet.Substring(0, strSet.Length - 1);

            try
            {
                strSql = "";               
                strSql = string.Format("update {0}{1}", strDesTbl, strSet);
                // The UPDATE runs only when there is at least one leaf column; with no leaves the
                // trimmed text would not form a SET clause.
                if (lTmp > 0)
                {
                    CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
                }

                //2015年5月21日 横向调平时不需要使用payfile文件夹下执行公式表中的SQL语句

                int iLimit = 30000;
                // Rows are processed in pages of iLimit rows selected by ZJ range, which assumes
                // ZJ numbers the rows from 1 up to the row count.
                int ipage = 0;
				int iEnd = 0;
                //统计表项目记录总数
                int iTotal = 0;
                //查询设定行数的数据
                DataTable dt = new DataTable();
                strSql = "";

                // The row count of the target drives the paging.
                strSql = string.Format("select count(*) as tt from {0}", strDesTbl);
                SQLiteDataAdapter adp_Ref = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                adp_Ref.Fill(dt);
                if(dt != null && dt.Rows.Count > 0)
                {
                    // A failed parse leaves iTotal at 0, which gives zero pages and leaves
                    // strDesTbl with its class columns zeroed.
                    int.TryParse(dt.Rows[0]["tt"].ToString(), out iTotal);
                }
                adp_Ref.Dispose();
                dt.Clear();
                dt.Dispose();
                dt = null;

                // Writer that InsertTableData uses below to put each balanced page into the table
                // named by m_strBalanceMidEx.
                InsertSqlite site = new InsertSqlite(m_statPara.DbConnectionDes as SQLiteConnection);
                InsertDataTableSQLite idt = new InsertDataTableSQLite(site);

                //2015年5月27日 横向调平时执行的SQL语句文件没有放到payfile文件夹下，而是放在_secondfun_文件夹下
                strSql = CommApi.ReadStatSql(m_statPara.StrMainPath, m_statPara.StrSubject, m_strBalanceMidEx,
                                                                                     m_statPara.StatDbType,"_secondfun_");
                //补充需要执行的SQL语句
                if (!string.IsNullOrWhiteSpace(strSql))
                {
                    // The supplementary SQL is looked up by the suffixed staging name in the
                    // _secondfun_ folder; its ROUNDPOINT placeholder becomes the decimal count,
                    // e.g. 2 for ipoint 2. It runs after the class columns were zeroed and before
                    // any page is read.
                    strSql = strSql.Replace("ROUNDPOINT", ipoint.ToString());
                    CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
                }

                //循环次数
                int ilen = 0;

                //余数
                int iLoop = 0;

                //取余数
                iLoop = iTotal % iLimit;
                //确定循环次数
                ilen = iTotal / iLimit;
                // Page count rounds up: 65000 rows give remainder 5000 and two full pages, so ilen
                // becomes 3: 1–30000, 30001–60000 and 60001–65000.
                if(iLoop > 0)
                {
                    ilen++;
                }
                for (int i = 0; i < ilen;i++ )
                {
                    // Only the last page is shortened, to end at the remainder; an exact multiple
                    // such as 60000 rows gives two full pages and no short one.
                    if(i == (ilen - 1) && iLoop > 0)
                    {
                        ipage = iLimit * i + 1;
                        iEnd = iLimit * i + iLoop ;
                    }
                    else
                    {
                        ipage = iLimit * i + 1;
                        iEnd = iLimit * (i + 1);
                    }
                    BaseServerDebug.yDebugStrTime(string.Format("横向调平：{0}~{1}行", ipage, iEnd));
                    //需要调平的数据
                    strSql = "";
                    // Each page reads rows with ZJ from ipage to iEnd inclusive.
                    strSql = string.Format("select * from {0} where ZJ>={1} and ZJ<={2} ",strDesTbl,ipage,iEnd);
                    // The reference page is read from a sibling table: _GQ or _MU followed by
                    // ipoint is replaced by _PM followed by ipointPM anywhere in the SQL text. Its
                    // class values decide which columns take each row's adjustment.
                    strSql = strSql.Replace(string.Format("_GQ{0}",ipoint), string.Format("_PM{0}",ipointPM));
                    strSql = strSql.Replace(string.Format("_MU{0}",ipoint), string.Format("_PM{0}", ipointPM));

                    DataTable dtSour = new DataTable();
                    //将当前数据放入临时初目表中
                    adp_Ref = new SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLiteConnection);
                    adp_Ref.Fill(dtSour);
                    adp_Ref.Dispose();

                    //需要调平的数据
                    strSql = "";
                    // The page to balance, read with the same ZJ range, so BalanceEveryRowToDlbm
                    // can pair its rows by position with the reference page.
                    strSql = string.Format("select * from {0} where ZJ>={1} and ZJ<={2} ", strDesTbl, ipage, iEnd);
                    DataTable dtDes = new DataTable();
                    SQLiteDataAdapter adp = new SQLiteDataAdapter(new SQLiteCommand(strSql, m_statPara.DbConnectionDes as SQLiteConnection));
                    adp.Fill(dtDes);
                    adp.Dispose();
                    //横向各行调平
                    if (aeUnit != AreaUnit.AREA_UNITM2)
                    {
                        // AREA_UNITM2 pages skip row balancing and are passed on as read; for
                        // other units the first row that cannot be balanced stops the whole run
                        // with false.
                        if (!BalanceEveryRowToDlbm(strDesTbl, dtSour, dtDes, listLowestFld, ipoint))
                        {
                            return false;
                        }
                    }
                    // The page goes to the staging table, not to strDesTbl, so strDesTbl keeps its
                    // zeroed rows until the final copy.
                    idt.InsertTableData(dtDes, m_strBalanceMidEx);

                    dtSour.Clear();
                    dtSour.Dispose();
                    dtSour = null;
                    dtDes.Clear();
                    dtDes.Dispose();
                    dtDes = null;
                }

                // Finally replaces strDesTbl's rows with the staging table's, ordered by the group
                // fields or by 座落单位代码,权属单位代码; both statements go through one ExecuteSQL call.
                if (string.IsNullOrWhiteSpace(m_strGroupFld))
                {
                    strSql = string.Format("delete  from {0};insert into {0} select * from {1} order by 座落单位代码,权属单位代码",
                        strDesTbl, m_strBalanceMidEx);
                }
                else
                {
                    strSql = string.Format("delete  from {0};insert into {0} select * from {1} order by {2}", strDesTbl , m_strBalanceMidEx,m_strGroupFld);
                }                
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
            }
            catch(Exception exa)
            {
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(exa.Message);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 根据座落的土地总面积来确定需要调平的权因子
        /// </summary>
        /// <param name="DtSour">参照表</param>
        /// <param name="DtDes">被调平的表</param>
        /// <param name="aeUnit">面积单位</param>
        /// <param name="shPointLen">精确位数</param>
        /// <param name="listZldwdm">座落单位代码</param>
        /// <param name="listAarea">面积大小</param>
        /// <returns></returns>
        public short BalanceByZLCode(DataTable DtSour, DataTable DtDes, AreaUnit aeUnit, int shPointLen, ref List<string> listZldwdm, ref List<double> listAarea)
        {
            double dArea = 0;//需要被调平的面积
            double dAreaSum = 0;//行总合
            double dAreaRef = 0;//参考面积
            //调平量
            double dDiff = 0;
            //衡量一个地类图斑面积大小的面积下限
            double dTagAreaLimit = Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            //调平量标志
            double dScLimit = Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);
            //调平方向，小数点保留shPointLen位为1
            double dBalanceSc = 0;
            // Step and tolerance follow the precision: for shPointLen 2, dTagAreaLimit is 0.01 and
            // dScLimit 0.001, so a gap below 0.001 counts as balanced and larger gaps are moved in
            // 0.01 steps.
            try
            {
                // Only the first cell of the reference table is read; with no reference row
                // dAreaRef stays 0.
                if (DtSour.Rows.Count > 0)
                {
                    //将土地总面积换算为当前面积单位
                    dAreaRef = Convert.ToDouble(DtSour.Rows[0][0]);
                    // The reference total is converted to the target unit: AREA_UNITMU multiplies
                    // by 3/2000, so 2000 becomes 3; AREA_UNIT_G divides by 10000; other units keep
                    // the value.
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dAreaRef = (dAreaRef * 3) / 2000;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNIT_G)
                    {
                        dAreaRef = dAreaRef / 10000;
                    }
                    // The converted total is passed through CommApi.xcKeepPoint with the working
                    // precision before it is compared.
                    CommApi.xcKeepPoint(ref dAreaRef, (short)shPointLen);
                }
                dAreaSum = 0;
                //图斑的数量
                long lCodeCount = DtDes.Rows.Count;
                // Counts rows larger than the tolerance; only these receive steps, so prefixes at
                // or below the tolerance keep their totals.
                long lLargeCnt = 0;//土地总面积在指定大小之上的数量，如果存在，那么这里记录下来，稍后将那些超出上限的数只有
                for (int i = 0; i < lCodeCount; i++)
                {
                    // The lists are appended to, not cleared, so callers pass fresh lists; entries
                    // keep DtDes's order, which is descending by total.
                    listZldwdm.Add(DtDes.Rows[i][0].ToString ());
                    listAarea.Add(Convert.ToDouble(DtDes.Rows[i][1]));
                    dArea = Convert.ToDouble(DtDes.Rows[i][1]);
                    if (dArea > dScLimit)
                    {
                        lLargeCnt++;
                    }
                    dAreaSum += dArea;
                }
                // The target sum goes through the same precision step, so both sides of the gap
                // are handled alike.
                CommApi.xcKeepPoint(ref dAreaSum, (short)shPointLen);
                // Gap is reference minus target sum; positive means the prefixes must grow,
                // negative that they must shrink.
                dDiff = dAreaRef - dAreaSum;//被调查小与参照表的面积就是需要调平的差值
                CommApi.xcKeepPoint(ref dDiff, (short)shPointLen);
                if(dDiff >= 0)
                {
                    dBalanceSc = dTagAreaLimit;
                }
                else
                {
                    dBalanceSc = 0 - dTagAreaLimit;
                }
                // A gap under the tolerance returns success with the lists holding the unchanged
                // prefix totals.
                if (Math.Abs(dDiff) < dScLimit)//允许误差内
                {
                    return 1;
                }
                // Spreads the gap as whole steps: lSc steps in all, lSc1 for each large row and
                // one extra for the first lSc2 rows. For a gap of 0.07 at 2 decimals over 3 large
                // rows, lSc is 7, lSc1 2 and lSc2 1, giving +0.03, +0.02 and +0.02.
                if (lLargeCnt > 0)
                {
                    // 平均
                    long lSc = (long)(Math.Round(Math.Abs(dDiff) / dTagAreaLimit));//这里采用四舍五入的方式，
                    long lSc1 = lSc / lLargeCnt;
                    long lSc2 = lSc % lLargeCnt;
                    for (int i = 0; i < lCodeCount; i++)
                    {
                        dArea = listAarea[i];
                        if (dArea > dScLimit)
                        {
                            // The extra step is chosen by row index, not by rank among large rows;
                            // because DtDes is sorted descending, the large rows come first and
                            // the biggest ones get the extra step.
                            if (i < lSc2)
                            {
                                dArea += (lSc1 + 1) * dBalanceSc;
                                // Replaces the list entry at i with the adjusted total; DtDes
                                // itself is not changed.
                                listAarea.RemoveAt(i);
                                listAarea.Insert(i, dArea);
                                dDiff -= (lSc1 + 1) * dBalanceSc;
                                if (Math.Abs(dDiff) < dScLimit)
                                {
                                    // Stops as soon as the gap is within tolerance, leaving later
                                    // rows unchanged.
                                    break;
                                }
                            }
                            else
                            {
                                dArea += lSc1 * dBalanceSc;
                                listAarea.RemoveAt(i);
                                listAarea.Insert(i, dArea);
                                dDiff -= (lSc1 * dBalanceSc);
                                if (Math.Abs(dDiff) < dScLimit)
                                {
                                    break;
                                }
                            }

                        }
                    }
                }
                // With no large rows, or steps left over after rounding, the gap remains; the
                // method logs it and returns 0, which makes the entry method return false.
                if (Math.Abs(dDiff) > dScLimit)
                {
                    BaseServerDebug.yDebugStrTime("控制面积调平到村存在问题");
                    if (m_statPara.StatLog != null)
                    {
                        m_statPara.StatLog.WriteLog("控制面积调平到村存在问题");
                    }
                    return 0;
                }
            }
            catch(SystemException ex)
            {
                BaseServerDebug.yDebugStrTime(ex.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(ex.Message);
                }
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 每一个座落各行的土地总面积调平
        /// </summary>
        /// <param name="strTableName">需要调平的表</param>
        /// <param name="aeUnit">面积单位类型</param>
        /// <param name="shPointLen">面积精度参数</param>
        /// <param name="listZlCode">座落编码列表</param>
        /// <param name="ListArea">面积</param>
        /// <returns></returns>
        public override short BalanceEveryZL(string strTableName, AreaUnit aeUnit, int shPointLen,ref List<string> listZlCode , ref List<double> ListArea)
        {
            // Returns 1 for success and 0 for failure, like BalanceByZLCode; listZlCode and
            // ListArea must be the aligned lists that method produced.
            if (string.IsNullOrEmpty(strTableName))
            {
                return 0;
            }
            long lCodeLen = 0;
            string strSql = "";
            double dArea = 0;//参照表土地总面积
            double dAreaSum = 0;//被调表中分组土地面积
            double dAreaRef = 0;//参考表中总面积
            double dAreaLimit = 0;//允许的误差
            //调平量级
            double dDiff = 0;
            //衡量一个地类图斑面积大小的面积下限
            double dTagAreaLimit = 0;
            //调平方向，小数点保留shPointLen位为1
            double dBalanceSc = 0;
            //确定那些不需要调
            dTagAreaLimit = Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            // Same step and tolerance as BalanceByZLCode, e.g. 0.01 and 0.001 for two decimals.
            dAreaLimit = Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen+1);

            try
            {
                // Prefixes are handled one at a time in the order BalanceByZLCode returned them,
                // largest total first.
                lCodeLen = listZlCode.Count;
                long lRowsCount = 0;
                for (int i = 0; i < lCodeLen; i++)
                {
                    lRowsCount = 0;
                    //需要调平的数据
                    DataTable DtDesByZLDW = new DataTable();//按座落单位分组
                    strSql = listZlCode[i];
                    dAreaRef = ListArea[i];
                    // LIKE prefix% gathers every row under the 12-character prefix; the configured
                    // total column is summed here in C# and compared with the balanced prefix
                    // total from ListArea.
                    strSql = string.Format("select 座落单位代码,{0} as 土地总面积  from {1} where 座落单位代码 like '{2}%' order by 土地总面积 desc", m_strXzqzmj, strTableName, strSql);
                    DtDesByZLDW = CommApi.GetDataTable(m_statPara.DbConnectionDes,strSql);
                    dAreaSum = 0;
                    long lDesByZLDWRowsCount = DtDesByZLDW.Rows.Count;
                    for (int j = 0; j < lDesByZLDWRowsCount; j++)
                    {
                        dArea = Convert.ToDouble(DtDesByZLDW.Rows[j][1]);
                        dAreaSum += dArea;
                    }
                    dDiff = dAreaRef - dAreaSum;
                    // The gap's sign sets the step direction: a prefix whose rows sum above its
                    // target is reduced in negative steps.
                    CommApi.xcKeepPoint(ref dDiff, (short)shPointLen);
                    if(dDiff >= 0)
                    {
                        dBalanceSc = dTagAreaLimit;
                    }
                    else
                    {
                        dBalanceSc = 0 - dTagAreaLimit;
                    }

                    //调平量要小于十分之一平方米
                    if (!(Math.Abs(dDiff) < dAreaLimit))
                    {
                        // Rows to adjust are those with a positive total, largest first; each
                        // query selects ZJ plus either the two code columns or the group fields,
                        // so the changed rows can be written back.
                        DataTable DtTa = null;
                        SQLiteDataAdapter adp = null;
                        
                        if (DtTa == null || DtTa.Rows.Count < 1)
                        {
                            if (string.IsNullOrWhiteSpace(m_strGroupFld))
                            {
                                strSql = string.Format("select ZJ,座落单位代码,权属单位代码,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and {0} >0 order by 土地总面积 desc", m_strXzqzmj, strTableName, listZlCode[i]);
                            }
                            else
                            {
                                strSql = string.Format("select ZJ,{3},{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and {0} >0 order by 土地总面积 desc", m_strXzqzmj, strTableName, listZlCode[i],m_strGroupFld);
                            }
                            DtTa = null;
                            GetDataTable(m_statPara.DbConnectionDes as SQLiteConnection, strSql, ref DtTa, out adp);
                        }                        
                        // If no row has a positive total, the same query without the >0 condition
                        // is tried, so an all-zero prefix can still absorb its gap.
                        if (DtTa == null || DtTa.Rows.Count < 1)
                        {
                            if (string.IsNullOrWhiteSpace(m_strGroupFld))
                            {
                                strSql = string.Format("select ZJ,座落单位代码,权属单位代码,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  order by 土地总面积 desc", m_strXzqzmj, strTableName, listZlCode[i]);
                            }
                            else
                            {
                                strSql = string.Format("select ZJ,{3},{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  order by 土地总面积 desc", m_strXzqzmj, strTableName, listZlCode[i],m_strGroupFld);
                            }
                            DtTa = null;
                            GetDataTable(m_statPara.DbConnectionDes as SQLiteConnection, strSql, ref DtTa, out adp);
                        }
                        if (DtTa != null)
                        {
                            // lRowsCount stays 0 when both queries returned nothing, which skips
                            // the split and fails the tolerance check below.
                            lRowsCount = DtTa.Rows.Count;
                        }
                        
                        // Same whole-step split as in BalanceByZLCode, over all fetched rows: a
                        // gap of −0.05 at 2 decimals over 2 rows gives −0.03 to the first and
                        // −0.02 to the second. 土地总面积 here is the alias of the configured total
                        // column.
                        if (lRowsCount > 0)
                        {
                            // 平均
                            long lSc = (long)(Math.Round(Math.Abs(dDiff) / dTagAreaLimit));
                            long lSc1 = lSc / lRowsCount;
                            long lSc2 = lSc % lRowsCount;
                            for (int j = 0; j < lRowsCount; j++)
                            {
                                dArea = Convert.ToDouble(DtTa.Rows[j]["土地总面积"]);
                                if (j < lSc2)
                                {
                                    dArea += ((lSc1 + 1) * dBalanceSc);
                                    CommApi.xcKeepPoint(ref dArea, (short)shPointLen);
                                    DtTa.Rows[j]["土地总面积"] = dArea;
                                    dDiff -= ((lSc1 + 1) * dBalanceSc);
                                    if (Math.Abs(dDiff) < dAreaLimit)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    dArea += (lSc1 * dBalanceSc);
                                    CommApi.xcKeepPoint(ref dArea, (short)shPointLen);
                                    DtTa.Rows[j]["土地总面积"] = dArea;
                                    dDiff -= (lSc1 * dBalanceSc);
                                    if (Math.Abs(dDiff) < dAreaLimit)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // A gap still above the tolerance fails the whole run; prefixes handled
                        // earlier in the loop have already been written.
                        if (Math.Abs(dDiff) > dAreaLimit)
                        {
                            BaseServerDebug.yDebugStrTime("村内分组存在问题");
                            if (m_statPara.StatLog != null)
                            {
                                m_statPara.StatLog.WriteLog("村内分组存在问题");
                            }
                            return 0;
                        }
                        // Only a table with changed rows is saved: SQLiteCommandBuilder derives
                        // the update commands from the adapter's select, and adp.Update writes
                        // them inside a transaction that is rolled back, with 0 returned, on
                        // error.
                        if (DtTa.GetChanges() != null)
                        {
                            SQLiteTransaction tran = (m_statPara.DbConnectionDes as SQLiteConnection).BeginTransaction();
                            try
                            {
                                SQLiteCommandBuilder sqlCb = new SQLiteCommandBuilder(adp);
                                adp.Update(DtTa);
                                tran.Commit();
                            }
                            catch(Exception ex)
                            {
                                BaseServerDebug.yDebugStrTime(ex.Message);
                                if (m_statPara.StatLog != null)
                                {
                                    m_statPara.StatLog.WriteLog(ex.Message);
                                }
                                tran.Rollback();
                                return 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(ex.Message);
                }
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 每一个座落各行的土地总面积调平
        /// </summary>
        /// <param name="strTableName">需要调平的表</param>
        /// <param name="aeUnit">面积单位类型</param>
        /// <param name="shPointLen">面积精度参数</param>
        /// <param name="listZlCode">座落编码列表</param>
        /// <param name="ListArea">面积</param>
        /// <returns></returns>
        public short BalanceEveryZLSql(string strTableName, AreaUnit aeUnit, int shPointLen, ref List<string> listZlCode, ref List<double> ListArea)
        {
            // SQL Server form of BalanceEveryZL: the same gap computation and step split, but each
            // adjusted row is written with UpdaeDataRow as soon as it changes instead of through
            // an adapter update, and the selects do not include ZJ.
            if (string.IsNullOrEmpty(strTableName))
            {
                return 0;
            }
            long lCodeLen = 0;
            string strSql = "";
            double dArea = 0;//参照表土地总面积
            double dAreaSum = 0;//被调表中分组土地面积
            double dAreaRef = 0;//参考表中总面积
            double dAreaLimit = 0;//允许的误差
            //调平量级
            double dDiff = 0;
            //衡量一个地类图斑面积大小的面积下限
            double dTagAreaLimit = 0;
            //调平方向，小数点保留shPointLen位为1
            double dBalanceSc = 0;
            //确定那些不需要调
            dTagAreaLimit = Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            dAreaLimit = Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen+1);

            try
            {
                lCodeLen = listZlCode.Count;
                long lRowsCount = 0;
                for (int i = 0; i < lCodeLen; i++)
                {
                    lRowsCount = 0;
                    //需要调平的数据
                    DataTable DtDesByZLDW = new DataTable();//按座落单位分组
                    strSql = listZlCode[i];
                    dAreaRef = ListArea[i];
                    strSql = string.Format("select 座落单位代码,{0} as 土地总面积  from {1} where 座落单位代码 like '{2}%' order by 土地总面积 desc", m_strXzqzmj, strTableName, strSql);
                    DtDesByZLDW = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                    dAreaSum = 0;
                    long lDesByZLDWRowsCount = DtDesByZLDW.Rows.Count;
                    for (int j = 0; j < lDesByZLDWRowsCount; j++)
                    {
                        dArea = Convert.ToDouble(DtDesByZLDW.Rows[j][1]);
                        dAreaSum += dArea;
                    }
                    dDiff = dAreaRef - dAreaSum;
                    CommApi.xcKeepPoint(ref dDiff, (short)shPointLen);
                    if (dDiff >= 0)
                    {
                        dBalanceSc = dTagAreaLimit;
                    }
                    else
                    {
                        dBalanceSc = 0 - dTagAreaLimit;
                    }

                    //调平量要小于十分之一平方米
                    if (!(Math.Abs(dDiff) < dAreaLimit))
                    {
                        DataTable DtTa = null;
                        SqlDataAdapter adp = null;

                        if (DtTa == null || DtTa.Rows.Count < 1)
                        {
                            if (string.IsNullOrWhiteSpace(m_strGroupFld))
                            {
                                // The selected columns must include what UpdaeDataRow uses to find
                                // the row: the two code columns without group fields, or the group
                                // fields otherwise.
                                strSql = string.Format("select 座落单位代码,权属单位代码,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and {0} >0 order by 土地总面积 desc", m_strXzqzmj, strTableName, listZlCode[i]);
                            }
                            else
                            {
                                strSql = string.Format("select {3},{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and {0} >0 order by 土地总面积 desc", m_strXzqzmj, strTableName, listZlCode[i], m_strGroupFld);
                            }
                            DtTa = null;
                            GetDataTable(m_statPara.DbConnectionDes as SqlConnection, strSql, ref DtTa, out adp);
                        }                        
                        if (DtTa == null || DtTa.Rows.Count < 1)
                        {
                            if (string.IsNullOrWhiteSpace(m_strGroupFld))
                            {
                                strSql = string.Format("select 座落单位代码,权属单位代码,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  order by 土地总面积 desc", m_strXzqzmj, strTableName, listZlCode[i]);
                            }
                            else
                            {
                                strSql = string.Format("select {3},{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  order by 土地总面积 desc", m_strXzqzmj, strTableName, listZlCode[i], m_strGroupFld);
                            }
                            DtTa = null;
                            GetDataTable(m_statPara.DbConnectionDes as SqlConnection, strSql, ref DtTa, out adp);
                        }
                        if (DtTa != null)
                        {
                            // Stays 0 when both queries returned nothing, so no row is changed and
                            // the tolerance check below fails.
                            lRowsCount = DtTa.Rows.Count;
                        }

                        if (lRowsCount > 0)
                        {
                            // 平均
                            long lSc = (long)(Math.Round(Math.Abs(dDiff) / dTagAreaLimit));
                            long lSc1 = lSc / lRowsCount;
                            long lSc2 = lSc % lRowsCount;
                            for (int j = 0; j < lRowsCount; j++)
                            {
                                dArea = Convert.ToDouble(DtTa.Rows[j]["土地总面积"]);
                                if (j < lSc2)
                                {
                                    dArea += ((lSc1 + 1) * dBalanceSc);
                                    CommApi.xcKeepPoint(ref dArea, (short)shPointLen);
                                    // UpdaeDataRow runs before the row's 土地总面积 is overwritten
                                    // because its WHERE clause matches on the old total read from
                                    // that same row.
                                    UpdaeDataRow(strTableName, DtTa.Rows[j], m_strXzqzmj, dArea.ToString());
                                    DtTa.Rows[j]["土地总面积"] = dArea;
                                    dDiff -= ((lSc1 + 1) * dBalanceSc);
                                    if (Math.Abs(dDiff) < dAreaLimit)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    dArea += (lSc1 * dBalanceSc);
                                    CommApi.xcKeepPoint(ref dArea, (short)shPointLen);
                                    UpdaeDataRow(strTableName, DtTa.Rows[j], m_strXzqzmj, dArea.ToString());
                                    DtTa.Rows[j]["土地总面积"] = dArea;
                                    dDiff -= (lSc1 * dBalanceSc);
                                    if (Math.Abs(dDiff) < dAreaLimit)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // Rows already updated stay written when this check fails and 0 is
                        // returned.
                        if (Math.Abs(dDiff) > dAreaLimit)
                        {
                            BaseServerDebug.yDebugStrTime("村内分组存在问题");
                            if (m_statPara.StatLog != null)
                            {
                                m_statPara.StatLog.WriteLog("村内分组存在问题");
                            }
                            return 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(ex.Message);
                }
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 每一个座落各行的土地总面积调平
        /// </summary>
        /// <param name="strTableName">需要调平的表</param>
        /// <param name="aeUnit">面积单位类型</param>
        /// <param name="shPointLen">面积精度参数</param>
        /// <param name="listZlCode">座落编码列表</param>
        /// <param name="ListArea">面积</param>
        /// <returns></returns>
        public short BalanceEveryZLOracle(string strTableName, AreaUnit aeUnit, int shPointLen, ref List<string> listZlCode, ref List<double> ListArea)
        {
            // Oracle form of BalanceEveryZLSql: identical logic, using OracleDataAdapter for the
            // row query and UpdaeDataRow for each write.
            if (string.IsNullOrEmpty(strTableName))
            {
                return 0;
            }
            long lCodeLen = 0;
            string strSql = "";
            double dArea = 0;//参照表土地总面积
            double dAreaSum = 0;//被调表中分组土地面积
            double dAreaRef = 0;//参考表中总面积
            double dAreaLimit = 0;//允许的误差
            //调平量级
            double dDiff = 0;
            //衡量一个地类图斑面积大小的面积下限
            double dTagAreaLimit = 0;
            //调平方向，小数点保留shPointLen位为1
            double dBalanceSc = 0;
            //确定那些不需要调
            dTagAreaLimit = Math.Round(Math.Pow(0.1, shPointLen), shPointLen);
            dAreaLimit = Math.Round(Math.Pow(0.1, shPointLen + 1), shPointLen + 1);

            try
            {
                lCodeLen = listZlCode.Count;
                long lRowsCount = 0;
                for (int i = 0; i < lCodeLen; i++)
                {
                    lRowsCount = 0;
                    //需要调平的数据
                    DataTable DtDesByZLDW = new DataTable();//按座落单位分组
                    strSql = listZlCode[i];
                    dAreaRef = ListArea[i];
                    // Sums every row under the prefix, including zero rows, to get the current
                    // prefix total.
                    strSql = string.Format("select 座落单位代码,{0} as 土地总面积  from {1} where 座落单位代码 like '{2}%' order by 土地总面积 desc", m_strXzqzmj, strTableName, strSql);
                    DtDesByZLDW = CommApi.GetDataTable(m_statPara.DbConnectionDes, strSql);
                    dAreaSum = 0;
                    long lDesByZLDWRowsCount = DtDesByZLDW.Rows.Count;
                    for (int j = 0; j < lDesByZLDWRowsCount; j++)
                    {
                        dArea = Convert.ToDouble(DtDesByZLDW.Rows[j][1]);
                        dAreaSum += dArea;
                    }
                    dDiff = dAreaRef - dAreaSum;
                    CommApi.xcKeepPoint(ref dDiff, (short)shPointLen);
                    if (dDiff >= 0)
                    {
                        dBalanceSc = dTagAreaLimit;
                    }
                    else
                    {
                        dBalanceSc = 0 - dTagAreaLimit;
                    }

                    //调平量要小于十分之一平方米
                    if (!(Math.Abs(dDiff) < dAreaLimit))
                    {
                        DataTable DtTa = null;
                        OracleDataAdapter adp = null;

                        if (DtTa == null || DtTa.Rows.Count < 1)
                        {
                            if (string.IsNullOrWhiteSpace(m_strGroupFld))
                            {
                                strSql = string.Format("select 座落单位代码,权属单位代码,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and {0} >0 order by 土地总面积 desc", m_strXzqzmj, strTableName, listZlCode[i]);
                            }
                            else
                            {
                                strSql = string.Format("select {3},{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  and {0} >0 order by 土地总面积 desc", m_strXzqzmj, strTableName, listZlCode[i], m_strGroupFld);
                            }
                            DtTa = null;
                            GetDataTable(m_statPara.DbConnectionDes as OracleConnection, strSql, ref DtTa, out adp);
                        }                        
                        if (DtTa == null || DtTa.Rows.Count < 1)
                        {
                            if (string.IsNullOrWhiteSpace(m_strGroupFld))
                            {
                                strSql = string.Format("select 座落单位代码,权属单位代码,{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  order by 土地总面积 desc", m_strXzqzmj, strTableName, listZlCode[i]);
                            }
                            else
                            {
                                strSql = string.Format("select {3},{0} as 土地总面积 from {1} where 座落单位代码 like '{2}%'  order by 土地总面积 desc", m_strXzqzmj, strTableName, listZlCode[i], m_strGroupFld);
                            }
                            DtTa = null;
                            GetDataTable(m_statPara.DbConnectionDes as OracleConnection, strSql, ref DtTa, out adp);
                        }
                        if (DtTa != null)
                        {
                            lRowsCount = DtTa.Rows.Count;
                        }

                        if (lRowsCount > 0)
                        {
                            // 平均
                            long lSc = (long)(Math.Round(Math.Abs(dDiff) / dTagAreaLimit));
                            long lSc1 = lSc / lRowsCount;
                            long lSc2 = lSc % lRowsCount;
                            for (int j = 0; j < lRowsCount; j++)
                            {
                                dArea = Convert.ToDouble(DtTa.Rows[j]["土地总面积"]);
                                if (j < lSc2)
                                {
                                    dArea += ((lSc1 + 1) * dBalanceSc);
                                    CommApi.xcKeepPoint(ref dArea, (short)shPointLen);
                                    // The update must come before the in-memory change for the
                                    // same reason as in BalanceEveryZLSql: the WHERE clause
                                    // compares against the old total.
                                    UpdaeDataRow(strTableName, DtTa.Rows[j], m_strXzqzmj, dArea.ToString());
                                    DtTa.Rows[j]["土地总面积"] = dArea;
                                    dDiff -= ((lSc1 + 1) * dBalanceSc);
                                    if (Math.Abs(dDiff) < dAreaLimit)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    dArea += (lSc1 * dBalanceSc);
                                    CommApi.xcKeepPoint(ref dArea, (short)shPointLen);
                                    UpdaeDataRow(strTableName, DtTa.Rows[j], m_strXzqzmj, dArea.ToString());
                                    DtTa.Rows[j]["土地总面积"] = dArea;
                                    dDiff -= (lSc1 * dBalanceSc);
                                    if (Math.Abs(dDiff) < dAreaLimit)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        if (Math.Abs(dDiff) > dAreaLimit)
                        {
                            BaseServerDebug.yDebugStrTime("村内分组存在问题");
                            if (m_statPara.StatLog != null)
                            {
                                m_statPara.StatLog.WriteLog("村内分组存在问题");
                            }
                            return 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(ex.Message);
                }
                return 0;
            }
            return 1;
        }


        /// <summary>
        /// 查询Sqlite数据表
        /// </summary>
        /// <param name="dbConn">Sqlite数据库连接</param>
        /// <param name="strSql">执行的语句</param>
        /// <param name="dt">承载数据表</param>
        /// <param name="adapter">返回采用的DataAdapter表适配器</param>
        /// <returns>查询数据表是否成功与返回数据表数据</returns>
        private bool GetDataTable(SQLiteConnection dbConn, string strSql, ref DataTable dt,out SQLiteDataAdapter adapter)
        {
            // The adapter is created before any check so the out parameter is set on every path;
            // BalanceEveryZL reuses it to build update commands.
            adapter = new SQLiteDataAdapter();
            // A null or closed connection or blank SQL returns false; callers look at dt's rows
            // rather than at the return value.
            if (dbConn == null || dbConn.State == ConnectionState.Closed || string.IsNullOrWhiteSpace(strSql))
            {
                return false;
            }
            // A null dt is replaced by a new table, which reaches the caller through ref; an
            // existing dt is filled on top of its current rows.
            if (dt == null)
            {
                dt = new DataTable();
            }
            try
            {
                SQLiteCommand cmd = dbConn.CreateCommand();
                cmd.CommandText = strSql;
                cmd.CommandType = CommandType.Text;
                adapter.SelectCommand = cmd;
                // The command is attached as SelectCommand, which is what SQLiteCommandBuilder
                // later reads to derive update commands.
                adapter.Fill(dt);
            }
            catch(Exception)
            {
                // Query errors are swallowed and reported only as false; dt may then hold no rows.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 查询SQL Server数据表
        /// </summary>
        /// <param name="dbConn">SQL Server数据库连接</param>
        /// <param name="strSql">执行的语句</param>
        /// <param name="dt">承载数据表</param>
        /// <param name="adapter">返回采用的DataAdapter表适配器</param>
        /// <returns>查询数据表是否成功与返回数据表数据</returns>
        private bool GetDataTable(SqlConnection dbConn, string strSql, ref DataTable dt, out SqlDataAdapter adapter)
        {
            // SQL Server form of the SQLite overload above, with the same checks and results.
            adapter = new SqlDataAdapter();
            if (dbConn == null || dbConn.State == ConnectionState.Closed || string.IsNullOrWhiteSpace(strSql))
            {
                return false;
            }
            if (dt == null)
            {
                dt = new DataTable();
            }
            try
            {
                SqlCommand cmd = dbConn.CreateCommand();
                cmd.CommandText = strSql;
                cmd.CommandType = CommandType.Text;
                adapter.SelectCommand = cmd;
                adapter.Fill(dt);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 查询Oracle数据表
        /// </summary>
        /// <param name="dbConn">Oracle数据库连接</param>
        /// <param name="strSql">执行的语句</param>
        /// <param name="dt">承载数据表</param>
        /// <param name="adapter">返回采用的DataAdapter表适配器</param>
        /// <returns>查询数据表是否成功与返回数据表数据</returns>
        private bool GetDataTable(OracleConnection dbConn, string strSql, ref DataTable dt, out OracleDataAdapter adapter)
        {
            // Oracle form of the SQLite overload above, with the same checks and results.
            adapter = new OracleDataAdapter();
            if (dbConn == null || dbConn.State == ConnectionState.Closed || string.IsNullOrWhiteSpace(strSql))
            {
                return false;
            }
            if (dt == null)
            {
                dt = new DataTable();
            }
            try
            {
                OracleCommand cmd = dbConn.CreateCommand();
                cmd.CommandText = strSql;
                cmd.CommandType = CommandType.Text;
                adapter.SelectCommand = cmd;
                adapter.Fill(dt);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes strValue to column strKey for the table row that dr was read from, finding it by
        /// its codes and its current total; returns false only on an empty table name or an
        /// exception.
        /// </summary>
        public override bool UpdaeDataRow(string strTblName, DataRow dr,string strKey,string strValue)
        {
            try
            {
                if(string.IsNullOrEmpty(strTblName))
                {
                    return false;
                }
                string strSql = "";
                // Without group fields the row is found by 座落单位代码, 权属单位代码 and the old total; the
                // code values are quoted with single quotes doubled.
                if (string.IsNullOrWhiteSpace(m_strGroupFld))
                {
                    string strZldwdm = "";
                    string strQsdm = "";
                    string strTdzmj = "";
                    strZldwdm = dr["座落单位代码"].ToString().Replace("'", "''");
                    strQsdm = dr["权属单位代码"].ToString().Replace("'", "''");
                    // The old total comes from dr's 土地总面积 alias and is compared with strKey as
                    // unquoted number text, so dr must still hold the old value when this runs.
                    strTdzmj = dr["土地总面积"].ToString();
                    strSql = string.Format("Update {0} Set {1} = {2} where 座落单位代码 = '{3}' and 权属单位代码 = '{4}' and {1}={5}",
                        strTblName, strKey,strValue, strZldwdm, strQsdm, strTdzmj);
                }
                else
                {
                    string strTemp = "";
                    string strWhere = "";
                    strTemp = dr["座落单位代码"].ToString().Replace("'", "''");
                    strWhere = dr["土地总面积"].ToString();
                    // With group fields the base condition still reads dr's 座落单位代码, so the row
                    // must carry that column.
                    strSql = string.Format("Update {0} Set {1} = {2} where 座落单位代码 = '{3}' and {1}={4}",
                        strTblName, strKey, strValue, strTemp, strWhere);
                    string strFldName = "";
                    string strFldValue = "";
                    // Each group field adds one condition: a blank value matches NULL or '', any
                    // other value matches the quoted text, e.g. field F with value 01 adds " and
                    // F='01' ".
                    string[] arrFldName = m_strGroupFld.Split(',');
                    if(arrFldName != null)
                    {
                        for(int i = 0,len = arrFldName.Length;i < len;i++)
                        {
                            strFldName = arrFldName[i];
                            strFldValue = dr[strFldName].ToString();
                            if(string.IsNullOrWhiteSpace(strFldValue))
                            {
                                strFldValue = string.Format("({0} is null or {0}='')", strFldName);
                            }
                            else
                            {
                                strFldValue = string.Format("{0}='{1}'", strFldName, strFldValue.Replace("'", "''"));
                            }
                            strSql += string.Format(" and {0} ", strFldValue);
                        }
                        
                    }
                }
                
                DbCommand cmd = m_statPara.DbConnectionDes.CreateCommand();
                cmd.CommandText = strSql;
                // Zero affected rows is only written to the debug log; the method still returns
                // true.
                int i32Ret = cmd.ExecuteNonQuery();
                if (i32Ret <= 0)
                {
                    BaseServerDebug.yDebugStrTime("数据更新失败：" + strSql);
                }
                return true;
            }
            catch (Exception ive)
            {
                BaseServerDebug.yDebugStrTime(ive.Message);
                return false;
            }
        }

        /// <summary>
        /// 每一行调平
        /// </summary>
        /// <param name="DtSour">参考表</param>
        /// <param name="DtDes">被调表</param>
        /// <param name="listCode">被调平字段列表</param>
        /// <returns></returns>
        public override bool BalanceEveryRowToDt(string strDesTbl ,DataTable DtSour, DataTable DtDes, List<string> listCode, int shPoint)
        {
            // Balances each row of DtDes in memory so its listCode columns add up to its total
            // column, then adds each positive leaf into its mapped upper columns; DtSour is not
            // read. Returns false on an empty table name or any exception.
            if(string.IsNullOrEmpty(strDesTbl))
            {
                return false;
            }
            string strFld = "";
            //比较判定之后的面积
            double dArea = 0;
            //当前记录对应字段的值
            double dTmp = 0;
            //行值求和值
            double dAreaSum = 0;
            //衡量一个地类图斑面积大小的面积下限
            double dTagAreaLimit = Math.Round(Math.Pow(0.1, shPoint), shPoint);
            //当前行总面积与各地类之和的差值
            double dAreaRef = 0;
            //调平量指标考核值
            double dScLimit = Math.Round(Math.Pow(0.1, shPoint + 1), shPoint+1);
            //调平方向，小数点保留shPointLen位为1
            double dBalanceSc = 0;
            //需要调平的列表
            long lColumCount = 0;
            long lRowCount = 0;
            //仅当设定下限之上的图斑信息列表
            List<string> listZLDLBM = new List<string>();
            try
            {
                lColumCount = listCode.Count;
                lRowCount = DtDes.Rows.Count;

                // Per row: sum the listCode columns and note those above 1 as large, a fixed
                // threshold that does not depend on the precision.
                for (int i = 0; i < lRowCount; i++)
                {
                    dAreaSum = 0;
                    listZLDLBM.Clear();
                    for (int j = 0; j < lColumCount; j++)
                    {
                        strFld = listCode[j];
                        dTmp = Convert.ToDouble(DtDes.Rows[i][strFld]);
                        dAreaSum += dTmp;
                        if(dTmp > 1)
                        {
                            listZLDLBM.Add(strFld);
                        }
                    }
                    // dAreaRef is row total minus class sum: a total of 10.00 with classes 6.00
                    // and 3.98 gives 0.02, so two +0.01 steps are needed.
                    dAreaRef = Convert.ToDouble(DtDes.Rows[i][m_strXzqzmj]) - dAreaSum;
                    if (dAreaRef >= 0)
                    {
                        dBalanceSc = dTagAreaLimit;
                    }
                    else
                    {
                        dBalanceSc = 0 - dTagAreaLimit;
                    }
                    int iSc = 0;
                    //差值超过各地类之和
                    if (Math.Abs(dAreaRef) > dAreaSum)
                    {
                        // When the gap exceeds the class sum, a negative gap leaves the row
                        // unchanged and moves on to the next; a positive gap first gets up to 10
                        // passes adding one step to every positive column.
                        if (dAreaRef < 0)
                        {
                            strFld = DtDes.Rows[i]["座落单位代码"].ToString();
                            continue;
                        }
                        else
                        {
                            while (dAreaRef > dScLimit)
                            {
                                iSc++;
                                // The pass counter bounds this pre-pass at 10 rounds, so a large
                                // positive gap may be only partly covered here and is left to the
                                // loops below.
                                if (iSc > 10)
                                {
                                    break;
                                }
                                for (int j = 0; j < lColumCount; j++)
                                {
                                    strFld = listCode[j];
                                    dTmp = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                    // Only columns that already have area take a step, one step
                                    // per column per round.
                                    if(dTmp > 0)
                                    {
                                        dTmp = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                        dTmp += dBalanceSc;
                                        CommApi.xcKeepPoint(ref dTmp, (short)shPoint);
                                        DataRow dr = DtDes.Rows[i];
                                        DtDes.Rows[i][strFld] = dTmp;
                                        dAreaRef -= dBalanceSc;
                                    }
                                    
                                    if (Math.Abs(dAreaRef) < dScLimit)
                                    {
                                        break;
                                    }
                                }

                                if (Math.Abs(dAreaRef) < dScLimit)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    //适当调平对于毗邻大面积图斑进行调平
                    if (listZLDLBM.Count > 0)
                    {
                        // If any class exceeds 1, only those classes take steps, one per class per
                        // round, until the gap is under the tolerance; a value that would drop to
                        // 0 or below is set to 0.
                        while (Math.Abs(dAreaRef) > dScLimit)
                        {
                            for (int j = 0; j < listZLDLBM.Count; j++)
                            {
                                strFld = listZLDLBM[j];
                                dTmp = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                if (dTmp >= dScLimit)
                                {
                                    dTmp += dBalanceSc;
                                    //小于一定界限的值赋值为零
                                    if (dTmp <= 0)
                                    {
                                        dTmp = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dTmp, (short)shPoint);
                                    DtDes.Rows[i][strFld] = dTmp;
                                    dAreaRef -= dBalanceSc;
                                    if (Math.Abs(dAreaRef) < dScLimit)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (Math.Abs(dAreaRef) < dScLimit)
                            {
                                break;
                            }
                        }
                    }

                    //对整行进行调平
                    else
                    {
                        // With no class above 1, every class at or above the tolerance takes steps
                        // in turn; iNoParaCnt counts the classes too small to adjust in this
                        // round.
                        while (Math.Abs(dAreaRef) > dScLimit)
                        {
                            int iNoParaCnt = 0;
                            for (int j = 0; j < lColumCount; j++)
                            {
                                strFld = listCode[j];
                                dTmp = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                if (dTmp >= dScLimit)
                                {
                                    dTmp += dBalanceSc;
                                    //小于一定界限的值赋值为零
                                    if (dTmp <= 0)
                                    {
                                        dTmp = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dTmp, (short)shPoint);
                                    DtDes.Rows[i][strFld] = dTmp;
                                    dAreaRef -= dBalanceSc;
                                    if (Math.Abs(dAreaRef) < dScLimit)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    iNoParaCnt++;
                                }
                            }
                            //没有可以调平的地类
                            if (iNoParaCnt == lColumCount)
                            {
                                // If no class can be adjusted, the whole remaining gap is written
                                // into column BM10 and the row stops, which needs DtDes to have
                                // that column.
                                DtDes.Rows[i]["BM10"] = dAreaRef;
                                break;
                            }
                            if (Math.Abs(dAreaRef) < dScLimit)
                            {
                                break;
                            }
                        }
                    }

                    // Roll-up: each positive leaf is added to its upper column from m_dic, its
                    // middle column from m_dicMid and its paired column from m_dicUpper_Lowest,
                    // wherever those columns exist in DtDes.
                    for (int j = 0; j < lColumCount; j++)
                    {
                        strFld = listCode[j];
                        dTmp = Convert.ToDouble(DtDes.Rows[i][strFld]);
                        //将图斑的面积大小赋值给上级行政单位
                        if (dTmp > 0)
                        {
                            // m_dic holds every name GetBalanceParm put in the leaf list, so this
                            // lookup holds for a listCode built from that list; any other name
                            // throws KeyNotFoundException, which the catch turns into false.
                            strFld = m_dic[strFld];
                            if (DtDes.Columns.Contains(strFld))
                            {
                                dArea = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                dArea += dTmp;
                                DtDes.Rows[i][strFld] = dArea;
                            }
                            if (m_dicMid.Count > 0)
                            {
                                if (m_dicMid.ContainsKey(listCode[j]))
                                {
                                    strFld = m_dicMid[listCode[j]];
                                    if (DtDes.Columns.Contains(strFld))
                                    {
                                        dArea = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                        dArea += dTmp;
                                        DtDes.Rows[i][strFld] = dArea;
                                    }
                                }

                            }

                            if (m_dicUpper_Lowest.Count > 0)
                            {
                                if (m_dicUpper_Lowest.ContainsKey(listCode[j]))
                                {
                                    strFld = m_dicUpper_Lowest[listCode[j]];
                                    if (DtDes.Columns.Contains(strFld))
                                    {
                                        dArea = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                        dArea += dTmp;
                                        DtDes.Rows[i][strFld] = dArea;
                                    }
                                }

                            }

                            // For tables whose name contains STATCZCEx, BM20_01 to BM20_12 are
                            // recomputed as sums of BM201, BM202 and BM203 with the same suffix,
                            // and BM20 is copied from BM20ZMJ; this runs once for every positive
                            // leaf in the row and gives the same result each time.
                            if (strDesTbl.Contains("STATCZCEx"))
                            {
                                //宅院
                                {
                                    DtDes.Rows[i]["BM20_01"] = (Convert.ToDouble(DtDes.Rows[i]["BM201_01"])
                                           + Convert.ToDouble(DtDes.Rows[i]["BM202_01"]) + Convert.ToDouble(DtDes.Rows[i]["BM203_01"]));                                    
                                }
                                //村庄                                
                                {
                                    DtDes.Rows[i]["BM20_02"] = (Convert.ToDouble(DtDes.Rows[i]["BM201_02"])
                                           + Convert.ToDouble(DtDes.Rows[i]["BM202_02"]) + Convert.ToDouble(DtDes.Rows[i]["BM203_02"]));
                                }
                                //镇(城关镇)
                                {
                                    DtDes.Rows[i]["BM20_03"] = (Convert.ToDouble(DtDes.Rows[i]["BM201_03"])
                                           + Convert.ToDouble(DtDes.Rows[i]["BM202_03"]) + Convert.ToDouble(DtDes.Rows[i]["BM203_03"]));
                                }
                                //镇(其他镇)
                                {
                                    DtDes.Rows[i]["BM20_04"] = (Convert.ToDouble(DtDes.Rows[i]["BM201_04"])
                                           + Convert.ToDouble(DtDes.Rows[i]["BM202_04"]) + Convert.ToDouble(DtDes.Rows[i]["BM203_04"]));
                                }
                                //乡
                                {
                                    DtDes.Rows[i]["BM20_05"] = (Convert.ToDouble(DtDes.Rows[i]["BM201_05"])
                                           + Convert.ToDouble(DtDes.Rows[i]["BM202_05"]) + Convert.ToDouble(DtDes.Rows[i]["BM203_05"]));
                                }
                                //街道办
                                {
                                    // The _06 sum also includes BM204, and the _09 sum below
                                    // includes BM205_09.
                                    DtDes.Rows[i]["BM20_06"] = (Convert.ToDouble(DtDes.Rows[i]["BM201_06"])
                                           + Convert.ToDouble(DtDes.Rows[i]["BM202_06"]) + Convert.ToDouble(DtDes.Rows[i]["BM203_06"])
                                                   + Convert.ToDouble(DtDes.Rows[i]["BM204"]));
                                }
                                //开发区内(工业仓储区)
                                {
                                    DtDes.Rows[i]["BM20_07"] = (Convert.ToDouble(DtDes.Rows[i]["BM201_07"])
                                           + Convert.ToDouble(DtDes.Rows[i]["BM202_07"]) + Convert.ToDouble(DtDes.Rows[i]["BM203_07"]));
                                }
                                //开发区内(商业居住区)
                                {
                                    DtDes.Rows[i]["BM20_08"] = (Convert.ToDouble(DtDes.Rows[i]["BM201_08"])
                                           + Convert.ToDouble(DtDes.Rows[i]["BM202_08"]) + Convert.ToDouble(DtDes.Rows[i]["BM203_08"]));
                                }
                                //开发区内(行政办公用地)
                                {
                                    DtDes.Rows[i]["BM20_09"] = (Convert.ToDouble(DtDes.Rows[i]["BM201_09"])
                                           + Convert.ToDouble(DtDes.Rows[i]["BM202_09"]) +
                                             Convert.ToDouble(DtDes.Rows[i]["BM203_09"]) + Convert.ToDouble(DtDes.Rows[i]["BM205_09"]));
                                }
                                //开发区外(工业仓储区)
                                {
                                    DtDes.Rows[i]["BM20_10"] = (Convert.ToDouble(DtDes.Rows[i]["BM201_10"])
                                           + Convert.ToDouble(DtDes.Rows[i]["BM202_10"]) + Convert.ToDouble(DtDes.Rows[i]["BM203_10"]));
                                }
                                //开发区外(商业居住区)
                                {
                                    DtDes.Rows[i]["BM20_11"] = (Convert.ToDouble(DtDes.Rows[i]["BM201_11"])
                                           + Convert.ToDouble(DtDes.Rows[i]["BM202_11"]) + Convert.ToDouble(DtDes.Rows[i]["BM203_11"]));
                                }
                                //开发区外(行政办公用地)
                                {
                                    DtDes.Rows[i]["BM20_12"] = (Convert.ToDouble(DtDes.Rows[i]["BM201_12"])
                                           + Convert.ToDouble(DtDes.Rows[i]["BM202_12"]) + Convert.ToDouble(DtDes.Rows[i]["BM203_12"]));
                                }
                                DtDes.Rows[i]["BM20"] = (Convert.ToDouble(DtDes.Rows[i]["BM20ZMJ"]));
                            }
                        }                        
                    }
                }
            }
            catch (Exception exa)
            {
                // Exceptions are dropped without logging; the caller only gets false.
                exa.ToString();
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// 每一行调平
        /// </summary>
        /// <param name="DtSour">参考表</param>
        /// <param name="DtDes">被调表</param>
        /// <param name="listCode">被调平字段列表</param>
        /// <returns></returns>
        public override bool BalanceEveryRowPM(string strDesTbl, DataTable DtSour, ref DataTable DtDes, List<string> listCode, int shPoint)
        {
            // Same row balancing as BalanceEveryRowToDt with these differences: both tables must
            // have rows, the positive pre-pass does not pass values through xcKeepPoint, rows with
            // nothing adjustable keep their gap instead of filling BM10, and roll-up only goes to
            // the m_dic upper columns.
            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;
            }

            long lRow = 0;
            // DtSour is only checked for rows; its values are not used.
            if(DtSour.Rows.Count <= 0)
            {
                return false;
            }
            lRow = DtDes.Rows.Count;
            if(lRow <= 0)
            {
                return false;
            }

            string strFld = "";
            //比较判定之后的面积
            double dArea = 0;
            //当前记录对应字段的值
            double dTmp = 0;
            //行值求和值
            double dAreaSum = 0;
            //衡量一个地类图斑面积大小的面积下限
            double dTagAreaLimit = Math.Round(Math.Pow(0.1, shPoint), shPoint);
            //当前行总面积与各地类之和的差值
            double dAreaRef = 0;
            //调平量指标考核值
            double dScLimit = Math.Round(Math.Pow(0.1, shPoint + 1), shPoint+1);
            //调平方向，小数点保留shPointLen位为1
            double dBalanceSc = 0;
            //需要调平的列表
            long lColumCount = 0;
            //仅当设定下限之上的图斑信息列表
            List<string> listZLDLBM = new List<string>();
            try
            {
                lColumCount = listCode.Count;

                for (int i = 0; i < lRow; i++)
                {
                    dAreaSum = 0;
                    listZLDLBM.Clear();
                    for (int j = 0; j < lColumCount; j++)
                    {
                        strFld = listCode[j];
                        dTmp = Convert.ToDouble(DtDes.Rows[i][strFld]);
                        dAreaSum += dTmp;
                        if (dTmp > 1)
                        {
                            listZLDLBM.Add(strFld);
                        }
                    }

                    // dAreaRef is the row's total column minus the sum of its listCode columns.
                    dAreaRef = Convert.ToDouble(DtDes.Rows[i][m_strXzqzmj]) - dAreaSum;

                    if (dAreaRef >= 0)
                    {
                        dBalanceSc = dTagAreaLimit;
                    }
                    else
                    {
                        dBalanceSc = 0 - dTagAreaLimit;
                    }

                    //差值超过各地类之和
                    if (Math.Abs(dAreaRef) > dAreaSum)
                    {
                        if (dAreaRef < 0)
                        {
                            strFld = DtDes.Rows[i]["座落单位代码"].ToString();
                            continue;
                        }
                        else
                        {
                            int iSc = 0;
                            while (dAreaRef > dScLimit)
                            {
                                iSc++;
                                if (iSc > 10)
                                {
                                    break;
                                }
                                for (int j = 0; j < lColumCount; j++)
                                {
                                    strFld = listCode[j];
                                    dTmp = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                    if (dTmp > 0)
                                    {
                                        dTmp += dBalanceSc;
                                        DtDes.Rows[i][strFld] = dTmp;
                                        dAreaRef -= dBalanceSc;
                                    }
                                    if (Math.Abs(dAreaRef) < dScLimit)
                                    {
                                        break;
                                    }
                                }
                                // This check uses <= while the inner one uses <, so a gap exactly
                                // at the tolerance also ends the pre-pass.
                                if (Math.Abs(dAreaRef) <= dScLimit)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    if (listZLDLBM.Count > 0)
                    {
                        while (Math.Abs(dAreaRef) > dScLimit)
                        {
                            for (int j = 0; j < listZLDLBM.Count; j++)
                            {
                                strFld = listZLDLBM[j];
                                dTmp = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                if (dTmp >= dScLimit)
                                {
                                    dTmp += dBalanceSc;
                                    //小于一定界限的值赋值为零
                                    if (dTmp <= 0)
                                    {
                                        dTmp = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dTmp, (short)shPoint);
                                    DtDes.Rows[i][strFld] = dTmp;
                                    dAreaRef -= dBalanceSc;
                                    if (Math.Abs(dAreaRef) < dScLimit)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (Math.Abs(dAreaRef) < dScLimit)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        while (Math.Abs(dAreaRef) > dScLimit)
                        {
                            int iNoParaCnt = 0;
                            for (int j = 0; j < lColumCount; j++)
                            {
                                strFld = listCode[j];
                                dTmp = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                if (dTmp >= dScLimit)
                                {
                                    dTmp += dBalanceSc;
                                    //小于一定界限的值赋值为零
                                    if (dTmp <= 0)
                                    {
                                        dTmp = 0;
                                    }
                                    CommApi.xcKeepPoint(ref dTmp, (short)shPoint);
                                    DtDes.Rows[i][strFld] = dTmp;
                                    dAreaRef -= dBalanceSc;
                                    if (Math.Abs(dAreaRef) < dScLimit)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    iNoParaCnt++;
                                }
                            }
                            //没有可以调平的地类
                            if (iNoParaCnt == lColumCount)
                            {
                                // No adjustable class: the row keeps its remaining gap and the
                                // next row starts.
                                break;
                            }
                            if (Math.Abs(dAreaRef) < dScLimit)
                            {
                                break;
                            }
                        }
                    }

                    for (int j = 0; j < lColumCount; j++)
                    {
                        strFld = listCode[j];
                        dTmp = Convert.ToDouble(DtDes.Rows[i][strFld]);
                        if (dTmp > 0)
                        {
                            // Upper columns only; middle and paired columns are not updated in
                            // this variant.
                            strFld = m_dic[strFld];
                            if (DtDes.Columns.Contains(strFld))
                            {
                                dArea = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                dArea += dTmp;
                                DtDes.Rows[i][strFld] = dArea;
                            }
                        }
                    }
                }
            }
            catch (Exception exa)
            {
                exa.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 每一行调平,符合条件的行业的每种地类都要调平
        /// </summary>
        /// <param name="DtSour">参考表</param>
        /// <param name="DtDes">被调表</param>
        /// <param name="listDlbm">被调平字段列表</param>
        /// <returns></returns>
        public bool BalanceEveryRowToDlbm(string strDesTbl, DataTable DtSour, DataTable DtDes, List<string> listDlbm, int shPoint)
        {
            // Balances each target row so its leaf columns add up to its total column, choosing
            // which leaves to change from the reference row at the same position, then adds the
            // leaves into their m_dic upper columns. Returns false, with logging, on a row count
            // mismatch, an unbalanceable row or an exception; rows already changed in DtDes stay
            // changed.
            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;
            }
            string strFld = "";
            //比较判定之后的面积
            double dArea = 0;
            //当前记录对应字段的值
            double dTmp = 0;
            //行值求和值
            double dAreaRow = 0;
            //衡量一个地类图斑面积大小的面积下限
            double dTagAreaLimit = Math.Round(Math.Pow(0.1, shPoint), shPoint);
            //行总面积与各地类之和的差值
            double dDiffArea = 0;
            //调平量指标考核值
            double dScLimit = Math.Round(Math.Pow(0.1, shPoint+1),shPoint+1);
            //调平方向，小数点保留shPointLen位为1
            double dBalanceSc = 0;
            //需要调平的列表
            long lColumCountZDLB = 0;
            long lRowCount = 0;
            long lRowCountZDLB = 0;
            //仅当设定下限之上的图斑信息列表
            List<string> listZLDLBM = new List<string>();
            List<double> listZLDLBMArea = new List<double>();
            List<string> listZLDLBMTmp = new List<string>();
            List<double> listZLDLBMAreaTmp = new List<double>();
            try
            {
                lColumCountZDLB = listDlbm.Count;
                lRowCount = DtDes.Rows.Count;
                lRowCountZDLB = DtSour.Rows.Count;
                // Rows are paired by index, so both tables must come from queries with the same
                // range and order.
                if(lRowCount != lRowCountZDLB)
                {
                    BaseServerDebug.yDebugStrTime(string.Format("记录个数不一致，停止调平"));
                    if (m_statPara.StatLog != null)
                    {
                        m_statPara.StatLog.WriteLog(string.Format("记录个数不一致，停止调平"));
                    }
                    return false;
                }

                for (int i = 0; i < lRowCount; i++)
                {
                    dAreaRow = 0;
                    listZLDLBM.Clear();
                    listZLDLBMArea.Clear();
                    listZLDLBMTmp.Clear();
                    listZLDLBMAreaTmp.Clear();
                    for (int j = 0; j < lColumCountZDLB; j++)
                    {
                        strFld = listDlbm[j];
                        // The reference value decides eligibility while the target value is summed
                        // and changed; a leaf zeroed in the target can still receive steps when
                        // its reference value is positive.
                        dTmp = Convert.ToDouble(DtSour.Rows[i][strFld]);
                        dArea = Convert.ToDouble(DtDes.Rows[i][strFld]);
                        dAreaRow += dArea;
                        if (dTmp > 0)
                        {
                            listZLDLBMTmp.Add(strFld);
                            listZLDLBMAreaTmp.Add(dTmp);
                        }
                        // Leaves with a reference value of 10000 or more form the preferred list;
                        // any positive reference value puts a leaf in the fallback list.
                        if (dTmp >= 10000)
                        {
                            listZLDLBM.Add(strFld);
                            listZLDLBMArea.Add(dTmp);
                        }
                    }
                    // Gap is the target row total minus the target leaf sum, passed through the
                    // precision step.
                    dDiffArea = Convert.ToDouble(DtDes.Rows[i][m_strXzqzmj]) - dAreaRow;
                    CommApi.xcKeepPoint(ref dDiffArea, (short)shPoint);
                    if (dDiffArea >= 0)
                    {
                        dBalanceSc = dTagAreaLimit;
                    }
                    else
                    {
                        dBalanceSc = 0 - dTagAreaLimit;
                    }

                    #region 处理大于十分之一平方米时的图斑
                    //调整时调整大于指定门限值地类图斑
                    if (Math.Abs(dDiffArea) > dScLimit)
                    {
                        // Preferred list first; the fallback list is used only when no reference
                        // leaf reaches 10000.
                        if (listZLDLBM.Count > 0)
                        {
                            //根据地类配置的面积大小来进行平差
                            #region 根据地类配置的面积大小来进行平差
                            SortDlbm(ref listZLDLBM, ref listZLDLBMArea, dScLimit);
                            // Leaves are sorted by reference area, largest first, so the remainder
                            // steps go to the largest ones.
                            long lLen = listZLDLBM.Count;
                            // lSc steps are spread evenly, not in proportion to area: a gap of
                            // −0.05 at 2 decimals over two leaves gives −0.03 to the larger and
                            // −0.02 to the smaller.
                            long lSc = (long)(Math.Round(Math.Abs(dDiffArea) / dTagAreaLimit));//这里采用四舍五入的方式，
                            long lSc1 = lSc / lLen;
                            long lSc2 = lSc % lLen;
                            for (int j = 0; j < lLen; j++)
                            {
                                strFld = listZLDLBM[j];
                                dArea = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                if (j < lSc2)
                                {
                                    dArea += (lSc1 + 1) * dBalanceSc;
                                    CommApi.xcKeepPoint(ref dArea, (short)shPoint);
                                    DtDes.Rows[i][strFld] = dArea;
                                    dDiffArea -= (lSc1 + 1) * dBalanceSc;
                                    if (Math.Abs(dDiffArea) < dScLimit)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    dArea += lSc1 * dBalanceSc;
                                    CommApi.xcKeepPoint(ref dArea, (short)shPoint);
                                    DtDes.Rows[i][strFld] = dArea;
                                    dDiffArea -= lSc1 * dBalanceSc;
                                    if (Math.Abs(dDiffArea) < dScLimit)
                                    {
                                        break;
                                    }
                                }
                            }
                            // After the split the gap should be under the tolerance; if not, the
                            // row number counted from 1 is logged and the whole page fails.
                            if (Math.Abs(dDiffArea) > dScLimit)
                            {
                                BaseServerDebug.yDebugStrTime(string.Format("第{0}行的横向调平存在问题(大于10000)", i+1));
                                if (m_statPara.StatLog != null)
                                {
                                    m_statPara.StatLog.WriteLog(string.Format("第{0}行的横向调平存在问题(大于10000)", i+1));
                                }
                                return false;
                            }
                            #endregion
                        }
                        //有一点的面积的分类在其中
                        else if (listZLDLBMTmp.Count > 0)
                        {
                            // Same split over every leaf with a positive reference value, ordered
                            // by reference area.
                            SortDlbm(ref listZLDLBMTmp, ref listZLDLBMAreaTmp, dScLimit);
                            long lLen = listZLDLBMTmp.Count;
                            long lSc = (long)(Math.Round(Math.Abs(dDiffArea) / dTagAreaLimit));//这里采用四舍五入的方式，
                            long lSc1 = lSc / lLen;
                            long lSc2 = lSc % lLen;
                            for (int j = 0; j < lLen; j++)
                            {
                                strFld = listZLDLBMTmp[j];
                                dArea = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                if (j < lSc2)
                                {
                                    dArea += (lSc1 + 1) * dBalanceSc;
                                    CommApi.xcKeepPoint(ref dArea, (short)shPoint);
                                    DtDes.Rows[i][strFld] = dArea;
                                    dDiffArea -= (lSc1 + 1) * dBalanceSc;
                                    if (Math.Abs(dDiffArea) < dScLimit)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    dArea += lSc1 * dBalanceSc;
                                    CommApi.xcKeepPoint(ref dArea, (short)shPoint);
                                    DtDes.Rows[i][strFld] = dArea;
                                    dDiffArea -= lSc1 * dBalanceSc;
                                    if (Math.Abs(dDiffArea) < dScLimit)
                                    {
                                        break;
                                    }
                                }
                            }
                            if(Math.Abs(dDiffArea) > dScLimit)
                            {
                                BaseServerDebug.yDebugStrTime(string.Format("第{0}行的横向调平存在问题(大于0)", i+1));
                                if (m_statPara.StatLog != null)
                                {
                                    m_statPara.StatLog.WriteLog(string.Format("第{0}行的横向调平存在问题(大于0)", i+1));
                                }
                                return false;
                            }
                        }
                        //2016年12月15日如果前面两步因为某种原因未能进行正常调平，这里同样需要慎重考虑是否能胜任调平
                        if (Math.Abs(dDiffArea) > dScLimit)
                        {
                            // Reached when the row had a gap but no leaf with a positive reference
                            // value, so nothing could absorb it.
                            BaseServerDebug.yDebugStrTime(string.Format("第{0}行的横向调平存在问题", i + 1));
                            if (m_statPara.StatLog != null)
                            {
                                m_statPara.StatLog.WriteLog(string.Format("第{0}行的横向调平存在问题", i + 1));
                            }
                            return false;
                        }
                    }
                    #endregion

                    // Roll-up: each positive leaf is added to its upper column. Upper columns were
                    // zeroed before the rows were read, so they end up as the sum of their leaves
                    // plus any value written between zeroing and reading.
                    for (int j = 0; j < lColumCountZDLB; j++)
                    {
                        strFld = listDlbm[j];
                        dTmp = Convert.ToDouble(DtDes.Rows[i][strFld]);
                        //将图斑的面积大小赋值给上级行政单位
                        if (dTmp > 0)
                        {
                            strFld = m_dic[strFld];
                            if (DtDes.Columns.Contains(strFld))
                            {
                                dArea = Convert.ToDouble(DtDes.Rows[i][strFld]);
                                dArea += dTmp;
                                DtDes.Rows[i][strFld] = dArea;
                            }
                        }
                    }
                }
            }
            catch (Exception exa)
            {
                BaseServerDebug.yDebugStrTime(exa.Message);
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(exa.Message);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 对地类名称由大到小的排序
        /// </summary>
        /// <param name="lstFldName">被排序的列表</param>
        /// <param name="lstAear">被排序的面积</param>
        /// <param name="dAreaLimit">相差的面积值</param>
        /// <returns></returns>
        private bool SortDlbm(ref List<string> lstFldName, ref List<double> lstAear, double dAreaLimit)
        {
            // Sorts the two parallel lists in place by area, largest first, moving names together
            // with areas; null lists or unequal lengths return false and leave them unchanged.
            if (lstFldName == null || lstAear == null)
            {
                return false;
            }
            int iCount = lstFldName.Count;
            int iCount1 = lstAear.Count;
            if (iCount != iCount1)
            {
                return false;
            }
            //提取前后有序的项
            double dArea1 = 0;
            double dArea2 = 0;
            string strTemp1 = "";
            string strTemp2 = "";
            // Exchange sort: position i is compared with every later j and takes any larger area,
            // e.g. [5, 12, 8] becomes [12, 5, 8] after i=0 and [12, 8, 5] after i=1.
            for (int i = 0; i < iCount1 - 1; i++)
            {
                dArea1 = lstAear[i];
                strTemp1 = lstFldName[i];
                for (int j = i + 1; j < iCount1; j++)
                {
                    dArea2 = lstAear[j];
                    strTemp2 = lstFldName[j];
                    // After a swap dArea1 and strTemp1 hold the new value at i, so later j are
                    // compared with it.
                    if(dArea2 > dArea1)
                    {
                        lstAear[i] = dArea2;
                        lstAear[j] = dArea1;

                        lstFldName[i] = strTemp2;
                        lstFldName[j] = strTemp1;

                        dArea1 = dArea2;
                        strTemp1 = strTemp2;
                    }
                    else if(Math.Abs(dArea2 - dArea1) <= dAreaLimit)
                    {
                        // When the later area is not larger but within dAreaLimit, the leaf with
                        // the higher m_dicIndex, that is later in the config, moves forward; if
                        // either leaf has no index the pair keeps its order.
                        if (m_dicIndex.ContainsKey(strTemp2) && m_dicIndex.ContainsKey(strTemp1)
                            && m_dicIndex[strTemp2] > m_dicIndex[strTemp1])
                        {
                            lstAear[i] = dArea2;
                            lstAear[j] = dArea1;

                            lstFldName[i] = strTemp2;
                            lstFldName[j] = strTemp1;

                            dArea1 = dArea2;
                            strTemp1 = strTemp2;
                        }
                    }

                }
            }
            // Callers ignore the result; the lists are used in whatever order they now have.
            return true;
        }

        /// <summary>
        /// 基础统计表调平
        /// </summary>
        /// <param name="strSourTbl">参考表</param>
        /// <param name="strDesTbl">需要被调的表</param>
        /// <param name="aeUnit">面积单位</param>
        /// <param name="ipoint">保留小数位数</param>
        /// <param name="strXzqdm">当前的行政区代码</param>
        /// <returns>权值</returns>
        public override bool BalanceBaseStatTblExSql(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint,
            string strXzqdm)
        {
            // SQL Server form of BalanceBaseStatTblExSqlite: same config read, prefix and row
            // balancing, but with no unit check against tUnit, no supplementary SQL, no paging and
            // no staging table.
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl)
                || string.IsNullOrEmpty(strXzqdm))
            {
                return false;
            }
            strXzqdm = strXzqdm.Replace("'", "''");
            string strRefUnit = "";
            //清耕地面积
            List<string> listLowestFld = new List<string>();
            //坡耕地面积 旱地 水浇地 坡耕地 10
            List<string> listUpperFld = new List<string>();

            List<string> listUpper = new List<string>();
            List<string> listUpper_Lowest = new List<string>();
            // Fills the same shared fields and lists; listUpper again receives the middle-layer
            // names.
            if (!GetBalanceParm(strDesTbl, ref m_strXzqzmj, ref strRefUnit, ref listUpperFld, ref listUpper, ref listLowestFld, ref listUpper_Lowest))
            {
                return false;
            }

            // The staging name is suffixed as in the SQLite path, though this method does not use
            // it afterwards.
            if (aeUnit == AreaUnit.AREA_UNITM2)
            {
                m_strBalanceMidEx += "_P";
            }
            else if (aeUnit == AreaUnit.AREA_UNITMU)
            {
                m_strBalanceMidEx += "_M";
            }
            else if (aeUnit == AreaUnit.AREA_UNIT_G)
            {
                m_strBalanceMidEx += "_G";
            }
            //需要使用的sql语句
            string strTemp = "";
            string strSql = "";
            //临时变量
            List<string> listZlcode = new List<string>();
            List<double> listArea = new List<double>();
            DataTable dtTemp = new DataTable();
            //判定参考表当前数据还有几条记录
            try
            {
                if (string.IsNullOrEmpty(m_strBaseFilter))
                {
                    strSql = string.Format("select count(*) as tt from {0} where 座落单位代码 like '{1}%'", strSourTbl, strXzqdm);
                }
                else
                {
                    strSql = string.Format("select count(*) as tt from {0} where 座落单位代码 like '{1}%' and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                }
                // Existence check on the reference rows; any SQL error is logged and returns false
                // before the table is changed.
                SqlDataAdapter adp_Ref = new SqlDataAdapter(strSql, m_statPara.DbConnectionDes as SqlConnection);
                adp_Ref.Fill(dtTemp);
                adp_Ref.Dispose();
                if (dtTemp.Rows.Count <= 0)
                {
                    if (m_statPara.StatLog != null)
                    {
                        m_statPara.StatLog.WriteLog(
                            string.Format("表格{0}中缺失座落单位代码为{1}的记录", strSourTbl, strXzqdm));
                    }
                    return false;
                }
                dtTemp.Clear();
                dtTemp.Dispose();
                dtTemp = null;
            }
            catch (Exception exa)
            {
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(exa.Message);
                }
                return false;
            }
            try
            {
                DataTable DtSour = new DataTable();
                if (string.IsNullOrEmpty(m_strBaseFilter))
                {
                    // Reference total over the matching reference rows, narrowed by the base
                    // filter when one is set.
                    strTemp = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'", strSourTbl, strXzqdm);
                }
                else
                {
                    strTemp = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                }
                //参考表当前查询区域的土地总面积
                SqlDataAdapter adp_Ref = new SqlDataAdapter(strTemp, m_statPara.DbConnectionDes as SqlConnection);
                adp_Ref.Fill(DtSour);
                adp_Ref.Dispose();

                //表格的内容包括：座落单位代码和土地总面积               
                DataTable DtDes = new DataTable();
                DtDes.Columns.Add("座落单位代码", typeof(String));
                DtDes.Columns.Add("土地总面积", typeof(Double));
                // T-SQL uses substring where SQLite and Oracle use substr; grouping is again on
                // the first 12 characters of 座落单位代码, largest total first.
                strTemp = string.Format("select substring(座落单位代码,1,12) as 座落单位代码 ,sum({0}) AS 土地总面积 "
                    + " from {1} where 座落单位代码 like '{2}%' group by substring(座落单位代码,1,12) order by 土地总面积 desc",
                    m_strXzqzmj, strDesTbl, strXzqdm);
                //需要被调平的列表
                SqlDataAdapter adp_Res = new SqlDataAdapter(strTemp, m_statPara.DbConnectionDes as SqlConnection);
                adp_Res.Fill(DtDes);
                adp_Res.Dispose();
                // BalanceByZLCode first, then BalanceEveryZLSql, which writes each adjusted total
                // directly with UpdaeDataRow.
                BaseServerDebug.yDebugStrTime("用总面积平各个座落");
                //首先用总面积平各个座落
                if (BalanceByZLCode(DtSour, DtDes, aeUnit, ipoint, ref listZlcode, ref listArea) == 0)
                {
                    return false;
                }
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积开始");
                //再用各个座落的总面积平差每一个座落各行的土地总面积
                if (BalanceEveryZLSql(strDesTbl, aeUnit, ipoint, ref listZlcode, ref listArea) == 0)
                {
                    return false;
                }
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积结束");
                DtSour.Clear();
                DtSour.Dispose();
                DtSour = null;
                DtDes.Clear();
                DtDes.Dispose();
                DtDes = null;
            }
            catch (Exception exa)
            {
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(exa.Message);
                }
                return false;
            }

            string strSet = "";
            string strUpdate = "";
            long lTmp = 0;
            // Zeroes every leaf, upper and paired-leaf column with one UPDATE, run only if at
            // least one leaf exists.
            lTmp = listLowestFld.Count;
            strSet = string.Format(" Set ");
            for (int i = 0; i < lTmp; i++)
            {
                strUpdate = listLowestFld[i];
                strUpdate += "=0.00,";
                strSet += strUpdate;
            }
            if (listUpperFld != null)
            {
                if (listUpperFld.Count > 0)
                {
                    for (int j = 0; j < listUpperFld.Count; j++)
                    {
                        strUpdate = listUpperFld[j];
                        strUpdate += "=0.00,";
                        strSet += strUpdate;
                    }
                }
            }
            if (listUpper_Lowest != null)
            {
                if (listUpper_Lowest.Count > 0)
                {
                    for (int j = 0; j < listUpper_Lowest.Count; j++)
                    {
                        strUpdate = listUpper_Lowest[j];
                        strUpdate += "=0.00,";
                        strSet += strUpdate;
                    }
                }
            }
            strSet = strSet.Substring(0, strSet.Length - 1);

            try
            {
                strSql = "";
                strSql = string.Format("update {0}{1}", strDesTbl, strSet);
                if (lTmp > 0)
                {
                    CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
                }
                strSql = "";
                // Reference and target are read whole with the same ORDER BY, group fields or
                // 座落单位代码,权属单位代码, so BalanceEveryRowToDlbm can pair them by position.
                if (string.IsNullOrWhiteSpace(m_strGroupFld))
                {
                    strSql = string.Format("select * from {0} order by 座落单位代码,权属单位代码", strDesTbl);
                }
                else
                {
                    strSql = string.Format("select * from {0} order by {1}", strDesTbl, m_strGroupFld);
                }
                // The reference comes from the sibling table whose name has _GQ or _MU plus ipoint
                // replaced with _PM plus the same ipoint.
                strSql = strSql.Replace(string.Format("_GQ{0}",ipoint), string.Format("_PM{0}", ipoint));
                strSql = strSql.Replace(string.Format("_MU{0}", ipoint), string.Format("_PM{0}", ipoint));
                DataTable dtSourTT = new DataTable();
                SqlDataAdapter adpSourTT = new SqlDataAdapter(strSql, m_statPara.DbConnectionDes as SqlConnection);
                adpSourTT.Fill(dtSourTT);
                adpSourTT.Dispose();

                strSql = "";
                if (string.IsNullOrWhiteSpace(m_strGroupFld))
                {
                    strSql = string.Format("select * from {0} order by 座落单位代码,权属单位代码", strDesTbl);
                }
                else
                {
                    strSql = string.Format("select * from {0} order by {1}", strDesTbl, m_strGroupFld);
                }
                DataTable dtSour = new DataTable();
                SqlDataAdapter adpSour = new SqlDataAdapter(strSql, m_statPara.DbConnectionDes as SqlConnection);
                adpSour.Fill(dtSour);
                adpSour.Dispose();

                //横向各行调平
                if (aeUnit != AreaUnit.AREA_UNITM2)
                {
                    // Row balancing is skipped for AREA_UNITM2; in both cases the table is then
                    // emptied and refilled from dtSour.
                    if (!BalanceEveryRowToDlbm(strDesTbl, dtSourTT, dtSour, listLowestFld, ipoint))
                    {
                        return false;
                    }
                }
                strSql = string.Format("delete from {0}", strDesTbl);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
                // Rows are written back in dtSour's order through CommApi.InsertIntoDb.
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dtSour, strDesTbl);
            }
            catch (Exception exa)
            {
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(exa.Message);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 基础统计表调平
        /// </summary>
        /// <param name="strSourTbl">参考表</param>
        /// <param name="strDesTbl">需要被调的表</param>
        /// <param name="aeUnit">面积单位</param>
        /// <param name="ipoint">保留小数位数</param>
        /// <param name="strXzqdm">当前的行政区代码</param>
        /// <returns>权值</returns>
        public override bool BalanceBaseStatTblExOracle(string strSourTbl, string strDesTbl, AreaUnit aeUnit, int ipoint,
            string strXzqdm)
        {
            // Oracle form of BalanceBaseStatTblExSql: the same steps with Oracle adapters, substr
            // for the 12-character prefix and BalanceEveryZLOracle for the per-row totals.
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl)
                || string.IsNullOrEmpty(strXzqdm))
            {
                return false;
            }
            strXzqdm = strXzqdm.Replace("'", "''");
            string strRefUnit = "";
            //清耕地面积
            List<string> listLowestFld = new List<string>();
            //坡耕地面积 旱地 水浇地 坡耕地 10
            List<string> listUpperFld = new List<string>();

            List<string> listUpper = new List<string>();
            List<string> listUpper_Lowest = new List<string>();
            // Fills the same shared fields and lists as in the other entries.
            if (!GetBalanceParm(strDesTbl, ref m_strXzqzmj, ref strRefUnit, ref listUpperFld, ref listUpper, ref listLowestFld, ref listUpper_Lowest))
            {
                return false;
            }

            if (aeUnit == AreaUnit.AREA_UNITM2)
            {
                m_strBalanceMidEx += "_P";
            }
            else if (aeUnit == AreaUnit.AREA_UNITMU)
            {
                m_strBalanceMidEx += "_M";
            }
            else if (aeUnit == AreaUnit.AREA_UNIT_G)
            {
                m_strBalanceMidEx += "_G";
            }
            //需要使用的sql语句
            string strTemp = "";
            string strSql = "";
            //临时变量
            List<string> listZlcode = new List<string>();
            List<double> listArea = new List<double>();
            DataTable dtTemp = new DataTable();
            //判定参考表当前数据还有几条记录
            try
            {
                if (string.IsNullOrEmpty(m_strBaseFilter))
                {
                    strSql = string.Format("select count(*) as tt from {0} where 座落单位代码 like '{1}%'", strSourTbl, strXzqdm);
                }
                else
                {
                    strSql = string.Format("select count(*) as tt from {0} where 座落单位代码 like '{1}%' and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                }
                // Existence check on the reference rows as in the other entries; errors are logged
                // and return false.
                OracleDataAdapter adp_Ref = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);
                adp_Ref.Fill(dtTemp);
                adp_Ref.Dispose();
                if (dtTemp.Rows.Count <= 0)
                {
                    if (m_statPara.StatLog != null)
                    {
                        m_statPara.StatLog.WriteLog(
                            string.Format("表格{0}中缺失座落单位代码为{1}的记录", strSourTbl, strXzqdm));
                    }
                    return false;
                }
                dtTemp.Clear();
                dtTemp.Dispose();
                dtTemp = null;
            }
            catch (Exception exa)
            {
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(exa.Message);
                }
                return false;
            }
            try
            {
                DataTable DtSour = new DataTable();
                if (string.IsNullOrEmpty(m_strBaseFilter))
                {
                    strTemp = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%'", strSourTbl, strXzqdm);
                }
                else
                {
                    strTemp = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like '{1}%' and {2}", strSourTbl, strXzqdm, m_strBaseFilter);
                }
                //参考表当前查询区域的土地总面积
                OracleDataAdapter adp_Ref = new OracleDataAdapter(strTemp, m_statPara.DbConnectionDes as OracleConnection);
                adp_Ref.Fill(DtSour);
                adp_Ref.Dispose();

                //表格的内容包括：座落单位代码和土地总面积               
                DataTable DtDes = new DataTable();
                DtDes.Columns.Add("座落单位代码", typeof(String));
                DtDes.Columns.Add("土地总面积", typeof(Double));
                // Prefix totals of the target table, largest first, for BalanceByZLCode.
                strTemp = string.Format("select substr(座落单位代码,1,12) as 座落单位代码 ,sum({0}) AS 土地总面积 "
                    + " from {1} where 座落单位代码 like '{2}%' group by substr(座落单位代码,1,12) order by 土地总面积 desc",
                    m_strXzqzmj, strDesTbl, strXzqdm);
                //需要被调平的列表
                OracleDataAdapter adp_Res = new OracleDataAdapter(strTemp, m_statPara.DbConnectionDes as OracleConnection);
                adp_Res.Fill(DtDes);
                adp_Res.Dispose();
                BaseServerDebug.yDebugStrTime("用总面积平各个座落");
                //首先用总面积平各个座落
                if (BalanceByZLCode(DtSour, DtDes, aeUnit, ipoint, ref listZlcode, ref listArea) == 0)
                {
                    return false;
                }
                // Per-row totals under each prefix are adjusted and written by
                // BalanceEveryZLOracle.
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积开始");
                //再用各个座落的总面积平差每一个座落各行的土地总面积
                if (BalanceEveryZLOracle(strDesTbl, aeUnit, ipoint, ref listZlcode, ref listArea) == 0)
                {
                    return false;
                }
                BaseServerDebug.yDebugStrTime("平差每一个座落各行的土地总面积结束");
                DtSour.Clear();
                DtSour.Dispose();
                DtSour = null;
                DtDes.Clear();
                DtDes.Dispose();
                DtDes = null;
            }
            catch (Exception exa)
            {
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(exa.Message);
                }
                return false;
            }

            string strSet = "";
            string strUpdate = "";
            long lTmp = 0;
            lTmp = listLowestFld.Count;
            strSet = string.Format(" Set ");
            for (int i = 0; i < lTmp; i++)
            {
                strUpdate = listLowestFld[i];
                strUpdate += "=0.00,";
                strSet += strUpdate;
            }
            if (listUpperFld != null)
            {
                if (listUpperFld.Count > 0)
                {
                    for (int j = 0; j < listUpperFld.Count; j++)
                    {
                        strUpdate = listUpperFld[j];
                        strUpdate += "=0.00,";
                        strSet += strUpdate;
                    }
                }
            }
            if (listUpper_Lowest != null)
            {
                if (listUpper_Lowest.Count > 0)
                {
                    for (int j = 0; j < listUpper_Lowest.Count; j++)
                    {
                        strUpdate = listUpper_Lowest[j];
                        strUpdate += "=0.00,";
                        strSet += strUpdate;
                    }
                }
            }
            strSet = strSet.Substring(0, strSet.Length - 1);

            try
            {
                strSql = "";
                strSql = string.Format("update {0}{1}", strDesTbl, strSet);
                // The zeroing UPDATE runs only when there is at least one leaf column.
                if (lTmp > 0)
                {
                    CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
                }
                strSql = "";
                if (string.IsNullOrWhiteSpace(m_strGroupFld))
                {
                    strSql = string.Format("select * from {0} order by 座落单位代码,权属单位代码", strDesTbl);
                }
                else
                {
                    strSql = string.Format("select * from {0} order by {1}", strDesTbl, m_strGroupFld);
                }
                // Reference copy from the _PM sibling table, with the same decimal count.
                strSql = strSql.Replace(string.Format("_GQ{0}",ipoint), string.Format("_PM{0}", ipoint));
                strSql = strSql.Replace(string.Format("_MU{0}", ipoint), string.Format("_PM{0}", ipoint));
                DataTable dtSourTT = new DataTable();
                OracleDataAdapter adpSourTT = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);
                adpSourTT.Fill(dtSourTT);
                adpSourTT.Dispose();

                strSql = "";
                if (string.IsNullOrWhiteSpace(m_strGroupFld))
                {
                    strSql = string.Format("select * from {0} order by 座落单位代码,权属单位代码", strDesTbl);
                }
                else
                {
                    strSql = string.Format("select * from {0} order by {1}", strDesTbl, m_strGroupFld);
                }
                DataTable dtSour = new DataTable();
                OracleDataAdapter adpSour = new OracleDataAdapter(strSql, m_statPara.DbConnectionDes as OracleConnection);
                adpSour.Fill(dtSour);
                adpSour.Dispose();

                //横向各行调平
                if(aeUnit != AreaUnit.AREA_UNITM2)
                {
                    // Rows are paired by position, so both selects share the ORDER BY above.
                    if (!BalanceEveryRowToDlbm(strDesTbl, dtSourTT, dtSour, listLowestFld, ipoint))
                    {
                        return false;
                    }
                }
                // Replaces the table contents with the balanced rows held in dtSour.
                strSql = string.Format("delete from {0}", strDesTbl);
                CommApi.ExecuteSQL(m_statPara.DbConnectionDes, strSql, null);
                CommApi.InsertIntoDb(m_statPara.DbConnectionDes, dtSour, strDesTbl);
            }
            catch (Exception exa)
            {
                if (m_statPara.StatLog != null)
                {
                    m_statPara.StatLog.WriteLog(exa.Message);
                }
                return false;
            }
            return true;
        }
    }
}
