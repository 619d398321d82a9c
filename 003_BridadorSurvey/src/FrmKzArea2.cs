/*
 * Balances surveyed areas against control areas issued by the state for three map layers: land
 * parcels (地类图斑), village survey zones (村级调查区) and administrative regions (行政区). On load, a worker
 * thread reads each layer and keeps only records whose 描述说明 is "00" (land) or "01" (island). It
 * groups their areas into per-code dictionaries and shows total, land and island sums in three
 * panels. The level button checks the typed control areas, then a second thread spreads the gap in
 * whole steps over seat-unit codes and then over parcels. It writes the new parcel areas, rolls
 * them up into village and then region survey areas, and re-reads all three layers.
 */
using DevExpress.XtraEditors;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.PluginEngine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
    /// <summary>
    /// 控制面积平差
    /// </summary>
    public partial class FrmKzArea2 : XtraForm
    {
        /// <summary>
        /// 地类图斑图层座落单位代码_陆地
        /// </summary>
        private Dictionary<string, Dictionary<long, double>> m_dicDltbLdZldwdmToDic = new Dictionary<string, Dictionary<long, double>>();

        /// <summary>
        /// 地类图斑图层座落单位代码_海岛
        /// </summary>
        private Dictionary<string, Dictionary<long, double>> m_dicDltbHdZldwdmToDic = new Dictionary<string, Dictionary<long, double>>();

        /// <summary>
        /// 行政区代码_陆地
        /// </summary>
        private Dictionary<string, double> m_dicXzqLdXzqdmToDcmj = new Dictionary<string, double>();

        /// <summary>
        /// 行政区代码_海岛
        /// </summary>
        private Dictionary<string, double> m_dicXzqHdXzqdmToDcmj = new Dictionary<string, double>();

        /// <summary>
        /// 村级调查区代码_陆地
        /// </summary>
        private Dictionary<string, double> m_dicCjdcqLdXzqdmToDcmj = new Dictionary<string, double>();

        /// <summary>
        /// 村级调查区代码_海岛
        /// </summary>
        private Dictionary<string, double> m_dicCjdcqHdXzqdmToDcmj = new Dictionary<string, double>();

        /// <summary>
        /// 地类图斑图层
        /// </summary>
        private SFeatureCls m_sfclsDltb = null;

        /// <summary>
        /// 行政区图层
        /// </summary>
        private SFeatureCls m_sfclsXzq = null;

        /// <summary>
        /// 村级调查区图层
        /// </summary>
        private SFeatureCls m_sfclsCjdcq = null;

        /// <summary>
        /// 陆地面积差
        /// </summary>
        private double m_dLdAreaDiff = 0.0;

        /// <summary>
        /// 海岛面积差
        /// </summary>
        private double m_dHdAreaDiff = 0.0;

        /// <summary>
        /// 面积差限值
        /// </summary>
        private readonly double m_dDiffLimite = 0.0001;

        /// <summary>
        /// Only builds the designer controls. The layer fields stay null until Init runs, and every
        /// analysis and update method returns false while they are null.
        /// </summary>
        public FrmKzArea2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化地图要素图层
        /// </summary>
        /// <returns>如果初始化成功返回true,否则返回false</returns>
        public bool Init()
        {
            // Each layer is found by its name in the current map, and all three must be present
            // for balancing to work.
            Map map = BaseGlobalOper.bridadorGetCurMap((IApplication)null);
            m_sfclsDltb = BaseMapOper.bridadorMapGetsfcls(map, "地类图斑", true);
            m_sfclsXzq = BaseMapOper.bridadorMapGetsfcls(map, "行政区", true);
            m_sfclsCjdcq = BaseMapOper.bridadorMapGetsfcls(map, "村级调查区", true);

            // One message names all three layers whichever one is absent, and Init returns false
            // without checking any fields.
            if (m_sfclsDltb == null || m_sfclsXzq == null || m_sfclsCjdcq == null)
            {
                string strInfo = String.Format("缺少{0}或{1}或{2}图层!", "地类图斑", "行政区", "村级调查区");
                DebugTool.yDebugStrTime(strInfo);
                return false;
            }

            // Each layer must carry the three fields its later analysis and update passes read: a
            // code, an area and 描述说明. The first layer that fails stops the remaining checks.
            if (!BalanceCommonOper.CheckFldComplete(m_sfclsDltb, "地类图斑", new string[] { "座落单位代码", "图斑面积", "描述说明" })
                || !BalanceCommonOper.CheckFldComplete(m_sfclsCjdcq, "村级调查区", new string[] { "座落单位代码", "调查面积", "描述说明" })
                || !BalanceCommonOper.CheckFldComplete(m_sfclsXzq, "行政区", new string[] { "行政区代码", "调查面积", "描述说明" }))
                return false;
            return true;
        }

        /// <summary>
        /// 初始化地类图斑层、村级调查区层和行政区层的陆地和海岛的面积值
        /// </summary>
        private void InitializeArea()
        {
            // Runs on the load thread. The parcel layer is counted first, then regions, then
            // village zones. A failure logs a message and skips the remaining layers, so their
            // panels keep whatever they showed before.
            FormProgress.SetTipInfo(string.Format("正在统计[{0}]图层的陆地和海岛面积!", "地类图斑"));
            if (!AnalysisSfclsDltb())
            {
                DebugTool.yDebugStrTime(string.Format("统计[{0}]图层的陆地和海岛面积失败!", "地类图斑"));
                return;
            }

            FormProgress.SetTipInfo(string.Format("正在统计[{0}]图层的陆地和海岛面积!", "行政区"));
            if (!AnalysisSfclsXzq())
            {
                DebugTool.yDebugStrTime(string.Format("统计[{0}]图层的陆地和海岛面积失败!", "行政区"));
                return;
            }

            FormProgress.SetTipInfo(string.Format("正在统计[{0}]图层的陆地和海岛面积!", "村级调查区"));
            if (!AnalysisSfclsCjdcq())
            {
                DebugTool.yDebugStrTime(string.Format("统计[{0}]图层的陆地和海岛面积失败!", "村级调查区"));
                return;
            }
        }

        /// <summary>
        /// 统计地类图斑图层
        /// </summary>
        /// <returns>统计成功则返回true,否则返回false</returns>
        private bool AnalysisSfclsDltb()
        {
            // Rebuilds both parcel dictionaries and the parcel panel from the layer. It returns
            // false only when the layer is unbound or a required field is missing, and true
            // otherwise, even when no record is read.
            if (m_sfclsDltb == null || m_dicDltbLdZldwdmToDic == null || m_dicDltbHdZldwdmToDic == null)
                return false;
            int nIndexZldwdm = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "座落单位代码", false);
            int nIndexTbmj = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "图斑面积", false);
            int nIndexMssm = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "描述说明", false);

            // A negative field number means the field lookup failed, which also covers a field
            // deleted after Init checked it.
            if (nIndexTbmj < 0 || nIndexMssm < 0 || nIndexZldwdm < 0)
                return false;

            // Client-side static cursor over records whose 描述说明 is neither null nor empty. Values
            // other than "00" and "01" still pass this filter and are skipped in the loop.
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.clsClientStatic;
            queryDef.Filter = String.Format("NOT({0} IS NULL) and NOT({0}='')", "描述说明");
            RecordSet recordSet = m_sfclsDltb.Select(queryDef);
            // Without a record set, the dictionaries and the panel keep their previous contents
            // and the method reports success.
            if (recordSet == null)
            {
                queryDef.Dispose();
                return true;
            }

            double dTbmjTotalLd_Summary = 0;
            double dTbmjTotalHd_Summary = 0;
            // Clearing lets a run after balancing replace stale per-OID areas, because
            // DealWithDltbGroupByZldwdm never overwrites an OID it already holds.
            m_dicDltbLdZldwdmToDic.Clear();
            m_dicDltbHdZldwdmToDic.Clear();
            string strMssm = "";
            // A failed MoveFirst on an empty set ends the loop before any record is read.
            bool bSucMove = recordSet.MoveFirst();
            while (bSucMove && !recordSet.IsEOF)
            {
                // Records without attributes are skipped, and MoveNext must still be called or the
                // loop would never advance.
                Record record = recordSet.Att;
                if (record == null)
                {
                    recordSet.MoveNext();
                    continue;
                }
                // The OID is the key UpdateDltbTbmj later uses to match new areas back to records.
                long lOID = recordSet.CurrentID;
                strMssm = BalanceCommonOper.GetFldValueOfRecord(record, nIndexMssm);
                // Only "00" (land) and "01" (island) are grouped; a record with any other value
                // contributes to neither total.
                if (strMssm == "00" || strMssm == "01")
                {
                    EnumMssmLx enumMssmLx = strMssm == "00" ? EnumMssmLx.LD : EnumMssmLx.HD;
                    string strTbmj = BalanceCommonOper.GetFldValueOfRecord(record, nIndexTbmj);
                    // An empty area counts as 0. A non-empty value that is not a number makes
                    // double.Parse throw a FormatException, which this method does not catch.
                    double dTbmj = string.IsNullOrEmpty(strTbmj) ? 0.0 : BaseMathOper.KeepPoint(double.Parse(strTbmj), 2);
                    string strZldwdm;
                    strZldwdm = strZldwdm = BalanceCommonOper.GetFldValueOfRecord(record, nIndexZldwdm);

                    switch (enumMssmLx)
                    {
                        case EnumMssmLx.LD:
                            {
                                // The running total and the grouped dictionary receive the same
                                // area, so the land sum on the panel matches the sum over all land
                                // entries in m_dicDltbLdZldwdmToDic.
                                dTbmjTotalLd_Summary += dTbmj;
                                DealWithDltbGroupByZldwdm(lOID, dTbmj, strZldwdm, ref m_dicDltbLdZldwdmToDic);
                                break;
                            }
                        case EnumMssmLx.HD:
                            {
                                dTbmjTotalHd_Summary += dTbmj;
                                DealWithDltbGroupByZldwdm(lOID, dTbmj, strZldwdm, ref m_dicDltbHdZldwdmToDic);
                                break;
                            }
                        default:
                            break;
                    }
                }
                recordSet.MoveNext();
            }
            // The cursor and query objects are released only on the normal path; an exception
            // thrown inside the loop skips these calls.
            recordSet.Detach();
            recordSet.Dispose();
            queryDef.Dispose();
            // Example: land 1200.50 and island 30.25 give a displayed total of 1230.75. The parcel
            // panel is later the reference for every balancing step.
            double dTotalArea = dTbmjTotalLd_Summary + dTbmjTotalHd_Summary;
            SetAreaValues(uclClassifyAreaDltb, dTotalArea, dTbmjTotalLd_Summary, dTbmjTotalHd_Summary);
            return true;
        }

        /// <summary>
        /// 统计行政区层
        /// 按描述说明区分陆地(00)和海岛(01),记录不同行政区代码的调查面积
        /// </summary>
        /// <returns>统计成功则返回true,否则返回false</returns>
        private bool AnalysisSfclsXzq()
        {
            // Fills the land and island code-to-area dictionaries for regions and shows their
            // sums. Unlike the parcel pass it does not clear them, so BalanceThread clears them
            // before running it again.
            if (m_sfclsXzq == null)
                return false;
            int nIndexXzqdm = BaseFldOper.bridadorGetFieldNo(m_sfclsXzq, "行政区代码", false);
            int nIndexDcmj = BaseFldOper.bridadorGetFieldNo(m_sfclsXzq, "调查面积", false);
            int nIndexMssm = BaseFldOper.bridadorGetFieldNo(m_sfclsXzq, "描述说明", false);

            if (nIndexDcmj < 0 || nIndexMssm < 0 || nIndexXzqdm < 0)
                return false;

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.clsClientStatic;
            // The same filter as for parcels: only records with a non-empty 描述说明 are read.
            queryDef.Filter = String.Format("NOT({0} IS NULL) and NOT({0}='')", "描述说明");
            RecordSet recordSet = m_sfclsXzq.Select(queryDef);
            // No record set leaves the region dictionaries and panel unchanged and still reports
            // success.
            if (recordSet == null)
            {
                queryDef.Dispose();
                return true;
            }

            string strDcmj_TotalLd_Summary = "";
            long lOID = -1;
            string strMssm = "";
            double dDcmj = 0.0;
            string strXzqdm = "";
            bool bSucMove = recordSet.MoveFirst();
            while (bSucMove && !recordSet.IsEOF)
            {
                Record record = recordSet.Att;
                if (record == null)
                {
                    recordSet.MoveNext();
                    continue;
                }
                lOID = recordSet.CurrentID;
                strMssm = BalanceCommonOper.GetFldValueOfRecord(record, nIndexMssm);
                if (strMssm == "00" || strMssm == "01")
                {
                    EnumMssmLx enumMssmLx = strMssm == "00" ? EnumMssmLx.LD : EnumMssmLx.HD;
                    strDcmj_TotalLd_Summary = BalanceCommonOper.GetFldValueOfRecord(record, nIndexDcmj);
                    // An empty survey area counts as 0, and text that is not a number makes
                    // double.Parse throw.
                    dDcmj = string.IsNullOrEmpty(strDcmj_TotalLd_Summary) ? 0.0 : BaseMathOper.KeepPoint(double.Parse(strDcmj_TotalLd_Summary), 2);
                    // A region code seen again keeps its first area, because
                    // DealWithXzqOrCjdcqGroupByXzqdmOrZldwdm only adds missing keys, so duplicates
                    // of one code are not summed.
                    strXzqdm = strXzqdm = BalanceCommonOper.GetFldValueOfRecord(record, nIndexXzqdm);

                    switch (enumMssmLx)
                    {
                        case EnumMssmLx.LD:
                            {
                                DealWithXzqOrCjdcqGroupByXzqdmOrZldwdm(strXzqdm, dDcmj, ref m_dicXzqLdXzqdmToDcmj);
                                break;
                            }
                        case EnumMssmLx.HD:
                            {
                                DealWithXzqOrCjdcqGroupByXzqdmOrZldwdm(strXzqdm, dDcmj, ref m_dicXzqHdXzqdmToDcmj);
                                break;
                            }
                        default:
                            break;
                    }
                }
                recordSet.MoveNext();
            }
            recordSet.Detach();
            recordSet.Dispose();
            queryDef.Dispose();
            // The panel shows the sums of the dictionary values, which is one area per distinct
            // region code for each of land and island.
            DealWithXzqOrCjdcqDic(uclClassifyAreaXzq, m_dicXzqLdXzqdmToDcmj, m_dicXzqHdXzqdmToDcmj);
            return true;
        }

        /// <summary>
        /// 统计村级调查区层
        /// 按描述说明区分陆地(00)和海岛(01),记录不同座落单位代码的调查面积
        /// </summary>
        /// <returns>统计成功则返回true,否则返回false</returns>
        private bool AnalysisSfclsCjdcq()
        {
            // The same pass as for regions, keyed by the village zone's 座落单位代码. Its dictionaries
            // are not cleared here. After balancing, UpdateCjdcqDcmj has already overwritten the
            // entries whose codes it matched.
            if (m_sfclsCjdcq == null)
                return false;
            int nIndexZldwdm = BaseFldOper.bridadorGetFieldNo(m_sfclsCjdcq, "座落单位代码", false);
            int nIndexDcmj = BaseFldOper.bridadorGetFieldNo(m_sfclsCjdcq, "调查面积", false);
            int nIndexMssm = BaseFldOper.bridadorGetFieldNo(m_sfclsCjdcq, "描述说明", false);

            if (nIndexDcmj < 0 || nIndexMssm < 0 || nIndexZldwdm < 0)
                return false;
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.clsClientStatic;
            queryDef.Filter = String.Format("NOT({0} IS NULL) and NOT({0}='')", "描述说明");
            RecordSet recordSet = m_sfclsCjdcq.Select(queryDef);
            if (recordSet == null)
            {
                queryDef.Dispose();
                return true;
            }

            string strDcmjLd = "";
            double dDcmj = 0.0;
            string strZldwdm = "";
            bool bSucMove = recordSet.MoveFirst();
            while (bSucMove && !recordSet.IsEOF)
            {
                Record record = recordSet.Att;
                if (record == null)
                {
                    recordSet.MoveNext();
                    continue;
                }
                long lOID = recordSet.CurrentID;
                string strMssm = BalanceCommonOper.GetFldValueOfRecord(record, nIndexMssm);
                if (strMssm == "00" || strMssm == "01")
                {
                    EnumMssmLx enumMssmLx = strMssm == "00" ? EnumMssmLx.LD : EnumMssmLx.HD;
                    strDcmjLd = BalanceCommonOper.GetFldValueOfRecord(record, nIndexDcmj);
                    // An empty survey area counts as 0; text that is not a number makes
                    // double.Parse throw.
                    dDcmj = string.IsNullOrEmpty(strDcmjLd) ? 0.0 : BaseMathOper.KeepPoint(double.Parse(strDcmjLd), 2);
                    strZldwdm = BalanceCommonOper.GetFldValueOfRecord(record, nIndexZldwdm);

                    switch (enumMssmLx)
                    {
                        case EnumMssmLx.LD:
                            {
                                // Example: two land records with code A and areas 10 and 12 store
                                // only A→10, the first one read.
                                DealWithXzqOrCjdcqGroupByXzqdmOrZldwdm(strZldwdm, dDcmj, ref m_dicCjdcqLdXzqdmToDcmj);
                                break;
                            }
                        case EnumMssmLx.HD:
                            {
                                DealWithXzqOrCjdcqGroupByXzqdmOrZldwdm(strZldwdm, dDcmj, ref m_dicCjdcqHdXzqdmToDcmj);
                                break;
                            }
                        default:
                            break;
                    }
                }
                recordSet.MoveNext();
            }
            recordSet.Detach();
            recordSet.Dispose();
            queryDef.Dispose();
            // Shows the land and island sums of the village dictionaries on the village panel.
            DealWithXzqOrCjdcqDic(uclClassifyAreaCjdcq, m_dicCjdcqLdXzqdmToDcmj, m_dicCjdcqHdXzqdmToDcmj);
            return true;
        }

        /// <summary>
        /// 处理行政区和村级调查区频数表(陆地和海岛)
        /// </summary>
        /// <param name="uclClassifyArea">面积展示面板,行政区是uclClassifyAreaXzq,村级调查区是uclClassifyAreaCjdcq</param>
        /// <param name="dicLdDmToMj">陆地字典（行政区/村级调查去代码to调查面积）</param>
        /// <param name="dicHdDmToMj">海岛字典（行政区/村级调查去代码to调查面积）</param>
        private void DealWithXzqOrCjdcqDic(UcClassifyArea uclClassifyArea, Dictionary<string, double> dicLdDmToMj, Dictionary<string, double> dicHdDmToMj)
        {
            // Sums the values of each dictionary; a missing panel or dictionary leaves the panel
            // unchanged. Example: land {A:10, B:5} and island {C:2} show a total of 17, land 15
            // and island 2.
            if (uclClassifyArea == null || dicLdDmToMj == null || dicHdDmToMj == null)
                return;
            double dLdAreas = 0.0;
            double dHdAreas = 0.0;
            foreach (string strXzqdm in dicLdDmToMj.Keys)
            {
                dLdAreas += dicLdDmToMj[strXzqdm];
            }
            foreach (string strXzqdm in dicHdDmToMj.Keys)
            {
                dHdAreas += dicHdDmToMj[strXzqdm];
            }
            double dTotalArea = dLdAreas + dHdAreas;
            SetAreaValues(uclClassifyArea, dTotalArea, dLdAreas, dHdAreas);
        }

        /// <summary>
        /// 处理地类图斑陆地和海岛频数表(按座落单位代码分类)
        /// </summary>
        /// <param name="lOID">地类图斑OID</param>
        /// <param name="dTbmj">地类图斑的图斑面积</param>
        /// <param name="strZldwdm">地类图斑的座落单位代码</param>
        /// <param name="dic">座落单位代码to陆地或海岛(OID to 图斑面积)的字典</param>
        private void DealWithDltbGroupByZldwdm(long lOID, double dTbmj, string strZldwdm, ref Dictionary<string, Dictionary<long, double>> dic)
        {
            // The ref parameter lets a null dictionary be replaced by a new one, which the caller
            // then holds. The result is shaped as code → (OID → area).
            if (dic == null)
            {
                dic = new Dictionary<string, Dictionary<long, double>>();
            }
            Dictionary<long, double> dicOIDToTbmj = null;
            if (dic.ContainsKey(strZldwdm))
            {
                dicOIDToTbmj = dic[strZldwdm];
                // A repeated OID under the same code keeps its first area.
                if (!dicOIDToTbmj.ContainsKey(lOID))
                {
                    dicOIDToTbmj.Add(lOID, dTbmj);
                }
                // Stores back the same inner dictionary reference; the Add above has already
                // changed it in place.
                dic[strZldwdm] = dicOIDToTbmj;
            }
            else
            {
                // The first OID seen for a code starts that code's inner dictionary.
                dicOIDToTbmj = new Dictionary<long, double>();
                dicOIDToTbmj.Add(lOID, dTbmj);
                dic.Add(strZldwdm, dicOIDToTbmj);
            }
        }

        /// <summary>
        /// 处理行政区和村级调查区(陆地和海岛)按座落单位代码或者行政区代码分类的调查面积
        /// </summary>
        /// <param name="strXzqdmOrZldwdm">座落单位代码或者行政区代码</param>
        /// <param name="dDcmj">调查面积</param>
        /// <param name="dic">行政区代码或者座落单位代码to调查面积的字典</param>
        private void DealWithXzqOrCjdcqGroupByXzqdmOrZldwdm(string strXzqdmOrZldwdm, double dDcmj, ref Dictionary<string, double> dic)
        {
            // A null dictionary is replaced through the ref parameter, and the caller's field then
            // refers to the new one.
            if (dic == null)
            {
                dic = new Dictionary<string, double>();
            }
            // The first value per key wins, and later values for an existing key are dropped
            // rather than added.
            if (!dic.ContainsKey(strXzqdmOrZldwdm))
            {
                dic.Add(strXzqdmOrZldwdm, dDcmj);
            }
        }

        /// <summary>
        /// 设置TextEdit的值
        /// </summary>
        /// <param name="uclClassifyArea">面积展示面板</param>
        /// <param name="dTotalArea">总面积</param>
        /// <param name="dLdArea">陆地面积</param>
        /// <param name="dHdArea">海岛面积</param>
        private void SetAreaValues(UcClassifyArea uclClassifyArea, double dTotalArea, double dLdArea, double dHdArea)
        {
            // All three boxes of one panel are written together, each with 2 as the last argument
            // to SetTextEditValue. A null panel is ignored.
            if (uclClassifyArea == null)
                return;
            uclClassifyArea.SetTextEditValue(dTotalArea, EnumAreaType.TotalArea, 2);
            uclClassifyArea.SetTextEditValue(dLdArea, EnumAreaType.LdArea, 2);
            uclClassifyArea.SetTextEditValue(dHdArea, EnumAreaType.HdArea, 2);
        }

        /// <summary>
        /// 调平
        /// </summary>
        private void simpleBtnGjxfLdArea_Click(object sender, EventArgs e)
        {
            // Both boxes must parse as numbers, and a failed parse returns without a message. The
            // designer masks admit digits, optionally followed by a dot and at most one decimal
            // digit.
            double dGjxfLdKzmj = 0.0;
            if (!double.TryParse(txtEditGjxfLdKzmj.Text, out dGjxfLdKzmj))
                return;
            double dGjxfHdKzmj = 0.0;
            if (!double.TryParse(txtEditGjxfHdKzmj.Text, out dGjxfHdKzmj))
                return;
            // A value below 0.0001 counts as zero, and at least one of the two control areas must
            // be non-zero. A zero area is later skipped for its type by CheckAreaDiff and
            // GetUpdateSfclsData.
            if (dGjxfLdKzmj < m_dDiffLimite && dGjxfHdKzmj < m_dDiffLimite)
            {
                XtraMessageBox.Show("国家下发的陆地或海岛的控制面积都为0,无法完成调平!");
                return;
            }

            #region 检查陆地调平的面积差

            // Both checks compare against the parcel panel only. Either one can stop the whole
            // run, and the land prompt comes before the island prompt.
            if (!CheckAreaDiff(dGjxfLdKzmj, EnumMssmLx.LD, uclClassifyAreaDltb, "地类图斑", 1000))
                return;
            #endregion
            #region 检查海岛调平的面积差

            if (!CheckAreaDiff(dGjxfHdKzmj, EnumMssmLx.HD, uclClassifyAreaDltb, "地类图斑", 1000))
                return;
            #endregion

            // Absolute gaps between each control area and the parcel panel's current value, kept
            // in fields. Example: control 1000.00 and panel 999.95 give 0.05.
            m_dLdAreaDiff = Math.Abs(BaseMathOper.KeepPoint(dGjxfLdKzmj - uclClassifyAreaDltb.GetTextEditDoubleValue(EnumAreaType.LdArea), 2));
            m_dHdAreaDiff = Math.Abs(BaseMathOper.KeepPoint(dGjxfHdKzmj - uclClassifyAreaDltb.GetTextEditDoubleValue(EnumAreaType.HdArea), 2));

            #region 弹出对话框询问是否继续调平
            // A gap under 0.0001 for a non-zero control area means that type already matches. The
            // user must confirm to go on, and declining cancels both types.
            if (BaseMathOper.KeepPoint(m_dLdAreaDiff, 2) < m_dDiffLimite && dGjxfLdKzmj > m_dDiffLimite)
            {
                if (XtraMessageBox.Show("地类图斑图层陆地面积数据是平的，是否继续?", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
                    return;
            }
            if (BaseMathOper.KeepPoint(m_dHdAreaDiff, 2) < m_dDiffLimite && dGjxfHdKzmj > m_dDiffLimite)
            {
                if (XtraMessageBox.Show("地类图斑图层海岛面积数据是平的，是否继续?", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
                    return;
            }
            #endregion

            // BalanceThread receives the two control areas as an object[] of two boxed doubles.
            // FormProgress is given the thread and that array and shown modally, and the
            // completion message appears once the dialog closes.
            Thread thread = new Thread(new ParameterizedThreadStart(BalanceThread));
            FormProgress formProgress = new Bridador.BaseOper.FormProgress("调平中……", thread, new object[] { dGjxfLdKzmj, dGjxfHdKzmj });
            formProgress.ShowDialog();
            XtraMessageBox.Show("完成调平");
            return;
        }

        /// <summary>
        /// 检查面积步长是否超出，国家下发面积减去当前的面积差是否超出限值
        /// </summary>
        /// <param name="dGjxfLdOrHdKzmj">国家下发的陆地或海岛控制面积</param>
        /// <param name="enumMssmLx">陆地或海岛</param>
        /// <param name="uclClassifyArea">面积展示面板</param>
        /// <param name="strLyrName">图层名称</param>
        /// <param name="dLimitedAreaDiff">面积差提示限值</param>
        /// <returns>继续调平则返回true,否则返回false</returns>
        private bool CheckAreaDiff(double dGjxfLdOrHdKzmj, EnumMssmLx enumMssmLx, IClassifyArea uclClassifyArea, string strLyrName, double dLimitedAreaDiff = 1000)
        {
            // A zero control area or a null panel needs no check and lets the run continue. A step
            // below 0.0001 stops the run, because no whole-step count could be formed from it.
            if (dGjxfLdOrHdKzmj < m_dDiffLimite || uclClassifyArea == null)
            {
                return true;
            }
            if (BalanceConstDefine.BalanceStep < m_dDiffLimite)
            {
                return false;
            }
            bool bContinue = true;
            // The same method serves both types; the enum picks the panel box and the word used in
            // the prompt.
            EnumAreaType enumAreaType = enumMssmLx == EnumMssmLx.LD ? EnumAreaType.LdArea : EnumAreaType.HdArea;
            string strType = enumMssmLx == EnumMssmLx.LD ? "陆地" : "海岛";
            // The current area is read from the panel text rather than the layer, so it reflects
            // the last analysis pass.
            double dTbmj = BaseMathOper.KeepPoint(uclClassifyArea.GetTextEditDoubleValue(enumAreaType), 2);
            double dAreaDiff = Math.Abs(dGjxfLdOrHdKzmj - dTbmj);
            #region 弹出对话框询问是否继续调平
            // Guards the integer step count in DealWithDltbLdOrHdZldwdmToDic, where a gap above
            // int.MaxValue steps could not parse as int. Example: with a step of 0.01, gaps above
            // about 21474836.47 are refused.
            if (dAreaDiff > int.MaxValue * BalanceConstDefine.BalanceStep)
            {
                MessageBox.Show("当前的面积差过大，无法完成调平!面积差="+dAreaDiff.ToString());
                return false;
            }
            // Gaps larger than dLimitedAreaDiff (1000 from the caller) are held for the user's
            // decision; smaller gaps pass without a prompt.
            if (dAreaDiff > dLimitedAreaDiff)
            {
                string strInfo = "";
                if (Math.Abs(dAreaDiff - dTbmj) < m_dDiffLimite)
                {
                    bContinue = false;
                }
                else
                {
                    strInfo = string.Format("国家下发的{0}控制面积与{1}图层中的{0}面积差值的绝对值大于{2}，是否继续调平?", strType, strLyrName, dLimitedAreaDiff);
                    bContinue = (MessageBox.Show(strInfo, "提示", MessageBoxButtons.YesNo) == DialogResult.Yes);
                }
            }
            #endregion
            return bContinue;
        }

        /// <summary>
        /// 进行平差
        /// </summary>
        /// <param name="obj">国家下发的陆地和海岛控制面积</param>
        private void BalanceThread(object obj)
        {
            // Anything other than exactly two boxed doubles ends the thread without changing any
            // layer.
            object[] objs = obj as object[];
            if (objs == null || objs.Length != 2 || !(objs[0] is double) || !(objs[1] is double))
                return;

            double dGjxfArea_Ld = (double)objs[0];
            double dGjxfArea_Hd = (double)objs[1];

            double dLdAreaDiff = 0;
            double dHdAreaDiff = 0;
            Dictionary<long, double> dicLdOIDToTbmjNew = null;
            Dictionary<long, double> dicHdOIDToTbmjNew = null;
            Dictionary<string, double> dicLdZldwdmToBalanceValue = null;
            Dictionary<string, double> dicHdZldwdmToBalanceValue = null;

            // Both new-area maps are computed from the in-memory dictionaries before any layer is
            // written. A type whose control area is zero, or whose gap is already under 0.0001,
            // yields null maps and is left untouched.
            FormProgress.SetTipInfo("正在获取陆地调平的数据");
            GetUpdateSfclsData(EnumMssmLx.LD, dGjxfArea_Ld, out dLdAreaDiff, out dicLdOIDToTbmjNew, out dicLdZldwdmToBalanceValue);
            FormProgress.SetTipInfo("正在获取海岛调平的数据");
            GetUpdateSfclsData(EnumMssmLx.HD, dGjxfArea_Hd, out dHdAreaDiff, out dicHdOIDToTbmjNew, out dicHdZldwdmToBalanceValue);

            #region 1.更新地类图斑
            FormProgress.SetTipInfo("正在更新地类图斑图层图斑面积字段");
            // Parcels are written first. The village step below reads the same dictionaries,
            // taking the new area where an OID has one and the old area otherwise, so it does not
            // depend on re-reading the layer.
            UpdateDltbTbmj(m_sfclsDltb, dicLdOIDToTbmjNew, dicHdOIDToTbmjNew);
            #endregion

            #region 2.更新村级调查区调查面积
            FormProgress.SetTipInfo("正在更新村级调查区图层调查面积字段");
            // Besides writing the village layer, this step updates m_dicCjdcq entries in place,
            // and the region step then reads them. Swapping the two steps would roll up old
            // village areas.
            UpdateCjdcqDcmjByDltb(m_sfclsCjdcq, m_dicDltbLdZldwdmToDic, m_dicDltbHdZldwdmToDic, dicLdOIDToTbmjNew, dicHdOIDToTbmjNew);
            #endregion

            #region 3.地类图斑调平、村级调查区调平后，更新行政区调查面积
            FormProgress.SetTipInfo("正在更新行政区图层调查面积字段");
            // Region areas are derived from the village dictionaries, not from the parcel maps.
            UpdateXzqDcmjByCjdcq(m_sfclsXzq, m_dicCjdcqLdXzqdmToDcmj, m_dicCjdcqHdXzqdmToDcmj);
            #endregion

            #region 重新统计行政区和村级调查区
            FormProgress.SetTipInfo("正在刷新界面");
            // Re-reading refreshes the three panels from the written layers. Only the region
            // dictionaries are cleared first, because their grouping keeps the first value per
            // code and would otherwise show the old areas.
            AnalysisSfclsDltb();
            AnalysisSfclsCjdcq();
            m_dicXzqLdXzqdmToDcmj.Clear();
            m_dicXzqHdXzqdmToDcmj.Clear();
            AnalysisSfclsXzq();
            #endregion
        }

        /// <summary>
        /// 根据控制面积和地类图斑的陆地或海岛面积之差计算得到调平值
        /// </summary>
        /// <param name="enumMssmLx">陆地或海岛</param>
        /// <param name="dGjxfArea">国家下发的控制面积</param>
        /// <param name="dLdOrHdAreaDiff">陆地或海岛的面积差</param>
        /// <param name="dicOIDToTbmjNew">调平后的OID to 图斑面积的字典</param>
        /// <param name="dicZldwdmToBalanceValue">座落单位代码 To 调平值的字典</param>
        /// <returns>返回true</returns>
        private bool GetUpdateSfclsData(EnumMssmLx enumMssmLx, double dGjxfArea, out double dLdOrHdAreaDiff, out Dictionary<long, double> dicOIDToTbmjNew, out Dictionary<string, double> dicZldwdmToBalanceValue)
        {
            // The outputs start as 0 and null so the caller gets defined values on every early
            // return. A control area that is zero or negative skips this type.
            dLdOrHdAreaDiff = 0;
            dicOIDToTbmjNew = null;
            dicZldwdmToBalanceValue = null;
            if (dGjxfArea <= 0)
                return true;

            #region 计算陆地/海岛调平值
            double dTbArea = 0;
            switch (enumMssmLx)
            {
                case EnumMssmLx.LD:
                    // The current area is the parcel panel's land or island value, which is the
                    // sum from the last AnalysisSfclsDltb.
                    dTbArea = BaseMathOper.KeepPoint(uclClassifyAreaDltb.GetTextEditDoubleValue(EnumAreaType.LdArea), 2);
                    break;
                case EnumMssmLx.HD:
                    dTbArea = BaseMathOper.KeepPoint(uclClassifyAreaDltb.GetTextEditDoubleValue(EnumAreaType.HdArea), 2);
                    break;
                default:
                    break;
            }
            // A signed gap, where a positive value means parcels must grow. Example: control
            // 500.00 and panel 499.97 give 0.03. A gap below 0.0001 changes nothing.
            dLdOrHdAreaDiff = BaseMathOper.KeepPoint(dGjxfArea - dTbArea, 2);
            if (Math.Abs(dLdOrHdAreaDiff) < m_dDiffLimite)
                return true;

            switch (enumMssmLx)
            {
                case EnumMssmLx.LD:
                    {
                        // Two stages: the gap is first split among seat-unit codes, then each
                        // code's share is split among its parcels into new absolute areas.
                        DealWithDltbLdOrHdZldwdmToDic(m_dicDltbLdZldwdmToDic, out dicZldwdmToBalanceValue, dLdOrHdAreaDiff);
                        DealWithDltbLdOrHdZldwdmToDicDiff(dicZldwdmToBalanceValue, m_dicDltbLdZldwdmToDic, out dicOIDToTbmjNew);
                        break;
                    }
                case EnumMssmLx.HD:
                    {
                        DealWithDltbLdOrHdZldwdmToDic(m_dicDltbHdZldwdmToDic, out dicZldwdmToBalanceValue, dLdOrHdAreaDiff);
                        DealWithDltbLdOrHdZldwdmToDicDiff(dicZldwdmToBalanceValue, m_dicDltbHdZldwdmToDic, out dicOIDToTbmjNew);
                        break;
                    }
                default:
                    break;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        /// <param name="dAreaDiff">面积差</param>
        /// <param name="enumMssmLx">陆地或海岛</param>
        private void RefreshFormData(double dAreaDiff, EnumMssmLx enumMssmLx)
        {
            // Adds the gap to the land or the island box of each of the three panels, leaves the
            // other type as shown, and recomputes each total. Example: land 100 plus 0.05 with
            // island 20 gives a total of 120.05.
            double dLdAreaDiff = 0.0;
            double dHdAreaDiff = 0.0;
            switch (enumMssmLx)
            {
                case EnumMssmLx.LD:
                    {
                        dLdAreaDiff = dAreaDiff;
                        break;
                    }
                case EnumMssmLx.HD:
                    {
                        dHdAreaDiff = dAreaDiff;
                        break;
                    }
                default:
                    break;
            }

            double dLdArea_Total = uclClassifyAreaDltb.GetTextEditDoubleValue(EnumAreaType.LdArea) + dLdAreaDiff;
            double dHdArea_Total = uclClassifyAreaDltb.GetTextEditDoubleValue(EnumAreaType.HdArea) + dHdAreaDiff;
            double dTotalArea = dLdArea_Total + dHdArea_Total;
            SetAreaValues(uclClassifyAreaDltb, dTotalArea, dLdArea_Total, dHdArea_Total);

            dLdArea_Total = uclClassifyAreaXzq.GetTextEditDoubleValue(EnumAreaType.LdArea) + dLdAreaDiff;
            dHdArea_Total = uclClassifyAreaXzq.GetTextEditDoubleValue(EnumAreaType.HdArea) + dHdAreaDiff;
            dTotalArea = dLdArea_Total + dHdArea_Total;
            SetAreaValues(uclClassifyAreaXzq, dTotalArea, dLdArea_Total, dHdArea_Total);

            dLdArea_Total = uclClassifyAreaCjdcq.GetTextEditDoubleValue(EnumAreaType.LdArea) + dLdAreaDiff;
            dHdArea_Total = uclClassifyAreaCjdcq.GetTextEditDoubleValue(EnumAreaType.HdArea) + dHdAreaDiff;
            dTotalArea = dLdArea_Total + dHdArea_Total;
            SetAreaValues(uclClassifyAreaCjdcq, dTotalArea, dLdArea_Total, dHdArea_Total);
        }

        /// <summary>
        /// 处理地类图斑陆地或海岛字典，将座落单位存储在一个字典内，计算各个座落单位的平差值
        /// </summary>
        /// <param name="dicDltbLdOrHdZldwdmToDic">地类图斑图层座落单位代码,每一类座落单位代码下OID和该OID的图斑面积的字典</param>
        /// <param name="dicZldwdmToBalanceValue">存储每一类座落单位的差值的字典,座落单位代码 To 调平值</param>
        /// <param name="dLdOrHdAreaDiff">陆地或海岛的面积差</param>
        private bool DealWithDltbLdOrHdZldwdmToDic(Dictionary<string, Dictionary<long, double>> dicDltbLdOrHdZldwdmToDic, out Dictionary<string, double> dicZldwdmToBalanceValue, double dLdOrHdAreaDiff)
        {
            // Fails with a null output when there are no codes, no gap, or a step below 0.0001.
            dicZldwdmToBalanceValue = null;

            #region 各参数检查
            if (dicDltbLdOrHdZldwdmToDic == null || dicDltbLdOrHdZldwdmToDic.Count == 0 || dLdOrHdAreaDiff == 0 || BalanceConstDefine.BalanceStep < m_dDiffLimite)
            {
                return false;
            }
            if (dicZldwdmToBalanceValue == null)
            {
                dicZldwdmToBalanceValue = new Dictionary<string, double>();
            }
            dicZldwdmToBalanceValue.Clear();
            #endregion

            #region 遍历地类图斑陆地或海岛字典，计算座落单位总面积到表ZldwdmTotal
            // Per-code sums of the current parcel areas. They only set the order in which codes
            // are served; the amounts themselves come from the step count.
            Dictionary<string, double> dicZldwdmTotal = new Dictionary<string, double>();
            foreach (string strZldwdm in dicDltbLdOrHdZldwdmToDic.Keys)
            {
                #region 细部计算
                double dTbmj = 0;
                Dictionary<long, double> dicOIDToTbmj = dicDltbLdOrHdZldwdmToDic[strZldwdm];
                if (dicOIDToTbmj == null)
                    return false;
                foreach (long lOID in dicOIDToTbmj.Keys)
                {
                    dTbmj += dicOIDToTbmj[lOID];
                }
                // A code whose inner dictionary is null aborts the whole split; it returns false
                // with the output still empty.
                dicZldwdmTotal.Add(strZldwdm, dTbmj);
                #endregion
            }
            double dBalanceStep = BalanceConstDefine.BalanceStep;
            if (dicZldwdmTotal.Count == 0 || dBalanceStep < m_dDiffLimite)
                return false;

            // The quotient is rounded to the nearest whole step before parsing; for example, 12.5
            // with a step of 0.01 gives "1250", and a quotient like 1249.9999999 also gives "1250".
            double dCount = dLdOrHdAreaDiff / dBalanceStep;
            string strCount = Math.Round(dCount).ToString();
            int nCount = 0;
            // A rounded count of 0 fails the split and leaves this type unchanged, and the debug
            // line is the only sign of it. Math.Round rounds half to even by default, so a
            // quotient of exactly 0.5 gives 0.
            if (string.IsNullOrWhiteSpace(strCount) || !int.TryParse(strCount, out nCount) || nCount == 0)
            {
                DebugTool.yDebugStr("计算总步长值失败!");
                return false;
            }
            // The sign is dropped here and restored through the sign of the step below.
            nCount = Math.Abs(nCount);
            // The order that SortValue leaves in dicZldwdmTotal decides which codes receive the
            // extra step.
            BalanceCommonOper<string>.SortValue<double>(ref dicZldwdmTotal);

            // An even split of nCount steps over the codes: each gets nMeadiumCount steps, and the
            // first nMore codes get one more. Example: a gap of -0.07 with a step of 0.01 gives 7
            // steps over 3 codes, so 2 each plus 1 extra, giving -0.03, -0.02 and -0.02, which sum
            // to -0.07.
            int nMore = nCount % dicZldwdmTotal.Count;

            int nMeadiumCount = nCount / dicZldwdmTotal.Count;

            int nMoreUsed = 0;

            // The step takes the sign of the gap, so a negative gap shrinks areas.
            dBalanceStep = dLdOrHdAreaDiff < 0 ? -dBalanceStep : dBalanceStep;
            int nIJKey = 0;
            #endregion

            #region 遍历ZldwdmTotal,并进行国家下发面积和当前总面积的平差,赋值到dicZldwdmToBalanceValue
            foreach (string strZldwdm in dicZldwdmTotal.Keys)
            {
                #region 细部处理
                nIJKey++;
                // With fewer steps than codes, only the first nMore codes get one step and the
                // loop ends. Example: 2 steps over 3 codes give one step each to the first two
                // codes, and the third code gets no entry.
                if (nMeadiumCount == 0 && nIJKey > nMore)
                    break;
                double dTbArea = dicZldwdmTotal[strZldwdm];
                double dBalanceValue = 0;
                if (nMoreUsed < Math.Abs(nMore))
                {
                    dBalanceValue = BaseMathOper.KeepPoint(nMeadiumCount * dBalanceStep + dBalanceStep, 2);
                    nMoreUsed++;
                }
                else
                {
                    dBalanceValue = BaseMathOper.KeepPoint(nMeadiumCount * dBalanceStep, 2);
                }
                // Only codes reached by the loop get an entry, so the parcel stage sees only codes
                // that received steps.
                dicZldwdmToBalanceValue.Add(strZldwdm, dBalanceValue);
                #endregion
            }
            #endregion
            return true;
        }

        /// <summary>
        /// 处理地类图斑图层座落单位代码OID字典,将各个座落单位的平差值分配到其图斑上
        /// </summary>
        /// <param name="dicZldwdmToBalanceValue">座落单位代码 To 调平值的字典</param>
        /// <param name="dicDltbLdOrHdZldwdmToDic">座落单位代码 To (OID to 图斑面积)的字典</param>
        /// <param name="dicDltbOIDToTbmj">调平后的OID to 图斑面积的字典</param>
        private bool DealWithDltbLdOrHdZldwdmToDicDiff(Dictionary<string, double> dicZldwdmToBalanceValue, Dictionary<string, Dictionary<long, double>> dicDltbLdOrHdZldwdmToDic, out Dictionary<long, double> dicDltbOIDToTbmj)
        {
            dicDltbOIDToTbmj = null;

            #region 各参数检查
            // An empty or missing share map yields a null output, which UpdateDltbTbmj treats as
            // nothing to write for this type.
            if (dicZldwdmToBalanceValue == null || dicZldwdmToBalanceValue.Count == 0 || dicDltbLdOrHdZldwdmToDic == null || dicDltbLdOrHdZldwdmToDic.Count == 0)
            {
                return false;
            }
            if (dicDltbOIDToTbmj == null)
            {
                dicDltbOIDToTbmj = new Dictionary<long, double>();
            }
            dicDltbOIDToTbmj.Clear();
            #endregion

            foreach (string strZldwdm in dicZldwdmToBalanceValue.Keys)
            {
                double dBalanceValue = dicZldwdmToBalanceValue[strZldwdm];
                // A share under 0.0001 leaves that code's parcels unchanged.
                if (Math.Abs(dBalanceValue) < m_dDiffLimite)
                    continue;

                if (dicDltbLdOrHdZldwdmToDic.ContainsKey(strZldwdm))
                {
                    #region 细部处理(将座落单位相同的所有图斑平均分配调平值)
                    //得到现有当前化 座落单位代码 to (OID to 面积) 的字典
                    Dictionary<long, double> dicOIDToTbmj = dicDltbLdOrHdZldwdmToDic[strZldwdm];
                    // An empty parcel group is skipped, and its share is not passed on to any
                    // other code.
                    if (dicOIDToTbmj.Count == 0)
                        continue;
                    // 调平值内含的步长个数
                    int nMoreCount = Math.Abs((int)BaseMathOper.KeepPoint(dBalanceValue / BalanceConstDefine.BalanceStep, 2));
                    // The order that SortValue leaves among the code's parcels decides which ones
                    // take the extra step.
                    BalanceCommonOper<long>.SortValue<double>(ref dicOIDToTbmj);
                    // The same split as at code level, now per parcel, with the (int) cast above
                    // truncating toward zero. Example: a share of -0.03 with a step of 0.01 is 3
                    // steps. Over 2 parcels each gets 1 and the first gets one more, so their
                    // areas change by -0.02 and -0.01.
                    int nMore = nMoreCount % dicOIDToTbmj.Count;
                    int nMediumCount = nMoreCount / dicOIDToTbmj.Count;
                    int nMoreUsed = 0;
                    double dBalanceStep = BalanceConstDefine.BalanceStep;
                    int nMeadiumCount = 0;
                    if (dBalanceValue < 0)
                        dBalanceStep = -dBalanceStep;
                    foreach (long lOID in dicOIDToTbmj.Keys)
                    {
                        nMeadiumCount++;
                        // With fewer steps than parcels, the parcels beyond the step count are
                        // left out of the output and keep their areas.
                        if (nMediumCount == 0 && nMeadiumCount > nMoreCount)
                            break;
                        double dBalanceValuePart = dicOIDToTbmj[lOID];
                        // nMoreUsed counts how many parcels have already taken the extra step.
                        if (nMoreUsed < nMore)
                        {
                            //前nMore个图斑平均分配的值为nMediumCount*dBalanceStep + dBalanceStep
                            dBalanceValuePart = BaseMathOper.KeepPoint(dBalanceValuePart + nMediumCount * dBalanceStep + dBalanceStep, 2);
                            nMoreUsed++;
                        }
                        else
                        {
                            dBalanceValuePart = BaseMathOper.KeepPoint(dBalanceValuePart + nMediumCount * dBalanceStep, 2);
                        }
                        // The stored value is the parcel's new absolute area, not the change. Only
                        // parcels that received steps appear in the output.
                        dicDltbOIDToTbmj.Add(lOID, dBalanceValuePart);
                    }
                    #endregion
                }
            }
            return false;
        }

        /// <summary>
        /// 更新地类图斑(其陆地/海岛)的dicDltbOIDToTbmj里面OID和对应的图斑面积
        /// </summary>
        /// <param name="dicLd">陆地OID to 调平后图斑面积的字典</param>
        /// <param name="dicHd">海岛OID to 调平后图斑面积的字典</param>
        private bool UpdateDltbTbmj(SFeatureCls sfclsDltb, Dictionary<long, double> dicLd, Dictionary<long, double> dicHd)
        {
            // When neither type has anything to write, the method returns true without touching
            // the layer.
            if (sfclsDltb == null)
                return false;
            if ((dicLd == null || dicLd.Count == 0) && (dicHd == null || dicHd.Count == 0))
                return true;
            int nFldNoTbmj = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "图斑面积", false);
            int nFldNoMssm = BaseFldOper.bridadorGetFieldNo(sfclsDltb, "描述说明", false);
            // Only the area field is in the batch buffer, so each AddRow sends a single value for
            // that field.
            short[] snFldIndexs = { (short)nFldNoTbmj };
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.clsClientStatic;
            // This filter drops only a null 描述说明, and the loop still checks for "00" or "01".
            queryDef.Filter = String.Format("NOT({0} IS NULL)", "描述说明");
            RecordSet recordSet = sfclsDltb.Select(queryDef);
            if (recordSet == null)
            {
                queryDef.Dispose();
                return true;
            }

            UpdateBuffer updatebuff = sfclsDltb.BatUpdateAtt(snFldIndexs);
            if (updatebuff != null)
            {
                bool bSucMove = recordSet.MoveFirst();
                while (bSucMove && !recordSet.IsEOF)
                {
                    Record record = recordSet.Att;
                    if (record == null)
                    {
                        recordSet.MoveNext();
                        continue;
                    }
                    long lOID = recordSet.CurrentID;
                    // 描述说明 is read straight from the record, and a null value becomes "" and
                    // matches neither type.
                    var tempMssm = record.get_FldVal(nFldNoMssm);
                    string strMssm = tempMssm == null ? "" : tempMssm.ToString();

                    object[] vals = new object[1];
                    // A row is written only when its OID is in the map for its own type, so each
                    // parcel is added at most once.
                    if (strMssm == "00")
                    {
                        if (dicLd != null && dicLd.ContainsKey(lOID))
                        {
                            vals[0] = dicLd[lOID];
                            updatebuff.AddRow(lOID, vals);
                        }
                    }
                    else if (strMssm == "01")
                    {
                        if (dicHd != null && dicHd.ContainsKey(lOID))
                        {
                            vals[0] = dicHd[lOID];
                            updatebuff.AddRow(lOID, vals);
                        }
                    }
                    recordSet.MoveNext();
                }
                // All rows are written by a single flush. A failure is only logged, and the method
                // still returns true.
                if (!updatebuff.FlushBuff())
                {
                    DebugTool.yDebugStrTime("批量更新地类图斑失败!");
                }
            }
            // The buffer is disposed whether or not the flush succeeded.
            if (updatebuff != null)
            {
                updatebuff.Dispose();
            }
            recordSet.Detach();
            recordSet.Dispose();
            queryDef.Dispose();
            return true;
        }

        /// <summary>
        /// 更新村级调查区图层的调查面积
        /// </summary>
        /// <param name="dicLd">地类图斑陆地座落单位代码 to (OID to 图斑面积)的字典</param>
        /// <param name="dicHd">地类图斑海岛座落单位代码 to (OID to 图斑面积)的字典</param>
        /// <param name="dicDltbLdOIDToTbmj">调平后的陆地OID to 图斑面积的字典</param>
        /// <param name="dicDltbHdOIDToTbmj">调平后的海岛OID to 图斑面积的字典</param>
        /// <returns>成功则返回true，否则返回false</returns>
        private bool UpdateCjdcqDcmjByDltb(SFeatureCls sfclsCjdcq, Dictionary<string, Dictionary<long, double>> dicLd, Dictionary<string, Dictionary<long, double>> dicHd, Dictionary<long, double> dicDltbLdOIDToTbmj, Dictionary<long, double> dicDltbHdOIDToTbmj)
        {
            #region 参数检查
            // The dictionaries are the parcel groupings from the last AnalysisSfclsDltb. Null
            // new-area maps are allowed and mean the old areas are used throughout.
            if (sfclsCjdcq == null || dicLd == null || dicHd == null)
            {
                return false;
            }

            #endregion

            #region 陆地
            Dictionary<string, double> dicLdByZldwdm = new Dictionary<string, double>();
            double dTotalArea = 0;

            Dictionary<long, double> dicOIDToTbmj = null;
            if (dicLd != null && dicLd.Count > 0)
            {
                foreach (string strZldwdm in dicLd.Keys)
                {
                    dicOIDToTbmj = dicLd[strZldwdm];
                    dTotalArea = 0;
                    // Each code's total uses the new area for a balanced OID and the stored area
                    // otherwise. Example: OID 1 going from 10.00 to 9.98 and OID 2 staying at 5.00
                    // total 14.98.
                    foreach (long lOID in dicOIDToTbmj.Keys)
                    {
                        if (dicDltbLdOIDToTbmj != null && dicDltbLdOIDToTbmj.ContainsKey(lOID))
                        {
                            dTotalArea += dicDltbLdOIDToTbmj[lOID];
                        }
                        else
                            dTotalArea += dicOIDToTbmj[lOID];
                    }
                    dicLdByZldwdm.Add(strZldwdm, dTotalArea);
                }
            }
            // Codes are rolled up to village keys before village records are matched.
            DealWithDltbLdOrHdZldwdmToAreaTotal(ref dicLdByZldwdm);
            #endregion
            #region 海岛
            Dictionary<string, double> dicHdByZldwdm = new Dictionary<string, double>();
            if (dicHd != null && dicHd.Count > 0)
            {
                foreach (string strZldwdm in dicHd.Keys)
                {
                    dicOIDToTbmj = dicHd[strZldwdm];
                    dTotalArea = 0;
                    foreach (long lOID in dicOIDToTbmj.Keys)
                    {
                        if (dicDltbHdOIDToTbmj != null && dicDltbHdOIDToTbmj.ContainsKey(lOID))
                        {
                            dTotalArea += dicDltbHdOIDToTbmj[lOID];
                        }
                        else
                            dTotalArea += dicOIDToTbmj[lOID];
                    }

                    dicHdByZldwdm.Add(strZldwdm, dTotalArea);
                }
            }
            // Island codes are rolled up the same way as land codes.
            DealWithDltbLdOrHdZldwdmToAreaTotal(ref dicHdByZldwdm);
            #endregion

            // The result of the village write is the result of this whole step.
            return UpdateCjdcqDcmj(sfclsCjdcq, dicLdByZldwdm, dicHdByZldwdm);
        }

        /// <summary>
        /// 更新村级调查区图层的调查面积
        /// </summary>
        /// <param name="dicLdByZldwdm">dicLdByZldwdm:需要更新的陆地村级调查区的座落单位代码 to 调查面积</param>
        /// <param name="dicHdByZldwdm">dicHdByZldwdm:需要更新的海岛村级调查区的座落单位代码 to 调查面积</param>
        /// <returns>成功则返回true，否则返回false</returns>
        private bool UpdateCjdcqDcmj(SFeatureCls sfclsCjdcq, Dictionary<string, double> dicLdByZldwdm, Dictionary<string, double> dicHdByZldwdm)
        {
            #region 参数检查
            // Both maps must be non-null, though either may be empty, in which case no record of
            // that type is written.
            if (sfclsCjdcq == null || dicLdByZldwdm == null || dicHdByZldwdm == null)
            {
                return false;
            }
            #endregion

            int nIndexZldwdm = BaseFldOper.bridadorGetFieldNo(sfclsCjdcq, "座落单位代码", false);
            int nIndexDcmj = BaseFldOper.bridadorGetFieldNo(sfclsCjdcq, "调查面积", false);
            int nIndexMssm = BaseFldOper.bridadorGetFieldNo(sfclsCjdcq, "描述说明", false);

            if (nIndexZldwdm < 0 || nIndexDcmj < 0 || nIndexMssm < 0)
                return false;

            // Only the survey-area field is sent through the batch buffer.
            short[] snFlds = { (short)nIndexDcmj };
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.clsClientStatic;
            // Selects records whose 描述说明 is neither null nor empty.
            queryDef.Filter = String.Format("NOT({0} IS NULL) and NOT({0} = '')", "描述说明", "座落单位代码");
            RecordSet recordSet = sfclsCjdcq.Select(queryDef);
            if (recordSet == null)
            {
                queryDef.Dispose();
                return true;
            }

            // The buffer collects rows during the loop and writes them all at the flush below.
            UpdateBuffer updatebuff = sfclsCjdcq.BatUpdateAtt(snFlds);
            if (updatebuff != null)
            {
                bool bSucMove = recordSet.MoveFirst();
                while (bSucMove && !recordSet.IsEOF)
                {
                    Record record = recordSet.Att;
                    if (record == null)
                    {
                        recordSet.MoveNext();
                        continue;
                    }
                    long lOID = recordSet.CurrentID;
                    string strMssm = BalanceCommonOper.GetFldValueOfRecord(record, nIndexMssm);

                    object[] vals = new object[1];
                    string strZldwdm = BalanceCommonOper.GetFldValueOfRecord(record, nIndexZldwdm);
                    string strDcmj = BalanceCommonOper.GetFldValueOfRecord(record, nIndexDcmj);
                    double dDcmj = string.IsNullOrEmpty(strDcmj) ? 0.0 : BaseMathOper.KeepPoint(double.Parse(strDcmj), 2);

                    // A record is written only when its 座落单位代码 exactly equals a rolled-up key, so
                    // village codes stored at another length or with other padding are not
                    // updated.
                    if (strMssm == "00")
                    {
                        if (dicLdByZldwdm.ContainsKey(strZldwdm))
                        {
                            vals[0] = dicLdByZldwdm[strZldwdm];
                            // The in-memory village dictionary is kept in step with the written
                            // value, but only for codes it already holds. UpdateXzqDcmjByCjdcq
                            // reads these dictionaries next.
                            if (m_dicCjdcqLdXzqdmToDcmj.ContainsKey(strZldwdm))
                            {
                                m_dicCjdcqLdXzqdmToDcmj[strZldwdm] = dicLdByZldwdm[strZldwdm];
                            }
                            updatebuff.AddRow(lOID, vals);
                        }
                    }
                    else if (strMssm == "01")
                    {
                        if (dicHdByZldwdm.ContainsKey(strZldwdm))
                        {
                            vals[0] = dicHdByZldwdm[strZldwdm];
                            if (m_dicCjdcqHdXzqdmToDcmj.ContainsKey(strZldwdm))
                            {
                                m_dicCjdcqHdXzqdmToDcmj[strZldwdm] = dicHdByZldwdm[strZldwdm];
                            }
                            updatebuff.AddRow(lOID, vals);
                        }
                    }
                    recordSet.MoveNext();
                }
                // One flush writes every collected row; a failure is logged and success is still
                // returned.
                if (!updatebuff.FlushBuff())
                {
                    DebugTool.yDebugStrTime("批量更新村级调查区失败!");
                }
            }
            if (updatebuff != null)
            {
                updatebuff.Dispose();
            }
            recordSet.Detach();
            recordSet.Dispose();
            queryDef.Dispose();
            return true;
        }

        /// <summary>
        /// 处理地类图斑陆地和海岛座落单位代码总面积，座落单位代码取前12位并在右侧补0至19位后合计面积
        /// </summary>
        /// <param name="dic">座落单位代码 to 面积的字典</param>
        private void DealWithDltbLdOrHdZldwdmToAreaTotal(ref Dictionary<string, double> dic)
        {
            // Rolls parcel seat-unit codes up to a 19-character village key: codes longer than 12
            // characters keep their first 12, shorter ones keep all, then '0' pads the right to
            // 19. Example: 1234567890121234567 becomes 1234567890120000000, and codes sharing
            // those 12 characters are summed.
            if (dic == null)
                return;
            Dictionary<string, double> dicTemp = new Dictionary<string, double>();
            foreach (string strZldwdm in dic.Keys)
            {
                double dTbmj = dic[strZldwdm];
                string strZldwdmTemp = strZldwdm;
                if (strZldwdm.Length > 12)
                {
                    strZldwdmTemp = strZldwdm.Substring(0, 12).PadRight(19, '0');
                }
                else
                {
                    strZldwdmTemp = strZldwdm.PadRight(19, '0');
                }
                // Areas that share a key are accumulated, and each partial sum goes through
                // KeepPoint with 2.
                if (dicTemp.ContainsKey(strZldwdmTemp))
                {
                    dicTemp[strZldwdmTemp] = BaseMathOper.KeepPoint(dicTemp[strZldwdmTemp] + dTbmj, 2);
                }
                else
                {
                    dicTemp.Add(strZldwdmTemp, BaseMathOper.KeepPoint(dTbmj, 2));
                }
            }
            // Replacing the caller's reference is why the parameter is ref; the input dictionary
            // itself is not changed.
            dic = dicTemp;
        }

        /// <summary>
        /// 更新行政区图层的调查面积
        /// </summary>
        /// <param name="dicCjdcqLdXzqdmToDcmj">村级调查区陆地座落单位代码 to 调查面积</param>
        /// <param name="dicCjdcqHdXzqdmToDcmj">村级调查区海岛座落单位代码 to 调查面积</param>
        /// <returns>成功则返回true，否则返回false</returns>
        private bool UpdateXzqDcmjByCjdcq(SFeatureCls sfclsXzq, Dictionary<string, double> dicCjdcqLdXzqdmToDcmj, Dictionary<string, double> dicCjdcqHdXzqdmToDcmj)
        {
            #region 参数检查
            // Region totals come from the village dictionaries, which UpdateCjdcqDcmj has just
            // refreshed for the codes it matched.
            if (sfclsXzq == null || dicCjdcqLdXzqdmToDcmj == null || dicCjdcqHdXzqdmToDcmj == null)
            {
                return false;
            }
            #endregion
            #region 统计村级调查区的陆地调查面积总和
            Dictionary<string, double> dicLdZldwdmTown = new Dictionary<string, double>();
            string strXzqdm = "";
            double dTotalArea = 0;
            if (dicCjdcqLdXzqdmToDcmj != null)
            {
                foreach (string strZldwdm in dicCjdcqLdXzqdmToDcmj.Keys)
                {
                    // Codes shorter than 9 characters have no region prefix and are skipped.
                    if (strZldwdm.Length < 9)
                    {
                        continue;
                    }
                    dTotalArea = dicCjdcqLdXzqdmToDcmj[strZldwdm];
                    // The first 9 characters form the region key, and village areas that share it
                    // are summed. Example: 1234567890120000000 gives 123456789.
                    strXzqdm = strZldwdm.Substring(0, 9);
                    if (!dicLdZldwdmTown.ContainsKey(strXzqdm))
                    {
                        dicLdZldwdmTown.Add(strXzqdm, dTotalArea);
                    }
                    else
                        dicLdZldwdmTown[strXzqdm] += dTotalArea;
                }
            }

            #endregion
            #region 统计村级调查区的海岛调查面积总和
            // The island totals are built the same way, in a separate map.
            Dictionary<string, double> dicHdZldwdmTown = new Dictionary<string, double>();
            if (dicCjdcqHdXzqdmToDcmj != null)
            {
                foreach (string strZldwdm in dicCjdcqHdXzqdmToDcmj.Keys)
                {
                    if (strZldwdm.Length < 9)
                    {
                        continue;
                    }
                    dTotalArea = dicCjdcqHdXzqdmToDcmj[strZldwdm];
                    strXzqdm = strZldwdm.Substring(0, 9);
                    if (!dicHdZldwdmTown.ContainsKey(strXzqdm))
                    {
                        dicHdZldwdmTown.Add(strXzqdm, dTotalArea);
                    }
                    else
                        dicHdZldwdmTown[strXzqdm] += dTotalArea;
                }
            }
            #endregion
            // The result of the region write is the result of this step.
            return UpdateXzqDcmj(sfclsXzq, dicLdZldwdmTown, dicHdZldwdmTown);
        }

        /// <summary>
        /// 行政区图层调查面积更新
        /// </summary>
        /// <returns>成功则返回true，否则返回false</returns>
        private bool UpdateXzqDcmj(SFeatureCls sfclsXzq, Dictionary<string, double> dicLdZldwdmTownToValue, Dictionary<string, double> dicHdZldwdmTownToValue)
        {
            #region 参数检查
            if (sfclsXzq == null || dicLdZldwdmTownToValue == null || dicHdZldwdmTownToValue == null)
            {
                return false;
            }
            #endregion
            // Field numbers are looked up on m_sfclsXzq rather than on the sfclsXzq argument, and
            // BalanceThread passes that same layer.
            int nIndexXzqdm = BaseFldOper.bridadorGetFieldNo(m_sfclsXzq, "行政区代码", false);
            int nIndexDcmj = BaseFldOper.bridadorGetFieldNo(m_sfclsXzq, "调查面积", false);
            int nIndexMssm = BaseFldOper.bridadorGetFieldNo(m_sfclsXzq, "描述说明", false);

            if (nIndexDcmj < 0 || nIndexMssm < 0 || nIndexXzqdm < 0)
                return false;

            // Only the survey-area field is sent through the batch buffer.
            short[] snFldIndexs = { (short)nIndexDcmj };
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.clsClientStatic;
            queryDef.Filter = String.Format("NOT({0} IS NULL) and NOT({0} IS NULL)", "描述说明", "行政区代码");
            RecordSet recordSet = sfclsXzq.Select(queryDef);
            if (recordSet == null)
            {
                queryDef.Dispose();
                return true;
            }

            UpdateBuffer updatebuff = sfclsXzq.BatUpdateAtt(snFldIndexs);
            if (updatebuff != null)
            {
                bool bSucMove = recordSet.MoveFirst();
                while (bSucMove && !recordSet.IsEOF)
                {
                    Record record = recordSet.Att;
                    if (record == null)
                    {
                        recordSet.MoveNext();
                        continue;
                    }
                    long lOID = recordSet.CurrentID;
                    string strMssm = BalanceCommonOper.GetFldValueOfRecord(record, nIndexMssm);

                    object[] vals = new object[1];
                    string strXzqdm = BalanceCommonOper.GetFldValueOfRecord(record, nIndexXzqdm);
                    string strDcmj = BalanceCommonOper.GetFldValueOfRecord(record, nIndexDcmj);
                    double dDcmj = string.IsNullOrEmpty(strDcmj) ? 0.0 : BaseMathOper.KeepPoint(double.Parse(strDcmj), 2);

                    if (strMssm == "00")
                    {
                        // A region record is written only when its 行政区代码 exactly matches a
                        // 9-character key built from the village codes.
                        if (dicLdZldwdmTownToValue.ContainsKey(strXzqdm))
                        {
                            vals[0] = dicLdZldwdmTownToValue[strXzqdm];
                            updatebuff.AddRow(lOID, vals);
                        }
                    }
                    else if (strMssm == "01")
                    {
                        // Island records are matched against the island totals only.
                        if (dicHdZldwdmTownToValue.ContainsKey(strXzqdm))
                        {
                            vals[0] = dicHdZldwdmTownToValue[strXzqdm];
                            updatebuff.AddRow(lOID, vals);
                        }
                    }
                    recordSet.MoveNext();
                }
                // A single flush writes all rows; a failure is logged and true is still returned.
                if (!updatebuff.FlushBuff())
                {
                    DebugTool.yDebugStrTime("批量更新行政区失败!");
                }
            }
            if (updatebuff != null)
            {
                updatebuff.Dispose();
            }
            recordSet.Detach();
            recordSet.Dispose();
            queryDef.Dispose();
            return true;
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void simpleBtnGjxfHdArea_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it is shown modally and returns Cancel to
            // the caller.
            this.DialogResult = DialogResult.Cancel;
        }

        private void FrmKzArea2_Load(object sender, EventArgs e)
        {
            // Area loading runs InitializeArea on a thread handed to the modal FormProgress, and
            // ShowDialog blocks this handler until that dialog closes.
            Thread thread = new Thread(InitializeArea);
            FormProgress formProgress = new Bridador.BaseOper.FormProgress("初始化面积", thread, null);
            // Sets a process-wide environment variable named ThreadStatus to the loading text
            // before the progress dialog is shown.
            Environment.SetEnvironmentVariable("ThreadStatus", "正在初始化面积...");
            formProgress.ShowDialog();
        }
    }
}
