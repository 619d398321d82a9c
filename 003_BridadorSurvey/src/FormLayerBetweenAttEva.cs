/*
 * Edits and runs a table of attribute-transfer jobs between layers. Each grid row names a target
 * layer and field, a source layer, an extraction mode, a rule or expression, optional SQL
 * conditions and a search tolerance. Layers come from the current map or, when there is no map,
 * from geodatabase classes picked in a dialog. They are kept in hashtables keyed by layer name,
 * which fill the layer combos and resolve names at run time. Rows are loaded from, and saved to,
 * an XML file under the main config path. Running walks the checked rows in order, copies each row
 * into shared fields, and passes them to SurveyAttOper.BridadorInputAccdPos on a worker thread
 * behind a modal progress dialog.
 */
using System;
using System.IO;
using System.Data;
using System.Xml;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.PluginEngine;
using MapGIS.GISControl;
using Bridador.BaseOper;
using MapGIS.GeoMap;
using MapGIS.Desktop.UI.Controls;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using MapGIS.GeoObjects.Att;

namespace Bridador.Survey
{
    /// <summary>
    /// 属性赋值
    /// </summary>
    public partial class FormLayerBetweenAttEva : DevExpress.XtraEditors.XtraForm
    {

        #region 字段
        /// <summary>
        /// Backs the grid. Its 11 columns are created in GetDataTable, and much of the code reads
        /// and writes them by index: 0 check, 1 target layer, 2 target type, 3 target field, 4
        /// target condition, 5 source layer, 6 source type, 7 mode, 8 rule, 9 source condition, 10
        /// tolerance.
        /// </summary>
        private DataTable m_dtItems = new DataTable();  //数据表
        
        /// <summary>
        /// Filled in setVal for the row being run and read by attEva on the worker thread. For an
        /// annotation layer this is a temporary point class built by AnnToPnt, not the layer's own
        /// data.
        /// </summary>
        private SFeatureCls m_sfclsEva = null;          //赋值图层
        private SFeatureCls m_sfclsPick = null;         //提取图层

        /// <summary>
        /// These per-row fields are overwritten for each checked row in setVal. attEva reads them
        /// from another thread, so a row's values must not change until its progress dialog has
        /// closed.
        /// </summary>
        private string m_strPickMode = null;            //提取方式
        private string m_strEvaLayer = null;            //赋值图层
        private string m_strPickLayer = null;           //提取图层
        private string m_strPickRule = null;            //提取规则
        /// <summary>
        /// Set in setVal to the index of the field whose name equals the target field. When several
        /// fields match, the last one wins; when none match, it keeps its previous value.
        /// </summary>
        private short m_shFldNo = -1;                   //赋值字段序号
        private string m_strEvaFld = null;              //赋值字段
        private string m_strSqlSrc = "";                 //提取条件
        private string m_strSqlDes = "";                 //赋值条件
        private short m_shRule = -1;                    //规则
        /// <summary>
        /// setVal maps 边界提取 to 1, Label提取 to 2 and 边界裁剪 to 3. Any other mode text leaves the value
        /// from the previous row, or 0 for the first row.
        /// </summary>
        private short m_shMethod = 0;                   //边界还是Label
        /// <summary>
        /// Overwritten from the row's 查找容差 cell. Its starting value equals that column's default of
        /// 0.0001.
        /// </summary>
        private double m_dCleanRadiu = 0.0001;          //容差

        /// <summary>
        /// Created anew for each row in setVal and handed to FormProgress with attEva as its entry
        /// point.
        /// </summary>
        private Thread m_thread = null;
        
        /// <summary>
        /// Maps a layer name to its MapLayer. It is filled by getMapData or btnLayerSel_Click and
        /// used to resolve the names stored in grid cells.
        /// </summary>
        private Hashtable m_hstbLayer = new Hashtable();
        /// <summary>
        /// Maps a layer name to its type text: 点, 线, 区 or 注记. LoadFldData uses 注记 to choose between
        /// annotation and simple-feature field lists, and the layer combos copy the type into the
        /// row's type columns.
        /// </summary>
        private Hashtable m_hstbLyrType = new Hashtable();
        private Hashtable m_hstbPickLayerType = new Hashtable();

        /// <summary>
        /// Each combo is one repository editor shared by all rows. Its item list therefore has to
        /// be refilled for whichever row is being edited, which is why the field combos are
        /// reloaded on row focus and cell clicks.
        /// </summary>
        private RepositoryItemComboBox m_cboEvaLayer = new RepositoryItemComboBox();           //赋值图层combo
        private RepositoryItemComboBox m_cboEvaFld = new RepositoryItemComboBox();              //赋值字段combo
        private RepositoryItemComboBox m_cboPickLayer = new RepositoryItemComboBox();           //提取图层combo
        private RepositoryItemComboBox m_cboPickFld = new RepositoryItemComboBox();             //提取字段combo
        private RepositoryItemComboBox m_cboPickMode = new RepositoryItemComboBox();            //提取方式combo

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public FormLayerBetweenAttEva()
        {
            // The call order matters. The grid columns exist only after GetDataTable binds the
            // table. GetXmlConfig needs the layer hashtable filled by getMapData, because it stops
            // at the first saved row whose layer is unknown.
            InitializeComponent();

            GetDataTable();
            getMapData();
            GetXmlConfig();

            // The handlers are attached after GetXmlConfig, so the rows it restores do not trigger
            // them.
            m_cboEvaLayer.SelectedValueChanged += new EventHandler(m_cboEvaLayer_SelectedValueChanged);
            m_cboPickLayer.SelectedValueChanged += new EventHandler(m_cboPickLayer_SelectedValueChanged);
            m_cboPickMode.SelectedValueChanged += new EventHandler(m_cboPickMode_SelectedValueChanged);
            gridView1.RowCellClick += gridView1_RowCellClick;
        }


