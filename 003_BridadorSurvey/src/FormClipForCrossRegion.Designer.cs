namespace Bridador.Survey
{
  partial class FormClipForCrossRegion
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

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.cboRegionLyr = new DevExpress.XtraEditors.ComboBoxEdit();
      this.btnOk = new DevExpress.XtraEditors.SimpleButton();
      this.checkedListBox_Lyr = new DevExpress.XtraEditors.CheckedListBoxControl();
      this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
      this.Btn_Condition = new DevExpress.XtraEditors.SimpleButton();
      this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
      ((System.ComponentModel.ISupportInitialize)(this.cboRegionLyr.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.checkedListBox_Lyr)).BeginInit();
      this.SuspendLayout();
      // 
      // cboRegionLyr
      // 
      this.cboRegionLyr.EditValue = "";
      this.cboRegionLyr.Location = new System.Drawing.Point(78, 18);
      this.cboRegionLyr.Name = "cboRegionLyr";
      this.cboRegionLyr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cboRegionLyr.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cboRegionLyr.Size = new System.Drawing.Size(125, 21);
      this.cboRegionLyr.TabIndex = 2;
      this.cboRegionLyr.SelectedValueChanged += new System.EventHandler(this.cboRegionLyr_SelectedValueChanged);
      // 
      // btnOk
      // 
      this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOk.Location = new System.Drawing.Point(291, 139);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(84, 23);
      this.btnOk.TabIndex = 4;
      this.btnOk.Text = "确定";
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // checkedListBox_Lyr
      // 
      this.checkedListBox_Lyr.Appearance.BackColor = System.Drawing.SystemColors.Control;
      this.checkedListBox_Lyr.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
      this.checkedListBox_Lyr.Appearance.Options.UseBackColor = true;
      this.checkedListBox_Lyr.Appearance.Options.UseFont = true;
      this.checkedListBox_Lyr.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.checkedListBox_Lyr.ColumnWidth = 95;
      this.checkedListBox_Lyr.Location = new System.Drawing.Point(76, 61);
      this.checkedListBox_Lyr.MultiColumn = true;
      this.checkedListBox_Lyr.Name = "checkedListBox_Lyr";
      this.checkedListBox_Lyr.Size = new System.Drawing.Size(587, 24);
      this.checkedListBox_Lyr.TabIndex = 6;
      // 
      // labelControl3
      // 
      this.labelControl3.Location = new System.Drawing.Point(3, 104);
      this.labelControl3.Name = "labelControl3";
      this.labelControl3.Size = new System.Drawing.Size(312, 14);
      this.labelControl3.TabIndex = 7;
      this.labelControl3.Text = "功能说明：对跨越行政区或土地权属区的图斑进行分割处理";
      // 
      // Btn_Condition
      // 
      this.Btn_Condition.Location = new System.Drawing.Point(3, 16);
      this.Btn_Condition.Name = "Btn_Condition";
      this.Btn_Condition.Size = new System.Drawing.Size(67, 23);
      this.Btn_Condition.TabIndex = 9;
      this.Btn_Condition.Text = "参考图层";
      // 
      // simpleButton1
      // 
      this.simpleButton1.Location = new System.Drawing.Point(3, 61);
      this.simpleButton1.Name = "simpleButton1";
      this.simpleButton1.Size = new System.Drawing.Size(67, 23);
      this.simpleButton1.TabIndex = 10;
      this.simpleButton1.Text = "被分割图层";
      // 
      // FormClipForCrossRegion
      // 
      this.Appearance.BackColor = System.Drawing.SystemColors.Control;
      this.Appearance.Options.UseBackColor = true;
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(662, 174);
      this.Controls.Add(this.simpleButton1);
      this.Controls.Add(this.Btn_Condition);
      this.Controls.Add(this.labelControl3);
      this.Controls.Add(this.checkedListBox_Lyr);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.cboRegionLyr);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
      this.MinimizeBox = false;
      this.Name = "FormClipForCrossRegion";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "跨区分割区图层";
      this.Load += new System.EventHandler(this.FormClipForCrossRegion_Load);
      ((System.ComponentModel.ISupportInitialize)(this.cboRegionLyr.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.checkedListBox_Lyr)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private DevExpress.XtraEditors.ComboBoxEdit cboRegionLyr;
    private DevExpress.XtraEditors.SimpleButton btnOk;
    private DevExpress.XtraEditors.CheckedListBoxControl checkedListBox_Lyr;
    private DevExpress.XtraEditors.LabelControl labelControl3;
    private DevExpress.XtraEditors.SimpleButton Btn_Condition;
    private DevExpress.XtraEditors.SimpleButton simpleButton1;
  }
}
