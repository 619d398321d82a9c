/*
 * Clips a chosen simple feature class against the map's administrative-region layer and writes the
 * intersection to a new region feature class. Init has to run first: it finds the region layer,
 * checks that it has the code and name fields, and keeps its feature class and database for the
 * later steps. On OK, the click handler opens the chosen layer in that database and creates the
 * destination class from the save URL. It then runs the overlay on a worker thread held by
 * FormProgress. The worker reports back through a process environment variable. On success the
 * result's fields are rewritten: location-unit code and name get the region values, region fields
 * are removed, and a trailing "0" is cut from field names.
 */
using MapGIS.PluginEngine;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using MapGIS.GeoMap;
using System.Threading;
using Bridador.BaseOper;
using MapGIS;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.UI.Controls;
using DevExpress.XtraEditors;

namespace Bridador.Survey
{
    public class FormExportIntersectRegionByXZQ2 : Form
    {
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private MapGIS.Desktop.UI.Controls.LayerSelectComboBox layerSelectComboBoxSrc;
        private DevExpress.XtraEditors.ButtonEdit btnSave;
        private DevExpress.XtraEditors.SimpleButton simpleBtnOk;
        private DevExpress.XtraEditors.SimpleButton simpleBtnCancel;

        /// <summary>
        /// Both URLs are read from the controls only when OK is clicked; the save URL is later
        /// split into a database name and a class name.
        /// </summary>
        private string m_StrSrcUrl = string.Empty;
        private string m_StrSaveUrl = string.Empty;

        /// <summary>
        /// Set by CheckPreCondition; it is the first overlay input and the source of the field
        /// names removed from the result.
        /// </summary>
        private SFeatureCls m_CurrentXZQFeatureCls = null;
        /// <summary>
        /// The region layer's database; the chosen layer is looked up and opened by name in this
        /// same database.
        /// </summary>
        private DataBase m_CurrentDatabase = null;

        private SFeatureCls m_CurrentSelectFeatureCls = null;

        private readonly String m_CurrentXZQLayerName = "行政区";
        private readonly String m_XZQCodeFieldName = "行政区代码";
        private readonly String m_XZQNameFieldName = "行政区名称";

        /// <summary>
        /// Location-unit fields in the result; when they exist, each record gets the region code
        /// and name written into them.
        /// </summary>
        private readonly string m_ZLDWDM = "座落单位代码";
        private readonly string m_ZLDWMC = "座落单位名称";

        private Document m_CurrentDoc = null;

        private System.ComponentModel.IContainer components = null;

        public FormExportIntersectRegionByXZQ2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns false after showing a message; the OK handler uses m_CurrentXZQFeatureCls and
        /// m_CurrentDatabase without null checks, so they are valid only after this returns true.
        /// </summary>
        public bool Init()
        {
            return CheckPreCondition();
        }

        private bool CheckPreCondition()
        {
            Map map = BaseGlobalOper.bridadorGetCurMap(null); //行政区单矢量文件
            MapGIS.GeoMap.MapLayer mapLayerXZQ = BaseMapOper.bridadorMapGetLayer(map, m_CurrentXZQLayerName, true);
            if (mapLayerXZQ == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前地图文档中缺少行政区图层!");
                return false;
            }

            // The cast yields null when the layer's data is not a simple feature class, which is
            // reported the same way as unloaded data.
            m_CurrentXZQFeatureCls = mapLayerXZQ.GetData() as SFeatureCls;
            if (m_CurrentXZQFeatureCls == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前行政区图层未加载数据!");
                return false;
            }

            //判断当前简单要素类是否包含指定字段
            Fields fds = m_CurrentXZQFeatureCls.Fields;
            MapGIS.GeoObjects.Att.Field xzqCodeField = fds.GetItem(m_XZQCodeFieldName);
            MapGIS.GeoObjects.Att.Field xzqNameField = fds.GetItem(m_XZQNameFieldName);

            if (xzqCodeField == null || xzqNameField == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前行政区图层数据缺少行政区名称字段或行政区代码字段!");
                return false;
            }

            // This database is where the chosen layer is later looked up.
            m_CurrentDatabase = m_CurrentXZQFeatureCls.GDataBase;

            return true;
        }

