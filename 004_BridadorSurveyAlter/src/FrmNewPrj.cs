/*
 * Lets the user create a new alteration project record or edit an existing one, and fills an
 * AlterPrj from the form fields when the user confirms. The constructor picks the mode. Given a
 * project, it copies that project's values in and locks the creator and subject list. Otherwise it
 * uses the logged-in user, today's date and the currently selected project as the single subject.
 * Both paths fill _arrCurCalInfo, which InilstSubjects then copies into the list box. On OK,
 * btnOK_Click writes the fields back, joins the listed subjects with commas and checks the name
 * against the ALTERPRJ table unless it equals the original name; after the form closes, m_PrjInfo
 * is non-null only when OK succeeded.
 */
using DevExpress.XtraEditors;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseRightManage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Linq;
using Bridador.SurveyAlter;
using Bridador.BaseDC;

namespace Bridador.SurveyAlter
{
    public  class FrmNewPrj : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraEditors.LabelControl lblPrjName;
        private DevExpress.XtraEditors.LabelControl lblAlterType;
        private DevExpress.XtraEditors.LabelControl lblPrjDec;
        private DevExpress.XtraEditors.TextEdit txtPrjName;
        private DevExpress.XtraEditors.MemoEdit txtPrjDes;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private LabelControl labelControl1;
        private TextEdit textEditCreateTime;
         System.ComponentModel.IContainer components=null;
        /// <summary>
        /// Subjects shown by the dialog, filled by one of the IniCurCalInfo overloads before
        /// InilstSubjects copies them into lstSubjects.
        /// </summary>
        private List<ClassifyInfoCls> _arrCurCalInfo = new List<ClassifyInfoCls>();
        /// <summary>
        /// The project being edited or built; it is set to null on cancel and on any close without
        /// a successful OK.
        /// </summary>
        public AlterPrj m_PrjInfo { get; set; }
        /// <summary>
        /// Name the project had when the dialog opened, empty for a new project; if the name is
        /// unchanged on OK, the duplicate check is skipped so an edited project can keep its own
        /// name.
        /// </summary>
        public string _strSrcPrjName = "";
        /// <summary>
        /// Set only when OK succeeds; FrmNewPrj_FormClosed reads it to decide whether m_PrjInfo
        /// survives the close.
        /// </summary>
        private bool _bIsOK = false;
        private ComboBoxEdit comboBoxEditAlterType;
        private LabelControl labelControl2;
        private LabelControl labelControl3;
        private LabelControl labelControl4;
        private ListBoxControl lstSubjects;
        private TextEdit txtCreateUser;
        private LabelControl labelControl5;
        public FrmNewPrj(AlterPrj AlPrj = null)
        {
            InitializeComponent();
            if (AlPrj != null)
            {
                this.txtPrjName.Text = AlPrj.strName;
                this.comboBoxEditAlterType.Text = AlPrj.strAlterType;
                this.txtCreateUser.Text = AlPrj.CreateUser;
                this.txtPrjDes.Text = AlPrj.prjDes;
                this.textEditCreateTime.Text = AlPrj.CreateDate.ToString();
                IniCurCalInfo(AlPrj.strCalInfo);

                // Creator and subjects of an existing project are locked, so the OK handler writes
                // back the same creator and the same subject list.
                this.txtCreateUser.Enabled = false;                
                this.lstSubjects.Enabled = false;
                this.Text = "项目信息";
                m_PrjInfo = AlPrj;
                _strSrcPrjName = m_PrjInfo.strName;
            }
            else
            {
                string strName = "";
                string strPwd = "";
                this.Text = "新建项目";


                // The creator defaults to the current login name, and the field is disabled only
                // when that name is non-empty.
                User.GetCurLoginUserInfo(ref strName, ref strPwd);
                this.txtCreateUser.Text = strName;
                if (!string.IsNullOrEmpty(this.txtCreateUser.Text))
                {
                    this.txtCreateUser.Enabled = false;
                }

                // New projects show today's date in short format, while edited projects show
                // CreateDate's default ToString; btnOK_Click never writes this text back.
                this.textEditCreateTime.Text = DateTime.Now.ToShortDateString();

                // A new project's only subject is the project currently selected in
                // BridadorDocOperator, if that project has a name.
                IniCurCalInfo();
            }

            // Runs after either branch so the list shows whatever _arrCurCalInfo now holds.
            InilstSubjects();
           
        }


