/*
 * A dialog that copies features matching an attribute filter from a source simple feature class
 * into a target class, then fills the target's classification and identification fields and adds
 * it to the current map. By default the source is the class named 地类图斑 in the current map and the
 * target is 耕地后备资源. The constructor picks these defaults and a preset filter. btnOK_Click resolves
 * or creates the target, clears it, and then calls ExtractValue, AddFieldsValue and AppendSFCls in
 * that order. The source and target live in the fields m_sfclsEx and m_sfclsSave, which those
 * steps read instead of taking parameters. A local HDF database is attached on each OK click to
 * supply a template class and is detached when the click completes or the user declines
 * overwriting.
 */
using DevExpress.XtraEditors;
using Bridador.BaseClrCls;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.PluginEngine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public class FormExtractGDHBZY : XtraForm
    {
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ButtonEdit btnFilter;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectComboBox;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSaveComboBox;
        /// <summary>
        /// Source class for extraction, taken from the current map by the constructor; btnOK_Click
        /// replaces it with an instance opened from the chosen URL when another layer is picked,
        /// and only that opened instance is closed and disposed afterwards.
        /// </summary>
        private MapGIS.GeoDataBase.SFeatureCls m_sfclsEx = null;
        private string m_strURL = null;
        /// <summary>
        /// Target path; btnOK_Click splits it on '/' and uses the last segment as the target class
        /// name, so the constructor's default ends in 耕地后备资源 while any other choice takes the
        /// combo's selected URL.
        /// </summary>
        private string m_strSave = null;
        /// <summary>
        /// Target class written by ExtractValue and AddFieldsValue and handed to the map by
        /// AppendSFCls; btnOK_Click sets it to a map class, a class opened from a URL, or a class
        /// opened or created in the source's database.
        /// </summary>
        private MapGIS.GeoDataBase.SFeatureCls m_sfclsSave = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sets defaults from the open document: both combos, the default target path, and a filter
        /// preset for the codes 0602, 0404, 1105, 1106, 1108, 1204, 1205, 1206 and 1207, the same
        /// codes AddFieldsValue gives names to.
        /// </summary>
        public FormExtractGDHBZY()
        {
            InitializeComponent();
            //获取当前文档
            Document curDoc = BaseGlobalOper.bridadorGetCurDocumet(null);
            // Only the first map's layer count is checked; with no layers the combos keep a null
            // document and stay editable, and the filter box stays empty, so OK stops at the
            // filter check unless a filter is typed.
            if (curDoc.GetMaps().GetMap(0).LayerCount == 0)
            {
                XtraMessageBox.Show("请打开地图文档!");
            }
            else
            {
                layerSelectComboBox.Document = curDoc;
                layerSaveComboBox.Document = curDoc;
                m_sfclsEx = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
                if (m_sfclsEx != null)
                {
                    layerSelectComboBox.Text = "地类图斑";
                    m_strURL = m_sfclsEx.URL;
                    // The default target path points into the source class's own database, the
                    // same database in which btnOK_Click later opens or creates the default
                    // target.
                    string strNewURL = m_sfclsEx.GDataBase.URL;
                    if (!string.IsNullOrEmpty(strNewURL) && !string.IsNullOrWhiteSpace(strNewURL))
                    {
                        m_strSave = strNewURL + "/sfcls/耕地后备资源";
                        layerSaveComboBox.Text = "耕地后备资源";
                    }
                }
                //选择图层
                layerSelectComboBox.CanEdit = false;
                // Locking both combos here overrides the CanEdit = true set in
                // InitializeComponent, and it only happens when the map has layers.
                layerSaveComboBox.CanEdit = false;
                //条件表训过滤条件
                this.btnFilter.Text = "地类编码='0602' or 地类编码='0404' or 地类编码='1106' or 地类编码='1105' or 地类编码='1204' or 地类编码='1108' or 地类编码='1205' or 地类编码='1206' or 地类编码='1207'";
            }
        }

        private void FormExtractGDHBZY_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the expression builder on m_sfclsEx, which only the constructor and btnOK_Click
        /// assign, so the builder works on the default source and reports a missing layer when none
        /// was found, whatever the combo shows. The box takes SqlExpress back after the dialog
        /// closes, whichever button closed it.
        /// </summary>
        private void btnFilter_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            string strFilter = this.btnFilter.Text;
            if (this.m_sfclsEx == null)
            {
                XtraMessageBox.Show("所选择的图层不存在，请重新选择!");
            }
            else
            {
                //用图层类创建设计的查询条件表单对象  
                QueryExpressForm frmQuerEx = new QueryExpressForm(this.m_sfclsEx, strFilter);
                frmQuerEx.ShowDialog();
                //窗体关闭后返回查询条件表达式
                this.btnFilter.Text = frmQuerEx.SqlExpress;
            }
        }

        /// <summary>
        /// 提取图斑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty or whitespace filter stops here before any database work; otherwise the
            // text is passed unchanged to the source's Select in ExtractValue.
            if (string.IsNullOrEmpty(this.btnFilter.Text) || string.IsNullOrWhiteSpace(this.btnFilter.Text))
            {
                XtraMessageBox.Show("请选择属性过滤条件!");
                return;
            }
            bool isNeedDispose = false;
            //判断提取图层
            if (this.layerSelectComboBox.Text != "地类图斑")
            {
                isNeedDispose = true;
                this.m_sfclsEx = new SFeatureCls();
                if (!m_sfclsEx.Open(this.layerSelectComboBox.SelectedItemUrl))
                {
                    XtraMessageBox.Show(string.Format("提取图层【{0}】获取失败,请重新选择提取图层！", this.layerSelectComboBox.SelectedText));
                    m_sfclsEx.Dispose();
                    return;
                }
            }
            // Likewise, a target name other than 耕地后备资源 replaces m_strSave with the selected URL,
            // whose last '/' segment becomes the target name below.
            if (this.layerSaveComboBox.Text != "耕地后备资源")
            {
                if (this.m_strSave != null)
                {
                    this.m_strSave.Remove(0);
                }
                this.m_strSave = this.layerSaveComboBox.SelectedItemUrl;
            }
            //附加本地库
            string strHDFPath = BaseGlobalOper.bridadorGetCurSystemHdfFilePath();
            string strHDFName = BaseGlobalOper.bridadorGetCurSystemHdfName();
            string strConURL = "";
            // The attached HDF database is only a source of template classes; the target itself is
            // never created in it.
            DataBase dataBase = BaseDbOper.AttatchHDF(strHDFPath, ref strConURL, strHDFName);
            if (dataBase == null)
            {
                XtraMessageBox.Show(string.Format("HDF附加失败:【{0}】，无法导入缺失的图层！", strConURL), "提示", MessageBoxButtons.OK);
                BaseDbOper.DetachLocalDB(dataBase);
                return;
            }
            string strNewUrl = "";
            // Example: a path ending in "/sfcls/耕地后备资源" yields 耕地后备资源 and takes the template
            // branch; a path ending in any other name opens that class straight from the combo's
            // URL.
            string[] arrSaveSfclsUrl = m_strSave.Split('/');
            string strSaveSfclsName = arrSaveSfclsUrl.Last<string>();
            SFeatureCls m_sfclsFrom = null;
            if (strSaveSfclsName != "耕地后备资源")
            {
                m_sfclsSave = new SFeatureCls();
                if (!m_sfclsSave.Open(this.layerSaveComboBox.SelectedItemUrl))
                {
                    XtraMessageBox.Show(string.Format("没有找到【{0}】图层,请重新选择存放图层！", strSaveSfclsName));
                    m_sfclsSave.Dispose();
                    m_sfclsSave = null;
                    return;
                }
            }
            else
            {
                // If the default target is already loaded in the current map it is reused after an
                // overwrite prompt; otherwise it is built from a template found in the HDF
                // database.
                m_sfclsSave = BaseGlobalOper.bridadorMapCurGetSfcls("耕地后备资源");
                if (m_sfclsSave == null)
                {
                    m_sfclsFrom = new SFeatureCls(dataBase);
                    List<int> selSfclsIDs = new List<int>();
                    selSfclsIDs = dataBase.GetXclses(XClsType.enumClsSfcls);
                    int iSfclsCount = selSfclsIDs.Count;
                    // Scans every simple feature class of the HDF database, reopening m_sfclsFrom
                    // for each ID, and stops at the first whose alias equals the target name; its
                    // ClsName becomes the name to open. With no match strNewUrl stays empty.
                    for (int i = 0; i < iSfclsCount; i++)
                    {
                        if (m_sfclsFrom.HasOpen())
                        {
                            m_sfclsFrom.Close();
                        }
                        if (m_sfclsFrom.Open(selSfclsIDs[i]))
                        {
                            if (m_sfclsFrom.AliasName.Equals(strSaveSfclsName))
                            {
                                strNewUrl = m_sfclsFrom.ClsName;
                                break;
                            }
                        }
                    }
                    if (m_sfclsFrom.Open(strNewUrl))
                    {
                        DataBase pDbImp = m_sfclsEx.GDataBase;
                        if (pDbImp == null)
                        {
                            return;
                        }
                        // The target is first opened by name in the source's database and only
                        // created when that fails, using the source's geometry type and spatial
                        // reference ID with the template's fields.
                        m_sfclsSave = new SFeatureCls(pDbImp);
                        Fields fields = m_sfclsFrom.Fields;
                        bool bOpenRes = m_sfclsSave.Open(strSaveSfclsName);
                        if (!bOpenRes)
                        {
                            bool bCreateRes = m_sfclsSave.Create(strSaveSfclsName, m_sfclsEx.GeomType, 0, m_sfclsEx.SrID, fields) > 0;
                        }
                    }
                    else
                    {
                        XtraMessageBox.Show(string.Format("没有找到【{0}】图层模板,请重新选择存放图层！", strSaveSfclsName));
                        m_sfclsFrom.Dispose();
                        return;
                    }
                }
                else
                {
                    // Answering No detaches the HDF database and closes the form with nothing
                    // written; Yes lets the existing class go through Clear below before new
                    // features are appended.
                    DialogResult mesgRes = XtraMessageBox.Show("当前存放图层已经存在,是否选择继续覆盖？【是/否】", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (mesgRes == DialogResult.No)
                    {
                        if (m_sfclsFrom != null)
                        {
                            m_sfclsFrom.Close();
                            m_sfclsFrom.Dispose();
                        }
                        BaseDbOper.DetachLocalDB(dataBase);
                        this.Close();
                        return;
                    }
                }
            }
            // ExtractValue must run before AddFieldsValue, which returns at once when the target
            // has no features, and AppendSFCls comes last because it may dispose m_sfclsSave.
            m_sfclsSave.Clear();
            ExtractValue();
            //给特定的图层赋值
            AddFieldsValue(strSaveSfclsName);
            // The success message depends only on AppendSFCls returning true, which it does
            // whenever the target is set and the name is not null.
            bool bRes = AppendSFCls(strSaveSfclsName);
            if (bRes)
            {
                XtraMessageBox.Show(string.Format("提取【{0}】图层成功", strSaveSfclsName));
            }

            if (null != m_sfclsFrom)
            {
                m_sfclsFrom.Close();
                m_sfclsFrom.Dispose();
            }
            BaseDbOper.DetachLocalDB(dataBase);
            // Only a source opened during this click is closed; the map's own 地类图斑 class is left
            // open.
            if (isNeedDispose && this.m_sfclsEx != null)
            {
                m_sfclsEx.Close();
                m_sfclsEx.Dispose();
            }
            if (this.m_sfclsSave != null)
            {
                m_sfclsSave.Dispose();
            }
            this.Close();
        }

        /// <summary>
        /// Copies every feature the filter selects into the target, with geometry and geometry info
        /// as read, plus the values of fields that exist in both classes under the same name and
        /// type. Example: if the target has 地类编码 as a string and 面积 as a double but the source's 面积
        /// has another type, only 地类编码 is copied.
        /// </summary>
        private void ExtractValue()
        {
            if ((this.m_sfclsEx == null) || (this.m_sfclsSave == null))
            {
                return;
            }
            GeomInfo pGeomInfo = null;
            IGeometry pGeometry = null;
            List<string> sFieldNames = new List<string>();
            Fields fields = m_sfclsEx.Fields;
            Fields fsFields = m_sfclsSave.Fields;
            int iCount = fsFields.Count;
            for (int i = 0; i < iCount; i++)
            {
                Field pField = fsFields.GetItem(i);
                if (pField == null)
                {
                    continue;
                }
                string fldName = pField.FieldName;
                Field pField2 = fields.GetItem(fldName);
                if ((pField2 != null) && (pField.FieldType == pField2.FieldType))
                {
                    sFieldNames.Add(fldName);
                }
            }
            var num = sFieldNames.Count;

            QueryDef allQryDef = new QueryDef();
            allQryDef.CursorType = SetCursorType.enumSetTableForwardOnly;
            allQryDef.Filter = btnFilter.Text;
            RecordSet recordSet = this.m_sfclsEx.Select(allQryDef);
            Record cQString = null;
            if (recordSet == null)
            {
                allQryDef.Dispose();
                return;
            }
            // One Record built on the target's field list is reused for every feature; each
            // matched field is overwritten on every pass, so those values never carry over from
            // the previous feature.
            Record fname = new Record();
            fname.Fields = fsFields;
            // Appends run inside one batch, closed by EndBatch after the loop.
            this.m_sfclsSave.BeginBatch();
            recordSet.MoveFirst();
            // The cursor is forward-only; records with an ID of zero or below are skipped and not
            // copied.
            while ((!recordSet.IsBOF) && (!recordSet.IsEOF))
            {
                long iFID = recordSet.CurrentID;
                if (iFID <= 0)
                {
                    //继续下一个
                    recordSet.MoveNext();
                    continue;
                }
                // Geometry, attributes and geometry info are reread from the source by feature ID
                // rather than taken from the cursor.
                this.m_sfclsEx.Get(iFID, out pGeometry, out cQString, out pGeomInfo);
                for (int j = 0; j < num; j++)
                {
                    var val = cQString.GetValue(sFieldNames[j]);
                    fname.set_FldVal(sFieldNames[j], val);
                }
                this.m_sfclsSave.Append(pGeometry, fname, pGeomInfo);
                recordSet.MoveNext();
            }
            this.m_sfclsSave.EndBatch();
            allQryDef.Dispose();
            recordSet.Detach();
            recordSet.Dispose();
        }

        /// <summary>
        /// Fills five target fields for each feature: the reserve type code built from the
        /// land-class code, its name, the element code from configuration, and an identification
        /// code. The identification code joins the six-digit county code, the layer code and a
        /// serial padded to eight digits; for county 123456, layer code 0000 and serial 12 it is
        /// 123456000000000012.
        /// </summary>
        private void AddFieldsValue(string strSfclsName)
        {
            if ((this.m_sfclsSave == null) || (this.m_sfclsSave.Count <= 0))
            {
                return;
            }
            string code = "";
            string strXZQDM = "";
            string strLYRDM = "";
            long lSerial = 1L;
            QueryDef def = new QueryDef();
            def.CursorType = SetCursorType.enumSetTableForwardOnly | SetCursorType.enumSetTableUpdateable;
            RecordSet prs = this.m_sfclsSave.Select(def);
            if (prs == null)
            {
                def.Dispose();
                return;
            }
            int fieldNo = BaseFldOper.bridadorGetFieldNo(this.m_sfclsSave, "地类编码");
            int zynum = BaseFldOper.bridadorGetFieldNo(this.m_sfclsSave, "耕地后备资源类型代码");
            int zyname = BaseFldOper.bridadorGetFieldNo(this.m_sfclsSave, "耕地后备资源类型名称");
            int identifyID = BaseFldOper.bridadorGetFieldNo(this.m_sfclsSave, "标识码");
            int elementID = BaseFldOper.bridadorGetFieldNo(this.m_sfclsSave, "要素代码");
            // Every target field must resolve to a number of zero or above, or no field is written at
            // all. A missing field makes this step do nothing, and no message is shown.
            if (fieldNo >= 0 && zynum >= 0 && zyname >= 0 && identifyID >= 0 && elementID >= 0)
            {
                // A missing element code is reported and replaced by ten zeros so the loop still
                // runs; the layer code below falls back to four zeros the same way.
                code = (BaseCfgOper.GetYSDMBylyrName(strSfclsName));
                if (string.IsNullOrEmpty(code) || string.IsNullOrWhiteSpace(code))
                {
                    XtraMessageBox.Show(string.Format("图层【{0}】获取要素代码失败，请检查配置“{1}”中是否配置了该图层的要素代码", strSfclsName, "landtool\\ToolBox\\要素代码赋值.xml"));
                    code = "0000000000";
                }
                // strXZQDM stays empty when GetCodeNumb fails, so identification codes then lack
                // the first six characters and are twelve characters long.
                GetCodeNumb(ref strXZQDM);
                string path = BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
                strLYRDM = (BaseCfgOper.GetLyrCodeBylyrName(strSfclsName, path));
                if (string.IsNullOrEmpty(strLYRDM) || string.IsNullOrWhiteSpace(strLYRDM))
                {
                    XtraMessageBox.Show(string.Format("图层【{0}】获取要素层代码失败，请检查数据字典中是否配置了该图层的要素层代码", strSfclsName));
                    strLYRDM = "0000";
                }

                // Updates run in an undo-capable batch over an updateable forward-only cursor on
                // every target feature, since the QueryDef has no filter.
                this.m_sfclsSave.BeginBatch(BatchType.enumBatchNeedUndo);
                prs.MoveFirst();
                while ((!prs.IsBOF) && (!prs.IsEOF))
                {
                    Record pRecord = prs.Att;
                    string fValue = pRecord.GetFldToStr(fieldNo);
                    // Features with a blank land-class code are skipped and use no serial, so
                    // serials stay consecutive over the features that are filled.
                    if (string.IsNullOrEmpty(fValue) || string.IsNullOrWhiteSpace(fValue))
                    {
                        prs.MoveNext();
                        continue;
                    }
                    string zyBm = "";
                    // 0602 gets the prefix HBF and every other code HBK, so 1105 becomes HBK1105
                    // and is named 可开垦沿海滩涂; a code not listed in the switch still gets an HBK code
                    // but an empty name.
                    if (fValue.Equals("0602"))
                    {
                        zyBm = $"HBF{fValue}";
                    }
                    else
                    {
                        zyBm = $"HBK{fValue}";
                    }

                    pRecord.SetFldFromStr(zynum, zyBm);
                    string bm = "";
                    switch (zyBm)
                    {
                        case "HBF0602":
                            bm = "可复垦采矿用地";
                            break;
                        case "HBK0404":
                            bm = "可开垦其他草地";
                            break;
                        case "HBK1105":
                            bm = "可开垦沿海滩涂";
                            break;
                        case "HBK1106":
                            bm = "可开垦内陆滩涂";
                            break;
                        case "HBK1204":
                            bm = "可开垦盐碱地";
                            break;
                        case "HBK1108":
                            bm = "可开垦沼泽地";
                            break;
                        case "HBK1205":
                            bm = "可开垦沙地";
                            break;
                        // 1206 and 1207 receive the same name.
                        case "HBK1206":
                            bm = "可开垦裸地";
                            break;
                        case "HBK1207":
                            bm = "可开垦裸地";
                            break;
                        default:
                            break;
                    }
                    pRecord.SetFldFromStr(zyname, bm);
                    pRecord.SetFldFromStr(elementID, code);

                    // PadLeft only pads, so a serial longer than eight digits is kept whole and
                    // the code grows longer.
                    string qdws = strXZQDM + strLYRDM + lSerial.ToString().PadLeft(8, '0');
                    pRecord.SetFldFromStr(identifyID, qdws);
                    this.m_sfclsSave.UpdateAtt(prs.CurrentID, pRecord);
                    lSerial++;
                    prs.MoveNext();
                }
                this.m_sfclsSave.EndBatch();
                def.Dispose();
                prs.Detach();
                prs.Dispose();
            }
            else
            {
                // When any of the five fields is missing, only the query objects are released and
                // no feature is changed.
                def.Dispose();
                prs.Detach();
                prs.Dispose();
            }
        }

        /// <summary>
        /// Takes the first non-null 行政区代码 value from the 行政区 layer and keeps its first six
        /// characters, so 1234567890 yields 123456. A missing layer, no such value, or a value
        /// shorter than six characters shows a message and leaves the argument unchanged.
        /// </summary>
        private void GetCodeNumb(ref string strXZQDM)
        {
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            object objYsdm = GetFirstValueNotNull(sfcls, "行政区代码");
            if (objYsdm == null)
            {
                XtraMessageBox.Show("行政区图层取不到行政区代码字段的非空属性值，请查看图层属性是否正确！");
                return;
            }
            string strValue = objYsdm.ToString();
            if (strValue.Length < 6)
            {
                XtraMessageBox.Show(string.Format("行政区图层取到行政区代码为[{0}],无法获取到县级代码，请查看图层属性是否正确！", strValue));
                return;
            }
            else
                strXZQDM = objYsdm.ToString().Substring(0, 6);
        }

        /// <summary>
        /// Returns the first non-null value of the named field in cursor order. It returns null
        /// when the class is null, is neither a simple feature class nor an object class, cannot be
        /// queried, lacks the field, or holds no non-null value. An empty string is not null and is
        /// returned, which GetCodeNumb then rejects as too short.
        /// </summary>
        private static object GetFirstValueNotNull(IBasCls iBasCls, string strFldName)
        {
            if (iBasCls == null)
            {
                return null;
            }
            int iFieldNo = -1;
            Record pRec = null;
            object objRes = null;
            QueryDef allQryDef = new QueryDef();
            allQryDef.CursorType = SetCursorType.enumSetTableForwardOnly;
            RecordSet selRes = null;
            if (iBasCls.ClsType == XClsType.enumClsSfcls)
            {
                SFeatureCls pSfclsSel = iBasCls as SFeatureCls;
                iFieldNo = BaseFldOper.bridadorGetFieldNo(pSfclsSel, strFldName);
                if (pSfclsSel != null)
                {
                    selRes = pSfclsSel.Select(allQryDef);
                }
            }
            else if (iBasCls.ClsType == XClsType.enumClsObj)
            {
                ObjectCls pObjclsSel = iBasCls as ObjectCls;
                iFieldNo = BaseFldOper.bridadorGetFieldNo(pObjclsSel, strFldName);
                if (pObjclsSel != null)
                {
                    selRes = pObjclsSel.Select(allQryDef);
                }
            }
            // Each exit after the Select disposes the QueryDef, and the exits with a record set
            // also detach and dispose it.
            if (selRes == null)
            {
                allQryDef.Dispose();
                return null;
            }
            if (iFieldNo < 0)
            {
                allQryDef.Dispose();
                selRes.Detach();
                selRes.Dispose();
                return null;
            }
            bool bRes = selRes.MoveFirst();
            while (!selRes.IsBOF && !selRes.IsEOF)
            {
                pRec = selRes.Att;
                if (pRec != null)
                {
                    objRes = pRec.get_FldVal(iFieldNo);
                    if (objRes != null)
                    {
                        break;
                    }
                }
                bRes = selRes.MoveNext();
            }
            allQryDef.Dispose();
            selRes.Detach();
            selRes.Dispose();
            return objRes;
        }

        /// <summary>
        /// 追加图斑到指定图层
        /// </summary>
        /// <param name="strSfclsName"></param>
        /// <returns></returns>
        public bool AppendSFCls(string strSfclsName)
        {
            // Puts the target into the current map when no layer of that name is loaded: a vector
            // layer is attached to m_sfclsSave, named, given its URL, connected and appended, then
            // detached and disposed. It returns true whenever m_sfclsSave is set and the name is
            // not null, whether or not a layer was added.
            if (this.m_sfclsSave == null)
            {
                return false;
            }
            // A null name closes and disposes the target before returning false.
            if (strSfclsName == null)
            {
                this.m_sfclsSave.Close();
                this.m_sfclsSave.Dispose();
                return false;
            }

            MapGIS.GeoMap.Map pMap = BaseGlobalOper.bridadorGetCurMap();
            MapGIS.GeoMap.MapLayer layer = BaseGlobalOper.bridadorMapCurGetLayer(strSfclsName);
            if (layer == null)
            {
                VectorLayer vectorLayerDltb = new VectorLayer(VectorLayerType.enumVctLayerVec);
                vectorLayerDltb.AttachData(m_sfclsSave);
                vectorLayerDltb.Name = strSfclsName;
                vectorLayerDltb.URL = m_sfclsSave.URL;
                vectorLayerDltb.ConnectData();
                if (vectorLayerDltb == null)
                {
                    m_sfclsSave.Close();
                    m_sfclsSave.Dispose();
                    return false;
                }
                int iRes = pMap.Append(vectorLayerDltb);
                if (iRes > 0)
                {
                    DebugTool.yDebugStrTime($"成功添加{strSfclsName}到当前地图中");
                }
                vectorLayerDltb.DetachData();
                vectorLayerDltb.Dispose();
                // m_sfclsSave is disposed here when a layer was added, so it must not be used for
                // further work after this call.
                m_sfclsSave.Dispose();
            }

            return true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Releases designer components only; the GIS classes held in fields are released in
        /// btnOK_Click instead.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: three labels, the filter ButtonEdit whose button opens the builder, OK
        /// and Cancel, and two layer combos sharing a filter string limited to sfcls entries. The
        /// CanEdit = true set here is overridden by the constructor when the map has layers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormExtractGDHBZY));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.btnFilter = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.layerSelectComboBox = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.layerSaveComboBox = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.btnFilter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSaveComboBox.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(29, 34);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "提取图层：";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(29, 75);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(60, 14);
            this.labelControl2.TabIndex = 10;
            this.labelControl2.Text = "提取条件：";
            // 
            // btnFilter
            // 
            this.btnFilter.Location = new System.Drawing.Point(84, 75);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnFilter.Size = new System.Drawing.Size(256, 21);
            this.btnFilter.TabIndex = 11;
            this.btnFilter.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnFilter_ButtonClick);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(29, 118);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(60, 14);
            this.labelControl3.TabIndex = 12;
            this.labelControl3.Text = "存放图层：";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(194, 152);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(63, 23);
            this.btnOK.TabIndex = 14;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(277, 152);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(63, 23);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // layerSelectComboBox
            // 
            this.layerSelectComboBox.CanEdit = true;
            this.layerSelectComboBox.CustomLayerStyle = false;
            this.layerSelectComboBox.Document = null;
            this.layerSelectComboBox.Filter = "简单要素类|sfcls";
            this.layerSelectComboBox.Location = new System.Drawing.Point(84, 31);
            this.layerSelectComboBox.Map = null;
            this.layerSelectComboBox.Name = "layerSelectComboBox";
            this.layerSelectComboBox.Properties.AutoComplete = false;
            this.layerSelectComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, ((System.Drawing.Image)(resources.GetObject("layerSelectComboBox.Properties.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, false)});
            this.layerSelectComboBox.Properties.PopupFormSize = new System.Drawing.Size(256, 0);
            this.layerSelectComboBox.Scene = null;
            this.layerSelectComboBox.ShowOpenFileButton = true;
            this.layerSelectComboBox.ShowTextEditImage = false;
            this.layerSelectComboBox.Size = new System.Drawing.Size(256, 22);
            this.layerSelectComboBox.TabIndex = 21;
            // 
            // layerSaveComboBox
            // 
            this.layerSaveComboBox.CanEdit = true;
            this.layerSaveComboBox.CustomLayerStyle = false;
            this.layerSaveComboBox.Document = null;
            this.layerSaveComboBox.Filter = "简单要素类|sfcls";
            this.layerSaveComboBox.Location = new System.Drawing.Point(84, 115);
            this.layerSaveComboBox.Map = null;
            this.layerSaveComboBox.Name = "layerSaveComboBox";
            this.layerSaveComboBox.Properties.AutoComplete = false;
            this.layerSaveComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, ((System.Drawing.Image)(resources.GetObject("layerSaveComboBox.Properties.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject2, "", null, null, false)});
            this.layerSaveComboBox.Properties.PopupFormSize = new System.Drawing.Size(256, 0);
            this.layerSaveComboBox.Scene = null;
            this.layerSaveComboBox.ShowOpenFileButton = true;
            this.layerSaveComboBox.ShowTextEditImage = false;
            this.layerSaveComboBox.Size = new System.Drawing.Size(256, 22);
            this.layerSaveComboBox.TabIndex = 22;
            // 
            // FormExtractGDHBZY
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(366, 187);
            this.Controls.Add(this.layerSaveComboBox);
            this.Controls.Add(this.layerSelectComboBox);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormExtractGDHBZY";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "提取耕地后备资源图斑";
            ((System.ComponentModel.ISupportInitialize)(this.btnFilter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSaveComboBox.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
