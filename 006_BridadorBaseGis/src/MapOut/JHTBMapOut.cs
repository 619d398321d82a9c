/*
 * Builds the data for a map-sheet joining table. Init opens the sheet, region and optional
 * boundary classes, copies the sheets into the output database under a run-stamped name, and
 * derives the scale letters and the annotation size. A subclass's ExecuteProcess then draws lines
 * and labels through the Add* helpers, whose offsets are counted in annotation-size units from the
 * edges m_XMin0..m_YMax0. m_StrScale is shared state read by m_dx, m_dy, GetLength, CreateFramEx
 * and GetCNScale. Init must run first, because the frame, delete and reset steps use the output
 * database, reference systems and scale list it fills.
 */
using System;
using System.Collections.Generic;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.SpatialRef;
using MapGIS.UI.Controls;
using Bridador.BaseOper;
using Bridador.BaseDC;
using Bridador.BaseGisOper;

namespace Bridador.MapOut
{
    /// <summary>
    /// 出图成果在用户目录下的位置
    /// </summary>
    public class HistoryObject
    {
        /// <summary>
        /// 地图输出的子目录名
        /// </summary>
        public string m_strMapOut = "地图输出";
    }

    /// <summary>
    /// 图幅理论面积与控制面积接合图表输出的基类：打开数据、定图框、按比例尺定图幅大小，
    /// 在表格坐标(以注记大小为单位、自图框各边量起)上画表格线与注记
    /// </summary>
    public abstract class JHTBMapOut
    {
        #region 输入与成果
        /// <summary>
        /// 整幅接合图表、行政区、行政区界线的URL
        /// </summary>
        protected string m_StrJHTBUrl = null;
        protected string m_StrXZQ = null;
        protected string m_StrXZQJX = null;
        /// <summary>
        /// 出图数据所在库的URL(为空时用接合图表所在库)
        /// </summary>
        protected string m_StrGDBUrl = null;
        /// <summary>
        /// 成果地图文档路径
        /// </summary>
        public string m_StrDocumentPath = null;
        /// <summary>
        /// 行政区名称(标题用)、日期、编制单位
        /// </summary>
        public string m_StrXZQName = "";
        public string m_StrDate = "";
        public string m_StrDanWei = "";
        /// <summary>
        /// 新建的类名是否带本次运行的时间后缀
        /// </summary>
        protected bool m_bUseSuffix = true;
        /// <summary>
        /// 本次运行的时间后缀(不带后缀时为空)
        /// </summary>
        protected string m_strCurTime = "";
        protected HistoryObject historyObject = new HistoryObject();
        #endregion

        #region 数据
        /// <summary>
        /// 接合图表(出图库中的副本)、行政区、行政区界线
        /// </summary>
        protected SFeatureCls m_SfclsJHTB = null;
        protected SFeatureCls m_SfclsXZQ = null;
        protected SFeatureCls m_SfclsXZQJX = null;
        /// <summary>
        /// 边界图幅的界内部分、界外部分
        /// </summary>
        protected SFeatureCls m_SfclsMergeInter = null;
        protected SFeatureCls m_SfclsMergeMinus = null;
        /// <summary>
        /// 表格线、表格注记
        /// </summary>
        protected SFeatureCls m_DesSfclsLin = null;
        protected AnnotationCls m_DesAnnCls = null;
        /// <summary>
        /// 出图库、要素数据集ID、数据的参照系ID、经纬度参照系ID(均为出图库中的)
        /// </summary>
        protected DataBase m_DataBaseTmp = null;
        protected int m_iDsID = 0;
        protected int m_SrID = 0;
        protected int m_SrJWD = 0;
        /// <summary>
        /// 与数据同椭球的经纬度参照系
        /// </summary>
        protected SRefData m_SRefDataJWD = null;
        #endregion

