/*
 * Dialog that shows the rows returned by ChkAlterFld.GetDataTable and lets the user repair the
 * listed layers. 修改 runs SetFldValue, then ChkFld, then GetDataTable in that order, so the repair
 * is checked again and the grid is refreshed before the form closes. The checker's connection is
 * closed when the user presses 关闭, or after a repair that leaves no errors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;

namespace Bridador.SurveyAlter
{
    public class ChkAlterFldForm : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraGrid.GridControl ChkAlterGrCl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.SimpleButton SelXiuGbtn;
        private DevExpress.XtraEditors.SimpleButton SelCloseBtn;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DataTable _dtbl = new DataTable();
        private ChkAlterFld _chkAlterFld=null;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Setting the column width and hiding URL assumes GetDataTable has added the columns,
        /// which happens only when at least one unit has shFirst set.
        /// </summary>
        public ChkAlterFldForm(ChkAlterFld chkFld)
        {
            InitializeComponent();
            _chkAlterFld = chkFld;

            _dtbl = _chkAlterFld.GetDataTable();
            ChkAlterGrCl.DataSource = _dtbl;
            gridView1.Columns["错误描述"].Width = 300; gridView1.Columns["URL"].Visible = false;
            string strMsg = "以上图层中某些字段值超出值域范围，请点击\r\n“修改”按钮进行修复。";
            strMsg += "否则变更功能可能无法正常运行";
            labelControl1.Text = strMsg;
        }

        private void ChkAlterFldForm_Load(object sender, EventArgs e)
        {
            // Setting both limits to the current size keeps the dialog from being resized.
            this.MaximumSize = this.MinimumSize =this.Size;
        }

        private void SelCloseBtn_Click(object sender, EventArgs e)
        {
            _chkAlterFld.oledbConn.Close();
            Close();
        }

        private void SelXiuGbtn_Click(object sender, EventArgs e)
        {
            BaseOper.DebugTool.yDebugStrTime("开始修改");
            _chkAlterFld.SetFldValue();             //修改字段值
            BaseOper.DebugTool.yDebugStrTime("修改结束，并重新检查");
            // The recheck has to follow SetFldValue so that LErrCount and the stored results show
            // the repaired values.
            _chkAlterFld.ChkFld();                  //检查字段
            BaseOper.DebugTool.yDebugStrTime("检查结束");
            BaseOper.DebugTool.yDebugStrTime("更新检查结果");
            DataTable dtbl = _chkAlterFld.GetDataTable();
            BaseOper.DebugTool.yDebugStrTime("更新检查结果结束");
            UpdateDatable(dtbl);                    //重新更新
            // When errors remain, the connection is left open.
            if(_chkAlterFld.LErrCount>0)
            {
                XtraMessageBox.Show("还存在部分图层有错误，可能需要在系统外部进行手动修改。");
            }
            else
            {
                XtraMessageBox.Show("修改完成，所有字段已满足变更要求");
                _chkAlterFld.oledbConn.Close();
            }
            Close();
        }

        //更新表格
        public void UpdateDatable(DataTable dtbl)
        {
            ChkAlterGrCl.DataSource = dtbl;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid as read-only and anchors both buttons at the bottom right.
        /// </summary>
        private void InitializeComponent()
        {
            this.ChkAlterGrCl = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.SelXiuGbtn = new DevExpress.XtraEditors.SimpleButton();
            this.SelCloseBtn = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.ChkAlterGrCl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // ChkAlterGrCl
            // 
            this.ChkAlterGrCl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ChkAlterGrCl.Location = new System.Drawing.Point(0, 0);
            this.ChkAlterGrCl.MainView = this.gridView1;
            this.ChkAlterGrCl.Name = "ChkAlterGrCl";
            this.ChkAlterGrCl.Size = new System.Drawing.Size(592, 326);
            this.ChkAlterGrCl.TabIndex = 0;
            this.ChkAlterGrCl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.ChkAlterGrCl;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsView.ColumnAutoWidth = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // SelXiuGbtn
            // 
            this.SelXiuGbtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.SelXiuGbtn.Location = new System.Drawing.Point(424, 332);
            this.SelXiuGbtn.Name = "SelXiuGbtn";
            this.SelXiuGbtn.Size = new System.Drawing.Size(75, 23);
            this.SelXiuGbtn.TabIndex = 1;
            this.SelXiuGbtn.Text = "修改";
            this.SelXiuGbtn.Click += new System.EventHandler(this.SelXiuGbtn_Click);
            // 
            // SelCloseBtn
            // 
            this.SelCloseBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.SelCloseBtn.Location = new System.Drawing.Point(505, 332);
            this.SelCloseBtn.Name = "SelCloseBtn";
            this.SelCloseBtn.Size = new System.Drawing.Size(75, 23);
            this.SelCloseBtn.TabIndex = 2;
            this.SelCloseBtn.Text = "关闭";
            this.SelCloseBtn.Click += new System.EventHandler(this.SelCloseBtn_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 332);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(70, 14);
            this.labelControl1.TabIndex = 3;
            this.labelControl1.Text = "labelControl1";
            // 
            // ChkAlterFldForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(592, 367);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.SelCloseBtn);
            this.Controls.Add(this.SelXiuGbtn);
            this.Controls.Add(this.ChkAlterGrCl);
            this.Name = "ChkAlterFldForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "变更字段检查结果：";
            this.Load += new System.EventHandler(this.ChkAlterFldForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ChkAlterGrCl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