        private void FormExportIntersectRegionByXZQ2_Load(object sender, EventArgs e)
        {
            // Binding the current document makes the combo list that document's layers.
            Document doc = BaseGlobalOper.bridadorGetCurDocumet(null);
            layerSelectComboBoxSrc.Document = doc;

            m_CurrentDoc = doc;
        }

        private void btnSave_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            GDBSaveFileDialog saveFileDialg = new GDBSaveFileDialog();
            saveFileDialg.Filter = @"MapGIS简单要素类(sfcls)|sfcls";
            saveFileDialg.Title = "请选择保存结果";
            if (saveFileDialg.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // The chosen URL is put into the editable text box, and the OK handler reads it from
            // there, so a typed URL is used the same way.
            this.btnSave.Text = saveFileDialg.FileName;
        }

        private void simpleBtnOk_Click(object sender, EventArgs e)
        {
            m_StrSrcUrl = layerSelectComboBoxSrc.SelectedItemUrl;
            m_StrSaveUrl = btnSave.Text;

            if (string.IsNullOrEmpty(m_StrSrcUrl))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("未选择待裁剪的图层");
                return;
            }

            // Existence is checked by the combo's display text, not by its URL; a negative result
            // means not found, and any other value is passed to Open as the class ID.
            int ret = m_CurrentDatabase.XClsIsExist(XClsType.enumXClsSFCls, layerSelectComboBoxSrc.Text);
            if (ret < 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前选择的裁剪图层不存在!");
                return;
            }

            m_CurrentSelectFeatureCls = new SFeatureCls(m_CurrentDatabase);
            bool isOpen = m_CurrentSelectFeatureCls.Open(ret, 0);
            if (isOpen == false)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("打开待裁剪的简单要素类失败!");
                return;
            }

