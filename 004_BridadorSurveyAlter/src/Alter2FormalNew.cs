/*
 * Moves a change project's edits between "_alter" change layers and their formal layers, and
 * builds those "_alter" and "_history" layers from a formal feature class. The desktop commit
 * (DoAlterPrj2Formal) and its reversal (ReCallFormal2AlterPrj) follow the same path. They resolve
 * each change layer's formal class by dropping the "_alter" suffix and select deleted and appended
 * FIDs with from_stateid/to_stateid filters over the project's act IDs. They match deleted
 * features to formal features by geometry overlap, then delete and append in the formal class and
 * close it. The server path bs_AlterToFormal works from URLs and act IDs it is given, and guards
 * the project-state switch with a process-wide lock. The generate methods share bApplyToAll with
 * the overwrite prompt, so one "apply to all" answer carries across later layers on the same
 * instance.
 */
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.PluginEngine;
using Bridador.BaseAlter;
using Bridador.BaseDC;
using Bridador.BaseOper;
using Bridador.GisOper;
using Bridador.ServerDebugOper;
using MapGIS.GeoMap;
using System;
using System.Collections.Generic;
using System.Linq;
using Bridador.BaseGisOper;
using Bridador.BasePluginEngine;
using System.Data;
using System.IO;
using MapGIS.UI.Controls;

namespace Bridador.SurveyAlter
{
    public partial class Alter2Formal
    {
        /// <summary>
        /// Once the overwrite dialog returns with "apply to all" checked, this stays true for the
        /// instance. Later generate calls then skip the dialog and reuse the last FrmIfExist.bCover
        /// answer.
        /// </summary>
        public bool bApplyToAll = false;
        /// <summary>
        /// Classification info handed to UnLockHisRangeForOffLin when an offline project is
        /// committed. It starts empty until SetCalInfo supplies a dictionary.
        /// </summary>
        private Dictionary<string, string> _dicCalInfo = new Dictionary<string, string>();  //绘制界线相关要素用，任何条件下

