/*
 * Runs a modal dialog that collects settings for exporting survey vector layers: administrative
 * code, year, scale, result category, target formats and the layers to include. Layer rows come
 * from the layer nodes of a VCT conversion XML file and are held in a DataTable bound to the grid.
 * The selection column of that table is the state that the select buttons, the category combo and
 * the export button read and write. On load the dialog fills the code, year, scale and default
 * paths from the current map, a region index table and the document file. The export button
 * validates the input, writes each layer's export flag back into the XML file, and builds one
 * VectorInfo per checked format; callers read these through the public properties once the dialog
 * returns OK.
 */
using DevExpress.XtraEditors;
using Bridador.BaseClrCls;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.GisOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Bridador.MGBaseSurvey;
using System.Data.SQLite;

namespace Bridador.Survey
{

    public partial class FormOutPutVector2_XJ : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Path of the VCT conversion XML. Every method that lists layers or categories reads it,
        /// and both the export and the custom-save handlers rewrite it in place.
        /// </summary>
        string m_strVCTCfg = "";
        /// <summary>
        /// Layer table bound to gridControl1 and built by GetLyrTable. Its columns are the
        /// selection flag, layer name, target name, spatial reference name, output path and
        /// geometry type. It stays null until Init succeeds, and each handler returns early while
        /// it is null.
        /// </summary>
        DataTable m_dt = null;
        public VectorInfo vecInfo = null;
        /// <summary>
        /// Holds one entry per checked export format and is rebuilt each time the export button
        /// passes validation; it is null before that.
        /// </summary>
        List<VectorInfo> m_LstVectorInfo = null;

        /// <summary>
        /// Read by the caller after the dialog closes with OK.
        /// </summary>
        public List<VectorInfo> LstVectorInfo
        {
            get { return m_LstVectorInfo; }
        }
        /// <summary>
        /// The administrative code exactly as typed, set by the export handler. The VectorInfo
        /// entries receive a 12-character zero-padded form instead.
        /// </summary>
        public string m_StrXZQDm
        {
            get;
            private set;
        }
        /// <summary>
        /// Set by the export handler only after the year field is found non-empty.
        /// </summary>
        public string m_StrYear
        {
            get;
            private set;
        }
        /// <summary>
        /// The full scale text such as "I,1:2000", or "H,1:5000" when the combo is empty at export
        /// time.
        /// </summary>
        public string m_StrScale
        {
            get;
            private set;
        }
        /// <summary>
        /// Together with the two properties below, copied from the three "other data" check boxes
        /// at the end of a successful export click.
        /// </summary>
        public bool IsExportMetadata
        {
            get;
            private set;
        }

        //导出权属代码表
        public bool IsExportQsdwdmb
        {
            get;
            private set;
        }

        //导出标准汇总表格
        public bool IsExportBztjbb
        {
            get;
            private set;
        }

        /// <summary>
        /// Passed unchanged to every OutPutDirManager path lookup; it is empty unless the second
        /// constructor is given a value.
        /// </summary>
        string m_HjmlXmlFileNameWithExtension = "";

        /// <summary>
        /// Column names shared by GetLyrTable, the selection helpers and the export handler; the
        /// DataTable columns are created under these exact strings.
        /// </summary>
        const string COLNAME_SEL = "选择";
        const string COLNAME_LYRNAME = "图层名称";

        /// <summary>
        /// Maps each layer name to the text in its output path column and is rebuilt on every
        /// successful export. Layer names are unique because GetLyrTable creates one row per
        /// dictionary key, so Add never meets a duplicate.
        /// </summary>
        public Dictionary<string, string> dicLyr_SavePath = null;
        /// <summary>
        /// The map whose administrative layer is read. If SetMap is not called before Init, Init
        /// takes the current map from BaseGlobalOper.
        /// </summary>
        MapGIS.GeoMap.Map m_mapOut = null;
        /// <summary>
        /// These defaults are injected by SetMapSheetNo and SetXZQ. A null value means the load
        /// handler works the value out itself.
        /// </summary>
        private string m_strMapSheetNoDefault = null;
        private string m_strXZQDMDefault = null;
        private string m_strXZQMCDefault = null;

        /// <summary>
        /// Uses the default conversion file VctConfig\VCTCONV_DEFAULT.xml under the main config
        /// folder.
        /// </summary>
        public FormOutPutVector2_XJ()
        {
            InitializeComponent();
            m_strVCTCfg = BaseOperate.GetMainConfigPath();
            m_strVCTCfg += "\\VctConfig\\VCTCONV_DEFAULT.xml";
        }

        /// <summary>
        /// A null strVctCfg falls back to the same default file as the parameterless constructor;
        /// an empty string is kept as given.
        /// </summary>
        public FormOutPutVector2_XJ(string strVctCfg, string strHjmlFileNameWithExtension = "")
        {

            InitializeComponent();
            if (strVctCfg != null)
            {
                m_strVCTCfg = strVctCfg;
            }
            else
            {
                m_strVCTCfg = BaseOperate.GetMainConfigPath();
                m_strVCTCfg += "\\VctConfig\\VCTCONV_DEFAULT.xml";
            }

            m_HjmlXmlFileNameWithExtension = strHjmlFileNameWithExtension;

        }