        /// <summary>
        /// 选择提取方式
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void m_cboPickMode_SelectedValueChanged(object sender, EventArgs e)
        {
            // The mode choice is written into the focused row. Condition columns can be edited
            // only in Label提取 mode. AllowEdit applies to a whole column, so this setting affects
            // every row until gridView1_FocusedRowChanged sets it again.
            DevExpress.XtraEditors.ComboBoxEdit editor = sender as DevExpress.XtraEditors.ComboBoxEdit;
            DataRow selectedRow = gridView1.GetFocusedDataRow();
            if (selectedRow != null)
            {
                string strValue = editor.SelectedItem.ToString();
                selectedRow["提取方式"] = strValue;
                if (string.Compare("Label提取", strValue) == 0)
                {
                    gridView1.Columns["赋值条件"].OptionsColumn.AllowEdit = true;
                    gridView1.Columns["提取条件"].OptionsColumn.AllowEdit = true;
                }
                else
                {
                    gridView1.Columns["赋值条件"].OptionsColumn.AllowEdit = false;
                    gridView1.Columns["提取条件"].OptionsColumn.AllowEdit = false;
                }
            }
        }

        /// <summary>
        /// 选择提取图层并填充字段对应ComBo
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void m_cboPickLayer_SelectedValueChanged(object sender, EventArgs e)
        {
            // Column 5 is 提取图层. The layer's type is looked up by name from m_hstbLyrType, and the
            // pick-field combo is refilled with that layer's fields.
            DevExpress.XtraEditors.ComboBoxEdit editor = sender as DevExpress.XtraEditors.ComboBoxEdit;
            int iSelectedRow = gridView1.FocusedRowHandle;
            gridView1.SetRowCellValue(iSelectedRow, gridView1.Columns[5], editor.SelectedItem.ToString());
            gridView1.SetRowCellValue(iSelectedRow, gridView1.Columns["提取图层类型"], m_hstbLyrType[editor.SelectedItem.ToString()]);
            LoadFldData(editor.SelectedItem.ToString(), m_cboPickFld);
        }

        /// <summary>
        /// 选择赋值图层并填充字段对应ComBo
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void m_cboEvaLayer_SelectedValueChanged(object sender, EventArgs e)
        {
            // Column 1 is 赋值图层. Choosing a layer also stores its type in 赋值图层类型 and refills the
            // shared target-field combo with that layer's field names.
            DevExpress.XtraEditors.ComboBoxEdit editor = sender as DevExpress.XtraEditors.ComboBoxEdit;
            int iSelectedRow = gridView1.FocusedRowHandle;
            gridView1.SetRowCellValue(iSelectedRow, gridView1.Columns[1], editor.SelectedItem.ToString());
            gridView1.SetRowCellValue(iSelectedRow, gridView1.Columns["赋值图层类型"], m_hstbLyrType[editor.SelectedItem.ToString()]);
            LoadFldData(editor.SelectedItem.ToString(), m_cboEvaFld);
        }
        #endregion

        /// <summary>
        /// 加载界面时获取地图中的图层
        /// </summary>
        private void getMapData()
        {
            // With no current map, nothing is loaded here, btnLayerSel stays visible, and layers
            // must be picked through btnLayerSel_Click.
            MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap(null);
            if (map == null) return;
            List<MapGIS.GeoMap.MapLayer> layers = new List<MapGIS.GeoMap.MapLayer>();
            BaseMapOper.bridadorMapGetAllLayer(map, ref layers);
            if (layers.Count > 0)
                this.btnLayerSel.Visible = false;
            for (int i = 0; i < layers.Count; i++)
            {
                string strLayerName = layers[i].Name;
                string strLayerType;
                // Simple feature classes are listed as 点, 线 or 区 by geometry type, and any other
                // geometry type is skipped. Annotation classes are listed as 注记, and every other
                // class type is skipped.
                if (layers[i].ClsType == MapGIS.GeoDataBase.XClsType.XSFCls)
                {
                    SFeatureCls sfcls1 = layers[i].GetData() as SFeatureCls;
                    if (sfcls1 == null) continue;
                    GeomType geomType = sfcls1.GeomType;
                    if (geomType == GeomType.Pnt)
                    {
                        strLayerType = "点";
                    }
                    else if (geomType == GeomType.Lin)
                    {
                        strLayerType = "线";
                    }
                    else if (geomType == GeomType.Reg)
                    {
                        strLayerType = "区";
                    }
                    else continue;

                }
                else if (layers[i].ClsType == MapGIS.GeoDataBase.XClsType.XACls)
                {
                    AnnotationCls acls = layers[i].GetData() as AnnotationCls;
                    if (acls == null) continue;
                    strLayerType = "注记";
                }
                else continue;

                // Hashtable.Add throws on a duplicate key, so only the first map layer with a
                // given name is listed.
                if (m_hstbLayer.ContainsKey(strLayerName)) continue;
                // Every accepted layer is offered in both the target and the source combo.
                m_hstbLayer.Add(strLayerName, layers[i]);
                m_hstbLyrType.Add(strLayerName, strLayerType);
                m_hstbPickLayerType.Add(strLayerName, strLayerType);

                m_cboEvaLayer.Items.Add(strLayerName);
                m_cboPickLayer.Items.Add(strLayerName);
            }
        }

