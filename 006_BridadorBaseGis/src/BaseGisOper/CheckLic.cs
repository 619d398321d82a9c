/*
 * Asks MapGIS licensing whether a module, or the region licensed to a subsystem, is authorised.
 * Any refusal goes through Refuse, which logs it and throws UnauthorizedAccessException. Both
 * checks return true whenever they return at all, so callers can only react to a failure by
 * catching the exception.
 */
using System;
using Bridador.BaseOper;
using MapGIS.Core.LicUtility;
using MapGIS.GeoDataBase;

namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 授权检查：向 MapGIS 询问授权，未授权时中止调用方的操作
    /// </summary>
    public class CheckLic
    {
        /// <summary>
        /// 检查主模块与子模块授权；未授权抛出 UnauthorizedAccessException
        /// </summary>
        public static bool Land_CheckMainSubCode(uint uMainCode, uint uSubCode)
        {
            if (!LicenseManager.CheckLicense(uMainCode, uSubCode))
            {
                Refuse(string.Format("模块{0}/{1}未授权", uMainCode, uSubCode));
            }
            return true;
        }

        /// <summary>
        /// 检查数据与子系统授权的行政区是否对应(授权码取前六位，省级比前两位、市级比前四位、县级全比)；
        /// 未授权或不对应抛出 UnauthorizedAccessException
        /// </summary>
        public static bool Land_SubSysLicenseCorDataNC(string strSysName, SFeatureCls sfcls, string strFldName)
        {
            string strCode = LicenseManager.GetLicenseData(strSysName);
            if (string.IsNullOrEmpty(strCode) || strCode.Length < 6)
            {
                // Refuse always throws, so the code below runs only with a code of six or more
                // characters.
                Refuse(strSysName + "未授权");
            }
            strCode = strCode.Substring(0, 6);
            // e.g. 110000 gives 2, 110100 gives 4 and 110101 gives 6 compared characters.
            int iLen = strCode.Substring(2, 4) == "0000" ? 2 : (strCode.Substring(4, 2) == "00" ? 4 : 6);
            foreach (long lOid in BaseClsOper.bridadorGetOidsByExp(sfcls, ""))
            {
                string strVal = sfcls.GetAtt(lOid).GetFldToStr(strFldName);
                // Every feature is checked, and the first value that is shorter than iLen or
                // starts with another prefix ends the check with an exception.
                if (strVal.Length < iLen || strVal.Substring(0, iLen) != strCode.Substring(0, iLen))
                {
                    Refuse(string.Format("{0}的数据({1}={2})不在授权范围{3}内", strSysName, strFldName, strVal, strCode));
                }
            }
            return true;
        }

        private static void Refuse(string strMsg)
        {
            DebugTool.yDebugStrTime("授权检查未通过:" + strMsg);
            throw new UnauthorizedAccessException(strMsg);
        }
    }
}
