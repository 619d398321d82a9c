/*
 * Repairs polylines whose first or last segment is shorter than a tolerance, computes a radius
 * field for scattered-feature polygons from their area, and overlays an import-area class onto a
 * land-parcel class. RepairShotLine first runs DelOverlapCoordinate, then asks CalRepairDot for a
 * replacement vertex at each end, and splits each short end off as its own two-point line. The two
 * CoverAppendToDLTB variants follow the same order: cut the parcels with the import area into a
 * temporary class, copy the import features into that result, then copy the result back into the
 * parcel class. All instance methods read the shared m_para flags for logging; IsFldExist also
 * writes to m_logPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoObjects.Geometry;
using Bridador.MGBaseSurvey;
using MapGIS.GeoDataBase;
using Bridador.BaseOper;
using MapGIS.GeoObjects.Att;
using Bridador.BaseGisOper;
using MapGIS.Analysis.SpatialAnalysis;

namespace Bridador.Survey
{
    public partial class CvtXwAndLwOper
    {
        /// <summary>
        /// 判断图层字段是否存在
        /// </summary>
        /// <param name="iFldNo">字段序号</param>
        /// <param name="strLyrName">图层名称</param>
        /// <param name="strFldName">字段名称</param>
        /// <returns>是否存在</returns>
        private bool IsFldExist(int iFldNo, String strLyrName, String strFldName)
        {
            // A negative field number is how the field lookups used elsewhere in this class report
            // a missing field, so the caller passes a lookup result straight in and the message
            // names both the layer and the field.
            if (iFldNo < 0)
            {
                string mes = string.Format("[{0}]图层,缺少[{1}字段]", strLyrName, strFldName);
                DebugTool.yDebugStrTime(mes);
                // Setting the variable without a target changes it only for this process, so it
                // serves as an in-process status text that later calls overwrite.
                Environment.SetEnvironmentVariable("ThreadStatus", mes);
                if (m_para.bWriteLog == true)
                {
                    DebugLog.AddLogByFullPath(mes, m_logPath, true);
                }
                return false;
            }
            return true;
        }
       /// <summary>
       /// 修补小折线
       /// </summary>
       /// <param name="varline"></param>
       /// <param name="dShortLineEsp"></param>
       /// <returns></returns>
        public GeoLines RepairShotLine(GeoVarLine varline, double dShortLineEsp)
        {
            // The start time is only used by the timing log at the end, and the early returns skip
            // that log.
            DateTime dtStart = DateTime.Now;
            // Coincident vertices are removed first; otherwise a zero-length end segment would
            // reach CalRepairDot, which rejects segments under 0.0001 and so would leave that end
            // unrepaired.
            varline = DelOverlapCoordinate(varline);//删除重合点  
            GeoLines multiLine = new GeoLines();
            // With fewer than three points there is no third point to take a direction from, so
            // the line is returned whole as the only member; a null line is appended as null.
            if (varline == null || varline.DotNum < 3)
            {
                multiLine.Append(varline);
                return multiLine;
            }
            Dots dots2d = varline.Get2Dots();//获取二维节点
            if(dots2d == null)
            {
                Dots3D dots3d = varline.Get3Dots();//获取三维节点
                if(dots3d != null)
                {
                    // A line that offers only 3D points is flattened here so both ends can be
                    // tested in the plane.
                    BaseGeometryOper.Convert3DTo2D(dots3d, out dots2d);//三维转二维
                }
            }
            // If no points can be read, the line cannot be split and is returned unchanged.
            if ( dots2d == null)
            {
                multiLine.Append(varline);
                return multiLine;
            }
            Dot dot0, dot1, dot2;
            dot0 = dots2d.GetItem(dots2d.Count - 1);//最后点
            dot1 = dots2d.GetItem(dots2d.Count - 2);//倒数第二点
            dot2 = dots2d.GetItem(dots2d.Count - 3);//倒数第三点
            // Tail case, e.g. dShortLineEsp 0.5 and a last segment 0.2 long: the repair vertex is
            // built from the last three points, the piece from the repair vertex to the last point
            // becomes the first member, and the last point is dropped, so the remainder ends at
            // the old second-last point.
            if (BaseGeometryOper.DistanceOf2Pnt(dot0, dot1) < dShortLineEsp)
            {
                Dot repairDot = CalRepairDot(dot0, dot1, dot2);
                if (repairDot != null)
                {
                    Dots dots = new Dots();
                    dots.Append(repairDot);
                    dots.Append(dot0);
                    GeoVarLine varline2 = new GeoVarLine(dots);
                    multiLine.Append(varline2);
                    // When CalRepairDot returns null, nothing is split off and the point list
                    // keeps its last point.
                    dots2d.Remove(dots2d.Count - 1);//移除最后点
                }
            }
            // A three-point line that lost its tail point has only two points left, too few for
            // the head test, so the remainder is returned at once; it is built from the 2D list,
            // so no Z values survive.
            if(dots2d.Count < 3)
            {
                GeoVarLine varline2 = new GeoVarLine(dots2d);
                multiLine.Append(varline2);
                return multiLine;
            }
            //头点分析
            dot0 = dots2d.GetItem(0);//第一点
            dot1 = dots2d.GetItem(1);//第二点
            dot2 = dots2d.GetItem(2);//第三点
            if (BaseGeometryOper.DistanceOf2Pnt(dot0, dot1) < dShortLineEsp)
            {
                Dot repairDot = CalRepairDot(dot0, dot1, dot2);
                if (repairDot != null)
                {
                    // The head piece runs from the first point to the repair vertex, the reverse
                    // direction of the tail piece's construction, so each piece keeps the original
                    // line's start-to-end direction.
                    Dots dots = new Dots();
                    dots.Append(dot0);
                    dots.Append(repairDot);
                    GeoVarLine varline2 = new GeoVarLine(dots);
                    multiLine.Append(varline2);
                    dots2d.Remove(0);//移除第一个点
                }
            }
            // The remainder is always the last member, even when neither end was repaired, in
            // which case it is the whole 2D point list.
            GeoVarLine varlineLeft = new GeoVarLine(dots2d);
            multiLine.Append(varlineLeft);
            if(m_para.bDetailDebug == true)
            {
                DateTime dtEnd = DateTime.Now;
                TimeSpan ts = dtEnd - dtStart;
                DebugTool.yDebugStrTime(string.Format("RepairShotLine 耗时:{0}ms", ts.TotalMilliseconds));
            }
            return multiLine;
        }
        /// <summary>
        /// 删除重合坐标
        /// </summary>
        /// <param name="varline"></param>
        /// <returns></returns>
        public static GeoVarLine DelOverlapCoordinate(GeoVarLine varline)
        {
            if (varline == null) return varline;
            // The 3D list is used for the comparison; Z values are never compared.
            Dots3D dots3d = varline.Get3Dots();
            // A line that holds only 2D points gives no 3D points; its 2D points are read instead.
            if (dots3d == null)
            {
                Dots dots2d = varline.Get2Dots();
                if (dots2d == null) return varline;
                dots3d = new Dots3D();
                for (int i = 0; i < dots2d.Count; i++)
                {
                    dots3d.Append(new Dot3D(dots2d.GetItem(i).X, dots2d.GetItem(i).Y, 0));
                }
            }
            // Two points count as coincident when they differ by less than 0.001 in X and,
            // separately, in Y.
            double dUor = 0.001;
            int count = 0;
            count = dots3d.Count;
            // Lines with three or fewer points are returned untouched, even if they contain
            // duplicate points.
            if (count <= 3)
            {
                return varline;
            }
            Dots3D dots_new = new Dots3D();
            Dot3D dot0 = dots3d.GetItem(0);
            dots_new.Append(dot0);
            // Each point is compared with its predecessor in the input, not with the last kept
            // point; for X values 0, 0.0008 and 0.0016 with equal Y, both later points are dropped
            // although the third lies 0.0016 from the kept first point.
            for (int i = 1; i < count; i ++)
            {
                 dot0 = dots3d.GetItem(i - 1);
                Dot3D dot1 = dots3d.GetItem(i);
                if (Math.Abs(dot0.X - dot1.X) < dUor && Math.Abs(dot0.Y - dot1.Y) < dUor)
                {
                    continue;
                }
                dots_new.Append(dot1);
            }
            // The returned line is always a new 3D line, whose Z values come from the input or are
            // 0 for a 2D input.
            GeoVarLine varline_ret = new GeoVarLine(dots_new);
            return varline_ret;
        }
        /// <summary>
        /// 计算修补点
        /// </summary>
        /// <param name="dot0"></param>
        /// <param name="dot1"></param>
        /// <param name="dot2"></param>
        /// <returns></returns>
        static Dot CalRepairDot(Dot dot0, Dot dot1, Dot dot2)
        {
            // A null result tells RepairShotLine to leave that end of the line unsplit.
            if (dot0 == null || dot1 == null || dot2 == null)
            {
                return null;//异常
            }
            // A zero-length end segment or a zero-length neighbouring segment gives no usable
            // direction, so no repair vertex is computed.
            if (BaseGeometryOper.DistanceOf2Pnt(dot0, dot1) < 0.0001)
            {
                return null;//特殊情况
            }
            if (BaseGeometryOper.DistanceOf2Pnt(dot1, dot2) < 0.0001)
            {
                return null;//特殊情况
            }
            Dot dot_vect = null;//辅助点
            // GetAVectDot fills dot_vect from the three points; only its offset from dot1 is used
            // below.
            BaseGeometryOper.GetAVectDot(dot1, dot2, dot0, ref dot_vect);
            //B点平行于缺省方向辅助线上某点(垂足)
            if (BaseGeometryOper.DistanceOf2Pnt(dot0, dot_vect) < 0.0001)
            {
                return null;//特殊情况
            }
            // The repair vertex is dot0 shifted by the vector from dot_vect to dot1, stretched by
            // 1.0001; for dot0 (10,10), dot1 (12,10) and dot_vect (11,10) it is (11.0001,10).
            Dot dot_repiar = new Dot(dot0.X + (dot1.X - dot_vect.X) * 1.0001, dot0.Y + (dot1.Y - dot_vect.Y) * 1.0001);
            return dot_repiar;
        }
        /// <summary>
        /// 计算零星地物半径
        /// </summary>
        /// <param name="sfclsLXDW"></param>
        /// <returns></returns>
        bool CalLxdwRadius(SFeatureCls sfclsLXDW)
        {
            if(sfclsLXDW == null)
            {
                return false;
            }
            //添加字段
            BaseFldOper.bridadorAppendFld(sfclsLXDW, FLDNAME_LXDW_RADIUS, FieldType.FldDouble, 1, 10, 2, null, null);
            int iRadiusFldNo = BaseFldOper.bridadorGetFieldNo(sfclsLXDW, FLDNAME_LXDW_RADIUS);
            // The area field is looked up as "MJ" first, then under the fallback name, but the
            // error message names only "MJ".
            int iAreaFldNo = BaseFldOper.bridadorGetFieldNo(sfclsLXDW, "MJ");
            if (iAreaFldNo < 0)
            {
                iAreaFldNo = BaseFldOper.bridadorGetFieldNo(sfclsLXDW, "零星地物面积");
            }
            if (iAreaFldNo < 0)
            {
                DebugTool.yDebugStr("零星地物不存在'MJ'字段 ");
                return false;
            }
            if (iRadiusFldNo < 0)
            {
                DebugTool.yDebugStr(string.Format("零星地物不存在'{0}'字段", FLDNAME_LXDW_RADIUS));
                return false;
            }
            QueryDef queryDef = new QueryDef();
            // An update cursor is requested because each record's attributes are written back
            // inside the loop.
            queryDef.CursorType = SetCursorType.UpdateCursor;
            RecordSet recordSet = sfclsLXDW.Select(queryDef);
            // A null record set is treated as having nothing to update and reported as success.
            if (recordSet == null)
            {
                return true;
            }
            Record lyrRd = null;
            long ID = 0;
            recordSet.MoveFirst();
            while (!recordSet.IsBOF && !recordSet.IsEOF)
            {
                ID = recordSet.CurrentID;
                lyrRd = recordSet.Att;
                // Records with a null area are skipped and keep their current radius value.
                object objArea = lyrRd.get_FldVal(iAreaFldNo);
                if (objArea == null)
                {
                    recordSet.MoveNext();
                    continue;
                }
                // The unboxing cast requires the area to be stored as a double; any other boxed
                // type throws InvalidCastException and ends the method.
                double dArea = (double)objArea;
                // This is the radius of a circle with the same area: an area of 314.16 gives
                // sqrt(100.0), about 10.0.
                double dRd = Math.Pow(dArea / Math.PI, 0.5);
                lyrRd.set_FldVal(iRadiusFldNo, dRd);
                sfclsLXDW.UpdateAtt(ID, lyrRd);
                recordSet.MoveNext();
            }
            return true;
        }
        /// <summary>
        /// 导入区叠加到地类图斑
        /// </summary>
        /// <param name="sfClsDLTB">待写入地类图斑</param>
        /// <param name="sfclsBuff">导入区要素类</param>
        /// <param name="sfClsXZQ">权属信息</param>
        /// <param name="bUseSP">使用加快的版本</param>
        /// <returns></returns>
        public bool CoverAppendToDLTB(SFeatureCls sfClsDLTB, SFeatureCls sfclsBuff, SFeatureCls sfClsXZQ,bool bUseSP = false)
        {
            // Order of steps: make a temporary class from the import area, pass it through
            // BreakRegByXZQ, cut the parcels with it into a second temporary class, add the import
            // features to that result, then copy the result into sfClsDLTB.
            if (sfClsDLTB == null || sfclsBuff == null)
            {
                return false;
            }
            DataBase db = null;
            // db receives a value from this call, but it is reassigned by the second
            // temporary-class call below.
            IVectorCls ivect_buff = BaseClsOper.bridadorOpenTempClsFromCls(sfclsBuff, out db);
            if (ivect_buff == null)
            {
                return false;
            }
            DebugTool.yDebugStr("根据行政区裁剪导入区");
            SFeatureCls sfClsBuffTemp = (SFeatureCls)ivect_buff;
            // sfClsBuffTemp is passed to BreakRegByXZQ together with sfclsBuff and sfClsXZQ, and
            // afterwards serves as the clip class and as the source of the first copy.
            if (BreakRegByXZQ(sfclsBuff, sfClsXZQ, sfClsBuffTemp, true) == false)
            {
                DebugTool.yDebugStr("根据行政区裁剪导入区失败");
                return false;
            }
        
            DebugTool.yDebugStr("bridadorOpenTempClsFromCls Start");
            // The clip result has the structure of sfClsDLTB, and db now holds this call's value,
            // which both frees below use.
            IVectorCls iVctClipResult = BaseClsOper.bridadorOpenTempClsFromCls(sfClsDLTB, out db);
            if (iVctClipResult == null)
            {
                return false;
            }
            SFeatureCls sfclsClipResult = (SFeatureCls)iVctClipResult;
            DebugTool.yDebugStr("bridadorOpenTempClsFromCls End");
            // Both branches make a Cut overlay that keeps the input attributes; only the slower
            // branch also sets the node-cleaning, region-validity and label-point options.
            if (bUseSP)
            {

                DebugTool.yDebugStr("缓冲结果外裁地类图斑(提速版)");
                SPOverlayOption spClipOption = new SPOverlayOption();
                spClipOption.OverlayType = OverlayType.Cut;
                spClipOption.AttOptType = OverlayAttOptType.Input;//属性输入
                spClipOption.InfoOptType = OverlayInfoOptType.OutputInputClass;//信息操作
                SpatialAnalysis spa = new SpatialAnalysis();
                spa.ShowBar = false;
                spa.SP_Clip(sfClsDLTB, sfClsBuffTemp, sfclsClipResult, spClipOption);

                if (spClipOption != null)
                {
                    spClipOption.Dispose();
                }
                if (spa != null)
                {
                    spa.Dispose();
                }
            }
            else
            {
                DebugTool.yDebugStr("缓冲结果外裁地类图斑");
                OverlayOption clipOption = new OverlayOption();
                clipOption.OverlayType = OverlayType.Cut;
                clipOption.AttOptType = OverlayAttOptType.Input;//属性输入
                clipOption.InfoOptType = OverlayInfoOptType.OutputInputClass;//信息操作
                clipOption.CleanNode = false;//是否进行节点清理 默认不清理
                clipOption.ValidReg = false;
                clipOption.LabelPnt = true;//可能为标志点形成新地物
                SpatialAnalysis spatialAnalysis = new SpatialAnalysis();
                spatialAnalysis.ShowBar = false;
                spatialAnalysis.Clip(sfClsDLTB, sfClsBuffTemp, sfclsClipResult, clipOption);
                if (clipOption != null)
                {
                    clipOption.Dispose();
                }
                if (spatialAnalysis != null)
                {
                    spatialAnalysis.Dispose();
                }
            }

            DebugTool.yDebugStr("拷贝缓冲结果");
            //将缓冲结果拷贝到导入区
            if (!BaseClsOper.bridadorClsCopy(iVctClipResult, sfClsBuffTemp, "", false))
            {
                DebugTool.yDebugStr("拷贝失败");
                BaseClsOper.bridadorFreeTempCls(iVctClipResult, db);
                BaseClsOper.bridadorFreeTempCls(sfClsBuffTemp, db);
                return false;
            }
           
            DebugTool.yDebugStr("拷贝叠加结果到地类图斑");
            //将叠加结果拷贝到最终地类图斑
            if (!BaseClsOper.bridadorClsCopy(sfClsDLTB, iVctClipResult, "", true, true))
            {
                DebugTool.yDebugStr("拷贝失败");
                BaseClsOper.bridadorFreeTempCls(iVctClipResult, db);
                BaseClsOper.bridadorFreeTempCls(sfClsBuffTemp, db);
                return false;
            }

            // Both temporary classes are freed on success, as on each copy failure.
            BaseClsOper.bridadorFreeTempCls(iVctClipResult, db);
            BaseClsOper.bridadorFreeTempCls(sfClsBuffTemp, db);

            DebugTool.yDebugStr("导入完成");
            Environment.SetEnvironmentVariable("ThreadStatus", "导入完成");
            return true;
        }

        /// <summary>
        /// 导入区叠加到地类图斑
        /// </summary>
        /// <param name="sfClsDLTB">待写入地类图斑</param>
        /// <param name="sfclsBuff">导入区要素类</param>
        /// <param name="bUseSP">使用加快的版本</param>
        /// <returns></returns>
        /// 导入时处理两种情况:
        /// 1) 导入区完全被图斑区域覆盖; 2) 导入区部分或全部与图斑区域相交但不被覆盖(导入区大于图斑区域)
        /// 在后一种情况下,先清空待更新的地类图斑,再将导入区数据拷贝到图斑中(导入区相交区域和不相交区域均会导入到图斑中)
        public bool CoverAppendToDLTB2(SFeatureCls sfClsDLTB, SFeatureCls sfclsBuff,bool bUseSP = false)
        {
            // This variant clips directly with sfclsBuff, with no split by XZQ, sets state fields
            // on sfclsBuff itself, and empties sfClsDLTB before the final copy.
            if (sfClsDLTB == null || sfclsBuff == null)
            {
                return false;
            }
            DataBase db = null;

            DebugTool.yDebugStrTime("bridadorOpenTempClsFromCls Start");
            // Only one temporary class is opened here, so each exit path after this point frees
            // just sfclsClipResult.
            IVectorCls iVctClipResult = BaseClsOper.bridadorOpenTempClsFromCls(sfClsDLTB, out db);
            if (iVctClipResult == null)
            {
                return false;
            }
            SFeatureCls sfclsClipResult = (SFeatureCls)iVctClipResult;
            DebugTool.yDebugStr("bridadorOpenTempClsFromCls End");


            //缓冲结果外裁地类图斑, 生成叠加后的图斑要素类临时文件(导入区相交区域和不相交区域)
            if (bUseSP)
            {

                DebugTool.yDebugStr("缓冲结果外裁地类图斑(提速分批次版)");
                SPOverlayOption spClipOption = new SPOverlayOption();
                spClipOption.OverlayType = OverlayType.Cut;
                spClipOption.AttOptType = OverlayAttOptType.Input;//属性输入
                spClipOption.InfoOptType = OverlayInfoOptType.OutputInputClass;//信息操作
                SpatialAnalysis spa = new SpatialAnalysis();
                spa.ShowBar = false;
                spa.SP_Clip(sfClsDLTB, sfclsBuff, sfclsClipResult, spClipOption);

                if (spClipOption != null)
                {
                    spClipOption.Dispose();
                }
                if (spa != null)
                {
                    spa.Dispose();
                }
            }
            else
            {
                DebugTool.yDebugStr("缓冲结果外裁地类图斑");
                OverlayOption clipOption = new OverlayOption();
                clipOption.OverlayType = OverlayType.Cut;
                clipOption.AttOptType = OverlayAttOptType.Input;//属性输入
                clipOption.InfoOptType = OverlayInfoOptType.OutputInputClass;//信息操作
                clipOption.CleanNode = false;//是否进行节点清理 默认不清理
                clipOption.ValidReg = false;
                clipOption.LabelPnt = true;//可能为标志点形成新地物

                SpatialAnalysis spatialAnalysis = new SpatialAnalysis();
                // The 0.0001 tolerance is set only in the slower branch; the SP branch uses the
                // overlay's own setting.
                spatialAnalysis.Tolerance = 0.0001;
                spatialAnalysis.ShowBar = false;
                spatialAnalysis.Clip(sfClsDLTB, sfclsBuff, sfclsClipResult,clipOption);
                if (clipOption != null)
                {
                    clipOption.Dispose();
                }
                if (spatialAnalysis != null)
                {
                    spatialAnalysis.Dispose();
                }
            }

            //修改导入区标识
            int iOldFieldID = BaseFldOper.bridadorGetFieldNo(sfclsBuff, "FROM_STATEID");
            int iNewFieldID = BaseFldOper.bridadorGetFieldNo(sfclsBuff, "TO_STATEID");
            if(iOldFieldID < 0)
            {
                iOldFieldID = BaseFldOper.bridadorAppendFld(sfclsBuff, "FROM_STATEID", FieldType.FldLong, 1, 10,0,null,0);
            }
            if (iNewFieldID < 0)
            {
                iNewFieldID = BaseFldOper.bridadorAppendFld(sfclsBuff, "TO_STATEID", FieldType.FldLong, 1, 10, 0, null, 100000000);
            }
            // The batch sets overwrite every record, so existing FROM_STATEID and TO_STATEID
            // values become 0 and 100000000 whether or not the fields were just added.
            SurveyAttOper.bridadorSFClsAttSetBat(sfclsBuff, (short)iOldFieldID, "0");
            SurveyAttOper.bridadorSFClsAttSetBat(sfclsBuff, (short)iNewFieldID, "100000000");

            //将缓冲结果拷贝到导入区
            DebugTool.yDebugStr("拷贝缓冲结果");
            // The two counts logged here, and the count after the copy, show how many features the
            // copy added to the clip result.
            DebugTool.yDebugStr(string.Format("裁剪结果个数{0}", sfclsClipResult.Count));
            DebugTool.yDebugStr(string.Format("缓冲结果个数{0}", sfclsBuff.Count));
            // A failed copy stops here, before the parcel layer is cleared, so the parcels are not
            // replaced by a result that lacks the import area.
            if (BaseClsOper.bridadorClsCopy(sfclsClipResult, sfclsBuff, "", false,false)  == false)
            {
                DebugTool.yDebugStr("拷贝失败");
                BaseClsOper.bridadorFreeTempCls(sfclsClipResult, db);
                return false;
            }
            DebugTool.yDebugStr(string.Format("拷贝后结果个数{0}", sfclsClipResult.Count));
            //拷贝前先清空待更新图斑
            DebugTool.yDebugStr("拷贝叠加结果到地类图斑");
            // Once the parcel class has been cleared, a failed final copy returns false and leaves
            // sfClsDLTB empty.
            if (!sfClsDLTB.Clear())
            {
                BaseClsOper.bridadorFreeTempCls(sfclsClipResult, db);
                Environment.SetEnvironmentVariable("ThreadStatus", "清空地类图斑失败");
                DebugTool.yDebugStr("清空地类图斑失败");
                return false;
            }
            
            //将叠加结果拷贝到最终地类图斑
            if (BaseClsOper.bridadorClsCopy(sfClsDLTB, sfclsClipResult, "", false, false) == false)
            {
                DebugTool.yDebugStr("拷贝失败");
                BaseClsOper.bridadorFreeTempCls(sfclsClipResult, db);
                return false;
            }

            BaseClsOper.bridadorFreeTempCls(sfclsClipResult, db);

            DebugTool.yDebugStrTime("导入完成");
            // The same completion text as in CoverAppendToDLTB is written to the process status
            // variable.
            Environment.SetEnvironmentVariable("ThreadStatus", "导入完成");
            return true;
        }
    }
}
