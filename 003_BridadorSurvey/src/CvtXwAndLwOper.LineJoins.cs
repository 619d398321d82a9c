/*
 * Adjusts buffer polygons built around line features so that the polygons of two lines that end at
 * the same node are joined there. SorbBetweenXZDW and SorbBetweenXZDW2 build spatial indexes on
 * the line class and on the buffer class, collect line endpoints and pass each node to
 * SorbOneSideXZDW. SorbOneSideXZDW finds the lines ending at the node and pairs them, directly or
 * through XZDWToPair and XZDWToPairByAngle. It finds each line's buffer polygons by their
 * FLD_BUFF_XZDWOID attribute, has SorbEndBetweenBuffReg reshape them and writes back whichever
 * polygons it reports as changed. All node matching shares the dNodeESP tolerance, and logging
 * depends on m_para and m_logPath; GetRegArcDots is a standalone helper that copies a stretch of
 * one polygon ring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using Bridador.BaseGisOper.FRegion;
using Bridador.BaseGisOper.SORBING;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoMap.EditUtility;
using MapGIS.GISControl;
using Bridador.DC;
using Bridador.DataCheck;

namespace Bridador.Survey
{
    /// <summary>
    /// 处理线状及线要素相关的操作
    /// </summary>
    public partial class CvtXwAndLwOper
    {
        /// <summary>
        /// Tolerance in map units used everywhere a node is matched: it sets the half-size of the
        /// search box around a node, the test for a dot being a line end, and the distance under
        /// which duplicate endpoints are merged.
        /// </summary>
        private const double dNodeESP = 0.0001;

        /// <summary>
        /// 获取弧段
        /// </summary>
        /// <returns></returns>
        public static Dots GetRegArcDots(GeoPolygon polygon, long lNeLenIdx, long lNeStart, long lNeEnd)
        {
            // Returns the 2D dots of ring lNeLenIdx that follow lNeStart, up to and including
            // lNeEnd, walking forward around the ring; null means a null polygon or a negative
            // argument.
            if (polygon == null || lNeLenIdx < 0 || lNeStart < 0 || lNeEnd < 0)
                return null;
            // Only the ring index is checked against the ring count; lNeStart and lNeEnd are taken
            // on trust to be inside the ring.
            if (lNeLenIdx >= polygon.Dots.Length)
                return null;
            Dots3D dts = polygon.Dots[lNeLenIdx];
            Dots dtsRes = new Dots();
            // Forward case: the start dot itself is excluded and the end dot included, e.g. start
            // 2, end 5 gives dots 3, 4, 5; start equal to end gives an empty result.
            if (lNeStart <= lNeEnd)
            {
                for (int i = (int)(lNeStart + 1); i <= lNeEnd; i++)
                {
                    Dot3D dtTmp = dts.GetItem(i);
                    Dot dtTmp2D = null;
                    BaseGeometryOper.Convert3DTo2D(dtTmp, ref dtTmp2D);
                    dtsRes.Append(dtTmp2D);
                }
            }
            else
            {
                // Wrap-around case: with a 6-dot ring, start 3 and end 1 give dots 4 and 5 from
                // this loop, then dot 1 from the next loop.
                for (int i = (int)(lNeStart + 1); i < dts.Count; i++)
                {
                    Dot3D dtTmp = dts.GetItem(i);
                    Dot dtTmp2D = null;
                    BaseGeometryOper.Convert3DTo2D(dtTmp, ref dtTmp2D);
                    dtsRes.Append(dtTmp2D);
                }
                // Starts at index 1 rather than 0, so when a ring's last dot repeats its first,
                // the shared closing dot is not added twice.
                for (int i = 1; i <= lNeEnd; i++)
                {
                    Dot3D dtTmp = dts.GetItem(i);
                    Dot dtTmp2D = null;
                    BaseGeometryOper.Convert3DTo2D(dtTmp, ref dtTmp2D);
                    dtsRes.Append(dtTmp2D);
                }
            }
            return dtsRes;
        }



        /// <summary>
        /// 处理线状地物间的接边
        /// </summary>
        /// <param name="sfClsBuff"></param>
        /// <param name="sfclsXZDW"></param>
        /// <param name="bDelShortLine"></param>
        /// <param name="dShortLineEsp"></param>
        public void SorbBetweenXZDW(
            SFeatureCls sfClsBuff
            , SFeatureCls sfclsXZDW
            , bool bDelShortLine
            , double dShortLineEsp
            , LinIndex linIndex
            )
        {
            List<Dot> lstDot=new List<Dot>();

            // A read-only cursor over every record of the line class; if the selection fails,
            // nothing is processed.
            QueryDef qDef = new QueryDef();
            qDef.CursorType = SetCursorType.cuReadOnly;
            RecordSet rsXZDWLine = sfclsXZDW.Select(qDef);
            if (rsXZDWLine == null)
                return;
            List<Dot> lstDotSorbed = new List<Dot>();
            //创建线状地物缓存
            DebugTool.yDebugStrTime("线状地物创建空间索引");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("线状地物创建空间索引", m_logPath, true);
            }
            // A caller-supplied index is reused so the line class is indexed only once; the index
            // built here is local and is not handed back to the caller.
            if (linIndex == null)
            {
                linIndex = new LinIndex(sfclsXZDW);
            }
            DebugTool.yDebugStrTime("结束线状地物创建空间索引");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("结束线状地物创建空间索引", m_logPath, true);
            }

            //构建缓冲结果图层的缓存
            DebugTool.yDebugStrTime("缓冲结果创建空间索引");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("缓冲结果创建空间索引", m_logPath, true);
            }
            // The buffer index is rebuilt on each call, so it reflects the buffer class as it
            // stands when the call starts.
            RegIndex regIndex = new RegIndex(sfClsBuff);
            DebugTool.yDebugStrTime("结束缓冲结果创建空间索引");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("结束缓冲结果创建空间索引", m_logPath, true);
            }
            rsXZDWLine.MoveFirst();
            // Both ends of every line are sent to SorbOneSideXZDW with no merging of coincident
            // ends, so a node shared by several lines is processed once for each line end that
            // lies on it.
            while (!rsXZDWLine.IsBOF && !rsXZDWLine.IsEOF)
            {
                IGeometry geom = rsXZDWLine.Geometry;
                if (geom == null)
                {
                    rsXZDWLine.MoveNext();
                    continue;
                }
                // Only GeoVarLine geometries have endpoints read; records with no geometry or
                // another geometry type are skipped.
                if (!(geom is GeoVarLine))
                {
                    rsXZDWLine.MoveNext();
                    continue;
                }
                GeoVarLine varline = (GeoVarLine)geom;
                Dot dot0 = varline.Get2D(0);
                Dot dotEnd = varline.Get2D(varline.DotNum - 1);

                lstDot.Add(dot0);
                // No land-code dictionary is passed, so at nodes with more than two lines the
                // pairing goes by angle alone.
                SorbOneSideXZDW(sfclsXZDW, sfClsBuff, regIndex, linIndex,dot0, bDelShortLine, dShortLineEsp);
                lstDot.Add(dotEnd);
                SorbOneSideXZDW(sfclsXZDW, sfClsBuff, regIndex, linIndex,dotEnd, bDelShortLine, dShortLineEsp);

                rsXZDWLine.MoveNext();
            }
        }

        /// <summary>
        /// 处理线状地物间的接边
        /// </summary>
        /// <param name="sfClsBuff"></param>
        /// <param name="sfclsXZDW"></param>
        /// <param name="bDelShortLine"></param>
        /// <param name="dShortLineEsp"></param>
        /// <param name="linIndex"></param>
        public void SorbBetweenXZDW2(
            SFeatureCls sfClsBuff
            , SFeatureCls sfclsXZDW
            , bool bDelShortLine
            , double dShortLineEsp
            , LinIndex linIndex = null
            )
        {
            List<Dot> lstDot = new List<Dot>();

            // Unlike SorbBetweenXZDW, this version first writes every line endpoint into a
            // temporary point class and merges coincident points. Each shared node is then passed
            // to SorbOneSideXZDW only once, together with an attribute dictionary for pairing.
            QueryDef qDef = new QueryDef();
            qDef.CursorType = SetCursorType.cuReadOnly;
            RecordSet rsXZDWLine = sfclsXZDW.Select(qDef);

            if (rsXZDWLine == null) //未选中时，记录集为空
                return;
            //创建线状地物缓存
            DebugTool.yDebugStrTime("线状地物创建空间索引");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("线状地物创建空间索引", m_logPath, true);
            }
            // A caller-supplied index is reused; a new one is built only when none is given.
            if (linIndex == null)
            {
                linIndex = new LinIndex(sfclsXZDW);
            }
            DebugTool.yDebugStrTime("结束线状地物创建空间索引");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("结束线状地物创建空间索引", m_logPath, true);
            }

            //构建缓冲结果图层的缓存
            DebugTool.yDebugStrTime("缓冲结果创建空间索引");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("缓冲结果创建空间索引", m_logPath, true);
            }
            RegIndex regIndex = new RegIndex(sfClsBuff);
            DebugTool.yDebugStrTime("结束缓冲结果创建空间索引");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("结束缓冲结果创建空间索引", m_logPath, true);
            }

            //提取线状地物端点
            DataBase db1 = null;
            // The temporary point class and the database returned through db1 are released
            // together at the end of the method.
            SFeatureCls sfclsNodeTemp = BaseClsOper.bridadorOpenTempSFCls(GeomType.Pnt, new Fields(), ref db1);
            DebugTool.yDebugStrTime("批量获取线物端面节点");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("批量获取线物端面节点", m_logPath, true);
            }
            Dictionary<long, String> dic_OID_XZDWDLBM = new Dictionary<long, String>();
            // Writes are batched while the endpoints are appended; EndBatch is called before the
            // class is counted, cleaned or read again.
            sfclsNodeTemp.BeginBatch(BatchType.FreqWrite);
            rsXZDWLine.MoveFirst();
            while (!rsXZDWLine.IsBOF && !rsXZDWLine.IsEOF)
            {

                IGeometry geom = rsXZDWLine.Geometry;
                if (geom == null)
                {
                    rsXZDWLine.MoveNext();
                    continue;
                }
                if (!(geom is GeoVarLine))
                {
                    rsXZDWLine.MoveNext();
                    continue;
                }
                GeoVarLine varline = (GeoVarLine)geom;
                Dot dot0 = varline.Get2D(0);
                Dot dotEnd = varline.Get2D(varline.DotNum - 1);

                GeoPoints gp = new GeoPoints();
                // Each endpoint becomes its own single-dot GeoPoints feature with Z set to 0,
                // because only X and Y are used when nodes are matched.
                gp.Append(new Dot3D(dot0.X, dot0.Y, 0));
                sfclsNodeTemp.Append(gp, null, null);

                gp = new GeoPoints();
                gp.Append(new Dot3D(dotEnd.X, dotEnd.Y, 0));
                sfclsNodeTemp.Append(gp, null, null);

                //记录地类编码
                Record rd = rsXZDWLine.Att;
                String xzdwdlbm = rd.GetFldToStr("地类编码");
                dic_OID_XZDWDLBM.Add(rsXZDWLine.CurrentID, xzdwdlbm);

                rsXZDWLine.MoveNext();
            }
            sfclsNodeTemp.EndBatch();

            DebugTool.yDebugStrTime("结束批量获取线物端面节点");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("结束批量获取线物端面节点", m_logPath, true);
            }
            //去除重叠点
            DebugTool.yDebugStrTime(string.Format("开始检查重叠点,原有节点个数:{0}", sfclsNodeTemp.Count.ToString()));
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath(string.Format("开始检查重叠点,原有节点个数:{0}", sfclsNodeTemp.Count.ToString()), m_logPath, true);
            }

            MapGIS.GeoMap.DataCheck datacheck = new MapGIS.GeoMap.DataCheck();
            datacheck.SetTolerance(dNodeESP);
            //获取所有图元的外接矩形
            List<long> oids = BaseClsOper.bridadorGetOidsByExp(sfclsNodeTemp, null);
            MapGIS.GeoObjects.Geometry.ObjectIDs otmp = new MapGIS.GeoObjects.Geometry.ObjectIDs();
            foreach (long oid in oids)
            {
                MapGIS.GeoObjects.Geometry.ObjectID o = new MapGIS.GeoObjects.Geometry.ObjectID();
                o.Int64Val = oid;
                otmp.Append(o);
            }
            SelectSet selectSet = new SelectSet();
            MapControl mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(null);
            DataEditOper editOper = new DataEditOper(selectSet, mapCtrl.EditHistory);
            // A point layer is attached to the temporary class so that ClearRepeatPoint can delete
            // points lying within dNodeESP of one another. For example, the four endpoints of two
            // lines meeting end to end reduce to three nodes.
            MapLayer mapLayerNode = new VectorLayer(VectorLayerType.Point);
            mapLayerNode.AttachData(sfclsNodeTemp);
            editOper.ClearRepeatPoint(mapLayerNode, dNodeESP);
            DebugTool.yDebugStrTime(string.Format("结束去除重叠点,节点个数:{0}", sfclsNodeTemp.Count.ToString()));
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath(string.Format("结束去除重叠点,节点个数:{0}", sfclsNodeTemp.Count.ToString()), m_logPath, true);
            }
            DebugTool.yDebugStrTime("逐个节点吸附");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("逐个节点吸附", m_logPath, true);
            }
            //创建线状地物与缓化边图层的属性与oid的映射
            DebugTool.yDebugStrTime("开始创建线状地物属性缓存");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("开始创建线状地物属性缓存", m_logPath, true);
            }
            // The dictionary built from the line class is keyed by line OID and is passed down
            // through SorbOneSideXZDW to XZDWToPair as the grouping used in the first pairing
            // pass.
            Dictionary<long, String> dic_OID_XZDWOID = XZDWAttToDic(sfclsXZDW);
            DebugTool.yDebugStrTime("结束创建线状地物属性缓存");
            if (m_para.bWriteLog)
            {
                DebugLog.AddLogByFullPath("结束创建线状地物属性缓存", m_logPath, true);
            }
            //逐个处理线状地物节点

            RecordSet rdset = sfclsNodeTemp.Select(qDef);
            rdset.MoveFirst();
            for (; !rdset.IsEOF; rdset.MoveNext())
            {
                IGeometry gpt = rdset.Geometry;
                // Single points and multipoints are both handled; each dot of a multipoint is
                // treated as a separate node.
                if (gpt is GeoPoint)
                {
                    Dot3D dt02 = ((GeoPoint)gpt).Get();
                    Dot dttmp = new Dot(dt02.X, dt02.Y);
                    SorbOneSideXZDW(sfclsXZDW, sfClsBuff, regIndex
                                    , linIndex
                                    , dttmp
                                    , bDelShortLine
                                    , dShortLineEsp
                                    , dic_OID_XZDWOID
                        );

                }
                else if (gpt is GeoPoints)
                {
                    Dots3D dt02s = ((GeoPoints)gpt).GetDots();
                    for (int i = 0; i < dt02s.Count; i++)
                    {
                        Dot3D dt02 = dt02s.GetItem(i);
                        Dot dttmp = new Dot(dt02.X, dt02.Y);
                        SorbOneSideXZDW(sfclsXZDW, sfClsBuff, regIndex
                                        , linIndex
                                        , dttmp
                                        , bDelShortLine
                                        , dShortLineEsp
                                        , dic_OID_XZDWOID
                            );
                    }
                }
            }
            // The temporary class is released only after every node has been processed, because
            // the record set above reads from it.
            BaseClsOper.bridadorFreeTempCls(sfclsNodeTemp, db1);
        }

        /// <summary>
        /// 吸附其中一端的线物
        /// </summary>
        /// <param name="sfclsXZDW"></param>
        /// <param name="sfclsBuff"></param>
        /// <param name="dot"></param>
        /// <param name="dShortLineEsp">修正规划线宽度相同的面时通用</param>
        private void SorbOneSideXZDW(SFeatureCls sfclsXZDW
            , SFeatureCls sfclsBuff
            , RegIndex regIndex
            , LinIndex lineIndex
            , Dot dot
            , bool bDelShortLine
            , double dShortLineEsp
            , Dictionary<long, String> dic_OID_XZDWDLBM = null
            )
        {
            // A square search box of side 2 × dNodeESP, 0.0002, centred on the node.
            Rect rect = new Rect();
            rect.XMin = dot.X - dNodeESP;
            rect.XMax = dot.X + dNodeESP;
            rect.YMin = dot.Y - dNodeESP;
            rect.YMax = dot.Y + dNodeESP;

            // The index returns lines whose extent meets the box, so candidates are only near the
            // node and are filtered below.
            List<long> lstlines = lineIndex.RectAskToList(rect,false);
            if (lstlines == null)
                return;
            //筛选结点于该结点相连的线
            List<long> lstlinesEndOfLine = new List<long>();
            foreach (long oid in lstlines)
            {
                IGeometry lgeom = sfclsXZDW.GetGeometry(oid);
                if (lgeom == null || !(lgeom is MapGIS.GeoObjects.Geometry.GeoVarLine))
                {
                    continue;
                }
                MapGIS.GeoObjects.Geometry.GeoVarLine line = (MapGIS.GeoObjects.Geometry.GeoVarLine)lgeom;
                // Keeps only lines that start or end at the node within dNodeESP; a line that
                // merely passes through the node is dropped.
                if (IsDotEndOfLine(dot, line, dNodeESP))
                {
                    lstlinesEndOfLine.Add(oid);
                }
            }
            //构造结线参考线与被缓冲的线OID对
            Dictionary<long, long> dic_XZDW_XZDW = new Dictionary<long, long>();
            //对筛选后数量分情况配对
            if (lstlinesEndOfLine.Count < 2)
                return;
            // Exactly two lines are paired directly, whatever their angle or land code.
            if (lstlinesEndOfLine.Count == 2)
            {
                dic_XZDW_XZDW.Add(lstlinesEndOfLine[0], lstlinesEndOfLine[1]);
            }
            if (lstlinesEndOfLine.Count > 2)
            {
                // With three or more lines, XZDWToPair matches lines that continue each other
                // within 90 degrees of a straight line; any line left unpaired is not joined here.
                dic_XZDW_XZDW = XZDWToPair(dot, sfclsXZDW, lstlinesEndOfLine, 90, dic_OID_XZDWDLBM); 
            }
            foreach (KeyValuePair<long, long> pair in dic_XZDW_XZDW)
            {
                long lOidXzdw0 = pair.Key;
                long lOidXzdw1 = pair.Value;

                //获取图形
                //        XZDW       //缓冲结果
                //          /             
                //         /             
                //        /              
                //       / /
                //      / /
                //     / /
                //    / /
                //   / /
                //  / /
                // / /
                List<long> lstBuffReg = regIndex.RectAskToList(rect,false);
                // This returns rather than continues, so a failed lookup for one pair also skips
                // every remaining pair at this node.
                if (lstBuffReg == null || lstBuffReg.Count < 2)
                    return;

                // Buffer polygons are sorted by the line they belong to; a polygon linked to
                // neither line of the pair is ignored.
                List<long> lstBuffReg_XZDW0 = new List<long>();
                List<long> lstBuffReg_XZDW1 = new List<long>();
                foreach (long lOid in lstBuffReg)
                {
                    Record rdTmp = sfclsBuff.GetAtt(lOid);
                    // The link is a text comparison between the FLD_BUFF_XZDWOID attribute and the
                    // line OID written as a decimal string.
                    String strvalueTmp = rdTmp.GetFldToStr(FLD_BUFF_XZDWOID);
                    if (lOidXzdw0.ToString().Equals(strvalueTmp))
                    {
                        lstBuffReg_XZDW0.Add(lOid);
                        continue;
                    }
                    if (lOidXzdw1.ToString().Equals(strvalueTmp))
                    {
                        lstBuffReg_XZDW1.Add(lOid);
                        continue;
                    }
                }

                // Both lines need at least one buffer polygon at the node; otherwise the method
                // ends.
                if (lstBuffReg_XZDW0.Count == 0 || lstBuffReg_XZDW1.Count == 0)
                    return;

                foreach (long lOidReg0 in lstBuffReg_XZDW0)
                {
                    foreach (long lOidReg1 in lstBuffReg_XZDW1)
                    {
                        // Geometries are read again for each combination, so a polygon updated in
                        // an earlier pass of these loops is used in its new shape.
                        IGeometry geomReg0 = null;
                        geomReg0 = sfclsBuff.GetGeometry(lOidReg0);
                        IGeometry geomReg1 = null;
                        geomReg1 = sfclsBuff.GetGeometry(lOidReg1);

                        GeoPolygon geoPolyReg0 = null;
                        GeoPolygon geoPolyReg1 = null;
                        // Any non-polygon buffer geometry, or a non-line feature, ends the whole
                        // method, not just this combination.
                        if (geomReg0 == null || !(geomReg0 is GeoPolygon))
                        {
                            return;
                        }
                        geoPolyReg0 = (GeoPolygon)geomReg0;
                        if (geomReg1 == null || !(geomReg1 is GeoPolygon))
                        {
                            return;
                        }
                        geoPolyReg1 = (GeoPolygon)geomReg1;

                        IGeometry geomXzdw0 = sfclsXZDW.GetGeometry(lOidXzdw0);
                        if (geomXzdw0 == null || !(geomXzdw0 is GeoVarLine))
                        {
                            return;
                        }
                        GeoVarLine geoVarLineXzdw0 = (GeoVarLine)geomXzdw0;

                        IGeometry geomXzdw1 = sfclsXZDW.GetGeometry(lOidXzdw1);
                        if (geomXzdw1 == null || !(geomXzdw1 is GeoVarLine))
                        {
                            return;
                        }
                        GeoVarLine geoVarLineXzdw1 = (GeoVarLine)geomXzdw1;
                        
                        Record rdxzdw0 = sfclsXZDW.GetAtt(lOidXzdw0);
                        Record rdxzdw1 = sfclsXZDW.GetAtt(lOidXzdw1);
                        double dWeidth = 0;
                        double dWeidth1 = 0;
                        // Widths come from the 宽度 field; a value that cannot be converted leaves
                        // the width at 0, so two unreadable widths are handled as equal widths.
                        object o = rdxzdw0.get_FldVal("宽度");
                        try
                        {
                            dWeidth = Convert.ToDouble(o);
                        }catch
                        {

                        }
                        o = rdxzdw1.get_FldVal("宽度");
                        try
                        {
                            dWeidth1 = Convert.ToDouble(o);
                        }
                        catch
                        {

                        }
                        //规化缓冲结果轮廓

                        int iRtn = SorbEndBetweenBuffReg(ref geoPolyReg0
                             , ref geoPolyReg1
                            ,geoVarLineXzdw0
                            ,geoVarLineXzdw1
                            , dWeidth
                            , dWeidth1
                             , dot
                             , 50
                             , bDelShortLine
                             , dShortLineEsp);
                        DateTime dtmpTime1 = DateTime.Now;
                        // Only the polygons reported as changed are written back: 0 writes the
                        // first, 1 the second, 2 both, and any other value, such as -1, writes
                        // nothing.
                        if (iRtn == 0)
                        {
                            sfclsBuff.Update(lOidReg0, geoPolyReg0, null, null);
                        }
                        else if (iRtn == 1)
                        {
                            sfclsBuff.Update(lOidReg1, geoPolyReg1, null, null);
                        }
                        else if (iRtn == 2)
                        {
                            sfclsBuff.Update(lOidReg0, geoPolyReg0, null, null);
                            sfclsBuff.Update(lOidReg1, geoPolyReg1, null, null);
                        }
                        if (this.m_para.bDetailDebug)
                        {
                            // Only the Update calls are timed, and the TimeSpan.Milliseconds
                            // component is logged, so it shows 0 to 999 rather than total
                            // milliseconds.
                            if (iRtn >= 0)
                            {
                                DateTime dtmpTime2 = DateTime.Now;
                                TimeSpan timespan = dtmpTime2 - dtmpTime1;
                                DebugTool.yDebugStr(string.Format("sfclsBuff.Update ,iRtn={1} 耗时{0}ms", timespan.Milliseconds, iRtn));
                            }
                        }
                    }
                }
            }
        }

        private Dictionary<long, IGeometry> SfclsGeom2Dic(SFeatureCls sfcls)
        {
            // Loads every geometry of the class into a dictionary keyed by record ID, storing
            // clones so the entries are separate from the record set's geometry objects.
            Dictionary<long, IGeometry> dic = new Dictionary<long, IGeometry>();


            QueryDef qDef = new QueryDef();
            qDef.CursorType = SetCursorType.cuTableCursor;
            RecordSet rd = sfcls.Select(qDef);
            rd.MoveFirst();
            while (!rd.IsEOF)
            {
                dic.Add(rd.CurrentID, rd.Geometry.Clone());
                rd.MoveNext();
            }
            return dic;
        }


        /// <summary>
        /// 公共地物点相连的线段根据方位角两两配对
        /// </summary>
        /// <param name="dotCross"></param>
        /// <param name="sfclsXZDW"></param>
        /// <param name="lstXZDWOID"></param>
        /// <param name="dAngleMax">180-dAngleMax</param>
        /// <param name="dic_OID_XzdwDLBM">分地类配对</param>
        /// <returns></returns>
        public Dictionary<long, long> XZDWToPair(Dot dotCross, SFeatureCls sfclsXZDW, List<long> lstXZDWOID, double dAngleMax, Dictionary<long, string> dic_OID_XzdwDLBM)
        {

            // The result maps one line OID to its partner; each line appears in at most one pair,
            // because paired lines are removed from the angle table.
            Dictionary<long, long> dicPair = new Dictionary<long, long>();
            Dictionary<long, double> dic_OID_Angle = new Dictionary<long, double>();

            //获取与交点相连的线的方向角
            foreach (long lOID in lstXZDWOID)
            {
                MapGIS.GeoObjects.Geometry.IGeometry geom = (MapGIS.GeoObjects.Geometry.IGeometry)sfclsXZDW.GetGeometry(lOID);

                if (!(geom is GeoVarLine))
                    continue;
                MapGIS.GeoObjects.Geometry.GeoVarLine varline = (MapGIS.GeoObjects.Geometry.GeoVarLine)geom;
                MapGIS.GeoObjects.Geometry.Dots dtsTmp = varline.Get2Dots();
                MapGIS.GeoObjects.Geometry.Dot dtsTmp0 = dtsTmp.GetItem(0);
                MapGIS.GeoObjects.Geometry.Dot dtsTmp1 = dtsTmp.GetItem(dtsTmp.Count - 1);
                MapGIS.GeoObjects.Geometry.Dot dotTarget = null;
                MapGIS.GeoObjects.Geometry.Dot dotNext = null;
                // If the node is the line's start, the direction runs from the first dot toward
                // the second.
                if (BaseGeometryOper.IsDotEquel(dotCross, dtsTmp0, dNodeESP))
                {
                    MapGIS.GeoObjects.Geometry.Dot dotTarget1 = dtsTmp.GetItem(1);
                    dotTarget = dtsTmp0;
                    dotNext = dotTarget1;
                }
                // If the node is the line's end, the direction runs from the last dot toward the
                // second-to-last. For a closed line matching at both ends, this check runs second
                // and therefore wins.
                if (BaseGeometryOper.IsDotEquel(dotCross, dtsTmp1, dNodeESP))
                {
                    MapGIS.GeoObjects.Geometry.Dot dotTarget2 = dtsTmp.GetItem(dtsTmp.Count - 2);
                    dotTarget = dtsTmp1;
                    dotNext = dotTarget2;
                }
                // Lines that do not end at the node, or whose neighbouring vertex coincides with
                // it, have no usable direction and are left out of the pairing.
                if (dotTarget == null || dotNext == null || BaseGeometryOper.IsDotEquel(dotTarget, dotNext, dNodeESP))
                {
                    continue;
                }
                // Direction angle of the outgoing segment measured from the +X axis;
                // XZDWToPairByAngle treats it as radians when it converts to degrees.
                double dAngle = BaseGeometryOper.CalAngleOf2Vec(new Dot(1, 0)
                                                                , new Dot(dotNext.X - dotTarget.X, dotNext.Y - dotTarget.Y));
                dic_OID_Angle.Add(lOID, dAngle);
            }

            // First pass: pairs are allowed only between lines with the same value in the
            // dictionary, and the best pair is taken repeatedly until none qualifies.
            while (true)
            {
                if (!XZDWToPairByAngle(ref dic_OID_Angle, ref dicPair, dAngleMax, dic_OID_XzdwDLBM))
                    break;
            }

            // Second pass: lines still unpaired are matched by angle alone, ignoring the
            // dictionary.
            while (true)
            {
                if (!XZDWToPairByAngle(ref dic_OID_Angle, ref dicPair, dAngleMax))
                    break;
            }
            return dicPair;
        }



        /// <summary>
        /// Greedy step: it finds the single best pair among the remaining lines, records it and
        /// removes both lines, returning true. It returns false when fewer than two lines remain or
        /// no pair qualifies, which ends the caller's loop.
        /// </summary>
        private bool XZDWToPairByAngle(ref Dictionary<long, double> dic_OID_Angle, ref  Dictionary<long, long> dicPair, double dAngleMax, Dictionary<long, String> dic_oid_DLBM = null)
        {
            long lOID = 0;
            long lOID2 = 0;
            string strDLBM = "";
            string strDLBM2 = "";
            // Starting at 180 means any deviation below dAngleMax can become the best one.
            double dMin = 180;
            if (dic_OID_Angle.Count < 2)
                return false;

            foreach (KeyValuePair<long, double> pair in dic_OID_Angle)
            {
                // TryGetValue yields null for a line missing from the dictionary. Two missing
                // lines therefore count as the same group, while a missing line and a listed one
                // do not.
                if (dic_oid_DLBM != null)
                {
                    dic_oid_DLBM.TryGetValue(pair.Key, out strDLBM);
                }
                foreach (KeyValuePair<long, double> pair2 in dic_OID_Angle)
                {
                    if (pair.Key == pair2.Key)
                        continue;

                    if (dic_oid_DLBM != null)
                    {
                        dic_oid_DLBM.TryGetValue(pair2.Key, out strDLBM2);
                    }

                    // When no dictionary is given, both strings stay empty and every pair of lines
                    // is compared.
                    if (strDLBM != strDLBM2)
                    {
                        continue;
                    }

                    // Deviation from a straight continuation in degrees. Outgoing angles 0 and π
                    // give |180 − 180| = 0, a perfect through-line; angles 0 and π/2 give |90 −
                    // 180| = 90, which fails the "< 90" limit used by XZDWToPair.
                    double dVar = Math.Abs(Math.Abs(pair.Value - pair2.Value) * 180 / Math.PI - 180);
                    if (dVar < dAngleMax && dVar < dMin)
                    {
                        dMin = dVar;
                        lOID = pair.Key;
                        lOID2 = pair2.Key;
                    }
                }
            }
            // A pair is accepted only if both OIDs are positive, so lines with OID 0 or below are
            // never paired. Because the comparison is strict, the pair is keyed by whichever line
            // of the best pair is enumerated first.
            if (lOID > 0 && lOID2 > 0)
            {
                dicPair.Add(lOID, lOID2);
                dic_OID_Angle.Remove(lOID);
                dic_OID_Angle.Remove(lOID2);
                return true;
            }
            return false;
        }


        /// <summary>
        /// 修正缓冲结果间的接边
        /// </summary>
        /// <param name="polyBufReg0"></param>
        /// <param name="polyBufReg1"></param>
        /// <param name="varLine0"></param>
        /// <param name="varLine1"></param>
        /// <param name="dWidth0"></param>
        /// <param name="dWidth1"></param>
        /// <param name="dotCross"></param>
        /// <param name="dAngle"></param>
        /// <param name="bDelShortLine"></param>
        /// <param name="dShortLineEsp"></param>
        /// <returns>-1失败，0表示polyBufReg0被修改，1表示polyBufReg1被修改，2表示都被修改</returns>
        public static int SorbEndBetweenBuffReg(
            ref GeoPolygon polyBufReg0,
            ref GeoPolygon polyBufReg1,
            GeoVarLine varLine0,
            GeoVarLine varLine1,
            double dWidth0,
            double dWidth1,
            Dot dotCross,
            double dAngle,
            bool bDelShortLine, 
            double dShortLineEsp
            )
        {
            // Widths within 0.0001 of each other are treated as equal, and the first polygon is
            // passed as the one the other is fitted to.
            if (Math.Abs(dWidth0-dWidth1)<0.0001)//规化到同一宽度线上
            {
                return SorbEndBetweenBuffReg_EquelWidth(
                    ref polyBufReg0
                 , ref polyBufReg1
                 , varLine0
                 , varLine1
                 , dWidth0
                 , dotCross
                 , dAngle
                 , bDelShortLine, dShortLineEsp);
            }
            else if (dWidth0 > dWidth1)//规宽度大的图形
            {
                // When the first line is wider, the call is the same as for equal widths and uses
                // the first line's width.
                return SorbEndBetweenBuffReg_EquelWidth(
                    ref polyBufReg0
                 , ref polyBufReg1
                 , varLine0
                 , varLine1
                 , dWidth0
                 , dotCross
                 , dAngle
                 , bDelShortLine, dShortLineEsp);

            }
            else 
            {
                // When the second line is wider, the arguments are swapped so that the wider
                // line's polygon is first and its width is used.
                int iRtn = SorbEndBetweenBuffReg_EquelWidth(
                    ref polyBufReg1
                 ,ref polyBufReg0 
                 , varLine1
                 ,varLine0
                 , dWidth1
                 , dotCross
                 , dAngle
                 , bDelShortLine, dShortLineEsp);
                // Codes from the swapped call are mapped back to the caller's order. For example,
                // widths 3 and 5 produce a swapped call; a return of 0 there means polyBufReg1
                // changed, so 1 is returned, while 2 and -1 pass through unchanged.
                if (iRtn == 0)
                {
                    return 1;
                }
                else if(iRtn == 1)
                {
                    return 0;
                }
                else 
                {
                    return iRtn;
                }
            }
           
        }
    }
}
