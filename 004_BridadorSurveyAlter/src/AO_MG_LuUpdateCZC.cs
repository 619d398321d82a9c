/*
 * Compares, for each pair of 12-character location code and town-village type, the summed area of
 * current land parcels with the summed area of current features in the town-village land layer.
 * Pairs whose totals differ by more than 0.01 are rebuilt. Their parcels are copied into the
 * layer's temporary class and given the parcel type and area through label-point matching. The
 * temporary class is then dissolved on the configured group fields, and areas are re-summed by
 * position. InitializedLayerInfo must succeed first, because it loads the parameters, both layers
 * and an empty dictionary that the later steps use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using System.Data.OleDb;

using System.Xml.XPath;

using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using MapGIS.MapEditor;
using MapGIS.Analysis.SpatialAnalysis;

using Bridador.MGBaseSurvey;
using Bridador.BaseArcFileGDB;
using Bridador.ToolOper;
using Bridador.GisOper;
using Bridador.BaseDC;
using Bridador.Code;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 变更调查城镇村等用地图斑字段处理功能类
    /// </summary>
    public class AO_MG_LuUpdateCZC : MG_AlterOper
    {
        //待处理属性字段：分割字段、处理字段
        string strFldGrp = "";
        string strFldArea = "";

        //用于存储临时数据集
        DataBase dbTmp = null;
        //城镇村等用地图层信息
        MG_LayerInfo lyrXzqInfo = null;
        MG_LayerInfo lyrDltbInfo = null;
        //行政区代码唯一标识集合
        private Dictionary<String, TempXzqInfo> dicXzqdm2TbOid = null;

        /// <summary>
        /// 城镇村属性信息存储
        /// </summary>
        private class TempXzqInfo
        {
            /// <summary>
            /// Set by Oper when the area totals of a group disagree.
            /// </summary>
            public bool bAttflag = false;       //属性是否发生变化
            public bool bShapeflag = false;     //空间是否发生变化

            public string strXzqdm = null;       //行政区代码
            /// <summary>
            /// Running sum of 城镇村面积 over the layer features sharing this key.
            /// </summary>
            public double dXzqArea = 0;         //要素面积
            /// <summary>
            /// Running sum of 图斑面积 over the parcels sharing this key.
            /// </summary>
            public double dDltbArea = 0;        //图斑面积

            public List<long> XZQOids = new List<long>();   //城镇村垫用对象编码集合
            public List<long> DLTBOids = new List<long>();  //地类图斑对象编码集合
        }

        /// <summary>
        /// 变更调查核心处理逻辑类：用于处理属性结构不一致条件下，地类图斑属性合并，并根据地类图斑，重构城镇村图层信息
        /// </summary>
        /// <param name="iOperCode"></param>
        /// <returns></returns>
        public override bool Oper(int iOperCode)
        {
            //初始化图层信息
            if (!InitializedLayerInfo())
            {
                // Leaves dicXzqdm2TbOid empty and copies nothing when either layer or either
                // parameter is missing; strErrorContent is set only for a missing layer.
                return false;
            }

            //获取行政区对应城镇村对象信息、地类图斑对象信息
            dicXzqdm2TbOid = GetDic_XZQDM_Info(lyrDltbInfo.CurSFCls, lyrXzqInfo.CurSFCls);
            List<long> arrXZQOids = new List<long>();
            List<long> arrTBOids = new List<long>();
            //需要拷贝的城镇村图层对象编码
            List<long> arrCopyOids = new List<long>();
            //需要拷贝的地类图斑图层
            List<long> arrCopyShapeOids = new List<long>();

            // A group is rebuilt when its two area totals differ by more than 0.01. For example,
            // parcels of 120.5 and 79.5 give 200; against a layer total of 199.98 the gap is 0.02,
            // so the group is rebuilt, while 199.995 would be left alone.
            int iLen = dicXzqdm2TbOid.Count;
            foreach (string strXzq in dicXzqdm2TbOid.Keys)
            {
                TempXzqInfo tempInfo = dicXzqdm2TbOid[strXzq];
                //计算当前行政区内：统计城镇村图斑、地类图斑面积
                if (Math.Abs(tempInfo.dDltbArea - tempInfo.dXzqArea) > 0.01)
                {
                    //均需要进行更新操作
                    foreach (long lID in tempInfo.XZQOids)
                    {
                        // List.Contains keeps each ID once even when it appears under several
                        // keys, at a cost linear in the list length.
                        if (!arrXZQOids.Contains(lID))
                        {
                            arrXZQOids.Add(lID);
                        }
                    }
                    //地类图斑
                    foreach (long lID in tempInfo.DLTBOids)
                    {
                        if (!arrCopyShapeOids.Contains(lID))
                        {
                            arrCopyShapeOids.Add(lID);
                        }
                    }
                    tempInfo.bShapeflag = true;
                }
                else
                {
                    continue;
                }
            }
            //获取城镇村图层待处理对象集合
            arrCopyOids = new List<long>();
            // Union drops duplicates; the result becomes CurIDS, the layer features marked as
            // changed.
            arrCopyOids = arrXZQOids.Union(arrTBOids).ToList();

            DebugTool.yDebugStr(string.Format("城镇村范围图层拷贝,拷贝个数:{0}", arrCopyOids.Count));
            //将地类图斑图层拷贝到城镇村的临时图层中
            AlterCommonOper.CopySfcls(lyrDltbInfo.CurSFCls, lyrXzqInfo.TmpSFCls, arrCopyShapeOids);
            lyrXzqInfo.CurIDS = arrCopyOids;


            #region 属性来源
            //属性来源图层的字段名称 到 处理图层对应字段的 对应关系
            Dictionary<string, string> dicFld = new Dictionary<string, string>();
            // Keys are parcel field names and values are town-village field names; both must exist
            // or that pair is skipped.
            dicFld.Add("城镇村属性码", "城镇村等用地类型");
            dicFld.Add("图斑面积", "城镇村面积");
            //属性来源图层中的属性 复制到 已拷贝图层
            AttSFClsToSFClsByLabel(lyrDltbInfo.CurSFCls, lyrXzqInfo.TmpSFCls, dicFld, arrCopyShapeOids);
            #endregion

            //重构图斑信息合成处理
            BaseDistributeNum baseDistributeNum = new BaseDistributeNum();
            Bridador.BaseDC.RegionTool OpertateRegionTool = new Bridador.BaseDC.RegionTool();
            // The dissolve runs only with more than one feature in the temporary class; with 0 or
            // 1 there is nothing to merge.
            if (lyrXzqInfo.TmpSFCls.Count > 1)
            {
                // The group parameter is a comma list, e.g. "A,B" gives ["A","B"];
                // InitializedLayerInfo has already rejected an empty value.
                string[] arrGrp = strFldGrp.Split(',');
                MapGIS.GeoDataBase.SFeatureCls sfcls = null;
                MapGIS.GeoDataBase.DataBase tmpDb = null;
                // tmpDb is filled by reference and must be handed back to bridadorFreeTempCls with
                // sfcls at the end.
                MapGIS.GeoDataBase.IVectorCls vectorCls = BaseClsOper.bridadorOpenTempClsFromCls(lyrXzqInfo.TmpSFCls, ref tmpDb);
                if (vectorCls == null) return false;
                sfcls = vectorCls as MapGIS.GeoDataBase.SFeatureCls;

                // The IDs returned for a null expression are wrapped into ObjectIDs so that
                // SP_Dissolve processes exactly those features.
                List<long> arrids = BaseClsOper.bridadorGetOidsByExp(lyrXzqInfo.TmpSFCls, null);
                //区条件合并
                MapGIS.GeoObjects.Geometry.ObjectIDs ids = new MapGIS.GeoObjects.Geometry.ObjectIDs();

                foreach (long id in arrids)
                {
                    MapGIS.GeoObjects.Geometry.ObjectID uiID = new MapGIS.GeoObjects.Geometry.ObjectID();
                    uiID.Int64Val = id;
                    ids.Append(uiID);
                }

                MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis spanalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
                // A tolerance of 0.0001, the same value later given to the positional sum, decides
                // how near two boundaries must be to count as shared.
                spanalysis.Tolerance = 0.0001;
                spanalysis.ShowBar = false;

                MapGIS.Analysis.SpatialAnalysis.SPDissolveOption option = new MapGIS.Analysis.SpatialAnalysis.SPDissolveOption();
                option.FldNames = arrGrp;
                option.MultiFeatureOpr = false;
                DebugTool.yDebugStr("区条件合并");
                spanalysis.SP_Dissolve(lyrXzqInfo.TmpSFCls, sfcls, option, ids);
                option.Dispose();
                spanalysis.Dispose();
                //按空间位置将原图斑的城镇村面积汇总到合并后的图斑
                int iFldNo = BaseFldOper.bridadorGetFieldNo(sfcls, "城镇村面积", false);
                DebugTool.yDebugStr("ExCuteTool.BridadorInputAccdPos");
                // Reads the undissolved features still held in the temporary class, so it has to
                // run before bridadorClsCopy below.
                ExCuteTool.BridadorInputAccdPos(sfcls.Handle, (short)iFldNo, "", lyrXzqInfo.TmpSFCls.Handle, "", 1, "sum(城镇村面积)", 3, 0.0001);//面积求和
                DebugTool.yDebugStr("bridadorClsCopy");
                // Called after the sums are written, with the temporary layer class and the
                // dissolved class; the defaults are then recalculated and the temporary class
                // released.
                BaseClsOper.bridadorClsCopy(lyrXzqInfo.TmpSFCls, sfcls, null, true, true);
                BaseToolOper.bridadorClsRecalcDefault(lyrXzqInfo.TmpSFCls, false);
                BaseClsOper.bridadorFreeTempCls(sfcls, tmpDb);

            }
            return true;
        }

        protected bool InitializedLayerInfo()
        {
            // TryGetValue leaves the field null when the key is absent, which the final check
            // treats as a failure.
            dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out strFldGrp);
            dicPar.TryGetValue(OPER_PARNAME.strUniAreaFld, out strFldArea);
            // Reset here so that each run starts its grouping from an empty dictionary.
            dicXzqdm2TbOid = new Dictionary<String, TempXzqInfo>();

            //获取当前城镇村等用地图层、地类图斑图层
            lyrXzqInfo = mg_contextObj.GetTmpLayerInfo("城镇村等用地");
            lyrDltbInfo = mg_contextObj.GetTmpLayerInfo("地类图斑");
            if (lyrXzqInfo == null || lyrXzqInfo.TmpSFCls == null || lyrXzqInfo.CurSFCls == null)
            {
                DebugTool.yDebugStr(string.Format("当前没有 {0} 图层，不需要进行 后续操作", "城镇村等用地"));
                strErrorContent = string.Format("当前没有 {0} 图层，不需要进行 后续操作", "城镇村等用地");
                return false;
            }
            if (lyrDltbInfo == null || lyrDltbInfo.TmpSFCls == null || lyrDltbInfo.CurSFCls == null)
            {
                DebugTool.yDebugStr(string.Format("当前没有 {0} 图层，不需要进行 后续操作", "地类图斑"));
                strErrorContent = string.Format("当前没有 {0} 图层，不需要进行 后续操作", "地类图斑");
                return false;
            }
            // Both the group-field and the area-field parameters are needed, even though the
            // checks above already rule out missing layers.
            if (string.IsNullOrEmpty(strFldGrp) || string.IsNullOrEmpty(strFldArea) || lyrXzqInfo == null || lyrDltbInfo == null)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 根据行政区代码统计城镇村垫用图斑、和对应行政区图斑面积，并返回统计后结果Dictionary
        /// </summary>
        /// <param name="sfclsDltb"></param>
        /// <param name="sfclsCZC"></param>
        /// <returns></returns>
        private Dictionary<string, TempXzqInfo> GetDic_XZQDM_Info(MapGIS.GeoDataBase.SFeatureCls sfclsDltb, MapGIS.GeoDataBase.SFeatureCls sfclsCZC)
        {
            // Keys have the form "code_type", with the location code cut to 12 characters. A
            // parcel with code 123456789012345 and type 201 falls under key "123456789012_201".
            Dictionary<string, TempXzqInfo> dicTemp = new Dictionary<string, TempXzqInfo>();
            MapGIS.GeoDataBase.QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
            queryDef.CursorType = (MapGIS.GeoDataBase.SetCursorType.WholeOnly | MapGIS.GeoDataBase.SetCursorType.ReadOnly);
            // Only current features (FROM_STATEID = 0) are counted, for the parcels and the
            // town-village layer alike; features closed by earlier changes stay as they are.
            queryDef.Filter = "FROM_STATEID = 0";
            // Parcels are read first, so dictionary entries mostly start from parcel data and
            // layer features are matched against them afterwards.
            MapGIS.GeoDataBase.RecordSet recordSet = sfclsDltb.Select(queryDef);
            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                MapGIS.GeoObjects.Att.Record record = recordSet.Att;
                string strCZCDM = record.GetFldToStr("城镇村属性码");
                // Parcels with no town-village type are ignored; only typed parcels take part in
                // the comparison.
                if (strCZCDM == null || strCZCDM.Trim() == "")
                {
                    recordSet.MoveNext();
                    continue;
                }
                string strXzqDm = record.GetFldToStr("座落单位代码");
                if (strXzqDm == null)
                {
                    recordSet.MoveNext();
                    continue;
                }
                if (strXzqDm.Length > 12)
                {
                    strXzqDm = strXzqDm.Substring(0, 12);
                }
                string strKey = strXzqDm + "_" + strCZCDM;
                TempXzqInfo tempXzq = null;
                if (dicTemp.ContainsKey(strKey))
                {
                    dicTemp.TryGetValue(strKey, out tempXzq);
                }
                else
                {
                    tempXzq = new TempXzqInfo();
                    tempXzq.strXzqdm = strXzqDm;
                }
                object objArea = record.get_FldVal("图斑面积");
                double dArea = Convert.ToDouble(objArea);
                tempXzq.dDltbArea += dArea;

                // Each parcel row is visited once, so no duplicate check is needed here, unlike
                // for layer features below.
                tempXzq.DLTBOids.Add(recordSet.CurrentID);
                dicTemp[strKey] = tempXzq;
                recordSet.MoveNext();
            }

            //根据核定代码分类统计对应城镇村图斑、和、对应行政区图斑面积
            MapGIS.GeoDataBase.RecordSet recordSetCZC = sfclsCZC.Select(queryDef);
            recordSetCZC.MoveFirst();
            while (!recordSetCZC.IsEOF)
            {
                MapGIS.GeoObjects.Att.Record record = recordSetCZC.Att;
                string strDm = record.GetFldToStr("城镇村代码");
                string strDlType = record.GetFldToStr("城镇村等用地类型");
                // A null code is left as is, and concatenation then yields a key starting with "_"
                // that can only match parcels in the same state.
                if (strDm != null && strDm.Length > 12)
                {
                    strDm = strDm.Substring(0, 12);
                }
                // Built in the same "code_type" form as the parcel keys. A layer feature only
                // meets its parcels when both codes match exactly, with the code cut to 12
                // characters as for the parcels.
                string strKey = strDm + "_" + strDlType;
                TempXzqInfo tempXzq = null;
                if (dicTemp.ContainsKey(strKey))
                {
                    dicTemp.TryGetValue(strKey, out tempXzq);
                }
                else
                {
                    tempXzq = new TempXzqInfo();
                    tempXzq.strXzqdm = strDm;
                }
                object oArea = record.get_FldVal("城镇村面积");
                double dArea = Convert.ToDouble(oArea);
                tempXzq.dXzqArea += dArea;
                // The Contains check keeps a feature's ID unique within its group.
                if (!tempXzq.XZQOids.Contains(recordSetCZC.CurrentID))
                {
                    tempXzq.XZQOids.Add(recordSetCZC.CurrentID);
                }
                dicTemp[strKey] = tempXzq;

                recordSetCZC.MoveNext();
            }

            return dicTemp;
        }

        /// <summary>
        ///  对象属性拷贝转换:对象范围同属性结构一致条件下，依据区域包含的方式,完成属性字段的实时切换操作
        ///  依据部分字段方式实现属性切换
        /// </summary>
        /// <param name="sfclsFrom"></param>
        /// <param name="sfClsTo"></param>
        /// <param name="dicFld">要素字段对应关系，
        ///         key:待操作对象要素类字段、value:目标对象要素类字段													
        /// </param>
        /// <param name="lstFromOID"> 可选参数：待复制的源图层对象编码集合</param>
        /// <returns></returns>
        public static bool AttSFClsToSFClsByLabel(SFeatureCls sfclsFrom, SFeatureCls sfClsTo, Dictionary<string, String> dicFld, List<long> lstFromOID = null)
        {
            DebugTool.yDebugStr("AttSFClsToSFClsByLabel Start");
            DebugTool.yDebugStr("sfclsFrom.Count:" + sfclsFrom.Count);
            DebugTool.yDebugStr("sfclsTo.Count:" + sfClsTo.Count);
            if (sfclsFrom == null || sfClsTo == null)
            {
                return false;
            }

            // Maps target field number to source field number; Dictionary.Add throws if two source
            // fields map to the same target field.
            Dictionary<int, int> dicFldNo = new Dictionary<int, int>();
            //获取源要素字段结构
            MapGIS.GeoObjects.Att.Fields sfcFromFlds = sfclsFrom.Fields;
            MapGIS.GeoObjects.Att.Fields sfcToFlds = sfClsTo.Fields;
            int iCount = sfcToFlds.Count;
            //字段结合关系，目标图层字段号 对应 源图层字段号
            for (int ifldno = 0; ifldno < sfcFromFlds.Count; ++ifldno)
            {
                MapGIS.GeoObjects.Att.Field field = sfcFromFlds.GetItem(ifldno);
                string strFld = field.FieldName;
                if (!dicFld.ContainsKey(strFld))
                {
                    continue;
                }
                string strTagFldName = null;
                dicFld.TryGetValue(strFld, out strTagFldName);
                // Missing target fields are skipped; if none remain the method returns false and
                // nothing is written.
                int iTagNo = BaseFldOper.bridadorGetFieldNo(sfClsTo, strTagFldName);//找不到会返回-1
                if (iTagNo < 0)
                {
                    continue;
                }
                dicFldNo.Add(iTagNo, ifldno);
            }
            if (dicFldNo.Count <= 0)
            {
                return false;
            }
            //遍历源图层所有对象
            MapGIS.GeoDataBase.QueryDef queryDef = new MapGIS.GeoDataBase.QueryDef();
            // Unlike GetDic_XZQDM_Info, no filter is set, so every source feature is read and
            // lstFromOID alone narrows them.
            queryDef.CursorType = MapGIS.GeoDataBase.SetCursorType.ReadOnly;
            MapGIS.GeoDataBase.RecordSet recordSetFrom = sfclsFrom.Select(queryDef);
            long lTagID = 0;
            long lFromID = 0;
            MapGIS.GeoObjects.Att.Record recordFrom = null;
            MapGIS.GeoObjects.Att.Record recordTo = null;
            Dot dot = null;
            MapGIS.GeoObjects.Geometry.IGeometry geometry = null;

            recordSetFrom.MoveFirst();
            while (!recordSetFrom.IsEOF)
            {
                lFromID = recordSetFrom.CurrentID;
                //如果指定对象类型，则按照要求进行操作，否则拷贝所有对象属性信息
                if (lstFromOID != null && !lstFromOID.Contains(lFromID))
                {
                    recordSetFrom.MoveNext();
                    continue;
                }
                recordFrom = recordSetFrom.Att;
                geometry = recordSetFrom.Geometry;
                // The target feature is found through a label point computed inside the source
                // polygon, so each source polygon writes into the target region that contains that
                // point.
                if (geometry is MapGIS.GeoObjects.Geometry.GeoPolygon)
                {
                    dot = (geometry as MapGIS.GeoObjects.Geometry.GeoPolygon).CaculateLabel();
                }
                else if (geometry is MapGIS.GeoObjects.Geometry.GeoPolygons)
                {
                    // Multi-part polygons are skipped and their attributes are not transferred.
                    recordSetFrom.MoveNext();
                    continue;
                }
                // If several source polygons fall inside one target region, each overwrites it in
                // turn and the last one read wins.
                lTagID = BaseGeometryOper.DotSeekReg(dot, sfClsTo);
                recordTo = sfClsTo.GetAtt(lTagID);
                if (recordTo == null)
                {
                    recordSetFrom.MoveNext();
                    continue;
                }
                //复制属性数据
                int iTagFldNo = 0;
                int iFromFlgNo = 0;
                object oVal = null;
                foreach (KeyValuePair<int, int> tempKV in dicFldNo)
                {
                    iTagFldNo = tempKV.Key;
                    iFromFlgNo = tempKV.Value;
                    oVal = recordFrom.get_FldVal(iFromFlgNo);
                    recordTo.set_FldVal(iTagFldNo, oVal);
                }
                // A failed update stops the loop and returns false; updates already made stay in
                // the target class.
                if (sfClsTo.UpdateAtt(lTagID, recordTo) == false)
                {
                    return false;
                }
                recordSetFrom.MoveNext();
            }
            return true;
        }
    }
}
