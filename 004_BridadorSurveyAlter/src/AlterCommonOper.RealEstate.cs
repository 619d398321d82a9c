/*
 * Static helpers for change (alter) layers of real-estate data. bs_CommitProject validates a
 * 28-character unit number and finds its configured alter layers through a table lookup and
 * data-source connection strings. It reads the change action from the unit's feature records, then
 * loads that action's project and hands the project ID, matching layers and action IDs to
 * Alter2Formal.bs_AlterToFormal. GetMaxBhEvery builds a per-parent table of the highest
 * three-digit serials from a child class, a parent class and an office table. The remaining
 * methods write identifiers from BaseDistributeNum into features, plus element codes, boundary
 * point numbers and line lengths; the two query-based boundary methods output ID lists of the same
 * form that the BySelOid variants take.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Data;
using Bridador.BaseOper;
using Bridador.BaseOneMap;
using Bridador.BaseGisOper;
using MapGIS.GISControl;
using MapGIS.UI.Controls;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using Bridador.JxEdit;
using Bridador.DataCheck;
using Bridador.MGBaseSurvey;
using Bridador.Code;
using Bridador.BaseDC;
using System.Data.OleDb;
using DevExpress.XtraTreeList;
using MapGIS.GeoObjects.Geometry;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using System.Windows.Forms;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 动产变更通用方法
    /// </summary>
    public partial class AlterCommonOper
    {
        private static Dictionary<string, int> dicCode2Type = new Dictionary<string, int>();

        #region 提交变更项目
        /// <summary>
        /// 根据不动产单元号提交变更项目
        /// </summary>
        /// <param name="strBdcdyh">不动产单元号</param>
        /// <returns></returns>
        public static bool bs_CommitProject(string strBdcdyh,out string strError)
        {
            // Commits the change project that owns the unit's current state. Returns true both on
            // a successful commit and when the project was already committed (state "1"), so
            // callers must read strError to tell those apart.
            strError = "";
            bool bResult = false;
            // Points MainConfigPath at the norvador_RealEstate folder beside this assembly, before
            // any configuration-based database object below is created.
            var path = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            if (!string.IsNullOrWhiteSpace(path))
            {
                // CodeBase is a URI; stripping the scheme and cutting at the last slash or
                // backslash leaves the assembly's directory.
                path = path.Replace("file:///", "");
                path = path.Substring(0, path.LastIndexOfAny(new char[] { '/','\\' }));
                System.Environment.SetEnvironmentVariable("MainConfigPath", string.Format("{0}/norvador_RealEstate", path));
            }
            // Input is checked only after the environment variable is set, so a rejected unit
            // number still leaves MainConfigPath changed.
            if (string.IsNullOrWhiteSpace(strBdcdyh))
            {
                strError = "不动产单元号为空！";
                return bResult;
            }
            // The unit number must be exactly 28 characters; the substrings taken below assume
            // that length.
            if (strBdcdyh.Length != 28)
            {
                strError = "不动产单元号格式错误！";
                return bResult;
            }
            // The first 6 characters are the administrative division code, used to pick the
            // configured layers.
            string strXzqdm = strBdcdyh.Substring(0, 6);
            //根据行政区代码查找专题
            DataTable dt = null;
            // The configuration table is read and the connection closed before any feature class
            // is opened.
            CBaseOleDb db = new CBaseOleDb("BRIDADOR_STORAGEDLYR1");
            System.Data.OleDb.OleDbDataAdapter adapter = null;
            // If the connection does not open, dt stays null and the call ends with the
            // no-subject-data error below.
            if (db.m_bOpen)
            {
                // The query returns one row per configured layer for this division code. An empty
                // result is not caught here; it ends later as "图层获取失败".
                dt = db.GetDataTable(string.Format("行政区划代码='{0}'", strXzqdm.Replace("'", "''")), ref adapter);
            }
            // Close runs whether or not the connection opened.
            db.Close();

            if (dt == null)
            {
                strError = "未查找到关联此行政区划代码的专题数据！";
                return bResult;
            }
            // phyds is queried by 数据源名 once for each distinct name from the configuration rows,
            // then closed before the layer loop.
            CPhyDS phyds = new CPhyDS();

            //gdb数据源
            Dictionary<string, string> dicGdbpUrl = new Dictionary<string, string>();
            // Connection strings are built once per distinct data source name. Names with no
            // matching physical data source row are skipped, and their layers are dropped in the
            // loop below.
            var lstDs = dt.Rows.Cast<DataRow>().Select(dr => string.Format("{0}", dr["数据源名"])).Distinct();
            foreach (var dsmc in lstDs)
            {
                if (dicGdbpUrl.ContainsKey(dsmc))
                {
                    continue;
                }
                string strQuery = string.Format("数据源名='{0}'", dsmc.Replace("'", "''"));
                DataRow[] dss = phyds.GetDataRow(strQuery, true);
                if (dss == null || dss.Length == 0)
                {
                    continue;
                }
                // Only the first matching row's user, password, server and service values are
                // used.
                string strpw = string.Format("{0}", dss[0]["密码"]);
                // The stored password is Base64-encoded and is decoded before it goes into the
                // GDBP URL.
                strpw = BaseDb.DecodeBase64(strpw);
                string strAccess = string.Format("GDBP://{0}:{1}@{2}/{3}", string.Format("{0}", dss[0]["用户"]),
                    strpw, string.Format("{0}", dss[0]["服务器"]), string.Format("{0}", dss[0]["服务"]));
                dicGdbpUrl.Add(dsmc, strAccess);
            }
            phyds.Close();

            //图层信息
            Dictionary<string, string> dicLayer = new Dictionary<string, string>();
            Dictionary<string, string> dicZt = new Dictionary<string, string>();
            int count = dt.Rows.Count;
            // Each configuration row yields one alter layer path keyed to its label and subject
            // key; rows whose data source had no connection are dropped.
            for (int i = 0; i < count;i++)
            {
                string strDataSourceName = string.Format("{0}", dt.Rows[i]["数据源名"]);
                string strDataBaseType = string.Format("{0}", dt.Rows[i]["GDB类型"]);
                string strLyName = string.Format("{0}", dt.Rows[i]["图层全名"]);
                string strLableName = string.Format("{0}", dt.Rows[i]["图层简称标注"]);
                string strNd = string.Format("{0}", dt.Rows[i]["年度"]);
                string strBli = string.Format("{0}", dt.Rows[i]["比例尺"]);
                string strZt = string.Format("{0}", dt.Rows[i]["专题"]);
                //获取基本连接
                if (!dicGdbpUrl.ContainsKey(strDataSourceName))
                {
                    continue;
                }
                //拼接成变更模型模型表要素类模型表名
                string alterSfclsTmpName = string.Format("{0}/{1}/{2}_alter", dicGdbpUrl[strDataSourceName],
                    strDataBaseType, strLyName);
                // The first row wins for a given path; later rows with the same path change
                // neither its label nor its subject key.
                if (!dicLayer.ContainsKey(alterSfclsTmpName))
                {
                    dicLayer.Add(alterSfclsTmpName, strLableName);
                    // Subject key = division code + 专题 + 年度 + 比例尺 concatenated. It is compared
                    // against ALTERPRJ.SubjectVal further down.
                    dicZt.Add(alterSfclsTmpName, string.Format("{0}{1}{2}{3}", strXzqdm, strZt, strNd, strBli));
                }
            }

            if (dicLayer.Count == 0)
            {
                strError = "图层获取失败,可能数据源配置出现问题！";
                return false;
            }
            List<string> lstLyr = null;
            // The suffix decides which layers can hold the unit. "W00000000" means parcel or
            // sea-area layers, "L00000001" means forest land, and anything else means buildings.
            if (strBdcdyh.EndsWith("W00000000"))
            {
                lstLyr = new List<string>()
                {
                    "宗地",
                    "地上宗地",
                    "地下宗地",
                    "宗海"
                };
            }
            else if (strBdcdyh.Contains("L00000001"))
            {
                lstLyr = new List<string>() { "林地" };
            }
            else
            {
                lstLyr = new List<string>() { "房屋" };
            }
            //根据不动产单元号查询变更动作
            long nMaxActID = 0;

            // Layers are picked by their label (图层简称标注) from lstLyr, not by their path, so a layer
            // whose label is not in the list is never searched.
            foreach (var item in dicLayer)
            {
                if (!lstLyr.Contains(item.Value))
                {
                    continue;
                }
                MapGIS.GeoDataBase.QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
                queryDef.CursorType = SetCursorType.CursorTypeForwardOnly | SetCursorType.CursorTypeStatic;
                #region sql
                // Parcel and forest layers match on the first 19 characters (28 − 9). Buildings
                // match on 自然幢号, the first 24 characters (28 − 4).
                if (item.Key.Contains("宗地") || item.Value == "林地")
                {
                    // FROM_STATEID=0 limits the search to records whose state starts from the
                    // formal data. Their TO_STATEID is the change action that produced them.
                    queryDef.Filter = string.Format("FROM_STATEID=0 and 宗地代码='{0}'",
                        strBdcdyh.Substring(0, strBdcdyh.Length - 9).Replace("'", "''"));
                }
                else if (item.Value == "宗海")
                {
                    queryDef.Filter = string.Format("FROM_STATEID=0 and 宗海代码='{0}'",
                        strBdcdyh.Substring(0, strBdcdyh.Length - 9).Replace("'", "''"));
                }
                else
                {
                    queryDef.Filter = string.Format("FROM_STATEID=0 and 自然幢号='{0}'",
                        strBdcdyh.Substring(0, strBdcdyh.Length - 4).Replace("'", "''"));
                }
                #endregion sql
                SFeatureCls sfcls2 = new SFeatureCls();
                // When Open fails, the Close after this block still runs on the unopened class.
                if (sfcls2.Open(item.Key))
                {
                    RecordSet rdset = sfcls2.Select(queryDef);

                    if (rdset != null && rdset.Count > 0)
                    {
                        rdset.MoveFirst();
                        string strActID = rdset.Att.GetFldToStr("TO_STATEID");
                        // Only the first matching record of the first matching layer is used. A
                        // non-numeric TO_STATEID leaves 0 and is reported as "no action found".
                        long.TryParse(strActID, out nMaxActID);
                        // Close is called here because the break skips the Close after this block.
                        sfcls2.Close();
                        break;
                    }
                }
                sfcls2.Close();
            }
            if (nMaxActID == 0)
            {
                strError = "根据不动产单元号查询不到变更动作";
                return false;
            }

            long nPrjID = 0;
            // db1 serves both project queries and is closed on every return path that follows.
            CBaseOleDb db1 = new CBaseOleDb();
            // The project is reached through the ALTERACT row whose ActID equals the action read
            // from the feature, joined to ALTERPRJ on PrjID.
            string strSql = string.Format("select t1.PrjID,t1.PrjState,t1.SubjectVal,t1.PrjType from ALTERPRJ t1, ALTERACT t2 where t1.PrjID=t2.PrjID and t2.ActID='{0}'",
                nMaxActID);
            // Only the first row is read, and its columns are taken by position in the select
            // order: PrjID, PrjState, SubjectVal, PrjType.
            DataRow[] drPrj = db1.GetDataRow(strSql);
            if (drPrj == null || drPrj.Length == 0)
            {
                strError = "根据不动产单元号无法获取变更项目";
                db1.Close();
                return false;
            }
            string strValue = string.Format("{0}", drPrj[0][0]);
            string strPrjState = string.Format("{0}", drPrj[0][1]);
            string strSubject = string.Format("{0}", drPrj[0][2]);
            string strPrjtype = string.Format("{0}", drPrj[0][3]);
            // A non-numeric or empty PrjID leaves nPrjID at 0, which triggers the error just
            // below.
            long.TryParse(strValue, out nPrjID);
            if (nPrjID == 0)
            {
                strError = "根据不动产单元号获取变更项目失败!";
                db1.Close();
                return false;
            }
            else if (strPrjState == "1")
            {
                strError = "项目已被提交过!";
                db1.Close();
                // An already committed project is treated as success, not as an error.
                return true;
            }
            else if (strPrjtype == "1")
            {
                strError = "不支持离线变更！";
                db1.Close();
                return false;
            }
            //获取变更项目中的所有动作及动作范围
            List<string> lstActName = new List<string>();
            List<string> lstActIDs = new List<string>();
            strSql = string.Format("select ActID,ActLayerName from ALTERACT where PrjID={0}", nPrjID);
            DataRow[] drActs = db1.GetDataRow(strSql);
            // With no action rows both lists stay empty; the commit below still runs, with an
            // empty layer dictionary.
            if (drActs != null && drActs.Length != 0)
            {
                int count1 = drActs.Length;
                for (int i = 0; i < count1; i++)
                {
                    string strActID = string.Format("{0}", drActs[i][0]);
                    lstActIDs.Add(strActID);
                    string strLayerNames = string.Format("{0}", drActs[i][1]);
                    // ActLayerName holds '|'-separated entries of the form "exName;name". Only the
                    // second part is collected. One malformed entry makes the rest of that
                    // action's entries be skipped.
                    string[] strlayers = strLayerNames.Split('|');
                    try
                    {
                        // For an ActLayerName of X1;B|X2;D, the names B and D are added; an entry
                        // without a semicolon throws on strDs[1] and ends that action's loop.
                        foreach (var item in strlayers)
                        {
                            string[] strDs = item.Split(';');
                            string strLayerExName = strDs[0];
                            string strLayerName = strDs[1];
                            if (!lstActName.Contains(strLayerName))
                            {
                                lstActName.Add(strLayerName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugTool.yDebugStr(ex.Message);
                    }
                }
            }

            db1.Close();
            //获取当前专题所有动作表
            Dictionary<string, string> dicActLayers = new Dictionary<string, string>();
            // dicZt and dicLayer were filled with the same keys, so dicLayer[item1.Key] exists for
            // every entry here.
            foreach (var item1 in dicZt)
            {
                // Only layers whose subject key equals the project's subject, and whose label
                // appears among the action layers, are passed to the commit.
                if (item1.Value != strSubject)
                {
                    continue;
                }
                if (lstActName.Contains(dicLayer[item1.Key]))
                {
                    if (!dicActLayers.ContainsKey(item1.Key))
                    {
                        dicActLayers.Add(item1.Key, dicLayer[item1.Key]);
                    }
                }
            }

            // strError is overwritten by bs_AlterToFormal, and its result is returned unchanged.
            Alter2Formal  alterTF = new Alter2Formal();
            bool blResult = alterTF.bs_AlterToFormal(nPrjID, dicActLayers, lstActIDs, out strError);
            return blResult;
        }
        #endregion

        #region 按宗地获取最大编号
        //只统计"自然幢等"按宗(地)分开统一编号的数据层
        public static Dictionary<string, long> GetMaxBhEvery(SFeatureCls sfclsTmp, SFeatureCls sfclsParentTmp,
            string strKeyFld, string strParentKeyFld, string strTblName)
        {
            // Returns null when either class is null or has no features; otherwise the result maps
            // each parent key to a serial from 0 to 999 taken from the child layer, then raised to
            // the office table's value where that is larger.
            if (sfclsTmp == null || sfclsTmp.Count <= 0 || sfclsParentTmp == null || sfclsParentTmp.Count <= 0)
            {
                return null;
            }
            RecordSet output = sfclsTmp.Select(null);

            // An empty or null child selection also returns null, so parents are read only when
            // children exist.
            if (output == null || output.Count < 1)
            {
                return null;
            }
            Dictionary<string, long> dicMaxNum = new Dictionary<string, long>();
            //计算子数据
            long lPos = 0;
            Record att = null;
            string strBhVal = "";
            long lMaxBh = 0;
            string strZdmID = "";
            long lZdmNumMax = 0;
            bool moveRd = output.MoveFirst();
            // Each skip path calls MoveNext before continue; without it the loop would revisit the
            // same record forever.
            while (!output.IsBOF && !output.IsEOF)
            {
                lPos = output.CurrentID;
                att = output.Att;
                if (lPos <= 0 || att == null)
                {
                    output.MoveNext();
                    continue;
                }
                // The serial is the last 3 characters of the key field. lMaxBh is not reset
                // between records, so a record with an empty or short key carries over the
                // previous record's value.
                strBhVal = att.GetFldToStr(strKeyFld);
                if (!string.IsNullOrWhiteSpace(strBhVal))
                {
                    string strLsh = "";
                    try
                    {
                        // For a key ABC012 the serial is 012, parsed as 12. A key shorter than 3
                        // characters makes Substring throw, strLsh becomes empty and TryParse then
                        // sets lMaxBh to 0.
                        strLsh = strBhVal.Substring(strBhVal.Length - 3, 3);
                    }
                    catch
                    {
                        strLsh = "";
                    }
                    long.TryParse(strLsh, out lMaxBh);
                }
                strZdmID = att.GetFldToStr(strParentKeyFld);
                if (!string.IsNullOrWhiteSpace(strZdmID))
                {
                    // Keeps the highest serial per parent; for example, children numbered 003 and
                    // 007 under parent P leave P at 7.
                    if (dicMaxNum.ContainsKey(strZdmID))
                    {
                        lZdmNumMax = dicMaxNum[strZdmID];
                        if (lMaxBh > lZdmNumMax)
                        {
                            dicMaxNum[strZdmID] = lMaxBh;
                        }
                    }
                    else
                    {
                        dicMaxNum.Add(strZdmID, lMaxBh);
                    }
                }
                output.MoveNext();
            }
            //计算父数据
            lMaxBh = 0;
            if (sfclsParentTmp != null)
            {
                RecordSet output1 = sfclsParentTmp.Select(null);
                if (output1 != null && output1.Count > 0)
                {
                    long lPos1 = 0;
                    Record att1 = null;
                    string strZdmID1 = "";
                    bool blow1 = output1.MoveFirst();
                    while (!output1.IsBOF && !output1.IsEOF)
                    {
                        lPos1 = output1.CurrentID;
                        att1 = output1.Att;
                        if (lPos1 <= 0 || att1 == null)
                        {
                            output1.MoveNext();
                            continue;
                        }
                        strZdmID1 = att1.GetFldToStr(strParentKeyFld);
                        if (!string.IsNullOrWhiteSpace(strZdmID1))
                        {
                            if (!dicMaxNum.ContainsKey(strZdmID1))
                            {
                                dicMaxNum.Add(strZdmID1, lMaxBh);
                            }
                        }
                        output1.MoveNext();
                    }
                }
            }
            //获取某宗地下房产最大流水号
            if (dicMaxNum != null && dicMaxNum.Count > 0)
            {
                COtherDS otherDs = new COtherDS();
                string strFgisConn = otherDs.GetOfficeDsConnectStr();
                otherDs.Close();
                // With no connection string, the values taken from the layers are returned as they
                // are.
                if (!string.IsNullOrWhiteSpace(strFgisConn))
                {
                    // strTblName is both the table opened here and the table named in the MAX
                    // query.
                    CBaseOleDb osdb = new CBaseOleDb(strTblName, strFgisConn);
                    if (osdb.m_bOpen)
                    {
                        //流水号最大值构造命令及获取nID
                        string strZdm = null;
                        long lFsNum = 0;
                        DataRow[] drs = null;
                        int nDicRec = dicMaxNum.Count;
                        for (int i = 0; i < nDicRec; i++)
                        {
                            // ElementAt(i) on Keys is safe here because only values change inside
                            // the loop, never keys.
                            strZdm = dicMaxNum.Keys.ElementAt<string>(i);
                            lFsNum = dicMaxNum[strZdm];
                            // For key field K, table T, parent field P and parent key Z1 the query
                            // is select MAX(CAST(K as int)) from T where P='Z1'.
                            string strQuery = string.Format("select MAX(CAST({0} as int)) from {1} where {3}='{2}'",
                                strKeyFld, strTblName, strZdm.Replace("'", "''"), strParentKeyFld);
                            drs = osdb.GetDataRow(strQuery);
                            if (drs != null && drs.Length != 0)
                            {
                                long m_MaxFwlsh = 0;
                                // When no row matches, MAX gives DBNull, whose ToString is empty,
                                // so TryParse leaves 0 and the layer value stands.
                                string strLsh = drs[0][0] != null ? drs[0][0].ToString() : "";
                                try
                                {
                                    // The last 3 digits of the office maximum are kept. Any
                                    // exception leaves the value as 0.
                                    if (strLsh.Length > 3) strLsh = strLsh.Substring(strLsh.Length - 3, 3);
                                }
                                catch
                                {
                                    strLsh = "";
                                }
                                // For an office maximum of 1023 the tail 023 gives 23, which
                                // replaces a layer value of 7; values of three or fewer digits are
                                // used whole.
                                long.TryParse(strLsh, out m_MaxFwlsh);
                                // The larger of the layer maximum and the office table maximum is
                                // kept.
                                lFsNum = m_MaxFwlsh > lFsNum ? m_MaxFwlsh : lFsNum;
                                dicMaxNum[strZdm] = lFsNum;
                            }
                        }
                        osdb.Close();
                    }
                }
            }
            return dicMaxNum;
        }
        #endregion


        #region 设置图层编码
        /// <summary>
        /// 设置变化区图层的标识码前8位
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="strYSDM">图层有编号字段才赋值strYSDM，strYSDM为图层有编号,没有编号需要置空</param>
        /// <param name="strYSDMFld"></param>
        /// <param name="strBSMFld"></param>
        public static bool SetBSMOfAreaChangSfclsRegEx(SFeatureCls sfcls, long newoid, string strYSDM, string strYSDMFld,
            string strBSMFld)
        {
            long[] alloids = null;
            // With a positive newoid, only that one feature is numbered. Otherwise every feature
            // whose area changed by more than 0.01, or that has no old area, is numbered.
            if (newoid > 0)
            {
                alloids = new long[] { newoid };
            }
            else
            {
                // For example, mpArea 100.005 against oldmpArea 100.0 differs by 0.005 and is left
                // alone, while 100.02 against 100.0 is renumbered.
                alloids =
                    GetOidArray(
                        "(mpArea-oldmpArea>0.01) or (mpArea-oldmpArea<-0.01) or (oldmpArea is NULL)",
                        sfcls);
            }
            Record curAtt = null;
            string strBsm = "";
            //获取当前图层编号字段
            int nUnitNum = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfcls, FN_COMM_MG.strYsdm, false);
            // One distributor serves the whole loop and is freed after it.
            BaseDistributeNum btDisNum = new BaseDistributeNum();
            string strFtname = sfcls.ClsName;
            if (alloids != null)
            {
                for (int i = 0; i < alloids.Length; i++)
                {
                    //获取标识码赋值
                    curAtt = sfcls.GetAtt(alloids[i]);
                    // Each feature gets a freshly distributed identifier for the layer's class
                    // name, in the order of alloids.
                    strBsm = btDisNum.DistributeBSM(strFtname);
                    // Stops at the first invalid identifier. Features already updated earlier in
                    // the loop keep their new identifiers.
                    if (!CheckBsm(strBsm))
                    {
                        return false;
                    }
                    curAtt.set_FldVal(strBSMFld, strBsm);
                    // The element code is written only when the layer has that field and a code
                    // was supplied.
                    if (nUnitNum >= 0 && !string.IsNullOrEmpty(strYSDM))
                    {
                        curAtt.set_FldVal(strYSDMFld, strYSDM);
                    }
                    sfcls.UpdateAtt(alloids[i], curAtt);
                }
            }
            btDisNum.FreeObj();
            return true;
        }
        #endregion

        #region 对入户符号新增默认值
        /// <summary>
        /// New points are those with OLDOID 0 or null, unless bAllSel is true. jzd_sel receives
        /// every visited ID, including ones skipped because of a bad identifier.
        /// </summary>
        public static void SetJzdDefaultValue(SFeatureCls sfcls_jzd, out List<long> jzd_sel, bool bAllSel = false)
        {
            #region 界址点赋初始值
            jzd_sel = new List<long>();
            MapGIS.GeoDataBase.QueryDef def_jzd = new MapGIS.GeoDataBase.QueryDef();
            def_jzd.CursorType = MapGIS.GeoDataBase.SetCursorType.CursorTypeForwardOnly |
                MapGIS.GeoDataBase.SetCursorType.CursorTypeStatic;
            //oldoid值为0或为null的为新增数据，否则为变更数据
            if (!bAllSel)
            {
                def_jzd.Filter = "OLDOID = 0 or OLDOID is null";
            }
            //设置界址点默认值
            string ysdm_jzd = AO_MG_GEOOPER.geo_get_ysdm("界址点");
            // One distributor supplies both identifiers and point numbers for every point in the
            // loop.
            BaseDistributeNum btDisNum = new BaseDistributeNum();
            RecordSet output_jzd = sfcls_jzd.Select(def_jzd);
            if (output_jzd != null && output_jzd.Count > 0)
            {
                MapGIS.GeoObjects.Att.Record curAtt = null;
                // All point updates run inside one batch, ended after the loop.
                sfcls_jzd.BeginBatch();
                
                output_jzd.MoveFirst();
                while (!output_jzd.IsEOF)
                {
                    curAtt = output_jzd.Att;
                    jzd_sel.Add(output_jzd.CurrentID);
                    // Identifiers are drawn one per point in cursor order, before any check on the
                    // point.
                    string bsm = btDisNum.DistributeBSM("界址点");
                    if (string.IsNullOrWhiteSpace(bsm))
                    {
                        DebugTool.yDebugStr("获取最大标识码失败，请统赋标识码！");
                        output_jzd.MoveNext();
                        continue;
                    }

                    // Identifiers must be 18 characters. The part from index 10 onward (8 digits)
                    // may not exceed 99999999; otherwise the feature is skipped and left without
                    // an identifier.
                    if (bsm.Length != 18)
                    {
                        DebugTool.yDebugStr("最大标识码{0}不为18位，请统赋标识码！");
                        output_jzd.MoveNext();
                        continue;
                    }
                    //321102105202099999 最大标识码
                    long lBsm = 0;
                    try
                    {
                        // For the sample 321102105202099999 the part from index 10 is 02099999,
                        // which parses as 2099999.
                        long.TryParse(bsm.Substring(10), out lBsm);
                    }
                    catch { }
                    long lMaxbsmNum = 99999999;
                    if (lBsm > lMaxbsmNum)
                    {
                        DebugTool.yDebugStr(string.Format("最大标识码大于{0},新增图元失败", lMaxbsmNum));
                        output_jzd.MoveNext();
                        continue;
                    }
                    curAtt.set_FldVal(FN_COMM_MG.strBsm, bsm);
                    //界址点号
                    string jzdbh = btDisNum.DistributeJZDH();
                    if (!string.IsNullOrWhiteSpace(jzdbh))
                    {
                        curAtt.set_FldVal(FN_JZD_MG.strJzdh, jzdbh);
                    }
                    // The element code comes from geo_get_ysdm for 界址点; when it is empty the field
                    // is not written.
                    if (!string.IsNullOrWhiteSpace(ysdm_jzd))
                    {
                        curAtt.set_FldVal(FN_COMM_MG.strYsdm, ysdm_jzd);
                    }
                    sfcls_jzd.UpdateAtt(output_jzd.CurrentID, curAtt);
                    output_jzd.MoveNext();
                }
                sfcls_jzd.EndBatch();
            }
            #endregion
        }
        /// <summary>
        /// Every line is renumbered. Only lines with an empty OLDOID are returned in jzx_sel,
        /// grouped under "NULL"; the others are grouped by OLDOID.
        /// </summary>
        public static void SetJzxDefaultValue(SFeatureCls sfcls_jzx, out List<long> jzx_sel)
        {
            jzx_sel = new List<long>();
            string ysdm_jzx = AO_MG_GEOOPER.geo_get_ysdm("界址线");
            BaseDistributeNum btDisNum = new BaseDistributeNum();
            // Line IDs are grouped by OLDOID text, and the update loop below walks the groups one
            // after another, each in cursor order.
            Dictionary<string, List<long>> dicJzx = new Dictionary<string, List<long>>();
            MapGIS.GeoDataBase.QueryDef def_jzx = new MapGIS.GeoDataBase.QueryDef();
            def_jzx.CursorType = MapGIS.GeoDataBase.SetCursorType.CursorTypeForwardOnly |
                MapGIS.GeoDataBase.SetCursorType.CursorTypeStatic;
            // No filter is set on this query, so every line is read and later renumbered.
            RecordSet output_jzx = sfcls_jzx.Select(def_jzx);
            if (output_jzx != null && output_jzx.Count > 0)
            {
                output_jzx.MoveFirst();
                while (!output_jzx.IsEOF)
                {
                    string strOldOid = output_jzx.Att.GetFldToStr("OLDOID");
                    if (string.IsNullOrWhiteSpace(strOldOid))
                    {
                        jzx_sel.Add(output_jzx.CurrentID);
                        if (!dicJzx.ContainsKey("NULL"))
                        {
                            dicJzx.Add("NULL", new List<long> { output_jzx.CurrentID });
                        }
                        else
                        {
                            dicJzx["NULL"].Add(output_jzx.CurrentID);
                        }
                    }
                    else
                    {
                        if (!dicJzx.ContainsKey(strOldOid))
                        {
                            dicJzx.Add(strOldOid, new List<long> { output_jzx.CurrentID });
                        }
                        else
                        {
                            dicJzx[strOldOid].Add(output_jzx.CurrentID);
                        }
                    }
                    output_jzx.MoveNext();
                }
            }

            MapGIS.GeoObjects.Att.Record curAtt = null;
            // The batch is begun even when no lines were read, and all updates fall between
            // BeginBatch and EndBatch.
            sfcls_jzx.BeginBatch();
            foreach (var item in dicJzx)
            {
                foreach (var item1 in item.Value)
                {
                    double dLen = 0;

                    curAtt = sfcls_jzx.GetAtt(item1);
                    // When the geometry is not a GeoVarLine, dLen stays 0 and both length fields
                    // are set to 0.
                    var pLine = sfcls_jzx.GetGeometry(item1) as GeoVarLine;
                    if (pLine != null)
                    {
                        dLen = pLine.CalLength();
                    }
                    // The boundary length is stored rounded to 2 decimals, for example 12.3456
                    // becomes 12.35. mpLength keeps the full value. Both are written even when the
                    // identifier check later skips the update.
                    curAtt.SetFldFromStr("界址线长度", System.Math.Round(dLen, 2).ToString());
                    curAtt.SetFldFromStr("mpLength", dLen.ToString());

                    string bsm = btDisNum.DistributeBSM("界址线");
                    if (string.IsNullOrWhiteSpace(bsm))
                    {
                        DebugTool.yDebugStr("获取最大标识码失败，请统赋标识码！");
                        // The continue skips UpdateAtt, so the length values set above are not
                        // saved for this line.
                        continue;
                    }

                    if (bsm.Length != 18)
                    {
                        DebugTool.yDebugStr("最大标识码{0}不为18位，请统赋标识码！");
                        continue;
                    }

                    //321102105202099999 最大标识码
                    long lBsm = 0;
                    try
                    {
                        long.TryParse(bsm.Substring(10), out lBsm);
                    }
                    catch { }
                    long lMaxbsmNum = 99999999;
                    if (lBsm > lMaxbsmNum)
                    {
                        DebugTool.yDebugStr(string.Format("最大标识码大于{0},新增图元失败", lMaxbsmNum));
                        continue;
                    }
                    // Lines with the same OLDOID get separate identifiers, drawn one after
                    // another.
                    curAtt.set_FldVal(FN_COMM_MG.strBsm, bsm);
                    if (!string.IsNullOrWhiteSpace(ysdm_jzx))
                    {
                        curAtt.set_FldVal(FN_COMM_MG.strYsdm, ysdm_jzx);
                    }
                    sfcls_jzx.UpdateAtt(item1, curAtt);
                }
            }
            sfcls_jzx.EndBatch();
        }
        /// <summary>
        /// Applies the same numbering as SetJzdDefaultValue to a given list of point IDs, with no
        /// OLDOID filter; a null class, null list or empty list does nothing.
        /// </summary>
        public static void SetJzdDefaultValueBySelOid(SFeatureCls sfcls_jzd, List<long> jzd_sel)
        {
            #region 界址点赋初始值
            if (jzd_sel != null && jzd_sel.Count > 0 && sfcls_jzd != null)
            {
                MapGIS.GeoObjects.Att.Record curAtt = null;
                BaseDistributeNum btDisNum = new BaseDistributeNum();
                string ysdm_jzd = AO_MG_GEOOPER.geo_get_ysdm("界址点");
                sfcls_jzd.BeginBatch();
                foreach (var item in jzd_sel)
                {
                    // A point skipped below is not updated, so it keeps its previous identifier
                    // and point number.
                    curAtt = sfcls_jzd.GetAtt(item);
                    string bsm = btDisNum.DistributeBSM("界址点");
                    if (string.IsNullOrWhiteSpace(bsm))
                    {
                        DebugTool.yDebugStr("获取最大标识码失败，请统赋标识码！");
                        continue;
                    }

                    if (bsm.Length != 18)
                    {
                        DebugTool.yDebugStr("最大标识码{0}不为18位，请统赋标识码！");
                        continue;
                    }
                    //321102105202099999 最大标识码
                    long lBsm = 0;
                    try
                    {
                        long.TryParse(bsm.Substring(10), out lBsm);
                    }
                    catch { }
                    long lMaxbsmNum = 99999999;
                    if (lBsm > lMaxbsmNum)
                    {
                        DebugTool.yDebugStr(string.Format("最大标识码大于{0},新增图元失败", lMaxbsmNum));
                        continue;
                    }

                    curAtt.set_FldVal(FN_COMM_MG.strBsm, bsm);
                    //界址点号
                    string jzdbh = btDisNum.DistributeJZDH();
                    if (!string.IsNullOrWhiteSpace(jzdbh))
                    {
                        curAtt.set_FldVal(FN_JZD_MG.strJzdh, jzdbh);
                    }
                    if (!string.IsNullOrWhiteSpace(ysdm_jzd))
                    {
                        curAtt.set_FldVal(FN_COMM_MG.strYsdm, ysdm_jzd);
                    }
                    // The update is written only after every identifier check has passed.
                    sfcls_jzd.UpdateAtt(item, curAtt);
                }
                sfcls_jzd.EndBatch();
            }
            #endregion
        }
        /// <summary>
        /// Each line runs in its own batch, which is closed even when the line is skipped.
        /// </summary>
        public static void SetJzxDefaultValueBySelOid(SFeatureCls sfcls_jzx, List<long> jzx_sel)
        {
            if (sfcls_jzx == null || jzx_sel == null || jzx_sel.Count <= 0)
            {
                return;
            }
            else
            {
                // One distributor and one element code serve the whole list, while each line gets
                // its own batch.
                BaseDistributeNum btDisNum = new BaseDistributeNum();
                string ysdm_jzx = AO_MG_GEOOPER.geo_get_ysdm("界址线");
                // Lines are handled in list order, so identifiers are handed out in the order of
                // jzx_sel.
                foreach (var item in jzx_sel)
                {
                    Record curAtt = null;
                    sfcls_jzx.BeginBatch();
                    double dLen = 0;
                    curAtt = sfcls_jzx.GetAtt(item);
                    var pLine = sfcls_jzx.GetGeometry(item) as GeoVarLine;
                    if (pLine != null)
                    {
                        dLen = pLine.CalLength();
                    }
                    curAtt.SetFldFromStr("界址线长度", System.Math.Round(dLen, 2).ToString());
                    // The full-precision length goes to mpLength and the value rounded to 2
                    // decimals to 界址线长度.
                    curAtt.SetFldFromStr("mpLength", dLen.ToString());

                    string bsm = btDisNum.DistributeBSM("界址线");
                    if (string.IsNullOrWhiteSpace(bsm))
                    {
                        DebugTool.yDebugStr("获取最大标识码失败，请统赋标识码！");
                        sfcls_jzx.EndBatch();
                        continue;
                    }

                    if (bsm.Length != 18)
                    {
                        DebugTool.yDebugStr("最大标识码{0}不为18位，请统赋标识码！");
                        sfcls_jzx.EndBatch();
                        continue;
                    }

                    //321102105202099999 最大标识码
                    long lBsm = 0;
                    try
                    {
                        long.TryParse(bsm.Substring(10), out lBsm);
                    }
                    catch { }
                    long lMaxbsmNum = 99999999;
                    if (lBsm > lMaxbsmNum)
                    {
                        DebugTool.yDebugStr(string.Format("最大标识码大于{0},新增图元失败", lMaxbsmNum));
                        sfcls_jzx.EndBatch();
                        continue;
                    }
                    curAtt.set_FldVal(FN_COMM_MG.strBsm, bsm);//jzx标识码
                    if (!string.IsNullOrWhiteSpace(ysdm_jzx))
                    {
                        curAtt.set_FldVal(FN_COMM_MG.strYsdm, ysdm_jzx);
                    }
                    // UpdateAtt runs only here, so lines skipped above have none of these values
                    // saved.
                    sfcls_jzx.UpdateAtt(item, curAtt);
                    sfcls_jzx.EndBatch();
                }
            }
        }
        #endregion
    }
}
