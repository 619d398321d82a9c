/*
 * Assigns attributes to the temporary survey copy of the '地类图斑' layer. It stamps a 要素代码 value
 * looked up by layer name and builds a table of the largest 图斑编号 already used under each 座落单位代码
 * prefix in the current class. It also records the 座落单位代码 each original feature had. It then walks
 * the temporary records inside one insert-or-update batch and sets the 飞入地标识 flag. Any record
 * whose area or location code differs from its original gets the next BSM from a running counter
 * and the next 图斑编号 within its 12-character location prefix. Finally it stores the last BSM issued
 * back as the maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.MGBaseSurvey;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.SurveyAlter
{
    //地类图斑属性赋值
    public class AO_MG_DltbAttPro : MG_AlterOper
    {
        public override bool Oper(int iOperCode)
        {
            //数据面积差允许存在的误差
            double precision = 0.01d;

            //地类图斑图层对象临时调查层
            MG_LayerInfo lyrDltbInfo = mg_contextObj.GetLayerInfo("地类图斑");
            if (lyrDltbInfo == null || lyrDltbInfo.CurSFCls == null || lyrDltbInfo.TmpSFCls == null)
                return false;
            // An empty or unmatched layer name yields an empty code, which is still passed to
            // AttSetBat.
            string strYstdm = GetYSDMByName(lyrDltbInfo.strLayerName);
            if (strYstdm == null)
                strYstdm = "";
            SurveyAttOper.AttSetBat(lyrDltbInfo.TmpSFCls, "要素代码", strYstdm);

            //统计图斑编号最大值
            DebugTool.yDebugStrTime("统计原图层:座落单位代码下图斑编号最大值");
            BaseDistributeNum baseDistributeObj = new BaseDistributeNum();

            List<string> grpFldLst = new List<string>();
            grpFldLst.Add("座落单位代码");
            grpFldLst.Add("图斑编号");
            Dictionary<string, long> xzqDltbMaxNo =
                baseDistributeObj.GetMaxNoByGrp(lyrDltbInfo.CurSFCls, "座落单位代码", "图斑编号", null, grpFldLst);
            if (xzqDltbMaxNo == null || xzqDltbMaxNo.Count == 0)
            {
                strErrorContent = string.Format("获取当前地类图斑图层 座落单位代码|图斑编号最大值列表失败");
                return false;
            }
            // Location codes longer than 12 characters are folded into their 12-character prefix
            // so that numbering is shared per prefix; for example, a maximum of 40 under a
            // 19-character code and 55 under its prefix leave 55 under the prefix, and the long
            // key is dropped.
            var xzqDltbMaxNoGt12 = xzqDltbMaxNo.Where(x => x.Key.Length > 12);

            //合并座落单位代码取的图斑编号最大值
            if (xzqDltbMaxNoGt12 != null)
            {
                List<string> dictKeyToDelGt12 = new List<string>();
                // ToDictionary materialises the lazy Where query before xzqDltbMaxNo is changed;
                // enumerating the query while keys are added or removed would throw
                // InvalidOperationException.
                Dictionary<string, long> dictGT12 = xzqDltbMaxNoGt12.ToDictionary(o => o.Key, o => o.Value);
                if (dictGT12 != null && dictGT12.Count > 0)
                {
                    foreach (string strKeyTemp in dictGT12.Keys)
                    {
                        if (strKeyTemp.Length <= 12)
                            continue;
                        string strKeyLt12 = strKeyTemp.Substring(0, 12);
                        long lValue = dictGT12[strKeyTemp];
                        if (xzqDltbMaxNo.ContainsKey(strKeyLt12))
                        {
                            long lValueLt12 = xzqDltbMaxNo[strKeyLt12];
                            xzqDltbMaxNo[strKeyLt12] = lValueLt12 > lValue ? lValueLt12 : lValue;
                        }
                        else
                        {
                            xzqDltbMaxNo.Add(strKeyLt12, lValue);
                        }
                        dictKeyToDelGt12.Add(strKeyTemp);
                    }
                }
                // Long keys are removed only after the loop, once their values have been merged
                // into the prefix keys.
                foreach (string strItemToDel in dictKeyToDelGt12)
                {
                    if (xzqDltbMaxNo.ContainsKey(strItemToDel))
                    {
                        xzqDltbMaxNo.Remove(strItemToDel);
                    }
                }
            }

            //获取旧数据:原图斑OID对应的座落单位代码
            Dictionary<long, string> oldZldwdmState = StateOldZldwdm(lyrDltbInfo);

            DebugTool.yDebugStrTime("统计完成");
            bool bRes = true;

            //图斑赋值
            List<long> lModifyOidLst = new List<long>();
            RecordSet rcds = lyrDltbInfo.TmpSFCls.Select(new QueryDef() { CursorType = SetCursorType.cursorDynamic });
            // An empty temporary layer is reported as an error rather than treated as nothing to
            // do.
            if (rcds == null || rcds.Count == 0)
            {
                strErrorContent = "获取临时层图元失败!";
                return false;
            }
            
            // The BSM start and ceiling are fetched once, on the first changed record; after that
            // lBsmStart is incremented locally for each later change.
            bool okBsmComplete = false;
            long maxBsmComplete = 0;


            DebugTool.yDebugStrTime("统计原图层标识码最大值");

            DebugTool.yDebugStrTime("统计完毕");

            long lBsmStart = -1;
            string strTempTbbh = "";
            string strTempZldwdm = "";
            //获取飞入地标识
            int iFldIndexFru = BaseFldOper.bridadorGetFieldNo(lyrDltbInfo.TmpSFCls, "飞入地标识");
            int isModify = 0;
            lyrDltbInfo.TmpSFCls.BeginBatch(BatchType.BatchInsertOrUpdate);

            DebugTool.yDebugStrTime("面积变化属性赋值");
            int batchCount = 0;
            string strBsmTemp = "";
            rcds.MoveFirst();
            while (!rcds.IsEOF && !rcds.IsBOF)
            {
                Record att = rcds.Att;
                if (att == null)
                {
                    rcds.MoveNext();
                    continue;
                }
                string strZldwdm = att.GetFldToStr("座落单位代码");
                //飞入地标识赋值
                #region 飞入地标识赋值

                if (iFldIndexFru >= 0)
                {
                    string strQsdwdm = att.GetFldToStr("权属单位代码");
                    string strQsxz = att.GetFldToStr("权属性质");
                    if (string.IsNullOrWhiteSpace(strQsxz))
                        strQsxz = "";
                    //权属单位代码与座落单位代码前6位不同,或前12位不同且权属性质以3或4开头,赋1,否则赋0
                    string strZldw = "";
                    // The flag is 1 when the first 6 characters differ, or when the first 12
                    // differ and 权属性质 starts with 3 or 4; otherwise it is 0. For example,
                    // 330102001001 against 330102001002 gives 1 with 权属性质 '30' and 0 with '20'. A
                    // blank code, or one shorter than 12 characters, writes an empty string.
                    if (!string.IsNullOrWhiteSpace(strZldwdm)&&strZldwdm.Length>=12 && !string.IsNullOrWhiteSpace(strQsdwdm)&& strQsdwdm.Length>=12)
                    {
                        if (strZldwdm.Substring(0, 6) != strQsdwdm.Substring(0, 6))
                            strZldw = "1";
                        else if ((strZldwdm.Substring(0, 12) != strQsdwdm.Substring(0, 12)) &&
                                 (strQsxz.StartsWith("3") || strQsxz.StartsWith("4")))
                            strZldw = "1";
                        else
                            strZldw = "0";
                    }
                    att.SetFldFromStr(iFldIndexFru, strZldw);
                }

                #endregion

                long lTemp = rcds.CurrentID;
                double dOldArea = Convert.ToDouble(att.get_FldVal("old" + FN_DLTB_MG.strTbmj));
                double dArea = Convert.ToDouble(att.get_FldVal(FN_DLTB_MG.strTbmj));
                long lOldOid = Convert.ToInt64(att.get_FldVal("oldoid"));
                string tempZldwdm = strZldwdm;
                // When the original OID is found, its recorded 座落单位代码 is used for the comparison;
                // otherwise the current value is used, and the location test cannot fire.
                if (oldZldwdmState != null)
                {
                    if (oldZldwdmState.ContainsKey(lOldOid))
                        tempZldwdm = oldZldwdmState[lOldOid];
                }
                //面积发生变化或者座落单位代码发生变化
                if (Math.Abs(dOldArea - dArea) > precision || tempZldwdm != strZldwdm)
                {
                    isModify = 1;
                    //赋标识码

                    if (!okBsmComplete)
                    {
                        // DistributeBSM is tried first; if it returns blank, the next number is
                        // taken from the maximum BSM in the current class.
                        strBsmTemp = baseDistributeObj.DistributeBSM(lyrDltbInfo.strLayerName);
                        if (string.IsNullOrWhiteSpace(strBsmTemp))
                        {
                            strBsmTemp = baseDistributeObj.DistributeMaxBH("", lyrDltbInfo.CurSFCls, "BSM", "BSM");
                        }

                        // For a BSM longer than 10 characters, the ceiling keeps its first 10
                        // characters and appends eight 9s, so a start beginning 1234567890 gives a
                        // ceiling of 123456789099999999. Shorter values leave the ceiling at 0,
                        // which disables the range check.
                        if (!string.IsNullOrWhiteSpace(strBsmTemp) && strBsmTemp.Length > 10)
                        {
                            string temp = string.Format("{0}99999999", strBsmTemp.Substring(0, 10));
                            long.TryParse(temp, out maxBsmComplete);
                        }

                        // If the text cannot be parsed, TryParse sets lBsmStart to 0.
                        long.TryParse(strBsmTemp, out lBsmStart);
                        okBsmComplete = true; 
                    }
                    strBsmTemp = (lBsmStart).ToString();
                    // A BSM that CheckBsm rejects, or one above the ceiling, aborts the whole
                    // operation before EndBatch and before the maximum is written back.
                    if (!AlterCommonOper.CheckBsm(strBsmTemp))
                    {
                        strErrorContent = "当前赋值标识码错误,当前标识码为:" + strBsmTemp;
                        return false;
                    }
                    if (maxBsmComplete > 0 && lBsmStart > maxBsmComplete)
                    {
                        strErrorContent = string.Format("当前标识码[{0}]超出范围,可设置的最大标识码为:[{1}]", lBsmStart, maxBsmComplete);
                        return false;
                    }
                    att.set_FldVal(FN_COMM_MG.strBsm, strBsmTemp);
                    lBsmStart += 1;
                    //图斑编号赋值
                    strTempZldwdm = att.GetFldToStr(FN_COMM_MG.strZldwdm);
                    if (!string.IsNullOrWhiteSpace(strTempZldwdm))
                    {
                        // Numbering uses the 12-character prefix, matching the folded keys built
                        // earlier, and a prefix not yet seen starts at 1. For example, with a
                        // stored maximum of 55, the next two changed parcels under that prefix get
                        // 56 and 57.
                        if (strTempZldwdm.Length > 12)
                            strTempZldwdm = strTempZldwdm.Substring(0, 12);

                        long lGxValue = 0;
                        if (xzqDltbMaxNo.ContainsKey(strTempZldwdm))
                        {
                            lGxValue = xzqDltbMaxNo[strTempZldwdm] + 1;
                            xzqDltbMaxNo[strTempZldwdm] = lGxValue;
                        }
                        else
                        {
                            lGxValue = 1;
                            xzqDltbMaxNo.Add(strTempZldwdm, lGxValue);
                        }

                        strTempTbbh = lGxValue.ToString();
                        att.set_FldVal(FN_DLTB_MG.strTbbh, strTempTbbh);
                    }
                }
                batchCount++;
                lyrDltbInfo.TmpSFCls.UpdateAtt(lTemp, att);
                rcds.MoveNext();
            }
            // EndBatch is called only when the flag field exists or at least one record got new
            // numbers; otherwise bRes keeps its initial true.
            if (iFldIndexFru >= 0 || isModify > 0)
            {
                bRes = lyrDltbInfo.TmpSFCls.EndBatch();
                if (bRes)
                {
                    DebugTool.yDebugStrTime("维护字段完毕,个数:" + batchCount);
                }
            }
            if (!bRes)
                strErrorContent = string.Format("维护字段值失败:标识码,图斑编号等");
           
            //更新数据库中的最大标识码
            baseDistributeObj.UpdateMaxNo(lyrDltbInfo.CurSFCls.ClsName, "BSM", (lBsmStart-1).ToString());

            xzqDltbMaxNo.Clear();
            return bRes;
        }

        //获取原图层图斑OID对应的座落单位代码
        public Dictionary<long, string> StateOldZldwdm(MG_LayerInfo lyrDltbInfo)
        {
            // Reads only the features whose IDs are in CurIDS, mapping each OID to its 座落单位代码, or
            // to an empty string when the record or value is missing. It returns null if the class
            // or the ID set is empty.
            if (lyrDltbInfo == null || lyrDltbInfo.CurSFCls == null || lyrDltbInfo.CurSFCls.Count == 0 ||
                lyrDltbInfo.CurIDS == null || lyrDltbInfo.CurIDS.Count == 0)
                return null;
            Dictionary<long, string> dictOldZldwdm = new Dictionary<long, string>();
            QueryDef qDef = new QueryDef();
            qDef.CursorType = SetCursorType.cursorDynamic;
            RecordSet rcds = new RecordSet(lyrDltbInfo.CurSFCls);
            ObjectIDs oids = new ObjectIDs();
            foreach (long lOid in lyrDltbInfo.CurIDS)
            {
                ObjectID oid = new ObjectID();
                oid.Int64Val = lOid;
                oids.Append(oid);
            }
            rcds.AddSet(oids);
            rcds.MoveFirst();
            while (!rcds.IsEOF)
            {
                long lOid = rcds.CurrentID;
                string strZldwdm = "";
                Record att = rcds.Att;
                if (att != null)
                {
                    strZldwdm = att.GetFldToStr("座落单位代码");
                    if (strZldwdm == null)
                        strZldwdm = "";
                }
                // IDs in CurIDS must be distinct, since Dictionary.Add throws ArgumentException on
                // a repeated key.
                dictOldZldwdm.Add(lOid, strZldwdm);
                rcds.MoveNext();
            }
            rcds.Detach();
            rcds.Dispose();
            qDef.Dispose();
            return dictOldZldwdm;
        }

        //叠加分析获取图斑所在区域的名称和说明
        private Dictionary<long, string[]> GetHdmcAndMssm(SFeatureCls sfclsDltbtmp, SFeatureCls sfclsXzqOrCjdcq, string[] arrStr)
        {
            // Needs both classes non-empty and exactly two field names; the first class is clipped
            // by the second into a new class in a temporary database, keeping the first class's
            // attributes.
            if (sfclsXzqOrCjdcq == null || sfclsXzqOrCjdcq.Count == 0 || sfclsDltbtmp == null ||
                sfclsDltbtmp.Count == 0 || arrStr == null || arrStr.Length != 2)
                return null;
            Dictionary<long, string[]> dicInfo = null;
            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis sa =
                new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            MapGIS.Analysis.SpatialAnalysis.SPOverlayOption opt =
                new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
            opt.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.UseFirstInputCls;
            opt.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.clip;
            MapGIS.GeoDataBase.DataBase tempdb = MapGIS.GeoDataBase.DataBase.OpenTempDB();
            MapGIS.GeoDataBase.SFeatureCls pCls = new SFeatureCls(tempdb);
            if (
                pCls.Create(Guid.NewGuid().ToString(), MapGIS.GeoObjects.GeomType.Reg, 0, 0, null) <= 0)
                return null;
            bool bOverLayRes = sa.SP_OverLay(sfclsDltbtmp, sfclsXzqOrCjdcq, pCls, opt);
            if (bOverLayRes)
            {
                if (pCls != null && (pCls.Count > 0))
                {
                    RecordSet rst =
                        pCls.Select(new QueryDef() { CursorType = SetCursorType.cursorDynamic });
                    if (rst == null || rst.Count == 0)
                        return null;
                    dicInfo = new Dictionary<long, string[]>();
                    string strKeyModify = "GIS_FID_Class1";
                    // Field names get '0' appended, so 'NAME' becomes 'NAME0'. Only the first
                    // result record for each GIS_FID_Class1 value is kept, and non-numeric values
                    // or values below 1 are skipped.
                    string strField1 = string.Format("{0}0", arrStr[0]);
                    string strField2 = string.Format("{0}0", arrStr[1]);
                    rst.MoveFirst();
                    while (!rst.IsBOF && !rst.IsEOF)
                    {
                        Record att = rst.Att;
                        if (att != null)
                        {
                            object o = att.get_FldVal(strKeyModify);
                            if (o != null)
                            {
                                long lKeyModify = -1;
                                bool bRes = long.TryParse(o.ToString(), out lKeyModify);
                                if (bRes && lKeyModify >= 1)
                                {
                                    if (!dicInfo.ContainsKey(lKeyModify))
                                    {
                                        string strHdmc = att.GetFldToStr(strField1);
                                        string strMssm = att.GetFldToStr(strField2);
                                        if (strHdmc == null)
                                            strHdmc = "";
                                        if (strMssm == null)
                                            strMssm = "";
                                        string[] arrItem = new string[] { strHdmc, strMssm };
                                        dicInfo.Add(lKeyModify, arrItem);
                                    }
                                }
                            }
                        }
                        rst.MoveNext();
                    }
                }
                pCls.Close();
                pCls.Dispose();
            }
            opt.Dispose();
            sa.Dispose();
            MapGIS.GeoDataBase.DataBase.FreeTempDB(tempdb);
            return dicInfo;
        }
        private string GetYSDMByName(string strLyrName)
        {
            // Returns an empty string when the name is blank, the file is missing, no Item
            // matches, the match has no tCode attribute, or loading or querying throws.
            if (string.IsNullOrWhiteSpace(strLyrName))
                return "";
            string strXmlPath = BaseOperate.GetMainConfigPath() + "\\landtool\\ToolBox\\要素代码赋值.xml";
            if (!System.IO.File.Exists(strXmlPath))
                return "";
            string strQh = "";
            try
            {
                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.Load(strXmlPath);
                System.Xml.XmlNode xmlNode = xmldoc.SelectSingleNode("Configuration/Config/Item[@LyrName='" + strLyrName + "']");
                if (xmlNode != null)
                {
                    if (xmlNode.Attributes["tCode"] != null)
                        strQh = xmlNode.Attributes["tCode"].Value;
                }
            }
            catch
            {
                strQh = "";
            }
            return strQh;
        }
        //获取面积有变化的记录信息
        private void GetAreaChangeddLTB(MapGIS.GeoDataBase.RecordSet rcdSetIn,  ref List<long> oidList, double precision)
        {
            // Adds to oidList the ID of each record whose two areas differ by more than precision;
            // the loop ends when the cursor yields no Record.
            if (rcdSetIn == null || oidList == null)
                return;
            double dOldArea = 0d, dArea = 0d;
            long lTemp = 0;
            Record att = new Record();
            rcdSetIn.MoveFirst();
            while (rcdSetIn.Att != null)
            {
                att = rcdSetIn.Att;
                lTemp = rcdSetIn.CurrentID;
                dOldArea = Convert.ToDouble(att.get_FldVal("old" + FN_DLTB_MG.strTbmj));
                dArea = Convert.ToDouble(att.get_FldVal(FN_DLTB_MG.strTbmj));

                if (Math.Abs(dOldArea - dArea) > precision)
                {
                    oidList.Add(lTemp);
                }
                rcdSetIn.MoveNext();
            }
        }
    }
}
