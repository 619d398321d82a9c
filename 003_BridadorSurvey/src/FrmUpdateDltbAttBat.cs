/*
 * Fills many attribute fields of a chosen polygon layer in one run, taking values from other
 * polygon layers, from data-dictionary tables and from the year box. The Load handler fills six
 * layer combo boxes with the map's region layers, presets them by exact layer name, and builds
 * m_dt, the grid of field names with a checkbox each. btnOk_Click runs StartUpdateAttBat on a
 * worker thread inside FormProgress. The process environment variable "ThreadStatus" is the only
 * channel between the two: the worker overwrites it at each stage and the button shows its final
 * value afterwards. The worker first decides which checked fields can be written, then precomputes
 * slope and grade levels with PreDealGDPDJ, writes every record inside one batch, and renumbers
 * features with DealTBBH last.
 */
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Bridador.Survey
{
    /// <summary>
    /// 地类图斑属性批赋值窗口
    /// </summary>
    public partial class FrmUpdateDltbAttBat : HelpBaseForm
    {
        /// <summary>
        /// Only builds the controls; the layer lists and the grid are filled in the Load handler
        /// because both need the current map.
        /// </summary>
        public FrmUpdateDltbAttBat()
        {
            InitializeComponent();
        }

        //------------------------------私有成员-------------------------------------------//
        /// <summary>
        /// 地图控件对象
        /// </summary>
        private Map m_map = null;
        /// <summary>
        /// 待赋值属性表
        /// </summary>
        private DataTable m_dt = null;

        
        //------------------------------------------------------------------// 

        /// <summary>
        /// 窗口装载时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmUpdateDltbAttBat_Load(object sender, EventArgs e)
        {            
            // The year box starts at the current system year, but StartUpdateAttBat writes
            // whatever text the box holds when 赋值 is clicked, so the user may edit it first.
            DateTime dtNow = DateTime.Now;
            ///数据年份取系统年份
            this.txtSjnf.Text = dtNow.Year.ToString();

            ///获取当前地图文档
            this.m_map = BaseGlobalOper.bridadorGetCurMap(null);
            // Returning here leaves m_dt null, so btnOk_Click later returns at once and nothing
            // can be assigned until the form is reopened with a map.
            if (this.m_map == null)
            {
                XtraMessageBox.Show("请打开地图文档！");
                return;
            }

            //赋值combox
            List<MapLayer> lstLyr = new List<MapLayer>();
            // Collects the map's Normal layers into lstLyr; the list is then filtered by geometry
            // below.
            BaseMapOper.bridadorMapGetAllLayer(this.m_map, LayerType.Normal, ref lstLyr);
            // With no layers InitializeGrid is never called, so m_dt stays null and the OK button
            // does nothing.
            if (lstLyr != null && lstLyr.Count > 0)
            {
                int nLyrAll = lstLyr.Count;
                for (int nLayer = 0; nLayer < nLyrAll; ++nLayer)
                {
                    MapLayer mapLayer = lstLyr[nLayer];
                    // Only region (Reg) layers are offered, because every role on this form,
                    // target or reference, is a polygon layer.
                    if (mapLayer.GeometryType != MapGIS.GeoObjects.GeomType.Reg)
                    {
                        continue;
                    }

                    string strLyrName = mapLayer.Name;

                    // Each region layer goes into all six combo boxes, so any layer may be picked
                    // for any role, including the hidden cmbTdqsq, which nothing in this class
                    // reads.
                    this.cmbDltb.Properties.Items.Add(strLyrName);
                    this.cmbXzq.Properties.Items.Add(strLyrName);
                    this.cmbPdt.Properties.Items.Add(strLyrName);
                    this.cmbGddb.Properties.Items.Add(strLyrName);
                    this.cmbCzc.Properties.Items.Add(strLyrName);
                    this.cmbTdqsq.Properties.Items.Add(strLyrName);

                    // Names must match exactly to preset a combo; a role with no matching layer
                    // keeps empty text until the user picks one. cmbTdqsq is never preset.
                    if (strLyrName == "地类图斑")
                    {
                        ///地类图斑
                        this.cmbDltb.Text = strLyrName;
                    }
                    else if (strLyrName == "村级调查区")
                    {
                        ///行政区划线 
                        this.cmbXzq.Text = strLyrName;
                    }
                    else if (strLyrName == "坡度图")
                    {
                        ///坡度图
                        this.cmbPdt.Text = strLyrName;
                    }
                    else if (strLyrName == "耕地等别")
                    {
                        ///耕地等别 
                        this.cmbGddb.Text = strLyrName;
                    }
                    else if (strLyrName == "城镇村等用地")
                    {
                        ///城镇村等用地
                        this.cmbCzc.Text = strLyrName;
                    }
                }

                //赋值grid
                InitializeGrid();
            }
        }

        /// <summary>
        /// 属性表赋值
        /// </summary>
        private void InitializeGrid()
        {
            // Rebuilt from scratch each time; the column order set here matters because
            // InitializeGrid later addresses grid columns by position 0, 1 and 2.
            m_dt = new DataTable();

            //添加3列
            m_dt.Columns.Add("序号", typeof(String));
            // The Boolean column shows as the checkbox; StartUpdateAttBat and the three selection
            // buttons read and write it by the name "是否赋值".
            m_dt.Columns.Add("是否赋值", typeof(Boolean));
            m_dt.Columns.Add("字段名称", typeof(String));


            // Each name here must equal a case label in StartUpdateAttBat's switch; a name with no
            // matching case is silently ignored. All twelve names listed have a case.
            List<String> lstAttName = new List<String>();
            lstAttName.Add("图斑编号");
            lstAttName.Add("地类名称");
            lstAttName.Add("座落单位代码");
            lstAttName.Add("座落单位名称");

            // The order in this list only sets the order and sequence numbers in the grid; the
            // write order is fixed by the code in StartUpdateAttBat.
            lstAttName.Add("扣除地类系数");
            lstAttName.Add("耕地坡度级别");
            ///============================
            lstAttName.Add("图斑细化名称");
            lstAttName.Add("种植属性名称");
            lstAttName.Add("耕地等别");
            lstAttName.Add("城镇村属性码");
            lstAttName.Add("数据年份");
            lstAttName.Add("描述说明");

            int nFldCnt = lstAttName.Count;
            // Sequence numbers are one-based strings, so the first row shows "1" and the twelfth
            // "12".
            for(int nIndex = 0;nIndex < nFldCnt;++nIndex)
            {
                DataRow row = m_dt.NewRow();
                row["序号"] = (nIndex + 1).ToString();
                // Every field starts checked, so clicking 赋值 at once tries all twelve fields.
                row["是否赋值"] = true;
                row["字段名称"] = lstAttName[nIndex];

                m_dt.Rows.Add(row);
            }

            // Column menus and sorting are turned off so the field list keeps the fixed order
            // built above.
            this.gridViewFld.OptionsMenu.EnableColumnMenu = false;
            this.gridViewFld.OptionsCustomization.AllowSort = false;

            // Binding creates the grid columns from m_dt, so the per-column settings below must
            // come after this line.
            this.gridCtrlFld.DataSource = m_dt;

            // Only column 1, the checkbox, stays editable; the sequence and field-name columns are
            // read-only and no column can be moved.
            this.gridViewFld.Columns[0].OptionsColumn.AllowEdit = false;
            this.gridViewFld.Columns[0].OptionsColumn.AllowMove = false;
            this.gridViewFld.Columns[1].OptionsColumn.AllowMove = false;
            this.gridViewFld.Columns[2].OptionsColumn.AllowEdit = false;
            this.gridViewFld.Columns[2].OptionsColumn.AllowMove = false;


            // Sequence and checkbox columns are pinned at 40 and 60 pixels; BestFitColumns then
            // sizes the field-name column.
            this.gridViewFld.Columns[0].MinWidth = 40;
            this.gridViewFld.Columns[0].MaxWidth = 40;

            this.gridViewFld.Columns[1].MinWidth = 60;
            this.gridViewFld.Columns[1].MaxWidth = 60;

            this.gridViewFld.BestFitColumns();            
        }

        /// <summary>
        /// 赋值按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Nothing to do without a map or a filled field table; m_dt is null whenever the Load
            // handler returned early.
            if (this.m_map == null || this.m_dt == null || this.m_dt.Rows.Count <= 0)
            {
                return;
            }

            // The worker thread is created here and passed unstarted to FormProgress with the
            // title; ShowDialog blocks this handler until the progress form closes.
            Thread thTemp = new Thread(new ParameterizedThreadStart(this.StartUpdateAttBat));
            FormProgress frmProgress = new FormProgress("地类图斑属性赋值", thTemp, null);
            // Seeds the status text. If the worker returns early, before any later status is set,
            // for example when the target layer is empty, this same text is what the message box
            // shows.
            Environment.SetEnvironmentVariable("ThreadStatus", "正在执行地类图斑属性赋值...");
            frmProgress.ShowDialog();
            
            // Reads back whatever status the worker left last, such as "更新属性完成" after a full run.
            string strInfo = Environment.GetEnvironmentVariable("ThreadStatus");
            XtraMessageBox.Show(strInfo);
        }
                
        /// <summary>
        /// 开始赋值
        /// </summary>
        private void StartUpdateAttBat(object obj)
        {
            // Layer names are read from the combo boxes at run time, so the assignment uses
            // whatever the user selected before clicking.
            DebugTool.yDebugStr("开始赋地类图斑多个属性");

            String strDltbLyrName = this.cmbDltb.Text; ///地类图斑
            String strXzqLyrName = this.cmbXzq.Text; ///行政区划
            String strPdtLyrName = this.cmbPdt.Text; ///坡度图
            String strGddbLyrName = this.cmbGddb.Text; ///耕地等别
            String strCzcLyrName = this.cmbCzc.Text; ///城镇村等用地
            ///获取地类图斑要素类
            DebugTool.yDebugStr("获取地类图斑要素类");
            // The target feature class must exist and hold at least one feature; otherwise the run
            // ends with the status still at its initial text.
            SFeatureCls sfClsDltb = BaseMapOper.bridadorMapGetsfcls(m_map, strDltbLyrName, true);
            if (sfClsDltb == null || sfClsDltb.Count <= 0)
            {
                return;
            }
            MapGIS.GeoObjects.Att.Fields fldsDltb = sfClsDltb.Fields;
            if (fldsDltb == null)
            {
                return;
            }
            ///获取要赋值的字段索引
            DebugTool.yDebugStr("获取要赋值的字段索引");
            // IndexOf yields a negative index for a missing field; every index below later gates
            // whether its field can be written, so an absent field is skipped rather than failing.
            int nIndexTbbh = fldsDltb.IndexOf("图斑编号");
            int nIndexMsbs = fldsDltb.IndexOf("描述说明");
            int nIndexSldwdm = fldsDltb.IndexOf("座落单位代码");
            int nIndexSldwmc = fldsDltb.IndexOf("座落单位名称");
            int nIndexQsdwdm = fldsDltb.IndexOf("权属单位代码");
            int nIndexQsdwmc = fldsDltb.IndexOf("权属单位名称");
            int nIndexGdpdjb = fldsDltb.IndexOf("耕地坡度级别");
            int nIndexGddb = fldsDltb.IndexOf("耕地等别");
            int nIndexKcdlxs = fldsDltb.IndexOf("扣除地类系数");
            int nIndexCzcsxm = fldsDltb.IndexOf("城镇村属性码");
            int nIndexDlbm = fldsDltb.IndexOf("地类编码");
            int nIndexDlmc = fldsDltb.IndexOf("地类名称");

            int nIndexTbxhdm = fldsDltb.IndexOf("图斑细化代码");
            int nIndexTbxhmc = fldsDltb.IndexOf("图斑细化名称");

            int nIndexZzsxdm = fldsDltb.IndexOf("种植属性代码");
            int nIndexZzsxmc = fldsDltb.IndexOf("种植属性名称");
            int nIndexSjnf = fldsDltb.IndexOf("数据年份");

            int nIndexGdlx = fldsDltb.IndexOf("耕地类型");
            ///获取相关图层要素类
            DebugTool.yDebugStr("获取相关图层要素类");
            // Reference classes may come back null; their Fields then stay null below and every
            // field that depends on them is skipped.
            SFeatureCls sfClsXzq = BaseMapOper.bridadorMapGetsfcls(m_map, strXzqLyrName, true);
            SFeatureCls sfClsPdt = BaseMapOper.bridadorMapGetsfcls(m_map, strPdtLyrName, true);
            SFeatureCls sfClsGddb = BaseMapOper.bridadorMapGetsfcls(m_map, strGddbLyrName, true);
            SFeatureCls sfClsCzc = BaseMapOper.bridadorMapGetsfcls(m_map, strCzcLyrName, true);
            
            // Field positions inside the reference layers; they stay -1 unless the matching grid
            // row is checked and the field is found.
            int nIndexMsbsOfXzq = -1;
            int nIndexSlDwMc = -1;
            int nIndexSlDwDm = -1;

            int nIndexDj = -1;
            int nIndexPdj = -1;

            int nIndexCzc = -1;

            // Number of grid rows, twelve when built by InitializeGrid.
            int nCount = this.m_dt.Rows.Count;
            //============
            DataRow dtRow = null;
            bool bSelect = false;
            String strFldName = null;

            // One flag per grid field. A flag turns true only when its row is checked and every
            // field and source it needs exists; the write loop below tests only these flags.
            bool bFldBH = false;
            bool bFldSLDWDM = false;
            bool bFldSLDWMC = false;
            bool bFldMSBS = false;
            bool bFldGDPDJB = false;
            bool bFldGDDB = false;
            bool bFldKCDLXS = false;
            bool bFldCZCBM = false;

            bool bFldDLMC = false;
            bool bFldTBXHMC = false;
            bool bFldZZSXMC = false;
            bool bFldSJNF = false;

            //获取相关图层字段集合
            ///================
            Fields fldsXzq = null;
            Fields fldsPdt = null;
            Fields fldsGddb = null;
            Fields fldsCzc = null;
            DebugTool.yDebugStr("获取相关图层字段集合");
            // Fields are taken only from reference classes that exist and are not empty, so an
            // empty reference layer behaves like a missing one.
            if (sfClsXzq != null && sfClsXzq.Count > 0)
            {
                fldsXzq = sfClsXzq.Fields;
            }
            if (sfClsPdt != null && sfClsPdt.Count > 0)
            {
                fldsPdt = sfClsPdt.Fields;
            }
            if (sfClsGddb != null && sfClsGddb.Count > 0)
            {
                fldsGddb = sfClsGddb.Fields;
            }
            if (sfClsCzc != null && sfClsCzc.Count > 0)
            {
                fldsCzc = sfClsCzc.Fields;
            }
            ///=============================================================预处理工作
            /// 数据字典预处理
            Environment.SetEnvironmentVariable("ThreadStatus", "数据字典预处理...");
            DebugTool.yDebugStr("数据字典预处理");
            Hashtable hashTbxh = null;
            Hashtable hashZzsx = null;
            Hashtable hashDlbm = null;
            Dictionary<String, List<Double>> dicGdpdjb = new Dictionary<string, List<double>>();
            // The dictionary lookups need a connection string. Without one the three hashtables
            // stay null and dicGdpdjb stays empty, which later disables 地类名称, 图斑细化名称, 种植属性名称 and
            // 扣除地类系数.
            String strConn = BaseGlobalOper.bridadorGetCurConnectionStr(null);
            if (!string.IsNullOrWhiteSpace(strConn))
            {
                // Each hashtable maps a code to its name for one code type of the dictionary
                // table.
                CBaseDataDic objDic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", strConn);
                hashDlbm = objDic.GetDicCode_NameByCodeType("地类代码", null);  
                hashTbxh = objDic.GetDicCode_NameByCodeType("图斑细化类型", null);  
                hashZzsx = objDic.GetDicCode_NameByCodeType("实际种植情况", null);
                // Reads code and remark for the 坡度级别 code type, ordered by code; the remark
                // carries the two numbers used for 扣除地类系数.
                string strSqlTemp = string.Format("select 代码,备注 from BRIDADOR_DATADICTIONARY where 代码类型='{0}' order by 代码", "坡度级别");
                DataRow[] rowsGdpdj = objDic.GetDataRow(strSqlTemp);
                if (rowsGdpdj != null && rowsGdpdj.Length > 0)
                {
                    foreach(DataRow row in rowsGdpdj)
                    {
                        // Keys are the codes as strings, so they can be matched directly against
                        // the text of the 耕地坡度级别 field in the write loop.
                        string strKey = string.Format("{0}", row["代码"]);
                        string strValue = string.Format("{0}", row["备注"]);
                        // Rows with a blank remark are skipped, and for duplicate codes only the
                        // first row read is kept.
                        if (!string.IsNullOrWhiteSpace(strValue))
                        {
                            if (!dicGdpdjb.ContainsKey(strKey))
                            {
                                ///扣除地类系数
                                double dbStart = 0;
                                double dbEnd = 0;
                                List<double> listVal = new List<double>();
                                // The remark must be two comma-separated numbers: "0.1,0.2" gives
                                // [0.1, 0.2]. Any other shape such as "5" gives [0, 0], and a part
                                // that fails to parse becomes 0.
                                string[] arrTemp = strValue.Split(new Char[] { ',' });
                                if (arrTemp != null && arrTemp.Length == 2)
                                {
                                    double.TryParse(arrTemp[0], out dbStart);
                                    double.TryParse(arrTemp[1], out dbEnd);
                                }                                    
                                listVal.Add(dbStart);
                                listVal.Add(dbEnd);
                                dicGdpdjb.Add(strKey, listVal);
                            }
                        }
                    }
                }
            }
            //=============================================结束预处理工作  

            //遍历字段集合判断赋值状态，以及是否有赋值字段存在控制变量
            ///===================================================================预处理耕地坡度级别和耕地等别
            Dictionary<long, string> dicOidGdpdj = null;
            Dictionary<long, string> dicOidGdDj = null;
            Environment.SetEnvironmentVariable("ThreadStatus", "获取需要处理的属性...");
            DebugTool.yDebugStr("获取需要处理的属性");
            // Walks the grid rows to turn each checked, supported field into its flag and to look
            // up the source field positions it needs.
            for (int nIndex = 0; nIndex < nCount; ++nIndex)
            {
                dtRow = m_dt.Rows[nIndex];
                // A value that does not parse as Boolean leaves bSelect false, so that row counts
                // as unchecked.
                Boolean.TryParse(dtRow["是否赋值"].ToString(), out bSelect);
                if (bSelect)
                {
                    strFldName = dtRow["字段名称"].ToString();
                    switch (strFldName)
                    {
                        case "图斑编号":
                            if (nIndexTbbh >= 0)
                            {
                                bFldBH = true;
                            }
                            break;
                        case "描述说明":
                            // 描述说明 is copied from the field of the same name in the
                            // administrative-area layer, so both layers must have it.
                            if (nIndexMsbs >= 0 && fldsXzq != null)
                            {
                                nIndexMsbsOfXzq = fldsXzq.IndexOf("描述说明");
                                if (nIndexMsbsOfXzq >= 0)
                                {
                                    bFldMSBS = true;
                                }
                            }
                            break;
                        case "座落单位代码":
                            if (nIndexSldwdm >= 0 && fldsXzq != null)
                            {
                                // Prefers 行政区代码 in the administrative-area layer and falls back to
                                // 座落单位代码 there.
                                nIndexSlDwDm = fldsXzq.IndexOf("行政区代码");
                                if (nIndexSlDwDm < 0)
                                {
                                    nIndexSlDwDm = fldsXzq.IndexOf("座落单位代码");
                                }
                                if (nIndexSlDwDm >= 0)
                                {
                                    bFldSLDWDM = true;
                                }
                            }
                            break;
                        case "座落单位名称":
                            if (nIndexSldwmc >= 0 && fldsXzq != null)
                            {
                                // Same lookup order as the code: 行政区名称 first, then 座落单位名称.
                                nIndexSlDwMc = fldsXzq.IndexOf("行政区名称");
                                if (nIndexSlDwMc < 0)
                                {
                                    nIndexSlDwMc = fldsXzq.IndexOf("座落单位名称");
                                }
                                if (nIndexSlDwMc >= 0)
                                {
                                    bFldSLDWMC = true;
                                }
                            }
                            break;
                        case "耕地坡度级别":
                            if (nIndexGdpdjb >= 0 && fldsPdt != null)
                            {
                                // The slope layer must carry 坡度级别; PreDealGDPDJ reads that same
                                // field name from the overlay result.
                                nIndexPdj = fldsPdt.IndexOf("坡度级别");
                                if (nIndexPdj >= 0)
                                {
                                    bFldGDPDJB = true;
                                }
                            }
                            break;
                        case "耕地等别":
                            if (nIndexGddb >= 0 && fldsGddb != null)
                            {
                                // The grade comes from the 利用等 field of the grade layer;
                                // PreDealGDPDJ is later given that same name.
                                nIndexDj = fldsGddb.IndexOf("利用等");
                                if (nIndexDj >= 0)
                                {
                                    bFldGDDB = true;
                                }
                            }
                            break;
                        case "扣除地类系数":
                            // Needs the remark table, the 耕地类型 field and the 耕地坡度级别 field, but not
                            // the slope layer, because the write loop can fall back to the current
                            // level value of each record.
                            if (dicGdpdjb.Count > 0 && nIndexGdlx >= 0 && nIndexGdpdjb >= 0 && nIndexKcdlxs >= 0)
                            {
                                bFldKCDLXS = true;
                            }
                            break;
                        case "城镇村属性码":
                            if (nIndexCzcsxm >= 0 && fldsCzc != null)
                            {
                                // The source for 城镇村属性码 is the 城镇村等用地类型 field of the town-village
                                // layer.
                                nIndexCzc = fldsCzc.IndexOf("城镇村等用地类型");
                                if (nIndexCzc >= 0)
                                {
                                    bFldCZCBM = true;
                                }
                            }
                            break;
                        case "地类名称":
                            {
                                ///分开赋地类编码和地类名称
                                if (nIndexDlbm >= 0 && nIndexDlmc >= 0 && hashDlbm != null && hashDlbm.Count > 0)
                                {
                                    bFldDLMC = true;
                                }
                            }
                            break;
                        case "图斑细化名称":
                            {
                                // Same rule as 地类名称: the code field is looked up in the 图斑细化类型
                                // dictionary to fill the name field.
                                if (nIndexTbxhdm >= 0 && nIndexTbxhmc >= 0 && hashTbxh != null && hashTbxh.Count > 0)
                                {
                                    bFldTBXHMC = true;
                                }
                            }
                            break;
                        case "种植属性名称":
                            {
                                // Same rule again, using the 实际种植情况 dictionary.
                                if (nIndexZzsxdm >= 0 && nIndexZzsxmc >= 0 && hashZzsx != null && hashZzsx.Count > 0)
                                {
                                    bFldZZSXMC = true;
                                }
                            }
                            break;
                        case "数据年份":
                            {
                                // Only needs the target field; the value comes from the year box.
                                if (nIndexSjnf >= 0)
                                {
                                    bFldSJNF = true;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            //----------
            if ((!bFldBH) && (!bFldSLDWDM) && (!bFldSLDWMC) && (!bFldMSBS) && (!bFldGDPDJB) && (!bFldGDDB) && (!bFldKCDLXS) && (!bFldCZCBM) && (!bFldDLMC) && (!bFldTBXHMC) && (!bFldZZSXMC) && (!bFldSJNF))
            {
                // No checked row could be honoured, so the run ends and the status stays at
                // "获取需要处理的属性...".
                DebugTool.yDebugStr("没有需要维护的属性，返回");
                return;
            }
            // Both maps stay null unless their precompute step runs; the write loop then treats
            // the matching field as unavailable.
            dicOidGdpdj = null;
            dicOidGdDj = null;
            if (bFldGDPDJB)
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "耕地坡度级别的准备工作...");
                DebugTool.yDebugStr("耕地坡度级别的准备工作");                
                // Slope levels are accepted in the range 1 to 5; these bounds also set the length
                // of the per-feature area array inside PreDealGDPDJ.
                PreDealGDPDJ(sfClsDltb, sfClsPdt, "坡度级别", 1, 5, ref dicOidGdpdj);
            }
            if (bFldGDDB)
            {
                Environment.SetEnvironmentVariable("ThreadStatus", "耕地等别的准备工作...");
                DebugTool.yDebugStr("耕地等别的准备工作");
                // Grades are accepted in the range 1 to 30, so each feature gets a 30-slot area
                // array during the precompute.
                PreDealGDPDJ(sfClsDltb, sfClsGddb, "利用等", 1, 30, ref dicOidGdDj);
            }
            //============================================结束预处理耕地坡度级别和耕地等别
            ///具体属性赋值                        
            DebugTool.yDebugStr("遍历地类图斑处理属性");
            // The cursor reads and writes one row at a time, which the in-place UpdateAtt below
            // relies on.
            QueryDef pQueryDef = new QueryDef();
            pQueryDef.CursorType = SetCursorType.PerRowQuery |
                                   SetCursorType.ReadData |
                                   SetCursorType.WriteData;
            RecordSet recordSet = sfClsDltb.Select(pQueryDef);
            // Returns before BeginBatch, so there is no open batch to end on this path.
            if (recordSet == null || recordSet.Count <= 0)
            {
                return;
            }
            long lOID = 0;
            Record record = null;
            IGeometry geometry = null;
            GeoPolygon geoPolyName = null;
            Dot objDot = null;
            String strDlbmTemp = null;
            String strTbxhdmTemp = null;
            String strZzsxdmTemp = null;
            String strGdlxTemp = null;
            String strSldwdmTemp = null;            
            String strGdpdjb = null;
            String strGddb = null;
            Boolean bWriteAtt = false;
            // Point indexes are built once on the town-village and administrative-area classes,
            // and each target feature is then located by a single SeekReg call.
            RegIndex objRegIndex = new RegIndex(sfClsCzc);
            RegIndex objRegIndexxxx = new RegIndex(sfClsXzq);
            Environment.SetEnvironmentVariable("ThreadStatus", "遍历地类图斑处理属性...");
            // All UpdateAtt calls run between this BeginBatch and the EndBatch after the loop.
            sfClsDltb.BeginBatch(MapGIS.GeoDataBase.BatchType.FeatureClass);
            // Advances until MoveNext fails or the cursor reports BOF or EOF.
            for (bool bLoop = recordSet.MoveFirst(); bLoop && !recordSet.IsBOF && !recordSet.IsEOF; bLoop = recordSet.MoveNext())
            {
                lOID = recordSet.CurrentID;
                record = recordSet.Att;
                geometry = recordSet.Geometry;
                // Records without an ID, attributes or geometry are skipped and never written.
                if (lOID <= 0 || record == null || geometry == null)
                {
                    continue;
                }
                // The code values are read once per record and drive the dictionary lookups and
                // the 扣除地类系数 choice below.
                strDlbmTemp = record.GetFldToStr(nIndexDlbm);
                strTbxhdmTemp = record.GetFldToStr(nIndexTbxhdm);
                strZzsxdmTemp = record.GetFldToStr(nIndexZzsxdm);
                strGdlxTemp = record.GetFldToStr(nIndexGdlx);

                // Every processed record gets the same year text.
                if (bFldSJNF)
                {
                    ///数据年份
                    record.SetFldFromStr(nIndexSjnf, this.txtSjnf.Text);
                    bWriteAtt = true;
                }

                if (bFldDLMC)
                {
                    // A code missing from the dictionary leaves the name field as it was, so
                    // unknown codes are not blanked.
                    if (hashDlbm.ContainsKey(strDlbmTemp))
                    {
                        ///地类名称           
                        record.SetFldFromStr(nIndexDlmc, hashDlbm[strDlbmTemp].ToString());
                        bWriteAtt = true;
                    }
                }
                if (bFldTBXHMC)
                {
                    if (hashTbxh.ContainsKey(strTbxhdmTemp))
                    {
                        ///图斑细化名称
                        record.SetFldFromStr(nIndexTbxhmc, hashTbxh[strTbxhdmTemp].ToString());
                        bWriteAtt = true;
                    }
                }
                if (bFldZZSXMC)
                {
                    if (hashZzsx.ContainsKey(strZzsxdmTemp))
                    {
                        ///种植属性名称
                        record.SetFldFromStr(nIndexZzsxmc, hashZzsx[strZzsxdmTemp].ToString());
                        bWriteAtt = true;
                    }
                }

                ///获取相关图层相关属性
                ///
                bool bPolygon = true;
                // The label point comes from a single polygon; for a multi-polygon only its first
                // part is used.
                if (geometry is GeoPolygon)
                {
                    geoPolyName = geometry as GeoPolygon;
                }
                else if (geometry is GeoPolygons)
                {
                    GeoPolygons geoPolys = geometry as GeoPolygons;
                    if (geoPolys != null && geoPolys.Count > 0)
                    {
                        geoPolyName = geoPolys[0];
                    }
                }
                else
                {
                    // Non-polygon geometry skips every spatial field, but the year and dictionary
                    // names set above are still written at the end.
                    bPolygon = false;
                }

                if (bPolygon && geoPolyName != null)
                {
                    // The label point is used for all point-in-region lookups. If none can be
                    // computed, continue skips the write at the end of the loop, so values set
                    // above for this record are not saved.
                    objDot = geoPolyName.CaculateLabel();
                    if (objDot == null)
                    {
                        continue;
                    }
                    if (bFldCZCBM)
                    {
                        ///城镇村属性码
                        long lOidTemp = 0;
                        // SeekReg gives the ID of the town-village polygon containing the label
                        // point; only a positive ID counts as found.
                        lOidTemp = objRegIndex.SeekReg(objDot);
                        if (lOidTemp > 0)
                        {
                            Record recTemp = sfClsCzc.GetAtt(lOidTemp);
                            if (recTemp != null)
                            {
                                string strTemp = recTemp.GetFldToStr(nIndexCzc);
                                record.SetFldFromStr(nIndexCzcsxm, strTemp);
                                bWriteAtt = true;
                            }
                        }
                    }
                    // When slope is not being assigned, the record's current level is read instead
                    // so that 扣除地类系数 can still use it. When it is assigned but this feature has no
                    // entry, TryGetValue leaves strGdpdjb null and the coefficient falls back to
                    // "0".
                    if (bFldGDPDJB && dicOidGdpdj != null)
                    {            
                        ///耕地坡度级别
                        if (dicOidGdpdj.TryGetValue(lOID, out strGdpdjb))
                        {
                            // The level is the one with the largest overlapping area, as computed
                            // by PreDealGDPDJ.
                            record.SetFldFromStr(nIndexGdpdjb, strGdpdjb);
                            bWriteAtt = true;
                        }
                    }
                    else
                    {
                        strGdpdjb = record.GetFldToStr(nIndexGdpdjb);
                    }
                    // Grade works like slope, but there is no fallback read, because nothing later
                    // in the loop uses the grade.
                    if (bFldGDDB && dicOidGdDj != null)
                    {
                        ///耕地等别
                        if (dicOidGdDj.TryGetValue(lOID, out strGddb))
                        {
                            record.SetFldFromStr(nIndexGddb, strGddb);
                            bWriteAtt = true;
                        }
                    }

                    if (bFldKCDLXS)
                    {
                        ///扣除地类系数
                        string strKcdlxsdTemp = "0";
                        // Example: level "2" with remark numbers [a, b] gives a when 耕地类型 is "TT"
                        // and b when it is "PD"; any other type, a blank level or an unknown level
                        // writes "0". The field is always written while the flag is on.
                        if (!string.IsNullOrWhiteSpace(strGdpdjb))
                        {
                            List<double> listTemp = null;
                            if (dicGdpdjb.TryGetValue(strGdpdjb, out listTemp))
                            {
                                if (strGdlxTemp == "TT")
                                {
                                    ///梯田
                                    strKcdlxsdTemp = listTemp[0].ToString();
                                }
                                else if (strGdlxTemp == "PD")
                                {
                                    ///坡地
                                    strKcdlxsdTemp = listTemp[1].ToString();
                                }
                            }
                        }
                        record.SetFldFromStr(nIndexKcdlxs, strKcdlxsdTemp);
                        bWriteAtt = true;
                    }

                    // Code, name and 描述说明 all come from the one administrative-area polygon that
                    // contains the label point.
                    if (bFldSLDWDM || bFldSLDWMC || bFldMSBS)
                    {
                        ///行政区相关属性
                        long lOidTemp = 0;
                        lOidTemp = objRegIndexxxx.SeekReg(objDot);
                        if (lOidTemp > 0)
                        {
                            Record recTemp = sfClsXzq.GetAtt(lOidTemp);
                            if (recTemp != null)
                            {
                                #region 带入区域名称
                                if (bFldSLDWDM)
                                {
                                    ///座落单位代码
                                    strSldwdmTemp = recTemp.GetFldToStr(nIndexSlDwDm);
                                    // Codes shorter than 19 characters get seven zeros appended: a
                                    // 12-character code becomes 19 characters, while one of 19 or
                                    // more is kept as it is.
                                    strSldwdmTemp += strSldwdmTemp.Length < 19 ? "0000000" : "";
                                    record.SetFldFromStr(nIndexSldwdm, strSldwdmTemp);
                                }
                                else
                                {
                                    strSldwdmTemp = record.GetFldToStr(nIndexSldwdm);
                                }
                                if (bFldSLDWMC)
                                {
                                    ///座落单位名称
                                    record.SetFldFromStr(nIndexSldwmc, recTemp.GetFldToStr(nIndexSlDwMc));
                                }
                                if (bFldMSBS)
                                {
                                    ///描述说明
                                    record.SetFldFromStr(nIndexMsbs, recTemp.GetFldToStr(nIndexMsbsOfXzq));
                                }
                                // Marks the record for writing once a containing area is found,
                                // whichever of the three fields were chosen.
                                bWriteAtt = true;
                                #endregion
                            }
                            else
                            {
                                strSldwdmTemp = record.GetFldToStr(nIndexSldwdm);
                            }
                        }
                        else
                        {
                            strSldwdmTemp = record.GetFldToStr(nIndexSldwdm);
                        }
                    }
                    else
                    {
                        strSldwdmTemp = record.GetFldToStr(nIndexSldwdm);
                    }
                }

                if (bWriteAtt)
                {
                    // Writes the changed record back by its object ID inside the open batch.
                    sfClsDltb.UpdateAtt(lOID, record);
                }
            }

            sfClsDltb.EndBatch();

            //得将所有可能会影响到图斑排序的属性属性赋值操作放到最后，否则前面的赋值影响到排序，从而导致图斑编号可能受到影响 
            Environment.SetEnvironmentVariable("ThreadStatus", "生成图斑编号...");
            /// 图斑编号 TBBH
            if (bFldBH)
            {
                DebugTool.yDebugStr("生成图斑编号");

                // Numbering uses 座落单位代码 as its base code, so it runs only after the batch above
                // has ended and the new codes are stored.
                DealTBBH();

            }
            // This final status is what btnOk_Click shows after a complete run.
            Environment.SetEnvironmentVariable("ThreadStatus", "更新属性完成");
        }

        private void DealTBBH()
        {
            // Defaults are a step of 100 and a length of 12, and they stay in effect unless the
            // configuration file supplies valid integers.
            const int const_defStep = 100;
                const int const_defLength = 12;
                //先获取步距以及长度参数
                DebugTool.yDebugStr("读取编号设置");
                int nStep = const_defStep;
                int nLength = const_defLength;
                // The configuration file sits under the framework configuration folder; if it is
                // missing the defaults are used without a message.
                string strXmlPath = string.Format("{0}\\XmlConfig\\编号设置.xml", BaseOperate.GetFrameConfigPath());
                if (File.Exists(strXmlPath))
                {
                    try
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // With no resolver, external entities and DTDs referenced by the file are
                        // not fetched while it loads.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(strXmlPath);
                        // Selects the step node of the item whose sfcls attribute is 地类图斑; a
                        // missing node, blank text or non-integer text keeps the default.
                        XmlNode xmlStep = xmlDoc.SelectSingleNode(string.Format("root/item[@sfcls='{0}']/step", "地类图斑"));
                        if (xmlStep != null)
                        {
                            if (!string.IsNullOrWhiteSpace(xmlStep.InnerText))
                            {
                                int nTemp = 0;
                                if (int.TryParse(xmlStep.InnerText, out nTemp))
                                {
                                    nStep = nTemp;
                                }
                            }
                        }

                        // Same rule for the length node of that item.
                        XmlNode xmlLength = xmlDoc.SelectSingleNode(string.Format("root/item[@sfcls='{0}']/length", "地类图斑"));
                        if (xmlLength != null)
                        {
                            if (!string.IsNullOrWhiteSpace(xmlLength.InnerText))
                            {
                                int nTemp = 0;
                                if (int.TryParse(xmlLength.InnerText, out nTemp))
                                {
                                    nLength = nTemp;
                                }
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        // Any load or parse error is only logged, and whatever values were read
                        // before the error are kept.
                        DebugTool.yDebugStr(e1.Message);
                    }
                }

                DebugTool.yDebugStr("正式生成图斑编号");
                // Numbering always targets the layer named 地类图斑 and the field 图斑编号, whichever
                // layer was chosen in cmbDltb, with 座落单位代码 as the base code and no prefix or
                // suffix.
                SortParamerEx xxx = new SortParamerEx();
                ///类名
                xxx.strLyrName = "地类图斑";
                ///编号字段
                xxx.strFldName = "图斑编号";
                ///基础编码
                xxx.strBaseFldName = "座落单位代码";
                ///默认为空
                xxx.strPrefix = "";
                ///默认为空。
                xxx.strPostfix = "";
                ///开始位数
                xxx.iStartPos = 0;
                ///长度
                xxx.iLength = nLength;
                ///编号部分长度
                xxx.iBHLength = 0;
                ///起始
                xxx.Index = 1;
                ///起始
                xxx.Ins = 1;
                ///步距
                xxx.iStep = nStep;
                // Hands the filled parameters to SortNumberOper.SortEx, which carries out the
                // numbering itself.
                SortNumberOper.SortEx(xxx);
        }

        /// <summary>
        /// 坡度级别预处理
        /// </summary>
        /// <param name="sfClsDLTB"></param>
        /// <param name="sfClsPDT"></param>
        /// <param name="strFldPDT"></param>
        /// <param name="nMinVal"></param>
        /// <param name="nMaxVal"></param>
        /// <param name="dicOidGdpdj"></param>
        /// <returns></returns>
        private bool PreDealGDPDJ(SFeatureCls sfClsDLTB, SFeatureCls sfClsPDT, string strFldPDT, int nMinVal, int nMaxVal, ref Dictionary<long, String> dicOidGdpdj)
        {
            // Overlays the target polygons with a level layer and, for each target feature, keeps
            // the level whose pieces cover the largest total area. It returns true only if at
            // least one feature got a level; the callers ignore the return value and read the
            // dictionary instead.
            if (sfClsDLTB == null || sfClsPDT == null || string.IsNullOrWhiteSpace(strFldPDT))
            {
                return false;
            }
            // The caller passes null, so a new dictionary is created and handed back through the
            // ref parameter.
            if (dicOidGdpdj == null)
            {
                dicOidGdpdj = new Dictionary<long, string>();
            }
            DebugTool.yDebugStr("开始PreDealGDPDJ");
            // The overlay result lives in a temporary database, which is freed at the end on every
            // path after this point.
            DataBase dbTemp = DataBase.OpenTempDB();
            if(dbTemp == null)
            {
                return false;
            }
            bool bSuccess = false;
            SFeatureCls sfClsTemp = new SFeatureCls(dbTemp);            
            // A fresh GUID name keeps the slope run and the grade run from colliding. If creation
            // fails, the failure is only logged and cleanup still runs.
            int nSucCreate = sfClsTemp.Create(Guid.NewGuid().ToString(), MapGIS.GeoObjects.GeomType.Reg, 0, 0, null);
            //----------
            if (nSucCreate <= 0)
            {
                DebugTool.yDebugStr("创建相交结果临时要素类失败");
            }
            else
            {
                SPOverlayOption option = new SPOverlayOption();
                // An intersect carrying FID attributes; the code then expects the result class to
                // hold GIS_FID_Class1, the level field and mpArea.
                option.OverlayType = OverlayType.Intersect;
                option.AttOptType = OverlayAttOptType.FID;
                option.InfoOptType = OverlayInfoOptType.OnlyLeft;
                SpatialAnalysis sa = new SpatialAnalysis();
                sa.ShowBar = false;
                // The overlay runs with its progress bar off and a tolerance of 0.001.
                sa.Tolerance = 0.001;
                DebugTool.yDebugStrTime(string.Format("开始求交,地类图斑【{0}】个,坡度图【{1}】个", sfClsDLTB.Count, sfClsPDT.Count));
                const string const_FldName_DLBM = "地类编码";
                // Keeps only pieces whose 地类编码 is 0101, 0102 or 0103, so features with other codes
                // get no entry and keep their current level in the write loop.
                string strInTable = string.Format("{0} = '0101'  or {0} = '0102' or {0} = '0103' ", const_FldName_DLBM);
                bool bSucOverlay = sa.SP_OverLay(sfClsDLTB, sfClsPDT, sfClsTemp, option);
                // Both overlay objects are disposed right after the call, whether or not the
                // overlay succeeded.
                option.Dispose();
                sa.Dispose();
                DebugTool.yDebugStrTime("结束求交");
                if (bSucOverlay)
                {
                    if (sfClsTemp.Count > 0)
                    {
                        DebugTool.yDebugStr("求交成功");
                        Dictionary<long, double[]> dicValueGdpdj = new Dictionary<long, double[]>();
                        QueryDef queryDef = new QueryDef();
                        queryDef.CursorType = SetCursorType.PerRowQuery |
                                              SetCursorType.ReadData;
                        Fields fldTemp = sfClsTemp.Fields;
                        if (fldTemp != null)
                        {
                            // GIS_FID_Class1 is read as the target feature's object ID, which must
                            // match the IDs the main loop looks up; mpArea is the area of each
                            // piece.
                            const string const_FldYSPdj = "GIS_FID_Class1";
                            const string const_FldName_MPAREA = "mpArea";
                            int nFldIndexMPAREA = fldTemp.IndexOf(const_FldName_MPAREA);
                            int nFldIndexPdj = fldTemp.IndexOf(strFldPDT);

                            // Both the area field and the level field must exist in the result;
                            // otherwise bSuccess stays false and the dictionary stays empty.
                            if (nFldIndexMPAREA >= 0 && nFldIndexPdj >= 0)
                            {
                                DebugTool.yDebugStr("获取RecordSet");
                                queryDef.Filter = strInTable;
                                RecordSet recordSetTemp = sfClsTemp.Select(queryDef);
                                if (recordSetTemp != null && recordSetTemp.Count > 0)
                                {
                                    Record recTemp = null;
                                    string strTempfid = null;
                                    long lOid = 0;
                                    string strTempPDJ = null;
                                    int nTempPdj = 0;
                                    string strTempMj = null;
                                    double dbTempMj = 0.0;
                                    double[] dbValues = null;
                                    DebugTool.yDebugStr("开始遍历RecordSet");
                                    for (bool bLoop = recordSetTemp.MoveFirst(); bLoop && !recordSetTemp.IsBOF && !recordSetTemp.IsEOF; bLoop = recordSetTemp.MoveNext())
                                    {
                                        recTemp = recordSetTemp.Att;
                                        if (recTemp == null)
                                        {
                                            continue;
                                        }
                                        //============================
                                        strTempfid = recTemp.GetFldToStr(const_FldYSPdj);
                                        if (string.IsNullOrWhiteSpace(strTempfid))
                                        {
                                            continue;
                                        }
                                        // An ID that does not parse becomes 0 and the piece is
                                        // skipped.
                                        Int64.TryParse(strTempfid, out lOid);
                                        if (lOid <= 0)
                                        {
                                            continue;
                                        }
                                        //=================================
                                        strTempPDJ = recTemp.GetFldToStr(nFldIndexPdj);
                                        if (string.IsNullOrWhiteSpace(strTempPDJ))
                                        {
                                            continue;
                                        }
                                        // An unparsable level becomes 0, so it and any level
                                        // outside the range from nMinVal to nMaxVal are skipped.
                                        Int32.TryParse(strTempPDJ, out nTempPdj);
                                        if (nTempPdj < nMinVal || nTempPdj > nMaxVal)
                                        {
                                            continue;
                                        }
                                        //===========================                       
                                        strTempMj = recTemp.GetFldToStr(nFldIndexMPAREA);
                                        if (string.IsNullOrWhiteSpace(strTempMj))
                                        {
                                            continue;
                                        }
                                        // An area that does not parse counts as 0, adding nothing
                                        // to the sums.
                                        Double.TryParse(strTempMj, out dbTempMj);
                                        //===================                                    
                                        if (dicValueGdpdj.ContainsKey(lOid))
                                        {
                                            // Areas add up per feature in the slot for the level
                                            // minus one; a level 3 piece of area 20 adds 20 to
                                            // slot 2.
                                            dbValues = dicValueGdpdj[lOid];
                                            dbValues[nTempPdj - 1] += dbTempMj;
                                            dicValueGdpdj[lOid] = dbValues;
                                        }
                                        else
                                        {
                                            // The first piece of a feature creates a zeroed array,
                                            // 5 slots for slope and 30 for grade, and stores its
                                            // own area.
                                            int nCnt = nMaxVal - nMinVal + 1;
                                            dbValues = new Double[nCnt];
                                            for (int n = 0; n < nCnt; ++n)
                                            {
                                                dbValues[n] = 0.0;
                                            }
                                            dbValues[nTempPdj - 1] = dbTempMj;
                                            dicValueGdpdj.Add(lOid, dbValues);
                                        }
                                    }

                                    DebugTool.yDebugStr("遍历完成，即将填充坡度级字典");
                                    // Picks the level with the largest total area. Because the
                                    // comparison is strict, ties keep the lower level: [0, 40, 40,
                                    // 10, 0] gives level 2, and an all-zero array gives no entry.
                                    foreach (var kp in dicValueGdpdj)
                                    {
                                        var arrTemp = kp.Value;
                                        int nLen = arrTemp.Length;
                                        double dbMjTemp = 0;
                                        int nMjIndex = 0;
                                        for (int nIndex = 0; nIndex < nLen; ++nIndex)
                                        {
                                            if (arrTemp[nIndex] <= 0)
                                            {
                                                continue;
                                            }
                                            if (arrTemp[nIndex] > dbMjTemp)
                                            {
                                                dbMjTemp = arrTemp[nIndex];
                                                nMjIndex = nIndex + 1;
                                            }
                                        }
                                        if (nMjIndex > 0)
                                        {
                                            // Stored as level text, for example "2", which the
                                            // write loop copies into the field unchanged.
                                            dicOidGdpdj.Add(kp.Key, nMjIndex.ToString());
                                        }
                                    }
                                    DebugTool.yDebugStr("填充完毕");
                                    if (dicOidGdpdj.Count > 0)
                                    {
                                        bSuccess = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The temporary class and database are released whether the overlay succeeded or not.
            sfClsTemp.Close();
            sfClsTemp.Dispose();
            DataBase.FreeTempDB(dbTemp);
            return bSuccess;
        }

        /// <summary>
        /// Only closes the form; a run already in progress is not touched here.
        /// </summary>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Ticks the checkbox of every data row of the grid.
        /// </summary>
        private void btnSelAll_Click(object sender, EventArgs e)
        {
            int nrow = this.gridViewFld.DataRowCount;

            for (int nIndex = 0; nIndex < nrow; ++nIndex)
            {
                gridViewFld.GetDataRow(nIndex)["是否赋值"] = true;
            }
        }

        /// <summary>
        /// Inverts each row's checkbox, so checked rows become unchecked and the reverse.
        /// </summary>
        private void btnDisSel_Click(object sender, EventArgs e)
        {
            int nrow = this.gridViewFld.DataRowCount;

            for (int nIndex = 0; nIndex < nrow; ++nIndex)
            {
                if(!Convert.ToBoolean(this.gridViewFld.GetDataRow(nIndex)["是否赋值"]))
                {
                    gridViewFld.GetDataRow(nIndex)["是否赋值"] = true;
                }
                else
                {
                    gridViewFld.GetDataRow(nIndex)["是否赋值"] = false;
                }
            }
        }
        
        /// <summary>
        /// Unticks every row, so clicking 赋值 next would find no field to write and end early.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            int nrow = this.gridViewFld.DataRowCount;

            for (int nIndex = 0; nIndex < nrow; ++nIndex)
            {
                gridViewFld.GetDataRow(nIndex)["是否赋值"] = false;
            }
        }
    }
}
