/*
 * Registers six extraction jobs, each building an upper-level layer of the active map from a
 * lower-level one with a PickUpTownOper or PickUpTownOperByDltb method. AddExtract looks both
 * layers up by name and runs the extraction. It then reports success together with chosen fields
 * of the destination layer.
 */
using System;
using System.Collections.Generic;
using Bridador.BaseGisOper;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;

namespace Bridador.Start
{
    public static partial class SurveyOperJobs
    {
        static partial void AddTownExtraction(List<StartJob> lstJobs)
        {
            // 乡级图斑提取：由村级的图层按截位的代码合并出乡级（或县级）行政区，名称取自业务库的行政区索引表
            string[] arrXzq = { "行政区代码", "行政区名称", "调查面积", "计算面积" };
            // Region layers report the 行政区 code and name, and village survey regions report the
            // 座落单位 ones. Parcel layers report parcel and parcel land-class areas.
            string[] arrZl = { "座落单位代码", "座落单位名称", "调查面积", "计算面积" };
            string[] arrTb = { "座落单位代码", "座落单位名称", "图斑面积", "图斑地类面积" };
            AddExtract(lstJobs, "PickUpTownOper.PickUpTownByVillage", "村级行政区", "乡级行政区", (s, d) => new PickUpTownOper().PickUpTownByVillage(s, d), arrXzq);
            AddExtract(lstJobs, "PickUpTownOper.PickUpTownByCjdcq", "村级调查区", "乡级行政区", (s, d) => new PickUpTownOper().PickUpTownByCjdcq(s, d), arrZl);
            AddExtract(lstJobs, "PickUpTownOper.PickUpCountyByXzq", "村级行政区", "乡级行政区", (s, d) => new PickUpTownOper().PickUpCountyByXzq(s, d), arrXzq);
            AddExtract(lstJobs, "PickUpTownOperByDltb.PickUpTownByDltb", "地类图斑", "乡级图斑", (s, d) => new PickUpTownOperByDltb().PickUpTownByDltb(s, d), arrTb);
            AddExtract(lstJobs, "PickUpTownOperByDltb.PickUpCjdcqByDltb", "地类图斑", "乡级图斑", (s, d) => new PickUpTownOperByDltb().PickUpCjdcqByDltb(s, d), arrTb);
            AddExtract(lstJobs, "PickUpTownOperByDltb.PickUpVillageByDltb", "地类图斑", "乡级图斑", (s, d) => new PickUpTownOperByDltb().PickUpVillageByDltb(s, d), arrTb);
        }

        /// <summary>
        /// 由当前地图的图层strSrc提取到图层strDes，返回成败与提取结果的字段值
        /// </summary>
        private static void AddExtract(List<StartJob> lstJobs, string strName, string strSrc, string strDes, Func<SFeatureCls, SFeatureCls, bool> extract, string[] arrFlds)
        {
            lstJobs.Add(new StartJob("调查操作", strName, c =>
            {
                Map map = c.App.ActiveMapControl.ActiveMap;
                // The destination is fetched before extraction and read afterwards, even when
                // extraction fails, so the report shows whatever the layer then holds.
                SFeatureCls sfclsDes = BaseMapOper.bridadorMapGetsfcls(map, strDes);
                bool bOk = extract(BaseMapOper.bridadorMapGetsfcls(map, strSrc), sfclsDes);
                return "提取" + (bOk ? "成功" : "失败") + "：" + ReadFlds(sfclsDes, arrFlds);
            }));
        }
    }
}
