/*
 * Lets the user build a list of change-range layers, pulls the changed land-parcel features out of
 * the current map into a temporary region class, and checks each ticked range against them.
 * Picking a layer in the combo box runs the handler in the constructor, which validates the URL
 * with AfterAlterChecker.CheckUrl, rejects duplicates by URL and by name, and adds a row to m_data
 * and m_strNamesLst. btnOK_Click gathers the ticked rows and runs threadPickAltered, only while no
 * extracted features exist yet, and then threadCheck, each under a FormProgress dialog. Those
 * threads share m_sfclsAltered, m_dicPickOidDltbOid and m_checkResDt, and btnOK_Click hands the
 * results to the result dock window. Closing the form releases the temporary class and database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using MapGIS.Desktop.UI.Controls;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.MapEditor.Plugin;
using MapGIS.PluginEngine;
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.Att;

namespace Bridador.SurveyAlter
{
    public class FormCheckAlter : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Grid source with three columns (选择, 变更范围名称, 变更范围URL); rows are added by the combo
        /// handler and removed by btnRemove_Click.
        /// </summary>
        DataTable m_data = null;
        /// <summary>
        /// Built by threadPickAltered and reused by later OK clicks, which only rebuild it while it
        /// is null or empty; it is cleared and disposed in FormCheckAlter_FormClosing.
        /// </summary>
        SFeatureCls m_sfclsAltered = null;
        /// <summary>
        /// Starts null and is filled through the ref argument of AfterAlterChecker.CheckAlter;
        /// btnOK_Click clears its rows before each run and relies on its columns 变更范围OID, 变更范围名称,
        /// 检查结果 and 变更范围URL.
        /// </summary>
        DataTable m_checkResDt = null;
        /// <summary>
        /// 变更现状地类图斑缓存库
        /// </summary>
        DataBase m_tempDb = null;
        /// <summary>
        /// Both are looked up again from the plugin container on each OK click, so they refer to
        /// whatever result window is registered at that time.
        /// </summary>
        UserControlChkRstListAfterAlter ucAlter = null;
        IDockWindow dwTBInfo = null;
        /// <summary>
        /// 缓存变更现状图斑OID对应的地类图斑的OID
        /// </summary>
        Dictionary<long, long> m_dicPickOidDltbOid = null;
        /// <summary>
        /// 标记是否已进行过检查操作
        /// </summary>
        bool bChecked = false;

        /// <summary>
        /// When null, no result dock window is found, so ucAlter stays null and results are never
        /// passed to a control.
        /// </summary>
        IApplication m_app = null;

        /// <summary>
        /// Display names currently in the grid, kept in step with m_data so that a name can be
        /// rejected as a duplicate; btnRemove_Click removes entries with their rows.
        /// </summary>
        List<string> m_strNamesLst = null;

        /// <summary>
        /// Column names handed to ucAlter.Init along with the results and the name-to-URL map.
        /// </summary>
        List<string> m_strFLdLstNoVis = null;

        /// <summary>
        /// InitializeComponent must run first, because InitData binds gridControl1 and the combo
        /// box below is sized and placed from labelControl1 and groupControl1.
        /// </summary>
        public FormCheckAlter()
        {
            InitializeComponent();
            InitData();

            m_strNamesLst = new List<string>();
            m_strFLdLstNoVis = new List<string> { "变更范围URL", "地类图斑OID", "问题类型", };

            m_app = BaseGlobalOper.bridadorGetCurApplication();
            m_dicPickOidDltbOid = new Dictionary<long, long>();

            //初始化Combox
            var layerSelectComboBox = new LayerSelectComboBox
            {
                Filter = "简单要素类|sfclsr",
                Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right),
                CanEdit = false,
                CustomLayerStyle = false,
                Document = null,
                Location = new System.Drawing.Point(labelControl1.Location.X + labelControl1.Width, labelControl1.Location.Y - 4),
                Map = null,
                Name = "layerSelectComboBox",
                //获得或设置 DevExpress.XtraEditors.ComboBoxEdit 是否会自动完成DevExpress.XtraEditors.ComboBoxEdit.TextChanged 的 DevExpress.XtraEditors.Repository.RepositoryItemComboBox.TextEditStyle 事件之间输入的文本
                Properties = { AutoComplete = false, TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor },
                Scene = null,
                ShowOpenFileButton = true,
                //是否显示文本框图片
                ShowTextEditImage = false,
                Size = new System.Drawing.Size(this.groupControl1.Width - this.labelControl1.Width - 2 * this.labelControl1.Location.X - 6, 21)
            };

            this.groupControl1.Controls.Add(layerSelectComboBox);

            layerSelectComboBox.Document = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurDocumet(null);
            // Every path past the empty-URL check ends by clearing Text, so the combo acts as an
            // add action rather than holding a selection.
            layerSelectComboBox.TextChanged += (sender, e) =>
            {
                string strUrl = layerSelectComboBox.SelectedItemUrl;
                if (string.IsNullOrWhiteSpace(strUrl))
                {
                    return;
                }
                string resInfo = "";
                // A result of 1 means the range can be added, and resInfo then holds its name; 0,
                // -1, -2 and -3 map to the messages below, and any other value gets the generic
                // failure text.
                short result = AfterAlterChecker.CheckUrl(strUrl, ref resInfo);

                if (1 == result)
                {
                    // For an item taken from the open document, the combo text is used as the
                    // display name instead of the name from CheckUrl.
                    if (null != layerSelectComboBox.SelectedDocumentItem)
                    {
                        resInfo = layerSelectComboBox.Text;
                    }

                    //检查URL是否已包含在检查列表中
                    DataRow[] rows = m_data.Select(string.Format("{0}='{1}'", "变更范围URL", strUrl.Replace("'", "''")));
                    if (null != rows && rows.Length > 0)
                    {
                        XtraMessageBox.Show("当前URL已在列表中:" + strUrl);
                        layerSelectComboBox.Text = "";
                        return;
                    }

                    // A name clash is first resolved by prefixing the layer name parsed from the
                    // URL: name 范围 with layer 图层A becomes 图层A-范围, and the range is rejected only
                    // if that name is also taken or no layer name was found.
                    if (m_strNamesLst.Contains(resInfo))
                    {
                        //补全名称数据
                        string strFcUrl = "";
                        string strLayerNa = "";
                        string strExpress = "";
                        string strFieldName = "";
                        string strGeomType = "";
                        string strExtraPara = "";

                        BaseUrlOper.AnalyseURL(strUrl, ref strFcUrl, ref strLayerNa, ref strExpress, ref strGeomType, ref strExtraPara);

                        //名称是否含地类图斑类型
                        if (!string.IsNullOrWhiteSpace(strLayerNa))
                        {
                            resInfo = string.Format("{0}-{1}", strLayerNa, resInfo);
                        }

                        if (m_strNamesLst.Contains(resInfo))
                        {
                            XtraMessageBox.Show("已包含当前同名的变更范围图层" + resInfo);
                            layerSelectComboBox.Text = "";
                            return;
                        }
                    }

                    // New rows start ticked, with values in the column order set up in InitData.
                    m_data.Rows.Add(new object[] { true, resInfo, strUrl });
                    m_strNamesLst.Add(resInfo);
                }
                else
                {
                    string strMsg = "";

                    switch (result)
                    {
                        case 0:
                            strMsg = "当前范围与地类图斑属性结构不一致!";
                            break;
                        case -1:
                            strMsg = "当前范围中图元个数为0";
                            break;
                        case -2:
                            strMsg = "当前范围URL为空";
                            break;
                        case -3:
                            strMsg = "到开当前范围URL失败";
                            break;
                        default:
                            strMsg = "添加当前检查范围失败";
                            break;
                    }

                    XtraMessageBox.Show(strMsg);
                }

                layerSelectComboBox.Text = "";
            };
        }

        /// <summary>
        /// Assumes the grid generated exactly three columns in table order; only the 选择 column
        /// stays editable, and the third column takes the grid width left after the first two (50 +
        /// 150).
        /// </summary>
        private void InitData()
        {
            //选择,图斑名称,图斑URL
            m_data = new DataTable();
            m_data.Columns.Add("选择", typeof(Boolean));
            m_data.Columns.Add("变更范围名称", typeof(string));
            m_data.Columns.Add("变更范围URL", typeof(string));

            this.gridControl1.DataSource = m_data;

            for (int i = 0; i < 3; i++)
            {
                bool bSetTrue = false;
                if (gridView1.Columns[i].FieldName == "选择")
                {
                    bSetTrue = true;
                }

                gridView1.Columns[i].OptionsColumn.AllowEdit = bSetTrue;
            }
            gridView1.Columns[0].Width = 50;
            gridView1.Columns[1].Width = 150;
            gridView1.Columns[2].Width = this.gridControl1.Width - 200;
        }

        private void btnSelAll_Click(object sender, EventArgs e)
        {
            foreach (DataRow dr in m_data.Rows)
            {
                dr["选择"] = true;
            }
        }

        /// <summary>
        /// The bool cast needs a non-null value, which every row added by the combo handler has.
        /// </summary>
        private void btnReverseSel_Click(object sender, EventArgs e)
        {
            foreach (DataRow dr in m_data.Rows)
            {
                dr["选择"] = !(bool)dr["选择"];
            }
        }

        /// <summary>
        /// Ticked rows are collected first and removed afterwards, so the Rows collection is not
        /// changed while it is being enumerated.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            List<DataRow> lstToRemove = new List<DataRow>();

            foreach (DataRow dr in m_data.Rows)
            {
                bool bTrue = (bool)dr["选择"];
                if (!bTrue)
                {
                    continue;
                }

                lstToRemove.Add(dr);
            }

            foreach (var drItem in lstToRemove)
            {
                string strItemName = drItem["变更范围名称"]?.ToString() ?? "";
                //从已包含的名称删除
                if (null != m_strNamesLst && m_strNamesLst.Contains(strItemName))
                {
                    m_strNamesLst.Remove(strItemName);
                }

                //删除匹配的行
                m_data.Rows.Remove(drItem);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Maps each range name to its URL for the result control; if two ticked rows share a
            // name, the first URL is kept.
            Dictionary<string, string> dicUrlCache = new Dictionary<string, string>();
            bChecked = false;

            // Results of an earlier run are dropped before anything can fail, so a cancelled run
            // leaves no stale passed list or checked flag.
            strUrlPassed.Clear();
            this.gridView1.Invalidate();

            List<DataRow> lstRowsConfirmed = new List<DataRow>();

            foreach (DataRow dr in m_data.Rows)
            {
                bool bChecking = (bool)dr["选择"];
                //未选中跳过
                if (!bChecking)
                {
                    continue;
                }

                string strName = dr["变更范围名称"].ToString();
                string strUrl = dr["变更范围URL"].ToString();

                lstRowsConfirmed.Add(dr);

                if (!dicUrlCache.ContainsKey(strName))
                {
                    dicUrlCache.Add(strName, strUrl);
                }
            }

            // CheckAlter adds to this table, so old rows must go before a new run.
            if (null != m_checkResDt)
            {
                m_checkResDt.Rows.Clear();
            }

            if (lstRowsConfirmed.Count == 0)
            {
                XtraMessageBox.Show("请先选择要检查的变更范围");
                return;
            }

            //显示检查结果
            if (null != m_app)
            {
                // The previous results in the dock window are cleared and its layer released
                // before the temporary data is used again.
                m_app.PluginContainer.DockWindows.TryGetValue("Dc.SurveyAlter.DockWndCheckResultAfterAlter", out dwTBInfo);
                if (null != dwTBInfo)
                {
                    ucAlter = dwTBInfo.ChildHWND as UserControlChkRstListAfterAlter;
                    if (null != ucAlter)
                    {
                        ucAlter.ClearAllRes();
                        //释放图层
                        ucAlter.ReleaseSfcls();
                    }
                }
            }

            // Extraction happens only when no altered features exist yet; later OK clicks reuse
            // the same extraction, and a cancelled progress dialog aborts the whole check.
            if (null == m_sfclsAltered || 0 == m_sfclsAltered.Count)
            {

                FormProgress formPick = new FormProgress("获取变更现状图斑", new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.threadPickAltered)), null);
                var dlgRes = formPick.ShowDialog();

                if (dlgRes != DialogResult.OK)
                {
                    return;
                }
            }

            // threadPickAltered can return with an empty or null class, for example when the map
            // has no 地类图斑 features or none match its filter.
            if (null == m_sfclsAltered || 0 == m_sfclsAltered.Count)
            {
                XtraMessageBox.Show("从地类图斑获取变更现状图斑失败,可能原因:地类图斑未发生变更!");
                return;
            }

            // The confirmed rows are passed as the thread parameter and arrive as obj in
            // threadCheck.
            var form = new FormProgress("变更后检查", new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.threadCheck)), lstRowsConfirmed);

            var dlgRes2 = form.ShowDialog();

            if (dlgRes2 != DialogResult.OK)
            {
                return;
            }

            // Every checked URL first counts as passed; the loop further down moves out each URL
            // that has result rows.
            bChecked = true;
            foreach (var itemDr in lstRowsConfirmed)
            {
                string strUrl = itemDr["变更范围URL"]?.ToString();
                if (string.IsNullOrWhiteSpace(strUrl))
                {
                    continue;
                }
                strUrlPassed.Add(strUrl);
            }

            //全部成功的处理
            if (null == m_checkResDt || m_checkResDt.Rows.Count == 0)
            {
                XtraMessageBox.Show("已选的检查变更范围都变更成功");
                this.gridView1.Invalidate();
                return;
            }
            else
            {
                //检查结果不为空

                //查找存在问题的URL
                List<string> lstSucCache = new List<string>();
                // With passed URLs [A, B, C] and result rows only for B, lstSucCache becomes [B]
                // and strUrlPassed becomes [A, C].
                for (int iNum = 0; iNum < strUrlPassed.Count; iNum++)
                {
                    //检查结果中不包含指定URL则跳过
                    DataRow[] resRows = m_checkResDt.Select(string.Format("变更范围URL='{0}'", strUrlPassed[iNum].Replace("'", "''")));
                    if (null == resRows || resRows.Length == 0)
                    {
                        continue;
                    }
                    lstSucCache.Add(strUrlPassed[iNum]);
                }

                //筛选已通过列表,
                foreach (var item in lstSucCache)
                {
                    strUrlPassed.Remove(item);
                }

                //关闭当前窗口
                this.Close();

                // The short fallback message appears only when every checked URL produced result
                // rows.
                bool bShowMsg = false;
                //控制是否显示信息框
                if (strUrlPassed.Count > 0)
                {
                    string msgSuc = string.Join("\r\n", strUrlPassed);
                    this.gridView1.Invalidate();
                    string msg = "以下变更范围变更成功:\r\n" + msgSuc;
                    if (lstSucCache.Count > 0)
                    {
                        string msgRes = "以下变更范围可能存在问题:\r\n" + string.Join("\r\n", lstSucCache);
                        msg = string.Format("{0}\r\n{1}", msg, msgRes);
                    }
                    msg += "\r\n请在[变更后检查结果]停靠窗中查看结果";
                    bShowMsg = true;
                    DevExpress.XtraEditors.XtraMessageBox.Show(msg, "提示");
                }

                if (!bShowMsg)
                {
                    XtraMessageBox.Show("请在[变更后检查结果]停靠窗中查看结果", "提示");
                }

                //将检查结果窗口显示出来
                if (null != dwTBInfo)
                {
                    bool loaded = m_app.PluginContainer.PluginIsVisible(dwTBInfo);
                    if (!loaded)
                    {
                        m_app.PluginContainer.PluginVisible(dwTBInfo, true);
                    }

                    m_app.PluginContainer.ActiveDockWindow(dwTBInfo);
                }

                if (null != ucAlter)
                {
                    // Captions are renamed for display before the table is handed to the result
                    // control; these three columns are expected to exist in the results.
                    m_checkResDt.Columns["变更范围OID"].Caption = "OID";
                    m_checkResDt.Columns["变更范围名称"].Caption = "图层名称";
                    m_checkResDt.Columns["检查结果"].Caption = "检查说明";

                    ucAlter.Init(m_checkResDt, dicUrlCache, m_strFLdLstNoVis);
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread started by FormProgress; it copies every parcel matching the
        /// state filter into a new temporary class and records, for each copied feature, the parcel
        /// OID it came from.
        /// </summary>
        void threadPickAltered(Object obj)
        {
            //获取地类图斑
            SFeatureCls sfclsDltb = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");

            if (null == sfclsDltb || sfclsDltb.Count == 0)
            {
                return;
            }

            FormProgress.SetTipInfo("请稍等...");

            //获取变更现状数据
            string strWhere = string.Format("{0}=0 and {1}!=100000000", "FROM_STATEID", "TO_STATEID");

            // The temporary database is opened once and reused by later extractions;
            // FormCheckAlter_FormClosing frees it.
            if (null == m_tempDb)
            {
                m_tempDb = DataBase.OpenTempDB();
            }

            // A GUID gives each extraction a unique class name, and copying the parcel fields lets
            // records be appended unchanged.
            m_sfclsAltered = new SFeatureCls(m_tempDb);

            // On failure m_sfclsAltered stays non-null but empty, which btnOK_Click reports as a
            // failed extraction.
            if (m_sfclsAltered.Create("Temp-" + Guid.NewGuid().ToString(), GeomType.Reg, 0, 0, sfclsDltb.Fields) < 1)
            {
                return;
            }

            if (null == m_dicPickOidDltbOid)
            {
                m_dicPickOidDltbOid = new Dictionary<long, long>();
            }

            DebugTool.yDebugStr("提取变更现状图斑");
            // The map is emptied so it holds only OIDs from this extraction.
            m_dicPickOidDltbOid.Clear();

            //取得符合条件的地类图斑OID
            List<long> lstOids = BaseClsOper.bridadorGetOidsByExp(sfclsDltb, strWhere);
            if (null == lstOids || lstOids.Count == 0)
            {
                return;
            }

            int count = lstOids.Count;

            // The batch result from EndBatch is only logged and does not change what btnOK_Click
            // does next.
            m_sfclsAltered.BeginBatch(BatchType.Once);

            for (int i = 0; i < count; i++)
            {
                long id = lstOids[i];
                // OIDs below 1 are skipped.
                if (id < 1)
                {
                    continue;
                }

                IGeometry geoShape = null;
                GeomInfo geoInfo = null;
                Record rd = null;
                bool bGet = sfclsDltb.Get(id, out geoShape, out rd, out geoInfo);
                if (!bGet || null == geoShape || null == rd)
                {
                    continue;
                }

                // The new OID is mapped back to the source parcel OID; the map is passed to
                // CheckAlter with the class.
                long idNew = m_sfclsAltered.Append(geoShape, rd, geoInfo);

                if (idNew > 0 && !m_dicPickOidDltbOid.ContainsKey(idNew))
                {
                    m_dicPickOidDltbOid.Add(idNew, id);
                }
            }

            bool bEnd = m_sfclsAltered.EndBatch();
            if (bEnd)
            {
                DebugTool.yDebugStr("提取结束");
            }
            else
            {
                DebugTool.yDebugStr("提取失败:批量追加失败");
            }
        }

        /// <summary>
        /// Runs on the worker thread; each confirmed row's name and URL are checked against the
        /// shared extracted class and OID map, and all results build up in m_checkResDt through the
        /// ref argument.
        /// </summary>
        void threadCheck(Object obj)
        {
            if (null == obj)
            {
                return;
            }

            List<DataRow> lstToCheck = obj as List<DataRow>;

            if (null == lstToCheck || lstToCheck.Count <= 0)
            {
                return;
            }

            FormProgress.SetTipInfo(string.Format("开始检查,待检查个数:{0}", lstToCheck.Count));

            int i = 0;
            //查询所有图斑
            foreach (var drItem in lstToCheck)
            {
                i++;
                string strName = drItem["变更范围名称"]?.ToString();
                if (string.IsNullOrWhiteSpace(strName))
                {
                    strName = "";
                    // The counter fills both the item number and the position, so the fifth of
                    // eight items shows 第5项(5/8).
                    FormProgress.SetTipInfo(string.Format("正在检查第{0}项({1}/{2})", i, i, lstToCheck.Count));
                }
                else
                {
                    FormProgress.SetTipInfo(string.Format("正在检查第{0}项({1}/{2})-名称:{3}", i, i, lstToCheck.Count, strName));
                }

                AfterAlterChecker.CheckAlter(m_sfclsAltered, m_dicPickOidDltbOid, strName, drItem["变更范围URL"]?.ToString(), ref m_checkResDt);
            }
        }

        /// <summary>
        /// The temporary class is cleared, closed and disposed before its database is freed.
        /// </summary>
        private void FormCheckAlter_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (null != m_sfclsAltered)
            {
                m_sfclsAltered.Clear();
                m_sfclsAltered.Close();
                m_sfclsAltered.Dispose();
            }

            if (null != m_tempDb)
            {
                DataBase.FreeTempDB(m_tempDb);
            }
        }

        private void gridView1_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
        }
        /// <summary>
        /// URLs from the last run that produced no result rows; cleared at each OK click and filled
        /// only after the check dialog returns OK.
        /// </summary>
        List<string> strUrlPassed = new List<string>();

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnSelAll = new DevExpress.XtraEditors.SimpleButton();
            this.btnReverseSel = new DevExpress.XtraEditors.SimpleButton();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnRemove = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupControl1.Location = new System.Drawing.Point(0, 0);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(595, 78);
            this.groupControl1.TabIndex = 0;
            this.groupControl1.Text = "变更范围选择";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(17, 41);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(95, 18);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "导入变更范围:";
            // 
            // gridControl1
            // 
            this.gridControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControl1.Location = new System.Drawing.Point(0, 79);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(595, 294);
            this.gridControl1.TabIndex = 1;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView1_CustomDrawCell);
            // 
            // btnSelAll
            // 
            this.btnSelAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSelAll.Location = new System.Drawing.Point(17, 382);
            this.btnSelAll.Name = "btnSelAll";
            this.btnSelAll.Size = new System.Drawing.Size(48, 28);
            this.btnSelAll.TabIndex = 2;
            this.btnSelAll.Text = "全选";
            this.btnSelAll.Click += new System.EventHandler(this.btnSelAll_Click);
            // 
            // btnReverseSel
            // 
            this.btnReverseSel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnReverseSel.Location = new System.Drawing.Point(71, 382);
            this.btnReverseSel.Name = "btnReverseSel";
            this.btnReverseSel.Size = new System.Drawing.Size(48, 28);
            this.btnReverseSel.TabIndex = 3;
            this.btnReverseSel.Text = "反选";
            this.btnReverseSel.Click += new System.EventHandler(this.btnReverseSel_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(502, 382);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(81, 28);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "退出";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(412, 382);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(84, 28);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemove.Location = new System.Drawing.Point(125, 382);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(48, 28);
            this.btnRemove.TabIndex = 6;
            this.btnRemove.Text = "移除";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // FormCheckAlter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(595, 419);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnReverseSel);
            this.Controls.Add(this.btnSelAll);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.groupControl1);
            this.MinimumSize = new System.Drawing.Size(613, 466);
            this.Name = "FormCheckAlter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "变更后检查";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormCheckAlter_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.SimpleButton btnSelAll;
        private DevExpress.XtraEditors.SimpleButton btnReverseSel;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnRemove;
    }
}
