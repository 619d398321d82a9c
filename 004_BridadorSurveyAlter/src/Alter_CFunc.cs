/*
 * Splits, rebuilds and merges parcel regions, their boundary lines and boundary points, all held
 * in the temporary feature classes carried by a ref AlterParamer. ClipArcLin and ClipArcLinForZrzy
 * add the split lines to the arc class and clip the arcs. They then rebuild regions through
 * LinToReg and match each rebuilt region to an existing one by its label point. After that they
 * append boundary points where arc vertices have none. GetUnionRegOid or GetUnionRegOidForZrzy
 * fills the OID groups that UnionRegByOid reads, so one of them has to run first; UnionRegByOid
 * merges each group through UnionArcReg, which also deletes arcs and points left inside a merged
 * region. CheckSplitReg and CheckRegionAndTopo validate the drawn input beforehand, and
 * CheckDlYzxAPI is a separate land-class consistency check driven by file dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MapGIS.GeoDataBase;
using MapGIS.Analysis.SpatialAnalysis;
using Bridador.BaseOper;
using Bridador.BaseGisOper;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects;
using MapGIS.Analysis;
using DevExpress.XtraEditors;
using MapGIS.GeoObjects.Att;
using System.Windows.Forms;
using Bridador.Code;
using Bridador.DataCheck;
using System.Data;
using MapGIS.UI.Controls;
using Bridador.GisOper;
using Bridador.ToolOper;
using MapGIS.GeoDataBase.Convert;


namespace Bridador.SurveyAlter
{
    /// <summary>
    /// Holds only static methods and keeps no state of its own. Every class, tolerance and OID list
    /// is passed in, mostly through the AlterParamer that callers pass by ref and that these
    /// methods read and overwrite.
    /// </summary>
    public class Alter_CFunc
    {

        /// <summary>
        /// 线裁切区
        /// </summary>
        /// <param name="dicPar"></param>
        /// <param name="bExport6x"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static bool ClipArcLinForZrzy(Dictionary<string, string> dicPar, bool bExport6x, ref AlterParamer param)
        {

            // The region, arc and point temporary classes and the split input must all exist.
            // param.sfclsSplitReg may be null; later steps test it, and when it is null no
            // existing region is edited or added.
            if (param.sfclsSplitLin == null || param.lyrRegInfo.TmpSFCls == null || param.lyrArcInfo.TmpSFCls == null || param.lyrNodInfo.TmpSFCls == null) return false;
            // Starts as None so the overlap dialog is shown at most once per call. The first
            // answer (Self or Other) is reused for every later overlapping region in the same run.
            ClipType clipUnionInside = ClipType.None;                   //裁切区与已有内部区相交处理方式
            if (bExport6x)
            {
                // Writes the split input and the three temporary classes to files under
                // param.strDir before any edit. The matching exports after clipping appear at the
                // end of the method, so the two sets of files show the state before and after this
                // method's edits.
                BaseClsOper.bridadorClsExportTo6x(param.sfclsSplitLin, String.Format("{0}\\原始线框.wl", param.strDir), true);
                BaseClsOper.bridadorClsExportTo6x(param.lyrRegInfo.TmpSFCls, String.Format("{0}\\原始宗地.wp", param.strDir), true);
                BaseClsOper.bridadorClsExportTo6x(param.lyrArcInfo.TmpSFCls, String.Format("{0}\\原始界址线.wl", param.strDir), true);
                BaseClsOper.bridadorClsExportTo6x(param.lyrNodInfo.TmpSFCls, String.Format("{0}\\原始界址点.wt", param.strDir), true);
            }

            // Logs the feature counts before editing; the same three counts are logged again after
            // the split near the end.
            DebugTool.yDebugStr(String.Format("【ClipArcLin】区个数: {0}", param.lyrRegInfo.TmpSFCls.Count));
            DebugTool.yDebugStr(String.Format("【ClipArcLin】线个数: {0}", param.lyrArcInfo.TmpSFCls.Count));
            DebugTool.yDebugStr(String.Format("【ClipArcLin】点个数: {0}", param.lyrNodInfo.TmpSFCls.Count));
            // This TopoOperation is used here only to turn a region split class into boundary
            // lines.
            TopoOperation topop = new TopoOperation();

            SFeatureCls sfclsSplit = null;
            // A polyline split class is used as it is. A region split class is converted into a
            // new polyline class in the same database, named "Temp-" plus a GUID so repeated runs
            // never collide on the name.
            if (param.sfclsSplitLin.GeomType == GeomType.eGeomPolyline)
            {
                sfclsSplit = param.sfclsSplitLin;
            }
            else if (param.sfclsSplitLin.GeomType == GeomType.eGeomRegion)
            {
                sfclsSplit = param.sfclsSplitLin.GDataBase.GetXClass(XClsType.emXClsSimpleFeatureCls) as SFeatureCls;
                sfclsSplit.Create("Temp-" + Guid.NewGuid().ToString(), GeomType.eGeomPolyline,0,0, null);
                topop.SRegToSLin(param.sfclsSplitLin, sfclsSplit);
            }
            // Any geometry type other than polyline or region leaves sfclsSplit null and ends the
            // method with false. The optional exports above may already have run, but no temporary
            // class has been changed.
            if (sfclsSplit == null) return false;

            // Every split line is appended to the arc class with no attributes or info. The clip
            // below then cuts existing boundary lines where they cross these new lines.
            RecordSet rs = sfclsSplit.Select(null);
            if (rs != null && rs.Count > 0)
            {
                rs.MoveFirst();
                while (!rs.IsEOF)
                {
                    long id = param.lyrArcInfo.TmpSFCls.Append(rs.Geometry, null, null);
                    rs.MoveNext();
                }
            }
            // Only the polyline class created above is closed; a polyline split class belongs to
            // param and stays open.
            if (param.sfclsSplitLin.GeomType == GeomType.eGeomRegion)
            {
                sfclsSplit.Close();
            }
            SpatialAnalysis spatialAnalysis = new SpatialAnalysis();
            spatialAnalysis.ShowBar = false;
            // The tolerance defaults to 0.005. A missing key leaves strTmp null, TryParse then
            // sets dEspTmp to 0, and the check below restores 0.005. A stored "0.01" gives 0.01.
            double dEspTmp = 0.005;
            string strTmp = null;
            dicPar.TryGetValue("剪断线容差", out strTmp);
            double.TryParse(strTmp, out dEspTmp);
            if (dEspTmp < 1e-8)
                dEspTmp = 0.005;
            // The clip mode must be set before ClipArc runs. ClipArc is given a null second
            // argument and works on the whole arc class, returning the new and deleted arc OIDs.
            bool bSetCilp = spatialAnalysis.SetClipType(ClipRefMode.eClip_LeftOnly | ClipRefMode.eClip_HereLeft);
            ObjectIDs newArcIDs = null; ObjectIDs delArcIDs = null;
            bool bClip = spatialAnalysis.ClipArc(param.lyrArcInfo.TmpSFCls, null, out newArcIDs, out delArcIDs);
            // sfclsNewReg is a temporary region class opened from the region class and filled by
            // LinToReg with every region that the clipped arcs enclose. It stays open through the
            // matching loop and is closed with CloseTmpCls further down.
            SFeatureCls sfclsNewReg = AlterCommonOper.OpenTmpCls(param.lyrRegInfo.TmpSFCls, null, null);
            LinToReg(param.lyrArcInfo.TmpSFCls, sfclsNewReg, param.dEsp);
            if (bExport6x)
            {
                BaseClsOper.bridadorClsExportTo6x(sfclsNewReg, String.Format("{0}\\提取线拓扑成区.wp", param.strDir), true);
            }
            string sConnStr = null;
            if (param._bUnionZd)
            {
                sConnStr = AlterCommonOper.GetOfficeConnStr();
            }
            // listEditedOID holds regions appended during this loop, so they are passed over when
            // later new regions look for an existing match. listCutOID holds existing regions
            // whose area differs from the new region found inside a split region. dicUpdate maps
            // an existing region OID to a replacement geometry.
            List<long> listEditedOID = new List<long>();
            List<long> listCutOID = new List<long>();
            Dictionary<long, IGeometry> dicUpdate = new Dictionary<long, IGeometry>();
            RecordSet rsNewReg = sfclsNewReg.Select(null);
            if (rsNewReg != null && rsNewReg.Count > 0)
            {
                rsNewReg.MoveFirst();
                while (!rsNewReg.IsEOF)
                {
                    // Each rebuilt region is matched to existing regions only through its label
                    // point, not through overlap of the outlines.
                    GeoPolygon geoNewReg = rsNewReg.Geometry as GeoPolygon;
                    if (geoNewReg != null)
                    {
                        // A region with no computable label point is skipped and changes nothing.
                        MapGIS.GeoObjects.Geometry.Dot ptLabel = geoNewReg.CaculateLabel();
                        if (ptLabel == null)
                        {
                            rsNewReg.MoveNext();
                            continue;
                        }
                        // The search box is a square of side 2 × param.dEsp centred on the label.
                        // With dEsp 0.001 and a label at (100, 200), the box runs from 99.999 to
                        // 100.001 in X and from 199.999 to 200.001 in Y.
                        QueryDef query = new QueryDef();
                        query.SetRect(new Rect(ptLabel.X - param.dEsp, ptLabel.Y - param.dEsp, ptLabel.X + param.dEsp, ptLabel.Y + param.dEsp),
                            SpaQueryMode.eSpaQueryModeIntersect);
                        RecordSet rsInRegion = param.lyrRegInfo.TmpSFCls.Select(query);
                        if (rsInRegion != null && rsInRegion.Count > 0)
                        {
                            rsInRegion.MoveFirst();
                            while (!rsInRegion.IsEOF)
                            {
                                // Moves past regions appended earlier in this same loop, so the
                                // new region is matched against a region that existed before. The
                                // loop stops at the first other record, or at EOF when every hit
                                // was appended here.
                                if (listEditedOID.Contains(rsInRegion.CurrentID))
                                {
                                    rsInRegion.MoveNext();
                                    continue;
                                }
                                else
                                    break;
                            }
                            // If a split region also covers the label point, the area comparison
                            // below decides the case. If no split region covers it, the existing
                            // region is queued in dicUpdate to take the new geometry, and only the
                            // first geometry queued for an OID is kept. When sfclsSplitReg is
                            // null, neither case applies and the region is left alone.
                            if (param.sfclsSplitReg != null)
                            {
                                RecordSet rsOutRegion = param.sfclsSplitReg.Select(query);
                                if (rsOutRegion != null && rsOutRegion.Count > 0)
                                {
                                    GeoPolygon geoInRegion = rsInRegion.Geometry as GeoPolygon;
                                    if (geoInRegion != null)
                                    {
                                        // Equal areas within 1e-7 mean the rebuilt region is the
                                        // existing one unchanged, and nothing is done. For
                                        // example, 50.0 against 50.00000005 differs by 5e-8 and is
                                        // skipped, while 50.0 against 30.0 records a cut.
                                        double dAreaIn = geoInRegion.CalArea();
                                        double dAreaNew = geoNewReg.CalArea();
                                        if (Math.Abs(dAreaIn - dAreaNew) >= 1e-7)
                                        {
                                            if (!listCutOID.Contains(rsInRegion.CurrentID))
                                                listCutOID.Add(rsInRegion.CurrentID);
                                            // Yes maps to Self and No maps to Other. Cancel
                                            // returns false at once and skips every later step of
                                            // this method, including closing sfclsNewReg and
                                            // rebuilding points.
                                            if (clipUnionInside == ClipType.None)
                                            {
                                                DialogResult rlt = DevExpress.XtraEditors.XtraMessageBox.Show("新增自然资源单元与已有自然资源单元相交，保持新增自然资源单元范围不变请选'是',保持已有自然资源单元范围不变选择'否'！", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                                                if (rlt == DialogResult.Yes)
                                                    clipUnionInside = ClipType.Self;
                                                else if (rlt == DialogResult.No)
                                                    clipUnionInside = ClipType.Other;
                                                else return false;
                                            }
                                            // Self appends the new geometry with no attributes.
                                            // Other appends it with the attributes and info of the
                                            // matched existing region. In both cases the new OID
                                            // goes into listEditedOID, and the existing region is
                                            // kept here because it sits in listCutOID.
                                            switch (clipUnionInside)
                                            {
                                                case ClipType.Self:
                                                    long k1 = param.lyrRegInfo.TmpSFCls.Append(rsNewReg.Geometry, null, null);
                                                    listEditedOID.Add(k1);
                                                    break;
                                                case ClipType.Other:
                                                    long k2 = param.lyrRegInfo.TmpSFCls.Append(rsNewReg.Geometry, rsInRegion.Att, rsInRegion.Info);
                                                    listEditedOID.Add(k2);
                                                    break;
                                            }
                                        }
                                    }
                                }
                                else if (!dicUpdate.ContainsKey(rsInRegion.CurrentID))
                                    dicUpdate.Add(rsInRegion.CurrentID, rsNewReg.Geometry);

                            }
                        }
                        else
                        {
                            // No existing region lies at the label point. The new region is
                            // appended without attributes only if a split region covers the point;
                            // otherwise it is ignored.
                            if (param.sfclsSplitReg != null)
                            {
                                RecordSet rsInRangeIn = param.sfclsSplitReg.Select(query);
                                if (rsInRangeIn != null && rsInRangeIn.Count > 0)
                                {
                                    long k3 = param.lyrRegInfo.TmpSFCls.Append(rsNewReg.Geometry, null, null);
                                    listEditedOID.Add(k3);
                                }
                                else
                                {
                                    //范围线内部没有控制区，不操作
                                }
                            }
                        }
                    }
                    rsNewReg.MoveNext();
                }
            }
            
            // Replacement geometries are written only after the matching loop ends. Each update
            // reads back the region's current attributes and info by OID, so only the shape
            // changes.
            if (dicUpdate.Count > 0)
            {
                foreach (var item in dicUpdate)
                {
                    param.lyrRegInfo.TmpSFCls.Update(item.Key, item.Value, param.lyrRegInfo.TmpSFCls.GetAtt(item.Key), param.lyrRegInfo.TmpSFCls.GetInfo(item.Key));
                }
            }

            // Runs only when there is more than one split region. For each cut region whose
            // geometry was not replaced, every region touching it that is not itself a cut region
            // is deleted, and that includes regions appended above. For example, with cut OIDs {5}
            // and touching OIDs {9, 12}, regions 9 and 12 are deleted.
            if (param.sfclsSplitReg != null && param.sfclsSplitReg.Count > 1)
            {
                foreach (var item in listCutOID)
                {
                    if (dicUpdate.ContainsKey(item))
                        continue;
                    List<long> listDelId = new List<long>();
                    IGeometry geom = param.lyrRegInfo.TmpSFCls.GetGeometry(item);
                    QueryDef query = new QueryDef();
                    query.SetSpatial(geom, SpaQueryMode.eSpaQueryModeTouch);
                    RecordSet rsTouch = param.lyrRegInfo.TmpSFCls.Select(query);
                    if (rsTouch != null && rsTouch.Count > 0)
                    {
                        rsTouch.MoveFirst();
                        while (!rsTouch.IsEOF)
                        {
                            if (!listCutOID.Contains(rsTouch.CurrentID))
                                listDelId.Add(rsTouch.CurrentID);
                            rsTouch.MoveNext();
                        }
                    }
                    foreach (var item2 in listDelId)
                    {
                        param.lyrRegInfo.TmpSFCls.Delete(item2);
                    }
                }
            }
            // The temporary rebuilt-region class is closed only after every match, update and
            // delete is done.
            if (sfclsNewReg != null)
                AlterCommonOper.CloseTmpCls(sfclsNewReg,true);

            // Rebuilds boundary points. Each vertex returned by Get2Dots for every arc gets a new
            // point unless a point already lies in its 2 × dEsp square. Points appended here are
            // found by later queries, so a vertex shared by two arcs receives only one point.
            RecordSet rsArc = param.lyrArcInfo.TmpSFCls.Select(null);
            if (rsArc != null && rsArc.Count > 0)
            {
                rsArc.MoveFirst();
                while (!rsArc.IsEOF)
                {
                    GeoVarLine varLin = rsArc.Geometry as GeoVarLine;
                    if (varLin != null)
                    {
                        Dots dots = varLin.Get2Dots();
                        int iCount = dots.Count;
                        for (int i = 0; i < iCount; i++)
                        {
                            MapGIS.GeoObjects.Geometry.Dot p = dots.GetItem(i);
                            QueryDef query = new QueryDef();
                            query.SetRect(new Rect(p.X - param.dEsp, p.Y - param.dEsp, p.X + param.dEsp, p.Y + param.dEsp),
                                SpaQueryMode.eSpaQueryModeIntersect);
                            RecordSet rsTouch = param.lyrNodInfo.TmpSFCls.Select(query);
                            if (rsTouch != null && rsTouch.Count > 0)
                                continue;
                            else
                            {
                                // The new point has Z set to 0 and no attributes or info.
                                Dot3D d3d = new Dot3D(p.X, p.Y, 0);
                                MapGIS.GeoObjects.Geometry.GeoPoints pnts = new GeoPoints();
                                pnts.Append(d3d);
                                param.lyrNodInfo.TmpSFCls.Append(pnts, null, null);
                            }
                        }
                    }
                    rsArc.MoveNext();
                }
            }
            // Logs the counts after the split, to be read against the counts logged at the start.
            DebugTool.yDebugStr(String.Format("【ClipArcLin】区分割后个数: {0}", param.lyrRegInfo.TmpSFCls.Count));
            DebugTool.yDebugStr(String.Format("【ClipArcLin】线分割后个数: {0}", param.lyrArcInfo.TmpSFCls.Count));
            DebugTool.yDebugStr(String.Format("【ClipArcLin】点分割后个数: {0}", param.lyrNodInfo.TmpSFCls.Count));
            if (bExport6x)
            {
                BaseClsOper.bridadorClsExportTo6x(param.lyrRegInfo.TmpSFCls, String.Format("{0}\\分割后宗地.wp", param.strDir), true);
                BaseClsOper.bridadorClsExportTo6x(param.lyrArcInfo.TmpSFCls, String.Format("{0}\\分割后界址线.wl", param.strDir), true);
                BaseClsOper.bridadorClsExportTo6x(param.lyrNodInfo.TmpSFCls, String.Format("{0}\\分割后界址点.wt", param.strDir), true);
            }
            // True only means every step was reached. The results of SetClipType and ClipArc are
            // not checked.
            return true;
        }
        /// <summary>
        /// 线裁切区
        /// </summary>
        /// <param name="dicPar"></param>
        /// <param name="bExport6x"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static bool ClipArcLin(Dictionary<string, string> dicPar, bool bExport6x, ref AlterParamer param)
        {
            // Follows the same steps as ClipArcLinForZrzy. The differences are that a BDC_DJZB
            // database object is opened when _bUnionZd is set, and that the overlap dialog is
            // shown only when one of two configuration switches is on.
            if (param.sfclsSplitLin == null || param.lyrRegInfo.TmpSFCls == null || param.lyrArcInfo.TmpSFCls == null || param.lyrNodInfo.TmpSFCls == null) return false;
            // Same role as in ClipArcLinForZrzy: the first dialog answer is reused for the rest of
            // the call.
            ClipType clipUnionInside = ClipType.None;
            if(bExport6x)
            {
                BaseClsOper.bridadorClsExportTo6x(param.sfclsSplitLin, String.Format("{0}\\原始线框.wl", param.strDir), true);
                BaseClsOper.bridadorClsExportTo6x(param.lyrRegInfo.TmpSFCls, String.Format("{0}\\原始宗地.wp", param.strDir), true);
                BaseClsOper.bridadorClsExportTo6x(param.lyrArcInfo.TmpSFCls, String.Format("{0}\\原始界址线.wl", param.strDir), true);
                BaseClsOper.bridadorClsExportTo6x(param.lyrNodInfo.TmpSFCls, String.Format("{0}\\原始界址点.wt", param.strDir), true);
            }

            // Logs the counts before editing, as in ClipArcLinForZrzy.
            DebugTool.yDebugStr(String.Format("【ClipArcLin】区个数: {0}",param.lyrRegInfo.TmpSFCls.Count));
            DebugTool.yDebugStr(String.Format("【ClipArcLin】线个数: {0}",param.lyrArcInfo.TmpSFCls.Count));
            DebugTool.yDebugStr(String.Format("【ClipArcLin】点个数: {0}",param.lyrNodInfo.TmpSFCls.Count));
            TopoOperation topop = new TopoOperation();

            // A region split class is turned into a temporary polyline class named "Temp-" plus a
            // GUID; a polyline split class is used directly. Any other type returns false below.
            SFeatureCls sfclsSplit = null;
            if (param.sfclsSplitLin.GeomType == GeomType.eGeomPolyline)
            {
                sfclsSplit = param.sfclsSplitLin;
            }
            else if (param.sfclsSplitLin.GeomType == GeomType.eGeomRegion)
            {
                sfclsSplit = param.sfclsSplitLin.GDataBase.GetXClass(XClsType.emXClsSimpleFeatureCls) as SFeatureCls;
                sfclsSplit.Create("Temp-" + Guid.NewGuid().ToString(), GeomType.eGeomPolyline,0,0, null);
                topop.SRegToSLin(param.sfclsSplitLin, sfclsSplit);
            }
            if (sfclsSplit == null) return false;

            // The split lines are appended to the arc class without attributes so that ClipArc
            // cuts existing boundary lines where they cross.
            RecordSet rs = sfclsSplit.Select(null);
            if (rs != null && rs.Count > 0)
            {
                rs.MoveFirst();
                while (!rs.IsEOF)
                {
                    long id = param.lyrArcInfo.TmpSFCls.Append(rs.Geometry, null, null);
                    rs.MoveNext();
                }
            }
            if (param.sfclsSplitLin.GeomType == GeomType.eGeomRegion)
            {
                sfclsSplit.Close();
            }
            SpatialAnalysis spatialAnalysis = new SpatialAnalysis();
            spatialAnalysis.ShowBar = false;
            // Same parsing as in ClipArcLinForZrzy: a missing or unparsable "剪断线容差" value, or one
            // below 1e-8, becomes 0.005.
            double dEspTmp = 0.005;
            string strTmp = null;
            dicPar.TryGetValue("剪断线容差", out strTmp);
            double.TryParse(strTmp, out dEspTmp);
            if (dEspTmp < 1e-8)
                dEspTmp = 0.005;
            // The clip mode is set before ClipArc, which then runs over the whole arc class.
            bool bSetCilp = spatialAnalysis.SetClipType(ClipRefMode.eClip_LeftOnly | ClipRefMode.eClip_HereLeft);
            ObjectIDs newArcIDs = null; ObjectIDs delArcIDs = null;
            bool bClip = spatialAnalysis.ClipArc(param.lyrArcInfo.TmpSFCls, null, out newArcIDs, out delArcIDs);
            // Temporary region class filled by LinToReg from the clipped arcs. It is closed with
            // CloseTmpCls after the delete pass.
            SFeatureCls sfclsNewReg = AlterCommonOper.OpenTmpCls(param.lyrRegInfo.TmpSFCls, null, null);
            LinToReg(param.lyrArcInfo.TmpSFCls, sfclsNewReg,param.dEsp);
            if(bExport6x)
            {
                BaseClsOper.bridadorClsExportTo6x(sfclsNewReg, String.Format("{0}\\提取线拓扑成区.wp",param.strDir),true);
            }
            // dbInnDjzb is created only when param._bUnionZd is set and is closed right after the
            // matching loop.
            CBaseOleDb dbInnDjzb = null;
            string sConnStr = null;
            if (param._bUnionZd)
            {
                sConnStr = AlterCommonOper.GetOfficeConnStr();
                dbInnDjzb = new CBaseOleDb("BDC_DJZB", sConnStr);
            }
            // These collections have the same roles as in ClipArcLinForZrzy: OIDs appended in this
            // loop, cut existing regions, and queued geometry replacements.
            List<long> listEditedOID = new List<long>();
            List<long> listCutOID = new List<long>();
            Dictionary<long, IGeometry> dicUpdate = new Dictionary<long, IGeometry>();
            RecordSet rsNewReg = sfclsNewReg.Select(null);
            if(rsNewReg != null && rsNewReg.Count > 0)
            {
                rsNewReg.MoveFirst();
                while (!rsNewReg.IsEOF)
                {
                    GeoPolygon geoNewReg = rsNewReg.Geometry as GeoPolygon;
                    if(geoNewReg != null)
                    {
                        // A region whose label point cannot be computed is skipped.
                        MapGIS.GeoObjects.Geometry.Dot ptLabel = geoNewReg.CaculateLabel();
                        if (ptLabel == null)
                        {
                            rsNewReg.MoveNext();
                            continue;
                        }
                        // The search box is a square of side 2 × param.dEsp around the label
                        // point, queried for intersection.
                        QueryDef query = new QueryDef();
                        query.SetRect(new Rect(ptLabel.X - param.dEsp, ptLabel.Y - param.dEsp, ptLabel.X + param.dEsp, ptLabel.Y + param.dEsp),
                            SpaQueryMode.eSpaQueryModeIntersect);
                        RecordSet rsInRegion = param.lyrRegInfo.TmpSFCls.Select(query);
                        if(rsInRegion != null && rsInRegion.Count > 0)
                        {
                            // Moves past regions appended earlier in this loop and stops at the
                            // first other one, or at EOF.
                            rsInRegion.MoveFirst();
                            while(!rsInRegion.IsEOF)
                            {
                                if(listEditedOID.Contains(rsInRegion.CurrentID))
                                {
                                    rsInRegion.MoveNext();
                                    continue;
                                }
                                else
                                    break;
                            }
                            // Without a split region at the label point, the existing region is
                            // queued for a geometry update instead. A null sfclsSplitReg makes no
                            // change.
                            if (param.sfclsSplitReg != null)
                            {
                                RecordSet rsOutRegion = param.sfclsSplitReg.Select(query);
                                if (rsOutRegion != null && rsOutRegion.Count > 0)
                                {
                                    GeoPolygon geoInRegion = rsInRegion.Geometry as GeoPolygon;
                                    if (geoInRegion != null)
                                    {
                                        double dAreaIn = geoInRegion.CalArea();
                                        double dAreaNew = geoNewReg.CalArea();
                                        // Areas equal within 1e-7 mean the region is unchanged. A
                                        // larger difference marks the existing region as cut.
                                        if (Math.Abs(dAreaIn - dAreaNew) >= 1e-7)
                                        {
                                            if (!listCutOID.Contains(rsInRegion.CurrentID))
                                                listCutOID.Add(rsInRegion.CurrentID);
                                            // bsDJZQ turns on the Self/Other dialog. Either
                                            // configuration key whose value is exactly "是" sets
                                            // it; a missing key or any other value leaves it
                                            // false.
                                            bool bsDJZQ = false;
                                            // GetConfig is called with two empty strings for every
                                            // cut region found, so the switches are reread inside
                                            // the loop.
                                            Dictionary<string,string> dic = Alter_GeomtryFunc.GetConfig("", "");
                                            if (dic.ContainsKey("郑州特殊需求"))
                                            {
                                                  if (dic["郑州特殊需求"] == "是")
                                                {
                                                    bsDJZQ = true;
                                                }
                                            }
                                            if (dic.ContainsKey("是否变更优化"))
                                            {
                                                if (dic["是否变更优化"] == "是")
                                                {
                                                    bsDJZQ = true;
                                                }
                                            }
                                            // With the switches on, the handling matches
                                            // ClipArcLinForZrzy: one dialog, where Cancel returns
                                            // false immediately, and then Self or Other for every
                                            // overlap.
                                            if (bsDJZQ)
                                            { 
                                                if (clipUnionInside == ClipType.None)
                                                {
                                                    DialogResult rlt = DevExpress.XtraEditors.XtraMessageBox.Show("新增宗地与已有宗地相交，保持新增宗地范围不变(已有宗地已发证除外)请选'是',保持已有宗地范围不变选择'否'！", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                                                    if (rlt == DialogResult.Yes)
                                                        clipUnionInside = ClipType.Self;
                                                    else if (rlt == DialogResult.No)
                                                        clipUnionInside = ClipType.Other;
                                                    else return false;
                                                }
                                                // Self appends the geometry without attributes.
                                                // Other copies the matched region's attributes and
                                                // info onto the appended geometry.
                                                switch (clipUnionInside)
                                                {
                                                    case ClipType.Self:
                                                        long k1 = param.lyrRegInfo.TmpSFCls.Append(rsNewReg.Geometry, null, null);
                                                        listEditedOID.Add(k1);
                                                        break;
                                                    case ClipType.Other:
                                                        long k2 = param.lyrRegInfo.TmpSFCls.Append(rsNewReg.Geometry, rsInRegion.Att, rsInRegion.Info);
                                                        listEditedOID.Add(k2);
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                // With both switches off, no dialog appears, and
                                                // every overlapping new region is appended without
                                                // attributes, the same as a Self answer.
                                                long k1 = param.lyrRegInfo.TmpSFCls.Append(rsNewReg.Geometry, null, null);
                                                listEditedOID.Add(k1);
                                            }
                                        }
                                    }
                                }
                                else if (!dicUpdate.ContainsKey(rsInRegion.CurrentID))
                                    dicUpdate.Add(rsInRegion.CurrentID, rsNewReg.Geometry);

                            }
                        }
                        else
                        {
                            // No existing region at the label: the new region is appended only if
                            // a split region covers the label point.
                            if(param.sfclsSplitReg != null)
                            {
                                RecordSet rsInRangeIn = param.sfclsSplitReg.Select(query);
                                if(rsInRangeIn != null && rsInRangeIn.Count > 0)
                                {
                                    long k3 = param.lyrRegInfo.TmpSFCls.Append(rsNewReg.Geometry, null, null);
                                    listEditedOID.Add(k3);
                                }
                                else
                                {
                                    //范围线内部没有控制区，不操作
                                }
                            }
                        }
                    }
                    rsNewReg.MoveNext();
                }
            }
            // Closed once the matching loop has finished.
            if(dbInnDjzb != null)
            {
                dbInnDjzb.Close();
            }
            // Geometry replacements are applied after the loop, and each one keeps the region's
            // current attributes and info.
            if (dicUpdate.Count > 0)
            {
                foreach (var item in dicUpdate)
                {
                    param.lyrRegInfo.TmpSFCls.Update(item.Key, item.Value, param.lyrRegInfo.TmpSFCls.GetAtt(item.Key), param.lyrRegInfo.TmpSFCls.GetInfo(item.Key));
                }
            }

            // With two or more split regions, regions that touch a cut region and are not cut
            // regions themselves are deleted. Cut regions whose geometry was replaced are skipped
            // as the centre of this search.
            if (param.sfclsSplitReg != null && param.sfclsSplitReg.Count > 1)
            {
                foreach (var item in listCutOID)
                {
                    if (dicUpdate.ContainsKey(item))
                        continue;
                    List<long> listDelId = new List<long>();
                    IGeometry geom = param.lyrRegInfo.TmpSFCls.GetGeometry(item);
                    QueryDef query = new QueryDef();
                    query.SetSpatial(geom, SpaQueryMode.eSpaQueryModeTouch);
                    RecordSet rsTouch = param.lyrRegInfo.TmpSFCls.Select(query);
                    if (rsTouch != null && rsTouch.Count > 0)
                    {
                        rsTouch.MoveFirst();
                        while (!rsTouch.IsEOF)
                        {
                            if (!listCutOID.Contains(rsTouch.CurrentID))
                                listDelId.Add(rsTouch.CurrentID);
                            rsTouch.MoveNext();
                        }
                    }
                    foreach (var item2 in listDelId)
                    {
                        param.lyrRegInfo.TmpSFCls.Delete(item2);
                    }
                }
            }
            // The rebuilt-region class is closed before the point pass, which reads only the arc
            // and point classes.
            if (sfclsNewReg != null)
                AlterCommonOper.CloseTmpCls(sfclsNewReg,true);

            // Each arc vertex without a point inside its 2 × dEsp square gets a new point with Z
            // set to 0. Points added earlier in this pass count for later vertices.
            RecordSet rsArc = param.lyrArcInfo.TmpSFCls.Select(null);
            if(rsArc != null && rsArc.Count > 0)
            {
                rsArc.MoveFirst();
                while(!rsArc.IsEOF)
                {
                    GeoVarLine varLin = rsArc.Geometry as GeoVarLine;
                    if(varLin != null)
                    {
                        Dots dots = varLin.Get2Dots();
                        int iCount = dots.Count;
                        for(int i=0;i<iCount;i++)
                        {
                            MapGIS.GeoObjects.Geometry.Dot p = dots.GetItem(i);
                            QueryDef query = new QueryDef();
                            query.SetRect(new Rect(p.X - param.dEsp, p.Y - param.dEsp, p.X + param.dEsp, p.Y + param.dEsp),
                                SpaQueryMode.eSpaQueryModeIntersect);
                            RecordSet rsTouch = param.lyrNodInfo.TmpSFCls.Select(query);
                            if (rsTouch != null && rsTouch.Count > 0)
                                continue;
                            else
                            {
                                Dot3D d3d = new Dot3D(p.X, p.Y, 0);
                                MapGIS.GeoObjects.Geometry.GeoPoints pnts = new GeoPoints();
                                pnts.Append(d3d);
                                param.lyrNodInfo.TmpSFCls.Append(pnts, null, null);
                            }
                        }
                    }
                    rsArc.MoveNext();
                }
            }
            // Logs the counts after the split.
            DebugTool.yDebugStr(String.Format("【ClipArcLin】区分割后个数: {0}",param.lyrRegInfo.TmpSFCls.Count));
            DebugTool.yDebugStr(String.Format("【ClipArcLin】线分割后个数: {0}",param.lyrArcInfo.TmpSFCls.Count));
            DebugTool.yDebugStr(String.Format("【ClipArcLin】点分割后个数: {0}",param.lyrNodInfo.TmpSFCls.Count));
            if(bExport6x)
            {
                BaseClsOper.bridadorClsExportTo6x(param.lyrRegInfo.TmpSFCls, String.Format("{0}\\分割后宗地.wp",param.strDir),true);
                BaseClsOper.bridadorClsExportTo6x(param.lyrArcInfo.TmpSFCls, String.Format("{0}\\分割后界址线.wl",param.strDir),true);
                BaseClsOper.bridadorClsExportTo6x(param.lyrNodInfo.TmpSFCls, String.Format("{0}\\分割后界址点.wt",param.strDir),true);
            }
            // Returns true without checking the clip results.
            return true;
        }
        /// <summary>
        /// 将线拓扑成区
        /// </summary>
        /// <param name="sfclsLin"></param>
        /// <param name="sfclsReg"></param>
        /// <param name="dEsp"></param>
        public static void LinToReg(SFeatureCls sfclsLin, SFeatureCls sfclsReg, double dEsp)
        {
            // Wrong geometry types or null classes make the method return silently, and sfclsReg
            // is left unchanged.
            if (sfclsLin == null || sfclsLin.GeomType != GeomType.eGeomPolyline)
                return;
            if (sfclsReg == null || sfclsReg.GeomType != GeomType.eGeomRegion)
                return;

            // Collects the OID of every line in the class, so TopoRegion builds regions from all
            // lines, not from a selection.
            ObjectIDs oids = new ObjectIDs();
            RecordSet rs = sfclsLin.Select(null);
            if (rs != null && rs.Count > 0)
            {
                rs.MoveFirst();
                while (!rs.IsEOF)
                {
                    ObjectID id = new ObjectID();
                    id.Int64Val = rs.CurrentID;
                    oids.Append(id);
                    rs.MoveNext();
                }
            }
            ObjectIDs oidsReg = new ObjectIDs();
            TopoOperation top = new TopoOperation();
            // Regions are written into sfclsReg. The output OID list is not used; callers read the
            // regions straight from sfclsReg.
            top.TopoRegion(sfclsLin, oids, sfclsReg, out oidsReg);
            DebugTool.yDebugStr(String.Format("【LinToReg】区个数: {0}",sfclsReg.Count));
        }
        /// <summary>
        /// 范围线内部是否有区
        /// </summary>
        /// <param name="sfclsSplit"></param>
        /// <param name="sfclsReg"></param>
        /// <param name="dEsp"></param>
        /// <returns></returns>
        public static List<long> ContainsReg(SFeatureCls sfclsSplit, SFeatureCls sfclsReg, double dEsp)
        {
            // Returns the OIDs of regions in sfclsReg that touch any split region. An OID appears
            // once for each split region it touches, so duplicates are possible. Null inputs
            // return an empty list.
            List<long> listResultId = new List<long>();
            if (sfclsSplit == null || sfclsReg == null)
                return listResultId;
            SFeatureCls sfclsRegLine = null;
            // Split lines are first turned into regions in a new "Temp-"+GUID class; a region
            // split class is queried directly.
            if (sfclsSplit.GeomType == GeomType.eGeomPolyline)
            {
                sfclsRegLine = sfclsSplit.GDataBase.GetXClass(XClsType.emXClsSimpleFeatureCls) as SFeatureCls;
                sfclsRegLine.Create("Temp-" + Guid.NewGuid().ToString(), GeomType.eGeomRegion,0,0, null);
                LinToReg(sfclsSplit, sfclsRegLine, dEsp);
            }
            else if(sfclsSplit.GeomType == GeomType.eGeomRegion)
            {
                sfclsRegLine = sfclsSplit;
            }
            RecordSet rsLine = sfclsRegLine.Select(null);
            if (rsLine != null && rsLine.Count > 0)
            {
                rsLine.MoveFirst();
                while (!rsLine.IsEOF)
                {
                    QueryDef qry = new QueryDef();
                    // Uses the touch mode, so results depend on how
                    // SpaQueryMode.eSpaQueryModeTouch treats regions that share edges with the
                    // split region.
                    qry.SetSpatial(rsLine.Geometry, SpaQueryMode.eSpaQueryModeTouch);
                    RecordSet rsTmp = sfclsReg.Select(qry);
                    if (rsTmp != null && rsTmp.Count > 0)
                    {
                        rsTmp.MoveFirst();
                        while (!rsTmp.IsEOF)
                        {
                            listResultId.Add(rsTmp.CurrentID);
                            rsTmp.MoveNext();
                        }
                    }
                    rsLine.MoveNext();
                }
            }
            // Only the temporary region class made from lines is closed; a region split class
            // belongs to the caller.
            if (sfclsSplit.GeomType == GeomType.eGeomPolyline)
            {
                sfclsRegLine.Close();
            }
            return listResultId;
        }
        /// <summary>
        /// 合并同一范围线内的区
        /// </summary>
        /// <param name="bUnionZd"></param>
        /// <param name="listUnionOids"></param>
        /// <param name="sfclsReg"></param>
        /// <param name="sfclsLin"></param>
        /// <param name="sfclsPnt"></param>
        /// <param name="strFldGrp"></param>
        /// <param name="strFldArea"></param>
        /// <param name="dEsp"></param>
        public static void UnionArcReg(bool bUnionZd, List<long> listUnionOids, SFeatureCls sfclsReg, SFeatureCls sfclsLin, SFeatureCls sfclsPnt,
            string strFldGrp, string strFldArea, double dEsp)
        {
            // Does nothing unless merging is enabled.
            if (!bUnionZd)
                return;

            // Fewer than two OIDs means there is nothing to merge, so a single region or an empty
            // group is a silent no-op.
            if (sfclsReg == null || sfclsLin == null || sfclsPnt == null || listUnionOids == null || listUnionOids.Count < 2)
                return;

            DebugTool.yDebugStr(String.Format("【UnionArcReg】区合并个数: {0}",listUnionOids.Count));
            TopoOperation top = new TopoOperation();
            // Wraps each OID in an ObjectID, the form TopoOperation.UnionRegion expects.
            ObjectIDs inOidsReg = new ObjectIDs();
            foreach (long id in listUnionOids)
            {
                ObjectID objId = new ObjectID();
                objId.Int64Val = id;
                inOidsReg.Append(objId);
            }
            ObjectIDs outOidsReg = null;
            // The first OID returned is read as the merged region and becomes the reference for
            // finding inner arcs.
            bool bUnion = top.UnionRegion(sfclsReg, inOidsReg, out outOidsReg);
            List<long> listArcIds = new List<long>();
            if (outOidsReg.Count > 0)
            {
                // Every arc that GeoVarLine.Within reports inside the merged polygon, at tolerance
                // 1e-14, is collected once for deletion. These arcs are deleted at the very end,
                // after the point pass.
                GeoPolygon geoReg = sfclsReg.GetGeometry(outOidsReg.GetItem(0).Int64Val) as GeoPolygon;
                if (geoReg != null)
                {
                    RecordSet rsLin = sfclsLin.Select(null);
                    if (rsLin != null && rsLin.Count > 0)
                    {
                        rsLin.MoveFirst();
                        while (!rsLin.IsEOF)
                        {
                            GeoVarLine linTmp = rsLin.Geometry as GeoVarLine;
                            if (linTmp != null)
                            {
                                bool bWithin = linTmp.Within(geoReg, 1e-14);
                                if (bWithin)
                                {
                                    if (!listArcIds.Contains(rsLin.CurrentID))
                                    {
                                        listArcIds.Add(rsLin.CurrentID);
                                    }
                                }
                            }
                            rsLin.MoveNext();
                        }
                    }
                }
            }
            // A temporary line class receives the outlines of every region in sfclsReg after the
            // merge. Points are judged against these outlines, not against sfclsLin, so deleting
            // arcs later does not change which points go.
            SFeatureCls sfclsTmpLin = AlterCommonOper.OpenTmpCls(sfclsLin, null, null);
            if (sfclsTmpLin == null)
                return;
            top.SRegToSLin(sfclsReg, sfclsTmpLin);
            // Each point whose first vertex has no region outline within its 2 × dEsp square is
            // marked for deletion. For example, with dEsp 0.001, a point left on an inner edge
            // removed by the merge finds no outline and is deleted.
            List<long> listDotIds = new List<long>();
            RecordSet rsDot = sfclsPnt.Select(null);
            if (rsDot != null && rsDot.Count > 0)
            {
                rsDot.MoveFirst();
                while (!rsDot.IsEOF)
                {
                    GeoPoints gps = rsDot.Geometry as GeoPoints;
                    if (gps != null)
                    {
                        Dots3D dots = gps.GetDots();
                        if (dots.Count > 0)
                        {
                            Dot3D dot = dots.GetItem(0);
                            QueryDef qry = new QueryDef();
                            qry.SetRect(new Rect(dot.X - dEsp, dot.Y - dEsp, dot.X + dEsp, dot.Y + dEsp),
                                SpaQueryMode.eSpaQueryModeIntersect);
                            RecordSet rsTmp = sfclsTmpLin.Select(qry);
                            if (rsTmp == null || rsTmp.Count == 0)
                            {
                                if (!listDotIds.Contains(rsDot.CurrentID))
                                {
                                    listDotIds.Add(rsDot.CurrentID);
                                }
                            }
                        }
                    }
                    rsDot.MoveNext();
                }
            }
            // Points are deleted only when DelBaseOper.CheckDelVecOIDCount accepts the number of
            // points to delete. The arcs are gated the same way below.
            if (DelBaseOper.CheckDelVecOIDCount(listDotIds.Count))
            {
                foreach (long id in listDotIds)
                {
                    DebugTool.yDebugStr("【测试】删除点OID ：" + id);
                    sfclsPnt.Delete(id);
                }
            }
            // The outline class is closed once the points are judged, and before the arcs are
            // deleted.
            AlterCommonOper.CloseTmpCls(sfclsTmpLin, true);
            if (DelBaseOper.CheckDelVecOIDCount(listArcIds.Count))
            {
                foreach (long id in listArcIds)
                {
                    DebugTool.yDebugStr("【测试】删除线OID ：" + id);
                    sfclsLin.Delete(id);
                }
            }
        }
        /// <summary>
        /// 检查控制区线是否符合要求
        /// </summary>
        /// <param name="sfclsSplit"></param>
        /// <param name="sfclsReg"></param>
        /// <param name="lyrRegInfo"></param>
        /// <param name="lyrArcInfo"></param>
        /// <param name="dEsp"></param>
        /// <param name="strErrorInfo"></param>
        /// <returns></returns>
        public static bool CheckSplitReg(ref SFeatureCls sfclsSplit, ref SFeatureCls sfclsReg, MG_LayerInfo lyrRegInfo, MG_LayerInfo lyrArcInfo, 
            double dEsp, out string strErrorInfo)
        {
            // Two paths are possible. If split lines exist, they must be closed, and they are
            // turned into regions that replace sfclsReg. If no split lines exist, a drawn region
            // class is required and is turned into lines that replace sfclsSplit. Either ref
            // argument may come back as a new temporary class opened here.
            strErrorInfo = "";
            if (sfclsSplit != null && sfclsSplit.Count > 0)
            {
                RecordSet rs = sfclsSplit.Select(new QueryDef());
                rs.MoveFirst();
                // The record loop continues while the current record has attributes.
                while (rs.Att != null)
                {
                    IGeoLine geoLine = null;
                    // For a multi-line geometry only its first part is tested. A single line is
                    // tested as it is.
                    GeometryType eGeomTypeLine = sfclsSplit.GetGeometryType(rs.CurrentID);
                    IGeometry geom = sfclsSplit.GetGeometry(rs.CurrentID);
                    switch (eGeomTypeLine)
                    {
                        case GeometryType.eGeoLines:
                            GeoLines varLins = geom as GeoLines;
                            geoLine = varLins[0] as IGeoLine;
                            break;
                        case GeometryType.eGeoLine:
                            geoLine = geom as IGeoLine;
                            break;
                    }
                    // Every split feature has to close within 0.0001. The first open one stops the
                    // check with an error message and returns false, and sfclsReg is left
                    // unchanged.
                    if (!BaseGeometryOper.IsLinClose(geoLine as GeoVarLine, 0.0001))
                    {
                        strErrorInfo = "解析线未封闭，不符合变更要求";
                        return false;
                    }
                    rs.MoveNext();
                }
                // sfclsReg is replaced by a temporary class opened from the region layer and
                // filled by LinToReg from the split lines.
                sfclsReg = AlterCommonOper.OpenTmpCls(lyrRegInfo.TmpSFCls, null, null);
                LinToReg(sfclsSplit, sfclsReg, dEsp);
                DebugTool.yDebugStr(String.Format("【测试】线新增房屋，线生成区,区个数: {0}", sfclsReg.Count));
            }
            else if (sfclsSplit == null || !(sfclsSplit.Count > 0))
            {
                // With no split lines, a region class holding at least one feature is required;
                // otherwise the method reports that neither was drawn and returns false.
                if (sfclsReg == null || !(sfclsReg.Count > 0))
                {
                    strErrorInfo = "未绘制需要的区或线！";
                    return false;
                }
                // sfclsSplit is replaced by a temporary class opened from the arc layer and filled
                // with lines taken from the regions.
                sfclsSplit = AlterCommonOper.OpenTmpCls(lyrArcInfo.TmpSFCls, null, null);
                AlterCommonOper.GetLineByReg(sfclsReg, sfclsSplit);
                DebugTool.yDebugStr(String.Format("【测试】线新增房屋，区转线,线个数: {0}", sfclsSplit.Count));
                if (sfclsSplit != null)
                {
                    TopoChecker ck = new TopoChecker();
                    ObjectIDs oids = new ObjectIDs();
                    // Self-crossing lines are only logged as a possible overlap problem and do not
                    // make the check fail.
                    ck.SelfCrossCheck(sfclsSplit, out oids);
                    if (oids.Count > 0)
                    {
                        DebugTool.yDebugStr("该数据可能存在潜在的重叠线拓扑错误！");
                    }
                }
            }

            // True when either path completes, including when self-crossings were found.
            return true;
        }
        /// <summary>
        /// 检查控制区是否在范围内及控制区拓扑错误
        /// </summary>
        /// <param name="lyrRegInfo"></param>
        /// <param name="sfclsReg"></param>
        /// <param name="lstSfcls"></param>
        /// <param name="strErrorInfo"></param>
        /// <returns></returns>
        public static bool CheckRegionAndTopo(MG_LayerInfo lyrRegInfo,SFeatureCls sfclsReg, List<SFeatureCls> lstSfcls, out string strErrorInfo)
        {
            strErrorInfo = "";
            bool bCross = false;
            bool bIn = false;
            // Needs at least one range class, such as an administrative or cadastral subdivision
            // layer; otherwise the operation is cancelled.
            if (lstSfcls == null || lstSfcls.Count == 0)
            {
                strErrorInfo = "当前不存在行政区或地籍子区图层,操作取消";
                return false;
            }
            // Passes if AlterCommonOper.IsRegInRange accepts the regions for any single range
            // class; the first match ends the search.
            foreach (var item in lstSfcls)
            {
                if (AlterCommonOper.IsRegInRange(sfclsReg, item))
                {
                    bIn = true;
                    break;
                }
            }
            if (!bIn)
            {
                strErrorInfo = "新增宗地部分或全 部不在当前行政区或地籍子区范围内!";
                return false;
            }
            SFeatureCls sfclsCrossDjzq = null;
            List<Int64> crossoids = new List<Int64>();
            // Only the first range class that the regions cross is kept, together with the crossed
            // OIDs collected into crossoids.
            foreach (var item in lstSfcls)
            {
                if (Alter_GeomtryFunc.IsCrossSomeRegion(sfclsReg, item, ref crossoids))
                {
                    sfclsCrossDjzq = item;
                    bCross = true;
                    break;
                }
            }
            // On a crossing the user first confirms continuing and then picks one region in
            // FormChooseRegion. Answering No or closing the form returns false with "操作取消".
            if (bCross)
            {
                if (XtraMessageBox.Show("当前新增的宗地横跨多个行政区或地籍子区，是否继续添加宗地?", "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    strErrorInfo = "操作取消";
                    return false;
                }
                FormChooseRegion frmRegionInfo = new FormChooseRegion(crossoids, sfclsCrossDjzq);
                if (frmRegionInfo.ShowDialog() == DialogResult.OK)
                {
                    // The chosen region code is stored in the process environment variable
                    // "CrossDjzqCode", which stays set for the rest of the process.
                    Environment.SetEnvironmentVariable("CrossDjzqCode", frmRegionInfo.SelectedRegionCode.ToString());
                }
                else
                {
                    strErrorInfo = "操作取消";
                    return false;
                }
            }
            // Reaching this point means the regions are in range and either cross nothing or the
            // user chose a region.
            return true;
        }

        
        //区分行政宗地
        public static void GetUnionRegOidForZrzy(ref AlterParamer param)
        {
            // Both group lists are reset. This method fills only arrArrNoFzOIDs, so arrArrFzOIDs
            // stays empty for UnionRegByOid.
            param.arrArrFzOIDs = new List<List<long>>();
            param.arrArrNoFzOIDs = new List<List<long>>();
            SFeatureCls sfclsReg = param.lyrRegInfo.TmpSFCls;
            // Regions whose ZRZYDYH is null go into arrlNullZddmOIDs, which UnionRegByOid uses
            // when no code group exists.
            param.arrlNullZddmOIDs = BaseClsOper.bridadorGetOidsByExp(sfclsReg, "ZRZYDYH is null");
            // zddmList ensures each distinct code is queried only once, however many regions share
            // it.
            List<string> zddmList = new List<string>();
            if (sfclsReg != null && sfclsReg.Count > 0)
            {
               

                string sDjzbConn = AlterCommonOper.GetOfficeConnStr();
                DebugTool.yDebugStr("连接字符串:" + sDjzbConn);
                CBaseOleDb dbDjzb = new CBaseOleDb("BDC_DJZB", sDjzbConn);
                // Example: regions with codes A, A, B and null give one group [oid of first A, oid
                // of second A]. B forms no group because it occurs once, and the null one is
                // listed in arrlNullZddmOIDs.
                RecordSet rsAll = param.lyrRegInfo.TmpSFCls.Select(new QueryDef());
                if (rsAll != null && rsAll.Count > 0)
                {
                    rsAll.MoveFirst();
                    while (!rsAll.IsEOF)
                    {
                        string att_Zddm;
                        att_Zddm = att_Zddm = rsAll.Att.GetFldToStr("ZRZYDYH");
                        if (!string.IsNullOrEmpty(att_Zddm) && !zddmList.Contains(att_Zddm))
                        {
                            zddmList.Add(att_Zddm);
                            // Single quotes in the code are doubled so the value stays one literal
                            // inside the filter string.
                            RecordSet rSetZd = Alter_GeomtryFunc.GetRecordSetByFilter(sfclsReg, string.Format("ZRZYDYH='{0}'", att_Zddm.Replace("'", "''")));
                            // Only codes shared by two or more regions make a group, because
                            // UnionArcReg needs at least two OIDs.
                            if (rSetZd != null && rSetZd.Count >= 2)
                            {
                                List<long> lstOidFiter = new List<long>();
                                rSetZd.MoveFirst();
                                while (!rSetZd.IsEOF)
                                {
                                    lstOidFiter.Add(rSetZd.CurrentID);
                                    rSetZd.MoveNext();
                                }
                                param.arrArrNoFzOIDs.Add(lstOidFiter);
                            }
                        }
                        rsAll.MoveNext();
                    }
                }
            }
        }

        /// <summary>
        /// 区分行政宗地
        /// </summary>
        /// <param name="param"></param>
         public static void GetUnionRegOid(ref AlterParamer param)
        {
            // The same grouping as GetUnionRegOidForZrzy, keyed on "宗地代码" instead of ZRZYDYH.
            param.arrArrFzOIDs = new List<List<long>>();
            param.arrArrNoFzOIDs = new List<List<long>>();
            SFeatureCls sfclsReg = param.lyrRegInfo.TmpSFCls;
            // Regions with a null "宗地代码" go into arrlNullZddmOIDs for UnionRegByOid's fallback.
            param.arrlNullZddmOIDs = BaseClsOper.bridadorGetOidsByExp(sfclsReg, "宗地代码 is null");
            List<string> zddmList = new List<string>();
            if (sfclsReg != null && sfclsReg.Count > 0)
             {

                 string sDjzbConn = AlterCommonOper.GetOfficeConnStr();
                 DebugTool.yDebugStr("连接字符串:" + sDjzbConn);
                 CBaseOleDb dbDjzb = new CBaseOleDb("BDC_DJZB", sDjzbConn);
                 RecordSet rsAll = param.lyrRegInfo.TmpSFCls.Select(new QueryDef());
                 if (rsAll != null && rsAll.Count > 0)
                 {
                     rsAll.MoveFirst();
                     while (!rsAll.IsEOF)
                     {
                         string att_Zddm;
                         att_Zddm = att_Zddm = rsAll.Att.GetFldToStr("宗地代码");
                         if (!string.IsNullOrEmpty(att_Zddm) && !zddmList.Contains(att_Zddm))
                         {
                             zddmList.Add(att_Zddm);
                             // Quotes are doubled before the value is placed in the filter; groups
                             // need two or more regions.
                             RecordSet rSetZd = Alter_GeomtryFunc.GetRecordSetByFilter(sfclsReg, string.Format("宗地代码='{0}'", att_Zddm.Replace("'", "''")));
                             if (rSetZd != null && rSetZd.Count >= 2)
                             {
                                 List<long> lstOidFiter = new List<long>();
                                 rSetZd.MoveFirst();
                                 while (!rSetZd.IsEOF)
                                 {
                                     lstOidFiter.Add(rSetZd.CurrentID);
                                     rSetZd.MoveNext();
                                 }
                                 param.arrArrNoFzOIDs.Add(lstOidFiter);
                             }
                         }
                         rsAll.MoveNext();
                     }
                 }
             }
        }

        public static void UnionRegByOid(ref AlterParamer param)
        {
            // Needs arrArrNoFzOIDs to be set, normally by GetUnionRegOid or GetUnionRegOidForZrzy.
            // When code groups exist, each one is merged, and the null-code regions are not
            // touched.
            if (param.arrArrNoFzOIDs.Count > 0)
            {
                for (int i = 0; i < param.arrArrNoFzOIDs.Count; i++)
                {

                    UnionArcReg(param._bUnionZd,
                    param.arrArrNoFzOIDs[i],
                    param.lyrRegInfo.TmpSFCls,
                    param.lyrArcInfo.TmpSFCls,
                    param.lyrNodInfo.TmpSFCls, param.strFldGrp, param.strFldArea, param.dEsp);

                }
            }
              else 
            {
                // With no code groups, null-code regions are grouped by the split region
                // containing their label point.
                Dictionary<long, List<long>> dicRegionID = new Dictionary<long, List<long>>();
                // This grouping by split region happens only when merging is enabled and there are
                // two or more split regions.
                if (param._bUnionZd && param.sfclsSplitReg != null && param.sfclsSplitReg.Count > 1)
                {
                    foreach (long ifkValue in param.arrlNullZddmOIDs)
                    {
                        IGeometry geomReg = param.lyrRegInfo.TmpSFCls.GetGeometry(ifkValue);
                        if (geomReg is GeoPolygon)
                        {
                            GeoPolygon geoReg = geomReg as GeoPolygon;
                            // A region with no label point is left out of every group.
                            MapGIS.GeoObjects.Geometry.Dot ptLabel = geoReg.CaculateLabel();
                            if (ptLabel == null)
                            {
                                continue;
                            }
                            QueryDef query = new QueryDef();
                            // Uses a fixed 1e-6 box instead of param.dEsp, and only the first
                            // split region returned is used as the key.
                            query.SetRect(new Rect(ptLabel.X - 1e-6, ptLabel.Y - 1e-6, ptLabel.X + 1e-6, ptLabel.Y + 1e-6),
                                SpaQueryMode.eSpaQueryModeIntersect);
                            RecordSet rsOutRegion = param.sfclsSplitReg.Select(query);
                            if (rsOutRegion != null && rsOutRegion.Count > 0)
                            {
                                rsOutRegion.MoveFirst();
                                if (!dicRegionID.ContainsKey(rsOutRegion.CurrentID))
                                {
                                    dicRegionID.Add(rsOutRegion.CurrentID, new List<long>());
                                }
                                dicRegionID[rsOutRegion.CurrentID].Add(ifkValue);
                            }

                        }
                    }


                }
                // Example: null-code OIDs 3, 4 and 7, where 3 and 4 sit in split region 1 and 7 in
                // split region 2, give the buckets {1: [3, 4], 2: [7]}. Only [3, 4] is merged.
                if (dicRegionID.Count > 0)
                {
                    foreach (KeyValuePair<long, List<long>> item in dicRegionID)
                    {
                        if (item.Value.Count > 1)
                        {
                            UnionArcReg(param._bUnionZd,
                            item.Value,
                            param.lyrRegInfo.TmpSFCls,
                            param.lyrArcInfo.TmpSFCls,
                            param.lyrNodInfo.TmpSFCls, param.strFldGrp, param.strFldArea, param.dEsp);
                        }
                    }
                }
                else
                {
                    // If no bucket was made, all null-code regions are merged together.
                    // UnionArcReg returns without change when there are fewer than two of them or
                    // merging is off.
                    UnionArcReg(param._bUnionZd,
                       param.arrlNullZddmOIDs,
                       param.lyrRegInfo.TmpSFCls,
                       param.lyrArcInfo.TmpSFCls,
                       param.lyrNodInfo.TmpSFCls, param.strFldGrp, param.strFldArea, param.dEsp);
                }

            }
            // Merges the arrArrFzOIDs groups whichever branch ran. After GetUnionRegOid or
            // GetUnionRegOidForZrzy this list is empty.
            for (int i = 0; i < param.arrArrFzOIDs.Count; i++)
            {

                UnionArcReg(param._bUnionZd,
                 param.arrArrFzOIDs[i],
                 param.lyrRegInfo.TmpSFCls,
                 param.lyrArcInfo.TmpSFCls,
                 param.lyrNodInfo.TmpSFCls, param.strFldGrp, param.strFldArea, param.dEsp);

            }
        }

        /// <summary>
        /// 合并范围线内部区
        /// </summary>
        /// <param name="param"></param>
        /// <param name="strCode"></param>
        public static void UnionInterReg(ref AlterParamer param, string strCode)
        {
            // Buffer for the native merge call. Element 0 holds the count and the following
            // elements hold OIDs; it is sized to the region count plus 2.
            long[] lResLst = new long[param.lyrRegInfo.TmpSFCls.Count + 2];
            // Candidates are regions touching the split area. Only those with a non-blank value in
            // the strCode field are kept for merging.
            List<long> laryInterRegOid = ContainsReg(param.sfclsSplitLin, param.lyrRegInfo.TmpSFCls, param.dEsp);
            List<long> listJoin = new List<long>();
            foreach (long oid in laryInterRegOid)
            {
                Record rcd = param.lyrRegInfo.TmpSFCls.GetAtt(oid);
                string code = rcd.GetFldToStr(strCode);
                if (!string.IsNullOrWhiteSpace(code))
                {
                    listJoin.Add(oid);
                }
            }
            // The user is asked only when at least one coded candidate exists; answering No merges
            // nothing.
            if (listJoin.Count > 0)
            {
                for (int i = 0; i < lResLst.Length; i++)
                {
                    lResLst[i] = 0;
                }
                if (XtraMessageBox.Show("是否合并范围内部的子区", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    for (int i = 0; i < listJoin.Count; i++)
                    {
                        
                            string zrzh_null = null;
                            //判断是否与已成为独立点的房屋重叠
                            long id = listJoin[i];
                            IGeometry gm = param.lyrRegInfo.TmpSFCls.GetGeometry(id);
                            // The "房屋" class is looked up in the current map on every pass and is
                            // passed to CheckFwState.
                            SFeatureCls fwCls = BaseMapOper.bridadorMapGetsfcls(BaseGlobalOper.bridadorGetCurMap(null), "房屋", true);
                            // CheckFwState returns false for every input, so each candidate goes
                            // on to the merge step.
                            bool bZrzh_null = CheckFwState(fwCls, gm, out zrzh_null);
                            if (!bZrzh_null)
                            {
                                // Finds regions intersecting the candidate. The first one that is
                                // not the candidate itself becomes its merge partner.
                                QueryDef qry = new QueryDef();
                                qry.SetSpatial(gm, SpaQueryMode.eSpaQueryModeIntersect);
                                RecordSet rsCross = param.lyrRegInfo.TmpSFCls.Select(qry);
                                if (rsCross != null && rsCross.Count > 0)
                                {
                                    rsCross.MoveFirst();
                                    while (!rsCross.IsEOF)
                                    {
                                        if (rsCross.CurrentID != id)
                                        {
                                            // The buffer is set to [2, candidate, partner]. For
                                            // example, candidate 15 and partner 22 give {2, 15,
                                            // 22, 0, ...}.
                                            lResLst[0] = 2L;
                                            lResLst[1] = id;
                                            lResLst[2] = rsCross.CurrentID;
                                            // The native call merges the two regions along with
                                            // their arcs and points through the raw class handles.
                                            // Its result is read from param.m_lResLst in the same
                                            // count-then-OIDs layout.
                                            AlterCPlusOper.UnionRegAndArcByAtt(param.lyrRegInfo.TmpSFCls.Handle, lResLst,
                                                param.lyrArcInfo.TmpSFCls.Handle, param.lyrNodInfo.TmpSFCls.Handle,
                                                param.dEsp, param.strFldGrp, param.strFldArea, param.m_lResLst);
                                            //将属性清空
                                            if (param.m_lResLst != null && param.m_lResLst.Length != 0)
                                            {
                                                // Each resulting region has its "宗地代码", "地籍号" and
                                                // "不动产单元号" fields set to empty strings and written
                                                // back.
                                                long lValidNum = param.m_lResLst[0];
                                                for (long j = 1; j <= lValidNum; j++)
                                                {
                                                    long lID = param.m_lResLst[j];
                                                    MapGIS.GeoObjects.Att.Record aryRec = param.lyrRegInfo.TmpSFCls.GetAtt(lID);
                                                    if (aryRec != null)
                                                    {
                                                        aryRec.SetFldFromStr("宗地代码", "");
                                                        aryRec.SetFldFromStr("地籍号", "");
                                                        aryRec.SetFldFromStr("不动产单元号", "");

                                                    }
                                                    param.lyrRegInfo.TmpSFCls.UpdateAtt(lID, aryRec);
                                                }
                                            }
                                            // Only one partner is merged per candidate; the loop
                                            // then moves on to the next candidate.
                                            break;
                                        }
                                        rsCross.MoveNext();
                                    }
                                }
                            }
                            else
                                DebugTool.yDebugStr(String.Format("自然幢号为{0}的房屋已发证，无法合并！", zrzh_null));
                        }
                      
                    }
                }
            }
        
        /// <summary>
        /// 检查房屋独立点
        /// </summary>
        /// <param name="sfcls_fw"></param>
        /// <param name="geom"></param>
        /// <param name="strZrzh"></param>
        /// <returns></returns>
        public static bool CheckFwState(SFeatureCls sfcls_fw, IGeometry geom, out string strZrzh)
        {
            // Sets strZrzh to null and returns false for every class and geometry, so
            // UnionInterReg never takes its blocked branch.
            strZrzh = null;
            return false;
        }

        public static void GetSubject(MG_Context mg_contextObj, ref AlterParamer param)
        {
            // The subject name comes from the region layer's strSubject through CStdSub. When that
            // is empty or missing, the context's strCurTj is used.
            string StrSubject = "";
            if (!string.IsNullOrEmpty(param.lyrRegInfo.strSubject))
            {
                CStdSub stdSubObj = new CStdSub();
                StrSubject = stdSubObj.GetName(param.lyrRegInfo.strSubject);
                stdSubObj.Close();
            }
            if (string.IsNullOrEmpty(StrSubject))
            {
                StrSubject = mg_contextObj.strCurTj;
            }

            // Because && binds tighter than ||, the strTwoDotLin test applies only to an empty
            // subject. A subject containing any listed substring always splits lines, while an
            // empty one splits only when strTwoDotLin is "是".
            if (StrSubject.Contains("使用权") || StrSubject.Contains("使用权") || StrSubject.Contains("地籍") || StrSubject.Contains("不动产") || StrSubject.Contains("农用地") || StrSubject.Contains("自然资源") || string.IsNullOrEmpty(StrSubject) && param.strTwoDotLin == "是")
            {
                // Splits the split lines at the boundary points, within param.dEsp.
                bool bDotok = Alter_GeomtryFunc.SpliteLineByDot(param.lyrNodInfo, param.sfclsSplitLin, param.dEsp);
            }
            else
            {
                // Other subjects leave the lines unsplit and only log the subject name.
                DebugTool.yDebugStrTime("界址线端点生成界址点(符合所有权)");
                DebugTool.yDebugStrTime("专题：" + StrSubject);
            }
        }
    
        public static void CheckDlYzxAPI()
        {
            // Needs the current map and its "地类图斑" layer; without either the check stops, logging
            // or showing a message.
            MapGIS.GeoMap.Map map = BaseGlobalOper.bridadorGetCurMap(null);
            if (null == map)
            {
                DebugTool.yDebugStr("执行变更一致性检查时，获取当前地图失败");
                return;
            }
            SFeatureCls dlCls = BaseMapOper.bridadorMapGetsfcls(map, "地类图斑", true);
            if (null == dlCls)
            {
                XtraMessageBox.Show("不存在地类图斑层数据，变更一致性检查失败");
                return;
            }
            // The range class starts unopened and is opened from the path the user picks. A
            // cancelled dialog or a failed open ends the method.
            SFeatureCls filterPricls = new SFeatureCls();
            IVectorCls tmpPolygonCls = null;
            IVectorCls tmpPointCls = null;
            IVectorCls tmpFailCls = null;
            SFeatureCls tmpFilterLincls = null;
            SFeatureCls tmpPricls = null;
            SFeatureCls tmpFailSfcls = null;
            //先打开范围线
            string filterName = "";
            GDBOpenFileDialog oDlg = new GDBOpenFileDialog();
            oDlg.Title = "选择范围线简单要素类";
            oDlg.Filter = "MapGIS简单要素类(sfclsr)|sfclsr";

            if (oDlg.ShowDialog() == DialogResult.OK)
            {
                filterName = oDlg.FileName;
                if (!filterPricls.Open(filterName))
                {
                    return;
                }
            }
            else
                return;

            // Each field F is compared with the field F + "0" in the overlay output; both must
            // exist for the pair to be compared.
            List<string> lstVerifyFld = new List<string>() { "地类编码", "新增耕地类型" };
            // The spatial index over the range class maps a label point back to the OID of the
            // range region that contains it.
            RegIndex oRegIdx = new RegIndex(filterPricls);
            int i, j;
            List<int> idNOs = new List<int>();
            List<int> idNNs = new List<int>();
            int fldNO = -1, fldNN = -1;
            string dlStrO = "";
            string dlStrN = "";

            long ixmbMapObjID = 0;
            List<long> layMapObjID = new List<long>();

            int iFldCount = lstVerifyFld.Count;

            IGeometry geom;
            Record record;
            MapGIS.GeoObjects.Geometry.Dot p;
            DataBase db = null;
            //先挑选出完整范围内的地类图斑
            tmpPolygonCls = BaseClsOper.bridadorOpenTempClsFromCls(dlCls, ref db);
            if (null == tmpPolygonCls)
                return;

            tmpFilterLincls = tmpPolygonCls as SFeatureCls;
            if (null != tmpFilterLincls)
            {
                tmpPointCls = BaseClsOper.bridadorOpenTempClsFromCls(dlCls, ref db);
                if (null != tmpPointCls)
                    tmpPricls = tmpPointCls as SFeatureCls;
                if (null != tmpPricls)
                    tmpFailCls = BaseClsOper.bridadorOpenTempClsFromCls(dlCls, ref db);
                if (null != tmpFailCls)
                    tmpFailSfcls = tmpFailCls as SFeatureCls;
                if (null != tmpFailSfcls)
                {
                    // Native result buffer, sized to the land-class count plus 2. Element 0 is the
                    // number of matches and the following elements are land-class OIDs.
                    long[] lResLst = new long[dlCls.Count + 2];
                    // The native filter selects the land patches related to the range class, with
                    // a tolerance of 0.001.
                    AlterCPlusOper.bridadorFilterCommFun(dlCls.Handle, filterPricls.Handle, "", "", 1, 0.001, lResLst);
                    long lValidNum1 = lResLst[0];
                    List<long> layFilterResOID = new List<long>();
                    if (lValidNum1 <= 0)
                    {
                        XtraMessageBox.Show("未筛选到范围线对应的地类图斑");
                    }
                    else
                    {
                        // Copies the valid OIDs out of elements 1 to lValidNum1. For example, {2,
                        // 8, 31, ...} yields OIDs 8 and 31.
                        for (i = 1; i <= lValidNum1; i++)
                        {
                            layFilterResOID.Add(lResLst[i]);
                        }
                        // The selected patches are copied into tmpFilterLincls. A failed copy or
                        // an empty result ends with a message.
                        if (!BaseClsOper.bridadorClsCopy(tmpFilterLincls, dlCls, layFilterResOID, true, true) || tmpFilterLincls.Count <= 0)
                        {
                            XtraMessageBox.Show("未找到范围线对应的图元");
                        }
                        else
                        {
                            // An identity overlay of the range class over the copied patches
                            // writes to tmpPricls, keeping the destination class's attributes and
                            // info, with MinLength and Tolerance set to 0.0001.
                            SPOverlayOption opt = new SPOverlayOption();
                            opt.OverlayType = OverlayType.eOverlayIdentity;
                            opt.AttOptType = OverlayAttOptType.emDestCls;//属性
                            opt.InfoOptType = OverlayInfoOptType.emDestCls;//图形文件属性
                            SpatialAnalysis spatialAnaly = new SpatialAnalysis();
                            spatialAnaly.ShowBar = false;

                            spatialAnaly.MinLength = 0.0001;
                            spatialAnaly.Tolerance = 0.0001;
                            if (spatialAnaly.SP_OverLay(filterPricls, tmpFilterLincls, tmpPricls, opt))
                            {
                                QueryDef qdef = new QueryDef();
                                qdef.CursorType = SetCursorType.emSimple;
                                qdef.Filter = null;
                                // Every overlay output record is read; an empty result is reported
                                // and ends the check.
                                RecordSet rSet = tmpPricls.Select(qdef);
                                if (null == rSet || rSet.Count <= 0)
                                {
                                    XtraMessageBox.Show("筛选图斑和范围线叠加结果为空");
                                }
                                else
                                {
                                    // Looks up the field numbers of F and F + "0" for each verify
                                    // field; a missing field returns a negative number and its
                                    // pair is skipped.
                                    iFldCount = lstVerifyFld.Count;
                                    foreach (var item in lstVerifyFld)
                                    {
                                        idNOs.Add(BaseFldOper.bridadorGetFieldNo(tmpPricls, item, false));
                                        idNNs.Add(BaseFldOper.bridadorGetFieldNo(tmpPricls, item + "0", false));
                                    }

                                    rSet.MoveFirst();
                                    // Only polygons with a non-empty "地类编码" are checked further.
                                    while (!rSet.IsBOF && !rSet.IsEOF)
                                    {
                                        geom = rSet.Geometry;
                                        record = rSet.Att;
                                        if (geom is GeoPolygon)
                                        {
                                            dlStrN = record.GetFldToStr("地类编码");
                                            if (!string.IsNullOrEmpty(dlStrN))
                                            {
                                                dlStrN = record.GetFldToStr("mpArea");
                                                double dTb = 0.0;
                                                double.TryParse(dlStrN, out dTb);
                                                // Records whose "mpArea" is 10 or less, or cannot be
                                                // parsed (and so count as 0), are not compared.
                                                if (dTb > 10)
                                                {
                                                    for (j = 0; j < iFldCount; j++)
                                                    {
                                                        fldNO = idNOs[j];
                                                        fldNN = idNNs[j];

                                                        if (fldNO >= 0 && fldNN >= 0)
                                                        {
                                                            dlStrN = record.GetFldToStr(fldNO);
                                                            dlStrO = record.GetFldToStr(fldNN);
                                                            dlStrN = dlStrN.Trim();
                                                            dlStrO = dlStrO.Trim();
                                                            // Values are trimmed and compared ignoring case, so
                                                            // "0101" against " 0101" matches, while "0101"
                                                            // against "0102" records a failure.
                                                            if (string.Compare(dlStrO, dlStrN, true) != 0)
                                                            {
                                                                GeoPolygon gpReg = geom as GeoPolygon;
                                                                if (null != gpReg)
                                                                {
                                                                    p = gpReg.CaculateLabel();
                                                                    // The label point of a mismatching piece is looked
                                                                    // up in the range index. A positive range OID is
                                                                    // recorded once, however many pieces or fields fail.
                                                                    ixmbMapObjID = oRegIdx.SeekReg(p);
                                                                    if (ixmbMapObjID > 0 && !layMapObjID.Contains(ixmbMapObjID))
                                                                    {
                                                                        layMapObjID.Add(ixmbMapObjID);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        rSet.MoveNext();
                                    }
                                    //暂存
                                    BaseClsOper.bridadorClsCopy(tmpFailSfcls, filterPricls, layMapObjID, true, true);

                                    //提示另存图斑
                                    if (tmpFailSfcls.Count > 0)
                                    {
                                        // With failures present, the user is asked to save them;
                                        // cancelling the save dialog skips saving.
                                        XtraMessageBox.Show("存在地类变更失败的图元，请另存出变更失败的范围线");
                                        GDBSaveFileDialog oDoLgCerDlg = new GDBSaveFileDialog();
                                        oDoLgCerDlg.Filter = "MapGIS简单要素类(sfcls)|sfcls";
                                        oDoLgCerDlg.CanOverwrite = false;
                                        if (oDoLgCerDlg.ShowDialog() == DialogResult.OK)
                                        {
                                            bool bOK = false;
                                            string sFileName = oDoLgCerDlg.FileName;
                                            DataConvert srcTab = new DataConvert();
                                            // A plain path is written by DataConvert straight from
                                            // the failure class.
                                            if (!sFileName.ToLower().StartsWith("gdbp://"))
                                            {
                                                if (srcTab.OpenSource(tmpFailSfcls) > 0 && srcTab.OpenDestination(sFileName) > 0)
                                                {
                                                    bOK = (srcTab.Convert() > 0);
                                                }
                                            }
                                            else
                                            {
                                                MapGIS.GeoDataBase.DataBase dbTmp = null;
                                                IVectorCls outcls = BaseUrlOper.CreateVectCLS(sFileName, tmpFailSfcls, true, ref dbTmp);
                                                if (dbTmp != null)
                                                {
                                                    if (outcls != null)
                                                    {
                                                        if (srcTab.OpenSource(tmpFailSfcls) > 0 && srcTab.OpenDestination(outcls) > 0)
                                                        {
                                                            bOK = (srcTab.Convert() > 0);
                                                            int iClsID = outcls.ClsID;
                                                            outcls.Close();
                                                            if (bOK == false)
                                                            {
                                                                // If the conversion fails, the newly created class
                                                                // is removed from the database by its ClsID.
                                                                SFeatureCls.Remove(dbTmp, iClsID);
                                                            }
                                                        }
                                                    }
                                                    dbTmp.Close();
                                                }
                                            }
                                            // The converter is closed and disposed whichever save
                                            // path was taken; a failed save is only logged.
                                            srcTab.Close();
                                            srcTab.Dispose();
                                            if (!bOK)
                                            {
                                                DebugTool.yDebugStr("另存出变更失败的范围线失败");
                                            }
                                        }
                                    }
                                    else
                                    {

                                        // No failing range region means every compared field
                                        // matched.
                                        XtraMessageBox.Show("全部变更成功");
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // All three temp classes share the one db set by bridadorOpenTempClsFromCls, so each
            // is freed against it.
            if (tmpPolygonCls != null)
                BaseClsOper.bridadorFreeTempCls(tmpPolygonCls, db);
            if (tmpPointCls != null)
                BaseClsOper.bridadorFreeTempCls(tmpPointCls, db);
            if (tmpFailCls != null)
                BaseClsOper.bridadorFreeTempCls(tmpFailCls, db);

            // The range class the user opened is closed last, after the temporary classes are
            // freed.
            if (filterPricls.HasOpen())
            {
                filterPricls.Close();
            }
        }    
    }
}
