/*
 * Holds a pair of field names, one English and one Chinese.
 */
namespace Bridador.Survey
{
    public class CnvFldInfo
    {
        public string strEnName { get; set; }
        public string strChName { get; set; }
    }
}
