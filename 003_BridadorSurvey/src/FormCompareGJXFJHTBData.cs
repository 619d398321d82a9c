/*
 * Compares two years of nationally issued land and island sheet-index polygon layers and collects
 * the mismatches in a DataTable. On load, project rows are grouped by year into m_PrjInfoDic, and
 * those years fill both combo boxes. The compare button checks that there are two distinct years,
 * then hands Compare to a FormProgress dialog as a thread. Compare resolves each typed layer name
 * to a path in each year, opens the classes and validates them with ReturnWrongMsg. It then unions
 * each year pair into a temporary class, and GetCheckResult walks the union pieces, adding a row
 * through AddRow for each mismatch. m_Dt, m_RowOrder and listBGTFH live as long as the form, so
 * they carry over between runs and are exposed through the public properties.
 */
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseRightManage;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public partial class FormCompareGJXFJHTBData : XtraForm
    {
        /// <summary>
        /// 国家下发陆地接合图表-变更图幅
        /// </summary>
        public const string STRJHTB_GJXFLUBG = "国家下发陆地接合图表_变更图幅";
        /// <summary>
        /// 国家下发海岛接合图表-变更图幅
        /// </summary>
        public const string STRJHTB_GJXFHDBG = "国家下发海岛接合图表_变更图幅";
        /// <summary>
        /// 图幅号
        /// </summary>
        public const string STRTFH = "图幅号";
        /// <summary>
        /// 图幅号0
        /// </summary>
        public const string STRTFH0 = "图幅号0";
        /// <summary>
        /// GIS_FID_Class1字段
        /// </summary>
        public const string STRGIS_FLD_CLASS1 = "GIS_FID_Class1";
        /// <summary>
        /// GIS_FID_Class2字段
        /// </summary>
        public const string STRGIS_FLD_CLASS2 = "GIS_FID_Class2";
        /// <summary>
        /// OID字段
        /// </summary>
        public const string STROID = "OID";
        #region GET SET

        /// <summary>
        /// 变更图幅
        /// </summary>
        public List<string> ListBGTFH
        {
            // Returns the live list, so anything a caller adds to it becomes a sheet that the next
            // GetCheckResult call skips.
            get { return listBGTFH; }
            // Replaces the list that GetCheckResult reads and appends to; this class never removes
            // entries, so sheet numbers build up across land, island and repeated runs.
            set { listBGTFH = value; }
        }

        /// <summary>
        /// 检查结果数据表
        /// </summary>
        public DataTable CheckResultDt
        {
            // Returns the same table instance that AddRow fills, which is created once in the
            // constructor, so rows from earlier comparisons in this form are still present.
            get { return m_Dt; }
        }

        /// <summary>
        /// 旧年度
        /// </summary>
        public int OldYear
        {
            // Stays zero until a compare click gets past the count check; it holds the last year
            // chosen, even if Compare later stopped on an error.
            get { return m_OldYear; }
        }

        /// <summary>
        /// 新年度
        /// </summary>
        public int NewYear
        {
            get { return m_NewYear; }
        }

        //<year,目视解译数据类>字典集合
        private Dictionary<int, PrjInfo> m_PrjInfoDic = new Dictionary<int, PrjInfo>();

        //两个年度
        private int m_OldYear = 0;
        /// <summary>
        /// Both years are parsed from the combo items on the UI thread before Compare runs;
        /// Compare, ReturnWrongMsg and GetCheckResult all read them.
        /// </summary>
        private int m_NewYear = 0;

        //理论面积字段名称
        private readonly string m_LLMJFldName = "理论面积";
        //图幅面积字段名称
        private readonly string m_TFMJFldName = "破幅面积";
        //省级代码字段名称
        private readonly string m_SJDMFldName = "省级代码";

        //相交分析的容差值
        private double m_Tolerance = 0.000000001;

        //错误信息表数据
        DataTable m_Dt = null;

        //错误信息表第一列
        private readonly string m_Column1_Order = "序号";
        private readonly string m_Column2_WrongInfo = "错误信息";
        private readonly string m_Column3_LayerName = "图层名";
        private readonly string m_Column4_Geometry = "Geometry";
        /// <summary>
        /// Same text as STRTFH, so the result table's sheet column has the same name as the
        /// overlay's sheet field.
        /// </summary>
        private readonly string m_Column5_TFH = "图幅号";

        //不同年度的数据个数
        private int m_YearDataCount = 0;
        //检查结果序号
        private int m_RowOrder = 0;

        //变更图幅
        private List<string> listBGTFH = new List<string>();

        #endregion
        /// <summary>
        /// The result table is built once per form instance, so m_Dt and the row counter keep
        /// growing if the compare button is clicked more than once.
        /// </summary>
        public FormCompareGJXFJHTBData()
        {
            InitializeComponent();
            m_Dt = CreateWrongInfoDt();
        }

        /// <summary>
        /// Fills both combos from the year keys of m_PrjInfoDic, in the dictionary's enumeration
        /// order.
        /// </summary>
        private void FormCompareGJXFJHTBData_Load(object sender, EventArgs e)
        {
            m_PrjInfoDic = GetAllYear();
            m_YearDataCount = m_PrjInfoDic.Count;

            // With no years the combos stay empty and SelectedIndex is never set; the count check
            // in the OK handler stops before SelectedItem is read.
            if (m_YearDataCount < 1)
            {
                return;
            }

            foreach (int year in m_PrjInfoDic.Keys)
            {
                cboEditOldYear.Properties.Items.Add(year);
                cboEditNewYear.Properties.Items.Add(year);
            }
            // Both combos default to the first year, so the user must change one of them, or the
            // OK handler rejects the equal pair.
            cboEditOldYear.SelectedIndex = 0;
            cboEditNewYear.SelectedIndex = 0;
        }

        /// <summary>
        /// Validates the year choice, then shows the progress dialog that carries the comparison
        /// thread.
        /// </summary>
        private void simpleBtnOK_Click(object sender, EventArgs e)
        {
            if (m_YearDataCount < 2)
            {
                XtraMessageBox.Show("当前年度数据个数少于2个，无法完成对比!");
                return;
            }

            // The items were added as boxed ints, so ToString followed by int.Parse gives back the
            // exact key that Compare uses to index m_PrjInfoDic.
            m_OldYear = int.Parse(cboEditOldYear.SelectedItem.ToString());
            m_NewYear = int.Parse(cboEditNewYear.SelectedItem.ToString());

            if (m_OldYear == m_NewYear)
            {
                XtraMessageBox.Show("请选择两个不同年度");
                return;
            }

            // Compare takes an object parameter, which makes it fit ParameterizedThreadStart; this
            // method only hands the thread to FormProgress and does not start it itself.
            Thread thread = new Thread(Compare);
            FormProgress progress = new FormProgress("对比国家下发的陆地或海岛数据", thread, null);
            //将当前线程状态保存 用于界面取消操作线程
            Environment.SetEnvironmentVariable("ThreadStatus", "对比中");
            // The dialog is modal, so this handler returns only after the progress dialog closes.
            progress.ShowDialog();
        }

        private void simpleBtnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it is shown modally, without running a
            // comparison.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Runs on the worker thread given to FormProgress and uses the years parsed on the UI
        /// thread.
        /// </summary>
        private void Compare(object obj)
        {
            FormProgress.SetTipInfo("对比前的数据预处理……");
            // The dictionary indexer throws if a key is missing; both years come from combos
            // filled from these same keys.
            PrjInfo prjinfoOld = m_PrjInfoDic[m_OldYear];
            PrjInfo prjinfoNew = m_PrjInfoDic[m_NewYear];

            string strLdJhLyrName = txtLDJHTB.Text;
            string strHdJhLyrName = txtHDJHTB.Text;

            // Returns before any class is opened, so nothing needs closing, and DialogResult stays
            // unchanged.
            if (string.IsNullOrWhiteSpace(strLdJhLyrName) && string.IsNullOrWhiteSpace(strHdJhLyrName))
            {
                XtraMessageBox.Show("至少输入其中一个待对比图层的名称");
                return;
            }

            // A blank name, or a name not found in that year's layer list, gives null here;
            // GetSFclsByPath turns null into a null class, and ReturnWrongMsg interprets that
            // pattern of nulls.
            string oldLdJhTbUrl = GetSFclsUrlByLyrName(prjinfoOld, strLdJhLyrName);
            string newLdJhTbUrl = GetSFclsUrlByLyrName(prjinfoNew, strLdJhLyrName);
            string oldHdJhTbUrl = GetSFclsUrlByLyrName(prjinfoOld, strHdJhLyrName);
            string newHdJhTbUrl = GetSFclsUrlByLyrName(prjinfoNew, strHdJhLyrName);

            //国家下发陆地接合图表-变更图幅 Url
            string strYearLdlyrBGUrl = GetSFclsUrlByLyrName(prjinfoNew, STRJHTB_GJXFLUBG);
            //国家下发海岛接合图表-变更图幅 Url
            string strYearHdlyrBGUrl = GetSFclsUrlByLyrName(prjinfoNew, STRJHTB_GJXFHDBG);

            SFeatureCls oldYearLdSfcls = GetSFclsByPath(oldLdJhTbUrl);
            SFeatureCls newYearLdSfcls = GetSFclsByPath(newLdJhTbUrl);
            SFeatureCls oldYearHdSfcls = GetSFclsByPath(oldHdJhTbUrl);
            SFeatureCls newYearHdSfcls = GetSFclsByPath(newHdJhTbUrl);
            // Both change-sheet layers are looked up only in the new year; if either is missing,
            // GetCheckResult adds no rows for that layer type.
            SFeatureCls SfclsJHTB_BG = GetSFclsByPath(strYearLdlyrBGUrl);//国家下发陆地海岛接合图表-变更图幅
            SFeatureCls SfclsHD_JHTB_BG = GetSFclsByPath(strYearHdlyrBGUrl);

            FormProgress.SetTipInfo("正在检查界面输入信息的正确性……");
            // Validation needs m_OldYear and m_NewYear, which are already set, because its
            // messages include them.
            string wrongMsg = ReturnWrongMsg(oldYearLdSfcls, newYearLdSfcls, oldYearHdSfcls, newYearHdSfcls);
            if (string.IsNullOrEmpty(wrongMsg))
            {
                //确保生成的临时结果图层的坐标参考系与字段图幅结合图表坐标参考系一致
                int tmpSrID = oldYearLdSfcls != null ? oldYearLdSfcls.SrID : oldYearHdSfcls.SrID;
                // Once validation passes, at least one old-year class is open, since every typed
                // name must resolve in both years; so the SrID choice above never reads from null.
                DataBase tmpDB = DataBase.OpenTempDB();
                // Land and island results go into separate unregistered polygon classes with
                // random GUID names, so the two unions never mix; both use the old year's spatial
                // reference.
                SFeatureCls tmpSfcls = tmpDB.GetXClass(XClsType.GeoSFeaClassNoReg) as SFeatureCls;
                tmpSfcls.Create(Guid.NewGuid().ToString(), GeomType.GeoPolygon, 0, tmpSrID, null);
                SFeatureCls tmpSfclsHd = tmpDB.GetXClass(XClsType.GeoSFeaClassNoReg) as SFeatureCls;
                tmpSfclsHd.Create(Guid.NewGuid().ToString(), GeomType.GeoPolygon, 0, tmpSrID, null);

                FormProgress.SetTipInfo("正在检查两个年度的接合图表图层……");
                DebugTool.yDebugStr("正在检查国家下发陆地接合图表");
                //客户方的当前两个年度的陆地接合图表叠加分析
                bool excuteLand = ExecuteOverlayAnalysis(oldYearLdSfcls, newYearLdSfcls, tmpSfcls, m_Tolerance,
                    MapGIS.Analysis.SpatialAnalysis.OverlayType.OverlayUnion);
                // ExecuteOverlayAnalysis also returns false when either year's class is null, so a
                // blank land name also leads to the failure tip.
                if (excuteLand)
                {
                    // Rows are appended to the shared m_Dt, with the typed layer name written to
                    // the layer column.
                    GetCheckResult(tmpSfcls, SfclsJHTB_BG, txtLDJHTB.Text);
                }
                else
                {
                    FormProgress.SetTipInfo("两年度国家陆地结合图表进行空间分析失败");
                }

                DebugTool.yDebugStr("正在检查国家下发海岛接合图表");
                //客户方的当前两个年度的海岛接合图表叠加分析
                bool excuteIsland = ExecuteOverlayAnalysis(oldYearHdSfcls, newYearHdSfcls, tmpSfclsHd, m_Tolerance,
                    MapGIS.Analysis.SpatialAnalysis.OverlayType.OverlayUnion);
                if (excuteIsland)
                {
                    GetCheckResult(tmpSfclsHd, SfclsHD_JHTB_BG, txtHDJHTB.Text);
                }
                else
                {
                    FormProgress.SetTipInfo("两年度国家海岛结合图表进行空间分析失败");
                }

                // The temporary classes are closed before the temporary database holding them is
                // released.
                CloseSfcls(tmpSfcls);
                CloseSfcls(tmpSfclsHd);
                DataBase.FreeTempDB(tmpDB);
            }

            // Runs on both the error path and the success path; CloseSfcls ignores null classes
            // and classes that are not open.
            CloseSfcls(oldYearLdSfcls);
            CloseSfcls(newYearLdSfcls);
            CloseSfcls(oldYearHdSfcls);
            CloseSfcls(newYearHdSfcls);
            CloseSfcls(SfclsJHTB_BG);
            CloseSfcls(SfclsHD_JHTB_BG);

            // On a validation error, only the message is shown and DialogResult is left unset;
            // success sets it to OK.
            if (!string.IsNullOrEmpty(wrongMsg))
            {
                XtraMessageBox.Show(wrongMsg);
                FormProgress.SetTipInfo("正在取消对比检查……");
            }
            else
                this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 获取GetAllYear年度
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, PrjInfo> GetAllYear()
        {
            // The distinct projection gives the project rows that are keyed by year below; the
            // second query's table is passed to every PrjInfo.
            string strSql = @"SELECT distinct 行政区划代码,行政区划代码标注,专题,专题标注,年度,比例尺,比例尺标注";
            DataSet ds = new DataSet();
            DataTable tableAll = new DataTable("TempPrjAll");
            UserData.GetUserData(User.GetCurLoginUser(), "DC.SurveyManager.cmdSurveyPrj_LU", strSql, 1L, ref tableAll);
            ds.Tables.Add(tableAll);

            DataSet layerNodeDS = new DataSet();
            DataTable layerNodeTable = new DataTable("TempLyrTypeDesp");
            UserData.GetUserData(User.GetCurLoginUser(), "DC.SurveyManager.cmdSurveyPrj_LU", "select *", 1L, ref layerNodeTable);
            layerNodeDS.Tables.Add(layerNodeTable);
            // The table is looked up by the name "1", not by the name given above; DataSet.Tables
            // returns null for a name it does not hold, and that null is what PrjInfo then
            // receives.
            DataTable layerNodeDT = layerNodeDS.Tables["1"];

            //获取 不同年度的起源目视解译数据
            Dictionary<int, PrjInfo> prjInfoYearDic = new Dictionary<int, PrjInfo>();
            for (int i = 0; i < tableAll.Rows.Count; i++)
            {
                //年度
                object objYear = tableAll.Rows[i]["年度"];
                // A DBNull cell is not caught by this check, but its ToString is empty, so
                // TryParse below rejects it and the row is skipped.
                if (objYear == null)
                {
                    continue;
                }

                int year = 0;
                if (!int.TryParse(objYear.ToString(), out year))
                {
                    continue;
                }

                // The first row for a year wins; for example, two rows both for 2019 but with
                // different scales keep only the first.
                if (prjInfoYearDic.ContainsKey(year))
                {
                    continue;
                }


                PrjInfo prjinfo = new PrjInfo(tableAll.Rows[i], 1, layerNodeDT);
                prjInfoYearDic.Add(year, prjinfo);
            }

            return prjInfoYearDic;
        }

        /// <summary>
        /// 根据图层中文名称获取图层路径
        /// </summary>
        /// <param name="prjInfo">工程信息类</param>
        /// <param name="lyrName">图层中文名称</param>
        /// <returns></returns>
        private string GetSFclsUrlByLyrName(PrjInfo prjInfo,string lyrName)
        {
            // Null is the single result for "not requested" and for "not found", and callers treat
            // both the same way.
            if (prjInfo == null || string.IsNullOrWhiteSpace(lyrName))
            {
                return null;
            }

            List<LayerNodeInfo> lyrNodeInfos = prjInfo.LyrInfos();
            if (lyrNodeInfos == null)
            {
                return null;
            }
            foreach (var item in lyrNodeInfos)
            {
                // Only entries with LayerDataType 0 are candidates.
                if (item.LayerDataType != 0)
                {
                    continue;
                }

                // The first entry whose description equals the name wins; CompareTo is
                // culture-sensitive and nothing is trimmed, so surrounding spaces in the text box
                // prevent a match.
                if (item.StrLayerDescribe.CompareTo(lyrName) == 0)
                {
                    return item.StrUrl;
                }
            }

            return null;
        }

        /// <summary>
        /// 要素类叠加分析
        /// </summary>
        /// <param name="sfcls1"></param>
        /// <param name="sfcls2"></param>
        /// <param name="desFeaCls"></param>
        /// <param name="tolerance"></param>
        /// <param name="overlayType"></param>
        /// <returns></returns>
        private bool ExecuteOverlayAnalysis(SFeatureCls sfcls1, SFeatureCls sfcls2, SFeatureCls desFeaCls, double tolerance = 0.0001,
            MapGIS.Analysis.SpatialAnalysis.OverlayType overlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.OverlayIdentity)
        {
            // Any null argument gives false, so callers treat a missing class the same as a failed
            // analysis.
            if ((sfcls1 == null || sfcls2 == null) || desFeaCls == null)
            {
                return false;
            }

            //创建空间分析类
            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis sa = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            sa.ShowBar = false;
            // Compare passes 1e-9 here rather than the 0.0001 default.
            sa.Tolerance = tolerance;
            MapGIS.Analysis.SpatialAnalysis.SPOverlayOption spo = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
            // Compare passes a union, so the output holds pieces from either input; GetCheckResult
            // reads the first input's fields by their plain names and the second input's fields
            // with a 0 suffix.
            spo.OverlayType = overlayType;
            spo.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.OverlayAttDefault;
            spo.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.OverlayInfoFeature;

            //进行要素叠加分析
            bool result = sa.SP_OverLay(sfcls1, sfcls2, desFeaCls, spo);
            // Both analysis objects are disposed whether the overlay succeeded or not, because the
            // result is saved before disposal.
            spo.Dispose();
            sa.Dispose();
            return result;
        }

        /// <summary>
        /// 返回错误信息
        /// </summary>
        /// <param name="oldYearLdSfcls"></param>
        /// <param name="newYearLdSfcls"></param>
        /// <param name="oldYearHdSfcls"></param>
        /// <param name="newYearHdSfcls"></param>
        /// <returns></returns>
        private string ReturnWrongMsg(SFeatureCls oldYearLdSfcls, SFeatureCls newYearLdSfcls, SFeatureCls oldYearHdSfcls, SFeatureCls newYearHdSfcls)
        {
            // The first failing rule wins and its text is returned, and an empty string means
            // every rule passed. The presence checks come first: each layer pair must be open in
            // both years or in neither.
            if (oldYearLdSfcls == null && newYearLdSfcls != null)
            {
                return string.Format("【{0}】年度不含名为【{1}】的图层", m_OldYear, txtLDJHTB.Text);
            }
            else if (oldYearLdSfcls != null && newYearLdSfcls == null)
            {
                return string.Format("【{0}】年度不含名为【{1}】的图层", m_NewYear, txtLDJHTB.Text);
            }
            else if (oldYearHdSfcls == null && newYearHdSfcls != null)
            {
                return string.Format("【{0}】年度不含名为【{1}】的图层", m_OldYear, txtHDJHTB.Text);
            }
            else if (oldYearHdSfcls != null && newYearHdSfcls == null)
            {
                return string.Format("【{0}】年度不含名为【{1}】的图层", m_NewYear, txtHDJHTB.Text);
            }
            else if (oldYearLdSfcls == null && newYearLdSfcls == null && !string.IsNullOrWhiteSpace(txtLDJHTB.Text))
            {
                if (oldYearHdSfcls == null && newYearHdSfcls == null && !string.IsNullOrWhiteSpace(txtHDJHTB.Text))
                {
                    return string.Format("【{0}】年度和【{1}】年度均不存在当前输入的图层", m_OldYear, m_NewYear);
                }
                else
                {
                    return string.Format("【{0}】年度和【{1}】年度均不存在图层【{2}】", m_OldYear, m_NewYear, txtLDJHTB.Text);
                }
            }
            else if (oldYearHdSfcls == null && newYearHdSfcls == null && !string.IsNullOrWhiteSpace(txtHDJHTB.Text))
            {
                if (oldYearLdSfcls == null && newYearLdSfcls == null && !string.IsNullOrWhiteSpace(txtLDJHTB.Text))
                {
                    return string.Format("【{0}】年度和【{1}】年度均不存在当前输入的图层", m_OldYear, m_NewYear);
                }
                else
                {
                    return string.Format("【{0}】年度和【{1}】年度均不存在图层【{2}】", m_OldYear, m_NewYear, txtHDJHTB.Text);
                }
            }

            // Field and reference checks run only for pairs open in both years; a field missing
            // from either year fails, for example when the old layer has the theoretical area
            // field and the new one lacks it.
            if (oldYearLdSfcls != null && newYearLdSfcls != null)
            {
                if ((GetFldIndex(oldYearLdSfcls, m_LLMJFldName) < 0) || (GetFldIndex(newYearLdSfcls, m_LLMJFldName) < 0))
                {
                    return string.Format("【{0}】年度和【{1}】年度陆地结合图表中【{2}】字段名称不一致", m_OldYear, m_NewYear, m_LLMJFldName);
                }

                if ((GetFldIndex(oldYearLdSfcls, m_TFMJFldName) < 0) || (GetFldIndex(newYearLdSfcls, m_TFMJFldName) < 0))
                {
                    return string.Format("【{0}】年度和【{1}】年度陆地结合图表中【{2}】字段名称不一致", m_OldYear, m_NewYear, m_TFMJFldName);
                }

                if ((GetFldIndex(oldYearLdSfcls, m_SJDMFldName) < 0) || (GetFldIndex(newYearLdSfcls, m_SJDMFldName) < 0))
                {
                    return string.Format("【{0}】年度和【{1}】年度陆地结合图表中【{2}】字段名称不一致", m_OldYear, m_NewYear, m_SJDMFldName);
                }

                // Requiring equal SrID within a pair is what lets Compare build the temporary
                // classes with the old year's reference.
                if (oldYearLdSfcls.SrID != newYearLdSfcls.SrID)
                {
                    return string.Format("【{0}】年度和【{1}】年度陆地结合图表坐标参考系不一致", m_OldYear, m_NewYear);
                }
            }

            if (oldYearHdSfcls != null && newYearHdSfcls != null)
            {
                if ((GetFldIndex(oldYearHdSfcls, m_LLMJFldName) < 0) || (GetFldIndex(newYearHdSfcls, m_LLMJFldName) < 0))
                {
                    return string.Format("【{0}】年度和【{1}】年度海岛结合图表中【{2}】字段名称不一致", m_OldYear, m_NewYear, m_LLMJFldName);
                }

                if ((GetFldIndex(oldYearHdSfcls, m_TFMJFldName) < 0) || (GetFldIndex(newYearHdSfcls, m_TFMJFldName) < 0))
                {
                    return string.Format("【{0}】年度和【{1}】年度海岛结合图表中【{2}】字段名称不一致", m_OldYear, m_NewYear, m_TFMJFldName);
                }

                if ((GetFldIndex(oldYearHdSfcls, m_SJDMFldName) < 0) || (GetFldIndex(newYearHdSfcls, m_SJDMFldName) < 0))
                {
                    return string.Format("【{0}】年度和【{1}】年度海岛结合图表中【{2}】字段名称不一致", m_OldYear, m_NewYear, m_SJDMFldName);
                }

                if (oldYearHdSfcls.SrID != newYearHdSfcls.SrID)
                {
                    return string.Format("【{0}】年度和【{1}】年度海岛结合图表坐标参考系不一致", m_OldYear, m_NewYear);
                }
            }

            // An empty result is the only value Compare accepts as valid.
            return string.Empty;
        }

        /// <summary>
        /// Walks every union piece and writes a row for each piece whose old and new attributes
        /// differ or whose source feature is missing in one year; it returns the shared m_Dt.
        /// </summary>
        private DataTable GetCheckResult(SFeatureCls unionSfcls, SFeatureCls SfclsJHTB_BG, string lyrName)
        {
            // A missing change-sheet class stops the whole check for that layer type, even when
            // the checkbox is cleared.
            if (unionSfcls == null || SfclsJHTB_BG == null)
            {
                return m_Dt;
            }

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.Static;
            // A static cursor over the union class; it is detached after the loop.
            RecordSet recordSet = unionSfcls.Select(queryDef);
            string FldName11 = STRGIS_FLD_CLASS1;
            string FldName12 = STRGIS_FLD_CLASS2;
            // Sheet numbers are collected only when the box is ticked, which it is by default;
            // land and island calls share the list, so a land change sheet also suppresses
            // matching island pieces.
            if (checkEdtBG.Checked)//如果  不显示下发的变更图幅，就把国家下发变更图幅里的图幅添加到 变更图幅中
            {
                QueryDef querydef1 = new QueryDef();
                querydef1.CursorType = SetCursorType.SelDynamic;

                RecordSet rds = SfclsJHTB_BG.Select(queryDef);
                rds.MoveFirst();
                while (rds != null && !rds.IsEOF)
                {
                    Record record = rds.Att;
                    object objTFH = record.get_FldVal(STRTFH);
                    if (objTFH != null)
                    {
                        string TFH = objTFH.ToString();
                        // The Contains check keeps each sheet number in the list only once.
                        if (!listBGTFH.Contains(TFH))
                            listBGTFH.Add(TFH);
                    }
                    rds.MoveNext();
                }

                querydef1.Dispose();
                if (rds != null)
                    rds.Detach();
            }
            recordSet.MoveFirst();
            while (recordSet != null && !recordSet.IsEOF)
            {
                Record record = recordSet.Att;
                object objTFH = record.get_FldVal(STRTFH);

                // The new-year sheet number (0 suffix) is preferred; the old-year value is used
                // only when that one is null.
                object objTFH0 = record.get_FldVal(STRTFH0);
                string strMsgTFH = null;
                bool isBGTFH = false;
                if (objTFH0 != null)
                {
                    string TFH = objTFH0.ToString();
                    strMsgTFH = TFH;
                    if (listBGTFH != null && listBGTFH.Count > 0 && listBGTFH.Contains(TFH))
                        isBGTFH = true;
                }
                else if (objTFH != null)
                {
                    string TFH = objTFH.ToString();
                    strMsgTFH = TFH;
                    if (listBGTFH != null && listBGTFH.Count > 0 && listBGTFH.Contains(TFH))
                        isBGTFH = true;
                }

                // Pieces on change sheets get no row at all, even if their attributes differ.
                if (isBGTFH)
                {
                    recordSet.MoveNext();
                    continue;
                }

                //省级代码
                object objCodeOld = record.get_FldVal(m_SJDMFldName);
                // Plain names hold the first overlay input, which is the old year; 0-suffixed
                // names hold the second input, the new year.
                object objCodeNew = record.get_FldVal(m_SJDMFldName + "0");
                //理论面积
                object objMjOld = record.get_FldVal(m_LLMJFldName);
                object objMjNew = record.get_FldVal(m_LLMJFldName + "0");
                //图幅面积
                object objTfmjOld = record.get_FldVal(m_TFMJFldName);
                object objTfmjNew = record.get_FldVal(m_TFMJFldName + "0");
                //备注
                string note = "";
                object objClass1 = record.get_FldVal(FldName11);
                long idClass1 = 0;
                // The cast needs a boxed long; a null value leaves the id at 0, which counts as
                // absent below.
                if (objClass1 != null)
                    idClass1 = (long)objClass1;
                object objClass2 = record.get_FldVal(FldName12);
                long idClass2 = 0;
                if (objClass2 != null)
                    idClass2 = (long)objClass2;
                // This chain adds at most one detailed message, checked in this order: missing old
                // source, missing new source, code, theoretical area, then sheet area.
                if (idClass1 <= 0)
                {
                    note += string.Format("【{0}】年度【OID={1}】的图斑在【{2}】年度中不存在；", m_NewYear.ToString(), idClass1.ToString(), m_OldYear.ToString());
                }
                else if (idClass2 <= 0)
                {
                    note += string.Format("【{0}】年度【OID={1}】的图斑在【{2}】年度不存在；", m_OldYear.ToString(), idClass2.ToString(), m_NewYear.ToString());
                }
                else if (objCodeOld != null && objCodeNew != null && objCodeOld.ToString().CompareTo(objCodeNew.ToString()) != 0)
                {
                    note += string.Format("【{0}】年度OID=【{1}】【省级代码={4}】与【{2}】年度【OID={3}】的图斑【省级代码={5}】不一致；", m_NewYear.ToString(),
                        idClass2.ToString(), m_OldYear.ToString(), idClass1.ToString(), objCodeNew.ToString(), objCodeOld.ToString());
                }
                else if (objMjOld != null && objMjNew != null && Math.Abs((double)objMjOld - (double)objMjNew) >= 0.0001)
                {
                    note += string.Format("【{0}】年度【OID={1}】【理论面积={4}】与【{2}】年度【OID={3}】的图斑【理论面积={5}】的不一致；",
                        m_NewYear.ToString(), idClass2.ToString(), m_OldYear.ToString(), idClass1.ToString(), objMjNew.ToString(), objMjOld.ToString());
                }
                else if (objTfmjOld != null && objTfmjNew != null && Math.Abs((double)objTfmjOld - (double)objTfmjNew) >= 0.0001)
                {
                    note += string.Format("【{0}】年度【OID={1}】【图幅面积={4}】与【{2}】年度【OID={3}】的图斑【图幅面积={5}】不一致；", m_NewYear.ToString(), idClass2.ToString(), m_OldYear.ToString(), idClass1.ToString(), objTfmjNew.ToString(), objTfmjOld.ToString());
                }

                // These three checks run independently of the chain, so one piece can get both a
                // detailed message and a short label; they also flag a value present in only one
                // year, which the chain skips.
                if ((objCodeOld == null && objCodeNew != null) || (objCodeOld != null && objCodeNew == null) || (objCodeOld != null && objCodeNew != null && objCodeOld.ToString().CompareTo(objCodeNew.ToString()) != 0))
                {
                    note += "省级代码不一致；";
                }

                // The (double) casts need boxed doubles. A difference of 0.0001 or more counts:
                // 100.0 against 100.00005 differs by 0.00005 and passes, while 100.0 against
                // 100.0002 fails.
                if ((objMjOld == null && objMjNew != null) || (objMjOld != null && objMjNew == null) || (objMjOld != null && objMjNew != null && Math.Abs((double)objMjOld - (double)objMjNew) >= 0.0001))
                {
                    note += "理论面积不一致；";
                }

                if ((objTfmjOld == null && objTfmjNew != null) || (objTfmjOld != null && objTfmjNew == null) || (objTfmjOld != null && objTfmjNew != null && Math.Abs((double)objTfmjOld - (double)objTfmjNew) >= 0.0001))
                {
                    note += "图幅面积不一致；";
                }


                // An empty note means no mismatch, so the piece adds no row.
                if (!string.IsNullOrEmpty(note))
                {
                    string wrongMsg = string.Format("{0}", note);

                    // A geometry that is not a GeoPolygon leaves the bytes null, and the row is
                    // still written with a null geometry.
                    GeoPolygon geoPolygon = recordSet.Geometry as GeoPolygon;

                    byte[] geoPolygonByteArray = null;

                    if (geoPolygon != null)
                    {
                        geoPolygonByteArray = geoPolygon.Save();
                    }

                    // The layer column gets the typed text box name, not the union class name.
                    AddRow(wrongMsg, geoPolygonByteArray, lyrName, strMsgTFH);//图幅号
                }

                recordSet.MoveNext();
            }
            // The query definition is disposed and the record set detached once every piece has
            // been read.
            queryDef.Dispose();
            if (recordSet != null)
                recordSet.Detach();


            return m_Dt;
        }

        /// <summary>
        /// 获取要素类中指定字段名称的字段索引值
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="fldName"></param>
        /// <returns></returns>
        private int GetFldIndex(SFeatureCls sfcls, string fldName)
        {
            // Returns -1 for a null class or an empty name, so callers' < 0 test treats these like
            // a missing field.
            if ((sfcls == null) || string.IsNullOrEmpty(fldName))
            {
                return -1;
            }

            MapGIS.GeoObjects.Att.Fields unionFeaClsFields = sfcls.Fields;
            return unionFeaClsFields.IndexOf(fldName);
        }

        /// <summary>
        /// 创建错误信息信息表
        /// </summary>
        /// <returns></returns>
        private DataTable CreateWrongInfoDt()
        {
            // Five columns, whose names come from the column fields; AddRow fills them by the same
            // names.
            DataTable dt = new DataTable();
            dt.Columns.Add(m_Column1_Order, typeof(int));
            dt.Columns.Add(m_Column2_WrongInfo, typeof(string));
            dt.Columns.Add(m_Column3_LayerName, typeof(string));
            dt.Columns.Add(m_Column4_Geometry, typeof(byte[]));
            dt.Columns.Add(m_Column5_TFH, typeof(string));
            return dt;
        }

        /// <summary>
        /// 向问题图层表中添加行
        /// </summary>
        private void AddRow(string wrongInfo, byte[] geoPolygonByteArray, string layerName, string strMsgTFH = null)
        {
            DataRow dr = m_Dt.NewRow();
            // Pre-increment makes the first row number 1; the counter is never reset, so numbering
            // continues across runs on the same form.
            dr[m_Column1_Order] = ++m_RowOrder;
            dr[m_Column2_WrongInfo] = wrongInfo;
            dr[m_Column3_LayerName] = layerName;
            dr[m_Column4_Geometry] = geoPolygonByteArray;
            dr[m_Column5_TFH] = strMsgTFH;
            m_Dt.Rows.Add(dr);
        }

        /// <summary>
        /// 关闭要素类
        /// </summary>
        /// <param name="sfcls"></param>
        private void CloseSfcls(SFeatureCls sfcls)
        {
            // Null and unopened classes are ignored, which lets Compare close every handle without
            // checking what was opened.
            if (sfcls == null)
            {
                return;
            }

            if (sfcls.HasOpen())
            {
                sfcls.Close();
            }
        }

        /// <summary>
        /// 根据要素类路径创建新的要素类分析对象
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private SFeatureCls GetSFclsByPath(string path)
        {
            // The object is created before the null check. Null is returned when the path is null
            // or Open fails, so any non-null result is an opened class.
            SFeatureCls sfcls = new SFeatureCls();

            if (path == null)
            {
                sfcls = null;
                return null;
            }

            if (!sfcls.Open(path))
            {
                sfcls = null;
            }

            return sfcls;
        }
    }
}