        #region 版式
        /// <summary>
        /// 参与出图的比例尺代码(字母，由大图幅到小图幅)与当前比例尺
        /// </summary>
        protected List<string> m_listScale = new List<string>();
        /// <summary>
        /// GetLength sets this to the last entry of m_listScale. CreateFramEx switches it briefly
        /// and then restores it.
        /// </summary>
        protected string m_StrScale = null;
        /// <summary>
        /// 注记大小：表格的长度单位
        /// </summary>
        protected float m_AnnSize = 0;
        /// <summary>
        /// This is the shared template for every table label. AddAnn and ResetAnn clone it, so
        /// changes to one label never leak back here.
        /// </summary>
        protected TextAnnInfo m_TextInfo = new TextAnnInfo();
        /// <summary>
        /// 整个表格的外框
        /// </summary>
        protected double m_XMin0 = 0;
        /// <summary>
        /// Every Add* helper adds its offset times m_AnnSize to one of these edges, so all four
        /// must be set before any line or label is added.
        /// </summary>
        protected double m_XMax0 = 0;
        protected double m_YMin0 = 0;
        protected double m_YMax0 = 0;

        /// <summary>
        /// 当前比例尺图幅的经差(度)
        /// </summary>
        protected double m_dx
        {
            get
            {
                MapSheetObject sheet = SheetOfScale();
                // XSpan is divided by 3600 to give degrees. With no scale set the span is 0, and
                // the base GetLength would then return a size of 0.
                return null == sheet ? 0 : sheet.XSpan / 3600;
            }
        }

        /// <summary>
        /// 当前比例尺图幅的纬差(度)
        /// </summary>
        protected double m_dy
        {
            get
            {
                MapSheetObject sheet = SheetOfScale();
                return null == sheet ? 0 : sheet.YSpan / 3600;
            }
        }

        private MapSheetObject SheetOfScale()
        {
            if (string.IsNullOrEmpty(m_StrScale))
            {
                return null;
            }
            // The letter's distance from 'A' is passed as the index, so 'G' gives 6. A new sheet
            // object is built on every read of m_dx or m_dy.
            return new MapSheetStandard().CreateMapSheet(0.001, 0.001, m_StrScale[0] - 'A', m_StrScale[0]);
        }
        #endregion

        /// <summary>
        /// 生成接合图表并写成地图文档
        /// </summary>
        public abstract void GetMap();

        /// <summary>
        /// 生成表格的数据(线、注记、界内界外)
        /// </summary>
        protected abstract bool ExecuteProcess();

