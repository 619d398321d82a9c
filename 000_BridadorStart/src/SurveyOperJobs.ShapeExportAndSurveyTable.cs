/*
 * Registers two survey-operation start jobs and sets up the thematic template database once at
 * start-up. The first job opens the index-map form through SurveyJobs.Create. The second exports
 * the parcel layer of the active map to Shape files grouped by one field, then reports which files
 * were written. EnsureSurveyTable rebuilds the template database whenever the bundled text is
 * newer, and only after that refreshes the system HDF file from it.
 */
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
        static partial void AddShapeExportAndSurveyTable(List<StartJob> lstJobs)
        {
            // 图幅接合表：打开接合图表生成窗口，用户选范围图层、比例尺与存放图层，确定后生成（SurveyJobs.AfterOk）
            lstJobs.Add(new StartJob("调查操作", "MapBreathOper.GenerateJhtb", c => SurveyJobs.Create(typeof(FrmCreateJHTB), c)));
            lstJobs.Add(new StartJob("调查操作", "SfclsOutput.Start", c =>
            {
                // 地类图斑按座落单位代码分组导出为Shape文件，文件名取自命名规则，输出到工作空间旁的新文件夹
                string strDir = Path.Combine(Path.GetDirectoryName(c.Workspace), "分组导出_" + DateTime.Now.ToString("yyyyMMddHHmmss"));
                SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(c.App.ActiveMapControl.ActiveMap, "地类图斑");
                string strErr = new SfclsOutput(sfcls, new List<string> { "座落单位代码" }, "DLTB_[座落单位代码]", strDir, "地类图斑").Start();
                // If the export created no folder, the list is empty instead of throwing, and
                // names are sorted for a stable report.
                string[] arrFile = Directory.Exists(strDir) ? Directory.GetFiles(strDir, "*.shp").Select(Path.GetFileName).OrderBy(s => s).ToArray() : new string[0];
                return (string.IsNullOrEmpty(strErr) ? "导出成功：" : strErr + "：") + string.Join(", ", arrFile);
            }));
        }

        /// <summary>
        /// 专题模板库SurveyTable（各图层的标准结构）如安装所做（启动程序在任何功能运行之前做一次）：由文本建成，挂在数据源（地理数据库文件夹）中，并放在框架配置文件夹下
        /// </summary>
        public static void EnsureSurveyTable()
        {
            string strHdf = BaseGlobalOper.bridadorGetCurSystemHdfFilePath();
            string strGdb = Path.Combine(Server.GdbDir, Path.GetFileName(strHdf));
            string strText = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample", "SurveyTable.txt");
            // 程序带来的结构文本比已建的库新时（程序更新后）如安装重建
            if (File.Exists(strGdb) && File.GetLastWriteTimeUtc(strGdb) < File.GetLastWriteTimeUtc(strText))
            {
                // Deleting the stale copy makes the existence check below rebuild it.
                File.Delete(strGdb);
            }
            if (!File.Exists(strGdb))
            {
                SampleWorkspace.Build(strText, strGdb);
            }
            // This runs after the rebuild, so the HDF is always copied from an up-to-date
            // database. It is overwritten when it is missing or older than the text.
            if (!File.Exists(strHdf) || File.GetLastWriteTimeUtc(strHdf) < File.GetLastWriteTimeUtc(strText))
            {
                File.Copy(strGdb, strHdf, true);
            }
        }
    }
}
