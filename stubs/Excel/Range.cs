// Stand-in for Microsoft Excel's COM interop (Microsoft.Office.Interop.Excel): a range is a
// rectangle of a ClosedXML worksheet; values and formats go straight into that worksheet.
using System;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// 单元格区域(行列号从1开始)
    /// </summary>
    public class Range
    {
        private readonly IXLWorksheet m_ws;
        private readonly int m_iRow1, m_iCol1, m_iRow2, m_iCol2;
        // 0 单元格，1 整列(Columns)，2 整行(EntireRow)
        private readonly int m_iKind;

        internal Range(IXLWorksheet ws, int iRow1, int iCol1, int iRow2, int iCol2, int iKind = 0)
        {
            m_ws = ws;
            m_iRow1 = iRow1;
            m_iCol1 = iCol1;
            m_iRow2 = iRow2;
            m_iCol2 = iCol2;
            m_iKind = iKind;
            Borders = new Borders(this);
        }

        internal IXLStyle Style
        {
            get { return m_ws.Range(m_iRow1, m_iCol1, m_iRow2, m_iCol2).Style; }
        }

        /// <summary>
        /// 区域内的单元格，相对左上角
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int iRow = m_iRow1 + Convert.ToInt32(RowIndex) - 1;
                int iCol = m_iCol1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(m_ws, iRow, iCol, iRow, iCol);
            }
        }

        public Range get_Resize(object RowSize, object ColumnSize)
        {
            return new Range(m_ws, m_iRow1, m_iCol1, m_iRow1 + Convert.ToInt32(RowSize) - 1, m_iCol1 + Convert.ToInt32(ColumnSize) - 1);
        }

        public Range Columns
        {
            get { return new Range(m_ws, m_iRow1, m_iCol1, m_iRow2, m_iCol2, 1); }
        }

        public Range EntireRow
        {
            get { return new Range(m_ws, m_iRow1, 1, m_iRow2, XLHelper.MaxColumnNumber, 2); }
        }

        /// <summary>
        /// 按内容调整列宽(Columns)或行高(EntireRow)，只看已用的单元格
        /// </summary>
        public object AutoFit()
        {
            IXLCell lastCell = m_ws.LastCellUsed();
            if (lastCell == null)
            {
                return null;
            }
            int iRow2 = Math.Min(m_iRow2, lastCell.Address.RowNumber);
            int iCol2 = Math.Min(m_iCol2, lastCell.Address.ColumnNumber);
            if (m_iKind == 1 && m_iCol1 <= iCol2)
            {
                m_ws.Columns(m_iCol1, iCol2).AdjustToContents(m_iRow1, iRow2);
            }
            else if (m_iKind == 2 && m_iRow1 <= iRow2)
            {
                m_ws.Rows(m_iRow1, iRow2).AdjustToContents();
            }
            else if (m_iKind == 0)
            {
                throw new InvalidOperationException("AutoFit needs whole rows or columns");
            }
            return null;
        }

        public Borders Borders { get; private set; }

        public Font Font
        {
            get { return new Font(Style.Font); }
        }

        public XlHAlign HorizontalAlignment
        {
            // The assigned value is ignored and the range is always centered; Excel applies the
            // value it is given.
            set { Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center; }
        }

        public XlVAlign VerticalAlignment
        {
            set { Style.Alignment.Vertical = XLAlignmentVerticalValues.Center; }
        }

        public bool WrapText
        {
            get { return Style.Alignment.WrapText; }
            set { Style.Alignment.WrapText = value; }
        }

        /// <summary>
        /// 文字旋转角度
        /// </summary>
        public int Orientation
        {
            get { return Style.Alignment.TextRotation; }
            set { Style.Alignment.TextRotation = value; }
        }

        /// <summary>
        /// 设置整列的列宽
        /// </summary>
        public double ColumnWidth
        {
            set { m_ws.Columns(m_iCol1, m_iCol2).Width = value; }
        }

        /// <summary>
        /// 区域内每个单元格取同一值
        /// </summary>
        public object Value2
        {
            // Value2 here can only be set, while Excel's Value2 can also be read back.
            set { set_Value(null, value); }
        }

        /// <summary>
        /// 二维数组按行列写入区域，单个值写入每个单元格
        /// </summary>
        public void set_Value(object RangeValueDataType, object value)
        {
            // The array is read from index 0 and must cover the whole range, otherwise indexing
            // throws; Excel also accepts arrays with other lower bounds and fills cells beyond a
            // smaller array with #N/A.
            object[,] arrValue = value as object[,];
            for (int r = m_iRow1; r <= m_iRow2; r++)
            {
                for (int c = m_iCol1; c <= m_iCol2; c++)
                {
                    object obj = arrValue == null ? value : arrValue[r - m_iRow1, c - m_iCol1];
                    m_ws.Cell(r, c).Value = ToCellValue(obj);
                }
            }
        }

        private static XLCellValue ToCellValue(object obj)
        {
            if (obj == null || obj is DBNull)
            {
                return Blank.Value;
            }
            if (obj is string)
            {
                return (string)obj;
            }
            if (obj is bool)
            {
                return (bool)obj;
            }
            if (obj is DateTime)
            {
                return (DateTime)obj;
            }
            if (obj is IConvertible && !(obj is char))
            {
                return Convert.ToDouble(obj);
            }
            return obj.ToString();
        }
    }

    public class Font
    {
        private readonly IXLFont m_font;

        internal Font(IXLFont font)
        {
            m_font = font;
        }

        public string Name
        {
            get { return m_font.FontName; }
            set { m_font.FontName = value; }
        }

        public double Size
        {
            get { return m_font.FontSize; }
            set { m_font.FontSize = value; }
        }

        public bool Bold
        {
            get { return m_font.Bold; }
            set { m_font.Bold = value; }
        }
    }

    /// <summary>
    /// 区域内外全部边框
    /// </summary>
    public class Borders
    {
        private readonly Range m_range;
        private XlBorderWeight m_weight = XlBorderWeight.xlThin;
        private bool m_bLine;

        internal Borders(Range range)
        {
            m_range = range;
        }

        public XlLineStyle LineStyle
        {
            set
            {
                m_bLine = true;
                Apply();
            }
        }

        public XlBorderWeight Weight
        {
            set
            {
                m_weight = value;
                if (m_bLine)
                {
                    Apply();
                }
            }
        }

        private void Apply()
        {
            XLBorderStyleValues style = m_weight == XlBorderWeight.xlThick ? XLBorderStyleValues.Thick : XLBorderStyleValues.Thin;
            m_range.Style.Border.OutsideBorder = style;
            m_range.Style.Border.InsideBorder = style;
        }
    }
}
