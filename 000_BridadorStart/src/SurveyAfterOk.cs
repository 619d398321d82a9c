using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Bridador.Start
{
    /// <summary>
    /// 界面以确定关闭后其调用者做的下一步：调用者不在仓库中，由启动程序代做
    /// </summary>
    public static partial class SurveyJobs
    {
        /// <summary>
        /// 各界面的下一步：以界面的值运行其操作，返回要显示的结果（文字，或要打开的窗体）
        /// </summary>
        private static readonly Dictionary<Type, Func<Form, StartContext, object>> m_dicAfterOk = new Dictionary<Type, Func<Form, StartContext, object>>
        {
        };

        /// <summary>
        /// 界面关闭后：以确定关闭且其调用者有下一步时做它并返回其结果，否则返回null
        /// </summary>
        public static object AfterOk(Form frm, StartContext context)
        {
            Func<Form, StartContext, object> step;
            return frm.DialogResult == DialogResult.OK && m_dicAfterOk.TryGetValue(frm.GetType(), out step) ? step(frm, context) : null;
        }
    }
}
