namespace Bridador.Survey
{
    /// <summary>
    /// Shared field names and buffer keys used across the survey layers. Callers match attribute
    /// columns by these exact strings.
    /// </summary>
    public class FN_COMM_MG
    {
        public FN_COMM_MG() { }
        /// <summary>
        /// 序号
        /// </summary>
        public static string strRcdNo = "RcdNo";
        /// <summary>
        /// 旧OID
        /// </summary>
        public static string strAltPre = "OLD";
        /// <summary>
        /// Holds the OID a feature had before an edit, under the OLD prefix.
        /// </summary>
        public static string strOldOID = "OLDOID";
        public static string strID = "ID";
        /// <summary>
        /// 面积:MpBuff
        /// </summary>
        public static string strMpArea = "mpArea";
        /// <summary>
        /// 周长:MpBuff
        /// </summary>
        public static string strMpPerimeter = "mpPerimeter";
        /// <summary>
        /// 线长度：MpBuff
        /// </summary>
        public static string strMpLength = "mpLength";

        /// <summary>
        /// Key for the layer name inside the same buffer.
        /// </summary>
        public static string strMpLayer = "mplayer";
        /// <summary>
        /// 标识码
        /// </summary>
        public static string strBsm = "标识码";
        /// <summary>
        /// 要素代码
        /// </summary>
        public static string strYsdm = "要素代码";
        /// <summary>
        /// 地类编码
        /// </summary>
        public static string strDlbm = "地类编码";
        /// <summary>
        /// 地类编码Old
        /// </summary>
        public static string strDlbm0 = "地类编码0";
        /// <summary>
        /// 地类名称
        /// </summary>
        public static string strDlmc = "地类名称";
        /// <summary>
        /// 地类备注
        /// </summary>
        public static string strDlbz = "地类备注";
        /// <summary>
        /// 扩展地类编码
        /// </summary>
        public static string strKzdlbm = "扩展地类编码";
        /// <summary>
        /// 土地分类编码
        /// </summary>
        public static string strTdflbm = "土地分类编码";
        /// <summary>
        /// 权属性质
        /// </summary>
        public static string strQsxz = "权属性质";
        /// <summary>
        /// 权属性质Old
        /// </summary>
        public static string strQsxz0 = "权属性质0";
        /// <summary>
        /// 权属单位代码
        /// </summary>
        public static string strQsdwdm = "权属单位代码";
        /// <summary>
        /// 权属单位代码Old
        /// </summary>
        public static string strQsdwdm0 = "权属单位代码0";
        /// <summary>
        /// 权属单位名称
        /// </summary>
        public static string strQsdwmc = "权属单位名称";
        /// <summary>
        /// 座落单位代码
        /// </summary>
        public static string strZldwdm = "座落单位代码";
        /// <summary>
        /// 座落单位名称
        /// </summary>
        public static string strZldwmc = "座落单位名称";
        /// <summary>
        /// 更新草图
        /// </summary>
        public static string strGxct = "更新草图";
        /// <summary>
        /// 备注
        /// </summary>
        public static string strBz = "备注";
        /// <summary>
        /// 项目号
        /// </summary>
        public static string strXmh = "项目号";

        /// <summary>
        /// The New entries hold the region code and name after a change, and the plain ones the
        /// current values.
        /// </summary>
        public static string strXzqdm = "行政区代码";
        public static string strXzqmc = "行政区名称";
        public static string strXzqmj = "行政区面积";
        public static string strNewXzqdm = "New行政区代码";
        public static string strNewXzqmc = "New行政区名称";
        /// <summary>
        /// 行政区
        /// </summary>
        public static string strXzq = "行政区";
        /// <summary>
        /// 界址线编号
        /// </summary>
        public static string strJzx = "界址线";
        /// <summary>
        /// 界址点编号
        /// </summary>
        public static string strJzd = "界址点";
        /// <summary>
        /// 变更日期
        /// </summary>
        public static string strBgrq = "变更日期";
        /// <summary>
        /// 变更类型
        /// </summary>
        public static string strBgxw = "变更类型";
        /// <summary>
        /// 计算面积
        /// </summary>
        public static string strJsmj = "计算面积";
    }
}
