/*
 * Drives the survey forms in-process the way a user would, then checks what each form leaves
 * behind. Each test builds a fresh sample workspace and host through NewSample, creates a form
 * with SurveyJobs.Create, sets its private controls through Member, and runs its own event
 * handlers through Press. Answer wraps every such step in a short timer that answers modal prompts
 * and records them as "caption：text", so tests can assert the exact messages shown. Results are
 * read back from the current map (Flds), from SQLite files (ReadDb) or from written files. Shared
 * configuration files in the program folder are restored by KeepFile or deleted in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.Start;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        /// <summary>
        /// 由本文件中各自的测试做其主要动作的界面（不再只打开关闭）
        /// </summary>
        private static readonly string[] m_arrScreensHelpersAndOperations = { "调查界面:FrmReSort", "调查界面:FrmStatResult", "调查界面:FrmUserDefinedStat",
            "调查界面:DLTBFactorCalcForm", "调查界面:DLTBFactorEvaluateFormMultiXzq", "调查界面:FormImportKcxsMultiXzq",
            "调查界面:DLTBRegUnionForm", "调查界面:Form_QSJXLT",
            "调查界面:Form_XXTBWidthSet", "调查界面:FormAssignKCDLInfo", "调查界面:FormAssignKCDLInfoMulti",
            "调查界面:FormBalanceArea", "调查界面:FormBalanceArea_DLTB", "调查界面:FormClipForCrossRegion", "调查界面:FormCreateGDDB",
            "调查界面:FormCreatMapSheep", "调查界面:FormDisGlobalCal", "调查界面:FormDLGMerge", "调查界面:FormRegUnion",
            "调查界面:FormExportVCT", "调查界面:FormXZQHFill", "调查界面:FrmAssignUnitCode",
            "调查界面:FrmAssignKCDLBM", "调查界面:FrmAutoLinkLines", "调查界面:FormLayerBetweenAttEva",
            "调查界面:FrmCmdSearchMutliPoly", "调查界面:FormExtendAttByCondition", "调查界面:FormDLPriority",
            "调查界面:FrmBsmSet", "调查界面:FrmAttEdit", "调查界面:FormExtendAttView", "调查界面:FormMetaEdit",
            "调查界面:FormPropertyConnection", "调查界面:FormOutPutVector",
            "调查界面:FormOutPutVector2", "调查界面:FormOutPutVector2_XJ", "调查界面:FormMain" };

        /// <summary>
        /// 在本进程中如启动程序：新建样例工作空间，建宿主应用，按宿主能给出的参数创建界面typeof(T)并显示（执行其Load）
        /// </summary>
        public static T OpenScreen<T>(out StartContext c, string strGdbDir = null) where T : Form
        {
            // The workspace must exist before the form is created, because forms read the current
            // map and business database in their constructors or Load handlers.
            c = NewSample(strGdbDir);
            // The out parameter hands the context to the caller, which needs c.Workspace to find
            // the output files and database next to the workspace.
            return OpenScreen<T>(c);
        }

        /// <summary>
        /// 如启动程序建宿主应用并打开样例工作空间（strGdbDir为改出的工作空间，见EditedSample）
        /// </summary>
        public static StartContext NewSample(string strGdbDir = null)
        {
            // 地理数据库文件夹留在进程环境中：替身按它找服务器上的库（启动程序的试运行各自另设）
            Environment.SetEnvironmentVariable("BRIDADOR_GDB_DIR", strGdbDir ?? Path.Combine(Path.GetTempPath(), "bridador_screen_" + Guid.NewGuid().ToString("N")));
            // 变更模块启动时记下其宿主的地图（GApp.g_map）：本测试如新起的程序，不沿用前一测试宿主的地图及其业务库
            Bridador.SurveyAlter.GApp.g_map = null;
            // Each call builds a new context, so state from an earlier test's host is not reused
            // apart from the process-wide variables set above.
            StartContext c = new StartContext();
            // OpenHost opens the sample workspace using the directory stored in the environment
            // variable, so that variable has to be set first.
            Program.OpenHost(c);
            // Callers use this context to open further forms on the same workspace, which lets one
            // test chain several forms over the same data.
            return c;
        }

        /// <summary>
        /// 在已打开的工作空间上创建并显示界面typeof(T)
        /// </summary>
        public static T OpenScreen<T>(StartContext c) where T : Form
        {
            // Assigned inside the lambda below, so it stays null if Create or Show throws; the
            // exception then reaches the test rather than a half-built form.
            T frm = null;
            // Creating and showing the form inside Answer means any message box raised by the
            // constructor or Load is answered rather than blocking the test thread. DoEvents runs
            // Load and any queued paint or layout messages before the caller touches the controls.
            Answer(() => { frm = (T)SurveyJobs.Create(typeof(T), c); frm.Show(); Application.DoEvents(); });
            // The form is left open; each test closes it itself or lets a handler close it.
            return frm;
        }

        /// <summary>
        /// 界面的私有成员（控件字段）
        /// </summary>
        public static TCtrl Member<TCtrl>(object frm, string strName)
        {
            // Both Public and NonPublic are requested so designer-generated private control fields
            // and public fields are found the same way. If no field of that name is found,
            // GetField returns null and the call fails with a NullReferenceException instead of a
            // named error. The cast to TCtrl throws InvalidCastException if the field holds a
            // different type.
            return (TCtrl)frm.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(frm);
        }

        /// <summary>
        /// 如用户按下按钮：调用界面自己的事件处理strHandler，其间弹出的模态窗口由answer回答（返回null时按“确定”）；
        /// 返回其间弹出的窗口“标题：内容”
        /// </summary>
        public static List<string> Press(object frm, string strHandler, Func<Form, DialogResult?> answer = null)
        {
            // The handler is found by name only. Every handler invoked here has the usual (object
            // sender, EventArgs e) signature, so the form itself is passed as the sender.
            MethodInfo method = frm.GetType().GetMethod(strHandler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            // The returned list holds the prompts in the order the timer saw them, so tests can
            // compare it with an array of expected "caption：text" strings.
            return Answer(() =>
            {
                // Reflection wraps any exception thrown by the handler, which is why it is caught
                // and unwrapped here.
                try
                {
                    // EventArgs.Empty stands in for the click arguments, so the handler must not
                    // read mouse or key details from e.
                    method.Invoke(frm, new object[] { frm, EventArgs.Empty });
                }
                catch (TargetInvocationException ex)
                {
                    // Rethrowing the inner exception through ExceptionDispatchInfo keeps its
                    // original stack trace. As a result, a failed Assert or a form's own exception
                    // surfaces to xUnit as itself, not as a TargetInvocationException.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }, answer);
        }

        /// <summary>
        /// 如用户以鼠标左键点击ctrl的中央（给出strText时点击其中显示这段文字的部分，如单选组的一项）：
        /// 按下与抬起的窗口消息交给该处最里层控件自己的鼠标处理
        /// </summary>
        public static void Click(Control ctrl, string strText = null)
        {
            // When text is given, the search walks down the control tree until it reaches the
            // control showing that text, for example one item inside a radio group.
            while (strText != null && ctrl.Text != strText)
            {
                // At each level exactly one child must either show the text or have children of
                // its own to search. Single throws if none or several qualify, which makes the
                // test fail loudly rather than click the wrong item.
                ctrl = ctrl.Controls.Cast<Control>().Single(k => k.Text == strText || k.Controls.Count > 0);
            }
            // Integer division gives the centre; for a 200×100 control the point is (100,50) in
            // its client coordinates.
            System.Drawing.Point pt = new System.Drawing.Point(ctrl.Width / 2, ctrl.Height / 2);
            // Descends to the innermost child lying under the point, because that child, not its
            // container, processes the mouse messages.
            for (Control k = ctrl.GetChildAtPoint(pt); k != null; ctrl = k, k = ctrl.GetChildAtPoint(pt))
            {
                // Converts the point into the child's coordinates. For example, (100,50) over a
                // child at Left 80, Top 40 becomes (20,10).
                pt.Offset(-k.Left, -k.Top);
            }
            // A hidden or disabled control would silently ignore the messages, so the test stops
            // here with the control's text in the failure message.
            Assert.True(ctrl.Visible && ctrl.Enabled, ctrl.Text + "不可点击");
            // Hands the innermost control and the point in its own coordinates on to
            // Click(Control, Point), which sends the button-down and button-up messages.
            Click(ctrl, pt);
        }

        /// <summary>
        /// 如用户点击复选框chk使其勾选状态为bChecked（已是时不点）
        /// </summary>
        public static void Check(DevExpress.XtraEditors.CheckEdit chk, bool bChecked)
        {
            // Clicking only when the state differs keeps the helper idempotent, since a click on
            // an already-checked box would uncheck it.
            if (chk.Checked != bChecked)
            {
                // A real click rather than setting Checked runs the form's own CheckedChanged
                // handling, the same way a user's click would.
                Click(chk);
            }
            // Confirms the click actually toggled the box; a read-only or disabled editor would
            // leave the state unchanged and fail here.
            Assert.Equal(bChecked, chk.Checked);
        }

        /// <summary>
        /// 做act，其间弹出的模态窗口（进度窗口除外，它在工作线程结束后自己关闭，或显示完成后由用户关闭）由answer回答，返回其“标题：内容”
        /// </summary>
        public static List<string> Answer(Action act, Func<Form, DialogResult?> answer = null)
        {
            // Collects every modal window the timer answers, in order, as "caption：text"; a
            // message box with no caption therefore appears as "：text".
            List<string> lstShown = new List<string>();
            // A Windows Forms timer fires on the UI thread. It keeps ticking while act is blocked
            // inside a modal window's message loop, which is what lets it reach and answer the
            // dialog from within the same thread.
            Timer timer = new Timer { Interval = 200 };
            // Every 200 ms the tick first closes finished progress windows, then answers whatever
            // modal windows are open.
            timer.Tick += (s, e) =>
            {
                // A progress window whose m_btnClose button is visible has finished and waits for
                // the user, so it is closed. One still running is left alone, since it closes
                // itself when its worker ends.
                foreach (FormProgress frm in Application.OpenForms.OfType<FormProgress>().Where(f => Member<Button>(f, "m_btnClose").Visible).ToList())
                {
                    // ToList takes a snapshot first, because closing forms changes
                    // Application.OpenForms while it is being enumerated.
                    frm.Close();
                }
                // Only modal windows are answered; progress windows are excluded so that they are
                // not given a DialogResult while their work is still running.
                foreach (Form frm in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !(f is FormProgress)).ToList())
                {
                    // The message text is read from a private field named msgbox_text when the
                    // dialog type has one. For any other dialog only the caption is recorded.
                    System.Reflection.FieldInfo fldText = frm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    // For example, a box captioned 提示 with text 确认开始平差？ is recorded as
                    // "提示：确认开始平差？".
                    lstShown.Add(frm.Text + "：" + (fldText == null ? "" : fldText.GetValue(frm)));
                    // The answer delegate may inspect or drive the dialog before it is dismissed.
                    // Returning null from it, or passing no delegate at all, falls back to OK.
                    // Setting DialogResult on a modal form closes it and returns that value from
                    // ShowDialog.
                    frm.DialogResult = (answer == null ? null : answer(frm)) ?? DialogResult.OK;
                }
            };
            // Started only after the tick handler is attached, and only just before act runs, so
            // no prompt from an earlier step can be recorded here.
            timer.Start();
            // The try/finally guarantees the timer stops even when act throws. Otherwise a stray
            // timer could answer dialogs in later steps or tests.
            try
            {
                // Runs synchronously on the calling thread; modal windows opened inside it are
                // handled only through the timer's ticks.
                act();
            }
            finally
            {
                // Disposing the timer stops it, so windows opened after this call are no longer
                // answered.
                timer.Dispose();
            }
            // An empty list means no modal window stayed open long enough to be seen by a tick
            // during act.
            return lstShown;
        }

        /// <summary>
        /// 做act，之后把文件strPath还原为做之前的样子（之前没有则删去）：程序文件夹中的配置文件为各测试共用
        /// </summary>
        public static void KeepFile(string strPath, Action act)
        {
            // The whole file is kept as bytes, so the restored copy matches the old one exactly. A
            // null snapshot records that the file did not exist.
            byte[] arrOld = File.Exists(strPath) ? File.ReadAllBytes(strPath) : null;
            // The finally block restores the file even when act or an assertion inside it throws,
            // so a failing test does not leave altered configuration for other tests.
            try
            {
                // Any configuration written by act is visible only until the restore below.
                act();
            }
            finally
            {
                // Null here means the file was absent before act ran, so whatever act created is
                // removed again.
                if (arrOld == null)
                {
                    // File.Delete does nothing if act never created the file, so this branch also
                    // works when nothing was written.
                    File.Delete(strPath);
                }
                else
                {
                    // Overwrites the file with the saved bytes, which undoes any edits act made to
                    // it.
                    File.WriteAllBytes(strPath, arrOld);
                }
            }
        }

        /// <summary>
        /// 回答地理数据库的选择数据对话框：选定（或新建的）类strUrl
        /// </summary>
        public static Func<Form, DialogResult?> ChooseData(string strUrl)
        {
            // The returned delegate is meant for Press or Answer and is called once for every
            // modal window that appears, not only for the data chooser.
            return f =>
            {
                // Only direct child controls are searched, so the dialog is recognised by a text
                // box placed directly on its surface.
                TextBox txt = f.Controls.OfType<TextBox>().FirstOrDefault();
                // Requiring a list box as well keeps ordinary message boxes and other dialogs
                // untouched. Those are still confirmed with OK through the null return below.
                if (txt != null && f.Controls.OfType<ListBox>().Any())
                {
                    // Typing the URL into the text box is enough to pick the class; a URL that
                    // does not exist yet names a new class to be created.
                    txt.Text = strUrl;
                }
                // Returning null lets Answer press OK, the same as confirming the dialog.
                return null;
            };
        }

        /// <summary>
        /// 读SQLite库中strSql的结果，每行“值,值”，行间“ | ”
        /// </summary>
        public static string ReadDb(string strDb, string strSql)
        {
            // The adapter fills the table from whatever columns the query returns, so the result
            // keeps the query's column order.
            DataTable dt = new DataTable();
            // The connection string opens the file at strDb directly, so it must be the exact path
            // of the database file.
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(strSql, "Data Source=" + strDb))
            {
                // Fill opens and closes the connection itself, so no explicit Open call is needed.
                adapter.Fill(dt);
            }
            // Two rows (a,1) and (b,2) give "a,1 | b,2"; a query returning no rows gives an empty
            // string.
            return string.Join(" | ", dt.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
        }

        /// <summary>
        /// Checks that an area sum per location unit is written to a SQLite database under the
        /// workspace's History folder, and that the saved name becomes the current result.
        /// </summary>
        [Fact]
        public void UserDefinedStatSumsAreaByClassField()
        {
            StartContext c;
            FrmUserDefinedStat frm = OpenScreen<FrmUserDefinedStat>(out c);
            CheckedListBox lstShow = Member<CheckedListBox>(frm, "checkedList_ShowFlds");
            CheckedListBox lstArea = Member<CheckedListBox>(frm, "checkedList_AreaFlds");
            lstArea.SetItemChecked(lstArea.Items.IndexOf("图斑面积"), true);
            Member<Control>(frm, "textEditSave").Text = "按座落单位";
            // 没有选分类字段：提示，不汇总
            Assert.Equal(new[] { "：请选择分类依据字段！" }, Press(frm, "btnOk_Click"));
            lstShow.SetItemChecked(lstShow.Items.IndexOf("座落单位代码"), true);
            Assert.Equal(new[] { "：自定义汇总完成" }, Press(frm, "btnOk_Click"));
            string strDb = Path.Combine(Path.GetDirectoryName(c.Workspace), "History", "汇总数据", "自定义汇总", "按座落单位", "自定义汇总数据库.db");
            // Each row is unit code and summed area; the last unit holds a single 160000 parcel,
            // and each of the other two sums to 80000.
            Assert.Equal("330102001001,80000 | 330102001002,80000 | 330102002001,160000", ReadDb(strDb, "select * from ZDYHZB order by 座落单位代码"));
            // After a successful run the result combo shows the name typed into textEditSave, so
            // the saved result becomes the current one.
            Assert.Equal("按座落单位", Member<Control>(frm, "comboBoxEdit_Result").Text);
            frm.Close();
        }

        /// <summary>
        /// Exports the user-defined summary named 按座落单位 to an Excel file next to the workspace and
        /// checks its content.
        /// </summary>
        [Fact]
        public void StatResultExportsExcel()
        {
            StartContext c;
            FrmStatResult frm = OpenScreen<FrmStatResult>(out c);
            string strXls = Path.Combine(Path.GetDirectoryName(c.Workspace), "History", "汇总数据", "自定义汇总", "按座落单位", "汇总表格.xls");
            // Answering No to "open?" keeps the exported workbook from being opened by another
            // application during the test.
            Assert.Equal(new[] { "提示：导出成功，是否打开?" }, Press(frm, "Btn_OutPutExcel_Click", f => DialogResult.No));
            string strText = File.ReadAllText(strXls);
            // The exported workbook is read as plain text, and values are checked as cell contents
            // delimited by > and <.
            Assert.Contains(">330102002001<", strText);
            Assert.Contains(">160000<", strText);
            frm.Close();
        }

        /// <summary>
        /// KeepFile guards 编号设置.xml because it sits in the program folder and is shared by every
        /// test.
        /// </summary>
        [Fact]
        public void ReSortSavesTheNumberingStep()
        {
            StartContext c;
            string strXml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "XmlConfig", "编号设置.xml");
            KeepFile(strXml, () =>
            {
                List<string> lstShown = null;
                FrmReSort frm = null;
                // The outer Answer records any prompt raised while the form opens, and the test
                // requires that none appear.
                lstShown = Answer(() => frm = OpenScreen<FrmReSort>(out c));
                Assert.Empty(lstShown);
                BaseSortNumberControl ctrl = Member<BaseSortNumberControl>(frm, "_sortControl");
                // Sets the step value inside the embedded numbering control, which is a private
                // field of the form.
                Member<Control>(ctrl, "textEdit_y").Text = "50";
                Assert.Equal(new[] { "：设置成功！" }, Press(frm, "simpleButton2_Click"));
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(strXml);
                // The saved step is looked up in the XML under the item whose sfcls attribute
                // names the protected farmland patch class.
                Assert.Equal("50", doc.SelectSingleNode("root/item[@sfcls='基本农田保护片块']/step").InnerText);
                frm.Close();
            });
        }

        /// <summary>
        /// 当前地图中图层strLyr各图元的字段值（启动程序读回结果的写法）
        /// </summary>
        public static string Flds(string strLyr, params string[] arrFlds)
        {
            // The result has one "field=value,…" group per feature joined by " | ", so tests can
            // compare a whole layer in one string.
            return SurveyOperJobs.ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls(strLyr), arrFlds);
        }

        /// <summary>
        /// Sets feature 1's coefficient to 8, a percentage, and expects the upgrade to store 0.08,
        /// that is 8 / 100.
        /// </summary>
        [Fact]
        public void FactorCalcTurnsPercentCoefficientsIntoFractions()
        {
            StartContext c;
            DLTBFactorCalcForm frm = OpenScreen<DLTBFactorCalcForm>(out c);
            AlterActTests.SetAtt("地类图斑", 1, new Dictionary<string, string> { { "扣除地类系数", "8" } });
            Control cbeField = Member<Control>(frm, "cbe_Field");
            string strField = cbeField.Text;
            // A blank field selection must stop the run with 信息不全 before any confirmation is
            // asked.
            cbeField.Text = "";
            Assert.Equal(new[] { "：信息不全！" }, Press(frm, "simpleButton1_Click"));
            cbeField.Text = strField;
            // A valid run asks for confirmation first; answering with the default OK lets the
            // upgrade go ahead.
            Assert.Equal(new[] { "提示：是否对[地类图斑]的[扣除地类系数]进行属性升级？", "：升级完成！" }, Press(frm, "simpleButton1_Click"));
            Assert.Equal("扣除地类系数=0.08 | 扣除地类系数=0.08 | 扣除地类系数=0 | 扣除地类系数=0", Flds("地类图斑", "扣除地类系数"));
            frm.Close();
        }

        /// <summary>
        /// Enters terrace and slope coefficients for the district, then assigns them to parcels
        /// through two different forms.
        /// </summary>
        [Fact]
        public void TerraceCoefficientsAreEnteredThenAssignedToParcels()
        {
            StartContext c;
            // 尚未录入田坎系数：提示，不赋值
            DLTBFactorEvaluateFormMultiXzq frmEva = OpenScreen<DLTBFactorEvaluateFormMultiXzq>(out c);
            // Without entered coefficients the assignment stops with a prompt and changes nothing.
            Assert.Equal(new[] { "：请先录入田坎系数!" }, Press(frmEva, "simpleButton3_Click"));
            frmEva.Close();

            FormImportKcxsMultiXzq frmImp = OpenScreen<FormImportKcxsMultiXzq>(c);
            DataTable dt = Member<DataTable>(frmImp, "_dtSource");
            // The import table starts with the sample district's code in its first row.
            Assert.Equal("330102", dt.Rows[0]["区域代码"]);
            dt.Rows[0]["区域代码"] = "";
            // Clearing the region code makes saving fail and name the 1-based row, here row 1 for
            // data row 0.
            Assert.Equal(new[] { "：以下行的区域代码为空:1;请修改区域或者移除后再保存!" }, Press(frmImp, "btnImport_Click"));
            dt.Rows[0]["区域代码"] = "330102";
            // Column 4 holds the coefficient; the later asserts tie row 0's 0.05 to the TT parcel
            // and row 1's 0.08 to the PD parcel.
            dt.Rows[0][4] = "0.05";
            dt.Rows[1][4] = "0.08";
            Assert.Equal(new[] { "：保存成功" }, Press(frmImp, "btnImport_Click"));

            // 旱地（坡度级别2）为坡地：取坡地的二到六度系数，坡度级别2以上的耕地赋扣除地类编码1203；坡度级别为1的清空耕地类型与系数
            AlterActTests.SetAtt("地类图斑", 2, new Dictionary<string, string> { { "耕地类型", "PD" }, { "扣除地类系数", "0" } });
            FormAssignKCDLInfoMulti frmMulti = OpenScreen<FormAssignKCDLInfoMulti>(c);
            Assert.Equal(new[] { "：扣除地类系数赋值成功，扣除地类编码赋值成功" }, Press(frmMulti, "btnSet_Click"));
            // Only parcel 2 is filled, with 0.08 and deduction code 1203; the other parcels have
            // their farmland type and coefficient cleared.
            Assert.Equal("耕地类型=,扣除地类系数=0,扣除地类编码= | 耕地类型=PD,扣除地类系数=0.08,扣除地类编码=1203 | 耕地类型=,扣除地类系数=0,扣除地类编码= | 耕地类型=,扣除地类系数=0,扣除地类编码=",
                Flds("地类图斑", "耕地类型", "扣除地类系数", "扣除地类编码"));

            // 改为梯田后逐区赋值：取梯田的系数；坡度级别为1或空的图斑清空耕地类型与系数
            AlterActTests.SetAtt("地类图斑", 2, new Dictionary<string, string> { { "耕地类型", "TT" } });
            frmEva = OpenScreen<DLTBFactorEvaluateFormMultiXzq>(c);
            ComboBox cboLyr = Member<ComboBox>(frmEva, "layerSelectCbo1");
            // The layer is chosen by selecting its exact name, which fires the combo box's
            // selection handling as a user's choice would.
            cboLyr.SelectedIndex = cboLyr.FindStringExact("地类图斑");
            Assert.Equal("地类图斑", cboLyr.Text);
            Assert.Equal(new[] { "：赋值完成！" }, Press(frmEva, "simpleButton3_Click"));
            Assert.Equal("耕地类型=,扣除地类系数=0 | 耕地类型=TT,扣除地类系数=0.05 | 耕地类型=,扣除地类系数=0 | 耕地类型=,扣除地类系数=0", Flds("地类图斑", "耕地类型", "扣除地类系数"));
            frmEva.Close();
        }

        /// <summary>
        /// Merges parcels smaller than an area limit into neighbours, on a sample edited to carry
        /// two extra fields.
        /// </summary>
        [Fact]
        public void RegUnionMergesSmallParcelsIntoNeighbours()
        {
            // 图层按二调字段（扣除类型、耕地坡度级）：样例的地类图斑加上这两个字段
            string strDir = EditedSample((s, l) => !s.StartsWith("类|地类图斑|") ? l : l == s ? l + ",扣除类型:Str,耕地坡度级:Str" : l + "||");
            StartContext c;
            DLTBRegUnionForm frm = OpenScreen<DLTBRegUnionForm>(out c, strDir);
            // With no layer URL entered the form refuses to merge.
            Assert.Equal(new[] { "提示：请选择需要合并的图层" }, Press(frm, "simpleButtonUnion_Click"));
            Member<Control>(frm, "textEdit1").Text = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL;
            // Area limit of 50000; every 40000 parcel is below it and so becomes a merge
            // candidate.
            Member<Control>(frm, "textEdit2").Text = "50000";
            // Check clicks the box, so the form's own CheckedChanged logic runs exactly as for a
            // user's click.
            Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "checkEdit2"), true);
            // 八字段都相同的相邻图斑没有；勾“不考虑地类”，按权属、座落单位代码两字段，水田并入相邻的旱地
            Assert.Equal(new[] { "：合并成功,需要再次重算椭球面积和图斑地类面积!" }, Press(frm, "simpleButtonUnion_Click"));
            // Two 40000 parcels merge in each of two pairs, leaving three features of 80000, 80000
            // and 160000.
            Assert.Equal("标识码=330102001000002,mpArea=80000 | 标识码=330102001000003,mpArea=80000 | 标识码=330102002000004,mpArea=160000", Flds("地类图斑", "标识码", "mpArea"));
            frm.Close();
        }

        /// <summary>
        /// Finds a parcel by expression, then moves it to typed coordinates.
        /// </summary>
        [Fact]
        public void BoundaryPlacementFindsThenMovesTheFeature()
        {
            StartContext c;
            Form_QSJXLT frm = OpenScreen<Form_QSJXLT>(out c);
            // An empty query condition must be rejected with a prompt.
            Assert.Equal(new[] { "：请输入查询条件!" }, Press(frm, "btnOK_Click"));
            Member<Control>(frm, "btEdit_Exp").Text = "标识码='330102002000004'";
            Assert.Empty(Press(frm, "btnOK_Click"));
            // The caption reports the layer and the found OID, 4.
            Assert.Equal("权属界线落图-地类图斑-图元OID:4", frm.Text);
            // 按坐标（横;纵）移动：图斑的标注点移到该处
            Member<Control>(frm, "txtHXZB").Text = "500600;3301200";
            // Coordinates are given as "x;y"; no prompt is expected for a successful move.
            Assert.Empty(Press(frm, "btnMove_Click"));
            MapGIS.GeoObjects.Geometry.Rect rc = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GetGeometry(4).CalRect();
            // The 400×400 square now spans 500400–500800 by 3301000–3301400, so its centre lies at
            // the entered point (500600, 3301200).
            Assert.Equal(new[] { 500400.0, 3301000, 500800, 3301400 }, new[] { rc.XMin, rc.YMin, rc.XMax, rc.YMax });
            frm.Close();
        }

        /// <summary>
        /// Computes the width of a linear parcel from its shape, after turning one parcel into a
        /// rural road.
        /// </summary>
        [Fact]
        public void LinearParcelWidthIsComputedFromShape()
        {
            // 地类图斑带线状地物宽度字段（样例中为浮点型），劳动路社区的图斑为农村道路（400×200）
            string strDir = EditedSample((s, l) => !s.StartsWith("类|地类图斑|") || l == s ? l : l.Replace("|0702|农村宅基地|", "|1006|农村道路|"));
            StartContext c;
            Form_XXTBWidthSet frm = OpenScreen<Form_XXTBWidthSet>(out c, strDir);
            Control edtExp = Member<Control>(frm, "btEdit_Exp");
            string strExp = edtExp.Text;
            // The filter is cleared to check the empty-filter prompt, then restored from the saved
            // default.
            edtExp.Text = "";
            Assert.Equal(new[] { "：筛选条件不得为空!" }, Press(frm, "btn_SetWidthInLin_Click"));
            edtExp.Text = strExp;
            Assert.Equal(new[] { "：赋值完毕" }, Press(frm, "btn_SetWidthInLin_Click"));
            // Only the road parcel, 400×200, gets a width, and it is 200, the shorter side.
            Assert.Equal("线状地物宽度= | 线状地物宽度= | 线状地物宽度=200 | 线状地物宽度=", Flds("地类图斑", "线状地物宽度"));
            frm.Close();
        }

        /// <summary>
        /// Checks that deduction info is assigned from the slope grades stored in the data
        /// dictionary.
        /// </summary>
        [Fact]
        public void DeductionInfoIsAssignedBySlopeGrade()
        {
            StartContext c;
            FormAssignKCDLInfo frm = OpenScreen<FormAssignKCDLInfo>(out c);
            // The form is opened once only to build the workspace and its data.db; it is closed
            // before the database is edited.
            frm.Close();
            // 业务库的数据字典中坡度级别的备注为“梯田系数,坡地系数”（用户的业务库所有，样例中只有地类代码）
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + Path.Combine(Path.GetDirectoryName(c.Workspace), "data.db")))
            {
                conn.Open();
                // The sample's dictionary table has no 备注 column, so it is added before the
                // remarks are inserted.
                new SQLiteCommand("ALTER TABLE BRIDADOR_DATADICTIONARY ADD COLUMN 备注 TEXT", conn).ExecuteNonQuery();
                // Each remark is "terrace coefficient,slope coefficient"; grade 2 carries 0.05 and
                // 0.12.
                new SQLiteCommand("INSERT INTO BRIDADOR_DATADICTIONARY (代码类型, 代码, 代码名称, 备注) VALUES ('坡度级别', '1', '≤2°', '0,0'), ('坡度级别', '2', '2°～6°', '0.05,0.12')", conn).ExecuteNonQuery();
            }
            AlterActTests.SetAtt("地类图斑", 2, new Dictionary<string, string> { { "耕地类型", "PD" } });
            // Reopening on the same context makes the form read the edited dictionary.
            frm = OpenScreen<FormAssignKCDLInfo>(c);
            Assert.Equal(new[] { "：扣除地类系数赋值成功，扣除地类编码赋值成功" }, Press(frm, "btnSet_Click"));
            // The PD parcel of grade 2 takes the slope value, the second number 0.12, and
            // deduction code 1203.
            Assert.Equal("耕地类型=,扣除地类系数=0,扣除地类编码= | 耕地类型=PD,扣除地类系数=0.12,扣除地类编码=1203 | 耕地类型=,扣除地类系数=0,扣除地类编码= | 耕地类型=,扣除地类系数=0,扣除地类编码=",
                Flds("地类图斑", "耕地类型", "扣除地类系数", "扣除地类编码"));
        }

        /// <summary>
        /// Spreads the difference between a district's control area and its parcel sum back onto
        /// the parcels.
        /// </summary>
        [Fact]
        public void RegionControlAreaIsBalancedOntoParcels()
        {
            // 行政区带调查面积（控制面积）：清波街道比其图斑面积之和多3（样例的面积字段不带小数位）
            string strDir = EditedSample((s, l) => l.Replace("|清波街道|00|160000|", "|清波街道|00|160003|"));
            StartContext c;
            FormBalanceArea_DLTB frm = OpenScreen<FormBalanceArea_DLTB>(out c, strDir);
            DataTable dt = Member<DataTable>(frm, "m_dt");
            // Skip(1) drops the first column. Each row reads code, name, parcel count, control
            // area, parcel sum and difference: 160003 − 160000 = 3.
            Assert.Equal("330102001,清波街道,3,160003,160000,3 | 330102002,湖滨街道,1,160000,160000,0", string.Join(" | ", dt.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray.Skip(1)))));
            // Clearing the selection sets up the "choose a district" prompt that follows.
            Press(frm, "btnClean_Click");
            Assert.Equal(new[] { "：请选择要进行平差的行政区" }, Press(frm, "simBtCal_Click"));
            Press(frm, "btnCheckAll_Click");
            // The confirmation is answered Yes; the default OK would not start the balancing.
            Assert.Equal(new[] { "提示：确认开始平差？", "：写入完毕！" }, Press(frm, "simBtCal_Click", f => DialogResult.Yes));
            // The three parcels of that district each gain 1 from the difference of 3, largest
            // area first: 40001, 40001, 80001. The other district's parcel is untouched.
            Assert.Equal("图斑面积=40001 | 图斑面积=40001 | 图斑面积=80001 | 图斑面积=160000", Flds("地类图斑", "图斑面积"));
            frm.Close();
        }

        /// <summary>
        /// Saves the balancing settings, then runs the host's follow-up step that balances from
        /// them.
        /// </summary>
        [Fact]
        public void BalanceSettingsAreSavedForTheBalancer()
        {
            // Deleted in finally because the settings file is written into the program folder
            // shared by all tests.
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "landtool", "ToolBox", "控制面积平差设置.xml");
            try
            {
                StartContext c;
                FormBalanceArea frm = OpenScreen<FormBalanceArea>(out c, EditedSample((s, l) => l.Replace("|清波街道|00|160000|", "|清波街道|00|160003|")));
                Member<Control>(frm, "comboBoxEditLayerName").Text = "行政区";
                Member<Control>(frm, "comboBoxEditAreaFld").Text = "调查面积";
                Member<Control>(frm, "comboBoxEditRegionFld").Text = "行政区代码";
                Member<Control>(frm, "comboBoxEditUnit").Text = "平方米";
                Member<Control>(frm, "comboBoxEditPointLen").Text = "2";
                Member<DevExpress.XtraEditors.ComboBoxEdit>(frm, "comBoxChose").SelectedItem = "地类图斑";
                // Adds the chosen parcel layer as a row of the settings table, which is filled in
                // below.
                Press(frm, "simBtAdd_Click");
                DataRow dr = Member<DataTable>(frm, "m_dt").Rows[0];
                dr["面积字段"] = "图斑面积";
                dr["行政代码字段"] = "座落单位代码";
                dr["面积单位"] = "平方米";
                dr["小数位数"] = "2";
                // “计算”关闭窗口，设置存入平差配置；启动程序如调用者按它平差：清波街道的控制面积多3，按面积从大到小各加1
                Press(frm, "simBtCal_Click");
                // 计算 only stores the settings and closes the form with OK; the balancing itself
                // runs in AfterOk.
                Assert.Equal(DialogResult.OK, frm.DialogResult);
                object objResult = null;
                // AfterOk does the host's follow-up work for this form, and its return value
                // describes the result.
                Assert.Equal(new[] { "：平差完毕！" }, Answer(() => objResult = SurveyJobs.AfterOk(frm, c)));
                // Same outcome as the direct balancing test: 3 is spread as +1 over the three
                // largest parcels.
                Assert.Equal("平差后：地类图斑 图斑面积=40001 | 图斑面积=40001 | 图斑面积=80001 | 图斑面积=160000", objResult);
            }
            finally
            {
                File.Delete(strCfg);
            }
        }

        /// <summary>
        /// Splits parcels that cross village boundaries and carries the configured village fields
        /// into the pieces.
        /// </summary>
        [Fact]
        public void CrossRegionClipGivesTheConfiguredFields()
        {
            // 柳翠井社区北扩到3300300，劳动路社区缩到其北：图斑3跨两村
            StartContext c;
            // In the village section every 3300200 becomes 3300300, which moves the shared
            // boundary north so that parcel 3 lies across two villages.
            FormClipForCrossRegion frm = OpenScreen<FormClipForCrossRegion>(out c, EditedSample((s, l) => s.StartsWith("类|村级调查区|") ? l.Replace("3300200", "3300300") : l));
            CheckedListBox lstLyr = Member<CheckedListBox>(frm, "checkedListBox_Lyr");
            Assert.Equal("村级调查区", Member<Control>(frm, "cboRegionLyr").Text);
            // Unchecking the only layer to be split must be rejected.
            lstLyr.SetItemChecked(0, false);
            Assert.Equal(new[] { "：[被分割图层]不能为空！" }, Press(frm, "btnOk_Click"));
            lstLyr.SetItemChecked(0, true);
            // The form only records its choices; the split happens in AfterOk.
            Assert.Empty(Press(frm, "btnOk_Click"));
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            // 启动程序按窗口给出的分割信息（区域图层、被分割图层、由区域图层带入的字段）调用 ClipForCrossRegionOper：图斑3分为两块，各取所在村
            Answer(() => SurveyJobs.AfterOk(frm, c));
            // Parcel 3's 80000 splits into two 40000 pieces, each carrying the unit code of its
            // village.
            Assert.Equal("图斑编号=1,座落单位代码=330102001001,mpArea=40000 | 图斑编号=2,座落单位代码=330102001001,mpArea=40000 | 图斑编号=3,座落单位代码=330102001001,mpArea=40000 | "
                + "图斑编号=3,座落单位代码=330102001002,mpArea=40000 | 图斑编号=4,座落单位代码=330102002001,mpArea=160000", Flds("地类图斑", "图斑编号", "座落单位代码", "mpArea"));
            // 分割前备份面积的临时字段 mpArea0 已删去
            Assert.Equal(-1, BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").Fields.IndexOf("mpArea0"));
        }

        /// <summary>
        /// Extracts the farmland parcels into a new farmland grade class beside the parcel class.
        /// </summary>
        [Fact]
        public void FarmlandGradeLayerIsExtractedFromParcels()
        {
            StartContext c;
            FormCreateGDDB frm = OpenScreen<FormCreateGDDB>(out c);
            // Without a target location the form stops with a prompt.
            Assert.Equal(new[] { "：请选择存放位置!" }, Press(frm, "simpleButton1_Click"));
            // The new class URL is the parcel class's URL with its last name replaced, so it is
            // created in the same database.
            string strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL.Replace("/地类图斑", "/耕地等别");
            Member<Control>(frm, "buttonEdit_layer").Text = strUrl;
            Assert.Equal(new[] { "：提取完成!" }, Press(frm, "simpleButton1_Click"));
            // 耕地（地类编码01开头）逐个提取，单元编号按座落单位顺次编
            Assert.Equal("地类编码=0101,单元编号=3301020010010000001,图斑地类面积=40000 | 地类编码=0103,单元编号=3301020010010000002,图斑地类面积=36800",
                SurveyOperJobs.ReadFlds((MapGIS.GeoDataBase.SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls(strUrl), "地类编码", "单元编号", "图斑地类面积"));
        }

        /// <summary>
        /// Computes the map sheets covering the district and writes them to the shared data-centre
        /// table.
        /// </summary>
        [Fact]
        public void MapSheetsAreCreatedForTheDistrict()
        {
            StartContext c;
            FormCreatMapSheep frm = OpenScreen<FormCreatMapSheep>(out c);
            DevExpress.XtraWizard.WizardControl wizard = Member<DevExpress.XtraWizard.WizardControl>(frm, "wizardControl1");
            Button btnNext = Member<Button>(wizard, "m_btnNext");
            // 配置页（行政区、标准分幅）“下一步”算出行政区所涉的图幅并列出，列表页“完成”写入图幅表：点在窗口上按钮所在处
            System.Drawing.Point ptNext = frm.PointToClient(btnNext.PointToScreen(new System.Drawing.Point(btnNext.Width / 2, btnNext.Height / 2)));
            // The first Next computes the sheets and moves to the list page without any prompt.
            List<string> lstShown = Answer(() => ClickAt(frm, ptNext));
            Assert.Same(Member<Control>(frm, "wizardPageList"), wizard.SelectedPage);
            Assert.Empty(lstShown);
            DevExpress.XtraTreeList.TreeList tree = Member<DevExpress.XtraTreeList.TreeList>(frm, "treeListMapSheet");
            Assert.Equal("H51G053001,G", string.Join(" | ", ((Bridador.BaseDC.MapSheetObjects)tree.DataSource).Select(s => s.sheetCode + "," + s.sheetScale)));
            // The tree's first node text begins with the sheet code, scale and the sheet's figures
            // as the list shows them.
            Assert.StartsWith("H51G053001    G  432000  107250  225  150", tree.Controls.OfType<TreeView>().Single().Nodes[0].Text);
            using (SQLiteConnection conn = Bridador.BaseDC.DC.DcDataBase.Open())
            {
                SQLiteCommand cmd = new SQLiteCommand("SELECT COUNT(*) FROM DC_MAPSHEET WHERE 图幅编号='H51G053001'", conn);
                // The count before writing lets the cleanup remove only the rows this test adds.
                long nOld = (long)cmd.ExecuteScalar();
                try
                {
                    Assert.Equal(new[] { "：创建成功!" }, Answer(() => ClickAt(frm, ptNext)));
                    // Finish writes exactly one more row for the sheet.
                    Assert.Equal(nOld + 1, (long)cmd.ExecuteScalar());
                }
                finally
                {
                    // 数据中心库为各测试共用：删去本测试写入的图幅
                    new SQLiteCommand("DELETE FROM DC_MAPSHEET WHERE rowid IN (SELECT rowid FROM DC_MAPSHEET WHERE 图幅编号='H51G053001' ORDER BY rowid DESC LIMIT " + ((long)cmd.ExecuteScalar() - nOld) + ")", conn).ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Recomputes the ellipsoid area into a chosen field chosen through the grid's drop-down,
        /// as a user would.
        /// </summary>
        [Fact]
        public void EllipsoidAreaIsRecomputedForTheChosenField()
        {
            // 面积字段为单精度（窗口列出单精度与整型字段）
            string strDir = EditedSample((s, l) => s.StartsWith("类|地类图斑|") && l == s ? l.Replace("图斑面积:Double", "图斑面积:Float") : l);
            // Deleted in finally because the calculation settings are stored in the shared program
            // folder.
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "landtool", "ToolBox", "椭球面积计算.xml");
            try
            {
                StartContext c;
                FormDisGlobalCal frm = OpenScreen<FormDisGlobalCal>(out c, strDir);
                // Setting the area to 1 first makes sure any passing value really comes from the
                // recomputation.
                AlterActTests.SetAtt("地类图斑", 1, new Dictionary<string, string> { { "图斑面积", "1" } });
                Member<DevExpress.XtraEditors.ComboBoxEdit>(frm, "comBoxChose").SelectedItem = "地类图斑";
                Press(frm, "simBtAdd_Click");
                // With a layer added but no field chosen, calculating must warn.
                Assert.Equal(new[] { "：没有添加需计算椭球面积的字段！" }, Press(frm, "simBtCal_Click"));
                // 如用户点表格中字段名称一格，在下拉的字段中勾面积字段，再点另一格（收起下拉）
                DevExpress.XtraGrid.GridControl grid = Member<DevExpress.XtraGrid.GridControl>(frm, "gridConEdit");
                DataGridView dgv = grid.Controls.OfType<DataGridView>().Single();
                // Clicks 5 pixels inside cell (column 1, row 0), the field-name cell, which opens
                // its checked drop-down.
                Click(dgv, dgv.GetCellDisplayRectangle(1, 0, false).Location + new System.Drawing.Size(5, 5));
                ToolStripDropDown dd = Member<ToolStripDropDown>(grid.Controls.OfType<DevExpress.XtraEditors.CheckedComboBoxEdit>().Single(), "m_dd");
                CheckedListBox lst = (CheckedListBox)((ToolStripControlHost)dd.Items[0]).Control;
                // Clicks the list item whose text is the area field, which checks it.
                Click(lst, lst.GetItemRectangle(lst.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == "图斑面积")).Location + new System.Drawing.Size(5, 5));
                // Clicking another cell closes the drop-down and commits the checked fields into
                // the table.
                Click(dgv, dgv.GetCellDisplayRectangle(0, 0, false).Location + new System.Drawing.Size(5, 5));
                Assert.Equal("图斑面积", Member<DataTable>(frm, "m_dt").Rows[0]["字段名称"]);
                Assert.Equal(new[] { "：椭球面积计算完毕！" }, Press(frm, "simBtCal_Click"));
                // Accepts ±1% around 40000 m², 39600–40400, since an ellipsoid area differs
                // slightly from the plane area.
                Assert.InRange(Convert.ToDouble(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GetAtt(1).get_FldVal("图斑面积")), 39600, 40400);
            }
            finally
            {
                File.Delete(strCfg);
            }
        }

        /// <summary>
        /// Both area fields are checked and recomputed in mu; 40000 m² ÷ 666.67 m² per mu ≈ 60 mu.
        /// </summary>
        [Fact]
        public void EllipsoidAreaIsConvertedToMuInEveryChosenField()
        {
            // 两个面积字段（单精度）都勾上，重算单位选亩：勾选的字段名以“, ”相隔，每个字段都换算为亩（图斑1为40000平方米，即60亩）
            string strDir = EditedSample((s, l) => s.StartsWith("类|地类图斑|") && l == s ? l.Replace("图斑面积:Double", "图斑面积:Float").Replace("图斑地类面积:Double", "图斑地类面积:Float") : l);
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "landtool", "ToolBox", "椭球面积计算.xml");
            try
            {
                StartContext c;
                FormDisGlobalCal frm = OpenScreen<FormDisGlobalCal>(out c, strDir);
                Member<DevExpress.XtraEditors.ComboBoxEdit>(frm, "comBoxChose").SelectedItem = "地类图斑";
                Press(frm, "simBtAdd_Click");
                DevExpress.XtraGrid.GridControl grid = Member<DevExpress.XtraGrid.GridControl>(frm, "gridConEdit");
                DataGridView dgv = grid.Controls.OfType<DataGridView>().Single();
                Click(dgv, dgv.GetCellDisplayRectangle(1, 0, false).Location + new System.Drawing.Size(5, 5));
                ToolStripDropDown dd = Member<ToolStripDropDown>(grid.Controls.OfType<DevExpress.XtraEditors.CheckedComboBoxEdit>().Single(), "m_dd");
                CheckedListBox lst = (CheckedListBox)((ToolStripControlHost)dd.Items[0]).Control;
                foreach (string strFld in new[] { "图斑面积", "图斑地类面积" })
                {
                    // Each click toggles one item, so the two fields end up checked together in
                    // the same drop-down.
                    Click(lst, lst.GetItemRectangle(lst.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == strFld)).Location + new System.Drawing.Size(5, 5));
                }
                Click(dgv, dgv.GetCellDisplayRectangle(0, 0, false).Location + new System.Drawing.Size(5, 5));
                // Sets column 2 of the grid, the unit, to 亩.
                PickV(grid, 2, "亩");
                Assert.Equal(new[] { "：椭球面积计算完毕！" }, Press(frm, "simBtCal_Click"));
                MapGIS.GeoObjects.Att.Record rcd = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GetAtt(1);
                // 59.4–60.6 is 60 mu ±1%, and each field must be converted, not only the first
                // one.
                Assert.InRange(Convert.ToDouble(rcd.get_FldVal("图斑面积")), 59.4, 60.6);
                Assert.InRange(Convert.ToDouble(rcd.get_FldVal("图斑地类面积")), 59.4, 60.6);
            }
            finally
            {
                File.Delete(strCfg);
            }
        }

        /// <summary>
        /// Leaves an unchecked layer out of the merge settings that the host then uses.
        /// </summary>
        [Fact]
        public void DlgMergeSettingsLeaveOutUncheckedLayers()
        {
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "CommSurvey", "图斑融合设置.xml");
            try
            {
                StartContext c;
                FormDLGMerge frm = OpenScreen<FormDLGMerge>(out c);
                ComboBox cboDltb = Member<ComboBox>(frm, "layerSelectComboBoxDLTB");
                cboDltb.SelectedIndex = cboDltb.FindStringExact("DLG地类图斑");
                // 不导入水域
                DataTable dt = Member<DataTable>(frm, "m_dt");
                // Exactly one row must name 水域; its import flag is cleared.
                dt.Rows.Cast<DataRow>().Single(r => (string)r[FormDLGMerge.COL_LYENAME] == "水域")[FormDLGMerge.COL_IPT] = false;
                Press(frm, "btnOK_Click");
                Assert.Equal(DialogResult.OK, frm.DialogResult);
                // 启动程序如调用者以窗口选定的图层融合
                Assert.Equal("Merge=True：地类名称=乔木林地,座落单位名称=清波街道,权属单位代码=330102001", SurveyJobs.AfterOk(frm, c));
            }
            finally
            {
                File.Delete(strCfg);
            }
        }

        /// <summary>
        /// Merges parcels with equal chosen fields into a copy saved under a new class, leaving the
        /// source layer unchanged.
        /// </summary>
        [Fact]
        public void RegUnionMergesParcelsWithEqualFieldsIntoASavedCopy()
        {
            StartContext c;
            FormRegUnion frm = OpenScreen<FormRegUnion>(out c);
            string strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL;
            // The layer and save-as choices are made in the data chooser dialog, which ChooseData
            // answers.
            Press(frm, "btnSelectLayer_Click", ChooseData(strUrl));
            Press(frm, "btnSaveAs_Click", ChooseData(strUrl.Replace("/地类图斑", "/合并结果")));
            // 相等条件只留座落单位代码：柳翠井社区的水田与旱地合并
            DataTable dt = frm.m_DataTable;
            foreach (DataRow dr in dt.Rows)
            {
                // Column 0 is the "use as equal condition" flag and column 1 the field name; only
                // the location unit code stays checked.
                dr[0] = (string)dr[1] == "座落单位代码";
            }
            // 合并目标只取水田：乔木林地旁没有水田，略过它，旱地仍并入水田
            Member<Control>(frm, "txtUnionDes").Text = "地类编码 = '0101'";
            Assert.Equal(new[] { "提示：合并后，数据不可恢复，是否继续合并？", "：合并成功" }, Press(frm, "btnUnion_Click", f => DialogResult.Yes));
            SFeatureCls sfcls = (SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls(strUrl.Replace("/地类图斑", "/合并结果"));
            // The copy holds three parcels: the paddy and dry land of one village merged into
            // 80000.
            Assert.Equal("座落单位代码=330102001002,mpArea=80000 | 座落单位代码=330102002001,mpArea=160000 | 座落单位代码=330102001001,mpArea=80000", SurveyOperJobs.ReadFlds(sfcls, "座落单位代码", "mpArea"));
            // The source class still has all 4 parcels, so the merge wrote only to the copy.
            Assert.Equal(4, BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").Count);
            // 再次合并：在另存的结果上合并，已无可并的图斑，结果中的图斑留着
            Assert.Equal(new[] { "提示：合并后，数据不可恢复，是否继续合并？", "：合并失败" }, Press(frm, "btnUnion_Click", f => DialogResult.Yes));
            // The failed run leaves the copy's 3 parcels as they were.
            Assert.Equal(3, ((SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls(strUrl.Replace("/地类图斑", "/合并结果"))).Count);
            frm.Close();
        }

        /// <summary>
        /// Exports only the chosen layers to a VCT file; KeepFile restores the shared conversion
        /// config afterwards.
        /// </summary>
        [Fact]
        public void VctFileIsExportedWithTheChosenLayers()
        {
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "VctConfig", "VCTCONV_DEFAULT3.0.xml");
            KeepFile(strCfg, () =>
            {
                StartContext c;
                FormExportVCT frm = OpenScreen<FormExportVCT>(out c);
                // Exporting without an output path must stop with a prompt.
                Assert.Equal(new[] { "：请选择保存路径！" }, Press(frm, "btnOutPut_Click"));
                // 只导出地类图斑
                foreach (DataRow dr in Member<DataTable>(frm, "m_dt").Rows)
                {
                    dr["选择"] = (string)dr["图层名称"] == "地类图斑";
                }
                string strVct = Path.Combine(Path.GetDirectoryName(c.Workspace), "导出.vct");
                Member<Control>(frm, "txtDataExportPath").Text = strVct;
                Assert.Equal(new[] { "：导出完成" }, Press(frm, "btnOutPut_Click"));
                string strText = File.ReadAllText(strVct);
                Assert.Contains("330102002000004", strText);
                // The parcel's code must appear, and the other code checked here must not.
                Assert.DoesNotContain("330102002100001", strText);
            });
        }

        /// <summary>
        /// Pads region codes with zeros to 19 digits in the layers and fields named by the padding
        /// configuration.
        /// </summary>
        [Fact]
        public void RegionCodesArePaddedWithZeros()
        {
            StartContext c;
            FormXZQHFill frm = OpenScreen<FormXZQHFill>(out c);
            Assert.Equal(new[] { "：补零完毕！" }, Press(frm, "btnFillZero_Click"));
            // 行政区划补零配置中的图层与字段补足19位
            Assert.Equal("权属单位代码=3301020010010000000,座落单位代码=3301020010010000000", Flds("地类图斑", "权属单位代码", "座落单位代码").Split('|')[0].Trim());
            // The third feature of the village layer is checked after the same padding.
            Assert.Equal("座落单位代码=3301020020010000000", Flds("村级调查区", "座落单位代码").Split('|')[2].Trim());
        }

        /// <summary>
        /// Numbers farmland grade units separately within each village.
        /// </summary>
        [Fact]
        public void GradeUnitsAreNumberedPerVillage()
        {
            // 样例加一个耕地等别图层：柳翠井社区两个单元、劳动路社区一个
            string strDir = EditedSample((s, l) => !l.StartsWith("类|乡级图斑|") ? l : string.Join("\n", "类|耕地等别|Reg|单元编号:Str,利用等:Str",
                "POLYGON((500000 3300000,500200 3300000,500200 3300200,500000 3300200,500000 3300000))||5",
                "POLYGON((500200 3300000,500400 3300000,500400 3300200,500200 3300200,500200 3300000))||6",
                "POLYGON((500000 3300200,500400 3300200,500400 3300400,500000 3300400,500000 3300200))||6", l));
            StartContext c;
            FrmAssignUnitCode frm = OpenScreen<FrmAssignUnitCode>(out c, strDir);
            Control cboFld = Member<Control>(frm, "cmboxSetFld");
            cboFld.Text = "";
            // An empty target field must be rejected with a prompt.
            Assert.Equal(new[] { "提示：赋值字段不能为空,请重新选择！" }, Press(frm, "btnSetAll_Click"));
            cboFld.Text = "单元编号";
            Assert.Equal(new[] { "：统赋单元编号成功" }, Press(frm, "btnSetAll_Click"));
            // Numbering restarts at 0000001 for each village's units: two in one village and one
            // in the next.
            Assert.Equal("单元编号=3301020010010000001 | 单元编号=3301020010010000002 | 单元编号=3301020010020000001", Flds("耕地等别", "单元编号"));
        }

        /// <summary>
        /// Assigns a deduction code to the parcels matched by the form's default filter.
        /// </summary>
        [Fact]
        public void DeductionCodeIsAssignedByFilter()
        {
            StartContext c;
            FrmAssignKCDLBM frm = OpenScreen<FrmAssignKCDLBM>(out c);
            Control txtValue = Member<Control>(frm, "txtSetValue");
            txtValue.Text = "";
            // An empty value must be rejected.
            Assert.Equal(new[] { "提示：请输入赋值的数值！" }, Press(frm, "btnOK_Click"));
            txtValue.Text = "1203";
            // 坡度级别2以上的耕地（旱地）赋扣除地类编码
            Assert.Equal(new[] { "：赋值完毕！" }, Press(frm, "btnOK_Click"));
            // Only parcel 2 matches the default filter and receives 1203.
            Assert.Equal("扣除地类编码= | 扣除地类编码=1203 | 扣除地类编码= | 扣除地类编码=", Flds("地类图斑", "扣除地类编码"));
        }

        /// <summary>
        /// Links lines that touch end to end and have equal linking fields.
        /// </summary>
        [Fact]
        public void LinesWithEqualFieldsAreLinked()
        {
            // 线状地物加一段与农村道路首尾相接、地类编码相同的线
            string strDir = EditedSample((s, l) => s.StartsWith("类|线状地物|") && l.StartsWith("LINESTRING") ? l + "\nLINESTRING(500400 3300380,500400 3300400)|330102002100002|1006|农村道路|4|20|80|4|1|4|0|0|100000000" : l);
            StartContext c;
            FrmAutoLinkLines frm = OpenScreen<FrmAutoLinkLines>(out c, strDir);
            Member<DevExpress.XtraEditors.ComboBoxEdit>(frm, "comboBoxEditLyr").SelectedItem = "线状地物";
            // 在字段树中勾选连接字段地类编码
            TreeView tv = Member<TreeView>(Member<DevExpress.XtraTreeList.TreeList>(frm, "treeListAttType"), "m_tv");
            // Checks the tree node whose first column shows 地类编码 through the tree's underlying
            // TreeView.
            tv.Nodes.Cast<TreeNode>().Single(n => ((DevExpress.XtraTreeList.Nodes.TreeListNode)n.Tag).GetDisplayText(0) == "地类编码").Checked = true;
            Assert.Equal(new[] { "提示：连接后，数据不可恢复，是否继续连接", "：线自动连接完成" }, Press(frm, "btnLink_Click", f => DialogResult.Yes));
            // A single feature remains, and its length of 380 includes the added 20-unit segment.
            Assert.Equal("地类编码=1006,mpLength=380", Flds("线状地物", "地类编码", "mpLength"));
        }

        /// <summary>
        /// Takes attribute values from the layer that contains each parcel's label point.
        /// </summary>
        [Fact]
        public void AttributesAreTakenFromTheLayerAtEachParcelsLabel()
        {
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "landtool", "ToolBox", "根据空间位置属性赋值.xml");
            KeepFile(strCfg, () =>
            {
                StartContext c;
                FormLayerBetweenAttEva frm = OpenScreen<FormLayerBetweenAttEva>(out c);
                // Parcel 1's unit name is set wrong on purpose, so the fill has to overwrite it.
                AlterActTests.SetAtt("地类图斑", 1, new Dictionary<string, string> { { "座落单位名称", "劳动路社区" } });
                Press(frm, "btnAdd_Click");
                DataRow dr = Member<DataTable>(frm, "m_dtItems").Rows.Cast<DataRow>().Last();
                dr["是否赋值"] = true;
                dr["赋值图层"] = "地类图斑";
                dr["提取图层"] = "村级调查区";
                dr["提取规则(字段或表达式)"] = "座落单位名称";
                // A rule row without a target field is rejected.
                Assert.Equal(new[] { "提示：请输入赋值字段！" }, Press(frm, "btnExecute_Click"));
                dr["赋值字段"] = "座落单位名称";
                // Label提取：图斑标注点所在的村级调查区的座落单位名称
                Assert.Equal(new[] { "：赋值完毕！" }, Press(frm, "btnExecute_Click"));
                // Parcel 1 gets back the name of the village that contains its label point.
                Assert.Equal("座落单位名称=柳翠井社区 | 座落单位名称=柳翠井社区 | 座落单位名称=劳动路社区 | 座落单位名称=东坡路社区", Flds("地类图斑", "座落单位名称"));
            });
        }

        /// <summary>
        /// Lists parcels made of more than one part.
        /// </summary>
        [Fact]
        public void MultiPartParcelsAreListed()
        {
            // 东坡路社区的图斑为两块
            StartContext c = NewSample(EditedSample((s, l) => s.StartsWith("类|地类图斑|") && l.StartsWith("POLYGON((500400 3300000,")
                ? "MULTIPOLYGON(((500400 3300000,500800 3300000,500800 3300100,500400 3300100,500400 3300000)),((500400 3300300,500800 3300300,500800 3300400,500400 3300400,500400 3300300)))" + l.Substring(l.IndexOf('|')) : l));
            // 启动程序如用户先把地类图斑设为可编辑（激活）
            FrmCmdSearchMutliPoly frm = OpenScreen<FrmCmdSearchMutliPoly>(c);
            DevExpress.XtraTreeList.TreeList tree = Member<DevExpress.XtraTreeList.TreeList>(frm, "treeList1");
            // The column caption shows that one feature was found.
            Assert.Equal("图元(1个)", tree.Columns[0].Caption);
            // The only child node is tagged with OID 4 as a long.
            Assert.Equal(new object[] { 4L }, tree.Nodes[0].Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().Select(n => n.Tag).ToArray());
        }

        /// <summary>
        /// Queries features by condition and lists the found parcels in the extended attribute
        /// view.
        /// </summary>
        [Fact]
        public void ExtendedAttributeQueryListsTheParcelsFound()
        {
            StartContext c;
            FormExtendAttByCondition frm = OpenScreen<FormExtendAttByCondition>(out c);
            // ShowExtendAtt is private, so it is invoked directly instead of through a button
            // handler.
            MethodInfo query = typeof(FormExtendAttByCondition).GetMethod("ShowExtendAtt", BindingFlags.NonPublic | BindingFlags.Instance);
            Control txtFilter = Member<Control>(frm, "m_txtFilter");
            txtFilter.Text = "地类编码='9999'";
            // A condition that matches nothing gives a single prompt.
            Assert.Equal(new[] { "：没有满足条件的图元" }, Answer(() => query.Invoke(frm, null)));
            // 查询耕地：扩展属性浏览窗口列出各图斑的实体号与标识码
            txtFilter.Text = "地类编码 like '01%'";
            string strListed = null;
            // The view opens modally. The delegate reads its tree while it is still open, then
            // lets it close with OK.
            Answer(() => query.Invoke(frm, null), f =>
            {
                FormExtendAttView view = f as FormExtendAttView;
                if (view != null)
                {
                    strListed = string.Join(" | ", Member<DevExpress.XtraTreeList.TreeList>(view, "treeListAttType").Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>()
                        .Select(n => n.GetDisplayText(0) + "," + n.GetDisplayText(1)));
                }
                return null;
            });
            // Each pair is OID and code of a farmland parcel found by the like query.
            Assert.Equal("1,330102001000001 | 2,330102001000002", strListed);
        }

        /// <summary>
        /// Checks that the land-class priority chosen by the user decides which class a merged
        /// parcel keeps.
        /// </summary>
        [Fact]
        public void LandClassPriorityDecidesTheMergeTarget()
        {
            StartContext c = NewSample();
            // 业务库的数据字典中的一级地类代码（用户的业务库所有，样例中只有二级）
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + Path.Combine(Path.GetDirectoryName(c.Workspace), "data.db")))
            {
                conn.Open();
                // Adds the remark column before inserting the top-level 01 class into the sample
                // dictionary.
                new SQLiteCommand("ALTER TABLE BRIDADOR_DATADICTIONARY ADD COLUMN 备注 TEXT", conn).ExecuteNonQuery();
                new SQLiteCommand("INSERT INTO BRIDADOR_DATADICTIONARY (代码类型, 代码, 代码名称, 备注) VALUES ('地类代码', '01', '耕地', '')", conn).ExecuteNonQuery();
            }
            FormRegUnion frm = OpenScreen<FormRegUnion>(c);
            string strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL;
            Press(frm, "btnSelectLayer_Click", ChooseData(strUrl));
            Press(frm, "btnSaveAs_Click", ChooseData(strUrl.Replace("/地类图斑", "/合并结果")));
            foreach (DataRow dr in frm.m_DataTable.Rows)
            {
                // As in the other union test, only the location unit code is kept as an equal
                // condition.
                dr[0] = (string)dr[1] == "座落单位代码";
            }
            // 地类优先级窗口：把旱地移到右边（优先）后确定
            string strPriority = null;
            // The priority dialog is driven from inside the answer delegate while it is open
            // modally; any other dialog falls back to OK.
            Press(frm, "btnDLPriority_Click", f =>
            {
                FormDLPriority dlg = f as FormDLPriority;
                if (dlg == null)
                {
                    return null;
                }
                TreeView tvLeft = Member<TreeView>(Member<DevExpress.XtraTreeList.TreeList>(dlg, "treeLeft"), "m_tv");
                // Selects the left-tree node whose inner tag is 0103, dry land.
                tvLeft.SelectedNode = tvLeft.Nodes.Cast<TreeNode>().Single(n => ((DevExpress.XtraTreeList.Nodes.TreeListNode)n.Tag).Tag.ToString() == "0103");
                Press(dlg, "btnRight_Click");
                Press(dlg, "btnOk_Click");
                // The chosen priority is read before the dialog closes.
                strPriority = string.Join(">", dlg.m_arrDLPriority);
                return DialogResult.OK;
            });
            Assert.Equal("0103", strPriority);
            // The main form shows the priority it got back from the dialog.
            Assert.Equal("0103", Member<Control>(frm, "memDL").Text);
            Assert.Equal(new[] { "提示：合并后，数据不可恢复，是否继续合并？", "：合并成功" }, Press(frm, "btnUnion_Click", f => DialogResult.Yes));
            SFeatureCls sfcls = (SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls(strUrl.Replace("/地类图斑", "/合并结果"));
            // 水田并入优先的旱地，合并后的图斑取旱地的属性
            Assert.Equal("标识码=330102001000003,地类编码=0702,mpArea=80000 | 标识码=330102002000004,地类编码=0301,mpArea=160000 | 标识码=330102001000002,地类编码=0103,mpArea=80000",
                SurveyOperJobs.ReadFlds(sfcls, "标识码", "地类编码", "mpArea"));
        }

        /// <summary>
        /// Fills in empty identifier codes, then renumbers all of them and records the largest
        /// sequence in the business database.
        /// </summary>
        [Fact]
        public void BsmSetFillsThenRenumbersCodes()
        {
            // 业务库的数据字典中有地类图斑的要素层代码，没有线状地物的：线状地物不列出
            string strDir = EditedSample((s, l) => s.StartsWith("表|BRIDADOR_DATADICTIONARY|") && l == s ? l + "\n要素层代码|1001|地类图斑||" : l);
            StartContext c;
            FrmBsmSet frm = OpenScreen<FrmBsmSet>(out c, strDir);
            DataTable dt = Member<DataTable>(frm, "m_dtItems");
            // The single row reads checked, layer, 4 features, layer code 1001 and a status
            // message.
            Assert.Equal("True,地类图斑,4,1001,标识码不合法", string.Join(" | ", dt.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray))));
            // 补赋：空的标识码取县代码+层代码+顺序号
            AlterActTests.SetAtt("地类图斑", 2, new Dictionary<string, string> { { "标识码", "" } });
            Assert.Equal(new[] { "提示：补赋标识码完毕!" }, Press(frm, "Btn_SetParts_Click"));
            // The emptied code becomes 330102 + 1001 + 00000001.
            Assert.Equal("标识码=330102001000001 | 标识码=330102100100000001 | 标识码=330102001000003 | 标识码=330102002000004", Flds("地类图斑", "标识码"));
            // 统赋：全部重编，最大顺序号记入业务库
            Assert.Equal(new[] { "提示：统赋标识码完毕!" }, Press(frm, "Btn_SetAll_Click"));
            // Renumbering rewrites all four codes with sequences 1 to 4.
            Assert.Equal("标识码=330102100100000001 | 标识码=330102100100000002 | 标识码=330102100100000003 | 标识码=330102100100000004", Flds("地类图斑", "标识码"));
            Assert.Equal("00000004", dt.Rows[0]["标识码最大顺序号"]);
            // The table keeps the layer, the field and the last code issued.
            Assert.Equal("地类图斑,BSM,330102100100000004", ReadDb(Path.Combine(Path.GetDirectoryName(c.Workspace), "data.db"), "select * from MaxNo_Distribute"));
            frm.Close();
        }

        /// <summary>
        /// Fills the units from the label point when the form opens, and saves edits only after the
        /// check passes.
        /// </summary>
        [Fact]
        public void AttEditFillsUnitsThenSavesAfterTheCheck()
        {
            // 图斑1改为建设用地（农村宅基地）
            StartContext c = NewSample(EditedSample((s, l) => l.Replace("|1|0101|水田|", "|1|0702|农村宅基地|")));
            // 如启动程序交给它地类图斑的图元、可编辑：打开时座落与权属单位取标注点所在行政区，作为改动显示，按“确定”才存入
            FrmAttEdit frm = OpenScreen<FrmAttEdit>(c);
            // Opening changes parcel 3's units in the grid only; the layer still shows its values
            // from the sample.
            Assert.Equal("座落单位代码=330102001002,权属单位名称=劳动路社区", Flds("地类图斑", "座落单位代码", "权属单位名称").Split('|')[2].Trim());
            // 改描述说明，在记录树中点选图斑2（图斑1的改动留下）再改其描述说明后保存：建设用地带扣除地类系数，检核提示；选“是”（重新编辑）不保存，选“否”照存并关闭
            EntityProUserCtrl ctrl = Member<EntityProUserCtrl>(frm, "m_entityProUserCtrl");
            DataTable dt = (DataTable)Member<DevExpress.XtraGrid.GridControl>(ctrl, "entityProGridCtrl").DataSource;
            DevExpress.XtraGrid.Views.Grid.GridView view = Member<DevExpress.XtraGrid.Views.Grid.GridView>(ctrl, "entityProGridView");
            // Finds the row of the description field in the property grid.
            int n = dt.Rows.Cast<DataRow>().ToList().FindIndex(r => r["属性字段名"].ToString() == "描述说明");
            TreeView tv = AlterActTests.AllControls(ctrl).OfType<TreeView>().Single();
            view.FocusedRowHandle = n;
            view.SetRowCellValue(n, "属性值", "窗口中改");
            view.FocusedRowHandle = 0;
            // Clicks the second child of the first tree node, parcel 2; the edit made to parcel 1
            // stays pending.
            Click(tv, tv.Nodes[0].Nodes[1].Bounds.Location + new System.Drawing.Size(5, 5));
            view.FocusedRowHandle = n;
            view.SetRowCellValue(n, "属性值", "图斑2改");
            view.FocusedRowHandle = 0;
            string strErr = null;
            // The check dialog's memo is read, then answered Yes (keep editing), so nothing is
            // saved.
            Press(frm, "btnSave_Click", f => { strErr = Member<Control>(f, "memoEdit1").Text; return DialogResult.Yes; });
            Assert.Contains("变更建设用地时,【扣除地类系数】不可填写", strErr);
            // Parcel 1's description is still empty after choosing Yes.
            Assert.Equal("", BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").GetAtt(1).GetFldToStr("描述说明"));
            // Answering No saves despite the check message and closes the form.
            Press(frm, "btnSave_Click", f => DialogResult.No);
            Assert.Equal("描述说明=窗口中改 | 描述说明=图斑2改 | 描述说明= | 描述说明=", Flds("地类图斑", "描述说明"));
            // Only now does parcel 3 get the label-point units stored.
            Assert.Equal("座落单位代码=330102001,权属单位名称=清波街道", Flds("地类图斑", "座落单位代码", "权属单位名称").Split('|')[2].Trim());
            Assert.False(frm.Visible);
        }

        /// <summary>
        /// Leaves the units unchanged when the editor is cancelled or opened with the constructor's
        /// third argument false.
        /// </summary>
        [Fact]
        public void AttEditLeavesTheUnitsWhenCancelledOrViewOnly()
        {
            StartContext c = NewSample();
            // The unit values before opening, used for comparison.
            string strUnits = Flds("地类图斑", "座落单位代码", "权属单位名称");
            // 可编辑打开后按“取消”；只读打开后关闭：座落与权属单位都不改
            FrmAttEdit frm = OpenScreen<FrmAttEdit>(c);
            Press(frm, "btnCancel_Click");
            Assert.Equal(strUnits, Flds("地类图斑", "座落单位代码", "权属单位名称"));
            // The form is built directly on all OIDs of the layer with the third argument false.
            frm = new FrmAttEdit(BaseGlobalOper.bridadorMapCurGetLayer("地类图斑"), BaseClsOper.bridadorGetOidsByExp(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑")), false);
            Answer(() => { frm.Show(); Application.DoEvents(); });
            frm.Close();
            Assert.Equal(strUnits, Flds("地类图斑", "座落单位代码", "权属单位名称"));
        }

        /// <summary>
        /// Shows the extended attribute record of the focused parcel.
        /// </summary>
        [Fact]
        public void ExtendAttViewShowsTheFocusedParcelsRecord()
        {
            // 样例的地类图斑扩展属性表：图斑2有一条
            StartContext c;
            FormExtendAttView frm = OpenScreen<FormExtendAttView>(out c);
            DevExpress.XtraTreeList.TreeList tree = Member<DevExpress.XtraTreeList.TreeList>(frm, "treeListAttType");
            Assert.Equal("图斑扩展属性扩展属性浏览", frm.Text);
            DevExpress.XtraTab.XtraTabControl tab = Member<DevExpress.XtraTab.XtraTabControl>(frm, "xtraTabCtrlEx");
            Assert.Equal("图斑扩展属性", tab.TabPages.Cast<DevExpress.XtraTab.XtraTabPage>().Single().Text);
            // 选中图斑2：表格显示其扩展属性；选中图斑3（没有记录）：只带其标识码的新记录
            tree.FocusedNode = tree.Nodes[1];
            ucExtendAttGridControl grid = (ucExtendAttGridControl)tab.TabPages[0].Controls[0];
            Assert.Equal("旱作,330102001000002", grid.CurrentRecord.GetFldToStr("种植属性名称") + "," + grid.CurrentRecord.GetFldToStr("标识码"));
            tree.FocusedNode = tree.Nodes[2];
            // Parcel 3 has no record, so the grid shows a new one holding only its code.
            Assert.Equal(",330102001000003", grid.CurrentRecord.GetFldToStr("种植属性名称") + "," + grid.CurrentRecord.GetFldToStr("标识码"));
            frm.Close();
        }

        /// <summary>
        /// Adds a content description to a metadata file and saves it.
        /// </summary>
        [Fact]
        public void MetaEditAddsAContentDescriptionAndSaves()
        {
            StartContext c = NewSample();
            // 成果目录的元数据文件夹中用户的元数据文件（含必需的各节）
            string strXml = Bridador.MGBaseSurvey.OutPutDirManager.GetFilePathbyFileName("成果元数据.xml", null, "I", null, "");
            // Writes a minimal metadata file into the output directory with the sections the
            // editor needs.
            File.WriteAllText(strXml, "<MD_Metadata><标识信息><名称>上城区</名称></标识信息><数据质量信息/><空间参照系统信息/><内容信息><MD_NMRS/></内容信息><分发信息/><MD_元数据/></MD_Metadata>");
            try
            {
                FormMetaEdit frm = OpenScreen<FormMetaEdit>(c);
                // Backslashes are compared as forward slashes because the form shows the path that
                // way.
                Assert.Equal(strXml.Replace('\\', '/'), Member<Control>(frm, "btnEditMetaXmlPath").Text);
                // 在“标识信息”上添加内容描述：失败；在“内容信息”上：添加，保存写入文件
                DevExpress.XtraTreeList.TreeList tree = Member<DevExpress.XtraTreeList.TreeList>(frm, "treeListMetaInfo");
                // The first child is the 标识信息 section, where adding a content description must
                // fail.
                tree.FocusedNode = tree.Nodes[0].Nodes[0];
                Assert.Equal(new[] { "：[添加内容描述节点]失败!" }, Press(frm, "toolStripMenuItemAddNrmsNode_Click"));
                // The fourth child is 内容信息, where it must succeed.
                tree.FocusedNode = tree.Nodes[0].Nodes[3];
                Assert.Equal(new[] { "：[添加内容描述节点]成功!" }, Press(frm, "toolStripMenuItemAddNrmsNode_Click"));
                Assert.Equal(new[] { "：完成元数据编辑!" }, Press(frm, "simpleBtnSave_Click"));
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(strXml);
                // The new description is inserted before the existing MD_NMRS element.
                Assert.Equal("<MD_内容描述><图层名称 /><要素类型名称 /><属性列表><字段名称 /></属性列表></MD_内容描述><MD_NMRS />", doc.SelectSingleNode("MD_Metadata/内容信息").InnerXml);
                frm.Close();
            }
            finally
            {
                File.Delete(strXml);
            }
        }

        /// <summary>
        /// Upgrades a layer to the standard structure held in the template database.
        /// </summary>
        [Fact]
        public void PropertyConnectionUpgradesTheLayerToTheStandardStructure()
        {
            StartContext c = NewSample();
            // 专题模板库中宗地的标准结构ZD，别名为图层名
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + Path.Combine(MapGIS.GeoDataBase.Server.GdbDir, "SurveyTable.hdf")))
            {
                conn.Open();
                // The template class ZD is given the layer's name as its alias, so the two can be
                // matched.
                new SQLiteCommand("UPDATE gdb_xcls SET alias='宗地' WHERE name='ZD'", conn).ExecuteNonQuery();
            }
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "landtool", "ToolBox", "数据结构升级映射配置.xml");
            try
            {
                // 如新建项目窗口所建：取当前地图的图层，按钮只记下所选，升级由其后的DataProImport做
                FormPropertyConnection frm = OpenScreen<FormPropertyConnection>(c);
                // Each field maps to its standard counterpart; PRJ_LOCK maps to an empty name,
                // having none.
                Assert.Equal("标识码>标识码,宗地代码>宗地代码,权利人名称>权利人名称,FROM_STATEID>FROM_STATEID,TO_STATEID>TO_STATEID,PRJ_LOCK>",
                    string.Join(",", ((Dictionary<string, string>)Member<System.Collections.Hashtable>(frm, "m_hashtLayerAll")["宗地"]).Select(kv => kv.Key + ">" + kv.Value)));
                // 升级宗地并清除标准中没有的字段
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode n in Member<DevExpress.XtraTreeList.TreeList>(frm, "treeList3").Nodes)
                {
                    // Only the 宗地 node stays checked.
                    n.CheckState = n.GetDisplayText(0) == "宗地" ? CheckState.Checked : CheckState.Unchecked;
                }
                Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "chkClear"), true);
                // The form only records the choices; the upgrade runs in AfterOk.
                Assert.Empty(Press(frm, "btnOk_Click"));
                Assert.Equal(DialogResult.OK, frm.DialogResult);
                // 启动程序如新建项目升级：宗地取标准结构（加要素代码、座落单位代码、ID，去PRJ_LOCK），原值留下
                object objResult = null;
                Answer(() => objResult = SurveyJobs.AfterOk(frm, c));
                // The layer gains the standard fields and loses PRJ_LOCK.
                Assert.Equal("已升级：宗地 字段 mpLayer,mpArea,mpPerimeter,标识码,要素代码,宗地代码,座落单位代码,权利人名称,ID,FROM_STATEID,TO_STATEID", objResult);
                // Existing values stay, and the added field is empty.
                Assert.Equal("标识码=330102001000100001,要素代码=,宗地代码=330102001001JA00001", Flds("宗地", "标识码", "要素代码", "宗地代码"));
            }
            finally
            {
                File.Delete(strCfg);
            }
        }

        /// <summary>
        /// Passes the chosen layers on for export and marks them as exported in the config.
        /// </summary>
        [Fact]
        public void OutPutVectorHandsOnTheChosenLayersAndMarksThemInTheConfig()
        {
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "VctConfig", "VCTCONV_DEFAULT.xml");
            KeepFile(strCfg, () =>
            {
                StartContext c;
                FormOutPutVector frm = OpenScreen<FormOutPutVector>(out c);
                DataTable dt = Member<DataTable>(frm, "m_dt");
                foreach (DataRow dr in dt.Rows)
                {
                    dr["选择"] = false;
                }
                // With every layer unchecked the form stops with a prompt.
                Assert.Equal(new[] { "：请选择汇交成果图层" }, Press(frm, "btnOutPut_Click"));
                // 只汇交地类图斑与坡度图，成果年份改为2025（输出路径随之），窗口取行政区图层的代码与名称；确定后启动程序如其调用者
                // SurveyToolOper.OutPutVectorOper 输出VCT，配置中只有这两层导出
                dt.Rows.Cast<DataRow>().ToList().ForEach(r => r["选择"] = (string)r["图层名称"] == "地类图斑" || (string)r["图层名称"] == "坡度图");
                Member<Control>(frm, "textEditYear").Text = "2025";
                // Removes an earlier output at the shown path; File.Delete does nothing if there
                // is none.
                File.Delete(Member<Control>(frm, "buttonEditSavePath").Text);
                // No prompt is expected; the form only closes and hands its choices on.
                Assert.Empty(Press(frm, "btnOutPut_Click"));
                Assert.Equal(new[] { "：输出汇交矢量成果成功" }, Answer(() => SurveyJobs.AfterOk(frm, c)));
                Assert.Equal("330102000000,上城区,2025,地类图斑|坡度图,VCT3", string.Join(",", frm.vecInfo.XzqCode, frm.vecInfo.XzqName, frm.vecInfo.Year, string.Join("|", frm.vecInfo.lstLyrName), frm.vecInfo.OutType));
                Assert.EndsWith(@"\330102\2025\I\矢量数据\LANDUSE.vct", frm.vecInfo.strOutputPath);
                // Only the two chosen layers carry export=1 in the config.
                Assert.Equal("行政区=0,行政区界线=0,村级调查区=0,地类图斑=1,线状地物=0,界址线=0,界址点=0,坡度图=1",
                    string.Join(",", System.Xml.Linq.XDocument.Load(strCfg).Descendants().Where(x => x.Attribute("export") != null).Select(x => x.Attribute("feature").Value + "=" + x.Attribute("export").Value)));
                // Carriage returns are stripped so the checks below can use "\n" alone.
                string strVct = File.ReadAllText(frm.vecInfo.strOutputPath).Replace("\r", "");
                Assert.Contains("\n2001010100,地类图斑,Polygon,0,DLTB\n1000780000,坡度图,Polygon,0,PDT\nFeatureCodeEnd", strVct);
                Assert.Contains("\nPDT\n1,\"2\",0,100000000\n2,\"4\",0,100000000\nTableEnd", strVct);
            });
        }

        /// <summary>
        /// Runs both the district and county export forms, comparing their formats, output files
        /// and written layer files.
        /// </summary>
        [Theory]
        [InlineData("FormOutPutVector2", "VCT3:地类图斑:LANDUSE.vct,MDB:地类图斑:LANDUSE.mdb,FileGDB:坡度图:330102PDT.gdb", "VCT3,MDB,FileGDB", "")]
        [InlineData("FormOutPutVector2_XJ", "MDB:地类图斑:矢量数据,SHAPE:地类图斑:矢量数据", "", "地类图斑.mdb,地类图斑.shp,地类图斑.prj")]
        public void OutPutVector2HandsOnEachChosenFormat(string strForm, string strExpected, string strWritten, string strLyrWritten)
        {
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "VctConfig", "VCTCONV_DEFAULT.xml");
            KeepFile(strCfg, () =>
            {
                StartContext c = NewSample();
                // The form type is looked up by name in the assembly that holds FormOutPutVector2.
                Type type = typeof(FormOutPutVector2).Assembly.GetType("Bridador.Survey." + strForm);
                Form frm = null;
                Answer(() => { frm = (Form)SurveyJobs.Create(type, c); frm.Show(); });
                foreach (DataRow dr in Member<DataTable>(frm, "m_dt").Rows)
                {
                    dr["选择"] = (string)dr["图层名称"] == "地类图斑";
                }
                // 县级的窗口（_XJ）不显示VCT3.0
                DevExpress.XtraEditors.CheckEdit chkVct3 = Member<DevExpress.XtraEditors.CheckEdit>(frm, "chkVCT3");
                // The VCT3 box is checked only where it is visible.
                if (chkVct3.Visible)
                {
                    Check(chkVct3, true);
                }
                // 还没有汇总库时要导出标准汇总表格：提示先汇总
                Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "chkBztjbb"), true);
                // A standard summary table cannot be exported before a summary exists.
                Assert.Equal(new[] { "：要导出权属单位代码表或标准汇总表格需要先进行汇总操作!" }, Press(frm, "btnOutPut_Click"));
                Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "chkBztjbb"), false);
                Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "chkEditQsdwdmb"), false);
                Assert.Empty(Press(frm, "btnOutPut_Click"));
                Assert.Equal(DialogResult.OK, frm.DialogResult);
                // Each entry pairs a format with its layers and its output path.
                List<VectorInfo> lst = (List<VectorInfo>)type.GetProperty("LstVectorInfo").GetValue(frm);
                // Backslashes are turned into slashes before GetFileName so that the name is found
                // the same way for either separator.
                Assert.Equal(strExpected, string.Join(",", lst.Select(v => v.OutType + ":" + string.Join("|", v.lstLyrName) + ":" + Path.GetFileName(v.strOutputPath.Replace('\\', '/')))));
                Assert.All(lst, v => Assert.Equal("330102000000", v.XzqCode));
                Assert.Equal("行政区=0,行政区界线=0,村级调查区=0,地类图斑=1,线状地物=0,界址线=0,界址点=0,坡度图=0",
                    string.Join(",", System.Xml.Linq.XDocument.Load(strCfg).Descendants().Where(x => x.Attribute("export") != null).Select(x => x.Attribute("feature").Value + "=" + x.Attribute("export").Value)));
                // 启动程序按窗口给出的各项成果输出：VCT与MDB文件、坡度图的文件地理数据库（文件夹）写到成果目录；县级窗口给出成果目录中的
                // 导出文件夹（以反斜杠连接），各图层按其名称写到成果目录（比例尺I）的矢量数据中（Shape带其参照系的投影文件）
                string[] arrLyrFile = new[] { "地类图斑.mdb", "地类图斑.shp" }.Select(s => Bridador.MGBaseSurvey.OutPutDirManager.GetFilePathbyFileName(s, null, "I", null, "")).ToArray();
                arrLyrFile = arrLyrFile.Concat(new[] { Path.ChangeExtension(arrLyrFile[1], ".prj") }).ToArray();
                // Outputs from earlier runs are deleted so the existence checks below only see
                // files written now.
                foreach (string strFile in lst.Select(v => v.strOutputPath).Concat(arrLyrFile).Where(File.Exists))
                {
                    File.Delete(strFile);
                }
                // 文件地理数据库是文件夹
                Func<VectorInfo, bool> written = v => File.Exists(v.strOutputPath) || v.OutType == OutPutVecType.FileGDB && Directory.Exists(v.strOutputPath);
                // Old geodatabase folders are removed with their contents.
                lst.Where(v => v.OutType == OutPutVecType.FileGDB && written(v)).ToList().ForEach(v => Directory.Delete(v.strOutputPath.Replace('\\', '/'), true));
                Assert.Equal(new[] { "：输出汇交矢量成果成功" }, Answer(() => SurveyJobs.AfterOk(frm, c)));
                // Lists the formats whose output was written; for the county form this is empty.
                Assert.Equal(strWritten, string.Join(",", lst.Where(written).Select(v => v.OutType)));
                // Lists the per-layer files written into the output directory.
                Assert.Equal(strLyrWritten, string.Join(",", arrLyrFile.Where(File.Exists).Select(Path.GetFileName)));
            });
        }

        /// <summary>
        /// Writes all layers to a new file geodatabase, and the slope map to its own geodatabase.
        /// </summary>
        [Fact]
        public void OutPutVector2WritesTheFileGdbAndTheSlopeMap()
        {
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "VctConfig", "VCTCONV_DEFAULT.xml");
            KeepFile(strCfg, () =>
            {
                StartContext c;
                FormOutPutVector2 frm = OpenScreen<FormOutPutVector2>(out c);
                // 成果目录（比例尺I）矢量数据中的GDB与坡度图的330102PDT.gdb：先删去前次的输出
                string strDir = Path.GetDirectoryName(Bridador.MGBaseSurvey.OutPutDirManager.GetFilePathbyFileName("LANDUSE.mdb", Member<Control>(frm, "textEditYear").Text, "I", "330102", "").Replace('\\', '/'));
                string[] arrGdb = { strDir + "/GDB", strDir + "/330102PDT.gdb" };
                arrGdb.Where(Directory.Exists).ToList().ForEach(s => Directory.Delete(s, true));
                // 原格式数据选GDB（坡度图数据默认为GDB），全部图层，不输出VCT与要先汇总的表格
                Click(Member<DevExpress.XtraEditors.RadioGroup>(frm, "radioGroupOtherDataTypes"), "GDB");
                Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "chkVCT3"), false);
                Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "chkBztjbb"), false);
                Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "chkEditQsdwdmb"), false);
                Assert.Empty(Press(frm, "btnOutPut_Click"));
                // 窗口给出的GDB还不存在：输出新建它为文件地理数据库（已有的文件夹按地理数据库打开）
                Assert.False(Directory.Exists(arrGdb[0]));
                Assert.Equal(new[] { "：输出汇交矢量成果成功" }, Answer(() => SurveyJobs.AfterOk(frm, c)));
                // The main geodatabase holds every class, and the separate one holds only PDT.
                Assert.Equal("CJDCQ,DLTB,JZD,JZX,PDT,XZDW,XZQ,XZQJX | PDT", string.Join(" | ", arrGdb.Select(g => string.Join(",", Bridador.BaseArcFileGDB.FileGDBTool.GetFileGDBAllClasses(g, "Feature Class")))));
                // 各层的图元：地类图斑的地类编码，单独输出的坡度图的坡度级别
                Func<string, string, string, string> read = (g, t, f) => string.Join(",", Esri.FileGDB.Geodatabase.Open(g).ExecuteSQL("select " + f + " from " + t + " order by OBJECTID").Select(r => r[f]));
                Assert.Equal("0101,0103,0702,0301 | 2,4", read(arrGdb[0], "DLTB", "地类编码") + " | " + read(arrGdb[1], "PDT", "坡度级别"));
            });
        }

        /// <summary>
        /// Checks chosen classes against a standard class and lists the findings in the progress
        /// window.
        /// </summary>
        [Fact]
        public void FormMainChecksClassesAgainstTheStandard()
        {
            StartContext c;
            FormMain frm = OpenScreen<FormMain>(out c);
            string strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL;
            // Checking before a standard class is chosen must warn.
            Assert.Equal(new[] { "：先选择标准简单要素类" }, Press(frm, "btnSelectSfclses_Click"));
            // 以地类图斑为标准（点标准简单要素类的“...”按钮选），检查地类图斑与永久基本农田图斑
            Answer(() => Click(Member<Control>(frm, "btnSelectStandardSfcls").Controls.OfType<Panel>().Single().Controls[0]), ChooseData(strUrl));
            Form frmProgress = null;
            Press(frm, "btnSelectSfclses_Click", f =>
            {
                ListBox list = f.Controls.OfType<ListBox>().FirstOrDefault();
                if (list != null)
                {
                    list.SetSelected(list.FindStringExact(strUrl), true);
                    list.SetSelected(list.FindStringExact(strUrl.Replace("/地类图斑", "/永久基本农田图斑")), true);
                }
                // Keeps the first progress window seen, so its list can be read after the run.
                frmProgress = frmProgress ?? (f is Bridador.ToolOper.ProgressControler ? f : null);
                return null;
            });
            // 样例的坐标系不在规定之内（没有检查配置时为三个国家2000带），永久基本农田图斑缺少标准的字段
            List<string[]> lstItem = Member<ListView>(frmProgress, "m_listView").Items.Cast<ListViewItem>().Select(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text).ToArray()).ToList();
            // Both classes end with a warning.
            Assert.Equal("地类图斑,ExecuteWarning | 永久基本农田图斑,ExecuteWarning", string.Join(" | ", lstItem.Select(a => a[0] + "," + a[1])));
            Assert.Contains("],不在规定的坐标系内; [mpLayer]字段符合标准", lstItem[0][2]);
            // The parcel layer itself lacks no field, since it is the standard.
            Assert.DoesNotContain("缺少字段", lstItem[0][2]);
            Assert.Contains("[永久基本农田图斑]缺少字段[标识码]; [图斑编号]字段符合标准", lstItem[1][2]);
        }
    }
}
