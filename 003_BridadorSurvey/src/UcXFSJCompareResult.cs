/*
 * Shows a two-year comparison table in a read-only grid, lets the user double-click a row to jump
 * the map to the polygon stored in that row, and exports the table to an Excel report. InitUc must
 * run first: it stores the table and the two years in the fields that Bind, the double-click
 * handler and the export button all read. Until then the table is null, so binding and export
 * simply return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using Bridador.MGBaseSurvey;
using Bridador.FsReport;
using Bridador.BaseOper;


namespace Bridador.Survey
{
    public partial class UcXFSJCompareResult : DevExpress.XtraEditors.XtraUserControl
    {
        DataTable m_Dt = null;
        int m_iYearOld = 0;
        int m_iYearNew = 0;
        public UcXFSJCompareResult()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called by the host with the comparison table and the two years; the year labels show the
        /// numbers as plain integers, for example 2019 and 2020.
        /// </summary>
        public void InitUc(DataTable dt, int oldYear, int newYear)
        {
            m_Dt = dt;
            m_iYearOld = oldYear;
            m_iYearNew = newYear;
            lblOldYear.Text = m_iYearOld.ToString();
            lblNewYear.Text = m_iYearNew.ToString();

            Bind();
        }
        //绑定变更的数据源
        private void Bind()
        {
            if (null == m_Dt)
                return;

            gridCtrlCompareResult.DataSource = m_Dt;
            // Layout indexes columns 0 to 4, so it needs at least five columns; a narrower
            // table keeps the default layout.
            if (m_Dt.Columns.Count < 5)
                return;

            // Fixed widths for the visible columns. Column 3 is hidden because the double-click
            // handler reads it as raw geometry bytes, which cannot be shown as text.
            gvCompareResult.Columns[0].MaxWidth = 120;
            gvCompareResult.Columns[0].Width = 40;
            gvCompareResult.Columns[1].MaxWidth = 800;
            gvCompareResult.Columns[1].Width = 350;
            gvCompareResult.Columns[2].MaxWidth = 200;
            gvCompareResult.Columns[2].Width = 80;

            gvCompareResult.Columns[3].Visible = false;

            gvCompareResult.Columns[4].MaxWidth = 200;
            gvCompareResult.Columns[4].Width = 80;


            // Grouping by column 4 collapses rows under its values. Because the designer sets
            // ShowGroupedColumns, the column stays visible in each row as well.
            gvCompareResult.Columns[4].Group();
        }

        void gridCompareResult_DoubleClick(object sender, EventArgs e)
        {
            // MousePosition is in screen coordinates, so it is converted to the grid's client
            // coordinates before CalcHitInfo can find the cell under the cursor.
            System.Drawing.Point gPoint = System.Windows.Forms.Control.MousePosition;
            System.Drawing.Point rPoint = (sender as System.Windows.Forms.Control).PointToClient(gPoint);

            DevExpress.XtraGrid.Views.Grid.GridView gridView = gvCompareResult;

            DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo gridViewInfo1 = gridView.CalcHitInfo(rPoint);

            if (gridViewInfo1 == null)
                return;
            if (gridView.IsGroupRow(gridViewInfo1.RowHandle))
                return;
            // Only data rows have non-negative handles; group rows were already skipped above, and
            // clicks on headers or empty space give negative handles.
            if (gridViewInfo1.RowHandle >= 0)
            {
                if (gridViewInfo1.Column == null)
                    return;

                // The polygon is rebuilt from the bytes in hidden column 3 and passed to the map
                // jump, so that column must hold a serialized GeoPolygon.
                byte[] n = gvCompareResult.GetDataRow(gridViewInfo1.RowHandle)[3] as byte[];

                GeoPolygon varGeo = new GeoPolygon();

                varGeo.Load(n);

                SurveyDispOper.JumpToRecord(varGeo, true, true);

            }
        }
        /// <summary>
        /// 导出excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportExcel_Click(object sender, EventArgs e)
        {
            if (null == m_Dt)
                return;
            SaveFileDialog newDialog = new SaveFileDialog();
            newDialog.Filter = "表格文件(*.xls)|*.xls";

            if (newDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            string path = newDialog.FileName;
            // Splits the chosen path at the last separator ('/' from Mono's dialog) into folder and
            // file name, then drops the extension; for a path ending in report.xls the name becomes report.
            string strPath = path.Substring(0, path.LastIndexOfAny(new[] { '\\', '/' }));
            string strName = path.Substring(path.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            strName = strName.Substring(0, strName.LastIndexOf('.'));

            // The report writer gets the chosen folder, while the bare file name goes into the
            // table entry's strPath below.
            var fastReport = new FastReportOper(BaseOperate.GetMainConfigPath(), strPath);
            Dictionary<string, string> fieldDic = new Dictionary<string, string>();
            // These keys supply the two years to the report as named fields.
            fieldDic.Add("oldYear", m_iYearOld.ToString());
            fieldDic.Add("newYear", m_iYearNew.ToString());

            List<PrintDataTbl> listTbl = new List<PrintDataTbl>();
            PrintDataTbl prdt = new PrintDataTbl();
            // The report receives a copy, so nothing it does to the table changes the grid's data
            // source.
            prdt.DataTbl = m_Dt.Copy();
            prdt.strTableNameCh = "两年度国家下发陆地或海岛数据对比结果表";
            prdt.strPath = strName;
            listTbl.Add(prdt);

            fastReport.PrintByDataTableAndDic(listTbl, PrintType.EXCEL, fieldDic, "");

            XtraMessageBox.Show("导出成功!");
        }
    }
}
