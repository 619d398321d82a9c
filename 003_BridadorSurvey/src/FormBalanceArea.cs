/*
 * Edits and stores the settings for recalculating and converting polygon areas across map layers,
 * and runs that recalculation when meth is called. A base administrative layer, with its area
 * field, code field, unit and digit count, is picked in the top group. The layers to process are
 * rows of m_dt, shown in the grid. Each row is mirrored in m_listMapinfo, which the editor events
 * keep in step and which meth reads. LoadCfg fills both collections from an XML file when the grid
 * loads, and SaveCfg writes the table and base settings back whenever the form closes.
 */
using Bridador.BaseClrCls;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseStat;
using Bridador.Survey;
using Bridador.ToolOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace Bridador.Survey
{
    public partial class FormBalanceArea : Bridador.BaseOper.HelpBaseForm
    {
        /// <summary>
        /// Column captions of m_dt. gridConEdit_Load adds the columns in this order, and it binds
        /// editors by column index 0 to 5, so reordering these adds changes which editor each
        /// column gets.
        /// </summary>
        private const string COL_SFPC = "是否平差";
        private const string COL_LYRNAME = "图层名称";
        private const string COL_AREAFIELD = "面积字段";
        private const string COL_REGIONFIELD = "行政代码字段";
        private const string COL_UNIT = "面积单位";
        private const string COL_POINTLEN = "小数位数";

        //图层节点的属性名
        private const string ATT_ISBALANCE = "IsBalance";
        /// <summary>
        /// Attribute names shared by LoadCfg and SaveCfg; the BaseLayer element and each CompLayer
        /// element use the same names.
        /// </summary>
        private const string ATT_LAYERNAME = "layername";
        private const string ATT_AREAFIELD = "areafield";
        private const string ATT_UNIT = "balanceunit";
        private const string ATT_BALANCEDIGIT = "balancedigit";
        private const string ATT_REGIONFIELD = "regionfield";

        /// <summary>
        /// Scratch row reused by simBtAdd_Click and LoadCfg; it holds only the last row they built.
        /// </summary>
        public DataRow m_dr;
        public DataTable m_dt = new DataTable();
        private string m_str;
        /// <summary>
        /// Replaced by gridView1_FocusedRowChanged with the feature class of the focused row's
        /// layer.
        /// </summary>
        private SFeatureCls m_sfcls = new SFeatureCls();

        //椭球面积计算的图层，存储的图层名称、字段名称、单位等信息
        public struct Mapinfo
        {
            /// <summary>
            /// mapName is the layer name used to match grid rows, wordName the area field, unit one
            /// of the unit combo texts, and bCalc whether meth processes the layer.
            /// </summary>
            public string mapName;
            public string wordName;
            public string unit;
            public bool bCalc;
        };

        /// <summary>
        /// Parallel to the rows of m_dt and matched to them by layer name. Mapinfo is a struct, so
        /// handlers copy an entry, change the copy and store it back at the same index.
        /// </summary>
        private List<Mapinfo> m_listMapinfo = new List<Mapinfo>();

        public FormBalanceArea()
        {
            InitializeComponent();

            // Setting both limits to the designer size keeps the dialog from being resized.
            this.MaximumSize = this.MinimumSize = this.Size;

           
        }

     

        private void simBtExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void gridConEdit_Load(object sender, EventArgs e)
        {
            // The check editor and the point-length editor are made here rather than in the
            // designer; only the check editor is bound to a column below.
            repositoryItemCheckEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            repositoryItemTextEditPointLen = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();

            // The grid builds its columns from these DataTable columns, so they must exist before
            // the DataSource is set and before the index-based ColumnEdit assignments.
            m_dt.Columns.Add(COL_SFPC, typeof(bool));
            m_dt.Columns.Add(COL_LYRNAME, typeof(string));
            m_dt.Columns.Add(COL_AREAFIELD, typeof(string));
            m_dt.Columns.Add(COL_REGIONFIELD, typeof(string));
            m_dt.Columns.Add(COL_UNIT, typeof(string));
            m_dt.Columns.Add(COL_POINTLEN, typeof(string));
            gridConEdit.DataSource = m_dt;
            gridView1.Columns[0].ColumnEdit = repositoryItemCheckEdit3;
            repositoryItemCheckEdit3.CheckedChanged += repositoryItemComboBox3_CheckedChanged;
            // Column 2 (area field) and column 3 (code field) get combo editors whose items
            // gridView1_FocusedRowChanged refills for the focused layer; column 4 gets the fixed
            // unit list.
            gridView1.Columns[2].ColumnEdit = repositoryItemComboBox1;
            gridView1.Columns[3].ColumnEdit = repositoryItemComboBox3;
            gridView1.Columns[4].ColumnEdit = repositoryItemComboBox2;
            repositoryItemComboBox2.Items.Add("平方米");
            repositoryItemComboBox2.Items.Add("公顷");
            repositoryItemComboBox2.Items.Add("亩");
            // Layer names come only from the add button or the config file, so the name cell is
            // read-only.
            gridView1.Columns[COL_LYRNAME].OptionsColumn.AllowEdit = false;
            // Column 5 uses the designer editor whose RegEx mask "[0-6]" allows a single digit
            // from 0 to 6.
            gridView1.Columns[5].ColumnEdit = repositoryItemTextEdit1;

            //加载配置
            LoadCfg();
        }
       

        private void repositoryItemComboBox3_CheckedChanged(object sender, EventArgs e)
        {
            // Only bCalc in m_listMapinfo changes here; the grid binding writes the checked value
            // into m_dt itself.
            DevExpress.XtraEditors.CheckEdit checkEdit = sender as DevExpress.XtraEditors.CheckEdit;
            //修改维护结构体中的值
            string LyeName = repositoryItemComboBox1.Tag as string;
            for (int i = 0; i < m_listMapinfo.Count; i++)
            {
                if (LyeName == m_listMapinfo[i].mapName)
                {
                    Mapinfo temp = m_listMapinfo[i];
                    temp.bCalc = checkEdit.Checked;
                    m_listMapinfo[i] = temp;
                    break;
                }
            }
        }

        private void FormDisGlobalCal_Load(object sender, EventArgs e)
        {
            // Both layer combos list the registered layers of the current map. Only the add-layer
            // combo gets a default selection, so the base-layer combo stays as LoadCfg left it.
            MapGIS.GeoMap.Map pMap = BaseGlobalOper.bridadorGetCurMap(null);

            List<MapGIS.GeoMap.MapLayer> pListMapLayers = BaseMapOper.bridadorMapGetRegMapLayer(pMap);
            if (pListMapLayers != null)
            {
                for (int i = 0; i < pListMapLayers.Count; i++)
                {
                    comBoxChose.Properties.Items.Add(pListMapLayers[i].Name);
                    comboBoxEditLayerName.Properties.Items.Add(pListMapLayers[i].Name);

                }
                if (pListMapLayers.Count > 0)
                {
                    comBoxChose.SelectedIndex = 0;
                }
            }
        }


        private void simBtAdd_Click(object sender, EventArgs e)
        {
            // Nothing is added until a layer is chosen. The same layer can be added more than
            // once, and each copy gets its own row and Mapinfo entry.
            if (comBoxChose.SelectedItem == null)
                return;
            try
            {
                m_dr = m_dt.NewRow();
                m_dr[COL_LYRNAME] = comBoxChose.SelectedItem;
                m_dr[COL_SFPC] = true;
                m_str = (string)m_dr[COL_LYRNAME];
                m_dt.Rows.Add(m_dr);
                // Area field and unit start empty. meth skips the layer until an area field that
                // exists on the layer is chosen through the grid.
                m_listMapinfo.Add(new Mapinfo { mapName = m_str, wordName = "", unit = "", bCalc = true });
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
            }
           
               
        }

        private void LoadCfg()
        {
            string exedir = BaseOperate.GetMainConfigPath();
            // The same relative path is used by SaveCfg, so both read and write one file under the
            // main config directory.
            string strCfgPath = System.IO.Path.Combine(exedir, @"landtool\ToolBox\控制面积平差设置.xml");
            // A missing file leaves the table empty and the base-layer combos unset; it is not an
            // error.
            if (!File.Exists(strCfgPath))
                return;

            XDocument doc = XDocument.Load(strCfgPath);
            XElement root = doc.Element("Configuration");
            
            //加载基准层
            XElement baselayer = root.Element("BaseLayer");
            // Each attribute is read through .Value, so the BaseLayer element and all five
            // attributes are expected to be present. Setting Text on the layer combo can raise
            // SelectedIndexChanged and refill the field lists.
            this.comboBoxEditLayerName.Text = baselayer.Attribute(ATT_LAYERNAME).Value;
            this.comboBoxEditRegionFld.Text = baselayer.Attribute(ATT_REGIONFIELD).Value;
            this.comboBoxEditAreaFld.Text = baselayer.Attribute(ATT_AREAFIELD).Value;
            this.comboBoxEditPointLen.Text = baselayer.Attribute(ATT_BALANCEDIGIT).Value;
            this.comboBoxEditUnit.Text = baselayer.Attribute(ATT_UNIT).Value;

            //加载平差图层
            XElement complayers = root.Element("CompLayers");
            IEnumerable<XElement> compLayerList = from item in complayers.Elements("CompLayer")
                                                  where item != null
                                                  select item;

            foreach (XElement item in compLayerList)
            {
                m_dr = m_dt.NewRow();
                // ISBALANCE is written by SaveCfg from a bool cell, e.g. "True" or "False", which
                // Convert.ToBoolean parses back.
                m_dr[COL_SFPC] = Convert.ToBoolean(item.Attribute(ATT_ISBALANCE).Value.ToString());
                m_dr[COL_LYRNAME] = item.Attribute(ATT_LAYERNAME).Value;
                m_dr[COL_AREAFIELD] = item.Attribute(ATT_AREAFIELD).Value;
                m_dr[COL_UNIT] = item.Attribute(ATT_UNIT).Value;
                m_dr[COL_REGIONFIELD] = item.Attribute(ATT_REGIONFIELD).Value;
                m_dr[COL_POINTLEN] = item.Attribute(ATT_BALANCEDIGIT).Value;
                m_dt.Rows.Add(m_dr);
                // The code field and digit count go into the table but not into Mapinfo, since
                // meth does not use them.
                m_listMapinfo.Add(new Mapinfo { mapName = (string)m_dr[COL_LYRNAME], wordName = (string)m_dr[COL_AREAFIELD], unit = (string)m_dr[COL_UNIT], bCalc = (bool)m_dr[COL_SFPC] });
            }


        }

        private void SaveCfg()
        {
            string exedir = BaseOperate.GetMainConfigPath();
            string strCfgPath = System.IO.Path.Combine(exedir, @"landtool\ToolBox\控制面积平差设置.xml");

            // The whole document is rebuilt from the current UI state on every save, so rows
            // deleted in the grid disappear from the file.
            XmlDocument xDoc = new XmlDocument();


            XmlElement root = xDoc.CreateElement("Configuration");


            XmlElement baselayer = xDoc.CreateElement("BaseLayer");

            XmlAttribute layername= xDoc.CreateAttribute(ATT_LAYERNAME);
            layername.Value = this.comboBoxEditLayerName.Text;
            baselayer.Attributes.Append(layername);

            XmlAttribute areafield = xDoc.CreateAttribute(ATT_AREAFIELD);
            areafield.Value = this.comboBoxEditAreaFld.Text;
            baselayer.Attributes.Append(areafield);

            XmlAttribute regionfield = xDoc.CreateAttribute(ATT_REGIONFIELD);
            regionfield.Value = this.comboBoxEditRegionFld.Text;
            baselayer.Attributes.Append(regionfield);

            XmlAttribute balancedigit = xDoc.CreateAttribute(ATT_BALANCEDIGIT);
            balancedigit.Value = this.comboBoxEditPointLen.Text;
            baselayer.Attributes.Append(balancedigit);

            XmlAttribute balanceunit = xDoc.CreateAttribute(ATT_UNIT);
            balanceunit.Value = this.comboBoxEditUnit.Text;
            baselayer.Attributes.Append(balanceunit);

            root.AppendChild(baselayer);

            XmlElement complayers = xDoc.CreateElement("CompLayers");

            for (int i = 0; i < m_dt.Rows.Count; i++)
            {
                XmlElement xe = xDoc.CreateElement("CompLayer");

                XmlAttribute layerName = xDoc.CreateAttribute(ATT_LAYERNAME);
                // DBNull cells convert to "", so a row whose field or unit was never chosen is
                // saved with empty attributes and reloads as empty strings.
                layerName.Value = m_dt.Rows[i][COL_LYRNAME].ToString();
                xe.Attributes.Append(layerName);

                XmlAttribute areafld = xDoc.CreateAttribute(ATT_AREAFIELD);
                areafld.Value = m_dt.Rows[i][COL_AREAFIELD].ToString();
                xe.Attributes.Append(areafld);

                XmlAttribute regionfld = xDoc.CreateAttribute(ATT_REGIONFIELD);
                regionfld.Value = m_dt.Rows[i][COL_REGIONFIELD].ToString();
                xe.Attributes.Append(regionfld);

                XmlAttribute digit = xDoc.CreateAttribute(ATT_BALANCEDIGIT);
                digit.Value = m_dt.Rows[i][COL_POINTLEN].ToString();
                xe.Attributes.Append(digit);

                XmlAttribute unit = xDoc.CreateAttribute(ATT_UNIT);
                unit.Value = m_dt.Rows[i][COL_UNIT].ToString();
                xe.Attributes.Append(unit);

                XmlAttribute balance = xDoc.CreateAttribute(ATT_ISBALANCE);
                balance.Value = m_dt.Rows[i][COL_SFPC].ToString();
                xe.Attributes.Append(balance);
                
                complayers.AppendChild(xe);
            }

            root.AppendChild(complayers);

            xDoc.AppendChild(root);

           
            // The old file is deleted before saving; if Save then throws, no config file is left.
            if (File.Exists(strCfgPath))
                File.Delete(strCfgPath);
            xDoc.Save(strCfgPath);
        }

        private void simBtDel_Click(object sender, EventArgs e)
        {
            // The layer name is read from the focused row before the row is removed, since it is
            // needed to find the matching Mapinfo entries.
            if (gridView1.GetFocusedDataRow() == null)
                return;
            string mapName = gridView1.GetFocusedRowCellValue(COL_LYRNAME).ToString();

            //维护结构体中的值
            if (m_listMapinfo.Count != 0)
            {
                for (int i = 0; i < m_listMapinfo.Count; i++)
                {
                    if (m_listMapinfo[i].mapName == mapName)
                    {
                        m_listMapinfo.Remove(m_listMapinfo[i]);
                    }
                }
            }
            //删除列表中的值
            m_dt.Rows.Remove(gridView1.GetFocusedDataRow());
        }

        //面积平差的方法
        public void meth(object obj)
        {
            // Recomputes the area field of each layer flagged in m_listMapinfo, then converts the
            // values when its unit is hectares or mu. Square metres, or any other unit text,
            // leaves the recomputed values unchanged.
            DebugTool.yDebugStrTime("开始进行椭球面积计算...");
            IntPtr pSrsData = new IntPtr();
            IntPtr pSrsReal = new IntPtr();
            short shPointLen = 2;
            string newName = "";
            string layerName = "";
            string fldName = "";
            string Unit = "";
            bool bCalc = false;

            //根据面积字段和点长度重新计算每个图层的所有地物的椭球面积 Area1。  
            for (int i = 0; i < m_listMapinfo.Count; i++)
            {
                layerName = m_listMapinfo[i].mapName;
                fldName = m_listMapinfo[i].wordName;
                Unit = m_listMapinfo[i].unit;
                bCalc = m_listMapinfo[i].bCalc;
                // Only m_listMapinfo is read here, so a layer counts as checked only if its bCalc
                // was updated through the check editor event.
                if (!bCalc)    //不进行椭球面积计算的图层跳过
                    continue;
                SFeatureCls sFeatureCls = BaseGlobalOper.bridadorMapCurGetSfcls(layerName);
                // 设置Progress
                System.Environment.SetEnvironmentVariable("ThreadStatus", "正在对" + layerName + "图层进行椭球面积计算...");
                newName = fldName;
                if (sFeatureCls == null)
                    continue;
                // 判断Area1是否存在
                int fldNo = BaseFldOper.bridadorGetFieldNo(sFeatureCls.Fields, fldName, false);
                // A layer that cannot be resolved, or that lacks the chosen area field, is skipped
                // without a message.
                if (fldNo < 0)
                    continue;
                // The area values are computed first and then rewritten in place, so the
                // conversion below works on the fresh square-metre results.
                methode(sFeatureCls, pSrsData, pSrsReal, shPointLen, fldName);
                sFeatureCls.BeginBatch(BatchType.BulkLoad);
                QueryDef pQueryDef = new QueryDef();
                int i4Salc = 0;
                RecordSet pRecordset = sFeatureCls.Select(pQueryDef);
                Record pRecord = new Record();
                
                // Hectares: the value is divided by 10000, e.g. 25000 becomes 2.5, then rounded to
                // the field's PointLength digits.
                if (Unit == "公顷")
                {
                    pRecordset.MoveFirst();
                    while (!pRecordset.IsEOF)
                    {
                        long i8Handle1 = pRecordset.CurrentID;
                        pRecord = pRecordset.Att;
                        Double tempDouble = (Double)pRecord.get_FldVal(fldName);
                        Field field = sFeatureCls.Fields.GetItem(fldName);
                        i4Salc = field.PointLength;
                        //平差判断 
                        tempDouble = (Double)tempDouble / 10000.0;
                        tempDouble = Math.Round(tempDouble, i4Salc);
                        pRecord.set_FldVal(fldName, tempDouble);
                        sFeatureCls.UpdateAtt(i8Handle1, pRecord);
                        pRecordset.MoveNext();
                    }
                }
                // Mu: the value is multiplied by 0.0015, e.g. 25000 becomes 37.5, then rounded to
                // the field's PointLength digits.
                if (Unit == "亩")
                {
                    pRecordset.MoveFirst();
                    while (!pRecordset.IsEOF)
                    {
                        long i8Handle1 = pRecordset.CurrentID;
                        pRecord = pRecordset.Att;
                        Double tempDouble = (Double)pRecord.get_FldVal(fldName);
                        Field field = sFeatureCls.Fields.GetItem(fldName);
                        i4Salc = field.PointLength;
                        //平差判断 
                        tempDouble = (Double)tempDouble * 0.0015;
                        tempDouble = Math.Round(tempDouble, i4Salc);
                        pRecord.set_FldVal(fldName, tempDouble);
                        sFeatureCls.UpdateAtt(i8Handle1, pRecord);
                        pRecordset.MoveNext();
                    }
                }

                // Closes the bulk-load batch opened before the update loops, for every unit
                // including ones with no loop.
                sFeatureCls.EndBatch();
            }

            DebugTool.yDebugStrTime("椭球面积计算完毕...");
        }

        public void methode(SFeatureCls sfcls, IntPtr pSrsData, IntPtr pSrsReal, short shPointLen, string strFldName)
        {
            string  strWhere = "";
            // The digit count passed on is the area field's own PointLength, so the computed areas
            // match the field's stored precision.
            Field fld = sfcls.Fields.GetItem(strFldName);
            int nPointLen=fld.PointLength;
            // The where clause passed is the empty string held in strWhere.
            ExCuteTool.BridadorCalcEllipseArea(sfcls, strWhere, strFldName, (Int64)nPointLen);
        }

        private void simBtCal_Click(object sender, EventArgs e)
        {
            // The form only reports OK to its caller; the calculation itself runs elsewhere, and
            // closing also triggers SaveCfg.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void gridView1_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            try
            {
                DataRow dr = gridView1.GetFocusedDataRow();
                if (dr != null)
                {
                    // Index 1 is the layer name column in the order set in gridConEdit_Load.
                    string strCurName = dr[1].ToString();
                    m_sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strCurName);

                    //图层字段名称绑定
                    repositoryItemComboBox1.Items.Clear();
                    repositoryItemComboBox3.Items.Clear();
                    for (int i = 0; i < m_sfcls.Fields.Count; i++)
                    {
                        //数值型的字段加入面积字段列表，字符型的字段加入行政代码字段列表
                        if (m_sfcls.Fields.GetItem(i).FieldName != "mpArea" && m_sfcls.Fields.GetItem(i).FieldName != "mpPerimeter"
                            && (m_sfcls.Fields.GetItem(i).FieldType == FieldType.Float || m_sfcls.Fields.GetItem(i).FieldType == FieldType.Double))
                            repositoryItemComboBox1.Items.Add(m_sfcls.Fields.GetItem(i).FieldName);
                        else if(m_sfcls.Fields.GetItem(i).FieldType == FieldType.Char)
                            repositoryItemComboBox3.Items.Add(m_sfcls.Fields.GetItem(i).FieldName);
                    }

                    // The Tag lets the editor event handlers find the Mapinfo entry of the row
                    // being edited.
                    repositoryItemComboBox1.Tag = strCurName;
                    repositoryItemComboBox3.Tag = strCurName;
                    repositoryItemComboBox1.SelectedValueChanged += new EventHandler(repositoryItemComboBox1_SelectedValueChanged);
                }

            }
            catch (Exception ex)
            {
                // Any exception, for example while resolving the layer or reading its fields, is
                // only logged, and the field lists stay as they were when it was thrown.
                DebugTool.yDebugStr(ex.Message);
            }
        }

        //区域统计字段名称选择
        private void repositoryItemComboBox1_SelectedValueChanged(object sender, EventArgs e)
        {
            // The sender is the in-place editor created from the repository item; its Text is the
            // chosen field name.
            DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit = sender as DevExpress.XtraEditors.ComboBoxEdit;
            string strLayerName = repositoryItemComboBox1.Tag as string;
            //修改维护结构体中的值
            for (int i = 0; i < m_listMapinfo.Count; i++)
            {
                if (strLayerName == m_listMapinfo[i].mapName)
                {
                    Mapinfo temp = m_listMapinfo[i];
                    temp.wordName = comboBoxEdit.Text;
                    m_listMapinfo[i] = temp;
                    break;
                }
            }

        }
        //单位
        private void repositoryItemComboBox2_SelectedValueChanged(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit = sender as DevExpress.XtraEditors.ComboBoxEdit;
            // The layer name also comes from repositoryItemComboBox1.Tag, which holds the focused
            // row's layer because both tags are set together on focus change.
            string strLayerName = repositoryItemComboBox1.Tag as string;
            //修改维护结构体中的值
            for (int i = 0; i < m_listMapinfo.Count; i++)
            {
                if (strLayerName == m_listMapinfo[i].mapName)
                {
                    Mapinfo temp = m_listMapinfo[i];
                    temp.unit = comboBoxEdit.Text;
                    m_listMapinfo[i] = temp;
                    break;
                }
            }

        }

        private void FormDisGlobalCal_FormClosed(object sender, FormClosedEventArgs e)
        {
            //保存配置文件
            SaveCfg();
        }

        private void btnSelAll_Click(object sender, EventArgs e)
        {
            // Only the table cells change here; the bCalc values in m_listMapinfo are not touched
            // by this loop.
            for (int i = 0; i < m_dt.Rows.Count; i++)
            {
                m_dt.Rows[i][COL_SFPC] = true;
            }

            gridView1.RefreshData();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < m_dt.Rows.Count; i++)
            {
                // Unchecks every row in the table only, mirroring btnSelAll_Click; m_listMapinfo
                // is left as it is.
                m_dt.Rows[i][COL_SFPC] = false;
            }

            gridView1.RefreshData();
        }

        private void comboBoxEditLayerName_SelectedIndexChanged(object sender, EventArgs e)
        {
            //选择图层后重新绑定字段列表
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(this.comboBoxEditLayerName.Text);
            // Both lists are cleared before the null check, so a layer name that does not resolve
            // leaves them empty.
            this.comboBoxEditAreaFld.Properties.Items.Clear();
            this.comboBoxEditRegionFld.Properties.Items.Clear();
            if (sfcls == null)
                return;

            Fields fds = sfcls.Fields;
            for (int i = 0; i < fds.Count; i++)
            {
                //数值型的字段加入面积字段列表，字符型的字段加入行政代码字段列表
                if (fds.GetItem(i).FieldName != "mpArea" && fds.GetItem(i).FieldName != "mpPerimeter"
                    && (fds.GetItem(i).FieldType == FieldType.Float || fds.GetItem(i).FieldType == FieldType.Double))
                    this.comboBoxEditAreaFld.Properties.Items.Add(fds.GetItem(i).FieldName);
                else if (fds.GetItem(i).FieldType == FieldType.Char)
                    this.comboBoxEditRegionFld.Properties.Items.Add(fds.GetItem(i).FieldName);
            }

        }
    }
}
