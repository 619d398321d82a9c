/*
 * Decides which attribute fields of a map feature may be edited and hands that list to an
 * EditProCtl before it shows the feature. The rules come from an XML file: each Root/Item names a
 * layer, a key field, semicolon-separated key values and matching semicolon-separated field groups
 * joined by '|'. ReShowDetail loads that file on first use, then GetFieldAllowEdit reads the
 * feature's key field value and looks up its field group. The feature class comes from sflc when
 * set, otherwise from a lookup by layer name.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Bridador.Survey
{
    /// <summary>
    /// 用于属性编辑等信息
    /// </summary>
    public class EditManager
    {
        private string m_strLyrName = "";
        /// <summary>
        /// Set once in the constructor to the AttFldAllowEdit.xml path under the frame config
        /// folder.
        /// </summary>
        private string strXmlConfigFld = "";

        public DevExpress.XtraEditors.SimpleButton btn_Save = null;
        private string FieldName_Lyr = "Layer";
        private string FieldName_Flds = "Fields";
        private string FieldName_PBFld = "Key";
        private string FieldName_PBVal = "Value";

        /// <summary>
        /// Set by the constructor when it builds its own control, or by setSfcls; while non-null it
        /// is used for every layer name passed to ReShowDetail and GetFieldAllowEdit.
        /// </summary>
        private SFeatureCls sflc = null;//用于获取属性信息
        /// <summary>
        /// Stays empty until initConfig runs, so GetInfo returns null for every layer before the
        /// first ReShowDetail.
        /// </summary>
        private List<XmlConfigFieldInfo> fldInfoLst = new List<XmlConfigFieldInfo>();

        public EditProCtl m_editCtl = null;
        public EditProCtl EditCtrl { get { return m_editCtl; } }

        /// <summary>
        /// With no control given, a new EditProCtl is built for this one layer, holding the oid
        /// only when it is positive; the default oid of -1 also disables saving.
        /// </summary>
        public EditManager(EditProCtl editCtl, string strLyrName, long oid = -1)
        {
            m_editCtl = editCtl;
            if (m_editCtl == null)
            {
                List<long> tmpOidLst = new List<long>();
                if (oid > 0) tmpOidLst.Add(oid);
                sflc = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);

                LyrParm lp = new LyrParm(strLyrName, sflc, tmpOidLst, "");
                List<LyrParm> lpLst = new List<LyrParm> { lp };

                m_editCtl = new EditProCtl(lpLst, null);
            }
            btn_Save = m_editCtl.SaveBtn;
            // An oid of 0 leaves saving enabled, although GetFieldAllowEdit treats it as having no
            // editable fields.
            if (oid < 0)
            {
                btn_Save.Enabled = false;
            }
            m_strLyrName = strLyrName;
            strXmlConfigFld = BaseOperate.GetFrameConfigPath() + "\\landtool\\ToolBox\\AttFldAllowEdit.xml";
        }

        public void setSfcls(SFeatureCls sfcls, string strLyrName)
        {
            sflc = sfcls;
            m_strLyrName = strLyrName;
        }

        /// <summary>
        /// 重新显示内容
        /// </summary>
        /// <param name="lyrName">图层名称</param>
        /// <param name="oid">对象ID</param>
        public void ReShowDetail(string lyrName, long oid = -1)
        {
            // If the file is missing or holds no usable items the list stays empty and loading is
            // tried again on every call.
            if (fldInfoLst == null || fldInfoLst.Count == 0) initConfig();
            // The editable field list is assigned before InitData runs, so the control has it when
            // it loads the object.
            m_editCtl._listEditFld = GetFieldAllowEdit(lyrName, oid);
            m_strLyrName = lyrName;
            SFeatureCls sfcls = sflc != null ? sflc : BaseGlobalOper.bridadorMapCurGetSfcls(m_strLyrName);
            m_editCtl.InitData(m_strLyrName, sfcls, oid);
        }

        /// <summary>
        /// 获取指定图层，指定OID对象，允许编辑的字段
        /// </summary>
        /// <param name="strLyrName">图层名称</param>
        /// <param name="oid">对象ID</param>
        /// <returns></returns>
        public List<string> GetFieldAllowEdit(string strLyrName, long oid)
        {
            // Object IDs below 1 get an empty list, meaning no field is editable.
            if (oid < 1) return new List<string>();
            MapGIS.GeoObjects.Att.Record att = null;
            string strFldVal = "";

            XmlConfigFieldInfo info = GetInfo(strLyrName);
            SFeatureCls sfcls = sflc != null ? sflc : BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);
            if (sfcls != null)
            {
                att = sfcls.GetAtt(oid);
                if (info != null)
                {
                    // The key field's value picks the field group: for a value "0101" with only
                    // "01" configured, the exact lookup fails and the two-character prefix "01"
                    // matches.
                    strFldVal = att.GetFldToStr(info.strKey);
                    if (info.dic_val_flds != null)
                    {
                        if (info.dic_val_flds.ContainsKey(strFldVal))
                            return info.dic_val_flds[strFldVal];
                        else if (strFldVal.Length > 2 && info.dic_val_flds.ContainsKey(strFldVal.Substring(0, 2)))
                            return info.dic_val_flds[strFldVal.Substring(0, 2)];
                        else return new List<string>();
                    }
                    else return new List<string>();
                }
            }
            return new List<string>();
        }

        public XmlConfigFieldInfo GetInfo(string strLyrName)
        {
            if (fldInfoLst == null || fldInfoLst.Count == 0) return null;
            for (int i = 0; i < fldInfoLst.Count; i++)
            {
                // The first item for a layer wins; later items with the same layer name are never
                // returned.
                if (fldInfoLst[i].strLyrName == strLyrName) return fldInfoLst[i];
            }
            return null;
        }

        private void initConfig()
        {
            if (!File.Exists(strXmlConfigFld)) return;
            try
            {

                XmlDocument xmlDoc = new XmlDocument();
                // Clearing the resolver stops the document from loading external resources such as
                // DTDs.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(strXmlConfigFld);
                XmlNodeList nodeList = xmlDoc.SelectNodes("Root/Item");
                // Only logged; an empty node list makes the loop below do nothing.
                if (nodeList == null || nodeList.Count == 0) DebugTool.yDebugStr("获取字段配置失败!");
                foreach (XmlNode node in nodeList)
                {
                    if (node.Attributes[FieldName_Flds] == null || node.Attributes[FieldName_Lyr] == null) continue;
                    string strLyrName = node.Attributes[FieldName_Lyr].Value;
                    if (string.IsNullOrWhiteSpace(strLyrName)) continue;

                    XmlConfigFieldInfo info = new XmlConfigFieldInfo();
                    Dictionary<string, List<string>> dic_val_flds = new Dictionary<string, List<string>>();
                    List<string> valLst = new List<string>();
                    #region 获取pb字段和值，其值不可修改，只可选择
                    // Key and Value are not checked for presence; a missing one throws, the catch
                    // below ends the loop, and items added before it stay in fldInfoLst.
                    string strKey = node.Attributes[FieldName_PBFld].Value;
                    if (string.IsNullOrWhiteSpace(strKey)) continue;
                    string strVals = node.Attributes[FieldName_PBVal].Value;
                    // Split always returns at least one element, so the null and length checks
                    // below always pass.
                    string[] arrVals = strVals.Split(new char[] { ';' });
                    #endregion
                    #region 获取字段
                    string strFlds = node.Attributes[FieldName_Flds].Value;
                    string[] arrFields = strFlds.Split(new char[] { ';' });
                    List<string> fldsLst = new List<string>();//对应字段
                    List<string> valsLst = new List<string>();//对应值
                    if (arrFields != null && arrFields.Length > 0)
                    {
                        fldsLst = arrFields.ToList();
                    }
                    if (arrVals != null && arrVals.Length > 0)
                    {
                        valsLst = arrVals.ToList();
                    }
                    // Values and field groups pair by position, for example Value "A;B" with
                    // Fields "f1|f2;f3" gives A to f1,f2 and B to f3; a count mismatch drops the
                    // whole item.
                    if (valsLst.Count != fldsLst.Count) continue;
                    for (int i = 0; i < valsLst.Count; i++)
                    {
                        string tmpVal = valsLst[i];
                        // A blank value is skipped together with the field group at the same
                        // position.
                        if (string.IsNullOrWhiteSpace(tmpVal)) continue;
                        string tmpFld = fldsLst[i];
                        string[] arrTmpFld = tmpFld.Split(new char[] { '|' });
                        if (arrTmpFld == null || arrTmpFld.Length <= 0) continue;
                        List<string> tmpFldLst = arrTmpFld.ToList();


                        // For a repeated value only its first field group is kept.
                        if (valLst.Contains(tmpVal) || dic_val_flds.ContainsKey(tmpVal)) continue;
                        else
                        {
                            valLst.Add(tmpVal);
                            dic_val_flds.Add(tmpVal, tmpFldLst);
                        }
                    }
                    #endregion
                    info.strLyrName = strLyrName;
                    info.strKey = strKey;
                    // valLst holds the dictionary keys in config order.
                    info.valLst = valLst;
                    info.dic_val_flds = dic_val_flds;
                    fldInfoLst.Add(info);
                }
            }
            catch
            {
                DebugTool.yDebugStr("字段配置文件读取失败!");
            }
        }
    }
    /// <summary>
    /// Xml配置，图层对应的信息
    /// </summary>
    public class XmlConfigFieldInfo
    {
        /// <summary>
        /// 图层名称
        /// </summary>
        public string strLyrName = "";

        /// <summary>
        /// 作为控制标志的字段名
        /// </summary>
        public string strKey = "";
        /// <summary>
        /// Key字段多值中的值汇总
        /// </summary>
        public List<string> valLst = null;
        /// <summary>
        /// Maps a key field value, or its two-character prefix, to the names of the fields that may
        /// be edited.
        /// </summary>
        public Dictionary<string, List<string>> dic_val_flds = null;
    }
}
