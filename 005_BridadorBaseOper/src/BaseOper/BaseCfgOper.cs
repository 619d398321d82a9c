/*
 * Resolves the subsystem config folder and the codes that belong to a layer name. The feature code
 * comes from an XML file under the main config folder and the layer code from the data dictionary
 * table on the given connection. Both return an empty string when nothing matches.
 */
using System;
using System.Xml;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 配置文件与配置项
    /// </summary>
    public class BaseCfgOper
    {
        /// <summary>
        /// 子系统配置文件夹：主配置文件夹下的_secondfun_
        /// </summary>
        public static string BridadorGetSubMainDirPath()
        {
            return BaseOperate.GetMainConfigPath() + "\\_secondfun_";
        }

        /// <summary>
        /// 图层的要素代码：landtool\ToolBox\要素代码赋值.xml中Configuration/Config/Item[@LyrName]的tCode，没有时返回空串
        /// </summary>
        public static string GetYSDMBylyrName(string strLyrName)
        {
            string strPath = BaseOperate.GetMainConfigPath() + "\\landtool\\ToolBox\\要素代码赋值.xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities that the file
                // references.
                doc.XmlResolver = null;
                doc.Load(strPath);
                foreach (XmlElement item in doc.SelectNodes("Configuration/Config/Item"))
                {
                    // The match on LyrName is exact and case-sensitive, and the first matching
                    // Item wins.
                    if (item.GetAttribute("LyrName") == strLyrName)
                    {
                        return item.GetAttribute("tCode");
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing or malformed file is only logged, so the caller gets the same empty
                // string as for an unknown layer.
                DebugTool.yDebugStrTime("读要素代码配置失败:" + ex.Message);
            }
            return "";
        }

        /// <summary>
        /// 图层的要素层代码：数据字典中代码类型为“要素层代码”、代码名称为图层名的代码，没有时返回空串
        /// </summary>
        public static string GetLyrCodeBylyrName(string strLyrName, string strConn)
        {
            CBaseDataDic dic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", strConn);
            try
            {
                return dic.GetCodeByNameAndType(strLyrName, "要素层代码");
            }
            finally
            {
                // The finally block closes the dictionary's connection even when the lookup
                // throws.
                dic.Close();
            }
        }
    }
}
