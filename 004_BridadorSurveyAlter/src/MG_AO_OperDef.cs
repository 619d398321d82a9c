/*
 * Gathers the layer, field, parameter and table name strings that the survey change code uses in
 * GIS queries and operation settings, with one class per subject such as parcel, land-use pattern,
 * boundary line, boundary point, contracted plot and house. Apart from HG_TYPE_SEL, which uses
 * constants, every name is a public static string that can be reassigned at run time. Several
 * names appear in more than one class with the same text, for example 界址线 and 界址点 in LYR_SPE,
 * FN_COMM_MG and OPER_PARNAME. These are separate fields, so changing one copy leaves the others
 * as they were. The instance constructors set nothing, and every value is read through the class
 * name.
 */
using System.Windows;
using MapGIS.GeoDataBase;

namespace Bridador.SurveyAlter
{
    //解码器_多要素类方式 专题
    public class LYR_SPE
    {
        static public string strZd = "宗地";
        static public string strJzx = "界址线";
        static public string strJzd = "界址点";
        static public string strCbdk = "承包地块";
        static public string strDk = "地块";
        static public string strFw = "房屋";

        /// <summary>
        /// These four layer keys share the ACTI prefix and are written in Latin letters, unlike the
        /// Chinese subject names above.
        /// </summary>
        static public string strActiveReg = "ACTIREG";
        static public string strActiveLin = "ACTILIN";
        static public string strActivePnt = "ACTIPNT";
        static public string strActiveAnn = "ACTIANN";

        /// <summary>
        /// Kept apart from the land subjects above, but read in the same way through LYR_SPE.
        /// </summary>
        static public string strZh = "宗海";

        public LYR_SPE() { }
    };

    //解码器_多要素类方式  字段
    public class FN_COMM_MG
    {
        public FN_COMM_MG() { }

        /// <summary>
        /// The text of strAltPre is also written out in full inside FN_ZD_MG.strOldZDArea and the
        /// OLD fields of FN_FW_MG, so changing this value does not rename those fields.
        /// </summary>
        public static string strRcdNo = "RcdNo";
        public static string strAltPre = "OLD";
        public static string strOldOID = "OLDOID";
        public static string strID = "ID";
        public static string strMpArea = "mpArea";
        public static string strMpPerimeter = "mpPerimeter";
        public static string strMpLength = "mpLength";
        /// <summary>
        /// Spelled in all lower case, unlike the mp names above it; a case-sensitive field lookup
        /// needs it exactly as written.
        /// </summary>
        public static string strMpLayer = "mplayer";

        //基础字段
        public static string strBsm = "标识码";
        public static string strYsdm = "要素代码";

        //土地利用通用字段
        public static string strDlbm = "地类编码";
        /// <summary>
        /// Names ending in 0 pair with the field of the same name without the suffix: 地类编码 with
        /// 地类编码0, 权属性质 with 权属性质0, and 权属单位代码 with 权属单位代码0.
        /// </summary>
        public static string strDlbm0 = "地类编码0";
        public static string strDlmc = "地类名称";
        public static string strDlbz = "地类备注";
        public static string strKzdlbm = "扩展地类编码";

        //土地分类
        public static string strTdflbm = "土地分类编码";

        public static string strQsxz = "权属性质";
        public static string strQsxz0 = "权属性质0";
        public static string strQsdwdm = "权属单位代码";
        public static string strQsdwdm0 = "权属单位代码0";
        public static string strQsdwmc = "权属单位名称";
        public static string strZldwdm = "座落单位代码";
        public static string strZldwmc = "座落单位名称";
        public static string strGxct = "更新草图";

        public static string strBz = "备注";
        public static string strXmh = "项目号";

        //行政区
        public static string strXzqdm = "行政区代码";
        public static string strXzqmc = "行政区名称";
        public static string strXzqmj = "行政区面积";

        /// <summary>
        /// Same text as strXzqdm and strXzqmc with New placed in front.
        /// </summary>
        public static string strNewXzqdm = "New行政区代码";
        public static string strNewXzqmc = "New行政区名称";

