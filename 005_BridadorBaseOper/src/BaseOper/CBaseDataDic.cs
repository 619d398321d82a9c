/*
 * Builds code-table lookups on CBaseOleDb: each class opens a fixed or given table and reads a
 * named field from the first matching row. Values are placed in single-quoted SQL literals with
 * embedded quotes doubled. Lookups give an empty string or an empty result when the table is not
 * open or nothing matches.
 */
using System;
using System.Collections;
using System.Data;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 数据字典表（BRIDADOR_DATADICTIONARY：代码类型、代码、代码名称，可有排序、专题简称）及同结构的代码表
    /// </summary>
    public class CBaseDataDic : CBaseOleDb
    {
        public CBaseDataDic(string strTblName, string strConn)
            : base(strTblName, strConn)
        {
        }

        /// <summary>
        /// 某代码类型的全部记录；strSubject不为空且表有专题简称字段时只取该专题
        /// </summary>
        public DataTable GetDataTableByCodeType(string strCodeType, string strSubject)
        {
            // A table that failed to open gives null here, which GetDicCode_NameByCodeType turns
            // into an empty Hashtable.
            if (!m_bTblOpen)
            {
                return null;
            }
            string strWhere = string.Format("代码类型='{0}'", Quote(strCodeType));
            // HasColumn runs an extra empty query on every call to check for the optional 专题简称
            // column. On tables without that column, the subject filter is skipped.
            if (!string.IsNullOrEmpty(strSubject) && HasColumn("专题简称"))
            {
                strWhere += string.Format(" and 专题简称='{0}'", Quote(strSubject));
            }
            return GetDataTable(strWhere);
        }

        /// <summary>
        /// 某代码类型的代码到名称的对照表
        /// </summary>
        public Hashtable GetDicCode_NameByCodeType(string strCodeType, string strSubject = null)
        {
            Hashtable ht = new Hashtable();
            DataTable dt = GetDataTableByCodeType(strCodeType, strSubject);
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    string strCode = row["代码"].ToString();
                    // For a repeated code, only the first row in query order is kept.
                    if (!ht.ContainsKey(strCode))
                    {
                        ht.Add(strCode, row["代码名称"].ToString());
                    }
                }
            }
            return ht;
        }

        /// <summary>
        /// 按代码与代码类型取名称，没有时返回空串
        /// </summary>
        public string GetNameByCodeandType(string strCode, string strCodeType)
        {
            return GetValue("代码名称", string.Format("代码='{0}' and 代码类型='{1}'", Quote(strCode), Quote(strCodeType)));
        }

        /// <summary>
        /// 按名称与代码类型取代码，没有时返回空串
        /// </summary>
        public string GetCodeByNameAndType(string strName, string strCodeType)
        {
            return GetValue("代码", string.Format("代码名称='{0}' and 代码类型='{1}'", Quote(strName), Quote(strCodeType)));
        }

        /// <summary>
        /// 当前表中满足条件的第一条记录的字段值，没有时返回空串
        /// </summary>
        protected string GetValue(string strFld, string strWhere)
        {
            DataTable dt = GetDataTable(strWhere);
            // A missing field, an empty result or a failed query all give an empty string, and a
            // DBNull value also becomes an empty string through ToString.
            if (dt == null || dt.Rows.Count == 0 || !dt.Columns.Contains(strFld))
            {
                return "";
            }
            return dt.Rows[0][strFld].ToString();
        }

        private bool HasColumn(string strFld)
        {
            // The condition 1=0 returns no rows but still carries the table's column list.
            DataTable dt = GetDataTable("1=0");
            return dt != null && dt.Columns.Contains(strFld);
        }

        protected static string Quote(string strValue)
        {
            // Doubling the quotes keeps the value inside its literal: a'b becomes a''b, and null
            // becomes an empty literal.
            return (strValue ?? "").Replace("'", "''");
        }
    }

    /// <summary>
    /// 行政区索引表BRIDADOR_REGIONINDEX（行政区代码、行政区名称）
    /// </summary>
    public class CBaseRegionIndex : CBaseDataDic
    {
        public CBaseRegionIndex(string strConn)
            : base("BRIDADOR_REGIONINDEX", strConn)
        {
        }

        /// <summary>
        /// 按行政区代码取名称，没有时返回空串
        /// </summary>
        public string GetNameByCode(string strCode)
        {
            return GetValue("行政区名称", string.Format("行政区代码='{0}'", Quote(strCode)));
        }
    }

    /// <summary>
    /// 单位代码表BRIDADOR_REGIONCODE（代码、代码名称）
    /// </summary>
    public class CBaseDataUnit : CBaseDataDic
    {
        public CBaseDataUnit(string strConn)
            : base("BRIDADOR_REGIONCODE", strConn)
        {
        }

        /// <summary>
        /// 按代码取名称，没有时返回空串
        /// </summary>
        public string GetNameByCode(string strCode)
        {
            return GetValue("代码名称", string.Format("代码='{0}'", Quote(strCode)));
        }
    }
}
