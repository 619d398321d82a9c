/*
 * Assigns 耕地坡度级别 on a user-chosen polygon layer from the 坡度图 layer's 坡度级别, using the grade that
 * covers the most area. The OK handler checks the layers and fields, then starts go_UpdateGdpdj on
 * a thread handed to a modal progress dialog. The worker intersects the two layers in a temporary
 * database. GetPdj sums piece areas per source feature for grades 1–5, limited to land codes 0101,
 * 0102 and 0103, and HandlePdjb turns each sum into a winning grade in m_dicOidGdpdj. UpdatePdj
 * then batch-writes those grades. Failure text reaches the UI thread through a process environment
 * variable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using MapGIS.GeoDataBase;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoObjects.Att;

namespace Bridador.Survey
{
    public class FrmUpdateGdpdjEx : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// InitializeComponent must run first so that comboBoxEdit1 exists; the layer combo built
        /// next takes its place.
        /// </summary>
        public FrmUpdateGdpdjEx()
        {
            InitializeComponent();
            InitLayerSelectCbo();
        }
        #region 参数

        //新数据耕地图斑数据源
        private SFeatureCls m_sfclsDltb = null;

        //叠加图层（坡度图或者耕地等别图）数据源
        private SFeatureCls m_sfclsPdtOrGddb = null;

        /// <summary>
        /// Copied from the checkbox when the worker starts. When true, features that already have a
        /// grade are assigned again.
        /// </summary>
        private bool m_bClear = false;

        /// <summary>
        /// Name of the overlay layer looked up in the current document.
        /// </summary>
        String _strOverlayName = "坡度图";
        /// <summary>
        /// Grade field on the overlay layer; the intersection result carries it too.
        /// </summary>
        String _strOverlayField = "坡度级别";
        /// <summary>
        /// Target field on the chosen layer; its value in the intersection result decides whether a
        /// piece is skipped.
        /// </summary>
        String _strDltbLyrField = "耕地坡度级别";
        #endregion
        /// <summary>
        /// Puts the layer combo exactly where the hidden designer combo sits, so the designer
        /// layout sets its position and size.
        /// </summary>
        private void FrmUpdateGdpdjEx_Load(object sender, EventArgs e)
        {
            Point location = comboBoxEdit1.Location;
            layerSelectCbo1.Location = location;
            layerSelectCbo1.Size = comboBoxEdit1.Size;
        }

        /// <summary>
        /// Feature OID to grade text ("1" to "5"). It is cleared by btnOK_Click, filled by
        /// HandlePdjb and read by UpdatePdj.
        /// </summary>
        Dictionary<long, String> m_dicOidGdpdj = new Dictionary<long, String>();
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Cleared so that grades from an earlier run are not written again.
            m_dicOidGdpdj.Clear();
            //获取数据源
            String strDltbLyrName = layerSelectCbo1.Text;

            m_sfclsDltb = BaseGlobalOper.bridadorMapCurGetSfcls(strDltbLyrName);
            if (null == m_sfclsDltb)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(String.Format("缺少{0}图层！", strDltbLyrName), "提示");
                return;
            }

            m_sfclsPdtOrGddb = BaseGlobalOper.bridadorMapCurGetSfcls(_strOverlayName);
            if (null == m_sfclsPdtOrGddb)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(String.Format("缺少{0}图层！", _strOverlayName), "提示");
                return;
            }


            // The chosen layer needs its land code, the target field and mpArea, because the
            // overlay copies these attributes into the result.
            if (null == m_sfclsDltb.Fields.GetItem("地类编码") || null == m_sfclsDltb.Fields.GetItem(_strDltbLyrField)
                || null == m_sfclsDltb.Fields.GetItem("mpArea"))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(String.Format("{0}缺少必要字段{1}或{2}或{3}！", strDltbLyrName, "mpArea", "地类编码", _strDltbLyrField), "提示");
                return;
            }

            if (null == m_sfclsPdtOrGddb.Fields.GetItem(_strOverlayField))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(String.Format("{0}缺少必要字段{1}！", _strOverlayName, _strOverlayField), "提示");
                return;
            }

            //线程
            System.Threading.Thread pThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(go_UpdateGdpdj));
            // ShowDialog below is modal, so the code after it runs only once the progress dialog
            // closes.
            FormProgress frm = new FormProgress(String.Format("{0}赋值", _strDltbLyrField), pThread, null);
            // Environment variables carry text between threads: ThreadStatus holds the progress
            // caption, and the result variable is reset to empty so that only this run's failure
            // text can appear.
            Environment.SetEnvironmentVariable("ThreadStatus", String.Format("{0}赋值中，请稍后...", _strDltbLyrField));
            Environment.SetEnvironmentVariable("耕地坡度OR耕地等别赋值结果", "");
            frm.ShowDialog();

            // An empty result variable selects the first message; otherwise the second message is
            // shown with the variable's text appended.
            if (String.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("耕地坡度OR耕地等别赋值结果")))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(String.Format("{0}赋值完成。{1}",_strDltbLyrField, Environment.GetEnvironmentVariable("耕地坡度OR耕地等别赋值结果")));
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(String.Format("{0}赋值失败：{1}",_strDltbLyrField, Environment.GetEnvironmentVariable("耕地坡度OR耕地等别赋值结果")));
            }
        }


        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitLayerSelectCbo()
        {

            // Built in code rather than in InitializeComponent. The filter limits the list to
            // polygon simple feature classes, and it is bound to the current document when one
            // exists.
            layerSelectCbo1 = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectCbo1.Properties)).BeginInit();

            this.layerSelectCbo1.Location = new System.Drawing.Point(95, 6);
            this.layerSelectCbo1.Name = "layerSelectCbo1";
            this.layerSelectCbo1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.layerSelectCbo1.Size = new System.Drawing.Size(380, 20);
            this.layerSelectCbo1.TabIndex = 15;
            this.layerSelectCbo1.Visible = true;
            this.layerSelectCbo1.CanEdit=false;

            this.Controls.Add(this.layerSelectCbo1);

            ((System.ComponentModel.ISupportInitialize)(this.layerSelectCbo1.Properties)).EndInit();

            this.layerSelectCbo1.Filter = "面简单要素类|sfclsr";
            this.layerSelectCbo1.SelectedIndexChanged += new System.EventHandler(this.LayerSelectCbo1_SelectedIndexChanged);
            this.layerSelectCbo1.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            MapGIS.GeoMap.Document pDoc = BaseGlobalOper.bridadorGetCurDocumet(null);
            if (pDoc != null)
            {
                layerSelectCbo1.Document = pDoc;
            }
        }
        private void LayerSelectCbo1_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// The grades are computed first and then written. UpdatePdj runs even when GetPdj reports
        /// failure, but it returns at once when no grade was computed.
        /// </summary>
        private void go_UpdateGdpdj(object parm)
        {
            m_bClear = checkEditClear.Checked;

            if (m_sfclsDltb == null || m_sfclsPdtOrGddb == null)
                return;

            DebugTool.yDebugStrTime(String.Format("{0}赋值 开始",_strDltbLyrField));
            if (GetPdj())
            {
                FlowOper.SetCurFlowStatus(FlowOper.Success);
            }
            else
            {
                FlowOper.SetCurFlowStatus(FlowOper.Fail);
            }
            UpdatePdj();
            DebugTool.yDebugStrTime(String.Format("{0}赋值 结束", _strDltbLyrField));
        }
        private bool GetPdj()
        {
            bool bRst = false;
            // On failure, the result variable is set so the dialog reports the error.
            DataBase pTempDB = DataBase.OpenTempDB();
            if (pTempDB == null)
            {
                DebugTool.yDebugStrTime("打开临时库失败！");
                Environment.SetEnvironmentVariable("耕地坡度OR耕地等别赋值结果", "创建临时库失败");
                return false;
            }
            Dictionary<long, Double[]> m_dicOidAreaArr = new Dictionary<long, Double[]>();
            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.CursorTypeDynamic;

            // Intersection that keeps class 1 (the layer being assigned) attributes; pieces with
            // no match get null attributes.
            SPOverlayOption pOption = new SPOverlayOption();
            pOption.OverlayType = OverlayType.overlayIntersection;
            pOption.AttOptType = OverlayAttOptType.oaotFromClass1;
            pOption.InfoOptType = OverlayInfoOptType.oiotNoMatchedNull;

            SpatialAnalysis pAnalysis = new SpatialAnalysis();
            pAnalysis.ShowBar = false;
            // Overlay tolerance of 0.001 in the layers' coordinate units.
            pAnalysis.Tolerance = 0.001;

            SFeatureCls resultCls = new SFeatureCls(pTempDB);
            // A new GUID names the result class, so repeated runs don't collide in the temporary
            // database.
            int iRst = resultCls.Create(Guid.NewGuid().ToString(), MapGIS.GeoObjects.GeomType.enumGTAre, 0, 0, null);
            pAnalysis.SP_OverLay(m_sfclsDltb, m_sfclsPdtOrGddb, resultCls, pOption);

            if (resultCls.Count > 0)
            {
                Fields fields = resultCls.Fields;
                if (null != fields)
                {
                    int iFld = BaseFldOper.bridadorGetFieldNo(fields, "mpArea", false);
                    int iFld2 = BaseFldOper.bridadorGetFieldNo(fields, _strDltbLyrField, false);
                    int iFld3 = BaseFldOper.bridadorGetFieldNo(fields, _strOverlayField, false);
                    // GIS_FID_Class1 is read as the OID of the source feature a piece came from.
                    int iFld4 = BaseFldOper.bridadorGetFieldNo(fields, "GIS_FID_Class1", false);
                    if (iFld >= 0 && iFld2 >= 0 && iFld3 >= 0 && iFld4 >= 0)
                    {
                        // Only pieces whose source land code is 0101, 0102 or 0103 are summed.
                        String strWhere = String.Format("{0} = '0101'  or {0} = '0102' or {0} = '0103' ", "地类编码");
                        pQueryDef.Filter = strWhere;
                        RecordSet pSet2 = resultCls.Select(pQueryDef);
                        if (null != pSet2 && pSet2.Count > 0)
                        {
                            MapGIS.GeoObjects.Att.Record attRcd = null;
                            Int64 currentOID = 0;
                            Object pValue = null;
                            Object objTmp = null;
                            String tmpValue = "";
                            String strTmp = "";
                            Int64 fromOID = 0;
                            Int32 pIndex = 0;
                            double dValueTmp = 0;
                            for (Boolean bOp = pSet2.MoveFirst(); bOp && !pSet2.IsBOF && !pSet2.IsEOF; bOp = pSet2.MoveNext())
                            {
                                attRcd = pSet2.Att;
                                currentOID = pSet2.CurrentID;
                                if (currentOID <= 0)
                                    continue;


                                //不覆盖的情况
                                pValue = attRcd.get_FldVal(iFld2);
                                // Without the clear option, a piece whose source already has a
                                // non-blank grade is skipped, so that feature keeps its value.
                                if (!m_bClear && pValue != null)
                                {
                                    tmpValue = pValue.ToString();
                                    if (!String.IsNullOrWhiteSpace(tmpValue))
                                        continue;
                                }

                                //取值
                                pValue = attRcd.get_FldVal(iFld4);
                                if (pValue == null)
                                    continue;

                                strTmp = pValue.ToString();
                                Int64.TryParse(strTmp, out fromOID);
                                if (fromOID <= 0)
                                    continue;

                                pValue = null;
                                tmpValue = "";
                                pValue = attRcd.get_FldVal(iFld3);
                                if (pValue == null)
                                    continue;

                                tmpValue = pValue.ToString();
                                Int32.TryParse(tmpValue, out pIndex);
                                // Only grades 1 to 5 are counted; grade g is summed into slot g−1.
                                if (pIndex < 1 || pIndex > 5)
                                    continue;

                                pValue = null;
                                tmpValue = "";
                                pValue = attRcd.get_FldVal(iFld);
                                if (pValue == null)
                                    continue;

                                tmpValue = pValue.ToString();
                                Double.TryParse(tmpValue, out dValueTmp);

                                // For example, pieces of feature 12 with grade 2 area 30, grade 3
                                // area 50 and grade 2 area 25 give [0,55,50,0,0].
                                if (m_dicOidAreaArr.ContainsKey(fromOID))
                                {
                                    objTmp = m_dicOidAreaArr[fromOID];
                                    if (objTmp != null)
                                    {
                                        Double[] arrTmp = objTmp as Double[];
                                        arrTmp[pIndex - 1] = arrTmp[pIndex - 1] + dValueTmp;
                                        m_dicOidAreaArr[fromOID] = arrTmp;
                                    }
                                }
                                else
                                {
                                    Int32 iarrLeng = 5;
                                    Double[] arrTmp = new Double[iarrLeng];
                                    for (Int32 j = 0; j < iarrLeng; j++)
                                    {
                                        arrTmp[j] = 0.0;
                                    }

                                    arrTmp[pIndex - 1] = dValueTmp;
                                    m_dicOidAreaArr.Add(fromOID, arrTmp);
                                }
                            }

                            foreach (var kv in m_dicOidAreaArr)
                            {
                                HandlePdjb(kv.Key, kv.Value);
                            }
                        }
                    }
                }
            }
            // True once the temporary database opened, even if the overlay produced no pieces.
            bRst = true;
            pOption.Dispose();
            pAnalysis.Dispose();
            resultCls.Close();
            resultCls.Dispose();

            // The result class is closed and disposed before the temporary database is freed.
            DataBase.FreeTempDB(pTempDB);
            m_dicOidAreaArr.Clear();
            m_dicOidAreaArr = null;

            return bRst;
        }
        /// <summary>
        /// 处理坡度分级
        /// </summary>
        private void HandlePdjb(Int64 lOid, Double[] dAreaTmp)
        {
            // Turns one feature's five area sums into the grade with the largest area.
            if (lOid < 0 || dAreaTmp == null)
                return;

            int i_len = dAreaTmp.Length;
            if (i_len != 5)
                return;

            Int32 iArreindex = 0; ;
            Double dvalueMax = 0.0;
            // Zero or negative sums are ignored, and a strict > keeps the lower grade on a tie.
            // [0,55,50,0,0] gives grade 2, and all zeros gives no entry.
            for (int i = 0; i < i_len; i++)
            {
                if (dAreaTmp[i] <= 0)
                    continue;

                if (dAreaTmp[i] > dvalueMax)
                {
                    dvalueMax = dAreaTmp[i];
                    iArreindex = i + 1;
                }
            }

            if (iArreindex > 0)
            {
                m_dicOidGdpdj.Add(lOid, iArreindex.ToString());
            }
        }

        /// <summary>
        /// 更新坡度级别/耕地等别字段
        /// </summary>
        private void UpdatePdj()
        {
            // Writes the grades collected in m_dicOidGdpdj into the target field of the chosen
            // layer.
            if (m_sfclsDltb == null)
                return;

            if (m_dicOidGdpdj.Count <= 0)
                return;

            int iFld3 = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, _strDltbLyrField, false);

            if (iFld3 < 0)
                return;

            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.CursorTypeDynamic;

            // Same land-code filter as GetPdj, so only cultivated features are visited.
            String strWhere = String.Format("{0} = '0101'  or {0} = '0102' or {0} = '0103' ", "地类编码");
            pQueryDef.Filter = strWhere;
            RecordSet pSet = m_sfclsDltb.Select(pQueryDef);

            if (null == pSet || pSet.Count <= 0)
                return;

            MapGIS.GeoObjects.Att.Record attRcd = null;
            Int64 currentOID = 0;

            String strVal = null;

            //短整型                        
            Int16[] FldIdxAry = new Int16[1];
            FldIdxAry[0] = (Int16)iFld3;
            // The batch buffer covers just the target field; rows are queued by OID and written at
            // the flush.
            UpdateBuffer pUpBuffer = m_sfclsDltb.BatUpdateAtt(FldIdxAry);
            for (Boolean bOp = pSet.MoveFirst(); bOp && !pSet.IsBOF && !pSet.IsEOF; bOp = pSet.MoveNext())
            {
                currentOID = pSet.CurrentID;
                if (currentOID < 0)
                    continue;

                attRcd = pSet.Att;

                // Features without a computed grade are not queued, so their field is left
                // unchanged.
                if (m_dicOidGdpdj.TryGetValue(currentOID, out strVal))
                {
                    object[] FldValAry = new object[1];
                    FldValAry[0] = strVal;
                    pUpBuffer.AddRow(currentOID, FldValAry);
                }
            }

            //脏缓冲区写入数据库
            Boolean bRet = pUpBuffer.FlushBuff();
            // The buffer is flushed before the cursor and query are released.
            pQueryDef.Dispose();
            pSet.Detach();
            pSet.Dispose();

            pUpBuffer.Dispose();
        }

        /// <summary>
        /// 清理资源
        /// </summary>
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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.checkEditClear = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditClear.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkEditClear
            // 
            this.checkEditClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEditClear.Location = new System.Drawing.Point(13, 102);
            this.checkEditClear.Name = "checkEditClear";
            this.checkEditClear.Properties.Caption = "若已赋值，是否清除重新赋值";
            this.checkEditClear.Size = new System.Drawing.Size(184, 19);
            this.checkEditClear.TabIndex = 43;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(8, 66);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(72, 14);
            this.labelControl1.TabIndex = 44;
            this.labelControl1.Text = "待赋值图层：";
            // 
            // comboBoxEdit1
            // 
            this.comboBoxEdit1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxEdit1.Location = new System.Drawing.Point(82, 63);
            this.comboBoxEdit1.Name = "comboBoxEdit1";
            this.comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit1.Size = new System.Drawing.Size(476, 20);
            this.comboBoxEdit1.TabIndex = 45;
            this.comboBoxEdit1.Visible = false;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(7, 23);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(552, 14);
            this.labelControl2.TabIndex = 46;
            this.labelControl2.Text = "坡度图图层和待赋值图层叠加后，采用面积最大值的计算方式，给待赋值图层的耕地坡度级别字段赋值。";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(402, 98);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 48;
            this.btnOK.Text = "赋值";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(483, 98);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 49;
            this.btnCancel.Text = "退出";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.labelControl2);
            this.groupBox1.Location = new System.Drawing.Point(6, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(562, 54);
            this.groupBox1.TabIndex = 50;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "功能说明";
            // 
            // FrmUpdateGdpdjEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(570, 133);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.comboBoxEdit1);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.checkEditClear);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmUpdateGdpdjEx";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "耕地坡度级别赋值";
            this.Load += new System.EventHandler(this.FrmUpdateGdpdjEx_Load);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditClear.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Created in InitLayerSelectCbo and placed over comboBoxEdit1 when the form loads.
        /// </summary>
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectCbo1;
        private DevExpress.XtraEditors.CheckEdit checkEditClear;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        /// <summary>
        /// Hidden placeholder; only its location and size are used.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
