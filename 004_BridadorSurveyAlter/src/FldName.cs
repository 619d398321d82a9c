using Bridador.BaseOper;

using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;

using MapGIS.GeoDataBase;
using MapGIS.GeoDataBase.Config;

using MapGIS.GeoMap;


using System.Windows.Forms;
using Bridador.DataCheck;
using Bridador.SurveyAlter;


namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 字段名
    /// </summary>
    public class FldName
    {
        /// <summary>
        /// 属性字段名
        /// </summary>
        public const string StrFld_ProName = "属性字段名";
        /// <summary>
        /// 属性值
        /// </summary>
        public const string StrFld_ProValue = "属性值";
        /// <summary>
        /// 选择
        /// </summary>
        public const string StrFld_Sel = "选择";
        /// <summary>
        /// 属性字段中文名
        /// </summary>
        public const string StrFld_ProName_Cn = "属性字段中文名";
        /// <summary>
        /// 二进制大对象
        /// </summary>
        public const string StrFld_Blob="二进制大对象";
    }
}
