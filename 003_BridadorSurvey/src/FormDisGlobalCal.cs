/*
 * Lets the user choose region layers of the current map, the numeric fields that receive an
 * ellipsoidal area and a target unit, then runs that calculation on a worker thread. Two parallel
 * stores hold the settings: m_dt backs the grid, and m_listMapinfo is what the calculation reads;
 * both are keyed by layer name and kept in step by the button and editor handlers. The grid's
 * editors do not know their row, so FocusedRowChanged stores the focused layer name in the field
 * editor's Tag, and the checkbox, field and unit handlers use that Tag to find the list entry to
 * update. Settings are loaded from an XML file when the grid loads and written back from m_dt when
 * the form closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseRightManage;
using Bridador.GisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using Bridador.ToolOper;
using MapGIS.GeoObjects.Att;
using System.Xml;
using System.Xml.Linq;
using System.IO;

namespace Bridador.Survey
{
    public partial class FormDisGlobalCal : HelpBaseForm
    {
        #region  配置文件图层信息
        /// <summary>
        /// Per-layer calculation settings; fldNames is the comma-separated list of target fields
        /// and bCalc says whether the layer is processed.
        /// </summary>
        public struct Mapinfo
        {
            public string lyrName;
            public string fldNames;
            public string unit;
            public bool bCalc;
        }
        #endregion
        /// <summary>
        /// Grid data source; its four columns are created in gridConEdit_Load, and their order
        /// (name, fields, unit, flag) is what the Columns[1..3] editor assignments depend on.
        /// </summary>
        public DataTable m_dt = new DataTable();
        /// <summary>
        /// Scratch reference to the last row built by simBtAdd_Click or LoadCfg.
        /// </summary>
        public DataRow m_dr = null;

        /// <summary>
        /// Worker thread running meth, created anew on each calculate click.
        /// </summary>
        Thread m_thread;
        SFeatureCls m_sfcls = new SFeatureCls();
        /// <summary>
        /// The settings meth actually reads; entries are matched to grid rows by layer name, so a
        /// name appears at most once (simBtAdd_Click refuses duplicates).
        /// </summary>
        List<Mapinfo> m_listMapinfo = new List<Mapinfo>();

        public FormDisGlobalCal()
        {
            InitializeComponent();
            
            // Pins the form to its designed size so it cannot be resized.
            this.MaximumSize = this.MinimumSize = this.Size;
            
        }
        #region  ui
        private void simBtExit_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void gridConEdit_Load(object sender, EventArgs e)
        {
            // The check editor for the flag column is created here rather than in the designer, so
            // its CheckedChanged handler is attached below.
            this.repositoryItemComboBox3 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            m_dt.Columns.Add("图层名称");
            m_dt.Columns.Add("字段名称");
            m_dt.Columns.Add("重算单位");
            m_dt.Columns.Add("是否重算", typeof(bool));
            gridConEdit.DataSource = m_dt;
            gridView1.Columns[1].ColumnEdit = this.repositoryItemCheckedComboBoxEdit1;

            gridView1.Columns[2].ColumnEdit = this.repositoryItemComboBox2;
            gridView1.Columns[3].ColumnEdit = this.repositoryItemComboBox3;

            // Raised when the user toggles a row's flag; the handler copies the new state into
            // m_listMapinfo.
            repositoryItemComboBox3.CheckedChanged += repositoryItemComboBox3_CheckedChanged;


            // Unit choices; meth converts only 亩 and 公顷, so 平方米 or an empty unit leaves the
            // calculated value unscaled.
            repositoryItemComboBox2.Items.Add("平方米");
            repositoryItemComboBox2.Items.Add("公顷");
            repositoryItemComboBox2.Items.Add("亩");

            // Layer name is the key linking grid rows to m_listMapinfo entries, so it is
            // read-only.
            gridView1.Columns["图层名称"].OptionsColumn.AllowEdit = false;
            // Runs after the columns exist, because LoadCfg fills rows of m_dt.
            LoadCfg();
        }
        private void repositoryItemComboBox3_CheckedChanged(object sender, EventArgs e)
        {
            CheckEdit edit = sender as CheckEdit;
            // The Tag holds the layer name of the focused row, set in gridView1_FocusedRowChanged.
            string strLyrName = repositoryItemCheckedComboBoxEdit1.Tag as string;
            for (int i = 0; i < m_listMapinfo.Count; i++)
            {
                if (strLyrName == m_listMapinfo[i].lyrName)
                {
                    // Mapinfo is a struct, so the entry is copied, changed and written back;
                    // changing m_listMapinfo[i] in place would not compile.
                    Mapinfo info = m_listMapinfo[i];
                    info.bCalc = edit.Checked;
                    m_listMapinfo[i] = info;
                    break;
                }
            }
        }
        private void FormDisGlobalCal_Load(object sender, EventArgs e)
        {
            // Fills the layer picker with the region layers of the current map and preselects the
            // first one when any exist.
            MapGIS.GeoMap.Map m = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap(null);
            List<MapGIS.GeoMap.MapLayer> lis = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetRegMapLayer(m);
            if (lis != null)
            {
                for (int i = 0; i < lis.Count; i++)
                {
                    comBoxChose.Properties.Items.Add(lis[i].Name);
                }
                if (lis.Count > 0)
                {
                    comBoxChose.SelectedIndex = 0;
                }
            }
        }
        private void simBtAdd_Click(object sender, EventArgs e)
        {
            object obj = comBoxChose.SelectedItem;
            if (obj == null) return;
            try
            {
                string strAddLyr = obj.ToString();
                if (string.IsNullOrWhiteSpace(strAddLyr))
                {
                    return;
                }
                // Duplicate guard: a layer already in the list is not added again, since every
                // handler looks entries up by name and stops at the first match.
                Mapinfo[] arrMapInfo = m_listMapinfo.Where(d => d.lyrName == strAddLyr).ToArray();
                if (arrMapInfo == null || arrMapInfo.Length == 0)
                {
                    m_dr = m_dt.NewRow();
                    m_dr["图层名称"] = strAddLyr;
                    // New rows start marked for recalculation with no fields, so simBtCal_Click
                    // will refuse to run until fields are chosen for this layer.
                    m_dr["是否重算"] = true;
                    Mapinfo info = new Mapinfo();
                    info.lyrName = strAddLyr;
                    info.fldNames = "";
                    info.unit = "";
                    info.bCalc = true;
                    m_listMapinfo.Add(info);
                    m_dt.Rows.Add(m_dr);
                }
                else
                {
                    XtraMessageBox.Show("已有该图层的配置，请直接选择");
                }
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.Message);
            }
        }
        private void LoadCfg()
        {
            string mainpath = BaseOperate.GetMainConfigPath();
            // Same path as SaveCfg, so a saved configuration is reloaded on the next open.
            string path = System.IO.Path.Combine(mainpath, "landtool\\ToolBox\\椭球面积计算.xml");
            // With no file the grid simply starts empty.
            if (!File.Exists(path))
                return;

            //加载文档  
            XDocument xdoc = XDocument.Load(path);
            //找根节点  
            XElement root = xdoc.Element("Configuration");
            //找 CompLayers节点  
            XElement images = root.Element("CompLayers");//获取第一个  
            // Each CompLayer must carry layername, AreaField and Unit attributes; Attribute
            // returns null for a missing one and reading Value then throws.
            var items = from item in images.Elements("CompLayer")
                        where item != null
                        select item;
            //遍历子节点，取得节点中的图层、字段和单位
            foreach (XElement xe in items)
            {
                m_dr = m_dt.NewRow();
                // Loaded layers start unchecked, because the flag is not stored in the file; the
                // user must tick them (or use select all) before calculating.
                m_dr["是否重算"] = false;
                m_dr["图层名称"] = xe.Attribute("layername").Value;
                m_dr["字段名称"] = xe.Attribute("AreaField").Value;
                m_dr["重算单位"] = xe.Attribute("Unit").Value;
                m_dt.Rows.Add(m_dr);


                Mapinfo info = new Mapinfo();
                info.lyrName = xe.Attribute("layername").Value;
                info.fldNames = xe.Attribute("AreaField").Value;
                info.unit = xe.Attribute("Unit").Value;
                info.bCalc = false;
                m_listMapinfo.Add(info);
            }
        }
        /// <summary>
        /// Serialises every grid row as a CompLayer element with its layer, fields and unit; the
        /// recalculation flag is not written.
        /// </summary>
        private void SaveCfg()
        {
            string mainpath = BaseOperate.GetMainConfigPath();
            string path = System.IO.Path.Combine(mainpath, "landtool\\ToolBox\\椭球面积计算.xml");

            XmlDocument xmldoc = new XmlDocument();

            //创建根节点
            XmlElement rootNode = xmldoc.CreateElement("Configuration");
            //创建文件节点
            XmlElement fileNode = xmldoc.CreateElement("CompLayers");

            // Reads from m_dt, not m_listMapinfo, so the saved field and unit values are whatever
            // the grid cells show.
            for (int i = 0; i < m_dt.Rows.Count; i++)
            {
                XmlElement compLayerNode = xmldoc.CreateElement("CompLayer");

                XmlAttribute attribLY = xmldoc.CreateAttribute("layername");
                attribLY.Value = m_dt.Rows[i]["图层名称"].ToString();
                compLayerNode.Attributes.Append(attribLY);

                XmlAttribute att = xmldoc.CreateAttribute("AreaField");
                att.Value = m_dt.Rows[i]["字段名称"].ToString();
                compLayerNode.Attributes.Append(att);

                XmlAttribute attUnit = xmldoc.CreateAttribute("Unit");
                attUnit.Value = m_dt.Rows[i]["重算单位"].ToString();
                compLayerNode.Attributes.Append(attUnit);

                fileNode.AppendChild(compLayerNode);
            }
            rootNode.AppendChild(fileNode);
            xmldoc.AppendChild(rootNode);
            // An existing file is deleted first and then fully rewritten from the current rows.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            xmldoc.Save(path);
        }
        private void simBtDel_Click(object sender, EventArgs e)
        {
            if (gridView1.GetFocusedDataRow() == null)
                return;
            // The list entry sharing the focused row's layer name is removed before the grid row
            // itself.
            string lyrName = gridView1.GetFocusedRowCellValue("图层名称").ToString();
            if (m_listMapinfo.Count != 0)
            {
                for (int i = 0; i < m_listMapinfo.Count; i++)
                {
                    if (m_listMapinfo[i].lyrName == lyrName)
                    {
                        m_listMapinfo.Remove(m_listMapinfo[i]);
                    }
                }
            }
            m_dt.Rows.Remove(gridView1.GetFocusedDataRow());
        }
        #endregion
        #region  计算 计算椭球面积
        /// <summary>
        /// Thread entry point; obj is not used. For each checked layer found in the map it first
        /// writes ellipsoidal areas into the chosen fields via methode, then, for 亩 or 公顷, rescales
        /// those fields record by record in one edit batch.
        /// </summary>
        public void meth(Object obj)
        {
            DebugTool.yDebugStrTime("开始进行椭球面积计算...");
            IntPtr pSrsData = IntPtr.Zero;
            IntPtr pSrsReal = IntPtr.Zero;
            short shPointLen = 2;
            string strLyrName = "";
            string strFldNames = "";
            string strUnit = "";
            bool bCalc = false;
            double dValue = 0;
            int len = 0;
            for (int i = 0; i < m_listMapinfo.Count; i++)
            {
                strLyrName = m_listMapinfo[i].lyrName;
                strFldNames = m_listMapinfo[i].fldNames;
                strUnit = m_listMapinfo[i].unit;
                bCalc = m_listMapinfo[i].bCalc;
                if (!bCalc)
                    continue;
                SFeatureCls sfcls = Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName);
                if (sfcls == null)
                {
                    continue;
                }
                // Progress text is passed through a process environment variable named
                // ThreadStatus.
                Environment.SetEnvironmentVariable("ThreadStatus", "正在对" + strLyrName + "图层进行椭球面积计算...");

                double dRatio = 1;
                bool bFlag = false;
                // Scale factors: 2000 in 亩 gives 2000 × 0.0015 = 3; in 公顷 gives 2000 × 0.0001 =
                // 0.2. Any other unit keeps dRatio 1 and skips the second pass.
                if (strUnit == "亩")
                {
                    dRatio = 0.0015;
                    bFlag = true;
                }
                else if (strUnit == "公顷")
                {
                    dRatio = 0.0001;
                    bFlag = true;
                }

                string[] strFldNameArr = null;
                // Field list as produced by the checked combo, split on commas with spaces
                // trimmed, e.g. "Area, Area2" gives ["Area", "Area2"].
                strFldNameArr = strFldNames.Split(',').Select(s => s.Trim()).ToArray();
                if (strFldNameArr == null || strFldNameArr.Length == 0)
                    return;

                // Area calculation must come first: the conversion pass below reads the values it
                // just wrote.
                methode(sfcls, pSrsData, pSrsReal, shPointLen, strFldNames);
                if (bFlag)
                {
                    QueryDef queryDef = new QueryDef();
                    len = 0;
                    RecordSet recordSet = sfcls.Select(queryDef);

                    Record record = null;

                    // Groups all per-record updates of this layer into one edit batch, closed by
                    // EndBatch after the last record.
                    sfcls.BeginBatch(BatchType.Edit);

                    recordSet.MoveFirst();
                    while (!recordSet.IsEOF)
                    {
                        long recID = recordSet.CurrentID;
                        record = recordSet.Att;
                        if (record != null)
                        {
                            foreach (string strFld in strFldNameArr)
                            {
                                if (string.IsNullOrWhiteSpace(strFld))
                                {
                                    continue;
                                }
                                MapGIS.GeoObjects.Att.Field field = sfcls.Fields.GetItem(strFld);
                                if (field == null)
                                    continue;
                                // Rounding uses the field's own decimal count, e.g. 2 decimals
                                // turn 0.21347 into 0.21.
                                len = field.PointLength;
                                dValue = 0;
                                // A value that does not parse leaves dValue at 0, so that field is
                                // written as 0.
                                double.TryParse(record.GetFldToStr(strFld), out dValue);
                                dValue = dValue * dRatio;
                                dValue = Math.Round(dValue, len);

                                record.set_FldVal(strFld, dValue);

                            }
                            // One update per record after all listed fields are set on the record.
                            sfcls.UpdateAtt(recID, record);
                        }

                        recordSet.MoveNext();
                    }
                    sfcls.EndBatch();
                }
            }
            DebugTool.yDebugStrTime("椭球面积计算完毕...");
        }
        /// <summary>
        /// Calls the ellipsoidal area routine once per named field that exists in the class,
        /// passing the field's decimal count as precision; pSrsData, pSrsReal and shPointLen are
        /// accepted but not used here.
        /// </summary>
        public void methode(SFeatureCls sfcls, IntPtr pSrsData, IntPtr pSrsReal, short shPointLen, string strFldNames)
        {
            if (sfcls == null || string.IsNullOrWhiteSpace(strFldNames))
            {
                return;
            }
            string[] strFldNameArr = null;
            strFldNameArr = strFldNames.Split(',');
            if (strFldNameArr == null || strFldNameArr.Length == 0)
                return;
            string strFldName = null;
            foreach (string str in strFldNameArr)
            {
                strFldName = str.Trim();
                // Empty names from inputs such as "A,,B" or a trailing comma are skipped.
                if(string.IsNullOrWhiteSpace(strFldName))
                {
                    continue;
                }
                MapGIS.GeoObjects.Att.Field field = sfcls.Fields.GetItem(strFldName);
                // Fields not present in the class are skipped without error.
                if (field == null)
                    continue;
                int len = field.PointLength;
                ExCuteTool.BridadorCalcEllipseArea(sfcls, "", strFldName, len);
            }
        }
        private void simBtCal_Click(object sender, EventArgs e)
        {
            bool bzero = false;
            for (int i = 0; i < m_listMapinfo.Count; i++)
            {
                Mapinfo info = m_listMapinfo[i];
                // Blocks the run if any checked layer has no fields chosen; unchecked layers may
                // stay empty.
                if (string.IsNullOrEmpty(info.fldNames) && info.bCalc)
                {
                    bzero = true;
                }
            }
            if (bzero)
            {
                XtraMessageBox.Show("没有添加需计算椭球面积的字段！");
                return;
            }
            try
            {
                ParameterizedThreadStart threadStart = new ParameterizedThreadStart(meth);
                m_thread = new Thread(threadStart);
                // The progress dialog receives the unstarted thread and is shown modally, so the
                // completion message comes after it closes.
                var t = new FormProgress("椭球面积计算", m_thread, null);
                t.ShowDialog();
                XtraMessageBox.Show("椭球面积计算完毕！");
                FlowOper.SetCurFlowStatus(FlowOper.Success);
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.Message);
                FlowOper.SetCurFlowStatus(FlowOper.Fail);
            }
            // The form closes in both the success and the failure path, and closing triggers
            // SaveCfg through FormClosed.
            DialogResult = DialogResult.OK;
            Close();
        }
        private void gridView1_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            try
            {
                DataRow dr = gridView1.GetFocusedDataRow();
                if (dr != null)
                {
                    string tabName = dr[0].ToString();//图层名称
                    this.repositoryItemCheckedComboBoxEdit1.Tag = tabName;
                    // Loads the focused layer's class to fill the field picker; if the layer is
                    // not in the map, the exception is logged by the catch below.
                    this.m_sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(tabName);
                    this.repositoryItemCheckedComboBoxEdit1.Items.Clear();
                    for (int i = 0; i < m_sfcls.Fields.Count; i++)
                    {
                        // Offers only 32-bit integer and float fields, leaving out mpArea and
                        // mpPerimeter.
                        if (m_sfcls.Fields.GetItem(i).FieldName != "mpArea" && m_sfcls.Fields.GetItem(i).FieldName != "mpPerimeter")
                        {
                            if (m_sfcls.Fields.GetItem(i).FieldType == FieldType.dbfInt32 || m_sfcls.Fields.GetItem(i).FieldType == FieldType.dbfFloat)
                            {
                                this.repositoryItemCheckedComboBoxEdit1.Items.Add(m_sfcls.Fields.GetItem(i).FieldName);
                            }
                        }
                    }
                    // The handler is attached again on every focus change.
                    this.repositoryItemCheckedComboBoxEdit1.EditValueChanged += new EventHandler(repositoryItemCheckedComboBoxEdit1_EditValueChanged);
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }
        }
        private void repositoryItemCheckedComboBoxEdit1_EditValueChanged(object sender, EventArgs e)
        {
            string strLyrName = repositoryItemCheckedComboBoxEdit1.Tag as string;
            for (int i = 0; i < m_listMapinfo.Count; i++)
            {
                if (strLyrName == m_listMapinfo[i].lyrName)
                {
                    Mapinfo info = m_listMapinfo[i];
                    // Stores the checked items as text, which meth and methode later split on
                    // commas and trim.
                    info.fldNames = repositoryItemCheckedComboBoxEdit1.GetCheckedItems().ToString();
                    m_listMapinfo[i] = info;
                    break;
                }
            }
        }
        private void repositoryItemComboBox2_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBoxEdit edit = sender as ComboBoxEdit;
            // The unit editor finds its layer through the field editor's Tag, so it relies on
            // FocusedRowChanged having run for the current row.
            string strLyrName = repositoryItemCheckedComboBoxEdit1.Tag as string;
            for (int i = 0; i < m_listMapinfo.Count; i++)
            {
                if (strLyrName == m_listMapinfo[i].lyrName)
                {
                    Mapinfo info = m_listMapinfo[i];
                    info.unit = edit.Text;
                    m_listMapinfo[i] = info;
                    break;
                }
            }
        }
        private void FormDisGlobalCal_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Writes the grid back to the configuration file on every close, including after a
            // calculation.
            SaveCfg();
        }
        private void btnSelAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < m_dt.Rows.Count; i++)
            {
                // Both stores are updated, because the grid cells and m_listMapinfo are separate
                // copies of the flag.
                m_dt.Rows[i]["是否重算"] = true;
            }
            for (int j = 0; j < m_listMapinfo.Count; j++)
            {
                Mapinfo info = m_listMapinfo[j];
                info.bCalc = true;
                m_listMapinfo[j] = info;
            }
            // Redraws the grid so the changed flags show at once; btnClear_Click below does the
            // same after clearing.
            gridView1.RefreshData();
        }
        private void btnClear_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < m_dt.Rows.Count; i++)
            {
                m_dt.Rows[i]["是否重算"] = false;
            }
            for (int j = 0; j < m_listMapinfo.Count; j++)
            {
                Mapinfo info = m_listMapinfo[j];
                info.bCalc = false;
                m_listMapinfo[j] = info;
            }
            gridView1.RefreshData();
        }
        #endregion
    }
}
