/*
 * Builds land-use status statistics inside range layers: development parks, their jurisdiction,
 * the urban development boundary, the ecological red line, protected areas and coal-mining
 * subsidence land. Each public entry walks numbered layers listed in htData, opens the 地类图斑 layer
 * and its range layer for each number, and passes both to StatPewyDltb, closing them before the
 * next number. StatPewyDltb overlays parcels with the range in a temporary database, gives each
 * piece a share of its parcel's 图斑面积, writes the pieces and the range to the statistics database,
 * and then runs configured SQL. BalancePewyEllipse2 and SortValue serve the sharing step, and no
 * state outlives a call.
 */
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseStat;
using Bridador.BaseSurvey;
using Bridador.ServerDebugOper;
using Bridador.ToolOper;
using BridadorGeoSqlite3;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.SpatialRef;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;

namespace Bridador.Survey
{
    /// <summary>
    /// Keeps no fields: each method works only from its arguments and locals, so calls for
    /// different numbers or tables share nothing inside this class.
    /// </summary>
    public class StatBaseTblApi_LU
    {
        #region 4.14 国土部要求修改需要变更的土地利用统计方式
        /// <summary>
        /// 统计 开发园区范围 土地利用现状情况表[4.14增加表格]
        /// </summary>
        /// <param name="htData">统计图层MAP</param>
        /// <returns></returns>
        public bool StatKFYQxzDltb(StatPara statPara, string strTblName, Hashtable htData, StatInfor statinfor)
        {
            // Returns false before anything is opened when statPara, strTblName or htData is
            // missing; statinfor is accepted but not checked.
            if (statPara == null || string.IsNullOrEmpty(strTblName) || htData == null)
            {
                return false;
            }

            //获取最大图层数
            long dltbCnt = 0;
            long kfyqCnt = 0;
            long uMaxCnt = 0;
            string tblName = "";
            string strGhLay = "";

            // The pass count is the larger of the two counts written back by CommApi.GetMaxCount.
            // With a parcel count of 3 and a park count of 2 the loop runs for i = 1, 2, 3, and in
            // pass 3 the park key is still looked up.
            CommApi.GetMaxCount(htData, "地类图斑", ref dltbCnt);
            CommApi.GetMaxCount(htData, "开发园区", ref kfyqCnt);
            uMaxCnt = Math.Max(kfyqCnt, dltbCnt);

            // Keys are the kind name followed by the number, e.g. 地类图斑2 and 开发园区2 in the second
            // pass. CommApi.GetGhLays maps a key to the string given to Open, and an empty result
            // leaves that layer null for this pass.
            for (int i = 1; i <= uMaxCnt; i++)
            {
                SFeatureCls sfclsDltb = null;
                SFeatureCls sfclsKfyq = null;
                //地类图斑层
                tblName = string.Format("{0}{1}", "地类图斑", i);
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsDltb = new SFeatureCls();
                    sfclsDltb.Open(strGhLay);
                }

                //开发园区层
                tblName = string.Format("{0}{1}", "开发园区", i);
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsKfyq = new SFeatureCls();
                    sfclsKfyq.Open(strGhLay);
                }

                // If either layer is null for this number, StatPewyDltb stops at its own guard and
                // writes nothing. Its return value is ignored, so one number that yields nothing
                // does not stop the remaining ones.
                StatPewyDltb(statPara, strTblName,
                    sfclsDltb,
                    sfclsKfyq, "开发区范围土地利用现状", "开发园区", false);

                // Each pass closes and disposes the layers it opened before the next number is
                // tried, so at most two layers are open at once.
                if (sfclsDltb != null)
                {
                    sfclsDltb.Close();
                    sfclsDltb.Dispose();
                }

