/*
 * Answers attribute windows the way a user would: it finds the property grid in a modal form, sets
 * one field's value and then presses OK. The same file registers this answer and its check for the
 * actions that show attribute windows. The timer in RunBehindCheck keeps calling answers while a
 * window stays open, and m_setEdited makes sure each window is edited only once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Bridador.Start;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        /// <summary>
        /// 在属性窗口中改的字段与值
        /// </summary>
        private const string F_EDIT_FLD = "描述说明";

        /// <summary>
        /// Checks expect exactly one current parcel holding this value in F_EDIT_FLD.
        /// </summary>
        private const string F_EDIT_VAL = "属性窗口中改";

        /// <summary>
        /// 已改过值、等着按“确定”的属性窗口
        /// </summary>
        private static readonly HashSet<Form> m_setEdited = new HashSet<Form>();

        static partial void AddAttWindows()
        {
            foreach (string strAct in new[] { "显示地类图斑属性", "过滤显示属性", "显示属性窗口", "修改属性", "修改地类图斑属性", "图斑属性检查与一致性检查", "显示面积变化图斑属性" })
            {
                // The method group with one parameter fits Func<Form, bool>, so every listed
                // action edits the default field and value.
                m_dicDialog[strAct] = EditInAttWindow;
                m_dicCheck[strAct] = c =>
                {
                    Assert.Single(Current("地类图斑", F_EDIT_FLD + "='" + F_EDIT_VAL + "'"));
                };
            }
            // 测点测段用地的城镇村代码、宗地的权利人名称在各自的属性窗口中改
            m_dicDialog["增加测点测段用地"] = f => EditInAttWindow(f, "城镇村代码", "330102001002");
            m_dicCheck["增加测点测段用地"] = c => Assert.Single(Current("城镇村等用地", "城镇村代码='330102001002'"));
            m_dicDialog["分页显示属性"] = f => EditInAttWindow(f, "权利人名称", "李四");
            m_dicCheck["分页显示属性"] = c => Assert.Single(Current("宗地", "权利人名称='李四'"));
        }

        private static bool EditInAttWindow(Form frm)
        {
            return EditInAttWindow(frm, F_EDIT_FLD, F_EDIT_VAL);
        }

        /// <summary>
        /// 如用户：在属性窗口的属性表格中把第一个图元的字段strFld改为strVal，按“确定”（保存并关闭）；不是属性窗口时返回false
        /// </summary>
        private static bool EditInAttWindow(Form frm, string strFld, string strVal)
        {
            // The search looks through all nested controls, and a form without the property
            // control is not an attribute window.
            Bridador.SurveyAlter.EntityProUserCtrl ctrl = AllControls(frm).OfType<Bridador.SurveyAlter.EntityProUserCtrl>().FirstOrDefault();
            if (ctrl == null)
            {
                return false;
            }
            // A window that was already edited still counts as answered, so the timer does not set
            // its DialogResult while the queued OK click is pending.
            if (!m_setEdited.Add(frm))
            {
                return true;
            }
            EditAtt(ctrl, strFld, strVal);
            // 在计时器的处理返回后再按，随后弹出的提示框仍由计时器回答
            Button btnOk = AllControls(frm).OfType<Button>().First(b => b.Text == "确定");
            frm.BeginInvoke((Action)btnOk.PerformClick);
            return true;
        }

        /// <summary>
        /// 如用户：在属性控件的属性表格中把当前图元的字段strFld改为strVal
        /// </summary>
        internal static void EditAtt(Bridador.SurveyAlter.EntityProUserCtrl ctrl, string strFld, string strVal)
        {
            DevExpress.XtraGrid.Views.Grid.GridView view = ctrl.entityProGridView;
            DataTable dt = (DataTable)ctrl.entityProGridCtrl.DataSource;
            // Each grid row is a field-name and value pair, and this finds the row whose 属性字段名
            // equals strFld.
            int n = dt.Rows.Cast<DataRow>().ToList().FindIndex(r => r["属性字段名"].ToString() == strFld);
            // The row is clicked first, as a user would, before its 属性值 cell is set.
            SurveyJobTests.ClickRow(ctrl.entityProGridCtrl, n);
            view.SetRowCellValue(n, "属性值", strVal);
        }

        internal static IEnumerable<Control> AllControls(Control parent)
        {
            // The walk is depth first: each child is returned before its own descendants.
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control sub in AllControls(child))
                {
                    yield return sub;
                }
            }
        }
    }
}
