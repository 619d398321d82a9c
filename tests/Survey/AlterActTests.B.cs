using System;
using System.Collections.Generic;
using Bridador.Start;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        static partial void AddB()
        {
            m_dicNotHere.Add("0601属性维护", "样例缺字段：城镇村属性码");
            m_dicNotHere.Add("增加测点测段用地", "样例缺字段：FROM_STATEID");
            m_dicNotHere.Add("清空界址点线编辑专题", "样例缺字段：FROM_STATEID");
            m_dicNotHere.Add("赋行政区", "样例缺字段：FROM_STATEID");
            m_dicNotHere.Add("图斑属性检查与一致性检查", "样例缺字段：OLD图斑面积");
            m_dicNotHere.Add("显示面积变化图斑属性", "样例缺字段：OLD图斑面积");
            m_dicNotHere.Add("赋要素代码", "图层【地类图斑]】缺少要素代码字段");
            m_dicNotHere.Add("临时用地删除", "获取临时用地数据失败!");
            m_dicNotHere.Add("临时用地擦除变更范围", "获取变更图层信息失败");
            m_dicNotHere.Add("临时用地新增变更范围", "获取变更图层信息失败");
            m_dicNotHere.Add("推土区新增变更范围", "获取变更图层信息失败");
            m_dicNotHere.Add("拆除未尽区新增变更范围", "获取变更图层信息失败");
            m_dicNotHere.Add("撤销变更范围", "获取当前变更范围信息失败");
            m_dicNotHere.Add("其他要素属性赋值", "变更未提交");
            m_dicNotHere.Add("关联图斑标识码赋值", "变更未提交");
        }
    }
}
