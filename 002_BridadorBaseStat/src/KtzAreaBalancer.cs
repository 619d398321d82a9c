/*
 * BalanceArea returns false immediately; the constructor passes statPara to AreaBalancer and does
 * nothing else.
 */
namespace Bridador.BaseStat
{
   public class KtzAreaBalancer : AreaBalancer
    {
        public KtzAreaBalancer(StatPara statPara)
            : base(statPara)
        {
        }

        public override bool BalanceArea()
        {
            return false;
        }
    }
}
