namespace Bridador.SurveyAlter
{
    public partial class OPER_PARNAME
    {
        /// <summary>
        /// 行政区代码字段(参数值为字段名)
        /// </summary>
        public static string strXzqCode = "行政区代码字段";
    }
}
