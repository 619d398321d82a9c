/*
 * Shows two fixed operations as checkable rows in a grid, runs the checked ones and writes each
 * outcome back into its row. The grid's table `m_dataTable` is built when the form loads and is
 * then shared by the select-all, invert and clear handlers, the OK handler that runs the
 * operations, and the double-click handler that shows a row's status. `ExcuteFunc` turns a row's
 * label into a confirmation step followed by a call to `GApp.g_driverobj.go`. `CreateOrOpenPrj`
 * makes sure an alteration project with a fixed name is open, opening an existing one or creating
 * it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Bridador.BaseOper;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Bridador.MGBaseSurvey;

namespace Bridador.SurveyAlter
{
    public partial class FormDLTBAttOperation : XtraForm
    {
        public FormDLTBAttOperation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns true at once if a project is already open. Otherwise it looks up the fixed
        /// project name in ALTERPRJ and opens the match, or creates a new project. It returns true
        /// only when a positive project ID was obtained and `m_openPrjObj` is set afterwards.
        /// </summary>
        public bool CreateOrOpenPrj()
        {
            if (GApp.g_alterManageObj.m_openPrjObj != null) return true;
            bool b = false;

            string prjName = "地类图斑属性更新";
            var strConnectionString = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr(Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurApplication());
            if (string.IsNullOrWhiteSpace(strConnectionString)) return false;

            long lPrjId = 0;

            CBaseOleDb dbconn = new CBaseOleDb("ALTERPRJ", strConnectionString);
            // If the connection does not open, the lookup is skipped and control goes straight to
            // creating a project.
            if (dbconn.m_bOpen)
            {
                var dr = dbconn.GetDataRow(string.Format("select PrjID from ALTERPRJ where prjName='{0}'", prjName));
                if (dr != null && dr.Length > 0)
                {
                    long lTemp = 0;
                    string strValue = string.Format("{0}", dr[0][0]);
                    // A stored ID such as "0" or a non-numeric value fails this test, so `lPrjId`
                    // stays 0 and a new project is created.
                    if (long.TryParse(strValue, out lTemp) && lTemp > 0)
                    {
                        string strCalInfo = GApp.g_alterManageObj.m_selItemInfo.strCalInfo;
                        if (!string.IsNullOrEmpty(strCalInfo))
                        {
                            // When the current selection's calc info is not allowed, the method
                            // returns false without falling back to creating a project.
                            if (!GApp.g_alterManageObj.IsAllowedOpenPrj(strCalInfo))
                            {
                                Bridador.BaseOper.DebugTool.yDebugStr(string.Format("{0}专题非调阅方式！", strCalInfo));
                                return b;
                            }
                        }

                        // If opening fails, `lPrjId` stays 0, and a second project with the same
                        // name is then created below.
                        if (GApp.g_alterManageObj.OpenPrj(lTemp))
                        {
                            GApp.g_ctrlAlter.RefreshAlterPrj(lTemp);
                            GApp.g_ctrlAlter.UpdateSelInfo(lTemp);
                            lPrjId = lTemp;
                        }
                    }
                }
                dbconn.Close();
            }

            if (lPrjId == 0)
            {
                var prjInfo = Bridador.BaseDC.BridadorDocOperator.CurSelectPrjInfo;

                // This only logs. Creation still goes ahead, with `strCalInfo` left unset.
                if ((prjInfo == null || string.IsNullOrEmpty(prjInfo.PrjName)))
                {
                    Bridador.BaseOper.DebugTool.yDebugStr("取当前专题信息失败，名称为空！判断当前为打开工程方式加载数据！");
                }

                var myPrj = new Bridador.BaseAlter.AlterPrj();
                myPrj.strName = prjName;
                myPrj.strAlterType = "新测";
                myPrj.CreateUser = Bridador.BaseRightManage.User.GetCurLoginUser();
                myPrj.prjDes = "属性更新自动新建项目";
                myPrj.strBGJLH = "";
                myPrj.CreateDate = DateTime.Now;

                if (prjInfo != null && !string.IsNullOrWhiteSpace(prjInfo.PrjName))
                {
                    myPrj.strCalInfo = prjInfo.PrjName;
                }

                if (GApp.g_alterManageObj != null)
                {
                    // The new project is added to the control only for a positive ID. If
                    // `g_alterManageObj` is null here, `lPrjId` stays 0 and the check below
                    // returns false.
                    lPrjId = GApp.g_alterManageObj.NewPrj(myPrj);
                    if (lPrjId > 0 && GApp.g_ctrlAlter != null)
                    {
                        GApp.g_ctrlAlter.InsPrj(GApp.g_alterManageObj.m_openPrjObj, 0, null);
                        GApp.g_ctrlAlter.UpdateSelInfo(lPrjId);
                    }
                }
            }

            if (lPrjId <= 0)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("项目创建失败！");
                return b;
            }
            if (GApp.g_alterManageObj.m_openPrjObj == null)
            {
                Bridador.BaseOper.DebugTool.yDebugStr("打开项目失败！");
                return b;
            }

            b = true;
            return b;
        }

        private void FormDLTBAttOperation_Load(object sender, EventArgs e)
        {
            //填充数据
            m_dataTable = new DataTable();
            m_dataTable.Columns.Add("选择", typeof(bool));
            m_dataTable.Columns.Add("功能项", typeof(string));
            m_dataTable.Columns.Add("执行状态", typeof(string));
            m_dataTable.Columns.Add("是否成功", typeof(bool));

            // Both rows start checked with status "未执行". The label text must match a case label in
            // `ExcuteFunc` exactly, or the row runs nothing and reports failure.
            m_dataTable.Rows.Add(true,"0601属性维护","未执行",false);
            m_dataTable.Rows.Add(true, "合并相邻且属性相同图斑", "未执行", false);

            // The column settings below look columns up by the names just added, so this binding
            // has to come first. The "是否成功" column only stores the result and is hidden.
            this.gridControl1.DataSource = m_dataTable;

           ((GridView)this.gridControl1.MainView).Columns["选择"].Width = 50;
           ((GridView)this.gridControl1.MainView).Columns["功能项"].OptionsColumn.AllowEdit = false;
           ((GridView)this.gridControl1.MainView).Columns["功能项"].Width = 200;
           ((GridView)this.gridControl1.MainView).Columns["执行状态"].OptionsColumn.AllowEdit = false;
           ((GridView)this.gridControl1.MainView).Columns["执行状态"].Width = 200;
           ((GridView)this.gridControl1.MainView).Columns["是否成功"].Visible = false;
        }

        /// <summary>
        /// Null until the form loads, which is why the selection handlers return early when it is
        /// null.
        /// </summary>
        private DataTable m_dataTable = null;
        private void btnCl_Click(object sender, EventArgs e)
        {
            if (m_dataTable == null) return;
            foreach (var dr in m_dataTable.Rows)
            {
                var r = dr as DataRow;
                r["选择"] = false;
            }
        }

        private void btnSelReverse_Click(object sender, EventArgs e)
        {
            if (m_dataTable == null) return;
            foreach (var dr in m_dataTable.Rows)
            {
                var r = dr as DataRow;
                // The cast relies on every row holding a bool in "选择", which the rows added at
                // load always do.
                r["选择"] = !(bool)r["选择"];
            }
        }

        private void btnSelAll_Click(object sender, EventArgs e)
        {
            if (m_dataTable == null) return;
            foreach (var dr in m_dataTable.Rows)
            {
                var r = dr as DataRow;
                r["选择"] = true;
            }
        }

        /// <summary>
        /// Statuses are reset first, so results from an earlier run do not remain on rows that are
        /// now unchecked. Checked rows then run one after another, in table order.
        /// </summary>
        private void simpleButton4_Click(object sender, EventArgs e)
        {
            foreach (var dr in m_dataTable.Rows)
            {
                var r = dr as DataRow;
                r["执行状态"] = "未执行";
            }

            //查询字段
            var sels = m_dataTable.Select("选择=true");
            // With nothing checked, the user is told to select something and no operation runs.
            if (sels == null || sels.Length == 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请先选择要执行的操作");
                return;
            }

            //根据已选择的[模块]执行对应代码
            foreach (var row in sels)
            {
                string fun = row["功能项"].ToString();
                string errorMsg = "";
                row["执行状态"] = "正在执行";
                var result = ExcuteFunc(fun, ref errorMsg);
                // A non-empty driver error message takes precedence over the return value. For
                // example, a true result with an empty message gives "执行成功", while any message is
                // shown in place of the status and marks the row unsuccessful.
                if (!string.IsNullOrWhiteSpace(errorMsg))
                {
                    row["执行状态"] = errorMsg;
                    row["是否成功"] = false;
                }
                else
                {
                    row["执行状态"] = result ? "执行成功" : "未执行或执行失败";
                    row["是否成功"] = result;
                }
            }
        }

        private void simpleButton5_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Both known labels end in the same call, `g_driverobj.go("", true)`, and differ only in
        /// the prompt shown before it. The method reports success when that call returns a value
        /// above zero.
        /// </summary>
        private bool ExcuteFunc(string strFun, ref string strErrorMsg)
        {
            // A blank label returns false before `strErrorMsg` is touched, so the caller's empty
            // string stays and the row shows "未执行或执行失败".
            if (string.IsNullOrWhiteSpace(strFun)) return false;
            strErrorMsg = "";
            Int32 resultInt = 0;

            switch (strFun)
            {
                case "0601属性维护":
                    if (GApp.g_driverobj == null) return false;
                    // Either answer goes on to run the driver; the reply only sets
                    // `GApp.bIsAutoUpdate`.
                    if (DevExpress.XtraEditors.XtraMessageBox.Show("是否将城镇村属性码标注201A/202A/203A,并且相邻图斑已变建设用地的0601地类的城镇村属性码变为201/202/203?", "询问",
                            MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        GApp.bIsAutoUpdate = true;
                    }
                    else
                    {
                        GApp.bIsAutoUpdate = false;
                    }
                    resultInt = GApp.g_driverobj.go("", true);
                    break;
                case "合并相邻且属性相同图斑":
                    if (GApp.g_driverobj == null) return false;

                    string funName = "合并相邻且属性相同的地类图斑";
                    string funContext = "        此功能用于在合并地类图斑,根据相邻且属性相同的【地类图斑】图元,合并生成新的【地类图斑】图元,并填写【图斑面积】为合并前的【地类图斑】图元的【图斑面积】之和。";
                    FrmFunIntroduce fun = new FrmFunIntroduce(funName, funContext);
                    // Cancelling the introduction dialog returns false before the driver runs,
                    // leaving the error message empty.
                    if (fun.ShowDialog() != DialogResult.OK)
                    {
                        return false;
                    }
                    resultInt = GApp.g_driverobj.go("", true);
                    break;
                default:
                    break;
            }
            // The error text is read from the static driver field for every label, including an
            // unknown one that ran nothing.
            strErrorMsg = Bridador.BaseAlter.AO_Driver.m_strErrorContent;
            return resultInt > 0;
        }

        /// <summary>
        /// Shows the full status text of the double-clicked row, such as an error message, in a
        /// dialog titled with the operation name.
        /// </summary>
        private void gridControl1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var info = gridView1.CalcHitInfo(new Point(e.X, e.Y));
            if (info == null) return;
            // Header and empty-area hits give a negative handle. The handle is used as a table
            // index, which relies on grid order matching table order; the designer turns sorting
            // off.
            if (info.RowHandle > -1 && m_dataTable.Rows.Count >= info.RowHandle + 1)
            {
                var row = m_dataTable.Rows[info.RowHandle];
                string errorMsg = row["执行状态"].ToString();
                // Rows still at "未执行" have nothing to report, so no dialog is shown for them.
                if (errorMsg != "未执行")
                {
                    string fun = row["功能项"].ToString();
                    DevExpress.XtraEditors.XtraMessageBox.Show(errorMsg, string.Format("{0}-执行结果",fun));
                }
            }
        }
    }
}
