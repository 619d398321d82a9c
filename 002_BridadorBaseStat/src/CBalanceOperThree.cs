/*
 * Holds balancing operations that each plug a different balancing object into the CBalanceOper
 * base through CreateBlanceCls. CBalanceOperThree overrides BalanceCommEx and BalanceLandUseEx.
 * Each one checks the table names, creates and initializes the balancing object, and fills the
 * object's m_listXzCode list of location unit codes from the source table. It then loops over
 * those codes and calls a per-unit balancing method for each enabled area unit. Each destination
 * table name is prefix + table + unit suffix + decimal places, so the decimal-place settings in
 * StatPara both switch a unit on and pick its table. CBalanceOperThreeHd only supplies
 * CBalanceClassSurveyHd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseOper;
using System.Data;
using Bridador.ServerDebugOper;
using Microsoft.Win32;
using System.Data.SQLite;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.SqlClient;
using DataTable = System.Data.DataTable;

namespace Bridador.BaseStat
{
    /// <summary>
    /// 专项第三次：根据两个数据表，调平其中一个数据表
    /// 第一次全国国土厅面积统计汇总分析系统（耕地专题统计表）
    /// </summary>
    class CBalanceOperThree : CBalanceOper
    {
        /// <summary>
        /// Both overridden balancing methods below get their balancing object from this factory, so
        /// in this class they run against CBalanceClassSurvey.
        /// </summary>
        protected override CBalanceClass1 CreateBlanceCls()
        {
            return new CBalanceClassSurvey();
        }
        public bool BalanceGqEx(string strSourTbl, string strDesTbl, StatPara statpara)//调平需要面积统计汇总表
        {


            return true;
        }



        /// <summary>
        ///通用调平方案(不区分STBL、GTBL),根据源数据表前缀和调平数据表前缀得到调平数据表的面积总和，
        ///计算较大值，按公式计算得到权重系数，
        ///计算新面积值并更新数据到调平表
        /// </summary>
        /// <param name="strSourTbl"></param>
        /// <param name="strDesTbl"></param>
        /// <param name="statpara"></param>
        /// <returns></returns>
        public override bool BalanceCommEx(string strSourTbl, string strDesTbl, StatPara statpara)//调平需要面积统计汇总表
        {
            //调平的前缀
            BaseServerDebug.yDebugStrTime("调平开始!");
            // Null, empty and whitespace-only names are rejected with a log entry before any
            // balancing object is created.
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

            long lCnt = 0;
            string strSour = "";
            string strDes = "";

            // A new balancing object is created on every call; Init must succeed before any codes
            // are read, otherwise false is returned and no table is changed.
            CBalanceClass1 blCls = CreateBlanceCls();
            if (!blCls.Init(statpara))
            {
                return false;
            }

            //将省代码从全体内码汇总表中读出
            try
            {
                // The unit codes are tried from three column names in turn; a later lookup runs
                // only while m_listXzCode is still null or empty, so the first column that yields
                // codes decides the list.
                blCls.GetXzCode(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                if (blCls.m_listXzCode == null || blCls.m_listXzCode.Count < 1)
                {
                    blCls.GetXzCode(statpara.StrblPrefix + strSourTbl, "行政区代码");
                }
                if (blCls.m_listXzCode == null || blCls.m_listXzCode.Count < 1)
                {
                    blCls.GetXzCode(statpara.StrblPrefix + strSourTbl, "XZQDM");
                }

                // Passes 1 here, while BalanceLandUseEx passes 0 to its database-specific
                // GetAllCode variants.
                blCls.GetAllCode(1);

                // If every column lookup left m_listXzCode null, this line throws; the catch below
                // logs it and the method returns false.
                lCnt = blCls.m_listXzCode.Count;

                // One pass per location unit code; within a pass, GQ and MU are balanced
                // independently, so a unit is balanced in neither, one or both units depending on
                // the two precision settings.
                for (var idxXzDm = 0; idxXzDm < lCnt; idxXzDm++)
                {
                    // The source name does not depend on the unit or the code, so it is the same
                    // on every pass.
                    strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);

                    //注意：还未取得正确的座落单位列表！
                    if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ <= 4)
                    {
                        // Precision 1 to 4 switches GQ on. Example: prefix S_, destination TDLY
                        // and LPointLenGQ 2 give S_TDLY_GQ2; a value of 0 or 5 skips GQ for every
                        // unit.
                        strDes = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                        blCls.BalanceStatTblExComm(strSour, strDes, AreaUnit.AREA_UNITGQ, (int)statpara.LPointLenGQ, blCls.m_listXzCode[idxXzDm]);
                    }
                    if (statpara.LPointLenMU > 0 && statpara.LPointLenMU <= 4)
                    {
                        // Built the same way as the GQ name: S_TDLY with LPointLenMU 2 becomes
                        // S_TDLY_MU2.
                        strDes = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);    //调平数据表
                        blCls.BalanceStatTblExComm(strSour, strDes, AreaUnit.AREA_UNITMU, (int)statpara.LPointLenMU, blCls.m_listXzCode[idxXzDm]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one raised partway through the units, is logged. The
                // method returns false; earlier units may already be updated while later ones
                // are not.
                BaseServerDebug.yDebugStrTime(ex.ToString());
                return false;
            }
            
            // Reached only when the loop ends without an exception; the return value of
            // BalanceStatTblExComm is not checked, so true means no exception was raised rather
            // than that each unit call reported success.
            BaseServerDebug.yDebugStrTime("调平结束!");
            return true;
        }

        /// <summary>
        /// Land-use balancing follows the same flow as BalanceCommEx, but StatDbType chooses the
        /// code readers, and the precision range is 1 to 3 (&lt; 4) instead of 1 to 4. If
        /// StatDbType matches none of the four branches, nothing is balanced and true is returned.
        /// </summary>
        public override bool BalanceLandUseEx(string strSourTbl, string strDesTbl, StatPara statpara)//调平需要面积统计汇总表
        {

            // Only null or empty names fail here; unlike BalanceCommEx, a whitespace-only name
            // gets past this check.
            if (string.IsNullOrEmpty(strSourTbl))
            {
                BaseServerDebug.yDebugStrTime(strSourTbl);
                return false;
            }

            if (string.IsNullOrEmpty(strDesTbl))
            {
                BaseServerDebug.yDebugStrTime("取需要调平土地利用表失败!");
                return false;
            }

            // Init must succeed before the MU table list is read or any code is fetched.
            CBalanceClass1 blCls = CreateBlanceCls();
            if (!blCls.Init(statpara))
            {
                return false;
            }

            // Reads, from MuStatFromGq.xml under the main path, the tables of the current subject
            // that are listed there for MU from GQ; a null result becomes an empty list, so the
            // Contains checks below can always be called.
            List<string> lisMuTbl = CommApi.GetMuFromGQExTblList((statpara.StrMainPath + @"\_secondfun_\MuStatFromGq.xml"), statpara.StrSubject);
            if (lisMuTbl == null)
            {
                lisMuTbl = new List<string>();
            }

            long lCnt = 0;
            string strSour = "";
            string strDes = "";

            
            //将省代码从全体内码汇总表中读出
            try
            {
                BaseServerDebug.yDebugStrTime(string.Format("土地利用调平(BalanceLandUseEx)：{0}", strDesTbl));
                if (statpara.StatDbType == StatDbType.DB_TYPE_SQLITE)
                {
                    // Each database type has its own pair of code readers; only the 座落单位代码 column
                    // is read, with none of the fallback columns BalanceCommEx tries.
                    blCls.GetXzCodeSqlite(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                    blCls.GetAllCodeSqlite(0);

                    // There is no null check before Count here; a null list raises an exception
                    // that the catch below turns into false.
                    lCnt = blCls.m_listXzCode.Count;

                    for (var idxXzDm = 0; idxXzDm < lCnt; idxXzDm++)
                    {

                        // The PM precision also goes as an extra argument to each GQ and MU call
                        // below, so those calls get it whether or not this block runs.
                        if (statpara.LPointLenPM > 0 && statpara.LPointLenPM < 4)
                        {
                            //注意：还未取得正确的座落单位列表！
                            strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDes = string.Format("{0}{1}_PM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                        }


                        if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                        {
                            //注意：还未取得正确的座落单位列表！
                            strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDes = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            // The balancing object receives both the PM precision and the
                            // precision of the unit being balanced.
                            blCls.BalanceBaseStatTblExSqlite(strSour, strDes, AreaUnit.AREA_UNITGQ,
                                (int)statpara.LPointLenPM, (int)statpara.LPointLenGQ, blCls.m_listXzCode[idxXzDm]);
                        }
                        if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                        {
                            // A destination table listed in MuStatFromGq.xml gets MU balancing
                            // only when GQ is off. Example: GQ 2, MU 2 and a listed table give
                            // only the _GQ2 table; the same table with GQ 0 gives _MU2.
                            if (!lisMuTbl.Contains(strDesTbl))
                            {
                                //注意：还未取得正确的座落单位列表！
                                strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDes = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl,
                                    statpara.LPointLenMU);
                                blCls.BalanceBaseStatTblExSqlite(strSour, strDes, AreaUnit.AREA_UNITMU,
                                    (int)statpara.LPointLenPM, (int)statpara.LPointLenMU, blCls.m_listXzCode[idxXzDm]);

                            }
                                //如果没有切换
                            else if (statpara.LPointLenGQ <= 0)
                            {
                                // Listed table with GQ switched off: MU is balanced with the same
                                // call as for an unlisted table.
                                strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDes = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl,
                                    statpara.LPointLenMU);
                                blCls.BalanceBaseStatTblExSqlite(strSour, strDes, AreaUnit.AREA_UNITMU,
                                    (int)statpara.LPointLenPM, (int)statpara.LPointLenMU, blCls.m_listXzCode[idxXzDm]);
                            }
                        }
                    }
                }
                    
                else if (statpara.StatDbType == StatDbType.DB_TYPE_ORACLE)
                {
                    // Oracle branch: only the code readers differ; the per-unit work uses the same
                    // BalanceBaseStatTblExSqlite calls and the same MU rule as the SQLite branch.
                    blCls.GetXzCodeOracle(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                    blCls.GetAllCodeOrcale(0);

                    lCnt = blCls.m_listXzCode.Count;

                    for (var idxXzDm = 0; idxXzDm < lCnt; idxXzDm++)
                    {
                        if (statpara.LPointLenPM > 0 && statpara.LPointLenPM < 4)
                        {
                            //注意：还未取得正确的座落单位列表！
                            strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDes = string.Format("{0}{1}_PM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                        }

                        if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                        {
                            //注意：还未取得正确的座落单位列表！
                            strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDes = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            blCls.BalanceBaseStatTblExSqlite(strSour, strDes, AreaUnit.AREA_UNITGQ,
                                (int)statpara.LPointLenPM, (int)statpara.LPointLenGQ, blCls.m_listXzCode[idxXzDm]);
                        }
                        if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                        {
                            // Same MuStatFromGq.xml rule as in the SQLite branch: listed tables
                            // get MU only when LPointLenGQ is 0 or below.
                            if (!lisMuTbl.Contains(strDesTbl))
                            {
                                //注意：还未取得正确的座落单位列表！
                                strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDes = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl,
                                    statpara.LPointLenMU);
                                blCls.BalanceBaseStatTblExSqlite(strSour, strDes, AreaUnit.AREA_UNITMU,
                                    (int)statpara.LPointLenPM, (int)statpara.LPointLenMU, blCls.m_listXzCode[idxXzDm]);
                            }
                                //如果没有切换
                            else if (statpara.LPointLenGQ <= 0)
                            {
                                strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDes = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl,
                                    statpara.LPointLenMU);
                                blCls.BalanceBaseStatTblExSqlite(strSour, strDes, AreaUnit.AREA_UNITMU,
                                    (int)statpara.LPointLenPM, (int)statpara.LPointLenMU, blCls.m_listXzCode[idxXzDm]);
                            }
                        }
                    }
                }
                else if (statpara.StatDbType == StatDbType.DB_TYPE_SQL)
                {
                    // SQL Server branch: the codes come from the SQL Server readers, and the
                    // per-unit calls match the SQLite and Oracle branches.
                    blCls.GetXzCodeSql(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                    blCls.GetAllCodeSqlServer(0);
                    lCnt = blCls.m_listXzCode.Count;

                    for (var idxXzDm = 0; idxXzDm < lCnt; idxXzDm++)
                    {
                        if (statpara.LPointLenPM > 0 && statpara.LPointLenPM < 4)
                        {
                            //注意：还未取得正确的座落单位列表！
                            strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDes = string.Format("{0}{1}_PM{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenPM);
                        }
                        if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                        {
                            //注意：还未取得正确的座落单位列表！
                            strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDes = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            blCls.BalanceBaseStatTblExSqlite(strSour, strDes, AreaUnit.AREA_UNITGQ,
                                (int)statpara.LPointLenPM, (int)statpara.LPointLenGQ, blCls.m_listXzCode[idxXzDm]);
                        }
                        if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                        {
                            // Unlisted tables get MU balancing whenever the MU precision is 1 to
                            // 3, alongside any GQ pass.
                            if (!lisMuTbl.Contains(strDesTbl))
                            {
                                //注意：还未取得正确的座落单位列表！
                                strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDes = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl,
                                    statpara.LPointLenMU);
                                blCls.BalanceBaseStatTblExSqlite(strSour, strDes, AreaUnit.AREA_UNITMU,
                                    (int)statpara.LPointLenPM, (int)statpara.LPointLenMU, blCls.m_listXzCode[idxXzDm]);
                            }
                                //如果没有切换
                            else if (statpara.LPointLenGQ <= 0)
                            {
                                strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                                strDes = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl,
                                    statpara.LPointLenMU);
                                blCls.BalanceBaseStatTblExSqlite(strSour, strDes, AreaUnit.AREA_UNITMU,
                                    (int)statpara.LPointLenPM, (int)statpara.LPointLenMU, blCls.m_listXzCode[idxXzDm]);
                            }
                        }
                    }
                }
                else if (statpara.StatDbType == StatDbType.DB_TYPE_ACCESS)
                {
                    // Access branch: no PM precision is used and the MuStatFromGq list is not
                    // consulted, so MU is balanced whenever LPointLenMU is 1 to 3, whatever the GQ
                    // setting.
                    blCls.GetXzCodeAccess(statpara.StrblPrefix + strSourTbl, "座落单位代码");
                    blCls.GetAllCodeAccess(0);
                    lCnt = blCls.m_listXzCode.Count;

                    for (var idxXzDm = 0; idxXzDm < lCnt; idxXzDm++)
                    {

                        //没有面积权数化效果
                        if (statpara.LPointLenGQ > 0 && statpara.LPointLenGQ < 4)
                        {
                            //注意：还未取得正确的座落单位列表！
                            strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDes = string.Format("{0}{1}_GQ{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenGQ);
                            // BalanceBaseStatTblExAccess takes one precision, the one that matches
                            // the unit being balanced.
                            blCls.BalanceBaseStatTblExAccess(strSour, strDes, AreaUnit.AREA_UNITGQ,
                                (int)statpara.LPointLenGQ, blCls.m_listXzCode[idxXzDm]);
                        }
                        if (statpara.LPointLenMU > 0 && statpara.LPointLenMU < 4)
                        {
                            //注意：还未取得正确的座落单位列表！
                            strSour = string.Format("{0}{1}", statpara.StrblPrefix, strSourTbl);
                            strDes = string.Format("{0}{1}_MU{2}", statpara.StrblPrefix, strDesTbl, statpara.LPointLenMU);
                            blCls.BalanceBaseStatTblExAccess(strSour, strDes, AreaUnit.AREA_UNITMU,
                                (int)statpara.LPointLenMU, blCls.m_listXzCode[idxXzDm]);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Logged as in BalanceCommEx; partial updates can remain and false is
                // returned.
                BaseServerDebug.yDebugStrTime(ex.ToString());
                return false;
            }
            // True means every selected pass finished without an exception, or that StatDbType
            // matched no branch.
            return true;
        }
    }
    /// <summary>
    /// 变更专项第三次调平 - 2013-08-05
    /// </summary>
    class CBalanceOperThreeHd : CBalanceOper
    {
        /// <summary>
        /// Only the factory is overridden, so the CBalanceOper methods run with
        /// CBalanceClassSurveyHd. The CBalanceOperThree overrides of BalanceCommEx and
        /// BalanceLandUseEx do not apply here, because this class derives from CBalanceOper
        /// directly.
        /// </summary>
        protected override CBalanceClass1 CreateBlanceCls()
        {
            return new CBalanceClassSurveyHd();
        }
    }
}
