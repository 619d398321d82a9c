/*
 * Turns an area unit and the statistics parameters into a table-name suffix and a decimal scale.
 * Create defaults to "PM" with the square-metre precision and switches to "GQ" or "MU" with their
 * own precision. Without a StatPara it falls back to "PM" with 2 decimals. The one-letter file
 * suffix is the first character of the table suffix.
 */
using System;
using Bridador.BaseOper;

namespace Bridador.BaseStat
{
    /// <summary>
    /// 统计面积单位  这个类的用意在于弱化当前面积单位为平方米，亩，公顷的做法
    /// </summary>
    public class StatAreaUnit
    {
        /// <summary>
        /// 统计表的后缀字符串部分  PM,MU,GQ
        /// </summary>
        public string SuffixStringOfTblName { get { return _strSuffixStringOfTblName; } }
        /// <summary>
        /// 小数位数
        /// </summary>
        public int Scale { get { return _nScale; } }
        /// <summary>
        /// 扩展表的后缀字符串部分   P,M,G
        /// </summary>
        public string SuffixStringOfExTblFile { get { if(!String.IsNullOrEmpty(SuffixStringOfTblName)){return SuffixStringOfTblName.Substring(0, 1);}return "";  } }
        private int _nScale = 2;
        private string _strSuffixStringOfTblName = "PM";
        /// <summary>
        /// Private, so Create is the only way to obtain an instance.
        /// </summary>
        private StatAreaUnit(string strSuffixStringOfTblName,int nScale)
        {
            _strSuffixStringOfTblName = strSuffixStringOfTblName;
            _nScale = nScale;
        }

        /// <summary>
        /// 获取该实例
        /// </summary>
        /// <param name="areaUnit"></param>
        /// <param name="statPara"></param>
        /// <returns></returns>
        public static StatAreaUnit Create(AreaUnit areaUnit,StatPara statPara)
        {
            StatAreaUnit statAreaUnit = null;
            if (statPara!=null)
            {
                // Any unit other than GQ or MU keeps this PM result. For example, AREA_UNITGQ with
                // LPointLenGQ set to 4 gives suffix "GQ", Scale 4 and file suffix "G".
                statAreaUnit = new StatAreaUnit("PM", (int)statPara.LPointLenPM);
                if (areaUnit == AreaUnit.AREA_UNITGQ)
                {
                    statAreaUnit = new StatAreaUnit("GQ", (int)statPara.LPointLenGQ);
                }
                else if (areaUnit == AreaUnit.AREA_UNITMU)
                {
                    statAreaUnit = new StatAreaUnit("MU", (int)statPara.LPointLenMU);
                }
                return statAreaUnit;
            }
            else
            {
                // A null statPara ignores areaUnit entirely.
                statAreaUnit = new StatAreaUnit("PM", 2);
                return statAreaUnit;
            }
        }
    }
}
