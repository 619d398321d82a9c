// Stand-in for Microsoft Excel's COM interop (Microsoft.Office.Interop.Excel): workbooks are
// built in memory and saved as .xlsx through ClosedXML; no Excel process is started.
using System;
using System.Collections.Generic;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode { xlNoChange }

    public enum XlHAlign { xlHAlignCenter }

    public enum XlVAlign { xlVAlignCenter }

    public enum XlLineStyle { xlContinuous }

    public enum XlBorderWeight { xlThin, xlThick }

    /// <summary>
    /// Excel应用程序，持有打开的工作簿
    /// </summary>
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        public Workbooks Workbooks { get; private set; }

        /// <summary>
        /// 只记录设置的值，不显示窗口
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// 关闭全部工作簿，未保存的内容丢弃
        /// </summary>
        public void Quit()
        {
            Workbooks.Close();
        }
    }

    public class Workbooks
    {
        private readonly List<_Workbook> m_lstBook = new List<_Workbook>();

        /// <summary>
        /// 新建工作簿，含一个工作表Sheet1；模板参数不支持
        /// </summary>
        public _Workbook Add(object Template = null)
        {
            if (Template != null && !(Template is System.Reflection.Missing))
            {
                throw new NotSupportedException("workbook templates are not supported");
            }
            _Workbook book = new _Workbook();
            m_lstBook.Add(book);
            return book;
        }

        internal void Close()
        {
            foreach (_Workbook book in m_lstBook)
            {
                book.XLBook.Dispose();
            }
            m_lstBook.Clear();
        }
    }

    public class _Workbook
    {
        internal readonly XLWorkbook XLBook = new XLWorkbook();

        public _Workbook()
        {
            Sheets = new Sheets(this);
            XLBook.Worksheets.Add("Sheet1");
        }

        public Sheets Sheets { get; private set; }

        /// <summary>
        /// 保存为.xlsx文件；除文件名外的参数不起作用
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local)
        {
            // An existing file is overwritten without asking, unlike Excel, which asks before
            // replacing it unless alerts are turned off.
            XLBook.SaveAs(Filename.ToString());
        }
    }

    public class Sheets
    {
        private readonly _Workbook m_book;

        internal Sheets(_Workbook book)
        {
            m_book = book;
        }

        public int Count
        {
            get { return m_book.XLBook.Worksheets.Count; }
        }

        /// <summary>
        /// 按序号(从1开始)或名称取工作表
        /// </summary>
        public object this[object Index]
        {
            get
            {
                IXLWorksheet ws = Index is string ? m_book.XLBook.Worksheet((string)Index) : m_book.XLBook.Worksheet(Convert.ToInt32(Index));
                return new _Worksheet(ws);
            }
        }

        /// <summary>
        /// 在Before之前或After之后(缺省为最前)插入一个工作表；Count、Type不支持
        /// </summary>
        public object Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            // With neither Before nor After, the new sheet goes first, unlike Excel, which inserts
            // it before the active sheet.
            int iPos = 1;
            if (Before is _Worksheet)
            {
                iPos = ((_Worksheet)Before).XLSheet.Position;
            }
            else if (After is _Worksheet)
            {
                iPos = ((_Worksheet)After).XLSheet.Position + 1;
            }
            int iNo = m_book.XLBook.Worksheets.Count + 1;
            while (m_book.XLBook.Worksheets.Contains("Sheet" + iNo))
            {
                iNo++;
            }
            return new _Worksheet(m_book.XLBook.Worksheets.Add("Sheet" + iNo, iPos));
        }
    }

    public class _Worksheet
    {
        internal readonly IXLWorksheet XLSheet;

        internal _Worksheet(IXLWorksheet ws)
        {
            XLSheet = ws;
        }

        public string Name
        {
            get { return XLSheet.Name; }
            set { XLSheet.Name = value; }
        }

        /// <summary>
        /// 整个工作表的单元格
        /// </summary>
        public Range Cells
        {
            get { return new Range(XLSheet, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber); }
        }

        /// <summary>
        /// 区域，如["A2", Missing]或["A1", "C3"]
        /// </summary>
        public Range this[object Cell1, object Cell2]
        {
            get
            {
                string strAddr = Cell2 is string ? Cell1 + ":" + Cell2 : Cell1.ToString();
                IXLRangeAddress addr = XLSheet.Range(strAddr).RangeAddress;
                return new Range(XLSheet, addr.FirstAddress.RowNumber, addr.FirstAddress.ColumnNumber,
                    addr.LastAddress.RowNumber, addr.LastAddress.ColumnNumber);
            }
        }
    }
}