        #region 初始化
        /// <summary>
        /// 打开数据，把接合图表复制到出图库，定参照系、比例尺、注记大小、日期与行政区名称
        /// </summary>
        protected bool Init()
        {
            // The suffix must exist before the copied class is named, and the scale list must be
            // filled before GetLength reads its last entry.
            m_strCurTime = m_bUseSuffix ? BridadorLog.GetCurTime(4) : "";
            // Month and day are written without leading zeros.
            m_StrDate = DateTime.Now.ToString("yyyy年M月d日");
            m_SfclsXZQ = GDBURLHelp.OpenXCls(m_StrXZQ) as SFeatureCls;
            // The boundary class is optional: an empty URL, or one that fails to open, leaves it
            // null without failing Init.
            m_SfclsXZQJX = string.IsNullOrEmpty(m_StrXZQJX) ? null : GDBURLHelp.OpenXCls(m_StrXZQJX) as SFeatureCls;
            SFeatureCls sfclsJHTB = GDBURLHelp.OpenXCls(m_StrJHTBUrl) as SFeatureCls;
            // Only the sheet class and the region class are required.
            if (null == sfclsJHTB || null == m_SfclsXZQ)
            {
                DebugTool.yDebugStrTime("接合图表或行政区打开失败");
                return false;
            }

            // When OpenByURL gives null, the output goes into the sheet class's own database.
            m_DataBaseTmp = DataBase.OpenByURL(m_StrGDBUrl) ?? sfclsJHTB.GDataBase;
            SRefData sref = sfclsJHTB.GDataBase.SpatialRefMng.Get(sfclsJHTB.SrID);
            if (null == m_DataBaseTmp || null == sref)
            {
                DebugTool.yDebugStrTime("出图库或接合图表的参照系无效");
                return false;
            }
            m_iDsID = 0;
            // The ID returned here belongs to the output database and can differ from
            // sfclsJHTB.SrID. The copy is created with this new ID.
            m_SrID = m_DataBaseTmp.SpatialRefMng.AppendEx(sref);
            // Geographic data is used as is. For projected data, a geographic reference is built
            // on the same spheroid, named after the GCS name or a fixed fallback, so outlines can
            // later be turned into degrees.
            m_SRefDataJWD = sref.IsGeographic ? sref
                : new SRefData { SRSName = sref.GCSName ?? "经纬度", GCSName = sref.GCSName, Spheroid = sref.Spheroid };
            m_SrJWD = m_DataBaseTmp.SpatialRefMng.AppendEx(m_SRefDataJWD);

            m_SfclsJHTB = new SFeatureCls(m_DataBaseTmp);
            // The copy is named 接合图表 plus the run suffix, so runs that use the suffix do not
            // clash.
            if (m_SfclsJHTB.Create("接合图表" + m_strCurTime, sfclsJHTB.GeomType, m_iDsID, m_SrID, sfclsJHTB.Fields) <= 0 ||
                !BaseClsOper.bridadorClsCopy(m_SfclsJHTB, sfclsJHTB, null))
            {
                sfclsJHTB.Close();
                return false;
            }
            // Only the source is closed. The copy stays open in m_SfclsJHTB for the later steps.
            sfclsJHTB.Close();

            //比例尺：图幅号第4位
            SortedSet<string> setScale = new SortedSet<string>();
            RecordSet rs = m_SfclsJHTB.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                string strTFH = rs.Att.GetFldToStr("图幅号");
                // A number counts only if it is longer than four characters and its fourth
                // character lies in B..K. For example, 'G' there adds "G", while 'A' or a
                // lowercase letter is ignored.
                if (null != strTFH && strTFH.Length > 4 && strTFH[3] >= 'B' && strTFH[3] <= 'K')
                {
                    setScale.Add(strTFH[3].ToString());
                }
            }
            // The SortedSet drops duplicates and orders the letters, so {"H","E","H"} becomes [E,
            // H], and index 0 holds the lowest letter.
            m_listScale = new List<string>(setScale);
            if (0 == m_listScale.Count)
            {
                DebugTool.yDebugStrTime("接合图表中没有标准图幅号");
                return false;
            }
            // GetLength is virtual. The base version also sets m_StrScale, which the later steps
            // read.
            m_AnnSize = GetLength(m_StrJHTBUrl);

            rs = m_SfclsXZQ.Select(new QueryDef());
            // The condition is checked before each read, so a name the caller set beforehand is
            // kept. Otherwise the first non-empty name wins.
            for (rs.MoveFirst(); !rs.IsEOF && string.IsNullOrEmpty(m_StrXZQName); rs.MoveNext())
            {
                m_StrXZQName = rs.Att.GetFldToStr("行政区名称") ?? "";
            }
            return true;
        }

        /// <summary>
        /// 注记大小：最小图幅经差的1/7.5，并设到m_TextInfo(基类按经纬度出图，不看strUrl的类)
        /// </summary>
        protected virtual float GetLength(string strUrl)
        {
            // This is the highest letter in the sorted list.
            m_StrScale = m_listScale[m_listScale.Count - 1];
            // Example: a sheet with an XSpan of 225 seconds has m_dx of 0.0625 degrees, which
            // gives a size of about 0.00833.
            float fSize = (float)(m_dx / 7.5);
            m_TextInfo.Height = fSize;
            m_TextInfo.Width = fSize;
            return fSize;
        }

