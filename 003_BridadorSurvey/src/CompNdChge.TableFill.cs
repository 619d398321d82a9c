/*
 * Builds and balances the per-class area rows of the SQLite table BGNCLY_BALANCE_GQ_TBL, where
 * each row is picked by its 类型 column and each detail column holds one class's area. AddNcData
 * reads a one-row spreadsheet range into the HJ cells and the 二调总面积 row, runs the AddNC script,
 * remaps codes through dicDlbm, and then recomputes the group columns and MSDL. AddNMData writes a
 * second one-row range straight into the 三调总面积 row. HandleMj clears negative 三调总面积 cells by moving
 * their amounts into the 减少面积 row and offsetting them against one positive class. Banlance reads
 * the 二调总面积 HJ that AddNcData writes and spreads hundredth-sized differences over the 增加面积 and
 * 减少面积 detail cells. UpdateNdchangeGQ adds a converted-code column to ndchangeGQ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using MapGIS.GeoDataBase;
using Bridador.BaseStat;
using Bridador.DataCheck;
using System.Data.SQLite;
using Bridador.BaseOper;
using System.IO;

namespace Bridador.Survey
{
    public partial class CompNdChge
    {
        #region 平衡处理11

        /// <summary>
        /// 把大于、小于三调数据的二调数据，转为三改增的方式来平差。
        /// </summary>
        /// <param name="sfclsSDDltb"></param>
        /// <param name="sqliteConn"></param>
        private static void Banlance(SFeatureCls sfclsSDDltb, SQLiteConnection sqliteConn)
        {
            // A null feature class or connection ends the method before any query runs, so nothing
            // is balanced or written.
            if (sfclsSDDltb == null || sqliteConn == null)
            {
                return;
            }
            //要处理的地类列表
            List<string> lstHandleDl = new List<string>();
            // These are the detail columns that balancing may change, and HandleMj uses the same
            // list. The group columns D00 to D12 are left out, so a row's HJ is compared only with
            // the sum of these cells. Every name must exist as a column in the table, because the
            // DataRow indexer throws on an unknown column.
            lstHandleDl.Add("D0101");
            lstHandleDl.Add("D0102");
            lstHandleDl.Add("D0103");
            lstHandleDl.Add("D0201");
            lstHandleDl.Add("D0202");
            lstHandleDl.Add("D0203");
            lstHandleDl.Add("D0204");
            lstHandleDl.Add("D0301");
            lstHandleDl.Add("D0302");
            lstHandleDl.Add("D0303");
            lstHandleDl.Add("D0304");
            lstHandleDl.Add("D0305");
            lstHandleDl.Add("D0306");
            lstHandleDl.Add("D0307");
            lstHandleDl.Add("D0401");
            lstHandleDl.Add("D0402");
            lstHandleDl.Add("D0403");
            lstHandleDl.Add("D0404");
            lstHandleDl.Add("D05H1");
            lstHandleDl.Add("D0508");
            lstHandleDl.Add("D0601");
            lstHandleDl.Add("D0602");
            lstHandleDl.Add("D0603");
            lstHandleDl.Add("D0701");
            lstHandleDl.Add("D0702");
            lstHandleDl.Add("D08H1");
            lstHandleDl.Add("D08H2");
            lstHandleDl.Add("D0809");
            lstHandleDl.Add("D0810");
            lstHandleDl.Add("D09");
            lstHandleDl.Add("D1001");
            lstHandleDl.Add("D1002");
            lstHandleDl.Add("D1003");
            lstHandleDl.Add("D1004");
            lstHandleDl.Add("D1005");
            lstHandleDl.Add("D1006");
            lstHandleDl.Add("D1007");
            lstHandleDl.Add("D1008");
            lstHandleDl.Add("D1009");

            lstHandleDl.Add("D1101");
            lstHandleDl.Add("D1102");
            lstHandleDl.Add("D1103");
            lstHandleDl.Add("D1104");
            lstHandleDl.Add("D1105");
            lstHandleDl.Add("D1106");
            lstHandleDl.Add("D1107");
            lstHandleDl.Add("D1108");
            lstHandleDl.Add("D1109");
            lstHandleDl.Add("D1110");
            lstHandleDl.Add("D1201");
            lstHandleDl.Add("D1202");
            lstHandleDl.Add("D1203");
            lstHandleDl.Add("D1204");
            lstHandleDl.Add("D1205");
            lstHandleDl.Add("D1206");
            lstHandleDl.Add("D1207");
            lstHandleDl.Add("MSDL");

            string strLx = "";
            string strSql = "";
            string strHj = "";
            string strPd = "";
            double dPdMj = 0;
            double dHj = 0;
            double dSum = 0;
            double dPc = 0;
            //1、第一步，调整增加和减少数据和二调地类小图斑数据相同。
            //对增加和减少进行二调数据平差       
            strSql = string.Format("select * from BGNCLY_BALANCE_GQ_TBL where  类型 like '增加面积' or 类型 like '减少面积'");

            // The query returns both the 增加面积 and 减少面积 rows. Without wildcards, LIKE matches the
            // exact text. If no such rows exist, the method stops without writing.
            DataTable dt = CommApi.GetDataTable(sqliteConn, strSql);
            if (dt == null || dt.Rows.Count <= 0)
            {
                return;
            }
            //二调总面积
            strSql = string.Format("select * from BGNCLY_BALANCE_GQ_TBL where  类型 like '二调总面积' ");
            // Only the first 二调总面积 row is read; its HJ is the starting total for the projected
            // figure.
            DataTable dt2 = CommApi.GetDataTable(sqliteConn, strSql);
            if (dt2 == null || dt2.Rows.Count <= 0)
            {
                return;
            }

            // If HJ does not parse, TryParse leaves 0, so the projection starts from zero instead
            // of failing.
            string strHj2 = dt2.Rows[0]["HJ"].ToString();
            double dHj2 = 0;
            double dHjJs = 0;
            double.TryParse(strHj2, out dHj2);
            dHjJs = dHj2;
            // The projected total is the second-survey total plus each 增加面积 HJ minus each other
            // row's HJ. For example, 1000 + 30 − 20 = 1010.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strHj = dt.Rows[i]["HJ"].ToString();
                strLx = dt.Rows[i]["类型"].ToString();
                double.TryParse(strHj, out dHj);
                if (strLx == "增加面积")
                {
                    dHjJs += dHj;
                }
                else
                {
                    dHjJs -= dHj;
                }
            }
            //获取三调数据的面积，按此面积平差
            double dSdMj = GetSDMJ(sfclsSDDltb);
            if (dSdMj > 0)
            {
                // The whole gap is added to the 增加面积 HJ. For example, with a feature-class area of
                // 1012.5 and a projection of 1010, a gap of 2.5 turns an HJ of 30 into 32.5. Only
                // the in-memory DataTable changes; the HJ cell in the database is not updated, so
                // the change only moves the target used by the spreading loop below.
                double dPc1 = dSdMj - dHjJs;
                // Any nonzero gap counts here, including tiny floating-point residues.
                if (Math.Abs(dPc1)>0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        strHj = dt.Rows[i]["HJ"].ToString();
                        strLx = dt.Rows[i]["类型"].ToString();
                        double.TryParse(strHj, out dHj);
                        if (strLx == "增加面积")
                        {
                            dt.Rows[i]["HJ"] = dHj + dPc1;
                        }
                    }
                }
                
            }
            // Each row is handled on its own: its class cells are summed, the gap to its HJ is
            // rounded to hundredths, and the gap is handed out one 0.01 step at a time.
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                List<string> lstSql = new List<string>();
                Dictionary<string, double> dicData = new Dictionary<string, double>();
                dSum = 0;
                strHj = dt.Rows[j]["HJ"].ToString();
                strLx = dt.Rows[j]["类型"].ToString();
                double.TryParse(strHj, out dHj);
                for (int i = 0; i < lstHandleDl.Count; i++)
                {
                    // A DBNull cell is not null. It converts to a string that does not parse, so
                    // it is counted as 0.
                    object obj = dt.Rows[j][lstHandleDl[i]];
                    if (obj == null)
                    {
                        continue;
                    }
                    strPd = obj.ToString();
                    double.TryParse(strPd, out dPdMj);
                    // Add throws on a duplicate key, so the class list must not repeat a name.
                    dicData.Add(lstHandleDl[i], dPdMj);
                    dSum += dPdMj;
                }
                //单位
                dPc = dHj - dSum;

                dPc = Math.Round(dPc,2);
                double initPc = dPc;
                // Rows whose rounded gap is below one hundredth are skipped entirely, and none of
                // their cells are rewritten.
                if (Math.Abs(dPc) < 0.01)
                {
                    continue;
                }
                //排序
                var items = from pair in dicData
                            orderby pair.Value descending,pair.Key ascending
                            select pair;
                Dictionary<string, double> myDictionary = items.ToDictionary(p => p.Key, p => p.Value);
                
                // Each pass moves 0.01 into or out of every nonzero class in sorted order until
                // the gap reaches zero. For example, a gap of 0.05 over classes A, B and C gives
                // A, B and C one step each in the first pass, then A and B one more in the second
                // pass.
                while (Math.Abs(dPc) >= 0.01)
                {
                    foreach (KeyValuePair<string, double> par in myDictionary)
                    {
                        if (Math.Abs(dPc) < 0.01)
                        {
                            break;
                        }
                        // Classes that are exactly zero never receive steps, so a class absent
                        // from a row stays absent.
                        if (dicData[par.Key]==0)
                        {
                            continue;
                        }
                        if (dPc > 0)
                        {
                            dicData[par.Key] += 0.01;
                            dPc = Math.Round(dPc - 0.01, 2);
                        }
                        else if (dPc < 0)
                        {
                            dicData[par.Key] -= 0.01;
                            dPc = Math.Round(dPc + 0.01, 2);
                        }
                        else
                        {
                        }
                    }
                    // If a full pass moves nothing because every class is zero, the gap still
                    // equals its starting value and the loop stops. Without this check the while
                    // loop would never end. The cells are then written back unchanged.
                    if (initPc == dPc)
                    {
                        break;
                    }
                }
                // Every class cell of the row is written, changed or not, with the row's 类型 as the
                // filter.
                foreach (KeyValuePair<string, double> par in dicData)
                {
                    strSql = string.Format("update BGNCLY_BALANCE_GQ_TBL set {0} = {1} where 类型='{2}' ", par.Key, par.Value, strLx);
                    lstSql.Add(strSql);
                }
                // The updates for one row are sent together before the next row is processed.
                ExecuteMultiSql(lstSql, sqliteConn);
            }

        }

        /// <summary>
        /// 获取扩展1层的面积属性
        /// </summary>
        /// <param name="sfclsSDDltb"></param>
        /// <returns></returns>
        private static double GetSDMJ(SFeatureCls sfclsSDDltb)
        {
            // A null feature class yields 0, which Banlance reads as "no adjustment".
            if (sfclsSDDltb == null)
            {
                return 0;
            }
            // A negative index means the 图斑面积 field was not found, and the result is 0.
            int nFldIndex = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfclsSDDltb, "图斑面积", false);

            if (nFldIndex < 0)
            {
                return 0;
            }
            double dMj = 0;
            // A forward-only cursor is enough because the records are read once from start to end.
            QueryDef qd = new QueryDef();//定义一查询变量
            qd.CursorType = SetCursorType.ForwardOnly;//设置查询的属性为只读
            RecordSet rs = sfclsSDDltb.Select(qd);//对多边形范围图框层进行查询
            MapGIS.GeoObjects.Att.Record pAttrec = null;
            string strArea = "";
            double dArea = 0;
            // The loop ends as soon as a move fails or the cursor reports BOF or EOF, so an empty
            // class gives a sum of 0.
            for (bool bMove = rs.MoveFirst(); bMove && !rs.IsBOF && !rs.IsEOF; bMove = rs.MoveNext())//对查询结果集进行遍历
            {

                pAttrec = rs.Att;
                //获取该属性中的字段为"图斑面积"属性值
                strArea = pAttrec.GetFldToStr(nFldIndex);
                // Values that fail to parse add 0 rather than stopping the sum.
                double.TryParse(strArea, out dArea);
                dMj += dArea;

            }
            qd.Dispose();
            rs.Dispose();
            // The sum is divided by 10000 and rounded to two places. For example, 123456 becomes
            // 12.35.
            dMj = Math.Round(dMj/10000, 2);
            return dMj;
        }
        #endregion

        #region 平衡处理2
        /// <summary>
        /// Moves negative cells of the 三调总面积 row into the 减少面积 row. The combined deficit is then
        /// offset against a single positive class, and the group columns are recomputed. Nothing is
        /// written unless one class can absorb the whole deficit.
        /// </summary>
        private static void HandleMj(SQLiteConnection sqliteConn)
        {
            //要处理的地类列表
            List<string> lstHandleDl = new List<string>();
            lstHandleDl.Add("D0101");
            lstHandleDl.Add("D0102");
            lstHandleDl.Add("D0103");
            lstHandleDl.Add("D0201");
            lstHandleDl.Add("D0202");
            lstHandleDl.Add("D0203");
            lstHandleDl.Add("D0204");
            lstHandleDl.Add("D0301");
            lstHandleDl.Add("D0302");
            lstHandleDl.Add("D0303");
            lstHandleDl.Add("D0304");
            lstHandleDl.Add("D0305");
            lstHandleDl.Add("D0306");
            lstHandleDl.Add("D0307");
            lstHandleDl.Add("D0401");
            lstHandleDl.Add("D0402");
            lstHandleDl.Add("D0403");
            lstHandleDl.Add("D0404");
            lstHandleDl.Add("D05H1");
            lstHandleDl.Add("D0508");
            lstHandleDl.Add("D0601");
            lstHandleDl.Add("D0602");
            lstHandleDl.Add("D0603");
            lstHandleDl.Add("D0701");
            lstHandleDl.Add("D0702");
            lstHandleDl.Add("D08H1");
            lstHandleDl.Add("D08H2");
            lstHandleDl.Add("D0809");
            lstHandleDl.Add("D0810");
            lstHandleDl.Add("D09");
            lstHandleDl.Add("D1001");
            lstHandleDl.Add("D1002");
            lstHandleDl.Add("D1003");
            lstHandleDl.Add("D1004");
            lstHandleDl.Add("D1005");
            lstHandleDl.Add("D1006");
            lstHandleDl.Add("D1007");
            lstHandleDl.Add("D1008");
            lstHandleDl.Add("D1009");

            lstHandleDl.Add("D1101");
            lstHandleDl.Add("D1102");
            lstHandleDl.Add("D1103");
            lstHandleDl.Add("D1104");
            lstHandleDl.Add("D1105");
            lstHandleDl.Add("D1106");
            lstHandleDl.Add("D1107");
            lstHandleDl.Add("D1108");
            lstHandleDl.Add("D1109");
            lstHandleDl.Add("D1110");
            lstHandleDl.Add("D1201");
            lstHandleDl.Add("D1202");
            lstHandleDl.Add("D1203");
            lstHandleDl.Add("D1204");
            lstHandleDl.Add("D1205");
            lstHandleDl.Add("D1206");
            lstHandleDl.Add("D1207");
            lstHandleDl.Add("MSDL");

            string strHj = "";
            double dHj = 0;
            double dPc = 0;
            string strSql = "";

            // This is the 类型 value of the row that receives the reductions in the generated SQL.
            string strJslx = "减少面积";
            string strZECSMJ = "";
            double dStapc = 0;

            // Two update lists are kept: one for the 减少面积 row and one for the 三调总面积 row. Both run
            // only at the end, so an early return writes nothing.
            List<string> lstDlJsmjSql = new List<string>();
            List<string> lstZeCgSql = new List<string>();
            //四调数据三调数据变化大的情况预先处理，
            //取四调多余的去平衡减少面积。如2处理之后的四调减少面积分别如下101:1,203:5,401:10 
            //此时四调多了16分，则以过此16个分去平衡减少面积项，此时101:0,203:0,401:0。
            
            strSql = string.Format("select * from BGNCLY_BALANCE_GQ_TBL where  类型 like '三调总面积' ");
            // Only row 0 of each result is used below.
            DataTable dt = CommApi.GetDataTable(sqliteConn, strSql);

            strSql = string.Format("select * from BGNCLY_BALANCE_GQ_TBL where  类型 like '减少面积' ");
            DataTable dt1 = CommApi.GetDataTable(sqliteConn, strSql);

            if (dt == null || dt.Rows.Count <= 0)
            {
                return;


            }
            if (dt1 == null || dt1.Rows.Count <= 0)
            {
                return;
            }
            // This holds the positive 三调总面积 classes that also have a positive 减少面积 value; they are
            // the candidates for absorbing the deficit.
            Dictionary<string, double> dicPcTmp = new Dictionary<string, double>();
            //把二调多出来的不同的面积，在减少面积此地类减去此多出来的面积，把四调多出来的面积在减少面积此地类增加此部分面积。
            for (int i = 0; i < lstHandleDl.Count; i++)
            {
                object obj = dt.Rows[0][lstHandleDl[i]];
                if (obj == null)
                {
                    continue;
                }
                strHj = obj.ToString();
                double.TryParse(strHj, out dHj);
                strZECSMJ = "";
                dStapc = 0;
                object objZECS = dt1.Rows[0][lstHandleDl[i]];
                if (objZECS != null)
                {
                    strZECSMJ = objZECS.ToString();
                    double.TryParse(strZECSMJ, out dStapc);
                }
                // A negative cell is cleared. For example, D0101 = −1 reduces 减少面积 D0101 by 1,
                // sets the 三调 cell to 0, and adds −1 to the deficit. Cells of −1, −5 and −10 give
                // a deficit of −16.
                if (dHj < 0)
                {
                    dPc += dHj;
                    lstDlJsmjSql.Add(string.Format("update BGNCLY_BALANCE_GQ_TBL set {0} = {0}-{1} where 类型='{2}' ", lstHandleDl[i], Math.Abs(dHj), strJslx));
                    dHj = 0;
                    lstZeCgSql.Add(string.Format("update BGNCLY_BALANCE_GQ_TBL set {0} = {1} where 类型='{2}' ", lstHandleDl[i], 0, "三调总面积"));

                }
                else if (dHj > 0)
                {
                    // A positive cell becomes a candidate only when its 减少面积 value is above zero;
                    // cells that are exactly zero are ignored.
                    if (dStapc > 0)
                    {
                        dicPcTmp.Add(lstHandleDl[i], dHj);
                    }
                    continue;
                }
                else
                {
                }
            }
            // When no cell was negative, the method returns without executing any statement.
            if (dPc >= 0)
            {
                return;
            }
            // Candidates are sorted largest first, with ties broken by code, so the biggest class
            // is tried first.
            var items = from pair in dicPcTmp
                        orderby pair.Value descending,pair.Key ascending
                        select pair;
            Dictionary<string, double> myDictionary = items.ToDictionary(p => p.Key, p => p.Value);

            foreach (KeyValuePair<string, double> par in myDictionary)
            {
                // The first candidate that can cover the whole deficit takes all of it; the
                // deficit is never split. For example, with a deficit of −16 and candidates of 20
                // and 12, the 20 class gets +16 in 减少面积 and −16 in 三调总面积.
                if (par.Value + dPc < 0)
                {
                    continue;
                }
                else
                {
                    lstDlJsmjSql.Add(string.Format("update BGNCLY_BALANCE_GQ_TBL set {0} = {0}+{1} where 类型='{2}' ", par.Key, Math.Abs(dPc), strJslx));
                    lstZeCgSql.Add(string.Format("update BGNCLY_BALANCE_GQ_TBL set {0} = {0}-{1} where 类型='{2}' ", par.Key, Math.Abs(dPc), "三调总面积"));
                    dPc = 0;
                    break;
                }
            }
            // If no single candidate could cover the deficit, both queued lists are dropped and
            // nothing is written.
            if (dPc < 0)
            {
                return ;
            }
            // The 减少面积 updates run before the 三调总面积 updates.
            ExecuteMultiSql(lstDlJsmjSql, sqliteConn);
            ExecuteMultiSql(lstZeCgSql, sqliteConn);

            lstZeCgSql.Clear();
            //改变四调总面积
            strSql = "update BGNCLY_BALANCE_GQ_TBL set D00   =D0303+D0304+D0306+D0402+D0603+D1105+D1106+D1108,";
            strSql += "D01   =D0101 +D0102 +D0103,";
            strSql += "D02   =D0201+D0202+D0203+D0204,";
            strSql += "D03   =D0301+D0302+D0305+D0307,";
            strSql += "D04   =D0401+D0403+D0404,";
            strSql += "D05   =D05H1+D0508,";
            strSql += "D06   =D0601+D0602,";
            strSql += "D07   =D0701+D0702,";
            strSql += "D08   =D08H1+D08H2+D0809 +D0810,";
            strSql += "D10   =D1001 +D1002+D1003 +D1004 +D1005+D1006+D1007+D1008+D1009,";
            strSql += "D11   =D1101+D1102 +D1103 +D1104 +D1107+D1109+D1110,";
            strSql += "D12   =D1201 +D1202 +D1203+D1204+D1205 +D1206 +D1207 where 类型='减少面积' or 类型='三调总面积' ";
            lstZeCgSql.Add(strSql);
            ExecuteMultiSql(lstZeCgSql, sqliteConn);
            
            
        }
        #endregion

        #region 处理年初数据


        /// <summary>
        /// 处理年初数据
        /// </summary>
        /// <param name="strEjflPath"></param>
        /// <param name="sqliteConn"></param>
        /// <param name="dicDlbm"></param>
        private static bool AddNcData(string strEjflPath, SQLiteConnection sqliteConn, Dictionary<string, string> dicDlbm)
        {
            // Returns false when the file is missing or either argument is null.
            if (!File.Exists(strEjflPath)||sqliteConn == null || dicDlbm == null)
            {
                return false;
            }

            // The range C6:AV6 of the named sheet is read. If the call with 1 as the last argument
            // gives null, it is tried once more with 0.
            DataTable dt = FileRangeToDataTable(strEjflPath, "农村土地利用现状二级分类面积汇总表", "C6", "AV6", 1);
            if (dt == null)
            {
                dt = FileRangeToDataTable(strEjflPath, "农村土地利用现状二级分类面积汇总表", "C6", "AV6", 0);
                if (dt == null)
                {
                    DebugTool.yDebugStrTime("获取年初表格数据失败！");
                    return false;
                }
            }
            int nrow = dt.Rows.Count;
            int ncol = dt.Columns.Count;
            // The range must be exactly one row by 46 columns; C is column 3 and AV is column 48,
            // and 48 − 3 + 1 = 46.
            if (nrow != 1 || ncol != 46)
            {
                return false;
            }
            Dictionary<string, double> dicTmp = new Dictionary<string, double>();
            // Keys follow the column order of the range. Keys of four characters, such as D01, are
            // group totals, and longer keys are their sub-classes. The loops below index lsZbm by
            // position, so they rely on Keys listing entries in the order they were added.
            dicTmp.Add("D01", GetCellValue(dt, 0, 0));
            dicTmp.Add("D011", GetCellValue(dt, 0, 1));
            dicTmp.Add("D012", GetCellValue(dt, 0, 2));
            dicTmp.Add("D013", GetCellValue(dt, 0, 3));
            dicTmp.Add("D02", GetCellValue(dt, 0, 4));
            dicTmp.Add("D021", GetCellValue(dt, 0, 5));
            dicTmp.Add("D022", GetCellValue(dt, 0, 6));
            dicTmp.Add("D023", GetCellValue(dt, 0, 7));
            dicTmp.Add("D03", GetCellValue(dt, 0, 8));
            dicTmp.Add("D031", GetCellValue(dt, 0, 9));
            dicTmp.Add("D032", GetCellValue(dt, 0, 10));
            dicTmp.Add("D033", GetCellValue(dt, 0, 11));
            dicTmp.Add("D04", GetCellValue(dt, 0, 12));
            dicTmp.Add("D041", GetCellValue(dt, 0, 13));
            dicTmp.Add("D042", GetCellValue(dt, 0, 14));
            dicTmp.Add("D043", GetCellValue(dt, 0, 15));
            dicTmp.Add("D20", GetCellValue(dt, 0, 16));
            dicTmp.Add("D201", GetCellValue(dt, 0, 17));
            dicTmp.Add("D202", GetCellValue(dt, 0, 18));
            dicTmp.Add("D203", GetCellValue(dt, 0, 19));
            dicTmp.Add("D204", GetCellValue(dt, 0, 20));
            dicTmp.Add("D205", GetCellValue(dt, 0, 21));
            dicTmp.Add("D10", GetCellValue(dt, 0, 22));
            dicTmp.Add("D101", GetCellValue(dt, 0, 23));
            dicTmp.Add("D102", GetCellValue(dt, 0, 24));
            dicTmp.Add("D104", GetCellValue(dt, 0, 25));
            dicTmp.Add("D105", GetCellValue(dt, 0, 26));
            dicTmp.Add("D106", GetCellValue(dt, 0, 27));
            dicTmp.Add("D107", GetCellValue(dt, 0, 28));
            dicTmp.Add("D11", GetCellValue(dt, 0, 29));
            dicTmp.Add("D111", GetCellValue(dt, 0, 30));
            dicTmp.Add("D112", GetCellValue(dt, 0, 31));
            dicTmp.Add("D113", GetCellValue(dt, 0, 32));
            dicTmp.Add("D114", GetCellValue(dt, 0, 33));
            dicTmp.Add("D115", GetCellValue(dt, 0, 34));
            dicTmp.Add("D116", GetCellValue(dt, 0, 35));
            dicTmp.Add("D117", GetCellValue(dt, 0, 36));
            dicTmp.Add("D118", GetCellValue(dt, 0, 37));
            dicTmp.Add("D119", GetCellValue(dt, 0, 38));
            dicTmp.Add("D12", GetCellValue(dt, 0, 39));
            dicTmp.Add("D122", GetCellValue(dt, 0, 40));
            dicTmp.Add("D123", GetCellValue(dt, 0, 41));
            dicTmp.Add("D124", GetCellValue(dt, 0, 42));
            dicTmp.Add("D125", GetCellValue(dt, 0, 43));
            dicTmp.Add("D126", GetCellValue(dt, 0, 44));
            dicTmp.Add("D127", GetCellValue(dt, 0, 45));
            //更新左边数据库中三调总面积的各地类的变更数据
            double dHj = 0;
            string strSql = "";
            List<string> lstSql = new List<string>();
            List<string> lsZbm = dicTmp.Keys.ToList();
            // For every key, the HJ of the row whose 类型 equals that key is set, for example the
            // row 'D011'. Only four-character keys are summed, so the eight group totals from D01
            // to D12 make up dHj.
            for (int i = 0; i < 46; i++)
            {
                if (lsZbm[i].Length==4)//一级地类
                {
                    dHj += dicTmp[lsZbm[i]];
                }
                strSql = string.Format(" update BGNCLY_BALANCE_GQ_TBL set HJ={0} where 类型='{1}' ", dicTmp[lsZbm[i]], lsZbm[i]);
                lstSql.Add(strSql);
            }
            // The 二调总面积 HJ becomes the sum of those group totals.
            strSql = string.Format(" update BGNCLY_BALANCE_GQ_TBL set HJ={0} where 类型='二调总面积' ", dHj);
            lstSql.Add(strSql);

            ExecuteMultiSql(lstSql, sqliteConn);

            // The statements from the AddNC script run after the HJ updates, so they can see the
            // new values.
            ExecuteMultiSql(GetSql("AddNC"), sqliteConn);

            lstSql.Clear();

            //地类编码转换，然后更新表“BGNCLY_BALANCE_GQ_TBL”二调总面积项中的面积项
            string strDl = "";
            string strDl1 = "";
            // A single UPDATE of the 二调总面积 row is built. A key without its leading D is looked up
            // in dicDlbm; for example, "D011" looks up "011", and the value lands in column "D"
            // plus the mapped code. Codes that are not mapped, or that map to "0000", are skipped.
            strSql = string.Format(" update BGNCLY_BALANCE_GQ_TBL set ");
            for (int i = 0; i < 46; i++)
            {
                strDl = lsZbm[i].Substring(1);
                if (!dicDlbm.ContainsKey(strDl))
                {
                    continue;
                }
                strDl1 = dicDlbm[strDl];
                if (strDl1=="0000")
                {
                    continue;
                }
                strSql += string.Format(" {0}={1},", "D" + strDl1, dicTmp[lsZbm[i]]);
            }
            if (strSql.Length>1)
            {
                // The trailing comma is dropped before the WHERE clause is added.
                strSql = strSql.Substring(0, strSql.Length - 1)+" where 类型='二调总面积' ";
                lstSql.Add(strSql);
            }
            ExecuteMultiSql(lstSql, sqliteConn);
            lstSql.Clear();
            //改变四调总面积
            strSql = "update BGNCLY_BALANCE_GQ_TBL set D00   =D0303+D0304+D0306+D0402+D0603+D1105+D1106+D1108,";
            strSql += "D01   =D0101 +D0102 +D0103,";
            strSql += "D02   =D0201+D0202+D0203+D0204,";
            strSql += "D03   =D0301+D0302+D0305+D0307,";
            strSql += "D04   =D0401+D0403+D0404,";
            strSql += "D05   =D05H1+D0508,";
            strSql += "D06   =D0601+D0602,";
            strSql += "D07   =D0701+D0702,";
            strSql += "D08   =D08H1+D08H2+D0809 +D0810,";
            strSql += "D10   =D1001 +D1002+D1003 +D1004 +D1005+D1006+D1007+D1008+D1009,";
            strSql += "D11   =D1101+D1102 +D1103 +D1104 +D1107+D1109+D1110,";
            strSql += "D12   =D1201 +D1202 +D1203+D1204+D1205 +D1206 +D1207 where 类型='二调总面积' ";
            lstSql.Add(strSql);
            ExecuteMultiSql(lstSql, sqliteConn);
            lstSql.Clear();

            //根据已知的一级地类，算出其他地类
            strSql = string.Format("update BGNCLY_BALANCE_GQ_TBL set MSDL=HJ-(D00+D01+D02+D03+D04+D05+D06+D07+D08+D09+D10+D11+D12) where 类型='二调总面积' ");
            lstSql.Add(strSql);
            ExecuteMultiSql(lstSql, sqliteConn);
            return true;
        }
        #endregion

        #region 处理年末数据


        /// <summary>
        /// 处理年末数据
        /// </summary>
        /// <param name="strXzflPath"></param>
        /// <param name="sqliteConn"></param>
        private static bool AddNMData(string strXzflPath, SQLiteConnection sqliteConn)
        {
            // Returns false when the file is missing or the connection is null.
            if (!File.Exists(strXzflPath)|| sqliteConn == null)
            {
                return false;
            }


            // The range C5:BS5 of the sheet Page1 is read. If the call with 1 as the last argument
            // gives null, it is tried once more with 0.
            DataTable dt = FileRangeToDataTable(strXzflPath, "Page1", "C5", "BS5", 1);
            if (dt == null)
            {
                dt = FileRangeToDataTable(strXzflPath, "Page1", "C5", "BS5", 0);
                if (dt == null)
                {
                    DebugTool.yDebugStrTime("获取年末表格数据失败！");
                    return false;
                }
            }
            int nrow = dt.Rows.Count;
            int ncol = dt.Columns.Count;
            // The range must be one row by 69 columns; C is column 3 and BS is column 71, and 71 −
            // 3 + 1 = 69.
            if (nrow != 1 || ncol != 69)
            {
                return false;
            }
            Dictionary<string, double> dicTmp = new Dictionary<string, double>();
            // Keys are the table's own column names in spreadsheet order, HJ first, so each value
            // can go straight into the column of the same name.
            dicTmp.Add("HJ", GetCellValue(dt, 0, 0));
            dicTmp.Add("D00", GetCellValue(dt, 0, 1));
            dicTmp.Add("D0303", GetCellValue(dt, 0, 2));
            dicTmp.Add("D0304", GetCellValue(dt, 0, 3));
            dicTmp.Add("D0306", GetCellValue(dt, 0, 4));
            dicTmp.Add("D0402", GetCellValue(dt, 0, 5));
            dicTmp.Add("D0603", GetCellValue(dt, 0, 6));
            dicTmp.Add("D1105", GetCellValue(dt, 0, 7));
            dicTmp.Add("D1106", GetCellValue(dt, 0, 8));
            dicTmp.Add("D1108", GetCellValue(dt, 0, 9));
            dicTmp.Add("D01", GetCellValue(dt, 0, 10));
            dicTmp.Add("D0101", GetCellValue(dt, 0, 11));
            dicTmp.Add("D0102", GetCellValue(dt, 0, 12));
            dicTmp.Add("D0103", GetCellValue(dt, 0, 13));
            dicTmp.Add("D02", GetCellValue(dt, 0, 14));
            dicTmp.Add("D0201", GetCellValue(dt, 0, 15));
            dicTmp.Add("D0202", GetCellValue(dt, 0, 16));
            dicTmp.Add("D0203", GetCellValue(dt, 0, 17));
            dicTmp.Add("D0204", GetCellValue(dt, 0, 18));
            dicTmp.Add("D03", GetCellValue(dt, 0, 19));
            dicTmp.Add("D0301", GetCellValue(dt, 0, 20));
            dicTmp.Add("D0302", GetCellValue(dt, 0, 21));
            dicTmp.Add("D0305", GetCellValue(dt, 0, 22));
            dicTmp.Add("D0307", GetCellValue(dt, 0, 23));
            dicTmp.Add("D04", GetCellValue(dt, 0, 24));
            dicTmp.Add("D0401", GetCellValue(dt, 0, 25));
            dicTmp.Add("D0403", GetCellValue(dt, 0, 26));
            dicTmp.Add("D0404", GetCellValue(dt, 0, 27));
            dicTmp.Add("D05", GetCellValue(dt, 0, 28));
            dicTmp.Add("D05H1", GetCellValue(dt, 0, 29));
            dicTmp.Add("D0508", GetCellValue(dt, 0, 30));
            dicTmp.Add("D06", GetCellValue(dt, 0, 31));
            dicTmp.Add("D0601", GetCellValue(dt, 0, 32));
            dicTmp.Add("D0602", GetCellValue(dt, 0, 33));
            dicTmp.Add("D07", GetCellValue(dt, 0, 34));
            dicTmp.Add("D0701", GetCellValue(dt, 0, 35));
            dicTmp.Add("D0702", GetCellValue(dt, 0, 36));
            dicTmp.Add("D08", GetCellValue(dt, 0, 37));
            dicTmp.Add("D08H1", GetCellValue(dt, 0, 38));
            dicTmp.Add("D08H2", GetCellValue(dt, 0, 39));
            dicTmp.Add("D0809", GetCellValue(dt, 0, 40));
            dicTmp.Add("D0810", GetCellValue(dt, 0, 41));
            dicTmp.Add("D09", GetCellValue(dt, 0, 42));
            dicTmp.Add("D10", GetCellValue(dt, 0, 43));
            dicTmp.Add("D1001", GetCellValue(dt, 0, 44));
            dicTmp.Add("D1002", GetCellValue(dt, 0, 45));
            dicTmp.Add("D1003", GetCellValue(dt, 0, 46));
            dicTmp.Add("D1004", GetCellValue(dt, 0, 47));
            dicTmp.Add("D1005", GetCellValue(dt, 0, 48));
            dicTmp.Add("D1006", GetCellValue(dt, 0, 49));
            dicTmp.Add("D1007", GetCellValue(dt, 0, 50));
            dicTmp.Add("D1008", GetCellValue(dt, 0, 51));
            dicTmp.Add("D1009", GetCellValue(dt, 0, 52));
            dicTmp.Add("D11", GetCellValue(dt, 0, 53));
            dicTmp.Add("D1101", GetCellValue(dt, 0, 54));
            dicTmp.Add("D1102", GetCellValue(dt, 0, 55));
            dicTmp.Add("D1103", GetCellValue(dt, 0, 56));
            dicTmp.Add("D1104", GetCellValue(dt, 0, 57));
            dicTmp.Add("D1107", GetCellValue(dt, 0, 58));
            dicTmp.Add("D1109", GetCellValue(dt, 0, 59));
            dicTmp.Add("D1110", GetCellValue(dt, 0, 60));
            dicTmp.Add("D12", GetCellValue(dt, 0, 61));
            dicTmp.Add("D1201", GetCellValue(dt, 0, 62));
            dicTmp.Add("D1202", GetCellValue(dt, 0, 63));
            dicTmp.Add("D1203", GetCellValue(dt, 0, 64));
            dicTmp.Add("D1204", GetCellValue(dt, 0, 65));
            dicTmp.Add("D1205", GetCellValue(dt, 0, 66));
            dicTmp.Add("D1206", GetCellValue(dt, 0, 67));
            dicTmp.Add("D1207", GetCellValue(dt, 0, 68));

            string strSql = "";
            List<string> lstSql = new List<string>();
            List<string> lsZbm = dicTmp.Keys.ToList();

            string strDl = "";

            {
                // One UPDATE writes all 69 values, HJ and group totals included, into the 三调总面积
                // row as read from the sheet. No totals are recomputed here.
                strSql = string.Format("update BGNCLY_BALANCE_GQ_TBL set ");
                for (int i = 0; i < 69; i++)
                {
                    strDl = lsZbm[i];
                    strSql += string.Format(" {0}={1},", strDl, dicTmp[lsZbm[i]]);
                }
                if (strSql.Length > 1)
                {
                    strSql = strSql.Substring(0, strSql.Length - 1) + " where 类型='三调总面积' ";
                    lstSql.Add(strSql);
                }
                ExecuteMultiSql(lstSql, sqliteConn);
            }
            return true;
        }

        #endregion

        #region 变更用地衔接11

        /// <summary>
        /// 将二调转三调数据从业务库中导入的原始的ndchange表读出，对其中为缺的地类进行地类名称转换。
        /// </summary>
        /// <param name="sqliteConn"></param>
        /// <param name="dicDlbm"></param>
        private static void UpdateNdchangeGQ(SQLiteConnection sqliteConn, Dictionary<string, string> dicDlbm)
        {
            if (sqliteConn == null || dicDlbm == null)
            {
                return;
            }
            string strSql = "";
            List<string> lsSql = new List<string>();
            // This adds the column that holds the converted code. Existing rows start with NULL in
            // it.
            strSql = string.Format("ALTER TABLE ndchangeGQ ADD 变更前地类编码0  varchar(255) ");
            lsSql.Add(strSql);
            ExecuteMultiSql(lsSql, sqliteConn);
            lsSql.Clear();
            // Each mapping fills the new column wherever the old code matches. Single quotes are
            // doubled so that values stay literal, and a null mapped value is written as an empty
            // string. Rows whose code has no mapping keep NULL.
            foreach (KeyValuePair<string, string> par in dicDlbm)
            {
                strSql = string.Format("update ndchangeGQ set 变更前地类编码0='{0}' where 变更前地类编码='{1}' ", (par.Value ?? "").Replace("'", "''"), par.Key.Replace("'", "''"));
                lsSql.Add(strSql);
            }

            ExecuteMultiSql(lsSql, sqliteConn);

        }

        #endregion

        #region 辅助方法
        /// <summary>
        /// 获取指定行列的值
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="nRow"></param>
        /// <param name="nCol"></param>
        /// <returns></returns>
        private static double GetCellValue(DataTable dt, int nRow, int nCol)
        {
            // The method returns 0 for a null table, a negative index, an out-of-range cell or an
            // unparseable value. A 0 result therefore cannot be told apart from a missing value.
            double dValue = 0;
            if (dt == null)
                return 0;
            if (nRow < 0 || nCol < 0)
                return 0;
            if (dt.Rows.Count > nRow && dt.Columns.Count > nCol)
            {
                // A DBNull cell passes the null check but does not parse, so it gives 0.
                object obj = dt.Rows[nRow][nCol];
                if (obj != null)
                {

                    string tmpName = obj.ToString();
                    double.TryParse(tmpName, out dValue);
                }
            }
            else
            {
                return 0;
            }
            return dValue;
        }

        /// <summary>
        /// 获取多条Sql语句
        /// </summary>
        /// <param name="strSqlName"></param>
        /// <returns></returns>
        private static List<string> GetSql(string strSqlName)
        {

            List<string> lsSql = new List<string>();

            // For the name "AddNC", the file read is CommSurvey\Template\SQL\AddNC.txt under the
            // main config path.
            string mainConfigPath = BaseOperate.GetMainConfigPath();
            string sqlPath = string.Format(@"{0}\CommSurvey\Template\SQL\{1}.txt", mainConfigPath, strSqlName);
            if (!File.Exists(sqlPath))
            {
                // A missing script file gives null rather than an empty list.
                return null;
            }
            string strLine = "";
            string strSql = "";
            // The file is read in the system's default encoding. Lines are joined with spaces, so
            // one statement can span several lines.
            StreamReader sr = new StreamReader(sqlPath, Encoding.Default);
            while (sr.Peek() > -1)
            {
                strLine = sr.ReadLine();
                strSql += strLine + " ";
            }

            // The text is split on every semicolon, and the piece after the last one is kept as
            // well. For example, "a; b;" gives "a", " b" and " ". A semicolon inside a quoted
            // literal would also split.
            lsSql = strSql.Split(';').ToList();
            return lsSql;
        }
        #endregion
    }
}
