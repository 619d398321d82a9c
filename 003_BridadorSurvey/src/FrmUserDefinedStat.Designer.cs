namespace Bridador.Survey
{
    partial class FrmUserDefinedStat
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
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.Btn_DelResult = new DevExpress.XtraEditors.SimpleButton();
            this.comboBoxEdit_Unit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit_LyrName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.Btn_checkResult = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit_Result = new DevExpress.XtraEditors.ComboBoxEdit();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkedList_ShowFlds = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.Btn_SelectAll1 = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_SelectOpposite1 = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_SelectNull1 = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.checkedList_AreaFlds = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.Btn_SelectOpposite3 = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_SelectAll3 = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_SelectNull3 = new DevExpress.XtraEditors.SimpleButton();
            this.memoEdit_SQL = new DevExpress.XtraEditors.MemoEdit();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_SQL = new DevExpress.XtraEditors.SimpleButton();
            this.textEditSave = new DevExpress.XtraEditors.TextEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_Unit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_LyrName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_Result.Properties)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkedList_ShowFlds)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkedList_AreaFlds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit_SQL.Properties)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditSave.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(645, 390);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 38;
            this.btnCancle.Text = "退出";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(564, 390);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 37;
            this.btnOk.Text = "汇总";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.Btn_DelResult);
            this.groupBox1.Controls.Add(this.comboBoxEdit_Unit);
            this.groupBox1.Controls.Add(this.labelControl2);
            this.groupBox1.Controls.Add(this.labelControl1);
            this.groupBox1.Controls.Add(this.comboBoxEdit_LyrName);
            this.groupBox1.Controls.Add(this.Btn_checkResult);
            this.groupBox1.Controls.Add(this.labelControl3);
            this.groupBox1.Controls.Add(this.comboBoxEdit_Result);
            this.groupBox1.Location = new System.Drawing.Point(3, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(728, 55);
            this.groupBox1.TabIndex = 39;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "属性配置";
            // 
            // Btn_DelResult
            // 
            this.Btn_DelResult.Location = new System.Drawing.Point(657, 21);
            this.Btn_DelResult.Name = "Btn_DelResult";
            this.Btn_DelResult.Size = new System.Drawing.Size(61, 23);
            this.Btn_DelResult.TabIndex = 55;
            this.Btn_DelResult.Text = "删除结果";
            this.Btn_DelResult.Click += new System.EventHandler(this.Btn_DelResult_Click);
            // 
            // comboBoxEdit_Unit
            // 
            this.comboBoxEdit_Unit.Location = new System.Drawing.Point(253, 21);
            this.comboBoxEdit_Unit.Name = "comboBoxEdit_Unit";
            this.comboBoxEdit_Unit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit_Unit.Size = new System.Drawing.Size(109, 21);
            this.comboBoxEdit_Unit.TabIndex = 44;
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.ForeColor = System.Drawing.Color.Blue;
            this.labelControl2.Location = new System.Drawing.Point(187, 24);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(60, 14);
            this.labelControl2.TabIndex = 43;
            this.labelControl2.Text = "单      位：";
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.Blue;
            this.labelControl1.Location = new System.Drawing.Point(6, 24);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 42;
            this.labelControl1.Text = "图层选择：";
            // 
            // comboBoxEdit_LyrName
            // 
            this.comboBoxEdit_LyrName.Location = new System.Drawing.Point(72, 21);
            this.comboBoxEdit_LyrName.Name = "comboBoxEdit_LyrName";
            this.comboBoxEdit_LyrName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit_LyrName.Size = new System.Drawing.Size(109, 21);
            this.comboBoxEdit_LyrName.TabIndex = 41;
            this.comboBoxEdit_LyrName.TextChanged += new System.EventHandler(this.comboBoxEdit_LyrName_TextChanged);
            // 
            // Btn_checkResult
            // 
            this.Btn_checkResult.Location = new System.Drawing.Point(575, 21);
            this.Btn_checkResult.Name = "Btn_checkResult";
            this.Btn_checkResult.Size = new System.Drawing.Size(61, 23);
            this.Btn_checkResult.TabIndex = 54;
            this.Btn_checkResult.Text = "查看结果";
            this.Btn_checkResult.Click += new System.EventHandler(this.Btn_checkResult_Click);
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.ForeColor = System.Drawing.Color.Blue;
            this.labelControl3.Location = new System.Drawing.Point(368, 24);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(72, 14);
            this.labelControl3.TabIndex = 45;
            this.labelControl3.Text = "已汇总数据：";
            // 
            // comboBoxEdit_Result
            // 
            this.comboBoxEdit_Result.Location = new System.Drawing.Point(446, 21);
            this.comboBoxEdit_Result.Name = "comboBoxEdit_Result";
            this.comboBoxEdit_Result.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit_Result.Size = new System.Drawing.Size(109, 21);
            this.comboBoxEdit_Result.TabIndex = 46;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkedList_ShowFlds);
            this.groupBox2.Controls.Add(this.Btn_SelectAll1);
            this.groupBox2.Controls.Add(this.Btn_SelectOpposite1);
            this.groupBox2.Controls.Add(this.Btn_SelectNull1);
            this.groupBox2.Location = new System.Drawing.Point(3, 61);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(200, 323);
            this.groupBox2.TabIndex = 40;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "汇总分类依据字段";
            // 
            // checkedList_ShowFlds
            // 
            this.checkedList_ShowFlds.CheckOnClick = true;
            this.checkedList_ShowFlds.Location = new System.Drawing.Point(6, 17);
            this.checkedList_ShowFlds.Name = "checkedList_ShowFlds";
            this.checkedList_ShowFlds.Size = new System.Drawing.Size(188, 267);
            this.checkedList_ShowFlds.TabIndex = 1;
            // 
            // Btn_SelectAll1
            // 
            this.Btn_SelectAll1.Location = new System.Drawing.Point(3, 294);
            this.Btn_SelectAll1.Name = "Btn_SelectAll1";
            this.Btn_SelectAll1.Size = new System.Drawing.Size(60, 23);
            this.Btn_SelectAll1.TabIndex = 44;
            this.Btn_SelectAll1.Text = "全选";
            this.Btn_SelectAll1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // Btn_SelectOpposite1
            // 
            this.Btn_SelectOpposite1.Location = new System.Drawing.Point(70, 294);
            this.Btn_SelectOpposite1.Name = "Btn_SelectOpposite1";
            this.Btn_SelectOpposite1.Size = new System.Drawing.Size(60, 23);
            this.Btn_SelectOpposite1.TabIndex = 45;
            this.Btn_SelectOpposite1.Text = "反选";
            this.Btn_SelectOpposite1.Click += new System.EventHandler(this.simpleButton2_Click);
            // 
            // Btn_SelectNull1
            // 
            this.Btn_SelectNull1.Location = new System.Drawing.Point(137, 294);
            this.Btn_SelectNull1.Name = "Btn_SelectNull1";
            this.Btn_SelectNull1.Size = new System.Drawing.Size(60, 23);
            this.Btn_SelectNull1.TabIndex = 46;
            this.Btn_SelectNull1.Text = "清除";
            this.Btn_SelectNull1.Click += new System.EventHandler(this.simpleButton3_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.checkedList_AreaFlds);
            this.groupBox3.Controls.Add(this.Btn_SelectOpposite3);
            this.groupBox3.Controls.Add(this.Btn_SelectAll3);
            this.groupBox3.Controls.Add(this.Btn_SelectNull3);
            this.groupBox3.Location = new System.Drawing.Point(209, 61);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(200, 323);
            this.groupBox3.TabIndex = 43;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "汇总面积选择";
            // 
            // checkedList_AreaFlds
            // 
            this.checkedList_AreaFlds.CheckOnClick = true;
            this.checkedList_AreaFlds.Location = new System.Drawing.Point(6, 17);
            this.checkedList_AreaFlds.MultiColumn = true;
            this.checkedList_AreaFlds.Name = "checkedList_AreaFlds";
            this.checkedList_AreaFlds.Size = new System.Drawing.Size(188, 267);
            this.checkedList_AreaFlds.TabIndex = 2;
            // 
            // Btn_SelectOpposite3
            // 
            this.Btn_SelectOpposite3.Location = new System.Drawing.Point(70, 294);
            this.Btn_SelectOpposite3.Name = "Btn_SelectOpposite3";
            this.Btn_SelectOpposite3.Size = new System.Drawing.Size(60, 23);
            this.Btn_SelectOpposite3.TabIndex = 51;
            this.Btn_SelectOpposite3.Text = "反选";
            this.Btn_SelectOpposite3.Click += new System.EventHandler(this.simpleButton8_Click);
            // 
            // Btn_SelectAll3
            // 
            this.Btn_SelectAll3.Location = new System.Drawing.Point(3, 294);
            this.Btn_SelectAll3.Name = "Btn_SelectAll3";
            this.Btn_SelectAll3.Size = new System.Drawing.Size(60, 23);
            this.Btn_SelectAll3.TabIndex = 50;
            this.Btn_SelectAll3.Text = "全选";
            this.Btn_SelectAll3.Click += new System.EventHandler(this.simpleButton9_Click);
            // 
            // Btn_SelectNull3
            // 
            this.Btn_SelectNull3.Location = new System.Drawing.Point(137, 294);
            this.Btn_SelectNull3.Name = "Btn_SelectNull3";
            this.Btn_SelectNull3.Size = new System.Drawing.Size(60, 23);
            this.Btn_SelectNull3.TabIndex = 52;
            this.Btn_SelectNull3.Text = "清除";
            this.Btn_SelectNull3.Click += new System.EventHandler(this.simpleButton7_Click);
            // 
            // memoEdit_SQL
            // 
            this.memoEdit_SQL.Location = new System.Drawing.Point(6, 15);
            this.memoEdit_SQL.Name = "memoEdit_SQL";
            this.memoEdit_SQL.Size = new System.Drawing.Size(299, 269);
            this.memoEdit_SQL.TabIndex = 55;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.simpleButton2);
            this.groupBox4.Controls.Add(this.Btn_SQL);
            this.groupBox4.Controls.Add(this.memoEdit_SQL);
            this.groupBox4.Location = new System.Drawing.Point(415, 61);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(316, 323);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "SQL查询语句";
            // 
            // simpleButton2
            // 
            this.simpleButton2.Location = new System.Drawing.Point(245, 294);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(60, 23);
            this.simpleButton2.TabIndex = 56;
            this.simpleButton2.Text = "清除";
            this.simpleButton2.Click += new System.EventHandler(this.simpleButton2_Click_1);
            // 
            // Btn_SQL
            // 
            this.Btn_SQL.Location = new System.Drawing.Point(166, 294);
            this.Btn_SQL.Name = "Btn_SQL";
            this.Btn_SQL.Size = new System.Drawing.Size(60, 23);
            this.Btn_SQL.TabIndex = 55;
            this.Btn_SQL.Text = "SQL";
            this.Btn_SQL.Click += new System.EventHandler(this.Btn_SQL_Click);
            // 
            // textEditSave
            // 
            this.textEditSave.Location = new System.Drawing.Point(409, 392);
            this.textEditSave.Name = "textEditSave";
            this.textEditSave.Size = new System.Drawing.Size(149, 21);
            this.textEditSave.TabIndex = 55;
            // 
            // labelControl4
            // 
            this.labelControl4.Appearance.ForeColor = System.Drawing.Color.Blue;
            this.labelControl4.Location = new System.Drawing.Point(343, 395);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(60, 14);
            this.labelControl4.TabIndex = 45;
            this.labelControl4.Text = "保存名称：";
            // 
            // FrmUserDefinedStat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(732, 425);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.textEditSave);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MinimizeBox = false;
            this.Name = "FrmUserDefinedStat";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "自定义汇总";
            this.Load += new System.EventHandler(this.FrmUserDefinedStat_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_Unit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_LyrName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_Result.Properties)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkedList_ShowFlds)).EndInit();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkedList_AreaFlds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit_SQL.Properties)).EndInit();
            this.groupBox4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textEditSave.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_LyrName;
        private System.Windows.Forms.GroupBox groupBox3;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_Unit;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.CheckedListBoxControl checkedList_ShowFlds;
        private DevExpress.XtraEditors.CheckedListBoxControl checkedList_AreaFlds;
        private DevExpress.XtraEditors.SimpleButton Btn_SelectAll1;
        private DevExpress.XtraEditors.SimpleButton Btn_SelectOpposite1;
        private DevExpress.XtraEditors.SimpleButton Btn_SelectNull1;
        private DevExpress.XtraEditors.SimpleButton Btn_SelectNull3;
        private DevExpress.XtraEditors.SimpleButton Btn_SelectOpposite3;
        private DevExpress.XtraEditors.SimpleButton Btn_SelectAll3;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_Result;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.SimpleButton Btn_checkResult;
        private DevExpress.XtraEditors.MemoEdit memoEdit_SQL;
        private System.Windows.Forms.GroupBox groupBox4;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraEditors.SimpleButton Btn_SQL;
        private DevExpress.XtraEditors.TextEdit textEditSave;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.SimpleButton Btn_DelResult;
    }
}