            if (string.IsNullOrEmpty(m_StrSaveUrl))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("未选择保存的位置");
                return;
            }

            string dbPath = m_StrSaveUrl.Substring(m_StrSaveUrl.IndexOf(@"/") + 2);
            string tmp = dbPath.Substring(dbPath.IndexOf(@"/") + 1);
            string dbName = tmp.Substring(0, tmp.IndexOf(@"/"));
            string featureClsName = m_StrSaveUrl.Substring(m_StrSaveUrl.LastIndexOf(@"/") + 1);

            SFeatureCls destFeatrueCls = CreateSFeatureCls(dbName, featureClsName);
            if (destFeatrueCls == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("创建目标简单要素类失败!裁剪失败!");
                return;
            }

            // ThreadClip reads these by index: 0 is the region class, 1 is the layer being
            // clipped, 2 is the destination.
            object[] objPara = new object[] { m_CurrentXZQFeatureCls, m_CurrentSelectFeatureCls, destFeatrueCls };
            Thread pthread = new Thread(ThreadClip);
            // FormProgress receives the thread and its argument; ShowDialog blocks this handler
            // until the progress form closes.
            FormProgress formProgr = new FormProgress("正在裁剪", pthread, objPara);
            formProgr.ShowDialog();

            // The flag is a process-wide environment variable, so it keeps its last value until
            // ThreadClip sets it again.
            if (System.Environment.GetEnvironmentVariable("裁剪结果……") == "成功")
            {
                DealWithOverLayResultFeatureCls(destFeatrueCls);
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("裁剪失败!");
                return;
            }

            if (isOpen == true)
            {
                m_CurrentSelectFeatureCls.Close();
            }

            destFeatrueCls.Close();
            XtraMessageBox.Show("裁剪完成!");
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Runs on the worker thread; it only reports the result through the environment variable
        /// that the OK handler reads after the progress dialog closes.
        /// </summary>
        internal void ThreadClip(object objPara)
        {
            object[] paraArray = objPara as Object[];
            if (ExecuteOverlayAnalysis(paraArray[0] as SFeatureCls, paraArray[1] as SFeatureCls, paraArray[2] as SFeatureCls))
            {
                System.Environment.SetEnvironmentVariable("裁剪结果……", "成功");
            }
            else
            {
                System.Environment.SetEnvironmentVariable("裁剪结果……", "失败");
            }
        }

        /// <summary>
        /// Returns null when either name is empty, the local server connection fails, or the
        /// database does not open; otherwise it creates a region-geometry class with the given
        /// name.
        /// </summary>
        private SFeatureCls CreateSFeatureCls(string dbName, string featureClsName)
        {
            SFeatureCls sfcls = null;
            if (string.IsNullOrEmpty(dbName) || string.IsNullOrEmpty(featureClsName))
            {
                return (null);
            }

            Server svr = new Server();
            bool isSuc = svr.Connect(@"Mapgislocal", "", "");
            if (isSuc)
            {
                DataBase db = svr.OpenGDB(dbName);
                if (null != db)
                {
                    sfcls = db.GetXClass(XClsType.enumXClsSFCls) as SFeatureCls;
                    sfcls.Create(featureClsName, GeomType.Reg, 0, 0, null);

                    db.Close();
                }
            }

            return (sfcls);
        }

        /// <summary>
        /// 使用面要素类去裁剪指定图层,使图层的属性结构保持不变
        /// </summary>
        /// <param name="sfcls1"></param>
        /// <param name="sfcls2"></param>
        /// <param name="desFeaCls"></param>
        /// <returns></returns>
        private bool ExecuteOverlayAnalysis(SFeatureCls sfcls1, SFeatureCls sfcls2, SFeatureCls desFeaCls)
        {
            // Called from the worker thread before the null checks, so the tip text is shown even
            // when the inputs are null.
            FormProgress.SetTipInfo("裁剪正在进行中……");
            if (sfcls1 == null || sfcls2 == null || desFeaCls == null)
                return false;

            // The library's own progress bar is turned off because FormProgress shows the
            // progress.
            SpatialAnalysis spatialAnalysis = new SpatialAnalysis();
            spatialAnalysis.ShowBar = false;
            spatialAnalysis.Tolerance = 0.001;

            SPOverlayOption option = new SPOverlayOption();
            option.OverlayType = OverlayType.enumintersect;

            option.AttOptType = OverlayAttOptType.enumAttJoinOne;
            option.InfoOptType = OverlayInfoOptType.enumInfoOverOne;

            // The region class comes first and the clipped layer second, in the same order as
            // objPara.
            bool bRes = spatialAnalysis.SP_OverLay(sfcls1, sfcls2, desFeaCls, option);

            return (bRes);
        }

        /// <summary>
        /// 对叠加后的简单要素类进行字段结构处理
        /// </summary>
        private bool DealWithOverLayResultFeatureCls(SFeatureCls sfcls)
        {
            List<string> sfcls1FieldsList = GetFieldsNameOfFeatureCls(m_CurrentXZQFeatureCls);
            List<string> sfcls2FieldsList = GetFieldsNameOfFeatureCls(m_CurrentSelectFeatureCls);

            //设置座落单位字段
            Fields fds = sfcls.Fields;
            // A null condition selects every record in the result.
            RecordSet rds = sfcls.Select(null);
            if (rds == null)
                return false;

            bool b1NeedCorrect = false;
            bool b2NeedCorrect = false;

            for (bool bIsMove = rds.MoveFirst(); bIsMove && !rds.IsBOF; bIsMove = rds.MoveNext())
            {
                // Ends the walk once the record set reports end of file after a move.
                if (bIsMove == rds.IsEOF)
                    break;

                MapGIS.GeoObjects.Att.Record rd = rds.Att;
                // Each result record must carry the region code and name fields, since ToString is
                // called on their values directly.
                string xzqCode = rd.get_FldVal(m_XZQCodeFieldName).ToString();
                string xzqName = rd.get_FldVal(m_XZQNameFieldName).ToString();

                // The flags record whether the result lacks a location field; they are set per
                // record but depend only on the field list.
                MapGIS.GeoObjects.Att.Field field1 = fds.GetItem(m_ZLDWDM);
                if (field1 == null)
                {
                    b1NeedCorrect = true;
                }
                else
                {
                    rd.set_FldVal(m_ZLDWDM, xzqCode);
                }

                MapGIS.GeoObjects.Att.Field field2 = fds.GetItem(m_ZLDWMC);
                if (field2 == null)
                {
                    b2NeedCorrect = true;
                }
                else
                {
                    rd.set_FldVal(m_ZLDWMC, xzqName);
                }
                long rowId = rds.CurrentID;
                // Writes the edited attributes back by the current record's ID; without this the
                // location values are not saved.
                sfcls.UpdateAtt(rowId, rd);
            }
            rds.Dispose();

            //判断裁剪后的图层是否包含相应字段,如果不包含相应字段则删除对应新增字段
            int fldsCount = fds.Count;
            List<String> needDeleteFieldsNames = new List<string>();
            // Non-editable fields are skipped. Every other field whose original name was a region
            // field is queued for deletion, and names are compared before the trailing-"0" cut.
            for (int i = 0; i < fldsCount; i++)
            {
                MapGIS.GeoObjects.Att.Field field = fds.GetItem(i);
                if (field.Editable == (int)FieldEditable.enumFldEditNotEdit)
                    continue;
                string fldName = field.FieldName;

                if (fldName.EndsWith(@"0"))
                {
                    field.FieldName = fldName.Substring(0, fldName.Length - 1);
                }

                if (sfcls1FieldsList.Contains(fldName))
                {
                    needDeleteFieldsNames.Add(fldName);
                }
            }
            // When the result has no location code field, the region code field is kept so the
            // value stays in the output. For example, with location code present but location name
            // missing, the region code is deleted and the region name is kept.
            if (b1NeedCorrect)
            {
                needDeleteFieldsNames.Remove(m_XZQCodeFieldName);
            }

            if (b2NeedCorrect)
            {
                needDeleteFieldsNames.Remove(m_XZQNameFieldName);
            }

            foreach (var item2Del in needDeleteFieldsNames)
            {
                fds.DeleteField(item2Del);
            }

            //修改叠加分析后的字段名称
            int count = fds.Count;
            // Cuts one trailing "0" and stores the field back under its old name: "AREA0" becomes
            // "AREA", and "LEVEL10" becomes "LEVEL1".
            for (int i = 0; i < count; i++)
            {
                MapGIS.GeoObjects.Att.Field field = fds.GetItem(i);
                string fldName = field.FieldName;
                if (fldName.EndsWith(@"0"))
                {
                    field.FieldName = fldName.Substring(0, fldName.Length - 1);
                    fds.SetItem(fldName, field);
                }
            }

            // Assigning the edited field set back is what applies the deletions and renames to the
            // class.
            sfcls.Fields = fds;
            return true;
        }

        /// <summary>
        /// 获取简单要素类包含的字段名称
        /// </summary>
        /// <param name="sfcls"></param>
        private List<string> GetFieldsNameOfFeatureCls(SFeatureCls sfcls)
        {
            // A null class gives an empty list, so nothing is matched for deletion.
            List<string> fieldsNamesList = new List<string>();
            if (sfcls == null)
            {
                return fieldsNamesList;
            }

            Fields fds = sfcls.Fields;
            int fieldsCount = fds.Count;
            MapGIS.GeoObjects.Att.Field field = null;
            string strFldName = string.Empty;
            for (int i = 0; i < fieldsCount; i++)
            {
                field = fds.GetItem(i);
                fieldsNamesList.Add(field.FieldName);
            }

            return fieldsNamesList;
        }

        private void simpleBtnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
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
        /// Lays out the two labels, the layer combo, the save path box and the two buttons. The
        /// combo's Filter limits it to simple feature classes. Only the save box button, the two
        /// buttons and Load have handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.layerSelectComboBoxSrc = new MapGIS.Desktop.UI.Controls.LayerSelectComboBox();
            this.btnSave = new DevExpress.XtraEditors.ButtonEdit();
            this.simpleBtnOk = new DevExpress.XtraEditors.SimpleButton();
            this.simpleBtnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxSrc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSave.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(13, 13);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(52, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "裁剪图层:";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(13, 51);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(52, 14);
            this.labelControl2.TabIndex = 0;
            this.labelControl2.Text = "保存结果:";
            // 
            // layerSelectComboBoxSrc
            // 
            this.layerSelectComboBoxSrc.CanEdit = true;
            this.layerSelectComboBoxSrc.CustomLayerStyle = false;
            this.layerSelectComboBoxSrc.Document = null;
            this.layerSelectComboBoxSrc.Filter = "简单要素类|sfclsr";
            this.layerSelectComboBoxSrc.Location = new System.Drawing.Point(71, 10);
            this.layerSelectComboBoxSrc.Map = null;
            this.layerSelectComboBoxSrc.Name = "layerSelectComboBoxSrc";
            this.layerSelectComboBoxSrc.Properties.AutoComplete = false;
            this.layerSelectComboBoxSrc.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.layerSelectComboBoxSrc.Properties.PopupFormSize = new System.Drawing.Size(418, 0);
            this.layerSelectComboBoxSrc.Scene = null;
            this.layerSelectComboBoxSrc.ShowOpenFileButton = false;
            this.layerSelectComboBoxSrc.ShowTextEditImage = false;
            this.layerSelectComboBoxSrc.Size = new System.Drawing.Size(418, 21);
            this.layerSelectComboBoxSrc.TabIndex = 23;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(71, 49);
            this.btnSave.Name = "btnSave";
            this.btnSave.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnSave.Size = new System.Drawing.Size(418, 21);
            this.btnSave.TabIndex = 22;
            this.btnSave.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnSave_ButtonClick);
            // 
            // simpleBtnOk
            // 
            this.simpleBtnOk.Location = new System.Drawing.Point(319, 85);
            this.simpleBtnOk.Name = "simpleBtnOk";
            this.simpleBtnOk.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnOk.TabIndex = 24;
            this.simpleBtnOk.Text = "确定";
            this.simpleBtnOk.Click += new System.EventHandler(this.simpleBtnOk_Click);
            // 
            // simpleBtnCancel
            // 
            this.simpleBtnCancel.Location = new System.Drawing.Point(414, 85);
            this.simpleBtnCancel.Name = "simpleBtnCancel";
            this.simpleBtnCancel.Size = new System.Drawing.Size(75, 23);
            this.simpleBtnCancel.TabIndex = 24;
            this.simpleBtnCancel.Text = "取消";
            this.simpleBtnCancel.Click += new System.EventHandler(this.simpleBtnCancel_Click);
            // 
            // FormExportIntersectRegionByXZQ2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(499, 116);
            this.Controls.Add(this.simpleBtnCancel);
            this.Controls.Add(this.simpleBtnOk);
            this.Controls.Add(this.layerSelectComboBoxSrc);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormExportIntersectRegionByXZQ2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "根据行政区裁剪指定图层";
            this.Load += new System.EventHandler(this.FormExportIntersectRegionByXZQ2_Load);
            ((System.ComponentModel.ISupportInitialize)(this.layerSelectComboBoxSrc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSave.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
