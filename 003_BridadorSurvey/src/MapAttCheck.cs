/*
 * Runs attribute checks on the survey layers of a map and turns each violation into an INSERT
 * statement for the 数据检查结果 table. Each public check takes a configuration path and walks the
 * configured layers. For each error it builds a field dictionary, queues the GetInsertSQL text in
 * _lstErrorRcdSQL, then flushes that list through InsertErrorRecord on _oleConnErrMDB and clears
 * it so the next batch starts empty. CheckFieldIsStd copies layers into a fresh SQLite file and
 * runs the configured SQL there, while CheckFieldIsStd2 applies the same SQL as a filter on the
 * layer itself. The remaining checks do three things: validate how 标识码 values are composed, find
 * groups whose correlated fields disagree, and compare 耕地坡度级别 with the level of the largest
 * overlap piece from an intersection with a slope layer.
 */
using DevExpress.XtraEditors;
using BridadorGeoSqlite3;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurvey;
using Bridador.DataCheck;
using Bridador.ToolOper;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Xml;

namespace Bridador.Survey
 {
    /// <summary>
    /// 外业成果附属属性检查类
    /// </summary>
    public class MapAttCheck : BaseCheckData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="lpstrConnection">错误记录数据库连接</param>
        /// <param name="lpstrFileLog">检查日志文件路径</param>
        /// <param name="lpstrCheckCode">检查代码编码</param>
        /// <param name="strErrLevel">错误等级</param>
        public MapAttCheck(string lpstrConnection, string lpstrFileLog, string lpstrCheckCode, string strErrLevel)
            : base(lpstrConnection, lpstrFileLog, lpstrCheckCode, strErrLevel)
        {
        }


        /// <summary>
        /// 标准性检查
        /// </summary>
        /// <param name="map">地图</param>
        /// <param name="strCfgPath"></param>
        /// <param name="strCheckName">检查项名称</param>
        public void CheckFieldIsStd(Map map, string strCfgPath, string strCheckName)
        {
            // GetXmlConfig returns null both for a missing file and for any parse or attribute
            // failure, so either case ends the check here with only a debug message. An empty
            // dictionary, with no enabled items, passes and simply produces no errors.
            var dicTable_Fields = GetXmlConfig(strCfgPath);
            if (dicTable_Fields == null)
            {
                DebugTool.yDebugStr(string.Format("{0}读取失败！", strCfgPath));
                return;
            }

            // A scratch SQLite database is created for every call under the main config folder,
            // named after the current time formatted as yyyyMMddHHmmss.
            string strPath = string.Format(@"{0}\SQLiteHelpful", BaseOperate.GetMainConfigPath());
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }
            string dbFile = string.Format(@"{0}\{1}.db", strPath, DateTime.Now.ToString("yyyyMMddHHmmss"));
            // The existence test after CreateFile is the only guard that the scratch file was
            // made; on failure the user sees a message box and nothing is checked.
            SQLiteConnection.CreateFile(dbFile);
            if (!File.Exists(dbFile))
            {
                XtraMessageBox.Show("SQLite数据库创建失败！");
                return;
            }
            ClearDicFldValueList();
            // Cache from a trans code type to its comma-separated, single-quoted code list, so
            // each code type is read from the data dictionary at most once per call. A type whose
            // lookup returns null is not cached and is queried again for the next parameter that
            // names it.
            Dictionary<string, string> dicTypeToDMs = new Dictionary<string, string>();
            try
            {

                //将地图上所有配置中的图层写到测试数据库
                string strConnBridador = BaseGlobalOper.bridadorGetCurConnectionStr(null);
                // The data dictionary is opened before the SQLite connection; if it does not open,
                // the method returns at once and no layer is copied.
                CBaseOleDb bridador5DB = new CBaseOleDb("BRIDADOR_DATADICTIONARY", strConnBridador);
                if (!bridador5DB.m_bOpen)
                {
                    XtraMessageBox.Show("打开LND_DATADICTIONARY表失败！");
                    return;
                }

                string strConn = string.Format("Data Source={0};Version=3;", dbFile);
                var conn = new SQLiteConnection(strConn);
                conn.Open();
                try
                {

                    // First pass: every configured layer found on the map is copied into the
                    // scratch database. The generated SQL later selects FROM par.LyrName, so it
                    // relies on the copy producing a table of that name. A layer missing from the
                    // map or failing to copy is only logged, and any query against it later fails
                    // inside the per-parameter catch.
                    foreach (string lyrName in dicTable_Fields.Keys)
                    {
                        SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(map, lyrName, true);
                        if (sfcls == null)
                        {
                            DebugTool.yDebugStr(string.Format("{0}图层未找到！", lyrName));
                            continue;
                        }
                        GeoSqlite3Ex geoSql3 = new GeoSqlite3Ex(conn);
                        if (!geoSql3.ToGeoSqlite4(sfcls, lyrName))
                        {
                            DebugTool.yDebugStr(string.Format("{0}表创建失败！", lyrName));
                        }
                    }

                    //根据数据库获取错误值
                    foreach (string tname in dicTable_Fields.Keys)
                    {
                        // Second pass: each enabled parameter of a layer is one query, and every
                        // row it returns is one error.
                        List<CheckParamer> lstFldChecker = dicTable_Fields[tname];
                        foreach (CheckParamer par in lstFldChecker)
                        {
                            // Items with a blank sql are loaded by GetXmlConfig but produce
                            // nothing here.
                            if (string.IsNullOrWhiteSpace(par.SQL))
                            {
                                continue;
                            }
                            try
                            {
                                string strSql = par.SQL;
                                // A condition-only sql is wrapped into a full query; e.g. sql X is
                                // null on layer L becomes select distinct 标识码,OID from L where X
                                // is null. Text starting with SELECT and a space, in any case, is
                                // used as written, but it must still return the identifier in
                                // column 0 and the OID in column 1, because the result loop reads
                                // the columns by position.
                                if (!par.SQL.ToUpper().StartsWith("SELECT "))
                                {
                                    strSql = string.Format("select distinct 标识码,OID from {0} where {1}", par.LyrName, par.SQL);
                                }

                                // With a trans attribute the SQL is used as a format string whose
                                // {0} receives the code list; e.g. codes 01 and 02 become
                                // '01','02', so the config can write not in ({0}). Any other brace
                                // in such SQL makes string.Format throw, which the catch below
                                // turns into a debug message for this parameter only.
                                if (!string.IsNullOrWhiteSpace(par.TransField))
                                {
                                    if (!dicTypeToDMs.ContainsKey(par.TransField))
                                    {
                                        // Apostrophes in the code type are doubled before it is
                                        // placed inside the quoted literal, and only dictionary
                                        // rows whose 专题简称 is LU are read.
                                        var arrDMs = bridador5DB.GetDataRow(string.Format(@"select 代码 from bridador_datadictionary where 代码类型='{0}' and 专题简称='LU'", par.TransField.Replace("'", "''")));
                                        // A null row set skips this parameter entirely, so its SQL
                                        // is never run without the code list.
                                        if (arrDMs == null)
                                        {
                                            DebugTool.yDebugStr(string.Format("数据字典表中代码类型为{0}的数据不存在！", par.TransField));
                                            continue;
                                        }
                                        List<string> lstDMs = new List<string>();
                                        foreach (var rowDM in arrDMs)
                                        {
                                            lstDMs.Add(string.Format("'{0}'", rowDM[0]));
                                        }
                                        dicTypeToDMs.Add(par.TransField, string.Join(",", lstDMs));
                                    }
                                    strSql = string.Format(strSql, dicTypeToDMs[par.TransField]);
                                }

                                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                                SQLiteDataAdapter oleAda = new SQLiteDataAdapter(cmd);
                                DataTable tabRet = new DataTable();
                                // Each result row is one error: column 0 becomes bsm and column 1
                                // becomes oid.
                                oleAda.Fill(tabRet);
                                if (tabRet != null && tabRet.Rows.Count > 0)
                                {
                                    int nErrCount = tabRet.Rows.Count;
                                    for (int m = 0; m < nErrCount; m++)
                                    {
                                        string strCurBSM = string.Format("{0}", tabRet.Rows[m][0]);
                                        // A fresh dictionary is built for every row. tdemo comes
                                        // straight from the config item, and errlevel is the level
                                        // given to the constructor after mapping through
                                        // GetErrorLevel.
                                        _dicFldValue = new Dictionary<string, object>();
                                        _dicFldValue.Add("oid", tabRet.Rows[m][1]);
                                        _dicFldValue.Add("checkcode", _strCheckCode);
                                        _dicFldValue.Add("tname", par.LyrName);
                                        _dicFldValue.Add("tdemo", par.Tdemo);
                                        _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                                        _dicFldValue.Add("tinn", strCheckName);
                                        _dicFldValue.Add("checkfun", strCheckName);
                                        _dicFldValue.Add("bsm", strCurBSM);
                                        _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                                    }
                                }
                                oleAda.Dispose();
                                // Errors are flushed after every parameter rather than once at the
                                // end, so a later parameter's exception does not drop rows already
                                // found.
                                if (_lstErrorRcdSQL.Count > 0)
                                {
                                    InsertErrorRecord(_oleConnErrMDB, "数据检查结果", null);
                                    _lstErrorRcdSQL.Clear();
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure in one parameter, such as bad SQL, a missing table or
                                // a format error, is logged, and the loop continues with the next
                                // parameter.
                                DebugTool.yDebugStr(ex.Message);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception that escapes the per-parameter handler is shown in a message
                    // box, and both connections are still closed below.
                    XtraMessageBox.Show(ex.Message);
                }

                conn.Close();
                bridador5DB.Close();
            }
            catch (Exception ex)
            {
                // Failures raised before or while the SQLite connection is opened, such as the
                // connection-string lookup, reach only the debug log.
                DebugTool.yDebugStr(ex.Message);
            }
        }

        /// <summary>
        /// 标准性检查
        /// </summary>
        /// <param name="map">地图</param>
        /// <param name="strCfgPath"></param>
        /// <param name="strCheckName">检查项名称</param>
        public void CheckFieldIsStd2(Map map, string strCfgPath, string strCheckName)
        {
            // Uses the same configuration as CheckFieldIsStd, but each item's sql is passed
            // unchanged as the attribute filter of the map layer, so it must be a condition in the
            // layer's own filter syntax. trans is not applied here, and no 标识码 is recorded.
            var dicTable_Fields = GetXmlConfig(strCfgPath);
            if (dicTable_Fields == null)
            {
                DebugTool.yDebugStr(string.Format("{0}读取失败！", strCfgPath));
                return;
            }
           
            ClearDicFldValueList();
            foreach (var tname in dicTable_Fields.Keys)
            {
                List<CheckParamer> pars = dicTable_Fields[tname];
                foreach (var par in pars)
                {
                    // The layer is looked up again for every parameter of the same layer, so a
                    // missing layer is logged once per parameter.
                    SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(map, tname, true);
                    if (sfcls == null)
                    {
                        DebugTool.yDebugStr(string.Format("{0}图层未找到！", tname));
                        continue;
                    }
                    string strFilter = par.SQL;
                    // Every record the filter matches is an error; the forward-only record set is
                    // read in one pass and released on both the empty path and the normal path.
                    RecordSet rcdset = CommonOprClass.GetRecoreSetByFilterAndSpa(sfcls, strFilter, null, SpaQueryMode.SpaQueryNone, SetCursorType.CursorForwardOnly);
                    if (rcdset == null || !rcdset.MoveFirst())
                    {
                        CommonOprClass.ReleaseRecordSet(rcdset);
                        continue;
                    }
                    for (; !rcdset.IsEOF; rcdset.MoveNext())
                    {
                        _dicFldValue = new Dictionary<string, object>();
                        // The OID is stored as text here, while CheckFieldIsStd stores the raw
                        // column value.
                        _dicFldValue.Add("oid", rcdset.CurrentID.ToString());
                        _dicFldValue.Add("checkcode", _strCheckCode);
                        _dicFldValue.Add("tname", par.LyrName);
                        _dicFldValue.Add("tdemo", par.Tdemo);
                        _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                        _dicFldValue.Add("tinn", strCheckName);
                        _dicFldValue.Add("checkfun", strCheckName);
                        _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                    }
                    CommonOprClass.ReleaseRecordSet(rcdset);

                }
            }
            // The list is cleared after this insert.
            if (_lstErrorRcdSQL.Count > 0)
            {
                InsertErrorRecord(_oleConnErrMDB, "数据检查结果", null);
                _lstErrorRcdSQL.Clear();
            }
        }

        /// <summary>
        /// Maps the two configured level names to 1 and 2; any other text, including an already
        /// numeric level, is written unchanged. The other checks in this class write errlevel 1
        /// directly instead of calling this.
        /// </summary>
        private string GetErrorLevel(string strErrorLevel)
        {
            switch (strErrorLevel)
            {
                case "严重缺陷":
                    return "1";
                case "轻缺陷":
                    return "2";
                default:
                    return strErrorLevel;
            }
        }

        /// <summary>
        /// Loads config/item elements into a map from tname to its check parameters, keeping
        /// document order within each layer. Every item must carry tname, stype, sfield, sql,
        /// trans, tdemo and tcheck. A single missing attribute throws inside the try, so the whole
        /// configuration comes back as null, not just that item.
        /// </summary>
        public Dictionary<string, List<CheckParamer>> GetXmlConfig(string strFile)
        {
            if (!File.Exists(strFile))
            {
                return null;
            }
            try
            {
                Dictionary<string, List<CheckParamer>> dicTable_Fields = new Dictionary<string, List<CheckParamer>>();

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(strFile);
                XmlNodeList pNodeLst = xmlDoc.SelectNodes("config/item");

                if (pNodeLst != null)
                {
                    foreach (XmlNode elem in pNodeLst)
                    {
                        CheckParamer par = new CheckParamer();
                        par.LyrName = elem.Attributes["tname"].Value;
                        par.LyrType = elem.Attributes["stype"].Value;
                        par.CheckField = elem.Attributes["sfield"].Value;
                        par.SQL = elem.Attributes["sql"].Value;
                        par.TransField = elem.Attributes["trans"].Value;
                        par.Tdemo = elem.Attributes["tdemo"].Value;
                        string strCheck = elem.Attributes["tcheck"].Value;
                        // Only items whose tcheck is true in any letter case, or 1, are kept; e.g.
                        // True and TRUE enable an item, while yes or 0 leave it out.
                        if (strCheck.ToLower() == "true" || strCheck == "1")
                        {
                            if (!dicTable_Fields.ContainsKey(par.LyrName))
                            {
                                dicTable_Fields.Add(par.LyrName, new List<CheckParamer>());
                            }
                            dicTable_Fields[par.LyrName].Add(par);
                        }
                    }
                }
                return dicTable_Fields;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.Message);
            }
            return null;
        }



        /// <summary>
        /// 标识码的合法性检查
        /// </summary>
        /// <param name="map">地图对象</param>
        /// <param name="strCfgPath">配置文件地址</param>
        /// <param name="strCheckName">检查项名称</param>
        public void CheckBsmLegality(Map map, string strCfgPath, string strCheckName)
        {
            //解析图层配置文件
            XmlNodeList nodeLst = null;
            // The base-class entry check supplies the item nodes; a failed check or an empty node
            // list ends the method without recording errors.
            if (!CheckEntranceLegality(map, strCfgPath, strCheckName, ref nodeLst)
                || nodeLst == null || nodeLst.Count == 0)
            {
                return;
            }

            // 获取县代码与图层代码不变
            string strXzqdm = "";
            // All identifiers are checked against one county code taken from the 行政区 layer;
            // without that code nothing is checked.
            if (!GetCountyCode(out strXzqdm) || string.IsNullOrEmpty(strXzqdm))
            {
                return;
            }
            XmlElement itemElem = null;
            string lyrName = "", strIsNullable = "";
            // The connection string is needed to turn each layer name into its layer code.
            string strBridadorConn = BaseGlobalOper.bridadorGetCurConnectionStr(null);
            if (string.IsNullOrEmpty(strBridadorConn))
            {
                return;
            }

            // 遍历每个图层，对每个图层的数据进行合法性分析
            foreach (XmlNode node in nodeLst)
            {
                itemElem = node as XmlElement;
                if (itemElem == null || itemElem.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                // Each item needs a tcheck attribute, since its value is read directly. Only the
                // exact text False disables an item here, because the comparison is
                // case-sensitive; false or 0 leaves it enabled, unlike in GetXmlConfig.
                string strEnable = node.Attributes["tcheck"].Value;
                if (strEnable.CompareTo("False") == 0)
                {
                    continue;
                }
                lyrName = BridadorArcXmlOper.xmlGetAtt(itemElem, "tname");
                if (string.IsNullOrEmpty(lyrName))
                {
                    continue;
                }
                // tnullable defaults to 否; only the exact value 是 lets empty identifiers pass.
                strIsNullable = BridadorArcXmlOper.xmlGetAtt(itemElem, "tnullable");
                if (string.IsNullOrEmpty(strIsNullable))
                {
                    strIsNullable = "否";
                }
                SFeatureCls sfclsCur = BaseMapOper.bridadorMapGetsfcls(map, lyrName, true);

                // dicError starts null and stays null when the layer is missing, the layer code is
                // empty or the layer has no records; in those cases nothing is written for this
                // item.
                Dictionary<long, string> dicError = null;
                CheckBsmLegality_AnalysisSfcls(sfclsCur, strXzqdm, BaseCfgOper.GetLyrCodeBylyrName(lyrName, strBridadorConn), strIsNullable == "是", ref dicError);

                // 将检查结果写入SQLite数据库

                if (dicError != null)
                {
                    // One error is written per offending OID. bsm holds the bad identifier, or 空
                    // for an empty one, and the batch is flushed once per layer.
                    foreach (long lOid in dicError.Keys)
                    {
                        _dicFldValue = new Dictionary<string, object>();
                        _dicFldValue.Add("checkfun", strCheckName);
                        _dicFldValue.Add("checkcode", _strCheckCode);
                        _dicFldValue.Add("oid", lOid.ToString());
                        _dicFldValue.Add("tname", lyrName);
                        _dicFldValue.Add("bsm", dicError[lOid]);
                        _dicFldValue.Add("tdemo", string.Format("【OID={0}】的图元标识码【{1}】不符合标识码的构成规则", lOid, dicError[lOid]));
                        _dicFldValue.Add("errlevel", 1);
                        _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                    }
                    if (_lstErrorRcdSQL.Count > 0)
                    {
                        InsertErrorRecord(_oleConnErrMDB, "数据检查结果", null);
                        _lstErrorRcdSQL.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// 同层内的属性一致性检查
        /// </summary>
        /// <param name="map">地图</param>
        /// <param name="strCfgPath">配置文件地址</param>
        /// <param name="strCheckName">检查项名称</param>
        public void DataCheckInnerLryPropertyConsistency(Map map, string strCfgPath, string strCheckName)
        {
            //解析图层配置文件
            XmlNodeList nodeLst = null;
            if (!CheckEntranceLegality(map, strCfgPath, strCheckName, ref nodeLst)
                || nodeLst == null || nodeLst.Count == 0)
            {
                return;
            }

            XmlElement itemElem = null;
            string lyrName = "", filterFldName = "", corrFldName = "", strEnable = "";

            foreach (XmlNode node in nodeLst)
            {
                itemElem = node as XmlElement;
                if (itemElem == null || itemElem.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                strEnable = node.Attributes["tcheck"].Value;
                if (strEnable.CompareTo("False") == 0)
                {
                    continue;
                }
                // Each item names a layer, filter fields in fldname and correlated fields in
                // corfldname, each list separated by |. Records are grouped by their filter-field
                // values, and any correlated field that takes more than one distinct value within
                // a group is reported.
                lyrName = BridadorArcXmlOper.xmlGetAtt(itemElem, "tname");
                filterFldName = BridadorArcXmlOper.xmlGetAtt(itemElem, "fldname");
                corrFldName = BridadorArcXmlOper.xmlGetAtt(itemElem, "corfldname");
                if (string.IsNullOrEmpty(lyrName)
                    || string.IsNullOrEmpty(filterFldName)
                    || string.IsNullOrEmpty(corrFldName))
                {
                    continue;
                }
                SFeatureCls sfclsCur = BaseMapOper.bridadorMapGetsfcls(map, lyrName, true);
                if (sfclsCur == null)
                {
                    continue;
                }

                Dictionary<string, FieldType> dicFilterFldNameToFieldType = null;
                Dictionary<string, int> dicFilterFldNameToPointLength = null;
                Dictionary<string, FieldType> dicCorFldNameToFieldType = null;
                Dictionary<string, int> dicCorFldNameToPointLength = null;

                string[] arrFilterFlds = filterFldName.Split('|');
                string[] arrCorFlds = corrFldName.Split('|');
                if (arrFilterFlds.Length * arrCorFlds.Length == 0)
                {
                    continue;
                }
                // Field types and decimal places are resolved once per layer, and the item is
                // skipped when none of the named fields exists. Names that do not exist are
                // dropped silently and later add nothing to the grouping keys.
                if (!AnalysisArrFldsStr(sfclsCur, arrFilterFlds, ref dicFilterFldNameToFieldType, ref dicFilterFldNameToPointLength))
                {
                    continue;
                }
                if (!AnalysisArrFldsStr(sfclsCur, arrCorFlds, ref dicCorFldNameToFieldType, ref dicCorFldNameToPointLength))
                {
                    continue;
                }

                Dictionary<string, Dictionary<string, List<string>>> dicFilterFldValueToCorFldValueDic = null;         // 用于保存以过滤字段的值构成的串与对应的相关字段的序列与其值的字典
                Dictionary<string, List<string>> dicFilterFldValueToBsmLst = null;                                      // 用于保存以过滤字段的值构成的串与该过滤字段串对应的标识码列表

                // GetGroupValues also returns false for a layer with no records, so an empty layer
                // is logged as a failed check.
                if (!GetGroupValues(sfclsCur, arrFilterFlds, arrCorFlds, dicFilterFldNameToFieldType, dicFilterFldNameToPointLength, dicCorFldNameToFieldType, dicCorFldNameToPointLength, ref dicFilterFldValueToCorFldValueDic, ref dicFilterFldValueToBsmLst))
                {
                    DebugTool.yDebugStrTime(string.Format("【{0}】图层检查失败!", lyrName));
                    continue;
                }

                List<string> lstBsm = null;
                // lstBsm is filled in step with the messages, one joined identifier list per
                // message, so index n below pairs each message with its group's identifiers. 空 is
                // written if the two lists ever differ in length.
                List<string> lstErrorMsg = GetErrorMsgLst(dicFilterFldValueToCorFldValueDic, arrFilterFlds, arrCorFlds, dicFilterFldValueToBsmLst, ref lstBsm);

                // 将检查结果写入SQLite数据库
                if (lstErrorMsg != null)
                {
                    int n = -1;
                    foreach (string strErrInfo in lstErrorMsg)
                    {
                        n++;
                        _dicFldValue = new Dictionary<string, object>();
                        _dicFldValue.Add("checkfun", strCheckName);
                        _dicFldValue.Add("checkcode", _strCheckCode);
                        _dicFldValue.Add("tname", lyrName);
                        _dicFldValue.Add("tdemo", strErrInfo);
                        _dicFldValue.Add("bsm", lstBsm != null && lstBsm.Count > n ? lstBsm[n] : "空");
                        _dicFldValue.Add("errlevel", 1);
                        _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                    }
                    if (_lstErrorRcdSQL.Count > 0)
                    {
                        InsertErrorRecord(_oleConnErrMDB, "数据检查结果", null);
                        _lstErrorRcdSQL.Clear();
                    }
                }


            }
        }

        /// <summary>
        /// 从行政区图层获取县级行政区代码（行政区代码的前6位）
        /// </summary>
        /// <param name="strXzqdm">县级行政区代码</param>
        /// <returns>是否获取成功</returns>
        private bool GetCountyCode(out string strXzqdm)
        {
            // The 行政区 layer is found through the global current-map lookup, not through the Map
            // passed to the checks. The first record with a non-null 行政区代码 decides the code, and
            // later records are not compared. E.g. 123456789012 yields 123456, while a value
            // shorter than six characters makes the lookup fail.
            strXzqdm = "";
            SFeatureCls sfclsXzq = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            if (sfclsXzq == null)
            {
                DebugTool.yDebugStrTime("行政区图层不存在，无法获取县代码！");
                return false;
            }
            bool bRet = true;
            RecordSet rcdset = CommonOprClass.GetRecoreSetByFilterAndSpa(sfclsXzq, "", null, SpaQueryMode.SpaQueryNone, SetCursorType.CursorForwardOnly);
            if (rcdset == null || !rcdset.MoveFirst())
            {
                bRet = false;
            }
            else
            {
                object objXzqdm = null;
                for (; !rcdset.IsEOF; rcdset.MoveNext())
                {
                    objXzqdm = CommonOprClass.GetObjValueOfRecord(rcdset.Att, "行政区代码");
                    if (objXzqdm != null)
                    {
                        break;
                    }
                }
                if (objXzqdm == null)
                {
                    DebugTool.yDebugStrTime("行政区图层取不到行政区代码字段的非空属性值，请查看图层属性是否正确！");
                    bRet = false;
                }
                else
                {
                    string strCode = objXzqdm.ToString();
                    if (strCode.Length < 6)
                    {
                        DebugTool.yDebugStrTime(string.Format("行政区图层取到行政区代码为[{0}],无法获取到县级代码，请查看图层属性是否正确！", strCode));
                        bRet = false;
                    }
                    else
                    {
                        strXzqdm = strCode.Substring(0, 6);
                    }
                }
            }
            CommonOprClass.ReleaseRecordSet(rcdset);
            return bRet;
        }

        #region 标识码合法性检查


        /// <summary>
        /// 根据图层对象对图层对象进行遍历，对每个图元的标识码进行分析，将分析结果存储在字典中
        /// </summary>
        /// <param name="sfcls">待分析的图层</param>
        /// <param name="strXzqdm">行政区代码</param>
        /// <param name="strLyrCode">图层代码</param>
        /// <param name="bNullable">是否可为空</param>
        /// <param name="dicError">错误字典</param>
        private void CheckBsmLegality_AnalysisSfcls(SFeatureCls sfcls, string strXzqdm, string strLyrCode, bool bNullable, ref Dictionary<long, string> dicError)
        {
            // Returns without touching dicError when the layer or layer code is missing or the
            // layer is empty, so the caller's null stays null. Otherwise dicError is created or
            // cleared and then filled with OID to offending identifier.
            if (sfcls == null || string.IsNullOrEmpty(strLyrCode))
            {
                return;
            }
            RecordSet rcdset = CommonOprClass.GetRecoreSetByFilterAndSpa(sfcls, "", null, SpaQueryMode.SpaQueryNone, SetCursorType.CursorForwardOnly);
            if (rcdset == null || !rcdset.MoveFirst())
            {
                CommonOprClass.ReleaseRecordSet(rcdset);
                return;
            }
            dicError = dicError == null ? new Dictionary<long, string>() : dicError;
            dicError.Clear();

            object objValue = null;
            string strBsm = "";
            while (!rcdset.IsEOF)
            {
                Record rcd = rcdset.Att;
                objValue = CommonOprClass.GetObjValueOfRecord(rcd, "标识码");
                strBsm = objValue == null ? "" : objValue.ToString();
                // An empty identifier is an error, recorded as 空, unless the item is nullable; it
                // is never tested against the composition rule.
                if (string.IsNullOrEmpty(strBsm))
                {
                    if (!bNullable)
                    {
                        dicError.Add(rcdset.CurrentID, "空");
                    }
                    rcdset.MoveNext();
                    continue;
                }
                // A valid identifier has 18 characters: a 6-character county code, a 4-character
                // layer code and an 8-character serial that parses as a non-zero int. E.g. with
                // county 123456 and layer code 1001, 123456100100000001 passes, 123456100100000000
                // fails on the zero serial, and 12345610010000001 fails on length. A layer code
                // that is not exactly 4 characters long can never match.
                int n = 0;
                if ((!(strBsm.Length == 18 && strBsm.Substring(0, 6) == strXzqdm
                    && strBsm.Substring(6, 4) == strLyrCode && int.TryParse(strBsm.Substring(10), out n)))
                    || n == 0
                    )
                {
                    dicError.Add(rcdset.CurrentID, strBsm);
                }
                rcdset.MoveNext();
            }
            CommonOprClass.ReleaseRecordSet(rcdset);
        }

        #endregion

        #region 同层内的属性一致性检查

        /// <summary>
        /// （同层内的属性一致性检查——）暂未使用上
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="strFilterFlds"></param>
        /// <param name="strCorFlds"></param>
        /// <param name="dicError"></param>
        private void DataCheckInnerLryPropertyConsistency_AnalysisSfcls(SFeatureCls sfcls, string strFilterFlds, string strCorFlds, ref Dictionary<long, string> dicError)
        {
            if (sfcls == null || string.IsNullOrEmpty(strFilterFlds) || string.IsNullOrEmpty(strCorFlds))
            {
                return;
            }

            // dicError is created if null and emptied up front, so a caller whose inputs pass the
            // first guard always gets an empty dictionary back.
            dicError = dicError == null ? new Dictionary<long, string>() : dicError;
            dicError.Clear();

            #region 检查相关字段的类型是否为整型

            string[] arrFilterFlds = strFilterFlds.Split('|');
            string[] arrCorFlds = strCorFlds.Split('|');
            if (arrFilterFlds.Length * arrCorFlds.Length == 0)
            {
                return;
            }

            Dictionary<string, FieldType> dicFilterFldNameToFieldType = null;
            Dictionary<string, int> dicFldNameToPointLength = null;
            Dictionary<string, FieldType> dicFldNameToFieldType = null;
            Dictionary<string, int> dicCorFldNameToPointLength = null;
            if (!AnalysisArrFldsStr(sfcls, arrFilterFlds, ref dicFilterFldNameToFieldType, ref dicFldNameToPointLength))
            {
                return;
            }
            if (!AnalysisArrFldsStr(sfcls, arrFilterFlds, ref dicFldNameToFieldType, ref dicCorFldNameToPointLength))
            {
                return;
            }
            #endregion

            RecordSet rcdset = CommonOprClass.GetRecoreSetByFilterAndSpa(sfcls, "", null, SpaQueryMode.SpaQueryNone, SetCursorType.CursorForwardOnly);
            if (rcdset == null || !rcdset.MoveFirst())
            {
                CommonOprClass.ReleaseRecordSet(rcdset);
                return;
            }
            CommonOprClass.ReleaseRecordSet(rcdset);
        }

        /// <summary>
        /// 将字段名数组中各字段的类型与小数位数写入字典
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="arrFldsStr"></param>
        /// <param name="dicFldNameToFieldType"></param>
        /// <param name="dicFldNameToPointLength"></param>
        /// <returns></returns>
        private bool AnalysisArrFldsStr(SFeatureCls sfcls, string[] arrFldsStr, ref Dictionary<string, FieldType> dicFldNameToFieldType, ref Dictionary<string, int> dicFldNameToPointLength)
        {
            // Fills name to FieldType and name to decimal places for each layer field whose name
            // appears exactly, case-sensitively, in arrFldsStr, creating the dictionaries if they
            // are null. Returns true only when at least one name matched. Entries are added with
            // Add, so a dictionary passed in already holding one of these names would throw.
            if (sfcls == null || arrFldsStr == null || arrFldsStr.Length == 0)
            {
                return false;
            }
            dicFldNameToFieldType = dicFldNameToFieldType == null ? new Dictionary<string, FieldType>() : dicFldNameToFieldType;
            dicFldNameToPointLength = dicFldNameToPointLength == null ? new Dictionary<string, int>() : dicFldNameToPointLength;
            Fields flds = sfcls.Fields;
            if (flds == null)
            {
                return false;
            }
            int nFldsCount = flds.Count;
            Field fldCur = null;
            string strFldName = "";
            for (int i = 0; i < nFldsCount; i++)
            {
                fldCur = flds.GetItem(i);
                strFldName = fldCur.FieldName;
                if (arrFldsStr.Contains(strFldName) && fldCur != null)
                {
                    dicFldNameToFieldType.Add(strFldName, fldCur.FieldType);
                    dicFldNameToPointLength.Add(strFldName, fldCur.PointLength);
                    CommonOprClass.ReleaseIDisposableObjs(fldCur);
                }
            }
            CommonOprClass.ReleaseIDisposableObjs(flds);
            return dicFldNameToFieldType.Count == 0 ? false : true;
        }

        private Dictionary<string, List<string>> ConstructDicOfCorFldNames(string[] arrCorFldNames)
        {
            // Builds one empty value list per distinct correlated field name; duplicate names
            // collapse into one key, and null or empty input gives null.
            if (arrCorFldNames == null || arrCorFldNames.Length == 0)
            {
                return null;
            }
            Dictionary<string, List<string>> dicRet = new Dictionary<string, List<string>>();
            foreach (var strCorFldName in arrCorFldNames)
            {
                if (!dicRet.ContainsKey(strCorFldName))
                {
                    dicRet.Add(strCorFldName, new List<string>());
                }
            }
            return dicRet;
        }

        /// <summary>
        /// 获取根据过滤字段的值对相关字段的值进行分组
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="arrFilterFlds"></param>
        /// <param name="arrCorFlds"></param>
        /// <param name="dicFilterFldNameToFieldType"></param>
        /// <param name="dicFilterFldNameToPointLength"></param>
        /// <param name="dicCorFldNameToFieldType"></param>
        /// <param name="dicCorFldNameToPointLength"></param>
        /// <param name="dicFilterFldValueToCorFldValueDic"></param>
        /// <param name="dicFilterFldValueToBsmLst"></param>
        /// <returns></returns>
        private bool GetGroupValues(SFeatureCls sfcls, string[] arrFilterFlds, string[] arrCorFlds, Dictionary<string, FieldType> dicFilterFldNameToFieldType, Dictionary<string, int> dicFilterFldNameToPointLength, Dictionary<string, FieldType> dicCorFldNameToFieldType, Dictionary<string, int> dicCorFldNameToPointLength, ref Dictionary<string, Dictionary<string, List<string>>> dicFilterFldValueToCorFldValueDic, ref Dictionary<string, List<string>> dicFilterFldValueToBsmLst)
        {
            // Reads the layer once and fills two dictionaries keyed by the joined filter-field
            // values. One holds the identifiers of the records in each group; the other holds, for
            // each correlated field, the distinct values seen in the group in first-seen order.
            // E.g. records (A=x,B=1), (A=x,B=2), (A=y,B=3) with filter A and correlated B give x
            // to {B: [1,2]} and y to {B: [3]}. On false the caller's dictionaries are left as
            // passed.
            if (sfcls == null || arrFilterFlds == null || arrFilterFlds.Length == 0
                || arrCorFlds == null || arrCorFlds.Length == 0
                || dicFilterFldNameToFieldType == null || dicFilterFldNameToPointLength == null || dicCorFldNameToFieldType == null || dicCorFldNameToPointLength == null)
            {
                return false;
            }
            bool bSuccessed = true;
            RecordSet rcdset = CommonOprClass.GetRecoreSetByFilterAndSpa(sfcls, "", null, SpaQueryMode.SpaQueryNone, SetCursorType.CursorForwardOnly);
            if (rcdset == null || !rcdset.MoveFirst())
            {
                bSuccessed = false;
            }
            else
            {
                dicFilterFldValueToCorFldValueDic = new Dictionary<string, Dictionary<string, List<string>>>();
                dicFilterFldValueToBsmLst = new Dictionary<string, List<string>>();
                // 将数据合规性检查的同时，完成分组操作

                while (!rcdset.IsEOF)
                {
                    Record recordCur = rcdset.Att;
                    string strFilterFldVal = GetValuesFromRecord(recordCur, arrFilterFlds, dicFilterFldNameToFieldType, dicFilterFldNameToPointLength);
                    // An empty key can arise only when none of the filter fields is in the type
                    // dictionaries, since each resolved field contributes at least 空.
                    if (string.IsNullOrEmpty(strFilterFldVal))
                    {
                        rcdset.MoveNext();
                        continue;
                    }
                    object objBsm = CommonOprClass.GetObjValueOfRecord(recordCur, "标识码");
                    // A null identifier is kept as 空, so a group's identifier list still has one
                    // entry per record.
                    string strBsm = objBsm == null ? "空" : objBsm.ToString();
                    if (!dicFilterFldValueToBsmLst.ContainsKey(strFilterFldVal))
                    {
                        dicFilterFldValueToBsmLst.Add(strFilterFldVal, new List<string>(new string[] { strBsm }));
                    }
                    else
                    {
                        List<string> lstBsms = dicFilterFldValueToBsmLst[strFilterFldVal];
                        lstBsms.Add(strBsm);
                        dicFilterFldValueToBsmLst[strFilterFldVal] = lstBsms;
                    }
                    Dictionary<string, List<string>> dicFldValuesCur = null;
                    if (!dicFilterFldValueToCorFldValueDic.ContainsKey(strFilterFldVal))
                    {
                        dicFldValuesCur = new Dictionary<string, List<string>>();
                        dicFilterFldValueToCorFldValueDic.Add(strFilterFldVal, dicFldValuesCur);
                    }
                    else
                    {
                        dicFldValuesCur = dicFilterFldValueToCorFldValueDic[strFilterFldVal];
                    }
                    foreach (var strCorFld in arrCorFlds)
                    {
                        // Each correlated field is read on its own, so its value is a single
                        // formatted value or 空, and values that are equal after formatting count
                        // once.
                        string strCurFldValue = GetValuesFromRecord(recordCur, new string[] { strCorFld }, dicCorFldNameToFieldType, dicCorFldNameToPointLength);
                        List<string> lstVals = null;
                        if (!dicFldValuesCur.ContainsKey(strCorFld))
                        {
                            lstVals = new List<string>();
                            dicFldValuesCur.Add(strCorFld, lstVals);
                        }
                        else
                        {
                            lstVals = dicFldValuesCur[strCorFld];
                        }
                        if (lstVals == null || lstVals.Contains(strCurFldValue))
                        {
                            continue;
                        }
                        lstVals.Add(strCurFldValue);
                        dicFldValuesCur[strCorFld] = lstVals;
                    }
                    dicFilterFldValueToCorFldValueDic[strFilterFldVal] = dicFldValuesCur;
                    rcdset.MoveNext();
                }
            }
            CommonOprClass.ReleaseRecordSet(rcdset);
            return bSuccessed;
        }

        private List<string> GetErrorMsgLst(Dictionary<string, Dictionary<string, List<string>>> dic, string[] arrFilterFldNames, string[] arrCorFldNames, Dictionary<string, List<string>> dicFilterFldValueToBsmLst, ref List<string> lstBsm)
        {
            // Produces one message for each group and correlated field that has two or more
            // distinct values, and appends that group's identifiers joined by | at the same
            // moment. A group where two correlated fields disagree therefore yields two messages
            // with the same identifier string. Single-valued fields produce nothing.
            if (!(dic != null && arrFilterFldNames != null && arrCorFldNames != null) || arrFilterFldNames.Length * arrCorFldNames.Length == 0)
            {
                return null;
            }
            lstBsm = new List<string>();
            List<string> lstRet = new List<string>();
            foreach (var keyFilterFldVals in dic.Keys)
            {
                Dictionary<string, List<string>> dicPairOfCorFldNameToVals = dic[keyFilterFldVals];
                if (dicPairOfCorFldNameToVals == null || dicPairOfCorFldNameToVals.Count == 0)
                {
                    continue;
                }
                string str = "";
                foreach (var keyCorFld in dicPairOfCorFldNameToVals.Keys)
                {
                    List<string> lstValsOfCorFld = dicPairOfCorFldNameToVals[keyCorFld];
                    if (lstValsOfCorFld == null)
                    {
                        continue;
                    }
                    int nValCount = lstValsOfCorFld.Count;
                    if (nValCount == 0 || nValCount == 1)
                    {
                        continue;
                    }
                    if (dicFilterFldValueToBsmLst != null && dicFilterFldValueToBsmLst.ContainsKey(keyFilterFldVals))
                    {
                        lstBsm.Add(string.Join("|", dicFilterFldValueToBsmLst[keyFilterFldVals]));
                    }
                    str = string.Format("【{0}】字段集（以|分割）的值【{1}】（以|分割）对应的字段【{2}】出现了【{3}】个值【{4}】(以|分割)",
                    string.Join("|", arrFilterFldNames), keyFilterFldVals,
                    keyCorFld, nValCount.ToString(),
                    string.Join("|", lstValsOfCorFld)
                    );
                    lstRet.Add(str);
                }
            }
            return lstRet;
        }

        /// <summary>
        /// 按字段名数组从记录中取值，去重后以|连接
        /// </summary>
        /// <param name="rcd"></param>
        /// <param name="arrFldNames"></param>
        /// <param name="dicFldNameToFieldType"></param>
        /// <param name="dicFldNameToPointLength"></param>
        /// <returns></returns>
        private string GetValuesFromRecord(Record rcd, string[] arrFldNames, Dictionary<string, FieldType> dicFldNameToFieldType, Dictionary<string, int> dicFldNameToPointLength)
        {
            // Builds the text key for one record. Fields missing from either dictionary are
            // skipped, a null or unparsable value becomes 空, and repeated values within the record
            // are kept once, joined by | in field order. E.g. F1=01 and F2=01 give 01, while F1=01
            // and a null F2 give 01|空.
            if (rcd == null || arrFldNames == null || arrFldNames.Length == 0 || dicFldNameToFieldType == null || dicFldNameToPointLength == null)
            {
                return "";
            }
            object objValCur = null;
            string strValCur = "";
            List<string> lstValues = new List<string>();
            foreach (string strFldName in arrFldNames)
            {
                if (!dicFldNameToFieldType.ContainsKey(strFldName) || !dicFldNameToPointLength.ContainsKey(strFldName))
                {
                    continue;
                }
                strValCur = "";
                objValCur = CommonOprClass.GetObjValueOfRecord(rcd, strFldName);
                if (objValCur != null)
                {
                    FieldType fldType = dicFldNameToFieldType[strFldName];
                    double dVal = 0;
                    // Double, Float and SmallInt values are reformatted with the field's decimal
                    // places; e.g. 3.14159 with two places becomes 3.14, so values that differ
                    // only beyond the stored precision group together. A value that does not parse
                    // as a double leaves the text empty, and it then becomes 空.
                    if (fldType == FieldType.Double || fldType == FieldType.Float || fldType == FieldType.SmallInt)
                    {
                        //如果是浮点类型，则按该字段在表结构中的“小数位”来取值
                        if (double.TryParse(objValCur.ToString(), out dVal))
                        {
                            strValCur = dVal.ToString(string.Format("f{0}", dicFldNameToPointLength[strFldName]));
                        }
                    }
                    else
                    {
                        strValCur = CommonOprClass.GetStrValueOfRecord(rcd, strFldName);
                    }
                }
                if (string.IsNullOrEmpty(strValCur))
                {
                    strValCur = "空";
                }
                if (!lstValues.Contains(strValCur))
                {
                    lstValues.Add(strValCur);
                }
            }
            return string.Join("|", lstValues);
        }

        #endregion

        // 检查耕地坡度级别是否按图斑最大面积赋值

        /// <summary>
        /// 静态性检查
        /// </summary>
        /// <param name="map">地图</param>
        /// <param name="strCfgPath"></param>
        /// <param name="strCheckName">检查项名称</param>
        public void CheckGdpdjb(Map map, string strCfgPath, string strCheckName)
        {
            //解析图层配置文件
            XmlNodeList nodeLst = null;
            if (!CheckEntranceLegality(map, strCfgPath, strCheckName, ref nodeLst)
                || nodeLst == null || nodeLst.Count == 0)
            {
                return;
            }

            XmlElement itemElem = null;
            string strLyrDltb = "", strLyrPdtOrGddb = "", strEnable = "";

            foreach (XmlNode node in nodeLst)
            {
                itemElem = node as XmlElement;
                if (itemElem == null || itemElem.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                strEnable = node.Attributes["tcheck"].Value;
                if (strEnable.CompareTo("False") == 0)
                {
                    continue;
                }
                // tname is the 地类图斑 layer and corname the slope or break layer; both must be on
                // the map, or the item is skipped after a debug message. Errors are recorded later
                // under a fixed check name and table name rather than strCheckName or tname, and
                // the returned bool is not inspected.
                strLyrDltb = BridadorArcXmlOper.xmlGetAtt(itemElem, "tname");
                strLyrPdtOrGddb = BridadorArcXmlOper.xmlGetAtt(itemElem, "corname");
                SFeatureCls sfclsDltb = BaseMapOper.bridadorMapGetsfcls(map, strLyrDltb, true);
                SFeatureCls sfclsPdtOrGddb = BaseMapOper.bridadorMapGetsfcls(map, strLyrPdtOrGddb, true);

                if (sfclsDltb == null || sfclsPdtOrGddb == null)
                {
                    DebugTool.yDebugStrTime("耕地坡度级别按最大面积赋值检查时缺少关联的图层!");
                    continue;
                }
                Dictionary<long, string> m_dicOidGdpdj = new Dictionary<long, string>();
                GetPdjAndWriteErrors(sfclsDltb, sfclsPdtOrGddb, ref m_dicOidGdpdj);
            }
        }

        /// <summary>
        /// 根据字典中耕地的OID及其对应坡度级别检查耕地坡度级别并写入错误
        /// </summary>
        /// <param name="sfclsDltb"></param>
        /// <param name="dic"></param>
        /// <param name="strCheckName"></param>
        /// <param name="strLyrName"></param>
        private void CheckGdpdjbByDic(SFeatureCls sfclsDltb, Dictionary<long, string> dic, string strCheckName, string strLyrName)
        {
            // Does nothing when dic is empty, so a layer pair with no usable overlap pieces
            // produces no errors at all. Otherwise every record whose 地类编码 is one of the three
            // filter codes has its level compared as text with the expected one.
            if (sfclsDltb == null || dic == null || dic.Count == 0)
            {
                return;
            }
            string strFilter = string.Format("{0} = '0101'  or {0} = '0102' or {0} = '0103' ", "地类编码");
            RecordSet rcdset = CommonOprClass.GetRecoreSetByFilterAndSpa(sfclsDltb, strFilter, null, SpaQueryMode.SpaQueryNone, SetCursorType.CursorForwardOnly);
            if (rcdset == null || !rcdset.MoveFirst())
            {
                CommonOprClass.ReleaseRecordSet(rcdset);
                return;
            }
            Dictionary<string, object> dicTmp = null;
            for (; !rcdset.IsEOF; rcdset.MoveNext())
            {
                long lOid = rcdset.CurrentID;
                string strGdpdj = CommonOprClass.GetStrValueOfRecord(rcdset.Att, "耕地坡度级别");
                string strBsm = CommonOprClass.GetStrValueOfRecord(rcdset.Att, "标识码");
                // A record with no entry in dic is expected to hold the literal 空, so it is
                // reported unless its stored text equals 空. E.g. dic[12] = 3 and a stored level of
                // 2 give an error saying OID 12 should be 3 but is 2; a stored 3 gives none.
                string strGdpdj1 = dic.ContainsKey(lOid) ? dic[lOid] : "空";
                if (strGdpdj.CompareTo(strGdpdj1) != 0)
                {
                    string strError = string.Format("OID=[{0}]的图元的坡度级别应该为[{1}],而当前的坡度级别为[{2}]", lOid.ToString(), strGdpdj1, ((strGdpdj == "") ? "空" : strGdpdj));
                    dicTmp = new Dictionary<string, object>();
                    dicTmp.Add("checkfun", strCheckName);
                    dicTmp.Add("checkcode", _strCheckCode);
                    dicTmp.Add("tname", strLyrName);
                    dicTmp.Add("tdemo", strError);
                    dicTmp.Add("oid", lOid);
                    dicTmp.Add("bsm", strBsm ?? "");
                    dicTmp.Add("errlevel", 1);
                    _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", dicTmp));
                }
            }
            if (_lstErrorRcdSQL.Count > 0)   //启用批处理
            {
                InsertErrorRecord(_oleConnErrMDB, "数据检查结果", null);
                _lstErrorRcdSQL.Clear();
            }
            CommonOprClass.ReleaseRecordSet(rcdset);
        }


        /// <summary>
        /// 地类图斑与坡度图层求交得到字典
        /// </summary>
        /// <param name="m_sfclsDltb">地类图斑</param>
        /// <param name="m_sfclsPdtOrGddb">坡度图层或耕地断点</param>
        /// <param name="m_dicOidGdpdj">耕地的OID与坡度级别字典</param>
        /// <returns></returns>
        private bool GetPdjAndWriteErrors(SFeatureCls m_sfclsDltb, SFeatureCls m_sfclsPdtOrGddb, ref Dictionary<long, string> m_dicOidGdpdj)
        {
            bool bRet = false;
            // Intersects the parcels with the slope layer into a temporary region class, sums the
            // overlap area per parcel and slope level 1 to 5, and picks one level per parcel with
            // HandlePdjb before handing the result to CheckGdpdjbByDic. Failures are reported in
            // the 耕地坡度OR耕地等别赋值结果 environment variable as well as the debug log.
            DataBase tmpBase = DataBase.OpenTempDB();
            if (tmpBase == null)
            {
                DebugTool.yDebugStrTime("打开临时库失败！");
                Environment.SetEnvironmentVariable("耕地坡度OR耕地等别赋值结果", "创建临时库失败");
                return bRet;
            }
            Dictionary<string, long> m_dicValueOID = new Dictionary<string, long>();
            bool m_bBacked = true;
            bool m_bSPO = false;
            if (!m_bSPO)
            {
                //备份要求交的要素类，为后期删除等的工作准备条件
                string strFilter = string.Format("{0} = '0101'  or {0} = '0102' or {0} = '0103' ", "地类编码");
                // BackupOID receives m_dicValueOID, which the loop below reads as 标识码 to parcel
                // OID; overlay pieces are mapped back to their parcel only through this
                // dictionary, so a piece whose identifier is absent from it is ignored.
                string strErrBack = BaseSurveyOper.BackupOID(m_sfclsDltb, "标识码", ref m_dicValueOID, strFilter);
                if (!string.IsNullOrWhiteSpace(strErrBack))
                {
                    DebugTool.yDebugStrTime(string.Format("备份OID字段失败：{0}", strErrBack));
                    // A message that starts with key值 and is longer than 5 characters loses its
                    // first 4 characters, exactly that prefix, before it is stored in the
                    // environment variable.
                    strErrBack = (strErrBack.StartsWith("key值") && strErrBack.Length > 5) ? strErrBack.Substring(4) : strErrBack;
                    Environment.SetEnvironmentVariable("耕地坡度OR耕地等别赋值结果", strErrBack);
                    DebugTool.yDebugStrTime(string.Format("{0}", strErrBack));
                    return false;
                }
                m_bSPO = true;
            }
            Dictionary<long, double[]> m_dicOidPdd = new Dictionary<long, double[]>();                     //以地类图斑标识码为key，记录地类图斑对应坡度图层图斑面积集合
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorForwardOnly;
            SPOverlayOption nSPOverlayOption = new SPOverlayOption();
            nSPOverlayOption.OverlayType = OverlayType.Intersect;
            nSPOverlayOption.AttOptType = OverlayAttOptType.DataPriority;
            nSPOverlayOption.InfoOptType = OverlayInfoOptType.Defaultly;
            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis pSpatialAna = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            pSpatialAna.ShowBar = false;                                //设置是否进行公共操作中的过程中的进度条询问。
            pSpatialAna.Tolerance = 0.001;                              //叠加分析的精度
            SFeatureCls tmpSfcls = new SFeatureCls(tmpBase);
            // A new GUID names the output class, so every call writes its overlay into a class
            // with a fresh name.
            int nCreateReturn = tmpSfcls.Create(Guid.NewGuid().ToString(), GeomType.Reg, 0, 0, null);

            //进行图形叠加分析，并将结果输出到临时库中的图层
            pSpatialAna.SP_OverLay(m_sfclsDltb, m_sfclsPdtOrGddb, tmpSfcls, nSPOverlayOption);

            // No intersecting pieces counts as success but skips CheckGdpdjbByDic, so no error is
            // written for the parcels.
            if (tmpSfcls.Count > 0)    //存在相交才对数据进行操作
            {
                Fields fields = tmpSfcls.Fields;
                if (fields != null)
                {
                    int nIndexOfColShape = BaseFldOper.bridadorGetFieldNo(fields, "mpArea", false);
                    int nIndexOfPdjItemDlg = BaseFldOper.bridadorGetFieldNo(fields, "耕地坡度级别", false);
                    int nIndexOfPdjItemPdt = BaseFldOper.bridadorGetFieldNo(fields, "坡度级别", false);
                    int nIndexToBSM = BaseFldOper.bridadorGetFieldNo(fields, "标识码", false);
                    // The loop needs the overlay output to contain mpArea, 耕地坡度级别, 坡度级别 and 标识码;
                    // if any of them is absent, the method returns false without writing errors.
                    if (nIndexOfColShape >= 0 && nIndexOfPdjItemDlg >= 0 && nIndexOfPdjItemPdt >= 0 && nIndexToBSM >= 0)
                    {
                        string strFilter = string.Format("{0} = '0101'  or {0} = '0102' or {0} = '0103' ", "地类编码");
                        // The overlay output is filtered on the same 地类编码 codes as the backup, so
                        // only pieces of those parcels are summed.
                        queryDef.Filter = strFilter;
                        RecordSet pRecordSet = tmpSfcls.Select(queryDef);
                        if (pRecordSet != null && pRecordSet.Count > 0)
                        {
                            Record pRecord = null;
                            long lid = 0;
                            Object ObjPdj = null;           // 当前记录的字段值
                            Object ObjBsm = null;                //地类图斑标识码
                            Object ObjPdd = null;

                            string strPdj = "";                  
                            string strBsm = "";
                            long lOid = 0;                        //以标识码为依据，获取其对应OID
                            int nPdj = 0;
                            double dShape = 0;
                            double[] dAreaTmp = null;            //保存单个图斑切割后的坡度级别对应总坡度面积
                            // Walks the forward-only cursor until it reports EOF. Pieces with a
                            // non-positive ID, no identifier, an identifier missing from the
                            // backup, or a slope level outside 1 to 5 are skipped.
                            for (bool fNext = pRecordSet.MoveFirst(); fNext && !pRecordSet.IsBOF; fNext = pRecordSet.MoveNext())
                            {
                                if (fNext == pRecordSet.IsEOF)
                                    break;
                                pRecord = pRecordSet.Att;             //获取当前记录
                                lid = pRecordSet.CurrentID;
                                if (!(lid > 0))
                                    continue;

                                ObjPdj = pRecord.get_FldVal(nIndexOfPdjItemDlg);     //获取当前记录“耕地坡度级别”内容
                                // m_bBacked is true here, so the current 耕地坡度级别 of a piece never
                                // causes it to be skipped.
                                if (!m_bBacked && ObjPdj != null)                     //是否已备份坡度级别字段
                                {
                                    strPdj = ObjPdj.ToString();
                                    if (!string.IsNullOrWhiteSpace(strPdj))
                                        continue;
                                }

                                ObjBsm = pRecord.get_FldVal(nIndexToBSM);           //获取当前记录的“标识码”栏位内容
                                if (null == ObjBsm)
                                    continue;
                                else
                                    strBsm = ObjBsm.ToString();
                                if (!m_dicValueOID.ContainsKey(strBsm))             //字典是否包含改标识码
                                    continue;
                                lOid = m_dicValueOID[strBsm];
                                if (!(lOid > 0))
                                    continue;

                                ObjPdj = null;
                                strPdj = ""; nPdj = 0;
                                ObjPdj = pRecord.get_FldVal(nIndexOfPdjItemPdt);     //获取当前记录耕地的坡度级别
                                if (ObjPdj == null)
                                    continue;
                                else
                                    strPdj = ObjPdj.ToString();
                                // A 坡度级别 that does not parse leaves nPdj at 0, and the range check
                                // below drops that piece.
                                int.TryParse(strPdj, out nPdj);

                                if (nPdj < 1 || nPdj > 5)
                                    continue;

                                ObjPdj = null;
                                strPdj = ""; dShape = 0;
                                ObjPdj = pRecord.get_FldVal(nIndexOfColShape);       //获取当前记录“mpArea”内容
                                if (ObjPdj == null)
                                    continue;
                                else
                                    strPdj = ObjPdj.ToString();
                                // An unparsable mpArea counts as area 0, but it still creates the
                                // parcel's entry.
                                double.TryParse(strPdj, out dShape);

                                ObjPdd = null;
                                // Areas accumulate per parcel OID in five slots, at index level
                                // minus 1. E.g. pieces of OID 7 at level 2 (30), level 3 (50) and
                                // level 2 (25) give [0, 55, 50, 0, 0].
                                if (m_dicOidPdd.ContainsKey(lOid))                   //根据OID得到“相应图斑面积在不同坡度对应面积“内容
                                {
                                    ObjPdd = m_dicOidPdd[lOid];
                                    if (ObjPdd == null)
                                        continue;
                                    else
                                        dAreaTmp = ObjPdd as double[];
                                    dAreaTmp[nPdj - 1] += dShape;                   //key(OID)确定的某个值对应的坡度级别下的面积累加
                                    m_dicOidPdd[lOid] = dAreaTmp;
                                }
                                else                                                //key(OID)不存在而要进行数组初始化和赋值
                                {
                                    int nLength = 5;
                                    dAreaTmp = new double[nLength];
                                    for (int i = 0; i < nLength; i++)
                                    {
                                        dAreaTmp[i] = 0;
                                    }
                                    dAreaTmp[nPdj - 1] = dShape;
                                    m_dicOidPdd.Add(lOid, dAreaTmp);
                                }
                            }

                            Dictionary<long, string> dicOidGdpdj = new Dictionary<long, string>();

                            // Method 3 is always chosen here, so the level with the largest summed
                            // area wins; for [0, 55, 50, 0, 0] parcel 7 is expected to hold level
                            // 2.
                            foreach (var item in m_dicOidPdd)
                            {
                                //0最高坡度级别，1最低坡度级别，2坡度级别加权平均，3按切割后最大面积对应的坡度级别赋值
                                HandlePdjb(item.Key, item.Value, ref dicOidGdpdj, 3);
                            }
                            CheckGdpdjbByDic(m_sfclsDltb, dicOidGdpdj, "耕地坡度级别按面积最大赋值", "地类图斑");
                            bRet = true;
                        }
                    }
                }
            }
            else
            {
                bRet = true;
            }

            // Cleanup shared by the intersecting and the non-intersecting paths.
            nSPOverlayOption.Dispose();
            pSpatialAna.Dispose();
            tmpSfcls.Close();
            tmpSfcls.Dispose();
            DataBase.FreeTempDB(tmpBase);
            m_dicOidPdd.Clear();
            m_dicOidPdd = null;
            return bRet;
        }

        /// <summary>
        /// 根据实现描述进行坡度级别赋值
        /// </summary>
        /// <param name="lOid"></param>
        /// <param name="dAreaTmp"></param>
        /// <param name="m_dicOidGdpdj"></param>
        /// <param name="m_nMethod"></param>
        private void HandlePdjb(long lOid, double[] dAreaTmp, ref Dictionary<long, string> m_dicOidGdpdj, int m_nMethod = 3)
        {
            // Reduces one parcel's area-per-level array to a single level and adds it to
            // m_dicOidGdpdj. Arrays whose length is not 5 or 30 add nothing, and neither does a
            // result of 0, which means no positive area. Add throws on an OID already present; the
            // caller iterates the keys of a dictionary, so each OID arrives once.
            if (lOid < 0 || dAreaTmp == null)
                return;
            int nCount = dAreaTmp.Length;
            if (nCount != 5 && nCount != 30)
            {
                //传参时因按5等级进行预设
                return;
            }
            int nPdj = 0;          //最终计算后得到的坡度级别

            // Method 0 keeps the last positive slot, which is the highest level with area: [0, 55,
            // 50, 0, 0] gives 3.
            if (m_nMethod == 0)    //取有面积的最高坡度级别
            {
                for (int i = 0; i < nCount; i++)
                {
                    if (dAreaTmp[i] <= 0)
                        continue;
                    nPdj = (i + 1);
                }
            }
            else if (m_nMethod == 1)  //取有面积的最低坡度级别
            {
                // Method 1 scans downwards and keeps the last positive slot it meets, which is the
                // lowest level with area: the same array gives 2.
                for (int i = (nCount - 1); i >= 0; i--)
                {
                    if (dAreaTmp[i] <= 0)
                        continue;
                    nPdj = (i + 1);
                }
            }
            else if (m_nMethod == 2)     //坡度级别加权平均
            {
                // Method 2: for [0, 55, 50, 0, 0] the weighted sum is 2×55 + 3×50 = 260 over a
                // total of 105, about 2.48, which rounds to 2. Math.Round without a mode rounds
                // halves to even, so an exact 2.5 also gives 2.
                double dSumAreaBypdj = 0;        //以“等级*面积”结果作为被除数
                double dShape = 0;                    //以面积作为除数
                for (int i = 0; i < nCount; i++)
                {
                    if (dAreaTmp[i] <= 0)
                        continue;
                    dSumAreaBypdj += (i + 1) * dAreaTmp[i];
                    dShape += dAreaTmp[i];
                }
                if (dShape > 0)
                    nPdj = (int)Math.Round(dSumAreaBypdj / dShape, 0);             //得到加权结果四舍五入取整
            }
            else if (m_nMethod == 3)                                                                               //按切割后的坡度，以计算的最大面积所对应的等级赋值（默认行为）
            {
                // Method 3 uses a strict greater-than, so on a tie the lower level wins: [0, 40,
                // 40, 0, 0] gives 2.
                double dMax = 0;
                for (int i = 0; i < nCount; i++)
                {
                    if (dAreaTmp[i] <= 0)
                        continue;
                    if (dAreaTmp[i] > dMax)
                    {
                        dMax = dAreaTmp[i];
                        nPdj = (i + 1);
                    }
                }
            }
            else
                return;

            if (nPdj > 0)
            {
                m_dicOidGdpdj.Add(lOid, nPdj.ToString());
            }
        }
    }
}
