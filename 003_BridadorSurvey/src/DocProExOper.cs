using Bridador.BaseOper;
using Bridador.BaseGisOper;

using MapGIS.PluginEngine;
using MapGIS.GeoMap;

namespace Bridador.Survey
{
    /// <summary>
    /// 扩展文档属性值
    /// </summary>
    public class DocProExOper
    {
        /// <summary>
        /// 比例尺
        /// </summary>
        public const string DOCPRO_SCALE = "比例尺";

        /// <summary>
        /// 图幅号
        /// </summary>
        public const string DOCPRO_TF = "图幅号";

        /// <summary>
        /// 行政区代码
        /// </summary>
        public const string DOCPRO_XZQDM = "行政区代码";

        /// <summary>
        /// 行政区名称
        /// </summary>
        public const string DOCPRO_XZQMC = "行政区名称";

        /// <summary>
        /// 空间参考系名称
        /// </summary>
        public const string DOCPRO_SRSNAME = "空间参考系";

        /// <summary>
        /// 获得工程空间参考系名称
        /// </summary>
        public static string GetCurSrefName()
        {
            // Returns null when no project document is open.
            Document doc = BaseGlobalOper.bridadorGetCurDocumet(null);
            if (null== doc)
            {
                return null;
            }
            // Reads the extended property stored under the "空间参考系" key, so writers must use
            // DOCPRO_SRSNAME for this to find it.
            return doc.GetPropertyEx(DOCPRO_SRSNAME);
        }
    }
}
