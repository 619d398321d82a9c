namespace Bridador.SurveyAlter
{
    /// <summary>
    /// DE 数据库 属性表定义
    /// </summary>
    public class DeDefine_OutPutTable_TblFLd
    {
        /// <summary>
        /// 调坐标串图层
        /// </summary>
        public static string NAME_LAYER_JTZBC = "局调坐标串";
        /// <summary>
        /// 土地规划地类
        /// </summary>
        public static string NAME_LAYER_TDGHDL = "土地规划地类";
        /// <summary>
        /// 建设用地管制区
        /// </summary>
        public static string NAME_LAYER_JSYDGZQ = "建设用地管制区";

        /// <summary>
        /// TC表
        /// </summary>
        public static string NAME_TABLE_TC = "TC_TABLE";
        /// <summary>
        /// 土地规划地类数据表
        /// </summary>
        public static string NAME_TABLE_TR = "TR_TABLE";
        /// <summary>
        ///  建设用地管制区数据表
        /// </summary>
        public static string NAME_TABLE_ZJ = "ZJ_TABLE";

        /// <summary>
        /// 调整类型
        /// </summary>
        public static string NAME_FLD_TZLX = "调整类型";
        /// <summary>
        /// 地块名称
        /// </summary>
        public static string NAME_FLD_DKMC = "地块名称";
        /// <summary>
        /// 序号
        /// </summary>
        public static string NAME_FLD_XH = "序号";
        /// <summary>
        /// Static, not const, so a settings entry whose oldName is "PrjID" can rename it at
        /// startup.
        /// </summary>
        public static string NAME_FLD_PRJID = "PrjID";
        public static string NAME_FLD_ACTNO = "ActNo";
        /// <summary>
        /// 规划地类名称
        /// </summary>
        public static string NAME_FLD_GHDLMC = "规划地类名称";
        /// <summary>
        /// 管制区类型代码(针对建设用地管制区)
        /// </summary>
        public static string NAME_FLD_GZQLXDM = "管制区类型代码";
        /// <summary>
        /// 建设用地管制区类型 字段值(针对建设用地管制区)
        /// </summary>
        public static string NAME_VALUE_DMLX = "建设用地管制区类型";
        /// <summary>
        /// Short code names; a settings entry matching this value also renames every other static
        /// field with the same text.
        /// </summary>
        public static string NAME_FLD_DKXH = "DKXH";
        public static string NAME_FLD_DKMJ = "DKMJ";
        public static string NAME_FLD_GHYT = "GHYT";
        public static string NAME_FLD_GZFQ = "GZFQ";
    }
}
