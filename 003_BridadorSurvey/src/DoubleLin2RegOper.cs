/*
 * Turns double-line road lines into road region polygons. Callers set the public fields, above all
 * strDoubleLinUrl, strSaveUrl and, for StartCvt2, sfclsXZQ, then call StartCvt or StartCvt2.
 * StartCvt copies every configured code into one new line class and welds its dangling ends.
 * StartCvt2 works one configured code pair at a time: it cuts the roads by the lines from
 * sfclsXZQ, welds and closes them, builds regions, stamps them with the pair's DLBM, drops regions
 * too wide to be roads, and appends the rest to one result class. Both methods load
 * doubleLinCodeCfg from file only when it is still null, and both call the private helper
 * TopoCheck.
 */
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.MGBaseSurvey;
using Bridador.ToolOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using System;
using System.Collections.Generic;
using SpatialAnalysis = MapGIS.Analysis.SpatialAnalysis;

namespace Bridador.Survey
{
    /// <summary>
    /// 双线分割成面操作
    /// </summary>
    public class DoubleLin2RegOper
    {
        /// <summary>
        /// 双线路的简单要素类
        /// </summary>
        public string strDoubleLinUrl = null;
        /// <summary>
        /// 构面后存储结果的url
        /// </summary>
        public string strSaveUrl = null;
        /// <summary>
        /// 权属线简单要素类
        /// </summary>
        public SFeatureCls sfclsXZQ = null;
        /// <summary>
        /// 行政区代码
        /// </summary>
        public string strXZQDM = null;
        /// <summary>
        /// code字段名
        /// </summary>
        public string FLD_CODE = "CODE";
        /// <summary>
        /// 配置项
        /// </summary>
        public DoubleLineCodeCfg doubleLinCodeCfg = null;
        /// <summary>
        /// 是否保存线要素类
        /// </summary>
        public bool bSaveLinCls = false;
        /// <summary>
        /// 开始转换
        /// </summary>
        /// <returns></returns>
        public bool StartCvt()
        {
            // If the double-line class cannot be opened, nothing is created and the method returns
            // false.
            SFeatureCls sfclsDoubleLin = new SFeatureCls();
            SFeatureCls sfclsLin = null;
            if (!sfclsDoubleLin.Open(strDoubleLinUrl))
            {
                //失败返回
                return false;
            }

            DataBase pdb = null;
            // CreateVectCLS builds the output class at strSaveUrl from the source class. A null
            // result ends the run with false.
            sfclsLin = BaseUrlOper.CreateVectCLS(strSaveUrl, sfclsDoubleLin, true, ref pdb) as SFeatureCls;
            if (sfclsLin == null)
                return false;

            //线要素类构造完成
            if (doubleLinCodeCfg == null)
            {
                // The configuration is loaded only when none was assigned, so a caller can pass
                // its own DoubleLineCodeCfg before calling.
                doubleLinCodeCfg = DoubleLineCodeCfg.LoadConfig();
            }
            List<string> codeList = doubleLinCodeCfg.GetAllLinCode();
            // The query joins every code with "or". For example, codes 4208014 and 4208024 give
            // "CODE=4208014 or CODE=4208024", using FLD_CODE as the field name.
            string strQuery = "";
            foreach (string code in codeList)
            {
                if (strQuery != "")
                    strQuery += " or ";
                strQuery += string.Format("{0}={1}", FLD_CODE, code);
            }
            // The 线备注 field is added after the copy because TopoCheck writes "自动连接" into that
            // field on each connecting line it creates. The 30 passed to it is the search radius
            // for welding.
            BaseClsOper.bridadorClsCopy(sfclsLin, sfclsDoubleLin, strQuery, true, true);
            //添加字段
            BaseFldOper.bridadorAppendFld(sfclsLin, "线备注", FieldType.Text, 1, 60);
            //拓扑检查
            TopoCheck(sfclsLin, 30);
            sfclsDoubleLin.Close();
            sfclsLin.Close();
            return true;
        }

