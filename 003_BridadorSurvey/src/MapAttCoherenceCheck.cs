/*
 * Runs cross-layer attribute consistency checks on a land-survey map, driven by an XML rule file,
 * and queues an insert statement into the shared "数据检查结果" table for each violation found.
 * CheckAttCoherence reads each enabled config/item, builds a "tname+fldname+corname+corfldname"
 * key and dispatches to the matching private check; keys with no match are ignored. Some checks
 * overlay two layers into a temporary polygon class themselves and walk the resulting records;
 * others pass the two layers and text filter conditions to the inherited
 * CheckAttCoherenceBetweenTwoSfcls and turn the rows it returns into messages. Every check appends
 * to the inherited _lstErrorRcdSQL, and only CheckAttCoherence writes that list out, once, after
 * its loop ends.
 */
using MapGIS.GeoMap;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Xml;

using MapGIS.GeoDataBase;
using Bridador.Survey;
using Bridador.BaseClrCls;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;

using Bridador.BaseStat;
using Bridador.BaseDC;
using Bridador.GisOper;               //空间字段属性关联调查结果
using Bridador.BaseSurvey;            //土地调查属性部分操作
using Bridador.Subject;
using Bridador.JxEdit;                 //JxEdit
using Bridador.MapOut;
using Bridador.BaseRightManage;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.DataCheck;

using MapGIS.Analysis.SpatialAnalysis;

namespace Bridador.Survey
{
    /// <summary>
    /// Every error record built here uses the same dictionary keys: oid, checkcode, tname, tdemo,
    /// errlevel, tinn, checkfun and bsm. tinn and checkfun both receive the check name, and
    /// checkcode and errlevel come from the inherited _strCheckCode and _strErroLevel.
    /// </summary>
    public class MapAttCoherenceCheck : BaseCheckData
    {
        /// <summary>
        /// All four arguments go to BaseCheckData unchanged. strErrLevel is later converted by
        /// GetErrorLevel each time an error record is built.
        /// </summary>
        public MapAttCoherenceCheck(string lpstrConnection, string lpstrFileLog, string lpstrCheckCode,string strErrLevel)
            : base(lpstrConnection, lpstrFileLog, lpstrCheckCode, strErrLevel)
        { }

        /// <summary>
        /// 检查图层间的属性一致性
        /// </summary>
        /// <param name="map">地图</param>
        /// <param name="strCfgPath">规则配置文件路径</param>
        /// <param name="strCheckName">检查项名称</param>
        public void CheckAttCoherence(Map map, string strCfgPath, string strCheckName)
        {
            // A null map, a blank rule path or a blank check name returns at once, so nothing is
            // queued and nothing is written.
            if (null == map || string.IsNullOrWhiteSpace(strCfgPath) || string.IsNullOrWhiteSpace(strCheckName))
            {
                return;
            }
            // A path that does not exist is treated the same way as a blank path: the method
            // returns silently.
            if (!File.Exists(strCfgPath))
            {
                return;
            }
            XmlDocument xmlRules = new XmlDocument();
            // XmlDocument.Load throws on a malformed file. Nothing here catches it, so the
            // exception reaches the caller before any rule runs.
            xmlRules.Load(strCfgPath);
            // The XPath "config/item" is evaluated from the document node, so it selects item
            // elements directly under a root element named config. A file with a different root
            // yields an empty list, and the loop below does nothing.
            XmlNodeList nodeList = xmlRules.SelectNodes("config/item");
            if(null==nodeList)
            {
                return;
            }

            //先清空要素集图层值列表
            ClearDicFldValueList();

            //图层1
            string strTName1 = "";
            string strFldName1 = "";
            //图层2
            string strTName2 = "";
            string strFldName2 = "";
            // strTDemo carries the rule's tdemo text into each check as its strDemo argument. Most
            // checks replace it with a message built from the offending values before using it.
            string strTDemo = "";
            string _strTCheck = "";//20180504
            string strRuleName = "";

            // Rules run in file order. Each rule is matched against the fixed keys below, and at
            // most one check runs per rule.
            foreach (XmlNode ruleNode in nodeList)
            {
                // An item that lacks any of these five attributes is skipped. Empty values are
                // allowed and are needed: several keys below have an empty fldname or corfldname.
                if (ruleNode.Attributes["tname"] == null || ruleNode.Attributes["fldname"] == null || ruleNode.Attributes["corname"] == null || ruleNode.Attributes["corfldname"] == null || ruleNode.Attributes["tdemo"] == null)
                { continue; }
                //判断检查开关20180504
                if (ruleNode.Attributes["tcheck"] == null)
                { continue; }

                strTName1 = ruleNode.Attributes["tname"].Value;
                strFldName1 = ruleNode.Attributes["fldname"].Value;

                strTName2 = ruleNode.Attributes["corname"].Value;
                strFldName2 = ruleNode.Attributes["corfldname"].Value;

                strTDemo = ruleNode.Attributes["tdemo"].Value;
                // tcheck must be present, as tested just above, but only its exact value matters
                // below.
                _strTCheck = ruleNode.Attributes["tcheck"].Value;

                // Only the exact, case-sensitive text "False" disables a rule. Values such as
                // "false", "0" or "" leave the rule enabled.
                if (string.Compare(_strTCheck, "False") == 0)//是否参与检查，如果为否，则不进行此项规则检查
                { continue; }

                // Split always returns at least one element, so tname "A|B" becomes "A", and a
                // tname with no '|' passes through unchanged. Only the first name takes part in
                // the key.
                string[] arrTName = strTName1.Split('|');
                if (arrTName.Length > 0)
                {
                    strTName1 = arrTName[0];
                }

                // Example: tname "城镇村等用地", fldname "城镇村代码", corname "行政区", corfldname "行政区代码" give
                // the key "城镇村等用地+城镇村代码+行政区+行政区代码". That key matches the first branch and runs
                // CheckCZCDM.
                strRuleName = string.Format("{0}+{1}+{2}+{3}", strTName1, strFldName1, strTName2, strFldName2);

                // Each branch compares the whole key by ordinal equality, so every part, including
                // empty ones, must match exactly. The first matching branch runs its check and
                // then moves on to the next rule.
                if (strRuleName == string.Format("{0}+{1}+{2}+{3}", "城镇村等用地", "城镇村代码", "行政区", "行政区代码"))
                {
                    CheckCZCDM(map, strCheckName, strTDemo);
                    continue;
                }
                else if (strRuleName == string.Format("{0}+{1}+{2}+{3}", "地类图斑", "城镇村属性码", "城镇村等用地", "城镇村等用地类型"))
                {
                    // Overlays 地类图斑 with 城镇村等用地 and compares 城镇村属性码 with 城镇村等用地类型 for each
                    // overlapping piece.
                    CheckCZCSXM(map, strCheckName, strTDemo);
                    continue;
                }
                else if (strRuleName == string.Format("{0}+{1}+{2}+{3}", "地类图斑", "地类编码", "永久基本农田图斑", ""))
                {
                    // This key has an empty corfldname. It runs the letter test on 地类编码 inside
                    // 永久基本农田图斑.
                    CheckKTZ(map, strCheckName, strTDemo);
                    continue;
                }
                else if (strRuleName == string.Format("{0}+{1}+{2}+{3}", "地类图斑", "图斑细化代码", "永久基本农田图斑", ""))
                {
                    continue;
                }
                else if (strRuleName == string.Format("{0}+{1}+{2}+{3}", "临时用地", "关联图斑标识码", "地类图斑", "标识码"))
                {
                    // Compares each 临时用地 feature's 关联图斑标识码 list with the 标识码 values of the 地类图斑
                    // features it actually intersects.
                    CheckGLTBBSM(map, strCheckName, strTDemo);
                    continue;
                }
                else if (strRuleName == string.Format("{0}+{1}+{2}+{3}", "城镇村等用地", "城镇村代码", "村级调查区", "座落单位代码"))
                {
                    // Differs from CheckCZCDM in the second layer (村级调查区, field 座落单位代码) and in its
                    // length and prefix rules.
                    CheckCzcdm(map, strCheckName, strTDemo);
                    continue;
                }
                else if (strRuleName == string.Format("{0}+{1}+{2}+{3}", "地类图斑", "座落单位代码", "村级调查区", "座落单位代码"))
                {
                    // Compares the first 12 characters of the 座落单位代码 on each 地类图斑 piece with those
                    // of the 村级调查区 it falls in.
                    CheckZLDWDM(map, strCheckName, strTDemo);
                    continue;
                }
                else if (strRuleName == string.Format("{0}+{1}+{2}+{3}", string.Format("{0}+{1}", "城镇村等用地", "地类图斑"), "", "地类图斑", "城镇村属性码"))
                {
                    // To reach this branch, tname must literally be "城镇村等用地+地类图斑" (the '+' is part
                    // of the value) and fldname must be empty. That gives the key
                    // "城镇村等用地+地类图斑++地类图斑+城镇村属性码".
                    CheckCZCDYDAndDLTB(map, strCheckName, strTDemo);
                    continue;
                }
                  else if (strRuleName == string.Format("{0}+{1}+{2}+{3}", "路面范围", "地类编码", "地类图斑", "地类编码"))
                {
                    // Compares 地类编码 between overlapping 路面范围 and 地类图斑 pieces.
                    CheckLMFWAndDLBM(map, strCheckName, strTDemo);
                    continue;
                }
                  else if (strRuleName == string.Format("{0}+{1}+{2}+{3}", "无居民海岛", "", "村级调查区", "描述说明"))
                {
                    // fldname is empty here; the rule tests only the 描述说明 value of the 村级调查区 that
                    // a 无居民海岛 feature overlaps.
                    CheckWJMHDAndCJDCQ(map, strCheckName, strTDemo);
                    continue;
                }
                else if (strRuleName == string.Format("{0}+{1}+{2}+{3}", "临时用地", "", "地类图斑", "地类编码"))
                {
                    // Flags 地类图斑 pieces inside 临时用地 whose 地类编码 is outside a fixed list of codes.
                    CheckLSYDAndDLTB(map, strCheckName, strTDemo);
                    continue;
                }
                else if (strRuleName == string.Format("{0}+{1}+{2}+{3}", "地类图斑", "城镇村属性码", "城镇村等用地", ""))
                {
                    // Runs only the "outside 城镇村等用地" half of the check that CheckCZCDYDAndDLTB
                    // performs.
                    CheckDLTBAndCZCDYD(map, strCheckName, strTDemo);
                    continue;
                }
               
                
            }

            //写检查日志
            if (_lstErrorRcdSQL.Count > 0)
            {
                // All statements queued by the dispatched checks are written in one call through
                // _oleConnErrMDB. The list is then cleared so a later call on the same instance
                // does not write them again. An empty list skips the call.
                InsertErrorRecord(_oleConnErrMDB, "数据检查结果", null);
                _lstErrorRcdSQL.Clear();
            }
        }

