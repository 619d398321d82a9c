/*
 * Fills the coefficient (扣除地类系数) and code (扣除地类编码) fields of the "地类图斑" layer in the current map.
 * On load, InitGridControl reads slope-level codes from the data dictionary into m_dtSource and
 * records in _dicPos which grid cells hold each code's TT and PD coefficient. The Set button
 * resolves the layer once into m_sfclsDltb, then runs the coefficient pass (AssignKCDLXS and
 * evaluateThread) and then the code pass (SetValue and FillValueThread), each only if its check
 * box is ticked. Each pass runs on a worker thread handed to a FormProgress dialog. The worker
 * threads read the layer and the ignore flags from shared fields.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public partial class FormAssignKCDLInfo : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Grid backing table. Row 0 holds captions, row 1 holds TT values and row 2 holds PD
        /// values. Column 0 holds the row labels, and column k (k ≥ 1) belongs to the k-th
        /// dictionary code.
        /// </summary>
        DataTable m_dtSource = null;

        /// <summary>
        /// Mirrors checkEdtIgnoreXS. It starts false because the designer leaves that box
        /// unchecked.
        /// </summary>
        bool m_bIgnoreXS = false;

        /// <summary>
        /// Resolved lazily on the first Set click and kept for the form's lifetime. Both worker
        /// threads read it.
        /// </summary>
        SFeatureCls m_sfclsDltb = null;

        /// <summary>
        /// Maps a slope-level code to two cells in m_dtSource. Entry 0 is the TT cell (row 1) and
        /// entry 1 is the PD cell (row 2) of the same column. AssignKCDLXS depends on this order.
        /// </summary>
        Dictionary<string, List<LocationPosition>> _dicPos = new Dictionary<string, List<LocationPosition>>();

        /// <summary>
        /// A row and column index into m_dtSource.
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

        public FormAssignKCDLInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The grid has to be built here because AssignKCDLXS depends on the _dicPos it fills. The
        /// default code value can be edited before clicking Set.
        /// </summary>
        private void FormAssignKCDLInfo_Load(object sender, EventArgs e)
        {
            InitGridControl();
            txtSetValue.Text = "1203";//默认赋值
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            // The layer lookup happens only once. Later clicks reuse m_sfclsDltb even if the
            // current map has changed.
            if (m_sfclsDltb == null)
            {
                Map map = BaseGisOper.BaseGlobalOper.bridadorGetCurMap(null);
                if (map == null)
                {
                    DebugTool.yDebugStr("Map为空！");
                    return;
                }

                m_sfclsDltb =Bridador.BaseGisOper.BaseMapOper.bridadorMapGetsfcls(map, "地类图斑", true);
                if (m_sfclsDltb == null)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("当前地图文档没有{0}图层！", "地类图斑"));
                    return;
                }
            }

            // Both results start as success, so a pass whose box is unchecked is reported as
            // successful.
            string strXS = "成功"; string strBM = "成功";


            // The coefficient pass runs first. It clears 扣除地类编码 for slope level "1", and the code
            // pass afterwards selects only levels from '2' upward.
            if (checkEdtKCXS.CheckState == System.Windows.Forms.CheckState.Checked)
            {               
                if (AssignKCDLXS())
                {
                    strXS = "成功";
                }
                else
                {
                    strXS = "失败";
                }
            }

            if (checkEdtKCBM.CheckState == System.Windows.Forms.CheckState.Checked)
            {              
                // SetValue returns true once its checks pass and the progress dialog closes. The
                // worker's own outcome does not change this result.
                if (SetValue())
                {
                    strBM = "成功";
                }
                else
                {
                    strBM = "失败";
                }
            }

            XtraMessageBox.Show(string.Format("扣除地类系数赋值{0}，扣除地类编码赋值{1}", strXS, strBM));


            // The form closes after a single run, whatever the result.
            this.Close();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitGridControl()
        {
            DataTable dt = null;

            string strConn = BaseGisOper.BaseGlobalOper.bridadorGetCurConnectionStr(null);
            if (!string.IsNullOrWhiteSpace(strConn))
            {
                CBaseOleDb oleDb = new CBaseOleDb("BRIDADOR_DATADICTIONARY", strConn);
                if (oleDb.m_bOpen)
                {
                    // Loads every dictionary row whose code type is 坡度级别, sorted by code. Each row
                    // becomes one grid column.
                    string strSql = string.Format("select 代码名称,代码,备注 from BRIDADOR_DATADICTIONARY where 代码类型='{0}' order by 代码", "坡度级别");
                    DataSet ds = oleDb.GetDataSetBySql(strSql);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        dt = ds.Tables[0];
                    }

                    oleDb.Close();
                }
            }

            if (dt != null)
            {
                try
                {
                    m_dtSource = new DataTable();
                    // One extra column is created for the row labels. For example, 4 codes give 5
                    // columns with DataTable default names.
                    int codeCount = dt.Rows.Count;
                    //创建列
                    for (int i = 0; i <= codeCount; i++)
                    {
                        DataColumn colName = m_dtSource.Columns.Add();
                        GridColumn gridCol = gridView1.Columns.Add();
                        gridCol.FieldName = colName.ColumnName;
                    }

                    this.gridControlKCXS.DataSource = m_dtSource;

                    //创建行
                    gridView1.PopulateColumns();
                    gridView1.RefreshData();


                    // Column 0 holds only the labels, so it is narrowed to 60. Every cell is
                    // centred.
                    int colCount = this.gridView1.Columns.Count;
                    for (int j = 0; j < colCount; j++)
                    {
                        if (j == 0)
                        {
                            gridView1.Columns[0].Width = 60;
                        }
                        gridView1.Columns[j].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                        gridView1.Columns[j].AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
                    }

                    //增加行
                    DataRow row1 = m_dtSource.Rows.Add();
                    row1[0] = "耕地类型";
                    DataRow row2 = m_dtSource.Rows.Add();
                    row2[0] = "梯田(TT)";
                    DataRow row3 = m_dtSource.Rows.Add();
                    row3[0] = "坡地(PD)";

                    // Data starts at column 1 because column 0 holds the labels.
                    int flag = 1;
                    foreach (DataRow dr in dt.Rows)
                    {
                        //添加数据
                        string strCaption = string.Format("{0}", dr["代码名称"]);
                        // 备注 is read as a comma-separated pair: the first item goes to the TT row
                        // and the last to the PD row. For example, "5,10" gives TT=5 and PD=10,
                        // and "8" puts 8 in both rows. A blank memo leaves both cells empty.
                        string strMemo = string.Format("{0}", dr["备注"]);
                        string strCode = string.Format("{0}", dr["代码"]);

                        row1[flag] = strCaption;
                        if (!string.IsNullOrWhiteSpace(strMemo))
                        {
                            string[] strArr = strMemo.Split(',');
                            row2[flag] = strArr[0];
                            row3[flag] = strArr[strArr.Length - 1];
                        }

                        // If a code appears twice, the first column keeps the positions. The later
                        // column still gets its caption and values.
                        if (!_dicPos.ContainsKey(strCode))
                        {
                            _dicPos.Add(strCode, new List<LocationPosition>());
                            _dicPos[strCode].Add(new LocationPosition(1, flag));
                            _dicPos[strCode].Add(new LocationPosition(2, flag));
                        }

                        ++flag;

                    }
                }
                catch (Exception e)
                {
                    XtraMessageBox.Show(e.Message);
                }

            }
        }

        private void gridView1_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            if (e.RowHandle < 0) return;
            if (e.RowHandle == 0 || (gridView1.Columns.IndexOf(e.Column) == 0))
            {
                e.Appearance.BackColor = SystemColors.Control;
            }
        }

        #region 扣除地类系数赋值
        /// <summary>
        /// 扣除地类系数赋值
        /// </summary>
        /// <returns></returns>
        private bool AssignKCDLXS()
        {
            // With no dictionary codes, nothing is written and the method still returns true.
            if (_dicPos.Count > 0)
            {
                Dictionary<string, List<double>> dicDetail = new Dictionary<string, List<double>>();
                try
                {
                    foreach (KeyValuePair<string, List<LocationPosition>> item in _dicPos)
                    {
                        // Each code's TT and PD cells are parsed as double. A single blank or
                        // non-numeric cell aborts the whole pass before any record is touched.
                        double d_tvalue = double.Parse(string.Format("{0}", m_dtSource.Rows[item.Value[0]._row][item.Value[0]._col]));
                        double d_pvalue = double.Parse(string.Format("{0}", m_dtSource.Rows[item.Value[1]._row][item.Value[1]._col]));
                        // dicDetail[code] is [TT coefficient, PD coefficient]. evaluateThread
                        // indexes it this way.
                        dicDetail.Add(item.Key, new List<double>() { d_tvalue, d_pvalue });
                    }
                }
                catch (Exception)
                {
                    XtraMessageBox.Show("坡度级别格式错误！");
                    return false;
                }


                // The thread is handed to FormProgress along with dicDetail. evaluateThread casts
                // its argument back to that dictionary.
                System.Threading.Thread thEva = new System.Threading.Thread(evaluateThread);

                Bridador.BaseOper.FormProgress formProcess = new Bridador.BaseOper.FormProgress("赋值坡度级别", thEva, dicDetail);
                formProcess.ShowDialog();
            }

            return true;
        }

        void evaluateThread(object obj)
        {
            // Progress text is passed through the process environment variable ThreadStatus.
            System.Environment.SetEnvironmentVariable("ThreadStatus", "正在赋值..");

            Dictionary<string, List<double>> dicDetail = obj as Dictionary<string, List<double>>;
            if (dicDetail.Count > 0)
            {
                if (m_sfclsDltb == null)
                {
                    XtraMessageBox.Show("为发现地类图斑图层！");
                    return;
                }

                int tFieldNo = BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "耕地类型", false);
                int pFieldNo = BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "耕地坡度级别", false);
                int xsFieldNo = BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "扣除地类系数", false);
                QueryDef queryDef = new QueryDef();
                // No filter is set, so the update cursor walks every record of the layer.
                queryDef.CursorType = SetCursorType.CursorUpdate;
                RecordSet rs = m_sfclsDltb.Select(queryDef);
                if (rs == null)
                {
                    queryDef.Dispose();
                    return;
                }

                // Every UpdateAtt in the loop falls between BeginBatch and EndBatch.
                m_sfclsDltb.BeginBatch(BatchType.BatchUpdate);

                rs.MoveFirst();
                while (!rs.IsEOF)
                {
                    Record rd = rs.Att;
                    string lt = rd.GetFldToStr(tFieldNo);
                    string pj = rd.GetFldToStr(pFieldNo);

                    // Only records whose slope level is a dictionary code are processed. Other
                    // records are left unchanged.
                    if (!string.IsNullOrWhiteSpace(pj) && dicDetail.ContainsKey(pj))
                    {
                        // With ignore on, a coefficient is written only when the field is empty or
                        // exactly "0". A value such as "0.0" counts as already filled.
                        if (m_bIgnoreXS)//忽略已经填写
                        {
                            // TT takes entry 0 and PD takes entry 1. Any other 耕地类型 value keeps
                            // its coefficient.
                            if (lt == "TT")
                            {
                                string strKCXS = rd.GetFldToStr(xsFieldNo);
                                if (string.IsNullOrWhiteSpace(strKCXS) || strKCXS.Equals("0"))
                                {
                                    rd.SetFldFromStr("扣除地类系数", string.Format("{0}", dicDetail[pj][0]));
                                }
                            }
                            else if (lt == "PD")
                            {
                                string strKCXS = rd.GetFldToStr(xsFieldNo);
                                if (string.IsNullOrWhiteSpace(strKCXS) || strKCXS.Equals("0"))
                                {
                                    rd.SetFldFromStr("扣除地类系数", string.Format("{0}", dicDetail[pj][1]));
                                }
                            }
                        }
                        else
                        {
                            if (lt == "TT")
                            {
                                rd.SetFldFromStr("扣除地类系数", string.Format("{0}", dicDetail[pj][0]));
                            }
                            else if (lt == "PD")
                            {
                                rd.SetFldFromStr("扣除地类系数", string.Format("{0}", dicDetail[pj][1]));
                            }
                        }


                        // This runs after the coefficient write, so for slope level "1" it
                        // overrides that write. The type is cleared, the coefficient is set to 0
                        // and the code is emptied. It applies only when "1" is itself a dictionary
                        // code, because it sits inside the ContainsKey check.
                        if (pj.Equals("1"))
                        {
                            lt = "";
                            rd.set_FldVal(tFieldNo, lt);
                            rd.SetFldFromStr("扣除地类系数", "0");
                            rd.SetFldFromStr("扣除地类编码", ""); //置空扣除地类编码
                        }

                        // Every matched record is written back, even when no field changed.
                        m_sfclsDltb.UpdateAtt(rs.CurrentID, rd);
                    }
                    rs.MoveNext();
                }

                rs.Detach();
                rs.Dispose();
                queryDef.Dispose();

                m_sfclsDltb.EndBatch();
                queryDef.Dispose();
            }
        }

        private void checkEdtIgnoreXS_CheckedChanged(object sender, EventArgs e)
        {
            // evaluateThread reads this flag while it runs.
            m_bIgnoreXS = checkEdtIgnoreXS.Checked;
        }
        #endregion

        #region 扣除地类编码赋值
        /// <summary>
        /// Copied from the text box before the worker starts, so FillValueThread reads this field
        /// instead of the control.
        /// </summary>
        string m_strValue = "";
        /// <summary>
        /// Starts true, matching the designer's checked default for checkEdtIgnoreBM.
        /// </summary>
        bool m_bIgnoreBM = true;
        /// <summary>
        /// 扣除地类编码赋值
        /// </summary>
        /// <returns></returns>
        private bool SetValue()
        {
            //设置字符值
            m_strValue = txtSetValue.Text;
            // Only an empty string is rejected. Whitespace or non-numeric text is written as it
            // stands.
            if (string.IsNullOrEmpty(m_strValue))
            {
                XtraMessageBox.Show("请输入赋值的数值！", "提示");
                return false;
            }

            if (m_sfclsDltb == null)
            {
                XtraMessageBox.Show("当前地图文档不存在地类图斑！", "提示");
                return false;
            }

            //检验参数
            if (m_sfclsDltb.Fields.Count == 0)
            {
                // A layer with no fields is logged and reported as a failure without starting the
                // thread.
                DebugTool.yDebugStrTime(string.Format("简单要素类{0}属性结构为空,赋值失败", m_sfclsDltb.ClsName));
                return false;
            }

            System.Threading.Thread th_FillValue = new System.Threading.Thread(FillValueThread);
            Bridador.BaseOper.FormProgress formProcess = new Bridador.BaseOper.FormProgress("扣除地类编码赋值", th_FillValue, null);
            // The status text is set before the dialog opens, so the first status shows before the
            // worker writes anything.
            System.Environment.SetEnvironmentVariable("ThreadStatus", "正在赋值中...");
            formProcess.ShowDialog();

            DebugTool.yDebugStrTime("扣除地类编码赋值完毕...");
            return true;
        }

        /// <summary>
        ///  子线程
        /// </summary>
        /// <param name="obj"></param>
        internal void FillValueThread(object obj)
        {
            DebugTool.yDebugStrTime("开始进行赋值工作.....");
            if (m_sfclsDltb == null)
                return;

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorUpdate;

            // Selects records whose 地类编码 starts with "01" and whose 耕地坡度级别 is at least '2'.
            queryDef.Filter = "地类编码 like '01%' and 耕地坡度级别 >= '2'";
            RecordSet rs = m_sfclsDltb.Select(queryDef);
            if (rs == null)
            {
                queryDef.Dispose();
                return;
            }

            // An empty selection releases the cursor and query and returns without writing
            // anything.
            if (rs.Count <= 0)
            {
                queryDef.Dispose();
                rs.Detach();
                rs.Dispose();
                DebugTool.yDebugStrTime("未查找到符合筛选条件的图元");
                return;
            }


            Record rd = null;
            // The code field's index is needed both to read existing values and to build the
            // one-column update buffer. If the field is missing, the thread logs it and stops.
            int fieldNo = BaseGisOper.BaseFldOper.bridadorGetFieldNo(m_sfclsDltb.Fields, "扣除地类编码", false);
            short[] fieldNos = null;
            if (fieldNo >= 0)
            {
                fieldNos = new short[1];
                fieldNos[0] = (short)fieldNo;
            }
            else
            {
                DebugTool.yDebugStrTime(string.Format("缺少{0}字段", "扣除地类编码"));
                queryDef.Dispose();
                rs.Detach();
                rs.Dispose();
                return;
            }

            // The buffer updates only the fields listed in fieldNos. Rows added in the loop are
            // committed together by FlushBuff.
            UpdateBuffer updateBuffer = m_sfclsDltb.BatUpdateAtt(fieldNos);
            bool flag = rs.MoveFirst();
            try
            {
                while (flag && !rs.IsBOF && !rs.IsEOF)
                {
                    rd = rs.Att;
                    if (rd == null)
                    {
                        flag = rs.MoveNext();
                        continue;
                    }

                    // strGDPDJB holds the current 扣除地类编码 value, read through fieldNo.
                    string strGDPDJB = rd.GetFldToStr(fieldNo);
                    // With ignore on, records that already have a non-empty code are skipped.
                    // Otherwise every selected record is overwritten.
                    if (m_bIgnoreBM)
                    {
                        if (!string.IsNullOrEmpty(strGDPDJB))
                        {
                            flag = rs.MoveNext();//-----下一个
                            continue;
                        }
                    }

                    // Each row's value array lines up with fieldNos: one field, one value.
                    object[] obj3 = new object[1];
                    obj3[0] = m_strValue;
                    updateBuffer.AddRow(rs.CurrentID, obj3);

                    flag = rs.MoveNext();
                }
                updateBuffer.FlushBuff();//从缓冲区中取数据，将缓冲区中内容提交到数据中
            }
            catch (System.Exception ex)
            {
                // On an exception nothing further is flushed. The finally block still releases the
                // query, cursor and buffer, but ThreadStatus is never set to finished.
                DebugTool.yDebugStrTime(ex.Message);
                return;
            }
            finally
            {
                queryDef.Dispose();
                rs.Detach();
                rs.Dispose();
                updateBuffer.Dispose();
            }


            System.Environment.SetEnvironmentVariable("ThreadStatus", "赋值完毕");
        }

        private void checkEdtIgnoreBM_CheckedChanged(object sender, EventArgs e)
        {
            // FillValueThread reads this flag.
            m_bIgnoreBM = checkEdtIgnoreBM.Checked;
        }

        private void checkEdtKCBM_CheckStateChanged(object sender, EventArgs e)
        {
            // Unchecking the code pass also unchecks its ignore option, which sets m_bIgnoreBM to
            // false through its handler. Checking the pass again does not restore the ignore
            // option.
            if (checkEdtKCBM.CheckState == System.Windows.Forms.CheckState.Unchecked)
            {
                checkEdtIgnoreBM.CheckState = System.Windows.Forms.CheckState.Unchecked;
            }
        }
        #endregion

    }
}
