/*
 * Static helpers for change tracking on cadastral layers, where each feature version carries a
 * FROM_STATEID and TO_STATEID action id. The largest routine finds a parcel by cadastral number,
 * collects the action ids of every feature touching it, and groups them into history rows per
 * project, using GetPrjIdByActId, GetExpressBySatetID, GetPrjInfoByPrjID and GetPrjAlterRange.
 * Other members test spatial containment through label points or vertex boxes, clear or set
 * attribute fields, and read connection settings. A shared INI file (template\Flag.ini under the
 * main config path) holds the multi-subject change state: getMapLayerByName writes it, and
 * getInfoToConfig, getModifyName and getAlterState read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using System.IO;
using Bridador.BaseAlter;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{

    //公共工具类
    public partial class AlterCommonOper
    {   //搜索变更项目历史   用于在界面选择历史变更项目  
        /// <summary>
        /// Returns an empty string on success and a message string on any failure, and fills
        /// lstSearchPrjInfos with one row per project that has actions on features touching the
        /// parcel. It finds the parcel by cadastral number and takes its geometry and TO_STATEID.
        /// It then gathers action ids from every feature intersecting that geometry, groups them by
        /// project and builds each row's state expressions and range.
        /// </summary>
        public static string SearchAlterPrjHisForBS(string strSubName, string strRegionCode, string strYear, string strScale, string strDJH, ref List<SearchPrjInfo> lstSearchPrjInfos)
        {
            if (string.IsNullOrEmpty(strDJH))
            {
                return "没有传地籍号";
            }
            List<SFeatureCls> ZdVctSfclsLst = GetSFClsZDLstByCalInfo(strSubName, strRegionCode, strYear, strScale);
            if (ZdVctSfclsLst == null || ZdVctSfclsLst.Count <= 0)
            {
                return "图层入库表中未找到宗地层";
            }
            string strExpress = "";//查询条件表达式
            string strJxbsTxt = "";//线地籍号查询字符串
            // Single quotes are doubled so the number stays inside the SQL literal. No wildcard is
            // added, so LIKE matches exactly unless strDJH itself contains one.
            strJxbsTxt += string.Format("地籍号 like '{0}'", strDJH.Replace("'", "''"));
            if (string.IsNullOrWhiteSpace(strJxbsTxt))
            {
                return "查询条件组合失败";
            }
            // FROM_STATEID 0 marks a version that no action has closed yet, so only the current
            // version of the parcel is matched.
            strExpress = string.Format("{0} and ({1})", "from_stateid = 0", strJxbsTxt);

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.ForwardOnly;
            queryDef.Filter = strExpress;

            Dictionary<long, List<long>> dicPrjActLst = new Dictionary<long, List<long>>();//<prjid，act列表>
            GeoPolygon gPolygon = null;
            SFeatureCls m_sfclsZd = null;
            Record attRcd = null;

            object prjActFromIDObj = null;
            object prjActToIDObj = null;
            object toIdObj = null;

            long prjActFromID = 0;
            long prjActToID = 0;
            // Falls back to the sentinel when the parcel has no TO_STATEID. The sentinel is never
            // added to the action list (see the TO_STATEID check below), so in that case no
            // project is flagged as current.
            long toID = SubjectCommonOper.lToStateID;

            // The first layer holding a matching parcel wins, and the loop breaks there. Layers
            // without a match are closed on the way. The winning layer stays open for the spatial
            // query and is closed after it.
            foreach (SFeatureCls sfCls in ZdVctSfclsLst)
            {
                RecordSet ZdRcd = sfCls.Select(queryDef);
                if (ZdRcd == null || ZdRcd.Count <= 0)
                {
                    continue;
                }
                bool bFlag = ZdRcd.MoveFirst();
                if (!ZdRcd.IsBOF && !ZdRcd.IsEOF && ZdRcd.Geometry != null)
                {
                    gPolygon = ZdRcd.Geometry as GeoPolygon;
                    m_sfclsZd = sfCls;

                    attRcd = ZdRcd.Att;
                    if (attRcd != null)
                    {
                        toIdObj = attRcd.get_FldVal("TO_STATEID");
                        if (toIdObj != null)
                        {
                            // The parcel's TO_STATEID is the action that produced its current
                            // version. It is used later to mark the project that owns it.
                            toID = Convert.ToInt64(toIdObj);
                        }
                    }
                    break;
                }
                else
                {
                    if (sfCls.HasOpen())
                    {
                        sfCls.Close();
                    }
                }
            }

            if (gPolygon == null)
            {
                return string.Format("地籍号为'{0}'的宗地未找到", strDJH); ;
            }
            //获取最大范围：基于相交查询，取属性中的from_stateid和TO_STATEID
            QueryDef queryDef1 = new QueryDef();
            // The intersect query has no state filter, so historic versions of features touching
            // the parcel are returned along with current ones.
            queryDef1.SetSpatial(gPolygon, SpaQueryMode.Intersect);
            queryDef1.CursorType = SetCursorType.ForwardOnly;      
            RecordSet ZdRcd1 = m_sfclsZd.Select(queryDef1);
            if (ZdRcd1 == null || ZdRcd1.Count <= 0)
            {
                return string.Format("地籍号为'{0}'的宗地范围下未找到图元", strDJH);
            }
            List<long> lstActIDs = new List<long>();
            bool bFlag2 = ZdRcd1.MoveFirst();
            while (!ZdRcd1.IsBOF && !ZdRcd1.IsEOF)
            {
                attRcd = ZdRcd1.Att;
                if (attRcd != null)
                {
                    prjActFromIDObj = attRcd.get_FldVal("FROM_STATEID");
                    prjActToIDObj = attRcd.get_FldVal("TO_STATEID");
           

                    if (prjActFromIDObj != null)
                    {
                        prjActFromID = Convert.ToInt64(prjActFromIDObj);
                        // A FROM_STATEID of 0 means "not closed" and is not an action, so it is
                        // skipped. Duplicates are dropped so each action id is resolved only once.
                        if (prjActFromID != 0 && !lstActIDs.Contains(prjActFromID))
                        {
                            lstActIDs.Add(prjActFromID);
                        }
                    }

                    if (prjActToIDObj != null)
                    {
                        prjActToID = Convert.ToInt64(prjActToIDObj);
                        // The sentinel TO_STATEID marks a version that no action created, so it is
                        // not treated as an action either.
                        if (prjActToID != SubjectCommonOper.lToStateID && !lstActIDs.Contains(prjActToID))
                        {
                            lstActIDs.Add(prjActToID);
                        }
                    }

                   
                }
                ZdRcd1.MoveNext();
            }
            if (m_sfclsZd.HasOpen())
            {
                m_sfclsZd.Close();
            }

            if (!(lstActIDs.Count > 0))
            {
                return string.Format("地籍号为'{0}'的宗地范围下不存在变更动作", strDJH); ;
            }
            long lVal = 0;//项目ID
            long lCurVal=0;
            foreach (long id in lstActIDs)
            {
                // Actions are grouped under their project id. For example, actions 12 and 15 in
                // project 3 plus action 20 in project 5 give {3:[12,15], 5:[20]}.
                lVal = AlterCommonOper.GetPrjIdByActId(id);
                if (dicPrjActLst.ContainsKey(lVal))
                {
                    dicPrjActLst[lVal].Add(id);
                }
                else
                {
                    List<long> lstIDs = new List<long>();
                    lstIDs.Add(id);
                    dicPrjActLst.Add(lVal, lstIDs);
                }

                // The project owning the action that created the parcel's current version becomes
                // lCurVal. Rows for it get the current flag.
                if (toID == id)
                {
                    lCurVal = lVal;
                }
            }

            if (dicPrjActLst == null || dicPrjActLst.Count <= 0)
            {
                return string.Format("地籍号为'{0}'的宗地范围下不存在变更项目", strDJH);               
            }
            else
            {

                // A new list replaces whatever the caller passed in, so earlier rows are not kept.
                lstSearchPrjInfos = new List<SearchPrjInfo>();
                AlterPrj prjInfo = null;
                List<long> lstActIDsByPrj = dicPrjActLst.Keys.ToList();
                // Rows come out in ascending project id order and are numbered from 1 by i + 1.
                lstActIDsByPrj.Sort();
                //动作列表：按项目分 从小到大排序
                List<long> lstActIDs1 = null;
                long lFromActID = 0;
                long lToActID = 0;
                string strFromActID = "";
                string strToActID = "";
                int nCount = lstActIDsByPrj.Count;
                int nCurrentFlag = 0;
                for (int i = 0; i < nCount; i++)
                {
                    nCurrentFlag = 0;
                    lVal = lstActIDsByPrj[i];

                    lstActIDs1 = dicPrjActLst[lVal];
                    lstActIDs1.Sort();
                    // After sorting, the first and last entries are the project's lowest and
                    // highest action. For [15,12], the from id is 12 and the to id is 15.
                    lFromActID = lstActIDs1[0];
                    lToActID = lstActIDs1[lstActIDs1.Count - 1];

                    // Type 0 builds the filter for the state before the first action, and type 1
                    // builds the filter for the state after the last action.
                    strFromActID = AlterCommonOper.GetExpressBySatetID(lFromActID, 0);
                    strToActID = AlterCommonOper.GetExpressBySatetID(lToActID, 1);
           
                    prjInfo = AlterCommonOper.GetPrjInfoByPrjID(lVal);


                    //项目范围
                    Rect pRect = AlterCommonOper.GetPrjAlterRange(lVal);
                    // 当前段：用于界面高亮显示。  0：否 1：是

                    if (lCurVal == lVal)
                    {
                        // Only the project owning the parcel's current-version action gets flag 1.
                        // Every other row gets 0.
                        nCurrentFlag = 1;
                    }

                    // The creation date goes into the row as text from its default ToString. The
                    // range corners come from GetPrjAlterRange and stay at the Rect's initial
                    // values when that method returns early.
                    SearchPrjInfo spi = new SearchPrjInfo(nCurrentFlag, i + 1, prjInfo.strName, prjInfo.CreateDate.ToString(), strFromActID, strToActID, pRect.XMin, pRect.YMin, pRect.XMax, pRect.YMax);
                    lstSearchPrjInfos.Add(spi);
                }
                return "";
            }
        }

        //根据项目id获取项目的范围
        public static Rect GetPrjAlterRange(long lPrjID)
        {
            // Computes the bounding box of every feature, in the project's alteration layers, that
            // an action of this project opened or closed. When the id is not positive or a lookup
            // returns null, the Rect is returned as constructed.
            Rect pRect = new Rect();
            if (lPrjID <= 0)
            {
                return pRect;
            }

            List<long> lstAlterActIds = AlterCommonOper.GetPrjActLst(lPrjID);
            if (lstAlterActIds == null)
            {
                return pRect;
            }

            List<IVectorCls> lstSFsCls = AlterCommonOper.GetAlterSfclsLstByPrjID(lPrjID);
            if (lstSFsCls == null)
            {
                return pRect;
            }

            // Seeding the list with -1 keeps the IN clause well formed when the project has no
            // actions. Actions 7 and 9 give "from_stateid in ( -1,7,9) or to_stateid in (
            // -1,7,9)".
            string strTemp = " -1";
            foreach (long id in lstAlterActIds)
            {
                strTemp += ("," + id.ToString());
            }

            string strFilter = string.Format("from_stateid in ({0}) or to_stateid in ({0})", strTemp);

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.Static;
            queryDef.Filter = strFilter;

            RecordSet rcdSet = null;
            // Feature layers and annotation layers are both queried with the same filter. Their
            // geometries are merged into one box.
            foreach (IVectorCls pVctCls in lstSFsCls)
            {
                if (pVctCls == null)
                {
                    continue;
                }
                if (pVctCls is SFeatureCls)
                {
                    SFeatureCls sfcls = pVctCls as SFeatureCls;
                    if (sfcls == null)
                    {
                        continue;
                    }
                    rcdSet = sfcls.Select(queryDef);
                }
                else if (pVctCls is AnnotationCls)
                {
                    AnnotationCls annCls = pVctCls as AnnotationCls;
                    if (annCls == null)
                    {
                        continue;
                    }
                    rcdSet = annCls.Select(queryDef);
                }

                if (rcdSet == null)
                {
                    continue;
                }
                rcdSet.MoveFirst();
                while (!rcdSet.IsEOF)
                {
                    MapGIS.GeoObjects.Geometry.IGeometry gemo = rcdSet.Geometry;
                    if (gemo == null)
                    {
                        rcdSet.MoveNext();
                        continue;
                    }
                    // Features without geometry are stepped over, and MoveNext is still called so
                    // the loop advances.
                    Rect pRect1 = gemo.CalRect();

                    // The box starts at the Rect's initial corners. A minimum below 0.0001 counts
                    // as unset and is replaced by the current geometry's minimum, so Math.Min does
                    // not keep a zero. A first XMin of 500 gives 500, not 0. This only holds for
                    // positive coordinates.
                    if (pRect.XMin < 0.0001)
                    {
                        pRect.XMin = pRect1.XMin;
                    }
                    if (pRect.YMin < 0.0001)
                    {
                        pRect.YMin = pRect1.YMin;
                    }
                    pRect.XMax = Math.Max(pRect1.XMax, pRect.XMax);
                    pRect.XMin = Math.Min(pRect1.XMin, pRect.XMin);
                    pRect.YMax = Math.Max(pRect1.YMax, pRect.YMax);
                    pRect.YMin = Math.Min(pRect1.YMin, pRect.YMin);

                    rcdSet.MoveNext();
                }
            }

            // Every layer in the list is closed after all scans have finished.
            foreach (IVectorCls pVctCls in lstSFsCls)
            {
                if (pVctCls == null)
                {
                    continue;
                }
                pVctCls.Close();
            }
            return pRect;
        }
        //获取表达式by变更动作stateid
        public static string GetExpressBySatetID(long lActID, short shType)
        {
            // Builds a filter for the feature versions that exist at one side of an action. Any
            // shType other than 0 or 1 returns an empty string.
            string strExpress = "";
            switch (shType)
            {
                case 0://起始状态
                    // Type 0 selects records present just before the action: closed at or after it
                    // (FROM_STATEID, 0 for never), created before it (TO_STATEID, 100000000 for from
                    // the start). For id 50: (FROM_STATEID >= 50 or FROM_STATEID = 0) and
                    // (TO_STATEID < 50 or TO_STATEID = 100000000).
                    strExpress = string.Format("({0} >= {1} or {0} = {2}) and ({3} < {4} or {3} = {5})", "FROM_STATEID", lActID, 0, "TO_STATEID", lActID, 100000000L);
                    break;
                // Type 1 selects records present just after the action: closed later (FROM_STATEID
                // above it, or 0) and created by it or earlier (TO_STATEID at or below it, or
                // 100000000). For id 50, a record with TO_STATEID 50 is included and one with
                // FROM_STATEID 50 is not.
                case 1:
                    strExpress = string.Format("({0} > {1} or {0} = {2}) and ({3} <= {4} or {3} = {5})", "FROM_STATEID", lActID, 0, "TO_STATEID", lActID, 100000000L);
                    break;
            }
            return strExpress;
        }
        //设置系统名称
        public static void SetSysName(string strSysName)
        {
            // Sets a variable of the current process only. GetSysName reads it back, and processes
            // started afterwards inherit it.
            System.Environment.SetEnvironmentVariable("SysName", strSysName);
        }

        //获取系统名称
        public static string GetSysName()
        {
            return System.Environment.GetEnvironmentVariable("SysName");
        }
        //获取离线数据源对应的连接字符串
        public static string GetOldSysyConnStr()
        {
            // Opens the offline data source table through the current connection string and takes
            // the first row's "连接字符串" value.
            string strOffLinDSPath = BaseGlobalOper.bridadorGetCurConnectionStr(GApp.g_app);
            CBaseOleDb TempDb = new CBaseOleDb("OFFLIN_CURDATASOURCE", strOffLinDSPath);
            // The "1=1" condition selects every row, and only the first row is used.
            System.Data.DataSet pDs = TempDb.GetDataSet("1=1");
            //如果没有可用的记录，则返回空
            if (pDs == null || pDs.Tables.Count == 0 || pDs.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            //取得该记录中各字段的值
            return pDs.Tables[0].Rows[0]["连接字符串"].ToString();

        }
        //判断选择的区图层中各区是否都在另一区图层的范围内
        public static bool IsRegInRange(SFeatureCls sfclsJXReg, SFeatureCls sfcls)
        {
            // Returns false when either layer is missing or is not a region layer, or when sfcls
            // is empty. An empty sfclsJXReg yields true.
            if (sfclsJXReg == null || sfclsJXReg.GeomType != GeomType.Reg || sfcls == null || sfcls.Count <= 0 || sfcls.GeomType != GeomType.Reg)
                return false;

            bool bResult = true;
            GeoPolygon poly = null;
            GeoPolygons pPolygon = null;
            // The region index is built on sfcls, and each region of sfclsJXReg is looked up in
            // it.
            RegIndex region = new RegIndex(sfcls);


            RecordSet prcd = sfclsJXReg.Select(null);
            prcd.MoveFirst();
            while (!prcd.IsBOF && !prcd.IsEOF)
            {
                MapGIS.GeoObjects.Geometry.IGeometry gemo = prcd.Geometry;
                if (gemo is GeoPolygon)
                    poly = gemo as GeoPolygon;
                else if (gemo is GeoPolygons)
                {
                    pPolygon = gemo as GeoPolygons;
                    poly = pPolygon[0];
                }

                // Only one interior label point per region is tested, so this checks that the
                // label lies in some region of sfcls, not full containment. For a multi-polygon,
                // only its first polygon is used.
                Dot pDots = poly.CaculateLabel();

                long nRegID = 0;
                if (pDots != null)
                {
                    nRegID = region.SeekReg(pDots);
                }
                // The first region whose label falls in no indexed region ends the scan with
                // false.
                if (nRegID <= 0) //不是子区
                {
                    bResult = false;
                    break;
                }
                prcd.MoveNext();
            }
            return bResult;
        }
        //判断选择的图层是否在另一图层的范围内
        public static bool IsInRange(SFeatureCls sfclsJX, SFeatureCls sfcls)
        {
            // Returns true when every vertex of every polygon or line in sfclsJX lies within 0.001
            // of some feature of sfcls. It returns false at the first vertex that does not, and
            // true when sfclsJX has no records.
            if (sfcls == null || sfclsJX == null)
                return false;
            Dots3D[] tmpDot3Ds = null;

            MapGIS.GeoDataBase.RecordSet tempRcd = sfclsJX.Select(null);
            if (tempRcd != null && tempRcd.Count > 0)
            {

                tempRcd.MoveFirst();
                // The scan runs until the record set no longer yields an attribute record after
                // MoveNext.
                while (tempRcd.Att != null)
                {
                    long geomID = tempRcd.CurrentID;

                    if (sfclsJX.GetGeometryType(geomID) == GeometryType.GeoPolygon)
                    {
                        tmpDot3Ds = GetRegDots(tempRcd);
                    }
                    else if (sfclsJX.GetGeometryType(geomID) == GeometryType.GeoVarLine)
                    {
                        tmpDot3Ds = new Dots3D[1];
                        tmpDot3Ds[0] = GetLineDots(tempRcd);
                    }

                    // A polygon contributes one point set per entry of its Dots array, while a
                    // line contributes a single set.
                    for (int i = 0; i < tmpDot3Ds.Length; i++)
                    {
                        if (IsInRange(tmpDot3Ds[i], sfcls) == false)
                        {
                            return false;
                        }
                    }
                    tempRcd.MoveNext();
                }
            }
            return true;
        }

        //判断点集中的各点是否都在图层的范围内
        public static bool IsInRange(Dots3D dots3d, SFeatureCls sfcls)
        {
            // Each point is tested with a small box query against sfcls. A point set with zero
            // points returns true.
            if (dots3d == null || sfcls == null)
                return false;
            int n = dots3d.Count;

            // The tolerance turns each point into a square of 0.002 per side. The point (100,200)
            // becomes the rectangle (99.999,199.999)-(100.001,200.001).
            double TorLerance = 0.001;
            RecordSet tempRcd = null;
            for (int i = 0; i < n; i++)
            {
                Dot3D pDot = dots3d.GetItem(i);
                QueryDef queryDef = new QueryDef();
                queryDef.CursorType = SetCursorType.Static | SetCursorType.ReadOnly;
                // A hit means the square intersects any feature of sfcls, so for region layers a
                // point just outside a boundary still counts within the tolerance.
                Rect rect = new Rect(pDot.X - TorLerance, pDot.Y - TorLerance, pDot.X + TorLerance, pDot.Y + TorLerance);
                queryDef.SetRect(rect, SpaQueryMode.Intersect);
                tempRcd = sfcls.Select(queryDef);
                if (tempRcd.Count == 0)
                {

                    return false;
                }

            }
            return true;
        }
        //获取区的点集
        public static Dots3D[] GetRegDots(RecordSet rcd)
        {
            //得到区
            MapGIS.GeoObjects.Geometry.IGeometry gemo = rcd.Geometry;
            // The record's current geometry is cast to a polygon, and its Dots array is returned
            // as it stands.
            GeoPolygon poly = gemo as GeoPolygon;
            Dots3D[] m_tmpDot3Ds = null;
            m_tmpDot3Ds = poly.Dots;
            return m_tmpDot3Ds;
        }
        //获取线的点集
        public static Dots3D GetLineDots(RecordSet rcd)
        {
            //得到线
            MapGIS.GeoObjects.Geometry.IGeometry gemo = rcd.Geometry;
            // The record's current geometry is cast to a variable line, and its vertices come from
            // Get3Dots.
            GeoVarLine par = gemo as GeoVarLine;
            Dots3D m_tmpDot3Ds = null;
            m_tmpDot3Ds = par.Get3Dots();
            return m_tmpDot3Ds;
        }

        /// <summary>
        /// 将节点临时层中指定字段的值置为空
        /// </summary>
        /// <param name="nodeTmpSfcls">节点临时层</param>
        /// <param name="strFldName">字段名</param>
        public static void SetNodeTmpClsFldNull(SFeatureCls nodeTmpSfcls, string strFldName)
        {
            // A null layer or an empty field name is ignored silently.
            if (nodeTmpSfcls == null || string.IsNullOrEmpty(strFldName))
            {
                return;
            }
            try
            {
                // The field lookup serves only as an existence check: a missing field throws, the
                // message is logged and nothing is changed.
                Field fld = nodeTmpSfcls.Fields[strFldName];
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr("错误:" + ex.Message);
                return;
            }

            QueryDef queryDef = new QueryDef();
            // An updatable static cursor lets each record be rewritten through UpdateAtt while the
            // set is walked.
            queryDef.CursorType = SetCursorType.Static | SetCursorType.Update;
            RecordSet rdSet = nodeTmpSfcls.Select(queryDef);
            Record rcd = null;
            if (rdSet == null || rdSet.Count == 0)
            {
                return;
            }
            rdSet.MoveFirst();
            while (!rdSet.IsBOF && !rdSet.IsEOF)
            {
                long oid = rdSet.CurrentID;
                rcd = rdSet.Att;
                // The field is marked NULL in the attribute record, and the layer is updated by
                // the record's object id.
                rcd.set_IsFldNULL(strFldName, true);
                nodeTmpSfcls.UpdateAtt(oid, rcd);
                rdSet.MoveNext();
            }
        }

        //根据图层名获取地图图层，未找到时按多专题变更配置查找
        public static MapLayer getMapLayerByName(Map map, string strLyrName, bool bSelectFromIni)
        {
            // Resolves a layer by name, and falls back to a subject group layer plus a layer name
            // inside it. The fallback runs for "自定义" and for names shaped "layer-subject". It
            // records the chosen pair in Flag.ini with state "开", or resets the file to "关" when
            // nothing is found.
            if (map == null)
            {
                return null;
            }
            // A direct lookup succeeds first. In that case the INI file is neither read nor
            // written.
            MapLayer pLayer = BaseMapOper.bridadorMapGetLayer(map, strLyrName, true);
            if (pLayer == null)
            {
                string strSubName = null;//专题名
                string strName = null;//图层名
                if (strLyrName == "自定义")
                {
                    if (bSelectFromIni)
                    {
                        // With bSelectFromIni, the pair saved last time is reused. It is written
                        // back with state "开", which turns the multi-subject state on before the
                        // layer is confirmed to exist.
                        string strIniPath = BaseOperate.GetMainConfigPath() + "\\template\\Flag.ini";
                        if (File.Exists(strIniPath))
                        {
                            StringBuilder sbSubName = new StringBuilder();
                            StringBuilder sbName = new StringBuilder();
                            BaseOperate.GetPrivateProfileString("多专题变更", "专题", "", sbSubName, 256, strIniPath);
                            BaseOperate.GetPrivateProfileString("多专题变更", "名称", "", sbName, 256, strIniPath);
                            strSubName = sbSubName.ToString();
                            strName = sbName.ToString();
                            writeInfoToConfig(strSubName, strName, "开");
                        }
                    }
                    else
                    {
                        // Without bSelectFromIni, the user picks the subject and layer in a
                        // dialog. Cancelling leaves both null, so the reset to "关" follows.
                        SubjectLayerSelForm frm = new SubjectLayerSelForm();
                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            strSubName = frm.SubjectName;
                            strName = frm.LayerName;
                        }
                    }
                }
                else if (!string.IsNullOrWhiteSpace(strLyrName) && strLyrName.Contains("-"))
                {
                    // The text before the first dash is the layer name and everything after it is
                    // the subject. "A-B-C" gives layer "A" and subject "B-C".
                    strName = strLyrName.Split('-')[0];
                    strSubName = strLyrName.Remove(0, strName.Length + 1);
                    writeInfoToConfig(strSubName, strName, "开");
                }

                if (!string.IsNullOrWhiteSpace(strSubName) && !string.IsNullOrWhiteSpace(strName))
                {
                    int nCount = map.LayerCount;
                    for (int i = 0; i < nCount; i++)
                    {
                        MapLayer ml = map.get_Layer(i);
                        // Only top-level group layers are searched, and the first whose name
                        // equals the subject is used.
                        if (ml.Type == LayerType.GroupLayer && ml.Name == strSubName)
                        {
                            pLayer = BaseMapOper.bridadorMapGetLayer(ml as GroupLayer, strName);
                            break;
                        }
                    }
                }

                // Any path that ends without a layer clears the subject and name and sets the
                // state to "关". Later calls to getAlterState then return false.
                if (pLayer == null)
                {
                    writeInfoToConfig("", "", "关");
                }
            }
            return pLayer;
        }

        //多专题变更开启时返回配置中的图层名，否则返回原图层名
        public static string getModifyName(string strLyrName)
        {
            // With a non-empty name and a current map, an "开" state replaces the given name with
            // the configured layer name. getModifyName("Y") returns "X" when "X" is stored.
            // Otherwise the input comes back unchanged.
            Map map = BaseGlobalOper.bridadorGetCurMap(null);
            if (!string.IsNullOrWhiteSpace(strLyrName) && map != null)
            {
                string strSubName = null;
                string strName = null;
                string strState = null;
                getInfoToConfig(out strSubName, out strName, out strState);
                if (strState == "开")
                {
                    return strName;
                }
            }
            return strLyrName;
        }

        //从配置文件读取多专题变更信息
        public static void getInfoToConfig(out string strSubjectName, out string strLayerName, out string strState)
        {
            // All three outputs start empty, so a missing file reads as state "" and counts as
            // off.
            strSubjectName = "";
            strLayerName = "";
            strState = "";
            string strIniPath = BaseOperate.GetMainConfigPath() + "\\template\\Flag.ini";
            // Each key is read into a buffer of up to 256 characters from the "多专题变更" section.
            if (File.Exists(strIniPath))
            {
                StringBuilder sbSubName = new StringBuilder();
                StringBuilder sbName = new StringBuilder();
                StringBuilder sbState = new StringBuilder();
                BaseOperate.GetPrivateProfileString("多专题变更", "专题", "", sbSubName, 256, strIniPath);
                BaseOperate.GetPrivateProfileString("多专题变更", "名称", "", sbName, 256, strIniPath);
                BaseOperate.GetPrivateProfileString("多专题变更", "状态", "", sbState, 256, strIniPath);
                strSubjectName = sbSubName.ToString();
                strLayerName = sbName.ToString();
                strState = sbState.ToString();
            }
        }

        //将多专题变更信息写入配置文件
        public static void writeInfoToConfig(string strSubName, string strName, string strState)
        {
            // The INI file is never created here. When it is missing, the call is logged and the
            // state cannot be stored.
            string strIniPath = BaseOperate.GetMainConfigPath() + "\\template\\Flag.ini";
            if (!File.Exists(strIniPath))
            {
                DebugTool.yDebugStr("未找到配置路径 :" + strIniPath);
                return;
            }
            BaseOperate.WritePrivateProfileString("多专题变更", "专题", strSubName, strIniPath);
            BaseOperate.WritePrivateProfileString("多专题变更", "名称", strName, strIniPath);
            BaseOperate.WritePrivateProfileString("多专题变更", "状态", strState, strIniPath);
        }

        //多专题变更是否开启
        public static bool getAlterState()
        {
            // Only the exact value "开" counts as on. Any other value, or a missing file, gives
            // false.
            string strSubName = null;
            string strName = null;
            string strState = null;
            getInfoToConfig(out strSubName, out strName, out strState);
            if (strState == "开")
            {
                return true;
            }
            return false;
        }

        //获取当前物理数据源的连接地址
        public static string GetCurPhyDBUrl()
        {
            // Returns null when the physical data source table has no rows. Otherwise only the
            // first row is used.
            CPhyDS pPhyDS = new CPhyDS();
            System.Data.DataRow[] rows = pPhyDS.GetDataRow("1=1", true);
            if (rows == null || rows.Length == 0)
            {
                return null;
            }
            string strPwd = rows[0]["密码"] as string;
            // The stored password is Base64-decoded before it is placed in the connection URL.
            strPwd = BaseDb.DecodeBase64(strPwd);
            string strUrl = string.Format("GDBP://{0}:{1}@{2}/{3}", rows[0]["用户"] as string, strPwd, rows[0]["服务器"] as string, rows[0]["服务"] as string);
            pPhyDS.Close();
            return strUrl;
        }

        /// <summary>
        /// 删除不在宗地内的房屋
        /// </summary>
        /// <param name="sfclsZdTmp">宗地临时层</param>
        /// <param name="sfclsFwTmp">房屋临时层</param>
        public static void DeleteFwNotInZd(SFeatureCls sfclsZdTmp, SFeatureCls sfclsFwTmp)
        {
            // Deletes each house polygon whose label point falls in no parcel region of
            // sfclsZdTmp. Null layers or an empty house layer make it a no-op.
            if (sfclsFwTmp == null || sfclsZdTmp == null || sfclsFwTmp.Count <= 0)
            {
                return;
            }
            RecordSet rdSet = sfclsFwTmp.Select(null);
            if (rdSet == null || rdSet.Count <= 0)
            {
                return;
            }
            List<long> lIDs = new List<long>();//房屋图元id
            rdSet.MoveFirst();
            RegIndex zdIndex = null;//宗地区索引
            // The parcel region index is built once and queried with one label point per house.
            zdIndex = new RegIndex(sfclsZdTmp);//建立宗地区索引 zdIndex
            while (!rdSet.IsEOF)
            {
                GeoPolygon gemoPly = rdSet.Geometry as GeoPolygon;

                Dot labelDot = gemoPly.CaculateLabel();

                long reg = zdIndex.SeekReg(labelDot);
                if (reg <= 0) //不是子区
                {
                    // Ids are collected during the scan and deleted only after the scan finishes.
                    lIDs.Add(rdSet.CurrentID);
                }

                rdSet.MoveNext();
            }

            if (lIDs.Count > 0)
            {
                DebugTool.yDebugStr("有房屋不在当前选择的宗地内,需要删除");

                foreach (long id in lIDs)
                {
                    sfclsFwTmp.Delete(id);
                }
            }
        }
        //设置宗地的发证状态，修改失败会返回false；设置后重新更新图元颜色
        public static bool SetFzztFldValOfZD(string strLyrName, MapGIS.GeoDataBase.IVectorCls vctClsZD, long lVal, List<long> lstOIDs = null, string strExp = null)
        {

            // Writes lVal into the certificate status field of the chosen parcels, then refreshes
            // their legend colours. It returns false for a null or empty layer, and true when the
            // layer lacks the field. Otherwise the result reflects the attribute updates only.
            if (vctClsZD == null || vctClsZD.Count <= 0)
            {
                return false;
            }

            // A layer without the status field is not an error, so the method returns true without
            // touching any record.
            Field fld = vctClsZD.Fields.GetItem(FN_ZD_MG.strFzzt);
            if (fld == null)
            {
                DebugTool.yDebugStr(string.Format("不存在'{0}'字段，不用设置其值", FN_ZD_MG.strFzzt));
                return true;//不存在 不设置
            }

            bool bResult = true;
            Record Record = null;
            // With no id list, the parcels come from the strExp filter. With a list, exactly those
            // ids are updated and strExp is ignored.
            if (lstOIDs == null)
            {
                lstOIDs = new List<long>();
                QueryDef query = new QueryDef();
                query.CursorType = SetCursorType.Static | SetCursorType.Update;
                query.Filter = strExp;

                long oid = 0;
                RecordSet rcdSetZd = vctClsZD.Select(query);
                if (rcdSetZd == null || rcdSetZd.Count <= 0)
                {
                    return true;
                }
                rcdSetZd.MoveFirst();
                while (!rcdSetZd.IsEOF && !rcdSetZd.IsBOF)//对rcdsetZD进行遍历	
                {
                    Record = rcdSetZd.Att;//Rcdset当前记录的属性					
                    oid = rcdSetZd.CurrentID;//修改ZDcls层当前记录的其他字段的值并更新					

                    Record.SetFldFromStr(FN_ZD_MG.strFzzt, lVal.ToString());
                    // Because && short-circuits, once one UpdateAtt fails the later records get
                    // the value set in memory but are never written back.
                    bResult = bResult && vctClsZD.UpdateAtt(oid, Record);

                    lstOIDs.Add(oid);

                    rcdSetZd.MoveNext();
                }
            }
            else
            {
                foreach (long lOid in lstOIDs)
                {
                    Record = vctClsZD.GetAtt(lOid);
                    Record.SetFldFromStr(FN_ZD_MG.strFzzt, lVal.ToString());
                    // The same short-circuit applies here: after the first failed update, the
                    // remaining ids are not written.
                    bResult = bResult && vctClsZD.UpdateAtt(lOid, Record);
                }
            }

            //更新发证状态后重新设置颜色
            string strKeyField = null;//ZJM
            string strHDLXJDB = null;//图例配置表
            // The layer name selects the legend key field and the legend table path used to
            // recolour features from the new status.
            LegendCfg.GetInfoFromXml(strLyrName, ref strKeyField, ref strHDLXJDB);
            long rst = 0;
            // Recolouring is skipped when no legend table is configured or its file is missing. In
            // that case rst stays 0 and the failure message is logged.
            if (!string.IsNullOrEmpty(strHDLXJDB) && File.Exists(strHDLXJDB))
            {
                BridadorLegendLayer pLegendlayer = new BridadorLegendLayer(strHDLXJDB);

                rst = pLegendlayer.CopyGeomInfoToVectorCls(vctClsZD, strKeyField, RegInfoOperType.modify);
            }

            if (rst<=0)
            {
                DebugTool.yDebugStr("设置发证状态时更新图元颜色失败");
            }


            // A failed recolour is only logged and does not change the returned result.
            return bResult;
        }
        //变更完成之后将发证状态重新设置，否则会导致变更完成后发证状态依旧是变更时的发证状态
        public static bool UpdateAttAfterAlterChangeState(List<MapGIS.GeoMap.MapLayer> lstMapLayers, long lPrjID, long lVal)
        {
            // Resets the status field to lVal on every record in the given layers whose PRJ_LOCK
            // equals the project id. It returns false for an empty layer list or a non-positive
            // project id.
            if (lstMapLayers == null || lstMapLayers.Count <= 0 || lPrjID <= 0)
            {
                return false;
            }

            bool bResult = true;

            IVectorCls pVctCls = null;

            // With project 42, the filter is "PRJ_LOCK=42", passed to SetFzztFldValOfZD as strExp.
            string strFilter = string.Format("{0}={1}", "PRJ_LOCK", lPrjID);
            foreach (MapLayer ml in lstMapLayers)
            {
                pVctCls = ml.GetData() as IVectorCls;

                if (pVctCls == null)
                    continue;

                // The layer name selects the legend settings; every layer is processed even after
                // one fails.
                bResult = AlterCommonOper.SetFzztFldValOfZD(ml.Name, pVctCls, lVal, null, strFilter) && bResult;
            }

            return bResult;

        }

        /// <summary>
        /// Does nothing for a null list. Otherwise it calls WinFunc.SavePrj_2 in
        /// Bridador.RealEstate.dll with the action ids and false.
        /// </summary>
        public static void exec(List<long> listActID)
        {
            if (listActID != null)
            {
                string strPath = BaseOperate.GetMainConfigPath();
                // The DLL is looked up in the parent folder of the main config path: "...\a\b"
                // becomes "...\a".
                strPath = strPath.Substring(0, strPath.LastIndexOf('\\'));

                string strDllPath = string.Format("{0}\\Bridador.RealEstate.dll", strPath);
                string strClassName = "WinFunc";
                string strFuncName = "SavePrj_2";

                // The plugin engine invokes the method by name at run time, so the class name,
                // method name and argument list must match what that DLL exposes.
                BasePluginEngine.BridadorMethodInvoker.Excute(strDllPath, strClassName, strFuncName, new object[] { listActID, false });
            }
        }

        //外部数据源连接字符串
        public static string GetOfficeConnStr()
        {
            // The data source object is closed right after the connection string has been read
            // from it.
            COtherDS pOfficeDB = new COtherDS();
            string conStr = pOfficeDB.GetOfficeDsConnectStr();
            pOfficeDB.Close();
            return conStr;


        }

        //外部数据源类型:DB2 或者 ORACLE,
        public static string GetOfficeConnStrType()
        {

            COtherDS pOfficeDB = new COtherDS();
            string strDbType = pOfficeDB.GetOfficeDsType();
            pOfficeDB.Close();

            // An empty type string is logged and turned into null, so callers see null rather than
            // "".
            if (string.IsNullOrEmpty(strDbType))
            {
                DebugTool.yDebugStrTime("取政务数据源数据库类型失败！");
                return null;
            }

            return strDbType;


        }
    }

}
