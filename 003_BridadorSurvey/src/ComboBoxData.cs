/*
 * Pairs a display string with a simple feature class so that a list control shows the item by its
 * Text through ToString.
 */
using MapGIS.GeoDataBase;

namespace Bridador.Survey
{
    internal class ComboBoxData
    {
        public string Text { get; set; }

        public SFeatureCls Value { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
