using System.Collections.Generic;
using Bridador.BaseGisOper;
using Bridador.Survey;

namespace Bridador.Start
{
    /// <summary>
    /// 宿主不按“…Oper”“…Api”列出的调查操作：调查面积赋值（AssignDCAreaCls）、控制面积计算调平（CtrlAreaOper）
    /// </summary>
    public static partial class SurveyOperJobs
    {
        static partial void AddI(List<StartJob> lstJobs)
        {
            // 调查面积赋值：按入口的默认图层土地权属区，以座落单位代码汇总其中地类图斑的图斑面积，在进度窗中写入调查面积（完成的提示框由用户确定）
            lstJobs.Add(new StartJob("调查操作", "AssignDCAreaCls.AssignDCArea", c =>
            {
                AssignDCAreaCls.AssignDCArea();
                return "土地权属区 " + ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("土地权属区"), "座落单位代码", "调查面积");
            }));
        }
    }
}
