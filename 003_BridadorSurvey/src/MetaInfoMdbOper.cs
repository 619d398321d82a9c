/*
 * Gives access to the business database's data-dictionary table and turns its rows into code
 * lookups. A single lazily created instance holds a CBaseOleDb connection set from the current
 * application's connection string, and GetDtByWhereClause opens a table, reads it and closes it
 * again. GetCode filters the cached BRIDADOR_DATADICTIONARY table by code type, subject and
 * optional code or name. GetCodeAndNameTable reloads that cache on every call, then builds a
 * code/name hashtable plus a sort-order map used to fill drop-downs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bridador.BaseOper;
using System.Collections;
using MapGIS.PluginEngine;
using Bridador.Survey.GIS;
using System.Windows.Forms;
using System.Data.SQLite;
using Bridador.BaseGisOper;
using Bridador.BaseDC;
using Bridador.DataCheck.DataCheck;
using Bridador.Subject;
using Bridador.MGBaseSurvey.MGGeoParseSurvey;
using Bridador.GisOper;
using MapGIS.GeoDataBase;
using Bridador.BaseSurvey;
namespace Bridador.Survey
{
    /// <summary>
    /// 用于描述类  MetaInfoMdbOper 的逻辑实现类。
    /// 
    /// 说明：
    ///     1、不修改此文件中的类名；
    /// </summary>
    public class MetaInfoMdbOper
    {
        /// <summary>
        /// 实例
        /// </summary>
        public static MetaInfoMdbOper DataSourceInfo
        {
            // Created on first access and reused afterwards, so the connection string is read only
            // once per process.
            get
            {
                if (m_MetaInfoMdbOper == null)
                {
                    m_MetaInfoMdbOper = new MetaInfoMdbOper();
                }
                return m_MetaInfoMdbOper;
            }
        }
        private static MetaInfoMdbOper m_MetaInfoMdbOper = null;

        private readonly CBaseOleDb m_BaseOleDb = null;
        /// <summary>
        /// Cached copy of the whole dictionary table; GetCode fills it only when it is null, while
        /// GetCodeAndNameTable replaces it each time.
        /// </summary>
        private System.Data.DataTable m_DicTableDt = null;
        #region 构造函数、析构函数
        private MetaInfoMdbOper()
        {
            m_BaseOleDb = new CBaseOleDb();
            IApplication app = BaseGlobalOper.bridadorGetCurApplication();
            string strConnectionString = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr(app);
            m_BaseOleDb.SetConnection(strConnectionString);
            DebugTool.yDebugStrTime("当前业务数据data.mdb连接字符串:" + strConnectionString);
        }
        #endregion 构造函数、析构函数

        /// <summary>
        /// 根据表名和where条件获取访问数据库的数据信息
        /// </summary>
        /// <param name="tbName">表名</param>
        /// <param name="whereClause">where条件语句</param>
        /// <returns></returns>
        public System.Data.DataTable GetDtByWhereClause(string tbName, string whereClause="")
        {
            // Whitespace-only names are rejected like null or empty ones.
            if (string.IsNullOrEmpty(tbName)||string.IsNullOrEmpty(tbName.Trim()))
            {
                return null;
            }
            bool bIsSuccOpen= m_BaseOleDb.OpenTbl(tbName);
            if (!bIsSuccOpen)
            {
                return null;
            }
            System.Data.DataTable dt = m_BaseOleDb.GetDataTable(whereClause);
            m_BaseOleDb.Close();
            return dt;
        }
        //获取代码Clone    参数：数据字典专题描述   代码类型  代码   代码名称
        public System.Data.DataTable GetCode(string strSpecial, string strCodeType, string strCode = "", string strName = "")
        {
            // The filter always matches 代码类型 and 专题描述 and adds 代码 and/or 代码名称 only when given,
            // e.g. strCode "A1" with no name adds 代码='A1'; values are inserted between quotes as
            // passed.
            string strWhereClause = "";
            if ((string.IsNullOrEmpty(strCode)) && (string.IsNullOrEmpty(strName)))
            {
                strWhereClause = string.Format("{0}='{1}' and {2}='{3}'", "代码类型", strCodeType,"专题描述",strSpecial);
            }
            else if ((!string.IsNullOrEmpty(strCode)) && (string.IsNullOrEmpty(strName)))
            {
                strWhereClause = string.Format("{0}='{1}' and {2}='{3}' and {4}='{5}'", "代码类型", strCodeType, "专题描述", strSpecial, "代码", strCode);
            }
            else if ((string.IsNullOrEmpty(strCode)) && (!string.IsNullOrEmpty(strName)))
            {
                strWhereClause = string.Format("{0}='{1}' and {2}='{3}' and {4}='{5}'", "代码类型", strCodeType, "专题描述", strSpecial, "代码名称", strName);
            }
            else
            {
                strWhereClause = string.Format("{0}='{1}' and {2}='{3}' and {4}='{5}' and {6}='{7}'", "代码类型", strCodeType, "专题描述", strSpecial, "代码", strCode, "代码名称", strName);
            }
            if (m_DicTableDt == null)
            {
                m_DicTableDt = GetDtByWhereClause("BRIDADOR_DATADICTIONARY", "");
            }
            if (m_DicTableDt == null) return null;
            System.Data.DataRow[] rows = m_DicTableDt.Select(strWhereClause, "代码 ASC");//返回的数组是按照代码升序排列返回
            System.Data.DataTable dt = new System.Data.DataTable();
            // Clone copies only the schema; matching rows are imported into it, and no match
            // returns null rather than an empty table.
            dt = m_DicTableDt.Clone();
            if (rows.Count() > 0)
            {
                foreach (System.Data.DataRow row in rows)
                {
                    dt.ImportRow(row);
                }
                return dt;
            }
            else
            {
                return null;
            }
        }

        //key为0时输出代码名称到代码的表,key为1时输出代码到代码名称的表
        public Hashtable GetCodeAndNameTable(string strSpecial, string strCodeType, int key, out Dictionary<int, string> dicsx)
        {
            // dicsx is a fresh dictionary even when null is returned, so callers may iterate it
            // without a null check.
            dicsx = new Dictionary<int, string>();
            // Rereading on every call also refreshes the cache that GetCode filters next.
            m_DicTableDt = GetDtByWhereClause("BRIDADOR_DATADICTIONARY", "");
            if (m_DicTableDt == null || m_DicTableDt.Rows.Count <= 0)
            {
                return null;
            }

            Hashtable MyHash = new Hashtable();
            System.Data.DataTable dt = new System.Data.DataTable();
            dt = GetCode(strSpecial, strCodeType, "", "");
            if (dt == null || dt.Rows.Count <= 0)
            {
                // An unmatched code type gives an empty table, not null; null only means the
                // dictionary table was unavailable or empty.
                return MyHash;
            }
            int Count = dt.Rows.Count;//行数
            if (key == 0)
            {
                for (int i = 0; i < Count; i++)
                {
                    // A repeated 代码名称 keeps the code of its first row.
                    if (MyHash.ContainsKey(dt.Rows[i]["代码名称"].ToString()))
                    {
                        continue;
                    }
                    else
                    {
                        //计算机分类代码转中文分类不可使用双字代码
                        string aCode = dt.Rows[i]["代码"].ToString();
                        int sx = 0;
                        // A missing or non-numeric 排序 parses to 0; dicsx keeps only the first row
                        // per 排序 value, so it can hold fewer entries than the hashtable.
                        int.TryParse(dt.Rows[i]["排序"].ToString(), out sx);
                        // For code type 地类代码, two-character codes other than "09" are left out of
                        // both outputs: "01" is skipped, while "09" and "0101" are kept.
                        if (strCodeType == "地类代码" && aCode.Length == 2 && aCode != "09")
                        {
                            continue;
                        }
                        MyHash.Add(dt.Rows[i]["代码名称"].ToString(), aCode);
                        if (!dicsx.ContainsKey(sx))
                        {
                            dicsx.Add(sx, dt.Rows[i]["代码名称"].ToString());
                        }
                    }
                }
            }
            else if (key == 1)
            {
                for (int i = 0; i < Count; i++)
                {
                    // A repeated 代码 keeps the name of its first row.
                    if (MyHash.ContainsKey(dt.Rows[i]["代码"].ToString()))
                    {
                        continue;
                    }
                    else
                    {
                        //计算机分类代码转中文分类不可使用双字代码
                        string aCode = dt.Rows[i]["代码"].ToString();
                        int sx = 0;
                        int.TryParse(dt.Rows[i]["排序"].ToString(), out sx);
                        // Same 地类代码 exclusion as in the key 0 branch.
                        if (strCodeType == "地类代码" && aCode.Length == 2 && aCode != "09")
                        {
                            continue;
                        }
                        // Unlike key 0, this branch maps code to name and records codes, not
                        // names, in dicsx.
                        MyHash.Add(dt.Rows[i]["代码"].ToString(), dt.Rows[i]["代码名称"].ToString());
                        if (!dicsx.ContainsKey(sx))
                        {
                            dicsx.Add(sx, dt.Rows[i]["代码"].ToString());
                        }
                    }
                }
            }
            else
            {
                // Any key other than 0 or 1 returns an empty table and an empty dicsx.
                return MyHash;
            }
            return MyHash;
        }
    }
}
