/*
 * MaxValueObj holds a group's total area, its largest area and the OID of that largest feature.
 * FrmNoUtility converts a ten-character new-style sheet number into old-style notation. It reads
 * the scale letter at index 3, a 1-based row at 4–6 and a 1-based column at 7–9, and builds the
 * old code from them.
 */
using System;

namespace Bridador.GisOper
{
    /// <summary>
    /// 一组中的面积合计与最大面积的图元
    /// </summary>
    public class MaxValueObj
    {
        public double AreaSum { get; set; }
        public double MaxArea { get; set; }
        public long MaxValOId { get; set; }
    }

    /// <summary>
    /// 图幅号：新编号(如J50D001001)转旧编号(如J-50-1)
    /// </summary>
    public static class FrmNoUtility
    {
        /// <summary>
        /// 新图幅号转旧图幅号：1:100万行号、列号，比例尺代码B～H，三位行号，三位列号；
        /// 不是新图幅号时原样返回。例：J50B001002为J-50-B，J50D002003为J-50-15，J50E002003为J-50-2-C
        /// </summary>
        public static string FrmNoNew2Old(string strNew)
        {
            // A null input becomes empty, fails the length check below and is returned unchanged
            // as null.
            string s = (strNew ?? "").Trim().ToUpperInvariant();
            int row, col;
            // Anything that is not ten characters, has no leading letter, has non-numeric row or
            // column digits, or has a row or column below 1 is returned untouched.
            if (s.Length != 10 || !char.IsLetter(s[0]) || !int.TryParse(s.Substring(4, 3), out row) || !int.TryParse(s.Substring(7, 3), out col) || row < 1 || col < 1)
            {
                return strNew;
            }
            // The base is the letter, a dash and the two zone digits, for example "J-50".
            string strBase = s[0] + "-" + s.Substring(1, 2);
            // Row and column are made zero-based, so J50D002003 gives r=1, c=2, and case D yields
            // 1*12+2+1 = 15.
            int r = row - 1, c = col - 1;
            switch (s[3])
            {
                case 'B':
                    // The 2x2 grid is lettered A–D row by row, so row 1, column 2 gives 'A'+0+1 =
                    // 'B'.
                    return string.Format("{0}-{1}", strBase, (char)('A' + r * 2 + c));
                case 'C':
                    return string.Format("{0}-[{1}]", strBase, r * 4 + c + 1);
                case 'D':
                    return string.Format("{0}-{1}", strBase, r * 12 + c + 1);
                case 'E':
                    // The parent 1:100,000 sheet comes from halving r and c, and the letter picks
                    // the quadrant inside it. For J50E002003, No10W(0,1) is 2 and the letter is
                    // 'A'+2+0 = 'C', giving J-50-2-C.
                    return string.Format("{0}-{1}-{2}", strBase, No10W(r / 2, c / 2), (char)('A' + (r % 2) * 2 + c % 2));
                case 'F':
                    // Four rows per 1:100,000 sheet: r/2%2 and c/2%2 pick the letter quadrant, and
                    // r%2 and c%2 pick digits 1–4 inside it.
                    return string.Format("{0}-{1}-{2}-{3}", strBase, No10W(r / 4, c / 4), (char)('A' + (r / 2 % 2) * 2 + c / 2 % 2), (r % 2) * 2 + c % 2 + 1);
                case 'G':
                    // An 8x8 grid inside each 1:100,000 sheet is numbered 1–64 in parentheses.
                    return string.Format("{0}-{1}-({2})", strBase, No10W(r / 8, c / 8), (r % 8) * 8 + c % 8 + 1);
                case 'H':
                    // 16 rows per 1:100,000 sheet: the pair r/2, c/2 picks the numbered 8x8 cell,
                    // and r%2, c%2 pick a lowercase letter a–d.
                    return string.Format("{0}-{1}-({2})-{3}", strBase, No10W(r / 16, c / 16), (r / 2 % 8) * 8 + c / 2 % 8 + 1, (char)('a' + (r % 2) * 2 + c % 2));
                // Any other scale letter, including 'A', returns the input unchanged.
                default:
                    return strNew;
            }
        }

        /// <summary>1:10万图幅在1:100万图幅中的序号(12行12列)</summary>
        private static int No10W(int r, int c)
        {
            return r * 12 + c + 1;
        }
    }
}
