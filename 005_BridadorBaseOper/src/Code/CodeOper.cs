/*
 * Looks up a code by its display name in a data dictionary table in the system database. A
 * CBaseDataDic is created lazily on the first lookup and reused until CloseDbConnection releases
 * it; after that, the next lookup creates a new one.
 */
using Bridador.BaseOper;

namespace Bridador.Code
{
    /// <summary>
    /// 代码与名称的转换：查系统库的数据字典BRIDADOR_DATADICTIONARY
    /// </summary>
    public class CodeOper
    {
        private CBaseDataDic m_dic = null;

        /// <summary>
        /// 专题strSubject中代码类型strCodeType下名称strName的代码，没有时返回空串
        /// </summary>
        public string GetCodeByName(string strSubject, string strCodeType, string strName)
        {
            if (string.IsNullOrEmpty(strName))
            {
                return "";
            }
            if (m_dic == null)
            {
                // The dictionary object is created only on the first lookup with a non-empty name.
                m_dic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", BaseDb.acGetSysDBConnectString());
            }
            System.Data.DataTable dt = m_dic.GetDataTableByCodeType(strCodeType, strSubject);
            if (dt == null)
            {
                return "";
            }
            foreach (System.Data.DataRow row in dt.Rows)
            {
                // The name must match exactly and case-sensitively, and the first matching row
                // wins.
                if (row["代码名称"].ToString() == strName)
                {
                    return row["代码"].ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        public void CloseDbConnection()
        {
            if (m_dic != null)
            {
                m_dic.Close();
                // Setting the field back to null lets a later GetCodeByName open the dictionary
                // again.
                m_dic = null;
            }
        }
    }
}
