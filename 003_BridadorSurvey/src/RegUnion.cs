/*
 * Builds a dialog that dissolves (merges) features of a simple feature class: features that share
 * the values of the chosen "equal condition" fields are merged, and the result is written to a new
 * class. Candidate classes come from map layers passed to the constructor or from a database file
 * dialog. They are cached in two hashtables and listed in the combo box. Selecting a class fills
 * the grid with its editable fields. Union collects the grid settings, the filter and the output
 * path, then runs ThreadUnionReg under FormProgress. The worker reports back through process
 * environment variables, which sBt_Union_Click reads once the progress dialog closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.Desktop.UI.Controls;

using Bridador.BaseOper;
using Bridador.BaseGisOper;
using MapGIS.UI.Controls;
using MapGIS.Analysis.SpatialAnalysis;
using System.IO;
using System.Threading;

// 区条件合并

namespace Bridador.Survey
{
    /// <summary>
    /// The grid columns are generated from m_DataTable, so the column indexes 0 to 6 used by the
    /// drawing, double-click and union code follow the column order set in InitGridHead.
    /// </summary>
    public class RegUnion : DevExpress.XtraEditors.XtraForm
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraEditors.SimpleButton btonSelectLayer;
        private DevExpress.XtraEditors.ComboBoxEdit cobselectLayer;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        /// <summary>
        /// Holds the attribute filter expression. It is read-only, so it changes only through the
        /// condition dialog opened by simpleButton1.
        /// </summary>
        private DevExpress.XtraEditors.TextEdit textEdit1;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraEditors.SimpleButton sBt_Union;
        private DevExpress.XtraEditors.SimpleButton sBt_SaveAs;
        /// <summary>
        /// Read-only and filled only by sBt_SaveAs_Click; sBt_Union_Click refuses to run while it
        /// is empty.
        /// </summary>
        private DevExpress.XtraEditors.TextEdit textEdit_SaveSaPath;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        /// <summary>
        /// Copied into m_bWriteLog when the merge starts, before the worker thread is created.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit checkEditWriteLog;
        /// <summary>
        /// Checked by default; when set, the result path is added to the current map as a new layer
        /// after the merge.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit checkEditAdd2Map;

        /// <summary>
        /// Seven columns in fixed order: a Boolean equal-condition flag, the field name, then the
        /// five operation columns. The operation columns hold "1" for the chosen operation and "0"
        /// or "" otherwise.
        /// </summary>
        public System.Data.DataTable m_DataTable = new System.Data.DataTable();//Grid数据源

        /// <summary>
        /// Maps the name shown in the combo box to its SFeatureCls. The combo text is the only
        /// lookup key the handlers use.
        /// </summary>
        private System.Collections.Hashtable m_hashtSFCls = new System.Collections.Hashtable();//缓存图层名称对应的数据集
        /// <summary>
        /// Maps each SFeatureCls object back to the MapLayer it came from. The key is the class
        /// instance itself, so lookups work only with the same object stored in m_hashtSFCls.
        /// </summary>
        private System.Collections.Hashtable m_hashtLayer = new System.Collections.Hashtable();//缓存图层对应的简单要素类

        /// <summary>
        /// Read by the worker thread; it is set from the check box in sBt_Union_Click just before
        /// the thread is created.
        /// </summary>
        private bool m_bWriteLog = false;//是否输出日志信息
        /// <summary>
        /// Set by ThreadUnionReg only when logging is on, and then used for every log line of that
        /// run.
        /// </summary>
        private String m_strLogPath = null;//日志文件全名

        /// <summary>
        /// Fills the combo from the given layers. The file-selection button is disabled here, so
        /// the choice is limited to these layers.
        /// </summary>
        public RegUnion(List<MapLayer> listUrl)
        {
            InitializeComponent();

            //初始化列表头
            InitGridHead();

            btonSelectLayer.Enabled = false;
            btonSelectLayer.Text = "选择图层:";

            foreach (MapLayer pMapLayer in listUrl)
            {
                // Invalid layers and layers whose data is not an SFeatureCls are skipped silently.
                if (!pMapLayer.IsValid)
                    continue;

                IBasCls pBasCls = pMapLayer.GetData();
                if (!(pBasCls is SFeatureCls))
                    continue;

                SFeatureCls pSFeatureCls = pBasCls as SFeatureCls;
                // Keys by layer name; when two layers share a name, only the first one is offered.
                if (!m_hashtSFCls.ContainsKey(pMapLayer.Name))
                {
                    m_hashtSFCls.Add(pMapLayer.Name, pSFeatureCls);
                    m_hashtLayer.Add(pSFeatureCls, pMapLayer);

                    cobselectLayer.Properties.Items.Add(pMapLayer.Name);
                }
            }

            // Selecting the first item raises SelectedValueChanged, which fills the grid with that
            // class's fields.
            if (cobselectLayer.Properties.Items.Count != 0)
            {
                cobselectLayer.SelectedItem = cobselectLayer.Properties.Items[0];
            }
        }

        /// <summary>
        /// Leaves the combo empty and the select button enabled, so classes must be chosen through
        /// btonSelectLayer_Click.
        /// </summary>
        public RegUnion()
        {
            InitializeComponent();

            //初始化列表头
            InitGridHead();
        }

        /// <summary>
        /// Must run once per instance. A second call would add columns with names m_DataTable
        /// already has, and DataTable throws on duplicate column names.
        /// </summary>
        public void InitGridHead()
        {
            //清空列表
            gridView1.Columns.Clear();

            // Only this column is Boolean, with a default of false; the other six are string
            // columns.
            DataColumn dc = new DataColumn("设置为相等条件");
            dc.DataType = System.Type.GetType("System.Boolean");
            dc.DefaultValue = false;

            m_DataTable.Columns.Add(dc);

            m_DataTable.Columns.Add("字段名称");
            m_DataTable.Columns.Add("相加");
            m_DataTable.Columns.Add("相减");
            m_DataTable.Columns.Add("相乘");
            m_DataTable.Columns.Add("相除");
            m_DataTable.Columns.Add("不处理");

            // Binding the table makes the view create one GridColumn per DataColumn, which the
            // loop below then configures.
            gridControl1.DataSource = m_DataTable;

            gridView1.OptionsCustomization.AllowSort = false;//不允许对列头排序
            gridView1.OptionsMenu.EnableColumnMenu = false;//禁止列菜单

            foreach (GridColumn col in gridView1.Columns)
            {
                // Only the equal-condition column is editable in place; the operation columns are
                // changed only by gridControl1_DoubleClick.
                if (string.Compare(col.FieldName, "设置为相等条件", true) == 0)
                {
                    col.OptionsColumn.AllowEdit = true;
                    col.BestFit();
                }
                else
                {
                    col.OptionsColumn.AllowEdit = false;
                }

                col.OptionsColumn.AllowMove = false;//不能移动列顺序

                col.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;//列头文字局中对齐
                col.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            }
        }

        /// <summary>
        /// 添加行
        /// </summary>
        /// <param name="itemArray"></param>
        /// <returns></returns>
        public short AddRow(object[] itemArray)
        {
            // itemArray must follow the seven-column order of InitGridHead. The method always
            // returns 1.
            DataRow dr = m_DataTable.NewRow();
            dr.ItemArray = itemArray;

            m_DataTable.Rows.Add(dr);

            return (short)(1);
        }

        /// <summary>
        /// Returns 0 when the table is already empty and 1 after clearing it.
        /// </summary>
        public int RemoveAll()
        {
            int nRowCount = m_DataTable.Rows.Count;

            if (nRowCount <= 0)
                return 0;

            // Removing from the last index down keeps the remaining indexes valid while rows are
            // removed.
            for (int i = m_DataTable.Rows.Count - 1; i >= 0; --i)
            {
                m_DataTable.Rows.RemoveAt(i);
            }
            return 1;
        }

        /// <summary>
        /// Custom painting for the five operation columns (indexes 2 to 6); the name and flag
        /// columns use default drawing.
        /// </summary>
        private void gridView1_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            if (e.Column == gridView1.Columns[2] || e.Column == gridView1.Columns[3] ||
                e.Column == gridView1.Columns[4] || e.Column == gridView1.Columns[5] ||
                e.Column == gridView1.Columns[6])
            {
                Rectangle rect = e.Bounds;

                // A cell holding "1" shows the check image, offset 5 pixels right and 1 down
                // inside its bounds, instead of text.
                if (e.DisplayText == "1")
                {
                    e.Graphics.DrawImage(Bridador.Survey.Properties.Resources.right, new Point(rect.X + 5, rect.Y + 1));
                    e.Handled = true;
                }
                else
                {
                    // Any other value is drawn with null text, so "0" and "" both appear as an
                    // empty cell.
                    using (SolidBrush textBrush = new SolidBrush(Color.Black))
                    {
                        e.Appearance.DrawString(e.Cache, null, rect, textBrush);
                    }

                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// 选择要合并的图层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btonSelectLayer_Click(object sender, EventArgs e)
        {
            // Lets the user pick one or more classes from a database dialog. The caches and combo
            // are cleared before the dialog opens, so cancelling leaves the list empty.
            MapGIS.UI.Controls.GDBOpenFileDialog openFileDialog = new MapGIS.UI.Controls.GDBOpenFileDialog();
            openFileDialog.Title = @"选择数据";
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "简单要素类(sfclsr)|sfclsr";
            openFileDialog.FilterIndex = 0;

            m_hashtSFCls.Clear();
            m_hashtLayer.Clear();
            cobselectLayer.Properties.Items.Clear();

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (String strFileName in openFileDialog.FileNames)
                {
                    // A name goes on only when File.Exists returns false; names that exist as
                    // plain files on disk are skipped.
                    if (!File.Exists(strFileName))
                    {
                        MapLayer pMapLayer = new VectorLayer(VectorLayerType.SFclsLayer);
                        pMapLayer.URL = strFileName;
                        // The class is opened only after the temporary layer reports a valid URL.
                        // That layer is what simpleButton1_Click later passes to the condition
                        // dialog.
                        if (pMapLayer.IsValid)
                        {
                            SFeatureCls pSFeatureCls = new SFeatureCls();
                            pSFeatureCls.Open(strFileName);

                            // The class name is the key here, while the constructor keys by layer
                            // name. Of chosen classes with the same name, only the first is kept.
                            if (m_hashtSFCls.ContainsKey(pSFeatureCls.ClsName))
                            {
                                pSFeatureCls.Close();
                                continue;
                            }
                            m_hashtSFCls.Add(pSFeatureCls.ClsName, pSFeatureCls);
                            m_hashtLayer.Add(pSFeatureCls, pMapLayer);

                            cobselectLayer.Properties.Items.Add(pSFeatureCls.ClsName);
                        }
                    }
                }
                if (cobselectLayer.Properties.Items.Count != 0)
                {
                    cobselectLayer.SelectedItem = cobselectLayer.Properties.Items[0];
                }
            }
        }

        private void cobselectLayer_SelectedValueChanged(object sender, EventArgs e)
        {
            // This handler runs whenever the combo's items are cleared and refilled. SelectedItem
            // can be null at that point, and the handler then does nothing.
            if (cobselectLayer.SelectedItem == null)
                return;
            String strText = cobselectLayer.SelectedItem.ToString();
            // A name missing from the cache gives null, and the grid is then left as it was.
            SFeatureCls pSFeatureCls = m_hashtSFCls[strText] as SFeatureCls;
            if (pSFeatureCls != null)
            {
                //清空当前表格记录
                this.RemoveAll();
                for (int i = 0; i < pSFeatureCls.Fields.Count; ++i)
                {
                    // Only fields whose Editable value is 1 are listed, so other fields can be
                    // neither conditions nor operation targets.
                    if (pSFeatureCls.Fields.GetItem(i).Editable != 1)
                        continue;


                    String strFieldName = pSFeatureCls.Fields.GetItem(i).FieldName;
                    // New rows start unticked, with the five operations set to "" except "不处理" (no
                    // processing), which is "1", so each row begins with exactly one operation
                    // chosen.
                    object[] item = { false, strFieldName, "", "", "", "", "1" };
                    short iResult = this.AddRow(item);
                }
            }
        }

        /// <summary>
        /// Handles double-clicks on the grid, working out the cell under the mouse from a hit test.
        /// </summary>
        private void gridControl1_DoubleClick(object sender, EventArgs e)
        {
            Control c = sender as Control;
            gridView1.CalcHitInfo(c.PointToClient(Control.MousePosition));
            // Group rows, negative row handles and clicks outside a column are ignored.
            GridHitInfo hitInfo = gridView1.CalcHitInfo(c.PointToClient(Control.MousePosition));
            if (hitInfo == null)
                return;

            bool bGroupRow = gridView1.IsGroupRow(hitInfo.RowHandle);
            if (bGroupRow)
            {
                return;
            }
            else
            {
                if (hitInfo.RowHandle >= 0)
                {
                    if (hitInfo.Column == null)
                        return;

                    // 双击第一列
                    if (hitInfo.Column.ColumnHandle == 0)
                    {
                        string strName = this.gridView1.GetDataRow(hitInfo.RowHandle)[hitInfo.Column.ColumnHandle].ToString();
                        if (strName == "0")
                        {
                            this.gridView1.GetDataRow(hitInfo.RowHandle)[hitInfo.Column.ColumnHandle] = "1";
                        }
                        else if (strName == "1")
                        {
                            this.gridView1.GetDataRow(hitInfo.RowHandle)[hitInfo.Column.ColumnHandle] = "0";
                        }
                    }
                    else if (hitInfo.Column.ColumnHandle >=2 && hitInfo.Column.ColumnHandle <=6)
                    {
                        // Makes the five operation columns act like radio buttons. Example: a row
                        // {"", "", "", "", "1"} double-clicked under "相加" (add) becomes {"1", "0",
                        // "0", "0", "0"}. Double-clicking the cell already set to "1" changes
                        // nothing, so a row never ends up with no operation.
                        string strName = this.gridView1.GetDataRow(hitInfo.RowHandle)[hitInfo.Column.ColumnHandle].ToString();
                        if (strName != "1")
                        {
                            this.gridView1.GetDataRow(hitInfo.RowHandle)[2] = "0";
                            this.gridView1.GetDataRow(hitInfo.RowHandle)[3] = "0";
                            this.gridView1.GetDataRow(hitInfo.RowHandle)[4] = "0";
                            this.gridView1.GetDataRow(hitInfo.RowHandle)[5] = "0";
                            this.gridView1.GetDataRow(hitInfo.RowHandle)[6] = "0";

                            this.gridView1.GetDataRow(hitInfo.RowHandle)[hitInfo.Column.ColumnHandle] = "1";
                        }
                    }
                }
            }
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            String strSqlExpress = this.textEdit1.Text;

            // Needs a class selected in the combo. The current expression and the class's layer
            // are handed to AttQueryForm, and the text is replaced only when that dialog returns
            // OK.
            if (m_hashtSFCls.ContainsKey(this.cobselectLayer.Text))
            {
                SFeatureCls pSFeatureCls = m_hashtSFCls[this.cobselectLayer.Text] as SFeatureCls;
                if (m_hashtLayer.ContainsKey(pSFeatureCls))
                {
                    MapLayer pMapLayer = m_hashtLayer[pSFeatureCls] as MapLayer;
                    AttQueryForm attQueryForm = new AttQueryForm(strSqlExpress, pMapLayer);
                    if (attQueryForm.ShowDialog() == DialogResult.OK)
                    {
                        this.textEdit1.Text = attQueryForm.SQLexpress;
                    }
                }
            }
        }
        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButton2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs the merge. A class and an output path are required. Rows are turned into dissolve
        /// fields and operation codes, and the work runs on a thread shown by FormProgress.
        /// </summary>
        private void sBt_Union_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.cobselectLayer.Text))
            {
                XtraMessageBox.Show("请选择需要合并的数据", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if (string.IsNullOrEmpty(this.textEdit_SaveSaPath.Text))
            {
                XtraMessageBox.Show("请选择合并结果保存路径!");
                return;
            }

            List<String> _listCheckBox = new List<string>();
            Hashtable _htable = new Hashtable();

            // Fields whose flag is ticked become the dissolve (equal-condition) fields, kept in
            // row order.
            foreach (DataRow item in m_DataTable.Rows)
            {
                if ((bool)item["设置为相等条件"])
                {
                    _listCheckBox.Add(item["字段名称"].ToString());
                }

                #region 字段合并处理方式
                // Operation codes: add 1, subtract 2, multiply 3, divide 4, no processing 0. The
                // first "1" in that order wins, and a row with no "1" gets no entry.
                if (item["相加"].ToString() == "1")
                {
                    _htable.Add(item["字段名称"].ToString(), (short)1);
                }
                else if (item["相减"].ToString() == "1")
                {
                    _htable.Add(item["字段名称"].ToString(), (short)2);
                }
                else if (item["相乘"].ToString() == "1")
                {
                    _htable.Add(item["字段名称"].ToString(), (short)3);
                }
                else if (item["相除"].ToString() == "1")
                {
                    _htable.Add(item["字段名称"].ToString(), (short)4);
                }
                else if (item["不处理"].ToString() == "1")
                {
                    _htable.Add(item["字段名称"].ToString(), (short)0);
                }
                #endregion
            }

            String[] strByCheckFlds = new String[_listCheckBox.Count];
            for (int i = 0; i < _listCheckBox.Count; ++i)
            {
                strByCheckFlds[i] = _listCheckBox[i];
            }

            if (m_hashtSFCls.ContainsKey(this.cobselectLayer.Text))
            {
                SFeatureCls pSFeatureCls = m_hashtSFCls[this.cobselectLayer.Text] as SFeatureCls;

                this.m_bWriteLog = this.checkEditWriteLog.Checked;

                String strExpress = this.textEdit1.Text;
                Thread thread = new Thread(ThreadUnionReg);
                // The argument array order (class, expression, condition fields, operation table,
                // output path) must match the indexes ThreadUnionReg reads.
                FormProgress progress = new FormProgress("区条件合并", thread, new object[] { pSFeatureCls, strExpress, strByCheckFlds, _htable, this.textEdit_SaveSaPath.Text });
                // The status text and the result text travel through process environment
                // variables, not return values. "合并结果" is cleared before the run and read after
                // ShowDialog returns; if the worker exits without setting it, no message is shown.
                System.Environment.SetEnvironmentVariable("ThreadStatus", "正在合并...");
                System.Environment.SetEnvironmentVariable("合并结果", null);
                progress.ShowDialog();
                String strUnionResult = System.Environment.GetEnvironmentVariable("合并结果");
                if (!string.IsNullOrEmpty(strUnionResult))
                    XtraMessageBox.Show(strUnionResult);

                if (this.checkEditAdd2Map.Checked == true)
                {
                    MapGIS.GeoMap.Map pMap = BaseGlobalOper.bridadorGetCurMap();
                    String strResultPath = this.textEdit_SaveSaPath.Text;
                    MapLayer pNewMapLayer = new VectorLayer(VectorLayerType.SFclsLayer);
                    pNewMapLayer.URL = strResultPath;
                    // The layer name is the text after the last '/'; for "a/b/result" that is
                    // "result". With no '/', LastIndexOf gives -1 and the whole path is used.
                    pNewMapLayer.Name = strResultPath.Substring(this.textEdit_SaveSaPath.Text.LastIndexOf('/') + 1);
                    pNewMapLayer.ConnectData();

                    if (pMap != null)
                    {
                        pMap.Append(pNewMapLayer);
                    }
                }
            }
        }

        /// <summary>
        /// Worker run under FormProgress. It logs progress, collects the IDs of records matching
        /// the filter, creates the output class and dissolves those records into it. It reports
        /// through the "合并结果" variable and FlowOper.
        /// </summary>
        private void ThreadUnionReg(object obj)
        {
            if (this.m_bWriteLog)  //获取日志文件全名
            {
                String _strPath = BaseGlobalOper.bridadorGetCurDocumetPath();
                String _strLogPath = _strPath + @"\日志文件";
                if (!Directory.Exists(_strLogPath))
                {
                    Directory.CreateDirectory(_strLogPath);
                }

                DateTime _dtNow = DateTime.Now;
                // One log file per run, named with the start time to the second, inside a "日志文件"
                // folder under the current document path. The folder is created if it is missing.
                m_strLogPath = _strLogPath + @"\区条件合并日志" + _dtNow.ToString("yyyyMMdd_HHmmss") + ".txt";
            }

            DebugTool.yDebugStrTime("开始区条件合并");
            if (this.m_bWriteLog)
                DebugLog.AddLogByFullPath(@"开始区条件合并", m_strLogPath);

            // Unpacks the array built in sBt_Union_Click, by position.
            object[] arrayobj = obj as object[];
            SFeatureCls pSFeatureCls = arrayobj[0] as SFeatureCls;
            String strExpress = arrayobj[1] as String;
            String[] arrayByCheck = arrayobj[2] as String[];
            Hashtable ht = arrayobj[3] as Hashtable;
            string pResultUrl = arrayobj[4] as string;

            // The progress bar of the analysis is hidden, and the tolerance is fixed at 0.0001.
            SpatialAnalysis pSpatialAnalysis = new SpatialAnalysis();
            pSpatialAnalysis.ShowBar = false;
            pSpatialAnalysis.Tolerance = 0.0001;

            // FldNames holds the fields whose equal values decide which features are merged
            // together.
            SPDissolveOption op = new SPDissolveOption();
            op.FldNames = arrayByCheck; //合并字段名
            op.MultiFeatureOpr = false;

            DebugTool.yDebugStrTime(String.Format("原简单要素类:{0}", pSFeatureCls.URL));
            DebugTool.yDebugStrTime(String.Format("合并结果另存简单要素类:{0}", pResultUrl));
            if (this.m_bWriteLog)
            {
                DebugLog.AddLogByFullPath(String.Format("原简单要素类:{0}", pSFeatureCls.URL), m_strLogPath);
                DebugLog.AddLogByFullPath(String.Format("合并结果另存简单要素类:{0}", pResultUrl), m_strLogPath);
            }

            // Opens its own instance of the source class from the cached class's URL. The query
            // and the dissolve both use this instance.
            SFeatureCls srcSFeatureCls = new SFeatureCls();
            srcSFeatureCls.Open(pSFeatureCls.URL);

            DebugTool.yDebugStrTime("开始属性查询");
            if (this.m_bWriteLog)
                DebugLog.AddLogByFullPath(@"开始属性查询", m_strLogPath);

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CURSOR_STATIC | SetCursorType.CURSOR_READONLY | SetCursorType.CURSOR_AUTOCLOSE;

            // An empty filter text is passed as a null Filter rather than an empty string.
            if (string.IsNullOrEmpty(this.textEdit1.Text))
            {
                queryDef.Filter = null;
            }
            else
            {
                queryDef.Filter = this.textEdit1.Text;
            }
            RecordSet pRecordSet = srcSFeatureCls.Select(queryDef);

            // With no matching records the worker shows a message and returns before any output is
            // created, leaving "合并结果" unset, so sBt_Union_Click shows no result text.
            if (pRecordSet == null || pRecordSet.Count <= 0)
            {
                XtraMessageBox.Show("没有符合当前合并条件的图元记录", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            List<long> _listOIDs = new List<long>();
            pRecordSet.MoveFirst();
            //符合条件的图元
            while (pRecordSet.Att != null)
            {
                // Reads record IDs until Att becomes null, which ends the walk over the record
                // set.
                _listOIDs.Add(pRecordSet.CurrentID);

                pRecordSet.MoveNext();
            }

            DebugTool.yDebugStrTime("结束属性查询");
            if (this.m_bWriteLog)
                DebugLog.AddLogByFullPath(@"结束属性查询", m_strLogPath);

            SFeatureCls dstSFeatureCls = null;

            // Creates dstSFeatureCls at the output path through BaseClsOper, passing the source
            // class; the dissolve writes into it.
            BaseClsOper.bridadorNewCls(pResultUrl, srcSFeatureCls, ref dstSFeatureCls, true);

            // The dissolve takes its input IDs as an ObjectIDs collection, so each long is wrapped
            // in an ObjectID.
            MapGIS.GeoObjects.Geometry.ObjectIDs _objsIdorg = new MapGIS.GeoObjects.Geometry.ObjectIDs();
            foreach (long item in _listOIDs)
            {
                MapGIS.GeoObjects.Geometry.ObjectID _id = new MapGIS.GeoObjects.Geometry.ObjectID();
                _id.Int64Val = item;
                _objsIdorg.Append(_id);
            }
            DebugTool.yDebugStrTime(String.Format("原合并图元个数:{0}", _listOIDs.Count));
            if (this.m_bWriteLog)
                DebugLog.AddLogByFullPath(String.Format("原合并图元个数:{0}", _listOIDs.Count), m_strLogPath);


            // The Boolean result decides both the message text read by sBt_Union_Click and the
            // flow status.
            if (pSpatialAnalysis.SP_Dissolve(srcSFeatureCls, dstSFeatureCls, op, _objsIdorg))
            {
                System.Environment.SetEnvironmentVariable("合并结果", "合并成功");
                FlowOper.SetCurFlowStatus(FlowOper.Success);
            }
            else
            {
                System.Environment.SetEnvironmentVariable("合并结果", "合并失败");
                FlowOper.SetCurFlowStatus(FlowOper.Fail);
            }

            // The result count is read before dstSFeatureCls is closed below.
            DebugTool.yDebugStrTime(String.Format("合并结果图元个数:{0}", dstSFeatureCls.Count));
            if (this.m_bWriteLog)
                DebugLog.AddLogByFullPath(String.Format("合并结果图元个数:{0}", dstSFeatureCls.Count), m_strLogPath);


            // Native objects are disposed and both classes closed only on this path; the early
            // return above skips these steps.
            if (_objsIdorg != null)
                _objsIdorg.Dispose();
            if (op != null)
                op.Dispose();
            if (pSpatialAnalysis != null)
                pSpatialAnalysis.Dispose();
            if (srcSFeatureCls != null)
                srcSFeatureCls.Close();
            if (dstSFeatureCls != null)
                dstSFeatureCls.Close();

            DebugTool.yDebugStrTime("结束区条件合并");
            if (this.m_bWriteLog)
                DebugLog.AddLogByFullPath(@"结束区条件合并", m_strLogPath);
        }

        private void sBt_SaveAs_Click(object sender, EventArgs e)
        {
            // The chosen name is stored only on OK; cancelling keeps any earlier path.
            MapGIS.UI.Controls.GDBSaveFileDialog saveFileDialog = new MapGIS.UI.Controls.GDBSaveFileDialog();
            saveFileDialog.Filter = "简单要素类(sfcls)|sfcls";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.textEdit_SaveSaPath.Text = saveFileDialog.FileName;
            }
        }

        /// <summary>
        /// Saves a class as strUrl. If a class already opens at that URL, "_1" is appended once,
        /// and the caller sees the new name through the ref parameter.
        /// </summary>
        private void ExportUnionReg(SFeatureCls sfcs, ref string strUrl)
        {
            if (sfcs == null || string.IsNullOrEmpty(strUrl))
                return;

            SFeatureCls _pSFCls = new SFeatureCls();
            // Only one suffix is tried: if "x" exists the target becomes "x_1", whether or not
            // "x_1" exists too.
            if (_pSFCls.Open(strUrl))
            {
                strUrl = strUrl + "_1";
            }

            BaseClsOper.bridadorClsSaveAs(sfcs, strUrl, false);
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only for a managed dispose; the base form then releases its
            // own controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.btonSelectLayer = new DevExpress.XtraEditors.SimpleButton();
            this.cobselectLayer = new DevExpress.XtraEditors.ComboBoxEdit();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.textEdit1 = new DevExpress.XtraEditors.TextEdit();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.sBt_Union = new DevExpress.XtraEditors.SimpleButton();
            this.sBt_SaveAs = new DevExpress.XtraEditors.SimpleButton();
            this.textEdit_SaveSaPath = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditWriteLog = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditAdd2Map = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.cobselectLayer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_SaveSaPath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditWriteLog.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAdd2Map.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btonSelectLayer
            // 
            this.btonSelectLayer.Location = new System.Drawing.Point(12, 17);
            this.btonSelectLayer.Name = "btonSelectLayer";
            this.btonSelectLayer.Size = new System.Drawing.Size(99, 23);
            this.btonSelectLayer.TabIndex = 9;
            this.btonSelectLayer.Text = "选择图层...";
            this.btonSelectLayer.Click += new System.EventHandler(this.btonSelectLayer_Click);
            // 
            // cobselectLayer
            // 
            this.cobselectLayer.Location = new System.Drawing.Point(119, 19);
            this.cobselectLayer.Name = "cobselectLayer";
            this.cobselectLayer.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cobselectLayer.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cobselectLayer.Size = new System.Drawing.Size(498, 21);
            this.cobselectLayer.TabIndex = 6;
            this.cobselectLayer.SelectedValueChanged += new System.EventHandler(this.cobselectLayer_SelectedValueChanged);
            // 
            // simpleButton1
            // 
            this.simpleButton1.Location = new System.Drawing.Point(12, 57);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(99, 23);
            this.simpleButton1.TabIndex = 10;
            this.simpleButton1.Text = "选择合并条件...";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // textEdit1
            // 
            this.textEdit1.Location = new System.Drawing.Point(119, 59);
            this.textEdit1.Name = "textEdit1";
            this.textEdit1.Properties.ReadOnly = true;
            this.textEdit1.Size = new System.Drawing.Size(498, 21);
            this.textEdit1.TabIndex = 12;
            // 
            // gridControl1
            // 
            this.gridControl1.Location = new System.Drawing.Point(12, 151);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(605, 230);
            this.gridControl1.TabIndex = 13;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            this.gridControl1.DoubleClick += new System.EventHandler(this.gridControl1_DoubleClick);
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            this.gridView1.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView1_CustomDrawCell);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 131);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(196, 14);
            this.labelControl1.TabIndex = 14;
            this.labelControl1.Text = "相等条件设置和合并后属性处理方式:";
            // 
            // simpleButton2
            // 
            this.simpleButton2.Location = new System.Drawing.Point(538, 388);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(79, 28);
            this.simpleButton2.TabIndex = 16;
            this.simpleButton2.Text = "退出";
            this.simpleButton2.Click += new System.EventHandler(this.simpleButton2_Click);
            // 
            // sBt_Union
            // 
            this.sBt_Union.Location = new System.Drawing.Point(453, 388);
            this.sBt_Union.Name = "sBt_Union";
            this.sBt_Union.Size = new System.Drawing.Size(79, 28);
            this.sBt_Union.TabIndex = 15;
            this.sBt_Union.Text = "合并";
            this.sBt_Union.Click += new System.EventHandler(this.sBt_Union_Click);
            // 
            // sBt_SaveAs
            // 
            this.sBt_SaveAs.Location = new System.Drawing.Point(12, 95);
            this.sBt_SaveAs.Name = "sBt_SaveAs";
            this.sBt_SaveAs.Size = new System.Drawing.Size(99, 23);
            this.sBt_SaveAs.TabIndex = 17;
            this.sBt_SaveAs.Text = "合并结果保存路径";
            this.sBt_SaveAs.Click += new System.EventHandler(this.sBt_SaveAs_Click);
            // 
            // textEdit_SaveSaPath
            // 
            this.textEdit_SaveSaPath.Location = new System.Drawing.Point(119, 97);
            this.textEdit_SaveSaPath.Name = "textEdit_SaveSaPath";
            this.textEdit_SaveSaPath.Properties.ReadOnly = true;
            this.textEdit_SaveSaPath.Size = new System.Drawing.Size(498, 21);
            this.textEdit_SaveSaPath.TabIndex = 18;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(398, 131);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(216, 14);
            this.labelControl2.TabIndex = 19;
            this.labelControl2.Text = "注：双击选择属性处理方式，默认不处理";
            // 
            // checkEditWriteLog
            // 
            this.checkEditWriteLog.Location = new System.Drawing.Point(361, 392);
            this.checkEditWriteLog.Name = "checkEditWriteLog";
            this.checkEditWriteLog.Properties.Caption = "输出日志";
            this.checkEditWriteLog.Size = new System.Drawing.Size(75, 19);
            this.checkEditWriteLog.TabIndex = 20;
            // 
            // checkEditAdd2Map
            // 
            this.checkEditAdd2Map.EditValue = true;
            this.checkEditAdd2Map.Location = new System.Drawing.Point(12, 392);
            this.checkEditAdd2Map.Name = "checkEditAdd2Map";
            this.checkEditAdd2Map.Properties.Caption = "添加合并结果到当前地图";
            this.checkEditAdd2Map.Size = new System.Drawing.Size(188, 19);
            this.checkEditAdd2Map.TabIndex = 21;
            // 
            // RegUnion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(629, 423);
            this.Controls.Add(this.checkEditAdd2Map);
            this.Controls.Add(this.checkEditWriteLog);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.textEdit_SaveSaPath);
            this.Controls.Add(this.sBt_SaveAs);
            this.Controls.Add(this.simpleButton2);
            this.Controls.Add(this.sBt_Union);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.textEdit1);
            this.Controls.Add(this.simpleButton1);
            this.Controls.Add(this.btonSelectLayer);
            this.Controls.Add(this.cobselectLayer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegUnion";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "区条件合并(提速)";
            ((System.ComponentModel.ISupportInitialize)(this.cobselectLayer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_SaveSaPath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditWriteLog.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAdd2Map.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
