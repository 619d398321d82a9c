/*
 * Replaces whatever entries the base constructor loaded with exactly two fixed code/name pairs,
 * 1203 and 1207.
 */
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    public class CC_KCDLBM : CC_Fld
    {
        public CC_KCDLBM(string strCodeType)
            : base(strCodeType)
        {
            if (m_list != null)
            {
                m_list.Clear();
            }
            AddItem("1203", "田坎", null);

            AddItem("1207", "裸岩石砾地", null);
        }
    }
}