        //通用
        public static string strXzq = "行政区";
        /// <summary>
        /// Same text as LYR_SPE.strJzx and LYR_SPE.strJzd, kept as separate fields.
        /// </summary>
        public static string strJzx = "界址线";
        public static string strJzd = "界址点";

        //权属变更
        public static string strBgrq = "变更日期";
        public static string strBgxw = "变更类型";

        //统一编号图件
        public static string strJsmj = "计算面积";
    };

    //农用地转换用---地类图斑
    public class FN_LNDUSE_MG
    {
        public FN_LNDUSE_MG()
        {
        }
        ////基础信息
        public static string strGdlx = "耕地类型";
        public static string strKclx = "扣除类型";
        /// <summary>
        /// This class's strKcdlbm holds the same text as FN_DLTB_MG.strGdpdj, while
        /// FN_DLTB_MG.strKcdlbm holds 扣除地类编码, so members with one name in the two classes do not
        /// always share a value.
        /// </summary>
        public static string strKcdlbm = "耕地坡度级";
        public static string strKcdlxs = "扣除地类系数";

        //零星地物
        public static string strXwmj = "线状地物面积";
        public static string strLwmj = "零星地物面积";

        public static string strXzjsydlx = "新增建设用地类型";
        public static string strXzgdlx = "新增耕地类型";
        public static string strXzgdjfly = "新增耕地经费来源";
        public static string strPzwh = "批准文号";
        public static string strPzwj = "批准文件";

        public static string strBgjlb = "变更记录表";
        public static string strBgjlh = "变更记录号";
        /// <summary>
        /// Same text as FN_COMM_MG.strBgrq.
        /// </summary>
        public static string strBgrq = "变更日期";
        public static string strGxsm = "更新说明";
        public static string strPznf = "批准年份";
        /// <summary>
        /// The last four names in this class share their text with the table prefixes in
        /// ADD_TB_NAME only in meaning; the strings themselves differ, so the two sets cannot stand
        /// in for each other.
        /// </summary>
        public static string strDltb = "地类图斑";

        //零星地物
        public static string strLxdw = "零星地物";

        //线状地物
        public static string strXzdw = "线状地物";

        //地类界线
        public static string strDljx = "地类界线";
    };

    //农用地转换用---地类图斑
    public class FN_DLTB_MG
    {
        public FN_DLTB_MG()
        {
        }
        ////基础信息
        public static string strTbybh = "图斑预编号";
        public static string strTbbh = "图斑编号";
        public static string strTbmj = "图斑面积";

        public static string strKcmj = "扣除地类面积";
        public static string strKcdlbm = "扣除地类编码";
        public static string strKclx = "扣除类型";

        public static string strDlmj = "图斑地类面积";
        //零星地物
        public static string strLwmj = "零星地物面积";
        /// <summary>
        /// Pairs with strLwmj, the same text with a trailing 0.
        /// </summary>
        public static string strLwmj0 = "零星地物面积0";


        public static string strGdlx = "耕地类型";
        public static string strGdpdj = "耕地坡度级";

        //附加信息
        public static string strDlbzEx = "DLBZEX";
        public static string strSfgd = "SFGD";
        public static string strSfjsyd = "SFJSYD";
    };

    //农用地转换用---地类界线
    public class FN_DLJX_MG
    {
        public FN_DLJX_MG()
        {
        }
        ////基础信息
        public static string strDljxlx = "地类界线类型";
        public static string strTlmc = "图例名称";
    };

    //地块变更属性提取---宗地
    public class FN_ZD_MG
    {
        public FN_ZD_MG()
        {
        }

