using System.Collections.Generic;
using Bridador.BaseGisOper;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;

namespace Bridador.Start
{
    public static partial class SurveyOperJobs
    {
        static partial void AddC(List<StartJob> lstJobs)
        {
            // 乡级图斑提取：由村级的图层按截位的代码合并出乡级（或县级）行政区，名称取自业务库的行政区索引表
            lstJobs.Add(new StartJob("调查操作", "PickUpTownOper.PickUpTownByVillage", c =>
            {
                Map map = c.App.ActiveMapControl.ActiveMap;
                SFeatureCls sfclsTown = BaseMapOper.bridadorMapGetsfcls(map, "乡级行政区");
                bool bOk = new PickUpTownOper().PickUpTownByVillage(BaseMapOper.bridadorMapGetsfcls(map, "村级行政区"), sfclsTown);
                return "提取" + (bOk ? "成功" : "失败") + "：" + ReadFlds(sfclsTown, "行政区代码", "行政区名称", "调查面积", "计算面积");
            }));
            lstJobs.Add(new StartJob("调查操作", "PickUpTownOper.PickUpTownByCjdcq", c =>
            {
                Map map = c.App.ActiveMapControl.ActiveMap;
                SFeatureCls sfclsTown = BaseMapOper.bridadorMapGetsfcls(map, "乡级行政区");
                bool bOk = new PickUpTownOper().PickUpTownByCjdcq(BaseMapOper.bridadorMapGetsfcls(map, "村级调查区"), sfclsTown);
                return "提取" + (bOk ? "成功" : "失败") + "：" + ReadFlds(sfclsTown, "座落单位代码", "座落单位名称", "调查面积", "计算面积");
            }));
            lstJobs.Add(new StartJob("调查操作", "PickUpTownOper.PickUpCountyByXzq", c =>
            {
                Map map = c.App.ActiveMapControl.ActiveMap;
                SFeatureCls sfclsTown = BaseMapOper.bridadorMapGetsfcls(map, "乡级行政区");
                bool bOk = new PickUpTownOper().PickUpCountyByXzq(BaseMapOper.bridadorMapGetsfcls(map, "村级行政区"), sfclsTown);
                return "提取" + (bOk ? "成功" : "失败") + "：" + ReadFlds(sfclsTown, "行政区代码", "行政区名称", "调查面积", "计算面积");
            }));
            lstJobs.Add(new StartJob("调查操作", "PickUpTownOperByDltb.PickUpTownByDltb", c =>
            {
                Map map = c.App.ActiveMapControl.ActiveMap;
                SFeatureCls sfclsTown = BaseMapOper.bridadorMapGetsfcls(map, "乡级图斑");
                bool bOk = new PickUpTownOperByDltb().PickUpTownByDltb(BaseMapOper.bridadorMapGetsfcls(map, "地类图斑"), sfclsTown);
                return "提取" + (bOk ? "成功" : "失败") + "：" + ReadFlds(sfclsTown, "座落单位代码", "座落单位名称", "图斑面积", "图斑地类面积");
            }));
            lstJobs.Add(new StartJob("调查操作", "PickUpTownOperByDltb.PickUpCjdcqByDltb", c =>
            {
                Map map = c.App.ActiveMapControl.ActiveMap;
                SFeatureCls sfclsTown = BaseMapOper.bridadorMapGetsfcls(map, "乡级图斑");
                bool bOk = new PickUpTownOperByDltb().PickUpCjdcqByDltb(BaseMapOper.bridadorMapGetsfcls(map, "地类图斑"), sfclsTown);
                return "提取" + (bOk ? "成功" : "失败") + "：" + ReadFlds(sfclsTown, "座落单位代码", "座落单位名称", "图斑面积", "图斑地类面积");
            }));
            lstJobs.Add(new StartJob("调查操作", "PickUpTownOperByDltb.PickUpVillageByDltb", c =>
            {
                Map map = c.App.ActiveMapControl.ActiveMap;
                SFeatureCls sfclsTown = BaseMapOper.bridadorMapGetsfcls(map, "乡级图斑");
                bool bOk = new PickUpTownOperByDltb().PickUpVillageByDltb(BaseMapOper.bridadorMapGetsfcls(map, "地类图斑"), sfclsTown);
                return "提取" + (bOk ? "成功" : "失败") + "：" + ReadFlds(sfclsTown, "座落单位代码", "座落单位名称", "图斑面积", "图斑地类面积");
            }));
        }
    }
}
