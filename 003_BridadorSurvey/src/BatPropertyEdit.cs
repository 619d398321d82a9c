/*
 * Defines the object model that XmlSerializer reads the batch property-editing configuration into.
 * A BatPropertyEdit holds editable layers, each layer holds groups of fields under a
 * classification, and each FieldInfo describes one field. Scalar settings are stored as XML
 * attributes, while the lists become nested elements. In BatEditBusinessLogic.GetRepoItemCtrl,
 * EditDxCtrlType and SubItemFillValue choose the editor and drop-down text, and DictionaryTitle is
 * passed as the code type to look up. FieldValue and Tag are excluded from XML and carry runtime
 * data only.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace Bridador.Survey
{
    /// <summary>
    /// 用于描述类  BatPropertyEdit 的逻辑实现类。
    /// 
    /// 说明：
    ///     1、不修改此文件中的类名；
    /// </summary>
    [Serializable]
    public class BatPropertyEdit
    {
        /// <summary>
        /// 编辑图层列表
        /// </summary>
        public List<EditLayer> LstEditLayers { get; set; }
        #region 构造函数、析构函数
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor; LstEditLayers stays null
        /// unless the XML contains its element, so a file without it yields a null layer list.
        /// </summary>
        public BatPropertyEdit()
        {
        }
        #endregion 构造函数、析构函数
    }
    /// <summary>
    /// 可编辑图层
    /// </summary>
    [Serializable]
    public class EditLayer
    {
        /// <summary>
        /// 要素类名
        /// </summary>
        [XmlAttribute]
        public string ClsName { get; set; }
        /// <summary>
        /// 要素类别名
        /// </summary>
        [XmlAttribute]
        public string ClsAliasName { get; set; }
        /// <summary>
        /// 编辑图层名称
        /// </summary>
        [XmlAttribute]
        public string EditLayerName { get; set; }
        /// <summary>
        /// 图层描述
        /// </summary>
        [XmlAttribute]
        public string Description { get; set; }
        /// <summary>
        /// 图层字段信息
        /// </summary>
        public List<FiledInfos> LstFieldInfos { get; set; }
    }
    /// <summary>
    /// 字段信息
    /// </summary>
    [Serializable]
    public class FiledInfos
    {
        /// <summary>
        /// 分类要素类
        /// </summary>
        [XmlAttribute]
        public string StrClassification { get; set; }
        /// <summary>
        /// 字段信息
        /// </summary>
        public List<FieldInfo> FieldInfos { get; set; }
    }
    /// <summary>
    /// 用于描述类  FieldInfo 的逻辑实现类。
    /// 
    /// 说明：
    ///     1、不修改此文件中的类名；
    /// </summary>
    [Serializable]
    public class FieldInfo
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        [XmlAttribute]
        public string FieldName { get; set; }
        /// <summary>
        /// 字段别名
        /// </summary>
        [XmlAttribute]
        public string FieldAliasName { get; set; }
        /// <summary>
        /// 是否可为空
        /// </summary>
        [XmlAttribute]
        public string Nullable { get; set; }
        /// <summary>
        /// 编辑控件类型
        /// </summary>
        [XmlAttribute]
        public string EditDxCtrlType { get; set; }
        //下拉框填充值方式
        /// <summary>
        /// 下拉框填充值类型
        /// </summary>
        [XmlAttribute]
        public string SubItemFillValue { get; set; }
        //显示方式
        /// <summary>
        /// 显示方式
        /// </summary>
        [XmlAttribute]
        public string DisplayType { get; set; }
        //字典标题
        /// <summary>
        /// 字典标题
        /// </summary>
        [XmlAttribute]
        public string DictionaryTitle { get; set; }
        /// <summary>
        /// 相关联字段名称
        /// </summary>
        [XmlAttribute]
        public string RelatedFldName { get; set; }
        /// <summary>
        /// 字段值
        /// </summary>
        [XmlIgnore]
        public object FieldValue { get; set; }
        /// <summary>
        /// 附加数据
        /// </summary>
        [XmlIgnore]
        public object Tag { get; set; }
    }

}
