/*
 * Drives the survey parameter dialogs on a sample workspace the way a user would. Each dialog must
 * refuse OK until its required inputs are set, and then expose the chosen URLs, field names and
 * flags, together with DialogResult.OK, through its public members. OpenScreen opens each dialog
 * on a StartContext, Press calls a button handler by name and returns the messages shown, and
 * Answer with ChooseData answers the modal data chooser. For the region-to-line dialog and the
 * reserve resource extraction, the written feature classes are read back to check their contents.
 */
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
        private static readonly string[] m_arrScreensParameterDialogs = { "调查界面:Form_JBNTAreaCal", "调查界面:Form_LMFWExtract", "调查界面:FormBufLyr2DLTB",
            "调查界面:FormEvaGDZLDG", "调查界面:FormExtractGDHBZY", "调查界面:FormPickUpJbntFromTb", "调查界面:FormReg2Line", "调查界面:FormXzdw2Dltb_Beta" };

        /// <summary>
        /// The sample text is rewritten so a region class with a string grade-name field and a Long
        /// grade field sits just before the forest resources class header. This lets the field
        /// combo be checked for listing only the integer field.
        /// </summary>
        [Fact]
        public void ParameterDialogsHandBackTheChosenClasses()
        {
            // 样例加一个耕地质量等别图层（整型的等别字段）
            StartContext c = NewSample(EditedSample((s, l) => l.StartsWith("类|森林资源|") ? "类|耕地质量等别|Reg|等别名称:Str,质量等别:Long\n" + l : l));
            string strUrl = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL;
            // Sibling class URLs are derived from the land parcel URL by swapping its last
            // segment. For example, url("道路缓冲面") keeps the same database path and ends in /道路缓冲面,
            // which holds only because every class used sits beside the land parcel class.
            Func<string, string> url = strCls => strUrl.Replace("/地类图斑", "/" + strCls);

            // 基本农田面积重算：确认即交回“确定”
            Form_JBNTAreaCal frmJbnt = OpenScreen<Form_JBNTAreaCal>(c);
            Assert.Empty(Press(frmJbnt, "btn_Excute_Click"));
            Assert.Equal(DialogResult.OK, frmJbnt.DialogResult);

            // 图斑融合：没选缓冲结果时提示；在数据选择窗口中选道路缓冲面、不改图例
            FormBufLyr2DLTB frmBuf = OpenScreen<FormBufLyr2DLTB>(c);
            Assert.Equal(new[] { "提示：请选择要导入的缓冲结果!" }, Press(frmBuf, "btnOK_Click"));
            Answer(() => Member<ButtonEdit>(frmBuf, "buttonEditURL").PerformClick(null), ChooseData(url("道路缓冲面")));
            Check(Member<CheckEdit>(frmBuf, "checkEditModifyLegend"), false);
            Assert.Empty(Press(frmBuf, "btnOK_Click"));
            // The values are joined into one string so a failed assertion shows the URL, the
            // legend flag and the result together.
            Assert.Equal(url("道路缓冲面") + ",False,OK", frmBuf.strURL + "," + frmBuf.bModifyLegend + "," + frmBuf.DialogResult);

            // 耕地质量等别赋值：图层与字段都要选；选图层后只列其整型字段
            FormEvaGDZLDG frmEva = OpenScreen<FormEvaGDZLDG>(c);
            Assert.Equal(new[] { "：请选择赋值参考图层" }, Press(frmEva, "btnOK_Click"));
            Answer(() => Member<ButtonEdit>(frmEva, "buttonEditURL").PerformClick(null), ChooseData(url("耕地质量等别")));
            Assert.Equal(new[] { "：请选择赋值参考字段" }, Press(frmEva, "btnOK_Click"));
            ComboBoxEdit cmbFld = Member<ComboBoxEdit>(frmEva, "comboBoxEditFld");
            // Names starting with "mp" are left out of the comparison. What remains must hold only
            // the Long field, so the string grade-name field added above must not be offered.
            Assert.Equal(new object[] { "质量等别" }, cmbFld.Properties.Items.Cast<object>().Where(o => !o.ToString().StartsWith("mp")));
            cmbFld.Text = "质量等别";
            Assert.Empty(Press(frmEva, "btnOK_Click"));
            Assert.Equal(url("耕地质量等别") + ",质量等别,OK", frmEva.URL + "," + frmEva.FldName + "," + frmEva.DialogResult);

            // 区边界转线：结果线图层要选；选村级调查区与新类村级调查区边界线
            FormReg2Line frmReg = OpenScreen<FormReg2Line>(c);
            Answer(() => Member<ButtonEdit>(frmReg, "buttonEditURLReg").PerformClick(null), ChooseData(url("村级调查区")));
            Assert.Equal(new[] { "：请选择线简单要素类" }, Press(frmReg, "btnOK_Click"));
            Answer(() => Member<ButtonEdit>(frmReg, "buttonEditURLine").PerformClick(null), ChooseData(url("村级调查区边界线")));
            Check(Member<CheckEdit>(frmReg, "checkEditClip"), true);
            Assert.Empty(Press(frmReg, "btnOK_Click"));
            // bAdd2Map is expected to be true although the test never sets it, so the dialog's
            // starting value is part of what is checked.
            Assert.Equal(string.Join(",", url("村级调查区"), url("村级调查区边界线"), true, true, DialogResult.OK),
                string.Join(",", frmReg.strURLReg, frmReg.strURLLine, frmReg.bAdd2Map, frmReg.bClipArc, frmReg.DialogResult));
            // 启动程序把三个村级调查区的边界写成新类中的线，在交点处剪断（公共边只留一条），加入地图
            Answer(() => SurveyJobs.AfterOk(frmReg, c));
            // The lengths are read back in object order, so both the number of pieces and their
            // sequence are compared.
            Assert.Equal("mpLength=400 | mpLength=200 | mpLength=400 | mpLength=200 | mpLength=200 | mpLength=600 | mpLength=1200", SurveyOperJobs.ReadFlds(BaseGlobalOper.bridadorMapCurGetSfcls("村级调查区边界线"), "mpLength"));

            // 从地类图斑提取路面范围：地图中没有路面范围，目标图层要选；选道路缓冲面，交回其URL与提取条件
            Form_LMFWExtract frmLm = OpenScreen<Form_LMFWExtract>(c);
            Assert.Equal("从地类图斑提取路面范围", frmLm.Text);
            Assert.Equal(new[] { "：请选择目标图层!" }, Press(frmLm, "btnOk_Click"));
            ComboBox cmbDes = Member<ComboBox>(frmLm, "layerSelectComboBoxReg");
            // FindStringExact returns -1 when no item matches. That would leave nothing selected,
            // and the next OK would return the target-layer prompt again.
            cmbDes.SelectedIndex = cmbDes.FindStringExact("道路缓冲面");
            Assert.Empty(Press(frmLm, "btnOk_Click"));
            // The source layer name, filter and target layer name are the dialog's starting
            // values; only the target URL comes from the choice made above.
            Assert.Equal(string.Join(",", "地类图斑", "地类编码='1001' or 地类编码='1003'", BaseGlobalOper.bridadorMapCurGetLayer("道路缓冲面").URL, "路面范围", true, DialogResult.OK),
                string.Join(",", frmLm.StrSrcLyrName, frmLm.StrFilter, frmLm.StrDesUrl, frmLm.StrDesLyrName, frmLm.bDesinLyr, frmLm.DialogResult));
        }

        [Fact]
        public void ConversionDialogsRefuseWhatTheyCannotUse()
        {
            // Both dialogs run on the unmodified sample.
            StartContext c = NewSample();
            // 线状地物转地类图斑：保存位置要设，最小面积要是数字；都给了才交回参数
            FormXzdw2Dltb_Beta frmXw = OpenScreen<FormXzdw2Dltb_Beta>(c);
            Assert.Equal(new[] { "：请设置结果保存路径" }, Press(frmXw, "btnOK_Click"));
            Answer(() => Member<ButtonEdit>(frmXw, "buttonEditSaveURL").PerformClick(null), ChooseData(c.App.WorkSpace.URL + "/sfcls/线物图斑"));
            // Text that is not an Arabic-digit number makes OK return the number prompt, even
            // though the save path is already set.
            Member<TextEdit>(frmXw, "textEditMinArea").Text = "五";
            Assert.Equal(new[] { "：最小面积必须为数字" }, Press(frmXw, "btnOK_Click"));
            Member<TextEdit>(frmXw, "textEditMinArea").Text = "5";
            Assert.Empty(Press(frmXw, "btnOK_Click"));
            // The test never touches dSorbEndAngle, so 50 is the value the dialog already holds.
            Assert.Equal(c.App.WorkSpace.URL + "/sfcls/线物图斑,5,50,OK", string.Join(",", frmXw.strURL, frmXw.para.dMinArea, frmXw.para.dSorbEndAngle, frmXw.DialogResult));

            // 提取永久基本农田图斑：所填的保护片块图层不在地图中，不选文件（答“否”）时不提取，窗口留着
            FormPickUpJbntFromTb frmJbnt = OpenScreen<FormPickUpJbntFromTb>(c);
            // The snapshot is taken before the click so the last assertion can prove the farmland
            // layer is left exactly as it was.
            string strJbnt = Flds("永久基本农田图斑", "地类编码", "基本农田面积");
            // Controls are found by type rather than by name. Single throws if the panel holds
            // more than one combo box or the form more than one button.
            frmJbnt.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<ComboBox>().Single().Text = "红线";
            Assert.Equal(new[] { "提示：当前工程中没有'红线'图层或实体,是否手动导入文件提取永久基本农田图斑?" },
                Answer(() => frmJbnt.Controls.OfType<SimpleButton>().Single().PerformClick(), f => DialogResult.No));
            // DialogResult stays None, meaning the handler did not close the form.
            Assert.Equal(DialogResult.None, frmJbnt.DialogResult);
            Assert.Equal(strJbnt, Flds("永久基本农田图斑", "地类编码", "基本农田面积"));
        }

        [Fact]
        public void ReserveResourceExtractionFillsItsLayerFromParcels()
        {
            // 湖滨街道的图斑4为裸土地（耕地后备资源的地类之一）；业务库的数据字典中有耕地后备资源的要素层代码
            StartContext c = NewSample(EditedSample((s, l) => !s.StartsWith("类|地类图斑|") && !s.StartsWith("表|BRIDADOR_DATADICTIONARY|") ? l
                : l == s && s.StartsWith("表|") ? l + "\n要素层代码|2100|耕地后备资源||" : l.Replace("|0301|乔木林地|", "|1206|裸土地|")));
            FormExtractGDHBZY frm = OpenScreen<FormExtractGDHBZY>(c);
            ButtonEdit btnFilter = Member<ButtonEdit>(frm, "btnFilter");
            // The default filter text is saved, cleared to provoke the missing-filter prompt, and
            // then put back.
            string strFilter = btnFilter.Text;
            btnFilter.Text = "";
            Assert.Equal(new[] { "：请选择属性过滤条件!" }, Press(frm, "btnOK_Click"));
            // 存放图层按专题模板库中别名为耕地后备资源的结构新建；要素代码配置中没有该图层，提示后以零补位
            btnFilter.Text = strFilter;
            // Two messages arrive in order: the element code warning first, then the success
            // message. So the missing configuration entry does not stop the extraction.
            Assert.Equal(new[] { "：图层【耕地后备资源】获取要素代码失败，请检查配置“landtool\\ToolBox\\要素代码赋值.xml”中是否配置了该图层的要素代码", "：提取【耕地后备资源】图层成功" },
                Press(frm, "btnOK_Click"));
            Assert.NotNull(BaseGlobalOper.bridadorMapCurGetLayer("耕地后备资源"));
            // The new class is opened directly by a URL derived from the land parcel URL, not
            // through the map. Its element code reads as all zeros because no code is configured
            // for it.
            Assert.Equal("标识码=330102210000000001,要素代码=0000000000,地类编码=1206,耕地后备资源类型代码=HBK1206,耕地后备资源类型名称=可开垦裸地,座落单位代码=330102002001",
                SurveyOperJobs.ReadFlds((MapGIS.GeoDataBase.SFeatureCls)MapGIS.UI.Controls.GDBURLHelp.OpenXCls(BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑").URL.Replace("/地类图斑", "/耕地后备资源")), "标识码", "要素代码", "地类编码", "耕地后备资源类型代码", "耕地后备资源类型名称", "座落单位代码"));
        }
    }
}
