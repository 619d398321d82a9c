// Stand-in for DevExpress: input mask settings of a text editor.
using System;
using System.Globalization;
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
                    return Regex.IsMatch(strText, "^(?:" + EditMask + ")$");
                case MaskType.Numeric:
                    double d;
                    return strText == "-" || double.TryParse(strText, NumberStyles.Any, CultureInfo.CurrentCulture, out d);
                default:
                    return true;
            }
        }
    }
}
