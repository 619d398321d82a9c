/*
 * Describes the extended-attribute configuration as XmlSerializer classes and loads it from
 * ExtendAtt.xml in the main configuration folder. The root holds two parts. The first is the
 * attribute types, each listing its extension layers. The second is UI control data: layer-to-type
 * conditions, menu items for the edit and search pages, and read-only fields. Lists carry
 * XmlElement, so their items appear as repeated elements directly under the parent with no
 * wrapping element. LoadFile rereads the file on every call and returns null when the file is
 * missing or malformed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Bridador.BaseOper;

// 扩展属性配置：读者不带限定名使用(有的文件没有引用Bridador.BaseClrCls)，故放在Bridador命名空间
namespace Bridador
{
    /// <summary>
    /// 扩展属性配置的根：属性类型和界面控制
    /// </summary>
    [XmlRoot("ExtendAtt")]
    public class ExtendAttRoot
    {
        /// <summary>
        /// XmlSerializer builds objects through their default constructors, so these initialisers
        /// leave an absent child element as an empty object rather than null.
        /// </summary>
        public AttTypeClsInfo AttTypeClsInfo { get; set; } = new AttTypeClsInfo();
        public ShowControlClsInfo ShowControlClsInfo { get; set; } = new ShowControlClsInfo();
    }

    /// <summary>
    /// 扩展属性类型列表
    /// </summary>
    public class AttTypeClsInfo
    {
        /// <summary>
        /// Items are read from repeated AttType elements placed directly inside this element.
        /// </summary>
        [XmlElement("AttType")]
        public List<AttTypeItem> AttTypeItemLst { get; set; } = new List<AttTypeItem>();
    }

    /// <summary>
    /// 一种扩展属性：类型名和各扩展表
    /// </summary>
    public class AttTypeItem
    {
        [XmlAttribute]
        public string StrType { get; set; }

        [XmlElement("ExtendLyr")]
        public List<ExtendLyr> ExtendLyrLst { get; set; } = new List<ExtendLyr>();
    }

    /// <summary>
    /// 扩展表：主图层、中英文名、是否显示为页签
    /// </summary>
    public class ExtendLyr
    {
        [XmlAttribute]
        public string StrFromLyr { get; set; }
        [XmlAttribute]
        public string StrChName { get; set; }
        [XmlAttribute]
        public string StrEnName { get; set; }
        /// <summary>
        /// An ExtendLyr without a bShowTab attribute keeps true from the initialiser.
        /// </summary>
        [XmlAttribute]
        public bool bShowTab { get; set; } = true;
    }

    /// <summary>
    /// 界面控制：条件、编辑页、查询页、只读字段
    /// </summary>
    public class ShowControlClsInfo
    {
        public ConditionInfo ConditionInfo { get; set; } = new ConditionInfo();
        public PageInfo EditPageInfo { get; set; } = new PageInfo();
        public PageInfo SearchPageInfo { get; set; } = new PageInfo();
        public ReadOnlyInfo ReadOnlyInfo { get; set; } = new ReadOnlyInfo();
    }

    /// <summary>
    /// 主图层与扩展属性类型的对应
    /// </summary>
    public class ConditionInfo
    {
        [XmlElement("CondItem")]
        public List<CondItem> CondItemLst { get; set; } = new List<CondItem>();
    }

    /// <summary>
    /// One pairing of a main layer name with an attribute type name.
    /// </summary>
    public class CondItem
    {
        [XmlAttribute]
        public string StrFromLyr { get; set; }
        [XmlAttribute]
        public string StrType { get; set; }
    }

    /// <summary>
    /// 页面上的菜单按钮
    /// </summary>
    public class PageInfo
    {
        [XmlElement("MenuItem")]
        public List<MenuItem> MenuItemLst { get; set; } = new List<MenuItem>();
    }

    /// <summary>
    /// 菜单按钮：标题和按反射调用的程序集、类、方法
    /// </summary>
    public class MenuItem
    {
        [XmlAttribute]
        public string StrCaption { get; set; }
        /// <summary>
        /// XML attribute names are the property names as spelled, so renaming this property would
        /// stop existing files from filling it.
        /// </summary>
        [XmlAttribute]
        public string StrAssemebly { get; set; }
        [XmlAttribute]
        public string StrClass { get; set; }
        [XmlAttribute]
        public string StrMethod { get; set; }
    }

    /// <summary>
    /// 只读字段，以|分隔
    /// </summary>
    public class ReadOnlyInfo
    {
        [XmlAttribute]
        public string StrFlds { get; set; }
    }

    /// <summary>
    /// 读扩展属性配置(配置目录下ExtendAtt.xml)
    /// </summary>
    public static class ExtendAttCfgCls
    {
        public const string strFileName = "ExtendAtt.xml";

        /// <summary>
        /// 读配置，文件不存在或格式不对时为null
        /// </summary>
        public static ExtendAttRoot LoadFile()
        {
            // The folder comes from BaseOperate.GetMainConfigPath, and the file is looked up
            // afresh on each call.
            string strFile = Path.Combine(BaseOperate.GetMainConfigPath(), strFileName);
            if (!File.Exists(strFile))
            {
                return null;
            }
            try
            {
                using (FileStream fs = File.OpenRead(strFile))
                {
                    // Invalid XML or a root element other than ExtendAtt makes Deserialize throw,
                    // which the catch below turns into null.
                    return new XmlSerializer(typeof(ExtendAttRoot)).Deserialize(fs) as ExtendAttRoot;
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(string.Format("读扩展属性配置{0}失败：{1}", strFile, ex.Message));
                return null;
            }
        }
    }
}
