/*
 * Balances the SSX extension tables for the national-land case. BalanceKZMJSSX_GD checks the
 * parameters, gets a CBalanceClassKZMJ_GD from CreateBlanceCls and initializes it with the
 * statistics parameters. It then calls DealKZMJSSXExtensionTable twice, once for the GQ-unit table
 * and once for the M2-unit table; both names are derived from the destination table.
 */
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
    /// 为国地征收统计设计的专门生成SSX扩展表的函数
    /// 以调平的方式生成，数据从规则范围内提取而来
    /// </summary>
    class CBalanceKZMJ_GD : CBalanceOper
    {
        //=============================控制面积权属性出让类查询的调平方案:国地=================================================
        protected override CBalanceClass1 CreateBlanceCls()
        {
            return new CBalanceClassKZMJ_GD();
        }


        /// <summary>
        /// 根据国藉征收的问题，修改前缀为SSX的属性出让信息，扩展表以PZCLB 为主表，按规则生成
        /// 有扩展表，但是扩展表部分是从权属性出让合表里查询的，不适合使用之前的逻辑，自己选择得了 
        /// </summary>
        /// <param name="strSourTbl"></param>
        /// <param name="strDesTbl"></param>
        /// <param name="statpara"></param>
        /// <returns></returns>
        public bool BalanceKZMJSSX_GD(string strSourTbl, string strDesTbl, StatPara statpara)
        {
            if (!IsParamLegal(strSourTbl, strDesTbl, statpara))
            {
                return false;
            }

            CBalanceClass1 blCls = CreateBlanceCls();
            // If Init fails, false is returned before either extension table is touched.
            if (!blCls.Init(statpara))
            {
                return false;
            }
            //处理土地面积表扩展表
            bool isGq = blCls.DealKZMJSSXExtensionTable(statpara.GetRealNameOfExTable1(strDesTbl, AreaUnit.AREA_UNITGQ));

            //处理土地面积表扩展表
            bool isM2 = blCls.DealKZMJSSXExtensionTable(statpara.GetRealNameOfExTable1(strDesTbl, AreaUnit.AREA_UNITM2));
            // The M2 table is processed even when the GQ pass fails, so one table can be updated
            // while the overall result is false; true needs both passes to succeed.
            return isGq && isM2;
      
        }
    }
}
