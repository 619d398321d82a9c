using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        /// <summary>
        /// 由本文件中各自的测试做其主要动作的界面（不再只打开关闭）
        /// </summary>
        private static readonly string[] m_arrScreensJ = { "调查界面:FrmZDRelevanceQLR", "调查界面:FrmPackageData" };

        [Fact]
        public void ZDRelevanceQLRAddsAHolderOfTheFocusedParcel()
        {
            NewSample();
            // 如宗地属性查看：交给宗地及选中的宗地1，其权利人（宗地标识码相同）显示在第二页
            FrmZDRelevanceQLR frm = null;
            Answer(() => { frm = new FrmZDRelevanceQLR(BaseGlobalOper.bridadorMapCurGetSfcls("宗地"), new List<long> { 1 }, true); frm.Show(); });
            EntityProUserCtrl ctrl = Member<EntityProUserCtrl>(frm, "entityProUserCtrlQLR");
            Assert.Equal(1, ctrl.entityTree.Nodes[0].Nodes.Count);
            Press(frm, "simpleButtonAdd_Click");
            ctrl.SetCurAtt("权利人名称", "李四");
            Press(frm, "simpleButtonOK_Click");
            ObjectCls objcls = BaseGlobalOper.bridadorMapCurGetObjcls("权利人扩展表");
            RecordSet rs = objcls.Select(new QueryDef());
            List<string> lstRows = new List<string>();
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lstRows.Add(string.Join(",", new[] { "宗地标识码", "权利人名称" }.Select(f => rs.Att.GetFldToStr(f))));
            }
            Assert.Equal("330102001000100001,张三 | 330102001000100001,李四", string.Join(" | ", lstRows));
        }

        [Fact]
        public void PackageDataCopiesTheSummaryTablesIntoTheResultFolder()
        {
            StartContext c = NewSample();
            // 统计出表中的汇总表格：去掉行政区代码与名称后复制到成果目录的汇总表格中；权属单位代码表不列出
            string strTbl = Path.Combine(Path.GetDirectoryName(c.Workspace), "History", "统计出表", "330102", "公顷");
            Directory.CreateDirectory(strTbl);
            File.WriteAllText(Path.Combine(strTbl, "土地利用现状一级分类面积汇总表(330102上城区).xls"), "一级");
            File.WriteAllText(Path.Combine(strTbl, "权属单位代码表.xls"), "代码");
            string strOut = Bridador.MGBaseSurvey.OutPutDirManager.GetFilePathbyFileName("土地利用现状一级分类面积汇总表.xls", null, "I", null, "");
            File.Delete(strOut);
            FrmPackageData frm = OpenScreen<FrmPackageData>(c);
            Assert.Equal(new[] { "：生成完成！" }, Press(frm, "btnOutPut_Click"));
            Assert.Equal("一级", File.ReadAllText(strOut));
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(strOut), "权属单位代码表.xls")));
            frm.Close();
        }
    }
}