        /// <summary>
        /// 加载字段
        /// </summary>
        /// <param name="strLyrName"></param>
        private void LoadFldData(string strLyrName, RepositoryItemComboBox cbo)
        {
            // The combo is cleared first, so an unknown or empty layer name leaves it empty
            // instead of showing the previous layer's fields. The Hashtable indexer returns null
            // for a missing key, which the next check relies on.
            cbo.Items.Clear();
            if (string.IsNullOrEmpty(strLyrName) || m_hstbLyrType[strLyrName] == null) return;
            // Annotation and simple feature classes expose their fields through different types,
            // so the branch follows the type text stored for the layer name.
            if (m_hstbLyrType[strLyrName].Equals("注记"))
            {
                MapGIS.GeoMap.MapLayer gl1 = m_hstbLayer[strLyrName] as MapGIS.GeoMap.MapLayer;
                if (gl1 == null) return;
                MapGIS.GeoDataBase.AnnotationCls acls = gl1.GetData() as MapGIS.GeoDataBase.AnnotationCls;
                if (acls == null) return;
                for (int j = 0; j < acls.Fields.Count; j++)
                {
                    string strFldName = acls.Fields.GetItem(j).FieldName;
                    cbo.Items.Add(strFldName);
                }
            }
            else
            {
                MapGIS.GeoMap.MapLayer gl = m_hstbLayer[strLyrName] as MapGIS.GeoMap.MapLayer;
                if (gl == null) return;
                MapGIS.GeoDataBase.SFeatureCls sfcls = gl.GetData() as MapGIS.GeoDataBase.SFeatureCls;
                if (sfcls == null) return;
                for (int j = 0; j < sfcls.Fields.Count; j++)
                {
                    string strFldName = sfcls.Fields.GetItem(j).FieldName;
                    cbo.Items.Add(strFldName);
                }
            }
        }

        /// <summary>
        /// 设置DataTable的列
        /// </summary>
        private void GetDataTable()
        {
            // Columns added by name default to string. Column 0 becomes a Boolean defaulting to
            // false, so the unchecked-row casts to bool in setVal and saveStatus succeed on new
            // rows. Column 10 becomes a Double defaulting to 0.0001.
            DataColumn dataColumn = new DataColumn();
            m_dtItems.Columns.Add("是否赋值");
            m_dtItems.Columns.Add("赋值图层");
            m_dtItems.Columns.Add("赋值图层类型");
            m_dtItems.Columns.Add("赋值字段");
            m_dtItems.Columns.Add("赋值条件");
            m_dtItems.Columns.Add("提取图层");
            m_dtItems.Columns.Add("提取图层类型");
            m_dtItems.Columns.Add("提取方式");
            m_dtItems.Columns.Add("提取规则(字段或表达式)");
            m_dtItems.Columns.Add("提取条件");
            m_dtItems.Columns.Add("查找容差");

            m_dtItems.Columns[0].DataType = Type.GetType("System.Boolean");
            m_dtItems.Columns[0].DefaultValue = false;

            m_dtItems.Columns[10].DataType = Type.GetType("System.Double");
            m_dtItems.Columns[10].DefaultValue = 0.0001;

            // Binding the table creates the grid columns in the same order, which is what lets
            // other methods address gridView1.Columns by index. Turning off AllowMove keeps users
            // from dragging columns into a different layout.
            gridControl1.DataSource = m_dtItems;
            for (int i = 0; i < 11; i++)
            {
                gridView1.Columns[i].OptionsColumn.AllowMove = false;
            }
        }

        /// <summary>
        /// 加载界面
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void LayerBetweenAttEva_Load(object sender, EventArgs e)
        {
            // The combos have to be registered with the grid control before they can serve as
            // column editors.
            gridView1.GridControl.RepositoryItems.AddRange(new RepositoryItem[] { m_cboEvaLayer, m_cboEvaFld, m_cboPickLayer, m_cboPickFld, m_cboPickMode });
            gridView1.Columns["赋值图层"].ColumnEdit = m_cboEvaLayer;
            gridView1.Columns["赋值字段"].ColumnEdit = m_cboEvaFld;
            gridView1.Columns["提取图层"].ColumnEdit = m_cboPickLayer;
            gridView1.Columns["赋值条件"].ColumnEdit = repositoryItemButtonEditDes;
            gridView1.Columns["提取条件"].ColumnEdit = repositoryItemButtonEditSrc;
            // Columns 2 and 6 hold layer types copied from the layer combos. Column 8, the rule,
            // is filled only through the double-click dialog in gridView1_RowCellClick, so these
            // three stay read-only.
            gridView1.Columns[0].OptionsColumn.AllowEdit = true;
            gridView1.Columns[1].OptionsColumn.AllowEdit = true;
            gridView1.Columns[2].OptionsColumn.AllowEdit = false;
            gridView1.Columns[3].OptionsColumn.AllowEdit = true;
            gridView1.Columns[4].OptionsColumn.AllowEdit = true;
            gridView1.Columns[5].OptionsColumn.AllowEdit = true;
            gridView1.Columns[6].OptionsColumn.AllowEdit = false;
            gridView1.Columns[7].OptionsColumn.AllowEdit = true;
            gridView1.Columns[8].OptionsColumn.AllowEdit = false;
            gridView1.Columns[9].OptionsColumn.AllowEdit = true;
            gridView1.Columns[10].OptionsColumn.AllowEdit = true;

            // Without a map, the mode editor and its three options are set up later by
            // btnLayerSel_Click.
            if (Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(null)==null)
            {
                btnLayerSel.Visible = true;
            }
            else
            {
                gridView1.Columns["提取方式"].ColumnEdit = m_cboPickMode;
                m_cboPickMode.Items.AddRange(new object[] { "Label提取", "边界提取", "边界裁剪" });
                // The defaults are the first items of each list. setVal later overwrites them from
                // the grid rows.
                m_strPickMode = m_cboPickMode.Items[0].ToString();
                if (m_cboEvaLayer.Items.Count > 0)
                {
                    m_strEvaLayer = m_cboEvaLayer.Items[0].ToString();
                }
                if (m_cboPickLayer.Items.Count > 0)
                {
                    m_strPickLayer = m_cboPickLayer.Items[0].ToString();
                }
                // HideTextEditor lets users only choose from a list, so cells hold layer and field
                // names exactly as listed.
                m_cboEvaLayer.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
                m_cboEvaFld.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
                m_cboPickLayer.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
                m_cboPickFld.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
                m_cboPickMode.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            }
        }

