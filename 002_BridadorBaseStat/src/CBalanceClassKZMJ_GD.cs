/*
 * Reconciles a Guangdong extension table so that its hectare control areas add up to its
 * square-metre control areas. It sums both columns, converts the square-metre total to hectares
 * rounded to two decimals, and subtracts the hectare total. That gap, counted in 0.01-hectare
 * steps, is spread by SQL updates over the rows whose 描述说明 is '00', largest hectare rows first.
 * The method returns true on every path.
 */
using System;
using System.Linq;
using Bridador.ServerDebugOper;
using System.Data;

namespace Bridador.BaseStat
{
    /// <summary>
    /// 广东控制面积平方米平差类
    /// </summary>
    public class CBalanceClassKZMJ_GD : CBalanceClass1
    {
        public override bool DealKZMJSSXExtensionTable(string extensionTbName)
        {
            //总面积关联控制面积
            string sqlstr = string.Format("select sum(控制面积平方米) as 辖区总面积平方米,sum(控制面积公顷) as 辖区总面积公顷 from {0}", extensionTbName);
            DataTable table = CommApi.GetDataTable(m_statPara.DbConnectionDes, sqlstr);
            if (table == null || table.Rows.Count == 0)
            {
                return true;
            }
            //计算控制面积差异
            double dHaControlArea = (table.Rows[0][0]==null || table.Rows[0][0]==DBNull.Value)?0:double.Parse(table.Rows[0][0].ToString());
            double dSqMetersControlArea = (table.Rows[0][1]==null || table.Rows[0][1]==DBNull.Value)?0:double.Parse(table.Rows[0][1].ToString());
            if (Math.Abs(dHaControlArea - 0.0) < 0.0001 || dSqMetersControlArea == 0.0)
            {
                return true;
            }
            // The square-metre total over 10000, minus the hectare sum. For example, 1234567 m²
            // gives 123.46 ha, and against a hectare sum of 123.41 the gap is 0.05.
            double size = Math.Round(Math.Round(dHaControlArea / 10000.0, 2) - dSqMetersControlArea, 2);
            if (Math.Abs(size - 0.0) > 0.001)
            {
                //取得其他行政区的数据
                string sqlstrControlArea = string.Format("select 行政区代码 from {0}  where 描述说明='00' order by 控制面积公顷 desc", extensionTbName);
                DataTable allControlAreaTable = CommApi.GetDataTable(m_statPara.DbConnectionDes, sqlstrControlArea);
                //调整控制面积公顷
                double size2 = Math.Abs(size);
                // A positive gap means the hectare rows sum too low, so they are increased.
                string operator1 = size > 0 ? "+" : "-";
                //按0.01公顷等比例增加或缩减
                int size3 = (int)Math.Round(size2 / 0.01);
                int rowCount = allControlAreaTable.Rows.Count;
                if (rowCount == 0)
                {
                    return true;
                }
                // For example, a 0.05 gap gives 5 steps; over 3 rows the average is 1 and the
                // remainder is 2, so the rows get 0.02, 0.02 and 0.01.
                int remainder = size3 % rowCount;
                int average = size3 / rowCount;
                // When there are fewer steps than rows, only the first size3 rows, taken by
                // descending hectares, get one 0.01 step each.
                if (average == 0)
                {
                    int index = 0;
                    foreach (DataRow row in allControlAreaTable.Rows)
                    {
                        index++;
                        // Single quotes are doubled because the code is spliced into the SQL text.
                        string xzqdm = row[0].ToString().Replace("'", "''");
                        string upSql = string.Format("update {0} set 控制面积公顷 = 控制面积公顷 {1} 0.01 where 描述说明='00' And 行政区代码='{2}'", extensionTbName, operator1, xzqdm);
                        CommApi.ExecuteSQL(m_statPara.DbConnectionDes, upSql, null);
                        if (index == size3)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    double disArea = average * 0.01;
                    double renum = 0.01;
                    int index = 0;
                    foreach (DataRow row in allControlAreaTable.Rows)
                    {
                        index++;
                        string xzqdm = row[0].ToString().Replace("'", "''");
                        double onenum = 0;
                        // Each of the first remainder rows takes one extra step, so the total
                        // adjustment equals size3 steps.
                        if (index <= remainder)
                        {
                            onenum = disArea + renum;
                        }
                        else
                        {
                            onenum = disArea;
                        }
                        string upSql = string.Format("update {0} set 控制面积公顷 = 控制面积公顷 {1} {2} where 描述说明='00' And 行政区代码='{3}'", extensionTbName, operator1, onenum, xzqdm);
                        CommApi.ExecuteSQL(m_statPara.DbConnectionDes, upSql, null);
                    }


                }

            }
            return true;
        }

    }
}
