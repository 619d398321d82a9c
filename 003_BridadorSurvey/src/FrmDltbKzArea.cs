/*
 * Balances the parcel layer's per-parcel areas against a control area the user types in, by moving
 * parcel areas in 0.01 steps until their total matches. On load, InitializeArea reads every record
 * of the 地类图斑 layer on a worker thread and groups parcel areas by the first 12 characters of the
 * location code, splitting them into an island set (description "01") and a land set. The radio
 * group picks which set's total is shown in lblTbmj, and btnOK_Click and the apportion methods
 * read that label text back as the current total. btnOK_Click checks the difference, then runs one
 * of three apportion methods on a worker thread; each spreads the difference first over districts
 * and then over each district's parcels, largest first, and UpdateDltbAtt writes the in-memory
 * areas back to the layer. All state lives in the form's dictionaries, so Load must run before any
 * balancing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using MapGIS.PluginEngine;
using System.Drawing.Design;
using MapGIS.GeoMap;
using Bridador.BaseOper;
using System.Windows;
using System.Windows.Forms;
using System.Threading;
using System.Linq;
using Bridador.BaseGisOper;
using MessageBox = DevExpress.XtraEditors.XtraMessageBox;

namespace Bridador.Survey
{
    public partial class FrmDltbKzArea : XtraForm
    {
        /// <summary>
        /// Tolerance for treating an area or a difference as zero in btnOK_Click; the apportion
        /// methods use their own 0.001 tolerance instead.
        /// </summary>
        private const double LAND_EPSINON = 1e-6;
        public FrmDltbKzArea()
        {
            // Builds the controls and wires the button, radio and Load handlers; no area data
            // exists until FrmDltbKzArea_Load runs.
            InitializeComponent();
        }
        #region 变量声明
        /// <summary>
        /// Grand total of all parcel areas, summed from m_dltbArea at the end of InitializeArea and
        /// rounded to 2 decimals; Load shows it in lblTbmj. It starts at 0 and InitializeArea only
        /// adds to it.
        /// </summary>
        double m_dTbArea = 0;
        /// <summary>
        /// The 地类图斑 layer found in the current map by InitializeArea; UpdateDltbAtt writes back
        /// through it and does nothing while it is null.
        /// </summary>
        SFeatureCls m_sfclsDltb = null;
        //记录同级别下地类图斑的面积之和
        Dictionary<string, double>  m_dltbArea = new Dictionary<string,double>();
        /// <summary>
        /// Per-district sum of the areas of parcels whose 描述说明 is "01" (the island set that radio
        /// index 2 uses), keyed by the 12-character district code.
        /// </summary>
        Dictionary<string, double> m_dltbHdArea = new Dictionary<string, double>();
        /// <summary>
        /// Per-district sum of the areas of all other parcels (the land set of radio index 1). The
        /// land run overwrites these with its district targets; the combined run recomputes both
        /// these and the island sums from m_dltbOidArea.
        /// </summary>
        Dictionary<string, double> m_dltbLdArea = new Dictionary<string, double>();
        //记录每个OID对应的面积
        Dictionary<long, double> m_dltbOidArea = new Dictionary<long, double>();
        //记录同级别下各个OID
        Dictionary<string, List<long> > m_dltbHdOid = new Dictionary<string, List<long>>();
        /// <summary>
        /// Land counterpart of m_dltbHdOid. InitializeArea puts each OID in exactly one of the two
        /// lists, so the combined run can merge both lists of a district into one dictionary
        /// without duplicate keys.
        /// </summary>
        Dictionary<string, List<long>> m_dltbLdOid = new Dictionary<string, List<long>>();

        /// <summary>
        /// OIDs whose area a balancing run changed, each added at most once; ApportionCtrAreaDeal
        /// clears it at the start of every run.
        /// </summary>
        List<long> m_lstUpdateOid = new List<long>();
        /// <summary>
        /// This is set when the batch write-back of the latest balancing run did not succeed.
        /// </summary>
        bool m_bSaveFailed = false;
        #endregion
        private void FrmDltbKzArea_Load(object sender, EventArgs e)
        {
            // Starts from empty collections so the sums built by InitializeArea hold only this
            // load's records.
            m_dltbArea.Clear();
            m_dltbHdArea.Clear();
            m_dltbLdArea.Clear();
            m_dltbOidArea.Clear();
            m_dltbHdOid.Clear();
            m_dltbLdOid.Clear();
            m_lstUpdateOid.Clear();

            // InitializeArea runs on this thread; the thread is handed to FormProgress here rather
            // than started directly.
            Thread th1 = new Thread(new ParameterizedThreadStart(InitializeArea));
            var frmProgress = new FormProgress("初始化面积",th1,null);
            // Status text for the progress display is passed through the process environment
            // variable ThreadStatus.
            System.Environment.SetEnvironmentVariable("ThreadStatus", "正在初始化面积...");

            // ShowDialog is modal, so the next line reads m_dTbArea only after the progress dialog
            // has closed.
            frmProgress.ShowDialog();

            // Before any radio choice this shows the grand total, the same figure radio index 0
            // recomputes from the per-OID areas.
            this.lblTbmj.Text = m_dTbArea.ToString();
        }

        /// <summary>
        /// Worker-thread body of the load: reads every parcel once and fills the per-OID,
        /// per-district, island and land collections that all later steps use. Each failure (layer
        /// or field missing, short location code) logs a message and returns before m_dTbArea is
        /// summed, so Load then shows 0 and btnOK_Click refuses to balance.
        /// </summary>
        void InitializeArea(object objt)
        {
            DebugTool.yDebugStrTime("初始化开始... ");
            // The map is fetched on the worker thread; everything read from it is kept in the
            // form's fields for the UI thread to use after the dialog closes.
            var curMap = BaseGlobalOper.bridadorGetCurMap(); 

            // The parcel layer is found by its name in the current map; without it nothing is
            // loaded and every total stays empty.
            m_sfclsDltb = BaseMapOper.bridadorMapGetsfcls(curMap, "地类图斑", true);
            if(null == m_sfclsDltb )
            {
                DebugTool.yDebugStrTime("缺失地类图斑图层！");
                return;
            }
            // All three fields are required: the location code for grouping, the parcel area for
            // the sums, and the description for the island/land split.
            int colIndex1 = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "座落单位代码", false);
            int colIndex2 = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "图斑面积", false);
            int colIndex3 = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "描述说明", false);
            if (colIndex1 < 0 || colIndex2<0 || colIndex3<0)
            {
                DebugTool.yDebugStrTime(string.Format("{0}图层缺失{1}或{2}或{3}字段！","地类图斑","座落单位代码","图斑面积","描述说明"));
                return;
            }
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.umReadOnlyCursor;
            // A read-only cursor is enough because records are only read here; the later
            // write-back goes through a separate batch update in UpdateDltbAtt.
            RecordSet recordSet = m_sfclsDltb.Select(queryDef);
            if (null != recordSet)
            {
                Record pAttRd = null;
                long lOid = 0;
                object objValue = null;
                string strValue = "";
                string tbms = "";
                double area = 0;
                double fvalue = 0;
                // Walks every record; the loop stops when MoveFirst/MoveNext fail or the cursor
                // leaves the record range.
                for (bool bOk = recordSet.MoveFirst(); bOk && !recordSet.IsBOF && !recordSet.IsEOF; bOk = recordSet.MoveNext())
                {
                    // Reset per record so a null field never carries over a value from the
                    // previous record.
                    tbms = "";
                    strValue = "";
                    area = 0;
                    lOid = recordSet.CurrentID;
                    pAttRd = recordSet.Att;
                    // Records without an attribute row are skipped and count toward no total.
                    if (null == pAttRd) continue;
                    objValue = pAttRd.get_FldVal(colIndex1);
                    if (objValue != null)
                    {
                        strValue = objValue.ToString();
                    }
                    // A location code shorter than 12 characters aborts the whole load, not just
                    // this record, since the district key cannot be formed.
                    if (strValue.Length < 12)
                    {
                        DebugTool.yDebugStrTime(string.Format("{0}图层中{1}字段值存在错误！", "地类图斑", "座落单位代码"));
                        return;
                    }
                    else
                    {
                        //取出12位行政区那一段
                        strValue = strValue.Substring(0, 12);
                        //取出地类图斑面积
                        objValue = pAttRd.get_FldVal(colIndex2);
                        if (objValue != null)
                        {
                            // A null or non-numeric area leaves area at 0, so such parcels count
                            // with zero area. Math.Round below rounds halves to even by default,
                            // e.g. 2.125 becomes 2.12.
                            double.TryParse(objValue.ToString(), out area);
                            //此处对面积按度2小数进行截取，以保证最后控制面积平后的精度一致
                            area = Math.Round(area, 2);
                        }

                        //取出描述说明
                        objValue = pAttRd.get_FldVal(colIndex3);
                        if (objValue != null)
                        {
                            tbms = objValue.ToString();
                        }

                        // Only the exact text "01" puts a parcel in the island set; any other
                        // value, including an empty one, goes to the land set.
                        if(tbms == "01")
                        {
                            if(m_dltbHdArea.ContainsKey(strValue))
                            {
                                fvalue = m_dltbHdArea[strValue] + area;
                                m_dltbHdArea[strValue] = fvalue;
                            }
                            else
                            {
                                m_dltbHdArea.Add(strValue, area);
                            }

                            //根据行政区记录Oid
                            if (m_dltbHdOid.ContainsKey(strValue))
                            {
                                // List<long> is a reference type, so the Add on the next line
                                // already changes the list stored in the dictionary.
                                List<long> lstOid = m_dltbHdOid[strValue];
                                lstOid.Add(lOid);
                                m_dltbHdOid[strValue] = lstOid;
                            }
                            else
                            {
                                List<long> lstOid = new List<long>();
                                lstOid.Add(lOid);
                                m_dltbHdOid.Add(strValue, lstOid);
                            }
                        }
                        else
                        {
                            //陆地
                            if (m_dltbLdArea.ContainsKey(strValue))
                            {
                                fvalue = m_dltbLdArea[strValue] + area;
                                m_dltbLdArea[strValue] = fvalue;
                            }
                            else
                            {
                                m_dltbLdArea.Add(strValue, area);
                            }

                            if (m_dltbLdOid.ContainsKey(strValue))
                            {
                                List<long> lstOid = m_dltbLdOid[strValue];
                                lstOid.Add(lOid);
                                m_dltbLdOid[strValue] = lstOid;
                            }
                            else
                            {
                                List<long> lstOid = new List<long>();
                                lstOid.Add(lOid);
                                m_dltbLdOid.Add(strValue, lstOid);
                            }
                        }

                        //所有区块面积
                        if (m_dltbArea.ContainsKey(strValue))
                        {
                            // Every parcel, island or land, also adds to its district's overall
                            // total, which the combined run balances against.
                            fvalue = m_dltbArea[strValue] + area;
                            m_dltbArea[strValue] = fvalue;
                        }
                        else
                        {
                            m_dltbArea.Add(strValue, area);
                        }

                        // Each OID becomes a key once; Dictionary.Add throws if the same OID
                        // arrives twice.
                        m_dltbOidArea.Add(lOid, area);
                    }
                }
                recordSet.Dispose();
            }
            queryDef.Dispose();

            // The grand total is summed over district totals and rounded once at the end, e.g.
            // districts of 100.25 and 200.5 give 300.75.
            foreach(KeyValuePair<string,double> r in m_dltbArea)
            {
                m_dTbArea += r.Value;
            }
            m_dTbArea = Math.Round(m_dTbArea, 2);
            DebugTool.yDebugStrTime("初始化结束... ");
        }

        /// <summary>
        /// Reorders the dictionary so enumeration yields entries from largest to smallest value,
        /// which decides who receives the remainder steps in the apportion loops. Keys and Values
        /// copy out in matching order; Array.Sort orders values ascending and moves the keys with
        /// them, then both arrays are reversed. E.g. {a:5, b:9, c:1} becomes b, a, c. Equal values
        /// have no fixed relative order, since Array.Sort is not stable.
        /// </summary>
        public static void SortValue(ref Dictionary<string,double> dic)
        {
            if (null == dic) return;
            int iCount = dic.Count;
            if (iCount <= 0) return;
            string[] aryKey = new string[iCount];
            double[] ary = new double[iCount];
            dic.Keys.CopyTo(aryKey, 0);
            dic.Values.CopyTo(ary, 0);
            Array.Sort(ary, aryKey);
            Array.Reverse(ary);
            Array.Reverse(aryKey);

            // The dictionary is refilled in sorted order; the apportion methods read its Keys back
            // and depend on enumeration following this insertion order after Clear.
            dic.Clear();
            for (int i = 0; i < iCount; i++)
            {
                dic.Add(aryKey[i], ary[i]);
            }
        }

        /// <summary>
        /// Same descending reorder for per-OID areas, used on one district's parcels so the largest
        /// parcels take the extra 0.01 steps.
        /// </summary>
        public static void SortValue(ref Dictionary<long, double> dic)
        {
            if (null == dic) return;
            int iCount = dic.Count;
            if (iCount <= 0) return;
            long[] aryKey = new long[iCount];
            double[] ary = new double[iCount];
            dic.Keys.CopyTo(aryKey, 0);
            dic.Values.CopyTo(ary, 0);
            Array.Sort(ary, aryKey);
            Array.Reverse(ary);
            Array.Reverse(aryKey);

            dic.Clear();
            for (int i = 0; i < iCount; i++)
            {
                dic.Add(aryKey[i], ary[i]);
            }
        }

        /// <summary>
        /// Recomputes the total for the chosen scope from the per-OID areas and writes it to
        /// lblTbmj, which the balancing code later reads back as its starting total; after a
        /// balancing run it therefore shows the adjusted values. OK is disabled when the chosen set
        /// has no districts, e.g. a layer with no "01" parcels disables OK for index 2.
        /// </summary>
        private void radioGroup1_SelectedIndexChanged(object sender, EventArgs e)
        {
            double fvalue = 0;
            if(this.radioGroup1.SelectedIndex == 0)
            {
                // Index 0 sums every parcel, island and land alike.
                foreach (KeyValuePair<long, double> r in m_dltbOidArea)
                {
                    fvalue += r.Value;
                }

                // The whole-layer scope never disables OK here; an empty layer is instead stopped
                // by the zero-total check in btnOK_Click.
                this.btnOK.Enabled = true;
            }
            else if(this.radioGroup1.SelectedIndex == 1)
            {
                //陆地
                fvalue = 0;
                foreach (KeyValuePair<string, List<long>> t in m_dltbLdOid)
                {
                    List<long> lstOid = t.Value;
                    int iCount = 0;

                    if (null != lstOid)
                    {
                        iCount = lstOid.Count;

                        for (int i = 0; i < iCount; i++)
                        {
                            // Every OID in these lists also has a key in m_dltbOidArea, since
                            // InitializeArea adds both together.
                            fvalue += m_dltbOidArea[lstOid[i]];
                        }
                    }
                }
                // The button state follows whether any land district exists, not whether the sum
                // is nonzero.
                if(m_dltbLdArea.Count == 0)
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
                //海岛
                fvalue = 0;
                foreach (KeyValuePair<string, List<long>> t in m_dltbHdOid)
                {
                    List<long> lstOid = t.Value;
                    if (null != lstOid)
                    {
                        int iCount = lstOid.Count;

                        for (int i = 0; i < iCount; i++)
                        {
                            fvalue += m_dltbOidArea[lstOid[i]];
                        }
                    }
                }
                if (m_dltbHdArea.Count == 0)
                {
                    this.btnOK.Enabled = false;
                }
                else
                {
                    this.btnOK.Enabled = true;
                }
            }

            // Rounded so the label text parses back to a two-decimal value in btnOK_Click and the
            // apportion methods.
            fvalue = Math.Round(fvalue, 2);
            this.lblTbmj.Text = fvalue.ToString();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without touching the layer; any earlier balancing run has already been
            // written.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Validates both totals, runs the balancing for the selected scope on a worker thread,
        /// reports the save result and refreshes the shown total.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The current total comes from the label text, so it reflects the last radio choice or
            // the last refresh at the end of this handler.
            string strTbmj = this.lblTbmj.Text;
            double fTbMj = 0;
            double fGjKzMj = 0;
            Double.TryParse(strTbmj, out fTbMj);
            // An unparseable label gives 0 through TryParse, so a missing or zero total is
            // rejected here as well.
            if (fTbMj < LAND_EPSINON)
            {
                MessageBox.Show("数据中行政区的“控制面积”或者地类图斑的“图斑面积”值可能存在错误！","提示");
                return;
            }

            string sKzmj = this.txtGjKzmj.Text;
            // An empty or unparseable entry also yields 0 and is rejected below; the value is
            // rounded to 2 decimals like every stored area.
            Double.TryParse(sKzmj, out fGjKzMj);
            fGjKzMj = Math.Round(fGjKzMj, 2);
            if (fGjKzMj < LAND_EPSINON)
            {
                MessageBox.Show("您输入的国家下发控制面积可能存在错误！","提示");
                return;
            }

            //检查控制面积与地类图斑面积是否相差过大
            double diff = Math.Abs(fGjKzMj - fTbMj);
            // The difference decides the path: over 1000 is refused, over 100 asks for
            // confirmation, and equality within 1e-6 needs no work. E.g. with a total of 5000.00,
            // an input of 6200.00 gives 1200 and stops, 5150.00 gives 150 and a Yes/No prompt, and
            // 5050.00 gives 50 and runs directly.
            if(diff >1000 + 1e-06)
            {
                MessageBox.Show("您输入的控制面积与图斑面积相差过大(超过1000平米), 请检查!","提示");
                return;
            }
            else if(diff> 100 + 1e-06)
            {
                // Only an explicit No cancels; Yes falls through to the balancing run.
                System.Windows.Forms.DialogResult dialogResult = MessageBox.Show("与控制面积相差过大(超过100平米),是否强行分摊?","提示", MessageBoxButtons.YesNo);
                if (dialogResult == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
            }
            else if(diff>= -LAND_EPSINON && diff <=LAND_EPSINON)
            {
                // Reached when diff is at most 1e-6, since diff is never negative; the totals
                // already agree and nothing runs.
                MessageBox.Show("输入的控制面积与地类图斑的图斑面积已平！","提示");
                return;
            }

            // Reset before the run so only a failure of this run's write-back is reported.
            m_bSaveFailed = false;
            // BalanceArea runs on this thread and reads the radio selection, the typed control
            // area and the label text while this handler waits in ShowDialog.
            Thread th1 = new Thread(new ParameterizedThreadStart(BalanceArea));
            var frmProgress = new FormProgress("调平控制面积", th1, null);
            System.Environment.SetEnvironmentVariable("ThreadStatus", "正在调平控制面积...");

            frmProgress.ShowDialog();
            // m_bSaveFailed carries the FlushBuff result of this run's write-back.
            if (m_bSaveFailed)
            {
                MessageBox.Show("调平结果保存失败！", "提示");
            }
            else
            {
                MessageBox.Show("调平完成！");
            }

            #region 重新统计计算当前面积
            // Recomputes the total from the adjusted per-OID areas for the same scope as
            // radioGroup1_SelectedIndexChanged, so a second click starts from the new figure; for
            // any other index fTbMj keeps the value parsed at the top.
            if (this.radioGroup1.SelectedIndex == 0)
            {
                fTbMj = 0;
                foreach (KeyValuePair<long, double> r in m_dltbOidArea)
                {
                    fTbMj += r.Value;
                }
            }
            else if (this.radioGroup1.SelectedIndex == 1)
        {
            //陆地
                fTbMj = 0;
                foreach (KeyValuePair<string, List<long>> t in m_dltbLdOid)
                {
                    List<long> lstOid = t.Value;
                    int iCount = 0;

                    if (null != lstOid)
                    {
                        iCount = lstOid.Count;

                        for (int i = 0; i < iCount; i++)
                        {
                            fTbMj += m_dltbOidArea[lstOid[i]];
                        }
                    }
                }
        }
            else if (this.radioGroup1.SelectedIndex == 2)
            {
                //海岛
                fTbMj = 0;
                foreach (KeyValuePair<string, List<long>> t in m_dltbHdOid)
                {
                    List<long> lstOid = t.Value;
                    if (null != lstOid)
                    {
                        int iCount = lstOid.Count;

                        for (int i = 0; i < iCount; i++)
                        {
                            fTbMj += m_dltbOidArea[lstOid[i]];
                        }
                    }
                }
            }

            // Rounded to 2 decimals before display so the label parses back cleanly on the next
            // click.
            fTbMj = Math.Round(fTbMj, 2);
            this.lblTbmj.Text = fTbMj.ToString();
            #endregion
        }

        /// <summary>
        /// Thread entry matching ParameterizedThreadStart; it calls ApportionCtrAreaDeal and does
        /// not pass on its bool result.
        /// </summary>
        void BalanceArea(object obj)
        {
            ApportionCtrAreaDeal();
        }

        /// <summary>
        /// Dispatches to the apportion method for the radio index. For an index other than 0, 1 or
        /// 2 no branch runs and true is returned without changing anything.
        /// </summary>
        bool ApportionCtrAreaDeal()
        {
            // Cleared per run so the list holds only OIDs changed by this run.
            m_lstUpdateOid.Clear();
            if (this.radioGroup1.SelectedIndex == 0)
            {
                if(!ApportionCtrAreaDealhdAndLand())
                {
                    return false;
                }
            }
            else if (this.radioGroup1.SelectedIndex == 1)
            {
                //陆地
                if (!ApportionCtrAreaDealLand())
                {
                    return false;
                }
            }
            else if (this.radioGroup1.SelectedIndex == 2)
            {
                //海岛
                if (!ApportionCtrAreaDealhd())
                {
                    // A false result means the chosen set had no districts; nothing was changed or
                    // written.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Balances islands and land together in three stages. First the difference between the
        /// control area and the shown total is split over districts in 0.01 steps; then each
        /// district's new target is split over all its parcels the same way; finally the island and
        /// land district sums are rebuilt from the per-OID areas and the areas are written to the
        /// layer.
        /// </summary>
        private bool ApportionCtrAreaDealhdAndLand()
        {
            DebugTool.yDebugStrTime("调平地类图斑开始... ");
            double fCal = 0;
            double fStep = 0;
            double fBair = 0;
            double fValue = 0;
            fStep = 0.01;//调平步长
            fBair = 0.001;//允许误差

            //判断控制面积是否为空
            string sKzmj = this.txtGjKzmj.Text;
            // The starting total is the label text, i.e. the figure shown for the current radio
            // choice, not a fresh sum.
            string sTbmj = this.lblTbmj.Text;
            double fKzMj = 0;
            double fTbMj = 0;
            Double.TryParse(sKzmj, out fKzMj);
            Double.TryParse(sTbmj, out fTbMj);
            fKzMj = Math.Round(fKzMj, 2);
            fTbMj = Math.Round(fTbMj, 2);

            // Rounding the difference keeps it a whole number of 0.01 steps, e.g. 1050.00 -
            // 1049.93 = 0.07.
            double fChaJ = fKzMj - fTbMj;
            fChaJ = Math.Round(fChaJ, 2);
            // Already level within 0.001: nothing is changed and nothing is written.
            if (Math.Abs(fChaJ) < fBair)
            {
                return true;
            }
            else
            {
                //分区块分摊
                RebuildDistrictTotals();
                // Totals are rebuilt first because a land or island run changes per-OID areas
                // without updating m_dltbArea; districts are then ordered largest first so the
                // biggest take any extra step.
                SortValue(ref m_dltbArea);
                //增加
                if (fChaJ >= 0) fCal = fStep;
                else fCal = 0 - fStep;

                double fArea = 0;
                long lcount = m_dltbArea.Count;
                // With no districts there is nothing to spread the difference over, so false is
                // returned before any change.
                if (lcount <= 0) return false;

                //整体分摊的平均面积以及去尾部分平均后区块个数
                long lAveFlQk = (long)(Math.Round(Math.Abs(fChaJ) / fStep));//面积除以步长得到整体分摊的平均面积
                // lAveFlQk is the difference counted in 0.01 steps; each district gets lChu steps
                // and the first lMod districts one more. E.g. +0.07 over 3 districts is 7 steps:
                // lChu = 2, lMod = 1, so the districts change by +0.03, +0.02 and +0.02.
                long lChu = lAveFlQk / lcount;
                long lMod = lAveFlQk % lcount;

                //整体分摊的部分
                List<string> lstkey = new List<string>(m_dltbArea.Keys);
                for (int i = 0; i < lcount; i++)
                {
                    fArea = m_dltbArea[lstkey[i]];
                    // fChaJ tracks what is still to place and the loop leaves once it drops below
                    // 0.001. E.g. 2 steps over 5 districts gives lChu = 0, lMod = 2, and the loop
                    // stops after the first two districts receive +0.01 each.
                    if (i < lMod)
                    {
                        fArea += (lChu + 1) * fCal;
                        fArea = Math.Round(fArea, 2);
                        m_dltbArea[lstkey[i]] = fArea;
                        //记录剩余需分摊部分
                        fChaJ = fChaJ - (lChu + 1) * fCal;
                        if (Math.Abs(fChaJ) < fBair)
                        {
                            break;
                        }
                    }
                    else
                    {
                        fArea += lChu * fCal;
                        fArea = Math.Round(fArea, 2);
                        m_dltbArea[lstkey[i]] = fArea;
                        //记录剩余需分摊部分
                        fChaJ = fChaJ - lChu * fCal;
                        if (Math.Abs(fChaJ) < fBair)
                        {
                            break;
                        }
                    }
                }

                //局部分摊
                string tbrow = "";
                Dictionary<long, double> dicByQkArea = new Dictionary<long, double>();
                long lAreaID = 0;
                int temp;
                double localArea = 0;

                // Second stage: for each district, in the same largest-first order, the gap
                // between its new target and the island plus land sums held for it is spread over
                // its parcels.
                for (int i = 0; i < lcount; i++)
                {
                    dicByQkArea.Clear();
                    lAreaID = 0;
                    tbrow = lstkey[i];
                    fArea = m_dltbArea[tbrow];
                    //局部区块总面积
                    localArea = 0;

                    //先得到地类图斑的总面积与控制面积的差值
                    if (m_dltbHdArea.ContainsKey(tbrow))
                    {
                        localArea += m_dltbHdArea[tbrow];
                    }
                    if (m_dltbLdArea.ContainsKey(tbrow))
                    {
                        localArea += m_dltbLdArea[tbrow];
                    }
                    // fArea is the target from the first stage, so districts that received no step
                    // give a gap below 0.001 and are skipped.
                    fChaJ = fArea - localArea;
                    fChaJ = Math.Round(fChaJ, 2);

                    if (Math.Abs(fChaJ) < fBair)
                    {
                        continue;
                    }

                    //先得到局部分摊的所有oid以及面积
                    if(m_dltbHdOid.ContainsKey(tbrow))
                        {
                            // Island parcels of the district are collected first, then land
                            // parcels; as each OID sits in one list only, Add never meets a
                            // duplicate key.
                            List<long> lstOid = m_dltbHdOid[tbrow];
                            if (null != lstOid)
                            {
                                temp = lstOid.Count;
                                for (int k = 0; k < temp; k++)
                                {
                                    lAreaID = lstOid[k];
                                    dicByQkArea.Add(lAreaID, m_dltbOidArea[lAreaID]);
                                }
                            }
                        }

                    if(m_dltbLdOid.ContainsKey(tbrow))
                        {
                            List<long> lstOdi = m_dltbLdOid[tbrow];
                            if (null != lstOdi)
                            {
                                temp = lstOdi.Count;
                                for (int k = 0; k < temp; k++)
                                {
                                    lAreaID = lstOdi[k];
                                    dicByQkArea.Add(lAreaID, m_dltbOidArea[lAreaID]);
                                }
                            }
                        }

                    //排序后对需要调平后去尾的部分再分摊计算
                    SortValue(ref dicByQkArea);
                    // fCal takes the sign of this district's gap.
                    if (fChaJ >= 0) fCal = fStep;
                    else fCal = 0 - fStep;

                    long lQkCount = dicByQkArea.Count;
                    if (lQkCount <= 0) continue;

                    //整体分摊的平均面积以及去尾部分平均后区块个数
                    lAveFlQk = (long)(Math.Round(Math.Abs(fChaJ) / fStep));//面积除以步长得到整体分摊的平均面积
                    // Same step split as the district stage, now over the district's parcels
                    // sorted largest first. E.g. a gap of -0.03 over parcels of 500, 200 and 80 is
                    // 3 steps, lChu = 1, lMod = 0, so each parcel loses 0.01.
                    lChu = lAveFlQk / lQkCount;
                    lMod = lAveFlQk % lQkCount;

                    //整体分摊的部分
                    List<long> lstdkOid = new List<long>(dicByQkArea.Keys);
                    for (int k = 0; k < lQkCount; k++)
                    {
                        lAreaID = lstdkOid[k];
                        fValue = dicByQkArea[lAreaID];
                        if (k < lMod)
                        {
                            fValue += (lChu + 1) * fCal;
                            fValue = Math.Round(fValue, 2);
                            // The adjusted area replaces the per-OID value that UpdateDltbAtt
                            // writes and that all totals are rebuilt from.
                            m_dltbOidArea[lAreaID] = fValue;

                            // Contains keeps each OID at most once in the list.
                            if (!m_lstUpdateOid.Contains(lAreaID))
                            {
                                m_lstUpdateOid.Add(lAreaID);
                            }

                            //记录剩余需分摊部分
                            fChaJ = fChaJ - (lChu + 1) * fCal;
                            if (Math.Abs(fChaJ) < fBair)
                            {
                                break;
                            }
                        }
                        else
                        {
                            fValue += lChu * fCal;
                            fValue = Math.Round(fValue, 2);
                            m_dltbOidArea[lAreaID] = fValue;

                            if (!m_lstUpdateOid.Contains(lAreaID))
                            {
                                m_lstUpdateOid.Add(lAreaID);
                            }

                            //记录剩余需分摊部分
                            fChaJ = fChaJ - lChu * fCal;
                            if (Math.Abs(fChaJ) < fBair)
                            {
                                break;
                            }
                        }
                    }
                }

                DebugTool.yDebugStrTime("更新地类图斑属性值...");
                // Third stage: rebuilds each district's island and land sums from the adjusted
                // per-OID areas so the next combined run measures its gaps against current values;
                // these sums are not rounded.
                for (int i = 0; i < lcount; i++)
                {
                    tbrow = lstkey[i];
                    if(m_dltbHdArea.ContainsKey(tbrow) && m_dltbHdOid.ContainsKey(tbrow))
                    {
                        fValue = 0;
                        List<long> lstOid = m_dltbHdOid[tbrow];
                        if (null != lstOid)
                        {
                            temp = lstOid.Count;
                            for (int k = 0; k < temp; k++)
                            {
                                lAreaID = lstOid[k];
                                fValue += m_dltbOidArea[lAreaID];
                            }
                        }
                        
                        m_dltbHdArea[tbrow] = fValue;
                    }

                    if(m_dltbLdArea.ContainsKey(tbrow) && m_dltbLdOid.ContainsKey(tbrow))
                    {
                        fValue = 0;
                        List<long> lstOid = m_dltbLdOid[tbrow];
                        if (null != lstOid)
                        {
                            temp = lstOid.Count;
                            for (int k = 0; k < temp; k++)
                            {
                                lAreaID = lstOid[k];
                                fValue += m_dltbOidArea[lAreaID];
                            }
                        }
                            
                        m_dltbLdArea[tbrow] = fValue;
                    }
                }
                //保存数据
                UpdateDltbAtt();
                // Reached after UpdateDltbAtt; true is returned whether or not the flush
                // succeeded, that outcome being carried by m_bSaveFailed.
                DebugTool.yDebugStrTime("调平地类图斑结束...");
                return true;
            }
        }

        /// <summary>
        /// Land-only variant: the same two-stage 0.01-step split, applied to m_dltbLdArea and the
        /// land parcels only. The first stage overwrites m_dltbLdArea with the district targets and
        /// no later stage recomputes them, while m_dltbArea is left as it was, which
        /// RebuildDistrictTotals accounts for before the combined run.
        /// </summary>
        private bool ApportionCtrAreaDealLand()
        {
            DebugTool.yDebugStrTime("调平地类图斑(陆地)开始...");
            double fCal = 0;
            double fStep = 0;
            double fBair = 0;
            double fValue = 0;
            fStep = 0.01;//调平步长
            fBair = 0.001;//允许误差

            //判断控制面积是否为空
            string sKzmj = this.txtGjKzmj.Text;
            string sTbmj = this.lblTbmj.Text;
            double fKzMj = 0;
            double fTbMj = 0;
            Double.TryParse(sKzmj, out fKzMj);
            Double.TryParse(sTbmj, out fTbMj);
            fKzMj = Math.Round(fKzMj, 2);
            fTbMj = Math.Round(fTbMj, 2);

            double fChaJ = fKzMj - fTbMj;
            fChaJ = Math.Round(fChaJ, 2);
            // Already level within 0.001: nothing is changed or written, and m_bSaveFailed keeps
            // the false set by btnOK_Click.
            if (Math.Abs(fChaJ) < fBair)
            {
                return true;
            }
            else
            {
                //分区块分摊
                SortValue(ref m_dltbLdArea);
                //增加
                if (fChaJ >= 0) fCal = fStep;
                else fCal = 0 - fStep;

                double fArea = 0;
                long lcount = m_dltbLdArea.Count;
                // False when the layer has no land districts; radioGroup1_SelectedIndexChanged
                // disables OK for index 1 in that case.
                if (lcount <= 0) return false;

                //整体分摊的平均面积以及去尾部分平均后区块个数
                long lAveFlQk = (long)(Math.Round(Math.Abs(fChaJ) / fStep));//面积除以步长得到整体分摊的平均面积
                // E.g. a difference of -0.10 over 4 land districts is 10 steps: lChu = 2, lMod =
                // 2, so the two largest lose 0.03 and the other two lose 0.02.
                long lChu = lAveFlQk / lcount;
                long lMod = lAveFlQk % lcount;

                //整体分摊的部分
                List<string> lstkey = new List<string>(m_dltbLdArea.Keys);
                for (int i = 0; i < lcount; i++)
                {
                    fArea = m_dltbLdArea[lstkey[i]];
                    if (i < lMod)
                    {
                        fArea += (lChu + 1) * fCal;
                        fArea = Math.Round(fArea, 2);
                        m_dltbLdArea[lstkey[i]] = fArea;
                        //记录剩余需分摊部分
                        fChaJ = fChaJ - (lChu + 1) * fCal;
                        // Leaves once the remaining difference is below 0.001, before the smaller
                        // districts are visited.
                        if (Math.Abs(fChaJ) < fBair)
                        {
                            break;
                        }
                    }
                    else
                    {
                        fArea += lChu * fCal;
                        fArea = Math.Round(fArea, 2);
                        m_dltbLdArea[lstkey[i]] = fArea;
                        //记录剩余需分摊部分
                        fChaJ = fChaJ - lChu * fCal;
                        if (Math.Abs(fChaJ) < fBair)
                        {
                            break;
                        }
                    }
                }

                //局部分摊
                string tbrow = "";
                Dictionary<long, double> dicByQkArea = new Dictionary<long, double>();
                long lAreaID = 0;
                int temp;
                double localArea = 0;

                for (int i = 0; i < lcount; i++)
                {
                    dicByQkArea.Clear();
                    localArea = 0;
                    lAreaID = 0;
                    tbrow = lstkey[i];
                    // fArea is the district's new target from the first stage.
                    fArea = m_dltbLdArea[tbrow];
                    // The current district sum is taken from the land parcels' per-OID areas,
                    // because m_dltbLdArea already holds the target.
                    if (m_dltbLdOid.ContainsKey(tbrow))
                    {
                        List<long> lstOid = m_dltbLdOid[tbrow];
                        if (null != lstOid)
                        {
                            temp = lstOid.Count;
                            for (int k = 0; k < temp; k++)
                            {
                                lAreaID = lstOid[k];
                                localArea += m_dltbOidArea[lAreaID];
                            }
                        }
                    }

                    fChaJ = fArea - localArea;
                    fChaJ = Math.Round(fChaJ, 2);

                    // Districts whose target did not move are skipped.
                    if (Math.Abs(fChaJ) < fBair)
                    {
                        continue;
                    }

                    //排序后对需要调平后去尾的部分再分摊计算
                    if (m_dltbLdOid.ContainsKey(tbrow))
                    {
                        List<long> lstOid = m_dltbLdOid[tbrow];
                        if (null != lstOid)
                        {
                            temp = lstOid.Count;
                            for (int k = 0; k < temp; k++)
                            {
                                lAreaID = lstOid[k];
                                dicByQkArea.Add(lAreaID, m_dltbOidArea[lAreaID]);
                            }
                        }
                    }

                    // Largest parcels first, so they take any remainder step.
                    SortValue(ref dicByQkArea);
                    if (fChaJ >= 0) fCal = fStep;
                    else fCal = 0 - fStep;

                    long lQkCount = dicByQkArea.Count;
                    if (lQkCount <= 0) continue;

                    //整体分摊的平均面积以及去尾部分平均后区块个数
                    lAveFlQk = (long)(Math.Round(Math.Abs(fChaJ) / fStep));//面积除以步长得到整体分摊的平均面积
                    // Each parcel gets lChu steps and the first lMod one more; with fewer steps
                    // than parcels only the largest lMod parcels change.
                    lChu = lAveFlQk / lQkCount;
                    lMod = lAveFlQk % lQkCount;

                    //整体分摊的部分
                    List<long> lstdkOid = new List<long>(dicByQkArea.Keys);
                    for (int k = 0; k < lQkCount; k++)
                    {
                        lAreaID = lstdkOid[k];
                        fValue = dicByQkArea[lAreaID];
                        if (k < lMod)
                        {
                            fValue += (lChu + 1) * fCal;
                            fValue = Math.Round(fValue, 2);
                            // Only m_dltbOidArea changes here; m_dltbLdArea keeps the target
                            // values set in the first stage.
                            m_dltbOidArea[lAreaID] = fValue;
                            if (!m_lstUpdateOid.Contains(lAreaID))
                            {
                                m_lstUpdateOid.Add(lAreaID);
                            }

                            //记录剩余需分摊部分
                            fChaJ = fChaJ - (lChu + 1) * fCal;
                            if (Math.Abs(fChaJ) < fBair)
                            {
                                break;
                            }
                        }
                        else
                        {
                            fValue += lChu * fCal;
                            fValue = Math.Round(fValue, 2);
                            m_dltbOidArea[lAreaID] = fValue;
                            if (!m_lstUpdateOid.Contains(lAreaID))
                            {
                                m_lstUpdateOid.Add(lAreaID);
                            }

                            //记录剩余需分摊部分
                            fChaJ = fChaJ - lChu * fCal;
                            if (Math.Abs(fChaJ) < fBair)
                            {
                                break;
                            }
                        }
                    }
                }

                // The write-back covers every OID in m_dltbOidArea, including island parcels this
                // run left untouched.
                DebugTool.yDebugStrTime("更新地类图斑(陆地)属性...");

                //保存数据
                UpdateDltbAtt();

                DebugTool.yDebugStrTime("调平地类图斑(陆地)结束...");
                return true;
            }

        }

        /// <summary>
        /// Island-only variant, identical in its steps to the land one but over m_dltbHdArea and
        /// the parcels whose description is "01"; the first stage leaves m_dltbHdArea holding the
        /// district targets.
        /// </summary>
        private bool ApportionCtrAreaDealhd()
        {
            DebugTool.yDebugStrTime("调平地类图斑(海岛)开始...");
            double fCal = 0;
            double fStep = 0;
            double fBair = 0;
            double fValue = 0;
            fStep = 0.01;//调平步长
            fBair = 0.001;//允许误差

            //判断控制面积是否为空
            string sKzmj = this.txtGjKzmj.Text;
            string sTbmj = this.lblTbmj.Text;
            double fKzMj = 0;
            double fTbMj = 0;
            Double.TryParse(sKzmj, out fKzMj);
            Double.TryParse(sTbmj, out fTbMj);
            fKzMj = Math.Round(fKzMj, 2);
            fTbMj = Math.Round(fTbMj, 2);

            double fChaJ = fKzMj - fTbMj;
            fChaJ = Math.Round(fChaJ, 2);
            if(Math.Abs(fChaJ) < fBair)
            {
                return true;
            }
            else
            {
                //分区块分摊
                SortValue(ref m_dltbHdArea);
                //增加
                if (fChaJ >= 0) fCal = fStep;
                else fCal = 0 - fStep;

                double fArea = 0;
                long lcount = m_dltbHdArea.Count;
                // False when no island districts exist; radio index 2 disables OK in that case.
                if (lcount <= 0) return false;
                
                //整体分摊的平均面积以及去尾部分平均后区块个数
                long lAveFlQk = (long)(Math.Round(Math.Abs(fChaJ) / fStep));//面积除以步长得到整体分摊的平均面积
                // E.g. +0.05 over 2 island districts is 5 steps: lChu = 2, lMod = 1, giving +0.03
                // and +0.02.
                long lChu = lAveFlQk / lcount;
                long lMod = lAveFlQk % lcount;
                
                //整体分摊的部分
                List<string> lstkey = new List<string>(m_dltbHdArea.Keys);
                for (int i = 0; i < lcount; i++ )
                {
                    fArea = m_dltbHdArea[lstkey[i]];
                    if(i < lMod)
                    {
                        fArea += (lChu + 1) * fCal;
                        fArea = Math.Round(fArea, 2);
                        m_dltbHdArea[lstkey[i]] = fArea;
                        //记录剩余需分摊部分
                        fChaJ = fChaJ - (lChu + 1) * fCal;
                        if(Math.Abs(fChaJ) < fBair)
                        {
                            break;
                        }
                    }
                    else
                    {
                        fArea += lChu * fCal;
                        fArea = Math.Round(fArea, 2);
                        m_dltbHdArea[lstkey[i]] = fArea;
                        //记录剩余需分摊部分
                        fChaJ = fChaJ - lChu * fCal;
                        if (Math.Abs(fChaJ) < fBair)
                        {
                            break;
                        }
                    }
                }

                //局部分摊
                string tbrow = "";
                Dictionary<long, double> dicByQkArea = new Dictionary<long, double>();
                long lAreaID = 0;
                int temp;
                double localArea = 0;

                for (int i = 0; i < lcount; i++)
                {
                    dicByQkArea.Clear();
                    localArea = 0;
                    lAreaID = 0;
                    tbrow = lstkey[i];
                    fArea = m_dltbHdArea[tbrow];
                    // The current sum of the district's island parcels is read from the per-OID
                    // areas.
                    if (m_dltbHdOid.ContainsKey(tbrow))
                    {
                        List<long> lstOid = m_dltbHdOid[tbrow];
                        if (null != lstOid)
                        {
                            temp = lstOid.Count;
                            for (int k = 0; k < temp; k++)
                            {
                                lAreaID = lstOid[k];
                                localArea += m_dltbOidArea[lAreaID];
                            }
                        }
                        
                    }
                    
                    // Gap between the new target and the parcels' current sum, rounded to whole
                    // steps.
                    fChaJ = fArea - localArea;
                    fChaJ = Math.Round(fChaJ, 2);

                    if (Math.Abs(fChaJ) < fBair)
                    {
                        continue;
                    }

                    //排序后对需要调平后去尾的部分再分摊计算
                    if (m_dltbHdOid.ContainsKey(tbrow))
                    {
                        List<long> lstOid = m_dltbHdOid[tbrow];
                        if (null != lstOid)
                        {
                            temp = lstOid.Count;
                            for (int k = 0; k < temp; k++)
                            {
                                lAreaID = lstOid[k];
                                dicByQkArea.Add(lAreaID, m_dltbOidArea[lAreaID]);
                            }
                        }
                    }
                    
                    // Parcels ordered largest first for the remainder steps.
                    SortValue(ref dicByQkArea);
                    if (fChaJ >= 0) fCal = fStep;
                    else fCal = 0 - fStep;

                    long lQkCount = dicByQkArea.Count;
                    if (lQkCount <= 0) continue;

                    //整体分摊的平均面积以及去尾部分平均后区块个数
                    lAveFlQk = (long)(Math.Round(Math.Abs(fChaJ) / fStep));//面积除以步长得到整体分摊的平均面积
                    lChu = lAveFlQk / lQkCount;
                    lMod = lAveFlQk % lQkCount;

                    //整体分摊的部分
                    List<long> lstdkOid = new List<long>(dicByQkArea.Keys);
                    for (int k = 0; k < lQkCount; k++)
                    {
                        lAreaID = lstdkOid[k];
                        fValue = dicByQkArea[lAreaID];
                        if (k < lMod)
                        {
                            fValue += (lChu + 1) * fCal;
                            fValue = Math.Round(fValue, 2);
                            // Adjusted parcel area, later written by UpdateDltbAtt.
                            m_dltbOidArea[lAreaID] = fValue;
                            if (!m_lstUpdateOid.Contains(lAreaID))
                            {
                                m_lstUpdateOid.Add(lAreaID);
                            }

                            //记录剩余需分摊部分
                            fChaJ = fChaJ - (lChu + 1) * fCal;
                            if (Math.Abs(fChaJ) < fBair)
                            {
                                break;
                            }
                        }
                        else
                        {
                            fValue += lChu * fCal;
                            fValue = Math.Round(fValue, 2);
                            m_dltbOidArea[lAreaID] = fValue;
                            if (!m_lstUpdateOid.Contains(lAreaID))
                            {
                                m_lstUpdateOid.Add(lAreaID);
                            }

                            //记录剩余需分摊部分
                            fChaJ = fChaJ - lChu * fCal;
                            if (Math.Abs(fChaJ) < fBair)
                            {
                                break;
                            }
                        }
                    }
                }

                // The write-back covers all parcels, land ones included, with their current
                // in-memory areas.
                DebugTool.yDebugStrTime("跟新地类图斑(海岛)属性...");

                //保存数据
                UpdateDltbAtt();

                DebugTool.yDebugStrTime("调平地类图斑(海岛)结束...");
                return true;
            }
        }

        /// <summary>
        /// This sets each district total in m_dltbArea to the sum of its island and land parcel
        /// areas, so totals left stale by a land or island run are brought up to date.
        /// </summary>
        private void RebuildDistrictTotals()
        {
            // Keys are copied first so that m_dltbArea can be assigned inside the loop without
            // enumerating the dictionary being changed.
            List<string> lstKey = new List<string>(m_dltbArea.Keys);
            foreach (string key in lstKey)
            {
                double fSum = 0;
                List<long> lstOid;
                // Only districts already in m_dltbArea are rebuilt; a district without an island
                // or a land list adds nothing for that set.
                if (m_dltbHdOid.TryGetValue(key, out lstOid) && null != lstOid)
                    foreach (long lOid in lstOid) fSum += m_dltbOidArea[lOid];
                if (m_dltbLdOid.TryGetValue(key, out lstOid) && null != lstOid)
                    foreach (long lOid in lstOid) fSum += m_dltbOidArea[lOid];
                // Rounding removes float noise from summing many two-decimal values.
                m_dltbArea[key] = Math.Round(fSum, 2);
            }
        }

        /// <summary>
        /// Writes the 图斑面积 field of every layer record whose OID has an entry in m_dltbOidArea
        /// through one batch update buffer, and stores the flush result in m_bSaveFailed. When the
        /// layer, the field or the record set is missing, it returns without writing and without
        /// touching m_bSaveFailed.
        /// </summary>
        void UpdateDltbAtt()
        {
            if (null == m_sfclsDltb || m_dltbOidArea == null || m_dltbOidArea.Count <= 0) return;

            //值检查
            int colIndex2 = BaseFldOper.bridadorGetFieldNo(m_sfclsDltb, "图斑面积",false );

            if ( colIndex2< 0)
            {
                return;
            }
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.umReadOnlyCursor;
            // The read-only cursor only enumerates OIDs; values are written through the update
            // buffer.
            RecordSet recordSet = m_sfclsDltb.Select(queryDef);

            if (null != recordSet)
            {
                long iCount = recordSet.Count;
                if (iCount < 0)
                {
                    return;
                }

                //更新值
                long lOid = 0;
                double fArea = 0;

                //在项目已加载环境下更新属性
                MapGIS.GeoDataBase.UpdateBuffer updateBuffer = m_sfclsDltb.BatUpdateAtt(new short[] { (short)colIndex2 });
                // The buffer covers only the 图斑面积 column, so each row passes a one-element value
                // array.
                for (bool bOk = recordSet.MoveFirst(); bOk && !recordSet.IsBOF && !recordSet.IsEOF; bOk = recordSet.MoveNext())
                {
                    lOid = recordSet.CurrentID;
                    if (lOid < 0) continue;
                    // Records not seen during loading have no entry and keep their stored area.
                    if (!m_dltbOidArea.TryGetValue(lOid, out fArea)) continue;
                    updateBuffer.AddRow(lOid, new object[] { fArea});
                }

                // Rows are only collected above; FlushBuff performs the write, and its result
                // alone decides m_bSaveFailed.
                bool bRslt = updateBuffer.FlushBuff();
                m_bSaveFailed = !bRslt;
                recordSet.Detach();
                recordSet.Dispose();
                updateBuffer.Dispose();
            }
        }
    }
}
