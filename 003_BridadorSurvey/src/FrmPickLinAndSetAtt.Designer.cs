namespace Bridador.Survey
{
    partial class FrmPickLinAndSetAtt
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.Btn_FanXuan = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_SelAll = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_OK = new DevExpress.XtraEditors.SimpleButton();
            this.gridControl_LyrList = new DevExpress.XtraGrid.GridControl();
            this.gridView_LyrList = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl_LyrList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView_LyrList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // Btn_FanXuan
            // 
            this.Btn_FanXuan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Btn_FanXuan.Location = new System.Drawing.Point(85, 418);
            this.Btn_FanXuan.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Btn_FanXuan.Name = "Btn_FanXuan";
            this.Btn_FanXuan.Size = new System.Drawing.Size(55, 30);
            this.Btn_FanXuan.TabIndex = 29;
            this.Btn_FanXuan.Text = "反选";
            this.Btn_FanXuan.Click += new System.EventHandler(this.Btn_FanXuan_Click);
            // 
            // Btn_SelAll
            // 
            this.Btn_SelAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Btn_SelAll.Location = new System.Drawing.Point(14, 418);
            this.Btn_SelAll.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Btn_SelAll.Name = "Btn_SelAll";
            this.Btn_SelAll.Size = new System.Drawing.Size(55, 30);
            this.Btn_SelAll.TabIndex = 28;
            this.Btn_SelAll.Text = "全选";
            this.Btn_SelAll.Click += new System.EventHandler(this.Btn_SelAll_Click);
            // 
            // Btn_Cancel
            // 
            this.Btn_Cancel.Location = new System.Drawing.Point(507, 418);
            this.Btn_Cancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Btn_Cancel.Name = "Btn_Cancel";
            this.Btn_Cancel.Size = new System.Drawing.Size(86, 30);
            this.Btn_Cancel.TabIndex = 27;
            this.Btn_Cancel.Text = "取消";
            this.Btn_Cancel.Click += new System.EventHandler(this.Btn_Cancel_Click);
            // 
            // Btn_OK
            // 
            this.Btn_OK.Location = new System.Drawing.Point(407, 418);
            this.Btn_OK.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Btn_OK.Name = "Btn_OK";
            this.Btn_OK.Size = new System.Drawing.Size(86, 30);
            this.Btn_OK.TabIndex = 26;
            this.Btn_OK.Text = "提取赋值";
            this.Btn_OK.Click += new System.EventHandler(this.Btn_OK_Click);
            // 
            // gridControl_LyrList
            // 
            this.gridControl_LyrList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl_LyrList.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gridControl_LyrList.Location = new System.Drawing.Point(3, 23);
            this.gridControl_LyrList.MainView = this.gridView_LyrList;
            this.gridControl_LyrList.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gridControl_LyrList.Name = "gridControl_LyrList";
            this.gridControl_LyrList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.gridControl_LyrList.Size = new System.Drawing.Size(584, 300);
            this.gridControl_LyrList.TabIndex = 25;
            this.gridControl_LyrList.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView_LyrList});
            // 
            // gridView_LyrList
            // 
            this.gridView_LyrList.GridControl = this.gridControl_LyrList;
            this.gridView_LyrList.Name = "gridView_LyrList";
            this.gridView_LyrList.OptionsView.ShowGroupPanel = false;
            this.gridView_LyrList.OptionsView.ShowIndicator = false;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelControl2);
            this.groupBox1.Location = new System.Drawing.Point(9, 9);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Size = new System.Drawing.Size(590, 66);
            this.groupBox1.TabIndex = 30;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "功能简介";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(25, 27);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(600, 18);
            this.labelControl2.TabIndex = 7;
            this.labelControl2.Text = "根据相关图层，可以提取界线，包括地类界线、行政区界线、地籍区界线、地籍子区界线。";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.gridControl_LyrList);
            this.groupBox2.Location = new System.Drawing.Point(9, 76);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Size = new System.Drawing.Size(590, 327);
            this.groupBox2.TabIndex = 31;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "图层列表";
            // 
            // FrmPickLinAndSetAtt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(611, 462);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.Btn_FanXuan);
            this.Controls.Add(this.Btn_SelAll);
            this.Controls.Add(this.Btn_Cancel);
            this.Controls.Add(this.Btn_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "FrmPickLinAndSetAtt";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "各类界线提取与属性赋值";
            this.Load += new System.EventHandler(this.FrmPickLinAndSetAtt_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl_LyrList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView_LyrList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton Btn_FanXuan;
        private DevExpress.XtraEditors.SimpleButton Btn_SelAll;
        private DevExpress.XtraEditors.SimpleButton Btn_Cancel;
        private DevExpress.XtraEditors.SimpleButton Btn_OK;
        private DevExpress.XtraGrid.GridControl gridControl_LyrList;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView_LyrList;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private System.Windows.Forms.GroupBox groupBox2;
    }
}
