namespace Bridador.Survey
{
    /// <summary>
    /// 合并参数
    /// </summary>
    public class UnionPara
    {
        /// <summary>
        /// The field name starts empty, so the caller must name the judging field.
        /// </summary>
        public string m_strFldName = "";//判断字段
        public double m_LimitAngle = 30;//角度限制
    }
}
