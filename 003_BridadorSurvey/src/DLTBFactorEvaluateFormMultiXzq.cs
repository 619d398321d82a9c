/*
 * Loads per-region coefficient rows from the BRIDADOR_TKXS table, shows them in a read-only grid,
 * and writes the 扣除地类系数 field of the chosen polygon layer from those coefficients. The Load
 * handler fills dicXzqTkxs, which maps each region code to a "<slope level>-<type>" lookup. The
 * assign button then resolves the layer URL and display filter into _strUrlDltb and _strFilter,
 * checks the four required fields, and starts evaluateThread under FormProgress. The worker reads
 * those fields, dicXzqTkxs and _isChecked, which the checkbox sets. It reports any error back
 * through the process environment variable "UpdateKCxs".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using System.Threading;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using MapGIS.Desktop.UI.Controls;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoObjects.Att;
using Bridador.GISControlClr;
using Bridador.BaseGisOper.BaseMapLayer;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using System.Data;
using MapGIS.PluginEngine;

namespace Bridador.Survey
{
    /// <summary>
    /// 耕地地块扣除地类系数赋值窗口
    /// </summary>
    public class DLTBFactorEvaluateFormMultiXzq : XtraForm
    {
        #region 常量
        const string _strPdjb = "坡度级别";//第二张图层属性字段名
        #endregion

        #region 内部成员变量
        //待赋值图层选择列表
        private LayerSelectComboBox layerSelectCbo1 = null;
        //待赋值图层表
        private DataTable _dtSource = null;
        /// <summary>
        /// Editor for the 区域名称 column. Word wrap here, together with RowAutoHeight set on load,
        /// makes long region names wrap instead of being cut off.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();

        /// <summary>
        /// 用于保存数据库字段
        /// </summary>
        private DataTable _dt = null;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit textEditNum = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
        /// <summary>
        /// 保存区域地类系数
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> dicXzqTkxs = new Dictionary<string, Dictionary<string, string>>();
        //是否忽略已录入的扣除地类系数
        private bool _isChecked = false;

        /// <summary>
        /// 保存待显示字段
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        //待赋值图层url
        private string _strUrlDltb = "";
        //待赋值图层过滤条件
        private string _strFilter = "";
        #endregion

        #region 窗口
        /// <summary>
        /// InitializeComponent must run first because the layer combo and grid settings below use
        /// its controls. MinimumSize is taken after it, so the form cannot shrink below its
        /// designed size.
        /// </summary>
        public DLTBFactorEvaluateFormMultiXzq()
        {
            this.InitializeComponent();
            this.InitLayerSelectCbo();
            this.MinimumSize = this.Size;

            //显示行指示符
            this.gridView1.OptionsView.ShowIndicator = true;
            // InitializeComponent switched the indicator off; the constructor runs after it and
            // turns it back on. The width of 35 leaves room for the pair numbers drawn below.
            this.gridView1.ColumnPanelRowHeight = 25;
            this.gridView1.IndicatorWidth = 35;
            // Each region takes two grid rows, TT on the even handle and PD on the odd one, so
            // only even handles get a number. Handles 0 and 1 show "1" once, and handles 2 and 3
            // show "2".
            this.gridView1.CustomDrawRowIndicator += (sender, e) => {
                if (null != e && e.RowHandle >= 0 && e.Info.IsRowIndicator)
                {
                    //对奇数行显示标号，对偶数行不进行显示
                    if (e.RowHandle % 2 == 0)
                        e.Info.DisplayText = string.Format("{0}", e.RowHandle / 2 + 1);
                }
            };

            // Merging applies only to columns whose AllowMerge is True, which the Load handler
            // sets. GridView1_CellMerge decides each adjacent pair.
            this.gridView1.OptionsView.AllowCellMerge = true;
            this.gridView1.CellMerge += new DevExpress.XtraGrid.Views.Grid.CellMergeEventHandler(GridView1_CellMerge);

            this.repositoryItemMemoEdit.WordWrap = true;

        }
        /// <summary>
        /// 初始化图层选择Cbo
        /// </summary>
        private void InitLayerSelectCbo()
        {
            // The combo is built in code rather than in the designer. During Load it is moved onto
            // the hidden cmbLyr's position and size.
            this.layerSelectCbo1 = new LayerSelectComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectCbo1.Properties)).BeginInit();
            this.layerSelectCbo1.Location = new System.Drawing.Point(95, 6);
            this.layerSelectCbo1.Name = "layerSelectCbo1";
            this.layerSelectCbo1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.layerSelectCbo1.Size = new System.Drawing.Size(380, 20);
            this.layerSelectCbo1.TabIndex = 15;
            this.layerSelectCbo1.Visible = true;
            this.layerSelectCbo1.CanEdit = false;
            this.Controls.Add(this.layerSelectCbo1);
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectCbo1.Properties)).EndInit();
            //设置过滤参数
            this.layerSelectCbo1.Filter = "面简单要素类|sfclsr";
            this.layerSelectCbo1.SelectedIndexChanged += LayerSelectCbo1_SelectedIndexChanged;

            this.layerSelectCbo1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            //设置图层的文档为当前文档
            Document curDocument = BaseGlobalOper.bridadorGetCurDocumet();
            if (null != curDocument)
            {
                this.layerSelectCbo1.Document = curDocument;
            }
        }
        private void LayerSelectCbo1_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Lets two cells show as one only when they are adjacent and the lower handle is even, so
        /// only the TT and PD rows of one region can join. Handles 1 and 2 belong to different
        /// regions and never merge. Values are compared as strings; non-string values become null,
        /// and two nulls count as equal.
        /// </summary>
        private void GridView1_CellMerge(object sender, CellMergeEventArgs e)
        {
            //实现单元格的合并，不相邻的单元格证明要进行合并操作
            if (Math.Abs(e.RowHandle1 - e.RowHandle2) != 1)
            {
                e.Merge = false;
                e.Handled = true;
            }
            else
            {
                //获取要进行合并的单元格值，如果称文本则直接比较，如果是指定的某属性字段值，则需要获取当前单元格数据源。
                int first = e.RowHandle2 > e.RowHandle1 ? e.RowHandle1 : e.RowHandle2;
                //只合并奇数行
                if (first % 2 != 0)
                {
                    e.Merge = false;
                    e.Handled = true;
                    return;
                }
                string str1 = gridView1.GetRowCellValue(e.RowHandle1, e.Column) as string;
                string str2 = gridView1.GetRowCellValue(e.RowHandle2, e.Column) as string;
                if (str1 == str2)
                {
                    e.Merge = true;
                    e.Handled = true;
                }
                else
                {
                    e.Merge = false;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Builds the grid and dicXzqTkxs from the coefficient table. If the connection string is
        /// blank or the table cannot be opened, _dt stays null and the method returns before
        /// binding the grid. dicXzqTkxs then stays empty, so the assign button only shows its
        /// prompt.
        /// </summary>
        private void DLTBFactorEvaluateForm_Load(object sender, EventArgs e)
        {
            // cmbLyr is never shown; it serves only as a placement guide for the layer combo.
            Point pt = this.cmbLyr.Location;
            this.layerSelectCbo1.Location = pt;
            this.layerSelectCbo1.Size = this.cmbLyr.Size;

            string strConnection = BaseGlobalOper.bridadorGetCurConnectionStr();
            if (false == string.IsNullOrWhiteSpace(strConnection))
            {

                CBaseOleDb sqlOper = new CBaseOleDb("BRIDADOR_TKXS", strConnection);
                if (sqlOper.m_bOpen)
                {
                    // The column order of this query is what the grid and the index-based column
                    // settings below rely on.
                    string sql = @"select 区域名称,区域代码,小于等于二度,二度到六度,六度到十五度,十五度到二十五度,大于二十五度,id from BRIDADOR_TKXS";
                    DataSet ds = sqlOper.GetDataSetBySql(sql);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        _dt = ds.Tables[0];
                    }
                    sqlOper.Close();
                }
            }
            //生成显示表格
            try
            {
                // Maps database column names to slope-range headers. Columns not in the map keep
                // their database name as the header.
                dic = new Dictionary<string, string>() {
                    { "小于等于二度","≤2°"},
                    { "二度到六度","（2°～6°]"},
                    { "六度到十五度","（6°～15°]"},
                    { "十五度到二十五度","（15°～25°]"},
                    { "大于二十五度",">=25°"},
                };
                _dtSource = new DataTable();
                _dtSource.Columns.Add(new DataColumn("耕地类型"));
                if (null == _dt)
                    return;
                int colCount = _dt.Columns.Count;
                for (int i = 0; i < colCount; i++)
                {
                    string text = _dt.Columns[i].ColumnName;
                    if (dic != null && dic.ContainsKey(text))
                        text = dic[text];
                    DataColumn col = _dtSource.Columns.Add(text);
                }

                //修改列位置
                _dtSource.Columns["耕地类型"].SetOrdinal(2);
                // After 耕地类型 is moved to ordinal 2, the order is 区域名称, 区域代码, 耕地类型, the five slope
                // columns, then id. The index-based settings below (0, 1, 2–7) and the nine-value
                // rows added later depend on this order.
                this.gridControl1.DataSource = _dtSource;
                gridView1.PopulateColumns();
                gridView1.RefreshData();

                int viewColCount = gridView1.Columns.Count;
                for (int i = 0; i < viewColCount; i++)
                {
                    this.gridView1.Columns[i].OptionsColumn.AllowEdit = false;//禁止编辑
                    this.gridView1.Columns[i].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;//列标设为居中
                    this.gridView1.Columns[i].AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
                    this.gridView1.Columns[i].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;//单元格设为居中
                    this.gridView1.Columns[i].AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
                }
                this.gridView1.OptionsView.RowAutoHeight = true;
                this.gridView1.RowHeight = this.gridView1.GroupRowHeight = 30;
                // id stays in each row but is hidden from view.
                this.gridView1.Columns["id"].Visible = false;
                this.gridView1.Columns["区域名称"].ColumnEdit = this.repositoryItemMemoEdit;

                this.gridView1.Columns[1].OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;//名称和代码不合并单元格
                this.gridView1.Columns[0].OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;//名称和代码不合并单元格
                // Column 2 holds the type, which always differs between the TT and PD rows, so it
                // never actually merges. Columns 3–7 merge when both rows of a region hold the
                // same text.
                for (int colEdit = 2; colEdit <= 7; colEdit++)
                {
                    this.gridView1.Columns[colEdit].OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.True;
                }

                if (_dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in _dt.Rows)
                    {
                        // DBNull.ToString() returns an empty string, so null cells become ""
                        // before splitting.
                        string code = dr["区域代码"]?.ToString() ?? "";
                        string name = dr["区域名称"]?.ToString() ?? "";
                        string l1 = dr["二度到六度"]?.ToString() ?? "";
                        string l2 = dr["六度到十五度"]?.ToString() ?? "";
                        string l3 = dr["十五度到二十五度"]?.ToString() ?? "";
                        string l4 = dr["大于二十五度"]?.ToString() ?? "";
                        // Each slope cell holds "TT value,PD value". For example, "0.05,0.08"
                        // gives td "0.05" and pd "0.08", and "0.05" alone gives pd "". A cell with
                        // three parts still gives its first part to TT but leaves pd "". The ≤2°
                        // column is never read, so both rows show "0" there.
                        string[] arrl1 = l1.Split(new char[] { ',' });
                        string[] arrl2 = l2.Split(new char[] { ',' });
                        string[] arrl3 = l3.Split(new char[] { ',' });
                        string[] arrl4 = l4.Split(new char[] { ',' });
                        string td1 = arrl1[0];
                        string td2 = arrl2[0];
                        string td3 = arrl3[0];
                        string td4 = arrl4[0];
                        string pd1 = arrl1.Length == 2 ? arrl1[1] : "";
                        string pd2 = arrl2.Length == 2 ? arrl2[1] : "";
                        string pd3 = arrl3.Length == 2 ? arrl3[1] : "";
                        string pd4 = arrl4.Length == 2 ? arrl4[1] : "";
                        string id = dr["id"]?.ToString() ?? "";
                        //添加梯田行
                        _dtSource.Rows.Add(new object[] { name, code, "梯田(TT)", "0", td1, td2, td3, td4, id });
                        // The TT row is added just before the PD row, so TT lands on an even
                        // handle and PD on the next odd one. The indicator and merge logic depend
                        // on that order.
                        _dtSource.Rows.Add(new object[] { name, code, "坡地(PD)", "0", pd1, pd2, pd3, pd4, id });

                        //保存区域地类系数
                        if (false == string.IsNullOrWhiteSpace(code))
                        {
                            // Keys are "<slope level>-<type>". Levels 2–5 come from the four slope
                            // columns, level 1 is always "0", and a blank value becomes "0". For
                            // example, level 3 TT takes the first part of 六度到十五度. The key format
                            // must match the one built in evaluateThread.
                            Dictionary<string, string> dic = new Dictionary<string, string>()
                            {
                                {"2-TT",td1!=""?td1:"0" },
                                {"3-TT",td2!=""?td2:"0" },
                                {"4-TT",td3!=""?td3:"0" },
                                {"5-TT",td4!=""?td4:"0" },
                                {"1-TT","0" },
                                {"2-PD",pd1!=""?pd1:"0" },
                                {"3-PD",pd2!=""?pd2:"0" },
                                {"4-PD",pd3!=""?pd3:"0" },
                                {"5-PD",pd4!=""?pd4:"0" },
                                {"1-PD","0" },
                            };

                            // A code cell may list several codes separated by commas, and each one
                            // maps to this same dictionary instance. If a code appears again in a
                            // later row, the earlier row's coefficients are kept.
                            string[] arrXzqCode = code.Split(new char[] { ',' });
                            if (null != arrXzqCode && arrXzqCode.Length > 0)
                            {
                                foreach (string item in arrXzqCode)
                                {
                                    if (dicXzqTkxs.ContainsKey(item))
                                    {
                                        continue;
                                    }
                                    dicXzqTkxs.Add(item, dic);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the build part-way. dicXzqTkxs keeps whatever regions were
                // added before it.
                XtraMessageBox.Show(ex.Message);
            }
        }

        private void gridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {

        }

        private void gridView1_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void simpleButton3_Click(object sender, EventArgs e)
        {
            if (null == dicXzqTkxs || dicXzqTkxs.Count == 0)
            {
                XtraMessageBox.Show("请先录入田坎系数!");
                return;
            }
            _strUrlDltb = "";
            _strFilter = "";
            if (layerSelectCbo1.Text.ToLower().Contains(@"gdbp://"))
            {
                _strUrlDltb = layerSelectCbo1.Text;
            }
            else
            {
                string layerName = layerSelectCbo1.Text;
                Map map = BaseGlobalOper.bridadorGetCurMap();
                if (null == map)
                {
                    DebugTool.yDebugStr("Map为空！");
                    return;
                }
                MapLayer layer = BaseMapOper.bridadorMapGetLayer(map, layerName, true);
                if (null == layer)
                {
                    XtraMessageBox.Show(string.Format("未发现{0}图层！", layerName));
                    return;
                }
                // If the layer's data is not an SFeatureCls, the URL stays empty and CheckFld
                // below returns false without a message.
                SFeatureCls objCls = layer.GetData() as SFeatureCls;
                if (null != objCls)
                    _strUrlDltb = objCls.URL;
                // A layer that is not a vector layer ends the click silently, even though a URL
                // may already have been set.
                if (layer.Type != LayerType.VectorLayer)
                    return;

                VectorLayer vctLayer = layer as VectorLayer;
                if (null != vctLayer)
                {
                    // The layer's display condition becomes the worker's query filter, so only the
                    // features that satisfy it are updated.
                    _strFilter = vctLayer.GetDispCondition().Filter;
                }
            }
            if (!CheckFld(_strUrlDltb))
                return;


            // "UpdateKCxs" carries the worker's error text back to this handler. It is cleared
            // first so a message from an earlier run is not shown again.
            Environment.SetEnvironmentVariable("UpdateKCxs", "");
            Thread thread = new System.Threading.Thread(evaluateThread);
            // FormProgress receives the thread. Results are read only when its dialog returns OK;
            // otherwise the handler returns with no message and no flow status.
            FormProgress fp = new FormProgress("赋值坡度级别", thread, null);
            if (fp.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            // The message is read and then cleared. An empty value means the worker set no error,
            // so the success text is shown.
            string strMsg = Environment.GetEnvironmentVariable("UpdateKCxs");
            Environment.SetEnvironmentVariable("UpdateKCxs", "");
            if (!string.IsNullOrWhiteSpace(strMsg))
            {
                XtraMessageBox.Show(strMsg);
            }
            else
            {
                XtraMessageBox.Show("赋值完成！");
            }
            // The flow status is set after either message, including when the worker reported an
            // error.
            FlowOper.SetCurFlowStatus(FlowOper.Success);
        }

        /// <summary>
        /// 赋值线程
        /// </summary>
        /// <param name="obj"></param>
        private void evaluateThread(object obj)
        {
            // Runs on the worker thread and shows no UI, so failures are reported only through
            // "UpdateKCxs". It relies on _strUrlDltb and _strFilter being set by
            // simpleButton3_Click before the thread starts.
            Environment.SetEnvironmentVariable("ThreadStatus", "正在赋值..");
            if (string.IsNullOrWhiteSpace(_strUrlDltb))
            {
                Environment.SetEnvironmentVariable("UpdateKCxs", "URL为空");
                return;
            }
            SFeatureCls cls = new MapGIS.GeoDataBase.SFeatureCls();
            // A class with no features is treated the same as one that fails to open.
            if (!cls.Open(_strUrlDltb) || cls.Count == 0)
            {
                Environment.SetEnvironmentVariable("UpdateKCxs", "图层打开失败或为空");
                return;
            }

            // These field indexes are not checked here; CheckFld checked them on the same URL
            // before the thread started.
            int fldIdxDltype = BaseFldOper.bridadorGetFieldNo(cls, @"耕地类型", false);
            int fldIdxXzqhdm = BaseFldOper.bridadorGetFieldNo(cls, @"座落单位代码", false);
            int fldIdxPdjb = BaseFldOper.bridadorGetFieldNo(cls, @"耕地坡度级别", false);
            int fldIdxKcxs = BaseFldOper.bridadorGetFieldNo(cls, @"扣除地类系数", false);
            int updateCount = 0;

            QueryDef queryDef = new QueryDef();
            // The update cursor allows UpdateAtt to write each record back. All writes fall inside
            // the edit batch that EndBatch commits.
            queryDef.CursorType = SetCursorType.UpdateAtt;
            queryDef.Filter = _strFilter;
            RecordSet recordSet = cls.Select(queryDef);
            if (null != recordSet)
            {
                cls.BeginBatch(BatchType.Edit);
                recordSet.MoveFirst();
                while (false == recordSet.IsEOF)
                {
                    Record rec = recordSet.Att;
                    string dltb = rec.GetFldToStr(fldIdxDltype) ?? "";
                    string pdjb = rec.GetFldToStr(fldIdxPdjb);
                    string xzqhdm = rec.GetFldToStr(fldIdxXzqhdm);
                    if (null == xzqhdm)
                    {
                        xzqhdm = "";
                    }
                    if (null == pdjb)
                    {
                        pdjb = "";
                    }
                    //勾选保留已填写的扣除地类系数时才判断
                    if (_isChecked)
                    {
                        //如果扣除地类系数有值则跳过
                        double kcdlxs = 0;
                        // When the option is on, a record is skipped if its coefficient parses as
                        // a number above 0 and its slope level is neither "1" nor blank. A zero or
                        // non-numeric value is processed. Records at level 1 or blank are still
                        // cleared below even with the option on.
                        object objKcdlxs = rec.get_FldVal(fldIdxKcxs);
                        if (null != objKcdlxs && double.TryParse(objKcdlxs.ToString(), out kcdlxs))
                        {
                            if (kcdlxs > 0)
                                if (!(pdjb == "1" || string.IsNullOrWhiteSpace(pdjb)))
                                {
                                    recordSet.MoveNext();
                                    continue;
                                }
                        }
                    }


                    //根据行政区划代码中缺失的位数补0
                    Dictionary<string, string> dic = null;
                    // With exactly one region loaded, its coefficients apply to every feature
                    // whatever its code.
                    if (dicXzqTkxs.Count == 1)
                    {
                        dic = dicXzqTkxs.Values.ToList()[0];
                    }
                    else
                    {
                        // Trailing zeros are trimmed, then the code is padded back to 12, 9 or 6
                        // characters and matched from the longest prefix down. For example,
                        // "420102001000" trims to "420102001" (9), which tries "420102001" and
                        // then "420102". "420100000000" trims to "4201", which pads to "420100". A
                        // code of two characters or fewer after trimming matches nothing.
                        xzqhdm = xzqhdm.TrimEnd('0');
                        // A trimmed code longer than 12 characters is cut to its first 12, then
                        // tried at 12, 9 and 6 characters.
                        if (xzqhdm.Length > 12)//6+3+3
                        {
                            xzqhdm = xzqhdm.Substring(0, 12);

                            //按省市县匹配
                            if (dicXzqTkxs.ContainsKey(xzqhdm))
                            {
                                dic = dicXzqTkxs[xzqhdm];
                            }
                            else if (dicXzqTkxs.ContainsKey(xzqhdm.Substring(0, 9)))
                            {
                                dic = dicXzqTkxs[xzqhdm.Substring(0, 9)];
                            }
                            else if (dicXzqTkxs.ContainsKey(xzqhdm.Substring(0, 6)))
                            {
                                dic = dicXzqTkxs[xzqhdm.Substring(0, 6)];
                            }
                        }
                        else if (xzqhdm.Length <= 12 && xzqhdm.Length > 9)
                        {
                            xzqhdm = xzqhdm.PadRight(12, '0');

                            //按省市县匹配
                            if (dicXzqTkxs.ContainsKey(xzqhdm))
                            {
                                dic = dicXzqTkxs[xzqhdm];
                            }
                            else if (dicXzqTkxs.ContainsKey(xzqhdm.Substring(0, 9)))
                            {
                                dic = dicXzqTkxs[xzqhdm.Substring(0, 9)];
                            }
                            else if (dicXzqTkxs.ContainsKey(xzqhdm.Substring(0, 6)))
                            {
                                dic = dicXzqTkxs[xzqhdm.Substring(0, 6)];
                            }

                        }
                        else if (xzqhdm.Length <= 9 && xzqhdm.Length > 6)
                        {
                            xzqhdm = xzqhdm.PadRight(9, '0');

                            //按省市县匹配
                            if (dicXzqTkxs.ContainsKey(xzqhdm))
                            {
                                dic = dicXzqTkxs[xzqhdm];
                            }
                            else if (dicXzqTkxs.ContainsKey(xzqhdm.Substring(0, 6)))
                            {
                                dic = dicXzqTkxs[xzqhdm.Substring(0, 6)];
                            }
                        }
                        else if (xzqhdm.Length <= 6 && xzqhdm.Length > 2)
                        {
                            // Codes of 3–6 characters are tried only at 6 characters; no shorter
                            // prefix is attempted.
                            xzqhdm = xzqhdm.PadRight(6, '0');

                            //按省市县匹配
                            if (dicXzqTkxs.ContainsKey(xzqhdm))
                            {
                                dic = dicXzqTkxs[xzqhdm];
                            }
                        }
                    }

                    // When no region matched, dic is null and the coefficient is left as it was.
                    // The record is still counted and written back.
                    if (null != dic && dic.Count > 0)
                    {
                        //取PD,TT
                        string key0 = dltb.ToUpper();
                        // For example, slope level "3" with type "tt" gives "3-TT". Types other
                        // than TT or PD, or levels outside 1–5, find no key and leave the field
                        // untouched.
                        string key = string.Format(@"{0}-{1}", pdjb, key0);
                        if (dic.ContainsKey(key))
                        {
                            rec.SetFldFromStr(fldIdxKcxs, dic[key]);
                        }

                    }
                    // Counts every record that was not skipped, whether or not a coefficient was
                    // found.
                    updateCount += 1;

                    //坡度级别为1或为空时，耕地类型、扣除地类系数、扣除地类编码均清空
                    if (pdjb.Equals("1") || string.IsNullOrWhiteSpace(pdjb))
                    {
                        // This runs after the lookup, so for level 1 or blank the coefficient ends
                        // at 0 whatever was set above. The type and 扣除地类编码 are also emptied.
                        dltb = "";
                        rec.set_FldVal(fldIdxDltype, dltb);
                        rec.set_FldVal(fldIdxKcxs, 0);
                        rec.SetFldFromStr("扣除地类编码", "");
                    }
                    // Each record that was not skipped is written back, whether or not any field
                    // changed.
                    cls.UpdateAtt(recordSet.CurrentID, rec);

                    recordSet.MoveNext();
                }
                // A failed commit is reported only if at least one record was processed.
                if (false == cls.EndBatch())
                {
                    if (updateCount > 0)
                    {
                        Environment.SetEnvironmentVariable("UpdateKCxs", "更新扣除地类系数失败");
                    }
                }
                recordSet.Detach();
                recordSet.Dispose();
            }
            queryDef.Dispose();
            // The class is closed even when the query returned no record set.
            cls.Close();
        }
        //检查字段
        private bool CheckFld(string strUrlDltb)
        {
            // An empty URL or a failed open returns false without a message, so the caller stops
            // silently.
            if (string.IsNullOrWhiteSpace(strUrlDltb))
                return false;
            SFeatureCls cls = new MapGIS.GeoDataBase.SFeatureCls();
            if (!cls.Open(strUrlDltb))
                return false;

            int fldIdxDltype = BaseFldOper.bridadorGetFieldNo(cls, @"耕地类型", false);
            int fldIdxXzqhdm = BaseFldOper.bridadorGetFieldNo(cls, @"座落单位代码", false);
            int fldIdxPdjb = BaseFldOper.bridadorGetFieldNo(cls, @"耕地坡度级别", false);
            int fldIdxKcxs = BaseFldOper.bridadorGetFieldNo(cls, @"扣除地类系数", false);

            // Only the first missing field is reported, and the class is closed before each early
            // return.
            if (fldIdxDltype < 0)
            {
                XtraMessageBox.Show(string.Format(@"缺少{0}字段！", "耕地类型"));
                cls.Close();
                return false;
            }
            if (fldIdxXzqhdm < 0)
            {
                XtraMessageBox.Show(string.Format(@"缺少{0}字段！", "座落单位代码"));
                cls.Close();
                return false;
            }
            if (fldIdxPdjb < 0)
            {
                XtraMessageBox.Show(string.Format(@"缺少{0}字段！", "耕地坡度级别"));
                cls.Close();
                return false;
            }
            if (fldIdxKcxs < 0)
            {
                XtraMessageBox.Show(string.Format(@"缺少{0}字段！", "扣除地类系数"));
                cls.Close();
                return false;
            }
            cls.Close();
            return true;
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal form with Cancel.
            this.DialogResult = DialogResult.Cancel;
        }

        private void checkEdit1_CheckedChanged(object sender, EventArgs e)
        {
            // The value is copied into a field so the worker thread reads it without touching the
            // control.
            _isChecked = checkEdit1.Checked;
        }
        #endregion

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds only designer-created components; it is null when none were
            // registered.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the grid is read-only with sorting and filtering off, and cmbLyr is
        /// created hidden as a placeholder. Settings made later in the constructor override the
        /// ones made here.
        /// </summary>
        private void InitializeComponent()
        {
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton3 = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.cmbLyr = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbLyr.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControl1.Location = new System.Drawing.Point(12, 32);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(801, 288);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsBehavior.ReadOnly = true;
            this.gridView1.OptionsCustomization.AllowFilter = false;
            this.gridView1.OptionsCustomization.AllowSort = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            this.gridView1.RowHeight = 30;
            this.gridView1.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView1_CustomDrawCell);
            this.gridView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridView1_MouseDown);
            // 
            // checkEdit1
            // 
            this.checkEdit1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEdit1.Location = new System.Drawing.Point(635, 7);
            this.checkEdit1.Name = "checkEdit1";
            this.checkEdit1.Properties.Caption = "忽略已经填写的扣除地类系数";
            this.checkEdit1.Size = new System.Drawing.Size(177, 19);
            this.checkEdit1.TabIndex = 1;
            this.checkEdit1.CheckedChanged += new System.EventHandler(this.checkEdit1_CheckedChanged);
            // 
            // simpleButton1
            // 
            this.simpleButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton1.Location = new System.Drawing.Point(737, 343);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(75, 23);
            this.simpleButton1.TabIndex = 3;
            this.simpleButton1.Text = "取消";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // simpleButton3
            // 
            this.simpleButton3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton3.Location = new System.Drawing.Point(655, 343);
            this.simpleButton3.Name = "simpleButton3";
            this.simpleButton3.Size = new System.Drawing.Size(75, 23);
            this.simpleButton3.TabIndex = 5;
            this.simpleButton3.Text = "赋值";
            this.simpleButton3.Click += new System.EventHandler(this.simpleButton3_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelControl1.Location = new System.Drawing.Point(10, 326);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(465, 42);
            this.labelControl1.TabIndex = 6;
            this.labelControl1.Text = "注意：\r\n1.如果您已经填写了部分扣除地类系数需要保留，请勾选\"忽略已填写的扣除地类系数\"。\r\n2.梯田系数" +
                "、坡地系数请填写真实值，不需要乘100。\r\n";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(14, 8);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(72, 14);
            this.labelControl2.TabIndex = 7;
            this.labelControl2.Text = "待赋值图层：";
            // 
            // cmbLyr
            // 
            this.cmbLyr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbLyr.Location = new System.Drawing.Point(95, 6);
            this.cmbLyr.Name = "cmbLyr";
            this.cmbLyr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbLyr.Size = new System.Drawing.Size(521, 20);
            this.cmbLyr.TabIndex = 8;
            this.cmbLyr.Visible = false;
            // 
            // DLTBFactorEvaluateFormMultiXzq
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(823, 378);
            this.Controls.Add(this.cmbLyr);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.simpleButton3);
            this.Controls.Add(this.simpleButton1);
            this.Controls.Add(this.checkEdit1);
            this.Controls.Add(this.gridControl1);
            this.MinimizeBox = false;
            this.Name = "DLTBFactorEvaluateFormMultiXzq";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "扣除地类系数赋值";
            this.Load += new System.EventHandler(this.DLTBFactorEvaluateForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbLyr.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.CheckEdit checkEdit1;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.SimpleButton simpleButton3;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ComboBoxEdit cmbLyr;
    }
}