        /// <summary>
        /// 控件点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridView1_RowCellClick(object sender, DevExpress.XtraGrid.Views.Grid.RowCellClickEventArgs e)
        {
            // The target-field combo is shared by all rows, so clicking that column reloads it
            // with the fields of this row's target layer before the dropdown opens.
            if (gridView1.FocusedColumn == gridView1.Columns["赋值字段"])
            {
                int num = gridView1.FocusedRowHandle;
                string strEvaLayer = gridView1.GetRowCellValue(num, gridView1.Columns["赋值图层"]) as string;
                LoadFldData(strEvaLayer, m_cboEvaFld);
            }

            //双击规则或表达式栏
            if (e.Clicks == 2)
            {
                if (gridView1.FocusedColumn == gridView1.Columns["提取规则(字段或表达式)"])
                {
                    // An empty cell holds DBNull, which the as-cast turns into null, so an empty
                    // source layer triggers the prompt. The rule dialog is built from the source
                    // layer, and its m_strExp is written back only when it closes with OK.
                    int iSelectedRow = gridView1.FocusedRowHandle;
                    string strPickLayerName = gridView1.GetRowCellValue(iSelectedRow, gridView1.Columns["提取图层"]) as string;
                    if (strPickLayerName == null)
                    {
                        MessageBox.Show("请选择提取图层", "提示");
                        return;
                    }
                    if (!m_hstbLayer.ContainsKey(strPickLayerName)) return;
                    MapGIS.GeoMap.MapLayer ml = m_hstbLayer[strPickLayerName] as MapGIS.GeoMap.MapLayer;
                    if (ml == null) return;
                    FormRuleExp frm = new FormRuleExp(ml);
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        string strExp = frm.m_strExp;
                        gridView1.SetRowCellValue(iSelectedRow, gridView1.Columns["提取规则(字段或表达式)"], strExp);
                    }
                }
            }
        }

        #region 事件处理
        /// <summary>
        /// 开始赋值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExecute_Click(object sender, EventArgs e)
        {

            //按加载项开发要求设置当前工作流的运行状态
            if (this.setVal())
            {
                // The flow status records whether setVal succeeded. saveStatus runs after either
                // outcome, so the grid is written back to the XML file even when execution fails.
                BaseOper.FlowOper.SetCurFlowStatus(BaseOper.FlowOper.Success);
            }
            else
            {
                BaseOper.FlowOper.SetCurFlowStatus(BaseOper.FlowOper.Fail);
            }
            this.saveStatus();
        }

