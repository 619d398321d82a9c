/*
 * Decides whether an edit that deletes vector features may go ahead. The older check allows every
 * deletion. The newer one passes small deletions at once and otherwise reads two limits from the
 * BDC_CONFIG table of the office database: a percentage of the layer total and an absolute count.
 * It falls back to defaults when these cannot be read, and it logs and refuses the deletion when
 * either limit is reached.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.UI.Controls;
using Bridador.BaseOper;
using MapGIS.GeoMap;
using Bridador.GisOper;
using Bridador.AutoCadOutProcess;
using MapGIS.GISControl;
using System.Data;
using System.Data.OleDb;
using Bridador.JxEdit;
using Bridador.BaseSurvey;
using DevExpress.XtraGrid;
using DevExpress.XtraEditors;
using MapGIS.PluginEngine;
namespace Bridador.SurveyAlter
{
    public class DelBaseOper
    {
        /// <summary>
        /// 老版-3.6之前使用该函数，始终允许删除
        /// </summary>
        /// <param name="lDelTotalCount"></param>
        /// <returns></returns>
        public static bool CheckDelVecOIDCount(long lDelTotalCount)
        {
            return true;
        }

        /// <summary>
        /// 矢量删除图元阈值新函数
        /// </summary>
        /// <param name="lDelTotalCount"></param>
        /// <param name="lTotalCount"></param>
        /// <returns></returns>
        public static bool CheckDelVecOIDCountEx(long lDelTotalCount, long lTotalCount)
        {
            DebugTool.yDebugStrTime("【矢量删除图元阈值】->CheckDelVecOIDCount");

            //----优化增加当删除数量低于100时---2015-12-04--
            if (lDelTotalCount < 100)
                return true;
            // Defaults used when the table, row or value is missing or invalid are 30 percent of
            // the total and 1000 features.
            int gnWarnCunt = 30;
            int gnVecWarnCunt = 1000;
            // Any failure while opening or querying the configuration is swallowed, so the
            // defaults, or any values already read, are used.
            try
            {
                string sBDC_CONFIG = AlterCommonOper.GetOfficeConnStr();
                CBaseOleDb pBaseOleDb = new CBaseOleDb("BDC_CONFIG", sBDC_CONFIG);

                if (pBaseOleDb != null && pBaseOleDb.IsExitTab("BDC_CONFIG"))
                {
                    //2015-01-30增加 判断保护
                    DataRow[] drNum;
                    drNum = pBaseOleDb.GetDataRow("select 参数值 from BDC_CONFIG where 参数描述='图元删除阈值'");
                    if (drNum != null && drNum.Length > 0)
                    {
                        // Percent signs are trimmed so that a value stored as "25%" parses as 25,
                        // and only a result from 1 to 99 replaces the default.
                        string strNum = string.Format("{0}", drNum[0][0]).Trim('%');
                        if (!string.IsNullOrWhiteSpace(strNum))
                        {
                            //判断有效性
                            int nNum = 0;
                            if (int.TryParse(strNum, out nNum))
                            {
                                if (nNum > 0 && nNum < 100)
                                {
                                    gnWarnCunt = nNum;
                                }
                            }

                        }

                    }

                    //--2015-12-09增加 矢量删除图元阈值！--
                    drNum = pBaseOleDb.GetDataRow("select 参数值 from BDC_CONFIG where 参数描述='矢量图元删除阈值'");
                    if (drNum != null && drNum.Length > 0)
                    {
                        string strNum = string.Format("{0}", drNum[0][0]);
                        if (!string.IsNullOrWhiteSpace(strNum))
                        {
                            //判断有效性
                            int nNum = 0;
                            if (int.TryParse(strNum, out nNum))
                            {
                                // The absolute limit takes any integer that parses, with no range
                                // check.
                                gnVecWarnCunt = nNum;
                            }

                        }

                    }

                    pBaseOleDb.Close();
                }
            }
            catch
            {
            }

            //--按占总量的百分比预警-
            DebugTool.yDebugStrTime(string.Format("当前设定的【矢量删除图元阈值】百分比为：{0}%", gnWarnCunt));
            // Integer arithmetic truncates: with 5000 features and 30 percent the limit is 1500,
            // and with a total of 0 the limit is 0, so every deletion that reaches this point is
            // refused.
            long lmax_percent = (lTotalCount * gnWarnCunt) / 100;
            // Either limit alone blocks: deleting 1200 of 5000 stays under 1500 but exceeds the
            // default 1000, so the method returns false.
            if (lDelTotalCount >= lmax_percent || lDelTotalCount > gnVecWarnCunt)
            {
                DebugTool.yDebugStrTime("变更操作导致的删除矢量图元超过设定的阈值,已禁止此操作！");
                BridadorLog.AppendLog("删除数据", "", "变更操作导致的删除矢量图元超过设定的阈值,已禁止此操作！请及时进行相关备份处理！");
                return false;
            }

            return true;
        }
    }
}
