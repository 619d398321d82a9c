/*
 * Tests the land-class code screens: filling codes from names, upgrading old codes through the
 * dictionary's history columns, and the detail-code upgrade that runs after its dialog closes. The
 * history entry in m_arrDlbmHistory reaches the workspace through DlbmHistorySample, which adds it
 * to the sample business database. It reaches the shared data-center dictionary through
 * WithDcDlbmHistory, which keeps it there only while one action runs. PreviewDlbm opens the
 * comparison table from a screen and returns what it showed, and each test ends by checking layer
 * fields with Flds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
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
        private static readonly string[] m_arrScreensLandCodeUpgrade = { "调查界面:FrmUpdateCode", "调查界面:FrmUpdateDlbm", "调查界面:FrmUpdateDlbm2",
            "调查界面:FrmUpdateDlbm3", "调查界面:FrmUpdateXhDlbm", "调查界面:FrmDlbmView" };

        /// <summary>
        /// 地类代码的历史代码（两个原地类升为天然牧草地）：样例业务库中录入，数据中心库中在act期间录入
        /// </summary>
        private static readonly string[] m_arrDlbmHistory = { "地类代码", "0401", "天然牧草地", "043,041", "人工草地,天然草地" };

        /// <summary>
        /// Builds an edited sample in which the BRIDADOR_DATADICTIONARY header line gains the
        /// history row after a newline; every other line goes through the optional edit, or stays
        /// as it is when edit is null, and the edit never sees that header line.
        /// </summary>
        private static string DlbmHistorySample(Func<string, string, string> edit = null)
        {
            return EditedSample((s, l) => s.StartsWith("表|BRIDADOR_DATADICTIONARY|") && l == s ? l + "\n" + string.Join("|", m_arrDlbmHistory) : edit == null ? l : edit(s, l));
        }

        private static void WithDcDlbmHistory(Action act)
        {
            // The five array values bind to @p0 to @p4 in column order: code type, code, name,
            // history codes, history names.
            SurveyOperJobs.ExecDic(false, "INSERT INTO BRIDADOR_DATADICTIONARY (代码类型, 代码, 代码名称, 历史代码, 历史代码名称) VALUES (@p0, @p1, @p2, @p3, @p4)", m_arrDlbmHistory);
            // The insert runs before try, so a failed insert skips both the action and the
            // cleanup; the later delete matches all five columns and removes every row equal to
            // the inserted one.
            try
            {
                act();
            }
            finally
            {
                // 数据中心库为各测试共用：删去录入的行
                SurveyOperJobs.ExecDic(false, "DELETE FROM BRIDADOR_DATADICTIONARY WHERE 代码类型=@p0 AND 代码=@p1 AND 代码名称=@p2 AND 历史代码=@p3 AND 历史代码名称=@p4", m_arrDlbmHistory);
            }
        }

        /// <summary>
        /// 按下窗口的“预览对照表”，返回对照表窗口的标题与各行
        /// </summary>
        private static string PreviewDlbm(Form frm)
        {
            // strShown stays null unless the comparison window appears and the callback runs.
            string strShown = null;
            // A left MouseDown on lblView opens the comparison window; the callback reads the
            // grid's DataTable as rows of comma-joined values and returns null as its answer.
            Answer(() => Raise(Member<Control>(frm, "lblView"), "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)), f =>
            {
                DataTable dt = (DataTable)Member<DevExpress.XtraGrid.GridControl>(f, "m_gridControl").DataSource;
                strShown = f.Text + "：" + string.Join(" | ", dt.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
                return null;
            });
            return strShown;
        }

        [Fact]
        public void CodesAreFilledFromNamesByTheDictionary()
        {
            // 样例业务库的单位代码表为空：权属单位代码取行政区索引中的代码
            StartContext c;
            FrmUpdateCode frm = OpenScreen<FrmUpdateCode>(out c);
            // Parcel 2's code is blanked so the fill has to derive it from the name; the expected
            // 0103 for it comes from that fill.
            AlterActTests.SetAtt("地类图斑", 2, new Dictionary<string, string> { { "地类编码", "" } });
            // btnClean_Click clears the layer choice, so the first OK reports that no layer is
            // selected.
            Press(frm, "btnClean_Click");
            Assert.Equal(new[] { "：请选择需要赋值的图层" }, Press(frm, "btnOK_Click"));
            Press(frm, "btnCheckAll_Click");
            Assert.Equal(new[] { "：赋值完成" }, Press(frm, "btnOK_Click"));
            // 权属单位代码 is the 12-digit administrative index code padded with seven zeros to 19
            // digits, so 330102001001 becomes 3301020010010000000.
            Assert.Equal("地类编码=0101,权属单位代码=3301020010010000000 | 地类编码=0103,权属单位代码=3301020010010000000 | 地类编码=0702,权属单位代码=3301020010020000000 | 地类编码=0301,权属单位代码=3301020020010000000",
                Flds("地类图斑", "地类编码", "权属单位代码"));
            frm.Close();
        }

        [Fact]
        public void DlbmUpgradeMatchesACodeInTheHistoryList()
        {
            StartContext c;
            // The workspace's dictionary holds the history row; its "043,041" and "人工草地,天然草地" are
            // split by comma and paired by position, giving one preview row per old code, both
            // mapped to 0401.
            FrmUpdateDlbm frm = OpenScreen<FrmUpdateDlbm>(out c, DlbmHistorySample());
            // 对照表窗口（FrmDlbmView）列出历史代码的每一个，原名称按位置对应
            Assert.Equal("地类编码对照表：043,人工草地,0401,天然牧草地 | 041,天然草地,0401,天然牧草地", PreviewDlbm(frm));
            DataTable dt = Member<DataTable>(frm, "m_dtLyr");
            // Unticking the first layer row leaves nothing to upgrade, so the button only reports
            // that.
            dt.Rows[0]["是否升级"] = false;
            Assert.Equal(new[] { "：请选择需要升级的图层！" }, Press(frm, "btnUpdate_Click"));
            dt.Rows[0]["是否升级"] = true;
            // The data-center dictionary holds the same row only during this upgrade; the upgrade
            // returns no message, and 土地供应 then holds the new code and name.
            WithDcDlbmHistory(() => Assert.Empty(Press(frm, "btnUpdate_Click")));
            Assert.Equal("地类编码=0401,地类名称=天然牧草地", Flds("土地供应", "地类编码", "地类名称"));
            frm.Close();
        }

        [Fact]
        public void DlbmCustomUpgradeUsesTheChosenFieldsAndSavesThem()
        {
            // 二调的草地图斑：编码、名称在DLBM、DLMC中，地类备注k（可调整）
            string strDir = DlbmHistorySample((s, l) => l.StartsWith("类|狭缝区图斑|")
                ? "类|草地图斑|Reg|DLBM:Str,DLMC:Str,地类备注:Str\nPOLYGON((500600 3300100,500800 3300100,500800 3300200,500600 3300200,500600 3300100))|041|天然草地|k\n" + l : l);
            // The sample edit inserts a 草地图斑 class with one square polygon ahead of the 狭缝区图斑
            // line, holding DLBM 041, DLMC 天然草地 and the remark k. The screen writes its layer
            // choices to this shared configuration file, so the work runs inside KeepFile.
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "_secondfun_", "二调至三调地类编码升级.xml");
            KeepFile(strCfg, () =>
            {
                StartContext c;
                FrmUpdateDlbm2 frm = OpenScreen<FrmUpdateDlbm2>(out c, strDir);
                DataTable dt = Member<DataTable>(frm, "m_DtGridCtrlDataSource");
                // The added row is index 1, after the screen's existing row 0.
                Press(frm, "simpleBtnAddRow_Click");
                dt.Rows[1]["图层名称"] = "草地图斑";
                dt.Rows[1]["地类编码字段"] = "DLBM";
                // Using DLBM for both fields triggers the same-field rejection before anything is
                // written.
                dt.Rows[1]["地类名称字段"] = "DLBM";
                Assert.Equal(new[] { "：图层【草地图斑】中地类名称字段和地类编码字段名称相同,赋值失败!" }, Press(frm, "btnUpdate_Click"));
                dt.Rows[1]["地类名称字段"] = "DLMC";
                WithDcDlbmHistory(() => Assert.Equal(new[] { "：图例统改完成！" }, Press(frm, "btnUpdate_Click")));
                // 可调整地类的编码加K；土地供应按配置同时升级
                Assert.Equal("DLBM=0401K,DLMC=天然牧草地", Flds("草地图斑", "DLBM", "DLMC"));
                // For 草地图斑, 041 became 0401 and the remark k added the K suffix, giving 0401K;
                // 土地供应 is upgraded in the same run.
                Assert.Equal("地类编码=0401,地类名称=天然牧草地", Flds("土地供应", "地类编码", "地类名称"));
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(strCfg);
                // The saved layer element is found by its tChName; its attributes record the
                // English name, the upgrade flag and both chosen fields.
                System.Xml.XmlElement elem = (System.Xml.XmlElement)doc.SelectSingleNode("Root/layer[@tChName='草地图斑']");
                Assert.Equal("草地图斑,True,DLBM,DLMC", string.Join(",", elem.GetAttribute("tEnName"), elem.GetAttribute("tUpdate"), elem.GetAttribute("tUpdateDlbmFieldName"), elem.GetAttribute("tUpdateDlmcFieldName")));
                frm.Close();
            });
        }

        [Fact]
        public void DlbmSupervisionUpgradePreviewsThenUpdates()
        {
            StartContext c;
            FrmUpdateDlbm3 frm = OpenScreen<FrmUpdateDlbm3>(out c);
            // Opened on the unedited sample, the comparison table shows only the 041 entry.
            Assert.Equal("地类编码对照表：041,天然草地,0401,天然牧草地", PreviewDlbm(frm));
            DataTable dt = Member<DataTable>(frm, "m_dtLyr");
            dt.Rows[0]["是否升级"] = false;
            Assert.Equal(new[] { "：请选择需要更新的图层！" }, Press(frm, "btnUpdate_Click"));
            dt.Rows[0]["是否升级"] = true;
            Assert.Equal(new[] { "：更新完成" }, Press(frm, "btnUpdate_Click"));
            Assert.Equal("地类编码=0401,地类名称=天然牧草地", Flds("土地供应", "地类编码", "地类名称"));
            frm.Close();
        }

        [Fact]
        public void XhDlbmChoiceIsConfirmedThenUpgradedByName()
        {
            // 如一键数据导入所建（不预览图例、不在窗口中执行）：按钮只确认所选图层，升级由其后的UpdateDlbmByName做
            StartContext c;
            FrmUpdateXhDlbm frm = OpenScreen<FrmUpdateXhDlbm>(out c);
            DataTable dt = Member<DataTable>(frm, "m_dtLyr");
            dt.Rows[0]["是否升级"] = false;
            Assert.Equal(new[] { "：请选择需要升级的图层！" }, Press(frm, "btnUpdate_Click"));
            dt.Rows[0]["是否升级"] = true;
            // 细化编码031X不在对照表中：取前三位031（有林地）
            AlterActTests.SetAtt("地类图斑", 1, new Dictionary<string, string> { { "XHDLBM", "031X" } });
            // The button returns no message and sets DialogResult.OK, while record 1 still holds
            // 0101 水田: it only confirms the choice.
            Assert.Empty(Press(frm, "btnUpdate_Click"));
            Assert.Equal(DialogResult.OK, frm.DialogResult);
            Assert.StartsWith("地类编码=0101,地类名称=水田 |", Flds("地类图斑", "地类编码", "地类名称"));
            object objResult = null;
            // SurveyJobs.AfterOk runs the upgrade with the confirmed choice and returns a summary
            // of changed records; it runs inside Answer in case it opens a window.
            Answer(() => objResult = SurveyJobs.AfterOk(frm, c));
            Assert.Equal("已升级：地类图斑 1 条记录改变", objResult);
            // 031X falls back to 031, which maps to 0301 乔木林地 for record 1.
            Assert.StartsWith("地类编码=0301,地类名称=乔木林地 |", Flds("地类图斑", "地类编码", "地类名称"));
        }
    }
}
