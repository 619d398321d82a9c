/*
 * Refreshes the geometry info of a temporary layer from its legend settings. Oper finds the layer
 * in the shared context, then uses the part of the name after ';' to ask LegendCfg for a legend
 * file and legend field. If that file exists, BridadorLegendLayer copies geometry info into the
 * temporary feature class by the legend field. Otherwise the geometry info of the first record in
 * the layer's current feature class is applied to the temporary one as an update. The step returns
 * false only when the context is null or the layer or its temporary feature class is missing.
 */
using System.Collections.Generic;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;
using System.IO;
using Bridador.BaseAlter;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 图列统改参数操作
    /// </summary>
    public class AO_MG_LEGMODPARINFO_subject : MG_AlterOper
    {
        /// <summary>
        /// 更新图例统改参数信息
        /// </summary>
        /// <param name="iOperCode"></param>
        /// <returns></returns>
        public override bool Oper(int iOperCode)
        {
            List<string> nLstLog = new List<string>();
            nLstLog.Add(" ");
            nLstLog.Add(string.Format("【{0}】", strStepName));
            if (mg_contextObj == null)
            {
                return false;
            }
            //取参数
            string strLinXml = "", strLegSetFld = "";
            string strLegFld = "";
            string strLyrName = "";
            dicPar.TryGetValue(OPER_PARNAME.strLyrName, out strLyrName);
            dicPar.TryGetValue(OPER_PARNAME.strLyrFld, out strLegSetFld);
            dicPar.TryGetValue(OPER_PARNAME.strLegFld, out strLegFld);
            //目标图层

            MG_LayerInfo lyrObj = mg_contextObj.GetTmpLayerInfo(strLyrName);
            if (lyrObj == null || lyrObj.TmpSFCls == null)
            {
                DebugTool.yDebugStr(string.Format("当前没有 {0} 图层，不需要进行 后续操作", strLyrName));
                strErrorContent = string.Format("当前没有 {0} 图层，不需要进行 后续操作", strLyrName);
                return false;
            }

            // The context lookup above uses the whole name, but the legend lookup uses only the
            // second part: "a;b" becomes "b", and a name without ';' is used unchanged.
            string[] lstVal = strLyrName.Split(';');
            if (lstVal.Length > 1)
            {
                strLyrName = lstVal[1];
            }
            DebugTool.yDebugStrTime("图列统改参数:" + strLyrName);

            // Both values go in by ref: the legend field read from dicPar and an empty path.
            // Whatever GetInfoFromXml leaves in them decides the branch below.
            LegendCfg.GetInfoFromXml(strLyrName, ref strLegFld, ref strLinXml);
            long lngCount = 0;

            // An empty path or a file that does not exist both take the fallback branch.
            if (!string.IsNullOrEmpty(strLinXml) && File.Exists(strLinXml))
            {
                BridadorLegendLayer nlegendObj = new BridadorLegendLayer(strLinXml);
                lngCount = nlegendObj.CopyGeomInfoToVectorCls(lyrObj.TmpSFCls, strLegFld, RegInfoOperType.Update);
            }
            else
            {
                DebugTool.yDebugStrTime(string.Format("图列统改参数:{0},图例文件不存在：{1}", strLyrName, strLinXml));

                //获取图例控制码列名的字段
                QueryDef nQsFilter = new QueryDef();
                nQsFilter.CursorType = SetCursorType.Dynamic;
                nQsFilter.Filter = null;
                // The fallback reads from CurSFCls, not TmpSFCls, and copies only the first
                // record's Info. An empty selection leaves the temporary class untouched, and the
                // step still returns true.
                RecordSet nRcdSet = lyrObj.CurSFCls.Select(nQsFilter);
                if (nRcdSet != null && nRcdSet.Count > 0)
                {
                    nRcdSet.MoveFirst();
                    if (!nRcdSet.IsBOF && !nRcdSet.IsEOF)
                    {
                        MapGIS.GeoObjects.Info.GeomInfo nGeomInfo = nRcdSet.Info;
                        Bridador.BaseGisOper.BaseGeoInfoOper.UpdateGeomInfo(
                            lyrObj.TmpSFCls, null, nGeomInfo, RegInfoOperType.Update);
                    }
                }
            }

            return true;
        }
    }
}
