/*
 * BalanceArea answers false without querying anything; the constructor just hands statPara to
 * AreaBalancer.
 */
namespace Bridador.BaseStat
{
   public class PewyAreaBalancer : AreaBalancer
    {
        public PewyAreaBalancer(StatPara statPara)
            : base(statPara)
        {
        }

        public override bool BalanceArea()
        {
            return false;
        }
    }
}
