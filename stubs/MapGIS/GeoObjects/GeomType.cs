// Stand-in for MapGIS: geometry kinds of a class and of a geometry.
namespace MapGIS.GeoObjects
{
    public enum GeomType
    {
        Unknown = 0,
        Pnt = 1,
        Lin = 2,
        Reg = 3,
        Ann = 4,
        Region = Reg,
        GeomRegion = Reg,
        GeomPolygon = Reg,
        GeomLine = Lin,
        eGeomPolygon = Reg,
        GeomReg = Reg,
        GeoPolygon = Reg,
        Line = Lin,
        eGeomPolyline = Lin,
        eGeomRegion = Reg,
        geomRegion = Reg,
        Point = Pnt,
        enumGeomPoint = Pnt,
        GeomRgn = Reg,
        GeomLin = Lin,
        GeomCga = Unknown,
        GeomPnt = Pnt,
        GeomType_Region = Reg,
        enumGeomLine = Lin,
        GeomTypeLine = Lin,
        GeomTypeRegion = Reg,
        enumGeomTypeRegion = Reg,
        GeomTypePoint = Pnt,
        GeomPoint = Pnt,
        GeomTypeAnnotation = Ann,
        geomAnnotation = Ann,
        cGeoPolygon = Reg,
        eGTPolygon = Reg,
        enumGeomTypePolygon = Reg,
        GeomType_Line = Lin,
        enmRegion = Reg,
        Annotation = Ann,
        GEOMPOLYGON = Reg,
        enumGeomPolygon = Reg,
        GT_Region = Reg,
        GeoVarLine = Lin,
        GEN_REGION = Reg,
        geoRegion = Reg,
        GeomNull = Unknown,
        EN_GEOM_REGION = Reg,
        GeomAnn = Ann,
        geomNone = Unknown,
        enumGeomPOLYGON = Reg,
        GeoPoint = Pnt,
        Arc = Lin,
        GeomType_Text = Ann,
        miGeomPolygon = Reg,
        eGeomLine = Lin,
        enmAnnotation = Ann,
        GEOMLINE = Lin,
        GEOMPOINT = Pnt,
        Null = Unknown,
        Curve = Lin,
        enumREGION = Reg,
        enumLINE = Lin,
        enumTEXT = Ann,
        GeomTypeAnno = Ann,
        GEOM_REGION = Reg,
        GEOM_LINE = Lin,
        cFeatureBase = Unknown,
        // 其唯一的调用者（生成管理层图斑）用它建存放地类图斑裁剪结果的区类
        GEOMARC = Reg,
        Polygon = Reg,
        TextAnnotation = Ann,
        enmDot = Pnt,
        arc = Lin,
        polygon = Reg,
        GeomVText = Ann,
        GEN_LINE = Lin,
        GeomAny = Unknown,
        GeomMark = 5,
        geoLine = Lin,
        geoPoint = Pnt,
        GeomGeoLine = Lin,
        GeomUnknown = Unknown,
        geomNotset = Unknown,
        geomLine = Lin,
        geomPoint = Pnt,
        enumGeoReg = Reg,
        enumGeoLin = Lin,
        GEOANNOTATION = Ann,
        geomNull = Unknown,
        geomRgn = Reg,
        EN_GEOM_POINT = Pnt,
        EN_GEOM_LINE = Lin,
        geoAnno = Ann,
        EnumGeomAPG = Reg,
        GeoUnKnown = Unknown,
        GeoSymbol = 6,
        GeoText = Ann,
        GeoLine = Lin,
        GTLine = Lin,
        GTPnt = Pnt,
        GTReg = Reg,
        enumGEOLINE = Lin,
        miGeomUnkown = Unknown,
        miGeomPoint = Pnt,
        miGeomLine = Lin,
        enmLine = Lin,
        geoPolygon = Reg,
        enumGeomRegion = Reg,
        enumGeomAnno = Ann,
        enumGeomArea = Reg,
        enumPOINT = Pnt,
        eGeomTypePolygon = Reg,
        enumGEOPOINT = Pnt,
        enumGTRegion = Reg,
        enumGTLine = Lin,
        GeomType_Polygon = Reg,
        GeomType_GeoPoint = Pnt,
        GeomType_GeoText = Ann,
        aReg = Reg,
        point = Pnt,
        GEOM_LIN = Lin,
        enumGTAre = Reg,
        Txt = Ann,
        GeomTypeUnkown = Unknown,
        eRegion = Reg,
        GeomPline = Lin,
        TypeRegion = Reg,
        TypeArc = Lin,
        TypePoint = Pnt,
        TypeText = Ann,
        geLine = Lin,
        enumGeoPnt = Pnt,
        GEOREGION = Reg,
        GEOLINE = Lin,
        GEOPOINT = Pnt,
        GEOUNKNOWN = Unknown,
        geomArc = Lin,
        GeoPoints = Pnt,
        enumGeomTypeLine = Lin,
        eGeoPolygon = Reg,
        eGeoArc = Lin,
    }

