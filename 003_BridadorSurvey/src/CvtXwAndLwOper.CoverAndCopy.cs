/*
 * Merges a buffer layer into a land-use feature layer. The buffer features get FROM_STATEID and
 * TO_STATEID values, the target is clipped against the buffer into a temporary layer, the buffer
 * features are added to that layer, and the result is written back into the target. When the
 * buffer's bounding box is small compared with the target's, only the target features picked by
 * bridadorFilterAndCopy are clipped and replaced; otherwise the whole target is clipped, cleared
 * and refilled. The two public methods differ only in how buffer features reach the temporary
 * layer, and the second uses the field-mapping bridadorClsCopy at the end of the file.
 */
using System;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;

namespace Bridador.Survey
{
    public partial class CvtXwAndLwOper
    {
        /// <summary>
        /// 计算差异图斑数据
        /// </summary>
        /// <param name="sfClsDLTB">处理后的土地利用现状数据目标图层</param>
        /// <param name="sfclsBuff">缓冲区上传后图层</param>
        /// <returns>计算是否成功</returns>
        public Boolean CoverAppendToDLTB3(SFeatureCls sfClsDLTB, SFeatureCls sfclsBuff,
            bool bUseSP = false, bool bModifyLegend = false, bool bFilter = true)
        {
            // Both layers are required. The checks here and for an empty buffer run before any
            // temporary layer is opened, so these early returns have nothing to free.
            if (sfClsDLTB == null || sfclsBuff == null)
            {
                return false;
            }
            if (sfclsBuff.Count <= 0)
            {
                return false;
            }
            // db is filled through ref by bridadorOpenTempClsFromCls and passed back to
            // bridadorFreeTempCls when sfclsTemp is released. The filtered path passes the same
            // variable to its second open as well.
            DataBase db = null;
            DebugTool.yDebugStr("bridadorOpenTempClsFromCls Start");
            // sfclsTemp is built from the target layer and receives the clip output and the buffer
            // features. The target is changed only after sfclsTemp has been filled without
            // failure.
            IVectorCls shpclsTemp = BaseClsOper.bridadorOpenTempClsFromCls(sfClsDLTB, ref db);
            if (shpclsTemp == null)
            {
                return false;
            }
            SFeatureCls sfclsTemp = (SFeatureCls)shpclsTemp;

            // Ranges are computed only when missing, because the size comparison below reads both
            // bounding boxes.
            if (sfClsDLTB.Range == null)
            {
                sfClsDLTB.CalRange();
            }
            if (sfclsBuff.Range == null)
            {
                sfclsBuff.CalRange();
            }
            Boolean bFilterDlBuf = false;

            // buffSize is the area of the buffer's bounding box, not the area of its polygons, so
            // a few scattered buffer features can still give a large value.
            double buffSize = (sfclsBuff.Range.XMax - sfclsBuff.Range.XMin) * (sfclsBuff.Range.YMax - sfclsBuff.Range.YMin);
            double dlRangeWidth = 0;
            double dlRangeHeight = 0;

            // If the target range is still null after CalRange, width and height stay 0. The
            // comparison below is then false and the whole-layer path is taken.
            if (sfClsDLTB.Range != null)
            {
                dlRangeWidth = sfClsDLTB.Range.XMax - sfClsDLTB.Range.XMin;
                dlRangeHeight = sfClsDLTB.Range.YMax - sfClsDLTB.Range.YMin;
            }
            // Filtering is chosen when the target's box is more than 20 times the buffer's box.
            // Example: a 100 x 50 buffer box gives 5000 x 20 = 100000; a 1000 x 200 target box
            // (200000) selects filtering, but a 300 x 300 target box (90000) does not.
            if (buffSize * 20 < dlRangeWidth * dlRangeHeight)
            {
                bFilterDlBuf = true;
            }
            // bFilter = false forces the whole-layer path regardless of the size ratio.
            if (!bFilter)
            {
                bFilterDlBuf = false;
            }
            // Filtered path: only the target features that bridadorFilterAndCopy places in a
            // second temporary layer are clipped. Their IDs are then deleted from the target and
            // the clipped result is appended, so the rest of the target is never rewritten.
            if (bFilterDlBuf)
            {
                // A second temporary layer (frshpcls) is opened while sfclsTemp stays open as the
                // clip destination. If this open fails, the first temporary layer is released
                // before returning.
                shpclsTemp = BaseClsOper.bridadorOpenTempClsFromCls(sfClsDLTB, ref db);
                if (shpclsTemp == null)
                {
                    BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);
                    return false;
                }
                SFeatureCls frshpcls = (SFeatureCls)shpclsTemp;
                // The loop below reads ArrFID[0] as a count and ArrFID[1..count] as feature IDs,
                // so the array is sized to hold a count slot plus an entry for every target
                // feature.
                long[] ArrFID = new long[sfClsDLTB.Count + 2];
                // The call works on native handles and copies the selected target features into
                // frshpcls, recording their IDs in ArrFID. Its 0.0001 argument equals the
                // Tolerance the standard Clip uses below.
                Bridador.MGBaseSurvey.SurveyAnalyOper.bridadorFilterAndCopy(sfClsDLTB.Handle, frshpcls.Handle, sfclsBuff.Handle, "", "", 1, 0.0001, ArrFID);
                // bUseSP selects SP_Clip with SPOverlayOption (logged as the batched variant)
                // instead of Clip with OverlayOption. Only the Clip branch sets a tolerance and
                // the CleanNode, ValidReg and LabelPnt flags.
                if (bUseSP)
                {
                    DebugTool.yDebugStr("缓冲结果外裁地类图斑(提速分批次版)");
                    //以新的shpcls叠加运算
                    MapGIS.Analysis.SpatialAnalysis.SPOverlayOption pSPOverlayOption = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
                    pSPOverlayOption.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.Union;
                    pSPOverlayOption.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.JoinTable;
                    pSPOverlayOption.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.JoinFeatItemInfo;
                    MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis pSpatialAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
                    pSpatialAnalysis.ShowBar = false;
                    // Only the filtered copy frshpcls is clipped here, not the full target, so
                    // sfclsTemp holds just the replacement pieces for the features listed in
                    // ArrFID.
                    pSpatialAnalysis.SP_Clip(frshpcls, sfclsBuff, sfclsTemp, pSPOverlayOption);
                    pSPOverlayOption.Dispose();
                    pSpatialAnalysis.Dispose();
                }
                else
                {
                    DebugTool.yDebugStr("缓冲结果外裁地类图斑");
                    //以新的shpcls叠加运算
                    MapGIS.Analysis.SpatialAnalysis.OverlayOption pOverlayOption = new MapGIS.Analysis.SpatialAnalysis.OverlayOption();
                    pOverlayOption.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.Union;
                    pOverlayOption.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.JoinTable;
                    pOverlayOption.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.JoinFeatItemInfo;
                    // These flags and the 0.0001 tolerance apply only to the non-SP Clip. Options
                    // and analysis objects are disposed immediately after the call.
                    pOverlayOption.CleanNode = false;
                    pOverlayOption.ValidReg = false;
                    pOverlayOption.LabelPnt = true;
                    MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis pSpatialAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
                    pSpatialAnalysis.Tolerance = 0.0001;
                    pSpatialAnalysis.ShowBar = false;
                    pSpatialAnalysis.Clip(frshpcls, sfclsBuff, sfclsTemp, pOverlayOption);
                    pOverlayOption.Dispose();
                    pSpatialAnalysis.Dispose();
                }
                // 外裁地类图斑

                //获得字段序号
                int iFromStateIdx = BaseFldOper.bridadorGetFieldNo(sfclsBuff, "FROM_STATEID", false);
                int iToStateIdx = BaseFldOper.bridadorGetFieldNo(sfclsBuff, "TO_STATEID", false);
                if (iFromStateIdx < 0)
                {
                    //没有该字段就增加
                    iFromStateIdx = BaseFldOper.bridadorAppendFld(sfclsBuff, "FROM_STATEID",
                        MapGIS.GeoObjects.Att.FieldType.Text,
                        1, 10, 0, null, 0);
                }
                if (iToStateIdx < 0)
                {
                    //没有该字段就增加
                    iToStateIdx = BaseFldOper.bridadorAppendFld(sfclsBuff, "TO_STATEID",
                        MapGIS.GeoObjects.Att.FieldType.Text,
                        1, 10, 0, null, 100000000);
                }
                //赋值，FROM_STATEID赋'0',TO_STATEID赋100000000
                SurveyAttOper.bridadorSFClsAttSetBat(sfclsBuff, (short)iFromStateIdx, "0");
                SurveyAttOper.bridadorSFClsAttSetBat(sfclsBuff, (short)iToStateIdx, "100000000");
                // 缓冲结果赋值

                DebugTool.yDebugStr("拷贝缓冲结果");
                DebugTool.yDebugStr(string.Format("裁剪结果个数{0}", sfclsTemp.Count));
                DebugTool.yDebugStr(string.Format("缓冲结果个数{0}", sfclsBuff.Count));

                //拷贝回地类图斑
                if (!BaseClsOper.bridadorClsCopy(sfclsTemp, sfclsBuff, "", false, false))
                {
                    DebugTool.yDebugStr("拷贝失败");
                    // frshpcls is released with a null database, while sfclsTemp is released with
                    // db from its open.
                    BaseClsOper.bridadorFreeTempCls(frshpcls, null);
                    BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);
                    return false;
                }
                DebugTool.yDebugStr(string.Format("拷贝后结果个数{0}", sfclsTemp.Count));
                // Originals are deleted only after sfclsTemp is complete. A failed Delete is
                // logged but does not stop the loop or the method. If ArrFID[0] is 0, nothing is
                // deleted.
                for (int i = 1; i <= ArrFID[0]; i++)
                {
                    if (!(sfClsDLTB.Delete(ArrFID[i])))
                    {
                        DebugTool.yDebugStr(string.Format("删除图元[{0}]失败", ArrFID[i]));
                    }
                }
                // The merged result is appended to the target. Both temporary layers are released
                // before bCopied is tested, so they are freed whether the copy succeeds or fails.
                Boolean bCopied = BaseClsOper.bridadorClsCopy(sfClsDLTB, sfclsTemp, "", false, false);
                BaseClsOper.bridadorFreeTempCls(frshpcls, null);
                BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);
                if (!bCopied)
                {
                    DebugTool.yDebugStr("拷贝失败");
                    return false;
                }
                return true;
            }
            else
            {
                // Whole-layer path: there is no second temporary layer, the entire target is
                // clipped, and the target is later cleared and refilled from sfclsTemp.
                DebugTool.yDebugStr("bridadorOpenTempClsFromCls End");
                //以新的shpcls叠加运算
                if (bUseSP)
                {
                    DebugTool.yDebugStr("缓冲结果外裁地类图斑(提速分批次版)");
                    //以新的shpcls叠加运算
                    MapGIS.Analysis.SpatialAnalysis.SPOverlayOption pSPOverlayOption = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
                    pSPOverlayOption.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.Union;
                    pSPOverlayOption.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.JoinTable;
                    pSPOverlayOption.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.JoinFeatItemInfo;
                    MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis pSpatialAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
                    pSpatialAnalysis.ShowBar = false;
                    // Unlike the filtered path, the full sfClsDLTB is the clip input here, so
                    // sfclsTemp ends up holding a replacement for the entire layer.
                    pSpatialAnalysis.SP_Clip(sfClsDLTB, sfclsBuff, sfclsTemp, pSPOverlayOption);
                    pSPOverlayOption.Dispose();
                    pSpatialAnalysis.Dispose();
                }
                else
                {
                    DebugTool.yDebugStr("缓冲结果外裁地类图斑");
                    //以新的shpcls叠加运算
                    MapGIS.Analysis.SpatialAnalysis.OverlayOption pOverlayOption = new MapGIS.Analysis.SpatialAnalysis.OverlayOption();
                    pOverlayOption.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.Union;
                    pOverlayOption.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.JoinTable;
                    pOverlayOption.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.JoinFeatItemInfo;
                    pOverlayOption.CleanNode = false;
                    pOverlayOption.ValidReg = false;
                    pOverlayOption.LabelPnt = true;
                    MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis pSpatialAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
                    pSpatialAnalysis.Tolerance = 0.0001;
                    pSpatialAnalysis.ShowBar = false;
                    pSpatialAnalysis.Clip(sfClsDLTB, sfclsBuff, sfclsTemp, pOverlayOption);
                    pOverlayOption.Dispose();
                    pSpatialAnalysis.Dispose();

                }
                // 外裁地类图斑


                //获得字段序号
                int iFromStateIdx = BaseFldOper.bridadorGetFieldNo(sfclsBuff, "FROM_STATEID", false);
                int iToStateIdx = BaseFldOper.bridadorGetFieldNo(sfclsBuff, "TO_STATEID", false);
                if (iFromStateIdx < 0)
                {
                    //没有该字段就增加
                    iFromStateIdx = BaseFldOper.bridadorAppendFld(sfclsBuff, "FROM_STATEID",
                        MapGIS.GeoObjects.Att.FieldType.Text,
                        1, 10, 0, null, 0);
                }
                if (iToStateIdx < 0)
                {
                    //没有该字段就增加
                    iToStateIdx = BaseFldOper.bridadorAppendFld(sfclsBuff, "TO_STATEID",
                        MapGIS.GeoObjects.Att.FieldType.Text,
                        1, 10, 0, null, 100000000);
                }
                //赋值，FROM_STATEID赋'0',TO_STATEID赋100000000
                SurveyAttOper.bridadorSFClsAttSetBat(sfclsBuff, (short)iFromStateIdx, "0");
                SurveyAttOper.bridadorSFClsAttSetBat(sfclsBuff, (short)iToStateIdx, "100000000");
                // 缓冲结果赋值


                DebugTool.yDebugStr("拷贝缓冲结果");
                DebugTool.yDebugStr(string.Format("裁剪结果个数{0}", sfclsTemp.Count));
                DebugTool.yDebugStr(string.Format("缓冲结果个数{0}", sfclsBuff.Count));

                //拷贝回地类图斑
                if (!BaseClsOper.bridadorClsCopy(sfclsTemp, sfclsBuff, "", false, false))
                {
                    DebugTool.yDebugStr("拷贝失败");
                    BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);
                    return false;
                }
                DebugTool.yDebugStr(string.Format("拷贝后结果个数{0}", sfclsTemp.Count));

                DebugTool.yDebugStr("拷贝叠加结果到地类图斑");
                //清空原有图层
                if (!sfClsDLTB.Clear())
                {
                    // 失败后，释放临时变量

                    BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);

                    Environment.SetEnvironmentVariable("ThreadStatus", "清空地类图斑失败");
                    DebugTool.yDebugStr("清空地类图斑失败");
                    return false;
                }
                //拷贝
                if (!BaseClsOper.bridadorClsCopy(sfClsDLTB, sfclsTemp, "", false, false))
                {
                    DebugTool.yDebugStr("拷贝失败");
                    BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);
                    return false;
                }

                BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);

                DebugTool.yDebugStr("导入完成");
                // Only this path sets ThreadStatus on success. The filtered path returns without
                // touching it.
                Environment.SetEnvironmentVariable("ThreadStatus", "导入完成");
                return true;
            }
        }

        /// <summary>
        /// 计算差异图斑数据
        /// </summary>
        /// <param name="sfClsDLTB">处理后的土地利用现状数据目标图层</param>
        /// <param name="sfclsBuff">缓冲区上传后图层</param>
        /// <returns>计算是否成功</returns>
        public Boolean CoverFieldDataToDLTB(SFeatureCls sfClsDLTB, SFeatureCls sfclsBuff,
            bool bUseSP = false, bool bModifyLegend = false, bool bFilter = true)
        {
            // Same flow as CoverAppendToDLTB3. The difference is that features are copied into the
            // temporary layer with the instance bridadorClsCopy, which maps fields between source
            // and target.
            if (sfClsDLTB == null || sfclsBuff == null)
            {
                return false;
            }
            if (sfclsBuff.Count <= 0)
            {
                return false;
            }
            DataBase db = null;
            DebugTool.yDebugStr("bridadorOpenTempClsFromCls Start");
            IVectorCls shpclsTemp = BaseClsOper.bridadorOpenTempClsFromCls(sfClsDLTB, ref db);
            if (shpclsTemp == null)
            {
                return false;
            }
            SFeatureCls sfclsTemp = (SFeatureCls)shpclsTemp;

            if (sfClsDLTB.Range == null)
            {
                sfClsDLTB.CalRange();
            }
            if (sfclsBuff.Range == null)
            {
                sfclsBuff.CalRange();
            }
            Boolean bFilterDlBuf = false;

            double buffSize = (sfclsBuff.Range.XMax - sfclsBuff.Range.XMin) * (sfclsBuff.Range.YMax - sfclsBuff.Range.YMin);
            double dlRangeWidth = 0;
            double dlRangeHeight = 0;

            if (sfClsDLTB.Range != null)
            {
                dlRangeWidth = sfClsDLTB.Range.XMax - sfClsDLTB.Range.XMin;
                dlRangeHeight = sfClsDLTB.Range.YMax - sfClsDLTB.Range.YMin;
            }
            if (buffSize * 20 < dlRangeWidth * dlRangeHeight)
            {
                bFilterDlBuf = true;
            }
            if (!bFilter)
            {
                bFilterDlBuf = false;
            }
            // The filtered path mirrors CoverAppendToDLTB3, including the ArrFID layout and the
            // deletion of the original features after the merge.
            if (bFilterDlBuf)
            {
                shpclsTemp = BaseClsOper.bridadorOpenTempClsFromCls(sfClsDLTB, ref db);
                if (shpclsTemp == null)
                {
                    BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);
                    return false;
                }
                SFeatureCls frshpcls = (SFeatureCls)shpclsTemp;
                long[] ArrFID = new long[sfClsDLTB.Count + 2];
                // The selected features and their IDs come from the same native call as in
                // CoverAppendToDLTB3, with identical arguments.
                Bridador.MGBaseSurvey.SurveyAnalyOper.bridadorFilterAndCopy(sfClsDLTB.Handle, frshpcls.Handle, sfclsBuff.Handle, "", "", 1, 0.0001, ArrFID);
                if (bUseSP)
                {
                    DebugTool.yDebugStr("缓冲结果外裁地类图斑(提速分批次版)");
                    //以新的shpcls叠加运算
                    MapGIS.Analysis.SpatialAnalysis.SPOverlayOption pSPOverlayOption = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
                    pSPOverlayOption.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.Union;
                    pSPOverlayOption.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.JoinTable;
                    pSPOverlayOption.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.JoinFeatItemInfo;
                    MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis pSpatialAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
                    pSpatialAnalysis.ShowBar = false;
                    pSpatialAnalysis.SP_Clip(frshpcls, sfclsBuff, sfclsTemp, pSPOverlayOption);
                    pSPOverlayOption.Dispose();
                    pSpatialAnalysis.Dispose();
                }
                else
                {
                    DebugTool.yDebugStr("缓冲结果外裁地类图斑");
                    //以新的shpcls叠加运算
                    MapGIS.Analysis.SpatialAnalysis.OverlayOption pOverlayOption = new MapGIS.Analysis.SpatialAnalysis.OverlayOption();
                    pOverlayOption.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.Union;
                    pOverlayOption.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.JoinTable;
                    pOverlayOption.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.JoinFeatItemInfo;
                    pOverlayOption.CleanNode = false;
                    pOverlayOption.ValidReg = false;
                    pOverlayOption.LabelPnt = true;
                    MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis pSpatialAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
                    pSpatialAnalysis.Tolerance = 0.0001;
                    pSpatialAnalysis.ShowBar = false;
                    pSpatialAnalysis.Clip(frshpcls, sfclsBuff, sfclsTemp, pOverlayOption);
                    pOverlayOption.Dispose();
                    pSpatialAnalysis.Dispose();
                }
                // 外裁地类图斑

                //获得字段序号
                int iFromStateIdx = BaseFldOper.bridadorGetFieldNo(sfclsBuff, "FROM_STATEID", false);
                int iToStateIdx = BaseFldOper.bridadorGetFieldNo(sfclsBuff, "TO_STATEID", false);
                if (iFromStateIdx < 0)
                {
                    //没有该字段就增加
                    iFromStateIdx = BaseFldOper.bridadorAppendFld(sfclsBuff, "FROM_STATEID",
                        MapGIS.GeoObjects.Att.FieldType.Text,
                        1, 10, 0, null, 0);
                }
                if (iToStateIdx < 0)
                {
                    //没有该字段就增加
                    iToStateIdx = BaseFldOper.bridadorAppendFld(sfclsBuff, "TO_STATEID",
                        MapGIS.GeoObjects.Att.FieldType.Text,
                        1, 10, 0, null, 100000000);
                }
                //赋值，FROM_STATEID赋'0',TO_STATEID赋100000000
                SurveyAttOper.bridadorSFClsAttSetBat(sfclsBuff, (short)iFromStateIdx, "0");
                SurveyAttOper.bridadorSFClsAttSetBat(sfclsBuff, (short)iToStateIdx, "100000000");
                // 缓冲结果赋值

                DebugTool.yDebugStr("拷贝缓冲结果");
                DebugTool.yDebugStr(string.Format("裁剪结果个数{0}", sfclsTemp.Count));
                DebugTool.yDebugStr(string.Format("缓冲结果个数{0}", sfclsBuff.Count));

                //拷贝回地类图斑
                if (!bridadorClsCopy(sfclsTemp, sfclsBuff, "", false, false))
                {
                    DebugTool.yDebugStr("拷贝失败");
                    BaseClsOper.bridadorFreeTempCls(frshpcls, null);
                    BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);
                    return false;
                }
                DebugTool.yDebugStr(string.Format("拷贝后结果个数{0}", sfclsTemp.Count));
                for (int i = 1; i <= ArrFID[0]; i++)
                {
                    if (!(sfClsDLTB.Delete(ArrFID[i])))
                    {
                        DebugTool.yDebugStr(string.Format("删除图元[{0}]失败", ArrFID[i]));
                    }
                }
                // The final write-back still uses the BaseClsOper copy, because sfclsTemp was
                // built from the target and its field layout already matches.
                Boolean bCopied = BaseClsOper.bridadorClsCopy(sfClsDLTB, sfclsTemp, "", false, false);
                BaseClsOper.bridadorFreeTempCls(frshpcls, null);
                BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);
                if (!bCopied)
                {
                    DebugTool.yDebugStr("拷贝失败");
                    return false;
                }
                return true;
            }
            else
            {
                DebugTool.yDebugStr("bridadorOpenTempClsFromCls End");
                //以新的shpcls叠加运算
                if (bUseSP)
                {
                    DebugTool.yDebugStr("缓冲结果外裁地类图斑(提速分批次版)");
                    //以新的shpcls叠加运算
                    MapGIS.Analysis.SpatialAnalysis.SPOverlayOption pSPOverlayOption = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
                    pSPOverlayOption.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.Union;
                    pSPOverlayOption.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.JoinTable;
                    pSPOverlayOption.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.JoinFeatItemInfo;
                    MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis pSpatialAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
                    pSpatialAnalysis.ShowBar = false;
                    pSpatialAnalysis.SP_Clip(sfClsDLTB, sfclsBuff, sfclsTemp, pSPOverlayOption);
                    pSPOverlayOption.Dispose();
                    pSpatialAnalysis.Dispose();
                }
                else
                {
                    DebugTool.yDebugStr("缓冲结果外裁地类图斑");
                    //以新的shpcls叠加运算
                    MapGIS.Analysis.SpatialAnalysis.OverlayOption pOverlayOption = new MapGIS.Analysis.SpatialAnalysis.OverlayOption();
                    pOverlayOption.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.Union;
                    pOverlayOption.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.JoinTable;
                    pOverlayOption.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.JoinFeatItemInfo;
                    pOverlayOption.CleanNode = false;
                    pOverlayOption.ValidReg = false;
                    pOverlayOption.LabelPnt = true;
                    MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis pSpatialAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
                    pSpatialAnalysis.Tolerance = 0.0001;
                    pSpatialAnalysis.ShowBar = false;
                    pSpatialAnalysis.Clip(sfClsDLTB, sfclsBuff, sfclsTemp, pOverlayOption);
                    pOverlayOption.Dispose();
                    pSpatialAnalysis.Dispose();
                }
                // 外裁地类图斑


                //获得字段序号
                int iFromStateIdx = BaseFldOper.bridadorGetFieldNo(sfclsBuff, "FROM_STATEID", false);
                int iToStateIdx = BaseFldOper.bridadorGetFieldNo(sfclsBuff, "TO_STATEID", false);
                if (iFromStateIdx < 0)
                {
                    //没有该字段就增加
                    iFromStateIdx = BaseFldOper.bridadorAppendFld(sfclsBuff, "FROM_STATEID",
                        MapGIS.GeoObjects.Att.FieldType.Text,
                        1, 10, 0, null, 0);
                }
                if (iToStateIdx < 0)
                {
                    //没有该字段就增加
                    iToStateIdx = BaseFldOper.bridadorAppendFld(sfclsBuff, "TO_STATEID",
                        MapGIS.GeoObjects.Att.FieldType.Text,
                        1, 10, 0, null, 100000000);
                }
                //赋值，FROM_STATEID赋'0',TO_STATEID赋100000000
                SurveyAttOper.bridadorSFClsAttSetBat(sfclsBuff, (short)iFromStateIdx, "0");
                SurveyAttOper.bridadorSFClsAttSetBat(sfclsBuff, (short)iToStateIdx, "100000000");
                // 缓冲结果赋值


                DebugTool.yDebugStr("拷贝缓冲结果");
                DebugTool.yDebugStr(string.Format("裁剪结果个数{0}", sfclsTemp.Count));
                DebugTool.yDebugStr(string.Format("缓冲结果个数{0}", sfclsBuff.Count));

                //拷贝回地类图斑
                if (!bridadorClsCopy(sfclsTemp, sfclsBuff, "", false, false))
                {
                    DebugTool.yDebugStr("拷贝失败");
                    BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);
                    return false;
                }
                DebugTool.yDebugStr(string.Format("拷贝后结果个数{0}", sfclsTemp.Count));

                DebugTool.yDebugStr("拷贝叠加结果到地类图斑");
                //清空原有图层
                if (!sfClsDLTB.Clear())
                {
                    // 失败后，释放临时变量

                    BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);

                    Environment.SetEnvironmentVariable("ThreadStatus", "清空地类图斑失败");
                    DebugTool.yDebugStr("清空地类图斑失败");
                    return false;
                }
                //拷贝
                if (!BaseClsOper.bridadorClsCopy(sfClsDLTB, sfclsTemp, "", false, false))
                {
                    DebugTool.yDebugStr("拷贝失败");
                    BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);
                    return false;
                }

                BaseClsOper.bridadorFreeTempCls(sfclsTemp, db);

                DebugTool.yDebugStr("导入完成");
                Environment.SetEnvironmentVariable("ThreadStatus", "导入完成");
                return true;
            }
        }


        /// <summary>
        /// 
        /// 拷贝图层内容(支持属性内容导入到目标图层)
        /// </summary>
        /// <param name="sfClsTo">目标图层</param>
        /// <param name="sfClsFrom">源图层</param>
        /// <param name="strExp">S属性查询条件</param>
        /// <param name="bClear">是否清空原有数据</param>
        /// <param name="bAppendFld">是否追加字段</param>
        /// <returns>拷贝成功标志</returns>
        public Boolean bridadorClsCopy(SFeatureCls sfClsTo, SFeatureCls sfClsFrom, string strExp = null,
            bool bClear = true, Boolean bAppendFld = true)
        {
            // Null layers or layers of different ClsType are rejected before any temporary layer
            // is created.
            if (sfClsTo == null || sfClsFrom == null)
            {
                return false;
            }
            if (sfClsTo.ClsType != sfClsFrom.ClsType)
            {
                return false;
            }
            //查询符合条件的数据到临时图层
            IVectorCls tmpShpCls = BaseClsOper.bridadorGetTempClsFromCls(sfClsFrom, strExp);
            if (tmpShpCls == null)
            {
                return false;
            }
            // The import below needs an SFeatureCls, so a temporary layer of any other type ends
            // the copy with false.
            SFeatureCls sfClsTmpExp = tmpShpCls as SFeatureCls;
            if (sfClsTmpExp == null)
            {
                return false;
            }

            //源图层字段带值
            Fields fldsFrom = sfClsFrom.Fields;
            //目标图层字段
            Fields fldsTo = sfClsTo.Fields;

            // This builds the table that maps target fields to source fields.
            // bridadorClsMapImportEx uses it to carry attribute values across even when field
            // order differs.
            System.Collections.Hashtable htbShp2Target = BaseFldOper.GetRelation(fldsTo, fldsFrom, false);

            // bClear and bAppendFld are passed straight to bridadorClsMapImportEx together with
            // the field relation table. The callers in this file pass false for both.
            Boolean bClsCopy = bridadorClsMapImportEx(sfClsTo, sfClsTmpExp, htbShp2Target, bClear, bAppendFld);
            // The temporary layer is closed after the import whatever its result, and the import
            // result is then returned unchanged.
            tmpShpCls.Close();

            return bClsCopy;
        }
    }    
}