        /// <summary>
        /// 双线面状地物转面优化 -- 逐个编码构面
        /// </summary>
        /// <returns></returns>
        public bool StartCvt2()
        {
            //开始构建线要素
            DebugTool.yDebugStrTime("开始双线构面");
            // Unlike StartCvt, this method writes regions rather than lines, so the output schema
            // comes from a template class in the standard database and not from the source lines.
            SFeatureCls sfclsDoubleLin = new SFeatureCls();
            if (!sfclsDoubleLin.Open(strDoubleLinUrl))
                return false;
            DebugTool.yDebugStrTime("打开模板简单要素类");
            //加载自定义模板
            SFeatureCls sfclsModel = new SFeatureCls();
            string strGStdDbUrl = BaseDbOper.GetStdGDBUrl();
            if (string.IsNullOrWhiteSpace(strGStdDbUrl))
            {
                DebugTool.yDebugStr("获取标准库url失败");
                return false;
            }

            // The template is the sfcls named YJJBNTTB under the standard database URL. Its Fields
            // become the schema of a newly created result class and of every temporary region
            // class below.
            string strModelUrl = string.Format("{0}/sfcls/{1}", strGStdDbUrl, "YJJBNTTB");
            if (!sfclsModel.Open(strModelUrl)) //从标准库拿到模板要素类
            {
                DebugTool.yDebugStr(string.Format("打开模板要素类【{0}】失败", "YJJBNTTB"));
                return false;
            }

            DebugTool.yDebugStrTime("创建结果简单要素类");
            SFeatureCls sfclsLin = new SFeatureCls(); //最终结果简单要素类
            // An existing class at strSaveUrl is reused as is; otherwise a region class is created
            // with the template fields. Either way it is emptied, so each run replaces the earlier
            // result.
            if (!sfclsLin.Open(strSaveUrl))
            {
                sfclsLin.Create(strSaveUrl, GeomType.GeomRegion);
                sfclsLin.Fields = sfclsModel.Fields;
            }
           
            if (sfclsLin.Count > 0)
            {
                sfclsLin.Clear();
            }
            DataBase db = null;
            // The lines of sfclsXZQ are converted into a temporary line class and clipped at their
            // crossings with tolerance 0.0001. This one class is then used as the cutting layer in
            // the overlay of every item.
            SFeatureCls sfclsLinUsed = BaseClsOper.bridadorOpenTempSFCls(GeomType.GeomLine, sfclsDoubleLin.Fields, ref db);
            //转线
            SurveyTopoOper.ArcToLin(sfclsXZQ, sfclsLinUsed);
            //拓扑处理
            SurveyTopoOper.AutoClipArc(sfclsLinUsed, 0.0001);

            if (doubleLinCodeCfg == null)
            {
                doubleLinCodeCfg = DoubleLineCodeCfg.LoadConfig();
            }
            List<string> codeList = doubleLinCodeCfg.GetAllLinCode();
            string strQuery = "";
            //构面
            int index = 1;
            // The timestamp down to the second goes into the dataset name and into each saved
            // per-item class name, so runs started in different seconds do not collide.
            string strTimeFmt = DateTime.Now.ToString("yyyyMMddHHmmss");
            string sFildsName = "道路闭合_" + strTimeFmt;
            //建立数据集
            int iFdsno = sfclsDoubleLin.GDataBase.CreateFds(sFildsName, sfclsDoubleLin.SrID);

            // Each entry of arrItem is processed in order; its bSel flag is not read here.
            for (int i = 0; i < doubleLinCodeCfg.arrItem.Length; i++)
            {
                DoubleLineCodeCfgItem item = doubleLinCodeCfg.arrItem[i];
                System.Environment.SetEnvironmentVariable("ThreadStatus", string.Format("开始转换[{0}]与[{1}]", item.lincode1, item.lincode2));
                // The query selects both codes of the pair. For example, lincode1 4208014 and
                // lincode2 4208024 give "CODE=4208014 or CODE= 4208024".
                DebugTool.yDebugStrTime(string.Format("开始转换[{0}]与[{1}]", item.lincode1, item.lincode2));
                //利用sql将双线道路中同编码的要素提取出来. -- 带单线的双线道路
                strQuery = string.Format("{0}={1} or {0}= {2}", FLD_CODE, item.lincode1, item.lincode2);

                SFeatureCls sfclsLinOne = null;
                // 构面
                if (bSaveLinCls)
                {
                    // 构建双线要素类
                    // 这个双线需要几何属性，连线后的节点都是使用这个节点数据构建的
                    string sLinOneName = "道路闭合_" + strTimeFmt + "_" + i;
                    // When bSaveLinCls is set, the selected lines go into a permanent class named
                    // 道路闭合_<timestamp>_<i> inside the new dataset. Otherwise a temporary class is
                    // used.
                    sfclsLinOne = new SFeatureCls( sfclsDoubleLin.GDataBase );
                    sfclsLinOne.Create( sLinOneName , GeomType.GeomLine , iFdsno , sfclsDoubleLin.SrID , sfclsDoubleLin.Fields );
                    sfclsLinOne.Clear(); 
                    BaseClsOper.bridadorClsCopy(sfclsLinOne, sfclsDoubleLin, strQuery, true, true);
                    // 如果面的个数大于0
                    if (sfclsLinOne == null || sfclsLinOne.Count == 0)
                        continue;
                }
                else
                {
                    //从双线道路分离出来这个编码相关的道路
                    sfclsLinOne = BaseClsOper.bridadorGetTempClsFromCls(sfclsDoubleLin, strQuery) as SFeatureCls;
                    // A pair with no matching lines is skipped, and it adds nothing to the result.
                    if (sfclsLinOne == null || sfclsLinOne.Count == 0)
                        continue;
                }

                // 构面
                //添加备注字段
                BaseFldOper.bridadorAppendFld(sfclsLinOne, "线备注", FieldType.Text, 1, 60);
                
                //构建一个单线的空白简单要素类
                SFeatureCls sfclsLinTmp = BaseClsOper.bridadorOpenTempSFCls(GeomType.GeomLine, sfclsDoubleLin.Fields, ref db);
                //套合
                SpatialAnalysis.SpatialAnalysis spatialAnalysis = new SpatialAnalysis.SpatialAnalysis();
                // Identity overlay keeps the road lines of sfclsLinOne, cut where they meet the
                // sfclsLinUsed lines, and with LeftRetainRightDelete only the road attributes
                // survive. As in the other bridadorClsCopy calls, the first argument receives the
                // records. So the next copy adds the sfclsLinOne lines whose mpLength is below
                // item.tolorance into sfclsLinTmp, and TopoCheck then welds sfclsLinTmp using
                // item.tolorance as the search radius.
                spatialAnalysis.Tolerance = 0.0001;
                spatialAnalysis.ShowBar = false;
                SpatialAnalysis.SPOverlayOption op = new SpatialAnalysis.SPOverlayOption();
                op.OverlayType = SpatialAnalysis.OverlayType.Identity;
                op.AttOptType = SpatialAnalysis.OverlayAttOptType.LeftRetainRightDelete;
                op.InfoOptType = SpatialAnalysis.OverlayInfoOptType.LeftRetain;
                spatialAnalysis.SP_OverLay(sfclsLinOne, sfclsLinUsed, sfclsLinTmp, op);
                
                //删除外侧的短线
                string strTmp = string.Format("mpLength < {0}", item.tolorance); //弃掉过短的线
                //复制短线到线1

                BaseClsOper.bridadorClsCopy(sfclsLinTmp, sfclsLinOne, strTmp, false, true);

                // sfclsLinTmp自动补齐与0.0001的焊接

                TopoCheck(sfclsLinTmp, item.tolorance);//焊接

                // Clipping again at 0.0001 also splits the connecting lines added by TopoCheck
                // where they cross, before the lines are turned into regions.
                SurveyTopoOper.AutoClipArc(sfclsLinTmp, 0.0001);

                DataBase db2 = null;
                // The temporary region class uses the template fields, the same list a newly
                // created result class gets, so the final copy lines up field by field.
                SFeatureCls sfclsRegTmp = BaseClsOper.bridadorOpenTempSFCls(GeomType.GeomRegion, sfclsModel.Fields, ref db2);
                SpatialAnalysis.TopoSFCls sfclsTopo = new SpatialAnalysis.TopoSFCls(sfclsRegTmp, sfclsLinTmp.Range);
                // LinArc2Reg builds regions from sfclsLinTmp within its extent at tolerance 0.001.
                // If it returns false, this pair contributes no regions.
                sfclsTopo.SetTolerace(0.001);
                //封闭
                if (sfclsTopo.LinArc2Reg(sfclsLinTmp))
                {
                    //设置地类编码、行政区代码
                    ToolBoxBaseOper.DelOverlapCoordinate(sfclsRegTmp);
                    //设置一下地类编码。
                    int fieldno = BaseFldOper.bridadorGetFieldNo(sfclsRegTmp, "地类编码");
                    // Every region built for this pair receives the same 地类编码 value, item.DLBM.
                    SurveyAttOper.AttSetBat(sfclsRegTmp, (short)fieldno, item.DLBM);
                    // A layer is bound to the temporary region class only so that
                    // ClsInfoModifyTask can apply legend parameters to it. It is detached again
                    // before the regions are filtered and copied.
                    MapGIS.GeoMap.VectorLayer vtRegion = new MapGIS.GeoMap.VectorLayer(MapGIS.GeoMap.VectorLayerType.Region);

                    vtRegion.URL = sfclsRegTmp.URL;
                    vtRegion.ConnectData();

                    vtRegion.Name = "地类图斑";
                    //关联图例统改参数
                    ClsInfoModifyTask infomodify = new ClsInfoModifyTask(vtRegion);

                    // Legend parameters are applied only when the task has both a legend file and
                    // a unique field and the file exists. Success or failure is recorded in
                    // StatusInfo alone and does not stop the loop.
                    if (!string.IsNullOrEmpty(infomodify.LegendLayerFile) && !string.IsNullOrEmpty(infomodify.UniqueField))
                    {
                        if (System.IO.File.Exists(infomodify.LegendLayerFile))
                        {
                            BridadorLegendLayer lndlegend = new BridadorLegendLayer(infomodify.LegendLayerFile);
                            System.Environment.SetEnvironmentVariable("ThreadStatus", "正在对结果图层进行图例统改参数...");
                            if (lndlegend.CopyGeomInfoToVectorCls(infomodify.ClsUrl, infomodify.UniqueField, RegInfoOperType.AllInfo) > 0)
                            {
                                infomodify.StatusInfo = "已完成";
                            }
                            else
                            {
                                infomodify.StatusInfo = "失败";
                            }
                        }
                        else
                        {
                            infomodify.StatusInfo = "失败";
                            DebugTool.yDebugStrTime(string.Format("图例图层模板{0}不存在!", infomodify.LegendLayerFile));
                        }
                    }
                    vtRegion.DetachData();
                    //去孤立道路
                    SfclsDelNotRoad(sfclsRegTmp, item.tolorance);
                    //复制数据
                    BaseClsOper.bridadorClsCopy(sfclsLin, sfclsRegTmp, "", false, true);
                    
                }
                // The overlay output is closed through its own database, and sfclsLinOne is closed
                // as well. sfclsLinUsed is left open because the next item still uses it.
                MapGIS.GeoDataBase.DataBase db3 = sfclsLinTmp.GDataBase;
                db3.CloseSFeatureCls(sfclsLinTmp.SlaveName);      //获得不到临时简单要素类的库
                db3.CloseSFeatureCls(sfclsLinTmp.SlaveName);      //获得不到临时简单要素类的库
                sfclsLinOne.Close();
                index++;
            }
            // The method returns true even when no pair produced any region.
            sfclsDoubleLin.Close();
            return true;
        }

