/*
 * Lets the user fill one attribute field of a region layer in the current map with a fixed value,
 * for every feature that matches a filter expression. On load the form collects the map's region
 * layers, offers their editable fields and pre-fills a default layer, filter and value. On OK,
 * SetValue checks the inputs and copies them into member fields, then runs FillValueThread on a
 * separate thread behind a modal progress form. The worker writes through a one-column batch
 * update buffer and reports failure only through the volatile flag that SetValue reads after the
 * dialog closes. The outcome is passed on to FlowOper as success or fail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Collections;
using System.Threading;
using Bridador.BaseOper;
using Bridador.DcMainUI;
using Bridador.MGBaseSurvey;
using MapGIS.GeoMap;
using Bridador.GisOper;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using Bridador.BaseDC;
using Bridador.BaseStat;
using MapGIS.GeoDataBase;
using Bridador.FsReport;
using Bridador.BaseMapOut;
using Bridador.BaseGisOper;
using Bridador.JxEdit;
using Bridador.BaseSurvey;
using Bridador.Analysis;
using DevExpress.XtraEditors;
using MapGIS.PluginEngine;
using Bridador.StatEngine;
using System.Data.SQLite;
using Bridador.BaseRightManage;
using Bridador.BaseOneMap;
using Bridador.Subject;
namespace Bridador.Survey
{
    public class FrmAssignKCDLBM : DevExpress.XtraEditors.XtraForm
    {
        // 公共界面设计
    #region 窗体控件声明
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit cboLayer;
        private DevExpress.XtraEditors.LabelControl labelCtrlFilter;
         private DevExpress.XtraEditors.LabelControl labelCtrlSetFld;
        private DevExpress.XtraEditors.ComboBoxEdit cboSetFld;
        private DevExpress.XtraEditors.LabelControl lblCtrlSetValue;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.TextEdit txtSetValue;
        private DevExpress.XtraEditors.ButtonEdit btnFilter;
        private DevExpress.XtraEditors.CheckEdit checkEdit1;
        /// <summary>
        /// Maps layer name to MapLayer, holding only layers whose class type and geometry are both
        /// region; every lookup by combo text goes through it.
        /// </summary>
        Hashtable m_hstbLayers = new Hashtable();
        /// <summary>
        /// The four strings below are copied from the controls in SetValue so the worker thread
        /// reads them instead of touching UI controls.
        /// </summary>
        string m_strLayerName = "";
        string m_strFldName = "";
        string m_strFilter = "";
        string m_strValue = "";
        /// <summary>
        /// Target feature class and field resolved in SetValue and used by FillValueThread.
        /// </summary>
        SFeatureCls m_sfclsEva = null;
        Field m_fldEva = null;
        /// <summary>
        /// Mirrors checkEdit1; true by default, matching the designer's initial EditValue.
        /// </summary>
        bool m_bIgnore = true;
        /// <summary>
        /// Written by the worker thread and read by the UI thread after the progress dialog
        /// returns, hence volatile.
        /// </summary>
        volatile bool m_bFillFailed = false;
        private System.ComponentModel.IContainer components = null;
    #endregion

        public FrmAssignKCDLBM()
        {
            // Windows 窗体设计器支持所必需的
            InitializeComponent();
        }
        // 从当前地图文档中获取面图层
        private void GetAllMapLayers()
        {
            // 从当前地图文档中获取面图层
            List<MapLayer> lstMapLayers = new List<MapLayer>();
            // Fills lstMapLayers by reference; a null list means there is no current map document,
            // and the form closes.
            Bridador.BaseGisOper.BaseMapOper.bridadorMapGetAllLayer(BaseGlobalOper.bridadorGetCurMap(), ref lstMapLayers);
            if (lstMapLayers == null)
            {
                XtraMessageBox.Show("当前地图文档为空!");
                Close();
                return;
            }
            int layerNum = lstMapLayers.Count;
            for (int n = 0; n < layerNum; n++)
            {
                string layerName = lstMapLayers[n].Name;
                SFeatureCls pFeatCls = null;
                MapGIS.GeoObjects.GeomType pGeoType;
                // A layer is kept only if its class type is region, its data is an SFeatureCls and
                // that class's geometry type is also region.
                if (lstMapLayers[n].ClsType == XClsType.FCT_Region)
                {
                    pFeatCls = lstMapLayers[n].GetData() as SFeatureCls;
                    if (pFeatCls == null)
                        continue;
                    pGeoType = pFeatCls.GeomType;
                    if (pGeoType != GeomType.GT_Region)
                        continue;
                    // For duplicate layer names the first layer is kept in the table, but each
                    // name is still added to the combo.
                    if (!m_hstbLayers.ContainsKey(layerName))
                        m_hstbLayers.Add(layerName, lstMapLayers[n]);
                    cboLayer.Properties.Items.Add(layerName);
                }
                else
                {
                    continue;
                }
            }
        }
        private void btnFilter_Click(object sender, EventArgs e)
        {
            if (cboLayer.SelectedItem == null)
                return;
            string layerName = cboLayer.SelectedItem.ToString();
            
            MapLayer pLayer = m_hstbLayers[layerName] as MapLayer;
            // The expression dialog is built on the selected layer; on OK its text replaces the
            // filter box value, otherwise the old filter stays.
            FormInPutExp fm = new FormInPutExp(pLayer);
            if (fm.ShowDialog() == DialogResult.OK)
            {
                btnFilter.EditValue = fm.m_strExp;
            }
        }
        // 获取图层属性字段，然后加载到界面上
        private void LoadFldData(string strLyrName, DevExpress.XtraEditors.ComboBoxEdit cbo)
        {
            if (string.IsNullOrEmpty(strLyrName) || cbo == null)
                return;
            // The list is cleared before the layer checks, so an unknown layer leaves the field
            // combo empty.
            cbo.Properties.Items.Clear();
            MapLayer pLyr = m_hstbLayers[strLyrName] as MapLayer;
            if (pLyr == null)
                return;
            SFeatureCls pFeatCls=pLyr.GetData() as SFeatureCls;
            if (pFeatCls == null)
                return;
            int fldsCount = pFeatCls.Fields.Count;
            for (int i = 0; i < fldsCount; i++)
            {
                string fldName = pFeatCls.Fields.GetItem(i).FieldName;
                if (string.IsNullOrEmpty(fldName))
                    continue;
                // System-maintained fields are hidden, compared in upper case so "mpArea" is
                // skipped as well as "MPAREA".
                if (fldName.ToUpper().Equals("MPAREA") || fldName.ToUpper().Equals("MPPERIMETER") || fldName.ToUpper().Equals("MPLAYER") || fldName.ToUpper().Equals("ID"))
                    continue;
                cbo.Properties.Items.Add(fldName);
            }
        }

        private void cboLayer_TextChanged(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.ComboBoxEdit c = sender as DevExpress.XtraEditors.ComboBoxEdit;
          
            LoadFldData(c.Text, cboSetFld);

            // The field named 扣除地类编码 is selected by default when the layer has it; otherwise the
            // first listed field is.
            if (cboSetFld.Properties.Items.Contains("扣除地类编码"))
            {
                cboSetFld.Text = "扣除地类编码";
            }
            else
            {
                cboSetFld.SelectedIndex = 0;
            }
        }
        private void FrmAssignKCDLBM_Load(object sender, EventArgs e)
        {
            GetAllMapLayers();
            //显示图斑
            if (cboLayer.Properties.Items.Count > 0)
            {
                // Preselects the layer by text; this fires cboLayer_TextChanged, which loads that
                // layer's fields.
                cboLayer.SelectedText = "地类图斑";
            }
            // Default filter expression and value; both can still be edited before OK.
            btnFilter.SelectedText = "地类编码 like '01%' and 耕地坡度级别 >= '2'";
            txtSetValue.Text = "1203";
            // Typing is disabled only after the defaults are set, so layer and field can then be
            // changed only by choosing from the lists.
            cboLayer.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            cboSetFld.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }


        private void btnOK_Click(object sender, EventArgs e)
        {
            
            // SetValue's result is passed to the flow controller, so any validation failure also
            // marks the current step as failed.
            if (SetValue())                
                FlowOper.SetCurFlowStatus(FlowOper.Success);//成功
            else
                FlowOper.SetCurFlowStatus(FlowOper.Fail);//失败
        }

        private void checkEdit1_CheckedChanged(object sender, EventArgs e)
        {
            m_bIgnore = checkEdit1.Checked;
        }


        /// <summary>
        /// Validates inputs, resolves layer, class and field, runs the fill on a worker thread
        /// behind a modal progress form, and returns false on any failure.
        /// </summary>
        private bool SetValue()
        {
            m_strLayerName = cboLayer.Text;
            m_strFldName = cboSetFld.Text;
            // Filter text comes from EditValue, which is set either by the expression dialog or by
            // the default in the Load handler.
            m_strFilter = btnFilter.EditValue.ToString();
            m_strValue = txtSetValue.Text;
            if (string.IsNullOrEmpty(m_strLayerName))
            {
                XtraMessageBox.Show("请选择赋值图层！", "提示");
                return false;
            }
            if (string.IsNullOrEmpty(m_strFldName))
            {
                XtraMessageBox.Show("请选择赋值字段！", "提示");
                return false;
            }

            if (string.IsNullOrEmpty(m_strFilter))
            {
                XtraMessageBox.Show("请输入赋值筛选条件！", "提示");
                return false;
            }

            if (string.IsNullOrEmpty(m_strValue))
            {
                XtraMessageBox.Show("请输入赋值的数值！", "提示");
                return false;
            }

            DebugTool.yDebugStrTime(string.Format("赋值图层为{0};赋值字段为{1};筛选条件为{2};赋值的数值为{3}", m_strLayerName, m_strFldName, m_strFilter, m_strValue));

            var pMapLayer = (MapLayer)m_hstbLayers[m_strLayerName];
            if (pMapLayer == null)
            {
                XtraMessageBox.Show("获取图层失败,执行失败");
                DebugTool.yDebugStrTime("获取图层失败,赋值结束");
                return false;
            }
            m_sfclsEva = pMapLayer.GetData() as SFeatureCls;
            if (m_sfclsEva == null)
            {
                XtraMessageBox.Show("图层数据为空！","提示");
                return false;
            }
            if (m_sfclsEva.Fields.Count == 0)
            {
                DebugTool.yDebugStrTime(String.Format("简单要素类{0}属性结构为空,赋值失败", m_sfclsEva.ClsName));
                return false;
            }
            Field fld;
            int fldsCount = m_sfclsEva.Fields.Count;
            // Field names are compared exactly and case-sensitively; if several match, the last
            // one wins.
            for (short i = 0; i < fldsCount; i++)
            {
                fld = m_sfclsEva.Fields.GetItem(i);
                if (fld.FieldName == m_strFldName)
                    m_fldEva = fld;
            }

            if (m_fldEva == null)
            {
                XtraMessageBox.Show("请重新选择赋值字段!","提示");
                return false;
            }

            #region 设置赋值字段值，时间长的使用多线程
            // The flag is reset before each run so an earlier failure is not reported again.
            m_bFillFailed = false;
            // The thread is created unstarted and handed to FormProgress; ShowDialog blocks this
            // method until the progress form closes.
            Thread pThread = new Thread(new ParameterizedThreadStart(FillValueThread));
            FormProgress fp = new FormProgress("扣除地类编码赋值", pThread);
            // The process environment variable ThreadStatus carries a status text; the worker sets
            // it to a completion text when it finishes normally.
            System.Environment.SetEnvironmentVariable("ThreadStatus", "正在赋值中...");
            fp.ShowDialog();
            // Only an exception in the update loop sets this flag; a filter that matches nothing,
            // or an early return, still ends in the completion message.
            if (m_bFillFailed)
            {
                XtraMessageBox.Show("赋值失败！", "提示");
                return false;
            }
            XtraMessageBox.Show("赋值完毕！");
            Close();
            DebugTool.yDebugStrTime("扣除地类编码赋值完毕...");
            #endregion
            return true;
        }

        /// <summary>
        /// Worker body: selects features matching m_strFilter with an update cursor and queues the
        /// new value for each chosen record into a batch buffer that is flushed once at the end.
        /// </summary>
        internal void FillValueThread(object obj)
        {
            DebugTool.yDebugStrTime("开始进行赋值工作.....");
            if (m_sfclsEva == null)
                return;
            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.UpdateCursor;
            pQueryDef.Filter = m_strFilter;
            RecordSet pRecordSet = m_sfclsEva.Select(pQueryDef);
            if (pRecordSet == null)
            {
                pQueryDef.Dispose();
                return;
            }

            // No matching features: releases the query and record set and returns without marking
            // failure.
            if (pRecordSet.Count <= 0)      // 满足过滤器中的查找要素集中记录数小于1
            {
                pQueryDef.Dispose();
                pRecordSet.Detach();
                pRecordSet.Dispose();
                DebugTool.yDebugStrTime("未查找到符合筛选条件的图元");
                return;
            }

            if (m_fldEva == null)
                return;
            // 判断赋值字段的属性结构的类型，是否为数值型，如果为数值型，需要判断赋值的字符串是否合法
            switch (m_fldEva.FieldType)
            {
                case FieldType.FldBit:
                case FieldType.FldByte:
                case FieldType.FldDouble:
                case FieldType.FldFloat:
                case FieldType.FldInt:
                case FieldType.FldSmallInt:
                    {
                        double tempVal;
                        // For numeric field types the text is normalised through double: "12.50"
                        // becomes "12.5", and text that does not parse, such as "abc", becomes "0"
                        // because TryParse leaves tempVal at 0.
                        double.TryParse(m_strValue, out tempVal);
                        m_strValue = tempVal.ToString();
                        break;
                    }
            }

            #region 设置赋值字段值
            Record pRec = null;
            // The field position is looked up again by name, because the batch buffer and
            // GetFldToStr work with field numbers.
            int fieldNo = BaseFldOper.bridadorGetFieldNo(m_sfclsEva.Fields, m_strFldName, false);
            short[] fieldArr = null;
            if (fieldNo >= 0)
            {
                fieldArr = new short[1];
                fieldArr[0] = (short)fieldNo;
            }
            else
            {
                DebugTool.yDebugStrTime(String.Format("缺少{0}字段", m_strFldName));
                pQueryDef.Dispose();
                pRecordSet.Detach();
                pRecordSet.Dispose();
                return;
            }
            // The update buffer covers only this one column, so each row passes a one-element
            // values array.
            UpdateBuffer updateBuf = m_sfclsEva.BatUpdateAtt(fieldArr);

            bool rst = pRecordSet.MoveFirst();
            try
            {
                // Walks the cursor from the first record until MoveNext fails or BOF or EOF is
                // reached; records without attributes are skipped.
                for (; rst && !pRecordSet.IsBOF && !pRecordSet.IsEOF; rst = pRecordSet.MoveNext())
                {
                    pRec = pRecordSet.Att;
                    if (pRec == null)
                        continue;
                    string fldValue = pRec.GetFldToStr(fieldNo);
                    // With the ignore option on, only records whose current value is empty are
                    // filled; records that already have a value keep it.
                    if (m_bIgnore&&!string.IsNullOrEmpty(fldValue))
                    {
                        continue;
                    }
                    object[] values = { m_strValue };
                    // Rows are only queued here; nothing reaches the class until FlushBuff after
                    // the loop.
                    updateBuf.AddRow(pRecordSet.CurrentID, values);
                }
                updateBuf.FlushBuff();           
            }
            catch (Exception ex)
            {
                // Any exception, including one from FlushBuff, sets the failure flag; the finally
                // block still releases the query, record set and buffer.
                DebugTool.yDebugStrTime(ex.Message);
                m_bFillFailed = true;
                return;
            }
            finally
            {
                pQueryDef.Dispose();
                pRecordSet.Detach();
                pRecordSet.Dispose();
                updateBuf.Dispose();
            }
            #endregion
            // Reached only when the loop and flush finish without an exception.
            System.Environment.SetEnvironmentVariable("ThreadStatus", "赋值完毕");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// Designer layout; checkEdit1 starts checked, which agrees with m_bIgnore's initial true.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.cboLayer = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelCtrlFilter = new DevExpress.XtraEditors.LabelControl();
            this.labelCtrlSetFld = new DevExpress.XtraEditors.LabelControl();
            this.cboSetFld = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblCtrlSetValue = new DevExpress.XtraEditors.LabelControl();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.txtSetValue = new DevExpress.XtraEditors.TextEdit();
            this.btnFilter = new DevExpress.XtraEditors.ButtonEdit();
            this.checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.cboLayer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboSetFld.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSetValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnFilter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(34, 19);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "赋值图层：";
            // 
            // cboLayer
            // 
            this.cboLayer.Location = new System.Drawing.Point(119, 16);
            this.cboLayer.Name = "cboLayer";
            this.cboLayer.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboLayer.Size = new System.Drawing.Size(210, 21);
            this.cboLayer.TabIndex = 1;
            this.cboLayer.TextChanged += new System.EventHandler(this.cboLayer_TextChanged);
            // 
            // labelCtrlFilter
            // 
            this.labelCtrlFilter.Location = new System.Drawing.Point(34, 52);
            this.labelCtrlFilter.Name = "labelCtrlFilter";
            this.labelCtrlFilter.Size = new System.Drawing.Size(84, 14);
            this.labelCtrlFilter.TabIndex = 2;
            this.labelCtrlFilter.Text = "赋值筛选条件：";
            // 
            // labelCtrlSetFld
            // 
            this.labelCtrlSetFld.Location = new System.Drawing.Point(34, 85);
            this.labelCtrlSetFld.Name = "labelCtrlSetFld";
            this.labelCtrlSetFld.Size = new System.Drawing.Size(60, 14);
            this.labelCtrlSetFld.TabIndex = 4;
            this.labelCtrlSetFld.Text = "赋值字段：";
            // 
            // cboSetFld
            // 
            this.cboSetFld.Location = new System.Drawing.Point(119, 82);
            this.cboSetFld.Name = "cboSetFld";
            this.cboSetFld.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboSetFld.Size = new System.Drawing.Size(210, 21);
            this.cboSetFld.TabIndex = 5;
            // 
            // lblCtrlSetValue
            // 
            this.lblCtrlSetValue.Location = new System.Drawing.Point(34, 120);
            this.lblCtrlSetValue.Name = "lblCtrlSetValue";
            this.lblCtrlSetValue.Size = new System.Drawing.Size(72, 14);
            this.lblCtrlSetValue.TabIndex = 6;
            this.lblCtrlSetValue.Text = "赋值字段值：";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(198, 192);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(55, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "赋值";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(274, 192);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(55, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "退出";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtSetValue
            // 
            this.txtSetValue.Location = new System.Drawing.Point(119, 117);
            this.txtSetValue.Name = "txtSetValue";
            this.txtSetValue.Size = new System.Drawing.Size(210, 21);
            this.txtSetValue.TabIndex = 10;
            // 
            // btnFilter
            // 
            this.btnFilter.Location = new System.Drawing.Point(119, 49);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnFilter.Size = new System.Drawing.Size(210, 21);
            this.btnFilter.TabIndex = 11;
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // checkEdit1
            // 
            this.checkEdit1.EditValue = true;
            this.checkEdit1.Location = new System.Drawing.Point(32, 157);
            this.checkEdit1.Name = "checkEdit1";
            this.checkEdit1.Properties.Caption = "忽略已赋值的扣除地类编码";
            this.checkEdit1.Size = new System.Drawing.Size(189, 19);
            this.checkEdit1.TabIndex = 12;
            this.checkEdit1.CheckedChanged += new System.EventHandler(this.checkEdit1_CheckedChanged);
            // 
            // FrmAssignKCDLBM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(364, 230);
            this.Controls.Add(this.checkEdit1);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.txtSetValue);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblCtrlSetValue);
            this.Controls.Add(this.cboSetFld);
            this.Controls.Add(this.labelCtrlSetFld);
            this.Controls.Add(this.labelCtrlFilter);
            this.Controls.Add(this.cboLayer);
            this.Controls.Add(this.labelControl1);
            this.Name = "FrmAssignKCDLBM";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "扣除地类编码赋值";
            this.Load += new System.EventHandler(this.FrmAssignKCDLBM_Load);
            ((System.ComponentModel.ISupportInitialize)(this.cboLayer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboSetFld.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSetValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnFilter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
