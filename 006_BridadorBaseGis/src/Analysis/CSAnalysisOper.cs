/*
 * Computes land-use area statistics inside clip regions and stores them in a new SQLite database
 * under the history directory. AnalysisStat_MultRect recreates RangeStat.db and creates RANGEDLTB.
 * ClipDltb then fills RANGEDLTB with one row per overlap of a clip region and a polygon, carrying
 * the polygon's area prorated by the overlapped share. After that, StatTbl builds one summary
 * table per requested name and per unit with a positive decimal count, grouped at three lengths of
 * the administrative-code prefix. ExecuteSQL runs single statements with named parameters and
 * turns any error into false plus a log line.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.Analysis
{
    /// <summary>
    /// 裁剪分析出表：按裁剪范围裁出地类图斑，写入 分析数据\RangeStat.db 并汇总分析表
    /// </summary>
    public class CSAnalysisOper
    {
        /// <summary>
        /// 裁出的图斑表(面积为平方米)
        /// </summary>
        private const string STR_RANGE_TBL = "RANGEDLTB";

        /// <summary>
        /// 多范围裁剪分析。sfclsClip 的每个区为一个范围；图层 lstLyrDLTB 中与范围相交的图斑，
        /// 其图斑地类面积(无此字段用图形面积)按相交面积占图斑面积的比例折算，记入 RANGEDLTB。
        /// 再对 lstExt 的每个表按单位出 表名_Z{P|G|M}{小数位数}(小数位数为 0 的单位不出)，
        /// 每行一个 XZQDM：县(6 位)、乡(9 位)、村(12 位)。
        /// 表名以 EJFL 结尾按二级地类分列，否则按一级地类；QSYJ 结尾再按权属性质(QSXZ)分行；
        /// JBNT 开头只计基本农田标识不为空(且不为 0)的图斑
        /// </summary>
        public static bool AnalysisStat_MultRect(SFeatureCls sfclsClip, Map map, List<string> lstLyrDLTB, List<string> lstExt,
            string strHisDir, int iPointNo, int iMu, int iHecter)
        {
            // Null arguments fail before the database file is touched.
            if (sfclsClip == null || map == null || lstLyrDLTB == null || lstExt == null)
            {
                return false;
            }
            string strDbDir = strHisDir + "\\分析数据";
            string strDbPath = strDbDir + "\\RangeStat.db";
            try
            {
                Directory.CreateDirectory(strDbDir);
                // An existing database is deleted so each run starts empty. A file that cannot be
                // deleted ends the run through the catch below.
                if (File.Exists(strDbPath))
                {
                    File.Delete(strDbPath);
                }
                SQLiteConnection.CreateFile(strDbPath);
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime(string.Format("创建分析数据库失败：{0}", ex.Message));
                return false;
            }
            using (SQLiteConnection conn = new SQLiteConnection(string.Format("Data Source={0}", strDbPath)))
            {
                conn.Open();
                // If the create fails, clipping is skipped. ClipDltb itself only returns true or
                // throws, so a clipping error propagates to the caller instead of becoming false.
                if (!ExecuteSQL(conn, string.Format("create table {0}(座落单位代码 varchar(19), 地类编码 varchar(10), 权属性质 varchar(4), 基本农田标识 varchar(10), 面积 double)", STR_RANGE_TBL), null)
                    || !ClipDltb(conn, sfclsClip, map, lstLyrDLTB))
                {
                    return false;
                }
                string[] arrUnit = { "P", "G", "M" };
                // The order P, G, M pairs iPointNo with square metres, iHecter with hectares and
                // iMu with mu. Note that this differs from the parameter order, where iMu comes
                // before iHecter.
                int[] arrPoint = { iPointNo, iHecter, iMu };
                // 平方米、公顷(1/10000)、亩(3/2000)
                double[] arrCoef = { 1, 0.0001, 0.0015 };
                bool bOk = true;
                foreach (string strExt in lstExt)
                {
                    for (int i = 0; i < arrUnit.Length; i++)
                    {
                        // A unit whose decimal count is zero or less gets no table. For example,
                        // strExt "DLEJFL" with iPointNo 2 and iMu 0 gives "DLEJFL_ZP2" but no ZM
                        // table.
                        if (arrPoint[i] > 0)
                        {
                            // Because &= is used, every table is still attempted after a failure,
                            // and the result is false if any one of them failed.
                            bOk &= StatTbl(conn, strExt, strExt + "_Z" + arrUnit[i] + arrPoint[i], arrPoint[i], arrCoef[i]);
                        }
                    }
                }
                return bOk;
            }
        }

        /// <summary>
        /// 逐范围、逐图层裁出图斑，写入 RANGEDLTB
        /// </summary>
        private static bool ClipDltb(SQLiteConnection conn, SFeatureCls sfclsClip, Map map, List<string> lstLyrDLTB)
        {
            // A layer missing from the map is logged and skipped; it does not make the method
            // fail.
            List<SFeatureCls> lstSfcls = new List<SFeatureCls>();
            foreach (string strLyr in lstLyrDLTB)
            {
                SFeatureCls sfcls = BaseMapOper.bridadorMapGetsfcls(map, strLyr);
                if (sfcls == null)
                {
                    DebugTool.yDebugStrTime(string.Format("地图中没有图层【{0}】", strLyr));
                    continue;
                }
                lstSfcls.Add(sfcls);
            }
            // All inserts share one transaction and one command, which is committed only after
            // every clip region has been processed.
            using (SQLiteTransaction trans = conn.BeginTransaction())
            using (SQLiteCommand cmd = new SQLiteCommand(string.Format("insert into {0} values(@zl, @dl, @qs, @jb, @mj)", STR_RANGE_TBL), conn, trans))
            {
                // An empty QueryDef selects every feature of the clip class, and each one is
                // treated as a separate range.
                RecordSet rsClip = sfclsClip.Select(new QueryDef());
                for (rsClip.MoveFirst(); !rsClip.IsEOF; rsClip.MoveNext())
                {
                    GeomBase geoClip = rsClip.Geometry as GeomBase;
                    if (geoClip == null)
                    {
                        continue;
                    }
                    foreach (SFeatureCls sfcls in lstSfcls)
                    {
                        QueryDef def = new QueryDef();
                        // The Intersect query only finds candidate polygons; the exact overlap is
                        // computed on the next lines.
                        def.SetSpatial(geoClip, SpaQueryMode.Intersect);
                        RecordSet rs = sfcls.Select(def);
                        for (rs.MoveFirst(); !rs.IsEOF; rs.MoveNext())
                        {
                            GeomBase geo = rs.Geometry as GeomBase;
                            // A polygon that crosses several clip regions produces one row per
                            // region. Overlapping clip regions therefore count their shared area
                            // once for each region.
                            IGeometry geoInter = geo == null ? null : geoClip.Intersection(geo);
                            double dInter = geoInter == null ? 0 : geoInter.CalArea();
                            double dGeo = geo == null ? 0 : geo.CalArea();
                            // Overlaps with no area, such as shared edges, and features with no
                            // area are skipped so the ratio below never divides by zero.
                            if (dInter <= 0 || dGeo <= 0)
                            {
                                continue;
                            }
                            Record rcd = rs.Att;
                            object objMj = rcd == null ? null : rcd.GetFldValByName("图斑地类面积");
                            // The recorded 图斑地类面积 is preferred, and the geometric area is used
                            // only when it is missing or DBNull. Example: a recorded 1200, a
                            // geometric area of 1000 and an overlap of 250 give a ratio of 0.25
                            // and a stored 300.
                            double dMj = objMj == null || objMj is DBNull ? dGeo : Convert.ToDouble(objMj);
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@zl", FldText(rcd, "座落单位代码"));
                            cmd.Parameters.AddWithValue("@dl", FldText(rcd, "地类编码"));
                            cmd.Parameters.AddWithValue("@qs", FldText(rcd, "权属性质"));
                            cmd.Parameters.AddWithValue("@jb", FldText(rcd, "基本农田标识"));
                            // Math.Min caps the ratio at 1 in case the computed overlap comes out
                            // slightly larger than the polygon.
                            cmd.Parameters.AddWithValue("@mj", dMj * Math.Min(dInter / dGeo, 1));
                            cmd.ExecuteNonQuery();
                        }
                        rs.Close();
                    }
                }
                rsClip.Close();
                trans.Commit();
            }
            return true;
        }

        /// <summary>
        /// Returns "" when there is no record or no value, and otherwise the value's text with
        /// surrounding whitespace trimmed; DBNull also yields "".
        /// </summary>
        private static string FldText(Record rcd, string strFld)
        {
            object obj = rcd == null ? null : rcd.GetFldValByName(strFld);
            return obj == null ? "" : obj.ToString().Trim();
        }

        /// <summary>
        /// 出一张分析表：XZQDM[, QSXZ], 土地总面积, DL{地类}...，县、乡、村三级各一组行
        /// </summary>
        private static bool StatTbl(SQLiteConnection conn, string strExt, string strTbl, int iPoint, double dCoef)
        {
            // A name ending in EJFL groups by the first 4 characters of the land-use code, and any
            // other name by the first 2.
            int iDlLen = strExt.EndsWith("EJFL") ? 4 : 2;
            bool bQs = strExt.EndsWith("QSYJ");
            // The filter starts with " and" so it can follow the other conditions. FldText always
            // stored a string, so the test for empty and "0" covers every row without a flag.
            string strWhere = strExt.StartsWith("JBNT") ? " and 基本农田标识 <> '' and 基本农田标识 <> '0'" : "";
            Dictionary<string, object> dicPara = new Dictionary<string, object>();
            // dicPara collects every parameter of the final create statement: @n, @k, @d, then
            // @c0..@cN and @l0..@l2.
            dicPara.Add("@n", iDlLen);
            dicPara.Add("@k", dCoef);
            dicPara.Add("@d", iPoint);
            // 地类列取数据中出现的编码(仅字母数字，可作列名)
            List<string> lstDl = new List<string>();
            // This reader uses its own command, so @n is bound again here.
            using (SQLiteCommand cmd = new SQLiteCommand(string.Format("select distinct substr(地类编码,1,@n) from {0} where 1=1{1} order by 1", STR_RANGE_TBL, strWhere), conn))
            {
                cmd.Parameters.AddWithValue("@n", iDlLen);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string strDl = Convert.ToString(reader.GetValue(0));
                        // Codes are written into column names as DL{code}, so codes with other
                        // characters get no column of their own, though their area still counts in
                        // 土地总面积.
                        if (strDl.Length > 0 && strDl.All(char.IsLetterOrDigit))
                        {
                            lstDl.Add(strDl);
                        }
                    }
                }
            }
            StringBuilder sbCol = new StringBuilder(bQs ? "XZQDM, 权属性质 as QSXZ" : "XZQDM");
            // The area sum is multiplied by the unit factor and rounded to iPoint decimals. For
            // example, 15000 m² with factor 0.0015 at 1 decimal gives 22.5.
            sbCol.Append(", round(sum(面积)*@k,@d) as 土地总面积");
            for (int i = 0; i < lstDl.Count; i++)
            {
                // Each code is compared through its own @c parameter. For example, codes 01 and 02
                // produce columns DL01 and DL02.
                sbCol.AppendFormat(", round(sum(case when substr(地类编码,1,@n)=@c{0} then 面积 else 0 end)*@k,@d) as DL{1}", i, lstDl[i]);
                dicPara.Add("@c" + i, lstDl[i]);
            }
            // Prefix lengths 6, 9 and 12 produce the county, township and village rows. A code
            // shorter than a level's length is left out of that level by the length condition.
            int[] arrLen = { 6, 9, 12 };
            List<string> lstSel = new List<string>();
            for (int i = 0; i < arrLen.Length; i++)
            {
                // The inner select adds XZQDM as the code prefix in front of all RANGEDLTB
                // columns. The grouping adds 权属性质 only when the QSYJ split is active, so the
                // column list and the GROUP BY stay consistent.
                lstSel.Add(string.Format("select {0} from (select substr(座落单位代码,1,@l{1}) as XZQDM, * from {2} where length(座落单位代码)>=@l{1}{3}) group by XZQDM{4}",
                    sbCol, i, STR_RANGE_TBL, strWhere, bQs ? ", 权属性质" : ""));
                dicPara.Add("@l" + i, arrLen[i]);
            }
            // The drop result is ignored; a failure shows up in the create that follows.
            ExecuteSQL(conn, string.Format("drop table if exists {0}", strTbl), null);
            // union all stacks the three levels into one table, in the order county, township,
            // village.
            return ExecuteSQL(conn, string.Format("create table {0} as {1}", strTbl, string.Join(" union all ", lstSel)), dicPara);
        }

        /// <summary>
        /// Runs one statement outside any transaction, binding every dictionary entry by name. An
        /// error is logged together with the SQL text and returns false.
        /// </summary>
        private static bool ExecuteSQL(SQLiteConnection conn, string strSql, Dictionary<string, object> dicPara)
        {
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(strSql, conn))
                {
                    if (dicPara != null)
                    {
                        foreach (KeyValuePair<string, object> kv in dicPara)
                        {
                            cmd.Parameters.AddWithValue(kv.Key, kv.Value);
                        }
                    }
                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                DebugTool.yDebugStrTime(string.Format("执行SQL失败：{0}\r\n{1}", strSql, ex.Message));
                return false;
            }
        }
    }
}
