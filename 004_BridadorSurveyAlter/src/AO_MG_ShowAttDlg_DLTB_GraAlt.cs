/*
 * Fills entityNum with the OIDs of 地类图斑 temp features whose 图斑面积 differs from OLD图斑面积, so the
 * inherited attribute dialog lists only those features. Oper defers entirely to the base class.
 */
using System.Collections.Generic;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.UI.Controls;
using Analysis = MapGIS.Analysis.SpatialAnalysis;
namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 图斑属性检查与一致性检查对话框类(地类图斑新、旧图斑面积不匹配)
    /// </summary>
    public class AO_MG_ShowAttDlg_DLTB_GraAlt : AO_MG_ShowAttDlg_DLTB
    {
        /// <summary>
        /// 获取图元列表
        /// </summary>
        public override void GetEntityList()
        {
            //设置图层名
            strLyrName = "地类图斑";
            lyrInfo = mg_contextObj.GetTmpLayerInfo(strLyrName);//图层信息
           long[] arryLongs=AlterCommonOper.GetOidArray("图斑面积 !=  OLD图斑面积",lyrInfo.TmpSFCls);
            // A null result leaves entityNum untouched, whatever value it held before.
            if (arryLongs==null)
            {
                return;
            }
            entityNum = new List<long>();
            for (int i = 0,length=arryLongs.Length; i < length; i++)
            {
                entityNum.Add(arryLongs[i]);  
            }
        }
        public override bool Oper(int iOperCode)
        {
            return base.Oper(iOperCode);
        }
    }
}
