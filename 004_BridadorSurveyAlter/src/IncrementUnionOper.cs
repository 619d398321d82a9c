/*
 * Merges the per-town land-parcel increment data into the county-level change layer. Oper first
 * finds the features in the current 地类图斑 layer whose 标识码 appears as a pre-change code in any
 * town's process layer, and stores their IDs as the context's change set. It then rewrites 标识码 and
 * 图斑编号 in each town's update layer so new codes continue from the current maxima. Next it copies
 * every town's update layer into the temporary layer and refreshes that layer's legend. The shared
 * state is the static increment list on IncrementUnionAlter and the dltbInfo layer context, which
 * Oper assigns before calling the helper methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Bridador.BaseDC;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;

using MapGIS.GISControl;
using System.IO;


namespace Bridador.SurveyAlter
{
    //增量合并的具体实现类
    public class IncrementUnionOper : MG_AlterOper
    {
        /// <summary>
        /// 标识码 values of records whose change flag is not "1". UpdateBsmTbbm rebuilds this list for
        /// each increment item and gives every matching record a new 标识码 and 图斑编号.
        /// </summary>
        private List<string> strBsmGeoAlterlst = null;
        /// <summary>
        /// 标识码 values of flag "1" records whose 座落单位代码 differs before and after the change. These
        /// records get a new 标识码 instead of their historical one. The list is rebuilt for each
        /// increment item.
        /// </summary>
        private List<string> strBsmHGattAlterLst = null;

        /// <summary>
        /// Context info for the 地类图斑 layer, fetched in Oper. The helper methods read its current,
        /// temporary and name members, so none of them may run before Oper assigns it.
        /// </summary>
        private MG_LayerInfo dltbInfo = null;

        /// <summary>
        /// Runs the merge steps in a fixed order and stops at the first failure, with a message in
        /// strErrorContent. UpdateBsmTbbm must come before AppendToTemp because it rewrites codes
        /// in the towns' update layers in place, and AppendToTemp then copies those rewritten
        /// records into the temporary layer.
        /// </summary>
        public override bool Oper(int iOperCode)
        {
            //增量合并不设置背景
            if (GApp.g_map != null)
            {
                AO_Driver._bShowBGResult = false;
            }
            if (this.mg_contextObj == null)
            {
                this.strErrorContent = "获取变更上下文失败";
                return false;
            }

            // The layer is looked up by its display name. A missing layer ends the operation
            // before any data is touched.
            dltbInfo = mg_contextObj.GetLayerInfo("地类图斑");
            if (dltbInfo == null)
            {
                strErrorContent = "获取变更地类图斑图层失败";
                return false;
            }

            // Every later step reads this increment list, so an empty list counts as failure
            // rather than as nothing to merge.
            if (IncrementUnionAlter._increDatalst == null || IncrementUnionAlter._increDatalst.Count == 0)
            {
                strErrorContent = "获取各乡镇地类图斑增量数据失败";
                return false;
            }

            FormProgress.SetTipInfo("正在通过乡镇更新过程层筛选基础数据中的历史数据");



            //首先整理出变更历史区划范围，方法中内置了当前图层提取ID的操作
            List<long> lstHisID = GetHisOids(dltbInfo.CurSFCls);
            // An empty result covers several cases: no increment item has a process layer, no
            // pre-change 标识码 was recorded, or none of those codes exists in the current layer.
            if (lstHisID == null || lstHisID.Count == 0)
            {
                strErrorContent = "通过地类图斑更新过程层从基础数据中获取地类图斑历史失败";
                return false;
            }

            //将变更的地类图斑ID集合存储到上下文图层中，上下文图层默认查询变更集合
            dltbInfo.CurIDS = lstHisID;

            if (dltbInfo.CurIDS == null || dltbInfo.CurIDS.Count == 0)
            {
                strErrorContent = "获取变更历史图元失败!";
                return false;
            }

            //获取更新库中属性信息
            if (!this.UpdateBsmTbbm())
            {
                strErrorContent = "维护属性值失败:标识码,图斑编号!";
                return false;
            }

            //开始整合数据
            if (!this.AppendToTemp())
            {
                strErrorContent = "整合地类图斑更新层数据失败";
                return false;
            }

            // 更新图例，传输的时候不涉及图例的改变
            LegendUpdate();

            return true;
        }

        /// <summary>
        /// Looks up the legend name and legend layer file configured for this layer name. Only when
        /// that file exists on disk does it copy legend information into the temporary layer;
        /// otherwise the step is skipped without a message.
        /// </summary>
        private void LegendUpdate()
        {
            if (dltbInfo == null) return;
            DebugTool.yDebugStrTime("图列统改参数:" + dltbInfo.strLayerName);
            string strLegendName = "";
            string strLegendLyrFileStandard = "";
            LegendCfg.GetInfoFromXml(dltbInfo.strLayerName,
                ref strLegendName, ref strLegendLyrFileStandard,
                 "", "");
            long ret = 0;
            if (!string.IsNullOrEmpty(strLegendLyrFileStandard) && System.IO.File.Exists(strLegendLyrFileStandard))
            {
                BridadorLegendLayer _lyr = new BridadorLegendLayer(strLegendLyrFileStandard);
                ret = _lyr.CopyGeomInfoToVectorCls(dltbInfo.TmpSFCls,
                    strLegendName, RegInfoOperType.LEGEND, false);
            }
        }

        //整理数据:将XX乡镇的地类图斑更新数据添加到县级更新数据层
        private bool AppendToTemp()
        {
            // Clearing the temporary layer first means a rerun does not duplicate features from an
            // earlier run.
            if (dltbInfo.TmpSFCls == null) return false;
            dltbInfo.TmpSFCls.Clear();
            if (IncrementUnionAlter._increDatalst == null || IncrementUnionAlter._increDatalst.Count == 0)
                return false;

            bool bRet = true;

            // Items without update data are skipped. The first failed copy stops the loop, so
            // features copied from earlier items stay in the temporary layer while the method
            // returns false.
            foreach (var item in IncrementUnionAlter._increDatalst)
            {
                if (item.sfclsGx_dltb == null || item.sfclsGx_dltb.Count == 0) continue;
                if (!BaseClsOper.bridadorClsCopy(dltbInfo.TmpSFCls, item.sfclsGx_dltb, "", false, false))
                {
                    bRet = false;
                    break;
                }
            }

            return bRet;

        }

        //获取变更的图元ID:来源和去向图斑过程层存储的是基础库中变更的标识码，在此方法中将查询出来的数据存储到当前库中匹配的变更记录
        private List<long> GetHisOids(SFeatureCls sfclsCur)
        {
            // Works in two passes: it first collects the distinct non-blank 变更前标识码 values from
            // every item's process layer, then scans the current layer and returns the IDs of
            // features whose 标识码 is in that set. For example, pre-change codes A and B, checked
            // against a current layer holding A in feature 7 and C in feature 9, give the list
            // [7].
            if (IncrementUnionAlter._increDatalst == null || IncrementUnionAlter._increDatalst.Count == 0)
                return null;

            if (sfclsCur == null || sfclsCur.Count == 0)
                return null;

            //获取基础库中服务变更图元的标识码
            List<string> strBsmInGroundBase = new List<string>();

            foreach (var item in IncrementUnionAlter._increDatalst)
            {
                if (item.sfclsGxgc_dltb == null || item.sfclsGxgc_dltb.Count == 0) continue;

                using (QueryDef qDef = new QueryDef() { CursorType = SetCursorType.Static })
                {
                    using (RecordSet rcdLyr = item.sfclsGxgc_dltb.Select(qDef) as RecordSet)
                    {
                        //提取变更前标识码
                        if (rcdLyr != null)
                        {
                            rcdLyr.MoveFirst();
                            while (!rcdLyr.IsEOF && !rcdLyr.IsBOF)
                            {
                                Record rd = rcdLyr.Att;
                                if (rd == null) { rcdLyr.MoveNext(); continue; }

                                string strTempBSM = rd.GetFldToStr("变更前标识码");
                                if (!string.IsNullOrWhiteSpace(strTempBSM))
                                {
                                    // A code named by several process records is stored only once.
                                    if (!strBsmInGroundBase.Contains(strTempBSM))
                                    {
                                        strBsmInGroundBase.Add(strTempBSM);
                                    }
                                }
                                rcdLyr.MoveNext();
                            }
                            rcdLyr.Detach();
                            rcdLyr.Dispose();
                        }
                    }
                }
            }

            //如果没有基础库标识码，结束处理
            if (strBsmInGroundBase.Count == 0) return null;

            //否则按照标识码从基础库提取变更图元ID
            List<long> lstCurAlterOids = new List<long>();

            // The whole current layer is read, because matching against the collected codes is
            // done in memory rather than through a query filter.
            using (QueryDef qDef = new QueryDef() { CursorType = SetCursorType.Static })
            {
                using (RecordSet rcdCur = sfclsCur.Select(qDef))
                {
                    if (rcdCur != null)
                    {
                        rcdCur.MoveFirst();
                        while (!rcdCur.IsEOF && !rcdCur.IsBOF)
                        {
                            Record rd = rcdCur.Att;
                            if (rd == null) { rcdCur.MoveNext(); continue; }

                            string strBsm = rd.GetFldToStr("标识码");
                            if (string.IsNullOrWhiteSpace(strBsm))
                            {
                                rcdCur.MoveNext();
                                continue;
                            }
                            if (strBsmInGroundBase.Contains(strBsm))
                            {
                                // CurrentID is the feature ID in the current layer, which Oper
                                // then stores as the context change set.
                                lstCurAlterOids.Add(rcdCur.CurrentID);
                            }

                            rcdCur.MoveNext();
                        }
                        //将基础库中的找到的OID返回给调用方
                        rcdCur.Detach();
                        rcdCur.Dispose();
                    }
                }
            }

            return lstCurAlterOids;
        }

        /// <summary>
        /// 统一维护标识码和图斑编号
        /// </summary>
        /// <returns></returns>
        private bool UpdateBsmTbbm()
        {
            // Assigns 标识码 and 图斑编号 in every increment item's update layer. The per-unit 图斑编号
            // maxima start from the current layer and are raised by the update layers' own maxima.
            // 标识码 values are handed out in sequence from the layer's stored maximum and checked
            // against an upper bound. dicMaxCodeGrp carries over from one increment item to the
            // next, so numbers assigned for later items continue after those assigned for earlier
            // ones.
            if (IncrementUnionAlter._increDatalst == null || IncrementUnionAlter._increDatalst.Count == 0)
                return false;


            #region 1、提取座落单位代码-图斑编号 最大码


            BaseDistributeNum disNum = new BaseDistributeNum();

            // Maps each 座落单位代码 value found in the current layer to its largest 图斑编号.
            Dictionary<string, long> dicMaxCodeGrp
                = disNum.GetMaxNoByGrp(dltbInfo.CurSFCls,
                "座落单位代码",//座落单位代码
                "图斑编号", //图斑编号
                null,
                new List<string>() { "座落单位代码", "图斑编号" });

            if (dicMaxCodeGrp == null || dicMaxCodeGrp.Count == 0)
                return false;

            //将超过12位数编码的图斑编号最大值放到有效编码中
            var res = dicMaxCodeGrp.Where(x => x.Key.Length > 12);
            // Unit codes longer than 12 characters are folded onto their first 12 characters,
            // keeping the larger maximum, and the long keys are then removed, so all later lookups
            // use 12-character keys. For example, a long key with maximum 40 and its 12-character
            // prefix with maximum 35 leave the prefix at 40.
            if (res != null)
            {
                List<string> lstRemoveKeys = new List<string>();
                Dictionary<string, long> lstValidKey = res.ToDictionary(o => o.Key, o => o.Value);
                if (lstValidKey != null && lstValidKey.Count > 0)
                {
                    foreach (string strLong12Code in lstValidKey.Keys)
                    {
                        if (strLong12Code.Length > 12)
                        {
                            //获取从基础库中获取最大编码
                            string strShowCode = strLong12Code.Substring(0, 12);
                            long lshowCode = lstValidKey[strLong12Code];

                            if (dicMaxCodeGrp.ContainsKey(strShowCode))
                            {
                                long lalter = dicMaxCodeGrp[strShowCode];
                                dicMaxCodeGrp[strShowCode] = lalter > lshowCode ? lalter : lshowCode;
                            }
                            else
                            {
                                dicMaxCodeGrp.Add(strShowCode, lshowCode);
                            }
                            lstRemoveKeys.Add(strLong12Code);
                        }
                    }
                }
                foreach (string strRemoveCode in lstRemoveKeys)
                {
                    if (dicMaxCodeGrp.ContainsKey(strRemoveCode))
                        dicMaxCodeGrp.Remove(strRemoveCode);
                }
            }

            #endregion

            // bRet holds the outcome of the last processed item; the loop below breaks on the
            // first failure.
            bool bRet = true;

            //历史的图斑编号标识码如果发生过转出，那么在下一次赋值的编号和之前的编号一致，预先计算处理这种情况
            Dictionary<string, int> dicAlteroutXZDW = new Dictionary<string, int>();
            // dicAlteroutXZDW counts, for each 12-character unit code, how many increment items so
            // far contain a flag "1" record with that after-change unit. The count decides below
            // whether such a record keeps its 图斑编号.
            foreach (IncreData increData in IncrementUnionAlter._increDatalst)
            {
                // Items lacking either the process layer or the update layer are skipped entirely,
                // so their records get no new codes and add nothing to the counts.
                if (increData.sfclsGxgc_dltb == null || increData.sfclsGxgc_dltb.Count == 0) continue;
                if (increData.sfclsGx_dltb == null || increData.sfclsGx_dltb.Count == 0) continue;


                // Maps an after-change 标识码 to the pre-change one for flag "1" records. A blank
                // pre-change code maps the value to itself, which later means no rewrite.
                Dictionary<string, string> dicbsm = new Dictionary<string, string>();//存储标识码的对应关系将和变更后的标识码进行对应
                this.strBsmGeoAlterlst = new List<string>();//非属性变更直接统一
                this.strBsmHGattAlterLst = new List<string>();//变更行为属性变更,根据对应关系找到历史的标识码，赋值给当前的图斑图层
                // Distinct non-blank after-change unit codes of this item's flag "1" records, used
                // to seed the per-unit maxima.
                List<string> lstXZDW = new List<string>();

                #region 第一步:提取当前图斑图层变更数据
                using (QueryDef qDef = new QueryDef() { CursorType = SetCursorType.Static })
                {
                    using (RecordSet rcdLyr = increData.sfclsGxgc_dltb.Select(qDef))
                    {
                        if (rcdLyr != null)
                        {
                            rcdLyr.MoveFirst();
                            while (!rcdLyr.IsEOF && !rcdLyr.IsBOF)
                            {
                                Record rd = rcdLyr.Att;
                                if (rd == null) { rcdLyr.MoveNext(); continue; }
                                // Records with a blank change flag or a blank after-change 标识码 are
                                // ignored, because the update layer is later matched on that
                                // after-change code.
                                string strAlterFlg = rd.GetFldToStr("变更行为");
                                if (string.IsNullOrWhiteSpace(strAlterFlg))
                                {
                                    rcdLyr.MoveNext();
                                    continue;
                                }

                                #region 整理标识码对应关系


                                string bzsmhis = rd.GetFldToStr("变更前标识码");
                                string bzsmcur = rd.GetFldToStr("变更后标识码");
                                if (string.IsNullOrWhiteSpace(bzsmcur))
                                {
                                    rcdLyr.MoveNext();
                                    continue;
                                }

                                //标识码字典对应关系
                                if (strAlterFlg != "1")
                                {
                                    // Any non-blank flag other than "1" is treated as a
                                    // geometry-type change and receives new codes in the second
                                    // pass.
                                    if (!this.strBsmGeoAlterlst.Contains(bzsmcur))
                                        this.strBsmGeoAlterlst.Add(bzsmcur);
                                }
                                else
                                {
                                    //属性变化导致座落单位代码的发生变化
                                    string beforXZDW = rd.GetFldToStr("变更前座落单位代码");
                                    string nowXZDW = rd.GetFldToStr("变更后座落单位代码");
                                    // A flag "1" record whose unit code is unchanged keeps or gets
                                    // back its historical 标识码. Only a changed unit sends it to
                                    // renumbering.
                                    if (beforXZDW != nowXZDW)
                                    {
                                        if (!this.strBsmHGattAlterLst.Contains(bzsmcur))
                                            this.strBsmHGattAlterLst.Add(bzsmcur);
                                    }
                                    if (string.IsNullOrWhiteSpace(bzsmhis))
                                    {
                                        bzsmhis = bzsmcur;
                                    }
                                    // A later record with the same after-change code overwrites
                                    // the earlier mapping, so the last one read wins.
                                    if (dicbsm.ContainsKey(bzsmcur))
                                        dicbsm[bzsmcur] = bzsmhis;
                                    else
                                        dicbsm.Add(bzsmcur, bzsmhis);

                                    if (!string.IsNullOrWhiteSpace(nowXZDW))
                                    {
                                        if (!lstXZDW.Contains(nowXZDW))
                                            lstXZDW.Add(nowXZDW);
                                    }
                                }
                                #endregion

                                rcdLyr.MoveNext();
                            }
                            rcdLyr.Detach();
                            rcdLyr.Dispose();
                        }
                    }
                }
                #endregion

                #region 获取对应最大编码值
                // Seeding runs once per unit. The first item naming a unit lifts that unit's
                // maximum using this item's update layer, and later items naming it only raise the
                // count.
                if (lstXZDW != null && lstXZDW.Count > 0)
                {
                    foreach (string strXzdw in lstXZDW)
                    {
                        string strTempXzdw = strXzdw;
                        if (strTempXzdw.Length > 12) strTempXzdw = strTempXzdw.Substring(0, 12);

                        if (!dicAlteroutXZDW.ContainsKey(strTempXzdw))//计算单位最大编号
                        {
                            dicAlteroutXZDW.Add(strTempXzdw, 1);

                            long lAlterMaxCode = 0;
                            // GetMaxCode matches the update layer by prefix, so any longer unit
                            // code starting with these 12 characters also counts.
                            lAlterMaxCode = GetMaxCode(increData.sfclsGx_dltb, strTempXzdw);

                            // The maximum is raised when the unit already exists in the current
                            // layer; otherwise the update layer's maximum is taken as the start.
                            if (dicMaxCodeGrp.ContainsKey(strTempXzdw))
                            {
                                long lHisMaxCode = dicMaxCodeGrp[strTempXzdw];
                                if (lHisMaxCode < lAlterMaxCode)
                                    dicMaxCodeGrp[strTempXzdw] = lAlterMaxCode;
                            }
                            else
                            {
                                dicMaxCodeGrp.Add(strTempXzdw, lAlterMaxCode);
                            }
                        }
                        else
                        {
                            int iFlg = dicAlteroutXZDW[strTempXzdw];
                            iFlg++;
                            dicAlteroutXZDW[strTempXzdw] = iFlg;
                        }
                    }

                }
                #endregion

                // New 标识码 values are fetched only when this item has records to renumber;
                // otherwise its update layer is left as it is.
                if (this.strBsmGeoAlterlst.Count > 0 || this.strBsmHGattAlterLst.Count > 0)
                {
                    long ibsmMaxCurLyr = -1;
                    // The stored maximum for the layer name is used first. When none is stored,
                    // the maximum BSM value is computed from the current layer.
                    string bsmBaseMax = disNum.DistributeBSM(this.dltbInfo.strLayerName);
                    if (string.IsNullOrWhiteSpace(bsmBaseMax))
                    {
                        bsmBaseMax = disNum.DistributeMaxBH("", this.dltbInfo.CurSFCls, "BSM", "BSM");
                    }
                    // The upper bound keeps the first 10 digits and fills the rest with nines, so
                    // numbering stays inside the current block. For example, a stored value of
                    // 123456789000000005 gives the bound 123456789099999999. A value of 10
                    // characters or fewer stops the whole method.
                    if (!string.IsNullOrWhiteSpace(bsmBaseMax) && bsmBaseMax.Length > 10)
                    {
                        string bsmLongMaxCur = string.Format("{0}99999999", bsmBaseMax.Substring(0, 10));
                        // If parsing fails, TryParse leaves 0, which turns off the range check
                        // below because that check only applies when the bound is positive.
                        long.TryParse(bsmLongMaxCur, out ibsmMaxCurLyr);
                    }
                    else
                    {
                        strErrorContent = "获取图层最大标识码失败";
                        return false;
                    }


                    // bsmCurLyr starts at the returned value itself and is the first 标识码 handed
                    // out. It is re-read for each increment item, after the previous item's last
                    // value has been written back with UpdateMaxNo.
                    long bsmCurLyr = -1;
                    if (!string.IsNullOrWhiteSpace(bsmBaseMax))
                        long.TryParse(bsmBaseMax, out bsmCurLyr);

                    #region 第二步:统一维护标识码

                    using (QueryDef qDef = new QueryDef() { CursorType = SetCursorType.Static })
                    {
                        using (RecordSet rcdallLyr = increData.sfclsGx_dltb.Select(qDef))
                        {
                            if (rcdallLyr != null)
                            {
                                // Updates are written inside a batch. The batch is closed with
                                // EndBatch only when no record aborted, and EndBatch's result then
                                // becomes the item's result.
                                increData.sfclsGx_dltb.BeginBatch(BatchType.Insert);

                                bool bAbort = false;
                                rcdallLyr.MoveFirst();
                                while (!rcdallLyr.IsEOF && !rcdallLyr.IsBOF)
                                {
                                    Record rd = rcdallLyr.Att;
                                    if (rd == null) { rcdallLyr.MoveNext(); continue; }
                                    string strBsmTemp = rd.GetFldToStr("标识码");
                                    if (string.IsNullOrWhiteSpace(strBsmTemp))
                                    {
                                        rcdallLyr.MoveNext();
                                        continue;
                                    }

                                    // There are three cases: records in the flag "1" mapping,
                                    // records with a geometry-type change, and all others, which
                                    // are not written.
                                    if (dicbsm.ContainsKey(strBsmTemp))
                                    {
                                        #region 维护标识码变更关系
                                        // For a flag "1" record whose unit is unchanged and whose
                                        // historical code differs, the historical 标识码 is written
                                        // back. For example, a mapping from B2 to B1 turns B2 into
                                        // B1.
                                        bool isChanged = this.strBsmHGattAlterLst.Contains(strBsmTemp);
                                        //对应关系中如果图斑后边标识码值为空，赋值回之前的标识码(原来变更没有处理图斑编号的将之前的图斑编号值都传过来了)
                                        if (dicbsm[strBsmTemp] != strBsmTemp && !isChanged)
                                        {
                                            //一般是多个图斑合并变为一个图斑
                                            rd.SetFldFromStr("标识码", dicbsm[strBsmTemp]);
                                        }
                                        if (isChanged) //属性变化导致座落单位代码发生了变化，重新分配标识码和图斑编号
                                        {
                                            #region 当前标识码号段与基础库标识码号段进行对比判断
                                            // Each new 标识码 must pass CheckBsm and stay within the
                                            // block bound; either failure aborts the scan of this
                                            // item.
                                            string strBSMCor = bsmCurLyr.ToString();
                                            if (!AlterCommonOper.CheckBsm(strBSMCor))//当前传递的标识码有问题
                                            {
                                                strErrorContent = "当前赋值标识码错误,当前标识码为:" + strBSMCor;
                                                bAbort = true;
                                                break;
                                            }

                                            if (ibsmMaxCurLyr > 0 && bsmCurLyr > ibsmMaxCurLyr)
                                            {
                                                strErrorContent = string.Format("当前标识码[{0}]超出范围,可设置的最大标识码为:[{1}]", bsmCurLyr,
                                                      ibsmMaxCurLyr);
                                                bAbort = true;
                                                break;
                                            }

                                            #endregion

                                            rd.set_FldVal("标识码", bsmCurLyr.ToString());
                                            // Incrementing after the write keeps bsmCurLyr one
                                            // past the last value used, which is why bsmCurLyr - 1
                                            // is written back with UpdateMaxNo. Starting at 1000
                                            // and renumbering two records assigns 1000 and 1001
                                            // and stores 1001.
                                            bsmCurLyr++;

                                            string strXZDW = rd.GetFldToStr("座落单位代码");
                                            if (!string.IsNullOrWhiteSpace(strXZDW))
                                            {
                                                if (strXZDW.Length > 12) strXZDW = strXZDW.Substring(0, 12);

                                                #region 统一更新图斑编号
                                                // The 图斑编号 is kept when this is the only item so far
                                                // naming the unit. A unit not counted at all, or
                                                // counted for more than one item, gets the next
                                                // number.
                                                if (!dicAlteroutXZDW.ContainsKey(strXZDW) || dicAlteroutXZDW[strXZDW] > 1)
                                                {
                                                    long lBaseCode = 0;
                                                    if (dicMaxCodeGrp.ContainsKey(strXZDW))
                                                    {
                                                        // The next number is the unit maximum plus one. The
                                                        // maximum is raised at once, so the following record
                                                        // in the same unit continues from it; a unit with no
                                                        // maximum starts at 1.
                                                        lBaseCode = dicMaxCodeGrp[strXZDW] + 1;
                                                        dicMaxCodeGrp[strXZDW] = lBaseCode;
                                                    }
                                                    else
                                                    {
                                                        lBaseCode = 1;
                                                        dicMaxCodeGrp.Add(strXZDW, lBaseCode);
                                                    }

                                                    string tbbmVal = lBaseCode.ToString();
                                                    rd.set_FldVal("图斑编号", tbbmVal);
                                                }

                                                #endregion
                                            }
                                        }
                                        #endregion
                                    }
                                    else if (strBsmGeoAlterlst.Contains(strBsmTemp))
                                    {

                                        #region 第二步:统一维护标识码根据数据库的特性，一个一个更新标识码同时维护号段范围
                                        #region 当前标识码号段与基础库标识码号段进行对比判断
                                        // Each geometry-type change takes the next 标识码 under the
                                        // same checks as above, then the next 图斑编号 for its unit.
                                        // For example, a unit whose maximum is 57 gives two such
                                        // records 58 and 59.
                                        string strBSMCor = bsmCurLyr.ToString();
                                        if (!AlterCommonOper.CheckBsm(strBSMCor))//当前传递的标识码有问题
                                        {
                                            strErrorContent = "当前赋值标识码错误,当前标识码为:" + strBSMCor;
                                            bAbort = true;
                                            break;
                                        }

                                        if (ibsmMaxCurLyr > 0 && bsmCurLyr > ibsmMaxCurLyr)
                                        {
                                            strErrorContent = string.Format("当前标识码[{0}]超出范围,可设置的最大标识码为:[{1}]", bsmCurLyr,
                                                  ibsmMaxCurLyr);
                                            bAbort = true;
                                            break;
                                        }

                                        #endregion

                                        rd.set_FldVal("标识码", bsmCurLyr.ToString());

                                        bsmCurLyr++;

                                        #endregion

                                        #region 第三步:统一更新图斑编号

                                        string strXZDW = rd.GetFldToStr("座落单位代码");
                                        if (!string.IsNullOrWhiteSpace(strXZDW))
                                        {
                                            if (strXZDW.Length > 12) strXZDW = strXZDW.Substring(0, 12);
                                            long lBaseCode = 0;
                                            if (dicMaxCodeGrp.ContainsKey(strXZDW))
                                            {
                                                lBaseCode = dicMaxCodeGrp[strXZDW] + 1;
                                                dicMaxCodeGrp[strXZDW] = lBaseCode;
                                            }
                                            else
                                            {
                                                lBaseCode = 1;
                                                dicMaxCodeGrp.Add(strXZDW, lBaseCode);
                                            }

                                            string tbbmVal = lBaseCode.ToString();
                                            rd.set_FldVal("图斑编号", tbbmVal);


                                        }

                                        #endregion
                                    }
                                    else
                                    {
                                        // Records that match neither list are neither changed nor
                                        // written back.
                                        rcdallLyr.MoveNext();
                                        continue;
                                    }


                                    // The edited attribute record is written back under the same
                                    // feature ID in the update layer.
                                    increData.sfclsGx_dltb.UpdateAtt(rcdallLyr.CurrentID, rd);

                                    rcdallLyr.MoveNext();
                                }

                                if (bAbort)
                                    bRet = false;
                                else
                                    bRet = increData.sfclsGx_dltb.EndBatch();

                            }

                            //更新当前图层最大值编码到配置文件中
                            disNum.UpdateMaxNo(dltbInfo.CurSFCls.ClsName, "BSM", (bsmCurLyr - 1).ToString());

                        }
                    }

                    #endregion
                }

                // The first failing item stops the loop over the remaining items and sets a
                // general message.
                if (!bRet)
                {
                    this.strErrorContent = "维护标识码和图斑编号失败!";
                    break;
                }

            }


            dicMaxCodeGrp.Clear();//清空资源


            return bRet;

        }

        //获取图斑编号最大值
        private long GetMaxCode(SFeatureCls sfclsGx, string strCode)
        {
            // Returns the largest numeric 图斑编号 among update-layer features whose 座落单位代码 starts
            // with the first 12 characters of strCode. It returns 0 when the layer is empty, the
            // code is blank or nothing matches. Blank or non-numeric values are skipped, so the
            // values 12, 7 and one that cannot be parsed give 12.
            if (sfclsGx == null || sfclsGx.Count == 0 || string.IsNullOrWhiteSpace(strCode)) return 0;

            if (strCode.Length > 12) strCode = strCode.Substring(0, 12);


            long lRes = 0;
            // Single quotes are doubled so the code can sit inside the quoted LIKE pattern, and
            // the trailing % makes it a prefix match.
            using (QueryDef qDef = new QueryDef() { CursorType = SetCursorType.Static, Filter = string.Format("{0} like '{1}%'", "座落单位代码", strCode.Replace("'", "''")) })
            {
                using (RecordSet rcdallLyr = sfclsGx.Select(qDef))
                {
                    if (rcdallLyr != null)
                    {
                        rcdallLyr.MoveFirst();
                        while (!rcdallLyr.IsEOF && !rcdallLyr.IsBOF)
                        {
                            Record rd = rcdallLyr.Att;
                            if (rd == null) { rcdallLyr.MoveNext(); continue; }


                            string strTBBM = rd.GetFldToStr("图斑编号");
                            if (string.IsNullOrWhiteSpace(strTBBM)) { rcdallLyr.MoveNext(); continue; }

                            long lTBBM = 0;
                            if (long.TryParse(strTBBM, out lTBBM))
                            {
                                lRes = lTBBM > lRes ? lTBBM : lRes;
                            }

                            rcdallLyr.MoveNext();
                        }



                        rcdallLyr.Detach();
                        rcdallLyr.Dispose();

                    }
                }
            }

            return lRes;
        }
    }
}
