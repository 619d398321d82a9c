namespace Bridador.Survey
{
    public partial class FormRegUnion
    {
        private DevExpress.XtraEditors.CheckEdit checkEditAdd2Map;
        private DevExpress.XtraEditors.CheckEdit checkEditWriteLog;
        private DevExpress.XtraEditors.TextEdit txtSaveSaPath;
        private DevExpress.XtraEditors.SimpleButton btnSaveAs;
        private DevExpress.XtraEditors.SimpleButton btnUnion;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.SimpleButton btnFilter;
        private DevExpress.XtraEditors.TextEdit txtUnionDes;
        private DevExpress.XtraEditors.SimpleButton btnUnionDesFilter;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.SimpleButton btnSelectLayer;
        private DevExpress.XtraEditors.TextEdit txtFilter;
        private DevExpress.XtraEditors.MemoEdit memDL;
        private DevExpress.XtraEditors.SimpleButton btnDLPriority;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.TextEdit txtLyrName;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        private DevExpress.XtraEditors.SimpleButton btnUnChoose;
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.checkEditAdd2Map = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditWriteLog = new DevExpress.XtraEditors.CheckEdit();
            this.txtSaveSaPath = new DevExpress.XtraEditors.TextEdit();
            this.btnSaveAs = new DevExpress.XtraEditors.SimpleButton();
            this.btnUnion = new DevExpress.XtraEditors.SimpleButton();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnFilter = new DevExpress.XtraEditors.SimpleButton();
            this.txtUnionDes = new DevExpress.XtraEditors.TextEdit();
            this.btnUnionDesFilter = new DevExpress.XtraEditors.SimpleButton();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.btnSelectLayer = new DevExpress.XtraEditors.SimpleButton();
            this.txtFilter = new DevExpress.XtraEditors.TextEdit();
            this.memDL = new DevExpress.XtraEditors.MemoEdit();
            this.btnDLPriority = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.txtLyrName = new DevExpress.XtraEditors.TextEdit();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            this.btnUnChoose = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAdd2Map.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditWriteLog.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSaveSaPath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUnionDes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtFilter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memDL.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLyrName.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // checkEditAdd2Map
            // 
            this.checkEditAdd2Map.EditValue = true;
            this.checkEditAdd2Map.Location = new System.Drawing.Point(5, 301);
            this.checkEditAdd2Map.Name = "checkEditAdd2Map";
            this.checkEditAdd2Map.Properties.Caption = "添加合并结果到当前地图";
            this.checkEditAdd2Map.Size = new System.Drawing.Size(165, 19);
            this.checkEditAdd2Map.TabIndex = 34;
            // 
            // checkEditWriteLog
            // 
            this.checkEditWriteLog.Location = new System.Drawing.Point(176, 301);
            this.checkEditWriteLog.Name = "checkEditWriteLog";
            this.checkEditWriteLog.Properties.Caption = "输出日志";
            this.checkEditWriteLog.Size = new System.Drawing.Size(75, 19);
            this.checkEditWriteLog.TabIndex = 33;
            // 
            // txtSaveSaPath
            // 
            this.txtSaveSaPath.Location = new System.Drawing.Point(102, 264);
            this.txtSaveSaPath.Name = "txtSaveSaPath";
            this.txtSaveSaPath.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.txtSaveSaPath.Properties.ReadOnly = true;
            this.txtSaveSaPath.Size = new System.Drawing.Size(291, 21);
            this.txtSaveSaPath.TabIndex = 31;
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.btnSaveAs.Location = new System.Drawing.Point(7, 263);
            this.btnSaveAs.Name = "btnSaveAs";
            this.btnSaveAs.Size = new System.Drawing.Size(88, 23);
            this.btnSaveAs.TabIndex = 30;
            this.btnSaveAs.Text = "结果另存...";
            this.btnSaveAs.Click += new System.EventHandler(this.btnSaveAs_Click);
            // 
            // btnUnion
            // 
            this.btnUnion.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.btnUnion.Location = new System.Drawing.Point(565, 297);
            this.btnUnion.Name = "btnUnion";
            this.btnUnion.Size = new System.Drawing.Size(75, 23);
            this.btnUnion.TabIndex = 28;
            this.btnUnion.Text = "合并";
            this.btnUnion.Click += new System.EventHandler(this.btnUnion_Click);
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(2, 23);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(233, 256);
            this.gridControl1.TabIndex = 26;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.gridView1.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridView1.Appearance.Row.Options.UseTextOptions = true;
            this.gridView1.Appearance.Row.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsCustomization.AllowColumnMoving = false;
            this.gridView1.OptionsCustomization.AllowSort = false;
            this.gridView1.OptionsMenu.EnableColumnMenu = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            // 
            // btnFilter
            // 
            this.btnFilter.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.btnFilter.Location = new System.Drawing.Point(7, 48);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(88, 23);
            this.btnFilter.TabIndex = 24;
            this.btnFilter.Text = "碎区条件...";
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // txtUnionDes
            // 
            this.txtUnionDes.EditValue = "";
            this.txtUnionDes.Location = new System.Drawing.Point(102, 89);
            this.txtUnionDes.Name = "txtUnionDes";
            this.txtUnionDes.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.txtUnionDes.Properties.ReadOnly = true;
            this.txtUnionDes.Size = new System.Drawing.Size(291, 21);
            this.txtUnionDes.TabIndex = 36;
            // 
            // btnUnionDesFilter
            // 
            this.btnUnionDesFilter.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.btnUnionDesFilter.Location = new System.Drawing.Point(7, 88);
            this.btnUnionDesFilter.Name = "btnUnionDesFilter";
            this.btnUnionDesFilter.Size = new System.Drawing.Size(88, 23);
            this.btnUnionDesFilter.TabIndex = 35;
            this.btnUnionDesFilter.Text = "合并目标条件";
            this.btnUnionDesFilter.ToolTip = "如果全部参与则无需设置";
            this.btnUnionDesFilter.Click += new System.EventHandler(this.btnUnionDesFilter_Click);
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.gridControl1);
            this.groupControl1.Location = new System.Drawing.Point(403, 7);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(237, 281);
            this.groupControl1.TabIndex = 40;
            this.groupControl1.Text = "相等字段设置";
            // 
            // btnSelectLayer
            // 
            this.btnSelectLayer.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.btnSelectLayer.Location = new System.Drawing.Point(7, 7);
            this.btnSelectLayer.Name = "btnSelectLayer";
            this.btnSelectLayer.Size = new System.Drawing.Size(88, 23);
            this.btnSelectLayer.TabIndex = 42;
            this.btnSelectLayer.Text = "选择地类图斑层";
            this.btnSelectLayer.Click += new System.EventHandler(this.btnSelectLayer_Click);
            // 
            // txtFilter
            // 
            this.txtFilter.Location = new System.Drawing.Point(102, 49);
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.txtFilter.Properties.ReadOnly = true;
            this.txtFilter.Size = new System.Drawing.Size(291, 21);
            this.txtFilter.TabIndex = 44;
            // 
            // memDL
            // 
            this.memDL.Location = new System.Drawing.Point(7, 148);
            this.memDL.Name = "memDL";
            this.memDL.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.memDL.Properties.ReadOnly = true;
            this.memDL.Size = new System.Drawing.Size(386, 105);
            this.memDL.TabIndex = 46;
            // 
            // btnDLPriority
            // 
            this.btnDLPriority.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.btnDLPriority.Location = new System.Drawing.Point(7, 126);
            this.btnDLPriority.Name = "btnDLPriority";
            this.btnDLPriority.Size = new System.Drawing.Size(88, 23);
            this.btnDLPriority.TabIndex = 47;
            this.btnDLPriority.Text = "目标地类优先级";
            this.btnDLPriority.Click += new System.EventHandler(this.btnDLPriority_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(271, 303);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(120, 14);
            this.labelControl1.TabIndex = 48;
            this.labelControl1.Text = "说明：不维护属性字段";
            // 
            // txtLyrName
            // 
            this.txtLyrName.EditValue = "";
            this.txtLyrName.Location = new System.Drawing.Point(102, 9);
            this.txtLyrName.Name = "txtLyrName";
            this.txtLyrName.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.txtLyrName.Properties.ReadOnly = true;
            this.txtLyrName.Size = new System.Drawing.Size(292, 21);
            this.txtLyrName.TabIndex = 49;
            // 
            // btnClear
            // 
            this.btnClear.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.btnClear.Location = new System.Drawing.Point(403, 297);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 50;
            this.btnClear.Text = "清除";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnUnChoose
            // 
            this.btnUnChoose.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.btnUnChoose.Location = new System.Drawing.Point(484, 297);
            this.btnUnChoose.Name = "btnUnChoose";
            this.btnUnChoose.Size = new System.Drawing.Size(75, 23);
            this.btnUnChoose.TabIndex = 51;
            this.btnUnChoose.Text = "反选";
            this.btnUnChoose.Click += new System.EventHandler(this.btnUnChoose_Click);
            // 
            // FormRegUnion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(645, 325);
            this.Controls.Add(this.btnUnChoose);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.txtLyrName);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.btnDLPriority);
            this.Controls.Add(this.memDL);
            this.Controls.Add(this.txtFilter);
            this.Controls.Add(this.btnSelectLayer);
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.txtUnionDes);
            this.Controls.Add(this.btnUnionDesFilter);
            this.Controls.Add(this.checkEditAdd2Map);
            this.Controls.Add(this.checkEditWriteLog);
            this.Controls.Add(this.txtSaveSaPath);
            this.Controls.Add(this.btnSaveAs);
            this.Controls.Add(this.btnUnion);
            this.Controls.Add(this.btnFilter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormRegUnion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "碎图斑合并";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormRegUnion_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAdd2Map.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditWriteLog.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSaveSaPath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUnionDes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtFilter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memDL.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLyrName.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
