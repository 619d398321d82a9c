/*
 * Edits one grid of provincial area figures (year, province code, and total, land and island areas
 * in square metres) and writes them back through the ProvincialLevelKZMJ_GJXF helper. Load opens
 * the helper's connection, reads a DataTable, closes the connection and binds the table to the
 * grid. Add and Delete change only that in-memory table. Each cell edit passes through
 * gvDataGJXF_CellValueChanged, which fills in a missing area from the other two. Confirm converts
 * and inserts the whole table, or calls DeleteFromDB when the table is empty; Cancel just closes
 * the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    public partial class FormProvincialLevelKZMJ_GJXF : XtraForm
    {
        /// <summary>
        /// One helper instance serves every database step, and each use in this form is bracketed
        /// by its own ConnectDB and DisConnectDB calls.
        /// </summary>
        private ProvincialLevelKZMJ_GJXF m_SJXZQ_KZMJ= new ProvincialLevelKZMJ_GJXF();
        //显示表
        private DataTable m_dtFormShow = null;       
        /// <summary>
        /// 年度
        /// </summary>
        public const string COL_DATEYEAR = "年度";
        /// <summary>
        /// 省级行政区代码
        /// </summary>
        public const string COL_SJCODE = "省级行政区代码";
        /// <summary>
        /// 省级行政区总面积(平方米)
        /// </summary>
        public const string COL_TOTALAREA = "省级行政区总面积(平米)";
        /// <summary>
        /// 省级行政区陆地总面积(平方米)
        /// </summary>
        public const string COL_TOTALAREALD = "省级行政区陆地总面积(平米)";
        /// <summary>
        /// 省级行政区海岛总面积(平方米)
        /// </summary>
        public const string COL_TOTALAREAHD = "省级行政区海岛总面积(平米)";

        public bool m_bolDate = true;
        public bool m_bolArea = true;

        public FormProvincialLevelKZMJ_GJXF()
        {
            InitializeComponent();
        }

        //窗口打开时激发
        private void FormProvincialLevelKZMJ_GJXF_Load(object sender, EventArgs e)
        {
            //读取已经命名的数据    
            m_SJXZQ_KZMJ.ConnectDB();
            // The returned table is the grid's data source and the only copy that Add, Delete,
            // cell edits and Confirm work on.
            m_dtFormShow = m_SJXZQ_KZMJ.GetProLevelKZMJByDB();
              m_SJXZQ_KZMJ.DisConnectDB();
      

              gvDataGJXF.OptionsView.ShowGroupPanel = false;

            //检查是否存在数据
            if (m_dtFormShow == null || (m_dtFormShow != null && m_dtFormShow.DataSet == null))
            {
                // A null table, or one not held in a DataSet, is only logged. The grid stays
                // unbound, and btnConfirm applies the same test and returns without saving.
                DebugTool.yDebugStrTime("数据表不存在或处于占用状态！");
            }
            else
            {
                //绑定数据
                gridDataGJXF.DataSource = m_dtFormShow;

                //设置最小宽度
                gvDataGJXF.Columns[COL_DATEYEAR].MinWidth = 80;
                // Columns are looked up by field name, so the table read in Load must have columns
                // named exactly as the COL_ constants for these lookups to find them.
                gvDataGJXF.Columns[COL_SJCODE].MinWidth = 100;
                gvDataGJXF.Columns[COL_TOTALAREA].MinWidth = 130;
                gvDataGJXF.Columns[COL_TOTALAREALD].MinWidth = 130;
                gvDataGJXF.Columns[COL_TOTALAREAHD].MinWidth = 130;             
              

            }
        }

        //点击添加时激发
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (m_dtFormShow == null)
            {
                return;
            }
            DataRow drNew = m_dtFormShow.NewRow();
            // The new row starts empty or at column defaults; nothing checks it until Confirm
            // converts the table.
            m_dtFormShow.Rows.Add(drNew);
            gvDataGJXF.MoveLast();
        }
        //点击删除时激发
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // A negative handle is not a data row (nothing focused, a group row or the new-item
            // row), so there is nothing to delete.
            if (gvDataGJXF.FocusedRowHandle < 0 || m_dtFormShow == null)
            {
                return;
            }
            DialogResult dr = XtraMessageBox.Show("是否删除数据！","提示",MessageBoxButtons.YesNo);
            if (dr == DialogResult.No)
            {
                return;
            }
            DataRow drFocused = gvDataGJXF.GetDataRow(gvDataGJXF.FocusedRowHandle);
            if (drFocused != null)
            {
                // Rows.Remove takes the row out of the table at once instead of marking it
                // deleted, so the database changes only at the next Confirm, which works from the
                // rows left in the table.
                m_dtFormShow.Rows.Remove(drFocused);
            }
        }


        /// <summary>
        /// 点击左下角确认按钮
        /// 保存控制面积数据
        /// </summary>
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            //保存
            List<ProLevelKZMJMoudle> proList = new List<ProLevelKZMJMoudle>();

            if (m_dtFormShow == null || (m_dtFormShow != null && m_dtFormShow.DataSet == null))
            {
                return;
            }

            //转换数据信息    
            if (m_dtFormShow.Rows.Count > 0)
            {
                // The helper turns the table rows into a ProLevelKZMJMoudle list. A null result
                // stops the save and leaves the form open with the edits in place.
                proList = m_SJXZQ_KZMJ.GetProLevelKZMJForInsert(m_dtFormShow);
                if (proList == null)
                {
                    return;
                }

                m_SJXZQ_KZMJ.ConnectDB();
                //插入数据
                bool bolInsert = m_SJXZQ_KZMJ.BolInsertValueToDB(proList);              
                m_SJXZQ_KZMJ.DisConnectDB();
                // A failed insert is only logged, and the form stays open with the table as
                // edited.
                if (!bolInsert)
                {
                    DebugTool.yDebugStrTime("插入表数据失败！");
                    return;
                }
            }
            else
            {
                //删除表原来的数据
                m_SJXZQ_KZMJ.ConnectDB();
                // An empty table is saved by calling DeleteFromDB instead of inserting nothing.
                // Its outcome is not checked, and the form closes either way.
                m_SJXZQ_KZMJ.DeleteFromDB();                
                m_SJXZQ_KZMJ.DisConnectDB();
            }
            // Unlike Cancel, no DialogResult is set before closing.
            this.Close();

        }

        //点击右下角取消按钮
        private void btnConcel_Click(object sender, EventArgs e)
        {
            // Nothing is written: the in-memory edits are dropped with the form, and the caller
            // sees DialogResult.Cancel.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Keeps total = land + island. When one area is typed and one of the other two is still
        /// empty, the empty one is computed. The branch is chosen by the focused column's
        /// ToString() text, which must match a COL_ constant; any other column only gets the final
        /// refresh.
        /// </summary>
        private void gvDataGJXF_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {           
            int rowHandle = e.RowHandle;
            object objCurrCol = gvDataGJXF.FocusedColumn;
            // A cleared cell arrives as null and becomes the empty string, which the area branches
            // treat as not entered.
            string strValue = e.Value == null ? "" : e.Value.ToString();
            // The handler detaches itself because its own SetRowCellValue calls would raise
            // CellValueChanged again and re-enter this method.
            gvDataGJXF.CellValueChanged -= gvDataGJXF_CellValueChanged;
            try
            {
                switch (objCurrCol.ToString())
                {
                    case COL_DATEYEAR:

                        #region 年度
                        gvDataGJXF.SetRowCellValue(rowHandle, gvDataGJXF.Columns[objCurrCol.ToString()], strValue);
                        #endregion

                        break;
                    case FormProvincialLevelKZMJ_GJXF.COL_SJCODE:

                        #region 省级行政区代码
                        gvDataGJXF.SetRowCellValue(rowHandle, gvDataGJXF.Columns[objCurrCol.ToString()], strValue);
                        #endregion

                        break;
                    case FormProvincialLevelKZMJ_GJXF.COL_TOTALAREA:

                        #region 省级行政区总面积计算
                        double dblTotalArea = 0;
                        gvDataGJXF.SetRowCellValue(rowHandle, gvDataGJXF.Columns[objCurrCol.ToString()], strValue);
                        // The other areas are read as display text, so emptiness and conversion
                        // depend on what the grid shows for those cells.
                        string strTotalAreaLD = gvDataGJXF.GetRowCellDisplayText(rowHandle, gvDataGJXF.Columns[COL_TOTALAREALD]);
                        string strTotalAreaHD = gvDataGJXF.GetRowCellDisplayText(rowHandle, gvDataGJXF.Columns[COL_TOTALAREAHD]);
                        // A total plus at least one of land or island is needed. If land and
                        // island are both filled, neither is recomputed.
                        if ((!string.IsNullOrEmpty(strValue)) && ((!string.IsNullOrEmpty(strTotalAreaLD)) || (!string.IsNullOrEmpty(strTotalAreaHD))))
                        {
                            if (string.IsNullOrEmpty(strTotalAreaLD))
                            {
                                dblTotalArea = Convert.ToDouble(strValue);

                                double dblTotalArea_HD = Convert.ToDouble(strTotalAreaHD);

                                // Land is total minus island: total 1000 and island 200 give land
                                // 800. There is no range check, so an island of 1500 gives land
                                // -500.
                                double dblLD = dblTotalArea - dblTotalArea_HD;
                                //设置控制面积(平方米)
                                gvDataGJXF.SetRowCellValue(rowHandle, gvDataGJXF.Columns[COL_TOTALAREALD], dblLD);
                            }
                            // This runs only when land was already filled, so at most one of the
                            // two branches runs per edit. Total 1000 and land 800 give island 200.
                            if (string.IsNullOrEmpty(strTotalAreaHD) && (!string.IsNullOrEmpty(strTotalAreaLD)))
                            {
                                dblTotalArea = Convert.ToDouble(strValue);

                                double dblTotalArea_LD = Convert.ToDouble(strTotalAreaLD);

                                double dblHD = dblTotalArea - dblTotalArea_LD;
                                //设置控制面积(平方米)
                                gvDataGJXF.SetRowCellValue(rowHandle, gvDataGJXF.Columns[COL_TOTALAREAHD], dblHD);
                            }

                        }
                        #endregion

                        break;
                    case FormProvincialLevelKZMJ_GJXF.COL_TOTALAREALD:

                        #region 省级行政区陆地总面积计算
                        double dblAreaLD = 0;
                        gvDataGJXF.SetRowCellValue(rowHandle, gvDataGJXF.Columns[objCurrCol.ToString()], strValue);
                        string strTotalArea_TA = gvDataGJXF.GetRowCellDisplayText(rowHandle, gvDataGJXF.Columns[COL_TOTALAREA]);
                        string strTotalArea_HD = gvDataGJXF.GetRowCellDisplayText(rowHandle, gvDataGJXF.Columns[COL_TOTALAREAHD]);
                        // Land plus island fills the total only while the total cell is still
                        // empty: land 800 and island 200 give 1000.
                        if ((!string.IsNullOrEmpty(strValue)) && (!string.IsNullOrEmpty(strTotalArea_HD)))
                        {
                            if (string.IsNullOrEmpty(strTotalArea_TA))
                            {
                                dblAreaLD = Convert.ToDouble(strValue);

                                double dblTotalArea_HD = Convert.ToDouble(strTotalArea_HD);

                                double dblTA = dblAreaLD + dblTotalArea_HD;
                                //设置省级行政区总面积(平方米)
                                gvDataGJXF.SetRowCellValue(rowHandle, gvDataGJXF.Columns[COL_TOTALAREA], dblTA);
                            }
                        }
                        // With a total but no island, the island is derived: total 1000 minus land
                        // 800 gives 200.
                        if ((!string.IsNullOrEmpty(strValue)) && (!string.IsNullOrEmpty(strTotalArea_TA)) && (string.IsNullOrEmpty(strTotalArea_HD)))
                        {
                            dblAreaLD = Convert.ToDouble(strValue);

                            double dblLD = Convert.ToDouble(strTotalArea_TA);

                            double dblHD = dblLD - dblAreaLD;
                            //设置省级行政区海岛总面积(平方米)
                            gvDataGJXF.SetRowCellValue(rowHandle, gvDataGJXF.Columns[COL_TOTALAREAHD], dblHD);
                        }
                        #endregion

                        break;
                    case FormProvincialLevelKZMJ_GJXF.COL_TOTALAREAHD:

                        #region 省级行政区海岛总面积计算
                        double dblAreaHD = 0;
                        gvDataGJXF.SetRowCellValue(rowHandle, gvDataGJXF.Columns[objCurrCol.ToString()], strValue);
                        string strTotalAreaT = gvDataGJXF.GetRowCellDisplayText(rowHandle, gvDataGJXF.Columns[COL_TOTALAREA]);
                        string strTotalAreaL = gvDataGJXF.GetRowCellDisplayText(rowHandle, gvDataGJXF.Columns[COL_TOTALAREALD]);
                        // This mirrors the land case: island 200 plus land 800 fills an empty
                        // total with 1000.
                        if ((!string.IsNullOrEmpty(strValue)) && (!string.IsNullOrEmpty(strTotalAreaL)))
                        {
                            if (string.IsNullOrEmpty(strTotalAreaT))
                            {
                                dblAreaHD = Convert.ToDouble(strValue);

                                double dblTotalArea_HD = Convert.ToDouble(strTotalAreaL);

                                double dblTA = dblAreaHD + dblTotalArea_HD;
                                //设置省级行政区总面积(平方米)
                                gvDataGJXF.SetRowCellValue(rowHandle, gvDataGJXF.Columns[COL_TOTALAREA], dblTA);
                            }
                        }
                        // With a total but no land, land is the total minus the island: 1000 minus
                        // 200 gives 800.
                        if ((!string.IsNullOrEmpty(strValue)) && (!string.IsNullOrEmpty(strTotalAreaT)) && (string.IsNullOrEmpty(strTotalAreaL)))
                        {
                            dblAreaHD = Convert.ToDouble(strValue);

                            double dblHD = Convert.ToDouble(strTotalAreaT);

                            double dblLD = dblHD - dblAreaHD;
                            //设置省级行政区陆地总面积(平方米)
                            gvDataGJXF.SetRowCellValue(rowHandle, gvDataGJXF.Columns[COL_TOTALAREALD], dblLD);
                        }
                        #endregion

                        break;
                    default:
                        break;
                }
            }
            catch 
            {
                MessageBox.Show("请输入有效值！");
            }
            // The handler is reattached after the try/catch, so a handled error still leaves it
            // active for later edits.
            gvDataGJXF.CellValueChanged += gvDataGJXF_CellValueChanged;
            // Redraws the grid so values set while the handler was detached are shown.
            gvDataGJXF.RefreshData();
        }
    }
}
