/*
 * Constructor forwards statPara to the base; BalanceArea returns false and touches no database.
 */
namespace Bridador.BaseStat
{
    public class LandUseAreaBalancer : AreaBalancer
    {
       public LandUseAreaBalancer(StatPara statPara)
           : base(statPara)
       {
       }

       public override bool BalanceArea()
       {
           return false;
       } 
 
    }
}
