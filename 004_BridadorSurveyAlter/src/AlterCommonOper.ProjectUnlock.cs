/*
 * Finds the projects that lock parcels or other features, promotes them to formal data, releases
 * their locks, and collects the layers and object IDs that a project touched. Parcel review looks
 * up to four "_alter" feature classes in the layer registration table, reads PRJ_LOCK from
 * matching features and passes each distinct project to Alter2Formal. The map-based lookups skip
 * layers whose "visible" property is "false" and group matching object IDs by layer name. Project
 * layer entries from GetPrjLyrLst are "classify info;layer name" pairs resolved to URLs. Two OleDb
 * queries on ALTERPRJ count projects in state 2 for the current subject and read a project name.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using Bridador.BaseAlter;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using DataTable = System.Data.DataTable;

namespace Bridador.SurveyAlter
{
    public partial class AlterCommonOper
    {
        /// <summary>
        /// Promotes to formal data each project that locks a parcel listed in the comma-separated
        /// strDJH. It returns an empty string when every project goes through without a message.
        /// Otherwise it returns an error message, or the promotion results joined with newlines.
        /// Layers come open from GetSFClsZDLstByCalInfo and are closed inside the search loop, so
        /// nothing stays open once promotion starts.
        /// </summary>
        public static string DoAlterPrjForBS(string strSubName, string strRegionCode, string strYear, string strScale, string strDJH, AlterManageObj alterManageObj)
        {
            // Every argument is required, and this check runs before any layer is opened. For
            // example, passing an empty year returns the message at once.
            if (string.IsNullOrEmpty(strSubName) || string.IsNullOrEmpty(strRegionCode) || string.IsNullOrEmpty(strYear) || string.IsNullOrEmpty(strScale) || string.IsNullOrEmpty(strDJH) || alterManageObj==null)
                return "没有传专题,辖区,年度,比例尺,地籍号";
            string[] strDJHs = strDJH.Split(',');
            if (strDJHs == null || strDJHs.Length == 0)
                return "地籍号集合解析失败";
            List<SFeatureCls> lstSF = GetSFClsZDLstByCalInfo(strSubName, strRegionCode, strYear, strScale);
            if (lstSF == null || lstSF.Count <= 0)
                return "图层入库表中未找到宗地层";
            string strExp = "";
            string strInFilter = "";
            foreach (string s in strDJHs)
            {
                // Doubling single quotes keeps a parcel number inside its SQL literal. With no
                // wildcard, "like" acts as an equality test unless the number itself contains % or
                // _.
                strInFilter += string.Format("地籍号 like '{0}' or ", s.Replace("'", "''"));
            }
            if (string.IsNullOrWhiteSpace(strInFilter))
                return "查询条件组合失败";
            // Substring drops the trailing " or " (four characters). For example, "A1,B2" becomes
            // "from_stateid = 0 and (地籍号 like 'A1' or 地籍号 like 'B2')".
            strExp = string.Format("{0} and ({1})", "from_stateid = 0", strInFilter.Substring(0, strInFilter.Length - 4));
            QueryDef qef = new QueryDef();
            qef.CursorType = SetCursorType.CURSOR_UPDATETABLE;
            qef.Filter = strExp;
            int iCount = 0;
            List<long> lstPrjID = new List<long>();
            List<long> lstSelOID = new List<long>();
            foreach (SFeatureCls feaCls in lstSF)
            {
                RecordSet recordSet = feaCls.Select(qef);
                if (recordSet == null || recordSet.Count <= 0)
                {
                    if (feaCls.HasOpen())
                    {
                        feaCls.Close();
                    }
                    continue;
                }
                // iCount counts the layers that have at least one match. This lets the method
                // report "no parcel found" separately from "parcel found but not locked".
                ++iCount;
                MapGIS.GeoObjects.Att.Record rd = null;
                object obj = null;
                long lPrjID = 0;
                recordSet.MoveFirst();
                while (!recordSet.IsBOF&&!recordSet.IsEOF)
                {
                    rd = recordSet.Att;
                    if (rd != null)
                    {
                        obj = rd.get_FldVal("PRJ_LOCK");
                        if (obj != null)
                        {
                            lPrjID = Convert.ToInt64(obj);
                            // A PRJ_LOCK of 0 or less is treated as unlocked, which matches the 0
                            // that the unlock methods write. The Contains check promotes a project
                            // once, even when it locks several parcels or parcels in several
                            // layers.
                            if (lPrjID > 0 && !lstPrjID.Contains(lPrjID))
                            {
                                lstPrjID.Add(lPrjID);
                            }
                        }
                    }
                    recordSet.MoveNext();
                }
                // These classes were opened by GetSFClsZDLstByCalInfo and are closed here; a layer
                // skipped by the continue above is closed before it.
                if (feaCls.HasOpen())
                {
                    feaCls.Close();
                }
            }
            if (iCount <= 0)
            {
                return string.Format("没有找到地籍号【{0}】对应的宗地", strDJH);
            }
            // Parcels exist, but none of them carries a positive PRJ_LOCK, so there is nothing to
            // promote.
            if (lstPrjID.Count <= 0)
            {
                return string.Format("地籍号【{0}】对应的宗地没有进行变更，不予审核", strDJH);
            }
            string strLog = "";
            string strResult = "";
            Alter2Formal formaler = new Alter2Formal();
            // These are the same classification keys used to find the parcel layers, without the
            // layer label key.
            Dictionary<string,string> dicCalInfo = new Dictionary<string, string>();
            dicCalInfo.Add("专题", strSubName);
            dicCalInfo.Add("行政区划代码", strRegionCode);
            dicCalInfo.Add("年度", strYear);
            dicCalInfo.Add("比例尺",strScale);
            formaler.SetCalInfo(dicCalInfo);
            // Each project is promoted in the order it was first found. A non-empty result is
            // logged, and the loop still goes on to the next project.
            foreach (long lPrjID in lstPrjID)
            {
                AlterPrj prj = GetPrjInfoByPrjID(lPrjID);
                strResult = formaler.DoAlterPrj2Formal(prj, alterManageObj, true);
                if (!string.IsNullOrEmpty(strResult))
                    strLog += strResult + "\n";
            }
            return strLog;
        }

        /// <summary>
        /// 根据动作ID获取工程ID集合
        /// </summary>
        /// <param name="lstActIDN"></param>
        /// <returns></returns>
        static List<long> GetPrjIDLstByActIDs(List<int> lstActIDN)
        {
            // On null or empty input this returns null. If the query finds no rows, it returns an
            // empty list instead.
            List<long> lstPrjID = new List<long>();
            if (lstActIDN == null || lstActIDN.Count <= 0)
                return null;
            string strActIDs = "";
            foreach (int act in lstActIDN)
            {
                // IDs are integers, so they are joined without quotes. Acts 3, 5 and 7 give
                // "3,5,7" once the trailing comma is trimmed.
                strActIDs += string.Concat(act, ",");
            }
            strActIDs = strActIDs.TrimEnd(',');
            // For example: "select distinct PrjID from ALTERACT where ActID in (3,5,7)". DISTINCT
            // stops a project from being listed once for each of its acts.
            string strSql = string.Format("select distinct {0} from {1} where {2} in ({3})", "PrjID", "ALTERACT", "ActID", strActIDs);
            CBaseOleDb bo = new CBaseOleDb();
            System.Data.DataSet ds = bo.GetDataSetBySql(strSql);

            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                int iCount = ds.Tables[0].Rows.Count;
                int iIndex = 0;
                while (iIndex < iCount)
                {
                    // Column 0 is PrjID. Each value is converted to long in row order.
                    long lPrj = Convert.ToInt64(ds.Tables[0].Rows[iIndex][0]);
                    lstPrjID.Add(lPrj);
                    ++iIndex;
                }
            }
            return lstPrjID;
        }

        /// <summary>
        /// Tries four layer labels in a fixed order: 宗地, 农村权属层, 地下宗地, 地上宗地. For each label it takes
        /// the first registered URL, adds "_alter" and opens that class. A class is returned only
        /// if it has features and has both the 地籍号 and PRJ_LOCK fields. The classes in the returned
        /// list are open, and the caller must close them.
        /// </summary>
        static List<SFeatureCls> GetSFClsZDLstByCalInfo(string strSubName, string strRegionCode, string strYear, string strScale)
        {
            List<SFeatureCls> lstSFZD = new List<SFeatureCls>();
            SFeatureCls sfZD = new SFeatureCls();
            SFeatureCls sfCZ = new SFeatureCls();
            SFeatureCls sfDerZD = new SFeatureCls();
            SFeatureCls sfOutZD = new SFeatureCls();
            List<string> urlLst = new List<string>();
            string url = "";
            Dictionary<string, string> dicCalInfo = new Dictionary<string, string>();
            dicCalInfo.Add("专题", strSubName);
            dicCalInfo.Add("行政区划代码", strRegionCode);
            dicCalInfo.Add("年度", strYear);
            dicCalInfo.Add("比例尺",strScale);
            dicCalInfo.Add("图层简称标注", "");
            // One dictionary is reused for all four lookups. Only the layer label value changes
            // between calls to GetURLsByClassifyInfoEx.
            dicCalInfo["图层简称标注"] = "宗地";
            urlLst = CDBLayer.GetURLsByClassifyInfoEx(strSubName, dicCalInfo);
            if (urlLst!=null&&urlLst.Count>0)
            {
                // When several URLs are registered for a label, only the first one is used. The
                // suffix selects the alter copy of that layer.
                url = urlLst[0] + "_alter";
                if (sfZD.Open(url))
                {
                    MapGIS.GeoObjects.Att.Fields fs = sfZD.Fields;
                    if (sfZD.Count > 0 && fs != null && fs.GetItem("地籍号") != null && fs.GetItem("PRJ_LOCK") != null)
                    {
                        lstSFZD.Add(sfZD);
                    }
                }
            }
            dicCalInfo["图层简称标注"] = "农村权属层";
            urlLst = CDBLayer.GetURLsByClassifyInfoEx(strSubName, dicCalInfo);
            if (urlLst != null && urlLst.Count > 0)
            {
                url = urlLst[0] + "_alter";
                if (sfCZ.Open(url))
                {
                    MapGIS.GeoObjects.Att.Fields fs = sfCZ.Fields;
                    if (sfCZ.Count > 0 && fs != null && fs.GetItem("地籍号") != null && fs.GetItem("PRJ_LOCK") != null)
                    {
                        lstSFZD.Add(sfCZ);
                    }
                }
            }
            dicCalInfo["图层简称标注"] = "地下宗地";
            urlLst = CDBLayer.GetURLsByClassifyInfoEx(strSubName, dicCalInfo);
            if (urlLst != null && urlLst.Count > 0)
            {
                url = urlLst[0] + "_alter";
                if (sfDerZD.Open(url))
                {
                    MapGIS.GeoObjects.Att.Fields fs = sfDerZD.Fields;
                    if (sfDerZD.Count > 0 && fs != null && fs.GetItem("地籍号") != null && fs.GetItem("PRJ_LOCK") != null)
                    {
                        lstSFZD.Add(sfDerZD);
                    }
                }
            }
            dicCalInfo["图层简称标注"] = "地上宗地";
            urlLst = CDBLayer.GetURLsByClassifyInfoEx(strSubName, dicCalInfo);
            if (urlLst != null && urlLst.Count > 0)
            {
                url = urlLst[0] + "_alter";
                if (sfOutZD.Open(url))
                {
                    MapGIS.GeoObjects.Att.Fields fs = sfOutZD.Fields;
                    if (sfOutZD.Count > 0 && fs != null && fs.GetItem("地籍号") != null && fs.GetItem("PRJ_LOCK") != null)
                    {
                        lstSFZD.Add(sfOutZD);
                    }
                }
            }
            return lstSFZD;
        }

        /// <summary>
        /// Writes PRJ_LOCK "0" on every feature in the given layers that holds lPrjID, updating
        /// each record through its cursor ID. SetLyrExpress is then called on each vector layer
        /// with "from_stateid = 0", whether or not it had matches. It returns false only for a
        /// non-positive ID or an empty layer list, so true does not mean that anything was
        /// unlocked.
        /// </summary>
        public static bool UnLockCurPrj(long lPrjID, List<MapGIS.GeoMap.MapLayer> lstMapLayers)
        {
            if (lPrjID <= 0 || lstMapLayers == null || lstMapLayers.Count <= 0)
                return false;
            IVectorCls vCls = null;
            QueryDef qef = new QueryDef();
            qef.CursorType = SetCursorType.CURSOR_UPDATETABLE;
            // For example, project 42 gives the filter "PRJ_LOCK=42".
            qef.Filter = string.Format("{0}={1}", "PRJ_LOCK", lPrjID);
            RecordSet recordSet = null;
            MapGIS.GeoObjects.Att.Record rd = null;
            foreach (MapLayer map in lstMapLayers)
            {
                vCls = map.GetData() as IVectorCls;
                if (vCls == null)
                {
                    continue;
                }

                recordSet = vCls.Select(qef);
                if (recordSet == null || recordSet.Count <= 0)
                {
                    // A layer with no locked features still gets the same filter as the unlocked
                    // layers.
                    SetLyrExpress(map, "from_stateid = 0");
                    continue;
                }
                recordSet.MoveFirst();
                while (!recordSet.IsBOF && !recordSet.IsEOF)
                {
                    rd = recordSet.Att;
                    if(rd!=null)
                    {
                        rd.SetFldFromStr("PRJ_LOCK","0");
                        // Without UpdateAtt, the changed field would stay in the in-memory record
                        // and would not be written back to the class.
                        vCls.UpdateAtt(recordSet.CurrentID,rd);
                    }
                    recordSet.MoveNext();
                }
                SetLyrExpress(map, "from_stateid = 0");
            }
            return true;
        }

        /// <summary>
        /// For each visible map layer, collects the object IDs of features whose FROM_STATEID or
        /// TO_STATEID equals any act's lActID. The IDs are keyed by layer name. It returns null
        /// when the map has no layers or none are visible. Layers with no matches get no dictionary
        /// entry.
        /// </summary>
        public static Dictionary<string, List<long>> GetLockLyrAndOIDsByActs(List<AlterAct> lstAct)
        {
            Dictionary<string, List<long>> dicLyrOIDs = new Dictionary<string, List<long>>();
            List<MapGIS.GeoMap.MapLayer> lstMapLayersALL = new List<MapLayer>();
            List<MapGIS.GeoMap.MapLayer> lstMapLayers = new List<MapLayer>();
            Map curMap = BaseGlobalOper.bridadorGetCurMap(null);
            BaseMapOper.bridadorMapGetAllLayer(curMap, ref lstMapLayersALL);
            if (lstMapLayersALL == null || lstMapLayersALL.Count <= 0)
                return null;
            string strVisible = "";
            foreach (MapGIS.GeoMap.MapLayer map in lstMapLayersALL)
            {
                strVisible = map.GetPropertyEx("visible");
                // The comparison ignores case. Any value other than "false" keeps the layer,
                // including an empty or missing property.
                if (string.Compare(strVisible, "false", true) == 0)
                    continue;
                lstMapLayers.Add(map);
            }
            if (lstMapLayers.Count <= 0)
                return null;
            // The " 1=2 " seed lets every act be added with a leading "or". If lstAct is empty,
            // the filter matches nothing and the method returns an empty dictionary.
            string strFilter = " 1=2 ";
            foreach (AlterAct act in lstAct)
            {
                strFilter += " or ";
                // For acts 7 and 9, the filter becomes " 1=2  or  (FROM_STATEID=7 or TO_STATEID=7)
                // or  (FROM_STATEID=9 or TO_STATEID=9) ".
                strFilter += string.Format(" ({0}={2} or {1}={2}) ", "FROM_STATEID", "TO_STATEID", act.lActID);
            }
            IVectorCls vCls = null;
            QueryDef qef = new QueryDef();
            qef.CursorType = SetCursorType.CURSOR_UPDATETABLE;
            qef.Filter = strFilter;
            RecordSet recordSet = null;
            string strLyrName = "";
            List<long> lstOIDs = null;
            foreach (MapLayer map in lstMapLayers)
            {
                strLyrName = map.Name;
                vCls = map.GetData() as IVectorCls;
                if (vCls == null)
                {
                    continue;
                }
                recordSet = vCls.Select(qef);
                if (recordSet == null || recordSet.Count <= 0)
                {
                    continue;
                }
                recordSet.MoveFirst();
                while (!recordSet.IsBOF && !recordSet.IsEOF)
                {
                    long lOID = recordSet.CurrentID;
                    // Layers that share a Name are merged into one list under that name.
                    if (dicLyrOIDs.TryGetValue(strLyrName, out lstOIDs))
                    {
                        lstOIDs.Add(lOID);
                    }
                    else
                    {
                        lstOIDs = new List<long>();
                        lstOIDs.Add(lOID);
                        dicLyrOIDs.Add(strLyrName, lstOIDs);
                    }
                    recordSet.MoveNext();
                }
            }
            return dicLyrOIDs;
        }

        /// <summary>
        /// 根据工程ID获取图层名称和对应的ID集合
        /// </summary>
        /// <param name="lPrjID"></param>
        /// <returns></returns>
        public static Dictionary<string, List<long>> GetRelatedIdsByPrjID(long lPrjID)
        {
            Dictionary<string, List<long>> dicLyrOIDs = new Dictionary<string, List<long>>();
            List<MapGIS.GeoMap.MapLayer> lstMapLayersALL = new List<MapLayer>();
            List<MapGIS.GeoMap.MapLayer> lstMapLayers = new List<MapLayer>();
            Map curMap = BaseGlobalOper.bridadorGetCurMap(null);
            BaseMapOper.bridadorMapGetAllLayer(curMap,ref lstMapLayersALL);
            if (lstMapLayersALL == null || lstMapLayersALL.Count <= 0)
                return null;
            string strVisible = "";
            foreach (MapGIS.GeoMap.MapLayer map in lstMapLayersALL)
            {
                strVisible = map.GetPropertyEx("visible");
                if (string.Compare(strVisible, "false", true) == 0)
                    continue;
                lstMapLayers.Add(map);
            }
            if (lstMapLayers.Count <= 0)
                return null;
            IVectorCls vCls = null;
            QueryDef qef = new QueryDef();
            qef.CursorType = SetCursorType.CURSOR_UPDATETABLE;
            // The ID is formatted as a plain number, for example "PRJ_LOCK=42".
            qef.Filter = string.Format("{0}={1}", "PRJ_LOCK", lPrjID);
            RecordSet recordSet = null;
            string strLyrName = "";
            List<long> lstOIDs = null;
            foreach (MapLayer map in lstMapLayers)
            {
                strLyrName = map.Name;
                vCls = map.GetData() as IVectorCls;
                if (vCls == null)
                {
                    continue;
                }
                recordSet = vCls.Select(qef);
                if (recordSet == null || recordSet.Count <= 0)
                {
                    continue;
                }
                recordSet.MoveFirst();
                while (!recordSet.IsBOF && !recordSet.IsEOF)
                {
                    long lOID = recordSet.CurrentID;
                    if (dicLyrOIDs.TryGetValue(strLyrName, out lstOIDs))
                    {
                        lstOIDs.Add(lOID);
                    }
                    else
                    {
                        lstOIDs = new List<long>();
                        lstOIDs.Add(lOID);
                        dicLyrOIDs.Add(strLyrName, lstOIDs);
                    }
                    recordSet.MoveNext();
                }
            }
            return dicLyrOIDs;
        }

        /// <summary>
        /// 解锁离线包历史导出范围
        /// </summary>
        /// <param name="lPrjID"></param>
        /// <returns></returns>
        public static bool UnLockHisRangeForOffLin(long lPrjID, Dictionary<string, string> dicCalInfo, bool bBS = false)
        {
            SFeatureCls sfCls = null;
            string strFilter;
            QueryDef qef;
            RecordSet recordSet;
            MapGIS.GeoObjects.Att.Record rd;
            if (bBS)
            {
                if (dicCalInfo == null || dicCalInfo.Count <=0)
                {
                    DebugTool.yDebugStr("在图层入库表中查找历史导出范围图层，传入的分类信息为空");
                    return false;
                }
                // This writes the layer label into the caller's dictionary, and the caller sees
                // the change after the call returns.
                dicCalInfo["图层简称标注"] = "历史导出范围";
                string strSubName = "";
                // The subject name is read from the same dictionary the caller passed in. A
                // missing 专题 key fails here with a debug message.
                dicCalInfo.TryGetValue("专题", out strSubName);
                if (string.IsNullOrEmpty(strSubName))
                {
                    DebugTool.yDebugStr("在图层入库表中查找历史导出范围图层，获取专题失败");
                    return false;
                }
                string strURL = "";
                List<string> urlLst = CDBLayer.GetURLsByClassifyInfoEx(strSubName, dicCalInfo);
                if (urlLst == null || urlLst.Count <= 0)
                {
                    DebugTool.yDebugStr("在图层入库表中查找历史导出范围图层，获取图层失败");
                    return false;
                }
                strURL = urlLst[0] + "_alter";
                SFeatureCls tCls = new SFeatureCls();
                if (!tCls.Open(strURL))
                {
                    DebugTool.yDebugStr("打开历史导出范围图层失败");
                    return false;
                }
                sfCls = tCls;
            }
            else
            {
                Map curMap = BaseGlobalOper.bridadorGetCurMap(null);
                if (curMap == null)
                {
                    return false;
                }
                MapLayer lyr = BaseMapOper.bridadorMapGetLayer(curMap, "历史导出范围", true);
                if (lyr == null)
                {
                    return true;
                }
                sfCls = lyr.GetData() as SFeatureCls;
            }
            if (sfCls == null)
            {
                return false;
            }
            // The ID is compared as text. For example, project 42 gives "项目ID like '42'".
            strFilter = string.Format("项目ID like '{0}'", lPrjID);
            qef = new QueryDef();
            qef.CursorType = SetCursorType.CURSOR_UPDATETABLE;
            qef.Filter = strFilter;
            recordSet = sfCls.Select(qef);
            if (recordSet == null || recordSet.Count <= 0)
            {
                DebugTool.yDebugStr("没有找到对应的范围，解锁失败");
                return false;
            }
            rd = null;
            recordSet.MoveFirst();
            while (!recordSet.IsBOF && !recordSet.IsEOF)
            {
                rd = recordSet.Att;
                if (rd != null)
                {
                    // Unlike UnLockCurPrj, the field is set with the integer 0 instead of the
                    // string "0".
                    rd.set_FldVal("PRJ_LOCK", 0);
                    sfCls.UpdateAtt(recordSet.CurrentID, rd);
                }
                recordSet.MoveNext();
            }
            if (bBS && sfCls.HasOpen())
            {
                sfCls.Close();
            }
            return true;
        }

        /// <summary>
        /// 获取一个工程的所有的被操作过的图层
        /// </summary>
        /// <param name="lPrjID"></param>
        /// <returns></returns>
        public static List<IVectorCls> GetAlteredVClsLstByPrjID(long lPrjID)
        {
            if(lPrjID<=0)
                return null;
            List<IVectorCls> lstRet = new List<IVectorCls>();
            List<string> lstPrjLyr = GetPrjLyrLst(lPrjID);
            if(lstPrjLyr==null)
                return null;
            List<MapLayer> lstLyrs = new List <MapLayer>();
            foreach (string lyr in lstPrjLyr)
            {
                string[] strLyrs = lyr.Split(';');
                // An entry needs exactly one ';'. For example, "info;宗地" splits into the classify
                // info and the layer name 宗地.
                if(strLyrs==null||strLyrs.Length!=2)
                    continue;
                string strClassifyInfo = strLyrs[0];
                string strLyrName = strLyrs[1];
                SFeatureCls sfCls = new SFeatureCls();
                AnnotationCls acls = new AnnotationCls();
                Dictionary<string,string> dicSubName = new Dictionary<string, string>();
                Dictionary<string,string> dicClaInfo = new Dictionary<string, string>();
                // SplitClassifyInfo fills dicSubName. Its 专题 value and its other keys form the
                // registration lookup.
                BridadorDocOperator.SplitClassifyInfo(strClassifyInfo, ref dicSubName, ref dicClaInfo);
                if(dicSubName==null||dicSubName.Count<=0)
                    continue;
                string strSubjectName="";
                dicSubName.TryGetValue("专题",out strSubjectName);
                if(string.IsNullOrEmpty(strSubjectName))
                    continue;
                // Dictionary.Add throws if dicSubName already has a 图层简称标注 key.
                dicSubName.Add("图层简称标注", strLyrName);
                string strURL = "";
                List<string> lstURL = CDBLayer.GetURLsByClassifyInfoEx(strSubjectName, dicSubName);
                if (lstURL != null && lstURL.Count > 0)
                {
                    strURL = lstURL[0];
                    if (strURL == null)
                        continue;
                    // The class type is chosen by the path segment in the URL. A URL with neither
                    // "/sfcls/" nor "/acls/" adds nothing.
                    if (strURL.Contains("/sfcls/"))
                    {
                        if (sfCls.Open(strURL))
                        {
                            lstRet.Add(sfCls);
                        }
                    }
                    else if (strURL.Contains("/acls/"))
                    {
                        if (acls.Open(strURL))
                        {
                            lstRet.Add(acls);
                        }
                    }
                }
            }
            return lstRet;
        }
        /// <summary>
        /// 获取一个工程的所有的被操作过的图层
        /// </summary>
        /// <param name="lPrjID"></param>
        /// <returns></returns>
        public static List<MapLayer> GetAlteredLyrLstByPrjIDEx(long lPrjID)
        {
            if (lPrjID <= 0)
                return null;
            List<string> lstPrjLyr = GetPrjLyrLst(lPrjID);
            if (lstPrjLyr == null)
                return null;
            List<MapLayer> lstRet = new List<MapLayer>();
            MapLayer maplyr=null;
            foreach (string lyr in lstPrjLyr)
            {
                string[] strLyrs = lyr.Split(';');
                if (strLyrs == null || strLyrs.Length != 2)
                    continue;
                string strClassifyInfo = strLyrs[0];
                string strLyrName = strLyrs[1];
                SFeatureCls sfCls = new SFeatureCls();
                AnnotationCls acls = new AnnotationCls();
                Dictionary<string, string> dicSubName = new Dictionary<string, string>();
                Dictionary<string, string> dicClaInfo = new Dictionary<string, string>();
                BridadorDocOperator.SplitClassifyInfo(strClassifyInfo, ref dicSubName, ref dicClaInfo);
                if (dicSubName == null || dicSubName.Count <= 0)
                    continue;
                string strSubjectName = "";
                dicSubName.TryGetValue("专题", out strSubjectName);
                if (string.IsNullOrEmpty(strSubjectName))
                    continue;
                dicSubName.Add("图层简称标注", strLyrName);
                string strURL = "";
                List<string> lstURL = CDBLayer.GetURLsByClassifyInfoEx(strSubjectName, dicSubName);
                if (lstURL != null && lstURL.Count > 0)
                {
                    strURL = lstURL[0]+"_alter";
                    if (strURL == null)
                        continue;
                    if (strURL.Contains("/sfcls/"))
                    {
                        if (sfCls.Open(strURL))
                        {
                            // The layer type matches the class kind, SFclsLayer for "/sfcls/" and
                            // AnnLayer for "/acls/".
                            maplyr = new VectorLayer(VectorLayerType.SFclsLayer);
                            sfCls.Close();
                            sfCls.Dispose();
                            sfCls = null;
                            maplyr.Name = strLyrName;
                            maplyr.URL = strURL;
                            maplyr.ConnectData();
                            lstRet.Add(maplyr);
                        }
                    }
                    else if (strURL.Contains("/acls/"))
                    {
                        if (acls.Open(strURL))
                        {
                            maplyr = new VectorLayer(VectorLayerType.AnnLayer);
                            acls.Close();
                            acls.Dispose();
                            acls = null;
                            maplyr.Name = strLyrName;
                            maplyr.URL = strURL;
                            maplyr.ConnectData();
                            lstRet.Add(maplyr);
                        }
                    }
                }
            }
            return lstRet;
        }

        /// <summary>
        /// Follows the same steps as GetAlteredVClsLstByPrjID, but opens the "_alter" copies. The
        /// returned classes are open, so the caller must close them.
        /// </summary>
        public static List<IVectorCls> GetAlterSfclsLstByPrjID(long lPrjID)
        {
            if (lPrjID <= 0)
                return null;
            List<string> lstPrjLyr = GetPrjLyrLst(lPrjID);
            if (lstPrjLyr == null)
                return null;
            List<IVectorCls> lstRet = new List<IVectorCls>();
            foreach (string lyr in lstPrjLyr)
            {
                string[] strLyrs = lyr.Split(';');
                if (strLyrs == null || strLyrs.Length != 2)
                    continue;
                string strClassifyInfo = strLyrs[0];
                string strLyrName = strLyrs[1];
                SFeatureCls sfCls = new SFeatureCls();
                AnnotationCls acls = new AnnotationCls();
                Dictionary<string, string> dicSubName = new Dictionary<string, string>();
                Dictionary<string, string> dicClaInfo = new Dictionary<string, string>();
                BridadorDocOperator.SplitClassifyInfo(strClassifyInfo, ref dicSubName, ref dicClaInfo);
                if (dicSubName == null || dicSubName.Count <= 0)
                    continue;
                string strSubjectName = "";
                dicSubName.TryGetValue("专题", out strSubjectName);
                if (string.IsNullOrEmpty(strSubjectName))
                    continue;
                dicSubName.Add("图层简称标注", strLyrName);
                string strURL = "";
                List<string> lstURL = CDBLayer.GetURLsByClassifyInfoEx(strSubjectName, dicSubName);
                if (lstURL != null && lstURL.Count > 0)
                {
                    strURL = lstURL[0] + "_alter";
                    if (strURL == null)
                        continue;
                    if (strURL.Contains("/sfcls/"))
                    {
                        if (sfCls.Open(strURL))
                        {
                            lstRet.Add(sfCls);
                        }
                    }
                    else if (strURL.Contains("/acls/"))
                    {
                        if (acls.Open(strURL))
                        {
                            lstRet.Add(acls);
                        }
                    }
                }
            }
            return lstRet;
        }

        /// <summary>
        /// Returns true when no ALTERPRJ row has PrjState 2 and the current subject value. It
        /// returns false when such rows exist, when no connection string is available, or when the
        /// query throws. Exceptions from the query are logged and closed over. An exception from
        /// cnn.Open is not caught and reaches the caller.
        /// </summary>
        public static bool CheckIfNoHandlingPrj()
        {
            string strSubjectVal = GetCurSubjectCalInfo();
            bool bOpen = false;
            //打开库连接
            OleDbConnection cnn = null;
            string strCnn = BaseGlobalOper.bridadorGetCurConnectionStr(null);
            if (!string.IsNullOrWhiteSpace(strCnn))
            {
                cnn = new OleDbConnection(strCnn);
                cnn.Open();
                bOpen = true;
            }
            if (cnn == null || cnn.State != System.Data.ConnectionState.Open)
            {
                return false;
            }

            string str_sql = "";
            // This builds "SELECT count(PrjID)  as prjcount FROM ALTERPRJ WHERE (PrjState = 2) and
            // (SubjectVal = ?)". The subject is bound as a parameter, and the state is fixed text.
            str_sql = string.Format("SELECT count({0})  as prjcount FROM {1} WHERE ({2} = {3}) and ({4} = ?)",
                new object[] { "PrjID", "ALTERPRJ", "PrjState", 2, "SubjectVal" });
            OleDbCommand cmd = new OleDbCommand(str_sql, cnn);
            // OleDb binds parameters by position, so the name "@SubjectVal" is not matched against
            // the "?". A null subject is sent as an empty string.
            cmd.Parameters.AddWithValue("@SubjectVal", strSubjectVal ?? "");
            OleDbDataReader tr_reader = null;
            long lPrjCount = 0;
            try
            {
                tr_reader = cmd.ExecuteReader();
                if (tr_reader.Read())
                {
                    // If the count cannot be read, lPrjCount stays 0, and the method then reports
                    // that no project is in progress.
                    if (tr_reader["prjcount"].ToString() != "")
                    {
                        lPrjCount = Convert.ToInt64(tr_reader["prjcount"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.ToString());
                if (bOpen)
                {
                    cnn.Close();
                    cnn = null;
                }
                return false;
            }
            if (bOpen)
            {
                cnn.Close();
                cnn = null;
            }
            if (lPrjCount == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Returns the PrjName of the ALTERPRJ row with this ID. It returns null for a non-positive
        /// ID, an unavailable connection, no row, an empty name, or a query exception, which is
        /// logged. The connection is closed after the query whether it succeeded or not.
        /// </summary>
        public static string GetPrjNameByPrjID(long lPrjID)
        {
            if (lPrjID <= 0)
                return null;
            string strPrjName = null;
            //打开库连接
            bool bOpen = false;
            OleDbConnection cnn = null;
            string strCnn = BaseGlobalOper.bridadorGetCurConnectionStr(null);
            if (!string.IsNullOrWhiteSpace(strCnn))
            {
                cnn = new OleDbConnection(strCnn);
                cnn.Open();
                bOpen = true;
            }
            if (cnn == null || cnn.State != System.Data.ConnectionState.Open)
            {
                return null;
            }
            string str_sql = "";
            // The ID is a long, so it is formatted straight into the SQL as a number. For example,
            // "SELECT PrjName as tPrjNameValue FROM ALTERPRJ WHERE PrjID = 42".
            str_sql = string.Format("SELECT {0} as tPrjNameValue FROM {1} WHERE {2} = {3}",
                new object[] { "PrjName", "ALTERPRJ", "PrjID", lPrjID });
            OleDbCommand cmd = new OleDbCommand(str_sql, cnn);
            OleDbDataReader tr_reader = null;
            try
            {
                tr_reader = cmd.ExecuteReader();
                if (tr_reader.Read())
                {
                    if (tr_reader["tPrjNameValue"].ToString() != "")
                    {
                        strPrjName = tr_reader["tPrjNameValue"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr(ex.ToString());
            }
            if (bOpen)
            {
                cnn.Close();
                cnn = null;
            }
            return strPrjName;
        }
    }
}
