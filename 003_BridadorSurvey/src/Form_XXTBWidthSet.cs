/*
 * Fills a numeric width field on polygon features of a chosen map layer with a width estimated
 * from each polygon's area and perimeter. The button handler checks the layer, its feature class
 * and the filter, then stores the overwrite choice and the layer name in fields. It hands a new
 * thread running SetLineWidth, with an argument array of feature class, filter and field name, to
 * FormProgress, which is shown as a modal dialog. SetLineWidth calls UpdateWidth, which selects
 * the matching records, gets widths from GetWidth and writes them through a batch update buffer.
 * The worker reports back only through the process environment variable "ErrorMsg", which the
 * handler clears before the dialog and reads after it closes.
 */
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.PluginEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public class Form_XXTBWidthSet : XtraForm
    {
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ButtonEdit btEdit_Exp;
        private DevExpress.XtraEditors.SimpleButton btn_SetWidthInLin;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.ComboBoxEdit comboBox_DataType;
        private DevExpress.XtraEditors.CheckEdit check_Overlay;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditLyr;
        /// <summary>
        /// Filter text saved when the "路面范围" layer is chosen, so it can be put back when "地类图斑" is
        /// chosen again.
        /// </summary>
        private string m_strCurExp = "";
        /// <summary>
        /// Layer name copied in the click handler; the worker thread uses it only in log and error
        /// messages.
        /// </summary>
        private string m_strCurLyrName = "";
        /// <summary>
        /// True when the overlay box is unchecked; UpdateWidth then skips records whose current
        /// value parses as a number above zero.
        /// </summary>
        private bool m_bKeepOldValue = false;
        private System.ComponentModel.IContainer components = null;

        public Form_XXTBWidthSet()
        {
            InitializeComponent();
            // Selects the second item of the data type list, "三调".
            comboBox_DataType.SelectedIndex = 1;
        }

        /// <summary>
        /// Opens the platform's query expression dialog on the chosen layer, seeded with the
        /// current filter, and copies the dialog's SqlExpress back into the filter box after it
        /// closes.
        /// </summary>
        private void btEdit_Exp_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            string curExp = this.btEdit_Exp.Text;
            Map curMap = BaseGlobalOper.bridadorGetCurMap(null);
            MapLayer curLyr = BaseGlobalOper.bridadorMapCurGetLayer(comboBoxEditLyr.Text);
            if (curLyr==null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("{0}图层不存在!", comboBoxEditLyr.Text));
                return;
            }
            MapGIS.Desktop.UI.Controls.QueryExpressForm queryForm = new MapGIS.Desktop.UI.Controls.QueryExpressForm(curLyr, curExp);
            queryForm.ShowDialog();
            this.btEdit_Exp.Text = queryForm.SqlExpress;
        }

        private void btn_SetWidthInLin_Click(object sender, EventArgs e)
        {
            MapLayer curLyr = BaseGlobalOper.bridadorMapCurGetLayer(comboBoxEditLyr.Text);
            if (curLyr == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("{0}图层不存在!", comboBoxEditLyr.Text));
                return;
            }
            string strExce = this.btEdit_Exp.Text;
            // An empty filter is accepted only for the "路面范围" layer, whose filter box is hidden.
            if (string.IsNullOrWhiteSpace(strExce) && !comboBoxEditLyr.Text.Contains("路面范围"))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("筛选条件不得为空!");
                return;
            }
            if (comboBoxEditLyr.Text.Contains("路面范围"))
            {
                // Clearing the box makes the captured filter empty, so UpdateWidth selects every
                // record of this layer.
                this.btEdit_Exp.Text = "";
            }
            //显示图层
            curLyr.State = LayerState.Visible;
            // Field to write: "线状地物宽度" by default and for "地类图斑", "宽度" for "路面范围".
            string strFldName = "线状地物宽度";
            if (comboBoxEditLyr.Text.Contains("地类图斑"))
            {
                strFldName = "线状地物宽度";
            }
            else if (comboBoxEditLyr.Text.Contains("路面范围"))
            {
                strFldName = "宽度";
            }

            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(comboBoxEditLyr.Text);
            if (sfcls==null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("{0}图层不存在!", comboBoxEditLyr.Text));
                return;
            }
            // Reset before the worker starts so a message left by an earlier run is not reported
            // again.
            Environment.SetEnvironmentVariable("ErrorMsg", "");
            m_strCurLyrName = this.comboBoxEditLyr.Text;
            // Read here on the UI thread and stored in a field, because the worker reads it
            // through UpdateWidth.
            m_bKeepOldValue = check_Overlay.CheckState == System.Windows.Forms.CheckState.Unchecked;
            ParameterizedThreadStart thdStart = new ParameterizedThreadStart(SetLineWidth);
            Thread thd = new Thread(thdStart);
            string strCurExp = this.btEdit_Exp.Text;
            // Order matters: SetLineWidth reads index 0 as the feature class, index 1 as the
            // filter and index 2 as the field name.
            object[] obj = new object[3] { sfcls, strCurExp, strFldName };
            
            string strTitle = string.Format("{0}[{1}]赋值进程中", this.comboBoxEditLyr.Text, strFldName);
            FormProgress frm = new FormProgress(strTitle, thd, obj);
            frm.ShowDialog();
            //提示错误信息
            string strShow = Environment.GetEnvironmentVariable("ErrorMsg");
            if (string.IsNullOrWhiteSpace(strShow) == true)
            {
                //提示
                DevExpress.XtraEditors.XtraMessageBox.Show("赋值完毕");
            }
            else
            {
                strShow = strShow.Trim(new char[] { ';' });
                DevExpress.XtraEditors.XtraMessageBox.Show(strShow);
            }
            this.btEdit_Exp.Text = strCurExp;
        }

        /// <summary>
        /// Thread entry point: it validates the argument array, runs UpdateWidth, and sets
        /// "ErrorMsg" to a failure message or to empty on success; each early return leaves its own
        /// message there.
        /// </summary>
        private void SetLineWidth(object obj)
        {
            object[] pObj = obj as object[];
            if (pObj==null)
            {
                Environment.SetEnvironmentVariable("ErrorMsg", "获取赋值参数失败");
                return;
            }
            SFeatureCls sfcls = pObj[0] as SFeatureCls;
            if (sfcls==null)
            {
                Environment.SetEnvironmentVariable("ErrorMsg", "获取图层失败");
                return;
            }
            string strExce = "";
            if (pObj[1]!=null)
            {
                strExce = pObj[1].ToString();
            }
            string strFldName = "";
            if (pObj[2] != null)
            {
                strFldName = pObj[2].ToString();
            }
            if (strFldName==null||strFldName=="")
            {
                Environment.SetEnvironmentVariable("ErrorMsg", "获取赋值字段失败!");
                return;
            }
            DebugTool.yDebugStr("开始赋值:" + m_strCurLyrName);
            bool bl = UpdateWidth(sfcls, strFldName, strExce);
            if (bl == false)
            {
                string msg = string.Format("{0}{1}{2}",m_strCurLyrName,strFldName, "赋值失败");
                DebugTool.yDebugStr(msg);
                Environment.SetEnvironmentVariable("ErrorMsg", msg);
            }
            else
            {
                Environment.SetEnvironmentVariable("ErrorMsg", "");
            }
            DebugTool.yDebugStr("赋值过程结束");
        }
        /// <summary>
        /// Returns true when the class has no features or when all queued rows were flushed or none
        /// needed writing. Returns false when the field is missing or is not int or float, when no
        /// record matches strExp, or when the flush fails.
        /// </summary>
        private bool UpdateWidth(SFeatureCls sfcls,string strFldName, string strExp = "")
        {
            if (sfcls==null)
            {
                DebugTool.yDebugStr("简单要素类打开失败!");
                return false;
            }
            // An empty feature class counts as success, so no error is shown for it.
            if (sfcls.Count==0)
            {
                DebugTool.yDebugStr("简单要素类无数据!");
                return true;
            }
            if (strFldName==null||strFldName=="")
            {
                DebugTool.yDebugStr("赋值字段设置无效!");
                return false ;
            }
            int nIndex = BaseFldOper.bridadorGetFieldNo(sfcls, strFldName, false);
            if (nIndex < 0)
            {
                DebugTool.yDebugStr("当前图层中不存在字段:" + strFldName);
                return false;
            }
            Fields flds = sfcls.Fields;
            if (flds!=null)
            {
                //宽度字段可以为int 也可以是 double类型
                var fld = flds.GetItem(nIndex);
                if (fld!=null)
                {
                    // Only int and float fields are accepted; on this early return the field and
                    // the field collection are disposed just as on the normal path.
                    if (fld.FieldType != FieldType.ftInt && fld.FieldType!= FieldType.ftFloat)
                    {
                        DebugTool.yDebugStr("赋值字段类型错误,请检查");
                        fld.Dispose();
                        flds.Dispose();
                        return false;
                    }
                    fld.Dispose();
                }
              
                flds.Dispose();
            }
            
            bool bl = false;
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.UpdateCursor;
            queryDef.Filter = strExp;
            // An update cursor over the records that match the filter; an empty filter is passed
            // straight to Filter.
            RecordSet rd = sfcls.Select(queryDef);
            // No matching record is treated as a failure, unlike an empty feature class.
            if (rd == null||rd.Count==0)
            {
                DebugTool.yDebugStr("不存在符合条件的记录!");
                queryDef.Dispose();
                if (rd != null)
                {
                    rd.Detach();
                    rd.Dispose();
                }
                return false;
            }
            short[] fldIndex = new short[1] { (short)nIndex };
            DebugTool.yDebugStrTime("开始赋值!");
            FormProgress.SetTipInfo("正在赋值");
            // Batch buffer for the single target field; rows queued with AddRow are written only
            // by FlushBuff.
            UpdateBuffer updateBuf = sfcls.BatUpdateAtt(fldIndex);
            int nCount = 0;
            bool bR=rd.MoveFirst();
            while(!rd.IsBOF && !rd.IsEOF)
            {
                Record record = rd.Att;
                if (record==null)
                {
                    rd.MoveNext();
                    continue;
                }
                string strOldValue = record.GetFldToStr(strFldName);
                double dOldValue = 0.0;
                // With keep-old on, a value such as "3.5" skips the record. Empty text,
                // non-numbers, 0 or negative values get a new width.
                if (m_bKeepOldValue && !string.IsNullOrWhiteSpace(strOldValue) &&
                    double.TryParse(strOldValue, out dOldValue) && dOldValue > 0)
                {
                    rd.MoveNext();
                    continue;
                }
                GeoPolygon geoPolygon = rd.Geometry as GeoPolygon;
                double dWidth = 0.0;
                if (geoPolygon==null)
                {
                    // For a multi-part geometry, the first part whose width comes out positive is
                    // used; if no part does, 0 is written.
                    GeoPolygons geoPolygons = rd.Geometry as GeoPolygons;
                    if (geoPolygons!=null&& geoPolygons.Count>0)
                    {
                        int nCount1 = geoPolygons.Count;
                        for (int i=0;i<nCount1;i++)
                        {
                            if (geoPolygons[i]==null)
                            {
                                continue;
                            }
                            dWidth = GetWidth(geoPolygons[i]);
                            if (dWidth>0.0)
                            {
                                break;
                            }
                        }
                    }                    
                }
                else
                {
                    dWidth = GetWidth(geoPolygon);
                }
                dWidth = BaseMathOper.KeepPoint(dWidth, 1);
                object[] objFldValus = new object[1] { dWidth };
                // Keyed by the record's current ID, with values in the order of fldIndex.
                updateBuf.AddRow(rd.CurrentID, objFldValus);
                nCount++;
                rd.MoveNext();
            }
            // Nothing queued means nothing to write, which is reported as success without a flush.
            if (nCount>0)
            {
                bl = updateBuf.FlushBuff();
            }
            else
            {
                bl = true;
            }
           
            updateBuf.Dispose();
            if (bl == true)
            {
                DebugTool.yDebugStrTime("赋值完毕");
            }
            queryDef.Dispose();
            if (rd!=null)
            {
                rd.Detach();
                rd.Dispose();
            }
            return bl;
        }

        /// <summary>
        /// Treats the polygon as a rectangle with the same area A and perimeter P, whose sides are
        /// the roots of x² − (P/2)x + A = 0, and takes the smaller positive root as the width. For
        /// a 100 by 4 rectangle, A = 400 and P = 208, so the discriminant P²/4 − 4A is 10816 − 1600
        /// = 9216, its root is 96, and the roots (104 ± 96)/2 are 100 and 4, giving 4.
        /// </summary>
        private double GetWidth(GeoPolygon Gp)
        {
            if (Gp==null)
            {
                return 0.0;
            }
            double dArea = Gp.CalArea();
            double dPerimeter = Gp.CalPerimeter();
            double dWidth = 0.0;
            double value1 = 0.0;
            double value2 = 0.0;
            // A zero perimeter returns 0 before A/P could be taken below.
            if (dPerimeter == 0)
            {
                return dWidth;
            }
            // A negative discriminant means the shape is more compact than a square of that area.
            // For a circle of radius 1 (A = π, P = 2π), π² − 4π < 0, so A/P is used, giving 0.5.
            if (dPerimeter * dPerimeter / 4 - 4 * dArea >= 0)
            {
                value1 = (dPerimeter / 2 + System.Math.Sqrt(dPerimeter * dPerimeter / 4 - 4 * dArea)) / 2;
                value2 = (dPerimeter / 2 - System.Math.Sqrt(dPerimeter * dPerimeter / 4 - 4 * dArea)) / 2;
                if (value1 < value2)
                {
                    if (value1 > 0)
                    {
                        dWidth = value1;
                    }
                }
                else
                {
                    if (value2 > 0)
                    {
                        dWidth = value2;
                    }
                }
            }
            else
            {
                dWidth = dArea / dPerimeter;
            }
            return dWidth;
        }

        /// <summary>
        /// Presets the filter for the chosen survey: "三调" tests the field "地类编码" against eight
        /// codes, and "二调" tests "DLBM" against five; any other text clears the filter.
        /// </summary>
        private void comboBox_DataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            string strExce = "";
            if (comboBox_DataType.Text.Contains("三调"))
            {
                strExce = string.Format("{0} = '{1}' or {0} = '{2}' or {0} = '{3}' or {0} = '{4}' or {0}='{5}' or {0} = '{6}' or {0} = '{7}' or {0}='{8}'",
                    "地类编码", 1001, 1003, 1004, 1006, 1009, 1107, "1107A", 1002);
            }
            if (comboBox_DataType.Text.Contains("二调"))
            {
                strExce = string.Format("{0} = '{1}' or {0} = '{2}' or {0} = '{3}' or {0} = '{4}' or {0} = '{5}'",
                  "DLBM", 101, 102, 104, 107, 117);
            }
            this.btEdit_Exp.Text = strExce;
        }

        /// <summary>
        /// Switching to "路面范围" hides the filter row and stashes its text. Switching back to "地类图斑"
        /// shows the row again and restores the stashed text, replacing whatever the box held.
        /// </summary>
        private void comboBoxEditLyr_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxEditLyr.Text.Contains("地类图斑"))
            {
                labelControl2.Visible = true;
                this.btEdit_Exp.Visible = true;
                this.btEdit_Exp.Text = m_strCurExp;
            }
            else if (comboBoxEditLyr.Text.Contains("路面范围"))
            {
                labelControl2.Visible = false;
                this.btEdit_Exp.Visible = false;
                this.m_strCurExp = this.btEdit_Exp.Text;
                this.btEdit_Exp.Text = "";
            }
        }

        /// <summary>
        /// Disposes the designer container only when called with disposing true, then lets the base
        /// form release its own resources.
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
        /// The overlay box starts checked, so existing widths are overwritten by default, and the
        /// layer list starts on "地类图斑" with the filter row visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.btEdit_Exp = new DevExpress.XtraEditors.ButtonEdit();
            this.btn_SetWidthInLin = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.comboBox_DataType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.check_Overlay = new DevExpress.XtraEditors.CheckEdit();
            this.comboBoxEditLyr = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.btEdit_Exp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox_DataType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.check_Overlay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditLyr.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(49, 33);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(52, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "赋值图层:";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(49, 99);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(52, 14);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "筛选条件:";
            // 
            // btEdit_Exp
            // 
            this.btEdit_Exp.Location = new System.Drawing.Point(120, 96);
            this.btEdit_Exp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btEdit_Exp.Name = "btEdit_Exp";
            this.btEdit_Exp.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btEdit_Exp.Size = new System.Drawing.Size(184, 21);
            this.btEdit_Exp.TabIndex = 3;
            this.btEdit_Exp.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btEdit_Exp_ButtonClick);
            // 
            // btn_SetWidthInLin
            // 
            this.btn_SetWidthInLin.Location = new System.Drawing.Point(247, 131);
            this.btn_SetWidthInLin.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btn_SetWidthInLin.Name = "btn_SetWidthInLin";
            this.btn_SetWidthInLin.Size = new System.Drawing.Size(57, 20);
            this.btn_SetWidthInLin.TabIndex = 4;
            this.btn_SetWidthInLin.Text = "赋值";
            this.btn_SetWidthInLin.Click += new System.EventHandler(this.btn_SetWidthInLin_Click);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(49, 65);
            this.labelControl3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(52, 14);
            this.labelControl3.TabIndex = 5;
            this.labelControl3.Text = "数据类型:";
            // 
            // comboBox_DataType
            // 
            this.comboBox_DataType.Location = new System.Drawing.Point(120, 63);
            this.comboBox_DataType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboBox_DataType.Name = "comboBox_DataType";
            this.comboBox_DataType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBox_DataType.Properties.Items.AddRange(new object[] {
            "二调",
            "三调"});
            this.comboBox_DataType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.comboBox_DataType.Size = new System.Drawing.Size(184, 21);
            this.comboBox_DataType.TabIndex = 6;
            this.comboBox_DataType.SelectedIndexChanged += new System.EventHandler(this.comboBox_DataType_SelectedIndexChanged);
            // 
            // check_Overlay
            // 
            this.check_Overlay.EditValue = true;
            this.check_Overlay.Location = new System.Drawing.Point(49, 129);
            this.check_Overlay.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.check_Overlay.Name = "check_Overlay";
            this.check_Overlay.Properties.Caption = "是否覆盖";
            this.check_Overlay.Size = new System.Drawing.Size(75, 19);
            this.check_Overlay.TabIndex = 7;
            // 
            // comboBoxEditLyr
            // 
            this.comboBoxEditLyr.EditValue = "地类图斑";
            this.comboBoxEditLyr.Location = new System.Drawing.Point(120, 26);
            this.comboBoxEditLyr.Name = "comboBoxEditLyr";
            this.comboBoxEditLyr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditLyr.Properties.Items.AddRange(new object[] {
            "地类图斑",
            "路面范围"});
            this.comboBoxEditLyr.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.comboBoxEditLyr.Size = new System.Drawing.Size(184, 21);
            this.comboBoxEditLyr.TabIndex = 9;
            this.comboBoxEditLyr.SelectedIndexChanged += new System.EventHandler(this.comboBoxEditLyr_SelectedIndexChanged);
            // 
            // Form_XXTBWidthSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(365, 171);
            this.Controls.Add(this.comboBoxEditLyr);
            this.Controls.Add(this.check_Overlay);
            this.Controls.Add(this.comboBox_DataType);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.btn_SetWidthInLin);
            this.Controls.Add(this.btEdit_Exp);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_XXTBWidthSet";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "线状地物宽度赋值";
            ((System.ComponentModel.ISupportInitialize)(this.btEdit_Exp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox_DataType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.check_Overlay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditLyr.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