        /// <summary>
        /// Fills the category combo and the layer grid, and returns false when the layer table
        /// cannot be built. Setting SelectedIndex here fires the category TextChanged handler while
        /// m_dt is still null, so on the first call that handler returns without touching the
        /// selection.
        /// </summary>
        public bool Init()
        {

            if (m_mapOut == null)
            {
                m_mapOut = BaseGlobalOper.bridadorGetCurMap(null);
            }

            #region 成果类别


            List<string> lstCategory = OutPutCommonOper.GetVctCategorys(m_strVCTCfg);
            DevExpress.XtraEditors.Controls.ComboBoxItemCollection combo = this.comboBoxEditCategorys.Properties.Items;
            foreach (string str in lstCategory)
            {
                combo.Add(str);
            }

            this.comboBoxEditCategorys.SelectedIndex = 0;

            #endregion

            #region 矢量化图层

            // A null result covers both a missing administrative layer and an unreadable config
            // file. The load handler does not check this return value and carries on.
            m_dt = GetLyrTable(m_strVCTCfg);
            if (m_dt == null)
            {
                XtraMessageBox.Show("从VCT配置文件中获取图层信息失败，查看是否缺少该配置文件!");
                return false;
            }
            gridControl1.DataSource = m_dt;

            // Columns 0 to 2 are the selection, layer name and target name columns, in the order
            // GetLyrTable adds them; the narrow first column holds the check box.
            gridView1.Columns[0].Width = 5;
            gridView1.Columns[0].OptionsColumn.AllowMove = false;
            gridView1.Columns[1].Width = 150;
            gridView1.Columns[1].MaxWidth = 180;
            gridView1.Columns[2].Width = 150;
            gridView1.Columns[2].MaxWidth = 180;

            this.gridView1.Columns["几何类型"].Visible = false;
            this.gridView1.Columns["几何类型"].OptionsColumn.AllowEdit = false;

            this.gridView1.Columns["输出路径"].Visible = false;

            // Starting at 1 leaves the selection column editable. The other columns keep AllowEdit
            // but are ReadOnly, so their cells can be focused but not changed.
            for (int i = 1; i < this.gridView1.Columns.Count; i++)
            {
                this.gridView1.Columns[i].OptionsColumn.AllowEdit = true;
                this.gridView1.Columns[i].OptionsColumn.ReadOnly = true;
                this.gridView1.Columns[i].OptionsColumn.AllowMove = false;
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Takes effect only if called before the form loads, because Init fetches the current map
        /// only while m_mapOut is still null.
        /// </summary>
        public void SetMap(MapGIS.GeoMap.Map map)
        {
            m_mapOut = map;
        }

        /// <summary>
        /// The stored value also decides which scale the load handler picks.
        /// </summary>
        public void SetMapSheetNo(string strMapSheetNo)
        {
            m_strMapSheetNoDefault = strMapSheetNo;
            this.textEditMapSheet.Text = strMapSheetNo;
        }
        /// <summary>
        /// When a code is given, the load handler skips reading the code from the map layer.
        /// </summary>
        public void SetXZQ(string strXZQDM, string strXZQMC)
        {
            m_strXZQDMDefault = strXZQDM;
            m_strXZQMCDefault = strXZQMC;
        }

        /// <summary>
        /// Returns the first non-null value of a field by scanning records in cursor order. It
        /// returns null when the class is null, when it is neither a feature class nor an object
        /// class, when the select yields no record set, when the field is not found, or when every
        /// record holds null in that field.
        /// </summary>
        public static object GetFirstValueNotNull(IBasCls iBasCls, string strFldName)
        {

            if (iBasCls == null)
            {
                return null;
            }

            int nFldNo = -1;
            MapGIS.GeoObjects.Att.Record att = null;
            object strAttValue = null;
            MapGIS.GeoDataBase.QueryDef queryDef = new QueryDef();
            // A plain select cursor with no filter, so the whole class is scanned until a value is
            // found.
            queryDef.CursorType = SetCursorType.select;
            MapGIS.GeoDataBase.RecordSet rSet = null;
            if (iBasCls.ClsType == XClsType.feature)
            {
                SFeatureCls objCls = iBasCls as SFeatureCls;
                nFldNo = BaseFldOper.bridadorGetFieldNo(objCls, strFldName);
                if (objCls != null)
                {
                    rSet = objCls.Select(queryDef);
                }
            }
            else if (iBasCls.ClsType == XClsType.obj)
            {
                ObjectCls objCls = iBasCls as ObjectCls;
                nFldNo = BaseFldOper.bridadorGetFieldNo(objCls, strFldName);
                if (objCls != null)
                {
                    rSet = objCls.Select(queryDef);
                }
            }
            else
            {
                return null;
            }

            if (rSet == null)
                return null;
            if (nFldNo < 0)
                return null;
            // Loops while the move succeeds and the cursor is neither before the first record nor
            // past the last.
            for (bool state = rSet.MoveFirst(); state && !rSet.IsBOF && !rSet.IsEOF; state = rSet.MoveNext())
            {
                // The loop stops at the first non-null value, and records without an attribute
                // record are passed over.
                att = rSet.Att;
                if (att != null)
                {
                    strAttValue = att.get_FldVal(nFldNo);
                    if (strAttValue != null)
                    {
                        break;
                    }
                }
            }

            return strAttValue;
        }
        /// <summary>
        /// The order of steps matters. Init must build m_dt first, and the code and year must be in
        /// their text boxes before the path lookups near the end read them. SelectAll then
        /// overrides the export flags that GetLyrTable read from the file.
        /// </summary>
        private void FormOutPutVector_Load(object sender, EventArgs e)
        {
            Init();

            #region 行政区

            if (m_strXZQDMDefault == null)
            {
                // The code comes from the first record of the 行政区 layer whose 行政区代码 field is
                // non-null.
                SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(m_mapOut, "行政区");
                object objXZQDm = GetFirstValueNotNull(sfcls, "行政区代码");
                if (objXZQDm == null)
                {
                    XtraMessageBox.Show("行政区图层取不到行政区代码字段的非空属性值，请查看图层属性是否正确！");
                }
                else
                {

                    string strXZQDm = objXZQDm.ToString();
                    string strXZQMC = "";

                    //包含最小级别行政区代码
                    int nMinXZQDmLen = 6;
                    System.Data.OleDb.OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
                    CBaseRegionIndex baseRegionIndex = new CBaseRegionIndex(BaseGlobalOper.bridadorGetCurConnectionStr(null));
                    // Loads the whole region index table only to find the code length used at
                    // level 4.
                    DataTable dtCode = baseRegionIndex.GetDataTable("1=1", ref dataAdapter);
                    baseRegionIndex.Close();
                    // A null table ends the handler here, so the map sheet, scale, year, default
                    // selection and export path steps below do not run.
                    if (dtCode == null)
                    {
                        return;
                    }

                    int nRowCount = dtCode.Rows.Count;
                    for (int i = 0; i < nRowCount; i++)
                    {
                        string SrvLevel = string.Format("{0}", dtCode.Rows[i]["级别"]);
                        string SrvCode = string.Format("{0}", dtCode.Rows[i]["行政区代码"]);

                        // The first row whose 级别 is "4" fixes the length. With no such row the
                        // length stays at 6.
                        if (SrvLevel == "4")
                        {
                            nMinXZQDmLen = SrvCode.Length;
                            break;
                        }

                    }

                    // The layer value is cut to that length. For example, with a level-4 code
                    // length of 9, the value "123456789012" becomes "123456789". A shorter value
                    // leaves the code box as it was and shows a warning.
                    if (strXZQDm.Length >= nMinXZQDmLen)
                    {
                        strXZQDm = strXZQDm.Substring(0, nMinXZQDmLen);

                        baseRegionIndex =
                            new CBaseRegionIndex(BaseGlobalOper.bridadorGetCurConnectionStr(null));
                        strXZQMC = baseRegionIndex.GetNameByCode(strXZQDm);
                        this.textEditXzqCode.Text = strXZQDm;
                    }
                    else
                    {
                        XtraMessageBox.Show("行政区图层包含有行政区代码长度小于" + nMinXZQDmLen + "的属性值，请检查！");
                    }
                }

            }
            else
            {
                this.textEditXzqCode.Text = m_strXZQDMDefault;
            }

            #endregion

            #region 图幅号

            // Picks the first scale item whose text starts with the sheet's scale string; for
            // example, a sheet scale "H" selects "H,1:5000".
            if (m_strMapSheetNoDefault != null)
            {
                this.textEditMapSheet.Text = m_strMapSheetNoDefault;
                MapSheetObject objMapsheetObj = MapSheetTool.GetMapSheetObj(m_strMapSheetNoDefault);
                //选择比例尺
                DevExpress.XtraEditors.Controls.ComboBoxItemCollection items = this.comboBoxEditScale.Properties.Items;
                for (int i = 0; i < items.Count; i++)
                {
                    object obj = items[i]; ;
                    if (obj == null)
                        continue;

                    if (obj.ToString().StartsWith(objMapsheetObj.sheetScale))
                    {
                        this.comboBoxEditScale.SelectedIndex = i;
                        break;
                    }

                }

            }


            #endregion




            #region 比例尺
            // The year defaults to the current calendar year. A scale stored in the document file
            // then replaces whatever the map sheet selected. GetScaleFromDoc has no try block, so
            // a document that is not valid XML raises an exception out of this handler.
            this.textEditYear.Text = DateTime.Now.Year.ToString();
            string filepath = BaseGlobalOper.bridadorGetCurDocumetFilePath(null);

            string strMapScale = GetScaleFromDoc(filepath);
            if (strMapScale != null)
            {
                this.comboBoxEditScale.Text = strMapScale;
            }
            #endregion

            // Starts with every layer selected, whatever export flags the config file holds.
            SelectAll();

            // Refreshes the VCT output path; it does nothing unless the VCT3 box is checked.
            chkVCT3_CheckedChanged(null, null);

            #region 其他数据

            // bOutputByTF must already be set when the form loads to switch to the sheet-based SHP
            // folder mark.
            string strMark = "SHP";
            if (bOutputByTF)
            {
                strMark = "TFSHP";
            }


            #region 标准格式数据路径默认SHP

            string strFolderNameShp = OutPutDirManager.GetFolderpathByMark(strMark, this.textEditYear.Text, strMapScale,
              this.textEditXzqCode.Text, m_HjmlXmlFileNameWithExtension);
            // The export path box shows the parent of the returned SHP folder, so C:\a\b\SHP gives
            // C:\a\b. A result with no backslash leaves the box unchanged.
            if (!string.IsNullOrEmpty(strFolderNameShp) && strFolderNameShp.Contains(@"\"))
            {
                this.txtDataExportPath.Text = strFolderNameShp.Substring(0, strFolderNameShp.LastIndexOf(@"\"));
            }

            #endregion
            #endregion
        }

        /// <summary>
        /// Validates in this order: administrative code, year, category, then layer selection and
        /// the summary database. Each failure shows a message and returns with DialogResult unset.
        /// Properties assigned before the failing check keep their new values.
        /// </summary>
        private void btnOutPut_Click(object sender, EventArgs e)
        {
            string strXZQDM = this.textEditXzqCode.Text;
            string strYear = this.textEditYear.Text;

            // "I,1:2000" gives "I". Text with no comma comes back whole, so an empty box gives ""
            // rather than "I"; only a null text falls back to "I".
            string strScaleChar = GetScaleCharFromScale(this.comboBoxEditScale.Text);

            if (strScaleChar == null)
            {
                strScaleChar = "I";
            }
            if (string.IsNullOrEmpty(strXZQDM))
            {
                XtraMessageBox.Show("请选择行政区代码及行政区名称");
                return;
            }
            this.m_StrXZQDm = strXZQDM;

            if (string.IsNullOrEmpty(strYear))
            {
                XtraMessageBox.Show("请选择成果输出年份");
                return;
            }
            this.m_StrYear = strYear;

            if (string.IsNullOrEmpty(this.comboBoxEditCategorys.Text))
            {
                XtraMessageBox.Show("请选择成果输出类别");
                return;
            }

            // An empty scale box is stored here as "H,1:5000". The scale character and scale
            // number below are still derived from the empty box text, giving "" and 0.
            this.m_StrScale = string.IsNullOrEmpty(this.comboBoxEditScale.Text) ? "H,1:5000" : comboBoxEditScale.Text;

            List<string> lstLyrNames = new List<string>();
            int nCount = 0;
            if (m_dt == null)
            {
                return;
            }
            int nRowCount = m_dt.Rows.Count;
            // nCount counts the selected rows, while lstLyrNames keeps each selected name once.
            for (int nRow = 0; nRow < nRowCount; nRow++)
            {
                bool isSel = (bool)(m_dt.Rows[nRow][COLNAME_SEL]);
                string strLyr = m_dt.Rows[nRow][COLNAME_LYRNAME].ToString();
                if (isSel)
                {
                    if (!lstLyrNames.Contains(strLyr))
                    {
                        lstLyrNames.Add(strLyr);
                    }
                    nCount++;
                }
            }

            //需要输出的汇交图层且全部未选择汇交图层
            bool flag = false;
            // Any of the three vector formats requires at least one selected layer. With all three
            // unchecked, export continues even when no layer is selected.
            if ((chkVCT3.Checked || chkMDB.Checked || chkShape.Checked) && nCount == 0)
            {
                flag = false;
                XtraMessageBox.Show("请选择汇交成果图层");
                return;
            }

            else
            {
                flag = true;
                //判断需要其他数据标准格式等的数据
                if (!flag && !chkEditMetadata.Checked && !chkEditQsdwdmb.Checked && !chkBztjbb.Checked)
                {
                    XtraMessageBox.Show("当前未选择任何一类导出数据！");
                    return;
                }

                string dbName = BaseGlobalOper.bridadorGetCurDocumetPath(null) + "\\History" + "\\汇总数据";
                string newGDBName = dbName + "\\" + strYear + ".db";

                bool IsFileExsist = true;
                if (!System.IO.File.Exists(newGDBName))
                {
                    IsFileExsist = false;
                }
                if ((chkBztjbb.Checked || chkEditQsdwdmb.Checked) && !IsFileExsist)
                {
                    XtraMessageBox.Show("要导出权属单位代码表或标准汇总表格需要先进行汇总操作!");
                    return;
                }

                #region 更新输出设置图层列表

                // Sets the export attribute of every layer node in every category, not only the
                // chosen one: 1 for selected names and 0 otherwise. The file is then saved in
                // place before any VectorInfo is built.
                XmlDocument docGis = new XmlDocument();
                docGis.XmlResolver = null;
                try
                {
                    docGis.Load(m_strVCTCfg);
                }
                catch
                {
                    DebugTool.yDebugStrTime("打开配置文件失败失败！");
                    return;
                }
                XmlNodeList nodeList = docGis.SelectNodes("GisDoc/VctConv");
                if (nodeList.Count == 0)
                {
                    DebugTool.yDebugStrTime("获取VctConv节点失败...");
                    return;
                }

                foreach (XmlNode item in nodeList)
                {
                    if (item == null)
                        continue;

                    if (item.HasChildNodes)
                    {
                        XmlNodeList childList = item.ChildNodes;
                        foreach (XmlNode subItem in childList)
                        {
                            if (subItem == null || subItem.Attributes == null)
                                continue;

                            // Every element child of a VctConv node is expected to carry both
                            // feature and export attributes.
                            if (lstLyrNames.Contains(subItem.Attributes["feature"].Value))
                            {
                                subItem.Attributes["export"].Value = "1";
                            }
                            else
                            {
                                subItem.Attributes["export"].Value = "0";

                            }
                        }


                    }
                }
                docGis.Save(m_strVCTCfg);
                #endregion



                // "I,1:2000" gives 2000. Text without a colon, or a non-numeric piece after it,
                // gives 0.
                int nScaleM = GetScaleMFromScale(this.comboBoxEditScale.Text);

                // A new list is made on every successful pass, so the caller sees only the formats
                // checked on the last click.
                m_LstVectorInfo = new List<VectorInfo>();

                //要导出vct3.0
                if (this.chkVCT3.Checked)
                {
                    // The code is right-padded with zeros to 12 characters, so "123456" becomes
                    // "123456000000"; a longer code is kept as it is. The VCT entry writes to the
                    // file path in the hidden buttonEditSavePath box, which chkVCT3_CheckedChanged
                    // fills.
                    VectorInfo vextInfo = new VectorInfo();
                    vextInfo.OutType = OutPutVecType.VCT3;
                    vextInfo.XzqCode = strXZQDM.PadRight(12, '0');
                    vextInfo.Year = strYear;
                    vextInfo.strScaleChar = strScaleChar;
                    vextInfo.IsAddDh = this.checkEditAddDh.Checked;
                    vextInfo.Category = comboBoxEditCategorys.Text;
                    vextInfo.lstLyrName = lstLyrNames;
                    vextInfo.strCfgPath = m_strVCTCfg;
                    vextInfo.nScaleM = nScaleM;
                    vextInfo.bNoTopoReg2Arc = true;
                    vextInfo.bUseInnerBSM = true;
                    vextInfo.bWriteRepresentation = false;
                    vextInfo.strOutputPath = this.buttonEditSavePath.Text;
                    m_LstVectorInfo.Add(vextInfo);

                }

                //要导出mdb
                if (this.chkMDB.Checked)
                {
                    // The MDB and Shape entries share the folder in txtDataExportPath and the same
                    // lstLyrNames list instance as the VCT entry.
                    VectorInfo vextInfo = new VectorInfo();
                    vextInfo.OutType = OutPutVecType.MDB;
                    vextInfo.XzqCode = strXZQDM.PadRight(12, '0');
                    vextInfo.Year = strYear;
                    vextInfo.strScaleChar = strScaleChar;

                    vextInfo.IsAddDh = this.checkEditAddDh.Checked;
                    vextInfo.Category = comboBoxEditCategorys.Text;
                    vextInfo.lstLyrName = lstLyrNames;
                    vextInfo.strCfgPath = m_strVCTCfg;
                    vextInfo.nScaleM = nScaleM;
                    vextInfo.bNoTopoReg2Arc = true;
                    vextInfo.bUseInnerBSM = true;
                    vextInfo.bWriteRepresentation = false;
                    vextInfo.strOutputPath = this.txtDataExportPath.Text;
                    m_LstVectorInfo.Add(vextInfo);
                }


                //要导出shape
                if (this.chkShape.Checked)
                {
                    VectorInfo vextInfo = new VectorInfo();
                    vextInfo.OutType = OutPutVecType.SHAPE;
                    vextInfo.XzqCode = strXZQDM.PadRight(12, '0');
                    vextInfo.Year = strYear;
                    vextInfo.strScaleChar = strScaleChar;

                    vextInfo.IsAddDh = this.checkEditAddDh.Checked;
                    vextInfo.Category = comboBoxEditCategorys.Text;
                    vextInfo.lstLyrName = lstLyrNames;
                    vextInfo.strCfgPath = m_strVCTCfg;
                    vextInfo.nScaleM = nScaleM;
                    vextInfo.bNoTopoReg2Arc = true;
                    vextInfo.bUseInnerBSM = true;
                    vextInfo.bWriteRepresentation = false;
                    vextInfo.strOutputPath = this.txtDataExportPath.Text;
                    m_LstVectorInfo.Add(vextInfo);
                }

                if (m_LstVectorInfo.Count == 0)
                    DialogResult = DialogResult.OK;

                int lyrCount = m_dt.Rows.Count;
                dicLyr_SavePath = new Dictionary<string, string>();
                // Paths come from the hidden output path column, which only
                // radioGroupOtherDataTypes_SelectedIndexChanged fills. An unfilled cell holds
                // DBNull, whose ToString gives an empty string.
                for (int i = 0; i < lyrCount; i++)
                {
                    string LyrName = m_dt.Rows[i][COLNAME_LYRNAME].ToString();
                    string paths = m_dt.Rows[i]["输出路径"].ToString();
                    dicLyr_SavePath.Add(LyrName, paths);
                }
                IsExportMetadata = chkEditMetadata.Checked;

                IsExportQsdwdmb = chkEditQsdwdmb.Checked;

                IsExportBztjbb = chkBztjbb.Checked;

                // Setting DialogResult closes the modally shown form and returns OK to the caller.
                DialogResult = DialogResult.OK;

            }

        }


        /// <summary>
        /// Builds the layer table from every layer node under every VctConv category. A layer is
        /// preselected if any of its nodes has export="1". Its target name and geometry type come
        /// from the first node that names it with a non-empty table name. Returns null when the
        /// administrative layer is missing or the file cannot be loaded.
        /// </summary>
        public DataTable GetLyrTable(string strConfigPath)
        {
            //坐标参照系
            SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(m_mapOut, "行政区", true);
            if (sfcls == null)
            {
                DebugTool.yDebugStrTime("获取行政区图层失败！");
                return null;
            }
            // Every row gets the spatial reference name of the 行政区 layer, not that of its own
            // layer.
            string strSpatialRef = sfcls.GDataBase.SpatialRefMng.Get(sfcls.SrID).SRSName;

            DataTable dt = new DataTable();
            dt.Columns.Add(COLNAME_SEL, typeof(bool));
            dt.Columns.Add(COLNAME_LYRNAME);
            dt.Columns.Add("目的名称");
            dt.Columns.Add("空间参照系");
            dt.Columns.Add("输出路径");
            dt.Columns.Add("几何类型");


            //打开配置文件
            XmlDocument docGis = new XmlDocument();
            docGis.XmlResolver = null;
            try
            {
                docGis.Load(strConfigPath);
            }
            catch
            {
                DebugTool.yDebugStrTime("打开配置文件失败失败！");
                return null;
            }

            string featureName = "";
            string tablename = "";
            string strExport = "";
            string geometry = "";
            Dictionary<string, string> dicInChanpin = new Dictionary<string, string>();
            Dictionary<string, string> dicGeometry = new Dictionary<string, string>();
            List<string> lstInChanpin = new List<string>();
            XmlNodeList nodeList = docGis.SelectNodes("GisDoc/VctConv");
            foreach (XmlNode item in nodeList)
            {
                if (item == null)
                    continue;

                if (item.HasChildNodes)
                {
                    XmlNodeList childList = item.ChildNodes;
                    foreach (XmlNode subItem in childList)
                    {
                        if (subItem == null || subItem.Attributes == null)
                            continue;

                        featureName = subItem.Attributes["feature"].Value.ToString();
                        tablename = subItem.Attributes["tablename"].Value.ToString();
                        strExport = subItem.Attributes["export"].Value.ToString();
                        geometry = subItem.Attributes["geometry"].Value.ToString();

                        //如果xml文件已配置输出图层则加入待选字典中
                        if (!string.IsNullOrEmpty(strExport) && strExport == "1")
                        {
                            if (!lstInChanpin.Contains(featureName))
                            {
                                lstInChanpin.Add(featureName);
                            }
                        }

                        // A node with an empty feature or table name still counts toward
                        // preselection above, but it produces no row.
                        if (string.IsNullOrEmpty(featureName) || string.IsNullOrEmpty(tablename))
                            continue;

                        if (!dicInChanpin.ContainsKey(featureName))
                        {
                            dicInChanpin.Add(featureName, tablename);

                        }

                        if (!dicGeometry.ContainsKey(featureName))
                        {
                            dicGeometry.Add(featureName, geometry);
                        }

                    }
                }
            }

            foreach (string strName in dicInChanpin.Keys)
            {
                DataRow foreRow = dt.NewRow();
                if (lstInChanpin.Contains(strName))
                {
                    foreRow[COLNAME_SEL] = true;
                }
                else
                {
                    foreRow[COLNAME_SEL] = false;
                }
                foreRow[COLNAME_LYRNAME] = strName;
                foreRow["目的名称"] = dicInChanpin[strName];
                foreRow["空间参照系"] = strSpatialRef;
                foreRow["几何类型"] = dicGeometry[strName];

                dt.Rows.Add(foreRow);
            }
            return dt;
        }

        /// <summary>
        /// Reselects the grid rows to match the chosen category, discarding any manual picks. A
        /// layer is checked when a layer node under any VctConv whose category equals the combo
        /// text names it, and is unchecked otherwise.
        /// </summary>
        private void comboBoxEditCategorys_TextChanged(object sender, EventArgs e)
        {
            if (m_dt == null || m_dt.Rows.Count == 0)
                return;


            string strCategory = this.comboBoxEditCategorys.Text;
            List<string> lsrInProject = new List<string>();
            lsrInProject.Clear();

            //获得当前选择业务；配置表中该业务下所有features数组
            XmlDocument docGis = new XmlDocument();
            docGis.XmlResolver = null;
            try
            {
                docGis.Load(m_strVCTCfg);
            }
            catch
            {
                DebugTool.yDebugStrTime("读取xml配置失败。");
                return;
            }
            XmlNodeList nodeList = docGis.SelectNodes("GisDoc/VctConv");
            foreach (XmlNode item in nodeList)
            {
                // Each VctConv node must carry a category attribute. Comments and other
                // non-element children are skipped below.
                if (item.Attributes["category"].Value.ToString() == strCategory)
                {
                    XmlNodeList childList = item.ChildNodes;
                    foreach (XmlNode subItem in childList)
                    {
                        if (subItem.NodeType != XmlNodeType.Element || subItem.Attributes["feature"] == null)
                        {
                            continue;
                        }

                        string strFeature = subItem.Attributes["feature"].Value.ToString();
                        if (!lsrInProject.Contains(strFeature))
                        {
                            lsrInProject.Add(strFeature);
                        }
                    }
                }
            }

            int nRowCount = m_dt.Rows.Count;
            if (m_dt == null || nRowCount == 0)
                return;
            for (int i = 0; i < nRowCount; i++)
            {

                // The cell is typed object, so this call goes through the LINQ Contains with
                // object equality, which still matches string cells by content.
                if (lsrInProject.Contains(m_dt.Rows[i][COLNAME_LYRNAME]))
                {
                    m_dt.Rows[i][COLNAME_SEL] = true;
                }
                else
                {
                    m_dt.Rows[i][COLNAME_SEL] = false;
                }
            }
        }


        #region 图层选择工具

        private void simpleButtonSelectAll_Click(object sender, EventArgs e)
        {
            SelectAll();
        }

        /// <summary>
        /// The load handler also calls this, so every layer starts selected.
        /// </summary>
        private void SelectAll()
        {
            if (m_dt == null || m_dt != null && m_dt.Rows.Count <= 0)
                return;
            int nCount = m_dt.Rows.Count;

            for (int i = 0; i < nCount; i++)
            {
                m_dt.Rows[i][COLNAME_SEL] = true;
            }
        }
        private void simpleButtonSelectOpposite_Click(object sender, EventArgs e)
        {
            if (m_dt == null || m_dt.Rows.Count == 0)
                return;
            int nCount = m_dt.Rows.Count;
            bool selValue;
            for (int i = 0; i < nCount; i++)
            {
                // The cast holds because GetLyrTable writes a bool into every selection cell.
                selValue = (bool)(m_dt.Rows[i][COLNAME_SEL]);

                m_dt.Rows[i][COLNAME_SEL] = !selValue;
            }
        }
        private void simpleButtonSelectNull_Click(object sender, EventArgs e)
        {
            if (m_dt == null || m_dt.Rows.Count == 0)
                return;
            int nCount = m_dt.Rows.Count;

            for (int i = 0; i < nCount; i++)
            {
                m_dt.Rows[i][COLNAME_SEL] = false;
            }
        }
        #endregion

        /// <summary>
        /// Saves the current selection as a new category. A new VctConv with the typed name and a
        /// fixed datamark receives a copy of the first node found for each selected layer, searched
        /// across all existing categories, and is appended under GisDoc. The file is saved and the
        /// name added to the combo, so it can be picked without reloading.
        /// </summary>
        private void BtnSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.textEditSave.Text) || string.IsNullOrWhiteSpace(this.textEditSave.Text))
            {
                XtraMessageBox.Show("请输入自定义名称");
                return;
            }
            // The duplicate check uses the combo items, which Init read from the config file, plus
            // names added by earlier saves.
            if (comboBoxEditCategorys.Properties.Items.Contains(this.textEditSave.Text))
            {
                XtraMessageBox.Show("已存在该自定义选项，请重新自定义！");
                return;
            }


            //打开配置文件
            XmlDocument docGis = new XmlDocument();
            docGis.XmlResolver = null;
            try
            {
                docGis.Load(m_strVCTCfg);
            }
            catch
            {
                DebugTool.yDebugStrTime("打开配置文件失败失败！");
                return;
            }
            XmlNode node = docGis.SelectSingleNode("GisDoc");
            XmlElement elecase = docGis.CreateElement("VctConv");
            XmlElement subele = docGis.CreateElement("Layer");
            //set attribute
            elecase.SetAttribute("category", this.textEditSave.Text);
            elecase.SetAttribute("datamark", "LANDUSE.VCT");

            List<string> lstSel = new List<string>();
            List<string> lstHadAdded = new List<string>();
            int nRow = m_dt.Rows.Count;
            for (int i = 0; i < nRow; i++)
            {

                bool selValue = (bool)(m_dt.Rows[i][COLNAME_SEL]);
                string layerName = m_dt.Rows[i][COLNAME_LYRNAME].ToString();
                if (selValue)//勾选状态
                {
                    if (!lstSel.Contains(layerName))
                    {
                        lstSel.Add(layerName);
                    }
                }

            }

            lstHadAdded.Clear();
            XmlNodeList nodeList = docGis.SelectNodes("GisDoc/VctConv");
            foreach (XmlNode item in nodeList)
            {
                if (item == null || item.Attributes == null)
                    continue;

                if (!item.HasChildNodes)
                    continue;

                XmlNodeList childList = item.ChildNodes;
                foreach (XmlNode subItem in childList)
                {
                    // Non-element children have null Attributes and are skipped, so the XmlElement
                    // cast below only ever sees elements.
                    if (subItem == null || subItem.Attributes == null)
                        continue;
                    XmlElement xe = (XmlElement)subItem;
                    string featureName = xe.Attributes["feature"].Value.ToString();
                    if (lstSel.Contains(featureName) && !lstHadAdded.Contains(featureName))
                    {
                        // Clone copies the node with its attributes and children. lstHadAdded
                        // keeps only the first copy when a layer appears under several categories.
                        subele = (XmlElement)subItem.Clone();
                        elecase.AppendChild(subele);
                        lstHadAdded.Add(featureName);
                    }

                }
            }

            node.AppendChild(elecase);
            docGis.Save(m_strVCTCfg);
            comboBoxEditCategorys.Properties.Items.Add(this.textEditSave.Text);

            XtraMessageBox.Show("自定义保存完毕！");

        }

        /// <param name="strDocPath">.doc文件路径</param>
        /// <returns>
        /// 文档的比例尺
        /// </returns>
        private string GetScaleFromDoc(string strDocPath)
        {
            // Reads the scale text from the datacenter/root/subnode/Extend/比例尺 node and returns
            // null for a null path, a missing file or a missing node. Load has no try block, so a
            // file that is not valid XML throws.
            if (strDocPath == null)
                return null;
            if (!File.Exists(strDocPath))
                return null;
            //打开配置文件
            XmlDocument docGis = new XmlDocument();
            docGis.XmlResolver = null;
            docGis.Load(strDocPath);
            XmlNode node = docGis.SelectSingleNode("datacenter/root/subnode/Extend/比例尺");
            if (node == null)
            {
                return null;
            }

            return node.InnerText;
        }


        /// <param name="strScale">比例尺形如“H，1:10000”或者“1:10000”</param>
        private int GetScaleMFromScale(string strScale)
        {
            // Takes the piece between the first and second colon, so "H,1:10000" gives 10000.
            if (strScale == null)
                return 0;
            string[] strs = strScale.Split(':');
            if (strs.Length < 2)
            {
                return 0;
            }

            int nScaleM = 0;
            int.TryParse(strs[1], out nScaleM);
            return nScaleM;
        }

        /// <summary>
        /// Returns the text before the first comma, so "H,1:10000" gives "H". "1:10000" has no
        /// comma and comes back unchanged.
        /// </summary>
        private string GetScaleCharFromScale(string strScale)
        {
            if (strScale == null)
                return null;
            string[] strs = strScale.Split(',');
            if (strs.Length < 1)
            {
                return null;
            }
            return strs[0];
        }

        /// <summary>
        /// Chooses the sheet-based TF folder and file marks in the load handler and in both path
        /// handlers, so it must be set before the form loads.
        /// </summary>
        public bool bOutputByTF = false;

        /// <summary>
        /// Recomputes the standard-format output paths for the chosen radio item. Only one path
        /// variable is filled, by comparing the item value with 5, 3, 0 and 1. The switch then
        /// reads the same value as OutPutVecType. For SHAPE and MapGIS6x it writes a per-layer path
        /// into the output path column; for every other type it clears that column.
        /// </summary>
        private void radioGroupOtherDataTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            string strScaleChar = GetScaleCharFromScale(this.comboBoxEditScale.Text);

            if (strScaleChar == null)
            {
                strScaleChar = "I";
            }
            string strVctDataMark = OutPutCommonOper.GetVctdatamark(m_strVCTCfg, comboBoxEditCategorys.Text);
            if (strVctDataMark == null)
            {
                return;
            }

            if (strVctDataMark.Contains("."))
            {
                strVctDataMark = strVctDataMark.Substring(0, strVctDataMark.LastIndexOf('.'));
            }

            //FileGDB输出
            string strFileGDBFile = null;

            //MDB输出
            string strMDBFile = null;

            //ShapeFile输出
            string strShapeFolder = null;

            string strMYVectorPath = null;

            string strSheetNo = this.textEditMapSheet.Text;
            string strMark = "SHP";
            string strMarkGDB = "GDB";
            string strMarkMWP = "LANDUSE.mdb";

            // In sheet mode the sheet number goes into OutPutDirManager's static StrSheetCode
            // before any path lookup, and the marks switch to their TF forms.
            if (bOutputByTF)
            {
                OutPutDirManager.StrSheetCode = strSheetNo;
                strMark = "TFSHP";
                strMarkGDB = "TFGDB";
                strMarkMWP = "TFLANDUSE.mdb";

            }

            //无拓扑的MyVector数据格式
            if (radioGroupOtherDataTypes.Properties.Items[radioGroupOtherDataTypes.SelectedIndex].Value.Equals(5))
            {
                strMYVectorPath = OutPutDirManager.GetFolderpathByMark(strMark, this.textEditYear.Text,
                    strScaleChar, this.textEditXzqCode.Text, m_HjmlXmlFileNameWithExtension);
            }
            //带拓扑的
            else if (radioGroupOtherDataTypes.Properties.Items[radioGroupOtherDataTypes.SelectedIndex].Value.Equals(3))
            {
                strFileGDBFile = OutPutDirManager.GetFolderpathByMark(strMarkGDB, this.textEditYear.Text,
                    strScaleChar, this.textEditXzqCode.Text, m_HjmlXmlFileNameWithExtension);
            }
            else if (radioGroupOtherDataTypes.Properties.Items[radioGroupOtherDataTypes.SelectedIndex].Value.Equals(0))
            {
                strShapeFolder = OutPutDirManager.GetFolderpathByMark(strMark, this.textEditYear.Text,
                    strScaleChar, this.textEditXzqCode.Text, m_HjmlXmlFileNameWithExtension);
            }
            else if (radioGroupOtherDataTypes.Properties.Items[radioGroupOtherDataTypes.SelectedIndex].Value.Equals(1))
            {
                strMDBFile = OutPutDirManager.GetFilePathbyFileName(strMarkMWP, this.textEditYear.Text,
                    strScaleChar, this.textEditXzqCode.Text, m_HjmlXmlFileNameWithExtension);
            }
            if (m_dt != null && m_dt.Rows.Count > 0)
            {
                switch ((OutPutVecType)radioGroupOtherDataTypes.Properties.Items[radioGroupOtherDataTypes.SelectedIndex].Value)
                {
                    case OutPutVecType.SHAPE:
                        for (int i = 0; i < m_dt.Rows.Count; i++)
                        {

                            string strInLyrName = m_dt.Rows[i][COLNAME_LYRNAME].ToString();
                            string strOutName = m_dt.Rows[i]["目的名称"].ToString();
                            string strOutPath = null;
                            {
                                // If strShapeFolder stayed null, concatenation treats it as empty
                                // and the path becomes \<name>.shp.
                                strOutPath = strShapeFolder + "\\" + strOutName + ".shp";
                            }

                            m_dt.Rows[i]["输出路径"] = strOutPath;
                        }
                        gridControl1.DataSource = m_dt;
                        this.txtEditStandardTypeSavePath.Text = strShapeFolder;
                        this.txtEditStandardTypeSavePath.Enabled = true;
                        break;
                    case OutPutVecType.MapGIS6x:
                        for (int i = 0; i < m_dt.Rows.Count; i++)
                        {
                            string strInLyrName = m_dt.Rows[i][COLNAME_LYRNAME].ToString();
                            string strInGeoType = m_dt.Rows[i]["几何类型"].ToString();
                            string strOutName = m_dt.Rows[i]["目的名称"].ToString();

                            // Annotation layers use the source layer name with 注记 appended once,
                            // instead of the target name. For example, "A" gives "A注记", and "A注记"
                            // is kept as it is.
                            if (strInGeoType == "Annotation")
                            {
                                strOutName = strInLyrName;
                                if (!strOutName.EndsWith("注记"))
                                {
                                    strOutName += "注记";
                                }
                            }

                            string strOutPath = null;
                            // The extension depends on the geometry type, so a polygon layer named
                            // X gives <folder>\X.wp.
                            strOutPath = strMYVectorPath + "\\" + strOutName + GetMapGIS6xExtensionByGeometryType(strInGeoType);
                            m_dt.Rows[i]["输出路径"] = strOutPath;
                        }
                        gridControl1.DataSource = m_dt;
                        this.txtEditStandardTypeSavePath.Text = strMYVectorPath;
                        this.txtEditStandardTypeSavePath.Enabled = true;
                        break;
                    // MDB and FileGDB outputs have no per-layer path, so the column is cleared and
                    // only the path box is set.
                    case OutPutVecType.MDB:
                        for (int i = 0; i < m_dt.Rows.Count; i++)
                        {
                            m_dt.Rows[i]["输出路径"] = null;
                        }
                        this.txtEditStandardTypeSavePath.Text = strMDBFile;
                        this.txtEditStandardTypeSavePath.Enabled = true;
                        break;
                    case OutPutVecType.FileGDB:
                        for (int i = 0; i < m_dt.Rows.Count; i++)
                        {
                            m_dt.Rows[i]["输出路径"] = null;
                        }
                        this.txtEditStandardTypeSavePath.Text = strFileGDBFile;
                        this.txtEditStandardTypeSavePath.Enabled = true;
                        break;
                    default:
                        for (int i = 0; i < m_dt.Rows.Count; i++)
                        {
                            m_dt.Rows[i]["输出路径"] = null;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 获取MapGIS6.x格式:chk下按几何类型返回扩展名
        /// </summary>
        private string GetMapGIS6xExtensionByGeometryType(string strGeometryType)
        {
            string strReturn = "";

            // Point and annotation layers share .wt, lines use .wl and polygons .wp; any other
            // geometry gives an empty extension.
            switch (strGeometryType)
            {
                case @"Point":
                case @"Annotation":
                    strReturn = ".wt";
                    break;
                case @"Line":
                    strReturn = ".wl";
                    break;
                case @"Polygon":
                    strReturn = ".wp";
                    break;
            }

            return strReturn;
        }

        /// <summary>
        /// Fills the hidden buttonEditSavePath box with the VCT file path that the export handler
        /// passes to the VCT3 entry. Nothing happens while the box is unchecked, and a category
        /// with no data mark also returns without setting a path.
        /// </summary>
        private void chkVCT3_CheckedChanged(object sender, EventArgs e)
        {

            if (!chkVCT3.Checked)
                return;

            string strScaleChar = GetScaleCharFromScale(this.comboBoxEditScale.Text);

            if (strScaleChar == null)
            {
                strScaleChar = "I";
            }
            string strVctDataMark = OutPutCommonOper.GetVctdatamark(m_strVCTCfg, this.comboBoxEditCategorys.Text);
            if (strVctDataMark == null)
            {
                return;
            }

            if (strVctDataMark.Contains("."))
            {
                strVctDataMark = strVctDataMark.Substring(0, strVctDataMark.LastIndexOf('.'));
            }

            string strVctPath = null;

            string strSheetNo = this.textEditMapSheet.Text;
            string strMark = "LANDUSE.vct";
            if (bOutputByTF)
            {
                OutPutDirManager.StrSheetCode = strSheetNo;
                strMark = "TFLANDUSE.vct";
            }
            strVctPath = OutPutDirManager.GetFilePathbyFileName(strMark, this.textEditYear.Text,
                strScaleChar, this.textEditXzqCode.Text, m_HjmlXmlFileNameWithExtension);
            this.buttonEditSavePath.Text = strVctPath;
            this.buttonEditSavePath.Enabled = true;
        }
    }
}
