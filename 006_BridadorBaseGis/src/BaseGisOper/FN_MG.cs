namespace Bridador.BaseGisOper
{
    /// <summary>
    /// 通用字段名
    /// </summary>
    public class FN_COMM_MG
    {
        /// <summary>
        /// 座落单位代码
        /// </summary>
        public static string strZldwdm = "座落单位代码";
        /// <summary>
        /// 座落单位名称
        /// </summary>
        public static string strZldwmc = "座落单位名称";
        /// <summary>
        /// 行政区代码
        /// </summary>
        public static string strXzqdm = "行政区代码";
        /// <summary>
        /// 行政区名称
        /// </summary>
        public static string strXzqmc = "行政区名称";
    }

    /// <summary>
    /// 地类图斑字段名
    /// </summary>
    public class FN_DLTB_MG
    {
        /// <summary>
        /// 图斑面积
        /// </summary>
        public static string strTbmj = "图斑面积";
    }

    /// <summary>
    /// 行政区字段名
    /// </summary>
    public class FN_XZQ_MG
    {
        /// <summary>
        /// 行政区代码
        /// </summary>
        public static string strXzqdm = "行政区代码";
    }

    /// <summary>
    /// 历史数据(变更状态)字段名
    /// </summary>
    public class FN_NYDLB_MG
    {
        /// <summary>
        /// 起始状态
        /// </summary>
        public static string strFromStateID = "FROM_STATEID";
        /// <summary>
        /// 锁定该图元的变更项目
        /// </summary>
        public static string strPrjLock = "PRJ_LOCK";
    }

    /// <summary>
    /// 土地利用图层与字段名
    /// </summary>
    public class FN_LAND_USE
    {
        /// <summary>
        /// 地类图斑
        /// </summary>
        public static string strDltb = "地类图斑";
        /// <summary>
        /// 地类编码
        /// </summary>
        public static string STR_DLBM = "地类编码";
        /// <summary>
        /// 起始状态
        /// </summary>
        public static string STR_FS_FROM_STATEID = "FROM_STATEID";
        /// <summary>
        /// 终止状态(100000000 为现状)
        /// </summary>
        public static string STR_FS_TO_STATEID = "TO_STATEID";
    }
}