        /// <summary>
        /// 构造函数
        /// </summary>
        public Alter2Formal()
        {
        }
        /// <summary>
        /// Stores the caller's dictionary reference itself, so later changes the caller makes are
        /// seen here. It always returns true.
        /// </summary>
        public bool SetCalInfo(Dictionary<string, string> dicCalInfo)
        {
            _dicCalInfo = dicCalInfo;
            return true;
        }
        /// <summary>
        /// 核心方法
        /// 将变更库的项目入库到正式库中
        /// </summary>
        /// <param name="lPrjID"></param>
        public string DoAlterPrj2Formal(AlterPrj alterPrj, AlterManageObj alterManageObj, bool bBS = false)
        {
            // A null project returns an empty string. A failure returns an error message and
            // success returns null, so callers must tell "" and null apart.
            if (alterPrj == null)
                return "";
            // The project ID keys every lookup below: act lists, lock release and the state
            // update.
            long lPrjID = alterPrj.lPrjID;
            string strError = null;

            List<MapGIS.GeoMap.MapLayer> lstLyrs = null;
            // The server path (bBS) gets its layer list through the Ex variant and later disposes
            // those layers itself.
            if (bBS)
            {
                lstLyrs = AlterCommonOper.GetAlteredLyrLstByPrjIDEx(lPrjID);
            }
            else
            {
                lstLyrs = AlterCommonOper.GetAlteredLyrLstByPrjID(lPrjID, false);
            }
          
            //获取变更入库层列表
            if (lstLyrs == null || !(lstLyrs.Count > 0))
                return "获取项目涉及的图层失败";

            // Receives the URL of the first formal class that is a polygon (Reg) feature class. It
            // is passed with the extent to TDFUpdateTask at the end and stays empty if no polygon
            // layer is involved.
            string strReCalLayer = "";
            // 是否存在没有入库层的图层
            string strLyrName = HasFormalLyrs(lstLyrs);
            // Stops before anything is changed if any change layer lacks a formal counterpart. The
            // first offending layer name is reported.
            if (strLyrName != null)
            {
                strError = string.Format("图层{0}不存在入库层", strLyrName);
                return strError;
            }
          
            List<Alter2FormalLyrInfo> lstLyrAlters = new List<Alter2FormalLyrInfo>();
            //创建一个列表，包含变更层、入库层，变更层中被删除的FID列表和被添加的FID列表

            foreach (MapGIS.GeoMap.MapLayer maplyr in lstLyrs)
            {
                // 构建变更信息类
                Alter2FormalLyrInfo lyrAlter = new Alter2FormalLyrInfo(maplyr);
                // The layer's data is cast to IVectorCls, and GetDesVCls opens the formal class by
                // stripping "_alter" from the change class URL.
                IVectorCls vclsAlter = maplyr.GetData() as IVectorCls;
                lyrAlter.vclsAlter = vclsAlter;

                //获取目标入库层
                IVectorCls vclsFormal = GetDesVCls(lyrAlter.vclsAlter);
                lyrAlter.vclsFormal = vclsFormal;
                // Only the first polygon formal layer is recorded, because the check is skipped
                // once strReCalLayer is non-empty.
                if (string.IsNullOrEmpty(strReCalLayer))
                {
                    if (vclsFormal.ClsType == XClsType.XSFT_FEACLS)
                    {
                        SFeatureCls sfCls = vclsFormal as SFeatureCls;
                        if (sfCls != null && sfCls.GeomType == GeomType.Reg)
                        {
                            strReCalLayer = vclsFormal.URL;
                        }
                    }
                }
                // 获取被删除的FID列表
                lyrAlter.LstOIDToDel_Alter = GetOIDLstToDel(lPrjID, vclsAlter);

                // 获取被添加的FID列表
                lyrAlter.LstOIDToAppend = GetOIDLstToAppend(lPrjID, vclsAlter);

                // Each entry holds the change class, its opened formal class, the change-layer
                // FIDs to delete and the FIDs to append. LstOIDToDel_Fomal is filled in the next
                // pass.
                lstLyrAlters.Add(lyrAlter);
            }
            
            // 构建被删除图元的FID在入库层的对应FID列表
            foreach (Alter2FormalLyrInfo lyrAlter in lstLyrAlters)
            {
                // Change-layer FIDs don't carry over to the formal class. Each deleted feature is
                // located there by geometry, using HasOverLap on its shape.
                if (lyrAlter.LstOIDToDel_Alter != null)
                {
                    foreach (long lIDInAlter in lyrAlter.LstOIDToDel_Alter)
                    {
                        //获取被删除数据的属性     
                        MapGIS.GeoObjects.Geometry.IGeometry geom = null;
                        GeomInfo geomInfo = null;
                        Record attRcd = null;
                        // Reads geometry, attributes and graphic info of the change-layer feature.
                        // Only the geometry is used for matching.
                        lyrAlter.vclsAlter.Get(lIDInAlter, out geom, out attRcd, out geomInfo);
                        long lIDInFormal = AlterCommonOper.HasOverLap(lyrAlter.vclsFormal, geom);
                        // A non-positive match is only logged here and the commit goes on. The
                        // value is still added to the formal delete list and later passed to
                        // Delete.
                        if (lIDInFormal <= 0)
                        {
                            strError = string.Format("{0}图层的图元{1}在正式层中未找到匹配图元",lyrAlter.Maplyr.Name,lIDInAlter);
                            DebugTool.yDebugStr("提交入库时有部分错误：" + strError);
                        }
                        // Positions in LstOIDToDel_Fomal follow the order of LstOIDToDel_Alter.
                        lyrAlter.LstOIDToDel_Fomal.Add(lIDInFormal);
                    }
                }
            }

            // 批量更新变更层的入库状态
            // 被添加的图元FID还是变更层的FID（ID不会发生变化）
            AlterCommonOper.UpdateAttAfterAlterChangeState(lstLyrs, lPrjID, 1);

            // Grows to cover every appended geometry across all layers. The refresh task uses it
            // to know which area to rebuild.
            MapGIS.GeoObjects.Geometry.Rect rcExtent = new MapGIS.GeoObjects.Geometry.Rect();
            

            // 批量更新入库层
            foreach (Alter2FormalLyrInfo lyrAlter in lstLyrAlters)
            {
                // 删除入库层中的图元
                if (lyrAlter.LstOIDToDel_Fomal != null)
                {
                    //删除数量超过500个，提示
                    if(DelBaseOper.CheckDelVecOIDCount(lyrAlter.LstOIDToDel_Fomal.Count))
                    {

                        // When CheckDelVecOIDCount returns false for a layer, the continue below
                        // skips both the deletions and the appends for that layer. The layer's
                        // formal class is still closed afterwards.
                        foreach (long lID in lyrAlter.LstOIDToDel_Fomal)
                        {
                            // Deletions run before appends, so a replaced feature's old version is
                            // gone before its new one is added.
                            lyrAlter.vclsFormal.Delete(lID);
                        }

                    }
                    else
                        continue;
                }

                //增加变更的FID在
                if (lyrAlter.LstOIDToAppend != null)
                {
                    // Appended features keep their change-layer attributes, including the state
                    // fields. The formal class gives them its own FIDs.
                    foreach (long lIDInAlter in lyrAlter.LstOIDToAppend)
                    {
                        //获取被要添加数据的属性     
                        MapGIS.GeoObjects.Geometry.IGeometry geom = null;
                        GeomInfo geomInfo = null;
                        Record attRcd = null;
                        // The feature is copied whole (geometry, attribute record and graphic
                        // info) from the change class into the formal class.
                        lyrAlter.vclsAlter.Get(lIDInAlter, out geom, out attRcd, out geomInfo);
                        lyrAlter.vclsFormal.Append(geom, attRcd, geomInfo);
                        // 更新外围矩形
                        Rect rcc = geom.CalRect();
                        // While a minimum is still below 0.0001 it is overwritten by the incoming
                        // value, so the first geometry seeds XMin and YMin. Example: first rect
                        // 10..30 by 20..40 gives XMin 10, YMin 20, XMax 30, YMax 40. A second rect
                        // 5..12 by 25..50 then gives XMin 5, YMax 50.
                        if (rcExtent.XMin < 0.0001)
                            rcExtent.XMin = rcc.XMin;
                        if (rcExtent.YMin < 0.0001)
                            rcExtent.YMin = rcc.YMin;

                        // After seeding, the extent only widens: maxima take the larger value and
                        // minima the smaller.
                        rcExtent.XMax = Math.Max(rcc.XMax, rcExtent.XMax);
                        rcExtent.XMin = Math.Min(rcc.XMin, rcExtent.XMin);
                        rcExtent.YMax = Math.Max(rcc.YMax, rcExtent.YMax);
                        rcExtent.YMin = Math.Min(rcc.YMin, rcExtent.YMin);  
                    }
                }
            }
            //关闭入库层
            foreach (Alter2FormalLyrInfo lyrAlter in lstLyrAlters)
            {
                // GetDesVCls opened each formal class, so it is closed here once all layers are
                // written.
                if (lyrAlter.vclsFormal != null)
                {
                    lyrAlter.vclsFormal.Close();
                }
            }

            //解锁变更库图元
            AlterCommonOper.UnLockCurPrj(lPrjID, lstLyrs);

            //解锁历史库
            if (alterPrj.EnumPrjType == enumPrjType.OffLinePrj)
            {
                // Offline projects also release the history export range, using the classification
                // info from SetCalInfo.
                AlterCommonOper.UnLockHisRangeForOffLin(lPrjID,_dicCalInfo,bBS);
            }

            // On the server path the project is marked finished through alterManageObj, and the
            // document is closed whether or not PrjFinish succeeds.
            if (bBS)
            {
                //管理数据处理
                if (alterManageObj != null)
                {
                    BaseServerDebug.yDebugStr("alterManageObj!=null");
                    if (alterManageObj.PrjFinish(lPrjID))
                    {
                        BaseServerDebug.yDebugStr("PrjFinish成功");
                    }
                    alterManageObj.CloseDoc();
                }

                //释放列表内图幅 
                int nCount = lstLyrs.Count;
                // The layers were fetched for this call on the server path, so they are disposed
                // after all writes and unlocks have used them.
                for (int i = 0; i < nCount; ++i)
                {
                    lstLyrs[i].Dispose();
                }
            }
            //更新TDB支持图层
            TDFUpdateTask.AppendTask(rcExtent, strReCalLayer);
  
            return null;
        }
        /// <summary>
        /// Points mpLyr at the "_alter" class of the history export range layer found from the
        /// classification text. mpLyr is left unchanged when the info is empty, has no topic entry,
        /// yields no URL, is not a feature class URL, or fails to open.
        /// </summary>
        private void GetHisRangeLayer(string strCalInfo, ref MapGIS.GeoMap.MapLayer mpLyr)
        {
           
            Dictionary<string, string> pDicTBInfo = new Dictionary<string, string>();
            Dictionary<string, string> pDicTBName = new Dictionary<string, string>();
            
            // Splits the classification string into two dictionaries, and only the first is used.
            BridadorDocOperator.SplitClassifyInfo(strCalInfo, ref pDicTBInfo, ref pDicTBName);
            if (pDicTBInfo == null || pDicTBInfo.Count <= 0)
                return;
            string strPro = "";
            pDicTBInfo.TryGetValue("专题", out strPro);
            if (string.IsNullOrEmpty(strPro))
            {
                return;
            }
            //1.根据分类信息获取图层URL
            pDicTBInfo.Add("图层简称标注", "历史导出范围");
            string strURL = "";
            List<string> lstURLs = CDBLayer.GetURLsByClassifyInfoEx(strPro, pDicTBInfo);
            if (lstURLs != null && lstURLs.Count > 0)
            {
                // Only the first matching URL is used, and "_alter" is appended to address its
                // change class.
                strURL = lstURLs[0] + "_alter";
            }
            if (strURL == null)
                return;
            // Only feature class URLs (containing "/sfcls/") are handled.
            if (strURL.Contains("/sfcls/"))
            {
                SFeatureCls siCls = new SFeatureCls();
                   
                //2.根据图层Url打开要素类
                if (siCls.Open(strURL))
                {
                    // The class is opened only to confirm it exists, then closed and disposed. The
                    // map layer opens its own data through ConnectData.
                    siCls.Close();
                    siCls.Dispose();
                    siCls = null;
                    mpLyr.Name = "历史导出范围";
                    mpLyr.URL = strURL;
                    mpLyr.ConnectData();
                }
            }
        }
        /// <summary>
        /// 变更中检查位置
        /// </summary>
        public string CheckIsAllowedReCal(long lPrjID)
        {
          

            // Returns an empty string when no later project depends on this one. Otherwise it
            // returns a message naming the later projects.
            string strError = null;
            //查找比起后的项目
            List<long> lstPrjIdAfter = AlterCommonOper.GetAlterAfterPrjsOfPrj(lPrjID);
            // Each later project's name is appended with a trailing comma. TrimEnd then drops the
            // trailing commas, so "A,B," becomes "A,B".
            if (lstPrjIdAfter != null && lstPrjIdAfter.Count > 0)
            {
                string strPrjName = "";
                foreach (long tmpPrjId in lstPrjIdAfter)
                {
                    string tmpName = AlterCommonOper.GetPrjNameByPrjID(tmpPrjId);

                    strPrjName += tmpName + ",";
                }
                if (strPrjName.Length > 0)
                {
                    strPrjName = strPrjName.TrimEnd(new char[] { ',' });
                }
                strError = string.Format("此项目后续有其他变更项目【{0}】请先撤销后续变更", strPrjName);
                return strError;
            }
            return "";
        }
        //根据正式库的变更层重建变更层
        public string ReCallFormal2AlterPrj(long lPrjID, List<MapGIS.GeoMap.MapLayer> lstLyrs)
        {
            // Needs a positive project ID and at least one layer, otherwise it returns "" without
            // touching anything.
            if (!(lPrjID > 0 && lstLyrs != null && lstLyrs.Count > 0))
            {
                return "";
            }
            string strError = null;
            // 是否存在没有入库层的图层
            string strLyrName = HasFormalLyrs(lstLyrs);
            if (strLyrName != null)
            {
                strError = string.Format("图层{0}不存在入库层", strLyrName);
                return strError;
            }

            
            List<Alter2FormalLyrInfo> lstLyrAlters = new List<Alter2FormalLyrInfo>();
            //创建一个列表，包含变更层、入库层，变更层中被删除的FID列表和被添加的FID列表

            foreach (MapGIS.GeoMap.MapLayer maplyr in lstLyrs)
            {
                // 构建变更信息类
                Alter2FormalLyrInfo lyrAlter = new Alter2FormalLyrInfo(maplyr);
                IVectorCls vclsAlter = maplyr.GetData() as IVectorCls;
                lyrAlter.vclsAlter = vclsAlter;

                //获取目标入库层
                IVectorCls vclsFormal = GetDesVCls(lyrAlter.vclsAlter);
                lyrAlter.vclsFormal = vclsFormal;

                // 获取被删除的FID列表
                lyrAlter.LstOIDToDel_Alter = GetOIDLstToAppend(lPrjID, vclsAlter);

                // 获取被添加的FID列表
                lyrAlter.LstOIDToAppend = GetOIDLstToDel(lPrjID, vclsAlter);

                lstLyrAlters.Add(lyrAlter);
            }

           
            // 构建被删除图元的FID在入库层的对应FID列表
            foreach (Alter2FormalLyrInfo lyrAlter in lstLyrAlters)
            {
                // Unlike the commit, any unmatched feature stops the reversal at once. This
                // happens before any formal class is modified.
                if (lyrAlter.LstOIDToDel_Alter != null)
                {
                    foreach (long lIDInAlter in lyrAlter.LstOIDToDel_Alter)
                    {
                        //获取被删除数据的属性     
                        MapGIS.GeoObjects.Geometry.IGeometry geom = null;
                        GeomInfo geomInfo = null;
                        Record attRcd = null;
                        lyrAlter.vclsAlter.Get(lIDInAlter, out geom, out attRcd, out geomInfo);
                        long lIDInFormal = AlterCommonOper.HasOverLap(lyrAlter.vclsFormal, geom);
                        if (lIDInFormal <= 0)
                        {
                            strError = string.Format("图层{0}的图元{1}在入库层未找到匹配图元", lyrAlter.Maplyr.Name, lIDInAlter);
                            return strError;
                        }
                        lyrAlter.LstOIDToDel_Fomal.Add(lIDInFormal);
                    }
                }
            }
            

            // 批量更新入库层
            foreach (Alter2FormalLyrInfo lyrAlter in lstLyrAlters)
            {
                // 删除入库层中的图元
                if (lyrAlter.LstOIDToDel_Fomal != null)
                {
                    //删除数量超过500个，提示
                    if(DelBaseOper.CheckDelVecOIDCount(lyrAlter.LstOIDToDel_Fomal.Count))
                    {

                        foreach (long lID in lyrAlter.LstOIDToDel_Fomal)
                        {
                            lyrAlter.vclsFormal.Delete(lID);
                        }
                    }

                }

                //增加变更的FID在
                if (lyrAlter.LstOIDToAppend != null)
                {
                    foreach (long lIDInAlter in lyrAlter.LstOIDToAppend)
                    {
                        //获取被要添加数据的属性     
                        MapGIS.GeoObjects.Geometry.IGeometry geom = null;
                        GeomInfo geomInfo = null;
                        Record attRcd = null;
                        lyrAlter.vclsAlter.Get(lIDInAlter, out geom, out attRcd, out geomInfo);
                        // Restored features get FROM_STATEID "0" before they are appended to the
                        // formal class.
                        attRcd.SetFldFromStr("FROM_STATEID", "0");
                        lyrAlter.vclsFormal.Append(geom, attRcd, geomInfo);
                    }
                }
            }

            //关闭入库层
            foreach (Alter2FormalLyrInfo lyrAlter in lstLyrAlters)
            {
                // Each formal class opened by GetDesVCls is closed after its edits.
                if (lyrAlter.vclsFormal != null)
                {
                    lyrAlter.vclsFormal.Close();
                }
            }


            return null;
        }

