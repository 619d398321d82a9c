/*
 * Lets the user set up rows that copy a field value from one polygon layer of the current map onto
 * the overlapping polygons of another, and then runs that copy. The constructor binds a DataTable
 * to the grid, collects the map's feature layers into hashtables, and loads saved rows from an XML
 * file under the main config path. Shared combo editors write layer and field choices into the
 * focused row. On execute, the rows are saved silently, and each checked row is validated and
 * copied into form fields that the worker method AttEvaBetweenRegLayer reads. That worker backs up
 * polygon areas, overlays both layers into a temporary database, sums the overlap ratio for each
 * source polygon and extracted value, and writes back the chosen value plus lists of all values
 * and their percentages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    /// <summary>
    /// Dialog form in which each grid row is one unit of work; the private fields below carry one
    /// row's settings at a time from setVal into the worker method.
    /// </summary>
    public class FormLayerBetweenAtt : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.SimpleButton btnExecute;
        private DevExpress.XtraEditors.SimpleButton btnQuit;
        private DevExpress.XtraEditors.SimpleButton btnAdd;
        private DevExpress.XtraEditors.SimpleButton btnDelete;
        private DevExpress.XtraEditors.SimpleButton btnSave;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEditSrc;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEditDes;
        private DevExpress.XtraEditors.SimpleButton btnAntiSelect;
        private DevExpress.XtraEditors.SimpleButton btnCheckAll;
        private DevExpress.XtraEditors.LabelControl txtSM;

        /// <summary>
        /// A new progress dialog is created for each executed row in setVal; the worker reports
        /// progress through the static FormProgress.SetTipInfo and SetCurPerc calls, not through
        /// this instance.
        /// </summary>
        FormProgress formProgress = null;
        //图层属性数据
        DataTable m_dtItems = new DataTable();
        /// <summary>
        /// setVal resolves these feature classes and fields for the row being run, and
        /// AttEvaBetweenRegLayer reads them, so they must be assigned before the progress dialog is
        /// shown.
        /// </summary>
        SFeatureCls m_sfclsEva = null;
        Field fdEva = null;
        SFeatureCls m_sfclsPick = null;
        Field fdPick = null;

        #region 界面赋值需要的变量
        //赋值图层名称
        private string m_strEvaLayer = null;
        //提取图层名称
        private string m_strPickLayer = null;
        //提取字段名称
        private string m_strPickFld = null;
        //赋值字段名称
        private string m_strEvaFld = null;
        //面积占比
        private double m_mjzb = 0.5;
        //能够更新到字段的 最大长度
        private int maxLength = 255;
        //地类级别
        private string strDlJb = "";
        //提取算法
        private string m_strPickMethod = "相交面积占比";
        
        /// <summary>
        /// setVal creates a new thread for each checked row and passes it to FormProgress together
        /// with the dialog.
        /// </summary>
        private Thread m_thread = null;
        #endregion

        #region 界面相关字段
        /// <summary>
        /// Keyed by layer name and holding the MapLayer; GetXmlConfig, LoadFldData and setVal all
        /// look up layers here, so a name missing from this table counts as not on the map.
        /// </summary>
        Hashtable m_hstbLayer = new Hashtable();//图层表 名称，图层
        /// <summary>
        /// Maps a layer name to 点, 线, 区 or null; setVal accepts a row only when both of its layer
        /// types are 区.
        /// </summary>
        Hashtable m_hstbLyrType = new Hashtable();//图层类别，图斑类型
        /// <summary>
        /// Filled with the same name-to-type pairs as m_hstbLyrType.
        /// </summary>
        Hashtable m_hstbPickLayerType = new Hashtable();//图层表 名称，图层
        /// <summary>
        /// There is one editor instance per column, shared by every grid row, so the field combos
        /// list only the fields of the layer loaded last and must be reloaded when focus moves to
        /// another row.
        /// </summary>
        DevExpress.XtraEditors.Repository.RepositoryItemComboBox m_cboEvaLayer = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        DevExpress.XtraEditors.Repository.RepositoryItemComboBox m_cboEvaFld = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        DevExpress.XtraEditors.Repository.RepositoryItemComboBox m_cboPickLayer = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        DevExpress.XtraEditors.Repository.RepositoryItemComboBox m_cboPickFld = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        DevExpress.XtraEditors.Repository.RepositoryItemComboBox m_cboDLType = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        DevExpress.XtraEditors.Repository.RepositoryItemComboBox m_cboPickMethod = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        DevExpress.XtraEditors.Repository.RepositoryItemTextEdit m_txtArea = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormLayerBetweenAtt()
        {
            // The order matters: the grid must exist before SetDataTable binds it, and getMapData
            // must fill the layer tables before GetXmlConfig checks saved layer names against
            // them; the change handlers are attached afterwards.
            InitializeComponent();
            SetDataTable();
            getMapData();
            GetXmlConfig();
            m_cboEvaLayer.SelectedValueChanged +=new EventHandler(m_cboEvaLayer_SelectedValueChanged);
            m_cboPickLayer.SelectedValueChanged +=new EventHandler(m_cboPickLayer_SelectedValueChanged);
            m_cboPickMethod.SelectedValueChanged +=new EventHandler(m_cboPickMethod_SelectedValueChanged);
            gridView1.FocusedRowChanged +=new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(gridView1_FcsRowChanged);
            if (m_dtItems != null && m_dtItems.Rows.Count > 0)
            {
                // When saved rows exist, focus is set to handle -1, which gridView1_FcsRowChanged
                // ignores, so no row starts focused.
                gridView1.FocusedRowHandle = -1;
            }
        }
        /// <summary>
        /// 图层combox选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_cboEvaLayer_SelectedValueChanged(object sender, EventArgs e)
        {
            // The sender is the in-place editor of the focused cell; the chosen name also looks up
            // the layer type in m_hstbLyrType and reloads the shared field combo for that layer.
            DevExpress.XtraEditors.ComboBoxEdit cbo = sender as DevExpress.XtraEditors.ComboBoxEdit;
            int iRow = gridView1.FocusedRowHandle;
            gridView1.SetRowCellValue(iRow, gridView1.Columns["赋值图层"], cbo.SelectedItem.ToString());
            gridView1.SetRowCellValue(iRow, gridView1.Columns["赋值图层类型"], m_hstbLyrType[cbo.SelectedItem.ToString()]);
            LoadFldData(cbo.SelectedItem.ToString(), this. m_cboEvaFld);
            // Sets the field cell to the first listed field; this requires the layer to keep at
            // least one field after LoadFldData hides MPAREA, MPPERIMETER, MPLAYER and ID.
            gridView1.SetRowCellValue(iRow, gridView1.Columns["赋值字段"], m_cboEvaFld.Items[0].ToString());

        }
        /// <summary>
        /// 更新combox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_cboPickLayer_SelectedValueChanged(object sender, EventArgs e)
        {
            // Does the same for the extract side as the assign-layer handler: name, type, field
            // list and a default first field are written into the focused row.
            DevExpress.XtraEditors.ComboBoxEdit cbo = sender as DevExpress.XtraEditors.ComboBoxEdit;
            int iRow = gridView1.FocusedRowHandle;
            gridView1.SetRowCellValue(iRow, gridView1.Columns["提取图层"], cbo.SelectedItem.ToString());
            gridView1.SetRowCellValue(iRow, gridView1.Columns["提取图层类型"], m_hstbLyrType[cbo.SelectedItem.ToString()]);
            LoadFldData(cbo.SelectedItem.ToString(), this.m_cboPickFld);
            gridView1.SetRowCellValue(iRow, gridView1.Columns["提取字段"], m_cboPickFld.Items[0].ToString());
        }
        /// <summary>
        /// 更改单元格事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_cboPickMethod_SelectedValueChanged(object sender, EventArgs e)
        {
            //单元格值改变事件(改当前行其他列的数据) 用pickEdit的EditValueChanged事件不会保存,pickEdit获得焦点就失去了
           DevExpress.XtraEditors.ComboBoxEdit cbo = sender as DevExpress.XtraEditors.ComboBoxEdit;
           // The chosen method is stored in the single field m_strPickMethod, which the worker
           // reads, and is copied into every existing row's 提取方式 cell.
           m_strPickMethod = cbo.SelectedItem.ToString();
           int iCount = gridView1.DataRowCount;
           for (int iRow = 0; iRow < iCount;iRow++ )
              gridView1.SetRowCellValue(iRow,gridView1.Columns["提取方式"], m_strPickMethod);
           // The threshold column is hidden for 最大面积占比 because that method does not compare
           // against m_mjzb; it takes the value with the largest summed ratio instead.
           if (cbo.SelectedItem.ToString() == "最大面积占比")
           {
               gridView1.Columns["面积占比>="].Visible = false;
           }
           else
           {
               gridView1.Columns["面积占比>="].Visible = true;
           }
           
        }
        /// <summary>
        /// 更改面积占比事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_txtArea_EditValueChanged(object sender, EventArgs e)
        {
            //单元格值改变事件(改当前行其他列的数据) 用pickEdit的EditValueChanged事件不会保存,pickEdit获得焦点就失去了
            DevExpress.XtraEditors.TextEdit txt = sender as DevExpress.XtraEditors.TextEdit;
            int iRow = gridView1.FocusedRowHandle;
            gridView1.SetRowCellValue(iRow, gridView1.Columns["面积占比>="], txt.EditValue);
        }

        /// <summary>
        /// 焦点改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridView1_FcsRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            // The field combos are shared by all rows, so moving focus reloads them with the
            // fields of the new row's layers; a blank assign layer stops both reloads.
            int curRowIdx = gridView1.FocusedRowHandle;
            if (curRowIdx < 0)//当为树形表头点击时 出错
            {
                return;
            }
            string strEvaName = gridView1.GetRowCellValue(curRowIdx, gridView1.Columns["赋值图层"]) as string;
            if (string.IsNullOrWhiteSpace(strEvaName))
                return;
            LoadFldData(strEvaName, m_cboEvaFld);
            string strPickName = gridView1.GetRowCellValue(curRowIdx, gridView1.Columns["提取图层"]) as string;
            if (string.IsNullOrWhiteSpace(strPickName))
                return;
            LoadFldData(strPickName, m_cboPickFld);
        }

        #region 界面方法
        /// <summary>
        ///加载数据模型 
        /// </summary>
        private void SetDataTable()
        {
            DataColumn dc = new DataColumn();
            // Columns are added as strings first, and the four whose types matter are retyped
            // before any row exists, because a DataTable refuses a DataType change once a column
            // holds data.
            m_dtItems.Columns.Add("是否执行");
            m_dtItems.Columns.Add("赋值图层");
            m_dtItems.Columns.Add("赋值图层类型");
            m_dtItems.Columns.Add("赋值字段");
            m_dtItems.Columns.Add("提取图层");
            m_dtItems.Columns.Add("提取图层类型");
            m_dtItems.Columns.Add("提取字段");
            m_dtItems.Columns.Add("面积占比>=");
            m_dtItems.Columns.Add("地类级别");
            m_dtItems.Columns.Add("提取方式");
            //设置列数据类型
            m_dtItems.Columns["是否执行"].DataType = System.Type.GetType("System.Boolean");
            //default
            m_dtItems.Columns["是否执行"].DefaultValue = false;
            m_dtItems.Columns["提取方式"].DataType = System.Type.GetType("System.String");
            m_dtItems.Columns["提取方式"].DefaultValue = "相交面积占比";
            m_dtItems.Columns["面积占比>="].DataType = System.Type.GetType("System.Double");
            // New rows start at 0.5, the same lower bound that setVal enforces when it runs a row.
            m_dtItems.Columns["面积占比>="].DefaultValue=0.5;
            m_dtItems.Columns["地类级别"].DataType = System.Type.GetType("System.String");
            m_dtItems.Columns["地类级别"].DefaultValue=string.Empty;

            //绑定grid
            gridControl1.DataSource = m_dtItems;
            // Setting DataSource created one grid column per DataTable column in the same order;
            // locking column moves keeps index 0 on 是否执行, which saveConfig reads by position.
            for (int i = 0; i < m_dtItems.Columns.Count;i++ )
            {
                gridView1.Columns[i].OptionsColumn.AllowMove = false;
            }
        }
        /// <summary>
        /// 获取地图图层数据 
        /// </summary>
        private void getMapData()
        {
            // Only feature-class layers are kept; layers of any other kind, and layers whose data
            // is not an SFeatureCls, are skipped.
            MapGIS.GeoMap.Map curMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap();
            if (curMap != null)
            {
                List<MapGIS.GeoMap.MapLayer> _MapLayers = new List<MapLayer>();
                BaseMapOper.bridadorMapGetAllLayer(curMap, ref _MapLayers);
                for (int i = 0; i < _MapLayers.Count; i++)
                {
                    //图层名称
                    string strLayerName = _MapLayers[i].Name;
                    string strLayerType = null;
                    // A feature class that is neither point, line nor area keeps a null type, and
                    // setVal rejects such a layer as not 区.
                    if (_MapLayers[i].ClsType == XClsType.FEATURECLASS)
                    {
                        SFeatureCls sfClsTemp = _MapLayers[i].GetData() as SFeatureCls;
                        if (sfClsTemp == null)
                            continue;
                        GeomType gt = sfClsTemp.GeomType;
                        if (Bridador.BaseGisOper.SFeatureClsSupport.IsPointClass(gt))
                        {
                            strLayerType = "点";
                        }
                        else if (Bridador.BaseGisOper.SFeatureClsSupport.IsLineClass(gt))
                        {
                            strLayerType = "线";
                        }
                        else if (Bridador.BaseGisOper.SFeatureClsSupport.IsAreaClass(gt))
                        {
                            strLayerType = "区";
                        }
                    }
                    else
                    {
                        continue;
                    }
                    // Hashtable.Add throws on a second layer with the same name, so only the first is listed.
                    if (m_hstbLayer.ContainsKey(strLayerName))
                        continue;
                    // Each name is added to all three tables and both layer combos, so combo items
                    // and hashtable keys stay in step.
                    m_hstbLayer.Add(strLayerName, _MapLayers[i]);
                    m_hstbLyrType.Add(strLayerName, strLayerType);
                    m_hstbPickLayerType.Add(strLayerName, strLayerType);
                    m_cboEvaLayer.Items.Add(strLayerName);
                    m_cboPickLayer.Items.Add(strLayerName);
                    
                }
            }                   
        }
        /// <summary>
        /// 获取配置文件
        /// </summary>
        private void GetXmlConfig()
        {
            #region  临时变量
            string strState = null;
            string strCTLRLayerName = null;
            string strCTLRFldName = null;
            string strCLTRLayerType = null;
            string strCTLayerName = null;
            string strCTLRFldName2 = null;
            string strCLTRLayerType2 = null;
            //面积占比
            string strAreaZB = null;
            //地类级别
            string strDLType = null;
            #endregion
            // saveConfig and CreateConfigXML build the same relative path, so all three methods
            // read and write one file.
            string strConfigPath = BaseOperate.GetMainConfigPath();
            strConfigPath += @"\landtool\ToolBox\根据面积占比属性赋值.xml";
            if (!File.Exists(strConfigPath))
            {
                //创建默认配置文件
                bool boolState = CreateConfigXML();
                // If the default file cannot be written, no rows are loaded and the grid starts
                // empty.
                if (boolState == false)    
                    return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(strConfigPath);
            // A document whose root element is not Config is ignored, and the grid stays empty.
            XmlElement root = xmlDoc.SelectSingleNode("Config") as XmlElement;
            if (root == null)
                return;

            XmlNodeList allNodes = root.SelectNodes("item");
            int i = 0;
            // Each item element becomes one grid row; its attributes state, tName, fldValue,
            // evaType, tCorName, tCorFld, tCorType, AreaZB and DLType match those saveConfig
            // writes, and rows already added before a stop stay in the grid.
            foreach (XmlNode node in allNodes)
            {
                XmlElement item = node as XmlElement;
                strState = item.GetAttribute("state");
                strCTLRLayerName = item.GetAttribute("tName");
                strCTLRFldName = item.GetAttribute("fldValue");
                strCLTRLayerType = item.GetAttribute("evaType");
                strCTLayerName = item.GetAttribute("tCorName");
                strCTLRFldName2 = item.GetAttribute("tCorFld");
                strCLTRLayerType2 = item.GetAttribute("tCorType");
                strAreaZB = item.GetAttribute("AreaZB");
                strDLType = item.GetAttribute("DLType");
                //赋值图层或提取图层地图不存在时，直接退出配置文件读取
                if (m_hstbLayer[strCTLRLayerName] == null || m_hstbLayer[strCTLayerName] == null)
                    return;
                // Loading field lists for each item leaves the shared combos holding the fields of
                // the last item read.
                LoadFldData(strCTLRLayerName, m_cboEvaFld);
                LoadFldData(strCTLayerName, m_cboPickFld);
                DataRow dr = m_dtItems.NewRow();
                // The row is added first so the grid has a row at handle i; i counts rows in file
                // order, so the cell writes go into this new DataRow.
                m_dtItems.Rows.Add(dr);
                // Only the exact text 1 checks the row; any other value, including a missing
                // attribute, leaves it unchecked.
                if (strState == "1")
                {
                    gridView1.SetRowCellValue(i, gridView1.Columns["是否执行"], true);
                }
                else
                {
                    gridView1.SetRowCellValue(i, gridView1.Columns["是否执行"], false);
                }
                gridView1.SetRowCellValue(i, gridView1.Columns["赋值图层"], strCTLRLayerName);
                gridView1.SetRowCellValue(i, gridView1.Columns["赋值图层类型"], strCLTRLayerType);
                gridView1.SetRowCellValue(i, gridView1.Columns["赋值字段"], strCTLRFldName);
                gridView1.SetRowCellValue(i, gridView1.Columns["提取图层"], strCTLayerName);
                gridView1.SetRowCellValue(i, gridView1.Columns["提取图层类型"], strCLTRLayerType2);
                gridView1.SetRowCellValue(i, gridView1.Columns["提取字段"], strCTLRFldName2);
                gridView1.SetRowCellValue(i, gridView1.Columns["地类级别"], strDLType);
                // An unparsable or missing AreaZB keeps the column default 0.5; a parsable one
                // such as 0.6 is written as text into the Double column.
                double dpj = -1;
                if(double.TryParse(strAreaZB, out dpj))
                {
                    gridView1.SetRowCellValue(i, gridView1.Columns["面积占比>="], strAreaZB);
                }
                i++;
            }           
        }
        /// <summary>
        /// 加载字段
        /// </summary>
        /// <param name="strLyrName"></param>
        /// <param name="cbo"></param>
        private void LoadFldData(string strLyrName, DevExpress.XtraEditors.Repository.RepositoryItemComboBox cbo)
        {
            // The combo is cleared first so it never mixes the fields of two layers; the layer
            // name must be a key of m_hstbLayer, because the lookup result is cast and used
            // directly.
            cbo.Items.Clear();
            SFeatureCls sfCls = ((MapGIS.GeoMap.MapLayer)m_hstbLayer[strLyrName]).GetData() as SFeatureCls;
            //为空和属性结构为空
            if (sfCls == null)
                return;
            int iFdCout = sfCls.Fields.Count;
            string strFdName;
            for (int i = 0; i < iFdCout; i++)
            {
                strFdName = sfCls.Fields.GetItem(i).FieldName;
                // The system fields are compared in upper case, so a field spelled mpArea is
                // hidden as well.
                if (strFdName.ToUpper().Equals("MPAREA") || strFdName.ToUpper().Equals("MPPERIMETER")
                    || strFdName.ToUpper().Equals("MPLAYER") || strFdName.ToUpper().Equals("ID"))
                    continue;
                cbo.Items.Add(strFdName);
            }
        }
        #endregion

        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormLayerBetweenAtt_Load(object sender, EventArgs e)
        {
            // 一级 turns on the land-class code check in AttEvaBetweenRegLayer; 无 leaves the
            // extracted value as computed.
            m_cboDLType.Items.Add("一级");
            m_cboDLType.Items.Add("无");
            // The shared editors are registered with the grid control and then assigned to their
            // columns as ColumnEdit.
            gridView1.GridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
                m_cboEvaLayer, m_cboEvaFld,m_cboPickLayer,m_cboPickFld,m_cboDLType,m_cboPickMethod,m_txtArea});
            gridView1.Columns["赋值图层"].ColumnEdit = m_cboEvaLayer;
            gridView1.Columns["赋值字段"].ColumnEdit = m_cboEvaFld;
            gridView1.Columns["提取图层"].ColumnEdit = m_cboPickLayer;
            gridView1.Columns["提取字段"].ColumnEdit = m_cboPickFld;
            gridView1.Columns["地类级别"].ColumnEdit = m_cboDLType;
            gridView1.Columns["提取方式"].ColumnEdit = m_cboPickMethod;
            gridView1.Columns["面积占比>="].ColumnEdit = m_txtArea;
           
            //设置单元格只读
            //可编辑设置与更改图层赋值时的动态读写变化
            gridView1.Columns["赋值图层"].OptionsColumn.AllowEdit = true;
            // The two type columns are read-only because the layer handlers fill them from
            // m_hstbLyrType.
            gridView1.Columns["赋值图层类型"].OptionsColumn.AllowEdit = false;
            gridView1.Columns["赋值字段"].OptionsColumn.AllowEdit = true;
            gridView1.Columns["提取图层"].OptionsColumn.AllowEdit = true;
            gridView1.Columns["提取图层类型"].OptionsColumn.AllowEdit = false;
            gridView1.Columns["提取字段"].OptionsColumn.AllowEdit = true;
            gridView1.Columns["提取方式"].OptionsColumn.AllowEdit = true;
            gridView1.Columns["面积占比>="].OptionsColumn.AllowEdit = true;
            gridView1.Columns["地类级别"].OptionsColumn.AllowEdit = true;
            //只能下拉选择
            
            if(m_cboEvaLayer.Items.Count > 0)
            {
                // These starting values are replaced by setVal with each row's own layers before
                // any work is done.
                m_strEvaLayer = m_cboEvaLayer.Items[0].ToString();
            }
            if(m_cboPickLayer.Items.Count > 0)
            {
                m_strPickLayer = m_cboPickLayer.Items[0].ToString();
            }
            // The first item matches the initial m_strPickMethod and the column default.
            m_cboPickMethod.Items.Add("相交面积占比");
            m_cboPickMethod.Items.Add("最大面积占比");
            // DisableTextEditor limits these cells to list choices, so a name typed by hand cannot
            // reach the hashtable lookups.
            m_cboEvaLayer.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            m_cboEvaFld.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            m_cboPickLayer.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            m_cboPickFld.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            m_cboDLType.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            m_cboPickMethod.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;

            //占比类型
            m_txtArea.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            // The mask accepts a 0, a point, one digit from 5 to 9 and then digits 1 to 9, so 0.5
            // and 0.75 pass while 0.4 or 1 do not; setVal still clamps whatever the cell holds.
            m_txtArea.Mask.EditMask = @"([0]{1}[.][5-9]{1}[1-9]*)";
            
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExecute_Click(object sender, EventArgs e)
        {
            //界面发生了变化
            saveConfig(2);
            // The rows were just written to the config file with type 2, which suppresses the save
            // messages; the flow status then records setVal's result.
            if (setVal())
            {
                Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Success);
            }
            else
            {
                Bridador.BaseOper.FlowOper.SetCurFlowStatus(Bridador.BaseOper.FlowOper.Fail);
            }
        }
        /// <summary>
        /// 逐行校验并执行赋值
        /// </summary>
        /// <returns></returns>
        private bool setVal()
        {
            // Checked rows run in grid order; the first row that fails a check shows a message and
            // ends the run with false, while rows run before it stay applied.
            string ctlrType = "";
            string cltrType = "";
            Bridador.BaseOper.DebugTool.yDebugStrTime("开始进行图层间属性赋值...");
            Bridador.BaseOper.DebugTool.yDebugStr(string.Format("共有{0}个图层进行赋值",m_dtItems.Rows.Count));
            for (int i = 0; i < m_dtItems.Rows.Count;i++ )
            {
                // The cast works because the Boolean column defaults to false, so rows created
                // through the table never hold DBNull here.
                if (!(bool)gridView1.GetRowCellValue(i,gridView1.Columns["是否执行"]))
                    continue;
                // Each row's settings are copied into form fields instead of being passed to the
                // worker, which reads those fields once its thread runs.
                m_strEvaLayer = gridView1.GetRowCellValue(i, gridView1.Columns["赋值图层"]) as string;
                ctlrType = gridView1.GetRowCellValue(i,gridView1.Columns["赋值图层类型"]) as string;
                m_strEvaFld = gridView1.GetRowCellValue(i, gridView1.Columns["赋值字段"]) as string;
                m_strPickLayer = gridView1.GetRowCellValue(i,gridView1.Columns["提取图层"]) as string;
                cltrType = gridView1.GetRowCellValue(i, gridView1.Columns["提取图层类型"]) as string;
                m_strPickFld = gridView1.GetRowCellValue(i, gridView1.Columns["提取字段"]) as string;
                strDlJb = gridView1.GetRowCellValue(i, gridView1.Columns["地类级别"]) as string;
                // An out-of-range or unparsable ratio falls back to 0.5 and the cell is rewritten:
                // for example, 0.3 or 1.2 becomes 0.5, while 0.8 is kept.
                if (!double.TryParse(gridView1.GetRowCellValue(i, gridView1.Columns["面积占比>="]).ToString(), out m_mjzb) || m_mjzb < 0.5 || m_mjzb > 1)
                {
                    m_mjzb = 0.5;
                    gridView1.SetRowCellValue(i, gridView1.Columns["面积占比>="], m_mjzb.ToString());
                }
                if (m_strEvaLayer == null)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("请输入赋值图层！", "提示");
                    return false;
                }
                if (String.IsNullOrEmpty(m_strEvaFld))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("请输入赋值字段！", "提示");
                    return false;
                }
                if (String.IsNullOrEmpty(m_strPickLayer))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("请输入提取图层！", "提示");
                    return false;
                }
                if (String.IsNullOrEmpty(m_strPickFld))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("请输入提取字段！", "提示");
                    return false;
                }

                // Both layers must be area layers because the worker treats the features as
                // polygons and computes their areas.
                if (ctlrType != "区" || cltrType != "区")
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("赋值图层,提取图层必须为区！", "提示");
                    return false;
                }

                // Overlaying a layer with itself is refused.
                if (m_strPickLayer == m_strEvaLayer)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("赋值图层,提取图层必须为两个不同图层！", "提示");
                    return false;
                }
                Bridador.BaseOper.DebugTool.yDebugStr(string.Format("赋值图层为{0},提取图层为{1};赋值字段为{2},提取字段为{3}", m_strEvaLayer, m_strPickLayer, m_strEvaFld, m_strPickFld));
                MapGIS.GeoMap.MapLayer lyrEva = m_hstbLayer[m_strEvaLayer] as MapGIS.GeoMap.MapLayer;
                MapGIS.GeoMap.MapLayer lyrPick =  m_hstbLayer[m_strPickLayer] as MapGIS.GeoMap.MapLayer;
                if (lyrEva == null ||lyrPick == null)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("获取图层失败,执行失败");
                    Bridador.BaseOper.DebugTool.yDebugStr("获取图层失败,赋值结束");
                    return false;
                }
                
                m_sfclsEva = lyrEva.GetData() as SFeatureCls;
                m_sfclsPick = lyrPick.GetData() as SFeatureCls;

                if (m_sfclsEva == null || m_sfclsPick == null)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("图层数据为空！", "提示");
                    return false;
                }

                if (m_sfclsEva.Fields.Count == 0)
                {
                    Bridador.BaseOper.DebugTool.yDebugStr(string.Format("简单要素类{0}属性结构为空,赋值失败", m_sfclsEva.ClsName));
                    return false;
                }

                fdEva = null;
                fdPick = null;
                // Fields are matched by exact, case-sensitive name; when several names match, the
                // last one is used.
                for (short j = 0; j < m_sfclsEva.Fields.Count; j++)
                {
                    if (m_sfclsEva.Fields.GetItem(j).FieldName == m_strEvaFld)
                    {
                        fdEva = m_sfclsEva.Fields.GetItem(j);
                    }
                }
                for (short j = 0; j < m_sfclsPick.Fields.Count; j++)
                {
                    if (m_sfclsPick.Fields.GetItem(j).FieldName == m_strPickFld)
                    {
                        fdPick = m_sfclsPick.Fields.GetItem(j);
                    }
                }

                // fdEva is required, because the worker returns at once when it is null.
                if (fdEva == null || fdPick == null)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("请重新选择赋值字段或提取字段!", "提示");
                    return false;
                }
                //执行赋值
                ParameterizedThreadStart ts = new ParameterizedThreadStart(AttEvaBetweenRegLayer);
                m_thread = new Thread(ts);
                //执行赋值
                formProgress = new FormProgress("属性赋值进程中", m_thread, null, false);
                formProgress.ShowDialog();
            }
            // Reached once every checked row has passed its checks, including when no row is
            // checked; the form closes itself before returning true.
            DevExpress.XtraEditors.XtraMessageBox.Show("赋值完毕！");
            Close();
            Bridador.BaseOper.DebugTool.yDebugStrTime("图层间属性赋值完毕...");
            return true;
        }
        /// <summary>
        /// 属性赋值
        /// </summary>
        /// <param name="obj"></param>
        private void attEva(object obj)
        {
            Dictionary<string, double> dicTemp = new Dictionary<string, double>();
            Fields flSrc = m_sfclsEva.Fields;
            Fields flPick = m_sfclsPick.Fields;
            //是否有from_stateid
            bool hasSrc = false;
            bool hasPick = false;
            bool hasOldFld = false;
            bool hasAllFld = false;
            bool hasMJBFB = false;
            for (int i = 0; i < flSrc.Count; i++)
            {
                if (flSrc.GetItem(i).FieldName == "Old" + fdEva.FieldName)
                {
                    hasOldFld = true;
                }
                if (flSrc.GetItem(i).FieldName == fdEva.FieldName + "_all")
                {
                    hasAllFld = true;
                }
                if (flSrc.GetItem(i).FieldName == "MJBFB")
                {
                    hasMJBFB = true;
                }
                if (flSrc.GetItem(i).FieldName.ToUpper() == "FROM_STATEID")
                {
                    hasSrc = true;
                }
            }
            for (int i = 0; i < flPick.Count; i++)
            {
                if (flPick.GetItem(i).FieldName.ToUpper() == "FROM_STATEID")
                {
                    hasPick = true;
                }
            }
            if (!hasOldFld)
            {
                Field fl = new Field();
                fl.FieldName = "Old" + fdEva.FieldName;
                fl.MskLength = fdEva.MskLength;
                fl.FieldType = fdEva.FieldType;
                fl.Editable = 0;
                flSrc.AppendField(fl);
            }
            if (!hasAllFld)
            {
                Field fl = new Field();
                fl.FieldName = fdEva.FieldName + "_all";
                fl.MskLength = maxLength;
                fl.FieldType = MapGIS.GeoObjects.Att.FieldType.FldTypeSTRING;
                fl.Editable = 1;
                flSrc.AppendField(fl);
            }
            if (!hasMJBFB)
            {
                Field fl = new Field();
                fl.FieldName = "MJBFB";
                fl.MskLength = maxLength;
                fl.FieldType = MapGIS.GeoObjects.Att.FieldType.FldTypeSTRING;
                fl.Editable = 1;
                flSrc.AppendField(fl);
            }
            m_sfclsEva.Fields = flSrc;
            Bridador.BaseOper.DebugTool.yDebugStr("裁剪成功");
            //属性查询
            QueryDef qdSc = new QueryDef();
            if (hasSrc)
            {
                qdSc.Filter = "from_stateid=0";
            }
            else
            {
                qdSc.Filter = "1=1";
            }
            RecordSet rdSrc = m_sfclsEva.Select(qdSc);
            if (rdSrc == null || rdSrc.Count < 1)
                return;
            bool bl = rdSrc.MoveFirst();

            while (!rdSrc.IsEOF)
            {
                bool bBig = false;
                dicTemp.Clear();
                string strAll = "";
                string strAllFB = "";
                Record attSrc = rdSrc.Att;
                bool bAttEva = attSrc.SetFldFromStr("Old" + fdEva.FieldName, attSrc.GetFldToStr(fdEva.FieldName));
                GeoPolygon gplSrc = rdSrc.Geometry as GeoPolygon;
                double area = gplSrc.CalArea();
                //计算面积 相交面积/面积
                if (gplSrc == null)
                {
                    rdSrc.MoveNext();
                    continue;
                }
                //属性查询
                QueryDef qdPick = new QueryDef();
                if (hasPick)
                {
                    qdPick.Filter = "from_stateid=0";
                }
                qdPick.SetSpatial(gplSrc, SpaQueryMode.SPATIAL_INTERSECT);
                RecordSet rdPick = m_sfclsPick.Select(qdPick);
                if (rdPick == null || rdPick.Count < 1)
                {
                    attSrc.SetFldFromStr(fdEva.FieldName, "");
                    rdSrc.MoveNext();
                    continue;
                }
                    
                rdPick.MoveFirst();

                while (!rdPick.IsEOF)
                {
                    GeoPolygon gplPick = rdPick.Geometry as GeoPolygon;
                    if (gplPick == null)
                    {
                        rdPick.MoveNext();
                        continue;
                    }
                    GeoPolygon gplTemp = gplPick.Intersection(gplSrc) as GeoPolygon;
                    double areaTemp = 0;
                    if (gplTemp == null)
                    {
                        GeoPolygons gpsTemp = gplPick.Intersection(gplSrc) as GeoPolygons;
                        if (gpsTemp == null)
                        {
                            rdPick.MoveNext();
                            continue;
                        }
                        for (int i = 0; i < gpsTemp.Count; i++)
                        {
                            areaTemp += gpsTemp[i].CalArea();
                        }
                    }
                    else
                    {
                        areaTemp = gplTemp.CalArea();
                    }
                    double dAreaBFB = Math.Round(areaTemp / gplSrc.CalArea(), 4);
                    string strEva = rdPick.Att.GetFldToStr(fdPick.FieldName);
                    if (dicTemp.ContainsKey(strEva))
                        dicTemp[strEva] += dAreaBFB;
                    else
                        dicTemp.Add(strEva, dAreaBFB);
                    //大于设置值
                    if (dAreaBFB >= m_mjzb)
                    {
                        bBig = true;
                        bool bl1 = attSrc.SetFldFromStr(fdEva.FieldName, strEva);
                    }
                    rdPick.MoveNext();
                }
                foreach (string strKey in dicTemp.Keys)
                {
                    string tes = string.Format("{0}%", dicTemp[strKey] * 100);
                    strAll = string.Format("{0};{1}", strAll, strKey);
                    strAllFB = string.Format("{0};{1}", strAllFB, tes);
                }
                if (!bBig)
                {
                    attSrc.SetFldFromStr(fdEva.FieldName, "");
                }
                //更新固有信息       
                strAll = strAll.TrimStart(';');
                strAllFB = strAllFB.TrimStart(';');
                if (strAll.Length > maxLength)
                {
                    strAll = strAll.Substring(0, maxLength);
                }
                if (strAllFB.Length > maxLength)
                {
                    strAllFB = strAllFB.Substring(0, maxLength);
                }
                attSrc.SetFldFromStr(fdEva.FieldName + "_all", strAll);
                attSrc.SetFldFromStr("MJBFB", strAllFB);
                bool bl2 = m_sfclsEva.UpdateAtt(rdSrc.CurrentID, attSrc);
                rdSrc.MoveNext();
            }
        }

        /// <summary>
        /// 行政区属性赋值
        /// </summary>
        /// <param name="obj"></param>
        private void AttEvaBetweenRegLayer(object obj)
        {
            // Runs on the worker thread and takes all its inputs from form fields set by setVal.
            // It works in steps: back up areas, overlay the layers, sum the ratios, write the
            // results.
            if (m_sfclsEva == null || fdEva == null || m_sfclsPick == null)
                return;
            // A forward-only, read-only cursor over all extract features, used here only to stop
            // early when the extract layer is empty.
            QueryDef qry = new QueryDef()
            {
                CursorType = SetCursorType.ForwardonlyStatic | SetCursorType.Readonly,
                Filter = "1=1",
            };
            //行政区面图层
            RecordSet rsReg = m_sfclsPick.Select(qry);
            //为空
            if (rsReg == null || rsReg.Count == 0)
                return;
            // The overlay output goes into a temporary database, and every later exit path frees
            // it with FreeTempDB.
            DataBase dbSrc = DataBase.OpenTempDB();
            if (dbSrc == null)
            {
                DebugTool.yDebugStr("打开临时GDB失败");
                return;
            }
            SFeatureCls sfclsOut = new SFeatureCls(dbSrc);
            // The class name comes from the current file time, so each run creates a class with
            // its own name.
            if (sfclsOut.Create(DateTime.Now.ToFileTime().ToString(), GeomType.GeomPolygon, 0, 0, null) <= 0)
            {
                DebugTool.yDebugStr("创建临时要素类m_OutSfcls失败");
                DataBase.FreeTempDB(dbSrc);
                return;
            }
            FormProgress.SetTipInfo("第1步:备份字段");
            FormProgress.SetCurPerc(0);

            //备份MpAREA和添加_all字段
            string oldMpArea = "OLDMPAREA";
            // OLDMPAREA holds each source polygon's original area, and mpArea is matched
            // case-insensitively; the two GIS_FID names are read from the overlay output as the
            // source feature id and the extract feature id.
            string MpArea = "mpArea";
            string strFidEva = "GIS_FID_class1";
            string strFidPick = "GIS_FID_class2";
            Fields flds = m_sfclsEva.Fields;
            if (flds == null)
            {
                DebugTool.yDebugStr("fds == null");
                DataBase.FreeTempDB(dbSrc);
                return;
            }
            int iCount = flds.Count;
            Field temp = null;
            string strTemp = null;
            bool isNew1 = false;
            bool isNew2 = false;
            bool isOld = false;
            bool isMjOld = false;
            // Scans the existing fields so each helper field is appended only once across repeated
            // runs.
            for (int i = 0; i < iCount; i++)
            {
                temp = flds.GetItem(i);
                if (temp == null)
                    continue;
                strTemp = temp.FieldName;
                if (strTemp == fdEva.FieldName + "_all")
                {
                    isNew1 = true;
                }
                else if (strTemp == "MJBFB")
                {
                    isNew2 = true;
                }
                else if (strTemp == oldMpArea)
                {
                    isOld = true;
                }
                else if (strTemp.ToUpper() == MpArea.ToUpper())
                {
                    isMjOld = true;
                }
            }
            #region 添加_all字段 用于备份信息

            if (!isNew1)
            {
                Field fl = new Field();
                fl.FieldName = fdEva.FieldName + "_all";
                fl.MskLength = maxLength;
                fl.FieldType = FieldType.FldTypeSTRING;
                fl.Editable = 1;
                flds.AppendField(fl);
            }

            #endregion 添加_all字段 用于备份信息
            #region 添加MJBFB
            if (!isNew2)
            {
                Field fl = new Field();
                fl.FieldName = "MJBFB";
                fl.MskLength = maxLength;
                fl.FieldType = FieldType.FldTypeSTRING;
                fl.Editable = 1;
                flds.AppendField(fl);
            }
            #endregion 添加MJBFB
            #region 添加备份MpArea
            // OLDMPAREA is a nullable fixed-point field, 15 wide with 6 decimals, the same width
            // and precision CreateMpareaInEvaCls uses for mpArea.
            if (!isOld)
            {
                Field fl = new Field();
                fl.FieldName = oldMpArea;
                fl.MskLength = 15;
                ExtField ef = fl.GetExtField();
                if (ef == null)
                {
                    ef = new ExtField(MapGIS.GeoObjects.Att.FieldType.FldTypeFIXPOINT, 0);
                }
                ef.IsNull = true;
                fl.SetExtField(ef);
                fl.FieldType = MapGIS.GeoObjects.Att.FieldType.FldTypeFIXPOINT;
                fl.PointLength = 6;
                fl.Editable = 1;
                flds.AppendField(fl);
            }
            #endregion 添加备份MpArea
            // The changed field list is assigned back to the class, as in the other field edits in
            // this form.
            m_sfclsEva.Fields = flds;
            #region 备份MpArea

            //更新固有信息
            short[] iIndex = new short[1];
            // iIndex holds the one OLDMPAREA index used by the backup write; iIndexUpdate holds
            // the assigned field, its _all list and MJBFB for the final write.
            short[] iIndexUpdate = new short[3];
            iCount = flds.Count;
            for (int i = 0; i < iCount; i++)
            {
                temp = flds.GetItem(i);
                if (temp == null)
                    continue;
                strTemp = temp.FieldName;
                if (strTemp == oldMpArea)
                {
                    iIndex[0] = (short)i;
                }
                else if (strTemp == m_strEvaFld)
                {
                    iIndexUpdate[0] = (short)i;
                }
                else if (strTemp == (m_strEvaFld + "_all"))
                {
                    iIndexUpdate[1] = (short)i;
                }
                else if (strTemp == "MJBFB")
                {
                    iIndexUpdate[2] = (short)i;
                }
            }
            //没有面积 且没有备份面积
            if (!isMjOld)
            {
                // A source class with no mpArea field gets one filled from polygon areas, so the
                // backup below has values to copy.
                CreateMpareaInEvaCls();
            }
            //备份面积
            QueryDef qryBeifen = new QueryDef()
            {
                CursorType = SetCursorType.ForwardonlyStatic | SetCursorType.Readonly,
                Filter = "1=1",
            };
            RecordSet rsBeifen = m_sfclsEva.Select(qryBeifen);
            if (rsBeifen == null || rsBeifen.Count == 0)
            {
                DataBase.FreeTempDB(dbSrc);
                return;
            }
            // The extract field's type decides how its values are normalized before they become
            // dictionary keys.
            FieldType temFldType = m_sfclsPick.Fields.GetItemByName(m_strPickFld).FieldType;
            int iCount3 = rsBeifen.Count;
            Record recTemp = null;
            Bridador.BaseOper.DebugTool.yDebugStrTime("备份字段MPAREA开始");
            // A batch update limited to the OLDMPAREA column; rows are queued with AddRow and
            // written when FlushBuff is called.
            UpdateBuffer uBeifen = m_sfclsEva.BatUpdateAtt(iIndex);
            rsBeifen.MoveFirst();
            while (!rsBeifen.IsBOF && !rsBeifen.IsEOF)
            {
                recTemp = rsBeifen.Att;
                if (recTemp == null)
                {
                    rsBeifen.MoveNext();
                    continue;
                }
                string str = recTemp.GetFldToStr("mpArea");
                double d = 0;
                // A missing or non-numeric mpArea is backed up as 0, and the 0.000001 guard later
                // skips every piece of such a polygon.
                if (!double.TryParse(str, out d))
                {
                    d = 0;
                }

                object[] objVal = new object[1];
                objVal[0] = d;
                uBeifen.AddRow(rsBeifen.CurrentID, objVal);
                rsBeifen.MoveNext();
            }
            // The whole backup is written in one flush before the overlay runs.
            bool bBeifen = uBeifen.FlushBuff();
            Bridador.BaseOper.DebugTool.yDebugStrTime("备份字段MPAREA结束");
            #endregion 备份MpArea
            FormProgress.SetCurPerc(100);
            //裁剪
            Bridador.Analysis.XSpatialAnalysis proOper = new Bridador.Analysis.XSpatialAnalysis();
            FormProgress.SetTipInfo("第2步:正在叠加");
            FormProgress.SetCurPerc(0);
            Bridador.BaseOper.DebugTool.yDebugStrTime("叠加开始");
            // SP_OverLay writes the intersection pieces into sfclsOut; the ratio loop reads
            // OLDMPAREA from those pieces, so the backup must be finished before this call.
            bool bSc = proOper.SP_OverLay(m_sfclsEva, m_sfclsPick, sfclsOut);
            Bridador.BaseOper.DebugTool.yDebugStrTime("叠加结束");

            FormProgress.SetCurPerc(100);
            // Maps a source feature id to the summed area ratio of each extract value that falls
            // inside that feature.
            Dictionary<long, Dictionary<string, double>> dicSrc = new Dictionary<long, Dictionary<string, double>>();
            if (bSc)
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime("计算占比开始");
                FormProgress.SetTipInfo("第3步:进行面积占比计算");
                //求面积比
                QueryDef qryOut = new QueryDef()
                {
                    CursorType = SetCursorType.ForwardonlyStatic | SetCursorType.Readonly,
                };
                // Reads every overlay piece; this query sets no filter.
                RecordSet rsOut = sfclsOut.Select(qryOut);
                if (rsOut == null || rsOut.Count < 1)
                {
                    DataBase.FreeTempDB(dbSrc);
                    return;
                }
                Record temp1 = null;
                Record temp2 = null;
                rsOut.MoveFirst();
                while (!rsOut.IsEOF)
                {
                    temp1 = rsOut.Att;
                    if (temp1 == null)
                    {
                        rsOut.MoveNext();
                        continue;
                    }
                    double MpAreaTemp = 0;
                    double MpAreaScr = 0;
                    double areabl = 0;
                    long a = -1;
                    long b = -1;
                    // A piece is skipped when any id or area cannot be parsed, or when its source
                    // area is 0.000001 or less, which also prevents a division by zero below.
                    if (!long.TryParse(temp1.GetFldToStr(strFidEva), out a))
                    {
                        rsOut.MoveNext();
                        continue;
                    }
                    //原MpArea
                    if (!double.TryParse(temp1.GetFldToStr("MPAREA"), out MpAreaTemp))
                    {
                        rsOut.MoveNext();
                        continue;
                    }
                    //被赋值图层的 MpArea
                    if (!double.TryParse(temp1.GetFldToStr(oldMpArea), out MpAreaScr) || MpAreaScr <= 0.000001)
                    {
                        rsOut.MoveNext();
                        continue;
                    }
                    if (!long.TryParse(temp1.GetFldToStr(strFidPick), out b))
                    {
                        rsOut.MoveNext();
                        continue;
                    }
                    // The extract value is read from the extract class by id, and pieces with a
                    // blank value add nothing to the ratios.
                    temp2 = m_sfclsPick.GetAtt(b);
                    if (temp2 == null)
                    {
                        rsOut.MoveNext();
                        continue;
                    }
                    strTemp = temp2.GetFldToStr(m_strPickFld);
                    if (string.IsNullOrWhiteSpace(strTemp))
                    {
                        rsOut.MoveNext();
                        continue;
                    }
                    //转换类型
                    switch (temFldType)
                    {
                        // Numeric and logical values are parsed and printed again so that equal
                        // values written differently share one key; for a double field, 5.0 and 5
                        // both become 5, and text that fails to parse becomes 0 or False.
                        case FieldType.FldTypeFIXPOINT:
                        case FieldType.FldTypeDOUBLE:
                            double doubledouble = 0;
                            double.TryParse(strTemp, out doubledouble);
                            strTemp = doubledouble.ToString();
                            break;
                        case FieldType.FldTypeFLOAT:
                            float floatfloat = 0;
                            float.TryParse(strTemp, out floatfloat);
                            strTemp = floatfloat.ToString();
                            break;
                        case FieldType.FldTypeINT32:
                        case FieldType.FldTypeINT64:
                            Int64 Int64Int64 = 0;
                            Int64.TryParse(strTemp, out Int64Int64);
                            strTemp = Int64Int64.ToString();
                            break;
                        case FieldType.FldTypeINT16:
                            Int16 Int16Int16 = 0;
                            Int16.TryParse(strTemp, out Int16Int16);
                            strTemp = Int16Int16.ToString();
                            break;
                        case FieldType.FldTypeLOGIC:
                            bool boolbool = false;
                            bool.TryParse(strTemp, out boolbool);
                            strTemp = boolbool.ToString();
                            break;
                    }
                    // The ratio is the piece's MPAREA over the whole source polygon's backed-up
                    // area: a piece of 30 in a polygon of 120 gives 0.25, and a second piece of 30
                    // with the same value brings that key to 0.5.
                    areabl = MpAreaTemp / MpAreaScr;
                    //取小
                    Bridador.BaseOper.FigureDigitOper.xcKeepPoint(ref areabl, 4, 0);
                    if (!dicSrc.ContainsKey(a))
                    {
                        dicSrc.Add(a, new Dictionary<string, double>());
                    }
                    // Pieces that carry the same value inside one source polygon have their ratios
                    // added together.
                    if (!dicSrc[a].ContainsKey(strTemp))
                    {
                        dicSrc[a].Add(strTemp, areabl);
                    }
                    else
                    {
                        dicSrc[a][strTemp] += areabl;
                    }
                    rsOut.MoveNext();
                }
                Bridador.BaseOper.DebugTool.yDebugStrTime("计算占比结束");
                //行政区赋值
                QueryDef qry1 = new QueryDef()
                {
                    CursorType = SetCursorType.ForwardonlyStatic | SetCursorType.Readonly,
                    Filter = "1=1",
                };
                //解决方法 唯一标识 不要被赋值
                RecordSet rsSrc = m_sfclsEva.Select(qry1);
                if (rsSrc == null || rsSrc.Count <= 0)
                {
                    DataBase.FreeTempDB(dbSrc);
                    return;
                }
                int hd = rsSrc.Count;
                // Writes only the assigned field, its _all list and MJBFB, in the order objVal is
                // filled below.
                UpdateBuffer uBuff = m_sfclsEva.BatUpdateAtt(iIndexUpdate);
                FormProgress.SetTipInfo("最后1步:正在赋值");
                Bridador.BaseOper.DebugTool.yDebugStrTime("开始赋值!");
                FormProgress.SetCurPerc(0);
                rsSrc.MoveFirst();
                while (!rsSrc.IsBOF && !rsSrc.IsEOF)
                {
                    recTemp = rsSrc.Att;
                    // Source features with no overlay pieces, or whose pieces were all skipped,
                    // keep their current values.
                    long id = rsSrc.CurrentID;
                    //平差出来数据没有 面积图斑
                    if (!dicSrc.ContainsKey(id))
                    {
                        rsSrc.MoveNext();
                        continue;
                    }
                    // Values are ordered by summed ratio, largest first, so the lists run from
                    // most area to least.
                    Dictionary<string, double> dicTemp1 = dicSrc[id].OrderByDescending(o => o.Value).ToDictionary(p => p.Key, o => o.Value);
                    string strA = "";
                    string strM = "";
                    string strCode = "";
                    foreach (string areaTemp in dicTemp1.Keys)
                    {
                        // With 相交面积占比 every value is added to the lists, and strCode ends as the
                        // last value at or above m_mjzb. For example, {A:0.7, B:0.3} with a
                        // threshold of 0.5 gives code A, list A;B and percents 70%;30%; when no
                        // value reaches the threshold, the code stays empty.
                        if (m_strPickMethod == "相交面积占比" && dicTemp1[areaTemp] >= m_mjzb)
                        {
                            strCode = areaTemp;
                        }
                        // With 最大面积占比 only the first, largest value is checked: every value tied
                        // with it is joined into the code and the lists, and the loop stops. For
                        // example, {A:0.4, B:0.4, C:0.2} gives code A;B, list A;B and percents
                        // 40%;40%.
                        if (m_strPickMethod == "最大面积占比")
                        {
                            double dMaxArea = dicTemp1[areaTemp];
                            Dictionary<string, double> dicMaxArea = dicTemp1.Where(o => o.Value == dMaxArea).ToDictionary(p => p.Key, o => o.Value);                           
                            foreach (string strKey in dicMaxArea.Keys)
                            {
                                strCode = string.Format("{0};{1}", strCode, strKey);
                                strA = string.Format("{0};{1}", strA, strKey);
                                strM = string.Format("{0};{1}%", strM, dicMaxArea[areaTemp] * 100);
                            }
                            strCode = strCode.TrimStart(';');
                            break;
                        }
                        strA = string.Format("{0};{1}", strA, areaTemp);
                        strM = string.Format("{0};{1}%", strM, dicTemp1[areaTemp] * 100);
                        continue;
                    }
                    strA = strA.TrimStart(';');
                    strM = strM.TrimStart(';');
                    //赋值当前图层
                    if (strDlJb.Equals("一级"))
                    {
                        // With 一级, the source record's code field is mapped through the dictionary
                        // from DictionaryCode2.GetDictBTBM, and the extracted code is cleared when
                        // its first two characters differ from the result. A code not in the
                        // dictionary is compared unchanged, and a null dictionary skips the check.
                        string strbm = recTemp.GetFldToStr("code");
                        Dictionary<string,string> dict = DictionaryCode2.GetDictBTBM();
                        if(dict != null)
                        {
                            if(!string.IsNullOrWhiteSpace(strbm) && dict.ContainsKey(strbm))
                            {
                                strbm = dict[strbm];
                            }
                        }
                        else
                        {
                            strbm = null;
                        }

                        if (!string.IsNullOrWhiteSpace(strbm) && !string.IsNullOrWhiteSpace(strCode) && strbm != strCode.Substring(0, 2))
                        {
                            // A null code is written, which clears the assigned field for this
                            // polygon.
                            strCode = null;
                        }
                    }
                    // The order matches iIndexUpdate: the code goes into the assigned field, the
                    // value list into _all and the percent list into MJBFB.
                    object[] objVal = new object[3];
                    objVal[0] = strCode;
                    objVal[1] = strA;
                    objVal[2] = strM;
                    // If queuing a row throws, the message is shown and the method returns before
                    // FlushBuff is called.
                    try
                    {
                        uBuff.AddRow(rsSrc.CurrentID, objVal);
                    }
                    catch (Exception e)
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show(e.Message);
                        DataBase.FreeTempDB(dbSrc);
                        return;
                    }
                    rsSrc.MoveNext();
                }
                bool m = uBuff.FlushBuff();
                if(strDlJb.Equals("一级"))
                {
                    //更新地类表
                    UpdateDlbmOper upd = new UpdateDlbmOper();
                    // With 一级, UpdateDlbmForCode is called with the assign layer's name once the
                    // results have been flushed.
                    upd.UpdateDlbmForCode(m_strEvaLayer);
                }
                Bridador.BaseOper.DebugTool.yDebugStrTime("赋值结束!");
                FormProgress.SetCurPerc(100);
                #region 删除备份MpArea
                // The OLDMPAREA backup field is removed once the results are written; an mpArea
                // field created earlier stays.
                Fields fds = m_sfclsEva.Fields;
                fds.DeleteField(oldMpArea);
                m_sfclsEva.Fields = fds;
                #endregion 删除备份MpArea
            }
            DataBase.FreeTempDB(dbSrc);

        }

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            // Writes through the view by index, which requires the grid to show rows in DataTable
            // order, unsorted and unfiltered.
            int iCount = m_dtItems.Rows.Count;
            for (int i = 0; i < iCount; i++)
            {               
                gridView1.SetRowCellValue(i, gridView1.Columns["是否执行"], true);
                
            }
        }
        /// <summary>
        /// 反选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAntiSelect_Click(object sender, EventArgs e)
        {
            int iCount = m_dtItems.Rows.Count;
            for (int i = 0; i < iCount; i++)
            {
                // Reads each row's checkbox state and writes back its opposite.
                bool choose = Convert.ToBoolean(gridView1.GetRowCellValue(i, gridView1.Columns["是否执行"]));//界面表格的状态
                if (choose) //选中的，取消掉
                {
                    gridView1.SetRowCellValue(i, gridView1.Columns["是否执行"], false);//反着来
                }
                else//未选中的，选上
                {
                    gridView1.SetRowCellValue(i, gridView1.Columns["是否执行"], true);
                }
               
            }
        }
        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The new row takes the column defaults: unchecked, 相交面积占比, 0.5 and an empty
            // land-class level; its layer and field cells stay empty until chosen.
            DataRow dr = m_dtItems.NewRow();
            m_dtItems.Rows.Add(dr);
            //设置单元格只读
            //可编辑设置与更改图层赋值时的动态读写变化
            gridView1.Columns["赋值图层"].OptionsColumn.AllowEdit = true;
            gridView1.Columns["赋值图层类型"].OptionsColumn.AllowEdit = false;
            gridView1.Columns["赋值字段"].OptionsColumn.AllowEdit = true;
            gridView1.Columns["提取图层"].OptionsColumn.AllowEdit = true;
            gridView1.Columns["提取图层类型"].OptionsColumn.AllowEdit = false;
            gridView1.Columns["提取字段"].OptionsColumn.AllowEdit = true;
            gridView1.Columns["提取方式"].OptionsColumn.AllowEdit = true;
            gridView1.Columns["面积占比>="].OptionsColumn.AllowEdit = true;
            gridView1.Columns["地类级别"].OptionsColumn.AllowEdit = true;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            int curRowIdx = gridView1.FocusedRowHandle;
            // GetDataRow returns null for a handle with no data row, such as -1 when nothing is
            // focused, and then nothing is removed.
            DataRow row = gridView1.GetDataRow(curRowIdx);
            if (row != null)
            {
                m_dtItems.Rows.Remove(row);
            }
        }
        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            saveConfig(1);
        }
        /// <summary>
        /// type 1 comes from the Save button and shows a success or failure message; any other
        /// value, such as the 2 that execute passes, saves without messages.
        /// </summary>
        private void saveConfig(int type = 1)
        {
            #region  临时变量
            string strState = null;
            string strCTLRLayerName = null;
            string strCTLRFldName = null;
            string strCLTRLayerType = null;
            string strCTLayerName = null;
            string strCTLRFldName2 = null;
            string strCLTRLayerType2 = null;
            string strAreaZB = null;
            string strDLType = null;
            #endregion
            string strConfigPath = BaseOperate.GetMainConfigPath();
            strConfigPath += @"\landtool\ToolBox\根据面积占比属性赋值.xml";

            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = null;
            int iRowCount = m_dtItems.Rows.Count;
            // With no rows nothing is written, so emptying the grid and saving leaves the previous
            // file unchanged.
            if(iRowCount <= 0)
                return;

            // A new document gets a Config root whose attributes label each item attribute in
            // Chinese, like the root CreateConfigXML writes.
            if (File.Exists(strConfigPath) == false)
            {
                root = xmlDoc.CreateElement("Config");
                root.SetAttribute("state", "是否执行");
                root.SetAttribute("tName", "赋值图层");
                root.SetAttribute("fldValue", "赋值字段");
                root.SetAttribute("evaType", "赋值图层类型");
                root.SetAttribute("tCorName", "提取图层");
                root.SetAttribute("tCorFld", "提取字段");
                root.SetAttribute("tCorType", "提取图层类型");
                root.SetAttribute("AreaZB", "面积占比");
                root.SetAttribute("DLType", "地类级别");
                xmlDoc.AppendChild(root);
            }
            else
            {
                xmlDoc.Load(strConfigPath);
                root = xmlDoc.SelectSingleNode("Config") as XmlElement;
                if (root == null)
                    return;
                // All existing items are removed, so the saved file holds exactly the current grid
                // rows.
                XmlNodeList allNodes = root.SelectNodes("item");
                if (allNodes.Count != 0)
                {
                    foreach (XmlNode node in allNodes)
                    {
                        root.RemoveChild(node);
                    }
                }
            }
            for (int i = 0; i < iRowCount; i++)
            {
                // Column 0 is 是否执行 because SetDataTable added it first and column moves are
                // disabled.
                bool bChecked = (bool)gridView1.GetRowCellValue(i, gridView1.Columns[0]);
                if (bChecked == true)
                {
                    strState = "1";
                }
                else
                {
                    strState = "0";
                }
                strCTLRLayerName = gridView1.GetRowCellValue(i, gridView1.Columns["赋值图层"]) as string;
                strCLTRLayerType = gridView1.GetRowCellValue(i, gridView1.Columns["赋值图层类型"]) as string;
                strCTLRFldName = gridView1.GetRowCellValue(i, gridView1.Columns["赋值字段"]) as string;
                strCTLayerName = gridView1.GetRowCellValue(i, gridView1.Columns["提取图层"]) as string;
                strCLTRLayerType2 = gridView1.GetRowCellValue(i, gridView1.Columns["提取图层类型"]) as string;
                strCTLRFldName2 = gridView1.GetRowCellValue(i, gridView1.Columns["提取字段"]) as string;
                // The ratio is stored as text, for example 0.5, which GetXmlConfig parses back on
                // load.
                strAreaZB = gridView1.GetRowCellValue(i, gridView1.Columns["面积占比>="]).ToString();
                strDLType = gridView1.GetRowCellValue(i, gridView1.Columns["地类级别"]) as string;

                XmlElement item = xmlDoc.CreateElement("item");
                item.SetAttribute("state", strState);
                item.SetAttribute("tName", strCTLRLayerName);
                item.SetAttribute("fldValue", strCTLRFldName);
                item.SetAttribute("evaType", strCLTRLayerType);
                item.SetAttribute("tCorName", strCTLayerName);
                item.SetAttribute("tCorFld", strCTLRFldName2);
                item.SetAttribute("tCorType", strCLTRLayerType2);
                item.SetAttribute("AreaZB", strAreaZB);
                item.SetAttribute("DLType", strDLType);
                root.AppendChild(item);
            }
            
            // Any exception from Save is caught; with type 2 a failure shows nothing, and
            // execution continues.
            try
            {
                xmlDoc.Save(strConfigPath);
                if(type == 1)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("保存成功");
                }
            }
            catch
            {
                if (type == 1)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("保存失败");
                }
            }
                                       
        }
        /// <summary>
        /// 创建配置文件
        /// </summary>
        /// <returns></returns>
        private bool CreateConfigXML()
        {
            // Writes a Config root with the same labels saveConfig uses, plus one checked default
            // item that pairs 地类图斑 with 行政区 on 要素代码, with ratio 0.5 and level 一级. Returns false
            // and logs the path when anything throws, for example when the folder does not exist.
            bool bOut = false;
            string path = BaseOperate.GetMainConfigPath();
            path += @"\landtool\ToolBox\根据面积占比属性赋值.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("Config");
                doc.AppendChild(root);
                XmlAttribute xe = doc.CreateAttribute("state");
                xe.InnerText = "是否执行";
                root.Attributes.Append(xe);
                XmlAttribute xe1 = doc.CreateAttribute("tName");
                xe1.InnerText = "赋值图层";
                root.Attributes.Append(xe1);
                XmlAttribute xe2 = doc.CreateAttribute("fldValue");
                xe2.InnerText = "赋值字段";
                root.Attributes.Append(xe2);
                XmlAttribute xe3 = doc.CreateAttribute("evaType");
                xe3.InnerText = "赋值图层类型";
                root.Attributes.Append(xe3);
                XmlAttribute xe4 = doc.CreateAttribute("tCorName");
                xe4.InnerText = "提取图层";
                root.Attributes.Append(xe4);
                XmlAttribute xe5 = doc.CreateAttribute("tCorFld");
                xe5.InnerText = "提取字段";
                root.Attributes.Append(xe5);
                XmlAttribute xe6 = doc.CreateAttribute("tCorType");
                xe6.InnerText = "提取图层类型";
                root.Attributes.Append(xe6);
                XmlAttribute xe7 = doc.CreateAttribute("AreaZB");
                xe7.InnerText = "面积占比";
                root.Attributes.Append(xe7);
                XmlAttribute xe8 = doc.CreateAttribute("DLType");
                xe8.InnerText = "地类级别";
                root.Attributes.Append(xe8);
                //加入item节点
                XmlElement item = doc.CreateElement("item");
                root.AppendChild(item);
                XmlAttribute itemattr1 = doc.CreateAttribute("state");
                itemattr1.InnerText = "1";
                item.Attributes.Append(itemattr1);
                XmlAttribute itemattr2 = doc.CreateAttribute("tName");
                itemattr2.InnerText = "地类图斑";
                item.Attributes.Append(itemattr2);
                XmlAttribute itemattr3 = doc.CreateAttribute("fldValue");
                itemattr3.InnerText = "要素代码";
                item.Attributes.Append(itemattr3);
                XmlAttribute itemattr4 = doc.CreateAttribute("evaType");
                itemattr4.InnerText = "区";
                item.Attributes.Append(itemattr4);
                XmlAttribute itemattr5 = doc.CreateAttribute("tCorName");
                itemattr5.InnerText = "行政区";
                item.Attributes.Append(itemattr5);
                XmlAttribute itemattr6 = doc.CreateAttribute("tCorFld");
                itemattr6.InnerText = "要素代码";
                item.Attributes.Append(itemattr6);
                XmlAttribute itemattr7 = doc.CreateAttribute("tCorType");
                itemattr7.InnerText = "区";
                item.Attributes.Append(itemattr7);
                XmlAttribute itemattr8 = doc.CreateAttribute("AreaZB");
                itemattr8.InnerText = "0.5";
                item.Attributes.Append(itemattr8);
                XmlAttribute itemattr9 = doc.CreateAttribute("DLType");
                itemattr9.InnerText = "一级";
                item.Attributes.Append(itemattr9);
                doc.Save(path);
                bOut = true;
            }
            catch
            {
                DebugTool.yDebugStr(string.Format("配置文件{0}创建失败",path));
                bOut = false;
            }
            
            return bOut;

        }

        /// <summary>
        /// 取消事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 用于配置文件一级地类编码赋值 生成pmarea字段
        /// </summary>
        private void CreateMpareaInEvaCls()
        {
            // Appends mpArea as a fixed-point field, 15 wide with 6 decimals, without checking for
            // an existing one; its caller runs it only when no field named mpArea exists in any
            // letter case.
            if (m_sfclsEva  == null)
                return;
            string mjField = "mpArea";
            Fields flds = m_sfclsEva.Fields;
            if (flds == null)
                return;
            Field fl = new Field();
            fl.FieldName = mjField;
            fl.MskLength = 15;
            fl.FieldType = FieldType.FldTypeFIXPOINT;
            fl.PointLength = 6;
            fl.Editable = 1;
            flds.AppendField(fl);
            m_sfclsEva.Fields = flds;

            QueryDef qryBeifen = new QueryDef()
            {
                CursorType = SetCursorType.ForwardonlyStatic | SetCursorType.Readonly,
                Filter = "1=1",
            };
            RecordSet rsBeifen = m_sfclsEva.Select(qryBeifen);
            if (rsBeifen == null || rsBeifen.Count == 0)
            {
                return;
            }
            //更新字段
            short[] iIndexUpdate = new short[1];
            // -1 marks the field as not found; after the append, the field is looked up by name,
            // ignoring case.
            iIndexUpdate[0] = -1;
            int iCount = flds.Count;
            Field temp = null;
            string strTemp = null;
            for (int i = 0; i < iCount; i++)
            {
                temp = flds.GetItem(i);
                if (temp == null)
                    continue;
                strTemp = temp.FieldName;
                if (strTemp.ToUpper() == mjField.ToUpper())
                {
                    iIndexUpdate[0] = (byte)i;
                    break;
                }                
            }
            if (iIndexUpdate[0] == -1)
                return;
            IGeometry gmTemp = null;
            // Queues each polygon's CalArea result as text into mpArea; empty or non-polygon
            // geometries are skipped and left unwritten.
            UpdateBuffer uBeifen = m_sfclsEva.BatUpdateAtt(iIndexUpdate);
            rsBeifen.MoveFirst();
            while (!rsBeifen.IsBOF && !rsBeifen.IsEOF)
            {
                gmTemp = rsBeifen.Geometry;
                if (gmTemp == null)
                {
                    rsBeifen.MoveNext();
                    continue;
                }
                GeoPolygon gp = gmTemp as GeoPolygon;
                if (gp == null)
                {
                    rsBeifen.MoveNext();
                    continue;
                }
               
                string str = gp.CalArea().ToString();
                object[] objVal = new object[1];
                objVal[0] = str;
                uBeifen.AddRow(rsBeifen.CurrentID, objVal);
                rsBeifen.MoveNext();
                
            }
            bool bBeifen = uBeifen.FlushBuff();
        }
        /// <summary>
        /// 释放
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Designer cleanup: disposes the components container when disposing is true, then
            // defers to the base form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemButtonEditSrc = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.repositoryItemButtonEditDes = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.btnExecute = new DevExpress.XtraEditors.SimpleButton();
            this.btnQuit = new DevExpress.XtraEditors.SimpleButton();
            this.btnAdd = new DevExpress.XtraEditors.SimpleButton();
            this.btnDelete = new DevExpress.XtraEditors.SimpleButton();
            this.btnSave = new DevExpress.XtraEditors.SimpleButton();
            this.btnAntiSelect = new DevExpress.XtraEditors.SimpleButton();
            this.btnCheckAll = new DevExpress.XtraEditors.SimpleButton();
            this.txtSM = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditSrc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditDes)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControl1.Location = new System.Drawing.Point(0, 0);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemButtonEditSrc,
            this.repositoryItemButtonEditDes});
            this.gridControl1.Size = new System.Drawing.Size(747, 327);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            // 
            // repositoryItemButtonEditSrc
            // 
            this.repositoryItemButtonEditSrc.AutoHeight = false;
            this.repositoryItemButtonEditSrc.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEditSrc.Name = "repositoryItemButtonEditSrc";
            // 
            // repositoryItemButtonEditDes
            // 
            this.repositoryItemButtonEditDes.AutoHeight = false;
            this.repositoryItemButtonEditDes.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEditDes.Name = "repositoryItemButtonEditDes";
            // 
            // btnExecute
            // 
            this.btnExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExecute.Location = new System.Drawing.Point(580, 364);
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.Size = new System.Drawing.Size(75, 23);
            this.btnExecute.TabIndex = 1;
            this.btnExecute.Text = "赋值";
            this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
            // 
            // btnQuit
            // 
            this.btnQuit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnQuit.Location = new System.Drawing.Point(661, 364);
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.Size = new System.Drawing.Size(75, 23);
            this.btnQuit.TabIndex = 2;
            this.btnQuit.Text = "退出";
            this.btnQuit.Click += new System.EventHandler(this.btnQuit_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdd.Location = new System.Drawing.Point(174, 364);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "增加";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDelete.Location = new System.Drawing.Point(255, 364);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 4;
            this.btnDelete.Text = "删除";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSave.Location = new System.Drawing.Point(336, 364);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 5;
            this.btnSave.Text = "保存";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnAntiSelect
            // 
            this.btnAntiSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAntiSelect.Location = new System.Drawing.Point(93, 364);
            this.btnAntiSelect.Name = "btnAntiSelect";
            this.btnAntiSelect.Size = new System.Drawing.Size(75, 23);
            this.btnAntiSelect.TabIndex = 1;
            this.btnAntiSelect.Text = "反选";
            this.btnAntiSelect.Click += new System.EventHandler(this.btnAntiSelect_Click);
            // 
            // btnCheckAll
            // 
            this.btnCheckAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCheckAll.Location = new System.Drawing.Point(12, 364);
            this.btnCheckAll.Name = "btnCheckAll";
            this.btnCheckAll.Size = new System.Drawing.Size(75, 23);
            this.btnCheckAll.TabIndex = 0;
            this.btnCheckAll.Text = "全选";
            this.btnCheckAll.Click += new System.EventHandler(this.btnCheckAll_Click);
            // 
            // txtSM
            // 
            this.txtSM.Location = new System.Drawing.Point(12, 333);
            this.txtSM.Name = "txtSM";
            this.txtSM.Size = new System.Drawing.Size(353, 14);
            this.txtSM.TabIndex = 6;
            this.txtSM.Text = "功能说明：”面积占比>=“字段只能填写”[0.5-1)“范围内的小数值。";
            // 
            // FormLayerBetweenAtt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(748, 399);
            this.Controls.Add(this.txtSM);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnExecute);
            this.Controls.Add(this.btnQuit);
            this.Controls.Add(this.btnAntiSelect);
            this.Controls.Add(this.btnCheckAll);
            this.Controls.Add(this.gridControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLayerBetweenAtt";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图层间属性赋值";
            this.Load += new System.EventHandler(this.FormLayerBetweenAtt_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditSrc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditDes)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion 组件设计器生成的代码
    }
}