        /// <summary>
        /// 城镇村等用地的“城镇村代码”是否对应村级调查区中的座落单位代码
        /// </summary>
        /// <param name="map"></param>
        /// <param name="strCheckName"></param>
        /// <param name="strDemo"></param>
        private void CheckCzcdm(Map map, string strCheckName, string strDemo)
        {
            // Intersects 城镇村等用地 with 村级调查区 and checks each overlapping piece's 城镇村代码 against a
            // code derived from that piece's 座落单位代码.
            if (null == map)
            {
                return;
            }
            // Unlike the other overlay checks, this one also stops when either layer has no
            // features, and logs a debug message.
            SFeatureCls sfclsZld = BaseMapOper.bridadorMapGetsfcls(map, "城镇村等用地", true);
            SFeatureCls sfclsXzq = BaseMapOper.bridadorMapGetsfcls(map, "村级调查区", true);
            if (null == sfclsZld || sfclsZld.Count <= 0 || null == sfclsXzq || sfclsXzq.Count <= 0)
            {
                DebugTool.yDebugStr("图层不存在或无数据");
                return;
            }

            RecordSet recordSet = null;
            QueryDef queryDef = new QueryDef();
            SpatialAnalysis sAna = new SpatialAnalysis();
            SPOverlayOption doverOption = new SPOverlayOption();
            // A temporary database holds the overlay result. The GUID-based "R_" name keeps each
            // run's class name distinct, and the class takes sfclsXzq's spatial reference.
            DataBase tmpDB = DataBase.OpenTempDB();
            SFeatureCls tmpSf = new SFeatureCls(tmpDB);
            // A Create result of 0 or less counts as failure. Every failure below jumps to
            // INSERTEND, the single cleanup path that releases the objects created at the start.
            if (tmpSf.Create("R_" + System.Guid.NewGuid().ToString(), GeomType.eGeomPolygon, 0, sfclsXzq.SrID, null) <= 0)
            { goto INSERTEND; }

            sAna.ShowBar = false;
            // The progress bar is off and the 0.0001 tolerance is the same value every overlay in
            // this file uses.
            sAna.Tolerance = 0.0001;
            // eMergeAllAtt lets each result record carry attributes from both inputs; that is why
            // one record can supply both 城镇村代码 and 座落单位代码. eIntersection keeps only overlapping
            // parts, so a feature outside every 村级调查区 yields no record and is never checked.
            doverOption.AttOptType = OverlayAttOptType.eMergeAllAtt;
            doverOption.InfoOptType = OverlayInfoOptType.eClearAllInfo;
            doverOption.OverlayType = OverlayType.eIntersection;
            if (!sAna.SP_OverLay(sfclsZld, sfclsXzq, tmpSf, doverOption))
            { goto INSERTEND; }
            Fields fields = tmpSf.Fields;
            if (null == fields || fields.Count <= 0)
            { goto INSERTEND; }
            // GIS_FID_Class1 is read as the OID of the 城镇村等用地 feature, the first overlay input,
            // that each piece came from, and it becomes the oid column. If any of these five
            // fields is missing, the check ends with no records.
            int indexFidClass1 = fields.IndexOf("GIS_FID_Class1");
            int indexBsm = fields.IndexOf("标识码");
            int indexCZCDLX = fields.IndexOf("城镇村等用地类型");
            int indexCZCDM = fields.IndexOf("城镇村代码");
            int indexZLDWDM = fields.IndexOf("座落单位代码");
            if (indexFidClass1 < 0 || indexBsm < 0 || indexCZCDM < 0 || indexZLDWDM < 0 || indexCZCDLX < 0)
            { goto INSERTEND; }
            // The cursor flags are the same combination every overlay check in this file uses
            // before selecting all records.
            queryDef.CursorType = SetCursorType.eNoReadOnlyCursor |  SetCursorType.eUserIDCursor;
            recordSet = tmpSf.Select(queryDef);
            if (null == recordSet || recordSet.Count <= 0)
            { goto INSERTEND; }

            //逐条记录检查(城镇村代码应与所在村级调查区的座落单位代码对应)
            string strCzcdm = "";//城镇村等用地的城镇村代码
            string strBsm = "";//城镇村等用地的标识码
            string strXzqdm = "";//所在村级调查区的座落单位代码
            string strCZCDLX = "";
            string strOriOID = "";
            Record rcd = null;
            // The loop stops when a move fails or the cursor sits at BOF or EOF. Pieces are
            // checked independently, so a feature that spans two 村级调查区 features can produce two
            // error records.
            for (bool boo = recordSet.MoveFirst(); boo && !recordSet.IsBOF && !recordSet.IsEOF; boo = recordSet.MoveNext())
            {
                rcd = recordSet.Att;
                if (null == rcd)
                { continue; }
                strOriOID = rcd.GetFldToStr(indexFidClass1);
                strBsm = rcd.GetFldToStr(indexBsm);

                strCZCDLX = rcd.GetFldToStr(indexCZCDLX);
                strCzcdm = rcd.GetFldToStr(indexCZCDM);
                strXzqdm = rcd.GetFldToStr(indexZLDWDM);

                // A 座落单位代码 shorter than 19 characters gets a fixed message and skips the prefix
                // tests. This also keeps the Substring calls below from running on a short string.
                if (strXzqdm.Length < 19)//起码应该有19位
                {
                    _dicFldValue = new Dictionary<string, object>();
                    _dicFldValue.Add("oid", strOriOID);
                    _dicFldValue.Add("checkcode", _strCheckCode);
                    _dicFldValue.Add("tname", "城镇村等用地");
                    _dicFldValue.Add("tdemo", "对应村级调查区图元的座落单位代码填写错误");
                    _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                    _dicFldValue.Add("tinn", strCheckName);
                    _dicFldValue.Add("checkfun", strCheckName);
                    _dicFldValue.Add("bsm", strBsm);
                    _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                }
                else
                {
                    //城市用地，城镇村等用地类型以201开头
                    if (strCZCDLX.StartsWith("201"))
                    {
                        // Example: 座落单位代码 "1234567890123456789" gives "123456" padded with zeros
                        // to 19 characters, "1234560000000000000". The 城镇村代码 must equal that
                        // exactly.
                        string strXzqdm1Under7 = strXzqdm.Substring(0, 6).PadRight(19, '0');
                        if (!string.Equals(strCzcdm, strXzqdm1Under7))
                        {
                            strDemo = string.Format("城镇村等用地的城镇村代码应该填写‘{0}’，但实际填写的是 ‘{1}’ ", strXzqdm1Under7, strCzcdm);
                            _dicFldValue = new Dictionary<string, object>();
                            _dicFldValue.Add("oid", strOriOID);
                            _dicFldValue.Add("checkcode", _strCheckCode);
                            _dicFldValue.Add("tname", "城镇村等用地");
                            _dicFldValue.Add("tdemo", strDemo);
                            _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                            _dicFldValue.Add("tinn", strCheckName);
                            _dicFldValue.Add("checkfun", strCheckName);
                            _dicFldValue.Add("bsm", strBsm);
                            _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                        }
                    }
                    // StartsWith also accepts longer types such as "202A". The three prefixes
                    // cannot match at once, and a type that starts with none of them produces no
                    // record here.
                    if (strCZCDLX.StartsWith("202"))
                    {
                        // Example: "1234567890123456789" gives "123456789" padded to
                        // "1234567890000000000".
                        string strXzqdm1Under10 = strXzqdm.Substring(0, 9).PadRight(19, '0');
                        if (!string.Equals(strCzcdm, strXzqdm1Under10))
                        {
                            strDemo = string.Format("城镇村等用地的城镇村代码应该填写‘{0}’，但实际填写的是 ‘{1}’ ", strXzqdm1Under10, strCzcdm);
                            _dicFldValue = new Dictionary<string, object>();
                            _dicFldValue.Add("oid", strOriOID);
                            _dicFldValue.Add("checkcode", _strCheckCode);
                            _dicFldValue.Add("tname", "城镇村等用地");
                            _dicFldValue.Add("tdemo", strDemo);
                            _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                            _dicFldValue.Add("tinn", strCheckName);
                            _dicFldValue.Add("checkfun", strCheckName);
                            _dicFldValue.Add("bsm", strBsm);
                            _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                        }
                    }
                    if (strCZCDLX.StartsWith("203"))
                    {
                        // For this prefix the whole 座落单位代码 is the expected value, so the length
                        // and every character must match.
                        string strXzqdmAll = strXzqdm;
                        if (!string.Equals(strCzcdm, strXzqdmAll))
                        {
                            strDemo = string.Format("城镇村等用地的城镇村代码应该填写‘{0}’，但实际填写的是 ‘{1}’ ", strXzqdmAll, strCzcdm);
                            _dicFldValue = new Dictionary<string, object>();
                            _dicFldValue.Add("oid", strOriOID);
                            _dicFldValue.Add("checkcode", _strCheckCode);
                            _dicFldValue.Add("tname", "城镇村等用地");
                            _dicFldValue.Add("tdemo", strDemo);
                            _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                            _dicFldValue.Add("tinn", strCheckName);
                            _dicFldValue.Add("checkfun", strCheckName);
                            _dicFldValue.Add("bsm", strBsm);
                            _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                        }
                    }
                }
            }

        // Reached on success and after any failed step. The recordset is detached and disposed
        // before the temporary class is closed and the temporary database freed; the overlay
        // option and analysis objects go last.
        INSERTEND:
            queryDef.Dispose();
            if (null != recordSet)
            {
                recordSet.Detach();
                recordSet.Dispose();
            }
            tmpSf.Close();
            DataBase.FreeTempDB(tmpDB);
            doverOption.Dispose();
            sAna.Dispose();
        }

