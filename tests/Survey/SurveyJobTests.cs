/*
 * Runs each registered launcher job in its own mono process with --try against a fresh sample
 * geodatabase folder. It asserts exit code 0 and, for survey operations, that given fragments
 * appear in the printed output. Jobs supplies the theory rows from JobList, leaving out the jobs
 * that the in-process screen tests across this partial class cover. EditedSample and TryEdited
 * rewrite the sample workspace text line by line and build a new .hdf, so a test can plant one
 * flaw in the data. The remaining facts check the written SQLite file directly or run a job
 * in-process on NewSample.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bridador.Start;
using Xunit;

namespace Bridador.Tests.Survey
{
    /// <summary>
    /// 003、004的界面、控件、地图工具与操作入口：各由启动程序试运行（Bridador.exe --try，打开后即关闭），
    /// 功能出错时启动程序返回1
    /// </summary>
    public partial class SurveyJobTests
    {
        /// <summary>
        /// 要用 Access 数据库（OLE DB）的功能：Mono 没有 OLE DB，连接对象回收时进程即退出，这里不试（README 列出）
        /// </summary>
        private static readonly string[] m_arrNeedAccess = { };

        /// <summary>
        /// 调查操作各项在样例工作空间上算出并打印的结果：操作写入的字段值、个数与成败（不是样例中原有的值）
        /// </summary>
        private static readonly Dictionary<string, string[]> m_dicResults = new Dictionary<string, string[]>
        {
            { "AnalysisJctb.GetProcessItemInfoLst", new[] { "添加字段且赋图斑编号:Success", "更新监测图斑:Success", "水田面积=15000,旱地面积=15000,建设用地面积=10000,基本农田面积=28500" } },
            { "Assigment_Pzwjstd_Progress.assigment", new[] { "新增建设用地面积=5000,占用耕地面积=4800" } },
            { "AssignDCAreaCls.AssignDCArea", new[] { "土地权属区调查面积赋值完成", "座落单位代码=330102001001,调查面积=80000 | 座落单位代码=330102001002,调查面积=80000" } },
            { "AttGLRepair.Execute", new[] { "扣除地类系数=0.08,扣除地类编码=1203", "余下错误记录：0" } },
            { "AttUniqueRepair.Execute", new[] { "座落单位代码=330102001001,图斑编号=3" } },
            // 控制面积计算调平：各步写入的面积（省内一块为海岛，调平到下发的海岛控制面积320000，省外一块补足图幅面积；县域的两种县级面积；基础图件的控制面积取下发的破幅面积）
            { "CtrlAreaOper", new[] { "GenProJHTB=True：省级破幅接合图表 图幅号=H51H105001,破幅面积=320000 | 图幅号=H51H105001,破幅面积=6655515",
                "CalPFMJ=True：破幅接合图表 破幅面积=320000 | 破幅面积=6655502.35", "BalPFMJ=True：破幅接合图表 图幅调平后破幅面积=320000.6 | 图幅调平后破幅面积=6655514.45",
                "BalLandAndislandArea=True：破幅接合图表 按下发调平后面积=320000 | 按下发调平后面积=6655515.05", "CalSJPFMJ=True：省级破幅接合图表 按下发调平后面积=320000 | 按下发调平后面积=6655515.05",
                "CalXJXZQMJ=True：县域 行政区代码=330102,省级计算县级面积=320000", "EvaXJXZQ_JSMJ=True：县域 行政区代码=330102,计算面积=320000",
                "GenJCTJ=True：破幅接合图表 标识码=3,图幅号=H51H105001,旧图幅号=H-51-73-(33)-a,行政区代码=330102,椭球面积=320000,控制面积=320000,界内总面积=320000 | 标识码=4,图幅号=H51H105001,旧图幅号=H-51-73-(33)-a,行政区代码=,椭球面积=6655502.3,控制面积=6655515,界内总面积=6655515" } },
            // 打开其界面，确定后的比较与融合由界面的测试经启动程序的下一步（SurveyJobs.AfterOk）检查
            { "CompareRegion.Compare", new[] { "已打开：相邻两次下发数据检测" } },
            { "DLGMergeOper.Merge", new[] { "已打开：数字线划图融合" } },
            { "DealWithXfClass.DealWithLogicOfFrm", new[] { "DealWithLogicOfFrm=True: 待套合地类图斑 2 个，总面积 159999.9" } },
            { "DocProExOper.GetCurSrefName", new[] { "工程空间参考系：（当前文档未记）" } },
            { "DoubleLin2RegOper.StartCvt", new[] { "StartCvt=True: 双线道路边线 2 条", "CODE=4208014,mpLength=420" } },
            { "JBNTAreaManagerCls.CalArea", new[] { "计算完成", "基本农田图斑面积=80000,扣除地类面积=4000,基本农田面积=76000" } },
            { "LayerAttAssign.assign_dltb_frdbs", new[] { "权属单位代码=330102001001,飞入地标识=0" } },
            { "LayerAttAssign.assign_Czcdyddm_czcdm", new[] { "城镇村代码=3301020010020000000" } },
            { "XZQJXOper.PickUpXzjx", new[] { "提取成功，行政区界线3条" } },
            { "RoadBufferOper.Buffer", new[] { "缓冲成功，道路缓冲面4个" } },
            { "PickUpJbntOper.CalJbntArea", new[] { "计算成功，基本农田图斑面积/基本农田面积：80000/76800" } },
            { "QSJXProCls.Start", new[] { "连接窗口已打开（编辑图层地类图斑），关闭后Flag=0" } },
            { "OutPutVector.OutPut", new[] { "OutPut=1，" } },
            { "VctToMapGis.StartCvt", new[] { "VCT2_0（转换成功）导入：", "村级调查区:3，地类图斑:4" } },
            { "PickUpTownOper.PickUpTownByVillage", new[] { "提取成功：行政区代码=330102001,行政区名称=清波街道,调查面积=160000,计算面积=160000" } },
            { "PickUpTownOper.PickUpTownByCjdcq", new[] { "提取成功：座落单位代码=330102001,座落单位名称=清波街道,调查面积=160000" } },
            { "PickUpTownOper.PickUpCountyByXzq", new[] { "提取成功：行政区代码=330102,行政区名称=上城区,调查面积=320000,计算面积=320000" } },
            { "PickUpTownOperByDltb.PickUpTownByDltb", new[] { "提取成功：座落单位代码=330102001,座落单位名称=清波街道,图斑面积=160000" } },
            { "PickUpTownOperByDltb.PickUpCjdcqByDltb", new[] { "座落单位代码=3301020010020000000,座落单位名称=劳动路社区,图斑面积=80000" } },
            { "PickUpTownOperByDltb.PickUpVillageByDltb", new[] { "座落单位代码=330102002001,座落单位名称=东坡路社区,图斑面积=160000,图斑地类面积=160000" } },
            { "JHTBMapOut_GD.GetMap", new[] { "行政区界线:1，界外面积注记:1(6655515)，界内面积注记:1(320000)，接合图表:1" } },
            { "JHTBMapOut_Prov.GetMap", new[] { "基础图件:2，线:30，行政区界线:1，界外面积注记:1(6655515)，界内面积注记:1(320000)" } },
            { "SfclsOutput.Start", new[] { "导出成功：DLTB_330102001001.shp, DLTB_330102001002.shp, DLTB_330102002001.shp" } },
            { "StatBaseTblApi_LU.StatKFYQxzDltb", new[] { "330102001001,0101,9999.98 | 330102001001,0103,18400 | 330102001002,0702,30000.13 | 330102002001,0301,20000" } },
            { "StatBaseTblApi_LU.StatKFYQ_xz_GXFW_Dltb", new[] { "330102001001,0103,36800 | 330102001002,0702,80000 | 330102002001,0301,80000" } },
            { "StatBaseTblApi_LU.StatCSKFBJxz_Dltb", new[] { "CSKFBJXZ 330102001002,0702,80000 | 330102002001,0301,80000" } },
            { "StatBaseTblApi_LU.StatSTBHHXxz_Dltb", new[] { "STBHHXXZ 330102002001,0301,120000" } },
            { "StatBaseTblApi_LU.StatZRBHQxz_Dltb", new[] { "ZRBHQXZ 330102002001,0301,59999.76" } },
            { "StatBaseTblApi_LU.StatCMTXDxz_Dltb", new[] { "CMTXDXZ 330102001001,0101,30000 | 330102001001,0103,13799.98\n" } },
            { "StatBaseTblApi_LU.StatPewyDltb", new[] { "KFYQXZ 330102001001,0101,10000 | 330102001001,0103,18400 | 330102001002,0702,30000 | 330102002001,0301,20000" } },
            { "PickUpJbntOper.PickUpJbntFromTb", new[] { "PickUpJbntFromTb=1", "要素代码=2099010100,地类编码=0103,座落单位代码=330102001001,基本农田图斑面积=20000,基本农田面积=18400" } },
            { "CountyDocOperator_LU.NewPrj", new[] { "图层 行政区、地类图斑、线状地物，空间参考系 CGCS2000 3度带 120E；时间编码.xml 已写" } },
            { "PickRoadReal.StartPick", new[] { "拾取工具 InputLineEx；画出宽度后工具 InputLineExtract2，道路宽度 50.2；地类图斑 4 → 5 个，新增的区面积 64926.4、15073.6" } },
            { "WaterPickReal.StartOper", new[] { "影像类型 HJ（已锁定）；提取后地类图斑 4 个" } },
            { "AnnOper.CreateDltbAnnotation", new[] { "地类图斑注记 10个：001 | /1/0101/ | 001 | /2/0103/ | R | 002 | /3/0702/ | R | 001 | /4/0301/" } },
            { "AnnOper.CreateXzqAnnotation", new[] { "行政区注记 2个：清波街道 | 湖滨街道" } },
            { "AnnOper.CreateCjdcqAnnotation", new[] { "村级调查区注记 3个：柳翠井社区 | 劳动路社区 | 东坡路社区" } },
            { "AnnOper.CreateDltbAnnotation_thread", new[] { "地类图斑注记 10个：001 | /1/0101/" } },
            { "AnnOper.CreateRegionAnntation_thread", new[] { "行政区注记 2个：清波街道 | 湖滨街道" } },
            { "AnnOper.CreateRegionAnntation2_thread", new[] { "村级调查区注记 3个：柳翠井社区 | 劳动路社区 | 东坡路社区" } },
            { "TdqscOper.GenTdqscByDltb", new[] { "权属区代码=330102001001,座落单位代码=330102001001,权利类型=01,调查面积=80000 | 权属区代码=330102001002" } },
            { "TdqscOper.GenTdqsqjxByTdqsq", new[] { "土地权属区界线 4条，长度 600,400,200,800：界线类型=660200,界线性质=600001" } },
            { "XzqjxOper.GenXzqjxByXzq", new[] { "行政区界线 4条，长度 400,400,800,1200：界线类型=650200,界线性质=600001 | 界线类型=660200" } },
            { "EditRegArcOper.ExcuteEditRegArc", new[] { "地图控件当前工具：AdjustArcByDrawLineEx" } },
            { "EditRegArcOper.ExcuteAddInReg", new[] { "地图控件当前工具：InputRegByLine" } },
            { "EditRegArcOper.CreateGap2Poly", new[] { "地图控件当前工具：InputRegByGap" } },
            { "CheckDimensionOper.CheckAll3Dimension", new[] { "修复成功！", "等高线三维图元：0个" } },
            { "CheckDimensionOper.CheckActive3Dimension", new[] { "修复成功！", "等高线三维图元：0个" } },
            { "SortNumberOper.SortEx", new[] { "sort_error=\n", "座落单位代码=330102001001,图斑编号=2 | 座落单位代码=330102001002,图斑编号=1 | 座落单位代码=330102002001,图斑编号=1" } },
            { "SortNumberOper.DltbbhSortBF", new[] { "sort_error=\n", "座落单位代码=330102001002,图斑编号=3 | 座落单位代码=330102002001,图斑编号=4" } },
            { "SortNumberOper.ReSortForRepeatVal", new[] { "编号已重新生成!", "图斑编号=330102001001-1 | 权属单位代码=330102001001,图斑编号=330102001001-2 | 权属单位代码=330102001002,图斑编号=330102001002" } },
            { "SurveyToolOper.BridadorSurveySysIsLicense", new[] { "打开数据后的处理：1个" } },
            { "SurveyToolOper.BridadorSurveyDataLicense", new[] { "模块74449920/65536未授权" } },
            { "SurveyToolOper.DltbAreaOper", new[] { "土地利用面积重算完毕!", "图斑面积=40000,扣除地类面积=3200,图斑地类面积=36800" } },
            { "SurveyToolOper.CreateTbbhOper", new[] { "编号已重新生成!", "座落单位代码=330102001002,图斑编号=1 | 座落单位代码=330102002001,图斑编号=1" } },
            // 点选图斑2，在扩展属性窗口中把种植属性名称改为水稻：只有编辑方式改得了，记下待更新
            { "SurveyToolOper.ExtendAttByIA", new[] { "地图控件当前工具：SelectDataEx", "扩展属性窗口：图元2（标识码330102001000002）种植属性名称=旱作，未改" } },
            { "SurveyToolOper.ExtendAttByIA(编辑)", new[] { "地图控件当前工具：SelectDataEx", "扩展属性窗口：图元2（标识码330102001000002）种植属性名称=水稻，待更新" } },
            { "SurveyToolOper.PickUpJbntbhtbOper", new[] { "提取基本农田图斑完成!", "要素代码=2099010100,地类编码=0101,座落单位代码=330102001001,基本农田图斑面积=40000" } },
            { "SurveyToolOper.GenerateMetaXMLOper", new[] { "METADATA.xml：行政区代码=330102001,", ",比例尺=I,行政区=2,村级调查区=3" } },
            { "SurveyToolOper.XZDW2DLTBOper", new[] { "缓冲完成！", "地类编码=1006,座落单位代码=330102001001,线状地物宽度=,mpArea=1440" } },
            { "SurveyToolOper.UpdateXhDlbm", new[] { "升级完成", "XHDLBM=203,地类编码=0702,地类名称=农村宅基地 | XHDLBM=031,地类编码=0301,地类名称=乔木林地" } },
            { "SurveyToolOper.BuffLyr2DLTBOper", new[] { "导入完成！", "地类编码=0103,座落单位代码=330102001001,mpArea=30000", "地类编码=0601,座落单位代码=,mpArea=40000" } },
            { "SurveyToolOper.DltbSingleAreaOper", new[] { "所选图斑相关字段值更新完毕!", "图斑面积=40000,扣除地类面积=3200,图斑地类面积=36800" } },
            { "EvaAttOper.UpdateFldValAuto", new[] { "图斑编号=3,耕地坡度级别=2 | 图斑编号=4,耕地坡度级别=4" } },
            { "LinePickOper.StartOper", new[] { "请选择栅格图像并设置其为正在编辑状态!" } },
            { "SurveyToolOper.WriteBHTBBHOper", new[] { "生成保护图斑编号完成!", "图斑编号=1,保护图斑编号=10001" } },
            { "SurveyToolOper.AutoLinkLinesOper", new[] { "线自动连接完成", "等高线 3条，长度 800,800,800：高程=12.5 | 高程=0 | 高程=40" } },
            { "SurveyToolOper.UpdateGLBsmOper", new[] { "属性统赋完成", "标识码=330102001300001,关联图斑标识码=330102002000004，330102001000003" } },
            { "SurveyToolOper.UpdateDltbAttOper", new[] { "属性统赋完成", "图斑编号=3,自然资源类型=,自然资源标识码= | 图斑编号=4,自然资源类型=SE,自然资源标识码=330102002500001" } },
            { "SurveyToolOper.UpdateDlbmOper3", new[] { "更新完成", "土地供应 项目名称=东坡牧场,地类编码=0401,地类名称=天然牧草地" } },
            { "SurveyToolOper.UpdateDlbmOper", new[] { "土地供应 项目名称=东坡牧场,地类编码=0401,地类名称=天然牧草地" } },
            { "SurveyToolOper.UpdateDlbmOper2", new[] { "土地供应 项目名称=东坡牧场,地类编码=0401,地类名称=天然牧草地" } },
            { "SurveyToolOper.SetSignCodeOper", new[] { "提示：统赋标识码完毕!", "临时用地 标识码=330102300000000001,项目名称=湖滨施工便道" } },
            { "SurveyToolOper.GetExAttOper", new[] { "提取完成", "标识码=330102001000002,XHDLBM=013,XHDLMC=旱地,XHDLMJ=36800 | 标识码=330102001000003,XHDLBM=203,XHDLMC=村庄,XHDLMJ=80000" } },
            { "XcRegSplitUnitOper.XcRegSplit", new[] { "狭缝区图斑 4个，面积 19600,19600,400,400" } },
            { "FHDMOper.SortFHDM(1)", new[] { "建立复合断面【1】组" } },
            { "FHDMOper.SortFHDM(2)", new[] { "2根据1平行化", "复合断面线：500000,3300350 500400,3300350 | 500000,3300353 500400,3300353" } },
            { "SurveyToolOper.OutPutVectorOper", new[] { "VCT配置的导出标记：行政区=1,行政区界线=1,村级调查区=1,地类图斑=1,线状地物=1,界址线=1,界址点=0,坡度图=1", "LANDUSE.vct：行政区,行政区界线,村级调查区,地类图斑,线状地物,界址线,坡度图\n" } },
            { "SurveyToolOper.SurveyNewPrj", new[] { "数据导入完成！", "外业变更范围 项目名称=样例变更,地类编码=0601 | 项目名称=样例变更,地类编码=0601\n土地供应 项目名称=东坡牧场,地类编码=0401,地类名称=天然牧草地" } },
            { "SurveyToolOper.ExtendAttByCondition", new[] { "扩展属性查看窗口列出的图斑（实体号:标识码）：2:330102001000002" } },
            { "SurveyToolOper.CreateTbdmOper", new[] { "已写入2个图斑的地名", "图斑编号=1,图斑地名=柳翠井 | 图斑编号=2,图斑地名= | 图斑编号=3,图斑地名= | 图斑编号=4,图斑地名=东坡" } },
            // 水田中50平方米的设施农用地缓冲成圆，叠加到地类图斑：从水田中挖出
            { "SurveyToolOper.LXDW2DLTBOper", new[] { "拷贝1个图元:零星地物->", "地类编码=0101,mpArea=39950.3", "地类编码=1202,mpArea=49.6" } },
            { "MapAttCheck.CheckFieldIsStd", new[] { "错误记录1条：地类图斑,2,330102001000002,有扣除地类系数的图斑缺扣除地类编码" } },
            { "MapAttCheck.CheckFieldIsStd2", new[] { "错误记录1条：地类图斑,2,,有扣除地类系数的图斑缺扣除地类编码" } },
            { "MapAttCheck.DataCheckInnerLryPropertyConsistency", new[] { "错误记录1条：地类图斑,,330102001000001|330102001000002,【权属单位代码】字段集（以|分割）的值【330102001001】（以|分割）对应的字段【权属性质】出现了【2】个值【10|30】" } },
            { "MapAttCheck.CheckGdpdjb", new[] { "错误记录1条：地类图斑,1,330102001000001,OID=[1]的图元的坡度级别应该为[2],而当前的坡度级别为[1]" } },
            // 临时用地压着3、4号图斑而关联图斑标识码为空：报缺少
            { "MapAttCoherenceCheck.CheckAttCoherence", new[] { "错误记录1条：临时用地,1,330102001300001,临时用地层关联图斑标识码填写错误，缺少‘330102002000004’" } },
            { "CompNdChgeApi.NdChgeByStep", new[] { "NdChgeByStep=True，地类图斑历史层 gdbp://", "_DltbHis：二调总面积,28,3.8,0,16,0 | D01,3.8,", "三调总面积,32,4,3.68,16,8" } },
        };

        /// <summary>
        /// Each job is keyed as "Part:Name" and wrapped in a one-element object array, as xUnit's
        /// MemberData expects. A key listed in the Access array or in any screen array is excluded,
        /// because the in-process tests cover those jobs.
        /// </summary>
        public static IEnumerable<object[]> Jobs(string strPart)
        {
            return JobList.GetAll().Where(j => j.Part == strPart).Select(j => j.Part + ":" + j.Name)
                .Where(s => !m_arrNeedAccess.Contains(s) && !m_arrScreensHelpersAndOperations.Contains(s) && !m_arrScreensAlterWindowsAndTools.Contains(s) && !m_arrScreensAreasAndExtraction.Contains(s)
                && !m_arrScreensLandCodeUpgrade.Concat(m_arrScreensAttributeFill).Concat(m_arrScreensBalanceAndSlitRegions).Concat(m_arrScreensMapToolsAndDialogs).Concat(m_arrScreensPanelsAndComparisons).Concat(m_arrScreensParameterDialogs).Concat(m_arrScreensClipsAndTables).Concat(m_arrScreensOverlayAnalysis).Concat(m_arrScreensImportsAndDictionaryChecks).Contains(s)).Select(s => new object[] { s });
        }

        /// <summary>
        /// 在新进程中、在新建的样例工作空间上试运行启动程序的一项功能，返回退出码与输出
        /// </summary>
        public static int Try(string strJob, out string strOutput)
        {
            // The folder name takes a GUID in N format (32 hex digits, no hyphens), so parallel or
            // repeated runs never share a workspace. The folder is not created here.
            return Try(strJob, Path.Combine(Path.GetTempPath(), "bridador_gdb_" + Guid.NewGuid().ToString("N")), out strOutput);
        }

        /// <summary>
        /// 在地理数据库文件夹strGdbDir中的工作空间上试运行（没有时启动程序新建样例工作空间）
        /// </summary>
        public static int Try(string strJob, string strGdbDir, out string strOutput)
        {
            // Bridador.exe is taken from the test's base directory and run through mono. Both the
            // path and the job name are quoted because they may contain spaces.
            ProcessStartInfo info = new ProcessStartInfo("mono", string.Format("\"{0}\" --try \"{1}\"", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bridador.exe"), strJob))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // The folder reaches the launcher only through this environment variable.
            info.EnvironmentVariables["BRIDADOR_GDB_DIR"] = strGdbDir;
            using (Process proc = Process.Start(info))
            {
                // 两路输出都在后台读，超时才生效
                System.Threading.Tasks.Task<string> output = proc.StandardOutput.ReadToEndAsync();
                System.Threading.Tasks.Task<string> err = proc.StandardError.ReadToEndAsync();
                // 120000 ms is two minutes. After that the child is killed and -1 is returned,
                // which the theory treats as a failure, with the timeout text as its message.
                if (!proc.WaitForExit(120000))
                {
                    proc.Kill();
                    strOutput = "超时未结束：" + strJob;
                    return -1;
                }
                // Standard output comes first, then standard error, so fragments are searched in
                // both.
                strOutput = output.Result + err.Result;
                return proc.ExitCode;
            }
        }

        [Theory]
        [MemberData(nameof(Jobs), "调查界面")]
        [MemberData(nameof(Jobs), "调查控件")]
        [MemberData(nameof(Jobs), "调查地图工具")]
        [MemberData(nameof(Jobs), "调查操作")]
        [MemberData(nameof(Jobs), "变更窗口")]
        [MemberData(nameof(Jobs), "变更工具")]
        [MemberData(nameof(Jobs), "变更操作")]
        [MemberData(nameof(Jobs), "变更项目")]
        public void JobRunsFromTheStart(string strJob)
        {
            string strOutput;
            // The whole output becomes the failure message when the exit code is not 0.
            Assert.True(Try(strJob, out strOutput) == 0, strOutput);
            string[] arrFragments;
            // Only survey-operation jobs are looked up, by name without the prefix. For example,
            // "调查操作:AttGLRepair.Execute" uses the key "AttGLRepair.Execute".
            if (strJob.StartsWith("调查操作:") && m_dicResults.TryGetValue(strJob.Substring("调查操作:".Length), out arrFragments))
            {
                foreach (string strFragment in arrFragments)
                {
                    // Each fragment must appear as a substring somewhere in the output; their
                    // order is not checked.
                    Assert.True(strOutput.Contains(strFragment), "缺少结果“" + strFragment + "”：" + strOutput);
                }
            }
        }

        /// <summary>
        /// 在由样例工作空间文本改出的工作空间上试运行（如同用户的数据中有一处差错）：edit按行所在段的首行与行本身给出新行，为null时删去该行
        /// </summary>
        public static int TryEdited(string strJob, Func<string, string, string> edit, out string strOutput)
        {
            // The edited folder already holds the built .hdf, so the launcher uses it instead of
            // creating the sample.
            return Try(strJob, EditedSample(edit), out strOutput);
        }

        /// <summary>
        /// 由样例工作空间文本按edit改出的工作空间（同TryEdited），返回其地理数据库文件夹
        /// </summary>
        public static string EditedSample(Func<string, string, string> edit)
        {
            // Unlike Try, this creates the folder, because the workspace is built here.
            string strDir = Path.Combine(Path.GetTempPath(), "bridador_gdb_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            // Lines before the first header are passed to edit with an empty section.
            string strSection = "";
            List<string> lstLines = new List<string>();
            foreach (string strLine in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample", "workspace.txt"), Encoding.UTF8))
            {
                // A line starting with "类|" or "表|" opens a section and is itself passed with
                // section equal to line. The edits use l != s to tell data rows from their header.
                if (strLine.StartsWith("类|") || strLine.StartsWith("表|"))
                {
                    strSection = strLine;
                }
                // edit may return text containing "\n". WriteAllLines writes it as is, so one
                // input line can become several.
                string strNew = edit(strSection, strLine);
                if (strNew != null)
                {
                    lstLines.Add(strNew);
                }
            }
            string strText = Path.Combine(strDir, "workspace.txt");
            File.WriteAllLines(strText, lstLines, Encoding.UTF8);
            // The edited text is turned into the 样例.hdf database in the same folder, and the
            // folder path is returned for Try.
            SampleWorkspace.Build(strText, Path.Combine(strDir, "样例.hdf"));
            return strDir;
        }

        [Fact]
        public void SelfOverlapRepairDropsTheLineEndThatDoublesBack()
        {
            // 样例加一条线状地物：东行200米后折回100米，末段与前段重叠；修复删去折回的末点，直线不动
            string strDir = EditedSample((s, l) => s.StartsWith("类|线状地物|") && l != s
                ? l + "\nLINESTRING(500100 3300300,500200 3300300,500300 3300300,500200 3300300)" + l.Substring(l.IndexOf('|')).Replace("|330102002100001|", "|330102002100002|") : l);
            string strOutput;
            // The job runs out of process on the edited folder. Afterwards the .hdf file is read
            // directly.
            Assert.True(Try("调查操作:RepairOper.DealSelfOverlayLine", strDir, out strOutput) == 0, strOutput);
            Assert.Contains("线状地物2条，修复自重叠1条", strOutput);
            // The .hdf is opened as an SQLite file to see the stored geometry.
            using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + Path.Combine(strDir, "样例.hdf")))
            {
                conn.Open();
                // The inner ORDER BY OID fixes the order in which group_concat joins the
                // geometries.
                System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand("SELECT group_concat(mpGeom, ' | ') FROM (SELECT mpGeom FROM 线状地物 ORDER BY OID)", conn);
                // The new line loses its last point, 500200, which doubled back over the middle
                // segment. The stored text carries Z coordinates of 0.
                Assert.Equal("LINESTRING Z (500400 3300020 0, 500400 3300380 0) | LINESTRING Z (500100 3300300 0, 500200 3300300 0, 500300 3300300 0)", cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void ControlAreaStepsTakeAMultiPartSheetPiece()
        {
            // 县域带一个海岛（图幅内省内的一块由两部分组成）：省级破幅面积的汇总取多部分破幅的标注点，各步做完
            const string strMain = "(500000 3300000,500800 3300000,500800 3300400,500000 3300400,500000 3300000)";
            const string strIsland = "(501000 3300000,501100 3300000,501100 3300100,501000 3300100,501000 3300000)";
            string strOutput;
            // && binds tighter than ||, so lines outside the three sections, and all header lines,
            // are kept unchanged. Polygons starting at the main corner, in either ring order,
            // become a two-part MULTIPOLYGON. Other rows that close a ring at 500000 3300400 get
            // the island square added as another ring.
            Assert.True(TryEdited("调查操作:CtrlAreaOper", (s, l) => !s.StartsWith("类|县域|") && !s.StartsWith("类|省级行政区|") && !s.StartsWith("类|政府接合图表|") || l == s ? l
                : l.StartsWith("POLYGON((500000 3300000,") ? l.Replace("POLYGON(" + strMain + ")", "MULTIPOLYGON((" + strMain + "),(" + strIsland + "))").Replace("POLYGON((500000 3300000,500000 3300400,500800 3300400,500800 3300000,500000 3300000))", "MULTIPOLYGON((" + strMain + "),(" + strIsland + "))")
                : l.Replace("500000 3300400))", "500000 3300400)," + strIsland + ")"), out strOutput) == 0, strOutput);
            Assert.Contains("CalSJPFMJ=True", strOutput);
            Assert.Contains("各步完成", strOutput);
        }

        [Fact]
        public void MonitoringAnalysisStopsWhenMonitoringParcelsLackJcbh()
        {
            // 监测图斑缺JCBH字段：第一步赋图斑编号失败，其后各步不做
            string strOutput;
            // Renaming the field in the monitoring layer's header still lets the job exit with 0;
            // the failure shows only in the printed step states.
            Assert.Equal(0, TryEdited("调查操作:AnalysisJctb.GetProcessItemInfoLst", (s, l) => l.StartsWith("类|监测图斑|") ? l.Replace("JCBH:", "监测编号:") : l, out strOutput));
            // The first step fails, and the next step keeps its Default state because it never
            // ran.
            Assert.Contains("添加字段且赋图斑编号:Fail; 地类图斑与监测图斑求交:Default", strOutput);
            Assert.Contains("更新监测图斑:Default", strOutput);
        }

        [Fact]
        public void TownExtractionFailsWithoutTownNamesInTheRegionIndex()
        {
            // 行政区索引表中没有乡级（9位）代码：提示缺少行政区字典数据，不提取
            string strOutput;
            // Only rows of the region index table whose first field is 9 characters long are
            // dropped. Every other table and section is kept.
            Assert.Equal(0, TryEdited("调查操作:PickUpTownOper.PickUpTownByVillage", (s, l) => s.StartsWith("表|BRIDADOR_REGIONINDEX|") && l.Split('|')[0].Length == 9 ? null : l, out strOutput));
            Assert.Contains("提示框：", strOutput);
            Assert.Contains("提取失败：", strOutput);
            Assert.DoesNotContain("行政区名称=", strOutput);
        }

        [Fact]
        public void DistrictBoundariesReportFailureWithoutDistricts()
        {
            // 行政区图层没有要素：提取弧段失败，原有行政区界线不动，提示生成失败而不是生成成功
            string strOutput;
            // The header of the region layer stays and all its feature rows are removed, so the
            // layer exists but is empty.
            Assert.Equal(0, TryEdited("调查操作:XzqjxOper.GenXzqjxByXzq", (s, l) => s.StartsWith("类|行政区|") && l != s ? null : l, out strOutput));
            Assert.Contains("提示框：：生成失败！", strOutput);
            Assert.DoesNotContain("生成成功", strOutput);
        }

        [Fact]
        public void VillageExtractionSumsEachDescriptionPieceApart()
        {
            // 柳翠井社区的图斑2另有描述说明：按座落单位代码与描述说明合并为两块，各得其图斑的面积，不是全村的面积
            string strOutput;
            // Field index 23 of parcel 2's row is set to 02, giving it a description that differs
            // from parcel 1 in the same village.
            Assert.Equal(0, TryEdited("调查操作:PickUpTownOperByDltb.PickUpVillageByDltb", (s, l) => s.StartsWith("类|地类图斑|") && l.Contains("|330102001000002|")
                ? string.Join("|", l.Split('|').Select((v, i) => i == 23 ? "02" : v)) : l, out strOutput));
            Assert.Contains("提取成功", strOutput);
            // Each piece carries 40000, from its own parcel.
            Assert.Contains("座落单位代码=330102001001,座落单位名称=柳翠井社区,图斑面积=40000,图斑地类面积=40000 | 座落单位代码=330102001001,座落单位名称=柳翠井社区,图斑面积=40000", strOutput);
            Assert.DoesNotContain("柳翠井社区,图斑面积=80000", strOutput);
        }

        [Fact]
        public void FarmlandExtractionKeepsOldParcelsWhenLandParcelsAreEmpty()
        {
            // 地类图斑没有图元：提示当前工程中没有地类图斑，不清空原有的永久基本农田图斑
            string strOutput;
            // Every parcel row is dropped and the header kept, so the layer exists with no
            // features.
            Assert.Equal(0, TryEdited("调查操作:PickUpJbntOper.PickUpJbntFromTb", (s, l) => s.StartsWith("类|地类图斑|") && s != l ? null : l, out strOutput));
            Assert.Contains("PickUpJbntFromTb=0", strOutput);
            // The old farmland parcel is still listed, with an empty location code and 80000.
            Assert.Contains("地类编码=0101,座落单位代码=,基本农田图斑面积=80000,基本农田面积=80000", strOutput);
        }

        [Fact]
        public void AnnotationStopsWithoutItsAnnotationClass()
        {
            // 工作空间中没有地类图斑注记类：提示其不存在，不生成
            string strOutput;
            // Only the annotation class's header line is removed.
            Assert.Equal(0, TryEdited("调查操作:AnnOper.CreateDltbAnnotation", (s, l) => l.StartsWith("类|地类图斑注记|") ? null : l, out strOutput));
            Assert.Contains("地类图斑注记不存在！", strOutput);
        }

        [Fact]
        public void LandRightsBoundariesStopWithoutTheZoneLayer()
        {
            // 工作空间中没有土地权属区：提示缺少该图层，不生成界线
            string strOutput;
            // The rights-zone section is removed with all its rows.
            Assert.Equal(0, TryEdited("调查操作:TdqscOper.GenTdqsqjxByTdqsq", (s, l) => s.StartsWith("类|土地权属区|") ? null : l, out strOutput));
            Assert.Contains("缺少【土地权属区】图层！", strOutput);
            Assert.Contains("土地权属区界线 0条", strOutput);
        }

        [Fact]
        public void ProtectedParcelNumberingTakesTwoBlocksOfOneNumber()
        {
            // 样例加一个保护片块，编号同为1：按编号1照常编号
            string strOutput;
            // A second protection block with the same number 1 is appended after the existing data
            // row.
            Assert.Equal(0, TryEdited("调查操作:SurveyToolOper.WriteBHTBBHOper", (s, l) => s.StartsWith("类|永久基本农田保护片块|") && l != s
                ? l + "\nPOLYGON((500300 3300000,500600 3300000,500600 3300200,500300 3300200,500300 3300000))|1" : l, out strOutput));
            Assert.Contains("图斑编号=1,保护图斑编号=10001", strOutput);
        }

        [Fact]
        public void WaterExtractionStartsAgainWhileASessionIsOpen()
        {
            // 提取一次后不换工具，再点一次水体提取：新的一次照常开始并提取；换工具结束它
            StartContext c = NewSample();
            StartJob job = JobList.GetAll().Single(j => j.Part == "调查操作" && j.Name == "WaterPickReal.StartOper");
            // The first run leaves its extraction session open, because the tool is not changed
            // between runs.
            job.Run(c);
            // The second run on the same context must still extract and report four parcels.
            Assert.Contains("提取后地类图斑 4 个", Convert.ToString(job.Run(c)));
            // Clearing the map's tool ends the session, which clears the static form reference.
            c.App.ActiveMapControl.SetBasTool(null);
            Assert.Null(Bridador.Survey.WaterPickReal.form_MsType);
        }

        [Fact]
        public void MissingParcelNumberFollowsTheHighestOfItsVillage()
        {
            // 2号图斑没有图斑编号：补赋为同一村（座落单位代码前12位）中最大编号加1
            string strOutput;
            // The number after parcel 2's 标识码 is emptied, leaving the other fields as they are.
            Assert.Equal(0, TryEdited("调查操作:SortNumberOper.DltbbhSortBF", (s, l) => l.Replace("|330102001000002|2|", "|330102001000002||"), out strOutput));
            // The village is the first 12 digits of the location code, 330102001001. Its highest
            // number is 1, so parcel 2 gets 2.
            Assert.Contains("座落单位代码=330102001001,图斑编号=1 | 座落单位代码=330102001001,图斑编号=2 |", strOutput);
        }

        [Fact]
        public void VectorOutputRunFromTheMainWindowWaitsForTheUserAndReadsTheChosenVct()
        {
            // 不试运行（如从主窗口运行）：输出窗口等用户回答。用户看了一会儿后改填行政区代码330105、年度2024，只汇交地类图斑，按“输出”；
            // 启动程序读回按所填代码与年度写出的VCT；窗口的导出标记写入程序的配置文件夹，配置文件夹的环境变量如运行之前
            StartContext c = NewSample();
            StartJob job = JobList.GetAll().Single(j => j.Part == "调查操作" && j.Name == "SurveyToolOper.OutPutVectorOper");
            string strResult = null;
            DateTime? timeShown = null;
            // The variable is read before the run so it can be compared after the window has
            // closed.
            string strFound = Environment.GetEnvironmentVariable("BRIDADOR_CONFIG");
            string strCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "VctConfig", "VCTCONV_DEFAULT.xml");
            KeepFile(strCfg, () =>
            {
                Answer(() => strResult = Convert.ToString(job.Run(c)), f =>
                {
                    Bridador.Survey.FormOutPutVector frm = f as Bridador.Survey.FormOutPutVector;
                    if (frm == null || frm.DialogResult == DialogResult.OK)
                    {
                        return null;
                    }
                    // The first call records when the window was first seen. Calls within two
                    // seconds return None and leave the window open.
                    timeShown = timeShown ?? DateTime.Now;
                    if (DateTime.Now - timeShown.Value < TimeSpan.FromSeconds(2))
                    {
                        return DialogResult.None;
                    }
                    foreach (string[] arrInput in new[] { new[] { "textEditXzqCode", "330105" }, new[] { "textEditYear", "2024" } })
                    {
                        // The DevExpress editor's inner TextBox takes the typed text. SelectAll
                        // makes typing replace the current value.
                        TextBox txt = Member<Control>(frm, arrInput[0]).Controls.OfType<TextBox>().First();
                        txt.SelectAll();
                        Type(txt, arrInput[1]);
                    }
                    // Only 地类图斑 is ticked, and every other row is unticked.
                    Member<System.Data.DataTable>(frm, "m_dt").Rows.Cast<System.Data.DataRow>().ToList().ForEach(r => r["选择"] = (string)r["图层名称"] == "地类图斑");
                    Click(Member<Control>(frm, "btnOutPut"));
                    return frm.DialogResult;
                });
                // Every element with an export attribute is listed as feature=flag. Only the
                // parcel layer is marked 1.
                Assert.Equal("行政区=0,行政区界线=0,村级调查区=0,地类图斑=1,线状地物=0,界址线=0,界址点=0,坡度图=0",
                    string.Join(",", System.Xml.Linq.XDocument.Load(strCfg).Descendants().Where(x => x.Attribute("export") != null).Select(x => x.Attribute("feature").Value + "=" + x.Attribute("export").Value)));
            });
            // Running the window must leave BRIDADOR_CONFIG as it was before, including when it
            // was unset.
            Assert.Equal(strFound, Environment.GetEnvironmentVariable("BRIDADOR_CONFIG"));
            // The output path is built from the typed code and year, not from the workspace's own
            // values.
            Assert.Contains(@"\330105\2024\I\矢量数据\LANDUSE.vct：地类图斑", strResult);
        }

        [Fact]
        public void AlterActionStopsAtTheLicenceCheck()
        {
            string strOutput;
            // The job stops at the licence check, yet the process still exits with 0; the refusal
            // is seen only in the output.
            Assert.Equal(0, Try("变更:赋标识码", out strOutput));
            Assert.Contains("变更数据管理未授权", strOutput);
        }
    }
}
