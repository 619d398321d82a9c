/*
 * Does no balancing: BalanceArea returns false at once, and construction only fills the
 * AreaBalancer base.
 */
namespace Bridador.BaseStat
{
    public class JbntAreaBalancer : AreaBalancer
    {
        public JbntAreaBalancer(StatPara statPara)
            : base(statPara)
        {
        }

        public override bool BalanceArea()
        {
            return false;
        }
    }
}
