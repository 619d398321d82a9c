/*
 * Dialog that collects the settings for exporting survey vector layers as SHAPE, MDB, FileGDB or
 * VCT3.0, and records which layers to export in a VCT conversion XML config. On Load it falls back
 * to the current map when SetMap was not called. It then reads layer names, target table names and
 * export flags from the config into the grid table m_dt. Region code and name come from the map's
 * region layer and the region index table unless SetXZQ supplied them, and the scale comes from
 * SetMapSheetNo or the project file. The category combo, the selection buttons and the custom save
 * change the check column, and the custom save also adds a category to the config; changing
 * format, scale, year or region code rebuilds the paths through ResetOutPutPath. On Output the
 * checked layers get export="1" in the config, and the entered values go into vecInfo and
 * dicLyr_SavePath for the caller to read after the OK result.
 */
using DevExpress.XtraEditors;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.MGBaseSurvey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.PluginEngine;
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ComboBoxItemCollection = DevExpress.XtraEditors.Controls.ComboBoxItemCollection;

namespace Bridador.Survey
{
    /// <summary>
    /// Callers set the map, map sheet, region and bOutputByTF before the form loads, because Load
    /// and ResetOutPutPath read them there. After an OK result they read vecInfo and
    /// dicLyr_SavePath.
    /// </summary>
    public class FormOutPutVector : XtraForm
    {
        #region =======变量属性区==========
        /// <summary>
        /// Every read of the config and both writes (btnOutPut_Click and BtnSave_Click) use this
        /// one file, so changes made here carry over to later uses of the dialog.
        /// </summary>
        private string m_strVCTCfg = "";//配置文件路径
        /// <summary>
        /// Names of the check column and layer column of m_dt. GetLyrTable creates the columns and
        /// all handlers index rows by these names, so they must stay in step.
        /// </summary>
        private const string COLNAME_SEL = "选择";
        private const string COLNAME_LYRNAME = "图层名称";
        /// <summary>
        /// Built by GetLyrTable with the columns check, layer name, target name, spatial reference
        /// and output path, in that order; Init sizes columns by index and relies on that order. It
        /// stays null if the region layer or config can't be read, and the selection handlers then
        /// return early.
        /// </summary>
        private DataTable m_dt = null;//当前列表数据，可增加或修改内容

        /// <summary>
        /// Set by btnOutPut_Click just before DialogResult becomes OK; null until then.
        /// </summary>
        public VectorInfo vecInfo = null;
        /// <summary>
        /// Maps each grid layer name to its output path cell. For SHAPE this is a per-layer .shp
        /// path; for the other formats it is an empty string, because ResetOutPutPath clears those
        /// cells.
        /// </summary>
        public Dictionary<string, string> dicLyr_SavePath = null;//图层与数据路径出处

        /// <summary>
        /// Supplies the region layer for the spatial reference and the default region code. Load
        /// replaces null with the current map, so SetMap only takes effect before the form loads.
        /// </summary>
        private MapGIS.GeoMap.Map m_mapOut = null;//操作的地图
        /// <summary>
        /// Defaults from SetMapSheetNo and SetXZQ. A null region code makes Load look the code up
        /// from the region layer instead.
        /// </summary>
        private string m_strMapSheetNoDefault = null;//默认的图幅号
        private string m_strXZQDMDefault = null;//默认的行政区代码
        private string m_strXZQMCDefault = null;//默认的行政区名称

        /// <summary>
        /// When true, ResetOutPutPath switches to the TF-prefixed folder marks and file names and
        /// hands the map sheet number to OutPutDirManager.
        /// </summary>
        public bool bOutputByTF = false;//是否透封

        #endregion

