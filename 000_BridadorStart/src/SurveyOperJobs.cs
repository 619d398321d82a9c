/*
 * Collects the survey-operation start jobs. Add calls each partial group in a fixed order, so jobs
 * appear in the list in that order.
 */
using System.Collections.Generic;

namespace Bridador.Start
{
    /// <summary>
    /// 003中不以窗体、工具或“…Oper”入口出现的操作类：各自按其代码的要求创建并调用入口
    /// </summary>
    public static partial class SurveyOperJobs
    {
        /// <summary>
        /// A group declared without an implementing declaration is a no-op call under C# partial
        /// method rules, so Add still runs through the rest.
        /// </summary>
        public static void Add(List<StartJob> lstJobs)
        {
            AddRepairAndAssign(lstJobs);
            AddLayerOpsAndVct(lstJobs);
            AddTownExtraction(lstJobs);
            AddSheetMapsAndLandUseStats(lstJobs);
            AddDrawToolsAndNewProject(lstJobs);
            AddShapeExportAndSurveyTable(lstJobs);
            AddOleDbAndImagePick(lstJobs);
            AddHostListedEntries(lstJobs);
            AddScatteredFeatureBuffer(lstJobs);
            AddExtendAttQuery(lstJobs);
            AddAreaAssignAndControl(lstJobs);
        }

        static partial void AddRepairAndAssign(List<StartJob> lstJobs);

        static partial void AddLayerOpsAndVct(List<StartJob> lstJobs);

        static partial void AddTownExtraction(List<StartJob> lstJobs);

        static partial void AddSheetMapsAndLandUseStats(List<StartJob> lstJobs);

        static partial void AddDrawToolsAndNewProject(List<StartJob> lstJobs);

        static partial void AddShapeExportAndSurveyTable(List<StartJob> lstJobs);

        static partial void AddOleDbAndImagePick(List<StartJob> lstJobs);
        static partial void AddHostListedEntries(List<StartJob> lstJobs);

        static partial void AddScatteredFeatureBuffer(List<StartJob> lstJobs);

        static partial void AddExtendAttQuery(List<StartJob> lstJobs);

        static partial void AddAreaAssignAndControl(List<StartJob> lstJobs);
    }
}
