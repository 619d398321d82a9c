using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    partial class FormJHTBMapOut_HD_gauss
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private PanelControl panelRegionTree;
        
        private SimpleButton btnConcel;
        private SimpleButton btnConfirm;
        private CheckEdit checkEditView;
        private CheckEdit checkEditCvt2Arc;
        private CheckEdit checkEditUseGauss;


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

        #region 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.panelRegionTree = new DevExpress.XtraEditors.PanelControl();
            this.btnConcel = new DevExpress.XtraEditors.SimpleButton();
            this.btnConfirm = new DevExpress.XtraEditors.SimpleButton();
            this.checkEditView = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditCvt2Arc = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditUseGauss = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.panelRegionTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditView.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditCvt2Arc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUseGauss.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelRegionTree
            // 
            this.panelRegionTree.Location = new System.Drawing.Point(0, 0);
            this.panelRegionTree.Name = "panelRegionTree";
            this.panelRegionTree.Size = new System.Drawing.Size(226, 416);
            this.panelRegionTree.TabIndex = 0;
            // 
            // btnConcel
            // 
            this.btnConcel.Location = new System.Drawing.Point(335, 384);
            this.btnConcel.Name = "btnConcel";
            this.btnConcel.Size = new System.Drawing.Size(87, 27);
            this.btnConcel.TabIndex = 1;
            this.btnConcel.Text = "取消";
            this.btnConcel.Click += new System.EventHandler(this.btnConcel_Click);
            // 
            // btnConfirm
            // 
            this.btnConfirm.Location = new System.Drawing.Point(242, 384);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(87, 27);
            this.btnConfirm.TabIndex = 0;
            this.btnConfirm.Text = "确定";
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // checkEditView
            // 
            this.checkEditView.EditValue = true;
            this.checkEditView.Location = new System.Drawing.Point(240, 37);
            this.checkEditView.Name = "checkEditView";
            this.checkEditView.Properties.Caption = "立即查看";
            this.checkEditView.Size = new System.Drawing.Size(164, 19);
            this.checkEditView.TabIndex = 2;
            // 
            // checkEditCvt2Arc
            // 
            this.checkEditCvt2Arc.Location = new System.Drawing.Point(240, 12);
            this.checkEditCvt2Arc.Name = "checkEditCvt2Arc";
            this.checkEditCvt2Arc.Properties.Caption = "导出为Arcgis数据";
            this.checkEditCvt2Arc.Size = new System.Drawing.Size(164, 19);
            this.checkEditCvt2Arc.TabIndex = 3;
            // 
            // checkEditUseGauss
            // 
            this.checkEditUseGauss.EditValue = true;
            this.checkEditUseGauss.Location = new System.Drawing.Point(240, 62);
            this.checkEditUseGauss.Name = "checkEditUseGauss";
            this.checkEditUseGauss.Properties.Caption = "投影到高斯大地坐标";
            this.checkEditUseGauss.Size = new System.Drawing.Size(182, 19);
            this.checkEditUseGauss.TabIndex = 4;
            // 
            // FormJHTBMapOut_HD_gauss
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(434, 423);
            this.Controls.Add(this.checkEditUseGauss);
            this.Controls.Add(this.checkEditCvt2Arc);
            this.Controls.Add(this.checkEditView);
            this.Controls.Add(this.btnConfirm);
            this.Controls.Add(this.btnConcel);
            this.Controls.Add(this.panelRegionTree);
            this.Name = "FormJHTBMapOut_HD_gauss";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "生成图幅理论面积与控制面积接合图表";
            this.Load += new System.EventHandler(this.FormJHTBMapOut_HD_gauss_Load);
            ((System.ComponentModel.ISupportInitialize)(this.panelRegionTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditView.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditCvt2Arc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUseGauss.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
