using System.Collections.Generic;

namespace Bridador.Start
{
    /// <summary>
    /// 003中不以窗体、工具或“…Oper”入口出现的操作类：各自按其代码的要求创建并调用入口
    /// </summary>
    public static partial class SurveyOperJobs
    {
        public static void Add(List<StartJob> lstJobs)
        {
            AddA(lstJobs);
            AddB(lstJobs);
            AddC(lstJobs);
            AddD(lstJobs);
            AddE(lstJobs);
            AddF(lstJobs);
            AddR(lstJobs);
            AddG(lstJobs);
            AddLX(lstJobs);
            AddH(lstJobs);
            AddI(lstJobs);
        }

        static partial void AddA(List<StartJob> lstJobs);

        static partial void AddB(List<StartJob> lstJobs);

        static partial void AddC(List<StartJob> lstJobs);

        static partial void AddD(List<StartJob> lstJobs);

        static partial void AddE(List<StartJob> lstJobs);

        static partial void AddF(List<StartJob> lstJobs);

        static partial void AddR(List<StartJob> lstJobs);
        static partial void AddG(List<StartJob> lstJobs);

        static partial void AddLX(List<StartJob> lstJobs);

        static partial void AddH(List<StartJob> lstJobs);

        static partial void AddI(List<StartJob> lstJobs);
    }
}