        /// <summary>
        /// 地类图斑和村级调查区的座落单位代码前12位一致
        /// </summary>
        /// <param name="map"></param>
        /// <param name="strCheckName"></param>
        /// <param name="strDemo"></param>
        private void CheckZLDWDM(Map map, string strCheckName, string strDemo)
        {
            // Intersects 地类图斑 with 村级调查区 and compares the first 12 characters of the 座落单位代码 in
            // both. Unlike CheckCzcdm, this check does not stop on an empty layer; an empty
            // overlay just ends at the Count test below.
            if (null == map)
            {
                return;
            }
            SFeatureCls sfclsZld = BaseMapOper.bridadorMapGetsfcls(map, "地类图斑", true);
            SFeatureCls sfclsXzq = BaseMapOper.bridadorMapGetsfcls(map, "村级调查区", true);
            if (null == sfclsZld || null == sfclsXzq)
            {
                return;
            }

            RecordSet recordSet = null;
            QueryDef queryDef = new QueryDef();
            SpatialAnalysis sAna = new SpatialAnalysis();
            SPOverlayOption doverOption = new SPOverlayOption();
            DataBase tmpDB = DataBase.OpenTempDB();
            SFeatureCls tmpSf = new SFeatureCls(tmpDB);
            // The result class takes 村级调查区's spatial reference.
            if (tmpSf.Create("R_" + System.Guid.NewGuid().ToString(), GeomType.eGeomPolygon, 0, sfclsXzq.SrID, null) <= 0)
            { goto INSERTEND; }

            sAna.ShowBar = false;
            sAna.Tolerance = 0.0001;
            doverOption.AttOptType = OverlayAttOptType.eMergeAllAtt;
            doverOption.InfoOptType = OverlayInfoOptType.eClearAllInfo;
            doverOption.OverlayType = OverlayType.eIntersection;
            if (!sAna.SP_OverLay(sfclsZld, sfclsXzq, tmpSf, doverOption))
            { goto INSERTEND; }
            // Field numbers come from BaseFldOper.bridadorGetFieldNo rather than Fields.IndexOf.
            // Any negative result ends the check without records.
            int indexFidClass1 = BaseFldOper.bridadorGetFieldNo(tmpSf, "GIS_FID_Class1", false);
            int indexBsm = BaseFldOper.bridadorGetFieldNo(tmpSf, "标识码", false);
            int indexZLDWDM = BaseFldOper.bridadorGetFieldNo(tmpSf, "座落单位代码", false);
            // Both inputs have a field named 座落单位代码, so the code reads the 村级调查区 copy under the
            // name with a trailing "0" and the 地类图斑 copy under the plain name.
            int indexZLDWDMDest = BaseFldOper.bridadorGetFieldNo(tmpSf, "座落单位代码0", false);
            if (indexFidClass1 < 0 || indexBsm < 0 || indexZLDWDM < 0 || indexZLDWDMDest < 0)
            { goto INSERTEND; }
            queryDef.CursorType = SetCursorType.eNoReadOnlyCursor | SetCursorType.eUserIDCursor;
            recordSet = tmpSf.Select(queryDef);
            if (null == recordSet || recordSet.Count <= 0)
            { goto INSERTEND; }

            //逐条记录检查(地类图斑的座落单位代码前12位应与所在村级调查区一致)
            string strZLDWDM = "";
            string strBsm = "";//地类图斑的标识码
            string strXzqdm = "";//所在村级调查区的座落单位代码
            
            string strOriOID = "";
            Record rcd = null;
            for (bool boo = recordSet.MoveFirst(); boo && !recordSet.IsBOF && !recordSet.IsEOF; boo = recordSet.MoveNext())
            {
                rcd = recordSet.Att;
                if (null == rcd)
                { continue; }
                strOriOID = rcd.GetFldToStr(indexFidClass1);
                strBsm = rcd.GetFldToStr(indexBsm);

                strZLDWDM = rcd.GetFldToStr(indexZLDWDM);
                strXzqdm = rcd.GetFldToStr(indexZLDWDMDest);

                // Values of 12 characters or more are cut to 12, and shorter values are compared
                // whole. Example: "123" against "1234567890123456" compares "123" with
                // "123456789012" and is reported.
                if (strZLDWDM.Length < 12)
                {

                }
                else
                {
                    strZLDWDM = strZLDWDM.Substring(0, 12);
                }

                if (strXzqdm.Length < 12)
                { }
                else
                {
                    strXzqdm = strXzqdm.Substring(0, 12);
                }


                // Ordinal comparison: "12345678901A" and "12345678901a" count as different.
                if (!string.Equals(strZLDWDM, strXzqdm))
                {
                    // Example message for a mismatch: expected ‘123456789012’ but found
                    // ‘123456789099’.
                    strDemo = string.Format("地类图斑的座落单位代码前12位应该填写‘{0}’，但实际填写的是 ‘{1}’ ", strXzqdm, strZLDWDM);
                    _dicFldValue = new Dictionary<string, object>();
                    _dicFldValue.Add("oid", strOriOID);
                    _dicFldValue.Add("checkcode", _strCheckCode);
                    _dicFldValue.Add("tname", "地类图斑");
                    _dicFldValue.Add("tdemo", strDemo);
                    _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                    _dicFldValue.Add("tinn", strCheckName);
                    _dicFldValue.Add("checkfun", strCheckName);
                    _dicFldValue.Add("bsm", strBsm);
                    _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                }
            }

        INSERTEND:
            queryDef.Dispose();
            if (null != recordSet)
            {
                recordSet.Detach();
                recordSet.Dispose();
            }
            tmpSf.Close();
            DataBase.FreeTempDB(tmpDB);
            doverOption.Dispose();
            sAna.Dispose();
        }

