using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using Bridador.BaseGisOper;
using MapGIS.GeoMap;
using Bridador.MGBaseSurvey;
using Bridador.BaseSurveyAlter;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 显示属性表控制器类过滤属性控制类
    /// </summary>
    public class AO_MG_ShowAttDlg_FilterAtt :AO_MG_ShowAttDlg
    {


        /// <summary>
        /// 打开属性表
        /// </summary>
        #region Field
        /// <summary>
        /// 过滤条件参数名
        /// </summary>
        private const string PARANAME_FILTER = "过滤条件";
        #endregion

        #region Method

        /// <summary>
        /// 获取操作图元oid
        /// </summary>
        public override void GetEntityList()
        {
            string strFilter = null;
            // The filter is optional; with none given, the oid list depends on how
            // bridadorGetOidsByExp treats null.
            lyrInfo = mg_contextObj.GetTmpLayerInfo(strLyrName);
            dicPar.TryGetValue(PARANAME_FILTER, out  strFilter);

            // Limits the base attribute dialog to the oids matching the filter.
            entityNum = BaseClsOper.bridadorGetOidsByExp(lyrInfo.TmpSFCls, strFilter);
        }



        #region overide
        public override bool Oper(int iOperCode)
        {
            return base.Oper(iOperCode);
        }


        #endregion


        #endregion




    }
}
