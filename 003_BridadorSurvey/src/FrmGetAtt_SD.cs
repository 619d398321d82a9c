/*
 * Loads wetland category codes from an XML table in the program's sub-main directory and shows
 * them in a read-only grid. It then copies every feature of the current map's "地类图斑" layer whose
 * "地类编码" value matches one of those codes into a new simple feature class at a path the user
 * picks. InitializeXml fills lstDlbm, and go_CreateSfcls later turns that list into its query
 * filter, so loading must happen before any generation. btnCreate_Click wraps go_CreateSfcls in a
 * Thread handed to a progress dialog. After the dialog closes it reads m_bCreated and sfclsResult,
 * which the worker sets, to report the result and optionally add it to the map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.IO;
using System.Xml;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using MapGIS.UI.Controls;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.Att;
using Bridador.BaseSurvey;

namespace Bridador.Survey
{
    public class FrmGetAtt_SD : DevExpress.XtraEditors.XtraForm
    {
        public FrmGetAtt_SD()
        {
            InitializeComponent();
        }

        private void FrmGetAtt_SD_Load(object sender, System.EventArgs e)
        {         
            // If the code table is missing or unreadable the form closes. InitGridCtrl is skipped
            // because it indexes columns 0 and 1, which exist only once a two-column table has
            // been bound.
            if (!InitializeXml())
            {
                this.Close();
                return;
            }
            InitGridCtrl();
        }

        private string m_strXmlPath = "";
        /// <summary>
        /// Codes gathered from every Item element. go_CreateSfcls builds its filter from this list,
        /// so an empty list stops generation early.
        /// </summary>
        private List<string> lstDlbm = new List<string>();
        
        /// <summary>
        /// 根据配置文件初始化数据
        /// </summary>
        /// <returns></returns>
        public bool InitializeXml()
        {
            // Cleared so that a repeated call does not add duplicate codes.
            if (lstDlbm.Count != 0)
            {
                lstDlbm.Clear();
            }
            m_strXmlPath = BaseCfgOper.BridadorGetSubMainDirPath() + "\\湿地类别编码表.xml";
            if (!System.IO.File.Exists(m_strXmlPath))
            {
                XtraMessageBox.Show("湿地类别编码表配置不存在！");
                return false;
            }

            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(m_strXmlPath);
            }
            catch
            {
                XtraMessageBox.Show("打开湿地类别编码表配置失败！");
                return false;
            }

            // Each Root/Item may carry a tSM description and any number of layer children, and one
            // DataTable is built per Item.
            XmlNodeList xnl = xmlDoc.SelectNodes("Root/Item");
            if (xnl == null)
            {
                return false;
            }

            //配置的信息
            string tSM = "";//文本说明
            // These values carry over between loop iterations. tSM is never reset, so an Item
            // without tSM keeps the previous Item's text.
            string tChName ="";
            string tDlbm="";
            string tFldChName="";
            string tFldEnName="";
            DataTable dtAttConfigure;

            foreach (XmlNode node1 in xnl)
            {
                System.Xml.XmlElement xe1 = node1 as System.Xml.XmlElement;
                //读取说明文本
                if (xe1.Attributes["tSM"] != null)
                {
                    tSM = xe1.Attributes["tSM"].Value.ToString();
                }

                dtAttConfigure = new DataTable();
                dtAttConfigure.Columns.Add("类别编码", typeof(string));
                dtAttConfigure.Columns.Add("类别名称", typeof(string));

                XmlNodeList xnlLayers = xe1.SelectNodes("layer");
                if (xnlLayers != null)
                {
                   
                    foreach (XmlNode nodeLayer in xnlLayers)
                    {
                        //配置文件中的层
                        System.Xml.XmlElement xeLayer = nodeLayer as System.Xml.XmlElement;
                        tChName = xeLayer.GetAttribute("tChName");
                        tDlbm = xeLayer.GetAttribute("tDlbm");  
                        tFldChName = xeLayer.GetAttribute("tFldChName"); 
                        tFldEnName = xeLayer.GetAttribute("tFldEnName"); ;
                        // A layer element is skipped unless all four attributes are non-empty.
                        // GetAttribute returns an empty string for a missing attribute, so missing
                        // and blank attributes are treated alike.
                        if (string.IsNullOrEmpty(tChName) || string.IsNullOrEmpty(tDlbm) || string.IsNullOrEmpty(tFldEnName) || string.IsNullOrEmpty(tFldChName))
                        {
                            continue;                 
                        }

                        DataRow newRow = dtAttConfigure.NewRow();
                        newRow["类别编码"] = tDlbm;
                        newRow["类别名称"] = tChName;
                        dtAttConfigure.Rows.Add(newRow);
                        // lstDlbm collects codes from all Items, while the grid shows only one
                        // Item's table.
                        lstDlbm.Add(tDlbm);                        
                    }

                    // The grid is rebound for each Item, so it ends up showing the last Item's
                    // table. For example, Items with codes {A, B} and {C} display only C, yet
                    // lstDlbm holds A, B and C.
                    this.gridCtrl.DataSource = dtAttConfigure;
                    txtSM.Text = tSM;
                }
            }
            return true;
        }

        /// <summary>
        /// Column 0 is the code column and column 1 is the name column of the table bound in
        /// InitializeXml. Both are made read-only and centred so the grid only displays data.
        /// </summary>
        public void InitGridCtrl()
        {
            //禁止该列菜单
            gridView.Columns[0].OptionsColumn.AllowMove = false;
            gridView.Columns[0].OptionsColumn.AllowEdit = false;
            gridView.Columns[0].OptionsColumn.ReadOnly = true;
            gridView.Columns[0].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridView.Columns[0].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            gridView.Columns[1].OptionsColumn.AllowMove = false;
            gridView.Columns[1].OptionsColumn.AllowEdit = false;
            gridView.Columns[1].OptionsColumn.ReadOnly = true;
            gridView.Columns[1].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridView.Columns[1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            //禁止排序
            gridView.OptionsCustomization.AllowSort = false;
            //禁止菜单
            gridView.OptionsMenu.EnableColumnMenu = false;
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 提取扩展属性图层存放路径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonEdit2_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // The chosen path is stored only in the read-only buttonEdit2, and go_CreateSfcls
            // creates the feature class at that path.
            GDBSaveFileDialog sDlg = new GDBSaveFileDialog();
            sDlg.Filter = "简单要素类(sfcls)|sfcls";
            if (sDlg.ShowDialog() == DialogResult.OK)
            {
                this.buttonEdit2.Text =sDlg.FileName ;
            }
        }

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(buttonEdit2.Text))
            {
                XtraMessageBox.Show("请选择存放路径");
                return;
            }

            // Reset so that an earlier success cannot mask a failure in this run. Only
            // go_CreateSfcls sets it to true.
            m_bCreated = false;
            System.Threading.Thread thread = new System.Threading.Thread(go_CreateSfcls);
            FormProgress frmprog = new FormProgress("生成湿地图斑", thread, null);//带进度条的窗体
            // Sets the process-wide environment variable ThreadStatus to a "generating, please
            // wait" text before the modal dialog opens.
            System.Environment.SetEnvironmentVariable("ThreadStatus", "生成中，请稍后...");
            frmprog.ShowDialog();  

            // Read only after the modal dialog returns. A false value means the worker returned
            // early or threw before EndBatch.
            if (!m_bCreated)
            {
                XtraMessageBox.Show("生成失败");
                return;
            }
            if (this.checkEdit1.Checked)
            {
                // With no current map, the method returns without showing the completion message.
                MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap(null);
                if (map == null)
                {
                    return;
                }
                MapLayer mlayerOld = null;

                // The new layer points at the output path and attaches the sfclsResult object the
                // worker created. It is appended to the map only if ConnectData succeeds.
                mlayerOld = new VectorLayer(VectorLayerType.SFclsLayer);

                mlayerOld.Name = "湿地图斑";
                mlayerOld.URL = this.buttonEdit2.Text;
                mlayerOld.AttachData(sfclsResult);

                if (mlayerOld.ConnectData())
                {
                    map.Append(mlayerOld);
                }
            }
            
            XtraMessageBox.Show("生成完成");

        }

        /// <summary>
        /// 生成属性图层
        /// </summary>
        /// <param name="param"></param>
        public void go_CreateSfcls(object param)
        {
            List<string> lstLayers = new List<string>();
            List<MapLayer> lstMapLayer = new List<MapLayer>();
            // Collects every layer of the current map. Only layers named 地类图斑 are processed below,
            // and all others are ignored.
            Bridador.BaseGisOper.BaseMapOper.bridadorMapGetAllLayer(Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(null), ref lstMapLayer);

            // These early returns leave m_bCreated false, so the caller reports failure.
            if (lstMapLayer == null || lstMapLayer.Count == 0)
            {
                XtraMessageBox.Show("请打开工程");
                return;
            }     
            foreach (MapLayer mapLayer in lstMapLayer)
            {
                #region 生成图层

                #region 地类图斑
                if (mapLayer.Name == "地类图斑")
                {
                    sfclsDltb = mapLayer.GetData() as SFeatureCls;
                    if (sfclsDltb == null ) return;

                    // The filter below is built on 地类编码, so a source without that field stops
                    // here.
                    if (sfclsDltb.Fields.GetItem("地类编码") == null)
                    {
                        DebugTool.yDebugStrTime("缺少地类编码字段");
                        return ;
                    }
                    string strFilter = "";
                    Record rec = null;
                    long nFeatOID = 0;
                    for (int i = 0; i < lstDlbm.Count; i++)
                    {
                        // Each code is quoted with its single quotes doubled and joined by "or".
                        // For example, codes 1101 and 1105 give "地类编码 like '1101' or 地类编码 like
                        // '1105' or ".
                        strFilter += string.Format("{0} like '{1}' ", "地类编码", lstDlbm[i].Replace("'", "''")) + "or ";
                    }
                    // The trailing "or " is cut off. In the example, the last "o" belongs to the
                    // final "or", and Substring(0, nPos - 1) also drops the space before it,
                    // leaving "... like '1105'". An empty code list leaves an empty string,
                    // LastIndexOf returns -1, and the method stops.
                    int nPos = strFilter.LastIndexOf("o");
                    if (nPos < 1)
                    {
                        DebugTool.yDebugStrTime("缺少类别编码");
                        return;
                    }
                    strFilter = strFilter.Substring(0, nPos - 1);
                    // The output is created at the chosen path as a region class with the source's
                    // spatial reference and field set, so appended records keep the same attribute
                    // layout.
                    sfclsResult = new SFeatureCls();
                    sfclsResult.Create(this.buttonEdit2.Text, GeomType.Reg);
                    sfclsResult.SrID = sfclsDltb.SrID;
                    sfclsResult.Fields = sfclsDltb.Fields;    
                    QueryDef queryDef = new QueryDef();
                    queryDef.CursorType = SetCursorType.GeoDB_Cursor_Insert | SetCursorType.GeoDB_Cursor_UpdateWrite | SetCursorType.GeoDB_Cursor_ReadOnly;
                    queryDef.Filter = strFilter;
                    RecordSet rs = sfclsDltb.Select(queryDef);
                    // No matching features ends the run before any batch starts, leaving
                    // m_bCreated false.
                    if (rs == null || rs.Count == 0)
                    {
                        XtraMessageBox.Show("获取属性失败");
                        return ;
                    }

                    bool bBatch = false;
                    try
                    {
                        // Appends are wrapped in an insert batch and committed by EndBatch. An
                        // exception still ends the batch, and the run is reported as failed.
                        sfclsResult.BeginBatch(BatchType.COM_INSERT);
                        bBatch = true;
                        // The body runs while positioning succeeds. Because ret is true inside the
                        // body, the check below ends the loop once the cursor reports EOF.
                        for (bool ret = rs.MoveFirst(); ret && !rs.IsBOF;ret = rs.MoveNext() )//获取候处结果
                        {
                            if (ret == rs.IsEOF)
                            {
                                break;
                            }
                            rec = rs.Att;
                            nFeatOID = rs.CurrentID;

                            // The geometry, attribute record and graphic info of each matching
                            // feature are copied unchanged.
                            IGeometry geom = rs.Geometry;
                            GeomInfo info = rs.Info;

                            sfclsResult.Append(geom, rec, info);
                        }
                        // Cleared before EndBatch so that if EndBatch itself throws, the catch
                        // does not call EndBatch a second time.
                        bBatch = false;
                        sfclsResult.EndBatch();
                        // Set only after the whole batch has been committed.
                        m_bCreated = true;
                    }
                    catch (System.Exception e)
                    {
                        DebugTool.yDebugStrTime(e.Message);
                        if (bBatch)
                        {
                            sfclsResult.EndBatch();
                        }
                    }
                    finally
                    {
                        // Runs on success and on failure: the result class is closed and the
                        // recordset and query definition are released either way.
                        if (sfclsResult != null)
                        {
                            sfclsResult.Close();
                        }
                        rs.Detach();
                        queryDef.Dispose();
                    }
                }

                #endregion

                #endregion
            }
        }

        /// <summary>
        ///清理资源
        ///</summary>
        ///<param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are released only when disposing is true.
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
            this.checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
            this.buttonEdit2 = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.txtSM = new System.Windows.Forms.TextBox();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridCtrl = new DevExpress.XtraGrid.GridControl();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.btnCreate = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEdit2.Properties)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrl)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkEdit1
            // 
            this.checkEdit1.Location = new System.Drawing.Point(16, 447);
            this.checkEdit1.Name = "checkEdit1";
            this.checkEdit1.Properties.Caption = "添加结果到当前地图文档";
            this.checkEdit1.Size = new System.Drawing.Size(155, 19);
            this.checkEdit1.TabIndex = 43;
            // 
            // buttonEdit2
            // 
            this.buttonEdit2.Location = new System.Drawing.Point(174, 22);
            this.buttonEdit2.Name = "buttonEdit2";
            this.buttonEdit2.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.buttonEdit2.Properties.Appearance.Options.UseBackColor = true;
            this.buttonEdit2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonEdit2.Properties.ReadOnly = true;
            this.buttonEdit2.Size = new System.Drawing.Size(422, 21);
            this.buttonEdit2.TabIndex = 42;
            this.buttonEdit2.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonEdit2_ButtonClick);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(18, 25);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(132, 14);
            this.labelControl2.TabIndex = 40;
            this.labelControl2.Text = "生成湿地图层存放路径：";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txtSM);
            this.groupBox4.Location = new System.Drawing.Point(15, 310);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(595, 125);
            this.groupBox4.TabIndex = 38;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "功能简介";
            // 
            // txtSM
            // 
            this.txtSM.BackColor = System.Drawing.Color.White;
            this.txtSM.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSM.Location = new System.Drawing.Point(3, 18);
            this.txtSM.Multiline = true;
            this.txtSM.Name = "txtSM";
            this.txtSM.ReadOnly = true;
            this.txtSM.Size = new System.Drawing.Size(589, 104);
            this.txtSM.TabIndex = 0;
            // 
            // gridView
            // 
            this.gridView.GridControl = this.gridCtrl;
            this.gridView.Name = "gridView";
            // 
            // gridCtrl
            // 
            this.gridCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridCtrl.Location = new System.Drawing.Point(3, 18);
            this.gridCtrl.MainView = this.gridView;
            this.gridCtrl.Name = "gridCtrl";
            this.gridCtrl.Size = new System.Drawing.Size(592, 226);
            this.gridCtrl.TabIndex = 0;
            this.gridCtrl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(528, 443);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 36;
            this.btnCancle.Text = "退出";
            this.btnCancle.ToolTip = "退出系统";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new System.Drawing.Point(437, 443);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(75, 23);
            this.btnCreate.TabIndex = 35;
            this.btnCreate.Text = "生成";
            this.btnCreate.ToolTip = "提取扩展属性图层";
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.gridCtrl);
            this.groupBox2.Location = new System.Drawing.Point(12, 60);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(598, 247);
            this.groupBox2.TabIndex = 34;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "湿地类别编码表";
            // 
            // FrmGetAtt_SD
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(613, 475);
            this.Controls.Add(this.checkEdit1);
            this.Controls.Add(this.buttonEdit2);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.groupBox2);
            this.MaximizeBox = false;
            this.Name = "FrmGetAtt_SD";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "获取湿地相关属性";
            this.Load += new System.EventHandler(this.FrmGetAtt_SD_Load);
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEdit2.Properties)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrl)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// When checked, btnCreate_Click adds the output to the current map after a successful run.
        /// </summary>
        private CheckEdit checkEdit1;
        /// <summary>
        /// Read-only editor holding the output path. Its text is set only through the save dialog
        /// and is read by btnCreate_Click and go_CreateSfcls.
        /// </summary>
        private ButtonEdit buttonEdit2;
        private LabelControl labelControl2;
        private System.Windows.Forms.GroupBox groupBox4;
        /// <summary>
        /// Shows the tSM text left by the last Item read in InitializeXml.
        /// </summary>
        private System.Windows.Forms.TextBox txtSM;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private DevExpress.XtraGrid.GridControl gridCtrl;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.SimpleButton btnCreate;
        private System.Windows.Forms.GroupBox groupBox2;

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Source class taken from the 地类图斑 layer in go_CreateSfcls.
        /// </summary>
        private SFeatureCls sfclsDltb = null;
        /// <summary>
        /// Written by go_CreateSfcls and read by btnCreate_Click after the dialog closes, to attach
        /// to a new map layer.
        /// </summary>
        private SFeatureCls sfclsResult = null;
        /// <summary>
        /// True only when go_CreateSfcls has committed its insert batch in the current run.
        /// </summary>
        private bool m_bCreated = false;
 
        

    }
}
