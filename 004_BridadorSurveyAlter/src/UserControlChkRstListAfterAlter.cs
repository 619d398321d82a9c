/*
 * A DevExpress user control that lists post-alteration check results from a DataTable handed to
 * Init. Init binds the table, sets column widths and visibility, caches field names of the 地类图斑
 * layer, and adds a combo entry for each layer whose URL opens. The combo then filters rows by
 * 变更范围名称. Double-click flashes a row's feature on the current map, and the compare button shows
 * its differing attributes. Export writes the filtered rows to .xlsx on a worker thread, which
 * returns its error text through the environment variable excelout.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace Bridador.SurveyAlter
{
    public class UserControlChkRstListAfterAlter : XtraUserControl
    {
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraEditors.PanelControl panelControl4;
        private DevExpress.XtraEditors.ComboBoxEdit cboCheckTypes;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl lblErrorCount;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.SimpleButton btn_modyAtt;
        private DevExpress.XtraEditors.SimpleButton sBt_Export;

        /// <summary>
        /// Kept from Init so the filter handler can hide the same columns again after it rebinds.
        /// </summary>
        List<string> m_strFldsNoVisible = null;

        /// <summary>
        /// Taken from the global helper at construction; the double-click handler retries the
        /// lookup while it is null.
        /// </summary>
        MapGIS.GISControl.MapControl m_mapCtl = null;

        /// <summary>
        /// ReleaseSfcls closes every class held here, disposes the SFeatureCls ones, then empties
        /// the dictionary.
        /// </summary>
        Dictionary<string, MapGIS.GeoDataBase.IVectorCls> m_dicUrlSfcls = null;
        /// <summary>
        /// Looked up by the name 地类图斑 in Init and used as the second side of the attribute compare.
        /// </summary>
        MapGIS.GeoDataBase.SFeatureCls sfclsDltb = null;
        /// <summary>
        /// Field names of that layer, excluding mparea, mpperimeter and mplength, with no
        /// duplicates; the compare button does nothing while it is empty.
        /// </summary>
        List<string> strFldNamelst = null;
        /// <summary>
        /// The table passed to Init; every binding and filter wraps this same instance, so
        /// ClearAllRes empties what the grid shows.
        /// </summary>
        DataTable m_desDatatbl = null;

        private System.ComponentModel.IContainer components = null;

        public UserControlChkRstListAfterAlter()
        {
            InitializeComponent();

            strFldNamelst = new List<string>();

            m_mapCtl = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl();
            m_dicUrlSfcls = new Dictionary<string, IVectorCls>();

            // Adds 全部 as item 0, which the filter handler treats as no filter; Init appends layer
            // names after it.
            InitComBox();
        }

        /// <summary>
        /// 关闭打开的URL数据集
        /// </summary>
        public void ReleaseSfcls()
        {
            if (m_dicUrlSfcls != null && m_dicUrlSfcls.Count > 0)
            {
                foreach (var vSfcls in m_dicUrlSfcls.Values)
                {
                    // Every class is closed, but only SFeatureCls instances are also disposed.
                    vSfcls.Close();
                    if (vSfcls is SFeatureCls)
                    {
                        (vSfcls as SFeatureCls).Dispose();
                    }
                }
                m_dicUrlSfcls.Clear();
            }
        }

        private void gridView1_CustomDrawGroupRow(object sender, DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventArgs e)
        {
        }

        // 取当前记录闪烁
        private void gridControl1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Flashes the feature of the double-clicked row.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (m_mapCtl == null)
            {
                m_mapCtl = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMapCtrl();
                if (m_mapCtl == null)
                {
                    return;
                }
            }

            GridHitInfo info = this.gridView1.CalcHitInfo(new System.Drawing.Point(e.X, e.Y));
            if (info == null || this.gridView1.IsGroupRow(info.RowHandle))
            {
                return;
            }
            // Negative handles are rows with no underlying DataRow.
            if (info.RowHandle < 0)
            {
                return;
            }
            DataRow dr = this.gridView1.GetDataRow(info.RowHandle);
            if (dr == null)
            {
                return;
            }

            long lOID = -1;
            object obj = dr["变更范围OID"];
            // An empty or DBNull cell turns into an empty string, which fails TryParse, so nothing
            // flashes.
            if (obj != null && long.TryParse(obj.ToString(), out lOID))
            {
                if (lOID >= 1)
                {
                    // A fresh class is opened from the row's URL on each double-click, closed only
                    // if Open succeeded, and disposed either way.
                    MapGIS.GeoDataBase.SFeatureCls sfcls = new SFeatureCls();
                    string strurl = dr["变更范围URL"]?.ToString() ?? "";
                    if (sfcls.Open(strurl))
                    {
                        IGeometry geom = sfcls.GetGeometry(lOID);
                        if (geom != null)
                        {
                            MultiAlterOperNew.FlashWithGeometryBnd(m_mapCtl, geom);
                        }

                        sfcls.Close();
                    }
                    sfcls.Dispose();
                }
            }
        }
        /// <summary>
        /// 列表初始化
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dicNameUrl"></param>
        public void Init(DataTable dt, Dictionary<string, string> dicNameUrl, List<string> strFldsNoVisible = null)
        {
            // Skipped once the layer is found; while the lookup returns null, each Init call
            // retries it.
            if (sfclsDltb == null)
            {
                sfclsDltb = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");

                if (sfclsDltb != null)
                {
                    Fields flds = sfclsDltb.Fields;
                    if (flds != null)
                    {
                        int iFldsCnt = flds.Count;
                        for (int i = 0; i < iFldsCnt; i++)
                        {
                            Field fld = flds.GetItem(i);
                            if (fld != null)
                            {
                                string strName = fld.FieldName.ToLower();
                                // The test uses the lowered name, but the name is stored in its
                                // original case.
                                if (strName != "mparea" && strName != "mpperimeter" && strName != "mplength")
                                {
                                    if (!strFldNamelst.Contains(fld.FieldName))
                                        strFldNamelst.Add(fld.FieldName);
                                }

                                fld.Dispose();
                            }
                        }

                        flds.Dispose();
                    }
                }
            }

            m_desDatatbl = dt;

            m_strFldsNoVisible = strFldsNoVisible;

            // The BindingSource wrapper lets the export handler read back the active Filter and
            // the underlying DataTable.
            BindingSource dataSource = new BindingSource();
            dataSource.DataSource = m_desDatatbl;
            gridControl1.DataSource = dataSource;

            int iGVCount = this.gridView1.Columns.Count;
            for (int i1 = 0; i1 < iGVCount; i1++)
            {
                string strColHeader = this.gridView1.Columns[i1].FieldName;
                // Every column is read-only; only 检查结果 keeps AllowEdit, so its editor can still
                // open, but in read-only mode.
                this.gridView1.Columns[i1].OptionsColumn.ReadOnly = true;
                if (strColHeader != "检查结果")
                {
                    this.gridView1.Columns[i1].OptionsColumn.AllowEdit = false;
                }

                // Hidden columns skip the width setting below.
                if (strFldsNoVisible != null && strFldsNoVisible.Contains(this.gridView1.Columns[i1].FieldName))
                {
                    this.gridView1.Columns[i1].Visible = false;
                    continue;
                }

                if (strColHeader == "变更范围OID")
                {
                    this.gridView1.Columns[i1].Width = 120;
                }
                else if (strColHeader == "变更范围名称")
                {
                    this.gridView1.Columns[i1].Width = 200;
                }
                else if (strColHeader == "地类图斑标识码")
                {
                    this.gridView1.Columns[i1].Width = 180;
                }
                else
                {
                    // Any other column gets the grid width minus 500, for example 447 when the
                    // grid is 947 wide.
                    this.gridView1.Columns[i1].Width = this.gridControl1.Width - 500;
                }
            }

            // A name enters the combo only if its URL opens; the class is closed at once and
            // disposed either way. Items from earlier Init calls are kept, so a second call adds
            // the names again.
            if (dicNameUrl != null)
            {
                foreach (string strLname in dicNameUrl.Keys)
                {
                    MapGIS.GeoDataBase.IVectorCls vSfcls = new MapGIS.GeoDataBase.SFeatureCls();
                    if (vSfcls.Open(dicNameUrl[strLname]))
                    {
                        this.cboCheckTypes.Properties.Items.Add(strLname);
                        vSfcls.Close();
                    }
                    (vSfcls as SFeatureCls).Dispose();
                }
            }
            // The count label and the compare-button state are refreshed only when there are rows;
            // the MouseUp handler ignores its arguments, so nulls are fine.
            if (m_desDatatbl != null && m_desDatatbl.Rows.Count > 0)
            {
                this.lblErrorCount.Text = string.Format("{0}", m_desDatatbl.Rows.Count);
                gridView1_MouseUp(null, null);
            }
        }
        /// <summary>
        /// 清空列表
        /// </summary>
        public void ClearAllRes()
        {
            // Removes rows in place; columns and the count label are left as they are.
            if (m_desDatatbl != null)
                m_desDatatbl.Rows.Clear();
        }

        private void gridView1_MouseUp(object sender, MouseEventArgs e)
        {
            // The compare button is enabled only when the focused row's 问题类型 is 属性检查; rows without
            // that column leave the button as it was.
            DataRow dr = this.gridView1.GetFocusedDataRow();
            if (dr == null || dr.Table.Columns["问题类型"] == null)
            {
                return;
            }
            string strType = dr["问题类型"]?.ToString() ?? "";
            if (strType != "属性检查")
            {
                this.btn_modyAtt.Enabled = false;
            }
            else
            {
                this.btn_modyAtt.Enabled = true;
            }
        }

        // 导出EXCELL文件
        private void sBt_Export_Click(object sender, EventArgs e)
        {
            // Applies the BindingSource filter to the underlying table, so the export follows the
            // combo selection; only that filter is used.
            BindingSource curBindingSource = this.gridControl1.DataSource as BindingSource;
            string filters = curBindingSource?.Filter ?? "";
            DataTable dt = curBindingSource?.DataSource as DataTable;
            DataRow[] drs = dt?.Select(filters);
            if (drs == null || drs.Length == 0)
            {
                XtraMessageBox.Show("无错误记录待输出", "提示");
                return;
            }

            // Clone copies the schema only; ImportRow then copies each selected row, so the worker
            // gets its own table.
            DataTable dtOutput = dt.Clone();
            if (dtOutput == null)
            {
                XtraMessageBox.Show("无错误记录待输出", "提示");
                return;
            }
            drs.ToList().ForEach((dr) =>
            {
                dtOutput.ImportRow(dr);
            });

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = string.Format("选择文件,导出{0}信息", this.Text);
            sfd.Filter = "excel表格文件|*.xlsx";
            if (sfd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            string strExportPath = sfd.FileName;
            if (string.IsNullOrEmpty(strExportPath))
            {
                return;
            }
            // An existing file is refused rather than overwritten.
            if (System.IO.File.Exists(strExportPath))
            {
                XtraMessageBox.Show("请重新选择路径,该文件已存在!");
                return;
            }

            // excelout carries the worker's error text back; clearing it before and after the run
            // keeps a stale message from showing.
            Environment.SetEnvironmentVariable("excelout", "");

            // The path and the table are passed as an object array in that order, which is how
            // outThread unpacks them; a dialog result other than OK counts as stopped.
            FormProgress frmPrg = new FormProgress(string.Format("导出{0}信息", this.Text), new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(outThread)), new object[] { strExportPath, dtOutput });
            if (frmPrg.ShowDialog() != DialogResult.OK)
            {
                XtraMessageBox.Show("导出已停止!");
                return;
            }

            // An empty value means success; any text is shown as the error.
            string strRes = Environment.GetEnvironmentVariable("excelout");
            Environment.SetEnvironmentVariable("excelout", "");
            if (!string.IsNullOrWhiteSpace(strRes))
            {
                XtraMessageBox.Show(strRes);
                return;
            }
            // Success also needs the file to exist; only then is the user offered to open it with
            // its associated program.
            if (System.IO.File.Exists(strExportPath))
            {
                if (XtraMessageBox.Show("导出成功:" + strExportPath + ",是否打开文件?", "询问", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Process.Start(strExportPath);
                }
            }
            else
            {
                XtraMessageBox.Show("导出失败!");
            }
        }
        /// <summary>
        /// 输出EXCEL线程版本
        /// </summary>
        /// <param name="obj"></param>
        private void outThread(object obj)
        {
            // Reports only through excelout, never by return value.
            Bridador.BaseOper.FormProgress.SetTipInfo("正在导出EXCEL文件!");

            if (obj == null || !(obj is object[]))
            {
                Environment.SetEnvironmentVariable("excelout", "导出失败");
                return;
            }

            object[] pm = obj as object[];
            string strexcelfile = pm[0] as string;
            if (string.IsNullOrWhiteSpace(strexcelfile))
            {
                Environment.SetEnvironmentVariable("excelout", "导出失败,路径错误");
                return;
            }
            DataTable dt = pm[1] as DataTable;
            // Returns without setting excelout, which the caller reads as success; the caller
            // never sends an empty table because it stops when no rows match.
            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }
            // The table is named after the control's Text and wrapped in a DataSet for
            // ExcelHelper.
            dt.TableName = string.Format("{0}信息", this.Text);
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);

            bool blres = false;
            string strErr = "";
            try
            {
                ExcelHelper eh = new ExcelHelper();
                blres = eh.GetExcelByDataSet(ds, strexcelfile);

                // The table is detached before the DataSet is disposed; an exception skips both
                // steps.
                ds.Tables.Remove(dt);
                ds.Dispose();

                if (!blres)
                {
                    strErr = "导出失败";
                }
            }
            catch (Exception eex)
            {
                strErr = "导出失败:" + eex.Message;
            }

            // An empty string on success lets the caller's IsNullOrWhiteSpace check pass.
            Environment.SetEnvironmentVariable("excelout", strErr);
        }

        /// <summary>
        /// 初始化检测类别
        /// </summary>
        private void InitComBox()
        {
            this.cboCheckTypes.Properties.Items.Add("全部");
        }

        /// <summary>
        /// 对比属性对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_modyAtt_Click(object sender, EventArgs e)
        {
            DataRow dr = this.gridView1.GetFocusedDataRow();
            // Needs a focused row, plus the layer and field list cached by Init.
            if (dr == null || sfclsDltb == null || strFldNamelst == null || strFldNamelst.Count == 0)
            {
                return;
            }

            long lShpOID = -1;
            long lDltbOID = -1;

            object obj = dr["变更范围OID"];
            // Both OIDs must parse and be at least 1; DBNull cells are rejected explicitly.
            if (!(obj != null && !(obj is System.DBNull) && long.TryParse(obj.ToString(), out lShpOID)) || lShpOID < 1)
            {
                XtraMessageBox.Show("获取当前变更范围图元OID失败");
                return;
            }

            obj = dr["地类图斑OID"];
            if (!(obj != null && !(obj is System.DBNull) && long.TryParse(obj.ToString(), out lDltbOID)) || lDltbOID < 1)
            {
                XtraMessageBox.Show("获取当前地类图斑图元OID失败");
                return;
            }

            string strtmp = dr["检查结果"]?.ToString();
            if (string.IsNullOrWhiteSpace(strtmp))
            {
                XtraMessageBox.Show("获取当前不同值属性字段失败");
                return;
            }
            // 检查结果 must hold text, a colon, then comma-separated field names; for example "p:
            // A,B," becomes " A,B,", then "A,B" after both trims, then A and B.
            int iIdx = strtmp.IndexOf(':');
            if (iIdx < 0)
            {
                XtraMessageBox.Show("获取当前不同值属性字段失败");
                return;
            }
            strtmp = strtmp.Substring(iIdx + 1).Trim().Trim(',');
            List<string> strFldOfErroAtt = strtmp.Split(',').ToList();

            MapGIS.GeoDataBase.SFeatureCls sfclsShp = new MapGIS.GeoDataBase.SFeatureCls();
            string strUrl = dr["变更范围URL"]?.ToString() ?? "";
            if (sfclsShp.Open(strUrl))
            {
                Record attSfcls = sfclsShp.GetAtt(lShpOID);
                // The change-range record comes from the opened class and the other from the 地类图斑
                // layer; a null record gives empty strings for every field.
                Record attDltb = sfclsDltb.GetAtt(lDltbOID);

                Dictionary<string, string> dicFldVal1 = new Dictionary<string, string>();
                Dictionary<string, string> dicFldVal2 = new Dictionary<string, string>();

                // Both sides are read with the 地类图斑 field names.
                foreach (string str in strFldNamelst)
                {
                    string strVal1 = attSfcls?.GetFldToStr(str) ?? "";
                    string strVal2 = attDltb?.GetFldToStr(str) ?? "";
                    dicFldVal1.Add(str, strVal1);
                    dicFldVal2.Add(str, strVal2);
                }

                // Each side is paired with its OID and passed, with the differing field list, to
                // the compare dialog.
                KeyValuePair<long, Dictionary<string, string>> pair1 = new KeyValuePair<long, Dictionary<string, string>>(lShpOID, dicFldVal1);
                KeyValuePair<long, Dictionary<string, string>> pair2 = new KeyValuePair<long, Dictionary<string, string>>(lDltbOID, dicFldVal2);
                FormAttCompare frm = new FormAttCompare(pair1, pair2, strFldOfErroAtt);
                frm.ShowDialog();
                frm.Dispose();
                sfclsShp.Close();
            }
            sfclsShp.Dispose();
        }

        /// <summary>
        /// 筛选检测结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboCheckTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no rows, the filter is not applied and the count label keeps its old value.
            if (m_desDatatbl == null || m_desDatatbl.Rows.Count == 0)
            {
                return;
            }


            // A new BindingSource is bound each time; the export reads its Filter back from this
            // binding.
            BindingSource dataSource = new BindingSource();
            dataSource.DataSource = m_desDatatbl;

            if (this.cboCheckTypes.SelectedIndex == 0)
            {
                dataSource.Filter = "";
            }
            else
            {
                // Quotes are doubled so the filter treats them literally; for example a'b becomes
                // 变更范围名称='a''b'.
                dataSource.Filter = string.Format("变更范围名称='{0}'", (this.cboCheckTypes.Text ?? "").Replace("'", "''"));
            }
            gridControl1.DataSource = dataSource;
            // Read-only and hidden settings are reapplied after rebinding; the widths and
            // AllowEdit settings from Init are not repeated here.
            int iGridColumsnCnt = this.gridView1.Columns.Count;
            for (int i = 0; i < iGridColumsnCnt; i++)
            {
                this.gridView1.Columns[i].OptionsColumn.ReadOnly = true;
                if (m_strFldsNoVisible != null && m_strFldsNoVisible.Contains(this.gridView1.Columns[i].FieldName))
                {
                    this.gridView1.Columns[i].Visible = false;
                    continue;
                }
            }
            // RowCount after filtering gives the number of rows that pass the filter.
            this.lblErrorCount.Text = string.Format("{0}", this.gridView1.RowCount);
        }

        /// <summary>
        /// Disposes the designer components; classes held in m_dicUrlSfcls are left to
        /// ReleaseSfcls.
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
        /// Lays out a bar with the combo, count labels and compare and export buttons above a
        /// docked grid, and wires the double-click, MouseUp, click and selection events.
        /// </summary>
        private void InitializeComponent()
        {
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.panelControl4 = new DevExpress.XtraEditors.PanelControl();
            this.btn_modyAtt = new DevExpress.XtraEditors.SimpleButton();
            this.sBt_Export = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.lblErrorCount = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.cboCheckTypes = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).BeginInit();
            this.panelControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboCheckTypes.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(2, 2);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(947, 303);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            this.gridControl1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gridControl1_MouseDoubleClick);
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            this.gridView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridView1_MouseUp);
            // 
            // panelControl3
            // 
            this.panelControl3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelControl3.Controls.Add(this.gridControl1);
            this.panelControl3.Location = new System.Drawing.Point(0, 33);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Size = new System.Drawing.Size(951, 307);
            this.panelControl3.TabIndex = 16;
            // 
            // panelControl4
            // 
            this.panelControl4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelControl4.Controls.Add(this.btn_modyAtt);
            this.panelControl4.Controls.Add(this.sBt_Export);
            this.panelControl4.Controls.Add(this.labelControl8);
            this.panelControl4.Controls.Add(this.lblErrorCount);
            this.panelControl4.Controls.Add(this.labelControl6);
            this.panelControl4.Controls.Add(this.cboCheckTypes);
            this.panelControl4.Controls.Add(this.labelControl5);
            this.panelControl4.Location = new System.Drawing.Point(1, 4);
            this.panelControl4.Name = "panelControl4";
            this.panelControl4.Size = new System.Drawing.Size(947, 25);
            this.panelControl4.TabIndex = 21;
            // 
            // btn_modyAtt
            // 
            this.btn_modyAtt.Location = new System.Drawing.Point(334, 0);
            this.btn_modyAtt.Name = "btn_modyAtt";
            this.btn_modyAtt.Size = new System.Drawing.Size(75, 23);
            this.btn_modyAtt.TabIndex = 18;
            this.btn_modyAtt.Text = "对比属性";
            this.btn_modyAtt.Click += new System.EventHandler(this.btn_modyAtt_Click);
            // 
            // sBt_Export
            // 
            this.sBt_Export.Location = new System.Drawing.Point(415, 0);
            this.sBt_Export.Name = "sBt_Export";
            this.sBt_Export.Size = new System.Drawing.Size(64, 23);
            this.sBt_Export.TabIndex = 16;
            this.sBt_Export.Text = "导出";
            this.sBt_Export.Click += new System.EventHandler(this.sBt_Export_Click);
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(292, 5);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(36, 14);
            this.labelControl8.TabIndex = 15;
            this.labelControl8.Text = "个错误";
            // 
            // lblErrorCount
            // 
            this.lblErrorCount.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblErrorCount.Appearance.ForeColor = System.Drawing.Color.Red;
            this.lblErrorCount.Appearance.Options.UseFont = true;
            this.lblErrorCount.Appearance.Options.UseForeColor = true;
            this.lblErrorCount.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lblErrorCount.Location = new System.Drawing.Point(261, 6);
            this.lblErrorCount.Name = "lblErrorCount";
            this.lblErrorCount.Size = new System.Drawing.Size(8, 14);
            this.lblErrorCount.TabIndex = 15;
            this.lblErrorCount.Text = "0";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(232, 5);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(12, 14);
            this.labelControl6.TabIndex = 14;
            this.labelControl6.Text = "共";
            // 
            // cboCheckTypes
            // 
            this.cboCheckTypes.EditValue = "全部";
            this.cboCheckTypes.Location = new System.Drawing.Point(63, 2);
            this.cboCheckTypes.Name = "cboCheckTypes";
            this.cboCheckTypes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboCheckTypes.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboCheckTypes.Size = new System.Drawing.Size(162, 20);
            this.cboCheckTypes.TabIndex = 13;
            this.cboCheckTypes.SelectedIndexChanged += new System.EventHandler(this.cboCheckTypes_SelectedIndexChanged);
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(5, 5);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(60, 14);
            this.labelControl5.TabIndex = 12;
            this.labelControl5.Text = "检查项目：";
            // 
            // UserControlChkRstListAfterAlter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelControl4);
            this.Controls.Add(this.panelControl3);
            this.Name = "UserControlChkRstListAfterAlter";
            this.Size = new System.Drawing.Size(951, 343);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).EndInit();
            this.panelControl4.ResumeLayout(false);
            this.panelControl4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboCheckTypes.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
