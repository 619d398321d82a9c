using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridador.BaseGisOper;
using Bridador.Survey;
using MapGIS.GeoDataBase;
using MapGIS.UI.Controls;

namespace Bridador.Start
{
    public static partial class SurveyOperJobs
    {
        static partial void AddF(List<StartJob> lstJobs)
        {
            // 图幅接合表：行政区范围内的1:10000（G）图幅生成到新类（结构取自专题模板库的JHTB），接口3另在村级调查区内按1:5000（H）细分
            AddJhtb(lstJobs, "MapBreathOper.GenerateJhtb(1)", (c, strOut) => new MapBreathOper().GenerateJhtb(SfclsB(c, "行政区"), "G", strOut));
            AddJhtb(lstJobs, "MapBreathOper.GenerateJhtb(2)", (c, strOut) => new MapBreathOper().GenerateJhtb(SfclsB(c, "行政区").URL, "G", strOut));
            AddJhtb(lstJobs, "MapBreathOper.GenerateJhtb(3)", (c, strOut) => new MapBreathOper().GenerateJhtb(SfclsB(c, "行政区").URL, "G", strOut,
                new Dictionary<string, string> { { "H", SfclsB(c, "村级调查区").URL } }));
            lstJobs.Add(new StartJob("调查操作", "SfclsOutput.Start", c =>
            {
                // 地类图斑按座落单位代码分组导出为Shape文件，文件名取自命名规则，输出到工作空间旁的新文件夹
                string strDir = Path.Combine(Path.GetDirectoryName(c.Workspace), "分组导出_" + DateTime.Now.ToString("yyyyMMddHHmmss"));
                SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, "地类图斑");
                string strErr = new SfclsOutput(sfcls, new List<string> { "座落单位代码" }, "DLTB_[座落单位代码]", strDir, "地类图斑").Start();
                string[] arrFile = Directory.Exists(strDir) ? Directory.GetFiles(strDir, "*.shp").Select(Path.GetFileName).OrderBy(s => s).ToArray() : new string[0];
                return (string.IsNullOrEmpty(strErr) ? "导出成功：" : strErr + "：") + string.Join(", ", arrFile);
            }));
        }

        private static void AddJhtb(List<StartJob> lstJobs, string strName, Func<StartContext, string, bool> generate)
        {
            lstJobs.Add(new StartJob("调查操作", strName, c =>
            {
                string strOut = SfclsB(c, "行政区").URL.Replace("/行政区", "/生成接合图表");
                bool bOk = generate(c, strOut);
                SFeatureCls sfcls = GDBURLHelp.OpenXCls(strOut) as SFeatureCls;
                return "生成" + (bOk ? "成功：" : "失败：") + (sfcls == null ? "" : ReadFlds(sfcls, "图幅号", "比例尺", "图幅面积"));
            }));
        }

        /// <summary>
        /// 专题模板库SurveyTable（各图层的标准结构）如安装所做（启动程序在任何功能运行之前做一次）：由文本建成，挂在数据源（地理数据库文件夹）中，并放在框架配置文件夹下
        /// </summary>
        public static void EnsureSurveyTable()
        {
            string strHdf = BaseGlobalOper.bridadorGetCurSystemHdfFilePath();
            string strGdb = Path.Combine(Server.GdbDir, Path.GetFileName(strHdf));
            if (!File.Exists(strGdb))
            {
                SampleWorkspace.Build(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample", "SurveyTable.txt"), strGdb);
            }
            if (!File.Exists(strHdf))
            {
                File.Copy(strGdb, strHdf);
            }
        }
    }
}
