/*
 * Builds, for one vector class, a dictionary of per-field editing settings by combining the
 * class's field list with a per-layer XML configuration. The FldsInfo constructor fills the
 * uneditable-name list and then calls CreateDic. CreateDic gives every field defaults: string
 * type, nulls allowed, and editable unless its name or MapGIS type is listed as uneditable. It
 * then overrides those defaults from the layer's matching Field node. Fields edited through a
 * combo box get a CC_Fld and a list of "code|name" display strings from ModifyCmbFldInfo.
 * Type-based locking only applies if IniUnEditFldType runs before CreateDic, because the
 * constructor does not call it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using System.Xml;
using System.IO;
using Bridador.BaseOper;
using Bridador.SurveyAlter;
using MapGIS.GeoObjects.Att;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// Settings for one field, as filled in by FldsInfo.CreateDic. Every member starts at the
    /// default shown and is changed only where the XML configuration supplies a value.
    /// </summary>
    public class FldInfo
    {
        public string strFldName = "";
        public MapGIS.GeoObjects.Att.FieldType m_MGType = MapGIS.GeoObjects.Att.FieldType.Null;
        public Type m_dtType = null;   //实际字段对应的类型

        public EnumProNullType m_NullType = EnumProNullType.NULL_ALLOW;    //是否空值类型，显示有空还是无空 
        public EnumEditType m_EditType = EnumEditType.EDIT_TYPE;         //编辑的类型
        public string strCodeType = "";    //编码类型: BSM YSDM  ...
        public EnumCodeOrName m_CmbType = EnumCodeOrName.CODE;    //代码配置类型
        public string strRelateFld = "";    //该属性，与其他属性挂接，为了保证唯一性
        public List<string> strCmbList = null;    //下拉列表类型编码和名称
        public CC_Fld cmbInfo = null;
        public string strSetValueTye = "";   //填充类型  如填报单位代码和填报单位名称 
        public int iRegionLevel = 6;    //当前属性使用CMB_CITY来编辑、选择时 对应的行政区划等级，默认值 乡镇级
        public int iRegionLen = -1;    //当前属性使用CMB_CITY来编辑、选择时 对应的行政区划等级编码和名称的长度与iRegionLevel结合确保精度属性值与配置文件行政区划区域一致
        //此值默认-1，此字段一般用于文本字段赋值更新数据库的时候截取，例如省市县区乡、 ssdwdm和ssdwmc 乡镇长度为12。自然地类图层ssdw字段代码11位，名称24位
        public void ModifyCmbFldInfo()
        {
            // Rebuilds strCmbList from cmbInfo, so cmbInfo must be set first. Each entry becomes
            // "code|name", or just whichever of the two is non-empty, and entries with neither are
            // dropped. For example, code "01" with name "A" gives "01|A", code "01" alone gives
            // "01", and two empty strings give nothing.
            if (strCmbList == null)
            {
                strCmbList = new List<string>();
            }
            // Clearing first lets the method be called repeatedly without duplicating entries.
            strCmbList.Clear();

            string strContent = "";
            for (int i = 0; i < cmbInfo.m_list.Count; i++)
            {
                CmbContent cmbContent = cmbInfo.m_list[i];
                if (!string.IsNullOrEmpty(cmbContent.strCode) && !string.IsNullOrEmpty(cmbContent.strName))
                {
                    strContent = string.Format("{0}|{1}", cmbContent.strCode, cmbContent.strName);
                }
                else if (!string.IsNullOrEmpty(cmbContent.strCode) && string.IsNullOrEmpty(cmbContent.strName))
                {
                    strContent = string.Format("{0}", cmbContent.strCode);
                }
                else if (string.IsNullOrEmpty(cmbContent.strCode) && !string.IsNullOrEmpty(cmbContent.strName))
                {
                    strContent = string.Format("{0}", cmbContent.strName);
                }
                else
                {
                    continue;
                }
                strCmbList.Add(strContent);
            }
        }
    }

    /// <summary>
    /// Holds the field-name-to-settings dictionary for one layer, plus the name and type lists that
    /// force a field to NULL_TYPE (not editable).
    /// </summary>
    public class FldsInfo
    {
        //不可编辑字段名称集合
        public List<FieldType> unEditFldType = new List<FieldType>();
        /// <summary>
        /// Matched with exact, case-sensitive Contains, both in CreateDic and in
        /// ModifyDicFldExInfo.
        /// </summary>
        public List<string> unEditFlds = new List<string>();

        /// <summary>
        /// Appends to the list, so a second call leaves duplicates. These do no harm, because the
        /// list is only tested with Contains.
        /// </summary>
        public void IniUnEditFlds()
        {
            unEditFlds.Add("OID");                                  //"OID"
            unEditFlds.Add(FN_COMM_MG.strID);                       //"ID"
            unEditFlds.Add(FN_COMM_MG.strMpArea);                   //FN_COMM_MG.strMpArea 内置面积
            unEditFlds.Add(FN_COMM_MG.strMpPerimeter);              //FN_COMM_MG.strMpPerimeter 内置周长
            unEditFlds.Add(FN_COMM_MG.strBsm);                      //"BSM"
            unEditFlds.Add(FN_COMM_MG.strYsdm);                     //"YSDM"
            unEditFlds.Add(FN_COMM_MG.strZldwdm);                   //"ZLDWDM"
            unEditFlds.Add(FN_COMM_MG.strZldwmc);                   //"ZLDWMC"
            unEditFlds.Add(FN_COMM_MG.strGxct);                     //GXTC 更新程度
            unEditFlds.Add(FN_COMM_MG.strMpLayer);                  //面层
            unEditFlds.Add(FN_LNDUSE_MG.strBgjlb);                  //变更记录表（必须另行处理批注）
            unEditFlds.Add(FN_LNDUSE_MG.strBgjlh);                  //变更记录号（必须另行处理批注）

        }

        public void IniUnEditFldType()
        {
            // Repeated entries such as Null and Blob are harmless, since the list is only tested
            // with Contains.
            unEditFldType.Add(FieldType.Null);
            unEditFldType.Add(FieldType.Blob);
            unEditFldType.Add(FieldType.Byte);
            unEditFldType.Add(FieldType.Int16);
            unEditFldType.Add(FieldType.Float);
            unEditFldType.Add(FieldType.Double);
            unEditFldType.Add(FieldType.Null);
            unEditFldType.Add(FieldType.Null);
            unEditFldType.Add(FieldType.Blob);
            unEditFldType.Add(FieldType.Time);
            unEditFldType.Add(FieldType.TimeStamp);
            unEditFldType.Add(FieldType.Date);
            unEditFldType.Add(FieldType.DateTime);
            unEditFldType.Add(FieldType.Http);
            unEditFldType.Add(FieldType.Macro);
            unEditFldType.Add(FieldType.Picture);
            unEditFldType.Add(FieldType.Word);
            unEditFldType.Add(FieldType.WYLink);
        }

        /// <summary>
        /// Keyed by the exact field name from the vector class and rebuilt on each successful
        /// CreateDic.
        /// </summary>
        public Dictionary<string, FldInfo> m_dicFldName2Info = null;
        string m_strAttDlgXmlFilePath = "";
        /// <summary>
        /// The optional path replaces the default AttDlg.xml location only when that file exists.
        /// </summary>
        public FldsInfo(IVectorCls vectcls, string strLayerName, string strAttDlgXmlFilePath = "")
        {
            m_strAttDlgXmlFilePath = strAttDlgXmlFilePath;

            IniUnEditFlds();
            CreateDic(vectcls, strLayerName);
        }
        /// <summary>
        /// 创建字段对应关系映射，提升运行速度
        /// </summary>
        /// <param name="vectcls"></param>
        /// <returns></returns>
        public short CreateDic(IVectorCls vectcls,string strLayerName)
        {
            // Returns -1 when there is no class or no configuration file, and 1 once the
            // dictionary has been rebuilt.
            if (vectcls == null)
            {
                return -1;
            }

            // A -1 return below happens before the Clear call, so a failed rebuild leaves the
            // previous entries untouched.
            if (m_dicFldName2Info == null)
            {
                m_dicFldName2Info = new Dictionary<string, FldInfo>();
            }

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, XmlDocument.Load does not fetch external DTDs or entities
            // referenced by the file.
            xmlDoc.XmlResolver = null;
            string strNewClsPath = Bridador.BaseOper.BaseOperate.GetMainConfigPath();
            string strNewPath = strNewClsPath + "\\Alter\\AttDlg.xml";

            // A supplied path that is empty or missing is logged and the default path under the
            // main config folder is used instead.
            if (!string.IsNullOrEmpty(m_strAttDlgXmlFilePath) && File.Exists(m_strAttDlgXmlFilePath))
            {
                strNewPath = m_strAttDlgXmlFilePath;
            }
            else
            {
                DebugTool.yDebugStr(string.Format("外部传入的Xml配置文件路径为空或不存在，路径：{0}", m_strAttDlgXmlFilePath));
            }

            if (!File.Exists(strNewPath))
            {
                DebugTool.yDebugStr("ccsys_pln\\Alter\\AttDlg.xml不存在！");
                return -1;
            }

            DebugTool.yDebugStr("----102-----");
            // Malformed XML throws here, and the exception is not caught in this method.
            xmlDoc.Load(strNewPath);
            DebugTool.yDebugStr("----103-----");
            XmlElement xmlRet = xmlDoc.DocumentElement;

            //图层名
            strLayerName = AlterCommonOper.ModifyLyrName(strLayerName);

            // The layer name is inserted into the XPath unescaped, so it must not contain a single
            // quote. The name is normalised by AlterCommonOper.ModifyLyrName first, and a layer
            // with no Lyr node keeps the default settings for all of its fields.
            string xpath = string.Format("Root/Layers/Lyr[@lyrName='{0}']", strLayerName);
            XmlNode xmlLyr = xmlDoc.SelectSingleNode(xpath);

            // Emptied only after the configuration has loaded, so each successful call reflects
            // the current field list alone.
            m_dicFldName2Info.Clear();
            MapGIS.GeoObjects.Att.Fields fields = vectcls.Fields;
            for (int i = 0; i < fields.Count; i++)
            {
                MapGIS.GeoObjects.Att.Field field = fields.GetItem(i);
                FldInfo fldInfo = new FldInfo();

                fldInfo.strFldName = field.FieldName;
                fldInfo.m_MGType = field.FieldType;
                Type pType = null;
                // Every field is given the string type regardless of its MapGIS type.
                pType = typeof(string);
                fldInfo.m_dtType = pType;

                fldInfo.m_NullType = EnumProNullType.NULL_ALLOW;

                //按编辑状态进行设置
                if (unEditFldType.Contains(fldInfo.m_MGType) || unEditFlds.Contains(fldInfo.strFldName))
                    fldInfo.m_EditType = EnumEditType.NULL_TYPE;
                else
                    fldInfo.m_EditType = EnumEditType.EDIT_TYPE;

                //继续从xml文档里对其进行赋值
                if (xmlLyr != null)
                {
                    // Looks up only direct Field children of the layer's Lyr node.
                    xpath = string.Format("Field[@name='{0}']", fldInfo.strFldName);
                    XmlNode node = xmlLyr.SelectSingleNode(xpath);
                    // NullType, EditType and CmbType are read without a null check, so a
                    // configured Field node must carry all three. The remaining attributes are
                    // optional.
                    if (node != null)
                    {
                        //NullType 是否空值类型，显示有空还是无空 
                        string strNullType = node.Attributes["NullType"].Value;
                        //EditType 编辑的类型
                        string strEditType = node.Attributes["EditType"].Value;
                        //CmbType 代码配置类型
                        string strCmbType = node.Attributes["CmbType"].Value;
                        //TranName 代码配置类型
                        string strCodeType = "";

                        string strSetValueTye = "";
                        if (node.Attributes["SetValueTye"] != null)
                        {
                            strSetValueTye = node.Attributes["SetValueTye"].Value;
                            fldInfo.strSetValueTye = strSetValueTye;
                        }


                        if (node.Attributes["TranName"] != null)
                        {
                            strCodeType = node.Attributes["TranName"].Value;
                        }

                        //RelateFld 关联字段
                        if (node.Attributes["RelateFld"] != null)
                        {
                            fldInfo.strRelateFld = node.Attributes["RelateFld"].Value;
                        }

                        //主要针对CMB_CITY类型  行政区划等级与方式
                        if (node.Attributes["Regionlevel"] != null)
                        {
                            // A non-numeric value is ignored, keeping the defaults of 6 and -1.
                            try { fldInfo.iRegionLevel = Convert.ToInt32(node.Attributes["Regionlevel"].Value); } catch { }
                        }
                        if (node.Attributes["RegionLen"] != null)
                        {
                            try { fldInfo.iRegionLen = Convert.ToInt32(node.Attributes["RegionLen"].Value); } catch { }
                        }
                        //str2Enum


                        if (strNullType == "2" || strNullType == "1")
                        {
                            // Only "1" and "2" are accepted. Enum.Parse maps the digit string to
                            // the enum member with that numeric value, and any other text keeps
                            // NULL_ALLOW.
                            fldInfo.m_NullType = (EnumProNullType)Enum.Parse(typeof(EnumProNullType), strNullType);
                        }

                        // The configuration can never unlock a field already locked by name or
                        // type. For example, BSM with EditType "1" stays NULL_TYPE. Values outside
                        // "0"–"5" keep the default chosen above.
                        if (fldInfo.m_EditType != EnumEditType.NULL_TYPE && (strEditType == "5" || strEditType == "4" || strEditType == "3" || strEditType == "2" || strEditType == "1" || strEditType == "0"))
                            fldInfo.m_EditType = (EnumEditType)Enum.Parse(typeof(EnumEditType), strEditType);

                        // TryParse accepts member names or numbers. On failure it writes the
                        // enum's zero value rather than leaving CODE in place.
                        Enum.TryParse(strCmbType, out fldInfo.m_CmbType);

                        if (fldInfo.m_EditType == EnumEditType.CMB_TYPE || fldInfo.m_EditType == EnumEditType.CMB_EDIT_TYPE)
                        {

                            if (unEditFlds.Contains(fldInfo.strFldName))
                                fldInfo.m_EditType = EnumEditType.NULL_TYPE;
                            else
                            {
                                // The code table is chosen by TranName, which is empty when that
                                // attribute is absent. The same TranName value is passed to
                                // ModifyCmbFldInfo as its first argument, so the special sorting
                                // there keys on the code table name.
                                fldInfo.cmbInfo = new CC_Fld(strCodeType);
                                if (node.Attributes["DelCode"] != null)
                                {
                                    string strDelCodes = node.Attributes["DelCode"].Value;
                                    // "01|02" yields the codes "01" and "02". A trailing "|" adds
                                    // an empty string, which also removes entries whose code is
                                    // empty.
                                    string[] strArrDelCodes = strDelCodes.Split('|');
                                    List<string> lstDelCodes = strArrDelCodes.ToList<string>();
                                    ModifyCmbFldInfo(strCodeType, fldInfo.cmbInfo, lstDelCodes, ref fldInfo);
                                }
                                else
                                {
                                    ModifyCmbFldInfo(strCodeType, fldInfo.cmbInfo, ref fldInfo);
                                }
                            }
                        }
                    }
                }
                // Dictionary.Add throws if two fields of the class share a name.
                m_dicFldName2Info.Add(fldInfo.strFldName, fldInfo);

                // Each field and the field collection are disposed once their values have been
                // copied into FldInfo.
                field.Dispose();
            }
            fields.Dispose();
            return 1;
        }
        /// <summary>
        /// 根据代码值类型将编码添加到代码值范围里
        /// </summary>
        /// <param name="strFldName"></param>
        /// <returns></returns>
        /// 
        public void ModifyCmbFldInfo(string strFldName, CC_Fld ccFld, List<string> lstDelCode, ref FldInfo fldInfo)
        {
            // Formats entries like the other overloads but first skips every entry whose code is
            // in lstDelCode, using an exact match. For example, with DelCode "02" and a table
            // holding codes 01, 02 and 03, only the 01 and 03 entries are listed.
            if (fldInfo.strCmbList == null)
            {
                fldInfo.strCmbList = new List<string>();
            }
            fldInfo.strCmbList.Clear();

            string strContent = "";
            for (int i = 0; i < ccFld.m_list.Count; i++)
            {
                CmbContent cmbContent = ccFld.m_list[i];

                if (lstDelCode.Contains(cmbContent.strCode))
                {
                    continue;
                }
                else
                {

                    if (!string.IsNullOrEmpty(cmbContent.strCode) && !string.IsNullOrEmpty(cmbContent.strName))
                    {
                        strContent = string.Format("{0}|{1}", cmbContent.strCode, cmbContent.strName);
                    }
                    else if (!string.IsNullOrEmpty(cmbContent.strCode) && string.IsNullOrEmpty(cmbContent.strName))
                    {
                        strContent = string.Format("{0}", cmbContent.strCode);
                    }
                    else if (string.IsNullOrEmpty(cmbContent.strCode) && !string.IsNullOrEmpty(cmbContent.strName))
                    {
                        strContent = string.Format("{0}", cmbContent.strName);
                    }
                    else
                    {
                        continue;
                    }
                    fldInfo.strCmbList.Add(strContent);
                }
            }
        }
        /// <summary>
        /// Formats without exclusions. For two named code tables it first reorders the CC_Fld list
        /// in place, which also changes the order seen by any other user of that object.
        /// </summary>
        public void ModifyCmbFldInfo(string strFldName, CC_Fld ccFld, ref FldInfo fldInfo)
        {
            if (fldInfo.strCmbList == null)
            {
                fldInfo.strCmbList = new List<string>();
            }
            fldInfo.strCmbList.Clear();
            string strContent = "";
            //对图斑细化类型、耕地种植情况排序，解决代码192、193
            if (strFldName == "图斑细化类型" || strFldName == "耕地种植情况")
            {
                // Codes are left-padded to three characters with zeros before comparing as
                // strings. Thus "92", "192", "193" compare as "092", "192", "193" and sort
                // numerically, while codes longer than three characters compare as plain strings.
                // An entry with a blank BM compares equal to everything, so its position is not
                // determined.
                ccFld.m_list.Sort((cont1, cont2) =>
                {
                    if (string.IsNullOrWhiteSpace(cont1.BM) || string.IsNullOrWhiteSpace(cont2.BM))
                    {
                        return 0;
                    }
                    else
                    {
                        return string.Compare(cont1.BM.PadLeft(3, '0'), cont2.BM.PadLeft(3, '0'));
                    }
                });
            }
            // Same mapping as the parameterless FldInfo.ModifyCmbFldInfo: "code|name", a single
            // non-empty part, or skipped.
            for (int i = 0; i < ccFld.m_list.Count; i++)
            {
                CmbContent cmbContent = ccFld.m_list[i];
                if (!string.IsNullOrEmpty(cmbContent.strCode) && !string.IsNullOrEmpty(cmbContent.strName))
                {
                    strContent = string.Format("{0}|{1}", cmbContent.strCode, cmbContent.strName);
                }
                else if (!string.IsNullOrEmpty(cmbContent.strCode) && string.IsNullOrEmpty(cmbContent.strName))
                {
                    strContent = string.Format("{0}", cmbContent.strCode);
                }
                else if (string.IsNullOrEmpty(cmbContent.strCode) && !string.IsNullOrEmpty(cmbContent.strName))
                {
                    strContent = string.Format("{0}", cmbContent.strName);
                }
                else
                {
                    continue;
                }
                fldInfo.strCmbList.Add(strContent);
            }
        }

        /// <summary>
        /// 针对全野外在使用这个类时，对TBBH、YSDM等属性进行限制
        /// </summary>
        public short ModifyDicFldExInfo()
        {
            // Returns 0 when CreateDic has never created the dictionary, otherwise 1. Re-applies
            // the current unEditFlds to existing entries, so names added after CreateDic still
            // lock their fields.
            if (m_dicFldName2Info == null)
            {
                return 0;
            }

            // Only the FldInfo objects are changed, not the dictionary itself, so changing them
            // inside the foreach is allowed.
            foreach (KeyValuePair<string, FldInfo> item in m_dicFldName2Info)
            {
                string _strFldName = item.Key;
                FldInfo _fldInfo = item.Value;
                if (unEditFlds.Contains(_strFldName))
                {
                    _fldInfo.m_EditType = EnumEditType.NULL_TYPE;
                }
            }
            return 1;
        }
    }
}
