/*
 * Builds, checks and shows the boundary of the towns chosen for town-by-town change, using the
 * codes that AlterModeCfg keeps in SysSet.ini. SaveBoundary selects the chosen features of the
 * "行政区" layer and writes their ring lines into a line class named by strDesLines in the same
 * database. AttachBoundary adds that class to the current map as a layer of the same name and
 * zooms to it, and DetachBoundary removes the layer. CheckBoundary overlays drawn features on the
 * chosen town areas and passes only when no piece of them falls outside. AttachBoundary and
 * DetachBoundary do nothing unless GetAlterMode reports VillTown.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.MGBaseSurvey;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.PluginEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GISControl;
using MapGIS.GeoObjects;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 分乡镇变更相关辅助方法类
    /// </summary>
    public class AlterTownHelper
    {
        #region [---私有方法---]

        #endregion
        #region [---共有方法---]

        /// <summary>
        /// 检查变更边界
        /// 对变更乡镇前做检查，检查交互区域是否交到变更区域外
        /// </summary>
        /// <param name="sfclsIA"></param>
        /// <param name="dEsp"></param>
        /// <returns></returns>
        public static bool CheckBoundary(SFeatureCls sfclsIA, double dEsp = 0.0001)
        {
            #region 检查传入参数
            // Returns true only when every step succeeds and the overlay finds no outside piece. A
            // null or empty input, missing codes, a missing or empty 行政区 layer, or no matching
            // town records all give false.
            DebugTool.yDebugStr("正在检查变更边界");
            if (sfclsIA == null || sfclsIA.Count == 0)
            {
                DebugTool.yDebugStr("交互图形为空");
                return false;
            }
            #endregion
            //获取设置的变更乡镇代码串
            List<string> lstCodes = AlterModeCfg.GetAlterCodelst();
            if (lstCodes == null || lstCodes.Count == 0)
            {
                DebugTool.yDebugStr("获取可变更乡镇代码失败");
                return false;
            }
            //获取行政区层
            SFeatureCls sCountryCls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            if (sCountryCls == null || sCountryCls.Count == 0)
            {
                DebugTool.yDebugStr("行政区图层不存在或为空图层");
                return false;
            }
            #region 1:根据行政区代码获取变更区域
            //获取过滤条件
            string strFilter = "";
            foreach (string item in lstCodes)
            {
                if (strFilter == "")
                {
                    // Builds an OR chain over the codes and doubles single quotes, so the codes
                    // "a" and "b'c" give 行政区代码='a' or 行政区代码='b''c'.
                    strFilter = string.Format("{0}='{1}'", "行政区代码", item.Replace("'", "''"));
                }
                else
                {
                    strFilter = string.Format("{0} or {1}='{2}'", strFilter, "行政区代码", item.Replace("'", "''"));
                }
            }
            if (strFilter == "")
            {
                DebugTool.yDebugStr("根据乡镇代码获取过滤条件失败");
                return false;
            }
            //获取行政区要素类URL
            string strURL = sCountryCls.URL;
            // A fresh feature class is opened by the layer's URL instead of the map's own class
            // being used; it is closed and disposed at the end.
            SFeatureCls psFeatureCls_Country = new SFeatureCls();
            if (!psFeatureCls_Country.Open(strURL))
            {
                DebugTool.yDebugStr("行政区图层不存在或为空图层:打开失败");
                return false;
            }
            // The OR chain is wrapped in parentheses so the TO_STATEID condition applies to every
            // code; without them it would bind only to the first code.
            strFilter = string.Format("{0}=100000000 and ({1})", "TO_STATEID", strFilter);
            #endregion
            #region 2:根据过滤条件获取变更区域的行政区区县
            SFeatureCls psSFeatureCls_Rec = null;
            // Copies the matching records into a temporary class. If that yields nothing, both
            // classes are released and the check fails, and the filter used is logged.
            var vecLayer=BaseClsOper.bridadorGetTempClsFromCls(psFeatureCls_Country, strFilter);
            if (vecLayer!=null && vecLayer.Count>0)
            {
                psSFeatureCls_Rec = vecLayer as SFeatureCls;
            }
            if (psSFeatureCls_Rec == null || psSFeatureCls_Rec.Count == 0)
            {
                if (psSFeatureCls_Rec!=null)
                {
                    
                    psSFeatureCls_Rec.Close();
                    psSFeatureCls_Rec.Dispose();
                }
                if (psFeatureCls_Country!=null)
                {
                    psFeatureCls_Country.Close();
                    psFeatureCls_Country.Dispose();
                }
                DebugTool.yDebugStr("获取设置的乡镇图元失败,过滤条件为:" + strFilter);
                return false;
            }
            #endregion
            #region 3: 叠加分析判断交互区域是否交到变更区域外
            bool bRet = false;
            // A temporary database holds the overlay output. It is released with FreeTempDB after
            // the result class is closed.
            var psDataBase = DataBase.OpenTempDB();
            //SpatialAnalysis对象
            var spatialAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            // dEsp, 0.0001 by default, is the overlay tolerance. The operation is an intersection
            // (OVERLAY_AND) that joins the attribute tables of both inputs.
            spatialAnalysis.Tolerance = dEsp;
            SPOverlayOption psOverlayOption = new SPOverlayOption();
            psOverlayOption.AttOptType = OverlayAttOptType.JOIN_ATTTABS;
            psOverlayOption.OverlayType = (MapGIS.Analysis.SpatialAnalysis.OverlayType)Enum.Parse(typeof(MapGIS.Analysis.SpatialAnalysis.OverlayType), "OVERLAY_AND");
            //result
            var result = new SFeatureCls(psDataBase);
            // The GUID in the name keeps each call's result class distinct in the temporary
            // database. The result takes the geometry type of the drawn features, and an id below
            // 1 means creation failed, which leaves the check false.
            var ret = result.Create("Temp-" + Guid.NewGuid().ToString(), sfclsIA.GeomType, 0, 0, null);
            if (ret < 1)
            {
                DebugTool.yDebugStr("创建结果数据失败");
            }
            else
            {
                // The town areas are the first input and the drawn features the second. If the
                // overlay fails or returns no records, the check stays false.
                var blret = spatialAnalysis.SP_OverLay(psSFeatureCls_Rec, sfclsIA, result, psOverlayOption);
                if (blret)
                {
                    if (result != null && result.Count > 0)
                    {
                        QueryDef psQueryDef = new QueryDef();
                        // Rows with a negative GIS_FID_Class1 and a positive GIS_FID_Class2 are
                        // taken as parts of the drawn features that match no chosen town. The
                        // check passes only when this select returns null or no rows.
                        psQueryDef.Filter = string.Format("{0}<0 and {1}>0", "GIS_FID_Class1", "GIS_FID_Class2");
                        RecordSet psRecordSet = result.Select(psQueryDef);
                        if (psRecordSet == null || psRecordSet.Count == 0)
                        {
                            bRet = true;
                        }
                        if (psRecordSet != null)
                        {
                            psRecordSet.Detach();
                            psRecordSet.Dispose();
                        }
                        psQueryDef.Dispose();

                    }
                }
            }
            if (result != null)
            {
                result.Close();
                result.Dispose();
            }
            #endregion
            #region 4:资源回收
            // Releases everything acquired above, in the same way whether the overlay succeeded or
            // failed.
            DataBase.FreeTempDB(psDataBase);
            psOverlayOption.Dispose();
            spatialAnalysis.Dispose();
            if (psSFeatureCls_Rec != null)
            {
                psSFeatureCls_Rec.Close();
                psSFeatureCls_Rec.Dispose();
            }
            if (psFeatureCls_Country != null)
            {
                psFeatureCls_Country.Close();
                psFeatureCls_Country.Dispose();
            }
            #endregion
            return bRet;

        }

        /// <summary>
        /// 保存变更边界
        /// </summary>
        /// <param name="strCodes"></param>
        /// <returns></returns>
        public static bool SaveBoundary(string strCodes)
        {
            #region [---define---]
            // Layer name of the administrative areas; the boundary class is created in that
            // layer's database.
            const string strSurveyLayerName_Country = "行政区";
            SFeatureCls pWirteFeatureCls = null;
            int nCountryClsID = -1;
            #endregion
            #region [---业务处理实现---]
            // With blank codes nothing is opened or written, and the method still returns true.
            if (!string.IsNullOrWhiteSpace(strCodes))
            {
                //获取行政区层
                SFeatureCls sCountryCls = BaseGlobalOper.bridadorMapCurGetSfcls(strSurveyLayerName_Country);
                if (sCountryCls == null || sCountryCls.Count == 0)
                {
                    DebugTool.yDebugStr(string.Format("行政区图层不存在或为空图层"));
                    return false;
                }
                pWirteFeatureCls = new SFeatureCls(sCountryCls.GDataBase);
                // Reuses the existing boundary class when it opens and otherwise creates it as a
                // line class; either way its id must be at least 1.
                if (pWirteFeatureCls.Open(strDesLines, -1))
                {
                    nCountryClsID = pWirteFeatureCls.ClsID;
                }
                else
                {
                     nCountryClsID = pWirteFeatureCls.Create(strDesLines, GeomType.GeomLine, 0, 0, null);
                }
                if (nCountryClsID < 1)
                {
                    DebugTool.yDebugStr("创建获取分乡镇变更边界要素类失败");
                    return false;
                }
                //清空数据
                if (pWirteFeatureCls.Count > 0)
                {
                    // Existing lines are removed so the class holds only the boundaries of the
                    // codes passed now.
                    pWirteFeatureCls.Clear();
                }
                #region 1:根据行政区代码获取变更区域
                //获取过滤条件
                string strFilter = "";
                // Codes are split on commas just as GetAlterCodelst splits them, so this filter
                // matches the one CheckBoundary later builds from the saved setting.
                string[] arrCodes = strCodes.Split(',');
                foreach (string item in arrCodes)
                {
                    if (strFilter == "")
                    {
                        strFilter = string.Format("{0}='{1}'", "行政区代码", item.Replace("'", "''"));
                    }
                    else
                    {
                        strFilter = string.Format("{0} or {1}='{2}'", strFilter, "行政区代码", item.Replace("'", "''"));
                    }
                }
                //获取行政区要素类URL
                string strURL = sCountryCls.URL;
                SFeatureCls psFeatureCls_Country = new SFeatureCls();
                if (!psFeatureCls_Country.Open(strURL))
                {
                    DebugTool.yDebugStr("行政区图层不存在或为空图层:打开失败");
                    psFeatureCls_Country.Dispose();
                    return false;
                }
                strFilter = string.Format("{0}=100000000 and ({1})", "TO_STATEID", strFilter);
                #endregion
                #region 2:根据过滤条件逐个取出图层要素，并合并到一个线要素类中
                QueryDef psQueryDef = new QueryDef();
                psQueryDef.CursorType = SetCursorType.CursorTypeNothing;
                psQueryDef.Filter = strFilter;
                RecordSet psRecordSet = psFeatureCls_Country.Select(psQueryDef);
                if (psRecordSet != null)
                {
                    // Walks every record that matches the filter; each record's outline becomes
                    // one appended line feature.
                    psRecordSet.MoveFirst();
                    while (!psRecordSet.IsBOF && !psRecordSet.IsEOF)
                    {
                        MapGIS.GeoObjects.Geometry.IGeometry pGeometry = psRecordSet.Geometry;
                        if (pGeometry is GeoPolygon)
                        {
                            MapGIS.GeoObjects.Geometry.GeoLines pLines = new GeoLines();
                            MapGIS.GeoObjects.Geometry.GeoPolygon pPolygon = pGeometry as GeoPolygon;
                            if (pPolygon != null)
                            {
                                // Every ring returned by Get contributes all of its lines to one
                                // GeoLines for the record.
                                int nCircleNum = pPolygon.CircleNum;
                                for (int nCircle = 0; nCircle < nCircleNum; nCircle++)
                                {
                                    GeoLines pGeoLines = pPolygon.Get(nCircle);
                                    if (pGeoLines != null)
                                    {
                                        int nCircleCount = pGeoLines.Length;
                                        for (int i = 0; i < nCircleCount; i++)
                                        {
                                            pLines.Append(pGeoLines[i]);
                                        }
                                    }
                                }
                            }
                            if (pLines.Count > 0)
                            {
                                LinInfo psLinInfo = new LinInfo();
                                // Each appended feature gets this fixed pen width and colour set
                                // and no attribute record.
                                psLinInfo.OutPenW = new float[] { 2, 2, 2 };
                                psLinInfo.OutClr = new int[] { 5, 5, 5 };
                                pWirteFeatureCls.Append(pLines, null, psLinInfo);
                            }

                        }
                        else if (pGeometry is GeoPolygons)
                        {
                            // For a multi-part record, the rings of every part go into a single
                            // GeoLines, so one feature is still written per record.
                            MapGIS.GeoObjects.Geometry.GeoLines pLines = new GeoLines();
                            MapGIS.GeoObjects.Geometry.GeoPolygons pPolygons = pGeometry as GeoPolygons;
                            if (pPolygons != null && pPolygons.Count > 0)
                            {
                                int nPolygonCount = pPolygons.Count;
                                for (int j = 0; j < nPolygonCount; j++)
                                {
                                    int nCircleNum = pPolygons[j].CircleNum;
                                    for (int nCircle = 0; nCircle < nCircleNum; nCircle++)
                                    {
                                        GeoLines pGeoLines = pPolygons[j].Get(nCircle);
                                        if (pGeoLines != null)
                                        {
                                            int nCircleCount = pGeoLines.Length;
                                            for (int i = 0; i < nCircleCount; i++)
                                            {
                                                pLines.Append(pGeoLines[i]);
                                            }
                                        }
                                    }
                                }
                            }
                            LinInfo psLinInfo = new LinInfo();
                            psLinInfo.OutPenW = new float[] { 2, 2, 2 };
                            psLinInfo.OutClr = new int[] { 5, 5, 5 };
                            if (pLines.Count > 0)
                            {
                                pWirteFeatureCls.Append(pLines, null, psLinInfo);
                            }
                        }
                        // Records whose geometry is neither GeoPolygon nor GeoPolygons are passed
                        // over without writing anything.
                        psRecordSet.MoveNext();
                    }
                    psRecordSet.Detach();
                    psRecordSet.Dispose();
                }
                psQueryDef.Dispose();
                #endregion
                #region 3:资源回收
                psFeatureCls_Country.Close();
                psFeatureCls_Country.Dispose();
                #endregion
            }
            // Only set when codes were given. The change fields are added to the class before it
            // is closed, whether or not any lines were written.
            if (pWirteFeatureCls != null)
            {
                SurveyFldOper.AddAlterFields(pWirteFeatureCls, false);
                pWirteFeatureCls.Close();
                pWirteFeatureCls.Dispose();
            }
            #endregion
            return true;

        }

        /// <summary>
        /// 挂载变更边界
        /// </summary>
        public static void AttachBoundary()
        {
            // Works only in VillTown mode, so the layer is never attached while the settings say
            // whole-country change.
            EnumAlterMode mode = AlterModeCfg.GetAlterMode();
            if (mode != EnumAlterMode.VillTown)
            {
                return;
            }
            //获取当前地图
            Map psMap = BaseGlobalOper.bridadorGetCurMap(null);
            if (psMap == null)
            {
                return;
            }
            //根据名称获取 分乡镇变更_界线 图层
            MapLayer psLayer = BaseMapOper.bridadorMapGetLayer(psMap, strDesLines, true);
            // A layer already named strDesLines means the boundary is attached, so nothing is
            // added twice.
            if (psLayer != null)
            {
                return;
            }
            //获取变更图层
            SFeatureCls sCountryCls = BaseGlobalOper.bridadorMapCurGetSfcls("行政区");
            if (sCountryCls == null)
            {
                return;
            }
            //打开分乡镇变更_界线
            SFeatureCls childCls = new SFeatureCls(sCountryCls.GDataBase);
            // If the boundary class cannot be opened or holds no features, nothing is attached.
            if (!childCls.Open(strDesLines, -1))
            {
                childCls.Dispose();
                return;
            }
            //判断分乡镇变更_界线是否有图形数据
            if (childCls.Count == 0)
            {
                childCls.Close();
                childCls.Dispose();
                return;
            }


            string strSfclUrl = childCls.URL;
            //需取全范围，否则无法跳转
            Rect AllRange = childCls.Range;
            if (AllRange == null && childCls.CalRange())
            {
                AllRange = childCls.Range;
            }
            //关闭资源
            childCls.Close();
            childCls.Dispose();
            // A binary-memory vector layer is named after the class so AttachBoundary and
            // DetachBoundary can find it by name. It shows symbols, does not follow zoom and is
            // visible.
            VectorLayer vecLayer = new VectorLayer(MapGIS.GeoMap.VectorLayerType.VLayerBinaryMemory);
            vecLayer.URL = strSfclUrl;
            vecLayer.ConnectData();
            vecLayer.Name = strDesLines;
            vecLayer.SymbolShow = true;
            vecLayer.FollowZoom = false;
            vecLayer.State = LayerState.Visible;
            psMap.Append(vecLayer);
            if (AllRange!=null)
            {
                //定位到变更边界处
                MapControl psMapControl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
                if (psMapControl != null)
                {
                    // Jumps first with the range as read from the class, then again with the range
                    // converted by Lp2Dp through the map control's transformation.
                    psMapControl.JumpTo(AllRange);
                }
                //转换坐标后再次定位
                AllRange = MultiAlterOperNew.Lp2Dp(psMapControl.Transformation, AllRange);
                if (AllRange != null)
                {
                    if (AllRange != null)
                    {
                        psMapControl.JumpTo(AllRange);
                    }
                }
            }

        }

        /// <summary>
        /// 卸载变更边界
        /// </summary>
        public static void DetachBoundary()
        {
            //获取当前地图
            Map psMap = BaseGlobalOper.bridadorGetCurMap(null);
            if (psMap == null)
            {
                return;
            }
            // The mode is checked after the map, so when the settings are no longer VillTown an
            // attached boundary layer stays on the map.
            EnumAlterMode mode = AlterModeCfg.GetAlterMode();
            if (mode != EnumAlterMode.VillTown)
            {
                return;
            }
            //根据名称获取 分乡镇变更_界线 图层
            MapLayer psLayer = BaseMapOper.bridadorMapGetLayer(psMap, strDesLines, true);
            if (psLayer != null)
            {
                // Only the map layer is removed; the boundary class and its data stay in the
                // database for the next AttachBoundary.
                psMap.Remove(psLayer);
            }
        }

        /// <summary>
        /// AlterTownHelper类
        /// </summary>
        public AlterTownHelper()
        { 
        }
        #endregion
        #region [---成员变量---]
        /// <summary>
        /// Used both as the line class name in the 行政区 database and as the map layer name, which is
        /// how the three methods find the same boundary.
        /// </summary>
        static string strDesLines = "分乡镇变更_界线";//存储合并的分乡镇边界线层
        #endregion
    }
}
