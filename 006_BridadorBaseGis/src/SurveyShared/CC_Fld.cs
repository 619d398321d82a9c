/*
 * Builds code-and-name lists for dropdowns from a data-dictionary table, using the current system
 * subject and the current application's connection string. The constructor selects the rows for
 * one code type, sorts them, and appends each code/name pair through AddItem. GetNameByCode and
 * GetCodeByName then scan the list in insertion order. The two subclasses let the base constructor
 * query the dictionary first, then clear the list and refill it with fixed land-class codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bridador.BaseOper;
using Bridador.BaseGisOper;

namespace Bridador
{
    //下拉列表的代码与名称,从数据字典中取得
    public partial class CC_Fld
    {
        /// <summary>
        /// Public, so callers can read or replace the list. Both AddItem overloads recreate it if
        /// it was set to null, and both lookups return null while it is null.
        /// </summary>
        public List<CmbContent> m_list = new List<CmbContent>();
        private string m_strCodeType = "";

        public CC_Fld(string strCodeType)
        {
            m_strCodeType = strCodeType;
            // Subject and connection string come from global state for the current application, so
            // that state must be set before any instance is created.
            string strSubject = BaseGlobalOper.bridadorGetCurSystemSubject();
            string strConn = BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
            CBaseDataDic dataDic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", strConn);
            // Rows are filtered by both the code type and the current subject.
            DataTable dt = dataDic.GetDataTableByCodeType(strCodeType, strSubject);
            // With no table the list stays empty, so every lookup returns null.
            if (dt == null) return;
            DataRow[] rows = null;
            if (dt.Columns.Contains("排序"))
            {
                // Sorts by the order column when it exists and then by code, so the dropdown order
                // follows the dictionary.
                rows = dt.Select("1=1", "排序,代码");
            }
            else
            {
                rows = dt.Select("1=1", "代码");
            }
            for (int i = 0; i < rows.Length; i++)
            {
                // Duplicate codes are not rejected. When a code appears twice, a lookup finds only
                // the first entry.
                AddItem(rows[i]["代码"].ToString(), rows[i]["代码名称"].ToString());
            }
        }

        /// <summary>
        /// Appends without a duplicate check, so insertion order decides which entry a lookup
        /// finds.
        /// </summary>
        public void AddItem(CmbContent cmbContent)
        {
            if (m_list == null)
            {
                m_list = new List<CmbContent>();
            }
            m_list.Add(cmbContent);
        }

        public void AddItem(string strCode, string strName)
        {
            if (m_list == null)
            {
                m_list = new List<CmbContent>();
            }
            // Wraps the pair in a new CmbContent and hands it to the other overload, so every
            // addition goes through one path.
            CmbContent tem = new CmbContent();
            tem.strCode = strCode;
            tem.strName = strName;
            AddItem(tem);
        }

        public string GetNameByCode(string strCode)
        {
            // The first match wins and case is ignored. Null input or no match gives null.
            if (string.IsNullOrEmpty(strCode) || m_list == null) return null;
            for (int i = 0; i < m_list.Count; i++)
            {
                // Ignore-case comparison, so "a1" and "A1" match the same entry.
                if (string.Compare(strCode, m_list[i].strCode, true) == 0)
                    return m_list[i].strName;
            }
            return null;
        }

        public string GetCodeByName(string strName)
        {
            // Mirrors GetNameByCode in reverse: names are compared ignoring case, the first match
            // is returned, and empty input or no match gives null.
            if (string.IsNullOrEmpty(strName) || m_list == null) return null;
            for (int i = 0; i < m_list.Count; i++)
            {
                if (string.Compare(strName, m_list[i].strName, true) == 0)
                    return m_list[i].strCode;
            }
            return null;
        }
    }

    //土地分类编码
    public class CC_Tdflbm : CC_Fld
    {
        /// <summary>
        /// The base constructor still reads the dictionary, and the list is then replaced with this
        /// fixed set.
        /// </summary>
        public CC_Tdflbm(string strCodeType)
            : base(strCodeType)
        {
            // Clear keeps the same list instance and drops the rows read from the dictionary. For
            // example, with this list GetNameByCode("103") returns 街巷.
            if (m_list != null)
            {
                m_list.Clear();
            }
            AddItem("05", "商服用地");
            AddItem("06", "工矿仓储用地");
            AddItem("07", "住宅用地");
            AddItem("08", "公共管理与公共服务用地");
            AddItem("09", "特殊用地");
            AddItem("103", "街巷");
            AddItem("121", "空闲");
        }
    }

    //二级地类编码
    public class CC_EjDlbm : CC_Fld
    {
        /// <summary>
        /// Fixed second-level land-class list. Two-digit codes are the first-level groups and
        /// three-digit codes sit under them.
        /// </summary>
        public CC_EjDlbm(string strCodeType)
            : base(strCodeType)
        {
            if (m_list != null)
            {
                m_list.Clear();
            }
            // Call order sets the dropdown order, with each two-digit group listed before its
            // three-digit children. Every code here is unique, so GetNameByCode("103") returns
            // 街巷用地, whatever the dictionary held.
            AddItem("01", "耕地");
            AddItem("011", "水田");
            AddItem("012", "水浇地");
            AddItem("013", "旱地");
            AddItem("02", "园地");
            AddItem("021", "果园");
            AddItem("022", "茶园");
            AddItem("023", "其他园地");
            AddItem("03", "林地");
            AddItem("031", "有林地");
            AddItem("032", "灌木林地");
            AddItem("033", "其他林地");
            AddItem("04", "草地");
            AddItem("041", "天然牧草地");
            AddItem("042", "人工牧草地");
            AddItem("043", "其他草地");
            AddItem("10", "交通运输用地");
            AddItem("101", "铁路用地");
            AddItem("102", "公路用地");
            AddItem("103", "街巷用地");
            AddItem("104", "农村道路");
            AddItem("105", "机场用地");
            AddItem("106", "港口码头用地");
            AddItem("107", "管道运输用地");
            AddItem("11", "水域及水利设施用地");
            AddItem("111", "河流水面");
            AddItem("112", "湖泊水面");
            AddItem("113", "水库水面");
            AddItem("114", "坑塘水面");
            AddItem("115", "沿海滩涂");
            AddItem("116", "内陆滩涂");
            AddItem("117", "沟渠");
            AddItem("118", "水工建筑用地");
            AddItem("119", "冰川及永久积雪");
            AddItem("12", "其他土地");
            AddItem("121", "空闲地");
            AddItem("122", "设施农用地");
            AddItem("123", "田坎");
            AddItem("124", "盐碱地");
            AddItem("125", "沼泽地");
            AddItem("126", "沙地");
            AddItem("127", "裸地");
            AddItem("20", "城镇村及工矿用地");
            AddItem("201", "城市");
            AddItem("202", "建制镇");
            AddItem("203", "村庄");
            AddItem("204", "采矿用地");
            AddItem("205", "风景名胜及特殊用地");
        }
    }
}
