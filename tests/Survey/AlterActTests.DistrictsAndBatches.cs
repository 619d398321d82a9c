/*
 * Registers the setup, dialog answers, interactions and result checks for the
 * district-reassignment, incremental-merge, online-addition, import-preprocessing, batch-change
 * and area-rebuild actions in the shared dictionaries, keyed by action name. It also adds facts
 * that swap one entry for a variant, run the action and put the entry back in finally. Dialog
 * answers go through UserFills: it first lets the region-tree picker choose m_strPick, then posts
 * the form-specific action once per form. MultiGo drives the batch-change form directly.
 * LiveRecords, BackupArea and MoveParcel2 read or seed layers of the current map.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Bridador.BaseAlter;
using Bridador.BaseGisOper;
using Bridador.Start;
using Bridador.SurveyAlter;
using DevExpress.XtraEditors;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Geometry;
using Record = MapGIS.GeoObjects.Att.Record;
using Xunit;

namespace Bridador.Tests.Survey
{
    public partial class AlterActTests
    {
        /// <summary>
        /// Fills m_dicDialog, m_dicBefore, m_dicInteract, m_dicCheck, m_dicNotHere and
        /// m_setNoCommit by action name; the facts further down read and replace entries under
        /// these same keys, so the names must match exactly.
        /// </summary>
        static partial void AddDistrictsAndBatches()
        {
            // 行政区划归窗口：如用户按划出行政区的按钮，在区划树中勾选清波街道，按划入行政区代码的按钮选湖滨街道，按“确定”；
            // 划归选择窗口的代码对照表已填上划入的湖滨街道，按“确定”：清波街道的图斑1至3划入湖滨街道，图斑4照旧
            m_dicDialog["行政区变更"] = UserFills(f => f is FormHG_XZQAtt ? () => ClickButton(SurveyJobTests.Member<Control>(f, "SBYes")) : MoveOut(f, "330102001", "330102002"));
            m_dicCheck["行政区变更"] = c =>
            {
                // The index table is cleared before the asserts, so it is emptied even when an
                // assert fails.
                DcExec("DELETE FROM XZQ_INDEX");
                // Location and ownership must both move to 330102002: parcels 1 to 3 are moved and
                // parcel 4 is not.
                Assert.Equal(3, Current("地类图斑", "座落单位代码='330102002' and 座落单位名称='湖滨街道' and 权属单位代码='330102002' and 权属单位名称='湖滨街道'").Count);
                // Parcel 4 keeps its 12-digit village code under 湖滨街道.
                Assert.Single(Current("地类图斑", "座落单位代码='330102002001'"));
            };
            // 部分地区划改：划归类型选“村—》村”（类型图库中第二组第二项），劳动路社区划入东坡路社区，代码对照表中统赋为东坡路社区：图斑3划入东坡路社区
            m_dicDialog["部分地区划改"] = UserFills(f => f is FormHG_TypeChoose ? () => SurveyJobTests.ClickAt(SurveyJobTests.Member<Control>(f, "galleryTypeChoose"), new System.Drawing.Point(160, 200))
                : HgJoinAll(f, "330102002001") ?? MoveOut(f, "330102001002", "330102002001"));
            m_dicCheck["部分地区划改"] = c =>
            {
                DcExec("DELETE FROM XZQ_INDEX");
                // The code is the 12-digit village code padded to 19 digits: "330102002001" +
                // "0000000" gives "3301020020010000000". The code and the name are joined with a
                // space.
                Assert.Equal("3301020020010000000 东坡路社区", string.Join(" ", new[] { "座落单位代码", "座落单位名称" }.Select(s => Current("地类图斑", "标识码='330102001000003'").Single().GetFldToStr(s))));
                // The three parcels that were not moved keep their 12-digit codes.
                Assert.Equal(3, Current("地类图斑", "length(座落单位代码)=12").Count);
            };
            // 增量合并：如用户从启动程序运行，其调用者的窗口按“确定”（样例的县级基础数据VCT与清波街道的增量成果包）：IncrementUnionAlter.StartUnionOper
            // 转换基础数据与增量成果包、检查并打开它们、建合并工程（其业务库在合并结果的文件夹中）后停在授权检查，地图控件显示合并工程的地图；
            // 合并工程的业务库记着层（地类图斑的类DLTB）的最大标识码
            m_dicBefore["增量合并"] = c =>
            {
                // The merge is run inside the before hook and halts at the licence check, so the
                // returned text must contain the unlicensed message.
                Assert.Contains("变更数据管理未授权", Convert.ToString(SurveyAlterJobs.RunAct(c, "增量合并")));
                // The check below expects the two new halves to be numbered one past this value,
                // 0005 and 0006.
                MaxBsm("DLTB", "330102100100000004");
            };
            // 图斑2成为历史；两半按县里的最大标识码、座落单位（柳翠井社区，最大图斑编号2）重新编号
            m_dicCheck["增量合并"] = c =>
            {
                // Both statics are reset before the asserts, so merge state does not reach later
                // actions even if a check fails.
                IncrementUnionAlter._increDatalst = null;
                BaseGlobalOper.m_strCurBusinessDb = null;
                Assert.Empty(Current("地类图斑", "标识码='330102001000002'"));
                // Each entry is identifier, parcel number and land code, sorted and joined with
                // "|". The halves get parcel numbers 3 and 4, following the maximum of 2 in 柳翠井社区.
                Assert.Equal("330102100100000005 3 0103|330102100100000006 4 0601", string.Join("|", Current("地类图斑", "标识码 like '3301021001%'")
                    .Select(r => r.GetFldToStr("标识码") + " " + r.GetFldToStr("图斑编号") + " " + r.GetFldToStr("地类编码")).OrderBy(s => s)));
                // An empty filter counts every current parcel: 4 − 1 (parcel 2 becomes history) +
                // 2 halves = 5.
                Assert.Equal(5, Current("地类图斑", "").Count);
            };
            // 在线新增：外部程序给出图斑1中的一块区（100米见方）并在辅助库的批量变更图层中给出其属性（0601 工业用地）
            m_dicBefore["在线新增地类图斑"] = c =>
            {
                // The WKT square spans 500050–500150 on both axes, so its area is 100 × 100 =
                // 10000 m². That is the area the check expects to be cut out of parcel 1.
                MG_IA_FROM_OTHER.sfclsReg = NewRange("POLYGON((500050 3300050,500150 3300050,500150 3300150,500050 3300150,500050 3300050))",
                    new Dictionary<string, string> { { "地类编码", "0601" } });
                // The GUID in "N" format gives each run a fresh database file in the temp folder.
                GApp.g_helpFullSqlite = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bridador_online_" + Guid.NewGuid().ToString("N") + ".db");
                using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + GApp.g_helpFullSqlite))
                {
                    conn.Open();
                    // One row with OID 1 carries the attributes to apply. The using block closes
                    // the connection before the action opens the file.
                    new System.Data.SQLite.SQLiteCommand("create table 批量变更图层 (OID integer, 地类编码 text, 地类名称 text); insert into 批量变更图层 values (1, '0601', '工业用地')", conn).ExecuteNonQuery();
                }
            };
            m_dicCheck["在线新增地类图斑"] = c =>
            {
                // 外部给的区与辅助库只给这一次（批量新增也读辅助库）
                MG_IA_FROM_OTHER.sfclsReg = null;
                GApp.g_helpFullSqlite = null;
                // 图斑1分出那块区，取给出的属性；余下30000平方米照旧
                Assert.Equal("工业用地", Current("地类图斑", "地类编码='0601'").Single().GetFldToStr("地类名称"));
                // Parcel 1 covers 200 × 200 = 40000 m², so it splits into 10000 and 40000 − 10000
                // = 30000.
                Assert.Contains(Areas("地类图斑"), d => Math.Abs(d - 10000) < 0.001);
                Assert.Contains(Areas("地类图斑"), d => Math.Abs(d - 30000) < 0.001);
            };
            m_dicNotHere.Add("导入新增地类图斑", "代码什么也不改：AO_MG_BatAddDltb 的批量属性对话框 ShowBatAlterAttDialog 为空，导入的图斑不进地类图斑临时层，提交时无增删，MG_AlterEngine.Commit 不记动作");

            // 导入的图斑（与地类图斑同结构的类“导入图斑”，一块水田带扣除系数与耕地类型）：按业务库的数据字典填地类名称、权属单位名称；
            // 没有 Alter\AlterConfig.xml（不分耕地与建设用地）时清空扣除地类系数、扣除地类编码、耕地类型、耕地坡度级别。只改导入的图斑，不记变更
            m_setNoCommit.Add("导入地类图斑属性预处理");
            // This variable is shared by the closures below: the before hook sets it, and the
            // dialog answer reads it. The hook must therefore run before the file window appears.
            string strImpUrl = null;
            m_dicBefore["导入地类图斑属性预处理"] = c =>
            {
                strImpUrl = ImpUrl();
                using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(BaseGlobalOper.bridadorGetCurConnectionStr(null)))
                {
                    conn.Open();
                    // The dictionary row lets preprocessing fill 权属单位名称 from 权属单位代码 330102001001.
                    new System.Data.SQLite.SQLiteCommand("insert into BRIDADOR_DATADICTIONARY (代码类型, 代码, 代码名称) values ('行政代码', '330102001001', '柳翠井社区')", conn).ExecuteNonQuery();
                }
            };
            // 如用户：在选择文件的窗口中填入要导入的类
            m_dicDialog["导入地类图斑属性预处理"] = f =>
            {
                // Only TextBoxes that sit directly on the form get the URL, because
                // Controls.OfType does not descend into containers.
                foreach (System.Windows.Forms.TextBox txt in f.Controls.OfType<System.Windows.Forms.TextBox>())
                {
                    txt.Text = strImpUrl;
                }
                // UserFills returns this same false for a form it has no action for.
                return false;
            };
            m_dicCheck["导入地类图斑属性预处理"] = c =>
            {
                // The import layer holds the single parcel that ImpUrl appended, read here as
                // record 1.
                Record rcd = GApp.g_iaTool._sfclsReg.GetAtt(1);
                Assert.Equal("水田", rcd.GetFldToStr("地类名称"));
                Assert.Equal("柳翠井社区", rcd.GetFldToStr("权属单位名称"));
                // The three fields are concatenated, so an empty result means every one of them
                // was cleared.
                Assert.Equal("", rcd.GetFldToStr("耕地类型") + rcd.GetFldToStr("耕地坡度级别") + rcd.GetFldToStr("扣除地类编码"));
                // Parcel 1 is still the only current feature with its identifier, which shows
                // nothing was committed.
                Assert.Single(Current("地类图斑", "标识码='330102001000001'"));
            };

            // 批量变更（IA_MULTIPLE）：同批量变更窗口开始变更，按变更范围层与项目名称批量执行动作
            foreach (string strAct in new[] { "批量修改地类图斑属性", "批量新增地类图斑变更" })
            {
                // Since C# 5, foreach makes a fresh strAct for each pass, so each lambda captures
                // its own action name.
                m_dicBefore[strAct] = c => BackupArea();
                // Passing true runs each range under its own project name instead of a typed
                // shared one.
                m_dicInteract[strAct] = c => MultiGo(strAct, BaseGlobalOper.bridadorMapCurGetSfcls("外业变更范围").URL, true);
            }
            // 逐个变更范围（按各范围的项目名称，样例的即当前项目）：与范围相交的图斑1、2、3整块改为范围的地类（0601 工业用地），图斑4照旧
            m_dicCheck["批量修改地类图斑属性"] = c => Assert.Equal("330102001000001,330102001000002,330102001000003",
                string.Join(",", LiveRecords("地类图斑").Where(r => r.GetFldToStr("地类编码") == "0601" && r.GetFldToStr("地类名称") == "工业用地").Select(r => r.GetFldToStr("标识码")).OrderBy(s => s)));
            // 范围内的部分打断为0601，先按原图斑调平，图斑2的那部分再并入相邻的图斑1的：新增两块图斑面积各20000平方米，总面积不变
            m_dicCheck["批量新增地类图斑变更"] = c =>
            {
                // Exactly two 0601 parcels are expected, each rounded to 20000, compared in the
                // order the query returns them.
                Assert.Equal(new[] { 20000.0, 20000.0 }, Current("地类图斑", "地类编码='0601'").Select(r => Math.Round(Convert.ToDouble(r.get_FldVal("图斑面积")))));
                // The total must stay at the sample's 80000 + 80000 + 160000 = 320000 m².
                Assert.Equal(320000, Math.Round(LiveRecords("地类图斑").Sum(r => Convert.ToDouble(r.get_FldVal("图斑面积")))));
            };
            m_dicNotHere.Add("变更范围变更", "逐个变更范围执行时 MG_IA_MULTIPLE 建的当前变更范围层（_sfcls_temp6x）只有几何没有字段（MG_IA_MULTIPLE.cs：_sfcls_temp6x.Create(Guid.NewGuid().ToString(), sfclsBgFw.GeomType)，"
                + "只 Append(geobase)），AO_MG_BGFWALTER 以地类编码的条件查它即失败（no such column: 地类编码），样例的外业变更范围带的地类编码传不过去；按统一项目名称执行时没有这层（获取变更前图斑失败!）");
            m_dicBefore["批量新增地类图斑"] = c => BackupArea();
            // bEachRange is left false here, so the shared project name is typed into the form.
            m_dicInteract["批量新增地类图斑"] = c => MultiGo("批量新增地类图斑", BaseGlobalOper.bridadorMapCurGetSfcls("外业变更范围").URL);
            m_dicCheck["批量新增地类图斑"] = c =>
            {
                // 与变更范围相交的三个图斑被打断，范围内的部分继承外业变更范围的地类（0601 工业用地），相同属性的相邻部分合并；面积调平到原图斑面积
                List<Record> lstLive = LiveRecords("地类图斑");
                // One untouched parcel plus an inside part and an outside part for each of the
                // three cut parcels gives 1 + 3 + 3 = 7.
                Assert.Equal(7, lstLive.Count);
                List<Record> lstNew = lstLive.Where(r => r.GetFldToStr("地类编码") == "0601").ToList();
                Assert.Equal(3, lstNew.Count);
                Assert.All(lstNew, r => Assert.Equal("工业用地", r.GetFldToStr("地类名称")));
                // A precision of 0 compares the sum after rounding to whole square metres.
                Assert.Equal(320000, lstLive.Sum(r => Convert.ToDouble(r.get_FldVal("图斑面积"))), 0);
            };

            // 利用更新行政区：调查面积与其图斑面积之和不符的行政区按地类图斑（座落单位代码前9位）重建，界线按两侧代码重赋类型；
            // 样例的调查面积相符，这里两个行政区都记为0
            m_dicBefore["利用更新行政区"] = c =>
            {
                // A survey area of zero cannot match any parcel sum, so both districts are forced
                // to be rebuilt.
                SetAtt("行政区", 1, new Dictionary<string, string> { { "调查面积", "0" } });
                SetAtt("行政区", 2, new Dictionary<string, string> { { "调查面积", "0" } });
            };
            m_dicCheck["利用更新行政区"] = c =>
            {
                List<Record> lstXzq = LiveRecords("行政区");
                // Codes are sorted and names are ordered by code, so the comparisons do not depend
                // on query order.
                Assert.Equal(new[] { "330102001", "330102002" }, lstXzq.Select(r => r.GetFldToStr("行政区代码")).OrderBy(s => s));
                Assert.Equal(new[] { "清波街道", "湖滨街道" }, lstXzq.OrderBy(r => r.GetFldToStr("行政区代码")).Select(r => r.GetFldToStr("行政区名称")));
                // 两街道之间的界线：代码前9位不同，为镇界（660200，已调界600001），原来的650206不再现状
                List<Record> lstJx = LiveRecords("行政区界线");
                Assert.NotEmpty(lstJx);
                Assert.All(lstJx, r => Assert.Equal("660200", r.GetFldToStr("界线类型")));
            };

            // 行政区的控制面积与其中图斑面积之和不符时按图斑重建。代码按座落单位代码前12位（村）累计图斑面积、按行政区代码取控制面积
            // （GetDic_XZQDM_Info），样例的行政区为街道（9位），对不上：两个街道都按图斑重建，取图斑的座落单位代码、名称，控制面积为图斑面积之和；
            // 原界线成为历史，新界线按两侧代码赋类型（两村之间为村界670500）
            m_dicCheck["按地类图斑更新行政区"] = c =>
            {
                // 柳翠井社区 holds parcels 1 and 2 (40000 + 40000), 劳动路社区 holds parcel 3 (80000), and
                // 东坡路社区 holds parcel 4 (160000). Control area is read as a string and the list is
                // sorted.
                Assert.Equal(new[] { "330102001001 柳翠井社区 80000", "330102001002 劳动路社区 80000", "330102002001 东坡路社区 160000" },
                    LiveRecords("行政区").Select(r => r.GetFldToStr("行政区代码") + " " + r.GetFldToStr("行政区名称") + " " + r.GetFldToStr("控制面积")).OrderBy(x => x));
                Assert.Empty(LiveRecords("行政区界线").Where(r => r.GetFldToStr("界线类型") == "650206"));
                Assert.Contains(LiveRecords("行政区界线"), r => r.GetFldToStr("界线类型") == "670500");
            };

            // 城镇村等用地按地类图斑的城镇村属性码（图斑3为203）重建，新的一块记为本次变更
            m_dicCheck["城镇村等用地更新"] = c => Assert.Equal("203", Records("城镇村等用地", "FROM_STATEID=0 and TO_STATEID<100000000").Single().GetFldToStr("城镇村等用地类型"));

            // 利用更新村级调查区：此前地类图斑已变更（2号图斑由柳翠井社区划入劳动路社区），调查面积与图斑面积不符的村级调查区按图斑重建
            m_dicBefore["利用更新村级调查区"] = c => MoveParcel2();
            m_dicCheck["利用更新村级调查区"] = c =>
            {
                // ToDictionary throws on a repeated location code, so two live village areas with
                // one code would fail here.
                Dictionary<string, double> dicArea = LiveRecords("村级调查区").ToDictionary(r => r.GetFldToStr("座落单位代码"), r => Convert.ToDouble(r.get_FldVal("调查面积")));
                // 重建的两个按12位代码补足19位，调查面积为其中图斑面积之和；东坡路社区不变
                Assert.Equal(3, dicArea.Count);
                // 柳翠井社区 keeps only parcel 1, so its area is 40000.
                Assert.Equal(40000, dicArea["3301020010010000000"]);
                // 劳动路社区 gains parcel 2: 80000 + 40000 = 120000.
                Assert.Equal(120000, dicArea["3301020010020000000"]);
                // This area was not rebuilt, so its key keeps the 12-digit code.
                Assert.Equal(160000, dicArea["330102002001"]);
                // 两村间的新界线为村界（670500）
                Assert.Contains(LiveRecords("村级调查区界线"), r => r.GetFldToStr("界线类型") == "670500");
            };
        }

        /// <summary>
        /// 变更前已备份图斑面积（同“图层字段备份”）：OLD图斑面积为各图斑的图斑面积，批量变更按它调平打断后的面积
        /// </summary>
        private static void BackupArea()
        {
            // An empty QueryDef selects every feature in the layer, and each copy is checked
            // through UpdateAtt's result.
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            RecordSet rs = sfcls.Select(new QueryDef());
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                Record rcd = rs.Att;
                rcd.set_FldVal("OLD图斑面积", rcd.get_FldVal("图斑面积"));
                Assert.True(sfcls.UpdateAtt(rs.CurrentID, rcd));
            }
        }

        /// <summary>
        /// 样例中2号地类图斑此前已划入劳动路社区（座落单位代码、名称改为330102001002、劳动路社区）
        /// </summary>
        private static void MoveParcel2()
        {
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            // MoveFirst takes the first feature numbered 2. The sample is assumed to have one.
            RecordSet rs = sfcls.Select(new QueryDef { Filter = "图斑编号='2'" });
            rs.MoveFirst();
            Record rcd = rs.Att;
            rcd.SetFldFromStr("座落单位代码", "330102001002");
            rcd.SetFldFromStr("座落单位名称", "劳动路社区");
            Assert.True(sfcls.UpdateAtt(rs.CurrentID, rcd));
        }

        /// <summary>
        /// 地类图斑没有变化时利用更新村级调查区：代码查出没有调查面积与图斑面积不符的村级调查区，提示且不提交变更
        /// </summary>
        [Fact]
        public void UpdateVillageWithoutChangedParcelsCommitsNothing()
        {
            // Removing the before hook leaves parcel 2 where it is, so no village area is out of
            // balance. The finally block restores the hook for the other tests.
            const string strAct = "利用更新村级调查区";
            Action<StartContext> before = m_dicBefore[strAct];
            m_dicBefore.Remove(strAct);
            try
            {
                string strMsg;
                StartContext c;
                // Null together with the no-change message marks a run that committed nothing.
                Assert.Null(RunBehindCheck(strAct, out strMsg, out c));
                Assert.Contains("没有发生变化的村级调查区图元!", strMsg);
            }
            finally
            {
                m_dicBefore[strAct] = before;
            }
        }

        /// <summary>
        /// 柳翠井社区分为两块（村级调查区1、2同一座落单位代码，调查面积各80000），图斑3也座落于它：两块之和与其图斑面积之和（160000）相符，没有变化，不提交变更
        /// </summary>
        [Fact]
        public void UpdateVillageInTwoPartsWithEqualAreaCommitsNothing()
        {
            const string strAct = "利用更新村级调查区";
            Action<StartContext> before = m_dicBefore[strAct];
            // Village areas 1 and 2 now share 柳翠井社区. Parcel 3 joins them, so the parcels sum to
            // 40000 + 40000 + 80000 = 160000, which equals 80000 + 80000.
            m_dicBefore[strAct] = c =>
            {
                SetAtt("村级调查区", 2, new Dictionary<string, string> { { "座落单位代码", "330102001001" }, { "座落单位名称", "柳翠井社区" } });
                SetAtt("地类图斑", 3, new Dictionary<string, string> { { "座落单位代码", "330102001001" }, { "座落单位名称", "柳翠井社区" } });
            };
            try
            {
                string strMsg;
                StartContext c;
                Assert.Null(RunBehindCheck(strAct, out strMsg, out c));
                Assert.Contains("没有发生变化的村级调查区图元!", strMsg);
            }
            finally
            {
                m_dicBefore[strAct] = before;
            }
        }

        /// <summary>
        /// 城镇村等用地的城镇村代码为19位（同赋城镇村代码所赋），面积与所含图斑（3号，座落单位代码12位）之和相等：按前12位相配，不重建，不提交变更
        /// </summary>
        [Fact]
        public void TownVillageLandWithFullCodeAndEqualAreaStays()
        {
            const string strAct = "城镇村等用地更新";
            // No before hook existed for this action, so finally removes the key rather than
            // restoring it.
            m_dicBefore[strAct] = c => SetAtt("城镇村等用地", 1, new Dictionary<string, string> { { "城镇村代码", "3301020010020000000" } });
            try
            {
                string strMsg;
                StartContext c;
                Assert.Null(RunBehindCheck(strAct, out strMsg, out c));
                // The feature keeps TO_STATEID 100000000 and its 19-digit code, so it was neither
                // rebuilt nor superseded.
                Assert.Single(Records("城镇村等用地", "FROM_STATEID=0 and TO_STATEID=100000000 and 城镇村代码='3301020010020000000'"));
            }
            finally
            {
                m_dicBefore.Remove(strAct);
            }
        }

        /// <summary>
        /// 部分地区划改选“村—》乡”（类型图库中第二组第一项），劳动路社区划入湖滨街道：划入的乡镇代码为9位，图斑3改属湖滨街道
        /// </summary>
        [Fact]
        public void VillageMovedIntoATownGoesUnderThatTown()
        {
            const string strAct = "部分地区划改";
            Func<Form, bool> dialog = m_dicDialog[strAct];
            // The click at (20, 200) selects the first gallery item. Each form type gets its own
            // action, and any other form gets null and the default answer.
            m_dicDialog[strAct] = UserFills(f => f is FormHG_TypeChoose ? () => SurveyJobTests.ClickAt(SurveyJobTests.Member<Control>(f, "galleryTypeChoose"), new System.Drawing.Point(20, 200))
                : f is FormHG_XZQAtt ? () => ClickButton(SurveyJobTests.Member<Control>(f, "SBYes")) : f is FormSelChangeXzqEdit ? () =>
                {
                    // MoveOut returns an Action, so it is invoked at once with ().
                    MoveOut(f, "330102001002", "330102002")();
                    // 划入代码不收时关窗（变更取消），免得等着
                    if (f.DialogResult != DialogResult.OK)
                    {
                        f.DialogResult = DialogResult.Cancel;
                    }
                } : (Action)null);
            try
            {
                string strMsg;
                StartContext c;
                // A non-null result means the change was committed; strMsg is shown if this assert
                // fails.
                Assert.True(RunBehindCheck(strAct, out strMsg, out c) != null, strMsg);
                Assert.StartsWith("330102002", Current("地类图斑", "标识码='330102001000003'").Single().GetFldToStr("座落单位代码"));
            }
            finally
            {
                // Cleared in finally, so the index table is emptied whether or not the asserts
                // pass.
                DcExec("DELETE FROM XZQ_INDEX");
                m_dicDialog[strAct] = dialog;
            }
        }

        /// <summary>
        /// 批量变更，同用户在批量变更窗口（AlterMuitiDltbForm）中选变更范围数据（strRangeUrl，样例为带新地类的外业变更范围层）、输入当前变更项目的名称为统一的项目名称、点“开始变更”；开始变更后同MultiAlterOperNew：设项目名称、错误记录表与失败图元层，检查动作并按变更范围批量执行。返回成功个数。
        /// bEachRange为真时不输统一的项目名称，按各范围的项目名称逐个变更范围执行
        /// </summary>
        private static int MultiGo(string strAct, string strRangeUrl, bool bEachRange = false)
        {
            // iRtn stays -1 if CheckEnv fails or the start button never raises the handler.
            int iRtn = -1;
            AlterMuitiDltbForm frm = new AlterMuitiDltbForm(strAct, bEachRange, "");
            frm.OnBeginAlterClicked += f =>
            {
                // The globals are set only around multi_go and reset right after it, so later
                // single-action runs see g_bUnion false and an empty project name.
                GApp._strPrjName = f._strPrjName;
                DataTable dt = new DataTable();
                dt.Columns.Add("OID", typeof(string));
                dt.Columns.Add("项目名称", typeof(string));
                dt.Columns.Add("错误信息", typeof(string));
                GApp.g_resultDataTable = dt;
                GApp.g_bUnion = true;
                GApp.g_resultSfcls = f.m_bgcwSfcls;
                if (GApp.g_driverobj.CheckEnv(f.StrActName))
                {
                    iRtn = GApp.g_driverobj.multi_go(f.StrActName);
                }
                GApp.g_bUnion = false;
                GApp._strPrjName = "";
                f.CloseData();
            };
            // 同宿主：变更管理面板已显示（有窗口句柄），批量变更经它刷新项目
            _ = AO_Driver._fp.Handle;
            frm.Show();
            // The first ButtonEdit takes the range URL. ButtonEdit derives from TextEdit, so the
            // next line skips it to reach the name box.
            frm.Controls.OfType<ButtonEdit>().First().Text = strRangeUrl;
            frm.Controls.OfType<TextEdit>().First(x => !(x is ButtonEdit)).Text = GApp.g_alterManageObj.m_openPrjObj.strName;
            // PerformClick raises OnBeginAlterClicked synchronously, so iRtn has its value before
            // Dispose and return.
            frm.Controls.OfType<SimpleButton>().First(x => x.Text == "开始变更").PerformClick();
            frm.Dispose();
            return iRtn;
        }

        /// <summary>
        /// 当前图层中现状（FROM_STATEID为0）图元的属性
        /// </summary>
        private static List<Record> LiveRecords(string strLyr)
        {
            SFeatureCls sfcls = BaseGlobalOper.bridadorMapCurGetSfcls(strLyr);
            List<Record> lstRcd = new List<Record>();
            // FROM_STATEID=0 selects live features; superseded versions are excluded.
            RecordSet rs = sfcls.Select(new QueryDef { Filter = "FROM_STATEID=0" });
            for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
            {
                lstRcd.Add(rs.Att);
            }
            return lstRcd;
        }

        /// <summary>
        /// 批量变更的范围与地类图斑不相交（范围数据在样例图斑以外）：叠加取不到图斑，不提交变更，错误记录表记下失败原因
        /// </summary>
        [Fact]
        public void BatchRangeOffTheParcelsCommitsNothing()
        {
            const string strAct = "批量新增地类图斑";
            Action<StartContext> interact = m_dicInteract[strAct];
            // The interaction is swapped to use the off-parcel range and is restored in finally.
            m_dicInteract[strAct] = c => MultiGo(strAct, OffRangeUrl());
            try
            {
                string strMsg;
                StartContext c;
                Assert.Null(RunBehindCheck(strAct, out strMsg, out c));
                // ResultErrors reads the table that MultiGo's handler put in
                // GApp.g_resultDataTable.
                Assert.Equal(new[] { "失败原因可能为与原图层叠加失败" }, ResultErrors());
            }
            finally
            {
                m_dicInteract[strAct] = interact;
            }
        }

        /// <summary>
        /// 在样例库中建一个范围在图斑以外的变更范围数据，返回其URL
        /// </summary>
        private static string OffRangeUrl()
        {
            SFeatureCls sfclsFrom = BaseGlobalOper.bridadorMapCurGetSfcls("外业变更范围");
            SFeatureCls sfcls = new SFeatureCls(sfclsFrom.GDataBase);
            // The new class copies the field list and SrID of the field range layer.
            Assert.True(sfcls.Create("外业变更范围_图斑外", GeomType.Reg, 0, sfclsFrom.SrID, sfclsFrom.Fields) > 0);
            // The attributes come from the field range's record 1, so only the geometry differs
            // from the sample range.
            Record rcd = sfclsFrom.GetAtt(1);
            Assert.True(sfcls.Append(GeomUtil.FromWkt("POLYGON((501000 3300100,501200 3300100,501200 3300300,501000 3300300,501000 3300100))"), rcd, null) > 0);
            return sfcls.URL;
        }

        /// <summary>
        /// 在样例库中建与地类图斑同结构的类“导入图斑”，放一块水田（耕地类型TT，2级坡，扣除地类系数0.08），返回其URL
        /// </summary>
        private static string ImpUrl()
        {
            SFeatureCls sfclsDltb = BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑");
            SFeatureCls sfcls = new SFeatureCls(sfclsDltb.GDataBase);
            // The import class gets the same fields and SrID as the parcel layer.
            Assert.True(sfcls.Create("导入图斑", GeomType.Reg, 0, sfclsDltb.SrID, sfclsDltb.Fields) > 0);
            // 地类名称 and 权属单位名称 are left unset, so preprocessing must fill them from the data
            // dictionary.
            Record rcd = new Record { Fields = sfcls.Fields };
            rcd.SetFldFromStr("地类编码", "0101");
            rcd.SetFldFromStr("权属单位代码", "330102001001");
            // These three values are the ones preprocessing is expected to clear.
            rcd.SetFldFromStr("耕地类型", "TT");
            rcd.SetFldFromStr("耕地坡度级别", "2");
            rcd.SetFldFromStr("扣除地类编码", "1203");
            Assert.True(sfcls.Append(GeomUtil.FromWkt("POLYGON((501000 3300100,501200 3300100,501200 3300300,501000 3300300,501000 3300100))"), rcd, null) > 0);
            return sfcls.URL;
        }

        /// <summary>
        /// 批量变更的错误记录表中的错误信息
        /// </summary>
        private static string[] ResultErrors()
        {
            return GApp.g_resultDataTable.Rows.Cast<DataRow>().Select(r => r["错误信息"].ToString()).ToArray();
        }

        #region 划归窗口

        /// <summary>
        /// 区划树窗口中要选的区划
        /// </summary>
        private static string m_strPick;

        /// <summary>
        /// 如用户回答窗口：区划树窗口中选m_strPick，按“确定”；fill给出做法的窗口在第一次弹出、计时器的处理返回后如用户点选、填写
        /// （其间弹出的窗口仍由计时器回答）；其他窗口按默认回答
        /// </summary>
        private static Func<Form, bool> UserFills(Func<Form, Action> fill)
        {
            return frm =>
            {
                // The region-tree window is handled first, so a fill action is never tried on it.
                if (SurveyJobTests.PickRegion(m_strPick)(frm))
                {
                    return true;
                }
                Action act = fill(frm);
                // m_setEdited.Add succeeds only the first time a form is seen, so the action is
                // posted once even if the timer asks again.
                if (act != null && m_setEdited.Add(frm))
                {
                    // 做不成时关窗（变更取消），免得等着
                    frm.BeginInvoke((Action)(() =>
                    {
                        try
                        {
                            act();
                        }
                        catch
                        {
                            // The window is cancelled before the exception is rethrown, so the
                            // change stops instead of waiting on an open dialog.
                            frm.DialogResult = DialogResult.Cancel;
                            throw;
                        }
                    }));
                }
                // This returns true whenever fill produced an action, including on repeat calls
                // for a form already handled.
                return act != null;
            };
        }

        /// <summary>
        /// 如用户点控件ctrl中的按钮（如按钮编辑框的按钮），其间弹出的区划树窗口中选strPick
        /// </summary>
        private static void ClickButton(Control ctrl, string strPick = null)
        {
            // m_strPick is set before the click so a tree window that opens during it picks
            // strPick. The default null clears any earlier pick.
            m_strPick = strPick;
            // If ctrl is not itself a Button, the first Button found by AllControls is clicked,
            // such as the button inside a button edit.
            SurveyJobTests.Click(ctrl is Button ? ctrl : AllControls(ctrl).OfType<Button>().First());
        }

        /// <summary>
        /// 如用户在文字框ctrl中选中全文，键入strText
        /// </summary>
        private static void TypeIn(Control ctrl, string strText)
        {
            TextBox txt = AllControls(ctrl).OfType<TextBox>().First();
            // Selecting all first makes the typed text replace the old value.
            txt.SelectAll();
            SurveyJobTests.Type(txt, strText);
        }

        /// <summary>
        /// 如用户在划归选择窗口（FormHG_XZQAtt）的代码对照表中按“统赋”，在区划树中选strCode，再按“确定”；不是划归选择窗口时为null
        /// </summary>
        private static Action HgJoinAll(Form frm, string strCode)
        {
            return !(frm is FormHG_XZQAtt) ? (Action)null : () =>
            {
                // simpleButton1 assigns strCode to the whole code table, then SBYes confirms.
                ClickButton(SurveyJobTests.Member<Control>(frm, "simpleButton1"), strCode);
                ClickButton(SurveyJobTests.Member<Control>(frm, "SBYes"));
            };
        }

        /// <summary>
        /// 如用户在行政区划归窗口（FormSelChangeXzqEdit）中按划出行政区的按钮，在区划树中勾选strOut，按划入行政区代码的按钮选strIn，按“确定”；不是这个窗口时为null
        /// </summary>
        private static Action MoveOut(Form frm, string strOut, string strIn)
        {
            return !(frm is FormSelChangeXzqEdit) ? (Action)null : () =>
            {
                List<ButtonEdit> lstEdit = AllControls(frm).OfType<ButtonEdit>().ToList();
                // The first ButtonEdit is the outgoing district and the second is the incoming
                // one, so the order of the edits on the form matters.
                ClickButton(lstEdit[0], strOut);
                ClickButton(lstEdit[1], strIn);
                ClickButton(AllControls(frm).OfType<Button>().First(b => b.Text == "确定"));
            };
        }

        #endregion
    }
}
