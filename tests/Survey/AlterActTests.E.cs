using System;
using System.Collections.Generic;
using Bridador.Start;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        static partial void AddE()
        {
            m_dicNotHere.Add("重置地类图斑属性值", "样例中已是动作算出的值：提交时没有增删的图元，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("计算椭球面积", "样例中已是动作算出的值：提交时没有增删的图元，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("图斑面积调平", "样例中已是动作算出的值：提交时没有增删的图元，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("设置变更记录号和变更日期", "样例中已是动作算出的值：提交时没有增删的图元，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("图例统改参数", "样例中已是动作算出的值：提交时没有增删的图元，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("修改扣除地类系数", "样例中已是动作算出的值：提交时没有增删的图元，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("变更乡镇范围检查", "样例中已是动作算出的值：提交时没有增删的图元，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("根据代码给名称赋值", "样例中已是动作算出的值：提交时没有增删的图元，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("计算地类图斑面积", "样例中已是动作算出的值：提交时没有增删的图元，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("图层间属性赋值", "样例中已是动作算出的值：提交时没有增删的图元，MG_AlterEngine.Commit 不记动作");
        }
    }
}
