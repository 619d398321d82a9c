/*
 * One label point per farmland feature, collected and sorted by WriteJbnttbAttBh to assign
 * numbers.
 */
namespace Bridador.Survey
{
    public class SIndex_Dot
    {
        public double x
        {
            set;
            get;
        }

        public int ny
        {
            set;
            get;
        }

        public int index
        {
            set;
            get;
        }

        public long No
        {
            set;
            get;
        }
    }
}
