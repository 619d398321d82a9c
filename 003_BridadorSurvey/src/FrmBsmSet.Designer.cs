namespace Bridador.Survey
{
    partial class FrmBsmSet
    {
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gridCtrl_BSM = new DevExpress.XtraGrid.GridControl();
            this.gridView_BSM = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.Btn_SetAll = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_SetParts = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_Exit = new DevExpress.XtraEditors.SimpleButton();
            this.btnSelALL = new DevExpress.XtraEditors.SimpleButton();
            this.btnDisSel = new DevExpress.XtraEditors.SimpleButton();
            this.btnClearALL = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrl_BSM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView_BSM)).BeginInit();
            this.SuspendLayout();
            // 
            // gridCtrl_BSM
            // 
            this.gridCtrl_BSM.Location = new System.Drawing.Point(-3, 0);
            this.gridCtrl_BSM.MainView = this.gridView_BSM;
            this.gridCtrl_BSM.Name = "gridCtrl_BSM";
            this.gridCtrl_BSM.Size = new System.Drawing.Size(490, 369);
            this.gridCtrl_BSM.TabIndex = 0;
            this.gridCtrl_BSM.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView_BSM});
            // 
            // gridView_BSM
            // 
            this.gridView_BSM.GridControl = this.gridCtrl_BSM;
            this.gridView_BSM.Name = "gridView_BSM";
            this.gridView_BSM.OptionsView.ShowGroupPanel = false;
            this.gridView_BSM.OptionsView.ShowIndicator = false;
            // 
            // Btn_SetAll
            // 
            this.Btn_SetAll.Location = new System.Drawing.Point(259, 380);
            this.Btn_SetAll.Name = "Btn_SetAll";
            this.Btn_SetAll.Size = new System.Drawing.Size(70, 23);
            this.Btn_SetAll.TabIndex = 1;
            this.Btn_SetAll.Text = "统赋标识码";
            this.Btn_SetAll.Click += new System.EventHandler(this.Btn_SetAll_Click);
            // 
            // Btn_SetParts
            // 
            this.Btn_SetParts.Location = new System.Drawing.Point(335, 380);
            this.Btn_SetParts.Name = "Btn_SetParts";
            this.Btn_SetParts.Size = new System.Drawing.Size(70, 23);
            this.Btn_SetParts.TabIndex = 1;
            this.Btn_SetParts.Text = "补赋标识码";
            this.Btn_SetParts.Click += new System.EventHandler(this.Btn_SetParts_Click);
            // 
            // Btn_Exit
            // 
            this.Btn_Exit.Location = new System.Drawing.Point(411, 380);
            this.Btn_Exit.Name = "Btn_Exit";
            this.Btn_Exit.Size = new System.Drawing.Size(65, 23);
            this.Btn_Exit.TabIndex = 1;
            this.Btn_Exit.Text = "退出";
            this.Btn_Exit.Click += new System.EventHandler(this.Btn_Exit_Click);
            // 
            // btnSelALL
            // 
            this.btnSelALL.Location = new System.Drawing.Point(12, 380);
            this.btnSelALL.Name = "btnSelALL";
            this.btnSelALL.Size = new System.Drawing.Size(65, 23);
            this.btnSelALL.TabIndex = 5;
            this.btnSelALL.Text = "全选";
            this.btnSelALL.Click += new System.EventHandler(this.btnSelALL_Click);
            // 
            // btnDisSel
            // 
            this.btnDisSel.Location = new System.Drawing.Point(83, 380);
            this.btnDisSel.Name = "btnDisSel";
            this.btnDisSel.Size = new System.Drawing.Size(65, 23);
            this.btnDisSel.TabIndex = 6;
            this.btnDisSel.Text = "反选";
            this.btnDisSel.Click += new System.EventHandler(this.btnDisSel_Click);
            // 
            // btnClearALL
            // 
            this.btnClearALL.Location = new System.Drawing.Point(154, 380);
            this.btnClearALL.Name = "btnClearALL";
            this.btnClearALL.Size = new System.Drawing.Size(65, 23);
            this.btnClearALL.TabIndex = 7;
            this.btnClearALL.Text = "清空";
            this.btnClearALL.Click += new System.EventHandler(this.btnClearALL_Click);
            // 
            // FrmBsmSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(488, 410);
            this.Controls.Add(this.btnClearALL);
            this.Controls.Add(this.btnDisSel);
            this.Controls.Add(this.btnSelALL);
            this.Controls.Add(this.Btn_Exit);
            this.Controls.Add(this.Btn_SetParts);
            this.Controls.Add(this.Btn_SetAll);
            this.Controls.Add(this.gridCtrl_BSM);
            this.MinimizeBox = false;
            this.Name = "FrmBsmSet";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "标识码赋值";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmBsmSet_FormClosing);
            this.Load += new System.EventHandler(this.FrmBsmSet_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrl_BSM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView_BSM)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraGrid.GridControl gridCtrl_BSM;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView_BSM;
        private DevExpress.XtraEditors.SimpleButton Btn_SetAll;
        private DevExpress.XtraEditors.SimpleButton Btn_SetParts;
        private DevExpress.XtraEditors.SimpleButton Btn_Exit;
        private DevExpress.XtraEditors.SimpleButton btnSelALL;
        private DevExpress.XtraEditors.SimpleButton btnDisSel;
        private DevExpress.XtraEditors.SimpleButton btnClearALL;
    }
}
