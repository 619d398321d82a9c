using System;
using System.Collections.Generic;
using System.Linq;

namespace Bridador.BaseSurvey
{
    /// <summary>
    /// 新增地类图斑的类别
    /// </summary>
    public enum EnumAddDLTBType
    {
        Unknown = 0,
        /// <summary>
        /// 耕地
        /// </summary>
        GD,
        /// <summary>
        /// 建设用地
        /// </summary>
        JSYD,
        /// <summary>
        /// 其他
        /// </summary>
        QT,
    }

    /// <summary>
    /// 第三次国土调查工作分类的地类编码判断
    /// </summary>
    public class BaseDLBMOper
    {
        /// <summary>
        /// 耕地
        /// </summary>
        private static readonly string[] s_arrGD = { "0101", "0102", "0103" };

        /// <summary>
        /// 农用地(耕地、园地、林地、草地、农村道路、水库坑塘沟渠、设施农用地、田坎)
        /// </summary>
        private static readonly string[] s_arrNYD = { "0101", "0102", "0103", "0201", "0201K", "0202", "0202K", "0203", "0203K", "0204", "0204K",
            "0301", "0301K", "0302", "0302K", "0305", "0307", "0307K", "0401", "0403", "0403K", "0404",
            "1006", "1103", "1104", "1104A", "1104K", "1107", "1107A", "1202", "1203" };

        /// <summary>
        /// 建设用地(含须填城镇村属性码的设施农用地 1202)
        /// </summary>
        private static readonly string[] s_arrJSYD = { "05H1", "0508", "0601", "0602", "0603", "0701", "0702", "08H1", "08H2", "08H2A", "0809", "0810", "0810A",
            "09", "1001", "1002", "1003", "1004", "1005", "1007", "1008", "1009", "1109", "1201", "1202" };

        /// <summary>
        /// 线性图斑(须填线状地物宽度)
        /// </summary>
        private static readonly string[] s_arrXXTB = { "1001", "1002", "1003", "1004", "1006", "1101", "1107", "1107A" };

        /// <summary>
        /// 未利用地、水域等其余编码
        /// </summary>
        private static readonly string[] s_arrRest = { "0303", "0304", "0306", "0402", "1101", "1102", "1105", "1106", "1108", "1110", "1204", "1205", "1206", "1207" };

        private static List<string> s_lstOther = new List<string>();

        private static bool In(string[] arr, string strCode)
        {
            return !string.IsNullOrEmpty(strCode) && arr.Contains(strCode.Trim());
        }

        public static bool JudgeIsGD(string strCode)
        {
            return In(s_arrGD, strCode);
        }

        public static bool JudgeIsNYD(string strCode)
        {
            return In(s_arrNYD, strCode);
        }

        public static bool JudgeIsJSYD(string strCode)
        {
            return In(s_arrJSYD, strCode);
        }

        public static bool JudgeIsXXTB(string strCode)
        {
            return In(s_arrXXTB, strCode);
        }

        /// <summary>
        /// 编码属于工作分类
        /// </summary>
        public static bool JudgeIsCodeLegal(string strCode)
        {
            return JudgeIsNYD(strCode) || JudgeIsJSYD(strCode) || In(s_arrRest, strCode);
        }

        /// <summary>
        /// 耕地类型：TT 梯田，PD 坡地
        /// </summary>
        public static bool JudgeIsGdlxLegal(string strCode)
        {
            return strCode == "TT" || strCode == "PD";
        }

        /// <summary>
        /// 由待选编码算出"其他"：既非耕地也非建设用地的编码
        /// </summary>
        public static void InitOtherCodes(List<string> lstCode)
        {
            s_lstOther = (lstCode ?? new List<string>()).Where(c => !JudgeIsGD(c) && !JudgeIsJSYD(c)).ToList();
        }

        /// <summary>
        /// 属于 InitOtherCodes 算出的其他编码
        /// </summary>
        public static bool JudgeIsOther(string strCode)
        {
            return strCode != null && s_lstOther.Contains(strCode);
        }
    }

    /// <summary>
    /// 数值处理
    /// </summary>
    public class BaseMathOper
    {
        /// <summary>
        /// 四舍五入保留 nDigit 位小数
        /// </summary>
        public static double KeepPoint(double dVal, int nDigit)
        {
            return Math.Round(dVal, Math.Max(0, Math.Min(nDigit, 15)), MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>
    /// 操作对象的状态
    /// </summary>
    public enum OperationState
    {
        Fail = -1,
        NoExist = 0,
        Exist = 1,
    }
}
