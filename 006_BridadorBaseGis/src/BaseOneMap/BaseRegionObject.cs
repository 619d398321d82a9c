/*
 * Holds one administrative region's code, name and year, storing null inputs as empty strings.
 * ParentPrefix gives the prefix that child codes start with, which the region tree uses to find
 * parents. ToString returns the name, so the tree displays the name.
 */
using System.Collections.Generic;

namespace Bridador.BaseOneMap
{
    /// <summary>
    /// 行政区划单位：代码、名称、年度
    /// </summary>
    public class BaseRegionObject
    {
        public BaseRegionObject(string strCode, string strName, string strYear = "")
        {
            RegionCode = strCode ?? "";
            RegionName = strName ?? "";
            Year = strYear ?? "";
        }

        public string RegionCode { get; private set; }
        public string RegionName { get; set; }
        public string Year { get; private set; }

        /// <summary>
        /// 作上级的代码前缀：6位代码去掉末尾成对的"00"(如110100为1101)，其余不变
        /// </summary>
        internal string ParentPrefix
        {
            get
            {
                string strCode = RegionCode;
                if (strCode.Length == 6)
                {
                    // The loop keeps at least two characters, so 110000 gives 11 and 000000 gives
                    // 00; codes of any other length are returned whole.
                    while (strCode.Length > 2 && strCode.EndsWith("00"))
                    {
                        strCode = strCode.Substring(0, strCode.Length - 2);
                    }
                }
                return strCode;
            }
        }

        public override string ToString()
        {
            return RegionName;
        }
    }

    /// <summary>
    /// 行政区划单位列表
    /// </summary>
    public class BaseRegionObjects : List<BaseRegionObject>
    {
    }
}
