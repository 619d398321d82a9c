/*
 * Upgrades the land-class code and name fields of map layers, using a per-layer mapping read from
 * an XML file. Initialization runs once, from Load or from UpdateDlbmByName. It deserializes the
 * XML into m_Root, fills the layer grid, and builds three dictionaries keyed by each layer's
 * Chinese name: the config layer, a preview table of its mappings, and its distinct old codes.
 * Starting an update collects the checked grid rows into m_lstLyr and hands that list, with a
 * worker thread running go_UpdateDlbm, to a modal FormProgress. The worker calls UpdateDlbm for
 * each layer, which scans the layer's records and buffers the new code and name for every record
 * whose old code has a mapping, while progress text goes through the ThreadStatus environment
 * variable.
 */
using Bridador.BaseDC;
using Bridador.Survey.数据升级;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.IO;
using System.Xml;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using System.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoMap;
using Bridador.BaseSurvey;

namespace Bridador.Survey
{
    /// <summary>
    /// Dialog that lists the configured layers, each with an upgrade checkbox; the same upgrade can
    /// also be started without user interaction through UpdateDlbmByName.
    /// </summary>
    public class FrmUpdateDlbm3 : HelpBaseForm
    {
        private DevExpress.XtraEditors.SimpleButton btnUpdate;
        private DevExpress.XtraEditors.SimpleButton btnCancle;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraGrid.GridControl gridCtrlLyr;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewLyr;
        private DevExpress.XtraEditors.LabelControl lblView;
        private DevExpress.XtraEditors.CheckEdit checkLegModify;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        /// <summary>
        /// Grid source with one row per configured layer: its upgrade flag, its name and its two
        /// target field names; both selection loops read it back by column name.
        /// </summary>
        DataTable m_dtLyr = new DataTable();
        private bool _bInit = false;
        /// <summary>
        /// Schema template for the mapping tables. SetLayerInfoDic copies it, rows included, for
        /// each layer, so it must hold no rows at that point; InitializeGrid ensures this by
        /// recreating it.
        /// </summary>
        private DataTable m_dtDlbm = new DataTable();
        /// <summary>
        /// When false, InitializeGrid unchecks and hides the legend checkbox.
        /// </summary>
        private bool m_bVisibleLeg = true;
        /// <summary>
        /// Names of the layers chosen for the current run; it is refilled on each run and passed on
        /// together with the worker thread.
        /// </summary>
        List<string> m_lstLyr = new List<string>();
        /// <summary>
        /// Deserialized configuration; it stays null until InitializeXml has run.
        /// </summary>
        private 数据升级.Root m_Root = null;
        /// <summary>
        /// Per-layer preview tables used by lblView_MouseDown; layers with no items get no entry.
        /// </summary>
        private Dictionary<string, DataTable> m_LayerInfoDic = new Dictionary<string, DataTable>();
        /// <summary>
        /// Config layer by Chinese name; when names repeat, the first layer is kept.
        /// </summary>
        Dictionary<string, 数据升级.Layer> m_LayerConfigDic = new Dictionary<string, 数据升级.Layer>();
        /// <summary>
        /// Distinct old codes per layer, used by UpdateDlbm as a membership check before calling
        /// GetItem.
        /// </summary>
        Dictionary<string, List<string>> m_LayerOldDlbmDic = new Dictionary<string, List<string>>();
        private System.ComponentModel.IContainer components = null;

