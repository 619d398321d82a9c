/*
 * 说明：外业数据与行政单位线面相互转换操作
 */

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.BaseStat;
using Bridador.ToolOper;

using MapGIS.GeoDataBase;
using MapGIS.GeoDataBase.Convert;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.PluginEngine;
using MapGIS.GeoObjects.Att;
using MapGIS.Analysis.SpatialAnalysis;


namespace Bridador.Survey
{
    public partial class CvtXwAndLwOper
    {
        #region 线面数据，以及线面图层的匹配赋值


        /// <summary>
        /// 按字段对应关系将源图层数据导入目标图层
        /// </summary>
        /// <param name="sfclsTo"></param>
        /// <param name="sfclsFrom"></param>
        public bool bridadorClsMapImportEx(SFeatureCls sfclsTo, SFeatureCls sfclsFrom, System.Collections.Hashtable ht,bool bClear=true,bool bAppend=true)
        {
            // The hashtable maps a destination field index (key) to a source field index (value).
            // Its keys must be boxed ints, because the foreach below casts each key to int.
            if (sfclsTo == null || sfclsFrom == null||ht==null)
            {
                return false;
            }

            //1、图层结构
            Fields fldsTo = sfclsTo.Fields;      //内业图层字段
            Fields fldsFrom = sfclsFrom.Fields;  //外业图层字段
            if (fldsTo == null || fldsFrom == null) return false;
            // Each mapped source field is renamed to its destination field's name. After this,
            // every later step can match the two field sets by name instead of by index.
            foreach (int i in ht.Keys)
            {
                Field fldfrom=fldsFrom.GetItem(Convert.ToInt32(ht[i]));
                Field fldTo=fldsTo.GetItem(i);
                fldfrom.FieldName = fldTo.FieldName;
                fldsFrom.SetItem(Convert.ToInt32( ht[i]),fldfrom);
                   
            }

            // When the destination has fields that no mapping key covers, their definitions are
            // appended to the source. Example: fldsTo has 5 fields and the keys are {0,2}, so
            // iHaveCol becomes {1,3,4} and those three destination fields are added to the source
            // structure.
            if (fldsTo.Count > ht.Count)
            {

                int ill = 0;
                int[] iToFromCol = new int[ht.Count];
                int[] iHaveCol = new int[fldsTo.Count - ht.Count];
                ht.Keys.CopyTo(iToFromCol, 0);
                int il = fldsTo.Count;
                for (int i = 0; i < il; i++)
                {
                    if (iToFromCol.Contains(i)) continue;
                    else
                    {
                        iHaveCol[ill] = i;
                        ill++;
                    }
                }
                int iiil = iHaveCol.Length;



                for (int i = 0; i < iiil; i++)
                {
                    fldsFrom.AppendField(fldsTo.GetItem(iHaveCol[i]));
                }




            }
            

            // Source fields whose names the destination lacks go one of two ways. With bAppend
            // they are added to the destination structure. Otherwise their names are kept in
            // strList and deleted from the source after DealSpecialFld has run.
            List<string> strList = new List<string>();  //外业图层中字段在内业图层中没有得 需要用来进行外业字段集合从新修改
            int curIndex = 0;
            int count = fldsFrom.Count;
            for (int i = 0; i < count; i++)
            {
                string fldName = fldsFrom.GetItem(i).FieldName;
                curIndex = BaseFldOper.bridadorGetFieldNo(fldsTo, fldName, false);
                if (curIndex < 0)
                {
                    if (bAppend)
                    {
                        fldsTo.AppendField(fldsFrom.GetItem(i));
                    }
                    else
                    {
                        strList.Add(fldsFrom.GetItem(i).FieldName);
                    }

                }
            }

            // The destination's features are cleared before its field structure is replaced. With
            // bClear false, the features already there are kept, and the copy below runs in append
            // mode.
            if (bClear)
            {
                sfclsTo.Clear();              //首先清空sfclsTo
            }

            // Writing the merged field set back to the destination means every source field name
            // now exists in the destination, or is queued in strList for deletion.
            sfclsTo.Fields = fldsTo;
            curIndex = 0;
            // Source fields are moved so that each destination field's name sits at the same index
            // in the source. This lines the two structures up position by position for the
            // comparison and the copy below.
            count = fldsTo.Count;
            for (int i = 0; i < count; i++)
            {
                string fldName = fldsTo.GetItem(i).FieldName;
                curIndex = BaseFldOper.bridadorGetFieldNo(fldsFrom, fldName, false);
                if (curIndex == i) continue;
                else fldsFrom.Move(curIndex, i);
            }

            //外业不需要字段需要删除
            int iii = fldsFrom.Count;
            // For text (TCHAR) fields only the mask length is compared. For SByte fields a
            // difference in either the mask length or the field length triggers the copy. In both
            // cases the source takes the destination's lengths.
            for (int i = 0; i < iii; i++)
            {
                Field fldfrom = fldsFrom.GetItem(i);
                if (fldfrom.FieldType == FieldType.TCHAR)
                {
                    Field fldTo = fldsTo.GetItem(fldfrom.FieldName);
                    if (fldTo != null)
                    {
                        //导入文本字段并且两个图层中定长个数不同时，以目的地图层为参考；如果以厘米为单位 sFieldFrom.iMskLength 增加2  对应 sFieldTo.iMskLength
                        if (fldfrom.MskLength != fldTo.MskLength)
                        {
                            fldfrom.FieldLength = fldTo.FieldLength;
                            fldfrom.MskLength = fldTo.MskLength;
                            fldsFrom.SetItem(fldfrom.FieldName, fldfrom);
                        }
                    }
                }
                    
                else if (fldfrom.FieldType == FieldType.SByte)
                {
                    Field fldTo = fldsTo.GetItem(fldfrom.FieldName);
                    if (fldTo != null)
                    {
                        //导入文本字段并且两个图层中定长个数不同时，以目的地图层为参考；如果以厘米为单位 sFieldFrom.iMskLength 增加2  对应 sFieldTo.iMskLength
                        if ((fldfrom.MskLength != fldTo.MskLength) || (fldfrom.FieldLength != fldTo.FieldLength))
                        {
                            fldfrom.FieldLength = fldTo.FieldLength;
                            fldfrom.MskLength = fldTo.MskLength;
                            fldsFrom.SetItem(fldfrom.FieldName, fldfrom);
                        }
                    }
                }
            }

            // The edited field set is written back to the source layer before DealSpecialFld runs,
            // because that method reads the layer's Fields and looks up columns by name.
            sfclsFrom.Fields = fldsFrom;

            //处理一些特殊字段
            DealSpecialFld(sfclsFrom);
            // The fields are read again after DealSpecialFld. Fields that exist only in the
            // source, when bAppend is false, are deleted after that method has had a chance to
            // read them.
            fldsFrom = sfclsFrom.Fields;
            foreach (string s in strList)
            {
                fldsFrom.DeleteField(s);  //删除掉的外业中的相关属性 
            }
            sfclsFrom.Fields = fldsFrom;  //然后将新的字段赋值给 外部图层

            // This block only writes diagnostics: a count mismatch, and pairs where name, type and
            // length all differ. It never changes data, and any exception here is logged and
            // swallowed so the import goes on.
            try
            {
                if (!fldsTo.Equals(fldsFrom))
                {
                    if (fldsTo.Count != fldsFrom.Count)
                    {
                        DebugTool.yDebugStr("fields no Equals");
                    }
                    int il = fldsTo.Count;
                    Field fldTo = null;
                    Field fldFrom = null;
                    for (int i = 0; i < il; i++)
                    {
                        fldTo = fldsTo.GetItem(i);
                        fldFrom = fldsFrom.GetItem(i);
                        if (fldTo.FieldName != fldFrom.FieldName && fldTo.FieldType != fldFrom.FieldType && fldTo.FieldLength != fldFrom.FieldLength)
                        {
                            DebugTool.yDebugStr(string.Format("to {0} {1} {2} from {3} {4} {5}",
                                fldTo.FieldName, fldTo.FieldType, fldTo.FieldLength, fldFrom.FieldName, fldFrom.FieldType, fldFrom.FieldLength));
                            DebugTool.yDebugStr(i.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                DebugTool.yDebugStr(string.Format("判断字段结构是否一致出错:{0}",ex.Message));
                
            }
            


            // DataConvert copies the source records into the destination. Success means Convert
            // returned a positive count, so an empty source gives false. Any exception is logged
            // and also gives false.
            bool addFeatureSucc = false;
            try
            {
                // The destination's ModelName is saved here and restored after the conversion, so
                // the copy cannot leave it changed.
                string s = sfclsTo.ModelName;
                if (bClear)
                {
                    DataConvert dataConvert = new DataConvert();
                    dataConvert.OpenSource(sfclsFrom);
                    dataConvert.OpenDestination(sfclsTo);
                    if (dataConvert.Convert() > 0)
                    {
                        addFeatureSucc = true;
                    }
                    dataConvert.Close();
                    dataConvert.Dispose();
                }
                else
                {
                    DataConvert dataConvert = new DataConvert();
                    // Append mode is used only when the destination was not cleared, so new
                    // records are added beside the existing ones.
                    dataConvert.SetAppendMode();
                    dataConvert.OpenSource(sfclsFrom);
                    dataConvert.OpenDestination(sfclsTo);
                    if (dataConvert.Convert() > 0)
                    {
                        addFeatureSucc = true;
                    }
                    dataConvert.Close();
                    dataConvert.Dispose();
                }
                sfclsTo.ModelName = s;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.ToString());
            }

            return addFeatureSucc;
        }



        /// <summary>
        /// 如果目录中没有字段，但是XZDC有这些字段的，需要对外业数据进行处理 “地类编码”、”座落单位名称、""座落单位代码。""权属性质"
        /// </summary>
        /// <param name="sfClsXZDC"></param>
        /// <returns></returns>
        private bool DealSpecialFld(SFeatureCls sfClsXZDC)
        {
            // The method fills code columns from field-survey columns, record by record. It
            // returns false on a null layer, null fields, an empty record set or a missing
            // connection string, and true once the batch update ends.
            if (sfClsXZDC == null) return false;

            Fields flds = sfClsXZDC.Fields;
            if (flds == null) return false;
            // IndexOf returns a negative index for a missing field. Only 外业地类 is checked before
            // reading; the other indices are passed on as they are.
            int WXDLIndex = flds.IndexOf("外业地类");
            int QSBHIndex = flds.IndexOf("权属变化");
            int ZLDWMCIndex = flds.IndexOf("权属单位名称");
            int QSXZIndex = flds.IndexOf("权属性质");
            int DCBZIndex = flds.IndexOf("调查标注");
            int GDXB = flds.IndexOf("耕地细化标注");
            int XZCDM = flds.IndexOf("城镇村标识");



            int DLBMIndex = flds.IndexOf("地类编码");

            int ZZSXDMIndex = flds.IndexOf("种植属性代码");
            int TBXHDMIndex = flds.IndexOf("图斑细化代码");
            int CZCSXMIndex = flds.IndexOf("城镇村属性码");
            //读取外业数据 
            QueryDef qd = new QueryDef();
            // An editable, forward-only cursor is enough here, because each record is read once
            // and updated by ID.
            qd.CursorType = SetCursorType.CursorForGeoEdit |//可编辑
                                   SetCursorType.CursorForward;
            RecordSet rs = sfClsXZDC.Select(qd);
            if (rs == null || rs.Count <= 0) return false;

            //查询数据库编号对应的名称（权属性质）
            string dbpath = BaseGlobalOper.bridadorGetCurConnectionStr(null);
            // The ownership-type dictionary comes from the current database connection. Without a
            // connection string nothing is updated.
            if (string.IsNullOrWhiteSpace(dbpath)) return false;
            CBaseDataDic cdic = new CBaseDataDic("BRIDADOR_DATADICTIONARY", dbpath);
            // In this hashtable the key is the code and the value is the name; the reverse lookup
            // below searches values to find the matching key.
            System.Collections.Hashtable htQSXZ = cdic.GetDicCode_NameByCodeType("权属性质");

            Record recxx = null;
            long lineRID = 0;
            string WXDLValue = null;
            string QSBHValue = null;
            string bianhao = null;
            string quanshu = null;
            string zhongzhileixing = null;
            string dcbz = null;
            string gregbz = null;
            string GDXBvalue = null;



            string DCBZValue = null;

            // All attribute updates are wrapped in one batch update that is closed by EndBatch
            // after the loop.
            sfClsXZDC.BeginBatch(BatchType.BatchUpdate);

            rs.MoveFirst();
            while (!rs.IsEOF)
            {
                lineRID = rs.CurrentID;
                recxx = rs.Att;
                // Records with a non-positive ID or no attribute record are skipped without being
                // updated.
                if (lineRID <= 0 || recxx == null)
                {
                    rs.MoveNext();
                    continue;
                }

                // The per-record values are reset every pass, so a value taken from an earlier
                // record is never written into a later one.
                WXDLValue = null;
                QSBHValue = null;
                bianhao = null;
                quanshu = null;
                zhongzhileixing = null;
                dcbz = null;
                gregbz = null;
                
                GDXBvalue = null;
                DCBZValue = null;

                ///文件中地类为空时，不需要处理
                if (!(WXDLIndex < 0))
                    WXDLValue = recxx.GetFldToStr(WXDLIndex);

                // A 权属变化 value of "BB" keeps the record's own 权属单位名称 and 权属性质 values. Any other
                // value is parsed as "name_typename" instead.
                QSBHValue = recxx.GetFldToStr(QSBHIndex);
                ////权属性状和权属单位名称!!
                if (QSBHValue == "BB")
                {
                    quanshu = recxx.GetFldToStr(ZLDWMCIndex);
                    dcbz = recxx.GetFldToStr(QSXZIndex);
                }
                else
                {

                    // Only a split into exactly two parts is used. Example: "A_B" gives quanshu
                    // "A", and the dictionary code whose name equals "B" becomes dcbz. Any other
                    // shape leaves both null, and null is then written to those fields.
                    string[] ss = QSBHValue.Split('_');
                    if (ss != null && ss.Length == 2)
                    {
                        quanshu = ss[0];
                        zhongzhileixing = ss[1];
                        if (htQSXZ != null)
                        {
                            if (htQSXZ.ContainsValue(zhongzhileixing))
                            {
                                // This is a linear search by value. The first entry whose name
                                // matches supplies the code, and entries with a null key or value
                                // are skipped.
                                foreach (System.Collections.DictionaryEntry de in htQSXZ)
                                {
                                    if (de.Value == null || de.Key == null) continue;
                                    if (de.Value.ToString() == zhongzhileixing)
                                    {
                                        dcbz = de.Key.ToString();
                                        break;
                                    }
                                }

                            }
                        }
                    }
                }



                DCBZValue = recxx.GetFldToStr(DCBZIndex);
                GDXBvalue = recxx.GetFldToStr(GDXB);

                
                // For the field land classes "0101", "0102" and "0103", 调查标注 goes to 种植属性代码 and
                // 耕地细化标注 goes to 图斑细化代码.
                if (WXDLValue == "0101" || WXDLValue == "0102" || WXDLValue == "0103")
                {
                    bianhao = DCBZValue;
                    gregbz = GDXBvalue;
                }
                else
                {
                    // For other classes, only "JKHF" and "GCHF" go to 种植属性代码. Every other 调查标注
                    // value goes to 图斑细化代码, and the other target is cleared.
                    if (DCBZValue == "JKHF" || DCBZValue == "GCHF")
                    {
                        bianhao = DCBZValue;
                        gregbz = null;
                    }
                    else
                    {
                        bianhao = null;
                        gregbz = DCBZValue;
                    }

                }

                string LWDKValue = recxx.GetFldToStr(XZCDM);

                // All six target fields are overwritten on every processed record, including with
                // null when no value was derived.
                recxx.SetFldFromStr(DLBMIndex, WXDLValue);
                recxx.SetFldFromStr(ZLDWMCIndex, quanshu);
                recxx.SetFldFromStr(QSXZIndex, dcbz);
                recxx.SetFldFromStr(ZZSXDMIndex, bianhao);
                recxx.SetFldFromStr(TBXHDMIndex, gregbz);
                recxx.SetFldFromStr(CZCSXMIndex, LWDKValue);

                sfClsXZDC.UpdateAtt(lineRID, recxx);
                rs.MoveNext();
            }

            sfClsXZDC.EndBatch();

            return true;
        }
        

        #endregion

        #region 缓冲区线面与行政区范围的切割操作以及属性赋值问题


        /// <summary>
        /// 线与行政区分辙
        /// </summary>
        /// <param name="sfclsBuff"></param>
        /// <param name="sfclsXZQ"></param>
        /// <param name="sfclsResult"></param>
        /// <param name="bUseSP"></param>
        /// <returns></returns>
        public bool BreakRegByXZQ(SFeatureCls sfclsBuff, SFeatureCls sfclsXZQ, SFeatureCls sfclsResult,bool bUseSP=false)
        {
            // The buffer polygons are intersected with the administrative polygons into
            // sfclsResult. Then each result polygon is given the 座落单位代码 of a village survey area
            // that meets it spatially.
            if (sfclsBuff == null || sfclsXZQ == null || sfclsResult == null) return false;

            DebugTool.yDebugStrTime("开始缓冲结果与行政区叠加分析");
            SpatialAnalysis spatialAnalysis = new SpatialAnalysis();  //切割 
            spatialAnalysis.ShowBar = false;

            // bUseSP picks between SP_OverLay and OverLay. Both do a region-region intersect that
            // keeps attributes and info from both inputs. Only the OverLay options also set
            // CleanNode, ValidReg and LabelPnt.
            if (bUseSP)
            {
                SPOverlayOption opt = new SPOverlayOption();    //叠加分析
                opt.OverlayType = OverlayType.Region_Region_Intersect;
                opt.AttOptType = OverlayAttOptType.FromAndOver;
                opt.InfoOptType = OverlayInfoOptType.FromAndOver;

                // 3) 空间分析处理 
                if (!spatialAnalysis.SP_OverLay(sfclsBuff, sfclsXZQ, sfclsResult, opt))
                {
                    return false;
                }
                if (opt != null)
                {
                    opt.Dispose();
                }
                if (spatialAnalysis != null)
                {
                    spatialAnalysis.Dispose();
                }
            }
            else
            {
                OverlayOption opt = new OverlayOption();    //叠加分析
                opt.OverlayType = OverlayType.Region_Region_Intersect;
                opt.AttOptType = OverlayAttOptType.FromAndOver;
                opt.InfoOptType = OverlayInfoOptType.FromAndOver;
                opt.CleanNode = false;
                opt.ValidReg = false;
                opt.LabelPnt = true;
                // 3) 空间分析处理 
                if (!spatialAnalysis.OverLay(sfclsBuff, sfclsXZQ, sfclsResult, opt))
                {
                    return false;
                }
                if (opt != null)
                {
                    opt.Dispose();
                }
                if (spatialAnalysis != null)
                {
                    spatialAnalysis.Dispose();
                }
            }
            DebugTool.yDebugStrTime("完成缓冲结果与行政区叠加分析");


            DebugTool.yDebugStrTime("开始批量赋座落单位代码");
            //批量赋座落单位代码
            QueryDef qd = new QueryDef();
            qd.CursorType = SetCursorType.CursorForGeoEdit |//可编辑
                                   SetCursorType.CursorForward;
            qd.Filter = null; //查询当前图层中角度某个区域的所有要素 
            RecordSet rs = sfclsResult.Select(qd);
            // An empty result is not an error. The record set is released and true is returned
            // with nothing to assign.
            if (rs == null || rs.Count == 0)
            {
                CommonOprClass.ReleaseRecordSet(rs);
                return true;
            }

            //图层取得
            SFeatureCls sfclsCUN = BaseGlobalOper.bridadorMapCurGetSfcls("村级调查区");
            // A missing 村级调查区 layer only logs a message and still returns true, so the result
            // keeps no assigned codes.
            if (sfclsCUN == null)
            {
                DebugTool.yDebugStrTime(string.Format("当前地图文档中缺少【{0}】图层", "村级调查区"));
                CommonOprClass.ReleaseRecordSet(rs);
                return true;
            }
            rs.MoveFirst();
            while (!rs.IsBOF && !rs.IsEOF)
            {
                long id = rs.CurrentID;
                if (id <= 0)
                {
                    rs.MoveNext();
                    continue;
                }
                Record rec = rs.Att;
                // GetFldValueByFilter returns "" when no village polygon relates to the geometry.
                // PadRight then turns that into nineteen '0' characters.
                string strDWDM = GetFldValueByFilter(sfclsCUN, "座落单位代码", rs.Geometry, "");
                // The code is right-padded to 19 characters with '0'. Example: "4201" becomes
                // "4201" plus fifteen zeros, and a value of 19 or more characters stays unchanged.
                strDWDM = strDWDM.PadRight(19,'0');
                rec.SetFldFromStr("座落单位代码", strDWDM);
                sfclsResult.UpdateAtt(id, rec);
                rs.MoveNext();
            }
            DebugTool.yDebugStrTime("结束 批量赋座落单位代码");

            CommonOprClass.ReleaseRecordSet(rs);

            return true;
        }

        private string GetFldValueByFilter(SFeatureCls sfcls, string strFldName, IGeometry geom, string strFilter)
        {
            // A null layer, an empty field name or a field missing from the layer all give "".
            if (sfcls == null || string.IsNullOrEmpty(strFldName)) return "";

            int index = BaseFldOper.bridadorGetFieldNo(sfcls, strFldName, false);
            if (index < 0) return ""; 
            string strRet = "";
            // The record set holds features of sfcls that stand in a spatial relation to geom and
            // pass strFilter.
            RecordSet rs = CommonOprClass.GetRecoreSetByFilterAndSpa(sfcls, strFilter, geom, SpaQueryMode.SpaRelation,
                 SetCursorType.CursorForGeoEdit |//可编辑
                                  SetCursorType.CursorForward);
            if (rs != null && rs.MoveFirst())
            {
                // The loop reads the first record only and then breaks. When several features
                // match, the value comes from whichever the cursor returns first, and a null value
                // becomes "".
                while (!rs.IsEOF)
                {
                    Record rec = rs.Att;
                    object obj = CommonOprClass.GetObjValueOfRecord(rec, strFldName);
                    strRet = obj == null ? "" : obj.ToString();
                    break;
                }
            }

            // The record set is released on every path that reaches here, including when no record
            // was found.
            CommonOprClass.ReleaseRecordSet(rs);
            return strRet;
        }


        #endregion

        #region 覆盖 缓冲区调查线等数据 属性挂接
        /// <summary>
        /// 缓冲区切割面 挂接地块图斑   根据 重心点查询对应的地块图斑
        /// </summary>
        /// <param name="sfclsFrom"></param>
        /// <param name="sfClsTo"></param>
        /// <returns></returns>
        public static bool AttSFClsToSFClsByLabel(SFeatureCls sfclsFrom, SFeatureCls sfClsTo)
        {
            // Attributes are copied from each source feature into the destination polygon that
            // holds its point. Fields are matched by name, and any destination field with no
            // same-named source field is left unchanged.
            if (sfclsFrom == null || sfClsTo == null) return false;

            //先计算字段对应关系
            Dictionary<int, int> dicFldIndex = new Dictionary<int, int>();// key 目标图层中索引 value 源图层中的索引号
            Fields fieldFrom = sfclsFrom.Fields;
            Fields fieldTo = sfClsTo.Fields;
            int count = fieldTo.Count;
            for (int i = 0; i < count; i++)
            {
                Field fld = fieldTo.GetItem(i);
                string fldName = fld.FieldName;
                int IndexInFrom = BaseFldOper.bridadorGetFieldNo(sfclsFrom, fldName, false);
                if (IndexInFrom < 0) continue;
                dicFldIndex.Add(i, IndexInFrom);
            }

            // With no field names in common there is nothing to copy, so the method returns false
            // before it builds the index.
            if (dicFldIndex.Count <= 0) return false;


            //创建索引   注意 索引最大数为500个，超过不影响索引但是可能影响结果
            RegIndex regIndexToSfcls = new RegIndex(sfClsTo);

            QueryDef qd = new QueryDef();
            qd.CursorType = SetCursorType.CursorForGeoRead;
            RecordSet rs = sfclsFrom.Select(qd);
            long ID = 0;
            List<long> list = null;
            long lSFID = 0;
            Record recTo = null;
            Record recForm = null;
            Dot dot = null;
            IGeometry geom = null;
            rs.MoveFirst();
            while (!rs.IsEOF)
            {

                lSFID = rs.CurrentID;
                recForm = rs.Att;
                geom = rs.Geometry;

                //计算重新点
                #region 计算重心点
                if (geom is GeoPoint)
                {
                    Dot3D dd = (geom as GeoPoint).Get();
                    dot = new Dot(dd.X, dd.Y);
                }
                else if (geom is GeoPoints)
                {
                    Dot3D dd = (geom as GeoPoints).GetItem(0);
                    dot = new Dot(dd.X, dd.Y);
                }
                #endregion
                // The region index gives the candidate destination polygons for the point. When
                // there is no candidate, the source feature is skipped.
                list = regIndexToSfcls.SeekRegs(dot);
                if (list == null || list.Count == 0)
                {
                    rs.MoveNext();
                    continue;
                }
                if (list.Count == 1)
                {
                    ID = list[0];
                }
                else
                {
                    // When several polygons are returned, the one whose label point is nearest to
                    // the source point wins. Example: label distances 3.2 and 0.8 pick the second.
                    // Any distance must be below 1000000 to count.
                    double MiniDis = 1000000;
                    Dot dotbuff = null;
                    foreach (long l in list)
                    {
                        if (l <= 0) continue;
                        BaseGeometryOper.bridadorSFClsGetLabel(sfClsTo, l, ref dotbuff);
                        double dis = BaseGeometryOper.DistanceOf2Pnt(dot, dotbuff);
                        if (dis < MiniDis)
                        {
                            MiniDis = dis;
                            ID = l;
                        }
                    }
                }

                recTo = sfClsTo.GetAtt(ID);
                if (recTo == null)
                {
                    rs.MoveNext();
                    continue;
                }
                #region 挂接属性
                int indextmp = 0;
                int indextmp2 = 0;
                object objValue = null;
                // Values are copied by index through the name-based map that was built above, so
                // the two layers' field orders may differ.
                foreach (KeyValuePair<int, int> keyvalue in dicFldIndex)
                {
                    indextmp = keyvalue.Key;
                    indextmp2 = keyvalue.Value;
                    objValue = recForm.get_FldVal(indextmp2);
                    recTo.set_FldVal(indextmp, objValue);
                }

                // A failed attribute update stops the whole loop and returns false. Polygons
                // updated before that point keep their new values.
                if (!sfClsTo.UpdateAtt(ID, recTo)) return false;
                #endregion

                rs.MoveNext();
            }

            return true;
        }
        #endregion

        #region 相关算法


        #region 将要素集 图斑面转线
        /// <summary>
        /// Each polygon becomes one line per ring: the outer ring and any holes. The lines are
        /// appended with no attributes and no graphic info.
        /// </summary>
        public void ConverRegSfcls2LinSfcls(SFeatureCls sfclsReg, SFeatureCls sfclsLin)
        {
            if (sfclsLin == null || sfclsReg == null) return;
            int i = 0;
            long lineId = 0;
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorForGeoRead | SetCursorType.CursorForAttRead;
            RecordSet rs = sfclsReg.Select(queryDef);

            if (rs == null) return;

            rs.MoveFirst();
            // The loop goes on while the cursor yields a geometry, so it stops at the first record
            // without one. Geometries other than GeoPolygon are skipped.
            while (rs.Geometry != null)
            {
                if (rs.Geometry.Type == GeometryType.GeoPolygon)
                {
                    GeoPolygon reg = rs.Geometry as GeoPolygon;
                    Dots3D[] dotss3DArray = reg.Dots;
                    int circleNum = reg.CircleNum;

                    for (i = 0; i < circleNum; i++)
                    {

                        Dots3D dotss3D = dotss3DArray[i];
                        // Cloning gives each new line its own coordinate array rather than the
                        // polygon's.
                        Dots3D dots3dCopy = dotss3D.Clone();
                        GeoVarLine line = new GeoVarLine(dots3dCopy);
                        lineId = sfclsLin.Append(line, null, null);
                    }
                }

                rs.MoveNext();
            }


        }


        #endregion

        #region 外业数据 --设计图斑 根据 调查线附近的行政单位名称赋值座落单位名称
        /// <summary>
        /// 外业数据 --设计图斑 根据 调查线附近的行政单位名称赋值座落单位名称
        /// </summary>
        /// <param name="varLine"></param>
        /// <param name="polygon"></param>
        /// <param name="indexXZDW"></param>
        /// <param name="sfclsDLTB"></param>
        /// <param name="regIndexDLTB"></param>
        /// <param name="dTolorence"></param>
        /// <param name="dShortLineTolo"></param>
        /// <returns></returns>
        public  bool SorbXZDWEndToDLTB(GeoVarLine varLine, ref GeoPolygon polygon, LinIndex indexXZDW, SFeatureCls sfclsDLTB, RegIndex regIndexDLTB, double dTolorence, double dShortLineTolo = 0.5)
        {
            // Both ends of the line are handled on their own. At each end, the polygon is snapped
            // toward the DLTB land parcels unless three or more administrative lines meet there.
            DateTime t1 = System.DateTime.Now;
            if (varLine == null || polygon == null || sfclsDLTB == null) return false;
            if (varLine.DotNum < 2) return false;
            // dot1/dot2 are the first two vertices and dot11/dot22 the last two. SorbOneSide
            // receives each endpoint with its neighbouring vertex.
            Dot dot1 = varLine.Get2D(0);
            Dot dot2 = varLine.Get2D(1);
            Dot dot11 = varLine.Get2D(varLine.DotNum - 1);
            Dot dot22 = varLine.Get2D(varLine.DotNum - 2);
            // For a two-point line, both neighbours become the midpoint, and the tolerance is
            // capped at half the line's length. Example: (0,0) and (10,0) with dTolorence 8 give
            // the midpoint (5,0), dis 5 and a tolerance of 5.
            if (varLine.DotNum == 2)
            {
                //如果只有两个点  用2个点的中间点
                dot22 = dot2 = new Dot((dot1.X + dot2.X) / 2, (dot1.Y + dot2.Y) / 2);
                double dis = BaseGeometryOper.DistanceOf2Pnt(dot1, dot2);
                if (dis < dTolorence)
                {
                    dTolorence = dis;
                }
            }

            //4.根据端点信息查询住在单位的图层信息 根据端点信息查询线层索引
            Rect rectQuery1 = new Rect(); //查询区域矩
            rectQuery1.XMax = dot1.X + 0.0001; //xmax指定的查询矩形的右边坐标
            rectQuery1.XMin = dot1.X - 0.0001; //xmin指定的查询矩形的坐标
            rectQuery1.YMin = dot1.Y - 0.0001; //ymin指定的查询矩形的下边坐标
            rectQuery1.YMax = dot1.Y + 0.0001; //ymax指定的查询矩形的上边坐标
            // This looks up the administrative lines near the start point in the line index, using
            // a ±0.0001 box.
            List<long> li1 = indexXZDW.RectAskToList(rectQuery1, false);

            //隔河 触及 两地 的单位都挂接 
            if (li1.Count < 3)
            {
                SorbOneSide(dot1, dot2, regIndexDLTB, ref polygon, sfclsDLTB, dTolorence, false);    //处理单端吸附
            }


            //如果不是两个点 而是多个点  继续处理
            Rect rectQuery2 = new Rect(); //查询区域矩
            rectQuery2.XMax = dot11.X + 0.0001; //xmax指定的查询矩形的右边坐标
            rectQuery2.XMin = dot11.X - 0.0001; //xmin指定的查询矩形的坐标
            rectQuery2.YMin = dot11.Y - 0.0001; //ymin指定的查询矩形的下边坐标
            rectQuery2.YMax = dot11.Y + 0.0001; //ymax指定的查询矩形的上边坐标
            List<long> li2 = indexXZDW.RectAskToList(rectQuery2, false);
            if (li2.Count < 3)
            {
                // The end point is handled the same way as the start point, with the last two
                // vertices.
                SorbOneSide(dot11, dot22, regIndexDLTB, ref polygon, sfclsDLTB, dTolorence, false);    //处理单端吸附
            }
            // The elapsed time is logged only when detailed debugging is on in m_para.
            if (m_para.bDetailDebug)
            {
                DateTime t2 = System.DateTime.Now;
                TimeSpan ts = t2 - t1;
                DebugTool.yDebugStrTime(string.Format("SorbXZDWEndToDLTB 耗时:{0}ms", ts.TotalMilliseconds));
            }
            return true;
        }

        /// <summary>
        ///  外业数据 --设计图斑 根据 调查线附近的行政单位名称赋值座落单位名称
        /// </summary>
        /// <param name="varLine"></param>
        /// <param name="polygon"></param>
        /// <param name="sfclsDLTB"></param>
        /// <param name="indexXZDW"></param>
        /// <param name="regIndexDLTB"></param>
        /// <param name="dTolorence"></param>
        /// <returns></returns>
        public bool SorbOneSideBuffXZDWEndToDLTB(GeoVarLine varLine, ref GeoPolygon polygon, SFeatureCls sfclsDLTB, LinIndex indexXZDW, RegIndex regIndexDLTB, double dTolorence)
        {
            // This follows the same steps as SorbXZDWEndToDLTB: endpoints, midpoint for two-point
            // lines, and the three-line check at each end. The difference is that it passes true
            // as the last argument to SorbOneSide and logs start and end markers instead of the
            // elapsed time.
            if (m_para.bDetailDebug)
            {
                DebugTool.yDebugStrTime("SorbOneSideBuffXZDWEndToDLTB start");
            }
            if (varLine == null || polygon == null || sfclsDLTB == null) return false;
            if (varLine.DotNum < 2) return false;
            Dot dot1 = varLine.Get2D(0);
            Dot dot2 = varLine.Get2D(1);
            Dot dot11 = varLine.Get2D(varLine.DotNum - 1);
            Dot dot22 = varLine.Get2D(varLine.DotNum - 2);
            
            // With only two vertices, the midpoint serves as the neighbour at both ends. The
            // tolerance is limited to the distance from the start point to that midpoint.
            if (varLine.DotNum == 2)
            {
                //如果只有两个点  用2个点的中间点
                dot22 = dot2 = new Dot((dot1.X + dot2.X)/2, (dot1.Y + dot2.Y)/2);
                double dis = BaseGeometryOper.DistanceOf2Pnt(dot1, dot2);
                if (dis < dTolorence)
                {
                    dTolorence = dis;
                }

            }

            //4.根据端点信息查询住在单位的图层信息 根据端点信息查询线层索引
            Rect rectQuery1 = new Rect(); //查询区域矩
            rectQuery1.XMax = dot1.X + 0.0001; //xmax指定的查询矩形的右边坐标
            rectQuery1.XMin = dot1.X - 0.0001; //xmin指定的查询矩形的坐标
            rectQuery1.YMin = dot1.Y - 0.0001; //ymin指定的查询矩形的下边坐标
            rectQuery1.YMax = dot1.Y + 0.0001; //ymax指定的查询矩形的上边坐标
            List<long> li1 = indexXZDW.RectAskToList(rectQuery1, false);

            //隔河 触及 两地 的单位都挂接 
            if (li1.Count < 3)
            {
                SorbOneSide(dot1, dot2, regIndexDLTB, ref polygon, sfclsDLTB, dTolorence, true);    //处理单端吸附

            }
                


            //如果不是两个点 而是多个点  继续处理
            Rect rectQuery2 = new Rect(); //查询区域矩
            rectQuery2.XMax = dot11.X + 0.0001; //xmax指定的查询矩形的右边坐标
            rectQuery2.XMin = dot11.X - 0.0001; //xmin指定的查询矩形的坐标
            rectQuery2.YMin = dot11.Y - 0.0001; //ymin指定的查询矩形的下边坐标
            rectQuery2.YMax = dot11.Y + 0.0001; //ymax指定的查询矩形的上边坐标
            List<long> li2 = indexXZDW.RectAskToList(rectQuery2, false);
            // The end point uses the same three-line rule, with the last and second-to-last
            // vertices.
            if (li2.Count < 3)
            {
                
                    SorbOneSide(dot11, dot22, regIndexDLTB, ref polygon, sfclsDLTB, dTolorence, true);    //处理单端吸附
            }
            
            if (m_para.bDetailDebug)
            {
                DebugTool.yDebugStrTime("SorbOneSideBuffXZDWEndToDLTB end");
            }
            return true;
        }

        #endregion
        #endregion
        private static Dot getCenterPoint(Dot dot1, Dot dot2)
        {
            // The midpoint of the two dots, or null if either one is null.
            if (dot1 == null || dot2 == null) return null;
            return new Dot((dot1.X + dot2.X) / 2, (dot1.Y + dot2.Y) / 2);
        }
    }
}
