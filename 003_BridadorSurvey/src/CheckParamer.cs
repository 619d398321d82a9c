/*
 * Holds the string settings for one survey check as plain auto-properties with no checks, so every
 * value, null included, is kept exactly as set.
 */
namespace Bridador.Survey
{
    /// <summary>
    /// 调查检查参数类
    /// </summary>
    public class CheckParamer
    {
        public string LyrName
        {
            get;
            set;
        }
        public string LyrType
        {
            get;
            set;
        }
        public string CheckField
        {
            get;
            set;
        }
        /// <summary>
        /// Kept only as text; this class never runs or parses it.
        /// </summary>
        public string SQL
        {
            get;
            set;
        }
        //调查明细表检查字段和转换字段不一致
        public string TransField
        {
            get;
            set;
        }
        public string Tdemo
        {
            get;
            set;
        }
    }
}
