/*
 * Turns one parcel comparison value into an array of one to three change records. Each record
 * pairs land-class codes on the unsuffixed side with codes on the 0-suffixed side. The signs of
 * dKcdlxs and dKcdlxs0 pick one of four cases; in the last case a dicDlbm lookup on the deduction
 * codes and a comparison of dKcmj with dKcmj0 decide how many records are built. Every main record
 * is measured against the shared base figure dChgtde and checks whether dicDlbm maps strDlbm to
 * strDlbm0: a match folds it into a one-sided net change, no match keeps both sides with their own
 * areas. The method keeps no state, so calls can come in any order.
 */
using System.Collections.Generic;
using Bridador.BaseSurvey;

namespace Bridador.Survey
{
    /// <summary>
    /// 名   称:年初变更制作（年初-年终 年初-基期 基期-年终）
    /// </summary>
    public partial class CompNdChge
    {
        #region 添加变更的数据变更调查_地类图斑
        /// <summary>
        /// 添加变更的数据
        /// </summary>
        private static NdChgeFldValue[] AddCHGRCDForDltb(DltbGxgcFldValue dltbGxgcFldValue,Dictionary<string, string> dicDlbm)
        {
            // Null input gives null, not an empty array, so callers have to test the result for
            // null before indexing it.
            if (dltbGxgcFldValue == null || dicDlbm == null)
                return null;
            // Stays null only when no case branch runs, which happens only if dKcdlxs or dKcdlxs0
            // is NaN. Every other value passes exactly one of the <= 0 or > 0 tests.
            NdChgeFldValue[] lstFlds = null;
            // Base figure that every main record is measured against: dDlmj0 less dXwmj and dLwmj.
            // Example: dDlmj0 100, dXwmj 3 and dLwmj 2 give dChgtde 95. Branches with a deduction
            // area then take dKcmj off this figure, or dKcmj0 off dDlmj, because that area is
            // written to its own record.
            double dChgtde = dltbGxgcFldValue.dDlmj0 - dltbGxgcFldValue.dXwmj - dltbGxgcFldValue.dLwmj;
            #region 第一类型：原、现均无扣除地类

            // Both coefficients zero or negative: one main record and no deduction record. A zero
            // coefficient counts the same as a negative one.
            if (dltbGxgcFldValue.dKcdlxs <= 0 && dltbGxgcFldValue.dKcdlxs0 <= 0)
            {
                // Single record that first copies every field on both sides. The match test below
                // may then blank one side.
                lstFlds = new NdChgeFldValue[1];
                lstFlds[0] = new NdChgeFldValue();
                lstFlds[0].strZldm = dltbGxgcFldValue.strZldm;
                lstFlds[0].strDlbm = dltbGxgcFldValue.strDlbm;
                lstFlds[0].strTbbh = dltbGxgcFldValue.strTbbh;
                lstFlds[0].strQsxz = dltbGxgcFldValue.strQsxz;
                lstFlds[0].strGdpdj = dltbGxgcFldValue.strGdpdj;
                lstFlds[0].strGdlx = dltbGxgcFldValue.strGdlx;
                lstFlds[0].strZldm0 = dltbGxgcFldValue.strZldm0;
                lstFlds[0].strDlbm0 = dltbGxgcFldValue.strDlbm0;
                lstFlds[0].strTbbh0 = dltbGxgcFldValue.strTbbh0;
                lstFlds[0].strQsxz0 = dltbGxgcFldValue.strQsxz0;
                lstFlds[0].strGdpdj0 = dltbGxgcFldValue.strGdpdj0;
                lstFlds[0].strGdlx0 = dltbGxgcFldValue.strGdlx0;
                lstFlds[0].strCzcsxm = dltbGxgcFldValue.strCzcsxm;
                // Match test: dicDlbm must hold strDlbm as a key whose value equals strDlbm0 under
                // ordinal string comparison. A missing key just fails the test, but a null strDlbm
                // makes ContainsKey throw ArgumentNullException.
                if (dicDlbm.ContainsKey(dltbGxgcFldValue.strDlbm) && dicDlbm[dltbGxgcFldValue.strDlbm] == dltbGxgcFldValue.strDlbm0)
                {
                    // The net difference between the base figure and dDlmj decides which single
                    // side survives. Example: dChgtde 95 with dDlmj 98 gives -3, a decrease of 3
                    // with the 0-suffixed side blanked. With dDlmj 90 it gives 5, an increase of 5
                    // with the unsuffixed side blanked.
                    double dTemp = dChgtde - dltbGxgcFldValue.dDlmj;
                    // Zero counts as non-negative, so an exact balance goes to the else branch:
                    // dBgmjzj is 0 and the unsuffixed strings are blanked.
                    if (dTemp < 0)
                    {
                        // Sign flipped so the decrease is stored as a positive amount in dBgmjjs.
                        dTemp = -1 * dTemp;
                        lstFlds[0].dBgmjjs = BaseMathOper.KeepPoint(dTemp, 2);
                        lstFlds[0].dBgmjzj = 0;
                        lstFlds[0].strZldm0 = "";
                        lstFlds[0].strDlbm0 = "";
                        lstFlds[0].strTbbh0 = "";
                        lstFlds[0].strQsxz0 = "";
                        lstFlds[0].strGdpdj0 = "";
                        lstFlds[0].strGdlx0 = "";
                        // strCzcsxm is blanked together with the 0-suffixed fields here. The
                        // increase branch below leaves it filled.
                        lstFlds[0].strCzcsxm = "";
                    }
                    else
                    {
                        // Increase branch: the decrease area is forced to 0 and only the
                        // unsuffixed codes are emptied. The 0-suffixed codes and strCzcsxm keep
                        // the values copied above.
                        lstFlds[0].dBgmjjs = 0;
                        lstFlds[0].dBgmjzj = BaseMathOper.KeepPoint(dTemp, 2);
                        lstFlds[0].strZldm = "";
                        lstFlds[0].strDlbm = "";
                        lstFlds[0].strTbbh = "";
                        lstFlds[0].strQsxz = "";
                        lstFlds[0].strGdpdj = "";
                        lstFlds[0].strGdlx = "";
                    }
                }
                else
                {
                    // No match: both sides stay filled, with dDlmj as the decrease and the base
                    // figure as the increase, each passed through KeepPoint with 2.
                    lstFlds[0].dBgmjjs = BaseMathOper.KeepPoint(dltbGxgcFldValue.dDlmj, 2);
                    lstFlds[0].dBgmjzj = BaseMathOper.KeepPoint(dChgtde, 2);
                }
                // In every record of this method, 3 in lFromType goes with a deduction code on the
                // unsuffixed side and 3 in lToType with one on the 0-suffixed side. Here both
                // sides hold main codes, so both are 2.
                lstFlds[0].lFromType = 2;
                lstFlds[0].lToType = 2;
            }
            #endregion

            #region 第二类型：原无扣除地类，现有扣除地类
            else if (dltbGxgcFldValue.dKcdlxs <= 0 && dltbGxgcFldValue.dKcdlxs0 > 0)
            {
                // Unsuffixed coefficient zero or negative, 0-suffixed positive: two records. The
                // first is the main record; the second carries dKcmj0 toward the 0-suffixed
                // deduction code.
                lstFlds = new NdChgeFldValue[2];
                lstFlds[0] = new NdChgeFldValue();
                lstFlds[1] = new NdChgeFldValue();
                lstFlds[0].strZldm = dltbGxgcFldValue.strZldm;
                lstFlds[0].strDlbm = dltbGxgcFldValue.strDlbm;
                lstFlds[0].strTbbh = dltbGxgcFldValue.strTbbh;
                lstFlds[0].strQsxz = dltbGxgcFldValue.strQsxz;
                lstFlds[0].strGdpdj = dltbGxgcFldValue.strGdpdj;
                lstFlds[0].strGdlx = dltbGxgcFldValue.strGdlx;

                lstFlds[0].strZldm0 = dltbGxgcFldValue.strZldm0;
                lstFlds[0].strDlbm0 = dltbGxgcFldValue.strDlbm0;
                lstFlds[0].strTbbh0 = dltbGxgcFldValue.strTbbh0;
                lstFlds[0].strQsxz0 = dltbGxgcFldValue.strQsxz0;
                lstFlds[0].strGdpdj0 = dltbGxgcFldValue.strGdpdj0;
                lstFlds[0].strGdlx0 = dltbGxgcFldValue.strGdlx0;
                lstFlds[0].strCzcsxm = dltbGxgcFldValue.strCzcsxm;

                if (dicDlbm.ContainsKey(dltbGxgcFldValue.strDlbm) && dicDlbm[dltbGxgcFldValue.strDlbm] == dltbGxgcFldValue.strDlbm0)
                {
                    // Same one-sided fold as the first case, but dKcmj0 is first taken off dDlmj
                    // because the second record reports it. Example: dChgtde 95, dDlmj 100 and
                    // dKcmj0 8 give 95 - 92 = 3, an increase of 3.
                    double dTemp = dChgtde - (dltbGxgcFldValue.dDlmj - dltbGxgcFldValue.dKcmj0);
                    if (dTemp < 0)
                    {
                        dTemp = -1 * dTemp;
                        lstFlds[0].dBgmjjs = BaseMathOper.KeepPoint(dTemp, 2);
                        lstFlds[0].dBgmjzj = 0;
                        lstFlds[0].strZldm0 = "";
                        lstFlds[0].strDlbm0 = "";
                        lstFlds[0].strTbbh0 = "";
                        lstFlds[0].strQsxz0 = "";
                        lstFlds[0].strGdpdj0 = "";
                        lstFlds[0].strGdlx0 = "";
                        lstFlds[0].strCzcsxm = "";
                    }
                    else
                    {
                        lstFlds[0].dBgmjjs = 0;
                        lstFlds[0].dBgmjzj = BaseMathOper.KeepPoint(dTemp, 2);
                        lstFlds[0].strZldm = "";
                        lstFlds[0].strDlbm = "";
                        lstFlds[0].strTbbh = "";
                        lstFlds[0].strQsxz = "";
                        lstFlds[0].strGdpdj = "";
                        lstFlds[0].strGdlx = "";
                    }

                }
                else
                {
                    // Without a match the decrease is dDlmj less dKcmj0 and the increase the full
                    // base figure.
                    lstFlds[0].dBgmjjs = BaseMathOper.KeepPoint(dltbGxgcFldValue.dDlmj - dltbGxgcFldValue.dKcmj0, 2);
                    lstFlds[0].dBgmjzj = BaseMathOper.KeepPoint(dChgtde, 2);
                }
                 
                lstFlds[0].lFromType = 2;
                // Main record, so both type fields are 2.
                lstFlds[0].lToType = 2;

                lstFlds[1].strZldm = dltbGxgcFldValue.strZldm;
                lstFlds[1].strDlbm = dltbGxgcFldValue.strDlbm;
                lstFlds[1].strTbbh = dltbGxgcFldValue.strTbbh;
                lstFlds[1].strQsxz = dltbGxgcFldValue.strQsxz;
                lstFlds[1].strGdpdj = dltbGxgcFldValue.strGdpdj;
                lstFlds[1].strGdlx = dltbGxgcFldValue.strGdlx;

                lstFlds[1].strZldm0 = dltbGxgcFldValue.strZldm0;
                // The second record keeps the unsuffixed main codes but puts the deduction code
                // strKcdlbm0 on the 0-suffixed side. The 0-suffixed grading, type and strCzcsxm
                // fields stay empty because no main class sits there.
                lstFlds[1].strDlbm0 = dltbGxgcFldValue.strKcdlbm0;
                lstFlds[1].strTbbh0 = dltbGxgcFldValue.strTbbh0;
                lstFlds[1].strQsxz0 = dltbGxgcFldValue.strQsxz0;
                lstFlds[1].strGdpdj0 = "";
                lstFlds[1].strGdlx0 = "";
                lstFlds[1].strCzcsxm = "";

                // The same dKcmj0 figure goes into both area fields. There is no match test for
                // this record.
                lstFlds[1].dBgmjjs = BaseMathOper.KeepPoint(dltbGxgcFldValue.dKcmj0, 2);
                lstFlds[1].dBgmjzj = BaseMathOper.KeepPoint(dltbGxgcFldValue.dKcmj0, 2);
                lstFlds[1].lFromType = 2;
                // lToType 3 marks the deduction code on the 0-suffixed side.
                lstFlds[1].lToType = 3;
            }
            #endregion

            #region 第三类型：原有扣除地类，现无扣除地类
            else if (dltbGxgcFldValue.dKcdlxs > 0 && dltbGxgcFldValue.dKcdlxs0 <= 0)
            {
                // Unsuffixed coefficient positive, 0-suffixed zero or negative: two records. The
                // first is the main record; the second carries dKcmj from the unsuffixed deduction
                // code.
                lstFlds = new NdChgeFldValue[2];
                lstFlds[0] = new NdChgeFldValue();
                lstFlds[1] = new NdChgeFldValue();
                lstFlds[0].strZldm = dltbGxgcFldValue.strZldm;
                lstFlds[0].strDlbm = dltbGxgcFldValue.strDlbm;
                lstFlds[0].strTbbh = dltbGxgcFldValue.strTbbh;
                lstFlds[0].strQsxz = dltbGxgcFldValue.strQsxz;
                lstFlds[0].strGdpdj = dltbGxgcFldValue.strGdpdj;
                lstFlds[0].strGdlx = dltbGxgcFldValue.strGdlx;

                lstFlds[0].strZldm0 = dltbGxgcFldValue.strZldm0;
                lstFlds[0].strDlbm0 = dltbGxgcFldValue.strDlbm0;
                lstFlds[0].strTbbh0 = dltbGxgcFldValue.strTbbh0;
                lstFlds[0].strQsxz0 = dltbGxgcFldValue.strQsxz0;
                lstFlds[0].strGdpdj0 = dltbGxgcFldValue.strGdpdj0;
                lstFlds[0].strGdlx0 = dltbGxgcFldValue.strGdlx0;
                lstFlds[0].strCzcsxm = dltbGxgcFldValue.strCzcsxm;
                if (dicDlbm.ContainsKey(dltbGxgcFldValue.strDlbm) && dicDlbm[dltbGxgcFldValue.strDlbm] == dltbGxgcFldValue.strDlbm0)
                {
                    // Both dKcmj and dDlmj come off the base figure. Example: dChgtde 95, dKcmj 5
                    // and dDlmj 85 give 5, an increase of 5 with the unsuffixed side blanked.
                    double dTemp = dChgtde - dltbGxgcFldValue.dKcmj - dltbGxgcFldValue.dDlmj;
                    if (dTemp < 0)
                    {
                        dTemp = -1 * dTemp;
                        lstFlds[0].dBgmjjs = BaseMathOper.KeepPoint(dTemp, 2);
                        lstFlds[0].dBgmjzj = 0;
                        lstFlds[0].strZldm0 = "";
                        lstFlds[0].strDlbm0 = "";
                        lstFlds[0].strTbbh0 = "";
                        lstFlds[0].strQsxz0 = "";
                        lstFlds[0].strGdpdj0 = "";
                        lstFlds[0].strGdlx0 = "";
                        lstFlds[0].strCzcsxm = "";
                    }
                    else
                    {
                        lstFlds[0].dBgmjjs = 0;
                        lstFlds[0].dBgmjzj = BaseMathOper.KeepPoint(dTemp, 2);
                        lstFlds[0].strZldm = "";
                        lstFlds[0].strDlbm = "";
                        lstFlds[0].strTbbh = "";
                        lstFlds[0].strQsxz = "";
                        lstFlds[0].strGdpdj = "";
                        lstFlds[0].strGdlx = "";
                    }
                }
                else
                {
                    lstFlds[0].dBgmjjs = BaseMathOper.KeepPoint(dltbGxgcFldValue.dDlmj, 2);
                    // Unmatched: the increase is the base figure less dKcmj, while the decrease
                    // stays the full dDlmj.
                    lstFlds[0].dBgmjzj = BaseMathOper.KeepPoint(dChgtde - dltbGxgcFldValue.dKcmj, 2);
                }
                lstFlds[0].lFromType = 2;
                lstFlds[0].lToType = 2;

                lstFlds[1].strZldm = dltbGxgcFldValue.strZldm;
                // The second record takes the deduction code strKcdlbm with empty grading and type
                // fields, and keeps every 0-suffixed main field including strCzcsxm.
                lstFlds[1].strDlbm = dltbGxgcFldValue.strKcdlbm; 
                lstFlds[1].strTbbh = dltbGxgcFldValue.strTbbh;
                lstFlds[1].strQsxz = dltbGxgcFldValue.strQsxz;
                lstFlds[1].strGdpdj = "";
                lstFlds[1].strGdlx = "";

                lstFlds[1].strZldm0 = dltbGxgcFldValue.strZldm0;
                lstFlds[1].strDlbm0 = dltbGxgcFldValue.strDlbm0;
                lstFlds[1].strTbbh0 = dltbGxgcFldValue.strTbbh0;
                lstFlds[1].strQsxz0 = dltbGxgcFldValue.strQsxz0;
                lstFlds[1].strGdpdj0 = dltbGxgcFldValue.strGdpdj0;
                lstFlds[1].strGdlx0 = dltbGxgcFldValue.strGdlx0;
                lstFlds[1].strCzcsxm = dltbGxgcFldValue.strCzcsxm;
                // dKcmj fills both area fields unchanged.
                lstFlds[1].dBgmjjs = BaseMathOper.KeepPoint(dltbGxgcFldValue.dKcmj, 2);
                lstFlds[1].dBgmjzj = BaseMathOper.KeepPoint(dltbGxgcFldValue.dKcmj, 2);
                // lFromType 3 marks the deduction code on the unsuffixed side; the 0-suffixed side
                // holds main codes, so lToType is 2.
                lstFlds[1].lFromType = 3;
                lstFlds[1].lToType = 2;
            }
            #endregion

            #region 第四类型：原、现均有扣除地类
            else if (dltbGxgcFldValue.dKcdlxs > 0 && dltbGxgcFldValue.dKcdlxs0 > 0)
            {
                // Both coefficients positive. The deduction codes are matched through dicDlbm
                // first, using the same key-and-value rule as the main codes, and a null strKcdlbm
                // throws here. On a match only the difference between dKcmj and dKcmj0 gets its
                // own record; otherwise each deduction area gets a separate record.
                if (dicDlbm.ContainsKey(dltbGxgcFldValue.strKcdlbm) && dicDlbm[dltbGxgcFldValue.strKcdlbm] == dltbGxgcFldValue.strKcdlbm0)
                {
                    // dKcmj larger: the surplus dKcmj - dKcmj0 goes to a record from the
                    // unsuffixed deduction code, and the main record is reduced by that surplus.
                    if (dltbGxgcFldValue.dKcmj > dltbGxgcFldValue.dKcmj0)
                    {
                        lstFlds = new NdChgeFldValue[2];
                        lstFlds[0] = new NdChgeFldValue();
                        lstFlds[1] = new NdChgeFldValue();
                        lstFlds[0].strZldm = dltbGxgcFldValue.strZldm;
                        // Deduction code on the unsuffixed side, so the grading and type fields
                        // there are empty. The 0-suffixed side keeps the main codes.
                        lstFlds[0].strDlbm = dltbGxgcFldValue.strKcdlbm;
                        lstFlds[0].strTbbh = dltbGxgcFldValue.strTbbh;
                        lstFlds[0].strQsxz = dltbGxgcFldValue.strQsxz;
                        lstFlds[0].strGdpdj = "";
                        lstFlds[0].strGdlx = "";

                        lstFlds[0].strZldm0 = dltbGxgcFldValue.strZldm0;
                        lstFlds[0].strDlbm0 = dltbGxgcFldValue.strDlbm0;
                        lstFlds[0].strTbbh0 = dltbGxgcFldValue.strTbbh0;
                        lstFlds[0].strQsxz0 = dltbGxgcFldValue.strQsxz0;
                        lstFlds[0].strGdpdj0 = dltbGxgcFldValue.strGdpdj0;
                        lstFlds[0].strGdlx0 = dltbGxgcFldValue.strGdlx0;
                        lstFlds[0].strCzcsxm = dltbGxgcFldValue.strCzcsxm;
                        // Example: dKcmj 10 and dKcmj0 6 put 4 in both area fields.
                        lstFlds[0].dBgmjjs = BaseMathOper.KeepPoint(dltbGxgcFldValue.dKcmj - dltbGxgcFldValue.dKcmj0, 2);
                        lstFlds[0].dBgmjzj = BaseMathOper.KeepPoint(dltbGxgcFldValue.dKcmj - dltbGxgcFldValue.dKcmj0, 2);
                        // 3 then 2, because only the unsuffixed side holds a deduction code.
                        lstFlds[0].lFromType = 3;
                        lstFlds[0].lToType = 2;

                        lstFlds[1].strZldm = dltbGxgcFldValue.strZldm;
                        lstFlds[1].strDlbm = dltbGxgcFldValue.strDlbm;
                        lstFlds[1].strTbbh = dltbGxgcFldValue.strTbbh;
                        lstFlds[1].strQsxz = dltbGxgcFldValue.strQsxz;
                        lstFlds[1].strGdpdj = dltbGxgcFldValue.strGdpdj;
                        lstFlds[1].strGdlx = dltbGxgcFldValue.strGdlx;
                        lstFlds[1].strZldm0 = dltbGxgcFldValue.strZldm0;
                        lstFlds[1].strDlbm0 = dltbGxgcFldValue.strDlbm0;
                        lstFlds[1].strTbbh0 = dltbGxgcFldValue.strTbbh0;
                        lstFlds[1].strQsxz0 = dltbGxgcFldValue.strQsxz0;
                        lstFlds[1].strGdpdj0 = dltbGxgcFldValue.strGdpdj0;
                        lstFlds[1].strGdlx0 = dltbGxgcFldValue.strGdlx0;
                        lstFlds[1].strCzcsxm = dltbGxgcFldValue.strCzcsxm;
                        // The main record goes through the usual match on strDlbm and strDlbm0.
                        if (dicDlbm.ContainsKey(dltbGxgcFldValue.strDlbm) && dicDlbm[dltbGxgcFldValue.strDlbm] == dltbGxgcFldValue.strDlbm0)
                        {
                            // Both the surplus and dDlmj come off the base figure. Example:
                            // dChgtde 95, surplus 4 and dDlmj 93 give -2, a decrease of 2 with the
                            // 0-suffixed side blanked.
                            double dTemp = dChgtde - (dltbGxgcFldValue.dKcmj - dltbGxgcFldValue.dKcmj0) - dltbGxgcFldValue.dDlmj;
                            if (dTemp < 0)
                            {
                                dTemp = -1 * dTemp;
                                lstFlds[1].dBgmjjs = BaseMathOper.KeepPoint(dTemp, 2);
                                lstFlds[1].dBgmjzj = 0;
                                lstFlds[1].strZldm0 = "";
                                lstFlds[1].strDlbm0 = "";
                                lstFlds[1].strTbbh0 = "";
                                lstFlds[1].strQsxz0 = "";
                                lstFlds[1].strGdpdj0 = "";
                                lstFlds[1].strGdlx0 = "";
                                lstFlds[1].strCzcsxm = "";
                            }
                            else
                            {
                                lstFlds[1].dBgmjjs = 0;
                                lstFlds[1].dBgmjzj = BaseMathOper.KeepPoint(dTemp, 2);
                                lstFlds[1].strZldm = "";
                                lstFlds[1].strDlbm = "";
                                lstFlds[1].strTbbh = "";
                                lstFlds[1].strQsxz = "";
                                lstFlds[1].strGdpdj = "";
                                lstFlds[1].strGdlx = "";
                            }
                        }
                        else
                        {
                            lstFlds[1].dBgmjjs = BaseMathOper.KeepPoint(dltbGxgcFldValue.dDlmj, 2);
                            // Unmatched: the decrease is the full dDlmj and the increase the base
                            // figure less the surplus.
                            lstFlds[1].dBgmjzj = BaseMathOper.KeepPoint(dChgtde - (dltbGxgcFldValue.dKcmj - dltbGxgcFldValue.dKcmj0), 2);
                        }
                        lstFlds[1].lFromType = 2;
                        lstFlds[1].lToType = 2;
                    }
                    else if (dltbGxgcFldValue.dKcmj0 > dltbGxgcFldValue.dKcmj)
                    {
                        // dKcmj0 larger: the surplus dKcmj0 - dKcmj goes to a record toward the
                        // 0-suffixed deduction code, and it is taken off dDlmj rather than off the
                        // base figure.
                        lstFlds = new NdChgeFldValue[2];
                        lstFlds[0] = new NdChgeFldValue();
                        lstFlds[1] = new NdChgeFldValue();
                        lstFlds[0].strZldm = dltbGxgcFldValue.strZldm;
                        lstFlds[0].strDlbm = dltbGxgcFldValue.strDlbm;
                        lstFlds[0].strTbbh = dltbGxgcFldValue.strTbbh;
                        lstFlds[0].strQsxz = dltbGxgcFldValue.strQsxz;
                        lstFlds[0].strGdpdj = dltbGxgcFldValue.strGdpdj;
                        lstFlds[0].strGdlx = dltbGxgcFldValue.strGdlx;

                        lstFlds[0].strZldm0 = dltbGxgcFldValue.strZldm0;
                        // Deduction code strKcdlbm0 on the 0-suffixed side; its grading, type and
                        // strCzcsxm fields are empty.
                        lstFlds[0].strDlbm0 = dltbGxgcFldValue.strKcdlbm0;
                        lstFlds[0].strTbbh0 = dltbGxgcFldValue.strTbbh0;
                        lstFlds[0].strQsxz0 = dltbGxgcFldValue.strQsxz0;
                        lstFlds[0].strGdpdj0 ="";
                        lstFlds[0].strGdlx0 = "";
                        lstFlds[0].strCzcsxm = "";
                        // Example: dKcmj0 9 and dKcmj 6 put 3 in both area fields.
                        lstFlds[0].dBgmjjs = BaseMathOper.KeepPoint(dltbGxgcFldValue.dKcmj0 - dltbGxgcFldValue.dKcmj, 2);
                        lstFlds[0].dBgmjzj = BaseMathOper.KeepPoint(dltbGxgcFldValue.dKcmj0 - dltbGxgcFldValue.dKcmj, 2);
                        // 2 then 3, because the deduction code sits on the 0-suffixed side.
                        lstFlds[0].lFromType = 2;
                        lstFlds[0].lToType = 3;

                        lstFlds[1].strZldm = dltbGxgcFldValue.strZldm;
                        lstFlds[1].strDlbm = dltbGxgcFldValue.strDlbm;
                        lstFlds[1].strTbbh = dltbGxgcFldValue.strTbbh;
                        lstFlds[1].strQsxz = dltbGxgcFldValue.strQsxz;
                        lstFlds[1].strGdpdj = dltbGxgcFldValue.strGdpdj;
                        lstFlds[1].strGdlx = dltbGxgcFldValue.strGdlx;
                        lstFlds[1].strZldm0 = dltbGxgcFldValue.strZldm0;
                        lstFlds[1].strDlbm0 = dltbGxgcFldValue.strDlbm0;
                        lstFlds[1].strTbbh0 = dltbGxgcFldValue.strTbbh0;
                        lstFlds[1].strQsxz0 = dltbGxgcFldValue.strQsxz0;
                        lstFlds[1].strGdpdj0 = dltbGxgcFldValue.strGdpdj0;
                        lstFlds[1].strGdlx0 = dltbGxgcFldValue.strGdlx0;
                        lstFlds[1].strCzcsxm = dltbGxgcFldValue.strCzcsxm; 
                        if (dicDlbm.ContainsKey(dltbGxgcFldValue.strDlbm) && dicDlbm[dltbGxgcFldValue.strDlbm] == dltbGxgcFldValue.strDlbm0)
                        {
                            // Base figure less dDlmj reduced by the surplus. Example: dChgtde 95,
                            // dDlmj 100 and surplus 3 give 95 - 97 = -2, a decrease of 2.
                            double dTemp = dChgtde - (dltbGxgcFldValue.dDlmj - (dltbGxgcFldValue.dKcmj0 - dltbGxgcFldValue.dKcmj));
                            if (dTemp < 0)
                            {
                                dTemp = -1 * dTemp;
                                lstFlds[1].dBgmjjs = BaseMathOper.KeepPoint(dTemp, 2);
                                lstFlds[1].dBgmjzj = 0;
                                lstFlds[1].strZldm0 = "";
                                lstFlds[1].strDlbm0 = "";
                                lstFlds[1].strTbbh0 = "";
                                lstFlds[1].strQsxz0 = "";
                                lstFlds[1].strGdpdj0 = "";
                                lstFlds[1].strGdlx0 = "";
                                lstFlds[1].strCzcsxm = "";
                            }
                            else
                            {
                                lstFlds[1].dBgmjjs = 0;
                                lstFlds[1].dBgmjzj = BaseMathOper.KeepPoint(dTemp, 2);
                                lstFlds[1].strZldm = "";
                                lstFlds[1].strDlbm = "";
                                lstFlds[1].strTbbh = "";
                                lstFlds[1].strQsxz = "";
                                lstFlds[1].strGdpdj = "";
                                lstFlds[1].strGdlx = "";
                            }
                        }
                        else
                        {
                            // Unmatched: the decrease is dDlmj less the surplus and the increase
                            // the full base figure.
                            lstFlds[1].dBgmjjs = BaseMathOper.KeepPoint(dltbGxgcFldValue.dDlmj - (dltbGxgcFldValue.dKcmj0 - dltbGxgcFldValue.dKcmj), 2);
                            lstFlds[1].dBgmjzj = BaseMathOper.KeepPoint(dChgtde, 2);
                        }
                        lstFlds[1].lFromType = 2;
                        lstFlds[1].lToType = 2;
                    }
                    else
                    {//相等说明没有变化
                        // Equal deduction areas give one main record built exactly as in the first
                        // case, with no deduction record. This branch is also taken when either
                        // area is NaN, since neither comparison above is then true.
                        lstFlds = new NdChgeFldValue[1];
                        lstFlds[0] = new NdChgeFldValue();
                        lstFlds[0].strZldm = dltbGxgcFldValue.strZldm;
                        lstFlds[0].strDlbm = dltbGxgcFldValue.strDlbm;
                        lstFlds[0].strTbbh = dltbGxgcFldValue.strTbbh;
                        lstFlds[0].strQsxz = dltbGxgcFldValue.strQsxz;
                        lstFlds[0].strGdpdj = dltbGxgcFldValue.strGdpdj;
                        lstFlds[0].strGdlx = dltbGxgcFldValue.strGdlx;

                        lstFlds[0].strZldm0 = dltbGxgcFldValue.strZldm0;
                        lstFlds[0].strDlbm0 = dltbGxgcFldValue.strDlbm0;
                        lstFlds[0].strTbbh0 = dltbGxgcFldValue.strTbbh0;
                        lstFlds[0].strQsxz0 = dltbGxgcFldValue.strQsxz0;
                        lstFlds[0].strGdpdj0 = dltbGxgcFldValue.strGdpdj0;
                        lstFlds[0].strGdlx0 = dltbGxgcFldValue.strGdlx0;
                        lstFlds[0].strCzcsxm = dltbGxgcFldValue.strCzcsxm;
                        // With the deduction areas equal they cancel out, so only dDlmj is weighed
                        // against the base figure.
                        if (dicDlbm.ContainsKey(dltbGxgcFldValue.strDlbm) && dicDlbm[dltbGxgcFldValue.strDlbm] == dltbGxgcFldValue.strDlbm0)
                        {
                            double dTemp = dChgtde - dltbGxgcFldValue.dDlmj;
                            if (dTemp < 0)
                            {
                                dTemp = -1 * dTemp;
                                lstFlds[0].dBgmjjs = BaseMathOper.KeepPoint(dTemp, 2);
                                lstFlds[0].dBgmjzj = 0;
                                lstFlds[0].strZldm0 = "";
                                lstFlds[0].strDlbm0 = "";
                                lstFlds[0].strTbbh0 = "";
                                lstFlds[0].strQsxz0 = "";
                                lstFlds[0].strGdpdj0 = "";
                                lstFlds[0].strGdlx0 = "";
                                lstFlds[0].strCzcsxm = "";
                            }
                            else
                            {
                                lstFlds[0].dBgmjjs = 0;
                                lstFlds[0].dBgmjzj = BaseMathOper.KeepPoint(dTemp, 2);
                                lstFlds[0].strZldm = "";
                                lstFlds[0].strDlbm = "";
                                lstFlds[0].strTbbh = "";
                                lstFlds[0].strQsxz = "";
                                lstFlds[0].strGdpdj = "";
                                lstFlds[0].strGdlx = "";
                            }
                        }
                        else
                        { 
                            lstFlds[0].dBgmjjs = BaseMathOper.KeepPoint(dltbGxgcFldValue.dDlmj, 2);
                            lstFlds[0].dBgmjzj = BaseMathOper.KeepPoint(dChgtde, 2);
                        }
                        lstFlds[0].lFromType = 2;
                        lstFlds[0].lToType = 2;
                    }
                }
                else
                {
                    // Deduction codes do not match: three records. One carries dKcmj from
                    // strKcdlbm, one carries dKcmj0 toward strKcdlbm0, and the main record has
                    // both deduction areas removed.
                    lstFlds = new NdChgeFldValue[3];
                    lstFlds[0] = new NdChgeFldValue();
                    lstFlds[1] = new NdChgeFldValue();
                    lstFlds[2] = new NdChgeFldValue();

                    lstFlds[0].strZldm = dltbGxgcFldValue.strZldm;
                    // First record: unsuffixed deduction code against the 0-suffixed main codes.
                    lstFlds[0].strDlbm = dltbGxgcFldValue.strKcdlbm;
                    lstFlds[0].strTbbh = dltbGxgcFldValue.strTbbh;
                    lstFlds[0].strQsxz = dltbGxgcFldValue.strQsxz;
                    lstFlds[0].strGdpdj = "";
                    lstFlds[0].strGdlx = "";

                    lstFlds[0].strZldm0 = dltbGxgcFldValue.strZldm0;
                    lstFlds[0].strDlbm0 = dltbGxgcFldValue.strDlbm0;
                    lstFlds[0].strTbbh0 = dltbGxgcFldValue.strTbbh0;
                    lstFlds[0].strQsxz0 = dltbGxgcFldValue.strQsxz0;
                    lstFlds[0].strGdpdj0 = dltbGxgcFldValue.strGdpdj0;
                    lstFlds[0].strGdlx0 = dltbGxgcFldValue.strGdlx0;
                    lstFlds[0].strCzcsxm = dltbGxgcFldValue.strCzcsxm;
                    // The full dKcmj goes in, not a difference, because the two deduction codes
                    // did not match above.
                    lstFlds[0].dBgmjjs = BaseMathOper.KeepPoint(dltbGxgcFldValue.dKcmj, 2);
                    lstFlds[0].dBgmjzj = BaseMathOper.KeepPoint(dltbGxgcFldValue.dKcmj, 2);
                    // 3 then 2: deduction code on the unsuffixed side only.
                    lstFlds[0].lFromType = 3;
                    lstFlds[0].lToType = 2;

                    lstFlds[1].strZldm = dltbGxgcFldValue.strZldm;
                    lstFlds[1].strDlbm = dltbGxgcFldValue.strDlbm;
                    lstFlds[1].strTbbh = dltbGxgcFldValue.strTbbh;
                    lstFlds[1].strQsxz = dltbGxgcFldValue.strQsxz;
                    lstFlds[1].strGdpdj = dltbGxgcFldValue.strGdpdj;
                    lstFlds[1].strGdlx = dltbGxgcFldValue.strGdlx;
                    lstFlds[1].strZldm0 = dltbGxgcFldValue.strZldm0;
                    // Second record: unsuffixed main codes against the 0-suffixed deduction code,
                    // with the 0-suffixed grading, type and strCzcsxm fields empty.
                    lstFlds[1].strDlbm0 = dltbGxgcFldValue.strKcdlbm0;
                    lstFlds[1].strTbbh0 = dltbGxgcFldValue.strTbbh0;
                    lstFlds[1].strQsxz0 = dltbGxgcFldValue.strQsxz0;
                    lstFlds[1].strGdpdj0 ="";
                    lstFlds[1].strGdlx0 = "";
                    lstFlds[1].strCzcsxm = "";
                    // The full dKcmj0 fills both area fields.
                    lstFlds[1].dBgmjjs = BaseMathOper.KeepPoint(dltbGxgcFldValue.dKcmj0, 2);
                    lstFlds[1].dBgmjzj = BaseMathOper.KeepPoint(dltbGxgcFldValue.dKcmj0, 2);
                    lstFlds[1].lFromType = 2;
                    // 2 then 3: deduction code on the 0-suffixed side only.
                    lstFlds[1].lToType = 3;

                    lstFlds[2].strZldm = dltbGxgcFldValue.strZldm;
                    lstFlds[2].strDlbm = dltbGxgcFldValue.strDlbm;
                    lstFlds[2].strTbbh = dltbGxgcFldValue.strTbbh;
                    lstFlds[2].strQsxz = dltbGxgcFldValue.strQsxz;
                    lstFlds[2].strGdpdj = dltbGxgcFldValue.strGdpdj;
                    lstFlds[2].strGdlx = dltbGxgcFldValue.strGdlx;
                    lstFlds[2].strZldm0 = dltbGxgcFldValue.strZldm0;
                    lstFlds[2].strDlbm0 = dltbGxgcFldValue.strDlbm0;
                    lstFlds[2].strTbbh0 = dltbGxgcFldValue.strTbbh0;
                    lstFlds[2].strQsxz0 = dltbGxgcFldValue.strQsxz0;
                    lstFlds[2].strGdpdj0 = dltbGxgcFldValue.strGdpdj0;
                    lstFlds[2].strGdlx0 = dltbGxgcFldValue.strGdlx0;
                    lstFlds[2].strCzcsxm = dltbGxgcFldValue.strCzcsxm;
                    // The third, main record uses the usual match on strDlbm and strDlbm0.
                    if (dicDlbm.ContainsKey(dltbGxgcFldValue.strDlbm) && dicDlbm[dltbGxgcFldValue.strDlbm] == dltbGxgcFldValue.strDlbm0)
                    {
                        // Each side loses its own deduction area before the comparison. Example:
                        // dChgtde 95, dKcmj 5, dDlmj 100 and dKcmj0 8 give 95 - 5 - 92 = -2, a
                        // decrease of 2.
                        double dTemp = dChgtde - dltbGxgcFldValue.dKcmj - (dltbGxgcFldValue.dDlmj - dltbGxgcFldValue.dKcmj0);
                        if (dTemp < 0)
                        {
                            dTemp = -1 * dTemp;
                            lstFlds[2].dBgmjjs = BaseMathOper.KeepPoint(dTemp, 2);
                            lstFlds[2].dBgmjzj = 0;
                            lstFlds[2].strZldm0 = "";
                            lstFlds[2].strDlbm0 = "";
                            lstFlds[2].strTbbh0 = "";
                            lstFlds[2].strQsxz0 = "";
                            lstFlds[2].strGdpdj0 = "";
                            lstFlds[2].strGdlx0 = "";
                            lstFlds[2].strCzcsxm = "";
                        }
                        else
                        {
                            lstFlds[2].dBgmjjs = 0;
                            lstFlds[2].dBgmjzj = BaseMathOper.KeepPoint(dTemp, 2);
                            lstFlds[2].strZldm = "";
                            lstFlds[2].strDlbm = "";
                            lstFlds[2].strTbbh = "";
                            lstFlds[2].strQsxz = "";
                            lstFlds[2].strGdpdj = "";
                            lstFlds[2].strGdlx = "";
                        }
                    }
                    else
                    {
                        // Unmatched: dDlmj - dKcmj0 is the decrease and dChgtde - dKcmj the
                        // increase, since both deduction areas are reported by the first two
                        // records.
                        lstFlds[2].dBgmjjs = BaseMathOper.KeepPoint(dltbGxgcFldValue.dDlmj - dltbGxgcFldValue.dKcmj0, 2);
                        lstFlds[2].dBgmjzj = BaseMathOper.KeepPoint(dChgtde - dltbGxgcFldValue.dKcmj, 2);
                    }
                    // Main codes on both sides, so both type fields are 2.
                    lstFlds[2].lFromType = 2;
                    lstFlds[2].lToType = 2;
                }
                
            }
            #endregion
            else
            { 
                // Reached only when a coefficient is NaN; it returns the still-null lstFlds.
                return lstFlds;
            }
            // Returns the one-, two- or three-record array built by whichever branch ran.
            return lstFlds;
        }
        #endregion
    }
}