        #region =======初始化功能区=========
        /// <summary>
        /// 构造函数
        /// </summary>
        public FormOutPutVector()
        {
            InitializeComponent();
            // The default config is VctConfig\VCTCONV_DEFAULT.xml under the main config folder.
            m_strVCTCfg = BaseOperate.GetMainConfigPath();
            this.m_strVCTCfg += @"\VctConfig\VCTCONV_DEFAULT.xml";
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormOutPutVector(string strVctCfg)
        {
            InitializeComponent();
            // A null argument falls back to the same default path as the parameterless
            // constructor.
            if (strVctCfg != null)
            {
                this.m_strVCTCfg = strVctCfg;
            }
            else
            {
                m_strVCTCfg = BaseOperate.GetMainConfigPath();
                this.m_strVCTCfg += @"\VctConfig\VCTCONV_DEFAULT.xml";
            }
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void Init()
        {
            //1.1 初始化汇交类型
            var radioItems = radioGroupDataType.Properties.Items;
            // Items are added as SHAPE, MDB, FileGDB, VCT3, so radio indexes 0 to 3 map to those
            // formats in that order; buttonEditSavePath_ButtonClick switches on these indexes.
            if (radioItems != null)
            {
                DevExpress.XtraEditors.Controls.RadioGroupItem ni;
                ni = new DevExpress.XtraEditors.Controls.RadioGroupItem(OutPutVecType.SHAPE, "SHAPE");
                radioItems.Add(ni);

                ni = new DevExpress.XtraEditors.Controls.RadioGroupItem(OutPutVecType.MDB, "MDB");
                radioItems.Add(ni);

                radioItems.Add(new DevExpress.XtraEditors.Controls.RadioGroupItem(OutPutVecType.FileGDB, "FileGDB"));

                radioItems.Add(new DevExpress.XtraEditors.Controls.RadioGroupItem(OutPutVecType.VCT3, "VCT3.0"));

                // Selecting VCT3 may raise SelectedIndexChanged before m_dt exists.
                // ResetOutPutPath then leaves the grid alone, since it only touches rows when m_dt
                // has some.
                radioGroupDataType.SelectedIndex = radioItems.GetItemIndexByValue(OutPutVecType.VCT3);
            }

            //1.2 初始化下拉框列表
            List<string> categorys = OutPutCommonOper.GetVctCategorys(m_strVCTCfg);
            // Category names come from the config. The combo text is later matched against a
            // VctConv category attribute.
            ComboBoxItemCollection items = comboBoxEditCategorys.Properties.Items;
            foreach (string strCategory in categorys)
            {
                items.Add(strCategory);
            }
            // If this raises TextChanged, the handler returns at once because m_dt is still null.
            // The selection is set instead by SelectAll at the end of Load.
            comboBoxEditCategorys.SelectedIndex = 0;

            // GetLyrTable reads the spatial reference from m_mapOut, so Load must resolve the map
            // before calling Init.
            m_dt = GetLyrTable(m_strVCTCfg);
            if (m_dt == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("获取配置文件中图层信息失败!");
            }
            else
            {
                gridControl1.DataSource = m_dt;

                // Column 0 is the check column. It keeps its default editing so the boxes can be
                // toggled.
                gridView1.Columns[0].Width = 5;
                gridView1.Columns[0].OptionsColumn.AllowMove = false;

                gridView1.Columns[1].Width = 150;
                gridView1.Columns[1].MaxWidth = 180;

                gridView1.Columns[2].Width = 150;
                gridView1.Columns[2].MaxWidth = 180;

                // From column 1 on, cells can take focus but are read-only, so only the check
                // column can be changed through the grid.
                for (int i = 1; i < gridView1.Columns.Count; i++)
                {
                    gridView1.Columns[i].OptionsColumn.AllowEdit = true;
                    gridView1.Columns[i].OptionsColumn.ReadOnly = true;
                    gridView1.Columns[i].OptionsColumn.AllowMove = false;
                }
            }
        }


        /// <summary>
        /// 设置图层被选中的内容的来源地图（不需要汇交的图层此处不能传入）
        /// </summary>
        /// <param name="map">被选中图层</param>
        public void SetMap(MapGIS.GeoMap.Map map)
        {
            m_mapOut = map;
        }
        /// <summary>
        /// 设置图幅号（有默认值）
        /// </summary>
        /// <param name="strMapSheetNo">图幅号</param>
        public void SetMapSheetNo(string strMapSheetNo)
        {
            m_strMapSheetNoDefault = strMapSheetNo;
        }
        /// <summary>
        /// 设置行政区的信息（若MAP中有行政区图层，则使用该图层中的值）
        /// </summary>
        /// <param name="strXZQDM">行政区代码</param>
        /// <param name="strXZQMC">行政区名称</param>
        public void SetXZQ(string strXZQDM, string strXZQMC)
        {
            // The name is used only when a code is given, because Load tests only the code for
            // null.
            m_strXZQDMDefault = strXZQDM;
            m_strXZQMCDefault = strXZQMC;
        }


        /// <summary>
        /// 获取非空的第一个属性值
        /// </summary>
        /// <param name="iBasCls">图层</param>
        /// <param name="strFldName">字段名</param>
        /// <returns>属性值</returns>
        public static object GetFirstValueNotNull(IBasCls iBasCls, string strFldName)
        {
            // Returns the first non-null value of the named field, in cursor order, over all
            // records of an annotation, simple feature or attribute class. It returns null for
            // other class types, a missing field, no records, or when every value is null.
            if (iBasCls == null)
                return null;
            int nFldIndex = -1;
            Record rec = null;

            object objValue = null;

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorStatic;
            RecordSet recSet = null;
            if(iBasCls.ClsType == XClsType.AnnoCls || iBasCls is SFeatureCls)
            {
                // Annotation and simple feature classes are read through SFeatureCls. If the cast fails, recSet stays
                // null and the method returns null.
                SFeatureCls sFeatureCls = iBasCls as SFeatureCls;
                nFldIndex = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sFeatureCls, strFldName, false);
                if (sFeatureCls != null)
                    recSet = sFeatureCls.Select(queryDef);
            }
            else if(iBasCls.ClsType == XClsType.AttCls)
            {
                // Attribute classes are read through ObjectCls in the same way; a failed cast
                // leaves recSet null.
                ObjectCls objectCls = iBasCls as ObjectCls;
                nFldIndex = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(objectCls, strFldName, false);
                if (objectCls != null)
                    recSet = objectCls.Select(queryDef);
            }
            else
            {
                return null;
            }

            // A field index below zero means the field was not found in the class.
            if (recSet == null || nFldIndex < 0) return null;

            // Stops at the first record whose value is not null and skips records without
            // attributes. On an empty set MoveFirst fails, so the loop body never runs.
            for(bool bRes = recSet.MoveFirst(); bRes && !recSet.IsBOF && !recSet.IsEOF; bRes = recSet.MoveNext())
            {
                rec = recSet.Att;
                if(rec != null)
                {
                    objValue = rec.get_FldVal(nFldIndex);
                    if (objValue != null)
                        break;
                }
            }

            return objValue;
        }
        #endregion

        #region ==========界面控件处理区==========
        /// <summary>
        /// 图层窗口加载时的加载函数
        /// </summary>
        private void FormOutPutVector_Load(object sender, EventArgs e)
        {
            // This fallback to the current map applies only when SetMap was not called. It must
            // come before Init, because GetLyrTable reads the map.
            if(m_mapOut == null)
            {
                m_mapOut = BaseGlobalOper.bridadorGetCurMap(null);
            }
            Init();
            //初始化行政区编码
            if (m_strXZQDMDefault == null)
            {
                //获取行政区图层的第一值非空值
                SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(m_mapOut, "行政区", true);
                // The region code is the first non-null 行政区代码 value of the map's 行政区 layer.
                var value = GetFirstValueNotNull(sfcls, "行政区代码");
                if (value == null)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("行政区图层取不到行政区代码字段的非空属性值，请查看图层属性是否正确！");
                }
                else
                {
                    string strXZQDM = value.ToString();

                    string strXZQMC = "";

                    // Six digits is kept unless the region index table has a level 4 row.
                    int nXzqDMlen = 6;//默认行政区编码6位

                    //读取数据库中级别为4的行政区编码长度
                    CBaseRegionIndex index = new CBaseRegionIndex(BaseGlobalOper.bridadorGetCurConnectionStr(null));
                    OleDbDataAdapter oleAdp = new OleDbDataAdapter();
                    // Reads all rows of the region index table. The first row with level 4 decides
                    // how many leading digits of the layer value are kept.
                    var dt = index.GetDataTable("1=1",ref oleAdp);
                    index.Close();

                    // A null table returns from Load at once, so the map sheet, year, scale,
                    // output path and default selection steps below do not run.
                    if (dt == null) return;
                    int nRowCount = dt.Rows.Count;
                    for (int i = 0; i < nRowCount; i++)
                    {
                        // Cells are formatted to strings, so numeric or DBNull values compare as
                        // text with "4".
                        string strLevel = string.Format("{0}", dt.Rows[i]["级别"]);
                        string strXzqCode = string.Format("{0}", dt.Rows[i]["行政区代码"]);

                        if (strLevel == "4")
                        {
                            nXzqDMlen = strXzqCode.Length;
                            break;
                        }

                    }

                    // Example: value "420102001" with a level 4 code length of 6 gives "420102",
                    // whose name is then looked up. A shorter value leaves both text boxes
                    // unchanged and shows a message.
                    if(strXZQDM.Length >= nXzqDMlen)
                    {
                        strXZQDM = strXZQDM.Substring(0, nXzqDMlen);

                        index = new CBaseRegionIndex(BaseGlobalOper.bridadorGetCurConnectionStr(null));
                        strXZQMC = index.GetNameByCode(strXZQDM);

                        textEditXzqCode.Text = strXZQDM;
                        textEditXzqName.Text = strXZQMC;
                    }
                    else
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show("行政区图层包含有行政区代码长度小于6的属性值，请检查！");
                    }
                }
            }
            else
            {
                // Caller-supplied values are shown as given, with no truncation or name lookup.
                textEditXzqCode.Text = m_strXZQDMDefault;
                textEditXzqName.Text = m_strXZQMCDefault;
            }
            //初始化图幅号
            if(m_strMapSheetNoDefault != null)
            {
                // The sheet's scale value selects the first scale item whose text starts with it;
                // if none matches, the scale stays as it was.
                textEditMapSheet.Text = m_strMapSheetNoDefault;
                MapSheetObject msObj = MapSheetTool.GetMapSheetObj(m_strMapSheetNoDefault);

                var items = comboBoxEditScale.Properties.Items;
                for(int i = 0; i < items.Count; i ++)
                {
                    var item = items[i];
                    if (item == null) continue;
                    if(item.ToString().StartsWith(msObj.sheetScale))
                    {
                        comboBoxEditScale.SelectedIndex = i;
                        break;
                    }
                }
            }

            // The year defaults to the current year.
            textEditYear.Text = DateTime.Now.Year.ToString();
            
            //初始化比例尺，若存在工程文件信息则默认为工程中的比例尺
            string strPrjPath = BaseGlobalOper.bridadorGetCurDocumetFilePath(null);
            // A scale read from the project file overrides the one chosen from the map sheet,
            // because it is applied afterwards.
            string strScale = GetScaleFromDoc(strPrjPath);
            if(strScale != null)
            {
                comboBoxEditScale.Text = strScale;
            }
            //初始化默认路径
            ResetOutPutPath();
            //默认选中所有
            SelectAll();
        }

