/*
 * Exercises the attribute-filling survey screens against the sample workspace. Each test opens a
 * screen with OpenScreen, sets controls or sample attributes, presses a handler by name, then
 * checks both the returned prompt texts and the field values read back with Flds.
 * AlterActTests.SetAtt edits the sample before a press, so the order of edit, press and read
 * matters. One context, from NewSample or an out parameter, is reused when a test opens several
 * screens in turn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.Survey;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        /// <summary>
        /// 由本文件中各自的测试做其主要动作的界面（不再只打开关闭）
        /// </summary>
        private static readonly string[] m_arrScreensAttributeFill = { "调查界面:FrmUpdateDltbAtt", "调查界面:FrmUpdateGLBsm", "调查界面:FrmUpdateDltbAttBat",
            "调查界面:FrmUpdateGdpdjEx", "调查界面:FrmUpdateJbntbs", "调查界面:FrmUpdateMC" };

        [Fact]
        public void FillOnlyRunsKeepValuesAlreadySet()
        {
            // 统赋由调查操作（UpdateDltbAttOper、UpdateGLBsmOper）按下；这里按“补赋”
            StartContext c = NewSample();
            // Parcel 4 is given a resource type and code first, so the two presses that follow
            // show how an already filled parcel is treated with the multi-type option off and then
            // on.
            AlterActTests.SetAtt("地类图斑", 4, new Dictionary<string, string> { { "自然资源类型", "SL" }, { "自然资源标识码", "X" } });
            FrmUpdateDltbAtt frm = OpenScreen<FrmUpdateDltbAtt>(c);
            // 不允许多个自然资源类型：已有类型的图斑留原值；允许时森林资源接在原值之后
            DevExpress.XtraEditors.CheckEdit chkMulti = Member<DevExpress.XtraEditors.CheckEdit>(frm, "checkEditAllowMutiZRZY");
            Check(chkMulti, false);
            Assert.Equal(new[] { "：属性补赋完成" }, Press(frm, "btnUpdateSingle_Click"));
            // Split('|')[3] takes the fourth parcel's row; with multiple types disallowed it still
            // reads SL and X exactly as set.
            Assert.Equal("图斑编号=4,自然资源类型=SL,自然资源标识码=X", Flds("地类图斑", "图斑编号", "自然资源类型", "自然资源标识码").Split('|')[3].Trim());
            Check(chkMulti, true);
            Assert.Equal(new[] { "：属性补赋完成" }, Press(frm, "btnUpdateSingle_Click"));
            // With multiple types allowed, SE and a new code are appended after the existing
            // values, joined by a full-width semicolon, while parcels 1 to 3 stay empty.
            Assert.Equal("图斑编号=1,自然资源类型=,自然资源标识码= | 图斑编号=2,自然资源类型=,自然资源标识码= | 图斑编号=3,自然资源类型=,自然资源标识码= | 图斑编号=4,自然资源类型=SL；SE,自然资源标识码=X；330102002500001",
                Flds("地类图斑", "图斑编号", "自然资源类型", "自然资源标识码"));
            frm.Close();

            // 关联图斑标识码被用户清空（空串）：补赋相交的图斑标识码；已填的留下
            AlterActTests.SetAtt("临时用地", 1, new Dictionary<string, string> { { "关联图斑标识码", "" } });
            FrmUpdateGLBsm frmGl = OpenScreen<FrmUpdateGLBsm>(c);
            Assert.Equal(new[] { "：属性补赋完成" }, Press(frmGl, "btnUpdateSingle_Click"));
            Assert.Equal("关联图斑标识码=330102002000004，330102001000003", Flds("临时用地", "关联图斑标识码"));
            // Once a value is present again, a second press leaves it unchanged, even though it
            // names only one of the two overlapped parcels.
            AlterActTests.SetAtt("临时用地", 1, new Dictionary<string, string> { { "关联图斑标识码", "330102001000003" } });
            Assert.Equal(new[] { "：属性补赋完成" }, Press(frmGl, "btnUpdateSingle_Click"));
            Assert.Equal("关联图斑标识码=330102001000003", Flds("临时用地", "关联图斑标识码"));
            frmGl.Close();

            // 样例中未填的（空值）同样补赋
            frmGl = OpenScreen<FrmUpdateGLBsm>(NewSample());
            Assert.Equal(new[] { "：属性补赋完成" }, Press(frmGl, "btnUpdateSingle_Click"));
            Assert.Equal("关联图斑标识码=330102002000004，330102001000003", Flds("临时用地", "关联图斑标识码"));
            frmGl.Close();
        }

        [Fact]
        public void DltbAttBatFillsFieldsFromTheRelatedLayers()
        {
            StartContext c;
            FrmUpdateDltbAttBat frm = OpenScreen<FrmUpdateDltbAttBat>(out c);
            // Parcel 3 is cleared first, so the batch fill must rebuild its name, location unit
            // and town code from the related layers.
            AlterActTests.SetAtt("地类图斑", 3, new Dictionary<string, string> { { "地类名称", "" }, { "座落单位名称", "" }, { "城镇村属性码", "" } });
            Member<Control>(frm, "txtSjnf").Text = "2025";
            // 地类名称取数据字典，座落单位取村级调查区（代码补足19位），耕地坡度级别取坡度图，城镇村属性码取城镇村等用地，图斑编号按座落单位重编
            Assert.Equal(new[] { "：更新属性完成" }, Press(frm, "btnOk_Click"));
            // Parcel numbers restart at 1 for each location unit: the two parcels in
            // 3301020010010000000 become 1 and 2, and the others become 1 each. The nine-digit
            // village codes are padded with zeros to 19 digits.
            Assert.Equal("图斑编号=1,地类名称=水田,座落单位代码=3301020010010000000,座落单位名称=柳翠井社区,耕地坡度级别=2,城镇村属性码=,数据年份=2025 | "
                + "图斑编号=2,地类名称=旱地,座落单位代码=3301020010010000000,座落单位名称=柳翠井社区,耕地坡度级别=2,城镇村属性码=,数据年份=2025 | "
                + "图斑编号=1,地类名称=农村宅基地,座落单位代码=3301020010020000000,座落单位名称=劳动路社区,耕地坡度级别=,城镇村属性码=203,数据年份=2025 | "
                + "图斑编号=1,地类名称=乔木林地,座落单位代码=3301020020010000000,座落单位名称=东坡路社区,耕地坡度级别=,城镇村属性码=,数据年份=2025",
                Flds("地类图斑", "图斑编号", "地类名称", "座落单位代码", "座落单位名称", "耕地坡度级别", "城镇村属性码", "数据年份"));
            frm.Close();
        }

        [Fact]
        public void SlopeLevelIsTakenFromTheLargestOverlap()
        {
            StartContext c;
            FrmUpdateGdpdjEx frm = OpenScreen<FrmUpdateGdpdjEx>(out c);
            // Pressing before a layer is chosen yields only the missing-layer prompt.
            Assert.Equal(new[] { "提示：缺少图层！" }, Press(frm, "btnOK_Click"));
            ComboBox cbo = Member<ComboBox>(frm, "layerSelectCbo1");
            cbo.SelectedIndex = cbo.FindStringExact("地类图斑");
            // 不清除：只给坡度级别为空的耕地（旱地）赋值；清除后水田也取坡度图的2级
            AlterActTests.SetAtt("地类图斑", 2, new Dictionary<string, string> { { "耕地坡度级别", "" } });
            Assert.Equal(new[] { "：耕地坡度级别赋值完成。" }, Press(frm, "btnOK_Click"));
            Assert.Equal("耕地坡度级别=1 | 耕地坡度级别=2 | 耕地坡度级别= | 耕地坡度级别=", Flds("地类图斑", "耕地坡度级别"));
            // With the clear option on, existing levels are overwritten, so parcel 1 also becomes
            // 2; parcels 3 and 4 stay empty in both runs.
            Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "checkEditClear"), true);
            Assert.Equal(new[] { "：耕地坡度级别赋值完成。" }, Press(frm, "btnOK_Click"));
            Assert.Equal("耕地坡度级别=2 | 耕地坡度级别=2 | 耕地坡度级别= | 耕地坡度级别=", Flds("地类图斑", "耕地坡度级别"));
            frm.Close();
        }

        [Fact]
        public void FarmlandMarkFollowsTheFarmland()
        {
            StartContext c;
            FrmUpdateJbntbs frm = OpenScreen<FrmUpdateJbntbs>(out c);
            // 与永久基本农田图斑相交的图斑为1，其余为0
            Assert.Equal(new[] { "提示：是否对地类图斑的基本农田标识字段进行重新赋值？", "：赋值成功！" }, Press(frm, "simpleButton1_Click"));
            Assert.Equal("基本农田标识=1 | 基本农田标识=1 | 基本农田标识=0 | 基本农田标识=0", Flds("地类图斑", "基本农田标识"));
            frm.Close();
        }

        [Fact]
        public void NamesAreFilledFromTheirCodes()
        {
            StartContext c;
            FrmUpdateMC frm = null;
            // Opening the screen must raise no prompt. frm is assigned inside the lambda so that
            // it can be used after Answer returns.
            Assert.Empty(Answer(() => frm = OpenScreen<FrmUpdateMC>(out c)));
            AlterActTests.SetAtt("地类图斑", 3, new Dictionary<string, string> { { "地类名称", "" }, { "座落单位名称", "" }, { "权属单位名称", "劳动路" } });
            // After btnClean_Click no layer is selected, as the prompt from the next OK press
            // shows.
            Press(frm, "btnClean_Click");
            Assert.Equal(new[] { "：请选择需要赋值的图层" }, Press(frm, "btnOK_Click"));
            // 地类名称取数据字典的地类代码，座落与权属单位名称取行政区索引
            Press(frm, "btnCheckAll_Click");
            Assert.Equal(new[] { "：赋值完成" }, Press(frm, "btnOK_Click"));
            // Split('|')[2] takes parcel 3; its owner name 劳动路 has been replaced by the full name
            // looked up from its code.
            Assert.Equal("地类名称=农村宅基地,座落单位名称=劳动路社区,权属单位名称=劳动路社区", Flds("地类图斑", "地类名称", "座落单位名称", "权属单位名称").Split('|')[2].Trim());
            frm.Close();
        }
    }
}