        //设置属性值
        private bool setVal()
        {
            DebugTool.yDebugStrTime("开始进行图层间属性赋值...");
            DebugTool.yDebugStr(string.Format("共有{0}个图层进行赋值", m_dtItems.Rows.Count));
            // Rows are read through the grid by position 0 to Count-1, while the row count comes
            // from the table. Unchecked rows are skipped.
            for (int i = 0; i < m_dtItems.Rows.Count; i++)
            {
                bool isChecked = (bool)gridView1.GetRowCellValue(i, gridView1.Columns[0]);
                if (!isChecked)
                    continue;
                m_strEvaLayer = gridView1.GetRowCellValue(i, gridView1.Columns["赋值图层"]) as string;
                m_strEvaFld = gridView1.GetRowCellValue(i, gridView1.Columns["赋值字段"]) as string;
                m_strSqlDes = gridView1.GetRowCellValue(i, gridView1.Columns["赋值条件"]) as string;
                m_strPickLayer = gridView1.GetRowCellValue(i, gridView1.Columns["提取图层"]) as string;
                m_strPickMode = gridView1.GetRowCellValue(i, gridView1.Columns["提取方式"]) as string;
                m_strSqlSrc = gridView1.GetRowCellValue(i, gridView1.Columns["提取条件"]) as string;
                m_strPickRule = gridView1.GetRowCellValue(i, gridView1.Columns["提取规则(字段或表达式)"]) as string;
                // The tolerance cell is converted to text and parsed back, so it must hold a
                // parseable number.
                m_dCleanRadiu = double.Parse(gridView1.GetRowCellValue(i, gridView1.Columns["查找容差"]).ToString());
                #region 参数校验

                // Validation returns false at the first incomplete checked row. Checked rows
                // before it have already been run.
                if (m_strEvaLayer == null)
                {
                    XtraMessageBox.Show("请输入赋值图层！", "提示");
                    return false;
                }
                if (string.IsNullOrEmpty(m_strEvaFld))
                {
                    XtraMessageBox.Show("请输入赋值字段！", "提示");
                    return false;
                }
                if (string.IsNullOrEmpty(m_strPickLayer))
                {
                    XtraMessageBox.Show("请输入提取图层！", "提示");
                    return false;
                }
                if (string.IsNullOrEmpty(m_strPickMode))
                {
                    XtraMessageBox.Show("请输入提取方式", "提示");
                    return false;
                }
                if (m_strPickRule == null || m_strPickRule == "")
                {
                    XtraMessageBox.Show("请输入提取规则(字段或表达式)", "提示");
                    return false;
                }

                #endregion
                DebugTool.yDebugStr(string.Format("赋值图层为{0},提取图层为{1}", m_strEvaLayer, m_strPickLayer));

                // Names are resolved through m_hstbLayer. A name not listed there yields null,
                // which ends the whole run.
                MapGIS.GeoMap.MapLayer mlEvaLayer = m_hstbLayer[m_strEvaLayer] as MapGIS.GeoMap.MapLayer;
                MapGIS.GeoMap.MapLayer mlPickLayer = m_hstbLayer[m_strPickLayer] as MapGIS.GeoMap.MapLayer;
                if (mlEvaLayer == null || mlPickLayer == null)
                {
                    DebugTool.yDebugStr("获取图层失败,赋值结束");
                    return false;
                }

                //注记图层转为点简单要素类、用于后续属性赋值
                DebugTool.yDebugStr("打开临时数据库");
                // A temporary database is opened for each row. It receives the point classes
                // AnnToPnt builds for annotation layers, because the transfer routine works on
                // simple feature classes.
                DataBase tempdb = DataBase.OpenTempDB();
                if (mlEvaLayer.ClsType == MapGIS.GeoDataBase.XClsType.XACls)
                {
                    AnnotationCls acls = mlEvaLayer.GetData() as AnnotationCls;
                    if (acls == null) continue;
                    m_sfclsEva = new SFeatureCls(tempdb);
                    AnnToPnt(acls, m_sfclsEva);
                }
                else
                {
                    m_sfclsEva = mlEvaLayer.GetData() as SFeatureCls;
                }
                if (mlPickLayer.ClsType == MapGIS.GeoDataBase.XClsType.XACls)
                {
                    AnnotationCls acls1 = mlPickLayer.GetData() as AnnotationCls;
                    if (acls1 == null) continue;
                    m_sfclsPick = new SFeatureCls(tempdb);
                    AnnToPnt(acls1, m_sfclsPick);
                }
                else
                {
                    m_sfclsPick = mlPickLayer.GetData() as SFeatureCls;
                }

                if (m_sfclsEva == null || m_sfclsPick == null)
                {
                    XtraMessageBox.Show("图层数据为空！", "提示");
                    return false;
                }
                // A rule containing sum or SUM gives 1, and any other rule gives 2. For example,
                // sum(面积) gives 1 and 面积 gives 2.
                if (m_strPickRule.Contains("sum") || m_strPickRule.Contains("SUM"))
                {
                    m_shRule = 1;
                }
                else
                {
                    m_shRule = 2;
                }

                if (m_sfclsEva.Fields.Count == 0)
                {
                    DebugTool.yDebugStr(string.Format("简单要素类{0}属性结构为空,赋值失败", m_sfclsEva.ClsName));
                    return false;
                }
                // The target field is matched by exact, case-sensitive name.
                for (short i2 = 0; i2 < m_sfclsEva.Fields.Count; i2++)
                {
                    if (m_sfclsEva.Fields.GetItem(i2).FieldName == m_strEvaFld)
                    {
                        m_shFldNo = i2;
                    }
                }

                if (m_strPickMode == "边界提取")
                {
                    m_shMethod = 1;
                }
                else if (m_strPickMode == "Label提取")
                {
                    m_shMethod = 2;
                }
                else if (m_strPickMode == "边界裁剪")
                {
                    m_shMethod = 3;
                }

                //去除提取规则中的空格
                m_strPickRule = m_strPickRule.Replace(" ", "");

                // attEva takes its inputs from the fields set above. ShowDialog blocks this loop
                // until the progress form closes, which keeps the next row from overwriting those
                // fields. The temporary database is freed only after that.
                ParameterizedThreadStart pts = new ParameterizedThreadStart(attEva);
                m_thread = new Thread(pts);
                FormProgress fp = new FormProgress("属性赋值进程中", m_thread, null, false);
                fp.ShowDialog();
                DataBase.FreeTempDB(tempdb);
            }
            // This message also appears, and true is returned, when no row was checked.
            XtraMessageBox.Show("赋值完毕！");
            this.Close();

            DebugTool.yDebugStrTime("图层间属性赋值完毕...");
            return true;
        }

        /// <summary>
        /// 注记转点
        /// </summary>
        /// <param name="acls"></param>
        /// <param name="sfcls"></param>
        private void AnnToPnt(AnnotationCls acls, SFeatureCls sfcls)
        {
            // An empty annotation class returns before the point class is created.
            if (acls == null || sfcls == null || acls.Count < 1)
            {
                return;
            }
            RecordSet rds = acls.Select(null);
            if (rds == null) return;

            rds.MoveFirst();
            // The point class takes the annotation class's scale, spatial reference and fields, so
            // each record's attributes can be appended unchanged. The current file time is used as
            // the class name.
            sfcls.ScaleX = acls.ScaleX;
            sfcls.ScaleY = acls.ScaleY;
            sfcls.Fields = acls.Fields;
            if (sfcls.Create(DateTime.Now.ToFileTime().ToString(), GeomType.Pnt, 0, acls.SrID, acls.Fields) <= 0)
            {
                sfcls = null;
                return;
            }

            // Each annotation becomes one point at its anchor dot with Z set to 0.0, and the
            // original record's attributes are copied to it. For example, an anchor at (100, 200)
            // becomes the point (100, 200, 0).
            while (!rds.IsEOF)
            {
                // Geometry包含了Anno
                IGeometry geo = acls.GetGeometry(rds.CurrentID);
                Record rec = rds.Att;
                GeoPoints geo2 = new GeoPoints();
                //取锚点
                Dot dt = ((TextAnno)geo).AnchorDot;
                Dot3D d3D = new Dot3D();
                d3D.X = dt.X;
                d3D.Y = dt.Y;
                d3D.Z = 0.0;
                geo2.Append(d3D);
                sfcls.Append(geo2, rec, null);
                rds.MoveNext();
            }
        }

