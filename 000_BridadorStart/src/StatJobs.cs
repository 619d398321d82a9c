/*
 * Registers the statistics jobs and implements each one as a self-contained run. It builds a fresh
 * SQLite database in the temp folder from fixed sample rows (LandUseDb, BalanceDb or CountyDb),
 * points a StatPara at it, calls the statistics classes, and returns their return values and the
 * resulting tables as text. NewDb, Fill and Query each open their own connection, so they can be
 * called in any order once NewDb has returned the connection string. Each build creates a new,
 * uniquely named file, so no run sees data left by another.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using Bridador.BaseOper;
using Bridador.BaseStat;
using Bridador.StatEngine;

namespace Bridador.Start
{
    using Subject = Bridador.StatEngine.Subject;

    /// <summary>
    /// 001、002统计部分的功能。每项功能在由输入建成的SQLite库上运行统计类，返回简短的文字结果
    /// </summary>
    public static class StatJobs
    {
        public static void Add(List<StartJob> lstJobs)
        {
            // Each lambda takes from the context only what its job needs, here the configuration
            // folder, or nothing at all.
            lstJobs.Add(new StartJob("统计", "统计配置", c => ListSubjects(c.ConfigPath)));
            lstJobs.Add(new StartJob("统计", "出表", c => PrintTables(c.ConfigPath)));
            lstJobs.Add(new StartJob("统计", "基础汇总", c => BaseStat(c.ConfigPath)));
            lstJobs.Add(new StartJob("统计", "面积单位换算", c => ConvertUnits()));
            lstJobs.Add(new StartJob("统计", "调平", c => Balance(c.ConfigPath)));
            lstJobs.Add(new StartJob("统计", "市级与省级汇总", c => CityAndProvince(c.ConfigPath)));
            lstJobs.Add(new StartJob("统计", "各类数据库的统计语句", c => SqlPerDbType()));
            lstJobs.Add(new StartJob("统计", "面积调平器", c => AreaBalancers()));
        }

        #region 建库

        /// <summary>
        /// 在临时文件夹新建SQLite库并执行建表语句，返回连接字符串
        /// </summary>
        public static string NewDb(string strCreateSql)
        {
            // The "N" format gives 32 hex digits without dashes, so every call names a new file.
            string strFile = Path.Combine(Path.GetTempPath(), "bridador_" + Guid.NewGuid().ToString("N") + ".db");
            CommApi.CreateSqliteDb(strFile);
            string strConn = CommApi.GetSqliteConnStr(strFile);
            using (SQLiteConnection conn = new SQLiteConnection(strConn))
            {
                conn.Open();
                CommApi.ExecuteSQL(conn, strCreateSql);
            }
            return strConn;
        }

        /// <summary>
        /// 以参数插入若干行，字段名用逗号分隔
        /// </summary>
        public static void Fill(string strConn, string strTable, string strFields, params object[][] rows)
        {
            using (SQLiteConnection conn = new SQLiteConnection(strConn))
            {
                // The field list is split on commas with no trimming, so names must be written
                // without spaces. Each object[] is one row, with its values in field order.
                new InsertSqlite(conn).Insert(strTable, strFields.Split(','), rows);
            }
        }

        /// <summary>
        /// 在库上查询
        /// </summary>
        public static DataTable Query(string strConn, string strSql)
        {
            using (SQLiteConnection conn = new SQLiteConnection(strConn))
            {
                conn.Open();
                // The returned DataTable stays usable after the connection is disposed.
                return CommApi.GetDataTable(conn, strSql);
            }
        }

        /// <summary>
        /// 表的文字：每行一句“字段=值”
        /// </summary>
        private static string Text(DataTable dt)
        {
            // Statistics calls can return null tables, and these print as a placeholder instead of
            // throwing.
            if (dt == null)
            {
                return "(无表)";
            }
            StringBuilder sb = new StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                // A row with columns A=1 and B=x prints as "A=1  B=x".
                sb.AppendLine(string.Join("  ", dt.Columns.Cast<DataColumn>().Select(col => col.ColumnName + "=" + dr[col])));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 统计参数：SQLite库（汇总与其他连接都指向它），专题TDLY，公顷与平方米取两位小数，不出亩表
        /// </summary>
        public static StatPara NewPara(string strConn, string strConfigPath)
        {
            StatPara statPara = new StatPara();
            statPara.StatDbType = StatDbType.DB_TYPE_SQLITE;
            // Both the destination and the other connection point to the same file, so every table
            // the statistics classes read or write is in this one database.
            statPara.StrConnectionDes = strConn;
            statPara.StrConnectionOther = strConn;
            statPara.StrMainPath = strConfigPath;
            statPara.StrSubject = "TDLY";
            statPara.LPointLenMU = 0;
            return statPara;
        }

        /// <summary>
        /// 地类图斑与数据字典（平方米）
        /// </summary>
        public static string LandUseDb()
        {
            string strConn = NewDb("create table DLTB(座落单位代码 varchar(19), 地类编码 varchar(5), 图斑地类面积 double);" +
                "create table 数据字典表(代码 varchar(100), 代码名称 varchar(255), 代码类型 varchar(255));" +
                "create table 数据单元表(代码 varchar(100), 代码名称 varchar(255), 代码类型 varchar(255));" +
                "create table 辖区索引表(行政区代码 varchar(19), 行政区名称 varchar(100));" +
                "create table bridador_datadictionary(代码 varchar(100), 代码名称 varchar(255), 代码类型 varchar(255), 专题简称 varchar(20));" +
                "create table bridador_regioncode(代码 varchar(19), 代码名称 varchar(100), 代码类型 varchar(255), 级别 int, 年度 varchar(4));" +
                "create table bridador_regionindex(行政区代码 varchar(19), 行政区名称 varchar(100), 年度 varchar(4))");
            // Areas are in square metres. Unit 420102001, for example, has 12345 of land class
            // 0101 and 5000 of class 0201.
            Fill(strConn, "DLTB", "座落单位代码,地类编码,图斑地类面积",
                new object[] { "420102001", "0101", 12345.0 }, new object[] { "420102001", "0201", 5000.0 },
                new object[] { "420102002", "0102", 20000.0 }, new object[] { "420102002", "0101", 1234.0 });
            Fill(strConn, "数据字典表", "代码,代码名称,代码类型",
                new object[] { "01", "耕地", "地类代码" }, new object[] { "02", "园地", "地类代码" }, new object[] { "10", "国有", "权属性质" });
            Fill(strConn, "数据单元表", "代码,代码名称,代码类型", new object[] { "M", "亩", "面积单位" });
            Fill(strConn, "辖区索引表", "行政区代码,行政区名称", new object[] { "420102", "江岸区" });
            Fill(strConn, "bridador_datadictionary", "代码,代码名称,代码类型,专题简称", new object[] { "01", "耕地", "地类代码", "TDLY" }, new object[] { "01", "耕地", "地类代码", "JBNT" });
            Fill(strConn, "bridador_regioncode", "代码,代码名称,代码类型,级别,年度", new object[] { "420000", "湖北省", "行政区划代码", 2, "2020" }, new object[] { "420102001", "大智街", "行政区划代码", 5, "2020" });
            Fill(strConn, "bridador_regionindex", "行政区代码,行政区名称,年度", new object[] { "420102", "江岸区", "2020" });
            return strConn;
        }

        /// <summary>
        /// 调平用表：平方米源表TDLY、取两位小数的公顷表TDLY_GQ2与地类代码
        /// </summary>
        public static string BalanceDb()
        {
            string strFlds = "土地总面积 double, BM01 double, BM011 double, BM012 double, BM02 double, BM021 double";
            string strConn = NewDb("create table TDLY(座落单位代码 varchar(19), " + strFlds + ");" +
                "create table TDLY_GQ2(ZJ integer primary key, 座落单位代码 varchar(19), 权属单位代码 varchar(19), 权属性质 varchar(4), 耕地类型 varchar(4), 耕地坡度级 varchar(4), " + strFlds + ");" +
                "create table TDLY_PM2 as select * from TDLY_GQ2;" +
                "create table BaseCode(代码 varchar(100), 代码名称 varchar(255), 代码类型 varchar(255));" +
                "create table KZMJ_GQ2(行政区代码 varchar(19), 描述说明 varchar(10), 控制面积平方米 double, 控制面积公顷 double)");
            // The control areas round from square metres to two-decimal hectares: 411111 becomes
            // 41.1111 and then 41.11, and 412345 becomes 41.2345 and then 41.23.
            Fill(strConn, "KZMJ_GQ2", "行政区代码,描述说明,控制面积平方米,控制面积公顷", new object[] { "420102", "00", 411111.0, 41.11 },
                new object[] { "420103", "00", 411111.0, 41.11 }, new object[] { "420104", "00", 412345.0, 41.23 });
            foreach (string strCode in new[] { "420101001001", "420101001002" })
            {
                // Each village row is consistent in square metres: 10370 + 5185 = 15555 for the
                // total, and 5185 + 5185 = 10370 inside BM01.
                Fill(strConn, "TDLY", "座落单位代码,土地总面积,BM01,BM011,BM012,BM02,BM021", new object[] { strCode, 15555.0, 10370.0, 5185.0, 5185.0, 5185.0, 5185.0 });
                // The hectare rows are the same areas rounded to two places: 15555 gives 1.56,
                // 10370 gives 1.04 and 5185 gives 0.52. Two rows of 1.56 add up to 3.12, while the
                // combined 31110 square metres round to 3.11. That difference is what the
                // balancing jobs have to resolve.
                Fill(strConn, "TDLY_GQ2", "座落单位代码,权属单位代码,权属性质,土地总面积,BM01,BM011,BM012,BM02,BM021", new object[] { strCode, strCode, "30", 1.56, 1.04, 0.52, 0.52, 0.52, 0.52 });
                // TDLY_PM2 was created with "create table as select", which in SQLite copies the
                // columns but not the primary key, so ZJ is given explicitly. Substring(11) of the
                // 12-digit code gives 1 and 2.
                Fill(strConn, "TDLY_PM2", "ZJ,座落单位代码,权属单位代码,权属性质,土地总面积,BM01,BM011,BM012,BM02,BM021", new object[] { strCode.Substring(11), strCode, strCode, "30", 15555.0, 10370.0, 5185.0, 5185.0, 5185.0, 5185.0 });
            }
            Fill(strConn, "BaseCode", "代码,代码名称,代码类型", new object[] { "01", "耕地", "地类代码" }, new object[] { "011", "水田", "地类代码" },
                new object[] { "012", "水浇地", "地类代码" }, new object[] { "02", "园地", "地类代码" }, new object[] { "021", "果园", "地类代码" });
            return strConn;
        }

        /// <summary>
        /// 两个县的现状表（表名：专题+县代码+年度+统计表_ZG2）、市级汇总表与行政区代码
        /// </summary>
        public static string CountyDb()
        {
            string strFlds = "(XZQDM varchar(19), XZQMC varchar(100), SJMC varchar(100), BM01 double, BM02 double)";
            string strConn = NewDb("create table TDLY4201022020TDLYXZ_ZG2" + strFlds + ";create table TDLY4201032020TDLYXZ_ZG2" + strFlds +
                ";create table TDLY2020ALLTDLYXZ_ZG2" + strFlds + ";create table BRIDADOR_REGIONCODE(代码 varchar(19), 代码名称 varchar(100), 级别 int, 年度 varchar(4))");
            string strIns = "XZQDM,XZQMC,BM01,BM02";
            // Each county row equals the sum of its towns: 1.0 + 2.0 = 3.0 for BM01, and 0.5 + 1.0
            // = 1.5 for BM02.
            Fill(strConn, "TDLY4201022020TDLYXZ_ZG2", strIns, new object[] { "420102", "江岸区", 3.0, 1.5 }, new object[] { "420102001", "大智街", 1.0, 0.5 }, new object[] { "420102002", "一元街", 2.0, 1.0 });
            Fill(strConn, "TDLY4201032020TDLYXZ_ZG2", strIns, new object[] { "420103", "江汉区", 4.25, 0.75 }, new object[] { "420103001", "民族街", 4.25, 0.75 });
            Fill(strConn, "BRIDADOR_REGIONCODE", "代码,代码名称,级别,年度", new object[] { "420000", "湖北省", 2, "2020" }, new object[] { "420100", "武汉市", 3, "2020" },
                new object[] { "420102", "江岸区", 4, "2020" }, new object[] { "420103", "江汉区", 4, "2020" });
            return strConn;
        }

        #endregion

        #region 功能

        /// <summary>
        /// a. 读Stat.xml，列出专题与报表
        /// </summary>
        public static string ListSubjects(string strConfigPath)
        {
            CPrintOper printOper = new CPrintOper(strConfigPath);
            // A configuration that cannot be read is reported as text rather than failing on the
            // calls below.
            if (printOper.StatConfig == null)
            {
                return "没有读到统计配置：" + strConfigPath;
            }
            StringBuilder sb = new StringBuilder();
            List<Subject> lstSubject = new List<Subject>();
            // The subject list is filled in place through ref.
            printOper.StatConfig.GetSubject(ref lstSubject);
            sb.AppendLine("专题：" + string.Join("、", lstSubject.Select(s => s.Name + " " + s.Demo)));
            sb.AppendLine("全部报表：").Append(Text(printOper.GetAllSubTable()));
            sb.AppendLine("TDLY（含分析表）：").Append(Text(printOper.GetSubTable("TDLY", false)));
            sb.AppendLine("基本农田：").Append(Text(printOper.GetSubTable1("基本农田")));
            return sb.ToString();
        }

        /// <summary>
        /// b. 按行政区取出表语句并从统计库取出报表
        /// </summary>
        public static string PrintTables(string strConfigPath)
        {
            string strConn = CountyDb();
            CPrintOper printOper = new CPrintOper(strConfigPath);
            List<TblInfor> lstTbl = new List<TblInfor>();
            Subject subject = new Subject();
            // The subject has to be looked up first, because the table list is read from it.
            printOper.StatConfig.GetSubject1("TDLY", ref subject);
            printOper.StatConfig.GetAllTblInfor(subject, ref lstTbl);
            // A single county-level region drives all the print calls below, with a 2020 year,
            // hectare unit and two decimals set in prPara.
            List<RegionInfo> lstRegion = new List<RegionInfo> { new RegionInfo { strRegionCode = "420102", strRegionName = "江岸区", RegionGrade = StatDataGrade.Country_Data } };
            PrintInputPara prPara = new PrintInputPara { StrYear = "2020", StrScale = "", StrGrade = "乡(街道)级", StrZl = "Z", StrUnit = "G", StrPoint = "2" };
            StringBuilder sb = new StringBuilder();
            foreach (PrintTabel pt in printOper.GetStrSql(lstRegion, lstTbl, prPara))
            {
                sb.AppendLine(pt.strTableName + "：" + pt.strSQL);
            }
            foreach (PrintDataTable pdt in printOper.GetPrintDt(lstRegion, lstTbl, prPara, strConn))
            {
                sb.AppendLine(pdt.strRegionName + " " + pdt.strTableName + "：" + pdt.strSql).Append(Text(pdt.dt));
            }
            // Tables that come back null count as zero rows.
            sb.AppendLine("权属格式：" + printOper.GetPrintDt_NK(lstRegion, lstTbl, prPara, strConn).Sum(p => p.dt == null ? 0 : p.dt.Rows.Count) + "行");
            sb.AppendLine("GetPrintDt1：" + printOper.GetPrintDt1(lstRegion, lstTbl, prPara, strConn).Sum(p => p.dt == null ? 0 : p.dt.Rows.Count) + "行");
            foreach (PrintDataTable pdt in printOper.GetCountyPrintDt(lstRegion, lstTbl, prPara, strConn))
            {
                // A null table here means the county summary table does not exist in the sample
                // database.
                sb.AppendLine("县级汇总表：" + pdt.strSql + "：" + (pdt.dt == null ? "无此表" : pdt.dt.Rows.Count + "行"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// c. 代码表、扩展表（公顷两位）与专题表的基础汇总
        /// </summary>
        public static string BaseStat(string strConfigPath)
        {
            string strConn = LandUseDb();
            CBaseStat baseStat = new CBaseStat();
            // Init has to succeed before any statistics call, because it takes the connection and
            // configuration folder from the StatPara.
            if (!baseStat.Init(NewPara(strConn, strConfigPath)))
            {
                return "初始化失败";
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("代码表：" + baseStat.CountryDistillPopedom());
            sb.AppendLine("扩展表DLMJ：" + baseStat.StatBaseEx("DLMJ", new BaseExRelation { BaseExBase = new List<string> { "DLTB" } }, AreaUnit.AREA_UNITGQ));
            BaseExRelatioOut relOut = new BaseExRelatioOut { BaseExTableList = new List<string> { "DLMJ" }, BaseTableList = new List<string>() };
            sb.AppendLine("专题表TDLYXZ：" + baseStat.StatProfessionTbl("TDLYXZ", relOut, AreaUnit.AREA_UNITGQ, StatZorQ.STAT_TYPE_ZL));
            // The calls above write their tables into the same SQLite file, so the profession
            // table can be read back directly.
            sb.Append(Text(Query(strConn, "select * from TDLYXZ_ZG2 order by 座落单位代码")));
            sb.AppendLine("专题表TDLYXZ（_NK）：" + baseStat.StatProfessionTbl_NK("TDLYXZ", relOut, AreaUnit.AREA_UNITGQ, StatZorQ.STAT_TYPE_ZL));
            sb.Append(Text(Query(strConn, "select * from BaseCode order by 代码")));
            // The arguments of string.Format are evaluated left to right, so each BaseCode count
            // is taken right after the extraction call before it and reflects that call's result.
            sb.AppendLine(string.Format("按专题与级别取代码：{0}，{1}；农垦：{2}，{3}；其二：{4}，{5}",
                baseStat.CountryDistillPopedom1(), Query(strConn, "select count(*) from BaseCode").Rows[0][0],
                baseStat.CountryDistillPopedom_NK(), Query(strConn, "select count(*) from BaseCode").Rows[0][0],
                baseStat.CountryDistillPopedom2(), Query(strConn, "select count(*) from BaseCode").Rows[0][0]));
            sb.AppendLine("语句TDLYXZ：" + baseStat.ReadStatSql("TDLYXZ"));
            bool bCreate = baseStat.CreateTbl("JBNTTJ", new List<string> { "XZQDM", "MJ", "TBS" }, new List<string> { "字符串", "双精度", "长整型" },
                new List<string> { "19", "18", "10" }, new List<string> { "0", "2", "0" });
            // The same left-to-right order applies here: existence is checked once before
            // DeleteTbl and once after it.
            sb.AppendLine(string.Format("建表JBNTTJ：{0}，存在：{1}，删除：{2}，删除后存在：{3}", bCreate, baseStat.IsTblExist("JBNTTJ"), baseStat.DeleteTbl("JBNTTJ"), baseStat.IsTblExist("JBNTTJ")));
            return sb.ToString();
        }

        /// <summary>
        /// d. 平方米换算为亩与公顷，并按位数取整
        /// </summary>
        public static string ConvertUnits()
        {
            CBaseStat baseStat = new CBaseStat();
            StringBuilder sb = new StringBuilder();
            // A new table is built on each pass, so each unit is applied to the same square-metre
            // values.
            foreach (AreaUnit unit in new[] { AreaUnit.AREA_UNITMU, AreaUnit.AREA_UNITGQ })
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("座落单位代码");
                dt.Columns.Add("面积", typeof(double));
                dt.Rows.Add("420102001", 20000.0);
                dt.Rows.Add("420102002", 12345.0);
                // This statistics object is converted without Init, because the table-based
                // conversion takes everything it needs as arguments.
                baseStat.ConvertAreaUnit(dt, 1, 1, unit, 2);
                sb.AppendLine(unit + "：").Append(Text(dt));
            }
            string strConn = BalanceDb();
            StatPara statPara = NewPara(strConn, "");
            statPara.StatDbType = StatDbType.DB_TYPE_ORACLE;
            baseStat.Init(statPara);
            sb.AppendLine(string.Join(";", baseStat.ConvertAreaUnitEx("TDLY", new List<string> { "土地总面积", "BM01" }, AreaUnit.AREA_UNITGQ, 2, StatDbType.DB_TYPE_ORACLE)));
            // A row with fractional values is added before the whole-table conversion, so the
            // printed table shows how it is rounded next to the sample rows.
            Fill(strConn, "TDLY", "座落单位代码,土地总面积,BM01,BM011,BM012,BM02,BM021", new object[] { "420101001003", 1.23456, 0.5, 0.5, 0.0, 0.73456, 0.73456 });
            baseStat.ConvertAreaUnit(statPara, "TDLY", 1);
            return sb.Append(Text(Query(strConn, "select * from TDLY"))).ToString();
        }

        /// <summary>
        /// e. 把公顷表调平：各村面积之和等于取整后的总面积，每行各地类之和等于该行面积
        /// </summary>
        public static string Balance(string strConfigPath)
        {
            string strConn = BalanceDb();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("CBalanceOper：" + new CBalanceOper().BalanceLandUseEx("TDLY", "TDLY", NewPara(strConn, strConfigPath)));
            sb.Append(Text(Query(strConn, "select 座落单位代码,土地总面积,BM01,BM011,BM012,BM02,BM021 from TDLY_GQ2")));
            // The database is rebuilt before each balancer, so each one starts from the same
            // unbalanced sample instead of the previous one's output.
            strConn = BalanceDb();
            sb.AppendLine("CBalanceOperComm：" + new CBalanceOperComm().BalanceLandUseEx("TDLY", "TDLY", NewPara(strConn, strConfigPath)));
            sb.Append(Text(Query(strConn, "select 座落单位代码,土地总面积,BM011,BM012,BM021 from TDLY_GQ2")));
            // 控制面积调平类不公开，按配置调用处理类的方式由反射调用
            strConn = BalanceDb();
            sb.AppendLine("控制面积CBalanceKZMJ_GD：" + ReflectionHelper.ExecuteMethodByReflection("Bridador.BaseStat", "Bridador.BaseStat.CBalanceKZMJ_GD", "BalanceKZMJSSX_GD",
                new[] { typeof(string), typeof(string), typeof(StatPara) }, new object[] { "KZMJ", "KZMJ", NewPara(strConn, strConfigPath) }));
            return sb.Append(Text(Query(strConn, "select * from KZMJ_GQ2"))).ToString();
        }

        /// <summary>
        /// f. 把县表汇入市级表并加市级、省级合计行
        /// </summary>
        public static string CityAndProvince(string strConfigPath)
        {
            string strConn = CountyDb();
            StatPara statPara = NewPara(strConn, strConfigPath);
            statPara.StrDataPrefix = "XXXXXX";
            statPara.StrblPrefix = "TDLYXXXXXX2020";
            statPara.LPointLenPM = 0;
            CProAndCityStat stat = new CProAndCityStat();
            stat.Init(statPara);
            // The table and key lists are assigned after Init.
            stat.m_ListTbl = new List<string> { "TDLYXZ" };
            stat.m_ListKey = new List<string> { "XZQDM" };
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("市级：" + stat.CityStatData("420100", "武汉市"));
            sb.AppendLine("省级：" + stat.ProviceStatData("420000", "湖北省"));
            // The printed table is the combined table that the city and province calls write into.
            return sb.Append(Text(Query(strConn, "select * from TDLY2020ALLTDLYXZ_ZG2 order by XZQDM"))).ToString();
        }

        /// <summary>
        /// g. 各类数据库的字段类型、取子串与小数位数写法；SQLite的在库上运行
        /// </summary>
        public static string SqlPerDbType()
        {
            StringBuilder sb = new StringBuilder();
            // One generator is created per database type, and only their generated text is shown
            // for all four. Only SQLite is run against a database below.
            foreach (StatDbType dbType in new[] { StatDbType.DB_TYPE_SQLITE, StatDbType.DB_TYPE_ORACLE, StatDbType.DB_TYPE_SQL, StatDbType.DB_TYPE_ACCESS })
            {
                SqlGenerator gen = SqlGeneratorFactory.CreateGenerator(dbType);
                sb.AppendLine(string.Format("{0} {1}：{2} {3} {4} | {5} | {6}", dbType, gen.GetType().Name, gen.FieldNameOfDouble, gen.FieldNameOfLongInt,
                    gen.GetFuncExpressionOfSubString("XZQDM", 6), gen.ReplaceExpresssionOfDoubleField("round(A,ROUNDPOINT) NUMBER(18,2) DECIMAL(18,2) '0.00'", 3),
                    gen.GetFieldFormatString("3")));
            }
            string strConn = CountyDb();
            DataTable dt = new DataTable();
            using (SQLiteConnection conn = new SQLiteConnection(strConn))
            {
                SqlGenerator gen = SqlGeneratorFactory.CreateGenerator(StatDbType.DB_TYPE_SQLITE);
                // "group by 1" groups on the first selected column, the first six characters of
                // XZQDM. All three rows of that county table give 420102, so the result is one row
                // with a count of 3.
                gen.GetDbDataAdapter(string.Format("select {0} as 县, count(*) as 行数 from TDLY4201022020TDLYXZ_ZG2 group by 1", gen.GetFuncExpressionOfSubString("XZQDM", 6)), conn).Fill(dt);
            }
            return sb.Append(Text(dt)).ToString();
        }

        /// <summary>
        /// h. 面积调平器：取行政区代码与分级地类代码
        /// </summary>
        public static string AreaBalancers()
        {
            // One StatPara over a single BalanceDb is shared by every balancer below.
            StatPara statPara = NewPara(BalanceDb(), "");
            XzqAreaBalancer xzq = new DlXzqAreaBalancer(statPara);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("行政区：" + string.Join(",", xzq.GetRegionCodeList("TDLY", "座落单位代码")));
            // This lists the land-class codes at level 2 of the class hierarchy that are due for
            // balancing.
            sb.AppendLine("调平第2级的地类：" + string.Join(",", xzq.GetAllClassCode().GetClassCodeLstToBalance(2)));
            // The balancers run in list order, each built from the same StatPara.
            foreach (AreaBalancer balancer in new AreaBalancer[] { xzq, new LandUseAreaBalancer(statPara), new JbntAreaBalancer(statPara),
                new KtzAreaBalancer(statPara), new PewyAreaBalancer(statPara), new GdhbAreaBalancer(statPara) })
            {
                sb.AppendLine(balancer.GetType().Name + " 调平：" + balancer.BalanceArea());
            }
            return sb.ToString();
        }

        #endregion
    }

    /// <summary>
    /// 按数据字典中的地类代码调平行政区面积
    /// </summary>
    public class DlXzqAreaBalancer : XzqAreaBalancer
    {
        /// <summary>
        /// The source and destination table names are fixed to TDLY, matching the table that
        /// BalanceDb creates.
        /// </summary>
        public DlXzqAreaBalancer(StatPara statPara)
            : base("TDLY", "TDLY", statPara)
        {
        }

        public override string StrClassCodeNameInDataDictionary
        {
            // This matches the code type of the land-class rows that BalanceDb writes into
            // BaseCode.
            get { return "地类代码"; }
        }
    }
}
