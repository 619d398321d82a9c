/*
 * Holds configuration values: the gxtype code for where a reported layer is stored, and a plain
 * struct naming a configured class.
 */
namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 更新上报图层类型(配置 gxtype)：只入更新库，或同时入更新库与更新过程(工程)库
    /// </summary>
    public enum EnumGxsbLyrType
    {
        /// <summary>只入更新库</summary>
        GX_GX = 0,

        /// <summary>入更新库和更新过程库</summary>
        GX_GXGC = 1
    }

    /// <summary>
    /// 配置中的类信息：所在dll、类名、基类名
    /// </summary>
    public struct StruClsInfo
    {
        public string strDllName;
        public string strClsName;
        public string strBaseClsName;
    }
}
