/*
 * Loads the features of a simple feature class into a DataTable, splits them by a Y/N flag field
 * and by a type chosen in a combo box, and lists them in a two-column tree. Focusing a tree node
 * moves the map to that record and shows its attributes in a dock window. Init must run first. It
 * makes sure the flag field exists, reads the XML config for the class to build m_DicCboEdit and
 * the display column, then loads the table and fills the combo. Picking a combo item builds the
 * flag filters, caches DataTable.Select results per flag group and type in m_DicResult, and
 * rebuilds the tree. ReloadTree reloads the table and the cache after data changes, and ClearData
 * resets all state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.PluginEngine;
using DevExpress.XtraTreeList.Nodes;
using System.Xml;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using BridadorBaseClrCls;

namespace Bridador.Survey
{
    public class OidUserControl : DevExpress.XtraEditors.XtraUserControl
    {
        private SFeatureCls m_CurrentSfcls = null;
        private string m_StrLyrName = "";
        /// <summary>
        /// Name of the flag field. Init appends it as a string field with default "N" when it is
        /// missing. The filters in m_DicPhFilter compare it against 'Y' and 'N'.
        /// </summary>
        private readonly string m_SfphFldName = "是否判绘";
        private string m_StrConfigPath = null;
        /// <summary>
        /// Result cache. The outer key is m_StrHavePh or m_StrNotHavePh, the inner key is a combo
        /// item text, and the value is the rows matching both filters. It is filled lazily per type
        /// and emptied only by a reload or ClearData.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<DataRow>>> m_DicResult =
            new Dictionary<string, Dictionary<string, List<DataRow>>>();
        /// <summary>
        /// Maps each combo item text to a DataTable.Select condition on the type field. A plain
        /// value gives "FLD = 'A'", while dictionary codes can give several equality terms joined
        /// by " or ".
        /// </summary>
        private Dictionary<string, string> m_DicCboEdit = new Dictionary<string, string>();
        /// <summary>
        /// Snapshot of the feature class taken by SetDataTable. Edits made after that are not seen
        /// until SetDataTable runs again.
        /// </summary>
        private DataTable m_SfclsToDt = null;
        private readonly string m_StrHavePh = "已判绘";
        private readonly string m_StrNotHavePh = "未判绘";
        /// <summary>
        /// Maps each flag group label to its flag condition. It is refilled on every combo
        /// selection, so it stays empty until the first selection, and DealWithCurrentSelectedPhlx
        /// adds no group while it is empty.
        /// </summary>
        private readonly Dictionary<string, string> m_DicPhFilter = new Dictionary<string, string>();
        /// <summary>
        /// Column whose value becomes the text of each leaf node and is searched by the query
        /// button.
        /// </summary>
        private string m_StrCurrentShowFldName = "";
        private string m_StrCurrentSelectType = "";
        /// <summary>
        /// Text of the last selected combo item. Only the combo change handler updates it.
        /// </summary>
        public string StrCurrentSelectType
        {
            get { return m_StrCurrentSelectType; }
        }

        public OidUserControl()
        {
            InitializeComponent();
            // The config file is checked against its DTD and read again on every Init call.
            m_StrConfigPath = BaseOperate.GetMainConfigPath() + @"\CommSurvey\判绘查询配置.xml";
            // This handler is attached here in code, not in InitializeComponent.
            cboEditDl.SelectedIndexChanged += cboEditDl_SelectedIndexChanged;
        }

        /// <summary>
        /// The flag filters must be rebuilt before DealWithCurrentSelectedPhlx runs, because it
        /// skips any group whose filter key is missing. SelectedItem must be non-null here.
        /// FillCboEditDl setting index 0 is what first raises this event after Init.
        /// </summary>
        private void cboEditDl_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_DicPhFilter.Clear();
            m_DicPhFilter.Add(m_StrHavePh, string.Format("{0}='Y'", m_SfphFldName));
            m_DicPhFilter.Add(m_StrNotHavePh, string.Format("{0}='N'", m_SfphFldName));

            DealWithCurrentSelectedPhlx(cboEditDl.SelectedItem.ToString());
            m_StrCurrentSelectType = cboEditDl.SelectedItem.ToString();
            FillTreeList();
        }

        /// <summary>
        /// For the given type, computes the rows of each flag group unless they are already cached.
        /// The group filter is the flag condition plus the type condition, e.g. "是否判绘='Y' and (LX =
        /// 'A')". The parentheses keep an " or " chain bound to the type part. If Select throws,
        /// the initial empty array is stored, so the group shows zero entries and is not retried
        /// until a reload.
        /// </summary>
        private void DealWithCurrentSelectedPhlx(string strCurrentSelectedPhlx, bool bNeedReload = false)
        {
            if (string.IsNullOrEmpty(strCurrentSelectedPhlx))
                return;
            if (m_SfclsToDt == null)
                return;
            // Clearing the cache and reloading the table first makes the results reflect the
            // current feature data.
            if (bNeedReload)
            {
                m_DicResult.Clear();
                SetDataTable();
            }
            
            Dictionary<string, List<DataRow>> dicHavePh = null;
            Dictionary<string, List<DataRow>> dicNotHavePh = null;
            // The group already exists, so only a missing type entry is added to its inner
            // dictionary.
            if (m_DicResult.ContainsKey(m_StrHavePh))
            {
                dicHavePh = m_DicResult[m_StrHavePh];
                if (!dicHavePh.ContainsKey(strCurrentSelectedPhlx))
                {
                    if (m_DicPhFilter.ContainsKey(m_StrHavePh) && m_DicCboEdit.ContainsKey(strCurrentSelectedPhlx))
                    {
                        string strFilter = m_DicPhFilter[m_StrHavePh] + " and (" +
                            m_DicCboEdit[strCurrentSelectedPhlx] + ")";
                        DataRow[] datarows = new DataRow[] { };
                        try
                        {
                            datarows = m_SfclsToDt.Select(strFilter);
                        }
                        catch { }
                        if (datarows != null)
                        {
                            dicHavePh.Add(strCurrentSelectedPhlx, datarows.ToList());
                        }
                        m_DicResult[m_StrHavePh] = dicHavePh;
                    }
                }
            }
            else
            {
                // First use of the group. The inner dictionary and its outer entry are created
                // together, and only when both the flag filter and the type condition are known.
                if (m_DicPhFilter.ContainsKey(m_StrHavePh) && m_DicCboEdit.ContainsKey(strCurrentSelectedPhlx))
                {
                    dicHavePh = new Dictionary<string, List<DataRow>>();
                    string strFilter = m_DicPhFilter[m_StrHavePh] + " and (" +
                        m_DicCboEdit[strCurrentSelectedPhlx] + ")";
                    DataRow[] datarows = new DataRow[] { };
                    try
                    {
                        datarows = m_SfclsToDt.Select(strFilter);
                    }
                    catch { }
                    if (datarows != null)
                    {
                        dicHavePh.Add(strCurrentSelectedPhlx, datarows.ToList()); 
                    }
                    m_DicResult.Add(m_StrHavePh, dicHavePh);
                }
            }

            // Same steps as for the 'Y' group, using the 'N' flag condition.
            if (m_DicResult.ContainsKey(m_StrNotHavePh))
            {
                dicNotHavePh = m_DicResult[m_StrNotHavePh];
                if (!dicNotHavePh.ContainsKey(strCurrentSelectedPhlx))
                {
                    if (m_DicPhFilter.ContainsKey(m_StrNotHavePh) && m_DicCboEdit.ContainsKey(strCurrentSelectedPhlx))
                    {
                        string strFilter = m_DicPhFilter[m_StrNotHavePh] + " and (" +
                            m_DicCboEdit[strCurrentSelectedPhlx] + ")";
                        DataRow[] datarows = new DataRow[] { };
                        try
                        {
                            datarows = m_SfclsToDt.Select(strFilter);
                        }
                        catch { }
                        if (datarows != null)
                        {
                            dicNotHavePh.Add(strCurrentSelectedPhlx, datarows.ToList());
                        }
                        m_DicResult[m_StrNotHavePh] = dicNotHavePh;
                    }
                }
            }
            else
            {
                if (m_DicPhFilter.ContainsKey(m_StrNotHavePh) && m_DicCboEdit.ContainsKey(strCurrentSelectedPhlx))
                {
                    dicNotHavePh = new Dictionary<string, List<DataRow>>();
                    string strFilter = m_DicPhFilter[m_StrNotHavePh] + " and (" +
                        m_DicCboEdit[strCurrentSelectedPhlx] + ")";
                    DataRow[] datarows = new DataRow[] { };
                    try
                    {
                        datarows = m_SfclsToDt.Select(strFilter);
                    }
                    catch { }
                    if (datarows != null)
                    {
                        dicNotHavePh.Add(strCurrentSelectedPhlx, datarows.ToList());
                    }
                    m_DicResult.Add(m_StrNotHavePh, dicNotHavePh);
                }
            }
        }

        /// <summary>
        /// Rebuilds the tree from the cache. Each flag group gets one top node, with -1 in column 1
        /// and no Tag. Each cached row of the current combo type becomes a child that holds the
        /// display value, the OID and the DataRow in its Tag.
        /// </summary>
        public void FillTreeList(long lOID = -1)
        {
            treeLstResult.Nodes.Clear();
            if (m_DicResult == null)
                return;
            foreach (KeyValuePair<string, Dictionary<string, List<DataRow>>> item in m_DicResult)
            {
                string strKey = item.Key;
                Dictionary<string, List<DataRow>> dic = item.Value;
                var tfstFirstNode = treeLstResult.AppendNode(
                    new object[] { string.Format("{0}", strKey), -1 }, null);
                if (dic.ContainsKey(cboEditDl.SelectedItem.ToString()))
                {
                    var lstDrs = dic[cboEditDl.SelectedItem.ToString()];
                    foreach (DataRow dr in lstDrs)
                    {
                        var strKeyItem = GetCellValueFromRow(dr, m_StrCurrentShowFldName);
                        // Rows with an empty display value are left out, so a group's count can be
                        // lower than its cached row count.
                        if (string.IsNullOrEmpty(strKeyItem))
                            continue;
                        var strOID = GetCellValueFromRow(dr, "OID");
                        // The table must have an OID column with numeric text. GetCellValueFromRow
                        // returns "" for a missing column, and long.Parse throws on that.
                        var lKeyItem = long.Parse(strOID);
                        var tsnKeyItem = treeLstResult.AppendNode(new object[] { strKeyItem, lKeyItem }, tfstFirstNode);
                        tsnKeyItem.Tag = dr;
                    }
                }
                // Appends the child count to the group label. With three children, the label
                // becomes the group name followed by "(3个)".
                tfstFirstNode.SetValue(0, string.Format("{0}({1}个)", tfstFirstNode.GetDisplayText(0), tfstFirstNode.Nodes.Count.ToString()));
            }
            treeLstResult.ExpandAll();
            // Passing -1 for lOID matches no child, so the default node is focused.
            SelectFirstSubNode(lOID);
        }

        /// <summary>
        /// Focuses the first child whose column 1 text equals lOID and returns. With no match, it
        /// focuses the first child of the last top node that has any children. Because defaultNode
        /// is overwritten in each group, that node comes from the last such group. The focus change
        /// raises FocusedNodeChanged, which moves the map and shows properties.
        /// </summary>
        private void SelectFirstSubNode(long lOID = -1)
        {
            if (treeLstResult.Nodes != null && treeLstResult.Nodes.Count > 0)
            {
                TreeListNode defaultNode = null;
                foreach (TreeListNode fateatTopNode in treeLstResult.Nodes)
                {
                    if (fateatTopNode.Nodes != null && fateatTopNode.Nodes.Count > 0)
                    {
                        foreach (TreeListNode fateatNode in fateatTopNode.Nodes)
                        {
                            if (fateatNode.GetValue(1) != null && fateatNode.GetValue(1).ToString() == lOID.ToString())
                            {
                                treeLstResult.FocusedNode = fateatNode;
                                return;
                            }
                        }
                        defaultNode = fateatTopNode.Nodes[0];
                    }
                }
                if (defaultNode != null)
                {
                    treeLstResult.FocusedNode = defaultNode;
                }
            }
        }

        /// <summary>
        /// A negative lOID returns before anything is reloaded. If bChangeSelectNode is false, -1
        /// is used for focusing, so the default node is selected. For example, ReloadTree(15, true)
        /// reloads and focuses OID 15 if it is still listed under the current type.
        /// </summary>
        public void ReloadTree(long lOID, bool bChangeSelectNode)
        {
            var lOIDNew = bChangeSelectNode ? lOID : -1;

            if (lOID < 0)
                return;
            DealWithCurrentSelectedPhlx(cboEditDl.SelectedItem.ToString(), true);
            FillTreeList(lOIDNew);
        }

        /// <summary>
        /// Finds the dock window registered under this key, activates it, and passes it the row,
        /// OID and class if it is a PropEditDockWindow. Returns without action when the application
        /// or the window is not found.
        /// </summary>
        private void ShowProperty(DataRow dr, long lOID, SFeatureCls sfcls)
        {
            IDockWindow dkFeats = null;
            IApplication app = BaseGlobalOper.bridadorGetCurApplication();
            if (app == null)
                return;
            app.PluginContainer.DockWindows.TryGetValue("Bridador.Survey.PropEditDockWindow", out dkFeats);
            if (dkFeats == null)
                return;
            app.PluginContainer.ActiveDockWindow(dkFeats);
            PropEditDockWindow pedw = dkFeats as PropEditDockWindow;
            if (pedw != null)
            {
                pedw.SetGridCtrl(dr, lOID, sfcls);
            }
        }

        /// <summary>
        /// Returns "" when reading the column throws, e.g. when the column is absent. A DBNull
        /// value also yields "". Callers treat "" as no value.
        /// </summary>
        private string GetCellValueFromRow(DataRow row, string strColumnName)
        {
            string strVal = "";
            try
            {
                strVal = row[strColumnName].ToString();
            }
            catch { }
            return strVal;
        }

        /// <summary>
        /// Returns "" on success, otherwise a message text. The tree is cleared and the class and
        /// layer name are stored even when a later step fails.
        /// </summary>
        public string Init(SFeatureCls sfcls, string strLyrName)
        {
            treeLstResult.Nodes.Clear();
            m_CurrentSfcls = sfcls;
            m_StrLyrName = strLyrName;
            if (m_CurrentSfcls == null)
            {
                return "当前传入的简单要素类为空!";
            }
            // The flag field is ensured before SetDataTable runs, so its column exists in
            // m_SfclsToDt for the Y/N filters. A negative result from the append call is treated
            // as failure.
            if (BaseFldOper.bridadorGetFieldNo(m_CurrentSfcls, m_SfphFldName, false) < 0)
            {
                if (BaseFldOper.bridadorAppendFld(m_CurrentSfcls, m_SfphFldName, FieldType.FldStr, 1, 20, 2, "SFPH", "N") < 0)
                {
                    return string.Format("当前简单要素类加载字段【{1}】失败!", m_CurrentSfcls.URL, m_SfphFldName);
                }
            }
            // A non-empty result is a validation message and is returned unchanged.
            string strValidXml = CommonXmlOper.ValidXmlByDTD(m_StrConfigPath);
            if (!string.IsNullOrEmpty(strValidXml))
            {
                return strValidXml;
            }


            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(m_StrConfigPath);
            // The class name is placed inside a single-quoted XPath literal to pick the matching
            // Lyr element. The JudgeType and ShowInfo elements read below must carry every
            // attribute used.
            string strxpath0 = string.Format(@"/JudgeConfig/Lyr[@clsName='{0}']/JudgeType", m_CurrentSfcls.ClsName);
            XmlNode node0 = xmlDoc.SelectSingleNode(strxpath0);
            if (node0 == null)
            {
                return string.Format("在配置文件【{0}】中未找到满足\"/Lyr[@clsName='{1}']/JudgeType\"的JudgeType节点", m_StrConfigPath, m_CurrentSfcls.ClsName);
            }
            string strxpath1 = string.Format(@"/JudgeConfig/Lyr[@clsName='{0}']/ShowInfo", m_CurrentSfcls.ClsName);
            XmlNode node1 = xmlDoc.SelectSingleNode(strxpath1);
            if (node1 == null)
            {
                return string.Format("在配置文件【{0}】中未找到满足\"/Lyr[@clsName='{1}']/ShowInfo\"的ShowInfo节点", m_StrConfigPath, m_CurrentSfcls.ClsName);
            }
            //读取判别类型的信息
            strValidXml += DealJudgeTypeInfo(node0.Attributes["FldName"].Value, node0.Attributes["IsFromSystemDic"].Value == "1",
                   node0.Attributes["TranName"].Value, node0.Attributes["GetParentInfo"].Value == "1");

            // strValidXml is "" at this point, because a non-empty value returned earlier. Any
            // message from either step stops Init before the table is loaded.
            strValidXml += DealWithShowInfo(node1.Attributes["FldName"].Value, node1.Attributes["RegExp"].Value);
            if (!string.IsNullOrEmpty(strValidXml))
            {
                return strValidXml;
            }
            // Loading the table comes before filling the combo, because selecting index 0 there
            // raises the change handler, which reads m_SfclsToDt.
            SetDataTable();
            FillCboEditDl();
            return "";
        }

        private void SetDataTable()
        {
            if (m_CurrentSfcls == null)
                return;
            m_SfclsToDt = null;
            // Reads the features through the native handle of the class, replacing the previous
            // snapshot.
            m_SfclsToDt = ToDataTable.SfclsConvert(m_CurrentSfcls.Handle,false);
        }

        private void FillCboEditDl()
        {
            // Clearing the items resets SelectedIndex. Setting it to 0 below is then a change,
            // which raises SelectedIndexChanged to build the cache and the tree.
            cboEditDl.Properties.Items.Clear();

            if (m_DicCboEdit == null)
                return;
            // Items follow the key order of m_DicCboEdit.
            foreach (string item in m_DicCboEdit.Keys)
            {
                cboEditDl.Properties.Items.Add(item);
            }
            if (cboEditDl.Properties.Items.Count > 0)
            {
                cboEditDl.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// 处理判别信息
        /// </summary>
        /// <param name="strJudgeTypeFldName">判别类型字段</param>
        /// <param name="bIsFromSystemDic">判别类型是否为系统字典</param>
        /// <param name="strTranName">为系统字典时的代码类型</param>
        /// <param name="bGetParentInfo">是否取上级代码</param>
        /// <returns></returns>
        private string DealJudgeTypeInfo(string strJudgeTypeFldName,
            bool bIsFromSystemDic, string strTranName, bool bGetParentInfo)
        {
            if (string.IsNullOrEmpty(strJudgeTypeFldName))
            {
                return "当前Xml文件中判别类型对应的字段名称为空!";
            }
            // The type field must exist in the class, or a message naming the class URL and the
            // field is returned.
            int nFldIndex = BaseFldOper.bridadorGetFieldNo(m_CurrentSfcls, strJudgeTypeFldName, false);
            if (nFldIndex < 0)
            {
                return string.Format("当前简单要素类【URL={0}】不存在字段【{1}】", m_CurrentSfcls.URL, strJudgeTypeFldName);
            }
            string strValidInfo = "";

            List<string> lstUniqueValue = new List<string>();
            cboEditDl.Properties.Items.Clear();
            //非代码类型
            if (!bIsFromSystemDic)
            {
                // Outside the dictionary branch, each distinct field value becomes one combo item
                // with an equality filter; value "A" gives "FLD = 'A'".
                ThemeCalculator.CalculateUniqueValues(m_CurrentSfcls,
                    strJudgeTypeFldName, out lstUniqueValue);

                if (lstUniqueValue == null || lstUniqueValue.Count == 0)
                {
                    return string.Format("当前字段【{0}】的唯一值列表为空!", strJudgeTypeFldName);
                }
                // Only this branch clears m_DicCboEdit. AnalyzeDic adds only keys that are not yet
                // present, so earlier entries stay unless ClearData has run.
                m_DicCboEdit.Clear();
                foreach (string uitem in lstUniqueValue)
                {
                    m_DicCboEdit.Add(uitem, string.Format("{0} = '{1}'", strJudgeTypeFldName, uitem));
                }
            }
            else//代码类型
            {
                strValidInfo += AnalyzeDic(strJudgeTypeFldName, strTranName, bGetParentInfo);
            }
            // A null return adds nothing to the caller's message, because string concatenation
            // treats null as empty.
            return null;
        }

        /// <summary>
        /// 处理字段要显示的内容
        /// </summary>
        /// <param name="strShowFldName"></param>
        /// <param name="strRegExp"></param>
        /// <returns></returns>
        private string DealWithShowInfo(string strShowFldName, string strRegExp)
        {
            if (string.IsNullOrEmpty(strShowFldName))
            {
                return "当前未读取到结果显示的字段的名称!";
            }
            // The label names the field that the query box searches.
            lblQueryFldName.Text = strShowFldName + "：";
            InitTreeList(strShowFldName);
            // A mask is set only when a pattern is given. Otherwise whatever mask the box already
            // has stays in place.
            if (!string.IsNullOrEmpty(strRegExp))
            {
                txtEditQueryContent.Properties.Mask.MaskType = MaskType.RegEx;
                txtEditQueryContent.Properties.Mask.EditMask = strRegExp;
            }
            m_StrCurrentShowFldName = strShowFldName;
            return "";
        }

        /// <summary>
        /// 解析字典
        /// </summary>
        /// <param name="strJudgeTypeFldName">判绘类型字段</param>
        /// <param name="strTranName">要素类所记录的数据的代码对应数据字典中的代码类型</param>
        /// <param name="bGetParentInfo">是否获取上级代码</param>
        /// <returns></returns>
        private string AnalyzeDic(string strJudgeTypeFldName, string strTranName, bool bGetParentInfo)
        {
            // Reads dictionary rows of the given code type, or of a null type when strTranName is
            // empty. Single quotes are doubled so the value stays one SQL literal. Each name maps
            // to a list of 代码 values, and the list becomes one " or " condition in m_DicCboEdit.
            if (string.IsNullOrEmpty(strJudgeTypeFldName))
            {
                return "传入的参数strJudgeTypeFldName为空!";
            }
            CBaseDataDic baseDic = new CBaseDataDic("BRIDADOR_DATADICTIONARY",
                  BaseGlobalOper.bridadorGetCurConnectionStr());
            string strFliter = string.IsNullOrEmpty(strTranName) ? "代码类型 is null" :
                string.Format("代码类型='{0}'", strTranName.Replace("'", "''"));
            var drs = baseDic.GetDataRow(string.Format("select 代码,代码名称,代码类型,编码 from {0} where {1}",
                "BRIDADOR_DATADICTIONARY", strFliter));
            // Stops when no rows come back or the table lacks the 代码, 代码类型 or 编码 columns.
            if (drs == null || drs.Length == 0 || !drs[0].Table.Columns.Contains("代码") ||
                !drs[0].Table.Columns.Contains("代码类型") || !drs[0].Table.Columns.Contains("编码"))
            {
                return "从字典中未获取到判别类型信息";
            }
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            foreach (DataRow dr in drs)
            {
                string strCode = dr["编码"] == null ? "" : dr["编码"].ToString();
                string strEnCode = dr["代码"] == null ? "" : dr["代码"].ToString();
                string strCnCode = dr["代码名称"] == null ? "" : dr["代码名称"].ToString();
                // Rows with an empty 编码, 代码 or 代码名称 are skipped.
                if (string.IsNullOrEmpty(strCode) || string.IsNullOrEmpty(strEnCode) ||
                    string.IsNullOrEmpty(strCnCode))
                    continue;
                // With bGetParentInfo set, only rows whose 编码 has no "-" act as parents. Each
                // parent collects the 代码 of rows whose 编码 starts with its own 编码 followed by "-".
                // Parent "01" with children "01-01" and "01-02" having codes X and Y gives [X, Y],
                // which becomes "FLD='X' or FLD='Y'". Only the first parent per name is used.
                if (bGetParentInfo)
                {
                    if (strCode.Contains("-"))
                    {
                        continue;
                    }
                    string strFilterTemp = "";
                    if (!dic.ContainsKey(strCnCode))
                    {
                        List<string> strCodeTemps = new List<string>();
                        strFilterTemp = strFliter + string.Format(" and 编码 like '{0}-%'", strCode.Replace("'", "''"));
                        DataRow[] drsTemp = baseDic.GetDataRow(string.Format("select 代码,代码名称,代码类型,编码 from {0} where {1}",
                            "BRIDADOR_DATADICTIONARY", strFilterTemp));
                        // A null child query skips the parent. An empty result still adds the name
                        // with an empty list.
                        if (drsTemp == null)
                        {
                            continue;
                        }
                        foreach (var drKey in drsTemp)
                        {
                            strCodeTemps.Add(drKey["代码"].ToString());
                        }
                        dic.Add(strCnCode, strCodeTemps);
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    // Without parent info, each name maps to its own code, and the first row per
                    // name wins.
                    if (!dic.ContainsKey(strCnCode))
                    {
                        dic.Add(strCnCode, new List<string> { strEnCode });
                    }
                }
            }
            List<string> lstValues = new List<string>();
            List<string> codes = null;
            foreach (string key in dic.Keys)
            {
                codes = dic[key];
                if (codes == null)
                    continue;
                // lstValues is reused for every key. string.Join copies it into a new string
                // before the next Clear, so earlier entries are unaffected.
                lstValues.Clear();
                foreach (var code in codes)
                {
                    lstValues.Add(string.Format("{0}='{1}'", strJudgeTypeFldName, code));
                }
                // Keys already in m_DicCboEdit keep their existing condition.
                if (!m_DicCboEdit.ContainsKey(key))
                {
                    m_DicCboEdit.Add(key, string.Join(" or ", lstValues));
                }
            }
            baseDic.Close();
            return "";
        }

        /// <summary>
        /// 向treeLst中插入指定的列
        /// </summary>
        /// <param name="strShowFldName"></param>
        private void InitTreeList(string strShowFldName)
        {
            // Column 0 shows the display field and column 1 holds the OID. FillTreeList,
            // SelectFirstSubNode and the focus handler read values by these positions, so the
            // AddRange order matters.
            TreeListColumn column1 = new TreeListColumn();
            column1.Caption = strShowFldName;
            column1.FieldName = strShowFldName;
            column1.Name = "firstColumn";
            column1.Visible = true;
            column1.VisibleIndex = 1;
            column1.Width = 140;

            TreeListColumn column2 = new TreeListColumn();
            column2.Caption = "secondColumn";
            column2.FieldName = "secondColumn";
            column2.Name = "secondColumn";
            column2.Visible = true;

            // Replaces the designer's columns on each Init.
            this.treeLstResult.Columns.Clear();
            this.treeLstResult.Columns.AddRange(new TreeListColumn[] { column1, column2 });
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public void ClearData()
        {
            // Resets all state so that the next Init starts empty. This matters for the dictionary
            // branch, which never clears m_DicCboEdit itself. m_DicPhFilter is refilled on the
            // next combo selection.
            m_CurrentSfcls = null;
            m_StrLyrName = "";
            m_StrCurrentShowFldName = "";
            if (m_DicCboEdit != null)
            {
                m_DicCboEdit.Clear();
            }
            if (m_DicPhFilter != null)
            {
                m_DicPhFilter.Clear();
            }
            if (m_DicResult != null)
            {
                m_DicResult.Clear();
            }
            if (m_SfclsToDt != null)
            {
                m_SfclsToDt = null;
            }
            cboEditDl.Properties.Items.Clear();
            cboEditDl.Text = "";
            treeLstResult.Nodes.Clear();
            txtEditQueryContent.Text = "";
        }

        /// <summary>
        /// 执行单个条件查询操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Query_Click(object sender, EventArgs e)
        {
            // Runs a case-sensitive substring match on the display field of the leaf nodes in tree
            // order. Only rows of the currently selected type are in the tree. The first match is
            // focused, which also moves the map.
            string strQueryContent = txtEditQueryContent.Text;
            if (string.IsNullOrEmpty(strQueryContent))
            {
                XtraMessageBox.Show("请输入预查询的内容");
                return;
            }
            bool bFind = false;
            foreach (TreeListNode nodeTop in treeLstResult.Nodes)
            {
                foreach (TreeListNode tableNode in nodeTop.Nodes)
                {
                    DataRow dr = tableNode.Tag as DataRow;
                    if (dr == null)
                        continue;
                    string strValue = GetCellValueFromRow(dr, m_StrCurrentShowFldName);
                    if (strValue.Contains(strQueryContent))
                    {
                        treeLstResult.FocusedNode = tableNode;
                        bFind = true;
                        return;
                    }
                }
            }
            // bFind can only be false here, because a match returns directly.
            if (!bFind)
            {
                XtraMessageBox.Show("未查询到结果!");
            }
        }

        private void treeLstResult_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            // Parses column 1 as the OID, moves the map to that record and shows its properties.
            // Group nodes also carry -1 in column 1 and have no Tag.
            var nodeSel = e.Node;
            if (nodeSel == null)
                return;
            var objOid = nodeSel.GetValue(1);
            if (objOid != null)
            {
                long lOid = long.Parse(objOid.ToString());
                EntityObj.JumpToRecord(m_CurrentSfcls, lOid);
                ShowProperty(nodeSel.Tag as DataRow, lOid, m_CurrentSfcls);
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components before the base control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeLstResult = new DevExpress.XtraTreeList.TreeList();
            this.lblQueryFldName = new DevExpress.XtraEditors.LabelControl();
            this.txtEditQueryContent = new DevExpress.XtraEditors.TextEdit();
            this.btn_Query = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.cboEditDl = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.treeLstResult)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditQueryContent.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboEditDl.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // treeLstResult
            // 
            this.treeLstResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeLstResult.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.treeLstResult.Appearance.FocusedCell.Options.UseBackColor = true;
            this.treeLstResult.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.treeLstResult.Appearance.FocusedRow.Options.UseBackColor = true;
            this.treeLstResult.Location = new System.Drawing.Point(0, 66);
            this.treeLstResult.Name = "treeLstResult";
            this.treeLstResult.OptionsBehavior.Editable = false;
            this.treeLstResult.OptionsView.ShowIndicator = false;
            this.treeLstResult.Size = new System.Drawing.Size(321, 452);
            this.treeLstResult.TabIndex = 0;
            this.treeLstResult.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeLstResult_FocusedNodeChanged);
            // 
            // lblQueryFldName
            // 
            this.lblQueryFldName.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.lblQueryFldName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lblQueryFldName.Location = new System.Drawing.Point(-1, 42);
            this.lblQueryFldName.Name = "lblQueryFldName";
            this.lblQueryFldName.Size = new System.Drawing.Size(64, 14);
            this.lblQueryFldName.TabIndex = 2;
            this.lblQueryFldName.Text = "标志码：";
            // 
            // txtEditQueryContent
            // 
            this.txtEditQueryContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEditQueryContent.Location = new System.Drawing.Point(66, 39);
            this.txtEditQueryContent.Name = "txtEditQueryContent";
            this.txtEditQueryContent.Size = new System.Drawing.Size(171, 21);
            this.txtEditQueryContent.TabIndex = 3;
            // 
            // btn_Query
            // 
            this.btn_Query.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Query.Location = new System.Drawing.Point(246, 37);
            this.btn_Query.Name = "btn_Query";
            this.btn_Query.Size = new System.Drawing.Size(75, 23);
            this.btn_Query.TabIndex = 4;
            this.btn_Query.Text = "查询";
            this.btn_Query.Click += new System.EventHandler(this.btn_Query_Click);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(3, 11);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(60, 14);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "判绘类型：";
            // 
            // cboEditDl
            // 
            this.cboEditDl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboEditDl.Location = new System.Drawing.Point(66, 8);
            this.cboEditDl.Name = "cboEditDl";
            this.cboEditDl.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboEditDl.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboEditDl.Size = new System.Drawing.Size(171, 21);
            this.cboEditDl.TabIndex = 5;
            // 
            // OidUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cboEditDl);
            this.Controls.Add(this.btn_Query);
            this.Controls.Add(this.txtEditQueryContent);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.lblQueryFldName);
            this.Controls.Add(this.treeLstResult);
            this.Name = "OidUserControl";
            this.Size = new System.Drawing.Size(325, 518);
            ((System.ComponentModel.ISupportInitialize)(this.treeLstResult)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditQueryContent.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboEditDl.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Designer fields. The tree's columns are replaced at run time by InitTreeList.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList treeLstResult;
        private DevExpress.XtraEditors.LabelControl lblQueryFldName;
        private DevExpress.XtraEditors.TextEdit txtEditQueryContent;
        private DevExpress.XtraEditors.SimpleButton btn_Query;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        /// <summary>
        /// The designer sets this combo's text editor to DisableTextEditor, so values can only be
        /// picked from the list that FillCboEditDl builds.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit cboEditDl;
    }
}
