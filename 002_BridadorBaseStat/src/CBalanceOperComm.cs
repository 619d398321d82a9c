/*
 * Common balancing operation that only overrides CreateBlanceCls, so the inherited CBalanceOper
 * logic runs with a CBalanceClassComm built from the Balance.xml rule file under _secondfun_.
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
    /// 专项通用调平
    /// </summary>
    public class CBalanceOperComm : CBalanceOper
    {
        protected override CBalanceClass1 CreateBlanceCls()
        {
            return new CBalanceClassComm(@"\_secondfun_\Balance.xml");
        }
    }
}
