/*
 * Describes how one attribute field is shown and edited in the grid: its types, null and edit
 * rules, its code table, and the related field that mirrors its code or name. ModifyCmbFldInfo
 * turns the code table into display strings in strCmbList.
 */
using System;
using System.Collections.Generic;
using MapGIS.GeoObjects.Att;
namespace Bridador.Survey
{
    public class FldInfo
    {
        public string strFldName = "";
        public FieldType m_MGType = FieldType.unknown;
        public Type m_dtType = null;
        public EnumProNullType m_NullType = EnumProNullType.NULL_ALLOW;
        public EnumEditType m_EditType = EnumEditType.EDIT_TYPE;
        //Code的类型
        public string strCodeType = "";
        /// <summary>
        /// CODE, NAME or ALL decides what EntityObj copies into the strRelateFld row: the name for
        /// a code, the code for a name, or the same text.
        /// </summary>
        public EnumCodeOrName m_CmbType = EnumCodeOrName.CODE;
        //对应的某个字段的Code取Name
        public string strRelateFld = "";
        //特殊赋值:
        /*
         赋值类型:basedict:从字典库中取
		 * poly:多边形中间点X
		 * polyy:多边形中间点Y
		 * dateString:日期字符串取得
		 * qsxz:权属性质取得
	        数量:先从文件中取得，考虑实际的参数配置中
	        length:线长度
	        area:多边形面积
         */
        public string strSetValueTye = "";

        /// <summary>
        /// 行政区代码级别数，默认是6
        /// </summary>
        public int iRegionLevel = 6;
        /// <summary>
        /// 行政区代码长度，默认是6
        /// 禁止操作模式，只能操作下一级，无法操作上级内容
        /// </summary>
        public int iRegionLen = -1;
        public List<string> strCmbList = null;
        public CC_Fld cmbInfo = null;

        public FldInfo() { }

        /// <summary>
        /// Rebuilds strCmbList in the order of cmbInfo.m_list: code|name when both are set,
        /// otherwise whichever one is set, skipping entries that have neither;
        /// EntityObj.ModifyCmbText splits the code|name form apart again. cmbInfo must be set
        /// before the call.
        /// </summary>
        public void ModifyCmbFldInfo()
        {
            if (strCmbList == null)
            {
                strCmbList = new List<string>();
            }
            strCmbList.Clear();
            string strCmbVal = "";
            for (int i = 0; i < cmbInfo.m_list.Count; i++)
            {
                CmbContent tem = cmbInfo.m_list[i];
                if (!string.IsNullOrEmpty(tem.strCode) && !string.IsNullOrEmpty(tem.strName))
                {
                    strCmbVal = string.Format("{0}|{1}", tem.strCode, tem.strName);
                }
                else if (!string.IsNullOrEmpty(tem.strCode) && string.IsNullOrEmpty(tem.strName))
                {
                    strCmbVal = string.Format("{0}", tem.strCode);
                }
                else if (string.IsNullOrEmpty(tem.strCode) && !string.IsNullOrEmpty(tem.strName))
                {
                    strCmbVal = string.Format("{0}", tem.strName);
                }
                else continue;
                strCmbList.Add(strCmbVal);
            }

        }

    }
}
