/*
 * Returns the drawing helper's temporary class vectCls as its assist object.
 */
namespace Bridador.SurveyAlter
{
    public partial class MG_IA_DRAW
    {
        /// <summary>
        /// 绘制结果所在的临时类
        /// </summary>
        public override object GetIAObj()
        {
            return vectCls;
        }
    }
}
