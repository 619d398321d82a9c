/*
 * Loads the temporary '地类图斑' layer and puts the IDs of features matching 图斑面积 != OLD图斑面积 into
 * entityNum. The base dialog operation handles everything else.
 */
using System.Collections.Generic;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;

namespace Bridador.SurveyAlter
{
    public class AO_MG_ShowGraAltDltbAttDlg : AO_MG_ShowAttDlg
    {
        //获取需要维护属性的实体列表
        public override void GetEntityList()
        {
            strLyrName = "地类图斑";
            this.lyrInfo = mg_contextObj.GetTmpLayerInfo(this.strLyrName);
            long[] oidArr = AlterCommonOper.GetOidArray("图斑面积 !=  OLD图斑面积", lyrInfo.TmpSFCls);
            // A null array returns early and leaves entityNum as it was, without creating an empty
            // list.
            if (oidArr == null)
                return;
            entityNum = new List<long>();
            for (int i = 0; i < oidArr.Length; i++)
                entityNum.Add(oidArr[i]);
        }

        public override bool Oper(int iOperCode)
        {
            return base.Oper(iOperCode);
        }
    }
}