        /// <summary>
        /// 图框(经纬度)：与行政区相交的图幅的外包，外扩到最大图幅的格网
        /// </summary>
        protected Rect CreateFramEx(SFeatureCls sfclsJHTB, SFeatureCls sfclsXZQ)
        {
            // Projected outlines are turned into degrees through m_SRefDataJWD, so Init must
            // already have set it.
            SRefData sref = sfclsJHTB.GDataBase.SpatialRefMng.Get(sfclsJHTB.SrID);
            Rect rc = null;
            foreach (long lOid in GetSheetsInRegion(sfclsJHTB, sfclsXZQ))
            {
                IGeometry geom = sfclsJHTB.GetGeometry(lOid);
                if (null == geom)
                {
                    continue;
                }
                if (null != sref && !sref.IsGeographic)
                {
                    geom = geom.TransSRS(sref, m_SRefDataJWD);
                }
                Rect rcGeom = geom.CalRect();
                // rc grows into the union of all the sheet boxes.
                rc = null == rc ? rcGeom : new Rect(Math.Min(rc.XMin, rcGeom.XMin), Math.Min(rc.YMin, rcGeom.YMin),
                    Math.Max(rc.XMax, rcGeom.XMax), Math.Max(rc.YMax, rcGeom.YMax));
            }
            // When no sheet meets a region, a default Rect is returned.
            if (null == rc)
            {
                return new Rect();
            }

            // m_dx and m_dy follow m_StrScale, so it is switched to the first (lowest) letter to
            // get the grid step and then restored for the caller.
            string strScale = m_StrScale;
            m_StrScale = m_listScale[0];
            double dx = m_dx, dy = m_dy;
            m_StrScale = strScale;
            // The result is snapped outward to the grid. With dx of 0.5, an XMin of 113.3 gives
            // floor(226.6)=226, so 113.0, and an XMax of 113.7 gives ceil(227.4)=228, so 114.0.
            // The 1e-6 keeps a value already on a grid line, such as 113.5 with a quotient just
            // under 227, from moving a whole step out.
            return new Rect(Math.Floor(rc.XMin / dx + 1e-6) * dx, Math.Floor(rc.YMin / dy + 1e-6) * dy,
                Math.Ceiling(rc.XMax / dx - 1e-6) * dx, Math.Ceiling(rc.YMax / dy - 1e-6) * dy);
        }