        /// <summary>
        /// 属性赋值线程
        /// </summary>
        /// <param name="obj"></param>
        private void attEva(object obj)
        {
            // Null conditions are passed as empty strings. The single dictionary entry maps the
            // target field to the cleaned rule.
            if (string.IsNullOrEmpty(m_strSqlDes)) m_strSqlDes = "";
            if (string.IsNullOrEmpty(m_strSqlSrc)) m_strSqlSrc = "";
            Dictionary<string, string> dicExp = new Dictionary<string, string>();
            dicExp.Add(m_strEvaFld, m_strPickRule);

            // The target class, source class, their conditions, the method code from setVal and
            // the tolerance are passed as they were set for the current row.
            SurveyAttOper.BridadorInputAccdPos(m_sfclsEva, m_strSqlDes, m_sfclsPick, m_strSqlSrc, dicExp, m_shMethod, m_dCleanRadiu);
        }

        //保存配置
        private void saveStatus()
        {
            string status = null;
            string tName = null;
            string fldValue = null;
            string tCondtion = null;
            string tCorName = null;
            string tCorCondtion = null;
            string tMethod = null;
            string tRule = null;
            string tEsp = null;

            // GetXmlConfig reads the same path, so this file is what restores the grid when the
            // form is opened next time.
            string sXmlPath = BaseOperate.GetMainConfigPath();
            sXmlPath += @"\landtool\ToolBox\根据空间位置属性赋值.xml";

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            XmlElement root = null;

            int iCount = m_dtItems.Rows.Count;
            // With no rows, nothing is written, so deleting every row leaves the previous file
            // unchanged.
            if (iCount <= 0) return;
            // A new file gets a Config root whose attributes hold the column captions. An existing
            // file keeps its root and attributes and loses only its item children, which are
            // rebuilt from the grid.
            if (!File.Exists(sXmlPath))
            {
                root = doc.CreateElement("Config");
                root.SetAttribute("status", "是否执行");
                root.SetAttribute("tName", "赋值图层");
                root.SetAttribute("fldValue", "赋值字段");
                root.SetAttribute("tCondtion", "赋值条件");
                root.SetAttribute("tCorName", "提取图层");
                root.SetAttribute("tCorCondtion", "提取条件");
                root.SetAttribute("tMethod", "提取方式");
                root.SetAttribute("tRule", "提取规则(字段或表达式)");
                root.SetAttribute("tEsp", "查找容差");
                doc.AppendChild(root);
            }
            else
            {
                doc.Load(sXmlPath);
                root = doc.SelectSingleNode("Config") as XmlElement;
                if (root == null) return;
                XmlNodeList nodes = root.SelectNodes("item");
                if (nodes.Count != 0)
                {
                    foreach (XmlNode node in nodes)
                    {
                        root.RemoveChild(node);
                    }
                }
            }
            for (int i = 0; i < iCount; i++)
            {
                bool bIsCheck = (bool)gridView1.GetRowCellValue(i, gridView1.Columns[0]);
                if (bIsCheck)
                {
                    status = "1";
                }
                else
                {
                    status = "0";
                }
                // Attributes are taken by column index. sType gets column 2, the target type;
                // sCorType gets column 6, the source type; tMethod gets column 7, the mode.
                // GetXmlConfig reads them back into the same columns. The condition columns 4 and
                // 9 are not written.
                tName = gridView1.GetRowCellValue(i, gridView1.Columns[1]) as string;
                tCondtion = gridView1.GetRowCellValue(i, gridView1.Columns[2]) as string;
                fldValue = gridView1.GetRowCellValue(i, gridView1.Columns[3]) as string;
                tCorName = gridView1.GetRowCellValue(i, gridView1.Columns[5]) as string;
                tMethod = gridView1.GetRowCellValue(i, gridView1.Columns[6]) as string;
                tCorCondtion = gridView1.GetRowCellValue(i, gridView1.Columns[7]) as string;
                tRule = gridView1.GetRowCellValue(i, gridView1.Columns[8]) as string;
                // The Double tolerance is saved as its ToString text, which GetXmlConfig parses
                // with double.Parse.
                tEsp = gridView1.GetRowCellValue(i, gridView1.Columns[10]).ToString();

                XmlElement el = doc.CreateElement("item");
                el.SetAttribute("status", status);
                el.SetAttribute("tName", tName);
                el.SetAttribute("sType", tCondtion);
                el.SetAttribute("fldValue", fldValue);
                el.SetAttribute("tCorName", tCorName);
                el.SetAttribute("sCorType", tMethod);
                el.SetAttribute("tMethod", tCorCondtion);
                el.SetAttribute("tRule", tRule);
                el.SetAttribute("tEsp", tEsp);
                root.AppendChild(el);
            }
            doc.Save(sXmlPath);
        }

