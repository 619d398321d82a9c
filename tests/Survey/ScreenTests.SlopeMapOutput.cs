/*
 * Covers the slope map from creation to delivery. FrmCreatePDT builds the slope map from either
 * the raster elevation data or the contour lines. The workspace is then reopened so the map holds
 * the new layer, and FormOutPutVector2 exports only that layer, first as MDB and then as GDB. Each
 * output is read back and compared by slope grade, state ids and rounded area. A second test
 * checks that the result folder and the metadata are placed under the scale letter. KeepFile wraps
 * the runs that write the VCT configuration file.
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
        /// Each expected row is "grade,FROM_STATEID,TO_STATEID,area", and rows are joined by " | "
        /// in OBJECTID order.
        /// </summary>
        [Theory]
        [InlineData("高程数据转坡度图", "5,0,100000000,80000 | 3,0,100000000,80000 | 2,0,100000000,72500 | 1,0,100000000,87500")]
        [InlineData("等高线转坡度图", "2,0,100000000,240000 | 4,0,100000000,100000 | 5,0,100000000,20000")]
        public void SlopeMapOfFrmCreatePDTIsExportedToMdbAndGdb(string strSource, string strRows)
        {
            // 用户的数据没有坡度图；等高线加80米一条（与样例的0米、12.5米、40米一起：南坡约2.4度，北坡约15.4度、38.7度）
            string strDir = EditedSample((s, l) => s.StartsWith("类|坡度图|") ? null : s.StartsWith("类|等高线|") && l == s
                ? l + "\nLINESTRING Z(500000 3300450 80,500800 3300450 80)|80" : l);
            StartContext c = NewSample(strDir);
            string strBaseStatDir = Path.GetDirectoryName(typeof(Bridador.BaseStat.CommApi).Assembly.Location);
            // The raster assembly is copied from the test folder next to the BaseStat assembly,
            // overwriting any copy already there, so it is present in the folder that assembly is
            // loaded from.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bridador.RasterOper.dll"), Path.Combine(strBaseStatDir, "Bridador.RasterOper.dll"), true);
            // 生成坡度图：由样例的高程数据（栅格数据集）或由等高线及其高程字段，存为坡度图
            string strGdb = BaseGlobalOper.bridadorMapCurGetSfcls("等高线").URL.Replace("/sfcls/等高线", "");
            FrmCreatePDT frm = OpenScreen<FrmCreatePDT>(c);
            Click(Member<DevExpress.XtraEditors.RadioGroup>(frm, "radioGroup"), strSource);
            // All inputs are filled for both sources; the radio choice decides which of them the
            // dialog reads.
            Member<Control>(frm, "buttonEditGCSJ").Text = strGdb + "/ras/高程";
            Member<Control>(frm, "buttonEditDGX").Text = strGdb + "/sfcls/等高线";
            Member<Control>(frm, "buttonEditGCFld").Text = "高程";
            Member<Control>(frm, "buttonEditPDT").Text = strGdb + "/sfcls/坡度图";
            // 栅格转矢量：不超过“像元数<=”个像元的区并入邻区
            Member<DevExpress.XtraEditors.SpinEdit>(frm, "spinEditXYS").Value = 20;
            Assert.Equal(new[] { "提示：完成" }, Press(frm, "simpleButtonOK_Click"));
            // The form is closed and a fresh context is built on the same folder, so the export
            // dialog sees the slope map as a map layer.
            frm.Close();
            // 再打开工作空间（地图上有了坡度图），汇交成果只输出坡度图：MDB，再一次GDB；读回输出的各行的坡度级别、状态与面积
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "VctConfig", "VCTCONV_DEFAULT.xml");
            KeepFile(strCfg, () =>
            {
                c = NewSample(strDir);
                foreach (string strType in new[] { "MDB", "GDB" })
                {
                    FormOutPutVector2 frmOut = OpenScreen<FormOutPutVector2>(c);
                    Check(Member<DevExpress.XtraEditors.CheckEdit>(frmOut, "chkVCT3"), false);
                    Check(Member<DevExpress.XtraEditors.CheckEdit>(frmOut, "chkBztjbb"), false);
                    Check(Member<DevExpress.XtraEditors.CheckEdit>(frmOut, "chkEditQsdwdmb"), false);
                    Click(Member<DevExpress.XtraEditors.RadioGroup>(frmOut, "radioGroupOtherDataTypes"), "None");
                    // 坡度图数据默认为GDB
                    DevExpress.XtraEditors.RadioGroup radioPdt = Member<DevExpress.XtraEditors.RadioGroup>(frmOut, "radioGroup1");
                    // The choice is changed only when it differs, so the GDB run keeps the default
                    // as it stands.
                    if (radioPdt.Text != strType)
                    {
                        Click(radioPdt, strType);
                    }
                    Assert.Empty(Press(frmOut, "btnOutPut_Click"));
                    VectorInfo info = frmOut.LstVectorInfo.Single();
                    string strOut = info.strOutputPath.Replace('\\', '/');
                    // Backslashes are normalised first so the suffix check works whatever
                    // separator the dialog used.
                    Assert.EndsWith("/I/矢量数据/330102PDT." + strType.ToLower(), strOut);
                    // 先删去前次的输出（文件地理数据库是文件夹）
                    if (Directory.Exists(strOut))
                    {
                        Directory.Delete(strOut, true);
                    }
                    File.Delete(strOut);
                    Assert.Equal(new[] { "：输出汇交矢量成果成功" }, Answer(() => SurveyJobs.AfterOk(frmOut, c)));
                    List<object[]> lstRow = new List<object[]>();
                    if (strType == "MDB")
                    {
                        // The MDB output is opened with SQLite here and queried in the table named
                        // after the output, 330102PDT.
                        using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + strOut))
                        {
                            conn.Open();
                            System.Data.SQLite.SQLiteDataReader reader = new System.Data.SQLite.SQLiteCommand("SELECT 坡度级别, FROM_STATEID, TO_STATEID, SHAPE FROM [330102PDT] ORDER BY OBJECTID", conn).ExecuteReader();
                            while (reader.Read())
                            {
                                lstRow.Add(new[] { reader[0], reader[1], reader[2], reader[3] });
                            }
                        }
                    }
                    else
                    {
                        // The GDB output keeps the class name PDT, unlike the MDB table name
                        // above.
                        lstRow.AddRange(Esri.FileGDB.Geodatabase.Open(strOut).ExecuteSQL("SELECT 坡度级别, FROM_STATEID, TO_STATEID, SHAPE FROM PDT ORDER BY OBJECTID")
                            .Select(r => new[] { r["坡度级别"], r["FROM_STATEID"], r["TO_STATEID"], r["SHAPE"] }));
                    }
                    // Areas are computed from the WKT shapes with NetTopologySuite and rounded to
                    // whole units, so the expected string holds integers.
                    Assert.Equal(strRows, string.Join(" | ", lstRow.Select(r => string.Join(",", r[0], r[1], r[2], Math.Round(new NetTopologySuite.IO.WKTReader().Read(r[3].ToString()).Area)))));
                    frmOut.Close();
                }
            });
        }

        [Fact]
        public void ResultFolderOfOutPutVector2IsNamedByTheScaleLetter()
        {
            // This is the same configuration path as the export test above, and KeepFile again
            // wraps the run that writes it.
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "VctConfig", "VCTCONV_DEFAULT.xml");
            KeepFile(strCfg, () =>
            {
                StartContext c;
                FormOutPutVector2 frm = OpenScreen<FormOutPutVector2>(out c);
                // 成果年份2031，比例尺如窗口所列“I,1:2000”；只输出元数据（不要矢量数据与要先汇总的表格）
                Member<Control>(frm, "textEditYear").Text = "2031";
                // 年份的处理程序重建VCT的输出路径
                Assert.Contains(@"\2031\I\", Member<Control>(frm, "buttonEditSavePath").Text);
                Assert.Equal("I,1:2000", Member<Control>(frm, "comboBoxEditScale").Text);
                // The year folder is found by climbing three levels from the metadata file path.
                // For example, .../2031/I/元数据/METADATA.xml becomes .../2031/I/元数据, then
                // .../2031/I, then .../2031.
                string strYearDir = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(
                    Bridador.MGBaseSurvey.OutPutDirManager.GetFilePathbyFileName("METADATA.xml", "2031", "I", "330102", "").Replace('\\', '/'))));
                // The year folder is removed first so the listing below shows only what this run
                // creates.
                Directory.Delete(strYearDir, true);
                Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "chkVCT3"), false);
                Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "chkBztjbb"), false);
                Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "chkEditQsdwdmb"), false);
                Check(Member<DevExpress.XtraEditors.CheckEdit>(frm, "chkEditMetadata"), true);
                Click(Member<DevExpress.XtraEditors.RadioGroup>(frm, "radioGroupOtherDataTypes"), "None");
                // Choosing None here leaves the slope map out, so only the metadata is written.
                Click(Member<DevExpress.XtraEditors.RadioGroup>(frm, "radioGroup1"), "None");
                Assert.Empty(Press(frm, "btnOutPut_Click"));
                Assert.Equal(new[] { "：输出汇交矢量成果成功" }, Answer(() => SurveyJobs.AfterOk(frm, c)));
                // 成果目录与元数据都在比例尺字母I的文件夹中
                Assert.Equal(new[] { "I" }, Directory.GetDirectories(strYearDir).Select(Path.GetFileName));
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(Path.Combine(strYearDir, "I", "元数据", "METADATA.xml"));
                Assert.Equal("I,1:2000", doc.SelectSingleNode("Metadata/Item[@Name='比例尺']").InnerText);
            });
        }
    }
}
