/*
 * Declares the shared operation codes and constants of the data-center layer, together with thin
 * wrappers over its tables. Each wrapper passes a table name to CDcTable: a fixed name, or a
 * caller-given one for data dictionaries. CDcTable's lazily read and cached DataTable then serves
 * every query. None of these wrappers writes back to the database.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using Bridador.BaseDC.DC;

namespace Bridador.BaseDC
{
    /// <summary>
    /// 符号/图例信息的处理方式
    /// </summary>
    public enum RegInfoOperType
    {
        /// <summary>
        /// Only cAll has an explicit value; the other members count up from it in declaration
        /// order, so reordering them changes their numbers.
        /// </summary>
        cAll = 0,
        AllInfo,
        modify,
        Update,
        ALTER,
        LEGEND,
        BreakConn,
        ValueToCls,
        CodeRuleRegInfo,
        pntLinRegHouse,
        EditingByReCalculate,
        OldRegInfo2NewLegend,
        _UseArburaryLegend,
    }

    /// <summary>
    /// 行政区划调整类型(合并、划转、改码)
    /// </summary>
    public class HGOperType
    {
        public const string Group2Group = "Group2Group";
        public const string Group2Village = "Group2Village";
        public const string GroupCodeChange = "GroupCodeChange";
        public const string Village2Group = "Village2Group";
        public const string Village2Village = "Village2Village";
        public const string Village2Town = "Village2Town";
        public const string VillageCodeChange = "VillageCodeChange";
        public const string Town2Town = "Town2Town";
        public const string Town2Village = "Town2Village";
        public const string TownCodeChange = "TownCodeChange";
    }

    /// <summary>
    /// 属性赋值取代码("0")还是名称("1")
    /// </summary>
    public class EnumSetValueTye
    {
        public const string VALUE_TYE_CODE = "0";
        public const string VALUE_TYE_NAME = "1";
    }

    /// <summary>
    /// 物理数据源(GDBP 服务)：名称、服务器、服务、用户、密码(Base64)
    /// </summary>
    public class CPhyDS : CDcTable
    {
        public CPhyDS() : base("DC_PHYDS")
        {
        }
    }

    /// <summary>
    /// 外部(政务)数据源：类型(DB2/ORACLE)与连接串
    /// </summary>
    public class COtherDS : CDcTable
    {
        public COtherDS() : base("DC_OTHERDS")
        {
        }

        /// <summary>
        /// 首个外部数据源的连接串；无则 null
        /// </summary>
        public string GetOfficeDsConnectStr()
        {
            return GetFirst("连接串");
        }

        /// <summary>
        /// 首个外部数据源的类型；无则 null
        /// </summary>
        public string GetOfficeDsType()
        {
            return GetFirst("类型");
        }

        private string GetFirst(string strCol)
        {
            // Takes the first row in stored order; a missing or empty table gives null for both
            // accessors.
            DataRow row = Table.Rows.Cast<DataRow>().FirstOrDefault();
            // A DBNull cell also yields null rather than an empty string.
            return row == null || row[strCol] == DBNull.Value ? null : Convert.ToString(row[strCol]);
        }
    }

    /// <summary>
    /// 数据字典表(代码类型、代码、代码名称、历史代码、历史代码名称)
    /// </summary>
    public class CDataDic : CDcTable
    {
        public CDataDic(string strTable) : base(strTable)
        {
        }

        /// <summary>
        /// 满足条件的行组成的表
        /// </summary>
        /// <param name="strWhere">DataTable 过滤表达式</param>
        /// <param name="adapter">数据字典在数据中心库(SQLite)中，不经此适配器</param>
        public DataTable GetDataTable(string strWhere, ref OleDbDataAdapter adapter)
        {
            // Clone copies only the columns and ImportRow copies each matching row, so the result
            // is detached: editing it leaves the cached table unchanged.
            DataTable dt = Table.Clone();
            foreach (DataRow row in Table.Select(strWhere))
            {
                dt.ImportRow(row);
            }
            return dt;
        }
    }

    /// <summary>
    /// 比例尺表(代码为比例尺字母，代码名称如 1:10000)
    /// </summary>
    public class CScale : CDcTable
    {
        /// <summary>
        /// 表中有比例尺
        /// </summary>
        public bool m_bOpen;

        public CScale() : base("DC_SCALE")
        {
            // Reading Rows forces the table to load inside the constructor; a missing DC_SCALE
            // table gives zero rows and m_bOpen false.
            m_bOpen = Table.Rows.Count > 0;
        }
    }

    /// <summary>
    /// 比例尺项：字母代码与显示名
    /// </summary>
    public class ScaleInfo
    {
        public ScaleInfo(char chCode, string strName)
        {
            ScaleCode = chCode;
            ScaleName = strName;
        }

        public char ScaleCode { get; private set; }
        public string ScaleName { get; private set; }

        public override string ToString()
        {
            // The display name is what list controls show for the item.
            return ScaleName;
        }
    }
}

namespace Bridador.BaseDC
{
    /// <summary>
    /// 专题数据的公共约定
    /// </summary>
    public class SubjectCommonOper
    {
        /// <summary>
        /// 现势数据的终止状态号(TO_STATEID)：未被变更掉的对象取此值
        /// </summary>
        public static long lToStateID = 100000000;
    }
}
