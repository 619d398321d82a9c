/*
 * Defines the XML shape of a code mapping file and reads or writes it with XmlSerializer. A "Root"
 * element holds a "layers" list of "layer" elements; each one names a layer and two of its fields
 * in attributes and has an "items" list that pairs old and new code and name values. XmlHelper
 * turns such an object graph into a file or reads it back from a path, and returns false or null
 * without touching the file when its checks fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Bridador.Survey.数据升级
{
    [XmlRoot("Root")]
    public class Root
    {
        [XmlArray("layers")]
        [XmlArrayItem("layer",typeof(Layer))]
        public List<Layer> Layers{get;set;}
    }
    /// <summary>
    /// XmlRoot only applies when Layer is the top element of a document; inside Root the element
    /// name comes from XmlArrayItem.
    /// </summary>
    [XmlRoot("layer")]
    public class Layer
    {
        #region 属性
        /// <summary>
        /// 图层中文名称
        /// </summary>
        [XmlAttribute("tChName")]
        public string LayerChineseName{get;set;}
        /// <summary>
        /// 图层的英文名称
        /// </summary>
        [XmlAttribute("tEnName")]
        public string LayerEnglishName{get;set;}
        /// <summary>
        /// 是否作转换操作
        /// </summary>
        [XmlAttribute("tUpdate")]
        public bool IsUpdate { get; set; }
        /// <summary>
        /// 地类编码字段的中文名称
        /// </summary>
        [XmlAttribute("tDlbm")]
        public string LayerDlbmFieldChineseName{get;set;}
        /// <summary>
        /// 地类编码字段的英文名称
        /// </summary>
        [XmlAttribute("tXhdlbmFld")]
        public string LayerDlbmFieldEnglishName{get;set;}
        /// <summary>
        /// 地类名称字段的中文名称
        /// </summary>
        [XmlAttribute("tDlmc")]
        public string LayerDlmcFieldChineseName{get;set;}
        /// <summary>
        /// 地类名称字段的英文名称
        /// </summary>
        [XmlAttribute("tXhdlmc")]
        public string LayerDlmcFieldEnglishName { get; set; }
        /// <summary>
        /// 对照项
        /// </summary>
        [XmlArray("items")]
        [XmlArrayItem("item", typeof(Item))]
        public List<Item> Items { get; set; }
        #endregion

    }
    /// <summary>
    /// Here "tDlbm" holds a code value, while the same attribute name on "layer" holds a field
    /// name.
    /// </summary>
    [XmlRoot("item")]
    public class Item
    {
        /// <summary>
        /// 属性值1
        /// </summary>
        [XmlAttribute("tXhdlbm")]
        public string OldDlbm{get;set;}
        /// <summary>
        /// 属性值2
        /// </summary>
        [XmlAttribute("tDlbm")]
    
        public string NewDlbm{get;set;}
        /// <summary>
        /// 属性值1
        /// </summary>
        [XmlAttribute("tXhdlmc")]
        public string OldDlmc{get;set;}
        /// <summary>
        /// 属性值2
        /// </summary>
        [XmlAttribute("tDlmc")]
        public string NewDlmc { get; set; }

    }
    public class XmlHelper
    {
        /// <summary>
        /// XML序列化
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="xmlPath">路径</param> 
        public static Boolean XmlSerialize(object obj,string xmlPath)
        {
            // Writes nothing and returns false when obj is null, the extension is not .xml (case
            // is ignored, so .XML passes) or the directory does not exist; FileMode.Create
            // replaces an existing file.
            if (obj != null && Path.GetExtension(xmlPath).Equals(".xml", StringComparison.CurrentCultureIgnoreCase) && Directory.Exists(Path.GetDirectoryName(xmlPath)))
            {
                XmlSerializer serializer = new XmlSerializer(obj.GetType());
                FileStream fileStream = new FileStream(xmlPath, FileMode.Create);
                serializer.Serialize(fileStream, obj);
                fileStream.Close();
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// XML反序列化
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="xmlPath">路径</param>
        public static Object XmlDeserialize(Type type, string xmlPath)
        {
            // Returns null when type is null or the file does not exist; otherwise the caller
            // casts the result to the type passed in, and malformed XML makes Deserialize throw
            // InvalidOperationException.
            if (type != null && File.Exists(xmlPath))
            {
                XmlSerializer xs = new XmlSerializer(type);
                using (FileStream fs = new FileStream(xmlPath, FileMode.Open, FileAccess.Read))
                {
                    Object obj = xs.Deserialize(fs);
                    fs.Close();
                    return obj;
                }
            }
            else
                return null;
        }
    }
}
