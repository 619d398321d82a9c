/*
 * Shows, for each administrative region, how far the summed land-parcel areas are from the
 * region's control area, and lets the user choose regions to adjust. On load, InitPara configures
 * a DotNetBalanceClass with the region layer as the base and the parcel layer as the one
 * comparison layer. InitializeGrid then builds the grid's table, and BalanceRegion_DLTB fills
 * m_dicRegion_info with one row per region code. The selection buttons only toggle the table's 选择
 * column. simBtCal_Click looks up the ticked rows' codes in m_dicRegion_info and passes those
 * entries, with the chosen balance type (0 or 1), to WriteToSFCls_Dltb.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;



using Bridador.BaseOper;
using Bridador.Analysis;

namespace Bridador.Survey
{
    /// <summary>
    /// 行政区控制面积平差工具界面
    /// </summary>
    public class FormBalanceArea_DLTB : HelpBaseForm
    {
        private GroupControl grContrPicAndChar;
        private ComboBoxEdit comBoxChoose;
        private DevExpress.XtraEditors.SimpleButton simBtCal;
        private DevExpress.XtraEditors.SimpleButton simBtExit;
        private DevExpress.XtraGrid.GridControl gridConEdit;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox2;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox3;
        private GroupBox groupBox1;
        private DevExpress.XtraEditors.LabelControl txtSM;
        private DevExpress.XtraEditors.SimpleButton btnCheckAll;
        private DevExpress.XtraEditors.SimpleButton btnInverse;
        private DevExpress.XtraEditors.SimpleButton btnClean;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_balanceType;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        /// <summary>
        /// 平差工具
        /// </summary>
        DotNetBalanceClass balance = null;
        /// <summary>
        /// Table bound to the grid, one row per region, with its columns in the order
        /// InitializeGrid adds them; it stays null until the form's Load handler runs.
        /// </summary>
        System.Data.DataTable m_dt = null;

        /// <summary>
        /// 记录平差区域信息
        /// </summary>
        Dictionary<string, DotNetBalanceClass.SingleRegionInfo> m_dicRegion_info = new Dictionary<string, DotNetBalanceClass.SingleRegionInfo>();

        /// <summary>
        /// 设计器组件容器
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造方法
        /// </summary>
        public FormBalanceArea_DLTB()
        {
            InitializeComponent();
            // Setting the maximum and minimum size to the designed size fixes the form at that
            // size, so the user cannot resize it.
            this.MaximumSize = this.MinimumSize = this.Size;
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simBtExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 计算差值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCalDiff_Click(object sender, EventArgs e)
        {
            // A non-empty table means the differences were already computed once, so the user is
            // asked before the work is redone; m_dt must already exist, which the Load handler
            // ensures.
            if (m_dt.Rows.Count != 0)
            {
                if (XtraMessageBox.Show("差值已计算，是否重新计算？", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return;
                }
            }
            DebugTool.yDebugStrTime("开始计算差值");
            // The out parameter replaces m_dicRegion_info with a new dictionary, so rows shown
            // afterwards must come from this result.
            balance.BalanceRegion_DLTB(out m_dicRegion_info);
            DebugTool.yDebugStrTime("结束计算差值");
            string strRegionCode = "";
            string strRegionName = "";
            Int64 iNum = 0;//图斑个数
            double dArea = 0;
            // Rows are cleared before refilling so a recomputation does not list each region
            // twice.
            m_dt.Rows.Clear();
            foreach (KeyValuePair<string, DotNetBalanceClass.SingleRegionInfo> item in m_dicRegion_info)
            {
                dArea = 0;
                strRegionCode = item.Key;
                strRegionName = item.Value.strXZQMC;
                dArea = item.Value.dSumKZMJ;
                // The parcel count is the number of entries in the region's dic_OID_Area map.
                iNum = item.Value.dic_OID_Area.Count;
                DataRow dr = m_dt.NewRow();
                dr["选择"] = true;
                dr["行政区代码"] = strRegionCode;
                dr["行政区名称"] = strRegionName;
                dr["图斑总数"] = iNum;
                dr["控制面积之和"] = dArea;
                dr["图斑面积之和"] = item.Value.dSumTBMJ;
                // The difference is rounded half up to two decimals, for example 3.14159 becomes
                // 3.14.
                dr["差值"] = KeepPoint(item.Value.dAreaDiff, 2);
                m_dt.Rows.Add(dr);
            }
        }
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormBalanceArea_DLTB_Load(object sender, EventArgs e)
        {
            //初始化参数
            InitPara();
            // Order matters: InitPara must create balance before BalanceRegion_DLTB is called, and
            // InitializeGrid must create m_dt before its rows are cleared and added.
            InitializeGrid();
            //根据平差工具，计算平差的初始参数
            DebugTool.yDebugStrTime("开始计算差值");
            balance.BalanceRegion_DLTB(out m_dicRegion_info);
            DebugTool.yDebugStrTime("结束计算差值");
            string strRegionCode = "";
            string strRegionName = "";
            Int64 iNum = 0;//图斑个数
            double dArea = 0;
            m_dt.Rows.Clear();
            foreach (KeyValuePair<string, DotNetBalanceClass.SingleRegionInfo> item in m_dicRegion_info)
            {
                dArea = 0;
                strRegionCode = item.Key;
                strRegionName = item.Value.strXZQMC;
                dArea = item.Value.dSumKZMJ;
                iNum = item.Value.dic_OID_Area.Count;
                DataRow dr = m_dt.NewRow();
                // Every region starts ticked, so pressing the balance button at once includes all
                // of them.
                dr["选择"] = true;
                dr["行政区代码"] = strRegionCode;
                dr["行政区名称"] = strRegionName;
                dr["图斑总数"] = iNum;
                dr["控制面积之和"] = dArea;
                dr["图斑面积之和"] = item.Value.dSumTBMJ;
                dr["差值"] = KeepPoint(item.Value.dAreaDiff, 2);
                m_dt.Rows.Add(dr);
            }
        }
        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitPara()
        {
            // A new balance object is made on each load with settings fixed in code: the base
            // layer groups by 行政区代码 and sums 调查面积, and the single comparison layer groups parcels
            // by 座落单位代码 and sums 图斑面积, both with two decimals and tolerance 0.01.
            balance = new DotNetBalanceClass();
            balance.bOrderByArea = false;
            balance.BaseLayerAreafield = "调查面积";
            balance.BaseLayerBlcValue = 0.01;
            balance.BaseLayerDigit = 2;
            balance.BaseLayerName = "行政区";
            balance.BaseLayerRegionField = "行政区代码";
            balance.BaseLayerRegionName = "行政区名称";
            balance.BaseLayerUnit = "P";
            List<DotNetBalanceClass.CompLyaerConfig> Complist = new List<DotNetBalanceClass.CompLyaerConfig>();
            DotNetBalanceClass.CompLyaerConfig config = new DotNetBalanceClass.CompLyaerConfig();
            config.IsBalance = true;
            config.AreaField = "图斑面积"; //以某种面积为准（亩、公顷）
            config.BlncDigit = 2;//保留几位小数
            config.BlncUnit = "P";//亩/公顷
            config.BlncValue = 0.01;//判断字段值和公式算出来的面积差异值
            config.LayerName = "地类图斑";//图层名称
            //图斑所属行政区字段"座落单位代码"
            config.RegionField = "座落单位代码";
            Complist.Add(config);
            balance.DicCompLayer = Complist;
        }
        /// <summary>
        /// 初始化网格视图
        /// </summary>
        private void InitializeGrid()
        {
            // Only 选择 is typed bool; the other columns use the default string type, so the counts
            // and areas written into them are stored as text.
            m_dt = new DataTable();
            m_dt.Columns.Add("选择", typeof(bool));
            m_dt.Columns.Add("行政区代码");
            m_dt.Columns.Add("行政区名称");
            m_dt.Columns.Add("图斑总数");
            m_dt.Columns.Add("控制面积之和");
            m_dt.Columns.Add("图斑面积之和");
            m_dt.Columns.Add("差值");
            this.gridConEdit.DataSource = m_dt;
            // These indexes rely on the grid creating its columns in the order they were added to
            // m_dt, so only the 选择 check box can be edited.
            this.gridView1.Columns[0].OptionsColumn.AllowEdit = true;
            this.gridView1.Columns[1].OptionsColumn.AllowEdit = false;
            this.gridView1.Columns[2].OptionsColumn.AllowEdit = false;
            this.gridView1.Columns[3].OptionsColumn.AllowEdit = false;
            this.gridView1.Columns[4].OptionsColumn.AllowEdit = false;
            this.gridView1.Columns[5].OptionsColumn.AllowEdit = false;
            this.gridView1.Columns[6].OptionsColumn.AllowEdit = false;


            // Index 0 is the default; simBtCal_Click picks type 1 only when the text equals the
            // second item exactly, so renaming an item changes which type is sent.
            this.comboBoxEdit_balanceType.Properties.Items.Add("行政区调平地类图斑");
            this.comboBoxEdit_balanceType.Properties.Items.Add("地类图斑调平行政区");
            this.comboBoxEdit_balanceType.SelectedIndex = 0;
        }



        /// <summary>
        /// 保留几位小数
        /// </summary>
        /// <param name="dArea"></param>
        /// <param name="iPointLen"></param>
        /// <returns></returns>
        private static double KeepPoint(double dArea, int iPointLen)
        {
            // Rounds half up by scaling: for 12.345 and 2 places, 1234.5 plus 0.5 is floored to
            // 1235, then divided back to 12.35; a negative value at a half rounds upward, so
            // -12.345 gives -12.34.
            dArea *= Math.Pow(10, iPointLen);
            dArea += 0.5;
            dArea = Math.Floor(dArea);
            dArea /= Math.Pow(10, iPointLen);
            return dArea;
        }

        /// <summary>
        /// 平差
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simBtCal_Click(object sender, EventArgs e)
        {
            //1.首先对m_dt进行判空
            if (m_dt == null || m_dt.Rows.Count == 0)
            {
                // An empty or missing table means no regions have been computed, so there is
                // nothing to select.
                XtraMessageBox.Show("请计算控制面积平差");
                return;
            }
            int iSelectNum = 0;
            Dictionary<string, DotNetBalanceClass.SingleRegionInfo> dicChoosedAreaInfo = new Dictionary<string, DotNetBalanceClass.SingleRegionInfo>();
            string strRegionCode = "";

            //2.循环收集选择项
            for (int i = 0; i < m_dt.Rows.Count; i++)
            {
                // The cast holds because every row's 选择 value is set to true or false by this
                // form.
                bool bCheckFlag = (bool)m_dt.Rows[i]["选择"];
                if (bCheckFlag)
                {
                    object objNum = null;
                    // The code read here is the key under which the row's region was stored in
                    // m_dicRegion_info, which is the source of every row in m_dt.
                    if ((objNum = m_dt.Rows[i]["行政区代码"]) != null)
                    {
                        strRegionCode = objNum.ToString();
                    }
                    // The guard means a code appearing twice is added only once, while iSelectNum
                    // still counts each ticked row.
                    if (!dicChoosedAreaInfo.ContainsKey(strRegionCode))
                    {
                        dicChoosedAreaInfo.Add(strRegionCode, m_dicRegion_info[strRegionCode]);
                    }
                    iSelectNum++;
                }
            }
            // No ticked row means there is nothing to adjust, so the user is told and nothing is
            // written.
            if (iSelectNum == 0)
            {
                XtraMessageBox.Show("请选择要进行平差的行政区");
                return;
            }
            if (XtraMessageBox.Show("确认开始平差？", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }
            //取调平类型
            int nBalanceType = 0;
            // Any text other than the second list item, including the default first item, leaves
            // the type at 0.
            bool bBalanceType = this.comboBoxEdit_balanceType.Text == "地类图斑调平行政区" ? true : false;
            if (bBalanceType) nBalanceType = 1;

            // Only the ticked regions' info is passed; unticked regions stay out of the write.
            balance.WriteToSFCls_Dltb(dicChoosedAreaInfo, nBalanceType);
            for (int i = 0; i < m_dt.Rows.Count; i++)
            {
                // After the write, every row's shown difference is set to 0, including unticked
                // rows, without asking the balance object to recompute.
                m_dt.Rows[i]["差值"] = 0;
            }
        }
        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            int iRow = m_dt.Rows.Count;
            if (m_dt == null || iRow == 0)
            {
                return;
            }
            // Ticks every row; the grid shows the change through its binding to m_dt.
            for (int i = 0; i < iRow; i++)
            {
                m_dt.Rows[i]["选择"] = true;
            }
        }
        /// <summary>
        /// 反选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnInverse_Click(object sender, EventArgs e)
        {
            int iRow = m_dt.Rows.Count;
            if (m_dt == null || iRow == 0)
            {
                return;
            }
            // Flips each row's tick, so ticked rows become unticked and the rest become ticked.
            for (int i = 0; i < iRow; i++)
            {
                bool bCheckFlag = (bool)m_dt.Rows[i]["选择"];
                m_dt.Rows[i]["选择"] = !bCheckFlag;
            }
        }
        /// <summary>
        /// 清空
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClean_Click(object sender, EventArgs e)
        {
            int iRow = m_dt.Rows.Count;
            if (m_dt == null || iRow == 0)
            {
                return;
            }
            // Unticks every row, so a following balance attempt reports that no region is
            // selected.
            for (int i = 0; i < iRow; i++)
            {
                m_dt.Rows[i]["选择"] = false;
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on explicit disposal, and the base form then releases
            // its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化界面控件
        /// </summary>
        private void InitializeComponent()
        {
            this.grContrPicAndChar = new DevExpress.XtraEditors.GroupControl();
            this.gridConEdit = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemComboBox2 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemComboBox3 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.comBoxChoose = new DevExpress.XtraEditors.ComboBoxEdit();
            this.simBtExit = new DevExpress.XtraEditors.SimpleButton();
            this.simBtCal = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtSM = new DevExpress.XtraEditors.LabelControl();
            this.btnCheckAll = new DevExpress.XtraEditors.SimpleButton();
            this.btnInverse = new DevExpress.XtraEditors.SimpleButton();
            this.btnClean = new DevExpress.XtraEditors.SimpleButton();
            this.comboBoxEdit_balanceType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.grContrPicAndChar)).BeginInit();
            this.grContrPicAndChar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridConEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comBoxChoose.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_balanceType.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // grContrPicAndChar
            // 
            this.grContrPicAndChar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grContrPicAndChar.Controls.Add(this.gridConEdit);
            this.grContrPicAndChar.Location = new System.Drawing.Point(4, 46);
            this.grContrPicAndChar.Name = "grContrPicAndChar";
            this.grContrPicAndChar.Size = new System.Drawing.Size(696, 327);
            this.grContrPicAndChar.TabIndex = 0;
            this.grContrPicAndChar.Text = "平差图层与字段设置";
            // 
            // gridConEdit
            // 
            this.gridConEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridConEdit.Location = new System.Drawing.Point(2, 23);
            this.gridConEdit.MainView = this.gridView1;
            this.gridConEdit.Name = "gridConEdit";
            this.gridConEdit.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox1,
            this.repositoryItemComboBox2,
            this.repositoryItemTextEdit1,
            this.repositoryItemComboBox3});
            this.gridConEdit.Size = new System.Drawing.Size(692, 302);
            this.gridConEdit.TabIndex = 0;
            this.gridConEdit.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridConEdit;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsMenu.EnableColumnMenu = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            // 
            // repositoryItemComboBox1
            // 
            this.repositoryItemComboBox1.AutoHeight = false;
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            this.repositoryItemComboBox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // repositoryItemComboBox2
            // 
            this.repositoryItemComboBox2.AutoHeight = false;
            this.repositoryItemComboBox2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox2.Name = "repositoryItemComboBox2";
            this.repositoryItemComboBox2.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.AutoHeight = false;
            this.repositoryItemTextEdit1.EditFormat.FormatString = "^[0-6]$";
            this.repositoryItemTextEdit1.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // repositoryItemComboBox3
            // 
            this.repositoryItemComboBox3.AutoHeight = false;
            this.repositoryItemComboBox3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox3.Name = "repositoryItemComboBox3";
            this.repositoryItemComboBox3.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // comBoxChoose
            // 
            this.comBoxChoose.Location = new System.Drawing.Point(0, 0);
            this.comBoxChoose.Name = "comBoxChoose";
            this.comBoxChoose.Size = new System.Drawing.Size(100, 21);
            this.comBoxChoose.TabIndex = 0;
            // 
            // simBtExit
            // 
            this.simBtExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simBtExit.Location = new System.Drawing.Point(625, 383);
            this.simBtExit.Name = "simBtExit";
            this.simBtExit.Size = new System.Drawing.Size(75, 27);
            this.simBtExit.TabIndex = 3;
            this.simBtExit.Text = "退出";
            this.simBtExit.Click += new System.EventHandler(this.simBtExit_Click);
            // 
            // simBtCal
            // 
            this.simBtCal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simBtCal.Location = new System.Drawing.Point(544, 383);
            this.simBtCal.Name = "simBtCal";
            this.simBtCal.Size = new System.Drawing.Size(75, 27);
            this.simBtCal.TabIndex = 2;
            this.simBtCal.Text = "平差";
            this.simBtCal.Click += new System.EventHandler(this.simBtCal_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtSM);
            this.groupBox1.Location = new System.Drawing.Point(4, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(696, 40);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "功能说明：";
            // 
            // txtSM
            // 
            this.txtSM.Appearance.ForeColor = System.Drawing.Color.Blue;
            this.txtSM.Location = new System.Drawing.Point(6, 18);
            this.txtSM.Name = "txtSM";
            this.txtSM.Size = new System.Drawing.Size(684, 14);
            this.txtSM.TabIndex = 2;
            this.txtSM.Text = "根据各个地区的行政区代码分组，将地类图斑的【图斑面积】进行平差，使各个行政区的【图斑面积】之和与【控制面积】相等。";
            // 
            // btnCheckAll
            // 
            this.btnCheckAll.Location = new System.Drawing.Point(230, 383);
            this.btnCheckAll.Name = "btnCheckAll";
            this.btnCheckAll.Size = new System.Drawing.Size(65, 27);
            this.btnCheckAll.TabIndex = 33;
            this.btnCheckAll.Text = "全选";
            this.btnCheckAll.ToolTip = "全选";
            this.btnCheckAll.Click += new System.EventHandler(this.btnCheckAll_Click);
            // 
            // btnInverse
            // 
            this.btnInverse.Location = new System.Drawing.Point(301, 383);
            this.btnInverse.Name = "btnInverse";
            this.btnInverse.Size = new System.Drawing.Size(65, 27);
            this.btnInverse.TabIndex = 37;
            this.btnInverse.Text = "反选";
            this.btnInverse.ToolTip = "反选";
            this.btnInverse.Click += new System.EventHandler(this.btnInverse_Click);
            // 
            // btnClean
            // 
            this.btnClean.Location = new System.Drawing.Point(372, 383);
            this.btnClean.Name = "btnClean";
            this.btnClean.Size = new System.Drawing.Size(65, 27);
            this.btnClean.TabIndex = 38;
            this.btnClean.Text = "清除";
            this.btnClean.ToolTip = "清除";
            this.btnClean.Click += new System.EventHandler(this.btnClean_Click);
            // 
            // comboBoxEdit_balanceType
            // 
            this.comboBoxEdit_balanceType.Location = new System.Drawing.Point(78, 387);
            this.comboBoxEdit_balanceType.Name = "comboBoxEdit_balanceType";
            this.comboBoxEdit_balanceType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit_balanceType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.comboBoxEdit_balanceType.Size = new System.Drawing.Size(146, 21);
            this.comboBoxEdit_balanceType.TabIndex = 42;
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.Blue;
            this.labelControl1.Location = new System.Drawing.Point(4, 392);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(72, 14);
            this.labelControl1.TabIndex = 43;
            this.labelControl1.Text = "调 平 类 型：";
            // 
            // FormBalanceArea_DLTB
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(704, 418);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.comboBoxEdit_balanceType);
            this.Controls.Add(this.btnClean);
            this.Controls.Add(this.btnInverse);
            this.Controls.Add(this.btnCheckAll);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.grContrPicAndChar);
            this.Controls.Add(this.simBtExit);
            this.Controls.Add(this.simBtCal);
            this.MinimizeBox = false;
            this.Name = "FormBalanceArea_DLTB";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "控制面积平差";
            this.Load += new System.EventHandler(this.FormBalanceArea_DLTB_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grContrPicAndChar)).EndInit();
            this.grContrPicAndChar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridConEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comBoxChoose.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_balanceType.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
