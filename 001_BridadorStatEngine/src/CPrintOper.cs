/*
 * Loads a statistics configuration from an XML file and turns it into two kinds of output:
 * grid-ready DataTables that list the report tables of one or all subjects with a check state, and
 * SQL queries over statistics tables whose names are built from the chosen parameters. A
 * CPrintOper is constructed with a path, deserializes a StatfigSerialize, and wraps it in a
 * StatConfig. The listing methods query that StatConfig. The printing methods take the selected
 * regions, TblInfor entries and PrintInputPara. They compose a table name from subject, region,
 * year, scale, stat table, zl, unit and point, add a region filter of LIKE patterns whose lengths
 * depend on the grade and the code, and either return the SQL text or run it through CommApi and
 * collect PrintDataTable results. Failed or empty queries are logged and left out, so a result
 * list can be shorter than the number of region and table pairs.
 */
using Bridador.BaseOper;
using Bridador.BaseStat;
using Bridador.ServerDebugOper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Xml.Serialization;

namespace Bridador.StatEngine
{
    /// <summary>
    /// The only shared state is the StatConfig loaded at construction. Every printing method works
    /// from its arguments alone and opens its own connection for each query it runs.
    /// </summary>
    public class CPrintOper
    {
        /// <summary>
        /// Stays null when a constructor cannot load a config with at least one subject.
        /// GetSubTable, GetSubTable1 and GetAllSubTable use it without a null check, so they need a
        /// successful load.
        /// </summary>
        private StatConfig m_statCfig = null;
        public string m_strConnectString;

        /// <summary>
        /// Returns the loaded configuration, or null if loading failed in the constructor.
        /// </summary>
        public StatConfig StatConfig
        {
            get
            {
                return m_statCfig;
            }
        }

     


        /// <summary>
        /// Reads Stat.xml from the _secondfun_ folder under strConfigPath. An empty path, a file
        /// that deserializes to null, or a config without subjects is only logged: the constructor
        /// returns normally and StatConfig stays null, so callers should test StatConfig before
        /// use.
        /// </summary>
        public CPrintOper(string strConfigPath)
        {
            if (string.IsNullOrEmpty(strConfigPath))
            {
                BaseServerDebug.yDebugStrTime("主配置文件路径错误");
                return;
            }

            // The folder and file name are appended with a backslash, e.g. D:\cfg becomes
            // D:\cfg\_secondfun_\Stat.xml.
            string strStatfig = strConfigPath + @"\_secondfun_\Stat.xml";
            // The result is cast with as, so a file that deserializes to another type also ends up
            // as null and is handled by the check below.
            StatfigSerialize stCfg = CommApi.DeSerialize(typeof(StatfigSerialize), strStatfig) as StatfigSerialize;
            if (stCfg == null || stCfg.Subjects.Count <= 0)
            {
                BaseServerDebug.yDebugStrTime("初始化配置文件失败!");
                return;

            }
            // Only a config with at least one subject is wrapped, so a non-null StatConfig always
            // came from a non-empty subject list.
            m_statCfig = new StatConfig(stCfg);
        }

        /// <summary>
        /// Works like the one-argument constructor, except that a non-blank strStatPath names the
        /// XML file directly and takes precedence over the default location under strConfigPath.
        /// </summary>
        public CPrintOper(string strConfigPath , string strStatPath)
        {
            // Gives up only when both paths are missing. An empty strConfigPath together with a
            // usable strStatPath still loads.
            if (string.IsNullOrEmpty(strConfigPath) && string.IsNullOrWhiteSpace(strStatPath))
            {
                BaseServerDebug.yDebugStrTime("主配置文件路径错误");
                return;
            }
            string strpath  = "";
            // Example: strStatPath D:\x\Stat2.xml is used as given. With strStatPath blank and
            // strConfigPath D:\cfg, the file read is D:\cfg\_secondfun_\Stat.xml.
            if (!string.IsNullOrWhiteSpace(strStatPath))
            {
                strpath = strStatPath;
            }
            else
            {
                strpath = strConfigPath + @"\_secondfun_\Stat.xml";
            }
            StatfigSerialize stCfg = CommApi.DeSerialize(typeof(StatfigSerialize), strpath) as StatfigSerialize;
            // A failed load leaves StatConfig null, exactly as in the other constructor.
            if (stCfg == null || stCfg.Subjects.Count <= 0)
            {
                BaseServerDebug.yDebugStrTime("初始化配置文件失败!");
                return;

            }
            m_statCfig = new StatConfig(stCfg);
        }
        /// <summary>
        /// 获取专题表名
        /// </summary>
        /// <param name="strSubName">专题名称</param>
        /// <returns></returns>
        public DataTable GetSubTable(string strSubName,bool bSkipAnaly =true)
        {
            // Builds a seven-column table with one row per TblInfor of the subject found through
            // GetSubject1. It returns null for an empty name and an empty table that still has its
            // headers when GetAllTblInfor yields no entries.
            if (string.IsNullOrEmpty(strSubName))
            {
                return null;
            }
            DataRow dr = null;
            DataTable dt = new DataTable();
            //专题表
            Subject subj = new Subject();
            // subj and lstTbl start empty and are filled by the ref calls to StatConfig further
            // down.
            List<TblInfor> lstTbl = new List<TblInfor>();

            long lSize = 0;
            // This first column gets only a Caption and no ColumnName, so the column collection
            // assigns it a default name; it is identified by position. Its Boolean type and
            // default of true make it the check-box column.
            DataColumn dc = new DataColumn();
            dc.Caption = "状态";
            dc.DataType = System.Type.GetType("System.Boolean");
            dc.DefaultValue = true;
            dt.Columns.AddRange(new DataColumn[] { dc });//非复选框表头
            // The six string columns that follow must stay in the same order as the values written
            // into ItemArray in the loop, because ItemArray assigns by position.
            dt.Columns.Add("专题类型");
            dt.Columns.Add("报表名称");
            dt.Columns.Add("SubName");
            dt.Columns.Add("StatTbl");
            dt.Columns.Add("Where");
            dt.Columns.Add("Order");

            //根据专题编号专题名称获取数据表
            m_statCfig.GetSubject1(strSubName, ref subj);
            // The subject is resolved through GetSubject1 here, whereas GetSubTable1 uses
            // GetSubject. bSkipAnaly is passed to GetAllTblInfor unchanged.
            m_statCfig.GetAllTblInfor(subj, ref lstTbl ,bSkipAnaly);

       
            lSize = lstTbl.Count;
            for (int i = 0; i < lSize; i ++ )
            {
                dr = dt.NewRow();
                // Only the exact string "1" marks a row as checked. Null, "0" or any other text
                // gives false.
                if (lstTbl[i].strtCheck == "1")
                {
                    // The values map in order to 状态, 专题类型, 报表名称, SubName, StatTbl, Where and
                    // Order.
                    dr.ItemArray = new object[] { true, lstTbl[i].strSubDemo, lstTbl[i].strTableName, lstTbl[i].strSubName, lstTbl[i].strStatTbl, lstTbl[i].strWhere, lstTbl[i].strOrder };//行
                }
                else
                {
                    dr.ItemArray = new object[] { false, lstTbl[i].strSubDemo, lstTbl[i].strTableName, lstTbl[i].strSubName, lstTbl[i].strStatTbl, lstTbl[i].strWhere, lstTbl[i].strOrder };//行
                }
                
                dt.Rows.Add(dr);
            }

            // Rows keep the order in which GetAllTblInfor returned the tables.
            return dt;
        }

        //按专题中文名获取专题中表
        public DataTable GetSubTable1(string strSubCh, bool bSkipAnaly = true)
        {
            // Identical to GetSubTable except that the subject is looked up with GetSubject. An
            // empty name returns null before StatConfig is touched.
            if (string.IsNullOrEmpty(strSubCh))
            {
                return null;
            }
            DataRow dr = null;
            DataTable dt = new DataTable();
            //专题表
            Subject subj = new Subject();
            List<TblInfor> lstTbl = new List<TblInfor>();

            long lSize = 0;
            DataColumn dc = new DataColumn();
            dc.Caption = "状态";
            dc.DataType = System.Type.GetType("System.Boolean");
            dc.DefaultValue = true;
            dt.Columns.AddRange(new DataColumn[] { dc });//非复选框表头
            dt.Columns.Add("专题类型");
            dt.Columns.Add("报表名称");
            dt.Columns.Add("SubName");
            dt.Columns.Add("StatTbl");
            dt.Columns.Add("Where");
            dt.Columns.Add("Order");

            //根据专题编号专题名称获取数据表
            m_statCfig.GetSubject(strSubCh, ref subj);
            // bSkipAnaly is forwarded unchanged, as in GetSubTable.
            m_statCfig.GetAllTblInfor(subj, ref lstTbl, bSkipAnaly);


            lSize = lstTbl.Count;
            for (int i = 0; i < lSize; i++)
            {
                dr = dt.NewRow();
                // The same "1" test decides the check state. Every other value yields an unchecked
                // row.
                if (lstTbl[i].strtCheck == "1")
                {
                    dr.ItemArray = new object[] { true, lstTbl[i].strSubDemo, lstTbl[i].strTableName, lstTbl[i].strSubName, lstTbl[i].strStatTbl, lstTbl[i].strWhere, lstTbl[i].strOrder };//行
                }
                else
                {
                    dr.ItemArray = new object[] { false, lstTbl[i].strSubDemo, lstTbl[i].strTableName, lstTbl[i].strSubName, lstTbl[i].strStatTbl, lstTbl[i].strWhere, lstTbl[i].strOrder  };//行
                }

                dt.Rows.Add(dr);
            }

            return dt;
        }

