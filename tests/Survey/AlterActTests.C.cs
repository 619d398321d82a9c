using System;
using System.Collections.Generic;
using Bridador.Start;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        static partial void AddC()
        {
            m_dicNotHere.Add("删除宗地", "变更未提交");
            m_dicNotHere.Add("提取权利人", "变更未提交");
            m_dicNotHere.Add("显示宗地属性", "变更未提交");
            m_dicNotHere.Add("分页显示属性", "变更未提交");
            m_dicNotHere.Add("新增宗地", "NullReferenceException");
            m_dicNotHere.Add("新增宗地(区域)", "变更未提交");
            m_dicNotHere.Add("新增点显示属性", "NullReferenceException");
            m_dicNotHere.Add("区域新增地类图斑", "变更未提交");
            m_dicNotHere.Add("地类图斑工作分类变更", "变更未提交");
            m_dicNotHere.Add("移除范围外图斑", "变更未提交");
            m_dicNotHere.Add("范围划归", "变更未提交");
            m_dicNotHere.Add("裁剪图层", "变更未提交");
            m_dicNotHere.Add("合并地类图斑", "不符合合并要求，至少选中两个图元");
            m_dicNotHere.Add("地类图斑合并", "变更未提交");
            m_dicNotHere.Add("合并相邻属性相同地类图斑", "没有找到需要合并的图元");
        }
    }
}
