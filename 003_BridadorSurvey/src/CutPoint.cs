/*
 * Holds a mutable point with two double coordinates and two long values, all zeroed on
 * construction.
 */
namespace Bridador.Survey
{
    public class CutPoint
    {
        public double dx;
        public double dy;
        public long lLeft;
        public long lRight;
        public CutPoint()
        {
            dx = 0.00;
            dy = 0.00;
            lLeft = 0;
            lRight = 0;
        }
    }
}