        /// <summary>
        /// 初始化当前涉及专题
        /// </summary>
        /// <param name="strCalInfo"></param>
        private void IniCurCalInfo(string strCalInfo)
        {
            // Cleared first so earlier entries never linger; a null or empty string leaves the
            // list empty.
            this._arrCurCalInfo.Clear();
            if (string.IsNullOrEmpty(strCalInfo))
            {
                return;
            }

            ClassifyInfoCls clsInfo = null;
            // Each comma-separated part becomes one ClassifyInfoCls, empty parts included, so
            // "a,,b" yields three entries.
            string[] strSubArray = strCalInfo.Split(',');
            if (strSubArray != null && strSubArray.Length > 0)
            {
                foreach (string stemp in strSubArray)
                {
                    clsInfo = new ClassifyInfoCls(stemp);
                    _arrCurCalInfo.Add(clsInfo);
                }
            }
        }
        /// <summary>
        /// 初始化变更专题
        /// </summary>
        private void IniCurCalInfo()
        {
            this._arrCurCalInfo.Clear();
            Bridador.BaseDC.PrjInfo prjSelList = BridadorDocOperator.CurSelectPrjInfo;
            // Only a named selection adds an entry; otherwise the list stays empty.
            if (!string.IsNullOrEmpty(prjSelList.PrjName))
            {
                ClassifyInfoCls clsInfo = null;
                clsInfo = new ClassifyInfoCls(prjSelList.PrjName);
                _arrCurCalInfo.Add(clsInfo);
            }
        }