        /// <summary>
        /// 删除面积与周长之比过大的面（非道路面）
        /// </summary>
        /// <param name="sfcls">区要素类</param>
        /// <param name="dMaxWidth">道路最大宽度</param>
        private bool SfclsDelNotRoad(SFeatureCls sfcls, double dMaxWidth)
        {
            // All IDs are collected first and deleted only after the scan, so the record set is
            // not changed while it is being walked.
            List<long> lstIDs = new List<long>();
            QueryDef qd = new QueryDef();
            qd.CursorType =  SetCursorType.CursorUpdate;
            RecordSet rs = sfcls.Select(qd);
            rs.MoveFirst();

            while (!rs.IsEOF)
            {
                IGeometry pIGeom = rs.Geometry;
                if (!(pIGeom is MapGIS.GeoObjects.Geometry.GeoPolygon))
                {
                    rs.MoveNext();
                    continue;
                }

                MapGIS.GeoObjects.Geometry.GeoPolygon gpolygon = pIGeom as MapGIS.GeoObjects.Geometry.GeoPolygon;
                double dArea = gpolygon.CalArea();
                double dPeri = gpolygon.CalPerimeter();
                // For a long strip of width w and length L, the area is about wL and the perimeter
                // about 2L, so 2·area/perimeter is about w. For example, a 50×10 rectangle gives
                // 2·500 = 1000; with dMaxWidth 5 the test is 1000 > 5·120 = 600, so the rectangle
                // is deleted as wider than a road. Geometries that are not GeoPolygon are left
                // alone.
                if (2 * dArea > dMaxWidth * dPeri)
                {
                    lstIDs.Add(rs.CurrentID);
                }
                rs.MoveNext();
            }

            foreach (long item in lstIDs)
            {
                sfcls.Delete(item);
            }
            return true;
        }

