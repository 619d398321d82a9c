/*
 * Rescales a deduction-coefficient attribute on a polygon layer of the current map so that each
 * parseable positive value is stored as a fraction rounded through KeepPoint with 4. Load fills
 * the layer combo only with area layers named like _DLTB. Choosing a layer fills the field combo
 * only with a float or double field named like _KCDLXS. The upgrade button copies both choices
 * back into those fields, fetches the feature class into _sfcls and hands a thread running
 * UpdateOnThread to FormProgress. The static fz_kcdlxs and UpdateThread pair runs the same pass
 * without a form, using fixed layer and field names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.PluginEngine;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Bridador.BaseSurvey;
using System.Threading;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    public class DLTBFactorCalcForm : HelpBaseForm
    {
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.ComboBoxEdit cbe_Field;
        private DevExpress.XtraEditors.ComboBoxEdit cbe_Layer;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private System.ComponentModel.BackgroundWorker backgroundWorker_thread;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private System.ComponentModel.IContainer components = null;

        public DLTBFactorCalcForm()
        {
            InitializeComponent();

            // Both size bounds take the designer size, so the dialog cannot be resized.
            MaximumSize = MinimumSize = this.Size;
        }

        /// <summary>
        /// These defaults are what Load and the layer handler match names against;
        /// simpleButton1_Click later overwrites them with the combo text, which UpdateOnThread
        /// reads.
        /// </summary>
        string _DLTB = "地类图斑";
        string _KCDLXS = "扣除地类系数";
        MapGIS.GeoMap.Map _map = null;
        SFeatureCls _sfcls = null;

        private void Form1_Load(object sender, EventArgs e)
        {

            // Without a map the form stays open with empty combos, so the upgrade button stops at
            // its empty-input check.
            _map = BaseGlobalOper.bridadorGetCurMap(null);

            if (_map == null)
            {
                MessageUtil.ShowError("请先打开工程文件！");
                return;
            }

            List<MapLayer> layerList = new List<MapLayer>();

            BaseMapOper.bridadorMapGetAllLayer(this._map, LayerType.LTDefault, ref layerList);

            //图层名称
            foreach (MapLayer layer in layerList)
            {
                //筛选面图层
                if (layer.GeometryType == GeomType.EnumGeomAPG)
                {
                    // Setting SelectedIndex to 0 changes it from -1 only on the first match, which
                    // raises cbe_Layer_SelectedIndexChanged and fills the field combo.
                    if (layer.Name == _DLTB)
                    {
                        cbe_Layer.Properties.Items.Add(layer.Name);
                        cbe_Layer.SelectedIndex = 0;
                    }
                }
            }
        }

        private void cbe_Layer_SelectedIndexChanged(object sender, EventArgs e)
        {
            string str = cbe_Layer.Text;

            if (string.IsNullOrWhiteSpace(str)) return;

            if (_map == null)  return;

            SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(this._map, str);

            if (sfcls == null)
            {              
                XtraMessageBox.Show(string.Format("[{0}]图层不存在！", str));
                return;
            }

            Fields fields = sfcls.Fields;
            int ct = fields.Count;
            // Items are appended without clearing the combo, and the loop stops at the first
            // matching float or double field.
            for (int i = 0; i < ct; i++)
            {
                Field fd = fields.GetItem(i);

                if (fd.FieldType == FieldType.enumFldTypeFloat
                    || fd.FieldType == FieldType.enumFldTypeDouble)
                {
                    if (fd.FieldName == _KCDLXS)
                    {
                        cbe_Field.Properties.Items.Add(fd.FieldName);
                        cbe_Field.SelectedIndex = 0;

                        break;
                    }
                }
            }

        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // The worker reads these fields and _sfcls rather than the controls, so they must be
            // set before the thread is created.
            _DLTB = cbe_Layer.Text;
            _KCDLXS= cbe_Field.Text;

            if (string.IsNullOrWhiteSpace(_DLTB)
                || string.IsNullOrWhiteSpace(_KCDLXS))
            {
                XtraMessageBox.Show("信息不全！");
                return;
            }

            DialogResult r = XtraMessageBox.Show(string.Format("是否对[{0}]的[{1}]进行属性升级？", cbe_Layer.Text, cbe_Field.Text), "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
            if (r == DialogResult.Cancel) return;

            //将面图层进行属性处理
            _sfcls = BaseMapOper.bridadorMapGetsfcls(this._map, _DLTB);

            if (_sfcls == null) return;

            // The thread is not started here; it goes to FormProgress, and ShowDialog blocks until
            // that dialog closes, after which success is shown and the flow status is set.
            Thread myThread = new Thread(this.UpdateOnThread);
         
            FormProgress frmProgress = new FormProgress(string.Format("{0}处理..", _KCDLXS), myThread, null);

            frmProgress.ShowDialog();

            XtraMessageBox.Show("升级完成！");
            FlowOper.SetCurFlowStatus(FlowOper.Success);
        }

        /// <summary>
        /// 主线程调用
        /// </summary>
        public static   void fz_kcdlxs(string strWorkName)
        {
            // A blank caption is replaced by a default built from the field name.
            if (string.IsNullOrWhiteSpace(strWorkName))
            {
                strWorkName = string.Format("{0}处理..", "扣除地类系数");
            }
            Thread myThread = new Thread(UpdateThread);

            FormProgress frmProgress = new FormProgress(strWorkName, myThread, null);

            frmProgress.ShowDialog();
        }


        /// <summary>
        /// 在其它线程中调用
        /// </summary>
        public static void UpdateThread()
        {
            // Uses fixed layer and field names instead of form state, so no form instance is
            // needed; a missing layer or field ends the call without any message.
            Map m = BaseGlobalOper.bridadorGetCurMap(null);

            SFeatureCls sfclsDtb = BaseMapOper.bridadorMapGetsfcls(m, "地类图斑");

            if (sfclsDtb == null) return;

            Field fDLDXS = sfclsDtb.Fields.GetItem("扣除地类系数");
            if (fDLDXS == null) return;

            int xs = fDLDXS.PointLength;
            //图斑属性处理
            QueryDef queryDef = new QueryDef();
            // The cursor must be updatable so each record read can be written back through
            // UpdateAtt.
            queryDef.CursorType = SetCursorType.Dynamic | SetCursorType.Updatable;

            RecordSet res = sfclsDtb.Select(queryDef);

            if (res != null && res.Count > 0)
            {
                // All writes sit inside one attribute-update batch, which EndBatch closes after
                // the loop.
                sfclsDtb.BeginBatch(BatchType.enumAttUpdate);

                res.MoveFirst();
                while (!res.IsEOF)
                {
                    Record rec = res.Att;
                    string dlxs = rec.GetFldToStr("扣除地类系数");
                
                    double dbxs = 0;
                    if (double.TryParse(dlxs, out dbxs))
                    {
                        // Values of 1 or more are divided by 100: 35 becomes 0.35 and exactly 1
                        // becomes 0.01; values strictly between 0 and 1 are only rounded; zero,
                        // negatives and unparseable text are left unchanged.
                        if (dbxs >= 1)
                        {
                            dbxs = BaseMathOper.KeepPoint(dbxs / 100, 4);
                            rec.SetFldFromStr("扣除地类系数", dbxs.ToString());
                            sfclsDtb.UpdateAtt(res.CurrentID, rec);
                        }
                        else if (dbxs > 0 && dbxs < 1)
                        {
                            dbxs = BaseMathOper.KeepPoint(dbxs, 4);
                            rec.SetFldFromStr("扣除地类系数", dbxs.ToString());
                            sfclsDtb.UpdateAtt(res.CurrentID, rec);
                        }
                    }
                    res.MoveNext();
                }

                sfclsDtb.EndBatch();
            }
        }

        private void simpleButton2_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it is shown modally.
            this.DialogResult = DialogResult.Cancel;
        }


        /// <summary>
        /// 在qt线程中调用
        /// </summary>
        public void UpdateOnThread()
        {
            // Relies on simpleButton1_Click having set _sfcls and _KCDLXS before this thread runs.
            if (_sfcls == null) return;
          
            Field fDLDXS = _sfcls.Fields.GetItem(_KCDLXS);
            int xs = fDLDXS.PointLength;

            //图斑属性处理
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.Dynamic | SetCursorType.Updatable;

            RecordSet res = _sfcls.Select(queryDef);

            if (res != null && res.Count > 0)
            {
                _sfcls.BeginBatch(BatchType.enumAttUpdate);

                res.MoveFirst();
                while (!res.IsEOF)
                {
                    // Reports 0 on every record, so the progress value carries no percentage.
                    backgroundWorker_thread.ReportProgress(0);

                    Record rec = res.Att;
                    string dlxs = rec.GetFldToStr(_KCDLXS);
                    double dbxs = 0;
                  
                    // Applies the same per-value rule as UpdateThread: 250 becomes 2.5, 0.12345 is
                    // rounded through KeepPoint with 4, and other values are skipped.
                    if (double.TryParse(dlxs, out dbxs))
                    {
                        if (dbxs >= 1)
                        {
                            dbxs = BaseMathOper.KeepPoint(dbxs / 100, 4);
                            rec.SetFldFromStr("扣除地类系数", dbxs.ToString());

                            _sfcls.UpdateAtt(res.CurrentID, rec);
                        }
                        else if (dbxs > 0 && dbxs < 1)
                        {
                            dbxs = BaseMathOper.KeepPoint(dbxs, 4);
                            rec.SetFldFromStr("扣除地类系数", dbxs.ToString());

                            _sfcls.UpdateAtt(res.CurrentID, rec);
                        }
                    }
                    res.MoveNext();
                }

                _sfcls.EndBatch();
            }
        }

        private void DLTBFactorCalcForm_FormClosing(object sender, FormClosingEventArgs e)
        {

            // While the worker is busy, closing is always refused; choosing OK only requests
            // cancellation, and the user must close again once it stops.
            if (this.backgroundWorker_thread.IsBusy)
            {
                DialogResult r = XtraMessageBox.Show("当前数据正在处理，是否停止？", "警告", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                if (r == DialogResult.OK)
                {
                    this.backgroundWorker_thread.CancelAsync();
                }
                e.Cancel = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires Load, FormClosing and the layer combo's selection handler, and disables typing in
        /// both combos, so their Text can only come from listed items.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.cbe_Field = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cbe_Layer = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.backgroundWorker_thread = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbe_Field.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbe_Layer.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.cbe_Field);
            this.groupControl1.Controls.Add(this.cbe_Layer);
            this.groupControl1.Controls.Add(this.labelControl2);
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Location = new System.Drawing.Point(7, 12);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(458, 125);
            this.groupControl1.TabIndex = 0;
            this.groupControl1.Text = "设置";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.ForeColor = System.Drawing.Color.Blue;
            this.labelControl3.Location = new System.Drawing.Point(23, 162);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(247, 14);
            this.labelControl3.TabIndex = 6;
            this.labelControl3.Text = "注：仅对扣除地类系数大于1的数据进行处理！";
            // 
            // simpleButton2
            // 
            this.simpleButton2.Location = new System.Drawing.Point(395, 157);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(75, 23);
            this.simpleButton2.TabIndex = 5;
            this.simpleButton2.Text = "取消";
            this.simpleButton2.Click += new System.EventHandler(this.simpleButton2_Click);
            // 
            // simpleButton1
            // 
            this.simpleButton1.Location = new System.Drawing.Point(312, 157);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(75, 23);
            this.simpleButton1.TabIndex = 4;
            this.simpleButton1.Text = "升级";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // cbe_Field
            // 
            this.cbe_Field.Location = new System.Drawing.Point(106, 83);
            this.cbe_Field.Name = "cbe_Field";
            this.cbe_Field.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbe_Field.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbe_Field.Size = new System.Drawing.Size(286, 21);
            this.cbe_Field.TabIndex = 3;
            // 
            // cbe_Layer
            // 
            this.cbe_Layer.Location = new System.Drawing.Point(106, 38);
            this.cbe_Layer.Name = "cbe_Layer";
            this.cbe_Layer.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbe_Layer.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbe_Layer.Size = new System.Drawing.Size(286, 21);
            this.cbe_Layer.TabIndex = 2;
            this.cbe_Layer.SelectedIndexChanged += new System.EventHandler(this.cbe_Layer_SelectedIndexChanged);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(16, 86);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(84, 14);
            this.labelControl2.TabIndex = 1;
            this.labelControl2.Text = "扣除系数字段：";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(16, 41);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(84, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "图  层  名  称：";
            // 
            // backgroundWorker_thread
            // 
            this.backgroundWorker_thread.WorkerReportsProgress = true;
            this.backgroundWorker_thread.WorkerSupportsCancellation = true;
            // 
            // DLTBFactorCalcForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(472, 188);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.simpleButton2);
            this.Controls.Add(this.simpleButton1);
            this.MinimizeBox = false;
            this.Name = "DLTBFactorCalcForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "扣除系数升级";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DLTBFactorCalcForm_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbe_Field.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbe_Layer.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
