/*
 * Resets the JxEditTool editing state as a step without a progress display. It calls
 * JxEditTool.ClearAll(true), ends flashing through AlterCommonOper.EndFlash, then sets the import
 * file type back to YTP, and it always returns true.
 */
using System.Collections.Generic;
using Bridador.JxEdit;

namespace Bridador.SurveyAlter
{

    /// <summary>
    /// 清空界址点线编辑专题
    /// </summary>
    public class AO_MG_ClearJxEdit : MG_AlterOper
    {
        /// <summary>
        /// 实现类
        /// </summary>
        public AO_MG_ClearJxEdit()
        {
            m_bShowProgress = false;
        }

        /// <summary>
        /// 实现测量模式的执行专题步骤
        /// </summary>
        /// <param name="iOperCode"></param>
        /// <returns></returns>
        public override bool Oper(int iOperCode)
        {
            List<string> nLstLog = new List<string>();
            nLstLog.Add(" ");
            nLstLog.Add(string.Format("【{0}】", strStepName));

            JxEditTool.ClearAll(true);
            //切入系统之前闪烁处理
            AlterCommonOper.EndFlash();
            JxEditTool.jxFileType = JxImpFileType.YTP;
            return true;
        }
    }
}
