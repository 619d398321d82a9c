/*
 * Balances land-category areas in the annual change SQLite database so that totals, increases and
 * decreases agree per category. BanlanceZJJS reads the 二调总面积, 增加面积, 减少面积 and 三调总面积 rows of
 * ndchangeTGQ and rewrites the increase and decrease rows so that old total plus increase minus
 * decrease equals the 三调 total. BanlanceNdchangeGQZj and BanlanceNdchangeGQJs read those increase
 * and decrease rows back as targets, and move per-record areas in ndchangeGQ in 0.01 steps until
 * each category's record sums match. Running BanlanceZJJS first therefore gives them balanced
 * targets. UpdateKzmj puts the residual of the balanced increase into the ZKZMJ row of
 * BGNCLY_BALANCE_GQ_TBL and recomputes that row's HJ. All amounts are rounded to two decimals, and
 * all writes go through ExecuteMultiSql.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;

namespace Bridador.Survey
{
    public partial class CompNdChge
    {
        /// <summary>
        /// 平衡自建集设（自然资源厅要求每一个用地都要与三调工作分类一致，即变更调查表中所有用地的面积合计都要与核实后三调表对应
        ///              （即还原出的上期数+增加数-减少数）用地的面积合计一致，如果不一致就相应的调整相关用地的面积，使之一致）
        /// </summary>
        /// <param name="sqliteConn">年变更数据库连接</param>
        private static void BanlanceZJJS(SQLiteConnection sqliteConn)
        {
            // A null connection makes the method return without touching the database or raising
            // an error.
            if (sqliteConn == null)
            {
                return;
            }

            //一级地类编码
            List<String> ileveldllistStr = new List<string>();
            // These are the category columns balanced in ndchangeTGQ; each code is also used as a
            // column name in the SQL built below.
            ileveldllistStr.Add("D0101"); ileveldllistStr.Add("D0102"); ileveldllistStr.Add("D0103"); ileveldllistStr.Add("D0201"); ileveldllistStr.Add("D0202"); ileveldllistStr.Add("D0203"); ileveldllistStr.Add("D0204"); ileveldllistStr.Add("D0301"); ileveldllistStr.Add("D0302"); ileveldllistStr.Add("D0303");
            ileveldllistStr.Add("D0304"); ileveldllistStr.Add("D0305"); ileveldllistStr.Add("D0306"); ileveldllistStr.Add("D0307"); ileveldllistStr.Add("D0401"); ileveldllistStr.Add("D0402"); ileveldllistStr.Add("D0403"); ileveldllistStr.Add("D0404");
            ileveldllistStr.Add("D05H1"); ileveldllistStr.Add("D0508"); ileveldllistStr.Add("D0601"); ileveldllistStr.Add("D0602"); ileveldllistStr.Add("D0603"); ileveldllistStr.Add("D0701"); ileveldllistStr.Add("D0702"); ileveldllistStr.Add("D08H1"); ileveldllistStr.Add("D08H2");
            ileveldllistStr.Add("D0809"); ileveldllistStr.Add("D0810"); ileveldllistStr.Add("D09"); ileveldllistStr.Add("D1001"); ileveldllistStr.Add("D1002"); ileveldllistStr.Add("D1003"); ileveldllistStr.Add("D1004"); ileveldllistStr.Add("D1005"); ileveldllistStr.Add("D1006");
            ileveldllistStr.Add("D1007"); ileveldllistStr.Add("D1008"); ileveldllistStr.Add("D1009"); ileveldllistStr.Add("D1101"); ileveldllistStr.Add("D1102"); ileveldllistStr.Add("D1103"); ileveldllistStr.Add("D1104"); ileveldllistStr.Add("D1105"); ileveldllistStr.Add("D1106");
            ileveldllistStr.Add("D1107"); ileveldllistStr.Add("D1108"); ileveldllistStr.Add("D1109"); ileveldllistStr.Add("D1110"); ileveldllistStr.Add("D1201"); ileveldllistStr.Add("D1202"); ileveldllistStr.Add("D1203"); ileveldllistStr.Add("D1204"); ileveldllistStr.Add("D1205");
            ileveldllistStr.Add("D1206"); ileveldllistStr.Add("D1207");

            //一级地类集设与增加减少对应的字典
            Dictionary<string, double> iTotalDL = new Dictionary<string, double>();  //地类到总面积的集设
            Dictionary<string, double> iAddDL = new Dictionary<string, double>();    //地类到增加面积的集设
            Dictionary<string, double> iDelDL = new Dictionary<string, double>();    //地类到减少面积的集设
            // All four dictionaries are keyed by the D-prefixed column code and hold values
            // rounded to two decimals. A key is added only when the table has that column and a
            // row of the matching type exists, and the balancing loop relies on that presence.
            Dictionary<string, double> iSJTotalDL = new Dictionary<string, double>();  //三调地类到总面积的集设

            // The whole table is read once. Rows are told apart only by their 类型 text, and rows
            // whose 类型 matches none of the four types below are ignored.
            string sql = String.Format("select * from ndchangeTGQ");
            System.Data.DataTable dt = Bridador.BaseStat.CommApi.GetDataTable(sqliteConn, sql);

            // A missing or empty result leaves the database unchanged.
            if (dt == null || !(dt.Rows.Count > 0))
            {
                return;
            }

            //计算
            int totalcount = dt.Rows.Count;
            int alldlcount = ileveldllistStr.Count;
            // Each row feeds only the dictionary for its own 类型. A category whose column is absent
            // never gets a key, so the balancing loop later skips it.
            for (int k = 0; k < totalcount; k++)
            {
                // The table has no 类型 column, so no row can be classified.
                if (!dt.Columns.Contains("类型"))
                {
                    continue;
                }

                string type = dt.Rows[k]["类型"].ToString();
                // The 二调总面积 row supplies the period-start total for each category. The decrease is
                // later capped by this total.
                if (type == "二调总面积")
                {
                    for (int j = 0; j < alldlcount; j++)
                    {
                        string bm = ileveldllistStr[j];
                        if (!dt.Columns.Contains(bm))
                        {
                            continue;
                        }

                        if (!iTotalDL.ContainsKey(bm))
                        {
                            double bmmj = 0;
                            object fvalue = dt.Rows[k][bm];
                            if (fvalue != null)
                            {
                                // A DBNull cell or text that is not a number fails TryParse, which
                                // leaves bmmj at 0. A blank or invalid area therefore counts as
                                // zero.
                                Double.TryParse(fvalue.ToString(), out bmmj);
                            }
                            // Rounding on read means every later comparison and subtraction works
                            // on two-decimal amounts.
                            bmmj = Math.Round(bmmj,2);
                            iTotalDL.Add(bm, bmmj);
                        }
                    }
                }
                else if (type == "增加面积")
                {
                    // The 增加面积 row supplies the increase that is adjusted below and later written
                    // back.
                    for (int j = 0; j < alldlcount; j++)
                    {
                        string bm = ileveldllistStr[j];
                        if (!dt.Columns.Contains(bm))
                        {
                            continue;
                        }

                        if (!iAddDL.ContainsKey(bm))
                        {
                            double bmmj = 0;
                            // Only the first row of a given type supplies a category's value;
                            // later rows of the same type are ignored because the key is already
                            // present.
                            object fvalue = dt.Rows[k][bm];
                            if (fvalue != null)
                            {
                                Double.TryParse(fvalue.ToString(), out bmmj);
                            }
                            bmmj = Math.Round(bmmj,2);
                            iAddDL.Add(bm, bmmj);
                        }
                    }
                }
                else if (type == "减少面积")
                {
                    // The 减少面积 row supplies the decrease, the second value this method may change.
                    for (int j = 0; j < alldlcount; j++)
                    {
                        string bm = ileveldllistStr[j];
                        if (!dt.Columns.Contains(bm))
                        {
                            continue;
                        }

                        if (!iDelDL.ContainsKey(bm))
                        {
                            double bmmj = 0;
                            object fvalue = dt.Rows[k][bm];
                            if (fvalue != null)
                            {
                                Double.TryParse(fvalue.ToString(), out bmmj);
                            }
                            bmmj = Math.Round(bmmj, 2);
                            iDelDL.Add(bm, bmmj);
                        }
                    }
                }
                else if (type == "三调总面积")
                {
                    // The 三调总面积 row is the target that old total plus net change must reach. It
                    // also caps the increase.
                    for (int j = 0; j < alldlcount; j++)
                    {
                        string bm = ileveldllistStr[j];
                        if (!dt.Columns.Contains(bm))
                        {
                            continue;
                        }

                        if (!iSJTotalDL.ContainsKey(bm))
                        {
                            double bmmj = 0;
                            object fvalue = dt.Rows[k][bm];
                            if (fvalue != null)
                            {
                                Double.TryParse(fvalue.ToString(), out bmmj);
                            }
                            bmmj = Math.Round(bmmj, 2);
                            iSJTotalDL.Add(bm, bmmj);
                        }
                    }
                }
            }

            // These working values are reset at the top of each category iteration, so no amount
            // carries over from one category to the next.
            double totalmj = 0;
            double addmj = 0;
            double delmj = 0;
            double realtotalmj = 0;
            double zjmj = 0;

            // Balances one category at a time, in list order. Categories do not affect each other
            // because each one reads and writes only its own key.
            for (int k = 0; k < alldlcount; k++)
            {
                totalmj = 0;
                addmj = 0;
                delmj = 0;
                realtotalmj = 0;
                zjmj = 0;
                string bm = ileveldllistStr[k];
                // A category is balanced only when all four row types supply a value for it;
                // otherwise its stored values stay as they were.
                if (!(iTotalDL.ContainsKey(bm) && iAddDL.ContainsKey(bm) && iDelDL.ContainsKey(bm)) || !iSJTotalDL.ContainsKey(bm))
                {
                    continue;
                }

                // All four values are already rounded to two decimals, because the reading loop
                // rounds before storing.
                totalmj = iTotalDL[bm];
                addmj = iAddDL[bm];
                delmj = iDelDL[bm];
                realtotalmj = iSJTotalDL[bm];

                // Negative increases or decreases count as zero, and neither may exceed the total
                // it comes from: the increase is capped by the 三调 total and the decrease by the 二调
                // total.
                if (addmj < 0)
                {
                    addmj = 0;
                }
                if (delmj < 0)
                {
                    delmj = 0;
                }
                if (addmj > realtotalmj)
                {
                    addmj = realtotalmj;
                }
                if (delmj > totalmj)
                {
                    delmj = totalmj;
                }

                //计算面积差
                zjmj = realtotalmj - totalmj - (addmj - delmj);
                zjmj = Math.Round(zjmj,2);

                // A negative gap means the net change is too large. The increase is cut first, and
                // the decrease grows only when the increase cannot absorb the whole gap. Example:
                // gap −1.50 with increase 4.00 leaves the increase at 2.50 and the decrease
                // unchanged.
                if (zjmj < 0)
                {
                    // After either branch, the net change has moved by exactly the size of the
                    // gap, so total + increase − decrease equals the 三调 total again.
                    if (Math.Abs(zjmj) <= addmj)
                    {
                        addmj = addmj - Math.Abs(zjmj);
                        addmj = Math.Round(addmj,2);
                    }
                    else
                    {
                        // The gap is larger than the whole increase, so the increase goes to zero
                        // and the rest is added to the decrease. Example: gap -5.00 with increase
                        // 2.00 gives increase 0 and decrease + 3.00.
                        delmj = delmj + Math.Abs(zjmj) - addmj;
                        addmj = 0;
                        delmj = Math.Round(delmj, 2);
                    }
                }
                else if (zjmj > 0)
                {
                    // Headroom for raising the increase is the 三调 total minus the current
                    // increase. Example: total 10.00, increase 8.00, gap +3.00; only 2.00 fits, so
                    // the increase becomes 10.00 and the decrease drops by 1.00.
                    if (Math.Abs(zjmj) <= Math.Round(realtotalmj - addmj, 2))
                    {
                        // The headroom check guarantees the raised increase never exceeds the 三调
                        // total. This keeps the earlier cap.
                        addmj = addmj + Math.Abs(zjmj);
                        addmj = Math.Round(addmj,2);
                    }
                    else
                    {
                        // The part of the gap that does not fit into the increase is taken off the
                        // decrease instead. Raising the increase to the 三调 total then uses exactly
                        // the headroom.
                        delmj = delmj - (Math.Abs(zjmj) - Math.Round(realtotalmj - addmj, 2));
                        addmj = realtotalmj;
                        delmj = Math.Round(delmj, 2);
                    }
                }
                else
                {
                    //没有变化
                }

                // Only the increase and decrease are ever changed here; the totals are written
                // back unchanged.
                iTotalDL[bm] = totalmj;
                iAddDL[bm] = addmj;
                iDelDL[bm] = delmj;
                iSJTotalDL[bm] = realtotalmj;
            }


            //更新到数据库
            List<string> addsqllist = new List<string>();
            List<string> delsqllist = new List<string>();
            for (int k = 0; k < alldlcount; k++)
            {
                double dksjsl = 0;
                string bm = ileveldllistStr[k];
                // Any category present in the increase dictionary is written, whether or not the
                // balancing loop changed it.
                if (iAddDL.ContainsKey(bm))
                {
                    dksjsl = iAddDL[bm];
                    // Increases are written back for every category in the list, including ones
                    // that were skipped above, which keep their parsed and rounded values.
                    sql = string.Format("update ndchangeTGQ set {0} = {1} where 类型 like '增加面积' ", bm, dksjsl);
                    addsqllist.Add(sql);
                }

                if (iDelDL.ContainsKey(bm))
                {
                    dksjsl = iDelDL[bm];
                    // LIKE without wildcards matches the literal type text. Every row whose 类型 is
                    // 减少面积 receives the value, even though only the first such row was read.
                    sql = string.Format("update ndchangeTGQ set {0} = {1} where 类型 like '减少面积' ", bm, dksjsl);
                    delsqllist.Add(sql);
                }
            }

            // All increase updates run before any decrease update.
            ExecuteMultiSql(addsqllist, sqliteConn);
            ExecuteMultiSql(delsqllist, sqliteConn);
        }

        /// <summary>
        /// 平衡地类增加（变更后）面积
        /// 如果ndchangeGQ表中所有变更后的地类面积合计与ndchangeTGQ表中增加面积不一致，则依次在ndchangeGQ表的变更面积增加中±0.01
        /// 直至两者相等
        /// </summary>
        /// <param name="sqliteConn">年变更数据库连接</param>
        private static void BanlanceNdchangeGQZj(SQLiteConnection sqliteConn)
        {
            // As in the other balancing methods, a null connection is a silent no-op.
            if (sqliteConn == null)
            {
                return;
            }

            //一级地类编码
            List<String> ileveldllistStr = new List<string>();
            ileveldllistStr.Add("D0101"); ileveldllistStr.Add("D0102"); ileveldllistStr.Add("D0103"); ileveldllistStr.Add("D0201"); ileveldllistStr.Add("D0202"); ileveldllistStr.Add("D0203"); ileveldllistStr.Add("D0204"); ileveldllistStr.Add("D0301"); ileveldllistStr.Add("D0302"); ileveldllistStr.Add("D0303");
            ileveldllistStr.Add("D0304"); ileveldllistStr.Add("D0305"); ileveldllistStr.Add("D0306"); ileveldllistStr.Add("D0307"); ileveldllistStr.Add("D0401"); ileveldllistStr.Add("D0402"); ileveldllistStr.Add("D0403"); ileveldllistStr.Add("D0404");
            ileveldllistStr.Add("D05H1"); ileveldllistStr.Add("D0508"); ileveldllistStr.Add("D0601"); ileveldllistStr.Add("D0602"); ileveldllistStr.Add("D0603"); ileveldllistStr.Add("D0701"); ileveldllistStr.Add("D0702"); ileveldllistStr.Add("D08H1"); ileveldllistStr.Add("D08H2");
            ileveldllistStr.Add("D0809"); ileveldllistStr.Add("D0810"); ileveldllistStr.Add("D09"); ileveldllistStr.Add("D1001"); ileveldllistStr.Add("D1002"); ileveldllistStr.Add("D1003"); ileveldllistStr.Add("D1004"); ileveldllistStr.Add("D1005"); ileveldllistStr.Add("D1006");
            ileveldllistStr.Add("D1007"); ileveldllistStr.Add("D1008"); ileveldllistStr.Add("D1009"); ileveldllistStr.Add("D1101"); ileveldllistStr.Add("D1102"); ileveldllistStr.Add("D1103"); ileveldllistStr.Add("D1104"); ileveldllistStr.Add("D1105"); ileveldllistStr.Add("D1106");
            ileveldllistStr.Add("D1107"); ileveldllistStr.Add("D1108"); ileveldllistStr.Add("D1109"); ileveldllistStr.Add("D1110"); ileveldllistStr.Add("D1201"); ileveldllistStr.Add("D1202"); ileveldllistStr.Add("D1203"); ileveldllistStr.Add("D1204"); ileveldllistStr.Add("D1205");
            ileveldllistStr.Add("D1206"); ileveldllistStr.Add("D1207");

            //平衡后的增加
            string sql = String.Format("select * from ndchangeTGQ where 类型 like '增加面积' ");
            // The targets are the 增加面积 row(s) of ndchangeTGQ, which BanlanceZJJS writes. Only the
            // first returned row is used below.
            System.Data.DataTable dt = Bridador.BaseStat.CommApi.GetDataTable(sqliteConn, sql);

            if (dt == null || !(dt.Rows.Count > 0))
            {
                return;
            }

            int totalcount = dt.Rows.Count;

            //变更后总的面积
            sql = String.Format("select * from ndchangeGQ order by 变更面积增加 desc");
            // Sorting by 变更面积增加 in descending order decides which records receive the 0.01 steps
            // first. Row indexes in dtbg stay fixed for the rest of the method.
            System.Data.DataTable dtbg = Bridador.BaseStat.CommApi.GetDataTable(sqliteConn, sql);

            // Without any ndchangeGQ records there is nothing to spread a difference over, so the
            // method stops.
            if (dtbg == null || !(dtbg.Rows.Count > 0))
            {
                return;
            }

            int totalcountbg = dtbg.Rows.Count;

            double tmpmj = 0;
            // Maps each 变更后地类编码, as stored without the D prefix, to the sum of 变更面积增加 over its
            // records. The sum is rounded after every addition.
            Dictionary<string, double> islhcbgdl2totalmj = new Dictionary<string, double>();

            for (int k = 0; k < totalcountbg; k++)
            {
                tmpmj = 0;
                object fvalue = dtbg.Rows[k]["变更后地类编码"];
                if (fvalue == null)
                {
                    continue;
                }

                // A DBNull code becomes blank text here and is skipped by the whitespace check, so
                // such records never join any category.
                string bgdm = fvalue.ToString();
                if (string.IsNullOrWhiteSpace(bgdm))
                {
                    continue;
                }

                // A value that is missing or cannot be parsed counts as 0.
                fvalue = dtbg.Rows[k]["变更面积增加"];
                if (fvalue != null)
                {
                    Double.TryParse(fvalue.ToString(), out tmpmj);
                    tmpmj = Math.Round(tmpmj,2);
                }

                // Repeated codes accumulate, so the dictionary holds one running total per
                // after-code.
                if (islhcbgdl2totalmj.ContainsKey(bgdm))
                {
                    tmpmj = islhcbgdl2totalmj[bgdm] + tmpmj;
                    tmpmj = Math.Round(tmpmj,2);
                    islhcbgdl2totalmj[bgdm] = tmpmj;
                }
                else
                {
                    islhcbgdl2totalmj.Add(bgdm, tmpmj);
                }
            }

            // Each category is compared, corrected and written back before the next one starts.
            // dtbg stays in memory across categories, but each category only touches the rows with
            // its own after-code.
            int alldlcount = ileveldllistStr.Count;
            for (int j = 0; j < alldlcount; j++)
            {
                tmpmj = 0;
                string bm = ileveldllistStr[j];
                // Only the first 增加面积 row is read. A column missing from ndchangeTGQ would throw
                // here, because this method does not check Columns.Contains.
                object fvalue = dt.Rows[0][bm];
                if (fvalue != null)//增加面积表中
                {
                    Double.TryParse(fvalue.ToString(), out tmpmj);
                    tmpmj = Math.Round(tmpmj, 2);
                }
                // Strips the leading "D" so the column name matches the category code stored in
                // ndchangeGQ, for example D0101 becomes 0101.
                string tmpbm = bm.Substring(1, (bm.Length - 1));

                if (!islhcbgdl2totalmj.ContainsKey(tmpbm))//变更表中不存在就忽视
                {
                    continue;//变更表中没有 
                }

                double tmpmj2 = islhcbgdl2totalmj[tmpbm];
                tmpmj2 = Math.Round(tmpmj2, 2);
                // A positive difference means the records sum below the target and must grow; a
                // negative one means they must shrink. Example: target 12.35 against a record sum
                // of 12.32 gives a diff of 0.03.
                double diff = (tmpmj - tmpmj2);
                diff = Math.Round(diff, 2);
                double origdiff = diff;

                // Differences under 0.01 are treated as balanced, since every value is rounded to
                // two decimals.
                if (Math.Abs(diff) < 0.01)
                {
                    continue;
                }

                // Records the indexes of changed rows so that only those rows are written back.
                List<int> updateinnextrecorde = new List<int>();
                // Each pass of the for loop steps every matching record once, and the while loop
                // repeats passes until the difference closes or a pass achieves nothing. A single
                // matching record can therefore absorb the whole difference over several passes.
                while (Math.Abs(diff) >= 0.01)
                {
                    for (int m = 0; m < totalcountbg; m++)
                    {
                        tmpmj = 0;

                        fvalue = dtbg.Rows[m]["变更后地类编码"];
                        if (fvalue == null)
                        {
                            continue;
                        }

                        string bgdm = fvalue.ToString();
                        // Only records whose after-code equals the stripped category code take
                        // part in this category's correction.
                        if (tmpbm != bgdm)
                        {
                            continue;
                        }

                        fvalue = dtbg.Rows[m]["变更面积增加"];
                        if (fvalue != null)
                        {
                            // The value is re-read from dtbg on each visit, so a record stepped in
                            // an earlier pass builds on its already adjusted amount.
                            Double.TryParse(fvalue.ToString(), out tmpmj);
                            tmpmj = Math.Round(tmpmj, 2);
                        }

                        // Each matching row moves by one 0.01 step per pass, in descending order
                        // of area, so the correction is spread over the largest records first.
                        // Example: diff 0.03 over two rows gives +0.02 to the first row and +0.01
                        // to the second.
                        if (diff > 0)
                        {
                            dtbg.Rows[m]["变更面积增加"] = Math.Round((tmpmj + 0.01), 2);
                            diff = Math.Round((diff - 0.01), 2);

                            if (!updateinnextrecorde.Contains(m))
                            {
                                updateinnextrecorde.Add(m);
                            }
                        }
                        else if (diff < 0 && tmpmj >= 0.01)
                        {
                            dtbg.Rows[m]["变更面积增加"] = Math.Round((tmpmj - 0.01), 2);
                            diff = Math.Round((diff + 0.01),2);

                            if (!updateinnextrecorde.Contains(m))
                            {
                                updateinnextrecorde.Add(m);
                            }
                        }
                        else
                        {
                            //此时相等
                        }

                        // Leaving the pass as soon as the difference closes keeps later records
                        // untouched, so no more is changed than the difference requires.
                        if (Math.Abs(diff) < 0.01)
                        {
                            break;
                        }
                    }

                    // Stops when a full pass over the rows changed nothing, for example when no
                    // ndchangeGQ row has this category. Without it the while loop would never end.
                    if (origdiff == diff)
                    {
                        break;
                    }
                    // Remembering the difference after each pass lets the next comparison detect a
                    // pass that made no progress.
                    origdiff = diff;
                }

                // The statements for one category run right away. The database is updated category
                // by category, not in one batch at the end.
                List<string> slqlistbgzj = new List<string>();
                //更新到数据库
                for (int m = 0; m < totalcountbg; m++)
                {
                    if (!updateinnextrecorde.Contains(m))
                    {
                        continue;
                    }

                    tmpmj = 0;
                    // The adjusted amount is read back from the in-memory row, not recomputed, so
                    // the written value is exactly what the stepping loop left there.
                    Double.TryParse(dtbg.Rows[m]["变更面积增加"].ToString(), out tmpmj);
                    tmpmj = Math.Round(tmpmj, 2);
                    // Rows are keyed by the before/after code pair, so every row sharing that pair
                    // gets the same value. Quotes are doubled to keep the SQL literal intact.
                    sql = string.Format("update ndchangeGQ set 变更面积增加 = {0} where 变更前地类编码='{1}' and 变更后地类编码='{2}' ", tmpmj, dtbg.Rows[m]["变更前地类编码"].ToString().Replace("'", "''"), dtbg.Rows[m]["变更后地类编码"].ToString().Replace("'", "''"));
                    slqlistbgzj.Add(sql);
                }

                // Runs the batch even when it is empty. This happens when the difference closed
                // without touching any row.
                ExecuteMultiSql(slqlistbgzj, sqliteConn);
            }
        }

        /// <summary>
        /// 平衡地类减少（变更前）面积
        /// 如果ndchangeGQ表中所有变更前的地类面积合计与ndchangeTGQ表中减少面积不一致，则依次在ndchangeGQ表的变更面积减少中±0.01
        /// 直至两者相等
        /// </summary>
        /// <param name="sqliteConn">年变更数据库连接</param>
        private static void BanlanceNdchangeGQJs(SQLiteConnection sqliteConn)
        {
            // A null connection returns at once.
            if (sqliteConn == null)
            {
                return;
            }

            //一级地类编码
            List<String> ileveldllistStr = new List<string>();
            ileveldllistStr.Add("D0101"); ileveldllistStr.Add("D0102"); ileveldllistStr.Add("D0103"); ileveldllistStr.Add("D0201"); ileveldllistStr.Add("D0202"); ileveldllistStr.Add("D0203"); ileveldllistStr.Add("D0204"); ileveldllistStr.Add("D0301"); ileveldllistStr.Add("D0302"); ileveldllistStr.Add("D0303");
            ileveldllistStr.Add("D0304"); ileveldllistStr.Add("D0305"); ileveldllistStr.Add("D0306"); ileveldllistStr.Add("D0307"); ileveldllistStr.Add("D0401"); ileveldllistStr.Add("D0402"); ileveldllistStr.Add("D0403"); ileveldllistStr.Add("D0404");
            ileveldllistStr.Add("D05H1"); ileveldllistStr.Add("D0508"); ileveldllistStr.Add("D0601"); ileveldllistStr.Add("D0602"); ileveldllistStr.Add("D0603"); ileveldllistStr.Add("D0701"); ileveldllistStr.Add("D0702"); ileveldllistStr.Add("D08H1"); ileveldllistStr.Add("D08H2");
            ileveldllistStr.Add("D0809"); ileveldllistStr.Add("D0810"); ileveldllistStr.Add("D09"); ileveldllistStr.Add("D1001"); ileveldllistStr.Add("D1002"); ileveldllistStr.Add("D1003"); ileveldllistStr.Add("D1004"); ileveldllistStr.Add("D1005"); ileveldllistStr.Add("D1006");
            ileveldllistStr.Add("D1007"); ileveldllistStr.Add("D1008"); ileveldllistStr.Add("D1009"); ileveldllistStr.Add("D1101"); ileveldllistStr.Add("D1102"); ileveldllistStr.Add("D1103"); ileveldllistStr.Add("D1104"); ileveldllistStr.Add("D1105"); ileveldllistStr.Add("D1106");
            ileveldllistStr.Add("D1107"); ileveldllistStr.Add("D1108"); ileveldllistStr.Add("D1109"); ileveldllistStr.Add("D1110"); ileveldllistStr.Add("D1201"); ileveldllistStr.Add("D1202"); ileveldllistStr.Add("D1203"); ileveldllistStr.Add("D1204"); ileveldllistStr.Add("D1205");
            ileveldllistStr.Add("D1206"); ileveldllistStr.Add("D1207");

            //平衡后的减少
            string sql = String.Format("select * from ndchangeTGQ where 类型 like '减少面积' ");
            // The targets come from the first 减少面积 row of ndchangeTGQ, the row BanlanceZJJS
            // rewrites with the balanced decrease.
            System.Data.DataTable dt = Bridador.BaseStat.CommApi.GetDataTable(sqliteConn, sql);

            if (dt == null || !(dt.Rows.Count > 0))
            {
                return;
            }

            int totalcount = dt.Rows.Count;

            //变更表中的减少面积
            sql = String.Format("select * from ndchangeGQ order by 变更面积减少 desc");
            // Descending order of 变更面积减少 makes the largest decrease records take the first 0.01
            // steps.
            System.Data.DataTable dtbg = Bridador.BaseStat.CommApi.GetDataTable(sqliteConn, sql);

            // No change records means there is no decrease to redistribute.
            if (dtbg == null || !(dtbg.Rows.Count > 0))
            {
                return;
            }

            int totalcountbg = dtbg.Rows.Count;

            double tmpmj = 0;
            // Maps each 变更前地类编码0 code to the rounded sum of 变更面积减少 over its records.
            Dictionary<string, double> islhcbgdl2totalmj = new Dictionary<string, double>();

            for (int k = 0; k < totalcountbg; k++)
            {
                tmpmj = 0;
                // Decreases are grouped by 变更前地类编码0, but the update below keys rows by 变更前地类编码 and
                // 变更后地类编码.
                object fvalue = dtbg.Rows[k]["变更前地类编码0"];

                if (fvalue == null)
                {
                    continue;
                }

                string bgdm = fvalue.ToString();
                if (string.IsNullOrWhiteSpace(bgdm))
                {
                    continue;
                }

                fvalue = dtbg.Rows[k]["变更面积减少"];
                if (fvalue != null)
                {
                    Double.TryParse(fvalue.ToString(), out tmpmj);
                    tmpmj = Math.Round(tmpmj, 2);
                }

                // Records sharing a before-code accumulate into one running total.
                if (islhcbgdl2totalmj.ContainsKey(bgdm))
                {
                    tmpmj = islhcbgdl2totalmj[bgdm] + tmpmj;
                    tmpmj = Math.Round(tmpmj, 2);
                    islhcbgdl2totalmj[bgdm] = tmpmj;
                }
                else
                {
                    islhcbgdl2totalmj.Add(bgdm, tmpmj);
                }
            }

            // Categories are balanced one after another. Each is compared against its own column
            // of the first 减少面积 row.
            int alldlcount = ileveldllistStr.Count;
            for (int j = 0; j < alldlcount; j++)
            {
                tmpmj = 0;
                string bm = ileveldllistStr[j];

                object fvalue = dt.Rows[0][bm];
                if (fvalue != null)//减少面积表中
                {
                    Double.TryParse(fvalue.ToString(), out tmpmj);
                    tmpmj = Math.Round(tmpmj, 2);
                }

                // Strips the leading "D" so the column name matches the code in 变更前地类编码0, for
                // example D0301 becomes 0301.
                string tmpbm = bm.Substring(1, (bm.Length - 1));

                if (!islhcbgdl2totalmj.ContainsKey(tmpbm))//变更表中不存在就忽视
                {
                    continue;//变更表中没有 
                }

                double tmpmj2 = islhcbgdl2totalmj[tmpbm];
                tmpmj2 = Math.Round(tmpmj2, 2);
                // Positive means the records must grow and negative means they must shrink.
                // Example: target 8.40 against a record sum of 8.43 gives −0.03, taken as three
                // 0.01 steps from the matching records in descending order.
                double diff = (tmpmj - tmpmj2);
                diff = Math.Round(diff, 2);
                double origdiff = diff;
                
                if (Math.Abs(diff) < 0.01)
                {
                    continue;
                }

                // Holds the indexes of records stepped for this category, so only those are
                // written back.
                List<int> updateinnextrecorde = new List<int>();
                while (Math.Abs(diff) >= 0.01)
                {
                    for (int m = 0; m < totalcountbg; m++)
                    {
                        tmpmj = 0;

                        fvalue = dtbg.Rows[m]["变更前地类编码0"];
                        if (fvalue == null)
                        {
                            continue;
                        }

                        string bgdm = fvalue.ToString();
                        // Records are matched on 变更前地类编码0, the same column used to build the sums
                        // above.
                        if (tmpbm != bgdm)
                        {
                            continue;
                        }

                        fvalue = dtbg.Rows[m]["变更面积减少"];
                        if (fvalue != null)
                        {
                            Double.TryParse(fvalue.ToString(), out tmpmj);
                            tmpmj = Math.Round(tmpmj, 2);
                        }

                        // Each matching record receives at most one 0.01 step per pass, in the
                        // sort order chosen above.
                        if (diff > 0)
                        {
                            dtbg.Rows[m]["变更面积减少"] = Math.Round((tmpmj + 0.01),2);
                            diff = Math.Round((diff - 0.01),2);

                            if (!updateinnextrecorde.Contains(m))
                            {
                                updateinnextrecorde.Add(m);
                            }
                        }
                        else if (diff < 0)
                        {
                            dtbg.Rows[m]["变更面积减少"] = Math.Round((tmpmj - 0.01),2);
                            diff = Math.Round((diff + 0.01),2);

                            if (!updateinnextrecorde.Contains(m))
                            {
                                updateinnextrecorde.Add(m);
                            }
                        }
                        else
                        {
                            //此时相等
                        }

                        if (Math.Abs(diff) < 0.01)
                        {
                            break;
                        }
                    }

                    // Stops when a full pass changed nothing, which keeps the while loop from
                    // spinning when no row carries this category in 变更前地类编码0.
                    if (origdiff == diff)
                    {
                        break;
                    }
                }
                // Collects this category's updates and runs them before the next category is
                // considered.
                List<string> slqlistbgzj = new List<string>();
                //更新到数据库
                for (int m = 0; m < totalcountbg; m++)
                {
                    if (!updateinnextrecorde.Contains(m))
                    {
                        continue;
                    }

                    tmpmj = 0;
                    // The written value is the in-memory amount left by the stepping loop, rounded
                    // again to two decimals.
                    Double.TryParse(dtbg.Rows[m]["变更面积减少"].ToString(), out tmpmj);
                    tmpmj = Math.Round(tmpmj, 2);
                    // Same keying as the increase pass: all rows with this code pair receive the
                    // value, and quotes are doubled for the SQL literal.
                    sql = string.Format("update ndchangeGQ set 变更面积减少 = {0} where 变更前地类编码='{1}' and 变更后地类编码='{2}' ", tmpmj, dtbg.Rows[m]["变更前地类编码"].ToString().Replace("'", "''"), dtbg.Rows[m]["变更后地类编码"].ToString().Replace("'", "''"));
                    slqlistbgzj.Add(sql);
                }

                // Executes this category's statements. Later categories still work from the same
                // in-memory dtbg.
                ExecuteMultiSql(slqlistbgzj, sqliteConn);
            }
        }

        /// <summary>
        /// 处理用地平衡问题 用地面积合计=二调总面积+变更面积增加-减少面积  y用地面积总计=（一级分类地类）+（平移掉入）
        /// </summary>
        /// <param name="sqliteConn"></param>
        private static void UpdateKzmj(SQLiteConnection sqliteConn)
        {
            // A null connection returns without any update.
            if (sqliteConn == null)
            {
                return;
            }

            //一级地类编码
            List<String> blanceListStr = new List<string>();
            // Unlike the other lists, this one includes the D00–D12 summary columns and leaves out
            // D09 from the detailed codes.
            blanceListStr.Add("D00"); blanceListStr.Add("D01"); blanceListStr.Add("D02"); blanceListStr.Add("D03"); blanceListStr.Add("D04"); blanceListStr.Add("D05"); blanceListStr.Add("D06");
            blanceListStr.Add("D07"); blanceListStr.Add("D08"); blanceListStr.Add("D09"); blanceListStr.Add("D10"); blanceListStr.Add("D11"); blanceListStr.Add("D12");
            blanceListStr.Add("D0101"); blanceListStr.Add("D0102"); blanceListStr.Add("D0103"); blanceListStr.Add("D0201"); blanceListStr.Add("D0202"); blanceListStr.Add("D0203"); blanceListStr.Add("D0204"); blanceListStr.Add("D0301"); blanceListStr.Add("D0302"); blanceListStr.Add("D0303");
            blanceListStr.Add("D0304"); blanceListStr.Add("D0305"); blanceListStr.Add("D0306"); blanceListStr.Add("D0307"); blanceListStr.Add("D0401"); blanceListStr.Add("D0402"); blanceListStr.Add("D0403"); blanceListStr.Add("D0404");
            blanceListStr.Add("D05H1"); blanceListStr.Add("D0508"); blanceListStr.Add("D0601"); blanceListStr.Add("D0602"); blanceListStr.Add("D0603"); blanceListStr.Add("D0701"); blanceListStr.Add("D0702"); blanceListStr.Add("D08H1"); blanceListStr.Add("D08H2");
            blanceListStr.Add("D0809"); blanceListStr.Add("D0810");  blanceListStr.Add("D1001"); blanceListStr.Add("D1002"); blanceListStr.Add("D1003"); blanceListStr.Add("D1004"); blanceListStr.Add("D1005"); blanceListStr.Add("D1006");
            blanceListStr.Add("D1007"); blanceListStr.Add("D1008"); blanceListStr.Add("D1009"); blanceListStr.Add("D1101"); blanceListStr.Add("D1102"); blanceListStr.Add("D1103"); blanceListStr.Add("D1104"); blanceListStr.Add("D1105"); blanceListStr.Add("D1106");
            blanceListStr.Add("D1107"); blanceListStr.Add("D1108"); blanceListStr.Add("D1109"); blanceListStr.Add("D1110"); blanceListStr.Add("D1201"); blanceListStr.Add("D1202"); blanceListStr.Add("D1203"); blanceListStr.Add("D1204"); blanceListStr.Add("D1205");
            blanceListStr.Add("D1206"); blanceListStr.Add("D1207");

            //平衡后的增加
            string sql = String.Format("select * from BGNCLY_BALANCE_GQ_TBL where 类型 like '增加面积' ");
            // The balanced increase row of BGNCLY_BALANCE_GQ_TBL is the amount that the listed
            // parts plus the residual must add up to.
            System.Data.DataTable dt = Bridador.BaseStat.CommApi.GetDataTable(sqliteConn, sql);

            // With no 增加面积 row there is no target, so the ZKZMJ row is left alone.
            if (dt == null || !(dt.Rows.Count > 0))
            {
                return;
            }

            int totalcount2 = dt.Rows.Count;

            sql = String.Format("select * from BGNCLY_BALANCE_GQ_TBL");
            // The whole table is read so the listed row types can be summed column by column.
            System.Data.DataTable dtall = Bridador.BaseStat.CommApi.GetDataTable(sqliteConn, sql);

            if (dtall == null || !(dtall.Rows.Count > 0))
            {
                return;
            }

            int totalcoundtall = dtall.Rows.Count;

            int dllistcount = blanceListStr.Count;
            double tmpmj = 0;
            //记录总的
            Dictionary<string, double> zjmjdl2totalmj = new Dictionary<string, double>();
            for (int k = 0; k < totalcoundtall; k++)
            {
                object fvalue = dtall.Rows[k]["类型"];
                if (fvalue == null)
                {
                    continue;
                }

                string lx = fvalue.ToString();
                // Only rows of these types add up to the known total. Others, including ZKZMJ
                // itself, are left out so that the residual row is not counted twice.
                if (lx != "D01" && lx != "D02" && lx != "D03" && lx != "D04" && lx != "D10" && lx != "D11" && lx != "D12" && lx != "D20") //此处需要排除自由空间的计算 
                {
                    continue;
                }
                // Every listed column present in the table is added for this row. A column absent
                // from the table never gets a key and is skipped when the statement is built.
                for (int l = 0; l < dllistcount; l++)
                {
                    tmpmj = 0;
                    string dlbm = blanceListStr[l];

                    if (!dtall.Columns.Contains(dlbm))
                    {
                        continue;
                    }

                    if (zjmjdl2totalmj.ContainsKey(dlbm))
                    {
                        fvalue = dtall.Rows[k][dlbm];
                        if (fvalue != null)
                        {
                            // tmpmj was reset to 0 at the top of the inner loop, so a DBNull or
                            // non-numeric cell adds nothing to the sum.
                            Double.TryParse(fvalue.ToString(), out tmpmj);
                        }
                        tmpmj = tmpmj + zjmjdl2totalmj[dlbm];
                        tmpmj = Math.Round(tmpmj, 2);
                        zjmjdl2totalmj[dlbm] = tmpmj;
                    }
                    else
                    {
                        fvalue = dtall.Rows[k][dlbm];
                        if (fvalue != null)
                        {
                            Double.TryParse(fvalue.ToString(), out tmpmj);
                        }
                        tmpmj = Math.Round(tmpmj, 2);
                        zjmjdl2totalmj.Add(dlbm, tmpmj);
                    }
                }

            }

            // A single UPDATE statement is built that sets every balanced column of the ZKZMJ row
            // at once.
            double newdlmj = 0;
            List<string> updatesqllst = new List<string>();
            sql = String.Format("update BGNCLY_BALANCE_GQ_TBL set ");
            for (int k = 0; k < dllistcount; k++)
            {
                newdlmj = 0;
                tmpmj = 0;
                string dlbm = blanceListStr[k];
                // A column must exist in the increase row and have a summed total; otherwise it is
                // left out of the SET list.
                if (!dt.Columns.Contains(dlbm))
                {
                    continue;
                }

                if (!zjmjdl2totalmj.ContainsKey(dlbm))
                {
                    continue;
                }

                // Only the first 增加面积 row supplies the target, even if more rows match.
                object fvalue = dt.Rows[0][dlbm];
                if (fvalue != null)
                {
                    Double.TryParse(fvalue.ToString(), out newdlmj);
                    newdlmj = Math.Round(newdlmj, 2);
                }

                // ZKZMJ takes the residual: the balanced increase minus the sum over the listed
                // row types. Example: increase 50.00 with listed rows summing to 47.25 gives 2.75.
                tmpmj = Math.Round((newdlmj - zjmjdl2totalmj[dlbm]), 2);
                // Each assignment ends with a comma. The last one is removed before the WHERE
                // clause is attached.
                sql += string.Format(" {0}={1},", dlbm, tmpmj);
            }
            // The length check is always true because the prefix is never empty. If no column was
            // appended, stripping the last character cuts into the SET keyword.
            if (sql.Length > 1)
            {
                // The WHERE clause uses exact equality on 类型, so only the ZKZMJ row is written by
                // this statement.
                sql = sql.Substring(0, (sql.Length - 1)) + " where 类型='ZKZMJ' ";
                updatesqllst.Add(sql);
            }

            // The residual update runs before HJ is recomputed, so HJ is summed from the new
            // values.
            ExecuteMultiSql(updatesqllst, sqliteConn);
            // The list is cleared so the HJ statement runs on its own and the residual update is
            // not executed twice.
            updatesqllst.Clear();

            //更新自然空间
            sql = string.Format("update BGNCLY_BALANCE_GQ_TBL set HJ=D00+D01+D02+D03+D04+D05+D06+D07+D08+D09+D10+D11+D12+MSDL  where 类型='ZKZMJ' ");
            // HJ is recomputed in SQL from the D00–D12 summary columns plus MSDL, only for the
            // ZKZMJ row. The detailed codes are not part of this sum.
            updatesqllst.Add(sql);
            ExecuteMultiSql(updatesqllst, sqliteConn);
        }
    }
}