        /// <summary>
        /// 城镇村等用地层与地类图斑层同时检查，检查城镇村属性码为空
        /// </summary>
        /// <param name="map"></param>
        /// <param name="strCheckName"></param>
        /// <param name="strDemo"></param>
        private void CheckCZCDYDAndDLTB(Map map, string strCheckName, string strDemo)
        {
            // Delegates both halves of the 城镇村属性码 rule to CheckAttCoherenceBetweenTwoSfcls. One
            // pass covers 地类图斑 pieces outside and inside 城镇村等用地.
            if (null == map)
            {
                return;
            }
            SFeatureCls sfclsCZCDYD = BaseMapOper.bridadorMapGetsfcls(map, "城镇村等用地", true);
            SFeatureCls sfclsDLTB = BaseMapOper.bridadorMapGetsfcls(map, "地类图斑", true);
            // Unlike the overlay checks, this one logs which pair of layers was missing.
            if (null == sfclsCZCDYD || null == sfclsDLTB)
            {
                DebugTool.yDebugStrTime(string.Format("【{0}】层与【{1}】层必须同时有数据", "城镇村等用地", "地类图斑"));
                return;
            }


            // The rule text is the key in three places: lstConditions, lstTips and the dictionary
            // returned below. All three must use the same string.
            Dictionary<string, string> lstConditions = new Dictionary<string, string>();
            Dictionary<string, string> lstTips = new Dictionary<string, string>();
            //检查1
            string sChk1 = "城镇村等用地层范围外的地类图斑城镇村属性码必须为空";
            string sChk2 = "城镇村等用地层范围内的地类图斑城镇村属性码值域为201、202、203、201A、202A、203A、204、205，不能为空";
            string sBsmCol = "标识码0";
            // A negative GIS_FID_Class1 marks a union piece that has no 城镇村等用地 feature. Such a
            // piece is reported when its 城镇村属性码 is not empty.
            lstConditions.Add(sChk1, string.Format("{0} < 0 and {1}<>''", "GIS_FID_Class1", "城镇村属性码"));
            // Inside 城镇村等用地 (GIS_FID_Class1 > 0) a value is reported unless it equals one of the
            // eight literals. Example: "206" and "" are reported; "201A" passes.
            lstConditions.Add(sChk2, string.Format("{0} > 0  and ({1} <> '{2}' and {1}<>'{3}' and {1}<>'{4}' "
               + "and {1} <> '{5}' and {1}<>'{6}' and {1}<>'{7}' and {1}<>'{8}' and {1}<>'{9}')",
               "GIS_FID_Class1",
               "城镇村属性码",
               "201", "202", "203", "201A", "202A", "203A", "204", "205")
               );
            lstTips.Add(sChk1, "{0}，但地类图斑【OID={1}】的城镇村属性码=【{2}】");
            lstTips.Add(sChk2, "{0}，但地类图斑【OID={1}】的城镇村属性码=【{2}】");

            // eUnion keeps the parts of 地类图斑 that lie outside 城镇村等用地; an intersection would drop
            // exactly the pieces sChk1 needs. 标识码0 is read as the 地类图斑 identifier because both
            // layers have a 标识码 field. A null result means the helper failed.
            Dictionary<string, DataRow[]> dicError = CheckAttCoherenceBetweenTwoSfcls(sfclsCZCDYD, sfclsDLTB,
                OverlayType.eUnion, lstConditions, new List<string> { "GIS_FID_Class1", "GIS_FID_Class2", "城镇村属性码", sBsmCol },
                0.0001);
            if (null == dicError)
            {
                DebugTool.yDebugStrTime("执行检查的方法报错!");
                return;
            }


            DataRow[] arrDataRow = null;
            string strOID = "";
            string strZgcscsxm = "";
            string strBsm = "";
            // One entry per rule. A null row array is logged as an unfinished rule and skipped; an
            // empty array means the rule found no errors.
            foreach (string sChk in dicError.Keys)
            {
                arrDataRow = dicError[sChk];
                if (null == arrDataRow)
                {
                    DebugTool.yDebugStrTime(string.Format("未完成规则【{0}】的检查!", sChk));
                    continue;
                }
                foreach (DataRow dr in arrDataRow)
                {
                    // 地类图斑 is the second input, so GIS_FID_Class2 holds its OID, and the record is
                    // filed against 地类图斑.
                    strOID = GetValueFromDataRow(dr, "GIS_FID_Class2");
                    strZgcscsxm = GetValueFromDataRow(dr, "城镇村属性码");
                    strBsm = GetValueFromDataRow(dr, sBsmCol);
                    // Example: "{0}，但地类图斑【OID={1}】的城镇村属性码=【{2}】" with OID "15" and value "206"
                    // puts the rule text, "15" and "206" into the three slots.
                    strDemo = string.Format(lstTips[sChk], sChk, strOID, strZgcscsxm);
                    #region 生成insert语句
                    _dicFldValue = new Dictionary<string, object>();
                    _dicFldValue.Add("oid", GetValueFromDataRow(dr, "GIS_FID_Class2"));
                    _dicFldValue.Add("checkcode", _strCheckCode);
                    _dicFldValue.Add("tname", "地类图斑");
                    _dicFldValue.Add("tdemo", strDemo);
                    _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                    _dicFldValue.Add("tinn", strCheckName);
                    _dicFldValue.Add("checkfun", strCheckName);
                    _dicFldValue.Add("bsm", strBsm);
                    _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                    #endregion
                }
            }
        }

        /// <summary>
        /// 路面范围和地类图斑层同时检查
        /// </summary>
        /// <param name="map"></param>
        /// <param name="strCheckName"></param>
        /// <param name="strDemo"></param>
        private void CheckLMFWAndDLBM(Map map, string strCheckName, string strDemo)
        {
            // Checks that overlapping 路面范围 and 地类图斑 pieces carry the same 地类编码, using the shared
            // helper with an intersection overlay.
            if (null == map)
            {
                return;
            }
            SFeatureCls sfclsLmfw = BaseMapOper.bridadorMapGetsfcls(map, "路面范围", true);
            SFeatureCls sfclsDLTB = BaseMapOper.bridadorMapGetsfcls(map, "地类图斑", true);
            if (null == sfclsLmfw || null == sfclsDLTB)
            {
                DebugTool.yDebugStrTime(string.Format("【{0}】层与【{1}】层必须同时有数据", "城镇村等用地", "地类图斑"));
                return;
            }

            Dictionary<string, string> lstConditions = new Dictionary<string, string>();
            Dictionary<string, string> lstTips = new Dictionary<string, string>();
            //检查1
            string sChk1 = "路面范围层[地类编码]与对应地类图斑层[地类编码]应一致";
            string sBsmCol = "地类编码0";
            // Both OIDs must be positive, so only pieces that belong to both layers are tested.
            // 地类编码 and 地类编码0 are left unquoted, so the condition compares one column with the
            // other rather than with a literal.
            lstConditions.Add(sChk1, string.Format("{0} > 0 and {1}>0 and {2} <> {3}",
                "GIS_FID_Class1", "GIS_FID_Class2", "地类编码", sBsmCol));
            // The slots are the rule text, the 路面范围 OID, its 地类编码, the 地类图斑 OID and that feature's
            // 地类编码.
            lstTips.Add(sChk1, "{0}，但路面范围【OID={1}】的地类编码=【{2}】，而与之相交的地类图斑【OID={3}】的地类编码=【{4}】");
          

            Dictionary<string, DataRow[]> dicError = CheckAttCoherenceBetweenTwoSfcls(sfclsLmfw, sfclsDLTB,
                OverlayType.eIntersection, lstConditions, new List<string> { "GIS_FID_Class1",
                    "GIS_FID_Class2", "地类编码", sBsmCol },
                0.0001);
            if (null == dicError)
            {
                DebugTool.yDebugStrTime("执行检查的方法报错!");
                return;
            }


            DataRow[] arrDataRow = null;
            string strOID = "";
            string strDLBM = "";
            foreach (string sChk in dicError.Keys)
            {
                arrDataRow = dicError[sChk];
                if (null == arrDataRow)
                {
                    DebugTool.yDebugStrTime(string.Format("未完成规则【{0}】的检查!", sChk));
                    continue;
                }
                foreach (DataRow dr in arrDataRow)
                {
                    strOID = GetValueFromDataRow(dr, "GIS_FID_Class1");
                    strDLBM = GetValueFromDataRow(dr, "地类编码");
                    // A row whose rule text has no tip is skipped without a message.
                    if (!lstTips.ContainsKey(sChk))
                    {
                        continue;
                    }
                    strDemo = string.Format(lstTips[sChk], sChk, strOID, strDLBM,
                        GetValueFromDataRow(dr, "GIS_FID_Class2"),
                        GetValueFromDataRow(dr, sBsmCol));
                    #region 生成insert语句
                    _dicFldValue = new Dictionary<string, object>();
                    // The error is filed against the 路面范围 feature, using GIS_FID_Class1 because
                    // 路面范围 is the first input.
                    _dicFldValue.Add("oid", GetValueFromDataRow(dr, "GIS_FID_Class1"));
                    _dicFldValue.Add("checkcode", _strCheckCode);
                    _dicFldValue.Add("tname", "路面范围");
                    _dicFldValue.Add("tdemo", strDemo);
                    _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                    _dicFldValue.Add("tinn", strCheckName);
                    _dicFldValue.Add("checkfun", strCheckName);
                    _dicFldValue.Add("bsm", GetValueFromDataRow(dr, "标识码"));
                    _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                    #endregion
                }
            }
        }

        /// <summary>
        /// 人口-无居民海岛层坐落于村级调查区的描述说明字段应该为：01
        /// </summary>
        /// <param name="map"></param>
        /// <param name="strCheckName"></param>
        /// <param name="strDemo"></param>
        private void CheckWJMHDAndCJDCQ(Map map, string strCheckName, string strDemo)
        {
            // Checks the 描述说明 value of each 村级调查区 feature that overlaps a 无居民海岛 feature, using the
            // shared helper.
            if (null == map)
            {
                return;
            }
            SFeatureCls sfclsWJMHD = BaseMapOper.bridadorMapGetsfcls(map, "无居民海岛", true);
            SFeatureCls sfclsCJDCQ = BaseMapOper.bridadorMapGetsfcls(map, "村级调查区", true);
            if (null == sfclsWJMHD || null == sfclsCJDCQ)
            {
                DebugTool.yDebugStrTime(string.Format("【{0}】层与【{1}】层必须同时有数据", "城镇村等用地", "地类图斑"));
                return;
            }


            Dictionary<string, string> lstConditions = new Dictionary<string, string>();
            Dictionary<string, string> lstTips = new Dictionary<string, string>();
            //检查1
            string sChk1 = "无居民海岛（WJMHD）层坐落村级调查区的描述说明（MSSM）字段值必须为01";
            // Only overlapping pieces (both OIDs positive) are tested, and any 描述说明 other than the
            // literal '01' is reported.
            lstConditions.Add(sChk1, string.Format("{0} > 0 and {1} > 0 and {2} <> '01'",
                "GIS_FID_Class1", "GIS_FID_Class2", "描述说明"));
            lstTips.Add(sChk1, "{0}，但无居民海岛【OID={1}】坐落的村级调查区图元【OID={2}】的描述说明=【{3}】");


            Dictionary<string, DataRow[]> dicError = CheckAttCoherenceBetweenTwoSfcls(sfclsWJMHD, sfclsCJDCQ,
                OverlayType.eIntersection, lstConditions, new List<string> { "GIS_FID_Class1", "GIS_FID_Class2", "描述说明" },
                0.0001);
            if (null == dicError)
            {
                DebugTool.yDebugStrTime("执行检查的方法报错!");
                return;
            }


            DataRow[] arrDataRow = null;
            string strOID = "";
            string strMSSM = "";
            foreach (string sChk in dicError.Keys)
            {
                arrDataRow = dicError[sChk];
                if (null == arrDataRow)
                {
                    DebugTool.yDebugStrTime(string.Format("未完成规则【{0}】的检查!", sChk));
                    continue;
                }
                foreach (DataRow dr in arrDataRow)
                {
                    strOID = GetValueFromDataRow(dr, "GIS_FID_Class1");
                    if (!lstTips.ContainsKey(sChk))
                    {
                        continue;
                    }
                    strMSSM = GetValueFromDataRow(dr, "描述说明");
                    // An empty value is shown as "空" in the message only; the stored row is
                    // unchanged.
                    strMSSM = string.IsNullOrEmpty(strMSSM) ? "空" : strMSSM;
                    strDemo = string.Format(lstTips[sChk], sChk, strOID, GetValueFromDataRow(dr, "GIS_FID_Class2"),
                        strMSSM);
                    #region 生成insert语句
                    _dicFldValue = new Dictionary<string, object>();
                    // The record is filed against the 村级调查区 feature, the second input, so its oid
                    // is GIS_FID_Class2.
                    _dicFldValue.Add("oid", GetValueFromDataRow(dr, "GIS_FID_Class2"));
                    _dicFldValue.Add("checkcode", _strCheckCode);
                    _dicFldValue.Add("tname", "村级调查区");
                    _dicFldValue.Add("tdemo", strDemo);
                    _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                    _dicFldValue.Add("tinn", strCheckName);
                    _dicFldValue.Add("checkfun", strCheckName);
                    _dicFldValue.Add("bsm", GetValueFromDataRow(dr, "标识码"));
                    _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                    #endregion
                }
            }
        }

