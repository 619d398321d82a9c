using System;
using Bridador.BaseOper;

namespace Bridador.MGBaseSurvey
{
    /// <summary>
    /// 变更调查的授权检查。授权由授权文件给出，本工程不生成授权文件，
    /// 所以检查一律不通过：记日志并抛出UnauthorizedAccessException，调用方之后的操作不再进行
    /// </summary>
    public class SurveyBaseLicense
    {
        /// <summary>
        /// 数据管理（变更）授权
        /// </summary>
        public static bool BridadorMngDataLicense()
        {
            return Refuse("变更数据管理");
        }

        /// <summary>
        /// 系统授权
        /// </summary>
        public static bool BridadorMngSysIsLicense()
        {
            return Refuse("变更调查系统");
        }

        private static bool Refuse(string strName)
        {
            string strMsg = strName + "未授权";
            DebugTool.yDebugStrTime("授权检查未通过:" + strMsg);
            throw new UnauthorizedAccessException(strMsg);
        }
    }
}

namespace Bridador.BaseSurveyAlter
{
    /// <summary>
    /// 数据状态：入库（正式）数据或变更数据
    /// </summary>
    public enum EnumDataSate
    {
        Formal,
        Alter
    }
}
