/*
 * A dialog that upgrades the land-class code and land-class name fields of chosen layers, using a
 * lookup read from an XML config file. The constructor loads that file: its layer entries fill the
 * grid of layers, and its item entries fill both a preview table and a key-to-result dictionary.
 * When the user clicks assign, the checked grid rows become m_lstLyr, which is handed with a
 * worker thread to a modal FormProgress. On that thread go_UpdateDlbm calls UpdateDlbm for each
 * layer, and UpdateDlbm rewrites the two fields record by record. An optional second thread then
 * reapplies legends, and progress text moves between threads through the ThreadStatus environment
 * variable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Bridador.BaseClrCls;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using DevExpress.XtraEditors.Repository;
using System.Xml;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using DevExpress.XtraEditors;
using MapGIS.GeoMap;

namespace Bridador.Survey
{
    public partial class FrmUpdateXhDlbm : HelpBaseForm
    {
        /// <summary>
        /// Maps each layer name (tChName) to its raw tUpdate text; for a duplicate name the first
        /// entry is kept, and InitializeGrid turns each pair into one grid row.
        /// </summary>
        Dictionary<string, string> m_hashLyr = new Dictionary<string, string>();
        /// <summary>
        /// Grid data source: column 0 is the check box, column 1 the layer name and column 2 a
        /// fixed label; the selection code reads columns 0 and 1 by index.
        /// </summary>
        DataTable m_dtLyr = new DataTable();
        /// <summary>
        /// Stays null if the config file is missing or fails to load, and GetDicDlbm then leaves
        /// the lookup empty.
        /// </summary>
        XmlDocument m_xmlDoc = null;
        //细化地类编码
        Dictionary<string, string> m_dicDlbm = new Dictionary<string, string>();
        //地类编码对照表
        DataTable m_dtDlbm = new DataTable();
        //是否可见图例统改控件
        private bool m_bVisibleLeg = true;
        /// <summary>
        /// When false, the assign button only closes the form with OK and go_UpdateDlbm leaves
        /// ThreadStatus alone, so the update itself is run through UpdateDlbmByName.
        /// </summary>
        private bool m_bExcuteImport = true;

        /// <summary>
        /// Names of the checked layers, rebuilt on each run and passed as the thread argument to
        /// both progress forms.
        /// </summary>
        List<string> m_lstLyr = new List<string>();
        //构造函数
        public FrmUpdateXhDlbm(bool bVisibleLeg, bool bExcuteImport = true)
        {
            m_bVisibleLeg = bVisibleLeg;
            InitializeComponent();
            // Setting the minimum and maximum to the size set by the designer fixes the dialog
            // size, so this has to come after InitializeComponent.
            MaximumSize = MinimumSize = Size;
            m_bExcuteImport = bExcuteImport;

            this.gridViewLyr.OptionsView.ShowGroupPanel = false;

            // A failed config load closes the form as soon as it is shown, but the grid below is
            // still built from whatever m_hashLyr holds at that point.
            if (!InitializeXml())
            {
                Load += (s, e) => Close();
            }

            InitializeGrid();
        }
        //窗体加载
        private void FrmUpdateXhDlbm_Load(object sender, EventArgs e)
        {

        }
        //初始化配置文件
        private bool InitializeXml()
        {
            // The config file is read from the directory returned by BridadorGetSubMainDirPath; if
            // it is missing or is not well-formed XML, the user sees a message and the method
            // returns false.
            string strPath = BaseCfgOper.BridadorGetSubMainDirPath() + "\\细化地类编码升级.xml";
            if (!File.Exists(strPath))
            {
                XtraMessageBox.Show("细化地类编码升级配置不存在！");
                return false;
            }

            m_xmlDoc = new XmlDocument();
            try
            {
                m_xmlDoc.Load(strPath);
            }
            catch
            {
                XtraMessageBox.Show("打开细化地类编码升级配置失败！");
                return false;
            }

            XmlNodeList lstNodes = m_xmlDoc.SelectNodes("Root/layer");
            if (lstNodes == null)
            {
                return false;
            }

            string strChName = "";
            string strUpdate = "";

            foreach (XmlNode rNode in lstNodes)
            {
                XmlElement rElement = rNode as XmlElement;
                if (rElement == null)
                {
                    continue;
                }

                // Entries with no tChName are skipped. A missing tUpdate comes back as an empty
                // string, which InitializeGrid parses to an unchecked row.
                strChName = rElement.GetAttribute("tChName");
                strUpdate = rElement.GetAttribute("tUpdate");
                if (string.IsNullOrEmpty(strChName))
                {
                    continue;
                }

                if (!m_hashLyr.ContainsKey(strChName))
                {
                    m_hashLyr.Add(strChName, strUpdate);
                }
            }
            // Returns true even when there are no layer elements, which leaves the grid empty.
            return true;
        }
        //初始化Grid
        private void InitializeGrid()
        {
            // The legend check box is unchecked as well as hidden, so btnUpdate_Click never starts
            // the legend pass.
            if (!m_bVisibleLeg)
            {
                this.checkLegModify.Checked = false;
                this.checkLegModify.Visible = false;
            }

            // Column order must match the index-based fill in GetDicDlbm (0 = refined code through
            // 6 = note), and the preview shows the columns in this order.
            m_dtDlbm = new DataTable();
            m_dtDlbm.Rows.Clear();
            m_dtDlbm.Columns.Add("细化地类编码", typeof(string));
            m_dtDlbm.Columns.Add("细化地类名称", typeof(string));
            m_dtDlbm.Columns.Add("城市用地分类编码", typeof(string));
            m_dtDlbm.Columns.Add("城市用地分类名称", typeof(string));
            m_dtDlbm.Columns.Add("新地类编码", typeof(string));
            m_dtDlbm.Columns.Add("新地类名称", typeof(string));
            m_dtDlbm.Columns.Add("说明", typeof(string));

            m_dtLyr = new DataTable();
            m_dtLyr.Rows.Clear();
            m_dtLyr.Columns.Add("是否升级", typeof(bool));
            m_dtLyr.Columns.Add("图层名称", typeof(string));
            m_dtLyr.Columns.Add("升级字段", typeof(string));
            // Binding the table before indexing Columns[0] to Columns[2] lets the view create its
            // columns from the three table columns.
            this.gridCtrlLyr.DataSource = m_dtLyr;
            RepositoryItemCheckEdit lyrChkEdit = new RepositoryItemCheckEdit();
            this.gridViewLyr.Columns[0].OptionsColumn.AllowMove = false;
            this.gridViewLyr.Columns[0].ColumnEdit = lyrChkEdit;
            this.gridViewLyr.Columns[0].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewLyr.Columns[1].OptionsColumn.AllowMove = false;
            this.gridViewLyr.Columns[1].OptionsColumn.AllowEdit = false;
            this.gridViewLyr.Columns[1].OptionsColumn.ReadOnly = true;
            this.gridViewLyr.Columns[1].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewLyr.Columns[1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewLyr.Columns[2].OptionsColumn.AllowMove = false;
            this.gridViewLyr.Columns[2].OptionsColumn.AllowEdit = false;
            this.gridViewLyr.Columns[2].OptionsColumn.ReadOnly = true;
            this.gridViewLyr.Columns[2].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewLyr.Columns[2].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewLyr.OptionsCustomization.AllowSort = false;
            this.gridViewLyr.OptionsMenu.EnableColumnMenu = false;

            int nCnt = m_hashLyr.Count;
            object objVal = null;
            string strUpdate = "false";
            bool bUpdate = false;
            // bool.TryParse accepts only "true" or "false" in any letter case. For example,
            // tUpdate "True" gives a checked row, while "1" or an empty string gives an unchecked
            // one.
            foreach (string tCHName in m_hashLyr.Keys)
            {
                strUpdate = "false";
                bUpdate = false;
                objVal = m_hashLyr[tCHName];
                if (objVal != null)
                {
                    strUpdate = objVal.ToString();
                }

                bool.TryParse(strUpdate, out bUpdate);

                DataRow drNew = m_dtLyr.NewRow();
                drNew[0] = bUpdate;
                drNew[1] = tCHName.ToString();
                drNew[2] = "地类编码、地类名称";
                m_dtLyr.Rows.Add(drNew);
            }
            // The lookup is loaded last and needs m_xmlDoc from InitializeXml.
            GetDicDlbm();
        }
        //赋值
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // A row is used only if its check cell parses as true and its name is not empty. A
            // DBNull cell turns into "" through ToString and so counts as unchecked.
            m_lstLyr.Clear();
            object objVal = null;
            string strUpdate = "false";
            bool bUpdate = false;
            string strLyrName = "";
            int nRowCnt = m_dtLyr.Rows.Count;
            for (int i = 0; i < nRowCnt; i++)
            {
                strUpdate = "false";
                bUpdate = false;
                strLyrName = "";

                DataRow drNew = m_dtLyr.Rows[i];
                objVal = drNew[0];
                if (objVal != null)
                {
                    strUpdate = objVal.ToString();
                }

                bool.TryParse(strUpdate, out bUpdate);

                objVal = drNew[1];
                if (objVal != null)
                {
                    strLyrName = objVal.ToString();
                }

                if (bUpdate == false)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(strLyrName))
                {
                    continue;
                }

                m_lstLyr.Add(strLyrName);
            }

            // With nothing checked, no thread or progress form is created.
            if (m_lstLyr.Count <= 0)
            {
                XtraMessageBox.Show("请选择需要升级的图层！");
                return;
            }

            if (m_bExcuteImport)
            {
                //执行
                Thread w = new Thread(go_UpdateDlbm);
                FormProgress fp = new FormProgress("细化地类编码升级", w, m_lstLyr);
                // The initial status text is set before the dialog opens; go_UpdateDlbm replaces
                // it for each layer.
                System.Environment.SetEnvironmentVariable("ThreadStatus", "细化地类编码升级中，请稍后...");
                fp.ShowDialog();

                // ShowDialog blocks until the progress form closes. This message does not depend
                // on the per-layer results, because go_UpdateDlbm discards the return value of
                // UpdateDlbm.
                XtraMessageBox.Show("升级完成");

                // The legend pass starts only after the code update dialog has closed, so the two
                // passes run one after the other over the same layers.
                if (checkLegModify.Checked)
                 {
                     //开启线程，改图例                     
                     Thread thread = new Thread(new ParameterizedThreadStart(ThreadFunc));
                     FormProgress w_FormProgress = new FormProgress("图例统改参数", thread, m_lstLyr);
                     Environment.SetEnvironmentVariable("ThreadStatus", "正在进行图例统改参数...");
                     w_FormProgress.ShowDialog();
                     XtraMessageBox.Show("图例统改完成！");
                 }


            }
            else
            {
                this.DialogResult = DialogResult.OK;
                Close();
            }
        }
        //更新编码
        private void go_UpdateDlbm(object arg)
        {
            // The thread argument must be the layer list; any other argument ends the thread at
            // once without doing any work.
            List<string> lstClsName = arg as List<string>;
            if (lstClsName == null)
            {
                return;
            }

            string strDlbm = "";
            int nCnt = lstClsName.Count;
            //操作日志单记录
            DebugTool.yDebugStrTime(string.Format("开始更新。。。"));
           
            for (int i = 0; i < nCnt; i++)
            {
                string strLyrName = lstClsName[i];
                strDlbm = string.Format("正在升级{0}图层，请稍后...", strLyrName);
                // When the form runs with m_bExcuteImport false, the status stays at the text set
                // by UpdateDlbmByName.
                if (m_bExcuteImport)
                {
                    System.Environment.SetEnvironmentVariable("ThreadStatus", strDlbm);
                }
                UpdateDlbm(strLyrName);
            }

            //操作日志单记录
            DebugTool.yDebugStrTime(string.Format("结束更新。。。"));
        }

        //更新编码
        public void UpdateDlbmByName(string strWorkName)
        {
            // Uses the same row selection as btnUpdate_Click, but with nothing checked it writes
            // to the log instead of showing a message. It runs no legend pass and ignores
            // m_bExcuteImport. It only needs the constructor to have filled the grid; the form
            // itself does not have to be shown.
            m_lstLyr.Clear();
            object objVal = null;
            string strUpdate = "false";
            bool bUpdate = false;
            string strLyrName = "";
            int nRowCnt = m_dtLyr.Rows.Count;
            for (int i = 0; i < nRowCnt; i++)
            {
                strUpdate = "false";
                bUpdate = false;
                strLyrName = "";

                DataRow drNew = m_dtLyr.Rows[i];
                objVal = drNew[0];
                if (objVal != null)
                {
                    strUpdate = objVal.ToString();
                }

                bool.TryParse(strUpdate, out bUpdate);

                objVal = drNew[1];
                if (objVal != null)
                {
                    strLyrName = objVal.ToString();
                }

                if (bUpdate == false)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(strLyrName))
                {
                    continue;
                }

                m_lstLyr.Add(strLyrName);
            }

            if (m_lstLyr.Count <= 0)
            {
                DebugTool.yDebugStrTime("请选择需要升级的图层！");
                return;
            }
            // An empty work name falls back to the default title for the progress form.
            if(string.IsNullOrEmpty(strWorkName))
            {
                strWorkName = "细化地类编码升级";
            }
             //执行
            Thread w = new Thread(go_UpdateDlbm);
            FormProgress fp = new FormProgress(strWorkName, w, m_lstLyr);
            System.Environment.SetEnvironmentVariable("ThreadStatus", "细化地类编码升级中，请稍后...");
            fp.ShowDialog();
           
        }
        #region  图例统改
        /// <summary>  
        /// 线程函数  
        /// </summary>  
        /// <param name="parm"></param>  
        private void ThreadFunc(object parm)
        {
            // Layers are matched by MapLayer.Name against the grid names. Only point, line and
            // region layers of the current map are considered.
            List<string> lstClsName = parm as List<string>;
            if (lstClsName == null)
            {
                return;
            }
            //获取所有的点线面图层并对选中图层执行图例统改
            MapGIS.GeoMap.Map w_Map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
            if ( w_Map == null)
                return;
            List<MapGIS.GeoMap.MapLayer> w_lstall = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetPntLinRegMapLayer( w_Map);
            if (w_lstall == null)
                return;
            if (w_lstall.Count <= 0)
                return;

            foreach (MapLayer alyr in w_lstall)
            {
                if (lstClsName.Contains(alyr.Name))
                {
                    ClsInfoModifyTask cltask = new ClsInfoModifyTask(alyr);
             
                    // A layer is processed only when both a legend template file and a unique
                    // field are known. If the file path is set but the file does not exist, the
                    // status becomes failed and the path is logged.
                    if (!string.IsNullOrEmpty(cltask.LegendLayerFile) && !string.IsNullOrEmpty(cltask.UniqueField))
                    {
                        if (File.Exists(cltask.LegendLayerFile))
                        {
                            BridadorLegendLayer legendLayerTask = new BridadorLegendLayer(cltask.LegendLayerFile);
                            Environment.SetEnvironmentVariable("ThreadStatus", string.Format("正在对{0}图层进行图例统改参数...", cltask.Caption));
                            long lRet = legendLayerTask.CopyGeomInfoToVectorCls(cltask.ClsUrl, cltask.UniqueField, RegInfoOperType.CodeRuleRegInfo);
                            // A positive return from CopyGeomInfoToVectorCls counts as success;
                            // zero or a negative value counts as failure.
                            if (lRet > 0)
                            {
                                cltask.StatusInfo = "已完成";
                            }
                            else
                            {
                                cltask.StatusInfo = "失败";
                            }
                        }
                        else
                        {
                            cltask.StatusInfo = "失败";
                           DebugTool.yDebugStrTime(string.Format("图例图层模板{0}不存在!", cltask.LegendLayerFile));


                        }
                    }
                }
            }
        }
        #endregion
        //取消事件
        private void btnCancle_Click(object sender, EventArgs e)
        {
            Close();
            this.DialogResult = DialogResult.Cancel;
        }
        #region 预览编码
        //预览细化地类编码
        private void lblView_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
            this.lblView.ForeColor = Color.Red;
        }
        private void lblView_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
            this.lblView.ForeColor = Color.Black;
        }

        private void lblView_MouseDown(object sender, MouseEventArgs e)
        {
            // Shows the full comparison table, including items whose keys were duplicates and so
            // did not enter m_dicDlbm.
            FrmDlbmView frmView = new FrmDlbmView("细化地类编码对照表", m_dtDlbm);
            frmView.ShowDialog();
        }
        #endregion

        #region 获取细化地类编码
        private void GetDicDlbm()
        {
            if (m_xmlDoc == null)
            {
                return;
            }

            // GetAttribute returns an empty string for a missing attribute, so every other column
            // may be empty. Only items without tXhdlbm are dropped.
            XmlNodeList lstNodes = m_xmlDoc.SelectNodes("Root/items/item");
            if (lstNodes == null)
            {
                return;
            }
            string strXhDlbm = "";
            string strXhDlmc = "";
            string strCszbm = "";
            string strCszmc = "";
            string strDlbm = "";
            string strDlmc = "";
            string strSm = "";
            string strDlbmToCszbm = "";
            string strtDlbmRes = "";
            foreach (XmlNode rNode in lstNodes)
            {
                XmlElement rElement = rNode as XmlElement;
                if (rElement == null)
                {
                    continue;
                }
                strXhDlbm = rElement.GetAttribute("tXhdlbm");
                strXhDlmc = rElement.GetAttribute("tXhdlmc");
                strCszbm = rElement.GetAttribute("tCszlbm");
                strCszmc = rElement.GetAttribute("tCszlmc");
                strDlbm = rElement.GetAttribute("tDlbm");
                strDlmc = rElement.GetAttribute("tDlmc");
                strSm = rElement.GetAttribute("tSm");
                if (string.IsNullOrEmpty(strXhDlbm))
                {
                    continue;
                }

                //填充地类编码对照表
                DataRow drNew = m_dtDlbm.NewRow();
                drNew[0] = strXhDlbm;
                drNew[1] = strXhDlmc;
                drNew[2] = strCszbm;
                drNew[3] = strCszmc;
                drNew[4] = strDlbm;
                drNew[5] = strDlmc;
                drNew[6] = strSm;
                m_dtDlbm.Rows.Add(drNew);

                // The key is the refined code followed by the city land-use code, and the value is
                // "name,code". For example, tXhdlbm "011" with no tCszlbm gives the key "011" with
                // value "<tDlmc>,0101". When keys repeat, the first item wins.
                strDlbmToCszbm = strXhDlbm + strCszbm;
                strtDlbmRes = strDlmc + "," + strDlbm;
                if (!m_dicDlbm.ContainsKey(strDlbmToCszbm))
                {
                    m_dicDlbm.Add(strDlbmToCszbm, strtDlbmRes);
                }
            }
        }

        private bool UpdateDlbm(string strSfclsName)
        {
            // Returns false for an empty layer name, an empty lookup, a class that cannot be
            // opened, missing fields or no records. Otherwise it returns the result of FlushBuff.
            if (string.IsNullOrEmpty(strSfclsName))
            {
                return false;
            }

            if (m_dicDlbm == null)
            {
                return false;
            }

            if (!(m_dicDlbm.Count > 0))
            {
                return false;
            }

            SFeatureCls sfCls = BaseGlobalOper.bridadorMapCurGetSfcls(strSfclsName);
            if (sfCls == null)
            {
                DebugTool.yDebugStrTime("打开简单要素类失败");
                return false;
            }

            Fields fields = sfCls.Fields;
            if(fields==null || fields.Count<=0)
            {
                return false;
            }

            //当前记录索引
            int nCurDlbmIndex = fields.IndexOf("地类编码");
            int nCurDlmcIndex = fields.IndexOf("地类名称");
            int nXhdlbmIndex = fields.IndexOf("XHDLBM");
            int nCszlbmIndex = fields.IndexOf("CSZLBM");

            // The target code and name fields and the XHDLBM field are required. When one is
            // missing, the failure is logged and shown, and the layer is skipped.
            if (nCurDlbmIndex < 0 || nCurDlmcIndex < 0)
            {
                DebugTool.yDebugStrTime("缺少地类编码或地类名称字段");
                XtraMessageBox.Show("缺少地类编码或地类名称字段");
                return false;
            }

            if (nXhdlbmIndex < 0)
            {
                DebugTool.yDebugStrTime("缺少细化地类编码字段");
                XtraMessageBox.Show("缺少细化地类编码字段");
                return false;
            }
            bool bRet = false;
            Record pRecord = null;
            string strResVal = null;
            string strXhdlbVal = "";
            string strCszlbmVal = "";//城市用地分类编码
            string strSearch = "";//dlbm+dlmc查询
            string[] arrTemp = null;//临时字符串
            string strDlbm = "";//地类编码
            string strDlmc = "";//地类名称
            long nCurID = 0;
            QueryDef pQueryDef = new QueryDef();
            // Only the cursor type is set on the query, and the cursor is opened updatable.
            pQueryDef.CursorType = SetCursorType.SetUpdatable | SetCursorType.SetUpdatableTable;
            RecordSet pRecordSet = sfCls.Select(pQueryDef);
            if (pRecordSet == null || !(pRecordSet.Count > 0))
            {
                DebugTool.yDebugStrTime("recordSet为空");
                return false;
            }


            // The buffer covers just these two fields in this order, so each AddRow must supply
            // the code first and the name second.
            short[] fldIndexArr = { (short)nCurDlbmIndex, (short)nCurDlmcIndex };
            UpdateBuffer pUpdateBuf = sfCls.BatUpdateAtt(fldIndexArr);

            for (bool isNext = pRecordSet.MoveFirst(); isNext && !pRecordSet.IsBOF && !pRecordSet.IsEOF; isNext = pRecordSet.MoveNext())
            {
                pRecord = pRecordSet.Att;
                nCurID = pRecordSet.CurrentID;
                // Records with no attribute data or with an ID that is not positive are left
                // unchanged.
                if (pRecord == null || !(nCurID > 0))
                {
                    continue;
                }

                strXhdlbVal = pRecord.GetFldToStr(nXhdlbmIndex);
                strCszlbmVal = pRecord.GetFldToStr(nCszlbmIndex);

                //使用XHDLBM+CSZLBM
                strSearch = strXhdlbVal + strCszlbmVal;
                // The lookup first tries the full key, then the first three characters of the
                // combined key. For example, XHDLBM "0110" with CSZLBM "R2" tries "0110R2" and
                // then "011". A key of three characters or fewer is simply retried unchanged.
                if (!m_dicDlbm.TryGetValue(strSearch, out strResVal))
                {
                    //拼接后3位重新查询
                    if (strSearch.Length > 3)
                    {
                        strSearch = strSearch.Substring(0, 3);
                    }

                    if (!m_dicDlbm.TryGetValue(strSearch, out strResVal))
                    {
                        continue;
                    }
                }

                //赋值修改
                arrTemp = strResVal.Split(',');
                if (arrTemp == null)
                {
                    continue;
                }

                if (arrTemp.Length != 2)
                {
                    continue;
                }

                strDlmc = arrTemp[0];
                strDlbm = arrTemp[1];

                //赋值
                pUpdateBuf.AddRow(nCurID, new object[]{ strDlbm, strDlmc });
            }

            // Every queued row is written in a single flush, and its result becomes the return
            // value. The record set and buffer are released only after that.
            bRet = pUpdateBuf.FlushBuff();
            pRecordSet.Detach();
            pRecordSet.Dispose();
            pUpdateBuf.Dispose();

            return bRet;
        }
        #endregion

    }
}