        /// <summary>
        /// Reports 地类图斑 pieces that lie inside 临时用地 but whose 地类编码 is outside a fixed list of
        /// codes, using the shared helper with an intersection overlay.
        /// </summary>
        private void CheckLSYDAndDLTB(Map map, string strCheckName, string strDemo)
        {
            if (null == map)
            {
                return;
            }
            SFeatureCls sfclsLSYD = BaseMapOper.bridadorMapGetsfcls(map, "临时用地", true);
            SFeatureCls sfclsDLTB = BaseMapOper.bridadorMapGetsfcls(map, "地类图斑", true);
            if (null == sfclsLSYD || null == sfclsDLTB)
            {
                DebugTool.yDebugStrTime(string.Format("【{0}】层与【{1}】层必须同时有数据", "临时用地", "地类图斑"));
                return;
            }

            Dictionary<string, string> lstConditions = new Dictionary<string, string>();
            Dictionary<string, string> lstTips = new Dictionary<string, string>();
            //检查1
            string sChk1 = "临时用地范围内的地类图斑的地类编码必须隶属于建设用地";
            // A piece is reported only when both OIDs are positive and 地类编码 equals none of the
            // listed literals. Example: "0101" is reported and "0601" passes; an empty code is
            // reported too.
            lstConditions.Add(sChk1, string.Format("{0} > 0 and {1} > 0 "
                + "and ({2} <> '05H1' and {2} <> '0508' "
                + "and {2} <> '0601' and {2} <> '0602' and {2} <> '0603' "
                + "and {2} <> '0701' and {2} <> '0702' "
                + "and {2} <> '08H1' and {2} <> '08H2' and {2} <> '0809' and {2} <> '0810' "
                + "and {2} <> '09' and {2} <> '1001' and {2} <> '1002' and {2} <> '1003' and {2} <> '1004' and "
                + "{2} <> '1005' and {2} <> '1007' and {2} <> '1008' and {2} <> '1009' and {2} <> '1109' and "
                + "{2} <> '1201')",
                "GIS_FID_Class1", "GIS_FID_Class2", "地类编码")
                );
            lstTips.Add(sChk1, "{0}，但临时用地【OID={1}】范围内的地类图斑图元【OID={2}】的地类编码=【{3}】，"
                + "不属于规程中建设用地范畴");


            Dictionary<string, DataRow[]> dicError = CheckAttCoherenceBetweenTwoSfcls(sfclsLSYD, sfclsDLTB,
                OverlayType.eIntersection, lstConditions, new List<string> { "GIS_FID_Class1", "GIS_FID_Class2", "地类编码" },
                0.0001);
            if (null == dicError)
            {
                DebugTool.yDebugStrTime("执行检查的方法报错!");
                return;
            }


            DataRow[] arrDataRow = null;
            string strOID = "";
            string strDLBM = "";
            foreach (string sChk in dicError.Keys)
            {
                arrDataRow = dicError[sChk];
                // Here a rule text with no tip counts as unfinished and is logged, whereas
                // CheckLMFWAndDLBM skips such rows silently.
                if (null == arrDataRow || !lstTips.ContainsKey(sChk))
                {
                    DebugTool.yDebugStrTime(string.Format("未完成规则【{0}】的检查!", sChk));
                    continue;
                }
                foreach (DataRow dr in arrDataRow)
                {
                    strOID = GetValueFromDataRow(dr, "GIS_FID_Class1");
                    strDLBM = GetValueFromDataRow(dr, "地类编码");
                    // An empty 地类编码 appears as "空" in the message.
                    strDLBM = string.IsNullOrEmpty(strDLBM) ? "空" : strDLBM;
                    strDemo = string.Format(lstTips[sChk], sChk, strOID, GetValueFromDataRow(dr, "GIS_FID_Class2"),
                        strDLBM);
                    #region 生成insert语句
                    _dicFldValue = new Dictionary<string, object>();
                    // The record is filed against the 地类图斑 feature (GIS_FID_Class2), and its bsm
                    // comes from 标识码0, the 地类图斑 copy of 标识码.
                    _dicFldValue.Add("oid", GetValueFromDataRow(dr, "GIS_FID_Class2"));
                    _dicFldValue.Add("checkcode", _strCheckCode);
                    _dicFldValue.Add("tname", "地类图斑");
                    _dicFldValue.Add("tdemo", strDemo);
                    _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                    _dicFldValue.Add("tinn", strCheckName);
                    _dicFldValue.Add("checkfun", strCheckName);
                    _dicFldValue.Add("bsm", GetValueFromDataRow(dr, "标识码0"));
                    _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                    #endregion
                }
            }
        }


        /// <summary>
        /// Runs only the first condition of CheckCZCDYDAndDLTB: with a union overlay, 地类图斑 pieces
        /// outside every 城镇村等用地 feature must have an empty 城镇村属性码.
        /// </summary>
        private void CheckDLTBAndCZCDYD(Map map, string strCheckName, string strDemo)
        {
            if (null == map)
            {
                return;
            }
            SFeatureCls sfclsCZCDYD = BaseMapOper.bridadorMapGetsfcls(map, "城镇村等用地", true);
            SFeatureCls sfclsDLTB = BaseMapOper.bridadorMapGetsfcls(map, "地类图斑", true);
            if (null == sfclsCZCDYD || null == sfclsDLTB)
            {
                DebugTool.yDebugStrTime(string.Format("【{0}】层与【{1}】层必须同时有数据", "城镇村等用地", "地类图斑"));
                return;
            }


            Dictionary<string, string> lstConditions = new Dictionary<string, string>();
            Dictionary<string, string> lstTips = new Dictionary<string, string>();
            //检查1
            string sChk1 = "城镇村等用地层范围外的地类图斑城镇村属性码必须为空";
            string sBsmCol = "标识码0";
            // A negative GIS_FID_Class1 selects union pieces that have no 城镇村等用地 part, as in the
            // combined check.
            lstConditions.Add(sChk1, string.Format("{0} < 0 and {1}<>''", "GIS_FID_Class1", "城镇村属性码"));
            lstTips.Add(sChk1, "{0}，但地类图斑【OID={1}】的城镇村属性码=【{2}】");

            Dictionary<string, DataRow[]> dicError = CheckAttCoherenceBetweenTwoSfcls(sfclsCZCDYD, sfclsDLTB,
                OverlayType.eUnion, lstConditions, new List<string> { "GIS_FID_Class1", "GIS_FID_Class2", "城镇村属性码", sBsmCol },
                0.0001);
            if (null == dicError)
            {
                DebugTool.yDebugStrTime("执行检查的方法报错!");
                return;
            }


            DataRow[] arrDataRow = null;
            string strOID = "";
            string strZgcscsxm = "";
            string strBsm = "";
            foreach (string sChk in dicError.Keys)
            {
                arrDataRow = dicError[sChk];
                if (null == arrDataRow)
                {
                    DebugTool.yDebugStrTime(string.Format("未完成规则【{0}】的检查!", sChk));
                    continue;
                }
                foreach (DataRow dr in arrDataRow)
                {
                    strOID = GetValueFromDataRow(dr, "GIS_FID_Class2");
                    strZgcscsxm = GetValueFromDataRow(dr, "城镇村属性码");
                    strBsm = GetValueFromDataRow(dr, sBsmCol);
                    // The tip gets the rule text, the 地类图斑 OID from GIS_FID_Class2, and the
                    // offending 城镇村属性码.
                    strDemo = string.Format(lstTips[sChk], sChk, strOID, strZgcscsxm);
                    #region 生成insert语句
                    _dicFldValue = new Dictionary<string, object>();
                    _dicFldValue.Add("oid", GetValueFromDataRow(dr, "GIS_FID_Class2"));
                    _dicFldValue.Add("checkcode", _strCheckCode);
                    _dicFldValue.Add("tname", "地类图斑");
                    _dicFldValue.Add("tdemo", strDemo);
                    _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                    _dicFldValue.Add("tinn", strCheckName);
                    _dicFldValue.Add("checkfun", strCheckName);
                    _dicFldValue.Add("bsm", strBsm);
                    _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                    #endregion

                   
                }
            }
        }

