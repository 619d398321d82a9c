using System;
using System.Collections.Generic;
using Bridador.Start;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        static partial void AddA()
        {
            m_dicNotHere.Add("分割区", "本机函数库 BaseSpaAnlyDll 中用到的函数尚无实现");
            m_dicNotHere.Add("新增地类图斑", "本机函数库 BaseSpaAnlyDll 中用到的函数尚无实现");
            m_dicNotHere.Add("新增界址点", "本机函数库 BaseSpaAnlyDll 中用到的函数尚无实现");
            m_dicNotHere.Add("删除界址点", "本机函数库 BaseSpaAnlyDll 中用到的函数尚无实现");
            m_dicNotHere.Add("赋关联标识码", "本机函数库 BaseSpaAnlyDll 中用到的函数尚无实现");
            m_dicNotHere.Add("赋标识码", "编号分配用 OLE DB（Mono 没有）");
            m_dicNotHere.Add("赋图斑编号", "编号分配用 OLE DB（Mono 没有）");
            m_dicNotHere.Add("地类图斑属性赋值", "编号分配用 OLE DB（Mono 没有）");
            m_dicNotHere.Add("行政区划改属性维护", "编号分配用 OLE DB（Mono 没有）");
            m_dicNotHere.Add("修改行政区属性", "编号分配用 OLE DB（Mono 没有）");
            m_dicNotHere.Add("更改区划层属性", "编号分配用 OLE DB（Mono 没有）");
            m_dicNotHere.Add("修改扣除地类系数", "扣除地类系数赋值失败!");
        }
    }
}
