/*
 * Base for alter operations that fill in area, perimeter, identifier and feature-code fields on a
 * layer's temporary class. Oper reads the layer name parameter, looks up the temporary layer in
 * the context object and returns true without work when it is empty. It then asks the subclass for
 * its geometry type through SetGeoTyp and refuses anything but regions. Finally it hands the class
 * to AlterCommonOper.SetRegInitVal with the feature code configured for the layer.
 */
using MapGIS.GeoObjects;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter.Common
{
    /// <summary>
    /// 更新图层要素属性（面积、周长、标识码、要素代码）的变更操作基类；子类用SetGeoTyp指定几何类型
    /// </summary>
    public abstract class AO_MG_UpdateParamGeographyLyr : MG_AlterOper
    {
        /// <summary>
        /// 操作的几何类型
        /// </summary>
        protected GeomType geoTyp = GeomType.Unknown;

        /// <summary>
        /// 设置geoTyp
        /// </summary>
        public abstract void SetGeoTyp();

        /// <summary>
        /// Returns false with strErrorContent set when the layer is missing or of the wrong type;
        /// true means done or nothing to do.
        /// </summary>
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null)
                return false;
            string strLayerName = null;
            if (!GetPara(OPER_PARNAME.strLyrName, out strLayerName, true))
                return false;
            MG_LayerInfo lyrInfo = mg_contextObj.GetTmpLayerInfo(strLayerName);
            if (lyrInfo == null)
            {
                strErrorContent = string.Format("获取图层{0}失败", strLayerName);
                return false;
            }
            // 临时层为空时无需处理
            if (lyrInfo.TmpSFCls == null || lyrInfo.TmpSFCls.Count == 0)
                return true;
            // SetGeoTyp must run before the check below, otherwise geoTyp stays Unknown and the
            // check always fails.
            SetGeoTyp();
            // Both conditions must hold: the class must match the subclass's type, and that type
            // must be GeomReg. So a subclass that sets any other type always fails here.
            if (lyrInfo.TmpSFCls.GeomType != geoTyp || geoTyp != GeomType.GeomReg)
            {
                strErrorContent = string.Format("图层【{0}】的几何类型不是{1}", lyrInfo.strLayerName, geoTyp);
                return false;
            }
            // The feature code comes from the base configuration by layer name.
            AlterCommonOper.SetRegInitVal(lyrInfo.TmpSFCls, lyrInfo.strLayerName, BaseCfgOper.GetYSDMBylyrName(lyrInfo.strLayerName));
            return true;
        }
    }
}
