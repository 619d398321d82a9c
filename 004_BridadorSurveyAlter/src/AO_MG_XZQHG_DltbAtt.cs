/*
 * Rewrites every readable record of the temporary 地类图斑 feature class in one update-cursor pass,
 * giving each a new sequential BSM, a 飞入地标识 flag when that field exists, and a 图斑编号 serial per
 * location. Starting values come from BaseDistributeNum: a table of current maximum 图斑编号 per
 * 12-character location, and a starting BSM whose first 10 digits set a ceiling. Both counters
 * advance as records are written, so record order decides the numbers given out. After the pass,
 * the last BSM used is stored back through UpdateMaxNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using Bridador.MGBaseSurvey;
using Bridador.BaseAlter;
using Bridador.SurveyClss;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using Bridador.BaseGisOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 维护属性中标识码的赋值,包括:权属单位<>座落单位标记,流水号<依赖标识码赋值>
    /// </summary>
    public class AO_MG_XZQHG_DltbAtt : MG_AlterOper
    {

        /// <summary>
        /// 维护属性中标识码的赋值,包括:权属单位<>座落单位标记,流水号<依赖标识码赋值>
        /// </summary>
        /// <param name="iOperCode">保留参数,预留对不同工作区外业数据文件类型进行区分</param>
        public override bool Oper(int iOperCode)
        {

            MG_LayerInfo gLayerInfo = mg_contextObj.GetLayerInfo("地类图斑");

            if (gLayerInfo == null || gLayerInfo.TmpSFCls == null || gLayerInfo.TmpSFCls.Count == 0)
            {
                strErrorContent = "获取地类图斑图层失败!";
                return false;
            }

            int iTBBH = BaseFldOper.bridadorGetFieldNo(gLayerInfo.TmpSFCls, "图斑编号", false);

            if (iTBBH < 0)
            {
                strErrorContent = "维护属性失败:图斑编号字段不存在";
                return false;
            }

            BaseDistributeNum BaseDistributeNum = new BaseDistributeNum();
            // Values in this dictionary are treated as the highest 图斑编号 already used per key, read
            // from the current class rather than the temporary one; a null or empty result aborts
            // before anything is written.
            Dictionary<string, long> WheToMaxBsmNo = BaseDistributeNum.GetMaxNoByGrp(gLayerInfo.CurSFCls, "座落单位代码", "图斑编号",null, new List<string>(){"座落单位代码" ,"图斑编号"});

            if (WheToMaxBsmNo == null || WheToMaxBsmNo.Count == 0)
            {
                strErrorContent = string.Format("获取当前地类图斑图层 座落单位代码|图斑编号最大值列表失败");
                return false;
            }

            //修复图斑编号超限问题,如县编码12位,图斑编号最大6位
            var exceedData = WheToMaxBsmNo.Where(x => x.Key.Length > 12);
            // Keys longer than 12 characters are merged into their 12-character prefix, keeping
            // the larger maximum, and then removed, so lookups below by the truncated 座落单位代码 see
            // one counter per prefix. Example: a 12-character key X maps to 40 and X followed by
            // 01 maps to 55; afterwards only X remains, mapped to 55.
            if (exceedData != null)
            {
                List<string> lstRemoveExceedKeys = new List<string>();
                // Copying the matches into a separate dictionary lets the code below add to and
                // remove from WheToMaxBsmNo without changing the collection the Where query reads.
                Dictionary<string, long> dicExceedData = exceedData.ToDictionary(o => o.Key, o => o.Value);
                if (dicExceedData != null && dicExceedData.Count > 0)
                {
                    foreach (var keyTmp in dicExceedData.Keys)
                    {
                        if (keyTmp.Length <= 12)
                            continue;

                        string sqxzdm = keyTmp.Substring(0, 12);
                        long keyValueRaw = dicExceedData[keyTmp];
                        //图斑编号已超限
                        if (WheToMaxBsmNo.ContainsKey(sqxzdm))
                        {
                            long keyValue = WheToMaxBsmNo[sqxzdm];
                            WheToMaxBsmNo[sqxzdm] = keyValue > keyValueRaw ? keyValue : keyValueRaw;
                        }
                        else
                        {
                            WheToMaxBsmNo.Add(sqxzdm, keyValueRaw);
                        }

                        lstRemoveExceedKeys.Add(keyTmp);
                    }
                }

                foreach (var keyRemove in lstRemoveExceedKeys)
                {
                    if (WheToMaxBsmNo.ContainsKey(keyRemove))
                    {
                        WheToMaxBsmNo.Remove(keyRemove);
                    }
                }
            }

            long beginBsmMin = 0;
            long beginBsm = -1;

            // The starting BSM comes from DistributeBSM for the layer name, with the largest BSM
            // in the current class used as a fallback when that is blank.
            string bridadorStartCode = BaseDistributeNum.DistributeBSM(gLayerInfo.strLayerName);
            if (string.IsNullOrWhiteSpace(bridadorStartCode))
            {
                bridadorStartCode = BaseDistributeNum.DistributeMaxBH("", gLayerInfo.CurSFCls, "BSM", "BSM");
            }
            if (!string.IsNullOrWhiteSpace(bridadorStartCode) && bridadorStartCode.Length > 10)
            {
                // The ceiling keeps the first 10 digits and fills the rest with 9s. Example: start
                // 123456789000000001 gives ceiling 123456789099999999, so assigned values can
                // climb but never change those 10 digits.
                string bridadorMinStartCode = string.Format("{0}99999999", bridadorStartCode.Substring(0, 10));
                long.TryParse(bridadorMinStartCode, out beginBsmMin);
            }
            long.TryParse(bridadorStartCode, out beginBsm);

            // A failed parse, or a start code of 10 characters or fewer, leaves a value below 1
            // and stops here before any record is touched.
            if (beginBsm < 1 || (beginBsm.ToString().Length != 18) || beginBsmMin < 1 || (beginBsmMin.ToString().Length != 18))
            {
                strErrorContent = "获取当前图层最大标识码失败,无法为标识码赋值";
                return false;
            }

            int iFldFrdbs = BaseFldOper.bridadorGetFieldNo(gLayerInfo.TmpSFCls, "飞入地标识", false);

            bool bUpdateRes = false;
            QueryDef queryDef = new QueryDef();

            queryDef.CursorType = SetCursorType.UpdateRec;
            RecordSet recordTemp = gLayerInfo.TmpSFCls.Select(queryDef);
            if (recordTemp != null && recordTemp.Count > 0)
            {
                recordTemp.MoveFirst();
                while (!recordTemp.IsEOF && !recordTemp.IsBOF)
                {
                    Record record = recordTemp.Att;

                    if (record == null)
                    {
                        recordTemp.MoveNext();
                        continue;
                    }

                    //1. 赋值BSM,编辑BSM最后一位标识码
                    string bsmStr = beginBsm.ToString();
                    // Each BSM is validated and range-checked before it is written; either failure
                    // returns at once, and records already updated in this pass stay as written.
                    if (!AlterCommonOper.CheckBsm(bsmStr))
                    {
                        strErrorContent = "当前赋值标识码错误,当前标识码为:" + bsmStr;
                        return false;
                    }
                    if (beginBsmMin > 0 && beginBsm > beginBsmMin)
                    {
                        strErrorContent = string.Format("当前标识码[{0}]超出范围,可设置的最大标识码为:[{1}]", beginBsm, beginBsmMin);
                        return false;
                    }

                    record.set_FldVal(FN_COMM_MG.strBsm, bsmStr);
                    beginBsm++;

                    string strZldwdm = record.GetFldToStr(FN_COMM_MG.strZldwdm);

                    //权属单位 <> 座落单位 标记
                    if (iFldFrdbs >= 0)
                    {
                        string strSqdwdm = record.GetFldToStr("权属单位代码");
                        string strQsxz = record.GetFldToStr("权属性质");

                        if (string.IsNullOrWhiteSpace(strQsxz))
                        {
                            strQsxz = "";
                        }

                        // The flag stays empty unless both codes have at least 12 characters. It
                        // becomes 1 when the first 6 characters differ, or when the first 12
                        // differ and 权属性质 starts with 3 or 4, and 0 otherwise; for example, codes
                        // that match in 6 characters but not 12, with 权属性质 20, give 0.
                        string strFrdbs = "";
                        if (!string.IsNullOrWhiteSpace(strZldwdm) && strZldwdm.Length >= 12
                            && !string.IsNullOrWhiteSpace(strSqdwdm) && strSqdwdm.Length >= 12)
                        {
                            //地级
                            if (strZldwdm.Substring(0, 6) != strSqdwdm.Substring(0, 6))
                            {
                                strFrdbs = "1";
                            }
                            //县级
                            else if (strZldwdm.Substring(0, 12) != strSqdwdm.Substring(0, 12) && (strQsxz.StartsWith("3") || strQsxz.StartsWith("4")))
                            {
                                strFrdbs = "1";
                            }
                            else
                            {
                                strFrdbs = "0";
                            }
                        }

                        record.SetFldFromStr(iFldFrdbs, strFrdbs);
                    }

                    //流水号
                    if (!string.IsNullOrWhiteSpace(strZldwdm))
                    {

                        // Serials are kept per 12-character location prefix: the next value is the
                        // stored maximum plus one, and an unseen prefix starts at 1, so two
                        // records under a prefix whose maximum was 7 get 8 and 9. Records with a
                        // blank 座落单位代码 keep their existing 图斑编号.
                        if (strZldwdm.Length > 12)
                        {
                            strZldwdm = strZldwdm.Substring(0, 12);
                        }
                        long lMaxTbbh = 0;
                        if (WheToMaxBsmNo.ContainsKey(strZldwdm))
                        {
                            lMaxTbbh = WheToMaxBsmNo[strZldwdm] + 1;
                            WheToMaxBsmNo[strZldwdm] = lMaxTbbh;
                        }
                        else
                        {
                            lMaxTbbh = 1;
                            WheToMaxBsmNo.Add(strZldwdm,lMaxTbbh);
                        }
                        string strTbbh = lMaxTbbh.ToString();

                        record.set_FldVal(FN_DLTB_MG.strTbbh, strTbbh);
                    }

                    bUpdateRes = gLayerInfo.TmpSFCls.UpdateAtt(recordTemp.CurrentID, record);

                    // A failed write ends the loop, but the cursor is still released and
                    // UpdateMaxNo still runs before false is returned.
                    if (!bUpdateRes)
                    {
                        break;
                    }

                    recordTemp.MoveNext();
                }

                recordTemp.Detach();
                recordTemp.Dispose();
            }

            // After the loop, beginBsm minus one is the last BSM handed out, or the start minus
            // one if no record was processed, and it is stored as the class's BSM maximum even
            // when a write failed.
            queryDef.Dispose();


            //无图状态下地类图斑无地理坐标,用于更新BSM最大编号记录
            BaseDistributeNum.UpdateMaxNo(gLayerInfo.CurSFCls.ClsName, "BSM", (beginBsm - 1).ToString());

            if (!bUpdateRes)
            {
                strErrorContent = string.Format("维护属性失败:更新图斑编号字段失败");
                return false;
            }

            return true;
        }
    }
}
