/*
 * Exports tables to .xlsx files through FastReport. Each public method builds a dictionary of
 * report parameters for each table and hands it to PrintOne. PrintOne takes the table's data or
 * runs its SQL on SQLite, loads the template named after the table if the file exists, sets the
 * parameters, registers the data and exports the result to the output folder. The result is true
 * only when every table was written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Bridador.BaseOper;

namespace Bridador.FsReport
{
    /// <summary>
    /// 用报表模板把表输出为Excel(.xlsx)：模板为配置目录下FastReport\表名.frx，没有模板时按表的全部列输出
    /// </summary>
    public class FastReportOper
    {
        private readonly string m_strCfgPath;
        private readonly string m_strOutDir;

        public FastReportOper(string strCfgPath, string strOutDir)
        {
            // Null paths become empty strings, so Path.Combine builds paths relative to the
            // working folder instead of failing on null.
            m_strCfgPath = strCfgPath ?? "";
            m_strOutDir = strOutDir ?? "";
        }

        /// <summary>
        /// 输出各表，表头参数取自prtSet和表所属行政区；表无数据时用strSql从strConnection(SQLite)查询
        /// </summary>
        public bool PrintByDataTable(List<PrintDataTbl> lstTbl, PrintType type, PrintFastreport prtSet, string strConnection)
        {
            if (lstTbl == null)
            {
                return false;
            }
            // The &= keeps going after a failed table, so every table is tried and a single
            // failure still makes the result false.
            bool bOk = true;
            foreach (PrintDataTbl tbl in lstTbl)
            {
                Dictionary<string, string> dicPar = new Dictionary<string, string>();
                if (prtSet != null)
                {
                    // When prtSet is null these keys are left out and the report keeps its own
                    // defaults for them.
                    dicPar["WriteMan"] = prtSet.StrWriteMan;
                    dicPar["CheckMan"] = prtSet.StrCheckMan;
                    dicPar["WriteTime"] = prtSet.StrWriteTime;
                    dicPar["CheckTime"] = prtSet.StrCheckTime;
                    dicPar["AreaUnit"] = prtSet.StrAreaUnit;
                }
                // Region values may be null; PrintOne writes them as empty strings.
                dicPar["Xzqdm"] = tbl.strRegionCode;
                dicPar["Xzqmc"] = tbl.strRegionName;
                dicPar["ProvName"] = tbl.strProvName;
                dicPar["CityName"] = tbl.strCityName;
                dicPar["XianName"] = tbl.strXianName;
                dicPar["XZName"] = tbl.strXZName;
                dicPar["CunName"] = tbl.strCunName;
                bOk &= PrintOne(tbl, dicPar, strConnection);
            }
            return bOk;
        }

        /// <summary>
        /// 输出各表，表头参数取自dicPar(参数名-值)
        /// </summary>
        public bool PrintByDataTableAndDic(List<PrintDataTbl> lstTbl, PrintType type, Dictionary<string, string> dicPar, string strConnection)
        {
            if (lstTbl == null)
            {
                return false;
            }
            bool bOk = true;
            foreach (PrintDataTbl tbl in lstTbl)
            {
                // A null dictionary is replaced by an empty one, so only the template's own
                // parameter values apply.
                bOk &= PrintOne(tbl, dicPar ?? new Dictionary<string, string>(), strConnection);
            }
            return bOk;
        }

        private bool PrintOne(PrintDataTbl tbl, Dictionary<string, string> dicPar, string strConnection)
        {
            DataTable dt = tbl.DataTbl;
            // The query runs only when no table was supplied and both SQL and connection are
            // present; Fill opens and closes the connection itself.
            if (dt == null && !string.IsNullOrWhiteSpace(tbl.strSql) && !string.IsNullOrWhiteSpace(strConnection))
            {
                dt = new DataTable();
                using (SQLiteConnection conn = new SQLiteConnection(strConnection))
                using (SQLiteDataAdapter sda = new SQLiteDataAdapter(tbl.strSql, conn))
                {
                    sda.Fill(dt);
                }
            }
            if (dt == null)
            {
                DebugTool.yDebugStr(string.Format("表{0}没有数据", tbl.strTableNameCh));
                return false;
            }
            // Example: with no strPath, code "110101" and table name "汇总表", the file is
            // "110101汇总表.xlsx"; a given strPath is used as is, with no code prefix.
            string strName = string.IsNullOrWhiteSpace(tbl.strPath) ? tbl.strTableNameCh : tbl.strPath;
            if (!string.IsNullOrEmpty(tbl.strRegionCode) && string.IsNullOrWhiteSpace(tbl.strPath))
            {
                strName = tbl.strRegionCode + strName;
            }
            FastReport.Report report = new FastReport.Report();
            // Turns off the print dialog so the export runs without any window.
            report.PrintSettings.ShowDialog = false;
            try
            {
                // The template must be named exactly like the Chinese table name; if it is missing
                // the report is used as created.
                string strTemp = Path.Combine(Path.Combine(m_strCfgPath, "FastReport"), tbl.strTableNameCh + ".frx");
                if (File.Exists(strTemp))
                {
                    report.Load(strTemp);
                }
                foreach (KeyValuePair<string, string> kv in dicPar)
                {
                    // Null values are set as empty strings so each parameter is still set.
                    report.SetParameterValue(kv.Key, kv.Value ?? "");
                }
                // Working on a copy leaves the caller's table name untouched, and a table that
                // already belongs to a DataSet could not be added to a new one.
                DataTable dtPrt = dt.Copy();
                // 模板以"table"引用数据源
                dtPrt.TableName = "table";
                DataSet ds = new DataSet();
                ds.Tables.Add(dtPrt);
                report.RegisterData(ds);
                // Prepare builds the pages from the data and must come before Export.
                report.Prepare();
                if (!Directory.Exists(m_strOutDir))
                {
                    Directory.CreateDirectory(m_strOutDir);
                }
                using (FastReport.Export.ExportBase export = new FastReport.Export.OoXML.Excel2007Export())
                {
                    report.Export(export, Path.Combine(m_strOutDir, strName + ".xlsx"));
                }
                return true;
            }
            catch (Exception ex)
            {
                // Load, export or file errors are only logged, and this table counts as failed.
                DebugTool.yDebugStrTime(ex.Message);
                return false;
            }
            finally
            {
                // The report is disposed on both success and failure.
                report.Dispose();
            }
        }
    }
}
