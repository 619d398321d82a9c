/*
 * Exports a DataSet to an Excel workbook through Office COM interop, one worksheet per DataTable.
 * GetExcelByDataSet calls CreateExcelRef, WriteData and Save in that order, then quits Excel and
 * releases the COM objects whether or not they succeeded. The sheet and range fields are shared
 * state: the write helpers use them by table index. Row 1 of each sheet holds column names and
 * data starts at A2.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// Excel帮助类
    /// </summary>
    public partial class ExcelHelper
    {
        // Excel应用程序
        private Microsoft.Office.Interop.Excel.Application _excelApp = null;
        // Excel工作簿集
        private Microsoft.Office.Interop.Excel.Workbooks _books = null;
        // 单个Excel工作簿
        private Microsoft.Office.Interop.Excel._Workbook _book = null;
        // 工作簿下工作表集
        private Microsoft.Office.Interop.Excel.Sheets _sheets = null;
        // Excel工作簿下单个工作表
        private Microsoft.Office.Interop.Excel._Worksheet[] _sheet = null;
        // 工作表中区域  
        private Microsoft.Office.Interop.Excel.Range _range = null;
        // 字体
        private Microsoft.Office.Interop.Excel.Font _font = null;
        // Null 缺省占位符
        private object _optionalValue = System.Reflection.Missing.Value;

        /// <summary>
        /// 导出Excel文件
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool GetExcelByDataSet(DataSet ds, string filePath = "")
        {
            // A null DataSet returns true with no workbook created. A blank filePath returns false,
            // because Save writes nothing.
            bool isSuccess = true;
            if (ds != null)
            {
                try
                {
                    // The wait cursor is restored in finally, even when an export step throws.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    CreateExcelRef(ds, filePath);
                    WriteData(ds);
                    Save(filePath);
                    isSuccess = !string.IsNullOrWhiteSpace(filePath);
                }
                catch (Exception)
                {
                    isSuccess = false;
                }
                finally
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    // Excel is quit before the COM references are released, and they are released
                    // from sheets up to the application.
                    if (_excelApp != null)
                        _excelApp.Quit();
                    ReleaseObject(_sheets);
                    ReleaseObject(_book);
                    ReleaseObject(_books);
                    ReleaseObject(_excelApp);
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 打开Excel文件
        /// </summary>
        private void OpenReport()
        {
            // Needs _excelApp to be set before it is called.
            _excelApp.Visible = true;
        }

        /// <summary>
        /// 保存Excel
        /// </summary>
        /// <param name="filepath"></param>
        private void Save(string filepath)
        {
            // Missing.Value fills each optional SaveAs argument. Nothing is saved when the path is
            // blank or no workbook exists.
            if (!string.IsNullOrWhiteSpace(filepath) && _book != null)
                _book.SaveAs(filepath, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
        }

        /// <summary>
        /// 释放对象
        /// </summary> 
        private void ReleaseObject(object obj)
        {
            try
            {
                // Any exception from the release is swallowed, so the caller goes on to release
                // the remaining objects.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (Exception)
            {
                obj = null;   
            }
            finally
            {
                // A collection runs after every release attempt, successful or not.
                GC.Collect();
            }
        }

        /// <summary>
        /// 将数据写入Excel
        /// </summary>
        /// <param name="ds"></param>
        private void WriteData(DataSet ds)
        {
            if (ds == null) return;
            object[,] values = null;
            for (int item = 0; item < ds.Tables.Count; item++)
            {
                // Each table gets its own 2-D array, sized rows by columns, which is written to
                // the sheet in one call.
                values = new object[ds.Tables[item].Rows.Count, ds.Tables[item].Columns.Count];
                // 将DataTable中数据赋值到数组
                for (int j = 0; j < ds.Tables[item].Rows.Count; j++)
                {
                    DataRow row = ds.Tables[item].Rows[j];
                    for (int k = 0; k < ds.Tables[item].Columns.Count; k++)
                    {
                        var value = row[k];
                        // Each non-null value gets a leading tab. A DBNull cell is not null, so it
                        // becomes a lone tab.
                        values[j, k] = value == null ? "" : "\t" + value;
                    }
                }

                // 创建Excel工作表并写入数据
                AddExcelRows(item, "A2", ds.Tables[item].Rows.Count, ds.Tables[item].Columns.Count, values);

                // 自动调整工作表列宽
                AutoFitColumns(item, "A1", ds.Tables[item].Rows.Count, ds.Tables[item].Columns.Count);

                // 设置列名的单元格格式
                for (int k = 0; k < ds.Tables[item].Columns.Count; k++)
                {
                    // Cells uses 1-based indexes, so column k of the table goes to cell (1, k+1).
                    Microsoft.Office.Interop.Excel.Range range = _sheet[item].Cells[1, (k + 1)] as Microsoft.Office.Interop.Excel.Range;
                    range.Value2 = ds.Tables[item].Columns[k].ColumnName;
                    range.Font.Name = "宋体";
                    range.Font.Size = 14;
                    range.Font.Bold = true;
                    range.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                    range.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
                    // This runs after AutoFitColumns, so each header column ends up 20 wide.
                    range.ColumnWidth = 20;
                    range.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous; //获取或设置一个 XlLineStyle 值，该值指示指定边框的线型。 
                    range.Borders.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThick;
                }
                _sheet[item].Cells.EntireRow.AutoFit();
            }
        }

        /// <summary>
        /// 自动调整Excel工作表中各列的宽度
        /// </summary>
        /// <param name="item"></param>
        /// <param name="startRange"></param>
        /// <param name="rowCount"></param>
        /// <param name="colCount"></param>
        private void AutoFitColumns(int item, string startRange, int rowCount, int colCount)
        {
            _range = _sheet[item][startRange, _optionalValue];
            _range = _range.get_Resize(rowCount, colCount);
            _range.Columns.AutoFit();
        }

        /// <summary>
        /// 在Excel工作表中写入行
        /// </summary>
        /// <param name="item">结果表索引</param>
        /// <param name="startRange"></param>
        /// <param name="rowCount"></param>
        /// <param name="colCount"></param>
        /// <param name="values"></param>
        private void AddExcelRows(int item, string startRange, int rowCount, int colCount, object values)
        {
            // The range starts at startRange and is resized to rowCount rows by colCount columns,
            // matching the array's shape.
            _range = _sheet[item][startRange, _optionalValue];
            _range = _range.get_Resize(rowCount, colCount);

            _range.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous; //获取或设置一个 XlLineStyle 值，该值指示指定边框的线型。 
            _range.Borders.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;//设置边框以何种效果呈现
            _range.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;//左右都居中
            _range.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;//上下都居中
            // The whole array is written to the range in one call.
            _range.set_Value(_optionalValue, values);
            _range.WrapText = true;//WrapText为自动换行 
            _range.Orientation = 0;
        }

        /// <summary>
        /// 删除全部为空的行
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private static DataTable delNullRows(DataTable dt)
        {
            // dt1 is the same table as dt, so the rows are removed from the caller's table.
            DataTable dt1 = dt;
            bool BL = true;
            List<DataRow> li = new List<DataRow>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                BL = true;
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // A DBNull cell converts to an empty string and so counts as empty.
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i][j].ToString()))
                    {
                        BL = false;
                        break;
                    }
                }
                if (BL)
                {
                    li.Add(dt.Rows[i]);//如果该行全部为空则放进list里
                }
            }
            // Rows are removed only after the scan, because removing them inside the index loop
            // would shift the remaining rows and skip some of them.
            for (int i = 0; i < li.Count; i++)
            {
                dt1.Rows.Remove(li[i]);//删除该list里放的行
            }
            return dt1;
        }



    }
}
