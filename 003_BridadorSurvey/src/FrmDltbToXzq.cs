/*
 * Reconciles the 调查面积 (control area) field of the 行政区 layer with the summed 图斑面积 values of the
 * 地类图斑 layer in the current map, then writes the new values back to the 行政区 features. On load,
 * InitializeArea runs on a worker thread under a modal progress form. It fills shared dictionaries
 * with per-code totals (keyed by the first 12 characters of the code), per-OID areas and per-code
 * OID lists, split by whether 描述说明 equals "01" (Hd) or not (Ld). The radio selection picks Ld, Hd
 * or both; its handler and btnOK_Click recompute the displayed totals from those dictionaries.
 * btnOK_Click checks that the two totals are close, then runs BalanceArea on another thread, which
 * overwrites m_xzqOidArea entries with patch sums and has UpdateXzqAtt flush them in one batch.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.PluginEngine;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    public partial class FrmDltbToXzq : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Threshold below which an area total counts as zero; btnOK_Click and the radio handler
        /// use it to stop when a total is 0 because it was unparsed or never computed.
        /// </summary>
        private const double LAND_EPSINON = 0.000001;

        public FrmDltbToXzq()
        {
            InitializeComponent();
        }

        //地类图斑总面积
        private double m_dTbArea = 0.0;
        //行政区总控制面积
        private double m_dKzmj = 0.0;

        //行政区图层
        private SFeatureCls m_sfclsXZQ = null;
        //地类图斑图层
        private SFeatureCls m_sfclsDltb = null;

        //行政区
        private Dictionary<string, double> m_xzqArea = new Dictionary<string, double>();
        //行政区海岛面积
        private Dictionary<string, double> m_xzqHdArea = new Dictionary<string, double>();
        //行政区陆地面积
        private Dictionary<string, double> m_xzqLdArea = new Dictionary<string, double>();
        //行政区OID
        private Dictionary<long,double> m_xzqOidArea = new Dictionary<long, double>();
        //行政区海岛OIDs
        private Dictionary<string, List<long>> m_xzqHdOid = new Dictionary<string, List<long>>();
        //行政区陆地OIDs
        private Dictionary<string, List<long>> m_xzqLdOid = new Dictionary<string, List<long>>();

        //地类图斑
        private Dictionary<string, double> m_dltbArea = new Dictionary<string, double>();
        //地类图斑海岛面积
        private Dictionary<string, double> m_dltbHdArea = new Dictionary<string, double>();
        //地类图斑陆地面积
        private Dictionary<string, double> m_dltbLdArea = new Dictionary<string, double>();
        //地类图斑OID
        private Dictionary<long,double> m_dltbOidArea = new Dictionary<long, double>();
        //地类图斑海岛OIDs
        private Dictionary<string, List<long>> m_dltbHdOid = new Dictionary<string, List<long>>(); 
        //地类图斑陆地OIDs
        private Dictionary<string, List<long>> m_dltbLdOid = new Dictionary<string, List<long>>(); 

        //需要更新的行政区OID
        private List<long> m_lstXzqUpdateOid = new List<long>();

        /// <summary>
        /// Runs when the form opens: the accumulators are emptied, then InitializeArea fills them
        /// on a worker thread while the modal progress form is shown, and finally the two grand
        /// totals go into the labels.
        /// </summary>
        private void FrmDltbToXzq_Load(object sender, EventArgs e)
        {
            m_xzqArea.Clear();
            m_xzqHdArea.Clear();
            m_xzqLdArea.Clear();
            m_dltbArea.Clear();
            m_dltbHdArea.Clear();
            m_dltbLdArea.Clear();
            m_dltbOidArea.Clear();
            m_dltbHdOid.Clear();
            m_dltbLdOid.Clear();
            m_lstXzqUpdateOid.Clear();

            // The thread is not started here; it is handed to FormProgress, and the status text
            // for that form is passed through the process environment variable "ThreadStatus".
            ParameterizedThreadStart paramThreadStart = new ParameterizedThreadStart(InitializeArea);
            Thread thread = new Thread(paramThreadStart);
            FormProgress form = new FormProgress("初始化面积", thread, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在初始化面积...");
            form.ShowDialog();
            // The labels are filled only after ShowDialog returns. If InitializeArea stopped early
            // (a layer, field or valid code was missing), both totals are still 0, and btnOK_Click
            // then refuses to run.
            lblTbmj.Text = m_dTbArea.ToString();
            lblKzmj.Text = m_dKzmj.ToString();
        }

        /// <summary>
        /// Makes one full pass over each layer. For every feature it records the area rounded to 2
        /// decimals under its OID, adds it to the total for its 12-character code (overall and Hd
        /// or Ld), and appends the OID to that code's Hd or Ld list. The grand totals are summed
        /// from the per-code totals at the end, so any early return leaves them at 0.
        /// </summary>
        private void InitializeArea(object objt)
        {
            DebugTool.yDebugStrTime("初始化开始... ");
            Map pMap = BaseGlobalOper.bridadorGetCurMap(null);

            // Both layers are found by name in the current map; if either is missing, the method
            // ends before touching any dictionary.
            m_sfclsXZQ = BaseMapOper.bridadorMapGetsfcls(pMap, "行政区", true);
            m_sfclsDltb = BaseMapOper.bridadorMapGetsfcls(pMap, "地类图斑", true);
            if (m_sfclsXZQ == null || m_sfclsDltb == null)
            {
                DebugTool.yDebugStrTime("缺失行政区或者地类图斑图层！");
                return;
            }
            // A negative field number means the field is absent, and the scan is abandoned with
            // only a debug message.
            int nXZQCode = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "行政区代码");
            int nKZMJ = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "调查面积");
            int nMSXZQ = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "描述说明");
            if (nXZQCode < 0 || nKZMJ < 0 || nMSXZQ < 0)
            {
                DebugTool.yDebugStrTime(string.Format("{0}图层缺失{1}或{2}或{3}字段！", "行政区", "行政区代码", "调查面积", "描述说明"));
                return;
            }
            int nDltbXzdwdm = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "座落单位代码");
            int nTBMJ = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "图斑面积");
            int nMSDltb = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "描述说明");
            if (nDltbXzdwdm < 0 || nTBMJ < 0 || nMSDltb < 0)
            {
                DebugTool.yDebugStrTime(string.Format("{0}图层缺失{1}或{2}或{3}字段！", "地类图斑", "座落单位代码", "图斑面积", "描述说明"));
                return;
            }

            // A static cursor over every 行政区 record; no attribute or spatial filter is set on this
            // QueryDef.
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CURSOR_STATIC;
            RecordSet recordset = m_sfclsXZQ.Select(queryDef);
            if (recordset != null)
            {
                Record record = null;
                long lOID = 0;
                object objValue = null;
                string strXzdwdm = "";
                string strMsxzq = "";
                double dKzmj = 0.0;
                double dMj = 0.0;
                //行政区
                for (bool bMove = recordset.MoveFirst(); bMove && !recordset.IsEOF; bMove = recordset.MoveNext())
                {
                    // These are reset for each record, so a null field value gives "" or 0 rather
                    // than the previous record's value.
                    strMsxzq = "";
                    strXzdwdm = "";
                    dKzmj = 0.0;

                    // The record's OID links the three kinds of dictionary: it is the key of
                    // m_xzqOidArea and the value stored in the Hd and Ld OID lists.
                    lOID = recordset.CurrentID;
                    record = recordset.Att;
                    if (record == null)
                        continue;

                    objValue = record.get_FldVal(nXZQCode);
                    if (objValue != null)
                        strXzdwdm = objValue.ToString();
                    // A code shorter than 12 characters, including a null field, aborts the whole
                    // scan. Dictionaries already filled stay filled, and the grand totals stay 0.
                    if (strXzdwdm.Length < 12)
                    {
                        DebugTool.yDebugStrTime(string.Format("{0}图层中{1}字段值存在错误！", "行政区", "行政区代码"));
                        return;
                    }
                    // Only the first 12 characters group features, so a code such as
                    // "440105123456001" falls under the key "440105123456", together with every
                    // other feature sharing that prefix.
                    strXzdwdm = strXzdwdm.Substring(0, 12);

                    objValue = record.get_FldVal(nKZMJ);
                    // A failed TryParse sets dKzmj to 0, so an unreadable area counts as zero.
                    // Rounding then gives, for example, 1234.567 → 1234.57.
                    if (objValue != null)
                        double.TryParse(objValue.ToString(), out dKzmj);
                    dKzmj = Math.Round(dKzmj, 2);

                    objValue = record.get_FldVal(nMSXZQ);
                    if (objValue != null)
                        strMsxzq = objValue.ToString();
                    // The value "01" selects the Hd dictionaries; any other value, including empty
                    // or null, selects the Ld ones.
                    if (strMsxzq == "01")//海岛
                    {
                        // The areas of features with the same code are summed: two Hd features of
                        // 100.25 and 50.10 give an m_xzqHdArea entry of 150.35.
                        if (m_xzqHdArea.ContainsKey(strXzdwdm))
                        {
                            dMj = m_xzqHdArea[strXzdwdm] + dKzmj;
                            m_xzqHdArea[strXzdwdm] = dMj;
                        }
                        else
                            m_xzqHdArea.Add(strXzdwdm, dKzmj);

                        // The list is a reference type, so adding to it already updates the
                        // dictionary entry; writing it back stores the same object.
                        if (m_xzqHdOid.ContainsKey(strXzdwdm))
                        {
                            List<long> lstOid = m_xzqHdOid[strXzdwdm];
                            lstOid.Add(lOID);
                            m_xzqHdOid[strXzdwdm] = lstOid;
                        }
                        else
                        {
                            List<long> lstOid = new List<long>();
                            lstOid.Add(lOID);
                            m_xzqHdOid.Add(strXzdwdm, lstOid);
                        }
                    }
                    else
                    {
                        if (m_xzqLdArea.ContainsKey(strXzdwdm))
                        {
                            dMj = m_xzqLdArea[strXzdwdm] + dKzmj;
                            m_xzqLdArea[strXzdwdm] = dMj;
                        }
                        else
                            m_xzqLdArea.Add(strXzdwdm, dKzmj);

                        if (m_xzqLdOid.ContainsKey(strXzdwdm))
                        {
                            List<long> lstOid = m_xzqLdOid[strXzdwdm];
                            lstOid.Add(lOID);
                            m_xzqLdOid[strXzdwdm] = lstOid;
                        }
                        else
                        {
                            List<long> lstOid = new List<long>();
                            lstOid.Add(lOID);
                            m_xzqLdOid.Add(strXzdwdm, lstOid);
                        }
                    }

                    // This is the code total regardless of Hd or Ld; m_dKzmj is later summed from
                    // these entries.
                    if (m_xzqArea.ContainsKey(strXzdwdm))
                    {
                        dMj = m_xzqArea[strXzdwdm] + dKzmj;
                        m_xzqArea[strXzdwdm] = dMj;
                    }
                    else
                        m_xzqArea.Add(strXzdwdm, dKzmj);

                    // Dictionary.Add throws on a repeated key, so each OID must arrive once. The
                    // value stored here is what balancing later overwrites and what UpdateXzqAtt
                    // writes back.
                    m_xzqOidArea.Add(lOID, dKzmj);
                }

                recordset.Dispose();
            }

            // This second pass mirrors the first for 地类图斑, keyed by the 12-character prefix of
            // 座落单位代码 and valued by 图斑面积, filling the m_dltb* dictionaries.
            QueryDef queryDef1 = new QueryDef();
            queryDef1.CursorType = SetCursorType.CURSOR_STATIC;
            RecordSet recordset1 = m_sfclsDltb.Select(queryDef1);
            if (recordset1 != null)
            {
                Record record1 = null;
                long lOID = 0;
                object objValue = null;
                string strXzdwdm = "";
                string strMsxzq = "";
                double dKzmj = 0.0;
                double dMj = 0.0;
                //地类图斑
                for (bool bMove = recordset1.MoveFirst(); bMove && !recordset1.IsEOF; bMove = recordset1.MoveNext())
                {
                    strMsxzq = "";
                    strXzdwdm = "";
                    dKzmj = 0.0;

                    lOID = recordset1.CurrentID;
                    record1 = recordset1.Att;
                    if (record1 == null)
                        continue;

                    objValue = record1.get_FldVal(nDltbXzdwdm);
                    if (objValue != null)
                        strXzdwdm = objValue.ToString();
                    // Same rule as for 行政区: one short code abandons the rest of the scan and
                    // leaves the grand totals at 0.
                    if (strXzdwdm.Length < 12)
                    {
                        DebugTool.yDebugStrTime(string.Format("{0}图层中{1}字段值存在错误！", "地类图斑", "座落单位代码"));
                        return;
                    }
                    strXzdwdm = strXzdwdm.Substring(0, 12);

                    objValue = record1.get_FldVal(nTBMJ);
                    if (objValue != null)
                        double.TryParse(objValue.ToString(), out dKzmj);
                    dKzmj = Math.Round(dKzmj, 2);

                    objValue = record1.get_FldVal(nMSDltb);
                    if (objValue != null)
                        strMsxzq = objValue.ToString();
                    // The same "01" test splits patches into Hd and Ld, so codes must agree across
                    // both layers for the single-feature comparison to find a match.
                    if (strMsxzq == "01")//海岛
                    {
                        if (m_dltbHdArea.ContainsKey(strXzdwdm))
                        {
                            dMj = m_dltbHdArea[strXzdwdm] + dKzmj;
                            m_dltbHdArea[strXzdwdm] = dMj;
                        }
                        else
                            m_dltbHdArea.Add(strXzdwdm, dKzmj);

                        if (m_dltbHdOid.ContainsKey(strXzdwdm))
                        {
                            List<long> lstOid = m_dltbHdOid[strXzdwdm];
                            lstOid.Add(lOID);
                            m_dltbHdOid[strXzdwdm] = lstOid;
                        }
                        else
                        {
                            List<long> lstOid = new List<long>();
                            lstOid.Add(lOID);
                            m_dltbHdOid.Add(strXzdwdm, lstOid);
                        }
                    }
                    else
                    {
                        if (m_dltbLdArea.ContainsKey(strXzdwdm))
                        {
                            dMj = m_dltbLdArea[strXzdwdm] + dKzmj;
                            m_dltbLdArea[strXzdwdm] = dMj;
                        }
                        else
                            m_dltbLdArea.Add(strXzdwdm, dKzmj);

                        if (m_dltbLdOid.ContainsKey(strXzdwdm))
                        {
                            List<long> lstOid = m_dltbLdOid[strXzdwdm];
                            lstOid.Add(lOID);
                            m_dltbLdOid[strXzdwdm] = lstOid;
                        }
                        else
                        {
                            List<long> lstOid = new List<long>();
                            lstOid.Add(lOID);
                            m_dltbLdOid.Add(strXzdwdm, lstOid);
                        }
                    }
                    if (m_dltbArea.ContainsKey(strXzdwdm))
                    {
                        dMj = m_dltbArea[strXzdwdm] + dKzmj;
                        m_dltbArea[strXzdwdm] = dMj;
                    }
                    else
                        m_dltbArea.Add(strXzdwdm, dKzmj);

                    // Every patch OID is stored here whatever its 描述说明 value; the spatial sums in
                    // the balancing methods read patch areas from this dictionary rather than from
                    // the layer.
                    m_dltbOidArea.Add(lOID, dKzmj);
                }

                recordset1.Dispose();
            }

            // Both QueryDefs are released only after both recordsets have been walked and
            // disposed.
            queryDef.Dispose();
            queryDef1.Dispose();

            // The grand totals add up the already rounded per-code sums and are rounded once more,
            // which removes floating drift such as 0.1 + 0.2 = 0.30000000000000004 → 0.3.
            foreach (KeyValuePair<String, Double> value in m_xzqArea)
            {
                m_dKzmj += value.Value;
            }
            foreach (KeyValuePair<String, Double> value in m_dltbArea)
            {
                m_dTbArea += value.Value;
            }

            m_dKzmj = Math.Round(m_dKzmj , 2);
            m_dTbArea = Math.Round(m_dTbArea, 2);

            DebugTool.yDebugStrTime("初始化结束... ");
        }

        /// <summary>
        /// Validates the totals shown for the current selection, runs the balancing on a worker
        /// thread under a progress form, then recomputes the labels from the updated per-OID areas.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The labels hold the totals for the selected mode (all, Ld or Hd), set by the load
            // handler or the radio handler, so the checks below compare only that subset.
            string strKzmj = lblKzmj.Text;
            string strTbmj = lblTbmj.Text;
            double dAreaKzmj = 0.0;
            double dAreaTbmj = 0.0;
            double.TryParse(strKzmj,out dAreaKzmj);
            double.TryParse(strTbmj, out dAreaTbmj);
            // A total of zero, or text that does not parse, stops here with a warning and nothing
            // is changed.
            if (dAreaKzmj < LAND_EPSINON || dAreaTbmj < LAND_EPSINON)
            {
                XtraMessageBox.Show("数据中行政区的“控制面积”或者地类图斑的“图斑面积”值可能存在错误！", "提示");
                return;
            }

            // Worked thresholds: control 50,000.00 against patches 50,150.00 gives a gap of 150,
            // so the user is asked to confirm; a gap of 1,200 is refused outright; a gap of 100 or
            // less proceeds without asking.
            double dValue = Math.Abs(dAreaKzmj - dAreaTbmj);
            if (dValue > 1000.000001)
            {
                XtraMessageBox.Show("数据中行政区的控制面积与地类图斑的图斑面积相差过大(超过1000平米), 请检查!", "提示");
                return;
            }
            else if (dValue > 100.000001)
            {
                if (XtraMessageBox.Show("控制面积相差过大(超过100平米),是否进行平差?", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return;
                }
            }

            // BalanceArea ignores its argument; ShowDialog blocks until the progress form closes,
            // so the code after it sees the finished m_xzqOidArea.
            ParameterizedThreadStart paramThreadStart = new ParameterizedThreadStart(BalanceArea);
            Thread thread = new Thread(paramThreadStart);
            FormProgress form = new FormProgress("调平控制面积", thread, null);
            Environment.SetEnvironmentVariable("ThreadStatus", "正在调平控制面积...");
            form.ShowDialog();

            // The completion message is shown once the progress dialog closes.
            XtraMessageBox.Show("调平完成！");

            // m_xzqOidArea now holds patch sums for the OIDs that were balanced, so the new
            // control total should come out at or near the patch total.
            if (radioGroup1.SelectedIndex == 0)
            {
                dAreaKzmj = 0.0;
                dAreaTbmj = 0.0;
                foreach (KeyValuePair<long, double> value in m_xzqOidArea)
                {
                    dAreaKzmj += value.Value;
                }
                foreach (KeyValuePair<long, double> value in m_dltbOidArea)
                {
                    dAreaTbmj += value.Value;
                }
            }
            else if (radioGroup1.SelectedIndex == 1)
            {
                // Land totals are gathered through the Ld OID lists; every OID in those lists was
                // added to the per-OID dictionary in the same scan step, so the indexer lookup
                // finds it.
                dAreaKzmj = 0.0;
                dAreaTbmj = 0.0;
                foreach (KeyValuePair<String, List<long>> valulist in m_xzqLdOid)//遍历行政区陆地OID字典集合
                {
                    List<long> lstxzqLdOid = valulist.Value;//取得对应的陆地OIDS
                    if (lstxzqLdOid != null)//判断是否取到数据
                    {
                        int nCount = lstxzqLdOid.Count;
                        for (int i = 0; i < nCount; i++)
                        {
                            dAreaKzmj += m_xzqOidArea[lstxzqLdOid[i]];//根据单个行政区OID取值进行相加即为要取的陆地面积
                        }
                    }
                }

                foreach (KeyValuePair<String, List<long>> valulist in m_dltbLdOid)//遍历地类图斑陆地OID字典集合
                {
                    List<long> lstdltbLdOid = valulist.Value;//取得对应的陆地OIDS
                    if (lstdltbLdOid != null)//判断是否取到数据
                    {
                        int nCount = lstdltbLdOid.Count;
                        for (int i = 0; i < nCount; i++)
                        {
                            dAreaTbmj += m_dltbOidArea[lstdltbLdOid[i]];//根据单个地类图斑OID取值进行相加即为要取的陆地面积
                        }
                    }
                }

            }
            else if (radioGroup1.SelectedIndex == 2)
            {
                // The same computation over the Hd OID lists gives the island-only totals.
                dAreaKzmj = 0.0;
                dAreaTbmj = 0.0;
                foreach (KeyValuePair<String, List<long>> valulist in m_xzqHdOid)//遍历行政区海岛OID字典集合
                {
                    List<long> lstxzqHdOid = valulist.Value;//取得对应的海岛OIDS
                    if (lstxzqHdOid != null)//判断是否取到数据
                    {
                        int nCount = lstxzqHdOid.Count;
                        for (int i = 0; i < nCount; i++)
                        {
                            dAreaKzmj += m_xzqOidArea[lstxzqHdOid[i]];//根据单个行政区OID取值进行相加即为要取的海岛面积
                        }
                    }
                }

                foreach (KeyValuePair<String, List<long>> valulist in m_dltbHdOid)//遍历地类图斑海岛OID字典集合
                {
                    List<long> lstdltbHdOid = valulist.Value;//取得对应的海岛OIDS
                    if (lstdltbHdOid != null)//判断是否取到数据
                    {
                        int nCount = lstdltbHdOid.Count;
                        for (int i = 0; i < nCount; i++)
                        {
                            dAreaTbmj += m_dltbOidArea[lstdltbHdOid[i]];//根据单个地类图斑OID取值进行相加即为要取的海岛面积
                        }
                    }
                }
            }


            // The label values are rounded to 2 decimals to match the precision used for all
            // stored areas.
            dAreaKzmj = Math.Round(dAreaKzmj, 2);
            dAreaTbmj = Math.Round(dAreaTbmj, 2);

            lblKzmj.Text = dAreaKzmj.ToString();
            lblTbmj.Text = dAreaTbmj.ToString();
        }

        /// <summary>
        /// Thread entry point for the balancing; the thread argument is not used.
        /// </summary>
        private void BalanceArea(Object obj)
        {
            ApportionCtrAreaDeal();
        }

        //调平控制面积
        private bool ApportionCtrAreaDeal()
        {
            // The list is emptied so that the check in UpdateXzqAtt depends only on OIDs changed
            // in this run.
            m_lstXzqUpdateOid.Clear();

            // The selected index is read from the worker thread. Indexes 0, 1 and 2 map straight
            // to the balancing mode, and any other value, such as -1 when nothing is selected,
            // does nothing.
            if (radioGroup1.SelectedIndex == 0)
            {
                ApportionCtrAreaDealXzq(0);
            }
            else if (radioGroup1.SelectedIndex == 1)
            {
                ApportionCtrAreaDealXzq(1);
            }
            else if (radioGroup1.SelectedIndex == 2)
            {
                ApportionCtrAreaDealXzq(2);
            }

            return true;
        }

        //调平控制面积 行政区
        private bool ApportionCtrAreaDealXzq(int nType)
        {
            // Mode 0 runs Ld and then Hd before a single UpdateXzqAtt, so the changes from both
            // passes collect in m_lstXzqUpdateOid and are written in one batch.
            if (nType == 0)
            {
                ApportionCtrAreaDealXzqLd();
                ApportionCtrAreaDealXzqHd();
                UpdateXzqAtt();
            }
            else if (nType == 1)
            {
                ApportionCtrAreaDealXzqLd();
                UpdateXzqAtt();
            }
            else if (nType == 2)
            {
                ApportionCtrAreaDealXzqHd();
                UpdateXzqAtt();
            }            

            return true;
        }

        //调平控制面积 行政区 海岛 的值
        private bool ApportionCtrAreaDealXzqHd()
        {
            // Balances each Hd code: a code with one 行政区 feature takes the Hd patch total for that
            // code, and a code with several features has each feature take the sum of the patches
            // found spatially inside its slightly enlarged outline. Changed OIDs are recorded in
            // m_lstXzqUpdateOid; the layer itself is not written here.
            DebugTool.yDebugStrTime("调平行政区(海岛)开始...");

            // When no feature was marked "01", this returns false before a temp database is
            // opened.
            long nCountHd = m_xzqHdArea.Count;
            if (nCountHd <= 0)
                return false;

            // dCha is rounded to 2 decimals before the test, so the 0.001 tolerance means "rounds
            // to 0.00". For a control of 1000.000, a patch sum of 1000.004 gives 0.00 and is
            // skipped, while 1000.006 gives 0.01 and is updated.
            double dLate = 0.0;//单位值距离
            dLate = 0.001;
            string strXzdwdm = "";//行政区代码
            double dCha = 0.0;//两面积之差
            double dXzqArea = 0.0;//当前行政区面积
            double dCurrent = 0.0;//区域内地类图斑求和
            long lOid = 0;

            // The temp database holds the throwaway feature classes built per feature below and is
            // freed once the loop ends.
            DataBase dbTemp = DataBase.OpenTempDB();

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CURSOR_STATIC;

            //空间查询参数
            SpaQueryMode emSpaQueryMode = 0;
            //按包含开启
            emSpaQueryMode = SpaQueryMode.SpaQuery_GreenPolyInPoly;

            // The keys are copied into a list so the loop can index them; nCountHd was taken from
            // the same dictionary, so both counts agree.
            List<string> lstXzqkey = new List<string>(m_xzqHdArea.Keys);//获取行政区面积字典里字段
            for (int i = 0; i < nCountHd; i++)
            {
                dCurrent = 0.0;
                strXzdwdm = lstXzqkey[i];
                if (!m_xzqHdOid.ContainsKey(strXzdwdm))
                    continue;

                List<long> lstOid = m_xzqHdOid[strXzdwdm];//获取相应行政区面积的oids
                if (lstOid == null)
                    continue;

                int nCount = lstOid.Count;
                // With a single feature for the code, the code-level totals compare directly,
                // without any geometry work.
                if (nCount == 1)
                {
                    dXzqArea = m_xzqHdArea[strXzdwdm];//行政区区域面积
                        
                    // If no Hd patch carries this code, the feature's control area is left
                    // unchanged.
                    if (!m_dltbHdArea.ContainsKey(strXzdwdm))//判断地类图斑字典中个有没有该行政区
                        continue;

                    dCurrent = m_dltbHdArea[strXzdwdm];//取得当前行政区下海岛地类图斑总面积

                    dCha = dCurrent - dXzqArea;
                    dCha = Math.Round(dCha, 2);
                    if (Math.Abs(dCha) < dLate)
                        continue;

                    // Worked case: control 120.00 and patches 120.37 give dCha 0.37, so this OID's
                    // value becomes 120.37 and is queued for writing.
                    m_xzqOidArea[lstOid[0]] = dCurrent;

                    // The Contains check keeps each OID once, even when mode 0 reaches it in both
                    // passes.
                    if (!m_lstXzqUpdateOid.Contains(lstOid[0]))
                        m_lstXzqUpdateOid.Add(lstOid[0]);
                }
                else if (nCount > 1)
                {
                    // Several features share the code, so the code total cannot be split among
                    // them. Each feature instead sums the patches lying inside its own geometry.
                    for (int j = 0; j < nCount; j++)
                    {
                        dCurrent = 0.0;
                        lOid = lstOid[j];
                        dXzqArea = m_xzqOidArea[lOid];

                        // Each feature gets a new temp class with a GUID name, holding only its
                        // buffered geometry, so CreateBigPolygon reads just that shape.
                        SFeatureCls sfclsBigPolygon = new SFeatureCls(dbTemp);
                        int nUserErrbno = sfclsBigPolygon.Create(Guid.NewGuid().ToString(), m_sfclsXZQ.GeomType, 0, 0, (Fields)null);

                        IGeometry GeomXZQ = null;
                        GeomXZQ = m_sfclsXZQ.GetGeometry(lOid);
                        IGeometryExp pGeomExp = GeomXZQ as IGeometryExp;
                        if (pGeomExp != null)
                        {
                            // Buffering by 0.001 enlarges the outline slightly, which lets patches
                            // lying exactly on the boundary pass the containment test. If the
                            // geometry has no IGeometryExp, nothing is appended, and
                            // CreateBigPolygon returns a polygon with no dots instead of null.
                            GeomXZQ = (IGeometry)pGeomExp.Buffer(0.001, 0.001);

                            if (GeomXZQ != null)
                                //插入一个图元
                                sfclsBigPolygon.Append(GeomXZQ, (Record)null, (GeomInfo)null);
                        }

                        // The dots of the buffered shape are merged into one GeoPolygon, which
                        // serves as the spatial filter.
                        GeoPolygon geoPolyRange = CreateBigPolygon(sfclsBigPolygon);
                        if (geoPolyRange == null)
                        {
                            DebugTool.yDebugStrTime(string.Format("行政区图层OID为{0}的图元造大区失败！", lOid));
                            sfclsBigPolygon.Close();
                            continue;
                        }

                        // The temp class is closed once its dots have been copied into
                        // geoPolyRange, on both the failure path and the success path.
                        sfclsBigPolygon.Close();

                        //空间过滤条件
                        queryDef.SetSpatial(geoPolyRange, emSpaQueryMode);
                        // All patches inside the range are returned, whatever their 描述说明 value;
                        // only their OIDs are used, and their areas come from m_dltbOidArea.
                        RecordSet recordsetOut = m_sfclsDltb.Select(queryDef);
                        if (recordsetOut == null)
                            continue;

                        // The loop ends when MoveFirst or MoveNext returns false or when the cursor
                        // reaches EOF.
                        for (bool bMove = recordsetOut.MoveFirst(); bMove && !recordsetOut.IsEOF; bMove = recordsetOut.MoveNext())
                        {
                            long tmpID = recordsetOut.CurrentID;
                            if (m_dltbOidArea.ContainsKey(tmpID))
                            {
                                dCurrent += m_dltbOidArea[tmpID];
                            }
                        }
                        recordsetOut.Dispose();

                        // This is the same 2-decimal tolerance test, now against this one
                        // feature's own stored area.
                        dCha = dCurrent - dXzqArea;
                        dCha = Math.Round(dCha, 2);
                        if (Math.Abs(dCha) < dLate)
                            continue;

                        // The per-feature value is replaced by the spatial patch sum; UpdateXzqAtt
                        // later reads it from here.
                        m_xzqOidArea[lOid] = dCurrent;

                        if (!m_lstXzqUpdateOid.Contains(lOid))
                            m_lstXzqUpdateOid.Add(lOid);
                    }
                }
            }
            // One QueryDef is reused for every feature, with its spatial filter replaced each
            // time, and is disposed once after the loop.
            queryDef.Dispose();

            DataBase.FreeTempDB(dbTemp);

            DebugTool.yDebugStrTime("调平行政区(海岛)结束...");

            return true;
        }

        //调平控制面积 行政区 陆地 的值
        private bool ApportionCtrAreaDealXzqLd()
        {
            // Ld counterpart of ApportionCtrAreaDealXzqHd, using the same steps and tolerance on
            // m_xzqLdArea, m_xzqLdOid and m_dltbLdArea.
            DebugTool.yDebugStrTime("调平行政区(陆地)开始...");

            // When no feature fell into Ld, this returns false and nothing is queued.
            long nCount = m_xzqLdArea.Count;
            if (nCount <= 0)
                return false;

            double dLate = 0.0;//单位值距离
            dLate = 0.001;
            string strXzdwdm = "";//行政区代码
            double dCha = 0.0;//两面积之差
            double dXzqArea = 0.0;//当前行政区面积
            double dCurrent = 0.0;//区域内地类图斑求和
            long lOid = 0;

            DataBase dbTemp = DataBase.OpenTempDB();

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CURSOR_STATIC;

            //空间查询参数
            SpaQueryMode emSpaQueryMode = 0;
            //按包含开启
            emSpaQueryMode = SpaQueryMode.SpaQuery_GreenPolyInPoly;

            List<string> lstXzqkey = new List<string>(m_xzqLdArea.Keys);//获取行政区面积字典里字段
            for (int i = 0; i < nCount; i++)
            {
                dCurrent = 0.0;
                strXzdwdm = lstXzqkey[i];
                if (!m_xzqLdOid.ContainsKey(strXzdwdm))
                    continue;

                List<long> lstOid = m_xzqLdOid[strXzdwdm];//获取相应行政区面积的oids
                if (lstOid == null)
                    continue;

                int nCountTmp = lstOid.Count;
                // One feature per code: the code's Ld control total is compared with the Ld patch
                // total carrying the same code.
                if (nCountTmp == 1)
                {
                    dXzqArea = m_xzqLdArea[strXzdwdm];//行政区区域面积

                    if (!m_dltbLdArea.ContainsKey(strXzdwdm))//判断地类图斑字典中个有没有该行政区
                        continue;

                    dCurrent = m_dltbLdArea[strXzdwdm];//取得当前行政区下陆地地类图斑总面积

                    dCha = dCurrent - dXzqArea;
                    dCha = Math.Round(dCha, 2);
                    if (Math.Abs(dCha) < dLate)
                        continue;

                    m_xzqOidArea[lstOid[0]] = dCurrent;

                    if (!m_lstXzqUpdateOid.Contains(lstOid[0]))
                        m_lstXzqUpdateOid.Add(lstOid[0]);
                }
                else if (nCountTmp > 1)
                {
                    // Several features per code: each one is buffered, turned into a range polygon
                    // and matched against the patches contained in it.
                    for (int j = 0; j < nCountTmp; j++)
                    {
                        dCurrent = 0.0;
                        lOid = lstOid[j];
                        dXzqArea = m_xzqOidArea[lOid];

                        SFeatureCls sfclsBigPolygon = new SFeatureCls(dbTemp);
                        int nUserErrbno = sfclsBigPolygon.Create(Guid.NewGuid().ToString(), m_sfclsXZQ.GeomType, 0, 0, (Fields)null);

                        IGeometry GeomXZQ = null;
                        GeomXZQ = m_sfclsXZQ.GetGeometry(lOid);
                        IGeometryExp pGeomExp = GeomXZQ as IGeometryExp;
                        if (pGeomExp != null)
                        {
                            GeomXZQ = (IGeometry)pGeomExp.Buffer(0.001, 0.001);

                            if (GeomXZQ != null)
                                //插入一个图元
                                sfclsBigPolygon.Append(GeomXZQ, (Record)null, (GeomInfo)null);
                        }

                        GeoPolygon geoPolyRange = CreateBigPolygon(sfclsBigPolygon);
                        if (geoPolyRange == null)
                        {
                            DebugTool.yDebugStrTime(string.Format("行政区图层OID为{0}的图元造大区失败！", lOid));
                            sfclsBigPolygon.Close();
                            continue;
                        }

                        sfclsBigPolygon.Close();

                        //空间过滤条件
                        queryDef.SetSpatial(geoPolyRange, emSpaQueryMode);
                        // As in the Hd pass, patch OIDs come from the spatial query, and each
                        // found OID adds its stored area to dCurrent.
                        RecordSet recordsetOut = m_sfclsDltb.Select(queryDef);
                        if (recordsetOut == null)
                            continue;

                        for (bool bMove = recordsetOut.MoveFirst(); bMove && !recordsetOut.IsEOF; bMove = recordsetOut.MoveNext())
                        {
                            long tmpID = recordsetOut.CurrentID;
                            if (m_dltbOidArea.ContainsKey(tmpID))
                            {
                                dCurrent += m_dltbOidArea[tmpID];
                            }
                        }
                        recordsetOut.Dispose();

                        dCha = dCurrent - dXzqArea;
                        dCha = Math.Round(dCha, 2);
                        if (Math.Abs(dCha) < dLate)
                            continue;

                        m_xzqOidArea[lOid] = dCurrent;

                        if (!m_lstXzqUpdateOid.Contains(lOid))
                            m_lstXzqUpdateOid.Add(lOid);
                    }
                }
            }
            queryDef.Dispose();

            DataBase.FreeTempDB(dbTemp);
            DebugTool.yDebugStrTime("调平行政区(陆地)结束...");
            return true;
        }

        //更新行政区属性的值
        private void UpdateXzqAtt()
        {
            // Writes the values of m_xzqOidArea into the 调查面积 field of the 行政区 layer through one
            // batch update buffer.
            DebugTool.yDebugStrTime("更新行政区属性开始...");
            if (m_sfclsXZQ == null)
                return;

            // When neither pass changed any OID, nothing is written at all.
            int nCountXzq = m_lstXzqUpdateOid.Count;
            if (nCountXzq <= 0)
                return;

            int nKzmjNo = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "调查面积", false);
            if (nKzmjNo < 0)
                return;

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CURSOR_STATIC;
            // Every 行政区 record is visited, not only the queued OIDs.
            RecordSet recordXzq = m_sfclsXZQ.Select(queryDef);
            if (recordXzq == null || recordXzq.Count < 0)
                return;

            //声明通用变量
            long lUpdateOID = 0;

            UpdateBuffer uBufferXzq = null;
            //声明数组以准备批量修改属性字段的值
            short[] nFieldNoArray = new short[1];
            // BatUpdateAtt takes the field numbers as a short array, so the index is narrowed to
            // short here.
            nFieldNoArray[0] = (short)nKzmjNo;

            // Rows are gathered in this buffer and reach the layer only when FlushBuff is called.
            uBufferXzq = m_sfclsXZQ.BatUpdateAtt(nFieldNoArray);

            for (bool bMove = recordXzq.MoveFirst(); bMove && !recordXzq.IsBOF && !recordXzq.IsEOF; bMove = recordXzq.MoveNext())
            {
                lUpdateOID = recordXzq.CurrentID;
                if (lUpdateOID < 0)
                    continue;

                // Once the batch runs, every feature with an entry in m_xzqOidArea receives its
                // stored value: the patch sum for balanced OIDs, and otherwise the value read at
                // load, rounded to 2 decimals.
                if (!m_xzqOidArea.ContainsKey(lUpdateOID))
                    continue;

                //声明对应数组以准备批量修改属性字段的值
                object[] arrFldValue = new object[1];
                arrFldValue[0] = m_xzqOidArea[lUpdateOID];

                uBufferXzq.AddRow(lUpdateOID, arrFldValue);

            }

            // FlushBuff commits all rows added in the loop in a single write.
            bool bFlag = uBufferXzq.FlushBuff();

            // The recordset is detached before it is disposed, and the buffer is disposed last.
            recordXzq.Detach();
            recordXzq.Dispose();
            uBufferXzq.Dispose();

            DebugTool.yDebugStrTime("更新行政区属性结束...");
        }


        /// <summary>
        /// Closes the form with DialogResult.Cancel and writes nothing.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Recomputes the totals shown for the chosen mode from the per-OID areas. btnOK is enabled
        /// only when both layers have data for that mode and both grand totals from InitializeArea
        /// are above zero.
        /// </summary>
        private void radioGroup1_SelectedIndexChanged(object sender, EventArgs e)
        {
            double dAreaKzmj = 0.0;
            double dAreaTbmj = 0.0;
            if (radioGroup1.SelectedIndex == 0)
            {
                // Mode 0 adds up every per-OID value; before any balancing this matches the grand
                // totals, up to rounding.
                foreach (KeyValuePair<long, double> value in m_xzqOidArea)
                {
                    dAreaKzmj += value.Value;
                }
                foreach (KeyValuePair<long, double> value in m_dltbOidArea)
                {
                    dAreaTbmj += value.Value;
                }
                btnOK.Enabled = true;
            }
            else if (radioGroup1.SelectedIndex == 1)
            {
                dAreaKzmj = 0.0;
                dAreaTbmj = 0.0;
                foreach (KeyValuePair<String, List<long>> valulist in m_xzqLdOid)   //遍历行政区陆地OID字典集合
                {
                    List<long> lstxzqLdOid = valulist.Value;   //取得对应的陆地OIDS
                    if (lstxzqLdOid != null)    //判断是否取到数据
                    {
                        int nCount = lstxzqLdOid.Count;
                        for (int i = 0; i < nCount; i++)
                        {
                            dAreaKzmj += m_xzqOidArea[lstxzqLdOid[i]];  //根据单个行政区OID取值进行相加即为要取的陆地面积
                        }
                    }
                }

                foreach (KeyValuePair<String, List<long>> valulist in m_dltbLdOid)  //遍历地类图斑陆地OID字典集合
                {
                    List<long> lstdltbLdOid = valulist.Value;   //取得对应的陆地OIDS
                    if (lstdltbLdOid != null)  //判断是否取到数据
                    {
                        int nCount = lstdltbLdOid.Count;
                        for (int i = 0; i < nCount; i++)
                        {
                            dAreaTbmj += m_dltbOidArea[lstdltbLdOid[i]];    //根据单个地类图斑OID取值进行相加即为要取的陆地面积
                        }
                    }
                }
                // Land-only mode is disabled when either layer has no Ld code at all.
                if (m_xzqLdArea.Count == 0 || m_dltbLdArea.Count == 0)
                {
                    btnOK.Enabled = false;
                }
                else
                {
                    btnOK.Enabled = true;
                }

            }
            else if (radioGroup1.SelectedIndex == 2)
            {
                dAreaKzmj = 0.0;
                dAreaTbmj = 0.0;

                foreach (KeyValuePair<String, List<long>> valulist in m_xzqHdOid)   //遍历行政区海岛OID字典集合
                {
                    List<long> lstxzqLdOid = valulist.Value;   //取得对应的海岛OIDS
                    if (lstxzqLdOid != null)    //判断是否取到数据
                    {
                        int nCount = lstxzqLdOid.Count;
                        for (int i = 0; i < nCount; i++)
                        {
                            dAreaKzmj += m_xzqOidArea[lstxzqLdOid[i]];  //根据单个行政区OID取值进行相加即为要取的海岛面积
                        }
                    }
                }

                foreach (KeyValuePair<String, List<long>> valulist in m_dltbHdOid)  //遍历地类图斑海岛OID字典集合
                {
                    List<long> lstdltbLdOid = valulist.Value;   //取得对应的海岛OIDS
                    if (lstdltbLdOid != null)  //判断是否取到数据
                    {
                        int nCount = lstdltbLdOid.Count;
                        for (int i = 0; i < nCount; i++)
                        {
                            dAreaTbmj += m_dltbOidArea[lstdltbLdOid[i]];    //根据单个地类图斑OID取值进行相加即为要取的海岛面积
                        }
                    }
                }
                // Island-only mode is disabled when either layer has no feature marked "01".
                if (m_xzqHdArea.Count == 0 || m_dltbHdArea.Count == 0)
                {
                    btnOK.Enabled = false;
                }
                else
                {
                    btnOK.Enabled = true;
                }
            }
            
            // The grand totals are only set when InitializeArea completed the whole scan.
            if (m_dKzmj < LAND_EPSINON || m_dTbArea < LAND_EPSINON)
            {
                btnOK.Enabled = false;
            }

            // The sums are rounded to 2 decimals before display, because btnOK_Click parses these
            // label texts back into numbers.
            dAreaKzmj = Math.Round(dAreaKzmj, 2);
            dAreaTbmj = Math.Round(dAreaTbmj, 2);

            lblTbmj.Text = dAreaTbmj.ToString();
            lblKzmj.Text = dAreaKzmj.ToString();
        }

        //造大区
        private GeoPolygon CreateBigPolygon(SFeatureCls sfcls)
        {
            // Builds one GeoPolygon from the dots of every polygon record in sfcls, in record
            // order. It returns null only for a null class or a failed select, and an empty class
            // gives a polygon with an empty dot array.
            if (sfcls == null)
                return null;

            GeoPolygon geoPolygon = null;
            GeoPolygons geoPolygons = null;
            GeoPolygon geoPolyRange = new GeoPolygon();

            List<Dots3D> lstDots = new List<Dots3D>();
            QueryDef queryDef = new QueryDef();
            // An updatable cursor is requested, although the records are only read here.
            queryDef.CursorType = SetCursorType.CURSOR_UPDATABLE;
            RecordSet recordset = sfcls.Select(queryDef);
            if (recordset != null)
            {
                recordset.MoveFirst();
                while (!recordset.IsEOF)
                {
                    // Only single polygons and polygon collections add dots; records of any other
                    // geometry type are passed over.
                    switch (recordset.Geometry.Type)
                    {
                        case GeometryType.GeoPolygonType:
                            geoPolygon = recordset.Geometry as GeoPolygon;
                            if (geoPolygon.Dots != null)
                            {
                                for (int i = 0; i < geoPolygon.Dots.Length; i++)
                                {
                                    lstDots.Add(geoPolygon.Dots[i]);
                                }
                            }
                            break;
                        case GeometryType.GeoPolygonsType:
                            geoPolygons = recordset.Geometry as GeoPolygons;
                            if (geoPolygons != null)
                            {
                                // For a collection, the dots of each member polygon are appended
                                // in turn, so all of them end up in one flat sequence.
                                for (int i = 0; i < geoPolygons.Count; i++)
                                {
                                    for (int j = 0; j < geoPolygons[i].Dots.Length; j++)
                                    {
                                        lstDots.Add(geoPolygons[i].Dots[j]);
                                    }
                                }
                            }
                            break;
                    }
                    recordset.MoveNext();
                }
                // The list is copied into an array because the Dots property is assigned an array.
                Dots3D[] dtoBigPolygon = new Dots3D[lstDots.Count];
                for (int m = 0; m < lstDots.Count; m++)
                {
                    dtoBigPolygon[m] = lstDots[m];
                }
                geoPolyRange.Dots = dtoBigPolygon;

                // The recordset is detached before the polygon is returned.
                recordset.Detach();
                return geoPolyRange;
            }
            else
                return null;
        }
    }
}