        /// <summary>
        /// 配置文件
        /// </summary>
        private void GetXmlConfig()
        {
            string status = null;
            string tName = null;
            string fldValue = null;
            string tCondtion = null;
            string tCorName = null;
            string tCorCondtion = null;
            string tMethod = null;
            string tRule = null;
            string tEsp = null;

            string sXmlPath = BaseOperate.GetMainConfigPath();
            sXmlPath += @"\landtool\ToolBox\根据空间位置属性赋值.xml";
            // With no file, the grid starts empty.
            if (!File.Exists(sXmlPath)) return;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(sXmlPath);
            XmlElement root = doc.SelectSingleNode("Config") as XmlElement;
            if (root == null) return;
            XmlNodeList nodeList = root.SelectNodes("item");
            // i is the index of the row just appended and is used as the row handle for
            // SetRowCellValue. Restored rows therefore fill the grid from the top in file order.
            int i = 0;
            foreach (XmlNode node in nodeList)
            {
                XmlElement el = node as XmlElement;
                status = el.GetAttribute("status");
                tName = el.GetAttribute("tName");
                fldValue = el.GetAttribute("fldValue");
                tCondtion = el.GetAttribute("sType");
                tCorName = el.GetAttribute("tCorName");
                tCorCondtion = el.GetAttribute("sCorType");
                tMethod = el.GetAttribute("tMethod");
                tRule = el.GetAttribute("tRule");
                tEsp = el.GetAttribute("tEsp");
                // An item whose layer is not in m_hstbLayer ends loading, so it and every item
                // after it are dropped.
                if (!m_hstbLayer.ContainsKey(tName)) return;
                // This refill leaves the shared field combo with the fields of the last restored
                // row's layer.
                LoadFldData(tName, m_cboEvaFld);
                DataRow dr=m_dtItems.NewRow();
                m_dtItems.Rows.Add(dr);
                if (status == "1")
                {
                    gridView1.SetRowCellValue(i, gridView1.Columns[0], true);
                }
                else
                {
                    gridView1.SetRowCellValue(i, gridView1.Columns[0], false);
                }
                gridView1.SetRowCellValue(i, gridView1.Columns[1], tName);
                gridView1.SetRowCellValue(i, gridView1.Columns[2], tCondtion);
                gridView1.SetRowCellValue(i, gridView1.Columns[3], fldValue);
                gridView1.SetRowCellValue(i, gridView1.Columns[5], tCorName);
                gridView1.SetRowCellValue(i, gridView1.Columns[6], tCorCondtion);
                gridView1.SetRowCellValue(i, gridView1.Columns[7], tMethod);
                gridView1.SetRowCellValue(i, gridView1.Columns[8], tRule);
                // tEsp has to parse as a double. GetAttribute returns an empty string for a
                // missing attribute.
                gridView1.SetRowCellValue(i, gridView1.Columns[10], double.Parse(tEsp));
                i++;
            }

        }