        /// <summary>
        /// 与行政区相交的图幅OID(行政区变换到图幅的参照系)
        /// </summary>
        private static HashSet<long> GetSheetsInRegion(SFeatureCls sfclsJHTB, SFeatureCls sfclsXZQ)
        {
            HashSet<long> setOid = new HashSet<long>();
            SRefData srefTF = sfclsJHTB.GDataBase.SpatialRefMng.Get(sfclsJHTB.SrID);
            SRefData srefXZQ = sfclsXZQ.GDataBase.SpatialRefMng.Get(sfclsXZQ.SrID);
            // The transform is used only when both references are known and their names differ. If
            // either is missing, the geometry is used untransformed.
            bool bTrans = null != srefTF && null != srefXZQ && srefTF.SRSName != srefXZQ.SRSName;
            RecordSet rs = sfclsXZQ.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                IGeometry geom = rs.Geometry;
                if (null == geom)
                {
                    continue;
                }
                QueryDef def = new QueryDef();
                // Each region is brought into the sheets' reference so the intersect query
                // compares like coordinates.
                def.SetSpatial(bTrans ? geom.TransSRS(srefXZQ, srefTF) : geom, SpaQueryMode.Intersect);
                RecordSet rsTF = sfclsJHTB.Select(def);
                for (rsTF.MoveFirst(); !rsTF.IsEOF; rsTF.MoveNext())
                {
                    // A HashSet keeps each sheet once even when it meets several regions.
                    setOid.Add(rsTF.CurrentID);
                }
            }
            return setOid;
        }

        /// <summary>
        /// 删去接合图表副本中与行政区不相交的整幅
        /// </summary>
        protected void DeleteZF()
        {
            // When nothing intersects, the method returns early and keeps every sheet rather than
            // deleting them all.
            HashSet<long> setKeep = GetSheetsInRegion(m_SfclsJHTB, m_SfclsXZQ);
            if (0 == setKeep.Count)
            {
                return;
            }
            // OIDs are gathered first and deleted after the scan, so the record set is never
            // changed while it is being read.
            List<long> lstDel = new List<long>();
            RecordSet rs = m_SfclsJHTB.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                if (!setKeep.Contains(rs.CurrentID))
                {
                    lstDel.Add(rs.CurrentID);
                }
            }
            foreach (long lOid in lstDel)
            {
                m_SfclsJHTB.Delete(lOid);
            }
        }
        #endregion

        #region 表格线
        /// <summary>
        /// 横线：距下框dY个单位，自左框+dXMin到右框+dXMax
        /// </summary>
        protected void AddRowLinYmin(double dY, double dXMin, double dXMax)
        {
            // Example: with m_AnnSize 0.01 and a frame from XMin 113 to XMax 114 with YMin 30,
            // AddRowLinYmin(2, -1, 1) draws from (112.99, 30.02) to (114.01, 30.02).
            AddLin(m_XMin0 + dXMin * m_AnnSize, m_YMin0 + dY * m_AnnSize, m_XMax0 + dXMax * m_AnnSize, m_YMin0 + dY * m_AnnSize);
        }

        /// <summary>
        /// 横线：距上框dY个单位(向下为负)，自左框+dXMin到右框+dXMax
        /// </summary>
        protected void AddRowLinYmax(double dY, double dXMin, double dXMax)
        {
            AddLin(m_XMin0 + dXMin * m_AnnSize, m_YMax0 + dY * m_AnnSize, m_XMax0 + dXMax * m_AnnSize, m_YMax0 + dY * m_AnnSize);
        }

        /// <summary>
        /// 竖线：距左框dX个单位，自下框+dYMin到上框+dYMax
        /// </summary>
        protected void AddColLinXmin(double dX, double dYMin, double dYMax)
        {
            AddLin(m_XMin0 + dX * m_AnnSize, m_YMin0 + dYMin * m_AnnSize, m_XMin0 + dX * m_AnnSize, m_YMax0 + dYMax * m_AnnSize);
        }

        /// <summary>
        /// 竖线：距右框dX个单位(向左为负)，自下框+dYMin到上框+dYMax
        /// </summary>
        protected void AddColLinXmax(double dX, double dYMin, double dYMax)
        {
            AddLin(m_XMax0 + dX * m_AnnSize, m_YMin0 + dYMin * m_AnnSize, m_XMax0 + dX * m_AnnSize, m_YMax0 + dYMax * m_AnnSize);
        }

        private void AddLin(double dX1, double dY1, double dX2, double dY2)
        {
            GeoVarLine lin = new GeoVarLine();
            lin.Append(new Dot(dX1, dY1));
            lin.Append(new Dot(dX2, dY2));
            // m_DesSfclsLin must be non-null before any line helper is called.
            m_DesSfclsLin.Append(lin, null, null);
        }
        #endregion

        #region 表格注记
        /// <summary>
        /// 注记：锚点距左框dX、下框dY个单位；iBold为1时加粗
        /// </summary>
        protected long AddAnnXminYmin(double dX, double dY, string strText, int iBold = 0)
        {
            // Example: with m_AnnSize 0.01, a frame at XMin 113 and YMin 30, and dX 2, dY 1, the
            // anchor is (113.02, 30.01).
            return AddAnn(m_XMin0 + dX * m_AnnSize, m_YMin0 + dY * m_AnnSize, strText, iBold);
        }

        /// <summary>
        /// Offsets work as in AddAnnXminYmin but start from the top edge, so a negative dY places
        /// the label inside the table.
        /// </summary>
        protected long AddAnnXminYmax(double dX, double dY, string strText, int iBold = 0)
        {
            return AddAnn(m_XMin0 + dX * m_AnnSize, m_YMax0 + dY * m_AnnSize, strText, iBold);
        }

        protected long AddAnnXmaxYmin(double dX, double dY, string strText, int iBold = 0)
        {
            return AddAnn(m_XMax0 + dX * m_AnnSize, m_YMin0 + dY * m_AnnSize, strText, iBold);
        }

        protected long AddAnnXmaxYmax(double dX, double dY, string strText, int iBold = 0)
        {
            return AddAnn(m_XMax0 + dX * m_AnnSize, m_YMax0 + dY * m_AnnSize, strText, iBold);
        }

        private long AddAnn(double dX, double dY, string strText, int iBold)
        {
            // The template is cloned so the bold flag set below applies to this label only.
            TextAnnInfo info = (TextAnnInfo)m_TextInfo.Clone();
            // iBold can only switch bold on. A template that is already bold stays bold even when
            // iBold is 0.
            info.Bold = info.Bold || 1 == iBold;
            TextAnno anno = new TextAnno();
            anno.Text = strText;
            anno.SetAnnInfo(info);
            anno.AnchorDot = new Dot(dX, dY);
            // The value returned is whatever m_DesAnnCls.Append returns. That class must exist
            // before any label is added.
            return m_DesAnnCls.Append(anno, null, info);
        }

        /// <summary>
        /// 当前比例尺的中文写法，如 G 为“1:1万”
        /// </summary>
        protected string GetCNScale()
        {
            if (string.IsNullOrEmpty(m_StrScale))
            {
                return "";
            }
            // The scale letter indexes this table from 'A'.
            int[] arrScale = { 1000000, 500000, 250000, 100000, 50000, 25000, 10000, 5000, 2000, 1000, 500 };
            int iIndex = m_StrScale[0] - 'A';
            // A letter outside A..K, such as "L", is returned unchanged.
            if (iIndex < 0 || iIndex >= arrScale.Length)
            {
                return m_StrScale;
            }
            int iScale = arrScale[iIndex];
            // Worked values: E (50000) gives "1:5万", D gives "1:10万" and H gives "1:5000". The
            // invariant culture keeps a decimal point rather than a locale comma for non-whole
            // values.
            return "1:" + (iScale >= 10000 ? (iScale / 10000.0).ToString(System.Globalization.CultureInfo.InvariantCulture) + "万" : iScale.ToString());
        }

        /// <summary>
        /// 度化为度分秒文字，如 113.25 为“113°15′00″”
        /// </summary>
        protected string GetDMSFromD(double dDegree)
        {
            double dAbs = Math.Abs(dDegree);
            int iDeg = (int)dAbs;
            int iMin = (int)((dAbs - iDeg) * 60);
            // Seconds are rounded to 0.1, which can produce 60.0. The two checks below carry that
            // value up.
            double dSec = Math.Round(((dAbs - iDeg) * 60 - iMin) * 60, 1);
            // Example: 30.99999 gives 30°, 59′ and 59.964″, which rounds to 60.0. The carries turn
            // this into 31°00′00″.
            if (dSec >= 60)
            {
                dSec -= 60;
                iMin++;
            }
            if (iMin >= 60)
            {
                iMin -= 60;
                iDeg++;
            }
            // The sign is taken from the input and the digits from its magnitude. Minutes always
            // show two digits, and seconds show at least two digits plus one optional decimal, so
            // 5.5 becomes "05.5".
            return string.Format("{0}{1}°{2:00}′{3:00.#}″", dDegree < 0 ? "-" : "", iDeg, iMin, dSec);
        }
        #endregion

        #region 出图注记
        /// <summary>
        /// 把出图生成的注记类复制到出图库(类名取'_'前部分加时间后缀)：第一个(图幅号)用0.65倍、其余用0.4倍注记大小，
        /// 居中于原点；其余类中压住图幅号的注记移到图幅号下方。返回新类的URL，次序同输入
        /// </summary>
        protected virtual List<string> ResetAnn(List<string> listUrl)
        {
            List<string> listResult = new List<string>();
            AnnotationCls aclsFirst = null;
            for (int i = 0; i < listUrl.Count; i++)
            {
                AnnotationCls acls = GDBURLHelp.OpenXCls(listUrl[i]) as AnnotationCls;
                if (null == acls)
                {
                    continue;
                }
                AnnotationCls aclsNew = new AnnotationCls(m_DataBaseTmp);
                // The new name is the part before the first '_' plus this run's suffix. So a class
                // named 界内面积注记_<stamp> by MGLayerRangeMapPrinter comes back as 界内面积注记 plus
                // m_strCurTime. Its reference system is appended to the output database.
                if (aclsNew.Create(acls.ClsName.Split('_')[0] + m_strCurTime, AnnType.Simple, m_iDsID,
                    m_DataBaseTmp.SpatialRefMng.AppendEx(acls.GDataBase.SpatialRefMng.Get(acls.SrID)), null) > 0)
                {
                    // i is the input position, so only listUrl[0] gets the 0.65 factor, even if
                    // another class ends up as aclsFirst.
                    float fSize = (float)(m_AnnSize * (0 == i ? 0.65 : 0.4));
                    RecordSet rs = acls.Select(new QueryDef());
                    for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                    {
                        TextAnno ta = rs.Geometry as TextAnno;
                        if (null == ta)
                        {
                            continue;
                        }
                        TextAnnInfo info = (TextAnnInfo)m_TextInfo.Clone();
                        info.Height = fSize;
                        info.Width = fSize;
                        ta.SetAnnInfo(info);
                        // The anchor is moved left by half the text width and down by half the
                        // height. Example: a 3-character text at size 0.004 moves by -0.006 in x
                        // and -0.002 in y.
                        ta.AnchorDot = new Dot(ta.AnchorDot.X - (ta.Text ?? "").Length * fSize / 2, ta.AnchorDot.Y - fSize / 2);
                        // aclsFirst is still null while the first created class is being filled,
                        // so its labels are never moved. Only later classes are checked against
                        // it.
                        if (null != aclsFirst)
                        {
                            GetNewAnnInfo(ta, aclsFirst);
                        }
                        aclsNew.Append(ta, null, info);
                    }
                    // Inputs that fail to open or create are skipped, so the result can be shorter
                    // than listUrl.
                    listResult.Add(aclsNew.URL);
                    // The first created class stays open because later iterations query it. It is
                    // closed after the loop.
                    if (null == aclsFirst)
                    {
                        aclsFirst = aclsNew;
                    }
                    else
                    {
                        aclsNew.Close();
                    }
                }
                acls.Close();
            }
            if (null != aclsFirst)
            {
                aclsFirst.Close();
            }
            return listResult;
        }

        /// <summary>
        /// ta与acls中某注记的文字框相交时，把ta移到那条注记下方；移了返回true
        /// </summary>
        protected bool GetNewAnnInfo(TextAnno ta, AnnotationCls acls)
        {
            if (null == ta || null == acls)
            {
                return false;
            }
            Rect rcTa = TextRect(ta);
            RecordSet rs = acls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                TextAnno taOther = rs.Geometry as TextAnno;
                if (null == taOther)
                {
                    continue;
                }
                Rect rcOther = TextRect(taOther);
                // Comparisons are strict, so boxes that only touch at an edge do not count as
                // overlapping.
                if (rcTa.XMin < rcOther.XMax && rcOther.XMin < rcTa.XMax && rcTa.YMin < rcOther.YMax && rcOther.YMin < rcTa.YMax)
                {
                    // Example: with a text height of 0.004 and the other label's YMin at 30.1, the
                    // new anchor Y is 30.1 - 0.0048 = 30.0952, leaving a gap of 0.2 heights.
                    ta.AnchorDot = new Dot(ta.AnchorDot.X, rcOther.YMin - 1.2 * (rcTa.YMax - rcTa.YMin));
                    // Only the first overlap found is handled. The new position is not checked
                    // again against other labels.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 文字框：锚点为左下角，字宽、字高取注记参数
        /// </summary>
        private static Rect TextRect(TextAnno ta)
        {
            TextAnnInfo info = ta.GetAnnInfo() as TextAnnInfo;
            double dW = null == info ? ta.Width : info.Width;
            double dH = null == info ? ta.Height : info.Height;
            // Width is character count times character width. Example: 4 characters of width 0.002
            // give a box 0.008 wide.
            return new Rect(ta.AnchorDot.X, ta.AnchorDot.Y, ta.AnchorDot.X + (ta.Text ?? "").Length * dW, ta.AnchorDot.Y + dH);
        }
        #endregion
    }
}
