/*
 * Reads the polygons of the map layer "行政区" and lets the user spread the gap between their summed
 * "调查面积" values and a typed target across those polygons, in steps of 0.01. InitializeArea runs
 * once at load on a worker thread. It groups each record by the first 12 characters of its "行政区代码"
 * value, into one set for the description value "01" and one for everything else, and fills the
 * shared dictionaries that every later step reads. On OK, the radio group's index (0 both sets, 1
 * non-"01", 2 "01") picks one of three apportion routines. Each spreads the gap first over code
 * groups, largest first, and then over the features of each group. UpdateXzqAtt then writes the
 * per-feature areas back to the layer in one batch.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
    /// <summary>
    /// Dialog whose fields carry state from the load scan to the apportion routines, so a form
    /// instance is meant to be loaded before OK is pressed.
    /// </summary>
    public class FrmXzqKzArea : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Threshold in btnOK_Click below which a total is treated as zero or a difference as
        /// already balanced.
        /// </summary>
        private const double LAND_EPSINON = 0.000001;

        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraEditors.RadioGroup radioGroup1;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.TextEdit txtGjKzmj;
        private DevExpress.XtraEditors.LabelControl lblKzmj;
        private System.Windows.Forms.GroupBox groupBox3;

        /// <summary>
        /// Grand total of all code groups after the load scan, rounded to 2 places. It stays 0 if
        /// the scan stops early, and btnOK_Click then refuses to run.
        /// </summary>
        private double m_dKzmj = 0.0;

        /// <summary>
        /// Set by InitializeArea on the worker thread. UpdateXzqAtt writes nothing while it is
        /// null.
        /// </summary>
        private MapGIS.GeoDataBase.SFeatureCls m_sfclsXZQ = null;

        /// <summary>
        /// Total area per 12-character code across both sets. ApportionCtrAreaDealhdAndLand
        /// rebuilds it from per-feature values and re-sorts it in descending order.
        /// </summary>
        private Dictionary<string, double> m_xzqArea = new Dictionary<string, double>();
        /// <summary>
        /// Per-code sum of features whose description is "01". ApportionCtrAreaDealhd adjusts it in
        /// place.
        /// </summary>
        private Dictionary<string, double> m_xzqHdArea = new Dictionary<string, double>();
        /// <summary>
        /// Per-code sum of features whose description is anything but "01", including empty.
        /// ApportionCtrAreaDealLand adjusts it in place.
        /// </summary>
        private Dictionary<string, double> m_xzqLdArea = new Dictionary<string, double>();
        /// <summary>
        /// Area of every scanned record keyed by record ID, rounded to 2 places at load. The
        /// apportion routines overwrite entries here, the label totals are summed from here, and
        /// UpdateXzqAtt writes these values to the layer.
        /// </summary>
        private Dictionary<long, double> m_xzqOidArea = new Dictionary<long, double>();

        /// <summary>
        /// Record IDs per code for the "01" set. At load each record goes into exactly one of this
        /// map and m_xzqLdOid.
        /// </summary>
        private Dictionary<string, List<long>> m_xzqHdOid = new Dictionary<string, List<long>>();
        /// <summary>
        /// Record IDs per code for the non-"01" set.
        /// </summary>
        private Dictionary<string, List<long>> m_xzqLdOid = new Dictionary<string, List<long>>();

        /// <summary>
        /// IDs changed during the current apportion run, each kept once. UpdateXzqAtt only writes
        /// when this list is not empty.
        /// </summary>
        private List<long> m_lstXzqUpdateOid = new List<long>();

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only builds the controls; the data is gathered in the Load handler.
        /// </summary>
        public FrmXzqKzArea()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears the per-code sums, hands InitializeArea to FormProgress and blocks on its modal
        /// dialog, then shows the resulting total.
        /// </summary>
        private void FrmXzqKzArea_Load(object sender, EventArgs e)
        {
            m_xzqArea.Clear();
            m_xzqHdArea.Clear();
            m_xzqLdArea.Clear();
            m_lstXzqUpdateOid.Clear();

            //初始化
            Thread thread = new Thread(new ParameterizedThreadStart(InitializeArea));
            FormProgress formProgress = new FormProgress("初始化面积", thread, null);
            // The status text is passed through the process environment variable ThreadStatus
            // before the dialog opens.
            System.Environment.SetEnvironmentVariable("ThreadStatus", "正在初始化面积...");
            formProgress.ShowDialog();

            // Runs only after the dialog returns. If the layer or a field was missing, m_dKzmj is
            // still 0, the label shows "0", and btnOK_Click rejects it.
            this.lblKzmj.Text = this.m_dKzmj.ToString();
        }

        /// <summary>
        /// 初始化各行政区面积
        /// </summary>
        /// <param name="objt"></param>
        private void InitializeArea(object objt)
        {
            DebugTool.yDebugStrTime("初始化开始... ");

            MapGIS.GeoMap.Map curMap = BaseGlobalOper.bridadorGetCurMap(null);
            m_sfclsXZQ = BaseMapOper.bridadorMapGetsfcls(curMap, "行政区", true);
            if (m_sfclsXZQ == null)
            {
                DebugTool.yDebugStrTime("缺失行政区图层！");
                return;
            }

            // A negative field number means the field was not found, which the check below relies
            // on.
            int iXzqdmNo = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "行政区代码", false);
            int iKzmjNo = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "调查面积", false);
            int iDescpNo = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "描述说明", false);
            if (iXzqdmNo < 0 || iKzmjNo < 0 || iDescpNo < 0)
            {
                DebugTool.yDebugStrTime(string.Format("{0}图层缺失{1}或{2}或{3}字段！",
                    "行政区", "行政区代码", "调查面积", "描述说明"));
                return;
            }
            //所有地物记录
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.ArcGISLocked;
            // A fresh QueryDef whose only setting is the cursor type is used, so every record of
            // the layer is visited.
            RecordSet rsXzq = m_sfclsXZQ.Select(queryDef);
            if (rsXzq != null)
            {
                MapGIS.GeoObjects.Att.Record att = null;
                long oid = 0;
                Object objValue = null;
                string strXzqdm = "";
                string strDescp = "";
                double dKzmj = 0;
                double dValue= 0;
                // MoveFirst and MoveNext return false when there is no record to move to. The loop
                // also stops if the cursor reports being before the first or past the last record.
                for (bool bEOF = rsXzq.MoveFirst(); (bEOF && !rsXzq.IsBOF && !rsXzq.IsEOF); bEOF = rsXzq.MoveNext())
                {
                    strDescp = "";
                    strXzqdm = "";
                    dKzmj = 0;
                    // The ID is read before the attribute check, but a record without attributes
                    // is skipped and never reaches any dictionary.
                    oid = rsXzq.CurrentID;
                    att = rsXzq.Att;
                    if (att == null)
                    {
                        continue;
                    }
                    //行政区代码
                    objValue = att.get_FldVal(iXzqdmNo);
                    if (objValue != null)
                    {
                        strXzqdm = objValue.ToString();
                    }
                    // One short code ends the whole scan, not just that record. Longer codes are
                    // cut to 12 characters, so codes that differ only after the twelfth character
                    // are pooled into one group.
                    if (strXzqdm.Length < 12)
                    {
                        DebugTool.yDebugStrTime(string.Format("{0}图层中{1}字段值存在错误！",
                        "行政区", "行政区代码"));
                        return;
                    }
                    strXzqdm = strXzqdm.Substring(0, 12);
                    //面积
                    objValue = att.get_FldVal(iKzmjNo);
                    if (objValue != null)
                    {
                        // A value that does not parse leaves dKzmj at 0, and the record still
                        // joins its group with zero area.
                        double.TryParse(objValue.ToString(), out dKzmj);
                    }
                    // Each area is rounded before it is summed, so 3.14159 counts as 3.14 in every
                    // sum and in m_xzqOidArea.
                    dKzmj = Math.Round(dKzmj, 2);
                    //描述说明
                    objValue = att.get_FldVal(iDescpNo);
                    if (objValue != null)
                    {
                        strDescp = objValue.ToString();
                    }
                    // Only the exact string "01" selects this set; an empty or missing description
                    // falls to the other set.
                    if (strDescp == "01")  //海岛
                    {
                        if (m_xzqHdArea.ContainsKey(strXzqdm))
                        {
                            dValue = m_xzqHdArea[strXzqdm] + dKzmj;
                            m_xzqHdArea[strXzqdm] = dValue;
                        }
                        else
                        {
                            m_xzqHdArea.Add(strXzqdm, dKzmj);
                        }
                        //OID
                        if (m_xzqHdOid.ContainsKey(strXzqdm))
                        {
                            List<long> oids = m_xzqHdOid[strXzqdm];
                            oids.Add(oid);
                            m_xzqHdOid[strXzqdm] = oids;
                        }
                        else
                        {
                            List<long> oidtmps = new List<long>();
                            oidtmps.Add(oid);
                            m_xzqHdOid.Add(strXzqdm, oidtmps);
                        }
                    }
                    else
                    {
                        if (m_xzqLdArea.ContainsKey(strXzqdm))
                        {
                            dValue = m_xzqLdArea[strXzqdm] + dKzmj;
                            m_xzqLdArea[strXzqdm] = dValue;
                        }
                        else
                        {
                            m_xzqLdArea.Add(strXzqdm, dKzmj);
                        }
                        //OID
                        if (m_xzqLdOid.ContainsKey(strXzqdm))
                        {
                            List<long> oids = m_xzqLdOid[strXzqdm];
                            oids.Add(oid);
                            m_xzqLdOid[strXzqdm] = oids;
                        }
                        else
                        {
                            List<long> oidtmps = new List<long>();
                            oidtmps.Add(oid);
                            m_xzqLdOid.Add(strXzqdm, oidtmps);
                        }
                    }
                    //总面积
                    if (m_xzqArea.ContainsKey(strXzqdm))
                    {
                        dValue = m_xzqArea[strXzqdm] + dKzmj;
                        m_xzqArea[strXzqdm] = dValue;
                    }
                    else
                    {
                        m_xzqArea.Add(strXzqdm, dKzmj);
                    }
                    // Add is used rather than the indexer, so the same record ID appearing twice
                    // throws.
                    m_xzqOidArea.Add(oid, dKzmj);
                }
                rsXzq.Dispose();
            }
            queryDef.Dispose();

            // Adds up the per-code totals, for example 100.25 + 50.10 = 150.35, then rounds once
            // more to clear floating-point residue.
            foreach (KeyValuePair<string, double> kv in m_xzqArea)
            {
                this.m_dKzmj = this.m_dKzmj + kv.Value;
            }
            this.m_dKzmj = Math.Round(this.m_dKzmj, 2);

            DebugTool.yDebugStrTime("初始化结束... ");
        }

        /// <summary>
        /// 对字典中的键值按照权值进行排序 降序
        /// </summary>
        /// <param name="dic"></param>
        public static void SortValue(ref Dictionary<string, double> dic)
        {
            if (dic == null)
            {
                return;
            }
            int iCouunt = dic.Count;
            if (iCouunt <= 0)
            {
                return;
            }
            string[] keyAarry = new string[iCouunt];
            double[] valueArray = new double[iCouunt];
            dic.Keys.CopyTo(keyAarry, 0);
            dic.Values.CopyTo(valueArray, 0);

            Array.Sort(valueArray, keyAarry);

            Array.Reverse(valueArray);
            Array.Reverse(keyAarry);

            dic.Clear();

            for (int i = 0; i < iCouunt; i++)
            {
                dic.Add(keyAarry[i], valueArray[i]);
            }
        }

        /// <summary>
        /// Same descending reorder for record-ID keys, used to rank the features of one code so the
        /// largest take the extra 0.01 first.
        /// </summary>
        public static void SortValue(ref Dictionary<long, double> dic)
        {
            if (dic == null)
            {
                return;
            }
            int iCouunt = dic.Count;
            if (iCouunt <= 0)
            {
                return;
            }
            long[] keyAarry = new long[iCouunt];
            double[] valueArray = new double[iCouunt];
            dic.Keys.CopyTo(keyAarry, 0);
            dic.Values.CopyTo(valueArray, 0);

            Array.Sort(valueArray, keyAarry);

            Array.Reverse(valueArray);
            Array.Reverse(keyAarry);

            dic.Clear();

            for (int i = 0; i < iCouunt; i++)
            {
                dic.Add(keyAarry[i], valueArray[i]);
            }
        }

        /// <summary>
        /// Validates both numbers, asks for confirmation when they differ by more than 100, stops
        /// when they already match, then runs the selected apportion routine under a progress
        /// dialog and refreshes the label total for the selected scope.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string strKzmj = this.lblKzmj.Text;
            double dKzmj = 0;
            double dGjKzmj = 0;
            double.TryParse(strKzmj, out dKzmj);
            // The label text is the current scope's total; text that does not parse becomes 0 and
            // is rejected here.
            if (dKzmj < LAND_EPSINON)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("数据中行政区的“控制面积”值可能存在错误！", "提示");
                return;
            }
            string strGjKzmj = this.txtGjKzmj.Text;
            double.TryParse(strGjKzmj, out dGjKzmj);
            // The target is rounded to cents before comparing, so 1000.004 is compared as 1000.00.
            dGjKzmj = Math.Round(dGjKzmj, 2);
            if (dGjKzmj < LAND_EPSINON)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("您输入的国家下发控制面积可能存在错误！", "提示");
                return;
            }
            // Example: with a label of 1000.00, a target of 1150.5 gives 150.5 and triggers the
            // Yes/No prompt, while 1000.004 gives 0 and shows the already-balanced message.
            double dDValue = Math.Abs(dGjKzmj - dKzmj);
            if (dDValue > 100.000001)
            {
                DialogResult dialogResult = DevExpress.XtraEditors.XtraMessageBox.Show(
                    "与控制面积相差过大(超过100平米),是否强行分摊?",
                    "提示", MessageBoxButtons.YesNo);
                if (dialogResult == DialogResult.No)
                {
                    return;
                }
            }
            else if (dDValue >= -LAND_EPSINON && dDValue <= LAND_EPSINON)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("输入的控制面积与行政区的控制面积已平！", "提示");
                return;
            }

            // BalanceArea reads radioGroup1, txtGjKzmj and lblKzmj from the worker thread, so the
            // label must still hold the pre-run total when the thread starts.
            Thread thread = new Thread(new ParameterizedThreadStart(BalanceArea));
            FormProgress formProgress = new FormProgress("调平控制面积", thread, null);
            System.Environment.SetEnvironmentVariable("ThreadStatus", "正在调平控制面积...");
            formProgress.ShowDialog();
            DevExpress.XtraEditors.XtraMessageBox.Show("调平完成！");


            // Recomputes the label the same way radioGroup1_SelectedIndexChanged does, from the
            // adjusted m_xzqOidArea, so a second press compares the target with the new total.
            if (this.radioGroup1.SelectedIndex == 0)
            {
                dKzmj = 0;
                foreach (KeyValuePair<long, double> kv in m_xzqOidArea)
                {
                    dKzmj += kv.Value;
                }
            }
            else if (this.radioGroup1.SelectedIndex == 1)
            {
                dKzmj = 0;
                foreach (KeyValuePair<string, List<long>> kv in m_xzqLdOid)
                {
                    List<long> OIDS = kv.Value;
                    if (OIDS != null)
                    {
                        int iCount = OIDS.Count;
                        for (int i = 0; i < iCount; i++)
                        {
                            dKzmj += m_xzqOidArea[OIDS[i]];
                        }
                    }
                }
            }
            else if (this.radioGroup1.SelectedIndex == 2)
            {
                dKzmj = 0;
                foreach (KeyValuePair<string, List<long>> kv in m_xzqHdOid)
                {
                    List<long> OIDS = kv.Value;
                    if (OIDS != null)
                    {
                        int iCount = OIDS.Count;
                        for (int i = 0; i < iCount; i++)
                        {
                            dKzmj += m_xzqOidArea[OIDS[i]];
                        }
                    }
                }
            }
            dKzmj = Math.Round(dKzmj, 2);
            this.lblKzmj.Text = dKzmj.ToString();
        }

        //调平线程
        private void BalanceArea(object obj)
        {
            ApportionCtrAreaDeal();
        }


        //控制面积平差
        private bool ApportionCtrAreaDeal()
        {
            m_lstXzqUpdateOid.Clear();
            if (this.radioGroup1.SelectedIndex == 0)  //海岛和陆地
            {
                if (!ApportionCtrAreaDealhdAndLand())
                {
                    return false;
                }
            }
            else if (this.radioGroup1.SelectedIndex == 1) //陆地
            {
                if (!ApportionCtrAreaDealLand())
                {
                    return false;
                }
            }
            else if (this.radioGroup1.SelectedIndex == 2) //海岛
            {
                if (!ApportionCtrAreaDealhd())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 分摊海岛和陆地
        /// </summary>
        /// <returns></returns>
        private bool ApportionCtrAreaDealhdAndLand()
        {
            DebugTool.yDebugStrTime("调平行政区开始... ");
            double dStepValue = 0;
            double dJZValue = 0;
            double dDirection = 0;

            dStepValue = 0.01;
            dJZValue = 0.001;

            string strGjKzmj = this.txtGjKzmj.Text;
            string strKzmj = this.lblKzmj.Text;
            double dGjKzmj = 0;
            double dKzmj = 0;
            double.TryParse(strGjKzmj, out dGjKzmj);
            double.TryParse(strKzmj, out dKzmj);
            dGjKzmj = Math.Round(dGjKzmj, 2);
            dKzmj = Math.Round(dKzmj, 2);
            //差值
            double dAdjVale = dGjKzmj - dKzmj;
            dAdjVale = Math.Round(dAdjVale, 2);
            // The gap is already rounded to cents, so this holds only when it is exactly zero.
            if (Math.Abs(dAdjVale) < dJZValue)  //无需调平
            {
                return true;
            }
            // Rebuilding from m_xzqOidArea makes a repeated run start from the areas left by the
            // previous run.
            List<string> lstXzqdm = new List<string>(m_xzqArea.Keys);
            foreach (string strXzqdm in lstXzqdm)
            {
                double dSum = 0;
                if (m_xzqHdOid.ContainsKey(strXzqdm) && m_xzqHdOid[strXzqdm] != null)
                {
                    foreach (long lHdOid in m_xzqHdOid[strXzqdm])
                    {
                        dSum += m_xzqOidArea[lHdOid];
                    }
                }
                if (m_xzqLdOid.ContainsKey(strXzqdm) && m_xzqLdOid[strXzqdm] != null)
                {
                    foreach (long lLdOid in m_xzqLdOid[strXzqdm])
                    {
                        dSum += m_xzqOidArea[lLdOid];
                    }
                }
                m_xzqArea[strXzqdm] = Math.Round(dSum, 2);
            }
            SortValue(ref m_xzqArea);

            if (dAdjVale >= 0)
            {
                dDirection = dStepValue;
            }
            else
            {
                dDirection = -dStepValue;
            }

            double dtmpValue = 0;

            long lCount = m_xzqArea.Count;
            if (lCount <= 0)
            {
                return false;
            }

            // Example: a gap of 0.05 over 3 codes gives 5 steps, a base of 1 step each and a
            // remainder of 2. The two largest codes get +0.02 and the third gets +0.01. Rounding
            // the quotient absorbs floating-point error such as 0.07 / 0.01 = 7.000000000000001.
            long lSteps = (long)Math.Round(Math.Abs(dAdjVale) / dStepValue);
            long lStepAdjacent = lSteps / lCount;   //权值相邻值
            long lStepCount = lSteps % lCount;      //余数

            // Keys are captured after sorting, so index i runs from the largest total down; stage
            // two reuses this same list.
            List<string> lstKeys = new List<string>(m_xzqArea.Keys);
            for (int i = 0; i < lCount; i++)
            {
                dtmpValue = m_xzqArea[lstKeys[i]];
                // Only the first lStepCount codes, the largest ones, receive the extra step.
                if (i < lStepCount)
                {
                    dtmpValue = dtmpValue + (lStepAdjacent + 1) * dDirection;
                    dtmpValue = Math.Round(dtmpValue, 2);
                    m_xzqArea[lstKeys[i]] = dtmpValue;
                    // The remaining gap is tracked so the loop can stop once it is spent. With
                    // more codes than steps, lStepAdjacent is 0 and the loop ends right after the
                    // largest lSteps codes.
                    dAdjVale = dAdjVale - (lStepAdjacent + 1) * dDirection;
                    if (Math.Abs(dAdjVale) < dJZValue)
                    {
                        break;
                    }
                }
                else
                {
                    dtmpValue = dtmpValue + lStepAdjacent * dDirection;
                    dtmpValue = Math.Round(dtmpValue, 2);
                    m_xzqArea[lstKeys[i]] = dtmpValue;
                    dAdjVale = dAdjVale - lStepAdjacent * dDirection;
                    if (Math.Abs(dAdjVale) < dJZValue)
                    {
                        break;
                    }
                }
            }

            //以上完成一级分摊
            //开始二级分摊到每个地类
            string strQsqsdm = "";
            // Reused for each code and cleared at the top of every iteration.
            Dictionary<long, double> dicLocalAreaArea = new Dictionary<long, double>();
            long lOid = 0;
            long lCountTmp = 0;
            double dGdLocalArea = 0;
            double dOutValue = 0;
            for (int i = 0; i < lCount; i++)
            {
                dicLocalAreaArea.Clear();
                lOid = 0;
                strQsqsdm = lstKeys[i];
                // The code total produced by stage one.
                dtmpValue = m_xzqArea[strQsqsdm];
                dGdLocalArea = 0;
                if (m_xzqHdArea.ContainsKey(strQsqsdm))
                {
                    dGdLocalArea += m_xzqHdArea[strQsqsdm];
                }
                if (m_xzqLdArea.ContainsKey(strQsqsdm))
                {
                    dGdLocalArea += m_xzqLdArea[strQsqsdm];
                }
                //差值
                dAdjVale = dtmpValue - dGdLocalArea;
                dAdjVale = Math.Round(dAdjVale, 2);
                // Codes that received no step in stage one are skipped.
                if (Math.Abs(dAdjVale) < dJZValue)
                {
                    continue;
                }
                //填充地类
                if (m_xzqHdOid.ContainsKey(strQsqsdm))
                {
                    List<long> lDldmOIDS = m_xzqHdOid[strQsqsdm];
                    if (lDldmOIDS != null)
                    {
                        lCountTmp = lDldmOIDS.Count;
                        for (int j = 0; j < lCountTmp; j++)
                        {
                            lOid = lDldmOIDS[j];
                            dicLocalAreaArea.Add(lOid, m_xzqOidArea[lOid]);
                        }
                    }
                }
                if (m_xzqLdOid.ContainsKey(strQsqsdm))
                {
                    List<long> lDldmOIDS = m_xzqLdOid[strQsqsdm];
                    if (lDldmOIDS != null)
                    {
                        lCountTmp = lDldmOIDS.Count;
                        for (int j = 0; j < lCountTmp; j++)
                        {
                            lOid = lDldmOIDS[j];
                            dicLocalAreaArea.Add(lOid, m_xzqOidArea[lOid]);
                        }
                    }
                }
                //排序
                SortValue(ref dicLocalAreaArea);
                // Direction is chosen per code, since each code's difference carries its own sign.
                if (dAdjVale >= 0)
                {
                    dDirection = dStepValue;
                }
                else
                {
                    dDirection = -dStepValue;
                }
                lCountTmp = dicLocalAreaArea.Count;
                // A code with no listed features keeps its stage-one share only in m_xzqArea; no
                // feature changes.
                if (lCountTmp <= 0)
                {
                    continue;
                }
                // Example: a share of +0.03 over features of 500.00 and 20.00 gives 3 steps, a
                // base of 1 and a remainder of 1, so the results are 500.02 and 20.01.
                lSteps = (long)Math.Round(Math.Abs(dAdjVale) / dStepValue);
                lStepAdjacent = lSteps / lCountTmp;   //权值相邻值
                lStepCount = lSteps % lCountTmp;      //余数

                List<long> lstOIDS = new List<long>(dicLocalAreaArea.Keys);
                for (int j = 0; j < lCountTmp; j++)
                {
                    lOid = lstOIDS[j];
                    dOutValue = dicLocalAreaArea[lOid];
                    if (j < lStepCount)
                    {
                        dOutValue = dOutValue + (lStepAdjacent + 1) * dDirection;
                        dOutValue = Math.Round(dOutValue, 2);
                        m_xzqOidArea[lOid] = dOutValue;
                        // Contains keeps each ID once in the list; it is a linear scan of the
                        // list.
                        if (!m_lstXzqUpdateOid.Contains(lOid))
                        {
                            m_lstXzqUpdateOid.Add(lOid);
                        }
                        dAdjVale = dAdjVale - (lStepAdjacent + 1) * dDirection;
                        if (Math.Abs(dAdjVale) < dJZValue)
                        {
                            break;
                        }
                    }
                    else
                    {
                        dOutValue = dOutValue + lStepAdjacent * dDirection;
                        dOutValue = Math.Round(dOutValue, 2);
                        m_xzqOidArea[lOid] = dOutValue;
                        if (!m_lstXzqUpdateOid.Contains(lOid))
                        {
                            m_lstXzqUpdateOid.Add(lOid);
                        }
                        dAdjVale = dAdjVale - lStepAdjacent * dDirection;
                        if (Math.Abs(dAdjVale) < dJZValue)
                        {
                            break;
                        }
                    }
                }
            }
            //变更后更新权值字典
            DebugTool.yDebugStrTime("更新行政区属性值...");
            // Rebuilds both set totals from the adjusted features so they serve as the baseline of
            // the next run.
            for (int i = 0; i < lCount; i++)
            {
                strQsqsdm = lstKeys[i];
                if (m_xzqHdArea.ContainsKey(strQsqsdm) && m_xzqHdOid.ContainsKey(strQsqsdm))
                {
                    double dNewValue = 0;
                    List<long> oids = m_xzqHdOid[strQsqsdm];
                    if (oids != null)
                    {
                        lCountTmp = oids.Count;
                        for (int j = 0; j < lCountTmp; j++)
                        {
                            lOid = oids[j];
                            dNewValue += m_xzqOidArea[lOid];
                        }
                    }
                    m_xzqHdArea[strQsqsdm] = dNewValue;
                }
                if (m_xzqLdArea.ContainsKey(strQsqsdm) && m_xzqLdOid.ContainsKey(strQsqsdm))
                {
                    double dNewValue = 0;
                    List<long> oids = m_xzqLdOid[strQsqsdm];
                    if (oids != null)
                    {
                        lCountTmp = oids.Count;
                        for (int j = 0; j < lCountTmp; j++)
                        {
                            lOid = oids[j];
                            dNewValue += m_xzqOidArea[lOid];
                        }
                    }
                    m_xzqLdArea[strQsqsdm] = dNewValue;
                }
            }
            //更新图层
            UpdateXzqAtt();
            DebugTool.yDebugStrTime("调平行政区结束...");

            return true;
        }


        /// <summary>
        /// 分摊陆地
        /// </summary>
        /// <returns></returns>
        private bool ApportionCtrAreaDealLand()
        {
            DebugTool.yDebugStrTime("调平行政区(陆地)开始...");
            double dStepValue = 0;
            double dJZValue = 0;
            double dDirection = 0;

            dStepValue = 0.01;
            dJZValue = 0.001;

            string strGjKzmj = this.txtGjKzmj.Text;
            string strKzmj = this.lblKzmj.Text;
            double dGjKzmj = 0;
            double dKzmj = 0;
            double.TryParse(strGjKzmj, out dGjKzmj);
            double.TryParse(strKzmj, out dKzmj);
            dGjKzmj = Math.Round(dGjKzmj, 2);
            dKzmj = Math.Round(dKzmj, 2);
            //差值
            double dAdjVale = dGjKzmj - dKzmj;
            dAdjVale = Math.Round(dAdjVale, 2);
            if (Math.Abs(dAdjVale) < dJZValue)  //无需调平
            {
                return true;
            }
            // Orders the codes by descending area so the largest take any remainder step.
            SortValue(ref m_xzqLdArea);

            if (dAdjVale >= 0)
            {
                dDirection = dStepValue;
            }
            else
            {
                dDirection = -dStepValue;
            }

            double dtmpValue = 0;

            long lCount = m_xzqLdArea.Count;
            if (lCount <= 0)
            {
                return false;
            }

            // Same step split as the both-sets routine: a base share for every code, plus one
            // extra step for the largest lSteps % lCount codes.
            long lSteps = (long)Math.Round(Math.Abs(dAdjVale) / dStepValue);
            long lStepAdjacent = lSteps / lCount;   //权值相邻值
            long lStepCount = lSteps % lCount;      //余数

            List<string> lstKeys = new List<string>(m_xzqLdArea.Keys);
            for (int i = 0; i < lCount; i++)
            {
                dtmpValue = m_xzqLdArea[lstKeys[i]];
                if (i < lStepCount)
                {
                    dtmpValue = dtmpValue + (lStepAdjacent + 1) * dDirection;
                    dtmpValue = Math.Round(dtmpValue, 2);
                    m_xzqLdArea[lstKeys[i]] = dtmpValue;
                    dAdjVale = dAdjVale - (lStepAdjacent + 1) * dDirection;
                    if (Math.Abs(dAdjVale) < dJZValue)
                    {
                        break;
                    }
                }
                else
                {
                    dtmpValue = dtmpValue + lStepAdjacent * dDirection;
                    dtmpValue = Math.Round(dtmpValue, 2);
                    m_xzqLdArea[lstKeys[i]] = dtmpValue;
                    dAdjVale = dAdjVale - lStepAdjacent * dDirection;
                    if (Math.Abs(dAdjVale) < dJZValue)
                    {
                        break;
                    }
                }
            }

            //以上完成一级分摊
            //开始二级分摊到每个地类
            string strQsqsdm = "";
            Dictionary<long, double> dicLocalAreaArea = new Dictionary<long, double>();
            long lOid = 0;
            long lCountTmp = 0;
            double dGdLocalArea = 0;
            double dOutValue = 0;
            for (int i = 0; i < lCount; i++)
            {
                dicLocalAreaArea.Clear();
                dGdLocalArea = 0;
                lOid = 0;
                strQsqsdm = lstKeys[i];
                // Stage-one result for this code.
                dtmpValue = m_xzqLdArea[strQsqsdm];
                //填充地类
                if (m_xzqLdOid.ContainsKey(strQsqsdm))
                {
                    List<long> lDldmOIDS = m_xzqLdOid[strQsqsdm];
                    if (lDldmOIDS != null)
                    {
                        lCountTmp = lDldmOIDS.Count;
                        for (int j = 0; j < lCountTmp; j++)
                        {
                            lOid = lDldmOIDS[j];
                            // The baseline is summed from current feature values, so it already
                            // reflects earlier runs.
                            dGdLocalArea += m_xzqOidArea[lOid];
                        }
                    }
                }
                //差值
                dAdjVale = dtmpValue - dGdLocalArea;
                dAdjVale = Math.Round(dAdjVale, 2);
                if (Math.Abs(dAdjVale) < dJZValue)
                {
                    continue;
                }
                //填充地类
                if (m_xzqLdOid.ContainsKey(strQsqsdm))
                {
                    List<long> lDldmOIDS = m_xzqLdOid[strQsqsdm];
                    if (lDldmOIDS != null)
                    {
                        lCountTmp = lDldmOIDS.Count;
                        for (int j = 0; j < lCountTmp; j++)
                        {
                            lOid = lDldmOIDS[j];
                            dicLocalAreaArea.Add(lOid, m_xzqOidArea[lOid]);
                        }
                    }
                }
                //排序
                SortValue(ref dicLocalAreaArea);
                if (dAdjVale >= 0)
                {
                    dDirection = dStepValue;
                }
                else
                {
                    dDirection = -dStepValue;
                }
                lCountTmp = dicLocalAreaArea.Count;
                if (lCountTmp <= 0)
                {
                    continue;
                }
                // Splits this code's difference over its features, with the extra steps going to
                // the largest ones.
                lSteps = (long)Math.Round(Math.Abs(dAdjVale) / dStepValue);
                lStepAdjacent = lSteps / lCountTmp;   //权值相邻值
                lStepCount = lSteps % lCountTmp;      //余数

                List<long> lstOIDS = new List<long>(dicLocalAreaArea.Keys);
                for (int j = 0; j < lCountTmp; j++)
                {
                    lOid = lstOIDS[j];
                    dOutValue = dicLocalAreaArea[lOid];
                    if (j < lStepCount)
                    {
                        dOutValue = dOutValue + (lStepAdjacent + 1) * dDirection;
                        dOutValue = Math.Round(dOutValue, 2);
                        m_xzqOidArea[lOid] = dOutValue;
                        if (!m_lstXzqUpdateOid.Contains(lOid))
                        {
                            m_lstXzqUpdateOid.Add(lOid);
                        }
                        dAdjVale = dAdjVale - (lStepAdjacent + 1) * dDirection;
                        if (Math.Abs(dAdjVale) < dJZValue)
                        {
                            break;
                        }
                    }
                    else
                    {
                        dOutValue = dOutValue + lStepAdjacent * dDirection;
                        dOutValue = Math.Round(dOutValue, 2);
                        m_xzqOidArea[lOid] = dOutValue;
                        if (!m_lstXzqUpdateOid.Contains(lOid))
                        {
                            m_lstXzqUpdateOid.Add(lOid);
                        }
                        dAdjVale = dAdjVale - lStepAdjacent * dDirection;
                        if (Math.Abs(dAdjVale) < dJZValue)
                        {
                            break;
                        }
                    }
                }
            }
            DebugTool.yDebugStrTime("更新行政区(陆地)属性...");
            // Persists the changed feature areas; the "01" features are untouched, so their stored
            // values stay as loaded.
            UpdateXzqAtt();
            DebugTool.yDebugStrTime("调平行政区(陆地)结束...");

            return true;
        }

        /// <summary>
        /// 分摊海岛
        /// </summary>
        /// <returns></returns>
        private bool ApportionCtrAreaDealhd()
        {
            DebugTool.yDebugStrTime("调平行政区(海岛)开始...");
            double dStepValue = 0;
            double dJZValue = 0;
            double dDirection = 0;

            dStepValue = 0.01;
            dJZValue = 0.001;

            string strGjKzmj = this.txtGjKzmj.Text;
            string strKzmj = this.lblKzmj.Text;
            double dGjKzmj = 0;
            double dKzmj = 0;
            double.TryParse(strGjKzmj, out dGjKzmj);
            double.TryParse(strKzmj, out dKzmj);
            dGjKzmj = Math.Round(dGjKzmj, 2);
            dKzmj = Math.Round(dKzmj, 2);
            //差值
            double dAdjVale = dGjKzmj - dKzmj;
            dAdjVale = Math.Round(dAdjVale, 2);
            if (Math.Abs(dAdjVale) < dJZValue)  //无需调平
            {
                return true;
            }
            // Orders the codes by descending area before the step split.
            SortValue(ref m_xzqHdArea);

            if (dAdjVale >= 0)
            {
                dDirection = dStepValue;
            }
            else
            {
                dDirection = -dStepValue;
            }

            double dtmpValue = 0;

            long lCount = m_xzqHdArea.Count;
            if (lCount <= 0)
            {
                return false;
            }

            // Example: a gap of -0.07 over 2 codes gives 7 steps, a base of 3 and a remainder of
            // 1, so the larger code gets -0.04 and the smaller -0.03.
            long lSteps = (long)Math.Round(Math.Abs(dAdjVale) / dStepValue);
            long lStepAdjacent = lSteps / lCount;   //权值相邻值
            long lStepCount = lSteps % lCount;      //余数

            List<string> lstKeys = new List<string>(m_xzqHdArea.Keys);
            for (int i = 0; i < lCount; i++)
            {
                dtmpValue = m_xzqHdArea[lstKeys[i]];
                if (i < lStepCount)
                {
                    dtmpValue = dtmpValue + (lStepAdjacent + 1) * dDirection;
                    dtmpValue = Math.Round(dtmpValue, 2);
                    m_xzqHdArea[lstKeys[i]] = dtmpValue;
                    dAdjVale = dAdjVale - (lStepAdjacent + 1) * dDirection;
                    if (Math.Abs(dAdjVale) < dJZValue)
                    {
                        break;
                    }
                }
                else
                {
                    dtmpValue = dtmpValue + lStepAdjacent * dDirection;
                    dtmpValue = Math.Round(dtmpValue, 2);
                    m_xzqHdArea[lstKeys[i]] = dtmpValue;
                    dAdjVale = dAdjVale - lStepAdjacent * dDirection;
                    if (Math.Abs(dAdjVale) < dJZValue)
                    {
                        break;
                    }
                }
            }

            //以上完成一级分摊
            //开始二级分摊到每个地类
            string strQsqsdm = "";
            Dictionary<long, double> dicLocalAreaArea = new Dictionary<long, double>();
            long lOid = 0;
            long lCountTmp = 0;
            double dGdLocalArea = 0;
            double dOutValue = 0;
            for (int i = 0; i < lCount; i++)
            {
                dicLocalAreaArea.Clear();
                dGdLocalArea = 0;
                lOid = 0;
                strQsqsdm = lstKeys[i];
                dtmpValue = m_xzqHdArea[strQsqsdm];
                //填充地类
                if (m_xzqHdOid.ContainsKey(strQsqsdm))
                {
                    List<long> lDldmOIDS = m_xzqHdOid[strQsqsdm];
                    if (lDldmOIDS != null)
                    {
                        lCountTmp = lDldmOIDS.Count;
                        for (int j = 0; j < lCountTmp; j++)
                        {
                            lOid = lDldmOIDS[j];
                            // Baseline from the current values of this code's "01" features.
                            dGdLocalArea += m_xzqOidArea[lOid];
                        }
                    }
                }
                //差值
                dAdjVale = dtmpValue - dGdLocalArea;
                dAdjVale = Math.Round(dAdjVale, 2);
                if (Math.Abs(dAdjVale) < dJZValue)
                {
                    continue;
                }
                //填充地类
                if (m_xzqHdOid.ContainsKey(strQsqsdm))
                {
                    List<long> lDldmOIDS = m_xzqHdOid[strQsqsdm];
                    if (lDldmOIDS != null)
                    {
                        lCountTmp = lDldmOIDS.Count;
                        for (int j = 0; j < lCountTmp; j++)
                        {
                            lOid = lDldmOIDS[j];
                            dicLocalAreaArea.Add(lOid, m_xzqOidArea[lOid]);
                        }
                    }
                }
                //排序
                SortValue(ref dicLocalAreaArea);
                if (dAdjVale >= 0)
                {
                    dDirection = dStepValue;
                }
                else
                {
                    dDirection = -dStepValue;
                }
                lCountTmp = dicLocalAreaArea.Count;
                if (lCountTmp <= 0)
                {
                    continue;
                }
                // Splits this code's difference over its features; the direction follows the
                // difference's sign.
                lSteps = (long)Math.Round(Math.Abs(dAdjVale) / dStepValue);
                lStepAdjacent = lSteps / lCountTmp;   //权值相邻值
                lStepCount = lSteps % lCountTmp;      //余数

                List<long> lstOIDS = new List<long>(dicLocalAreaArea.Keys);
                for (int j = 0; j < lCountTmp; j++)
                {
                    lOid = lstOIDS[j];
                    dOutValue = dicLocalAreaArea[lOid];
                    if (j < lStepCount)
                    {
                        dOutValue = dOutValue + (lStepAdjacent + 1) * dDirection;
                        dOutValue = Math.Round(dOutValue, 2);
                        m_xzqOidArea[lOid] = dOutValue;
                        if (!m_lstXzqUpdateOid.Contains(lOid))
                        {
                            m_lstXzqUpdateOid.Add(lOid);
                        }
                        dAdjVale = dAdjVale - (lStepAdjacent + 1) * dDirection;
                        if (Math.Abs(dAdjVale) < dJZValue)
                        {
                            break;
                        }
                    }
                    else
                    {
                        dOutValue = dOutValue + lStepAdjacent * dDirection;
                        dOutValue = Math.Round(dOutValue, 2);
                        m_xzqOidArea[lOid] = dOutValue;
                        if (!m_lstXzqUpdateOid.Contains(lOid))
                        {
                            m_lstXzqUpdateOid.Add(lOid);
                        }
                        dAdjVale = dAdjVale - lStepAdjacent * dDirection;
                        if (Math.Abs(dAdjVale) < dJZValue)
                        {
                            break;
                        }
                    }
                }
            }
            DebugTool.yDebugStrTime("更新行政区(海岛)属性...");
            // Persists the changed feature areas to the layer.
            UpdateXzqAtt();
            DebugTool.yDebugStrTime("调平行政区(海岛)结束...");

            return true;
        }


        /// <summary>
        /// 更新图层属性
        /// </summary>
        private void UpdateXzqAtt()
        {
            DebugTool.yDebugStrTime("更新行政区属性开始...");
            if (this.m_sfclsXZQ == null)
            {
                return;
            }

            int icount = m_lstXzqUpdateOid.Count;
            if (icount <= 0)
            {
                return;
            }
            int iKzmjFldNo = BaseFldOper.bridadorGetFieldNo(m_sfclsXZQ, "调查面积", false);
            if (iKzmjFldNo < 0)  //字段不存在
            {
                return;
            }
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.ArcGISLocked;
            RecordSet rsLocalParcel = m_sfclsXZQ.Select(queryDef);
            if (rsLocalParcel == null || rsLocalParcel.Count <= 0)
            {
                return;
            }
            long lOID = 0;
            // BatUpdateAtt takes field numbers as short, and each row's value array follows this
            // one-field order.
            short[] nFlds = { (short)iKzmjFldNo };
            UpdateBuffer buffUpdateAtt = m_sfclsXZQ.BatUpdateAtt(nFlds);
            for (bool bEOF = rsLocalParcel.MoveFirst(); (bEOF && !rsLocalParcel.IsBOF && !rsLocalParcel.IsEOF); bEOF = rsLocalParcel.MoveNext())
            {
                lOID = rsLocalParcel.CurrentID;
                // Negative IDs are skipped.
                if (lOID < 0)
                {
                    continue;
                }
                // Records not scanned at load have no entry and are left unchanged.
                if (!m_xzqOidArea.ContainsKey(lOID))
                {
                    continue;
                }
                object[] values = { m_xzqOidArea[lOID] };
                buffUpdateAtt.AddRow(lOID, values);
            }
            // FlushBuff commits the queued rows; the record set is then detached and disposed,
            // followed by the buffer.
            bool bRet = buffUpdateAtt.FlushBuff();
            rsLocalParcel.Detach();
            rsLocalParcel.Dispose();
            buffUpdateAtt.Dispose();
            DebugTool.yDebugStrTime("更新行政区属性结束...");
        }

        /// <summary>
        /// Closes the dialog with a Cancel result and does not undo anything already written to the
        /// layer.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Sums m_xzqOidArea over the scope that matches the new index: all features, non-"01"
        /// features or "01" features. It shows the rounded result as the total that btnOK_Click and
        /// the apportion routines read. OK is disabled when the chosen set has no code. An
        /// unmatched index leaves OK as it was and shows 0.
        /// </summary>
        private void radioGroup1_SelectedIndexChanged(object sender, EventArgs e)
        {
            double dKzmj = 0;
            if (this.radioGroup1.SelectedIndex == 0)
            {
                foreach (KeyValuePair<long, double> kv in m_xzqOidArea)
                {
                    dKzmj += kv.Value;
                }
                this.btnOK.Enabled = true;
            }
            else if (this.radioGroup1.SelectedIndex == 1)
            {
                dKzmj = 0;
                foreach (KeyValuePair<string, List<long>> kv in m_xzqLdOid)
                {
                    List<long> OIDS = kv.Value;
                    if (OIDS != null)
                    {
                        int iCount = OIDS.Count;
                        for (int i = 0; i < iCount; i++)
                        {
                            dKzmj += m_xzqOidArea[OIDS[i]];
                        }
                    }
                }
                if (m_xzqLdArea.Count == 0)
                {
                    this.btnOK.Enabled = false;
                }
                else
                {
                    this.btnOK.Enabled = true;
                }
            }
            else if (this.radioGroup1.SelectedIndex == 2)
            {
                dKzmj = 0;
                foreach (KeyValuePair<string, List<long>> kv in m_xzqHdOid)
                {
                    List<long> OIDS = kv.Value;
                    if (OIDS != null)
                    {
                        int iCount = OIDS.Count;
                        for (int i = 0; i < iCount; i++)
                        {
                            dKzmj += m_xzqOidArea[OIDS[i]];
                        }
                    }
                }
                if (m_xzqHdArea.Count == 0)
                {
                    this.btnOK.Enabled = false;
                }
                else
                {
                    this.btnOK.Enabled = true;
                }
            }
            
            dKzmj = Math.Round(dKzmj, 2);
            this.lblKzmj.Text = dKzmj.ToString();
        }

        /// <summary>
        /// Disposes the designer container when one exists, then the base form.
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
        /// Builds and places the controls and wires the Load, Click and SelectedIndexChanged
        /// handlers. The radio items are added in the order that gives the indexes 0, 1 and 2 used
        /// throughout the form. txtGjKzmj takes a regular-expression mask of digits followed by a
        /// dot and optional digits.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioGroup1 = new DevExpress.XtraEditors.RadioGroup();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.txtGjKzmj = new DevExpress.XtraEditors.TextEdit();
            this.lblKzmj = new DevExpress.XtraEditors.LabelControl();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtGjKzmj.Properties)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(406, 421);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(325, 421);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "平差";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.labelControl6);
            this.groupBox2.Controls.Add(this.labelControl5);
            this.groupBox2.Controls.Add(this.labelControl4);
            this.groupBox2.Controls.Add(this.labelControl3);
            this.groupBox2.Controls.Add(this.labelControl2);
            this.groupBox2.Controls.Add(this.labelControl1);
            this.groupBox2.Location = new System.Drawing.Point(8, 64);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(478, 226);
            this.groupBox2.TabIndex = 8;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "说明";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(30, 198);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(251, 14);
            this.labelControl6.TabIndex = 6;
            this.labelControl6.Text = "3.处理的面积均为平方米，保留小数点后两位。";
            // 
            // labelControl5
            // 
            this.labelControl5.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl5.Location = new System.Drawing.Point(47, 157);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(431, 28);
            this.labelControl5.TabIndex = 5;
            this.labelControl5.Text = "3)若选仅处理海岛项：行政区的总控制面积仅包含海岛面积，那么您输入的国家下发控制面积也只能是海岛面积。控制面积处理仅处理海岛。";
            // 
            // labelControl4
            // 
            this.labelControl4.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl4.Location = new System.Drawing.Point(47, 116);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(431, 28);
            this.labelControl4.TabIndex = 4;
            this.labelControl4.Text = "2)若选仅处理陆地项：行政区的总控制面积不包含海岛面积，那么您输入的国家下发控制面积也不能包含海岛面积。控制面积处理仅处理陆地。";
            // 
            // labelControl3
            // 
            this.labelControl3.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl3.Location = new System.Drawing.Point(47, 75);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(431, 28);
            this.labelControl3.TabIndex = 3;
            this.labelControl3.Text = " 1)若选不区分海岛和陆地选项：行政区的总控制面积包含海岛面积，您输入的国家下发控制面积也应该包含海岛面积。控制面积处理海岛和陆地。";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(30, 48);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(123, 14);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "2. 如果数据中包含海岛";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(30, 21);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(339, 14);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "1. 如果数据不包含海岛，上面的选择与否都不会影响处理结果。";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioGroup1);
            this.groupBox1.Location = new System.Drawing.Point(8, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(478, 58);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "类型";
            // 
            // radioGroup1
            // 
            this.radioGroup1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radioGroup1.Location = new System.Drawing.Point(3, 18);
            this.radioGroup1.Name = "radioGroup1";
            this.radioGroup1.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(235, 236, 239);
            this.radioGroup1.Properties.Appearance.Options.UseBackColor = true;
            this.radioGroup1.Properties.Columns = 3;
            this.radioGroup1.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
                new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "不区分陆地和海岛"),
                new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "仅处理陆地"),
                new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "仅处理海岛")});
            this.radioGroup1.Size = new System.Drawing.Size(472, 37);
            this.radioGroup1.TabIndex = 0;
            this.radioGroup1.SelectedIndexChanged += new System.EventHandler(this.radioGroup1_SelectedIndexChanged);
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(30, 41);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(108, 14);
            this.labelControl8.TabIndex = 1;
            this.labelControl8.Text = "行政区总控制面积：";
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(30, 70);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(124, 14);
            this.labelControl9.TabIndex = 2;
            this.labelControl9.Text = "输入国家下发控制面积:";
            // 
            // txtGjKzmj
            // 
            this.txtGjKzmj.EditValue = "";
            this.txtGjKzmj.Location = new System.Drawing.Point(170, 66);
            this.txtGjKzmj.Name = "txtGjKzmj";
            this.txtGjKzmj.Properties.Mask.EditMask = "([0-9]{1,}[.][0-9]*) ";
            this.txtGjKzmj.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtGjKzmj.Size = new System.Drawing.Size(199, 21);
            this.txtGjKzmj.TabIndex = 3;
            // 
            // lblKzmj
            // 
            this.lblKzmj.Location = new System.Drawing.Point(173, 41);
            this.lblKzmj.Name = "lblKzmj";
            this.lblKzmj.Size = new System.Drawing.Size(7, 14);
            this.lblKzmj.TabIndex = 5;
            this.lblKzmj.Text = "0";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lblKzmj);
            this.groupBox3.Controls.Add(this.txtGjKzmj);
            this.groupBox3.Controls.Add(this.labelControl9);
            this.groupBox3.Controls.Add(this.labelControl8);
            this.groupBox3.Location = new System.Drawing.Point(8, 303);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(478, 111);
            this.groupBox3.TabIndex = 9;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "面积（平方米）";
            // 
            // FrmXzqKzArea
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(495, 451);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmXzqKzArea";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "控制面积平差行政区";
            this.Load += new System.EventHandler(this.FrmXzqKzArea_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtGjKzmj.Properties)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
