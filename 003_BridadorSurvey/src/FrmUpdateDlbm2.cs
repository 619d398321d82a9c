/*
 * Lets the user pick, for each simple-feature map layer, whether to upgrade its land-class code
 * and name fields and which fields hold them, then rewrites those layers in place. The grid is
 * backed by m_DtGridCtrlDataSource. Its rows are seeded from an XML config file at load, checked
 * by GetSettedLayerLst and written back by SaveCurrentConfigToXml before any data changes. The
 * upgrade runs on a worker thread through go_UpdateDlbm, UpdateDlbm and MergeDlbmAndDlbmbz, which
 * look up each record's old code in the data dictionary and batch-write new DLBM, DLMC, KCDLBM and
 * CZCSXM values. An optional second worker pass, ThreadFunc, reapplies legend-layer parameters to
 * the same layers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using System.Xml;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;

using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;

namespace Bridador.Survey
{
    public partial class FrmUpdateDlbm2 : Bridador.BaseOper.HelpBaseForm
    {
        #region field
        /// <summary>
        /// Data source of the layer grid. InitGridViewStructure gives it four columns: a Boolean
        /// update flag followed by layer name, code field and name field. Every read of a grid
        /// setting, including those made later on the worker thread, goes through this table.
        /// </summary>
        readonly DataTable m_DtGridCtrlDataSource = new DataTable();
        /// <summary>
        /// Shared editor for every cell in the layer-name column. DisableTextEditor limits input to
        /// the listed items, which GetMapData fills with map layer names.
        /// </summary>
        readonly RepositoryItemComboBox m_CboLayerName = new RepositoryItemComboBox() { TextEditStyle = TextEditStyles.DisableTextEditor };
        /// <summary>
        /// One editor instance serves the code-field cell of every row, so its item list belongs to
        /// whichever layer LoadFldData loaded last. gridCtrlLyr_MouseDown reloads it for the
        /// clicked row before the editor opens.
        /// </summary>
        readonly RepositoryItemComboBox m_CboDlbmFieldName = new RepositoryItemComboBox() { TextEditStyle = TextEditStyles.DisableTextEditor };
        readonly RepositoryItemComboBox m_CboDlmcFieldName = new RepositoryItemComboBox() { TextEditStyle = TextEditStyles.DisableTextEditor };

        /// <summary>
        /// Keyed by MapLayer.Name as set in GetMapData. When two layers share a name, only the
        /// first is stored. Every lookup of a layer by name goes through this table, and
        /// InitializeXml uses it to drop config entries that name no layer in the map.
        /// </summary>
        readonly Hashtable m_HashLayerNameToLayer = new Hashtable();//key:datasource; value:MapLayer
        /// <summary>
        /// Holds config nodes for layers that exist in the current map, keyed by their tChName
        /// attribute. InitializeGrid makes one grid row per entry.
        /// </summary>
        readonly NoSortHashTable m_HashLayerNameToXmlNode = new NoSortHashTable();//key:layername; value:xml
        /// <summary>
        /// Set only after the config file loads without error. When it is non-null,
        /// SaveCurrentConfigToXml edits this document in place. When it is null, that method
        /// deletes any existing file and builds a new document.
        /// </summary>
        XmlDocument m_XmlDocument = null;
        /// <summary>
        /// Becomes false when GetMapData finds no feature-class layer. The grid columns are then
        /// never created.
        /// </summary>
        private bool m_bFlag = true;
        private DataTable m_dtLyr = new DataTable();
        /// <summary>
        /// Built by GetDlbmHash at load, it maps each old code to "newName,newCode". UpdateDlbm
        /// skips every layer while this is null or empty.
        /// </summary>
        private Hashtable m_hashDlbm = null;
        /// <summary>
        /// Lookup table shown by the preview link. CreateDtDlbm must give it its columns before
        /// GetDlbmHash adds rows.
        /// </summary>
        private DataTable m_dtDlbm = new DataTable();

        /// <summary>
        /// Names of the checked layers, filled by GetSettedLayerLst. The same list object is handed
        /// to both worker threads.
        /// </summary>
        private List<string> m_lstLyr = new List<string>();
        #endregion

        /// <summary>
        /// Lets the caller see whether the map had any feature-class layer, and so whether the form
        /// is worth showing.
        /// </summary>
        public bool Flag {
            get { return m_bFlag; }
        }
        private const string IsUpdateFiledName = "是否升级";
        private const string LayerNameFieldName = "图层名称";
        private const string DlbmFieldName = "地类编码字段";
        private const string DlmcFieldName = "地类名称字段";     
      
        /// <summary>
        /// Layers must be gathered before the grid structure is built. If none exist, the grid is
        /// left without columns. InitializeXml then matches no layer, so InitializeGrid adds no
        /// rows.
        /// </summary>
        public FrmUpdateDlbm2()
        {
            this.InitializeComponent();
            // Pins the form to its designed size by making the minimum and maximum equal to it.
            this.MaximumSize = this.MinimumSize = this.Size;
            this.GetMapData();
            if (m_bFlag)
            {
                this.InitGridViewStructure();
            }  
        }

        /// <summary>
        /// Rebuilds the lookup-preview table with four string columns. GetDlbmHash fills these
        /// columns by name, so FrmUpdateDlbm_Load calls this method first.
        /// </summary>
        void CreateDtDlbm()
        {
            m_dtDlbm = new DataTable();
            m_dtDlbm.Rows.Clear();
            m_dtDlbm.Columns.Add("原始地类编码", typeof(string));
            m_dtDlbm.Columns.Add("原始地类名称", typeof(string));
            m_dtDlbm.Columns.Add("新地类编码", typeof(string));
            m_dtDlbm.Columns.Add("新地类名称", typeof(string));
        }
        private void InitGridViewStructure()
        {
            //1.make some columns
            this.m_DtGridCtrlDataSource.Columns.Add(IsUpdateFiledName);
            this.m_DtGridCtrlDataSource.Columns.Add(LayerNameFieldName);
            this.m_DtGridCtrlDataSource.Columns.Add(DlbmFieldName);
            this.m_DtGridCtrlDataSource.Columns.Add(DlmcFieldName);         
            // Only the flag column is typed. The others keep the default string type. This is set
            // while the table is still empty, and the default of true means rows made by the add
            // button start checked.
            this.m_DtGridCtrlDataSource.Columns[0].DataType = Type.GetType("System.Boolean");
            this.m_DtGridCtrlDataSource.Columns[0].DefaultValue = true;
            //2.bind data source
            gridCtrlLyr.DataSource = this.m_DtGridCtrlDataSource;
            // Binding the table creates the grid columns in table order, so index i here is the
            // same column as index i in the table.
            int numOfCol = this.m_DtGridCtrlDataSource.Columns.Count;
            for (int i = 0; i < numOfCol; i++)
            {
                this.gridViewLyr.Columns[i].OptionsColumn.AllowMove = false;//【列不可拖动】
                this.gridViewLyr.Columns[i].OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
                this.gridViewLyr.Columns[i].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                this.gridViewLyr.Columns[i].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            }
            //3.interact on grid view
            this.m_CboLayerName.SelectedValueChanged += new EventHandler(m_CboLayerName_SelectedValueChanged);
            this.m_CboDlbmFieldName.SelectedValueChanged += new EventHandler(m_CboDlbmFieldName_SelectedValueChanged);
            this.m_CboDlmcFieldName.SelectedValueChanged += new EventHandler(m_CboDlmcFieldName_SelectedValueChanged);

            //4.bind repositoryItem to gridcontrol
            this.gridViewLyr.GridControl.RepositoryItems.AddRange
                (new RepositoryItem[] {m_CboLayerName, m_CboDlbmFieldName, m_CboDlmcFieldName});
            
            //5.bind repositoryItemcombobox to column
            this.gridViewLyr.Columns[LayerNameFieldName].ColumnEdit = m_CboLayerName;
            this.gridViewLyr.Columns[DlbmFieldName].ColumnEdit = m_CboDlbmFieldName;
            this.gridViewLyr.Columns[DlmcFieldName].ColumnEdit = m_CboDlmcFieldName;

            //5.禁用菜单
            this.gridViewLyr.OptionsMenu.EnableColumnMenu = false;
        }

        #region 地类名称字段
        /// <summary>
        /// Writes the chosen name field into the focused row's name-field cell.
        /// </summary>
        void m_CboDlmcFieldName_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit com = sender as ComboBoxEdit;
            string strCurrentValue = com.SelectedItem.ToString();
            int rowIndex = this.gridViewLyr.FocusedRowHandle;
            this.gridViewLyr.SetRowCellValue(rowIndex, this.gridViewLyr.Columns[DlmcFieldName], strCurrentValue);
        }
        #endregion

        #region 地类编码字段
        /// <summary>
        /// Writes the chosen code field into the focused row's code-field cell.
        /// </summary>
        void m_CboDlbmFieldName_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit com = sender as ComboBoxEdit;
            string strCurrentValue = com.SelectedItem.ToString();
            int rowIndex = this.gridViewLyr.FocusedRowHandle;
            this.gridViewLyr.SetRowCellValue(rowIndex, this.gridViewLyr.Columns[DlbmFieldName], strCurrentValue);
        }
        #endregion

        /// <summary>
        /// Collects every feature-class layer of the current map. Each layer name is added to the
        /// layer combo, and the first layer of each name is indexed in m_HashLayerNameToLayer.
        /// m_bFlag is cleared when the map is missing or holds no such layer.
        /// </summary>
        private void GetMapData()
        {
            Map map = BaseGlobalOper.bridadorGetCurMap();
            if (map != null)
            {
                List<MapLayer> lstMapLayers = new List<MapLayer>();
                BaseMapOper.bridadorMapGetAllLayer(map, ref lstMapLayers);
                #region 只输出地图中的简单要素类
                int numOfLayers = lstMapLayers.Count;
                string datasourceName = string.Empty;
                MapLayer mapLayer = null;

                for (int i = 0; i < numOfLayers; i++)
                {
                    mapLayer = lstMapLayers[i];
                    if (mapLayer.ClsType == XClsType.FeatureCls)
                    {
                        SFeatureCls sfcls = mapLayer.GetData() as SFeatureCls;
                        // This assignment runs for every layer, even a repeated name. A name
                        // shared by two layers therefore appears twice in the combo but maps to
                        // one layer.
                        this.m_CboLayerName.Items.Add(datasourceName = mapLayer.Name);

                        if (!m_HashLayerNameToLayer.ContainsKey(datasourceName))
                        {
                            m_HashLayerNameToLayer.Add(datasourceName, mapLayer);
                        }
                    }
                    else  continue;
                }
                #endregion
            }

            if(m_HashLayerNameToLayer.Keys.Count == 0)
            {
                m_bFlag = false;//表名没有简单要素类的地图图层！
            }
        }

        /// <summary>
        /// Refills the shared combo with the layer's integer and string fields, the only types
        /// offered for code or name. When IsSetDefaultValue is true and any field qualifies, it
        /// also writes the first listed field into the target cell of the row at currentRowIndex.
        /// For a given layer, both the code and name combos start from the same first field.
        /// </summary>
        private void LoadFldData(string strLyrName, RepositoryItemComboBox cbo, int currentRowIndex, string desColumnName, bool IsSetDefaultValue = true)
        {
            cbo.Items.Clear();
            // The layer is looked up by grid name, so strLyrName must be a key that GetMapData
            // stored.
            SFeatureCls sfcls = ((MapLayer)m_HashLayerNameToLayer[strLyrName]).GetData() as SFeatureCls;
            if (sfcls == null) return;

            Fields flds = sfcls.Fields;
            int numOfLyrFld = flds.Count;
            Field fld = null;
            string strFldName = string.Empty;

            for (int j = 0; j < numOfLyrFld; j++)
            {
                fld = flds.GetItem(j);

                if (fld.FieldType != FieldType.FldTypeInt && fld.FieldType != FieldType.FldTypeString) continue;

                strFldName = fld.FieldName;
                cbo.Items.Add(strFldName);
            }

            if (IsSetDefaultValue && cbo.Items.Count > 0)
            {
                if (this.gridViewLyr.Columns.ColumnByFieldName(desColumnName) != null)
                {
                    this.gridViewLyr.SetRowCellValue(currentRowIndex,
                        this.gridViewLyr.Columns[desColumnName], cbo.Items[0].ToString());
                }

            }
        }

        /// <summary>
        /// Loads the saved per-layer settings from the config file in the sub-main directory. It
        /// returns false when the file is absent, fails to parse or has an empty root. Otherwise it
        /// returns true, even when no entry names a current map layer.
        /// </summary>
        private bool InitializeXml()
        {
            string strPath = BaseCfgOper.BridadorGetSubMainDirPath() + "\\二调至三调地类编码升级.xml";
            if (!File.Exists(strPath)) return false;


            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities named in the
            // file.
            doc.XmlResolver = null;
            try
            {
                doc.Load(strPath);
            }
            catch
            {
                return false;
            }


            // Stored before the empty-root check, so a file with an empty root is still edited in
            // place on save rather than replaced.
            this.m_XmlDocument = doc;
            XmlElement rootElement = doc.DocumentElement;
            if (!rootElement.HasChildNodes) return false;

            XmlNodeList childNodeList = rootElement.ChildNodes;


            string strLayerName = "";
            foreach (XmlNode node in childNodeList)
            {
                XmlElement layerElement = node as XmlElement;
                if (layerElement == null) continue;

                strLayerName = layerElement.GetAttribute("tChName");

                // Entries for layers that are not in the current map are ignored. Among repeated
                // tChName values, only the first node is kept.
                if (!m_HashLayerNameToLayer.ContainsKey(strLayerName)) continue;

                if (string.IsNullOrEmpty(strLayerName)) continue;

                if (!this.m_HashLayerNameToXmlNode.ContainsKey(strLayerName))
                {
                    this.m_HashLayerNameToXmlNode.Add(strLayerName, node);
                }
            }

            return true;

        }
        /// <summary>
        /// Adds one grid row per config entry that matched a map layer. Each row takes the saved
        /// flag, layer name and field names. A flag that bool.TryParse cannot read becomes false.
        /// </summary>
        private void InitializeGrid()
        {
            string strLyrName = string.Empty;
            string strUpdateFlag = string.Empty;
            string strDlbmFldName = string.Empty;
            string strDlmcFldName = string.Empty;
            bool isUpdate = false;

            foreach (object layerName in this.m_HashLayerNameToXmlNode.Keys)
            {
                XmlNode node = this.m_HashLayerNameToXmlNode[layerName] as XmlNode;
                strUpdateFlag = node.Attributes["tUpdate"].Value;
                strLyrName = node.Attributes["tChName"].Value;
                strDlbmFldName = node.Attributes["tUpdateDlbmFieldName"].Value;
                strDlmcFldName = node.Attributes["tUpdateDlmcFieldName"].Value;

                bool.TryParse(strUpdateFlag, out isUpdate);
                DataRow row = m_DtGridCtrlDataSource.NewRow();

                row[IsUpdateFiledName] = isUpdate;
                row[LayerNameFieldName] = layerName.ToString();
                this.m_DtGridCtrlDataSource.Rows.Add(row);

                RepositoryItemComboBox repositoryItemCbo1 = this.gridViewLyr.Columns[DlbmFieldName].ColumnEdit as RepositoryItemComboBox;
                // LoadFldData fills the combos with this layer's fields and writes the first field
                // as a default. The assignments below then replace that default with the saved
                // field names, so they must stay after these calls.
                LoadFldData(layerName.ToString(), repositoryItemCbo1, this.m_DtGridCtrlDataSource.Rows.Count - 1, DlbmFieldName, true);

                RepositoryItemComboBox repositoryItemCbo2 = this.gridViewLyr.Columns[DlmcFieldName].ColumnEdit as RepositoryItemComboBox;
                LoadFldData(layerName.ToString(), repositoryItemCbo2, this.m_DtGridCtrlDataSource.Rows.Count - 1, DlmcFieldName, true);
                

                row[DlbmFieldName] = strDlbmFldName;
                row[DlmcFieldName] = strDlmcFldName;
            }
        }

        /// <summary>
        /// Checks the grid before an update and collects the checked layers into m_lstLyr. It
        /// rejects a layer checked in two rows, and a checked row whose code and name fields match.
        /// Two empty field cells count as equal, because DBNull.ToString gives "".
        /// </summary>
        private bool GetSettedLayerLst()
        { 
            m_lstLyr.Clear();
            object obj = null;
            string tmpStrFlag = "false";
            bool tmpValue = false;
            string tmpLyrName = "";//图层名称
            int count = this.m_DtGridCtrlDataSource.Rows.Count;
            for (int i = 0; i < count; i++)
            {
                tmpStrFlag = "false";
                tmpValue = false;
                tmpLyrName = "";

                DataRow row = this.m_DtGridCtrlDataSource.Rows[i];
                obj = row[IsUpdateFiledName];
                // An empty cell holds DBNull, not null. Its text is "", which TryParse reads as
                // false, so that row counts as unchecked.
                if (obj != null) tmpStrFlag = obj.ToString();
                bool.TryParse(tmpStrFlag, out tmpValue);

                obj = row[LayerNameFieldName];
                if (obj != null) tmpLyrName = obj.ToString();

                if (tmpValue && !string.IsNullOrEmpty(tmpLyrName))
                {
                    if (m_lstLyr.Contains(tmpLyrName))
                    {
                        XtraMessageBox.Show(string.Format("图层【{0}】重复设置,赋值失败!", tmpLyrName));
                        return false;
                    }
                    else if(row[DlbmFieldName].ToString().Equals(row[DlmcFieldName].ToString()))
                    {
                        XtraMessageBox.Show(string.Format("图层【{0}】中地类名称字段和地类编码字段名称相同,赋值失败!", tmpLyrName));
                        return false;
                    }
                    m_lstLyr.Add(tmpLyrName);
                }
            }
            return true;
        }
        /// <summary>
        /// Writes every grid row, checked or not, back to the config file. Entries for layers that
        /// are no longer in the grid stay in the file unchanged.
        /// </summary>
        private void SaveCurrentConfigToXml()
        {
            XmlElement rootElement = null;
            string fileName = BaseCfgOper.BridadorGetSubMainDirPath() + "\\二调至三调地类编码升级.xml";
            if (this.m_XmlDocument == null)
            {
                // Reached when the file was missing or failed to parse. Deleting it lets the file
                // be replaced by a fresh document with a gb2312 declaration and a Root element.
                if (File.Exists(fileName)) File.Delete(fileName);

                this.m_XmlDocument = new XmlDocument();
                XmlDeclaration xmlDec = this.m_XmlDocument.CreateXmlDeclaration("1.0", "gb2312", null);
                this.m_XmlDocument.AppendChild(xmlDec);


                rootElement = this.m_XmlDocument.CreateElement("", "Root", "");
                rootElement.SetAttribute("Note", "tChName:图层中文名称;tEnName:图层英文名称;tUpdate:是否升级,true/false 升级/不升级;tUpdateDlbmFieldName:代表地类编码的字段名;tUpdateDlmcFieldName:代表地类名称的字段名");
                this.m_XmlDocument.AppendChild(rootElement);
            }
            else
            {
                rootElement = this.m_XmlDocument.DocumentElement;
            }




            foreach (DataRow row in this.m_DtGridCtrlDataSource.Rows)
            {

                // The flag is stored as bool.ToString text, "True" or "False", which bool.TryParse
                // in InitializeGrid reads back.
                string flag = row[IsUpdateFiledName].ToString();
                string layerName = row[LayerNameFieldName].ToString();
                string dlbmFld = row[DlbmFieldName].ToString();
                string dlmcFld = row[DlmcFieldName].ToString();
              

                XmlNode node = rootElement.SelectSingleNode(string.Format("//layer[@tChName='{0}']", layerName));
                XmlElement layerEle = null;
                if (node == null)
                {
                    layerEle = this.m_XmlDocument.CreateElement("layer");
                    // Only a newly created element gets tEnName, taken from the feature class
                    // name. Existing elements keep theirs.
                    var sf = BaseGlobalOper.bridadorMapCurGetSfcls(layerName);
                    if (sf != null)
                    {
                        layerEle.SetAttribute("tEnName", sf.ClsName);
                    }
                }
                else
                {
                    layerEle = node as XmlElement;
                }
                layerEle.SetAttribute("tChName", layerName);
                layerEle.SetAttribute("tUpdate", flag);
                layerEle.SetAttribute("tUpdateDlbmFieldName", dlbmFld);
                layerEle.SetAttribute("tUpdateDlmcFieldName", dlmcFld);             
               
                // An element already in the tree is moved, not copied, so existing entries end up
                // in grid-row order after any they follow.
                rootElement.AppendChild(layerEle);
            }

            this.m_XmlDocument.Save(fileName);
        }
      
     
        /// <summary>
        /// Worker for the optional legend pass. For each point, line or region layer of the current
        /// map whose name is in the list, it opens the class and copies legend-layer parameters
        /// into it, matching on the task's unique field. Layers with no legend file or no unique
        /// field are skipped. A legend file path that does not exist is logged and marked failed.
        /// </summary>
        private void ThreadFunc(object parm)
        {
            var lstLyr = parm as List<string>;
            if (lstLyr == null)
            {
                return;
            }

            var map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
            if (map != null)
            {
                var lstFeatLayer = BaseMapOper.bridadorMapGetPntLinRegMapLayer(map);
                if (lstFeatLayer != null && lstFeatLayer.Count > 0)
                {
                    foreach (var mapLayer in lstFeatLayer)
                    {
                        if (lstLyr.Contains(mapLayer.Name))
                        {
                            var clsInfoModify = new ClsInfoModifyTask(mapLayer);
                            if (!string.IsNullOrEmpty(clsInfoModify.LegendLayerFile) &&
                                !string.IsNullOrEmpty(clsInfoModify.UniqueField))
                            {
                                if (File.Exists(clsInfoModify.LegendLayerFile))
                                {
                                    var legendLayer = new BridadorLegendLayer(clsInfoModify.LegendLayerFile);
                                    // Progress text travels through the process-wide ThreadStatus
                                    // environment variable, which btnUpdate_Click also sets before
                                    // showing each progress dialog.
                                    Environment.SetEnvironmentVariable("ThreadStatus",string.Format("正在对{0}图层进行图例统改参数...",clsInfoModify.Caption));
                                    var vectorCls = MapGIS.UI.Controls.GDBURLHelp.OpenXCls(clsInfoModify.ClsUrl) as IVectorCls;
                                    if (vectorCls != null)
                                    {
                                        if (legendLayer.CopyGeomInfoToVectorCls(vectorCls, clsInfoModify.UniqueField,
                                            RegInfoOperType.ValueToCls, true) > 0)
                                        {
                                            clsInfoModify.StatusInfo = "已完成";
                                        }
                                        else
                                        {
                                            clsInfoModify.StatusInfo = "失败";
                                        }
                                        // The class opened here is closed in this branch whatever
                                        // the copy returned.
                                        vectorCls.Close();
                                    }
                                }
                                else
                                {
                                    clsInfoModify.StatusInfo = "失败";
                                    DebugTool.yDebugStrTime(string.Format("图例图层模板{0}不存在!", clsInfoModify.LegendLayerFile));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Worker for the upgrade pass. It runs UpdateDlbm on each listed layer in list order and
        /// publishes the layer being worked on through ThreadStatus. Per-layer results are not
        /// collected.
        /// </summary>
        private void go_UpdateDlbm(object arg)
        {
            List<string> lst = arg as List<string>;
            if (lst == null) return;
            string monitorStr = "";

            int numOfCls = lst.Count;
            DebugTool.yDebugStrTime("开始更新。。。");
            for (int i = 0; i < numOfCls; i++)
            {
                string strClsName = lst[i];
                monitorStr = string.Format("正在升级{0}图层，请稍后...", strClsName);
                Environment.SetEnvironmentVariable("ThreadStatus", monitorStr);
                UpdateDlbm(strClsName, m_hashDlbm);
            }



            DebugTool.yDebugStrTime("结束更新。。。");

        }

        /// <summary>
        /// Reads the whole BRIDADOR_DATADICTIONARY table over the current connection. Any row whose
        /// old-code column is a comma list becomes one hash entry per listed code. For example, old
        /// codes "011,012" with code 0101 and name N give hash["011"] = hash["012"] = "N,0101",
        /// plus two preview rows. The method returns null when the connection string is empty, the
        /// table is missing or any of the four columns is absent.
        /// </summary>
        private Hashtable GetDlbmHash()
        {
            Hashtable hash = null;
            string url = BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
            if (string.IsNullOrWhiteSpace(url)) return hash;

            CBaseDataDic dic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", url);
            System.Data.OleDb.OleDbDataAdapter oleDbDataAdapter = new OleDbDataAdapter();

            DataTable dt = dic.GetDataTable("1=1", ref oleDbDataAdapter);

            dic.Close();

            if (dt == null) return hash;
            // Unlike MergeDlbmAndDlbmbz, this read has no filter on code type, so both the hash
            // and the preview contain rows of every type.
            if (!dt.Columns.Contains("历史代码") || !dt.Columns.Contains("历史代码名称") || !dt.Columns.Contains("代码") || !dt.Columns.Contains("代码名称")) return hash;


            int rowCount = dt.Rows.Count;
            hash = new Hashtable();
            for (int i = 0; i < rowCount; i++)
            {
                string ls = string.Format("{0}", dt.Rows[i]["历史代码"]);
                string lsmc = string.Format("{0}", dt.Rows[i]["历史代码名称"]);
                string dlbm = string.Format("{0}", dt.Rows[i]["代码"]);
                string dlmc = string.Format("{0}", dt.Rows[i]["代码名称"]);
                string newValue = dlmc + "," + dlbm;

                // A row missing either the new code or the old code contributes nothing.
                if (string.IsNullOrEmpty(dlbm) || string.IsNullOrEmpty(ls)) continue;

                ls = string.IsNullOrWhiteSpace(ls) ? "" : ls;
                lsmc = string.IsNullOrWhiteSpace(lsmc) ? "" : lsmc;

                string[] lsArr = ls.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] lsmcArr = lsmc.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                int Count = lsArr.Length;
                for (int j = 0; j < Count; j++)
                {
                    // When an old code appears in several rows, the first row's mapping stays in
                    // the hash. The preview still gets a row for each occurrence.
                    if (!hash.ContainsKey(lsArr[j]))
                    {
                        hash.Add(lsArr[j], newValue);
                    }
                    
                    DataRow lsRow = m_dtDlbm.NewRow();
                    lsRow["原始地类编码"] = lsArr[j];
                    lsRow["新地类编码"] = dlbm;
                    lsRow["新地类名称"] = dlmc;
                    // Old names pair with old codes by position. When the name list is shorter,
                    // the extra preview rows leave the original-name cell empty.
                    if (lsmcArr.Length > j)
                    {
                        lsRow["原始地类名称"] = lsmcArr[j];
                    }
                    m_dtDlbm.Rows.Add(lsRow);
                }
            }

            return hash;
        }

        /// <summary>
        /// Opens the layer's feature class by name and runs the merge on it. The return value
        /// reports only whether the merge was reached, not whether it succeeded.
        /// </summary>
        private bool UpdateDlbm(string strSfclsName, Hashtable hash)
        {
            if (string.IsNullOrEmpty(strSfclsName) || hash == null) return false;
            if (!(hash.Count > 0)) return false;

            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strSfclsName);
            if (sfcls == null)
            {
                DebugTool.yDebugStrTime("打开简单要素类失败");
                return false;
            }

            this.MergeDlbmAndDlbmbz(sfcls, strSfclsName);

            return true;
        }

        /// <summary>
        /// Upgrades every record of the class in one batch. Each record's current code is looked up
        /// in the land-class rows of the data dictionary. A match replaces the code and name, and
        /// an old 地类备注 of K carries over as a K suffix. KCDLBM is upgraded the same way, and CZCSXM
        /// is derived from the old code. The method returns false before writing when the code
        /// field, records or field list are missing; otherwise it returns the batch flush result.
        /// </summary>
        public bool MergeDlbmAndDlbmbz(SFeatureCls sfcls, string layerName)
        {
            if (sfcls == null)
            {
                return false;
            }

            Fields fields = sfcls.Fields;
            if (fields == null || !(fields.Count > 0))
            {
                return false;
            }


            // The field chosen in the grid takes priority. When that name is not found, the method
            // falls back to the standard DLBM or DLMC name.
            int idx_DLBM = fields.IndexOf(GetValueByColumnName(layerName,DlbmFieldName));
            if (idx_DLBM < 0)
            {
                idx_DLBM = fields.IndexOf("DLBM");
            }
            int idx_DLMC = fields.IndexOf(GetValueByColumnName(layerName,DlmcFieldName));
            if (idx_DLMC < 0)
            {
                idx_DLMC = fields.IndexOf("DLMC");
            }
            int idx_DLBZ = fields.IndexOf("地类备注");
            if (idx_DLBZ < 0)
            {
                idx_DLBZ = fields.IndexOf("DLBZ");
            }
            int idx_KCDLBM = fields.IndexOf("扣除地类编码");
            if (idx_KCDLBM < 0)
            {
                idx_KCDLBM = fields.IndexOf("KCDLBM");
            }
            int idx_CZCSXM = fields.IndexOf("城镇村属性码");
            if (idx_CZCSXM < 0)
            {
                idx_CZCSXM = fields.IndexOf("CZCSXM");
            }

            if (idx_DLBM < 0)
            {
                return false;
            }

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.UpdateCursor;
            queryDef.Filter = "1=1";

            RecordSet recordSet = sfcls.Select(queryDef);
            if (recordSet == null || !(recordSet.Count > 0))
            {
                return false;
            }

            CDataDic dataDic = new CDataDic("BRIDADOR_DATADICTIONARY");
            OleDbDataAdapter adapter = new OleDbDataAdapter();
            DataTable dicDt = dataDic.GetDataTable(String.Format("{0} = '地类代码'", "代码类型"), ref adapter);
            dataDic.Close();


            long recordIdx = 0;
            Record record = null;
            string oldValue = null;
            string dlbz = null;
            string kcdlbm = null;
            string newDlbm = null;
            string newDlmc = null;
            string newKcdlbm = null;
            string newCzcsxm = null;

            // The buffer's value arrays must keep this field order: code, name, deduction code,
            // town-village code.
            short[] indexs = new short[] {(short)idx_DLBM, (short)idx_DLMC, (short)idx_KCDLBM, (short)idx_CZCSXM};
            UpdateBuffer updateBuffer = sfcls.BatUpdateAtt(indexs);

            recordSet.MoveFirst();
            // Records with a non-positive ID, no attributes or an empty code are passed over and
            // get no buffer row.
            while (!recordSet.IsEOF && !recordSet.IsBOF)
            {
                recordIdx = recordSet.CurrentID;
                record = recordSet.Att;
                if (recordIdx <= 0 || record == null)
                {
                    recordSet.MoveNext();
                    continue;
                }

                oldValue = record.GetFldToStr(idx_DLBM);
                if (string.IsNullOrEmpty(oldValue))
                {
                    recordSet.MoveNext();
                    continue;
                }

                dlbz = record.GetFldToStr(idx_DLBZ);
                if (!string.IsNullOrEmpty(dlbz))
                {
                    // Upper-casing makes a lowercase k match the "K" test below.
                    dlbz = dlbz.ToUpper();
                }

                newDlbm = oldValue;
                // These defaults keep the current name and deduction code when no dictionary row
                // matches.
                newDlmc = idx_DLMC >= 0 ? record.GetFldToStr(idx_DLMC) : null;
                newKcdlbm = idx_KCDLBM >= 0 ? record.GetFldToStr(idx_KCDLBM) : null;
                newCzcsxm = null;

                // Matches the old code as a whole item in a comma list. Old code 011 matches
                // "011", "011,012", "010,011" and "010,011,013", but not "0111". When several rows
                // match, the first one wins.
                DataRow[] rowArray = dicDt.Select(String.Format("{0} = '{1}' or {0} like '{1},%' or {0} like '%,{1}' or {0} like '%,{1},%'", "历史代码", oldValue));
                if (rowArray != null && rowArray.Length != 0)
                {
                    newDlbm = rowArray[0]["代码"].ToString();
                    newDlmc = rowArray[0]["代码名称"].ToString();

                    if (!string.IsNullOrEmpty(newDlbm))
                    {
                        //如果原始地类编码对应的地类备注是‘K'，则升级后的地类编码应该在原来基础上加上”K“                 
                        if (!string.IsNullOrEmpty(dlbz) && dlbz.Equals("K"))
                        {
                            // For example, old code 011 mapped to 0101 with 地类备注 "K" becomes
                            // "0101K".
                            newDlbm += "K";
                        }
                    }
                }

                // The deduction code is upgraded only when its field index is greater than zero.
                // If no dictionary row matches, the current value from above stays.
                if (idx_KCDLBM >0)
                {
                    kcdlbm = record.GetFldToStr(idx_KCDLBM);
                    DataRow[] kcdlbmrows = dicDt.Select(String.Format("{0} = '{1}' or {0} like '{1},%' or {0} like '%,{1}' or {0} like '%,{1},%'", "历史代码", kcdlbm));
                    if (kcdlbmrows != null && kcdlbmrows.Length != 0)
                    {
                        newKcdlbm = kcdlbmrows[0]["代码"].ToString();
                    }
                }

                if (idx_CZCSXM > 0)
                {
                    // Old codes 201 to 205 are copied over as they are, 09 becomes 205 and 0602
                    // becomes 204. For any other code this value stays null.
                    switch (oldValue)
                    {
                        case "201":
                        case "202":
                        case "203":
                        case "204":
                        case "205":
                            newCzcsxm = oldValue;
                            break;
                        case "09":
                            newCzcsxm = "205";
                            break;
                        case "0602":
                            newCzcsxm = "204";
                            break;
                    }                   
                }
                // Every record with a non-empty old code gets a row here, including those without
                // a match, which keep their current code, name and deduction code.
                updateBuffer.AddRow(recordIdx, new object[] { newDlbm, newDlmc, newKcdlbm,newCzcsxm});
                recordSet.MoveNext();
            }
            // Changes are written only here, in one flush after the scan. The record set and
            // buffer are released afterwards.
            bool result = updateBuffer.FlushBuff();

            recordSet.Detach();
            recordSet.Dispose();
            updateBuffer.Dispose();
            return result;
        }

        /// <summary>
        /// Returns the given column's text from the first grid row whose layer name matches,
        /// checked or not. It returns "" when no row matches or an argument is empty.
        /// </summary>
        private string GetValueByColumnName(string layerName,string columnName)
        {
            if (string.IsNullOrEmpty(layerName)||string.IsNullOrEmpty(columnName))
                return string.Empty;

            DataRowCollection rows = m_DtGridCtrlDataSource.Rows;
            int numOfRows = rows.Count;
            for (int i = 0; i < numOfRows; i++)
            {
                if (rows[i][LayerNameFieldName].Equals(layerName))
                    return rows[i][columnName].ToString();
            }
            return string.Empty;
        }
        #region event

        /// <summary>
        /// The preview table must exist before GetDlbmHash adds rows to it. Grid rows are built
        /// only when the config file loaded.
        /// </summary>
        private void FrmUpdateDlbm_Load(object sender, EventArgs e)
        {
            this.CreateDtDlbm();
            bool flag = this.InitializeXml();
            if (flag)
            {
                this.InitializeGrid();
            }
            m_hashDlbm = GetDlbmHash();
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Hover styling makes the preview label act like a link.
        /// </summary>
        private void lblView_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblView.ForeColor = System.Drawing.Color.Red;
        }

        private void lblView_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblView.ForeColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// Shows the lookup table built by GetDlbmHash in a modal window.
        /// </summary>
        private void lblView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            FrmDlbmView view = new FrmDlbmView("地类编码对照表", this.m_dtDlbm);
            view.ShowDialog();

        }

        /// <summary>
        /// Changing a row's layer reloads both field combos and resets both field cells to that
        /// layer's first eligible field. Both cells then hold the same field, so GetSettedLayerLst
        /// rejects the row until one of them is changed.
        /// </summary>
        void m_CboLayerName_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit com = sender as ComboBoxEdit;
            string strCurrentValue = com.SelectedItem.ToString();

            int rowIndex = this.gridViewLyr.FocusedRowHandle;
            this.gridViewLyr.SetRowCellValue(rowIndex, this.gridViewLyr.Columns[LayerNameFieldName], strCurrentValue);

            LoadFldData(com.SelectedItem.ToString(), this.m_CboDlbmFieldName, rowIndex, DlbmFieldName);
            LoadFldData(com.SelectedItem.ToString(), this.m_CboDlmcFieldName, rowIndex, DlmcFieldName);
        }


        #region 添加，删除，全选
        /// <summary>
        /// Adds a row (checked by default) and fills it with the first key of the layer hashtable,
        /// then defaults both field cells the way a layer change does. Hashtable enumeration order
        /// is unspecified, so the chosen layer need not be the first in the map.
        /// </summary>
        private void simpleBtnAddRow_Click(object sender, EventArgs e)
        {
            DataRow row = this.m_DtGridCtrlDataSource.NewRow();
            this.m_DtGridCtrlDataSource.Rows.Add(row);
            if (this.m_HashLayerNameToLayer.Count > 0)
            {
                IDictionaryEnumerator tor = this.m_HashLayerNameToLayer.GetEnumerator();
                tor.Reset();
                tor.MoveNext();
                string key = tor.Key.ToString();
                row[LayerNameFieldName] = key;

                RepositoryItemComboBox repositoryItemCbo1 = this.gridViewLyr.Columns[DlbmFieldName].ColumnEdit as RepositoryItemComboBox;
                // Rows.Count - 1 serves as the new row's index for both the data row and the grid
                // cell write.
                LoadFldData(key, repositoryItemCbo1, this.m_DtGridCtrlDataSource.Rows.Count - 1, DlbmFieldName, true);

                RepositoryItemComboBox repositoryItemCbo2 = this.gridViewLyr.Columns[DlmcFieldName].ColumnEdit as RepositoryItemComboBox;
                LoadFldData(key, repositoryItemCbo2, this.m_DtGridCtrlDataSource.Rows.Count - 1, DlmcFieldName, true);
            }
        }

        private void simpleBtnDeleteRow_Click(object sender, EventArgs e)
        {
            // A negative handle means no data row is focused, so nothing is removed.
            int rowIndex = this.gridViewLyr.FocusedRowHandle;
            if (!(rowIndex < 0))
            {
                this.m_DtGridCtrlDataSource.Rows.Remove(this.gridViewLyr.GetDataRow(rowIndex));
            }
        }

        private void simpleBtnSelectAll_Click(object sender, EventArgs e)
        {
            DataRowCollection rows = this.m_DtGridCtrlDataSource.Rows;
            int numOfRows = rows.Count;
            for (int i = 0; i < numOfRows; i++)
            {
                // The cast needs a Boolean value in every row. Rows made by the add button and by
                // InitializeGrid always have one.
                if ((bool)rows[i][IsUpdateFiledName] == false)
                {
                    rows[i][IsUpdateFiledName] = true;
                }
            }
        }

        private void simpleBtnReverseSelect_Click(object sender, EventArgs e)
        {
            DataRowCollection rows = this.m_DtGridCtrlDataSource.Rows;
            int numOfRows = rows.Count;
            for (int i = 0; i < numOfRows; i++)
            {
                rows[i][IsUpdateFiledName] = !(bool)rows[i][IsUpdateFiledName];
            }
        }
        #endregion
        /// <summary>
        /// Validates the grid and saves it to the config file before any data changes. It then runs
        /// the upgrade worker in a modal progress dialog and, when the legend box is checked, the
        /// legend worker in a second dialog. Both get the same m_lstLyr. The flow status is set to
        /// success even if individual layers failed.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            bool flag = this.GetSettedLayerLst();
            if (!flag) return;

            if (m_lstLyr.Count==0)
            {
                XtraMessageBox.Show("请选择需要升级的图层！");
                return;
            }        
            this.SaveCurrentConfigToXml();
            Thread threadUpdate = new Thread(new ParameterizedThreadStart(this.go_UpdateDlbm));
            FormProgress formProgressUpdate = new FormProgress("地类编码升级", threadUpdate, m_lstLyr);
            Environment.SetEnvironmentVariable("ThreadStatus", "地类编码升级中，请稍后...");
            // ShowDialog blocks until the upgrade dialog closes, so the legend pass starts only
            // afterwards.
            formProgressUpdate.ShowDialog();

            if (checkLegModify.Checked)
            {
                Thread thread = new Thread(ThreadFunc);
                FormProgress formProgress = new FormProgress("图例统改参数", thread, m_lstLyr);
                Environment.SetEnvironmentVariable("ThreadStatus", "正在进行图例统改参数...");
                formProgress.ShowDialog();
                XtraMessageBox.Show("图例统改完成！");
            }

            FlowOper.SetCurFlowStatus(FlowOper.Success);
        }

        /// <summary>
        /// The field combos are shared across rows, so a click on a field cell first reloads that
        /// column's list with the clicked row's layer fields. Passing false leaves the cell's
        /// current value untouched.
        /// </summary>
        private void gridCtrlLyr_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            GridHitInfo info = gridViewLyr.CalcHitInfo(e.X, e.Y);
            if (info.InRowCell)
            {
                if (info.Column.FieldName == DlbmFieldName || info.Column.FieldName==DlmcFieldName)
                {
                    int rowIndex = info.RowHandle;
                    string lyrName = Convert.ToString(this.gridViewLyr.GetRowCellValue(rowIndex, LayerNameFieldName));

                    if (info.Column.FieldName == DlbmFieldName)
                    {
                        LoadFldData(lyrName, this.m_CboDlbmFieldName, rowIndex, DlbmFieldName, false);
                    }
                    else
                    {
                        LoadFldData(lyrName, this.m_CboDlmcFieldName, rowIndex, DlmcFieldName, false);
                    }
                }
            }
        }
        #endregion
    }
}
