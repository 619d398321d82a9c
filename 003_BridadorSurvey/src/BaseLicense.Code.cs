/*
 * Reads the licensed region code into m_strCode and throws when it is missing or shorter than six
 * characters.
 */
using System;

namespace Bridador.Survey
{
    public partial class BaseLicense
    {
        /// <summary>
        /// 从授权读取授权的行政区代码到 m_strCode；未授权时中止调用方
        /// </summary>
        private static void BridadorGetCode()
        {
            m_strCode = MapGIS.Core.LicUtility.LicenseManager.GetLicenseData("MapGIS第三次国土调查数据库建库系统") ?? "";
            // A missing value becomes an empty string, so it fails this check.
            if (m_strCode.Length < 6)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("授权检查未通过:未授权的行政区代码");
                throw new UnauthorizedAccessException("MapGIS第三次国土调查数据库建库系统未授权");
            }
        }
    }
}
