using System.Collections.Generic;

namespace Bridador.Start
{
    /// <summary>
    /// 001、002统计部分的功能
    /// </summary>
    public static class StatJobs
    {
        public static void Add(List<StartJob> lstJobs)
        {
        }
    }
}
