/*
 * Clips a polygon layer by a region layer and then copies attributes from the region that contains
 * each clipped piece onto that piece. Each public entry point follows the same sequence. It stores
 * both layers in fields and copies mpArea into a fresh mpArea0 column through BackUpmpArea. It
 * then clips into a temporary class (ExcuteInClip) and runs one attribute updater. Finally it
 * copies the temporary result back into the input layer, drops mpArea0 and frees the temporary
 * class. The updaters pick only records whose mpArea no longer matches mpArea0, so the backup must
 * happen before the clip. Each region is found from a piece's label point through a RegIndex built
 * on the region layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using MapGIS.GeoObjects;
using MapGIS.Desktop.UI.Controls;
using Bridador.MGBaseSurvey;
using MapGIS.Analysis.SpatialAnalysis;

namespace Bridador.Survey
{
    /// <summary>
    /// Holds a region layer name, a name for the layer being clipped, and two field name lists, all
    /// as plain public fields.
    /// </summary>
    public class ClipInfoCls
    {
        /// <summary>
        /// 区域图层名称
        /// </summary>
        public string strRegion = "";
        /// <summary>
        /// 被分割图层名称
        /// </summary>
        public string strIsClipedLyr = "";
        public List<string> lstFormFld = null;
        public List<string> lstToFld = null;
        public ClipInfoCls()
        {

        }
    }

    /// <summary>
    /// 用区域图层裁剪某个图层
    /// </summary>
    public class ClipForCrossRegionOper
    {
        /// <summary>
        /// Key names stored as static strings so other code can refer to the region layer, clipped
        /// layer and field-list settings by a shared name.
        /// </summary>
        public static string XMl_AttName_RegLyrName = "RegLyrName";
        public static string XMl_AttName_ClipLyrName = "ClipLyrName";
        public static string XMl_AttName_RegFlds = "RegFlds";
        public static string XMl_AttName_ClipFlds = "ClipFlds";
        /// <summary>
        /// 区域图层
        /// </summary>
        private SFeatureCls _sfClsRegion = null;
        /// <summary>
        /// 被裁剪图层
        /// </summary>
        private SFeatureCls _sfClsIsCliped = null;
        /// <summary>
        /// 是否更新政区
        /// </summary>
        private bool _bUpdateZL = true;
        /// <summary>
        /// 保存过度数据，便于可视化裁剪效果
        /// </summary>
        public bool bSaveOutClip = false;
        /// <summary>
        /// Parameterless; the layers are supplied to each ClipForCrossRegion call and kept in the
        /// private fields for the helper methods.
        /// </summary>
        public ClipForCrossRegionOper()
        {

        }

        /// <summary>
        /// 以指定的区域图层裁剪图元
        /// </summary>
        /// <param name="sfClsRegion">区域图层</param>
        /// <param name="sfClsIsCliped">被裁剪图层</param>
        /// <param name="bUpdateZL">是否更新政区</param>
        /// <returns></returns>
        public bool ClipForCrossRegion(SFeatureCls sfClsRegion, SFeatureCls sfClsIsCliped, bool bUpdateZL)
        {
            // Nothing is stored or created when either layer is missing, so the mpArea0 cleanup
            // below is not reached on this path.
            if (sfClsRegion == null || sfClsIsCliped == null)
            {
                return false;
            }
            _sfClsRegion = sfClsRegion;
            _sfClsIsCliped = sfClsIsCliped;
            // Only this overload sets _bUpdateZL; the other two leave whatever value an earlier
            // call stored, and only UpdateAtt reads it.
            _bUpdateZL = bUpdateZL;
            bool bRst = false;
            DataBase dataBase = null;
            IVectorCls ivTempCls = null;
            // The backup has to come first: mpArea0 is the baseline that the updaters compare with
            // the post-clip mpArea to find pieces the clip changed.
            bool bUpdate = BackUpmpArea();
            if (!bUpdate)
            {
                DebugTool.yDebugStr("备份mpArea到mpArea0失败");
            }
            else
            {
                // The temporary class is opened from the clipped layer and the out dataBase is
                // kept, because both are needed later to free it.
                ivTempCls = BaseClsOper.bridadorOpenTempClsFromCls(_sfClsIsCliped, out dataBase);//用于保存裁剪结果的简单要素类

                if (ivTempCls == null)
                {
                    DebugTool.yDebugStr("创建结果简单要素类失败");
                }
                else
                {
                    SFeatureCls sfClsTmp = ivTempCls as SFeatureCls;
                    if (sfClsTmp == null)
                    {
                        DebugTool.yDebugStr("转换结果简单要素类失败");
                    }
                    else
                    {
                        // Each stage runs only if the one before it succeeded; on any failure a
                        // message is logged and bRst stays false.
                        bool bClipRst = ExcuteInClip(sfClsTmp);
                        if (!bClipRst)
                        {
                            DebugTool.yDebugStr("区域图层裁剪被分割图层失败");
                        }
                        else
                        {
                            //维护之列属性表
                            bool bUpdateRst = UpdateAtt(sfClsTmp);
                            if (!bUpdateRst)
                            {
                                DebugTool.yDebugStr("维护裁剪结果属性失败");
                            }
                            else
                            {
                                //将结果拷贝到输入图层
                                if (!BaseClsOper.bridadorClsCopy(_sfClsIsCliped, sfClsTmp, null, true, true))
                                {
                                    DebugTool.yDebugStr("拷贝裁剪结果失败");
                                }
                                else
                                {
                                    bRst = true;
                                }
                            }
                        }
                    }
                }

            }
            //删除被裁剪图层中临时属性字段mpArea0
            Fields flds = _sfClsIsCliped.Fields;
            int index = flds.IndexOf("mpArea0");
            if (index >= 0)
            {
                flds.DeleteField(index);
                // The deletion is made on the Fields collection and only applied when that
                // collection is assigned back to the layer.
                _sfClsIsCliped.Fields = flds;
            }
            if (ivTempCls != null)
            {
                // The temporary class is freed on every path where it was opened.
                BaseClsOper.bridadorFreeTempCls(ivTempCls, dataBase);
            }
            return bRst;
        }

        /// <summary>
        /// 以指定的区域图层裁剪图元
        /// </summary>
        /// <param name="sfClsRegion">区域图层</param>
        /// <param name="sfClsIsCliped">被裁剪图层</param>
        /// <param name="lstFromFlds">两个图层的字段名1个字段对应,如果为null，则默认不需维护</param>
        /// <param name="lstToFlds">两个图层的字段名1个字段对应,如果为null，则默认不需维护</param>
        /// <returns></returns>
        public bool ClipForCrossRegion(SFeatureCls sfClsRegion, SFeatureCls sfClsIsCliped, List<string> lstFromFlds, List<string> lstToFlds)
        {
            // A count mismatch is rejected only when both lists are given; null lists get through
            // this check and are handled inside UpdateAttByFlds.
            if (sfClsRegion == null || sfClsIsCliped == null || (lstToFlds != null && lstFromFlds != null && lstFromFlds.Count != lstToFlds.Count))
            {
                return false;
            }
            _sfClsRegion = sfClsRegion;
            _sfClsIsCliped = sfClsIsCliped;
            bool bRst = false;
            DataBase dataBase = null;
            IVectorCls ivTempCls = null;
            bool bUpdate = BackUpmpArea();
            if (!bUpdate)
            {
                DebugTool.yDebugStr("备份mpArea到mpArea0失败");
            }
            else
            {
                // Same backup, temporary-class and clip sequence as the first overload; only the
                // attribute step differs.
                ivTempCls = BaseClsOper.bridadorOpenTempClsFromCls(_sfClsIsCliped, out dataBase);//用于保存裁剪结果的简单要素类

                if (ivTempCls == null)
                {
                    DebugTool.yDebugStr("创建结果简单要素类失败");
                }
                else
                {
                    SFeatureCls sfClsTmp = ivTempCls as SFeatureCls;
                    if (sfClsTmp == null)
                    {
                        DebugTool.yDebugStr("转换结果简单要素类失败");
                    }
                    else
                    {
                        bool bClipRst = ExcuteInClip(sfClsTmp);
                        if (!bClipRst)
                        {
                            DebugTool.yDebugStr("区域图层裁剪被分割图层失败");
                        }
                        else
                        {
                            //维护之列属性表
                            bool bUpdateRst = UpdateAttByFlds(sfClsTmp, lstFromFlds, lstToFlds);
                            if (!bUpdateRst)
                            {
                                DebugTool.yDebugStr("维护裁剪结果属性失败");
                            }
                            {
                                //将结果拷贝到输入图层
                                if (!BaseClsOper.bridadorClsCopy(_sfClsIsCliped, sfClsTmp, null, true, true))
                                {
                                    DebugTool.yDebugStr("拷贝裁剪结果失败");
                                }
                                else
                                {
                                    bRst = true;
                                }
                            }
                        }
                    }
                }

            }
            //删除被裁剪图层中临时属性字段mpArea0
            Fields flds = _sfClsIsCliped.Fields;
            int index = flds.IndexOf("mpArea0");
            if (index >= 0)
            {
                flds.DeleteField(index);
                _sfClsIsCliped.Fields = flds;
            }
            if (ivTempCls != null)
            {
                BaseClsOper.bridadorFreeTempCls(ivTempCls, dataBase);
            }
            return bRst;
        }


        /// <summary>
        /// 用城镇村界成果库图层裁剪某个图层
        /// </summary>
        /// <param name="sfClsCzc">城镇村界图层</param>
        /// <param name="sfClsDltb">待裁剪的地类图斑图层</param>
        /// <returns></returns>
        public bool ClipForCrossRegionByCZC(SFeatureCls sfClsCzc, SFeatureCls sfClsDltb)
        {
            // Fixed to city-town-village attributes: the region layer is the 城镇村 boundary layer
            // and the clipped layer holds the 地类图斑 features.
            if ((sfClsCzc == null || sfClsDltb == null))
            {
                return false;
            }

            _sfClsRegion = sfClsCzc;
            _sfClsIsCliped = sfClsDltb;
            bool bRst = false;
            DataBase dataBase = null;
            IVectorCls ivTempCls = null;
            // Uses the same mpArea backup so UpdateCzcAtt can find the pieces whose area changed.
            bool bUpdate = BackUpmpArea();
            if (!bUpdate)
            {
                DebugTool.yDebugStr("备份mpArea到mpArea0失败");
            }
            else
            {
                ivTempCls = BaseClsOper.bridadorOpenTempClsFromCls(_sfClsIsCliped, out dataBase);//用于保存裁剪结果的简单要素类

                if (ivTempCls == null)
                {
                    DebugTool.yDebugStr("创建结果简单要素类失败");
                }
                else
                {
                    SFeatureCls sfClsTmp = ivTempCls as SFeatureCls;
                    if (sfClsTmp == null)
                    {
                        DebugTool.yDebugStr("转换结果简单要素类失败");
                    }
                    else
                    {
                        bool bClipRst = ExcuteInClip(sfClsTmp);
                        if (!bClipRst)
                        {
                            DebugTool.yDebugStr("区域图层裁剪被分割图层失败");
                        }
                        else
                        {
                            //维护之列属性表
                            bool bUpdateRst = UpdateCzcAtt(sfClsTmp);

                            if (!bUpdateRst)
                            {
                                DebugTool.yDebugStr("维护裁剪结果属性失败");
                            }
                            else
                            {
                                //将结果拷贝到输入图层
                                if (!BaseClsOper.bridadorClsCopy(_sfClsIsCliped, sfClsTmp, null, true, true))
                                {
                                    DebugTool.yDebugStr("拷贝裁剪结果失败");
                                }
                                else
                                {
                                    bRst = true;
                                }
                            }
                        }
                    }
                }

            }
            //删除被裁剪图层中临时属性字段mpArea0
            Fields flds = _sfClsIsCliped.Fields;
            // The same mpArea0 removal as in the other overloads, run on every path after the
            // initial null check.
            int index = flds.IndexOf("mpArea0");
            if (index >= 0)
            {
                flds.DeleteField(index);
                _sfClsIsCliped.Fields = flds;
            }
            if (ivTempCls != null)
            {
                BaseClsOper.bridadorFreeTempCls(ivTempCls, dataBase);
            }
            return bRst;
        }

        /// <summary>
        /// 备份被裁剪图层的面积字段
        /// </summary>
        /// <returns></returns>
        private bool BackUpmpArea()
        {
            // Called only after the public methods have stored _sfClsIsCliped.
            if (_sfClsIsCliped == null)
            {
                return false;
            }
            Field fldmpArea = null;
            Field fldMpArea0 = null;
            short sAdd0 = -1;

            Fields flds = _sfClsIsCliped.Fields;
            // The clipped layer must already have an mpArea field; without one the whole clip is
            // abandoned before any temporary class is created.
            fldmpArea = flds.GetItem("mpArea");
            if (fldmpArea == null)
            {
                DebugTool.yDebugStr("mpArea字段不存在...");
                return false;
            }

            //备份面积属性
            fldMpArea0 = flds.GetItem("mpArea0");
            // Any existing mpArea0 is dropped and rebuilt, so the column always starts empty with
            // the double layout defined below.
            if (fldMpArea0 != null)
            {
                flds.DeleteField("mpArea0");
            }
            fldMpArea0 = new Field();
            fldMpArea0.FieldName = "mpArea0";
            // Stored as a double, length 16 with 5 decimals, so values such as 1500.12345 fit
            // without loss at the 0.001 tolerance the updaters use.
            fldMpArea0.FieldType = FieldType.FldDouble;
            fldMpArea0.FieldLength = 16;
            fldMpArea0.PointLength = 5;
            fldMpArea0.MskLength = 32;
            fldMpArea0.Editable = 1;
            sAdd0 = (short)flds.AppendField(fldMpArea0);
            // Assigning the collection back is what applies the appended field to the layer.
            _sfClsIsCliped.Fields = flds;

            // The index is looked up again by name after the fields are written back, and that
            // index is the target column passed to AttFldBetweenSet.
            sAdd0 = (short)flds.IndexOf("mpArea0");
            // Fills column mpArea0 of every record from mpArea; the method's result becomes the
            // backup result.
            return SurveyAttOper.AttFldBetweenSet(_sfClsIsCliped, sAdd0, "mpArea", null);

        }

        /// <summary>
        /// 以指定图层为剪刀裁剪另一个图层
        /// </summary>
        /// <param name="sfClsDes">裁剪结果</param>
        /// <returns></returns>
        private bool ExcuteInClip(SFeatureCls sfClsDes)
        {
            // Depends on the layer fields set by a public entry point; sfClsDes is the temporary
            // result class.
            if ((_sfClsIsCliped == null || _sfClsRegion == null) || sfClsDes == null)
            {
                return false;
            }
            bool bRst = false;
            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis spAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            // Clip tolerance is 0.0001 in map units, and the progress bar is turned off so the
            // operation runs without UI.
            spAnalysis.Tolerance = 0.0001;
            spAnalysis.ShowBar = false;
            SPOverlayOption overlayOption = new SPOverlayOption();
            // ClipInner keeps only the parts of the clipped layer that fall inside the region
            // polygons. AttOptType.All carries attributes, including mpArea0, into the result,
            // which the updaters' filter needs.
            overlayOption.OverlayType = OverlayType.ClipInner;
            overlayOption.AttOptType = OverlayAttOptType.All;
            overlayOption.InfoOptType = OverlayInfoOptType.First;
            // The clipped layer is the input, the region layer is the cutter and sfClsDes receives
            // the pieces.
            bRst = spAnalysis.SP_Clip(_sfClsIsCliped, _sfClsRegion, sfClsDes, overlayOption);
            // With bSaveOutClip set, the parts outside every region are appended to the same
            // result. Because the result is later copied into the input layer, the input keeps
            // those outer parts too.
            if (bSaveOutClip)
            {
                //将区域外的部分一并保存到裁剪结果
                DataBase dataBase = null;
                SFeatureCls sfClsOut = BaseClsOper.bridadorOpenTempClsFromCls(sfClsDes, out dataBase) as SFeatureCls;
                if (sfClsOut == null)
                {
                    bRst = false;
                }
                // The option object is reused and only the overlay type changes, so the tolerance
                // and attribute settings match the inner clip.
                overlayOption.OverlayType = OverlayType.ClipOuter;
                // bRst is reassigned here, so the returned value reflects the outer clip and
                // append rather than the inner clip.
                bRst = spAnalysis.SP_Clip(_sfClsIsCliped, _sfClsRegion, sfClsOut, overlayOption);
                if (bRst)
                {
                    // An empty QueryDef selects every record of the outer result, and Append adds
                    // them to sfClsDes without clearing the inner pieces already there.
                    QueryDef queryAll = new QueryDef();
                    SelectToClsOption selOption = new SelectToClsOption();
                    selOption.SetOption(SelToClsType.Append, -1);
                    bRst = sfClsOut.SelectToCls(queryAll, sfClsDes, selOption);
                    queryAll.Dispose();
                    selOption.Dispose();
                }
                // The second temporary class is freed with its own dataBase once its records have
                // been appended.
                BaseClsOper.bridadorFreeTempCls(sfClsOut, dataBase);
            }
            // Options and the analysis object are disposed on every path past the initial check.
            overlayOption.Dispose();
            spAnalysis.Dispose();
            return bRst;
        }
              

        /// <summary>
        /// 维护裁剪的图层对应区域的地类编码等属性
        /// </summary>
        /// <param name="sfClsDes"></param>
        /// <returns></returns>
        private bool UpdateAtt(SFeatureCls sfClsDes)
        {
            if (_sfClsRegion == null || sfClsDes == null)
            {
                return false;
            }

            // Source (region) and target (piece) field names are fixed Chinese names here, unlike
            // UpdateAttByFlds where the caller supplies them.
            string strRegCode = null;
            string strRegName = null;
            string strZLDWDM = null;
            string strZLDWMC = null;
            // When _bUpdateZL is false no district attributes are maintained.
            if (!_bUpdateZL)
            {
                return true;
            }
            strRegCode = "行政区代码";
            strRegName = "行政区名称";
            strZLDWDM = "座落单位代码";
            strZLDWMC = "座落单位名称";
            Fields flds_reg = _sfClsRegion.Fields;
            Fields flds_des = sfClsDes.Fields;
            if (flds_reg == null || flds_des == null)
            {
                return false;
            }
            int iFldIndex_regCode = flds_reg.IndexOf(strRegCode);
            int iFldIndex_regName = flds_reg.IndexOf(strRegName);
            int iTO_regCode = flds_des.IndexOf(strZLDWDM);
            int iTO_regName = flds_des.IndexOf(strZLDWMC);
            // All four fields must exist; a single missing one fails the update, so the caller
            // skips copying the result back.
            if (iFldIndex_regCode < 0 || iFldIndex_regName < 0 || iTO_regCode < 0 || iTO_regName < 0)
            {
                return false;
            }
            // RegIndex is built over the region layer and answers which region contains a given
            // point.
            RegIndex indexReg = new RegIndex(_sfClsRegion);
            //获取待维护的记录
            QueryDef query = new QueryDef();
            query.CursorType = SetCursorType.OnlyRecord;
            // Selects only pieces whose area moved by more than 0.001 from the backup. For
            // example, mpArea 1200.5 against mpArea0 1500.0 gives -299.5, so that piece is
            // updated. A piece left whole by the clip gives 0 and keeps its attributes.
            query.Filter = string.Format("mpArea-mpArea0>0.001 or mpArea-mpArea0<-0.001");
            RecordSet rs = sfClsDes.Select(query);
            // When no area changed at all this returns false, and the caller logs it as an
            // attribute failure and skips the copy.
            if (rs == null || rs.Count <= 0)
            {
                DebugTool.yDebugStr("查询被分割图元失败");
                return false;
            }
            //存储被被分割要素的oid和要维护的两个字段的值
            long curID = 0;
            IGeometry geomCur = null;
            GeoPolygon polygon = null;
            Dot dotTmp = null;
            long lOid = 0;
            Record rdRegion = null;
            string strRegCodeSel = null;
            string strRegNameSel = null;
            // Values are gathered first and written in one batch after the cursor is disposed,
            // keyed by the piece's OID.
            Dictionary<long, object[]> dicUpAttBuffer = new Dictionary<long, object[]>();
            object[] fldsRow = null;
            rs.MoveFirst();
            while (!rs.IsEOF && !rs.IsBOF)
            {
                curID = rs.CurrentID;
                geomCur = rs.Geometry;
                if (curID <= 0 || geomCur == null)
                {
                    // goto jumps to the MoveNext at the label, so a bad record is skipped rather
                    // than ending the loop.
                    goto NextPoint1;
                }
                if (geomCur is GeoPolygon)
                {
                    polygon = geomCur as GeoPolygon;
                }
                else if (geomCur is GeoPolygons)
                {
                    GeoPolygons polygons = geomCur as GeoPolygons;
                    // For a multi-part geometry only the first polygon's label point is used to
                    // find the region.
                    polygon = polygons[0];
                }
                if (polygon == null)
                {
                    goto NextPoint1;
                }
                // The label point lies in the piece, so the region containing it is taken as the
                // region the piece was cut from.
                dotTmp = polygon.CaculateLabel();
                // SeekReg returns the containing region's OID, and values of zero or below mean no
                // region was found, so that piece is left unchanged.
                lOid = indexReg.SeekReg(dotTmp);
                if (lOid <= 0)
                {
                    goto NextPoint1;
                }
                rdRegion = _sfClsRegion.GetAtt(lOid);
                if (rdRegion == null)
                {
                    goto NextPoint1;
                }
                // Region values are read as strings and stored in the same order as the target
                // indexes passed to BatUpdateAtt below.
                strRegCodeSel = rdRegion.GetFldToStr(iFldIndex_regCode);
                strRegNameSel = rdRegion.GetFldToStr(iFldIndex_regName);
                fldsRow = new object[] { strRegCodeSel, strRegNameSel };
                dicUpAttBuffer.Add(curID, fldsRow);
            NextPoint1:
                rs.MoveNext();
            }
            rs.Dispose();
            //写入被分割图元的政区等属性
            if (dicUpAttBuffer.Count <= 0)
            {
                return false;
            }
            // The short array fixes the column order: each row's first value goes to 座落单位代码 and
            // its second to 座落单位名称.
            UpdateBuffer upBuffer = sfClsDes.BatUpdateAtt(new short[] { (short)iTO_regCode, (short)iTO_regName });
            foreach (KeyValuePair<long, object[]> kvp in dicUpAttBuffer)
            {
                upBuffer.AddRow(kvp.Key, kvp.Value);
            }
            // Nothing is written to the layer until FlushBuff; its result is the method's result.
            return upBuffer.FlushBuff();
        }

        /// <summary>
        /// 维护裁剪的图层对应区域的属性,根据指定字段
        /// </summary>
        /// <param name="sfClsDes"></param>
        /// <param name="lstFromFlds">两个图层的字段名1个字段对应,如果为null，则默认不需维护</param>
        /// <param name="lstToFlds">两个图层的字段名1个字段对应,如果为null，则默认不需维护</param>
        /// <returns></returns>
        private bool UpdateAttByFlds(SFeatureCls sfClsDes, List<string> lstFromFlds, List<string> lstToFlds)
        {
            // Both lists must be non-null, non-empty and equal in length; otherwise this returns
            // false.
            if (!(_sfClsRegion != null && sfClsDes != null && lstFromFlds != null && lstFromFlds.Count > 0
                && lstToFlds != null && lstToFlds.Count > 0)
                || (lstToFlds != null && lstFromFlds != null && lstFromFlds.Count != lstToFlds.Count)) //维护的字段两个数组要相同，不同则返回失败
            {
                return false;
            }

            Fields flds_reg = _sfClsRegion.Fields;
            Fields flds_des = sfClsDes.Fields;
            if (flds_reg == null || flds_des == null)
            {
                return false;
            }
            List<short> lstFromFldsIndex = new List<short>();
            List<short> lstToFldsIndex = new List<short>();
          
            int iFldsCount = lstToFlds.Count;
            if (lstFromFlds.Count == 0)
            {
                DebugTool.yDebugStr("所需维护字段个数为0,即不需维护字段!");
                return true;
                
            }
            // Names are turned into column indexes once, before the record loop. For example, from
            // ["A","B"] found at region indexes 3 and 5, and to ["X","Y"] found at 7 and 2, each
            // piece gets region column 3 in column 7 and region column 5 in column 2.
            for (int i = 0; i < iFldsCount; i++)
            {
                short sTmp1 = (short)flds_reg.IndexOf(lstFromFlds[i]);

                short sTmp2 = (short)flds_des.IndexOf(lstToFlds[i]);
                // One missing name on either side fails the whole update before any record is
                // read.
                if (sTmp1 < 0 || sTmp2 < 0) //字段名为空或找不到对应字段，则返回
                {
                    return false;
                }
                lstFromFldsIndex.Add(sTmp1);
                lstToFldsIndex.Add(sTmp2);
            }

            RegIndex indexReg = new RegIndex(_sfClsRegion);
            //获取待维护的记录
            QueryDef query = new QueryDef();
            query.CursorType = SetCursorType.OnlyRecord;
            query.Filter = string.Format("mpArea-mpArea0>0.001 or mpArea-mpArea0<-0.001");
            RecordSet rs = sfClsDes.Select(query);
            if (rs == null || rs.Count <= 0)
            {
                DebugTool.yDebugStr("查询被分割图元失败");
                return false;
            }
            //存储被被分割要素的oid和要维护的字段的值
            long curID = 0;
            IGeometry geomCur = null;
            GeoPolygon polygon = null;
            Dot dotTmp = null;
            long lOid = 0;
            Record rdRegion = null;
            Dictionary<long, object[]> dicUpAttBuffer = new Dictionary<long, object[]>();
            List<object> fldsRow = new List<object>();
            rs.MoveFirst();
            while (!rs.IsEOF && !rs.IsBOF)
            {
                // The row list is reused across records; ToArray below copies it, so clearing here
                // does not affect rows already buffered.
                fldsRow.Clear();
                curID = rs.CurrentID;
                geomCur = rs.Geometry;
                if (curID <= 0 || geomCur == null)
                {
                    goto NextPoint1;
                }
                if (geomCur is GeoPolygon)
                {
                    polygon = geomCur as GeoPolygon;
                }
                else if (geomCur is GeoPolygons)
                {
                    GeoPolygons polygons = geomCur as GeoPolygons;
                    polygon = polygons[0];
                }
                if (polygon == null)
                {
                    goto NextPoint1;
                }
                dotTmp = polygon.CaculateLabel();
                rdRegion = null;
                // A null label point is logged with the piece's OID and the piece is skipped.
                if (dotTmp == null)
                {
                    DebugTool.yDebugStrTime(string.Format("计算被分割图层中OID为[{0}]的要素的Label点失败，请检查该要素的坐标点是否闭合！", curID));
                    goto NextPoint1;
                }
                lOid = indexReg.SeekReg(dotTmp);
                if (lOid <= 0)
                {
                    goto NextPoint1;
                }
                rdRegion = _sfClsRegion.GetAtt(lOid);
                if (rdRegion == null)
                {
                    goto NextPoint1;
                }
                foreach (short sTmp in lstFromFldsIndex) //根据listFrom的属性字段的序列号批量取其值
                {
                    // Raw field values are copied here with get_FldVal, unlike the other updaters,
                    // which convert values to strings.
                    fldsRow.Add(rdRegion.get_FldVal(sTmp));
                }

                dicUpAttBuffer.Add(curID, fldsRow.ToArray());//key为Oid,value为from的要素值
            NextPoint1:
                rs.MoveNext();
            }
            rs.Dispose();
            //写入被分割图元的字段属性

            if (dicUpAttBuffer.Count <= 0)
            {
                return false;
            }
            // Target indexes keep the list order, matching the order of the values gathered from
            // lstFromFldsIndex.
            UpdateBuffer upBuffer = sfClsDes.BatUpdateAtt(lstToFldsIndex.ToArray());
            foreach (KeyValuePair<long, object[]> kvp in dicUpAttBuffer)
            {
                upBuffer.AddRow(kvp.Key, kvp.Value);//key为rslt的Oid,value为from的要素值
            }

            return upBuffer.FlushBuff();
        }

        /// <summary>
        /// 城镇村界成果裁剪图层后维护属性
        /// </summary>
        /// <param name="sfclsDltb"></param>
        /// <returns></returns>
        private bool UpdateCzcAtt(SFeatureCls sfclsDltb)
        {
            if (_sfClsRegion == null || sfclsDltb == null)
            {
                return false;
            }

            // Single-field mapping: the region's 城镇村等用地类型 goes into the piece's 城镇村属性码.
            string strReg = "城镇村等用地类型";
            string strClip = "城镇村属性码";
            Fields flds_reg = _sfClsRegion.Fields;
            Fields flds_des = sfclsDltb.Fields;
            if (flds_reg == null || flds_des == null)
            {
                return false;
            }
            int iRegIndex = flds_reg.IndexOf(strReg);
            int iTOIndex = flds_des.IndexOf(strClip);
            if (iRegIndex < 0 || iTOIndex < 0)
            {
                return false;
            }
            RegIndex indexReg = new RegIndex(_sfClsRegion);
            //获取待维护的记录
            QueryDef query = new QueryDef();
            query.CursorType = SetCursorType.OnlyRecord;
            // Same changed-area filter as UpdateAtt, so only pieces the clip actually cut are
            // re-attributed.
            query.Filter = string.Format("mpArea-mpArea0>0.001 or mpArea-mpArea0<-0.001");
            RecordSet rs = sfclsDltb.Select(query);
            if (rs == null || rs.Count <= 0)
            {
                DebugTool.yDebugStr("查询被分割图元失败");
                return false;
            }
            //存储被被分割要素的oid和要维护的字段的值
            long curID = 0;
            IGeometry geomCur = null;
            GeoPolygon polygon = null;
            Dot dotTmp = null;
            long lOid = 0;
            Record rdRegion = null;
            string strCzcSel = null;
            Dictionary<long, object[]> dicUpAttBuffer = new Dictionary<long, object[]>();
            object[] fldsRow = null;
            rs.MoveFirst();
            while (!rs.IsEOF && !rs.IsBOF)
            {
                curID = rs.CurrentID;
                geomCur = rs.Geometry;
                if (curID <= 0 || geomCur == null)
                {
                    goto NextPoint1;
                }
                if (geomCur is GeoPolygon)
                {
                    polygon = geomCur as GeoPolygon;
                }
                else if (geomCur is GeoPolygons)
                {
                    GeoPolygons polygons = geomCur as GeoPolygons;
                    polygon = polygons[0];
                }
                if (polygon == null)
                {
                    goto NextPoint1;
                }
                dotTmp = polygon.CaculateLabel();
                // Pieces whose label point falls in no city-town-village region keep their
                // existing 城镇村属性码.
                lOid = indexReg.SeekReg(dotTmp);
                if (lOid <= 0)
                {
                    goto NextPoint1;
                }
                rdRegion = _sfClsRegion.GetAtt(lOid);
                if (rdRegion == null)
                {
                    goto NextPoint1;
                }
                strCzcSel = rdRegion.GetFldToStr(iRegIndex);
                fldsRow = new object[] { strCzcSel};
                dicUpAttBuffer.Add(curID, fldsRow);
            NextPoint1:
                rs.MoveNext();
            }
            rs.Dispose();
            //写入被分割图元的城镇村属性
            if (dicUpAttBuffer.Count <= 0)
            {
                return false;
            }
            // One target column, so each buffered row holds exactly one string value.
            UpdateBuffer upBuffer = sfclsDltb.BatUpdateAtt(new short[]{(short)iTOIndex });
            foreach (KeyValuePair<long, object[]> kvp in dicUpAttBuffer)
            {
                upBuffer.AddRow(kvp.Key, kvp.Value);
            }
            return upBuffer.FlushBuff();
        }

       

    }


   
}
