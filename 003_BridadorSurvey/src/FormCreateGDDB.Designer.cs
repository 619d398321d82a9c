namespace Bridador.Survey
{
    partial class FormCreateGDDB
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

        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btn_Create = new DevExpress.XtraEditors.SimpleButton();
            this.buttonEdit_layer = new DevExpress.XtraEditors.ButtonEdit();
            this.checkEdit_Append = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEdit_layer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Append.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(24, 25);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(72, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "耕地等别图层";
            // 
            // btn_Create
            // 
            this.btn_Create.Location = new System.Drawing.Point(336, 55);
            this.btn_Create.Name = "btn_Create";
            this.btn_Create.Size = new System.Drawing.Size(74, 22);
            this.btn_Create.TabIndex = 2;
            this.btn_Create.Text = "生成";
            this.btn_Create.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // buttonEdit_layer
            // 
            this.buttonEdit_layer.Location = new System.Drawing.Point(103, 23);
            this.buttonEdit_layer.Name = "buttonEdit_layer";
            this.buttonEdit_layer.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonEdit_layer.Size = new System.Drawing.Size(307, 21);
            this.buttonEdit_layer.TabIndex = 4;
            this.buttonEdit_layer.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonEdit_layer_ButtonClick);
            // 
            // checkEdit_Append
            // 
            this.checkEdit_Append.EditValue = true;
            this.checkEdit_Append.Location = new System.Drawing.Point(24, 55);
            this.checkEdit_Append.Name = "checkEdit_Append";
            this.checkEdit_Append.Properties.Caption = "是否添加到地图";
            this.checkEdit_Append.Size = new System.Drawing.Size(119, 19);
            this.checkEdit_Append.TabIndex = 5;
            // 
            // FormCreateGDDB
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(422, 86);
            this.Controls.Add(this.checkEdit_Append);
            this.Controls.Add(this.buttonEdit_layer);
            this.Controls.Add(this.btn_Create);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCreateGDDB";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "从地类图斑图层提取耕地等别图层";
            ((System.ComponentModel.ISupportInitialize)(this.buttonEdit_layer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_Append.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton btn_Create;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSaveComboBox;
        private DevExpress.XtraEditors.ButtonEdit buttonEdit_layer;
        private DevExpress.XtraEditors.CheckEdit checkEdit_Append;
    }
}
