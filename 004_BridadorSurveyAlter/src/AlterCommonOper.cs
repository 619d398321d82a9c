/*
 * Static helpers for the survey alteration workflow, all working on the current map from
 * BaseGlobalOper.bridadorGetCurMap or on MapGIS classes. Every original data layer can have a twin
 * whose URL is its own URL plus "_alter": AppendAlterMapLyr adds that twin to the same group, and
 * ChangeMapByAlterState switches the view by renaming, showing and hiding the twins, using the
 * suffixes "_formal" and "_alter" as markers. Both walkers depend on the same suffixes, so
 * changing one means changing the other. Other helpers check fields on vector and annotation
 * layers, sum areas, create objects from assemblies by reflection, resolve layer name
 * placeholders, and build temporary or URL-addressed classes. The temporary classes share one temp
 * database, MG_AO_Driver._tmpDataBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.PluginEngine;

using Bridador.Code;
using Bridador.GisOper;
using Bridador.Subject;
using Bridador.BaseAlter;
using Bridador.BaseDC;
using Bridador.BaseOper;
using Bridador.DataCheck;
using Bridador.BaseOneMap;
using Bridador.DcMainUI;
using Bridador.Pub;
using Bridador.AutoCadOutProcess;
using Bridador.BaseSurvey;
using Bridador.BaseGisOper;
using Bridador.GeoSqlite3;
using Bridador.BaseSurveyAlter;
using Bridador.MGBaseSurvey;

namespace Bridador.SurveyAlter
{
    public partial class AlterCommonOper
    {
        #region 工程管理软件

        #region lic文件
        /// <summary>
        /// Hands the license check to SurveyBaseLicense.BridadorMngSysIsLicense. It returns
        /// nothing, so callers get no result from this method.
        /// </summary>
        public static void BridadorSurveyAlterSysIsLicense()
        {
            SurveyBaseLicense.BridadorMngSysIsLicense();
        }
        #endregion

        #region 地图面板  根据图改状态设置图层

        /// <summary>
        /// Switches the whole map to the alter or formal view. It recurses only into top-level
        /// group layers, so a non-group layer at the map's top level is left untouched. Afterwards
        /// it reapplies the state filter to every top-level layer. It returns false only when no
        /// map is open.
        /// </summary>
        public static bool ChangeMapByAlterState(EnumDataSate enumState)
        {
            MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap();
            if (null == map)
            {
                return false;
            }

            // LayerCount is read once. The loop only renames layers and changes their visibility,
            // and never adds or removes layers, so the count stays valid.
            int nCount = map.LayerCount;
            for (int i = 0; i < nCount; i++)
            {
                MapGIS.GeoMap.MapLayer maplyr = map[i];
                if (null == maplyr)
                {
                    continue;
                }
                else if (maplyr is MapGIS.GeoMap.GroupLayer)
                {
                    MapGIS.GeoMap.GroupLayer grpLyr = maplyr as MapGIS.GeoMap.GroupLayer;
                    ChangeMapLayerByAlterState(ref grpLyr, enumState);
                }
            }

            //设置变更后矢量图层的过滤条件
            SetMapOfVecExpress(null);
            return true;
        }

        /// <summary>
        /// Walks the top-level layers of the current map and passes the filter text "from_stateid =
        /// 0" to SetLyrExpress for each one. Group layers are handed over typed as GroupLayer. The
        /// obj argument is not read. When no map is open, nothing happens.
        /// </summary>
        public static void SetMapOfVecExpress(object obj = null)
        {
            DebugTool.yDebugStrTime("重新设置矢量图层的属性过滤条件");

            MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap();
            if (null == map)
                return;

            int nCount = map.LayerCount;
            for (int i = 0; i < nCount; i++)
            {
                MapGIS.GeoMap.MapLayer maplyr = map[i];
                if (null == maplyr)
                {
                    continue;
                }
                else
                {
                    // Group layers go through the GroupLayer-typed call so that the filter can
                    // reach the layers nested inside them.
                    if (maplyr is MapGIS.GeoMap.GroupLayer)
                    {
                        MapGIS.GeoMap.GroupLayer grpLyr = maplyr as MapGIS.GeoMap.GroupLayer;
                        SetLyrExpress(grpLyr, "from_stateid = 0");
                    }
                    else
                    {
                        SetLyrExpress(maplyr, "from_stateid = 0");
                    }
                    
                }
            }
        }

        /// <summary>
        /// 根据图改状态设置图品群组图层
        /// </summary>
        /// <param name="gLyr">地图群组图层</param>
        /// <param name="enumState">图改的状态</param>
        private static void ChangeMapLayerByAlterState(ref GroupLayer gLyr, EnumDataSate enumState)
        {
            // The walk is per group: each nested group is handled by a recursive call that builds
            // its own name-to-state dictionaries from its own children.
            if (null == gLyr)
                return;

            string strUrl = "";
            string strName = "";
            string strGuidName = "";
            // In the alter view, an original layer is parked under "<name>_formal" while its twin
            // takes over "<name>". In the formal view, the twin is parked under "<name>_alter".
            // Whether a layer is a twin is decided by its URL ending in "_alter", not by its name.
            string strSNewPropName = "_formal";
            string strSNewPropName2 = "_alter";
            int nLyrCount = gLyr.Count;

            #region 先获取状态和原本图层的对应关系  设置图改后的图层状态

            // First pass: a snapshot of each child's state, keyed by its name before any renaming
            // in this call. The second pass looks up states by the name a layer is about to take,
            // which the snapshot still holds under the twin that had it. As a result, the display
            // state moves across from the twin that is being hidden.
            Dictionary<string, MapGIS.GeoMap.LayerState> dicRecordLyrState = new Dictionary<string, MapGIS.GeoMap.LayerState>();
            Dictionary<string, int> dicRecordLyrFillType = new Dictionary<string, int>();
            MapGIS.GeoMap.LayerState LyrState = LayerState.normal;

            {
                for (int i = 0; i < nLyrCount; i++)
                {
                    MapGIS.GeoMap.MapLayer maplyr = gLyr[i];
                    if (null != maplyr)
                    {
                        if (maplyr is MapGIS.GeoMap.VectorLayer)
                        {
                            // When two children share a name, only the first one's state is kept.
                            if (!dicRecordLyrState.ContainsKey(maplyr.Name))
                            {
                                dicRecordLyrState.Add(maplyr.Name, maplyr.State);
                            }

                            MapGIS.GeoMap.VectorLayer vLyr = maplyr as MapGIS.GeoMap.VectorLayer;
                            if (null != vLyr)
                            {
                                if (!dicRecordLyrFillType.ContainsKey(maplyr.Name))
                                {
                                    dicRecordLyrFillType.Add(maplyr.Name, vLyr.FillType);
                                }
                            }
                        }
                        else
                        {
                            if (!dicRecordLyrState.ContainsKey(maplyr.Name))
                            {
                                dicRecordLyrState.Add(maplyr.Name, maplyr.State);
                            }
                        }
                    }
                }
            }


            // Second pass: rename, show or hide, and set the state of each child. Nested groups
            // are recursed into and then skipped.
            for (int i = 0; i < nLyrCount; i++)
            {
                MapGIS.GeoMap.MapLayer maplyr = gLyr[i];
                if (null == maplyr)
                    continue;
                else if (maplyr is MapGIS.GeoMap.GroupLayer)
                {
                    MapGIS.GeoMap.GroupLayer grpLyr = maplyr as MapGIS.GeoMap.GroupLayer;
                    ChangeMapLayerByAlterState(ref grpLyr, enumState);
                    continue;
                }

                 
                // The URL tells a twin from an original. The name tells which view the layer is in
                // at the moment.
                strUrl = maplyr.URL;
                strName = maplyr.Name;

                //设置图幅显示状态 （显示原始图幅时将其他地方的新建图幅关闭）
                if (enumState == EnumDataSate.Alter)
                {
                    if (maplyr is VectorLayer)
                    {
                        // An original vector layer in the alter view: rename it to
                        // "<name>_formal", reset its state to normal and hide it. A name that
                        // already ends in "_formal" means the layer is already parked, so calling
                        // this again with Alter changes nothing.
                        if (!strUrl.EndsWith(strSNewPropName2))
                        {
                            if (maplyr.Name.EndsWith(strSNewPropName))
                                continue;
                            strGuidName = strName + strSNewPropName;
                            maplyr.Name = strGuidName;

                            maplyr.State = LayerState.normal; 

                            //隐藏图层
                            maplyr.SetPropertyEx("visible", "false");
                        }
                        else
                        {
                            // A twin in the alter view takes back its base name. For example, twin
                            // "Road_alter" becomes "Road" and receives the state the original
                            // "Road" had in the snapshot. A twin whose name has no "_alter" suffix
                            // is already active and is skipped.
                            if (strName.EndsWith(strSNewPropName2))
                                strGuidName = strName.Substring(0, strName.Length - strSNewPropName2.Length);
                            else
                                continue;


                            //也设置状态
                            dicRecordLyrState.TryGetValue(strGuidName, out LyrState);
                            // When the snapshot has no entry for the name, TryGetValue sets
                            // LyrState to the enum's default value, and that value is applied.
                            maplyr.State = LyrState;


                            maplyr.Name = strGuidName;

                            //显示图层
                            maplyr.SetPropertyEx("visible", "true");

                            #region 增加过滤条件：始状态 FROM_STATEID=0

                            // Limits the twin's drawn features to those whose FROM_STATEID is 0.
                            VectorLayer pVectorLyr = maplyr as VectorLayer;
                            if (null != pVectorLyr)
                            {
                                MapGIS.GeoDataBase.QueryDef pDef = new MapGIS.GeoDataBase.QueryDef();
                                pDef.Filter = "FROM_STATEID=0";
                                if (null != pVectorLyr)
                                {
                                    pVectorLyr.SetDispCondition(pDef);
                                }
                            }

                            #endregion
                        }
                    }
                    else
                    {
                        //也设置状态
                        dicRecordLyrState.TryGetValue(strName, out LyrState);
                        // Non-vector layers in the alter view keep their name. They get back their
                        // recorded state and are shown.
                        maplyr.State = LyrState;

                        maplyr.Name = strName;
                        maplyr.SetPropertyEx("visible", "true");
                    }
                }
                //设置图幅显示状态 （显示新建图幅时将其他地方的原始图幅关闭）
                else if (enumState == EnumDataSate.Formal)
                {
                    // These three tables are never renamed or hidden in the formal view.
                    if (strName == "数据字典" || strName == "变更项目表" || strName == "变更动作表")
                        continue;
                    // An original in the formal view: only a parked layer, whose name ends in
                    // "_formal", is restored. For example, "Road_formal" becomes "Road" and takes
                    // the snapshot state recorded under "Road", which belonged to the twin that
                    // was active until now. Other names are already active and are skipped.
                    if (!strUrl.EndsWith(strSNewPropName2))
                    {
                        if (strName.EndsWith(strSNewPropName))
                        {
                            strGuidName = strName.Substring(0, strName.Length - strSNewPropName.Length);
                        }
                        else
                            continue;

                        //也设置状态
                        dicRecordLyrState.TryGetValue(strGuidName, out LyrState);
                        maplyr.State = LyrState;

                        maplyr.Name = strGuidName;


                        maplyr.SetPropertyEx("visible", "true");
                    }
                    else
                    {
                        // A twin in the formal view: rename it to "<name>_alter", reset its state
                        // to normal and hide it. It is skipped if it is already parked. This
                        // branch has no vector type check, so any layer with an "_alter" URL is
                        // parked.
                        if (maplyr.Name.EndsWith(strSNewPropName2))
                            continue;

                        strGuidName = strName + strSNewPropName2;
                        maplyr.Name = strGuidName;

                        maplyr.State = LayerState.normal; 

                        //隐藏图层
                        maplyr.SetPropertyEx("visible", "false");
                    }
                }
            }
            #endregion
        }
        #endregion

        #region 图改操作 :创建原始图层
        /// <summary>
        /// Adds the missing "_alter" twins to the current map. Only top-level group layers are
        /// walked, recursively, so layers sitting directly under the map get no twin. Returns false
        /// only when no map is open.
        /// </summary>
        public static bool AppendAlterMapLyr()
        {
            MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap();
            if (null == map)
            {
                return false;
            }
            
            int nCount = map.LayerCount;
            for (int i = 0; i < nCount; i++)
            {
                MapGIS.GeoMap.MapLayer maplyr = map[i];
                if (null == maplyr)
                {
                    continue;
                }
                else if (maplyr is MapGIS.GeoMap.GroupLayer)
                {
                    MapGIS.GeoMap.GroupLayer grpLyr = maplyr as MapGIS.GeoMap.GroupLayer;
                    AppendAlterMapLyr(ref grpLyr);
                    
                    continue;
                }
            }

            return true;
        }

        /// <summary>
        /// For each non-twin child of the group, opens the class at "&lt;URL&gt;_alter" and, when
        /// that succeeds, appends a new layer for it to the same group.
        /// </summary>
        private static void AppendAlterMapLyr(ref GroupLayer gLyr)
        {
            if (null == gLyr)
                return;

            string strSAlter = "_alter";
            int nLenSAlter = strSAlter.Length;

            int nLyrCount = gLyr.Count;
            // nLyrCount is taken before any Append, so layers added in this loop are not visited
            // again by it.
            for (int i = 0; i < nLyrCount; i++)
            {

                MapGIS.GeoMap.MapLayer maplyr = gLyr[i];
                if (null == maplyr)
                    continue;

                else if (maplyr is MapGIS.GeoMap.GroupLayer)
                {
                    MapGIS.GeoMap.GroupLayer grpLyr = maplyr as MapGIS.GeoMap.GroupLayer;
                    AppendAlterMapLyr(ref grpLyr);
                    continue;
                }

                string strurl = maplyr.URL;
                MapGIS.GeoDataBase.XClsType clsType = maplyr.ClsType;
                
                string strAlterUrl = "";
                MapGIS.GeoDataBase.SFeatureCls pSFCls = null;
                MapGIS.GeoDataBase.AnnotationCls pACls = null;
                bool bOpen = false;

                // Layers whose URL already ends in "_alter" are twins and never get a twin of
                // their own.
                if (strurl.EndsWith(strSAlter))
                    continue;

                // The twin's name follows the current view. In the formal view, "Road" gets a
                // hidden twin "Road_alter". In the alter view, the original is parked as
                // "Road_formal", so its twin takes the name "Road" and is shown.
                string strNeedAppendName = maplyr.Name + "_alter";
                bool bHaveSameName = false;
                if (maplyr.Name.EndsWith("_formal"))
                {
                    bHaveSameName = true;
                    strNeedAppendName = maplyr.Name.Substring(0, maplyr.Name.Length - ("_formal".Length));
                }
                // If the group already has a layer under the intended name, the twin is taken as
                // present and none is added, which keeps repeated calls from adding duplicates.
                if (null != BaseMapOper.bridadorMapGetLayer(gLyr, strNeedAppendName))
                    continue;

                strAlterUrl = strurl + strSAlter;

                // Only simple feature and annotation classes get twins. Any other class type is
                // skipped.
                if (clsType == XClsType.CLASS_VECTORREGION)
                {
                    pSFCls = new SFeatureCls();
                    bOpen = pSFCls.Open(strAlterUrl);
                }
                else if (clsType == XClsType.CLASS_ANNOFC)
                {
                    pACls = new AnnotationCls();
                    bOpen = pACls.Open(strAlterUrl);
                }
                else
                    continue;

                // The opened class only serves to show that the "_alter" data exists. The layer
                // itself is built from the URL, and the class is closed and disposed afterwards.
                if (bOpen)
                {
                    #region 创建地图图层 插入groupLayer
                    int nDataIndex = 0;
                    int nGeoIndex = 0;
                    int nDirectIndex = 0;

                    MapGIS.GeoMap.MapLayer newLayer = Bridador.BaseDC.BridadorDocOperator.CreatMapLayerByURL(strAlterUrl, ref clsType, ref nDataIndex, ref nGeoIndex, ref nDirectIndex);
                    if (null != newLayer)
                    {
                        newLayer.Name = strNeedAppendName;
                        newLayer.URL = strAlterUrl;
                        if (newLayer.ConnectData())
                        {
                            // The index returned by Append is used to reach the new layer through
                            // the group when setting its visibility.
                            int nLayerIndex = gLyr.Append(newLayer);
                            newLayer.State = LayerState.normal;


                            if (bHaveSameName)//状态图层 显示
                            {
                                gLyr[nLayerIndex].SetPropertyEx("visible", "true");
                            }
                            else//其他的 编辑更新 图层 隐藏
                            {
                                gLyr[nLayerIndex].SetPropertyEx("visible", "false");
                            }
                        }
                    }
                    #endregion

                    if (null != pSFCls)
                    {
                        pSFCls.Close();
                        pSFCls.Dispose();
                        pSFCls = null;
                    }

                    if (null != pACls)
                    {
                        pACls.Close();
                        pACls.Dispose();
                        pACls = null;
                    }
                }
                else
                {
                    //打开图层失败
                    continue;
                }
            }
        }


        #endregion

        #region  检查数据图层注记标识信息
        /// <summary>
        /// Gathers every layer of the current map whose class type is simple feature or annotation
        /// into ChkAlterFldUnit entries (name, data cast to IVectorCls, URL). It runs
        /// ChkAlterFld.ChkFld on them and opens ChkAlterFldForm modally only when errors were
        /// counted.
        /// </summary>
        public static void MapUnitInfo()
        {
            DebugTool.yDebugStrTime("开始全图层检查");

            int nCount = 0;
            string strUrl = "";
            string strAlias = "";
            MapGIS.GeoDataBase.IVectorCls pIVect = null;
            List<ChkAlterFldUnit> vctClsArr = new List<ChkAlterFldUnit>();
            List<MapGIS.GeoMap.MapLayer> pVectClasses = new List<MapGIS.GeoMap.MapLayer>();

            MapGIS.GeoMap.Map pMap = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurMap();
            if (null == pMap)
                return;

            // bridadorMapGetAllLayer fills the list passed by ref. The loop then filters that list
            // by class type.
            Bridador.BaseGisOper.BaseMapOper.bridadorMapGetAllLayer(pMap, ref pVectClasses);

            nCount = pVectClasses.Count;

            for (int i = 0; i < nCount; i++)
            {
                if (pVectClasses[i].ClsType == XClsType.CLASS_VECTORREGION ||
                    pVectClasses[i].ClsType == XClsType.CLASS_ANNOFC)
                {
                    strUrl = pVectClasses[i].URL;
                    // With alter verification turned on in GApp.g_alterManageObj, only twin
                    // layers, whose URL ends in "_alter", are checked.
                    if (GApp.g_alterManageObj.bUseAlterVerify && !strUrl.EndsWith("_alter"))
                        continue;

                    strAlias = pVectClasses[i].Name;

                    // The "as" cast yields null when the layer's data is not an IVectorCls, and
                    // the unit is still added with that null.
                    pIVect = pVectClasses[i].GetData() as MapGIS.GeoDataBase.IVectorCls;
                    ChkAlterFldUnit pUnit = new ChkAlterFldUnit(strAlias, pIVect, strUrl);
                    vctClsArr.Add(pUnit);
                }
            }

            DebugTool.yDebugStrTime("初始信息");
            ChkAlterFld chk = new ChkAlterFld(vctClsArr);
            DebugTool.yDebugStrTime("开始检查");
            chk.ChkFld();
            DebugTool.yDebugStrTime("检查结束");

            // When there are no errors, only a debug trace is written and no window opens.
            if (chk.LErrCount > 0)
            {
                ChkAlterFldForm frm = new ChkAlterFldForm(chk);
                frm.ShowDialog();
            }
            else
            {
                DebugTool.yDebugStrTime("检查结束,且没有错误");
            }
        }



        #endregion

        #region 计算核实面积

        /// <summary>
        /// Returns the area of one feature as computed by BaseGisFun.bridadorAreaCalcEllipseArea,
        /// or 0 when no class is given.
        /// </summary>
        public static double CalOneRealArea(MapGIS.GeoDataBase.SFeatureCls sfcls, long lOid)
        {
            if (null == sfcls)
                return 0;
            
            
            double dblArea = 0;
            dblArea = Bridador.BaseGisOper.BaseGisFun.bridadorAreaCalcEllipseArea(sfcls, lOid);

            return dblArea;
        }

        /// <summary>
        /// Sums the computed area over the listed object IDs, or over every record of the class
        /// when the list is null. An empty list gives 0, and an ID listed twice is counted twice.
        /// </summary>
        public static double CalMultRealArea(MapGIS.GeoDataBase.SFeatureCls sfclsReg, List<long> lstOid = null)
        {
            if (null == sfclsReg)
                return 0;

            long lOid = 0;
            double dArea = 0;
            double dCalculaArea = 0;

            if (null != lstOid)
            {
                int nCount = lstOid.Count;
                for (int j = 0; j < nCount; j++)
                {
                    lOid = lstOid[j];
                    dCalculaArea = BaseGisFun.bridadorAreaCalcEllipseArea(sfclsReg, lOid);
                    dArea += dCalculaArea;
                }
            }
            else
            {
                // A QueryDef with no filter selects all records. A null record set makes the total
                // 0.
                RecordSet rec = sfclsReg.Select(new QueryDef());
                if (null == rec)
                    return 0;
                
                rec.MoveFirst();
                while (!rec.IsEOF)
                {
                    dCalculaArea = BaseGisFun.bridadorAreaCalcEllipseArea(sfclsReg, rec.CurrentID);
                    dArea += dCalculaArea;

                    rec.MoveNext();
                }
            }

            return dArea;
        }

        /// <summary>
        /// Sums the stored "mpArea" field instead of computing geometry. For example, records
        /// holding 12.5 and 7.5 give 20. It returns 0 when the class, its field list or the
        /// "mpArea" field is missing.
        /// </summary>
        public static double CalTotalArea(MapGIS.GeoDataBase.SFeatureCls sfclsReg, List<long> lstOid = null)
        {
            if (!(null != sfclsReg && null != sfclsReg.Fields)
                || null == sfclsReg.Fields["mpArea"])
                return 0;

            double dArea = 0;
            MapGIS.GeoObjects.Att.Record att = null;
            Object val = null;
            double dblVal = 0;

            // A null list means every record of the class. Otherwise only the listed IDs are read,
            // and duplicates are counted twice.
            if (null == lstOid)
            {
                RecordSet rec = sfclsReg.Select(null);
                if (null == rec || !(rec.Count > 0))
                    return 0;

                // The loop ends on either end of the record set. A record with no attributes or a
                // null value adds nothing.
                bool bRet = rec.MoveFirst();
                while (!rec.IsBOF && !rec.IsEOF)
                {
                    att = rec.Att;
                    if (null == att)
                    {
                        //文件地理库表中找不到面积字段值
                    }
                    else
                    {
                        val = att.get_FldVal("mpArea");
                        if (null != val)
                        {
                            dblVal = System.Convert.ToDouble(val);
                            dArea += dblVal;
                        }
                    }

                    bRet = rec.MoveNext();
                }
            }
            else
            {
                // GetAtt reads each listed ID directly. An ID with no attribute record is skipped.
                int nCount = lstOid.Count;
                for (int i = 0; i < nCount; i++)
                {
                    att = sfclsReg.GetAtt(lstOid[i]);
                    if (null == att)
                    {
                        //文件地理库表中找不到面积字段值
                    }
                    else
                    {
                        val = att.get_FldVal("mpArea");
                        if (null != val)
                        {
                            dblVal = System.Convert.ToDouble(val);
                            dArea += dblVal;
                        }
                    }
                }
            }

            return dArea;
        }

        /// <summary>
        /// 创建类的实例
        /// </summary>
        /// <param name="strDllName">dll的名称</param>
        /// <param name="strClsName">类的名称</param>
        /// <param name="strBaseClsName">基类的类名</param>
        /// <returns>类的实例对象</returns>
        public static object ActiveOneCls(string strDllName, string strClsName, string strBaseClsName, object[] par)
        {
            // A blank DLL or class name returns null before any file access.
            if (string.IsNullOrWhiteSpace(strDllName) || string.IsNullOrWhiteSpace(strClsName))
                return null;

            string strDesktopCad = BaseOperate.GetMainConfigPath();
            // The DLL is looked up in the folder of the main configuration file. For example, a
            // config path "D:\App\main.ini" and DLL name "X.dll" give "D:\App\X.dll". A config
            // path with no backslash makes LastIndexOf return -1, and Substring then throws.
            string strBasePath = strDesktopCad.Substring(0, strDesktopCad.LastIndexOf('\\'));
            string strFiletype = string.Format(@"{0}\{1}", strBasePath, strDllName);

            return ActiveOneClsByFullPath(strFiletype, strClsName, strBaseClsName, par);
        }

        /// <summary>
        /// Loads the assembly at the given path, finds the class by its full name and creates it
        /// with the constructor that fits par. When strBaseClsName is empty, no base-type check is
        /// made.
        /// </summary>
        public static object ActiveOneClsByFullPath(string strDllPath, string strClsName, string strBaseClsName, object[] par)
        {
            // Assembly.LoadFile needs an absolute path and throws if the file cannot be loaded.
            Assembly pAmbly = Assembly.LoadFile(strDllPath);
            if (pAmbly == null)
                return null;

            // GetType needs the namespace-qualified name and returns null when the type is not in
            // the assembly.
            System.Type pType = pAmbly.GetType(strClsName);
            if (pType == null)
                return null;

            // Activator.CreateInstance throws MissingMethodException when no constructor matches
            // the types in par. A null par selects the parameterless constructor.
            if (string.IsNullOrEmpty(strBaseClsName) || AlterCommFun.AdjustBaseTypeNameCorrect(pType, strBaseClsName))
                return Activator.CreateInstance(pType, par);
            
            return null;
        }
        #endregion

        #region 获取当前地图图层
        /// <summary>
        /// Resolves a layer placeholder to a real layer name. "Subject;Layer" is resolved through
        /// the subject's configuration, and any parts after the second one are ignored. The LYR_SPE
        /// tokens are compared without regard to case: four map to the current BridadorQsztSubject
        /// layers, and four to the active region, line, point or annotation layer of the current
        /// map. Anything unmatched, or an active-layer token with no active layer, is returned
        /// unchanged.
        /// </summary>
        public static string ModifyLyrName(string strQsLyr)
        {
            if (string.IsNullOrEmpty(strQsLyr))
                return strQsLyr;

            // Split on ';', so "A;B" goes to ModifyLyrNameEx("A", "B"), while a name with no ';'
            // falls through to the token checks.
            string[] str = strQsLyr.Split(new char[] { ';' });
            if (str.Length > 1)
            {
                return ModifyLyrNameEx(str[0], str[1]);
            }
            
            MapGIS.GeoMap.MapLayer pMapLyr = null;
            if (string.Compare(strQsLyr, LYR_SPE.strZd, true) == 0)
            {
                return BridadorQsztSubject.GetCurZd();
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strJzx, true) == 0)
            {
                return BridadorQsztSubject.GetCurJzx();
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strJzd, true) == 0)
            {
                return BridadorQsztSubject.GetCurJzd();
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strFw, true) == 0)
            {
                return BridadorQsztSubject.GetCurFw();
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strActiveReg, true) == 0)
            {
                pMapLyr = BaseMapOper.bridadorMapGetActiveLayer(BaseGlobalOper.bridadorGetCurMap(), GeomType.GEOREGION);
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strActiveLin, true) == 0)
            {
                pMapLyr = BaseMapOper.bridadorMapGetActiveLayer(BaseGlobalOper.bridadorGetCurMap(), GeomType.GEOLINE);
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strActivePnt, true) == 0)
            {
                pMapLyr = BaseMapOper.bridadorMapGetActiveLayer(BaseGlobalOper.bridadorGetCurMap(), GeomType.GEOPOINT);
            }
            else if (string.Compare(strQsLyr, LYR_SPE.strActiveAnn, true) == 0)
            {
                pMapLyr = BaseMapOper.bridadorMapGetActiveLayer(BaseGlobalOper.bridadorGetCurMap(), GeomType.GEOANNOTATION);
            }

            if (null != pMapLyr)
            {
                return pMapLyr.Name;
            }
            
            return strQsLyr;
        }

        /// <summary>
        /// Returns the subject part of "Subject;Layer", which is the text before the first ';'. For
        /// example, "A;B" gives "A". A name without ';' gives an empty string.
        /// </summary>
        public static string GetSubjectByLyrName(string strQsLyr)
        {
            if (string.IsNullOrEmpty(strQsLyr))
                return "";


            string[] str = strQsLyr.Split(new char[] { ';' });
            if (str.Length > 1)
            {
                return str[0];
            }

            return "";
        }

        //专题信息替换
        public static string ModifyLyrNameEx(string strSubject, string strQsLyr)
        {
            // Maps the subject to its standard name through CStdSub, then reads the layer's
            // display name from the subject INI file. The section is that standard name, the key
            // is the layer name, and the layer name itself is the default. If the standard name is
            // empty, the input is returned unchanged.
            if (string.IsNullOrEmpty(strSubject) || string.IsNullOrEmpty(strQsLyr))
                return strQsLyr;


            CStdSub cstd = new CStdSub();

            string strStdName = cstd.GetName(strSubject);
            if (string.IsNullOrEmpty(strStdName))
                return strQsLyr;


            //总任务书配置文件
            string strRwsFileName = BridadorSysSubject.GetSysSubjectIni();

            // The 255-character buffer caps the length of the value that can be read back.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(255);
            //根据字段名 获取名称
            BaseOperate.GetPrivateProfileString(strStdName, strQsLyr, strQsLyr, sb, sb.Capacity, strRwsFileName);
            strQsLyr = sb.ToString();

            return strQsLyr;
        }


        /// <summary>
        /// Returns the project name of BridadorDocOperator.CurSelectPrjInfo.
        /// </summary>
        public static string GetCurSubjectCalInfo()
        {
            return Bridador.BaseDC.BridadorDocOperator.CurSelectPrjInfo.PrjName;
        }
        #endregion

        #region 地理库操作

        /// <summary>
        /// Creates a temporary feature class shaped like the template: same geometry type, a clone
        /// of its fields, and its spatial reference. Name handling and replacement follow the
        /// DataBase overload.
        /// </summary>
        public static SFeatureCls OpenTmpCls(SFeatureCls sfclsTemplate, string strClsName = null, string strPrefix = null)
        {
            if (null == sfclsTemplate)
                return null;



            MapGIS.GeoObjects.SpatialRef.SRefData srefData = null;
            MapGIS.GeoObjects.GeomType geomType = MapGIS.GeoObjects.GeomType.GEOUNKNOWN;
            MapGIS.GeoObjects.Att.Fields clsFields = null;
            MapGIS.GeoDataBase.SFeatureCls sfclsTmp = null;

            MapGIS.GeoDataBase.DataBase TempGDB = null;
            int nSRID = 0;
            #region 复制模板类的信息
            if (null != sfclsTemplate)
            {
                geomType = sfclsTemplate.GeomType;
                if (null != sfclsTemplate.GDataBase)
                {
                    MapGIS.GeoDataBase.SpatialRefMng srefMng = sfclsTemplate.GDataBase.SpatialRefMng;
                    if (null != srefMng)
                    {
                        srefData = srefMng.Get(sfclsTemplate.SrID);
                    }
                }

                if (null != sfclsTemplate.Fields)
                {
                    clsFields = sfclsTemplate.Fields.Clone();
                }
            }

            #endregion

            // The shared temp database is used when one exists. Otherwise a temp database is
            // opened for this call.
            TempGDB = MG_AO_Driver._tmpDataBase;

            if (null == TempGDB)
            {
                TempGDB = MapGIS.GeoDataBase.DataBase.OpenTempDB();
            }
            MapGIS.GeoDataBase.SpatialRefMng srefMngTmp = TempGDB.SpatialRefMng;
            // The spatial reference is matched by SRS name in the temp database and appended there
            // if absent. If the template has no spatial reference, nSRID stays 0.
            if (null != srefMngTmp)
            {
                if (null != srefData)
                {
                    nSRID = srefMngTmp.GetID(srefData.SRSName);
                    if (nSRID <= 0)
                    {
                        nSRID = srefMngTmp.Append(srefData);
                    }
                }
            }

            sfclsTmp = OpenTmpCls(TempGDB, geomType, nSRID, clsFields, strClsName, strPrefix);

            return sfclsTmp;
        }

        /// <summary>
        /// Annotation version of OpenTmpCls(template). It copies the spatial reference and cloned
        /// fields, with the geometry type fixed to annotation.
        /// </summary>
        public static AnnotationCls OpenTmpAnnCls(AnnotationCls annclsTemplate, string strClsName = null, string strPrefix = null)
        {
            if (null == annclsTemplate)
                return null;



            MapGIS.GeoObjects.SpatialRef.SRefData srefData = null;
            MapGIS.GeoObjects.Att.Fields clsFields = null;
            MapGIS.GeoDataBase.AnnotationCls annclsTmp = null;

            MapGIS.GeoDataBase.DataBase TempGDB = null;
            int nSRID = 0;
            #region 复制模板类的信息
            if (null != annclsTemplate)
            {
                if (null != annclsTemplate.GDataBase)
                {
                    MapGIS.GeoDataBase.SpatialRefMng srefMng = annclsTemplate.GDataBase.SpatialRefMng;
                    if (null != srefMng)
                    {
                        srefData = srefMng.Get(annclsTemplate.SrID);
                    }
                }

                if (null != annclsTemplate.Fields)
                {
                    clsFields = annclsTemplate.Fields.Clone();
                }
            }

            #endregion

            TempGDB = MG_AO_Driver._tmpDataBase;

            if (null == TempGDB)
            {
                TempGDB = MapGIS.GeoDataBase.DataBase.OpenTempDB();
            }
            MapGIS.GeoDataBase.SpatialRefMng srefMngTmp = TempGDB.SpatialRefMng;
            if (null != srefMngTmp)
            {
                if (null != srefData)
                {
                    nSRID = srefMngTmp.GetID(srefData.SRSName);
                    if (nSRID <= 0)
                    {
                        nSRID = srefMngTmp.Append(srefData);
                    }
                }
            }

            annclsTmp = OpenTmpAnnCls(TempGDB, MapGIS.GeoObjects.GeomType.GEOANNOTATION, nSRID, clsFields, strClsName, strPrefix);

            return annclsTmp;
        }

        /// <summary>
        /// Closes the class if it is open and, when bRemove is set, deletes it from its database by
        /// class ID. Classes other than feature and annotation classes are only closed.
        /// </summary>
        public static void CloseTmpCls(IVectorCls vctcls, bool bRemove)
        {
            if (null != vctcls)
            {
                // The database is read from the class before Close, because Remove needs it
                // together with ClsID.
                DataBase TempGDB = vctcls.GDataBase;
                if (vctcls.HasOpen())
                {
                    vctcls.Close();
                }

                if (bRemove)
                {
                    if (vctcls is SFeatureCls)
                    {
                        SFeatureCls.Remove(TempGDB, vctcls.ClsID);
                    }
                    else if (vctcls is AnnotationCls)
                    {
                        MapGIS.GeoDataBase.AnnotationCls.Remove(TempGDB, vctcls.ClsID);
                    }
                }
            }


        }

        /// <summary>
        /// Creates a simple feature class in the given database, or in a newly opened temp database
        /// when none is given. It returns null if creation fails.
        /// </summary>
        public static SFeatureCls OpenTmpCls(DataBase TempGDB, MapGIS.GeoObjects.GeomType sfClsType, int nSRID = 0, MapGIS.GeoObjects.Att.Fields fields = null,
            string strClsName = null, string strPrefix = null)
        {
            if (null == TempGDB)
                TempGDB = MapGIS.GeoDataBase.DataBase.OpenTempDB();

            SFeatureCls sfCls = new SFeatureCls(TempGDB);
            if (null == TempGDB || null == sfCls)
            {
                return null;
            }

            string guid = null;
            string clsname = null;
            int id = 0;

            // With no name given, a fresh "Temp_<guid>" name is used, so the class is unique.
            // Otherwise the name is prefix plus name; a null prefix concatenates as an empty
            // string, so "tmp_" and "Road" give "tmp_Road".
            if (null == strClsName)
            {
                guid = System.Guid.NewGuid().ToString();
                clsname = "Temp_" + guid;
            }
            else
            {
                clsname = strPrefix + strClsName;
            }


            // Any existing class with the same name is removed first, so a named temporary class
            // is always recreated empty.
            id = TempGDB.XClsIsExist(MapGIS.GeoDataBase.XClsType.CLASS_VECTORREGION, clsname);
            if (id > 0)
            {
                bool b = SFeatureCls.Remove(TempGDB, id);
            }

            string url = string.Format("{0}/sfcls/{1}", TempGDB.URL, clsname);

            // The class is created at feature set ID 0, which is the database root. An ID of 0 or
            // less means failure.
            id = sfCls.Create(clsname, sfClsType, 0, nSRID, fields);

            if (id <= 0)
                return null;

            return sfCls;
        }

        /// <summary>
        /// Annotation counterpart of the feature-class overload. It replaces an existing annotation
        /// class of the same name and creates a text annotation class.
        /// </summary>
        public static AnnotationCls OpenTmpAnnCls(DataBase TempGDB, MapGIS.GeoObjects.GeomType annClsType, int nSRID = 0, MapGIS.GeoObjects.Att.Fields fields = null,
           string strClsName = null, string strPrefix = null)
        {
            if (null == TempGDB)
                TempGDB = MapGIS.GeoDataBase.DataBase.OpenTempDB();

            AnnotationCls annCls = new AnnotationCls(TempGDB);
            if (null == TempGDB || null == annCls)
            {
                return null;
            }

            string guid = null;
            string clsname = null;
            int id = 0;

            if (null == strClsName)
            {
                guid = System.Guid.NewGuid().ToString();
                clsname = "Temp_" + guid;
            }
            else
            {
                clsname = strPrefix + strClsName;
            }


            id = TempGDB.XClsIsExist(MapGIS.GeoDataBase.XClsType.CLASS_ANNOFC, clsname);
            if (id > 0)
            {
                bool b = AnnotationCls.Remove(TempGDB, id);
            }

            string url = string.Format("{0}/sfcls/{1}", TempGDB.URL, clsname);

            id = annCls.Create(clsname, MapGIS.GeoObjects.AnnType.ANNOTATION_TEXT, 0, nSRID, fields);

            if (id <= 0)
                return null;

            return annCls;
        }

        /// <summary>
        /// Creates an empty class at a URL, copying its schema from srcVcls, and returns it. The
        /// opened database comes back through gdb. gdb is null when parsing fails before the
        /// database is opened, and it stays open when class creation then fails.
        /// </summary>
        public static IVectorCls CreateVectCLS(string URL, IVectorCls srcVcls, out DataBase gdb)
        {
            gdb = null;
            string name;
            XClsType type;
            #region 从路径上获取数据集名、分类型 地理数据库
            int index = URL.LastIndexOf('/');
            if (index > 0)
            {
                name = URL.Substring(index + 1); //数据集名
                string tmp = URL.Remove(index);
                int index1 = tmp.LastIndexOf('/');
                string clstype = tmp.Substring(index1 + 1).ToLower();
                switch (clstype)
                {
                    case "sfcls":
                        type = MapGIS.GeoDataBase.XClsType.CLASS_VECTORREGION;
                        break;
                    case "ocls":
                        type = MapGIS.GeoDataBase.XClsType.CLASS_OBJ;
                        break;
                    case "acls":
                        type = MapGIS.GeoDataBase.XClsType.CLASS_ANNOFC;
                        break;
                    default: return null;
                }
            }
            else
            {
                return null;
            }
            #endregion

            #region 打开地理库
            int idx1 = URL.IndexOf('/');
            int idx2 = URL.IndexOf('/', idx1 + 1);
            int idx3 = URL.IndexOf('/', idx2 + 1);
            int idx4 = URL.IndexOf('/', idx3 + 1);
            if (idx1 < 0 || idx2 < 0 || idx3 < 0 || idx4 < 0)
            {
                return null;
            }
            string dburl = URL.Remove(idx4);
            gdb = MapGIS.GeoDataBase.DataBase.OpenByURL(dburl);
            if (gdb == null)
            {
                return null;
            }
            #endregion

            int fdsId = 0;
            #region 是否有要素集
            // The text between "/ds/" and the next '/' names the feature set: "fds1" in the
            // example, because the length is 21 - 13 - 4 = 4, taken from index 17. A missing
            // feature set is created, and if creation fails the class goes into the database root
            // with ID 0.
            int idFds = URL.IndexOf("/ds/");
            if (idFds != -1)
            {
                int idFdsEnd = URL.IndexOf("/", idFds + 4);
                if (idFdsEnd != -1)
                {
                    string fdsName = "";//要素集名
                    idFdsEnd = idFdsEnd - idFds - 4;
                    fdsName = URL.Substring(idFds + 4, idFdsEnd);
                    if (fdsName != "")
                    {
                        fdsId = gdb.XClsIsExist(XClsType.CLASS_FDS, fdsName);
                        if (fdsId <= 0)
                        {
                            fdsId = gdb.CreateFds(fdsName);  //地理库下创建
                            if (fdsId <= 0)
                            {
                                fdsId = 0;//创建失败就放在地理库中
                            }
                        }
                    }//if (fdsName != "")
                }//if (idFdsEnd != -1)
            }//if (idFds != -1)
            #endregion

            IVectorCls vcls = null;
            #region 创建目标图层类
            // GetXClass returns an empty class object of the parsed type. Its Create call decides
            // whether vcls is set.
            IVectorCls newCls = gdb.GetXClass(type) as IVectorCls;
            if (null != newCls)
            {
                // A feature class is created only when the source is also a feature class, since
                // its geometry type is copied. Object and annotation classes only need a non-null
                // source for its spatial reference ID and fields.
                if (newCls is SFeatureCls && srcVcls is SFeatureCls)
                {
                    SFeatureCls srcScls = srcVcls as SFeatureCls;
                    SFeatureCls scls = newCls as SFeatureCls;
                    if (scls.Create(name, srcScls.GeomType, fdsId, srcScls.SrID, srcScls.Fields.Clone()) > 0)
                        vcls = scls;
                }
                if (newCls is ObjectCls && null != srcVcls)
                {
                    ObjectCls ocls = newCls as ObjectCls;
                    if (ocls.Create(name, fdsId, srcVcls.SrID, srcVcls.Fields.Clone()) > 0)
                        vcls = ocls;
                }
                if (newCls is AnnotationCls && null != srcVcls)
                {
                    AnnotationCls acls = newCls as AnnotationCls;
                    if (acls.Create(name, MapGIS.GeoObjects.AnnType.ANNOTATION_TEXT, fdsId, srcVcls.SrID, srcVcls.Fields.Clone()) > 0)
                        vcls = acls;
                }
            }
            #endregion
            // Null when the type is unsupported, the source does not fit the type, or Create
            // returns 0 or less.
            return vcls;
        }
        #endregion
        #endregion
    }
}
