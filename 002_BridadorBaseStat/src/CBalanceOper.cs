/*
 * Balances land-statistics result tables so that their area figures agree, working one location or
 * administrative code at a time and one area unit at a time. Each public method checks its table
 * names and StatPara and prepares a CBalanceClass1 worker, in most cases through Init. It loads
 * codes into the worker's m_listXzCode and then calls a worker balancing routine for each enabled
 * unit: LPointLenPM for square metres, LPointLenGQ for hectares and LPointLenMU for mu. The
 * decimal count of each unit is built into the target table name, so prefix "T_", table "TDLY" and
 * LPointLenGQ 2 give "T_TDLY_GQ2". Some methods branch on StatDbType to reach the SQLite, Oracle,
 * SQL Server or Access variant of the worker, and most of them log any exception through
 * BaseServerDebug and return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;


//扩展类
//为兼容批准未建设土地调平
using System.Data;
using Bridador.ServerDebugOper;

namespace Bridador.BaseStat
{
    //书写规则
    //按照函数来书写  各按各的

    public class CBalanceOper
    {



        #region 虚函数




        /// <summary>
        ///土地利用调平
        /// </summary>
        /// <param name="statpara">统计参数</param>
        /// <returns></returns>
       public virtual bool BalanceLandUseEx(string strSourTbl, string strDesTbl, StatPara statpara)
        {
            // A null or empty source name stops the method before a worker is created, so no table
            // is read or written.
            if (string.IsNullOrEmpty(strSourTbl))
            {
                Bridador.ServerDebugOper.BaseServerDebug.yDebugStrTime(strSourTbl);
                return false;
            }

            // The same early exit applies to the destination name, and a fixed message is logged.
            if (string.IsNullOrEmpty(strDesTbl))
            {
                Bridador.ServerDebugOper.BaseServerDebug.yDebugStrTime("取需要调平土地利用表失败!");
                return false;
            }

            // The worker comes from the virtual CreateBlanceCls, so a subclass can supply a
            // derived balancer for this method. Init must succeed before any code lookup. When
            // Init fails, the method returns false and this method logs nothing.
            CBalanceClass1 balancecls = CreateBlanceCls();
            if (!balancecls.Init(statpara))
            {
                return false;
            }
            // Reads, for the current StrSubject, a list of destination table names from
            // MuStatFromGq.xml under the main path. Whether the bare strDesTbl (no prefix, no unit
            // suffix) is in this list later decides how mu tables are handled.
            List<string> listTemp = CommApi.GetMuFromGQExTblList(statpara.StrMainPath + "\\_secondfun_\\MuStatFromGq.xml", statpara.StrSubject);
            // A null list is replaced by an empty one, so the Contains checks inside the loops
            // never run on null and every name counts as unlisted.
            if (listTemp == null)
            {
                listTemp = new List<string>();
            }

            // numCodeNum is read once, after the code lookup of the chosen branch, so the loop
            // bound does not change while the worker balances tables.
            long numCodeNum = 0;
            string strSourTbl1 = "";
            string strDesTbl1 = "";
            // Any exception ends the loop early, is logged, and the method returns false.
            // False is also returned for an empty table name or a failed Init.
            try
            {
                // Logs the destination name before any database work. The log shows which table
                // was being balanced when a later exception is logged.
                BaseServerDebug.yDebugStrTime(string.Format("土地利用调平(BalanceLandUseEx)：{0}", strDesTbl));
                // Only one of the four database branches runs. A StatDbType that matches none of
                // them performs no balancing, and the method still returns true.
                if (statpara.StatDbType == StatDbType.DB_TYPE_SQLITE)
                {
                    // Fills m_listXzCode from the 座落单位代码 column of the prefixed source table and
                    // then runs GetAllCodeSqlite(0) on the same worker. Both calls must finish
                    // before the loop, which reads m_listXzCode by index.
                    balancecls.GetXzCodeSqlite(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                    balancecls.GetAllCodeSqlite(0);

                    // The SQLite branch accepts decimal counts from 1 to 4 inclusive, while the
                    // Oracle, SQL Server and Access branches below accept only 1 to 3. A count of
                    // 4 is therefore balanced only for SQLite.
                    numCodeNum = balancecls.m_listXzCode.Count;
                    for (int i = 0; i < numCodeNum; i++)
                    {
                        //平方
                        if (statpara.LPointLenPM > 0 && statpara.LPointLenPM <= 4)
                        {
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_PM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                        }

                        //公顷
                        if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ <= 4)
                        {
                            // Worked example: with StrblPrefix "T_", strSourTbl "SRC", strDesTbl
                            // "TDLY" and LPointLenGQ 2, the worker reads "T_SRC" and balances
                            // "T_TDLY_GQ2" for the current code.
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            // The SQLite variant receives both the square-metre decimal count and
                            // the hectare count. The Oracle and SQL Server variants below receive
                            // only the count of the target unit.
                            balancecls.BalanceBaseStatTblExSqlite(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITGQ, (int)statpara.LPointLenPM, (int)statpara.LPointLenGQ, balancecls.m_listXzCode[i]);
                        }

                        //亩
                        if (statpara.LPointLenMU > 0 && statpara.LPointLenMU <= 4)
                        {
                            // Mu rule: if strDesTbl is not in the xml list, the mu table is
                            // balanced directly. If it is listed, the mu table is balanced only
                            // when hectare output is off. For example, with the name listed,
                            // LPointLenGQ 2 and LPointLenMU 2, no mu call runs, but with
                            // LPointLenGQ 0 the mu call runs.
                            if (!listTemp.Contains(strDesTbl))
                            {
                                strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                                // The square-metre count is passed alongside the mu count, in the
                                // same way as in the hectare call above.
                                balancecls.BalanceBaseStatTblExSqlite(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenPM, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i]);
                            }
                            else if (statpara.LPointLenGQ <= 0)
                            {
                                strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                                balancecls.BalanceBaseStatTblExSqlite(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenPM, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i]);
                            }
                        }
                    }
                }
                else if (statpara.StatDbType == StatDbType.DB_TYPE_ORACLE)
                {
                    // The Oracle branch follows the same order as SQLite: codes from 座落单位代码 first,
                    // then GetAllCodeOrcale(0), then one loop over the codes.
                    balancecls.GetXzCodeOracle(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                    balancecls.GetAllCodeOrcale(0);

                    // Codes are balanced independently of each other. An exception on one code
                    // ends the whole loop, so codes after it are not balanced in this call.
                    numCodeNum = balancecls.m_listXzCode.Count;
                    for (int i = 0; i < numCodeNum; i++)
                    {
                        //平方
                        if (statpara.LPointLenPM > 0 && statpara.LPointLenPM < 4)
                        {
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_PM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                        }

                        //公顷
                        if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                        {
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            // The Oracle balancer takes the source, the target, the unit, the
                            // hectare decimal count and the current code, with no square-metre
                            // count.
                            balancecls.BalanceBaseStatTblExOracle(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITGQ, (int)statpara.LPointLenGQ, balancecls.m_listXzCode[i]);
                        }

                        //亩 
                        if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                        {
                            // The same xml-list rule as in the SQLite branch decides whether the
                            // Oracle mu table is balanced.
                            if (!listTemp.Contains(strDesTbl))
                            {
                                strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                                balancecls.BalanceBaseStatTblExOracle(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i]);
                            }
                            else if (statpara.LPointLenGQ <= 0)
                            {
                                strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                                balancecls.BalanceBaseStatTblExOracle(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i]);
                            }


                        }
                    }
                }
                else if (statpara.StatDbType == StatDbType.DB_TYPE_SQL)
                {
                    // The SQL Server branch reads codes through GetXzCodeSql and then runs
                    // GetAllCodeSqlServer(0) before looping.
                    balancecls.GetXzCodeSql(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                    balancecls.GetAllCodeSqlServer(0);

                    numCodeNum = balancecls.m_listXzCode.Count;
                    for (int i = 0; i < numCodeNum; i++)
                    {
                        //平方
                        if (statpara.LPointLenPM > 0 && statpara.LPointLenPM < 4)
                        {
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_PM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                        }

                        //公顷
                        if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                        {
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            // Each code gets one hectare call here when LPointLenGQ is 1 to 3,
                            // using the same table naming as the other branches.
                            balancecls.BalanceBaseStatTblExSql(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITGQ, (int)statpara.LPointLenGQ, balancecls.m_listXzCode[i]);
                        }

                        //亩 
                        if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                        {
                            // The mu handling again depends on xml-list membership and on whether
                            // hectare output is disabled.
                            if (!listTemp.Contains(strDesTbl))
                            {
                                strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                                balancecls.BalanceBaseStatTblExSql(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i]);
                            }
                            else if (statpara.LPointLenGQ <= 0)
                            {
                                strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                                balancecls.BalanceBaseStatTblExSql(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i]);
                            }

                        }
                    }
                }
                else if (statpara.StatDbType == StatDbType.DB_TYPE_ACCESS)
                {
                    // The Access branch reads codes with GetXzCodeAccess and runs
                    // GetAllCodeAccess(0) before the loop.
                    balancecls.GetXzCodeAccess(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                    balancecls.GetAllCodeAccess(0);

                    numCodeNum = balancecls.m_listXzCode.Count;
                    for (int i = 0; i < numCodeNum; i++)
                    {
                        //公顷
                        if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                        {
                            // Access has no square-metre block. The hectare table is built and
                            // balanced for each code when LPointLenGQ is 1 to 3.
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            balancecls.BalanceBaseStatTblExAccess(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITGQ, (int)statpara.LPointLenGQ, balancecls.m_listXzCode[i]);
                        }

                        //亩 
                        if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                        {

                            // Unlike the other branches, Access skips the xml-list check. The mu
                            // table is balanced for every code whenever LPointLenMU is 1 to 3,
                            // even if hectare output is also on.
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                            balancecls.BalanceBaseStatTblExAccess(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i]);


                        }
                    }
                }
            }
            catch (System.Exception objerr)
            {
                BaseServerDebug.yDebugStrTime(objerr.ToString());
                return false;
            }
            // True means every selected balancing call finished without throwing; the values
            // returned by the worker calls do not change the result.
            return true;
        }



        /// <summary>
        ///批准未建设土地调平-兼容批准未建设土地
        /// </summary>
        /// <param name="statpara">统计参数</param>
        /// <returns></returns>
        public bool BalancePEWYXZEx(string strSourTbl, string strDesTbl, StatPara statpara)
        {
            // Takes the same inputs and runs the same early checks as BalanceLandUseEx. The
            // difference lies in the extra total read from 批准未建设土地, which is passed to the SQLite,
            // Oracle and SQL Server balancers.
            if (string.IsNullOrEmpty(strSourTbl))
            {
                Bridador.ServerDebugOper.BaseServerDebug.yDebugStrTime(strSourTbl);
                return false;
            }

            if (string.IsNullOrEmpty(strDesTbl))
            {
                Bridador.ServerDebugOper.BaseServerDebug.yDebugStrTime("取需要调平土地利用表失败!");
                return false;
            }

            // The worker also comes from CreateBlanceCls here, so a subclass override applies to
            // this method as well.
            CBalanceClass1 balancecls = CreateBlanceCls();
            if (!balancecls.Init(statpara))
            {
                return false;
            }

            // The xml list and its null-to-empty replacement control mu balancing exactly as in
            // BalanceLandUseEx.
            List<string> listTemp = CommApi.GetMuFromGQExTblList(statpara.StrMainPath + "\\_secondfun_\\MuStatFromGq.xml", statpara.StrSubject);
            if (listTemp == null)
            {
                listTemp = new List<string>();
            }

            long numCodeNum = 0;
            string strSourTbl1 = "";
            string strDesTbl1 = "";
            try
            {
                BaseServerDebug.yDebugStrTime(string.Format("土地利用调平(BalanceLandUseEx)：{0}", strDesTbl));
                // For a StatDbType that matches none of the four branches, the method does nothing
                // and returns true.
                if (statpara.StatDbType == StatDbType.DB_TYPE_SQLITE)
                {
                    // Codes come from the 座落单位代码 column of the prefixed source table, and
                    // GetAllCodeSqlite(0) runs on the same worker before the loop.
                    balancecls.GetXzCodeSqlite(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                    balancecls.GetAllCodeSqlite(0);

                    numCodeNum = balancecls.m_listXzCode.Count;
                    // SQLite accepts counts 1 to 3 here, not 1 to 4 as in BalanceLandUseEx, so a
                    // count of 4 produces no calls in this method.
                    for (int i = 0; i < numCodeNum; i++)
                    {
                        //平方
                        if (statpara.LPointLenPM > 0 && statpara.LPointLenPM < 4)
                        {
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_PM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                        }

                        //公顷
                        if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                        {
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);

                            string sqlPWJSTD = "";
                            // Sums 图斑面积 over the whole 批准未建设土地 table. The query has no code
                            // filter, so every loop iteration reads the same total.
                            sqlPWJSTD = string.Format("select Sum(图斑面积) from  {0}", "批准未建设土地");

                            // The query runs on the destination connection, not on a connection
                            // tied to the source table.
                            DataTable dtTemp = CommApi.GetDataTable(statpara.DbConnectionDes, sqlPWJSTD);
                            // The -1 default survives only when the query returns no table or no
                            // rows. double.TryParse sets numPWJSTD to 0 when the text does not
                            // parse; for example, a SUM over an empty table gives a null cell,
                            // whose text is "", and that yields 0.
                            double numPWJSTD = -1;
                            if (dtTemp != null && dtTemp.Rows.Count > 0)
                            {
                                double.TryParse(dtTemp.Rows[0][0].ToString(), out numPWJSTD);
                            }
                            // The total and a trailing 0 go to the longer overload of the SQLite
                            // balancer. This overload takes no square-metre count.
                            balancecls.BalanceBaseStatTblExSqlite(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITGQ, (int)statpara.LPointLenGQ, balancecls.m_listXzCode[i], numPWJSTD, 0);
                        }

                        //亩 
                        if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                        {
                            // The xml-list rule decides the mu call. In both mu paths the same
                            // area total is re-queried before the call.
                            if (!listTemp.Contains(strDesTbl))
                            {
                                strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);

                                string sqlPWJSTD = "";
                                sqlPWJSTD = string.Format("select Sum(图斑面积) from  {0}", "批准未建设土地");

                                DataTable dtTemp = CommApi.GetDataTable(statpara.DbConnectionDes, sqlPWJSTD);
                                double numPWJSTD = -1;
                                if (dtTemp != null && dtTemp.Rows.Count > 0)
                                {
                                    double.TryParse(dtTemp.Rows[0][0].ToString(), out numPWJSTD);
                                }
                                // Same call as the hectare one above, but with the mu unit and the
                                // mu decimal count.
                                balancecls.BalanceBaseStatTblExSqlite(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i], numPWJSTD, 0);
                            }
                            else if (statpara.LPointLenGQ <= 0)
                            {
                                strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);

                                string sqlPWJSTD = "";
                                sqlPWJSTD = string.Format("select Sum(图斑面积) from  {0}", "批准未建设土地");

                                DataTable dtTemp = CommApi.GetDataTable(statpara.DbConnectionDes, sqlPWJSTD);
                                double numPWJSTD = -1;
                                if (dtTemp != null && dtTemp.Rows.Count > 0)
                                {
                                    double.TryParse(dtTemp.Rows[0][0].ToString(), out numPWJSTD);
                                }
                                balancecls.BalanceBaseStatTblExSqlite(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i], numPWJSTD, 0);
                            }
                        }
                    }
                }
                else if (statpara.StatDbType == StatDbType.DB_TYPE_ORACLE)
                {
                    // The Oracle branch uses the same code lookup as BalanceLandUseEx and then
                    // adds the area total to each Oracle balancing call.
                    balancecls.GetXzCodeOracle(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                    balancecls.GetAllCodeOrcale(0);

                    numCodeNum = balancecls.m_listXzCode.Count;
                    for (int i = 0; i < numCodeNum; i++)
                    {
                        //平方
                        if (statpara.LPointLenPM > 0 && statpara.LPointLenPM < 4)
                        {
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_PM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                        }

                        //公顷
                        if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                        {
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);

                            string sqlPWJSTD = "";
                            sqlPWJSTD = string.Format("select Sum(图斑面积) from  {0}", "批准未建设土地");

                            // The total is re-read for each code and each unit, so one loop over n
                            // codes with both units on runs up to 2n identical SUM queries.
                            DataTable dtTemp = CommApi.GetDataTable(statpara.DbConnectionDes, sqlPWJSTD);
                            double numPWJSTD = -1;
                            if (dtTemp != null && dtTemp.Rows.Count > 0)
                            {
                                double.TryParse(dtTemp.Rows[0][0].ToString(), out numPWJSTD);
                            }
                            // The Oracle overload with the total and the trailing 0 mirrors the
                            // SQLite call above.
                            balancecls.BalanceBaseStatTblExOracle(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITGQ, (int)statpara.LPointLenGQ, balancecls.m_listXzCode[i], numPWJSTD, 0);
                        }

                        //亩 
                        if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                        {
                            // The same xml-list membership and disabled-hectare check as in the
                            // SQLite branch.
                            if (!listTemp.Contains(strDesTbl))
                            {
                                strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);

                                string sqlPWJSTD = "";
                                sqlPWJSTD = string.Format("select Sum(图斑面积) from  {0}", "批准未建设土地");

                                DataTable dtTemp = CommApi.GetDataTable(statpara.DbConnectionDes, sqlPWJSTD);
                                double numPWJSTD = -1;
                                if (dtTemp != null && dtTemp.Rows.Count > 0)
                                {
                                    double.TryParse(dtTemp.Rows[0][0].ToString(), out numPWJSTD);
                                }
                                balancecls.BalanceBaseStatTblExOracle(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i], numPWJSTD, 0);
                            }
                            else if (statpara.LPointLenGQ <= 0)
                            {
                                strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);

                                string sqlPWJSTD = "";
                                sqlPWJSTD = string.Format("select Sum(图斑面积) from  {0}", "批准未建设土地");

                                DataTable dtTemp = CommApi.GetDataTable(statpara.DbConnectionDes, sqlPWJSTD);
                                double numPWJSTD = -1;
                                if (dtTemp != null && dtTemp.Rows.Count > 0)
                                {
                                    double.TryParse(dtTemp.Rows[0][0].ToString(), out numPWJSTD);
                                }
                                balancecls.BalanceBaseStatTblExOracle(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i], numPWJSTD, 0);
                            }
                        }
                    }
                }
                else if (statpara.StatDbType == StatDbType.DB_TYPE_SQL)
                {
                    // The SQL Server branch follows the same pattern: code lookup,
                    // GetAllCodeSqlServer(0), then per-code calls that carry the area total.
                    balancecls.GetXzCodeSql(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                    balancecls.GetAllCodeSqlServer(0);

                    numCodeNum = balancecls.m_listXzCode.Count;
                    for (int i = 0; i < numCodeNum; i++)
                    {
                        //平方
                        if (statpara.LPointLenPM > 0 && statpara.LPointLenPM < 4)
                        {
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_PM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                        }

                        //公顷
                        if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                        {
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);

                            string sqlPWJSTD = "";
                            sqlPWJSTD = string.Format("select Sum(图斑面积) from  {0}", "批准未建设土地");

                            DataTable dtTemp = CommApi.GetDataTable(statpara.DbConnectionDes, sqlPWJSTD);
                            double numPWJSTD = -1;
                            if (dtTemp != null && dtTemp.Rows.Count > 0)
                            {
                                double.TryParse(dtTemp.Rows[0][0].ToString(), out numPWJSTD);
                            }
                            // The SQL Server overload receives the total and the trailing 0 in the
                            // same positions as the Oracle one.
                            balancecls.BalanceBaseStatTblExSql(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITGQ, (int)statpara.LPointLenGQ, balancecls.m_listXzCode[i], numPWJSTD, 0);
                        }

                        //亩 
                        if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                        {
                            // Mu tables are balanced for unlisted names, or for listed names when
                            // hectare output is off.
                            if (!listTemp.Contains(strDesTbl))
                            {
                                strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);

                                string sqlPWJSTD = "";
                                sqlPWJSTD = string.Format("select Sum(图斑面积) from  {0}", "批准未建设土地");

                                DataTable dtTemp = CommApi.GetDataTable(statpara.DbConnectionDes, sqlPWJSTD);
                                double numPWJSTD = -1;
                                if (dtTemp != null && dtTemp.Rows.Count > 0)
                                {
                                    double.TryParse(dtTemp.Rows[0][0].ToString(), out numPWJSTD);
                                }
                                balancecls.BalanceBaseStatTblExSql(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i], numPWJSTD, 0);
                            }
                            else if (statpara.LPointLenGQ <= 0)
                            {
                                strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);

                                string sqlPWJSTD = "";
                                sqlPWJSTD = string.Format("select Sum(图斑面积) from  {0}", "批准未建设土地");

                                DataTable dtTemp = CommApi.GetDataTable(statpara.DbConnectionDes, sqlPWJSTD);
                                double numPWJSTD = -1;
                                if (dtTemp != null && dtTemp.Rows.Count > 0)
                                {
                                    double.TryParse(dtTemp.Rows[0][0].ToString(), out numPWJSTD);
                                }
                                balancecls.BalanceBaseStatTblExSql(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i], numPWJSTD, 0);
                            }
                        }
                    }
                }

                else if (statpara.StatDbType == StatDbType.DB_TYPE_ACCESS)
                {
                    // The Access branch reads no 批准未建设土地 total. It calls the same five-argument
                    // Access balancer as BalanceLandUseEx, with no xml-list check for mu.
                    balancecls.GetXzCodeAccess(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                    balancecls.GetAllCodeAccess(0);

                    numCodeNum = balancecls.m_listXzCode.Count;
                    for (int i = 0; i < numCodeNum; i++)
                    {
                        //公顷
                        if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                        {
                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            balancecls.BalanceBaseStatTblExAccess(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITGQ, (int)statpara.LPointLenGQ, balancecls.m_listXzCode[i]);
                        }

                        //亩 
                        if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                        {

                            strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                            balancecls.BalanceBaseStatTblExAccess(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i]);


                        }
                    }
                }
            }
            catch (System.Exception objerr)
            {
                BaseServerDebug.yDebugStrTime(objerr.ToString());
                return false;
            }
            // Returns true once the loop finishes for every code without throwing.
            return true;
        }





        /// <summary>
        ///基本农田调平
        /// </summary>
        /// <param name="statpara">统计参数</param>
        /// <returns></returns>
        public bool BalanceLandUseJbntEx(string strSourTbl, string strDesTbl, StatPara statpara)
        {
            // Both names are required. Each check logs its own message before returning false.
            if (string.IsNullOrEmpty(strSourTbl))
            {
                Bridador.ServerDebugOper.BaseServerDebug.yDebugStrTime("取基本农田调平原始表失败!");
                return false;
            }

            if (string.IsNullOrEmpty(strDesTbl))
            {
                Bridador.ServerDebugOper.BaseServerDebug.yDebugStrTime("取需要调平基本农田表失败!");
                return false;
            }

            // The worker is constructed directly, so a subclass's CreateBlanceCls override has no
            // effect on this method.
            CBalanceClass1 balancecls = new CBalanceClass1();
            if (!balancecls.Init(statpara))
            {
                return false;
            }
            long numCodeNum = 0;
            string strSourTbl1 = "";
            string strDesTbl1 = "";
            try
            {
                BaseServerDebug.yDebugStrTime("基本农田调平:BalanceLandUseJbntEx");
                // Uses the database-neutral GetXzCode and GetAllCode(0) regardless of StatDbType,
                // then balances each code.
                balancecls.GetXzCode(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                balancecls.GetAllCode(0);

                numCodeNum = balancecls.m_listXzCode.Count;
                for (int i = 0; i < numCodeNum; i++)
                {
                    // The prefixed source name is the same for every code and unit. Only the
                    // target name changes between the hectare and mu calls.
                    strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                    // Hectare and mu tables are balanced when their counts are 1 to 3. There is no
                    // square-metre call and no xml-list rule here.
                    if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                    {
                        strDesTbl1 = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                        // BalanceStatDataJbnt takes the target table first and the source table
                        // second, the reverse of the BalanceBaseStatTblEx calls above. Swapping
                        // the names here would change which table is adjusted.
                        balancecls.BalanceStatDataJbnt(strDesTbl1, strSourTbl1, AreaUnit.AREA_UNITGQ, (int)statpara.LPointLenGQ, balancecls.m_listXzCode[i]);
                    }
                    if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                    {
                        strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                        balancecls.BalanceStatDataJbnt(strDesTbl1, strSourTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i]);
                    }
                }
            }
            catch (System.Exception objErr)
            {
                BaseServerDebug.yDebugStrTime(objErr.ToString());
                return false;
            }
            // True means the loop over all codes ended without an exception.
            return true;
        }


        /// <summary>
        ///可调整平
        /// </summary>
        /// <param name="statpara">统计参数</param>
        /// <returns></returns>
        public bool BalanceKTZ(string strDesTbl, StatPara statpara)
        {
            // Unlike BalanceLandUseEx, this method also rejects a null StatPara before building a
            // worker. Neither check logs a message.
            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;
            }

            if (statpara == null)
            {
                return false;
            }

            CBalanceClass1 balancecls = new CBalanceClass1();
            if (!balancecls.Init(statpara))
            {
                return false;
            }

            // Empties any codes already in m_listXzCode after Init, so the loops below see only
            // what GetXzCode adds from STATDATANEW.
            if (balancecls.m_listXzCode != null && balancecls.m_listXzCode.Count > 0)
            {
                balancecls.m_listXzCode.Clear();
            }

            BaseServerDebug.yDebugStrTime("调平可调整表:BalanceKTZ");
            string sqlp = "";
            string sqlg = "";
            string sqlm = "";
            try
            {
                // Codes come from the fixed prefixed table STATDATANEW and its 座落单位代码 column, not
                // from a caller-supplied source table.
                balancecls.GetXzCode(statpara.StrblPrefix + "STATDATANEW", "座落单位代码");

                // Each unit block loops over every code and passes a pair of tables that share the
                // same decimal count. For example, with prefix "T_", table "KTZ", LPointLenGQ 2
                // and STAT_TYPE_ALL, it passes "T_KTZ_ZP2" with "T_KTZ_ZG2", then "T_KTZ_QP2" with
                // "T_KTZ_QG2".
                if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                {
                    //全区县市
                    foreach (string tempstr in balancecls.m_listXzCode)
                    {
                        // STAT_TYPE_ALL balances both the Z and the Q pair, STAT_TYPE_ZL only the
                        // Z pair, and STAT_TYPE_QS only the Q pair. Any other Statzorq value makes
                        // no call for the code.
                        if (statpara.Statzorq == StatZorQ.STAT_TYPE_ALL)
                        {
                            sqlp = string.Format("{0}{1}_ZP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            sqlg = string.Format("{0}{1}_ZG{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            balancecls.BalanceKTZ(sqlp, sqlg, 0.01, 2, tempstr, AreaUnit.AREA_UNITGQ);

                            sqlp = string.Format("{0}{1}_QP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            sqlg = string.Format("{0}{1}_QG{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            balancecls.BalanceKTZ(sqlp, sqlg, 0.01, 2, tempstr, AreaUnit.AREA_UNITGQ);
                        }
                        else if (statpara.Statzorq == StatZorQ.STAT_TYPE_ZL)
                        {
                            sqlp = string.Format("{0}{1}_ZP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            sqlg = string.Format("{0}{1}_ZG{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            balancecls.BalanceKTZ(sqlp, sqlg, 0.01, 2, tempstr, AreaUnit.AREA_UNITGQ);

                        }
                        else if (statpara.Statzorq == StatZorQ.STAT_TYPE_QS)
                        {
                            sqlp = string.Format("{0}{1}_QP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            sqlg = string.Format("{0}{1}_QG{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            balancecls.BalanceKTZ(sqlp, sqlg, 0.01, 2, tempstr, AreaUnit.AREA_UNITGQ);

                        }
                    }
                }


                // The mu block pairs each P table with an M table. Both names are suffixed with
                // LPointLenMU, so MU 2 gives "_ZP2" with "_ZM2".
                if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                {
                    //全区县市
                    foreach (string tempstr in balancecls.m_listXzCode)
                    {
                        if (statpara.Statzorq == StatZorQ.STAT_TYPE_ALL)
                        {
                            sqlp = string.Format("{0}{1}_ZP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                            sqlm = string.Format("{0}{1}_ZM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                            // With STAT_TYPE_ALL, the Z mu pair is balanced before the Q mu pair
                            // for the same code.
                            balancecls.BalanceKTZ(sqlp, sqlm, 0.01, 2, tempstr, AreaUnit.AREA_UNITMU);

                            sqlp = string.Format("{0}{1}_QP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                            sqlm = string.Format("{0}{1}_QM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                            balancecls.BalanceKTZ(sqlp, sqlm, 0.01, 2, tempstr, AreaUnit.AREA_UNITMU);

                        }
                        else if (statpara.Statzorq == StatZorQ.STAT_TYPE_ZL)
                        {
                            sqlp = string.Format("{0}{1}_ZP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                            sqlm = string.Format("{0}{1}_ZM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                            balancecls.BalanceKTZ(sqlp, sqlm, 0.01, 2, tempstr, AreaUnit.AREA_UNITMU);
                        }
                        else if (statpara.Statzorq == StatZorQ.STAT_TYPE_QS)
                        {
                            sqlp = string.Format("{0}{1}_QP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                            sqlm = string.Format("{0}{1}_QM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                            balancecls.BalanceKTZ(sqlp, sqlm, 0.01, 2, tempstr, AreaUnit.AREA_UNITMU);
                        }
                    }
                }

                // The square-metre block passes the P table as both table arguments with
                // AREA_UNITM2, and uses LPointLenPM for the suffix.
                if (statpara.LPointLenPM > 0 && statpara.LPointLenPM < 4)
                {
                    //全区县市
                    foreach (string tempstr in balancecls.m_listXzCode)
                    {
                        if (statpara.Statzorq == StatZorQ.STAT_TYPE_ALL)
                        {
                            sqlp = string.Format("{0}{1}_ZP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                            sqlp = string.Format("{0}{1}_ZP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                            balancecls.BalanceKTZ(sqlp, sqlp, 0.01, 2, tempstr, AreaUnit.AREA_UNITM2);

                            sqlp = string.Format("{0}{1}_QP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                            sqlp = string.Format("{0}{1}_QP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                            balancecls.BalanceKTZ(sqlp, sqlp, 0.01, 2, tempstr, AreaUnit.AREA_UNITM2);
                        }
                        else if (statpara.Statzorq == StatZorQ.STAT_TYPE_ZL)
                        {
                            sqlp = string.Format("{0}{1}_ZP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                            sqlp = string.Format("{0}{1}_ZP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                            balancecls.BalanceKTZ(sqlp, sqlp, 0.01, 2, tempstr, AreaUnit.AREA_UNITM2);
                        }
                        else if (statpara.Statzorq == StatZorQ.STAT_TYPE_QS)
                        {
                            sqlp = string.Format("{0}{1}_QP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                            sqlp = string.Format("{0}{1}_QP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                            balancecls.BalanceKTZ(sqlp, sqlp, 0.01, 2, tempstr, AreaUnit.AREA_UNITM2);
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                BaseServerDebug.yDebugStrTime(err.ToString());
                return false;
            }
            // Reaching here means all three unit blocks finished for every code without an
            // exception.
            return true;
        }

        /// <summary>
        ///批而未用
        /// </summary>
        /// <param name="statpara">统计参数</param>
        /// <returns></returns>
        public bool BalancePEWY(string strDesTbl, StatPara statpara)
        {
            // A null or empty destination, or a null StatPara, returns false before any worker
            // exists.
            if (string.IsNullOrEmpty(strDesTbl))
            {
                return false;
            }

            if (statpara == null)
            {
                return false;
            }

            string strDesTbl1 = "";
            string strDesTbl2 = "";
            string strDesTbl3 = "";

            // tempCodeList stays empty if the destination name contains neither "YJFL" nor "EJFL".
            // ProcessPEWY then receives an empty code list.
            List<string> tempCodeList = new List<string>();
            CBalanceClass1 balancecls = new CBalanceClass1();
            if (!balancecls.Init(statpara))
            {
                return false;
            }
            try
            {
                BaseServerDebug.yDebugStrTime("调平批而未用表:BalancePEWY");
                //查询出所有一次地类编码 或 所有二级地类编码
                balancecls.GetAllCode(0);
                // "YJFL" is tested first, so a name containing both substrings uses the
                // first-level codes. The assignment shares the worker's list rather than copying
                // it.
                if (strDesTbl.Contains("YJFL"))
                {
                    tempCodeList = balancecls.m_listFirstCode;
                }
                else if (strDesTbl.Contains("EJFL"))
                {
                    tempCodeList = balancecls.m_listSecondCode;
                }

                // Unlike BalanceKTZ, this method has no per-code loop: each target table gets one
                // ProcessPEWY call with the full code list. For example, prefix "T_", table
                // "PEWY_YJFL", LPointLenGQ 2 and STAT_TYPE_QS give "T_PEWY_YJFL_QG2".
                if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                {
                    //全区县市
                    if (statpara.Statzorq == StatZorQ.STAT_TYPE_ZL)
                    {
                        strDesTbl2 = string.Format("{0}{1}_ZG{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                        balancecls.ProcessPEWY(strDesTbl2, tempCodeList, AreaUnit.AREA_UNITGQ);
                    }

                    if (statpara.Statzorq == StatZorQ.STAT_TYPE_QS)
                    {
                        strDesTbl2 = string.Format("{0}{1}_QG{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                        balancecls.ProcessPEWY(strDesTbl2, tempCodeList, AreaUnit.AREA_UNITGQ);
                    }
                    // With STAT_TYPE_ALL, the Z table is processed before the Q table. Each
                    // Statzorq test is a separate if, so only the matching value's tables are
                    // processed.
                    if (statpara.Statzorq == StatZorQ.STAT_TYPE_ALL)
                    {
                        strDesTbl2 = string.Format("{0}{1}_ZG{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                        balancecls.ProcessPEWY(strDesTbl2, tempCodeList, AreaUnit.AREA_UNITGQ);

                        strDesTbl2 = string.Format("{0}{1}_QG{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                        balancecls.ProcessPEWY(strDesTbl2, tempCodeList, AreaUnit.AREA_UNITGQ);
                    }

                }


                // The mu block produces "_ZM" and "_QM" tables with the mu decimal count,
                // following the same Statzorq rules.
                if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                {
                    //全区县市
                    if (statpara.Statzorq == StatZorQ.STAT_TYPE_ZL)
                    {
                        strDesTbl1 = string.Format("{0}{1}_ZM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                        balancecls.ProcessPEWY(strDesTbl1, tempCodeList, AreaUnit.AREA_UNITMU);
                    }

                    if (statpara.Statzorq == StatZorQ.STAT_TYPE_QS)
                    {
                        strDesTbl1 = string.Format("{0}{1}_QM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                        balancecls.ProcessPEWY(strDesTbl1, tempCodeList, AreaUnit.AREA_UNITMU);
                    }

                    if (statpara.Statzorq == StatZorQ.STAT_TYPE_ALL)
                    {
                        strDesTbl1 = string.Format("{0}{1}_ZM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                        balancecls.ProcessPEWY(strDesTbl1, tempCodeList, AreaUnit.AREA_UNITMU);

                        strDesTbl1 = string.Format("{0}{1}_QM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                        balancecls.ProcessPEWY(strDesTbl1, tempCodeList, AreaUnit.AREA_UNITMU);
                    }
                }

                // The square-metre block produces "_ZP" and "_QP" tables and passes AREA_UNITM2.
                if (statpara.LPointLenPM > 0 && statpara.LPointLenPM < 4)
                {
                    //全区县市
                    if (statpara.Statzorq == StatZorQ.STAT_TYPE_ZL)
                    {
                        strDesTbl3 = string.Format("{0}{1}_ZP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                        balancecls.ProcessPEWY(strDesTbl3, tempCodeList, AreaUnit.AREA_UNITM2);
                    }

                    if (statpara.Statzorq == StatZorQ.STAT_TYPE_QS)
                    {
                        strDesTbl3 = string.Format("{0}{1}_QP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                        balancecls.ProcessPEWY(strDesTbl3, tempCodeList, AreaUnit.AREA_UNITM2);
                    }

                    if (statpara.Statzorq == StatZorQ.STAT_TYPE_ALL)
                    {
                        strDesTbl3 = string.Format("{0}{1}_ZP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                        balancecls.ProcessPEWY(strDesTbl3, tempCodeList, AreaUnit.AREA_UNITM2);

                        strDesTbl3 = string.Format("{0}{1}_QP{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                        balancecls.ProcessPEWY(strDesTbl3, tempCodeList, AreaUnit.AREA_UNITM2);
                    }
                }
            }
            catch (System.Exception err)
            {
                BaseServerDebug.yDebugStrTime(err.ToString());
                return false;
            }
            // True means every selected ProcessPEWY call returned without throwing.
            return true;
        }


        /// <summary>
        ///通用调平 详见参数设置
        /// </summary>
        /// <param name="strSourTbl">原始表</param>
        /// <param name="strDesTbl">目标表</param>
        /// <param name="statpara">统计参数</param>
        /// <returns></returns>
        public virtual bool BalanceCommEx(string strSourTbl, string strDesTbl, StatPara statpara)
        {
            // The start message is logged before validation, so a rejected call leaves a start
            // entry with no matching end entry.
            BaseServerDebug.yDebugStrTime("调平开始!");
            // IsNullOrWhiteSpace also rejects names made only of spaces, which the IsNullOrEmpty
            // checks in the other balancing methods would accept.
            if (string.IsNullOrWhiteSpace(strSourTbl))
            {
                BaseServerDebug.yDebugStrTime("原始表为空!");
                return false;
            }
            if (string.IsNullOrWhiteSpace(strDesTbl))
            {
                BaseServerDebug.yDebugStrTime("需要调平的表为空!");
                return false;
            }

            long numCodeNum = 0;
            string strSourTbl1 = "";
            string strDesTbl1 = "";
            // This virtual method builds its worker directly instead of through CreateBlanceCls,
            // so an override of that factory does not reach it.
            CBalanceClass1 balancecls = new CBalanceClass1();
            if (!balancecls.Init(statpara))
            {
                return false;
            }

            try
            {
                // Codes are read from 座落单位代码 first. If that leaves the list null or empty, the
                // same table is read again by 行政区代码.
                balancecls.GetXzCode(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                if (balancecls.m_listXzCode == null || balancecls.m_listXzCode.Count < 1)
                {
                    balancecls.GetXzCode(statpara.StrblPrefix + strSourTbl, "行政区代码");
                }
                // GetAllCode is called with 1 here, where the other methods in this file pass 0.
                balancecls.GetAllCode(1);

                // If the list is still null after both lookups, reading Count throws and the catch
                // returns false. An empty list skips the loop and returns true.
                numCodeNum = balancecls.m_listXzCode.Count;
                for (int i = 0; i < numCodeNum; i++)
                {
                    strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                    //公顷
                    if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ <= 4)
                    {
                        strDesTbl1 = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                        // BalanceStatTblExComm is called per code for hectare and mu. There is no
                        // square-metre call and no StatDbType branching.
                        balancecls.BalanceStatTblExComm(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITGQ, (int)statpara.LPointLenGQ, balancecls.m_listXzCode[i]);
                    }

                    //亩
                    if (statpara.LPointLenMU > 0 && statpara.LPointLenMU <= 4)
                    {
                        strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                        balancecls.BalanceStatTblExComm(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i]);
                    }

                }
            }
            catch (System.Exception objerr)
            {
                BaseServerDebug.yDebugStrTime(objerr.ToString());
                return false;
            }
            BaseServerDebug.yDebugStrTime("调平结束!");
            // Returns true only after the end message is logged, so a successful run leaves both a
            // start and an end entry.
            return true;

        }


        /// <summary>
        ///土地利用表修正-土地现状表
        /// </summary>
        /// <param name="statpara">统计参数</param>
        /// <returns></returns>
        public bool ProcessTdlyxzb(string strDesTbl, StatPara statpara)
        {
            // Whitespace-only names and a null StatPara are rejected. Nothing else is checked
            // before the tables are processed.
            if (string.IsNullOrWhiteSpace(strDesTbl) || statpara == null)
            {
                return false;
            }

            // Only the table prefix is taken from StatPara here. The full StatPara is passed to
            // each worker call.
            string tablenameSour = statpara.StrblPrefix;
            string tablename = "";
            long lPointLenPM = statpara.LPointLenPM;
            long lPointLenGQ = statpara.LPointLenGQ;
            long lPointLenMU = statpara.LPointLenMU;
            // The worker is not initialised here and no try block wraps the calls, so any
            // exception from BalanceTdlyxzb reaches the caller.
            CBalanceClass1 balancecls = new CBalanceClass1();



            //平方
            if (lPointLenPM > 0)
            {
                // Only a positive decimal count is required, with no upper bound. For example,
                // prefix "T_", table "TDLYXZB" and LPointLenPM 2 give "T_TDLYXZB_ZP2". Only Z-form
                // tables are built.
                tablename = tablenameSour + strDesTbl + "_ZP" + lPointLenPM;
                balancecls.BalanceTdlyxzb(tablename, statpara);
            }

            //公顷
            if (lPointLenGQ > 0)
            {
                // The hectare table uses the "_ZG" suffix with the hectare count, e.g.
                // "T_TDLYXZB_ZG2".
                tablename = tablenameSour + strDesTbl + "_ZG" + lPointLenGQ;
                balancecls.BalanceTdlyxzb(tablename, statpara);
            }

            //亩
            if (lPointLenMU > 0)
            {
                // The mu table uses the "_ZM" suffix with the mu count, and runs after the
                // square-metre and hectare tables.
                tablename = tablenameSour + strDesTbl + "_ZM" + lPointLenMU;
                balancecls.BalanceTdlyxzb(tablename, statpara);
            }
            // Always returns true once the input checks pass; the worker calls do not affect the
            // result.
            return true;

        }


        /// <summary>
        ///单位地类情况统计表 处理-土地现状表
        /// </summary>
        /// <param name="statpara">统计参数</param>
        /// <returns></returns>
        public bool UnitDlqktjb(string strDesTbl, StatPara statpara)
        {
            // The same whitespace and null checks as ProcessTdlyxzb apply.
            if (string.IsNullOrWhiteSpace(strDesTbl) || statpara == null)
            {
                return false;
            }

            string tablename = "";
            long lPointLenPM = statpara.LPointLenPM;
            long lPointLenGQ = statpara.LPointLenGQ;
            long lPointLenMU = statpara.LPointLenMU;
            // As in ProcessTdlyxzb, the worker is used without Init, and exceptions from its
            // UnitDlqktjb are not caught here.
            CBalanceClass1 balancecls = new CBalanceClass1();

            //平方
            if (lPointLenPM > 0)
            {
                // No StrblPrefix is added, so strDesTbl must already carry any prefix. For
                // example, "DWDL" with LPointLenPM 2 gives "DWDL_ZP2".
                tablename = strDesTbl + "_ZP" + lPointLenPM;
                balancecls.UnitDlqktjb(tablename, statpara);
            }

            //公顷
            if (lPointLenGQ > 0)
            {
                // Any positive hectare count builds an "_ZG" table name, e.g. "DWDL_ZG2" for a
                // count of 2.
                tablename = strDesTbl + "_ZG" + lPointLenGQ;
                balancecls.UnitDlqktjb(tablename, statpara);
            }

            //亩
            if (lPointLenMU > 0)
            {
                tablename = strDesTbl + "_ZM" + lPointLenMU;
                balancecls.UnitDlqktjb(tablename, statpara);
            }
            // Returns true whenever the arguments pass, even if no unit count is positive and no
            // table is processed.
            return true;
        }


        /// <summary>
        ///土地后备调平 精度设置
        /// </summary>
        /// <param name="strSourTbl">原始表</param>
        /// <param name="strDesTbl">目标表</param>
        /// <param name="statpara">统计参数</param>
        /// <returns></returns>
        public bool BalanceCommGDHB(string strSourTbl, string strDesTbl, StatPara statpara)
        {
            // As in BalanceCommEx, the start message comes before the whitespace checks on both
            // table names.
            BaseServerDebug.yDebugStrTime("调平开始!");
            if (string.IsNullOrWhiteSpace(strSourTbl))
            {
                BaseServerDebug.yDebugStrTime("原始表为空!");
                return false;
            }
            if (string.IsNullOrWhiteSpace(strDesTbl))
            {
                BaseServerDebug.yDebugStrTime("需要调平的表为空!");
                return false;
            }

            long numCodeNum = 0;
            string strSourTbl1 = "";
            string strDesTbl1 = "";
            // The worker is created directly and must pass Init before any lookup.
            CBalanceClass1 balancecls = new CBalanceClass1();
            if (!balancecls.Init(statpara))
            {
                return false;
            }

            try
            {
                BaseServerDebug.yDebugStrTime("耕地后备调平:BalanceCommGDHB");
                // Always uses the SQLite code lookup, whatever StatDbType is set. No GetAllCode
                // call follows before the loop.
                balancecls.GetXzCodeSqlite(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                // A null code list returns false from inside the try, so no end message is logged.
                // An empty list runs no balancing and returns true.
                if (balancecls.m_listXzCode == null)
                {
                    return false;
                }
                numCodeNum = balancecls.m_listXzCode.Count;
                for (int i = 0; i < numCodeNum; i++)
                {
                    //公顷
                    if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ <= 4)
                    {
                        strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                        strDesTbl1 = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                        // BalanceBaseStatTblExGDHB balances the hectare target for the current
                        // code. The mu call that follows uses the same source table.
                        balancecls.BalanceBaseStatTblExGDHB(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITGQ, (int)statpara.LPointLenGQ, balancecls.m_listXzCode[i]);
                    }

                    //亩
                    if (statpara.LPointLenMU > 0 && statpara.LPointLenMU <= 4)
                    {
                        strSourTbl1 = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                        strDesTbl1 = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                        balancecls.BalanceBaseStatTblExGDHB(strSourTbl1, strDesTbl1, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, balancecls.m_listXzCode[i]);
                    }

                }
            }
            catch (System.Exception objerr)
            {
                BaseServerDebug.yDebugStrTime(objerr.ToString());
                return false;
            }
            BaseServerDebug.yDebugStrTime("调平结束!");
            // Success is logged with the end message before returning true.
            return true;

        }




        #endregion



        #region 内部函数


        /// <summary>
        /// 合法性检查
        /// </summary>
        /// <param name="strSourTbl"></param>
        /// <param name="strDesTbl"></param>
        /// <param name="statpara"></param>
        /// <returns></returns>
        protected virtual bool IsParamLegal(string strSourTbl, string strDesTbl, StatPara statpara)
        {

            // Fails for a null or empty name or a null StatPara. A name of only spaces passes
            // here, although BalanceCommEx would reject it.
            if (string.IsNullOrEmpty(strSourTbl) || string.IsNullOrEmpty(strDesTbl) || statpara == null)
            {
                return false;
            }

            return true;
        }




        #endregion


        //函数分页面则用到该函数
        protected virtual CBalanceClass1 CreateBlanceCls()
        {
            // The base factory returns a new plain CBalanceClass1 on each call. An override
            // changes the worker only for the methods that call this factory: BalanceLandUseEx and
            // BalancePEWYXZEx.
            return new CBalanceClass1();
        }

    }
}