        /// <summary>
        /// strOldZDArea further down writes the OLD prefix into its own text rather than building
        /// it from FN_COMM_MG.strAltPre.
        /// </summary>
        public static string strTdzl = "土地座落";
        //权利人
        public static string strQlr = "权利人";
        //特征码
        public static string strTzm = "特征码";
        //所有权类型
        public static string strSyqlx = "所有权类型";
        //统一编号字段
        public static string strTybhzd = "统一编号字段";
        //地籍子区代码
        public static string strDjzqdm = "地籍子区代码";
        //宗地号
        public static string strZdh = "宗地号";
        //宗地代码
        public static string strZddm = "宗地代码";
        //原始宗地面积
        public static string strOldZDArea = "OLD宗地面积";

        //实测面积
        public static string strScmj = "实测面积";
        //实测面积亩
        public static string strScmjm = "实测面积亩";
        //发证面积
        public static string strFzmj = "发证面积";
        //测量面积
        public static string strClmj = "测量面积";
        //宗地面积
        public static string strZdmj = "宗地面积";
        //计算面积
        public static string strJsmj = "计算面积";
        //建筑面积
        public static string strJzmj = "建筑面积";
        //建筑占地面积
        public static string strJzzdmj = "建筑占地面积";
        //建筑容积率
        public static string strJzrjl = "建筑容积率";
        //建筑密度
        public static string strJzmd = "建筑密度";
        //座落单位名称
        public static string strZldwmc = "座落单位名称";
        //发证状态
        public static string strFzzt = "发证状态";
        //所有权性质
        public static string strSyqxz = "所有权性质";
        //地块类别
        public static string strDklb = "地块类别";
        //土地用途
        public static string strTdyt = "土地用途";
        //是否基础农田
        public static string strSfjbnt = "是否基本农田";

        /// <summary>
        /// The last name in this class; like the rest it is a static string read through the class
        /// name.
        /// </summary>
        public static string strDkzt = "地块状态";
    };

    //自然资源变更属性提取---自然资源
    public class FN_ZRZY_MG
    {
        public FN_ZRZY_MG() { }
        /// <summary>
        /// Every member here is upper-case Latin text with a ZRZYFW_FLD_ prefix in its name, unlike
        /// the Chinese field names in the other classes.
        /// </summary>
        public static string ZRZYFW_FLD_ZRZYDYH = "ZRZYDYH";		//自然资源权利单元号
        public static string ZRZYFW_FLD_GLTBBSM = "GLTBBSM";
        public static string ZRZYFW_FLD_ZMJ = "ZMJ";		//自然资源单元面积
        public static string ZRZYFW_FLD_ZRZYLX = "ZRZYLX";		//自然资源
        public static string ZRZYFW_FLD_YT = "YT";		//用途
        public static string ZRZYFW_FLD_MJ = "MJ";		//面积
        public static string ZRZYFW_FLD_SL = "SL";		//数量
        public static string ZRZYFW_FLD_ZHL = "ZHL";		//折合量
    };

    //地块变更属性提取---零星地物
    public class FN_LXDW_MG
    {
        public FN_LXDW_MG()
        {
        }

        //零星地物编号
        public static string strLxdwbh = "零星地物编号";
        /// <summary>
        /// Pairs with strLxdwbh, the same text with a trailing 0.
        /// </summary>
        public static string strLxdwbh0 = "零星地物编号0";
        //座落图斑编号
        public static string strZltbbh = "座落图斑编号";
    };

    //地块变更属性提取---线状地物
    public class FN_XZDW_MG
    {
        public FN_XZDW_MG()
        {
        }

        //扣除图斑座落代码
        public static string strKctbzldm = "扣除图斑座落代码";
        //扣除图斑权属代码
        public static string strKctbqsdm = "扣除图斑权属代码";
        //扣除图斑编号
        public static string strKctbbh = "扣除图斑编号";
        //扣除比例
        public static string strKcbl = "扣除比例";
        //线状地物编号
        public static string strXzdwbh = "线状地物编号";
        //线状地物面积
        public static string strXzdwmj = "线状地物面积";
        //线长度
        public static string strXcd = "线长度";
        //原长度
        public static string strYcd = "原长度";
        //原计算机长度
        public static string strYjsjcd = "原计算机长度";
        //宽度
        public static string strXkd = "宽度";
    };



