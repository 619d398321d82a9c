/*
 * Merges land parcel features in the 地类图斑 temp class with their neighbours from the current class,
 * then carries summed area values onto the merged result. Oper turns the boundaries of the temp
 * features into lines with ArcToLin and overlays them on CurSFCls to find the neighbouring
 * features. AppendBackUpOID copies those neighbours into TmpSFCls and records their source OID in
 * 备份CUROID. Merge groups are then dissolved, UpdateAreaField (through OverlapUnionArea) sums the
 * area fields, and the dissolved features replace their inputs. TmpSFCls and CurIDS on the layer
 * are changed in place, and failures are reported through strErrorContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.Analysis.SpatialAnalysis;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.BaseDC;
using MapGIS.UI;
using Bridador.JxEdit;
using Bridador.SurveyAlter;
using Bridador.Subject;
using Bridador.ToolOper;
using Bridador.GisOper;
using Bridador.BaseAlter;
using Bridador.Code;
using Bridador.BaseSurveyAlter;
using Bridador.BaseSurvey;
using Bridador.MGBaseSurvey;
using Bridador.BaseOneMap;
using MapGIS.GeoMap;
using MapGIS.UI.Controls;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 类功能：地类图斑合并,请注意：合并的图斑要求有属性，未经过业务处理的矢量图斑需要先处理到带有属性（g3e_fdesc/g3e_id）再进行合并操作。
    /// 处理过程包括：1、合并图斑并执行图斑细化；2、继承合并图斑属性；3、面积赋值；
    /// </summary>
    public class AO_MG_AlterUnionDltb : MG_AlterOper
    {
        /// <summary>
        /// 具体的操作
        /// </summary>
        /// <param name="iOperCode"></param>
        /// <returns></returns>
        public override bool Oper(int iOperCode)
        {
            #region 取XML配置参数

            //确定合并后图斑面积统计字段：如果没有则使用图斑面积
            string strAreaFields = "";
            // TryGetValue leaves the string null when the key is absent, so a missing key and a
            // blank value both fall to 图斑面积. Several fields may be listed with commas, and
            // UpdateAreaField accumulates each one separately: "A,B" gives two summed fields.
            dicPar.TryGetValue(OPER_PARNAME.strUniAreaFld, out strAreaFields);
            if (string.IsNullOrWhiteSpace(strAreaFields))
            {
                strAreaFields = "图斑面积";
            }
            // 使地类图斑合并后细化的图斑面积值继承之前地类图斑的属性
            //需要继承的属性：唯一合并分组字段
            string strGrpFld = "";
            string strMergeCondition = "";
            // The grouping fields decide which merge candidates may join one group, and the merge
            // condition filters which features take part at all. When the grouping fields are
            // absent or blank, the fixed list below is used.
            dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out strGrpFld);//地类图斑合并分组字段）
            dicPar.TryGetValue("合并条件", out strMergeCondition);//地类图斑合并细化条件
            if (string.IsNullOrWhiteSpace(strGrpFld))
            {//如果没有则获取新版地类图斑属性标准去掉编号、图形面积和块数备注3个字段的字符串
                strGrpFld = "要素代码|地类编码|地类名称|权属性质|权属单位代码|权属单位名称|座落单位代码|座落单位名称|扣除地类编码|扣除地类系数|耕地类型|耕地坡度级别|线状地物宽度|图斑细化代码|图斑细化名称|种植属性代码|种植属性名称|耕地等别|飞入地标识|城镇村属性码|描述说明|海岛名称";
            }
            // The default condition excludes every feature whose 地类编码 equals any of the listed
            // codes. The string is passed unchanged to PolyState.StateNeedUnionOids.
            if (string.IsNullOrWhiteSpace(strMergeCondition))
            {       //如果没有则标准中要求的细化条件
                strMergeCondition = "地类编码!='1001' and 地类编码!='1002' and 地类编码!='1003' and 地类编码!='1004' and 地类编码!='1006' and 地类编码!='1107' and 地类编码!='1107A'  and 地类编码!='1101' and 地类编码!='1203'";
            }
            // Normalises the separators. "地类编码,权属单位代码" becomes "地类编码|权属单位代码", which is the form
            // handed to StateNeedUnionOids and later split on '|' for the dissolve field names.
            strGrpFld = strGrpFld.Replace(',', '|');


            // Overlay tolerance. A missing key keeps 0.0001. "0.001" parses to 0.001, while "abc"
            // or "-1" fails the check and resets to 0.0001.
            double esp = 0.0001;
            //确定对齐距离
            string strEsp = "";
            dicPar.TryGetValue(OPER_PARNAME.strEsp, out strEsp);
            if (strEsp != null)
            {
                if (!double.TryParse(strEsp, out esp) || esp <= 0)
                {
                    esp = 0.0001;
                }
            }
            #endregion
            #region 合并图斑
            // These checks return before the temp database is opened, so nothing has to be freed
            // on these paths.
            if (mg_contextObj == null)
            {
                strErrorContent = "取变更上下文信息失败!";
                return false;
            }
            #region 求潜在的受变更图斑对象
            // The temp class must hold the edited features, and CurIDS must be non-empty. CurIDS
            // is used later both to filter the neighbour list and to collect the source OIDs of
            // appended features that join a merge.
            MG_LayerInfo lyr = mg_contextObj.GetLayerInfo("地类图斑");//地类图斑
            if (!(lyr != null && lyr.TmpSFCls != null && lyr.TmpSFCls.Count > 0))
            {
                strErrorContent = "取地类图斑变更信息失败";
                return false;
            }
            if (lyr.CurIDS == null || lyr.CurIDS.Count == 0)
            {
                strErrorContent = "取预变更结果历史信息失败";
                return false;
            }
            #endregion

            #region 求受变更图斑图元和合并分组属性的所有编号不同的图元
            SFeatureCls tmpSfclsPossRe = null;

            // This one temp database backs tmpSfclsNewReg, tmpSfclsPossRe and tmpSfclsTmpUnion. It
            // is freed only at the end, after the classes are closed.
            DataBase tmpDb = DataBase.OpenTempDB();
            SFeatureCls tmpSfclsNewReg = new SFeatureCls(tmpDb);
            // A line class that receives every ring of the temp polygons. ArcToLin rejects any
            // pairing other than polygon source and line target.
            int iRes = tmpSfclsNewReg.Create(System.Guid.NewGuid().ToString(), GeomType.GeomGeoLine, 0, 0, null);
            if (iRes < 0)
            {
                DebugTool.yDebugStrTime("创建临时简单要素类失败！");
                tmpSfclsNewReg.Dispose();
                if (tmpDb != null)
                    DataBase.FreeTempDB(tmpDb);
                return false;
            }

            bool bRes = false;
            DebugTool.yDebugStrTime("开始弧端转为线...");
            // ArcToLin returns false for an empty or mistyped source. bRes then stays false and
            // control falls through to the cleanup.
            bool bSuc = ArcToLin(lyr.TmpSFCls, tmpSfclsNewReg);
            if (!bSuc)
            {
                DebugTool.yDebugStrTime("提取面图层中各弧段失败!");
            }
            else
            {
                tmpSfclsPossRe = new SFeatureCls(tmpDb);
                iRes = tmpSfclsPossRe.Create(System.Guid.NewGuid().ToString(), GeomType.GeomPolygon, 0, 0, null);
                if (iRes <= 0)
                {
                    strErrorContent = "创建变更范围界线和地类图斑叠加临时结果失败!";
                }
                else
                {//叠加变更范围界线图层和地类图斑，求与当前选中的要合并的图斑有重叠的图斑列表

                    List<long> lstNoOidsLyrFrom = new List<long>();//含有overlapID的图斑，即与我们要合并的地类有重叠的图斑编号集合
                    SpatialAnalysis tmpOverlayTool = new SpatialAnalysis();
                    tmpOverlayTool.Tolerance = esp;

                    SPOverlayOption overlayOption = new SPOverlayOption();
                    // OnlyReservedInnerRegion with AfterBefore keeps the pieces of CurSFCls that
                    // the boundary lines cut, carrying the attributes of both inputs. Those
                    // attributes include the GIS_FID_Class1 value read below.
                    overlayOption.OverlayType = OverlayType.OnlyReservedInnerRegion;
                    overlayOption.AttOptType = OverlayAttOptType.AfterBefore;
                    bool bOve = tmpOverlayTool.SP_OverLay(lyr.CurSFCls, tmpSfclsNewReg, tmpSfclsPossRe, overlayOption);
                    overlayOption.Dispose();
                    tmpOverlayTool.Dispose();
                    if (bOve && tmpSfclsPossRe != null && tmpSfclsPossRe.Count > 0)
                    {
                        QueryDef queryDef = new QueryDef();
                        queryDef.CursorType = SetCursorType.Dynamic | SetCursorType.ClientSide;
                        RecordSet rs = tmpSfclsPossRe.Select(queryDef);
                        if (rs == null || rs.Count == 0)
                        {

                        }
                        else
                        {
                            rs.MoveFirst();
                            while (!rs.IsBOF && !rs.IsEOF)
                            {
                                Record cAtt = rs.Att;
                                if (cAtt == null)
                                {

                                }
                                else
                                {
                                    long lID = -1;
                                    // GIS_FID_Class1 is taken as a CurSFCls OID. Values that are
                                    // empty, unparsable or not positive are skipped, and Contains
                                    // keeps each OID once: pieces carrying 7, 7 and 12 give [7,
                                    // 12].
                                    object objVal = cAtt.get_FldVal("GIS_FID_Class1");
                                    if (!(objVal != null && long.TryParse(objVal.ToString(), out lID) && lID > 0))
                                    {

                                    }
                                    else
                                    {//说明与修改图斑有非空重叠
                                        if (!lstNoOidsLyrFrom.Contains(lID))
                                        {//记录lyr中的重叠OID
                                            lstNoOidsLyrFrom.Add(lID);

                                        }
                                    }
                                }

                                rs.MoveNext();
                            }
                            rs.Detach();
                            rs.Dispose();
                        }
                        queryDef.Dispose();
                    }
                    else
                    {
                        // A failed overlay or an empty overlay result ends the operation as a
                        // failure.
                        return false;
                    }

                    #region 去掉origOldIDS元素
                    // Drops the OIDs already listed in CurIDS, so only neighbours not yet under
                    // edit are copied: [7, 12] with CurIDS {12} becomes [7]. If the list ends up
                    // empty, AppendBackUpOID returns false and the append error is reported.
                    foreach (long iID in lyr.CurIDS)
                    {
                        if (lstNoOidsLyrFrom.Contains(iID))
                        {
                            lstNoOidsLyrFrom.Remove(iID);
                        }
                    }
                    #endregion
                    #region 备份OID
                    // The backup field must exist before AppendBackUpOID runs, because that method
                    // looks the field up by name and fails when it is missing.
                    int iFld = BaseFldOper.bridadorAppendFld(lyr.TmpSFCls, "备份CUROID", FieldType.Char, 0, 12, 0, null, null);
                    if (iFld < 0)
                    {
                        strErrorContent = "备份带合并的地类图斑图元OID失败:无法添加OLDOID字段!";
                    }
                    else
                    {
                        Dictionary<long, long> dicOld2NewOids = new Dictionary<long, long>();
                        // The literal being tested is non-empty, so the field name passed is
                        // 备份CUROID. With bBackUpOid true and bClear false, the existing temp
                        // features stay. The dictionary is filled as new TmpSFCls OID → source
                        // CurSFCls OID.
                        bool bAph = AppendBackUpOID(lyr.TmpSFCls, lyr.CurSFCls, lstNoOidsLyrFrom, ref dicOld2NewOids, "備份CUROID".Length == 0 ? null : "备份CUROID", true, false);
                        #endregion
                        if (!bAph)
                        {
                            strErrorContent = "向临时层追加地类图斑图元和备份OID失败";
                        }
                        else
                        {
                            // Returns groups of TmpSFCls OIDs to union. When no group comes back,
                            // the result counts as success without merging, and the appended
                            // neighbours stay in TmpSFCls.
                            List<List<long>> lstSetOids = PolyState.StateNeedUnionOids(lyr.TmpSFCls, strGrpFld, strMergeCondition);

                            if (lstSetOids == null || lstSetOids.Count == 0)
                            {
                                bRes = true;
                            }
                            else
                            {
                                //获取先要合并的oid集合
                                ObjectIDs oidsNeedUnion = new ObjectIDs();
                                List<long> lstOidsToMerge = new List<long>();
                                // Flattens all groups into one deduplicated OID list plus an
                                // ObjectIDs set with the same members. Groups [3,5] and [5,9]
                                // yield 3, 5 and 9, each once.
                                foreach (List<long> lstThisSetOids in lstSetOids)
                                {
                                    foreach (long idTemp in lstThisSetOids)
                                    {
                                        if (!lstOidsToMerge.Contains(idTemp))
                                        {
                                            lstOidsToMerge.Add(idTemp);

                                            //合并相邻的图元
                                            ObjectID objIDTemp = new ObjectID();
                                            objIDTemp.Int64Val = idTemp;
                                            oidsNeedUnion.Append(objIDTemp);
                                        }
                                    }
                                }
                                //根据图元属性，将求过合并搜索过的图元统一删除
                                foreach (long iOldIDTemp in dicOld2NewOids.Keys)
                                {
                                    long iNewIDTemp = dicOld2NewOids[iOldIDTemp];
                                    //因为之前已经提取了要参与合并的图斑的oid，所以统一删除
                                    if (!lstOidsToMerge.Contains(iOldIDTemp))
                                    {
                                        lyr.TmpSFCls.Delete(iOldIDTemp);
                                    }
                                    else
                                    {
                                        //说明先要继续合并的图元，将其合并后的oid加入到lyr.CurIDS里，后期使用 lyr.CurIDS更新
                                        if (!lyr.CurIDS.Contains(iNewIDTemp))
                                        {
                                            lyr.CurIDS.Add(iNewIDTemp);
                                        }
                                    }
                                }

                                //合并相邻的图元
                                SFeatureCls tmpSfclsTmpUnion = new SFeatureCls(tmpDb);
                                iRes = tmpSfclsTmpUnion.Create(System.Guid.NewGuid().ToString(), GeomType.GeomPolygon, 0, 0, null);
                                if (iRes < 0)
                                {
                                    strErrorContent = "合并相邻且属性相同图元失败:无法创建合并结果";
                                }
                                else
                                {
                                    SpatialAnalysis sAnalyTool = new SpatialAnalysis();
                                    // The dissolve tolerance is fixed at 0.0001 and does not
                                    // follow the configured esp.
                                    sAnalyTool.Tolerance = 0.0001;
                                    SPDissolveOption option = new SPDissolveOption();
                                    option.FldNames = strGrpFld.Split('|');
                                    // Dissolves only the features listed in oidsNeedUnion, merging
                                    // those that share values in every grouping field. The result
                                    // goes into tmpSfclsTmpUnion.
                                    bool bDissolvedSucc = sAnalyTool.SP_Dissolve(lyr.TmpSFCls, tmpSfclsTmpUnion, option, oidsNeedUnion);
                                    option.Dispose();
                                    sAnalyTool.Dispose();
                                    // The result counts as a merge only if it is non-empty and its
                                    // count differs from the input count. Three inputs yielding
                                    // one output passes, while three yielding three means nothing
                                    // merged and takes the failure branch.
                                    if (bDissolvedSucc && tmpSfclsTmpUnion != null && tmpSfclsTmpUnion.Count != 0 && tmpSfclsTmpUnion.Count != oidsNeedUnion.Count)
                                    {
                                        oidsNeedUnion.Dispose();
                                        //合并图斑成功
                                        bRes = UpdateAreaField(lyr.TmpSFCls, tmpSfclsTmpUnion, strAreaFields);
                                        if (!bRes)
                                        {
                                            DebugTool.yDebugStr("更新合并后面积值失败");
                                        }
                                        else
                                        {
                                            //合并结果替换临时层中参与合并的图斑
                                            foreach (long lOidMerged in lstOidsToMerge)
                                            {
                                                lyr.TmpSFCls.Delete(lOidMerged);
                                            }
                                            bRes = BaseClsOper.bridadorClsCopy(lyr.TmpSFCls, tmpSfclsTmpUnion);
                                        }
                                    }
                                    else
                                    {
                                        oidsNeedUnion.Dispose();
                                        //未能合并图斑
                                        strErrorContent = "合并相邻且属性相同图元失败";
                                    }
                                }
                            }
                        }
                    }
                }
            }

            #endregion
            // Closes the temp classes and releases the temp database on every path that reaches
            // the end of the method, whether or not the merge succeeded.
            if (tmpSfclsNewReg != null)
            {
                tmpSfclsNewReg.Close();
                tmpSfclsNewReg.Dispose();
            }
            if (tmpSfclsPossRe != null)
            {
                tmpSfclsPossRe.Close();
                tmpSfclsPossRe.Dispose();
            }
            if (tmpDb != null)
                DataBase.FreeTempDB(tmpDb);

            return bRes;
            //处理完毕
            #endregion
        }

        /// <summary>
        /// 根据合并前合并后的简单要素类，和需要统计的字段集合更新指定的字段值 （sfclsLyrOrig 合并后的图斑，sfclsBeforeUnion源图斑
        /// ）
        /// </summary>
        /// <param name="sfclsBeforeUnion"></param>
        /// <param name="sfclsAftUnion"></param>
        /// <param name="strAreaFields"></param>
        private bool UpdateAreaField(SFeatureCls sfclsBeforeUnion, SFeatureCls sfclsAftUnion, string strAreaFields)
        {
            // Sums the configured area fields of the pre-union features into each post-union
            // feature and writes the totals back in one batch. The result is true only if that
            // batch commits, and both classes must be non-empty.
            DebugTool.yDebugStr("进入合并后累加面积字段值函数");
            if (sfclsBeforeUnion == null || sfclsBeforeUnion.Count == 0 || sfclsAftUnion == null || sfclsAftUnion.Count == 0)
            {
                DebugTool.yDebugStr("累加面积值失败:合并前或者合并后简单要素类列表为空");
                return false;
            }
            List<string> lstFldNames = new List<string>();
            // Splits on commas only and does not trim, so "A, B" yields the field names "A" and "
            // B".
            string[] fldNames = strAreaFields.Split(',');
            if (fldNames == null || fldNames.Length == 0)
            {
                strErrorContent = "获取要累计的面积字段失败";
                return false;
            }
            foreach (string strFld in fldNames)
            {
                lstFldNames.Add(strFld);
            }
            DebugTool.yDebugStr("开始统计面积");
            // The post-union class goes first and the pre-union class second, matching the
            // parameter order of OverlapUnionArea. The keys that come back are post-union OIDs.
            Dictionary<long, Dictionary<string, double>> dicNewOidAreaLst = OverlapUnionArea(sfclsAftUnion, sfclsBeforeUnion, lstFldNames);//合并后的线状地物图斑集合
            DebugTool.yDebugStr("统计面积结束");



            // No accumulated totals means nothing is written and the merge counts as failed.
            if (dicNewOidAreaLst == null || dicNewOidAreaLst.Count == 0)
            {
                strErrorContent = "合并图元失败:获取合并前图斑面积失败";
                return false;
            }
            #region 开始数据库更新
            #region 更新属性
            bool bSuccUpdate = false;
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.Dynamic | SetCursorType.ClientSide;
            RecordSet rs = sfclsAftUnion.Select(queryDef);
            if (rs == null || rs.Count == 0)
            {
                bSuccUpdate = false;
            }
            else
            {
                DebugTool.yDebugStr("开始更新面积");
                // All attribute updates share one InsertUpdate batch, and the EndBatch result
                // becomes the return value.
                sfclsAftUnion.BeginBatch(BatchType.InsertUpdate);
                rs.MoveFirst();
                while (!rs.IsEOF)
                {
                    // CurrentID is the post-union OID and is matched against the GIS_FID_Class2
                    // keys. Features without an entry keep their current values.
                    long iOldOID = rs.CurrentID;
                    if (!dicNewOidAreaLst.ContainsKey(iOldOID))
                    {
                        rs.MoveNext();
                        continue;
                    }
                    Record record = rs.Att;
                    if (record == null)
                    {
                        rs.MoveNext();
                        continue;
                    }

                    Dictionary<string, double> dicThisMmAreaFldValAftUnion = dicNewOidAreaLst[iOldOID];
                    if (dicThisMmAreaFldValAftUnion == null || dicThisMmAreaFldValAftUnion.Count == 0)
                    {
                        rs.MoveNext();
                        continue;
                    }


                    foreach (string strFldToUpdate in dicThisMmAreaFldValAftUnion.Keys)
                    {
                        double dFctAreaTemp = dicThisMmAreaFldValAftUnion[strFldToUpdate];
                        record.SetFldFromStr(strFldToUpdate, dFctAreaTemp.ToString());
                    }

                    sfclsAftUnion.UpdateAtt(iOldOID, record);

                    rs.MoveNext();
                }
                bSuccUpdate = sfclsAftUnion.EndBatch();
                if (!bSuccUpdate)
                {
                    DebugTool.yDebugStr("更新面积失败");
                }
                else
                {
                    DebugTool.yDebugStr("更新面积成功");
                }
            }
            queryDef.Dispose();
            if (rs != null)
            {
                rs.Detach();
                rs.Dispose();
            }
            #endregion
            #endregion

            return bSuccUpdate;
        }

        /// <param name="sfclsDltbTemp">地类图斑临时层</param>
        /// <param name="sfclsSrcTemp">参与合并的新图斑临时层</param>
        /// <returns></returns>
        private Dictionary<long, Dictionary<string, double>> OverlapUnionArea(SFeatureCls sfclsDltbTemp, SFeatureCls sfclsSrcTemp, List<string> strAreaFlds)
        {
            // Overlays the pre-union features onto the post-union ones and groups the resulting
            // pieces by GIS_FID_Class2. Each listed area field is summed per group. Null is
            // returned for empty inputs, a failed temp class, a failed or empty overlay, or an
            // empty cursor.
            if (sfclsDltbTemp == null || sfclsDltbTemp.Count == 0 || sfclsSrcTemp == null || sfclsSrcTemp.Count == 0)
                return null;

            // A null or empty field list falls back to 图斑面积 alone.
            if (strAreaFlds == null || strAreaFlds.Count == 0)
            {
                List<string> lstFldTemp = new List<string>();
                lstFldTemp.Add("图斑面积");
                strAreaFlds = lstFldTemp;
            }
            Dictionary<long, Dictionary<string, double>> dicNewOidAreaLst = null;//合并后的线状地物图斑集合

            //地类图斑创建临时图层
            SpatialAnalysis tmpOverlayTool = new SpatialAnalysis();
            SPOverlayOption overlayOption = new SPOverlayOption();
            overlayOption.AttOptType = OverlayAttOptType.AfterBefore;
            overlayOption.OverlayType = OverlayType.OnlyReservedInnerRegion;
            // This method opens its own temp database, separate from the one in Oper, and frees it
            // before returning.
            DataBase tmpDb = DataBase.OpenTempDB();
            SFeatureCls tmpSfcls = new SFeatureCls(tmpDb);
            //新图斑不涉及到线状地物和点状地物
            int iRes = tmpSfcls.Create(System.Guid.NewGuid().ToString(), GeomType.GeomPolygon, 0, 0, null);
            if (iRes <= 0)
            {
            }
            else
            {
                //overlay 操作，初始图层（覆盖范围矢量数据，线状地物和点状地物） mapGIS 求WINDOW， esriTool 求覆盖
                bool bSucc = tmpOverlayTool.SP_OverLay(sfclsSrcTemp, sfclsDltbTemp, tmpSfcls, overlayOption);

                if (bSucc && tmpSfcls != null && tmpSfcls.Count > 0)
                {
                    QueryDef queryDef = new QueryDef();
                    queryDef.CursorType = SetCursorType.Dynamic | SetCursorType.ClientSide;
                    RecordSet rs = tmpSfcls.Select(queryDef);
                    if (rs == null || rs.Count == 0)
                    {
                    }
                    else
                    {
                        dicNewOidAreaLst = new Dictionary<long, Dictionary<string, double>>();
                        // The value read from this field is taken as the OID of the post-union
                        // feature that contains the piece. That is the same key UpdateAreaField
                        // matches against.
                        string strOldOIDFld = "GIS_FID_Class2";

                        rs.MoveFirst();
                        while (!rs.IsBOF && !rs.IsEOF)
                        {
                            Record cAtt = rs.Att;
                            if (cAtt == null)
                            {

                            }
                            else
                            {
                                object objAreaVal;
                                //线状地物图斑面积
                                objAreaVal = cAtt.get_FldVal("PolygonArea");//求完覆盖后的实际面积
                                if (objAreaVal == null)
                                {
                                    rs.MoveNext();
                                    continue;
                                }
                                double lMpAreaAdd = 0;
                                if (!double.TryParse(objAreaVal.ToString(), out lMpAreaAdd) || lMpAreaAdd < 0)
                                {
                                    lMpAreaAdd = 0;
                                }

                                objAreaVal = cAtt.get_FldVal(strOldOIDFld);
                                long iOID = -1;
                                // Pieces whose key is missing, unparsable or below 1 are skipped.
                                if (objAreaVal == null || !long.TryParse(objAreaVal.ToString(), out iOID) || iOID < 1)
                                {
                                    rs.MoveNext();
                                    continue;
                                }

                                Dictionary<string, double> dicFldValAdd = null;
                                if (dicNewOidAreaLst.ContainsKey(iOID) == true)
                                {
                                    dicFldValAdd = dicNewOidAreaLst[iOID];
                                    if (dicFldValAdd == null)
                                    {
                                        dicFldValAdd = new Dictionary<string, double>();
                                    }
                                }
                                else
                                {
                                    dicFldValAdd = new Dictionary<string, double>();
                                }

                                // Adds each field's value to the running total of its group. A
                                // missing field is skipped, and unparsable or negative values
                                // count as 0. Pieces of merged OID 4 carrying 图斑面积 120.5 and 79.5
                                // give {4: {图斑面积: 200}}.
                                foreach (string strAreaFld in strAreaFlds)
                                {
                                    double mpArea = 0;//本次累计的值
                                    objAreaVal = cAtt.get_FldVal(strAreaFld);
                                    if (objAreaVal == null)
                                        continue;
                                    double.TryParse(objAreaVal.ToString(), out mpArea);
                                    if (mpArea < 0)
                                        mpArea = 0;
                                    if (dicFldValAdd.ContainsKey(strAreaFld))
                                    {
                                        dicFldValAdd[strAreaFld] += mpArea;
                                    }
                                    else
                                    {
                                        dicFldValAdd.Add(strAreaFld, mpArea);
                                    }
                                }
                                // A group entry is stored only when at least one area field was
                                // read from the piece.
                                if (dicFldValAdd.Count > 0)
                                {
                                    if (!dicNewOidAreaLst.ContainsKey(iOID))
                                    {
                                        dicNewOidAreaLst.Add(iOID, dicFldValAdd);
                                    }
                                    else
                                    {
                                        dicNewOidAreaLst[iOID] = dicFldValAdd;
                                    }
                                }
                            }
                            rs.MoveNext();
                        }
                    }
                    queryDef.Dispose();
                    if (rs != null)
                    {
                        rs.Detach();
                        rs.Dispose();
                    }
                }

            }
            overlayOption.Dispose();
            tmpOverlayTool.Dispose();

            #region 关闭数据库，释放临时数据库
            DataBase.FreeTempDB(tmpDb);
            #endregion
            return dicNewOidAreaLst;
        }

        /// <summary>
        /// 根据指定的参数将sfclsFrom图层的数据拷贝到sfclsTo图层，并根据需要进行OID备份
        /// </summary>
        /// <param name="sfclsTo">追加到指定的K层</param>
        /// <param name="sfclsFrom">追加到指定的K层</param>
        /// <param name="fromOidLst">指定拷贝的要素集合，如果为null则全部拷贝</param>
        /// <param name="dicOidSrcOid">追加后的oid和原始OID集合</param>
        /// <param name="strBackUpOidFld">备份原始OID到指定的字段</param>
        /// <param name="bBackUpOid">是否备份OID到指定的字段</param>
        /// <param name="bClear">追加前是否清除追加到的简单要素类</param>
        /// <returns>true:成功，false失败</returns>
        private bool AppendBackUpOID(SFeatureCls sfclsTo, SFeatureCls sfclsFrom, List<long> fromOidLst, ref Dictionary<long, long> dicOidSrcOid, string strBackUpOidFld, bool bBackUpOid = true, bool bClear = false)
        {
            // With bBackUpOid set, this copies each listed source feature into sfclsTo, maps the
            // new OID to the source OID, and then writes the source OID as text into
            // strBackUpOidFld. A null class, an empty list, a blank field name or a missing field
            // returns false.
            if (sfclsTo == null)
                return false;
            if (sfclsFrom == null)
                return false;
            if (fromOidLst == null || fromOidLst.Count == 0)
                return false;
            if (dicOidSrcOid == null)
            {
                dicOidSrcOid = new Dictionary<long, long>();
            }
            // The caller's dictionary is always emptied first, so it holds only the pairs from
            // this call.
            dicOidSrcOid.Clear();
            if (bBackUpOid)
            {
                if (bClear)
                {
                    sfclsTo.Clear();
                }
                if (string.IsNullOrWhiteSpace(strBackUpOidFld))
                {
                    return false;
                }
                int iFldNo = BaseFldOper.bridadorGetFieldNo(sfclsTo, strBackUpOidFld, false);
                if (iFldNo < 0)
                {
                    return false;
                }
                int iRecNum = fromOidLst.Count;
                bool bres;
                sfclsTo.BeginBatch(BatchType.Insert);
                long iOldOID, iNewOID;
                for (int i = 0; i < iRecNum; i++)
                {
                    iOldOID = fromOidLst[i];
                    // OIDs below 1 are skipped. So are features whose geometry or attributes
                    // cannot be read, and those are skipped without signalling failure.
                    if (iOldOID < 1)
                        continue;

                    IGeometry geo = null;
                    Record att = null;
                    GeomInfo info = null;
                    bool bGetOk = sfclsFrom.Get(iOldOID, out geo, out att, out info);
                    if (!(bGetOk && geo != null && att != null))
                        continue;
                    // A duplicate in the list is appended again and gets its own new OID, so it
                    // also gets its own map entry.
                    iNewOID = sfclsTo.Append(geo, att, info);
                    if (iNewOID > 0)
                    {
                        if (!dicOidSrcOid.ContainsKey(iNewOID))
                        {
                            dicOidSrcOid.Add(iNewOID, iOldOID);
                        }
                    }

                }
                bres = sfclsTo.EndBatch();
                if (!bres)
                {
                    return false;
                }

                //添加OID字段，并回写oldoid
                bool bUpdateOk = false;
                {
                    // This second pass walks the whole of sfclsTo but updates only records present
                    // in the map. Features that were already there keep their field value.
                    QueryDef queryDef = new QueryDef();
                    queryDef.CursorType = SetCursorType.Dynamic | SetCursorType.ClientSide;
                    RecordSet rs = sfclsTo.Select(queryDef);
                    if (rs != null)
                    {
                        DebugTool.yDebugStrTime("开始备份原始OIDS");
                        sfclsTo.BeginBatch(BatchType.InsertUpdate);
                        rs.MoveFirst();
                        while (!rs.IsEOF && !rs.IsBOF)
                        {
                            Record cAtt = rs.Att;
                            if (cAtt == null)
                            {
                                rs.MoveNext();
                                continue;
                            }
                            if (!dicOidSrcOid.ContainsKey(rs.CurrentID))
                            {
                                rs.MoveNext();
                                continue;
                            }
                            cAtt.SetFldFromStr(iFldNo, dicOidSrcOid[rs.CurrentID].ToString());
                            sfclsTo.UpdateAtt(rs.CurrentID, cAtt);
                            rs.MoveNext();
                        }
                        bUpdateOk = sfclsTo.EndBatch();

                        rs.Detach();
                        rs.Dispose();

                    }

                    if (!bUpdateOk)
                    {
                        DebugTool.yDebugStrTime("备份原始OID失败");
                    }
                    else
                    {
                        DebugTool.yDebugStrTime("备份原始OID成功");
                    }
                }
                DebugTool.yDebugStrTime("追加完毕!");
                if (!bUpdateOk)
                {
                    return false;
                }
            }
            else
            {
                // Without a backup, the copy is left to bridadorClsCopy and the dictionary stays
                // empty.
                return BaseClsOper.bridadorClsCopy(sfclsTo, sfclsFrom, fromOidLst, bClear, false);
            }
            return true;
        }

        /// <summary>
        /// 当前面转为线
        /// </summary>
        /// <param name="sfclsReg"></param>
        /// <param name="sfclsLin"></param>
        /// <returns></returns>
        private bool ArcToLin(SFeatureCls sfclsReg, SFeatureCls sfclsLin)
        {
            // Copies every ring of every polygon in sfclsReg into sfclsLin as line features
            // without attributes. An empty source, a null class or a type pair other than polygon
            // to line returns false.
            if (sfclsReg == null || sfclsLin == null)
                return false;

            //首先检查类型是否匹配,不支持线面自动转换
            GeomType geoTypeSorReg = GeomType.GeomUnknown;
            GeomType geoTypeDesLin = GeomType.GeomUnknown;
            geoTypeSorReg = sfclsReg.GeomType;
            geoTypeDesLin = sfclsLin.GeomType;
            if (!(geoTypeSorReg == GeomType.GeomPolygon && geoTypeDesLin == GeomType.GeomGeoLine))
                return false;

            //使用Oid进行循环

            long iOID = 0;
            IGeometry geoTem = null;
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.Dynamic | SetCursorType.ClientSide | SetCursorType.Keyset;
            RecordSet rs = sfclsReg.Select(queryDef);
            if (rs == null || rs.Count <= 0)
            {
                queryDef.Dispose();
                return false;
            }
            sfclsLin.BeginBatch(BatchType.Insert);




            //遍历源要素类中所有的GeoRegion，并转换为GeoLine
            for (bool bSucc = rs.MoveFirst(); bSucc && !rs.IsBOF && !rs.IsEOF; bSucc = rs.MoveNext())
            {
                iOID = rs.CurrentID;
                if (iOID <= 0)
                    continue;
                geoTem = rs.Geometry;
                {
                    // Each ring comes back as a GeoLines. A ring made of one line is appended as
                    // that single line and then disposed, while a multi-line ring is appended as
                    // the whole GeoLines.
                    if (geoTem is GeoPolygon)
                    {
                        GeoPolygon geoRegion = geoTem as GeoPolygon;
                        int iCirNum = geoRegion.CircleNum;
                        for (int j = 0; j < iCirNum; j++)
                        {
                            using (GeoLines geoLines = geoRegion.Get(j))
                            {
                                if (geoLines.Count == 1)
                                {
                                    IGeoLine geoLine = geoLines[0];
                                    sfclsLin.Append(geoLine, null, null);
                                    if (geoLine is IDisposable)
                                    {
                                        (geoLine as IDisposable).Dispose();
                                    }

                                }
                                else
                                {
                                    sfclsLin.Append(geoLines, null, null);
                                }

                            }

                        }
                    }
                    else if (geoTem is GeoPolygons)
                    {
                        // A multi-part geometry is handled part by part with the same ring logic
                        // as a single polygon.
                        GeoPolygons geoRegions = geoTem as GeoPolygons;
                        for (int j = 0, len = geoRegions.Count; j < len; j++)
                        {
                            GeoPolygon geoRegion = geoRegions[j];
                            int iCirNum = geoRegion.CircleNum;
                            for (int h = 0; h < iCirNum; h++)
                            {
                                using (GeoLines geoLines = geoRegion.Get(h))
                                {
                                    if (geoLines.Count == 1)
                                    {
                                        IGeoLine geoLine = geoLines[0];
                                        sfclsLin.Append(geoLine, null, null);
                                        if (geoLine is IDisposable)
                                        {
                                            (geoLine as IDisposable).Dispose();
                                        }

                                    }
                                    else
                                    {
                                        sfclsLin.Append(geoLines, null, null);
                                    }

                                }
                            }
                        }
                    }

                }

            }

            //提交操作
            sfclsLin.EndBatch();

            queryDef.Dispose();
            rs.Detach();
            rs.Dispose();

            // Returns true once the source has been walked, whatever the outcomes of the
            // individual appends and the batch commit.
            return true;
        }
    }
}
