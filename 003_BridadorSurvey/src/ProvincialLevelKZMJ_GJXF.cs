/*
 * Reads and rewrites the KZMJ_GJXFSJXZQ table of provincial area figures. GetProLevelKZMJByDB
 * selects the rows with the three area columns renamed to the (平米) aliases.
 * GetProLevelKZMJForInsert reads a DataTable by those alias names, validates each row and builds
 * models. BolInsertValueToDB then empties the table and inserts that list. ConnectDB must run
 * before DeleteFromDB or BolInsertValueToDB, since both use m_oleDbCon, and DisConnectDB closes it
 * afterwards.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using Bridador.BaseOper;
using System.Windows.Forms;
using Bridador.DataCheck;

namespace Bridador.Survey
{
    public class ProvincialLevelKZMJ_GJXF
    {
        /// <summary>
        /// Stays null until ConnectDB runs. DeleteFromDB and BolInsertValueToDB call
        /// BeginTransaction on it outside their try blocks, so they throw if ConnectDB was not
        /// called first.
        /// </summary>
        private OleDbConnection m_oleDbCon = null;
        public const string DATEYEAR = "年度";
        public const string SJCODE = "省级行政区代码";
        public const string TOTALAREA = "省级行政区总面积";
        public const string TOTALAREALD = "省级行政区陆地总面积";
        public const string TOTALAREAHD = "省级行政区海岛总面积";
        /// <summary>
        /// The _PM names are only column aliases, used in query results and in the DataTable a
        /// caller hands back; they are not stored column names.
        /// </summary>
        public const string TOTALAREA_PM = "省级行政区总面积(平米)";
        public const string TOTALAREALD_PM = "省级行政区陆地总面积(平米)";
        public const string TOTALAREAHD_PM = "省级行政区海岛总面积(平米)";
        public const string KZMJ_GJXFSJXZQ = "KZMJ_GJXFSJXZQ";

        public void ConnectDB()
        {
            string strConn = BaseDb.acGetSysDBConnectString();
            m_oleDbCon = new OleDbConnection(strConn);
            // If Open throws, m_oleDbCon is still assigned but not open.
            m_oleDbCon.Open();
        }
        public void DisConnectDB()
        {
            // Does nothing when ConnectDB never ran or the connection is already closed.
            if (m_oleDbCon != null)
            {
                if (m_oleDbCon.State == ConnectionState.Open)
                {
                    m_oleDbCon.Close();
                }
            }
        }
        public bool DeleteFromDB()
        {
            bool isSuccess = false;

            // No WHERE clause, so every row is removed regardless of year or code.
            string strSql = string.Format("delete from {0}", KZMJ_GJXFSJXZQ);
            OleDbCommand cmd = new OleDbCommand(strSql, m_oleDbCon);
            OleDbTransaction t = m_oleDbCon.BeginTransaction();
            // If ExecuteNonQuery throws, Commit is skipped, the message is logged and false is
            // returned.
            try
            {
                cmd.Transaction = t;
                cmd.ExecuteNonQuery();
                t.Commit();

                isSuccess = true;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime(ex.Message);
                isSuccess = false;
            }
            finally
            {
                if (t != null)
                {
                    t.Dispose();
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                }
            }
            return isSuccess;
        }
        public bool BolInsertValueToDB(List<ProLevelKZMJMoudle> lstproLevel)
        {
            bool isSucess = false;

            // The delete commits in its own transaction before any insert starts. If an insert
            // later fails, the table stays empty and the old rows are not restored.
            bool isClearSucess = DeleteFromDB();

            if (isClearSucess)
            {
                bool isHaveRecord = false;
                // An empty list still leaves the table cleared, yet the method returns false.
                if (lstproLevel.Count > 0)
                {
                    isHaveRecord = true;
                }

                if (isHaveRecord)
                {
                    string strSql = null;

                    // One transaction covers every row, and Commit is reached only after all
                    // inserts succeed.
                    OleDbTransaction t = m_oleDbCon.BeginTransaction();
                    OleDbCommand cmd = new OleDbCommand(strSql, m_oleDbCon);
                    cmd.Transaction = t;
                    try
                    {
                        //全行政区
                        foreach (ProLevelKZMJMoudle proLMoudle in lstproLevel)
                        {
                            // OleDb binds ? placeholders by position and ignores the @p names. The
                            // AddWithValue calls must therefore follow the column order: year,
                            // code, land, island, total.
                            strSql = string.Format("insert into {0} ({1},{2},{3},{4},{5}) values(?,?,?,?,?);",
                                 KZMJ_GJXFSJXZQ, DATEYEAR, SJCODE, TOTALAREALD, TOTALAREAHD, TOTALAREA
                                 );
                            cmd.CommandText = strSql;
                            // The same command is reused for each row, so the previous row's
                            // parameters are cleared first.
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@p1", (object)proLMoudle.Date_Year ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@p2", (object)proLMoudle.SjCode ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@p3", proLMoudle.TotalArea_LD);
                            cmd.Parameters.AddWithValue("@p4", proLMoudle.TotalArea_HD);
                            cmd.Parameters.AddWithValue("@p5", proLMoudle.TotalArea);
                            cmd.ExecuteNonQuery();
                        }
                        t.Commit();

                        isSucess = true;
                    }
                    catch (Exception ex)
                    {
                        DebugTool.yDebugStrTime(ex.Message);
                        isSucess = false;
                    }
                    finally
                    {
                        if (t != null)
                        {
                            t.Dispose();
                        }
                        if (cmd != null)
                        {
                            cmd.Dispose();
                        }
                    }
                }
                else
                {
                    isSucess = false;
                }
            }
            else
            {
                isSucess = false;
            }


            return isSucess;
        }
        /// <summary>
        /// 取省级管制区数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetProLevelKZMJByDB()
        {
            DataTable dt = new DataTable();
            // Produces, for example, select 年度,省级行政区代码,省级行政区陆地总面积 as [省级行政区陆地总面积(平米)],… from
            // KZMJ_GJXFSJXZQ. The aliases are bracketed because they contain parentheses.
            string sqlStr = string.Format("select {0},{1},{2} as [{3}],{4} as [{5}],{6} as [{7}] from {8}",
                DATEYEAR, SJCODE,
                TOTALAREALD, TOTALAREALD_PM, 
                TOTALAREAHD, TOTALAREAHD_PM, 
                TOTALAREA, TOTALAREA_PM
                , KZMJ_GJXFSJXZQ
                );
            // Does not use m_oleDbCon and closes its own object once the query is done.
            CBaseOleDb myOleDb = new CBaseOleDb(KZMJ_GJXFSJXZQ);
            try
            {
                DataSet ds = myOleDb.GetDataSetBySql(sqlStr);
                // Returns an empty table when no DataSet or no table comes back, and null on an
                // exception, so callers must handle both cases.
                if (ds != null)
                {
                    int tbNums = ds.Tables.Count;
                    if (tbNums > 0)
                    {
                        dt = ds.Tables[0];
                    }
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime(ex.Message);
                dt = null;
            }
            if (myOleDb != null)
            {
                myOleDb.Close();
            }
            return dt;
        }
        /// <summary>
        /// Reads DATEYEAR, SJCODE and the _PM alias columns, so dt needs the shape
        /// GetProLevelKZMJByDB returns. The first invalid row shows a message and returns null, so
        /// no partial list is ever returned. An empty table yields an empty list.
        /// </summary>
        public List<ProLevelKZMJMoudle> GetProLevelKZMJForInsert(DataTable dt)
        {
            List<ProLevelKZMJMoudle> lstProLevel = new List<ProLevelKZMJMoudle>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProLevelKZMJMoudle proLevelKZMJMoudle = new ProLevelKZMJMoudle();
                object date_Year = dt.Rows[i][DATEYEAR];
                object sjCode = dt.Rows[i][SJCODE];
                object totalArea_LD = dt.Rows[i][TOTALAREALD_PM];
                object totalArea_HD = dt.Rows[i][TOTALAREAHD_PM];
                object totalArea = dt.Rows[i][TOTALAREA_PM];
                int tipRow = i + 1;
                string tipRowStr = tipRow.ToString();
                // A blank cell comes back as DBNull rather than null and passes this check. Its
                // ToString() is empty, so IsDate shows its own 8-digit prompt and rejects it.
                if (date_Year == null)
                {
                    MessageBox.Show("第" + tipRowStr + "行日期展示数据为空，请手工维护！");
                    return null;
                }
                bool isDate = IsDate(date_Year.ToString());
                if (isDate)
                {
                    proLevelKZMJMoudle.Date_Year = date_Year.ToString();
                }
                else
                {
                    // IsDate has already shown the message, so none is shown here.
                    return null;
                }

                if (sjCode == null || Convert.IsDBNull(sjCode))
                {
                    MessageBox.Show("第" + tipRowStr + "行省级行政区代码展示数据为空，请手工维护！");
                    return null;
                }
                proLevelKZMJMoudle.SjCode = sjCode.ToString();
                double totalAreaD = 0;
                double totalArea_LDD = 0;
                double totalArea_HDD = 0;
                try
                {
                    // Null or DBNull areas become 0. If any value fails to convert, the catch sets
                    // all three to 0, and the sum check below then passes because 0 equals 0+0.
                    totalAreaD = totalArea == null || Convert.IsDBNull(totalArea) ? 0 : Convert.ToDouble(totalArea);
                    totalArea_LDD = totalArea_LD == null || Convert.IsDBNull(totalArea_LD) ? 0 : Convert.ToDouble(totalArea_LD);
                    totalArea_HDD = totalArea_HD == null || Convert.IsDBNull(totalArea_HD) ? 0 : Convert.ToDouble(totalArea_HD);
                }
                catch
                {
                    totalAreaD = 0; totalArea_LDD = 0; totalArea_HDD = 0;
                }
                // The tolerance is 0.001. For example, total 100.0005 with land 60 and island 40
                // passes, while total 100.01 is rejected.
                if (Math.Abs(totalAreaD - (totalArea_LDD + totalArea_HDD)) > 0.001)
                {
                    MessageBox.Show("第" + tipRowStr +"行省级行政区陆地总面积与海岛总面积之和与省级行政区总面积不等，请手工维护！");
                    return null;
                }
                proLevelKZMJMoudle.TotalArea = totalAreaD;
                proLevelKZMJMoudle.TotalArea_LD = totalArea_LDD;
                proLevelKZMJMoudle.TotalArea_HD = totalArea_HDD;
                lstProLevel.Add(proLevelKZMJMoudle);
            }

            return lstProLevel;
        }
        /// <summary>
        /// 严格的日期验证
        /// </summary>
        /// <param name="strDate">日期</param>
        /// <returns></returns>
        public static bool IsDate(string strDate)
        {
            if (string.IsNullOrEmpty(strDate))
            {
                MessageBox.Show("请输入8位年度！");
                return false;
            }

            if (strDate.Length == 8)
            {
                string yearT = strDate.Substring(0, 4);
                string monthT = strDate.Substring(4, 2);
                string dayT = strDate.Substring(6, 2);
                try
                {
                    if (Convert.ToInt32(yearT) < 1900 || Convert.ToInt32(yearT) > 2100)
                    {
                        MessageBox.Show("请输入有效日期！");
                        return false;
                    }
                    if (Convert.ToInt32(monthT) > 12 || Convert.ToInt32(dayT) > 31)
                    {
                        MessageBox.Show("请输入有效日期！");
                        return false;
                    }
                }
                catch
                {
                    MessageBox.Show("请输入有效日期！");
                    return false;
                }
            }
            else
            {
                MessageBox.Show("请输入8位年度！");
                return false;
            }
            return true;
        }
    }
}