        /// <summary>
        /// 拓扑检查，焊接，保证线要素类中的线封闭，误差0.0001
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="dTolo"></param>
        /// <returns></returns>
        private bool TopoCheck(SFeatureCls sfcls, double dTolo = 30)
        {
            // The caller must have added a "线备注" field to sfcls, because connecting lines are
            // written with that field set.
            if (sfcls == null)
                return false;

            //先做一次拓扑分析
            //Topo检查选项
            SpatialAnalysis.TopoCheckOption op = new SpatialAnalysis.TopoCheckOption();
            // Only dangling arc ends are reported. The tolerance of 0.00005 and the minimum length
            // of 0.1 are fixed here and do not depend on dTolo.
            op.DangleArc = true;
            //Topo分析对象
            SpatialAnalysis.TopoOperation topo = new MapGIS.Analysis.SpatialAnalysis.TopoOperation();
            topo.Tolerance = 0.00005;
            topo.MinLength = 0.1;

            //线-》多边形，拓扑分析
            List<SpatialAnalysis.TopoErrorInfo> lst = null;
            bool bRes = topo.TopoCheck(sfcls, null, -1, op, out lst);
            // A null error list returns false. An empty list returns true without any change.
            if (lst == null)
                return false;
            int[] intes = new int[] { 6, 0, 0 };
            Dictionary<int, int> dictFinderResultInit = new Dictionary<int, int>();
            Dictionary<int, int> dictFinderResult = new Dictionary<int, int>();
            int iCount = lst.Count;
            double dTolorance = dTolo;
            int iClosetPnt = -1;
            // For each dangle, the nearest other dangle strictly closer than dTolo is found.
            // dTolorance shrinks with each closer hit, so the last hit is the closest one.
            for (int i = 0; i < iCount; i++)
            {
                dTolorance = dTolo;
                iClosetPnt = -1;
                SpatialAnalysis.TopoErrorInfo info = lst[i];
                Dot dotFind = info.ErrPos;
                Dot dotTmp = null;

                for (int j = 0; j < iCount; j++)
                {
                    if (i == j)
                        continue;
                    SpatialAnalysis.TopoErrorInfo infoTmp = lst[j];
                    dotTmp = infoTmp.ErrPos;
                    double dx = Math.Abs(dotTmp.X - dotFind.X);
                    double dy = Math.Abs(dotTmp.Y - dotFind.Y);
                    double dDis = Math.Sqrt(dx * dx + dy * dy);
                    if (dDis < dTolorance)
                    {
                        dTolorance = dDis;
                        iClosetPnt = j;
                    }
                }
                // If no other dangle is near, the dangle is joined instead to the nearest point on
                // any other line whose bounds meet the square of ±dTolo around it.
                if (iClosetPnt < 0)
                {
                    QueryDef qd = new QueryDef();
                    MapGIS.GeoObjects.Geometry.Rect rTmp = new MapGIS.GeoObjects.Geometry.Rect();
                    rTmp.XMin = dotFind.X - dTolo;
                    rTmp.XMax = dotFind.X + dTolo;
                    rTmp.YMin = dotFind.Y - dTolo;
                    rTmp.YMax = dotFind.Y + dTolo;
                    qd.CursorType =  SetCursorType.CursorUpdate;
                    qd.SetRect(rTmp, SpaQueryMode.SpaIntersect);
                    RecordSet rsTmp = sfcls.Select(qd);
                    // An empty search returns false at once, and any later errors in the list are
                    // left unprocessed.
                    if (rsTmp == null || rsTmp.Count < 1)
                        return false;

                    Dot dotMin = null;
                    double dMinDistance = dTolo;
                    rsTmp.MoveFirst();
                    while (!rsTmp.IsEOF)
                    {
                        // The dangle's own arcs, Arc1 and Arc2, are excluded, so a line is never
                        // joined back to itself.
                        if (info.Arc1 == rsTmp.CurrentID || info.Arc2 == rsTmp.CurrentID)
                        {
                            rsTmp.MoveNext();
                            continue;
                        }

                        IGeometry pIGeom = rsTmp.Geometry;
                        if (!(pIGeom is MapGIS.GeoObjects.Geometry.GeoVarLine))
                        {
                            rsTmp.MoveNext();
                            continue;
                        }
                        MapGIS.GeoObjects.Geometry.GeoVarLine varline = pIGeom as MapGIS.GeoObjects.Geometry.GeoVarLine;
                        Dot dotSel = new Dot();
                        Dot dotS = new Dot();
                        Dot dotE = new Dot();
                        // DistancePnt2Lin returns the distance and fills dotSel with the nearest
                        // point on the line. Only a hit closer than dTolo is kept.
                        double dDisTmp = FHDMOper.DistancePnt2Lin(dotFind, varline.Get2Dots(), ref dotSel, ref dotS, ref dotE);
                        if( dDisTmp < dMinDistance)
                        {
                            dMinDistance = dDisTmp;
                            dotMin = dotSel;
                        }
                        rsTmp.MoveNext();
                    }
                    // The join is a new two-point line from the dangle to that nearest point. It
                    // is marked "自动连接" and its OutClr is set to the intes array.
                    if (dotMin != null)
                    {
                        Dots dots = new Dots();
                        dots.Append(dotFind);
                        dots.Append(dotMin);
                        MapGIS.GeoObjects.Geometry.GeoVarLine varline = new MapGIS.GeoObjects.Geometry.GeoVarLine(dots);
                        Record record = new Record();
                        record.Fields = sfcls.Fields;
                        record.SetFldFromStr("线备注", "自动连接");
                        LinInfo linInfo = new LinInfo();
                        linInfo.OutClr = intes;
                        sfcls.Append(varline, record, linInfo);
                    }
                }
                else
                {
                    // A mutual nearest pair is joined only once. For example, if dangles A at
                    // (0,0) and B at (3,4) each find the other at distance 5, A's arc is extended
                    // to B. When B's turn comes, the entry A→B is found, so B is skipped.
                    if (dictFinderResult.ContainsKey(iClosetPnt) && dictFinderResult[iClosetPnt] == i)
                    {
                        //相互距离最近的点已经处理过，这里直接跳过  
                        continue;
                    }
                    else if (info.Arc1 == lst[iClosetPnt].Arc1)
                    {
                        // Two dangles whose Arc1 is the same arc are not joined.
                        continue;//同一个弧段之内的点不予处理
                    }

                    // The key i is new on every pass, so Add never meets a duplicate key.
                    dictFinderResult.Add(i, iClosetPnt);

                    //跟另外一个点相连接之后修改线要素
                    IGeometry pIGeom = sfcls.GetGeometry(info.Arc1);
                    if (pIGeom == null || !(pIGeom is MapGIS.GeoObjects.Geometry.GeoVarLine))
                        continue;
                    MapGIS.GeoObjects.Geometry.GeoVarLine varLine = pIGeom as MapGIS.GeoObjects.Geometry.GeoVarLine;
                    if( varLine.DotNum < 1)
                        continue;
                    Dot dot1 = varLine.Get2D(0);
                    // If the dangle matches the first vertex within 0.0001 on each axis, the
                    // partner point is inserted through Insert(-1, …). Otherwise the dangle is
                    // taken to be the last vertex and the point is appended.
                    if (Math.Abs(dot1.X - info.ErrPos.X) < 0.0001 && Math.Abs(dot1.Y - info.ErrPos.Y) < 0.0001 )
                    {
                        Dots dotsArcTmp = new Dots();
                        dotsArcTmp.Append(lst[iClosetPnt].ErrPos);
                        varLine.Insert(-1, dotsArcTmp);
                    }
                    else
                    {
                        varLine.Append(lst[iClosetPnt].ErrPos);
                    }                
                    // The arc is rewritten in place, so its shape changes but its ID stays the
                    // same.
                    sfcls.Update(info.Arc1, varLine);
                }
            }
            return true;
        }
    }
}