    //地块变更属性提取---界址线
    public class FN_JZX_MG
    {
        public FN_JZX_MG()
        {
        }

        /// <summary>
        /// FN_ZrzyJZX_MG repeats these members, and only its strJzxcd text differs.
        /// </summary>
        public static string strJzxcd = "界址线长度";

        public static string strJxcd = "界线长度";
        public static string strJxxz = "界线性质";
        public static string strJzxlb = "界址线类别";
        public static string strJxwz = "界址线位置";
        public static string strQsjxlb = "权属界线类别";
        public static string strQsjxwz = "权属界线位置";
        /// <summary>
        /// Same text as FN_COMM_MG.strID.
        /// </summary>
        public static string strJzxID = "ID";
    };

    //地块变更属性提取---界址点
    public class FN_JZD_MG
    {
        public FN_JZD_MG()
        {
        }
        /// <summary>
        /// FN_ZrzyJZD_MG repeats these members with different text for strJzdh, strCordX and
        /// strCordY only.
        /// </summary>
        public static string strJzdh = "界址点号";
        public static string strJzdbm = "界址点编码";
        public static string strJzdlx = "界址点类型";
        public static string strCordX = "X坐标";
        public static string strCordY = "Y坐标";
        public static string strJblx = "界标类型";
    };

    //自然资源变更属性提取---界址点
    public class FN_ZrzyJZD_MG
    {
        public FN_ZrzyJZD_MG()
        {
        }
        /// <summary>
        /// Latin-letter field names JZDH, XZB and YZB replace the Chinese ones in FN_JZD_MG; the
        /// other three members keep the same text.
        /// </summary>
        public static string strJzdh = "JZDH";
        public static string strJzdbm = "界址点编码";
        public static string strJzdlx = "界址点类型";
        public static string strCordX = "XZB";
        public static string strCordY = "YZB";
        public static string strJblx = "界标类型";
    };

    //自然资源变更属性提取---界址线
    public class FN_ZrzyJZX_MG
    {
        public FN_ZrzyJZX_MG()
        {
        }

        /// <summary>
        /// The one member whose text differs from FN_JZX_MG; the others match it exactly.
        /// </summary>
        public static string strJzxcd = "JZXCD";

        public static string strJxcd = "界线长度";
        public static string strJxxz = "界线性质";
        public static string strJzxlb = "界址线类别";
        public static string strJxwz = "界址线位置";
        public static string strQsjxlb = "权属界线类别";
        public static string strQsjxwz = "权属界线位置";
        public static string strJzxID = "ID";
    };

    //解码器_多要素类方式  承包地块
    public class FN_CBDK_MG
    {
        //东至编码
        public static string strDzbm = "东至编码";

        //西至编码
        public static string strXzbm = "西至编码";

        //南至编码
        public static string strNzbm = "南至编码";

        //北至编码
        public static string strBzbm = "北至编码";

        //承包地块东至
        public static string strCbdkdz = "承包地块东至";

        //承包地块西至
        public static string strCbdkxz = "承包地块西至";

        //承包地块南至
        public static string strCbdknz = "承包地块南至";

        //承包地块北至
        public static string strCbdkbz = "承包地块北至";

        //地块编码
        public static string strDkbm = "地块编码";
        //承包地块编码
        public static string strCbdkbm = "承包地块编码";
        //承包地块名称坐落
        public static string strCbdkmczl = "承包地块名称坐落";

        /// <summary>
        /// Constructs an empty instance; all members of this class are static.
        /// </summary>
        public FN_CBDK_MG()
        {

        }
    };
    //房屋
    public class FN_FW_MG
    {
        //隶属宗地
        public static string strLszd = "隶属宗地";
        //房屋编号
        public static string strFwbh = "房屋编号";
        //房屋名称
        public static string strFwmc = "房屋名称";
        //座落地址
        public static string strZldz = "座落地址";
        //要素代码
        public static string strYsdm = "要素代码";

