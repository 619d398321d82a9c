/*
 * Sums the 土地总面积 column of a SQLite table for rows whose 座落单位代码 starts with strXzqdm, both in
 * total and split by the 描述说明 values '00' and '01', and converts each sum to the requested area
 * unit. The class overrides BalanceHdAndLd from CBalanceClassSurvey and takes the optional base
 * filter m_strBaseFilter and the connection m_statPara.DbConnectionDes from it. The method first
 * confirms that rows with both '00' and '01' exist, then runs three sums. It then compares the
 * total with the two parts and may shift dHdArea by one step at the ipoint-th decimal place.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Common;
using SQLite = System.Data.SQLite;
using Oracle = System.Data.OracleClient;
using Bridador.ServerDebugOper;
using Bridador.BaseOper;

namespace Bridador.BaseStat
{
    public class CBalanceClassSurveyHd : CBalanceClassSurvey
    {
        /// <summary>
        /// Returns false when either group has no rows or any query throws. The out areas start at
        /// zero and keep whatever was assigned before an exception.
        /// </summary>
        public override bool BalanceHdAndLd(string strSourTbl,AreaUnit aeUnit,int ipoint , string strXzqdm, out double dLdArea, out double dHdArea)
        {
            string strFilt = "";
            dLdArea = 0;
            dHdArea = 0;
            DataTable dt = new DataTable();

            try
            {
                // The base filter is added after "and", so it must be a complete SQL condition.
                if (string.IsNullOrEmpty(m_strBaseFilter))
                {
                    strFilt = string.Format("select count(*) as tt from {0} where 座落单位代码 like @xzqdm || '%' and 描述说明='00' ",
                        strSourTbl);
                }
                else
                {
                    strFilt = string.Format("select count(*) as tt from {0} where 座落单位代码 like @xzqdm || '%' and 描述说明='00'  and {1}",
                        strSourTbl, m_strBaseFilter);
                }
                SQLite.SQLiteDataAdapter da = new SQLite.SQLiteDataAdapter(strFilt, m_statPara.DbConnectionDes as SQLite.SQLiteConnection);
                // Only the code goes in as a bound parameter, and "|| '%'" turns it into a prefix
                // pattern, so "42" matches every code that begins with "42".
                da.SelectCommand.Parameters.AddWithValue("@xzqdm", strXzqdm);
                da.Fill(dt);
                da.Dispose();
                if (dt.Rows.Count <= 0)
                {
                    return false;
                }
                int itt = 0;
                // When parsing fails, TryParse leaves itt at 0, so the method returns false as it
                // does for an empty group.
                int.TryParse(dt.Rows[0]["tt"].ToString(), out itt);
                if (itt <= 0)
                {
                    return false;
                }
            }
            catch (Exception exx)
            {
                BaseServerDebug.yDebugStrTime(exx.Message);
                return false;
            }
            // Fill appends rows to the same table, so without Clear, Rows[0] in the next check
            // would still hold the '00' count.
            dt.Clear();
            try
            {
                if (string.IsNullOrEmpty(m_strBaseFilter))
                {
                    strFilt = string.Format("select count(*) as tt from {0} where 座落单位代码 like @xzqdm || '%' and 描述说明='01' ",
                        strSourTbl);
                }
                else
                {
                    strFilt = string.Format("select count(*) as tt from {0} where 座落单位代码 like @xzqdm || '%' and 描述说明='01'  and {1}",
                        strSourTbl, m_strBaseFilter);
                }
                SQLite.SQLiteDataAdapter da = new SQLite.SQLiteDataAdapter(strFilt, m_statPara.DbConnectionDes as SQLite.SQLiteConnection);
                da.SelectCommand.Parameters.AddWithValue("@xzqdm", strXzqdm);
                da.Fill(dt);
                da.Dispose();
                if (dt.Rows.Count <= 0)
                {
                    return false;
                }
                int itt = 0;
                int.TryParse(dt.Rows[0]["tt"].ToString(), out itt);
                if (itt <= 0)
                {
                    return false;
                }
            }
            catch (Exception exx)
            {
                BaseServerDebug.yDebugStrTime(exx.Message);
                return false;
            }
            dt.Clear();
            dt.Dispose();
            dt = null;


            // Runs three sums with the same prefix and filter: all rows, then '00' rows into
            // dLdArea, then '01' rows into dHdArea.
            try
            {
                string strSql = "";
                double dmu= 0;
                double dResult = 0;
                DataTable dt1 = new DataTable();
                if (string.IsNullOrEmpty(m_strBaseFilter))
                {
                    strSql = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like @xzqdm || '%' ",
                         strSourTbl);
                }
                else
                {
                    strSql = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like @xzqdm || '%'  and {1}",
                        strSourTbl, m_strBaseFilter);
                }
                SQLite.SQLiteDataAdapter da1 = new SQLite.SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLite.SQLiteConnection);
                da1.SelectCommand.Parameters.AddWithValue("@xzqdm", strXzqdm);
                da1.Fill(dt1);
                da1.Dispose();
                if (dt1.Rows.Count > 0)
                {
                    dmu = System.Convert.ToDouble(dt1.Rows[0][0]);
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        // Under AREA_UNITMU, a sum of 2000 becomes 3. Under AREA_UNITM, 10000
                        // becomes 1. Any other unit keeps the raw sum.
                        dResult = dmu * 3 / 2000;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITM)
                    {
                        dResult = dmu / 10000;
                    }
                    else
                    {
                        dResult = dmu;
                    }
                    // The total and both parts each go through xcKeepPoint with the same ipoint,
                    // so the comparison below works on values treated alike.
                    CommApi.xcKeepPoint(ref dResult, (short)ipoint);
                }


                DataTable dt2 = new DataTable();
                if (string.IsNullOrEmpty(m_strBaseFilter))
                {
                    strSql = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like @xzqdm || '%' and 描述说明='00'",
                         strSourTbl);
                }
                else
                {
                    strSql = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like @xzqdm || '%'  and 描述说明='00' and {1}",
                        strSourTbl, m_strBaseFilter);
                }
                SQLite.SQLiteDataAdapter da2 = new SQLite.SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLite.SQLiteConnection);
                da2.SelectCommand.Parameters.AddWithValue("@xzqdm", strXzqdm);
                da2.Fill(dt2);
                da2.Dispose();
                if (dt2.Rows.Count > 0)
                {
                    dmu = System.Convert.ToDouble(dt2.Rows[0][0]);
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dLdArea = dmu * 3 / 2000;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITM)
                    {
                        dLdArea = dmu / 10000;
                    }
                    else
                    {
                        dLdArea = dmu;
                    }
                    CommApi.xcKeepPoint(ref dLdArea, (short)ipoint);
                }

                DataTable dt3 = new DataTable();
                if (string.IsNullOrEmpty(m_strBaseFilter))
                {
                    strSql = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like @xzqdm || '%' and 描述说明='01'",
                         strSourTbl);
                }
                else
                {
                    strSql = string.Format("select sum(土地总面积) as 土地总面积 from {0} where 座落单位代码 like @xzqdm || '%'  and 描述说明='01' and {1}",
                        strSourTbl, m_strBaseFilter);
                }
                SQLite.SQLiteDataAdapter da3 = new SQLite.SQLiteDataAdapter(strSql, m_statPara.DbConnectionDes as SQLite.SQLiteConnection);
                da3.SelectCommand.Parameters.AddWithValue("@xzqdm", strXzqdm);
                da3.Fill(dt3);
                da3.Dispose();
                if (dt3.Rows.Count > 0)
                {
                    dmu = System.Convert.ToDouble(dt3.Rows[0][0]);
                    if (aeUnit == AreaUnit.AREA_UNITMU)
                    {
                        dHdArea = dmu * 3 / 2000;
                    }
                    else if (aeUnit == AreaUnit.AREA_UNITM)
                    {
                        dHdArea = dmu / 10000;
                    }
                    else
                    {
                        dHdArea = dmu;
                    }
                    CommApi.xcKeepPoint(ref dHdArea, (short)ipoint);
                }
                //平衡容差
                double dStep = 0.0;
                // dToler1 is one unit at the ipoint-th decimal place and dToler2 is one tenth of
                // that. With ipoint 2 they are 0.01 and 0.001.
                double dToler1 = Math.Round(Math.Pow(0.1, ipoint), ipoint);
                double dToler2 = Math.Round(Math.Pow(0.1, ipoint + 1), ipoint + 1);
                double dTurnArea = 0;
                // When either part is zero, the method returns true and makes no adjustment, even
                // if the total differs from the other part.
                if (dHdArea == 0 || dLdArea == 0)
                {
                    return true;
                }
                // dStep is the part of the total not covered by the two groups. For example, a
                // total of 10.00 with dHdArea 4.00 and dLdArea 5.99 gives 0.01.
                dStep = dResult - dHdArea - dLdArea;
                CommApi.xcKeepPoint(ref dStep, (short)ipoint);
                // A gap below dToler2 counts as balanced and leaves both out values unchanged.
                if (Math.Abs(dStep) < dToler2)
                {
                    return true;
                }
                //需要继续
                if (dStep >= 0)
                {
                    dTurnArea = dToler1;
                }
                else
                {
                    dTurnArea = 0 - dToler1;
                }
                // The shifted value reaches the caller through the out parameter. dLdArea is never
                // adjusted.
                dHdArea = dHdArea + dTurnArea;
            }
            catch (Exception exx)
            {
                // Only the exception message goes to the debug log, and the caller sees false.
                BaseServerDebug.yDebugStrTime(exx.Message);
                return false;
            }
            return true;
        }

    }
}
