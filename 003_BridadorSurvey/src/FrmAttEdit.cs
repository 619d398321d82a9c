/*
 * Shows the selected features of one map layer in an attribute editor and writes the user's
 * changes back on save. On load the layer's feature class is resolved, and for the "地类图斑" layer in
 * edit mode each selected polygon's label point is looked up in the "行政区" layer so the district
 * code and name can fill four unit fields. Init builds a single LyrParm table for the oid list,
 * writes those filled values into its rows, and hosts an editor control. The control's
 * BeforeUpDateSfcls event is handled by a per-row rule check whose error dialog lets the user stop
 * the update or let it go ahead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseDC;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.BaseSurvey;



namespace Bridador.Survey
{
    public partial class FrmAttEdit : HelpBaseForm
    {
        //当前图层
        private MapLayer m_mapLyr = null;
        /// <summary>
        /// Feature class behind m_mapLyr. It stays null when the layer's data is not an
        /// SFeatureCls, and UpdateXzqdm and Init then both return without doing anything.
        /// </summary>
        private SFeatureCls m_sfcls = null;
        /// <summary>
        /// The hosted editor. Init creates it, so it is null before then, and btnSave_Click and
        /// QuerySave return early while it is null.
        /// </summary>
        private EntityProUserCtrl m_entityProUserCtrl = null;
        /// <summary>
        /// Ids of the features to show. UpdateXzqdm walks them in list order, and Init hands the
        /// whole list to LyrParm.
        /// </summary>
        private List<long> m_oidList = null;
        //是否可编辑
        private bool m_bolEdit = false;
        // Parcel records with the unit fields filled in from districts, by oid; Init puts them in
        // the editor's table.
        private Dictionary<long, Record> m_dicXzqAtt = new Dictionary<long, Record>();
        /// <summary>
        /// Only stores the arguments; the feature class and the editor are not resolved until Load.
        /// bolEdit chooses editable or view-only controls and also decides whether unit codes are
        /// filled in.
        /// </summary>
        public FrmAttEdit(MapLayer map, List<long> oidList, bool bolEdit)
        {
            InitializeComponent();
            m_mapLyr = map;
            m_oidList = oidList;
            m_bolEdit = bolEdit;
        }

        private void FrmAttEdit_Load(object sender, EventArgs e)
        {
            if (m_mapLyr != null)
            {
                // The "as" cast gives null for any other kind of data class, so such a layer opens
                // an empty dialog rather than throwing.
                m_sfcls = m_mapLyr.GetData() as SFeatureCls;
            }
            // The unit codes are worked out from the district layer before Init loads the parcels,
            // so the editor opens showing them as edits that only 确定 saves; swapping these two
            // calls would show stale values.
            UpdateXzqdm();
            Init();
        }

        private void UpdateXzqdm()
        {
            //1、图层非空判断
            if (m_mapLyr == null || m_oidList == null)
            {
                return;
            }
            if (m_sfcls == null)
            {
                return;
            }
            // A view-only dialog fills nothing in, as its 确定 would save it.
            if (!m_bolEdit)
                return;
            // Only a layer named exactly "地类图斑" gets the unit fields filled; any other layer goes
            // straight on to Init unchanged.
            if (m_mapLyr.Name != "地类图斑")
                return;
            //2、获取选中的地类图斑图元
            var cnt = m_oidList.Count;
            if (cnt <= 0)
                return;
            //3、获取行政区图层
            var sfCls_XZQ = BaseMapOper.bridadorMapGetsfcls(BaseGlobalOper.bridadorGetCurMap(), "行政区");
            if (sfCls_XZQ == null)
                return;
            //4、获取字段名
            var fldNo_ZroDWBM = BaseFldOper.bridadorGetFieldNo(m_sfcls, "座落单位代码");
            var fldNo_ZroDWMC = BaseFldOper.bridadorGetFieldNo(m_sfcls, "座落单位名称");
            var fldNo_QsDWDM = BaseFldOper.bridadorGetFieldNo(m_sfcls, "权属单位代码");
            var fldNo_QsDWMC = BaseFldOper.bridadorGetFieldNo(m_sfcls, "权属单位名称");
            var fldNo_XZQDM = BaseFldOper.bridadorGetFieldNo(sfCls_XZQ, "行政区代码");
            var fldNo_XZQMC = BaseFldOper.bridadorGetFieldNo(sfCls_XZQ, "行政区名称");


            //5、创建图层索引
            RegIndex reg = new RegIndex(sfCls_XZQ);
            //5、循环遍历
            for (int i = 0; i < cnt; i++)
            {
                // A parcel whose geometry or attributes are missing, or whose geometry is not a
                // polygon, is skipped and keeps its stored unit fields.
                IGeometry tmpGeo = m_sfcls.GetGeometry(m_oidList[i]);
                Record tmpAtt = m_sfcls.GetAtt(m_oidList[i]);
                if (tmpGeo == null || tmpAtt == null)
                    continue;
                GeoPolygon tmpPolygon = tmpGeo as GeoPolygon;
                if (tmpPolygon == null)
                    continue;
                //6、计算质心点
                Dot tmpDot = tmpPolygon.CaculateLabel();
                //7、返回质心点所在的行政区
                long tmpOid = reg.SeekReg(tmpDot);
                // An oid of zero or below means no district was found; the parcel is left
                // unchanged and gets no entry in m_dicXzqAtt.
                if (tmpOid > 0)
                {
                    var xzqAtt = sfCls_XZQ.GetAtt(tmpOid);
                    if (xzqAtt == null)
                        continue;
                    string xzq_dm = xzqAtt.GetFldToStr(fldNo_XZQDM);
                    string xzq_mc = xzqAtt.GetFldToStr(fldNo_XZQMC);
                    //8、更新地类图斑相关字段
                    tmpAtt.SetFldFromStr(fldNo_ZroDWBM, xzq_dm);
                    tmpAtt.SetFldFromStr(fldNo_ZroDWMC, xzq_mc);
                    tmpAtt.SetFldFromStr(fldNo_QsDWDM, xzq_dm);
                    tmpAtt.SetFldFromStr(fldNo_QsDWMC, xzq_mc);
                    // Kept, not written: the feature class changes only when the user saves.
                    m_dicXzqAtt[m_oidList[i]] = tmpAtt;
                }
              
            }
        }

        /// <summary>
        /// Builds the editor for this layer, copies the filled-in unit values into the table it
        /// will show, and chooses the editor class by layer name.
        /// </summary>
        private void Init()
        {
            //空值判断
            if (m_mapLyr == null || m_oidList == null)
            {
                return;
            }
            if (m_sfcls == null)
            {
                return;
            }
            // m_dt is the table the editor displays, and the same kind of table later reaches
            // entityCtrl_BeforeUpDateSfcls through lstLyrPara.
            LyrParm tmpLyrParm = new LyrParm(m_mapLyr.Name, m_sfcls, m_oidList, "");
            // The filled-in unit fields become edits in the table, so 确定 writes them and 取消 drops them.
            foreach (DataRow dr in tmpLyrParm.m_dt.Rows)
            {
                Record tmpAtt = null;
                // The unboxing cast needs the "OID" column to hold 64-bit integers. Rows without a
                // filled-in record are left as loaded.
                if (!m_dicXzqAtt.TryGetValue((long)dr["OID"], out tmpAtt))
                    continue;
                foreach (string strFld in new string[] { "座落单位代码", "座落单位名称", "权属单位代码", "权属单位名称" })
                {
                    // Values are assigned only for columns that exist and only where they differ
                    // from the stored text, so a row that already matches is left unchanged.
                    if (tmpLyrParm.m_dt.Columns.Contains(strFld) && dr[strFld].ToString() != tmpAtt.GetFldToStr(strFld))
                        dr[strFld] = tmpAtt.GetFldToStr(strFld);
                }
            }
            List<LyrParm> lstEntityPara = new List<LyrParm>() { tmpLyrParm };
            // The "地类图斑" layer gets the UCAttCtrl_DLTB editor and every other layer gets the base
            // editor. The last argument is always the opposite of m_bolEdit.
            if (m_mapLyr.Name == "地类图斑")
                m_entityProUserCtrl = new UCAttCtrl_DLTB(lstEntityPara, true, m_bolEdit, null, !m_bolEdit);
            else
                m_entityProUserCtrl = new EntityProUserCtrl(lstEntityPara, true, m_bolEdit, null, !m_bolEdit);
            panelControl.Controls.Add(m_entityProUserCtrl);
            // The check handler is attached before InitData, so the editor carries it from the
            // moment it loads.
            m_entityProUserCtrl.BeforeUpDateSfcls += new EntityProUserCtrl.BeforeUpDateSfclsHandle(entityCtrl_BeforeUpDateSfcls);
            m_entityProUserCtrl.Dock = DockStyle.Fill;
            m_entityProUserCtrl.InitData();
            m_entityProUserCtrl.SetCtrls(false);
        }
        /// <summary>
        /// 更新属性信息前对属性进行检核
        /// </summary>
        /// <param name="lstLyrPara"></param>
        /// <returns></returns>
        private bool entityCtrl_BeforeUpDateSfcls(List<LyrParm> lstLyrPara)
        {
            //存储符合检核要求的图层信息
            foreach (LyrParm layerParm in lstLyrPara)
            {
                // Made fresh for each layer; it maps a feature oid to the list of rule messages
                // for that row.
                Dictionary<long, List<string>> dicErrMsg = new Dictionary<long, List<string>>();
                if (layerParm.m_LayerName == "地类图斑")
                {
                    //地类图斑变更前检核
                    #region
                    if (layerParm.m_dt == null)
                        continue;
                    for (int i = 0; i < layerParm.m_dt.Rows.Count; i++)
                    {
                        //内存数属性字典
                        System.Collections.Generic.Dictionary<string, object> dicAtt = new Dictionary<string, object>();
                        long oid = 0;
                        // Each row is copied into a column-name to value map so DLTBAttCheck can
                        // read fields by name. The oid comes from whichever column is named OID,
                        // in any letter case.
                        for (int j = 0; j < layerParm.m_dt.Columns.Count; j++)
                        {
                            if (layerParm.m_dt.Columns[j].ColumnName.ToUpper() == "OID")
                            {
                                oid = Convert.ToInt64(layerParm.m_dt.Rows[i][j]);
                            }
                            dicAtt.Add(layerParm.m_dt.Columns[j].ColumnName, layerParm.m_dt.Rows[i][j]);
                        }
                        //地类性质字段检核
                        List<string> lisMsg = DLTBAttCheck(dicAtt);
                        // A row with no oid above zero, or with no messages, adds nothing to the
                        // report.
                        if (oid > 0 && lisMsg != null && lisMsg.Count > 0)
                        {
                            dicErrMsg.Add(oid, lisMsg);
                        }
                    }
                    if (dicErrMsg.Count > 0)
                    {
                        // Each oid gets a header line, one line per message and a blank line
                        // after. For example, oid 12 with two problems gives a header, two message
                        // lines and a blank line.
                        string strErrDesc = "";
                        foreach (var item in dicErrMsg)
                        {
                            strErrDesc += string.Format("图元{0}属性存在以下错误:\r\n", item.Key);
                            foreach (var str in item.Value)
                            {
                                strErrDesc += str;
                                strErrDesc += "\r\n";
                            }
                            strErrDesc += "\r\n";
                        }
                        //弹出错误异常对话框

                        FormShowErr frmErr = new FormShowErr();
                        frmErr.SetErrText(strErrDesc);
                        // Yes from the error dialog stops the update so the user can correct the
                        // attributes. Any other result lets the update go ahead despite the
                        // errors.
                        if (frmErr.ShowDialog() == DialogResult.Yes)
                        {
                            //方法调用结束，因为属性修改失败，要求弹出属性修改面板
                            return false;
                        }
                        else
                        {
                            //方法继续执行，修改属性
                            return true;
                        }

                    }
                    #endregion
                }
            }
            // Reached only when no checked layer produced a message.
            return true;
        }
        /// <summary>
        /// 地类修改编辑修改属性检查
        /// </summary>
        /// <param name="dicAtt"></param>
        /// <returns></returns>
        private List<string> DLTBAttCheck(Dictionary<string, object> dicAtt)
        {
            List<string> lisChkMsg = new List<string>();
            //判断是否是耕地
            string strDLBM = null;
            string strDLMC = null;
            object oValue = null;
            dicAtt.TryGetValue("地类编码", out oValue);
            strDLBM = oValue == null ? null : oValue.ToString();
            dicAtt.TryGetValue("地类名称", out oValue);
            strDLMC = oValue == null ? null : oValue.ToString();
            //1）检核“地类编码”，非空
            if (strDLBM == null || strDLBM.Trim() == "")
                lisChkMsg.Add(string.Format("【{0}】必须填写", "地类编码"));
            // Exactly one of the cultivated, construction or other branches runs for a code. The
            // non-agricultural and linear-parcel checks further down then run for every row.
            if (BaseDLBMOper.JudgeIsGD(strDLBM))
            {
                //如果是耕地则
                //2）检核“耕地类型”，非空
                string strGDType = null;
                dicAtt.TryGetValue("耕地类型", out oValue);
                strGDType = oValue == null ? null : oValue.ToString();
                if (strGDType == null || strGDType.Trim() == "")
                    lisChkMsg.Add(string.Format("变更为耕地时,【{0}】必填", "耕地类型"));
                //3）检核“种植属性代码”，非空
                string strzzsx = null;
                dicAtt.TryGetValue("种植属性代码", out oValue);
                strzzsx = oValue == null ? null : oValue.ToString();
                if (strzzsx == null || strzzsx.Trim() == "")
                    lisChkMsg.Add(string.Format("变更为耕地时,【{0}】必填", "种植属性代码"));
                //6）扣除地类系数
                float strKCDLXS = 0.0f;
                dicAtt.TryGetValue("扣除地类系数", out oValue);
                // A null value converts to 0. DBNull or unparseable text throws, the exception is
                // caught and the value stays 0, so a blank or bad coefficient counts as none.
                try
                {
                    strKCDLXS = Convert.ToSingle(oValue);
                }
                catch { }
                //7）扣除地类编码
                string strKCDLBM = null;
                dicAtt.TryGetValue("扣除地类编码", out oValue);
                strKCDLBM = oValue == null ? null : oValue.ToString();
                //8）判断是否不符合条件
                if (strKCDLXS > 0)
                {
                    if (strKCDLBM == null || strKCDLBM.Trim() == "")
                        lisChkMsg.Add(string.Format("变更为耕地时,【{0}】大于0,【{1}】必填", "扣除地类系数", "扣除地类编码"));
                }
                else
                {
                    // No Trim is applied here, so a deduction code made only of spaces counts as
                    // filled.
                    if (strKCDLBM != null && strKCDLBM != "")
                        lisChkMsg.Add(string.Format("变更为耕地时,【{0}】未填写,【{1}】不可填写", "扣除地类系数", "扣除地类编码"));
                }
            }
            else if (BaseDLBMOper.JudgeIsJSYD(strDLBM))
            {
                //如果是建设用地则
                //2）“耕地类型”，应该为空
                string strGDType = null;
                dicAtt.TryGetValue("耕地类型", out oValue);
                strGDType = oValue == null ? null : oValue.ToString();
                if (strGDType != null && strGDType != "")
                    lisChkMsg.Add(string.Format("变更建设用地时,【{0}】不可填写", "耕地类型"));
                //3）扣除地类编码
                string strKCDLBM = null;
                dicAtt.TryGetValue("扣除地类编码", out oValue);
                strKCDLBM = oValue == null ? null : oValue.ToString();
                if (strKCDLBM != null && strKCDLBM != "")
                    lisChkMsg.Add(string.Format("变更建设用地时,【{0}】不可填写", "扣除地类编码"));
                //4）扣除地类系数
                string strKCDLXS = null;
                dicAtt.TryGetValue("扣除地类系数", out oValue);
                strKCDLXS = oValue == null ? null : oValue.ToString();
                // Here the coefficient is tested as text, so any non-empty value, even "0", is an
                // error for construction land.
                if (strKCDLXS != null && strKCDLXS != "")
                    lisChkMsg.Add(string.Format("变更建设用地时,【{0}】不可填写", "扣除地类系数"));
                //5）种植属性代码
                string strzzsx = null;
                dicAtt.TryGetValue("种植属性代码", out oValue);
                strzzsx = oValue == null ? null : oValue.ToString();
                if (strzzsx != null && strzzsx != "")
                    lisChkMsg.Add(string.Format("变更建设用地时,【{0}】不可填写", "种植属性代码"));
                //6）图斑细化代码
                if (strDLBM.Length >= 4 && strDLBM.Substring(0, 4) != "06H1")
                {
                    string strtbxh = null;
                    dicAtt.TryGetValue("图斑细化代码", out oValue);
                    strtbxh = oValue == null ? null : oValue.ToString();
                    if (strtbxh != null && strtbxh.Trim() != "")
                        lisChkMsg.Add(string.Format("变更建设用地时,【{0}】只有06H1地类（工业仓储用地）可填写", "图斑细化代码"));
                }
                if (strDLBM.Length >= 4 && strDLBM.Substring(0, 4) == "06H1")
                {
                    string strtbxh = null;
                    dicAtt.TryGetValue("图斑细化代码", out oValue);
                    strtbxh = oValue == null ? null : oValue.ToString();
                    if (string.IsNullOrWhiteSpace(strtbxh))
                        lisChkMsg.Add(string.Format("变更06H1地类（工业用地）时,【{0}】必须填写", "图斑细化代码"));
                }
            }
            else
            {
                //2）“耕地类型”，应该为空
                string strGDType = null;
                dicAtt.TryGetValue("耕地类型", out oValue);
                strGDType = oValue == null ? null : oValue.ToString();
                if (strGDType != null && strGDType != "")
                    lisChkMsg.Add(string.Format("变更非耕地时,【" + "耕地类型" + "】不可填写"));
                //3）扣除地类编码
                string strKCDLBM = null;
                dicAtt.TryGetValue("扣除地类编码", out oValue);
                strKCDLBM = oValue == null ? null : oValue.ToString();
                if (strKCDLBM != null && strKCDLBM != "")
                    lisChkMsg.Add(string.Format("变更非耕地时,【" + "扣除地类编码" + "】不可填写"));
                //4）扣除地类系数
                string strKCDLXS = null;
                dicAtt.TryGetValue("扣除地类系数", out oValue);
                strKCDLXS = oValue == null ? null : oValue.ToString();
                if (strKCDLXS != null && strKCDLXS != "")
                    lisChkMsg.Add(string.Format("变更非耕地时,【" + "扣除地类系数" + "】不可填写"));
                //5）种植属性代码
                string strzzsx = null;
                dicAtt.TryGetValue("种植属性代码", out oValue);
                strzzsx = oValue == null ? null : oValue.ToString();
                if (strzzsx != null && strzzsx != "")
                    lisChkMsg.Add(string.Format("变更非耕地时,【" + "种植属性代码" + "】不可填写"));
            }

            //非农用地时农用地级别和农用地等别应为空
            if (!BaseDLBMOper.JudgeIsNYD(strDLBM))
            {
                string strNYDLB = null;
                dicAtt.TryGetValue("农用地级别", out oValue);
                strNYDLB = oValue == null ? null : oValue.ToString();
                if (strNYDLB != null && strNYDLB != "")
                    lisChkMsg.Add(string.Format("变更非农用地时,【" + "农用地级别" + "】不可填写"));
                string strNYDDB = null;
                dicAtt.TryGetValue("农用地等别", out oValue);
                strNYDDB = oValue == null ? null : oValue.ToString();
                if (strNYDDB != null && strNYDDB != "")
                    lisChkMsg.Add(string.Format("变更非农用地时,【" + "农用地等别" + "】不可填写"));
            }
            //「三调项目图斑属性规格表」：当地类为线性图斑的时不属性是线状地物宽度必须填写
            if (BaseDLBMOper.JudgeIsXXTB(strDLBM))
            {
                //线状地物宽度
                dicAtt.TryGetValue("线状地物宽度", out oValue);
                double strXZDWKD = 0;
                try
                {
                    // A blank, unparseable or zero width all end up as 0 and are reported as
                    // missing. A null strDLMC prints as empty text in the message.
                    strXZDWKD = Convert.ToDouble(oValue);
                }
                catch { }
                if (strXZDWKD == 0)
                {
                    lisChkMsg.Add(string.Format("线性图斑【{0}】的【{1}】必须填写", strDLMC, "线状地物宽度"));
                }
            }

            return lisChkMsg;
        }
        /// <summary>
        /// Closes without calling ModifyAtt, so the table's edits, the filled-in unit fields
        /// included, are not saved.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Asks the editor to write its edits, returning quietly when there is no editor or the
        /// write fails.
        /// </summary>
        private void QuerySave()
        {
            if (m_entityProUserCtrl == null)
            {
                return;
            }
            bool bolRst = m_entityProUserCtrl.ModifyAtt();
            if (!bolRst)
            {
                return;
            }
        }
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (m_entityProUserCtrl == null)
            {
                return;
            }
            // The flag is set before ModifyAtt. The dialog closes only when ModifyAtt returns
            // true; on false it stays open.
            m_entityProUserCtrl.SetIsModifyPro(true);
            bool bolRst = m_entityProUserCtrl.ModifyAtt();
            if (!bolRst)
            {
                return;
            }
            this.Close();
        }
         
    }
}