        //建筑面积
        public static string strJzmj = "建筑面积";
        //占地面积
        public static string strZdmj = "占地面积";

        //房屋层数
        public static string strFwLyNum = "房屋层数";

        //旧房屋层数
        public static string strOldFwLyNum = "OLD房屋层数";
        //旧建筑面积
        public static string strOldJzmj = "OLD建筑面积";
        //旧占地面积
        public static string strOldZdmj = "OLD占地面积";
        //宗地代码
        public static string strZddm = "宗地代码";

        //自然幢号
        public static string strZrzh = "自然幢号";
        /// <summary>
        /// Constructs an empty instance; the OLD fields above spell out the prefix held in
        /// FN_COMM_MG.strAltPre.
        /// </summary>
        public FN_FW_MG() { }
    };

    /// <summary>
    /// 变更业务中参数名称(名称对应参数名称，DoOper参数配置)
    /// </summary>
    public partial class OPER_PARNAME
    {
        /// <summary>
        /// 两点最小距离
        /// </summary>
        public static string strMinDistance = "两点最小距离";
        /// <summary>
        /// 容差
        /// </summary>
        public static string strEsp = "容差";
        /// <summary>
        /// 区图层
        /// </summary>
        public static string strReg = "区图层";
        /// <summary>
        /// 弧段图层
        /// </summary>
        public static string strArc = "弧段图层";
        /// <summary>
        /// 结点图层
        /// </summary>
        public static string strNod = "结点图层";
        /// <summary>
        /// 查找附近点容差
        /// </summary>
        public static string strRadius = "查找附近点容差";
        /// <summary>
        /// 专题
        /// </summary>
        public static string strSubject = "专题";
        /// <summary>
        /// 图层名称
        /// </summary>
        public static string strLyrName = "图层名称";
        /// <summary>
        /// 标识码字段名称
        /// </summary>
        public static string strBsmName = "标识码字段名称";
        /// <summary>
        /// 图层字段
        /// </summary>
        public static string strLyrFld = "图层字段";
        /// <summary>
        /// 图例字段
        /// </summary>
        public static string strLegFld = "图例字段";
        /// <summary>
        /// 合并分组字段
        /// </summary>
        public static string strUniGrpFld = "合并分组字段";
        /// <summary>
        /// 合并面积字段
        /// </summary>
        public static string strUniAreaFld = "合并面积字段";
        /// <summary>
        /// 调平分组字段
        /// </summary>
        public static string strBalGrpFld = "调平分组字段";
        /// <summary>
        /// 调平字段
        /// </summary>
        public static string strBalFld = "调平字段";
        /// <summary>
        /// 面积单位
        /// </summary>
        public static string strBalAreaUnit = "面积单位";
        /// <summary>
        /// 精确度
        /// </summary>
        public static string strPrecision = "精确度";
        /// <summary>
        /// 调平类型
        /// </summary>
        public static string strSel = "调平类型";
        /// <summary>
        /// 备份字段
        /// </summary>
        public static string strBakFld = "备份字段";
        /// <summary>
        /// 不继承字段
        /// </summary>
        public static string strUnInheritFld = "不继承字段";

        /// <summary>
        /// 转换两点一线
        /// </summary>
        public static string strIsSegment = "转换两点一线";
        /// <summary>
        /// 要素代码
        /// </summary>
        public static string strYSDM = "要素代码";
        /// <summary>
        /// 关键字段
        /// </summary>
        public static string strKeyFldName = "关键字段";
        /// <summary>
        /// 提示信息
        /// </summary>
        public static string strMsg = "提示信息";
        /// <summary>
        /// 是否跳转
        /// </summary>
        public static string strJumpToRcd = "是否跳转";
        /// <summary>
        /// 小数位数
        /// </summary>
        public static string strPointLen = "小数位数";
        /// <summary>
        /// 地籍号字段
        /// </summary>
        public static string strDJHFld = "地籍号字段";
        /// <summary>
        /// 隶属宗地字段
        /// </summary>
        public static string strLSZDFld = "隶属宗地字段";
        /// <summary>
        /// 占地面积字段
        /// </summary>
        public static string strZDMJFld = "占地面积字段";