        /// <summary>
        /// 点击输出按钮
        /// </summary>
        private void btnOutPut_Click(object sender, EventArgs e)
        {
            string strXzqCode = textEditXzqCode.Text;//获取行政区代码
            //获取行政区名称
            string strXzqName = textEditXzqName.Text;
            //获取成果输出年份
            string strYear = textEditYear.Text;
            //获取比例尺的字母标识
            string strScaleChar = GetScaleCharFromScale(comboBoxEditScale.Text);
            // The scale letter is the part before the comma, e.g. "I,1:2000" gives "I". A null
            // text falls back to "I".
            if (strScaleChar == null) strScaleChar = "I";
            // Only the region code, year and category are checked for emptiness; the region name
            // may be blank.
            if (string.IsNullOrEmpty(strXzqCode))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择行政区代码及行政区名称");
                return;
            }
            if (string.IsNullOrEmpty(strYear))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择成果输出年份");
                return;
            }
            if (string.IsNullOrEmpty(comboBoxEditCategorys.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择成果输出类别");
                return;
            }

            //遍历表格，获取选中图层信息
            List<string> lstSelLyrName = new List<string>();
            // nSelCount counts checked rows, while lstSelLyrName keeps each name once.
            int nSelCount = 0;
            int nTableRowsCount = m_dt == null ? 0 : m_dt.Rows.Count;
            for (int i = 0; i < nTableRowsCount; i++)
            {
                // Every check cell holds a bool, because GetLyrTable and all selection handlers
                // write true or false, so the cast does not meet DBNull.
                bool bSel = (bool)m_dt.Rows[i][COLNAME_SEL];
                string strLyrName = m_dt.Rows[i][COLNAME_LYRNAME].ToString();

                if (bSel == true)
                {
                    if (!lstSelLyrName.Contains(strLyrName))
                    {
                        lstSelLyrName.Add(strLyrName);
                    }
                    nSelCount++;
                }
            }

            if(nSelCount == 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请选择汇交成果图层");
                return;
            }

            //将选中的图层在配置文件中的export属性设置为“1”，其余为“0”
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps Load from fetching external DTDs or entities named in the
            // config.
            doc.XmlResolver = null;
            try
            {
                doc.Load(m_strVCTCfg);
            }
            catch
            {
                DebugTool.yDebugStrTime("打开配置文件失败失败！");
                return;
            }
            // Every layer node under every VctConv category has its export flag set by name, so a
            // layer listed in several categories gets the same flag in all of them.
            XmlNodeList vctConvs = doc.SelectNodes("GisDoc/VctConv");
            if (vctConvs.Count == 0)
            {
                DebugTool.yDebugStrTime("获取VctConv节点失败...");
                return;
            }
            foreach (XmlNode vctConv in vctConvs)
            {
                if (vctConv == null || !vctConv.HasChildNodes)
                    continue;

                //获取第一级子节点
                XmlNodeList lyrNodes = vctConv.ChildNodes;
                foreach (XmlNode lyrNode in lyrNodes)
                {
                    if (lyrNode == null || lyrNode.Attributes == null) continue;
                    // Each layer node is expected to carry feature and export attributes.
                    if (lstSelLyrName.Contains(lyrNode.Attributes["feature"].Value))
                    {
                        lyrNode.Attributes["export"].Value = "1";
                    }
                    else
                    {
                        lyrNode.Attributes["export"].Value = "0";
                    }
                }
            }
            // Saving the flags lets GetLyrTable preselect the same layers next time. The file is
            // written before vecInfo is built, so the config changes even if the caller later
            // discards the result.
            doc.Save(m_strVCTCfg);
            //比例尺的分母
            int nScaleM = GetScaleMFromScale(comboBoxEditScale.Text);
            vecInfo = new VectorInfo();
            // EditValue holds the OutPutVecType that Init passed as the item value.
            vecInfo.OutType = (OutPutVecType)radioGroupDataType.EditValue;
            // Padded to twelve digits with zeros, e.g. "420102" becomes "420102000000".
            vecInfo.XzqCode = strXzqCode.PadRight(12, '0');
            vecInfo.XzqName = strXzqName;
            vecInfo.Year = strYear;
            vecInfo.strScaleChar = strScaleChar;
            vecInfo.IsAddDh = checkEditAddDh.Checked;
            vecInfo.Category = comboBoxEditCategorys.Text;
            vecInfo.lstLyrName = lstSelLyrName;
            vecInfo.bAllFlds = checkEditAllFlds.Checked;
            vecInfo.strCfgPath = m_strVCTCfg;
            vecInfo.nScaleM = nScaleM;
            vecInfo.bNoTopoReg2Arc = checkEditNoTopoReg2Arc.Checked;
            vecInfo.bUseInnerBSM = checkEditUseInnerBSM.Checked;
            vecInfo.bTopoDLTBandZD = checkEditTopoDLTBandZD.Checked;
            vecInfo.bWriteRepresentation = checkEditWriteRepresentation.Checked;
            // For SHAPE this is the folder set by ResetOutPutPath; for the other formats it is the
            // file or folder path shown in the box.
            vecInfo.strOutputPath = this.buttonEditSavePath.Text;

            int nLyrCount = m_dt.Rows.Count;
            // All rows are recorded, checked or not. Names are unique because GetLyrTable builds
            // rows from dictionary keys, so Add meets no duplicate.
            dicLyr_SavePath = new Dictionary<string, string>();
            //根据类型，获取图层的位置信息
            for (int i = 0; i < nLyrCount; i++)
            {
                //图层名称
                string strLyrName = m_dt.Rows[i][COLNAME_LYRNAME].ToString();
                //输出路径
                string strOutPutPath = m_dt.Rows[i]["输出路径"].ToString();

                dicLyr_SavePath.Add(strLyrName, strOutPutPath);
            }
            // Setting DialogResult closes a modally shown form, after which the caller reads
            // vecInfo and dicLyr_SavePath.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// 获取配置文件中所有的图层名称（只接受单投）
        /// </summary>
        /// <param name="strConfigPath">配置文件路径</param>
        /// <returns>所有矢量的图层名称</returns>
        public DataTable GetLyrTable(string strConfigPath)
        {
            //获取空间参照系信息
            SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(m_mapOut, "行政区", true);
            // The region layer supplies the spatial reference name shown on every row. Without it
            // no table is built and Init reports a failure.
            if (sfcls == null)
            {
                DebugTool.yDebugStrTime("获取行政区图层失败！");
                return null;
            }
            string strSrsName = sfcls.GDataBase.SpatialRefMng.Get(sfcls.SrID).SRSName;
            DataTable dt = new DataTable();
            // Column order matters, because Init sizes the grid columns by index.
            dt.Columns.Add(COLNAME_SEL, typeof(bool));
            dt.Columns.Add(COLNAME_LYRNAME);
            dt.Columns.Add("目的名称");
            dt.Columns.Add("空间参照系");
            dt.Columns.Add("输出路径");

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(strConfigPath);
            }
            catch
            {
                DebugTool.yDebugStrTime("打开配置文件失败失败！");
                return null;
            }

            string strFeature = "";
            string strTableName = "";
            string strExport = "";

            // dicLyrNames keeps the first target table name seen for each feature across all
            // categories. lstSelLyrName holds the features flagged export="1" in any category.
            Dictionary<string, string> dicLyrNames = new Dictionary<string, string>();
            List<string> lstSelLyrName = new List<string>();
            XmlNodeList vctConvs = doc.SelectNodes("GisDoc/VctConv");
            foreach (XmlNode vctConv in vctConvs)
            {
                if (vctConv == null)
                    continue;
                if (!vctConv.HasChildNodes)
                    continue;

                //获取第一级子节点
                XmlNodeList lyrNodes = vctConv.ChildNodes;
                foreach (XmlNode lyrNode in lyrNodes)
                {
                    if (lyrNode == null || lyrNode.Attributes == null)
                        continue;
                    strFeature = lyrNode.Attributes["feature"].Value.ToString();
                    strTableName = lyrNode.Attributes["tablename"].Value.ToString();
                    strExport = lyrNode.Attributes["export"].Value.ToString();

                    if (!string.IsNullOrEmpty(strExport) && strExport == "1")
                    {
                        if (!lstSelLyrName.Contains(strFeature))
                        {
                            lstSelLyrName.Add(strFeature);
                        }
                    }

                    // Features with an empty name or table name get no row, though their export
                    // flag was already recorded above.
                    if (string.IsNullOrEmpty(strFeature) || string.IsNullOrEmpty(strTableName))
                        continue;
                    if (!dicLyrNames.ContainsKey(strFeature))
                    {
                        dicLyrNames.Add(strFeature, strTableName);
                    }
                }
            }

            // Rows follow the order in which features first appear in the config. The output path
            // column is left empty for ResetOutPutPath to fill.
            foreach (string key in dicLyrNames.Keys)
            {
                DataRow row = dt.NewRow();
                if (lstSelLyrName.Contains(key))
                {
                    row[COLNAME_SEL] = true;
                }
                else
                {
                    row[COLNAME_SEL] = false;
                }

                row[COLNAME_LYRNAME] = key;
                row["目的名称"] = dicLyrNames[key];
                row["空间参照系"] = strSrsName;
                dt.Rows.Add(row);
            }

            return dt;
        }

        /// <summary>
        /// 我自己封装的消息提示框，方便修改
        /// </summary>
        /// <param name="strMsg"></param>
        private DialogResult MyMessageBox(string strMsg)
        {
            return (DevExpress.XtraEditors.XtraMessageBox.Show(strMsg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation));
        }


        /// <summary>
        /// 选择分类后，自动选择该分类下的图层完成对图层的输出识别
        /// </summary>
        private void comboBoxEditCategorys_TextChanged(object sender, EventArgs e)
        {
            // Rereads the config on each text change, so categories added by BtnSave_Click are
            // found.
            if (m_dt == null || m_dt.Rows.Count == 0) return;

            string strSelCategory = comboBoxEditCategorys.Text;

            //获取配置文件中该分类下对应的成果
            List<string> listLyrNames = new List<string>();
            listLyrNames.Clear();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(m_strVCTCfg);
            }
            catch
            {
                DebugTool.yDebugStrTime("读取xml配置失败。");
                return;
            }
            XmlNodeList nodeLists = doc.SelectNodes("GisDoc/VctConv");
            if (nodeLists == null)
            {
                MyMessageBox("获取VctConv节点列表失败！");
                return;
            }
            try
            {
                foreach (XmlNode node in nodeLists)
                {
                    // Only element nodes are examined, so comments and text in the config are
                    // skipped.
                    if (!(node is XmlElement)) continue;
                    // A VctConv without a category, or a layer without a feature, ends the handler
                    // and leaves the current selection as it was.
                    if (node.Attributes["category"] == null)
                    {
                        MyMessageBox("缺少category节点！");
                        return;
                    }
                    if (node.Attributes["category"].Value == null)
                    {
                        MyMessageBox("category节点的值为空！");
                        return;
                    }

                    if (node.Attributes["category"].Value.ToString() == strSelCategory)
                    {
                        XmlNodeList childns = node.ChildNodes;
                        foreach (XmlNode child in childns)
                        {
                            if (!(child is XmlElement)) continue;
                            if (child.Attributes["feature"] == null)
                            {
                                MyMessageBox("缺少feature节点！");
                                return;
                            }
                            if (child.Attributes["feature"].Value == null)
                            {
                                MyMessageBox("feature节点的值为空！");
                                return;
                            }

                            string strFeature = child.Attributes["feature"].Value.ToString();
                            if (!listLyrNames.Contains(strFeature))
                                listLyrNames.Add(strFeature);

                        }
                    }
                }
            }
            catch
            {
                MyMessageBox("读取配置失败！");
                return;
            }
            int nLyrCount = m_dt.Rows.Count;
            if (m_dt == null || nLyrCount == 0)
            {
                return;
            }
            else
            {
                // Rows whose layer name is in the chosen category are checked and all others
                // cleared, e.g. a category listing A and B checks rows A and B only. Text matching
                // no category clears every row.
                for (int i = 0; i < nLyrCount; i++)
                {
                    if (listLyrNames.Contains(m_dt.Rows[i][COLNAME_LYRNAME] as string))
                    {
                        m_dt.Rows[i][COLNAME_SEL] = true;
                    }
                    else
                    {
                        m_dt.Rows[i][COLNAME_SEL] = false;
                    }
                }
            }
        }

        /// <summary>
        /// 点击全选按钮
        /// </summary>
        private void simpleButtonSelectAll_Click(object sender, EventArgs e)//全选
        {
            SelectAll();
        }

        /// <summary>
        /// Checks every row; called by the select-all button and at the end of Load.
        /// </summary>
        private void SelectAll()
        {
            if (m_dt == null || (m_dt != null && m_dt.Rows.Count <= 0))
            {
                return;
            }
            int nRowCount = m_dt.Rows.Count;
            for (int i = 0; i < nRowCount; i++)
            {
                m_dt.Rows[i][COLNAME_SEL] = true;
            }
        }

        /// <summary>
        /// 点击反选按钮
        /// </summary>
        private void simpleButtonSelectOpposite_Click(object sender, EventArgs e)//反选
        {
            if (m_dt == null || m_dt.Rows.Count == 0)
            {
                return;
            }
            else
            {
                int nRowCount = m_dt.Rows.Count;
                bool bSel;
                for (int i = 0; i < nRowCount; i++)
                {
                    // Flips each row's check, so checked rows become unchecked and the reverse.
                    bSel = (bool)m_dt.Rows[i][COLNAME_SEL];
                    m_dt.Rows[i][COLNAME_SEL] = !bSel;
                }
            }
        }

        /// <summary>
        /// 点击清空按钮
        /// </summary>
        private void simpleButtonSelectNull_Click(object sender, EventArgs e)//清空选择
        {
            if (m_dt == null || m_dt.Rows.Count == 0)
            {
                return;
            }
            else
            {
                int nRowCount = m_dt.Rows.Count;
                for (int i = 0; i < nRowCount; i++)
                {
                    m_dt.Rows[i][COLNAME_SEL] = false;
                }
            }
        }

        /// <summary>
        /// 点击保存自定义内容
        /// </summary>
        private void BtnSave_Click(object sender, EventArgs e)//保存
        {
            // A custom category needs a non-blank name that is not already in the combo.
            if (string.IsNullOrEmpty(textEditSave.Text) || string.IsNullOrWhiteSpace(textEditSave.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请输入自定义名称");
                return;
            }
            if (comboBoxEditCategorys.Properties.Items.Contains(textEditSave.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("已存在该自定义选项，请重新自定义！");
                return;
            }
            //保存数据到xml
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(m_strVCTCfg);
            }
            catch
            {
                DebugTool.yDebugStrTime("打开配置文件失败失败！");
                return;
            }
            //创建节点
            XmlNode root = doc.SelectSingleNode("GisDoc");
            // The new VctConv gets the typed name as its category and a fixed datamark of
            // LANDUSE.VCT, whichever categories the checked layers come from.
            XmlElement xeName = doc.CreateElement("VctConv");
            XmlElement xesun = doc.CreateElement("Layer");

            xeName.SetAttribute("category", textEditSave.Text);
            xeName.SetAttribute("datamark", "LANDUSE.VCT");

            List<string> listLyrName = new List<string>();
            List<string> elFeature = new List<string>();//定义一个存储已添加图层名称的list
            // Returns before anything is saved when there is no layer table.
            if (m_dt == null) return;
            int nLyrCount = m_dt.Rows.Count;
            for (int i = 0; i < nLyrCount; i++)
            {
                bool bSel = (bool)m_dt.Rows[i][COLNAME_SEL];
                string strLyrName = m_dt.Rows[i][COLNAME_LYRNAME].ToString();
                if (bSel == true)
                {
                    if (!listLyrName.Contains(strLyrName))
                        listLyrName.Add(strLyrName);
                }
            }
            elFeature.Clear();
            XmlNodeList xnl = doc.SelectNodes("GisDoc/VctConv");
            // Walks every category and clones the first layer node met for each checked feature.
            // Each feature therefore appears once in the new category, with that first node's
            // attributes, including its export flag.
            foreach (XmlNode node in xnl)
            {
                if (node == null || node.Attributes == null)
                    continue;

                if (!node.HasChildNodes)
                    continue;

                //获取第一级子节点
                XmlNodeList childns = node.ChildNodes;
                foreach (XmlNode childn in childns)
                {
                    if (childn == null || childn.Attributes == null)
                        continue;
                    //转换为XmlElement类型
                    XmlElement features = childn as XmlElement;
                    //得到节点的feature属性
                    string feature = features.Attributes["feature"].Value.ToString();
                    if (listLyrName.Contains(feature))
                    {
                        if (!elFeature.Contains(feature))
                        {
                            xesun = childn.Clone() as XmlElement;
                            xeName.AppendChild(xesun);
                            elFeature.Add(feature);
                        }
                    }
                }
            }
            // The new category is appended after the existing ones and saved. Adding it to the
            // combo makes it selectable at once without rereading the config.
            root.AppendChild(xeName);

            doc.Save(m_strVCTCfg);
            comboBoxEditCategorys.Properties.Items.Add(textEditSave.Text);
            DevExpress.XtraEditors.XtraMessageBox.Show("自定义保存完毕！");
        }

        /// <summary>
        /// 从工程文件中获取比例尺信息
        /// </summary>
        /// <param name="strDocPath"></param>
        /// <returns></returns>
        private string GetScaleFromDoc(string strDocPath)
        {
            // Returns null when there is no project path or file, or when the file has no
            // datacenter/root/subnode/Extend/比例尺 node; otherwise returns that node's text, which
            // Load puts into the scale combo.
            if (strDocPath == null) return null;

            if (!File.Exists(strDocPath)) return null;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(strDocPath);

            XmlNode node = xmlDoc.SelectSingleNode("datacenter/root/subnode/Extend/比例尺");
            if (node == null)
                return null;

            return node.InnerText;
        }

        /// <summary>
        /// Parses the denominator after the first colon, e.g. "I,1:2000" splits into "I,1" and
        /// "2000" and gives 2000. Null, text without a colon, or a non-number gives 0.
        /// </summary>
        private int GetScaleMFromScale(string strScale)
        {
            if (strScale == null) return 0;

            string[] strs = strScale.Split(new char[] { ':' });
            if (strs.Length < 2) return 0;

            int nMValue = 0;
            int.TryParse(strs[1], out nMValue);
            return nMValue;

        }

        /// <summary>
        /// Returns the text before the first comma, e.g. "I,1:2000" gives "I"; text without a comma
        /// is returned whole.
        /// </summary>
        private string GetScaleCharFromScale(string strScale)
        {
            if (strScale == null) return null;
            string[] strs = strScale.Split(new char[] { ',' });
            if (strs.Length < 1)
                return null;
            return strs[0];
        }

        #endregion

        /// <summary>
        /// Reads the value of the selected radio item. The group holding region, year, scale, map
        /// sheet and option boxes is shown only for VCT3.0, then the paths are rebuilt for the new
        /// format.
        /// </summary>
        private void radioGroupDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool bIsVct = (this.radioGroupDataType.Properties.Items[this.radioGroupDataType.SelectedIndex].Value).Equals(OutPutVecType.VCT3);
            this.groupControl3.Visible = bIsVct;

            this.ResetOutPutPath();
        }

        /// <summary>
        /// Builds the default output location from the format, year, scale letter and region code
        /// through OutPutDirManager. It writes that location to the save path box and, for SHAPE,
        /// to each grid row; Load and the format, scale, year and region code handlers all call it.
        /// </summary>
        private void ResetOutPutPath()
        {
            string strScaleChar = GetScaleCharFromScale(this.comboBoxEditScale.Text);
            if (strScaleChar == null) strScaleChar = "I";

            string strDataMark = OutPutCommonOper.GetVctdatamark(m_strVCTCfg,this.comboBoxEditCategorys.Text);
            // Returns without changing any path when the selected category has no datamark in the
            // config.
            if (strDataMark == null) return;

            // Drops the extension, e.g. "LANDUSE.VCT" becomes "LANDUSE".
            if (strDataMark.Contains('.'))
                strDataMark = strDataMark.Substring(0, strDataMark.LastIndexOf('.'));

            string strMDBPath = null;
            string strSHPPath = null;
            string strVCTPath = null;
            string strGDBPath = null;

            string strMapSheet = this.textEditMapSheet.Text;

            string strSHPMark = "SHP";
            string strGDBMark = "GDB";
            string strMDBName = "LANDUSE.mdb";
            string strVctName = "LANDUSE.vct";
            // Map sheet output uses the TF names and stores the sheet number in
            // OutPutDirManager.StrSheetCode before any path is built.
            if(bOutputByTF == true)
            {
                OutPutDirManager.StrSheetCode = strMapSheet;

                strSHPMark = "TFSHP";
                strGDBMark = "TFGDB";
                strMDBName = "TFLANDUSE.mdb";
                strVctName = "TFLANDUSE.vct";
            }

            // Only the path for the selected format is computed and the others stay null. SHAPE
            // and FileGDB get folders; VCT3 and MDB get file paths.
            if ((this.radioGroupDataType.Properties.Items[this.radioGroupDataType.SelectedIndex].Value).Equals(OutPutVecType.FileGDB))
            {
                strGDBPath = OutPutDirManager.GetFolderpathByMark(strGDBMark,this.textEditYear.Text,strScaleChar,this.textEditXzqCode.Text,"");
            }
            else if ((this.radioGroupDataType.Properties.Items[this.radioGroupDataType.SelectedIndex].Value).Equals(OutPutVecType.SHAPE))
            {
                strSHPPath = OutPutDirManager.GetFolderpathByMark(strSHPMark, this.textEditYear.Text, strScaleChar, this.textEditXzqCode.Text, "");
            }
            else if((this.radioGroupDataType.Properties.Items[this.radioGroupDataType.SelectedIndex].Value).Equals(OutPutVecType.VCT3))
            {
                strVCTPath = OutPutDirManager.GetFilePathbyFileName(strVctName, this.textEditYear.Text,strScaleChar,this.textEditXzqCode.Text,"");
            }
            else if((this.radioGroupDataType.Properties.Items[this.radioGroupDataType.SelectedIndex].Value).Equals(OutPutVecType.MDB))
            {
                strMDBPath = OutPutDirManager.GetFilePathbyFileName(strMDBName, this.textEditYear.Text, strScaleChar, this.textEditXzqCode.Text, "");
            }

            if (this.m_dt != null && this.m_dt.Rows.Count > 0)
            {
                switch (((OutPutVecType)this.radioGroupDataType.Properties.Items[this.radioGroupDataType.SelectedIndex].Value))
                {
                    case OutPutVecType.SHAPE:
                        {
                            for (int i = 0; i < m_dt.Rows.Count; i++)
                            {
                                string strLyrName = m_dt.Rows[i][COLNAME_LYRNAME].ToString();
                                string strTargetName = m_dt.Rows[i]["目的名称"].ToString();
                                string strOutPutPath = null;

                                // Each layer gets folder\target.shp, e.g. folder X and target name
                                // DLTB give X\DLTB.shp.
                                strOutPutPath = strSHPPath + @"\" + strTargetName + ".shp";
                                m_dt.Rows[i]["输出路径"] = strOutPutPath;
                            }

                            this.gridControl1.DataSource = m_dt;
                            this.buttonEditSavePath.Text = strSHPPath;
                            // The box is disabled for SHAPE because each layer already has its own
                            // path in the grid.
                            this.buttonEditSavePath.Enabled = false;
                        }
                        break;
                    case OutPutVecType.MDB:
                        {
                            // These formats write one file or database, so per-layer paths are
                            // cleared and the box is enabled again.
                            for (int i = 0; i < m_dt.Rows.Count; i++)
                            {
                                m_dt.Rows[i]["输出路径"] = null;
                            }
                            this.buttonEditSavePath.Text = strMDBPath;
                            this.buttonEditSavePath.Enabled = true;
                        }
                        break;
                    // VCT2 is not among the radio items added in Init, but it would share the VCT3
                    // branch.
                    case OutPutVecType.VCT2:
                    case OutPutVecType.VCT3:
                        {
                            //设置图层输出路径为null
                            for (int i = 0; i < m_dt.Rows.Count; i++)
                            {
                                m_dt.Rows[i]["输出路径"] = null;
                            }
                            this.buttonEditSavePath.Text = strVCTPath;
                            this.buttonEditSavePath.Enabled = true;
                        }
                        break;
                    case OutPutVecType.FileGDB:
                        {
                            //设置图层输出路径为null
                            for (int i = 0; i < this.m_dt.Rows.Count; i++)
                            {
                                m_dt.Rows[i]["输出路径"] = null;
                            }
                            this.buttonEditSavePath.Text = strGDBPath;
                            this.buttonEditSavePath.Enabled = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Offers a save dialog for the output location. The cases follow the radio index order
        /// from Init: index 0 sets no filter, and any index beyond 3 returns without showing the
        /// dialog.
        /// </summary>
        private void buttonEditSavePath_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "选择成果保存路径";
            switch (this.radioGroupDataType.SelectedIndex)
            {
                case 0:
                    break;
                case 1:
                    {
                        saveFileDialog.Filter = @"地理数据库(*.mdb)|*.mdb";
                    }
                    break;
                case 2:
                case 3:
                    {
                        saveFileDialog.Filter = @"地理数据库(*.VCT)|*.VCT";
                    }
                    break;
                default:
                    return;
            }
            if(saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.buttonEditSavePath.Text = saveFileDialog.FileName;
            }
        }

        /// <summary>
        /// Scale, year and region code all feed the output path, so a change to any of them
        /// rebuilds it.
        /// </summary>
        private void comboBoxEditScale_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ResetOutPutPath();
        }

        private void textEditYear_EditValueChanged(object sender, EventArgs e)
        {
            this.ResetOutPutPath();
        }
        private void textEditXzqCode_EditValueChanged(object sender, EventArgs e)
        {
            this.ResetOutPutPath();
        }

        #region =======界面设计区==========
        /// <summary>
        /// Controls created and laid out by InitializeComponent.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton btnOutPut;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.RadioGroup radioGroupDataType;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditCategorys;
        private DevExpress.XtraEditors.GroupControl groupControl4;
        private System.Windows.Forms.TextBox textBox1;
        private DevExpress.XtraEditors.GroupControl groupControl5;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.SimpleButton simpleButtonSelectAll;
        private DevExpress.XtraEditors.SimpleButton simpleButtonSelectOpposite;
        private DevExpress.XtraEditors.SimpleButton simpleButtonSelectNull;
        private DevExpress.XtraEditors.SimpleButton BtnSave;
        private DevExpress.XtraEditors.TextEdit textEditSave;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.GroupControl groupControl3;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.TextEdit textEditMapSheet;
        private DevExpress.XtraEditors.CheckEdit checkEditWriteRepresentation;
        private DevExpress.XtraEditors.CheckEdit checkEditTopoDLTBandZD;
        private DevExpress.XtraEditors.CheckEdit checkEditUseInnerBSM;
        private DevExpress.XtraEditors.CheckEdit checkEditNoTopoReg2Arc;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditScale;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.CheckEdit checkEditAllFlds;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.CheckEdit checkEditAddDh;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.TextEdit textEditYear;
        private DevExpress.XtraEditors.TextEdit textEditXzqName;
        private DevExpress.XtraEditors.TextEdit textEditXzqCode;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        /// <summary>
        /// Read-only box holding the output path that ResetOutPutPath fills and btnOutPut_Click
        /// copies into vecInfo.
        /// </summary>
        private DevExpress.XtraEditors.TextEdit buttonEditSavePath;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.PanelControl panelControlGroup;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer component container together with the form.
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
        /// Creates and lays out the controls and wires the handlers for Output, the format radio,
        /// category text changes, scale, year and region code changes, the custom save, the three
        /// selection buttons, and Load. The cancel button closes the form with DialogResult.Cancel.
        /// The scale combo starts at "I,1:2000" with typing disabled, and the map sheet box is
        /// read-only.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOutPut = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.radioGroupDataType = new DevExpress.XtraEditors.RadioGroup();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.BtnSave = new DevExpress.XtraEditors.SimpleButton();
            this.textEditSave = new DevExpress.XtraEditors.TextEdit();
            this.comboBoxEditCategorys = new DevExpress.XtraEditors.ComboBoxEdit();
            this.groupControl4 = new DevExpress.XtraEditors.GroupControl();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.groupControl5 = new DevExpress.XtraEditors.GroupControl();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.simpleButtonSelectAll = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonSelectOpposite = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonSelectNull = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.groupControl3 = new DevExpress.XtraEditors.GroupControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.textEditMapSheet = new DevExpress.XtraEditors.TextEdit();
            this.checkEditWriteRepresentation = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditTopoDLTBandZD = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditUseInnerBSM = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditNoTopoReg2Arc = new DevExpress.XtraEditors.CheckEdit();
            this.comboBoxEditScale = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditAllFlds = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditAddDh = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.textEditYear = new DevExpress.XtraEditors.TextEdit();
            this.textEditXzqName = new DevExpress.XtraEditors.TextEdit();
            this.textEditXzqCode = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.buttonEditSavePath = new DevExpress.XtraEditors.TextEdit();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.panelControlGroup = new DevExpress.XtraEditors.PanelControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroupDataType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditSave.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditCategorys.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl4)).BeginInit();
            this.groupControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl5)).BeginInit();
            this.groupControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl3)).BeginInit();
            this.groupControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditMapSheet.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditWriteRepresentation.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTopoDLTBandZD.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUseInnerBSM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditNoTopoReg2Arc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditScale.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAllFlds.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAddDh.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditYear.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditXzqName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditXzqCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditSavePath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlGroup)).BeginInit();
            this.panelControlGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOutPut
            // 
            this.btnOutPut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOutPut.Location = new System.Drawing.Point(569, 484);
            this.btnOutPut.Name = "btnOutPut";
            this.btnOutPut.Size = new System.Drawing.Size(75, 23);
            this.btnOutPut.TabIndex = 28;
            this.btnOutPut.Text = "输出";
            this.btnOutPut.Click += new System.EventHandler(this.btnOutPut_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(650, 484);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 29;
            this.btnCancel.Text = "取消";
            // 
            // groupControl1
            // 
            this.groupControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.groupControl1.Controls.Add(this.radioGroupDataType);
            this.groupControl1.Location = new System.Drawing.Point(3, 42);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(421, 54);
            this.groupControl1.TabIndex = 31;
            this.groupControl1.Text = "汇交矢量成果格式：";
            // 
            // radioGroupDataType
            // 
            this.radioGroupDataType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.radioGroupDataType.Location = new System.Drawing.Point(2, 23);
            this.radioGroupDataType.Name = "radioGroupDataType";
            this.radioGroupDataType.Size = new System.Drawing.Size(414, 25);
            this.radioGroupDataType.TabIndex = 24;
            this.radioGroupDataType.SelectedIndexChanged += new System.EventHandler(this.radioGroupDataType_SelectedIndexChanged);
            // 
            // groupControl2
            // 
            this.groupControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl2.Controls.Add(this.BtnSave);
            this.groupControl2.Controls.Add(this.textEditSave);
            this.groupControl2.Controls.Add(this.comboBoxEditCategorys);
            this.groupControl2.Location = new System.Drawing.Point(430, 41);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(311, 55);
            this.groupControl2.TabIndex = 32;
            this.groupControl2.Text = "选择汇交成果数据:";
            // 
            // BtnSave
            // 
            this.BtnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnSave.Location = new System.Drawing.Point(231, 27);
            this.BtnSave.Name = "BtnSave";
            this.BtnSave.Size = new System.Drawing.Size(75, 23);
            this.BtnSave.TabIndex = 2;
            this.BtnSave.Text = "自定义保存";
            this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
            // 
            // textEditSave
            // 
            this.textEditSave.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditSave.Location = new System.Drawing.Point(139, 28);
            this.textEditSave.Name = "textEditSave";
            this.textEditSave.Size = new System.Drawing.Size(86, 20);
            this.textEditSave.TabIndex = 1;
            // 
            // comboBoxEditCategorys
            // 
            this.comboBoxEditCategorys.AllowDrop = true;
            this.comboBoxEditCategorys.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxEditCategorys.Location = new System.Drawing.Point(11, 28);
            this.comboBoxEditCategorys.Name = "comboBoxEditCategorys";
            this.comboBoxEditCategorys.Properties.AllowFocused = false;
            this.comboBoxEditCategorys.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditCategorys.Size = new System.Drawing.Size(107, 20);
            this.comboBoxEditCategorys.TabIndex = 0;
            this.comboBoxEditCategorys.TextChanged += new System.EventHandler(this.comboBoxEditCategorys_TextChanged);
            // 
            // groupControl4
            // 
            this.groupControl4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl4.Controls.Add(this.textBox1);
            this.groupControl4.Location = new System.Drawing.Point(3, 5);
            this.groupControl4.Name = "groupControl4";
            this.groupControl4.ShowCaption = false;
            this.groupControl4.Size = new System.Drawing.Size(736, 31);
            this.groupControl4.TabIndex = 32;
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.ForeColor = System.Drawing.Color.Blue;
            this.textBox1.Location = new System.Drawing.Point(2, 2);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(732, 22);
            this.textBox1.TabIndex = 0;
            this.textBox1.Text = "说明：按照以下选择汇交要求生成矢量成果数据，生成的汇交成果目录和工程文件处于同一位置。\r\n";
            // 
            // groupControl5
            // 
            this.groupControl5.Controls.Add(this.gridControl1);
            this.groupControl5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupControl5.Location = new System.Drawing.Point(2, 28);
            this.groupControl5.Name = "groupControl5";
            this.groupControl5.ShowCaption = false;
            this.groupControl5.Size = new System.Drawing.Size(726, 205);
            this.groupControl5.TabIndex = 33;
            this.groupControl5.Text = "groupControl5";
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(2, 2);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(722, 201);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsMenu.EnableColumnMenu = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // simpleButtonSelectAll
            // 
            this.simpleButtonSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.simpleButtonSelectAll.Location = new System.Drawing.Point(9, 484);
            this.simpleButtonSelectAll.Name = "simpleButtonSelectAll";
            this.simpleButtonSelectAll.Size = new System.Drawing.Size(75, 23);
            this.simpleButtonSelectAll.TabIndex = 34;
            this.simpleButtonSelectAll.Text = "全选";
            this.simpleButtonSelectAll.Click += new System.EventHandler(this.simpleButtonSelectAll_Click);
            // 
            // simpleButtonSelectOpposite
            // 
            this.simpleButtonSelectOpposite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.simpleButtonSelectOpposite.Location = new System.Drawing.Point(90, 484);
            this.simpleButtonSelectOpposite.Name = "simpleButtonSelectOpposite";
            this.simpleButtonSelectOpposite.Size = new System.Drawing.Size(75, 23);
            this.simpleButtonSelectOpposite.TabIndex = 35;
            this.simpleButtonSelectOpposite.Text = "反选";
            this.simpleButtonSelectOpposite.Click += new System.EventHandler(this.simpleButtonSelectOpposite_Click);
            // 
            // simpleButtonSelectNull
            // 
            this.simpleButtonSelectNull.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.simpleButtonSelectNull.Location = new System.Drawing.Point(171, 484);
            this.simpleButtonSelectNull.Name = "simpleButtonSelectNull";
            this.simpleButtonSelectNull.Size = new System.Drawing.Size(75, 23);
            this.simpleButtonSelectNull.TabIndex = 36;
            this.simpleButtonSelectNull.Text = "清除";
            this.simpleButtonSelectNull.Click += new System.EventHandler(this.simpleButtonSelectNull_Click);
            // 
            // labelControl5
            // 
            this.labelControl5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelControl5.Location = new System.Drawing.Point(5, -1);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(48, 14);
            this.labelControl5.TabIndex = 41;
            this.labelControl5.Text = "输出路径";
            // 
            // groupControl3
            // 
            this.groupControl3.Controls.Add(this.labelControl6);
            this.groupControl3.Controls.Add(this.textEditMapSheet);
            this.groupControl3.Controls.Add(this.checkEditWriteRepresentation);
            this.groupControl3.Controls.Add(this.checkEditTopoDLTBandZD);
            this.groupControl3.Controls.Add(this.checkEditUseInnerBSM);
            this.groupControl3.Controls.Add(this.checkEditNoTopoReg2Arc);
            this.groupControl3.Controls.Add(this.comboBoxEditScale);
            this.groupControl3.Controls.Add(this.labelControl4);
            this.groupControl3.Controls.Add(this.checkEditAllFlds);
            this.groupControl3.Controls.Add(this.labelControl3);
            this.groupControl3.Controls.Add(this.checkEditAddDh);
            this.groupControl3.Controls.Add(this.labelControl2);
            this.groupControl3.Controls.Add(this.textEditYear);
            this.groupControl3.Controls.Add(this.textEditXzqName);
            this.groupControl3.Controls.Add(this.textEditXzqCode);
            this.groupControl3.Controls.Add(this.labelControl1);
            this.groupControl3.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupControl3.Location = new System.Drawing.Point(2, 2);
            this.groupControl3.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupControl3.Name = "groupControl3";
            this.groupControl3.Size = new System.Drawing.Size(730, 133);
            this.groupControl3.TabIndex = 39;
            this.groupControl3.Text = "请填写矢量成果数据相关信息:";
            // 
            // labelControl6
            // 
            this.labelControl6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl6.Location = new System.Drawing.Point(45, 97);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(40, 14);
            this.labelControl6.TabIndex = 44;
            this.labelControl6.Text = "图幅号:";
            // 
            // textEditMapSheet
            // 
            this.textEditMapSheet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textEditMapSheet.Location = new System.Drawing.Point(93, 98);
            this.textEditMapSheet.Name = "textEditMapSheet";
            this.textEditMapSheet.Properties.ReadOnly = true;
            this.textEditMapSheet.Size = new System.Drawing.Size(91, 20);
            this.textEditMapSheet.TabIndex = 43;
            // 
            // checkEditWriteRepresentation
            // 
            this.checkEditWriteRepresentation.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEditWriteRepresentation.Location = new System.Drawing.Point(556, 83);
            this.checkEditWriteRepresentation.Name = "checkEditWriteRepresentation";
            this.checkEditWriteRepresentation.Properties.Caption = "注记输出图形表现数据";
            this.checkEditWriteRepresentation.Size = new System.Drawing.Size(686, 19);
            this.checkEditWriteRepresentation.TabIndex = 42;
            // 
            // checkEditTopoDLTBandZD
            // 
            this.checkEditTopoDLTBandZD.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEditTopoDLTBandZD.Location = new System.Drawing.Point(365, 83);
            this.checkEditTopoDLTBandZD.Name = "checkEditTopoDLTBandZD";
            this.checkEditTopoDLTBandZD.Properties.Caption = "地类图斑与宗地整体构topo";
            this.checkEditTopoDLTBandZD.Size = new System.Drawing.Size(686, 19);
            this.checkEditTopoDLTBandZD.TabIndex = 41;
            // 
            // checkEditUseInnerBSM
            // 
            this.checkEditUseInnerBSM.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEditUseInnerBSM.EditValue = true;
            this.checkEditUseInnerBSM.Location = new System.Drawing.Point(556, 28);
            this.checkEditUseInnerBSM.Name = "checkEditUseInnerBSM";
            this.checkEditUseInnerBSM.Properties.Caption = "采用内部对象标识";
            this.checkEditUseInnerBSM.Size = new System.Drawing.Size(686, 19);
            this.checkEditUseInnerBSM.TabIndex = 40;
            // 
            // checkEditNoTopoReg2Arc
            // 
            this.checkEditNoTopoReg2Arc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEditNoTopoReg2Arc.EditValue = true;
            this.checkEditNoTopoReg2Arc.Location = new System.Drawing.Point(556, 56);
            this.checkEditNoTopoReg2Arc.Name = "checkEditNoTopoReg2Arc";
            this.checkEditNoTopoReg2Arc.Properties.Caption = "使用公共弧段表示区坐标";
            this.checkEditNoTopoReg2Arc.Size = new System.Drawing.Size(686, 19);
            this.checkEditNoTopoReg2Arc.TabIndex = 39;
            // 
            // comboBoxEditScale
            // 
            this.comboBoxEditScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.comboBoxEditScale.EditValue = "I,1:2000";
            this.comboBoxEditScale.Location = new System.Drawing.Point(263, 71);
            this.comboBoxEditScale.Name = "comboBoxEditScale";
            this.comboBoxEditScale.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditScale.Properties.Items.AddRange(new object[] {
            "A,1:1000000",
            "B,1:500000",
            "C,1:250000",
            "D,1:100000",
            "E,1:50000",
            "F,1:25000",
            "G,1:10000",
            "H,1:5000",
            "I,1:2000",
            "J,1:1000",
            "K,1:500"});
            this.comboBoxEditScale.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditScale.Size = new System.Drawing.Size(100, 20);
            this.comboBoxEditScale.TabIndex = 38;
            this.comboBoxEditScale.SelectedIndexChanged += new System.EventHandler(this.comboBoxEditScale_SelectedIndexChanged);
            // 
            // labelControl4
            // 
            this.labelControl4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl4.Location = new System.Drawing.Point(217, 70);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(40, 14);
            this.labelControl4.TabIndex = 36;
            this.labelControl4.Text = "比例尺:";
            // 
            // checkEditAllFlds
            // 
            this.checkEditAllFlds.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEditAllFlds.Location = new System.Drawing.Point(366, 56);
            this.checkEditAllFlds.Name = "checkEditAllFlds";
            this.checkEditAllFlds.Properties.Caption = "保留未配置字段";
            this.checkEditAllFlds.Size = new System.Drawing.Size(686, 19);
            this.checkEditAllFlds.TabIndex = 35;
            // 
            // labelControl3
            // 
            this.labelControl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl3.Location = new System.Drawing.Point(21, 40);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(64, 14);
            this.labelControl3.TabIndex = 34;
            this.labelControl3.Text = "行政区代码:";
            // 
            // checkEditAddDh
            // 
            this.checkEditAddDh.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEditAddDh.Location = new System.Drawing.Point(366, 28);
            this.checkEditAddDh.Name = "checkEditAddDh";
            this.checkEditAddDh.Properties.Caption = "添加带号";
            this.checkEditAddDh.Size = new System.Drawing.Size(686, 19);
            this.checkEditAddDh.TabIndex = 33;
            // 
            // labelControl2
            // 
            this.labelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl2.Location = new System.Drawing.Point(33, 70);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(52, 14);
            this.labelControl2.TabIndex = 32;
            this.labelControl2.Text = "成果年份:";
            // 
            // textEditYear
            // 
            this.textEditYear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textEditYear.Location = new System.Drawing.Point(93, 71);
            this.textEditYear.Name = "textEditYear";
            this.textEditYear.Size = new System.Drawing.Size(91, 20);
            this.textEditYear.TabIndex = 31;
            this.textEditYear.EditValueChanged += new System.EventHandler(this.textEditYear_EditValueChanged);
            // 
            // textEditXzqName
            // 
            this.textEditXzqName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textEditXzqName.Location = new System.Drawing.Point(263, 40);
            this.textEditXzqName.Name = "textEditXzqName";
            this.textEditXzqName.Size = new System.Drawing.Size(100, 20);
            this.textEditXzqName.TabIndex = 29;
            // 
            // textEditXzqCode
            // 
            this.textEditXzqCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textEditXzqCode.Location = new System.Drawing.Point(93, 41);
            this.textEditXzqCode.Name = "textEditXzqCode";
            this.textEditXzqCode.Size = new System.Drawing.Size(91, 20);
            this.textEditXzqCode.TabIndex = 28;
            this.textEditXzqCode.EditValueChanged += new System.EventHandler(this.textEditXzqCode_EditValueChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl1.Location = new System.Drawing.Point(193, 40);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(64, 14);
            this.labelControl1.TabIndex = 27;
            this.labelControl1.Text = "行政区名称:";
            // 
            // buttonEditSavePath
            // 
            this.buttonEditSavePath.Location = new System.Drawing.Point(58, 2);
            this.buttonEditSavePath.Name = "buttonEditSavePath";
            this.buttonEditSavePath.Properties.ReadOnly = true;
            this.buttonEditSavePath.Size = new System.Drawing.Size(664, 20);
            this.buttonEditSavePath.TabIndex = 42;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.labelControl5);
            this.panelControl1.Controls.Add(this.buttonEditSavePath);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl1.Location = new System.Drawing.Point(2, 2);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(726, 26);
            this.panelControl1.TabIndex = 43;
            // 
            // panelControlGroup
            // 
            this.panelControlGroup.Controls.Add(this.panelControl2);
            this.panelControlGroup.Controls.Add(this.groupControl3);
            this.panelControlGroup.Location = new System.Drawing.Point(3, 102);
            this.panelControlGroup.Name = "panelControlGroup";
            this.panelControlGroup.Size = new System.Drawing.Size(734, 372);
            this.panelControlGroup.TabIndex = 44;
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.groupControl5);
            this.panelControl2.Controls.Add(this.panelControl1);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl2.Location = new System.Drawing.Point(2, 135);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(730, 235);
            this.panelControl2.TabIndex = 0;
            // 
            // FormOutPutVector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(742, 519);
            this.Controls.Add(this.panelControlGroup);
            this.Controls.Add(this.simpleButtonSelectNull);
            this.Controls.Add(this.simpleButtonSelectOpposite);
            this.Controls.Add(this.simpleButtonSelectAll);
            this.Controls.Add(this.groupControl4);
            this.Controls.Add(this.groupControl2);
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOutPut);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FormOutPutVector";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.FormOutPutVector_Load);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radioGroupDataType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textEditSave.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditCategorys.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl4)).EndInit();
            this.groupControl4.ResumeLayout(false);
            this.groupControl4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl5)).EndInit();
            this.groupControl5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl3)).EndInit();
            this.groupControl3.ResumeLayout(false);
            this.groupControl3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditMapSheet.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditWriteRepresentation.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditTopoDLTBandZD.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUseInnerBSM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditNoTopoReg2Arc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditScale.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAllFlds.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAddDh.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditYear.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditXzqName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditXzqCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditSavePath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlGroup)).EndInit();
            this.panelControlGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
