/*
 * Lets the user pick a feature class, choose which editable fields must be equal for features to
 * merge, set a filter for the features to merge, an optional target filter and a target-class
 * priority list, and then runs the merge on a copy of the data. The constructor or the layer
 * button sets _sfClsDLTB and builds one grid row per editable field. The union button copies the
 * class to the save path, reopens the copy in its place, collects the IDs of the filtered features
 * and passes them with the settings to RegUnionOper.ExcuteUnionSame on a worker thread inside
 * FormProgress. The worker reports back through process environment variables, which the button
 * reads after the progress dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Data;
using System.Linq;
using System.IO;

using System.Windows.Forms;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.UI.Controls;
using MapGIS.GeoMap;
using MapGIS.RasAnalysis;
using MapGIS.Desktop.UI.Controls;
using DevExpress.XtraEditors;

using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.GeoSqlite3;


namespace Bridador.Survey
{
    /// <summary>
    /// 碎图斑区条件合并
    /// </summary>
    
    public partial class FormRegUnion : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Bound to gridControl1. Column 0 is the Boolean equal-field flag and column 1 the field
        /// name, and the button handlers read both by index.
        /// </summary>
        public DataTable m_DataTable = new DataTable();

        /// <summary>
        /// Passed to QueryExpressForm so both filter dialogs build expressions against this layer.
        /// </summary>
        private MapLayer _mapLyrDTB = null;
        /// <summary>
        /// The class the grid lists and the merge reads. After a successful save-as it points to
        /// the copy instead of the source.
        /// </summary>
        private SFeatureCls _sfClsDLTB = null;
        /// <summary>
        /// True only when the class was opened here from a file. This lets btnUnion_Click dispose
        /// it when switching to the copy.
        /// </summary>
        private bool _bChoose = false;
        /// <summary>
        /// Set once the copy is open, so that FormRegUnion_FormClosed closes it.
        /// </summary>
        private bool _bSaveas = false;
        /// <summary>
        /// Gates every log write in ThreadUnionReg. The log file path is built there only when this
        /// is true.
        /// </summary>
        private bool m_bWriteLog = false;
        private string m_strLogPath = null;

        #region 联合图斑相关信息
        /// <summary>
        /// Field names that InitGridContent ticks by default. InitGridHead fills this list, so it
        /// must run before InitGridContent.
        /// </summary>
        private List<string> lstDefSelFlds = new List<string>();
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public FormRegUnion()
        {
            InitializeComponent();

            // Without a layer the grid has headers but no rows until btnSelectLayer_Click loads a
            // class.
            InitGridHead();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="lyrDLTB"></param>
        public FormRegUnion(MapLayer lyrDLTB)
        {
            InitializeComponent();

            // With a null layer only the grid header is built, and the union button later returns
            // at once because _sfClsDLTB is null.
            if (lyrDLTB == null)
            {
                InitGridHead();
                return;
            }
            _mapLyrDTB = lyrDLTB;
            // The cast yields null if the layer's data is not an SFeatureCls. In that case
            // InitGridContent leaves the grid empty and btnUnion_Click returns at once.
            _sfClsDLTB = _mapLyrDTB.GetData() as SFeatureCls;
            txtLyrName.Text = lyrDLTB.Name;

            InitGridHead();
            // Must follow InitGridHead, which adds the two columns that each row's ItemArray fills
            // and the default field names.
            InitGridContent();
            // The layer is fixed by the caller, so choosing another one is disabled.
            btnSelectLayer.Enabled = false;
            btnSelectLayer.Text = "选择地类图斑层";
        }
        /// <summary>
        /// 初始化表头
        /// </summary>
        public void InitGridHead()
        {
            // 恢复原始表格
            gridView1.Columns.Clear();

            // A Boolean column with default false keeps the (bool) casts in the union, clear and
            // invert handlers valid for every row.
            DataColumn dtnew = new DataColumn("设置为相等条件");
            dtnew.DataType = Type.GetType("System.Boolean");
            dtnew.DefaultValue = false;
            // Columns are appended in this order, and indexes 0 and 1 are relied on everywhere
            // else.
            m_DataTable.Columns.Add(dtnew);
            m_DataTable.Columns.Add("字段名称");

            // Binding creates the grid columns from the table. Only the flag column is left
            // editable.
            gridControl1.DataSource = m_DataTable;
            gridView1.Columns[0].OptionsColumn.AllowEdit = true;
            gridView1.Columns[1].OptionsColumn.AllowEdit = false;

            // 默认选定字段
            lstDefSelFlds.Add("座落单位代码");
            // A default applies only when a field's name matches one of these strings exactly.
            lstDefSelFlds.Add("权属单位代码");
            lstDefSelFlds.Add("地类编码");
            lstDefSelFlds.Add("权属性质");
            lstDefSelFlds.Add("耕地类型");
            lstDefSelFlds.Add("扣除地类编码");
            lstDefSelFlds.Add("扣除地类系数");
        }
        /// <summary>
        ///  选择图层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectLayer_Click(object sender, EventArgs e)
        {
            GDBOpenFileDialog openFileDialog = new GDBOpenFileDialog();
            openFileDialog.Title = "选择数据";
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "简单要素类(sfclsr)|sfclsr";
            openFileDialog.FilterIndex = 1;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = openFileDialog.FileName;
                if (!File.Exists(fileName))
                {
                    txtLyrName.Text = fileName;

                    // Builds a simple vector layer from the chosen URL. Only if it is valid is the
                    // class opened and the grid rebuilt.
                    _mapLyrDTB = new VectorLayer(VectorLayerType.simpleLayer);
                    _mapLyrDTB.Name = "地类图斑";
                    _mapLyrDTB.URL = fileName;

                    if (_mapLyrDTB.IsValid)
                    {
                        _sfClsDLTB = new SFeatureCls();
                        _sfClsDLTB.Open(fileName);
                        // Marks the class as opened by this form, so it may be disposed later.
                        _bChoose = true;

                        InitGridContent();
                    }
                }
            }
        }
        /// <summary>
        /// 配置图斑内容
        /// </summary>
        private void InitGridContent()
        {
            // Rows are cleared first, so switching classes never leaves stale field rows, even
            // when the class or its fields are null.
            m_DataTable.Rows.Clear();

            if (_sfClsDLTB == null)
                return;

            Fields feilds = _sfClsDLTB.Fields;
            if (feilds == null)
                return;

            int count = feilds.Count;

            Field aField = null;
            string strFeildName = null;
            for (int i = 0; i < count; i++)
            {
                aField = feilds.GetItem(i);
                // Only fields whose Editable value is 1 get a row. All others are skipped.
                if (aField.Editable != 1)                 // 可编辑属性
                    continue;

                strFeildName = aField.FieldName;
                object[] RowValue = new object[2];
                // For example, editable fields 地类编码 and 备注 give the rows {true, 地类编码} and {false,
                // 备注}.
                if (lstDefSelFlds.Contains(strFeildName))
                    RowValue[0] = true;
                else
                    RowValue[0] = false;
                RowValue[1] = strFeildName;

                DataRow dr = m_DataTable.NewRow();
                dr.ItemArray = RowValue;
                m_DataTable.Rows.Add(dr);
            }
        }
        /// <summary>
        /// 根据条件过滤需要相等查询的图层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFilter_Click(object sender, EventArgs e)
        {
            // The current expression seeds the dialog. Cancelling leaves the text unchanged.
            string strFilter = txtFilter.Text;
            QueryExpressForm aForm = new QueryExpressForm(_mapLyrDTB, strFilter);
            if (aForm.ShowDialog() == DialogResult.OK)
            {
                txtFilter.Text = aForm.SqlExpress;
            }
        }
        

        /// <summary>
        /// 开始合并
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUnion_Click(object sender, EventArgs e)
        {
            // Returns silently when no class is loaded.
            if (_sfClsDLTB == null)
                return;

            if (string.IsNullOrEmpty(txtLyrName.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择需要合并的数据", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The merge never runs on the source class. A save path is required, and the copy
            // becomes the working class.
            if (string.IsNullOrEmpty(txtSaveSaPath.Text))
            {
                XtraMessageBox.Show("请选择合并结果保存路径!");
                return;
            }

            string strDesFilter = txtUnionDes.Text;
            List<string> arrDLPriority = null;
            // Tag holds the ordered list set by btnDLPriority_Click, and the memo text only
            // displays it. It stays null when no priority is set.
            if (memDL.Tag != null)
                arrDLPriority = memDL.Tag as List<string>;

            List<string> lstSameCFlds = new List<string>();
            object ck;
            // Collects the names of ticked rows. For example, with 地类编码 and 权属性质 ticked,
            // lstSameCFlds is [地类编码, 权属性质].
            foreach (DataRow row in m_DataTable.Rows)
            {
                ck = row[0];
                if ((bool)ck)
                    lstSameCFlds.Add(row[1].ToString());
            }
            if (lstSameCFlds.Count() == 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择合并图元的相等字段");
                return;
            }

            // 保存为数据
            if (!string.IsNullOrEmpty(txtSaveSaPath.Text))
            {
                string savePath = txtSaveSaPath.Text;

                // If the copy or the reopen fails, the method returns without merging and
                // _sfClsDLTB still refers to the source.
                if (BaseClsOper.bridadorClsSaveAs(_sfClsDLTB, savePath, true))
                {
                    SFeatureCls sfClscurr = new SFeatureCls();
                    if (sfClscurr.Open(savePath))
                    {
                        // The source is disposed only if this form opened it. A class from the
                        // caller's layer is left open for the caller.
                        if (_bChoose && _sfClsDLTB.HasOpen())
                        {
                            _sfClsDLTB.Close();
                            _sfClsDLTB.Dispose();
                        }

                        // From here on, the selection and the merge both use the copy.
                        _sfClsDLTB = sfClscurr;
                        _bSaveas = true;
                    }
                    else
                        return;

                }
                else
                {
                    return;
                }

            }

            // 根据查询条件检索图元集合
            QueryDef qd = new QueryDef();
            qd.CursorType = SetCursorType.dynamicCursor;
            qd.Filter = txtFilter.Text;
            // Records come back ordered by the mpArea field, so the ID list keeps that order.
            qd.OrderField = "mpArea";

            RecordSet rs = _sfClsDLTB.Select(qd);
            if (rs == null || rs.Count <= 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("没有符合当前合并条件的图元记录", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            List<long> arrElemIds = new List<long>();
            rs.MoveFirst();
            // The loop ends when Att becomes null after the last record.
            while (rs.Att != null)
            {
                arrElemIds.Add(rs.CurrentID);

                rs.MoveNext();
            }

            // 询问是否确认操作
            DialogResult ff = DevExpress.XtraEditors.XtraMessageBox.Show("合并后，数据不可恢复，是否继续合并？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            // By this point the copy has already been written, so answering No leaves an unmerged
            // copy at the save path.
            if (ff != System.Windows.Forms.DialogResult.Yes)
            {
                return;
            }

            // The worker receives one object array. Its five elements must stay in the order that
            // ThreadUnionReg reads by index.
            Thread thread = new Thread(new ParameterizedThreadStart(ThreadUnionReg));
            FormProgress aProgress = new FormProgress("区条件合并", thread, new object[] { _sfClsDLTB, arrElemIds, lstSameCFlds, strDesFilter,arrDLPriority});
            System.Environment.SetEnvironmentVariable("ThreadStatus", "正在合并...");
            // ShowDialog blocks until the progress dialog closes, so the next line reads the
            // result the worker stored in 合并结果.
            aProgress.ShowDialog();
            DevExpress.XtraEditors.XtraMessageBox.Show(System.Environment.GetEnvironmentVariable("合并结果"));
        }
        /// <summary>
        /// 条件合并线程
        /// </summary>
        /// <param name="obj"></param>
        private void ThreadUnionReg(object obj)
        {
            #region  输出日志
            if (m_bWriteLog)
            {
                string curpath = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurDocumetPath();
                // 检查日志路径
                string strpath = curpath + @"\日志文件";
                if (!Directory.Exists(strpath))
                {
                    Directory.CreateDirectory(strpath);
                }
                DateTime now = DateTime.Now;
                // The file name carries a timestamp to the second, so runs in different seconds
                // write to separate files.
                m_strLogPath = strpath + "\\碎图斑条件合并日志" + now.ToString("yyyyMMdd_HHmmss") + ".txt";
            }
            #endregion

            DebugTool.yDebugStrTime("开始区条件合并");
            if (m_bWriteLog)
                DebugLog.AddLogByFullPath("开始区条件合并", m_strLogPath, true);

            // Expected order: feature class, element IDs, equal-field names, target filter,
            // priority list.
            object[] arrParam = obj as object[];
            if (arrParam == null || arrParam.Length < 5)
            {
                DebugTool.yDebugStr("ThreadUnionReg入口参数个数错误");
                if (m_bWriteLog)
                    DebugLog.AddLogByFullPath("ThreadUnionReg入口参数个数错误", m_strLogPath, true);
            }
            SFeatureCls sfCls = arrParam[0] as SFeatureCls;
            List<long> arrElemIds = arrParam[1] as List<long>;
            List<string> lstConFld = arrParam[2] as List<string>;
            // This is a direct cast, so null stays null while any non-string value throws.
            string strDesFilter = (string)arrParam[3];
            // Null when no priority list was set.
            List<string> arrDLPriority = arrParam[4] as List<string>;

            if (sfCls == null || arrElemIds == null || lstConFld == null)
            {
                DebugTool.yDebugStr("ThreadUnionReg入口参数类型错误");
                if (m_bWriteLog)
                    DebugLog.AddLogByFullPath("ThreadUnionReg入口参数类型错误", m_strLogPath, true);
            }
            
            DebugTool.yDebugStrTime(string.Format("原合并图元个数:{0}", arrElemIds.Count));
            if (m_bWriteLog)
                DebugLog.AddLogByFullPath(string.Format("原合并图元个数:{0}", arrElemIds.Count), m_strLogPath, true);

            RegUnionOper aOper = new RegUnionOper();
            // The Boolean result decides both the message btnUnion_Click shows and the flow
            // status.
            bool bRes = aOper.ExcuteUnionSame(sfCls, arrElemIds, lstConFld, false, strDesFilter,arrDLPriority);

            if (bRes)
            {
                // A thread start has no return value, so the outcome is handed over through a
                // process-wide environment variable.
                System.Environment.SetEnvironmentVariable("合并结果", "合并成功");
                FlowOper.SetCurFlowStatus(FlowOper.Success);
            }
            else
            {
                System.Environment.SetEnvironmentVariable("合并结果", "合并失败");
                FlowOper.SetCurFlowStatus(FlowOper.Fail);
            }

            DebugTool.yDebugStrTime("结束区条件合并");
            if (m_bWriteLog)
                DebugLog.AddLogByFullPath("结束区条件合并", m_strLogPath, true);
        }
        /// <summary>
        /// Only stores the chosen path. The copy itself is made in btnUnion_Click.
        /// </summary>
        private void btnSaveAs_Click(object sender, EventArgs e)
        {
            GDBSaveFileDialog saveFileDialog = new GDBSaveFileDialog();
            saveFileDialog.Filter = "简单要素类(sfcls)|sfcls";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                txtSaveSaPath.Text = saveFileDialog.FileName;
            }
        }

        /// <summary>
        /// 合并区域色块条件设定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUnionDesFilter_Click(object sender, EventArgs e)
        {
            string strFormat = txtUnionDes.Text;
            // Same as the merge filter but for the target condition, seeded with the current text.
            QueryExpressForm aForm = new QueryExpressForm(_mapLyrDTB, strFormat);
            if (aForm.ShowDialog() == DialogResult.OK)
            {
                txtUnionDes.Text = aForm.SqlExpress;
            }
        }

        /// <summary>
        /// 目标优先级地类设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDLPriority_Click(object sender, EventArgs e)
        {
            FormDLPriority aForm = new FormDLPriority();
            if (aForm.ShowDialog() == DialogResult.OK)
            {
                // A null or empty result clears both the display text and the Tag.
                List<string> arr = aForm.m_arrDLPriority;
                if (arr == null || arr.Count <= 0)
                {
                    memDL.Text = "";
                    memDL.Tag = null;
                    return;
                }

                string strDL = "";
                foreach (string dl in arr)
                {
                    // For example, [0101, 0201] becomes "0101>0201>" and is then trimmed to
                    // "0101>0201".
                    strDL = strDL + dl + ">";
                }
                if (strDL.Length > 0)
                    strDL = strDL.TrimEnd('>');

                memDL.Text = strDL;
                // The Tag carries the list itself to btnUnion_Click.
                memDL.Tag = arr;
            }
        }

        /// <summary>
        /// 清除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_Click(object sender, EventArgs e)
        {
            DataRowCollection rows = m_DataTable.Rows;
            foreach (DataRow dr in rows)
            {
                // Unticks every row. This takes effect at the next union click.
                dr[0] = false;
            }
        }

        /// <summary>
        /// 全部反选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUnChoose_Click(object sender, EventArgs e)
        {
            DataRowCollection rows = m_DataTable.Rows;
            foreach (DataRow dr in rows)
            {
                // Flips each row's flag. The cast works because the column is Boolean with a
                // default of false.
                dr[0] = !(bool)dr[0];
            }
        }

        private void FormRegUnion_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closes the class if this form opened it or replaced it with the copy. A
            // caller-supplied class that was never replaced is left open.
            if (_bChoose || _bSaveas)
            {
                if (_sfClsDLTB.HasOpen())
                    _sfClsDLTB.Close();
            }
        }
    }

}