        /// <summary>
        /// 城镇村等用地的“城镇村代码”是否对应行政区中的行政区代码
        /// </summary>
        /// <param name="map"></param>
        /// <param name="strCheckName"></param>
        /// <param name="strDemo"></param>
        private void CheckCZCDM(Map map, string strCheckName, string strDemo)
        {
            // Intersects 城镇村等用地 with 行政区 and checks each 城镇村等用地 feature's 城镇村代码 against a code
            // built from a 12-character 行政区代码 and the feature's type.
            if (null == map)
            {
                return;
            }
            SFeatureCls sfclsZld = BaseMapOper.bridadorMapGetsfcls(map, "城镇村等用地", true);
            SFeatureCls sfclsXzq = BaseMapOper.bridadorMapGetsfcls(map, "行政区", true);
            if (null == sfclsZld || null == sfclsXzq)
            {
                return;
            }

            RecordSet recordSet = null;
            QueryDef queryDef = new QueryDef();
            SpatialAnalysis sAna = new SpatialAnalysis();
            SPOverlayOption doverOption = new SPOverlayOption();
            DataBase tmpDB = DataBase.OpenTempDB();
            SFeatureCls tmpSf = new SFeatureCls(tmpDB);
            // The result class takes 行政区's spatial reference.
            if (tmpSf.Create("R_" + System.Guid.NewGuid().ToString(), GeomType.eGeomPolygon, 0, sfclsXzq.SrID, null) <= 0)
            { goto INSERTEND; }

            sAna.ShowBar = false;
            sAna.Tolerance = 0.0001;
            // Only the overlay type is set on the option object here.
            doverOption.OverlayType = OverlayType.eIntersection;
            if (!sAna.SP_OverLay(sfclsZld, sfclsXzq, tmpSf, doverOption))
            { goto INSERTEND; }
            // The recordset is selected before the field numbers are checked. A missing field
            // still leads through INSERTEND, which disposes it.
            queryDef.CursorType = SetCursorType.eNoReadOnlyCursor | SetCursorType.eUserIDCursor;
            recordSet = tmpSf.Select(queryDef);
            if (null == recordSet || recordSet.Count <= 0)
            { goto INSERTEND; }
            int indexFidClass1 = BaseFldOper.bridadorGetFieldNo(tmpSf, "GIS_FID_Class1", false);
            int indexBsm = BaseFldOper.bridadorGetFieldNo(tmpSf, "标识码", false);
            int indexCZCDM = BaseFldOper.bridadorGetFieldNo(tmpSf, "城镇村代码", false);
            int indexCZCDLX = BaseFldOper.bridadorGetFieldNo(tmpSf, "城镇村等用地类型", false);
            int indexXZQDM = BaseFldOper.bridadorGetFieldNo(tmpSf, "行政区代码", false);
            if (indexFidClass1 < 0 || indexBsm < 0 || indexCZCDM < 0 || indexCZCDLX < 0 || indexXZQDM < 0)
            { goto INSERTEND; }

            string strCzcdm = "";//城镇村等用地的城镇村代码
            string strCZCDLX = "";//城镇村等用地类型
            string strXzqdm = "";//所属行政区代码
            string strBsm = "";//城镇村等用地的标识码
            string strOriOID = "";
            long oid = 0;
            // Only the first overlay piece of each 城镇村等用地 feature is checked, so a feature that
            // crosses two 行政区 features is judged once, against the first. An OID that fails to
            // parse becomes 0, so all such pieces share one key and only the first of them is
            // checked.
            Dictionary<long, long> dicCheckedOID = new Dictionary<long, long>();//已检查过的城镇村等用地图元
            Record rcd = null;
            for (bool boo = recordSet.MoveFirst(); boo && !recordSet.IsBOF && !recordSet.IsEOF; boo = recordSet.MoveNext())
            {
                oid = 0;
                rcd = recordSet.Att;
                strOriOID = rcd.GetFldToStr(indexFidClass1);
                long.TryParse(strOriOID, out oid);
                if (dicCheckedOID.ContainsKey(oid))
                { continue; }
                dicCheckedOID.Add(oid, oid);

                strBsm = rcd.GetFldToStr(indexBsm);
                strCzcdm = rcd.GetFldToStr(indexCZCDM);
                strCZCDLX = rcd.GetFldToStr(indexCZCDLX);
                strXzqdm = rcd.GetFldToStr(indexXZQDM);

                // The code must be exactly 12 characters. Any other length gets a fixed message,
                // and this also keeps the Substring calls below within range.
                if (strXzqdm.Length != 12)//行政区代码应为12位
                {
                    _dicFldValue = new Dictionary<string, object>();
                    _dicFldValue.Add("oid", strOriOID);
                    _dicFldValue.Add("checkcode", _strCheckCode);
                    _dicFldValue.Add("tname", "城镇村等用地");
                    _dicFldValue.Add("tdemo", "对应行政区图层图元的行政区代码填写错误");
                    _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                    _dicFldValue.Add("tinn", strCheckName);
                    _dicFldValue.Add("checkfun", strCheckName);
                    _dicFldValue.Add("bsm", strBsm);
                    _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                }
                else if (strCZCDLX == "201" || strCZCDLX == "201A")//城市用地
                {
                    // Example: 行政区代码 "123456789012" with type "201" or "201A" expects "123456"
                    // plus thirteen zeros, 19 characters in all.
                    string strCzcdmRight = strXzqdm.Substring(0, 6) + "0000000000000";
                    if (strCzcdm != strCzcdmRight)
                    {
                        strDemo = string.Format("城市用地的城镇村代码应该填写‘{0}’，但实际填写的是 ‘{1}’ ", strCzcdmRight, strCzcdm);
                        _dicFldValue = new Dictionary<string, object>();
                        _dicFldValue.Add("oid", strOriOID);
                        _dicFldValue.Add("checkcode", _strCheckCode);
                        _dicFldValue.Add("tname", "城镇村等用地");
                        _dicFldValue.Add("tdemo", strDemo);
                        _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                        _dicFldValue.Add("tinn", strCheckName);
                        _dicFldValue.Add("checkfun", strCheckName);
                        _dicFldValue.Add("bsm", strBsm);
                        _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                    }
                }
                else if (strCZCDLX == "202" || strCZCDLX == "202A")//建制镇用地
                {
                    // Example: "123456789012" with type "202" or "202A" expects "123456789" plus
                    // ten zeros, again 19 characters.
                    string strCzcdmRight = strXzqdm.Substring(0, 9) + "0000000000";
                    if (strCzcdm != strCzcdmRight)
                    {
                        strDemo = string.Format("建制镇用地的城镇村代码应该‘{0}’，但实际填写的是 ‘{1}’ ", strCzcdmRight, strCzcdm);
                        _dicFldValue = new Dictionary<string, object>();
                        _dicFldValue.Add("oid", strOriOID);
                        _dicFldValue.Add("checkcode", _strCheckCode);
                        _dicFldValue.Add("tname", "城镇村等用地");
                        _dicFldValue.Add("tdemo", strDemo);
                        _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                        _dicFldValue.Add("tinn", strCheckName);
                        _dicFldValue.Add("checkfun", strCheckName);
                        _dicFldValue.Add("bsm", strBsm);
                        _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                    }
                }
                else if (strCZCDLX == "203" || strCZCDLX == "203A" || strCZCDLX == "204" || strCZCDLX == "205")//村庄、采矿、特殊用地
                {
                    // Example: "123456789012" with type "203", "203A", "204" or "205" expects the
                    // full code plus seven zeros, "1234567890120000000".
                    string strCzcdmRight = strXzqdm + "0000000";
                    if (strCzcdm != strCzcdmRight)
                    {
                        strDemo = string.Format("村庄用地、采矿用地或特殊用地的城镇村代码应该填写‘{0}’，但实际填写的是 ‘{1}’ ", strCzcdmRight, strCzcdm);
                        _dicFldValue = new Dictionary<string, object>();
                        _dicFldValue.Add("oid", strOriOID);
                        _dicFldValue.Add("checkcode", _strCheckCode);
                        _dicFldValue.Add("tname", "城镇村等用地");
                        _dicFldValue.Add("tdemo", strDemo);
                        _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                        _dicFldValue.Add("tinn", strCheckName);
                        _dicFldValue.Add("checkfun", strCheckName);
                        _dicFldValue.Add("bsm", strBsm);
                        _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                    }
                }
                else
                {
                    // Any other type, including an empty one, is reported with the value it holds.
                    strDemo = string.Format("城镇村等用地类型 ‘{0}’ 填写错误 ", strCZCDLX);
                    _dicFldValue = new Dictionary<string, object>();
                    _dicFldValue.Add("oid", strOriOID);
                    _dicFldValue.Add("checkcode", _strCheckCode);
                    _dicFldValue.Add("tname", "城镇村等用地");
                    _dicFldValue.Add("tdemo", strDemo);
                    _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                    _dicFldValue.Add("tinn", strCheckName);
                    _dicFldValue.Add("checkfun", strCheckName);
                    _dicFldValue.Add("bsm", strBsm);
                    _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                }
            }

        // Same release order as the other overlay checks, except that the recordset is disposed
        // without Detach.
        INSERTEND:
            queryDef.Dispose();
            if (null != recordSet)
            {
                recordSet.Dispose();
            }
            tmpSf.Close();
            DataBase.FreeTempDB(tmpDB);
            doverOption.Dispose();
            sAna.Dispose();
        }

