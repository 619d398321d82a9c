/*
 * Merges small land-parcel features of a chosen simple feature class into neighbouring parcels, in
 * up to three passes that each require fewer attribute fields to be equal. The click handler
 * checks the layer path and the mpArea limit, then opens the class. It hands a worker thread that
 * runs ThreadUnion to FormProgress, whose modal dialog blocks the handler until it closes. The
 * worker and the handler pass the status text and the final message through the process
 * environment variables ThreadStatus and 合并结果, not through fields. Each pass asks GetOid for the
 * IDs whose mpArea is below the limit, then passes them to CLR_UnionSame with that pass's field
 * list and the checkEdit1 flag.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using Bridador.BaseOper;
using MapGIS.GeoMap;
using MapGIS.UI.Controls;
using Bridador.BaseGisOper;
using Bridador.ToolOper;
using Bridador.MapOut;
using Bridador.Subject;
using Bridador.BaseDC;
using Bridador.StatEngine;
namespace Bridador.Survey
{
    /// <summary>
    /// Form that collects the layer path, the area limit and the pass options. The layer path box
    /// is read-only, so only the constructor or the layer picker can change it.
    /// </summary>
    public class DLTBRegUnionForm : DevExpress.XtraEditors.XtraForm
    {
        #region 变量
        DevExpress.XtraEditors.SimpleButton simpleButton1;
        DevExpress.XtraEditors.TextEdit textEdit1;
        System.Windows.Forms.GroupBox groupBox1;
        System.Windows.Forms.GroupBox groupBox2;
        System.Windows.Forms.GroupBox groupBox3;
        DevExpress.XtraEditors.CheckEdit checkEdit2;
        DevExpress.XtraEditors.SimpleButton simpleButtonUnion;
        DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
        DevExpress.XtraEditors.CheckEdit checkEdit3;
        DevExpress.XtraEditors.CheckEdit checkEdit1;
        System.Windows.Forms.GroupBox groupBox4;
        DevExpress.XtraEditors.LabelControl labelControl4;
        DevExpress.XtraEditors.LabelControl labelControl3;
        DevExpress.XtraEditors.LabelControl labelControl6;
        DevExpress.XtraEditors.LabelControl labelControl5;
        DevExpress.XtraEditors.TextEdit textEdit2;
        DevExpress.XtraEditors.LabelControl labelControl1;
        private static MapGIS.GeoObjects.Geometry.ObjectIDs objectIDs;
        private System.Data.DataTable m_ScrDataTable = new System.Data.DataTable("原始属性");
        private System.Data.DataTable m_DesDataTable = new System.Data.DataTable("结果属性");
        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// strUrl prefills the layer path. If it is empty, the merge button keeps warning until a
        /// layer is picked.
        /// </summary>
        public DLTBRegUnionForm(string strUrl)
        {
            this.InitializeComponent();
            this.textEdit1.Text = strUrl;
        }

        //合并地类图斑
        private void simpleButtonUnion_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.textEdit1.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择需要合并的图层", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Only emptiness is checked here. A value that is not a number still gets through, and
            // GetOid then returns no IDs, so every pass that runs reports that no records match.
            if (string.IsNullOrEmpty(this.textEdit2.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请填写MPAREA最大值", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string StrUrl = this.textEdit1.Text;
            MapGIS.GeoDataBase.SFeatureCls sfcls = new MapGIS.GeoDataBase.SFeatureCls();
            sfcls.Open(StrUrl);
            // The return value of this Open call decides whether the layer is usable. On failure
            // the method returns before any thread or progress dialog exists.
            if (!sfcls.Open(StrUrl))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("选择的图层无效", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The thread is not started here. It goes to FormProgress together with sfcls, which
            // is the object ThreadUnion casts its parameter back to.
            Thread go = new Thread(new ParameterizedThreadStart(ThreadUnion));
            FormProgress frm = new FormProgress("区条件合并", go, sfcls);
            // ThreadStatus carries the description of the current pass from the worker to the
            // progress dialog.
            Environment.SetEnvironmentVariable("ThreadStatus", "合并中...");
            // Setting the variable to null deletes it, so a result from an earlier run cannot show
            // again. If no pass stores a result, strRes comes back null and no message box
            // appears.
            Environment.SetEnvironmentVariable("合并结果", null);
            frm.ShowDialog();
            // This is read only after ShowDialog returns. It holds whatever the last pass that
            // reached CLR_UnionSame wrote.
            string strRes = Environment.GetEnvironmentVariable("合并结果");
            if (!String.IsNullOrEmpty(strRes))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(strRes);
            }
            if (sfcls != null)
            {
                // The feature class is closed only after the modal dialog returns, so it stays
                // open while the progress form is up.
                sfcls.Close();
            }
        }

        /// <summary>
        /// The passes run in a fixed order: eight fields, then three if checkEdit3 is checked, then
        /// two if checkEdit2 is checked. Each pass re-queries the candidate IDs, because earlier
        /// merges change which parcels are still under the area limit.
        /// </summary>
        void ThreadUnion(object objPara)
        {

            DebugTool.yDebugStr("开始地类图斑碎小图斑合并");
            MapGIS.GeoDataBase.SFeatureCls sfcls = objPara as MapGIS.GeoDataBase.SFeatureCls;

            // Read once here and passed unchanged to every CLR_UnionSame call.
            bool bOnlyBigger = this.checkEdit1.Checked;

            // Collects the handles returned by all passes. The Contains checks keep each handle
            // only once.
            List<object> lstHandle = new List<object>();

            //默认相等字段
            DebugTool.yDebugStr("8条件合并");
            Environment.SetEnvironmentVariable("ThreadStatus", "正在按照8字段相等的条件合并...");

            string[] fldNameE = new string[] { "权属单位代码", "座落单位代码", "地类编码", 
               "耕地类型", "扣除类型", "耕地坡度级", "扣除地类编码", "扣除地类系数"};

            // All eight fields must exist. The first missing field shows an error and ends the
            // thread before any merge runs, so the optional passes are skipped as well.
            for (int i = 0; i < fldNameE.Length; i++)
            {
                string strS = fldNameE[i];
                if (BaseFldOper.bridadorGetFieldNo(sfcls, strS, false) < 0)
                {
                    DebugTool.yDebugStr(string.Format("字段[{0}]不存在", strS));
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("字段[{0}]不存在", strS), "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            if (BaseFldOper.bridadorGetFieldNo(sfcls, "mparea", false) < 0)
            {
                DebugTool.yDebugStr(string.Format("字段[{0}]不存在", "mparea"));
                DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("字段[{0}]不存在", "mparea"), "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }



            // This single-entry table, mparea mapped to the short value 1, is passed unchanged to
            // all three passes.
            Hashtable hmDis = new Hashtable();
            hmDis.Add("mparea", (short)1);

            List<long> lstID = new List<long>();
            lstID = GetOid(sfcls);

            // An empty list skips only this pass. The three-field and two-field passes below still
            // run if their boxes are checked, and each queries again.
            if (lstID.Count <= 0)
            {
                DebugTool.yDebugStr(string.Format("没有符合当前合并条件的图元记录，请重现选择图层或更换合并条件"));
                DevExpress.XtraEditors.XtraMessageBox.Show("没有符合当前合并条件的图元记录，请重现选择图层或更换合并条件", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                objectIDs = new MapGIS.GeoObjects.Geometry.ObjectIDs();

                foreach (long id in lstID)
                {
                    MapGIS.GeoObjects.Geometry.ObjectID objectID = new MapGIS.GeoObjects.Geometry.ObjectID();
                    objectID.Int64Val = id;
                    objectIDs.Append(objectID);
                }
                DebugTool.yDebugStr("CLR_UnionSame 9");
                List<object> lstHandle_1 = BridadorBaseClrCls.UnionSame.CLR_UnionSame(sfcls.Handle,
                                 lstID, fldNameE, hmDis, bOnlyBigger);
                // A pass counts as successful only when the returned list is non-null and
                // non-empty. Each pass that reaches this point overwrites 合并结果. For example, if
                // the eight-field pass succeeds and the three-field pass fails, the dialog shows
                // 合并失败.
                if (lstHandle_1 != null && lstHandle_1.Count > 0)
                {
                    DebugTool.yDebugStr("合并成功");
                    Environment.SetEnvironmentVariable("合并结果", "合并成功");
                    foreach (object h in lstHandle_1)
                    {
                        if (!lstHandle.Contains(h))
                        {
                            lstHandle.Add(h);
                        }
                    }

                }
                else
                {
                    DebugTool.yDebugStr("CLR_UnionSame 9合并失败");
                    Environment.SetEnvironmentVariable("合并结果", "合并失败");
                }
            }

            DebugTool.yDebugStr("Union4");
            if (this.checkEdit3.Checked) //8字段合并后，3字段合并
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "正在按照3字段相等的条件合并...");
                string[] fldName4 = new string[3];
                fldName4[0] = "权属单位代码";
                fldName4[1] = "座落单位代码";
                fldName4[2] = "地类编码";

                lstID = new List<long>();
                lstID = GetOid(sfcls);

                // When no IDs remain, 合并结果 is left untouched, so the message from the previous
                // pass stands.
                if (lstID.Count <= 0)
                {
                    DebugTool.yDebugStr(string.Format("没有符合当前合并条件的图元记录,不进行3条件合并"));
                    DevExpress.XtraEditors.XtraMessageBox.Show("没有符合当前合并条件的图元记录,不进行3条件合并", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
                else
                {
                    DebugTool.yDebugStr("CLR_UnionSame 4");
                    List<object> lstHandle_2 = BridadorBaseClrCls.UnionSame.CLR_UnionSame(sfcls.Handle,
                            lstID, fldName4, hmDis, bOnlyBigger);
                    if (lstHandle_2 != null && lstHandle_2.Count > 0)
                    {
                        DebugTool.yDebugStr("合并成功");
                        Environment.SetEnvironmentVariable("合并结果", "合并成功");
                        foreach (object h in lstHandle_2)
                        {
                            if (!lstHandle.Contains(h))
                            {
                                lstHandle.Add(h);
                            }
                        }
                    }
                    else
                    {
                        DebugTool.yDebugStr("CLR_UnionSame 4 合并失败");
                        Environment.SetEnvironmentVariable("合并结果", "合并失败");
                    }
                }
            }

            DebugTool.yDebugStr("Union3");
            // This pass does not depend on checkEdit3. It can run right after the eight-field
            // pass.
            if (this.checkEdit2.Checked) //8字段合并后，2字段合并
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "正在按照2字段相等的条件合并...");
                string[] fldName4 = new string[2];
                fldName4[0] = "权属单位代码";
                fldName4[1] = "座落单位代码";

                lstID = new List<long>();
                lstID = GetOid(sfcls);

                if (lstID.Count <= 0)
                {
                    DebugTool.yDebugStr(string.Format("没有符合当前合并条件的图元记录,不进行2条件合并"));
                    DevExpress.XtraEditors.XtraMessageBox.Show("没有符合当前合并条件的图元记录,不进行2条件合并", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
                else
                {
                    DebugTool.yDebugStr("CLR_UnionSame 3");
                    List<object> lstHandle_2 = BridadorBaseClrCls.UnionSame.CLR_UnionSame(sfcls.Handle,
                               lstID, fldName4, hmDis, bOnlyBigger);
                    if (lstHandle_2 != null && lstHandle_2.Count > 0)
                    {
                        DebugTool.yDebugStr("合并成功,需要再次重算椭球面积和图斑地类面积!");
                        // Only this pass stores a success text saying that ellipsoid area and
                        // parcel land-class area must be recalculated.
                        Environment.SetEnvironmentVariable("合并结果", "合并成功,需要再次重算椭球面积和图斑地类面积!");
                        foreach (object h in lstHandle_2)
                        {
                            if (!lstHandle.Contains(h))
                            {
                                lstHandle.Add(h);
                            }
                        }
                    }
                    else
                    {
                        DebugTool.yDebugStr("CLR_UnionSame 4 合并失败");
                        Environment.SetEnvironmentVariable("合并结果", "合并失败");

                    }

                }

            }

        }

        /// <summary>
        /// Returns the IDs of records whose mpArea is below the limit in textEdit2, in the order of
        /// the query's mpArea sort. The list is empty when the text is not a number or when nothing
        /// matches.
        /// </summary>
        private List<long> GetOid(MapGIS.GeoDataBase.SFeatureCls sfcls)
        {
            List<long> lstId = new List<long>();
            double maxArea;
            if (!double.TryParse(this.textEdit2.Text, out maxArea)) return lstId;
            MapGIS.GeoDataBase.QueryDef defInfo = new MapGIS.GeoDataBase.QueryDef();
            // The limit is parsed with the current culture but written with the invariant one, so
            // the filter always uses a dot. An entry of 400 gives "mpArea < 400", and "0,5" in a
            // comma-decimal culture parses to 0.5 and gives "mpArea < 0.5".
            defInfo.Filter = "mpArea" + " < " + maxArea.ToString(CultureInfo.InvariantCulture);
            defInfo.OrderField = "mpArea";
            defInfo.CursorType = SetCursorType.CursorUpdate;

            MapGIS.GeoDataBase.RecordSet rs = sfcls.Select(defInfo);
            // A null or empty record set returns the empty list before the cursor is moved.
            if (rs == null || rs.Count <= 0) return lstId;
            rs.MoveFirst();
            // Walks the cursor from the first record to EOF and adds CurrentID for each record.
            while (!rs.IsEOF)
            {
                lstId.Add(rs.CurrentID);
                rs.MoveNext();
            }
            return lstId;
        }

        private void simpleButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Lets the user pick a simple feature class from the GeoDatabase dialog. The chosen name
        /// is copied into textEdit1 only if a feature layer built on it reports IsValid, so an
        /// invalid choice keeps the previous path.
        /// </summary>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            MapGIS.UI.Controls.GDBOpenFileDialog openFileDialog = new GDBOpenFileDialog();
            openFileDialog.Title = "选择数据";
            openFileDialog.Filter = "简单要素类(sfclsr)|sfclsr"; //过滤
            openFileDialog.FilterIndex = 0;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                MapGIS.GeoMap.MapLayer ml = new MapGIS.GeoMap.VectorLayer(VectorLayerType.FeatureLayer) as MapLayer;
                ml.URL = openFileDialog.FileName;
                if (ml.IsValid)
                {
                    this.textEdit1.Text = openFileDialog.FileName;

                }

            }
        }

        /// <summary>
        /// Designer components are disposed only on the disposing path, and the base form is
        /// disposed in both cases.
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
        /// Designer layout. checkEdit2's caption continues in labelControl3, and checkEdit3's
        /// caption continues in labelControl4, each label sitting just below its check box.
        /// labelControl5 and labelControl6 together list the same eight fields as fldNameE.
        /// </summary>
        private void InitializeComponent()
        {
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.textEdit1 = new DevExpress.XtraEditors.TextEdit();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkEdit2 = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.checkEdit3 = new DevExpress.XtraEditors.CheckEdit();
            this.simpleButtonUnion = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.textEdit2 = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();

            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit2.Properties)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit2.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // simpleButton1
            // 
            this.simpleButton1.Location = new System.Drawing.Point(13, 28);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(112, 24);
            this.simpleButton1.TabIndex = 0;
            this.simpleButton1.Text = "选择合并图层...";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // textEdit1
            // 
            this.textEdit1.Location = new System.Drawing.Point(144, 31);
            this.textEdit1.Name = "textEdit1";
            this.textEdit1.Properties.ReadOnly = true;
            this.textEdit1.Size = new System.Drawing.Size(305, 21);
            this.textEdit1.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textEdit1);
            this.groupBox1.Controls.Add(this.simpleButton1);
            this.groupBox1.Location = new System.Drawing.Point(10, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(466, 69);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "地类图斑图层";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textEdit2);
            this.groupBox2.Controls.Add(this.labelControl1);
            this.groupBox2.Location = new System.Drawing.Point(10, 80);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(466, 70);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "合并图元筛选条件";
            //
            //checkEdit2
            //
            this.checkEdit2.Location = new System.Drawing.Point(21, 85);
            this.checkEdit2.Name = "checkEdit2";
            this.checkEdit2.Properties.Caption = "没找到满足合并规则的图斑与之合并时，不考虑地类，只考虑与周围最大";
            this.checkEdit2.Size = new System.Drawing.Size(428, 19);
            this.checkEdit2.TabIndex = 1;
            this.groupBox3.Controls.Add(this.labelControl6);
            this.groupBox3.Controls.Add(this.labelControl5);
            this.groupBox3.Controls.Add(this.labelControl4);
            this.groupBox3.Controls.Add(this.labelControl3);
            this.groupBox3.Controls.Add(this.checkEdit3);
            this.groupBox3.Controls.Add(this.checkEdit2);
            this.groupBox3.Location = new System.Drawing.Point(10, 155);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(466, 201);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "当默认相等字段合并后还有剩余图元时";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(23, 49);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(300, 14);
            this.labelControl6.TabIndex = 6;
            this.labelControl6.Text = "耕地坡度级；扣除类型；扣除地类编码；扣除地类系数）";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(23, 29);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(372, 14);
            this.labelControl5.TabIndex = 5;
            this.labelControl5.Text = "默认相等字段（地类编码；耕地类型；权属单位代码；座落单位代码；\r\n";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(23, 172);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(144, 14);
            this.labelControl4.TabIndex = 4;
            this.labelControl4.Text = "周围最大面积的耕地合并。";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(23, 110);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(180, 14);
            this.labelControl3.TabIndex = 3;
            this.labelControl3.Text = "面积的同权属、同座落图斑合并。";
            // 
            // checkEdit3
            // 
            this.checkEdit3.Location = new System.Drawing.Point(21, 147);
            this.checkEdit3.Name = "checkEdit3";
            this.checkEdit3.Properties.Caption = "没找到满足合并规则的图斑与之合并时，不考虑耕地坡度级，只考虑与";
            this.checkEdit3.Size = new System.Drawing.Size(428, 19);
            this.checkEdit3.TabIndex = 2;
            // 
            // simpleButtonUnion
            // 
            this.simpleButtonUnion.Location = new System.Drawing.Point(298, 432);
            this.simpleButtonUnion.Name = "simpleButtonUnion";
            this.simpleButtonUnion.Size = new System.Drawing.Size(86, 31);
            this.simpleButtonUnion.TabIndex = 5;
            this.simpleButtonUnion.Text = "合并";
            this.simpleButtonUnion.Click += new System.EventHandler(this.simpleButtonUnion_Click);
            // 
            // simpleButtonCancel
            // 
            this.simpleButtonCancel.Location = new System.Drawing.Point(390, 432);
            this.simpleButtonCancel.Name = "simpleButtonCancel";
            this.simpleButtonCancel.Size = new System.Drawing.Size(86, 31);
            this.simpleButtonCancel.TabIndex = 6;
            this.simpleButtonCancel.Text = "取消";
            this.simpleButtonCancel.Click += new System.EventHandler(this.simpleButtonCancel_Click);
            // 
            // checkEdit1
            // 
            this.checkEdit1.Location = new System.Drawing.Point(21, 23);
            this.checkEdit1.Name = "checkEdit1";
            this.checkEdit1.Properties.Caption = "没找到满足合并规则的图斑与之合并时，只考虑与周围最大面积的图斑合并";
            this.checkEdit1.Size = new System.Drawing.Size(500, 19);
            this.checkEdit1.TabIndex = 7;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.checkEdit1);
            this.groupBox4.Location = new System.Drawing.Point(10, 362);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(466, 57);
            this.groupBox4.TabIndex = 8;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "其他";
            // 
            // textEdit2
            // 
            this.textEdit2.Location = new System.Drawing.Point(215, 25);
            this.textEdit2.Name = "textEdit2";
            this.textEdit2.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.textEdit2.Size = new System.Drawing.Size(100, 21);
            this.textEdit2.TabIndex = 4;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(152, 28);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(51, 14);
            this.labelControl1.TabIndex = 3;
            this.labelControl1.Text = "mpArea<";
            // 
            // DLTBRegUnionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(486, 477);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.simpleButtonCancel);
            this.Controls.Add(this.simpleButtonUnion);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DLTBRegUnionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = " ";
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit2.Properties)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).EndInit();
            this.groupBox4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textEdit2.Properties)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
