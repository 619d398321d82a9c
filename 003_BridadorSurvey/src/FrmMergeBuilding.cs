/*
 * Collects settings in a dialog and runs a multi-step polygon merge. The dialog gathers a source
 * layer, a save layer, a distance tolerance in metres, a hole-area tolerance in square metres and
 * a pre-merge flag, and leaves them in public fields once OK succeeds. MergeBuildingOper then runs
 * a pipeline over a source polygon class: an optional dissolve, aggregation of polygons lying
 * within dMaxDis, an intersect overlay, another dissolve, filling of small holes found by an
 * island topology check, and a final dissolve into sfclsDes. Every intermediate class is a
 * temporary class opened from sfclsSrc and freed at the end.
 */
using System;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using System.Collections.Generic;
using System.Windows.Forms;
using Bridador.BaseOper;
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using MapGIS.Analysis.SpatialAnalysis;
using Bridador.GISControlClr;
using MapGIS.PluginEngine;

namespace Bridador.Survey
{
    public class FrmMergeBuilding : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectComboBoxSrc;
        private DevExpress.XtraEditors.TextEdit textEditDis;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.TextEdit textEditHoleArea;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.CheckEdit checkEditUnionPre;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectComboBoxSave;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Both URLs are written at the very start of btnOK_Click, so they can hold new values even
        /// when a later check shows a message and returns without closing.
        /// </summary>
        public string strSrcUrl = null;
        public string strSaveUrl = null;
        /// <summary>
        /// Defaults match the initial texts of textEditDis (10) and textEditHoleArea (400).
        /// </summary>
        public double dis = 10;
        public double dHoleArea = 400;
        public bool bUnionPre = true;

