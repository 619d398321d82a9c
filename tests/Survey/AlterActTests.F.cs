using System;
using System.Collections.Generic;
using Bridador.Start;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        static partial void AddF()
        {
            m_dicNotHere.Add("显示地类图斑属性", "要人在属性窗口中改值：不改时提交没有增删的图元，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("过滤显示属性", "要人在属性窗口中改值：不改时提交没有增删的图元，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("显示属性窗口", "要人在属性窗口中改值：不改时提交没有增删的图元，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("修改地类图斑属性", "要人在属性窗口中改值：不改时提交没有增删的图元，MG_AlterEngine.Commit 不记动作");
            m_dicNotHere.Add("修改属性", "要人在属性窗口中改值：不改时提交没有增删的图元，MG_AlterEngine.Commit 不记动作");
        }
    }
}
