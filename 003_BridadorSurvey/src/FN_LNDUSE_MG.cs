namespace Bridador.Survey
{
    /// <summary>
    /// Field and layer names for the land-use change survey. The same 变更日期 name also appears in
    /// FN_COMM_MG.
    /// </summary>
    public class FN_LNDUSE_MG
    {
        public FN_LNDUSE_MG() { }
        /// <summary>
        /// 耕地类型
        /// </summary>
        public static string strGdlx = "耕地类型";
        /// <summary>
        /// 扣除类型
        /// </summary>
        public static string strKclx = "扣除类型";
        /// <summary>
        /// 耕地坡度级
        /// </summary>
        public static string strKcdlbm = "耕地坡度级";
        /// <summary>
        /// 扣除地类系数
        /// </summary>
        public static string strKcdlxs = "扣除地类系数";
        /// <summary>
        /// 线状地物面积
        /// </summary>
        public static string strXwmj = "线状地物面积";
        /// <summary>
        /// 零星地物面积
        /// </summary>
        public static string strLwmj = "零星地物面积";
        /// <summary>
        /// 新增建设用地类型
        /// </summary>
        public static string strXzjsydlx = "新增建设用地类型";
        /// <summary>
        /// 新增耕地类型
        /// </summary>
        public static string strXzgdlx = "新增耕地类型";
        /// <summary>
        /// 新增耕地经费来源
        /// </summary>
        public static string strXzgdjfly = "新增耕地经费来源";
        /// <summary>
        /// 批准文号
        /// </summary>
        public static string strPzwh = "批准文号";
        /// <summary>
        /// 批准文件
        /// </summary>
        public static string strPzwj = "批准文件";
        /// <summary>
        /// 变更记录表
        /// </summary>
        public static string strBgjlb = "变更记录表";
        /// <summary>
        /// 变更记录号
        /// </summary>
        public static string strBgjlh = "变更记录号";
        /// <summary>
        /// 变更日期
        /// </summary>
        public static string strBgrq = "变更日期";
        /// <summary>
        /// 更新说明
        /// </summary>
        public static string strGxsm = "更新说明";
        /// <summary>
        /// 批准年份
        /// </summary>
        public static string strPznf = "批准年份";

        /// <summary>
        /// 地类图斑
        /// </summary>
        public static string strDltb = "地类图斑";
        /// <summary>
        /// 零星地物
        /// </summary>
        public static string strLxdw = "零星地物";
        /// <summary>
        /// 线状地物
        /// </summary>
        public static string strXzdw = "线状地物";
        /// <summary>
        /// 地类界线
        /// </summary>
        public static string strDljx = "地类界线";

    }
}
