/*
 * Reads alteration projects and their parcels (acts) from an OLE DB database, builds filter
 * expressions over a MapGIS vector class from its FROM_STATEID/TO_STATEID links, and lists layers
 * and feature-class URLs from map documents and databases. Each query method opens its own
 * connection from BaseGlobalOper.bridadorGetCurConnectionStr, runs one statement, logs any
 * exception through DebugTool.yDebugStr and closes the connection it opened. The higher-level
 * methods are built from the lower ones. GetAlteredLyrLstByPrjID uses GetPrjLyrLst.
 * GetLstPrjActLst and GetAlterAfterPrjsOfPrj use GetPrjActLst, and the latter then calls
 * GetPrjIdByActId once per linked act. GetBeforeConditionByActLst and GetAfterCondition loop over
 * their per-act helpers and join the returned fragments with " OR ". The only state shared across
 * calls is what the caller passes in: the hashtable of emitted filters and the error table used by
 * the before-condition methods.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseAlter;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 变更公用操作类
    /// </summary>
    public partial class AlterCommonOper
    {
        /// <summary>
        /// 获取指定项目下，指定图层的最大和最小地块对象
        /// </summary>
        /// <param name="lPrjID"></param>
        /// <param name="strlyrName"></param>
        /// <param name="lMaxAct"></param>
        /// <param name="lMinAct"></param>
        public static void GetPrjMaxMinActID(long lPrjID, string strlyrName, out long lMaxAct, out long lMinAct)
        {
            // Both outputs start at 0, so every early return and every failed query reports 0 for
            // the maximum and the minimum.
            lMaxAct = 0;
            lMinAct = 0;

            if (lPrjID <= 0)
                return;

            bool bOleDbOpen = false;
            OleDbConnection oleDbConnection = null;
            // If the connection string is empty or whitespace, no connection is created and the
            // state check below returns at once.
            string strConn = BaseGlobalOper.bridadorGetCurConnectionStr();
            if (!string.IsNullOrWhiteSpace(strConn))
            {
                oleDbConnection = new OleDbConnection(strConn);
                oleDbConnection.Open();
                bOleDbOpen = true;
            }

            // This one check covers two cases: no connection string at all, and a connection that
            // did not reach the Open state.
            if (oleDbConnection == null || oleDbConnection.State != ConnectionState.Open)
            {
                return;
            }

            string strAlterActTblName = GetAlterActTblName();
            string slctCmdStr = "";
            // The project id is formatted into the SQL as a number. For example, lPrjID = 12 gives
            // "WHERE PrjID = 12", and the layer condition is appended after it.
            slctCmdStr = string.Format(@"SELECT 
                                    MAX({0}) as tMaxValue,
                                    MIN({0}) as tMinValue 
                                    FROM {1} 
                                    WHERE {2} = {3}",
                "ActID", strAlterActTblName, "PrjID", lPrjID);

            // ActLayerName is matched with LIKE and a wildcard on each side. "DLTB" therefore
            // matches any stored value containing it, including a '|'-joined list of names such as
            // the ones GetPrjLyrLst splits.
            if (!string.IsNullOrWhiteSpace(strlyrName))
            {
                string strCond = string.Format("{0} LIKE ?", "ActLayerName");
                slctCmdStr += " AND ";
                slctCmdStr += strCond;
            }

            OleDbCommand cmd = new OleDbCommand(slctCmdStr, oleDbConnection);
            if (!string.IsNullOrWhiteSpace(strlyrName))
            {
                // OLE DB placeholders are positional. This single parameter binds to the only "?"
                // in the statement, the one in the LIKE clause.
                cmd.Parameters.AddWithValue("?", "%" + strlyrName + "%");
            }
            OleDbDataReader rd = null;

            try
            {
                rd = cmd.ExecuteReader();
                // An aggregate query returns one row even when nothing matches. MAX and MIN are
                // then DB nulls, ToString gives "", and Convert.ToInt32 throws before assigning,
                // so both outputs stay 0.
                if (rd.Read())
                {
                    lMaxAct = Convert.ToInt32(rd["tMaxValue"].ToString());
                    lMinAct = Convert.ToInt32(rd["tMinValue"].ToString());
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the caller sees the same 0/0 for a failed query as
                // for a project with no acts.
                DebugTool.yDebugStr(ex.ToString());
            }

            // bOleDbOpen is true only when this method opened the connection itself, so only that
            // connection is closed here.
            if (bOleDbOpen)
            {
                oleDbConnection.Close();
                oleDbConnection = null;
            }
        }

        /// <summary>
        /// 获取指定项目列表下，指定图层的最大和最小地块对象
        /// </summary>
        /// <param name="lstPrjID"></param>
        /// <param name="strlyrName"></param>
        /// <param name="lMaxAct"></param>
        /// <param name="lMinAct"></param>
        public static void GetPrjMaxMinActID(List<long> lstPrjID, string strlyrName, out long lMaxAct, out long lMinAct)
        {
            // The defaults match the single-project overload: 0/0 for an empty or null list, a
            // missing connection or a failed query.
            lMaxAct = 0;
            lMinAct = 0;

            if (lstPrjID == null || lstPrjID.Count <= 0)
                return;

            bool bOleDbOpen = false;
            OleDbConnection oleDbConnection = null;
            string strConn = BaseGlobalOper.bridadorGetCurConnectionStr();
            if (!string.IsNullOrWhiteSpace(strConn))
            {
                oleDbConnection = new OleDbConnection(strConn);
                oleDbConnection.Open();
                bOleDbOpen = true;
            }

            if (oleDbConnection == null || oleDbConnection.State != ConnectionState.Open)
            {
                return;
            }

            string strPrjID = "";
            string strLstPrjID = "";
            // Each id is written with a leading comma, and the first comma is stripped afterwards.
            // Ids 3 and 7 give ",3,7", then "3,7", then "PrjID in (3,7)".
            foreach (long lPrjID in lstPrjID)
            {
                strLstPrjID += ",";
                strLstPrjID += lPrjID.ToString();
            }
            // The list was checked to be non-empty above, so this branch always runs and strPrjID
            // is never left empty here.
            if (strLstPrjID.Length > 0)
            {
                strLstPrjID = strLstPrjID.Substring(1);
                strPrjID = string.Format("{0} in ({1})", "PrjID", strLstPrjID);
            }

            string strAlterActTblName = GetAlterActTblName();
            string slctCmdStr = "";
            // The query matches the single-project version, except that the WHERE clause is the IN
            // condition built above, so the range spans all listed projects together.
            slctCmdStr = string.Format(@"SELECT 
                                    MAX({0}) as tMaxValue,
                                    MIN({0}) as tMinValue 
                                    FROM {1} 
                                    WHERE {2}",
               "ActID", strAlterActTblName, strPrjID);

            if (!string.IsNullOrWhiteSpace(strlyrName))
            {
                string strCond = string.Format("{0} LIKE ?", "ActLayerName");
                slctCmdStr += " AND ";
                slctCmdStr += strCond;
            }

            OleDbCommand cmd = new OleDbCommand(slctCmdStr, oleDbConnection);
            if (!string.IsNullOrWhiteSpace(strlyrName))
            {
                cmd.Parameters.AddWithValue("?", "%" + strlyrName + "%");
            }
            OleDbDataReader rd = null;

            try
            {
                rd = cmd.ExecuteReader();
                if (rd.Read())
                {
                    // These values are read the same way as in the single-project overload. A DB
                    // null gives "", the conversion throws, and the outputs keep 0.
                    lMaxAct = Convert.ToInt32(rd["tMaxValue"].ToString());
                    lMinAct = Convert.ToInt32(rd["tMinValue"].ToString());
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.ToString());
            }

            if (bOleDbOpen)
            {
                oleDbConnection.Close();
                oleDbConnection = null;
            }
        }

        /// <summary>
        /// GetPrjActLst 获取指定项目的指定图层的地块ID集合
        /// </summary>
        /// <param name="lPrjID">项目ID</param>
        /// <param name="strlyrName">图层名</param>
        public static List<long> GetPrjActLst(long lPrjID, string strlyrName)
        {
            // Null means the id was not positive or no connection could be opened. A failed query
            // instead gives the list created below, holding whatever was read before the error.
            if (lPrjID <= 0)
                return null;

            bool bOleDbOpen = false;
            OleDbConnection oleDbConnection = null;
            string strConn = BaseGlobalOper.bridadorGetCurConnectionStr();
            if (!string.IsNullOrWhiteSpace(strConn))
            {
                oleDbConnection = new OleDbConnection(strConn);
                oleDbConnection.Open();
                bOleDbOpen = true;
            }

            if (oleDbConnection == null || oleDbConnection.State != ConnectionState.Open)
            {
                return null;
            }

            // The ALTERACT table is named literally here, while the MAX/MIN queries take their
            // table name from GetAlterActTblName.
            string strAlterActTblName = "ALTERACT";
            string slctCmdStr = "";
            slctCmdStr = string.Format(@"SELECT  {0} as tActIDValue FROM {1} WHERE {2} = {3}",
                "ActID", strAlterActTblName, "PrjID", lPrjID);

            if (!string.IsNullOrWhiteSpace(strlyrName))
            {
                // Passing null or a blank layer name leaves out this condition, which returns
                // every act of the project on any layer. GetAlterAfterPrjsOfPrj relies on this.
                string strCond = string.Format("{0} LIKE ?", "ActLayerName");
                slctCmdStr += " AND ";
                slctCmdStr += strCond;
            }

            OleDbCommand cmd = new OleDbCommand(slctCmdStr, oleDbConnection);
            if (!string.IsNullOrWhiteSpace(strlyrName))
            {
                cmd.Parameters.AddWithValue("?", "%" + strlyrName + "%");
            }
            OleDbDataReader rd = null;
            List<long> lstActID = null;

            try
            {
                // The list is created before the reader runs. If ExecuteReader throws, an empty
                // list is returned; if reading fails partway, the ids read so far are returned.
                lstActID = new List<long>();
                rd = cmd.ExecuteReader();
                while (rd.Read())
                {
                    // A DB null ActID prints as "" and is skipped. Any other value is converted as
                    // a 64-bit id.
                    if (rd["tActIDValue"].ToString() != "")
                    {
                        long lID = Convert.ToInt64(rd["tActIDValue"].ToString());
                        lstActID.Add(lID);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.ToString());
            }

            if (bOleDbOpen)
            {
                oleDbConnection.Close();
                oleDbConnection = null;
            }
            return lstActID;
        }

        /// <summary>
        /// GetPrjLyrLst 获取指定项目发生变更的图层名的集合
        /// </summary>
        /// <param name="lPrjID">项目ID</param>
        public static List<string> GetPrjLyrLst(long lPrjID)
        {
            // Null is returned for a non-positive id, for no connection and for a read error, so
            // callers test for null rather than for an empty list.
            if (lPrjID <= 0)
                return null;

            bool bOleDbOpen = false;

            string strConn = BaseGlobalOper.bridadorGetCurConnectionStr();

            OleDbConnection oleDbConnection = null;
            if (!string.IsNullOrWhiteSpace(strConn))
            {
                oleDbConnection = new OleDbConnection(strConn);
                oleDbConnection.Open();
                bOleDbOpen = true;
            }

            if (oleDbConnection == null || oleDbConnection.State != ConnectionState.Open)
            {
                return null;
            }

            List<string> lstLyrName = new List<string>();
            string strAlterActTblName = "ALTERACT";
            string slctCmdStr = "";
            // Every act row of the project is read. One row per act means the same layer name
            // usually appears many times and is merged below.
            slctCmdStr = string.Format(@"SELECT {0} FROM {1} WHERE {2} = {3}", "ActLayerName", strAlterActTblName, "PrjID", lPrjID);

            OleDbCommand cmd = new OleDbCommand(slctCmdStr, oleDbConnection);
            // The adapter loads the whole result into dTable before the loop, so the reader is not
            // kept open while names are processed.
            OleDbDataAdapter adapter = new OleDbDataAdapter(cmd);
            DataTable dTable = new DataTable();

            try
            {
                adapter.Fill(dTable);
                int iRow = dTable.Rows.Count;
                for (int i = 0; i < iRow; i++)
                {
                    object objValue = dTable.Rows[i]["ActLayerName"];
                    if (objValue == null)
                        continue;

                    string strSaveLyrNames = objValue.ToString();
                    // One ActLayerName value can hold several names joined by '|'. Rows "A|B" and
                    // then "B|C" yield [A, B, C]; Contains keeps the first-seen order with no
                    // repeats.
                    string[] strLyrNames = strSaveLyrNames.Split('|');

                    if (strLyrNames == null || strLyrNames.Length == 0)
                        continue;

                    for (int j = 0; j < strLyrNames.Length; j++)
                    {
                        if (!lstLyrName.Contains(strLyrNames[j]))
                        {
                            lstLyrName.Add(strLyrNames[j]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any error the names collected so far are discarded and null is returned. The
                // other queries here keep partial results instead.
                DebugTool.yDebugStr(ex.Message);
                return null;
            }

            if (bOleDbOpen)
            {
                oleDbConnection.Close();
                oleDbConnection = null;
            }

            return lstLyrName;
        }

        /// <summary>
        /// GetAlteredLyrLstByPrjID 获取指定项目发生变更的图层容器
        /// </summary>
        /// <param name="lPrjID">项目ID</param>
        public static List<MapLayer> GetAlteredLyrLstByPrjID(long lPrjID, bool bAll = false)
        {
            if (lPrjID <= 0)
                return null;

            List<MapLayer> lstMapLayer = new List<MapLayer>();
            // With bAll set, the project id is only range-checked. The result is every layer of
            // the current map whose "visible" property is not "false", compared
            // case-insensitively.
            if (bAll)
            {
                MapGIS.GeoMap.Map gMap = BaseGlobalOper.bridadorGetCurMap();
                List<MapLayer> lstAllMapLayer = new List<MapLayer>();
                BaseMapOper.bridadorMapGetAllLayer(gMap, ref lstAllMapLayer);
                if (lstAllMapLayer != null)
                {
                    foreach (MapLayer lyr in lstAllMapLayer)
                    {
                        string strVisible = lyr.GetPropertyEx("visible");
                        if (string.Compare(strVisible, "false", true) == 0)
                            continue;

                        // Each returned layer gets an empty expression through SetLyrExpress
                        // before it is added. The project-specific branch below does the same.
                        SetLyrExpress(lyr, "");
                        lstMapLayer.Add(lyr);
                    }
                }
            }
            else
            {
                // A null from GetPrjLyrLst passes straight through. Names that GetLayerByName
                // cannot find on the map are skipped, so the result can be shorter than the name
                // list.
                List<string> lstPrjLyrName = GetPrjLyrLst(lPrjID);
                if (lstPrjLyrName == null)
                    return null;

                MapLayer lyrLayer = null;
                foreach (string strLyrName in lstPrjLyrName)
                {
                    lyrLayer = GetLayerByName(strLyrName);
                    if (lyrLayer == null)
                        continue;

                    SetLyrExpress(lyrLayer,"");
                    lstMapLayer.Add(lyrLayer);
                }
            }
            return lstMapLayer;
        }

        /// <summary>
        /// GetLstPrjActLst 获取指定项目列表的指定图层的地块ID集合
        /// </summary>
        /// <param name="lstPrjID">项目ID集合</param>
        /// <param name="strlyrName">图层名</param>
        public static List<long> GetLstPrjActLst(List<long> lstPrjID, string strlyrName)
        {
            // Null is returned for a null or empty project list and when no connection can be
            // opened. Otherwise the result is a list, possibly empty.
            if (lstPrjID == null || lstPrjID.Count <= 0)
                return null;

            bool bOleDbOpen = false;
            OleDbConnection oleDbConnection = null;
            string strConn = BaseGlobalOper.bridadorGetCurConnectionStr();
            if (!string.IsNullOrWhiteSpace(strConn))
            {
                oleDbConnection = new OleDbConnection(strConn);
                oleDbConnection.Open();
                bOleDbOpen = true;
            }

            // This connection only gates the loop. Each GetPrjActLst call below opens and closes
            // its own connection.
            if (oleDbConnection == null || oleDbConnection.State != ConnectionState.Open)
            {
                return null;
            }

            List<long> lstAllActID = new List<long>();

            foreach (long lPrjID in lstPrjID)
            {
                // The same layer filter applies to every project. Per-project lists are appended
                // in input order, duplicates are not removed, and a project whose query returns
                // null or nothing adds no ids.
                List<long> lstActID = GetPrjActLst(lPrjID, strlyrName);

                if (lstActID != null && lstActID.Count > 0)
                {
                    lstAllActID.AddRange(lstActID);
                }
            }

            if (bOleDbOpen)
            {
                oleDbConnection.Close();
                oleDbConnection = null;
            }
            return lstAllActID;
        }

        /// <summary>
        /// GetAlterAfterPrjsOfPrj 获取指定项目关联的变更后的项目集合
        /// </summary>
        /// <param name="lPrjID">项目ID</param>
        public static List<long> GetAlterAfterPrjsOfPrj(long lPrjID)
        {
            if (lPrjID <= 0)
                return null;

            // A null layer name takes every act of the project on any layer. Only a null result
            // stops the method; an empty list carries on.
            List<long> lstActID = GetPrjActLst(lPrjID, null);
            if (lstActID == null)
                return null;

            List<long> lstAfterPrjID = new List<long>();

            bool bOleDbOpen = false;
            OleDbConnection oleDbConnection = null;
            string strConn = BaseGlobalOper.bridadorGetCurConnectionStr();
            if (!string.IsNullOrWhiteSpace(strConn))
            {
                oleDbConnection = new OleDbConnection(strConn);
                oleDbConnection.Open();
                bOleDbOpen = true;
            }

            if (oleDbConnection == null || oleDbConnection.State != ConnectionState.Open)
            {
                return null;
            }

            // The act ids are joined with a trailing comma, which is then removed. Acts 5 and 9
            // give "5,9," and then "5,9" for the IN clause.
            string strWhere = "";
            foreach (long lActID in lstActID)
            {
                strWhere += lActID;
                strWhere += ",";
            }
            if (strWhere.EndsWith(","))
            {
                strWhere = strWhere.Substring(0, strWhere.Length - 1);
            }

            string strAlterActRelTblName = "ALTERACTREL";
            string slctCmdStr = "";
            // Only ALTERACTREL rows for the project's acts that have a non-null ACTRELAFTER are
            // read. ACTRELAFTER holds the ids of the acts that came after each act.
            slctCmdStr = string.Format(@"SELECT {0} FROM {1} WHERE {2} in ({3}) and {0} IS NOT NULL",
                "ACTRELAFTER", strAlterActRelTblName, "ActID", strWhere);

            OleDbCommand cmd = new OleDbCommand(slctCmdStr, oleDbConnection);
            OleDbDataReader rd = null;
            List<long> lstActAfterID = new List<long>();

            try
            {
                rd = cmd.ExecuteReader();
                while (rd.Read())
                {
                    if (rd["ACTRELAFTER"].ToString() != "")
                    {
                        string str = rd["ACTRELAFTER"].ToString();
                        // One ACTRELAFTER value may list several act ids separated by commas.
                        // "11,12" yields 11 and 12, and a piece that does not convert is skipped
                        // by the inner catch.
                        string[] arrStr = str.Split(',');
                        if (arrStr == null)
                            continue;

                        for (int i = 0; i < arrStr.Length; i++)
                        {
                            long lActID = 0;
                            try
                            {
                                lActID = Convert.ToInt32(arrStr[i]);
                            }
                            catch
                            {
                                continue;
                            }

                            bool bAdd = true;
                            // This linear scan removes duplicates, so each later act is looked up
                            // once, in the order it was first seen.
                            foreach (long lActPrjAfterID in lstActAfterID)
                            {
                                if ((lActPrjAfterID == lActID))
                                {
                                    bAdd = false;
                                    break;
                                }
                            }

                            if (bAdd)
                                lstActAfterID.Add(lActID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.ToString());
            }

            // Each later act is mapped to its project through GetPrjIdByActId, which opens one
            // connection per act. The project itself is excluded and repeats are dropped. An act
            // whose project is not found maps to 0, which differs from lPrjID and so is listed
            // once.
            foreach (long lActAfterID in lstActAfterID)
            {
                long lAfterPrjID = GetPrjIdByActId(lActAfterID);
                if (lAfterPrjID != lPrjID)
                {
                    if (!lstAfterPrjID.Contains(lAfterPrjID))
                    {
                        lstAfterPrjID.Add(lAfterPrjID);
                    }
                }
            }

            if (bOleDbOpen)
            {
                oleDbConnection.Close();
                oleDbConnection = null;
            }
            return lstAfterPrjID;
        }

        /// <summary>
        /// GetPrjIdByActId 通过地块的ID得到对应的项目ID
        /// </summary>
        /// <param name="lActID">地块ID</param>
        public static long GetPrjIdByActId(long lActID)
        {
            // Zero is the "not found" value throughout. It is returned for a non-positive id, for
            // no connection, for no matching row, for an empty PrjID and for a failed query.
            if (lActID <= 0)
                return 0;

            long lPrjID = 0;

            bool bOleDbOpen = false;
            OleDbConnection oleDbConnection = null;
            string strConn = BaseGlobalOper.bridadorGetCurConnectionStr();
            if (!string.IsNullOrWhiteSpace(strConn))
            {
                oleDbConnection = new OleDbConnection(strConn);
                oleDbConnection.Open();
                bOleDbOpen = true;
            }

            if (oleDbConnection == null || oleDbConnection.State != ConnectionState.Open)
            {
                return 0;
            }

            string strAlterActTblName = GetAlterActTblName();
            string selectCmdStr = "";
            selectCmdStr = string.Format(@"SELECT 
                                   {0} as tPrjIDValue
                                    FROM {1} 
                                    WHERE {2} = {3}",
                "PrjID", strAlterActTblName, "ActID", lActID);

            OleDbCommand cmd = new OleDbCommand(selectCmdStr, oleDbConnection);
            OleDbDataReader rd = null;

            try
            {
                rd = cmd.ExecuteReader();
                // Only the first matching row is used. If several rows share the ActID, the others
                // are ignored.
                if (rd.Read())
                {
                    if (rd["tPrjIDValue"].ToString() != "")
                    {
                        lPrjID = Convert.ToInt64(rd["tPrjIDValue"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.ToString());
            }

            if (bOleDbOpen)
            {
                oleDbConnection.Close();
                oleDbConnection = null;
            }
            return lPrjID;
        }


        /// <summary>
        /// 通过项目ID获取项目详细信息
        /// </summary>
        /// <param name="lPrjID"></param>
        /// <returns></returns>
        public static AlterPrj GetPrjInfoByPrjID(long lPrjID)
        {
            // Null means a non-positive id, no connection, no ALTERPRJ row or a failed read. The
            // AlterPrj object is only created once a row has been read.
            if (lPrjID <= 0)
                return null;

            AlterPrj prj = null;

            bool bOleDbOpen = false;
            OleDbConnection oleDbConnection = null;
            string strConn = BaseGlobalOper.bridadorGetCurConnectionStr();
            if (!string.IsNullOrWhiteSpace(strConn))
            {
                oleDbConnection = new OleDbConnection(strConn);
                oleDbConnection.Open();
                bOleDbOpen = true;
            }

            if (oleDbConnection == null || oleDbConnection.State != ConnectionState.Open)
            {
                return null;
            }

            string slctCmdStr = "";
            slctCmdStr = string.Format(@"SELECT * FROM {0} WHERE {1} = {2}",
                "ALTERPRJ", "PrjID", lPrjID);

            OleDbCommand cmd = new OleDbCommand(slctCmdStr, oleDbConnection);
            OleDbDataReader rd = null;

            try
            {
                rd = cmd.ExecuteReader();
                if (rd.Read())
                {
                    prj = new AlterPrj();
                    prj.lPrjID = lPrjID;
                    // Text fields are trimmed as they are read. CommitUser below is stored without
                    // trimming.
                    prj.prjState = rd["PrjState"].ToString().Trim();
                    prj.prjDes = rd["PrjDec"].ToString().Trim();
                    prj.strName = rd["PrjName"].ToString().Trim();
                    prj.CreateUser = rd["CreateUser"].ToString().Trim();
                    prj.strAlterType = rd["AlterType"].ToString().Trim();
                    // enumHistoryPrj is the default project type, kept when PrjType is empty. A
                    // numeric value is cast straight to the enum, so "1" becomes (enumPrjType)1.
                    prj.EnumPrjType = enumPrjType.enumHistoryPrj;

                    string prjType = rd["PrjType"].ToString();

                    if (!string.IsNullOrEmpty(prjType))
                    {
                        prj.EnumPrjType = (enumPrjType)Convert.ToInt32(prjType);
                    }

                    prj.strCalInfo = rd["SubjectVal"].ToString().Trim();
                    // Each date field is only set when its column is non-empty, so a blank date
                    // leaves the AlterPrj default in place.
                    if (rd["CreateDateTime"].ToString() != "")
                    {
                        prj.CreateDate = Convert.ToDateTime(rd["CreateDateTime"].ToString());
                    }

                    prj.CommitUser = rd["CommitUser"].ToString();
                    if (rd["CommitDateTime"].ToString() != "")
                    {
                        prj.CommitDate = Convert.ToDateTime(rd["CommitDateTime"].ToString());
                    }
                }
                // The reader is closed only on the success path. An exception skips this line and
                // goes to the log.
                rd.Close();
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.ToString());
            }

            if (bOleDbOpen)
            {
                oleDbConnection.Close();
                oleDbConnection = null;
            }
            return prj;
        }

        /// <summary>
        /// GetBeforeConditionByAct 获取指定地块的前置地块的条件表达式
        /// </summary>
        /// <param name="iVctor">数据源（地图对象）</param>
        /// <param name="lAct">指定地块ID</param>
        /// <param name="strExp">返回条件表达式</param>
        public static long GetBeforeConditionByAct(IVectorCls iVctor, long lAct, List<long> lstDoneActIDs, ref string strExp, ref System.Collections.Hashtable hasExp2Str, List<long> lstCurActIDs,ref DataTable dtError)
        {
            // strExp is cleared first, so a call that returns early hands back an empty expression
            // and never a stale one.
            strExp = "";
            if (iVctor == null || lAct < 0)
                return 0;

            if (lstCurActIDs == null || lstCurActIDs.Count <= 0)
                return 0;

            // The caller's hashtable records every "(FROM_STATEID = x and TO_STATEID = y)" filter
            // already emitted. Sharing it across calls makes each pair appear at most once in a
            // batch.
            if (hasExp2Str == null)
            {
                hasExp2Str = new System.Collections.Hashtable();
            }

            // A null error table is created with the single "错误信息" column. A table supplied
            // without that column makes the method return 0 without querying.
            if (dtError == null)
            {
                dtError = new DataTable();

                dtError.Columns.Add("错误信息");
            }
            else
            {
                if (!dtError.Columns.Contains("错误信息"))
                    return 0;
            }

            bool bMissBefore = false;

            QueryDef queryDef = new QueryDef();//构建查询定义对象  

            // Records with FROM_STATEID equal to this act are its links. The TO_STATEID of each
            // link is read below as the act it was based on.
            string strFilter = string.Format("FROM_STATEID = {0}", lAct);
            queryDef.Filter = strFilter;//设置查询条件
            queryDef.CursorType = SetCursorType.ForwardOnly;//游标类型
            RecordSet rcdSet = iVctor.Select(queryDef);//查询，返回记录集
            if (rcdSet != null)
            {
                rcdSet.MoveFirst();
                while (!rcdSet.IsEOF)
                {
                    Record rcd = rcdSet.Att;
                    if (rcd != null)
                    {
                        try
                        {
                            // If the field is missing or does not parse, the exception falls into
                            // the empty catch, and the loop moves on to the next record.
                            long lBeforeActID = long.Parse(rcd.get_FldVal("TO_STATEID").ToString());
                            // This TO_STATEID value bypasses the done and current checks, but its
                            // filter is still added below.
                            if (lBeforeActID == 100000000)
                            {
                            }
                            else if (lstDoneActIDs == null || !lstDoneActIDs.Contains(lBeforeActID))
                            {
                                //如果包含在当前项目列表中
                                if (lstCurActIDs.Contains(lBeforeActID))
                                {
                                    //跳过
                                    rcdSet.MoveNext();
                                    continue;
                                }

                                //如果不包含在当前项目列表中
                                //判断项目前置和当前项目
                                if (!bMissBefore)
                                {
                                    string strPrjNameCur = "";
                                    string strPrjNameBef = "";

                                    long lPrjIDCur = GetPrjIdByActId(lAct);
                                    long lPrjIDBef = GetPrjIdByActId(lBeforeActID);

                                    if (lPrjIDCur > 0 && lPrjIDBef > 0)
                                    {
                                        // The project names come from ALTERPRJ through CBaseOleDb
                                        // on the same connection string. The message needs both
                                        // project ids above 0 and both names non-blank.
                                        CBaseOleDb prjAlterDB = new CBaseOleDb("ALTERPRJ", BaseGlobalOper.bridadorGetCurConnectionStr());

                                        DataRow[] rows = prjAlterDB.GetDataRow(string.Format("{0} = {1}", 
                                            "PrjID", lPrjIDCur), true);

                                        if (rows != null && rows.Length > 0)
                                        {
                                            strPrjNameCur = rows[0]["PrjName"].ToString();
                                        }

                                        rows = prjAlterDB.GetDataRow(string.Format("{0} = {1}", "PrjID", lPrjIDBef), true);
                                        if (rows != null && rows.Length > 0)
                                        {
                                            strPrjNameBef = rows[0]["PrjName"].ToString();
                                        }

                                        prjAlterDB.Close();

                                        if (!string.IsNullOrWhiteSpace(strPrjNameCur) &&
                                            !string.IsNullOrWhiteSpace(strPrjNameBef))
                                        {
                                            // The message says that project [current] was changed
                                            // on the basis of project [before], but this export
                                            // does not include project [before].
                                            string strErrMsgNoBeforePrjID = string.Format("项目[{0}]是在项目[{1}]的基础上变的，但本次导出不包含项目[{1}]", strPrjNameCur, strPrjNameBef);
                                            DataRow mRow = dtError.NewRow();
                                            mRow["错误信息"] = strErrMsgNoBeforePrjID;
                                            dtError.Rows.Add(mRow);
                                        }
                                    }
                                    // The flag is set even when no message could be written, so
                                    // the method still returns 0 for this act.
                                    bMissBefore = true;
                                }
                            }

                            // For act 20 with predecessor 8 the filter is "(FROM_STATEID = 20 and
                            // TO_STATEID = 8)". This pair is the key checked against the shared
                            // hashtable.
                            strFilter = string.Format("(FROM_STATEID = {0} and TO_STATEID = {1})", lAct, lBeforeActID);

                            if (hasExp2Str.Contains(strFilter))
                            {
                                rcdSet.MoveNext();
                                continue;
                            }
                            else
                            {
                                hasExp2Str.Add(strFilter, "");
                            }


                            // Every fragment is prefixed with " OR ". The prefix of the first
                            // fragment is cut off after the loop.
                            strExp += " OR ";
                            strExp += strFilter;
                        }
                        catch
                        { }
                    }

                    rcdSet.MoveNext();
                }

                if (!string.IsNullOrWhiteSpace(strExp))
                {
                    //去掉开始4个字符" OR "
                    strExp = strExp.Substring(4);
                }
            }

            // The return value is 0 when any predecessor is missing and 1 otherwise. The
            // expression is filled in either case.
            if (bMissBefore)
                return 0;

            return 1;
        }

        /// <summary>
        /// GetBeforeConditionByActLst 获取指定地块ID集合的前置地块的条件表达式
        /// </summary>
        /// <param name="iVctor">数据源（地图对象）</param>
        /// <param name="lstAct">指定地块ID集合</param>
        /// <param name="strExp">返回条件表达式</param>
        public static long GetBeforeConditionByActLst(IVectorCls iVctor, List<long> lstAct,List<long> lstDoneActIDs, ref string strExp, ref System.Collections.Hashtable hasExp2Str, List<long> lstCurActIDs, ref DataTable dtError)
        {
            strExp = "";
            if (iVctor == null)
                return 0;

            if (lstAct == null || lstAct.Count <= 0)
                return 0;

            if (lstCurActIDs == null || lstCurActIDs.Count <= 0)
                return 0;

            long lCountValid = 0;
            // One buffer is reused for every act. GetBeforeConditionByAct clears it on entry, so
            // no fragment carries over from the previous act.
            string strExpCur = "";
            foreach (long lAct in lstAct)
            {
                // Each call adds 1 when the act's predecessors are all covered and 0 otherwise.
                // The same hashtable and error table run through every call, so a pair is emitted
                // once and all error rows collect in one table.
                lCountValid += GetBeforeConditionByAct(iVctor, lAct, lstDoneActIDs, ref strExpCur, ref hasExp2Str,lstCurActIDs, ref dtError);

                if (!string.IsNullOrWhiteSpace(strExpCur))
                {
                    strExp += " OR ";
                    strExp += strExpCur;
                }
            }

            if (!string.IsNullOrWhiteSpace(strExp))
            {
                //去掉开始4个字符" OR "
                strExp = strExp.Substring(4);
            }
            // For three acts, one of them with a missing predecessor, the count is 2 < 3 and the
            // result is 0. The combined expression is still returned.
            if (lCountValid < lstAct.Count)
                return 0;

            return 1;
        }

        /// <summary>
        /// GetAfterConditionByAct 获取指定地块的后置地块的条件表达式
        /// </summary>
        /// <param name="iVctor">数据源（地图对象）</param>
        /// <param name="lAct">指定地块ID</param>
        /// <param name="strExp">返回条件表达式</param>
        public static long GetAfterConditionByAct(IVectorCls iVctor, long lAct, ref string strExp, List<long> lstCurActIDs)
        {
            strExp = "";
            if (iVctor == null || lAct < 0)
                return 0;

            if (lstCurActIDs == null || lstCurActIDs.Count <= 0)
                return 0;

            // The link (FROM_STATEID = 0 and TO_STATEID = act) is always included, even when the
            // query below finds no records.
            string strFilter0 = string.Format("(FROM_STATEID = 0 and TO_STATEID = {0})", lAct);
            strExp = strFilter0;
            QueryDef queryDef = new QueryDef();//构建查询定义对象  
            // Records with TO_STATEID equal to this act are read, and the FROM_STATEID of each is
            // taken as a later act built on it.
            string strFilter = string.Format("TO_STATEID = {0}", lAct);
            queryDef.Filter = strFilter;//设置查询条件
            queryDef.CursorType = SetCursorType.ForwardOnly;//游标类型
            RecordSet rcdSet = iVctor.Select(queryDef);//查询，返回记录集
            if (rcdSet != null)
            {
                System.Collections.Hashtable hash = new System.Collections.Hashtable();
                rcdSet.MoveFirst();
                while (!rcdSet.IsEOF)
                {
                    Record rcd = rcdSet.Att;
                    if (rcd != null)
                    {
                        try
                        {
                            long lAfterActID = long.Parse(rcd.get_FldVal("FROM_STATEID").ToString());
                            // A FROM_STATEID of 0 is skipped because the seed filter already
                            // covers it. The local hash skips repeats of the same later act within
                            // this one call.
                            if (lAfterActID == 0 || hash.ContainsKey(lAfterActID))
                            {
                                rcdSet.MoveNext();
                                continue;
                            }

                            if (lAfterActID != 0)
                            {
                                //如果包含在当前项目列表中
                                if (lstCurActIDs.Contains(lAfterActID))
                                {
                                    //跳过
                                    rcdSet.MoveNext();
                                    continue;
                                }
                            }

                            hash.Add(lAfterActID, 0);

                            // For act 8 with a later act 31 the result is "(FROM_STATEID = 0 and
                            // TO_STATEID = 8) OR (FROM_STATEID = 31 and TO_STATEID = 8)".
                            strFilter = string.Format("(FROM_STATEID = {0} and TO_STATEID = {1})", lAfterActID, lAct);
                            strExp += " OR ";
                            strExp += strFilter;
                        }
                        catch
                        { }
                    }

                    rcdSet.MoveNext();
                }
            }
            // Once the inputs pass the checks, the method returns 1 whatever the query found.
            return 1;
        }

        /// <summary>
        /// GetAfterCondition 获取指定地块集合的后置地块的条件表达式
        /// </summary>
        /// <param name="iVctor">数据源（地图对象）</param>
        /// <param name="strExp">返回条件表达式</param>
        public static long GetAfterCondition(IVectorCls iVctor, ref string strExp, List<long> lstCurActIDs)
        {
            strExp = "";
            if (iVctor == null)
                return 0;

            if (lstCurActIDs == null || lstCurActIDs.Count <= 0)
                return 0;


            long lCountValid = 0;
            string strExpCur = "";
            // The current set provides both the acts to expand and the exclusion list. Links
            // between two acts of the set are therefore never emitted.
            foreach (long lAct in lstCurActIDs)
            {
                lCountValid += GetAfterConditionByAct(iVctor, lAct, ref strExpCur, lstCurActIDs);
                if (!string.IsNullOrWhiteSpace(strExpCur))
                {
                    strExp += " OR ";
                    strExp += strExpCur;
                }
            }

            if (!string.IsNullOrWhiteSpace(strExp))
            {
                //去掉开始4个字符" OR "
                strExp = strExp.Substring(4);
            }

            // The per-act helper returns 0 only for a negative act id here, so the result is 0
            // exactly when some id in the set is negative.
            if (lCountValid < lstCurActIDs.Count)
                return 0;
            return 1;
        }

        /// <summary>
        /// 从mapx中获取所有图层的名称以及图层的Url
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetLyrNameAndUrlByDocument(string strFilePath)
        {
            // The path must name an existing file ending in ".mapx". The suffix check is
            // case-sensitive, so ".MAPX" is rejected.
            if (string.IsNullOrWhiteSpace(strFilePath) || !System.IO.File.Exists(strFilePath) || !strFilePath.EndsWith(".mapx"))
                return null;

            Dictionary<string, string> mNameAndURLDic = new Dictionary<string, string>();

            Document doc = new Document();

            // A non-positive result from Open is treated as failure, and null is returned.
            int iRes = doc.Open(strFilePath);

            if (iRes <= 0)
                return null;

            Maps maps = doc.GetMaps();

            if (maps == null || maps.Count <= 0)
                return null;

            // Only the first map of the document is read. The layers of any other maps are not
            // listed.
            Map tMap = maps.GetMap(0);

            if (tMap == null)
                return null;

            List<MapLayer> lstMapLayer = new List<MapLayer>();

            BaseMapOper.bridadorMapGetAllLayer(tMap, ref lstMapLayer);

            // A document with no layers gives null rather than an empty dictionary.
            if (lstMapLayer == null || lstMapLayer.Count <= 0)
                return null;

            string strName = "";
            string strUrl = "";

            foreach (MapLayer lyr in lstMapLayer)
            {
                strName = lyr.Name;
                strUrl = lyr.URL;

                // Layers with an empty name or URL are skipped. When two layers share a name, the
                // first one's URL is kept.
                if (!string.IsNullOrEmpty(strName) && !string.IsNullOrEmpty(strUrl) && !mNameAndURLDic.ContainsKey(strName))
                {
                    mNameAndURLDic.Add(strName, strUrl);
                }
            }

            return mNameAndURLDic;
        }

        /// <summary>
        /// 获取要素数据集下所有要素类的Url
        /// </summary>
        /// <param name="strFdsUrl"></param>
        public static List<string> GetUrlByFds(string strFdsUrl)
        {
            List<string> lstUrl = new List<string>();

            if (string.IsNullOrWhiteSpace(strFdsUrl))
                return null;

            int iFDataCLsID = 0;

            string strParUrl = "";

            string strFDataClsName = "";

            // The database URL is the text before the last "/ds/" or "/fds/" marker. "X/ds/Y"
            // gives "X".
            if (strFdsUrl.Contains("/ds/"))
            {
                strParUrl = strFdsUrl.Substring(0, strFdsUrl.LastIndexOf("/ds/"));
            }
            else if (strFdsUrl.Contains("/fds/"))
            {
                strParUrl = strFdsUrl.Substring(0, strFdsUrl.LastIndexOf("/fds/"));
            }

            DataBase dataB = DataBase.OpenByURL(strParUrl);
            if (dataB == null)
                return null;

            List<int> lstFDataCls = dataB.GetXclses(XClsType.FeatDataset);
            if (lstFDataCls == null)
                return null;

            // The first feature dataset whose name occurs anywhere in the given URL is chosen. The
            // match is by substring, not by exact name.
            foreach (int iFdataCls in lstFDataCls)
            {
                strFDataClsName = dataB.GetXclsName(XClsType.FeatDataset, iFdataCls);

                if (strFdsUrl.Contains(strFDataClsName))
                {
                    iFDataCLsID = iFdataCls;
                    break;
                }
            }

            // If no dataset name matched, iFDataCLsID is still 0 and is passed as it is.
            List<int> lstFeatCls = dataB.GetXclses(XClsType.FeatCls, iFDataCLsID);
            if (lstFeatCls == null)
                return null;

            SFeatureCls sFeatCls = new SFeatureCls(dataB);

            foreach (int iFeatCls in lstFeatCls)
            {
                // A feature class that fails to open is skipped, so the list can be shorter than
                // the class list.
                if (sFeatCls.Open(iFeatCls))
                {
                    lstUrl.Add(sFeatCls.URL);
                }
            }

            return lstUrl;

        }

        /// <summary>
        /// 创建FDS
        /// </summary>
        /// <param name="strFdsUrl"></param>
        public static void CreateFds(string strFdsUrl)
        {
            if (string.IsNullOrWhiteSpace(strFdsUrl))
                return;

            int iFDataCLsID = 0;

            string strParUrl = "";

            string strFDataClsName = "";

            string strFdsName = "";

            // The dataset name is the text after the last marker. "X/fds/Y" gives "Y", and "/ds/"
            // is tested before "/fds/".
            if (strFdsUrl.Contains("/ds/"))
            {
                strParUrl = strFdsUrl.Substring(0, strFdsUrl.LastIndexOf("/ds/"));
                strFdsName = strFdsUrl.Substring(strFdsUrl.LastIndexOf("/ds/") + 4);
            }
            else if (strFdsUrl.Contains("/fds/"))
            {
                strParUrl = strFdsUrl.Substring(0, strFdsUrl.LastIndexOf("/fds/"));
                strFdsName = strFdsUrl.Substring(strFdsUrl.LastIndexOf("/fds/") + 5);
            }

            DataBase dataB = DataBase.OpenByURL(strParUrl);
            if (dataB == null)
                return;

            List<int> lstFDataCls = dataB.GetXclses(XClsType.FeatDataset);
            if (lstFDataCls != null)
            {
                foreach (int iFdataCls in lstFDataCls)
                {
                    strFDataClsName = dataB.GetXclsName(XClsType.FeatDataset, iFdataCls);

                    if (strFdsUrl.Contains(strFDataClsName))
                    {
                        // iFDataCLsID serves only as a found flag here. It is set to 1 when an
                        // existing feature dataset's name occurs in the URL.
                        iFDataCLsID = 1;
                        break;
                    }
                }
            }

            // The feature dataset is created only when no existing dataset name was found in the
            // URL. A shorter existing name contained in the URL also counts as found.
            if (iFDataCLsID == 0)
            {
                dataB.CreateFds(strFdsName, -1);
            }
        }
    }
}
