/*
 * Shows the result table from comparing two years of issued region data, lets the user
 * double-click a row to move the map to its polygon, and exports the table to an .xls report.
 * Callers set the two years and the table through the public setters. The years feed both the
 * header labels and the report header, and the table feeds both the grid and the export. Export
 * does nothing until SetDT has been called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Bridador.BaseOper;
using Bridador.FsReport;
using Bridador.MGBaseSurvey;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.Survey
{
    /// <summary>
    /// 两次国家下发数据检测结果
    /// </summary>
    public partial class UcRegionCompareResult : XtraUserControl
    {
        private DataTable m_dt = null;
        private int m_iYearOld = 0;
        private int m_iYearNew = 0;

        public UcRegionCompareResult()
        {
            InitializeComponent();
        }

        public void SetOldYear(int iOldYear)
        {
            this.m_iYearOld = iOldYear;
            this.labelOldYear.Text = this.m_iYearOld.ToString();
        }

        public void SetNewYear(int iNewYear)
        {
            this.m_iYearNew = iNewYear;
            this.labelNewYear.Text = this.m_iYearNew.ToString();
        }

        /// <summary>
        /// dt must not be null, since its column count is read directly. When it has more than
        /// three columns, the first three are capped at 300 pixels wide and the fourth is hidden,
        /// because the double-click handler reads that column as polygon bytes.
        /// </summary>
        public void SetDT(DataTable dt)
        {
            this.m_dt = dt;
            this.gridControl1.DataSource = dt;
            // 设置表格行宽
            if (dt.Columns.Count > 3)
            {
                this.gridView1.Columns[0].MaxWidth = 300;
                this.gridView1.Columns[0].Width = 200;

                this.gridView1.Columns[1].MaxWidth = 300;
                this.gridView1.Columns[1].Width = 200;

                this.gridView1.Columns[2].MaxWidth = 300;
                this.gridView1.Columns[2].Width = 200;
                this.gridView1.Columns[3].Visible = false;
            }
        }

        private void gridControl1_DoubleClick(object sender, EventArgs e)
        {
            var control = sender as Control;
            gridView1.CalcHitInfo(
                (sender as Control).PointToClient(MousePosition));
            var hitInfo = gridView1.CalcHitInfo(
                (sender as Control).PointToClient(MousePosition));

            if (hitInfo == null)
            {
                return;
            }

            if (gridView1.IsGroupRow(hitInfo.RowHandle))
            {
                return;
            }

            // A negative row handle marks a non-data row, and a null column means the click landed
            // outside any cell, so neither case jumps.
            if (hitInfo.RowHandle >= 0)
            {
                if (hitInfo.Column == null) return;

                // Column 3 of the bound row holds the polygon serialized as bytes; it is rebuilt
                // into a GeoPolygon and passed to the map jump.
                var byteArray = gridView1.GetDataRow(hitInfo.RowHandle)[3] as byte[];
                var poly = new GeoPolygon();
                poly.Load(byteArray);

                SurveyDispOper.JumpToRecord(poly, true, true);
            }
        }

        private void btnExportExcel_Click(object sender, EventArgs e)
        {
            if(this.m_dt == null)
            {
                return;
            }
            var saveDialog = new SaveFileDialog();
            saveDialog.Filter = "表格文件(*.xls)|*.xls";
            if (saveDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            var strFilenamePath = saveDialog.FileName;
            // Splits the chosen path into folder and bare name ('/' from Mono's dialog), e.g.
            // "C:\out\result.xls" gives "C:\out" and "result".
            var strPath = strFilenamePath.Substring(0, strFilenamePath.LastIndexOfAny(new[] { '\\', '/' }));
            var strFileName = strFilenamePath.Substring(strFilenamePath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            // Drops the extension, so "result.xls" becomes "result".
            strFileName = strFileName.Substring(0, strFileName.LastIndexOf('.'));

            // The report helper gets the main config path and the output folder, while the bare
            // file name travels in the table entry below.
            FastReportOper printhelper = new FastReportOper(BaseOperate.GetMainConfigPath(), strPath);

            Dictionary<string, string> dictPrintHeader = new Dictionary<string, string>();
            // The years go into the report header under the keys oldYear and newYear.
            dictPrintHeader.Add("oldYear", this.m_iYearOld + "");
            dictPrintHeader.Add("newYear", this.m_iYearNew + "");

            var lstPrintDataTbl = new List<PrintDataTbl>();
            PrintDataTbl data = new PrintDataTbl();
            data.DataTbl = m_dt;
            data.strTableNameCh = "两次国家下发数据检测结果表";
            data.strPath = strFileName;
            lstPrintDataTbl.Add(data);

            printhelper.PrintByDataTableAndDic(lstPrintDataTbl, PrintType.PRINT_Table, dictPrintHeader, "");
        }
    }
}
