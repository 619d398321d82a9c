namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 库检错误结果属性表字段名
    /// </summary>
    public class FldNameIDErr
    {
        /// <summary>
        /// 错误类型
        /// </summary>
        public const string CHKID_FLD_ERRTYPE = "错误类型";
        /// <summary>
        /// OID
        /// </summary>
        public const string CHKID_FLD_OID = "OID";
        /// <summary>
        /// 标识码
        /// </summary>
        public const string CHKID_FLD_BSM = "标识码";
        /// <summary>
        /// 图层名
        /// </summary>
        public const string CHKID_FLD_LYRNAME = "图层名";
        /// <summary>
        /// 错误描述
        /// </summary>
        public const string CHKID_FLD_ERRDS = "错误描述";
        /// <summary>
        /// Const, so the rename pass at startup cannot change this name.
        /// </summary>
        public const string CHKID_FLD_ERRCODE = "错误代码";
    }

    /// <summary>
    /// 构筑物属性表字段
    /// </summary>
    public class FN_GZW_MG
    {
        #region Prop

        /// <summary>
        /// 隶属宗地
        /// </summary>
        public static string strLszd = "隶属宗地";
        /// <summary>
        /// 面积
        /// </summary>
        public static string strMj = "面积";
        /// <summary>
        /// 构筑物编号
        /// </summary>
        public static string strGzwbh = "构筑物编号";
        /// <summary>
        /// 坐落
        /// </summary>
        public static string strZldz = "坐落";
        /// <summary>
        /// 宗地代码
        /// </summary>
        public static string strZddm = "宗地代码";
        /// <summary>
        /// 不动产单元号
        /// </summary>
        public static string strBdcdyh = "不动产单元号";
        #endregion
    }
}
