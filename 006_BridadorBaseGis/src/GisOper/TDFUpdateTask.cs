/*
 * Records each changed extent and layer as one tab-separated line in a task file under the main
 * configuration directory. Every call appends a line; nothing is ever rewritten or removed.
 */
using System;
using System.Globalization;
using System.IO;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseOper;

namespace Bridador.GisOper
{
    /// <summary>
    /// 瓦片数据更新任务：变更后需要重算的范围与图层，记入配置目录下的任务文件，由更新程序读取
    /// </summary>
    public static class TDFUpdateTask
    {
        public const string strTaskFile = "TDFUpdateTask.txt";

        /// <summary>
        /// 追加一个任务行：图层、范围(XMin,YMin,XMax,YMax)、时间，以Tab分隔；范围为空时不记
        /// </summary>
        public static bool AppendTask(Rect rc, string strLayer)
        {
            // Returns false and writes nothing for a null rectangle or an empty layer name.
            if (rc == null || string.IsNullOrEmpty(strLayer))
            {
                return false;
            }
            try
            {
                // "R" with the invariant culture gives round-trippable doubles with a '.' decimal,
                // so tabs and commas never appear inside the numbers. The timestamp is local time
                // with no zone.
                string strLine = string.Join("\t", strLayer, rc.XMin.ToString("R", CultureInfo.InvariantCulture), rc.YMin.ToString("R", CultureInfo.InvariantCulture),
                    rc.XMax.ToString("R", CultureInfo.InvariantCulture), rc.YMax.ToString("R", CultureInfo.InvariantCulture), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                // AppendAllText creates the file when it does not exist.
                File.AppendAllText(Path.Combine(BaseOperate.GetMainConfigPath(), strTaskFile), strLine + Environment.NewLine);
                return true;
            }
            catch (Exception ex)
            {
                // I/O failures are logged and reported as false instead of being thrown.
                DebugTool.yDebugStr("记录瓦片更新任务失败：" + ex.Message);
                return false;
            }
        }
    }
}
