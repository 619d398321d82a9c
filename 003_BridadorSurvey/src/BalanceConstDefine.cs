/*
 * Holds one public, mutable balancing step, 0.01 by default.
 */
namespace Bridador.Survey
{
    public  static class BalanceConstDefine
    {
        public static double BalanceStep = 0.01;

    }
}
