/*
 * Provides a dialog that writes deduction information onto the features of the 地类图斑 layer of the
 * current map. On load it reads per-region deduction coefficients from the BRIDADOR_TKXS table and
 * shows them in a grid, with a terrace row and a slope row for each region. It also builds
 * dicXzqTkxs, which maps each region code to coefficients keyed by slope level and land type. The
 * set button resolves and caches the layer in m_sfclsDltb. Then, depending on the two main check
 * boxes, it runs evaluateThread to fill the coefficient field and FillValueThread to fill the
 * deduction code field, each on a worker thread handed to a modal progress form that reads the
 * ignore flags m_bIgnoreXS and m_bIgnoreBM.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Bridador.Survey
{
    public class FormAssignKCDLInfoMulti : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// When checked, btnSet runs the coefficient assignment. Its designer default is checked.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit checkEdtKCXS;

        private DevExpress.XtraEditors.PanelControl panelControl2;

        private DevExpress.XtraGrid.GridControl gridControlKCXS;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;

        /// <summary>
        /// When checked, btnSet runs the deduction code assignment. Unchecking it also unchecks
        /// checkEdtIgnoreBM through checkEdtKCBM_CheckStateChanged.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit checkEdtKCBM;

        /// <summary>
        /// Raw coefficient table read from BRIDADOR_TKXS on load. It stays null if no connection
        /// string exists, the connection fails or the query returns no table.
        /// </summary>
        private System.Data.DataTable _dt = null;
        /// <summary>
        /// Grid data source. The load handler rebuilds it with two rows per region; InitGridControl
        /// builds it with a different column layout.
        /// </summary>
        private System.Data.DataTable m_dtSource = null;

        private DevExpress.XtraEditors.LabelControl lblCtrlSetValue;
        private DevExpress.XtraEditors.TextEdit txtSetValue;
        private DevExpress.XtraEditors.CheckEdit checkEdtIgnoreBM;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton btnSet;
        private DevExpress.XtraEditors.SimpleButton btnExit;

        private DevExpress.XtraEditors.CheckEdit checkEdtIgnoreXS;
        /// <summary>
        /// Maps the Chinese slope-range column names of BRIDADOR_TKXS to the symbolic headers shown
        /// in the grid. Columns not listed keep their own names.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> dic = new Dictionary<string, string>();

        DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();

        /// <summary>
        /// Region code to coefficient lookup used by evaluateThread. Keys of the inner dictionary
        /// have the form "&lt;slope level&gt;-&lt;TT or PD&gt;", for example "3-PD". Several region
        /// codes can share one inner dictionary instance.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> dicXzqTkxs = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Mirrors checkEdtIgnoreXS. It starts false, matching the box, which has no checked
        /// default.
        /// </summary>
        private bool m_bIgnoreXS = false;

        /// <summary>
        /// Cached 地类图斑 layer. It is resolved once in btnSet_Click and reused by both worker
        /// methods.
        /// </summary>
        private MapGIS.GeoDataBase.SFeatureCls m_sfclsDltb = null;

        /// <summary>
        /// Filled only by InitGridControl: for each slope code, it records the two grid cells (row
        /// 1 terrace, row 2 slope) that hold its coefficients.
        /// </summary>
        Dictionary<string, List<LocationPosition>> _dicPos = new Dictionary<string, List<LocationPosition>>();
        private String m_strValue = "";
        /// <summary>
        /// Mirrors checkEdtIgnoreBM. It starts true, matching that box's designer default of
        /// checked.
        /// </summary>
        private bool m_bIgnoreBM = true;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Row and column pair of a grid cell, stored in _dicPos.
        /// </summary>
        public class LocationPosition
        {
            public int _row { get; set; }

            public int _col { get; set; }

            public LocationPosition(int row, int col)
            {
                _row = row;
                _col = col;
            }
        }

        /// <summary>
        /// The indicator is switched on here even though the designer turns it off.
        /// </summary>
        public FormAssignKCDLInfoMulti()
        {
            InitializeComponent();
            gridView1.OptionsView.ShowIndicator = true;
            gridView1.ColumnPanelRowHeight = 25;
            gridView1.IndicatorWidth = 35;
            // Each region occupies two consecutive grid rows, so only even row handles get a
            // number, computed as handle / 2 + 1. For example, handles 0 and 1 show "1" on the
            // first row only, and handles 4 and 5 show "3".
            gridView1.CustomDrawRowIndicator += (sender, e) =>
            {
                if (e is DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventArgs && e.RowHandle >= 0 && e.Info.IsRowIndicator)
                {
                    if (e.RowHandle % 2 == 0)
                    {
                        e.Info.DisplayText = $"{e.RowHandle / 2 + 1}";
                    }
                }
            };
            // Merging is enabled here, but GridView1_CellMerge decides every individual pair.
            gridView1.OptionsView.AllowCellMerge = true;
            gridView1.CellMerge += GridView1_CellMerge;
            repositoryItemMemoEdit.WordWrap = true;
        }

        /// <summary>
        /// Restricts merging to the two rows of the same region. Rows are adjacent and the lower
        /// handle is even, so handles 4 and 5 may merge while 5 and 6, which belong to different
        /// regions, never do. Within a pair, cells merge only when their string values are equal,
        /// for example both "0" in the ≤2° column. Every branch sets Handled, so the grid's own
        /// merge rule is never applied.
        /// </summary>
        private void GridView1_CellMerge(object sender, DevExpress.XtraGrid.Views.Grid.CellMergeEventArgs e)
        {
            if (Math.Abs(e.RowHandle1 - e.RowHandle2) == 1)
            {
                var rowHandle = e.RowHandle2 > e.RowHandle1 ? e.RowHandle1 : e.RowHandle2;
                if (rowHandle % 2 != 0)
                {
                    e.Merge = false;
                    e.Handled = true;
                    return;
                }
                var cv1 = gridView1.GetRowCellValue(e.RowHandle1, e.Column) as string;
                var cv2 = gridView1.GetRowCellValue(e.RowHandle2, e.Column) as string;
                if (cv1 == cv2)
                {
                    e.Merge = true; //确认要合并的行
                    e.Handled = true; //当处理完事件，需要告诉系统
                }
                else
                {
                    e.Merge = false;
                    e.Handled = true;
                }

            }
            else
            {
                e.Merge = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reads the coefficient table, builds the grid source with two rows per region, and fills
        /// dicXzqTkxs. Any exception in the building step, including the one raised when _dt was
        /// never read, is shown in a message box, and the rest of the table is then skipped.
        /// </summary>
        private void FormAssignKCDLInfo_Load(object sender, EventArgs e)
        {
            //读取数据库中配置的需要进行耕地扣除的控制区的扣除系数信息
            string strConnection = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr(null);
            if (!string.IsNullOrWhiteSpace(strConnection))
            {
                Bridador.BaseOper.CBaseOleDb sde = new Bridador.BaseOper.CBaseOleDb("BRIDADOR_TKXS", strConnection);
                if (sde.m_bOpen)
                {
                    string strSql = "select 区域名称,区域代码,小于等于二度,二度到六度,六度到十五度,十五度到二十五度,大于二十五度,id from BRIDADOR_TKXS";
                    DataSet dsTemp = sde.GetDataSetBySql(strSql);
                    if (dsTemp != null && dsTemp.Tables.Count > 0)
                    {
                        _dt = dsTemp.Tables[0];
                    }
                    sde.Close();
                }
            }
            try
            {
                // Keys must match the column names returned by the select statement exactly, or
                // the header keeps its database name.
                dic = new Dictionary<string, string>()
                {
                    {"小于等于二度","≤2°"},
                    {"二度到六度","（2°～6°]"},
                    {"六度到十五度","（6°～15°]"},
                    {"十五度到二十五度","（15°～25°]"},
                    {"大于二十五度",">=25°"}
                };
                // The type column is added first, then every column of _dt in query order.
                m_dtSource = new DataTable();
                m_dtSource.Columns.Add("耕地类型");

                var cols = _dt.Columns.Count;
                for (int i = 0; i < cols; i++)
                {
                    string colName = _dt.Columns[i].ColumnName;
                    if (dic != null && dic.ContainsKey(colName))
                    {
                        colName = dic[colName];
                    }
                    var column = m_dtSource.Columns.Add(colName);
                }
                // Moving the type column from position 0 to 2 yields the order name, code, type,
                // ≤2°, (2°～6°], (6°～15°], (15°～25°], >=25°, id. The object arrays added to the
                // rows below rely on this order.
                m_dtSource.Columns["耕地类型"].SetOrdinal(2);
                gridControlKCXS.DataSource = m_dtSource;
                gridView1.PopulateColumns();
                gridView1.RefreshData();

                // Every column is read-only and centred. Editing is also disabled on the view by
                // the designer.
                int iCount = gridView1.Columns.Count;
                for (int i = 0; i < iCount; i++)
                {
                    gridView1.Columns[i].OptionsColumn.AllowEdit = false;
                    gridView1.Columns[i].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                    gridView1.Columns[i].AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
                    gridView1.Columns[i].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                    gridView1.Columns[i].AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
                }
                gridView1.OptionsView.RowAutoHeight = true;
                gridView1.RowHeight = gridView1.GroupRowHeight = 30;
                // The id column stays in the data source but is hidden.
                gridView1.Columns["id"].Visible = false;
                gridView1.Columns["区域名称"].ColumnEdit = repositoryItemMemoEdit;
                // Name and code (columns 0 and 1) are excluded from merging. Type and the five
                // slope columns (2 to 7) take part, subject to GridView1_CellMerge.
                gridView1.Columns[1].OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
                gridView1.Columns[0].OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
                for (int i = 2; i <= 7; i++)
                {
                    gridView1.Columns[i].OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.True;
                }

                // For each region row, every slope cell holds "terrace,slope". For example,
                // "0.05,0.08" gives terrace 0.05 and slope 0.08, while "0.05" alone gives terrace
                // 0.05 and an empty slope value, because the second part is used only when there
                // are exactly two parts.
                if (_dt.Rows.Count > 0)
                {
                    foreach (DataRow item in _dt.Rows)
                    {
                        var strXzqdm = item["区域代码"]?.ToString() ?? "";
                        var strXianName = item["区域名称"]?.ToString() ?? "";
                        var str2 = item["二度到六度"]?.ToString() ?? "";
                        var str3 = item["六度到十五度"]?.ToString() ?? "";
                        var str4 = item["十五度到二十五度"]?.ToString() ?? "";
                        var str5 = item["大于二十五度"]?.ToString() ?? "";
                        string[] array2 = str2.Split(new char[] { ',' });
                        string[] array3 = str3.Split(new char[] { ',' });
                        string[] array4 = str4.Split(new char[] { ',' });
                        string[] array5 = str5.Split(new char[] { ',' });
                        var strTT2 = array2[0];
                        var strTT3 = array3[0];
                        var strTT4 = array4[0];
                        var strTT5 = array5[0];
                        var strPD2 = array2.Length == 2 ? array2[1] : "";
                        var strPD3 = array3.Length == 2 ? array3[1] : "";
                        var strPD4 = array4.Length == 2 ? array4[1] : "";
                        var strPD5 = array5.Length == 2 ? array5[1] : "";
                        string sId = item["id"]?.ToString() ?? "";
                        // The ≤2° column is not read from the database. Both rows always show "0"
                        // there.
                        m_dtSource.Rows.Add(new object[] { strXianName, strXzqdm, "梯田(TT)", "0", strTT2, strTT3, strTT4, strTT5, sId });
                        m_dtSource.Rows.Add(new object[] { strXianName, strXzqdm, "坡地(PD)", "0", strPD2, strPD3, strPD4, strPD5, sId });
                        // Rows with an empty region code appear in the grid but get no lookup
                        // entry, so features cannot match them.
                        if (!string.IsNullOrWhiteSpace(strXzqdm))
                        {
                            // Empty coefficients become "0", and slope level 1 is always "0", so
                            // every key from 1 to 5 for both land types exists.
                            Dictionary<string, string> xzqTkxs = new Dictionary<string, string>();
                            xzqTkxs.Add("2-TT", strTT2 != "" ? strTT2 : "0");
                            xzqTkxs.Add("3-TT", strTT3 != "" ? strTT3 : "0");
                            xzqTkxs.Add("4-TT", strTT4 != "" ? strTT4 : "0");
                            xzqTkxs.Add("5-TT", strTT5 != "" ? strTT5 : "0");
                            xzqTkxs.Add("1-TT", "0");

                            xzqTkxs.Add("2-PD", strPD2 != "" ? strPD2 : "0");
                            xzqTkxs.Add("3-PD", strPD3 != "" ? strPD3 : "0");
                            xzqTkxs.Add("4-PD", strPD4 != "" ? strPD4 : "0");
                            xzqTkxs.Add("5-PD", strPD5 != "" ? strPD5 : "0");
                            xzqTkxs.Add("1-PD", "0");
                            // A region code cell may list several codes separated by commas, and
                            // each one points at this same dictionary. If a code already appeared
                            // in an earlier row, the first row's coefficients are kept.
                            string[] arr = strXzqdm.Split(new char[] { ',' });
                            if (arr != null && arr.Length > 0)
                            {
                                foreach (var item1 in arr)
                                {
                                    if (dicXzqTkxs.ContainsKey(item1))
                                    {
                                        continue;
                                    }
                                    dicXzqTkxs.Add(item1, xzqTkxs);
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
            }
            // Default value for the deduction code text box. It is set after the table is built
            // and even if that step failed.
            txtSetValue.Text = "1203";
        }
        /// <summary>
        /// Resolves the layer on first use. It then runs the checked tasks in order: coefficients
        /// first, then codes. It reports both results and closes the form. A task whose box is
        /// unchecked is still reported with its initial "成功" text. Since AssignKCDLXS always
        /// returns true, the coefficient part never reports "失败".
        /// </summary>
        private void btnSet_Click(object sender, EventArgs e)
        {
            if (m_sfclsDltb == null)
            {
                MapGIS.GeoMap.Map map = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(null);
                if (map == null)
                {
                    Bridador.BaseOper.DebugTool.yDebugStr("Map为空！");
                    return;
                }
                // The layer lookup result is cached only when it is not null. After a failure, the
                // next click tries again.
                m_sfclsDltb = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(map, "地类图斑", true);
                if (m_sfclsDltb == null)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show($"当前地图文档没有{ "地类图斑"}图层！");
                    return;
                }
            }
            var strKCXS = "成功";
            var strSetValue = "成功";
            if (checkEdtKCXS.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                //进行了耕地扣除系数设置
                if (AssignKCDLXS())
                {
                    strKCXS = "成功";
                }
                else
                {
                    strKCXS = "失败";
                }
            }
            if (checkEdtKCBM.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                //进行扣除编码信息设置
                if (SetValue())
                {
                    strSetValue = "成功";
                }
                else
                {
                    strSetValue = "失败";
                }
            }
            DevExpress.XtraEditors.XtraMessageBox.Show($"扣除地类系数赋值{strKCXS}，扣除地类编码赋值{strSetValue}");
            Close();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Builds an alternative layout from the 坡度级别 entries of BRIDADOR_DATADICTIONARY: a label
        /// column plus one column per slope code, and three rows for the header names, terrace
        /// coefficients and slope coefficients.
        /// </summary>
        private void InitGridControl()
        {
            DataTable dtCode = null;
            //读取数据库中配置的需要进行耕地扣除的控制区的扣除系数信息
            string strConnection = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr(null);
            if (!string.IsNullOrWhiteSpace(strConnection))
            {
                Bridador.BaseOper.CBaseOleDb sde = new Bridador.BaseOper.CBaseOleDb("BRIDADOR_DATADICTIONARY", strConnection);
                if (sde.m_bOpen)
                {
                    string strSql = string.Format("select 代码名称,代码,备注 from BRIDADOR_DATADICTIONARY where 代码类型='{0}' order by 代码", "坡度级别");
                    DataSet dsTemp = sde.GetDataSetBySql(strSql);
                    if (dsTemp != null && dsTemp.Tables.Count > 0)
                    {
                        dtCode = dsTemp.Tables[0];
                    }
                    sde.Close();
                }
            }
            if (dtCode != null)
            {
                try
                {
                    m_dtSource = new DataTable();
                    var iRow = dtCode.Rows.Count;
                    // The loop uses <= so it creates one more column than there are codes. Column
                    // 0 holds the row labels; code n goes to column n.
                    for (int i = 0; i <= iRow; i++)
                    {
                        var column = m_dtSource.Columns.Add();
                        DevExpress.XtraGrid.Columns.GridColumn gridColumn = this.gridView1.Columns.Add();
                        gridColumn.FieldName = column.ColumnName;
                    }
                    //新增加梯田和坡地行
                    gridControlKCXS.DataSource = m_dtSource;
                    gridView1.PopulateColumns();
                    gridView1.RefreshData();

                    int iCount = gridView1.Columns.Count;
                    for (int i = 0; i < iCount; i++)
                    {
                        if (i == 0)
                        {
                            gridView1.Columns[0].Width = 60;
                        }
                        gridView1.Columns[i].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                        gridView1.Columns[i].AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
                    }

                    DataRow dr1 = m_dtSource.Rows.Add();
                    dr1[0] = "耕地类型";
                    DataRow dr2 = m_dtSource.Rows.Add();
                    dr2[0] = "梯田(TT)";
                    DataRow dr3 = m_dtSource.Rows.Add();
                    dr3[0] = "坡地(PD)";
                    int iIndex = 1;
                    foreach (DataRow dataRow in dtCode.Rows)
                    {
                        var strName = string.Format("{0}", dataRow["代码名称"]);
                        var strBz = string.Format("{0}", dataRow["备注"]);
                        var strCode = string.Format("{0}", dataRow["代码"]);
                        dr1[iIndex] = strName;
                        if (!string.IsNullOrWhiteSpace(strBz))
                        {
                            // The remark is split on commas. The first part goes to the terrace
                            // row and the last part to the slope row, so a remark without a comma
                            // fills both rows with the same value.
                            string[] arr1 = strBz.Split(new char[] { ',' });
                            dr2[iIndex] = arr1[0];
                            dr3[iIndex] = arr1[arr1.Length - 1];
                        }
                        // Only the first occurrence of a code records its cell positions. The
                        // column index still advances for duplicates.
                        if (!_dicPos.ContainsKey(strCode))
                        {
                            _dicPos.Add(strCode, new List<LocationPosition>());
                            _dicPos[strCode].Add(new LocationPosition(1, iIndex));
                            _dicPos[strCode].Add(new LocationPosition(2, iIndex));
                        }
                        iIndex++;
                    }
                }
                catch (Exception ex)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Uses the control colour as the background for the first row and the first column, which
        /// are the label cells in the InitGridControl layout.
        /// </summary>
        private void gridView1_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            if (e.RowHandle >= 0)
            {
                if (e.RowHandle == 0 || gridView1.Columns.IndexOf(e.Column) == 0)
                {
                    e.Appearance.BackColor = System.Drawing.SystemColors.Control;
                }
            }
        }

        /// <summary>
        /// Runs evaluateThread through the modal progress form only when lookup entries exist. It
        /// returns true in every case, even when nothing ran or the batch failed.
        /// </summary>
        private bool AssignKCDLXS()
        {
            if (dicXzqTkxs != null && dicXzqTkxs.Count > 0)
            {
                System.Threading.Thread thAssign = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(evaluateThread));
                Bridador.BaseOper.FormProgress fp = new Bridador.BaseOper.FormProgress("赋值坡度级别", thAssign, null);
                fp.ShowDialog();
            }
            return true;
        }
        /// <summary>
        /// Walks every feature of the layer inside one write batch. It resolves the feature's
        /// region coefficients from 座落单位代码, writes the coefficient for its slope level and land
        /// type, and clears type, coefficient and code for slope level 1. Status text leaves the
        /// thread through process environment variables.
        /// </summary>
        private void evaluateThread(object obj)
        {
            if (dicXzqTkxs == null || dicXzqTkxs.Count == 0)
            {
                return;
            }
            if (m_sfclsDltb == null)
            {
                return;
            }
            Environment.SetEnvironmentVariable("ThreadStatus", "正在赋值..");
            int iLndlxNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "耕地类型", false);
            int iZLDWNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "座落单位代码", false);
            int iKCPDNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "耕地坡度级别", false);
            int iKCXSNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "扣除地类系数", false);
            int iCount = 0;
            MapGIS.GeoDataBase.QueryDef pQ = new MapGIS.GeoDataBase.QueryDef();
            // Forward-only cursor with record counting, over all features, because no filter is
            // set.
            pQ.CursorType = MapGIS.GeoDataBase.SetCursorType.SetRecordCount | MapGIS.GeoDataBase.SetCursorType.forwardOnly;
            MapGIS.GeoDataBase.RecordSet rs = m_sfclsDltb.Select(pQ);
            if (rs != null)
            {
                m_sfclsDltb.BeginBatch(MapGIS.GeoDataBase.BatchType.Write);
                rs.MoveFirst();
                while (!rs.IsEOF)
                {
                    MapGIS.GeoObjects.Att.Record pRow = rs.Att;
                    var strLndl = pRow.GetFldToStr(iLndlxNo);
                    var strKCPD = pRow.GetFldToStr(iKCPDNo);
                    var strZldwdm = pRow.GetFldToStr(iZLDWNo);
                    if (strZldwdm == null)
                    {
                        strZldwdm = "";
                    }
                    if (strKCPD == null)
                    {
                        strKCPD = "";
                    }
                    // With the ignore option on, a feature whose existing coefficient parses as a
                    // number above zero and whose slope level is set and not "1" is skipped
                    // entirely and not updated. A coefficient that does not parse does not cause a
                    // skip.
                    if (m_bIgnoreXS)
                    {
                        double fKCXS = 0.0;
                        var objVal = pRow.get_FldVal(iKCXSNo);
                        if (objVal != null && double.TryParse(objVal.ToString(), out fKCXS))
                        {
                            if (fKCXS > 0.0 && (strKCPD != "1" && !string.IsNullOrWhiteSpace(strKCPD)))
                            {
                                rs.MoveNext();
                                continue;
                            }
                        }
                    }

                    Dictionary<string, string> xzqTkxs = null;

                    // With only one region configured, its coefficients apply to every feature
                    // whatever its location code.
                    if (dicXzqTkxs.Count == 1)
                    {
                        xzqTkxs = (dicXzqTkxs.Values.ToList())[0];
                    }
                    else
                    {
                        // Trailing zeros are removed first, and the remaining length selects the
                        // lookup depth. Worked example: "123456789000" trims to "123456789"
                        // (length 9), is padded back to 9 and tried as is, then as "123456". A
                        // code that trims to 2 or fewer characters, such as "120000" becoming
                        // "12", never matches.
                        strZldwdm = strZldwdm.TrimEnd(new char[] { '0' });
                        // Longer codes are cut to 12 characters, then tried at 12, 9 and 6
                        // characters in that order, so the most specific configured region wins.
                        if (strZldwdm.Length > 12)
                        {
                            strZldwdm = strZldwdm.Substring(0, 12);
                            if (dicXzqTkxs.ContainsKey(strZldwdm))
                            {
                                xzqTkxs = dicXzqTkxs[strZldwdm];
                            }
                            else if (dicXzqTkxs.ContainsKey(strZldwdm.Substring(0, 9)))
                            {
                                xzqTkxs = dicXzqTkxs[strZldwdm.Substring(0, 9)];
                            }
                            else if (dicXzqTkxs.ContainsKey(strZldwdm.Substring(0, 6)))
                            {
                                xzqTkxs = dicXzqTkxs[strZldwdm.Substring(0, 6)];
                            }
                        }
                        else if (strZldwdm.Length <= 12 && strZldwdm.Length > 9)
                        {
                            strZldwdm = strZldwdm.PadRight(12, '0');
                            if (dicXzqTkxs.ContainsKey(strZldwdm))
                            {
                                xzqTkxs = dicXzqTkxs[strZldwdm];
                            }
                            else if (dicXzqTkxs.ContainsKey(strZldwdm.Substring(0, 9)))
                            {
                                xzqTkxs = dicXzqTkxs[strZldwdm.Substring(0, 9)];
                            }
                            else if (dicXzqTkxs.ContainsKey(strZldwdm.Substring(0, 6)))
                            {
                                xzqTkxs = dicXzqTkxs[strZldwdm.Substring(0, 6)];
                            }
                        }
                        else if (strZldwdm.Length <= 9 && strZldwdm.Length > 6)
                        {
                            strZldwdm = strZldwdm.PadRight(9, '0');
                            if (dicXzqTkxs.ContainsKey(strZldwdm))
                            {
                                xzqTkxs = dicXzqTkxs[strZldwdm];
                            }
                            else if (dicXzqTkxs.ContainsKey(strZldwdm.Substring(0, 6)))
                            {
                                xzqTkxs = dicXzqTkxs[strZldwdm.Substring(0, 6)];
                            }
                        }
                        else if (strZldwdm.Length <= 6 && strZldwdm.Length > 2)
                        {
                            strZldwdm = strZldwdm.PadRight(6, '0');
                            if (dicXzqTkxs.ContainsKey(strZldwdm))
                            {
                                xzqTkxs = dicXzqTkxs[strZldwdm];
                            }
                        }
                    }
                    // The key joins the slope level with the upper-cased land type, for example
                    // "3-TT". If no region matched or the key is absent, the coefficient field
                    // keeps its old value.
                    if (xzqTkxs != null && xzqTkxs.Count > 0)
                    {
                        var strKey2 = string.Format("{0}-{1}", strKCPD, (strLndl ?? "").ToUpper());
                        if (xzqTkxs.ContainsKey(strKey2))
                        {
                            pRow.SetFldFromStr(iKCXSNo, xzqTkxs[strKey2]);
                        }
                    }
                    iCount++;
                    // Slope level "1" overrides any coefficient written above: land type and
                    // deduction code are blanked and the coefficient is set to 0.
                    if (strKCPD.Equals("1"))
                    {
                        strLndl = "";
                        pRow.set_FldVal(iLndlxNo, strLndl);
                        pRow.set_FldVal(iKCXSNo, 0);
                        pRow.SetFldFromStr("扣除地类编码", "");
                    }
                    // Every feature that is not skipped is written back, even when nothing in it
                    // changed.
                    m_sfclsDltb.UpdateAtt(rs.CurrentID, pRow);
                    rs.MoveNext();
                }
                // A failure message is published only if the batch failed after at least one
                // feature was processed.
                if (m_sfclsDltb.EndBatch() == false)
                {
                    if (iCount > 0)
                    {
                        Environment.SetEnvironmentVariable("UpdateKCxs", "更新扣除地类系数失败");
                    }
                }
            }
        }

        private void checkEdtIgnoreXS_CheckedChanged(object sender, EventArgs e)
        {
            m_bIgnoreXS = checkEdtIgnoreXS.Checked;
        }

        /// <summary>
        /// Validates the input value and the layer, then runs FillValueThread through the modal
        /// progress form. Once the dialog closes it returns true, whatever the worker did.
        /// </summary>
        private bool SetValue()
        {
            m_strValue = txtSetValue.Text;
            if (string.IsNullOrEmpty(m_strValue))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请输入赋值的数值！", "提示");
                return false;
            }

            if (m_sfclsDltb == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前地图文档不存在地类图斑！", "提示");
                return false;

            }
            if (m_sfclsDltb.Fields.Count == 0)
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime(string.Format("简单要素类{0}属性结构为空,赋值失败", (object)m_sfclsDltb.ClsName));
                return false;
            }
            System.Threading.Thread thAssign = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(FillValueThread));
            Bridador.BaseOper.FormProgress fp = new Bridador.BaseOper.FormProgress("扣除地类编码赋值", thAssign, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在赋值中...");
            fp.ShowDialog();
            Bridador.BaseOper.DebugTool.yDebugStrTime("扣除地类编码赋值完毕...");
            return true;
        }

        /// <summary>
        /// Writes the text box value into 扣除地类编码 for cultivated-land features with slope level of
        /// at least "2". It uses a batch update buffer limited to that single field. Every exit
        /// path disposes the query and the result set, and the buffer is disposed once it exists.
        /// </summary>
        internal void FillValueThread(object obj)
        {
            Bridador.BaseOper.DebugTool.yDebugStrTime("开始进行赋值工作.....");
            if (m_sfclsDltb == null)
            {
                return;
            }
            MapGIS.GeoDataBase.QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
            queryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.SetRecordCount | MapGIS.GeoDataBase.SetCursorType.forwardOnly;
            // The slope comparison is between strings, so it depends on how the field's values are
            // written rather than on numeric order.
            string filter = "地类编码 like '01%' and 耕地坡度级别 >= '2'";
            queryDef.Filter = filter;
            MapGIS.GeoDataBase.RecordSet resultSet = m_sfclsDltb.Select(queryDef);
            if (resultSet == null)
            {
                queryDef.Dispose();
                return;
            }

            if (resultSet.Count <= 0)
            {
                queryDef.Dispose();
                resultSet.Detach();
                resultSet.Dispose();
                Bridador.BaseOper.DebugTool.yDebugStrTime("未查找到符合筛选条件的图元");
                return;
            }
            MapGIS.GeoObjects.Att.Record pRecord = null;
            int iDkbmNo = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb.Fields, "扣除地类编码", false);
            short[] fieldNos = null;
            // The buffer's field list holds this single field. Each row passed to AddRow must
            // therefore carry exactly one value.
            if (iDkbmNo >= 0)
            {
                fieldNos = new short[] { (short)iDkbmNo };
            }
            else
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime(string.Format("缺少{0}字段", "扣除地类编码"));
                queryDef.Dispose();
                resultSet.Detach();
                resultSet.Dispose();
                return;
            }
            MapGIS.GeoDataBase.UpdateBuffer updateBuffer = m_sfclsDltb.BatUpdateAtt(fieldNos);
            var is_Bof = resultSet.MoveFirst();
            try
            {
                // The loop continues only while the last MoveFirst or MoveNext reported success
                // and the cursor lies within the records.
                while (is_Bof && !resultSet.IsBOF && !resultSet.IsEOF)
                {
                    pRecord = resultSet.Att;
                    if (pRecord == null)
                    {
                        is_Bof = resultSet.MoveNext();
                        continue;
                    }
                    var strVal = pRecord.GetFldToStr(iDkbmNo);
                    // With the ignore option on, features that already have a non-empty code are
                    // left untouched.
                    if (m_bIgnoreBM)
                    {
                        if (!string.IsNullOrEmpty(strVal))
                        {
                            is_Bof = resultSet.MoveNext();
                            continue;
                        }

                    }
                    updateBuffer.AddRow(resultSet.CurrentID, new object[] { m_strValue });

                    is_Bof = resultSet.MoveNext();
                }
                // Buffered rows are written only here. If an exception occurs earlier, no flush is
                // attempted and the completion status is not set.
                updateBuffer.FlushBuff();
            }
            catch (Exception ex)
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime(ex.Message);
                return;
            }
            finally
            {
                queryDef.Dispose();
                resultSet.Detach();
                resultSet.Dispose();
                updateBuffer.Dispose();
            }
            Environment.SetEnvironmentVariable("ThreadStatus", "赋值完毕");
            return;
        }

        private void checkEdtIgnoreBM_CheckedChanged(object sender, EventArgs e)
        {
            m_bIgnoreBM = checkEdtIgnoreBM.Checked;
        }

        /// <summary>
        /// Unchecking the code task also unchecks the ignore box, whose CheckedChanged handler then
        /// sets m_bIgnoreBM to false. Checking the task again does not restore it.
        /// </summary>
        private void checkEdtKCBM_CheckStateChanged(object sender, EventArgs e)
        {
            if (checkEdtKCBM.CheckState == System.Windows.Forms.CheckState.Unchecked)
            {
                checkEdtIgnoreBM.CheckState = System.Windows.Forms.CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Releases designer components before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the coefficient grid at the top, the code assignment panel below it,
        /// the explanatory label and the two buttons. The set and exit buttons, the two ignore
        /// boxes, the code task box and the form's Load event are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.gridControlKCXS = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.checkEdtKCXS = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.checkEdtIgnoreBM = new DevExpress.XtraEditors.CheckEdit();
            this.txtSetValue = new DevExpress.XtraEditors.TextEdit();
            this.lblCtrlSetValue = new DevExpress.XtraEditors.LabelControl();
            this.checkEdtKCBM = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnSet = new DevExpress.XtraEditors.SimpleButton();
            this.btnExit = new DevExpress.XtraEditors.SimpleButton();
            this.checkEdtIgnoreXS = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlKCXS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtKCXS.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtIgnoreBM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSetValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtKCBM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtIgnoreXS.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControlKCXS
            // 
            this.gridControlKCXS.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControlKCXS.Location = new System.Drawing.Point(10, 33);
            this.gridControlKCXS.MainView = this.gridView1;
            this.gridControlKCXS.Name = "gridControlKCXS";
            this.gridControlKCXS.Size = new System.Drawing.Size(688, 118);
            this.gridControlKCXS.TabIndex = 1;
            this.gridControlKCXS.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControlKCXS;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsBehavior.ReadOnly = true;
            this.gridView1.OptionsCustomization.AllowFilter = false;
            this.gridView1.OptionsCustomization.AllowSort = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            this.gridView1.RowHeight = 30;
            // 
            // checkEdtKCXS
            // 
            this.checkEdtKCXS.EditValue = true;
            this.checkEdtKCXS.Location = new System.Drawing.Point(8, 8);
            this.checkEdtKCXS.Name = "checkEdtKCXS";
            this.checkEdtKCXS.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.checkEdtKCXS.Properties.Appearance.Options.UseFont = true;
            this.checkEdtKCXS.Properties.Caption = "扣除地类系数赋值";
            this.checkEdtKCXS.Size = new System.Drawing.Size(127, 19);
            this.checkEdtKCXS.TabIndex = 2;
            // 
            // panelControl2
            // 
            this.panelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelControl2.Controls.Add(this.checkEdtIgnoreBM);
            this.panelControl2.Controls.Add(this.txtSetValue);
            this.panelControl2.Controls.Add(this.lblCtrlSetValue);
            this.panelControl2.Controls.Add(this.checkEdtKCBM);
            this.panelControl2.Location = new System.Drawing.Point(0, 182);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(698, 127);
            this.panelControl2.TabIndex = 1;
            // 
            // checkEdtIgnoreBM
            // 
            this.checkEdtIgnoreBM.EditValue = true;
            this.checkEdtIgnoreBM.Location = new System.Drawing.Point(10, 83);
            this.checkEdtIgnoreBM.Name = "checkEdtIgnoreBM";
            this.checkEdtIgnoreBM.Properties.Caption = "忽略已赋值的扣除地类编码";
            this.checkEdtIgnoreBM.Size = new System.Drawing.Size(189, 19);
            this.checkEdtIgnoreBM.TabIndex = 13;
            this.checkEdtIgnoreBM.CheckedChanged += new System.EventHandler(this.checkEdtIgnoreBM_CheckedChanged);
            // 
            // txtSetValue
            // 
            this.txtSetValue.Location = new System.Drawing.Point(90, 46);
            this.txtSetValue.Name = "txtSetValue";
            this.txtSetValue.Size = new System.Drawing.Size(118, 20);
            this.txtSetValue.TabIndex = 11;
            // 
            // lblCtrlSetValue
            // 
            this.lblCtrlSetValue.Location = new System.Drawing.Point(12, 49);
            this.lblCtrlSetValue.Name = "lblCtrlSetValue";
            this.lblCtrlSetValue.Size = new System.Drawing.Size(72, 14);
            this.lblCtrlSetValue.TabIndex = 7;
            this.lblCtrlSetValue.Text = "赋值字段值：";
            // 
            // checkEdtKCBM
            // 
            this.checkEdtKCBM.EditValue = true;
            this.checkEdtKCBM.Location = new System.Drawing.Point(10, 14);
            this.checkEdtKCBM.Name = "checkEdtKCBM";
            this.checkEdtKCBM.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.checkEdtKCBM.Properties.Appearance.Options.UseFont = true;
            this.checkEdtKCBM.Properties.Caption = "扣除地类编码赋值";
            this.checkEdtKCBM.Size = new System.Drawing.Size(127, 19);
            this.checkEdtKCBM.TabIndex = 3;
            this.checkEdtKCBM.CheckStateChanged += new System.EventHandler(this.checkEdtKCBM_CheckStateChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl1.Location = new System.Drawing.Point(0, 317);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(698, 56);
            this.labelControl1.TabIndex = 7;
            this.labelControl1.Text = "说明：\r\n1、扣除地类系数赋值：需保证耕地类型和耕地坡度级别有值；耕地坡度级别为1时，耕地类型、扣除地类编码会置空，扣除地类系数\r\n会置0；系数填写真实值，不需要乘100   \r\n2、扣除地类编码赋值：将地类为耕地且耕地坡度级别大于等于2的图斑扣除地类编码赋为此值\r\n";
            // 
            // btnSet
            // 
            this.btnSet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSet.Location = new System.Drawing.Point(567, 390);
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new System.Drawing.Size(60, 23);
            this.btnSet.TabIndex = 8;
            this.btnSet.Text = "赋值";
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.Location = new System.Drawing.Point(638, 390);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(60, 23);
            this.btnExit.TabIndex = 9;
            this.btnExit.Text = "退出";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // checkEdtIgnoreXS
            // 
            this.checkEdtIgnoreXS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkEdtIgnoreXS.Location = new System.Drawing.Point(8, 157);
            this.checkEdtIgnoreXS.Name = "checkEdtIgnoreXS";
            this.checkEdtIgnoreXS.Properties.Caption = "忽略已经填写的扣除地类系数";
            this.checkEdtIgnoreXS.Size = new System.Drawing.Size(189, 19);
            this.checkEdtIgnoreXS.TabIndex = 10;
            this.checkEdtIgnoreXS.CheckedChanged += new System.EventHandler(this.checkEdtIgnoreXS_CheckedChanged);
            // 
            // FormAssignKCDLInfoMulti
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(705, 426);
            this.Controls.Add(this.checkEdtIgnoreXS);
            this.Controls.Add(this.gridControlKCXS);
            this.Controls.Add(this.checkEdtKCXS);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnSet);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.panelControl2);
            this.MinimumSize = new System.Drawing.Size(721, 465);
            this.Name = "FormAssignKCDLInfoMulti";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "扣除地类信息赋值";
            this.Load += new System.EventHandler(this.FormAssignKCDLInfo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlKCXS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtKCXS.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.panelControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtIgnoreBM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSetValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtKCBM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdtIgnoreXS.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
