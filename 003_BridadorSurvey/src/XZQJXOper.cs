/*
 * Builds administrative boundary lines from district polygons and fills in their type and nature
 * attributes. PickUpXzjx can first convert the district polygons' arcs into line features, reset
 * FROM_STATEID and clip the arcs, then optionally call BridadorXzjxAttEva. That method maps each
 * district record ID to its district code, builds a region index over the districts, and for each
 * boundary line finds the districts on its left and right. The lines' codes are compared, and the
 * results are written through one batch update buffer, followed by fixed values for the state,
 * layer and ID fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoDataBase;
using Bridador.GisOper;
using Bridador.MGBaseSurvey;


namespace Bridador.Survey
{
    /// <summary>
    /// 行政区界线操作类
    /// </summary>
    public class XZQJXOper
    {
        /// <summary>
        /// Returns false only when line conversion or clipping fails. The attribute step's own
        /// result is not passed on, so true comes back once extraction has succeeded or was
        /// skipped.
        /// </summary>
        public bool PickUpXzjx(SFeatureCls sfclsXzq, SFeatureCls sfclsZd,SFeatureCls sfclsXzjx, bool bPickUp, bool bDljxAtt)
        {
            Bridador.BaseOper.DebugTool.yDebugStrTime("提取行政区界线开始... ");
            if (bPickUp)
            {
                if (!SurveyTopoOper.ArcToLin(sfclsXzq, sfclsXzjx))
                    return false;

                int iFromState = BaseGisOper.BaseFldOper.bridadorGetFieldNo(sfclsXzjx, "FROM_STATEID");

                // The reset happens only when the FROM_STATEID field exists; a missing field gives
                // a negative number and skips it.
                if (iFromState >= 0)
                    SurveyAttOper.AttSetBat(sfclsXzjx, (short)iFromState, "0");


                // If clipping fails, the method returns before any attributes are assigned.
                if (!SurveyTopoOper.AutoClipArc(sfclsXzjx, 0.0000000001))
                    return false;
            }

            //行政界线要素属性的赋值
            if (bDljxAtt)
            {
                BridadorXzjxAttEva(sfclsXzq, sfclsZd, sfclsXzjx);
            }

            Bridador.BaseOper.DebugTool.yDebugStrTime("提取行政区界线结束... ");
            return true;
        }
        /// <summary>
        /// 行政界线类型赋值，取值规则详见数据加工细则
        /// </summary>
        /// <param name="sfclsXzq">县级以上行政管辖区</param>
        /// <param name="sfclsZd">宗地</param>
        /// <param name="sfclsXzjx">行政界线</param>
        /// <returns></returns>
        private bool BridadorXzjxAttEva(SFeatureCls sfclsXzq, SFeatureCls sfclsZd, SFeatureCls sfclsXzjx)
        {
            Bridador.BaseOper.DebugTool.yDebugStrTime("行政界线属性赋值开始... ");
            if (null == sfclsXzq || null == sfclsXzjx)
                return false;

            Fields fds = sfclsXzjx.Fields;
            if (null == fds || !(fds.Count > 0))
                return false;

            //界线性质字段号
            int iJxxzIndex = fds.IndexOf("界线性质");

            //界线类型
            int iJxlxIndex = fds.IndexOf("界线类型");

            int iLengthIndex = fds.IndexOf("mpLength");

            // Both target fields must exist, because their numbers form the batch update index
            // array further down.
            if (iJxxzIndex < 0 || iJxlxIndex < 0)
                return false;

            QueryDef qdJxMap = new QueryDef();
            qdJxMap.CursorType = SetCursorType.umReadOnly;
            RecordSet rdsJxMap = sfclsXzjx.Select(qdJxMap);
            if (null == rdsJxMap || !(rdsJxMap.Count > 0))
            {
                qdJxMap.Dispose();
                return false;
            }

            var dicRec = new Dictionary<long, string>();

            //建立ID和行政区代码关系

            QueryDef qdXzqMap = new QueryDef();
            qdXzqMap.CursorType = SetCursorType.umReadOnly | SetCursorType.umSpatialFilter;
            RecordSet rdsXzqMap = sfclsXzq.Select(qdXzqMap);
            if (null == rdsXzqMap || !(rdsXzqMap.Count > 0))
            {
                qdJxMap.Dispose();
                rdsJxMap.Dispose();
                qdXzqMap.Dispose();
                return false;
            }


            long lId = 0;
            Record recTemp = null;
            string strTemp = "";

            // Walks every district record and stores its code by record ID. Records with a
            // non-positive ID or no attributes are left out, so their lines later find no code.
            for (bool bMove = rdsXzqMap.MoveFirst(); bMove && !rdsXzqMap.IsBOF && !rdsXzqMap.IsEOF; bMove = rdsXzqMap.MoveNext())
            {
                strTemp = "";
                lId = rdsXzqMap.CurrentID;
                recTemp = rdsXzqMap.Att;
                if (lId <= 0 || null == recTemp)
                    continue;

                strTemp = recTemp.GetFldToStr("行政区代码");

                dicRec.Add(lId, strTemp);
            }
            qdXzqMap.Dispose();
            rdsXzqMap.Dispose();


            //建立索引
            Bridador.BaseOper.DebugTool.yDebugStrTime("建立行政区索引开始...");
            // The region index over the district layer is what turns each boundary line into the
            // IDs of the districts on its left and right.
            Bridador.BaseGisOper.RegIndex indexEva = new Bridador.BaseGisOper.RegIndex(sfclsXzq);
            Bridador.BaseOper.DebugTool.yDebugStrTime("建立行政区索引结束...");
            Bridador.BaseOper.DebugTool.yDebugStrTime("宗地图层缺少所有权类型字段，行政区界线性质将全部默认赋值为600001");
            long lFidJx = 0;
            string strLeft = "", strRigth = "";
            IGeometry pGeom = null;
            string strTypLeft = null, strTypRight = null, strRmin1 = null;
            double dMin = 0.0;
            //界线类型,界线性质索引
            short[] sIndexs = new short[2];
            // The order of these field numbers must match the order of the values in pVals: type
            // first, nature second.
            sIndexs[0] = (short)iJxlxIndex; sIndexs[1] = (short)iJxxzIndex;
            UpdateBuffer upJx = sfclsXzjx.BatUpdateAtt(sIndexs);
            for (bool bMove = rdsJxMap.MoveFirst(); bMove && !rdsJxMap.IsBOF && !rdsJxMap.IsEOF; bMove = rdsJxMap.MoveNext())
            {
                lFidJx = rdsJxMap.CurrentID;
                if (lFidJx <= 0)
                    continue;
                pGeom = rdsJxMap.Geometry;
                if (null == pGeom || !(pGeom is GeoVarLine))
                    continue;
                GeoVarLine pGeoLine = pGeom as GeoVarLine;
                if (null == pGeoLine)
                    continue;
                Dots pDots = pGeoLine.Get2Dots();
                if (null == pDots)
                    continue;
                // These values are reset for every line so that one line's result never carries
                // over to the next.
                strRmin1 = strRigth = strLeft = null;
                dMin = 0.0;
                long lIdLeftRef=0,lIdRightRef=0;
                indexEva.GetLinLRReg(pDots, ref lIdLeftRef, ref lIdRightRef, (short)0, 0.0001);

                //左右均为空时，界线与行政区范围毫无关系，界线类型不赋值
                if (lIdLeftRef > 0 && lIdRightRef > 0)
                {
                    strTypLeft = ""; strTypRight = "";

                    //跨界
                    //先获取左右邻地，行政区的附属行政区划代码
                    if (dicRec.ContainsKey(lIdLeftRef))
                        strTypLeft = dicRec[lIdLeftRef];
                    if (dicRec.ContainsKey(lIdRightRef))
                        strTypRight = dicRec[lIdRightRef];

                    // A type is set only when both neighbours have a code. If either side is
                    // missing from the map, the type stays null.
                    if (!string.IsNullOrEmpty(strTypLeft) && !string.IsNullOrEmpty(strTypRight))
                    {
                        // Codes are padded to 12 digits, then compared on prefixes of 2, 4, 6, 9
                        // and 12 digits; the first prefix that differs picks the level. For
                        // example, 420102 and 420103 become 420102000000 and 420103000000. They
                        // agree on 42 and 4201 but differ at 6 digits, giving 650200. Identical
                        // codes match every prefix and leave the type null.
                        if (strTypLeft.Length < 12)
                            strTypLeft = strTypLeft.PadRight(12, '0');
                        if (strTypRight.Length < 12)
                            strTypRight = strTypRight.PadRight(12, '0');

                        if (strTypLeft.Substring(0, 2) != strTypRight.Substring(0, 2))
                        {
                            //省(区、市)界线
                            strRigth = "630200";
                        }
                        else if (strTypLeft.Substring(0, 4) != strTypRight.Substring(0, 4))
                        {
                            //地（市、州）界线
                            strRigth = "640200";
                        }
                        else if (strTypLeft.Substring(0, 6) != strTypRight.Substring(0, 6))
                        {
                            //县（市、区、旗）界线
                            strRigth = "650200";
                        }
                        else if (strTypLeft.Substring(0, 9) != strTypRight.Substring(0, 9))
                        {
                            //乡（镇）界线
                            strRigth = "660200";
                        }
                        else if (strTypLeft.Substring(0, 12) != strTypRight.Substring(0, 12))
                        {
                            //村界线
                            strRigth = "670500";
                        }
                    }
                }
                //仅靠行政区某一侧，界线类型取值为630200
                else if (lIdLeftRef > 0 || lIdRightRef > 0)
                {
                    // A line with a district on one side only takes this type; a line with no
                    // district on either side keeps a null type but is still written.
                    strRigth = "630200";
                }
                //界线性质600001
                strRmin1 = "600001";
                // Every processed line gets the same nature value, whatever its type.
                object[] pVals = new object[2];
                pVals[0] = strRigth; pVals[1] = strRmin1;
                upJx.AddRow(lFidJx, pVals);
            }
            // No attributes reach the layer until this flush, and its result becomes the method's
            // return value.
            bool b = upJx.FlushBuff();

            rdsJxMap.Detach();
            rdsJxMap.Dispose();
            upJx.Dispose();

            // These batch settings run after the flush, so they apply to every boundary feature,
            // including lines skipped in the loop above.
            Bridador.BaseGisOper.BaseClsOper.UpdateDefValueOfCls(sfclsXzjx);
            SurveyAttOper.AttSetBat(sfclsXzjx, "FROM_STATEID", "0");
            SurveyAttOper.AttSetBat(sfclsXzjx, "TO_STATEID", "100000000");
            SurveyAttOper.AttSetBat(sfclsXzjx, "mpLayer", "0");
            SurveyAttOper.AttSetBat(sfclsXzjx, "ID", "0");
            dicRec.Clear();
            dicRec = null;
            Bridador.BaseOper.DebugTool.yDebugStrTime("行政界线属性赋值结束... ");
            return b;
        }

    }

}
