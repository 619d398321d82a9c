/*
 * Reads subject settings from SysSubject.ini in the framework configuration directory.
 * BridadorSysSubject.ReadIni is the single reader. The ownership-subject getters pass their own
 * layer name as the default, so a missing key still yields a usable name. The Sfcls getters then
 * look that name up in the current map.
 */
using System.IO;
using System.Text;
using MapGIS.GeoDataBase;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.Subject
{
    /// <summary>
    /// 系统专题：配置文件 Config/SysSubject.ini
    /// </summary>
    public class BridadorSysSubject
    {
        public static string GetSysSubjectIni()
        {
            return Path.Combine(BaseOperate.GetFrameConfigPath(), "SysSubject.ini");
        }

        /// <summary>
        /// 当前专题名称
        /// </summary>
        public static string GetCurZtmc()
        {
            return ReadIni("当前专题", "专题名称", "");
        }

        internal static string ReadIni(string strSection, string strKey, string strDefault)
        {
            // The value is read into a buffer of 255 characters, and missing keys give strDefault.
            StringBuilder sb = new StringBuilder(255);
            BaseOperate.GetPrivateProfileString(strSection, strKey, strDefault, sb, 255, GetSysSubjectIni());
            return sb.ToString();
        }
    }

    /// <summary>
    /// 权属专题：宗地、界址线、界址点、房屋的图层名(由配置定)与当前地图中的类
    /// </summary>
    public class BridadorQsztSubject
    {
        public static string GetCurZd()
        {
            // Example: with no 宗地 key in 权属专题, the name 宗地 itself is returned.
            return BridadorSysSubject.ReadIni("权属专题", "宗地", "宗地");
        }

        public static string GetCurJzx()
        {
            return BridadorSysSubject.ReadIni("权属专题", "界址线", "界址线");
        }

        public static string GetCurJzd()
        {
            return BridadorSysSubject.ReadIni("权属专题", "界址点", "界址点");
        }

        public static string GetCurFw()
        {
            return BridadorSysSubject.ReadIni("权属专题", "房屋", "房屋");
        }

        public static SFeatureCls GetCurZdSfcls()
        {
            return BaseGlobalOper.bridadorMapCurGetSfcls(GetCurZd());
        }

        public static SFeatureCls GetCurJzdSfcls()
        {
            return BaseGlobalOper.bridadorMapCurGetSfcls(GetCurJzd());
        }
    }
}