        /// <summary>
        /// The strings must match the configured parameter names exactly, including the Chinese
        /// text, or the parameter lookup will not find them.
        /// </summary>
        public static string strZrzydyh = "自然资源单元号";
        public static string strClipLyr = "裁剪图层";
        public static string strBuffer = "缓冲半径";
        public static string strFormTxt = "对话框标题";
        public static string strWHFS = "维护方式";
        /// <summary>
        /// strZD, strJZD and strJZX hold the same text as LYR_SPE.strZd, strJzd and strJzx but are
        /// separate fields.
        /// </summary>
        public static string strZD = "宗地";
        public static string strJZD = "界址点";
        public static string strJZX = "界址线";

        /// <summary>
        /// These two names sit with the other parameter keys and follow the same exact-match rule.
        /// </summary>
        public static string strUpdateState = "修改状态值";
        public static string strVirtualFw = "虚拟房屋属性维护";

        /// <summary>
        /// A static string like the rest of this class, even though its member name lacks the str
        /// prefix.
        /// </summary>
        public static string ANGLE = "拐点度";
    };

    /// <summary>
    /// 互转类型常量
    /// </summary>
    public class HG_TYPE_SEL
    {
        /// <summary>
        /// These are const rather than static, so their values are built into any code that refers
        /// to them and can serve as switch case labels. The names cover moves between town, village
        /// and group levels, a CodeChange entry for each level, and DltbHg.
        /// </summary>
        public const string strTown2Village = "Town2Village";
        public const string strTown2Town = "Town2Town";
        public const string strTownCodeChange = "TownCodeChange";
        public const string strVillage2Village = "Village2Village";
        public const string strVillage2Town = "Village2Town";
        public const string strVillage2Group = "Village2Group";
        public const string strVillageCodeChange = "VillageCodeChange";
        public const string strGroup2Group = "Group2Group";
        public const string strGroup2Village = "Group2Village";
        public const string strGroupCodeChange = "GroupCodeChange";
        public const string strDltbHg = "DltbHg";
    }

    /// <summary>
    /// 互转图层字段常量
    /// </summary>
    public class HG_FN_DEF
    {
        /// <summary>
        /// Lower-camel-case column names: a select column plus old and new code and name pairs.
        /// </summary>
        public static string strSelect = "select";
        public static string strOldCode = "oldCode";
        public static string strOldName = "oldName";
        public static string strNewCode = "newCode";
        public static string strNewName = "newName";
    }
    /// <summary>
    /// 互转增加图层表名常量
    /// </summary>
    public class ADD_TB_NAME
    {
        /// <summary>
        /// Three pairs of table names, an Oril table and an AfterAlter table each for Dltb, Xzdw
        /// and Lxdw.
        /// </summary>
        public static string strDltbOril = "DltbOril";
        public static string strDltbAfterAlter = "DltbAfterAlter";
        public static string strXzdwOril = "XzdwOril";
        public static string strXzdwAfterAlter = "XzdwAfterAlter";
        public static string strLxdwOril = "LxdwOril";
        public static string strLxdwAfterAlter = "LxdwAfterAlter";
    }
    /// <summary>
    /// 增加图斑属性中用到常量
    /// </summary>
    public class STR_ADDVAL_SEL
    {
        /// <summary>
        /// Filter for data from before a change. This filter uses the history layer's
        /// "from_stateid" field and the value 1000000000.
        /// </summary>
        public static string strOriData = "from_stateid > 0 and to_stateid = 1000000000";
        /// <summary>
        /// Matches rows whose from_stateid is 0. strOriData requires from_stateid above 0, so the
        /// two filters never select the same row.
        /// </summary>
        public static string strAfterAlterData = "from_stateid  = 0 ";             
    }
}
