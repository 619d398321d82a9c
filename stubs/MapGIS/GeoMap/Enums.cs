// Stand-in for MapGIS: enumerations of maps, layers, selection and editing.
namespace MapGIS.GeoMap
{
    public enum LayerState
    {
        Visible = 0,
        Selectable = 1,
        Editable = 2,
        Active = 3,
        Selected = Selectable,
        editable = Editable,
        normal = Visible,
    }

    public enum LayerType
    {
        VectorLayer = 0,
        AnnotationLayer = 1,
        GroupLayer = 2,
        Model = 3,
        /// <summary>对象类（属性表）图层</summary>
        ObjectLayer = 4,
        AnnoLayer = AnnotationLayer,
        AnnoSuperLayer = AnnotationLayer,
        Annotation = AnnotationLayer,
        DirectfileVector = VectorLayer,
        E00 = VectorLayer,
        EnFeatureLayerType = VectorLayer,
        FeatureLayer = VectorLayer,
        GeoAnno = AnnotationLayer,
        GeoSfInSqlite = VectorLayer,
        LTDefault = VectorLayer,
        LayerGroup = GroupLayer,
        N_Layer = VectorLayer,
        Normal = VectorLayer,
        SFclLayer = VectorLayer,
        Vector = VectorLayer,
    }

    public enum VectorLayerType
    {
        AnnLayer = 0,
        SFclsLayer = 1,
        ANNOLayer = AnnLayer,
        Anno = AnnLayer,
        Annotation = AnnLayer,
        CLASSPOINT = SFclsLayer,
        FeatureLayer = SFclsLayer,
        GeoSfInSqlite = SFclsLayer,
        LAYERTYPE_MAPGISCLASS = SFclsLayer,
        MemSFCls = SFclsLayer,
        Point = SFclsLayer,
        Region = SFclsLayer,
        SFeature = SFclsLayer,
        Simple = SFclsLayer,
        TypeF64 = SFclsLayer,
        V3DLayer = SFclsLayer,
        VLayerBinaryMemory = SFclsLayer,
        VecFeatureLayer = SFclsLayer,
        VectorLayerType_Annotation = AnnLayer,
        VectorLayerType_SpatialFeature = SFclsLayer,
        enumVLTFromData = SFclsLayer,
        enumVctLayerVec = SFclsLayer,
        simpleLayer = SFclsLayer,
        vltSfeaturecls = SFclsLayer,
        zldlLayerType = SFclsLayer,
    }

    public enum SelectDataType
    {
        SelAny = 0,
        SelPnt = 1,
        SelLin = 2,
        SelReg = 3,
        SelAnn = 4,
        /// <summary>点与注记</summary>
        SelPntAnn = 5,
        SELECTBYOID = SelAny,
        SELECT_ANNOTATION = SelAnn,
        SELECT_LINE = SelLin,
        SELECT_POINT = SelPnt,
        SELECT_REGION = SelReg,
        SdtLine = SelLin,
        SelDataAttr = SelAny,
        SelDataLine = SelLin,
        SelDataPoint = SelPnt,
        SelDataRegion = SelReg,
        SelDataText = SelAnn,
        sdtAnn = SelAnn,
        sdtCom = SelAny,
        sdtLabel = SelAnn,
        sdtLine = SelLin,
        sdtObj = SelAny,
        sdtPoint = SelPnt,
        sdtRegion = SelReg,
    }

    public enum EditLayerType
    {
        EditLayerAll = 0,
        EditLayerPnt = 1,
        EditLayerLin = 2,
        EditLayerReg = 3,
        EditLayerAnn = 4,
        EDIT_LAYER_VECTOR = EditLayerAll,
        EL_TYP_LIN = EditLayerLin,
        EL_TYP_REG = EditLayerReg,
        EditLayer_Region = EditLayerReg,
        EltFeature = EditLayerAll,
        VectorAndAnno = EditLayerAll,
        aAssFeatureLayer = EditLayerAll,
    }

    public enum SelectLayerControl
    {
        Visible = 0,
        Editable = 1,
        Selectable = 2,
        AllVisible = 3,
        ANNOCATION_LAYER = 4,
        CurrentEditableLayer = Selectable,
        SELECT_LAYER_ALLOWED = Selectable,
        SELONLY = Selectable,
        ST_SLCT_TOP = Selectable,
        SelCurLayer = Selectable,
        SelOnlyEditableLayer = Editable,
        SlcLinkEdit = Editable,
        aSelectableLayer = Selectable,
        slcFromMap = Selectable,
        slcUser = Selectable,
    }

    public enum SelectMode
    {
        CLICK_MODE = 0,
        Over = 1,
        SelectModeFirst = 2,
        SelModeIntersect = 3,
        SelTop = 4,
        slmSingleQuick = 5,
        SmLine = 6,
        smTopLayer = 7,
    }

    public enum UnionMode
    {
        AND_MODE = 0,
        NoUnion = 1,
        Set = 2,
        UmNew = 3,
        umNone = 4,
        UnModeNull = 5,
        UnRect = 6,
    }

    public enum NodeType
    {
        Curve = 0,
        enumNodeTemp = 1,
        GeoCurve = 2,
        NODE_CIRCLE = 3,
        NODE_ELLIPSE = 4,
        NODE_ELLIPSE_IN_THREE = 5,
        NODE_ELLIPSE_OUT_THREE = 6,
        NODE_LINE = 7,
        NODE_RECT = 8,
        NODE_RECT1 = 9,
        NODE_THREE_DOT_ARC = 10,
        NODE_THREE_DOT_CURVE = 11,
        NODE_UNKNOW = 12,
        NT_PLL = 13,
        NT_UNKN = 14,
        NtArc = 15,
        NtCircle = 16,
        NtEllipse = 17,
        NtInnerArc = 18,
        NtInnerCircle = 19,
        ntNull = 20,
        NtOuterArc = 21,
        NtOuterCircle = 22,
        NtSpline = 23,
        NtSymbol = 24,
        NtUnknown = 25,
    }

    public enum OperationType
    {
        aAdd = 0,
        OPERATION_DELETE_SINGLE = 1,
        OPERATION_INSERT_SINGLE = 2,
        OperDelete = 3,
        OperInsert = 4,
        OperUpdate = 5,
        otDelete = 6,
        otInsert = 7,
        Update = 8,
    }

    public enum OperationDataType
    {
        aRecordSet = 0,
        ediVector = 1,
        Geometry = 2,
        Odt_Curve = 3,
        Odt_MultiCurve = 4,
        Odt_MultiRegion = 5,
        Odt_Point = 6,
        Odt_Region = 7,
        Odt_Vector = 8,
        OperDependNull = 9,
        OperVector = 10,
        VECTOR_DATA_LINE = 11,
        VECTOR_DATA_POINT = 12,
        VECTOR_DATA_REGION = 13,
        VECTOR_DATA_SREGION = 14,
        VECTOR_DATA_TEXT = 15,
    }

    public enum UnitMode
    {
        dmScreen = 0,
        DP = 1,
        WorldUnit = 2,
    }

    public enum ViewRefreshMode
    {
        AllLayers = 0,
        ViewRefreshMode_ControlClose = 1,
    }

}
