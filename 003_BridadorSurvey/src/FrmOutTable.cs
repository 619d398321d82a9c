/*
 * Compares two feature layers from the current map and tabulates how land-class areas moved
 * between them. The load handler fills the layer and unit pickers. The OK handler checks the
 * choice and hands OverLayAnalysis to a worker thread behind a progress dialog. OverLayAnalysis
 * overlays the two classes into a temporary region class. OutTable then computes areas, splits
 * each overlay patch into before-to-after flow rows, copies both sets into a fresh SQLite file,
 * runs an external summary script and exports a FastReport workbook. Form fields carry the layer
 * names, temporary database and SQLite connection from one step to the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Bridador.BaseOper;
using DevExpress.XtraEditors;
using FastReport;
using FastReport.Export;
using FastReport.Utils;
using Bridador.BaseClrCls;
using Bridador.BaseGisOper;
using Bridador.Survey;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using System.Data.SQLite;
using BridadorGeoSqlite3;
using Bridador.ToolOper;

namespace Bridador.Survey
{
    public partial class FrmOutTable : XtraForm
    {
        /// <summary>
        /// Names of map layers whose class type is SFCls, filled once on load and used for both
        /// layer pickers.
        /// </summary>
        List<string> m_lstLyrName = new List<string>();
        /// <summary>
        /// The before and after layer names are set in btnOK_Click and read by OverLayAnalysis on
        /// the worker thread.
        /// </summary>
        string strLyrName_q = null;
        string strLyrName_h = null;
        /// <summary>
        /// Feature classes resolved from the two names at the start of each analysis run.
        /// </summary>
        SFeatureCls m_sfcls_q = null;
        SFeatureCls m_sfcls_h = null;
        /// <summary>
        /// Region class that receives the overlay result; each run creates it again under a new
        /// GUID-based name.
        /// </summary>
        SFeatureCls sfclsTemp = null;
        /// <summary>
        /// Attribute class of flow rows, with the overlay result's fields plus 变更面积; OutTable
        /// closes it during its cleanup.
        /// </summary>
        ObjectCls objCls = null; //变更表格

        /// <summary>
        /// Temporary MapGIS database holding sfclsTemp and objCls. OverLayAnalysis opens it when
        /// null, and OutTable's cleanup frees it and sets the field back to null.
        /// </summary>
        DataBase m_dataBaseTemp = null;   //临时数据源
        /// <summary>
        /// Connection to the SQLite file built by CreateDb; OutTable's cleanup closes and disposes
        /// it.
        /// </summary>
        SQLiteConnection m_dbConnection = null;//数据库链接
        GeoSqlite3Ex m_geoSqlite3Ex = null;//sql语句执行类

        private string m_strExPath = "";//输出汇总数据文件夹
        private string m_strDbPath = "";//数据库名称 
        private string m_strConnection = ""; //数据库连接
        /// <summary>
        /// Path of the exported workbook; btnOK_Click opens it after the progress dialog closes, if
        /// the file exists.
        /// </summary>
        private string m_strTablePathName = "";//出表路径

        public FrmOutTable()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        private void FrmOutTable_Load(object sender, EventArgs e)
        {
            // The layer lists are read only here, so they reflect the map as it was when the form
            // loaded.
            GetLyrName();
        }
        /// <summary>
        /// 获取图层名称
        /// </summary>
        private void GetLyrName()
        {
            //遍历图层，绑定图层
            List<MapGIS.GeoMap.MapLayer> lstMapLyr = new List<MapGIS.GeoMap.MapLayer>();
            // Collects the current map's layers. Only those whose class type is SFCls are kept
            // below, so layers of other class types never appear in the pickers.
            BaseMapOper.bridadorMapGetAllLayer(BaseGlobalOper.bridadorGetCurMap(null), ref lstMapLyr);
            foreach (MapGIS.GeoMap.MapLayer item in lstMapLyr)
            {
                string strTemp = item.Name;
                if (item.ClsType == XClsType.SFCls)
                {
                    m_lstLyrName.Add(strTemp);
                }
            }

            // With no candidate layer, both pickers are disabled and left without items or a
            // selection.
            if (m_lstLyrName.Count == 0)
            {
                cmb_Layer1.Enabled = false;
                cmb_Layer2.Enabled = false;
            }
            else
            {
                // Both pickers get the same names in the same order, so the user has to choose two
                // different entries.
                foreach (string item in m_lstLyrName)
                {
                    cmb_Layer1.Properties.Items.Add(item);
                    cmb_Layer2.Properties.Items.Add(item);
                }
            }
            // The three unit texts are matched literally by the switch in OutTable, which picks
            // the @unit replacement; renaming one here needs the same change there.
            cmb_unit.Properties.Items.Add("平方米");
            cmb_unit.Properties.Items.Add("公顷");
            cmb_unit.Properties.Items.Add("亩");

            // Both pickers default to index 0, which is the same layer, so a run started without
            // changing one selection is rejected as identical layers.
            if (cmb_Layer1.Properties.Items.Count > 0)
            {
                cmb_Layer1.SelectedIndex = 0;
            }
            if (cmb_Layer2.Properties.Items.Count > 0)
            {
                cmb_Layer2.SelectedIndex = 0;
            }
            // Index 0 is square metres, which leaves the summary SQL without a scale factor.
            if (cmb_unit.Properties.Items.Count > 0)
            {
                cmb_unit.SelectedIndex = 0;
            }
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checks the selection, then runs the analysis on a worker thread and blocks on the
        /// progress dialog; the lines after ShowDialog run only once that dialog has closed.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // EditValue is null when a combo has no selection, for example when no simple feature
            // class layer was found. The name then stays null for the check below.
            strLyrName_q = cmb_Layer1.EditValue == null ? null : cmb_Layer1.EditValue.ToString();
            strLyrName_h = cmb_Layer2.EditValue == null ? null : cmb_Layer2.EditValue.ToString();
            // Only the case where neither name is available stops here, and it is logged, not
            // shown to the user.
            if (strLyrName_q == null && strLyrName_h == null)
            {
                DebugTool.yDebugStrTime("取简单要素类名称失败！");
                return;
            }

            // The comparison is by name, so two different layers that share a name are also
            // rejected.
            if (strLyrName_q == strLyrName_h)
            {
                XtraMessageBox.Show("选择的图层相同，请重新选择！");
                return;
            }

            // Only emptiness is checked here; the text is converted to a double later, in
            // OverLayAnalysis.
            if(string.IsNullOrEmpty(txtTolerance.Text))
            {
                XtraMessageBox.Show("请输入需要叠加分析的容差！");
                return;
            }

            // A previous run's table path is cleared so a failed run does not open the old table.
            m_strTablePathName = "";
            //线程
            ParameterizedThreadStart parStart = OverLayAnalysis;
            // The thread object is passed to FormProgress instead of being started in this method.
            Thread myThread = new Thread(parStart);
            FormProgress frmProgress = new FormProgress("叠加分析", myThread, null);
            // Sets the process-wide ThreadStatus variable to the progress text before the dialog
            // is shown.
            Environment.SetEnvironmentVariable("ThreadStatus", "叠加分析中，请稍后...");
            frmProgress.ShowDialog();
            DebugTool.yDebugStrTime("结束叠加分析。。。");
            // This message appears whether or not a table was produced.
            XtraMessageBox.Show("分析完成");

            if (File.Exists(m_strTablePathName))
            {
                // Process.Start with a file path opens the workbook in the program associated with
                // .xlsx files.
                Process.Start(m_strTablePathName);
            }
        }

        /// <summary>
        /// Thread entry point: it resolves both layers to feature classes, overlays them into a new
        /// region class in the temporary database and passes the result to OutTable.
        /// </summary>
        private void OverLayAnalysis(object param)
        {
            m_sfcls_q = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName_q);
            m_sfcls_h = BaseGlobalOper.bridadorMapCurGetSfcls(strLyrName_h);

            // The fields that OutTable reads, such as 地类编码 and 地类编码0, come from this overlay's
            // output, so these options shape what OutTable finds.
            SPOverlayOption overLayOption = new SPOverlayOption();
            overLayOption.OverlayType = OverlayType.OrMeshAnalysis;
            overLayOption.AttOptType = OverlayAttOptType.XorMinus;
            overLayOption.InfoOptType = OverlayInfoOptType.TopoClear;

            SpatialAnalysis sa = new SpatialAnalysis();
            // The library's own progress bar is turned off; FormProgress is the only progress
            // display.
            sa.ShowBar = false;
            // The tolerance text is parsed in the current culture's number format; the designer
            // default is 0.0001.
            sa.Tolerance = Convert.ToDouble(txtTolerance.Text);

            //创建临时数据库
            if (m_dataBaseTemp == null)
            {
                // Opened only when null. OutTable's cleanup frees it and resets the field, so a
                // run that reaches that cleanup leaves the next run to open a new temporary
                // database.
                m_dataBaseTemp = DataBase.OpenTempDB();
            }

            sfclsTemp = new SFeatureCls(m_dataBaseTemp);
            // The GUID suffix keeps result class names from repeating across runs in the same
            // temporary database.
            int ret1 = sfclsTemp.Create("叠加分析结果" + System.Guid.NewGuid().ToString(),
                    GeomType.Reg,
                    0,
                    0,
                    null);


            // The before layer is the first input and the after layer the second; OutTable treats
            // fields ending in 0 as the after-side values.
            sa.SP_OverLay(m_sfcls_q, m_sfcls_h, sfclsTemp, overLayOption);

            //汇总出表
            OutTable(sfclsTemp);
        }

        /// <summary>
        /// 图斑属性面积汇总出表
        /// </summary>
        /// <param name="sfcls"></param>
        private void OutTable(SFeatureCls sfcls)
        {
            // Created before the checks so that the cleanup at Label can dispose it on any path
            // that jumps there.
            SQLiteDataAdapter sqAdapter = new SQLiteDataAdapter();

            // An empty overlay result ends the run before the SQLite file is created, and
            // m_dataBaseTemp stays open for the next run to reuse.
            if (sfcls == null || sfcls.Count == 0)
            {
                DebugTool.yDebugStrTime("获取叠加结果要素类失败！");
                return;
            }

            // A CreateDb failure jumps to Label so that the temporary database and any opened
            // objects are released.
            if (!CreateDb())
            {
                goto Label;
            }

            IntPtr SrsData = IntPtr.Zero;
            IntPtr SrsReal = IntPtr.Zero;
            short PointLen = 2;
            // Fills 图斑面积 with ellipsoidal areas on the overlay result before the loop reads that
            // field.
            methode(sfcls, SrsData, SrsReal, PointLen, "图斑面积");

            // The flow table's schema is the overlay result's fields plus 变更面积, a double field
            // with two decimals.
            Fields fields = sfcls.Fields;
            Field fld = new Field();
            fld.FieldName = "变更面积";
            fld.FieldLength = 255;
            fld.FieldType = FieldType.FldDouble;
            fld.Editable = 1;
            fld.MskLength = 15;
            fld.PointLength = 2;
            fields.AppendField(fld);

            objCls = new ObjectCls(m_dataBaseTemp);
            // The GUID name keeps this flow class from clashing with classes made by earlier runs
            // in the same temporary database.
            int ret1 = objCls.Create(System.Guid.NewGuid().ToString(), 0, 0, fields);

            
            object objDKXS_q = null;
            object objDKXS_h = null;
            object objArea = null;
            double dArea = 0;
            double d0 = 0;
            double d1 = 0;
            double d2 = 0;
            double dQKXS = 0;
            double dHKZBLXS = 0;
            double dQKXS1 = 0;
            double dHKZBLXS1 = 0;
            double dChangeArea = 0;
            string strTemp = "";


            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.ReadWrite | SetCursorType.RecCountBeCalled;
            RecordSet recSet = sfcls.Select(queryDef);
            MapGIS.GeoObjects.Att.Record rcTemp = null;
            // One record object is reused for every appended row; Insert overwrites its five flow
            // fields before each append, so those values do not carry over between rows.
            MapGIS.GeoObjects.Att.Record record = new MapGIS.GeoObjects.Att.Record();
            record.Fields = objCls.Fields;
            long lFeaID = 0; //要素ID
            long lOID = 0;
            
            // Field indexes are looked up once by name, and the loop then reads values by index.
            int index = BaseFldOper.bridadorGetFieldNo(sfcls, "图斑面积", false);
            int index1 = BaseFldOper.bridadorGetFieldNo(sfcls, "扣除地类系数", false);
            int index2 = BaseFldOper.bridadorGetFieldNo(sfcls, "扣除地类系数0", false);
            if (recSet == null || recSet.Count == 0)
            {
                XtraMessageBox.Show("获取属性失败");
                return;
            }
            try
            {
                // Appends are batched; EndBatch runs only when the loop finishes without an
                // exception.
                objCls.BeginBatch(BatchType.Insert);
                // Iteration ends when MoveFirst or MoveNext fails, or when the cursor leaves the
                // record range.
                for (bool ok = recSet.MoveFirst(); ok && !recSet.IsBOF && !recSet.IsEOF; ok = recSet.MoveNext())
                {
                    rcTemp = recSet.Att;
                    lFeaID = recSet.CurrentID;
                    objArea = rcTemp.get_FldVal(index);
                    objDKXS_q = rcTemp.get_FldVal(index1);
                    objDKXS_h = rcTemp.get_FldVal(index2);
                    // A patch with no area is skipped, so it contributes no flow rows.
                    if (objArea == null)
                    {
                        DebugTool.yDebugStrTime(string.Format("{0}的图斑面积为空",lFeaID));
                        continue;
                    }

                    dArea = Convert.ToDouble(objArea);
                    // A null coefficient converts to 0 and counts as no deduction. Values of 1 or
                    // more are read as percentages: 10 becomes 0.10, while 0.05 stays 0.05.
                    dQKXS = Convert.ToDouble(objDKXS_q);
                    if (dQKXS >= 1)
                    {
                        dQKXS = Math.Round(dQKXS / 100, 2);
                    }
                    dHKZBLXS = Convert.ToDouble(objDKXS_h);
                    if (dHKZBLXS >= 1)
                    {
                        dHKZBLXS = Math.Round(dHKZBLXS / 100, 2);
                    }
                    // Deducted areas are rounded to two decimals. Example: an area of 1000 with
                    // 0.10 and 0.05 gives dQKXS1 = 100 and dHKZBLXS1 = 50, so dChangeArea = 900
                    // and d0 = 950.
                    dQKXS1 = Math.Round(dArea * dQKXS, 2);
                    dHKZBLXS1 = Math.Round(dArea * dHKZBLXS, 2);
                    dChangeArea = dArea - dQKXS1;
                    d0 = dArea - dHKZBLXS1;
                    // The net land areas for the before and after sides are written onto the
                    // overlay attribute record.
                    rcTemp.set_FldVal("图斑地类面积", dChangeArea);
                    rcTemp.set_FldVal("图斑地类面积0", d0);
                    string strDWDM = Convert.ToString(rcTemp.get_FldVal("座落单位代码"));
                    string strDWMC = Convert.ToString(rcTemp.get_FldVal("座落单位名称"));
                    string strDLBM = Convert.ToString(rcTemp.get_FldVal("地类编码"));
                    string strDLBM0 = Convert.ToString(rcTemp.get_FldVal("地类编码0"));
                    string strKCDLBM = Convert.ToString(rcTemp.get_FldVal("扣除地类编码"));
                    string strKCDLBM0 = Convert.ToString(rcTemp.get_FldVal("扣除地类编码0"));
                    string strDLMJ = Convert.ToString(rcTemp.get_FldVal("地类备注"));
                    string strDLMJ0 = Convert.ToString(rcTemp.get_FldVal("地类备注0"));

                    // The four cases depend on which sides have a deduction. This one, with no
                    // deduction on either side, appends a single land-to-land row.
                    if (dQKXS <= 0 && dHKZBLXS <= 0)
                    {
                        d2 = dChangeArea;
                        Insert(ref record, strDLBM, strDLBM0, strDLMJ, strDLMJ0, d2);
                        lOID = objCls.Append(null, record, null);
                    }
                    else if (dQKXS <= 0 && dHKZBLXS > 0)
                    {
                        // Only the after side deducts. With 1000 and 0.05, the land-to-land row
                        // gets 950 and the row from land to the after deduction class gets 50.
                        d2 = dChangeArea - dHKZBLXS1;
                        Insert(ref record, strDLBM, strDLBM0, strDLMJ, strDLMJ0, d2);
                        lOID = objCls.Append(null, record, null);

                        d1 = dHKZBLXS1;
                        Insert(ref record, strDLBM, strKCDLBM0, strDLMJ, strDLMJ0, d1);
                        lOID = objCls.Append(null, record, null);
                    }
                    else if (dQKXS > 0 && dHKZBLXS <= 0)
                    {
                        // Only the before side deducts. With 1000 and 0.10, land-to-land gets 900,
                        // and the before deduction class flowing into the after land class gets
                        // 100.
                        d2 = dChangeArea;
                        Insert(ref record, strDLBM, strDLBM0, strDLMJ, strDLMJ0, d2);
                        lOID = objCls.Append(null, record, null);

                        d1 = dQKXS1;
                        Insert(ref record, strKCDLBM, strDLBM0, strDLMJ, strDLMJ0, d1);
                        lOID = objCls.Append(null, record, null);
                    }
                    else if (dQKXS > 0 && dHKZBLXS > 0)
                    {
                        // When both sides deduct into the same class, only the difference between
                        // the two deductions moves.
                        if (strKCDLBM == strKCDLBM0)
                        {
                            // Equal coefficients take the first branch: the net flow, and no
                            // deduction left over (its row has area 0).
                            if (dQKXS >= dHKZBLXS)
                            {
                                d2 = dChangeArea;
                                Insert(ref record, strDLBM, strDLBM0, strDLMJ, strDLMJ0, d2);
                                lOID = objCls.Append(null, record, null);

                                // Example: 0.10 before and 0.05 after on 1000 gives 900
                                // land-to-land and 50 from the deduction class into the after land
                                // class.
                                d1 = dQKXS1 - dHKZBLXS1;
                                Insert(ref record, strKCDLBM, strDLBM0, strDLMJ, strDLMJ0, d1);
                                lOID = objCls.Append(null, record, null);
                            }
                            else if (dQKXS < dHKZBLXS)
                            {
                                // Example: 0.05 before and 0.10 after on 1000 gives d0 = 900
                                // land-to-land and 100 - 50 = 50 into the after deduction class.
                                d2 = d0;
                                Insert(ref record, strDLBM, strDLBM0, strDLMJ, strDLMJ0, d2);
                                lOID = objCls.Append(null, record, null);

                                d1 = dHKZBLXS1 - dQKXS1;
                                Insert(ref record, strDLBM, strKCDLBM0, strDLMJ, strDLMJ0, d1);
                                lOID = objCls.Append(null, record, null);
                            }
                        }
                        else
                        {
                            // Different deduction classes give three rows. Example: 1000 with 0.10
                            // and 0.05 gives 100 from the before deduction class to the after land
                            // class, 50 from the before land class to the after deduction class,
                            // and 900 - 50 = 850 land-to-land, which totals 1000.
                            d1 = dQKXS1;
                            Insert(ref record, strKCDLBM, strDLBM0, strDLMJ, strDLMJ0, d1);
                            lOID = objCls.Append(null, record, null);

                            d1 = dHKZBLXS1;
                            Insert(ref record, strDLBM, strKCDLBM0, strDLMJ, strDLMJ0, d1);
                            lOID = objCls.Append(null, record, null);

                            d2 = dChangeArea - dHKZBLXS1;
                            Insert(ref record, strDLBM, strDLBM0, strDLMJ, strDLMJ0, d2);
                            lOID = objCls.Append(null, record, null);
                        }
                    }
                }
                objCls.EndBatch();
            }
            catch(Exception exp)
            {
                DebugTool.yDebugStrTime(exp.Message);
                // Any failure while building the rows jumps to the cleanup; the finally block
                // still detaches the record set first.
                goto Label;
            }
            finally
            {
                recSet.Detach();
                queryDef.Dispose();
            }
            DebugTool.yDebugStrTime("开始ToGeoSqlite4...");
            m_geoSqlite3Ex = new GeoSqlite3Ex(m_dbConnection);
            // Copies the flow rows and the overlay result into the SQLite file as 变更流量 and
            // 变更前后总数据.
            if (!m_geoSqlite3Ex.ToGeoSqlite4(objCls, "变更流量", null, null, false, true))
            {
                return;
            }
            if (!m_geoSqlite3Ex.ToGeoSqlite4(sfcls, "变更前后总数据", null, null, false, true))
            {
                return;
            }
            DebugTool.yDebugStrTime("结束ToGeoSqlite4...");

            string strMainPath = BaseOperate.GetMainConfigPath();
            // The summary SQL is read from a file under the main configuration path, and it has to
            // create the TDLYXZBGB table that is queried below.
            string sqlPath = strMainPath + "\\_secondfun_\\LU\\Sqlite\\TDLYXZBGB.sql";
            if (!File.Exists(sqlPath))
            {
                DebugTool.yDebugStrTime("未找到汇总语句：TDLYXZBGB.sql");
                goto Label;
            }
            SQLiteCommand singleSqliteComm = new SQLiteCommand(m_dbConnection);
            string strSql = File.ReadAllText(sqlPath);
            // @unit becomes an arithmetic suffix in the SQL. Example: 1000 square metres gives
            // 1000/10000 = 0.1 hectare, or 1000*3/2000 = 1.5 mu. An unmatched unit leaves @unit in
            // the text as it is.
            switch (cmb_unit.EditValue.ToString())
            {
                case "平方米":
                    strSql = strSql.Replace("@unit", "");
                    break;
                case "公顷":
                    strSql = strSql.Replace("@unit", "/10000");
                    break;
                case "亩":
                    strSql = strSql.Replace("@unit", "*3/2000");
                    break;
                default:
                    break;
            }
            singleSqliteComm.CommandText = strSql;
            try
            {
                // The whole script runs as one command text.
                singleSqliteComm.ExecuteNonQuery();
            }
            catch (Exception exp)
            {
                DebugTool.yDebugStrTime(exp.Message);
                goto Label;
            }

            singleSqliteComm.CommandText = String.Format("select * from TDLYXZBGB");
            sqAdapter.SelectCommand = singleSqliteComm;
            DataTable dTable = new DataTable();
            sqAdapter.Fill(dTable);
            if (dTable == null)
            {
                goto Label;
            }
            // RegisterData exposes each DataSet table under its TableName, so the template has to
            // use a data source named table.
            dTable.TableName = "table";

            //出表
            string strName = "土地利用现状变更表";
            // The FastReport locale is loaded from the configuration folder before the report is
            // created.
            Res.LocaleFolder = strMainPath + "\\Localization";
            Res.LoadLocale(Res.LocaleFolder + "\\Chinese (Simplified).frl");
            Report report = new Report();
            // The template file name is the report title, looked up under _secondfun_\Template.
            string strTempletPath = String.Format(("{0}\\_secondfun_\\Template\\{1}.frx"), strMainPath, strName);
            if (File.Exists(strTempletPath))
            {
                report.Load(strTempletPath);
            }
            else
            {
                MessageBox.Show(String.Format("未找到报表 '{0}' 所对应的模版", "土地利用现状变更表"));
                goto Label;
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(dTable);
                
            // The report parameters TableName and AreaUnit receive the title and the unit text
            // chosen in cmb_unit.
            report.SetParameterValue("TableName", strName);
            report.SetParameterValue("AreaUnit", cmb_unit.EditValue);
            report.RegisterData(ds);
            try
            {
                report.Prepare();
            }
            catch (Exception exp)
            {
                DebugTool.yDebugStrTime(exp.Message);
                MessageBox.Show(String.Format(("准备输出报表 {0} 出错: {1}"), strName, exp.Message));
                goto Label;
            }
            
            ExportBase expBase = new FastReport.Export.OoXML.Excel2007Export();
            string strTablerecordFilePath = BaseGlobalOper.bridadorGetCurDocumetPath(null) + "\\History\\统计出表";
            if (!Directory.Exists(strTablerecordFilePath))
            {
                Directory.CreateDirectory(strTablerecordFilePath);
            }

            // The file name is fixed, so each run overwrites the previous workbook in
            // History\统计出表; the catch message asks the user to check whether that workbook is
            // open.
            m_strTablePathName = String.Format("{0}\\{1}.xlsx", strTablerecordFilePath, strName);
            try
            {
                expBase.ShowProgress = false;
                expBase.Export(report, m_strTablePathName);
                report.Dispose();
                expBase.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + String.Format(("     请查看报表：'{0}' 是否已经打开"), strName));
            }

// Shared cleanup for normal completion and for every goto: it closes the SQLite connection and
// helper, disposes the adapter, closes the flow class and frees the temporary database.
Label:
            //关闭数据库
            if (m_dbConnection != null)
            {
                m_dbConnection.Close();
                m_dbConnection.Dispose();
            }
            if (m_geoSqlite3Ex != null)
            {
                m_geoSqlite3Ex.Close();
            }
            if (sqAdapter != null)
            {
                sqAdapter.Dispose();
            }
            if (objCls != null)
            {
                objCls.Close();
            }
            // The temporary database is freed here and the field cleared, so the next run opens a
            // new one.
            DataBase.FreeTempDB(m_dataBaseTemp);
            m_dataBaseTemp = null;
        }

        /// <summary>
        /// 创建数据库
        /// </summary>
        /// <returns></returns>
        private bool CreateDb()
        {
            // A missing document path is the only CreateDb failure that is shown to the user; the
            // other failures return false silently.
            string strCurDocumentPath = BaseGlobalOper.bridadorGetCurDocumetPath(null);
            if (string.IsNullOrWhiteSpace(strCurDocumentPath))
            {
                XtraMessageBox.Show("请打开工程！");
                return false;
            }
            //创建汇总数据存放文件夹
            m_strExPath = strCurDocumentPath + "\\History\\汇总数据";
            if (!Directory.Exists(m_strExPath))
            {
                Directory.CreateDirectory(m_strExPath);
            }

            // The file name is fixed, so every run rebuilds the same database in History\汇总数据.
            m_strDbPath = m_strExPath + "\\TDLYXZBGB.db";

            //如果存在同名文件，则将原文件删除
            if (!BaseSurveyOper.CreateSqliteDb(m_strDbPath, true))
            {
                return false;
            }

            try
            {
                //创建数据库连接
                m_strConnection = "data source=" + m_strDbPath;
                // The connection string holds only the file path as its data source.
                m_dbConnection = new SQLiteConnection(m_strConnection);

                //打开数据库
                m_dbConnection.Open();
                m_geoSqlite3Ex = new GeoSqlite3Ex(m_dbConnection);
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 执行插入语句
        /// </summary>
        /// <param name="strSql"></param>
        private void Insert(string strSql)
        {
            // Runs one statement on the connection opened by CreateDb, using a new command for
            // each call.
            SQLiteCommand singleSqliteComm = new SQLiteCommand(m_dbConnection);
            singleSqliteComm.CommandText = strSql;
            singleSqliteComm.ExecuteNonQuery();
        }

        /// <summary>
        /// 图斑变更记录插入
        /// </summary>
        /// <param name="record"></param>
        /// <param name="strDLBM_q"></param>
        /// <param name="strDLBM_h"></param>
        /// <param name="strDLBZ_q"></param>
        /// <param name="strDLBZ_h"></param>
        /// <param name="dArea"></param>
        private void Insert(ref MapGIS.GeoObjects.Att.Record record, string strDLBM_q, string strDLBM_h, string strDLBZ_q, string strDLBZ_h, double dArea)
        {
            // The argument order is before code, after code, before note, after note, area; the
            // callers put deduction codes in the code slots to form each flow, and they append the
            // record afterwards.
            record.set_FldVal("地类编码", strDLBM_q);
            record.set_FldVal("地类编码0", strDLBM_h);
            record.set_FldVal("地类备注", strDLBZ_q);
            record.set_FldVal("地类备注0", strDLBZ_h);
            record.set_FldVal("变更面积", dArea);
        }


        /// <summary>
        /// Computes ellipsoidal areas into the field strFldName and passes along that field's own
        /// decimal places (PointLength).
        /// </summary>
        public void methode(SFeatureCls sfcls, IntPtr pSrsData, IntPtr pSrsReal, short shPointLen, string strFldName)
        {
            string strDKFBFldName = "";
            Field field = sfcls.Fields.GetItem(strFldName);
            long length = field.PointLength;

            //计算图斑面积
            ExCuteTool.BridadorCalcEllipseArea(sfcls, strDKFBFldName, strFldName, length);
        }
    }
}
