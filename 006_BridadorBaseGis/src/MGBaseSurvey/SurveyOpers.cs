/*
 * Geometry and attribute operations for land-survey data held in MapGIS classes, mostly done by
 * converting geometries to NetTopologySuite for exact tests. Serialize and DeSerialize persist
 * configuration objects as XML. PickUpDljx builds land-class boundary lines through ArcToLin and
 * AutoClipArc, both of which rely on the shared Node step, and then deletes lines whose two sides
 * carry the same class code. Display helpers scale rectangles about their centre and focus the map
 * control. The remaining classes read the terrace-coefficient table, add state fields to a class,
 * and copy features chosen by their spatial relation to a merged filter geometry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GISControl;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Linemerge;
using Bridador.BaseDC.DC;
using Bridador.BaseGisOper;

namespace Bridador.MGBaseSurvey
{
    /// <summary>
    /// 通用：配置对象的 XML 读写
    /// </summary>
    public partial class SurveyCommonOper
    {
        /// <summary>
        /// 对象写成 XML 文件
        /// </summary>
        public static bool Serialize(object obj, string strPath)
        {
            if (obj == null || string.IsNullOrEmpty(strPath))
            {
                return false;
            }
            // GetFullPath makes a bare file name resolve to the current directory rather than an
            // empty directory string.
            string strDir = Path.GetDirectoryName(Path.GetFullPath(strPath));
            Directory.CreateDirectory(strDir);
            // FileMode.Create truncates an existing file; serializer and IO exceptions are not
            // caught here.
            using (FileStream fs = new FileStream(strPath, FileMode.Create))
            {
                new XmlSerializer(obj.GetType()).Serialize(fs, obj);
            }
            return true;
        }

        /// <summary>
        /// 由 XML 文件读对象；文件不存在或格式不对为 null
        /// </summary>
        public static object DeSerialize(Type type, string strPath)
        {
            if (type == null || !File.Exists(strPath))
            {
                return null;
            }
            // Only InvalidOperationException, which XmlSerializer throws for content it cannot
            // read, is turned into null; IO errors still propagate.
            try
            {
                using (FileStream fs = new FileStream(strPath, FileMode.Open, FileAccess.Read))
                {
                    return new XmlSerializer(type).Deserialize(fs);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// 地类界线
    /// </summary>
    public partial class SurveyCommonOper
    {
        /// <summary>
        /// 由地类图斑提取地类界线：区转线后在交点处打断；各线按左右图斑的地类编码去掉两侧同地类的线
        /// </summary>
        /// <param name="bPickUp">提取线图形</param>
        /// <param name="bOnlyDiffDlbm">只留两侧地类编码不同(或一侧无图斑)的线</param>
        public static bool PickUpDljx(SFeatureCls sfclsDltb, SFeatureCls sfclsDljx, bool bPickUp, bool bOnlyDiffDlbm)
        {
            if (sfclsDltb == null || sfclsDljx == null)
            {
                return false;
            }
            // When extracting, region boundaries are appended to the line class and then the whole
            // class, including any lines already in it, is re-noded with tolerance 0.0001.
            if (bPickUp && (!SurveyTopoOper.ArcToLin(sfclsDltb, sfclsDljx) || !SurveyTopoOper.AutoClipArc(sfclsDljx, 0.0001)))
            {
                return false;
            }
            // Without a 地类编码 field in the region class, every line is kept.
            if (!bOnlyDiffDlbm || sfclsDltb.Fields.FindField("地类编码") < 0)
            {
                return true;
            }
            List<long> lstDel = new List<long>();
            RecordSet rs = sfclsDljx.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                NetTopologySuite.Geometries.Geometry gLin = GeomUtil.ToNts(rs.Geometry);
                if (gLin == null)
                {
                    continue;
                }
                QueryDef def = new QueryDef();
                def.SetSpatial(rs.Geometry, SpaQueryMode.Intersect);
                RecordSet rsReg = sfclsDltb.Select(def);
                List<string> lstDlbm = new List<string>();
                for (rsReg.MoveFirst(); !rsReg.IsEOF; rsReg.MoveNext())
                {
                    NetTopologySuite.Geometries.Geometry gReg = GeomUtil.ToNts(rsReg.Geometry);
                    // A region counts as one side of the line only if more than half the line's
                    // length lies on its boundary, which excludes regions that merely touch the
                    // line's ends.
                    if (gReg != null && gReg.Boundary.Intersection(gLin).Length > gLin.Length / 2)
                    {
                        lstDlbm.Add(Convert.ToString(rsReg.Att.GetFldValByName("地类编码")));
                    }
                }
                rsReg.Close();
                // A line is deleted only when at least two adjacent regions share one code: "0101"
                // and "0101" deletes it, "0101" and "0102" keeps it, and an outer edge with a
                // single region is kept.
                if (lstDlbm.Count >= 2 && lstDlbm.Distinct().Count() == 1)
                {
                    lstDel.Add(rs.CurrentID);
                }
            }
            rs.Close();
            // Deletion is deferred until the cursor is closed, so the class is not changed while
            // it is being read.
            foreach (long lOid in lstDel)
            {
                sfclsDljx.Delete(lOid);
            }
            return true;
        }
    }

    /// <summary>
    /// 显示：定位与放大
    /// </summary>
    public class SurveyDispOper
    {
        /// <summary>
        /// 以中心不变放大矩形 nTimes 倍
        /// </summary>
        public static Rect ZoomRect(Rect rect, int nTimes = 2)
        {
            // The int factor widens to double, so this is ScaleRect with a whole-number factor.
            return ScaleRect(rect, nTimes);
        }

        private static Rect ScaleRect(Rect rect, double dTimes)
        {
            if (rect == null)
            {
                return null;
            }
            // Half-extents are scaled about the centre: (0,0)-(10,4) with factor 2 gives centre
            // (5,2), dx 10 and dy 4, so the result is (-5,-2)-(15,6). A factor of 1 returns the
            // same bounds, and a factor below 1 shrinks them.
            double dx = (rect.XMax - rect.XMin) * dTimes / 2;
            double dy = (rect.YMax - rect.YMin) * dTimes / 2;
            double cx = (rect.XMax + rect.XMin) / 2;
            double cy = (rect.YMax + rect.YMin) / 2;
            return new Rect(cx - dx, cy - dy, cx + dx, cy + dy);
        }

        /// <summary>
        /// 地图定位到矩形(按 dTimes 放大)；ctrl 为空用当前地图控件
        /// </summary>
        public static bool LocationRect(Rect rect, MapControl ctrl, double dTimes)
        {
            // A null ctrl falls back to the current map control; if there is none, nothing is
            // displayed and false is returned.
            ctrl = ctrl ?? BaseGlobalOper.bridadorGetCurMapCtrl();
            if (ctrl == null || rect == null)
            {
                return false;
            }
            ctrl.DispRect = ScaleRect(rect, dTimes);
            return true;
        }

        /// <summary>
        /// 高亮几何，可放大到其范围(两倍)与闪烁
        /// </summary>
        public static bool JumpToRecord(IGeometry geom, bool bFlash, bool bZoom)
        {
            MapControl ctrl = BaseGlobalOper.bridadorGetCurMapCtrl();
            if (ctrl == null || geom == null)
            {
                return false;
            }
            if (bZoom)
            {
                // Zooms to twice the geometry's own extent, keeping it centred.
                ctrl.DispRect = ZoomRect(geom.CalRect());
            }
            // Clearing first replaces any previous highlight instead of adding to it.
            ctrl.ClearFocusData();
            ctrl.PushFocusData(geom, null);
            if (bFlash)
            {
                ctrl.StartFlash();
            }
            return true;
        }
    }

    /// <summary>
    /// 数据字典
    /// </summary>
    public class SurveyDictOper
    {
        /// <summary>
        /// 田坎系数：行政区代码 → ("坡度级别-耕地类型" → 系数)，读数据中心表 DC_TKXS
        /// </summary>
        public static Dictionary<string, Dictionary<string, float>> GetDicXZQ_GDLX_TKXS()
        {
            Dictionary<string, Dictionary<string, float>> dic = new Dictionary<string, Dictionary<string, float>>();
            foreach (DataRow row in DcDataBase.ReadTable("DC_TKXS").Rows)
            {
                string strXzq = Convert.ToString(row["行政区代码"]);
                Dictionary<string, float> dicXs;
                if (!dic.TryGetValue(strXzq, out dicXs))
                {
                    dicXs = new Dictionary<string, float>();
                    dic.Add(strXzq, dicXs);
                }
                float fXs;
                // An unparsable or empty 田坎系数 stores 0, because TryParse leaves the out value at 0
                // on failure.
                float.TryParse(Convert.ToString(row["田坎系数"]), out fXs);
                // The key joins slope grade and upper-cased land type, so grade 2 with type "t"
                // becomes "2-T"; a later row with the same region and key overwrites the earlier
                // one.
                dicXs[string.Format("{0}-{1}", row["坡度级别"], Convert.ToString(row["耕地类型"]).ToUpper())] = fXs;
            }
            return dic;
        }
    }

    /// <summary>
    /// 拓扑：区转线、线打断
    /// </summary>
    public class SurveyTopoOper
    {
        /// <summary>
        /// 区的边界转为线写入线类(公共边只写一次，在交点处打断)
        /// </summary>
        public static bool ArcToLin(SFeatureCls sfclsReg, SFeatureCls sfclsLin)
        {
            if (sfclsReg == null || sfclsLin == null)
            {
                return false;
            }
            List<NetTopologySuite.Geometries.Geometry> lstBound = new List<NetTopologySuite.Geometries.Geometry>();
            RecordSet rs = sfclsReg.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                NetTopologySuite.Geometries.Geometry g = GeomUtil.ToNts(rs.Geometry);
                if (g != null && !g.IsEmpty)
                {
                    // Boundary turns each polygon into its ring lines, so holes are included as
                    // well as outer edges.
                    lstBound.Add(g.Boundary);
                }
            }
            rs.Close();
            // Tolerance 0 skips coordinate snapping; the union inside Node still dissolves shared
            // edges so they are written once.
            foreach (LineString line in Node(lstBound, 0))
            {
                sfclsLin.Append(GeomUtil.FromNts(line), null, null);
            }
            return true;
        }

        /// <summary>
        /// 线类中的线在交点处互相打断，重合部分只留一条
        /// </summary>
        public static bool AutoClipArc(SFeatureCls sfclsLin, double dTolerance)
        {
            if (sfclsLin == null)
            {
                return false;
            }
            List<NetTopologySuite.Geometries.Geometry> lstLine = new List<NetTopologySuite.Geometries.Geometry>();
            List<long> lstOid = new List<long>();
            RecordSet rs = sfclsLin.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                NetTopologySuite.Geometries.Geometry g = GeomUtil.ToNts(rs.Geometry);
                if (g != null && !g.IsEmpty)
                {
                    lstLine.Add(g);
                    lstOid.Add(rs.CurrentID);
                }
            }
            rs.Close();
            // Noding is computed before anything is deleted, so a failure there leaves the
            // original lines in place.
            List<LineString> lstNoded = Node(lstLine, dTolerance);
            // All original lines are deleted and the noded lines are appended with null attribute
            // and info arguments, so no per-line attributes are passed on.
            foreach (long lOid in lstOid)
            {
                sfclsLin.Delete(lOid);
            }
            foreach (LineString line in lstNoded)
            {
                sfclsLin.Append(GeomUtil.FromNts(line), null, null);
            }
            return true;
        }

        /// <summary>
        /// 打断并去重；容差大于 0 时先按容差取整坐标
        /// </summary>
        internal static List<LineString> Node(List<NetTopologySuite.Geometries.Geometry> lstGeom, double dTolerance)
        {
            List<LineString> lstOut = new List<LineString>();
            if (lstGeom.Count == 0)
            {
                return lstOut;
            }
            // All output geometries use the first input's factory, and an empty list returns an
            // empty result before this point.
            GeometryFactory factory = lstGeom[0].Factory;
            NetTopologySuite.Geometries.Geometry all = factory.BuildGeometry(lstGeom);
            if (dTolerance > 0)
            {
                // The precision scale is the reciprocal of the tolerance: 0.0001 gives scale
                // 10000, snapping coordinates to a 0.0001 grid so near-coincident vertices merge.
                all = NetTopologySuite.Precision.GeometryPrecisionReducer.Reduce(all, new PrecisionModel(1.0 / dTolerance));
            }
            // Unary union of the lines splits them at every crossing and dissolves overlapping
            // segments into one.
            NetTopologySuite.Geometries.Geometry noded = all.Union();
            LineMerger merger = new LineMerger();
            // LineMerger joins pieces end to end through nodes where only two pieces meet, so each
            // output line runs between junctions or free ends.
            merger.Add(noded);
            foreach (NetTopologySuite.Geometries.Geometry g in merger.GetMergedLineStrings())
            {
                lstOut.Add((LineString)g);
            }
            return lstOut;
        }
    }
}

namespace Bridador.MGBaseSurvey
{
    /// <summary>
    /// 字段：变更所需字段
    /// </summary>
    public class SurveyFldOper
    {
        /// <summary>
        /// 加变更字段 FROM_STATEID、TO_STATEID、PRJ_LOCK(已有的不加)；bInitValue 为真时全部对象置为正式状态(0、100000000、0)
        /// </summary>
        public static bool AddAlterFields(IVectorCls sfcls, bool bInitValue)
        {
            if (sfcls == null || sfcls.Fields == null)
            {
                return false;
            }
            // Fields are added to a clone, which is applied to the class only if something was
            // actually appended.
            MapGIS.GeoObjects.Att.Fields flds = sfcls.Fields.Clone();
            bool bChanged = false;
            foreach (string strFld in new string[] { FN_LAND_USE.STR_FS_FROM_STATEID, FN_LAND_USE.STR_FS_TO_STATEID, FN_NYDLB_MG.strPrjLock })
            {
                if (flds.FindField(strFld) < 0)
                {
                    // Each missing field is added as a Long field.
                    flds.AppendField(new MapGIS.GeoObjects.Att.Field() { FieldName = strFld, FieldType = MapGIS.GeoObjects.Att.FieldType.Long });
                    bChanged = true;
                }
            }
            // A non-positive result from UpdateFields counts as failure, and the initial values
            // are then not written.
            if (bChanged && sfcls.UpdateFields(flds) <= 0)
            {
                return false;
            }
            // Values are written even when all three fields already existed, overwriting whatever
            // they held.
            if (bInitValue)
            {
                SurveyAttOper.AttSetBat(sfcls, FN_LAND_USE.STR_FS_FROM_STATEID, "0");
                SurveyAttOper.AttSetBat(sfcls, FN_LAND_USE.STR_FS_TO_STATEID, "100000000");
                SurveyAttOper.AttSetBat(sfcls, FN_NYDLB_MG.strPrjLock, "0");
            }
            return true;
        }
    }
}

namespace Bridador.MGBaseSurvey
{
    /// <summary>
    /// 分析：按空间关系筛选复制(类以句柄传入)
    /// </summary>
    public class SurveyAnalyOper
    {
        /// <summary>
        /// 把源类中与筛选类对象相交(nMode 为 1 时)或被其包含(其余)的对象复制到目标类；
        /// arrFID[0] 为复制个数，其后为复制的源对象号(放不下的不记)
        /// </summary>
        public static long bridadorFilterAndCopy(IntPtr hSrc, IntPtr hDes, IntPtr hFilter, string strSqlSrc, string strSqlFilter, int nMode, double dTolerance, long[] arrFID)
        {
            // The three classes are looked up from handles; if any of them is not an SFeatureCls
            // the call returns -1 and arrFID is left untouched.
            SFeatureCls sfclsSrc = MapGIS.HandleTable.Get(hSrc) as SFeatureCls;
            SFeatureCls sfclsDes = MapGIS.HandleTable.Get(hDes) as SFeatureCls;
            SFeatureCls sfclsFilter = MapGIS.HandleTable.Get(hFilter) as SFeatureCls;
            if (sfclsSrc == null || sfclsDes == null || sfclsFilter == null)
            {
                return -1;
            }
            NetTopologySuite.Geometries.Geometry gFilter = null;
            QueryDef defFilter = new QueryDef();
            // An empty SQL string means no attribute filter.
            defFilter.Filter = string.IsNullOrEmpty(strSqlFilter) ? null : strSqlFilter;
            RecordSet rsFilter = sfclsFilter.Select(defFilter);
            for (rsFilter.MoveFirst(); !rsFilter.IsEOF; rsFilter.MoveNext())
            {
                NetTopologySuite.Geometries.Geometry g = GeomUtil.ToNts(rsFilter.Geometry);
                if (g != null)
                {
                    // All filter geometries are merged into one union; records whose geometry
                    // cannot be converted are skipped.
                    gFilter = gFilter == null ? g : gFilter.Union(g);
                }
            }
            rsFilter.Close();
            long lCount = 0;
            // If no filter geometry was found, nothing is copied and the count is 0.
            if (gFilter != null)
            {
                // Modes other than 1 test containment against the union buffered by the tolerance,
                // so features lying just past the edge within the tolerance still pass.
                NetTopologySuite.Geometries.Geometry gTest = nMode == 1 ? gFilter : gFilter.Buffer(dTolerance);
                QueryDef def = new QueryDef();
                def.Filter = string.IsNullOrEmpty(strSqlSrc) ? null : strSqlSrc;
                RecordSet rs = sfclsSrc.Select(def);
                for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                {
                    NetTopologySuite.Geometries.Geometry g = GeomUtil.ToNts(rs.Geometry);
                    // Mode 1 needs an overlap area above the tolerance squared (tolerance 0.01
                    // needs area over 0.0001), so point and line features never pass in mode 1
                    // because their intersection area is 0.
                    if (g == null || !(nMode == 1 ? gTest.Intersects(g) && gTest.Intersection(g).Area > dTolerance * dTolerance : gTest.Contains(g)))
                    {
                        continue;
                    }
                    // Geometry, attributes and geometry info are all copied into the destination.
                    sfclsDes.Append(rs.Geometry, rs.Att, rs.GeomInfo);
                    lCount++;
                    if (arrFID != null && lCount < arrFID.Length)
                    {
                        // IDs start at index 1 because slot 0 is kept for the count; an array of
                        // length 5 records only the first 4 copied IDs.
                        arrFID[lCount] = rs.CurrentID;
                    }
                }
                rs.Close();
            }
            if (arrFID != null && arrFID.Length > 0)
            {
                // The full count is written even when the array was too small to hold every ID.
                arrFID[0] = lCount;
            }
            return lCount;
        }
    }
}