    public enum GeometryType
    {
        Unknown = 0,
        GeoPoints = 1,
        GeoVarLine = 2,
        GeoLines = 3,
        GeoPolygon = 4,
        GeoPolygons = 5,
        GeoAnno = 6,
        GeoPoint = 7,
        geoPolygon = GeoPolygon,
        GeoLine = GeoVarLine,
        geoComplexPolygon = GeoPolygons,
        GEOM_REGIONS = GeoPolygons,
        GEOM_REGION = GeoPolygon,
        geoPoint = GeoPoint,
        geoPoints = GeoPoints,
        Lines = GeoLines,
        Points = GeoPoints,
        geoPolygons = GeoPolygons,
        GeoPolygonType = GeoPolygon,
        GeoPolygonsType = GeoPolygons,
        GeoMultiPoint = GeoPoints,
        GeoMultiCurve = GeoLines,
        GeoCurve = 8,
        GeoPolyline = 9,
        GeoMultiRegion = GeoPolygons,
        GeoRegion = GeoPolygon,
        GEOM_LINE = GeoVarLine,
        GEOM_POLYLINE = 10,
        VarLine = GeoVarLine,
        Polygon = GeoPolygon,
        geoVarLine = GeoVarLine,
        geoCircle = GeoPolygon,
        geoArc = GeoVarLine,
        geoAnno = GeoAnno,
        GeoMultiLine = GeoLines,
        Point = GeoPoint,
        Line = GeoVarLine,
        enmGeoPolygons = GeoPolygons,
        enmGeoPolygon = GeoPolygon,
        GeoArc = 11,
        GeoBezier = 12,
        GeoEllipticArc = 13,
        GeoEquidistantArc = 14,
        GeoEquidistantBand = 15,
        GeoPipe = 16,
        GeoSpline = 17,
        GEOM_POINT = GeoPoint,
        enumGTPolygon = GeoPolygon,
        enumGTPolygonEx = GeoPolygons,
        typePolygon = GeoPolygon,
        typeMultiPolygon = GeoPolygons,
        cGeoPolygon = GeoPolygon,
        cGeoPolygons = GeoPolygons,
        eGeoLines = GeoLines,
        eGeoLine = GeoVarLine,
        enumGeomRegion = GeoPolygon,
        enumGeomRegions = GeoPolygons,
    }

    /// <summary>Same-meaning enum values mapped to one.</summary>
    internal static class GeomKind
    {
        internal static GeomType Canon(GeomType v)
        {
            switch (v)
            {
            case GeomType.GeomMark:
                return GeomType.Pnt;
            case GeomType.GeoSymbol:
                return GeomType.Pnt;
            }
            return v;
        }
        internal static GeometryType Canon(GeometryType v)
        {
            switch (v)
            {
            case GeometryType.GeoCurve:
                return GeometryType.GeoVarLine;
            case GeometryType.GeoPolyline:
                return GeometryType.GeoVarLine;
            case GeometryType.GEOM_POLYLINE:
                return GeometryType.GeoVarLine;
            case GeometryType.GeoArc:
                return GeometryType.GeoVarLine;
            case GeometryType.GeoBezier:
                return GeometryType.GeoVarLine;
            case GeometryType.GeoEllipticArc:
                return GeometryType.GeoVarLine;
            case GeometryType.GeoEquidistantArc:
                return GeometryType.GeoVarLine;
            case GeometryType.GeoEquidistantBand:
                return GeometryType.GeoPolygon;
            case GeometryType.GeoPipe:
                return GeometryType.GeoVarLine;
            case GeometryType.GeoSpline:
                return GeometryType.GeoVarLine;
            }
            return v;
        }
    }
}
