/*
 * Merges or erases one change range against a layer's temporary features and writes the outcome
 * back to that layer. Oper reads the layer name, the 变更标识 flag, the tolerance and the area field
 * from dicPar, and takes the change range from GApp.g_iaTool._sfclsReg. UnionAlter overlays the
 * temporary layer with that range into a scratch class. With flag 0 it deletes the range pieces;
 * with a nonzero flag it merges all pieces into one, or copies the range itself when the temporary
 * layer is empty. Oper then copies the scratch result into TmpSFCls, inherits the first current
 * feature's attributes for nonzero flags, recomputes ellipsoid area and frees the scratch class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseAlter;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.Analysis.SpatialAnalysis;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.ToolOper;

namespace Bridador.SurveyAlter
{
    public class OtherFeaAlter : MG_AlterOper
    {
        private string strLyrName = "";
        /// <summary>
        /// Operation flag parsed from 变更标识. 0 selects the erase path in UnionAlter; any positive
        /// value selects the merge path there and the attribute inheritance in Oper.
        /// </summary>
        private int iFlg = 0;
        /// <summary>
        /// Layer info looked up by Oper and reused by inhreitOldAtt, so Oper must set it before
        /// inheritance runs.
        /// </summary>
        private MG_LayerInfo otherLyrInfo = null;

        /// <summary>
        /// Returns true only when the overlay, the copy back, the optional inheritance and the area
        /// recomputation all succeed. Each failure leaves a message in strErrorContent and returns
        /// false.
        /// </summary>
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null || dicPar == null)
            {
                strErrorContent = "变更失败,无法获取变更上下文信息";
                return false;
            }
            dicPar.TryGetValue(OPER_PARNAME.strLyrName, out strLyrName);

            if (string.IsNullOrWhiteSpace(strLyrName))
            {
                strErrorContent = "获取当前图层名称失败!";
                return false;
            }

            string strFlg = "";
            int iFlag = 0;

            dicPar.TryGetValue("变更标识", out strFlg);
            if (strFlg != null)
            {
                int.TryParse(strFlg, out iFlag);
                // Unparsable text leaves iFlag at 0, and negatives are clamped to 0, so "-3"
                // behaves like the erase flag. A missing key leaves iFlg at whatever value it
                // already held.
                if (iFlag < 0) iFlag = 0;
                iFlg = iFlag;
            }

            string strFldMJName = "";
            string strESP = "";
            double tolerance = 0.0001;
            dicPar.TryGetValue(OPER_PARNAME.strEsp, out strESP);
            if (!string.IsNullOrWhiteSpace(strESP))
            {
                tolerance = System.Convert.ToDouble(strESP);
            }
            //获取面积字段
            dicPar.TryGetValue("面积字段", out strFldMJName);
            // TmpSFCls is both an overlay input and later the target of the copy back, so it must
            // exist before anything else runs.
            otherLyrInfo = mg_contextObj.GetLayerInfo(strLyrName);
            if (otherLyrInfo == null || otherLyrInfo.TmpSFCls == null)
            {
                strErrorContent = "获取变更图层信息失败";
                return false;
            }
            //变更区域错误
            if (GApp.g_iaTool._sfclsReg == null || GApp.g_iaTool._sfclsReg.Count == 0)
            {
                strErrorContent = "获取变更范围失败!";
                return false;
            }
            bool bFlg = false;

            //生成结果类
            DataBase resultDB = null;
            // Scratch class with the same geometry type as the temporary layer. resultDB receives
            // its database so that both can be released together at the end.
            SFeatureCls _spaResult = BaseClsOper.bridadorOpenTempSFCls(otherLyrInfo.TmpSFCls.GeomType, null, ref resultDB);
            
            if (_spaResult == null)
            {
                strErrorContent = string.Format("临时层与变更范围线求并失败:无法创建临时结果");
                return bFlg;
            }

            DebugTool.yDebugStrTime(string.Format("正在将临时层与变更范围求并"));

            // The change range is taken from GApp.g_iaTool._sfclsReg, which
            // OtherFeaAlterGetTmpOper fills from OtherFeaAlterInfo.sfclsInputReg.
            bool bSucc = UnionAlter(otherLyrInfo.TmpSFCls, GApp.g_iaTool._sfclsReg, _spaResult, iFlg, tolerance);

            if (bSucc)
            {
                //追加到临时层
                DebugTool.yDebugStrTime("正在更新临时层");

                // The scratch result is copied into the temporary layer. A temporary layer that is
                // empty after the copy counts as failure, even if the copy reported success.
                bool ldup = BaseClsOper.bridadorClsCopy(otherLyrInfo.TmpSFCls, _spaResult, "", true, false);

                if (!(ldup && otherLyrInfo.TmpSFCls != null) || otherLyrInfo.TmpSFCls.Count == 0)
                {
                    strErrorContent = string.Format("将临时层和变更范围求并结果追加到临时层失败!");
                }
                //擦除类:属性继承
                else if (iFlg != 0 && !inhreitOldAtt())
                {
                    // For nonzero flags, inhreitOldAtt stamps the first current feature's record
                    // and info onto every temporary feature. Flag 0 keeps whatever attributes the
                    // copied pieces carry.
                    strErrorContent = string.Format("{0}失败,合并后继承原属性失败!", mg_contextObj.strActName);
                }
                else
                {
                    DebugTool.yDebugStrTime("更新临时层完毕");

                    //重算面积
                    short reg = ExCuteTool.BridadorCalcEllipseArea(otherLyrInfo.TmpSFCls, "", strFldMJName, 2);
                    // Ellipsoid area is recomputed into strFldMJName on the temporary layer, and
                    // only a positive return counts as success.
                    if (!(reg > 0))
                    {
                        strErrorContent = "重算椭球面积失败!";
                    }
                    else
                    {
                        bFlg = true;
                    }
                }
            }

            // On success and failure alike, the scratch class is cleared and released whenever it
            // was created.
            if (_spaResult != null && resultDB != null)
            {
                _spaResult.Clear();
                //释放临时空间类
                BaseClsOper.bridadorFreeTempCls(_spaResult, resultDB);
            }

            return bFlg;
        }

        /// <summary>
        /// 继承原始属性
        /// </summary>
        /// <returns></returns>
        private bool inhreitOldAtt()
        {
            //前提图层索引
            if (!(otherLyrInfo != null && otherLyrInfo.CurSFCls != null && otherLyrInfo.TmpSFCls != null) || otherLyrInfo.TmpSFCls.Count == 0)
            {
                // Fails when the layer info or either class is missing, or when the temporary
                // layer is empty. An empty CurIDS is treated as nothing to inherit and returns
                // true.
                return false;
            }

            //防御性编程
            if (otherLyrInfo.CurIDS == null || otherLyrInfo.CurIDS.Count == 0) return true;
            Record attObjsrc = null;
            GeomInfo curInfo = null;
            IGeometry curGemo = null;
            // Only the first current id is the source. Its record and info are read once and
            // applied to every temporary feature.
            bool reg = otherLyrInfo.CurSFCls.Get(otherLyrInfo.CurIDS[0], out curGemo, out attObjsrc, out curInfo);
            if (!reg || attObjsrc == null || curGemo == null) return false;//获取失败

            bool bRsult = false;
            QueryDef query1 = new QueryDef();
            // An empty QueryDef selects every temporary feature. The static cursor is walked while
            // UpdateAtt and UpdateInfo change the same class.
            query1.CursorType = SetCursorType.Static;

            RecordSet rs = otherLyrInfo.TmpSFCls.Select(query1);
            if (rs != null)
            {
                rs.MoveFirst();
                while (!rs.IsEOF)
                {
                    //赋值属性
                    Record attObj = attObjsrc.Clone();
                    // Each feature gets its own clone of the source record, which is disposed
                    // after use, so the source record itself is never written.
                    if (attObj != null)
                    {
                        bRsult = otherLyrInfo.TmpSFCls.UpdateAtt(rs.CurrentID, attObj);

                        //存储图元分类属性
                        bRsult = otherLyrInfo.TmpSFCls.UpdateInfo(rs.CurrentID, curInfo);

                        attObj.Dispose();
                    }
                    rs.MoveNext();
                }

                rs.Detach();
                rs.Dispose();
            }

            query1.Dispose();

            // Returns the outcome of the last UpdateInfo call, and stays false when the select
            // yields no rows.
            return bRsult;
        }

        /// <summary>
        /// Overlays sfclsTmp with the change range into sfclsResult, then erases or merges inside
        /// sfclsResult, which Oper copies back afterwards. bRet becomes true only through the
        /// delete loop, the merge check or the direct copy.
        /// </summary>
        private bool UnionAlter(SFeatureCls sfclsTmp, SFeatureCls sfcls6xBGFW,SFeatureCls sfclsResult, int iFlg = 0, double dTolerance = 0.0001)
        {
            if (!(sfclsTmp != null && sfcls6xBGFW != null) || sfcls6xBGFW.Count == 0)
            {
                strErrorContent = string.Format("临时层和变更范围叠加失败!");
                return false;
            }
            if (sfclsResult == null)
            {
                strErrorContent = string.Format("创建临时结果失败:临时层和变更范围叠加失败!");
                return false;
            }

            //求并
            bool bRet = false;
            RecordSet rs = null;

            SpatialAnalysis _spaAly = new SpatialAnalysis();
            SPOverlayOption _spaOption = new SPOverlayOption();
            _spaOption.AttOptType = OverlayAttOptType.ExchangeJoinAttrib;//交换连接属性
            _spaOption.OverlayType = OverlayType.OutputPolygon;//输出面

            //同时叠加求交
            _spaAly.Tolerance = dTolerance;
            // The overlay runs when the temporary layer has features, and for flag 0 it runs in
            // any case. With a nonzero flag and an empty temporary layer, the else branch copies
            // the change range straight into the result.
            if (sfclsTmp.Count > 0 || iFlg == 0)
            {
                DebugTool.yDebugStrTime(string.Format("开始求并:临时层{0}个,变更范围{1}个", sfclsTmp.Count, sfcls6xBGFW.Count));
                bool succ = _spaAly.SP_OverLay(sfclsTmp, sfcls6xBGFW, sfclsResult, _spaOption);
                DebugTool.yDebugStrTime("求并结束!");

                // Both a failed overlay and an empty result leave bRet false.
                if (!(succ && sfclsResult != null) || sfclsResult.Count == 0)
                {
                    strErrorContent = string.Format("临时层和变更范围叠加失败");
                }
                else
                {
                    // Flag 0 needs pieces that are positive in both GIS_FID_Class1 and
                    // GIS_FID_Class2. Other flags look for a negative GIS_FID_Class1 with a
                    // positive GIS_FID_Class2. When nothing matches, the message depends on the
                    // flag and bRet stays false.
                    string strExp = "";
                    //求交
                    if (iFlg == 0)
                    {
                        strExp = string.Format("{0}>0 and {1}>0", "GIS_FID_Class1", "GIS_FID_Class2");
                    }
                    else
                    {
                        strExp = string.Format("{0}<0 and {1}>0", "GIS_FID_Class1", "GIS_FID_Class2");
                    }
                    List<long> vRst = BaseClsOper.bridadorGetOidsByExp(sfclsResult, strExp);
                    if (vRst == null || vRst.Count == 0)
                    {
                        if (iFlg == 0)
                        {
                            strErrorContent = string.Format("临时层与当前变更范围没有交集");
                        }
                        else
                        {
                            strErrorContent = string.Format("当前变更范围已经在临时层包含范围内");
                        }
                    }
                    else
                    {
                        //擦除
                        if (iFlg == 0)
                        {
                            // Every result piece with a positive GIS_FID_Class2 is deleted,
                            // leaving only pieces whose GIS_FID_Class2 is not positive.
                            SFeatureCls _spaResult = sfclsResult;
                            //查询需要删除的对象
                            QueryDef query = new QueryDef();
                            query.CursorType = SetCursorType.ForwardOnly;
                            query.Filter = string.Format("{0}>0", "GIS_FID_Class2");

                            rs = _spaResult.Select(query);

                            if (rs == null || rs.Count == 0)
                            {
                                strErrorContent = string.Format("擦除变更范围失败");
                            }
                            else
                            {
                                DebugTool.yDebugStrTime("正在删除图斑范围");
                                //获取删除列表
                                List<long> vRets = new List<long>();
                                // IDs are gathered in one pass and deleted in a second. Records
                                // without an attribute object are not gathered.
                                rs.MoveFirst();
                                while (!rs.IsBOF && !rs.IsEOF)
                                {
                                    Record attObj = rs.Att;
                                    if (attObj != null)
                                    {
                                        vRets.Add(rs.CurrentID);
                                    }

                                    rs.MoveNext();
                                }

                                bool bDelOk = true;
                                if (vRets != null && vRets.Count > 0)
                                {
                                    foreach (long lID in vRets)
                                    {
                                        // The first failed delete stops the loop with bRet false,
                                        // and deletions already done stay done.
                                        bRet = _spaResult.Delete(lID);

                                        if (!bRet)
                                        {
                                            strErrorContent = string.Format("擦除变更范围失败");
                                            bDelOk = false;
                                            break;
                                        }
                                    }
                                }

                                if (bDelOk)
                                {
                                    DebugTool.yDebugStrTime("删除完毕");
                                }

                            }

                        }
                        else//检测间接裂变范围
                        {
                            // The ids returned for an empty expression are the ones handed to the
                            // merge.
                            vRst = BaseClsOper.bridadorGetOidsByExp(sfclsResult,"");
                            if (vRst == null || vRst.Count == 0)
                            {
                                strErrorContent = string.Format("获取图元失败!");

                            }
                            else
                            {
                                //合并历史要素
                                ObjectIDs ids = new ObjectIDs();
                                
                                foreach (long lid in vRst)
                                {
                                    ids.Append(new ObjectID() { Int64Val = lid });
                                }
                                //执行
                                SPTopologyEditor _spaToE = new SPTopologyEditor(sfclsResult);
                                _spaToE.Tolerance = dTolerance;
                                ObjectIDs retIDs = null;
                                int iRetError = _spaToE.Merge(ids, ref retIDs);

                                // Success needs exactly one output feature from more than one
                                // input, for example 3 ids merged into 1. A single input id fails,
                                // because 1 < 1 is false.
                                if (retIDs != null && retIDs.Count < ids.Count && retIDs.Count == 1)
                                {
                                    //更新临时图层
                                    bRet = true;
                                }
                                else
                                {
                                    strErrorContent = string.Format("合并范围图元失败!");
                                    bRet = false;
                                }
                                //资源释放
                                if (ids != null)
                                {
                                    ids.Dispose();
                                }
                                if (retIDs != null)
                                {
                                    retIDs.Dispose();
                                }
                                _spaToE.Dispose();

                            }
                        }
                    }
                    
                }

            }
            else
            {
                //合并图层
                bRet = BaseClsOper.bridadorClsCopy(sfclsResult, sfcls6xBGFW, "", true, false);
                // The change range features become the result unchanged, and Oper then copies them
                // into the temporary layer.
                if (!bRet)
                {
                    strErrorContent = "新增图元失败!";
                }
            }

            // The overlay option and analysis object are disposed on every path that reaches here.
            // rs is only set on the erase path.
            _spaOption.Dispose();
            _spaAly.Dispose();

            if (rs != null)
            {
                rs.Detach();
                rs.Dispose();
            }

            return bRet;
        }
    }
}