        /// <summary>
        /// 获取数据表
        /// </summary>
        /// <param name="bSkipAnaly">是否跳过分析表</param>
        /// <returns></returns>
        public DataTable GetAllSubTable(bool bSkipAnaly = true)
        {
      
            // Walks every subject returned by GetSubject and appends one row per table to a single
            // DataTable. Rows of all subjects are concatenated in subject order, and there is no
            // empty-input case: with no subjects the result is a table with headers only.
            DataRow dr = null;
            DataTable dt = new DataTable();
            //专题表
            Subject subj = new Subject();
            List<Subject> lstSub = new List<Subject>();
            List<TblInfor> lstTbl = new List<TblInfor>();

            long lSize = 0;
            int nCount = 0;
            DataColumn dc = new DataColumn();
            dc.Caption = "状态";
            dc.DataType = System.Type.GetType("System.Boolean");
            dc.DefaultValue = true;
            dt.Columns.AddRange(new DataColumn[] { dc });//非复选框表头
            // This column is captioned 专题名称 here, but it receives the same strSubDemo value that
            // GetSubTable shows under 专题类型.
            dt.Columns.Add("专题名称");
            dt.Columns.Add("报表名称");
            dt.Columns.Add("SubName");
            dt.Columns.Add("StatTbl");
            dt.Columns.Add("Where");
            dt.Columns.Add("Order");

            // lstSub is filled by ref with every subject of the loaded config.
            m_statCfig.GetSubject(ref lstSub);

            nCount = lstSub.Count;
            for (int i = 0; i < nCount; i++)
            {
                // Cleared before each subject so that the list handed to GetAllTblInfor by ref
                // starts empty on every call.
                lstTbl.Clear();
                subj = lstSub[i];
                // Null entries in the subject list are skipped rather than stopping the loop.
                if (subj == null)
                    continue;
                m_statCfig.GetAllTblInfor(subj, ref lstTbl , bSkipAnaly);

                lSize = lstTbl.Count;
                for (int j = 0; j < lSize; j++)
                {
                    dr = dt.NewRow();
                    if (lstTbl[j].strtCheck == "1")
                    {
                        dr.ItemArray = new object[] { true, lstTbl[j].strSubDemo, lstTbl[j].strTableName, lstTbl[j].strSubName, lstTbl[j].strStatTbl, lstTbl[j].strWhere, lstTbl[j].strOrder };//行
                    }
                    else
                    {
                        dr.ItemArray = new object[] { false, lstTbl[j].strSubDemo, lstTbl[j].strTableName, lstTbl[j].strSubName, lstTbl[j].strStatTbl, lstTbl[j].strWhere, lstTbl[j].strOrder };//行
                    }

                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }

        /// <summary>
        /// 获取出表sql语
        /// </summary>
        /// <param name="listRegionInfo">行政区</param>
        /// <param name="lstTbl">表信息</param>
        /// <param name="PrPara">出表参数</param>
        /// <returns></returns>
        public List<PrintTabel> GetStrSql(List<RegionInfo> listRegionInfo,List<TblInfor> lstTbl,PrintInputPara PrPara)
        {
            // Builds query text only and runs nothing. It returns null when either list is null or
            // empty or PrPara is null. Otherwise it returns one PrintTabel per non-null region and
            // table, with regions in the outer loop and tables in the inner one.
            if (listRegionInfo == null || 
                listRegionInfo.Count <= 0 ||
                lstTbl == null ||
                lstTbl.Count <= 0 ||
                PrPara ==null )
            {
                return null;
            }
         
            long lCount = 0;
            string strSubName = "";//专题简称
            string strSubTable = "";//统计表
            string strTableName = "";//表名称
            string strIni = "";
            string strWhere = "";//where
            //行政区代码
            RegionInfo rg = null;

            List<PrintTabel> lst = new List<PrintTabel>();
            // The long counter is cast back to int for indexing, so the region count is bounded by
            // List capacity anyway.
            lCount = listRegionInfo.Count;
            //时间，比例尺，层级，坐落，单位，保留小数位
            string strYear = PrPara.StrYear;
            // The year, scale, grade, zl, unit and point are read once and apply to every region
            // and every table.
            string strScale = PrPara.StrScale;
            string strGrade = PrPara.StrGrade;
            string strZl = PrPara.StrZl;
            string strUnit = PrPara.StrUnit;
            string strPoint = PrPara.StrPoint;

            //行政区
            string strRegion = "";
            string strName = "";
            for(long j =0;j<lCount;j++)//行政区
            {
                // A null region is skipped and produces no entry in the result.
                rg = listRegionInfo[(int)j];
                if (rg == null)
                    continue;
                strRegion = rg.strRegionCode;
                strName = rg.strRegionName;
                for (int i = 0; i < lstTbl.Count; ++i)//表格
                {
                    strSubName = lstTbl[i].strSubName;
                    strSubTable = lstTbl[i].strStatTbl;
                    strTableName = lstTbl[i].strTableName;
                    strWhere = lstTbl[i].strWhere;
                    // The name is a plain concatenation with a single underscore before zl.
                    // Example with illustrative values C_, 440100, 2020, 1, XZB, Z, M, 2: SELECT *
                    // FROM C_44010020201XZB_ZM2.
                    strIni = string.Format("SELECT * FROM {0}{1}{2}{3}{4}_{5}{6}{7}",
                           strSubName, strRegion, strYear, strScale, strSubTable, strZl, strUnit, strPoint);
                    // Without a strWhere value the query gets no WHERE clause and reads the whole
                    // table.
                    if (!string.IsNullOrEmpty(strWhere))
                    {
                        // These five report tables are filtered by the full region code. The
                        // pattern contains no wildcard, so LIKE here matches only that exact code.
                        if (strTableName == "规划期间各类用地平衡表" ||
                            strTableName == "耕地保有量变化情况表" ||
                            strTableName == "耕地保有量、基本农田情况表" ||
                            strTableName == "重点建设项目用地规划表" ||
                            strTableName == "新增建设用地指标控制表")
                        {
                            strIni += string.Format(" WHERE  {0} Like '{1}'", strWhere, strRegion);
                        }
                        else if (strWhere == "XZQDM" || strWhere == "XZQHDM")
                        {
                            // Only the field names XZQDM and XZQHDM get grade-based patterns. Any
                            // other non-empty strWhere adds no filter at all.
                            strIni += " WHERE  ";
                            // The patterns use _ as a single-character wildcard, so they select
                            // codes by length rather than by the chosen region: '____00' means any
                            // six-character code ending in 00, '______' any six-character code,
                            // and the longer ones nine- and twelve-character codes. The region
                            // itself only appears in the table name.
                            if (strGrade == "市级")
                            {
                                strIni += string.Format("{0} Like '____00'", strWhere);
                            }
                            else if (strGrade == "县(区)级")
                            {
                                strIni += string.Format("{0} Like '______'", strWhere);
                            }
                            else if (strGrade == "乡(街道)级")
                            {
                                strIni += string.Format("{0} Like '____00'", strWhere);
                                strIni += string.Format("or {0} Like '______'", strWhere);
                                strIni += string.Format(" or  {0}  LIKE '_________'", strWhere);
                            }
                            else
                            {
                                // Any grade text not matched above, including an empty one, gets
                                // all four patterns up to twelve characters.
                                strIni += string.Format("{0} Like '____00'", strWhere);
                                strIni += string.Format("or {0} Like '______'",strWhere);
                                strIni += string.Format(" or  {0}  LIKE '_________'",strWhere);
                                strIni += string.Format(" or  {0}  LIKE '____________'", strWhere);
                            }

                        }
                    }

                    //表格生成时已排好序
                    if (!string.IsNullOrEmpty(lstTbl[i].strOrder))
                    {
                        // The order clause comes from the table configuration and is always placed
                        // after any filter.
                        strIni += string.Format(" order by   {0}", lstTbl[i].strOrder);
                    }
                    // Each entry pairs the SQL with the region code and name it was built for,
                    // plus the year, so callers can label output without PrPara.
                    PrintTabel pt = new PrintTabel();
                    pt.strSQL = strIni;
                    pt.strTableName = strTableName;
                    pt.strRegionCode = strRegion;
                    pt.strRegionName = strName;
                    pt.strYear = strYear;

                    lst.Add(pt);
                }
            }
            // The list is non-null here even if every region was null, in which case it is empty.
            return lst;
        }


        /// <summary>
        /// Runs one query per non-null region and table and returns the filled tables. Compared
        /// with GetStrSql: nDataFrom can shorten the region part of the table name, codes starting
        /// with 66 are converted between a nine- and a six-character form, regions of grade
        /// STAT_PRO or STAT_VILLAGE read an ALL table, and the filter is derived from the region's
        /// own code. Returns null on missing input, including a blank connection string.
        /// </summary>
        public List<PrintDataTable> GetPrintDt(List<RegionInfo> listRegionInfo, List<TblInfor> lstTbl, PrintInputPara PrPara,string strConnnection)
        {
            if (listRegionInfo == null ||
              listRegionInfo.Count <= 0 ||
              lstTbl == null ||
              lstTbl.Count <= 0 ||
              PrPara == null ||
              string.IsNullOrWhiteSpace(strConnnection))
            {
                return null;
            }

            long lCount = 0;
            string strSubName = "";//专题简称
            string strSubTable = "";//统计表
            string strTableName = "";//表名称
            string strField = "";
            int nCountFile;
            string strIni = "";
            string strWhere = "";//where
            //行政区代码
            RegionInfo rg = null;

            List<PrintDataTable> lst = new List<PrintDataTable>();
            lCount = listRegionInfo.Count;
            //时间，比例尺，层级，坐落，单位，保留小数位
            string strYear = PrPara.StrYear;
            string strScale = PrPara.StrScale;
            string strGrade = PrPara.StrGrade;
            string strZl = PrPara.StrZl;
            string strUnit = PrPara.StrUnit;
            string strPoint = PrPara.StrPoint;

            string strRegionCode = null;
            int nDateFrom;
            string strTableNameEx= null;
            string strRegion;
            string strName;

            for (long j = 0; j < lCount; j++)//行政区
            {
                rg = listRegionInfo[(int)j];
                if (rg == null)
                    continue;
                strRegion = rg.strRegionCode;
                // strRegionCode keeps the code exactly as given. It is the value stored in results
                // and tested for the 66 prefix, while strRegion is rewritten during filter
                // building.
                strRegionCode = strRegion;
                strName = rg.strRegionName;
                nDateFrom = rg.nDataFrom;
                // Reset for each region. It only feeds the FROM clause of the current query.
                strTableNameEx = null;

                foreach (TblInfor tblinfo in lstTbl)//表格
                {
                    // Both copies are reloaded from rg for every table, because the previous
                    // table's pass may have replaced strRegion with a prefix or a whole LIKE
                    // expression.
                    strRegionCode = rg.strRegionCode;
                    strRegion = rg.strRegionCode;
                    strSubName = tblinfo.strSubName;
                    strSubTable = tblinfo.strStatTbl;
                    strTableName = tblinfo.strTableName;
                    strWhere = tblinfo.strWhere;

                    // For nDataFrom 0 or 1 the table name uses only the first six characters of
                    // the code, e.g. 440103001 is written as 440103. Any other value uses the
                    // whole code. Both forms need codes of at least six characters.
                    if (nDateFrom == 0 || nDateFrom == 1)
                    {
                        strTableNameEx = string.Format("{0}{1}{2}{3}{4}_{5}{6}{7}",
                               strSubName, strRegion.Substring(0, 6), strYear, strScale, strSubTable, strZl, strUnit, strPoint);

                        strIni = string.Format("SELECT * FROM  {0}", strTableNameEx);
                    }
                    else
                    {
                        strTableNameEx = string.Format("{0}{1}{2}{3}{4}_{5}{6}{7}",
                               strSubName, strRegion, strYear, strScale, strSubTable, strZl, strUnit, strPoint);

                        strIni = string.Format("SELECT * FROM  {0}", strTableNameEx);
                    }

                    // A nine-character code that starts with 66 and has 000 as its fifth to
                    // seventh characters is shortened to six characters by dropping those zeros,
                    // e.g. 660100012 becomes 660112. This happens after the table name is built,
                    // so only the filter uses the short form.
                    if (strRegion.StartsWith("66") && strRegion.Length == 9 && strRegion.Substring(4, 3) == "000")
                    {
                        strRegion = strRegion.Substring(0, 4) + strRegion.Substring(7, 2);
                    }


                    if (!string.IsNullOrEmpty(strWhere))
                    {
                        // The five named report tables take the region code as an exact match, as
                        // in GetStrSql.
                        if (strTableName == "规划期间各类用地平衡表" ||
                            strTableName == "耕地保有量变化情况表" ||
                            strTableName == "耕地保有量、基本农田情况表" ||
                            strTableName == "重点建设项目用地规划表" ||
                            strTableName == "新增建设用地指标控制表")
                        {
                            strIni += string.Format(" WHERE  {0} Like '{1}'", strWhere, strRegion);
                        }
                        else if (strWhere == "XZQDM" || strWhere == "XZQHDM")
                        {
                            // WHERE is appended before the ALL rewrite below, so the Replace calls
                            // see the SELECT and the WHERE keyword only.
                            strIni += " WHERE  ";

                            // For STAT_PRO and STAT_VILLAGE regions the query is pointed at the
                            // ALL table. The region code is removed from the SQL text, and scale
                            // plus stat table is replaced by ALL plus stat table. Replace acts on
                            // every occurrence in strIni.
                            if (rg.RegionGrade == StatDataGrade.STAT_PRO ||
                                rg.RegionGrade == StatDataGrade.STAT_VILLAGE)
                            {
                                // C_440000_0208_SGK_PY -> C_ALL0208_SGK_PY
                                strIni = strIni.Replace(strRegion, "");
                                strIni = strIni.Replace(strScale + strSubTable, "ALL" + strSubTable);
                            }


                                //省
                            if (strGrade == "省级")
                            {
                                // Province grade keeps the first two characters. With no wildcard
                                // this matches only a field value equal to that prefix, e.g.
                                // 440100 gives XZQDM Like '44'.
                                strRegion = strRegion.Substring(0, 2);
                                strIni += string.Format("{0} Like '{1}'", strWhere, strRegion);
                            }
                            else if (strGrade == "市级")
                            {
                                // City grade: a code with 00 as its fifth and sixth characters
                                // selects the two-character prefix and every four-character code
                                // under it, e.g. 440100 and 440000 both give XZQDM like '44' or
                                // XZQDM like '44__'. Any other code matches only itself.
                                string strSubStr = strRegion.Substring(4, 2);
                                if (strSubStr == "00")
                                {
                                    strRegion = strRegion.Substring(0, 2);
                                    strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' ", strWhere, strRegion, strWhere, strRegion + "__");
                                }
                                else
                                {
                                    strRegion = string.Format(@"{0} like '{1}'",strWhere, strRegion);
                                }
                                strIni += strRegion;
                            }
                            else if (strGrade == "县(区)级")
                            {
                                // County grade widens by one level for each trailing 00 pair.
                                // 440000 gives '44', '44__' and '44____'; 440100 gives '4401' and
                                // '4401__'; 440103 gives only '440103'.
                                string strJuge = strRegion.Substring(4, 2);

                                if (strJuge == "00")
                                {
                                    string strSubStr = strRegion.Substring(2, 2);
                                    if (strSubStr == "00")
                                    {
                                        strRegion = strRegion.Substring(0, 2);
                                        strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' or {4} like '{5}' ",
                                            strWhere, strRegion, strWhere, strRegion + "__", strWhere, strRegion + "____");
                                    }
                                    else
                                    {
                                        strRegion = strRegion.Substring(0, 4);
                                        strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' ", strWhere, strRegion, strWhere, strRegion + "__");
                                    }
                                }
                                else
                                {
                                    strRegion = string.Format(@"{0} like '{1}'",strWhere, strRegion);
                                }   
                                strIni += strRegion;
                            }
                            else if (strGrade == "乡(街道)级")
                            {
                                // Town grade adds nine-character matches for six-character codes.
                                // 440000 gives '44', '44__', '44____' and '44_______'; 440100
                                // gives '4401', '4401__' and '4401_____'; 440103 gives '440103'
                                // and '440103___'. Codes of any other length match exactly.
                                nCountFile = strRegion.Length;
                                 if (nCountFile == 6)
                                {
                                    strField = strRegion.Substring(4, 2);
                                    if (strField == "00")
                                    {
                                        strField = strRegion.Substring(2, 2);
                                        if (strField == "00")
                                        {
                                            strRegion = strRegion.Substring(0, 2);
                                            strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' or {4} like '{5}'  or {6} like '{7}'",
                                                strWhere, strRegion, strWhere, strRegion + "__", strWhere, strRegion + "____", strWhere, strRegion + "_______");
                                        }
                                        else
                                        {
                                            strRegion = strRegion.Substring(0, 4);
                                            strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' or {4} like '{5}' ",
                                                strWhere, strRegion, strWhere, strRegion + "__", strWhere, strRegion + "_____");
                                        }
                                    }
                                    else
                                    {
                                        strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}'",strWhere, strRegion, strWhere, strRegion + "___");
                                    }
                                }
                                else
                                {
                                    strRegion = string.Format(@"{0} like '{1}'",strWhere, strRegion);
                                    
                                }

                                 strIni += strRegion;
                            }
                            else
                            {
                                // Any other grade extends the town patterns to twelve characters:
                                // 440000 also gets '44__________', 440100 '4401________', and
                                // 440103 '440103______'.
                                nCountFile = strRegion.Length;
                                 if (nCountFile == 6)
                                {
                                    strField = strRegion.Substring(4, 2);
                                    if (strField == "00")
                                    {
                                        strField = strRegion.Substring(2, 2);
                                        if (strField == "00")
                                        {
                                            strRegion = strRegion.Substring(0, 2);
                                            strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' or {4} like '{5}'  or {6} like '{7}' or {8} like '{9}'",
                                                 strWhere, strRegion, strWhere, strRegion + "__", strWhere, strRegion + "____", strWhere, strRegion + "_______",
                                                 strWhere, strRegion + "__________");
                                        }
                                        else
                                        {
                                            strRegion = strRegion.Substring(0, 4);
                                            strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' or {4} like '{5}'  or {6} like '{7}'",
                                                 strWhere, strRegion, strWhere, strRegion + "__", strWhere, strRegion + "_____",
                                                 strWhere, strRegion + "________");
                                        }
                                    }
                                    else
                                    {
                                        strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' or {4} like '{5}'",
                                            strWhere, strRegion, strWhere, strRegion + "___", strWhere, strRegion + "______");
                                    }
                                }
                                else if (nCountFile == 9)
                                {
                                    // A nine-character code matches itself and the
                                    // twelve-character codes under it, e.g. 440103001 and
                                    // 440103001___.
                                    strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}'",strWhere, strRegion, strWhere, strRegion + "___");
                                }
                                 else
                                {
                                    strRegion = string.Format(@"{0} like '{1}'",strWhere, strRegion);
                                }