        /// <summary>
        /// 退出按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 增加按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // A new row starts unchecked with tolerance 0.0001, from the column defaults, and in
            // Label提取 mode. Every column is made editable except the two type columns and the rule
            // column.
            DataRow row = this.m_dtItems.NewRow();
            m_dtItems.Rows.Add(row);
            for (int i = 0; i < 11; i++)
            {
                gridView1.Columns[i].OptionsColumn.AllowEdit = true;
            }
            gridView1.SetRowCellValue(m_dtItems.Rows.Count - 1, gridView1.Columns["提取方式"], "Label提取");
            gridView1.Columns[2].OptionsColumn.AllowEdit = false;
            gridView1.Columns[6].OptionsColumn.AllowEdit = false;
            gridView1.Columns[8].OptionsColumn.AllowEdit = false;
        }

        /// <summary>
        /// 删除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // With no focused data row, GetDataRow yields null and nothing is removed.
            int iSelectedRow = gridView1.FocusedRowHandle;
            DataRow row = gridView1.GetDataRow(iSelectedRow);
            if (row != null)
                m_dtItems.Rows.Remove(row);
        }

        /// <summary>
        /// 全选按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            // Sets column 0 to true on every row.
            int iCount = this.m_dtItems.Rows.Count;
            for (int i = 0; i < iCount; i++)
            {
                gridView1.SetRowCellValue(i, gridView1.Columns[0], true);
            }

        }

        /// <summary>
        /// 反选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAntiSelect_Click(object sender, EventArgs e)
        {
            // Sets every row's check box to false. It does not invert the current state.
            int iCount = this.m_dtItems.Rows.Count;
            for (int i = 0; i < iCount; i++)
            {
                gridView1.SetRowCellValue(i, gridView1.Columns[0], false);
            }
        }

        /// <summary>
        /// 修改按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAlter_Click(object sender, EventArgs e)
        {
            // Applies the same editability as btnAdd_Click without adding a row. Only columns 2, 6
            // and 8 stay read-only.
            for (int i = 0; i < 11; i++)
            {
                gridView1.Columns[i].OptionsColumn.AllowEdit = true;
            }
            gridView1.Columns[2].OptionsColumn.AllowEdit = false;
            gridView1.Columns[6].OptionsColumn.AllowEdit = false;
            gridView1.Columns[8].OptionsColumn.AllowEdit = false;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            saveStatus();
        }

        /// <summary>
        /// 选择图层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLayerSel_Click(object sender, EventArgs e)
        {
            // Multiselect allows several classes to be added at once. Filter index 0 opens simple
            // feature classes, and any other index opens annotation classes.
            MapGIS.UI.Controls.GDBOpenFileDialog dlgOpenSFCls = new MapGIS.UI.Controls.GDBOpenFileDialog();
            dlgOpenSFCls.Title = "选择数据";
            //确定对话框基本属性
            dlgOpenSFCls.Multiselect = true;
            dlgOpenSFCls.Filter = "简单要素类(sfcls)|sfcls" + "|注记类|acls";
            dlgOpenSFCls.FilterIndex = 0;

            // The previous layer lists are cleared before the dialog opens, so cancelling it
            // leaves no layers to choose from.
            m_hstbLayer.Clear();
            m_hstbLyrType.Clear();
            m_hstbPickLayerType.Clear();
            m_cboEvaLayer.Items.Clear();
            m_cboPickLayer.Items.Clear();
            //获得打开的数据路径并转化为MapLayer类型
            if (dlgOpenSFCls.ShowDialog() == DialogResult.OK)
            {
                foreach (string filename in dlgOpenSFCls.FileNames)
                {
                    // Only paths that are not local files are opened. They are treated as
                    // geodatabase URLs and loaded as vector layers.
                    if (!File.Exists(filename))//地理数据库路径
                    {
                        MapGIS.GeoMap.MapLayer gl = null;
                        MapGIS.GeoMap.VectorLayerType type;

                        if (dlgOpenSFCls.FilterIndex == 0)
                        {
                            type = MapGIS.GeoMap.VectorLayerType.SFclsLayer;
                            gl = new MapGIS.GeoMap.VectorLayer(type);
                        }
                        else
                        {
                            type = MapGIS.GeoMap.VectorLayerType.AnnLayer;
                            gl = new MapGIS.GeoMap.VectorLayer(type);
                        }
                        gl.URL = filename;
                        // The layer name is the text after the last '/' in the URL. Of two URLs
                        // ending in the same name, only the first is listed.
                        gl.Name = filename.Substring(filename.LastIndexOf('/') + 1);
                        gl.ConnectData();

                        // Type text follows getMapData. A simple feature class with a geometry
                        // type other than point, line or region is still listed here, with a null
                        // type.
                        if (gl.IsValid)    //打开成功则添加到图层列表
                        {
                            string strLayerName = gl.Name;
                            string strLayerType = null;
                            if (gl.ClsType == MapGIS.GeoDataBase.XClsType.XSFCls)
                            {
                                SFeatureCls sfcls1 = gl.GetData() as SFeatureCls;
                                if (sfcls1 == null) continue;
                                GeomType geomType = sfcls1.GeomType;
                                if (geomType == GeomType.Pnt)
                                {
                                    strLayerType = "点";
                                }
                                else if (geomType == GeomType.Lin)
                                {
                                    strLayerType = "线";
                                }
                                else if (geomType == GeomType.Reg)
                                {
                                    strLayerType = "区";
                                }

                            }
                            else if (gl.ClsType == MapGIS.GeoDataBase.XClsType.XACls)
                            {
                                AnnotationCls acls = gl.GetData() as AnnotationCls;
                                if (acls == null) continue;
                                strLayerType = "注记";
                            }
                            else continue;

                            if (m_hstbLayer.ContainsKey(strLayerName)) continue;
                            m_hstbLayer.Add(strLayerName, gl);
                            m_hstbLyrType.Add(strLayerName, strLayerType);
                            m_hstbPickLayerType.Add(strLayerName, strLayerType);

                            m_cboEvaLayer.Items.Add(strLayerName);
                            m_cboPickLayer.Items.Add(strLayerName);
                        }
                    }
                }
            }
            // The mode list is rebuilt with the same three options on every call, so repeated
            // selections never add duplicates. The defaults then point at the first item of each
            // list.
            if (m_cboPickMode.Items != null && m_cboPickMode.Items.Count > 0)
            {
                m_cboPickMode.Items.Clear();
            }
            gridView1.Columns["提取方式"].ColumnEdit = m_cboPickMode;
            m_cboPickMode.Items.AddRange(new object[] { "Label提取", "边界提取", "边界裁剪" });
            if (m_cboPickMode.Items != null && m_cboPickMode.Items.Count > 0)
            {
                m_strPickMode = m_cboPickMode.Items[0].ToString();
            }
            if (m_cboEvaLayer.Items != null && m_cboEvaLayer.Items.Count > 0)
            {
                m_strEvaLayer = m_cboEvaLayer.Items[0].ToString();
            }
            if (m_cboPickLayer.Items != null && m_cboPickLayer.Items.Count > 0)
            {
                m_strPickLayer = m_cboPickLayer.Items[0].ToString();
            }
        }

        /// <summary>
        /// When focus moves, the shared target-field combo is refilled for the new row's target
        /// layer. Condition-column editing is then set from that row's mode, as in
        /// m_cboPickMode_SelectedValueChanged. A row without a target layer returns early, so the
        /// previous editability stays.
        /// </summary>
        private void gridView1_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            DataRow dr=gridView1.GetFocusedDataRow();
            if (dr == null)
            {
                return;
            }
            string strEvaLayerName = dr["赋值图层"].ToString();
            if (string.IsNullOrEmpty(strEvaLayerName)) return;
            LoadFldData(strEvaLayerName, m_cboEvaFld);
            if (dr != null)
            {
                string strLayerType = dr["提取方式"].ToString();
                if (string.Compare("Label提取", strLayerType) == 0)
                {
                    gridView1.Columns["赋值条件"].OptionsColumn.AllowEdit = true;
                    gridView1.Columns["提取条件"].OptionsColumn.AllowEdit = true;
                }
                else
                {
                    gridView1.Columns["赋值条件"].OptionsColumn.AllowEdit = false;
                    gridView1.Columns["提取条件"].OptionsColumn.AllowEdit = false;
                }
            }

        }

        private void repositoryItemButtonEditSrc_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // The layer is looked up by name in the current map rather than in m_hstbLayer. The
            // query form starts from the row's current condition, and its SQLexpress is written
            // back to 提取条件 however the form was closed.
            DataRow dr = gridView1.GetFocusedDataRow();
            string strSQL = dr["提取条件"].ToString();
            Map m_map = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(null);
            MapLayer mlayer = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetLayer(dr["提取图层"].ToString());
            AttQueryForm m_atform = new AttQueryForm(strSQL, mlayer);
            m_atform.ShowDialog();
            gridView1.SetRowCellValue(gridView1.FocusedRowHandle, "提取条件", m_atform.SQLexpress);
        }

        private void repositoryItemButtonEditDes_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Same as the source-condition editor, but for the target layer and 赋值条件.
            DataRow dr = gridView1.GetFocusedDataRow();
            string strSQL = dr["赋值条件"].ToString();
            MapLayer mlayer = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetLayer(dr["赋值图层"].ToString());
            AttQueryForm m_atform = new AttQueryForm(strSQL, mlayer);
            m_atform.ShowDialog();
            gridView1.SetRowCellValue(gridView1.FocusedRowHandle, "赋值条件", m_atform.SQLexpress);
        }

        #endregion
    }

}
