/*
 * Builds map-sheet fragment classes by spatial overlay, computes their ellipsoidal areas and
 * adjusts fragment areas group by group with PFMJBalObj or KZMJBalObj, then writes the adjusted
 * values back. Most methods follow one pattern: a first cursor pass collects per-group targets and
 * per-OID values into dictionaries, Bal runs on each group, and a second pass writes the results
 * through a batch update or an UpdateBuffer. The public feature-class fields must be set before
 * use. GenPFJHTB_County and GenJCTJ overlay sfclsSJPFJHTB, which GenProJHTB fills.
 * CalLandAndIslandArea must precede BalLandAndislandArea and GetBoardTF, and EvaGQByPMState fills
 * static dictionaries that the recursive CalBalance reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects;
using MapGIS.Analysis.SpatialAnalysis;

using Bridador.BaseOper;
using Bridador.DcMainUI;
using Bridador.GisOper;
using Bridador.BaseClrCls;
using MapGIS.GeoMap;
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using Bridador.BaseSurvey;
using Bridador.ToolOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 控制面积计算调平操作类
    /// </summary>
    public class CtrlAreaOper
    {
        /// <summary>
        /// 图幅和平差对象的dic
        /// </summary>
        Dictionary<string, KZMJBalObj> m_dicTF_KZMJBalObj;

        /// <summary>
        /// Threshold used by CalLandAndIslandArea. Only a fragment larger than this sets its
        /// sheet's bHasLandArea, bHasIslandArea or bHasOuterArea flag. Smaller pieces are still
        /// recorded and summed. For example, with the default 10, an island fragment of 9.5 leaves
        /// bHasIslandArea false, so that sheet takes no island share in BalLandAndislandArea.
        /// </summary>
        public double dAreaUnBal = 10;//未知面积图斑的平差门限面积值
        /// <summary>
        /// The constructor replaces this default with the configured tolerance whenever a
        /// configuration object is available.
        /// </summary>
        public double dTolorance = 0.000000001;

        /// <summary>
        /// 省级行政区矢量数据
        /// </summary>
        public SFeatureCls sfclsSJXZQ = null;

        /// <summary>
        /// 县级行政区矢量数据
        /// </summary>
        public SFeatureCls sfclsXJXZQ = null;

        /// <summary>
        /// 政府接合图表
        /// </summary>
        public SFeatureCls sfclsZFJHTB = null;

        /// <summary>
        /// 破幅接合图表
        /// </summary>
        public SFeatureCls sfclsPFJHTB = null;

        /// <summary>
        /// 省级破幅接合图表
        /// </summary>
        public SFeatureCls sfclsSJPFJHTB = null;

        /// <summary>
        /// 国际线路调平后陆地的控制面积
        /// </summary>
        public double dGJXF_LD_KZMJ = 0;
        /// <summary>
        /// 国际线路调平后海岛的控制面积
        /// </summary>
        public double dGJXF_HD_KZMJ = 0;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CtrlAreaOper()
        {
            // When GetCfg returns null, the default tolerance declared on the field is kept.
            var cfg = KZMJGlobalCfg.GetCfg();
            if (null != cfg)
            {
                this.dTolorance = cfg.Tolorance;
            }
        }

        /// <summary>
        /// 生成省级破幅接合图表
        /// </summary>
        /// <returns>生成成功标识</returns>
        public bool GenProJHTB()
        {
            // All three classes are required: the sheet table and sfclsSJXZQ are the overlay
            // inputs, and sfclsSJPFJHTB receives the result. The method returns false before
            // anything is cleared.
            if (null == this.sfclsSJXZQ ||
                null == this.sfclsZFJHTB ||
                null == this.sfclsSJPFJHTB)
            {
                return false;
            }

            // Clearing first makes the overlay output replace, rather than add to, whatever the
            // target class held from an earlier run.
            this.sfclsSJPFJHTB.Clear();

            //先省级叠加分析省级破幅接合图表
            SPOverlayOption opt = new SPOverlayOption();
            // Union overlay of the sheet table with the region class. OnlyFirst takes attributes
            // from the first input only, and AttAndGeo carries both geometry and attributes into
            // the output class.
            opt.OverlayType = OverlayType.UnionOper;
            opt.AttOptType = OverlayAttOptType.OnlyFirst;
            opt.InfoOptType = OverlayInfoOptType.AttAndGeo;
            SpatialAnalysis mSObj = new SpatialAnalysis();
            mSObj.ShowBar = false;
            mSObj.SP_OverLay(this.sfclsZFJHTB, this.sfclsSJXZQ, this.sfclsSJPFJHTB, opt);
            // The option and analysis objects are disposed right after the single overlay call,
            // before the template class is opened.
            opt.Dispose();
            mSObj.Dispose();


            // After the overlay, the output's field list is whatever the two inputs produced; the
            // template class in the standard database supplies the wanted structure. If the URL is
            // blank or the template cannot be opened, the method returns false but leaves the
            // overlay result already written.
            SFeatureCls sfclsTemplate = new SFeatureCls();
            string strTemplateUrl = BaseDbOper.GetStdGDBUrl(null);
            if (string.IsNullOrWhiteSpace(strTemplateUrl))
            {
                DebugTool.yDebugStr("获取标准库url失败");
                return false;
            }
            string strClsUrlTemplate = string.Format("{0}/sfcls/{1}", strTemplateUrl, "SJPFJHTB");
            if (!sfclsTemplate.Open(strClsUrlTemplate))
            {
                DebugTool.yDebugStr(string.Format("打开模板要素类【{0}】失败", "PFJHTB"));
                return false;
            }

            // Each existing field name maps to itself when the template has a field of that name
            // and to null otherwise. The same map is passed to both DataPro calls below, which the
            // log messages label as trimming and adding fields, then upgrading the structure.
            Hashtable hashBat = new Hashtable();
            //删除数据中存在，但标准库中没有的字段
            int iClsPFAttCount = sfclsSJPFJHTB.Fields.Count;
            for (int i = 0; i < iClsPFAttCount; i++)
            {
                string strFldName = sfclsSJPFJHTB.Fields.GetItem(i).FieldName;
                if (null != sfclsTemplate.Fields.GetItem(strFldName))
                {
                    hashBat.Add(strFldName, strFldName);
                }
                else
                {
                    hashBat.Add(strFldName, null);
                }
            }
            DataPro dataPro = new DataPro();

            DebugTool.yDebugStrTime("删除多余字段,追加标准字段");
            //删除字段
            dataPro.Clear_AddPropertyVcls(this.sfclsSJPFJHTB, sfclsTemplate, hashBat);

            DebugTool.yDebugStrTime("数据结构升级");
            //升级
            dataPro.DataPromoteVcls(this.sfclsSJPFJHTB, sfclsTemplate, hashBat);
            // The template is closed only on this success path. On the two earlier false returns
            // it was never successfully opened.
            sfclsTemplate.Close();

            return true;
        }

        /// <summary>
        /// 根据分省破幅接合图表生成标准数据库中的破幅接合图表
        /// </summary>
        /// <returns></returns>
        public bool GenPFJHTB()
        {
            // Same sequence as GenProJHTB, except that the county class sfclsXJXZQ is the second
            // overlay input, the result goes to sfclsPFJHTB, and the template opened is PFJHTB.
            if (null == this.sfclsXJXZQ ||
                null == this.sfclsZFJHTB ||
                null == this.sfclsPFJHTB)
            {
                return false;
            }

            this.sfclsPFJHTB.Clear();

            //叠加分析生成破幅接合图表
            SPOverlayOption opt = new SPOverlayOption();
            opt.OverlayType = OverlayType.UnionOper;
            opt.AttOptType = OverlayAttOptType.OnlyFirst;
            opt.InfoOptType = OverlayInfoOptType.AttAndGeo;
            SpatialAnalysis mSObj = new SpatialAnalysis();
            mSObj.ShowBar = false;
            mSObj.SP_OverLay(this.sfclsZFJHTB, this.sfclsXJXZQ, this.sfclsPFJHTB, opt);
            opt.Dispose();
            mSObj.Dispose();

            SFeatureCls sfclsTemplate = new SFeatureCls();
            string strTemplateUrl = BaseDbOper.GetStdGDBUrl(null);
            if (string.IsNullOrWhiteSpace(strTemplateUrl))
            {
                DebugTool.yDebugStr("获取标准库url失败");
                return false;
            }
            string strClsUrlTemplate = string.Format("{0}/sfcls/{1}", strTemplateUrl, "PFJHTB");
            if (!sfclsTemplate.Open(strClsUrlTemplate))
            {
                DebugTool.yDebugStr(string.Format("打开模板要素类【{0}】失败", "PFJHTB"));
                return false;
            }

            Hashtable hashBat = new Hashtable();
            //删除数据中存在，但标准库中没有的字段
            int iClsPFAttCount = sfclsPFJHTB.Fields.Count;
            for (int i = 0; i < iClsPFAttCount; i++)
            {
                string strFldName = sfclsPFJHTB.Fields.GetItem(i).FieldName;
                if (null != sfclsTemplate.Fields.GetItem(strFldName))
                {
                    hashBat.Add(strFldName, strFldName);
                }
                else
                {
                    hashBat.Add(strFldName, null);
                }
            }
            DataPro dataPro = new DataPro();

            DebugTool.yDebugStrTime("删除多余字段,追加标准字段");
            //删除字段
            dataPro.Clear_AddPropertyVcls(this.sfclsPFJHTB, sfclsTemplate, hashBat);

            DebugTool.yDebugStrTime("数据结构升级");
            //升级
            dataPro.DataPromoteVcls(this.sfclsPFJHTB, sfclsTemplate, hashBat);
            sfclsTemplate.Close();

            return true;
        }



        /// <summary>
        /// 根据分县破幅接合图表生成标准数据库中的破幅接合图表
        /// </summary>
        /// <returns></returns>
        public bool GenPFJHTB_County()
        {
            // Overlays the county class with the provincial fragment class that GenProJHTB fills,
            // so that method must have run first. It then recomputes areas and, per GIS_FID_Class2
            // group, writes adjusted values into 按下发调平后面积.
            DebugTool.yDebugStr("开始 生成破幅接合图表");

            if (null == this.sfclsXJXZQ ||
                null == this.sfclsZFJHTB ||
                null == this.sfclsPFJHTB)
            {
                return false;
            }
            DebugTool.yDebugStr("直接叠加");
            // The fragment class is emptied before the overlay so that the grouping below sees
            // only the records this run produced.
            this.sfclsPFJHTB.Clear();

            //直接把县级幅号叠加到县破幅要素类上去
            SPOverlayOption opt = new SPOverlayOption();
            opt.OverlayType = OverlayType.UnionOper;
            opt.AttOptType = OverlayAttOptType.OnlyFirst;
            opt.InfoOptType = OverlayInfoOptType.AttAndGeo;
            SpatialAnalysis mSObj = new SpatialAnalysis();
            mSObj.ShowBar = false;
            // sfclsXJXZQ is the first input here, so with OnlyFirst its attributes are the ones
            // carried into the fragments.
            mSObj.SP_OverLay(this.sfclsXJXZQ, this.sfclsSJPFJHTB, this.sfclsPFJHTB, opt);
            opt.Dispose();
            mSObj.Dispose();

            //将FROM_STATEID全部置为0
            int iPFJJHTB_FID_ClsIdx = BaseFldOper.bridadorGetFieldNo(this.sfclsPFJHTB, "FROM_STATEID", false);
            if (iPFJJHTB_FID_ClsIdx >= 0)
            {
                SurveyAttOper.AttSetBat(this.sfclsPFJHTB, (short)iPFJJHTB_FID_ClsIdx, "0");
            }

            //重新计算破幅面积
            DebugTool.yDebugStr("重算破幅面积");

            // CalPFMJ recomputes 破幅面积 from geometry before grouping, so the sums built below use
            // fresh areas. Its boolean result is not checked.
            this.CalPFMJ();


            //根据GIS_FID_Class2来逐个平差
            {
                DebugTool.yDebugStr("根据GIS_FID_Class2来逐个平差");

                //GIS_FID_Class2为省级分组字段
                Dictionary<long, PFMJBalObj> dicPFMJBalObj = new Dictionary<long, PFMJBalObj>();
                {
                    QueryDef queryDef = new QueryDef();
                    queryDef.CursorType = SetCursorType.CursorTypeUpdate;
                    RecordSet recordSet = this.sfclsPFJHTB.Select(queryDef);

                    Record record = null;
                    recordSet.MoveFirst();
                    while (!recordSet.IsEOF)
                    {
                        record = recordSet.Att;

                        long lngGisFid_Class2 = 0;
                        // A record is left out of every group if any of the three fields is null
                        // or fails to parse. Such fragments receive no adjusted value in the
                        // write-back below.
                        Object objFrmno = record.get_FldVal("GIS_FID_Class2");
                        if (null == objFrmno)
                        {
                            recordSet.MoveNext();
                            continue;
                        }
                        if (!long.TryParse(objFrmno.ToString(), out lngGisFid_Class2))
                        {
                            recordSet.MoveNext();
                            continue;
                        }

                        double dPF_MJ = 0;
                        objFrmno = record.get_FldVal("破幅面积");
                        if (null == objFrmno)
                        {
                            recordSet.MoveNext();
                            continue;
                        }
                        if (!double.TryParse(objFrmno.ToString(), out dPF_MJ))
                        {
                            recordSet.MoveNext();
                            continue;
                        }
                        double dPF_MJ_TF_BAL = 0;
                        objFrmno = record.get_FldVal("按下发调平后面积");
                        if (null == objFrmno)
                        {
                            recordSet.MoveNext();
                            continue;
                        }
                        if (!double.TryParse(objFrmno.ToString(), out dPF_MJ_TF_BAL))
                        {
                            recordSet.MoveNext();
                            continue;
                        }

                        PFMJBalObj pfmjBalObj = null;
                        if (dicPFMJBalObj.ContainsKey(lngGisFid_Class2))
                        {
                            dicPFMJBalObj.TryGetValue(lngGisFid_Class2, out pfmjBalObj);

                            pfmjBalObj.dic_OID_PFMJ.Add(recordSet.CurrentID, dPF_MJ);
                            pfmjBalObj.dPFMJSum += dPF_MJ;
                        }
                        else
                        {
                            pfmjBalObj = new PFMJBalObj();

                            pfmjBalObj.dTFMJ = dPF_MJ_TF_BAL;
                            pfmjBalObj.dPFMJSum += dPF_MJ;
                            pfmjBalObj.dic_OID_PFMJ.Add(recordSet.CurrentID, dPF_MJ);

                            dicPFMJBalObj.Add(lngGisFid_Class2, pfmjBalObj);
                        }

                        recordSet.MoveNext();
                    }

                    //遍历dic来调平
                    DebugTool.yDebugStr("遍历dic来调平");
                    foreach (var item in dicPFMJBalObj)
                    {
                        // Bal is not called for groups with fewer than two fragments.
                        if (item.Value.dic_OID_PFMJ.Count < 2) { continue; }
                        item.Value.Bal();
                    }

                    //平差完了,按结果OID把回写内容收集起来
                    DebugTool.yDebugStr("平差完了,按结果OID把回写内容收集起来");

                    // Results from all groups are flattened into one OID map. The ContainsKey
                    // guard keeps the first value for an OID, although each record enters only one
                    // group above.
                    Dictionary<long, double> dic_OID_Bal = new Dictionary<long, double>();
                    foreach (var item in dicPFMJBalObj)
                    {
                        foreach (var item1 in item.Value.dic_OID_PFMJ_PCH)
                        {
                            if (!dic_OID_Bal.ContainsKey(item1.Key))
                            {
                                dic_OID_Bal.Add(item1.Key, item1.Value);
                            }
                        }
                    }
                    //回写
                    DebugTool.yDebugStr("回写平差结果");

                    // Attribute updates are batched between BeginBatch and EndBatch so that every
                    // UpdateAtt in the loop is committed together.
                    this.sfclsPFJHTB.BeginBatch(BatchType.AttUpdate);


                    #region 回写按下发调平后图幅面积逻辑

                    QueryDef queryDef1 = new QueryDef();
                    queryDef1.CursorType = SetCursorType.CursorTypeUpdate;
                    RecordSet recordSet1 = this.sfclsPFJHTB.Select(queryDef1);
                    Record record1 = null;
                    recordSet1.MoveFirst();
                    while (!recordSet1.IsEOF)
                    {
                        record1 = recordSet1.Att;
                        // Every fragment's 图幅调平后破幅面积 is reset to 0 and every record is written
                        // back. 按下发调平后面积 is overwritten only for OIDs with an adjusted value; the
                        // others keep what they had.
                        record1.set_FldVal("图幅调平后破幅面积", 0);

                        if (dic_OID_Bal.ContainsKey(recordSet1.CurrentID))
                        {
                            double dValue = 0;
                            dic_OID_Bal.TryGetValue(recordSet1.CurrentID, out dValue);

                            record1.set_FldVal("按下发调平后面积", dValue);
                        }
                        this.sfclsPFJHTB.UpdateAtt(recordSet1.CurrentID, record1);
                        recordSet1.MoveNext();
                    }
                    #endregion

                    this.sfclsPFJHTB.EndBatch();
                }
            }

            return true;
        }

        /// <summary>
        /// 按行政区边界计算破幅面积
        /// </summary>
        /// <returns></returns>
        public bool CalPFMJ()
        {
            // The 破幅面积 field must exist. Its PointLength is passed on, so the computed ellipsoidal
            // area is stored with that field's decimal places.
            if (null == this.sfclsPFJHTB)
            {
                return false;
            }

            //PFJHTB,取破幅面积的小数点位数
            int iPFJHTBPMMJIdx = BaseFldOper.bridadorGetFieldNo(this.sfclsPFJHTB, "破幅面积", false);
            if (iPFJHTBPMMJIdx < 0)
            {
                return false;
            }
            Field field = sfclsPFJHTB.Fields.GetItem(iPFJHTBPMMJIdx);
            ExCuteTool.BridadorCalcEllipseArea(this.sfclsPFJHTB, "", "破幅面积", field.PointLength);

            return true;
        }

        /// <summary>
        /// 取几何的简单面：多面时取第一块，都不是时为null
        /// </summary>
        private static GeoPolygon FirstPolygon(IGeometry geom)
        {
            // A plain GeoPolygon is returned as is. For a GeoPolygons collection only index 0 is
            // used, so later label points reflect just the first part. An empty collection or any
            // other geometry type gives null.
            GeoPolygon polygon = geom as GeoPolygon;
            GeoPolygons polygons = geom as GeoPolygons;
            if (null == polygon && null != polygons && polygons.Count > 0)
            { polygon = polygons[0]; }
            return polygon;
        }

        /// <summary>
        /// 计算省级接合图表的图幅面积
        /// </summary>
        /// <returns></returns>
        public bool CalSJPFMJ()
        {
            // Sums the 按下发调平后面积 of fragments in sfclsPFJHTB into the sfclsSJPFJHTB polygon that
            // contains each fragment's label point, then writes each sum into the same-named field
            // there.
            DebugTool.yDebugStr("开始计算省级破幅面积");
            if (null == sfclsSJPFJHTB || null == sfclsPFJHTB)
            {
                return false;
            }

            int iClsHBPMFldNo = BaseFldOper.bridadorGetFieldNo(sfclsPFJHTB, "按下发调平后面积", false);
            if (iClsHBPMFldNo < 0)
            {
                return false;
            }

            int iClsSJPMFldNo = BaseFldOper.bridadorGetFieldNo(sfclsSJPFJHTB, "按下发调平后面积", false);
            if (iClsSJPMFldNo < 0)
            {
                return false;
            }

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorTypeReadOnly;

            RecordSet recordSet = sfclsPFJHTB.Select(queryDef);
            if (null == recordSet)
            {
                return false;
            }

            DebugTool.yDebugStr("开始创建空间索引");

            //创建省级界线图层的空间索引
            RegIndex regIndex = new RegIndex(this.sfclsSJPFJHTB);
            //创建累计的数组
            Dictionary<long, double> dicID_Area = new Dictionary<long, double>();


            Record record = null;
            IGeometry geom = null;
            GeoPolygon polygon = null;
            //累加面积
            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                geom = recordSet.Geometry;
                polygon = FirstPolygon(geom);
                if (null == polygon)
                {
                    DebugTool.yDebugStr(string.Format("图元【OID={0}】获取空间数据失败！", recordSet.CurrentID));
                    recordSet.MoveNext();
                    continue;
                }
                // Each fragment is placed by one label point only. A fragment that straddles two
                // target polygons therefore adds its whole area to just one of them.
                Dot dot = polygon.CaculateLabel();
                long lng = regIndex.SeekReg(dot);
                if (lng < 0) { recordSet.MoveNext(); continue; }

                record = recordSet.Att;
                var objArea = record.get_FldVal(iClsHBPMFldNo);
                if (null == objArea)
                {
                    recordSet.MoveNext();
                    continue;
                }
                double dArea = 0;
                // A value that fails to parse adds 0 instead of skipping the record.
                double.TryParse(objArea.ToString(), out dArea);

                // Running sum per target OID. Example: fragments of 3.2 and 4.8 whose labels fall
                // in target 5 give dicID_Area[5] = 8.0.
                if (dicID_Area.ContainsKey(lng))
                {
                    double dMj = 0;
                    dicID_Area.TryGetValue(lng, out dMj);

                    dicID_Area[lng] = dMj + dArea;
                }
                else
                {
                    dicID_Area.Add(lng, dArea);
                }

                recordSet.MoveNext();
            }

            //回写面积
            DebugTool.yDebugStr("回写面积");
            // The read-only queryDef from the first pass is reused to walk the provincial class.
            // Targets that received no fragment get no row and keep their old value.
            RecordSet recordSet1 = sfclsSJPFJHTB.Select(queryDef);
            short[] shArray = new short[1];
            shArray[0] = (short)iClsSJPMFldNo;
            // BatUpdateAtt with a single field index means each AddRow supplies a one-element
            // value array for that field. FlushBuff commits all the rows at once.
            UpdateBuffer updateBuffer = sfclsSJPFJHTB.BatUpdateAtt(shArray);
            recordSet1.MoveFirst();
            while (!recordSet1.IsEOF)
            {
                if (dicID_Area.ContainsKey(recordSet1.CurrentID))
                {
                    double dValue = 0;
                    dicID_Area.TryGetValue(recordSet1.CurrentID, out dValue);

                    object[] objArea = new object[1];
                    objArea[0] = dValue;
                    updateBuffer.AddRow(recordSet1.CurrentID, objArea);
                }
                recordSet1.MoveNext();
            }
            updateBuffer.FlushBuff();
            return true;
        }

        /// <summary>
        /// 将面积叠加到另一个要素类上
        /// </summary>
        /// <returns>处理完成标识</returns>
        public static bool SumAreaBetween(SFeatureCls sfclsFrom, string strFldFrom,
            SFeatureCls sfclsTo, string strFldTo, string strFilterFrom = null)
        {
            // Static form of the label-point summing for any pair of classes and fields.
            // strFilterFrom restricts only the source records; every target record is walked when
            // writing back.
            if (null == sfclsTo || null == sfclsFrom)
            {
                return false;
            }

            int iFrom = BaseFldOper.bridadorGetFieldNo(sfclsFrom, strFldFrom, false);
            if (iFrom < 0)
            {
                return false;
            }

            int iTo = BaseFldOper.bridadorGetFieldNo(sfclsTo, strFldTo, false);
            if (iTo < 0)
            {
                return false;
            }

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorTypeReadOnly;
            queryDef.Filter = strFilterFrom;

            RecordSet recordSet = sfclsFrom.Select(queryDef);
            if (null == recordSet)
            {
                return false;
            }

            DebugTool.yDebugStr("开始创建空间索引");
            //创建目标图层的空间索引
            RegIndex regIndex = new RegIndex(sfclsTo);
            //创建累计的数组
            Dictionary<long, double> dicID_Area = new Dictionary<long, double>();


            Record record = null;
            IGeometry geom = null;
            GeoPolygon polygon = null;
            //累加面积
            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                geom = recordSet.Geometry;
                polygon = FirstPolygon(geom);
                if (null == polygon)
                {
                    DebugTool.yDebugStr(string.Format("图元【OID={0}】获取空间数据失败！", recordSet.CurrentID));
                    recordSet.MoveNext();
                    continue;
                }

                Dot dot = polygon.CaculateLabel();
                if (null == dot)
                {
                    DebugTool.yDebugStr(string.Format("图元【OID={0}】计算label点失败", recordSet.CurrentID));
                    recordSet.MoveNext();
                    continue;
                }
                // DotSelect queries a tiny square around the label point and returns the current
                // ID of the result. A result of 0 or below is treated as no target, and the
                // fragment is skipped.
                long lng = DotSelect(sfclsTo, dot, 0.000000001);
                if (lng <=0) { recordSet.MoveNext(); continue; }

                record = recordSet.Att;
                var objArea = record.get_FldVal(iFrom);
                if (null == objArea)
                {
                    recordSet.MoveNext();
                    continue;
                }
                double dArea = 0;
                double.TryParse(objArea.ToString(), out dArea);

                if (dicID_Area.ContainsKey(lng))
                {
                    double dMj = 0;
                    dicID_Area.TryGetValue(lng, out dMj);

                    dicID_Area[lng] = dMj + dArea;
                }
                else
                {
                    dicID_Area.Add(lng, dArea);
                }


                recordSet.MoveNext();
            }

            //回写面积
            DebugTool.yDebugStr("回写面积");
            // A fresh QueryDef without the source filter is used here, so all target records are
            // walked and only those with an accumulated sum are written.
            QueryDef queryDef2 = new QueryDef();
            queryDef2.CursorType = SetCursorType.CursorTypeReadOnly;

            RecordSet recordSet1 = sfclsTo.Select(queryDef2);
            short[] shArray = new short[1];
            shArray[0] = (short)iTo;
            UpdateBuffer updateBuffer = sfclsTo.BatUpdateAtt(shArray);
            recordSet1.MoveFirst();
            while (!recordSet1.IsEOF)
            {
                if (dicID_Area.ContainsKey(recordSet1.CurrentID))
                {
                    double dValue = 0;
                    dicID_Area.TryGetValue(recordSet1.CurrentID, out dValue);

                    object[] objArea = new object[1];
                    objArea[0] = dValue;
                    updateBuffer.AddRow(recordSet1.CurrentID, objArea);
                }
                recordSet1.MoveNext();
            }
            updateBuffer.FlushBuff();
            return true;
        }

        /// <summary>
        /// 根据指定点选择对象
        /// </summary>
        /// <param name="sfcls">操作的要素类</param>
        /// <param name="dot">选择点</param>
        /// <param name="dTolo">选择缓冲区</param>
        /// <returns>选中图元的ID，-1表示失败</returns>
        public static long DotSelect(SFeatureCls sfcls, Dot dot, double dTolo = 0.000000001)
        {
            // The query rectangle is the point widened by dTolo on each side; with the default
            // 1e-9 around (100, 200) it spans 100±1e-9 by 200±1e-9, queried with
            // SpaQueryMode.Within. A null record set gives -1. Otherwise CurrentID after MoveFirst
            // is returned as is.
            QueryDef queryDef = new QueryDef();
            queryDef.SetRect(new Rect(dot.X - dTolo, dot.Y - dTolo, dot.X + dTolo, dot.Y + dTolo), SpaQueryMode.Within);
            queryDef.CursorType = SetCursorType.CursorTypeReadOnly | SetCursorType.CursorTypeDynamic;
            RecordSet recordSet = sfcls.Select(queryDef);
            if (null == recordSet)
            {
                return -1;
            }
            recordSet.MoveFirst();

            return recordSet.CurrentID;
        }

        /// <summary>
        /// 将分省计算的县级面积叠加到要素类上
        /// </summary>
        /// <returns>处理完成标识</returns>
        public bool CalXJXZQMJ()
        {
            // Writes the sum of the fragments' 按下发调平后面积 into each county's 省级计算县级面积. The method
            // returns true whatever SumAreaBetween reports.
            SumAreaBetween(this.sfclsPFJHTB, "按下发调平后面积",
                this.sfclsXJXZQ, "省级计算县级面积");

            return true;
        }

        /// <summary>
        /// 将破幅面积叠加的计算的县级面积上去
        /// </summary>
        /// <returns>处理完成标识</returns>
        public bool EvaXJXZQ_JSMJ()
        {
            // Same as CalXJXZQMJ, but it sums the raw 破幅面积 into 计算面积, again returning true
            // regardless of the helper's result.
            SumAreaBetween(this.sfclsPFJHTB, "破幅面积",
                this.sfclsXJXZQ, "计算面积");

            return true;
        }

        /// <summary>
        /// 按政府接合图表的图幅面积平差破幅面积
        /// </summary>
        /// <returns>平差成功标识</returns>
        public bool BalPFMJ()
        {
            // Groups by 图幅号. Targets come from the sheet table's 图幅面积, so sheet records and
            // fragments are linked only by equal 图幅号 strings.
            Dictionary<string, PFMJBalObj> dicTF_PFMJBalObj = new Dictionary<string, PFMJBalObj>();

            if (null == this.sfclsZFJHTB)
            {
                return false;
            }
            if (null == this.sfclsPFJHTB)
            {
                return false;
            }

            //先将图幅面积赋在dic中
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorTypeUpdate;

            RecordSet recordSet = this.sfclsZFJHTB.Select(queryDef);
            Record record = null;

            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                record = recordSet.Att;
                // When a sheet number repeats, only the first record's 图幅面积 becomes the target.
                // Records with a null area never register a group.
                string strTF = record.GetFldToStr("图幅号");

                Object objArea = record.get_FldVal("图幅面积");
                if (null == objArea)
                {
                    recordSet.MoveNext();
                    continue;
                }
                double dArea = 0;
                double.TryParse(objArea.ToString(), out dArea);

                PFMJBalObj balobj = new PFMJBalObj();
                balobj.dTFMJ = dArea;

                if (!dicTF_PFMJBalObj.ContainsKey(strTF))
                {
                    dicTF_PFMJBalObj.Add(strTF, balobj);
                }

                recordSet.MoveNext();
            }

            //再将破幅面积按图幅号归组
            QueryDef queryDef2 = new QueryDef();
            queryDef2.CursorType = SetCursorType.CursorTypeUpdate;

            RecordSet recordSet2 = this.sfclsPFJHTB.Select(queryDef2);
            Record record2 = null;

            recordSet2.MoveFirst();
            while (!recordSet2.IsEOF)
            {
                record2 = recordSet2.Att;
                string strTF = record2.GetFldToStr("图幅号");

                Object objPM = record2.get_FldVal("破幅面积");
                if (null == objPM)
                {
                    recordSet2.MoveNext();
                    continue;
                }
                double dArea = 0;
                double.TryParse(objPM.ToString(), out dArea);

                // Fragments whose 图幅号 has no group in the sheet table are ignored and receive no
                // adjusted value.
                if (dicTF_PFMJBalObj.ContainsKey(strTF))
                {
                    PFMJBalObj pfmjBalObj = null;
                    dicTF_PFMJBalObj.TryGetValue(strTF, out pfmjBalObj);

                    pfmjBalObj.dic_OID_PFMJ.Add(recordSet2.CurrentID, dArea);
                    pfmjBalObj.dPFMJSum += dArea;
                    dicTF_PFMJBalObj[strTF] = pfmjBalObj;
                }

                recordSet2.MoveNext();
            }

            //遍历dic来调平
            foreach (var item in dicTF_PFMJBalObj)
            {
                PFMJBalObj pfmjBalObj = item.Value;
                // Every group is passed to Bal here, including those with zero or one fragment.
                // The GIS_FID_Class2 grouping elsewhere skips groups with fewer than two
                // fragments.
                pfmjBalObj.Bal();
            }
            //平差完了,把结果取出来
            Dictionary<long, double> dic_OID_PFMJ_BAL = new Dictionary<long, double>();
            foreach (var fmj in dicTF_PFMJBalObj)
            {
                PFMJBalObj pfJBalObj = fmj.Value;
                foreach (var itemPC in pfJBalObj.dic_OID_PFMJ_PCH)
                {
                    // Add is used without a ContainsKey check. Each fragment record enters at most
                    // one group, so an OID cannot reach this map twice.
                    dic_OID_PFMJ_BAL.Add(itemPC.Key, itemPC.Value);
                }
            }

            //回写图幅调平后破幅面积
            this.sfclsPFJHTB.BeginBatch(BatchType.AttUpdate);

            QueryDef queryDef3 = new QueryDef();
            queryDef3.CursorType = SetCursorType.CursorTypeUpdate;

            RecordSet recordSet3 = this.sfclsPFJHTB.Select(queryDef3);
            Record record3 = null;

            recordSet3.MoveFirst();
            while (!recordSet3.IsEOF)
            {
                record3 = recordSet3.Att;
                // Only fragments with an adjusted value are updated; the others keep their
                // previous 图幅调平后破幅面积.
                if (!dic_OID_PFMJ_BAL.ContainsKey(recordSet3.CurrentID))
                {
                    recordSet3.MoveNext();
                    continue;
                }

                double dValue = 0;
                dic_OID_PFMJ_BAL.TryGetValue(recordSet3.CurrentID, out dValue);

                record3.set_FldVal("图幅调平后破幅面积", dValue);

                this.sfclsPFJHTB.UpdateAtt(recordSet3.CurrentID, record3);

                recordSet3.MoveNext();
            }

            this.sfclsPFJHTB.EndBatch();
            return true;
        }

        /// <summary>
        /// 将值按对象类型赋值在图幅中
        /// </summary>
        /// <param name="sfcls">要素类</param>
        /// <param name="strGrpFld">分组字段</param>
        /// <param name="strRefFld">参考面积字段</param>
        /// <param name="strOrgFld">操作字段</param>
        /// <param name="strDesFld">存储字段</param>
        /// <param name="iPointLen">结果小数点位数</param>
        /// <param name="balMode">平差方式</param>
        /// <param name="strFilter">过滤条件</param>
        /// <param name="lstOIDUnchange">不参加平差的图元ID</param>
        /// <returns></returns>
        public static bool BalAreaCommon(SFeatureCls sfcls, string strGrpFld, string strRefFld,
            string strOrgFld, string strDesFld, int iPointLen,
            EnumAreaBalMode balMode = EnumAreaBalMode.Step, string strFilter = null, List<long> lstOIDUnchange = null)
        {
            // Generalises BalPFMJ to one class that holds both the group target (strRefFld) and
            // the parts (strOrgFld). The adjusted value goes to strDesFld. The same strFilter is
            // applied in all three passes, so targets, parts and write-back cover the same
            // records.
            Dictionary<string, PFMJBalObj> dicTF_PFMJBalObj = new Dictionary<string, PFMJBalObj>();

            if (null == sfcls)
            {
                return false;
            }
            if (null == sfcls)
            {
                return false;
            }

            //现将控制面积赋在dic中
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorTypeUpdate;
            queryDef.Filter = strFilter;

            RecordSet recordSet = sfcls.Select(queryDef);
            Record record = null;

            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                record = recordSet.Att;
                string strTF = record.GetFldToStr(strGrpFld);

                Object objArea = record.get_FldVal(strRefFld);
                if (null == objArea)
                {
                    recordSet.MoveNext();
                    continue;
                }
                double dArea = 0;
                double.TryParse(objArea.ToString(), out dArea);

                // balMode and iPointLen are copied into each group object. Only the first record
                // of each group value creates the dictionary entry, so that record's strRefFld
                // value is the target.
                PFMJBalObj balobj = new PFMJBalObj();
                balobj.areaBalMode = balMode;
                balobj.shPntLen = (short)iPointLen;
                balobj.dTFMJ = dArea;

                if (!dicTF_PFMJBalObj.ContainsKey(strTF))
                {
                    dicTF_PFMJBalObj.Add(strTF, balobj);
                }

                recordSet.MoveNext();
            }

            QueryDef queryDef2 = new QueryDef();
            queryDef2.CursorType = SetCursorType.CursorTypeUpdate;
            queryDef2.Filter = strFilter;

            RecordSet recordSet2 = sfcls.Select(queryDef2);
            Record record2 = null;

            recordSet2.MoveFirst();
            while (!recordSet2.IsEOF)
            {
                record2 = recordSet2.Att;
                string strTF = record2.GetFldToStr(strGrpFld);

                Object objPM = record2.get_FldVal(strOrgFld);
                if (null == objPM)
                {
                    recordSet2.MoveNext();
                    continue;
                }
                double dArea = 0;
                double.TryParse(objPM.ToString(), out dArea);

                if (dicTF_PFMJBalObj.ContainsKey(strTF))
                {
                    //自己计算的破幅面积并不参加平差
                    if (null != lstOIDUnchange && lstOIDUnchange.Contains(recordSet2.CurrentID))
                    {
                        PFMJBalObj pfmjBalObj = null;
                        dicTF_PFMJBalObj.TryGetValue(strTF, out pfmjBalObj);

                        //dTFMJ扣掉自己计算的面积
                        pfmjBalObj.dTFMJ = pfmjBalObj.dTFMJ - dArea;
                        dicTF_PFMJBalObj[strTF] = pfmjBalObj;
                    }
                    else
                    {
                        PFMJBalObj pfmjBalObj = null;
                        dicTF_PFMJBalObj.TryGetValue(strTF, out pfmjBalObj);

                        pfmjBalObj.dic_OID_PFMJ.Add(recordSet2.CurrentID, dArea);
                        pfmjBalObj.dPFMJSum += dArea;
                        dicTF_PFMJBalObj[strTF] = pfmjBalObj;
                    }
                }

                recordSet2.MoveNext();
            }

            //遍历dic来调平
            foreach (var item in dicTF_PFMJBalObj)
            {
                PFMJBalObj pfmjBalObj = item.Value;
                pfmjBalObj.Bal();
            }
            //平差完了,把结果取出来
            Dictionary<long, double> dic_OID_PFMJ_BAL = new Dictionary<long, double>();
            foreach (var fmj in dicTF_PFMJBalObj)
            {
                PFMJBalObj pfJBalObj = fmj.Value;
                foreach (var itemPC in pfJBalObj.dic_OID_PFMJ_PCH)
                {
                    dic_OID_PFMJ_BAL.Add(itemPC.Key, itemPC.Value);
                }
            }
            //回写平差结果
            sfcls.BeginBatch(BatchType.AttUpdate);

            QueryDef queryDef3 = new QueryDef();
            queryDef3.CursorType = SetCursorType.CursorTypeUpdate;
            queryDef3.Filter = strFilter;

            RecordSet recordSet3 = sfcls.Select(queryDef3);
            Record record3 = null;

            recordSet3.MoveFirst();
            while (!recordSet3.IsEOF)
            {
                record3 = recordSet3.Att;
                if (!dic_OID_PFMJ_BAL.ContainsKey(recordSet3.CurrentID))
                {
                    recordSet3.MoveNext();
                    continue;
                }

                double dValue = 0;
                dic_OID_PFMJ_BAL.TryGetValue(recordSet3.CurrentID, out dValue);

                record3.set_FldVal(strDesFld, dValue);

                sfcls.UpdateAtt(recordSet3.CurrentID, record3);

                recordSet3.MoveNext();
            }

            sfcls.EndBatch();
            return true;
        }

        /// <summary>
        /// 计算陆地与小岛的面积
        /// </summary>
        /// <param name="dAreaLand">陆地面积汇总值</param>
        /// <param name="dAreaIsLand">海岛面积汇总值</param>
        /// <returns>计算成功标识</returns>
        public bool CalLandAndIslandArea(out double dAreaLand, out double dAreaIsLand)
        {
            // Rebuilds m_dicTF_KZMJBalObj from scratch on each call. BalLandAndislandArea and
            // GetBoardTF read it afterwards.
            m_dicTF_KZMJBalObj = new Dictionary<string, KZMJBalObj>();

            dAreaLand = 0;
            dAreaIsLand = 0;
            if (null == this.sfclsPFJHTB)
            {
                return false;
            }

            int iFldStyle = BaseFldOper.bridadorGetFieldNo(this.sfclsPFJHTB, "描述说明", false);
            int iFldHBArea = BaseFldOper.bridadorGetFieldNo(this.sfclsPFJHTB, "图幅调平后破幅面积", false);
            if (iFldStyle < 0 || iFldHBArea < 0)
            {
                return false;
            }

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorTypeUpdate;

            RecordSet recordSet = this.sfclsPFJHTB.Select(queryDef);
            Record record = null;
            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                record = recordSet.Att;
                // A new KZMJBalObj for an unseen sheet is stored only after the classification
                // below. If a sheet's first record is skipped for a null area, no entry is created
                // for it yet.
                KZMJBalObj kzmjBalObj = null;
                string strTF = record.GetFldToStr("图幅号");
                if (m_dicTF_KZMJBalObj.ContainsKey(strTF))
                {
                    m_dicTF_KZMJBalObj.TryGetValue(strTF, out kzmjBalObj);
                }
                else
                {
                    kzmjBalObj = new KZMJBalObj();
                }

                Object objArea = record.get_FldVal(iFldHBArea);
                if (null == objArea)
                {
                    recordSet.MoveNext();
                    continue;
                }
                double dArea = 0;
                double.TryParse(objArea.ToString(), out dArea);

                string strState = record.GetFldToStr(iFldStyle);
                // A 描述说明 of "1" or "01" classifies the fragment as island, and "0" or "00" as
                // land; any other value goes to the outer bucket. Only land and island add to the
                // returned totals, so outer area is tracked per sheet but not reported.
                if (string.Compare(strState, "1") == 0 || string.Compare(strState, "01") == 0)
                {
                    kzmjBalObj.dicInnerIsLand.Add(recordSet.CurrentID, dArea);
                    kzmjBalObj.dTotalIslandArea += dArea;
                    if (dArea > this.dAreaUnBal)
                    {
                        kzmjBalObj.bHasIslandArea = true;
                    }
                    dAreaIsLand += dArea;
                }
                else if (string.Compare(strState, "0") == 0 || string.Compare(strState, "00") == 0)
                {
                    kzmjBalObj.dicInnerLand.Add(recordSet.CurrentID, dArea);
                    kzmjBalObj.dTotalLandArea += dArea;
                    if (dArea > this.dAreaUnBal)
                    {
                        kzmjBalObj.bHasLandArea = true;
                    }
                    dAreaLand += dArea;
                }
                else
                {
                    kzmjBalObj.dicOuter.Add(recordSet.CurrentID, dArea);
                    if (dArea > this.dAreaUnBal)
                    {
                        kzmjBalObj.bHasOuterArea = true;
                    }
                    kzmjBalObj.dTotalOuterArea += dArea;
                }

                // Each sheet's object is added once. Later records fetch it through TryGetValue,
                // so all fragments of a sheet accumulate in the same KZMJBalObj.
                if (!m_dicTF_KZMJBalObj.ContainsKey(strTF))
                {
                    m_dicTF_KZMJBalObj.Add(strTF, kzmjBalObj);
                }


                recordSet.MoveNext();
            } //while (!recordSet.IsEOF)

            return true;
        }

        /// <summary>
        /// 根据存储的数据平差陆地和海岛
        /// </summary>
        /// <param name="dCurLandArea"></param>
        /// <param name="dCurIslandArea"></param>
        /// <param name="dDesLandArea"></param>
        /// <param name="dDesIslandArea"></param>
        /// <returns></returns>
        public bool BalLandAndislandArea(double dCurLandArea, double dCurIslandArea,
            double dDesLandArea, double dDesIslandArea)
        {
            // Distributes the differences between desired and current totals across sheets in
            // steps of 0.01. Only sheets flagged with both outer area and land (or island) area
            // count, and only they receive a share.
            int iBalidxOut = BaseFldOper.bridadorGetFieldNo(this.sfclsPFJHTB,
                "按下发调平后面积", false);
            if (iBalidxOut < 0)
            {
                return false;
            }

            //总共面积增量,陆地总加减值
            double dDistanceLand = dDesLandArea - dCurLandArea;
            double dDistanceIsLand = dDesIslandArea - dCurIslandArea;

            //有陆地的幅数
            int iTFCountLand = 0;
            //有海岛的幅数
            int iTFCountIsLand = 0;
            // Counts the eligible sheets for each kind using the same two-flag condition that the
            // distribution loops below apply, so the counts match the recipients.
            foreach (var item in m_dicTF_KZMJBalObj)
            {
                var kzmjBalObj = item.Value;
                if (!kzmjBalObj.bHasOuterArea) { continue; }
                if (kzmjBalObj.bHasLandArea) { iTFCountLand++; }
                if (kzmjBalObj.bHasIslandArea) { iTFCountIsLand++; }
            }

            //要加的陆地面积大于0
            bool bLandAdd = (dDistanceLand > 0);
            //先加减陆地
            int iCount = Convert.ToInt32( Math.Abs(dDistanceLand) / 0.01);
            int iRate = iTFCountLand > 0 ? iCount / iTFCountLand : 0;//每幅陆地都要加减的平均值
            int iRemainder = iTFCountLand > 0 ? iCount % iTFCountLand : 0;//列表排序加减0.01

            // Sheets are ordered by descending total land area, and the loop hands out the extra
            // 0.01 steps in the enumeration order of the dictionary built from that ordering.
            var dic_TF_KZMJ = this.m_dicTF_KZMJBalObj
                .OrderByDescending(a => a.Value.dTotalLandArea)
                .ToDictionary(a => a.Key, b => b.Value);

            foreach (var item in dic_TF_KZMJ)
            {
                KZMJBalObj kzmjBalObj = item.Value;
                if (!kzmjBalObj.bHasLandArea || !kzmjBalObj.bHasOuterArea) //如果该幅没有陆地，则不参加平差
                {
                    continue;
                }

                // iRemainder drops by one for every eligible sheet, so once it reaches 0 the later
                // sheets get only iRate steps. The signed adjustment is passed through dAreaToLand
                // before BalLand runs.
                double dAreaTarget = (bLandAdd ? 1 : -1) * (iRate + (iRemainder > 0 ? 1 : 0)) * 0.01;
                item.Value.dAreaToLand = dAreaTarget; //把目标面积送给KZMJBalObj中dAreaToLand
                kzmjBalObj.BalLand();// 执行平差
                iRemainder--;
            }

            //要加的海岛面积大于0
            bool bIsLandAdd = (dDistanceIsLand > 0);
            //再加减海岛
            int iCountIsLand = Convert.ToInt32(Math.Abs(dDistanceIsLand) / 0.01);
            int iRateIsLand = iTFCountIsLand > 0 ? iCountIsLand / iTFCountIsLand : 0;//每幅海岛都要加减的平均值
            int iRemainderIsLand = iTFCountIsLand > 0 ? iCountIsLand % iTFCountIsLand : 0;//列表排序加减0.01

            // The island distribution repeats the land scheme with its own count, rate and
            // remainder, using the same ordering expression as the land pass.
            var dic_TF_KZMJIsLand = this.m_dicTF_KZMJBalObj
                .OrderByDescending(a => a.Value.dTotalLandArea)
                .ToDictionary(a => a.Key, b => b.Value);
            foreach (var item in dic_TF_KZMJIsLand)
            {
                KZMJBalObj kzmjBalObj = item.Value;
                if (!kzmjBalObj.bHasIslandArea || !kzmjBalObj.bHasOuterArea) //如果该幅没有海岛，则不参加平差
                {
                    continue;
                }
                double dAreaTarget = (bIsLandAdd ? 1 : -1) * (iRateIsLand + (iRemainderIsLand > 0 ? 1 : 0)) * 0.01;
                item.Value.dAreaToIsLand = dAreaTarget; //把目标面积送给KZMJBalObj中dAreaToIsLand
                kzmjBalObj.BalIsland();//执行海岛平差
                iRemainderIsLand--;
            }

            //所有平差完后，将字典中的ID和面积取出，放在一个新字典中，方便回写要素类
            Dictionary<long, double> dic_OID_Bal = new Dictionary<long, double>();
            foreach (var item in dic_TF_KZMJ)
            {
                KZMJBalObj kzmjBalObj = item.Value;
                foreach (var item1 in kzmjBalObj.dicInnerLand)
                {
                    if (!dic_OID_Bal.ContainsKey(item1.Key))
                    {
                        dic_OID_Bal.Add(item1.Key, item1.Value);
                    }
                }
                foreach (var item1 in kzmjBalObj.dicInnerIsLand)
                {
                    if (!dic_OID_Bal.ContainsKey(item1.Key))
                    {
                        dic_OID_Bal.Add(item1.Key, item1.Value);
                    }
                }
                foreach (var item1 in kzmjBalObj.dicOuter)
                {
                    if (!dic_OID_Bal.ContainsKey(item1.Key))
                    {
                        dic_OID_Bal.Add(item1.Key, item1.Value);
                    }
                }
            }

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorTypeUpdate;

            RecordSet recordSet = this.sfclsPFJHTB.Select(queryDef);

            this.sfclsPFJHTB.BeginBatch(BatchType.AttUpdate);

            Record record = null;
            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                record = recordSet.Att;

                double dValue1 = 0;
                // Every fragment collected by CalLandAndIslandArea, including outer ones, is
                // written to 按下发调平后面积. Records skipped there for a null area are left unchanged.
                if (!dic_OID_Bal.TryGetValue(recordSet.CurrentID, out dValue1))
                {
                    recordSet.MoveNext();
                    continue;
                }

                record.set_FldVal(iBalidxOut, dValue1);
                this.sfclsPFJHTB.UpdateAtt(recordSet.CurrentID, record);

                recordSet.MoveNext();
            }

            this.sfclsPFJHTB.EndBatch();

            return true;
        }

        /// <summary>
        /// 返回既有界外部分又有陆地或海岛的图幅号
        /// </summary>
        /// <returns></returns>
        public List<string> GetBoardTF()
        {
            // Reads the flags set by CalLandAndIslandArea. That call must have run first, since it
            // is what creates m_dicTF_KZMJBalObj.
            List<string> lst = new List<string>();
            foreach (var item in m_dicTF_KZMJBalObj)
            {
                if (item.Value.bHasOuterArea && (item.Value.bHasIslandArea || item.Value.bHasLandArea))
                {
                    lst.Add(item.Key);
                }
            }

            return lst;
        }

        /// <summary>
        /// 生成基础图件
        /// </summary>
        /// <returns></returns>
        public bool GenJCTJ()
        {
            // Rebuilds sfclsPFJHTB from the county class overlaid with sfclsSJPFJHTB and computes
            // 椭球面积. Per GIS_FID_Class2 group it adjusts toward the first fragment's 破幅面积 and
            // stores results in 控制面积. It then fills 旧图幅号, 界内总面积, 行政区标识码 and 标识码.
            DebugTool.yDebugStr("开始 生成基础图件");

            if (null == this.sfclsXJXZQ || null == this.sfclsPFJHTB || null == this.sfclsSJPFJHTB)
            {
                return false;
            }
            DebugTool.yDebugStr("直接叠加");
            this.sfclsPFJHTB.Clear();

            //直接把破幅图幅的图幅号和面积
            //叠加到县级破幅上，形成图幅接合图表
            SPOverlayOption opt = new SPOverlayOption();
            opt.OverlayType = OverlayType.UnionOper;
            opt.AttOptType = OverlayAttOptType.OnlyFirst;
            opt.InfoOptType = OverlayInfoOptType.AttAndGeo;

            SpatialAnalysis mSObj = new SpatialAnalysis();
            mSObj.ShowBar = false;
            // This overlay sets an explicit tolerance and checks the overlay result. On failure it
            // returns false before the later steps run.
            mSObj.Tolerance = 0.000000001;

            DebugTool.yDebugStr(string.Format("开始叠加分析:sfclsXJXZQ:{0},{1}个",
                this.sfclsXJXZQ.URL, this.sfclsXJXZQ.Count));

            DebugTool.yDebugStr(string.Format("开始叠加分析:sfclsPFJHTB:{0},{1}个",
                this.sfclsSJPFJHTB.URL, this.sfclsSJPFJHTB.Count));

            if (!mSObj.SP_OverLay(this.sfclsXJXZQ, this.sfclsSJPFJHTB, this.sfclsPFJHTB, opt))
            {
                DebugTool.yDebugStr("叠加分析失败");
                return false;
            }
            opt.Dispose();
            mSObj.Dispose();

            DebugTool.yDebugStr(string.Format("叠加分析完成,叠加结果{0}个'",this.sfclsPFJHTB.Count));

            //将FROM_STATEID全部置为0
            int iPFJJHTB_FID_ClsIdx = BaseFldOper.bridadorGetFieldNo(this.sfclsPFJHTB, "FROM_STATEID", false);
            if (iPFJJHTB_FID_ClsIdx >= 0)
            {
                SurveyAttOper.AttSetBat(this.sfclsPFJHTB, (short)iPFJJHTB_FID_ClsIdx, "0");
            }

            //重新计算破幅面积
            DebugTool.yDebugStr("重算破幅面积");

            // The 椭球面积 field is appended as a float field when missing, then looked up again; if
            // the lookup still fails, the method stops before computing areas.
            int ipfmjYDFormat = BaseFldOper.bridadorGetFieldNo(this.sfclsPFJHTB, "椭球面积", false);
            if (ipfmjYDFormat < 0)
            {
                BaseFldOper.bridadorAppendFld(this.sfclsPFJHTB, "椭球面积",
    FieldType.FieldTypeFlt, 1, 15, 1);
            }
            ipfmjYDFormat = BaseFldOper.bridadorGetFieldNo(this.sfclsPFJHTB, "椭球面积", false);
            if(ipfmjYDFormat<0)
            {
                return false;
            }

            Field pfjdesField = sfclsPFJHTB.Fields.GetItem(ipfmjYDFormat);
            ExCuteTool.BridadorCalcEllipseArea(this.sfclsPFJHTB, "",
                "椭球面积", pfjdesField.PointLength);

            DebugTool.yDebugStr("根据GIS_FID_Class2来逐个平差");

            // With no configuration or no kzmjAreaCfg, the defaults are Rate mode and 1 decimal
            // place. Both values are copied into every group object created below.
            KZMJGlobalCfg cfg = KZMJGlobalCfg.GetCfg();
            int shPointLen = 1;
            EnumAreaBalMode balMode = EnumAreaBalMode.Rate;
            if (null != cfg && null != cfg.kzmjAreaCfg)
            {
                balMode = cfg.kzmjAreaCfg.AreaBalMode;
                shPointLen = cfg.kzmjAreaCfg.PointLen;
            }
            string strBalMode = KZMJAreaCfg.AreaBalModeToString(balMode);
            DebugTool.yDebugStr(string.Format("平差方式:{0}", strBalMode));
            DebugTool.yDebugStr(string.Format("小数位数:{0}", shPointLen));
            //GIS_FID_Class2为省级分组字段
            Dictionary<long, PFMJBalObj> dicPFMJBalObj = new Dictionary<long, PFMJBalObj>();
            {
                QueryDef queryDef = new QueryDef();
                queryDef.CursorType = SetCursorType.CursorTypeUpdate;
                RecordSet recordSet = this.sfclsPFJHTB.Select(queryDef);

                Record record = null;
                recordSet.MoveFirst();
                while (!recordSet.IsEOF)
                {
                    record = recordSet.Att;

                    long lngGisFid_Class2 = 0;
                    Object objFrmno = record.get_FldVal("GIS_FID_Class2");
                    if (null == objFrmno)
                    {
                        recordSet.MoveNext();
                        continue;
                    }
                    if (!long.TryParse(objFrmno.ToString(), out lngGisFid_Class2))
                    {
                        recordSet.MoveNext();
                        continue;
                    }

                    double dPF_MJ = 0;
                    objFrmno = record.get_FldVal("椭球面积");
                    if (null == objFrmno)
                    {
                        recordSet.MoveNext();
                        continue;
                    }
                    if (!double.TryParse(objFrmno.ToString(), out dPF_MJ))
                    {
                        recordSet.MoveNext();
                        continue;
                    }
                    double dPF_MJ_TF_BAL = 0;
                    objFrmno = record.get_FldVal("破幅面积");
                    if (null == objFrmno)
                    {
                        recordSet.MoveNext();
                        continue;
                    }
                    if (!double.TryParse(objFrmno.ToString(), out dPF_MJ_TF_BAL))
                    {
                        recordSet.MoveNext();
                        continue;
                    }

                    PFMJBalObj pfmjBalObj = null;
                    if (dicPFMJBalObj.ContainsKey(lngGisFid_Class2))
                    {
                        dicPFMJBalObj.TryGetValue(lngGisFid_Class2, out pfmjBalObj);

                        pfmjBalObj.dic_OID_PFMJ.Add(recordSet.CurrentID, dPF_MJ);
                        pfmjBalObj.dPFMJSum += dPF_MJ;
                    }
                    else
                    {
                        pfmjBalObj = new PFMJBalObj();

                        pfmjBalObj.dTFMJ = dPF_MJ_TF_BAL;
                        pfmjBalObj.dPFMJSum += dPF_MJ;
                        pfmjBalObj.areaBalMode = balMode;
                        pfmjBalObj.shPntLen = (short)shPointLen;
                        pfmjBalObj.dic_OID_PFMJ.Add(recordSet.CurrentID, dPF_MJ);

                        dicPFMJBalObj.Add(lngGisFid_Class2, pfmjBalObj);
                    }

                    recordSet.MoveNext();
                }

                //遍历dic来调平
                DebugTool.yDebugStr("遍历dic来调平");
                foreach (var item in dicPFMJBalObj)
                {
                    // Bal is not called for groups with fewer than two fragments.
                    if (item.Value.dic_OID_PFMJ.Count < 2) { continue; }
                    item.Value.Bal();
                }

                //平差完了,按结果OID把回写内容收集起来
                DebugTool.yDebugStr("平差完了,按结果OID把回写内容收集起来");

                Dictionary<long, double> dic_OID_Bal = new Dictionary<long, double>();
                foreach (var item in dicPFMJBalObj)
                {
                    foreach (var item1 in item.Value.dic_OID_PFMJ_PCH)
                    {
                        if (!dic_OID_Bal.ContainsKey(item1.Key))
                        {
                            dic_OID_Bal.Add(item1.Key, item1.Value);
                        }
                    }
                }
                //回写
                DebugTool.yDebugStr("回写平差结果");

                this.sfclsPFJHTB.BeginBatch(BatchType.AttUpdate);

                QueryDef queryDef2 = new QueryDef();
                queryDef2.CursorType = SetCursorType.CursorTypeUpdate;
                RecordSet recordSet2 = this.sfclsPFJHTB.Select(queryDef2);
                Record record2 = null;
                recordSet2.MoveFirst();
                while (!recordSet2.IsEOF)
                {
                    record2 = recordSet2.Att;

                    // 控制面积 first receives 破幅面积 and is then overwritten when the OID has an
                    // adjusted value, so any fragment without one keeps its 破幅面积 as 控制面积.
                    Object objGQ = record2.get_FldVal("破幅面积");
                    record2.set_FldVal("控制面积", objGQ);
                    if (dic_OID_Bal.ContainsKey(recordSet2.CurrentID))
                    {
                        double dValue = 0;
                        dic_OID_Bal.TryGetValue(recordSet2.CurrentID, out dValue);

                        record2.set_FldVal("控制面积", dValue);
                    }
                    this.sfclsPFJHTB.UpdateAtt(recordSet2.CurrentID, record2);
                    recordSet2.MoveNext();
                    
                }
                this.sfclsPFJHTB.EndBatch();

                DebugTool.yDebugStr("赋旧图幅号");
                // Converts every 图幅号 into a 旧图幅号 value, creating that field if it is absent.
                EvaTfhOld(this.sfclsPFJHTB, "图幅号", "旧图幅号");

                DebugTool.yDebugStr("赋界内总面积");
                // Groups fragments by 图幅号 and 行政区代码 and sums 控制面积. The sum goes into 界内总面积 on each
                // group's largest fragment, and that field is set to null on all the others.
                EvaMaxValue(this.sfclsPFJHTB, "图幅号", "行政区代码", "控制面积", "界内总面积");

                DebugTool.yDebugStr("赋行政区标识码");
                // 行政区标识码 is added if absent. AttFldBetweenSet is then called with its index and
                // 标识码 before the loop below rewrites 标识码, so anything it takes from 标识码 comes from
                // the earlier values.
                int iIdx = BaseFldOper.bridadorGetFieldNo(this.sfclsPFJHTB, "行政区标识码", false);
                if (iIdx < 0)
                {
                    BaseFldOper.bridadorAppendFld(this.sfclsPFJHTB, "行政区标识码",
                        FieldType.FieldTypeStr, 1, 18, 2);
                    iIdx = BaseFldOper.bridadorGetFieldNo(this.sfclsPFJHTB, "行政区标识码", false);
                }
                if (iIdx >= 0)
                {
                    SurveyAttOper.AttFldBetweenSet(this.sfclsPFJHTB, (short)iIdx, "标识码");
                }

                QueryDef queryDef1 = new QueryDef();
                queryDef1.CursorType = SetCursorType.CursorTypeUpdate;

                SFeatureCls vectorCls = this.sfclsPFJHTB;

                RecordSet recordSetBat = vectorCls.Select(queryDef1);

                // Each buffer row carries lngID, the record's current ID, as the value written to
                // the 标识码 field. iVal only counts the records visited.
                int intFrmIdx = BaseFldOper.bridadorGetFieldNo(vectorCls, "标识码", false);
                int iVal = 1;
                short[] arrShort = new short[1];
                arrShort[0] = (short)intFrmIdx;
                UpdateBuffer updateBuffer = vectorCls.BatUpdateAtt(arrShort);

                // A SystemException inside the loop is logged rather than rethrown. The finally
                // block disposes the buffer, query and cursor in either case, and GenJCTJ still
                // returns true.
                try
                {
                    // The loop runs while MoveFirst or MoveNext succeeds and the cursor is at
                    // neither BOF nor EOF.
                    for (Boolean valRor = recordSetBat.MoveFirst();
                        valRor && !recordSetBat.IsBOF && !recordSetBat.IsEOF;
                        valRor = recordSetBat.MoveNext())
                    {
                        Record recordTemp = recordSetBat.Att;
                        if (null != recordTemp)
                        {
                            recordTemp.set_FldVal(intFrmIdx, iVal);
                            long lngID = recordSetBat.CurrentID;
                            object[] arrVal = new object[1];
                            arrVal[0] = lngID;
                            updateBuffer.AddRow(lngID, arrVal);
                            iVal++;
                        }
                    }
                    updateBuffer.FlushBuff();
                }
                catch (SystemException sysEx)
                {
                    DebugTool.yDebugStrTime(sysEx.Message);
                }
                finally
                {
                    updateBuffer.Dispose();
                    queryDef1.Dispose();
                    recordSetBat.Detach();
                    recordSetBat.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// 赋旧图幅号
        /// </summary>
        /// <param name="sfcls"></param>
        /// <returns></returns>
        public bool EvaTfhOld(SFeatureCls sfcls, string strFldTF, string strFldOldTf)
        {
            // Converts every record's strFldTF through FrmNoUtility.FrmNoNew2Old into strFldOldTf.
            // That field is appended as a string field when missing, and the method stops if it
            // still cannot be found. Writes go through a one-field UpdateBuffer that is flushed
            // once at the end.
            if (null == sfcls)
            {
                return false;
            }

            int iTfhNew = BaseFldOper.bridadorGetFieldNo(sfcls, strFldTF, false);
            if (iTfhNew < 0)
            {
                    return false;
            }
            int iTfhOld = BaseFldOper.bridadorGetFieldNo(sfcls, strFldOldTf, false);
            if (iTfhOld < 0)
            {
                    BaseFldOper.bridadorAppendFld(sfcls, strFldOldTf,
                        FieldType.FieldTypeStr, 1, 20, 2);
            }
            iTfhOld = BaseFldOper.bridadorGetFieldNo(sfcls, strFldOldTf, false);

            if (iTfhOld < 0)
            {
                return false;
            }

            // The buffer is created before the select. If the select returns null, the method
            // returns false without flushing it.
            short[] sfTem = new short[1] { (short)iTfhOld };
            UpdateBuffer upbuff = sfcls.BatUpdateAtt(sfTem);

            //遍历接合表
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorTypeUpdate;

            RecordSet recordSet = sfcls.Select(queryDef);
            if (null == recordSet)
            {
                return false;
            }

            Record record = null;
            string strTFH = null;
            string strTFH_BZZM = null;

            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                record = recordSet.Att;

                strTFH = record.GetFldToStr(iTfhNew);

                //将新图幅号转为旧图幅号
                strTFH_BZZM = FrmNoUtility.FrmNoNew2Old(strTFH);

                upbuff.AddRow(recordSet.CurrentID, new object[] { strTFH_BZZM });

                recordSet.MoveNext();
            }
            upbuff.FlushBuff();
            return true;
        }

        /// <summary>
        /// 计算指定分组字段下，目标字段的汇总值
        /// </summary>
        /// <param name="strFldGrp">分组字段</param>
        /// <param name="strFldArea">面积字段</param>
        /// <returns>图幅面积结果字典</returns>
        public static Dictionary<string, double> SumAreaByFld(SFeatureCls sfcls, string strFldGrp, string strFldArea)
        {
            // Returns null when an argument or field is missing; otherwise it maps each group
            // value to its summed area. Values that are not boxed doubles count as 0. Example:
            // group A with 1.5 and 2.0 and group B with 4.0 give {A: 3.5, B: 4.0}.
            if (null == sfcls || null == strFldArea || null == strFldGrp)
            {
                return null;
            }

            int iFldArea = BaseFldOper.bridadorGetFieldNo(sfcls, strFldArea, false);
            if (iFldArea < 0)
            {
                return null;
            }
            int iFldGrp = BaseFldOper.bridadorGetFieldNo(sfcls, strFldGrp, false);
            if (iFldGrp < 0)
            {
                return null;
            }

            //按分组字段汇总面积
            Dictionary<string, double> dic_TF_MJZ = new Dictionary<string, double>();
            {
                QueryDef queryDef = new QueryDef();
                queryDef.CursorType = SetCursorType.CursorTypeUpdate;

                RecordSet recordSet = sfcls.Select(queryDef);

                Record record = null;
                recordSet.MoveFirst();
                while (!recordSet.IsEOF)
                {
                    record = recordSet.Att;
                    string strTF = record.GetFldToStr(iFldGrp);
                    // Records with a null group value are skipped and appear in no sum.
                    if (null == strTF)
                    {
                        recordSet.MoveNext();
                        continue;
                    }

                    double dArea = 0;
                    var objArea = record.get_FldVal(iFldArea);
                    if (objArea is double)
                    {
                        dArea = (double)objArea;
                    }

                    if (dic_TF_MJZ.ContainsKey(strTF))
                    {
                        dic_TF_MJZ[strTF] += dArea;
                    }
                    else
                    {
                        dic_TF_MJZ.Add(strTF, dArea);
                    }

                    recordSet.MoveNext();
                }
            }

            return dic_TF_MJZ;
        }

        /// <summary>
        /// 根据字典给要素类上的指定字段赋值
        /// </summary>
        /// <param name="strFldDes">目标字段名</param>
        /// <param name="strFldRef">参考值来源字段名</param>
        /// <param name="dic">值字典</param>
        /// <returns></returns>
        public static bool EvalFldByDic(SFeatureCls sfcls,string strFldDes, string strFldRef, Dictionary<string, object> dic)
        {
            // For each record whose strFldRef text is a key in dic, writes that entry's value into
            // strFldDes through a one-field buffer. Records with no matching key keep their
            // current value.
            if (null == sfcls || null == strFldDes || null == strFldRef)
            {
                return false;
            }

            int iFldDes = BaseFldOper.bridadorGetFieldNo(sfcls, strFldDes, false);
            if (iFldDes < 0)
            {
                return false;
            }
            int iFldRef = BaseFldOper.bridadorGetFieldNo(sfcls, strFldRef, false);
            if (iFldRef < 0)
            {
                return false;
            }

            short[] arrShort = new short[1];
            arrShort[0] = (short)iFldDes;
            UpdateBuffer updateBuffer = sfcls.BatUpdateAtt(arrShort);


            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorTypeUpdate;

            RecordSet recordSet = sfcls.Select(queryDef);
            Record record = null;
            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                record = recordSet.Att;
                string strTF = record.GetFldToStr(iFldRef);

                Object objMJZ = null;
                if (null != strTF && dic.TryGetValue(strTF, out objMJZ))
                {
                    updateBuffer.AddRow(recordSet.CurrentID, new object[] { objMJZ });
                }

                recordSet.MoveNext();
            }
            updateBuffer.FlushBuff();
            return true;
        }

        /// <summary>
        /// 赋值最大值和总和
        /// 按图幅号和行政区代码分组累计取值字段，将总和写在组内取值最大的图元的指定字段上
        /// </summary>
        public bool EvaMaxValue(SFeatureCls sfcls, string strFldTFH, string strFldXZQDM,
            string strFldKZMJ, string strFldMaxVal,
            string strFilter = null, List<string> lstTFFilter = null)
        {
            // The group key is the strFldTFH value, an underscore, and the strFldXZQDM value (an
            // empty string when null). For example, "A_1" and "A_2" are separate groups even on
            // the same sheet.
            if (null == sfcls)
            {
                return false;
            }
            int iTFH = BaseFldOper.bridadorGetFieldNo(sfcls, strFldTFH, false);
            int iKZMJ = BaseFldOper.bridadorGetFieldNo(sfcls, strFldKZMJ, false);
            int iMax = BaseFldOper.bridadorGetFieldNo(sfcls, strFldMaxVal, false);
            int iXZQDM = BaseFldOper.bridadorGetFieldNo(sfcls, strFldXZQDM, false);

            if (iTFH < 0)
            {
                DebugTool.yDebugStr(string.Format("缺少字段[{0}]", strFldTFH));
                return false;
            }
            if (iKZMJ < 0)
            {
                DebugTool.yDebugStr(string.Format("缺少字段[{0}]", strFldKZMJ));
                return false;
            }
            if (iXZQDM < 0)
            {
                DebugTool.yDebugStr(string.Format("缺少字段[{0}]", strFldXZQDM));
                return false;
            }
            if (iMax < 0)
            {
                // strFldMaxVal is created as a string field when missing, which is why the sum is
                // written below as dArea.ToString() via SetFldFromStr.
                BaseFldOper.bridadorAppendFld(sfcls, strFldMaxVal,
                    FieldType.FieldTypeStr, 1, 50, 2);
            }
            iMax = BaseFldOper.bridadorGetFieldNo(sfcls, strFldMaxVal, false);

            if (iMax < 0)
            {
                DebugTool.yDebugStr(string.Format("缺少字段[{0}]", strFldMaxVal));
                return false;
            }

            //将字段中全部值分组累计相加，将组中最大面积的ID记录下来
            Dictionary<string, MaxValueObj> dic_Key_MaxVal = new Dictionary<string, MaxValueObj>();
            {
                Record record = null;

                QueryDef queryDef = new QueryDef();
                // default(SetCursorType) is used for the cursor here, while the second pass below
                // writes each record back through UpdateAtt.
                queryDef.CursorType = default(SetCursorType);
                queryDef.Filter = strFilter;
                RecordSet recordSet = sfcls.Select(queryDef);

                recordSet.MoveFirst();
                while (!recordSet.IsEOF)
                {
                    record = recordSet.Att;

                    string strKey = record.GetFldToStr(iTFH);
                    if (null == strKey)
                    {
                        recordSet.MoveNext();
                        continue;
                    }
                    if (null != lstTFFilter)
                    {
                        if (!lstTFFilter.Contains(strKey))
                        {
                            recordSet.MoveNext();
                            continue;
                        }
                    }

                    string strXZQDM = record.GetFldToStr(iXZQDM);
                    if (null == strXZQDM)
                    {
                        strXZQDM = "";
                    }

                    object objKZMJ = record.get_FldVal(iKZMJ);
                    // Only boxed double values are counted. A record whose area has another type
                    // joins no group and later receives null.
                    if (objKZMJ is double)
                    {
                        double dArea = (double)objKZMJ;

                        MaxValueObj mvo0 = null;
                        if (dic_Key_MaxVal.TryGetValue(strKey + "_" + strXZQDM, out mvo0))
                        {
                            mvo0.AreaSum += dArea;
                            // The strict greater-than keeps the first record on ties. Example:
                            // areas 5, 8 and 8 in one group give AreaSum 21 and MaxValOId of the
                            // first 8.
                            if (dArea > mvo0.MaxArea)
                            {
                                mvo0.MaxArea = dArea;
                                mvo0.MaxValOId = recordSet.CurrentID;
                            }
                        }
                        else
                        {
                            MaxValueObj mvo1 = new MaxValueObj();
                            mvo1.AreaSum = dArea;
                            mvo1.MaxArea = dArea;
                            mvo1.MaxValOId = recordSet.CurrentID;
                            dic_Key_MaxVal.Add(strKey + "_" + strXZQDM, mvo1);
                        }

                    }

                    recordSet.MoveNext();
                }

                //将字典内容转存在聚合面积字典中
                Dictionary<long, double> dic_OID_AreaSum = new Dictionary<long, double>();
                foreach (var item in dic_Key_MaxVal)
                {
                    // Each group's max OID is distinct because every record belongs to one group
                    // at most, so Add does not collide.
                    dic_OID_AreaSum.Add(item.Value.MaxValOId, item.Value.AreaSum);
                }

                // The second pass reuses the same cursor. Each group's chosen record receives its
                // sum, and every other record in the cursor, including those skipped by
                // lstTFFilter, has the field set to null.
                recordSet.MoveFirst();
                while (!recordSet.IsEOF)
                {
                    double dArea = 0;
                    record = recordSet.Att;
                    if (dic_OID_AreaSum.TryGetValue(recordSet.CurrentID, out dArea))
                    {
                        record.SetFldFromStr(iMax, dArea.ToString());
                    }
                    else
                    {
                        record.set_FldVal(iMax, null);
                    }

                    sfcls.UpdateAtt(recordSet.CurrentID, record);

                    recordSet.MoveNext();
                }

            }
            return true;
        }

        /// <summary>
        /// 查找是否有空值的取值字段
        /// </summary>
        /// <param name="sfcls">要素类</param>
        /// <param name="strFldName">取值字段名</param>
        /// <returns>-1表示失败；0表示没有空值；1表示有空值</returns>
        public static int CheckHasNull(SFeatureCls sfcls, string strFldName)
        {
            // Returns 1 at the first record whose value is null or whose string form is exactly
            // "0"; a numeric zero that prints as "0" counts too. It returns 0 only after every
            // record passes, which includes an empty class.
            if (null == sfcls || null == strFldName)
            {
                return -1;
            }
            int iFldIdx = BaseFldOper.bridadorGetFieldNo(sfcls, strFldName, false);
            if (iFldIdx < 0)
            {
                return -1;
            }

            RecordSet recordSet = BaseClsOper.bridadorGetRecordSetByExp(sfcls, null);

            Record record = null;
            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                record = recordSet.Att;

                Object objValue = record.get_FldVal(iFldIdx);
                if (null == objValue)
                {
                    return 1;
                }

                if ("0" == objValue.ToString())
                {
                    return 1;
                }

                recordSet.MoveNext();
            }

            return 0;
        }

        /// <summary>
        /// 检查是否有重复值
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="strFldName"></param>
        /// <returns>-1表示失败；0表示没有重复值；1表示有重复值或空值</returns>
        public static int CheckHasRepeat(SFeatureCls sfcls, string strFldName)
        {
            // A null anywhere returns 1 at once; otherwise values are compared as strings after
            // all records are read. The pairwise scan grows quadratically: 10,000 records mean
            // about 50 million comparisons.
            List<string> lstValue = new List<string>();

            if (null == sfcls || null == strFldName)
            {
                return -1;
            }
            int iFldIdx = BaseFldOper.bridadorGetFieldNo(sfcls, strFldName, false);
            if (iFldIdx < 0)
            {
                return -1;
            }

            RecordSet recordSet = BaseClsOper.bridadorGetRecordSetByExp(sfcls, null);

            Record record = null;
            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                record = recordSet.Att;

                Object objValue = record.get_FldVal(iFldIdx);
                if (null == objValue)
                {
                    return 1;
                }

                string strValue = objValue.ToString();
                lstValue.Add(strValue);

                recordSet.MoveNext();
            }

            int iCou = lstValue.Count;
            for (int i = 0; i < iCou; i++)
            {
                for (int j = i + 1; j < iCou; j++)
                {
                    if (lstValue[i] == lstValue[j])
                    {
                        return 1;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// 将以sfclsJCTJ标注点落在sfclsXJXZQ上的strFldFrom面积统计写在sfclsXJXZQ的strFldTo中
        /// </summary>
        /// <param name="sfclsXJXZQ">县级行政区要素类</param>
        /// <param name="sfclsJCTJ">基础图件要素类</param>
        /// <param name="strFldFrom">来源面积字段</param>
        /// <param name="strFldTo">目标面积字段</param>
        /// <param name="dTolorence">容差</param>
        /// <param name="strFilter">过滤条件</param>
        /// <returns></returns>
        public static bool CalAreaByLabelTag(SFeatureCls sfclsXJXZQ, SFeatureCls sfclsJCTJ, string strFldFrom, string strFldTo, 
            double dTolorence,string strFilter)
        {

            // Works through two temporary point classes. Label points are created for sfclsJCTJ
            // and intersected with sfclsXJXZQ, and the strFldFrom values on the intersected points
            // are summed by GIS_FID_Class2. Each county record is then matched by comparing its
            // CurrentID, as text, with those group keys.
            DataBase dbLabel = null;
            DataBase dbIXJC = null;


            //创建标注
            SFeatureCls sfclsLabel = BaseClsOper.bridadorOpenTempSFCls(GeomType.GeomTypePoint, new Fields(), ref dbLabel);
            SFeatureCls sfclsITJC = BaseClsOper.bridadorOpenTempSFCls(GeomType.GeomTypePoint, new Fields(), ref dbIXJC);
            TopoOperation topoOperTemp = new TopoOperation();
            topoOperTemp.Tolerance = dTolorence;
            topoOperTemp.CreateLabelCls(sfclsJCTJ, null, sfclsLabel);

            //将城市界线赋属性值求面积
            SPOverlayOption optTemp1 = new SPOverlayOption();
            optTemp1.OverlayType = OverlayType.IntersectOper;
            optTemp1.AttOptType = OverlayAttOptType.OnlyFirst;
            optTemp1.InfoOptType = OverlayInfoOptType.AttAndGeo;
            SpatialAnalysis sptAnalyTemp = new SpatialAnalysis();
            sptAnalyTemp.ShowBar = false;
            sptAnalyTemp.Tolerance = dTolorence;

            // The intersect overlay keeps only label points that fall inside a county polygon, so
            // points outside every county contribute to no sum.
            if (!sptAnalyTemp.SP_OverLay(sfclsLabel,sfclsXJXZQ,sfclsITJC,optTemp1))
            {
                DebugTool.yDebugStr("叠加分析失败");
                return false;
            }
            sptAnalyTemp.Dispose();

            //按图幅号统合底层面积字段方便赋值
            Dictionary<string, double> dicTF_SC = SumAreaByFld(sfclsITJC, "GIS_FID_Class2", strFldFrom);

            QueryDef queryDef1 = new QueryDef();
            queryDef1.CursorType = SetCursorType.CursorTypeUpdate;
            queryDef1.Filter = strFilter;

            RecordSet recordSet1 = sfclsXJXZQ.Select(queryDef1);

            int iClsXJFldNo = BaseFldOper.bridadorGetFieldNo(sfclsXJXZQ, strFldTo, false);
            short[] shArray = new short[1];
            shArray[0] = (short)iClsXJFldNo;
            UpdateBuffer updateBuffer = sfclsXJXZQ.BatUpdateAtt(shArray);
            recordSet1.MoveFirst();
            while (!recordSet1.IsEOF)
            {
                double dValue = 0;
                // Counties with no matching group key keep their current strFldTo value.
                if (dicTF_SC.TryGetValue(recordSet1.CurrentID.ToString(), out dValue))
                {
                    object[] objArea = new object[1];
                    objArea[0] = dValue;
                    updateBuffer.AddRow(recordSet1.CurrentID, objArea);
                }
                recordSet1.MoveNext();
            }
            updateBuffer.FlushBuff();

            BaseClsOper.bridadorFreeTempCls(sfclsLabel, dbLabel);
            BaseClsOper.bridadorFreeTempCls(sfclsITJC, dbIXJC);
            return true;
        }

        /// <summary>
        /// 根据普查待更新的陆地值和海岛值分配控制幅的控制面积
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="strFldPM"></param>
        /// <param name="strFldGQ"></param>
        /// <param name="bBal"></param>
        /// <param name="shGQPointLen"></param>
        /// <returns></returns>
        public static bool EvaGQByPM(SFeatureCls sfcls, string strFldPM, string strFldGQ, bool bBal,
            EnumAreaBalMode balMode,
            short shGQPointLen = 2,List<long> lstOID2Eva=null)
        {
            // Converts each record's strFldPM divided by 10000 through KeepPoint to shGQPointLen
            // places. Without bBal the converted values are written straight to strFldGQ. With
            // bBal they become the parts of one PFMJBalObj whose target is the converted raw
            // total. Example: raw 15000 and 25000 give 1.5 and 2.5 before KeepPoint.
            if (null == sfcls)
            {
                return false;
            }

            int iPM = BaseFldOper.bridadorGetFieldNo(sfcls, strFldPM, false);
            if (iPM < 0)
            {
                DebugTool.yDebugStr(string.Format("缺少字段{0}", strFldPM));
                return false;
            }

            int iGQ = BaseFldOper.bridadorGetFieldNo(sfcls, strFldGQ, false);
            if (iGQ < 0)
            {
                DebugTool.yDebugStr(string.Format("缺少字段{0}", strFldGQ));
                return false;
            }

            double dTFAreaTotal = 0;
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorTypeUpdate;
            RecordSet recordSet = sfcls.Select(queryDef);
            Record record = null;
            short[] arrShort = new short[1];
            arrShort[0] = (short)iGQ;
            UpdateBuffer updateBuffer = sfcls.BatUpdateAtt(arrShort);
            PFMJBalObj pfmjBalObj = new PFMJBalObj();

            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                // When lstOID2Eva is given, records not in it are skipped entirely: they add
                // nothing to the total and are never written.
                if (null != lstOID2Eva && !lstOID2Eva.Contains(recordSet.CurrentID))
                {
                    recordSet.MoveNext();
                    continue;
                }

                record = recordSet.Att;
                Object objPM = record.get_FldVal(iPM);
                if (null == objPM)
                {
                    recordSet.MoveNext();
                    continue;
                }
                double dArea = 0;
                double.TryParse(objPM.ToString(), out dArea);

                double dGQ = Bridador.BaseSurvey.BaseMathOper.KeepPoint(dArea / 10000, (int)shGQPointLen);


                // The running total adds the raw value, not dGQ, so the target set below comes
                // from converting the raw sum once rather than adding the converted parts.
                dTFAreaTotal += dArea;

                if (!bBal)
                {
                    updateBuffer.AddRow(recordSet.CurrentID, new object[] { dGQ });
                }
                else
                {
                    pfmjBalObj.dic_OID_PFMJ.Add(recordSet.CurrentID, dGQ);
                    pfmjBalObj.dPFMJSum += dGQ;
                }

                recordSet.MoveNext();
            }

            if (bBal)
            {
                pfmjBalObj.areaBalMode = balMode;
                pfmjBalObj.shPntLen = shGQPointLen;
                pfmjBalObj.dTFMJ = Bridador.BaseSurvey.BaseMathOper.KeepPoint(dTFAreaTotal / 10000, (int)shGQPointLen);
                pfmjBalObj.Bal();

                foreach (var item in pfmjBalObj.dic_OID_PFMJ_PCH)
                {
                    updateBuffer.AddRow(item.Key, new object[] { item.Value });
                }
            }

            // The buffer is flushed in both modes. With bBal, only the OIDs present in
            // dic_OID_PFMJ_PCH are written.
            updateBuffer.FlushBuff();
            return true;
        }

        /// <summary>
        /// 根据普查待更新的陆地值和海岛值分配控制幅的控制面积
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="strFldPM"></param>
        /// <param name="strFldGQ"></param>
        /// <param name="bBal"></param>
        /// <param name="balMode"></param>
        /// <param name="shGQPointLen"></param>
        /// <param name="lstOID2Eva"></param>
        /// <param name="strFldMjTj"></param>
        /// <returns></returns>
        public static bool EvaGQByPMState(SFeatureCls sfcls, string strFldPM, string strFldGQ, bool bBal,
           EnumAreaBalMode balMode,
           short shGQPointLen = 2, List<long> lstOID2Eva = null,string strFldMjTj="行政区代码")
        {
            // Sums strFldPM per region code into the static dictionaries (all records, state 00
            // and state 01), along with per-region maps from OID to converted value. Without bBal
            // each converted value is written directly. With bBal a two-way provincial split is
            // computed first, and CalBalance then carries it down through the region levels before
            // writing.
            if (null == sfcls)
            {
                return false;
            }

            int iPM = BaseFldOper.bridadorGetFieldNo(sfcls, strFldPM, false);
            if (iPM < 0)
            {
                DebugTool.yDebugStr(string.Format("缺少字段{0}", strFldPM));
                return false;
            }

            int iGQ = BaseFldOper.bridadorGetFieldNo(sfcls, strFldGQ, false);
            if (iGQ < 0)
            {
                DebugTool.yDebugStr(string.Format("缺少字段{0}", strFldGQ));
                return false;
            }
            int iState = BaseFldOper.bridadorGetFieldNo(sfcls, "描述说明", false);
            if(iState<0)
            {
                DebugTool.yDebugStr(string.Format("缺少字段{0}", "描述说明"));
                return false;
            }

            // A blank strFldMjTj falls back to 行政区代码. If that field is missing, iMjTjField is -1
            // and no region dictionaries are filled.
            if (string.IsNullOrWhiteSpace(strFldMjTj))
            {
                strFldMjTj = "行政区代码";
            }
            //初始化写入前的集合信息
            dic_xzqcode_id.Clear();
            dic_xzq_tbtj_HD.Clear();
            dic_xzq_tbtj_LD.Clear();
            dic_mjtj_pm_LD.Clear();
            dic_mjtj_pm_HD.Clear();
            dic_mjtj_pm.Clear();
            dic_xzq_tbtj.Clear();

            int iMjTjField = string.IsNullOrWhiteSpace(strFldMjTj)?-1:BaseFldOper.bridadorGetFieldNo(sfcls, strFldMjTj, false);
            bool bHaveMJTJField = ((iMjTjField>=0) ? true : false);

            double dPMAreaTotal = 0;//普查面积总面积
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CursorTypeUpdate;
            RecordSet recordSet = sfcls.Select(queryDef);
            Record record = null;
            UpdateBuffer updateBuffer = null;
            short[] arrShort = new short[1];
            arrShort[0] = (short)iGQ;
            updateBuffer = sfcls.BatUpdateAtt(arrShort);
            PFMJBalObj pfmjBalObj = new PFMJBalObj();

            recordSet.MoveFirst();
            while (!recordSet.IsEOF)
            {
                if (null != lstOID2Eva && !lstOID2Eva.Contains(recordSet.CurrentID))
                {
                    recordSet.MoveNext();
                    continue;
                }

                record = recordSet.Att;
                Object objPM = record.get_FldVal(iPM);
                if (null == objPM)
                {
                    recordSet.MoveNext();
                    continue;
                }
                double dPMArea = 0;
                object state = record.get_FldVal(iState);
                double.TryParse(objPM.ToString(), out dPMArea);

                double dGQ = Bridador.BaseSurvey.BaseMathOper.KeepPoint(dPMArea / 10000, (int)shGQPointLen);


                dPMAreaTotal += dPMArea;

                //下面生成行政区代码-OID(0,陆地;1,海岛)
                if (bHaveMJTJField && null != record.get_FldVal(iMjTjField))
                {
                    object objMjTj = record.get_FldVal(iMjTjField);

                    //将2位或4位的行政区代码补齐为6位
                    if (objMjTj.ToString().Length == 2)
                    {
                        objMjTj = objMjTj.ToString() + "0000";
                    }
                    if (objMjTj.ToString().Length == 4)
                    {
                        objMjTj = objMjTj.ToString() + "00";
                    }

                    string strXzqdm = objMjTj.ToString();
                    // Empty land and island maps are registered for every region met, so
                    // CalBalance finds a key for the region even when it has no fragment of that
                    // kind.
                    if (!dic_xzq_tbtj_LD.ContainsKey(strXzqdm))
                    {
                        Dictionary<long, double> dic = new Dictionary<long, double>();
                        dic_xzq_tbtj_LD.Add(objMjTj.ToString(), dic);
                    }
                    if (!dic_xzq_tbtj_HD.ContainsKey(strXzqdm))
                    {
                        Dictionary<long, double> dic = new Dictionary<long, double>();
                        dic_xzq_tbtj_HD.Add(objMjTj.ToString(), dic);
                    }
                    
                    if(null!=state)
                    {
                        // Only exactly "00" counts as land and "01" as island here, whereas
                        // CalLandAndIslandArea also accepts "0" and "1". Records with any other
                        // state add only to the combined sums below.
                        if (state.ToString() == "00")
                        {
                            if (!dic_mjtj_pm_LD.ContainsKey(strXzqdm))
                            {
                                dic_mjtj_pm_LD.Add(strXzqdm, dPMArea);
                            }
                            else
                            {
                                double value = dic_mjtj_pm_LD[strXzqdm] + dPMArea;
                                dic_mjtj_pm_LD[strXzqdm] = value;
                            }

                            if (!dic_xzq_tbtj_LD.ContainsKey(strXzqdm))
                            {
                                Dictionary<long, double> dic = new Dictionary<long, double>();
                                dic.Add(recordSet.CurrentID, dGQ);
                                dic_xzq_tbtj_LD.Add(objMjTj.ToString(), dic);
                            }
                            else
                            {
                                Dictionary<long, double> dicValue = dic_xzq_tbtj_LD[objMjTj.ToString()];
                                dicValue.Add(recordSet.CurrentID, dGQ);
                                dic_xzq_tbtj_LD[objMjTj.ToString()] = dicValue;
                            }
                        }
                        if (state.ToString() == "01")
                        {
                            if (!dic_mjtj_pm_HD.ContainsKey(strXzqdm))
                            {
                                dic_mjtj_pm_HD.Add(strXzqdm, dPMArea);
                            }
                            else
                            {
                                double value = dic_mjtj_pm_HD[strXzqdm] + dPMArea;
                                dic_mjtj_pm_HD[strXzqdm] = value;
                            }

                            if (!dic_xzq_tbtj_LD.ContainsKey(strXzqdm))
                            {
                                Dictionary<long, double> dic = new Dictionary<long, double>();
                                dic.Add(recordSet.CurrentID, dGQ);
                                dic_xzq_tbtj_LD.Add(objMjTj.ToString(), dic);
                            }
                            else
                            {
                                Dictionary<long, double> dicValue = dic_xzq_tbtj_HD[objMjTj.ToString()];
                                dicValue.Add(recordSet.CurrentID, dGQ);
                                dic_xzq_tbtj_HD[objMjTj.ToString()] = dicValue;
                            }
                        }
                    }

                    // Every record that has a region code adds to dic_mjtj_pm and dic_xzq_tbtj,
                    // whatever its state.
                    if(!dic_mjtj_pm.ContainsKey(strXzqdm))
                    {
                        dic_mjtj_pm.Add(strXzqdm, dPMArea);
                    }
                    else
                    {
                        double value = dic_mjtj_pm[strXzqdm] + dPMArea;
                        dic_mjtj_pm[strXzqdm] = value;
                    }

                    if (!dic_xzq_tbtj.ContainsKey(objMjTj.ToString()))
                    {
                        Dictionary<long, double> dic = new Dictionary<long, double>();
                        dic.Add(recordSet.CurrentID, dGQ);
                        dic_xzq_tbtj.Add(objMjTj.ToString(), dic);
                    }
                    else
                    {
                        Dictionary<long, double> dicValue = dic_xzq_tbtj[objMjTj.ToString()];
                        dicValue.Add(recordSet.CurrentID, dGQ);
                        dic_xzq_tbtj[objMjTj.ToString()] = dicValue;
                    }
                }

                // With bBal nothing is queued here; the values written later come from CalBalance.
                if(!bBal)
                {
                    updateBuffer.AddRow(recordSet.CurrentID, new object[] { dGQ });
                }
                else
                {
                    //不在此方法中赋值，因为需要调平，将调平之后的结果再赋
                }

                recordSet.MoveNext();
            }

            //将dic_mjtj_pm和dic_mjtj_pm_HD和dic_mjtj_pm_LD中的区县面积信息汇总到市级中去
            if(null!=dic_mjtj_pm && dic_mjtj_pm.Count>0)
            {
                Dictionary<string, double> dicValueHD = new Dictionary<string, double>();
                foreach (string keyItem in dic_mjtj_pm.Keys)
                {
                    string strTemp = (!String.IsNullOrWhiteSpace(keyItem) && keyItem.Length > 4) ? keyItem.Substring(0, 4) : keyItem;
                    if(String.IsNullOrWhiteSpace(strTemp) || strTemp.Length!=4)
                    {
                        continue;
                    }
                    double dMJValue = dic_mjtj_pm[keyItem];
                    strTemp = strTemp + "00";

                    if(dic_mjtj_pm.ContainsKey(strTemp))
                    {
                        continue;
                    }
                    if(!dicValueHD.ContainsKey(strTemp))
                    {
                        dicValueHD.Add(strTemp, dMJValue);
                    }
                    else
                    {
                        double dPre = dicValueHD[strTemp];
                        dicValueHD[strTemp] = dPre + dMJValue;
                    }
                }
                foreach (var keyValuePair in dicValueHD)
                {
                    if(dic_mjtj_pm.ContainsKey(keyValuePair.Key))
                    {
                        continue;
                    }

                    dic_mjtj_pm.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
            // Same city roll-up for the island sums.
            if(null!=dic_mjtj_pm_HD && dic_mjtj_pm_HD.Count>0)
            {
                Dictionary<string, double> dicValueHD = new Dictionary<string, double>();
                foreach (string keyItem in dic_mjtj_pm_HD.Keys)
                {
                    string strTemp = (!String.IsNullOrWhiteSpace(keyItem) && keyItem.Length > 4) ? keyItem.Substring(0, 4) : keyItem;
                    if (String.IsNullOrWhiteSpace(strTemp) || strTemp.Length != 4)
                    {
                        continue;
                    }
                    double dMJValue = dic_mjtj_pm_HD[keyItem];
                    strTemp = strTemp + "00";

                    if (dic_mjtj_pm_HD.ContainsKey(strTemp))
                    {
                        continue;
                    }
                    if (!dicValueHD.ContainsKey(strTemp))
                    {
                        dicValueHD.Add(strTemp, dMJValue);
                    }
                    else
                    {
                        double dPre = dicValueHD[strTemp];
                        dicValueHD[strTemp] = dPre + dMJValue;
                    }
                }
                foreach (var keyValuePair in dicValueHD)
                {
                    if (dic_mjtj_pm_HD.ContainsKey(keyValuePair.Key))
                    {
                        continue;
                    }

                    dic_mjtj_pm_HD.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
            // Same city roll-up for the land sums.
            if (null != dic_mjtj_pm_LD && dic_mjtj_pm_LD.Count > 0)
            {
                Dictionary<string, double> dicValueHD = new Dictionary<string, double>();
                foreach (string keyItem in dic_mjtj_pm_LD.Keys)
                {
                    string strTemp = (!String.IsNullOrWhiteSpace(keyItem) && keyItem.Length > 4) ? keyItem.Substring(0, 4) : keyItem;
                    if (String.IsNullOrWhiteSpace(strTemp) || strTemp.Length != 4)
                    {
                        continue;
                    }
                    double dMJValue = dic_mjtj_pm_LD[keyItem];
                    strTemp = strTemp + "00";

                    if (dic_mjtj_pm_LD.ContainsKey(strTemp))
                    {
                        continue;
                    }
                    if (!dicValueHD.ContainsKey(strTemp))
                    {
                        dicValueHD.Add(strTemp, dMJValue);
                    }
                    else
                    {
                        double dPre = dicValueHD[strTemp];
                        dicValueHD[strTemp] = dPre + dMJValue;
                    }
                }
                foreach (var keyValuePair in dicValueHD)
                {
                    if (dic_mjtj_pm_LD.ContainsKey(keyValuePair.Key))
                    {
                        continue;
                    }

                    dic_mjtj_pm_LD.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
            
            //设置行政区代码对应的id，用于省级面积平差
            long i_id = 0;
            foreach(var key in dic_mjtj_pm.Keys)
            {
                if (!dic_xzqcode_id.ContainsKey(key))
                {
                    i_id++;
                    dic_xzqcode_id.Add(key, i_id);
                }
            }

            if (bBal)
            {
                int iBallType = 2;
                double dAreaLD_Prov = 0.0;
                double dAreaHD_Prov = 0.0;
                // The static dictionaries are never null, so this block always runs. Each filtered
                // map keeps only six-character keys ending in "00" but not "0000", ordered by
                // descending value, and each total is divided by 10000 and passed through
                // KeepPoint with 2 places.
                if (null != dic_mjtj_pm_HD && null != dic_mjtj_pm_LD) //有海岛有陆地
                {
                    Dictionary<string, double> dic_2_modify = (from a in dic_mjtj_pm_HD
                                                               orderby a.Value descending
                                                               where
                                                               a.Key.ToString().Length == 6 && a.Key.ToString().EndsWith("00") && !a.Key.ToString().EndsWith("0000")
                                                               select a)
                                                            .ToDictionary(a => a.Key, b => b.Value);

                    Dictionary<string, double> dic_3_land_modify = (from a in dic_mjtj_pm_LD
                                                                    orderby a.Value descending
                                                                    where
                                                                    a.Key.ToString().Length == 6 && a.Key.ToString().EndsWith("00") && !a.Key.ToString().EndsWith("0000")
                                                                    select a)
                                                                     .ToDictionary(a => a.Key, b => b.Value);
                    if (null == dic_2_modify || dic_2_modify.Count == 0)
                    {
                        dAreaLD_Prov = 0;
                    }
                    else
                    {
                        dAreaLD_Prov = dic_2_modify.Sum(a => a.Value)/10000;
                        dAreaLD_Prov = Bridador.BaseSurvey.BaseMathOper.KeepPoint(dAreaLD_Prov, 2);
                    }

                    if (null == dic_3_land_modify || dic_3_land_modify.Count == 0)
                    {
                        dAreaHD_Prov = 0;
                    }
                    else
                    {
                        dAreaHD_Prov = dic_3_land_modify.Sum(a => a.Value)/10000;
                        dAreaHD_Prov = Bridador.BaseSurvey.BaseMathOper.KeepPoint(dAreaHD_Prov, 2);
                    }
                }

                Dictionary<long, double> dic_OID_BASE1 = new Dictionary<long, double>();
                // When both provincial totals are 0, the method returns true before flushing. In
                // that case nothing is written, and the static dictionaries keep their contents
                // until the next call clears them.
                if (0.0 == dAreaLD_Prov && 0.0 == dAreaHD_Prov)
                {
                    return true;
                }
                else if (0.0 == dAreaLD_Prov)
                {
                    DebugTool.yDebugStr("该省下海岛面积为0");
                    // Keys 0 and 1 become the balType passed to CalBalance. A total of 0 leaves
                    // its key out, so that kind is not carried down.
                    dic_OID_BASE1.Add(0, dAreaHD_Prov);
                }
                else if (0.0 == dAreaHD_Prov)
                {
                    DebugTool.yDebugStr("该省下陆地面积为0");
                    dic_OID_BASE1.Add(1, dAreaLD_Prov);
                }
                else
                {
                    dic_OID_BASE1.Add(0, dAreaHD_Prov);
                    dic_OID_BASE1.Add(1, dAreaLD_Prov);
                }

                // The two provincial totals are the parts, and the target is the converted total
                // of all strFldPM values. dic_OID_PFMJ is replaced wholesale by the two-entry map.
                double dSum_Base = dAreaLD_Prov + dAreaHD_Prov;
                double dTFMJ = Bridador.BaseSurvey.BaseMathOper.KeepPoint(dPMAreaTotal/10000, (int)shGQPointLen);
                pfmjBalObj.dic_OID_PFMJ = dic_OID_BASE1;
                pfmjBalObj.dPFMJSum = dSum_Base;
                pfmjBalObj.dTFMJ = dTFMJ;
                pfmjBalObj.shPntLen = shGQPointLen;
                pfmjBalObj.areaBalMode = balMode;
                pfmjBalObj.Bal();

                Dictionary<long, double> dicOut = new Dictionary<long, double>();
                if (null != pfmjBalObj.dic_OID_PFMJ_PCH)
                {
                    foreach (var itemPC in pfmjBalObj.dic_OID_PFMJ_PCH)
                    {
                        if (!dicOut.ContainsKey(itemPC.Key))
                        {
                            dicOut.Add(itemPC.Key, itemPC.Value);
                        }
                    }
                    // The result map is cleared after copying because the same pfmjBalObj is
                    // handed to CalBalance, which then starts from an empty result map.
                    pfmjBalObj.dic_OID_PFMJ_PCH.Clear();
                }

                if (null == dicOut || dicOut.Count < 1)
                {
                    DebugTool.yDebugStr("调平失败,无法获取海岛和陆地总面积相关平差信息");
                    return false;
                }

                Dictionary<long, double> dic_OID_BAL = new Dictionary<long, double>();
                foreach (var pair_OID in dicOut)
                {
                    iBallType = (int)pair_OID.Key;

                    //按陆地或海岛逐级平差
                    if (!CalBalance("", pair_OID.Value, pfmjBalObj, ref dic_OID_BAL, iBallType,
                       balMode, shGQPointLen))
                    {
                        DebugTool.yDebugStr("平差失败!");
                        return false;
                    }
                }

                // dic_OID_BAL holds feature OIDs collected only at county level. They are the only
                // rows written in the bBal case.
                foreach(var continerPair in dic_OID_BAL)
                {
                    updateBuffer.AddRow(continerPair.Key, new object[] { continerPair.Value });
                }
            }

            updateBuffer.FlushBuff();
            dic_xzqcode_id.Clear();
            dic_xzq_tbtj_HD.Clear();
            dic_xzq_tbtj_LD.Clear();
            dic_mjtj_pm_LD.Clear();
            dic_mjtj_pm_HD.Clear();
            dic_mjtj_pm.Clear();
            dic_xzq_tbtj.Clear();
            return true;
        }

        #region 平差计算相关成员变量和方法

        /// <summary>
        /// oid=行政区代码递进增长
        /// </summary>
        static Dictionary<string, long> dic_xzqcode_id = new Dictionary<string, long>();
        /// <summary>
        /// 面积统计(pm)
        /// </summary>
        static Dictionary<string, double> dic_mjtj_pm = new Dictionary<string, double>();
        /// <summary>
        /// Land counterpart of dic_mjtj_pm, summed from state 00 records and rolled up to city
        /// keys.
        /// </summary>
        static Dictionary<string, double> dic_mjtj_pm_LD = new Dictionary<string, double>();
        /// <summary>
        /// Island counterpart of dic_mjtj_pm, summed from state 01 records and rolled up to city
        /// keys.
        /// </summary>
        static Dictionary<string, double> dic_mjtj_pm_HD = new Dictionary<string, double>();
        /// <summary>
        /// 图斑统计(oid)
        /// </summary>
        static Dictionary<string, Dictionary<long, double>> dic_xzq_tbtj = new Dictionary<string, Dictionary<long, double>>();
        /// <summary>
        /// Per region code, a map from OID to converted value for land records. Every region met
        /// gets at least an empty entry.
        /// </summary>
        static Dictionary<string, Dictionary<long, double>> dic_xzq_tbtj_LD = new Dictionary<string, Dictionary<long, double>>();
        /// <summary>
        /// Per region code, a map from OID to converted value for island records, with an empty
        /// entry for every region met.
        /// </summary>
        static Dictionary<string, Dictionary<long, double>> dic_xzq_tbtj_HD = new Dictionary<string, Dictionary<long, double>>();

        /// <summary>
        /// 平差计算
        /// </summary>
        /// <param name="strXzqdm"></param>
        /// <param name="dArea_PCQGQ"></param>
        /// <param name="balObj"></param>
        /// <param name="dic_tbid_rtn_div">返回所有选择图斑的div信息</param>
        /// <param name="balType">平差类型土地还是海岛</param>
        /// <param name="balMode"></param>
        /// <param name="shGQPointLen"></param>
        /// <returns></returns>
        static bool CalBalance(string strXzqdm, double dArea_PCQGQ,
            PFMJBalObj balObj, ref Dictionary<long, double> dic_tbid_rtn_div, int balType = 2, EnumAreaBalMode balMode = EnumAreaBalMode.Rate,
            short shGQPointLen = 2)
        {
            // Recursive top-down adjustment. At province level, city totals are adjusted toward
            // dArea_PCQGQ and the method recurses into each city with its result. At city level
            // the same happens over the city's counties. At county level, the county's fragments
            // are adjusted and added to dic_tbid_rtn_div.
            int iLvl = 0;//0省级，1地级，2区县级
            bool bRtn = true;

            //2表示不区分陆地和海岛;0表示陆地；1表示海岛
            Dictionary<string, double> dic_mjtj = null;
            Dictionary<string, Dictionary<long, double>> dic_xzq_tbtj_current = null;
            string strLandType = "";
            if (0 == balType)
            {
                DebugTool.yDebugStr("正在进行陆地平差");
                strLandType = "陆地";
                dic_mjtj = dic_mjtj_pm_LD;
                dic_xzq_tbtj_current = dic_xzq_tbtj_LD;
            }
            else if (1 == balType)
            {
                DebugTool.yDebugStr("正在进行海岛平差");
                strLandType = "海岛";
                dic_mjtj = dic_mjtj_pm_HD;
                dic_xzq_tbtj_current = dic_xzq_tbtj_HD;
            }
            else
            {
                dic_mjtj = dic_mjtj_pm;
                dic_xzq_tbtj_current = dic_xzq_tbtj;
            }

            // Level comes from the code's ending: an empty code or one ending in "0000" is level
            // 0, one ending in "00" is level 1, and anything else is level 2. For example, "" or
            // "120000" gives 0, "120100" gives 1 and "120102" gives 2.
            if (string.IsNullOrWhiteSpace(strXzqdm) || strXzqdm.EndsWith("0000"))
            {
                iLvl = 0;
            }
            else if (strXzqdm.EndsWith("00"))
            {
                iLvl = 1;
            }
            else
            {
                iLvl = 2;
            }
            Dictionary<long, double> dic_OID_PFMJ_Lvl = null;

            if (iLvl == 0)
            {
                // City totals for the chosen kind are converted by pm2gq and rekeyed with their
                // dic_xzqcode_id ids. The balancing object's OIDs at this level are therefore
                // region ids, not feature OIDs.
                var dic_mjtj_tf = (from a in dic_mjtj
                                   orderby a.Value descending
                                   where
                                   a.Key.ToString().Length == 6 && a.Key.ToString().EndsWith("00") && !a.Key.ToString().EndsWith("0000")
                                   select a)
                                .ToDictionary(a => a.Key, b => b.Value);

                Dictionary<string, double> dic_2_PFMJ_Lvl = pm2gq(dic_mjtj_tf, 2);

                dic_OID_PFMJ_Lvl = DicToOidDic(dic_2_PFMJ_Lvl, dic_xzqcode_id);
            }

            //市级只有一个区县级行政区时特殊处理
            if (iLvl == 1)
            {
                // The city's counties are six-character keys that do not end in "00" and share its
                // first four characters. With none, the city is handled as county level. With
                // exactly one, that county's code replaces strXzqdm and its fragments take the
                // city's value directly.
                var dic_mjtj_cs =( from a in dic_mjtj
                                  orderby a.Value descending
                                  where
                                  a.Key.ToString().Length == 6 && !a.Key.ToString().EndsWith("00")
                                  && (a.Key.ToString().StartsWith(strXzqdm.Substring(0, 4)))
                                  select a).ToDictionary(a => a.Key, b => b.Value);

                var dic_2_PFMJ_Lvl = pm2gq(dic_mjtj_cs, 2);
                dic_OID_PFMJ_Lvl = DicToOidDic(dic_2_PFMJ_Lvl, dic_xzqcode_id);
                if (null == dic_OID_PFMJ_Lvl || 0 == dic_OID_PFMJ_Lvl.Count)
                {
                    iLvl = 2;
                }
                else if (1 == dic_OID_PFMJ_Lvl.Count)
                {
                    iLvl = 2;

                    foreach (var pPair in dic_2_PFMJ_Lvl)
                    {
                        strXzqdm = pPair.Key;
                        break;
                    }
                }
            }

            if (iLvl == 2)
            {
                // A code with no entry in the fragment map fails the whole chain back to
                // EvaGQByPMState.
                if (!dic_xzq_tbtj_current.ContainsKey(strXzqdm))//根据行政区代码返回对应该行政区下的oid和面积值信息
                {
                    DebugTool.yDebugStrTime("平差失败,未获取到当前行政区相关图元:" + strXzqdm);
                    return false;
                }
                //获取到oid和面积值
                dic_OID_PFMJ_Lvl = dic_xzq_tbtj_current[strXzqdm];

                // A single fragment simply takes the region's value, so no Bal call is made and
                // the method returns at once.
                if (null != dic_OID_PFMJ_Lvl && 1 == dic_OID_PFMJ_Lvl.Count) //该行政区下只有一个图元无法平差
                {
                    //获取到OID，设定为dArea_PCQGQ，此种情况不参与平差
                    foreach (var varPair in dic_OID_PFMJ_Lvl)
                    {
                        if(!dic_tbid_rtn_div.ContainsKey(varPair.Key))
                        {
                            dic_tbid_rtn_div.Add(varPair.Key, dArea_PCQGQ);
                        }
                    }

                    return true;
                }
            }

            if (null == dic_OID_PFMJ_Lvl || 0 == dic_OID_PFMJ_Lvl.Count)
            {
                DebugTool.yDebugStr("平差失败,取行政区图斑信息失败,当前行政区为:" + strXzqdm);
                return false;
            }

            double dAreaSum = dic_OID_PFMJ_Lvl.Sum(a => a.Value);

            // balObj is shared with the caller and with deeper calls, so its inputs are reset
            // here. Its results are copied into dic_tbid_rtn and cleared before recursing, which
            // lets the loop below iterate a stable copy.
            balObj.dic_OID_PFMJ = dic_OID_PFMJ_Lvl;
            balObj.areaBalMode = balMode;
            balObj.shPntLen = shGQPointLen;
            balObj.dPFMJSum = dAreaSum;
            balObj.dTFMJ = dArea_PCQGQ;
            balObj.Bal();
            Dictionary<long, double> dic_tbid_rtn = new Dictionary<long, double>();
            if (null != balObj.dic_OID_PFMJ_PCH)
            {
                foreach (var item in balObj.dic_OID_PFMJ_PCH)
                {
                    if (!dic_tbid_rtn.ContainsKey(item.Key))
                    {
                        dic_tbid_rtn.Add(item.Key, item.Value);
                    }
                }
            }
            balObj.dic_OID_PFMJ_PCH.Clear();

            //调平后的结果[保存省级图斑的各行政区代码+(陆地或海岛)]
            if (iLvl == 2)
            {
                if (null == dic_tbid_rtn_div)
                {
                    dic_tbid_rtn_div = new Dictionary<long, double>();
                }
                foreach (var item in dic_tbid_rtn)
                {
                    if (!dic_tbid_rtn_div.ContainsKey(item.Key))
                    {
                        dic_tbid_rtn_div.Add(item.Key, item.Value);
                    }
                }
            }
            else
            {
                foreach (var keyvPair in dic_tbid_rtn)
                {
                    // At province and city level the result keys are region ids. Each is mapped
                    // back to its code by a linear search over dic_xzqcode_id, and an unknown id
                    // or a code that is not six characters stops the chain.
                    if (!dic_xzqcode_id.ContainsValue(keyvPair.Key))
                    {
                        //初始化行政区Dic_ID中不包含该数据
                        DebugTool.yDebugStr("调平失败,查找ID为" + keyvPair.Key + "的行政区代码失败");
                        return false;
                    }
                    string strXzqdmLevel = dic_xzqcode_id.Where(a => a.Value == keyvPair.Key).First().Key;
                    DebugTool.yDebugStr(string.Format("行政区{0}的{2}平差结果面积为:{1}",strXzqdmLevel,keyvPair.Value,strLandType));
                    if (string.IsNullOrWhiteSpace(strXzqdmLevel) || strXzqdmLevel.Length != 6)
                    {
                        //初始化行政区Dic_ID中关于ID获取到的行政区id有误
                        DebugTool.yDebugStr("查找ID为"+keyvPair.Key+"的行政区代码失败,调平差失败!");
                        return false;
                    }
                    // Recursion stops at the first child that fails. Any remaining regions are not
                    // processed, and bRtn carries the failure upward.
                    bRtn = CalBalance(strXzqdmLevel, keyvPair.Value, balObj, ref dic_tbid_rtn_div, balType,
                        balMode, shGQPointLen);
                    if (!bRtn)
                    {
                        break;
                    }
                }
            }

            return bRtn;
        }

        /// <summary>
        /// 将面积(pm字段值)的Dictionary转化为百分位的面积数值
        /// </summary>
        /// <param name="dic_pm"></param>
        /// <param name="shGQPointLen"></param>
        static Dictionary<string, double> pm2gq(Dictionary<string, double> dic_pm, short shGQPointLen = 2)
        {
            // Divides each value by 10000 and passes it through KeepPoint with the given places;
            // for example, 1,234,500 becomes 123.45 before KeepPoint. A null or empty map returns
            // null, which DicToOidDic also turns into null.
            if (null == dic_pm || dic_pm.Count == 0)
            {
                return null;
            }
            Dictionary<string, double> dic_sum = new Dictionary<string, double>();
            foreach (var item in dic_pm)
            {
                var dValue = Bridador.BaseSurvey.BaseMathOper.KeepPoint(item.Value / 10000, (int)shGQPointLen);
                if (!dic_sum.ContainsKey(item.Key))
                {
                    dic_sum.Add(item.Key, dValue);
                }
            }

            return dic_sum;
        }

        /// <summary>
        /// 将对应的行政区代码的dic转化为ID和面积组成的新字典
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="dic_xzq_id"></param>
        /// <returns></returns>
        static Dictionary<long, double> DicToOidDic(Dictionary<string, double> dic, Dictionary<string, long> dic_xzq_id)
        {
            // Translates code keys into their ids from dic_xzq_id. If a code is missing or two
            // codes share an id, the partly built map is cleared and returned empty. CalBalance
            // treats that as failure at province level, or as a city without counties at city
            // level.
            if (null == dic || dic.Count == 0)
            {
                return null;
            }

            if (null == dic_xzq_id || dic_xzq_id.Count == 0)
            {
                DebugTool.yDebugStr("字符串行政区代码转ID序列失败,找不到转换字典");
                return null;
            }

            Dictionary<long, double> dic_id_dt = new Dictionary<long, double>();
            foreach (var item in dic)
            {
                if (!dic_xzq_id.ContainsKey(item.Key))
                {
                    DebugTool.yDebugStr("字符串行政区代码转ID序列失败,行政区转换字典中不包含:" + item.Key);
                    dic_id_dt.Clear();
                    break;
                }
                long lId = dic_xzq_id[item.Key];
                if (dic_id_dt.ContainsKey(lId))
                {
                    DebugTool.yDebugStr(string.Format("字符串行政区代码转ID序列失败,行政区{0}和另一行政区存在重复的ID:{1}", item.Key, lId));
                    dic_id_dt.Clear();
                    break;
                }
                dic_id_dt.Add(lId, item.Value);
            }
            return dic_id_dt;
        }
        #endregion
    }
}
