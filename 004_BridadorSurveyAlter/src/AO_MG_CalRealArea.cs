/*
 * Computes ellipsoid area into a field of a layer's temporary feature class. Oper reads the layer
 * name, the target field and the number of decimal digits to keep from dicPar, then looks the
 * layer up in the context. It then gives the temporary class the spatial reference of the current
 * class, matched by reference name in the temporary class's database. Last, it hands the temporary
 * class to BridadorCalcEllipseArea.
 */
using Bridador.ToolOper;
using MapGIS.GeoDataBase;
using Bridador.BaseOper;


namespace Bridador.SurveyAlter
{
    //计算面积
    public class AO_MG_CalRealArea :MG_AlterOper
    {

        protected MG_LayerInfo lyrInfo = null;
        /// <summary>
        /// 计算面积
        /// </summary>
        public AO_MG_CalRealArea()
        {
            this.m_bShowProgress = false;
        }
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null)
                return false;

            //获取参数
            string strLayerName = null;
            dicPar.TryGetValue(OPER_PARNAME.strLyrName, out strLayerName);

            //椭球面积字段
            string strEllipseArea = null;
            dicPar.TryGetValue(OPER_PARNAME.strLyrFld, out strEllipseArea);
            short iDigitKeep = 2;

            //小数保留位数
            string strSmall = null;
            dicPar.TryGetValue(OPER_PARNAME.strPointLen, out strSmall);
            // short.TryParse sets iDigitKeep to 0 when it fails, so the fallback restores 2: "3"
            // keeps 3 digits, while a missing or non-numeric value gives 2.
            if (!short.TryParse(strSmall, out iDigitKeep))
                iDigitKeep = 2;
          
            if (strLayerName == null)
            {
                strErrorContent = string.Format("未配置操作图层名");
                return false;
            }
            lyrInfo = mg_contextObj.GetTmpLayerInfo(strLayerName);
            if (lyrInfo == null)
            {
                strErrorContent = string.Format("获取图层{0}失败", strLayerName);
                return false;
            }


            MapGIS.GeoDataBase.SFeatureCls vcls = lyrInfo.CurSFCls;

            // The reference is copied only when both classes have a database; otherwise the
            // temporary class keeps its own SrID.
            if (lyrInfo.TmpSFCls.GDataBase != null && vcls.GDataBase != null)
            {
                string strSRSName = "";
                MapGIS.GeoObjects.SpatialRef.SRefData SourceSRefData = null;

                if (vcls.GDataBase.SpatialRefMng != null)
                {
                    SourceSRefData = vcls.GDataBase.SpatialRefMng.Get(vcls.SrID);
                }
                if (SourceSRefData != null)
                {
                    strSRSName = SourceSRefData.SRSName;
                }

                // 将临时层的参考系调整为 arcgis中的参考系
                if (!string.IsNullOrWhiteSpace(strSRSName) && lyrInfo.TmpSFCls.GDataBase.SpatialRefMng != null)
                {
                    // The SrID is resolved by name in the temporary class's own database rather
                    // than copied, since vcls.SrID is an ID within the current class's database.
                    lyrInfo.TmpSFCls.SrID = lyrInfo.TmpSFCls.GDataBase.SpatialRefMng.GetID(strSRSName);
                }

                else
                {
                    // Only a debug message is written here; the step does not stop, and the area
                    // is still computed with the temporary class's existing reference.
                    DebugTool.yDebugStr("计算椭球面积前设置临时层的参考系失败");
                }
            }

            // Runs even when the reference copy was skipped; its result is not checked, so the
            // step reports success once the layer was found.
            ExCuteTool.BridadorCalcEllipseArea(lyrInfo.TmpSFCls, null, strEllipseArea, iDigitKeep);

            return true;
        }

    }
}
