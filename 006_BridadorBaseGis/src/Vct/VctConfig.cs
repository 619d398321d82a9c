/*
 * Reads the XML file that links VCT tables to feature class names. Load gathers the child elements
 * of the matching GisDoc/VctConv nodes into one VctConfig. During import, VctReader.ClsName calls
 * FindByTable to turn a table name into a class name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace BridadorBaseClrCls
{
    /// <summary>
    /// VCT转换配置中的一个图层：GisDoc/VctConv/Layer
    /// </summary>
    internal class VctLayerCfg
    {
        /// <summary>图层名(要素类名)</summary>
        public string strFeature;
        /// <summary>VCT表名</summary>
        public string strTableName;
        /// <summary>要素代码</summary>
        public string strCode;
        /// <summary>Point/Line/Polygon/Annotation</summary>
        public string strGeometry;
        /// <summary>
        /// True only when the export attribute is exactly "1"; any other value, or none, gives
        /// false.
        /// </summary>
        public bool bExport;
    }

    /// <summary>
    /// VCT转换配置(VCTCONV_*.xml)：一个类别的数据标识和图层表
    /// </summary>
    internal class VctConfig
    {
        /// <summary>
        /// Starts empty and is set once, from the first matching VctConv.
        /// </summary>
        public string strDataMark = "";
        public List<VctLayerCfg> lstLayer = new List<VctLayerCfg>();

        /// <summary>
        /// 读配置中类别为strCategory的VctConv；类别为空时读所有VctConv。文件不在或无此类别为null
        /// </summary>
        public static VctConfig Load(string strPath, string strCategory)
        {
            if (string.IsNullOrEmpty(strPath) || !File.Exists(strPath))
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(strPath);
            VctConfig cfg = null;
            foreach (XmlElement eleConv in doc.SelectNodes("GisDoc/VctConv"))
            {
                // An empty category accepts every VctConv, so layers from all categories are
                // appended into one list.
                if (!string.IsNullOrEmpty(strCategory) && eleConv.GetAttribute("category") != strCategory)
                {
                    continue;
                }
                if (cfg == null)
                {
                    // Later matching VctConv nodes add their layers but do not change the data
                    // mark.
                    cfg = new VctConfig { strDataMark = eleConv.GetAttribute("datamark") };
                }
                foreach (XmlNode node in eleConv.ChildNodes)
                {
                    XmlElement ele = node as XmlElement;
                    // Non-element children such as comments, and elements without a feature
                    // attribute, are skipped.
                    if (ele == null || ele.GetAttribute("feature").Length == 0)
                    {
                        continue;
                    }
                    cfg.lstLayer.Add(new VctLayerCfg
                    {
                        strFeature = ele.GetAttribute("feature"),
                        strTableName = ele.GetAttribute("tablename"),
                        strCode = ele.GetAttribute("code"),
                        strGeometry = ele.GetAttribute("geometry"),
                        bExport = ele.GetAttribute("export") == "1"
                    });
                }
            }
            // Null also when the file exists but no VctConv matched the category.
            return cfg;
        }

        /// <summary>
        /// 表名对应的图层配置(不分大小写)；没有为null
        /// </summary>
        public VctLayerCfg FindByTable(string strTableName)
        {
            // Matching ignores case and returns the first entry loaded, so with duplicates across
            // categories the earlier VctConv wins.
            return lstLayer.Find(x => string.Equals(x.strTableName, strTableName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