        public FrmUpdateDlbm3(bool bVisibleLeg)
        {
            m_bVisibleLeg = bVisibleLeg;
            InitializeComponent();
            // Setting both size limits to the designer size freezes the dialog so it cannot be
            // resized.
            this.MaximumSize = this.MinimumSize = this.Size;
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmUpdateDlbm_Load(object sender, EventArgs e)
        {
            gridViewLyr.OptionsView.ShowGroupPanel = false;
            // The flag limits initialization to one run, shared with UpdateDlbmByName, so the
            // tables and dictionaries are not built twice.
            if (!this._bInit)
            {
                this._bInit = true;
                // A failed config load closes the dialog before any grid is built.
                if (!this.InitializeXml())
                {
                    this.Close();
                    return;
                }


                this.InitializeGrid();

            }
        }
        /// <summary>
        /// 初始化配置文件
        /// </summary>
        private bool InitializeXml()
        {
            // The config file sits under the sub-main directory returned by BaseCfgOper.
            string filePath = BaseCfgOper.BridadorGetSubMainDirPath() + "\\地类编码升级（深圳）.xml";
            if (!File.Exists(filePath))
            {
                XtraMessageBox.Show("地类编码升级配置不存在！");
                return false;
            }
            // Loading into an XmlDocument first gives a separate message for a file that is not
            // well-formed XML; the document itself is not used afterwards.
            XmlDocument document = new XmlDocument();
            try
            {
                document.Load(filePath);
            }
            catch
            {
                XtraMessageBox.Show("打开地类编码升级配置失败！");
                return false;
            }
            Bridador.Survey.数据升级.Root root = 数据升级.XmlHelper.XmlDeserialize(typeof(Bridador.Survey.数据升级.Root), filePath) as Bridador.Survey.数据升级.Root;
            // m_Root is assigned before the null check, so it may hold null when false is
            // returned.
            m_Root = root;
            if (root == null)
            {
                XtraMessageBox.Show("当前配置信息解析失败，检查配置是否正确!");
                return false;
            }
            List<数据升级.Layer> layers = root.Layers;
            // A config with no layers counts as a failure, because the grid and every dictionary
            // are built from root.Layers.
            if (layers == null || layers.Count == 0)
            {
                XtraMessageBox.Show("当前未配置图层信息");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 地类编码转换表加载
        /// </summary>
        private void InitializeGrid()
        {
            if (!m_bVisibleLeg)
            {
                checkLegModify.Checked = false;
                checkLegModify.Visible = false;
            }
            // Fresh tables give a known column set; these four mapping columns are the ones
            // SetLayerInfoDic and GetDlbmHash fill by name.
            m_dtDlbm = new DataTable();
            m_dtDlbm.Rows.Clear();
            m_dtDlbm.Columns.Add("原始地类编码", typeof(string));
            m_dtDlbm.Columns.Add("原始地类名称", typeof(string));
            m_dtDlbm.Columns.Add("新地类编码", typeof(string));
            m_dtDlbm.Columns.Add("新地类名称", typeof(string));


            m_dtLyr = new DataTable();
            m_dtLyr.Rows.Clear();
            m_dtLyr.Columns.Add("是否升级", typeof(bool));
            m_dtLyr.Columns.Add("图层名称", typeof(string));
            m_dtLyr.Columns.Add("更新字段", typeof(string));
            gridCtrlLyr.DataSource = m_dtLyr;
            RepositoryItemCheckEdit cbbColumn = new RepositoryItemCheckEdit();


            // The indexes 0, 1 and 2 below rely on the view's columns following m_dtLyr's order:
            // flag, layer name, fields.
            this.gridViewLyr.Columns[0].OptionsColumn.AllowMove = false;
            // Only the flag column stays editable, through a check editor; the other two columns
            // are read-only.
            this.gridViewLyr.Columns[0].ColumnEdit = cbbColumn;
            this.gridViewLyr.Columns[0].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;


            this.gridViewLyr.Columns[1].OptionsColumn.AllowMove = false;
            this.gridViewLyr.Columns[1].OptionsColumn.AllowEdit = false;
            this.gridViewLyr.Columns[1].OptionsColumn.ReadOnly = true;
            this.gridViewLyr.Columns[1].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewLyr.Columns[1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;             
        

            this.gridViewLyr.Columns[2].OptionsColumn.AllowMove = false;
            this.gridViewLyr.Columns[2].OptionsColumn.AllowEdit = false;
            this.gridViewLyr.Columns[2].OptionsColumn.ReadOnly = true;
            this.gridViewLyr.Columns[2].AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewLyr.Columns[2].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            // Sorting and the column menu are turned off so the row order stays the config order.
            this.gridViewLyr.OptionsCustomization.AllowSort = false;
            this.gridViewLyr.OptionsMenu.EnableColumnMenu = false;
                        
            // Every config layer gets a row, even one without items; such a row can be checked,
            // but UpdateDlbm then returns false for it because the dictionaries skip that layer.
            foreach (数据升级.Layer layer in m_Root.Layers)
            {
                DataRow dr = m_dtLyr.NewRow();
                dr["是否升级"] = layer.IsUpdate;
                dr["图层名称"] = layer.LayerChineseName;
                // The field column shows both field names joined with '、'; for example, code field
                // A and name field B display as 'A、B'.
                dr["更新字段"] = string.Format("{0}、{1}", layer.LayerDlbmFieldChineseName, layer.LayerDlmcFieldChineseName);
                m_dtLyr.Rows.Add(dr);                 
            }

            // This must run after m_dtDlbm is recreated above, because each layer's table is a
            // copy of it.
            SetLayerInfoDic();
        }

        /// <summary>
        /// Builds the three per-layer dictionaries from m_Root.Layers. Layers whose Items is null
        /// or empty are skipped entirely, and the ContainsKey checks keep the first layer for any
        /// repeated name.
        /// </summary>
        private void SetLayerInfoDic()
        {
            List<Bridador.Survey.数据升级.Layer> configLayers = this.m_Root.Layers;
            foreach (var layerConfig in configLayers)
            {
                List<Bridador.Survey.数据升级.Item> items = layerConfig.Items;
                if (items == null || items.Count == 0)
                {
                    continue;
                }
                if (!this.m_LayerConfigDic.ContainsKey(layerConfig.LayerChineseName))
                {
                    this.m_LayerConfigDic.Add(layerConfig.LayerChineseName, layerConfig);
                }

                DataTable dt = this.m_dtDlbm.Copy();
                List<string> oldDlbmlst = new List<string>();
                foreach (Bridador.Survey.数据升级.Item item in items)
                {
                    DataRow dr = dt.NewRow();
                    dr["原始地类编码"] = item.OldDlbm;
                    // oldDlbmlst keeps each old code once; items with old codes X, Y, X give [X,
                    // Y], while the preview table still gets all three rows.
                    if (!oldDlbmlst.Contains(item.OldDlbm))
                        oldDlbmlst.Add(item.OldDlbm);
                    dr["原始地类名称"] = item.OldDlmc;
                    dr["新地类编码"] = item.NewDlbm;
                    dr["新地类名称"] = item.NewDlmc;
                    dt.Rows.Add(dr);
                }


                if (!this.m_LayerInfoDic.ContainsKey(layerConfig.LayerChineseName))
                {
                    this.m_LayerInfoDic.Add(layerConfig.LayerChineseName, dt);
                }

                if (!m_LayerOldDlbmDic.ContainsKey(layerConfig.LayerChineseName))
                {
                    m_LayerOldDlbmDic.Add(layerConfig.LayerChineseName, oldDlbmlst);
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first item of the layer whose OldDlbm equals oldDlbm
        /// exactly, or null for an unknown layer or code. When two items share an old code, the
        /// later one is never returned.
        /// </summary>
        private Item GetItem(string layerName, string oldDlbm)
        {
            if (!this.m_LayerConfigDic.ContainsKey(layerName))
            {
                return null;
            }
            Bridador.Survey.数据升级.Layer layer = this.m_LayerConfigDic[layerName];
            foreach (Bridador.Survey.数据升级.Item item in layer.Items)
            {
                if (item.OldDlbm == oldDlbm)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the checked layer names, then runs the upgrade on a worker thread under a modal
        /// progress dialog.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            this.m_lstLyr.Clear();
            object oValue = null;
            string strValue = "false";
            bool bValue = false;
            string strName = "";
            int nCount = this.m_dtLyr.Rows.Count;
            for (int n = 0; n < nCount; n++)
            {
                strValue = "false";
                bValue = false;
                strName = "";
                DataRow dr = this.m_dtLyr.Rows[n];
                // DataRow returns DBNull rather than null for an empty cell; DBNull.ToString gives
                // an empty string, which TryParse rejects, so an unset flag counts as unchecked.
                oValue = dr["是否升级"];
                if (oValue != null)
                {
                    strValue = oValue.ToString();
                }
                bool.TryParse(strValue, out bValue);
                oValue = dr["图层名称"];
                if (oValue != null)
                {
                    strName = oValue.ToString();
                }
                if (bValue && !string.IsNullOrEmpty(strName))
                {
                    this.m_lstLyr.Add(strName);
                }
            }
            // An empty selection stops here, before any thread is created.
            if (this.m_lstLyr.Count == 0)
            {
                XtraMessageBox.Show("请选择需要更新的图层！");
                return;
            }
            // go_UpdateDlbm takes an object parameter and returns at once unless that argument is
            // a List<string>; m_lstLyr is handed to FormProgress together with the thread.
            System.Threading.Thread thread = new System.Threading.Thread(go_UpdateDlbm);
            FormProgress fp = new FormProgress("地类编码升级", thread, this.m_lstLyr);
            // Sets the initial status text before the dialog opens; the worker overwrites it for
            // each layer.
            Environment.SetEnvironmentVariable("ThreadStatus", "地类编码升级中，请稍后...");
            fp.ShowDialog();
            // These lines run only after ShowDialog returns; the per-layer results of UpdateDlbm
            // are not consulted.
            XtraMessageBox.Show("更新完成");
            FlowOper.SetCurFlowStatus(FlowOper.Success);
        }

        /// <summary>
        /// For each point, line or region layer of the current map whose name is in the list,
        /// builds a ClsInfoModifyTask and copies legend geometry parameters from its template file
        /// into the opened vector class. Layers with no template path or no unique field are
        /// skipped without a status. A missing template file marks the task 失败, and the status
        /// becomes 已完成 only when the copy returns more than zero.
        /// </summary>
        private void ThreadFunc(object parm)
        {
            List<string> lstLyr = parm as List<string>;
            if (lstLyr == null)
            {
                return;
            }
            MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap(BaseGlobalOper.bridadorGetCurApplication());
            if (map != null)
            {
                List<MapGIS.GeoMap.MapLayer> lstMapLayers = BaseMapOper.bridadorMapGetPntLinRegMapLayer(map);
                if (lstMapLayers != null && lstMapLayers.Count > 0)
                {
                    foreach (MapGIS.GeoMap.MapLayer mapLayer in lstMapLayers)
                    {
                        // Matching is by map layer name, so the names in the list must equal the
                        // map layer names exactly.
                        if (lstLyr.Contains(mapLayer.Name))
                        {
                            ClsInfoModifyTask mclcTask = new ClsInfoModifyTask(mapLayer);
                            if (string.IsNullOrEmpty(mclcTask.LegendLayerFile) ||
                                string.IsNullOrEmpty(mclcTask.UniqueField))
                            {
                                continue;
                            }
                            if (!File.Exists(mclcTask.LegendLayerFile))
                            {
                                mclcTask.StatusInfo = "失败";
                                DebugTool.yDebugStrTime(
                                    string.Format("图例图层模板{0}不存在!", mclcTask.LegendLayerFile));
                                continue;
                            }
                            BridadorLegendLayer legendLayer = new BridadorLegendLayer(mclcTask.LegendLayerFile);
                            Environment.SetEnvironmentVariable("ThreadStatus",
                                string.Format("正在对{0}图层进行图例统改参数...", mclcTask.Caption));
                            IVectorCls vecCls =
                                MapGIS.UI.Controls.GDBURLHelp.OpenXCls(mclcTask.ClsUrl) as IVectorCls;
                            if (vecCls != null)
                            {
                                //复制参数信息
                                if (legendLayer.CopyGeomInfoToVectorCls(vecCls, mclcTask.UniqueField, RegInfoOperType._UseArburaryLegend, true) > 0)
                                {
                                    mclcTask.StatusInfo = "已完成";
                                }
                                else
                                {
                                    mclcTask.StatusInfo = "失败";
                                }
                                // The class is closed whatever the copy returned; a null result
                                // from OpenXCls leaves the status unchanged.
                                vecCls.Close();
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Worker entry: processes the layers strictly in list order, one UpdateDlbm call each, and
        /// publishes the current layer name through ThreadStatus before each call. A false result
        /// from UpdateDlbm is ignored, so a failed layer does not stop the layers after it.
        /// </summary>
        private void go_UpdateDlbm(object arg)
        {
            List<string> lstLyr = arg as List<string>;
            if (lstLyr == null)
            {
                return;
            }
            string strValue = "";
            int nCount = lstLyr.Count;
            DebugTool.yDebugStrTime("开始更新。。。");
            for (int n = 0; n < nCount; n++)
            {
                string strSfClsName = lstLyr[n];
                strValue = string.Format("正在升级{0}图层，请稍后...",
                    strSfClsName);
                Environment.SetEnvironmentVariable("ThreadStatus", strValue);
                UpdateDlbm(strSfClsName);
            }
            DebugTool.yDebugStrTime("结束更新。。。");
        }

        /// <summary>
        /// Runs the same selection and threaded upgrade as btnUpdate_Click without any need for the
        /// user to interact with the dialog. It initializes on first use, so the flags are the
        /// IsUpdate defaults from the config unless the grid was edited. An empty strWorkName falls
        /// back to the default title. Unlike the button handler, it shows no completion message and
        /// sets no flow status.
        /// </summary>
        public void UpdateDlbmByName(string strWorkName)
        {
            if (!this._bInit)
            {
                this._bInit = true;
                // On a config failure this closes the form and returns without running anything.
                if (!this.InitializeXml())
                {
                    this.Close();
                    return;
                }


                this.InitializeGrid();

            }
            this.m_lstLyr.Clear();
            object oValue = null;
            string strValue = "false";
            bool bValue = false;
            string strName = "";
            int nCount = this.m_dtLyr.Rows.Count;
            for (int n = 0; n < nCount; n++)
            {
                strValue = "false";
                bValue = false;
                strName = "";
                DataRow dr = this.m_dtLyr.Rows[n];
                oValue = dr["是否升级"];
                if (oValue != null)
                {
                    strValue = oValue.ToString();
                }
                bool.TryParse(strValue, out bValue);
                oValue = dr["图层名称"];
                if (oValue != null)
                {
                    strName = oValue.ToString();
                }
                if (bValue && !string.IsNullOrEmpty(strName))
                {
                    this.m_lstLyr.Add(strName);
                }
            }
            if (this.m_lstLyr.Count == 0)
            {
                XtraMessageBox.Show("请选择需要升级的图层！");
                return;
            }
            if (string.IsNullOrEmpty(strWorkName))
            {
                strWorkName = "地类编码升级";
            }
            System.Threading.Thread thread = new System.Threading.Thread(go_UpdateDlbm);
            FormProgress fp = new FormProgress(strWorkName, thread, this.m_lstLyr);
            Environment.SetEnvironmentVariable("ThreadStatus", "地类编码升级中，请稍后...");
            fp.ShowDialog();
        }

        /// <summary>
        /// 关闭对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The hover styling makes the label behave like a link; MouseLeave restores the default
        /// cursor and black text.
        /// </summary>
        private void lblView_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
            this.lblView.ForeColor = System.Drawing.Color.Red;
        }

        private void lblView_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
            this.lblView.ForeColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// Opens a preview of the focused row's mapping table; rows for layers without items have
        /// no table and get a message instead.
        /// </summary>
        private void lblView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            DataRow drSelect = this.gridViewLyr.GetFocusedDataRow();
            if (drSelect == null)
            {
                XtraMessageBox.Show("先选择其中的一条图层记录");
                return;
            }
            string strLayerName = drSelect["图层名称"].ToString();
            if (!this.m_LayerInfoDic.ContainsKey(strLayerName))
            {
                XtraMessageBox.Show(string.Format("当前Xml中未配置【{0}】图层的字典信息", strLayerName));
                return;
            }
            Bridador.Survey.FrmDlbmView view = new Bridador.Survey.FrmDlbmView("地类编码对照表", m_LayerInfoDic[strLayerName]);
            view.ShowDialog();


        }

        /// <summary>
        /// Builds a map from each old code to 'newName,newCode' and appends a matching row to
        /// m_dtDlbm for each new key. Returns null when there is no current connection string or
        /// when the table lacks any of the four code columns.
        /// </summary>
        private System.Collections.Hashtable GetDlbmHash()
        {
            System.Collections.Hashtable hashRet = null;
            var url = BaseGlobalOper.bridadorGetCurConnectionStr(BaseGlobalOper.bridadorGetCurApplication());
            if (string.IsNullOrWhiteSpace(url))
            {
                return hashRet;
            }


            DataTable dtGBMapcode = new DataTable();
            if (dtGBMapcode == null)
            {
                return hashRet;
            }
            if (!(dtGBMapcode.Columns.Contains("历史代码")
                && dtGBMapcode.Columns.Contains("历史代码名称")
                && dtGBMapcode.Columns.Contains("代码")
                && dtGBMapcode.Columns.Contains("代码名称")))
            {
                return hashRet;
            }
            int nRowCount = dtGBMapcode.Rows.Count;
            hashRet = new System.Collections.Hashtable();
            for (int nIndex = 0; nIndex < nRowCount; nIndex++)
            {
                string strOldCode = string.Format("{0}", dtGBMapcode.Rows[nIndex]["历史代码"]);
                string strOldName = string.Format("{0}", dtGBMapcode.Rows[nIndex]["历史代码名称"]);
                string strNewCode = string.Format("{0}", dtGBMapcode.Rows[nIndex]["代码"]);
                string strNewName = string.Format("{0}", dtGBMapcode.Rows[nIndex]["代码名称"]);
                string strName = strNewName + "," + strNewCode;
                // Rows that lack either a new code or an old code are skipped.
                if (string.IsNullOrEmpty(strNewCode) || string.IsNullOrEmpty(strOldCode))
                {
                    continue;
                }
                strOldCode = string.IsNullOrWhiteSpace(strOldCode) ? "" : strOldCode;
                strOldName = string.IsNullOrWhiteSpace(strOldName) ? "" : strOldName;
                // Old codes and old names are comma lists paired by position. For example, codes
                // 'a,b' with name 'x' add keys a and b, both mapped to the same new value; a gets
                // name x and b gets no name. Empty entries are dropped, which can shift the
                // pairing.
                string[] strOldCodeAry = strOldCode.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] strOldNameAry = strOldName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                int nLength = strOldCodeAry.Length;
                for (int nIndexOld = 0; nIndexOld < nLength; nIndexOld++)
                {
                    // The first row that claims an old code wins; later rows with the same old
                    // code are ignored, both in the hash and in m_dtDlbm.
                    if (!hashRet.ContainsKey(strOldCodeAry[nIndexOld]))
                    {
                        hashRet.Add(strOldCodeAry[nIndexOld], strName);
                        var drItem = m_dtDlbm.NewRow();
                        drItem["原始地类编码"] = strOldCodeAry[nIndexOld];
                        drItem["新地类编码"] = strNewCode;
                        drItem["新地类名称"] = strNewName;
                        if (strOldNameAry.Length > nIndexOld)
                        {
                            drItem["原始地类名称"] = strOldNameAry[nIndexOld];
                        }
                        m_dtDlbm.Rows.Add(drItem);
                    }
                }
            }
            return hashRet;
        }

        /// <summary>
        /// Builds a table with one column per public property of T, using the property's name and
        /// type, and one row per element with values in property order. LoadDataRow with true
        /// accepts the rows as unchanged. An empty collection yields the columns only.
        /// </summary>
        public DataTable ToDataTable<T>(IEnumerable<T> collection)
        {
            var props = typeof(T).GetProperties();
            var dt = new DataTable();
            dt.Columns.AddRange(props.Select(p => new DataColumn(p.Name, p.PropertyType)).ToArray());
            if (collection.Count() > 0)
            {
                for (int i = 0; i < collection.Count(); i++)
                {
                    ArrayList tempList = new ArrayList();
                    foreach (PropertyInfo pi in props)
                    {
                        object obj = pi.GetValue(collection.ElementAt(i), null);
                        tempList.Add(obj);
                    }
                    object[] array = tempList.ToArray();
                    dt.LoadDataRow(array, true);
                }
            }
            return dt;
        }


        /// <summary>
        /// Upgrades one layer: opens its simple feature class by name, resolves the code and name
        /// field indexes from the config's field names, then scans every record of the update
        /// cursor. For each record whose current code has a mapping, it buffers the new code and
        /// name. Returns false if the class cannot be opened, the layer has no mapping entry, or
        /// either field index is 0; otherwise it returns true, even when no record matched.
        /// </summary>
        private bool UpdateDlbm(string strSfclsName)
        {

            SFeatureCls sfCls = BaseGlobalOper.bridadorMapCurGetSfcls(strSfclsName);
            if (sfCls == null)
            {
                Bridador.BaseOper.DebugTool.yDebugStrTime("打开简单要素类失败");
                return false;
            }
            if (!this.m_LayerConfigDic.ContainsKey(strSfclsName) || !m_LayerOldDlbmDic.ContainsKey(strSfclsName))
            {
                return false;
            }
            Bridador.Survey.数据升级.Layer layer = this.m_LayerConfigDic[strSfclsName];
            string dlbmfield = layer.LayerDlbmFieldChineseName;
            string dlmcfield = layer.LayerDlmcFieldChineseName;
            Fields fs = sfCls.Fields;
            int nDlbmFld = fs.IndexOf(dlbmfield);
            int nDlmcFld = fs.IndexOf(dlmcfield);
            if (nDlbmFld == 0)
            {
                return false;
            }
            if (nDlmcFld == 0)
            {
                return false;
            }
            // The buffer's field order fixes the value order in AddRow: code first, then name.
            short[] shortFld = { (short)nDlbmFld, (short)nDlmcFld };
            UpdateBuffer updBuf = new UpdateBuffer(sfCls, shortFld);
            QueryDef qyDef = new QueryDef();
            qyDef.CursorType = SetCursorType.cursorUpdate;
            RecordSet rs = sfCls.Select(qyDef);
            if (rs == null)
            {
                return false;
            }
            List<string> list = this.m_LayerOldDlbmDic[strSfclsName];

            rs.MoveFirst();
            while (!rs.IsEOF)
            {
                Record record = rs.Att;
                // A null code is read as an empty string, so it matches only an item whose OldDlbm
                // is empty.
                string olddlbm = record.get_FldVal(nDlbmFld) == null ? "" : record.get_FldVal(nDlbmFld).ToString();
                // The distinct-code list rejects unmapped codes first. With mappings for X and Y,
                // a record coded Z is left untouched, while one coded X gets the NewDlbm and
                // NewDlmc of the first item for X.
                if (list.Contains(olddlbm))
                {
                    Bridador.Survey.数据升级.Item item = GetItem(strSfclsName, olddlbm);
                    if (item != null)
                    {
                        object[] values = { item.NewDlbm, item.NewDlmc };
                        updBuf.AddRow(rs.CurrentID, values);
                    }

                }

                rs.MoveNext();
            }
            // FlushBuff writes the buffered rows and must come before the buffer is disposed; the
            // cursor and the query are released after it.
            updBuf.FlushBuff();
            updBuf.Dispose();
            rs.Dispose();
            qyDef.Dispose();

            return true;
        }

        /// <summary>
        /// Releases the designer components before the base form is disposed.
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
        /// Designer layout: wires btnUpdate, btnCancle and the lblView mouse events to their
        /// handlers and Load to FrmUpdateDlbm_Load; the legend checkbox starts hidden and checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnUpdate = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancle = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.gridCtrlLyr = new DevExpress.XtraGrid.GridControl();
            this.gridViewLyr = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.lblView = new DevExpress.XtraEditors.LabelControl();
            this.checkLegModify = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlLyr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLyr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkLegModify.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnUpdate
            // 
            this.btnUpdate.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnUpdate.Location = new System.Drawing.Point(367, 324);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(75, 23);
            this.btnUpdate.TabIndex = 1;
            this.btnUpdate.Text = "赋值";
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // btnCancle
            // 
            this.btnCancle.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancle.Location = new System.Drawing.Point(448, 324);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 3;
            this.btnCancle.Text = "退出";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(31, 21);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(436, 14);
            this.labelControl2.TabIndex = 7;
            this.labelControl2.Text = "土地监管相关图层地类编码、地类名称升级。例如地类编码由G8547升级成0101；";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.labelControl1);
            this.groupBox1.Controls.Add(this.labelControl2);
            this.groupBox1.Location = new System.Drawing.Point(8, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(516, 65);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "功能简介";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(9, 41);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(226, 14);
            this.labelControl1.TabIndex = 12;
            this.labelControl1.Text = "地类名称由\"天然草地\"更新为天然牧草地。";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.gridCtrlLyr);
            this.groupBox2.Location = new System.Drawing.Point(8, 78);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(516, 240);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "图层列表";
            // 
            // gridCtrlLyr
            // 
            this.gridCtrlLyr.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gridCtrlLyr.Location = new System.Drawing.Point(6, 21);
            this.gridCtrlLyr.MainView = this.gridViewLyr;
            this.gridCtrlLyr.Name = "gridCtrlLyr";
            this.gridCtrlLyr.Size = new System.Drawing.Size(504, 213);
            this.gridCtrlLyr.TabIndex = 9;
            this.gridCtrlLyr.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.gridViewLyr });
            // 
            // gridViewLyr
            // 
            this.gridViewLyr.GridControl = this.gridCtrlLyr;
            this.gridViewLyr.Name = "gridViewLyr";
            // 
            // lblView
            // 
            this.lblView.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblView.Location = new System.Drawing.Point(12, 332);
            this.lblView.Name = "lblView";
            this.lblView.Size = new System.Drawing.Size(108, 14);
            this.lblView.TabIndex = 8;
            this.lblView.Text = "预览地类编码对照表";
            this.lblView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblView_MouseDown);
            this.lblView.MouseEnter += new System.EventHandler(this.lblView_MouseEnter);
            this.lblView.MouseLeave += new System.EventHandler(this.lblView_MouseLeave);
            // 
            // checkLegModify
            // 
            this.checkLegModify.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.checkLegModify.EditValue = true;
            this.checkLegModify.Location = new System.Drawing.Point(135, 330);
            this.checkLegModify.Name = "checkLegModify";
            this.checkLegModify.Properties.Caption = "图例统改";
            this.checkLegModify.Size = new System.Drawing.Size(108, 19);
            this.checkLegModify.TabIndex = 11;
            this.checkLegModify.Visible = false;
            // 
            // FrmUpdateDlbm3
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(235, 236, 239);
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(535, 359);
            this.Controls.Add(this.checkLegModify);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.lblView);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnUpdate);
            this.MinimizeBox = false;
            this.Name = "FrmUpdateDlbm3";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "土地监管相关图层数据更新";
            this.Load += new System.EventHandler(this.FrmUpdateDlbm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlLyr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLyr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkLegModify.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
