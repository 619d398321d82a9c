/*
 * Holds layer names as static strings, including the ACTI-prefixed active layer names; the fields
 * are writable, so any code can change a name for every later reader.
 */
namespace Bridador.Survey
{
    public class LYR_SPE//专有图层
    {
        public LYR_SPE() { }
        //专有信息
        public static string strZd = "宗地";//图层名称
        public static string strJzx = "界址线";//图层名称
        public static string strJzd = "界址点";//图层名称
        public static string strCbdk = "承包地块";//图层名称
        public static string strDk = "地块";//图层名称
        public static string strFw = "房屋";
        public static string strActiveReg = "ACTIREG";
        public static string strActiveLin = "ACTILIN";
        public static string strActivePnt = "ACTIPNT";
        public static string strActiveAnn = "ACTIANN";
        public static string strZh = "宗海";
    }
}
