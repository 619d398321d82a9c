/*
 * Loads a batch property-editing configuration from an XML file and turns each configured field
 * into a DevExpress grid editor. The constructor deserializes the file into a BatPropertyEdit and
 * exposes its layer list. GetRepoItemCtrl then picks a text, drop-down or date editor from a
 * field's control-type code. Drop-downs are filled from the data dictionary served by
 * MetaInfoMdbOper.DataSourceInfo, and the field's Tag is left holding a name-to-code lookup.
 * GetFieldNameToFieldEditRepoItemDic applies this to a whole field list and keys the editors by
 * field name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Collections;
using DevExpress.XtraEditors.Repository;
using Bridador.BaseClrCls;
using DevExpress.XtraEditors.Controls;
using Bridador.BaseClrCls.DialogHelper;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.UI;
using Bridador.GisOper.DBChild.GBLayer;
using Bridador.GisOper.SuperMap;
using Bridador.BaseRightManage;

namespace Bridador.Survey
{
    /// <summary>
    /// 用于描述类  BatEditBusinessLogic 的逻辑实现类。
    /// 
    /// 说明：
    ///     1、不修改此文件中的类名；
    /// </summary>
    public class BatEditBusinessLogic
    {
        readonly string m_StrXmlPath = "";
        /// <summary>
        /// 可编辑图层
        /// </summary>
        public readonly List<EditLayer> m_LstEditLayers = null;
        /// <summary>
        /// 当前业务属性字段编辑对应配置信息
        /// </summary>
        public readonly BatPropertyEdit m_BatProperty = null;
        /// <summary>
        /// When the file is missing or cannot be deserialized, m_BatProperty and m_LstEditLayers
        /// both stay null, so callers must check them before use.
        /// </summary>
        public BatEditBusinessLogic(string strXmlPath)
        {
            m_StrXmlPath = strXmlPath;
            m_BatProperty=XmlDeserialize(typeof(BatPropertyEdit), strXmlPath) as BatPropertyEdit;
            if (m_BatProperty != null) {
                // The list is shared with the configuration object rather than copied, so changes
                // made through either field are seen by both.
                m_LstEditLayers = m_BatProperty.LstEditLayers;
            }
        }
        /// <summary>
        /// 获取编辑控件
        /// </summary>
        /// <param name="fieldInfo"></param>
        /// <returns></returns>
        public DevExpress.XtraEditors.Repository.RepositoryItem GetRepoItemCtrl(FieldInfo fieldInfo)
        {
            // Returns null for any control-type code other than "1", "2" or "3", including null or
            // empty; GetFieldNameToFieldEditRepoItemDic skips fields that get null.
            string strEditDxCtrlType = fieldInfo.EditDxCtrlType;
            string strFieldName=fieldInfo.FieldName;
            DevExpress.XtraEditors.Repository.RepositoryItem res = null;
            switch (strEditDxCtrlType)
            {
                case "1"://普通文本
                    res = new RepositoryItemTextEdit();
                    break;
                case "2":
                    {
                        RepositoryItemComboBox repBItem = new RepositoryItemComboBox();
                        // The combo box only accepts picks from its list; typing into it is
                        // disabled.
                        repBItem.TextEditStyle = TextEditStyles.DisableTextEditor;
                        res = repBItem;
                        Dictionary<int, string> dicOut = null;
                        Dictionary<int, string> dicOut1 = null;
                        // Key 1 yields a code-to-name table plus dicOut, which maps each 排序 value
                        // to a code; key 0 yields a name-to-code table. If the dictionary table
                        // cannot be read, both tables are null, but dicOut is still an empty
                        // dictionary, so the loop below adds nothing and never indexes a null
                        // table.
                        Hashtable codeAndNameTable = MetaInfoMdbOper.DataSourceInfo.GetCodeAndNameTable(BaseGlobalOper.bridadorGetCurSystemSubject(),fieldInfo.DictionaryTitle, 1, out dicOut);
                        Hashtable nametOcoderesHash = MetaInfoMdbOper.DataSourceInfo.GetCodeAndNameTable(BaseGlobalOper.bridadorGetCurSystemSubject(), fieldInfo.DictionaryTitle, 0, out dicOut1);
                        List<string> lst = new List<string>();
                        // Ordering by key makes the list follow the dictionary's 排序 column, not
                        // code order; since dicOut keeps only the first code per 排序 value, other
                        // codes sharing that value are not listed.
                        Dictionary<int, string> dicSorted = (from p in dicOut orderby p.Key select p).ToDictionary(p => p.Key, p => p.Value);
                        foreach (var item in dicSorted)
                        {
                            string strCode = item.Value;
                            // SubItemFillValue "0" lists bare codes; any other value, including
                            // null, lists code and name joined by an underscore, e.g. code "A1"
                            // named "X" becomes "A1_X".
                            if (fieldInfo.SubItemFillValue == "0")
                            {
                                lst.Add(strCode);
                            }
                            else
                            {
                                // Every code in dicOut was added to codeAndNameTable by the same
                                // call, so this lookup finds its name.
                                lst.Add(string.Format("{0}_{1}", strCode, codeAndNameTable[strCode].ToString()));
                            }
                        }
                        if (lst.Count > 0)
                        {
                            (res as RepositoryItemComboBox).Items.AddRange(lst);
                        }
                        // Tag receives the name-to-code table built with key 0, or null if the
                        // dictionary table could not be read; its keys are plain names, not the
                        // "code_name" strings shown in the list.
                        fieldInfo.Tag = nametOcoderesHash;
                        break;
                    }
                case "3":
                    {
                        RepositoryItemDateEdit dtTxt = new RepositoryItemDateEdit();
                        // Restricts input to year-month-day form.
                        dtTxt.Mask.EditMask = "yyyy-MM-dd";
                        res = dtTxt;
                        break;
                    }
                default:
                    break;
            }
            return res;
        }
        /// <summary>
        /// 反序列化BatPropertyEdit对象
        /// </summary>
        /// <param name="type">要序列化的对象类型</param>
        /// <param name="xmlPath">xml文件路径</param>
        /// <returns>反序列化后的对象</returns>
        public static object XmlDeserialize(Type type, string xmlPath)
        {
            // Returns null without throwing for a null type or a missing file.
            if (type == null || !System.IO.File.Exists(xmlPath))
                return null;
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(type);
            System.IO.FileStream fs = new System.IO.FileStream(xmlPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            object obj = null;
            try
            {
                // Any deserialization error is caught and leaves obj null, so to callers a
                // malformed file looks the same as a missing one.
                obj = xmlSerializer.Deserialize(fs);
            }
            catch
            { }
            fs.Close();
            return obj;
        }
        #region 私有方法
        /// <summary>
        /// 字段名称到其对应编辑控件的字典。
        /// </summary>
        /// <param name="lstFieldInfo"></param>
        /// <returns></returns>
        Dictionary<string, RepositoryItem> GetFieldNameToFieldEditRepoItemDic(List<FieldInfo> lstFieldInfo)
        {
            // Returns null, not an empty dictionary, for a null or empty list.
            if (lstFieldInfo == null || lstFieldInfo.Count==0)
            {
                return null;
            }
            Dictionary<string, RepositoryItem> dic = new Dictionary<string, RepositoryItem>();
            Dictionary<string, Object> dicFieldNameToBindValue = new Dictionary<string, object>();
            foreach (var item in lstFieldInfo)
            {
                string strFieldName = item.FieldName;
                if (string.IsNullOrEmpty(strFieldName))
                {
                    continue;
                }
                RepositoryItem reItem = GetRepoItemCtrl(item);
                // Fields without an editor are skipped, and for a repeated field name the first
                // editor is kept; each GetRepoItemCtrl call above also sets the Tag of drop-down
                // fields, duplicates included.
                if (reItem != null&&!dic.ContainsKey(strFieldName))
                {
                    dic.Add(strFieldName, reItem);
                }
            }
            return dic;
        }
        #endregion
    }
}