        public FrmMergeBuilding()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // SelectedItemUrl is taken first; when no document item is selected (for example, a
            // name typed or preset as text), the URL is replaced by that of the layer found under
            // the combo's text in the current map.
            strSrcUrl = layerSelectComboBoxSrc.SelectedItemUrl;
            strSaveUrl = layerSelectComboBoxSave.SelectedItemUrl;
            if (layerSelectComboBoxSrc.SelectedDocumentItem == null)
            {
                SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(layerSelectComboBoxSrc.Text);
                if (sfcls == null)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("获取图层【{0}】失败", layerSelectComboBoxSrc.Text));
                    return;
                }
                strSrcUrl = sfcls.URL;
            }

            if (layerSelectComboBoxSave.SelectedDocumentItem == null)
            {
                SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(layerSelectComboBoxSave.Text);
                if (sfcls == null)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("获取图层【{0}】失败", layerSelectComboBoxSave.Text));
                    return;
                }
                strSaveUrl = sfcls.URL;
            }
            // TryParse sets its out argument to 0 on failure, so a rejected entry leaves dis (and
            // below, dHoleArea) at 0 rather than the previous value.
            if (!double.TryParse(textEditDis.Text, out dis))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请填写距离容差");
                return;
            }

            if (!double.TryParse(textEditHoleArea.Text, out dHoleArea))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请填写内部空洞面积容差");
                return;
            }
            bUnionPre = checkEditUnionPre.Checked;
            // Setting DialogResult on a modal form closes it; each early return above keeps the
            // dialog open for correction.
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void FrmMergeBuilding_Load(object sender, EventArgs e)
        {
            // Both combos browse the same current document; the preset texts are layer names that
            // btnOK_Click resolves when nothing is picked from the list.
            Document doc = BaseGlobalOper.bridadorGetCurDocumet(null);
            layerSelectComboBoxSrc.Document = doc;
            layerSelectComboBoxSave.Document = doc;
            layerSelectComboBoxSrc.Text = "居民点";
            layerSelectComboBoxSave.Text = "居民点聚合";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMergeBuilding));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.layerSelectComboBoxSrc = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.textEditDis = new DevExpress.XtraEditors.TextEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.textEditHoleArea = new DevExpress.XtraEditors.TextEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditUnionPre = new DevExpress.XtraEditors.CheckEdit();
            this.layerSelectComboBoxSave = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxSrc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditDis.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditHoleArea.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUnionPre.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxSave.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(440, 115);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 27);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(347, 115);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(87, 27);
            this.btnOK.TabIndex = 14;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(19, 33);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(84, 14);
            this.labelControl1.TabIndex = 16;
            this.labelControl1.Text = "原始居名点层：";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(19, 60);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(76, 14);
            this.labelControl2.TabIndex = 18;
            this.labelControl2.Text = "合并结果保存:";
            // 
            // layerSelectComboBoxSrc
            // 
            this.layerSelectComboBoxSrc.CanEdit = true;
            this.layerSelectComboBoxSrc.CustomLayerStyle = false;
            this.layerSelectComboBoxSrc.Document = null;
            this.layerSelectComboBoxSrc.EditValue = "";
            this.layerSelectComboBoxSrc.Filter = "简单要素类|sfclsr";
            this.layerSelectComboBoxSrc.Location = new System.Drawing.Point(109, 30);
            this.layerSelectComboBoxSrc.Map = null;
            this.layerSelectComboBoxSrc.Name = "layerSelectComboBoxSrc";
            this.layerSelectComboBoxSrc.Properties.AutoComplete = false;
            this.layerSelectComboBoxSrc.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, ((System.Drawing.Image)(resources.GetObject("layerSelectComboBoxSrc.Properties.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, false)});
            this.layerSelectComboBoxSrc.Properties.PopupFormSize = new System.Drawing.Size(418, 0);
            this.layerSelectComboBoxSrc.Scene = null;
            this.layerSelectComboBoxSrc.ShowOpenFileButton = true;
            this.layerSelectComboBoxSrc.ShowTextEditImage = false;
            this.layerSelectComboBoxSrc.Size = new System.Drawing.Size(418, 22);
            this.layerSelectComboBoxSrc.TabIndex = 21;
            // 
            // textEditDis
            // 
            this.textEditDis.EditValue = "10";
            this.textEditDis.Location = new System.Drawing.Point(109, 84);
            this.textEditDis.Name = "textEditDis";
            this.textEditDis.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.textEditDis.Size = new System.Drawing.Size(100, 21);
            this.textEditDis.TabIndex = 22;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(19, 87);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(76, 14);
            this.labelControl3.TabIndex = 23;
            this.labelControl3.Text = "最大距离容差:";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(270, 87);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(96, 14);
            this.labelControl4.TabIndex = 25;
            this.labelControl4.Text = "内部空洞面积容差";
            // 
            // textEditHoleArea
            // 
            this.textEditHoleArea.EditValue = "400";
            this.textEditHoleArea.Location = new System.Drawing.Point(372, 84);
            this.textEditHoleArea.Name = "textEditHoleArea";
            this.textEditHoleArea.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.textEditHoleArea.Size = new System.Drawing.Size(100, 21);
            this.textEditHoleArea.TabIndex = 24;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(215, 87);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(12, 14);
            this.labelControl5.TabIndex = 26;
            this.labelControl5.Text = "米";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(478, 87);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(36, 14);
            this.labelControl6.TabIndex = 27;
            this.labelControl6.Text = "平方米";
            // 
            // checkEditUnionPre
            // 
            this.checkEditUnionPre.EditValue = true;
            this.checkEditUnionPre.Location = new System.Drawing.Point(17, 123);
            this.checkEditUnionPre.Name = "checkEditUnionPre";
            this.checkEditUnionPre.Properties.Caption = "相邻居民点预先合并";
            this.checkEditUnionPre.Size = new System.Drawing.Size(146, 19);
            this.checkEditUnionPre.TabIndex = 28;
            // 
            // layerSelectComboBoxSave
            // 
            this.layerSelectComboBoxSave.CanEdit = true;
            this.layerSelectComboBoxSave.CustomLayerStyle = false;
            this.layerSelectComboBoxSave.Document = null;
            this.layerSelectComboBoxSave.EditValue = "";
            this.layerSelectComboBoxSave.Filter = "简单要素类|sfclsr";
            this.layerSelectComboBoxSave.Location = new System.Drawing.Point(109, 57);
            this.layerSelectComboBoxSave.Map = null;
            this.layerSelectComboBoxSave.Name = "layerSelectComboBoxSave";
            this.layerSelectComboBoxSave.Properties.AutoComplete = false;
            this.layerSelectComboBoxSave.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.layerSelectComboBoxSave.Properties.PopupFormSize = new System.Drawing.Size(418, 0);
            this.layerSelectComboBoxSave.Scene = null;
            this.layerSelectComboBoxSave.ShowOpenFileButton = false;
            this.layerSelectComboBoxSave.ShowTextEditImage = false;
            this.layerSelectComboBoxSave.Size = new System.Drawing.Size(418, 21);
            this.layerSelectComboBoxSave.TabIndex = 29;
            this.layerSelectComboBoxSave.ToolTipIconType = DevExpress.Utils.ToolTipIconType.Question;
            // 
            // FrmMergeBuilding
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(539, 154);
            this.Controls.Add(this.layerSelectComboBoxSave);
            this.Controls.Add(this.checkEditUnionPre);
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.textEditHoleArea);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.textEditDis);
            this.Controls.Add(this.layerSelectComboBoxSrc);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmMergeBuilding";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "居民点聚合";
            this.Load += new System.EventHandler(this.FrmMergeBuilding_Load);
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxSrc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditDis.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditHoleArea.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUnionPre.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxSave.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    public class MergeBuildingOper
    {
        /// <summary>
        /// sfclsSrc must be set before Merge, since every temporary class is created from it;
        /// sfclsDes receives the output of the final dissolve.
        /// </summary>
        public SFeatureCls sfclsSrc = null;
        public SFeatureCls sfclsDes = null;
        /// <summary>
        /// Serves both as the aggregation distance and as the minimum edge distance in the
        /// aggregate parameters.
        /// </summary>
        public double dMaxDis = 20;
        /// <summary>
        /// Holes found by the island check with an area below this value are appended as polygons
        /// so that the last dissolve fills them.
        /// </summary>
        public double dChipArea = 200;
        public bool bUnionPre = true;
        /// <summary>
        /// Returns true whenever it finishes; the results of the dissolve, aggregate and overlay
        /// calls do not change the return value.
        /// </summary>
        public bool Merge()
        {

            DataBase dbtemp = null;
            SFeatureCls sfclsUnion = null;
            DataBase dbtemp2 = null;
            // Each temporary class gets its own temporary database through the ref argument; each
            // class is freed together with its database at the end.
            SFeatureCls sfclsAgg = BaseClsOper.bridadorOpenTempClsFromCls(sfclsSrc, ref dbtemp2) as SFeatureCls;
            DataBase dbtemp3 = null;
            SFeatureCls sfclsMer = BaseClsOper.bridadorOpenTempClsFromCls(sfclsSrc, ref dbtemp3) as SFeatureCls;
            DataBase dbtemp4 = null;
            SFeatureCls sfclsDesTemp = BaseClsOper.bridadorOpenTempClsFromCls(sfclsSrc, ref dbtemp4) as SFeatureCls;
            DebugTool.yDebugStr("开始批量居民点聚合");
            List<long> alreadyDoneOIDs = null;
            ObjectIDs doneObjIds = null;

            SpatialAnalysis sa = new SpatialAnalysis();
            sa.Tolerance = 0.0001;
            sa.ShowBar = false;
            if (bUnionPre)
            {
                // Pre-merge dissolves every source feature, listed by a null expression, into a
                // temporary class. With MultiFeatureOpr false, the dissolve is run on that full ID
                // list.
                sfclsUnion = BaseClsOper.bridadorOpenTempClsFromCls(sfclsSrc, ref dbtemp) as SFeatureCls;
                DebugTool.yDebugStr("全图合并");
                alreadyDoneOIDs = BaseClsOper.bridadorGetOidsByExp(sfclsSrc, null);
                doneObjIds = new ObjectIDs();
                foreach (long l in alreadyDoneOIDs)
                {
                    ObjectID oid = new ObjectID();
                    oid.Int64Val = l;
                    doneObjIds.Append(oid);
                }
                DebugTool.yDebugStrTime("结束获取需要合并的图元列表");
                SPDissolveOption option = new SPDissolveOption();
                option.MultiFeatureOpr = false;
                DebugTool.yDebugStrTime(string.Format("原合并图元个数:{0}", alreadyDoneOIDs.Count));
                if (sa.SP_Dissolve(sfclsSrc, sfclsUnion, option, doneObjIds))
                {
                    DebugTool.yDebugStrTime("区条件合并成功!");
                }
                option.Dispose();
                DebugTool.yDebugStrTime(string.Format("合并结果图元个数:{0}", sfclsUnion.Count));
            }
            DebugTool.yDebugStr("全图自动综合");
            // With pre-merge off, the source class itself becomes the working input, which is why
            // the free at the end checks sfclsUnion against sfclsSrc.
            if (sfclsUnion == null)
            {
                sfclsUnion = sfclsSrc;
            }
            BaseGenOper tg = new BaseGenOper();
            AggregateParamInfo ai = new AggregateParamInfo();
            string strValue;
            tg.GetGenParam("三角网加密步长", out strValue);
            ai.Step = Convert.ToDouble(strValue);
            tg.GetGenParam("多边形合并的最小间距", out strValue);
            ai.MinMedgeDis = dMaxDis;
            alreadyDoneOIDs = BaseClsOper.bridadorGetOidsByExp(sfclsUnion, null);
            doneObjIds = new ObjectIDs();
            foreach (long l in alreadyDoneOIDs)
            {
                ObjectID oid = new ObjectID();
                oid.Int64Val = l;
                doneObjIds.Append(oid);
            }
            // Aggregates all polygons of sfclsUnion that lie within dMaxDis of each other into
            // sfclsAgg; bgen is not examined.
            bool bgen = BaseGenOper.GenPolygonsMerge(sfclsUnion, sfclsAgg, dMaxDis, PolygonUnionMode.emAlLPolygon, ai, doneObjIds);
            DebugTool.yDebugStr("叠加原居名点");
            SPOverlayOption option2 = new SPOverlayOption();
            option2.OverlayType = OverlayType.emOverlayIntersect;
            // Intersects the working input with the aggregated polygons and writes the pieces to
            // sfclsMer.
            sa.SP_OverLay(sfclsUnion, sfclsAgg, sfclsMer, option2);
            option2.Dispose();
            DebugTool.yDebugStr("全图合并");
            SPDissolveOption option3 = new SPDissolveOption();
            option3.MultiFeatureOpr = false;
            alreadyDoneOIDs = BaseClsOper.bridadorGetOidsByExp(sfclsMer, null);
            doneObjIds = new ObjectIDs();
            foreach (long l in alreadyDoneOIDs)
            {
                ObjectID oid = new ObjectID();
                oid.Int64Val = l;
                doneObjIds.Append(oid);
            }
            // Merges those pieces into sfclsDesTemp, which the island check then scans.
            if (sa.SP_Dissolve(sfclsMer, sfclsDesTemp, option3, doneObjIds))
            {
                DebugTool.yDebugStrTime("区条件合并成功!");
            }
            option3.Dispose();
            DebugTool.yDebugStr("全图去内圈");
            // The polygon-island rule reports inner rings; each error's ErrorDestFeature holds the
            // hole as a geometry.
            SPTopologyChecker checker = new SPTopologyChecker();
            checker.SetCheckSfcls(sfclsDesTemp, null);
            checker.AddTopologyRule(SPTopologyRuleType.emPolygonIsland);
            SPTopologyCheckParameter parameter = new SPTopologyCheckParameter();
            parameter.Tolerance = 0.0001;
            SPTopologyErrorManager errormanager;
            errormanager = new SPTopologyErrorManager();
            sfclsDesTemp.EndBatch();
            sfclsDesTemp.BeginBatch(BatchType.emBatchAppend);
            if (checker.CheckTopology(parameter, errormanager))
            {
                int errorcount = errormanager.GetCurrentErrorNum();
                for (int i = 0; i < errorcount; i++)
                {
                    SPTopologyErrorInfo ei = errormanager.GetTopoError(i);
                    if (!(ei.ErrorDestFeature is GeoPolygon))
                    {
                        continue;
                    }
                    GeoPolygon gp = ei.ErrorDestFeature as GeoPolygon;
                    double dArea = gp.CalArea();
                    // With dChipArea 200, a 150 m² hole is appended and so is filled by the next
                    // dissolve, while a 250 m² hole is not appended and stays as a hole.
                    if (dArea < dChipArea)
                    {
                        sfclsDesTemp.Append(ei.ErrorDestFeature, null, null);
                    }
                }
            }
            sfclsDesTemp.EndBatch();
            SPDissolveOption option4 = new SPDissolveOption();
            option4.MultiFeatureOpr = false;
            alreadyDoneOIDs = BaseClsOper.bridadorGetOidsByExp(sfclsDesTemp, null);
            doneObjIds = new ObjectIDs();
            foreach (long l in alreadyDoneOIDs)
            {
                ObjectID oid = new ObjectID();
                oid.Int64Val = l;
                doneObjIds.Append(oid);
            }
            // Final dissolve of the merged polygons plus the appended holes into the caller's
            // destination class.
            if (sa.SP_Dissolve(sfclsDesTemp, sfclsDes, option4, doneObjIds))
            {
                DebugTool.yDebugStrTime("区条件合并成功!");
            }
            sa.Dispose();
            // The source class is never freed here; only a dissolve result made by this method is
            // released.
            if (sfclsUnion != sfclsSrc)
            {
                BaseClsOper.bridadorFreeTempCls(sfclsUnion, dbtemp);
            }
            BaseClsOper.bridadorFreeTempCls(sfclsAgg, dbtemp2);
            BaseClsOper.bridadorFreeTempCls(sfclsMer, dbtemp3);
            BaseClsOper.bridadorFreeTempCls(sfclsDesTemp, dbtemp4);
            return true;
        }
    }
}
