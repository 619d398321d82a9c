/*
 * Creates an Excel application and a new workbook through COM interop, with one worksheet per
 * DataTable in the DataSet. The worksheets are stored in _sheet in table order, and each is
 * renamed after its table when the table has a name.
 */
using System.Data;
using Microsoft.Office.Interop.Excel;

namespace Bridador.SurveyAlter
{
    public partial class ExcelHelper
    {
        /// <summary>
        /// 新建Excel应用与工作簿，每个结果表一个工作表（以表名命名），存入_sheet
        /// </summary>
        private void CreateExcelRef(DataSet ds, string filePath)
        {
            _excelApp = new Application();
            _books = _excelApp.Workbooks;
            _book = _books.Add(_optionalValue);
            _sheets = _book.Sheets;
            // One slot per table; a DataSet with no tables gives an empty array and no sheets are
            // touched.
            _sheet = new _Worksheet[ds.Tables.Count];
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                // Excel's Sheets collection is 1-based, so slot i reuses sheet i+1 while the new
                // workbook still has one. After that, each new sheet is added after the previous
                // slot. For example, with 1 default sheet and 3 tables, sheet 1 is reused and two
                // sheets are appended behind it.
                _sheet[i] = (i < _sheets.Count ? _sheets[i + 1] : _sheets.Add(After: _sheet[i - 1])) as _Worksheet;
                // Tables without a name keep Excel's default sheet name.
                if (!string.IsNullOrEmpty(ds.Tables[i].TableName))
                {
                    _sheet[i].Name = ds.Tables[i].TableName;
                }
            }
        }
    }
}
