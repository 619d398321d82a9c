// Stand-in for DevExpress: input mask settings of a text editor.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom, TimeSpan }
    public enum AutoCompleteType { Default, None, Strong, Optimistic }

    /// <summary>Input mask: which texts the editor accepts.</summary>
    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; } = "";
        public bool IgnoreMaskBlank { get; set; } = true;
        public bool ShowPlaceHolders { get; set; } = true;
        public bool UseMaskAsDisplayFormat { get; set; }
        public AutoCompleteType AutoComplete { get; set; }

        /// <summary>Whether the text may stand in the editor.</summary>
        public bool IsValid(string strText)
        {
            if (string.IsNullOrEmpty(strText) || string.IsNullOrEmpty(EditMask))
            {
                return true;
            }
            switch (MaskType)
            {
                case MaskType.RegEx:
                case MaskType.Regular:
                    // Typed text stands while it can still grow into a match (as the mask's own editor lets
                    // the user type "3" towards "3.5"): tried with up to two more characters of the mask or digits.
                    return CanGrow(strText, new Regex("^(?:" + EditMask + ")$"), (EditMask + "05a").Distinct().ToArray(), 2);
                case MaskType.Numeric:
                    double d;
                    return strText == "-" || double.TryParse(strText, NumberStyles.Any, CultureInfo.CurrentCulture, out d);
                default:
                    return true;
            }
        }

        private static bool CanGrow(string strText, Regex regex, char[] arrChars, int nMore)
        {
            return regex.IsMatch(strText) || nMore > 0 && arrChars.Any(ch => CanGrow(strText + ch, regex, arrChars, nMore - 1));
        }
    }
}
