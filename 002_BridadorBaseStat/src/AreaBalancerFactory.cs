/*
 * CreateAreaBalancer returns null; it constructs no balancer.
 */
using Bridador.BaseOper;

namespace Bridador.BaseStat
{
    public sealed class AreaBalancerFactory
    {
        public static AreaBalancer CreateAreaBalancer()
        {
            AreaBalancer areaUnifData = null;

             return areaUnifData;
        }
    }
}
