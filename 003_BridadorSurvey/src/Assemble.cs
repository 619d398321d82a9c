/*
 * Builds the data behind an attribute window for one vector layer. It has two parts: per-field
 * edit rules read from an XML configuration, and an in-memory DataTable of attribute rows read
 * from the layer. FldsInfo first resolves the layer name, either from special keywords or from a
 * subject section in an INI file. It then loads AttDlg.xml under the main configuration path and
 * records, for every field of the class, its null rule, edit type, combo list and value-setting
 * type. LyrParm builds that FldsInfo, creates a table with a read-only OID column plus the
 * non-system, non-history fields, and fills it from given entity IDs or from the whole layer. Its
 * other methods turn a row into a name/value table, build a batch-assignment table, and write
 * edits and batch values back into the in-memory table by OID.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.Subject;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.PluginEngine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;

namespace Bridador.Survey
{
    /// <summary>
    /// Holds the per-field edit information of one layer, keyed by field name. The constructor
    /// fills the list of locked field names before CreateDic runs, because CreateDic consults that
    /// list when it chooses each field's default edit type.
    /// </summary>
    public class FldsInfo
    {
        /// <summary>
        /// Stays null until CreateDic runs with a non-null class. Each later successful CreateDic
        /// call clears it and refills it, so entries from an earlier layer do not survive.
        /// </summary>
        public Dictionary<string, FldInfo> m_dicFldName2Info = null;
        public FldsInfo(IVectorCls vectcls, string strLayerName)
        {
            // Must come before CreateDic, or fields such as OID would get EDIT_TYPE. The type list
            // unEditFldType is not filled here; it only holds entries after a separate
            // IniUnEditFldType call.
            IniUnEditFlds();
            CreateDic(vectcls, strLayerName);
        }

        /// <summary>
        /// Entries are appended, so a second call adds the same names again; lookups use
        /// List.Contains only, so repeats change no result.
        /// </summary>
        public void IniUnEditFlds()
        {
            unEditFlds.Add("OID");
            unEditFlds.Add(FN_COMM_MG.strID);
            unEditFlds.Add(FN_COMM_MG.strMpArea);
            unEditFlds.Add(FN_COMM_MG.strMpPerimeter);
            unEditFlds.Add(FN_COMM_MG.strBsm);
            unEditFlds.Add(FN_COMM_MG.strYsdm);
            unEditFlds.Add(FN_COMM_MG.strZldwdm);
            unEditFlds.Add(FN_COMM_MG.strZldwmc);
            unEditFlds.Add(FN_COMM_MG.strGxct);
            unEditFlds.Add(FN_COMM_MG.strMpLayer);
            unEditFlds.Add(FN_LNDUSE_MG.strBgjlb);
            unEditFlds.Add(FN_LNDUSE_MG.strBgjlh);
        }

        /// <summary>
        /// Appends the storage types that CreateDic treats as non-editable, such as binary, time,
        /// blob and the file-style types. The list grows on every call.
        /// </summary>
        public void IniUnEditFldType()
        {
            unEditFldType.Add(FieldType.fldUnknown);
            unEditFldType.Add(FieldType.fldBinary);
            unEditFldType.Add(FieldType.fldByte);
            unEditFldType.Add(FieldType.fldBool);
            unEditFldType.Add(FieldType.fldTime);
            unEditFldType.Add(FieldType.fldTimeStamp);
            unEditFldType.Add(FieldType.fldUnknown);
            unEditFldType.Add(FieldType.fldUnknown);
            unEditFldType.Add(FieldType.fldBinary);
            unEditFldType.Add(FieldType.fldBlob);
            unEditFldType.Add(FieldType.fldField_FILE_AOI_MOD);
            unEditFldType.Add(FieldType.fldField_FILE_ATT_MOD);
            unEditFldType.Add(FieldType.fldField_FILE_LNK_MOD);
            unEditFldType.Add(FieldType.fldField_FILE_PNT_MOD);
            unEditFldType.Add(FieldType.fldField_FILE_PRJ_ADD);
            unEditFldType.Add(FieldType.fldField_FILE_SFC_ADD);
            unEditFldType.Add(FieldType.fldField_FILE_TXT_MOD);
            unEditFldType.Add(FieldType.fldField_NT_FILE_ADDR);
        }

        /// <summary>
        /// Both lists are read only through Contains, so their order and any repeats have no
        /// effect.
        /// </summary>
        public List<FieldType> unEditFldType = new List<FieldType>();
        public List<string> unEditFlds = new List<string>();

        /// <summary>
        /// Resolves a configured layer name to a real map layer name. Text holding ';' goes to the
        /// INI lookup in ModifyLyrNameEx. Otherwise special keywords, matched case-insensitively,
        /// map either to the current subject layers or to the active layer of one geometry type in
        /// the current map. Any other name comes back unchanged, as does an active-layer keyword
        /// when the map has no such layer.
        /// </summary>
        public static string ModifyLyrName(string strQsLyr)
        {
            // Null or empty input is returned as is, so the caller gets back exactly what it
            // passed.
            if (string.IsNullOrEmpty(strQsLyr))
            {
                return strQsLyr;
            }
            // Only the first two segments are used: "A;B;C" becomes ModifyLyrNameEx("A", "B"), and
            // C is ignored.
            string[] arrMapLayer = strQsLyr.Split(';');
            // 有命令图层定义
            if (arrMapLayer.Length > 1)
            {
                return ModifyLyrNameEx(arrMapLayer[0], arrMapLayer[1]);
            }
            // Stays null for the four subject keywords, which return directly, and for names that
            // match no keyword, so the final fallback returns the input text.
            MapGIS.GeoMap.MapLayer mLayer = null;
            if (string.Compare(strQsLyr, LYR_SPE.strZd, true) == 0)
            {
                return Bridador.Subject.BridadorQsztSubject.GetCurZd();
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strJzx, true) == 0)
            {
                return Bridador.Subject.BridadorQsztSubject.GetCurJzx();
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strJzd, true) == 0)
            {
                return Bridador.Subject.BridadorQsztSubject.GetCurJzd();
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strFw, true) == 0)
            {
                return Bridador.Subject.BridadorQsztSubject.GetCurFw();
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strActiveReg, true) == 0)
            {
                // When the current map has no active region layer, mLayer stays null and the
                // keyword text itself is returned.
                mLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetActiveLayer(BaseGlobalOper.bridadorGetCurMap(null), MapGIS.GeoObjects.GeomType.enumGeomRegion);
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strActiveLin, true) == 0)
            {
                mLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetActiveLayer(BaseGlobalOper.bridadorGetCurMap(null), MapGIS.GeoObjects.GeomType.enumGeomLine);
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strActivePnt, true) == 0)
            {
                mLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetActiveLayer(BaseGlobalOper.bridadorGetCurMap(null), MapGIS.GeoObjects.GeomType.enumGeomPoint);
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strActiveAnn, true) == 0)
            {
                mLayer = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetActiveLayer(BaseGlobalOper.bridadorGetCurMap(null), MapGIS.GeoObjects.GeomType.enumGeomAnno);
            }
            if (mLayer != null)
            {
                return mLayer.Name;
            }
            return strQsLyr;
        }

        /// <summary>
        /// Reads strQsLyr as a key in the INI section named by the subject's standard name, and
        /// passes the key itself as the default value, so a missing entry returns the input
        /// unchanged. It also returns the input untouched when either argument is empty or when the
        /// subject has no standard name.
        /// </summary>
        public static string ModifyLyrNameEx(string strSubject, string strQsLyr)
        {
            if (string.IsNullOrEmpty(strSubject) || string.IsNullOrEmpty(strQsLyr))
            {
                return strQsLyr;
            }
            CStdSub StdSub = new CStdSub();
            string strJZD = StdSub.GetName(strSubject);
            if (string.IsNullOrEmpty(strJZD))
            {
                return strQsLyr;
            }
            string m_strSysSubjectCfgFilePath = BridadorSysSubject.GetSysSubjectIni();
            // The buffer capacity and the size passed to GetPrivateProfileString are both 255, so
            // a longer configured value comes back truncated to fit the buffer.
            StringBuilder strValue = new StringBuilder(255);
            BaseOperate.GetPrivateProfileString(strJZD, strQsLyr, strQsLyr, strValue, 255, m_strSysSubjectCfgFilePath);
            strQsLyr = strValue.ToString();
            return strQsLyr;
        }

        /// <summary>
        /// 获取图层对应的编辑字段信息，生成字典
        /// </summary>
        /// <param name="vectcls"></param>
        /// <param name="strLayerName"></param>
        /// <returns></returns>
        public short CreateDic(IVectorCls vectcls, string strLayerName)
        {
            // Returns -1, leaving the dictionary as it was, when the class is null or AttDlg.xml
            // is missing; otherwise it returns 1. Every field of the class gets an entry. XML
            // settings only apply when a Lyr node matches the resolved layer name and a Field node
            // inside it matches the field name; otherwise the defaults stay.
            if (vectcls == null)
            {
                return -1;
            }
            if (m_dicFldName2Info == null)
            {
                m_dicFldName2Info = new Dictionary<string, FldInfo>();
            }
            XmlDocument doc = new XmlDocument();
            string strMainPath = BaseOperate.GetMainConfigPath();
            // The path is joined with a backslash onto the main configuration path, so it assumes
            // a Windows-style directory.
            string fileName = strMainPath + @"\Alter\AttDlg.xml";
            if (!System.IO.File.Exists(fileName))
            {
                DebugTool.yDebugStr("ccsys_pln\\Alter\\AttDlg.xml不存在！");
                return -1;
            }
            DebugTool.yDebugStr("----102-----");
            doc.Load(fileName);
            DebugTool.yDebugStr("----103-----");
            XmlElement root = doc.DocumentElement;
            // The name is resolved before the XPath is built, so the XML must be keyed by the real
            // map layer name, not by a keyword such as the active-layer keywords.
            strLayerName = ModifyLyrName(strLayerName);
            string xpath = string.Format("Root/Layers/Lyr[@lyrName='{0}']", strLayerName);
            XmlNode rootFld = doc.SelectSingleNode(xpath);
            // Clearing happens only after the file has loaded, so an early -1 return keeps
            // whatever entries were there before.
            m_dicFldName2Info.Clear();
            MapGIS.GeoObjects.Att.Fields fields = vectcls.Fields;
            for (int i = 0; i < fields.Count; i++)
            {
                MapGIS.GeoObjects.Att.Field field = fields.GetItem(i);
                FldInfo fldinfo = new FldInfo();
                fldinfo.strFldName = field.FieldName;
                fldinfo.m_MGType = field.FieldType;
                Type dtType = null;
                // Every field gets string as its data type, whatever its storage type, which
                // matches the all-string data columns that LyrParm builds.
                dtType = typeof(string);
                fldinfo.m_dtType = dtType;
                fldinfo.m_NullType = EnumProNullType.NULL_ALLOW;
                // A field is locked if its storage type or its name is listed. This is decided
                // before the XML is read, and the later XML override skips NULL_TYPE fields, so
                // configuration can never unlock such a field.
                if (unEditFldType.Contains(fldinfo.m_MGType) || unEditFlds.Contains(fldinfo.strFldName))
                    fldinfo.m_EditType = EnumEditType.NULL_TYPE;
                else
                    fldinfo.m_EditType = EnumEditType.EDIT_TYPE;
                if (rootFld != null)
                {
                    xpath = string.Format("Field[@name='{0}']", fldinfo.strFldName);
                    XmlNode nodeFld = rootFld.SelectSingleNode(xpath);
                    // 找到字段相关的属性信息了
                    if (nodeFld != null)
                    {
                        // Every matched Field node must carry NullType, EditType and CmbType. A
                        // missing one makes the indexer return null, and reading Value then throws
                        // NullReferenceException.
                        string strNull = nodeFld.Attributes["NullType"].Value;
                        string strFldType = nodeFld.Attributes["EditType"].Value;
                        string strCmbCodeorName = nodeFld.Attributes["CmbType"].Value;
                        string strTranName = "";
                        string strSetValueType = "";
                        // Optional attribute. When it is absent, strSetValueTye keeps its FldInfo
                        // default, and UpdateRowByDtSingle later reads that value for this field.
                        if (nodeFld.Attributes["SetValueTye"] != null)
                        {
                            strSetValueType = nodeFld.Attributes["SetValueTye"].Value;
                            fldinfo.strSetValueTye = strSetValueType;
                        }
                        if (nodeFld.Attributes["TranName"] != null)
                        {
                            strTranName = nodeFld.Attributes["TranName"].Value;
                        }
                        if (nodeFld.Attributes["RelateFld"] != null)
                        {
                            fldinfo.strRelateFld = nodeFld.Attributes["RelateFld"].Value;
                        }
                        if (nodeFld.Attributes["Regionlevel"] != null)
                        {
                            try
                            {
                                // Text that does not parse as a number makes Convert throw. The
                                // empty catch swallows it, so iRegionLevel keeps its default; the
                                // same holds for RegionLen below.
                                fldinfo.iRegionLevel = Convert.ToInt32(nodeFld.Attributes["Regionlevel"].Value);
                            }
                            catch
                            {
                            }
                        }
                        if (nodeFld.Attributes["RegionLen"] != null)
                        {
                            try
                            {
                                fldinfo.iRegionLen = Convert.ToInt32(nodeFld.Attributes["RegionLen"].Value);
                            }
                            catch
                            {
                            }
                        }
                        // 可为空类型
                        if (strNull == ((int)EnumProNullType.NULL_NOALLOW).ToString() || strNull == ((int)EnumProNullType.NULL_ALLOW).ToString())
                        {
                            // Only the two numeric strings of NULL_NOALLOW and NULL_ALLOW are
                            // accepted here; any other text keeps the NULL_ALLOW default set
                            // above.
                            fldinfo.m_NullType = (EnumProNullType)Enum.Parse(typeof(EnumProNullType), strNull);
                        }
                        // 编辑性类型
                        if (fldinfo.m_EditType != EnumEditType.NULL_TYPE &&
                            (strFldType == ((int)EnumEditType.CMB_EDIT_TYPE).ToString() ||
                            strFldType == ((int)EnumEditType.CMB_TYPE).ToString() ||
                            strFldType == ((int)EnumEditType.EDIT_TYPE).ToString() ||
                            strFldType == ((int)EnumEditType.SHOW_TYPE).ToString() ||
                            strFldType == ((int)EnumEditType.NULL_TYPE).ToString()))
                            fldinfo.m_EditType = (EnumEditType)Enum.Parse(typeof(EnumEditType), strFldType);
                        // 码表和名称表查看方式
                        Enum.TryParse<EnumCodeOrName>(strCmbCodeorName, out fldinfo.m_CmbType);
                        // The XML EditType above is applied only to unlocked fields, and only when
                        // it is one of the five numeric enum strings. CmbType uses TryParse, so
                        // unknown text leaves the default value. Only combo edit types get a code
                        // table.
                        if (fldinfo.m_EditType == EnumEditType.CMB_TYPE || fldinfo.m_EditType == EnumEditType.CMB_EDIT_TYPE)
                        {
                            // 不可编辑字段，指真实字段是不可编辑，可是转换出来的名称字段是可以编辑的
                            if (unEditFlds.Contains(fldinfo.strFldName))
                                fldinfo.m_EditType = EnumEditType.NULL_TYPE;
                            else
                            {
                                // The code table comes from TranName, which is an empty string
                                // when that attribute is missing. DelCode lists codes separated by
                                // '|'; for example "01|03" removes the entries whose code is 01 or
                                // 03.
                                fldinfo.cmbInfo = new CC_Fld(strTranName);
                                if(nodeFld.Attributes["DelCode"]!=null)
                                {
                                    string s = nodeFld.Attributes["DelCode"].Value;
                                    string[] strs = s.Split('|');
                                    List<string> sA = strs.ToList();
                                    ModifyCmbFldInfo(strTranName,fldinfo.cmbInfo,sA,ref fldinfo);
                                }
                                else
                                {
                                    ModifyCmbFldInfo(strTranName,fldinfo.cmbInfo,ref fldinfo);
                                }
                                   
                            }
                        } 
                    }
                }
                // Dictionary.Add throws ArgumentException if the class reports two fields with the
                // same name.
                m_dicFldName2Info.Add(fldinfo.strFldName, fldinfo);
            }
            return 1;
        }

        /// <summary>
        /// 根据删除项修改信息
        /// </summary>
        /// <param name="strFldName"></param>
        /// <param name="ccFld"></param>
        /// <param name="lstDelCode"></param>
        /// <param name="fldInfo"></param>
        public void ModifyCmbFldInfo(string strFldName,CC_Fld ccFld,List<string> lstDelCode,ref FldInfo fldInfo)
        {
            // Rebuilds strCmbList from the code table and skips codes found in lstDelCode. Each
            // entry is "code|name" when both are set, otherwise whichever one is set; entries with
            // neither are dropped. Example: ("01","X"), ("02",""), ("03","Z") with deletions
            // {"03"} give ["01|X", "02"].
            if (fldInfo.strCmbList == null)
            {
                fldInfo.strCmbList = new List<string>();
            }
            fldInfo.strCmbList.Clear();
            string s = "";
            for (int i = 0; i < ccFld.m_list.Count; ++i)
            {
                CmbContent cmbContent = ccFld.m_list[i];
                // The match is exact and case-sensitive. A trailing '|' in DelCode produces an
                // empty item, which also removes entries that have only a name and no code.
                if (lstDelCode.Contains(cmbContent.strCode))
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(cmbContent.strCode) && !string.IsNullOrEmpty(cmbContent.strName))
                {
                    s = string.Format("{0}|{1}", cmbContent.strCode, cmbContent.strName);
                }
                else if (!string.IsNullOrEmpty(cmbContent.strCode) && string.IsNullOrEmpty(cmbContent.strName))
                {
                    s = string.Format("{0}", cmbContent.strCode);
                }
                else if (string.IsNullOrEmpty(cmbContent.strCode) && !string.IsNullOrEmpty(cmbContent.strName))
                {
                    s = string.Format("{0}", cmbContent.strName);
                }
                else
                {
                    continue;
                }
                fldInfo.strCmbList.Add(s);
            }

        }

        /// <summary>
        /// 修改下拉框码表或名称表中的信息
        /// </summary>
        /// <param name="ccFld"></param>
        public void ModifyCmbFldInfo(string strFldName,CC_Fld ccFld,ref FldInfo fldInfo)
        {
            // Builds the same "code|name", code-only or name-only list as the overload above, but
            // without a deletion list. Entries with an empty code and an empty name are still
            // dropped.
            if (fldInfo.strCmbList == null)
            {
                fldInfo.strCmbList = new List<string>();
            }
            fldInfo.strCmbList.Clear();
            string s = "";
            for (int i = 0; i < ccFld.m_list.Count; ++i)
            {
                CmbContent cmbContent = ccFld.m_list[i];
                if (!string.IsNullOrEmpty(cmbContent.strCode) && !string.IsNullOrEmpty(cmbContent.strName))
                {
                    s = string.Format("{0}|{1}", cmbContent.strCode, cmbContent.strName);
                }
                else if(!string.IsNullOrEmpty(cmbContent.strCode) && string.IsNullOrEmpty(cmbContent.strName))
                {
                    s =string.Format("{0}", cmbContent.strCode);
                }
                else if (string.IsNullOrEmpty(cmbContent.strCode) && !string.IsNullOrEmpty(cmbContent.strName))
                {
                    s = string.Format("{0}", cmbContent.strName);
                }
                else
                {
                    continue;
                }
                fldInfo.strCmbList.Add(s);
            }
        }

        /// <summary>
        /// 基于现实选择的修改字段会显示的判断状态
        /// </summary>
        /// <returns></returns>
        public short ModifyDicFldExInfo()
        {
            // Applies the name lock again after CreateDic: every dictionary field whose name is in
            // unEditFlds is forced to NULL_TYPE. Returns 0 when there is no dictionary, otherwise
            // 1.
            if (m_dicFldName2Info == null)
            {
                return 0;
            }
            foreach (var onPair in m_dicFldName2Info)
            {
                string strFldName = onPair.Key;
                FldInfo fldInfo = onPair.Value;
                if (unEditFlds.Contains(strFldName))
                {
                    fldInfo.m_EditType = EnumEditType.NULL_TYPE;
                }
            }
            return 1;
        }
    }

    /// <summary>
    /// Loads the attribute rows of one layer at construction into m_dt, whose data columns are all
    /// strings. Later calls read, edit and batch-assign values in that table by OID, and never
    /// touch the layer here.
    /// </summary>
    public class LyrParm
    {
        public IVectorCls m_VectCls = null;
        // 到时候存储id号，由id号去查寻
        public List<long> m_EntityNum = null;
        public List<string> m_UnEditedFld = null;
        // 用来判断重复图斑的 属性名称 ,历史遗留问题
        public string m_FldName = "";
        public string m_LayerName = "";
        public DataTable m_dt = null;
        public FldsInfo m_FldsInfo = null;
        // htzb or tfzb
        public string strType = "";
        /// <summary>
        /// Layer names for which CreateDataTblFromRow adds an alias column. The list starts empty,
        /// so a caller must add m_LayerName to it to get aliases.
        /// </summary>
        public List<string> _listStrLayer = new List<string>();

        public LyrParm(string strLayerName, IVectorCls vectcls, List<long> entityNum, string strFldName)
        {
            // Order matters here: edit rules are read first, the name lock is reapplied, then
            // columns and rows are built. AcceptChanges then marks every loaded row Unchanged, so
            // later change tracking shows only edits.
            m_VectCls = vectcls;
            m_EntityNum = entityNum;
            m_FldName = strFldName;
            m_LayerName = strLayerName;
            m_FldsInfo = new FldsInfo(vectcls, strLayerName);
            m_FldsInfo.ModifyDicFldExInfo();
            AddTableCol(vectcls, ref m_dt);
            InsAtt2Tbl(vectcls, ref m_dt);
            m_dt.AcceptChanges();
        }

        /// <summary>
        /// 从表里选择一行构造属性窗口的datatable
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public DataTable CreateDataTblFromRow(DataRow dr)
        {
            // Turns one attribute row into a vertical table, with one row per source column
            // holding the field name and the value, and an alias column for listed layers. Blob
            // fields are left out. Returns null for a null row.
            if (dr == null)
            {
                return null;
            }
            // strCode表示字段，strName表示值
            string strCode = "", strName = "", strValue = "";
            // 获取配置的当前专题
            string strCurSubject = BaseGlobalOper.bridadorGetCurSystemSubject();
            DataTable dtRet = new DataTable();
            Dictionary<string, string> dicFldColumns = new Dictionary<string, string>();
            // 当是图层时WorkLayer表中的name其实是外部的中文名，所以增加一条记录
            if (_listStrLayer.Contains(m_LayerName))
            {
                // This column is added first, so it is the leftmost one. It exists only for listed
                // layers, which is why the later write to it is guarded by the same check.
                DataColumn dataCol = new DataColumn();
                dataCol.ColumnName = FldName.StrFld_ProName_Cn;
                dataCol.DataType = typeof(string);
                dtRet.Columns.Add(dataCol);
                // Aliases come from the current map's feature class with this layer name, not from
                // m_VectCls. A field whose extension exists but whose alias is empty gets no
                // entry, so its raw name is shown later.
                SFeatureCls sfCls = BaseGlobalOper.bridadorMapCurGetSfcls(m_LayerName);
                Fields fields = sfCls.Fields;
                for (int i = 0; i < fields.Count; i++)
                {
                    Field fld = fields.GetItem(i);
                    string strFldName = fld.FieldName;
                    ExtField fldEx = fld.GetExtField();
                    if (fldEx != null)
                    {
                        string strAlias = fldEx.Alias;
                        if (!string.IsNullOrEmpty(strFldName) && !string.IsNullOrEmpty(strAlias) && !dicFldColumns.ContainsKey(strFldName))
                        {
                            dicFldColumns.Add(strFldName, strAlias);
                        }
                    }
                    else
                    {
                        dicFldColumns.Add(strFldName, strFldName);
                    }
                }
            }
            DataColumn dataColProName = new DataColumn();
            dataColProName.ColumnName = "属性字段名";
            dataColProName.DataType = typeof(string);
            dtRet.Columns.Add(dataColProName);
            DataColumn dataColProValue = new DataColumn();
            dataColProValue.ColumnName = "属性值";
            dataColProValue.DataType = typeof(string);
            dtRet.Columns.Add(dataColProValue);
            // Walks every column of the source table, OID included. Columns with no dictionary
            // entry are shown with their raw text.
            for (int i = 0; i < dr.Table.Columns.Count; i++)
            {
                DataRow drRet = dtRet.NewRow();
                strCode = dr.Table.Columns[i].ColumnName;
                strValue = dr[i].ToString();
                drRet["属性字段名"] = strCode;
                // 赋属性字段中文名称  
                if (_listStrLayer.Contains(m_LayerName))
                {
                    if (dicFldColumns.ContainsKey(strCode))
                    {
                        drRet["属性字段中文名"] = dicFldColumns[strCode];
                    }
                    else
                        drRet["属性字段中文名"] = strCode;
                }
                bool bRet = true;
                if (m_FldsInfo.m_dicFldName2Info.ContainsKey(strCode))
                {
                    FldInfo fldInfo = m_FldsInfo.m_dicFldName2Info[strCode];
                    if (fldInfo.m_MGType == FieldType.fldBlob)
                    {
                        bRet = false;
                    }
                    if (fldInfo.m_EditType == EnumEditType.CMB_TYPE && fldInfo.cmbInfo != null)
                    {
                        if (fldInfo.m_CmbType == EnumCodeOrName.ALL)
                        {
                            // For a combo field shown as ALL, a known code is displayed with its
                            // name: value "01" whose table name is "X" becomes "01|X". An unknown
                            // code stays as it is.
                            strName = fldInfo.cmbInfo.GetNameByCode(strValue);
                            if (!string.IsNullOrEmpty(strName))
                            {
                                strValue = strValue + "|" + strName;
                            }
                            else
                            {
                                strName = fldInfo.cmbInfo.GetNameByCode(strValue); 
                                if (!string.IsNullOrEmpty(strName))
                                {
                                    strValue = strName + "|" + strValue;
                                }
                            }
                        }
                    }
                }
                if (bRet)
                {
                    drRet["属性值"] = strValue;
                    dtRet.Rows.Add(drRet);   
                }
            }
            return dtRet;
        }

        /// <summary>
        /// 依据传入的Oid号查找此行构造成属性窗口数据集
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        public DataTable CreateDataTblForRow(long oid)
        {
            // Returns null for an oid of zero or less. It finds the row by a linear OID search.
            // When no row matches, it appends a row holding only that OID, with empty other
            // fields, so that UpdateRowByDtSingle and TfInfo can find it later. That row stays in
            // the Added state.
            if (oid <= 0)
                return null;
            DataRow rcdCur;
            for (int i = 0; i < m_dt.Rows.Count;i++ )
            {
                if (oid == Convert.ToInt64(m_dt.Rows[i]["OID"].ToString()))
                {
                    return CreateDataTblFromRow(m_dt.Rows[i]);
                }
            }
            rcdCur = m_dt.NewRow();
            rcdCur["OID"] = oid;
            m_dt.Rows.Add(rcdCur);
            return CreateDataTblFromRow(rcdCur);
        }

        /// <summary>
        /// 构建此图层的属性赋值窗口表
        /// </summary>
        /// <returns></returns>
        public DataTable CreateDataTblWriteAll()
        {
            // Builds the batch-assignment table: one row per m_dt column, OID included, with an
            // empty value and an unchecked box. GetTfInfo later collects the checked rows. The
            // literal column names used below equal the FldName constants.
            DataTable dtRet = new DataTable();
            DataColumn dataCol = new DataColumn();
            dataCol.ColumnName = FldName.StrFld_ProName;
            dataCol.DataType = typeof(string);
            dtRet.Columns.Add(dataCol);
            DataColumn dataCol1 = new DataColumn();
            dataCol1.ColumnName = FldName.StrFld_ProValue;
            dataCol1.DataType = typeof(string);
            dtRet.Columns.Add(dataCol1);
            DataColumn dataCol2 = new DataColumn();
            dataCol2.ColumnName = FldName.StrFld_Sel;
            dataCol2.Caption = "";
            dataCol2.DataType = typeof(bool);
            dtRet.Columns.Add(dataCol2);
            for (int i = 0; i < m_dt.Columns.Count; i++)
            {
                DataRow dr = dtRet.NewRow();
                dr["属性字段名"] = m_dt.Columns[i].ColumnName;
                dr["属性值"] = "";
                dr["选择"] = false;
                dtRet.Rows.Add(dr);
            }
            return dtRet;
        }
        /// <summary>
        /// 根据MGField的fieldtype获得相应的值类型
        /// </summary>
        /// <param name="fType"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool GetDataType(FieldType fType, ref Type type)
        {
            // Maps a storage type to a CLR type and returns true. Unlisted types return false and
            // leave type untouched. Examples: fldLong and fldInt64 give Int64, fldTime gives
            // DateTime, and fldTimeStamp gives String.
            switch (fType)
            {
                case FieldType.fldUnknown:
                    type = typeof(String);
                    break;
                case FieldType.fldStr:
                    type = typeof(String);
                    break;
                case FieldType.fldByte:
                    type = typeof(String);
                    break;
                case FieldType.fldBool:
                    type = typeof(bool);
                    break;
                case FieldType.fldShort:
                    type = typeof(Int16);
                    break;
                case FieldType.fldLong:
                    type = typeof(Int64);
                    break;
                case FieldType.fldInt64:
                    type = typeof(Int64);
                    break;
                case FieldType.fldFloat:
                    type = typeof(Single);
                    break;
                case FieldType.fldDouble:
                    type = typeof(Double);
                    break;
                case FieldType.fldNumeric:
                    type = typeof(double);
                    break;
                case FieldType.fldDate:
                    type = typeof(DateTime);
                    break;
                case FieldType.fldTime:
                    type = typeof(DateTime);
                    break;
                case FieldType.fldTimeStamp:
                    type = typeof(String);
                    break;
                case FieldType.fldBinary:
                    type = typeof(String);
                    break;
                case FieldType.fldBlob:
                    type = typeof(String);
                    break;
                case FieldType.fldField_FILE_TXT_MOD:
                    type = typeof(String);
                    break;
                case FieldType.fldField_FILE_ATT_MOD:
                    type = typeof(String);
                    break;
                case FieldType.fldField_FILE_AOI_MOD:
                    type = typeof(String);
                    break;
                case FieldType.fldField_FILE_LNK_MOD:
                    type = typeof(String);
                    break;
                case FieldType.fldField_FILE_PNT_MOD:
                    type = typeof(String);
                    break;
                case FieldType.fldField_FILE_PRJ_ADD:
                    type = typeof(String);
                    break;
                case FieldType.fldField_FILE_SFC_ADD:
                    type = typeof(String);
                    break;
                case FieldType.fldField_NT_FILE_ADDR:
                    type = typeof(String);
                    break;
                default:
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 通过MGField对象增加属性数据表的列
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        private static bool AddTableCol(Field field, ref DataTable dt)
        {
            // Adds one string column named after the field. Returns false without change when
            // either argument is null.
            if (field == null || dt == null)
                return false;
            DataColumn col = new DataColumn();
            Type type = null;
            /*
             * 老版FileGDB数据源中创建时OR条件属性字段生成失败，如果只有一个条件时没问题。为了简单起见，这里各种字段都设置成String类型
             * 属性窗口不提供编辑.
            */
            type = typeof(String);
            // Because every data column is a string, values that InsAtt2Tbl assigns later are
            // stored as their text form; for example, a rounded double is stored as its string.
            col.DataType = type;
            col.ColumnName = field.FieldName;
            dt.Columns.Add(col);
            return true;
        }
        /// <summary>
        /// 通过MGFields对象构造属性数据表的列
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        private static bool AddTableCol(Fields fields, ref DataTable dt)
        {
            // Creates the table when it is null. It skips system names, and skips names whose
            // first three characters equal FN_COMM_MG.strAltPre (a case-sensitive comparison).
            // Names shorter than three characters bypass the prefix check.
            if (fields == null)
                return false;
            if (dt == null)
            {
                dt = new DataTable();

            }
            string strFldName = "";
            for(int i=0;i<fields.Count;++i)
            {
                strFldName = fields.GetItem(i).FieldName;
                if(IsFldSysFld(strFldName))
                    continue;
                //历史数据
                if(strFldName.Length >= 3 && string.Compare(FN_COMM_MG.strAltPre, strFldName.Substring(0, 3)) == 0)
                    continue;
                AddTableCol(fields.GetItem(i), ref dt);
            }
            return true;
        }

        /// <summary>
        /// 根据传入的FileGdb图层创建属性数据表列
        /// </summary>
        /// <param name="vectCls"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        private static bool AddTableCol(IVectorCls vectCls, ref DataTable dt)
        {
            // The OID column is added first and typed long. ReadOnly still allows the value to be
            // set on a row before it is added to the table, which is how both row builders assign
            // it; after that the value cannot change.
            if (vectCls == null)
                return false;
            if (dt == null)
                dt = new DataTable();
            DataColumn col = new DataColumn();
            col.DataType = typeof(long);
            col.ColumnName = "OID";
            col.ReadOnly = true;
            dt.Columns.Add(col);
            Fields fields = vectCls.Fields;
            AddTableCol(fields, ref dt);
            return true;
        }
        // 判断一个字段是否属于系统字段
        public static bool IsFldSysFld(string fldName)
        {
            bool isSysFld = false;
            //下列系统字段一般不显示
            string[] fld = { "ID", "mpLength", "mpArea", "mpPerimeter", "mpLayer", "from_stateid", "to_stateid", "prj_lock" };
            for (int i = 0; i < fld.Count(); ++i)
            {
                if (string.Compare(fldName, fld[i], true) == 0)
                {
                    isSysFld = true;
                    break;
                }
            }
            return isSysFld;
        }

        /// <summary>
        /// 属性数据表插入一行数据
        /// </summary>
        /// <param name="rcd"></param>
        /// <param name="dt"></param>
        private void InsAtt2Tbl(long oid, Record rcd, ref DataTable dt)
        {
            // Builds one row with the OID and each record field except system and history fields,
            // then appends it. A null record adds no row. Date values keep only their text before
            // the first space, and float or double values are rounded to the field's PointLength
            // decimals.
            if (rcd == null)
                return;
            string strFld = "";
            DataRow dr = dt.NewRow();
            dr["OID"] = oid;
            FieldType fType = FieldType.fldUnknown;
            Field fld = null;
            for (int i = 0; i < rcd.Fields.Count; i++)
            {
                fld = rcd.Fields.GetItem(i);
                fType = fld.FieldType;
                strFld = fld.FieldName;

                if (IsFldSysFld(strFld))
                {
                    continue;
                }
                // 历史数据字段不处理
                if (strFld.Length >= 3 && string.Compare(FN_COMM_MG.strAltPre, strFld.Substring(0, 3)) == 0)
                {
                    continue;
                }
                // A date with no space makes IndexOf return -1, so Substring throws; the catch
                // logs it and stores null. A null value stores an empty string.
                if (fType == FieldType.fldDate)
                {
                    string strTmp = "";
                    try
                    {
                        if (rcd.get_FldVal(i) != null)
                        {
                            strTmp = rcd.get_FldVal(i).ToString();
                            strTmp = strTmp.Substring(0, strTmp.IndexOf(" "));
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugTool.yDebugStr(ex.ToString());
                        strTmp = null;
                    }
                    dr[strFld] = strTmp;
                    continue;
                }
                // 数值类型特殊处理
                if (fType == FieldType.fldDouble || fType == FieldType.fldFloat)
                {
                    var val = rcd.get_FldVal(i);

                    if (val != null)
                    {
                        double db = 0;
                        // Text that does not parse leaves 0. Example: 3.14159 with PointLength 2
                        // is rounded to 3.14 before it is stored.
                        double.TryParse(val.ToString(), out db);
                        var db2 = Math.Round(db, fld.PointLength);
                        dr[strFld] = db2;
                    }
                    else
                        dr[strFld] = val;

                    continue;
                }
                dr[strFld] = rcd.get_FldVal(i);
            }
            dt.Rows.Add(dr);
        }
        /// <summary>
        /// 根据传入的vectcls执行属性信息提取
        /// </summary>
        /// <param name="vectCls"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        private bool InsAtt2Tbl(IVectorCls vectCls, ref DataTable dt)
        {
            // With m_EntityNum set, it loads exactly those IDs in list order. Otherwise it selects
            // every record with an empty filter, collects their IDs into a new m_EntityNum, and
            // loads them. Returns false only for a null class or table.
            if (vectCls == null || dt == null)
                return false;
            //有entitynum，根据传入的Oid
            if (m_EntityNum != null)
            {
                for (int i = 0; i < m_EntityNum.Count; i++)
                {
                    long iEntityNum = m_EntityNum[i];
                    // 执行
                    Record rcd = vectCls.GetAtt(iEntityNum);
                    InsAtt2Tbl(iEntityNum, rcd, ref dt);
                }
            }
            // 到时候传入的Oid为空表示为查询操作，则遍历整个图层
            else
            {
                m_EntityNum = new List<long>();
                QueryDef qy = new QueryDef();
                qy.Filter = "";
                RecordSet rst = vectCls.Select(qy);
                if (rst != null)
                {
                    rst.MoveFirst();
                    while (!rst.IsEOF)
                    {
                        long iEntityNum = rst.CurrentID;
                        m_EntityNum.Add(iEntityNum);
                        MapGIS.GeoObjects.Att.Record rcd = rst.Att;
                        InsAtt2Tbl(iEntityNum, rcd, ref dt);
                        rst.MoveNext();
                    }
                }
                qy.Dispose();
            }
            return true;
        }
        /// <summary>
        /// 更新属性数据表的行
        /// </summary>
        /// <param name="drUpdate"></param>
        /// <param name="dtSingleChange"></param>
        private void UpdateRowByDtSingle(ref DataRow drUpdate, DataTable dtSingleChange)
        {
            // 属性字段名
            string strFld = "";
            // 属性值
            object objProVal = null;
            // 字段定义的setvalueType
            string strSetvalueType = "";
            // 字段定义的 Code 和 Name
            string strCode = "";
            string strName = "";
            string[] arrVal;
            // Each changed window row, except OID, is written to drUpdate. If the field has a
            // set-value type and the value splits on '|' into exactly two parts, a type containing
            // "0" writes the code and one containing "1" writes the name; "0" is checked first, so
            // type "01" writes the code. Example: "01|X" with type "1" writes "X". Other values
            // are written unchanged.
            if (drUpdate != null && dtSingleChange != null && m_dt != null)
            {
                for (int i = 0; i < dtSingleChange.Rows.Count; i++)
                {
                    strFld = dtSingleChange.Rows[i][FldName.StrFld_ProName].ToString();
                    // Oid号为数据库赋值，这里不能更新
                    if (string.Compare(strFld, "OID", true) == 0)
                        continue;
                    objProVal = dtSingleChange.Rows[i][FldName.StrFld_ProValue];
                    // 根据setValueType赋值并解析要赋的字段，因为可能是codeName等组合
                    strSetvalueType = "";
                    strCode = "";
                    strName = "";
                    if (objProVal != null)
                    {
                        // Every changed field must have a dictionary entry; otherwise the indexer
                        // throws KeyNotFoundException.
                        if(!string.IsNullOrEmpty(m_FldsInfo.m_dicFldName2Info[strFld].strSetValueTye))
                        {
                            strSetvalueType = objProVal.ToString();
                            arrVal = strSetvalueType.Split('|');
                            if (arrVal.Length == 2)
                            {
                                strCode = arrVal[0];
                                strName = arrVal[1];
                            }
                            else
                            {
                                drUpdate[strFld] = dtSingleChange.Rows[i][FldName.StrFld_ProValue];
                                continue;
                            }
                        }
                        
                    }
                    if (m_FldsInfo.m_dicFldName2Info[strFld].strSetValueTye.Contains("0"))
                    {
                        drUpdate[strFld] = strCode;
                        continue;
                    }
                    if (m_FldsInfo.m_dicFldName2Info[strFld].strSetValueTye.Contains("1"))
                    {
                        drUpdate[strFld] = strName;
                        continue;
                    }
                    drUpdate[strFld] = dtSingleChange.Rows[i][FldName.StrFld_ProValue];
                }
            }
        }
        /// <summary>
        /// 将属性窗口的修改保存到属性数据集中
        /// </summary>
        /// <param name="oid"></param>
        /// <param name="dtSingleChange"></param>
        public void UpdateRowByDtSingle(long oid, DataTable dtSingleChange)
        {
            // 未修改，返回
            if (dtSingleChange == null || m_dt == null)
                return;
            // GetChanges returns null when nothing in the window table was modified, so nothing is
            // written back.
            DataTable dtChanges = dtSingleChange.GetChanges();
            if (dtChanges == null)
                return; 
            // 更改属性数据集
            DataRow dr;
            for (int i = 0; i < m_dt.Rows.Count;  i++)
            {
                dr = m_dt.Rows[i];
                // The unboxing cast relies on OID being stored as long. Every row with a matching
                // OID is updated.
                if ((long)dr["OID"] == oid)
                {
                    UpdateRowByDtSingle(ref dr, dtChanges);
                }
            }
        }
        /// <summary>
        /// 批量赋值
        /// </summary>
        /// <param name="oid"></param>
        /// <param name="dicVal"></param>
        public void TfInfo(long oid, Dictionary<string, object> dicFldInfo)
        {
            // Writes each dictionary pair into the column of the same name in the row with this
            // OID. Every key must be an m_dt column, otherwise the indexer throws. It returns
            // early for a non-positive oid, an empty dictionary or an empty table.
            if (oid <= 0 || dicFldInfo == null || m_dt == null)
                return;
            DataRow curRow = m_dt.NewRow();
            int iCount = dicFldInfo.Count;
            if (iCount <= 0)
                return;
            int iRowCount = m_dt.Rows.Count; 
            if (iRowCount <= 0)
                return;
            for (int i = 0; i < iRowCount; i++)
            {
                long id = (long)m_dt.Rows[i]["OID"];
                if (id == oid)
                {
                    curRow = m_dt.Rows[i];
                    break;
                }
            }
            if (curRow == null)
                return;
            foreach (var dicPair in dicFldInfo)
            {
                string key = dicPair.Key;
                curRow[key] = dicPair.Value;
            }
        }
        /// <summary>
        /// 批量赋值
        /// </summary>
        /// <param name="oid"></param>
        /// <param name="dicVal"></param>
        public void TfInfo(List<long> oid, Dictionary<string, object> dicFldInfo)
        {
            // Applies the same field values to each listed OID in turn through the single-ID
            // overload.
            if (oid == null || dicFldInfo == null || m_dt == null)
                return;
            int iOidCount = oid.Count;
            int iDicCounnt = dicFldInfo.Count;
            if (iOidCount <= 0 || iDicCounnt <= 0)
                return;
            for (int i = 0; i < iOidCount; i++)
            {
                long curID = oid[i];
                TfInfo(curID, dicFldInfo);
            }
        }

        /// <summary>
        /// 根据批量赋值的DataTable，构造批量赋值dic
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dicFldName2Info"></param>
        public void GetTfInfo(DataTable dt,out Dictionary<string, object> dicFldName2Info)
        {
            // The output dictionary is always created, so callers get an empty one for null or
            // empty input. Only rows whose select cell reads "True" are taken. A CMB_TYPE field
            // keeps the part before the first '|', so "01|X" gives "01" and "01" stays "01". A
            // duplicate field name makes Add throw.
            dicFldName2Info = new Dictionary<string, object>();
            if (dt == null)
                return;
            int iCnt = dt.Rows.Count;
            if (iCnt <= 0)
                return;
            string strSel = "";
            // 属性名
            string strFldName = "";
            // 属性值
            object objValue = null;
            for (int i = 0; i < iCnt; i++)
            {
                strSel = dt.Rows[i][FldName.StrFld_Sel].ToString();
                strFldName = dt.Rows[i][FldName.StrFld_ProName].ToString();
                objValue = dt.Rows[i][FldName.StrFld_ProValue];
                // A checked box holds true, whose text is "True"; false and DBNull give other
                // text, so those rows are skipped.
                if (strSel == "True")
                {
                    if (m_FldsInfo != null && m_FldsInfo.m_dicFldName2Info != null)
                    {
                        // 如果此字段存在，并且为下拉框
                        if (m_FldsInfo.m_dicFldName2Info.ContainsKey(strFldName) &&
                            m_FldsInfo.m_dicFldName2Info[strFldName].m_EditType == EnumEditType.CMB_TYPE)
                        {
                            // 如果用'|'能分割，则取第一部分作为编辑值; 否则直接为编辑值
                            if (objValue.ToString().Split('|') != null)
                            {
                                objValue = objValue.ToString().Split('|')[0];
                            }
                        }
                    }
                    dicFldName2Info.Add(strFldName, objValue);
                }
            }
        }
    }

    /// <summary>
    /// Column names shared by the window tables. Some methods above index rows with literal copies
    /// of these strings, so the constants and those literals must stay equal.
    /// </summary>
    public class FldName
    {
        /// <summary>
        /// 属性字段名
        /// </summary>
        public const string StrFld_ProName = "属性字段名";

        /// <summary>
        /// 属性值
        /// </summary>
        public const string StrFld_ProValue = "属性值";

        /// <summary>
        /// 选择
        /// </summary>
        public const string StrFld_Sel = "选择";
        
        /// <summary>
        /// 属性字段中文名
        /// </summary>
        public const string StrFld_ProName_Cn = "属性字段中文名";
    }
}
