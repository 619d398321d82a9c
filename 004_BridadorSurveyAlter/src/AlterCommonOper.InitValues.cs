/*
 * Fills in attribute values for new or reshaped polygon features during change surveys, and
 * provides point and line helpers used for snapping. The Set…InitVal methods choose the features
 * to touch: a single new OID, features whose mpArea differs from oldmpArea, or every record of a
 * class. For each one they obtain an identifier from BaseDistributeNum and a parcel number from
 * BaseDistributeNum or AutoNumber, write these with today's date into the record, and save it with
 * UpdateAtt. Most of them return false at the first empty number or failed CheckBsm, and records
 * saved before that point stay saved. UpdateChangeVal copies DataTable values onto a named layer.
 * The geometry helpers search lines and point features for the nearest candidate, and
 * GetNearestPntToPnts does the shared minimum search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using System.Data;
using Bridador.BaseOper;
using MapGIS.GeoObjects.Att;
using System.Reflection;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoMap;
using Bridador.BaseGisOper;
using System.IO;
using Bridador.BasePluginEngine;
using Bridador.SurveyAlter;
using Bridador.BaseArcFileGDB;
namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 变更调查了一些公用功能
    /// </summary>
    public partial class AlterCommonOper
    {
        #region 属性赋值部分
        /// <summary>
        /// 给新增宗海赋相应属性值
        /// </summary>
        /// <param name="sfclsZD"></param>
        /// <param name="strZDName"></param>
        /// <param name="strActName">可以空</param>
        /// <returns></returns>
        public static bool SetNewZHInitVal(SFeatureCls sfclsZD, string strZDName, string strActName = "")
        {
            // An empty layer name ends the method before anything is read or written.
            if (string.IsNullOrEmpty(strZDName))
            {
                return false;
            }

            // No condition or rectangle is set on this query definition, so the Select below is
            // not narrowed by attributes or area.
            MapGIS.GeoDataBase.QueryDef pQueryDef = new MapGIS.GeoDataBase.QueryDef();

            if (sfclsZD != null)
            {
                // The colour record is looked up by layer name, and its UnRegisteColorID is read
                // at the end of each loop pass. A negative value leaves the fill colour of the
                // features unchanged.
                ColorRecord pColorRecord = new ColorRecord();
                pColorRecord.strLayerName = strZDName;
                ColorByState.GetColorInfo(pColorRecord);

                RecordSet pRecordSet = sfclsZD.Select(pQueryDef);
                // An empty selection is reported as false, the same result as bad input.
                if (pRecordSet.Count <= 0)
                {
                    return false;
                }
                DebugTool.yDebugStrTime(" 变化宗海属性赋值：" + sfclsZD.Count);
                long ntempOid = 0;
                MapGIS.GeoObjects.Att.Record pAtt = new MapGIS.GeoObjects.Att.Record();
                // The loop walks the record set from the first record and stops once Att is null
                // after MoveNext.
                pRecordSet.MoveFirst();
                while (pRecordSet.Att != null)
                {
                    // Every record must hold a polygon, because area and perimeter are computed
                    // from ppolygon with no null check.
                    MapGIS.GeoObjects.Geometry.GeoPolygon ppolygon = pRecordSet.Geometry as MapGIS.GeoObjects.Geometry.GeoPolygon;
                    ntempOid = pRecordSet.CurrentID;
                    pAtt = pRecordSet.Att;
                    // The same fixed code string is written to strYsdm on every record visited.
                    pAtt.set_FldVal(FN_COMM_MG.strYsdm, "2006010100");
                    // mpArea receives the unrounded area, and 宗海面积 receives it rounded to two
                    // decimals, but only when that field exists. For example, 1234.5678 is stored
                    // as 1234.5678 in mpArea and as 1234.57 in 宗海面积.
                    double dArea = ppolygon.CalArea();
                    pAtt.set_FldVal(FN_COMM_MG.strMpArea, dArea);
                    dArea = Math.Round(dArea, 2);
                    if (pAtt.Fields.GetItem("宗海面积") != null)
                    {
                        pAtt.set_FldVal("宗海面积", dArea);
                    }
                    double dPerimeter = ppolygon.CalPerimeter();
                    pAtt.set_FldVal(FN_COMM_MG.strMpPerimeter, dPerimeter);

                    // SetDefaultValue runs after the computed fields are set and before the save,
                    // so whatever it writes is part of the same UpdateAtt call.
                    SetDefaultValue(ref pAtt, strZDName);
                    // Attributes are saved before the graphic info, and each save is addressed by
                    // the current OID.
                    sfclsZD.UpdateAtt(ntempOid, pAtt);
                    if (pColorRecord.UnRegisteColorID < 0)
                    { }
                    else
                    {
                        // The region info of the current record gets the fill colour from the
                        // colour record and is written back by OID.
                        RegInfo pRegInfo = pRecordSet.Info as RegInfo;
                        pRegInfo.FillClr = pColorRecord.UnRegisteColorID;
                        sfclsZD.UpdateInfo(ntempOid, pRegInfo);
                    }
                    pRecordSet.MoveNext();
                }
                DebugTool.yDebugStrTime(" 变化宗海属性赋值完成");
            }
            else
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 给新增宗地赋相应属性值
        /// </summary>
        /// <param name="sfclsZD"></param>
        /// <param name="strZDName"></param>
        /// <param name="strActName">可以空</param>
        /// <returns></returns>
        public static bool SetNewLDInitVal(SFeatureCls sfclsZD, string strZDName, string strActName = "")
        {
            return false;
        }


        /// <summary>
        /// 给变更地块相关宗地赋相应属性值，编号重算，赋新地块标识码(包括新增宗地或面积发生改变的宗地)
        /// </summary>
        /// <param name="sfclsZD"></param>
        /// <param name="strLyrName"></param>
        /// <param name="newOid">可以为0</param>
        /// <param name="strActName">可以空</param>
        /// <returns></returns>
        public static bool SetAreaChangeZDInitVal(MapGIS.GeoDataBase.SFeatureCls sfclsZD, string strLyrName, long newOid = 0, string strActName = "", string strMinZdh = "")
        {
            // lLst holds at most the one new feature, and lLstChange holds the features whose area
            // changed. The two loops below number these two sets in that order.
            long[] lLst = null, lLstChange = null;//新增 + 属性面积发生了变化
            // A class without field information is rejected before any numbers are drawn.
            if (sfclsZD.Fields == null)
            {
                return false;
            }
            string strFldNameDjh = "宗地代码"; 
            if (sfclsZD.Fields["宗地代码"] != null)
            {
                strFldNameDjh = "宗地代码";
            }

            // newOid is used only when strActName contains 新增, and then it must be positive. For
            // any other action it is ignored and only area-changed features are numbered.
            // strActName must not be null, because Contains is called on it.
            if (strActName.Contains("新增"))//对坐标未发生变化，仅仅属性了发生变化的图层来赋属性
            {
                if (newOid > 0)
                {
                    lLst = new long[1] { newOid };
                }
                else
                {
                    return false;
                }
            }

            // The filter selects features that have an old area stored and whose mpArea differs
            // from it by more than 1e-7 in either direction. For example, mpArea 100.0000002
            // against oldmpArea 100.0 differs by 2e-7 and is selected, while a difference of 5e-8
            // is not.
            lLstChange = GetOidArray(" (oldmpArea IS NOT NULL) and ((mpArea - oldmpArea > 0.0000001) or (mpArea - oldmpArea < -0.0000001) ) ", sfclsZD);

            MapGIS.GeoObjects.Att.Record pAtt = null;
            string strBsm = "";
            string djh = "";
            // One BaseDistributeNum supplies numbers for both loops. FreeObj is called on it after
            // both loops have finished.
            BaseDistributeNum pDbn = new BaseDistributeNum();
            if (lLst != null)
            {
                DebugTool.yDebugStr("lLst的length：" + lLst.Length);

                for (int ip = 0; ip < lLst.Length; ip++)
                {
                    pAtt = sfclsZD.GetAtt(lLst[ip]);
                    // The identifier is drawn here but only checked by CheckBsm after the parcel
                    // number has been written into pAtt.
                    strBsm = pDbn.DistributeBSM(strLyrName);
                    //若地块号不为空，则进行赋值，若为空则重新编号，且对属性表相关项赋值
                    djh = pDbn.DisTributeDjh(sfclsZD, lLst[ip], strActName, "", false);
                    // The same number goes into the code field and strZdh. The unit number is the
                    // number followed by the literal "W00000000", so "X" becomes "XW00000000". An
                    // empty number stops the whole method, and features saved in earlier passes
                    // keep their new values.
                    if (!string.IsNullOrEmpty(djh))
                    {
                        pAtt.set_FldVal(strFldNameDjh, djh);
                        pAtt.set_FldVal(FN_ZD_MG.strZdh, djh);
                        pAtt.SetFldFromStr(@"不动产单元号", djh + "W00000000");
                    }
                    else
                    {
                        return false;
                    }

                    //若由多个图斑构成，则此处计算 ,并进行赋值                               
                    if (pAtt.Fields.GetItem(FN_COMM_MG.strJsmj) != null)
                    {
                        // strJsmj is filled only when that field exists and mpArea is not null,
                        // and the value is mpArea rounded to four decimals. For example, 52.123456
                        // becomes 52.1235. Nothing here counts the patches a feature is made of.
                        object jsmjValue = pAtt.get_FldVal(FN_COMM_MG.strMpArea);
                        if (jsmjValue != null)
                        {
                            double jsmjNewValue = Convert.ToDouble(jsmjValue);
                            double jsmjNew2 = Math.Round(jsmjNewValue, 4);
                            pAtt.set_FldVal(FN_COMM_MG.strJsmj, jsmjNew2);

                        }
                    }
                    if (!CheckBsm(strBsm))
                    {
                        return false;
                    }
                    pAtt.set_FldVal(FN_COMM_MG.strBsm, strBsm);
                    // DateTime.Today gives today's date with the time part at midnight.
                    pAtt.set_FldVal(FN_COMM_MG.strBgrq, DateTime.Today);
                    // One UpdateAtt per feature saves the number, the identifier, the area and the
                    // date together.
                    sfclsZD.UpdateAtt(lLst[ip], pAtt);
                }
            }
            if (lLstChange != null)
            {
                long nTemOid = 0;
                for (int ic = 0; ic < lLstChange.Length; ic++)
                {
                    nTemOid = lLstChange[ic];
                    // Features already numbered in the first loop are skipped, so a new feature
                    // whose area also changed gets only one number and one identifier.
                    if (lLst != null && lLst.Contains(nTemOid))
                    {
                        continue;
                    }
                    pAtt = sfclsZD.GetAtt(nTemOid);
                    strBsm = pDbn.DistributeBSM(strLyrName);
                    bool bUpdate = true;
                    djh = pDbn.DisTributeDjh(sfclsZD, nTemOid, strActName, "", false);

                    if (!string.IsNullOrEmpty(djh))
                    {
                        pAtt.set_FldVal(strFldNameDjh, djh);
                        pAtt.set_FldVal(FN_ZD_MG.strZdh, djh);
                        // Unlike the first loop, this one also writes the number into strZddm.
                        pAtt.set_FldVal(FN_ZD_MG.strZddm, djh);
                        pAtt.SetFldFromStr(@"不动产单元号", djh + "W00000000");
                    }
                    else
                    {
                        return false;
                    }

                    if (pAtt.Fields.GetItem(FN_COMM_MG.strJsmj) != null)
                    {
                        object jsmjValue = pAtt.get_FldVal(FN_COMM_MG.strMpArea);
                        if (jsmjValue != null)
                        {
                            double jsmjNewValue = Convert.ToDouble(jsmjValue);
                            double jsmjNew2 = Math.Round(jsmjNewValue, 4);
                            pAtt.set_FldVal(FN_COMM_MG.strJsmj, jsmjNew2);
                        }
                    }
                    if (!CheckBsm(strBsm))
                    {
                        return false;
                    }
                    pAtt.set_FldVal(FN_COMM_MG.strBsm, strBsm);
                    pAtt.set_FldVal(FN_COMM_MG.strBgrq, DateTime.Today);
                    sfclsZD.UpdateAtt(nTemOid, pAtt);
                }
            }
            DebugTool.yDebugStr("赋地籍号和标识码完成!");
            pDbn.FreeObj();

            return true;
        }

        /// <summary>
        /// 给变更宗海赋相应属性值，编号重算，赋新宗海标识码(包括新增宗地或面积发生改变的宗海)
        /// </summary>
        /// <param name="sfclsZD"></param>
        /// <param name="strLyrName"></param>
        /// <param name="newOid">可以为0</param>
        /// <param name="strActName">可以空</param>
        /// <returns></returns>
        public static bool SetAreaChangeZHInitVal(MapGIS.GeoDataBase.SFeatureCls sfclsZD, string strLyrName, long newOid = 0, string strActName = "", string strMinZdh = "")
        {
            // Uses the same two-pass scheme as SetAreaChangeZDInitVal: the new OID first, then the
            // area-changed features. The number field here is 宗海代码.
            long[] lLst = null, lLstChange = null;//新增 + 属性面积发生了变化
            if (sfclsZD.Fields == null)
            {
                return false;
            }
            string strFldNameDjh = "宗海代码"; 
            if (sfclsZD.Fields["宗海代码"] != null)
            {
                strFldNameDjh = "宗海代码";
            }

            if (strActName.Contains("新增"))//对坐标未发生变化，仅仅属性了发生变化的图层来赋属性
            {
                if (newOid > 0)
                {
                    lLst = new long[1] { newOid };
                }
                else
                {
                    return false;
                }
            }

            lLstChange = GetOidArray(" (oldmpArea IS NOT NULL) and ((mpArea - oldmpArea > 0.0000001) or (mpArea - oldmpArea < -0.0000001) ) ", sfclsZD);

            MapGIS.GeoObjects.Att.Record pAtt = null;
            string strBsm = "";
            string djh = "";
            BaseDistributeNum pDbn = new BaseDistributeNum();
            if (lLst != null)
            {
                DebugTool.yDebugStr("lLst的length：" + lLst.Length);

                for (int ip = 0; ip < lLst.Length; ip++)
                {
                    pAtt = sfclsZD.GetAtt(lLst[ip]);
                    strBsm = pDbn.DistributeBSM(strLyrName);
                    //若地块号不为空，则进行赋值，若为空则重新编号，且对属性表相关项赋值
                    djh = pDbn.DisTributeDjh_ZH(sfclsZD, lLst[ip], strActName, "", false);
                    // Numbers come from DisTributeDjh_ZH. Only the code field and the unit number
                    // with the "W00000000" suffix are written, and neither strZdh nor strJsmj is
                    // touched.
                    if (!string.IsNullOrEmpty(djh))
                    {
                        pAtt.set_FldVal(strFldNameDjh, djh);
                        pAtt.SetFldFromStr(@"不动产单元号", djh + "W00000000");
                    }
                    else
                    {
                        return false;
                    }

                    if (!CheckBsm(strBsm))
                    {
                        return false;
                    }

                    pAtt.set_FldVal(FN_COMM_MG.strBsm, strBsm);
                    pAtt.set_FldVal(FN_COMM_MG.strBgrq, DateTime.Today);
                    sfclsZD.UpdateAtt(lLst[ip], pAtt);
                }
            }
            if (lLstChange != null)
            {
                long nTemOid = 0;
                for (int ic = 0; ic < lLstChange.Length; ic++)
                {
                    nTemOid = lLstChange[ic];
                    if (lLst != null && lLst.Contains(nTemOid))
                    {
                        continue;
                    }
                    pAtt = sfclsZD.GetAtt(nTemOid);
                    strBsm = pDbn.DistributeBSM(strLyrName);
                    bool bUpdate = true;
                    djh = pDbn.DisTributeDjh_ZH(sfclsZD, nTemOid, strActName, "", false);

                    if (!string.IsNullOrEmpty(djh))
                    {
                        pAtt.set_FldVal(strFldNameDjh, djh);
                        pAtt.SetFldFromStr(@"不动产单元号", djh + "W00000000");
                    }
                    else
                    {
                        return false;
                    }

                    if (!CheckBsm(strBsm))
                    {
                        return false;
                    }
                    pAtt.set_FldVal(FN_COMM_MG.strBsm, strBsm);
                    pAtt.set_FldVal(FN_COMM_MG.strBgrq, DateTime.Today);
                    sfclsZD.UpdateAtt(nTemOid, pAtt);
                }
            }
            DebugTool.yDebugStr("赋地籍号和标识码完成!");
            pDbn.FreeObj();

            return true;
        }

        /// <summary>
        /// 给变更地块相关宗地赋相应属性值，编号重算，赋新地块标识码(包括新增宗地或面积发生改变的宗地)
        /// </summary>
        /// <param name="sfclsZD"></param>
        /// <param name="strLyrName"></param>
        /// <param name="newOid">可以为0</param>
        /// <param name="strActName">可以空</param>
        /// <returns></returns>
        public static bool SetAreaChangeZrzyInitVal(MapGIS.GeoDataBase.SFeatureCls sfclsZD, string strLyrName, long newOid = 0, string strActName = "", string strMinZdh = "")
        {
            // Uses the same two-pass selection, but the number comes from
            // AutoNumber.CreateNumberNew against the 自然资源范围 layer. pDbn only supplies the
            // identifier.
            long[] lLst = null, lLstChange = null;//新增 + 属性面积发生了变化
            if (sfclsZD.Fields == null)
            {
                return false;
            }
            string strFldNameDjh = "ZRZYDYH";
            if (sfclsZD.Fields["ZRZYDYH"] != null)
            {
                strFldNameDjh = "ZRZYDYH";
            }

            if (strActName.Contains("新增"))//对坐标未发生变化，仅仅属性了发生变化的图层来赋属性
            {
                if (newOid > 0)
                {
                    lLst = new long[1] { newOid };
                }
                else
                {
                    return false;
                }
            }

            lLstChange = GetOidArray(" (oldmpArea IS NOT NULL) and ((mpArea - oldmpArea > 0.0000001) or (mpArea - oldmpArea < -0.0000001) ) ", sfclsZD);

            MapGIS.GeoObjects.Att.Record pAtt = null;
            string strBsm = "";
            string djh = "";
            BaseDistributeNum pDbn = new BaseDistributeNum();
            if (lLst != null)
            {
                DebugTool.yDebugStr("lLst的length：" + lLst.Length);

                for (int ip = 0; ip < lLst.Length; ip++)
                {
                    pAtt = sfclsZD.GetAtt(lLst[ip]);
                    strBsm = pDbn.DistributeBSM(strLyrName);
                    // Both the resource type and the use value must be non-empty, or the method
                    // returns false.
                    string zrzylx = pAtt.GetFldToStr(FN_ZRZY_MG.ZRZYFW_FLD_ZRZYLX);
                    string yt = pAtt.GetFldToStr(FN_ZRZY_MG.ZRZYFW_FLD_YT);
                    if (string.IsNullOrEmpty(zrzylx) || string.IsNullOrEmpty(yt))
                    {
                        return false;
                    }
                    Dictionary<int, string> pDicStatus = new Dictionary<int, string>();
                    // Each value is cut at its first '|' and left-padded with '0' to two
                    // characters. For example, "3|abc" becomes "03", "12" stays "12", and "123"
                    // stays "123" because PadLeft never shortens a string. The values are stored
                    // under keys 12 and 14 for CreateNumberNew.
                    pDicStatus.Add(12, zrzylx.Split('|')[0].PadLeft(2, '0'));
                    pDicStatus.Add(14, yt.Split('|')[0].PadLeft(2, '0'));
                    // The layer is fetched from the current map by name on every pass, and a
                    // missing or empty layer gives false.
                    SFeatureCls xzqlayer = BaseGlobalOper.bridadorMapCurGetSfcls("自然资源范围");
                    if (xzqlayer != null && xzqlayer.Count > 0)
                    {
                        SFeatureCls cycles = sfclsZD;
                        if (cycles != null && cycles.GetAtt(lLst[ip]) != null)
                        {
                            Record att = cycles.GetAtt(lLst[ip]);
                            // The feature's bounding rectangle is built with a tolerance of
                            // 0.000001 and passed with the record to CreateNumberNew.
                            Rect rect = AutoNumber.GetRect(cycles.GetGeometry(lLst[ip]), 0.000001);
                            //获取张斑的地块编码
                            Dictionary<string, string> pDicFieldStr = AutoNumber.CreateNumberNew(xzqlayer, "自然资源范围", att, rect, pDicStatus, "ZRZYDYH");
                            // Reading the returned dictionary with the indexer throws
                            // KeyNotFoundException if it has no ZRZYDYH entry.
                            djh = pDicFieldStr["ZRZYDYH"];

                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    //若地块号不为空，则进行赋值，若为空则重新编号，且对属性表相关项赋值

                    if (!string.IsNullOrEmpty(djh))
                    {
                        // Only the ZRZYDYH field receives the number. No unit number is written
                        // for this layer.
                        pAtt.set_FldVal(strFldNameDjh, djh);

                    }
                    else
                    {
                        return false;
                    }
                    if (!CheckBsm(strBsm))
                    {
                        return false;
                    }


                    pAtt.set_FldVal(FN_COMM_MG.strBsm, strBsm);
                    pAtt.set_FldVal(FN_COMM_MG.strBgrq, DateTime.Today);
                    sfclsZD.UpdateAtt(lLst[ip], pAtt);
                }
            }
            if (lLstChange != null)
            {
                long nTemOid = 0;
                for (int ic = 0; ic < lLstChange.Length; ic++)
                {
                    nTemOid = lLstChange[ic];
                    if (lLst != null && lLst.Contains(nTemOid))
                    {
                        continue;
                    }
                    pAtt = sfclsZD.GetAtt(nTemOid);
                    strBsm = pDbn.DistributeBSM(strLyrName);
                    bool bUpdate = true;
                    string zrzylx = pAtt.GetFldToStr(FN_ZRZY_MG.ZRZYFW_FLD_ZRZYLX);
                    string yt = pAtt.GetFldToStr(FN_ZRZY_MG.ZRZYFW_FLD_YT);
                    if (string.IsNullOrEmpty(zrzylx) || string.IsNullOrEmpty(yt))
                    {
                        return false;
                    }
                    Dictionary<int, string> pDicStatus = new Dictionary<int, string>();
                    pDicStatus.Add(12, zrzylx.Split('|')[0].PadLeft(2, '0'));
                    pDicStatus.Add(14, yt.Split('|')[0].PadLeft(2, '0'));
                    SFeatureCls xzqlayer = BaseGlobalOper.bridadorMapCurGetSfcls("自然资源范围");
                    if (xzqlayer != null && xzqlayer.Count > 0)
                    {
                        SFeatureCls cycles = sfclsZD;
                        if (cycles != null && cycles.GetAtt(nTemOid) != null)
                        {
                            Record att = cycles.GetAtt(nTemOid);
                            Rect rect = AutoNumber.GetRect(cycles.GetGeometry(nTemOid), 0.000001);
                            //获取张斑的地块编码
                            Dictionary<string, string> pDicFieldStr = AutoNumber.CreateNumberNew(xzqlayer, "自然资源范围", att, rect, pDicStatus, "ZRZYDYH");
                            djh = pDicFieldStr["ZRZYDYH"];

                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    if (!string.IsNullOrEmpty(djh))
                    {
                        pAtt.set_FldVal(strFldNameDjh, djh);
                    }
                    else
                    {
                        return false;
                    }

                    if (!CheckBsm(strBsm))
                    {
                        return false;
                    }
                    pAtt.set_FldVal(FN_COMM_MG.strBsm, strBsm);
                    pAtt.set_FldVal(FN_COMM_MG.strBgrq, DateTime.Today);
                    sfclsZD.UpdateAtt(nTemOid, pAtt);
                }
            }
            DebugTool.yDebugStr("赋地籍号和标识码完成!");
            pDbn.FreeObj();

            return true;
        }

        #region 集体土地受让使用权标识码编号
        /// <summary>
        /// 给新增宗地赋相应属性值
        /// </summary>
        /// <param name="sfclsZD"></param>
        /// <param name="strLyrName"></param>
        /// <param name="newOid">可以为0</param>
        /// <returns></returns>
        public static bool SetNewZDInitVal_CBJYQ(SFeatureCls sfclsZD, string strLyrName, long newOid = 0)
        {
            // The administrative-district layer is found by the name FN_COMM_MG.strXzq in the
            // current map. It is later searched for each feature's label point.
            MapLayer layer = BaseMapOper.bridadorMapGetLayer(BaseGlobalOper.bridadorGetCurMap(null), FN_COMM_MG.strXzq, true);
            SFeatureCls xzqlayer = layer.GetData() as SFeatureCls;
            string Bsm = "";
            List<long> oids = new List<long>();
            // A non-zero newOid, negative values included, restricts the work to that one OID.
            // Zero falls back to the OIDs returned by GetAreaChangedSfclsOid.
            if (newOid != 0)
            {
                oids.Add(newOid);
            }
            else
            {
                oids = GetAreaChangedSfclsOid(sfclsZD);
            }
            // Unlike the other numbering methods, a null OID list counts as success.
            if (oids == null )
            {
                return true;
            }
            foreach (var item in oids)
            {
                // A fresh BaseDistributeNum is created for each feature.
                BaseDistributeNum pCYZDDbn = new BaseDistributeNum();
                MapGIS.GeoObjects.Att.Record pAtt = null;
                long Oid = item;
                pAtt = sfclsZD.GetAtt(Oid);

                // The identifier, the fixed strYsdm code and the measured area are set only when
                // the feature's attributes were found.
                if (pAtt != null)
                {
                    Bsm = pCYZDDbn.DistributeBSM(strLyrName);
                    if (!CheckBsm(Bsm))
                    {
                        return false;
                    }
                    pAtt.set_FldVal(FN_COMM_MG.strBsm, Bsm);//赋值标识码
                    pAtt.set_FldVal(FN_COMM_MG.strYsdm, "2001010100");
                    object clmj = pAtt.get_FldVal(FN_ZD_MG.strClmj);

                    // A positive measured area is kept, rounded to two decimals. Otherwise mpArea
                    // rounded to two decimals is used. For example, a measured area of 0 and
                    // mpArea 345.678 give 345.68.
                    if (clmj != null && Convert.ToDouble(clmj) > 0)
                    {
                        double d = Convert.ToDouble(clmj);
                        d = Math.Round(d, 2);
                        pAtt.set_FldVal(FN_ZD_MG.strClmj, d); //将测量面积赋值进去
                    }
                    else if (pAtt.get_FldVal(FN_COMM_MG.strMpArea) != null)
                    {
                        double d = Convert.ToDouble(pAtt.get_FldVal(FN_COMM_MG.strMpArea));
                        d = Math.Round(d, 2);
                        pAtt.set_FldVal(FN_ZD_MG.strClmj, d); //将测量面积赋值进去
                    }

                }
                // The search rectangle is ±0.0001 around the polygon's label point and uses
                // SQM_CONTAIN, so the district is chosen by where the label point falls.
                GeoPolygon pGeo = ((sfclsZD).GetGeometry(Oid) as MapGIS.GeoObjects.Geometry.GeoPolygon);
                Dot pDot = (pGeo.CaculateLabel() as Dot);
                MapGIS.GeoDataBase.QueryDef pQueyDef = new QueryDef();
                pQueyDef.SetRect(new Rect(pDot.X - 0.0001, pDot.Y - 0.0001, pDot.X + 0.0001, pDot.Y + 0.0001), SpaQueryMode.SQM_CONTAIN);
                RecordSet pRecSet = xzqlayer.Select(pQueyDef);
                if (pRecSet != null && pRecSet.Count > 0)
                {
                    // When several districts match, only the first record of the selection is
                    // used.
                    pRecSet.MoveFirst();//默认只有一个
                    var att = pRecSet.Att as Record;
                    var value = att.get_FldVal(FN_COMM_MG.strXzqdm);
                    if (value != null)
                    {
                        pAtt.set_FldVal(FN_COMM_MG.strXzqdm, value);//将行政区划代碼赋值
                        // The parcel serial is left-padded to five digits, the district code is
                        // right-padded with '0' to fourteen characters, and the two are joined.
                        // For example, code "123456" and serial "7" give "12345600000000" +
                        // "00007".
                        string Dkbh = pCYZDDbn.DistributeDkbh(value.ToString());
                        if (!string.IsNullOrEmpty(Dkbh))
                        {
                            Dkbh = Dkbh.PadLeft(5, '0');
                            value = value.ToString().PadRight(14, '0');
                            pAtt.set_FldVal(FN_CBDK_MG.strDkbm, value + Dkbh);//将地块编码赋值
                        }
                    }
                }
                // Bridador.ToolOper.dll is expected next to the running assembly. Excute calls
                // SetZdszValue.GetZdszOidsOper with the parameters array, and the third slot
                // carries the result back.
                string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Bridador.ToolOper.dll");
                try
                {
                    long[] temoids = null;

                    MapGIS.GeoObjects.Att.Record pAtt1 = null;
                    object[] parameters = { sfclsZD, Oid, temoids };
                    BridadorMethodInvoker.Excute(path, "SetZdszValue", "GetZdszOidsOper", ref parameters);
                    // The returned array must have at least four entries, and entry i pairs with
                    // cbdkFldName[i].
                    temoids = (long[])parameters[2];

                    string[] cbdkFldName = new string[4] { FN_CBDK_MG.strCbdkdz, FN_CBDK_MG.strCbdknz, FN_CBDK_MG.strCbdkxz, FN_CBDK_MG.strCbdkbz };
                    for (int i = 0; i < 4; i++)
                    {
                        // For each positive OID, that feature's strCbdkmczl value is copied into
                        // the matching field of the current feature.
                        if (temoids[i] > 0)
                        {
                            pAtt1 = sfclsZD.GetAtt(temoids[i]);
                            if (pAtt1.get_FldVal(FN_CBDK_MG.strCbdkmczl) != null)
                            {
                                pAtt.set_FldVal(cbdkFldName[i], pAtt1.get_FldVal(FN_CBDK_MG.strCbdkmczl));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the reflective call or the neighbour copying is only
                    // logged. The fixed values and the save below still run.
                    DebugTool.yDebugStr(ex.Message);
                }
                // The same fixed numeric values are written to every processed feature, and then
                // SetDefaultValue fills other fields using the LYR_SPE.strDk layer name.
                pAtt.set_FldVal(FN_ZD_MG.strSyqxz, 32);
                pAtt.set_FldVal(FN_ZD_MG.strDklb, 10);
                pAtt.set_FldVal(FN_ZD_MG.strTdyt, 1);
                pAtt.set_FldVal(FN_ZD_MG.strSfjbnt, 1);
                pAtt.set_FldVal(FN_ZD_MG.strDkzt, 1);
                SetDefaultValue(ref pAtt, LYR_SPE.strDk); //其他字段赋值

                sfclsZD.UpdateAtt(Oid, pAtt);

            }
            return true;
        }

        /// <summary>
        /// 集体土地标识码编号【暂时没用】
        /// </summary>
        /// <param name="sfclsCBZD"></param>
        /// <param name="newOid"></param>
        /// <returns></returns>
        public static bool SetNewCBDKInitVal_CBJYQ(SFeatureCls sfclsCBZD, long newOid = 0)
        {
            return false;
        }
        #endregion


        #endregion


        /// <summary>
        /// 按表中的值更新图层要素属性
        /// </summary>
        /// <param name="dtNew">必须有"oid"</param>
        /// <param name="strLyeName"></param>
        /// <param name="aryUpdaFldName"></param>
        /// <returns></returns>
        public static bool UpdateChangeVal(System.Data.DataTable dtNew, string strLyeName, List<string> aryUpdaFldName, long nAlterNum)
        {
            // The do/while(false) runs once and only groups the input checks. nAlterNum is used
            // nowhere except in its check.
            do
            {
                if (string.IsNullOrEmpty(strLyeName) || dtNew == null || dtNew.Rows.Count <= 0 || aryUpdaFldName.Count <= 0)
                {
                    return false;
                }
                if (nAlterNum <= 0)
                {
                    return false;
                }
            } while (false);
            SFeatureCls sfclsMp = new SFeatureCls();
            // The layer is looked up by name in the current map, and its data replaces the
            // SFeatureCls created on the line above.
            MapLayer __layer = BaseMapOper.bridadorMapGetLayer(BaseGlobalOper.bridadorGetCurMap(null), strLyeName, true);
            sfclsMp = __layer.GetData() as SFeatureCls;
            if (null == sfclsMp || sfclsMp.Count <= 0)
            {
                return false;
            }

            long[] selectOidAryNew = new long[2];//新的
            long[] selectOidAryOld = new long[2];//变化前的
            bool bValid = false;



            long nOidTemp = 0;
            object odValue = null;
            object odValue2 = null;
            MapGIS.GeoObjects.Att.Record pAtt = new MapGIS.GeoObjects.Att.Record();
            foreach (System.Data.DataRow dr in dtNew.Rows)
            {
                // Every row must have an "oid" column that converts to Int64, so a DBNull value
                // there throws.
                nOidTemp = Convert.ToInt64(dr["oid"]);
                pAtt = sfclsMp.GetAtt(nOidTemp);

                foreach (string strTemFldName in aryUpdaFldName)
                {
                    // Every name in aryUpdaFldName must be a column of the table. A DBNull cell is
                    // not null, so it reaches the comparison with empty text.
                    odValue = dr[strTemFldName];
                    odValue2 = pAtt.get_FldVal(strTemFldName);
                    if (odValue == null)
                    {
                        continue;
                    }
                    // Values are compared by their string forms, so 5 and "5" count as equal and
                    // are not rewritten. A field with no current value is always written.
                    if (null == odValue2 || string.Compare(odValue.ToString(), odValue2.ToString()) != 0)
                    {
                        pAtt.set_FldVal(strTemFldName, odValue);
                        bValid = true;
                    }
                }
                // bValid is not cleared between rows, so once any row changes a field, that row
                // and every later row are saved.
                if (bValid)
                {
                    sfclsMp.UpdateAtt(nOidTemp, pAtt);
                }
            }

            // The method returns true whether or not any field actually changed.
            return true;
        }



        #region 自定义几何算法


        /// <summary>
        /// 判断点与线的端点关系
        /// </summary>
        /// <param name="sfclsLine"></param>
        /// <param name="lineOid"></param>
        /// <param name="sfclsPnt"></param>
        /// <param name="pntOid"></param>
        /// <param name="dEsp"></param>
        /// <returns></returns>
        public static bool PntIsPortOfLine(SFeatureCls sfclsLine, long lineOid, SFeatureCls sfclsPnt, long pntOid, double dEsp)
        {
            double dDis1 = 0;
            double dDis2 = 0;
            // Either object missing by OID gives false.
            IGeoLine pLine = GetLineFromSfclsByOID(sfclsLine, lineOid);
            Dot3D oriPnt = GetDotFromSfclsByOID(sfclsPnt, pntOid);
            if (pLine == null || oriPnt == null)
            {
                return false;
            }

            // Only the first and last vertices are checked, and only X and Y are used, so Z is
            // ignored.
            Dots3D pDots = pLine.Get3Dots();

            dDis1 = MapGIS.GeoMap.EditUtility.GisMath.DistanceOf2Pnt(oriPnt.X, oriPnt.Y, pDots.GetItem(0).X, pDots.GetItem(0).Y);
            dDis2 = MapGIS.GeoMap.EditUtility.GisMath.DistanceOf2Pnt(oriPnt.X, oriPnt.Y, pDots.GetItem(pDots.Count - 1).X, pDots.GetItem(pDots.Count - 1).Y);
            // The comparison is strict, so a distance exactly equal to dEsp does not count. With
            // dEsp 0.01, a distance of 0.01 gives false.
            if (dDis1 < dEsp || dDis2 < dEsp)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 寻找地块捕捉点
        /// </summary>
        /// <param name="newJzd"></param>
        /// <param name="sfclsPoint"></param>
        /// <param name="sfclsLine"></param>
        /// <param name="dEsp"></param>
        /// <returns>是否得到捕捉点</returns>
        public static bool FindPadelPnt(Dot newJzd, SFeatureCls sfclsPoint, SFeatureCls sfclsLine, ref Dot dotNearestRef, double dEsp, long[] aryOidLine = null)
        {
            // onLineOid stays 0 when no line passes the filters below, and that leads to the early
            // return that sets dotNearestRef to null and returns true.
            long onLineOid = 0;//距离点最近的线对象OID

            // This large value stands for "nothing found yet". It stays in place unless some line
            // gives a distance, 0 for a point lying on the line included.
            double minDisOnShp = 99999999;
            // minDisOnShp tracks the best dLength1 result with its point in onShpDot. minDisOnDot
            // tracks the best dLength2 result with its point in onDot.
            double minDisOnDot = 99999999;
            if (newJzd == null)
            {
                return false;
            }
            Dot onShpDot = new Dot();//目标点距线最近的点
            Dot onDot = new Dot();//目标点距线最近的点
            Dot ldot1 = new Dot();
            Dot ldot2 = new Dot();
            double dLength1 = 0;
            double dLength2 = 0;

            // Without an OID list, every line in the class is scanned. With a list, its first
            // entry must be positive or the method returns false.
            if (aryOidLine == null)
            {
                RecordSet recordSet = sfclsLine.Select(new QueryDef());
                recordSet.MoveFirst();
                while (!recordSet.IsEOF)
                {
                    long lcurOid = recordSet.CurrentID;
                    IGeoLine pLine = GetLineFromSfclsByOID(sfclsLine, lcurOid);
                    if (pLine == null)
                    {
                        recordSet.MoveNext();
                        continue;
                    }
                    // A negative dLength1 or dLength2 is treated as no candidate. In this branch
                    // the Boolean result is not checked and dEsp is passed as the tolerance.
                    bool temBDined = BaseGeometryOper.CalculVerticalDotofMinDis(pLine.Get2Dots(), new Dot(newJzd.X, newJzd.Y), ref ldot1, ref dLength1, ref ldot2, ref dLength2, dEsp);
                    // A line is skipped when both of its lengths are negative, or when minDisOnShp
                    // is below dLength2 and minDisOnDot is below dLength1.
                    if ((minDisOnShp < dLength2) && (minDisOnDot < dLength1) || (dLength2 < 0 && dLength1 < 0))
                    {
                        recordSet.MoveNext();
                        continue;
                    }
                    // onLineOid is set for every line that is not skipped, even if neither best
                    // distance improves.
                    onLineOid = recordSet.CurrentID;
                    // minDisOnShp moves only on a strictly smaller length, while minDisOnDot also
                    // moves on a tie, so among equally near results the later line supplies onDot.
                    if (dLength1 >= 0 && minDisOnShp > dLength1)
                    {
                        minDisOnShp = dLength1;
                        onShpDot = ldot1.Clone();
                    }
                    if (dLength2 >= 0 && minDisOnDot >= dLength2)
                    {
                        minDisOnDot = dLength2;
                        onDot = ldot2.Clone();
                    }
                    recordSet.MoveNext();
                }
            }
            else if (aryOidLine[0] > 0)//给的参数地块线或宗地线
            {
                // Listed lines use a fixed tolerance of 1 instead of dEsp, and a false result from
                // CalculVerticalDotofMinDis skips the line.
                foreach (long oidLine in aryOidLine)
                {
                    IGeoLine pLine = GetLineFromSfclsByOID(sfclsLine, oidLine);
                    if (pLine == null)
                    {
                        continue;
                    }
                    bool temBDined = Bridador.BaseGisOper.BaseGeometryOper.CalculVerticalDotofMinDis(pLine.Get2Dots(), new Dot(newJzd.X, newJzd.Y), ref ldot1, ref dLength1, ref ldot2, ref dLength2, 1);
                    if (!temBDined)
                    {
                        continue;
                    }
                    if ((minDisOnShp < dLength2) && (minDisOnDot < dLength1) || (dLength2 < 0 && dLength1 < 0))
                    {
                        continue;
                    }
                    onLineOid = oidLine;
                    if (dLength1 >= 0 && minDisOnShp > dLength1)
                    {
                        minDisOnShp = dLength1;
                        onShpDot = ldot1.Clone();
                    }
                    if (dLength2 >= 0 && minDisOnDot >= dLength2)
                    {
                        minDisOnDot = dLength2;
                        onDot = ldot2.Clone();
                    }
                }
            }
            else
            {
                return false;
            }
            if (onLineOid == 0)
            {
                dotNearestRef = null;
                return true;
            }

            // The return value does not report success on its own. Callers must look at
            // dotNearestRef as well.
            bool bHaveNearestPnt = false;

            //查找离要编辑的线 要点近的线段的两个端点中离编辑点距离最短的那一点
            Dot[] proToOtherBp = new Dot[sfclsPoint.Count];
            int nDotNum = 0;
            double minDis = 0;
            // proToOtherBp is sized to the point count before GetPntsFromSfcls fills it. With no
            // points, minDis stays at 1e9 and no point is chosen.
            GetPntsFromSfcls(sfclsPoint, ref proToOtherBp);
            bHaveNearestPnt =
                GetNearestPntToPnts(proToOtherBp, new Dot(newJzd.X, newJzd.Y), ref nDotNum, ref minDis);
            // An existing point within dEsp wins over any line result, and in that case the method
            // returns false with dotNearestRef set to that point.
            if (minDis <= dEsp)
            {
                dotNearestRef = proToOtherBp[nDotNum];
                return false;
            }

            // The dLength2 candidate takes precedence over the dLength1 candidate when both lie
            // within dEsp. If neither does, the result is true with a null dotNearestRef.
            if (minDisOnDot <= dEsp)
            {
                dotNearestRef = onDot;
                return true;
            }
            else if (minDisOnShp <= dEsp)
            {
                dotNearestRef = onShpDot;
                return true;
            }
            else
            {
                dotNearestRef = null;
                return true;
            }
        }

        /// <summary>
        /// 获取线上距离给定点最近的节点
        /// </summary>
        /// <param name="sfclsLine"></param>
        /// <param name="nLineOid"></param>
        /// <param name="pnt"></param>
        /// <param name="nearestDot"></param>
        /// <param name="dotNum"></param>
        /// <param name="minDis"></param>
        /// <returns>是否得到最近点</returns>
        public static bool GetNearestPntOnLineToPnt(SFeatureCls sfclsLine, long nLineOid, Dot pnt, ref Dot nearestDot, ref int dotNum, ref double minDis)
        {
            // A null or empty line class, or a null point, gives false before the line is read.
            if (!(sfclsLine != null && sfclsLine.Count > 0) || pnt == null)
            {
                return false;
            }
            IGeoLine lineTemp01 = GetLineFromSfclsByOID(sfclsLine, nLineOid);
            if (lineTemp01 == null || lineTemp01.Get3Dots().Count == 0)
            {
                return false;
            }
            //将该图层要编辑的线要素的所有折点都放到lnd_Line中
            Dot ldot1 = new Dot();
            Dot3D pTemDot = new Dot3D();
            // The line's vertices are copied into a 2D Dot array, dropping Z, so dotNum indexes
            // the vertices in their original order.
            Dots3D lineTemp = lineTemp01.Get3Dots();
            Dot[] proToOtherBp1 = new Dot[lineTemp.Count];
            for (int i = 0; i < lineTemp.Count; i++)
            {
                pTemDot = lineTemp.GetItem(i);
                ldot1 = new Dot(pTemDot.X, pTemDot.Y);
                proToOtherBp1[i] = ldot1;
            }
            //查找离要编辑的线 要点近的线段的两个端点中离编辑点距离最短的那一点
            bool bHaveNearestPnt = false;
            // dotNum returned by the search selects the vertex stored in nearestDot.
            bHaveNearestPnt = GetNearestPntToPnts(proToOtherBp1, pnt, ref dotNum, ref minDis);
            if (!bHaveNearestPnt)
            {
                return false;
            }
            nearestDot = proToOtherBp1[dotNum];
            return true;
        }

        /// <summary>
        /// Performs a linear scan for the point nearest to pnt. minDis starts at 1e9, so only
        /// distances below that are accepted, and the strict comparison keeps the earliest point on
        /// ties. dotNum starts at 0 and only takes loop indexes, so the method returns true even
        /// for an empty array, leaving dotNum 0 and minDis 1e9. For example, points (0,0), (3,4)
        /// and (1,1) against pnt (2,2) give distances 2.83, 2.24 and 1.41, so dotNum is 2 and
        /// minDis is about 1.414.
        /// </summary>
        public static bool GetNearestPntToPnts(Dot[] aryDot, Dot pnt, ref int dotNum, ref double minDis)
        {
            dotNum = 0;
            minDis = 1000000000;
            Dot pdot5 = new Dot();
            double dMinDis = 1000000000;
            for (int i = 0; i < aryDot.Length; i++)//给距离编辑点最近的点从新赋大点
            {
                pdot5 = aryDot[i];
                dMinDis = BaseGeometryOper.DistanceOf2Pnt(pnt, pdot5);
                if (minDis > dMinDis)
                {
                    dotNum = i;
                    minDis = dMinDis;
                }
            }
            if (dotNum < 0)
            {
                return false;
            }
            return true;
        }
    }
    #endregion
}
