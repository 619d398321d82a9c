/*
 * Village-town driver variant built from an XML path that goes straight to MG_AO_Driver; both
 * overrides only call the base implementations, so it behaves exactly like the base driver.
 */
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    public class MG_AO_Driver_VillTown : MG_AO_Driver
    {
        public MG_AO_Driver_VillTown(string strXmlpath) : base(strXmlpath) { }
        public override void g_iaTool_IAFinished()
        {
            base.g_iaTool_IAFinished();
        }
        /// <summary>
        /// 开始多地类变更
        /// </summary>
        /// <returns>成功返回1，失败或未执行返回-1</returns>
        public override int StartMultiIATool()
        {
            return base.StartMultiIATool();
        }
    }
}
