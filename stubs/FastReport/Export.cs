// Stand-in for FastReport (report engine): exports write a prepared report's rows; the Excel 2007
// export writes them as an .xlsx sheet through ClosedXML.
using System;
using ClosedXML.Excel;

namespace FastReport.Export
{
    public abstract class ExportBase : IDisposable
    {
        /// <summary>
        /// 只记录设置的值，不显示进度
        /// </summary>
        public bool ShowProgress { get; set; }

        /// <summary>
        /// 输出已准备的报表，未准备时抛出异常
        /// </summary>
        public void Export(Report report, string strFileName)
        {
            if (report.PreparedRows == null)
            {
                throw new InvalidOperationException(string.Format("报表 {0} 未准备", report.Name));
            }
            ExportRows(report, strFileName);
        }

        internal abstract void ExportRows(Report report, string strFileName);

        public void Dispose()
        {
        }
    }
}

namespace FastReport.Export.OoXML
{
    /// <summary>
    /// 输出为.xlsx，一行对一行，一格对一格
    /// </summary>
    public class Excel2007Export : ExportBase
    {
        /// <summary>
        /// Each prepared row becomes one worksheet row and each value one cell, all on a single
        /// sheet named Sheet1, whereas FastReport's Excel 2007 export lays out the report's
        /// rendered pages.
        /// </summary>
        internal override void ExportRows(Report report, string strFileName)
        {
            using (XLWorkbook wb = new XLWorkbook())
            {
                IXLWorksheet ws = wb.Worksheets.Add("Sheet1");
                for (int r = 0; r < report.PreparedRows.Count; r++)
                {
                    object[] arrCell = report.PreparedRows[r];
                    for (int c = 0; c < arrCell.Length; c++)
                    {
                        object obj = arrCell[c];
                        IXLCell cell = ws.Cell(r + 1, c + 1);
                        if (obj == null || obj is DBNull)
                        {
                            continue;
                        }
                        if (obj is DateTime)
                        {
                            cell.Value = (DateTime)obj;
                        }
                        else if (obj is bool)
                        {
                            cell.Value = (bool)obj;
                        }
                        else if (obj is IConvertible && !(obj is string) && !(obj is char))
                        {
                            cell.Value = Convert.ToDouble(obj);
                        }
                        else
                        {
                            cell.Value = obj.ToString();
                        }
                    }
                }
                ws.Columns().AdjustToContents();
                wb.SaveAs(strFileName);
            }
        }
    }
}
