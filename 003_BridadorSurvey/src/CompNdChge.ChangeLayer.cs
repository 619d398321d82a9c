/*
 * Builds rows of the annual change table from a linear-feature layer and a scattered-feature
 * layer, and holds the helpers that resolve field indexes and read or write field values. Each of
 * the two flows first resolves the target field indexes with GetNDCHGEFldNo and opens a cursor
 * over the source layer. It then reuses one Record inside a single insert batch, overwriting every
 * target field before each Append. A row is written only when the code mapped through dicDlbm
 * differs from the four-character after-code, and the source area goes into both the decrease and
 * increase fields. AddNdchangeFld defines the sixteen fields whose names GetNDCHGEFldNo looks up,
 * and AppendOClsRcdFromMem copies a value holder into a record without appending it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoDataBase;
using Bridador.BaseGisOper;
using MapGIS.GeoObjects.Geometry;
using Bridador.GisOper;
using MapGIS.GeoObjects;

namespace Bridador.Survey
{
    /// <summary>
    /// 用于生成年度变更层要素类
    /// </summary>
    public partial class CompNdChge
    {       
        /// <summary>
        /// 根据[线状地物更改层]生成第三次全国土地调查数据库的[年度变更层]
        /// </summary>
        /// <param name="sfclsXzdwGxgc">[线状地物更改层]</param>
        /// <param name="objNdchgeCls">[年度层变更要素类]</param>
        /// <param name="dicDlbm">[地类编码7位->4位字典]</param>
        private static void BridadorComputeXzdwFlow(SFeatureCls sfclsXzdwGxgc, ObjectCls objNdchgeCls, Dictionary<string,string> dicDlbm)
        {
            // Nothing is written when either the source layer or the target class is null.
            if (null == sfclsXzdwGxgc || null == objNdchgeCls)
                return;

            //新的年度变更层 字段序号
            NdChgeFldNo ndChgeFldNo = GetNDCHGEFldNo(objNdchgeCls.Fields);

            //新作的年度变更层 记录
            Record rcdNdChge = new Record();
            // One record bound to the target's field set serves every Append. Each append branch
            // sets all sixteen target fields first, so no value carries over from an earlier row.
            rcdNdChge.Fields = objNdchgeCls.Fields;

            //取旧库的 线状地物 游标
            QueryDef objectQueryDefXzdwGxgc = new QueryDef();
            // The query sets only a cursor type and no filter, so the cursor walks the layer's
            // rows.
            objectQueryDefXzdwGxgc.CursorType = SetCursorType.UpdateCursor | SetCursorType.ReadOnly;
            MapGIS.GeoDataBase.RecordSet recordSetXzdwGxgc = sfclsXzdwGxgc.Select(objectQueryDefXzdwGxgc);

            // A failed select exits before BeginBatch, so only the query and the record need
            // releasing here.
            if (null == recordSetXzdwGxgc)
            {
                objectQueryDefXzdwGxgc.Dispose();
                rcdNdChge.Dispose();

                return;
            }

            //计算地类编码之前需获知字段的序号
            int iDLBM = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "地类编码");
            //假设该线状地物已经做过拓扑叠加处理，以便准确的计算线状地物的的面积（‰）
            int iLOID = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "LOID");
            // The L* and R* groups hold the object id, land code and area for the left and right
            // side of the feature. Deduct-parcel location and number fields 1 pair with the left
            // side and fields 2 with the right, as the two branches below show.
            int iLDLBM = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "LDLBM");
            int iLAREA = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "LAREA");
            int iROID = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "ROID");
            int iRDLBM = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "RDLBM");
            int iRAREA = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "RAREA");
            int iKcdlZldm1 = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "扣除图斑座落代码1");
            int iKcdlTbbh1 = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "扣除图斑编号1");
            int iKcdlZldm2 = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "扣除图斑座落代码2");
            int iKcdlTbbh2 = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "扣除图斑编号2");
            // The after-change location and parcel number are shared by both sides of a row.
            int iZldm0 = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "座落单位代码0");
            int iTbbh0 = BaseFldOper.bridadorGetFieldNo(sfclsXzdwGxgc, "图斑编号0");

            // Working strings live outside the loop; each is reassigned in an iteration before it
            // is read.
            string strDlbm = "";
            long lngLOID = 0;
            string strLdlbm = "";
            string strLarea = "";
            long lngROID = 0;
            string strRdlbm = "";
            string strRarea = "";
            string strKcdlzldm1 = "";
            string strKcdltbbh1 = "";
            string strKcdlzldm2 = "";
            string strKcdltbbh2 = "";
            string strZldm0 = "";
            string strTbbh0 = "";

            MapGIS.GeoObjects.Att.Record recordSet = null;

            // Opens one batch around every Append in the loop; EndBatch after the loop closes it.
            objNdchgeCls.BeginBatch(BatchType.Insert | BatchType.Others);   //注意这里不能BEGINBATCH，要素类插入有bug
            // The loop continues only while the move result differs from both IsBOF and IsEOF. A
            // successful move (true) therefore continues only while the cursor sits at neither
            // end.
            for (bool result = recordSetXzdwGxgc.MoveFirst(); !result.Equals(recordSetXzdwGxgc.IsBOF) && !result.Equals(recordSetXzdwGxgc.IsEOF); result = recordSetXzdwGxgc.MoveNext())
            {
                recordSet = recordSetXzdwGxgc.Att;
                strDlbm = recordSet.GetFldToStr(iDLBM);
                strZldm0 = recordSet.GetFldToStr(iZldm0);
                strTbbh0 = recordSet.GetFldToStr(iTbbh0);

                // TryParse yields 0 for empty or non-numeric text, so such a side counts as
                // absent.
                long.TryParse(recordSet.GetFldToStr(iLOID), out lngLOID);
                long.TryParse(recordSet.GetFldToStr(iROID), out lngROID);
                // Rows with no positive left or right id produce no record.
                if (lngLOID <= 0 && lngROID <= 0)
                {
                    continue;
                }

                // Left and right are tested independently, so one source row can yield zero, one
                // or two change records.
                if (lngLOID > 0)
                {
                    #region
                    strLdlbm = recordSet.GetFldToStr(iLDLBM);
                    //and 计算地类编码
                    if (strLdlbm.Length > 4)
                    {
                        // Keeps the first four characters: "1234567" becomes "1234", while "12"
                        // stays as it is.
                        strLdlbm = strLdlbm.Substring(0, 4);
                    }
                    strLarea = recordSet.GetFldToStr(iLAREA);

                    strKcdlzldm1 = recordSet.GetFldToStr(iKcdlZldm1);
                    strKcdltbbh1 = recordSet.GetFldToStr(iKcdlTbbh1);

                    //假设该线状地物已经做过拓扑叠加处理，以便准确的计算线状地物的的面积（‰）
                    if (dicDlbm.ContainsKey(strDlbm) && dicDlbm[strDlbm] != strLdlbm)
                    {
                        // A record is written only when strDlbm is a key of dicDlbm and its mapped
                        // value differs from the truncated left code. With dicDlbm["1234567"] =
                        // "1234", an LDLBM of "1234999" truncates to "1234" and writes nothing,
                        // while "5678" writes a record. Codes missing from the dictionary never
                        // write. The before side takes the deduct location/number 1 and the full
                        // strDlbm; ownership, slope and farmland type are blanked.
                        rcdNdChge.set_FldVal(ndChgeFldNo.nZldm, strKcdlzldm1);
                        rcdNdChge.set_FldVal(ndChgeFldNo.nDlbm, strDlbm);
                        rcdNdChge.set_FldVal(ndChgeFldNo.nTbbh, strKcdltbbh1);
                        rcdNdChge.set_FldVal(ndChgeFldNo.nQsxz, "");
                        rcdNdChge.set_FldVal(ndChgeFldNo.nGdpdj, "");
                        rcdNdChge.set_FldVal(ndChgeFldNo.nGdlx, "");
                        rcdNdChge.set_FldVal(ndChgeFldNo.nZldm0, strZldm0);
                        // The after code is the truncated left code, alongside the row's shared
                        // after location and number.
                        rcdNdChge.set_FldVal(ndChgeFldNo.nDlbm0, strLdlbm);
                        rcdNdChge.set_FldVal(ndChgeFldNo.nTbbh0, strTbbh0);
                        rcdNdChge.set_FldVal(ndChgeFldNo.nQsxz0, "");
                        rcdNdChge.set_FldVal(ndChgeFldNo.nGdpdj0, "");
                        rcdNdChge.set_FldVal(ndChgeFldNo.nGdlx0, "");
                        // The left area text fills both decrease and increase, so a side of "12.5"
                        // records 12.5 in each.
                        rcdNdChge.SetFldFromStr(ndChgeFldNo.nBgmjjs, strLarea);
                        rcdNdChge.SetFldFromStr(ndChgeFldNo.nBgmjzj, strLarea);
                        // Source marker 0 sets this layer apart from the scattered flow's 1; both
                        // flows write target marker 2.
                        rcdNdChge.SetFldFromStr(ndChgeFldNo.nFromType, (0).ToString());
                        rcdNdChge.SetFldFromStr(ndChgeFldNo.nToType, (2).ToString());

                        // Appends the attribute record alone, passing null for the other two
                        // arguments.
                        objNdchgeCls.Append(null, rcdNdChge, null);
                    }
                    #endregion
                }
                if (lngROID > 0)
                {
                    #region
                    // The right side mirrors the left, using RDLBM, RAREA and the deduct
                    // location/number fields 2.
                    strRdlbm = recordSet.GetFldToStr(iRDLBM);
                    //and 计算地类编码
                    if (strRdlbm.Length > 4)
                    {
                        strRdlbm = strRdlbm.Substring(0, 4);
                    }

                    strRarea = recordSet.GetFldToStr(iRAREA);

                    strKcdlzldm2 = recordSet.GetFldToStr(iKcdlZldm2);
                    strKcdltbbh2 = recordSet.GetFldToStr(iKcdlTbbh2);

                    //假设该线状地物已经做过拓扑叠加处理，以便准确的计算线状地物的的面积（‰）
                    if (dicDlbm.ContainsKey(strDlbm) && dicDlbm[strDlbm] != strRdlbm)
                    {
                        // This is the same field layout as the left branch, with the right side's
                        // source values.
                        rcdNdChge.set_FldVal(ndChgeFldNo.nZldm, strKcdlzldm2);
                        rcdNdChge.set_FldVal(ndChgeFldNo.nDlbm, strDlbm);
                        rcdNdChge.set_FldVal(ndChgeFldNo.nTbbh, strKcdltbbh2);
                        rcdNdChge.set_FldVal(ndChgeFldNo.nQsxz, "");
                        rcdNdChge.set_FldVal(ndChgeFldNo.nGdpdj, "");
                        rcdNdChge.set_FldVal(ndChgeFldNo.nGdlx, "");
                        rcdNdChge.set_FldVal(ndChgeFldNo.nZldm0, strZldm0);
                        rcdNdChge.set_FldVal(ndChgeFldNo.nDlbm0, strRdlbm);
                        rcdNdChge.set_FldVal(ndChgeFldNo.nTbbh0, strTbbh0);
                        rcdNdChge.set_FldVal(ndChgeFldNo.nQsxz0, "");
                        rcdNdChge.set_FldVal(ndChgeFldNo.nGdpdj0, "");
                        rcdNdChge.set_FldVal(ndChgeFldNo.nGdlx0, "");
                        // The right area text fills both decrease and increase, as on the left
                        // side.
                        rcdNdChge.SetFldFromStr(ndChgeFldNo.nBgmjjs, strRarea);
                        rcdNdChge.SetFldFromStr(ndChgeFldNo.nBgmjzj, strRarea);
                        rcdNdChge.SetFldFromStr(ndChgeFldNo.nFromType, (0).ToString());
                        rcdNdChge.SetFldFromStr(ndChgeFldNo.nToType, (2).ToString());

                        objNdchgeCls.Append(null, rcdNdChge, null);
                    }
                    #endregion
                }
            }

            // Closes the batch opened before the loop once every row has been visited.
            objNdchgeCls.EndBatch();

            objectQueryDefXzdwGxgc.Dispose();
            rcdNdChge.Dispose();
            // The cursor is detached and disposed only after EndBatch, when all reads are done.
            recordSetXzdwGxgc.Detach();
            recordSetXzdwGxgc.Dispose();
        }

        /// <summary>
        /// 根据[零星地物更改层]生成第三次全国土地调查数据库的[年度变更层]
        /// </summary>
        /// <param name="sfclsLxdwGxgc">[零星地物更改层]</param>
        /// <param name="objNdchgeCls">[年度层变更要素类]</param>
        /// <param name="dicDlbm">[地类编码7位->4位字典]</param>
        private static void BridadorComputeLxdwFlow(SFeatureCls sfclsLxdwGxgc, ObjectCls objNdchgeCls, Dictionary<string, string> dicDlbm)
        {
            // Nothing is written when either the source layer or the target class is null.
            if (null == sfclsLxdwGxgc || null == objNdchgeCls)
                return;

            //新的年度变更层 字段序号
            NdChgeFldNo ndChgeFldNo = GetNDCHGEFldNo(objNdchgeCls.Fields);

            //新作的年度变更层 记录
            Record rcdNdChge = new Record();
            // As in the linear flow, one record is reused and every target field is overwritten
            // before each Append.
            rcdNdChge.Fields = objNdchgeCls.Fields;

            //取旧库的 零星地物 游标
            QueryDef objectQueryDefXzdwGxgc = new QueryDef();
            objectQueryDefXzdwGxgc.CursorType = SetCursorType.UpdateCursor | SetCursorType.ReadOnly;
            // The query sets only a cursor type and no filter, so the cursor walks the layer's
            // rows.
            MapGIS.GeoDataBase.RecordSet recordSetXzdwGxgc = sfclsLxdwGxgc.Select(objectQueryDefXzdwGxgc);

            // A failed select exits before BeginBatch, so only the query and the record need
            // releasing.
            if (null == recordSetXzdwGxgc)
            {
                objectQueryDefXzdwGxgc.Dispose();
                rcdNdChge.Dispose();

                return;
            }

            //计算地类编码之前需获知字段的序号
            int iDLBM = BaseFldOper.bridadorGetFieldNo(sfclsLxdwGxgc, "地类编码");
            // Before values come from 地类编码, 座落单位代码 and 座落图斑编号. After values come from 地类编码00,
            // 座落单位代码00 and 图斑编号0, and the area from 零星地物面积.
            int iDLBM0 = BaseFldOper.bridadorGetFieldNo(sfclsLxdwGxgc, "地类编码00");
            int iLXDWMJ = BaseFldOper.bridadorGetFieldNo(sfclsLxdwGxgc, "零星地物面积");
            int iZldm = BaseFldOper.bridadorGetFieldNo(sfclsLxdwGxgc, "座落单位代码");
            int iTbbh = BaseFldOper.bridadorGetFieldNo(sfclsLxdwGxgc, "座落图斑编号");
            int iZldm0 = BaseFldOper.bridadorGetFieldNo(sfclsLxdwGxgc, "座落单位代码00");
            int iTbbh0 = BaseFldOper.bridadorGetFieldNo(sfclsLxdwGxgc, "图斑编号0");

            string strDlbm = "";
            string strDlbm0 = "";
            string strLxdwmj = "";
            string strZldm = "";
            string strTbbh = "";
            string strZldm0 = "";
            string strTbbh0 = "";

            MapGIS.GeoObjects.Att.Record recordSet = null;

            // Opens one batch around every Append in the loop; EndBatch after the loop closes it.
            objNdchgeCls.BeginBatch(BatchType.Insert | BatchType.Others);   //注意这里不能BEGINBATCH，要素类插入有bug
            // The loop uses the same stop test as the linear flow: a move result that differs from
            // both IsBOF and IsEOF.
            for (bool result = recordSetXzdwGxgc.MoveFirst(); !result.Equals(recordSetXzdwGxgc.IsBOF) && !result.Equals(recordSetXzdwGxgc.IsEOF); result = recordSetXzdwGxgc.MoveNext())
            {
                recordSet = recordSetXzdwGxgc.Att;
                strDlbm = recordSet.GetFldToStr(iDLBM);
                strDlbm0 = recordSet.GetFldToStr(iDLBM0);
                //此处计算的是地类编码
                if (strDlbm0.Length > 4)
                {
                    // Only the after code is cut to four characters; for example "1234567" becomes
                    // "1234". The before code keeps its full length.
                    strDlbm0 = strDlbm0.Substring(0, 4);
                }
                strLxdwmj = recordSet.GetFldToStr(iLXDWMJ);

                strZldm = recordSet.GetFldToStr(iZldm);
                strTbbh = recordSet.GetFldToStr(iTbbh);
                strZldm0 = recordSet.GetFldToStr(iZldm0);
                strTbbh0 = recordSet.GetFldToStr(iTbbh0);

                // Each row yields at most one record, and only when strDlbm maps through dicDlbm
                // to a value other than the truncated after code. With dicDlbm["1234567"] = "1234"
                // and an after code of "1234", nothing is written.
                if (dicDlbm.ContainsKey(strDlbm) && dicDlbm[strDlbm] != strDlbm0)
                {
                    // The layout matches the linear flow, except that location and number come
                    // straight from this layer, with no deduct fields.
                    rcdNdChge.set_FldVal(ndChgeFldNo.nZldm, strZldm);
                    rcdNdChge.set_FldVal(ndChgeFldNo.nDlbm, strDlbm);
                    rcdNdChge.set_FldVal(ndChgeFldNo.nTbbh, strTbbh);
                    rcdNdChge.set_FldVal(ndChgeFldNo.nQsxz, "");
                    rcdNdChge.set_FldVal(ndChgeFldNo.nGdpdj, "");
                    rcdNdChge.set_FldVal(ndChgeFldNo.nGdlx, "");
                    rcdNdChge.set_FldVal(ndChgeFldNo.nZldm0, strZldm0);
                    rcdNdChge.set_FldVal(ndChgeFldNo.nDlbm0, strDlbm0);
                    rcdNdChge.set_FldVal(ndChgeFldNo.nTbbh0, strTbbh0);
                    rcdNdChge.set_FldVal(ndChgeFldNo.nQsxz0, "");
                    rcdNdChge.set_FldVal(ndChgeFldNo.nGdpdj0, "");
                    rcdNdChge.set_FldVal(ndChgeFldNo.nGdlx0, "");
                    // The scattered area text fills both decrease and increase.
                    rcdNdChge.SetFldFromStr(ndChgeFldNo.nBgmjjs, strLxdwmj);
                    rcdNdChge.SetFldFromStr(ndChgeFldNo.nBgmjzj, strLxdwmj);
                    // Source marker 1 identifies this layer's rows against the linear flow's 0.
                    rcdNdChge.SetFldFromStr(ndChgeFldNo.nFromType, (1).ToString());
                    rcdNdChge.SetFldFromStr(ndChgeFldNo.nToType, (2).ToString());

                    objNdchgeCls.Append(null, rcdNdChge, null);
                }
            }

            // Closes the batch before the cursor and record are released.
            objNdchgeCls.EndBatch();

            objectQueryDefXzdwGxgc.Dispose();
            rcdNdChge.Dispose();
            recordSetXzdwGxgc.Detach();
            recordSetXzdwGxgc.Dispose();
        }

        /// <summary>
        /// 取年度变更层的字段索引号
        /// </summary>
        /// <param name="fieldsNdChge"></param>
        /// <returns>可能为 NULL</returns>
        private static NdChgeFldNo GetNDCHGEFldNo(Fields fieldsNdChge)
        {
            // Returns null for a missing field set.
            if (null == fieldsNdChge)
                return null;

            NdChgeFldNo ndChgeFldNo = new NdChgeFldNo();

            // Each index is looked up by exact field name. These sixteen names are the ones
            // AddNdchangeFld creates.
            ndChgeFldNo.nZldm = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更前座落代码");
            ndChgeFldNo.nDlbm = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更前地类编码");
            ndChgeFldNo.nTbbh = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更前图斑编号");
            ndChgeFldNo.nQsxz = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更前权属性质");
            ndChgeFldNo.nGdpdj = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更前耕地坡度级别");
            ndChgeFldNo.nGdlx = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更前耕地类型");
            ndChgeFldNo.nZldm0 = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更后座落代码");
            ndChgeFldNo.nDlbm0 = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更后地类编码");
            ndChgeFldNo.nTbbh0 = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更后图斑编号");
            ndChgeFldNo.nQsxz0 = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更后权属性质");
            ndChgeFldNo.nGdpdj0 = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更后耕地坡度级别");
            ndChgeFldNo.nGdlx0 = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更后耕地类型");
            ndChgeFldNo.nBgmjjs = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更面积减少");
            ndChgeFldNo.nBgmjzj = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "变更面积增加");
            ndChgeFldNo.nFromType = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "来源图层");
            ndChgeFldNo.nToType = BaseFldOper.bridadorGetFieldNo(fieldsNdChge, "目的图层");

            return ndChgeFldNo;
        }

        /// <summary>
        /// 添加年度变更层的字段
        /// </summary>
        /// <returns></returns>
        private static Fields AddNdchangeFld()
        {
            // Builds a fresh field set; callers receive it to define the target class.
            Fields fields = new Fields();

            //变更前座落单位代码
            BaseFldOper.bridadorAppendFld(ref fields, "变更前座落代码", FieldType.FldStr, 1, 255, 2);

            //变更前地类编码
            BaseFldOper.bridadorAppendFld(ref fields, "变更前地类编码", FieldType.FldStr, 1, 255, 2);

            //变更前图斑编号
            BaseFldOper.bridadorAppendFld(ref fields, "变更前图斑编号", FieldType.FldStr, 1, 255, 2);

            //变更前权属性质
            BaseFldOper.bridadorAppendFld(ref fields, "变更前权属性质", FieldType.FldStr, 1, 255, 2);

            //变更前耕地坡度级别
            BaseFldOper.bridadorAppendFld(ref fields, "变更前耕地坡度级别", FieldType.FldStr, 1, 255, 2);

            //变更前耕地类型
            BaseFldOper.bridadorAppendFld(ref fields, "变更前耕地类型", FieldType.FldStr, 1, 255, 2);

            //变更后座落单位代码
            BaseFldOper.bridadorAppendFld(ref fields, "变更后座落代码", FieldType.FldStr, 1, 255, 2);

            //变更后地类编码
            BaseFldOper.bridadorAppendFld(ref fields, "变更后地类编码", FieldType.FldStr, 1, 255, 2);

            //变更后图斑编号
            BaseFldOper.bridadorAppendFld(ref fields, "变更后图斑编号", FieldType.FldStr, 1, 255, 2);

            //变更后权属性质
            BaseFldOper.bridadorAppendFld(ref fields, "变更后权属性质", FieldType.FldStr, 1, 255, 2);

            //变更后耕地坡度级别
            BaseFldOper.bridadorAppendFld(ref fields, "变更后耕地坡度级别", FieldType.FldStr, 1, 255, 2);

            //变更后耕地类型
            BaseFldOper.bridadorAppendFld(ref fields, "变更后耕地类型", FieldType.FldStr, 1, 255, 2);

            //变更面积减少
            BaseFldOper.bridadorAppendFld(ref fields, "变更面积减少", FieldType.FldDouble, 1, 15, 2);

            //变更面积增加
            BaseFldOper.bridadorAppendFld(ref fields, "变更面积增加", FieldType.FldDouble, 1, 15, 2);

            //来源图层
            BaseFldOper.bridadorAppendFld(ref fields, "来源图层", FieldType.FldLong, 1, 10, 2);

            //目的图层
            BaseFldOper.bridadorAppendFld(ref fields, "目的图层", FieldType.FldLong, 1, 10, 2);

            // The fields come back in the order appended: six before fields, six after fields, two
            // areas, then two markers.
            return fields;
        }

        /// <summary>
        /// 取地类图斑更改层 字段索引号
        /// </summary>
        /// <param name="fieldsGxGc"></param>
        /// <returns></returns>
        private static DltbGxgcFldNo GetDltbGcFldNo(Fields fieldsGxGc)
        {
            // Returns null for a missing field set.
            if (null == fieldsGxGc)
                return null;

            DltbGxgcFldNo dltbGxgcFldNo = new DltbGxgcFldNo();

            // The before group uses plain names. Its linear and scattered area fields have no
            // after counterpart.
            dltbGxgcFldNo.nZldm = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "座落单位代码");
            dltbGxgcFldNo.nDlbm = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "地类编码");
            dltbGxgcFldNo.nKcdlbm = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "扣除地类编码");
            dltbGxgcFldNo.nTbbh = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "图斑编号");
            dltbGxgcFldNo.nQsxz = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "权属性质");
            dltbGxgcFldNo.nKcdlxs = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "扣除地类系数");
            dltbGxgcFldNo.nXzdw = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "线状地物面积");
            dltbGxgcFldNo.nLxdw = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "零星地物面积");
            dltbGxgcFldNo.nDlmj = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "图斑地类面积");
            dltbGxgcFldNo.nKcmj = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "扣除地类面积");
            dltbGxgcFldNo.nGdpdj = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "耕地坡度级别");
            dltbGxgcFldNo.nGdlx = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "耕地类型");

            // The after group uses the same names with a "0" suffix; 城镇村属性码 has no before/after
            // pair.
            dltbGxgcFldNo.nZldm0 = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "座落单位代码0");
            dltbGxgcFldNo.nDlbm0 = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "地类编码0");
            dltbGxgcFldNo.nKcdlbm0 = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "扣除地类编码0");
            dltbGxgcFldNo.nTbbh0 = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "图斑编号0");
            dltbGxgcFldNo.nQsxz0 = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "权属性质0");
            dltbGxgcFldNo.nKcdlxs0 = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "扣除地类系数0");
            dltbGxgcFldNo.nDlmj0 = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "图斑地类面积0");
            dltbGxgcFldNo.nKcmj0 = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "扣除地类面积0");
            dltbGxgcFldNo.nGdpdj0 = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "耕地坡度级别0");
            dltbGxgcFldNo.nGdlx0 = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "耕地类型0");
            dltbGxgcFldNo.nCzcSxm = BaseFldOper.bridadorGetFieldNo(fieldsGxGc, "城镇村属性码");

            return dltbGxgcFldNo;
        }

        /// <summary>
        /// 根据地类图斑更改层，获取字段值
        /// </summary>
        /// <param name="rcdGxgc">地类图斑更改层的记录</param>
        /// <param name="dltbGxgcFldNo">地类图斑更改层的字段索引号</param>
        /// <returns></returns>
        private static DltbGxgcFldValue GetDltbGcFldValueForCHGRCD(MapGIS.GeoObjects.Att.Record rcdGxgc, DltbGxgcFldNo dltbGxgcFldNo)
        {
            DltbGxgcFldValue dltbGxgcFldValue = null;
            // Returns null when either the record or the index holder is missing.
            if (null == rcdGxgc || null == dltbGxgcFldNo)
                return null;

            dltbGxgcFldValue = new DltbGxgcFldValue();

            // TryParse leaves 0 when the text is empty or not a number, so "abc" reads as 0.0.
            double.TryParse(rcdGxgc.GetFldToStr(dltbGxgcFldNo.nXzdw), out dltbGxgcFldValue.dXwmj);
            double.TryParse(rcdGxgc.GetFldToStr(dltbGxgcFldNo.nLxdw), out dltbGxgcFldValue.dLwmj);
            double.TryParse(rcdGxgc.GetFldToStr(dltbGxgcFldNo.nKcdlxs), out dltbGxgcFldValue.dKcdlxs);
            double.TryParse(rcdGxgc.GetFldToStr(dltbGxgcFldNo.nDlmj), out dltbGxgcFldValue.dDlmj);
            double.TryParse(rcdGxgc.GetFldToStr(dltbGxgcFldNo.nKcmj), out dltbGxgcFldValue.dKcmj);
            // String fields are copied exactly as read, with no trimming or truncation.
            dltbGxgcFldValue.strZldm = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nZldm);
            dltbGxgcFldValue.strDlbm = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nDlbm);
            dltbGxgcFldValue.strKcdlbm = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nKcdlbm);
            dltbGxgcFldValue.strTbbh = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nTbbh);
            dltbGxgcFldValue.strQsxz = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nQsxz);
            dltbGxgcFldValue.strGdpdj = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nGdpdj);
            dltbGxgcFldValue.strGdlx = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nGdlx);

            // The after group parses the same numeric fields except the linear and scattered
            // areas, which have no after values.
            double.TryParse(rcdGxgc.GetFldToStr(dltbGxgcFldNo.nKcdlxs0), out dltbGxgcFldValue.dKcdlxs0);
            double.TryParse(rcdGxgc.GetFldToStr(dltbGxgcFldNo.nDlmj0), out dltbGxgcFldValue.dDlmj0);
            double.TryParse(rcdGxgc.GetFldToStr(dltbGxgcFldNo.nKcmj0), out dltbGxgcFldValue.dKcmj0);
            dltbGxgcFldValue.strZldm0 = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nZldm0);
            string strDlbm0 = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nDlbm0);
            // Only the after land code is cut to four characters, matching the two flows, which
            // also write a full before code and a four-character after code.
            if (strDlbm0.Length > 4)
            {
                strDlbm0 = strDlbm0.Substring(0, 4);
            }
            dltbGxgcFldValue.strDlbm0 = strDlbm0;
            dltbGxgcFldValue.strKcdlbm0 = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nKcdlbm0);
            dltbGxgcFldValue.strTbbh0 = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nTbbh0);
            dltbGxgcFldValue.strQsxz0 = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nQsxz0);
            dltbGxgcFldValue.strGdpdj0 = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nGdpdj0);
            dltbGxgcFldValue.strGdlx0 = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nGdlx0);
            dltbGxgcFldValue.strCzcsxm = rcdGxgc.GetFldToStr(dltbGxgcFldNo.nCzcSxm);

            return dltbGxgcFldValue;
        }

        /// <summary>
        /// 把记录添加到年度变更要素类中
        /// </summary>
        /// <param name="ndChgeFldValue">包含字段值的结构体</param>
        /// <param name="ndChgeFldNo">年度变更层字段序号的结构体，反映字段在记录的字段集合</param>
        /// <param name="rcdNdChge">年度变更层字段集</param>
        /// <returns></returns>
        public static bool AppendOClsRcdFromMem(
            NdChgeFldValue ndChgeFldValue,
            NdChgeFldNo ndChgeFldNo,
            ref Record rcdNdChge)
        {
            // Returns false and leaves the record untouched if any argument is null.
            if (
                null == ndChgeFldValue ||
                null == ndChgeFldNo ||
                null == rcdNdChge)
                return false;

            string strGdpdj = ndChgeFldValue.strGdpdj;
            string strGdpdj0 = ndChgeFldValue.strGdpdj0;
            string strGdlx = ndChgeFldValue.strGdlx;
            string strGdlx0 = ndChgeFldValue.strGdlx0;
            string strDlbm = ndChgeFldValue.strDlbm;
            string strDlbm0 = ndChgeFldValue.strDlbm0;
            string strQsxz = ndChgeFldValue.strQsxz;
            string strQsxz0 = ndChgeFldValue.strQsxz0;

            // All sixteen target fields are overwritten, so the same record can be reused across
            // calls without stale values.
            rcdNdChge.set_FldVal(ndChgeFldNo.nZldm, ndChgeFldValue.strZldm);  //变更前座落代码
            rcdNdChge.set_FldVal(ndChgeFldNo.nDlbm, ndChgeFldValue.strDlbm);  //变更前地类编码
            rcdNdChge.set_FldVal(ndChgeFldNo.nTbbh, ndChgeFldValue.strTbbh);  //变更前图斑编号
            rcdNdChge.set_FldVal(ndChgeFldNo.nQsxz, ndChgeFldValue.strQsxz);  //变更前权属性质
            rcdNdChge.set_FldVal(ndChgeFldNo.nGdpdj, ndChgeFldValue.strGdpdj);    //变更前耕地级别
            rcdNdChge.set_FldVal(ndChgeFldNo.nGdlx, ndChgeFldValue.strGdlx);  //变更前耕地类型
            rcdNdChge.set_FldVal(ndChgeFldNo.nZldm0, ndChgeFldValue.strZldm0);    //变更后座落代码
            rcdNdChge.set_FldVal(ndChgeFldNo.nDlbm0, ndChgeFldValue.strDlbm0);    //变更后地类编码
            rcdNdChge.set_FldVal(ndChgeFldNo.nTbbh0, ndChgeFldValue.strTbbh0);    //变更后图斑编号
            rcdNdChge.set_FldVal(ndChgeFldNo.nQsxz0, ndChgeFldValue.strQsxz0);    //变更后权属性质
            rcdNdChge.set_FldVal(ndChgeFldNo.nGdpdj0, ndChgeFldValue.strGdpdj0);  //变更后耕地级别
            rcdNdChge.set_FldVal(ndChgeFldNo.nGdlx0, ndChgeFldValue.strGdlx0);    //变更后耕地类型
            // Areas and markers are written as typed values rather than parsed from text, unlike
            // the two layer flows.
            rcdNdChge.set_FldVal(ndChgeFldNo.nBgmjjs, ndChgeFldValue.dBgmjjs);    //变更面积减少
            rcdNdChge.set_FldVal(ndChgeFldNo.nBgmjzj, ndChgeFldValue.dBgmjzj); //变更面积增加
            rcdNdChge.set_FldVal(ndChgeFldNo.nFromType, ndChgeFldValue.lFromType);   //来源图层
            rcdNdChge.set_FldVal(ndChgeFldNo.nToType, ndChgeFldValue.lToType);   //目的图层

            // The method only fills rcdNdChge; appending it to a class is left to the caller.
            return true;
        }
    }
}