        /// <summary>
        /// 城镇村等用地的“城镇村属性码”是否与地类图斑的“城镇村属性码”对应，城镇村等用地的“城镇村等用地类型”是否与地类图斑的
        /// “城镇村属性码”对应
        /// </summary>
        /// <param name="map"></param>
        /// <param name="strCheckName"></param>
        /// <param name="strDemo"></param>
        private void CheckCZCSXM(Map map, string strCheckName, string strDemo)
        {
            // Intersects 地类图斑 with 城镇村等用地 and requires each piece's 城镇村属性码 to equal the
            // overlapping feature's 城镇村等用地类型 exactly.
            if (null == map)
            {
                return;
            }
            SFeatureCls sfclsZld = BaseMapOper.bridadorMapGetsfcls(map, "城镇村等用地", true);
            SFeatureCls sfclsDltb = BaseMapOper.bridadorMapGetsfcls(map, "地类图斑", true);
            if (null == sfclsZld || null == sfclsDltb)
            {
                return;
            }

            RecordSet recordSet = null;
            QueryDef queryDef = new QueryDef();
            SpatialAnalysis sAna = new SpatialAnalysis();
            SPOverlayOption doverOption = new SPOverlayOption();
            DataBase tmpDB = DataBase.OpenTempDB();
            SFeatureCls tmpSf = new SFeatureCls(tmpDB);
            // The result class takes 地类图斑's spatial reference.
            if (tmpSf.Create("R_" + System.Guid.NewGuid().ToString(), GeomType.eGeomPolygon, 0, sfclsDltb.SrID, null) <= 0)
            { goto INSERTEND; }

            sAna.ShowBar = false;
            sAna.Tolerance = 0.0001;
            doverOption.OverlayType = OverlayType.eIntersection;
            // 地类图斑 is the first input, so GIS_FID_Class1 and 标识码 identify the 地类图斑 feature in each
            // result record.
            if (!sAna.SP_OverLay(sfclsDltb, sfclsZld, tmpSf, doverOption))
            { goto INSERTEND; }
            queryDef.CursorType = SetCursorType.eNoReadOnlyCursor | SetCursorType.eUserIDCursor;
            recordSet = tmpSf.Select(queryDef);
            if (null == recordSet || recordSet.Count <= 0)
            { goto INSERTEND; }
            int indexFidClass1 = BaseFldOper.bridadorGetFieldNo(tmpSf, "GIS_FID_Class1", false);
            int indexBsm = BaseFldOper.bridadorGetFieldNo(tmpSf, "标识码", false);
            int indexCZCSXM = BaseFldOper.bridadorGetFieldNo(tmpSf, "城镇村属性码", false);
            int indexCZCDLX = BaseFldOper.bridadorGetFieldNo(tmpSf, "城镇村等用地类型", false);
            if (indexFidClass1 < 0 || indexBsm < 0 || indexCZCSXM < 0 || indexCZCDLX < 0)
            { goto INSERTEND; }

            string strOriOID = "";
            string strCZCSXM = "";
            string strCZCDYDLX = "";
            string strBsm = "";
            Record rcd = null;
            for (bool boo = recordSet.MoveFirst(); boo && !recordSet.IsBOF && !recordSet.IsEOF; boo = recordSet.MoveNext())
            {
                strOriOID = "";
                rcd = recordSet.Att;
                strOriOID = rcd.GetFldToStr(indexFidClass1);
                strBsm = rcd.GetFldToStr(indexBsm);

                strCZCSXM = rcd.GetFldToStr(indexCZCSXM);
                strCZCDYDLX = rcd.GetFldToStr(indexCZCDLX);
                // The comparison is exact, so "201" against "201A" is reported. A parcel that
                // overlaps two 城镇村等用地 features of different types can be reported for one piece
                // and not the other.
                if (strCZCSXM != strCZCDYDLX)
                {
                    strDemo = string.Format("地类图斑层的城镇村属性码为‘{0}’，但对应的城镇村等用地层的城镇村等用地类型为 ‘{1}’ ", strCZCSXM, strCZCDYDLX);
                    _dicFldValue = new Dictionary<string, object>();
                    _dicFldValue.Add("oid", strOriOID);
                    _dicFldValue.Add("checkcode", _strCheckCode);
                    _dicFldValue.Add("tname", "地类图斑");
                    _dicFldValue.Add("tdemo", strDemo);
                    _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                    _dicFldValue.Add("tinn", strCheckName);
                    _dicFldValue.Add("checkfun", strCheckName);
                    _dicFldValue.Add("bsm", strBsm);
                    _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                }
            }



        INSERTEND:
            queryDef.Dispose();
            if (null != recordSet)
            {
                recordSet.Dispose();
            }
            tmpSf.Close();
            DataBase.FreeTempDB(tmpDB);
            doverOption.Dispose();
            sAna.Dispose();
        }

        /// <summary>
        /// 永久基本农田图斑的地类编码不能为可调整类
        /// </summary>
        /// <param name="map"></param>
        /// <param name="strCheckName"></param>
        /// <param name="strDemo"></param>
        private void CheckKTZ(Map map, string strCheckName, string strDemo)
        {
            // Intersects 地类图斑 with 永久基本农田图斑 and reports every overlapping piece whose 地类编码
            // contains a given letter.
            if (null == map)
            {
                return;
            }
            SFeatureCls sfclsKTZ = BaseMapOper.bridadorMapGetsfcls(map, "永久基本农田图斑", true);
            SFeatureCls sfclsDltb = BaseMapOper.bridadorMapGetsfcls(map, "地类图斑", true);
            if (null == sfclsKTZ || null == sfclsDltb)
            {
                return;
            }

            RecordSet recordSet = null;
            QueryDef queryDef = new QueryDef();
            SpatialAnalysis sAna = new SpatialAnalysis();
            SPOverlayOption doverOption = new SPOverlayOption();
            DataBase tmpDB = DataBase.OpenTempDB();
            SFeatureCls tmpSf = new SFeatureCls(tmpDB);
            if (tmpSf.Create("R_" + System.Guid.NewGuid().ToString(), GeomType.eGeomPolygon, 0, sfclsDltb.SrID, null) <= 0)
            { goto INSERTEND; }

            sAna.ShowBar = false;
            sAna.Tolerance = 0.0001;
            doverOption.OverlayType = OverlayType.eIntersection;
            // 地类图斑 is the first input, so each error carries the 地类图斑 OID and 标识码.
            if (!sAna.SP_OverLay(sfclsDltb, sfclsKTZ, tmpSf, doverOption))
            { goto INSERTEND; }
            queryDef.CursorType = SetCursorType.eNoReadOnlyCursor | SetCursorType.eUserIDCursor;
            recordSet = tmpSf.Select(queryDef);
            if (null == recordSet || recordSet.Count <= 0)
            { goto INSERTEND; }
            int indexFidClass1 = BaseFldOper.bridadorGetFieldNo(tmpSf, "GIS_FID_Class1", false);
            int indexBsm = BaseFldOper.bridadorGetFieldNo(tmpSf, "标识码", false);
            int indexDlbm = BaseFldOper.bridadorGetFieldNo(tmpSf, "地类编码", false);
            int indexTBXHDM = BaseFldOper.bridadorGetFieldNo(tmpSf, "图斑细化代码", false);
            if (indexFidClass1 < 0 || indexBsm < 0 || indexDlbm < 0 || indexTBXHDM < 0)
            { goto INSERTEND; }

            string strOriOID = "";
            string strDlbm = "";
            string strBsm = "";
            string strTBXHDM = "";
            Record rcd = null;
            for (bool boo = recordSet.MoveFirst(); boo && !recordSet.IsBOF && !recordSet.IsEOF; boo = recordSet.MoveNext())
            {
                rcd = recordSet.Att;
                strOriOID = rcd.GetFldToStr(indexFidClass1);
                strBsm = rcd.GetFldToStr(indexBsm);
                strDlbm = rcd.GetFldToStr(indexDlbm);
                strTBXHDM = rcd.GetFldToStr(indexTBXHDM);
                // The letter may appear anywhere and in either case. Example: "0102K" and "0102a"
                // are reported, and "0101" passes.
                if (strDlbm.Contains("K") || strDlbm.Contains("A") || strDlbm.Contains("k")
                    || strDlbm.Contains("a"))
                {
                    strDemo = string.Format("永久基本农田图斑范围内的地类图斑的地类编码为‘{0}’，不能为可调整地类", strDlbm);
                    _dicFldValue = new Dictionary<string, object>();
                    _dicFldValue.Add("oid", strOriOID);
                    _dicFldValue.Add("checkcode", _strCheckCode);
                    _dicFldValue.Add("tname", "地类图斑");
                    _dicFldValue.Add("tdemo", strDemo);
                    _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                    _dicFldValue.Add("tinn", strCheckName);
                    _dicFldValue.Add("checkfun", strCheckName);
                    _dicFldValue.Add("bsm", strBsm);
                    _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                }
            }



        INSERTEND:
            queryDef.Dispose();
            if (null != recordSet)
            {
                recordSet.Dispose();
            }
            tmpSf.Close();
            DataBase.FreeTempDB(tmpDB);
            doverOption.Dispose();
            sAna.Dispose();
        }

