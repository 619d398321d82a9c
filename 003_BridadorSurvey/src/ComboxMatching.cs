/*
 * Pairs a display name with a MatchingType; ToString returns only the name, so any text rendering
 * of the object shows the name alone.
 */
namespace Bridador.Survey
{
    public class ComboxMatching
    {
        public ComboxMatching(string strMatchingName, MatchingType matchingType)
        {
            this.StrMatchingName = strMatchingName;
            this.MatchingType = matchingType;
        }

        public string StrMatchingName { get; set; }

        public MatchingType MatchingType { get; set; }

        public override string ToString()
        {
            return StrMatchingName;
        }
    }
}
