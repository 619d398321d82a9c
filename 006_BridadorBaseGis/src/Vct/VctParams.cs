/*
 * Two parameter structs carry options through the conversion entry points in BaseFun.
 * StruMapGis2VCT is passed by ref to the map-to-VCT exports, and StruVCT2MAPGIS to the imports. In
 * the import path, VctToGis reads nZoneMode, and VctReader.Import reads strFilePath, strCategory,
 * strPrefix and nSrID. Both are value types, so VctToGis works on its own copy of the import
 * struct.
 */
namespace BridadorBaseClrCls
{
    /// <summary>
    /// 地图图层转VCT的参数
    /// </summary>
    public struct StruMapGis2VCT
    {
        /// <summary>VCT转换配置文件(VctConfig\VCTCONV_*.xml)</summary>
        public string szVctConv;
        /// <summary>配置中的类别(VctConv的category)</summary>
        public string szCategory;
        /// <summary>比例尺分母，写入文件头MapScale</summary>
        public int lScaleM;
        /// <summary>加在X坐标前的带号；0为不加</summary>
        public int nZone;
        /// <summary>1：无图元的图层也写表结构；0：跳过空图层</summary>
        public sbyte nEmptyLayer;
        /// <summary>1：标识码取类的BSM(标识码)字段值；0：顺序编号</summary>
        public sbyte nUseInnerBSM;
        /// <summary>以下各项本转换不区分：字段按原名原样写出，面直接写坐标，不写索引和表现</summary>
        public sbyte nFldConvMode;
        public sbyte nVctType;
        public sbyte nWriteLog;
        public sbyte nOutPutPDTData;
        public sbyte nRemainFlds;
        public sbyte nNoTopoReg2Arc;
        public sbyte nTopoDLTBandZD;
        public sbyte nWriteRepresentation;
        public sbyte nWriteIdx;
    }

    /// <summary>
    /// VCT转地理数据库的参数
    /// </summary>
    public struct StruVCT2MAPGIS
    {
        /// <summary>VCT转换配置文件，按表名查要素类名</summary>
        public string strFilePath;
        /// <summary>配置中的类别；空为所有类别</summary>
        public string strCategory;
        /// <summary>要素类名前缀</summary>
        public string strPrefix;
        /// <summary>1：去掉X坐标前的带号</summary>
        public sbyte nZoneMode;
        /// <summary>大于0时类用此空间参照系ID；否则按文件头建参照系</summary>
        public int nSrID;
        /// <summary>以下各项本转换不区分：类名按配置取，字段按原名，日志写调试输出</summary>
        public int nAttBufSize;
        public sbyte nBatSetInfoMode;
        public sbyte nNoMsgBox;
        public sbyte nGdbNamingMode;
        public sbyte nXClsNamingMode;
        public sbyte nFldConvMode;
        public sbyte nWriteLog;
        public string strLogPath;
        public string strSysLibGUID;
    }
}
