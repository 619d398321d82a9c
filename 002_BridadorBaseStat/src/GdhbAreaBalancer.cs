/*
 * BalanceArea returns false without any database work; the constructor only forwards statPara.
 */
namespace Bridador.BaseStat
{
    public class GdhbAreaBalancer : AreaBalancer
    {
        public GdhbAreaBalancer(StatPara statPara)
            : base(statPara)
        {
        }

        public override bool BalanceArea()
        {
            return false;
        }
    }
}
