/*
 * Overrides the balance-class factory so this operation builds a CBalanceClassComm loaded from the
 * survey balance XML template.
 */
using Bridador.BaseOper;
using Bridador.BaseStat;

namespace Bridador.Survey
{
    internal class CBalanceOperED : CBalanceOper
    {
        protected override CBalanceClass1 CreateBlanceCls()
        {
            return new CBalanceClassComm(@"\CommSurvey\Template\Balance.xml");
        }
    }
}