        /// <summary>
        /// 临时用地的“关联图斑标识码”是否与地类图斑的标识码一致
        /// </summary>
        /// <param name="map"></param>
        /// <param name="strCheckName"></param>
        /// <param name="strDemo"></param>
        private void CheckGLTBBSM(Map map, string strCheckName, string strDemo)
        {
            // Compares each 临时用地 feature's listed 关联图斑标识码 with the 标识码 values of the 地类图斑 features
            // it intersects, and reports the first extra entry and the first missing one.
            if (null == map)
            {
                return;
            }
            SFeatureCls sfclsLSYD = BaseMapOper.bridadorMapGetsfcls(map, "临时用地", true);
            SFeatureCls sfclsDltb = BaseMapOper.bridadorMapGetsfcls(map, "地类图斑", true);
            if (null == sfclsLSYD || null == sfclsDltb)
            {
                return;
            }

            RecordSet recordSet = null;
            QueryDef queryDef = new QueryDef();
            SpatialAnalysis sAna = new SpatialAnalysis();
            SPOverlayOption doverOption = new SPOverlayOption();
            SFeatureCls tmpSf = null;
            DataBase tmpDB = DataBase.OpenTempDB();
            // This check alone tests the temporary database for null. The cleanup at INSERTEND
            // therefore guards both tmpSf and tmpDB.
            if (null == tmpDB)
            {
                goto INSERTEND;
            }
            tmpSf = new SFeatureCls(tmpDB);
            if (tmpSf.Create("R_" + System.Guid.NewGuid().ToString(), GeomType.eGeomPolygon, 0, sfclsDltb.SrID, null) <= 0)
            {
                goto INSERTEND;
            }

            sAna.ShowBar = false;
            sAna.Tolerance = 0.0001;
            doverOption.OverlayType = OverlayType.eIntersection;
            // 临时用地 is the first input, so GIS_FID_Class1 and 标识码 describe the 临时用地 feature, and
            // 标识码0 holds the intersected 地类图斑 identifier.
            if (!sAna.SP_OverLay(sfclsLSYD, sfclsDltb, tmpSf, doverOption))
            {
                goto INSERTEND;
            }
            Fields fields = tmpSf.Fields;
            if (null == fields || fields.Count <= 0)
            {
                goto INSERTEND;
            }

            int indexFidClass1 = fields.IndexOf("GIS_FID_Class1");
            int indexBsm = fields.IndexOf("标识码");
            int indexGlTbBsm = fields.IndexOf("关联图斑标识码");
            int indexBsmDest = fields.IndexOf("标识码0");
            if ((indexFidClass1 < 0) || (indexBsm < 0) || (indexGlTbBsm < 0) || indexBsmDest < 0)
            {
                goto INSERTEND;
            }
            queryDef.CursorType = SetCursorType.eNoReadOnlyCursor | SetCursorType.eUserIDCursor;
            recordSet = tmpSf.Select(queryDef);
            if (null == recordSet || recordSet.Count <= 0)
            {
                goto INSERTEND;
            }


            string strGlTbBsm = "";
            string strBsm = "";
            string strBsm0 = "";
            string strOriOID = "";
            Record rcd = null;
            long oid = 0;

            // The three maps are keyed by 临时用地 OID: its own 标识码, its 关联图斑标识码 text, and the
            // distinct 地类图斑 identifiers it overlaps.
            Dictionary<long, string> dicOIDToBsm = new Dictionary<long, string>();
            Dictionary<long, string> dicOIDToGLBSM = new Dictionary<long, string>();
            Dictionary<long, List<string>> dicOIDToLstBsm0 = new Dictionary<long, List<string>>();
            for (bool boo = recordSet.MoveFirst(); boo && !recordSet.IsBOF && !recordSet.IsEOF; boo = recordSet.MoveNext())
            {
                oid = 0;
                rcd = recordSet.Att;
                strBsm = rcd.GetFldToStr(indexBsm);
                strGlTbBsm = rcd.GetFldToStr(indexGlTbBsm);
                strBsm0 = rcd.GetFldToStr(indexBsmDest);
                strOriOID = rcd.GetFldToStr(indexFidClass1);
                long.TryParse(strOriOID, out oid);

                // If several pieces of one feature differ, the first piece's value is kept.
                if (!dicOIDToGLBSM.ContainsKey(oid))
                {
                    dicOIDToGLBSM.Add(oid, strGlTbBsm);
                }

                // Each distinct 标识码0 is added once, in the order it is first seen, so a 地类图斑 split
                // into several pieces is listed only once.
                if (dicOIDToLstBsm0.ContainsKey(oid))
                {
                    List<string> lstBsm0 = dicOIDToLstBsm0[oid];
                    if (null != lstBsm0)
                    {
                        if (!lstBsm0.Contains(strBsm0))
                        {
                            lstBsm0.Add(strBsm0);
                            dicOIDToLstBsm0[oid] = lstBsm0;
                        }
                    }
                }
                else
                {
                    List<string> lstBsm0 = new List<string>();
                    lstBsm0.Add(strBsm0);
                    dicOIDToLstBsm0.Add(oid, lstBsm0);
                }

                if (!dicOIDToBsm.ContainsKey(oid))
                {
                    dicOIDToBsm.Add(oid, strBsm);
                }
            }

            // Every 临时用地 OID in dicOIDToGLBSM also has an entry in dicOIDToLstBsm0 and
            // dicOIDToBsm, because all three are filled in the same loop.
            foreach (KeyValuePair<long, string> kvPair in dicOIDToGLBSM)
            {
                oid = kvPair.Key;
                strGlTbBsm = kvPair.Value;

                if (dicOIDToLstBsm0.ContainsKey(oid))
                {
                    List<string> lstBsm0 = dicOIDToLstBsm0[oid];
                    if (null != lstBsm0)//找到
                    {
                        string sD = "";
                        string sS = "";
                        // Only the full-width comma '，' splits the list. Example: "A，B" with
                        // overlapping identifiers [A, C] reports "B" as extra; "A" with [A, C]
                        // reports "C" as missing. "A,B" with an ASCII comma stays one token.
                        IsSame(strGlTbBsm.Split('，'), lstBsm0, out sD, out sS);
                        if (!string.IsNullOrWhiteSpace(sD))
                        {
                            strDemo = string.Format("临时用地层关联图斑标识码填写错误，‘{0}’多余", sD);
                            _dicFldValue = new Dictionary<string, object>();
                            // Unlike the other checks, the oid value here is the parsed long
                            // rather than the field text.
                            _dicFldValue.Add("oid", oid);
                            _dicFldValue.Add("checkcode", _strCheckCode);
                            _dicFldValue.Add("tname", "临时用地");
                            _dicFldValue.Add("tdemo", strDemo);
                            _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                            _dicFldValue.Add("tinn", strCheckName);
                            _dicFldValue.Add("checkfun", strCheckName);
                            _dicFldValue.Add("bsm", dicOIDToBsm[oid]);
                            _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                        }

                        if (!string.IsNullOrWhiteSpace(sS))
                        {
                            strDemo = string.Format("临时用地层关联图斑标识码填写错误，缺少‘{0}’", sS);
                            _dicFldValue = new Dictionary<string, object>();
                            _dicFldValue.Add("oid", oid);
                            _dicFldValue.Add("checkcode", _strCheckCode);
                            _dicFldValue.Add("tname", "临时用地");
                            _dicFldValue.Add("tdemo", strDemo);
                            _dicFldValue.Add("errlevel", GetErrorLevel(_strErroLevel));
                            _dicFldValue.Add("tinn", strCheckName);
                            _dicFldValue.Add("checkfun", strCheckName);
                            _dicFldValue.Add("bsm", dicOIDToBsm[oid]);
                            _lstErrorRcdSQL.Add(GetInsertSQL("数据检查结果", _dicFldValue));
                        }
                    }
                }
            }
        INSERTEND:

            queryDef.Dispose();
            if (null != recordSet)
            {
                recordSet.Dispose();
            }
            if (null != tmpSf)
            {
                tmpSf.Close();
            }
            if (null != tmpDB)
            {
                DataBase.FreeTempDB(tmpDB);
            }
            doverOption.Dispose();
            sAna.Dispose();
        }

        /// <summary>
        /// 检查字符串数组与字符串链表是否对应
        /// 如不对应，指出错误信息
        /// </summary>
        private void IsSame(string[] arr, List<string> lst, out string strBsmD, out string strBsmS)
        {
            // Both outputs start empty, and an empty output means "nothing found", so callers test
            // them with IsNullOrWhiteSpace.
            strBsmD = "";
            strBsmS = "";
            // A null array or list reports no difference at all.
            if (null == arr || null == lst) { return; }

            List<string> lstA = arr.ToList<string>();
            int laArr = arr.Length;
            int laLst = lst.Count;
            string strTmp = "";
            // Blank tokens are skipped. The first non-blank token missing from lst is returned as
            // the extra entry, and later tokens are not examined.
            for (int i = 0; i < laArr; i++)
            {
                strTmp = arr[i];
                if (!string.IsNullOrWhiteSpace(strTmp) && !lst.Contains(strTmp))
                {
                    strBsmD = strTmp;
                    return;
                }
            }
            // Reached only when every non-blank array entry is present in the list, so strBsmS is set only
            // when strBsmD is empty.
            for (int i = 0; i < laLst; i++)
            {
                string strT = lst[i];
                // The test uses the raw array, blank tokens included. Example: array ["A"] with
                // list ["A", "C"] returns "C".
                if (!lstA.Contains(strT))
                {
                    strBsmS = strT;
                    return;
                }
            }

        }

        /// <summary>
        /// "严重缺陷" maps to "1" and "轻缺陷" to "2". Any other value, such as "3", is returned unchanged
        /// and stored as the errlevel column.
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
    }
}