        #region 工具方法

        // 是否存在没有入库层的图层
        public static string HasFormalLyrs(List<MapGIS.GeoMap.MapLayer> lstLyrs)
        {
            // Returns the name of the first layer with no formal class, or null when every layer
            // has one. An empty list also gives null.
            string strError = null;

            foreach (MapGIS.GeoMap.MapLayer maplyr in lstLyrs)
            {
                if (!HasFormalLyrs(maplyr))
                {
                    strError = maplyr.Name;
                    break;
                }
            }
            return strError;
        }

        /// <summary>
        /// True only for annotation or feature classes whose name ends in "_alter" and whose
        /// unsuffixed name exists as the same class type in the same database. Example:
        /// "parcel_alter" needs "parcel". Other class types and non-vector data give false.
        /// </summary>
        public static bool HasFormalLyrs(MapGIS.GeoMap.MapLayer mpLyr)
        {
            IVectorCls vcls = mpLyr.GetData() as IVectorCls;
            if (vcls == null)
                return false;
            if (vcls.ClsType == XClsType.XSFT_ANNCLS)
            {
                AnnotationCls annCls = vcls as AnnotationCls;
                DataBase dbFormal = annCls.GDataBase;
                string strName = annCls.ClsName;
                if(!strName.EndsWith("_alter"))
                    return false;
                // "_alter" is six characters, so the formal name is the class name minus its last
                // six characters.
                string strFormalName = strName.Substring(0, strName.Length - "_alter".Length);
                // XClsIsExist returns a positive class ID when the class exists, so any value
                // above zero counts as found.
                int nClsType = dbFormal.XClsIsExist(XClsType.XSFT_ANNCLS, strFormalName);
                if (nClsType > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (vcls.ClsType == XClsType.XSFT_FEACLS)
            {
                SFeatureCls sfCls = vcls as SFeatureCls;
                DataBase dbFormal = sfCls.GDataBase;
                string strName = sfCls.ClsName;
                if (!strName.EndsWith("_alter"))
                    return false;
                string strFormalName = strName.Substring(0, strName.Length - "_alter".Length);
                int nClsType = dbFormal.XClsIsExist(XClsType.XSFT_FEACLS, strFormalName);
                if (nClsType > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 比较两个字段值是否相同
        /// 只对rcdA中的值进行比较
        /// rcdB中可以有附加值，但需要包含rcdA中的所有字段
        /// </summary>
        /// <param name="rcdA"></param>
        /// <param name="rcdB"></param>
        /// <param name="lstSkipedFld"></param>
        /// <returns></returns>
        private string CompareAtt(Record rcdA, Record rcdB, List<string> lstSkipedFld)
        {
            // Returns the name of the first field of rcdA that differs, or is missing, in rcdB, in
            // rcdA's field order. It returns null when all match or when either record is null.
            if (rcdA == null || rcdB == null)
                return null;
            Fields fldsA = rcdA.Fields;
            Fields fldsB = rcdB.Fields;
            int nFldsACount = fldsA.Count;
            int nFldsBCount = fldsB.Count;
            for (int i = 0; i < nFldsACount; i++)
            {
                Field fldA = fldsA.GetItem(i);
                string strTmp = fldA.FieldName;
                // Field names are uppercased before the lookup, so names in lstSkipedFld only
                // match if they are given in upper case.
                if (lstSkipedFld != null && lstSkipedFld.Contains(strTmp.ToUpper()))//变更起始状态与当前状态，忽略这两列的比较
                {
                    continue;
                }
                Field fldB = fldsB.GetItem(fldA.FieldName);
                if (fldB == null)
                    return strTmp;
                object pVal1 = rcdA.get_FldVal(strTmp);
                object pVal2 = rcdB.get_FldVal(strTmp);
                // Null and empty values count as equal to each other. An empty value in rcdA
                // against a non-empty value in rcdB is a difference.
                if (pVal1 == null || pVal1.ToString() == "")
                {
                    if (pVal2 == null || pVal2.ToString() == "")
                        continue;
                    else
                        return strTmp;
                }
                // object.Equals on boxed values also needs the same runtime type, so 5 as int and
                // 5 as long count as different.
                if (!pVal1.Equals(pVal2))
                {
                    return strTmp;
                }
            }
            return null;
        }

        //获取定稿图层的变更层
        private SFeatureCls GetDesFormalSfCls(SFeatureCls sfCls)
        {
            // Opens the formal class at the change class URL minus "_alter". A URL without the
            // suffix gives null. The result of Open is not checked before the instance is
            // returned.
            SFeatureCls sfClsDes = new SFeatureCls();
            string strUrl = sfCls.URL;
            if (!strUrl.EndsWith("_alter"))
                return null;
            string strUrlDes = strUrl.Substring(0, strUrl.Length - "_alter".Length);
            sfClsDes.Open(strUrlDes);
            return sfClsDes;
        }
        private AnnotationCls GetDesFormalAnnCls(AnnotationCls annCls)
        {
            // Annotation counterpart of GetDesFormalSfCls, using the same URL suffix rule.
            AnnotationCls annDes = new AnnotationCls();
            string strUrl = annCls.URL;
            if (!strUrl.EndsWith("_alter"))
                return null;
            string strUrlDes = strUrl.Substring(0, strUrl.Length - "_alter".Length);
            annDes.Open(strUrlDes);
            return annDes;
        }

        /// <summary>
        /// Selects change-layer FIDs whose from_stateid is one of the project's act IDs and whose
        /// to_stateid is none of them. Example: acts 7 and 9 give "from_stateid in (7,9) and
        /// to_stateid not in (7,9)". A null act list returns null.
        /// </summary>
        private List<long> GetOIDLstToDel(long lPrjID,IVectorCls vCls)
        {
            List<long> lstRet = new List<long>();
            List<long> lstActID = AlterCommonOper.GetPrjActLst(lPrjID);
            if (lstActID == null)
                return null;
            string strActs = "";
            foreach (long iAct in lstActID)
            {
                strActs += iAct;
                strActs += ",";
            }
            // Drops the trailing comma left by the join loop, so "7,9," becomes "7,9".
            if (strActs.EndsWith(","))
            {
                strActs = strActs.Substring(0, strActs.Length - 1);
            }
            string strFilter = string.Format("from_stateid in ({0}) and to_stateid not in ({0})", strActs);
            lstRet = BaseClsOper.bridadorGetOidsByExp(vCls, strFilter);
            return lstRet;
        }

        /// <summary>
        /// Selects change-layer FIDs with from_stateid 0 and a to_stateid among the project's act
        /// IDs. It uses the same act-list join as GetOIDLstToDel and returns null when the act list
        /// is null.
        /// </summary>
        private List<long> GetOIDLstToAppend(long lPrjID, IVectorCls vCls)
        {
            List<long> lstRet = new List<long>();
            List<long> lstActID = AlterCommonOper.GetPrjActLst(lPrjID);
            if (lstActID == null)
                return null;
            string strActs = "";
            foreach (long iAct in lstActID)
            {
                strActs += iAct;
                strActs += ",";
            }
            if (strActs.EndsWith(","))
            {
                strActs = strActs.Substring(0, strActs.Length - 1);
            }
            string strFilter = string.Format("from_stateid = 0 and to_stateid in ({0})", strActs);
            lstRet = BaseClsOper.bridadorGetOidsByExp(vCls, strFilter);
            return lstRet;
        }

        /// <summary>
        /// Dispatches on class type to the annotation or feature lookup. Any other type, or a null
        /// input, gives null.
        /// </summary>
        private IVectorCls GetDesVCls(IVectorCls vcls)
        {
            if (vcls == null)
                return null;
            if (vcls.ClsType == XClsType.XSFT_ANNCLS)
            {
                AnnotationCls annCls = vcls as AnnotationCls;
                return GetDesFormalAnnCls(annCls);
            }
            else if (vcls.ClsType == XClsType.XSFT_FEACLS)
            {
                SFeatureCls sfCls = vcls as SFeatureCls;
                return GetDesFormalSfCls(sfCls);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the IDs of all records matching strFilter in cursor order. It returns null when
        /// the class is null or the selection fails.
        /// </summary>
        private List<long> GetOIDLstByAttCon(SFeatureCls sfCls,string strFilter)
        {
            if (sfCls == null)
                return null;
            //查询left==0的FID
            QueryDef qf = new QueryDef();
            qf.Filter = strFilter;
            MapGIS.GeoDataBase.RecordSet rs = sfCls.Select(qf);

            if (rs == null)
                return null;
            List<long> lstFid = new List<long>();
            rs.MoveFirst();
            while (!(rs.IsEOF))
            {
                lstFid.Add(rs.CurrentID);
                rs.MoveNext();
            }
            return lstFid;

        }

        #endregion

        #region 生成变更层相关

        //ps:修改删除字段不影响原有图层的图形显示
        public string GenerateHistorySfCls(SFeatureCls sfCls,string strLyrName)
        {
            if (sfCls == null)
                return null;

            DataBase db = sfCls.GDataBase;

            //检查db是否存在变更层
            SFeatureCls historySFCls = null;
            string strNameChange = sfCls.ClsName + "_history";
            int nClsType = db.XClsIsExist(XClsType.XSFT_FEACLS, strNameChange);
            // XClsIsExist returns a positive class ID when the class exists. That ID is used below
            // to open the class.
            if (nClsType <= 0)
            {
                //不存在，则创建
                historySFCls = new SFeatureCls(db);
                if (historySFCls.Create(strNameChange, sfCls.GeomType, sfCls.DsID, sfCls.SrID, sfCls.Fields) <= 0)
                {
                    //创建失败，则报错
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("创建图层{0}的历史层失败", strLyrName));
                    return null;
                }
            }
            else
            {
                historySFCls = new SFeatureCls(db);
                // Opened by class ID in writable mode, so Clear and the field changes below can
                // write to it.
                historySFCls.Open(nClsType,0); //edit in 2018 07 05 原因：读取模式 设置成可写
                //edit in 2018-06-11原因:提示覆盖信息,当批量设置覆盖了___alter图层时不再提示,只保留一次提示---the begin
                string strmess = string.Format("图层{0}已存在历史层,是否覆盖重新生成历史层", strLyrName);
                // The dialog is shown only until "apply to all" is checked. After that the last
                // answer, held in the static FrmIfExist.bCover, decides on its own.
                if (!bApplyToAll)
                {
                    FrmIfExist fr = new FrmIfExist(strmess, bApplyToAll);
                    fr.ShowDialog();
                    this.bApplyToAll = fr.checkEditApplyToAll.Checked;
                }
                if (FrmIfExist.bCover)
                {
                    // Overwriting means removing every feature of the existing history class. New
                    // history is not copied in here.
                    historySFCls.Clear();
                }

                //edit in 2018-06-11---the end
            }
            string strUrl = historySFCls.URL;

            //finally 修改变更层的FromFld和ToFld
            AlterCommonOper.ModifyFromAndToFld(historySFCls);
            historySFCls.Close();
            return strUrl;
        }

        /// <summary>
        /// 生成变更层
        /// </summary>
        /// <param name="sfCls"></param>
        /// <returns></returns>
        public string GenerateAlterSfCls(SFeatureCls sfCls, string strLyrName)
        {
            if (sfCls == null)
                return null;
            //先删除存在的历史图元
            string strFilter = "FROM_STATEID > 0";
            List<long> lstDelFid = Bridador.BaseGisOper.BaseClsOper.bridadorGetOidsByExp(sfCls, strFilter);
            if (lstDelFid != null && lstDelFid.Count > 0)
            {
                DebugTool.yDebugStr("开始删除历史图元");
                foreach (long lFid in lstDelFid)
                {
                    if (sfCls.Delete(lFid) == false)
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("图层{0}删除图元{1}失败", strLyrName, lFid));
                        return null;
                    }
                }
            }


            DataBase db = sfCls.GDataBase;

            //检查db是否存在变更层
            SFeatureCls sfClsChange = null;
            string strNameChange = sfCls.ClsName + "_alter";
            int nClsType = db.XClsIsExist(XClsType.XSFT_FEACLS, strNameChange);
            if (nClsType <= 0)
            {
                //不存在，则创建
                sfClsChange = new SFeatureCls(db);
                if (sfClsChange.Create(strNameChange, sfCls.GeomType, sfCls.DsID, sfCls.SrID, sfCls.Fields) <= 0)
                {
                    //创建失败，则报错
                    DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("创建图层{0}的变更层失败", strLyrName));
                    return null;
                }
                //因为新建的变更层是空层。拷贝之前的数据
                Bridador.BaseGisOper.BaseClsOper.bridadorClsCopy(sfClsChange, sfCls,null,true,true);
            }
            else
            {
                sfClsChange = new SFeatureCls(db);
                sfClsChange.Open(nClsType,0); //edit in 2018 07 05 原因：读取模式 设置成可写
                //edit in 2018-06-11原因:提示覆盖信息,当批量设置覆盖了___alter图层时不再提示,只保留一次提示---the begin
                string strmess = string.Format("图层{0}已存在变更层,是否覆盖重新生成层", strLyrName);
                if (!bApplyToAll)
                {
                    FrmIfExist fr = new FrmIfExist(strmess, bApplyToAll);
                    fr.ShowDialog();
                    this.bApplyToAll = fr.checkEditApplyToAll.Checked;
                }
                // When overwriting is chosen, the features of sfCls are copied into the existing
                // change class. A failed copy returns null.
                if (FrmIfExist.bCover)
                {
                    if (BaseClsOper.bridadorClsCopy(sfClsChange, sfCls, null, true, true) == false)
                    {
                        DebugTool.yDebugStr("拷贝图层失败");
                        return null;
                    }    
                }
                //edit in 2018-06-11---the end
            }
            string strUrl = sfClsChange.URL;

            //finally 修改变更层的FromFld和ToFld
            AlterCommonOper.ModifyFromAndToFld(sfClsChange);
            sfClsChange.Close();

            //2017-4-24 删除字段
            string strError = "";
            // FROM_STATEID, TO_STATEID and PRJ_LOCK are dropped from the source class only after
            // the change class is built and closed. Each failure adds that field's name to a
            // comma-separated list.
            if (!Bridador.BaseGisOper.BaseFldOper.bridadorDelFld(sfCls, "FROM_STATEID", false))
            {
                if (strError != "")
                    strError += ",";
                strError += "FROM_STATEID";
            }
            if (!Bridador.BaseGisOper.BaseFldOper.bridadorDelFld(sfCls, "TO_STATEID", false) )
            {
                if (strError != "")
                    strError += ",";
                strError += "TO_STATEID";
            }
            if (!Bridador.BaseGisOper.BaseFldOper.bridadorDelFld(sfCls, "PRJ_LOCK", false) )
            {
                if (strError != "")
                    strError += ",";
                strError += "PRJ_LOCK";
            }

            // This message is logged in every case. When all three drops succeed the field list is
            // empty.
            DebugTool.yDebugStr(string.Format("正式层删除字段{0}失败", strError));
            return strUrl;
        }

        /// <summary>
        /// 根据MapLayer图层 生成以_alter为后辍的 历史图元层或者标注层
        /// </summary>
        /// <param name="mapLyr"></param>
        public bool GenerateAlterLyr(MapGIS.GeoMap.MapLayer mapLyr)
        {
            if (mapLyr == null)
                return false;
            if (mapLyr.Type == LayerType.VectorLayer)
            {
                SFeatureCls sfCls = mapLyr.GetData() as SFeatureCls;
                if (sfCls == null)
                    return false;
                // The history class is built only when the alter class succeeds, because
                // GenerateAlterSfCls returns null on failure.
                string strURL = GenerateAlterSfCls(sfCls, mapLyr.Name);
                if (strURL != null)
                {
                    GenerateHistorySfCls(sfCls, mapLyr.Name);
                    return true;
                }
                else
                {
                    return false;
                }


            }
            else if (mapLyr.Type == LayerType.AnnotationLayer)
            {
                AnnotationCls annCls = mapLyr.GetData() as AnnotationCls;
                string strURL = GenerateAlterAnnCls(annCls, mapLyr.Name);
                if (strURL == null)
                    return false;
                GenerateHistoryAnnCls(annCls, mapLyr.Name);
                return true;
            }
            else
                return false;
        }


        #endregion
        /// <summary>
        /// Server-side commit. The keys of dicURL are change-class URLs and the values go to the
        /// legend lookup. It returns false with strError set on failure, and returns true both on
        /// success and when the project is already marked as committed.
        /// </summary>
        public bool bs_AlterToFormal(long lPrjID, Dictionary<string, string> dicURL, List<string> listActID, out string strError)
        {
            strError = "";
            if (dicURL.Count == 0)
            {
                strError = "变更图层获取失败!";
                return false;            
            }
            if (listActID.Count == 0)
            {
                strError = "空项目!";
                return false;
            }
            // Act IDs that don't parse as numbers are dropped. The rest are joined with commas
            // into the IN lists of both filters.
            List<string> lstSafeActID = new List<string>();
            foreach (string strAct in listActID)
            {
                long lAct;
                if (long.TryParse(strAct, out lAct))
                    lstSafeActID.Add(lAct.ToString());
            }
            string strActID = string.Join(",", lstSafeActID);
           
            Dictionary<string, IVectorCls> dicSfcls = new Dictionary<string, IVectorCls>();
            Dictionary<string, List<long>> dicDelFIDs = new Dictionary<string, List<long>>();
            Dictionary<string, List<long>> dicAddFIDs = new Dictionary<string, List<long>>();
            // Keys whose URL is neither a feature class ("/sfcls/") nor an annotation class
            // ("/acls/"), or that fail to open, are skipped and take no further part.
            foreach (string strKey in dicURL.Keys)//打开变更层
            {
                IVectorCls sfcls = null;

                if (strKey.Contains("/sfcls/"))
                {
                    sfcls = new SFeatureCls();
                }

                else if (strKey.Contains("/acls/"))
                {
                    sfcls = new AnnotationCls();
                }

                else
                    continue;
                if (!sfcls.Open(strKey))
                    continue;
                //删除图元
                string strFilter = string.Format("from_stateid in ({0}) and to_stateid not in ({0})", strActID);
                List<long> lstDelID = Bridador.BaseGisOper.BaseClsOper.bridadorGetOidsByExp(sfcls, strFilter);
                //增加图元
                 strFilter = string.Format("from_stateid = 0 and to_stateid in ({0})", strActID);
                List<long> lstAddID = Bridador.BaseGisOper.BaseClsOper.bridadorGetOidsByExp(sfcls, strFilter);
                //放入图层中
               
                dicSfcls.Add(strKey, sfcls);
                dicDelFIDs.Add(strKey, lstDelID);
                dicAddFIDs.Add(strKey, lstAddID);
            }
            //*****删除的图元超过阈值设置不入库*****
            long  delMax =1000;
            string cfgValue = null;
            string strConnStr = AlterCommonOper.GetOfficeConnStr();
            CBaseOleDb cDbOleDb = new CBaseOleDb("BDC_CONFIG", strConnStr);
            if (cDbOleDb != null && cDbOleDb.IsExitTab("BDC_CONFIG"))
            {
                long lcfg = 0;
                string strSql = "select 参数值 from BDC_CONFIG where 参数描述='矢量图元删除阈值'";
                System.Data.DataRow[] myRows = cDbOleDb.GetDataRow(strSql);
                if (myRows != null && myRows.Length != 0)
                {
                    if (myRows[0]["参数值"] != null )
                    {
                        cfgValue=myRows[0]["参数值"].ToString();
                        if (!string.IsNullOrEmpty(cfgValue)&&long.TryParse(cfgValue, out lcfg) && lcfg>0)
                        {
                            delMax = lcfg;
                        } 
                    }
                }
            }
            cDbOleDb.Close();
            // If any single layer exceeds the limit, nothing is committed. The opened change
            // classes are closed and false is returned.
            foreach (KeyValuePair<string, List<long>> kp in dicDelFIDs)
            {
                if (kp.Value.Count > delMax)
                {
                    strError = "删除图元超出阈值设置！";
                    ReleaseSfcls(dicSfcls);
                    return false;
                }
            }
            //*****给历史图元赋值，使其图元变化*****
            
            foreach (KeyValuePair<string, IVectorCls> kp in dicSfcls)//将几何信息的pagid赋值为发证图面状态
            {
                IVectorCls sfcls = kp.Value;
                // Layers without the issue-status field are skipped, and they also skip the legend
                // recolouring below.
                MapGIS.GeoObjects.Att.Field fld= sfcls.Fields.GetItem(FN_ZD_MG.strFzzt);
                if(fld==null)
                {
                    Bridador.BaseOper.DebugTool.yDebugStr(string.Format("不存在'{0}'字段，不用设置其值",FN_ZD_MG.strFzzt));
                    continue;
                }
                QueryDef queryDef = new QueryDef();
                queryDef.CursorType = SetCursorType.UpdateCursor;
                // Every feature locked by this project gets the issue-status field set to "1"
                // through an update cursor.
                queryDef.Filter = string.Format("PRJ_LOCK={0}", lPrjID);
                RecordSet recordSet = sfcls.Select(queryDef);
                if (recordSet!= null && recordSet.Count > 0)
                {
                    recordSet.MoveFirst();
                    while (!recordSet.IsEOF)
                    {
                        MapGIS.GeoObjects.Att.Record attRcd = recordSet.Att;
                        attRcd.SetFldFromStr(FN_ZD_MG.strFzzt, "1");
                        sfcls.UpdateAtt(recordSet.CurrentID, attRcd);
                        recordSet.MoveNext();
                    }
                }
                string strColorProj = null;
                string strLegendFilePath = null;
                // The layer's legend file and colour scheme are looked up by the value stored for
                // this URL. When the file exists, graphic info is copied onto the class's features
                // from the legend.
                LegendCfg.GetInfoFromXml(dicURL[kp.Key], ref strColorProj, ref strLegendFilePath);
                long iRet = 0;
                if (!string.IsNullOrEmpty(strLegendFilePath) && File.Exists(strLegendFilePath))
                {
                    BridadorLegendLayer legendLayer = new BridadorLegendLayer(strLegendFilePath);

                    iRet = legendLayer.CopyGeomInfoToVectorCls(sfcls, strColorProj, RegInfoOperType.OldRegInfo2NewLegend,false);
                }
                // A zero result, including when no legend file was found, is only logged and the
                // commit continues.
                if (!(iRet > 0))
                    Bridador.BaseOper.DebugTool.yDebugStr("设置发证状态时更新图元颜色失败");

          

            }

       
            //********更新项目状态为已入库*********
            bool bSuccess = true;
            bool bAlreadyExit = false;

            // The static lock serialises the read-then-update of PrjState across all instances in
            // the process, so two concurrent commits of the same project cannot both see state 0.
            lock (m_lockKey)
            {
                CBaseOleDb db = new CBaseOleDb();
                if (db.OpenTbl("ALTERPRJ"))
                {
                    DataRow[] dr = db.GetDataRow(string.Format("select PrjState from ALTERPRJ where PrjID={0}", lPrjID));
                    if (dr != null && dr.Length != 0)
                    {
                        string prjState = string.Format("{0}", dr[0][0]);
                        // A stored state of "1" means the project was already switched to
                        // committed, and this call then writes nothing to the formal classes.
                        if (prjState == "1")
                        {
                            bAlreadyExit = true;
                        }
                    }

                    // If ALTERPRJ cannot be opened, bSuccess stays true and bAlreadyExit false, so
                    // the commit continues.
                    if (!bAlreadyExit)
                        bSuccess = db.ExecSql(string.Format("update ALTERPRJ set PrjState=1 where PrjID={0}", lPrjID));
                }
                db.Close();
            }

            if (!bSuccess)
            {
                strError = "更新项目变更状态失败！";
                ReleaseSfcls(dicSfcls);
                return false;
            }

            if (bAlreadyExit)
            {
                strError = "不动产涉及项目当前正在提交过程中！";
                ReleaseSfcls(dicSfcls);
                return true;
               
            }

            //********将几何对象入到到正式层并释放*********
            foreach (KeyValuePair<string, IVectorCls> kp in dicSfcls)
            {
                // The change class and its FID lists are looked up by this same URL key.
                IVectorCls sfclsAlias = dicSfcls[kp.Key];
                // Removing the last six characters strips "_alter" from the change URL to get the
                // formal URL.
                string strKey = kp.Key.Remove(kp.Key.Length - 6);
                IVectorCls sfcls = null;

                //判断类型
                if (sfclsAlias.ClsType == XClsType.XSFT_FEACLS)
                {
                    sfcls = new SFeatureCls();
                }
                else if (sfclsAlias.ClsType == XClsType.XSFT_ANNCLS)
                {
                    sfcls = new AnnotationCls();
                }
                else
                    continue;

                if (sfcls.Open(strKey))
                {
                    // The FIDs from the change class are passed to Delete on the formal class as
                    // they are, with no geometry matching as in DoAlterPrj2Formal.
                    foreach (long delFID in dicDelFIDs[kp.Key])
                        sfcls.Delete(delFID);


                    foreach (long addFID in dicAddFIDs[kp.Key])
                    {
                        MapGIS.GeoObjects.Att.Record attRcd = null;
                        MapGIS.GeoObjects.Geometry.IGeometry geom = null;
                        GeomInfo geomInfo = null;
                        sfclsAlias.Get(addFID, out geom, out attRcd, out geomInfo);
                        sfcls.Append(geom, attRcd, geomInfo);
                    }
                    // The formal class is closed here. The change class stays open in dicSfcls
                    // until ReleaseSfcls runs.
                    sfcls.Close();
                }
                #region update the prjlock to 0
                // Every feature locked by this project in the change class gets PRJ_LOCK reset to
                // 0. This runs even when the formal class failed to open.
                QueryDef queryDef = new QueryDef();
                queryDef.CursorType = SetCursorType.UpdateCursor;
                queryDef.Filter = string.Format("{0}={1}", "PRJ_LOCK", lPrjID);
                RecordSet recordSet =sfclsAlias.Select(queryDef);
                if (recordSet != null && recordSet.Count > 0)
                {
                    recordSet.MoveFirst();
                    while (!recordSet.IsEOF)
                    {
                        MapGIS.GeoObjects.Att.Record attRcd = recordSet.Att;
                        attRcd.SetFldFromStr("PRJ_LOCK", "0");
                        sfclsAlias.UpdateAtt(recordSet.CurrentID, attRcd);
                        recordSet.MoveNext();
                    }
                }
                #endregion
            }
            // Closes every change class that was opened, and the success message is set last.
            ReleaseSfcls(dicSfcls);
            strError = "提交成功";
            return true;
        }
        /// <summary>
        /// Closes every class opened for the commit. This is used on each return after the
        /// layers are opened.
        /// </summary>
        public void ReleaseSfcls(Dictionary<string, IVectorCls> dicSfcls)
        {
            // Only the change classes in the dictionary are closed. Formal classes opened during
            // the commit are closed where they are used.
            foreach (KeyValuePair<string, IVectorCls> kp in dicSfcls)
                kp.Value.Close();
        }

        /// <summary>
        /// Static, so the PrjState check-and-set in bs_AlterToFormal is serialised across every
        /// instance of the class.
        /// </summary>
        private static Object m_lockKey = new Object();
    }
}
