/*
 * Extends RegionTool with code padding, the per-level code lengths from the code length XML,
 * code-to-name lookups and a name update. Names asked for through GetNameByCode are cached per
 * instance in m_dicName. UpdateNameByCode writes to the data center's region index table and
 * leaves that cache as it is. ReloadTable clears the cache, so later lookups go back to the base
 * class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using Bridador.BaseDC;
using Bridador.BaseDC.XzDw;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.BaseOneMap
{
    /// <summary>
    /// 行政区划工具：代码补位、各级代码长度、代码名称对照(带缓存)
    /// </summary>
    public class BaseRegionTool : RegionTool
    {
        private readonly Dictionary<string, string> m_dicName = new Dictionary<string, string>();

        /// <summary>
        /// 代码右补0到iLength位(超长不截)，如AdjustCode("110101",9)为110101000
        /// </summary>
        public static string AdjustCode(string strCode, int iLength)
        {
            // A null code becomes all zeros, and a code longer than iLength is kept as it is, e.g.
            // AdjustCode("1101101",6) stays 1101101.
            return (strCode ?? "").Trim().PadRight(iLength, '0');
        }

        /// <summary>
        /// 各级代码长度(省、市、县、乡镇、村、组)，取自RegionCodeLength.xml
        /// </summary>
        public static List<int> GetRegionLength()
        {
            RegionCodeLengthXml xml = new RegionCodeLengthXml();
            if (!xml.Load())
            {
                // null means the XML could not be loaded, which is different from an empty list.
                return null;
            }
            xml.Apply();
            List<int> lstLen = new List<int>();
            foreach (string strKey in new[] { "ProvinceLength", "CityLength", "CountryLength", "CountrySideLength", "VillageLength", "GroupLength" })
            {
                int iLen;
                // A key whose value is not an integer is skipped, so the list can be shorter than
                // six and later levels move up a position.
                if (int.TryParse(xml[strKey], out iLen))
                {
                    lstLen.Add(iLen);
                }
            }
            return lstLen;
        }

        /// <summary>
        /// 行政区索引表(strConn所指库的BRIDADOR_REGIONINDEX)代码到名称的对照；iCodeLen大于0时只取该长度的代码，
        /// strParent不空时只取其下级
        /// </summary>
        public static Hashtable GetHashTable(int iCodeLen, string strParent, string strConn)
        {
            Hashtable ht = new Hashtable();
            CBaseRegionIndex regionIndex = new CBaseRegionIndex(strConn);
            DataTable dt = regionIndex.GetDataTable("");
            regionIndex.Close();
            if (dt == null)
            {
                return ht;
            }
            foreach (DataRow row in dt.Rows)
            {
                string strCode = row["行政区代码"].ToString();
                // Only the first row for a code is kept, since a later duplicate would make
                // Hashtable.Add throw.
                if ((iCodeLen > 0 && strCode.Length != iCodeLen) || (!string.IsNullOrEmpty(strParent) && !strCode.StartsWith(strParent)) || ht.ContainsKey(strCode))
                {
                    continue;
                }
                ht.Add(strCode, row["行政区名称"].ToString());
            }
            return ht;
        }

        /// <summary>
        /// 代码对应的名称(先查缓存)
        /// </summary>
        public new string GetNameByCode(string strCode, string strYear = null)
        {
            // A null year gives the key "code|", so that lookup is cached apart from any named
            // year.
            string strKey = strCode + "|" + strYear;
            string strName;
            if (!m_dicName.TryGetValue(strKey, out strName))
            {
                strName = base.GetNameByCode(strCode, strYear);
                // Whatever the base returns is stored, so a name changed in the table is seen only
                // after ReloadTable.
                m_dicName[strKey] = strName;
            }
            return strName;
        }

        /// <summary>
        /// 改行政区索引表中该代码的名称
        /// </summary>
        public bool UpdateNameByCode(string strCode, string strName)
        {
            // The values go in as parameters; the table and column names come from constants.
            string strSql = string.Format("UPDATE {0} SET [{1}]=@name WHERE [{2}]=@code", XzqIndexTable.strTable, FN_COMM_MG.strXzqmc, FN_COMM_MG.strXzqdm);
            using (SQLiteConnection conn = Bridador.BaseDC.DC.DcDataBase.Open())
            using (SQLiteCommand cmd = new SQLiteCommand(strSql, conn))
            {
                cmd.Parameters.AddWithValue("@name", strName ?? "");
                cmd.Parameters.AddWithValue("@code", strCode ?? "");
                // True only when at least one row was changed.
                return cmd.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// 清空名称缓存，下次从库中重读
        /// </summary>
        public void ReloadTable()
        {
            m_dicName.Clear();
        }
    }
}
