using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.SurveyAlter;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        static partial void AddA()
        {
            // 按空间条件把图元取到临时层的 AlterCommonOper.bridadorFilterAndCopy，在本机过滤之后无条件 new OleDbConnection（查图元被哪个项目锁定）
            const string strFilter = "临时层：AlterCommonOper.bridadorFilterAndCopy 无条件 new OleDbConnection 查锁定者，用 OLE DB（Mono 没有）";
            m_dicNotHere.Add("分割区", "所绘线交到的地类图斑取到" + strFilter + "；分割后 SetRegInitVal 的 BaseDistributeNum 也用");
            m_dicNotHere.Add("新增地类图斑", "所绘线交到的地类图斑取到" + strFilter);
            m_dicNotHere.Add("新增界址点", "所绘点交到的界址线取到" + strFilter);
            m_dicNotHere.Add("删除界址点", "与所选界址点相交的界址线取到" + strFilter);
            m_dicNotHere.Add("赋关联标识码", "与所选线状地物相交的地类图斑取到" + strFilter);
            // 编号分配 BaseDistributeNum 的构造函数以变更管理所用的业务库连接串 new OleDbConnection；连接串为空时变更管理初始化即失败，绕不开
            const string strNum = "编号分配 BaseDistributeNum 以变更管理的业务库连接串 new OleDbConnection，用 OLE DB（Mono 没有）";
            m_dicNotHere.Add("赋标识码", "AO_MG_EvaBSM 的" + strNum);
            m_dicNotHere.Add("赋图斑编号", "AO_MG_EvaTBBH 的" + strNum);
            m_dicNotHere.Add("地类图斑属性赋值", "AO_MG_DltbAttPro 的" + strNum);
            m_dicNotHere.Add("行政区划改属性维护", "AO_MG_XZQHG_DltbAtt 的" + strNum);
            m_dicNotHere.Add("修改行政区属性", "HG_CodeNameChange.Function 的" + strNum);
            m_dicNotHere.Add("更改区划层属性", "AlterCommonOper.SetRegInitVal 的" + strNum);
        }

        /// <summary>
        /// 赋关联标识码要选中线状地物：点在没有线状地物处，选择工具留着等再选，不提交变更
        /// </summary>
        [Fact]
        public void LinkCodeWithNoLinePickedWaits()
        {
            m_dicInteract["赋关联标识码"] = c =>
            {
                // 放大到样例范围（一个像素一米）再点在两块图斑中部，离线状地物三百米
                c.App.ActiveMapControl.JumpTo(new MapGIS.GeoObjects.Geometry.Rect(500000, 3300000, 500800, 3300400));
                Click(c.App.ActiveMapControl, 500100, 3300100, MouseButtons.Left);
            };
            try
            {
                string strMsg;
                StartContext c;
                Assert.Null(RunBehindCheck("赋关联标识码", out strMsg, out c));
                Assert.IsType<Bridador.JxEdit.SelectDataEx>(c.App.ActiveMapControl.ActiveTool);
            }
            finally
            {
                m_dicInteract.Remove("赋关联标识码");
            }
        }
    }
}
