/*
 * Parses a VCT text file into layers and loads them into a geodatabase. Read loads all lines and
 * Parse walks the Begin/End sections, with Next as the one shared cursor over the lines. Parsing
 * fills dicHead, plus each VctLayer's fields, NetTopologySuite geometries and attribute rows keyed
 * by identifier. Import resolves each layer's class name through the configuration and opens or
 * creates a point, line, region or annotation class. It then appends every object together with
 * the attribute row of the same identifier. The separator comes from the head, so the head must
 * come before any section that is split by it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using MapGIS.GeoObjects.SpatialRef;
using NetTopologySuite.Geometries;

namespace BridadorBaseClrCls
{
    /// <summary>
    /// VCT中的一个图层(表)：要素代码、名称、几何类型、字段、图元和属性行
    /// </summary>
    internal class VctLayer
    {
        public string strTableName;
        public string strCode;
        public string strName;
        /// <summary>Point/Line/Polygon/Annotation</summary>
        public string strKind;
        public List<Field> lstFld = new List<Field>();
        public List<VctObject> lstObj = new List<VctObject>();
        public Dictionary<string, List<string>> dicRow = new Dictionary<string, List<string>>();
    }

    /// <summary>
    /// 一个图元：标识码和几何；注记另有文本、高、宽、角度
    /// </summary>
    internal class VctObject
    {
        public string strBsm;
        public Geometry geom;
        public string strText;
        public double dHeight, dWidth, dAngle;
    }

    /// <summary>
    /// 读VCT文本并导入地理数据库：每个表一个要素类(注记表为注记类)，带字段、几何和属性
    /// </summary>
    internal class VctReader
    {
        private static readonly GeometryFactory s_factory = new GeometryFactory();

        /// <summary>
        /// Header keys ignore case, so SRefOfHead finds CoordinateSystemType however the file
        /// spells it.
        /// </summary>
        public Dictionary<string, string> dicHead = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<VctLayer> lstLayer = new List<VctLayer>();
        /// <summary>
        /// When set, Xy strips the zone digits from X and SRefOfHead sets the X offset to 0.
        /// </summary>
        private readonly bool m_bDelZone;
        /// <summary>
        /// A comma until a Separator line in the head replaces it.
        /// </summary>
        private char m_cSep = ',';
        private string[] m_aryLine;
        /// <summary>
        /// Index of the next unread line. Right after a read it equals the 1-based number of that
        /// line, which is what Read's error message reports.
        /// </summary>
        private int m_iLine;

        private VctReader(bool bDelZone)
        {
            m_bDelZone = bDelZone;
        }

        /// <summary>
        /// 读VCT文件；bHeadOnly时只读到要素代码和表结构。文件不在或格式错为null
        /// </summary>
        public static VctReader Read(string strPath, bool bDelZone, bool bHeadOnly)
        {
            if (string.IsNullOrEmpty(strPath) || !File.Exists(strPath))
            {
                DebugTool.yDebugStr("VCT文件{0}不存在", strPath);
                return null;
            }
            VctReader reader = new VctReader(bDelZone);
            reader.m_aryLine = File.ReadAllLines(strPath, Encoding.Default);
            try
            {
                // Any exception while parsing, such as a bad number or an early end of file,
                // becomes a logged message with the last line read and a null result.
                reader.Parse(bHeadOnly);
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStr("读VCT文件{0}第{1}行出错：{2}", strPath, reader.m_iLine, ex.Message);
                return null;
            }
            return reader;
        }

        /// <summary>
        /// 表对应的要素类名：前缀加配置中该表的图层名，配置中没有时用要素代码段的名称，再没有用表名；不用配置(cfg为null)时为前缀加表名
        /// </summary>
        public static string ClsName(VctLayer lyr, VctConfig cfg, string strPrefix)
        {
            VctLayerCfg lyrCfg = cfg == null ? null : cfg.FindByTable(lyr.strTableName);
            // Example: with prefix A_ and table T, a config entry for T gives A_ plus that entry's
            // feature name. A config without T gives A_ plus the feature-code name, which defaults
            // to T. No config at all gives A_T.
            string strName = lyrCfg != null ? lyrCfg.strFeature : (cfg == null || string.IsNullOrEmpty(lyr.strName) ? lyr.strTableName : lyr.strName);
            return (strPrefix ?? "") + strName;
        }

        #region 解析

        private string Next()
        {
            // Blank lines are skipped wherever the parser reads through Next. Running out of lines
            // throws, and Read reports that as a format error.
            while (m_iLine < m_aryLine.Length)
            {
                string strLine = m_aryLine[m_iLine++].Trim();
                if (strLine.Length > 0)
                {
                    return strLine;
                }
            }
            throw new InvalidDataException("文件意外结束");
        }

        private VctLayer Layer(string strTableName)
        {
            // Table names are matched ignoring case, so all sections that name one table in
            // different cases fill the same VctLayer. The first mention creates the layer, with
            // the table name as its display name.
            VctLayer lyr = lstLayer.Find(x => string.Equals(x.strTableName, strTableName, StringComparison.OrdinalIgnoreCase));
            if (lyr == null)
            {
                lyr = new VctLayer { strTableName = strTableName, strName = strTableName };
                lstLayer.Add(lyr);
            }
            return lyr;
        }

        private void Parse(bool bHeadOnly)
        {
            while (m_iLine < m_aryLine.Length)
            {
                string strLine = m_aryLine[m_iLine++].Trim();
                // Lines outside a section are skipped until one ends in Begin. The text before
                // Begin names the section; PointBegin gives Point, which ends at PointEnd.
                if (!strLine.EndsWith("Begin", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string strSec = strLine.Substring(0, strLine.Length - 5);
                string strEnd = strSec + "End";
                // In header-only mode parsing stops at the first section of another kind, so
                // header sections placed after a data section are not read.
                if (bHeadOnly && !(strSec == "Head" || strSec == "FeatureCode" || strSec == "TableStructure"))
                {
                    return;
                }
                // Sections with unknown names are read through to their End marker and ignored.
                for (string s = Next(); !string.Equals(s, strEnd, StringComparison.OrdinalIgnoreCase); s = Next())
                {
                    switch (strSec)
                    {
                        case "Head":
                            int iColon = s.IndexOf(':');
                            if (iColon > 0)
                            {
                                // A repeated key overwrites the earlier value.
                                dicHead[s.Substring(0, iColon).Trim()] = s.Substring(iColon + 1).Trim();
                            }
                            if (s.StartsWith("Separator", StringComparison.OrdinalIgnoreCase) && iColon > 0 && s.Length > iColon + 1)
                            {
                                // Only the first character after the colon becomes the separator,
                                // and it applies to every line split from here on.
                                m_cSep = s.Substring(iColon + 1).Trim()[0];
                            }
                            break;
                        case "FeatureCode":
                            string[] aryCode = s.Split(m_cSep);
                            // The columns are code, name, kind, a fourth column and the table
                            // name. With fewer than five columns the code itself is the table
                            // name. For example, 1001,Roads,Line,x,ROAD fills layer ROAD with code
                            // 1001, name Roads and kind Line.
                            VctLayer lyrCode = Layer(aryCode.Length > 4 ? aryCode[4].Trim() : aryCode[0].Trim());
                            lyrCode.strCode = aryCode[0].Trim();
                            lyrCode.strName = aryCode.Length > 1 ? aryCode[1].Trim() : lyrCode.strTableName;
                            lyrCode.strKind = aryCode.Length > 2 ? aryCode[2].Trim() : "";
                            break;
                        case "TableStructure":
                            ReadTable(s);
                            break;
                        case "Point":
                        case "Line":
                        case "Polygon":
                        case "Annotation":
                            ReadObject(strSec, s);
                            break;
                        case "Attribute":
                            ReadRows(s);
                            break;
                    }
                }
            }
        }

        /// <summary>表结构：表名,字段数，其后每字段一行 名称,类型[,宽度[,精度]]</summary>
        private void ReadTable(string strLine)
        {
            string[] ary = strLine.Split(m_cSep);
            VctLayer lyr = Layer(ary[0].Trim());
            // The first line holds the table name and field count. Each of the next nFld non-blank
            // lines then defines one field.
            int nFld = ary.Length > 1 ? int.Parse(ary[1].Trim()) : 0;
            for (int i = 0; i < nFld; i++)
            {
                string[] aryFld = Next().Split(m_cSep);
                // A missing or zero width gives mask length 255. A given width also decides
                // between Long and Int64 in ToFieldType.
                int nWidth = aryFld.Length > 2 ? int.Parse(aryFld[2].Trim()) : 0;
                lyr.lstFld.Add(new Field
                {
                    FieldName = aryFld[0].Trim(),
                    FieldType = VctFormat.ToFieldType(aryFld[1], nWidth),
                    MskLength = nWidth > 0 ? nWidth : 255,
                    PointLength = aryFld.Length > 3 ? int.Parse(aryFld[3].Trim()) : 0
                });
            }
        }

        private Coordinate Xy(string strLine)
        {
            string[] ary = strLine.Split(m_cSep);
            double x = VctFormat.ToNum(ary[0]);
            if (m_bDelZone && x >= 1000000)
            {
                // Removes everything from the millions up, so 38500000.5 becomes 500000.5. X
                // values below 1000000 are left unchanged.
                x -= Math.Floor(x / 1000000) * 1000000;
            }
            return new Coordinate(x, VctFormat.ToNum(ary[1]));
        }

        private Coordinate[] Dots()
        {
            // A count line followed by that many coordinate lines, each x,y in the current
            // separator. Any further columns are ignored.
            int nDot = int.Parse(Next());
            Coordinate[] coords = new Coordinate[nDot];
            for (int i = 0; i < nDot; i++)
            {
                coords[i] = Xy(Next());
            }
            return coords;
        }

        /// <summary>一个图元段，格式见写出方</summary>
        private void ReadObject(string strSec, string strBsm)
        {
            // strBsm is the section's first line. The next line is skipped, and the one after it
            // names the table the object belongs to.
            VctObject obj = new VctObject { strBsm = strBsm };
            Next();
            VctLayer lyr = Layer(Next());
            // A layer that got no kind from the FeatureCode section takes the section name of its
            // first object.
            if (string.IsNullOrEmpty(lyr.strKind))
            {
                lyr.strKind = strSec;
            }
            if (strSec == "Annotation")
            {
                // An annotation is a text line, an anchor coordinate line, then
                // height,width,angle; width and angle default to 0.
                obj.strText = Next();
                Coordinate c = Xy(Next());
                obj.geom = s_factory.CreatePoint(c);
                string[] arySize = Next().Split(m_cSep);
                obj.dHeight = VctFormat.ToNum(arySize[0]);
                obj.dWidth = arySize.Length > 1 ? VctFormat.ToNum(arySize[1]) : 0;
                obj.dAngle = arySize.Length > 2 ? VctFormat.ToNum(arySize[2]) : 0;
            }
            else if (strSec == "Polygon")
            {
                // Two lines are skipped before the polygon count.
                Next();
                Next();
                int nPoly = int.Parse(Next());
                Polygon[] aryPoly = new Polygon[nPoly];
                for (int i = 0; i < nPoly; i++)
                {
                    // nRing counts the outer ring and its holes. The first coordinate list is the
                    // shell, and the remaining nRing-1 lists are holes.
                    int nRing = int.Parse(Next());
                    LinearRing shell = s_factory.CreateLinearRing(Dots());
                    LinearRing[] holes = new LinearRing[nRing - 1];
                    for (int j = 0; j < holes.Length; j++)
                    {
                        holes[j] = s_factory.CreateLinearRing(Dots());
                    }
                    aryPoly[i] = s_factory.CreatePolygon(shell, holes);
                }
                // A single part stays a simple geometry; several parts become the matching
                // multi-geometry.
                obj.geom = nPoly == 1 ? (Geometry)aryPoly[0] : s_factory.CreateMultiPolygon(aryPoly);
            }
            else
            {
                // One line is skipped, then the part count is read. A point part is a single
                // coordinate line; a line part is a full Dots list.
                Next();
                int nPart = int.Parse(Next());
                if (strSec == "Point")
                {
                    Point[] aryPnt = new Point[nPart];
                    for (int i = 0; i < nPart; i++)
                    {
                        aryPnt[i] = s_factory.CreatePoint(Xy(Next()));
                    }
                    obj.geom = nPart == 1 ? (Geometry)aryPnt[0] : s_factory.CreateMultiPoint(aryPnt);
                }
                else
                {
                    LineString[] aryLine = new LineString[nPart];
                    for (int i = 0; i < nPart; i++)
                    {
                        aryLine[i] = s_factory.CreateLineString(Dots());
                    }
                    obj.geom = nPart == 1 ? (Geometry)aryLine[0] : s_factory.CreateMultiLineString(aryLine);
                }
            }
            // Every object must end with a line reading 0; anything else aborts the whole parse.
            if (Next() != "0")
            {
                throw new InvalidDataException("图元" + strBsm + "未以0结束");
            }
            lyr.lstObj.Add(obj);
        }

        /// <summary>属性段：表名，其后每行 标识码,值,...，以TableEnd结束</summary>
        private void ReadRows(string strTableName)
        {
            VctLayer lyr = Layer(strTableName);
            for (string s = Next(); !string.Equals(s, "TableEnd", StringComparison.OrdinalIgnoreCase); s = Next())
            {
                List<string> lstVal = VctFormat.SplitRow(s, m_cSep);
                // Rows are keyed by their first value, with a null key stored as empty. A repeated
                // identifier replaces the earlier row.
                lyr.dicRow[lstVal[0] ?? ""] = lstVal;
            }
        }

        #endregion

        #region 导入

        /// <summary>
        /// 把各表导入库中：类已存在时图元追加到该类(按字段名对应)。全部导入为true
        /// </summary>
        public bool Import(DataBase db, int iDsId, StruVCT2MAPGIS stru)
        {
            // cfg is null when the file is missing or has no matching category, and ClsName then
            // uses the prefix plus the table name.
            VctConfig cfg = VctConfig.Load(stru.strFilePath, stru.strCategory);
            // A positive nSrID wins. Otherwise the header's coordinate system is added to the
            // database, where 0 means no reference.
            int iSrId = stru.nSrID > 0 ? stru.nSrID : SRefOfHead(db);
            bool bAll = true;
            foreach (VctLayer lyr in lstLayer)
            {
                string strName = ClsName(lyr, cfg, stru.strPrefix);
                Fields flds = new Fields();
                lyr.lstFld.ForEach(x => flds.AppendField(x.Clone()));
                ClsStore cls;
                if (lyr.strKind == "Annotation")
                {
                    AnnotationCls acls = new AnnotationCls(db);
                    // An existing class with that name is opened and reused. A new class is
                    // created only when Open fails, and a create result of 0 or less counts as
                    // failure.
                    if (!acls.Open(strName) && acls.Create(strName, iDsId, iSrId, flds) <= 0)
                    {
                        acls = null;
                    }
                    cls = acls;
                }
                else
                {
                    // Anything that is not Point or Line, including an empty or unknown kind,
                    // becomes a region class.
                    GeomType type = lyr.strKind == "Point" ? GeomType.Pnt : (lyr.strKind == "Line" ? GeomType.Lin : GeomType.Reg);
                    SFeatureCls sfcls = new SFeatureCls(db);
                    if (!sfcls.Open(strName) && sfcls.Create(strName, type, iDsId, iSrId, flds) <= 0)
                    {
                        sfcls = null;
                    }
                    cls = sfcls;
                }
                if (cls == null)
                {
                    DebugTool.yDebugStr("导入VCT：建类{0}失败", strName);
                    bAll = false;
                    // A failed class makes the result false, but the remaining layers are still
                    // imported.
                    continue;
                }
                foreach (VctObject obj in lyr.lstObj)
                {
                    Record rcd = new Record();
                    // The record uses the class's own fields, which for a reused class may differ
                    // from the VCT structure. Only names found there receive values.
                    rcd.Fields = cls.Fields;
                    List<string> lstVal;
                    // An object without an attribute row is still appended, with an empty record.
                    if (lyr.dicRow.TryGetValue(obj.strBsm, out lstVal))
                    {
                        // Values are matched to the VCT fields by position, starting with the
                        // first column, which is also the row key. Surplus values or fields are
                        // ignored.
                        for (int i = 0; i < lyr.lstFld.Count && i < lstVal.Count; i++)
                        {
                            Field fld = lyr.lstFld[i];
                            if (cls.Fields.FindField(fld.FieldName) >= 0)
                            {
                                rcd.SetFldValByName(fld.FieldName, VctFormat.ParseValue(fld.FieldType, lstVal[i]));
                            }
                        }
                    }
                    // A failed append marks the result false without stopping the loop.
                    if (Append(cls, obj, rcd) <= 0)
                    {
                        bAll = false;
                    }
                }
                // Each class is closed after its layer, before the next one is opened.
                cls.Close();
            }
            return bAll;
        }

        private static long Append(ClsStore cls, VctObject obj, Record rcd)
        {
            AnnotationCls acls = cls as AnnotationCls;
            if (acls == null)
            {
                return ((SFeatureCls)cls).Append(GeomUtil.FromNts(obj.geom), rcd, null);
            }
            // The annotation geometry is the anchor point built in ReadObject. Height, width and
            // angle go into both the TextAnnInfo and the TextAnno.
            Point p = (Point)obj.geom;
            TextAnnInfo info = new TextAnnInfo { Height = (float)obj.dHeight, Width = (float)obj.dWidth, Angle = obj.dAngle };
            TextAnno anno = new TextAnno { Text = obj.strText, Height = (float)obj.dHeight, Width = (float)obj.dWidth, AnchorDot = new Dot(p.X, p.Y) };
            anno.SetAnnInfo(info);
            return acls.Append(anno, rcd, info);
        }

        /// <summary>按文件头的坐标系建(或取已有同名)参照系，返回其ID；平面坐标为0</summary>
        private int SRefOfHead(DataBase db)
        {
            string strType, strSpheroid, strParas;
            dicHead.TryGetValue("CoordinateSystemType", out strType);
            dicHead.TryGetValue("Spheroid", out strSpheroid);
            dicHead.TryGetValue("Parameters", out strParas);
            // Only types D and P with a named spheroid produce a reference; any other header gives
            // 0.
            if ((strType != "D" && strType != "P") || string.IsNullOrEmpty(strSpheroid))
            {
                return 0;
            }
            string strEllip = strSpheroid.Split(m_cSep)[0].Trim();
            // The ellipsoid name is matched case-insensitively against the start of each
            // arySpheroid entry. An unknown name gives -1, which Math.Max turns into index 0.
            int iSpheroid = Array.FindIndex(VctFormat.arySpheroid, x => x.StartsWith(strEllip + ",", StringComparison.OrdinalIgnoreCase));
            SRefData sref = new SRefData { GCSName = strEllip, Spheroid = Math.Max(iSpheroid, 0), SRSName = strEllip };
            string[] aryPara = (strParas ?? "").Split(m_cSep);
            // A projected system needs at least four parameters. The first is the central meridian
            // in degrees, the fourth gives the X offset, and an optional fifth gives the Y offset.
            if (strType == "P" && aryPara.Length >= 4)
            {
                double dLon = VctFormat.ToNum(aryPara[0]);
                sref.ProjName = "Gauss";
                sref.Lon = VctFormat.DegToDms(dLon);
                sref.ZoneType = 3;
                // Trace with central meridian 117: Lon becomes 1170000 and Zone becomes
                // round(117/3)=39. A fourth parameter of 39500000 gives X 39000000 and a name
                // ending _GK_CM_117_Zone; with zone stripping, X is 0 and there is no suffix.
                sref.Zone = (int)Math.Round(dLon / 3);
                sref.X = m_bDelZone ? 0 : VctFormat.ToNum(aryPara[3]) - 500000;
                sref.Y = aryPara.Length > 4 ? VctFormat.ToNum(aryPara[4]) : 0;
                sref.SRSName = string.Format("{0}_GK_CM_{1}{2}", strEllip, VctFormat.Num(dLon), sref.X != 0 ? "_Zone" : "");
            }
            // The returned ID becomes iSrId for every class that Import creates.
            return db.SpatialRefMng.AppendEx(sref);
        }

        #endregion
    }
}
