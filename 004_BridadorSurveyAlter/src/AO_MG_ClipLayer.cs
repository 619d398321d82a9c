/*
 * Clips one temporary layer by another and writes the result back into the first. Oper reads the
 * source and clip layer names and the clip mode through InitPara, then opens a scratch feature
 * class derived from the source class. It runs the MapGIS SP_Clip overlay of source against clip
 * into that scratch class, copies the result into the source's temporary class, and frees the
 * scratch class with its database. The mode chosen in InitPara decides whether the overlay keeps
 * what lies inside the clip features (intersect) or outside them (erase).
 */
using Bridador.BaseGisOper;
using Bridador.MGBaseSurvey;
using MapGIS.Analysis.SpatialAnalysis;
using Bridador.GisOper;
using MapGIS.GeoDataBase;
using Bridador.BaseOper;
using Bridador.BaseSurveyAlter;


namespace Bridador.SurveyAlter
{
    //裁剪图层
    public class AO_MG_ClipLayer : MG_AlterOper
    {
        #region Fields
        /// <summary>
        /// Parameter key for the clip mode; its values 内裁 and 外裁 are mapped to overlay types in
        /// InitPara.
        /// </summary>
        private string PARANAME_CLIP_TYPE = "裁剪方式";
        protected MG_LayerInfo lyrInfoSrc = null;
        protected MG_LayerInfo lyrInfoClip = null;
        /// <summary>
        /// Overlay mode handed to SP_Clip; it starts as intersect and is changed only by InitPara.
        /// </summary>
        protected OverlayType overlayType = OverlayType.OverlayIntersect;

        protected string m_strEvaLayer = null;
        protected string m_strClipLayer = null;
        protected string m_strClipType = null;

        #endregion
        public AO_MG_ClipLayer()
        {
            this.m_bShowProgress = false;
        }
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null)
                return false;

            if (!InitPara())
            {
                return false;
            }
            lyrInfoSrc = mg_contextObj.GetTmpLayerInfo(m_strEvaLayer);
            if (lyrInfoSrc == null)
            {
                strErrorContent = string.Format("获取图层【{0}】失败!", m_strEvaLayer);
                DebugTool.yDebugStr(strErrorContent);
                return false;
            }

            lyrInfoClip =  mg_contextObj.GetTmpLayerInfo(m_strClipLayer);
            if (lyrInfoClip == null)
            {
                strErrorContent = string.Format("获取图层【{0}】失败!", m_strClipLayer);
                DebugTool.yDebugStr(strErrorContent);
                return false;
            }

            MapGIS.GeoDataBase.DataBase db = null;
            // db receives the database that holds the scratch class, and it must be passed back
            // together with that class to bridadorFreeTempCls.
            SFeatureCls clsClip = (SFeatureCls)BaseClsOper.bridadorOpenTempClsFromCls(lyrInfoSrc.TmpSFCls, ref db);
            if (clsClip == null)
            {
                strErrorContent = "创建临时要素类失败!";
                DebugTool.yDebugStr(strErrorContent);
                return false;
            }
            MapGIS.Analysis.SpatialAnalysis.SPOverlayOption opt = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
            opt.OverlayType = overlayType;

            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis spatialAna = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            spatialAna.Tolerance = 0.0001;

            spatialAna.ShowBar = false;

            if(!spatialAna.SP_Clip(
               lyrInfoSrc.TmpSFCls,
               lyrInfoClip.TmpSFCls,
               clsClip, opt))
            {
                strErrorContent = "裁剪失败";
                DebugTool.yDebugStr(strErrorContent);
                return false;
            }
            // The clipped features are copied from the scratch class into the source temporary
            // class, so later steps that read this layer work on the clipped result.
            if (!BaseClsOper.bridadorClsCopy(lyrInfoSrc.TmpSFCls, clsClip))
            {
                strErrorContent = "拷贝裁剪结果失败";
                DebugTool.yDebugStr(strErrorContent);
                return false;
            }
            //清理临时要素类
            BaseClsOper.bridadorFreeTempCls(clsClip, db);
            return true;
        }
        /// <summary>
        /// Both layer names are required, and a missing one sets strErrorContent naming its key;
        /// the clip mode is optional.
        /// </summary>
        private bool InitPara()
        {
            if (!this.dicPar.TryGetValue(OPER_PARNAME.strLyrName, out m_strEvaLayer))
            {
                this.strErrorContent = string.Format("获取参数【{0}】失败", OPER_PARNAME.strLyrName);
                return false;
            }
            if (!this.dicPar.TryGetValue(OPER_PARNAME.strClipLyr, out m_strClipLayer))
            {
                this.strErrorContent = string.Format("获取参数【{0}】失败", OPER_PARNAME.strClipLyr);
                return false;
            }
            dicPar.TryGetValue(PARANAME_CLIP_TYPE, out m_strClipType);
            // A missing or unrecognised mode falls to default and leaves overlayType as it was,
            // which is intersect on a fresh instance.
            switch (m_strClipType)
            {
                case "内裁":
                    overlayType = OverlayType.OverlayIntersect;
                    break;
                case "外裁":
                    overlayType = OverlayType.OverlayErase;
                    break;
                default:
                    break;
            }

            return true;
        }
    }
}