                if (sfclsKfyq != null)
                {
                    sfclsKfyq.Close();
                    sfclsKfyq.Dispose();
                }
            }
            // true here means only that the parameters were present, not that any number produced
            // statistics.
            return true;
        }

        /// <summary>
        /// 统计 开发园区管辖范围 土地利用现状情况表[4.14增加表格]
        /// </summary>
        /// <param name="htData">统计图层MAP</param>
        /// <returns></returns>
        public bool StatKFYQ_xz_GXFW_Dltb(StatPara statPara, string strTblName, Hashtable htData, StatInfor statinfor)
        {
            // Same guard and per-number flow as StatKFYQxzDltb; only the range kind and the names
            // of the written tables differ.
            if (statPara == null || string.IsNullOrEmpty(strTblName) || htData == null)
            {
                return false;
            }

            //获取最大图层数
            long dltbCnt = 0;
            long kfyqCnt = 0;
            long uMaxCnt = 0;
            string tblName = "";
            string strGhLay = "";

            CommApi.GetMaxCount(htData, "地类图斑", ref dltbCnt);
            // The range kind is 开发园区管辖范围, so keys such as 开发园区管辖范围1 are looked up in htData and
            // counted here.
            CommApi.GetMaxCount(htData, "开发园区管辖范围", ref kfyqCnt);
            uMaxCnt = Math.Max(kfyqCnt, dltbCnt);

            for (int i = 1; i <= uMaxCnt; i++)
            {
                SFeatureCls sfclsDltb = null;
                SFeatureCls sfclsKfyq = null;
                //地类图斑层
                tblName = string.Format("{0}{1}", "地类图斑", i);
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsDltb = new SFeatureCls();
                    sfclsDltb.Open(strGhLay);
                }

                //开发园区管辖范围层
                tblName = string.Format("{0}{1}", "开发园区管辖范围", i);
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsKfyq = new SFeatureCls();
                    sfclsKfyq.Open(strGhLay);
                }

                // Clipped pieces go to table 开发园区范围土地利用现状_管辖范围 and the range layer itself to table
                // 开发园区管辖范围. The false argument selects the union-and-balance path in StatPewyDltb.
                StatPewyDltb(statPara, strTblName,
                    sfclsDltb,
                    sfclsKfyq, "开发园区范围土地利用现状_管辖范围", "开发园区管辖范围", false);

                if (sfclsDltb != null)
                {
                    sfclsDltb.Close();
                    sfclsDltb.Dispose();
                }

                if (sfclsKfyq != null)
                {
                    sfclsKfyq.Close();
                    sfclsKfyq.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// 统计 城市开发边界范围 土地利用现状情况表[4.14增加表格]
        /// </summary>
        /// <param name="htData">统计图层MAP</param>
        /// <returns></returns>
        public bool StatCSKFBJxz_Dltb(StatPara statPara, string strTblName, Hashtable htData, StatInfor statinfor)
        {
            // Same guard and per-number flow as the two development-park methods, with 城市开发边界 as
            // the range kind.
            if (statPara == null || string.IsNullOrEmpty(strTblName) || htData == null)
            {
                return false;
            }

            //获取最大图层数
            long dltbCnt = 0;
            long kfyqCnt = 0;
            long uMaxCnt = 0;
            string tblName = "";
            string strGhLay = "";

            CommApi.GetMaxCount(htData, "地类图斑", ref dltbCnt);
            // Counts for 城市开发边界 are read into kfyqCnt; the loop bound is again the larger of this
            // count and the parcel count.
            CommApi.GetMaxCount(htData, "城市开发边界", ref kfyqCnt);
            uMaxCnt = Math.Max(kfyqCnt, dltbCnt);

            for (int i = 1; i <= uMaxCnt; i++)
            {
                SFeatureCls sfclsDltb = null;
                SFeatureCls sfclsKfyq = null;
                //地类图斑层
                tblName = string.Format("{0}{1}", "地类图斑", i);
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsDltb = new SFeatureCls();
                    sfclsDltb.Open(strGhLay);
                }

                //城市开发边界层
                tblName = string.Format("{0}{1}", "城市开发边界", i);
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsKfyq = new SFeatureCls();
                    sfclsKfyq.Open(strGhLay);
                }

                // Pieces are written as 城市开发边界内土地利用现状 and the range as 城市开发边界. With bRatio false,
                // parcel areas are balanced rather than scaled.
                StatPewyDltb(statPara, strTblName,
                    sfclsDltb,
                    sfclsKfyq, "城市开发边界内土地利用现状", "城市开发边界", false);

                if (sfclsDltb != null)
                {
                    sfclsDltb.Close();
                    sfclsDltb.Dispose();
                }

                if (sfclsKfyq != null)
                {
                    sfclsKfyq.Close();
                    sfclsKfyq.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// 统计 生态保护红线范围 土地利用现状情况表[4.14增加表格]
        /// </summary>
        /// <param name="htData">统计图层MAP</param>
        /// <returns></returns>
        public bool StatSTBHHXxz_Dltb(StatPara statPara, string strTblName, Hashtable htData, StatInfor statinfor)
        {
            if (statPara == null || string.IsNullOrEmpty(strTblName) || htData == null)
            {
                return false;
            }

            //获取最大图层数
            long dltbCnt = 0;
            long kfyqCnt = 0;
            long uMaxCnt = 0;
            string tblName = "";
            string strGhLay = "";

            CommApi.GetMaxCount(htData, "地类图斑", ref dltbCnt);
            // Range keys use 生态保护红线 followed by the number, and the loop bound is the larger of
            // this count and the parcel count.
            CommApi.GetMaxCount(htData, "生态保护红线", ref kfyqCnt);
            uMaxCnt = Math.Max(kfyqCnt, dltbCnt);

            for (int i = 1; i <= uMaxCnt; i++)
            {
                SFeatureCls sfclsDltb = null;
                SFeatureCls sfclsKfyq = null;
                //地类图斑层
                tblName = string.Format("{0}{1}", "地类图斑", i);
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsDltb = new SFeatureCls();
                    sfclsDltb.Open(strGhLay);
                }

                //生态保护红线层
                tblName = string.Format("{0}{1}", "生态保护红线", (i));
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsKfyq = new SFeatureCls();
                    sfclsKfyq.Open(strGhLay);
                }

                // The written tables are 生态保护红线内土地利用现状 for the pieces and 生态保护红线 for the range.
                StatPewyDltb(statPara, strTblName,
                    sfclsDltb,
                    sfclsKfyq, "生态保护红线内土地利用现状", "生态保护红线", false);

                if (sfclsDltb != null)
                {
                    sfclsDltb.Close();
                    sfclsDltb.Dispose();
                }

                if (sfclsKfyq != null)
                {
                    sfclsKfyq.Close();
                    sfclsKfyq.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// 统计 生态保护区类型范围 土地利用现状情况表[4.14增加表格]
        /// </summary>
        /// <param name="htData">统计图层MAP</param>
        /// <returns></returns>
        public bool StatZRBHQxz_Dltb(StatPara statPara, string strTblName, Hashtable htData, StatInfor statinfor)
        {
            if (statPara == null || string.IsNullOrEmpty(strTblName) || htData == null)
            {
                return false;
            }

            //获取最大图层数
            long dltbCnt = 0;
            long gjgyCnt = 0;
            long zrbhqCnt = 0;
            long slgyCnt = 0;
            long fjmsqCnt = 0;
            long dzgySlt = 0;
            long sjzr = 0;
            long wrfj = 0;
            long yysyd = 0;
            long scgl = 0;
            long qtlx = 0;
            long uMaxCnt = 0;
            string tblName = "";
            string strGhLay = "";

            // Counts are read for the parcel layer and ten protected-area kinds. The kind strings
            // here must match the keys built in the loop, e.g. 湿地公园 is counted into wrfj and
            // opened into sfclsWrfj.
            CommApi.GetMaxCount(htData, "地类图斑", ref dltbCnt);
            CommApi.GetMaxCount(htData, "国家公园", ref gjgyCnt);
            CommApi.GetMaxCount(htData, "自然保护区", ref zrbhqCnt);
            CommApi.GetMaxCount(htData, "森林公园", ref slgyCnt);
            CommApi.GetMaxCount(htData, "风景名胜区", ref fjmsqCnt);
            CommApi.GetMaxCount(htData, "地质公园", ref dzgySlt);
            CommApi.GetMaxCount(htData, "世界自然遗产保护区", ref sjzr);
            CommApi.GetMaxCount(htData, "湿地公园", ref wrfj);
            CommApi.GetMaxCount(htData, "饮用水水源地", ref yysyd);
            CommApi.GetMaxCount(htData, "水产种植资源保护区", ref scgl);
            CommApi.GetMaxCount(htData, "其他类型禁止开发区", ref qtlx);
            // uMaxCnt starts at 0 and ends as the largest of the ten range counts. For example,
            // 自然保护区 2 and 森林公园 4 with all others 0 give four passes.
            uMaxCnt = Math.Max(gjgyCnt, uMaxCnt);
            uMaxCnt = Math.Max(zrbhqCnt, uMaxCnt);
            uMaxCnt = Math.Max(slgyCnt, uMaxCnt);
            uMaxCnt = Math.Max(fjmsqCnt, uMaxCnt);
            uMaxCnt = Math.Max(dzgySlt, uMaxCnt);
            uMaxCnt = Math.Max(sjzr, uMaxCnt);
            uMaxCnt = Math.Max(wrfj, uMaxCnt);
            uMaxCnt = Math.Max(yysyd, uMaxCnt);
            uMaxCnt = Math.Max(scgl, uMaxCnt);
            uMaxCnt = Math.Max(qtlx, uMaxCnt);

            for (int i = 1; i <= uMaxCnt; i++)
            {
                // Any of the ten range layers may be missing for a given number, and then it stays
                // null. The close steps at the end of the pass test each one before closing it.
                SFeatureCls sfclsDltb = null;
                SFeatureCls sfclsKfyq = null;
                SFeatureCls sfclsZrbhq = null;
                SFeatureCls sfclsSlgy = null;
                SFeatureCls sfclsFjmsq = null;
                SFeatureCls sfclsDzgy = null;
                SFeatureCls sfclsSjzr = null;
                SFeatureCls sfclsWrfj = null;
                SFeatureCls sfclsYysyd = null;
                SFeatureCls sfclsScgl = null;
                SFeatureCls sfclsQtlx = null;
                //地类图斑层
                tblName = string.Format("{0}{1}", "地类图斑", i);
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsDltb = new SFeatureCls();
                    sfclsDltb.Open(strGhLay);
                }

                //国家公园
                tblName = string.Format("{0}{1}", "国家公园", (i));
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsKfyq = new SFeatureCls();
                    sfclsKfyq.Open(strGhLay);
                }

                tblName = string.Format("{0}{1}", "自然保护区", (i));
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsZrbhq = new SFeatureCls();
                    sfclsZrbhq.Open(strGhLay);
                }

                tblName = string.Format("{0}{1}", "森林公园", (i));
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsSlgy = new SFeatureCls();
                    sfclsSlgy.Open(strGhLay);
                }

                tblName = string.Format("{0}{1}", "风景名胜区", (i));
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsFjmsq = new SFeatureCls();
                    sfclsFjmsq.Open(strGhLay);
                }

                tblName = string.Format("{0}{1}", "地质公园", (i));
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsDzgy = new SFeatureCls();
                    sfclsDzgy.Open(strGhLay);
                }

                tblName = string.Format("{0}{1}", "世界自然遗产保护区", (i));
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsSjzr = new SFeatureCls();
                    sfclsSjzr.Open(strGhLay);
                }

                tblName = string.Format("{0}{1}", "湿地公园", (i));
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsWrfj = new SFeatureCls();
                    sfclsWrfj.Open(strGhLay);
                }

                tblName = string.Format("{0}{1}", "饮用水水源地", (i));
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsYysyd = new SFeatureCls();
                    sfclsYysyd.Open(strGhLay);
                }

                tblName = string.Format("{0}{1}", "水产种植资源保护区", (i));
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsScgl = new SFeatureCls();
                    sfclsScgl.Open(strGhLay);
                }
                //其他类型禁止开发区
                tblName = string.Format("{0}{1}", "其他类型禁止开发区", (i));
                strGhLay = CommApi.GetGhLays(htData, tblName);
                if (!string.IsNullOrEmpty(strGhLay))
                {
                    sfclsQtlx = new SFeatureCls();
                    sfclsQtlx.Open(strGhLay);
                }

                // tempDb is filled by bridadorOpenTempClsFromCls and released together with
                // clsTemp once the statistic for this number is done.
                DataBase tempDb = null;
                // The temporary class is modelled on the 自然保护区 layer, or on the first other
                // layer present when that one is absent for this number.
                SFeatureCls clsTemp = BaseClsOper.bridadorOpenTempClsFromCls(sfclsZrbhq ?? sfclsKfyq ?? sfclsSlgy ?? sfclsFjmsq ?? sfclsDzgy ?? sfclsSjzr ?? sfclsWrfj ?? sfclsYysyd ?? sfclsScgl ?? sfclsQtlx, ref tempDb) as SFeatureCls;
                // All range layers open for this number are copied into the one temporary class,
                // so the statistic sees every protected-area kind as a single combined range. Each
                // bridadorClsCopy call is made even when its source is null.
                if (clsTemp != null)
                {
                    //进行数据拷贝
                    BaseClsOper.bridadorClsCopy(clsTemp, sfclsKfyq, "", false, true);
                    BaseClsOper.bridadorClsCopy(clsTemp, sfclsZrbhq, "", false, true);
                    BaseClsOper.bridadorClsCopy(clsTemp, sfclsSlgy, "", false, true);
                    BaseClsOper.bridadorClsCopy(clsTemp, sfclsFjmsq, "", false, true);
                    BaseClsOper.bridadorClsCopy(clsTemp, sfclsDzgy, "", false, true);
                    BaseClsOper.bridadorClsCopy(clsTemp, sfclsSjzr, "", false, true);
                    BaseClsOper.bridadorClsCopy(clsTemp, sfclsWrfj, "", false, true);
                    BaseClsOper.bridadorClsCopy(clsTemp, sfclsYysyd, "", false, true);
                    BaseClsOper.bridadorClsCopy(clsTemp, sfclsScgl, "", false, true);
                    BaseClsOper.bridadorClsCopy(clsTemp, sfclsQtlx, "", false, true);
                    // The combined range is labelled 自然保护区 whatever kinds it came from. Pieces go
                    // to 自然保护区内土地利用现状 and the merged class to table 自然保护区.
                    StatPewyDltb(statPara, strTblName, sfclsDltb,
                        clsTemp, "自然保护区内土地利用现状", "自然保护区", false);
                }

                // Called on every pass, with clsTemp possibly null, to release the temporary class
                // and its database before the next number is tried.
                BaseClsOper.bridadorFreeTempCls(clsTemp, tempDb);

                if (sfclsDltb != null)
                {
                    sfclsDltb.Close();
                    sfclsDltb.Dispose();
                }

                if (sfclsKfyq != null)
                {
                    sfclsKfyq.Close();
                    sfclsKfyq.Dispose();
                }

                if (sfclsZrbhq != null)
                {
                    sfclsZrbhq.Close();
                    sfclsZrbhq.Dispose();
                }

                if (sfclsSlgy != null)
                {
                    sfclsSlgy.Close();
                    sfclsSlgy.Dispose();
                }

                if (sfclsFjmsq != null)
                {
                    sfclsFjmsq.Close();
                    sfclsFjmsq.Dispose();
                }

                if (sfclsDzgy != null)
                {
                    sfclsDzgy.Close();
                    sfclsDzgy.Dispose();
                }

                if (sfclsSjzr != null)
                {
                    sfclsSjzr.Close();
                    sfclsSjzr.Dispose();
                }
                if (sfclsWrfj != null)
                {
                    sfclsWrfj.Close();
                    sfclsWrfj.Dispose();
                }
                if (sfclsYysyd != null)
                {
                    sfclsYysyd.Close();
                    sfclsYysyd.Dispose();
                }
                if (sfclsScgl != null)
                {
                    sfclsScgl.Close();
                    sfclsScgl.Dispose();
                }
                if (sfclsQtlx != null)
                {
                    sfclsQtlx.Close();
                    sfclsQtlx.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// 统计 采煤塌陷地范围 土地利用现状情况表[4.14增加表格]
        /// </summary>
        /// <param name="htData">统计图层MAP</param>
        /// <returns></returns>
        public bool StatCMTXDxz_Dltb(StatPara statPara, string strTblName, Hashtable htData, StatInfor statinfor)
        {
            // Start and end messages go to BaseServerDebug, and the same channel reports each
            // number skipped for an empty layer or a failed temporary class or overlay.
            BaseServerDebug.yDebugStr("采煤塌陷地土地利用现状情况统计表 汇总基础表");

            if (statPara == null || string.IsNullOrEmpty(strTblName) || htData == null)
            {
                return false;
            }

            //获取最大图层数
            long dltbCnt = 0;
            long cmtxdCnt = 0;
            long jbntCnt = 0;
            long uMaxCnt = 0;
            string tblName = "";
            string strGhLay = "";
            // Becomes true once any pass gets a true result from StatPewyDltb. If every number is
            // skipped, this method returns false, unlike the other entries, which return true.
            bool success = false;


            CommApi.GetMaxCount(htData, "地类图斑", ref dltbCnt);
            CommApi.GetMaxCount(htData, "采煤塌陷地", ref cmtxdCnt);
            CommApi.GetMaxCount(htData, "永久基本农田图斑", ref jbntCnt);
            // The loop bound is the larger of the 采煤塌陷地 and 永久基本农田图斑 counts; counts of 2 and 3,
            // for example, give passes 1 to 3.
            uMaxCnt = Math.Max(cmtxdCnt, uMaxCnt);
            uMaxCnt = Math.Max(jbntCnt, uMaxCnt);

            for (int i = 1; i <= uMaxCnt; i++)
            {
                SFeatureCls sfclsDltb = null;
                SFeatureCls sfclsCmtxd = null;
                SFeatureCls sfclsNtt = null;
                DataBase tempDb = null;
                SFeatureCls destCls = null;

                // Every skip below uses continue inside try, so the finally block still frees the
                // overlay class and closes whatever layers were opened in that pass.
                try
                {
                    //地类图斑层
                    tblName = string.Format("{0}{1}", "地类图斑", i);
                    strGhLay = CommApi.GetGhLays(htData, tblName);
                    // Unlike the other entries, all three layers are required here. A missing key
                    // or an Open that returns false skips the whole number.
                    if (!string.IsNullOrEmpty(strGhLay))
                    {
                        sfclsDltb = new SFeatureCls();
                        if (!sfclsDltb.Open(strGhLay))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }

                    //采煤塌陷地
                    tblName = string.Format("{0}{1}", "采煤塌陷地", (i));
                    strGhLay = CommApi.GetGhLays(htData, tblName);
                    if (!string.IsNullOrEmpty(strGhLay))
                    {
                        sfclsCmtxd = new SFeatureCls();
                        if (!sfclsCmtxd.Open(strGhLay))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }

                    //永久基本农田
                    tblName = string.Format("{0}{1}", "永久基本农田图斑", (i));
                    strGhLay = CommApi.GetGhLays(htData, tblName);
                    if (!string.IsNullOrEmpty(strGhLay))
                    {
                        sfclsNtt = new SFeatureCls();
                        if (!sfclsNtt.Open(strGhLay))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }

                    // A layer with no features also skips the number after logging which kind was
                    // empty, because an empty layer leaves nothing to intersect or count.
                    if (sfclsDltb.Count == 0)
                    {
                        BaseServerDebug.yDebugStr(string.Format("[{0}]图层为空!", "地类图斑"));
                        continue;
                    }

                    if (sfclsCmtxd.Count == 0)
                    {
                        BaseServerDebug.yDebugStr(string.Format("[{0}]图层为空!", "采煤塌陷地"));
                        continue;
                    }
                    if (sfclsNtt.Count == 0)
                    {
                        BaseServerDebug.yDebugStr(string.Format("[{0}]图层为空!", "永久基本农田图斑"));
                        continue;
                    }
                    // The overlay output class is created from the parcel layer through
                    // bridadorOpenTempClsFromCls, which also sets tempDb; both are released in the
                    // finally block.
                    destCls = BaseClsOper.bridadorOpenTempClsFromCls(sfclsDltb, ref tempDb) as SFeatureCls;

                    if (destCls == null)
                    {
                        BaseServerDebug.yDebugStr("创建临时数据库失败!");
                        continue;
                    }

                    SPOverlayOption pOverlayOption = new SPOverlayOption();
                    // Intersect keeps only the part of the subsidence range that farmland
                    // covers. The range passed on is therefore the farmland part of the
                    // subsidence area.
                    pOverlayOption.OverlayType = OverlayType.OverlayIntersect;
                    pOverlayOption.AttOptType = OverlayAttOptType.OverlayAttFromAdd;
                    pOverlayOption.InfoOptType = OverlayInfoOptType.OverlayInfoFromKeep;

                    //叠加取交
                    SpatialAnalysis spatialAnalysis = new SpatialAnalysis();
                    // This intersection uses a tolerance of 0.0001, finer than the 0.001 that
                    // StatPewyDltb uses for its own overlay.
                    spatialAnalysis.Tolerance = 0.0001;
                    spatialAnalysis.ShowBar = false;

                    // When the overlay fails, the analysis and option objects are disposed here,
                    // because continue would skip the disposal that follows the call.
                    if (!spatialAnalysis.SP_OverLay(sfclsCmtxd, sfclsNtt, destCls, pOverlayOption))
                    {
                        BaseServerDebug.yDebugStr("采煤塌陷地叠加基本农田失败!");
                        spatialAnalysis.Dispose();
                        pOverlayOption.Dispose();
                        continue;
                    }
                    spatialAnalysis.Dispose();
                    pOverlayOption.Dispose();

                    // destCls is the range for the statistic. Pieces go to 采煤塌陷地内土地利用现状 and the
                    // range to table 采煤塌陷地.
                    if (StatPewyDltb(statPara, strTblName, sfclsDltb,
                        destCls, "采煤塌陷地内土地利用现状", "采煤塌陷地", false))
                    {
                        success = true;
                    }
                }
                finally
                {
                    //临时库释放
                    BaseClsOper.bridadorFreeTempCls(destCls, tempDb);

                    if (sfclsDltb != null)
                    {
                        sfclsDltb.Close();
                        sfclsDltb.Dispose();
                    }

                    if (sfclsCmtxd != null)
                    {
                        sfclsCmtxd.Close();
                        sfclsCmtxd.Dispose();
                    }

                    if (sfclsNtt != null)
                    {
                        sfclsNtt.Close();
                        sfclsNtt.Dispose();
                    }
                }
            }
            BaseServerDebug.yDebugStr("采煤塌陷地土地利用现状情况统计表 汇总基础表结束");

            // false means no number got as far as a successful StatPewyDltb call.
            return success;
        }
        #endregion

        #region 4.14国土部要求修改需要变更的土地利用统计方式处理函数
        /// <summary>
        /// 统计范围内的地类图斑面积并写入统计库
        /// </summary>
        /// <param name="statPara"></param>
        /// <param name="strTblName"></param>
        /// <param name="sfclsDltb"></param>
        /// <param name="sfclsPewy"></param>
        /// <param name="strClipedLyrName"></param>
        /// <param name="strLyrName"></param>
        /// <param name="bRatio"></param>
        /// <returns></returns>
        public static bool StatPewyDltb(StatPara statPara, string strTblName,
             SFeatureCls sfclsDltb, SFeatureCls sfclsPewy, string strClipedLyrName, string strLyrName, bool bRatio = false)
        {
            // Returns false with nothing created when the table name is blank or any layer or
            // statPara is missing. The entry methods depend on this when a range layer is absent
            // for a number.
            if (string.IsNullOrWhiteSpace(strTblName) || sfclsDltb == null || sfclsPewy == null ||
                statPara == null)
            {
                return false;
            }

            //处理分析图层
            int nSRefID = sfclsDltb.SrID;
            Fields fldListStat = sfclsDltb.Fields;
            //地域库
            DataBase dbDomain = sfclsDltb.GDataBase;

            //临时数据库
            DataBase tempDb = DataBase.OpenTempDB();
            SFeatureCls sfcls1 = null;
            int tmpLineCls = -1;//用于创建转换成面图层的ID
            DataBase projDb = null;
            SFeatureCls projCls = null;
            // A line range is turned into regions in a new class created in the range's own
            // database under a GUID name, and tmpLineCls keeps its ID so the class can be removed
            // at the end. A region range is used directly, and any other geometry type ends the
            // method with false.
            if (sfclsPewy.GeomType == GeomType.GeomLine)
            {
                sfcls1 = new SFeatureCls(sfclsPewy.GDataBase);
                tmpLineCls = sfcls1.Create(Guid.NewGuid().ToString(), MapGIS.GeoObjects.GeomType.GeomRegion, 0, sfclsPewy.SrID, null);
                //线转面
                BaseGeometryOper.bridadorLinTopo2RegCls(sfclsPewy, sfcls1, 1);
            }
            else if (sfclsPewy.GeomType == GeomType.GeomRegion)
            {
                sfcls1 = sfclsPewy;
            }
            else
            {
                return false;
            }

            // Each spatial reference is looked up in the database of its own layer. Reprojection
            // happens only when both are found and isSameSRef reports them different; if either is
            // missing, the range is used as it is.
            SRefData sRefData1 = sfclsDltb.GDataBase.SpatialRefMng.Get(nSRefID);
            SRefData sRefData2 = sfcls1.GDataBase.SpatialRefMng.Get(sfcls1.SrID);
            if (sRefData2 != null && sRefData1 != null &&
                !isSameSRef(sRefData2, sRefData1))
            {
                // ProjTrans changes sfcls1. For a region range, a temporary copy of sfclsPewy is
                // reprojected so the caller's layer stays as it is.
                if (tmpLineCls <= 0)
                {
                    projCls = BaseClsOper.bridadorOpenTempClsFromCls(sfclsPewy, ref projDb) as SFeatureCls;
                    if (projCls == null)
                    {
                        return false;
                    }
                    // The whole range is copied into projCls, and only that copy is reprojected
                    // below.
                    BaseClsOper.bridadorClsCopy(projCls, sfclsPewy, "", false, true);
                    sfcls1 = projCls;
                }
                // The target is the parcel layer's reference, so afterwards the range and the
                // parcels share coordinates for both the rectangle query and the overlay.
                sfcls1.ProjTrans(sRefData1);
            }

            //设置叠加选项
            SPOverlayOption option = new SPOverlayOption();
            // bRatio picks the overlay. Intersect keeps only pieces inside the range and scales
            // their areas by ratio. Union, which every entry in this class passes, keeps all
            // pieces so that the balancing step sees each whole parcel.
            if (bRatio)
            {
                option.OverlayType = OverlayType.OverlayIntersect;
            }
            else
            {
                option.OverlayType = OverlayType.OverlayUnion;
            }
            option.AttOptType = OverlayAttOptType.OverlayAttFromAdd;
            option.InfoOptType = OverlayInfoOptType.OverlayInfoFromKeep;
            SpatialAnalysis spatialAnalysis = new SpatialAnalysis();
            spatialAnalysis.Tolerance = 0.001; //修改容差为0.001
            spatialAnalysis.ShowBar = false;

            //创建一个数据 图层
            SFeatureCls sfcls = new SFeatureCls(tempDb);   //图斑数据
            SFeatureCls sfcls2 = new SFeatureCls(tempDb);  //范围数据
            string guid = Guid.NewGuid().ToString();

            // Src_ takes copies of parcels near the range and Out_ receives the overlay. If either
            // Create returns 0 or less, everything from the query to the database writes is
            // skipped, and the method still returns true.
            int nRes = sfcls.Create("Src_" + guid, sfclsDltb.GeomType, 0, nSRefID, fldListStat);
            int nPewy = sfcls2.Create("Out_" + guid, sfclsDltb.GeomType, 0, nSRefID, fldListStat);
            if (nRes > 0 && nPewy > 0)
            {
                // Parcels are picked by the range's bounding rectangle, not its outline, so some
                // selected parcels may lie outside the range itself; the overlay decides which
                // parts count.
                Rect rec = sfcls1.Range;
                QueryDef query = new QueryDef();
                query.CursorType = SetCursorType.curAutoTrans |
                                    SetCursorType.cursorRead |
                                    SetCursorType.cursorBuffered;
                query.SetRect(rec, SpaQueryMode.SpaIsIntersects);

                query.SubFields = sfclsDltb.Fields;

                //把图层需要计算的字段全部导入到新建图层中来
                sfcls.Fields = sfclsDltb.Fields;
                sfcls.SrID = sfclsDltb.SrID;


                //把矢量图层复制到临时图层中来
                int iMpAreaID = BaseFldOper.bridadorGetFieldNo(sfcls.Fields, "mpArea", false);
                int iDltbID = BaseFldOper.bridadorGetFieldNo(sfcls.Fields, "图斑面积", false);
                // dicNewEllipse maps a Src_ OID to its 图斑面积/mpArea ratio, and dicOldEllipse maps
                // it to its 图斑面积. In ratio mode, dicNewOid maps a staging record ID to its Out_
                // OID.
                Dictionary<long, double> dicNewEllipse = new Dictionary<long, double>();
                Dictionary<long, long> dicNewOid = new Dictionary<long, long>();
                Dictionary<long, double> dicOldEllipse = new Dictionary<long, double>();
                double newAreaRatio = 0;
                RecordSet mRecordSet = sfclsDltb.Select(query);

                if (mRecordSet != null)
                {
                    sfcls.BeginBatch(BatchType.batAutoTrans);
                    mRecordSet.MoveFirst();
                    long nNewTag = 0;
                    long nTbOid = 0;
                    object oFldVal = null;
                    double mpArea = 0.0;
                    double dArea = 0.0;
                    // Every record returned by the rectangle query is appended to Src_ in one
                    // batch, geometry and attributes together.
                    while (!mRecordSet.IsEOF)
                    {
                        Record tmp = mRecordSet.Att;
                        sfcls.Append(mRecordSet.Geometry, tmp, null);
                        mRecordSet.MoveNext();
                    }
                    sfcls.EndBatch();
                    mRecordSet.Dispose();
                    // A second pass over Src_ reads its own OIDs. These are the keys that overlay
                    // pieces reach later through their GIS_FID_Class1 value.
                    QueryDef qry1 = new QueryDef();
                    qry1.CursorType = SetCursorType.cursorRead | SetCursorType.cursorOptimized;
                    RecordSet rsSrc = sfcls.Select(qry1);
                    if (rsSrc != null)
                    {
                        rsSrc.MoveFirst();
                        while (!rsSrc.IsEOF)
                        {
                            mpArea = 0.0;
                            nTbOid = rsSrc.CurrentID;
                            Record recSrc = rsSrc.Att;
                            //获取mpArea字段值
                            oFldVal = recSrc.get_FldVal(iMpAreaID);
                            // A null mpArea leaves mpArea at 0, which gives ratio 1 below.
                            if (oFldVal != null)
                            {
                                mpArea = Convert.ToDouble(oFldVal);
                            }
                            //获取图斑面积值
                            oFldVal = recSrc.get_FldVal(iDltbID);
                            if (oFldVal != null)
                            {
                                dArea = Convert.ToDouble(oFldVal);
                            }
                            // A zero mpArea gives ratio 1 and avoids division by zero. Otherwise,
                            // for example, 图斑面积 1000 and mpArea 1250 give 0.8.
                            if (mpArea == 0)
                            {
                                newAreaRatio = 1;
                            }
                            else
                            {
                                newAreaRatio = dArea / mpArea;
                            }
                            // Only the first value per OID is kept, so a repeated OID in the
                            // cursor cannot throw on Add.
                            if (!dicNewEllipse.ContainsKey(nTbOid))
                            {
                                dicNewEllipse.Add(nTbOid, newAreaRatio);
                            }
                            if (!dicOldEllipse.ContainsKey(nTbOid))
                            {
                                dicOldEllipse.Add(nTbOid, dArea);
                            }

                            rsSrc.MoveNext();
                        }
                        sfcls.EndBatch();
                        rsSrc.Dispose();
                    }

                    //叠加
                    spatialAnalysis.SP_OverLay(sfcls, sfcls1, sfcls2, option);

                    #region 开启比率模式
                    // By this point Out_ holds the result of overlaying Src_ with the range. Each
                    // piece carries the GIS_FID_Class1 and GIS_FID_Class2 fields that the code
                    // below reads.
                    if (bRatio)
                    {
                        // Ratio mode first builds edited copies of the Out_ attribute records in
                        // an object class, cls1, and then writes them back to Out_ in a second
                        // pass.
                        ObjectCls cls1 = new ObjectCls(tempDb);
                        int n = cls1.Create(Guid.NewGuid().ToString(), 0, 0, sfcls2.Fields);
                        QueryDef qryRatio = new QueryDef();
                        qryRatio.CursorType = SetCursorType.cursorRead | SetCursorType.cursorOptimized;
                        RecordSet rs = sfcls2.Select(qryRatio);
                        // Indexes are read again from Out_ because the earlier ones belong to
                        // Src_.
                        iMpAreaID = BaseFldOper.bridadorGetFieldNo(sfcls2.Fields, "mpArea", false);
                        iDltbID = BaseFldOper.bridadorGetFieldNo(sfcls2.Fields, "图斑面积", false);
                        int field_Fid = BaseFldOper.bridadorGetFieldNo(sfcls2.Fields, "GIS_FID_Class1", false);
                        if (rs != null)
                        {
                            cls1.BeginBatch(BatchType.batAutoTrans);
                            rs.MoveFirst();
                            while (!rs.IsEOF)
                            {
                                dArea = 0.0;
                                long oldoid = rs.CurrentID;
                                Record rsrc = rs.Att;
                                oFldVal = rsrc.get_FldVal(field_Fid);//取原图斑的GIS_FID_Class1
                                if (oFldVal != null)
                                {
                                    nTbOid = Convert.ToInt64(oFldVal);
                                }

                                oFldVal = rsrc.get_FldVal(iMpAreaID);
                                if (oFldVal != null)
                                {
                                    dArea = Convert.ToDouble(oFldVal);
                                }
                                // A piece whose parcel OID is not in dicNewEllipse gets ratio 0
                                // from TryGetValue, and so an area of 0.
                                dicNewEllipse.TryGetValue(nTbOid, out newAreaRatio);

                                // Each piece's 图斑面积 becomes its mpArea times its parcel's ratio,
                                // kept to two decimals. A piece of 500 from a parcel with ratio
                                // 0.8 gets 400.00.
                                mpArea = BaseMathOper.KeepPoint(dArea * newAreaRatio, 2);
                                rsrc.set_FldVal(iDltbID, mpArea);
                                nNewTag = cls1.Append(null, rsrc, null);
                                // The staging ID returned by Append is mapped to the piece's Out_
                                // OID so that the copy-back can find the record to update.
                                dicNewOid.Add(nNewTag, oldoid);
                                rs.MoveNext();
                            }
                            cls1.EndBatch();
                            rs.Dispose();
                            // The copy-back reuses qryRatio on cls1 and updates each Out_ record
                            // through its mapped OID. IDs without a mapping, or whose mapped OID
                            // is 0 or less, are skipped.
                            RecordSet rs2 = cls1.Select(qryRatio);
                            long oldNewid = 0;
                            if (rs2 != null)
                            {
                                sfcls2.BeginBatch(BatchType.batReadOnly);
                                for (bool b = rs2.MoveFirst(); b && !rs2.IsBOF && !rs2.IsEOF; b = rs2.MoveNext())
                                {
                                    oldNewid = rs2.CurrentID;
                                    Record rsrc = rs2.Att;
                                    if (!dicNewOid.ContainsKey(oldNewid))
                                    {
                                        continue;
                                    }
                                    oFldVal = dicNewOid[oldNewid];
                                    if (oFldVal == null)
                                    {
                                        continue;
                                    }
                                    long.TryParse(oFldVal.ToString(), out nTbOid);
                                    if (nTbOid <= 0)
                                    {
                                        continue;
                                    }
                                    sfcls2.UpdateAtt(nTbOid, rsrc);
                                }
                                rs2.Dispose();
                            }
                            sfcls2.EndBatch();
                        }
                    }
                    else
                    {
                        // Union mode gives each piece a fresh ellipsoid area and balances the
                        // pieces of each parcel so that they add up to the parcel's 图斑面积. It then
                        // drops pieces whose GIS_FID_Class2 is negative.
                        double oldEllipse = 0;
                        // bridadorAppendFld reports success with an index of at least 0. The index
                        // is then looked up again by name before it is used.
                        int iEllipseId = BaseFldOper.bridadorAppendFld(sfcls2, "新椭球面积", FieldType.fldDOUBLE);
                        if (iEllipseId > -1)
                        {
                            iEllipseId = BaseFldOper.bridadorGetFieldNo(sfcls2, "新椭球面积", false);
                            // BridadorCalcEllipseArea fills 新椭球面积 for the Out_ pieces. The values
                            // are then read back into dicNewEllipse2, keyed by Out_ OID, and
                            // records whose field reads as null are left out.
                            ExCuteTool.BridadorCalcEllipseArea(sfcls2, "", "新椭球面积");
                            Dictionary<long, double> dicNewEllipse2 = new Dictionary<long, double>();
                            QueryDef qryEllipse = new QueryDef();
                            qryEllipse.CursorType = SetCursorType.cursorRead | SetCursorType.cursorOptimized;
                            RecordSet rs = sfcls2.Select(qryEllipse);
                            Record rsrc = null;
                            if (rs != null)
                            {
                                for (bool b = rs.MoveFirst(); b && !rs.IsBOF && !rs.IsEOF; b = rs.MoveNext())
                                {
                                    oldEllipse = 0;
                                    rsrc = rs.Att;
                                    oFldVal = rsrc.GetFldToStr(iEllipseId);
                                    if (oFldVal == null)
                                    {
                                        continue;
                                    }
                                    double.TryParse(oFldVal.ToString(), out oldEllipse);
                                    dicNewEllipse2.Add(rs.CurrentID, oldEllipse);
                                }
                                rs.Dispose();
                            }
                            qryEllipse.Dispose();
                            // Pieces are grouped by GIS_FID_Class1, the Src_ OID of their parcel,
                            // and each group is measured against that parcel's 图斑面积 in
                            // dicOldEllipse. The balanced values are written into each piece's
                            // 图斑面积.
                            BalancePewyEllipse2(sfcls2,
                                dicNewEllipse2,
                                "GIS_FID_Class1",
                                dicOldEllipse,
                                "图斑面积");

                            // Deletion comes after balancing, so each parcel is balanced over all
                            // its pieces before those with a negative GIS_FID_Class2 are removed;
                            // the kept pieces retain their balanced areas.
                            List<long> dleteOid = BaseClsOper.bridadorGetOidsByExp(sfcls2, "GIS_FID_Class2 <0");
                            foreach (long tt in dleteOid)
                            {
                                sfcls2.Delete(tt);
                            }
                        }
                    }
                    FrmDltbArea.RefreshArea(sfcls2);
                    #endregion

                    //汇总结果写回统计库
                    StatDbType dbType = statPara.StatDbType;
                    string filterCols = null;
                    // The pieces class is written to table strClipedLyrName in the branch for the
                    // database type, and any other StatDbType writes nothing. Each branch drops
                    // the table first so that the export recreates it with Out_'s current fields.
                    if (dbType == StatDbType.Sqlite3)//sqlite用
                    {
                        string strsql = "";
                        //删除表 acc库存储名称(临时表，处理图层 中间过渡表)。
                        strsql = string.Format("drop table  {0}", strClipedLyrName);
                        CommApi.ExecuteSQL(statPara.DbConnectionDes, strsql);
                        GeoSqlite3Ex ex = new GeoSqlite3Ex(statPara.DbConnectionDes as SQLiteConnection);
                        // The configured SQL runs only if the export reports success.
                        if (ex.ToGeoSqlite4(sfcls2, strClipedLyrName, null, filterCols))
                        {
                            //相交后果 叠加后缺少数据
                            strsql = CommApi.ReadStatSql(statPara.StrMainPath, statPara.StrSubject,
                                strClipedLyrName, statPara.StatDbType, "_secondfun_");

                            // ReadStatSql supplies the SQL stored for this subject and pieces
                            // table under the _secondfun_ key. Blank SQL means there is nothing
                            // more to run.
                            if (!string.IsNullOrWhiteSpace(strsql))
                            {
                                // Table names gain statPara.StrblPrefix by plain text replacement.
                                // With prefix P_ and strTblName T1, every T1 in the SQL becomes
                                // P_T1, and every BaseCode becomes P_BaseCode.
                                string newTableName = statPara.StrblPrefix + strTblName;
                                strsql = strsql.Replace(strTblName, newTableName);
                                strsql = strsql.Replace("BaseCode", statPara.StrblPrefix + "BaseCode");
                                CommApi.ExecuteSQL(statPara.DbConnectionDes, strsql);
                            }
                        }
                    }
                    else if (dbType == StatDbType.SqlServer)
                    {
                        //删除表 acc库存储名称(临时表，处理图层 中间过渡表)。
                        string strsql = "";
                        // Bulk insertion uses its own OleDb connection opened from
                        // StrConnectionDes, while the drop and create statements go through
                        // DbConnectionDes. The OleDb connection is closed after the insert.
                        OleDbConnection dbconn = new OleDbConnection(statPara.StrConnectionDes);
                        dbconn.Open();
                        InsertDataTableSqlBulkCopy copyTool = new InsertDataTableSqlBulkCopy(dbconn);
                        // Out_ is turned into a DataTable named after the target table. Its
                        // columns drive the CREATE TABLE text from GetCreatTableSql, and
                        // InsertTableData inserts its rows.
                        DataTable tabDlg = BaseClsOper.bridadorClsToDataTable(
                             sfcls2, null, null);
                        tabDlg.TableName = strClipedLyrName;
                        strsql = string.Format("drop table {0}", strClipedLyrName);
                        CommApi.ExecuteSQL(statPara.DbConnectionDes, strsql);
                        strsql = copyTool.InsertTool.GetCreatTableSql(tabDlg, strClipedLyrName);
                        CommApi.ExecuteSQL(statPara.DbConnectionDes, strsql);
                        copyTool.InsertTableData(tabDlg, strClipedLyrName);

                        if (dbconn != null)
                        {
                            dbconn.Close();
                        }
                        //相交后果 叠加后缺少数据
                        strsql = CommApi.ReadStatSql(statPara.StrMainPath, statPara.StrSubject,
                            strClipedLyrName, statPara.StatDbType, "_secondfun_");

                        if (!string.IsNullOrWhiteSpace(strsql))
                        {
                            // Same prefix replacement and execution as in the SQLite branch.
                            string newTableName = statPara.StrblPrefix + strTblName;
                            strsql = strsql.Replace(strTblName, newTableName);
                            strsql = strsql.Replace("BaseCode", statPara.StrblPrefix + "BaseCode");
                            CommApi.ExecuteSQL(statPara.DbConnectionDes, strsql);
                        }
                    }
                    else if (dbType == StatDbType.Oracle)
                    {
                        //删除表 acc库存储名称(临时表，处理图层 中间过渡表)。
                        string strsql = "";
                        // Oracle follows the SQL Server steps, with InsertDataTableOracle in place
                        // of the bulk copy tool.
                        OleDbConnection dbconn = new OleDbConnection(statPara.StrConnectionDes);
                        dbconn.Open();
                        InsertDataTableOracle copyTool = new InsertDataTableOracle(dbconn);
                        DataTable tabDlg = BaseClsOper.bridadorClsToDataTable(
                             sfcls2, null, null);
                        tabDlg.TableName = strClipedLyrName;
                        strsql = string.Format("drop table {0}", strClipedLyrName);
                        CommApi.ExecuteSQL(statPara.DbConnectionDes, strsql);
                        strsql = copyTool.InsertTool.GetCreatTableSql(tabDlg, strClipedLyrName);
                        CommApi.ExecuteSQL(statPara.DbConnectionDes, strsql);
                        copyTool.InsertTableData(tabDlg, strClipedLyrName);

                        if (dbconn != null)
                        {
                            dbconn.Close();
                        }
                        //相交后果 叠加后缺少数据
                        strsql = CommApi.ReadStatSql(statPara.StrMainPath, statPara.StrSubject,
                            strClipedLyrName, statPara.StatDbType, "_secondfun_");

                        if (!string.IsNullOrWhiteSpace(strsql))
                        {
                            string newTableName = statPara.StrblPrefix + strTblName;
                            strsql = strsql.Replace(strTblName, newTableName);
                            strsql = strsql.Replace("BaseCode", statPara.StrblPrefix + "BaseCode");
                            CommApi.ExecuteSQL(statPara.DbConnectionDes, strsql);
                        }
                    }

                    //删除表 acc库存储名称(临时表，处理图层 中间过渡表)。
                    if (dbType == StatDbType.Sqlite3)//sqlite用
                    {
                        // The range is then written as table strLyrName with the same per-database
                        // steps. It is sfclsPewy as the caller passed it, not the converted or
                        // reprojected copy used for the overlay, and no stat SQL runs after it.
                        string strsql = "";
                        //删除表 acc库存储名称(临时表，处理图层 中间过渡表)。
                        strsql = string.Format("drop table  {0}", strLyrName);
                        CommApi.ExecuteSQL(statPara.DbConnectionDes, strsql);
                        GeoSqlite3Ex ex = new GeoSqlite3Ex(statPara.DbConnectionDes as SQLiteConnection);
                        ex.ToGeoSqlite4(sfclsPewy, strLyrName, null, null);
                    }
                    else if (dbType == StatDbType.SqlServer)
                    {
                        //删除表 acc库存储名称(临时表，处理图层 中间过渡表)。
                        string strsql = "";
                        // SQL Server and Oracle write the range by the same DataTable route used
                        // for the pieces above.
                        OleDbConnection dbconn = new OleDbConnection(statPara.StrConnectionDes);
                        dbconn.Open();
                        InsertDataTableSqlBulkCopy copyTool = new InsertDataTableSqlBulkCopy(dbconn);
                        DataTable tabDlg = BaseClsOper.bridadorClsToDataTable(
                             sfclsPewy, null, null);
                        tabDlg.TableName = strLyrName;
                        strsql = string.Format("drop table {0}", strLyrName);
                        CommApi.ExecuteSQL(statPara.DbConnectionDes, strsql);
                        strsql = copyTool.InsertTool.GetCreatTableSql(tabDlg, strLyrName);
                        CommApi.ExecuteSQL(statPara.DbConnectionDes, strsql);
                        copyTool.InsertTableData(tabDlg, strLyrName);

                        if (dbconn != null)
                        {
                            dbconn.Close();
                        }
                    }
                    else if (dbType == StatDbType.Oracle)
                    {
                        //删除表 acc库存储名称(临时表，处理图层 中间过渡表)。
                        string strsql = "";
                        OleDbConnection dbconn = new OleDbConnection(statPara.StrConnectionDes);
                        dbconn.Open();
                        InsertDataTableOracle copyTool = new InsertDataTableOracle(dbconn);
                        DataTable tabDlg = BaseClsOper.bridadorClsToDataTable(
                             sfclsPewy, null, null);
                        tabDlg.TableName = strLyrName;
                        strsql = string.Format("drop table {0}", strLyrName);
                        CommApi.ExecuteSQL(statPara.DbConnectionDes, strsql);
                        strsql = copyTool.InsertTool.GetCreatTableSql(tabDlg, strLyrName);
                        CommApi.ExecuteSQL(statPara.DbConnectionDes, strsql);
                        copyTool.InsertTableData(tabDlg, strLyrName);

                        if (dbconn != null)
                        {
                            dbconn.Close();
                        }
                    }
                }

                //释放并删除临时数据
                query.Dispose();
                // Src_ and Out_ are closed and disposed before tempDb, the database that holds
                // them, is freed.
                sfcls.Close();
                sfcls.Dispose();
                sfcls2.Close();
                sfcls2.Dispose();
                //释放临时数据库
                DataBase.FreeTempDB(tempDb);
            }
            option.Dispose();
            spatialAnalysis.Dispose();

            // A positive tmpLineCls means a region class was added to the range's database for a
            // line range; that class is closed and removed from there by its ID.
            if (tmpLineCls > 0)
            {
                sfcls1.Close();
                sfcls1.Dispose();
                SFeatureCls.Remove(sfclsPewy.GDataBase, tmpLineCls);
            }
            // projCls is set only for a reprojected region range, and it is released together with
            // its own temporary database.
            if (projCls != null)
            {
                BaseClsOper.bridadorFreeTempCls(projCls, projDb);
            }
            return true;
        }

        /// <summary>
        /// 判断两个图层对应的坐标系是否相同（只考虑大地坐标参数是否相同）
        /// </summary>
        /// <param name="ref1"></param>
        /// <param name="ref2"></param>
        /// <returns>true表示相同</returns>
        private static bool isSameSRef(SRefData ref1, SRefData ref2)
        {
            //未设置坐标系，返回false
            if (ref1 == null || ref2 == null)
            {
                // A missing reference counts as different, which makes the caller reproject.
                return false;
            }

            // Zone, zone type, longitude and SRS name must all match, but only one of the
            // geographic or projected system names has to. Equal GCSName with different PCSName
            // still counts as the same.
            if (ref1.Zone == ref2.Zone &&
                ref1.ZoneType == ref2.ZoneType &&
                (ref1.GCSName == ref2.GCSName || ref1.PCSName == ref2.PCSName) &&
                ref1.Lon == ref2.Lon &&
                ref1.SRSName == ref2.SRSName)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 平衡图斑面积
        /// </summary>
        /// <returns></returns>
        private static bool BalancePewyEllipse2(SFeatureCls sfcls, Dictionary<long, double> dicNewEllipse, string strBalanceOidFld,
                                                Dictionary<long, double> dicOldEllipse, string strBalanceEllipseFld)
        {
            // Returns false without edits if any argument is missing. dicNewEllipse maps a piece
            // OID to its ellipsoid area, and dicOldEllipse maps a strBalanceOidFld value to the
            // total that its pieces must reach.
            if (sfcls == null || dicNewEllipse == null ||
                string.IsNullOrWhiteSpace(strBalanceOidFld) ||
                string.IsNullOrWhiteSpace(strBalanceEllipseFld) ||
                dicOldEllipse == null)
            {
                return false;
            }
            //获取图斑关联字段（GIS_FID_Class1），以及图斑面积
            //作循环处理。先计算单个图斑的新椭球面积，以及旧椭球面积，然后二者做减法，得到余额
            //1.余额为正数，以0.01为依次给图斑新椭球面积加值
            //2.余额为负数，以0.01为一次给图斑新椭球面积减值，如果图斑椭球面积小于0.01，减值无效
            //建立一个存储图位关联字段：椭球面积的字典，用于存储计算获得的椭球面积值


            #region 以ID的大小排序读取

            QueryDef qDlg = new QueryDef();
            // Pieces are read in ascending OID order and grouped by their strBalanceOidFld value.
            qDlg.OrderField = "OID";
            qDlg.CursorType = SetCursorType.cursorRead | SetCursorType.cursorOptimized;
            RecordSet rsDlg = sfcls.Select(qDlg);

            //图斑关联原图斑所在的字段
            int iNewBalance = BaseFldOper.bridadorGetFieldNo(sfcls, strBalanceOidFld, false);
            //图斑面积所在的字段
            int iNewArea = BaseFldOper.bridadorGetFieldNo(sfcls, strBalanceEllipseFld, false);
            // Both fields must exist, or nothing is changed.
            if (iNewBalance < 0 || iNewArea < 0)
            {
                return false;
            }
            object obj = null;
            Record recDlg = null;
            long oid = 0;
            Dictionary<long, List<long>> dicNewOid = new Dictionary<long, List<long>>();
            if (rsDlg != null)
            {
                for (bool b = rsDlg.MoveFirst(); b && !rsDlg.IsBOF && !rsDlg.IsEOF; b = rsDlg.MoveNext())
                {
                    oid = 0;
                    recDlg = rsDlg.Att;
                    obj = recDlg.GetFldToStr(iNewBalance);
                    if (obj == null)
                    {
                        continue;
                    }
                    // A value that does not parse leaves oid at 0 and joins group 0. Negative
                    // values are skipped, so those pieces are never balanced or rewritten.
                    long.TryParse(obj.ToString(), out oid);
                    if (oid < 0)
                    {
                        continue;
                    }
                    // Pieces that share a parent OID collect in one list; for example, parent 7
                    // split into pieces 21, 22 and 23 gives 7 → [21, 22, 23].
                    if (dicNewOid.ContainsKey(oid))
                    {
                        List<long> lstOid = dicNewOid[oid];
                        lstOid.Add(rsDlg.CurrentID);
                        dicNewOid[oid] = lstOid;
                    }
                    else
                    {
                        List<long> lstOid = new List<long>();
                        lstOid.Add(rsDlg.CurrentID);
                        dicNewOid.Add(oid, lstOid);
                    }
                }
                rsDlg.Detach();
                rsDlg.Dispose();
            }
            qDlg.Dispose();
            #endregion

            #region 以每个集合进行平衡计算
            // 0.01 is the area adjustment step, and 0.001 is the tolerance under which a remaining
            // gap counts as closed.
            double dbNewArea, dbOldArea, balance, balance2;

            dbNewArea = 0;
            dbOldArea = 0;
            balance = 0.0;
            balance = 0.01;
            balance2 = 0.001;
            long oidCount, tdCount, iTempOid, cycleCount, modCount;
            oid = 0;
            tdCount = 0;
            iTempOid = 0;
            oidCount = dicNewOid.Count;
            cycleCount = 0;
            modCount = 0;
            double _newArea = 0;
            double tbArea = 0;
            List<long> tempList = new List<long>(); //临时存储调整过椭球面积的图斑Oid
            Dictionary<long, double> dicNew = new Dictionary<long, double>();   //存储具有关联编码的图斑的所有图斑Oid与椭球面积
            // lstkeys fixes the group order once, so groups are processed in the order their
            // parent IDs were first met.
            List<long> lstkeys = new List<long>(dicNewOid.Keys);
            //遍历每一个图斑
            for (int i = 0; i < oidCount; i++)
            {
                dicNew.Clear();
                tdCount = 0;
                _newArea = 0;
                //新椭球面积
                oid = lstkeys[i];
                List<long> lstTdOid = dicNewOid[oid];
                if (lstTdOid != null)
                {
                    tdCount = lstTdOid.Count;
                    for (int j = 0; j < tdCount; j++)
                    {
                        iTempOid = 0;
                        iTempOid = lstTdOid[j];
                        // Indexing dicNewEllipse requires every grouped piece to have a value
                        // there; a missing piece raises KeyNotFoundException.
                        _newArea += dicNewEllipse[iTempOid];
                        //添加该图位的图斑oid、图斑面积，可以用于后续实现按照面积比例分配平衡值
                        dicNew.Add(iTempOid, dicNewEllipse[iTempOid]);
                        //需要记录具有该图位关联编码的所有图斑
                        if (!tempList.Contains(iTempOid))
                        {
                            // Every grouped piece enters tempList, including pieces of groups
                            // already in balance. Each one's area field is therefore later
                            // replaced by its new ellipsoid area, whether or not it was adjusted.
                            tempList.Add(iTempOid);
                        }

                    }
                }
                //旧椭球面积
                dbOldArea += dicOldEllipse[oid];
                // The gap is the parent's target minus the sum of its pieces, rounded to 2
                // decimals. For example, a target of 100.00 with pieces 60.004 and 39.96 gives
                // 100.00 − 99.964 = 0.036, which rounds to 0.04.
                dbNewArea += _newArea;//dbNewArea新椭球面积总和，dbOldArea原椭球面积总和
                _newArea = dicOldEllipse[oid] - _newArea;
                _newArea = Math.Round(_newArea, 2);
                // A gap under 0.001 leaves the group as it is.
                if (Math.Abs(_newArea) < balance2)
                {
                    continue;
                }
                // Pieces are ordered by area, largest first, so the extra steps of an uneven split
                // go to the largest pieces.
                SortValue(ref dicNew);

                //余额为正数，取值设置为正数0.01
                if (_newArea >= 0)
                {
                    // The step takes the sign of the gap: +0.01 to add area, −0.01 to take it
                    // away.
                    balance = 0.01;
                }
                else
                {
                    balance = 0 - 0.01;
                }

                int totalNum = dicNew.Count;//res的总个数
                if (totalNum <= 0)
                {
                    continue;
                }
                // cycleCount is the number of 0.01 steps in the gap, split evenly over the pieces.
                // A gap of 0.05 over 3 pieces gives 5 steps, modCount 1 and left 2, so the two
                // largest get 0.02 and the third 0.01. In the 0.04 example, both pieces get 0.02:
                // 60.02 and 39.98.
                cycleCount = (long)Math.Round(Math.Abs(_newArea) / Math.Abs(balance));

                modCount = cycleCount / totalNum;//一次性补充每个面积

                //不整除时候，余下的个数
                long left = cycleCount % totalNum;
                // keyslist holds the area-sorted order from SortValue, so index r walks from the
                // largest piece down.
                List<long> keyslist = new List<long>(dicNew.Keys);
                bool overSize = false;
                for (int r = 0; r < totalNum; r++)
                {
                    oid = keyslist[r];
                    tbArea = dicNew[oid];

                    // The first left pieces take one extra step. After each change the gap shrinks
                    // by what was applied, and the loop ends early once the gap is below 0.001.
                    if (r < left)
                    {
                        //小于余数，面积增加模数+1
                        tbArea += (modCount + 1) * balance;
                        tbArea = Math.Round(tbArea, 2);
                        // A piece that would fall under 0.01 is not changed. The even split stops
                        // there and hands the rest to the one-step mode below, while earlier
                        // pieces keep what they received.
                        if (tbArea < Math.Abs(balance))
                        {
                            //这里的逻辑是：负数的时候，如果这一次减完后，变为负数或者为0了，终止平衡
                            overSize = true;
                            break;
                        }
                        //获得的椭球面积赋值到每一个图斑对应的椭球面积中
                        dicNewEllipse[oid] = tbArea;

                        //更新余额平衡值
                        _newArea -= (modCount + 1) * balance;
                        if (Math.Abs(_newArea) < balance2)
                        {
                            break;
                        }
                    }
                    //余数已分配完，增加值等于模数
                    else
                    {
                        tbArea += (modCount) * balance;
                        tbArea = Math.Round(tbArea, 2);
                        if (tbArea < Math.Abs(balance))
                        {
                            overSize = true;
                            break;
                        }
                        //获得的椭球面积赋值到每一个图斑对应的椭球面积中
                        dicNewEllipse[oid] = tbArea;

                        _newArea -= (modCount) * balance;
                        if (Math.Abs(_newArea) < balance2)
                        {
                            break;
                        }
                    }
                }

                // One-step mode adds a single step to each piece above 0.01, pass after pass,
                // until the gap is below 0.001 or a pass changes nothing, as when every piece is
                // at or below 0.01.
                if (overSize)
                {
                    //最后一次
                    while (true)
                    {
                        // IsMax marks that the gap closed during this pass, and changed tells
                        // whether any piece moved; together they end the outer loop.
                        bool IsMax = false;
                        bool changed = false;

                        for (int r = 0; r < totalNum; r++)
                        {
                            oid = keyslist[r];

                            //使用dicNewEllipse中已部分分配的值作为新椭球面积的处理数据源
                            // In the first round too, values continue from dicNewEllipse, so the
                            // partial changes of the even split are kept, matching the gap.
                            tbArea = dicNewEllipse[oid];
                            // Once the gap closes partway through a pass, IsMax makes the rest of
                            // that pass leave pieces untouched.
                            if (tbArea <= Math.Abs(balance) || IsMax)
                            {
                                dicNewEllipse[oid] = tbArea;
                                continue;
                            }
                            //收敛模式下，每次只调整一个取值单位
                            tbArea += balance;
                            tbArea = Math.Round(tbArea, 2);
                            dicNewEllipse[oid] = tbArea;
                            changed = true;
                            _newArea -= balance;
                            if (Math.Abs(_newArea) < balance2)
                            {
                                IsMax = true;
                            }
                        }
                        if (Math.Abs(_newArea) < balance2 || !changed)
                        {
                            break;
                        }
                    }
                }
            }
            #endregion

            #region 根据OID与新椭球面积字典生成UpdateBuffer，并计算修改值.
            // Only pieces in tempList are rewritten, through one update buffer on the
            // strBalanceEllipseFld column, with their values from dicNewEllipse.
            bool refflag = true;
            iTempOid = tempList.Count;
            if (iTempOid > 0)
            {
                QueryDef qDlgUp = new QueryDef();
                qDlgUp.OrderField = "OID";
                //可以有效避免编辑图层中有相关实例导致无法更新图层数据问题
                qDlgUp.CursorType = SetCursorType.cursorUpdatable | SetCursorType.cursorForwardOnly;
                RecordSet recTdUp = sfcls.Select(qDlgUp);
                if (recTdUp != null)
                {
                    // A negative cursor count returns false before any write.
                    if (recTdUp.Count < 0)
                    {
                        return false;
                    }

                    long tmpOid = 0;
                    // The buffer covers a single column, the area field index cast to short as
                    // BatUpdateAtt takes it.
                    short[] bhIndex = new short[1];
                    bhIndex[0] = (short)iNewArea;
                    UpdateBuffer dlgBuClick = sfcls.BatUpdateAtt(bhIndex);
                    recTdUp.MoveFirst();
                    while (!recTdUp.IsEOF)
                    {
                        tmpOid = recTdUp.CurrentID;
                        if (tmpOid >= 0 && tempList.Contains(tmpOid))
                        {
                            object[] objBm = new object[1];
                            objBm[0] = dicNewEllipse[tmpOid];
                            dlgBuClick.AddRow(recTdUp.CurrentID, objBm);
                        }

                        recTdUp.MoveNext();
                    }
                    // FlushBuff applies all buffered rows at once, and its result is kept in
                    // refflag.
                    refflag = dlgBuClick.FlushBuff();
                    dlgBuClick.Dispose();
                    recTdUp.Dispose();
                }

                qDlgUp.Dispose();
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 字典降序排列
        /// </summary>
        /// <param name="dic"></param>
        public static void SortValue(ref Dictionary<long, double> dic)
        {
            // A null or empty dictionary is left as it is.
            if (dic == null) return;
            int iCount = dic.Count;
            if (iCount <= 0)
            {
                return;
            }
            // Keys and values are copied out in matching order. Array.Sort(values, keys) sorts
            // both by value ascending, and the two reversals make the order descending: {5:1.2,
            // 8:3.4, 9:2.0} becomes keys 8, 9, 5.
            long[] keys = new long[iCount];
            double[] values = new double[iCount];
            dic.Keys.CopyTo(keys, 0);
            dic.Values.CopyTo(values, 0);

            //根据values数组再反过来排序keys数组
            Array.Sort(values, keys);
            //颠倒数组，成倒序
            Array.Reverse(values);
            Array.Reverse(keys);
            // The dictionary is refilled in that order, and callers read the ranking from its
            // Keys. Pieces with equal values have no fixed order between them, because Array.Sort
            // is not stable.
            dic.Clear();
            for (int i = 0; i < iCount; i++)
            {
                dic.Add(keys[i], values[i]);
            }
        }
        #endregion
    }
}