                                strIni += strRegion;
                            }

                        }
                    }

                    //表格生成时已排好序
                    if (!string.IsNullOrEmpty(tblinfo.strOrder))
                    {
                        strIni += string.Format(" order by   {0}", tblinfo.strOrder);
                    }
                    // Starts as an empty table, but is replaced by whatever GetDataTable returns.
                    DataTable dt = new DataTable();
                    try
                    {
                        // A new connection is opened and closed for every region and table pair in
                        // this method.
                        DbConnection DbConn = CommApi.Open(strConnnection);
                        dt = CommApi.GetDataTable(DbConn, strIni);
                        CommApi.Close(DbConn);

                        // Results for regions whose original code starts with 66 are converted
                        // back to the long form. In XZQDM, SZXZQDM and SSXZQDM, any value that
                        // starts with 66 and does not end in 00 gets 000 inserted after its fourth
                        // character, e.g. 660112 becomes 660100012, which reverses the shortening
                        // done for the filter.
                        if (strRegionCode.StartsWith("66"))
                        {
                            if (dt != null && dt.Rows.Count > 0)
                            {

                                List<string> lstRegionCol = new List<string>() { "XZQDM", "SZXZQDM", "SSXZQDM" };
                                List<string> lstTempColumnName = new List<string>();
                                foreach (string strCol in lstRegionCol)
                                {
                                    // Only columns present in the result are processed, so tables
                                    // without these fields pass through unchanged.
                                    if (dt.Columns.Contains(strCol))
                                    {
                                        lstTempColumnName.Add(strCol);
                                    }
                                }


                                if (lstTempColumnName.Count > 0)
                                {
                                    string strTemp;
                                    foreach (DataRow drTemp in dt.Rows)
                                    {
                                        foreach (string strColumnName in lstTempColumnName)
                                        {
                                            // DBNull is not null, so DBNull cells pass this test.
                                            // They turn into an empty string, which fails the 66
                                            // check and is left as it is.
                                            if (drTemp[strColumnName] != null)
                                            {
                                                strTemp = drTemp[strColumnName].ToString();
                                                if (strTemp.StartsWith("66") && !strTemp.EndsWith("00"))
                                                {
                                                    strTemp = strTemp.Substring(0, 4) + "000" + strTemp.Substring(4, strTemp.Length - 4);
                                                    drTemp[strColumnName] = strTemp;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The SQL is logged only after the query and any rewrite have succeeded.
                        BaseServerDebug.yDebugStrTime(string.Format("出表语句：{0}", strIni));
                    }
                    catch (Exception e)
                    {
                        // A failure in opening, querying or rewriting is logged and that region
                        // and table pair is left out of the result, so the list may hold fewer
                        // entries than regions times tables.
                        BaseServerDebug.yDebugStrTime(e.Message);
                        continue;
                    }

                    //for Sheet1,Sheet1_1,Sheet1_2......
                    PrintDataTable pdt = new PrintDataTable();
                    // The entry is created outside the try, after a successful query. It carries
                    // the result, the SQL text and the labels, each echoed to the debug log.
                    pdt.dt = dt;
                    pdt.strSql = strIni;
                    BaseOper.DebugTool.yDebugStrTime(string.Format(@"出表sql语句为{0}", pdt.strSql));
                    pdt.strTableName = strTableName;
                    BaseOper.DebugTool.yDebugStrTime(string.Format(@"表名为{0}", pdt.strTableName));
                    // The stored code is the unmodified value from RegionInfo, not the shortened
                    // filter value.
                    pdt.strRegionCode = strRegionCode;
                    BaseOper.DebugTool.yDebugStrTime(string.Format(@"行政区代码为{0}", pdt.strRegionCode));

                    pdt.strRegionName = strName;
                    BaseOper.DebugTool.yDebugStrTime(string.Format(@"行政区名称为{0}", pdt.strRegionName));
                    lst.Add(pdt);




                }

            }
            // Entries follow region order first, then table order within each region.
            return lst;
        }
        
        /// <summary>
        /// 按权属格式出表
        /// </summary>
        /// <param name="listRegionInfo"></param>
        /// <param name="lstTbl"></param>
        /// <param name="PrPara"></param>
        /// <param name="strConnnection"></param>
        /// <returns></returns>
        public List<PrintDataTable> GetPrintDt_NK(List<RegionInfo> listRegionInfo, List<TblInfor> lstTbl, PrintInputPara PrPara, string strConnnection)
        {
            // Follows the same flow as GetPrintDt with three differences. For nDataFrom 0 or 1 the
            // table name uses the province prefix padded to six characters. A StrZl of A selects a
            // filter on XZQDM1. The city-grade XZQDM rule is narrower. It has no switch to an ALL
            // table for STAT_PRO or STAT_VILLAGE regions.
            if (listRegionInfo == null ||
              listRegionInfo.Count <= 0 ||
              lstTbl == null ||
              lstTbl.Count <= 0 ||
              PrPara == null ||
              string.IsNullOrWhiteSpace(strConnnection))
            {
                return null;
            }

            long lCount = 0;
            string strSubName = "";//专题简称
            string strSubTable = "";//统计表
            string strTableName = "";//表名称
            string strField = "";
            int nCountFile;
            string strIni = "";
            string strWhere = "";//where
            //行政区代码
            RegionInfo rg = null;

            List<PrintDataTable> lst = new List<PrintDataTable>();
            lCount = listRegionInfo.Count;
            //时间，比例尺，层级，坐落，单位，保留小数位
            string strYear = PrPara.StrYear;
            string strScale = PrPara.StrScale;
            string strGrade = PrPara.StrGrade;
            string strZl = PrPara.StrZl;
            string strUnit = PrPara.StrUnit;
            string strPoint = PrPara.StrPoint;

            string strRegionCode = null;
            int nDateFrom;
            string strTableNameEx = null;
            string strRegion;
            string strName;

            for (long j = 0; j < lCount; j++)//行政区
            {
                rg = listRegionInfo[(int)j];
                if (rg == null)
                    continue;
                strRegion = rg.strRegionCode;
                strRegionCode = strRegion;
                strName = rg.strRegionName;
                nDateFrom = rg.nDataFrom;
                strTableNameEx = null;

                foreach (TblInfor tblinfo in lstTbl)//表格
                {
                    strRegionCode = rg.strRegionCode;
                    strRegion = rg.strRegionCode;
                    strSubName = tblinfo.strSubName;
                    strSubTable = tblinfo.strStatTbl;
                    strTableName = tblinfo.strTableName;
                    strWhere = tblinfo.strWhere;

                    // The nDataFrom test decides which region part goes into the table name; the
                    // filter below is built from the full code either way.
                    if (nDateFrom == 0 || nDateFrom == 1)
                    {
                        // Example: 440103 gives 440000, so every region with this nDataFrom reads
                        // the same province-level table and depends on the filter to select its
                        // own rows.
                        string strFileName = strRegion.Substring(0, 2).PadRight(6, '0');
                        strTableNameEx = string.Format("{0}{1}{2}{3}{4}_{5}{6}{7}",
                               strSubName, strFileName, strYear, strScale, strSubTable, strZl, strUnit, strPoint);

                        strIni = string.Format("SELECT * FROM  {0}", strTableNameEx);
                    }
                    else
                    {
                        strTableNameEx = string.Format("{0}{1}{2}{3}{4}_{5}{6}{7}",
                               strSubName, strRegion, strYear, strScale, strSubTable, strZl, strUnit, strPoint);

                        strIni = string.Format("SELECT * FROM  {0}", strTableNameEx);
                    }

                    // The same shortening of nine-character 66 codes as in GetPrintDt, applied
                    // only to the filter value.
                    if (strRegion.StartsWith("66") && strRegion.Length == 9 && strRegion.Substring(4, 3) == "000")
                    {
                        strRegion = strRegion.Substring(0, 4) + strRegion.Substring(7, 2);
                    }


                    if (!string.IsNullOrEmpty(strWhere))
                    {
                        // The five named report tables are checked first, so they never reach the
                        // StrZl or XZQDM branches.
                        if (strTableName == "规划期间各类用地平衡表" ||
                            strTableName == "耕地保有量变化情况表" ||
                            strTableName == "耕地保有量、基本农田情况表" ||
                            strTableName == "重点建设项目用地规划表" ||
                            strTableName == "新增建设用地指标控制表")
                        {
                            strIni += string.Format(" WHERE  {0} Like '{1}'", strWhere, strRegion);
                        }
                        else if (PrPara.StrZl=="A") //按权属的格式
                        {
                            // When StrZl is A, this branch is taken for any non-empty strWhere,
                            // not only XZQDM or XZQHDM. It requires XZQDM1 to equal the trimmed
                            // region code, and strWhere to be either a code of a grade-dependent
                            // length or the trimmed code itself. The length set grows with the
                            // grade: city 4; county 4 and 6; town 4, 6 and 9; any other grade up
                            // to 12.
                            string strWhereRegion = "";
                            if (strGrade == "市级")
                            {
                                strWhereRegion += string.Format("{0} Like '____'", strWhere);
                            }
                            else if (strGrade == "县(区)级")
                            {
                                strWhereRegion +=  string.Format("{0} Like '____' OR ", strWhere);
                                strWhereRegion += string.Format("{0} Like '______'", strWhere);

                            }
                            else if (strGrade == "乡(街道)级")
                            {
                                strWhereRegion += string.Format("{0} Like '____' OR ", strWhere);
                                strWhereRegion += string.Format("{0} Like '______' OR ", strWhere);
                                strWhereRegion += string.Format("{0} Like '_________'", strWhere);
                            }
                            else
                            {
                                strWhereRegion += string.Format("{0} Like '____' OR ", strWhere);
                                strWhereRegion += string.Format("{0} Like '______' OR ", strWhere);
                                strWhereRegion += string.Format("{0} Like '_________' OR ", strWhere);
                                strWhereRegion+=  string.Format("{0} Like '____________'", strWhere);
                            }

                            // The trimmed code drops trailing zero pairs: 440000 becomes 44,
                            // 440100 becomes 4401, and 440103 stays as it is. For 440100 at county
                            // grade the result is WHERE XZQDM1 = '4401' AND (XZQDM Like '____' OR
                            // XZQDM Like '______' OR XZQDM = '4401').
                            if (strRegion.EndsWith("0000"))
                            {
                                strWhereRegion +=  string.Format(" OR {0} = '{1}'", strWhere, strRegion.Substring(0, 2));
                                strIni += string.Format(" WHERE  XZQDM1 = '{0}' AND ({1})", strRegion.Substring(0, 2),strWhereRegion);
                            }
                            else if (strRegion.EndsWith("00"))
                            {
                                strWhereRegion += string.Format(" OR {0} = '{1}'", strWhere, strRegion.Substring(0, 4));
                                strIni += string.Format(" WHERE  XZQDM1 = '{0}' AND ({1})", strRegion.Substring(0, 4), strWhereRegion);
                            }
                            else
                            {
                                strWhereRegion += string.Format(" OR {0} = '{1}'", strWhere, strRegion);
                                strIni += string.Format(" WHERE  XZQDM1 = '{0}' AND ({1})", strRegion, strWhereRegion);
                            }

                        }
                        else if (strWhere == "XZQDM" || strWhere == "XZQHDM")
                        {
                            // Without StrZl A, XZQDM and XZQHDM fields get grade patterns built
                            // from the region's own code, as in GetPrintDt.
                            strIni += " WHERE  ";

                            //省
                            if (strGrade == "省级")
                            {
                                strRegion = strRegion.Substring(0, 2);
                                strIni += string.Format("{0} Like '{1}'", strWhere, strRegion);
                            }
                            else if (strGrade == "市级")
                            {
                                // City grade differs from GetPrintDt: 440000 gives '44' or '44__',
                                // while 440100 matches only '4401' and 440103 only itself.
                                if (strRegion.EndsWith("0000"))
                                {
                                    strRegion = strRegion.Substring(0, 2);
                                    strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' ", strWhere, strRegion, strWhere, strRegion + "__");
                                }
                                else if (strRegion.EndsWith("00"))
                                {
                                    strRegion = strRegion.Substring(0, 4);
                                    strRegion = string.Format(@"{0} like '{1}'", strWhere, strRegion);
                                }
                                else
                                {
                                    strRegion = string.Format(@"{0} like '{1}'", strWhere, strRegion);
                                }

                                strIni += strRegion;
                            }
                            else if (strGrade == "县(区)级")
                            {
                                // The county, town and fallback branches below build the same
                                // patterns as GetPrintDt, e.g. 440100 at county grade gives '4401'
                                // or '4401__'.
                                string strJuge = strRegion.Substring(4, 2);

                                if (strJuge == "00")
                                {
                                    string strSubStr = strRegion.Substring(2, 2);
                                    if (strSubStr == "00")
                                    {
                                        strRegion = strRegion.Substring(0, 2);
                                        strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' or {4} like '{5}' ",
                                            strWhere, strRegion, strWhere, strRegion + "__", strWhere, strRegion + "____");
                                    }
                                    else
                                    {
                                        strRegion = strRegion.Substring(0, 4);
                                        strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' ", strWhere, strRegion, strWhere, strRegion + "__");
                                    }
                                }
                                else
                                {
                                    strRegion = string.Format(@"{0} like '{1}'", strWhere, strRegion);
                                }
                                strIni += strRegion;
                            }
                            else if (strGrade == "乡(街道)级")
                            {
                                // Only six-character codes are widened at town grade. The
                                // shortened 66 codes qualify, longer codes match exactly.
                                nCountFile = strRegion.Length;
                                if (nCountFile == 6)
                                {
                                    strField = strRegion.Substring(4, 2);
                                    if (strField == "00")
                                    {
                                        strField = strRegion.Substring(2, 2);
                                        if (strField == "00")
                                        {
                                            strRegion = strRegion.Substring(0, 2);
                                            strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' or {4} like '{5}'  or {6} like '{7}'",
                                                strWhere, strRegion, strWhere, strRegion + "__", strWhere, strRegion + "____", strWhere, strRegion + "_______");
                                        }
                                        else
                                        {
                                            strRegion = strRegion.Substring(0, 4);
                                            strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' or {4} like '{5}' ",
                                                strWhere, strRegion, strWhere, strRegion + "__", strWhere, strRegion + "_____");
                                        }
                                    }
                                    else
                                    {
                                        strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}'", strWhere, strRegion, strWhere, strRegion + "___");
                                    }
                                }
                                else
                                {
                                    strRegion = string.Format(@"{0} like '{1}'", strWhere, strRegion);

                                }

                                strIni += strRegion;
                            }
                            else
                            {
                                nCountFile = strRegion.Length;
                                if (nCountFile == 6)
                                {
                                    strField = strRegion.Substring(4, 2);
                                    if (strField == "00")
                                    {
                                        strField = strRegion.Substring(2, 2);
                                        if (strField == "00")
                                        {
                                            strRegion = strRegion.Substring(0, 2);
                                            strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' or {4} like '{5}'  or {6} like '{7}' or {8} like '{9}'",
                                                 strWhere, strRegion, strWhere, strRegion + "__", strWhere, strRegion + "____", strWhere, strRegion + "_______",
                                                 strWhere, strRegion + "__________");
                                        }
                                        else
                                        {
                                            strRegion = strRegion.Substring(0, 4);
                                            strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' or {4} like '{5}'  or {6} like '{7}'",
                                                 strWhere, strRegion, strWhere, strRegion + "__", strWhere, strRegion + "_____",
                                                 strWhere, strRegion + "________");
                                        }
                                    }
                                    else
                                    {
                                        strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}' or {4} like '{5}'",
                                            strWhere, strRegion, strWhere, strRegion + "___", strWhere, strRegion + "______");
                                    }
                                }
                                else if (nCountFile == 9)
                                {
                                    strRegion = string.Format(@"{0} like '{1}' or {2} like '{3}'", strWhere, strRegion, strWhere, strRegion + "___");
                                }
                                else
                                {
                                    strRegion = string.Format(@"{0} like '{1}'", strWhere, strRegion);
                                }

                                strIni += strRegion;
                            }

                        }
                    }

                    //表格生成时已排好序
                    if (!string.IsNullOrEmpty(tblinfo.strOrder))
                    {
                        strIni += string.Format(" order by   {0}", tblinfo.strOrder);
                    }
                    DataTable dt = new DataTable();
                    try
                    {
                        DbConnection DbConn = CommApi.Open(strConnnection);
                        dt = CommApi.GetDataTable(DbConn, strIni);
                        CommApi.Close(DbConn);

                        // The same long-form rewrite of 66 codes in XZQDM, SZXZQDM and SSXZQDM as
                        // in GetPrintDt, keyed on the unmodified region code.
                        if (strRegionCode.StartsWith("66"))
                        {
                            if (dt != null && dt.Rows.Count > 0)
                            {

                                List<string> lstRegionCol = new List<string>() { "XZQDM", "SZXZQDM", "SSXZQDM" };
                                List<string> lstTempColumnName = new List<string>();
                                foreach (string strCol in lstRegionCol)
                                {
                                    if (dt.Columns.Contains(strCol))
                                    {
                                        lstTempColumnName.Add(strCol);
                                    }
                                }


                                if (lstTempColumnName.Count > 0)
                                {
                                    string strTemp;
                                    foreach (DataRow drTemp in dt.Rows)
                                    {
                                        foreach (string strColumnName in lstTempColumnName)
                                        {
                                            if (drTemp[strColumnName] != null)
                                            {
                                                strTemp = drTemp[strColumnName].ToString();
                                                if (strTemp.StartsWith("66") && !strTemp.EndsWith("00"))
                                                {
                                                    strTemp = strTemp.Substring(0, 4) + "000" + strTemp.Substring(4, strTemp.Length - 4);
                                                    drTemp[strColumnName] = strTemp;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        BaseServerDebug.yDebugStrTime(string.Format("出表语句：{0}", strIni));
                    }
                    catch (Exception e)
                    {
                        // A failed pair is logged and skipped, so it adds no entry.
                        BaseServerDebug.yDebugStrTime(e.Message);
                        continue;
                    }

                    //for Sheet1,Sheet1_1,Sheet1_2......
                    PrintDataTable pdt = new PrintDataTable();
                    pdt.dt = dt;
                    pdt.strSql = strIni;
                    BaseOper.DebugTool.yDebugStrTime(string.Format(@"出表sql语句为{0}", pdt.strSql));
                    pdt.strTableName = strTableName;
                    BaseOper.DebugTool.yDebugStrTime(string.Format(@"表名为{0}", pdt.strTableName));
                    // The label is the code from RegionInfo, not the padded table-name code or the
                    // shortened filter code.
                    pdt.strRegionCode = strRegionCode;
                    BaseOper.DebugTool.yDebugStrTime(string.Format(@"行政区代码为{0}", pdt.strRegionCode));

                    pdt.strRegionName = strName;
                    BaseOper.DebugTool.yDebugStrTime(string.Format(@"行政区名称为{0}", pdt.strRegionName));
                    lst.Add(pdt);




                }

            }
            // Entries are in region order, then table order.
            return lst;
        }
        /// <summary>
        /// 根据行政区等数据
        /// </summary>
        /// <param name="listRegionInfo"></param>
        /// <param name="lstTbl"></param>
        /// <param name="PrPara"></param>
        /// <param name="strConnnection"></param>
        /// <returns></returns>
        public List<PrintDataTable> GetPrintDt1(List<RegionInfo> listRegionInfo, List<TblInfor> lstTbl, PrintInputPara PrPara, string strConnnection)
        {
            // Runs one query per non-null region and table like GetPrintDt, but it always uses the
            // full region code in the table name, has no 66 handling, and chooses the ALL table
            // from the grade text instead of RegionGrade. Returns null on missing input. Failed
            // queries are logged and skipped.
            if (listRegionInfo == null ||
                listRegionInfo.Count <= 0 ||
                lstTbl == null ||
                lstTbl.Count <= 0 ||
                PrPara == null || 
                string.IsNullOrWhiteSpace(strConnnection))
            {
                return null;
            }

            long lCount = 0;
            string strSubName = "";//专题简称
            string strSubTable = "";//统计表
            string strTableName = "";//表名称
            string strIni = "";
            string strWhere = "";//where
            //行政区代码
            RegionInfo rg = null;

            List<PrintDataTable> lstPrDt = new List<PrintDataTable>();
            lCount = listRegionInfo.Count;
            //时间，比例尺，层级，坐落，单位，保留小数位
            string strYear = PrPara.StrYear;
            string strScale = PrPara.StrScale;
            string strGrade = PrPara.StrGrade;
            string strZl = PrPara.StrZl;
            string strUnit = PrPara.StrUnit;
            string strPoint = PrPara.StrPoint;

            string strRegion;
            string strName;

            for (long j = 0; j < lCount; j++)//行政区
            {
                rg = listRegionInfo[(int)j];
                if (rg == null)
                    continue;
                strRegion = rg.strRegionCode;
                strName = rg.strRegionName;

                foreach (TblInfor tblinfo in lstTbl)//表格
                {
                    strSubName = tblinfo.strSubName;
                    strSubTable = tblinfo.strStatTbl;
                    strTableName = tblinfo.strTableName;
                    strWhere = tblinfo.strWhere;
                    // The same table-name scheme as GetStrSql, with the full region code, e.g.
                    // C_44010020201XZB_ZM2 for the illustrative values used there.
                    strIni = string.Format("SELECT * FROM  {0}{1}{2}{3}{4}_{5}{6}{7}",
                           strSubName, strRegion, strYear, strScale, strSubTable, strZl, strUnit, strPoint);
                    if (!string.IsNullOrEmpty(strWhere))
                    {
                        // The five named report tables match the region code exactly.
                        if (strTableName == "规划期间各类用地平衡表" ||
                            strTableName == "耕地保有量变化情况表" ||
                            strTableName == "耕地保有量、基本农田情况表" ||
                            strTableName == "重点建设项目用地规划表" ||
                            strTableName == "新增建设用地指标控制表")
                        {
                            strIni += string.Format(" WHERE  {0} Like '{1}'", strWhere, strRegion);
                        }
                        else if (strWhere == "XZQDM" || strWhere == "XZQHDM")
                        {
                            // From here on, only the grade decides the patterns. The five fixed
                            // tables above never reach this branch.
                            strIni += " WHERE  ";
                            // At city grade the SQL always switches to the ALL table. The region
                            // code is removed from the text and ALL is inserted before every
                            // occurrence of the stat table name.
                            if (strGrade == "市级")
                            {
                                strIni = strIni.Replace(strRegion, "");
                                // Unlike GetPrintDt, the scale stays in the name and ALL sits
                                // between scale and stat table.
                                strIni = strIni.Replace(strSubTable, "ALL" + strSubTable);
                                // Codes shorter than six characters are not examined further.
                                // Province codes such as 440000 match four- or two-character
                                // codes; city codes such as 440100 give Like '4401', which matches
                                // only that value.
                                int nRegion = strRegion.Length;
                                if (nRegion >=6)
                                {
                                    string strTemp = strRegion.Substring(2, 4);
                                    if(strTemp == "0000")
                                    {
                                        strIni += string.Format("{0} Like '____'", strWhere);
                                        strIni += string.Format(" or  {0}  LIKE '__'", strWhere);
                                    }
                                    else
                                    {
                                        strTemp = strRegion.Substring(4, 2);
                                        if (strTemp == "00")
                                        {
                                            strIni += string.Format("{0} Like '{1}'", strWhere, strRegion.Substring(0, 4));
                                        }
                                    }
                                }
                            }
                            else if (strGrade == "县(区)级")
                            {
                                // County grade moves to the ALL table only for codes with 00 as
                                // their fifth and sixth characters, and then matches four- and
                                // six-character codes. Any other code keeps its own table and
                                // matches every six-character code.
                                int nRegion = strRegion.Length;
                                if (nRegion >= 6)
                                {
                                    string strTemp = strRegion.Substring(4, 2);
                                    if (strTemp == "00")
                                    {
                                        strIni = strIni.Replace(strRegion, "");
                                        strIni = strIni.Replace(strSubTable, "ALL" + strSubTable);
                                        strIni += string.Format("{0} Like '____'", strWhere);
                                        strIni += string.Format(" or  {0}  LIKE '______'", strWhere);
                                    }
                                    else
                                    {
                                        strIni += string.Format("{0} Like '______'", strWhere);
                                    }

                                }


                            }
                            else if (strGrade == "乡(街道)级")
                            {
                                // Town grade ignores the region code and matches codes of four,
                                // six or nine characters.
                                strIni += string.Format("{0} Like '____'", strWhere);
                                strIni += string.Format("or {0} Like '______'", strWhere);
                                strIni += string.Format(" or  {0}  LIKE '_________'", strWhere);
                            }
                            else
                            {
                                // Any other grade adds twelve-character codes to the town set.
                                strIni += string.Format("{0} Like '____'", strWhere);
                                strIni += string.Format("or {0} Like '______'", strWhere);
                                strIni += string.Format(" or  {0}  LIKE '_________'", strWhere);
                                strIni += string.Format(" or  {0}  LIKE '____________'", strWhere);
                            }

                        }
                    }

                    //表格生成时已排好序
                    if (!string.IsNullOrEmpty(tblinfo.strOrder))
                    {
                        strIni += string.Format(" order by   {0}", tblinfo.strOrder);
                    }

                    //get data
                    try
                    {
                        // The PrintDataTable is added inside the try, so a failing query leaves no
                        // entry for that pair.
                        DbConnection DbConn = CommApi.Open(strConnnection);
                        DataTable dt = CommApi.GetDataTable(DbConn, strIni);
                        CommApi.Close(DbConn);


                        BaseServerDebug.yDebugStrTime(string.Format("出表语句：{0}", strIni));
                  
                        //for Sheet1,Sheet1_1,Sheet1_2......
                        PrintDataTable pdt = new PrintDataTable();
                        pdt.dt = dt;
                        pdt.strSql = strIni;
                        pdt.strTableName = strTableName;
                        // strRegion is never changed in this method, so the stored code equals the
                        // input code.
                        pdt.strRegionCode = strRegion;
                        pdt.strRegionName = strName;
                        lstPrDt.Add(pdt);
                    }
                    catch (Exception e)
                    {
                        BaseServerDebug.yDebugStrTime(e.Message);
                        continue;
                    }
                }
            }
            // Entries follow region order, then table order.
            return lstPrDt;
        }

        /// <summary>
        /// 根据行政区等数据
        /// </summary>
        /// <param name="listRegionInfo"></param>
        /// <param name="lstTbl"></param>
        /// <param name="PrPara"></param>
        /// <param name="strConnnection"></param>
        /// <returns></returns>
        public List<PrintDataTable> GetCountyPrintDt(List<RegionInfo> listRegionInfo, List<TblInfor> lstTbl, PrintInputPara PrPara, string strConnnection)
        {
            // Builds one query per table that covers all selected regions at once. The table name
            // leaves out region and scale, so every region is read from the same table, and the
            // filter ORs together patterns for each region. Each result is labelled with the first
            // region's code and name. Returns null on missing input.
            if (listRegionInfo == null ||
                listRegionInfo.Count <= 0 ||
                lstTbl == null ||
                lstTbl.Count <= 0 ||
                PrPara == null ||
                string.IsNullOrWhiteSpace(strConnnection))
            {
                return null;
            }
            int nLengthFlag = 0;//表示行政区代码通配的长度 由所选级别确定
            long lCount = 0;
            string strSubName = "";//专题简称
            string strSubTable = "";//统计表
            string strTableName = "";//表名称
            string strIni = "";
            string strWhere = "";//where
            //行政区代码
            RegionInfo rg = null;

            List<PrintDataTable> lstPrDt = new List<PrintDataTable>();
            lCount = listRegionInfo.Count;
            //时间，比例尺，层级，坐落，单位，保留小数位
            string strYear = PrPara.StrYear;
            string strScale = PrPara.StrScale;
            string strGrade = PrPara.StrGrade;
            string strZl = PrPara.StrZl;
            string strUnit = PrPara.StrUnit;
            string strPoint = PrPara.StrPoint;

            // The grade text maps to a target code length: 县(区)级, 师级 and 团级 give 6, 乡(街道)级 gives
            // 9, and 村(街坊)级 and 连级 give 12. Any other grade leaves 0, which selects the widest
            // pattern set below.
            if (strGrade == ("县(区)级") || strGrade == "师级" || strGrade == "团级")
            {
                nLengthFlag = 6;
            }
            else if (strGrade == "乡(街道)级")
            {
                nLengthFlag = 9;
            }
            else if (strGrade == "村(街坊)级" || strGrade == "连级")
            {
                nLengthFlag = 12;
            }

            // These two are reused for every region inside the table loop and reassigned before
            // each use.
            string strRegionTemp = "";
            int nRegionLength = 0;
            foreach(TblInfor tblinfo in lstTbl)//表格
            {
                strSubName = tblinfo.strSubName;
                strSubTable = tblinfo.strStatTbl;
                strTableName = tblinfo.strTableName;
                strWhere = tblinfo.strWhere;
                // Example with illustrative values C_, 2020, XZB, Z, M, 2: SELECT * FROM
                // C_2020XZB_ZM2.
                strIni = string.Format("SELECT * FROM  {0}{1}{2}_{3}{4}{5}",
                       strSubName, strYear, strSubTable, strZl, strUnit, strPoint);
                if (!string.IsNullOrEmpty(strWhere))
                {
                    // Only XZQDM or XZQHDM get a filter. The five named report tables have no
                    // special case in this method.
                    if (strWhere == "XZQDM" || strWhere =="XZQHDM")
                    {
                        // One WHERE clause is shared by all regions; each region appends its own
                        // clauses, all joined by or.
                        strIni += " WHERE  ";

                        for (int j = 0; j < lCount; j++)
                        {
                            rg = listRegionInfo[j];
                            if (rg == null)
                                continue;

                            strRegionTemp = rg.strRegionCode;

                            // Null regions and blank codes contribute nothing to the filter.
                            if (string.IsNullOrWhiteSpace(strRegionTemp))
                            { 
                                continue;
                            }
                            nRegionLength = strRegionTemp.Length;

                            // A code starting with 66 first gets an exact clause and then still
                            // passes through the length branches.
                            if (strRegionTemp.StartsWith("66"))
                            {
                                strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp);
                            }
                            else if (nRegionLength == 6 && strRegionTemp.Substring(4, 2) == "00")
                            {
                                strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp.Substring(0, 4));

                                // The prefix plus two wildcards is what the length branches
                                // extend. nRegionLength was taken before this change, so 440300
                                // still follows the six-character branch as 4403__.
                                strRegionTemp = strRegionTemp.Substring(0, 4) + "__";
                            }

                            // Worked example for 440300 at town grade (target 9): XZQDM Like
                            // '4403' or XZQDM Like '4403__' or XZQDM Like '4403_____' or. For
                            // 440303 at the same grade the clauses are '440303' and '440303___'.
                            if (nRegionLength == 6)
                            {
                                if (nLengthFlag == 6)
                                {
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp);
                                }
                                else if (nLengthFlag == 9)
                                {
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp);
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp + "___");
                                }
                                else if (nLengthFlag == 12)
                                {
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp);
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp + "___");
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp + "______");
                                }
                                else
                                {
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp);
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp + "___");
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp + "______");
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp + "_____________");
                                }
                            }
                            else if (nRegionLength == 9)
                            {
                                // A nine-character code matches itself. At target 12 it also
                                // matches the twelve-character codes under it, and with no target
                                // it adds one longer pattern on top.
                                if (nLengthFlag == 9)
                                {
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp);
                                 }
                                else if (nLengthFlag == 12)
                                {
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp);
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp + "___");
                                }
                                else
                                {
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp);
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp + "___");
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp + "__________");
                                }
                            }
                            else if (nRegionLength == 12)
                            {
                                // A twelve-character code matches itself, plus one longer pattern
                                // when the target is not 12.
                                if (nLengthFlag == 12)
                                {
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp);
                                }
                                else
                                {
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp);
                                    strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp + "_______");
                                }
                            }
                            else
                            {
                                // Codes of any other length, such as the four-character prefixes,
                                // match exactly.
                                strIni += string.Format("{0} Like '{1}' or ", strWhere, strRegionTemp);
                            }
                        }

                        // Every clause ends with " or ", so cutting at the last "or" removes the
                        // trailing connector before ORDER BY is added.
                        strIni = strIni.Substring(0, strIni.LastIndexOf("or"));
                    }
                }

                //表格生成时已排好序
                if (!string.IsNullOrEmpty(tblinfo.strOrder))
                {
                    strIni += string.Format(" order by   {0}", tblinfo.strOrder);
                }

                //get data
                try
                {
                    // One query and one connection per table, whatever the number of regions.
                    DbConnection DbConn = CommApi.Open(strConnnection);
                    DataTable dt = CommApi.GetDataTable(DbConn, strIni);
                    CommApi.Close(DbConn);


                    BaseServerDebug.yDebugStrTime(string.Format("出表语句：{0}", strIni));
                  
                    //for Sheet1,Sheet1_1,Sheet1_2......
                    PrintDataTable pdt = new PrintDataTable();
                    pdt.dt = dt;
                    pdt.strSql = strIni;
                    pdt.strTableName = strTableName;
                    // AreaUnit is 平方米 only for StrUnit P. Any other unit, including null, is
                    // labelled 公顷.
                    pdt.AreaUnit = PrPara.StrUnit == "P" ? "平方米" : "公顷";
                    // The query covers every selected region, but the entry carries the first
                    // entry of listRegionInfo as its label.
                    pdt.strRegionCode = listRegionInfo[0].strRegionCode;
                    pdt.strRegionName = listRegionInfo[0].strRegionName;
                    lstPrDt.Add(pdt);
                }
                catch (Exception e)
                {
                    BaseServerDebug.yDebugStrTime(e.Message);
                    continue;
                }
            }
            // One entry per table whose query succeeded, in table order.
            return lstPrDt;
        }

        /// <summary>
        /// 根据行政区等数据
        /// </summary>
        /// <param name="listRegionInfo"></param>
        /// <param name="lstTbl"></param>
        /// <param name="PrPara"></param>
        /// <param name="strConnnection">连接数据库的连接串</param>
        /// <returns></returns>
        public List<PrintDataTable> GetCountyPrintDt2(List<RegionInfo> listRegionInfo, List<TblInfor> lstTbl, PrintInputPara PrPara, string strConnnection)
        {
            // Runs one query per table and per region, with tables in the outer loop and regions
            // in the inner one, all against the region-less table name used by GetCountyPrintDt.
            // Empty or failed results are logged and skipped, so only pairs that returned rows
            // reach the list. Returns null on missing input.
            if (listRegionInfo == null ||
                listRegionInfo.Count <= 0 ||
                lstTbl == null ||
                lstTbl.Count <= 0 ||
                PrPara == null ||
                string.IsNullOrWhiteSpace(strConnnection))
            {
                return null;
            }

            long lCount = 0;
            //专题简称
            string strSubName = "";
            //统计表通配符
            string strSubTable = "";
            //表名称
            string strTableName = "";
            string strIni = "";
            //where条件通配符
            string strWhere = "";

            // Each added entry holds the rows of exactly one table and one region.
            List<PrintDataTable> lstPrDt = new List<PrintDataTable>();
            lCount = listRegionInfo.Count;
            //时间，比例尺，层级，坐落，单位，保留小数位
            string strYear = PrPara.StrYear;
            string strScale = PrPara.StrScale;
            string strGrade = PrPara.StrGrade;
            string strZl = PrPara.StrZl;
            string strUnit = PrPara.StrUnit;
            string strPoint = PrPara.StrPoint;

            foreach (TblInfor tblinfo in lstTbl)//表格
            {
                strSubName = tblinfo.strSubName;
                strSubTable = tblinfo.strStatTbl;
                strTableName = tblinfo.strTableName;
                strWhere = tblinfo.strWhere;
                //如果行政区大于1个，根据每一个行政区代码分别查询
                for (int i = 0; i < listRegionInfo.Count; i ++ )
                {
                    // The SELECT text is rebuilt for every region so that the filter of the
                    // previous region is not carried over.
                    strIni = string.Format("SELECT * FROM  {0}{1}{2}_{3}{4}{5}",
                        strSubName, strYear, strSubTable, strZl, strUnit, strPoint);
                    //拼写查询语句where条件
                    string strWhereTemp = "";
                    // Region entries are read without a null check here, unlike the other methods.
                    string strRegionTemp = listRegionInfo[i].strRegionCode;
                    //000000表示全省
                    if (tblinfo.strWhere != null && tblinfo.strWhere.ToUpper() == "XZQDM")
                    {
                        // Only an strWhere of XZQDM, in any letter case, gets a filter, and the
                        // column name is written literally as XZQDM; XZQHDM gets none here. The
                        // patterns use %, so they match any longer code with the prefix: 440000
                        // gives like '44%', 440100 gives like '4401%', and 440103 gives like
                        // '440103%'.
                        if (listRegionInfo[i].strRegionCode.EndsWith("0000"))//省
                        {
                            strWhereTemp = string.Format("XZQDM like '{0}%'",listRegionInfo[i].strRegionCode.Substring(0,2));
                        }
                        else if (strRegionTemp.EndsWith("00"))//市保留前四位行政代码
                        {
                            // 行政区域控制面积统计表 at a city-level code uses equality instead, e.g. XZQDM =
                            // '440100', so only that one row is returned.
                            if (tblinfo.strTableName == "行政区域控制面积统计表")
                            {
                                strWhereTemp = string.Format("XZQDM = '{0}'", strRegionTemp);
                            }
                            else 
                            {
                                strWhereTemp = string.Format("XZQDM like '{0}%'", strRegionTemp.Substring(0, 4));                            
                            }
                        }
                        else
                        {
                            strWhereTemp = string.Format("XZQDM like '{0}%'", strRegionTemp);
                        }
                        // The lowercase where keyword is joined with single spaces; the ORDER BY
                        // below likewise uses a single space.
                        strIni = strIni + " where " + strWhereTemp;
                    }

                    //表格生成时已排好序
                    if (!string.IsNullOrEmpty(tblinfo.strOrder))
                    {
                        strIni += string.Format(" order by {0}", tblinfo.strOrder);
                    }

                    //get data
                    DataTable dtTemp = new DataTable();
                    try
                    {
                        // Each query uses its own short-lived connection.
                        DbConnection DbConn = CommApi.Open(strConnnection);
                        //由于可能dt返回为空的，防止返回空，又赋给dt报错。
                        dtTemp = CommApi.GetDataTable(DbConn, strIni);
                        CommApi.Close(DbConn);
                        //空的返回不出表
                        if (dtTemp == null || dtTemp.Rows.Count == 0)
                        {
                            // An empty or null result adds nothing for this region. The log line
                            // records the SQL so the missing table can be traced.
                            BaseServerDebug.yDebugStrTime(string.Format("出表语句：{0}但未获取到符合条件的数据.", strIni));
                            continue;
                        }
                        if (dtTemp.Rows.Count > 0)
                        {
                            BaseServerDebug.yDebugStrTime(string.Format("出表语句：{0}" + ".成功获取到数据.", strIni));
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions are logged and the pair is skipped in the same way as an
                        // empty result.
                        BaseServerDebug.yDebugStrTime(e.Message);
                        continue;
                    }
                    //按单位填报的汇总表
                    if (tblinfo.strTableName == "控制面积汇总表") 
                    {
                        // For 控制面积汇总表 the entry gets fixed labels instead of the region's, and
                        // AreaUnit holds a title text rather than a unit. One such entry is still
                        // added for every region whose query returned rows.
                        PrintDataTable pdtGZ = new PrintDataTable();
                        pdtGZ.dt = dtTemp;
                        pdtGZ.strSql = strIni;
                        pdtGZ.strTableName = strTableName;
                        pdtGZ.AreaUnit = "全省控制面积汇总表";
                        //全省行政区代码
                        pdtGZ.strRegionCode = "440000";
                        pdtGZ.strRegionName = "ralrerel";
                        lstPrDt.Add(pdtGZ);            
                    }
                    else
                    {
                        //for Sheet1,Sheet1_1,Sheet1_2......
                        PrintDataTable pdt = new PrintDataTable();
                        pdt.dt = dtTemp;
                        pdt.strSql = strIni;
                        pdt.strTableName = strTableName;
                        // The same unit mapping as GetCountyPrintDt: P gives 平方米, anything else
                        // 公顷.
                        pdt.AreaUnit = PrPara.StrUnit == "P" ? "平方米" : "公顷";
                        // Labels come from the region that produced the rows, so entries for the
                        // same table can be told apart by region.
                        pdt.strRegionCode = listRegionInfo[i].strRegionCode;
                        pdt.strRegionName = listRegionInfo[i].strRegionName;
                        lstPrDt.Add(pdt);   
                    }
                }

                
            }

            // Entries are grouped by table in lstTbl order, with regions in input order inside
            // each group.
            return lstPrDt;
        }
    }
}
