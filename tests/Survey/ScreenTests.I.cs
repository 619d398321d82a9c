using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.Survey;
using DevExpress.XtraEditors;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        /// <summary>
        /// 由本文件中各自的测试做其主要动作的界面（不再只打开关闭）；FormPickUpJbntFromTb与FormXzdw2Dltb_Beta的主要动作
        /// 由其调用方的操作入口（SurveyToolOper.PickUpJbntbhtbOper、XZDW2DLTBOper，m_dicResults）在样例上做并检查
        /// </summary>
        private static readonly string[] m_arrScreensI = { "调查界面:Form_JBNTAreaCal", "调查界面:Form_LMFWExtract", "调查界面:FormBufLyr2DLTB",
            "调查界面:FormEvaGDZLDG", "调查界面:FormExtractGDHBZY", "调查界面:FormPickUpJbntFromTb", "调查界面:FormReg2Line", "调查界面:FormXzdw2Dltb_Beta" };

        [Fact]
        public void ParameterDialogsHandBackTheChosenClasses()
        {
            // 样例加一个耕地质量等别图层（整型的等别字段）
            StartContext c = NewSample(EditedSample((s, l) => l.StartsWith("类|森林资源|") ? "类|耕地质量等别|Reg|等别名称:Str,质量等别:Long\n" + l : l));
            string strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL;
            Func<string, string> url = strCls => strUrl.Replace("/地类图斑", "/" + strCls);

            // 基本农田面积重算：确认即交回“确定”
            Form_JBNTAreaCal frmJbnt = OpenScreen<Form_JBNTAreaCal>(c);
            Assert.Empty(Press(frmJbnt, "btn_Excute_Click"));
            Assert.Equal(DialogResult.OK, frmJbnt.DialogResult);

            // 图斑融合：没选缓冲结果时提示；在数据选择窗口中选道路缓冲面、不改图例
            FormBufLyr2DLTB frmBuf = OpenScreen<FormBufLyr2DLTB>(c);
            Assert.Equal(new[] { "提示：请选择要导入的缓冲结果!" }, Press(frmBuf, "btnOK_Click"));
            Answer(() => Member<ButtonEdit>(frmBuf, "buttonEditURL").PerformClick(null), ChooseData(url("道路缓冲面")));
            Member<CheckEdit>(frmBuf, "checkEditModifyLegend").Checked = false;
            Assert.Empty(Press(frmBuf, "btnOK_Click"));
            Assert.Equal(url("道路缓冲面") + ",False,OK", frmBuf.strURL + "," + frmBuf.bModifyLegend + "," + frmBuf.DialogResult);

            // 耕地质量等别赋值：图层与字段都要选；选图层后只列其整型字段
            FormEvaGDZLDG frmEva = OpenScreen<FormEvaGDZLDG>(c);
            Assert.Equal(new[] { "：请选择赋值参考图层" }, Press(frmEva, "btnOK_Click"));
            Answer(() => Member<ButtonEdit>(frmEva, "buttonEditURL").PerformClick(null), ChooseData(url("耕地质量等别")));
            Assert.Equal(new[] { "：请选择赋值参考字段" }, Press(frmEva, "btnOK_Click"));
            ComboBoxEdit cmbFld = Member<ComboBoxEdit>(frmEva, "comboBoxEditFld");
            Assert.Equal(new object[] { "质量等别" }, cmbFld.Properties.Items.Cast<object>().Where(o => !o.ToString().StartsWith("mp")));
            cmbFld.Text = "质量等别";
            Assert.Empty(Press(frmEva, "btnOK_Click"));
            Assert.Equal(url("耕地质量等别") + ",质量等别,OK", frmEva.URL + "," + frmEva.FldName + "," + frmEva.DialogResult);

            // 区边界转线：结果线图层要选；选村级调查区与新类村级调查区边界线
            FormReg2Line frmReg = OpenScreen<FormReg2Line>(c);
            Answer(() => Member<ButtonEdit>(frmReg, "buttonEditURLReg").PerformClick(null), ChooseData(url("村级调查区")));
            Assert.Equal(new[] { "：请选择线简单要素类" }, Press(frmReg, "btnOK_Click"));
            Answer(() => Member<ButtonEdit>(frmReg, "buttonEditURLine").PerformClick(null), ChooseData(url("村级调查区边界线")));
            Member<CheckEdit>(frmReg, "checkEditClip").Checked = false;
            Assert.Empty(Press(frmReg, "btnOK_Click"));
            Assert.Equal(string.Join(",", url("村级调查区"), url("村级调查区边界线"), true, false, DialogResult.OK),
                string.Join(",", frmReg.strURLReg, frmReg.strURLLine, frmReg.bAdd2Map, frmReg.bClipArc, frmReg.DialogResult));

            // 从地类图斑提取路面范围：地图中没有路面范围，目标图层要选；选道路缓冲面，交回其URL与提取条件
            Form_LMFWExtract frmLm = null;
            Answer(() => { frmLm = new Form_LMFWExtract(); frmLm.Show(); });
            Assert.Equal("从地类图斑提取路面范围", frmLm.Text);
            Assert.Equal(new[] { "：请选择目标图层!" }, Press(frmLm, "btnOk_Click"));
            ComboBox cmbDes = Member<ComboBox>(frmLm, "layerSelectComboBoxReg");
            cmbDes.SelectedIndex = cmbDes.FindStringExact("道路缓冲面");
            Assert.Empty(Press(frmLm, "btnOk_Click"));
            Assert.Equal(string.Join(",", "地类图斑", "地类编码='1001' or 地类编码='1003'", BaseGlobalOper.bridadorMapCurGetLayer("道路缓冲面").URL, "路面范围", true, DialogResult.OK),
                string.Join(",", frmLm.StrSrcLyrName, frmLm.StrFilter, frmLm.StrDesUrl, frmLm.StrDesLyrName, frmLm.bDesinLyr, frmLm.DialogResult));
        }
    }
}
