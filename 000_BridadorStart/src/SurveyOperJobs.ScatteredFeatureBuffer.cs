/*
 * Captures everything written to Trace while the scattered-feature job runs, then reports those
 * lines along with field values read back from the parcel layer. Both callbacks share the writer
 * and listener, so the first must run before the second.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Bridador.Start
{
    public static partial class SurveyOperJobs
    {
        static partial void AddScatteredFeatureBuffer(List<StartJob> lstJobs)
        {
            // 零星地物缓冲：结果叠加到地类图斑，读回其运行中的调试跟踪（按面积拷入缓冲的零星地物个数、缺少的字段）与地类图斑
            StringWriter sw = null;
            System.Diagnostics.TextWriterTraceListener listener = null;
            Wrap(lstJobs, "SurveyToolOper.LXDW2DLTBOper", c =>
            {
                sw = new StringWriter();
                listener = new System.Diagnostics.TextWriterTraceListener(sw);
                System.Diagnostics.Trace.Listeners.Add(listener);
            }, c =>
            {
                // Flush first so buffered trace text reaches the writer before it is read.
                listener.Flush();
                // Removing the listener keeps later jobs' traces out of this writer.
                System.Diagnostics.Trace.Listeners.Remove(listener);
                // Lines are trimmed, blank ones dropped, and the rest joined with " | ".
                return "零星地物缓冲的跟踪：" + string.Join(" | ", sw.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
                    + "\n地类图斑 " + ReadFlds(Bridador.BaseGisOper.BaseGlobalOper.bridadorMapCurGetSfcls("地类图斑"), "地类编码", "mpArea");
            });
        }
    }
}
