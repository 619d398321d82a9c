/*
 * Reads and writes the town-by-town change settings kept in SysSet.ini in the current document's
 * folder, under the section "变更模式". GetAlterMode and GetAlterCodelst both need the key "分乡镇变更" to
 * parse as true and the key "变更乡镇代码" to be non-blank before they report town mode or return codes.
 * Save writes both keys and then has AlterTownHelper rebuild the boundary lines and attach them to
 * the map. AlterMode and AlterTown map an XML form of the same setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Bridador.BaseOper;
using MapGIS.PluginEngine;
using MapGIS.GeoDataBase;
using Bridador.BaseGisOper;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoMap;
using Bridador.MGBaseSurvey;
using MapGIS.GISControl;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 变更模式设置类（包括保存到配置文件和从配置文件中读取）
    /// </summary>
    public class AlterModeCfg
    {
        #region [---私有方法---]
        /// <summary>
        /// Recomputed at the start of each public method, so the path follows whichever document is
        /// current at call time rather than the one current when the type was loaded.
        /// </summary>
        private static string strSysSetIni = BaseGlobalOper.bridadorGetCurDocumetPath(null) + "\\SysSet.ini";

        #endregion
        #region [---共有方法---]
        /// <summary>
        /// 获取变更模式
        /// </summary>
        public static EnumAlterMode GetAlterMode()
        {
            // Country is the fallback whenever the file, the flag or the codes are missing. Only a
            // flag that bool.TryParse reads as true ("True" in any letter case, but not "1"),
            // together with a non-blank code string, yields VillTown.
            strSysSetIni = BaseGlobalOper.bridadorGetCurDocumetPath(null) + "\\SysSet.ini";
            //直接从SysSet.ini中读取
            if (!File.Exists(strSysSetIni))
            {
                return EnumAlterMode.Country;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder(255);
            BaseOperate.GetPrivateProfileString("变更模式", "分乡镇变更", "", builder, 255, strSysSetIni);
            var bAlterMode = false;
            if (builder != null)
            {
                bool.TryParse(builder.ToString(), out bAlterMode);
                // Emptied so that, if the second read throws, the leftover flag text is not taken
                // for a non-blank code string.
                builder.Clear();
            }
            if (!bAlterMode)
            {
                return EnumAlterMode.Country;
            }
                try
                {
                    // Any exception from this read is swallowed, and the cleared builder then
                    // leaves the result at Country.
                    BaseOperate.GetPrivateProfileString("变更模式", "变更乡镇代码", "", builder, 255, strSysSetIni);
                }
                catch
                {
                }
                if (builder != null)
                {
                    if (!string.IsNullOrWhiteSpace(builder.ToString()))
                    {
                        return  EnumAlterMode.VillTown;
                    }
                }
            return EnumAlterMode.Country;
        }

        /// <summary>
        /// 获取变更乡镇代码集合信息
        /// </summary>
        public static List<string> GetAlterCodelst()
        {
            // Makes the same checks as GetAlterMode, but every failure returns null rather than an
            // empty list, so callers must test for null.
            strSysSetIni = BaseGlobalOper.bridadorGetCurDocumetPath(null) + "\\SysSet.ini";
            //直接从SysSet.ini中读取
            if (!File.Exists(strSysSetIni))
            {
                return null;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder(255);
            BaseOperate.GetPrivateProfileString("变更模式", "分乡镇变更", null, builder, 255, strSysSetIni);
            var bAlterMode = false;
            if (builder != null)
            {
                bool.TryParse(builder.ToString(), out bAlterMode);
            }
            if (!bAlterMode)
            {
                return null;
            }
            BaseOperate.GetPrivateProfileString("变更模式", "变更乡镇代码", null, builder, 255, strSysSetIni);
            if (builder != null)
            {
                if (!string.IsNullOrWhiteSpace(builder.ToString()))
                {
                    // Split keeps spaces and empty entries: "a, b,,c" gives "a", " b", "" and "c".
                    // Each entry is later matched literally against 行政区代码.
                    return builder.ToString().Split(',').ToList(); //适用于多个
                }
            }

            return null;
        }
        /// <summary>
        /// 保存变更乡镇模式设置信息
        /// </summary>
        /// <param name="strCodes"></param>
        /// <returns></returns>
        public static bool Save(string strCodes)
        {
            // Blank codes or a missing SysSet.ini return false without writing anything; the file
            // is never created here.
            strSysSetIni = BaseGlobalOper.bridadorGetCurDocumetPath(null) + "\\SysSet.ini";
            if (string.IsNullOrWhiteSpace(strCodes))
            {
                return false;
            }
            if (!File.Exists(strSysSetIni))
            {
                return false;
            }
            bool bFlag = false;
            try
            {
                long lcount = -1;
                // The flag is written as "True", which GetAlterMode parses back as true. A count
                // above zero is taken as success, and the codes are written only after that.
                lcount = BaseOperate.WritePrivateProfileString("变更模式", "分乡镇变更", "True", strSysSetIni);
                if (lcount > 0)
                {
                    lcount = BaseOperate.WritePrivateProfileString("变更模式", "变更乡镇代码", strCodes, strSysSetIni);
                    if (lcount > 0)
                    {
                        // Runs after both keys are written, so AttachBoundary, which re-reads the
                        // mode, sees VillTown. A failed SaveBoundary still leaves the result true.
                        if (AlterTownHelper.SaveBoundary(strCodes))
                        {
                            AlterTownHelper.AttachBoundary();
                        }
                        bFlag = true;
                    }
                }
            }
            catch
            {
                // Any exception, including one from the boundary steps, turns into false even if
                // the ini keys were already written.
                return false;
            }
            return bFlag;
        }
        #endregion
    }


    #region ini.xml配置文件方式对应的对象
    /// <summary>
    /// 变更模式设置xml配置文件对应的类
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlRoot("AlterMode")]
    public class AlterMode
    {
        [System.Xml.Serialization.XmlAttribute("value")]
        public int value = 0;
        /// <summary>
        /// Serialized as the child element "AlterTown" of the AlterMode root, whose "code"
        /// attribute holds the code string next to the root's "value" attribute.
        /// </summary>
        [System.Xml.Serialization.XmlElement("AlterTown")]
        public AlterTown alterTown;
        /// <summary>
        /// AlterMode类
        /// </summary>
        public AlterMode()
        { }
    }

    /// <summary>
    /// 变更模式设置xml配置文件对应的类
    /// </summary>
    [System.Serializable]
    public class AlterTown
    {
        [System.Xml.Serialization.XmlAttribute("code")]
        public string strCodes;
        /// <summary>
        /// AlterTown类
        /// </summary>
        public AlterTown()
        { }
    }
    #endregion
}