        /// <summary>
        /// Appends without clearing lstSubjects, so a second call would duplicate every item; the
        /// constructor calls it once.
        /// </summary>
        private void InilstSubjects()
        {
            if (this._arrCurCalInfo != null && this._arrCurCalInfo.Count > 0)
            {
                foreach (ClassifyInfoCls clsInfo in this._arrCurCalInfo)
                {
                    this.lstSubjects.Items.Add(clsInfo);
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only an exactly empty name is refused; a name made of spaces passes.
            if (this.txtPrjName.Text == "")
            {
                XtraMessageBox.Show("项目名称不能为空！");
            }
            else
            {
                // A new project gets its AlterPrj only here, so a new dialog that is cancelled
                // never creates one.
                if (this.m_PrjInfo == null)
                {
                    this.m_PrjInfo = new AlterPrj();
                }
                this.m_PrjInfo.strName = this.txtPrjName.Text;
                this.m_PrjInfo.strAlterType = this.comboBoxEditAlterType.Text;
                this.m_PrjInfo.CreateUser = this.txtCreateUser.Text;
                this.m_PrjInfo.prjDes = this.txtPrjDes.Text;
                // strBGJLH is always reset to empty, for edited projects too.
                this.m_PrjInfo.strBGJLH = "";

                string strCalInfo = "";
                // Items that are not ClassifyInfoCls are skipped and the trailing comma is
                // trimmed, so subjects A and B give "A,B", the same format IniCurCalInfo(string)
                // splits.
                if (this.lstSubjects.ItemCount > 0)
                {
                    ClassifyInfoCls curItem = null;
                    DevExpress.XtraEditors.Controls.ListBoxItemCollection curCollection = this.lstSubjects.Items;
                    foreach (var item in curCollection)
                    {
                        curItem = item as ClassifyInfoCls;
                        if (curItem != null)
                        {
                            strCalInfo = strCalInfo + curItem.StrCalInfo + ",";

                        }
                    }
                    if (!string.IsNullOrEmpty(strCalInfo))
                    {
                        strCalInfo = strCalInfo.TrimEnd(',');
                    }
                }
                this.m_PrjInfo.strCalInfo = strCalInfo;
                // An edited project with an unchanged name closes at once, because the database
                // lookup would find its own row.
                if (!string.IsNullOrEmpty(_strSrcPrjName))
                {
                    if (_strSrcPrjName.CompareTo(this.txtPrjName.Text) == 0)
                    {
                        _bIsOK = true;
                        DialogResult = DialogResult.OK;
                        this.Close();
                        return;

                    }
                }

                // Any other name must not already exist in ALTERPRJ; if it does, a message is
                // shown and the dialog stays open.
                if (IsExistAlterName(this.txtPrjName.Text))
                {
                    MessageBox.Show("已经存在同名的项目", "提示");
                }
                else
                {
                    _bIsOK = true;
                    DialogResult = DialogResult.OK;
                    this.Close();
                    return;
                }

            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Clearing the project here and in FormClosed means a cancelled dialog hands back no
            // project object.
            this.m_PrjInfo = null;
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Counts ALTERPRJ rows whose prjName matches, using a positional OleDb parameter; if the
        /// connection fails to open, the error is logged and false is returned, so the name counts
        /// as free.
        /// </summary>
        private bool IsExistAlterName(string strNewPrjName)
        {
            bool bIsExist = false;
            string strSpaDbPath = BaseGlobalOper.bridadorGetCurConnectionStr(null);
            OleDbConnection curSpaDbPath = new OleDbConnection(strSpaDbPath);
            try
            {
                curSpaDbPath.Open();
            }
            catch (Exception e)
            {
                DebugTool.yDebugStr(e.Message);
                return false;
            }
            OleDbCommand mCommand = new OleDbCommand();
            string strExpress = "select count(*) as num from ALTERPRJ where prjName=?";
            mCommand.CommandText = strExpress;
            mCommand.Parameters.AddWithValue("prjName", strNewPrjName ?? "");
            mCommand.Connection = curSpaDbPath;
            OleDbDataReader mReader = mCommand.ExecuteReader();
            if (mReader.Read())
            {
                string strNum = mReader["num"] != null ? mReader["num"].ToString() : "";

                int iNum = 0;
                // A failed parse leaves iNum at 0, which counts as no match.
                int.TryParse(strNum, out iNum);
                if (iNum > 0)
                {
                    bIsExist = true;
                }

            }
            mReader.Close();
            curSpaDbPath.Close();
            return bIsExist;
        }

        private void FrmNewPrj_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Any close other than a successful OK, including the window's close button, drops
            // m_PrjInfo.
            if (!_bIsOK)
            {
                this.m_PrjInfo = null;
            }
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
        /// The alter-type combo hides its text editor, so the user can only pick one of the three
        /// listed items; "新测" is preselected.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPrjName = new DevExpress.XtraEditors.LabelControl();
            this.lblAlterType = new DevExpress.XtraEditors.LabelControl();
            this.lblPrjDec = new DevExpress.XtraEditors.LabelControl();
            this.txtPrjName = new DevExpress.XtraEditors.TextEdit();
            this.txtPrjDes = new DevExpress.XtraEditors.MemoEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.textEditCreateTime = new DevExpress.XtraEditors.TextEdit();
            this.comboBoxEditAlterType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.lstSubjects = new DevExpress.XtraEditors.ListBoxControl();
            this.txtCreateUser = new DevExpress.XtraEditors.TextEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.txtPrjName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPrjDes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditCreateTime.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditAlterType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstSubjects)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCreateUser.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblPrjName
            // 
            this.lblPrjName.Location = new System.Drawing.Point(12, 15);
            this.lblPrjName.Name = "lblPrjName";
            this.lblPrjName.Size = new System.Drawing.Size(60, 14);
            this.lblPrjName.TabIndex = 0;
            this.lblPrjName.Text = "项目名称：";
            // 
            // lblAlterType
            // 
            this.lblAlterType.Location = new System.Drawing.Point(11, 40);
            this.lblAlterType.Name = "lblAlterType";
            this.lblAlterType.Size = new System.Drawing.Size(60, 14);
            this.lblAlterType.TabIndex = 1;
            this.lblAlterType.Text = "变更类型：";
            // 
            // lblPrjDec
            // 
            this.lblPrjDec.Location = new System.Drawing.Point(11, 125);
            this.lblPrjDec.Name = "lblPrjDec";
            this.lblPrjDec.Size = new System.Drawing.Size(60, 14);
            this.lblPrjDec.TabIndex = 3;
            this.lblPrjDec.Text = "项目描述：";
            // 
            // txtPrjName
            // 
            this.txtPrjName.Location = new System.Drawing.Point(78, 10);
            this.txtPrjName.Name = "txtPrjName";
            this.txtPrjName.Size = new System.Drawing.Size(278, 21);
            this.txtPrjName.TabIndex = 4;
            // 
            // txtPrjDes
            // 
            this.txtPrjDes.Location = new System.Drawing.Point(77, 122);
            this.txtPrjDes.Name = "txtPrjDes";
            this.txtPrjDes.Size = new System.Drawing.Size(434, 87);
            this.txtPrjDes.TabIndex = 7;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(355, 283);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(436, 283);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(11, 67);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "创建时间：";
            // 
            // textEditCreateTime
            // 
            this.textEditCreateTime.Location = new System.Drawing.Point(77, 64);
            this.textEditCreateTime.Name = "textEditCreateTime";
            this.textEditCreateTime.Properties.ReadOnly = true;
            this.textEditCreateTime.Size = new System.Drawing.Size(279, 21);
            this.textEditCreateTime.TabIndex = 6;
            // 
            // comboBoxEditAlterType
            // 
            this.comboBoxEditAlterType.EditValue = "新测";
            this.comboBoxEditAlterType.Location = new System.Drawing.Point(78, 37);
            this.comboBoxEditAlterType.Name = "comboBoxEditAlterType";
            this.comboBoxEditAlterType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditAlterType.Properties.Items.AddRange(new object[] {
            "新测",
            "补测",
            "修改"});
            this.comboBoxEditAlterType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.comboBoxEditAlterType.Size = new System.Drawing.Size(278, 21);
            this.comboBoxEditAlterType.TabIndex = 10;
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelControl2.Location = new System.Drawing.Point(1, 15);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(7, 14);
            this.labelControl2.TabIndex = 11;
            this.labelControl2.Text = "*";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelControl3.Location = new System.Drawing.Point(1, 73);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(7, 14);
            this.labelControl3.TabIndex = 12;
            this.labelControl3.Text = "*";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(11, 215);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(60, 14);
            this.labelControl4.TabIndex = 13;
            this.labelControl4.Text = "涉及专题：";
            // 
            // lstSubjects
            // 
            this.lstSubjects.Location = new System.Drawing.Point(78, 215);
            this.lstSubjects.Name = "lstSubjects";
            this.lstSubjects.Size = new System.Drawing.Size(433, 62);
            this.lstSubjects.TabIndex = 14;
            // 
            // txtCreateUser
            // 
            this.txtCreateUser.Location = new System.Drawing.Point(77, 91);
            this.txtCreateUser.Name = "txtCreateUser";
            this.txtCreateUser.Properties.ReadOnly = true;
            this.txtCreateUser.Size = new System.Drawing.Size(279, 21);
            this.txtCreateUser.TabIndex = 15;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(11, 94);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(52, 14);
            this.labelControl5.TabIndex = 16;
            this.labelControl5.Text = "创建人员:";
            // 
            // FrmNewPrj
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(523, 318);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.txtCreateUser);
            this.Controls.Add(this.lstSubjects);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.comboBoxEditAlterType);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtPrjDes);
            this.Controls.Add(this.textEditCreateTime);
            this.Controls.Add(this.txtPrjName);
            this.Controls.Add(this.lblPrjDec);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.lblAlterType);
            this.Controls.Add(this.lblPrjName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmNewPrj";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "新建项目";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmNewPrj_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.txtPrjName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPrjDes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditCreateTime.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditAlterType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstSubjects)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCreateUser.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
