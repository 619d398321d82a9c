/*
 * Holds one attribute field's name, alias, type, length and decimal places, and reports how
 * another field differs from it. CompareTo treats this instance as the standard and its argument
 * as the actual field. It builds one message per differing attribute and joins them, so an empty
 * result means either no difference or a null argument.
 */
using MapGIS.GeoObjects.Att;

namespace Bridador.Survey

{
    /// <summary>
    /// 字段信息类
    /// </summary>
    public class FieldInformation
    {
        /// <summary>
        /// 字段名
        /// </summary>
        public string StrFldName { get; set; }
        /// <summary>
        /// 字段别名
        /// </summary>
        public string StrFldAliasName { get; set; }
        /// <summary>
        /// 字段类型
        /// </summary>
        public FieldType FieldType { get; set; }
        /// <summary>
        /// 字段长度
        /// </summary>
        public int NLength { get; set; }
        /// <summary>
        /// 字段小数点位数
        /// </summary>
        public int NPoint { get; set; }
        /// <summary>
        /// 与目标字段比较，返回字段不一致的说明
        /// </summary>
        /// <param name="fieldInfo">目标字段信息</param>
        /// <returns>字段不一致的说明，如两者一致，返回“”</returns>
        public string CompareTo(FieldInformation fieldInfo)
        {
            string strRet = "";
            // A null target gives the same empty string as an identical field, so callers cannot
            // tell a missing field from a match.
            if (fieldInfo == null)///目标字段不存在
            {
                return strRet;
            }
            // Differences are appended in a fixed order: name, alias, type, length, then decimal
            // places. Each ends with ';'. For example, a length of 10 against 20 and 2 decimal
            // places against 0 yield two segments. String != is ordinal and case-sensitive.
            if (StrFldName != fieldInfo.StrFldName)
            {
                strRet += string.Format("名称不同，标准为[{0}]，而实际为[{1}];",StrFldName,fieldInfo.StrFldName);
            }
            if (StrFldAliasName != fieldInfo.StrFldAliasName)
            {
                strRet += string.Format("别名不同，标准为[{0}]，而实际为[{1}];", StrFldAliasName, fieldInfo.StrFldAliasName);
            }
            if (FieldType != fieldInfo.FieldType)
            {
                // Types are compared by enum value and reported by enum name.
                strRet += string.Format("类型不同，标准为[{0}]，而实际为[{1}];", FieldType.ToString(), fieldInfo.FieldType.ToString());
            }
            if (NLength != fieldInfo.NLength)
            {
                strRet += string.Format("长度不同，标准为[{0}]，而实际为[{1}];", NLength.ToString(), fieldInfo.NLength.ToString());
            }
            if (NPoint != fieldInfo.NPoint)
            {
                strRet += string.Format("小数点位数不同，标准为[{0}]，而实际为[{1}];", NPoint.ToString(), fieldInfo.NPoint.ToString());
            }
            return strRet;
        }
    }
}
