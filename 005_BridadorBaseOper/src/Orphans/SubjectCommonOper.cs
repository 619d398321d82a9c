namespace Bridador.BaseOper
{
    /// <summary>
    /// 专题数据的公共约定
    /// </summary>
    public class SubjectCommonOper
    {
        /// <summary>
        /// 现势记录的 TO_STATEID：记录尚未被任何变更替换
        /// </summary>
        public const long lToStateID = 100000000;
    }
}
