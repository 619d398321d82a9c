/*
 * Runs survey check items and reads what they write. Some go through Try or TryEdited, which give
 * an exit code and the printed output. Others open the check screens and query the check project's
 * error database through CheckRows. Each test edits its sample so that exactly the expected
 * records arise, and KeepFile wraps the scheme files a screen run may touch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bridador.DataCheck;
using Bridador.Start;
using Bridador.Survey;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class SurveyJobTests
    {
        [Fact]
        public void BsmLegalityCheckFindsCodesNotBuiltFromCountyAndLayerCode()
        {
            // 样例的数据字典给出地类图斑的要素层代码2001：标识码须为县代码、要素层代码与非零序号（18位）；1号图斑改合规则，其余15位的标识码连同其对象号写入错误库
            string strOutput;
            // The replacement matches parcel 1's code between pipes together with its object
            // number 1; the exit code must still be 0 even though errors are written.
            Assert.Equal(0, TryEdited("调查操作:MapAttCheck.CheckBsmLegality", (s, l) => l.Replace("|330102001000001|1|", "|330102200100000001|1|"), out strOutput));
            // The count is three, because parcels 2, 3 and 4 keep 15-digit codes that break the
            // rule.
            Assert.Contains("错误记录3条：地类图斑,2,330102001000002,【OID=2】的图元标识码【330102001000002】不符合标识码的构成规则 | 地类图斑,3,330102001000003,", strOutput);
        }

        [Fact]
        public void AttCoherenceCheckFindsALinkMissingAnOverlappedParcel()
        {
            // 临时用地压着3、4号图斑，关联图斑标识码只填了3号的
            string strOutput;
            // The link field of the temporary-use record is filled with 330102001000003 only,
            // leaving out parcel 4's code.
            Assert.Equal(0, TryEdited("调查操作:MapAttCoherenceCheck.CheckAttCoherence", (s, l) => l.Replace("|330102001300001|||湖滨施工便道|", "|330102001300001||330102001000003|湖滨施工便道|"), out strOutput));
            // Exactly one record is written, naming the missing 330102002000004.
            Assert.Contains("错误记录1条：临时用地,1,330102001300001,临时用地层关联图斑标识码填写错误，缺少‘330102002000004’", strOutput);
        }

        [Fact]
        public void YearlyChangeReadsItsTablesWhereTheFolderHasCapitals()
        {
            // 工作空间的路径中有大写字母（如默认的Data文件夹）：读得到两份汇总表，生成增量（地类图斑历史等层，设置文件记下前缀）
            string strOutput;
            // The folder name ends in uppercase Ws after a unique GUID, so the path has capitals;
            // the output doubles as the failure message.
            Assert.True(Try("调查操作:CompNdChgeApi.NdChgeByStep", Path.Combine(Path.GetTempPath(), "bridador_gdb_" + Guid.NewGuid().ToString("N") + "Ws"), out strOutput) == 0, strOutput);
            Assert.Contains("NdChgeByStep=True，地类图斑历史层 gdbp://", strOutput);
            Assert.Contains("_DltbHis：二调总面积,28,3.8,0,16,0 | D01,3.8,", strOutput);
        }

        /// <summary>
        /// 检查工程错误库中检查项strItem的记录“图层,对象号,描述”
        /// </summary>
        private static string CheckRows(string strItem)
        {
            // The error database path is switched to forward slashes before ReadDb, and rows come
            // out ordered by object number.
            return ReadDb(DataChkItemTree.GetCheckTree().CheckProject.m_chkPara.strErrDbPath.Replace('\\', '/'),
                "select tname, oid, tdemo from 数据检查结果 where checkfun = '" + strItem + "' order by oid");
        }

        [Fact]
        public void SlitRegionCheckWritesNarrowAndOutOfDomainParcels()
        {
            string strDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "_datacheck_", "专题", "国土调查");
            // The two KeepFile calls are nested so that both scheme files are covered around the
            // whole body.
            KeepFile(Path.Combine(strDir, "狭长区查询.xml"), () => KeepFile(Path.Combine(strDir, "属性查询.xml"), () =>
            {
                StartContext c;
                FrmXcRegCheck frm = OpenScreen<FrmXcRegCheck>(out c);
                // 缝隙区空间查询：狭缝区图斑中宽2米的1号图斑窄于参数中的5米
                Member<DevExpress.XtraEditors.ComboBoxEdit>(frm, "comboBoxEditLyr").Text = "狭缝区图斑";
                Assert.Empty(Press(frm, "btnXcRegCheck_Click"));
                // The spatial check writes parcel 1 under item 狭长区查询 as narrower than 5 metres.
                Assert.Contains("狭缝区图斑,1,图斑宽度小于5米", CheckRows("狭长区查询"));
                // 缝隙区属性筛选：3号图斑的地类编码不在值域中
                AlterActTests.SetAtt("狭缝区图斑", 3, new Dictionary<string, string> { { "地类编码", "0199" } });
                frm = OpenScreen<FrmXcRegCheck>(c);
                Member<DevExpress.XtraEditors.ComboBoxEdit>(frm, "comboBoxEditLyr").Text = "狭缝区图斑";
                // Index 1 of the radio group switches the check to the attribute filter.
                Member<DevExpress.XtraEditors.RadioGroup>(frm, "radioGroup1").SelectedIndex = 1;
                Assert.Empty(Press(frm, "btnXcRegCheck_Click"));
                Assert.Contains("狭缝区图斑,3,地类编码不在值域中", CheckRows("属性查询"));
            }));
        }

        [Fact]
        public void TinyParcelCheckWritesFragmentNarrowAndSharpParcels()
        {
            // 地类图斑中加一个长100米、宽1米的三角形碎片（50平方米，尖角约0.6度），与一个20米见方、一侧伸出宽1米长20米窄条的图斑
            StartContext c;
            // Both polygons are appended after the parcel line that starts at 500400 3300000, as
            // parcels 5 and 6 with class 0101.
            FrmTinyTBInspected frm = OpenScreen<FrmTinyTBInspected>(out c, EditedSample((s, l) => l.StartsWith("POLYGON((500400 3300000,500800 3300000") && s.StartsWith("类|地类图斑|")
                ? l + "\nPOLYGON((500000 3300400,500100 3300400,500000 3300401,500000 3300400))|330102001000005|5|0101"
                + "\nPOLYGON((500000 3300402,500020 3300402,500020 3300411,500040 3300411,500040 3300412,500020 3300412,500020 3300422,500000 3300422,500000 3300402))|330102001000006|6|0101" : l));
            frm.CreateNewFrmEvent += () => { };
            Assert.Empty(Press(frm, "simpleButtonInspect_Click"));
            Assert.False(frm.Visible);
            // 50 is under the 200 square metre limit, so parcel 5 is written as a fragment; its 1
            // metre width also falls under 1.5.
            Assert.Equal("地类图斑,5,图斑面积50小于200平方米", CheckRows("碎片检查"));
            Assert.Equal("地类图斑,5,图斑宽度小于1.5米", CheckRows("狭长区检查"));
            // At (500100,3300400) the sides run 100 and 1, so the angle is atan(1/100) ≈ 0.57
            // degrees, under 10. Parcel 6's 1 metre strip counts as a slit under 1.5 metres.
            Assert.StartsWith("地类图斑,5,图斑在(500100,3300400)处的角度0.57度小于10度 | 地类图斑,6,图斑有宽度小于1.5米的狭缝，面积", CheckRows("狭缝区检查"));
        }
    }
}
