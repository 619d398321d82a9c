/*
 * Implements an interactive map tool that reshapes region features along a line the user sketches.
 * Mouse and key input goes to an IALine sketcher. When the sketch finishes, line_finish does the
 * edit in order. It converts the line into layer coordinates and copies the regions near it into
 * temporary classes. It then rebuilds regions from their boundary rings plus the drawn line and
 * restores the original attributes by label point. Next it merges or drops the chips along the
 * line and removes rebuilt regions that lie in no original. Finally it swaps the rebuilt regions
 * into the first editable vector layer inside one edit-history operation, and frees the three
 * temporary classes in its finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GISControl;
using MapGIS.GISControl.IATool;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.GeoMap;
using MapGIS.GeoMap.EditUtility;
using MapGIS.Desktop.UI.Controls;
using MapGIS.MapEditor;
using MapGIS.Analysis.SpatialAnalysis;
using Bridador.BaseGisOper;
using Bridador.BaseOper;

namespace Bridador.Survey
{
    /// <summary>
    /// Every mouse and key event is routed to the IALine sketcher, and the sketcher's Finish event
    /// is the only path into the editing logic in line_finish.
    /// </summary>
    public class AdjustArcByDrawLineEx : GISBasTool
    {
        private MapControl _mapControl;
        /// <summary>
        /// Sketcher that owns the vertex collection; it is created once in the constructor and then
        /// driven through Start, Pause, Cancel, PostRefresh and the mouse handlers below.
        /// </summary>
        private IALine m_IALine = null;
        /// <summary>
        /// Assigned on each finished line to the first editable vector layer; UpdateToRealLyr
        /// refers to it when building undo records, so it must be set before that call.
        /// </summary>
        private MapLayer m_RegLayer = null;
        /// <summary>
        /// Last cursor position in window pixels, written by OnMouseMove and read by OnKeyDown so
        /// keyboard commands act where the cursor is; it stays at (0, 0) until the mouse first
        /// moves.
        /// </summary>
        private Dot ptMove = new Dot(0.0, 0.0);

        public AdjustArcByDrawLineEx(MapControl control, Transformation trans)
        {
            _mapControl = control;
            ((Control)_mapControl).Focus();
            // The sketcher is bound to the same control, and its Finish handler receives the
            // completed geometry.
            m_IALine = new IALine(control, null, true, null, null, true);
            m_IALine.Finish += line_finish;

            // Base-class lifecycle events are forwarded to the sketcher: activation starts input,
            // deactivation pauses it, cancel discards the partial sketch and post-refresh lets it
            // redraw.
            base.Active += tool_Active;
            base.Unactive += tool_Unactive;
            base.Cancel += tool_Cancel;
            base.PostRefresh += tool_PostRefresh;
        }

        private void tool_Active(object sender, GISEventArgs e)
        {
            //此函数暂停客户自定义选择状态下矢量元素的闪烁功能
            StressMapItem.ClearStress(_mapControl);

            ((Control)_mapControl).Cursor = Cursors.Cross;
            // Vertex capture begins only when the tool is activated, not when it is constructed.
            m_IALine.Start();
        }
        private void tool_Unactive(object sender, GISEventArgs e)
        {
            m_IALine.Pause();
        }
        private void tool_Cancel(object sender, GISEventArgs e)
        {
            m_IALine.Cancel();
        }
        private void tool_PostRefresh(object sender, GISEventArgs e)
        {
            m_IALine.PostRefresh();
        }

        /// <summary>
        /// 鼠标左键按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnMouseDown(object sender, MouseEventArgs e)
        {
            // Button presses go straight to the sketcher and its return value is passed back
            // unchanged.
            return m_IALine.OnMouseDown(sender, e);
        }

        /// <summary>
        /// 鼠标松开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override int OnMouseUp(object sender, MouseEventArgs e)
        {
            // Releases are forwarded the same way, so press and release pairs stay matched inside
            // the sketcher.
            return m_IALine.OnMouseUp(sender, e);
        }

        public override int OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e != null)
            {
                // The position is stored before forwarding so a hotkey pressed later can reuse it;
                // a null argument leaves the previous position in place.
                ptMove.X = e.X;
                ptMove.Y = e.Y;
            }
            return m_IALine.OnMouseMove(sender, e);
        }

        public override int OnMouseDbClick(object sender, MouseEventArgs e)
        {
            // Double clicks are not forwarded to the sketcher; 0 is returned.
            return 0;
        }

        public override int OnMouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel events are likewise kept from the sketcher.
            return 0;
        }


        public override int OnKeyDown(object sender, KeyEventArgs e)
        {

            if (m_IALine != null)
            {
                // Defaults for the coordinate dialog, filled by converting the last cursor
                // position from window to map coordinates with the active layer's spatial
                // reference, or with null when no editable vector layer exists.
                double dLeftTopX = 0.0, dLeftTopY = 0.0;
                MapLayer vl = GetAcitveLayer(EditLayerType.EDIT_LAYER_VECTOR);
                SRefData sRef = (vl != null) ? vl.GetSrefInfo() : null;
                //转换为实际坐标系
                CoordinateTran.WpToMp(_mapControl.Transformation, sRef, ptMove.X, ptMove.Y, ref dLeftTopX, ref dLeftTopY);

                // Keys are matched against the control's configured bindings; only the
                // accurate-input and finish bindings are handled here, and any other key falls
                // through to the sketcher.
                HotKeyHelp hotkeyHelper = new HotKeyHelp(_mapControl.HotKeyManage);
                if (hotkeyHelper.IsHotKey(hotkeyHelper.InputEditGroup.AccurateInput, e))
                {
                    //输入点坐标
                    InputLocationForm dlg = new InputLocationForm("请输入点坐标", dLeftTopX, dLeftTopY);
                    // Only a confirmed dialog adds a vertex; cancelling leaves the sketch
                    // unchanged.
                    if (DialogResult.OK == dlg.ShowDialog())
                    {
                        //转换为图面坐标系
                        Dot dot = CoordinateTran.MpToWp(_mapControl.Transformation, sRef, new Dot(dlg.X, dlg.Y));
                        // The typed coordinates are converted back to window pixels and fed in as
                        // a left-button press; the int cast truncates, so a window coordinate of
                        // 120.7 becomes pixel 120.
                        OnMouseDown(sender, new MouseEventArgs(MouseButtons.Left, 0, (int)dot.X, (int)dot.Y, 0));
                    }
                }
                else if (hotkeyHelper.IsHotKey(hotkeyHelper.InputEditGroup.Finish, e))
                {
                    // The finish hotkey is turned into a right-button press and release sent to
                    // the sketcher; returning 1 afterwards keeps the key from also reaching the
                    // sketcher's own key handler.
                    m_IALine.OnMouseDown(sender, new MouseEventArgs(MouseButtons.Right, 0, (int)ptMove.Y, (int)ptMove.X, 0));
                    m_IALine.OnMouseUp(sender, new MouseEventArgs(MouseButtons.Right, 0, (int)ptMove.Y, (int)ptMove.X, 0));
                    return 1;
                }
                return m_IALine.OnKeyDown(sender, e);
            }

            return 0;
        }

        public override int OnKeyUp(object sender, KeyEventArgs e)
        {
            if (m_IALine != null)
                return  m_IALine.OnKeyUp(sender, e);
            return 0;
        }

        public override int OnContextMenu(int X, int Y)
        {
            // The tool handles no context menu itself and returns 0 for any position.
            return 0;
        }

        public override int SubType
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Runs the whole edit when the sketch completes. Each step must succeed before the next
        /// one runs, and any failure logs a message and returns. The real layer is written only in
        /// the final step. The temporary classes and their databases are declared outside the try
        /// so the finally block can free whichever ones were created.
        /// </summary>
        private void line_finish(object sender, ToolEventArgs e)
        {
            DataBase db_tmp = null, db_tmp1 = null, db_tmp2 = null;
            IVectorCls vClsRegTmp = null, vClsRegTmp0 = null, vClsArcTmp0 = null;

            try
            {
                // An event without geometry, or a tool without a control, ends the edit at once.
                if (e.Geom == null || _mapControl == null)
                {
                    DebugTool.yDebugStr("mapControl为空");
                    return;
                }
                //采区线
                GeoVarLine mpLine = e.Geom as GeoVarLine;
                // Only a varying line is accepted; any other geometry type ends the edit.
                if (mpLine == null)
                {
                    DebugTool.yDebugStr("mpLine为空");
                    return;
                }
                // The sketch's vertices in map coordinates; at least two are needed to form a
                // segment, so a one-vertex sketch is ignored.
                Dots mpDots = mpLine.Get2Dots();
                if (mpDots.Count <= 1)
                {
                    DebugTool.yDebugStr("mpDots为空");
                    return;
                }
                //当前地图
                Map curMap = _mapControl.ActiveMap;
                if (curMap == null)
                {
                    DebugTool.yDebugStr("curMap为空");
                    return;
                }
                // Only editable layers whose selection is allowed are considered, and only the
                // first of them is used.
                List<MapLayer> lyrs = curMap.GetEditLayer(EditLayerType.EDIT_LAYER_VECTOR, SelectLayerControl.SELECT_LAYER_ALLOWED);
                if (lyrs == null || lyrs.Count <= 0)
                {
                    DebugTool.yDebugStr("获取当前编辑图层失败");
                    return;
                }

                // If that first layer is not a vector layer the edit ends rather than trying the
                // next one.
                VectorLayer vlyr = lyrs[0] as VectorLayer;
                m_RegLayer = vlyr;
                if (m_RegLayer == null)
                {
                    DebugTool.yDebugStr("m_RegLayer为空");
                    return;
                }

                //图层底层要素类
                SFeatureCls sfClsReg = m_RegLayer.GetData() as SFeatureCls;
                // An empty layer aborts because there are no regions to reshape.
                if (sfClsReg == null || sfClsReg.Count <= 0)
                {
                    DebugTool.yDebugStr("sfClsReg为空");
                    return;
                }

                //设置投影信息
                TransParam transInfo = OperTransformation.SetSourceSRef(_mapControl.Transformation, m_RegLayer);
                Dots dotsLP = new Dots();
                Dot dLpMpCut;
                for (int i = 0; i < mpDots.Count; i++)
                {
                    Dot dMpPnt = mpDots.GetItem(i);
                    // Each map vertex is converted into layer coordinates; a failed conversion
                    // becomes a vertex at (0, 0) instead of being dropped, so the vertex count
                    // stays equal to mpDots.Count.
                    dLpMpCut = CoordinateTran.MpToLp(_mapControl.Transformation, null, dMpPnt);
                    if (dLpMpCut == null)
                    {
                        dLpMpCut = new Dot(0, 0);
                    }
                    dotsLP.Append(new Dot(dLpMpCut.X, dLpMpCut.Y));
                }
                OperTransformation.ResumeSourceSRef(transInfo);
                // varLin is the sketch in the layer's own coordinates, which is what every later
                // query and topology step compares against.
                GeoVarLine varLin = new GeoVarLine(dotsLP);

                //创建一个要素类，存储采区范围线内相关区元素
                vClsRegTmp = BaseClsOper.bridadorOpenTempSFCls(GeomType.GEOM_REGION, sfClsReg.Fields, ref db_tmp);
                if (vClsRegTmp == null)
                {
                    DebugTool.yDebugStr("创建临时要素类vClsRegTmp失败");
                    return;
                }
                SFeatureCls sfClsRegTmp = vClsRegTmp as SFeatureCls;
                if (sfClsRegTmp == null)
                {
                    DebugTool.yDebugStr("sfClsRegTmp为空");
                    return;
                }

                // Gathers the source OIDs of the candidate regions; UpdateToRealLyr deletes
                // exactly these from the real layer before appending the rebuilt regions.
                List<long> lSrcOIDs = new List<long>();
                //1、查找采区范围线内涉及的区图斑,并且备份源区的OID
                DebugTool.yDebugStrTime(string.Format("1、查找涉及图斑并拷贝到临时层"));
                if (!CopyTmp(sfClsReg, varLin, lSrcOIDs, sfClsRegTmp))
                {
                    DebugTool.yDebugStr("查找涉及图斑并拷贝到临时要素类失败");
                    return;
                }

                DebugTool.yDebugStrTime(string.Format("2、备份临时层OID"));
                //备份oid；
                if (!BakFlds(sfClsRegTmp, true, null))
                {
                    DebugTool.yDebugStr("备份临时层OID失败");
                    return;
                }
                // Second temporary region class, created after BakFlds so its schema already
                // contains OLDOID; it receives the rebuilt regions.
                vClsRegTmp0 = BaseClsOper.bridadorOpenTempSFCls(GeomType.GEOM_REGION, sfClsRegTmp.Fields, ref db_tmp1);
                if (vClsRegTmp0 == null)
                {
                    DebugTool.yDebugStr("创建临时要素类vClsRegTmp0失败");
                    return;
                }

                SFeatureCls sfClsRegTmp0 = vClsRegTmp0 as SFeatureCls;
                if (sfClsRegTmp0 == null)
                {
                    DebugTool.yDebugStr("sfClsRegTmp0为空");
                    return;
                }

                // Schema of the arc class: one 32-bit integer field named linfrom with default 0.
                // The drawn line is later tagged 1 so its pieces can be found again after
                // clipping.
                Fields flds = new Fields();
                Field fld = new Field();
                fld.FieldName = "linfrom";
                fld.MskLength = 1;
                fld.FieldType = FieldType.FLD_TYPE_INTEGER32;
                ExtField ext = new ExtField(FieldType.FLD_TYPE_INTEGER32, 0);
                ext.DefVal = 0;
                fld.SetExtField(ext);
                flds.AppendField(fld);
                // Third temporary class, a line class that holds the boundary arcs and the drawn
                // line during the rebuild.
                vClsArcTmp0 = BaseClsOper.bridadorOpenTempSFCls(GeomType.GEOM_LINE, flds, ref db_tmp2);
                if (vClsArcTmp0 == null)
                {
                    DebugTool.yDebugStr("创建临时要素类vClsRegTmp0失败");
                    return;
                }

                SFeatureCls sfClsArcTmp0 = vClsArcTmp0 as SFeatureCls;
                if (sfClsArcTmp0 == null)
                {
                    DebugTool.yDebugStr("sfClsArcTmp0为空");
                    return;
                }

                List<GeoVarLine> lstLins = new List<GeoVarLine>();
                DebugTool.yDebugStrTime(string.Format("3、处理弧段并重新拓扑造区"));
                // Turns the copied regions and the sketch into arcs, rebuilds regions into
                // sfClsRegTmp0 with restored attributes, and returns the sketch's pieces in
                // lstLins.
                if (!DealArcAndReBuild(sfClsRegTmp, varLin, sfClsArcTmp0, sfClsRegTmp0, lstLins))
                {
                    DebugTool.yDebugStr("执行DealArcAndReBuild失败");
                    return;
                }
                // The sketch is no longer needed here; the later steps work from its clipped
                // pieces in lstLins.
                varLin.Dispose();

                DebugTool.yDebugStrTime(string.Format("4、合并碎区"));
                // Merges or deletes the chips along the sketch; this step filters on OLDOID, so
                // the field must still exist at this point.
                if (!UnionChipReg(sfClsRegTmp0, lstLins))
                {
                    DebugTool.yDebugStr("执行UnionChipReg失败");
                    return;
                }

                // OLDOID is dropped once merging is done, so the rebuilt records carry the same
                // fields as the source layer when they are copied there.
                Fields flds3 = sfClsRegTmp0.Fields;
                flds3.DeleteField("OLDOID");
                sfClsRegTmp0.UpdateFields(flds3);

                // Deletes rebuilt regions whose label point lies in no copied region, such as
                // space that was a hole in an original. Its result is not checked, so a failure
                // here does not stop the update.
                HandleCaveReg(sfClsRegTmp, sfClsRegTmp0);

                DebugTool.yDebugStrTime(string.Format("5、处理后图元更新到正式层"));
                // The only step that changes the real layer: it deletes the source regions and
                // appends the rebuilt ones with undo records.
                if (!UpdateToRealLyr(sfClsReg, lSrcOIDs, sfClsRegTmp0))
                {
                    DebugTool.yDebugStr("执行UpdateToRealLyr失败");
                    return;
                }
            }
            finally
            {
                #region ------销毁临时要素类---------
                // Each temporary class is freed together with the database returned when it was
                // opened, both after success and after any early return.
                if (vClsRegTmp != null)
                {
                    BaseClsOper.bridadorFreeTempCls(vClsRegTmp, db_tmp);
                }
                if (vClsRegTmp0 != null)
                {
                    BaseClsOper.bridadorFreeTempCls(vClsRegTmp0, db_tmp1);
                }
                if (vClsArcTmp0 != null)
                {
                    BaseClsOper.bridadorFreeTempCls(vClsArcTmp0, db_tmp2);
                }
                #endregion
            }
        }

        /// <summary>
        /// 处理内圈图斑
        /// </summary>
        /// <param name="sfclsDltb">现状图斑</param>
        /// <param name="sfclsReBuildReg">拓扑生成图斑</param>
        /// <returns></returns>
        private bool HandleCaveReg(SFeatureCls sfclsDltb, SFeatureCls sfclsReBuildReg)
        {
            // Builds a region index over the copied originals and deletes every rebuilt polygon
            // whose label point is in none of them. It returns false when either class is null or
            // the rebuilt class is empty, and true otherwise.
            if (sfclsDltb == null || sfclsReBuildReg == null)
            {
                return false;
            }

            RegIndex index = new RegIndex(sfclsDltb);
            QueryDef query = new QueryDef();
            query.CursorType = SetCursorType.CURSOR_UPDATE_FOR_DELETE;
            RecordSet rcdSet = sfclsReBuildReg.Select(query);
            if (rcdSet == null || !(rcdSet.Count > 0))
            {
                return false;
            }

            IGeometry geom = null;
            Record rcd = null;
            GeomInfo geomInfo = null;
            long oid = 0;
            List<long> lstOid = new List<long>();
            // The walk stops when a move fails or the cursor leaves either end of the set.
            for (bool rs = rcdSet.MoveFirst(); rs && !rcdSet.IsBOF && !rcdSet.IsEOF; rs = rcdSet.MoveNext())
            {
                oid = rcdSet.CurrentID;
                geom = rcdSet.Geometry;
                // Records that are not a single polygon are left alone.
                GeoPolygon polygon = geom as GeoPolygon;
                if (polygon == null)
                {
                    continue;
                }

                Dot ptLable = polygon.CaculateLabel();
                //拉漏斑被设为无拓扑区
                long nRegID = index.SeekReg(ptLable); 

                // An OID of 0 or less means no original contains the label point, so the polygon
                // covers ground that none of the copies had.
                if (nRegID <= 0)
                {
                    lstOid.Add(oid);
                }
            }
            // Deletion happens only after the cursor walk is finished, so no record is removed
            // while the set is being iterated.
            int nCount = lstOid.Count;
            for (int i = 0; i < nCount; i++)
            {
                sfclsReBuildReg.Delete(lstOid[i]);
            }
            query.Dispose();
            rcdSet.Dispose();
            return true;
        }

        /// <summary>
        /// 采区线切图斑图层数据到临时层
        /// </summary>
        /// <param name="sfClsReg">区图层要素类</param>
        /// <param name="varLin">采区线</param>
        /// <param name="lSrcOIDs">源区OID</param>
        /// <param name="sfClsRegTmp">临时区图层要素类</param>
        /// <returns></returns>
        private bool CopyTmp(SFeatureCls sfClsReg,GeoVarLine varLin,List<long> lSrcOIDs,SFeatureCls sfClsRegTmp)
        {
            // A null argument fails before any query is run.
            if (sfClsReg == null || varLin == null || lSrcOIDs == null || sfClsRegTmp == null)
            {
                return false;
            }
            // The search uses the sketch's bounding rectangle, so it can return regions that touch
            // the rectangle but not the line. For a diagonal from (0,0) to (10,10) the rectangle
            // is 10 by 10, and a region near the corner (10,0) is included.
            Rect range = varLin.CalRect();
            //查找与区与采区范围线相交的区图斑
            QueryDef query = new QueryDef();
            query.SetRect(range, SpaQueryMode.SPA_INTERSECT);
            query.CursorType = SetCursorType.CURSOR_SELECT_FORWARD;
            RecordSet rcdSet = sfClsReg.Select(query);
            // No intersecting region means nothing to reshape, and the caller aborts.
            if (rcdSet == null || !(rcdSet.Count > 0))
            {
                return false;
            }

            bool bFlg = true;
            IGeometry geom = null;
            Record rcd = null;
            GeomInfo geomInfo = null;

            // Inserts are batched between BeginBatch and EndBatch; EndBatch still runs when some
            // appends failed.
            sfClsRegTmp.BeginBatch(BatchType.BATCHTYPE_INSERT);

            rcdSet.MoveFirst();
            while (!rcdSet.IsEOF && !rcdSet.IsBOF)
            {
                // Each hit's OID is recorded whether or not Get succeeds for it.
                lSrcOIDs.Add(rcdSet.CurrentID);
                if (rcdSet.Get(ref geom, ref rcd, ref geomInfo))
                {
                    // bFlg turns false as soon as any append returns an OID of 0 or less, but the
                    // remaining features are still copied.
                    bFlg = bFlg && (sfClsRegTmp.Append(geom, rcd, geomInfo) > 0);
                }
                rcdSet.MoveNext();
            }
            sfClsRegTmp.EndBatch();
            return bFlg;
        }
       
        /// <summary>
        /// Appends backup copies of fields, named with strPreifx in front, and optionally a backup
        /// of each record's OID, then fills them from current values. It fails when vCls is null,
        /// when there is nothing to back up, or when the class has no records. Example: with
        /// lstFldNames holding A and bBakOID true, OLDA and OLDOID are added, and a record with OID
        /// 15 whose A is x gets OLDA = x and OLDOID = 15.
        /// </summary>
        public static bool BakFlds(IVectorCls vCls,bool bBakOID, List<string> lstFldNames, string strPreifx = "OLD")
        {
            if (vCls == null || (!bBakOID && (lstFldNames == null || lstFldNames.Count <= 0)))
            {
                return false;
            }

            Fields fldsSrc = vCls.Fields;
            if (fldsSrc == null)
                return false;

            List<short> lstSrcFldIdx = new List<short>();
            List<short> lstTmpFldIdx = new List<short>();

            short srcIdx = -1;
            short tmpIdx = -1;
            string fldName = null;
            string tmpFldName = null;
            Field fld = null;


            int nCount = 0;
            // Each listed name that exists is cloned under its prefixed name; names not found in
            // the schema are skipped, so the source index list holds only fields that were found.
            if (lstFldNames != null)
            {
                nCount = lstFldNames.Count;
                for (int i = 0, j = 0; i < nCount; i++, j++)
                {
                    fldName = lstFldNames[i];
                    fld = fldsSrc.GetItem(fldName);
                    if (fld == null)
                    {
                        continue;
                    }
                    srcIdx = (short)fldsSrc.IndexOf(fldName);
                    if (srcIdx < 0)
                    {
                        continue;
                    }
                    lstSrcFldIdx.Add(srcIdx);

                    Field fldClone = fld.Clone();
                    tmpFldName = strPreifx + fldName;
                    fldClone.FieldName = tmpFldName;

                    if (fldsSrc.AppendField(fldClone) > 0)
                    {
                        tmpIdx = (short)fldsSrc.IndexOf(tmpFldName);
                        lstTmpFldIdx.Add(tmpIdx);
                    }
                }

            }
            // The OID backup is a new 32-bit integer field with mask length 10. It is appended
            // after all listed fields, so its index ends up last in lstTmpFldIdx.
            if (bBakOID)//备份oid
            {
                Field oidFld=new Field();
                tmpFldName = strPreifx + "OID";
                oidFld.FieldName=tmpFldName;
                oidFld.MskLength=10;
                oidFld.FieldType = FieldType.FLD_TYPE_INTEGER32;
                if (fldsSrc.AppendField(oidFld) > 0)
                {
                    short oidFldIdx = (short)fldsSrc.IndexOf(tmpFldName);
                    lstTmpFldIdx.Add(oidFldIdx);
                }
            }

            // The schema change is applied before records are selected, so the new fields exist
            // when the batch buffer writes to their indices.
            vCls.UpdateFields(fldsSrc);



            //数据回写
            nCount = lstSrcFldIdx.Count;
            int nOccur = lstTmpFldIdx.Count;
            Record rcd = null;
            long oid = 0;

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.CURSOR_UPDATE_FOR_UPDATE;
            RecordSet rcdSetTmp = vCls.Select(queryDef);
            // A class without records cannot be backed up and reports failure, although the new
            // fields have already been added.
            if (rcdSetTmp == null || rcdSetTmp.Count <= 0)
            {
                return false;
            }

            // The batch buffer is opened on the backup field indices only, so each row's values
            // are in that order: listed fields first, OID last.
            UpdateBuffer bufTmp = vCls.BatUpdateAtt(lstTmpFldIdx.ToArray());
            rcdSetTmp.MoveFirst();
            while (!rcdSetTmp.IsEOF)
            {
                oid = rcdSetTmp.CurrentID;
                rcd = rcdSetTmp.Att;
                if (rcd == null)
                {
                    rcdSetTmp.MoveNext();
                    continue;
                }
                // One slot per backup field; listed field values are copied as strings through
                // GetFldToStr.
                object[] vals = new object[nOccur];
                for (int i = 0; i < nCount; i++)
                {
                    srcIdx = lstSrcFldIdx[i];
                    if (srcIdx < 0)
                    {
                        vals[i] = null;
                        continue;
                    }
                    vals[i] = rcd.GetFldToStr(srcIdx);
                }
                //最后一个lstTmpFldIdx默认是OID字段
                if (bBakOID)
                {
                    vals[nOccur - 1] = oid;
                }
                // AddRow results are not checked row by row; overall success comes from FlushBuff,
                // which writes the buffered rows.
                bool bFlag = bufTmp.AddRow(oid, vals);
                rcdSetTmp.MoveNext();
            }
            bool bRs = bufTmp.FlushBuff();
            bufTmp.Dispose();
            return bRs;
        }

        /// <summary>
        /// 处理弧段并且成新的区
        /// </summary>
        /// <param name="sfClsRegTmp">区层数据</param>
        /// <param name="varLin">用户选取范围线，参数用于确定弧段</param>
        /// <param name="sfClsArcTmp0">弧段要素类</param>
        /// <param name="sfClsRegTmp0">区要素类0</param>
        /// <param name="lstLins">处理后的采区范围线</param>
        /// <returns></returns>
        private bool DealArcAndReBuild(SFeatureCls sfClsRegTmp, GeoVarLine varLin,
            SFeatureCls sfClsArcTmp0, SFeatureCls sfClsRegTmp0, List<GeoVarLine> lstLins)
        {
            // Any null argument fails before anything is written.
            if (sfClsRegTmp == null || varLin == null || sfClsArcTmp0 == null || sfClsRegTmp0 == null|| lstLins==null)
            {
                return false;
            } 
            bool bRs = false;
            QueryDef query = new QueryDef();
            QueryDef query1 = new QueryDef();
            QueryDef query2 = new QueryDef();
            SpatialAnalysis analysis = new SpatialAnalysis();
            TopoSFCls topo = null;
            RegIndex regIdx = null;
            RecordSet rcdSet = null;
            RecordSet rcdSetArc = null;
            RecordSet rcdSet0 = null;

            Record rcdArcTmp = new Record();
            LinInfo linInfo = new LinInfo();
            // All arcs share one line info whose outline colour list is 6, 0, 0; it is used for
            // ring arcs and for the drawn line alike.
            linInfo.OutClr = new int[3] { 6, 0, 0 };

            try
            {
                // First the copied regions are read, and every ring of every polygon, including
                // each part of a multi-part region, is written to the arc class by AppendLins.
                query.CursorType = SetCursorType.CURSOR_UPDATE_FOR_DELETE;
                rcdSet = sfClsRegTmp.Select(query);
                if (rcdSet == null || !(rcdSet.Count > 0))
                {
                    DebugTool.yDebugStr("rcdSet为空");
                    return bRs;
                }
                IGeometry region = null;

                rcdSet.MoveFirst();
                while (!rcdSet.IsEOF)
                {
                    region = rcdSet.Geometry;
                    // Multi-part regions are split into parts, each disposed after its rings are
                    // copied; single regions are passed straight through.
                    if (region.Type == GeometryType.GEOM_REGIONS)
                    {
                        GeoPolygons gpgns = region as GeoPolygons;
                        int nCount = gpgns.Count;
                        for (int i = 0; i < nCount; i++)
                        {
                            using (GeoPolygon gp = gpgns[i])
                            {
                                AppendLins(sfClsArcTmp0, gp, null, linInfo);
                            }
                        }
                    }
                    else
                    {
                        AppendLins(sfClsArcTmp0, region as GeoPolygon, null, linInfo);
                    }
                    rcdSet.MoveNext();
                }
                // The drawn line gets its own record with linfrom = 1; ring arcs were appended
                // without a record and do not carry this flag.
                Fields flds = sfClsArcTmp0.Fields;
                rcdArcTmp.Fields = flds;
                rcdArcTmp.set_FldVal("linfrom", 1);

                if (sfClsArcTmp0.Append(varLin, rcdArcTmp, linInfo) <= 0)
                {
                    DebugTool.yDebugStr("Append失败");
                    return bRs;
                }     
                // ClipArc runs over the whole arc class at 0.0001 tolerance; the code then expects
                // the drawn line's pieces to be separate records that still have linfrom = 1.
                analysis.Tolerance = 0.0001;
                ObjectIDs outOIDs;
                ObjectIDs inOIDs;
                bool iFlg= analysis.ClipArc(sfClsArcTmp0, null, out outOIDs, out inOIDs);
                if (!iFlg)
                {
                    DebugTool.yDebugStr("ClipArc失败");
                    return bRs;
                }

                // Gathers the drawn line's pieces, which UnionChipReg uses to find chips; if there
                // are none, the method fails.
                query1.CursorType = SetCursorType.CURSOR_UPDATE_FOR_DELETE;
                query1.Filter = string.Format("linfrom=1");
                rcdSetArc = sfClsArcTmp0.Select(query1);
                if (rcdSetArc == null || !(rcdSetArc.Count > 0))
                {
                    DebugTool.yDebugStr("rcdSetArc失败");
                    return bRs;
                }

                IGeometry geomLin =null;
                GeoVarLine lin=null;
                rcdSetArc.MoveFirst();
                while (!rcdSetArc.IsEOF)
                {
                    geomLin = rcdSetArc.Geometry;
                    if (geomLin is GeoVarLine)
                    {
                        lin = geomLin as GeoVarLine;
                        if (lin != null)
                        {
                            lstLins.Add(lin);
                        }
                    }
                    rcdSetArc.MoveNext();
                }
                if (lstLins.Count <= 0)
                {
                    DebugTool.yDebugStr("lstLins为空");
                    return bRs;
                }

                // Builds regions into sfClsRegTmp0 from the arcs within the arc class's extent,
                // using the same 0.0001 tolerance.
                topo = new TopoSFCls(sfClsRegTmp0, sfClsArcTmp0.Range);
                topo.SetTolerace(0.0001);
                if (topo.LinArc2Reg(sfClsArcTmp0))
                {
                    // Index over the copied originals, used to find which original each rebuilt
                    // region lies in.
                    regIdx = new RegIndex(sfClsRegTmp);

                    query2.CursorType = SetCursorType.CURSOR_UPDATE_FOR_UPDATE | SetCursorType.CURSOR_UPDATE_FOR_DELETE;
                    rcdSet0 = sfClsRegTmp0.Select(query2);
                    if (rcdSet0 == null || !(rcdSet0.Count > 0))
                    {
                        DebugTool.yDebugStr("rcdSet0为空");
                        return bRs;
                    }

                    long oldid = 0;
                    GeoPolygon pgn = null;
                    Dot dLabel = null;
                    long lSrcOid = 0;
                    rcdSet0.MoveFirst();
                    // Each rebuilt polygon's label point is looked up among the originals. On a
                    // hit, the original's attributes, OLDOID included, and its graphic info are
                    // copied onto the rebuilt record, so all pieces cut from one original share
                    // its OLDOID.
                    while (!rcdSet0.IsEOF)
                    {
                        oldid = rcdSet0.CurrentID;
                        region = rcdSet0.Geometry;
                        // Only single polygons are matched; records of other types keep the
                        // attributes produced by the rebuild.
                        if (region is GeoPolygon)
                        {
                            pgn = region as GeoPolygon;
                            dLabel = pgn.CaculateLabel();
                            lSrcOid = regIdx.SeekReg(dLabel);
                            if (lSrcOid > 0)
                            {
                                Record rcdReg = sfClsRegTmp.GetAtt(lSrcOid);
                                GeomInfo infoReg = sfClsRegTmp.GetInfo(lSrcOid);
                                //以下两句语句不能写在循环语句外面
                                sfClsRegTmp0.UpdateAtt(oldid, rcdReg);
                                sfClsRegTmp0.UpdateInfo(oldid, infoReg);
                            }
                        }
                        rcdSet0.MoveNext();
                    }
                    //产生默认属性---针对某些量算图形面积为零的图形属性没重新赋于
                    BaseClsOper.UpdateDefValueOfCls(sfClsRegTmp0);
                    //赋值
                    bRs = true;
                }
                else
                {
                    DebugTool.yDebugStr("LinArc2Reg失败");
                    bRs = false;
                }
                // True only when the region build and the attribute transfer both ran.
                return bRs;
            }
            finally
            {
                //释放资源
                query.Dispose();
                // The queries, record sets, topology builder and the shared record and line info
                // are released on every exit path; record sets are detached before disposal.
                query1.Dispose();
                query2.Dispose();
                analysis.Dispose();
                if (topo != null)
                {
                    topo.Close();
                    topo.Dispose();
                }
                if (rcdSet != null)
                {
                    rcdSet.Detach();
                    rcdSet.Dispose();
                }
                if (rcdSetArc != null)
                {
                    rcdSetArc.Detach();
                    rcdSetArc.Dispose();
                }
                if (rcdSet0 != null)
                {
                    rcdSet0.Detach();
                    rcdSet0.Dispose();
                }
                if (rcdArcTmp != null)
                {
                    rcdArcTmp.Dispose();
                }
                linInfo.Dispose();
            }
        }

        /// <summary>
        /// 把内外环当作弧段加入
        /// </summary>
        /// <param name="linCls"></param>
        /// <param name="gPgn"></param>
        /// <param name="rcd"></param>
        /// <param name="lInfo"></param>
        private void AppendLins(SFeatureCls linCls, GeoPolygon gPgn, Record rcd, LinInfo lInfo)
        {
            // A null polygon adds nothing.
            if (gPgn == null)
            {
                return;
            }
            long lOid = 0;
            // Each of the CircleNum rings becomes one arc record: a ring made of one line is
            // appended as that line, and a ring made of several lines is appended as a multi-line
            // geometry.
            for (int i = 0; i < gPgn.CircleNum; i++)
            {
                using (GeoLines lins = gPgn.Get(i))
                {
                    if (lins.Count == 1)
                    {
                        IGeoLine lin = lins[0];
                        lOid = linCls.Append(lin, rcd, lInfo);
                        if (lin is IDisposable)
                        {
                            (lin as IDisposable).Dispose();
                        }
                    }
                    else
                    {
                        lOid = linCls.Append(lins, rcd, lInfo);
                    }
                    // Geometric attributes are computed only for records that were actually
                    // appended (OID above 0).
                    if (lOid > 0)
                    {
                        linCls.CalcGeomFeature(lOid);
                    }
                }
            }
        }

        /// <summary>
        /// 合并碎区
        /// </summary>
        /// <param name="sfClsRegTmp0"></param>
        /// <param name="lstLins"></param>
        /// <returns></returns>
        private bool UnionChipReg(SFeatureCls sfClsRegTmp0, List<GeoVarLine> lstLins)
        {
            // Needs the rebuilt class and at least one piece of the drawn line; otherwise it fails
            // before changing anything.
            if (sfClsRegTmp0 == null || lstLins == null || lstLins.Count <= 0)
            {
                return false;
            }

            List<long> lstUnionOid = new List<long>();

            long lLftOID = 0;
            long lRhtOID = 0;
            Dots dLinPnts = null;
            long lRegSelOID = 0;
            // For each piece, GetLinLRReg reports the rebuilt regions on its left and right, with
            // 0 meaning none; the region picked for that piece is the chip to merge or delete.
            foreach (GeoVarLine lin in lstLins)
            {
                dLinPnts = lin.Get2Dots();
                if (BaseGeometryOper.GetLinLRReg(dLinPnts, sfClsRegTmp0, ref lLftOID, ref lRhtOID) <= 0)
                {
                    continue;
                }
                // With a region on only one side, that region is taken: left 7 and right 0 gives
                // 7.
                if ((lLftOID > 0 && lRhtOID == 0) || (lLftOID == 0 && lRhtOID > 0))
                {
                    lRegSelOID = (lLftOID >= lRhtOID) ? lLftOID : lRhtOID;
                }
                else if (lLftOID > 0 && lRhtOID > 0)
                {
                    // A piece with the same region on both sides runs inside one region and
                    // selects nothing.
                    if (lLftOID == lRhtOID)
                    {
                        continue;
                    }
                    //选图面积小的图斑
                    double LAreaMp = 0, RAreaMp = 0;
                    Record rcdLft = sfClsRegTmp0.GetAtt(lLftOID);
                    Record rcdRht = sfClsRegTmp0.GetAtt(lRhtOID);
                    if (rcdLft != null)
                    {
                        double.TryParse(rcdLft.GetFldToStr("mpArea"), out LAreaMp);
                    }
                    if (rcdRht != null)
                    {
                        double.TryParse(rcdRht.GetFldToStr("mpArea"), out RAreaMp);
                    }
                    // With regions on both sides, the one with the smaller mpArea is picked. Left
                    // 12.5 and right 3.0 selects the right region, and equal areas also select the
                    // right. A missing or unparsable value counts as 0.
                    lRegSelOID = (LAreaMp >= RAreaMp) ? lRhtOID : lLftOID;
                }
                // Each chip is listed once, even when several pieces select it.
                if (!lstUnionOid.Contains(lRegSelOID))
                {
                    lstUnionOid.Add(lRegSelOID);
                }
            }

            //处理先删除再合并
            if (lstUnionOid.Count > 0)
            {
                GeoPolygon pgnIn = null;
                Record rcdIn = null;

                long regID = 0;
                GeoPolygon pgnAround = null;
                Record rcdAround = null;

                // dicMerge maps a neighbouring region to the chips that will be merged into it,
                // and lstDelOid holds chips to delete outright; all deletions are applied before
                // any merge.
                Dictionary<long, List<long>> dicMerge = new Dictionary<long, List<long>>();
                List<long> lstDelOid = new List<long>();

                foreach (long oid in lstUnionOid)
                {
                    DebugTool.yDebugStrTime(string.Format("碎区OID:{0}", oid));
                    // GetUnionPolygon fetches the chip's polygon and record; a chip it cannot read
                    // is skipped.
                    if (!RegUnionOper.GetUnionPolygon(sfClsRegTmp0, oid, ref pgnIn, ref rcdIn))
                    {
                        continue;
                    }
                    //特殊处理:在dlcj里面存在某个区虽然与某个区不具有拓扑关系（在geom存储时没有记录comL和comR）,
                    //但是其坐标已经重叠，当出现这种情况时，直接把碎区删掉
                    //下面程序是计算这种特殊的情况
                    string fldValue = rcdIn.GetFldToStr("OLDOID");
                    QueryDef query = new QueryDef();
                    query.CursorType = SetCursorType.CURSOR_UPDATE_FOR_UPDATE | SetCursorType.CURSOR_UPDATE_FOR_DELETE;
                    // Neighbours are sought only among regions whose OLDOID differs from the
                    // chip's, so pieces of the chip's own original are excluded; when the chip has
                    // no OLDOID value no attribute filter is set.
                    if (string.IsNullOrEmpty(fldValue))
                    {
                        query.Filter = "";
                    }
                    else
                    {
                        query.Filter = string.Format("OLDOID!={0}",fldValue);
                    }
                    query.SetSpatial(pgnIn, SpaQueryMode.SPA_INTERSECT);
                    RecordSet rcdSet = sfClsRegTmp0.Select(query);
                    // No intersecting region from another original means the chip has nothing to
                    // join, so it is queued for deletion.
                    if (rcdSet == null || !(rcdSet.Count > 0))
                    {
                        lstDelOid.Add(oid);
                        continue;
                    }
                    DebugTool.yDebugStrTime(string.Format("开始遍历..."));
                    List<long> lstSelectElem = new List<long>();
                    rcdSet.MoveFirst();
                    while (!rcdSet.IsBOF && !rcdSet.IsEOF)
                    {
                        regID = rcdSet.CurrentID;
                        if (regID != oid && RegUnionOper.GetUnionPolygon(sfClsRegTmp0, regID, ref pgnAround, ref rcdAround))
                        {
                            DebugTool.yDebugStrTime(string.Format("开始是否真正相邻..."));
                            // A candidate counts as a true neighbour only when the two outlines
                            // share at least two points within 0.00001, which leaves out regions
                            // that meet at a single point.
                            if (RegUnionOper.CalRegRegPntOfIntersect(pgnIn, pgnAround, 0.00001) >= 2)
                            {
                                DebugTool.yDebugStrTime(string.Format("结束是否真正相邻..."));

                                if (!lstSelectElem.Contains(regID))
                                {
                                    lstSelectElem.Add(regID);
                                }
                            }
                        }
                        rcdSet.MoveNext();
                    }
                    DebugTool.yDebugStrTime(string.Format("结束遍历..."));
                    int nCount = lstSelectElem.Count;
                    // A chip with no true neighbour is deleted.
                    if (nCount == 0)
                    {
                        lstDelOid.Add(oid);
                        continue;
                    }
                    else if (nCount > 1)
                    {
                        // A chip with more than one true neighbour ends the whole pass: every
                        // queued deletion and merge is discarded, so the class is left as it was.
                        lstDelOid.Clear();
                        dicMerge.Clear();
                        break;
                    }
                    else
                    {
                        //长度等于1
                        long lTmp = lstSelectElem[0];
                        // With exactly one neighbour, the chip is queued for merging into it, and
                        // chips sharing a neighbour are grouped under one key.
                        if (dicMerge.ContainsKey(lTmp))
                        {
                            dicMerge[lTmp].Add(oid);
                        }
                        else
                        {
                            dicMerge.Add(lTmp, new List<long>(){ oid});
                        }
                    }
                }
                if (lstDelOid.Count > 0)
                {
                    foreach (long lTmp in lstDelOid)
                    {
                        DebugTool.yDebugStrTime(string.Format("删除区OID:{0}", lTmp));
                        sfClsRegTmp0.Delete(lTmp);
                    }
                }  
                // Merges run through a topology editor at 0.0001 tolerance. Each group passes the
                // neighbour's OID first, then its chips, and the failed IDs returned in lstFailed
                // are not inspected.
                SPTopologyEditor spEditor = new SPTopologyEditor(sfClsRegTmp0);
                spEditor.Tolerance = 0.0001;
                ObjectID rcdkey = new ObjectID();
                ObjectIDs lstRcdValues = new ObjectIDs();
                foreach (KeyValuePair<long,List<long>> ele in dicMerge)
                {
                    lstRcdValues.RemoveAll();

                    rcdkey.Int64Val = ele.Key;
                    lstRcdValues.Append(rcdkey);
                    string strTmp = string.Format("即将合并此列表：{0},",rcdkey);
                    foreach (long lTmp in ele.Value)
                    {
                        rcdkey.Int64Val = lTmp;
                        lstRcdValues.Append(rcdkey);
                        strTmp += string.Format("{0},", lTmp);
                    }
                    DebugTool.yDebugStr(strTmp);
                    ObjectIDs lstFailed = null;
                    spEditor.Merge(lstRcdValues, ref lstFailed);
                }
                spEditor.Close();
                spEditor.Dispose();
            }
            // Returns true whenever the inputs were valid, even when no chip was found or the pass
            // was abandoned.
            return true;
        }

        /// <summary>
        /// 拓扑好的新图层入正式图层
        /// </summary>
        /// <param name="sfClsReg"></param>
        /// <param name="lDelOIDs"></param>
        /// <param name="sfClsRegTmp0"></param>
        /// <returns></returns>
        private bool UpdateToRealLyr(SFeatureCls sfClsReg,List<long> lDelOIDs,SFeatureCls sfClsRegTmp0) 
        {
            // m_RegLayer, assigned earlier in line_finish, is required because the undo records
            // refer to it.
            if (_mapControl == null || m_RegLayer == null || sfClsReg == null || sfClsRegTmp0 == null)
            {
                return false;
            }

            bool bRs = true;
            IGeometry geomSrc = null;
            GeoPolygon gpgnSrc = null;
            Record rcdSrc = null;
            GeomInfo infoSrc = null;
            long lTmp = 0;

            List<EntityInfo> lstEntity = new List<EntityInfo>();
            QueryDef query = new QueryDef();
            // Every rebuilt record is cloned into memory first; if any of them is not a single
            // polygon, the method fails before the real layer is touched.
            query.CursorType = SetCursorType.CURSOR_UPDATE_FOR_INSERT;
            RecordSet rcdSet = sfClsRegTmp0.Select(query);
            if (rcdSet == null || !(rcdSet.Count > 0))
            {
                return false;
            }

            rcdSet.MoveFirst();
            while (!rcdSet.IsEOF)
            {
                if (rcdSet.Get(ref geomSrc, ref rcdSrc, ref infoSrc))
                {
                    if (geomSrc.Type != GeometryType.GEOM_REGION)
                    {
                        return false;
                    }
                    gpgnSrc = geomSrc as GeoPolygon;
                    if (gpgnSrc == null)
                    {
                        return false;
                    }
                    EntityInfo entity = new EntityInfo();
                    entity.geomPoly = gpgnSrc.Clone() as GeoPolygon;
                    entity.rcd = rcdSrc.Clone();
                    entity.info = infoSrc.Clone();
                    lstEntity.Add(entity);
                }
                rcdSet.MoveNext();
            }
            rcdSet.Dispose();
            // An empty result leaves the real layer unchanged.
            if (lstEntity.Count <= 0)
            {
                return false;
            }

            Map curMap = _mapControl.ActiveMap;
            // The map is registered with the edit history and an operation named AppendReg is
            // started, so the deletions and insertions below are recorded within it.
            _mapControl.EditHistory.AppendDevEnv(curMap.Handle);
            _mapControl.EditHistory.Start("AppendReg");
            if (lDelOIDs != null)
            {
                foreach (long lSrc in lDelOIDs)
                {
                    // Each deletion is recorded before it is carried out; a failed delete returns
                    // false at once, and deletions already made stay made.
                    VectorAtomOperData atom2 = new VectorAtomOperData();
                    atom2.OperType = OperationType.OPERATION_DELETE_SINGLE;
                    atom2.OperDataType = OperationDataType.VECTOR_DATA_REGION;
                    atom2.SetOperData(m_RegLayer, lSrc, true);
                    _mapControl.EditHistory.Append(atom2);
                    if (!sfClsReg.Delete(lSrc))
                    {
                        return false;
                    }
                }
            } 
            foreach (EntityInfo entity in lstEntity)
            {
                // Rebuilt regions receive new OIDs in the real layer; bRs tracks whether every
                // append returned one, and each returned OID is recorded as an insert.
                lTmp=sfClsReg.Append(entity.geomPoly, entity.rcd, entity.info);
                bRs = bRs && (lTmp > 0);
                VectorAtomOperData atom = new VectorAtomOperData();
                atom.OperType = OperationType.OPERATION_INSERT_SINGLE;
                atom.OperDataType = OperationDataType.VECTOR_DATA_REGION;
                atom.SetOperData(m_RegLayer, lTmp, true);
                _mapControl.EditHistory.Append(atom);
            }
            // Closes the recorded operation, then refreshes the control to show the result.
            _mapControl.EditHistory.End();
            _mapControl.TryRefresh();
            return true;
        }

        private bool AddIn()
        {
            // Takes no action and always reports success.
            return true;
        }

        private OperationDataType CvtClsType2UndoType(GeometryType geomType)
        {
            // Maps a geometry type to an undo data type; any type not listed falls back to region.
            OperationDataType undoKind = OperationDataType.VECTOR_DATA_REGION;
            switch (geomType)
            {
                case GeometryType.GEOM_POINT:
                    undoKind = OperationDataType.VECTOR_DATA_POINT;
                    break;
                case GeometryType.GEOM_LINE:
                    undoKind = OperationDataType.VECTOR_DATA_LINE;
                    break;
                case GeometryType.GEOM_POLYLINE:
                    undoKind = OperationDataType.VECTOR_DATA_TEXT;
                    break;
                case GeometryType.GEOM_REGION:
                    undoKind = OperationDataType.VECTOR_DATA_REGION;
                    break;
                case GeometryType.GEOM_REGIONS:
                    undoKind = OperationDataType.VECTOR_DATA_SREGION;
                    break;
            }
            return undoKind;
        }

        /// <summary>
        /// 计算区中那些与选线相交
        /// </summary>
        /// <param name="vl"></param>
        /// <param name="anyLine"></param>
        /// <returns></returns>
        private List<long> CalSelRegElem(MapLayer vl, GeoVarLine anyLine)
        {
            // Returns the OIDs of region features in vl that meet anyLine, using the editing
            // environment's clean radius as tolerance. Candidates come from a bounding-rectangle
            // query, and each is then tested for intersecting, containing or overlapping the line.
            // A layer that is not a region class yields an empty list.
            EditDefParam editDefParam = new EditDefParam();
            _mapControl.GisEnvironment.GetEditParam(ref editDefParam);
            List<long> lSelIDs = new List<long>();
            if (vl.ClsType == XClsType.CLS_REGION)
            {
                SFeatureCls sfcls = vl.GetData() as SFeatureCls;
                if (sfcls != null)
                {
                    Rect rect = anyLine.CalRect();
                    QueryDef query = new QueryDef();
                    query.SetRect(rect, SpaQueryMode.SPA_INTERSECT);
                    query.CursorType = SetCursorType.CURSOR_SELECT_FORWARD;
                    RecordSet rcdSet = sfcls.Select(query);
                    if (rcdSet != null)
                    {
                        rcdSet.MoveFirst();
                        while (!rcdSet.IsEOF)
                        {
                            long oid = rcdSet.CurrentID;
                            GeometryType geomType = sfcls.GetGeometryType(oid);
                            if (geomType == GeometryType.GEOM_REGION)
                            {
                                GeoPolygon gpgn = sfcls.GetGeometry(oid) as GeoPolygon;
                                if (gpgn.Intersects(anyLine, editDefParam.CleanRadius) ||
                                    gpgn.Contains(anyLine, editDefParam.CleanRadius) ||
                                    gpgn.Overlaps(anyLine, editDefParam.CleanRadius))
                                    lSelIDs.Add(oid);
                            }
                            else if (geomType == GeometryType.GEOM_REGIONS)
                            {
                                // A multi-part region is added once, at the first part that meets
                                // the line.
                                GeoPolygons gpgns = sfcls.GetGeometry(oid) as GeoPolygons;
                                if (gpgns != null)
                                {
                                    int nCount = gpgns.Count;
                                    for (int i = 0; i < nCount; i++)
                                    {
                                        GeoPolygon gpgn = gpgns[i];
                                        if (gpgn != null && (gpgn.Intersects(anyLine, editDefParam.CleanRadius) ||
                                                            gpgn.Contains(anyLine, editDefParam.CleanRadius) ||
                                                            gpgn.Overlaps(anyLine, editDefParam.CleanRadius)))
                                        {
                                            lSelIDs.Add(oid);
                                            break;
                                        }
                                    }
                                }
                            }
                            rcdSet.MoveNext();
                        }
                        rcdSet.Detach();
                    }
                }
            }
            return lSelIDs;
        }

        /// <summary>
        /// 从元素中获取线
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="oid"></param>
        /// <returns></returns>
        private GeoVarLine GetAnyLineFromElement(SFeatureCls sfcls, int oid)
        {
            // Returns the geometry for a single line, the first part of a polyline when that part
            // is a GeoVarLine, and null in every other case, including an empty polyline.
            switch (sfcls.GetGeometryType(oid))
            {
                case GeometryType.GEOM_LINE:
                    GeoVarLine varline = sfcls.GetGeometry(oid) as GeoVarLine;
                    if (varline != null)
                        return varline;
                    break;
                case GeometryType.GEOM_POLYLINE:
                    GeoLines lines = sfcls.GetGeometry(oid) as GeoLines;
                    if (lines != null && lines.Count > 0)
                        return lines[0] as GeoVarLine;
                    break;
            }
            
            return null;
        }

        /// <summary>
        /// 获取当前激活的图层
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private MapLayer GetAcitveLayer(EditLayerType dataType)
        {
            // Returns the first editable, selectable layer of the requested type in the active
            // map, or null when there is no control, no active map or no such layer.
            MapLayer mapLayer = null;
            Map map = null;
            if (_mapControl != null)
            {
                map = _mapControl.ActiveMap;
                if (map != null)
                {
                    List<MapLayer> selLyrs = map.GetEditLayer(dataType, SelectLayerControl.SELECT_LAYER_ALLOWED);
                    if (selLyrs != null && selLyrs.Count > 0) mapLayer = selLyrs[0];
                }
            }
            return mapLayer;
        }

        #region 分层逻辑
        internal static SFeatureCls MapLayerIs6x(MapLayer mapLayer)
        {
            // Searches the layers under mapLayer's parent and returns the data of the first vector
            // layer whose geometry type is line; returns null when the parent is not a FileLayer6x
            // or holds no such layer.
            SFeatureCls sfclsDltbSFCls = null;
            FileLayer6x fileLayer = mapLayer.Parent as FileLayer6x;
            if (fileLayer != null)
            {
                for (int i = 0; i < fileLayer.Count; i++)
                {
                    VectorLayer curLayer = fileLayer[i] as VectorLayer;
                    if (curLayer != null)
                    {
                        if (curLayer.GeometryType == MapGIS.GeoObjects.GeomType.GEOM_LINE)
                        {
                            sfclsDltbSFCls = curLayer.GetData() as SFeatureCls;
                            break;
                        }
                    }
                }
            }
            return sfclsDltbSFCls;
        }
        #endregion
    }
}
