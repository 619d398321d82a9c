using System;
using System.Collections.Generic;
using Bridador.Start;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        static partial void AddD()
        {
            m_dicNotHere.Add("批量修改地类图斑属性", "变更未提交");
            m_dicNotHere.Add("批量新增地类图斑", "变更未提交");
            m_dicNotHere.Add("批量新增地类图斑变更", "变更未提交");
            m_dicNotHere.Add("变更范围变更", "变更未提交");
            m_dicNotHere.Add("行政区变更", "变更操作取消");
            m_dicNotHere.Add("部分地区划改", "变更操作取消");
            m_dicNotHere.Add("导入新增地类图斑", "IndexOutOfRangeException");
            m_dicNotHere.Add("导入地类图斑属性预处理", "IndexOutOfRangeException");
            m_dicNotHere.Add("在线新增地类图斑", "变更未提交");
            m_dicNotHere.Add("利用更新村级调查区", "初始化图层失败");
            m_dicNotHere.Add("利用更新行政区", "初始化图层失败");
            m_dicNotHere.Add("城镇村等用地更新", "变更未提交");
            m_dicNotHere.Add("按地类图斑更新行政区", "变更未提交");
            m_dicNotHere.Add("增量合并", "获取各乡镇地类图斑增量数据失败");
            m_dicNotHere.Add("关闭变更", "变更未提交");
        }
    }
}
