/*
 * Shared value types, enums, an interface and a delegate used across the survey code, with no
 * logic of their own. Several enums give a second name to a value that already exists, and two
 * structs hold lists, which affects how copies and name conversions behave.
 */
using System.Collections.Generic;
using MapGIS.GeoObjects.Geometry;
using DevExpress.XtraVerticalGrid.Events;

namespace Bridador
{
    /// <summary>
    /// Copying this struct copies only the list reference, so all copies share one list; a default
    /// instance has a null list.
    /// </summary>
    internal struct CannotMergeSmallTBInfo
    {
        public long OID;
        public List<long> CannotMergeSmallTBOidLst;
        public string Pd;
        public double Area;
    }

    public partial struct CmbContent
    {
        public string strCode;
        public string strName;
    }

    public struct DLTBAtt
    {
        public string TBBH;
        public string ZLDWDM;
    }

    public struct EDXwLR
    {
        public long lOid;
        public Dot dotL;
        public Dot dotR;
        public double dKcbl;
        public string strZldwdm1;
        public string strTbbh1;
        public string strZldwdm2;
        public string strTbbh2;
    }

    public struct EDXwLRRegAtt
    {
        public long lOid;
        public string strRegZl;
        public string strRegQs;
        public string strDlbm;
    }

    public enum EnumAreaBalMode
    {
        Step = 0,
        Rate = 1,
    }

    public enum EnumAreaType
    {
        TotalArea = 0,
        LdArea = 1,
        HdArea = 2,
    }

    public enum EnumAttAppendOrUpdate
    {
        Append = 0,
        Update = 1,
        None = 2,
    }

    public enum EnumCodeOrName
    {
        ALL = 0,
        CODE = 1,
        NAME = 2,
    }

    /// <summary>
    /// SHOW_TYPE equals NULL_TYPE (0), so the two cannot be told apart at run time and ToString on
    /// 0 may return either name.
    /// </summary>
    public enum EnumEditType
    {
        NULL_TYPE = 0,
        EDIT_TYPE = 1,
        CMB_TYPE = 2,
        REGION_TREE = 3,
        CMB_EDIT_TYPE = 4,
        CMB_TEXT_IMAGE = 5,
        SHOW_TYPE = NULL_TYPE,
    }

    public enum EnumImpTBType
    {
        XwConver = 0,
        FieldData = 1,
    }

    public enum EnumMssmLx
    {
        LD = 0,
        HD = 1,
    }

    /// <summary>
    /// NULL_NOALLOW is another name for MUST_FILL, value 1, so both names compare equal.
    /// </summary>
    public enum EnumProNullType
    {
        NULL_ALLOW = 0,
        MUST_FILL = 1,
        CONDITON_FILL = 2,
        MUST_NULL = 3,
        NULL_NOALLOW = MUST_FILL,
    }

    public enum EnumRelationBalMode
    {
        First = 0,
        Second = 1,
    }

    public enum EnumRepositoryItemType
    {
        None = 0,
        RepoItemTextEdit = 1,
        RepoItemComboBox = 2,
    }

    public enum EnumVCTVersion
    {
        Unkonwn = 0,
        VCT2_0 = 1,
        VCT3_0 = 2,
    }

    /// <summary>
    /// The signature matches DevExpress vertical grid cell change events, so handlers receive
    /// CellValueChangedEventArgs.
    /// </summary>
    public delegate void FieldVlalueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public enum GridMode
    {
        STATIC = 0,
        WRITEALL = 1,
        WRITESINGLE = 2,
    }

    public interface IClassifyArea
    {
        double GetTextEditDoubleValue(EnumAreaType enumAreaType);
    }

    /// <summary>
    /// A new instance has every amount at 0 and every string null until assigned.
    /// </summary>
    public struct JCTBMX
    {
        public double dJCTBMJ;
        public double dGHFHMJ;
        public double dGHBFHMJ;
        public double dGHBFHJBNTMJ;
        public double dYPWMJ;
        public double dYPWGD;
        public string szYPWPZWH;
        public string szYPWPZLX;
        public double dWPWYZJMJ;
        public double dWPWYZJGD;
        public double dWPWNZJMJ;
        public double dWPWNZJGD;
        public double dWPWBZJMJ;
        public double dWPWBZJGD;
        public double dWPWWFMJ;
        public double dWPWWFGD;
        public double dQTSSMJ;
        public double dQTSSGD;
        public double dQTDLMJ;
        public double dQTDLGD;
        public double dQTLSMJ;
        public double dQTLSGD;
        public string szLSYDPZWH;
        public double dWBGCCMJ;
        public double dWBGCCGD;
        public double dWBGQTMJ;
        public double dWBGQTGD;
    }

    public enum MatchingType
    {
        Left = 0,
        Right = 1,
        Middle = 2,
        Fully = 3,
        Config = 4,
    }

    public enum OptionType
    {
        top = 0,
        bottom = 1,
        left = 2,
        right = 3,
    }

    /// <summary>
    /// None is 10, not 6, so code that loops over 0 to 5 or counts members will not reach None as
    /// the next number.
    /// </summary>
    public enum OutPutVecType
    {
        SHAPE = 0,
        MDB = 1,
        VCT2 = 2,
        FileGDB = 3,
        VCT3 = 4,
        MapGIS6x = 5,
        None = 10,
    }

    public enum OutputType
    {
        SHAPE = 0,
        MAPGIS6X = 1,
    }

    /// <summary>
    /// The two Chinese-named members below are aliases of DLBM_FIRST and KD_FIRST, so parsing
    /// either name gives the same value.
    /// </summary>
    public enum OverlapAttType
    {
        DLBM_FIRST = 0,
        KD_FIRST = 1,
        /// <summary>窗体中的叫法：优先继承地类优先级高的</summary>
        优先继承类准 = DLBM_FIRST,
        /// <summary>窗体中的叫法：优先继承宽度较大的</summary>
        优先继承最大面 = KD_FIRST,
    }

    public enum ParNodeMode
    {
        STATIC = 0,
        WRITEALL = 1,
    }

    public enum ReadModel
    {
        Identifier = 0,
        ZrzyTableSelect = 1,
        DcbConfig = 2,
        JzdJzx = 3,
        DatumLinkConfig = 4,
        AlterConfig = 5,
    }

    public struct RefAtt
    {
        public string DLBM;
        public string DLMC;
        public string ZLDWDM;
        public string ZLDWMC;
        public string QSDWDM;
        public string QSDWMC;
        public string TBBH;
        public string QSXZ;
        public double KD;
        public double XXTBKD;
        public long XZDWOID;
    }

    public struct XmlFldConfig
    {
        public string stdFldName;
        public string srcFldName;
    }

    /// <summary>
    /// Copies of this struct share fldList; HasFld is its own field and is not derived from whether
    /// fldList has entries.
    /// </summary>
    public struct XmlLayerConfig
    {
        public string layertName;
        public string layereName;
        public bool HasFld;
        public List<XmlFldConfig> fldList;
    }

    internal enum enumNodeShape
    {
        /// <summary>
        /// Values are explicit and not sequential, so casting by position or iterating a range will
        /// not match these members.
        /// </summary>
        Rectangle = 36,
        Ellipse = 11,
        Triangle = 43,
    }
}
