namespace Bridador.SurveyAlter
{
    partial class FormGeoUnitFilter
    {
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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.gridctrlUnit = new DevExpress.XtraGrid.GridControl();
            this.gridViewUnit = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnSelAll = new DevExpress.XtraEditors.SimpleButton();
            this.btnRevSel = new DevExpress.XtraEditors.SimpleButton();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            ((System.ComponentModel.ISupportInitialize)(this.gridctrlUnit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewUnit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridctrlUnit
            // 
            this.gridctrlUnit.Dock = System.Windows.Forms.DockStyle.Top;
            this.gridctrlUnit.Location = new System.Drawing.Point(2, 23);
            this.gridctrlUnit.MainView = this.gridViewUnit;
            this.gridctrlUnit.Name = "gridctrlUnit";
            this.gridctrlUnit.Size = new System.Drawing.Size(940, 296);
            this.gridctrlUnit.TabIndex = 0;
            this.gridctrlUnit.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewUnit});
            // 
            // gridViewUnit
            // 
            this.gridViewUnit.GridControl = this.gridctrlUnit;
            this.gridViewUnit.Name = "gridViewUnit";
            this.gridViewUnit.OptionsView.ColumnAutoWidth = false;
            this.gridViewUnit.OptionsView.ShowGroupPanel = false;
            this.gridViewUnit.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridViewUnit_FocusedRowChanged);
            // 
            // btnSelAll
            // 
            this.btnSelAll.Location = new System.Drawing.Point(191, 331);
            this.btnSelAll.Name = "btnSelAll";
            this.btnSelAll.Size = new System.Drawing.Size(87, 27);
            this.btnSelAll.TabIndex = 1;
            this.btnSelAll.Text = "全选";
            this.btnSelAll.Click += new System.EventHandler(this.btnSelAll_Click);
            // 
            // btnRevSel
            // 
            this.btnRevSel.Location = new System.Drawing.Point(336, 330);
            this.btnRevSel.Name = "btnRevSel";
            this.btnRevSel.Size = new System.Drawing.Size(87, 27);
            this.btnRevSel.TabIndex = 2;
            this.btnRevSel.Text = "反选";
            this.btnRevSel.Click += new System.EventHandler(this.btnRevSel_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(485, 330);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(87, 27);
            this.btnClear.TabIndex = 3;
            this.btnClear.Text = "清除";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(646, 330);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(87, 27);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "合并";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.gridctrlUnit);
            this.groupControl1.Controls.Add(this.btnOK);
            this.groupControl1.Controls.Add(this.btnSelAll);
            this.groupControl1.Controls.Add(this.btnClear);
            this.groupControl1.Controls.Add(this.btnRevSel);
            this.groupControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupControl1.Location = new System.Drawing.Point(0, 0);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(944, 363);
            this.groupControl1.TabIndex = 5;
            this.groupControl1.Text = "请选择需要参与合并的图元，勾选表示参与，不勾选表示不参与";
            // 
            // FormGeoUnitFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(944, 363);
            this.Controls.Add(this.groupControl1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormGeoUnitFilter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择需要合并的图元";
            ((System.ComponentModel.ISupportInitialize)(this.gridctrlUnit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewUnit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraGrid.GridControl gridctrlUnit;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewUnit;
        private DevExpress.XtraEditors.SimpleButton btnSelAll;
        private DevExpress.XtraEditors.SimpleButton btnRevSel;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        public LyrParm m_lyrParm = null;
    }
}
