/*
 * Builds the attribute form for a parcel's rights holders: the base property form, made read-only
 * once when the AllowModifyAtt environment variable is "false", and titled with the parcel code
 * when it is first shown.
 */
using System;
using System.Collections.Generic;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 宗地的权利人属性窗口；环境变量AllowModifyAtt为"false"时本窗口只读（随后复位为"true"）
    /// </summary>
    public class AttForm_QLR : EntityPropertiesForm
    {
        /// <summary>
        /// 宗地代码
        /// </summary>
        public string StrZZDM { get; set; }
        /// <summary>
        /// 宗地标识码
        /// </summary>
        public string StrBSM { get; set; }

        public AttForm_QLR(List<LyrParm> parmList)
            : base(parmList)
        {
            // m_bEditable is only read when the base form's Load builds the property control, so
            // setting it here in the constructor still takes effect.
            if (Environment.GetEnvironmentVariable("AllowModifyAtt") == "false")
            {
                m_bEditable = false;
                Environment.SetEnvironmentVariable("AllowModifyAtt", "true");
            }
            // StrZZDM is read at Shown, not now, so callers may set it after construction and
            // before showing the form.
            this.Shown += (s, e) => { this.Text = string.Format("宗地{0}的权利人", StrZZDM); };
        }
    }
}
