/*
 * A Windows Forms dialog that upgrades the land-class code and name fields of chosen map layers
 * and can then refresh legend-derived parameters on the same layers. On load it reads an XML file
 * that lists layer names with default check states and fills a checkable grid with them. It also
 * reads the mapping from old codes to new codes out of the data dictionary table. The Update
 * button collects the checked layer names and runs the code upgrade on a worker thread hosted by a
 * FormProgress dialog. Once that dialog returns, and only if the legend option is checked, it runs
 * a second FormProgress pass over the same list. Workers report progress by rewriting the process
 * environment variable ThreadStatus.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using MapGIS.GeoDataBase;
using MapGIS.UI.Controls;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.GisOper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using MapGIS.GeoMap;

namespace Bridador.Survey
{
    public class FrmUpdateDlbm : HelpBaseForm         
    {
        SimpleButton btnUpdate;
        SimpleButton btnCancle;
        LabelControl labelControl2;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private DevExpress.XtraGrid.GridControl gridCtrlLyr;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewLyr;
        /// <summary>
        /// Holds layer name to tUpdate text read from the XML. Only the first entry for a name is
        /// kept, and its keys become the grid rows in InitializeGrid.
        /// </summary>
        NoSortHashTable m_hash = new NoSortHashTable();
        DataTable m_dtLyr = new DataTable();
        /// <summary>
        /// Maps each old code to "newName,newCode". It stays null when there is no connection
        /// string, when the dictionary read fails, or when the expected columns are missing, and
        /// UpdateDlbm then refuses every layer.
        /// </summary>
        Hashtable m_hashDlbm = null;
        /// <summary>
        /// Shared by the Load handler and UpdateDlbmByName. Whichever runs first reads the XML and
        /// builds the grid, so neither of them does it twice.
        /// </summary>
        bool _bInit = false;
        private LabelControl lblView;
        /// <summary>
        /// Old-to-new code lookup table shown by FrmDlbmView. InitializeGrid gives it its columns,
        /// and GetDlbmHash fills its rows.
        /// </summary>
        DataTable m_dtDlbm = new DataTable();
        bool m_bVisibleLeg = true;
        /// <summary>
        /// Rebuilt on every run from the checked grid rows. The same instance is passed to both
        /// FormProgress dialogs.
        /// </summary>
        List<string> m_lstLyr = new List<string>();
        private CheckEdit checkLegModify;
        private LabelControl labelControl1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// When bVisibleLeg is false, InitializeGrid hides and unchecks the legend option, so only
        /// the code upgrade runs.
        /// </summary>
        public FrmUpdateDlbm(bool bVisibleLeg)
        {
            m_bVisibleLeg = bVisibleLeg;
            InitializeComponent();
            // Setting the minimum and maximum to the designer size locks the dialog size.
            this.MaximumSize = this.MinimumSize = this.Size;
            
        }

        private void FrmUpdateDlbm_Load(object sender, EventArgs e)
        {
            this.gridViewLyr.OptionsView.ShowGroupPanel = false;
            if (!_bInit)
            {
                _bInit = true;
                if (!InitializeXml())
                {
                    this.Close();
                }
                InitializeGrid();
            }
        }

        /// <summary>
        /// Returns false, after showing a message where the code does so, when the file is missing,
        /// can't be parsed, or has no root or no child nodes. Non-element children and elements
        /// without tChName are skipped.
        /// </summary>
        private bool InitializeXml()
        {
            // The config file sits in the sub-main directory under a fixed Chinese file name with
            // the .xml extension.
            string strFile = Bridador.BaseOper.BaseCfgOper.BridadorGetSubMainDirPath() + "\\" + "地类编码升级" + ".xml";
            if (!System.IO.File.Exists(strFile))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("地类编码升级配置不存在！");
                return false;
            }
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(strFile);
            }
            catch
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("打开地类编码升级配置失败！");
                return false;
            }
            XmlElement rootElem = xmlDoc.DocumentElement;
            if (rootElem == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("初始化升级配置失败！");
                return false;
            }
            if (!rootElem.HasChildNodes)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("升级配置没有配置升级图层！");
                return false;
            }
            XmlNodeList xmlNodeLst = rootElem.ChildNodes;
            if (xmlNodeLst == null)
            {
                return false;
            }
            string strChName = "";
            string strTUpdate = "";
            foreach (XmlNode item in xmlNodeLst)
            {
                XmlElement tElem = item as XmlElement;
                if (tElem == null)
                {
                    continue;
                }
                strChName = tElem.GetAttribute("tChName");
                strTUpdate = tElem.GetAttribute("tUpdate");
                if (string.IsNullOrEmpty(strChName))
                {
                    continue;
                }
                // A repeated tChName keeps its first tUpdate value, so each layer name appears in
                // the grid only once.
                if (!m_hash.ContainsKey(strChName))
                {
                    m_hash.Add(strChName, strTUpdate);
                }
            }
            return true;
        }
               
        /// <summary>
        /// The column setup must run before GetDlbmHash, because GetDlbmHash adds rows to m_dtDlbm
        /// by column name.
        /// </summary>
        private void InitializeGrid()
        {
            // Unchecking the option before hiding it keeps the Checked test in btnUpdate_Click
            // false, so the legend pass never runs.
            if (!m_bVisibleLeg)
            {
                checkLegModify.Checked = false;
                checkLegModify.Visible = false;
            }
            this.m_dtDlbm = new DataTable();
            m_dtDlbm.Rows.Clear();
            m_dtDlbm.Columns.Add("原始地类编码", typeof(string));
            m_dtDlbm.Columns.Add("原始地类名称", typeof(string));
            m_dtDlbm.Columns.Add("新地类编码", typeof(string));
            m_dtDlbm.Columns.Add("新地类名称", typeof(string));
            m_dtLyr = new DataTable();
            m_dtLyr.Rows.Clear();
            m_dtLyr.Columns.Add("是否升级", typeof(bool));
            m_dtLyr.Columns.Add("图层名称", typeof(string));
            m_dtLyr.Columns.Add("升级字段", typeof(string));
            // Binding happens before the gridViewLyr.Columns[...] calls below, because the view
            // builds its columns from the bound table. The indexes 0, 1 and 2 follow the three
            // Columns.Add calls above.
            this.gridCtrlLyr.DataSource = m_dtLyr;
            RepositoryItemCheckEdit m_cbedit = new RepositoryItemCheckEdit();
            // Only column 0, the check box, stays editable. The name and field columns are
            // read-only, and sorting and the column menu are turned off.
            gridViewLyr.Columns[0].OptionsColumn.AllowMove = false;
            gridViewLyr.Columns[0].ColumnEdit = m_cbedit;
            gridViewLyr.Columns[0].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            gridViewLyr.Columns[1].OptionsColumn.AllowMove = false;
            gridViewLyr.Columns[1].OptionsColumn.AllowEdit = false;
            gridViewLyr.Columns[1].OptionsColumn.ReadOnly = true;
            gridViewLyr.Columns[1].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            gridViewLyr.Columns[1].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            gridViewLyr.Columns[2].OptionsColumn.AllowMove = false;
            gridViewLyr.Columns[2].OptionsColumn.AllowEdit = false;
            gridViewLyr.Columns[2].OptionsColumn.ReadOnly = true;
            gridViewLyr.Columns[2].AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            gridViewLyr.Columns[2].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            this.gridViewLyr.OptionsCustomization.AllowSort = false;
            this.gridViewLyr.OptionsMenu.EnableColumnMenu = false;
            int naCount = m_hash.Count;
            foreach (var item in m_hash.Keys)
            {
                string strUpload = "false";
                bool bUpload = false;
                object obj = m_hash[item];
                if (obj != null)
                {
                    strUpload = obj.ToString();
                }

                // tUpdate becomes the initial check state. "true" or "True" checks the row, while
                // an empty, missing or other value leaves it unchecked because TryParse yields
                // false.
                bool.TryParse(strUpload, out bUpload);
                DataRow dRow = m_dtLyr.NewRow();
                dRow["是否升级"] = bUpload;
                dRow["图层名称"] = item.ToString();
                dRow["升级字段"] = "地类编码、地类名称";
                this.m_dtLyr.Rows.Add(dRow);
            }
            // The dictionary is read once per form, when the grid is built. Later runs reuse
            // m_hashDlbm as it is.
            Hashtable hashDlbm = this.GetDlbmHash();
            m_hashDlbm = hashDlbm;
        }

        /// <summary>
        /// Collects the names from every checked row, upgrades those layers, then optionally runs
        /// the legend pass. It stops with a message if no row is checked.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            m_lstLyr.Clear();
            object obj = null;
            string strValue = "false";
            bool bUpdate = false;
            string strLyr = "";
            int nCount = m_dtLyr.Rows.Count;
            for(int i=0; i < nCount; i++)
            {
                strValue = "false";
                bUpdate = false;
                strLyr = "";
                DataRow dRow = m_dtLyr.Rows[i];
                obj = dRow["是否升级"];
                if (obj != null)
                {
                    strValue = obj.ToString();
                }
                // Cell values are boxed bools, so their text is "True" or "False". A DBNull
                // becomes "" and parses to false.
                bool.TryParse(strValue, out bUpdate);
                obj = dRow["图层名称"];
                if (obj != null)
                {
                    strLyr = obj.ToString();
                }
                if (bUpdate && !string.IsNullOrEmpty(strLyr))
                {
                    m_lstLyr.Add(strLyr);
                }
            }
            if (m_lstLyr.Count <= 0)
            {
                XtraMessageBox.Show("请选择需要升级的图层！");
                return;
            }
            // The thread is created here but not started. FormProgress receives the thread
            // together with m_lstLyr as its argument.
            Thread threadFunc = new Thread(new ParameterizedThreadStart(go_UpdateDlbm));
            FormProgress formPro = new FormProgress("地类编码升级", threadFunc, m_lstLyr);
            Environment.SetEnvironmentVariable("ThreadStatus", "地类编码升级中，请稍后...");
            // ShowDialog blocks until the progress dialog closes, so the legend pass below starts
            // only after the code upgrade has returned.
            formPro.ShowDialog();

            //处理图例统改
            if (checkLegModify.Checked)
            {
                // The legend pass uses the same m_lstLyr, so it covers exactly the layers chosen
                // for the code upgrade.
                Thread threadF = new Thread(new ParameterizedThreadStart(ThreadFunc));
                FormProgress formP = new FormProgress("图例统改参数", threadF, m_lstLyr);
                Environment.SetEnvironmentVariable("ThreadStatus", "正在进行图例统改参数...");
                formP.ShowDialog();
                XtraMessageBox.Show("图例统改完成！");
            }
            // The flow status is set to Success once both dialogs return, whatever the outcome for
            // each layer.
            FlowOper.SetCurFlowStatus(FlowOper.Success);
        }

        /// <summary>
        /// Runs on the worker thread. It walks the layer list that bridadorMapGetPntLinRegMapLayer
        /// returns for the current map and picks out the layers whose names were selected.
        /// </summary>
        private void ThreadFunc(object parm ) //图斑信息修改
        {
            List<string> lstLayerNames = parm as List<string>;
            if (null == lstLayerNames) return;
                MapGIS.GeoMap.Map pMap = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
                if (null != pMap)
                {
                    List<MapGIS.GeoMap.MapLayer> lstMapLayer = BaseMapOper.bridadorMapGetPntLinRegMapLayer(pMap);
                    if (lstMapLayer != null && lstMapLayer.Count > 0)
                    {
                        foreach (MapGIS.GeoMap.MapLayer maplyr in lstMapLayer)
                        { 
                            if (lstLayerNames.Contains(maplyr.Name))//勾选的图层列表名称存在通过设置则设置各图层的处理标识
                            {
                                ClsInfoModifyTask clsObj = new ClsInfoModifyTask(maplyr);
                                // Layers without a legend template path or a unique field are
                                // passed over and get no status.
                                if (!string.IsNullOrEmpty(clsObj.LegendLayerFile) && !string.IsNullOrEmpty(clsObj.UniqueField))
                                {
                                    MapGIS.GeoDataBase.IVectorCls clsTMP = null;
                                    if (System.IO.File.Exists(clsObj.LegendLayerFile))
                                    {
                                        BridadorLegendLayer clsTabBridadorLegend = new BridadorLegendLayer(clsObj.LegendLayerFile);
                                        Environment.SetEnvironmentVariable("ThreadStatus", string.Format("正在对{0}图层进行图例统改参数...", clsObj.Caption));
                                        // The class is opened from its URL to serve as the target
                                        // of the copy. It is closed below only when the open
                                        // succeeds.
                                        clsTMP = MapGIS.UI.Controls.GDBURLHelp.OpenXCls(clsObj.ClsUrl) as MapGIS.GeoDataBase.IVectorCls;
                                        if (null != clsTMP)
                                        {
                                            // A positive return value marks the layer as done.
                                            // Zero or less marks it as failed.
                                            if (clsTabBridadorLegend.CopyGeomInfoToVectorCls(clsTMP, clsObj.UniqueField, RegInfoOperType.pntLinRegHouse, true) > 0)
                                            {
                                                clsObj.StatusInfo = "已完成";
                                            }
                                            else
                                            {
                                                clsObj.StatusInfo = "失败";
                                            }
                                            clsTMP.Close();

                                        }
                                    }
                                    else
                                    {
                                        // A template path that doesn't exist on disk counts as a
                                        // failure and is logged with that path.
                                        clsObj.StatusInfo = "失败";
                                        DebugTool.yDebugStrTime(string.Format("图例图层模板{0}不存在!", clsObj.LegendLayerFile));
                                    }
                                }
                            }
                        }
                    }
                }
                
        }

        /// <summary>
        /// Worker body for the code upgrade. It handles the layers one at a time in list order,
        /// publishing each layer name through ThreadStatus before working on it.
        /// </summary>
        private void go_UpdateDlbm(object arg)
        {
            List<string> lstLayerName = arg as List<string>;
            if (null == lstLayerName) return;
            string strLog = "";
            int nCount = lstLayerName.Count;
            DebugTool.yDebugStrTime("开始更新。。。");
            for (int i = 0; i < nCount; i++)
            {
                string strLayerName = lstLayerName[i];
                strLog = string.Format("正在升级{0}图层，请稍后...", strLayerName);
                Environment.SetEnvironmentVariable("ThreadStatus", strLog);
                // The Boolean result is not checked. A failure on one layer does not stop the
                // layers after it.
                UpdateDlbm(strLayerName, m_hashDlbm);
            }
            DebugTool.yDebugStrTime("结束更新。。。");
        }

        /// <summary>
        /// Runs the same upgrade without the Update button, initializing the form first if needed.
        /// The layer selection is whatever the grid rows hold, which is the XML tUpdate defaults
        /// unless the grid has been edited. No legend pass runs.
        /// </summary>
        public void UpdateDlbmByName(string strWorkName) //地类编码、地类名称升级
        {
            if (!_bInit)
            {
                _bInit = true;
                if (!InitializeXml())
                {
                    this.Close();
                }
                InitializeGrid();
            }
            m_lstLyr.Clear();
            object obj = null;
            string strValue = "false";
            bool bUpdate = false;
            string strLyr = "";
            int nCount = m_dtLyr.Rows.Count;
            for (int i = 0; i < nCount; i++)
            {
                strValue = "false";
                bUpdate = false;
                strLyr = "";
                DataRow dRow = m_dtLyr.Rows[i];
                obj = dRow["是否升级"];
                if (obj != null)
                {
                    strValue = obj.ToString();
                }
                bool.TryParse(strValue, out bUpdate);
                obj = dRow["图层名称"];
                if (obj != null)
                {
                    strLyr = obj.ToString();
                }
                if (bUpdate && !string.IsNullOrEmpty(strLyr))
                {
                    m_lstLyr.Add(strLyr);
                }
            }
            if (m_lstLyr.Count <= 0)
            {
                XtraMessageBox.Show("请选择需要升级的图层！");
                return;
            }
            // An empty work name falls back to the default Chinese caption and is used as the
            // progress dialog title.
            if (string.IsNullOrEmpty(strWorkName))
            {
                strWorkName = "地类编码升级";
            }
            Thread threadFunc = new Thread(new ParameterizedThreadStart(go_UpdateDlbm));
            FormProgress formPro = new FormProgress(strWorkName, threadFunc, m_lstLyr);
            Environment.SetEnvironmentVariable("ThreadStatus", "地类编码升级中，请稍后...");
            formPro.ShowDialog();           
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }



        /// <summary>
        /// The pointer cursor and red text make the preview label act like a link.
        /// </summary>
        private void lblView_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            lblView.ForeColor = System.Drawing.Color.Red;
        }

        private void lblView_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
            lblView.ForeColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// Opens a modal view of m_dtDlbm, the table that GetDlbmHash filled.
        /// </summary>
        private void lblView_MouseDown(object sender, MouseEventArgs e)
        {
            FrmDlbmView frmView = new FrmDlbmView("地类编码对照表", m_dtDlbm);
            frmView.ShowDialog();
        }
        /// <summary>
        /// Builds the old-to-new code map from the data dictionary table and adds a row to m_dtDlbm
        /// for each old code. An old-code cell may hold several codes separated by commas.
        /// </summary>
        private Hashtable GetDlbmHash()
        {
            Hashtable hashDlbm = null;
            string strConn = BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
            if (String.IsNullOrWhiteSpace(strConn))
            {
                return hashDlbm;
            }
            CBaseDataDic baseDataDic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", strConn);
            OleDbDataAdapter oleDbAdap = new OleDbDataAdapter();
            DataTable dTable = baseDataDic.GetDataTable("1=1", ref oleDbAdap);
            baseDataDic.Close();
            if (dTable == null)
            {
                return hashDlbm;
            }
            // All four columns must exist, otherwise null is returned and no rows are added.
            if (!dTable.Columns.Contains("历史代码") || !dTable.Columns.Contains("历史代码名称")
                || !dTable.Columns.Contains("代码") || !dTable.Columns.Contains("代码名称"))
            {
                return hashDlbm;
            }
            int nCount = dTable.Rows.Count;
            hashDlbm = new Hashtable();
            for (int i = 0; i < nCount; i++)
            {
                // Formatting a DBNull gives "", so a null cell reaches the empty checks below as
                // an empty string.
                string strSrcCode = string.Format("{0}", dTable.Rows[i]["历史代码"]);
                string strSrcName = string.Format("{0}", dTable.Rows[i]["历史代码名称"]);
                string newCode = string.Format("{0}", dTable.Rows[i]["代码"]);
                string newName = string.Format("{0}", dTable.Rows[i]["代码名称"]);
                string newVal = newName + "," + newCode;
                // Rows with no new code or no old code are skipped.
                if (string.IsNullOrEmpty(newCode) || string.IsNullOrEmpty(strSrcCode))
                {
                    continue;
                }
                // All-whitespace values become "", which produces no codes after the split.
                strSrcCode = string.IsNullOrWhiteSpace(strSrcCode) ? "" : strSrcCode;
                strSrcName = string.IsNullOrWhiteSpace(strSrcName) ? "" : strSrcName;
                // Example: "011,012" with names "A,B", new code "0101" and new name "X" gives keys
                // "011" and "012", both mapped to "X,0101". Their rows get the original names A
                // and B.
                string[] codeArr = strSrcCode.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] nameArr = strSrcName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                int nLen = codeArr.Length;
                for (int j = 0; j < nLen; j++)
                {
                    // When two dictionary rows list the same old code, the first one read wins.
                    // The later mapping is dropped and gets no preview row.
                    if (!hashDlbm.ContainsKey(codeArr[j]))
                    {
                        hashDlbm.Add(codeArr[j], newVal);
                        DataRow dr = m_dtDlbm.NewRow();
                        dr["原始地类编码"] = codeArr[j];
                        dr["新地类编码"] = newCode;
                        dr["新地类名称"] = newName;
                        // When the name list is shorter than the code list, the extra codes get no
                        // original name in the preview.
                        if (nameArr.Length > j)
                        {
                            dr["原始地类名称"] = nameArr[j];
                        }
                        m_dtDlbm.Rows.Add(dr);
                    }
                }
                
            }
           
            return hashDlbm;
        }

        /// <summary>
        /// Returns false when the layer name is empty, the map is null or empty, or the feature
        /// class can't be opened from the current map.
        /// </summary>
        private bool UpdateDlbm(string strSfclsName, Hashtable hash)
        {
            if (string.IsNullOrEmpty(strSfclsName) || hash == null)
            {
                return false;
            }
            // The hash only decides whether the call goes ahead. Its entries are not passed on.
            // The field rewrite itself is done by MergeDlbmAndDlbmbz on the opened class.
            if (!(hash.Count > 0))
            {
                return false;
            }
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strSfclsName);
            if (null == sfcls)
            {
                DebugTool.yDebugStrTime("打开简单要素类失败");
                return false;
            }
            UpdateDlbmOper.MergeDlbmAndDlbmbz(sfcls);
            return true;
        }

        /// <summary>
        /// Standard designer disposal. It releases the components container and then lets the base
        /// form dispose.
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
        /// Designer layout. It wires the button and label event handlers and the Load handler, and
        /// sets the legend option to checked by default.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnUpdate = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.gridCtrlLyr = new DevExpress.XtraGrid.GridControl();
            this.gridViewLyr = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.lblView = new DevExpress.XtraEditors.LabelControl();
            this.checkLegModify = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlLyr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLyr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkLegModify.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnUpdate
            // 
            this.btnUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpdate.Location = new System.Drawing.Point(367, 324);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(75, 23);
            this.btnUpdate.TabIndex = 1;
            this.btnUpdate.Text = "赋值";
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // btnCancle
            // 
            this.btnCancle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancle.Location = new System.Drawing.Point(448, 324);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 3;
            this.btnCancle.Text = "退出";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(31, 21);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(469, 14);
            this.labelControl2.TabIndex = 7;
            this.labelControl2.Text = "按照三调标准地类编码对原始数据进行地类编码、地类名称升级，例如011升级成0101，";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.labelControl1);
            this.groupBox1.Controls.Add(this.labelControl2);
            this.groupBox1.Location = new System.Drawing.Point(8, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(516, 65);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "功能简介";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(9, 41);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(276, 14);
            this.labelControl1.TabIndex = 12;
            this.labelControl1.Text = "同时处理地类图斑的扣除地类编码和城镇村属性码。";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.gridCtrlLyr);
            this.groupBox2.Location = new System.Drawing.Point(8, 78);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(516, 240);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "图层列表";
            // 
            // gridCtrlLyr
            // 
            this.gridCtrlLyr.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridCtrlLyr.Location = new System.Drawing.Point(6, 21);
            this.gridCtrlLyr.MainView = this.gridViewLyr;
            this.gridCtrlLyr.Name = "gridCtrlLyr";
            this.gridCtrlLyr.Size = new System.Drawing.Size(504, 213);
            this.gridCtrlLyr.TabIndex = 9;
            this.gridCtrlLyr.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewLyr});
            // 
            // gridViewLyr
            // 
            this.gridViewLyr.GridControl = this.gridCtrlLyr;
            this.gridViewLyr.Name = "gridViewLyr";
            // 
            // lblView
            // 
            this.lblView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblView.Location = new System.Drawing.Point(12, 332);
            this.lblView.Name = "lblView";
            this.lblView.Size = new System.Drawing.Size(108, 14);
            this.lblView.TabIndex = 8;
            this.lblView.Text = "预览地类编码对照表";
            this.lblView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblView_MouseDown);
            this.lblView.MouseEnter += new System.EventHandler(this.lblView_MouseEnter);
            this.lblView.MouseLeave += new System.EventHandler(this.lblView_MouseLeave);
            // 
            // checkLegModify
            // 
            this.checkLegModify.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkLegModify.EditValue = true;
            this.checkLegModify.Location = new System.Drawing.Point(135, 330);
            this.checkLegModify.Name = "checkLegModify";
            this.checkLegModify.Properties.Caption = "图例统改";
            this.checkLegModify.Size = new System.Drawing.Size(108, 19);
            this.checkLegModify.TabIndex = 11;
            // 
            // FrmUpdateDlbm
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(239)))));
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(535, 359);
            this.Controls.Add(this.checkLegModify);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.lblView);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnUpdate);
            this.MinimizeBox = false;
            this.Name = "FrmUpdateDlbm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "地类编码升级";
            this.Load += new System.EventHandler(this.FrmUpdateDlbm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlLyr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLyr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkLegModify.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }

}
